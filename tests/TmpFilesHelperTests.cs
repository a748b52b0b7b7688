/*
 * Points TmpFilesHelper at the test folder and checks the temp folder it creates. The folder lies
 * in a .old subfolder of that folder and has a Patch.Tmp. prefix. The same path comes back on a
 * second call, and DeleteTmpDir removes it.
 */
using System;
using System.IO;
using Patch.Helpers;
using Xunit;

namespace Patch.Tests
{
    public class TmpFilesHelperTests : TempFolderTest
    {
        [Fact]
        public void TempFolderOffDriveCLiesUnderTheInstallFolderAndIsDeleted()
        {
            TmpFilesHelper.SetProduct("Product", root);
            string tmp = TmpFilesHelper.GetTmpFilesPath();

            Assert.True(Directory.Exists(tmp));
            Assert.Equal(Path.GetFullPath(Path.Combine(root, ".old")), Path.GetDirectoryName(Path.GetFullPath(tmp)));
            Assert.StartsWith("Patch.Tmp.", Path.GetFileName(tmp));
            Assert.Equal(tmp, TmpFilesHelper.GetTmpFilesPath());

            TmpFilesHelper.DeleteTmpDir();
            Assert.False(Directory.Exists(tmp));
        }
    }
}
