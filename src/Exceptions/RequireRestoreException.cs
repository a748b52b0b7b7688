using System;

namespace Patch.Exceptions
{
    /// <summary>
    /// Thrown once installed files may have been replaced: the backed up files and the deleted
    /// files are both put back.
    /// </summary>
    public class RequireRestoreException : Exception
    {
        public RequireRestoreException(string message) : base(message)
        {
        }
    }
}
