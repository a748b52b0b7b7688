/*
 * Copies the patch zip into the temp directory, unzips it, and replaces the temp copies directory
 * with a fresh copy of the unpacked folder, which later actions install from. Errors become a
 * plain Exception rather than a restore exception.
 */
using System;
using System.IO;
using System.Windows;

using Patch.Helpers;
using Patch.Exceptions;
using Patch.Enums;

namespace Patch
{
  public partial class Actions
  {
    public static ActionResult ExtractFiles()
    {
      PatchLog.Log("Execute Action ExtractFiles");
      try
      {
        PatchLog.Log(string.Format("Execute Action ExtractFiles: Copy {0} into temp directory {1}", Constants.Constant.PatchZip, TmpFilesHelper.GetTmpFilesPath()));
        string tmpFilePath = TmpFilesHelper.CopyDepFilesIntoTmpDir(Constants.Constant.PatchZip);

        ZipHelper zh = new ZipHelper();
        PatchLog.Log(string.Format("Execute Action ExtractFiles: Unzip file {0}", tmpFilePath));
        // The code then expects the archive unpacked into a folder named after it; for example,
        // C:\tmp\patch.zip gives C:\tmp\patch.
        zh.UnZip(tmpFilePath, string.Empty);

        // Extract the files from patch/source folder
        string tmpExtractPath = tmpFilePath.Replace(Path.GetFileName(tmpFilePath), Path.GetFileNameWithoutExtension(tmpFilePath));
        string tmpCopiesPath = Path.Combine(TmpFilesHelper.GetTmpFilesPath(), Constants.Constant.PatchCopiesDir);

        PatchLog.Log("Execute Action ExtractFiles: Handle patch files base on system os bit");
        if (Directory.Exists(tmpCopiesPath))
        {
          // Old copies are removed first, so no file from an earlier run is installed.
          Directory.Delete(tmpCopiesPath, true);
        }
        CopyHelper.CopyDirectory(tmpExtractPath, tmpCopiesPath);
      }
      catch (Exception e)
      {
        string exceptionMessage = "Execute Action Exract Files Failed: " + e.Message;
        PatchLog.Log(exceptionMessage);
        throw new Exception(exceptionMessage);
      }
      return ActionResult.Success;
    }
  }
}
