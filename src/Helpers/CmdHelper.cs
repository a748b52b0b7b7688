/*
 * Runs shell commands through a hidden cmd.exe, and PowerShell scripts through an in-process
 * runspace. RunCmd is the core: each service, process, directory, reboot and shutdown wrapper
 * formats one command line and passes it to RunCmd, which blocks until cmd exits. The string
 * wrappers first screen their argument with IsSafeCmdArgument and return without doing anything
 * when it fails, so callers get no sign that the command was skipped. ExecutePowerShellFile logs
 * the request and hands it to RunPSFile, which logs the script's output and rethrows failures.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Management.Automation;

namespace Patch.Helpers
{
    public static class CmdHelper
    {
        /// <summary>
        /// A double quote would close the quoted argument, a percent sign starts cmd variable
        /// expansion, and a line break would begin another command on cmd's standard input.
        /// </summary>
        private static readonly char[] UnsafeCmdChars = { '"', '%', '\r', '\n' };

        private static bool IsSafeCmdArgument(string value)
        {
            // Null passes this check, and the callers' string.Format turns it into an empty quoted
            // argument.
            return value == null || value.IndexOfAny(UnsafeCmdChars) < 0;
        }

        public static void RunCmd(string cmdStr, string cwd = null)
        {
            using (Process ps = new Process())
            {
                ps.StartInfo.FileName = "cmd.exe";
                ps.StartInfo.UseShellExecute = false;
                ps.StartInfo.RedirectStandardInput = true;
                ps.StartInfo.RedirectStandardOutput = true;
                ps.StartInfo.RedirectStandardError = true;
                ps.StartInfo.CreateNoWindow = true;
                ps.StartInfo.WorkingDirectory = cwd;

                ps.Start();
                // Both outputs are drained, so cmd never blocks on a full pipe.
                ps.BeginOutputReadLine();
                ps.BeginErrorReadLine();
                // The command and then exit are typed into cmd's standard input, so cmd runs the
                // line and ends; without the exit, WaitForExit would not return.
                ps.StandardInput.WriteLine(cmdStr);
                ps.StandardInput.WriteLine("exit");
            
                // flush once executing finish
                ps.StandardInput.AutoFlush = true;
                // Setting AutoFlush to true just above flushes the two buffered lines, which is
                // what delivers them to cmd before this wait.
                ps.WaitForExit();
            }
        }

        /// <summary>
        /// Stdout is read to the end before WaitForExit and stderr is drained alongside, so the child
        /// cannot block on a full output pipe. Stderr is not logged.
        /// </summary>
        public static void RunCmdOutputToLog(string cmdStr, string cwd=null)
        {
            using (Process ps = new Process())
            {
                ps.StartInfo.FileName = "cmd.exe";
                ps.StartInfo.UseShellExecute = false;
                ps.StartInfo.RedirectStandardInput = true;
                ps.StartInfo.RedirectStandardOutput = true;
                ps.StartInfo.RedirectStandardError = true;
                ps.StartInfo.CreateNoWindow = true;
                ps.StartInfo.WorkingDirectory = cwd;

                ps.Start();
                ps.BeginErrorReadLine();
                ps.StandardInput.WriteLine(cmdStr);
                ps.StandardInput.WriteLine("exit");

                // flush once executing finish
                ps.StandardInput.AutoFlush = true;
                // ReadToEnd returns only when cmd closes its output, so it also acts as the wait;
                // the whole output is logged as one entry.
                string output = ps.StandardOutput.ReadToEnd();
                if(!string.IsNullOrEmpty(output))
                {
                    PatchLog.Log(output);
                }
                ps.WaitForExit();
            }
        }

        public static void DeleteDirectory(string directory)
        {
            if (!IsSafeCmdArgument(directory)) return;
            // attrib clears the system, read-only and hidden flags on the folder itself; the
            // single & runs RD even if attrib fails, and RD /S /Q removes the whole tree without
            // prompting.
            string cmd = string.Format("attrib -s -r -h \"{0}\" & RD /S /Q \"{0}\"", directory);
            RunCmd(cmd);
        }

        public static void StopService(string serviceName)
        {
            if (!IsSafeCmdArgument(serviceName)) return;
            string cmd = string.Format("net stop \"{0}\"", serviceName);
            RunCmd(cmd);
        }

        public static void StartService(string serviceName)
        {
            if (!IsSafeCmdArgument(serviceName)) return;
            string cmd = string.Format("net start \"{0}\"", serviceName);
            RunCmd(cmd);
        }

        public static void KillProcess(string processName)
        {
            if (!IsSafeCmdArgument(processName)) return;
            string cmd = string.Format("taskkill /f /im \"{0}\"", processName);
            RunCmd(cmd);
        }

        public static void StartProcess(string processPath)
        {
            if (!IsSafeCmdArgument(processPath)) return;
            // START takes the empty quoted first argument as the window title, so the quoted path
            // is treated as the program to open.
            string cmd = string.Format("START \"\" \"{0}\"", processPath);
            RunCmd(cmd);
        }

        public static void RebootPC()
        {
            string cmd = "shutdown /r /t 0";
            RunCmd(cmd);
        }

        public static void RebootPCAfterSeconds(int seconds)
        {
            // The seconds value is inserted as given; for example, 30 yields shutdown /r /t 30.
            string cmd = string.Format("shutdown /r /t {0}", seconds);
            RunCmd(cmd);
        }

        public static void ShutdownPC()
        {
            string cmd = "shutdown /s /t 0";
            RunCmd(cmd);
        }

        public static void ShutdownPCAfterSeconds(int seconds)
        {
            string cmd = string.Format("shutdown /s /t {0}", seconds);
            RunCmd(cmd);
        }

        public static void ExecutePowerShellFile(string cwd, string psFilePath)
        {
            PatchLog.Log("Execute psFile: " + psFilePath + "; cwd: " + cwd);
            RunPSFile(psFilePath, cwd);
        }

        /// <summary>
        /// Any exception, or an error the script writes, is logged and rethrown, so the caller
        /// learns that the script failed.
        /// </summary>
        private static void RunPSFile(string filename, string cwd=null)
        {
            try
            {
                using (PowerShell ps = PowerShell.Create())
                {
                    // The policy change applies only to this process, so the machine-wide policy
                    // stays untouched while the script runs.
                    ps.AddScript("Set-ExecutionPolicy -ExecutionPolicy Unrestricted -Scope Process");
                    if (!string.IsNullOrEmpty(cwd))
                    {
                        // Doubling each single quote escapes it inside a PowerShell single-quoted
                        // string, so C:\it's becomes 'C:\it''s'.
                        ps.AddScript("Set-Location '" + cwd.Replace("'", "''") + "'");
                    }
                    // The call operator & runs the script at the quoted path; a null filename
                    // becomes an empty path.
                    ps.AddScript("& '" + (filename ?? string.Empty).Replace("'", "''") + "'");

                    // invoke execution on the pipeline
                    foreach (PSObject results in ps.Invoke())
                    {
                        string output = results.ToString();
                        if(!string.IsNullOrEmpty(output))
                        {
                            PatchLog.Log(output);
                        }
                    }

                    // Errors the script writes without throwing fail it as well.
                    if (ps.HadErrors)
                    {
                        throw new Exception(string.Join(Environment.NewLine, ps.Streams.Error));
                    }
                }
            }
            catch (Exception e)
            {
                PatchLog.Log(e.ToString());
                throw;
            }
        }
    }
}
