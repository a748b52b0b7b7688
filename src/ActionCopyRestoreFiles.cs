/*
 * Installs the patch files from the temp copies directory into the install folder through
 * InstallFiles, and provides the two rollback actions. RestoreFiles hands the same copies and
 * backup paths to InstallFiles.Restore. RestoreDeleteFiles moves back the entries that
 * BackupDeleteFiles recorded in deleteFiles and deleteFolders. A CopyFiles failure surfaces as
 * RequireRestoreException, while both restore actions only log their errors.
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
    public static ActionResult CopyFiles()
    {
      PatchLog.Log("Execute Action CopyFiles");
      try
      {
        string tmpCopiesPath = Path.Combine(TmpFilesHelper.GetTmpFilesPath(), Constants.Constant.PatchCopiesDir);
        string tmpBackupPath = Path.Combine(TmpFilesHelper.GetTmpFilesPath(), Constants.Constant.PatchBackupDir);

        InstallFiles.init(tmpCopiesPath, tmpBackupPath);

        InstallFiles.Install(tmpCopiesPath, tmpBackupPath, installFolder);
      }
      catch (Exception e)
      {
        string exceptionMessage = "Execute Action CopyFiles failed: " + e.Message;
        PatchLog.Log(exceptionMessage);
        throw new RequireRestoreException(exceptionMessage);
      }
      return ActionResult.Success;
    }

    #region restore install

    // if any action to installation action failed, restore the patch files and updated configuration
    public static ActionResult RestoreFiles()
    {
      // Errors are logged and Success is always returned, so this restore never throws.
      PatchLog.Log("Execute Action RestoreFiles");
      try
      {
        string tmpBackupPath = Path.Combine(TmpFilesHelper.GetTmpFilesPath(), Constants.Constant.PatchBackupDir);
        string tmpCopiesPath = Path.Combine(TmpFilesHelper.GetTmpFilesPath(), Constants.Constant.PatchCopiesDir);
        PatchLog.Log("Execute Action RestoreFiles: Restore files from " + tmpBackupPath);
        InstallFiles.Restore(tmpCopiesPath, tmpBackupPath, installFolder);
      }
      catch (Exception e)
      {
        PatchLog.Log("Execute Action RestoreFiles Failed: " + e.Message);
      }
      return ActionResult.Success;
    }

    // if any action to installation action failed, restore the delete files
    public static ActionResult RestoreDeleteFiles()
    {
      PatchLog.Log("Execute Action RestoreDeleteFiles");
      try
      {
        string backupPath = Path.Combine(TmpFilesHelper.GetTmpFilesPath(), Constants.Constant.PatchBackupDir);
        string deleteFileList = Path.Combine(Path.Combine(TmpFilesHelper.GetTmpFilesPath(), Constants.Constant.PatchCopiesDir), Constants.Constant.DeleteConfigFile);

        // Only entries moved away in this run are listed, because Actions.init starts both lists
        // empty; files go back before folders.
        foreach (string file in deleteFiles)
        {
          string srcFile = Path.Combine(backupPath, file);
          string toFile = Path.Combine(installFolder, file);

          // Path.Combine(backupPath, file) must exists
          try
          {
            // A file now at the target is deleted first, because File.Move fails when the
            // destination exists.
            if (File.Exists(toFile))
            {
              File.Delete(toFile);
            }
            File.Move(srcFile, toFile);
          }
          catch (Exception e)
          {
            // The others are still moved back.
            PatchLog.Log(string.Format("Execute Action RestoreDeleteFiles: the file {0} can't be moved back, {1}", file, e.Message));
          }
        }

        foreach (string folder in deleteFolders)
        {
          string srcFolder = Path.Combine(backupPath, folder);
          string toFolder = Path.Combine(installFolder, folder);

          try
          {
            // A folder now at the target is deleted with all its contents, since Directory.Move
            // also needs an absent destination.
            if (Directory.Exists(toFolder))
            {
              Directory.Delete(toFolder, true);
            }
            Directory.Move(srcFolder, toFolder);
          }
          catch (Exception e)
          {
            // A folder that cannot be moved back is only logged, and the loop goes on with the
            // rest.
            PatchLog.Log(string.Format("Execute Action RestoreDeleteFiles: the folder {0} can't be moved back, {1}", folder, e.Message));
          }
        }
      }
      catch (Exception e)
      {
        // Even an unexpected error leaves the action returning Success, so callers never see a
        // failure from this restore.
        PatchLog.Log("Execute Action RestoreDeleteFiles Failed: " + e.Message);
      }
      return ActionResult.Success;
    }
    #endregion
  }
}
