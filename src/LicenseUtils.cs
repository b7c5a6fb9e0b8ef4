/*
 * Wraps the native licensing DLL: listing licences through a callback, reading the machine
 * identifier, validating licence bytes, and writing licence bytes to the registry. Each native
 * call returns an HRESULT, and Marshal.ThrowExceptionForHR turns negative results into exceptions.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Whisper.Licensing;
using Microsoft.Win32;

namespace WhisperActivate {
   static class LicenseUtils{
      const string dll="Whisper.amd64.dll";
      const int E_BUFFER_TOO_SMALL=unchecked((int)0x80090028);

      [UnmanagedFunctionPointer(CallingConvention.StdCall)]
      delegate int pfnListLicenses([MarshalAs(UnmanagedType.LPArray,SizeParamIndex=1)] LicenseDetails[] arr,int length,IntPtr pv);

      [DllImport(dll)]
      extern static int listLicenses([MarshalAs(UnmanagedType.FunctionPtr)] pfnListLicenses pfn,IntPtr pv);

      [DllImport(dll)]
      extern static int getMachineId([MarshalAs(UnmanagedType.LPArray)] byte[] bytes,ref int length);

      [DllImport(dll)]
      extern static int validateLicense([MarshalAs(UnmanagedType.LPArray)] byte[] bytes,int length);

      public static LicenseDetails[] listLicenses() {
         LicenseDetails[] result=null;
         // SizeParamIndex=1 sizes the callback's array from its length argument. The lambda
         // captures that array into result, which stays null if the callback is never called.
         Marshal.ThrowExceptionForHR(listLicenses(
            (LicenseDetails[] arr,int length,IntPtr pv) => {
               result=arr;
               return 0;
            },
            IntPtr.Zero
         ));
         return result;
      }

      public static byte[] machineIdBytes() {
         byte[] bytes=new byte[32];
         int n=32;

         // The first call uses a 32-byte buffer and returns it on success. On E_BUFFER_TOO_SMALL,
         // n holds the requested size, which is capped at 256, and the call is repeated with an
         // exactly sized buffer.
         int hr=getMachineId(bytes,ref n);
         if(hr>=0)
            return bytes;
         if(hr!=E_BUFFER_TOO_SMALL)
            Marshal.ThrowExceptionForHR(hr);

         if(n>256)
            throw new ArgumentOutOfRangeException();

         bytes=new byte[n];
         hr=getMachineId(bytes,ref n);
         Marshal.ThrowExceptionForHR(hr);
         return bytes;
      }

      public static string machineId() {
         var mid=machineIdBytes();

         // Format as hex and spaces for human readable string
         int nSpaces=Math.Max((mid.Length+1)/2-1,0);
         var builder=new StringBuilder(mid.Length*2+nSpaces);
         // A space goes before every even index after the first. For example, 12 34 AB CD becomes
         // "1234 ABCD", and 32 bytes give 15 spaces and 79 characters.
         for(int i=0;i<mid.Length;i++){
            if(i%2==0 && i!=0)
               builder.Append(' ');
            builder.AppendFormat("{0:X2}",mid[i]);
         }

         return builder.ToString();
      }

      public static void validateLicense(byte[] arr) {
         Marshal.ThrowExceptionForHR(validateLicense(arr,arr.Length));
      }

      public static void saveLicense(bool user,byte[] bytes) {
         using(var key=createKey()){
            key.SetValue("license",bytes,RegistryValueKind.Binary);
         }

         RegistryKey createKey() {
            // user selects HKCU, otherwise HKLM. A missing SOFTWARE key throws. The intermediate
            // keys are closed here, and the caller's using closes the returned key.
            using(var root=(user ? Registry.CurrentUser : Registry.LocalMachine).OpenSubKey("SOFTWARE",true) ?? throw new ApplicationException())
            using(var vendorKey=root.CreateSubKey("Valletra Software") ?? throw new ApplicationException())
               return vendorKey.CreateSubKey("Whisper");
         }
      }
   }
}
