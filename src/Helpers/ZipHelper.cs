using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Patch.Helpers
{
    public class ZipHelper
    {
        /// <summary>
        /// Unpacks the archive with its subfolders. An empty target unpacks into a folder named
        /// after the zip beside it, e.g. C:\t\drv.zip into C:\t\drv.
        /// </summary>
        public void UnZip(string zipFile, string targetDir)
        {
            if (string.IsNullOrEmpty(targetDir))
            {
                targetDir = Path.Combine(Path.GetDirectoryName(zipFile), Path.GetFileNameWithoutExtension(zipFile));
            }
            new FastZip().ExtractZip(zipFile, targetDir, null);
        }
    }
}
