using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace Intuit.Dalvevik.Ttd.Views.Native.TurboTax.Interview
{
    /// <summary>
    /// Hosts a window of the program using the interview view (its toolbar or forms window) in WPF,
    /// as a child of the WPF window.
    /// </summary>
    public class HwndHostEx : HwndHost
    {
        #region Native

        private const int GWL_STYLE = -16;
        private const int WS_CHILD = 0x40000000;
        private const int WS_POPUP = unchecked((int)0x80000000);

        [DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        #endregion

        private readonly IntPtr hostedHandle;

        /// <summary>
        /// Creates the host of <paramref name="handle"/>.
        /// </summary>
        /// <param name="handle">The window to host.</param>
        public HwndHostEx(IntPtr handle)
        {
            hostedHandle = handle;
        }

        /// <summary>
        /// Makes the window a child of <paramref name="hwndParent"/>.
        /// </summary>
        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            SetWindowLong(hostedHandle, GWL_STYLE, (GetWindowLong(hostedHandle, GWL_STYLE) & ~WS_POPUP) | WS_CHILD);
            SetParent(hostedHandle, hwndParent.Handle);
            return new HandleRef(this, hostedHandle);
        }

        /// <summary>
        /// Leaves the window alone: the program that handed it over destroys it.
        /// </summary>
        protected override void DestroyWindowCore(HandleRef hwnd)
        {
        }
    }
}
