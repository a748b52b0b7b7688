/*
 * Moves the files and folders named in the delete list out of the install folder into the temp
 * backup tree. Each moved entry is recorded in the shared deleteFiles and deleteFolders lists,
 * which RestoreDeleteFiles later walks to move them back. A missing list means there is nothing to
 * do. Entries that cannot be moved are logged and written back to the list, and a run with no
 * failures deletes the list. Errors outside the per-entry handling surface as
 * RequireOnlyDelException.
 */
using System;
using System.IO;
using System.Windows;
using System.Collections.Generic;

using Patch.Helpers;
using Patch.Exceptions;
using Patch.Enums;
using Patch.Constants;

namespace Patch
{
  public partial class Actions
  {
    // 1. get file list defined in delete.ini file under patch/copies folder
    // 2. move these files into install folder subtree/patch/tmp/backup folder
    public static ActionResult BackupDeleteFiles()
    {
      PatchLog.Log("Execute Action BackupDeleteFiles");
      try
      {
        // record the delete fail files list
        List<string> failFileList = new List<string>();
        string backupPath = Path.Combine(TmpFilesHelper.GetTmpFilesPath(), Constants.Constant.PatchBackupDir);
        string deleteFileList = Path.Combine(Path.Combine(TmpFilesHelper.GetTmpFilesPath(), Constants.Constant.PatchCopiesDir), Constants.Constant.DeleteConfigFile);

        if (!File.Exists(deleteFileList))
        {
          PatchLog.Log(string.Format("Skip Execute Action BackupDeleteFiles, {0} not exists", Constants.Constant.DeleteConfigFile));
          return ActionResult.Success;
        }

        Directory.CreateDirectory(backupPath);

        string[] delFiles = File.ReadAllLines(deleteFileList);
        foreach (string delFile in delFiles)
        {
          // Each line is a flag, a colon and a path relative to the install folder, and
          // Split(':')[1] takes the text between the first and second colon. So a file line ending
          // in ":bin\a.dll" moves installFolder\bin\a.dll to backupPath\bin\a.dll.
          if (delFile.StartsWith(Constant.FileFlag))
          {
            string file = delFile.Split(':')[1];
            string srcFile = Path.Combine(installFolder, file);
            string toFile = Path.Combine(backupPath, file);

            try
            {
              // A listed file that is already absent is skipped and not recorded, so restore will
              // not try to bring it back.
              if (File.Exists(srcFile))
              {
                Directory.CreateDirectory(Path.GetDirectoryName(toFile));
                File.Move(srcFile, toFile);
                deleteFiles.Add(file);
              }
            }
            catch (Exception e)
            {
              PatchLog.Log(string.Format("Execute Action BackupDeleteFiles: the file {0} can't not be moved, {1}", file, e.Message));
              // Failures are stored in the same flag:path form, so the rewritten list can be read
              // by this loop again.
              failFileList.Add(Constants.Constant.FileFlag + ":" + file);
            }
          }
          else if (delFile.StartsWith(Constant.FolderFlag))
          {
            string folder = delFile.Split(':')[1];

            string srcFolder = Path.Combine(installFolder, folder);
            string toFolder = Path.Combine(backupPath, folder);
            try
            {
              if (Directory.Exists(srcFolder))
              {
                // Only the parent is created, because Directory.Move needs the destination folder
                // itself not to exist.
                Directory.CreateDirectory(Path.GetDirectoryName(toFolder));
                Directory.Move(srcFolder, toFolder);
                deleteFolders.Add(folder);
              }
            }
            catch (Exception e)
            {
              PatchLog.Log(string.Format("Execute Action BackupDeleteFiles: the folder {0} can't not be moved, {1}", folder, e.Message));
              failFileList.Add(Constants.Constant.FolderFlag + ":" + folder);
              continue;
            }
          }
        }

        // if any file fail to be backup
        if (failFileList.Count > 0)
        {
          // The list is left holding only the failed entries; the moved ones drop out of it.
          File.WriteAllLines(deleteFileList, failFileList.ToArray());
        }
        else
        {
          File.Delete(deleteFileList);
        }
      }
      catch (Exception e)
      {
        string exceptionMessage = "Execute Action BackupDeleteFiles Failed: " + e.Message;
        PatchLog.Log(exceptionMessage);

        // this action doesn't require patch ini backup, so change to exception which only delete tmp backup folder.
        throw new RequireOnlyDelException(exceptionMessage);
      }
      return ActionResult.Success;
    }
  }
}
