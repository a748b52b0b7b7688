/*
 * Checks that the built Patch assembly embeds the expected resources. These are seven language
 * dictionaries compiled to BAML, the pre and post PowerShell scripts, a patch.zip that extracts to
 * at least one file, and SharpZipLib stored as raw bytes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Resources;
using Patch;
using Xunit;

namespace Patch.Tests
{
    public class ResourcesTests : TempFolderTest
    {
        private static readonly Assembly PatchAssembly = typeof(InstallFiles).Assembly;

        [Fact]
        public void TheBuildShipsTheLanguagesThePayloadAndSharpZipLib()
        {
            // "Patch.g" is the resource set where WPF stores compiled XAML and other build
            // resources, keyed by lower-case relative paths.
            ResourceManager wpfResources = new ResourceManager("Patch.g", PatchAssembly);
            foreach (string language in new[] { "en_us", "zh_cn", "zh_hk", "zh_tw", "ja_jp", "fr_fr", "de_de" })
            {
                Assert.NotNull(wpfResources.GetStream("resources/languages/" + language + ".baml"));
            }
            Assert.NotNull(wpfResources.GetStream("resources/others/pre.ps1"));
            Assert.NotNull(wpfResources.GetStream("resources/others/post.ps1"));

            string zip = Path.Combine(root, "patch.zip");
            // The zip stream is copied to disk first because ExtractDriverZip takes a file path.
            using (Stream stream = wpfResources.GetStream("resources/others/patch.zip"))
            using (FileStream file = File.Create(zip))
            {
                stream.CopyTo(file);
            }
            string extracted = Drivers.ExtractDriverZip(zip);
            Assert.NotEmpty(Directory.GetFiles(extracted));

            // Loading the bytes as an assembly and reading its name proves the resource is a valid
            // SharpZipLib assembly.
            byte[] sharpZipLib = (byte[])new ResourceManager("Patch.Properties.Resources", PatchAssembly).GetObject("ICSharpCode_SharpZipLib");
            Assert.Equal("ICSharpCode.SharpZipLib", Assembly.Load(sharpZipLib).GetName().Name);
        }
    }
}
