/*
 * Code-behind for the offline activation panel. It defaults the import target to machine-wide when
 * elevated and to per-user otherwise, forwards copy, import and link actions to its view model,
 * and closes its window. switchMode marks a close that should open the online window instead, and
 * MainWindow reads it when it closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WhisperActivate {
   /// <summary>
   /// Interaction logic for OfflineActivationView.xaml
   /// </summary>
   public partial class OfflineActivationView:UserControl {
      readonly OfflineActivationVM viewModel=new OfflineActivationVM();

      public OfflineActivationView() {
         InitializeComponent();

         if(ElevationUtils.elevated()){
            rbImportMachine.IsChecked=true;
         } else {
            rbImportUser.IsChecked=true;
         }

         DataContext=viewModel;
      }

      void copy_Click(object sender,RoutedEventArgs e) {
         viewModel.machineIdCopy();
      }

      void close_Click(object sender,RoutedEventArgs e) {
         Window.GetWindow(this).Close();
      }

      void import_Click(object sender,RoutedEventArgs e) {
         var window=Window.GetWindow(this);
         var machine=rbImportMachine.IsChecked==true;
         // The window closes only when import reports success, so the user can fix the input and
         // retry.
         if(!viewModel.import(window,machine))
            return;
         window.Close();
      }

      void localImport_Checked(object sender,RoutedEventArgs e) {
         try {
            // elevate returns at once when already elevated, and a successful relaunch ends this
            // process. A cancelled or failed prompt lands in the catch, which puts the choice back
            // to per-user.
            ElevationUtils.elevate();
         } catch(Exception ex) {
            var window=Window.GetWindow(this);
            MessageBox.Show(window,
               ex.Message,
               "Unable to switch import location",
               MessageBoxButton.OK,
               MessageBoxImage.Warning);

            rbImportUser.IsChecked=true;
         }
      }

      internal bool switchMode { get; private set; }

      void online_Click(object sender,RoutedEventArgs e) {
         switchMode=true;
         Window.GetWindow(this).Close();
      }

      void anonEvaluation_navigate(object sender,System.Windows.Navigation.RequestNavigateEventArgs e) {
         viewModel.anonEvalNavigate();
      }

      void anonEvaluation_copyUrl(object sender,RoutedEventArgs e) {
         viewModel.anonEvalCopy();
      }
   }
}
