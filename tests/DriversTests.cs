/*
 * Zips a small folder tree, a top-level file plus one in a subfolder, then checks that
 * Drivers.ExtractDriverZip unpacks it into a sibling folder and keeps the subfolder layout and
 * file contents.
 */
using System;
using System.IO;
using System.IO.Compression;
using Patch;
using Xunit;

namespace Patch.Tests
{
    public class DriversTests : TempFolderTest
    {
        [Fact]
        public void ExtractDriverZipUnpacksBesideTheZipWithSubfolders()
        {
            string source = Path.Combine(root, "source");
            Directory.CreateDirectory(Path.Combine(source, "AipTrack"));
            File.WriteAllText(Path.Combine(source, "Install.dll"), "dll");
            File.WriteAllText(Path.Combine(source, "AipTrack", "AipTrack.sys"), "sys");
            string zip = Path.Combine(root, "driver.zip");
            ZipFile.CreateFromDirectory(source, zip);

            string dir = Drivers.ExtractDriverZip(zip);

            // The returned folder is the zip's own path without its extension, so root\driver.zip
            // is unpacked into root\driver.
            Assert.Equal(Path.Combine(root, "driver"), dir);
            Assert.Equal("dll", File.ReadAllText(Path.Combine(dir, "Install.dll")));
            Assert.Equal("sys", File.ReadAllText(Path.Combine(dir, "AipTrack", "AipTrack.sys")));
        }
    }
}
