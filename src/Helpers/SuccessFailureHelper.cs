/*
 * Records the install outcome as one line, code=message, in a fixed file under C:\Windows\Temp,
 * replacing any earlier result. The code is 0 for success, and negative values from -101 to -109
 * mark specific failures.
 */
using System.IO;

namespace Patch.Helpers
{
    internal class SuccessFailureHelper
    {
        // for install return value
        static string FILE_NAME = "Melnonia_Patch_Install_Result.txt";

        public static int SUCCESS_CODE = 0;
        public static int PRE_INSTALL_CMD_ERROR_CODE = -101;
        public static int POST_INSTALL_CMD_ERROR_CODE = -102;
        public static int PRODUCT_NOT_INSTALL_ERROR_CODE = -103;
        public static int PRODUCT_VERSION_NOT_MATCH_ERROR_CODE = -104;
        public static int INSTALL_UPGRADE_DRIVER_ERROR_CODE = -105;
        public static int WRITE_LOG_ERROR_CODE = -106;
        public static int UNINSTALL_PATCH_ERROR_CODE = -107;
        public static int INSTALL_MINI_CBFILTER_DRIVER_ERROR_CODE = -108;
        public static int AGENT_VERSION_NOT_MATCH_ERROR_CODE = -109;

        public static void WriteResult(int code, string message)
        {
            // For example, WriteResult(PRODUCT_NOT_INSTALL_ERROR_CODE, "missing") writes
            // -103=missing.
            Write(string.Format("{0}={1}", code, message));
        }

        private static void Write(string data)
        {
            string path = Path.Combine(@"C:\Windows\Temp", FILE_NAME);
            // Deleting and recreating the file means only the latest result is kept; WriteAllText
            // would overwrite it anyway.
            if (File.Exists(path)) File.Delete(path);
            File.Create(path).Close();
            File.WriteAllText(path, data);
        }

    }
}
