/*
 * The main patch window: its Install button starts an Installation on a background thread and
 * subscribes to that object's begin, update, complete and disable-cancel events. These events are
 * raised from the worker thread, so each handler posts its UI changes through
 * Dispatcher.BeginInvoke. Cancel only sets a static flag on Installation and updates the buttons.
 * The button captions come from the localized resource dictionary when the window loads.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Patch.Constants;
using Patch.Properties;

namespace Patch
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            this.InitializeComponent();
            init();
        }

        private void init()
        {
            // The title combines the product name and the patch version from BuildArgument, and
            // the heading label reuses it.
            this.Title = string.Format("{0} Patch {1}", BuildArgument.ProductName, BuildArgument.PatchVersion);
            productNameLbl.Content = this.Title;
            MessageLbl.Content = string.Empty;
        }

        private void InstallBtn_Click(object sender, RoutedEventArgs e)
        {
            Installation installation = new Installation();
            // Each click builds a new Installation, and all handlers are attached before the
            // thread starts, so no event is raised before its handler is in place.
            installation.InstallationBeginDelegate += new Installation.InstallationBegin(InstallationBeginEvent);
            installation.InstallationCompleteDelegate += new Installation.InstallationComplete(InstallationCompleteEvent);
            installation.InstallationUpdateDelegate += new Installation.InstallationUpdate(InstallationUpdateEvent);
            installation.DisableCancelDelegate += new Installation.DisableCancel(DisableCancelEvent);

            // run in background thread
            Thread thread = new Thread(installation.install)
            {
                IsBackground = true
            };
            // Because this is a background thread, it does not keep the process alive once the
            // application shuts down.
            thread.Start();
        }

        private void DisableCancelEvent()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                CancelBtn.IsEnabled = false;
            }));
        }

        private void InstallationUpdateEvent(int progress, string message)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                MessageLbl.Content = message;
                installProgressBar.Value = progress;
            }));
        }

        private void InstallationCompleteEvent(int result)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A result of 0 turns the progress bar green, and any other value turns it red.
                installProgressBar.Foreground = result == 0 ? new SolidColorBrush(Color.FromArgb(255, 0, 255, 0)) : new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
                CloseBtn.Visibility = Visibility.Visible;
                CancelBtn.Visibility = Visibility.Hidden;
            }));
        }

        private void InstallationBeginEvent()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                InstallBtn.Visibility = Visibility.Hidden;
                CloseBtn.Visibility = Visibility.Hidden;
                CancelBtn.Visibility = Visibility.Visible;
            }));
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            App.Current.Shutdown(0);
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // The flag is static, so it is shared with the running Installation rather than tied
            // to one instance.
            Installation.canceled = true;
            CancelBtn.IsEnabled = false;
            installProgressBar.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ResourceDictionary resourceDict = Localization.GetResourceDict();
            // Each caption is looked up by its key, so the dictionary must contain InstallBtnText,
            // CloseBtnText and CancelBtnText.
            InstallBtn.Content = resourceDict["InstallBtnText"].ToString();
            CloseBtn.Content = resourceDict["CloseBtnText"].ToString();
            CancelBtn.Content = resourceDict["CancelBtnText"].ToString();
        }
    }
}
