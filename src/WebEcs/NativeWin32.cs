using System;
using System.Runtime.InteropServices;

namespace WebEcs {

	/// <summary>
	/// The Windows API calls that the agent makes: screen DPI, mouse clicks, and finding and
	/// pressing the buttons of Internet Explorer's dialogs.
	/// </summary>
	public class NativeWin32 {

		/// <summary>
		/// Message that clicks a button as if the user had pressed it.
		/// </summary>
		public const int BM_CLICK = 0x00F5;

		[Flags]
		public enum MouseEventFlags {
			LEFTDOWN	= 0x00000002,
			LEFTUP		= 0x00000004
		}

		[DllImport("gdi32.dll")]
		public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

		[DllImport("user32.dll")]
		public static extern void mouse_event(MouseEventFlags dwFlags, int dx, int dy, int dwData, int dwExtraInfo);

		[DllImport("user32.dll")]
		public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		[DllImport("user32.dll")]
		public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

		[DllImport("user32.dll")]
		public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

	}

}
