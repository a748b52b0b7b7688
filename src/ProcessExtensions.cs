/*
 * Finds a process's parent through Windows performance counters: the process is matched to its
 * counter instance name, then that instance's creating-process id is read.
 */
using System.Diagnostics;

namespace Patch
{
    public static class ProcessExtensions
    {

        private static string FindIndexedProcessName(int pid)
        {
            var processName = Process.GetProcessById(pid).ProcessName;
            var processesByName = Process.GetProcessesByName(processName);
            string processIndexedName = null;

            for (var index = 0; index < processesByName.Length; index++)
            {
                // Counter instances of same-named processes are named name, name#1, name#2, so
                // three patch processes are tried as patch, patch#1 and patch#2 until ID Process
                // equals pid.
                processIndexedName = index == 0 ? processName : processName + "#" + index;
                using (var processId = new PerformanceCounter("Process",
                    "ID Process", processIndexedName))
                {
                    if ((int)processId.NextValue() == pid)
                    {
                        return processIndexedName;
                    }
                }
            }

            // If no instance matches, the last name tried is returned, or null when no process has
            // that name.
            return processIndexedName;
        }


        private static Process FindPidFromIndexedProcessName(string indexedProcessName)
        {
            using (var parentId = new PerformanceCounter("Process",
                "Creating Process ID", indexedProcessName))
            {
                return Process.GetProcessById((int)parentId.NextValue());
            }
        }


        public static Process Parent(this Process process)
        {
            return FindPidFromIndexedProcessName(FindIndexedProcessName(process.Id));
        }

    }
}
