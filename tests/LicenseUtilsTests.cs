/*
 * Tests LicenseUtils against the real registry and machine: a saved current-user licence is read
 * back as a binary value, the machine id matches the hex of machineIdBytes, validation rejects a
 * small file read from disk, and listing finds no licence.
 */
using System;
using System.IO;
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

         // Passing true selects the current user, matching the !machine that import passes for a
         // per-user licence.
         LicenseUtils.saveLicense(true,bytes);

         using(var key=Registry.CurrentUser.OpenSubKey(keyPath)){
            Assert.Equal(RegistryValueKind.Binary,key.GetValueKind("license"));
            Assert.Equal(bytes,(byte[])key.GetValue("license"));
         }
      }

      [Fact]
      public void machineIdIsItsBytesInGroupsOfFourHexDigits() {
         var hex=BitConverter.ToString(LicenseUtils.machineIdBytes()).Replace("-","");

         var id=LicenseUtils.machineId();

         // Sixteen groups of four hex digits mean machineIdBytes must return 32 bytes, since each
         // byte prints as two digits.
         Assert.Matches("^[0-9A-F]{4}( [0-9A-F]{4}){15}$",id);
         Assert.Equal(hex,id.Replace(" ",""));
      }

      [Fact]
      public void validateLicenseRefusesAnImportedFile() {
         var path=Path.GetTempFileName();
         File.WriteAllBytes(path,new byte[] { 0x4C,0x49,0x43,0x01,0x02,0x03 });

         var ex=Assert.ThrowsAny<Exception>(() => LicenseUtils.validateLicense(File.ReadAllBytes(path)));

         Assert.Equal(unchecked((int)0x80090006),ex.HResult);
         File.Delete(path);
      }

      [Fact]
      public void listLicensesFindsNoLicence() {
         var licenses=LicenseUtils.listLicenses();

         Assert.Empty(licenses);
      }
   }
}
