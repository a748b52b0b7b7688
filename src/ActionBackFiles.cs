/*
 * Backs up the install-folder content the patch is about to replace by passing the temp copies and
 * backup directories, both under the temp-files path, together with the install folder, to
 * InstallFiles.Backup. Any failure is logged and rethrown as RequireRestoreException; otherwise
 * the action returns Success.
 */
using System;
using System.IO;
using System.Windows;

using Patch.Helpers;
using Patch.Exceptions;
using Patch.Enums;
using Patch.Constants;

namespace Patch
{
  public partial class Actions
  {
    public static ActionResult BackFiles()
    {
      PatchLog.Log("Execute Action BackFiles");
      try
      {
        string tmpBackupPath = Path.Combine(TmpFilesHelper.GetTmpFilesPath(), Constants.Constant.PatchBackupDir);
        string tmpCopiesPath = Path.Combine(TmpFilesHelper.GetTmpFilesPath(), Constants.Constant.PatchCopiesDir);
        PatchLog.Log("Execute Action BackFiles: Backup files into " + tmpBackupPath);
        InstallFiles.Backup(tmpCopiesPath, tmpBackupPath, installFolder);
      }
      catch (Exception e)
      {
        string exceptionMessage = "Execute Action Backup Files Failed: " + e.Message;
        PatchLog.Log(exceptionMessage);
        throw new RequireRestoreException(exceptionMessage);
      }
      return ActionResult.Success;
    }
  }
}
