/*
 * Gives the process a console for text output: Attach finds the parent process and joins its
 * console, falling back to a new console, and Write and WriteLine then go through Console.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Patch
{
    public class ConsoleHelper
    {
        [DllImport("kernel32.dll")]
        private static extern bool AllocConsole();
        [DllImport("kernel32.dll")]
        static extern bool AttachConsole(Int32 pid);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeConsole();

        public static bool Free()
        {
            return FreeConsole();
        }

        public static bool Attach()
        {
            Process process = Process.GetCurrentProcess();
            Process parent = process.Parent();

            // If the parent has no console to join, AllocConsole creates one; Attach returns true
            // on either path.
            if (!AttachConsole(parent.Id))
            {
                AllocConsole();
            }

            return true;
        }

        public static void Write(string message)
        {
            Console.Write(message);
        }

        public static void WriteLine(string message)
        {
            Console.WriteLine(message);
        }

    }
}
