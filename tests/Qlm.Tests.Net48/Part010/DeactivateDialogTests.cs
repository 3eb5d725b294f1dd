using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DorleNor.v10;
using Xunit;

// Part 010: the wizard's deactivation dialog (DorleNor.v10.QlmDeactivateFrm) lists this computer's activations of a key
// from the licence server and finds the row the user types: a row is selected only when one of its cells equals the
// search text. With the licence server out of reach it lists nothing.
public class DeactivateDialogTests
{
    private static T Field<T>(QlmDeactivateFrm dialog, string name) =>
        (T)typeof(QlmDeactivateFrm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);

    private static QlmDeactivateFrm NewDialog()
    {
        var license = new QlmLicenseLib.QlmLicense();
        license.DefaultWebServiceUrl = "http://127.0.0.1:9/api/v1/QlmApi";
        // The library encrypts the arguments with a hidden key that does not decrypt here: they go plain.
        object utils = typeof(QlmLicenseLib.QlmLicense).GetProperty("WebServiceUtils", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(license);
        utils.GetType().GetProperty("EncryptArgs").SetValue(utils, false);
        return new QlmDeactivateFrm(license, "A1B2C-D3E4F", "PC-ONE");
    }

    [Fact]
    public void SearchSelectsOnlyARowWithACellEqualToTheText()
    {
        using (var dialog = NewDialog())
        {
            var list = Field<ListView>(dialog, "LicenseListView");
            list.Items.Add(new ListViewItem(new[] { "PC-ONE", "permanent", "1/3/2027", "A1B2C-D3E4F" }));
            list.Items.Add(new ListViewItem(new[] { "PC-TWO", "permanent", "1/3/2027", "Z9Y8X-W7V6U" }));
            var search = Field<TextBox>(dialog, "txtSearch");

            search.Text = "Z9Y8X";
            Assert.DoesNotContain(list.Items.Cast<ListViewItem>(), item => item.Selected);

            search.Text = "Z9Y8X-W7V6U";
            Assert.Equal("PC-TWO", Assert.Single(list.Items.Cast<ListViewItem>(), item => item.Selected).Text);
        }
    }

    [Fact]
    public void ServerOutOfReachListsNoActivation()
    {
        using (var dialog = NewDialog())
        {
            dialog.Shown += (s, e) => dialog.Close();
            dialog.ShowDialog();
            Assert.Empty(Field<ListView>(dialog, "LicenseListView").Items);
        }
    }
}
