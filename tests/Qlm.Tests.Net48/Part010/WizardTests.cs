using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using DorleNor.v10;
using Xunit;

// Part 010, job 1: the activation wizard (DorleNor.v10.QlmWizardControl), made as the example program makes it, against
// part 002's licence server started from its build output on a free port of this machine (as Part007's job 1 test).
public class WizardTests
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    static object Field(object o, string name) => o.GetType().GetField(name, Any).GetValue(o);

    // The online page's Activate button: with an empty key it gets the wizard's own message; a typed key is looked up on
    // the licence server, which knows no such licence, and the wizard shows the server's answer on the online page.
    [Fact]
    public void Job1_ActivationAsksTheLicenceServerAndShowsItsAnswer()
    {
        using (var server = new LicenceServerProcess(" --encryptArgs false"))
        using (var wizard = new QlmWizardControl())
        using (var window = new Form { ClientSize = wizard.Size })
        {
            ((ISupportInitialize)wizard).BeginInit();
            wizard.QlmWebServiceUrl = server.Url + "/api/v1/QlmApi";
            wizard.QlmProductID = 1;
            wizard.QlmMajorVersion = 1;
            wizard.QlmMinorVersion = 0;
            ((ISupportInitialize)wizard).EndInit();
            // The library encrypts the arguments with a hidden key that does not decrypt here: they go plain.
            object utils = typeof(QlmLicenseLib.QlmLicense).GetProperty("WebServiceUtils", Any).GetValue(wizard.license);
            utils.GetType().GetProperty("EncryptArgs").SetValue(utils, false);
            var page = (QlmWizardPage)Field(wizard, "onlineActivationPage");
            var key = (Control)Field(page, "emailTextBox");
            var message = (Label)Field(page, "messageLabel");
            var activate = (Button)Field(page, "actionButton");
            window.Controls.Add(wizard);
            window.Show();
            page.ShowPage();

            key.Text = "";
            activate.PerformClick();
            Assert.Equal("Please enter a license key.", message.Text);

            key.Text = "A1B2C-D3E4F-G5H6J-K7L8M-N9P0Q";
            activate.PerformClick();
            Assert.Contains("Res_ActivationKeyNotFound", message.Text);
        }
    }

    // Release with no key typed on the deactivation page and none stored: its Deactivate button ends the release before
    // the licence server (port 9 of this machine, closed), with a generated id as the page's detail, and the wizard
    // stays on the page, not released.
    [Fact]
    public void Job1_ReleaseWithAnEmptyKeyStopsBeforeTheServer()
    {
        using (var wizard = new QlmWizardControl())
        using (var window = new Form { ClientSize = wizard.Size })
        {
            ((ISupportInitialize)wizard).BeginInit();
            wizard.QlmWebServiceUrl = "http://127.0.0.1:9/api/v1/QlmApi";
            wizard.QlmProductID = 1;
            wizard.QlmMajorVersion = 1;
            wizard.QlmMinorVersion = 0;
            ((ISupportInitialize)wizard).EndInit();
            window.Controls.Add(wizard);
            window.Show();
            var page = (QlmWizardPage)Field(wizard, "deactivationPage");
            page.ShowPage();

            ((Button)Field(page, "nextButton")).PerformClick();

            Assert.True(System.Guid.TryParse(((Control)Field(page, "detailLabel")).Text, out _));
            Assert.Same(page, Field(wizard, "currentPage"));
        }
    }
}
