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
    // Get the pre command file from the install pacakge bundle file
    // Run the commands in this files
    public static ActionResult ExcutePreCommandPSFile()
    {
      PatchLog.Log("Execute Action ExcutePreCommandPSFile!");
      try
      {
        PatchLog.Log("Execute Action ExcutePreCommandPSFile: extract pre.ps1 file");
        // The script is copied from the bundled files into temp and run with the install folder
        // passed to the helper.
        string tmpFilePath = TmpFilesHelper.CopyDepFilesIntoTmpDir(Constants.Constant.PreCommandPSFile);

        PatchLog.Log("Execute Action ExcutePreCommandPSFile: execute the command pre.ps1 file");
        CmdHelper.ExecutePowerShellFile(installFolder, tmpFilePath);
      }
      catch (Exception e)
      {
        string exceptionMessage = string.Format("Excution Action ExcutePreCommandPSFile failed: {0}", e.Message);
        PatchLog.Log(exceptionMessage);
        SuccessFailureHelper.WriteResult(SuccessFailureHelper.PRE_INSTALL_CMD_ERROR_CODE, exceptionMessage);

        // The delete list has been moved away by now, so those files must be put back.
        throw new RequireOnlyDelException(exceptionMessage);
      }
      return ActionResult.Success;
    }
  }
}
