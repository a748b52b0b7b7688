using Patch.Helpers;
using Patch.Constants;
using Patch.Enums;

namespace Patch
{
  public partial class Actions
  {
    /// <summary>
    /// Logs the fixed build settings only. The same literals appear separately in the version
    /// checks, SetPatchVersion, init and App, so a change must be made in every place.
    /// </summary>
    public static void LogBuildArguments()
    {
      PatchLog.Log(string.Format("The \"BuildArgument.PlatformX64Only\" configuration is \"{0}\"", true));
      PatchLog.Log(string.Format("The \"BuildArgument.ProductRegistry\" configuration is \"{0}\"", @"SOFTWARE\Melnonia\ActiveImage Protector"));
      PatchLog.Log(string.Format("The \"BuildArgument.ProductName\" configuration is \"{0}\"", "ActiveImage Protector 2022"));
      PatchLog.Log(string.Format("The \"BuildArgument.ProductMinVersion\" configuration is \"{0}\"", "7.8.2.10540"));
      PatchLog.Log(string.Format("The \"BuildArgument.ProductMaxVersion\" configuration is \"{0}\"", "7.8.2.10540"));
      PatchLog.Log(string.Format("The \"BuildArgument.AgentName configuration\" is \"{0}\"", "AipService.exe"));
      PatchLog.Log(string.Format("The \"BuildArgument.AgentMinVersion\" configuration is \"{0}\"", "7.8.2.10540"));
      PatchLog.Log(string.Format("The \"BuildArgument.AgentMaxVersion\" configuration is \"{0}\"", "7.8.2.10540"));
      PatchLog.Log(string.Format("The \"BuildArgument.PatchVersion\" configuration is \"{0}\"", "26.11.27.2"));
      PatchLog.Log(string.Format("The \"BuildArgument.PatchDependVersion\" configuration is \"{0}\"", ""));
      PatchLog.Log(string.Format("The \"BuildArgument.PatchName\" configuration is \"{0}\"", "ActiveImage Protector 2022 Patch"));
      PatchLog.Log(string.Format("The \"BuildArgument.RebootPC\" configuration is \"{0}\"", false));
      PatchLog.Log(string.Format("The \"BuildArgument.UpdatePatchIni\" configuration is \"{0}\"", true));
    }

    private static int VersionCompare(string version1, string version2)
    {
      string[] version1Array = version1.Split('.');
      string[] version2Array = version2.Split('.');

      for (int index = 0; index < 4; index++)
      {
        int result = (int.Parse(version1Array[index]) - int.Parse(version2Array[index]));

        if (result != 0)
        {
          return result;
        }
      }
      return 0;
    }
  }
}
