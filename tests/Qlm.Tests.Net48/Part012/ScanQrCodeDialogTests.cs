using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Part 012, job 3: the QR code dialog (DorleNor.v10.QlmScanQrCodeFrm) opened from the activation wizard's
// offline page (its scan link), the wizard made as DorleNorExample's "wizard" case makes it. The dialog builds its link
// from the wizard's licence server address (the web page's name is a hidden string: its key number) and product name
// (it named the control's assembly, "DorleNor.v10"; escaped: "&" and "#" went in raw and cut the link) and opens. (Under
// mono its Shown handler stops at gdi32's CreateDC, Windows only, before the code is drawn: caught here.)
public class ScanQrCodeDialogTests
{
    static object Get(object o, string name) => o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    [Fact]
    public void ScanLinkOpensTheDialogWithTheLicenseServerLink()
    {
        var wizard = new DorleNor.v10.QlmWizardControl();
        ((System.ComponentModel.ISupportInitialize)wizard).BeginInit();
        wizard.QlmWebServiceUrl = "http://127.0.0.1:9/api/v1/QlmApi";
        wizard.QlmProductID = 1;
        wizard.QlmProductName = "Reader & Writer #2";
        wizard.QlmMajorVersion = 1;
        wizard.QlmMinorVersion = 0;
        ((System.ComponentModel.ISupportInitialize)wizard).EndInit();
        DorleNor.v10.QlmScanQrCodeFrm dialog = null;

        using (var window = new Form { Text = "DorleNorExample", ClientSize = wizard.Size })
        {
            wizard.Dock = DockStyle.Fill;
            window.Controls.Add(wizard);
            window.Shown += (s, e) =>
            {
                object page = Get(wizard, "offlineActivationPage");
                try
                {
                    page.GetType().GetMethod("ScanLink_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(page, new object[] { null, new LinkLabelLinkClickedEventArgs(new LinkLabel.Link()) });
                }
                catch (TargetInvocationException)
                {
                }
                dialog = Application.OpenForms.OfType<DorleNor.v10.QlmScanQrCodeFrm>().FirstOrDefault();
                dialog?.Close();
                window.Close();
            };
            Application.Run(window);
        }

        Assert.NotNull(dialog);
        string link = (string)Get(dialog, "url");
        Assert.StartsWith(wizard.QlmLicenseServerUrl + "/60335?productname=Reader%20%26%20Writer%20%232&computername=", link);
        Assert.Contains("&model=none", link);
    }
}
