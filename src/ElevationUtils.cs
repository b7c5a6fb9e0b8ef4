/*
 * Checks whether the process runs as an administrator. If it does not, it relaunches the entry
 * executable through the shell's "runas" verb and hands over the single-instance mutex so the
 * elevated copy can claim it.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Security.Principal;

namespace WhisperActivate {
   static class ElevationUtils {
      public static bool elevated() {
         using(var identity=WindowsIdentity.GetCurrent()){
            var principal=new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
         }
      }

      public static void elevate() {
         if(elevated())
            return;
         var path=Assembly.GetEntryAssembly().Location;
         var startInfo=new ProcessStartInfo(path) {
            UseShellExecute=true,
            Verb="runas"
         };
         // The mutex is released first so the new process passes its single-instance check. On
         // failure, Dispose reacquires it before the exception leaves.
         var cookie=SingleInstanceCheck.unlock();
         try {
            Process.Start(startInfo);
            Environment.Exit(0);
         } catch(Exception ex) {
            cookie.Dispose();
            throw new InvalidOperationException("Elevation was cancelled or failed.",ex);
         }
      }
   }
}
