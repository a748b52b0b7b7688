/*
 * Writes one log line and returns Success; nothing else happens.
 */
using Patch.Enums;

namespace Patch
{
  public partial class Actions
  {
    public static ActionResult RequireRebootMsg()
    {
      PatchLog.Log("Execute Action RequireRebootMsg");
      return ActionResult.Success;
    }
  }
}
