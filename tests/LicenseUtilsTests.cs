using System;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Xunit;

namespace WhisperActivate.Tests {
   public class LicenseUtilsTests {
      const string keyPath=@"SOFTWARE\Valletra Software\Whisper";

      [Fact]
      public void saveLicenseForCurrentUserStoresWhereStartupReads() {
         // startup creates the key before any import or evaluation saves a licence.
         Registry.CurrentUser.CreateSubKey(keyPath).Dispose();
         var bytes=new byte[] { 1,2,3,250 };

         LicenseUtils.saveLicense(true,bytes);

         using(var key=Registry.CurrentUser.OpenSubKey(keyPath)){
            Assert.Equal(RegistryValueKind.Binary,key.GetValueKind("license"));
            Assert.Equal(bytes,(byte[])key.GetValue("license"));
         }
      }
   }
}
