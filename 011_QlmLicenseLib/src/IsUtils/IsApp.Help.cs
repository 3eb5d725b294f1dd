// Written for the build: IsApp.OpenHelpTopic, which the e-mail composer's help button calls
// (IsOutlook.EmailForm.OnRibbonItemClick) and no copy holds: it opens the program's help file (HELP_FILE, in the
// install folder when it names no folder) at the topic, with the system's viewer.
using System.Diagnostics;
using System.IO;

namespace IsUtils
{
    public partial class IsApp
    {
        public static void OpenHelpTopic(string topic)
        {
            string helpFile = Path.IsPathRooted(HELP_FILE ?? string.Empty) ? HELP_FILE : Path.Combine(InstallDir ?? string.Empty, HELP_FILE ?? string.Empty);
            Process.Start(new ProcessStartInfo(helpFile + (string.IsNullOrEmpty(topic) ? string.Empty : "#" + topic)) { UseShellExecute = true });
        }
    }
}
