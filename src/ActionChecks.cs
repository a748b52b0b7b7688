/*
 * Runs the pre-install checks: the product must be installed, the product and agent versions must
 * fall within the build's allowed ranges, and the patch must be new with its dependency met. Each
 * check reads state that Actions.init filled (displayVersion, agentVersion, installFolder and the
 * localized dict), so init must run first. A failed check logs, shows a message box with localized
 * text and throws a plain Exception. The product and agent checks also write a result code through
 * SuccessFailureHelper before throwing.
 */
using System;
using System.Windows;
using System.Collections.Generic;

using Patch.Helpers;
using Patch.Constants;
using Patch.Exceptions;
using Patch.Enums;

namespace Patch
{
  public partial class Actions
  {
    public static ActionResult CheckProductExist()
    {
      PatchLog.Log("Execute Action CheckProductExist()");
      string notInstallMsg = dict["ProductNotInstalledMsg"].ToString();
      // An empty or missing registry DisplayVersion is taken to mean the product is not installed.
      if (String.IsNullOrEmpty(displayVersion))
      {
        string message = string.Format(notInstallMsg, BuildArgument.ProductName);
        PatchLog.Log(message);
        MessageBox.Show(message);

        //trace log
        SuccessFailureHelper.WriteResult(SuccessFailureHelper.PRODUCT_NOT_INSTALL_ERROR_CODE, message);

        throw new Exception(message);
      }
      return ActionResult.Success;
    }

    public static ActionResult CheckProductVersion()
    {
      PatchLog.Log("Execute Action CheckProductVersion");
      string versionOutRange = dict["ProductVersionOutRangeMsg"].ToString();
      string versionSmall = dict["ProductVersionSmallMsg"].ToString();
      string versionLarge = dict["ProductVersionLargeMsg"].ToString();
      string versionEqual = dict["ProductVersionMatchMsg"].ToString();

      // An empty bound in the build settings means that side is unbounded; with neither bound set,
      // the check passes at once.
      bool hasMaxVersion = BuildArgument.ProductMaxVersion != "";
      bool hasMinVersion = BuildArgument.ProductMinVersion != "";

      if (!hasMaxVersion && !hasMinVersion)
      {
        return ActionResult.Success;
      }

      // A missing max is replaced by a large sentinel and a missing min by all zeros, so a
      // one-sided limit uses the same range test below.
      string[] maxProductVersionArray = hasMaxVersion ? BuildArgument.ProductMaxVersion.Split('.') : "9999.99.99.99".Split('.');
      string[] minProductVersionArray = hasMinVersion ? BuildArgument.ProductMinVersion.Split('.') : "0.0.0.0".Split('.');
      string[] productDisplayVersionArray = displayVersion.Split('.');

      int len;
      // Indexes 0 to 3 of all three arrays, so every version here needs at least four
      // dot-separated parts; parts after the fourth are left unpadded.
      for (int i = 0; i < 4; i++)
      {
        len = maxProductVersionArray[i].Length > minProductVersionArray[i].Length ? maxProductVersionArray[i].Length : minProductVersionArray[i].Length;
        len = len > productDisplayVersionArray[i].Length ? len : productDisplayVersionArray[i].Length;
        maxProductVersionArray[i] = maxProductVersionArray[i].PadLeft(len, '0');
        minProductVersionArray[i] = minProductVersionArray[i].PadLeft(len, '0');
        productDisplayVersionArray[i] = productDisplayVersionArray[i].PadLeft(len, '0');
      }
      string maxVersion = string.Join(".", maxProductVersionArray);
      string minVersion = string.Join(".", minProductVersionArray);
      string productVersion = string.Join(".", productDisplayVersionArray);

      //product Verision vaild
      if (String.Compare(productVersion, minVersion) >= 0 && String.Compare(productVersion, maxVersion) <= 0)
      {
        // Also reached when the version equals either bound, since both comparisons are inclusive.
        return ActionResult.Success;
      }
      string message = "";
      if (hasMaxVersion && hasMinVersion)
      {
        // Equal padded bounds mean one exact version is required, which gets the match message
        // instead of the range one.
        if (maxVersion == minVersion)
        {
          message = string.Format(versionEqual, BuildArgument.ProductMaxVersion);
        }
        else
        {
          message = string.Format(versionOutRange, BuildArgument.ProductMinVersion, BuildArgument.ProductMaxVersion);
        }
      }
      else if (hasMaxVersion)
      {
        // Only a max is set, so the version lies above it here.
        message = string.Format(versionSmall, BuildArgument.ProductMaxVersion);
      }
      else if (hasMinVersion)
      {
        message = string.Format(versionLarge, BuildArgument.ProductMinVersion);
      }

      PatchLog.Log(message);
      MessageBox.Show(message);

      //trace log
      SuccessFailureHelper.WriteResult(SuccessFailureHelper.PRODUCT_VERSION_NOT_MATCH_ERROR_CODE, message);

      throw new Exception(message);
    }

    public static ActionResult CheckAgentVersion()
    {
      PatchLog.Log("Execute Action CheckAgentVersion");
      // agentVersion stays empty when no agent is configured or its file was not found during
      // init, and the agent check is then skipped.
      if (String.IsNullOrEmpty(agentVersion))
      {
        PatchLog.Log("Execute Action CheckAgentVersion: Skip the execution this action due to agent not defined");
        return ActionResult.Success;
      }

      string versionOutRange = dict["AgentVersionOutRangeMsg"].ToString();
      string versionSmall = dict["AgentVersionSmallMsg"].ToString();
      string versionLarge = dict["AgentVersionLargeMsg"].ToString();
      string versionEqual = dict["AgentVersionMatchMsg"].ToString();

      bool hasMaxVersion = BuildArgument.AgentMaxVersion != "";
      bool hasMinVersion = BuildArgument.AgentMinVersion != "";

      if (!hasMaxVersion && !hasMinVersion)
      {
        return ActionResult.Success;
      }

      // Uses the same padding and inclusive range test as CheckProductVersion, applied to the
      // agent file version read in init.
      string[] maxAgentVersionArray = hasMaxVersion ? BuildArgument.AgentMaxVersion.Split('.') : "9999.99.99.99".Split('.');
      string[] minAgentVersionArray = hasMinVersion ? BuildArgument.AgentMinVersion.Split('.') : "0.0.0.0".Split('.');
      string[] installedAgentVersionArray = agentVersion.Split('.');

      int len;
      for (int i = 0; i < 4; i++)
      {
        len = maxAgentVersionArray[i].Length > minAgentVersionArray[i].Length ? maxAgentVersionArray[i].Length : minAgentVersionArray[i].Length;
        len = len > installedAgentVersionArray[i].Length ? len : installedAgentVersionArray[i].Length;
        maxAgentVersionArray[i] = maxAgentVersionArray[i].PadLeft(len, '0');
        minAgentVersionArray[i] = minAgentVersionArray[i].PadLeft(len, '0');
        installedAgentVersionArray[i] = installedAgentVersionArray[i].PadLeft(len, '0');
      }

      string maxVersion = string.Join(".", maxAgentVersionArray);
      string minVersion = string.Join(".", minAgentVersionArray);
      string installedVersion = string.Join(".", installedAgentVersionArray);

      // Agent version vaild
      if (String.Compare(installedVersion, minVersion) >= 0 && String.Compare(installedVersion, maxVersion) <= 0)
      {
        return ActionResult.Success;
      }

      string message = "";
      if (hasMaxVersion && hasMinVersion)
      {
        if (maxVersion == minVersion)
        {
          message = string.Format(versionEqual, BuildArgument.AgentMaxVersion);
        }
        else
        {
          message = string.Format(versionOutRange, BuildArgument.AgentMinVersion, BuildArgument.AgentMaxVersion);
        }
      }
      else if (hasMaxVersion)
      {
        message = string.Format(versionSmall, BuildArgument.AgentMaxVersion);
      }
      else if (hasMinVersion)
      {
        message = string.Format(versionLarge, BuildArgument.AgentMinVersion);
      }

      PatchLog.Log(message);
      MessageBox.Show(message);

      //trace log
      SuccessFailureHelper.WriteResult(SuccessFailureHelper.AGENT_VERSION_NOT_MATCH_ERROR_CODE, message);
      throw new Exception(message);
    }

    public static ActionResult CheckPatchVersion()
    {
      PatchLog.Log("Execute Action CheckPatchVersion");
      try
      {
        string iniFile = string.Format("{0}\\{1}", installFolder, Constant.PatchIniFile);
        string installedPatchVersion = IniHelper.GetValue(Constant.PatchIniDefaultSection, Constant.PatchVersion, "0.0.0.0", iniFile);

        // patch version has already installed
        string hisVersion = IniHelper.GetValue(Constant.PatchIniHistorySection, Constant.PatchVersion, "", iniFile);

        // Whole entries of the ";"-joined history that SetPatchVersion writes.
        if (new List<string>(hisVersion.Split(';')).Contains(BuildArgument.PatchVersion))
        {
          string message = dict["PatchAlreadyAppliedMsg"].ToString();
          MessageBox.Show(message);
          PatchLog.Log(message);
          throw new Exception(message);
        }

        // patch depends a/more version(s)
        if (!String.IsNullOrEmpty(BuildArgument.PatchDependVersion))
        {
          string[] dependversions = BuildArgument.PatchDependVersion.Split(';');
          List<string> versions = new List<string>(dependversions);

          if (!versions.Contains(installedPatchVersion))
          {
            string message = string.Format(dict["PatchDependVersionNotMatchMsg"].ToString(), dependversions[0]);
            MessageBox.Show(message);
            PatchLog.Log(message);
            throw new Exception(message);
          }
        }
      }
      catch (Exception e)
      {
        // This catch also receives the check's own exceptions, so their text is rethrown with the
        // action prefix after the message box has already been shown.
        string exceptionMessage = string.Format("Execute Action CheckPatchVersion: " + e.Message);
        PatchLog.Log(exceptionMessage);
        throw new Exception(exceptionMessage);
      }

      return ActionResult.Success;
    }
  }
}
