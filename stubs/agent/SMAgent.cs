// Stand-in for the SM agent, the host program that the panel follows and notifies; it is not
// rebuilt here. It stores the session owner as the agent does, opens the window the panel looks
// for, and prints one line for each client message that window gets.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace SMAgent
{
	static class Program
	{
		private const string WINDOW_TITLE = "v-GO SM";
		private const int ClientMessage = 33;
		// XEvent is a union of 24 longs; these are the offsets of XClientMessageEvent's fields on
		// a 64-bit machine.
		private const int XEVENT_SIZE = 24 * 8;
		private const int OFFSET_MESSAGE_TYPE = 40;
		private const int OFFSET_DATA = 56;

		/// <summary>
		/// Usage: SMAgent owner. Each line read on standard input then stores a new owner.
		/// </summary>
		static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: SMAgent <owner user name>");
				return 2;
			}
			StoreOwner(args[0]);
			Thread input = new Thread(delegate ()
			{
				string szLine;
				while ((szLine = Console.ReadLine()) != null)
				{
					StoreOwner(szLine.Trim());
				}
			});
			input.IsBackground = true;
			input.Start();
			return RunWindow();
		}

		/// <summary>
		/// The name's UTF-16 bytes, protected for the current user, as the binary value UserName.
		/// </summary>
		private static void StoreOwner(string szOwner)
		{
			byte[] protectedName = ProtectedData.Protect(Encoding.Unicode.GetBytes(szOwner), null, DataProtectionScope.CurrentUser);
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Dorvinor\SM\CurrentUser"))
			{
				key.SetValue("UserName", protectedName, RegistryValueKind.Binary);
			}
			Console.WriteLine("owner " + szOwner);
		}

		private static int RunWindow()
		{
			IntPtr display = XOpenDisplay(null);
			if (display == IntPtr.Zero)
			{
				Console.Error.WriteLine("SMAgent: cannot open the X display");
				return 1;
			}
			IntPtr window = XCreateSimpleWindow(display, XDefaultRootWindow(display), 0, 0, 120, 40, 0, IntPtr.Zero, IntPtr.Zero);
			XStoreName(display, window, WINDOW_TITLE);
			XMapWindow(display, window);
			XFlush(display);
			Console.WriteLine("window " + window.ToInt64());

			IntPtr xevent = Marshal.AllocHGlobal(XEVENT_SIZE);
			while (true)
			{
				XNextEvent(display, xevent);
				if (Marshal.ReadInt32(xevent) != ClientMessage)
				{
					continue;
				}
				IntPtr atomName = XGetAtomName(display, Marshal.ReadIntPtr(xevent, OFFSET_MESSAGE_TYPE));
				string szMessage = Marshal.PtrToStringAnsi(atomName);
				XFree(atomName);
				Console.WriteLine(szMessage + " wParam=" + Marshal.ReadIntPtr(xevent, OFFSET_DATA).ToInt64());
			}
		}

		[DllImport("libX11")]
		private static extern IntPtr XOpenDisplay(string name);
		[DllImport("libX11")]
		private static extern IntPtr XDefaultRootWindow(IntPtr display);
		[DllImport("libX11")]
		private static extern IntPtr XCreateSimpleWindow(IntPtr display, IntPtr parent, int x, int y, uint width, uint height, uint borderWidth, IntPtr border, IntPtr background);
		[DllImport("libX11")]
		private static extern int XStoreName(IntPtr display, IntPtr window, string name);
		[DllImport("libX11")]
		private static extern int XMapWindow(IntPtr display, IntPtr window);
		[DllImport("libX11")]
		private static extern int XFlush(IntPtr display);
		[DllImport("libX11")]
		private static extern int XNextEvent(IntPtr display, IntPtr xevent);
		[DllImport("libX11")]
		private static extern IntPtr XGetAtomName(IntPtr display, IntPtr atom);
		[DllImport("libX11")]
		private static extern int XFree(IntPtr data);
	}
}
