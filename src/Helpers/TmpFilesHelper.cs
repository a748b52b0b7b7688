/*
 * Chooses and manages one temporary folder per process run. SetProduct must run first to set the
 * folder path. GetTmpFilesPath then creates the folder on demand, CopyDepFilesIntoTmpDir extracts
 * embedded files into it, and DeleteTmpDir removes it with everything inside. The GUID is
 * generated once, so every call in a run shares the same folder.
 */
using Patch.Constants;
using System;
using System.IO;
using System.Windows;

namespace Patch.Helpers
{
    public class TmpFilesHelper
    {
        private static string TEMP_PATH = Path.GetTempPath();
        private static string GUID = Guid.NewGuid().ToString();
        private static string Product = "";
        private static string path = "";

        public static void SetProduct(string product, string installFolder)
        {
            Product = product;
            if (installFolder.StartsWith("C"))
            {
                // If the install folder starts with C, the user temp path is used when it is also
                // on C, otherwise C:\Windows\Temp\; for product P this gives
                // C:\Windows\Temp\P.Patch.Tmp.<guid>.
                string systemTempPath = TEMP_PATH.StartsWith("C") ? TEMP_PATH : "C:\\Windows\\Temp\\";
                path = String.Format("{0}{1}.{2}.{3}", systemTempPath, Product, Constant.TmpDirName, GUID);
            }
            else
            {
                // On other drives the folder goes beside the install and has no product name; for
                // example, D:\App gives D:\App\.old/Patch.Tmp.<guid>.
                path = String.Format("{0}{1}.{2}", Path.Combine(installFolder, ".old/"), Constant.TmpDirName, GUID);
            }
        }

        public static string GetTmpFilesPath()
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        public static void DeleteTmpDir()
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        public static string CopyDepFilesIntoTmpDir(string fileName)
        {
            string path = String.Format(@"{0}\{1}", GetTmpFilesPath(), fileName);
            if (File.Exists(path)) File.Delete(path);
            // The file is read as a WPF resource from the application's Resources/others folder
            // and written over any existing copy.
            using (var stream = Application.GetResourceStream(new Uri(String.Format("/Resources/others/{0}", fileName), UriKind.RelativeOrAbsolute)).Stream)
            {
                Byte[] bytes = new Byte[stream.Length];
                stream.Read(bytes, 0, bytes.Length);
                stream.Seek(0, SeekOrigin.Begin);
                File.WriteAllBytes(path, bytes);
            }
            return path;
        }
    }
}
