using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Part 010, job 2 through the licence controls' own code: a key typed into the express validation control or the web
// activation control is activated by the control's Activate; a key the licence engine does not accept, with the
// licence server out of reach (a closed port of this machine), is refused and the control reports the refusal.
public class ActivationControlsTests
{
    private const string Url = "http://127.0.0.1:9/qlmservice/qlmservice.asmx";
    private const string Key = "AB3C0-D0XE0-F4G1H-2JK3L-M4N5P-6QR";

    private static void Type(object control, string field, string text)
    {
        ((Control)control.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control)).Text = text;
    }

    [Fact]
    public void ExpressControlRefusesAKeyTheLicenceDoesNotAccept()
    {
        using (var control = new DorleNor.QlmExpressLicenseValidationControl())
        {
            control.QlmWebServiceUrl = Url;
            control.baseProps.QlmVersion = string.Empty;
            string message = null;
            control.QlmActivate += (status, text) => message = text;
            Type(control, "txtLicenseKey", Key);

            control.Activate(null, EventArgs.Empty);

            Assert.StartsWith("The license could not be activated.", message);
        }
    }

    // A key that is a licence here (for this computer's name, made for a test product by the library's own generator)
    // typed into the express control, with the test's own licence server counting requests: the key is checked here and
    // stored (file store), and the server is not asked. The first call was written as a server activation, so a key
    // valid here was refused whenever the server did not activate it.
    [Fact]
    public void ExpressControlStoresAKeyValidHereWithoutAskingTheServer()
    {
        new EvmeVia.ObvaRa(5).GenerateKeyPair(out string privateKey, out string publicKey);
        var maker = new QlmLicenseLib.QlmLicense();
        maker.DefineProduct(67, "ExpressControlTest", 1, 0, null, string.Empty);
        maker.PrivateKey = privateKey;
        maker.PublicKey = publicKey;
        string key = maker.CreateLicenseKeyEx4(DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentComputerName, Environment.MachineName, new[] { 0, 0, 0, 0 });
        var asked = new System.Collections.Concurrent.ConcurrentQueue<string>();
        var server = WizardTests.LicenceServerOfTheTest(path => string.Empty, asked, out string url);
        using (var control = new DorleNor.QlmExpressLicenseValidationControl())
        {
            control.QlmWebServiceUrl = url;
            control.baseProps.QlmVersion = string.Empty;
            control.QlmProductID = 67;
            control.QlmMajorVersion = 1;
            control.QlmMinorVersion = 0;
            control.QlmPublicKey = publicKey;
            // the file store: the default registry store writes nothing off Windows
            control.QlmStoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFile;
            string message = null;
            MelleVio.ELicenseStatus told = 0;
            control.QlmActivate += (status, text) => { told = status; message = text; };
            Type(control, "txtLicenseKey", key);
            try
            {
                control.Activate(null, EventArgs.Empty);

                Assert.DoesNotContain("could not be activated", message);
                Assert.Equal(MelleVio.ELicenseStatus.EKeyDemo, told); // the host is told the licence's status (an expiry: a trial)
                string stored = string.Empty, computerKey = string.Empty;
                control.baseProps.license.ReadKeys(ref stored, ref computerKey);
                Assert.Equal(key, stored);
                Assert.Empty(asked);
                Assert.True(control.ValidateLicenseKey(maker.CreateLicenseKeyEx4(DateTime.MinValue, -1, 1, MelleVio.ELicenseType.PermanentComputerName, Environment.MachineName, new[] { 0, 0, 0, 0 }), true));
                // a trial key that expired yesterday: the control's check refuses it
                Assert.False(control.ValidateLicenseKey(maker.CreateLicenseKeyEx4(DateTime.Today.AddDays(-1), -1, 1, MelleVio.ELicenseType.EvaluationComputerName, Environment.MachineName, new[] { 0, 0, 0, 0 }), true));
                // and the key's tooltip tells its status (a number: the engine's ELicenseStatus has no [Flags])
                Func<string, object> field = name => control.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
                Assert.Equal(((int)control.baseProps.license.GetStatus()).ToString(), ((ToolTip)field("tt")).GetToolTip((Control)field("picLicenseKey")));
                // loaded again with its box empty, the control shows the stored key
                Type(control, "txtLicenseKey", string.Empty);
                control.LoadData(null, EventArgs.Empty);
                Assert.Equal(key, ((Control)field("txtLicenseKey")).Text);
                // a host whose keys are bound to the computer's name (LicenseType ComputerName): a key for this computer's
                // name is accepted (the type gave an empty computer id, so the key was refused as another computer's)
                control.QlmLicenseType = DorleNor.QlmBaseControl.LicenseType.ComputerName;
                Assert.True(control.ValidateLicenseKey(maker.CreateLicenseKeyEx4(DateTime.MinValue, -1, 1, MelleVio.ELicenseType.PermanentComputerName, Environment.MachineName, new[] { 0, 0, 0, 0 }), true));
            }
            finally
            {
                control.baseProps.license.DeleteKeys();
                server.Stop();
            }
        }
    }

    [Fact]
    public void WebControlRefusesAKeyTheLicenceDoesNotAccept()
    {
        using (var control = new DorleNor.QlmWebBasicActivationControl())
        {
            control.QlmWebServiceUrl = Url;
            control.QlmVersion = string.Empty;
            MelleVio.ELicenseStatus? reported = null;
            string message = null;
            control.QlmActivate += (status, text) => { reported = status; message = text; };
            Type(control, "_textBoxLicenseKey", Key);

            control.Activate(null, EventArgs.Empty);
            control.OnQlmActivate(control, EventArgs.Empty);

            Assert.StartsWith("The license could not be activated.", message);
            Assert.NotNull(reported);
            Assert.Equal(0, (int)(reported.Value & MelleVio.ELicenseStatus.EKeyPermanent));
            // offline, with a computer key typed: the key box is marked not valid
            Func<string, object> field = name => typeof(DorleNor.QlmWebBasicActivationControl).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
            ((RadioButton)field("qlmRadioButtonOffline")).Checked = true;
            Type(control, "_textBoxComputerKey", Key);
            control.Activate(null, EventArgs.Empty);
            Assert.Equal("The license key is not valid.", ((ErrorProvider)field("_formErrorProvider")).GetError((Control)field("_textBoxLicenseKey")));
        }
    }

    [Fact]
    public void WebControlWithAnEmptyKeyAsksForOne()
    {
        using (var control = new DorleNor.QlmWebBasicActivationControl())
        {
            control.QlmWebServiceUrl = Url;
            control.QlmVersion = string.Empty;
            string message = null;
            control.QlmActivate += (status, text) => message = text;

            control.Activate(null, EventArgs.Empty);
            control.OnQlmActivate(control, EventArgs.Empty);

            Assert.Equal("Please enter a license key.", message);
        }
    }

    // The activation control (QlmActivationControl) shown in a window, its Activate button pressed
    // with no key typed: it asks for one and sends nothing to the licence server. Loaded, it is in
    // online mode: the computer key box is read-only (it was left editable).
    [Fact]
    public void ActivationControlWithAnEmptyKeyAsksForOne()
    {
        using (var control = new DorleNor.QlmActivationControl())
        using (var window = new Form())
        {
            control.baseProps.QlmWebServiceUrl = Url;
            window.Controls.Add(control);
            window.Show();
            Func<string, Control> field = name => (Control)control.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);

            Assert.True(((TextBox)field("QlmActivationTextBoxComputerKey")).ReadOnly); // loaded in online mode
            ((Button)field("QlmActivationButtonActivate")).PerformClick();

            Assert.Equal("Please enter an activation key.", field("QlmLabelResult").Text);
        }
    }

    // The control's LoadData with no keys stored takes its evaluation key; one the licence accepts (made for the
    // control's product by the library's own generator: an evaluation bound to this computer's name, checked here with
    // no licence server) is written to the local key store, as the control's comment says, unless the host stores keys.
    // A floating computer key valid here is then reported as a licence, not as a key still to be activated.
    [Fact]
    public void ActivationControlStoresAValidEvaluationKeyAtLoad()
    {
        new EvmeVia.ObvaRa(5).GenerateKeyPair(out string privateKey, out string publicKey);
        var maker = new QlmLicenseLib.QlmLicense();
        maker.DefineProduct(42, "ControlTest", 1, 0, "{0F1E2D3C-4B5A-6978-8796-A5B4C3D2E1F0}", string.Empty);
        maker.PrivateKey = privateKey;
        maker.PublicKey = publicKey;
        string key = maker.CreateLicenseKeyEx4(DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.EvaluationComputerName, Environment.MachineName, new[] { 0, 0, 0, 0 });
        using (var control = new DorleNor.QlmActivationControl())
        {
            control.baseProps.QlmWebServiceUrl = Url;
            control.QlmProductID = 42;
            control.QlmProductName = "ControlTest";
            control.QlmMajorVersion = 1;
            control.QlmMinorVersion = 0;
            control.QlmEncryptionKey = "{0F1E2D3C-4B5A-6978-8796-A5B4C3D2E1F0}";
            control.QlmPublicKey = publicKey;
            control.QlmVersion = string.Empty;
            // the file store: the default registry store writes nothing off Windows
            control.QlmStoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFile;
            control.QlmEvaluationLicenseKey = key;
            try
            {
                control.LoadData(null, EventArgs.Empty);

                string stored = string.Empty, computerKey = string.Empty;
                control.baseProps.license.ReadKeys(ref stored, ref computerKey);
                Assert.Equal(key, stored);

                // a floating computer key, valid here, is taken as a licence (it was told to need activation)
                string floating = maker.CreateLicenseKeyEx4(DateTime.MinValue, -1, 1, MelleVio.ELicenseType.PermanentFloatingComputerKey, Environment.MachineName, new[] { 0, 0, 0, 0 });
                Assert.True(control.ValidateLicenseKey(floating, true));
                Assert.Equal("The license was updated.", ((Control)typeof(DorleNor.QlmActivationControl).GetField("QlmLabelResult", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control)).Text);
            }
            finally
            {
                control.baseProps.license.DeleteKeys();
            }
        }
    }

    // Online activation through the web control of an activation key made for the control's product by the library's
    // own generator: valid here but still to be activated, so the control sends it to the licence server (out of
    // reach: refused) and stores nothing. The key check took a key waiting for activation as usable, stored it and
    // reported success without asking the server.
    [Fact]
    public void WebControlSendsAKeyThatNeedsActivationToTheServer()
    {
        new EvmeVia.ObvaRa(5).GenerateKeyPair(out string privateKey, out string publicKey);
        var maker = new QlmLicenseLib.QlmLicense();
        maker.DefineProduct(45, "WebControlTest", 1, 0, null, string.Empty);
        maker.PrivateKey = privateKey;
        maker.PublicKey = publicKey;
        string key = maker.CreateLicenseKeyEx4(DateTime.MinValue, -1, 1, MelleVio.ELicenseType.PermanentActivation, string.Empty, new[] { 0, 0, 0, 0 });
        using (var control = new DorleNor.QlmWebBasicActivationControl())
        {
            control.QlmWebServiceUrl = Url;
            control.QlmVersion = string.Empty;
            control.QlmProductID = 45;
            control.QlmProductName = "WebControlTest";
            control.QlmMajorVersion = 1;
            control.QlmMinorVersion = 0;
            control.QlmPublicKey = publicKey;
            // the file store: the default registry store writes nothing off Windows
            control.QlmStoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFile;
            string message = null;
            MelleVio.ELicenseStatus told = 0;
            control.QlmActivate += (status, text) => { message = text; told = status; };
            Type(control, "_textBoxLicenseKey", key);
            try
            {
                control.Activate(null, EventArgs.Empty);

                Assert.StartsWith("The license could not be activated.", message);
                // the server out of reach: the host is told the control's status (not the licence's: 514)
                Assert.Equal(MelleVio.ELicenseStatus.EKeyInvalid, told);
                string stored = string.Empty, computerKey = string.Empty;
                control.baseProps.license.ReadKeys(ref stored, ref computerKey);
                Assert.Equal(string.Empty, stored);
                // typed in groups, as the control shows a key: the licence server gets the key without dashes, as it keeps
                // keys (with them it found no record for the key, and did not activate it)
                var bodies = new System.Collections.Concurrent.ConcurrentQueue<string>();
                var server = WizardTests.LicenceServerOfTheTest(path => string.Empty, null, out string url, bodies);
                control.QlmWebServiceUrl = url;
                object utils = typeof(QlmLicenseLib.QlmLicense).GetProperty("WebServiceUtils", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control.baseProps.license);
                utils.GetType().GetProperty("EncryptArgs").SetValue(utils, false); // encrypted, they would need the hidden key
                Type(control, "_textBoxLicenseKey", key.Insert(10, "-").Insert(5, "-"));
                control.Activate(null, EventArgs.Empty);
                Assert.Contains(key, string.Concat(bodies));
                // the evaluate option chosen, another key left in the box: the evaluation key checked here is the one sent
                // (the box's key went, and was stored with the server's computer key)
                control.QlmEvaluationLicenseKey = key;
                control.QlmEvaluationVisible = true;
                Type(control, "_textBoxLicenseKey", "TYPED-KEY");
                control.QlmEvaluationTrialChecked = true;
                while (bodies.TryDequeue(out _)) { }
                control.Activate(null, EventArgs.Empty);
                server.Stop();
                Assert.Contains(key, string.Concat(bodies));
                control.QlmEvaluationVisible = false;
                Type(control, "_textBoxLicenseKey", key);
                // offline with this computer's key: the host is told the licence's status (it was the key's: 514)
                ((RadioButton)typeof(DorleNor.QlmWebBasicActivationControl).GetField("qlmRadioButtonOffline", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control)).Checked = true;
                string thisComputersKey = maker.CreateLicenseKeyEx4(DateTime.MinValue, -1, 1, MelleVio.ELicenseType.PermanentComputerName, Environment.MachineName, new[] { 0, 0, 0, 0 });
                Type(control, "_textBoxComputerKey", thisComputersKey);
                control.Activate(null, EventArgs.Empty);
                Assert.Equal(MelleVio.ELicenseStatus.EKeyPermanent, told);
                control.baseProps.license.ReadKeys(ref stored, ref computerKey);
                Assert.Equal(thisComputersKey, computerKey); // and stored
                // then an expired computer key: refused, the licence's status (it was the key's: 514)
                Type(control, "_textBoxComputerKey", maker.CreateLicenseKeyEx4(DateTime.Today.AddDays(-1), -1, 1, MelleVio.ELicenseType.EvaluationComputerName, Environment.MachineName, new[] { 0, 0, 0, 0 }));
                control.Activate(null, EventArgs.Empty);
                Assert.Equal(MelleVio.ELicenseStatus.EKeyDemo | MelleVio.ELicenseStatus.EKeyExpired, told);
            }
            finally
            {
                control.baseProps.license.DeleteKeys();
            }
        }
    }

    // A host that keeps the keys in a common data folder of its own (QlmStoreKeysLocation EFileCommonData and
    // QlmStoreKeysCommonDataFolder, set as its designer sets them, before the licence is made): a key activated through
    // the activation control (for this computer's name, made for a test product: checked here, no server) is stored
    // there. The licence made by InitializeLicense did not take the folder, so every product's keys went to one file.
    [Fact]
    public void ActivationControlStoresTheKeyInTheHostsCommonDataFolder()
    {
        // the folder named by the host's product name (so two products keep their keys apart): it was "" in the licence
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ControlCommonData48");
        new EvmeVia.ObvaRa(5).GenerateKeyPair(out string privateKey, out string publicKey);
        var maker = new QlmLicenseLib.QlmLicense();
        maker.DefineProduct(48, "ControlCommonData", 1, 0, null, string.Empty);
        maker.PrivateKey = privateKey;
        maker.PublicKey = publicKey;
        string key = maker.CreateLicenseKeyEx4(DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentComputerName, Environment.MachineName, new[] { 0, 0, 0, 0 });
        using (var control = new DorleNor.QlmActivationControl())
        {
            control.baseProps.QlmWebServiceUrl = Url;
            control.QlmProductID = 48;
            control.QlmMajorVersion = 1;
            control.QlmMinorVersion = 0;
            control.QlmPublicKey = publicKey;
            control.QlmVersion = string.Empty;
            control.QlmStoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;
            control.QlmProductName = "ControlCommonData48";
            control.QlmStoreKeysCommonDataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "%ProductName%");
            control.baseProps.InitializeLicense();
            // kept unencrypted: encrypted, they would need the hidden key
            control.baseProps.license.QlmEncryptLicenseKeysInStore = QlmLicenseLib.QlmEncryptionAlgorigthm.None;
            Type(control, "QlmActivationTextBoxActivation", key);
            string file = System.IO.Path.Combine(folder, "license.txt");
            try
            {
                // a host that writes the keys itself (QlmWriteKeys) is told to; the control stores none
                bool written = false;
                DorleNor.QlmActivationControl.QlmWriteKeysHandler host = (sender, args) => written = true;
                control.QlmWriteKeys += host;
                control.Activate(null, EventArgs.Empty);
                Assert.True(written);
                Assert.False(System.IO.File.Exists(file) && System.IO.File.ReadAllText(file).Contains(key));
                control.QlmWriteKeys -= host;
                control.Activate(null, EventArgs.Empty);

                Assert.Contains(key, System.IO.File.ReadAllText(file));
                // offline: an activation key and this computer's key; the host is told the licence's status (it was
                // the activation key's: still to be activated)
                MelleVio.ELicenseStatus told = 0;
                control.QlmActivate += (sender, args) => told = args.status;
                Type(control, "QlmActivationTextBoxActivation", maker.CreateLicenseKeyEx4(DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentActivation, string.Empty, new[] { 0, 0, 0, 0 }));
                ((RadioButton)typeof(DorleNor.QlmActivationControl).GetField("QlmRadioButtonOffline", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control)).Checked = true;
                Type(control, "QlmActivationTextBoxComputerKey", key);
                control.Activate(null, EventArgs.Empty);
                Assert.Equal(MelleVio.ELicenseStatus.EKeyDemo, told);
                // then an expired computer key: refused, the licence's status (it was the activation key's: 516)
                Type(control, "QlmActivationTextBoxComputerKey", maker.CreateLicenseKeyEx4(DateTime.Today.AddDays(-1), -1, 1, MelleVio.ELicenseType.EvaluationComputerName, Environment.MachineName, new[] { 0, 0, 0, 0 }));
                control.Activate(null, EventArgs.Empty);
                Assert.Equal(MelleVio.ELicenseStatus.EKeyDemo | MelleVio.ELicenseStatus.EKeyExpired, told);
                Assert.StartsWith("Error activating the license", ((Control)typeof(DorleNor.QlmActivationControl).GetField("QlmLabelResult", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control)).Text);
                // online, a key still to be activated: the test's own licence server activates it, its computer key is stored
                string serverKey = maker.CreateLicenseKeyEx4(DateTime.Today.AddDays(60), -1, 1, MelleVio.ELicenseType.PermanentComputerName, Environment.MachineName, new[] { 0, 0, 0, 0 });
                var server = WizardTests.LicenceServerOfTheTest(path => "<ZenvoTor><result>Activated</result><pckey>" + serverKey + "</pckey></ZenvoTor>", null, out string url);
                control.baseProps.QlmWebServiceUrl = url;
                object utils = typeof(QlmLicenseLib.QlmLicense).GetProperty("WebServiceUtils", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control.baseProps.license);
                utils.GetType().GetProperty("EncryptArgs").SetValue(utils, false); // encrypted, they would need the hidden key
                ((RadioButton)typeof(DorleNor.QlmActivationControl).GetField("QlmRadioButtonOnline", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control)).Checked = true;
                control.Activate(null, EventArgs.Empty);
                server.Stop();
                Assert.Contains(serverKey, System.IO.File.ReadAllText(file));
                Assert.Equal(MelleVio.ELicenseStatus.EKeyDemo, told); // it was the expired key's
                // again, the server gone: the host reads the status the control tells (it read the licence's: 516)
                control.Activate(null, EventArgs.Empty);
                Assert.Equal(MelleVio.ELicenseStatus.EKeyExceededAllowedInstances, told);
                Assert.Equal(told, control.baseProps.QlmLicenseStatus);
                // the stored key checked again: the host reads that check's status
                control.ValidateLicenseKey(serverKey, true);
                Assert.Equal(MelleVio.ELicenseStatus.EKeyDemo, control.baseProps.QlmLicenseStatus);
                // offline again, an activation key that is no key with this computer's key: refused as not valid
                ((RadioButton)typeof(DorleNor.QlmActivationControl).GetField("QlmRadioButtonOffline", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control)).Checked = true;
                Type(control, "QlmActivationTextBoxActivation", "NOT-A-KEY");
                Type(control, "QlmActivationTextBoxComputerKey", key);
                control.Activate(null, EventArgs.Empty);
                Assert.Equal("The license key is not valid.", ((Control)typeof(DorleNor.QlmActivationControl).GetField("QlmLabelResult", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control)).Text);
                // a product name holding "$$": the keys go to the folder and file of that name (they went to "Control$CommonData48")
                control.baseProps.license.DeleteKeys();
                control.baseProps.license.ProductName = "Control$$CommonData48";
                control.baseProps.license.StoreKeysCommonDataFilename = "%ProductName%.txt";
                Type(control, "QlmActivationTextBoxActivation", maker.CreateLicenseKeyEx4(DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentActivation, string.Empty, new[] { 0, 0, 0, 0 }));
                control.Activate(null, EventArgs.Empty);
                Assert.Contains(key, System.IO.File.ReadAllText(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Control$$CommonData48", "Control$$CommonData48.txt")));
            }
            finally
            {
                control.baseProps.license.DeleteKeys();
            }
        }
    }

    // The web control's LoadData with no keys stored takes its evaluation key; a valid one (made for the control's product
    // by the library's own generator, checked here with no licence server) is written to the local key store, as the
    // activation control's LoadData writes it. The step after the key check was written as a second key check, so the
    // web control never stored it. A computer id the host gives it later is used when it is shown again.
    [Fact]
    public void WebControlStoresAValidEvaluationKeyAtLoad()
    {
        new EvmeVia.ObvaRa(5).GenerateKeyPair(out string privateKey, out string publicKey);
        var maker = new QlmLicenseLib.QlmLicense();
        maker.DefineProduct(62, "WebControlEvaluation", 1, 0, null, string.Empty);
        maker.PrivateKey = privateKey;
        maker.PublicKey = publicKey;
        string key = maker.CreateLicenseKeyEx4(DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.EvaluationComputerName, Environment.MachineName, new[] { 0, 0, 0, 0 });
        using (var control = new DorleNor.QlmWebBasicActivationControl())
        {
            control.QlmWebServiceUrl = Url;
            control.QlmVersion = string.Empty;
            control.QlmProductID = 62;
            control.QlmProductName = "WebControlEvaluation";
            control.QlmMajorVersion = 1;
            control.QlmMinorVersion = 0;
            control.QlmPublicKey = publicKey;
            // the file store: the default registry store writes nothing off Windows
            control.QlmStoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFile;
            control.QlmEvaluationLicenseKey = key;
            try
            {
                control.LoadData(null, EventArgs.Empty);

                string stored = string.Empty, computerKey = string.Empty;
                control.baseProps.license.ReadKeys(ref stored, ref computerKey);
                Assert.Equal(key, stored);
                // shown with another computer id, then given this computer's name and shown again: it reloads and checks
                // the key with it (the base's handler cleared the flag first, so the first check's result stayed)
                control.QlmLicenseType = DorleNor.QlmBaseControl.LicenseType.UserDefined;
                control.QlmComputerID = "OTHER";
                var window = new Form();
                window.Controls.Add(control);
                window.Show();
                control.QlmComputerID = Environment.MachineName;
                control.Visible = false;
                control.Visible = true;
                Assert.Equal("EKeyDemo", ((Control)typeof(DorleNor.QlmWebBasicActivationControl).GetField("_labelQlmLicenseStatus", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control)).Text);
                window.Dispose();
            }
            finally
            {
                control.baseProps.license.DeleteKeys();
            }
        }
    }

    // A host that favours the key stored at the machine level (QlmFavorMachineLevelLicenseKey, set as its designer sets
    // it, before the licence is made), with one key stored for the user and another for the machine (file store, keys for
    // a test product from the library's own generator): the activation control's LoadData reads the machine's key. The
    // licence made by InitializeLicense did not take the setting, so the user's key was read.
    [Fact]
    public void ActivationControlReadsTheMachineKeyWhenTheHostFavoursIt()
    {
        new EvmeVia.ObvaRa(5).GenerateKeyPair(out string privateKey, out string publicKey);
        var maker = new QlmLicenseLib.QlmLicense();
        maker.DefineProduct(63, "ControlMachineKey", 1, 0, null, string.Empty);
        maker.PrivateKey = privateKey;
        maker.PublicKey = publicKey;
        string machineKey = maker.CreateLicenseKeyEx4(DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentComputerName, Environment.MachineName, new[] { 0, 0, 0, 0 });
        string userKey = maker.CreateLicenseKeyEx4(DateTime.Today.AddDays(60), -1, 1, MelleVio.ELicenseType.PermanentComputerName, Environment.MachineName, new[] { 0, 0, 0, 0 });
        using (var control = new DorleNor.QlmActivationControl())
        {
            control.baseProps.QlmWebServiceUrl = Url;
            control.QlmProductID = 63;
            control.QlmMajorVersion = 1;
            control.QlmMinorVersion = 0;
            control.QlmPublicKey = publicKey;
            control.QlmVersion = string.Empty;
            control.QlmGUID = "ControlMachineKeyTest";
            control.QlmStoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFile;
            control.QlmStoreKeysOptions = QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerUserAndMachine;
            control.QlmFavorMachineLevelLicenseKey = true;
            control.baseProps.InitializeLicense();
            QlmLicenseLib.QlmLicense license = control.baseProps.license;
            try
            {
                license.StoreKeysOptions = QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerMachine;
                license.StoreKeys(machineKey, string.Empty);
                license.StoreKeysOptions = QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerUser;
                license.StoreKeys(userKey, string.Empty);
                license.StoreKeysOptions = QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerUserAndMachine;

                control.LoadData(null, EventArgs.Empty);

                Assert.Equal(machineKey, control.QlmActivationKey);
            }
            finally
            {
                license.DeleteKeys();
            }
        }
    }
}
