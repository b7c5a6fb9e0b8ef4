/*
 * Base window that applies the shared windowStyle resource and listens for the registered restore
 * message, activating itself when another copy broadcasts it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;

namespace WhisperActivate {
   public class WindowBase:Window {
      bool hooked;
      readonly HwndSourceHook messageHandler;

      public WindowBase() {
         Style=(Style)Application.Current.FindResource("windowStyle");
         // The delegate is kept in a field so RemoveHook receives the same instance that AddHook
         // registered.
         messageHandler=messageHandlerFunc;
      }

      protected override void OnSourceInitialized(EventArgs e) {
         base.OnSourceInitialized(e);
         // OnSourceInitialized is the first point where the window handle exists, so the hook is
         // added here.
         var source=HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
         source.AddHook(messageHandler);
         hooked=true;
      }

      protected override void OnClosing(CancelEventArgs e) {
         base.OnClosing(e);
         // The hook is removed only when no handler cancelled the close.
         if(hooked && !e.Cancel) {
            var source=HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            source.RemoveHook(messageHandler);
            hooked=false;
         }
      }

      IntPtr messageHandlerFunc(IntPtr hwnd,int msg,IntPtr wParam,IntPtr lParam,ref bool handled) {
         if(msg==WinApi.WM_RESTORE_WINDOW){
            handled=true;
            Activate();
            return IntPtr.Zero;
         }
         handled=false;
         return IntPtr.Zero;
      }
   }
}
