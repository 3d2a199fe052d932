using System;
using System.Windows.Forms;

namespace SMDesktopStatus
{
	static class Program
	{
		/// <summary>
		/// Windows Forms requires its UI thread to run in a single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new DesktopStatusForm());
		}
	}
}
