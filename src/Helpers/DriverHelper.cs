/*
 * Wraps the native driver install and uninstall exports of one library behind managed methods. A
 * single shared instance loads the library once through DllInvokeHelper. Each method looks up its
 * export by name, converts it to a matching delegate, calls it and returns the native int result
 * unchanged. The delegates marshal strings as UTF-16 to match the wchar_t parameters. FreeDll
 * releases the library but leaves the shared instance in place.
 */
using System;
using System.Runtime.InteropServices;

namespace Patch.Helpers
{
    public class DriverHelper
    {
        public static string MINI_CBFILTER_DRIVER_DLL = "MiniBootImagex64.dll";

        public static string DRIVER_DLL_X86 = "InstallMelnoniaDriversX86.dll";
        public static string DRIVER_DLL_X64 = "InstallMelnoniaDriversX64.dll";

        /// <summary>
        /// This is the shared instance; the first GetInstance call creates it, and nothing here
        /// resets it.
        /// </summary>
        private static DriverHelper driver = null;
        private DllInvokeHelper dllInvokeHelper;

        // define delegate function
        // int InstallMelnoniaDriver(wchar_t* lpDriverName, wchar_t* lpDriverDirectory, long dwDriverVersion, long dwInstallType)
        [UnmanagedFunctionPointer(CallingConvention.Winapi, CharSet = CharSet.Unicode)]
        private delegate Int32 InstallMelnoniaDriverDelegate(
            string lpDriverName,
            string lpDriverDirectory,
            Int32 dwDriverVersion,
            Int32 dwInstallType
            );

        // int InstallMiniCBFSFltDriver(wchar_t* lpwDriverDirectory, long dwBootImageType)
        [UnmanagedFunctionPointer(CallingConvention.Winapi, CharSet = CharSet.Unicode)]
        private delegate Int32 InstallMiniCBFSFltDriverDelegate(
            string lpwDriverDirectory,
            long dwDriverVersion
            );

        // int UnInstallMelnoniaDriver(wchar_t* lpDriverDirectory, wchar_t* lpDriverName)
        [UnmanagedFunctionPointer(CallingConvention.Winapi, CharSet = CharSet.Unicode)]
        private delegate Int32 UnInstallMelnoniaDriverDelegate(
            string lpDriverDirectory,
            string lpDriverName
            );

        // 	int UnInstallMiniCBFSFltDriver(wchar_t* lpwDriverDirectory, bool bIsUninstall)
        [UnmanagedFunctionPointer(CallingConvention.Winapi, CharSet = CharSet.Unicode)]
        private delegate Int32 UnInstallMiniCBFSFltDriverDelegate(
            string lpwDriverDirectory,
            bool bIsUninstall
            );

        private DriverHelper(string dllPath)
        {
            dllInvokeHelper = new DllInvokeHelper(dllPath);
        }

        public static DriverHelper GetInstance(string dllPath)
        {
            // Only the dllPath from the first call is used; later calls get the same instance
            // whatever path they pass.
            if(driver == null)
            {
                driver = new DriverHelper(dllPath);
            }
            return driver;
        }

        public static void FreeDll()
        {
            if(driver != null)
            {
                // The instance stays stored, so a later GetInstance returns it without loading the
                // library again.
                driver.dllInvokeHelper.Free();
            }
        }

        public int InstallMelnoniaDriver(string lpDriverName, string lpDriverDirectory, int dwDriverVersion, int dwInstallType)
        {
            // The export is looked up on every call rather than kept.
            var function = dllInvokeHelper.Invoke("InstallMelnoniaDriver",
                typeof(InstallMelnoniaDriverDelegate)) as InstallMelnoniaDriverDelegate;
            return function(
                lpDriverName,
                lpDriverDirectory,
                dwDriverVersion, 
                dwInstallType
                );
        }

        public int UnInstallMelnoniaDriver(string lpDriverName, string lpDriverDirectory)
        {
            var function = dllInvokeHelper.Invoke("UnInstallMelnoniaDriver",
                typeof(UnInstallMelnoniaDriverDelegate)) as UnInstallMelnoniaDriverDelegate;
            // The public method takes the name first and the directory second, while the export
            // takes the directory first, so the arguments are swapped here.
            return function(
                lpDriverDirectory,
                lpDriverName
                );
        }

        public int InstallMiniCBFSFltDriver(string driverDirectory)
        {
            var function = dllInvokeHelper.Invoke("InstallMiniCBFSFltDriver",
                typeof(InstallMiniCBFSFltDriverDelegate)) as InstallMiniCBFSFltDriverDelegate;

            // The second argument is a fixed 64-bit constant, passed unchanged to the export.
            return function(
                driverDirectory,
                5629500036415488L
                );
        }

        public int UnInstallMiniCBFSFltDriver(string driverDirectory)
        {
            var function = dllInvokeHelper.Invoke("UnInstallMiniCBFSFltDriver",
                typeof(UnInstallMiniCBFSFltDriverDelegate)) as UnInstallMiniCBFSFltDriverDelegate;

            // false is passed for the export's bIsUninstall parameter.
            return function(
                driverDirectory,
                false
                );
        }
    }
}
