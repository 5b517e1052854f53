/*
 * Tells whether the process runs on a Windows NT-family platform.
 */
using System;

namespace Allabex.DWH2.ReportingHelper
{
    public static class CommonUtils
    {
        public static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }
    }
}
