/*
 * Picks the first window at startup. A second copy asks the running copy to bring its window
 * forward and then exits. A valid licence opens the licence list. Otherwise the stored or freshly
 * asked online-activation choice decides which activation path to take.
 */
using System;
using System.Windows;

namespace WhisperActivate {
   public partial class App : Application {
      protected override void OnStartup(StartupEventArgs e) {
         try {
            if (!SingleInstanceCheck.isSingleInstance) {
               WinApi.postRestoreMessage();
               Environment.Exit(0);
               return;
            }

            switch (LicenseToolUtils.startup()) {
            case eStartupResult.ValidLicense:
               StartupUri = new Uri("ShowLicenses.xaml", UriKind.Relative);
               break;

            case eStartupResult.AllowOnline:
               onlineActivationAllowed = true;
               StartupUri = new Uri("OnlineActivation.xaml", UriKind.Relative);
               // The activation windows close themselves before they open their replacement, so
               // only explicit Shutdown calls may end the process.
               ShutdownMode = ShutdownMode.OnExplicitShutdown;
               break;

            case eStartupResult.OfflineActivation:
               onlineActivationAllowed = false;
               ShutdownMode = ShutdownMode.OnExplicitShutdown;
               break;
            }

            base.OnStartup(e);
         } catch (Exception ex) {
            MessageBox.Show(
               "Unable to query licenses\n" + ex.Message.Trim(),
               "Unable to initialise the tool",
               MessageBoxButton.OK,
               MessageBoxImage.Warning
            );
            // The exception's HResult becomes the process exit code.
            Shutdown(ex.HResult);
         }
      }

      internal static bool onlineActivationAllowed { get; private set; }
   }
}
