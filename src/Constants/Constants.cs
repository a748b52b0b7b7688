/*
 * Shared string settings for the patch program: command-line switch prefixes, the log file path,
 * service registry key paths, temporary and patch file and folder names, and INI file and section
 * names. All are static fields that are not readonly, so any code can reassign them at run time.
 * The SYSTEM paths are relative and are meant to be opened beneath a registry hive, as
 * RegistryHelper does under LocalMachine.
 */
namespace Patch.Constants
{
    public static class CommandArg
    {
        public static string Silent = "/S";
        /// <summary>
        /// This is a prefix: the language value follows the equals sign in the same argument, as in
        /// /Language=xx.
        /// </summary>
        public static string Language = "/Language=";
    }

    public sealed class Constant
    {
        public static string LogFileLocation = "C:\\Windows\\aipinstalllog.log";

        public static string AbyTrackDriverRegistry = "SYSTEM\\CurrentControlSet\\Services\\AbyTrack";
        public static string Aip2DriverRegistry = "SYSTEM\\CurrentControlSet\\Services\\aip2";
        public static string AipTrackDriverRegistry = "SYSTEM\\CurrentControlSet\\Services\\AipTrack";
        public static string VMSDriverRegistry = "SYSTEM\\CurrentControlSet\\Services\\vstor2-mntapi20-shared";

        // for temp file
        public static string TmpDirName = "Patch.Tmp";
        public static string PatchZip = "patch.zip";
        public static string DriverZip = "driver.zip";
        public static string PreCommandPSFile = "pre.ps1";
        public static string PostCommandPSFile = "post.ps1";

        // for patch
        public static string X86 = "x86";
        public static string X64 = "x64";
        public static string PatchVersion = "PatchVersion";
        public static string PatchCopiesDir = "patch_copies";
        public static string PatchBackupDir = "patch_backup";

        public static string DeleteConfigFile = "delete.txt";
        public static string FileFlag = "file";
        public static string FolderFlag = "folder";

        // for component add
        public static string ComponentAddIniFile = "add.ini";
        public static string NoComponentAllFlag = "all";

        // for history
        public static string PatchIniFile = "patch.ini";
        public static string PatchIniDefaultSection = "default";
        public static string PatchIniHistorySection = "history";
    }
}
