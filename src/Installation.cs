/*
 * Runs the patch install as a fixed sequence of Actions steps, reports progress through optional
 * delegates and checks a static canceled flag between steps. Each check throws a CancelException
 * whose flags depend on how far the run got. The catch blocks use those flags, or the exception
 * type, to pick which restore routines run before the result is reported. The finally block
 * removes the temporary folder and closes the log. In silent mode it then ends the process with an
 * exit code taken from the last completion result.
 */
using Patch.Exceptions;
using System;
using System.Threading;
using System.Windows;

namespace Patch
{
    public class Installation
    {
        public delegate void InstallationBegin();
        public delegate void InstallationUpdate(int progress, string message);
        public delegate void InstallationComplete(int result);
        public delegate void InstallationCancel();
        public delegate void DisableCancel();

        /// <summary>
        /// Static and not reset here, so once set it stays set; it is checked only between steps,
        /// never inside one.
        /// </summary>
        public static bool canceled = false;

        public InstallationBegin InstallationBeginDelegate;
        public InstallationUpdate InstallationUpdateDelegate;
        public InstallationComplete InstallationCompleteDelegate;
        public DisableCancel DisableCancelDelegate;

        private ResourceDictionary dict;
        /// <summary>
        /// Set only by CompleteInstall and read in the finally block for the silent-mode exit code.
        /// </summary>
        private bool installFailed = false;

        public Installation()
        {
            dict = Localization.GetResourceDict();
        }

        public void install(Object obj)
        {


            try
            {
                // The log is opened before any progress update, since UpdateInstallProgress writes
                // every message to it.
                PatchLog.init();

                StartInstall();

                UpdateInstallProgress(0, dict["InitialInstallMsg"].ToString());
                Actions.LogBuildArguments();

                Thread.Sleep(100);
                Actions.init();

                // Through the version checks nothing on disk has changed, so a cancel here throws
                // with neither restore flag.
                CheckCancelStatus();


                UpdateInstallProgress(10, dict["CheckProductExistMsg"].ToString());
                Thread.Sleep(100);
                Actions.CheckProductExist();
                CheckCancelStatus();


                UpdateInstallProgress(20, dict["CheckProductVersionMsg"].ToString());
                Thread.Sleep(100);
                Actions.CheckProductVersion();
                CheckCancelStatus();


                UpdateInstallProgress(25, dict["CheckAgentVersionMsg"].ToString());
                Thread.Sleep(100);
                Actions.CheckAgentVersion();
                CheckCancelStatus();


                UpdateInstallProgress(30, dict["CheckPatchVersionMsg"].ToString());
                Thread.Sleep(100);
                Actions.CheckPatchVersion();

                Actions.RequireRebootMsg();
                CheckCancelStatus();


                UpdateInstallProgress(35, dict["ExtractFilesMsg"].ToString());
                Thread.Sleep(100);
                Actions.ExtractFiles();
                CheckCancelStatus();


                UpdateInstallProgress(40, dict["BackupDeleteMsg"].ToString());
                Thread.Sleep(100);
                Actions.BackupDeleteFiles();
                // From here the deleted-file backup exists, so a cancel restores deleted files;
                // from BackFiles onward it also restores replaced files.
                CheckCancelStatus(false, true);


                UpdateInstallProgress(45, dict["ExecutePreCmdMsg"].ToString());
                Thread.Sleep(100);
                Actions.ExcutePreCommandPSFile();
                CheckCancelStatus(false, true);


                UpdateInstallProgress(50, dict["BackupFilesMsg"].ToString());
                Thread.Sleep(100);
                Actions.BackFiles();
                CheckCancelStatus(true, true);


                UpdateInstallProgress(60, dict["CopyFilesMsg"].ToString());
                Thread.Sleep(100);
                Actions.CopyFiles();
                CheckCancelStatus(true, true);


                UpdateInstallProgress(70, dict["ExtractDriversMsg"].ToString());
                Thread.Sleep(100);
                Actions.ExtractDrivers();
                CheckCancelStatus(true, true);


                UpdateInstallProgress(70, dict["IUDriverMsg"].ToString());
                Thread.Sleep(100);
                Actions.InstallUpgradeDriver();
                CheckCancelStatus(true, true);


                UpdateInstallProgress(75, dict["InstallCBFilterDriverMsg"].ToString());
                Thread.Sleep(100);
                Actions.InstallMiniCBFilterDriver();
                CheckCancelStatus(true, true);

                // Cancel is disabled before the post-command step, but CheckCancelStatus still
                // runs after this and later steps, so a cancel set before this point can still
                // trigger a full restore.
                DisableCancelFunc();
                UpdateInstallProgress(80, dict["ExecutePostCmdMsg"].ToString());
                Thread.Sleep(100);
                Actions.ExcutePostCommandPSFile();
                CheckCancelStatus(true, true);


                UpdateInstallProgress(85, dict["SetPatchVersion"].ToString());
                Thread.Sleep(100);
                Actions.SetPatchVersion();
                CheckCancelStatus(true, true);


                UpdateInstallProgress(90, dict["RemoveTmpMsg"].ToString());
                Thread.Sleep(100);
                Actions.RemoveTempFolder();
                CheckCancelStatus(true, true);



                InstallSuccess();
                Actions.PromptRebootMsg();


            }
            catch (RequireOnlyDelException ex)
            {
                // RequireOnlyDelException undoes only the deleted-file step,
                // RequireRestoreException also restores replaced files, and a plain Exception is
                // reported with no restore.
                RestoreDeleteFiles();
                InstallFailed(ex);
            }
            catch (RequireRestoreException ex)
            {
                RestoreFiles();
                RestoreDeleteFiles();
                InstallFailed(ex);
            }
            catch (CancelException ex)
            {
                // The two flags are independent, so a late cancel runs both restores, replaced
                // files first.
                if (ex.RequireRestore)
                {
                    RestoreFiles();
                }

                if (ex.RestoreOnlyDel)
                {
                    RestoreDeleteFiles();
                }

                InstallCancelled(ex);
            }
            catch (Exception ex)
            {
                InstallFailed(ex);
            }
            finally
            {
                //dispose of driver temp directory
                Actions.RemoveTempFolder();
                PatchLog.Dispose();


                // Environment.Exit ends the process from this thread; installFailed holds the last
                // CompleteInstall result, so the code is -1 after any failure or cancel and 0
                // after success.
                if (CommandValue.SilentMode)
                {
                    Environment.Exit(installFailed ? -1 : 0);
                }

            }

        }



        private void InstallFailed(Exception ex)
        {
            PatchLog.Log("Installation failed: " + ex.Message);
            // Failure and cancel both complete with -1, so neither the delegate nor the exit code
            // can tell them apart.
            UpdateInstallProgress(100, dict["InstallFailureMsg"].ToString());
            CompleteInstall(-1);
        }

        private void InstallCancelled(Exception ex)
        {
            PatchLog.Log("Installation Cancelled: " + ex.Message);
            UpdateInstallProgress(100, dict["InstallCancelMsg"].ToString());
            CompleteInstall(-1);
        }

        private void InstallSuccess()
        {
            UpdateInstallProgress(100, dict["InstallSuccessMsg"].ToString());
            CompleteInstall(0);
        }


        private void RestoreFiles()
        {
            UpdateInstallProgress(95, dict["RestoreFilesMsg"].ToString());
            Thread.Sleep(200);
            Actions.RestoreFiles();
        }

        private void RestoreDeleteFiles()
        {
            UpdateInstallProgress(95, dict["RestoreDeleteMsg"].ToString());
            Thread.Sleep(100);
            Actions.RestoreDeleteFiles();
        }

        private void StartInstall()
        {
            if (InstallationBeginDelegate != null)
            {
                InstallationBeginDelegate();
            }

        }


        private void CompleteInstall(int result)
        {
            if (InstallationCompleteDelegate != null)
            {
                InstallationCompleteDelegate(result);
            }

            // Any negative result counts as failed; 0 is passed only for success.
            installFailed = result < 0;

        }

        private void DisableCancelFunc()
        {
            if (DisableCancelDelegate != null)
            {
                DisableCancelDelegate();
            }
        }

        /// <summary>
        /// Each message is logged whether or not a listener is attached.
        /// </summary>
        private void UpdateInstallProgress(int progress, string message)
        {

            PatchLog.Log(message);
            if (InstallationUpdateDelegate != null)
            {
                InstallationUpdateDelegate(progress, message);
            }


        }


        /// <summary>
        /// The defaults mean no restore; callers pass true for whatever has already changed on disk
        /// by the time of the check.
        /// </summary>
        private void CheckCancelStatus(bool requireRestore = false, bool restoreOnlyDel = false)
        {
            if (canceled)
            {
                throw new CancelException(dict["InstallCancelMsg"].ToString(), requireRestore, restoreOnlyDel);
            }
        }


    }
}
