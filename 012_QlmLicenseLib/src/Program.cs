/*
 * Enables visual styles, turns off compatible GDI+ text rendering, and runs NetworkTester on an
 * STA thread.
 */
using System;
using System.Windows.Forms;
using CyreRen;

internal static class Program
{
	[STAThread]
	private static void Main()
	{
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(defaultValue: false);
		Application.Run(new NetworkTester());
	}
}
