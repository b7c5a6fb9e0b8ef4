/*
 * Shows the licence list that LicenseToolUtils.detailsText builds from the licences read at
 * startup, and the button closes the window.
 */
using System.Windows;

namespace WhisperActivate {
   /// <summary>
   /// Interaction logic for ShowLicenses.xaml
   /// </summary>
   public partial class ShowLicenses:WindowBase {
      public ShowLicenses() {
         InitializeComponent();
         tbDetails.Text=LicenseToolUtils.detailsText();
      }

      void close_Click(object sender,RoutedEventArgs e) {
         Close();
      }
   }
}
