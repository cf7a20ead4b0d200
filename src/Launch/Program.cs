/*
 * Starts the Windows Forms application and runs the main form until it closes.
 */
using System;
using System.Runtime.CompilerServices;

namespace Launch
{
	internal static class Program
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[STAThread]
		private static void Main()
		{
			// These settings must come before any window is created.
			System.Windows.Forms.Application.EnableVisualStyles();
			System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
			System.Windows.Forms.Application.Run(new talleno.MainForm());
		}
	}
}
