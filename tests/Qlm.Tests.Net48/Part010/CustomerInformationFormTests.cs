using System.Reflection;
using System.Windows.Forms;
using QlmLicenseLib;
using Xunit;

// Part 010: the customer information form (QlmLicenseLib.CustomerInformationFrm) sends the customer to the licence server
// and hands back its reply; OK with an empty licence key sends nothing and keeps the form open, its key field marked.
public class CustomerInformationFormTests
{
    private static T Field<T>(CustomerInformationFrm form, string name) =>
        (T)typeof(CustomerInformationFrm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

    private static QlmLicense PlainLicense()
    {
        var license = new QlmLicense();
        // The library encrypts the arguments with a hidden key that does not decrypt here: they go plain.
        object utils = typeof(QlmLicense).GetProperty("WebServiceUtils", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(license);
        utils.GetType().GetProperty("EncryptArgs").SetValue(utils, false);
        return license;
    }

    [Fact]
    public void FormSendsTheCustomerAndHandsBackTheServersReply()
    {
        using (var form = new CustomerInformationFrm())
        {
            form.Shown += (s, e) =>
            {
                Field<MaskedTextBox>(form, "maskedTextBoxLicenseKey").Text = "A1B2C-D3E4F";
                Field<TextBox>(form, "textBoxKeyEmail").Text = "user@example.test";
                Field<Button>(form, "buttonOk").PerformClick();
            };
            Assert.True(form.Show(PlainLicense(), "http://127.0.0.1:9/api/v1/QlmApi", "PC-ONE", string.Empty, null, out string response));
            Assert.Contains("127.0.0.1:9", response);
        }
        // the customer added, the key typed in groups is activated without its dashes, as the licence server keeps keys
        // (with them part 002's server found no record for the key, and did not activate it)
        var bodies = new System.Collections.Concurrent.ConcurrentQueue<string>();
        var server = WizardTests.LicenceServerOfTheTest(path => "<ZenvoTor><result>Res_CustomerAdded</result></ZenvoTor>", null, out string url, bodies);
        using (var form = new CustomerInformationFrm())
        {
            form.Shown += (s, e) =>
            {
                Field<MaskedTextBox>(form, "maskedTextBoxLicenseKey").Text = "A1B2C-D3E4F";
                Field<TextBox>(form, "textBoxKeyEmail").Text = "user@example.test";
                Field<Button>(form, "buttonOk").PerformClick();
            };
            form.Show(PlainLicense(), url, "PC-ONE", string.Empty, null, out _);
        }
        server.Stop();
        Assert.Contains("A1B2CD3E4F", string.Concat(bodies));
    }

    [Fact]
    public void EmptyKeyKeepsTheFormOpenAndSendsNothing()
    {
        using (var form = new CustomerInformationFrm())
        {
            bool stillOpen = false;
            string keyError = null;
            form.Shown += (s, e) =>
            {
                Field<Button>(form, "buttonOk").PerformClick();
                stillOpen = form.Visible;
                keyError = Field<ErrorProvider>(form, "errorProvider").GetError(Field<MaskedTextBox>(form, "maskedTextBoxLicenseKey"));
                form.Close();
            };
            Assert.False(form.Show(PlainLicense(), "http://127.0.0.1:9/api/v1/QlmApi", "PC-ONE", string.Empty, null, out string response));
            Assert.True(stillOpen);
            Assert.NotEmpty(keyError);
            Assert.Equal(string.Empty, response);
        }
    }
}
