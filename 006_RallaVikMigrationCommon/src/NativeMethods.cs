/*
 * Declares the Windows Shlwapi StrFormatByteSize call, which writes a byte count as short readable
 * text into the caller's buffer.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace RallaVik.Migration.Common
{
  public static class NativeMethods
  {
    [DllImport("Shlwapi.dll", CharSet = CharSet.Auto)]
    public static extern int StrFormatByteSize(long fileSize, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder buffer, int bufferSize);
  }
}
