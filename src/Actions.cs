/*
 * Holds the static state that the actions read, and init fills it, so init must run before any
 * other action. It reads the product's install location, its display version and four driver Type
 * values from the registry. It also loads the localized strings, records the OS bitness, reads the
 * agent file's version, starts the delete lists empty and prepares the temp-files helper for this
 * product.
 */
using System;
using System.IO;
using System.Windows;
using System.Collections.Generic;

using Patch.Helpers;

namespace Patch
{
  public partial class Actions
  {
    private static string installFolder;
    private static string displayVersion;
    private static string agentVersion;
    private static string abyTrackDriver;
    private static string aipTrackDriver;
    private static string aip2Driver;
    private static string vmsDriver;
    private static ResourceDictionary dict;
    /// <summary>
    /// deleteFiles and deleteFolders are filled by BackupDeleteFiles with the relative paths it
    /// moved, and read back by RestoreDeleteFiles.
    /// </summary>
    private static List<string> deleteFiles;
    private static List<string> deleteFolders;
    private static bool isWin64 = true;

    public static void init()
    {
      PatchLog.Log("Execute Action initialization");

      installFolder = RegistryHelper.ReadKeyValue(BuildArgument.ProductRegistry, "InstallLocation");
      displayVersion = RegistryHelper.ReadKeyValue(BuildArgument.ProductRegistry, "DisplayVersion");
      abyTrackDriver = RegistryHelper.ReadKeyValue(Constants.Constant.AbyTrackDriverRegistry, "Type");
      aipTrackDriver = RegistryHelper.ReadKeyValue(Constants.Constant.AipTrackDriverRegistry, "Type");
      aip2Driver = RegistryHelper.ReadKeyValue(Constants.Constant.Aip2DriverRegistry, "Type");
      vmsDriver = RegistryHelper.ReadKeyValue(Constants.Constant.VMSDriverRegistry, "Type");
      dict = Localization.GetResourceDict();
      // The drivers follow Windows' architecture, not this process's.
      isWin64 = Environment.Is64BitOperatingSystem;

      // With no agent configured, no install folder or no agent file, agentVersion stays unset and
      // CheckAgentVersion skips its check.
      if (!String.IsNullOrEmpty(BuildArgument.AgentName) && !String.IsNullOrEmpty(installFolder))
      {
        string agentFile = string.Format("{0}\\{1}", installFolder, BuildArgument.AgentName);
        if (!File.Exists(agentFile))
        {
          PatchLog.Log(string.Format("The product agent file {0} is not exsit", agentFile));
        }
        else
        {
          FileVersion fv = new FileVersion(agentFile);
          agentVersion = fv.GetFileVersion();
          if (agentVersion.Length < 7)
          {
            System.Diagnostics.FileVersionInfo f = System.Diagnostics.FileVersionInfo.GetVersionInfo(agentFile);
            agentVersion = f.FileVersion;
            if (agentVersion.Length < 7)
            {
              agentVersion = f.ProductVersion;
            }
          }
        }
      }

      deleteFiles = new List<string>();
      deleteFolders = new List<string>();

      TmpFilesHelper.SetProduct(BuildArgument.ProductName, installFolder);
      TmpFilesHelper.DeleteTmpDir();
    }
  }
}
