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

    private static QlmDeactivateFrm NewDialog(string url = "http://127.0.0.1:9", string key = "A1B2C-D3E4F", string computer = "PC-ONE")
    {
        var license = new QlmLicenseLib.QlmLicense();
        license.DefaultWebServiceUrl = url + "/api/v1/QlmApi";
        // The library encrypts the arguments with a hidden key that does not decrypt here: they go plain.
        object utils = typeof(QlmLicenseLib.QlmLicense).GetProperty("WebServiceUtils", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(license);
        utils.GetType().GetProperty("EncryptArgs").SetValue(utils, false);
        return new QlmDeactivateFrm(license, key, computer);
    }

    [Fact]
    public void SearchSelectsOnlyARowWithACellEqualToTheText()
    {
        using (var dialog = NewDialog())
        {
            var list = Field<ListView>(dialog, "LicenseListView");
            list.Items.Add(new ListViewItem(new[] { "PC-ONE", "permanent", "A1B2C-D3E4F", "1/3/2027" }));
            list.Items.Add(new ListViewItem(new[] { "PC-TWO", "permanent", "Z9Y8X-W7V6U", "1/3/2027" }));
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

    // Part 002's licence server lists the key's activation on this computer: each cell under its own column.
    [Fact]
    public void ListsTheServersActivationUnderItsColumns()
    {
        string key = "A1B2C" + new System.Random().Next(100000, 999999);
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        using (var db = new System.Data.Odbc.OdbcConnection("Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=qlm;User=qlm;Password=qlm"))
        using (var sql = new System.Data.Odbc.OdbcCommand("INSERT INTO LicenseKeys (ActivationKey, ComputerKey, ComputerName, ComputerID, ActivationDate, LastAccessedDate, " +
            "ActivationCount, UserData1, IP_Address, ComputerType, ClientVersion, UserID, NumLicenses) VALUES (?, 'CK', 'PC', 'PC-IT', NOW(), NOW(), 1, '', '', 0, '', 0, 1)", db))
        {
            sql.Parameters.AddWithValue("?", key);
            db.Open();
            sql.ExecuteNonQuery();
            try
            {
                using (var server = new LicenceServerProcess(" --encryptArgs false"))
                using (var dialog = NewDialog(server.Url, key, "PC-IT"))
                {
                    dialog.Shown += (s, e) => dialog.Close();
                    dialog.ShowDialog();
                    var list = Field<ListView>(dialog, "LicenseListView");
                    Assert.Equal(key, Assert.Single(list.Items.Cast<ListViewItem>()).SubItems[list.Columns.IndexOf(Field<ColumnHeader>(dialog, "colActivationKey"))].Text);
                    // Under Turkish rules this computer's ID but for case is the listed one (I is no capital of i there)
                    System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
                    using (var lower = NewDialog(server.Url, key, "pc-it"))
                    using (var timer = new Timer { Interval = 200, Enabled = true })
                    {
                        timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f != lower).ToList().ForEach(f => f.Close()); // the "none" box
                        lower.Shown += (s, e) => lower.Close();
                        lower.ShowDialog();
                        Assert.Single(Field<ListView>(lower, "LicenseListView").Items);
                    }
                }
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
                sql.CommandText = "DELETE FROM LicenseKeys WHERE ActivationKey = ?";
                sql.ExecuteNonQuery();
            }
        }
    }
}
