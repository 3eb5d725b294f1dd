using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using DorleNor.v10;
using Xunit;

// Part 010: the wizard's bundle dialog (DorleNor.v10.QlmAddBundleProduct) offers only the bundle's products that have
// no activation key yet, and hands back on OK the one chosen. From the wizard's bundle page, set up twice as 010's host
// LanviTia.LicenseFrm sets it up (EndInit, then PostInitialize), it offers each product of the bundle file once; a grid
// row's Details opens that row's product.
public class BundleDialogTests
{
    [Fact]
    public void BundleDialogOffersOnlyProductsNotYetActivated()
    {
        var products = new List<BundleProduct>
        {
            new BundleProduct { name = "Reader", activationKey = "A1B2C-D3E4F" },
            new BundleProduct { name = "Editor" }
        };
        var offered = new List<string>();
        using (var dialog = new QlmAddBundleProduct(products))
        {
            object Field(string name) => typeof(QlmAddBundleProduct).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            dialog.Shown += (s, e) =>
            {
                foreach (object item in ((ComboBox)Field("productComboBox")).Items)
                    offered.Add((string)item);
                ((Button)Field("okButton")).PerformClick();
            };

            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            Assert.Equal(new[] { "Editor" }, offered);
            Assert.Same(products[1], dialog.SelectedProduct);
        }

        var signer = new IsUtils.IsRSACrypt(string.Empty, 1024);
        signer.GenerateKeys(out string privateKey, out string publicKey);
        signer.PrivateKey = privateKey;
        string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Bundle" + System.Guid.NewGuid().ToString("N")), bundle = "<Bundle>";
        System.IO.Directory.CreateDirectory(dir);
        // the settings files' names hold "%41" too: each is read from its file (was read as a URL: "ReaderA.xml")
        foreach (string name in new[] { "Reader", "Editor" })
        {
            System.IO.File.WriteAllText(System.IO.Path.Combine(dir, name + "%41.xml"), signer.SignXml("<S QlmProductName=\"" + name + "\"/>", false, IsUtils.IsRSACrypt.ESignatureAlgorithm.Sha256));
            bundle += "<P><Name>" + name + "</Name><SettingsFile>" + name + "%41.xml</SettingsFile><ActivationKey/></P>";
        }
        System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "bundle%41.xml"), bundle + "</Bundle>");
        var wizard = new QlmWizardControl();
        ((System.ComponentModel.ISupportInitialize)wizard).BeginInit();
        wizard.QlmWebServiceUrl = "http://127.0.0.1:9/api/v1/QlmApi";
        wizard.QlmRSAPublicKey = publicKey;
        // the bundle file's name holds "%41": the page reads that file (the name was read as a URL: "bundleA.xml", not found)
        wizard.QlmBundleFile = System.IO.Path.Combine(dir, "bundle%41.xml");
        wizard.QlmShowWelcomePage = false;
        ((System.ComponentModel.ISupportInitialize)wizard).EndInit();
        wizard.PostInitialize();
        // no product of the bundle has a key anywhere: the host is told no valid licence (status EKeyNotFound read valid)
        Assert.False(wizard.QlmIsLicenseValid, wizard.QlmLicenseStatus.ToString());
        offered.Clear();
        bool accept = false;
        object backTo = null, ranOn = null, details = null;
        string integrity = string.Empty;
        bool readable = false;
        QlmWizardPage page = null;
        string[] offeredFirst = null;
        var sorted = new List<string>();
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            foreach (Form form in Application.OpenForms)
                if (form is QlmBundleProductInfo info)
                {
                    timer.Stop();
                    details = ((Label)typeof(QlmBundleProductInfo).GetField("nameValueLabel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(info)).Text;
                    info.Close();
                    return;
                }
                else if (form is QlmAddBundleProduct dialog)
                {
                    timer.Stop();
                    var items = (ComboBox)typeof(QlmAddBundleProduct).GetField("productComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                    foreach (object item in items.Items)
                        offered.Add((string)item);
                    if (accept)
                        ((Button)typeof(QlmAddBundleProduct).GetField("okButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).PerformClick();
                    else
                        dialog.Close();
                    return;
                }
        };
        System.Threading.ThreadExceptionEventHandler painted = (s, e) => { }; // the drop-down's Gdi32 region, Windows only
        Application.ThreadException += painted;
        using (var window = new Form { ClientSize = wizard.Size })
        {
            window.Controls.Add(wizard);
            window.Show();
            page = (QlmWizardPage)typeof(QlmWizardControl).GetField("bundlePage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizard);
            page.ShowPage();
            // A name with blanks around it in the bundle file (a product with a key): the grid shows it trimmed, and its Details
            // opens its product.
            System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "bundle%41.xml"), bundle + "<P><Name> Writer </Name><SettingsFile>Reader%41.xml</SettingsFile><ActivationKey>A1B2C-D3E4F</ActivationKey></P></Bundle>");
            // a trial key read before by the wizard's licence: its expiry is not the date of the Writer's unreadable key
            new EvmeVia.ObvaRa(5).GenerateKeyPair(out string keyPrivate, out string keyPublic);
            var maker = new QlmLicenseLib.QlmLicense();
            maker.DefineProduct(wizard.QlmProductID, "Trial", wizard.QlmMajorVersion, wizard.QlmMinorVersion, null, string.Empty);
            maker.PrivateKey = keyPrivate;
            maker.PublicKey = wizard.license.PublicKey = keyPublic;
            wizard.license.ValidateLicenseEx(maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.EvaluationComputerName, System.Environment.MachineName, new[] { 0, 0, 0, 0 }), System.Environment.MachineName);
            page.PostInitialize();
            var grid = (DataGridView)page.GetType().GetField("gridInstalled", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
            Assert.Equal(System.DBNull.Value, grid.Rows[0].Cells["Expiry Date"].Value);
            grid.Rows[0].Selected = true;
            timer.Start();
            page.GetType().GetMethod("gridInstalled_CellContentClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { grid, new DataGridViewCellEventArgs(grid.Columns["Details"].Index, 0) });
            timer.Start();
            ((Button)page.GetType().GetField("addButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page)).PerformClick();
            offeredFirst = offered.ToArray();
            // A product added (OK) sets the wizard up again (RunWizard): it goes on past the welcome page the host hides (it
            // showed it), and Back leads to the bundle page, not to the hidden privacy page (its set-up went to it).
            accept = true;
            timer.Start();
            ((Button)page.GetType().GetField("addButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page)).PerformClick();
            ranOn = typeof(QlmWizardControl).GetField("currentPage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizard);
            ((Button)typeof(QlmWizardControl).GetField("backButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizard)).PerformClick();
            backTo = typeof(QlmWizardControl).GetField("currentPage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizard);
            // The licence the Add leaves still reads the bundle's signed settings files, as the page's next reload checks them
            // (it was made empty: no RSA key, each file "could not be read", no rows).
            readable = wizard.license.CheckFileIntegrity(System.IO.Path.Combine(dir, "Reader%41.xml"), ref integrity);
            // A click on the Expiry Date header sorts the page's products by date (it sorted the dates as text: 12/1/2026 last).
            foreach (var date in new[] { new System.DateTime(2027, 1, 10), new System.DateTime(2026, 12, 1), new System.DateTime(2027, 1, 9) })
                ((wizardPageBundle)page).AddRow((System.Data.DataTable)grid.DataSource, new BundleProduct { name = "P" + date.Day, activationKey = "K", expiryDate = date });
            typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid,
                new object[] { new DataGridViewCellMouseEventArgs(grid.Columns["Expiry Date"].Index, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)) });
            foreach (DataGridViewRow row in grid.Rows)
                sorted.Add((string)row.Cells["Name"].Value);
        }
        Application.ThreadException -= painted;
        System.IO.Directory.Delete(dir, true);
        Assert.Equal(new[] { "Reader", "Editor" }, offeredFirst);
        Assert.IsType<wizardPageActivationMethod>(ranOn);
        Assert.Same(page, backTo);
        Assert.True(readable, "settings file refused: " + integrity);
        Assert.Equal(" Writer ", details);
        Assert.Equal(new[] { "Writer", "P1", "P9", "P10" }, sorted); // the product without a date first
    }
}
