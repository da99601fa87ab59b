/*
 * Reads and restores a WPF window's Win32 placement by calling the user32 GetWindowPlacement and
 * SetWindowPlacement functions on the window's handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace AlviVik.XAMLUtilities {

  public static class WindowPlacement {

    [DllImport("user32.dll")]
    static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);

    [DllImport("user32.dll")]
    static extern bool GetWindowPlacement(IntPtr hWnd, out WINDOWPLACEMENT lpwndpl);

    /// <summary>
    /// When the native call fails, a default WINDOWPLACEMENT is returned instead of an error.
    /// </summary>
    public static WINDOWPLACEMENT GetWindowPlacement(this Window window) {
      // The handle is IntPtr.Zero until the window's native window has been created.
      IntPtr handle = new WindowInteropHelper(window).Handle;
      WINDOWPLACEMENT placement;
      if (GetWindowPlacement(handle, out placement)) {
        return placement;
      }
      return new WINDOWPLACEMENT();
    }

    public static void SetWindowPlacement(this Window window, ref WINDOWPLACEMENT placement) {
      IntPtr handle = new WindowInteropHelper(window).Handle;
      SetWindowPlacement(handle, ref placement);
    }

  }
}
