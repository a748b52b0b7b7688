/*
 * Starts the patch as a single-instance WPF application: a named mutex keeps a second copy from
 * running, then resources and command-line arguments are loaded. The install then runs directly in
 * silent mode, or through the main window otherwise. OnExit releases the mutex only when this
 * process created it.
 */
using System;
using System.Windows;
using Patch.Constants;
using Patch.Helpers;
using System.Threading;

namespace Patch
{
  /// <summary>
  /// Interaction logic for App.xaml
  /// </summary>
  public partial class App : Application
  {
    #region Application self dependent

    private Mutex _singleInstanceMutex = null;
    private const string MutexName = "PatchGUI_SingleInstanceMutex";
    private static string PatchName = string.Format("{0} Patch {1}", BuildArgument.ProductName, BuildArgument.PatchVersion);

    #endregion

    #region start and exit
    protected override void OnStartup(StartupEventArgs e)
    {
      bool createdNew = false;
      // createdNew is false when another process already holds the name; the field is cleared so
      // that OnExit does not release a mutex this process never owned.
      _singleInstanceMutex = new Mutex(true, MutexName, out createdNew);
      if (!createdNew)
      {
        //app is already running!
        _singleInstanceMutex = null;
        this.Shutdown();
        return;
      }
      AipLogHelper.LogWithTime(string.Format("The patch '{0}' is starting up ...", PatchName));
      AipLogHelper.LogWithTime("The patch loading related resources...");
      ResourceDll.LoadResourceDll();

      // Must run before the SilentMode test below, since it is what sets that flag.
      ReadCommandArgs(e);

      AipLogHelper.LogWithTime("The patch ready for installation.");

      if (CommandValue.SilentMode)
      {
        Installation installation = new Installation();
        installation.install(0);
      }
      else
      {
        MainWindow w = new MainWindow();
        w.Show();
      }
    }

    protected override void OnExit(ExitEventArgs e)
    {
      if (_singleInstanceMutex != null)
      {
        _singleInstanceMutex.ReleaseMutex();
        _singleInstanceMutex.Dispose();
        AipLogHelper.LogWithTime(string.Format("The patch '{0}' exited.", PatchName));
      }
      base.OnExit(e);
    }
    #endregion

    #region Command Args
    private void ReadCommandArgs(StartupEventArgs e)
    {
      AipLogHelper.LogWithTime("The patch parsing extra args: [" + String.Join(" ", e.Args) + "]");
      int cmdArgsCount = e.Args.Length;
      for (int i = 0; i < cmdArgsCount; i++)
      {
        if (e.Args[i].Equals(CommandArg.Silent, StringComparison.CurrentCultureIgnoreCase))
        {
          CommandValue.SilentMode = true;
        }
        else if (e.Args[i].StartsWith(CommandArg.Language, StringComparison.InvariantCultureIgnoreCase))
        {
          // Language is matched as a case-insensitive prefix, and its value is everything after
          // the first '=', so an argument ending in =a=b yields a=b.
          CommandValue.Language = e.Args[i].Split(new char[] { '=' }, 2)[1];
        }
      }
    }
    #endregion
  }
}
