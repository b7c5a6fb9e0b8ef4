using System;
using System.Windows;

namespace WhisperActivate {
   /// <summary>
   /// Interaction logic for MainWindow.xaml
   /// </summary>
   public partial class MainWindow:WindowBase {
      public MainWindow() {
         InitializeComponent();

         if(ElevationUtils.elevated()) {
            // Make it obvious that the main window is running elevated, as this is not common knowledge.
            Title="Administrator: "+Title;
         }

         // The tool needs to continue running after the main window closes.
         Application.Current.MainWindow=this;
      }

      /// <summary>
      /// With ShutdownMode OnExplicitShutdown the app keeps running after this window closes, so
      /// this either opens the online window or ends the process.
      /// </summary>
      protected override void OnClosed(EventArgs e) {
         base.OnClosed(e);
         if(content.switchMode){
            var other=new OnlineActivation();
            other.Show();
         } else {
            Application.Current.Shutdown(exitCode:0);
         }
      }
   }
}
