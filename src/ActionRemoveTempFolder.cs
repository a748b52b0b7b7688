/*
 * Deletes the temp-files directory and ignores any error, so this cleanup step always returns
 * Success.
 */
using System;
using Patch.Helpers;
using Patch.Enums;

namespace Patch
{
  public partial class Actions
  {
    public static ActionResult RemoveTempFolder()
    {
      PatchLog.Log("Execute Action RemoveTempFolder");
      try
      {
        TmpFilesHelper.DeleteTmpDir();
      }
      catch
      {
      }
      return ActionResult.Success;
    }
  }
}
