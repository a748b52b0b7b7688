namespace Patch.Enums
{
    /// <summary>
    /// Result of every action; failures are reported by throwing.
    /// </summary>
    public enum ActionResult
    {
        Success
    }
}
