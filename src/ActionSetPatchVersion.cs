/*
 * Records the installed patch version in patch.ini in the install folder. The default section gets
 * the current version, and the history section gets it prepended to the ';'-joined list that
 * CheckPatchVersion searches.
 */
using System;

using Patch.Helpers;
using Patch.Exceptions;
using Patch.Enums;
using Patch.Constants;

namespace Patch
{
  public partial class Actions
  {
    public static ActionResult SetPatchVersion()
    {
      PatchLog.Log("Execute Action SetPatchVersion");
      string iniFile = string.Format("{0}\\{1}", installFolder, Constant.PatchIniFile);

      PatchLog.Log("Execute Action SetPatchVersion: update the patch verion in default section of patch.ini file");
      IniHelper.SetValue(Constant.PatchIniDefaultSection, Constant.PatchVersion, BuildArgument.PatchVersion, iniFile);

      string hisVersion = IniHelper.GetValue(Constant.PatchIniHistorySection, Constant.PatchVersion, "", iniFile);
      string chVersions = hisVersion == "" ? BuildArgument.PatchVersion : BuildArgument.PatchVersion + ";" + hisVersion;

      IniHelper.SetValue(Constant.PatchIniHistorySection, Constant.PatchVersion, chVersions, iniFile);
      return ActionResult.Success;
    }
  }
}
