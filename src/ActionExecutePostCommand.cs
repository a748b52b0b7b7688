/*
 * Runs the package's post-install PowerShell script from a temp copy, passing the install folder
 * to CmdHelper alongside the script path. Any failure in extracting or running it writes the
 * post-install error code and is rethrown as RequireRestoreException.
 */
using System;
using System.Windows;

using Patch.Helpers;
using Patch.Exceptions;
using Patch.Enums;
using Patch.Constants;

namespace Patch
{
  public partial class Actions
  {
    // Get the post command file from the install pacakge bundle file
    // Run the commands in this files
    public static ActionResult ExcutePostCommandPSFile()
    {
      PatchLog.Log("Execute Action ExcutePostCommandPSFile!");
      try
      {
        PatchLog.Log("Execute Action ExcutePostCommandPSFile: extract post.ps1 file");
        string tmpFilePath = TmpFilesHelper.CopyDepFilesIntoTmpDir(Constants.Constant.PostCommandPSFile);

        PatchLog.Log("Execute Action ExcutePostCommandPSFile: execute the command post.ps1 file");
        CmdHelper.ExecutePowerShellFile(installFolder, tmpFilePath);
      }
      catch (Exception e)
      {
        string exceptionMessage = string.Format("Excution Action PostInstallCommand failed due to {0}", e.Message);
        PatchLog.Log(exceptionMessage);
        SuccessFailureHelper.WriteResult(SuccessFailureHelper.POST_INSTALL_CMD_ERROR_CODE, exceptionMessage);

        throw new RequireRestoreException(exceptionMessage);
      }
      return ActionResult.Success;
    }
  }
}
