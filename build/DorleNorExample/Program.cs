// Written for the build: the example program of part 010's Windows Forms library (DorleNor), which has no start of
// its own. It opens one of the library's dialogs, named by the first argument, and prints what the dialog returned:
//   proxy   the proxy settings dialog (DorleNor.QlmProxySettingsFrm)
//   proxy2  the wizard's proxy settings dialog (DorleNor.v10.QlmProxySettingsFrm2)
// A second argument "auto" closes the dialog with OK after its first paint (for runs without a person).
using System;
using System.Security;
using System.Windows.Forms;

namespace DorleNorExample
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            string what = args.Length > 0 ? args[0] : "proxy2";
            bool auto = args.Length > 1 && args[1] == "auto";
            switch (what)
            {
                case "proxy":
                {
                    var dialog = new DorleNor.QlmProxySettingsFrm(true, "user", "domain", IsUtils.Strings.toSecureString("secret"), "127.0.0.1", 3128);
                    DialogResult result = Show(dialog, auto);
                    Console.WriteLine("{0}: enabled={1} user={2} domain={3} host={4} port={5}", result, dialog.ProxyEnabled, dialog.ProxyUser, dialog.ProxyDomain, dialog.ProxyHost, dialog.ProxyPort);
                    return 0;
                }
                case "proxy2":
                {
                    var dialog = new DorleNor.v10.QlmProxySettingsFrm2(true, "user", "domain", IsUtils.Strings.toSecureString("secret"), "127.0.0.1", 3128);
                    DialogResult result = Show(dialog, auto);
                    Console.WriteLine("{0}: enabled={1} user={2} domain={3} host={4} port={5}", result, dialog.ProxyEnabled, dialog.ProxyUser, dialog.ProxyDomain, dialog.ProxyHost, dialog.ProxyPort);
                    return 0;
                }
                default:
                    Console.WriteLine("usage: DorleNorExample.exe proxy|proxy2 [auto]");
                    return 3;
            }
        }

        private static DialogResult Show(Form dialog, bool auto)
        {
            if (auto)
                dialog.Shown += (s, e) => { dialog.Refresh(); dialog.DialogResult = DialogResult.OK; };
            return dialog.ShowDialog();
        }
    }
}
