// Written for part 012: job 3, the check for updates from the wizard that part 012's dialog serves.
using System;
using System.ComponentModel;
using System.Data.Odbc;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DorleNor.v10;
using Xunit;

// The wizard's welcome page asks part 002's licence server (started from its build output on a free port of this
// machine, as Part010's WizardTests) for the product's latest version over the REST address, and its update link
// opens part 012's check-for-updates dialog on the version, download address and notes the server holds.
public class WizardCheckForUpdatesTests
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
    const string Db = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=qlm;User=qlm;Password=qlm";

    static object Field(object o, string name) => o.GetType().GetField(name, Any).GetValue(o);

    static void Sql(string text, params object[] values)
    {
        using (var db = new OdbcConnection(Db))
        using (var command = new OdbcCommand(text, db))
        {
            foreach (var value in values)
                command.Parameters.AddWithValue("?", value);
            db.Open();
            command.ExecuteNonQuery();
        }
    }

    [Fact]
    public void WelcomePageLinkOpensTheDialogOnTheServersLatestVersion()
    {
        int id = 2120000 + new Random().Next(10000);
        Sql("DELETE FROM Products WHERE ID = ?", id);
        Sql("INSERT INTO Products (ID, ProductName, Major, Minor, GUID, ReleaseDate, LatestVersion, LatestVersionUrl, LatestVersionNotes) " +
            "VALUES (?, 'Updates', '1', '0', ?, ?, '2.1.5', 'http://127.0.0.1:9/setup.exe', 'Fixes the report page')",
            id, Guid.NewGuid().ToString(), new DateTime(2026, 6, 1));
        try
        {
            using (var server = new LicenceServerProcess())
            {
                string[] opened = null;
                using (var window = new Form())
                using (var wizard = new QlmWizardControl())
                {
                    // As a form's designer makes it: EndInit sets up the pages, and the welcome page checks for updates.
                    ((ISupportInitialize)wizard).BeginInit();
                    wizard.QlmWebServiceUrl = server.Url + "/api/v1/QlmApi";
                    wizard.QlmProductID = id;
                    wizard.QlmMajorVersion = 1;
                    wizard.QlmMinorVersion = 0;
                    ((ISupportInitialize)wizard).EndInit();
                    window.Controls.Add(wizard);
                    var page = Field(wizard, "welcomePage");
                    Assert.Equal("2.1.5", ((Label)Field(page, "detailLabel")).Text);

                    var timer = new System.Windows.Forms.Timer { Interval = 100 };
                    timer.Tick += (s, e) =>
                    {
                        var dialog = Application.OpenForms.OfType<QlmCheckForUpdatesFrm>().FirstOrDefault();
                        if (dialog == null)
                            return;
                        opened = new[] { "latestVersion", "latestVersionUrl", "latestVersionNotes" }.Select(f => (string)Field(dialog, f)).ToArray();
                        dialog.Close();
                    };
                    // The wizard's drop-downs paint through gdi32 (Windows only): under mono each paint fails, which without a
                    // handler ends the dialog's modal loop at once (the example program prints them the same way).
                    ThreadExceptionEventHandler paintErrors = (s, e) => Console.WriteLine(e.Exception.Message);
                    Application.ThreadException += paintErrors;
                    window.Show();
                    timer.Start();
                    page.GetType().GetMethod("linkLabel_Click", Any).Invoke(page, new object[] { Field(page, "linkLabel"), EventArgs.Empty });
                    timer.Stop();
                    Application.ThreadException -= paintErrors;
                    timer.Dispose();
                }
                Assert.Equal(new[] { "2.1.5", "http://127.0.0.1:9/setup.exe", "Fixes the report page" }, opened);
            }
        }
        finally
        {
            Sql("DELETE FROM Products WHERE ID = ?", id);
        }
    }
}
