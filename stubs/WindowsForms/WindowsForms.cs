// Stand-in for Windows Forms (not to be had by a net10.0 program here): the members that the agent service's
// classes (part 015 QlmUIUtils) name. The agent runs without a window: its scheduled tasks get no parent form.
using System.ComponentModel;

namespace System.Windows.Forms
{
	// a window; the agent only passes null where a parent form is asked for
	public class Form : Component
	{
	}

	public static class Application
	{
		// there is no message loop to pump without a window
		public static void DoEvents()
		{
		}
	}
}
