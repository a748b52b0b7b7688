using System;
using System.IO;
using Patch.Helpers;
using Xunit;

namespace Patch.Tests
{
    public class TmpFilesHelperTests
    {
        [Fact]
        public void TempFolderOffDriveCLiesUnderTheInstallFolderAndIsDeleted()
        {
            string install = Path.Combine(Path.GetTempPath(), "PatchTests." + Guid.NewGuid());
            try
            {
                TmpFilesHelper.SetProduct("Product", install);
                string tmp = TmpFilesHelper.GetTmpFilesPath();

                Assert.True(Directory.Exists(tmp));
                Assert.Equal(Path.GetFullPath(Path.Combine(install, ".old")), Path.GetDirectoryName(Path.GetFullPath(tmp)));
                Assert.StartsWith("Patch.Tmp.", Path.GetFileName(tmp));
                Assert.Equal(tmp, TmpFilesHelper.GetTmpFilesPath());

                TmpFilesHelper.DeleteTmpDir();
                Assert.False(Directory.Exists(tmp));
            }
            finally
            {
                Directory.Delete(install, true);
            }
        }
    }
}
