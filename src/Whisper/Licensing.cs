using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Whisper.Licensing {
   /// <summary>
   /// Where LicenseUtils.saveLicense stores a licence.
   /// </summary>
   enum LicenseLocation {
      [Description("Current user")]
      CurrentUser,
      [Description("Local machine")]
      LocalMachine
   }

   enum LicenseType {
      [Description("Rental")]
      Rental,
      /// <summary>
      /// What online activation obtains.
      /// </summary>
      [Description("Evaluation")]
      Evaluation
   }

   // The native licensing module fills these through the listLicenses callback, so they stay
   // blittable: no string, bool or nullable fields.
   [StructLayout(LayoutKind.Sequential)]
   struct License {
      public readonly LicenseLocation location;
      public readonly LicenseType type;
      readonly long expirationFileTime;

      /// <summary>
      /// UTC; set for rental licences.
      /// </summary>
      public DateTime? expiration { get => expirationFileTime==0 ? (DateTime?)null : DateTime.FromFileTimeUtc(expirationFileTime); }
   }

   [StructLayout(LayoutKind.Sequential)]
   struct LicenseDetails {
      public readonly License license;
      /// <summary>
      /// An HRESULT; non-negative is valid.
      /// </summary>
      public readonly int statusCode;
      readonly IntPtr statusTextPtr;

      public string statusText { get => Marshal.PtrToStringUni(statusTextPtr); }
   }
}
