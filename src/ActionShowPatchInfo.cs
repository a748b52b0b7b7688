/*
 * Writes each BuildArgument setting to the patch log as a name and quoted value, and provides a
 * numeric comparer for four-part versions.
 */
using Patch.Helpers;
using Patch.Constants;
using Patch.Enums;

namespace Patch
{
  public partial class Actions
  {
    /// <summary>
    /// Logs the fixed build settings only.
    /// </summary>
    public static void LogBuildArguments()
    {
      PatchLog.Log(string.Format("The \"BuildArgument.PlatformX64Only\" configuration is \"{0}\"", BuildArgument.PlatformX64Only));
      PatchLog.Log(string.Format("The \"BuildArgument.ProductRegistry\" configuration is \"{0}\"", BuildArgument.ProductRegistry));
      PatchLog.Log(string.Format("The \"BuildArgument.ProductName\" configuration is \"{0}\"", BuildArgument.ProductName));
      PatchLog.Log(string.Format("The \"BuildArgument.ProductMinVersion\" configuration is \"{0}\"", BuildArgument.ProductMinVersion));
      PatchLog.Log(string.Format("The \"BuildArgument.ProductMaxVersion\" configuration is \"{0}\"", BuildArgument.ProductMaxVersion));
      PatchLog.Log(string.Format("The \"BuildArgument.AgentName configuration\" is \"{0}\"", BuildArgument.AgentName));
      PatchLog.Log(string.Format("The \"BuildArgument.AgentMinVersion\" configuration is \"{0}\"", BuildArgument.AgentMinVersion));
      PatchLog.Log(string.Format("The \"BuildArgument.AgentMaxVersion\" configuration is \"{0}\"", BuildArgument.AgentMaxVersion));
      PatchLog.Log(string.Format("The \"BuildArgument.PatchVersion\" configuration is \"{0}\"", BuildArgument.PatchVersion));
      PatchLog.Log(string.Format("The \"BuildArgument.PatchDependVersion\" configuration is \"{0}\"", BuildArgument.PatchDependVersion));
      PatchLog.Log(string.Format("The \"BuildArgument.PatchName\" configuration is \"{0}\"", BuildArgument.PatchName));
      PatchLog.Log(string.Format("The \"BuildArgument.RebootPC\" configuration is \"{0}\"", BuildArgument.RebootPC));
      PatchLog.Log(string.Format("The \"BuildArgument.UpdatePatchIni\" configuration is \"{0}\"", BuildArgument.UpdatePatchIni));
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
