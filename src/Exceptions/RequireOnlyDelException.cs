using System;

namespace Patch.Exceptions
{
    /// <summary>
    /// Thrown once the delete list has been moved away: only the deleted files are put back.
    /// </summary>
    public class RequireOnlyDelException : Exception
    {
        public RequireOnlyDelException(string message) : base(message)
        {
        }
    }
}
