using System;
using System.IO;
using Patch.Constants;

namespace Patch.Tests
{
    /// <summary>
    /// Gives each test its own folder under the system temp folder, with the patch log in it;
    /// both are put back after the test.
    /// </summary>
    public abstract class TempFolderTest : IDisposable
    {
        protected readonly string root = Path.Combine(Path.GetTempPath(), "PatchTests." + Guid.NewGuid());
        private readonly string savedLogFile = Constant.LogFileLocation;

        protected TempFolderTest()
        {
            Directory.CreateDirectory(root);
            Constant.LogFileLocation = Path.Combine(root, "patch.log");
        }

        public void Dispose()
        {
            Constant.LogFileLocation = savedLogFile;
            Directory.Delete(root, true);
        }
    }
}
