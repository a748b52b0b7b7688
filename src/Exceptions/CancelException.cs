using System;

namespace Patch.Exceptions
{
    /// <summary>
    /// Thrown when the user cancels; the flags tell which rollbacks the reached stage needs.
    /// </summary>
    public class CancelException : Exception
    {
        public bool RequireRestore { get; private set; }
        public bool RestoreOnlyDel { get; private set; }

        public CancelException(string message, bool requireRestore, bool restoreOnlyDel) : base(message)
        {
            RequireRestore = requireRestore;
            RestoreOnlyDel = restoreOnlyDel;
        }
    }
}
