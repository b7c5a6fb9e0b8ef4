namespace WhisperActivate {
   /// <summary>
   /// The first window that LicenseToolUtils.startup picks.
   /// </summary>
   enum eStartupResult {
      ValidLicense,
      AllowOnline,
      OfflineActivation
   }
}
