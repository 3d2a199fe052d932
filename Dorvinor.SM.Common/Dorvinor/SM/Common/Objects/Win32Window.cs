using System;
using System.Runtime.InteropServices;

namespace Dorvinor.SM.Common.Objects
{
	/// <summary>
	/// A top-level window found by its title, to which messages can be posted.
	/// </summary>
	public class Win32Window
	{
		/// <summary>
		/// Every process that registers the same name gets the same number.
		/// </summary>
		public static readonly uint RM_SMNotificationMsg = RegisterWindowMessage("SMNotificationMsg");

		private IntPtr m_hWnd;

		public Win32Window(IntPtr hWnd)
		{
			m_hWnd = hWnd;
		}

		public static Win32Window FindWindow(string className, string windowName)
		{
			return new Win32Window(FindWindowNative(className, windowName));
		}

		public bool IsNull
		{
			get { return m_hWnd == IntPtr.Zero; }
		}

		public bool PostMessage(uint message, int wParam, int lParam)
		{
			return PostMessage(m_hWnd, message, new IntPtr(wParam), new IntPtr(lParam));
		}

		[DllImport("user32.dll", EntryPoint = "FindWindow")]
		private static extern IntPtr FindWindowNative(string lpClassName, string lpWindowName);

		[DllImport("user32.dll")]
		private static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		private static extern uint RegisterWindowMessage(string lpString);
	}
}
