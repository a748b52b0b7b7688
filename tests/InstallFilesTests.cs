/*
 * Builds a fake install folder and a folder of replacement copies, then runs InstallFiles.Backup,
 * init and Install in that order before Restore. The test checks three things. Replaced files are
 * saved to the backup folder first. Install overwrites or adds every copied file and leaves other
 * files alone. Restore brings back the old contents and removes whatever Install added.
 */
using System;
using System.IO;
using Patch;
using Xunit;

namespace Patch.Tests
{
    public class InstallFilesTests : TempFolderTest
    {
        /// <summary>
        /// Creates any missing parent folders first, so nested relative paths such as sub\lib.dll
        /// can be written in one call.
        /// </summary>
        private void Write(string dir, string relative, string text)
        {
            string file = Path.Combine(root, dir, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
        }

        private string Read(string dir, string relative)
        {
            return File.ReadAllText(Path.Combine(root, dir, relative));
        }

        [Fact]
        public void BackupInstallAndRestoreReplaceAddAndUndo()
        {
            string install = Path.Combine(root, "install");
            string copies = Path.Combine(root, "copies");
            string backup = Path.Combine(root, "backup");
            Write("install", "app.dll", "old app");
            Write("install", "untouched.txt", "kept");
            Write("install", Path.Combine("sub", "lib.dll"), "old lib");
            Write("copies", "app.dll", "new app");
            Write("copies", "added.txt", "added");
            Write("copies", Path.Combine("newdir", "tool.exe"), "new tool");
            Write("copies", Path.Combine("sub", "lib.dll"), "new lib");

            // Backup runs while the install folder still holds the old files, so it can save them
            // before anything is replaced.
            InstallFiles.Backup(copies, backup, install);
            InstallFiles.init(copies, backup);
            InstallFiles.Install(copies, backup, install);

            Assert.Equal("new app", Read("install", "app.dll"));
            Assert.Equal("new lib", Read("install", Path.Combine("sub", "lib.dll")));
            Assert.Equal("added", Read("install", "added.txt"));
            Assert.Equal("new tool", Read("install", Path.Combine("newdir", "tool.exe")));
            // untouched.txt has no matching file in copies, so Install must leave it as it was.
            Assert.Equal("kept", Read("install", "untouched.txt"));
            Assert.Equal("old app", Read("backup", "app.dll"));
            Assert.Equal("old lib", Read("backup", Path.Combine("sub", "lib.dll")));
            // added.txt had no earlier version in the install folder, so there is nothing for
            // Backup to save.
            Assert.False(File.Exists(Path.Combine(backup, "added.txt")));

            InstallFiles.Restore(copies, backup, install);

            Assert.Equal("old app", Read("install", "app.dll"));
            Assert.Equal("old lib", Read("install", Path.Combine("sub", "lib.dll")));
            Assert.Equal("kept", Read("install", "untouched.txt"));
            // Restore has to remove files and folders that Install created, not only copy the
            // backups back.
            Assert.False(File.Exists(Path.Combine(install, "added.txt")));
            Assert.False(Directory.Exists(Path.Combine(install, "newdir")));
        }
    }
}
