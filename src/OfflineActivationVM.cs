using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Microsoft.Win32;

namespace WhisperActivate {
   /// <summary>
   /// DataContext of OfflineActivationView.
   /// </summary>
   class OfflineActivationVM {
      public Uri anonEvalUri { get; }=new Uri("https://activation-server.example/anonymous-evaluation");

      public void machineIdCopy() {
         Clipboard.SetText(LicenseUtils.machineId());
      }

      public void anonEvalNavigate() {
         Process.Start(anonEvalUri.AbsoluteUri);
      }

      public void anonEvalCopy() {
         Clipboard.SetText(anonEvalUri.AbsoluteUri);
      }

      /// <summary>
      /// machine stores the licence for the local machine, otherwise for the current user. Returns
      /// false when the user cancels or the import fails.
      /// </summary>
      public bool import(Window owner,bool machine) {
         var dlg=new OpenFileDialog();
         if(dlg.ShowDialog(owner)!=true)
            return false;
         try {
            var bytes=File.ReadAllBytes(dlg.FileName);
            LicenseUtils.validateLicense(bytes);
            LicenseUtils.saveLicense(!machine,bytes);
            MessageBox.Show(owner,"The licence is imported.\nPlease restart the program.",owner.Title,MessageBoxButton.OK,MessageBoxImage.Information);
            return true;
         } catch(Exception ex) {
            MessageBox.Show(owner,ex.Message,owner.Title,MessageBoxButton.OK,MessageBoxImage.Warning);
            return false;
         }
      }
   }
}
