/*
 * COM import of OLE IOleWindow. The GUID and method order must match the system definition for
 * vtable calls to land correctly.
 */
using System;
using System.Runtime.InteropServices;

namespace RallaVik.Migration.Common.Outlook
{
  [ComImport]
  [Guid("00000114-0000-0000-C000-000000000046")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOleWindow
  {
    void GetWindow(out IntPtr phwnd);
    void ContextSensitiveHelp([In, MarshalAs(UnmanagedType.Bool)] bool fEnterMode);
  }
}
