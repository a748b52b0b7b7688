/*
 * Only writes a log line and returns Success; no message is shown.
 */
using System;
using Patch.Helpers;
using Patch.Exceptions;
using Patch.Enums;

namespace Patch
{
  public partial class Actions
  {
    public static ActionResult PromptRebootMsg()
    {
      PatchLog.Log("Execute Action PromptRebootMsg!");
      return ActionResult.Success;
    }
  }
}
