using System.Runtime.InteropServices;

namespace Allabex.DWH2.ReportingHelper
{
    /// <summary>
    /// The native mimetex library, which renders a TeX formula to a GIF file. Windows only.
    /// </summary>
    public static class MimeTexNativeMethods
    {
        [DllImport("mimetex.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CreateGifFromEq(string equation, string gifPath);
    }
}
