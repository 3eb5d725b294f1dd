/*
 * Starts Windows Forms with visual styles and shows a HardwareForm as the main window.
 */
using System;
using System.Runtime;
using System.Windows.Forms;
using QlmDiagTool;

static class Program
{
    [STAThread]
    static void Main()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.Run(new HardwareForm());
    }
}
