using System;
using System.Runtime.InteropServices;

namespace TalteNix.Presentation.Native
{
    /// <summary>
    /// The Desktop Window Manager calls (dwmapi.dll) that AeroGlassBehavior makes.
    /// </summary>
    internal static class NativeDesktopWindowManagerMethods
    {
        /// <summary>
        /// Whether desktop composition is on; a failing HRESULT is thrown as an exception.
        /// </summary>
        [DllImport("dwmapi.dll", PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DwmIsCompositionEnabled();

        /// <summary>
        /// Extends the window frame into the client area by the given margins; returns the HRESULT.
        /// </summary>
        [DllImport("dwmapi.dll")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMarInset);
    }

    /// <summary>
    /// The frame margins handed to DwmExtendFrameIntoClientArea.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct MARGINS
    {
        public int cxLeftWidth;
        public int cxRightWidth;
        public int cyTopHeight;
        public int cyBottomHeight;

        /// <summary>
        /// With <paramref name="fullWindow"/> all margins are -1, which extends the frame over the
        /// whole window; otherwise all are 0.
        /// </summary>
        public MARGINS(bool fullWindow)
        {
            cxLeftWidth = cxRightWidth = cyTopHeight = cyBottomHeight = fullWindow ? -1 : 0;
        }
    }
}
