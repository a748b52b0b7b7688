using System;
using System.IO;

namespace Patch.Tests
{
    /// <summary>
    /// Gives each test its own folder under the system temp folder, removed after the test.
    /// </summary>
    public abstract class TempFolderTest : IDisposable
    {
        protected readonly string root = Path.Combine(Path.GetTempPath(), "PatchTests." + Guid.NewGuid());

        public void Dispose()
        {
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
        }
    }
}
