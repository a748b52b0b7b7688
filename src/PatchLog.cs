/*
 * Logging front end: each message gets a local timestamp and a trailing CRLF, is echoed to an
 * attached console in silent mode, and is always passed to AipLogHelper. init and Dispose attach
 * and free that console, and do so only in silent mode.
 */
using System;
using Patch.Helpers;

namespace Patch
{
    public class PatchLog
    {
        public static void init()
        {
            if (CommandValue.SilentMode)
            {
                ConsoleHelper.Attach();
            }
        }

        public static void Log(string message)
        {
            string time = DateTime.Now.ToString() + ": ";
            string log = time + message + "\r\n";
            if (CommandValue.SilentMode)
            {
                ConsoleHelper.WriteLine(log);
            }
            AipLogHelper.Log(log);
        }

        public static void Dispose()
        {
            if (CommandValue.SilentMode)
            {
                ConsoleHelper.Free();
            }
        }
    }
}
