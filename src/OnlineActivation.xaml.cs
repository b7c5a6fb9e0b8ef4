/*
 * Window that obtains an anonymous evaluation licence over the network. The evaluate button runs
 * evaluate on a thread-pool thread through withProgress, which disables the buttons and shows
 * progress text. evaluate reads the machine id, asks the server for a licence and saves it
 * per-user. Closing the window either shuts the process down or, after the offline button, opens
 * MainWindow.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Whisper;

namespace WhisperActivate {
   /// <summary>
   /// Interaction logic for OnlineActivation.xaml
   /// </summary>
   public partial class OnlineActivation:WindowBase {
      public OnlineActivation() {
         InitializeComponent();
         Application.Current.MainWindow=this;
         // The delegate is cached so updateProgress can queue the call to the UI thread from the
         // worker.
         pfnSetProgressText=setProgressText;
      }

      string activationServer { get => "activation-server.example"; }

      void evaluate_click(object sender,RoutedEventArgs e) {
         // If the startup choice was offline, the user is asked again before any network use.
         if(!App.onlineActivationAllowed && !LicenseToolUtils.confirmOnlineActivation(this))
            return;

         withProgress(evaluate);
      }

      void purchase_click(object sender,RoutedEventArgs e) {
         MessageBox.Show(this,
            "Payment processing is not yet available.\r\nPlease check back in a future version of the software.",
            Title,
            MessageBoxButton.OK,
            MessageBoxImage.Information,
            MessageBoxResult.OK);
      }

      void offline_click(object sender,RoutedEventArgs e) {
         switchMode=true;
         Close();
      }

      bool switchMode;

      protected override void OnClosed(EventArgs e) {
         base.OnClosed(e);
         if(switchMode){
            var other=new MainWindow();
            other.Show();
         } else {
            Application.Current.Shutdown(exitCode:0);
         }
      }

      async void withProgress(Func<Task> pfn) {
         updateProgress("Please wait…");
         panelButtons.IsEnabled=false;
         panelProgress.Visibility=Visibility.Visible;

         try {
            // The await resumes on the UI thread, so the message boxes and panel changes below run
            // there.
            await Task.Run(pfn);
            stopProgress();
            MessageBox.Show(this,
               "Evaluation licence successfully obtained.\nPlease restart the program.",
               Title,
               MessageBoxButton.OK,
               MessageBoxImage.Information);
            // With switchMode false, closing shuts the process down. After a failure the window
            // stays open for another try.
            Close();
         } catch(Exception ex) {
            stopProgress();
            MessageBox.Show(this,
               ex.Message,
               Title,
               MessageBoxButton.OK,
               MessageBoxImage.Warning,
               MessageBoxResult.OK);
         } finally {
            stopProgress();
         }
      }

      async Task evaluate() {
         // The machine id is read before connecting, so a failure here happens without any network
         // traffic.
         var mid=LicenseUtils.machineIdBytes();

         updateProgress("Connecting to the activation server…");
         var client=await WhisperFactory.connectToServer(activationServer,msConnectTimeout);

         updateProgress("Requesting evaluation license…");
         var token=new ServiceContract.Token(mid);
         byte[] arr=await client.anonEvaluation(ref token);

         updateProgress("Saving the new license…");
         // true saves under the current user, which needs no elevation.
         LicenseUtils.saveLicense(true,arr);
      }

      void stopProgress() {
         panelButtons.IsEnabled=true;
         panelProgress.Visibility=Visibility.Hidden;
      }

      void setProgressText(string text) {
         progressText.Text=text;
      }

      void updateProgress(string text) {
         var dispatcher=Dispatcher;
         // evaluate runs off the UI thread, so text updates from it are queued to the dispatcher.
         // On the UI thread the text is set directly.
         if(!dispatcher.CheckAccess()){
            dispatcher.BeginInvoke(pfnSetProgressText,text);
            return;
         }
         setProgressText(text);
      }

      const int msConnectTimeout=2048;
      readonly Action<string> pfnSetProgressText;
   }
}
