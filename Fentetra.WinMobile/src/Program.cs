/*
 * Runs MainForm as the application's main window until that form closes.
 */
using System;
using System.Windows.Forms;

namespace Fentetra.WinMobile
{
	/// <summary>
	/// Main program loop.
	/// </summary>
	static class Program
	{
		[MTAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}
	}
}
