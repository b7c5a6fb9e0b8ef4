/*
 * Decides the startup path from the installed licences and a remembered per-user online-activation
 * choice, and formats the licence list for display. startup fills the static licences array that
 * anyValid and detailsText read later, so detailsText needs startup to have run first.
 * confirmOnlineActivation is also used by the online window, which passes itself as the owner.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Whisper;
using Whisper.Licensing;

namespace WhisperActivate {
   static class LicenseToolUtils {
      const string title="Software License Tool";

      public static bool confirmOnlineActivation(Window owner) {
         MessageBoxResult result;
         if(owner==null)
            result=MessageBox.Show("Allow online activation?\nInternet connection is required.",title,MessageBoxButton.YesNo,MessageBoxImage.Question);
         else
            result=MessageBox.Show(owner:owner,"Allow online activation?\nInternet connection is required.",title,MessageBoxButton.YesNo,MessageBoxImage.Question);
         return result==MessageBoxResult.Yes;
      }

      public static eStartupResult startup() {
         licenses=LicenseUtils.listLicenses();

         // Any licence with a non-negative status code counts as valid, and the activation
         // question is skipped.
         if(anyValid())
            return eStartupResult.ValidLicense;

         // CreateSubKey opens the per-user key or creates it when missing, so the reads and writes
         // below always have a key.
         using(var key=Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Valletra Software\Whisper")){
            int? allowed=null;
            // Holding Shift during startup ignores the stored value. The question is then asked
            // again, and its answer overwrites the stored DWORD.
            if(!isShiftDown())
               allowed=RegistryExt.getDword(key,"onlineActivationAllowed");
            // A missing value means no choice has been stored yet. The answer is stored as 1 or 0,
            // and any non-zero stored value later means online.
            if(allowed==null){
               if(confirmOnlineActivation(null)){
                  RegistryExt.setDword(key,"onlineActivationAllowed",1);
                  return eStartupResult.AllowOnline;
               } else {
                  RegistryExt.setDword(key,"onlineActivationAllowed",0);
                  return eStartupResult.OfflineActivation;
               }
            } else
               return allowed.Value!=0 ? eStartupResult.AllowOnline : eStartupResult.OfflineActivation;
         }
      }

      static bool isShiftDown() {
         return (Keyboard.Modifiers&ModifierKeys.Shift)!=0;
      }

      public static LicenseDetails[] licenses { get; private set; }

      static bool anyValid() {
         if(licenses==null || licenses.Length==0)
            return false;
         foreach(var details in licenses){
            if(details.statusCode>=0)
               return true;
         }
         return false;
      }

      public static string detailsText() {
         var builder=new StringBuilder();
         const string sep="\r\n";
         builder.AppendFormat("Found {0}",licenses.Length.pluralString("software licence"));

         var types=EnumDescriptions.dictionary<LicenseType>();
         var locations=EnumDescriptions.dictionary<LicenseLocation>();
         // Each licence adds a block after a blank line (two CRLF pairs). For example, one valid
         // non-rental licence yields the header, a blank line, then the location, type and status
         // lines.
         foreach(var details in licenses){
            builder.Append(sep);
            builder.Append(sep);
            builder.Append("Install location: ");
            builder.Append(locations[details.license.location]);
            builder.Append(sep);
            builder.Append("Type: ");
            builder.Append(types[details.license.type]);

            if(details.statusCode>=0){
               builder.Append(sep);
               builder.Append("Status: valid licence");
            } else {
               builder.Append(sep);
               builder.Append("Status: invalid licence");
               builder.Append(sep);
               builder.Append("More info: ");
               builder.Append(details.statusText);
            }

            if(details.license.type==LicenseType.Rental){
               builder.Append(sep);
               builder.Append("Expiration date UTC: ");
               // Nullable.Value throws when a rental licence has no expiration. The second line
               // converts to local time in the sortable yyyy-MM-ddTHH:mm:ss form.
               var exp=details.license.expiration.Value;
               builder.Append(exp.ToString("yyyy-MM-dd"));
               builder.Append(sep);
               builder.Append("Expiration date and time: ");
               builder.Append(exp.ToLocalTime().ToString("s"));
            }
         }

         return builder.ToString();
      }
   }
}
