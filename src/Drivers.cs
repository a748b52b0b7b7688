/*
 * Installs or upgrades up to four drivers from a driver zip that has been copied and unpacked.
 * CopyDriverZip places the zip, and ExtractDriverZip unpacks it and records the folder in the
 * static DriverTmpDir. InstallUpgradeDrivers reads that folder, so extraction must come first or
 * every driver step looks under an empty path. Each driver is handled only when its subfolder
 * exists, through an install DLL chosen by bitness. Two of the drivers also mark a product
 * registry value on success.
 */
using Microsoft.Win32;
using Patch.Helpers;
using System;
using System.IO;
namespace Patch
{
    public class Drivers
    {
        /// <summary>
        /// Shared by every install step through GetDriverDirectory; it stays empty until
        /// ExtractDriverZip sets it.
        /// </summary>
        private static string DriverTmpDir = "";
        private static string X86DllName = "InstallMelnoniaDriversX86.dll";
        private static string X64DllName = "InstallMelnoniaDriversX64.dll";

        private static string AIP_TRACK_DRIVER = "AipTrack";
        private static string ABY_TRACK_DRIVER = "AbyTrack";
        private static string AIP2_DRIVER = "aip2";
        private static string VSTOR2_MNTAPI20_SHARED_DRIVER = "vstor2-mntapi20-shared";

        private static string AIPTRACK_DIR_NAME = "AipTrack";
        private static string ABYTRACK_DIR_NAME = "AbyTrack";
        private static string AIP2_DIR_NAME = "aip2";
        private static string VMS_DIR_NAME = "vstor2";

        /// <summary>
        /// Passed unchanged to every driver install call; the install type is one of the next two
        /// constants, picked by whether the driver already exists.
        /// </summary>
        private static int DRIVER_VERSION = 5001;
        private static int NEW_INSTALL_TYPE = 4098;
        private static int UPGRADE_INSTALL_TYPE = 4097;

        private static string AIP_MOUNT_DRIVER_KEY = "FeatAipMount";
        private static string AIP_TRACK_DRIVER_KEY = "FeatAipTrack";



        public static string CopyDriverZip(string sourceFile, string targetDir)
        {
            // The returned path is built here, not taken from CopyHelper, so it assumes the copy
            // keeps the file name, e.g. C:\src\drv.zip with target C:\tmp gives C:\tmp\drv.zip; an
            // old copy at that path is deleted first.
            string driverZip = Path.Combine(targetDir, Path.GetFileName(sourceFile));
            if (File.Exists(driverZip))
            {
                File.Delete(driverZip);
            }

            CopyHelper.CopyFile(sourceFile, targetDir);

            return driverZip;
        }

        //Extract all the driver files from the driver zip file
        //Obtain the directory after extracting files
        public static string ExtractDriverZip(string driverZipFilePath)
        {
            ZipHelper zip = new ZipHelper();
            zip.UnZip(driverZipFilePath, string.Empty);
            // The recorded folder is the zip path without its extension, e.g. C:\tmp\drv.zip gives
            // C:\tmp\drv, and every later driver step reads it through GetDriverDirectory.
            DriverTmpDir = Path.Combine(Path.GetDirectoryName(driverZipFilePath), Path.GetFileNameWithoutExtension(driverZipFilePath));
            return DriverTmpDir;
        }

        public static bool InstallUpgradeDrivers(string productRegistry, bool bWin64, bool bAbyTrackExist, bool bAipTrackExist, bool bAip2Exist, bool bVMSExist)
        {
            // Each result is stored before they are combined, so all four drivers are attempted
            // even after an earlier failure; the result is true only if every step succeeded or
            // was skipped.
            bool abyTrackInstallRes = InstallUpgradeAbyTrackDriver(bWin64, bAbyTrackExist);

            bool aipTrackInstallRes = InstallUpgradeAipTrackDriver(productRegistry, bWin64, bAipTrackExist);

            bool aip2Res = InstallUpgradeAip2Driver(productRegistry, bWin64, bAip2Exist);

            bool vmsRes = InstallUpgradeVMSDriver(bWin64, bVMSExist);

            return abyTrackInstallRes && aipTrackInstallRes && aip2Res && vmsRes;
        }


        private static bool InstallUpgradeAbyTrackDriver(bool bWin64, bool bAbyTrackExist)
        {
            string driverDir = GetDriverDirectory();

            // With no AbyTrack subfolder in the extracted folder, the step is skipped and counts
            // as success.
            if (Directory.Exists(Path.Combine(driverDir, ABYTRACK_DIR_NAME)))
            {
                DriverHelper driver = GetDriverHelper(bWin64);
                // A driver that already exists is upgraded, otherwise installed new; a return
                // value of 0 is treated as success.
                int installType = bAbyTrackExist ? UPGRADE_INSTALL_TYPE : NEW_INSTALL_TYPE;

                int installRes = driver.InstallMelnoniaDriver(ABY_TRACK_DRIVER, driverDir, DRIVER_VERSION, installType);
                return installRes == 0;
            }

            return true;
        }

        private static bool InstallUpgradeAipTrackDriver(string productRegistry, bool bWin64, bool bAipTrackExist)
        {
            string driverDir = GetDriverDirectory();

            if (Directory.Exists(Path.Combine(driverDir, AIPTRACK_DIR_NAME)))
            {
                DriverHelper driver = GetDriverHelper(bWin64);
                int installType = bAipTrackExist ? UPGRADE_INSTALL_TYPE : NEW_INSTALL_TYPE;

                int installRes = driver.InstallMelnoniaDriver(AIP_TRACK_DRIVER, driverDir, DRIVER_VERSION, installType);

                bool res = true;
                // UpdateDriverInProductRegistry either returns true or throws, so a registry error
                // escapes as an exception rather than a false result.
                if (installRes == 0)
                {
                    res = UpdateDriverInProductRegistry(productRegistry, AIP_TRACK_DRIVER_KEY);
                }
                return installRes == 0 && res;
            }

            return true;
        }


        //update the product registry whether the driver is installed
        private static bool UpdateDriverInProductRegistry(string productRegistry, string driverKey)
        {
            try
            {

                // Opened writable under HKEY_LOCAL_MACHINE; if the product key is missing, nothing
                // changes and true is still returned.
                using (RegistryKey productKey = Registry.LocalMachine.OpenSubKey(productRegistry, true))
                {
                    if (productKey != null)
                    {
                        object registryValue = productKey.GetValue(driverKey);
                        // The value is set to "1" only when it already exists with non-empty text;
                        // an absent or empty value is left as it is.
                        if (registryValue != null && !string.IsNullOrEmpty(registryValue.ToString()))
                        {
                            productKey.SetValue(driverKey, "1");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any registry error, such as denied write access, is rethrown with a prefix and
                // the original message; the inner exception is not kept.
                throw new Exception("Update Product Registry Failed:" + ex.Message);
            }

            return true;
        }



        private static bool InstallUpgradeAip2Driver(string productRegistry, bool bWin64, bool bAip2Exist)
        {
            string driverDir = GetDriverDirectory();


            if (Directory.Exists(Path.Combine(driverDir, AIP2_DIR_NAME)))
            {
                DriverHelper driver = GetDriverHelper(bWin64);

                int installType = bAip2Exist ? UPGRADE_INSTALL_TYPE : NEW_INSTALL_TYPE;


                int installRes = driver.InstallMelnoniaDriver(AIP2_DRIVER, driverDir, DRIVER_VERSION, installType);

                bool res = true;
                if (installRes == 0)
                {
                    // The aip2 driver maps to the mount feature value, while AipTrack maps to the
                    // track feature value.
                    res = UpdateDriverInProductRegistry(productRegistry, AIP_MOUNT_DRIVER_KEY);
                }
                return installRes == 0 && res;
            }

            return true;
        }

        private static bool InstallUpgradeVMSDriver(bool bWin64, bool bVMSExist)
        {
            string driverDir = GetDriverDirectory();

            if (Directory.Exists(Path.Combine(driverDir, VMS_DIR_NAME)))
            {
                DriverHelper driver = GetDriverHelper(bWin64);
                int installType = bVMSExist ? UPGRADE_INSTALL_TYPE : NEW_INSTALL_TYPE;

                // The vstor2 folder installs the driver named vstor2-mntapi20-shared, so the
                // folder name and driver name differ here.
                int installRes = driver.InstallMelnoniaDriver(VSTOR2_MNTAPI20_SHARED_DRIVER, driverDir, DRIVER_VERSION, installType);
                return installRes == 0;

            }

            return true;

        }

        private static DriverHelper GetDriverHelper(bool bWin64)
        {
            // The DLL must sit directly in the extracted folder, e.g. with bWin64 true and folder
            // C:\tmp\drv the path is C:\tmp\drv\ followed by the x64 DLL name.
            string dllName = bWin64 ? X64DllName : X86DllName;
            return DriverHelper.GetInstance(string.Format(@"{0}\{1}", GetDriverDirectory(), dllName));
        }

        private static string GetDriverDirectory()
        {
            return DriverTmpDir;
        }


    }
}
