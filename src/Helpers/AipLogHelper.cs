using System;
using System.IO;
using Patch.Constants;

namespace Patch.Helpers
{
    public static class AipLogHelper
    {
        private static readonly object LogLock = new object();

        /// <summary>
        /// Appends the text as given to the log file. A failed write is recorded as a result code
        /// and never stops the patch.
        /// </summary>
        public static void Log(string message)
        {
            try
            {
                lock (LogLock)
                {
                    File.AppendAllText(Constant.LogFileLocation, message);
                }
            }
            catch (Exception e)
            {
                try
                {
                    SuccessFailureHelper.WriteResult(SuccessFailureHelper.WRITE_LOG_ERROR_CODE, e.Message);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Stamps the line with the time as PatchLog.Log does.
        /// </summary>
        public static void LogWithTime(string message)
        {
            Log(DateTime.Now.ToString() + ": " + message + "\r\n");
        }
    }
}
