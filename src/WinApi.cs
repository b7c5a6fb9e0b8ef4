/*
 * Registers a named window message in the static constructor and broadcasts it to all top-level
 * windows. Every copy that registers the same name gets the same id, so a second copy's broadcast
 * reaches the first copy's WindowBase hook.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WhisperActivate {
   static class WinApi {
      const string dll="user32.dll";
      const string registeredMessageName="01ee6063-ecad-4b78-b2be-181eb471ad0b";
      static readonly IntPtr HWND_BROADCAST=(IntPtr)0xFFFF;

      [DllImport(dll,SetLastError=true)]
      extern static uint RegisterWindowMessageW([MarshalAs(UnmanagedType.LPWStr)] string name);

      public static readonly uint WM_RESTORE_WINDOW;

      [DllImport(dll,SetLastError=true)]
      extern static bool PostMessageW(IntPtr hWnd,uint Msg,IntPtr wParam,IntPtr lParam);

      public static void postRestoreMessage() {
         if(PostMessageW(HWND_BROADCAST,WM_RESTORE_WINDOW,IntPtr.Zero,IntPtr.Zero))
            return;
         fail();
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      static void fail() {
         // Failures become exceptions built from the last Win32 error, which SetLastError=true on
         // both imports preserves.
         Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
      }

      static WinApi() {
         WM_RESTORE_WINDOW=RegisterWindowMessageW(registeredMessageName);
         if(WM_RESTORE_WINDOW!=0)
            return;
         fail();
      }
   }
}
