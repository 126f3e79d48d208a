/*
 * Declares the user32 calls and plain structs that window inspection relies on: the cursor
 * position, the window under a point, a key state, a window's screen rectangle, and message
 * sending.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace FNF.WindowController.API {
	public struct POINT {
		public int x, y;
	}
	public enum P_VK {
		SHIFT = 0x10
	}
	public static class WinAPI {
		[DllImport("user32.dll")] public static extern bool GetCursorPos(ref POINT p);
		[DllImport("user32.dll")] public static extern IntPtr WindowFromPoint(POINT p);
		[DllImport("user32.dll")] public static extern short GetAsyncKeyState(P_VK vk);
		// left, top, right, bottom
		[DllImport("user32.dll")] public static extern bool GetWindowRect(IntPtr hWnd, int[] iRect);
		[DllImport("user32.dll", CharSet = CharSet.Unicode)] public static extern IntPtr SendMessage(IntPtr hWnd, int iMsg, IntPtr wParam, IntPtr lParam);
		/// <summary>
		/// This overload lets the called window write UTF-16 text back into the builder's buffer,
		/// which is how item and window text is read.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Unicode)] public static extern IntPtr SendMessage(IntPtr hWnd, int iMsg, IntPtr wParam, StringBuilder lParam);
	}
}
