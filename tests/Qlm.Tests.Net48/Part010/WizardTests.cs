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
    // stays on the page, not released. The host's licence settings, set before EndInit, reach the licence made there
    // (their setters reach only a licence that exists; the licence kept the library's defaults).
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
            object[] host = { "Reg", true, false, true, true, 60, false, false, 5000, 7, QlmLicenseLib.EOfflinePeriodExceededAction.ExitApp, "2.1.3", "http://127.0.0.1:9/r.xml", "F", "P", 48, "db", true, "lf.xml", true, "pp.xml" };
            wizard.QlmOverrideKeyStoreRegistry = "Reg"; wizard.QlmFavorMachineLevelLicenseKey = true; wizard.QlmEnableMultiByte = false;
            wizard.QlmLimitTerminalServerInstances = true; wizard.QlmValidateLicenseOnServer = true; wizard.QlmMaxServerSideValidationFrequency = 60;
            wizard.QlmEnableSoapExtension = false; wizard.QlmEnableClientLanguageDetection = false; wizard.QlmTimeout = 5000; wizard.QlmMaxDaysOffline = 7;
            wizard.QlmOfflinePeriodExceededAction = QlmLicenseLib.EOfflinePeriodExceededAction.ExitApp; wizard.QlmApplicationVersion = "2.1.3";
            wizard.QlmRedirectorUrl = "http://127.0.0.1:9/r.xml"; wizard.QlmLicenseBindingPerFeature = "F"; wizard.QlmFloatingDbPassword = "P";
            wizard.QlmFloatingLicenseMaxOfflineDuration = 48; wizard.QlmFloatingLicenseDbPath = "db";
            wizard.QlmDownloadLicenseFile = true; wizard.QlmLicenseFilePath = "lf.xml"; wizard.QlmDownloadProductProperties = true; wizard.QlmProductPropertiesPath = "pp.xml";
            ((ISupportInitialize)wizard).EndInit();
            var l = wizard.license;
            Assert.Equal(host, new object[] { l.OverrideKeyStoreRegistry, l.FavorMachineLevelLicenseKey, l.EnableMultiByte, l.LimitTerminalServerInstances,
                l.ValidateOnServer, l.MaxServerSideValidationFrequency, l.EnableSoapExtension, l.EnableClientLanguageDetection, l.Timeout, l.MaxDaysOffline,
                l.OfflinePeriodExceededAction, l.ApplicationVersion, l.QlmRedirectorUrl, l.QlmLicenseBindingPerFeature, l.QlmFloatingDbPassword,
                l.QlmFloatingLicenseMaxOfflineDuration, l.QlmFloatingLicenseDbPath,
                l.DownloadLicenseFileAfterActivation, l.LicenseFilePath, l.DownloadProductPropertiesAfterActivation, l.ProductPropertiesFilePath });
            Assert.True(l.DisasterRecoveryEnabled);
            window.Controls.Add(wizard);
            window.Show();
            var page = (QlmWizardPage)Field(wizard, "deactivationPage");
            page.ShowPage();
            Assert.NotNull(((PictureBox)Field(page, "thumbnail")).Image); // the status picture, tinted as the page's other icons (it was cleared)

            ((Button)Field(page, "nextButton")).PerformClick();

            Assert.True(System.Guid.TryParse(((Control)Field(page, "detailLabel")).Text, out _));
            Assert.Same(page, Field(wizard, "currentPage"));
        }
    }
    // A test product's key maker: the library's own generator, as the licence server makes keys for a customer's product.
    static QlmLicenseLib.QlmLicense KeyMaker(int productID, string name, out string publicKey, bool generic = false)
    {
        new EvmeVia.ObvaRa(5).GenerateKeyPair(out string privateKey, out publicKey);
        var maker = new QlmLicenseLib.QlmLicense { AllowGenericKeys = generic };
        maker.DefineProduct(productID, name, 1, 0, null, string.Empty);
        maker.PrivateKey = privateKey;
        maker.PublicKey = publicKey;
        return maker;
    }

    // The wizard for that product, set as a host's designer sets it (host: the test's own settings, before EndInit), on
    // its offline page with no licence server (port 9 of this machine, closed): the keys typed there, Activate pressed;
    // check reads the outcome; the stored keys are deleted after.
    static void ActivateOffline(int productID, string name, string publicKey, string activationKey, string computerKey,
        System.Action<QlmWizardControl> host, System.Action<QlmWizardControl, QlmWizardPage> check)
    {
        using (var wizard = new QlmWizardControl())
        using (var window = new Form { ClientSize = wizard.Size })
        {
            ((ISupportInitialize)wizard).BeginInit();
            wizard.QlmWebServiceUrl = "http://127.0.0.1:9/api/v1/QlmApi";
            wizard.QlmProductID = productID;
            wizard.QlmProductName = name;
            wizard.QlmMajorVersion = 1;
            wizard.QlmMinorVersion = 0;
            wizard.QlmPublicKey = publicKey;
            // the file store, under this test's own name: the default registry store writes nothing off Windows
            wizard.QlmStoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFile;
            wizard.QlmGUID = name + "Test";
            host(wizard);
            ((ISupportInitialize)wizard).EndInit();
            window.Controls.Add(wizard);
            window.Show();
            var page = (QlmWizardPage)Field(wizard, "offlineActivationPage");
            page.ShowPage();
            try
            {
                if (activationKey != null)
                    ((Control)Field(page, "KeyTextBox")).Text = activationKey;
                ((Control)Field(page, "SecondaryTextBox")).Text = computerKey;
                ((Button)Field(page, "PrimaryButton")).PerformClick();
                check(wizard, page);
            }
            finally
            {
                wizard.license.DeleteKeys();
            }
        }
    }

    static string StoredComputerKey(QlmWizardControl wizard, out string storedActivationKey)
    {
        string storedComputerKey = string.Empty;
        storedActivationKey = string.Empty;
        wizard.license.ReadKeys(ref storedActivationKey, ref storedComputerKey);
        return storedComputerKey;
    }

    // Offline activation: the activation key and its computer key for this computer's name, made for a test product,
    // typed on the offline page; its Activate button validates them with no licence server and stores them in the file
    // key store (an activation key still to be activated was taken for one already activated here, and refused), and
    // the wizard then tells its host that the licence is valid (QlmIsLicenseValid, which said no to every licence type
    // but a generic one). The host's QlmExpiryDateRoundHoursUp off: 30 days left, the part day not rounded up (the
    // licence made at EndInit did not take the setting: 31).
    [Fact]
    public void Job1_OfflineActivationStoresTheTypedKeys()
    {
        var maker = KeyMaker(43, "WizardOffline", out string publicKey);
        int[] features = { 0, 0, 0, 0 };
        string activationKey = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentActivation, string.Empty, features);
        string computerKey = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentComputerName, System.Environment.MachineName, features);
        ActivateOffline(43, "WizardOffline", publicKey, activationKey, computerKey,
            wizard => { wizard.QlmLicenseBinding = QlmLicenseLib.ELicenseBinding.ComputerName; wizard.QlmExpiryDateRoundHoursUp = false; wizard.QlmMessageExpired = "Expired."; wizard.QlmTrialKeyDuration = 0; wizard.QlmMaxDaysOfflineDuringTrial = 0; },
            (wizard, page) =>
            {
                Assert.Equal(computerKey, StoredComputerKey(wizard, out string storedActivationKey));
                Assert.Equal(activationKey, storedActivationKey);
                Assert.True(wizard.QlmIsLicenseValid, wizard.QlmLicenseStatus.ToString());
                Assert.Equal(30, wizard.license.DaysLeft);
                // the activation key typed as its own computer key (still to be activated): refused, as the controls refuse
                // it; the computer key stored stays (the activation key was stored in its place, and the pages showed success)
                ((Control)Field(page, "SecondaryTextBox")).Text = activationKey;
                ((Button)Field(page, "PrimaryButton")).PerformClick();
                Assert.Equal(computerKey, StoredComputerKey(wizard, out _));
                // a key that expired yesterday typed next: the welcome page shows the host's QlmMessageExpired (it showed
                // the computer key)
                string expired = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(-1), -1, 1, MelleVio.ELicenseType.EvaluationComputerName, System.Environment.MachineName, features);
                ((Control)Field(page, "KeyTextBox")).Text = expired;
                ((Button)Field(page, "PrimaryButton")).PerformClick();
                Assert.Equal("Expired.", ((Control)Field(Field(wizard, "welcomePage"), "welcomeLabel")).Text);
                // then one expiring in 10 days, no trial duration set: the days come from its dates (they did only for an
                // expiry at the "no date" epoch: 0 days)
                ((Control)Field(page, "KeyTextBox")).Text = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(10), -1, 1, MelleVio.ELicenseType.EvaluationComputerName, System.Environment.MachineName, features);
                ((Button)Field(page, "PrimaryButton")).PerformClick();
                Assert.Equal("Trial: 10 days remaining", ((Control)Field(Field(wizard, "welcomePage"), "welcomeLabel")).Text);
                // the activation key box emptied (the host asks for the key): nothing is activated, the error image shows
                ((Control)Field(page, "KeyTextBox")).Text = string.Empty;
                ((Button)Field(page, "PrimaryButton")).PerformClick();
                Assert.Equal(wizard.QlmResultErrorImage48, ((PictureBox)Field(page, "InfoIcon")).Image);
                // bound to the host's own computer ID, which a host sets in code (after EndInit): the page shows the ID a
                // computer key is asked for (it kept the computer's name)
                wizard.QlmLicenseBinding = QlmLicenseLib.ELicenseBinding.UserDefined;
                wizard.QlmComputerID = "HOST-ID-43";
                Assert.Equal("HOST-ID-43", ((Control)Field(page, "ResultTextBox")).Text);
                // bound back to the computer's name through QlmLicenseType, the binding's alias hidden from the designer
                // (set in code): the page shows the name again (it kept the host's ID)
                wizard.QlmLicenseType = QlmLicenseLib.ELicenseBinding.ComputerName;
                Assert.Equal(System.Environment.MachineName, ((Control)Field(page, "ResultTextBox")).Text);
                // a trial's keys: the engine's days-offline check takes the host's QlmMaxDaysOfflineDuringTrial, 0 (none
                // offline), then -1 set in code (no limit); the licence kept -1, then 0
                string trial = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(10), -1, 1, MelleVio.ELicenseType.EvaluationComputerName, System.Environment.MachineName, features);
                string message = string.Empty;
                Assert.True(wizard.license.ExceededOfflineDurationEx(trial, trial, ref message));
                wizard.QlmMaxDaysOfflineDuringTrial = -1;
                Assert.False(wizard.license.ExceededOfflineDurationEx(trial, trial, ref message));
                // the trial's key scanned into the key box: taken at once, as the Activate button takes it (the box's check
                // left out the computer ID: all keys bound to it but an undated permanent by name read invalid, not taken)
                ((Control)Field(page, "KeyTextBox")).Text = trial;
                StoredComputerKey(wizard, out string scanned);
                Assert.Equal(trial, scanned);
            });
    }

    // The wizard's QlmAllowGenericKeys, set as a host's designer sets it (before the licence is made): a permanent
    // generic key for the wizard's product, typed on the offline page as its computer key, validates with no licence
    // server and is stored. The licence made at EndInit did not take the setting, so the key was refused as invalid.
    // The activation's log (trace) joins its parts as they stand (hidden texts: their numbers); the written joiner put a
    // line break between them, as into the Buy Now URL before its request id (012's copy: string.Concat).
    [Fact]
    public void Job1_OfflineActivationTakesAGenericKeyWhenTheHostAllowsThem()
    {
        string key = KeyMaker(44, "WizardGeneric", out string publicKey, generic: true)
            .CreateLicenseKeyEx4(System.DateTime.MinValue, -1, 1, MelleVio.ELicenseType.PermanentGeneric, string.Empty, new[] { 0, 0, 0, 0 });
        var log = new System.IO.StringWriter();
        var listener = new System.Diagnostics.TextWriterTraceListener(log);
        System.Diagnostics.Trace.Listeners.Add(listener);
        try
        {
            ActivateOffline(44, "WizardGeneric", publicKey, key, key, wizard => wizard.QlmAllowGenericKeys = true,
                (wizard, page) => Assert.Equal(key, StoredComputerKey(wizard, out _)));
        }
        finally { System.Diagnostics.Trace.Listeners.Remove(listener); }
        Assert.Contains("125352125290125768", log.ToString());
    }

    // Offline activation with no activation key (the wizard set not to ask for one, QlmShowOfflineActivationKey off): a
    // computer key for this computer's name is stored, and the page's finish button then goes on (Next) instead of
    // Cancel. The page read canClose, a flag that the activation never set (012's wizard sets canClose where 010's sets
    // canGoBack), so it stayed at Cancel.
    [Fact]
    public void Job1_OfflineActivationWithOnlyAComputerKeyLetsTheWizardGoOn()
    {
        var maker = KeyMaker(45, "WizardComputerKey", out string publicKey);
        string computerKey = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentComputerName, System.Environment.MachineName, new[] { 0, 0, 0, 0 });
        MelleVio.ELicenseStatus told = 0;
        // first one expired yesterday: refused, the host is told the licence's status (it was 1, no status)
        ActivateOffline(45, "WizardComputerKey", publicKey, null, maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(-1), -1, 1, MelleVio.ELicenseType.EvaluationComputerName, System.Environment.MachineName, new[] { 0, 0, 0, 0 }),
            wizard =>
            {
                wizard.QlmLicenseBinding = QlmLicenseLib.ELicenseBinding.ComputerName;
                wizard.QlmShowOfflineActivationKey = false;
                wizard.QlmActivate += (sender, args) => told = args.status;
            },
            (wizard, page) =>
            {
                Assert.Equal(MelleVio.ELicenseStatus.EKeyDemo | MelleVio.ELicenseStatus.EKeyExpired, told);
                Assert.False(wizard.QlmIsLicenseValid); // and no valid licence for it
                // the 48 px error image on the result icon (InfoIcon), the 24 px one on the key's icon (StatusIcon); both went to one
                // icon, and the page's two icons were taken the other way round
                Assert.Equal(new[] { wizard.QlmResultErrorImage48, wizard.QlmResultErrorImage24 }, new[] { ((PictureBox)Field(page, "InfoIcon")).Image, ((PictureBox)Field(page, "StatusIcon")).Image });
                ((Control)Field(page, "SecondaryTextBox")).Text = computerKey;
                ((Button)Field(page, "PrimaryButton")).PerformClick();
                Assert.Equal(computerKey, StoredComputerKey(wizard, out _));
                Assert.Equal(computerKey, ((Control)Field(Field(wizard, "deactivationPage"), "searchBox")).Text); // the key a release takes
                page.SetFinishButton();
                Assert.Equal(QlmWizardPage.EFinishButtonAction.Next, page.FinishButtonAction);
            });
    }

    // A host that keeps the keys in a common data folder of its own (QlmStoreKeysLocation EFileCommonData and
    // QlmStoreKeysCommonDataFolder, set before EndInit): the keys of an offline activation are stored there. The licence
    // made at EndInit did not take the folder, so they went to a folder named after the product.
    [Fact]
    public void Job1_OfflineActivationStoresTheKeysInTheHostsCommonDataFolder()
    {
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "WizardCommonData46");
        var maker = KeyMaker(46, "WizardCommonData", out string publicKey);
        int[] features = { 0, 0, 0, 0 };
        string activationKey = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentActivation, string.Empty, features);
        string computerKey = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentComputerName, System.Environment.MachineName, features);
        ActivateOffline(46, "WizardCommonData", publicKey, activationKey, computerKey,
            wizard =>
            {
                wizard.QlmLicenseBinding = QlmLicenseLib.ELicenseBinding.ComputerName;
                wizard.QlmStoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;
                wizard.QlmStoreKeysCommonDataFolder = folder;
                wizard.QlmEncryptLicenseKeysInStore = false; // encrypted, they would need the hidden key
            },
            (wizard, page) => Assert.Contains(computerKey, System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "license.txt"))));
        // The folder and file named by the wizard's GUID token in capitals, under Turkish rules (I is no capital of i
        // there), are the product's (the token was left as it stood, so every product so set shared one folder and file)
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
        try
        {
            ActivateOffline(46, "WizardCommonData", publicKey, activationKey, computerKey,
                wizard =>
                {
                    wizard.QlmLicenseBinding = QlmLicenseLib.ELicenseBinding.ComputerName;
                    wizard.QlmStoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;
                    wizard.QlmStoreKeysCommonDataFolder = System.IO.Path.Combine(folder, "%GUID%");
                    wizard.QlmStoreKeysCommonDataFilename = "%GUID%.txt";
                    wizard.QlmEncryptLicenseKeysInStore = false;
                },
                (wizard, page) => Assert.Contains(computerKey, System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "WizardCommonDataTest", "WizardCommonDataTest.txt"))));
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        // A folder the store cannot make (a file stands in its path): the host's log names it with the reason (it had none)
        string log = System.IO.Path.Combine(folder, "store.log"), blocked = System.IO.Path.Combine(folder, "file");
        System.IO.File.Delete(log);
        System.IO.File.WriteAllText(blocked, string.Empty);
        QlmLicenseLib.QlmLicense.QlmLogFile = log;
        ActivateOffline(46, "WizardCommonData", publicKey, activationKey, computerKey, wizard =>
            {
                wizard.QlmLicenseBinding = QlmLicenseLib.ELicenseBinding.ComputerName;
                wizard.QlmStoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;
                wizard.QlmStoreKeysCommonDataFolder = blocked + "/sub";
                wizard.QlmEncryptLicenseKeysInStore = false;
            }, (wizard, page) => { });
        QlmLicenseLib.QlmLicense.QlmLogFile = string.Empty;
        new VelsaTo.QlmLogEvent().Dispose();
        Assert.Matches(@"Failed to create folder: .*file/sub\. \S", System.IO.File.ReadAllText(log));
    }

    // Release of the stored keys (as an offline activation stores them) through the deactivation page's Deactivate
    // button, with the licence server out of reach (port 9): the wizard's question and the web page's verification form
    // are closed, and the release is taken as done. The wizard deletes the activation key when deactivating by default
    // (QlmDeleteActivationKeyWhenDeactivating), so no key is left in the store (the release deleted the computer key only).
    [Fact]
    public void Job1_ReleaseDeletesTheActivationKeyWhenTheHostAsks()
    {
        var maker = KeyMaker(47, "WizardRelease", out string publicKey);
        int[] features = { 0, 0, 0, 0 };
        string activationKey = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentActivation, string.Empty, features);
        string computerKey = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentComputerName, System.Environment.MachineName, features);
        using (var wizard = new CloudKeyHost())
        {
            ((ISupportInitialize)wizard).BeginInit();
            wizard.QlmWebServiceUrl = "http://127.0.0.1:9/api/v1/QlmApi";
            wizard.QlmProductID = 47;
            wizard.QlmMajorVersion = 1;
            wizard.QlmMinorVersion = 0;
            wizard.QlmPublicKey = publicKey;
            wizard.QlmLicenseBinding = QlmLicenseLib.ELicenseBinding.ComputerName;
            wizard.QlmStoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFile;
            wizard.QlmGUID = "WizardReleaseTest";
            ((ISupportInitialize)wizard).EndInit();
            wizard.license.StoreKeys(activationKey, computerKey);
            // the host hands the wizard its key: the pair stays stored (the offline page's box stored the key alone over it)
            wizard.QlmActivationKey = activationKey;
            Assert.Equal(computerKey, StoredComputerKey(wizard, out _));
            // a host loading the pair: the deactivation page shows the activation key (it showed the computer key, which a
            // release from the page, keys in the registry, refused without asking the server)
            wizard.Load(activationKey, computerKey);
            Assert.Equal(activationKey.Replace("-", ""), ((Control)Field(Field(wizard, "deactivationPage"), "searchBox")).Text.Replace("-", ""));
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in System.Linq.Enumerable.ToList(System.Linq.Enumerable.OfType<Form>(Application.OpenForms)))
                    f.Close();
            };
            timer.Start();
            try
            {
                ((Button)Field(Field(wizard, "deactivationPage"), "nextButton")).PerformClick();
                Assert.EndsWith("The licence was deactivated.", ((Control)Field(Field(wizard, "deactivationPage"), "detailLabel")).Text);
                Assert.Equal(string.Empty, StoredComputerKey(wizard, out string storedActivationKey));
                Assert.Equal(string.Empty, storedActivationKey);
                // The code made for the web page on a Thai user's computer (th-TH) passes the vendor's check in another
                // culture (its day was written in the Buddhist year, 2569 for 2026, so it was refused)
                var culture = System.Globalization.CultureInfo.CurrentCulture;
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
                string code = wizard.license.CreateDeactivationCode(activationKey, "PC-TH", QlmLicenseLib.ELicenseBinding.None);
                System.Globalization.CultureInfo.CurrentCulture = culture;
                Assert.True(QlmLicenseLib.QlmMisc.VerifyDeactivationCode(activationKey, "PC-TH", wizard.license.CommunicationEncryptionKey, code));
            }
            finally
            {
                timer.Stop();
                wizard.license.DeleteKeys();
            }
        }
    }

    // A licence server of the test's own on this machine (http://127.0.0.1:<free port>/api/v1/QlmApi): it records the
    // path of each request (in asked, when given) and body (in bodies) and answers it with reply(path).
    internal static System.Net.HttpListener LicenceServerOfTheTest(System.Func<string, string> reply, System.Collections.Concurrent.ConcurrentQueue<string> asked, out string url,
        System.Collections.Concurrent.ConcurrentQueue<string> bodies = null)
    {
        int port = Qlm.Tests.Server.OnThisMachine.FreePort();
        var server = new System.Net.HttpListener();
        server.Prefixes.Add("http://*:" + port + "/"); // any host name: it also answers as a proxy
        server.Start();
        System.Threading.Tasks.Task.Run(() =>
        {
            while (server.IsListening)
            {
                System.Net.HttpListenerContext context = server.GetContext();
                asked?.Enqueue(context.Request.Url.AbsolutePath);
                bodies?.Enqueue(context.Request.Url.Query + new System.IO.StreamReader(context.Request.InputStream).ReadToEnd()); // the query, then the body
                byte[] answer = System.Text.Encoding.UTF8.GetBytes(reply(context.Request.Url.AbsolutePath));
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        });
        url = "http://127.0.0.1:" + port + "/api/v1/QlmApi";
        return server;
    }

    // The registration page's trial request (its public RequestTrialLicense, which a host calls once the user is
    // registered), online, with an activation key stored and not yet activated (no computer key): the request goes to
    // the licence server (here a listener of this test on this machine), through the licence's proxy (the same listener;
    // the page's written helper sent it direct, past the proxy). The page read the stored keys into each
    // other's place (ReadKeys takes the activation key first), took the activation key for a computer key, and sent nothing.
    // Activated, the keys stay stored with the page's e-mail (the wizard stored them again without it), and the host's
    // QlmActivate carries them (it was raised before they were kept: empty).
    [Fact]
    public void Job1_TrialRequestGoesToTheServerWhileNoComputerKeyIsStored()
    {
        var maker = KeyMaker(61, "WizardTrialRequest", out string publicKey);
        string activationKey = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentActivation, string.Empty, new[] { 0, 0, 0, 0 });
        string computerKey = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentComputerName, System.Environment.MachineName, new[] { 0, 0, 0, 0 });
        var asked = new System.Collections.Concurrent.ConcurrentQueue<string>();
        var bodies = new System.Collections.Concurrent.ConcurrentQueue<string>();
        string refusal = "<ZenvoTor><error>No trial here for Zoë Łukasz (日本).</error></ZenvoTor>";
        // part 002's AddUserEx3 takes a POST (a GET gets 405, no reply); its ping's reply, named by hidden values, is answered plainly
        var server = LicenceServerOfTheTest(path => path.EndsWith("/AddUserEx3") ? string.Empty
            : path.EndsWith("/AddUserEx5") || path.EndsWith("/Ping") ? "<ZenvoTor><result>Res_CustomerAdded</result></ZenvoTor>"
            : refusal ?? "<ZenvoTor><result>Activated</result><avkey>" + activationKey + "</avkey><pckey>" + computerKey + "</pckey></ZenvoTor>", asked, out string url, bodies);
        using (var wizard = new QlmWizardControl())
        {
            ((ISupportInitialize)wizard).BeginInit();
            wizard.QlmWebServiceUrl = url.Replace("127.0.0.1", "licence.server.test"); // a name only the proxy (the test's server) reaches
            wizard.QlmProductID = 61;
            wizard.QlmMajorVersion = 1;
            wizard.QlmMinorVersion = 0;
            wizard.QlmPublicKey = publicKey;
            wizard.QlmStoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFile;
            wizard.QlmGUID = "WizardTrialRequestTest";
            wizard.QlmUserData = "data-1";
            ((ISupportInitialize)wizard).EndInit();
            wizard.license.StoreKeys(activationKey, string.Empty);
            wizard.license.UseProxyServer = wizard.license.UseProxyHost = true; // as the proxy settings leave it
            wizard.license.ProxyHost = "127.0.0.1";
            wizard.license.ProxyPort = new System.Uri(url).Port;
            object utils = typeof(QlmLicenseLib.QlmLicense).GetProperty("WebServiceUtils", Any).GetValue(wizard.license);
            utils.GetType().GetProperty("EncryptArgs").SetValue(utils, false); // encrypted, they would need the hidden key
            wizard.ConnectionStatus = QlmWizardControl.EConnectionStatus.Online; // as the server's ping leaves it
            ((Control)Field(Field(wizard, "registerUserPage"), "passwordBox")).Text = "jane@example.test"; // its e-mail box
            string told = null;
            wizard.QlmActivate += (sender, args) => told = args.computerKey;
            try
            {
                // registered first (RegisterCustomer: the Check button's, past its e-mail pattern, a hidden value) through the
                // library's AddUserEx3 (a POST of AddUserEx5); the page sent a GET of AddUserEx3 and was refused
                var registration = new object[1];
                Assert.True((bool)typeof(wizardPageRegisterUser).GetMethod("RegisterCustomer", Any).Invoke(Field(wizard, "registerUserPage"), registration));
                Assert.Equal("Res_CustomerAdded", registration[0]);
                string result = null;
                // refused first: the page tells the server's reason, read as the server's UTF-8 (mono's WebClient read it
                // in the locale's encoding: "Zo?? ??ukasz (??????)" under LANG=C)
                ((wizardPageRegisterUser)Field(wizard, "registerUserPage")).RequestTrialLicense(ref result);
                Assert.Contains("No trial here for Zoë Łukasz (日本).", result);
                refusal = null;
                ((wizardPageRegisterUser)Field(wizard, "registerUserPage")).RequestTrialLicense(ref result);
                Assert.Contains("/api/v1/QlmApi/ActivateKey", asked);
                Assert.Contains(bodies, query => query.Contains("jane%40example.test") && query.Contains("userData1=data-1")); // the page's user data go with it
                Assert.Equal(computerKey, told); // the host was told before the keys were kept: none
                string email = string.Empty;
                wizard.license.ReadKeysEx(ref activationKey, ref computerKey, ref email);
                Assert.Equal("jane@example.test", email);
                // activated once, another trial is asked for only when the host allows multiple trial key requests
                while (asked.TryDequeue(out _)) { }
                wizard.QlmAllowMultipleTrialKeyRequests = true;
                ((wizardPageRegisterUser)Field(wizard, "registerUserPage")).RequestTrialLicense(ref result);
                Assert.Contains("/api/v1/QlmApi/ActivateKey", asked);
            }
            finally
            {
                wizard.license.DeleteKeys();
                server.Stop();
            }
        }
    }

    // The Buy Now button with the store page shown in the wizard and the licence fetched back (QlmBuyNowInApp,
    // QlmBuyNowInAppRetrieveActivationKey): after the page is closed the wizard asks the licence server (the test's own)
    // for the licence bought under the id it gave the page. The button ran a written helper that only opened the address
    // through the shell, and nothing was asked.
    [Fact]
    public void Job1_BuyNowInTheWizardAsksTheServerForTheLicenceBought()
    {
        var asked = new System.Collections.Concurrent.ConcurrentQueue<string>();
        var server = LicenceServerOfTheTest(path => string.Empty, asked, out string url);
        using (var wizard = WizardOnTheTestsServer(64, "WizardBuyNow", string.Empty, url))
        using (var closer = new Timer { Interval = 200 })
        {
            wizard.QlmBuyNowUrl = url.Replace("/api/v1/QlmApi", "/buy");
            wizard.QlmBuyNowInApp = true;
            wizard.QlmBuyNowInAppRetrieveActivationKey = true;
            closer.Tick += (o, e) => { foreach (Form f in Application.OpenForms) if (f is QlmBrowserFrm) { f.Close(); break; } };
            closer.Start();
            try
            {
                typeof(Control).GetMethod("OnClick", Any).Invoke(Field(wizard, "SecondaryButton"), new object[] { System.EventArgs.Empty });
                Assert.Contains(asked, path => path.EndsWith("/GetActivationKeyFromUserData"));
            }
            finally
            {
                server.Stop();
            }
        }
    }

    // The wizard for a test product, set as a host's designer sets it, on the test's own licence server (url): the file
    // key store under its own name, bound to this computer's name, the arguments sent plain (the library encrypts them
    // with a hidden key that does not decrypt here).
    static QlmWizardControl WizardOnTheTestsServer(int productID, string name, string publicKey, string url,
        QlmLicenseLib.ELicenseBinding binding = QlmLicenseLib.ELicenseBinding.ComputerName)
    {
        var wizard = new QlmWizardControl();
        ((ISupportInitialize)wizard).BeginInit();
        wizard.QlmWebServiceUrl = url;
        wizard.QlmProductID = productID;
        wizard.QlmMajorVersion = 1;
        wizard.QlmMinorVersion = 0;
        wizard.QlmPublicKey = publicKey;
        wizard.QlmLicenseBinding = binding;
        wizard.QlmStoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFile;
        wizard.QlmGUID = name + "Test";
        ((ISupportInitialize)wizard).EndInit();
        object utils = typeof(QlmLicenseLib.QlmLicense).GetProperty("WebServiceUtils", Any).GetValue(wizard.license);
        utils.GetType().GetProperty("EncryptArgs").SetValue(utils, false);
        return wizard;
    }

    // Online activation of an activation key made for a test product: the licence server (the test's own) knows the key
    // and answers its activation with a computer key that is no licence here (an evaluation key for this computer that
    // expired three days ago, from the library's generator). The wizard shows the failure and keeps the pair stored
    // before; it stored the server's computer key unchecked and reported the activation as done, and the offline page's
    // key box, given the server's key, stored that key alone over the pair.
    // Bound to the system's identifier, the activation sends it: it sent the host's computer ID (none set), not the
    // identifier the wizard checks keys with, and part 002's server refuses a blank one ("PCID cannot be blank.").
    [Fact]
    public void Job1_OnlineActivationStoresNoComputerKeyThatIsNotALicenceHere()
    {
        var maker = KeyMaker(62, "WizardOnlineExpired", out string publicKey);
        int[] features = { 0, 0, 0, 0 };
        string activationKey = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentActivation, string.Empty, features);
        string computerKey = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(-3), -1, 1, MelleVio.ELicenseType.EvaluationComputerName, System.Environment.MachineName, features);
        var bodies = new System.Collections.Concurrent.ConcurrentQueue<string>();
        var server = LicenceServerOfTheTest(path =>
            path.EndsWith("/GetLicenseKeyInformationEx") ? "<QlmResponse><NewDataSet><Table><ActivationKey>" + activationKey + "</ActivationKey></Table></NewDataSet></QlmResponse>"
            : path.EndsWith("/ActivateKeyForUserEx5") ? "<ZenvoTor><result>Activated</result><avkey>" + activationKey + "</avkey><pckey>" + computerKey + "</pckey></ZenvoTor>"
            : string.Empty, null, out string url, bodies);
        using (var wizard = WizardOnTheTestsServer(62, "WizardOnlineExpired", publicKey, url))
        using (var window = new Form { ClientSize = wizard.Size })
        {
            var page = (QlmWizardPage)Field(wizard, "onlineActivationPage");
            window.Controls.Add(wizard);
            window.Show();
            page.ShowPage();
            var timer = new Timer { Interval = 200 }; // closes the wizard's message box about a key not valid here
            timer.Tick += (s, e) =>
            {
                foreach (Form f in System.Linq.Enumerable.ToList(System.Linq.Enumerable.OfType<Form>(Application.OpenForms)))
                    if (f != window)
                        f.Close();
            };
            timer.Start();
            try
            {
                string stored = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentComputerName, System.Environment.MachineName, features);
                wizard.license.StoreKeys(activationKey, stored);
                ((Control)Field(page, "emailTextBox")).Text = activationKey;
                ((Button)Field(page, "actionButton")).PerformClick();

                Assert.Same(wizard.QlmResultErrorImage48, ((PictureBox)Field(page, "infoIcon")).Image);
                Assert.Equal(stored, StoredComputerKey(wizard, out string storedActivationKey));
                Assert.Equal(activationKey, storedActivationKey);

                string id = new QlmLicenseLib.QlmHardware().GetUniqueSystemIdentifier1();
                using (var bound = WizardOnTheTestsServer(62, "WizardOnlineExpired", publicKey, url, QlmLicenseLib.ELicenseBinding.QlmUniqueSystemIdentifier1))
                {
                    window.Controls.Add(bound);
                    page = (QlmWizardPage)Field(bound, "onlineActivationPage");
                    page.ShowPage();
                    ((Control)Field(page, "emailTextBox")).Text = activationKey;
                    while (bodies.TryDequeue(out _)) { }
                    ((Button)Field(page, "actionButton")).PerformClick();
                    Assert.Contains(bodies, body => body.Contains("\"pcid\":\"" + id + "\""));
                }
            }
            finally
            {
                timer.Stop();
                wizard.license.DeleteKeys();
                server.Stop();
            }
        }
    }

    // Online activation of an activation key made for a test product, on the test's own licence server, which counts the
    // activations asked: refused first, the key is asked once and nothing is stored; accepted next (a computer key for
    // this computer's name), it is asked once more and the pair is stored. The first step activated on the server where
    // it checks the key here, so a refused key was asked twice; and the second step's success stored nothing. The
    // success's text kept the refusal's colour. A key with no end date activated over it hides the trial's days. The
    // e-mail stored with the keys is the one typed on the registration page (it took the page's name box). The host's
    // enforced product properties go with the activation (they were dropped).
    [Fact]
    public void Job1_OnlineActivationAsksTheServerOnceAndStoresTheKeysOnlyWhenValid()
    {
        var maker = KeyMaker(64, "WizardOnlineOnce", out string publicKey);
        int[] features = { 0, 0, 0, 0 };
        string activationKey = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentActivation, string.Empty, features);
        string computerKey = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentComputerName, System.Environment.MachineName, features);
        var asked = new System.Collections.Concurrent.ConcurrentQueue<string>();
        var bodies = new System.Collections.Concurrent.ConcurrentQueue<string>();
        string activation = "<ZenvoTor><error>The license was revoked.</error></ZenvoTor>";
        var server = LicenceServerOfTheTest(path =>
            path.EndsWith("/GetLicenseKeyInformationEx") ? "<QlmResponse><NewDataSet><Table><ActivationKey>" + activationKey + "</ActivationKey></Table></NewDataSet></QlmResponse>"
            : path.Contains("/Activate") ? activation : string.Empty, asked, out string url, bodies);
        using (var wizard = WizardOnTheTestsServer(64, "WizardOnlineOnce", publicKey, url))
        using (var window = new Form { ClientSize = wizard.Size })
        {
            var page = (QlmWizardPage)Field(wizard, "onlineActivationPage");
            window.Controls.Add(wizard);
            window.Show();
            wizard.QlmUserRegistrationPageVisibility = QlmWizardControl.EUserRegistrationPageVisibility.Always;
            wizard.QlmEnforcedProductProperties = "Seats";
            wizard.QlmMessageTrial = "Trial.";
            ((Control)Field(Field(wizard, "registerUserPage"), "emailBox")).Text = "Jane Roe"; // the name box
            ((Control)Field(Field(wizard, "registerUserPage"), "passwordBox")).Text = "jane@example.test";
            page.ShowPage();
            try
            {
                var result = (Control)Field(page, "messageLabel");
                var color = wizard.QlmForeColorResult;
                ((Control)Field(page, "emailTextBox")).Text = activationKey;
                ((Button)Field(page, "actionButton")).PerformClick();
                Assert.Single(asked, path => path.Contains("/Activate"));
                Assert.Contains(bodies, body => body.Contains("\"enforceProductProperties\":\"Seats\""));
                Assert.NotEqual(color, result.ForeColor);
                Assert.Same(wizard.QlmResultErrorImage48, ((PictureBox)Field(page, "infoIcon")).Image);
                Assert.Equal(string.Empty, StoredComputerKey(wizard, out string storedActivationKey));
                Assert.Equal(string.Empty, storedActivationKey);

                activation = "<ZenvoTor><result>Activated</result><avkey>" + activationKey + "</avkey><pckey>" + computerKey + "</pckey></ZenvoTor>";
                ((Button)Field(page, "actionButton")).PerformClick();
                Assert.Equal(2, System.Linq.Enumerable.Count(asked, path => path.Contains("/Activate")));
                // shown in the host's result colour, not the refusal's (read back from the label as the success colour); a
                // computer key with an end date is a trial: the host's trial text
                Assert.Equal(color, result.ForeColor);
                Assert.Equal("Trial.", result.Text);
                Assert.Equal(computerKey, StoredComputerKey(wizard, out storedActivationKey));
                Assert.Equal(activationKey, storedActivationKey);
                string email = string.Empty;
                wizard.license.ReadKeysEx(ref storedActivationKey, ref storedActivationKey, ref email);
                Assert.Equal("jane@example.test", email);
                // asked again for the same key: the server is asked to count no new activation; the consent and the
                // host's user data go with it
                wizard.QlmUserData = "data-64";
                ((Button)Field(page, "actionButton")).PerformClick();
                string again = System.Linq.Enumerable.Last(bodies);
                Assert.Contains("\"userData1\":\"data-64\"", again);
                Assert.Contains("\"privacyConsent\":true,\"clientVersion\":\"\",\"incrementActivationCount\":false", again);
                // bought over it: the welcome page read "Trial: 0 days remaining"
                activationKey = maker.CreateLicenseKeyEx4(System.DateTime.MinValue, -1, 1, MelleVio.ELicenseType.PermanentActivation, string.Empty, features);
                activation = "<ZenvoTor><result>Activated</result><avkey>" + activationKey + "</avkey><pckey>" + maker.CreateLicenseKeyEx4(System.DateTime.MinValue, -1, 1, MelleVio.ELicenseType.PermanentComputerName, System.Environment.MachineName, features) + "</pckey></ZenvoTor>";
                ((Control)Field(page, "emailTextBox")).Text = activationKey;
                ((Button)Field(page, "actionButton")).PerformClick();
                Assert.True(wizard.QlmIsLicenseValid);
                Assert.False(((Control)Field(Field(wizard, "welcomePage"), "welcomeLabel")).Visible);
            }
            finally
            {
                wizard.license.DeleteKeys();
                server.Stop();
            }
        }
    }

    // Online activation of a key that is a licence here (for this computer's name, test product 71), known to the test's
    // own licence server, with the key store unwritable (its file, license.txt in the store's folder, is a folder): the
    // wizard tells that the keys could not be stored. Its store step (the activation control's StoreKeysEx, in the same
    // form and with the same test of its flags) was written as a second key check, so the activation was reported as done.
    [Fact]
    public void Job1_OnlineActivationTellsWhenTheKeysCannotBeStored()
    {
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "WizardUnwritable71");
        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "license.txt"));
        string key = KeyMaker(71, "WizardUnwritable", out string publicKey).CreateLicenseKeyEx4(System.DateTime.Today.AddDays(30), -1, 1,
            MelleVio.ELicenseType.PermanentComputerName, System.Environment.MachineName, new[] { 0, 0, 0, 0 });
        var server = LicenceServerOfTheTest(path => path.EndsWith("/GetLicenseKeyInformationEx")
            ? "<QlmResponse><NewDataSet><Table><ActivationKey>" + key + "</ActivationKey></Table></NewDataSet></QlmResponse>" : string.Empty, null, out string url);
        var boxes = new System.Collections.Generic.List<string>();
        bool done = false;
        var userStore = (System.IO.IsolatedStorage.IsolatedStorageFile)typeof(QlmLicenseLib.IsStore)
            .GetMethod("GetUserIsolatedStorage", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        using (var wizard = WizardOnTheTestsServer(71, "WizardUnwritable", publicKey, url))
        using (var window = new Form { ClientSize = wizard.Size })
        using (var timer = new Timer { Interval = 100 })
        {
            wizard.QlmStoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;
            wizard.QlmStoreKeysCommonDataFolder = folder;
            var page = (QlmWizardPage)Field(wizard, "onlineActivationPage");
            window.Controls.Add(wizard);
            timer.Tick += (s, e) =>
            {
                foreach (Form f in System.Linq.Enumerable.ToList(System.Linq.Enumerable.OfType<Form>(Application.OpenForms)))
                    if (f != window && f.Visible)
                    {
                        boxes.Add((string)Field(f, "msgbox_text"));
                        f.Close();
                    }
                if (done)
                    window.Close();
            };
            timer.Start();
            // the drop-down's paint calls Windows' Gdi32, which mono lacks: unhandled, its error closes every form
            System.Threading.ThreadExceptionEventHandler painted = (s, e) => { };
            Application.ThreadException += painted;
            window.Shown += (s, e) =>
            {
                page.ShowPage();
                ((Control)Field(page, "emailTextBox")).Text = key;
                ((Button)Field(page, "actionButton")).PerformClick();
                // then the file store, per user (the default scope), with the key's file a folder: told too (the write
                // counted the machine scope, not asked for, as written, so the licence was valid with nothing stored)
                wizard.QlmStoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFile;
                userStore.CreateDirectory(wizard.license.GUID);
                ((Button)Field(page, "actionButton")).PerformClick();
                done = true;
            };
            try
            {
                window.ShowDialog();

                Assert.Equal(new[] { "The license keys could not be stored.", "The license keys could not be stored." }, boxes);
            }
            finally
            {
                Application.ThreadException -= painted;
                server.Stop();
                System.IO.Directory.Delete(folder, true);
                userStore.DeleteDirectory(wizard.license.GUID);
            }
        }
    }

    // Release of the stored keys through the deactivation page's Deactivate button, refused by the licence server (the
    // test's own: it answers the ping, then refuses the release): the page shows the server's reason with the error
    // images and the keys stay stored. The page put the success images over the error ones after any server answer.
    // Then accepted, the licence file downloaded after activation (kept as a cookie) goes with it: it was left; and
    // Finish replaces the page's button text (it kept "Next >").
    [Fact]
    public void Job1_ReleaseTheServerRefusesShowsTheErrorImagesAndKeepsTheKeys()
    {
        var maker = KeyMaker(63, "WizardReleaseRefused", out string publicKey);
        int[] features = { 0, 0, 0, 0 };
        string activationKey = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentActivation, string.Empty, features);
        string computerKey = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentComputerName, System.Environment.MachineName, features);
        string release = "<ZenvoTor><error>The license is not activated on this computer.</error></ZenvoTor>";
        var server = LicenceServerOfTheTest(path =>
            path.EndsWith("/Ping") ? "<ZenvoTor><result>OK</result></ZenvoTor>" : path.EndsWith("/GetLicenseFile") ? "<ZenvoTor/>" : release, null, out string url);
        using (var wizard = WizardOnTheTestsServer(63, "WizardReleaseRefused", publicKey, url))
        {
            wizard.QlmDownloadLicenseFile = true;
            wizard.QlmEncryptLicenseKeysInStore = false; // encrypted, it would need the hidden key
            wizard.license.DownloadLicenseFileFromServer(url, activationKey, System.Environment.MachineName, out _);
            wizard.license.StoreKeys(activationKey, computerKey);
            var page = (QlmWizardPage)Field(wizard, "deactivationPage");
            page.ShowPage();
            try
            {
                ((Button)Field(page, "nextButton")).PerformClick();

                Assert.Contains("The license is not activated on this computer.", ((Control)Field(page, "detailLabel")).Text);
                Assert.Same(wizard.QlmResultErrorImage24, ((PictureBox)Field(page, "warningIcon")).Image);
                Assert.Equal(computerKey, StoredComputerKey(wizard, out _));

                release = "<ZenvoTor><result>Released.</result></ZenvoTor>";
                ((Button)Field(page, "nextButton")).PerformClick();
                Assert.Equal(string.Empty, wizard.license.ReadActivatedLicenseFile());
                Assert.Same(wizard.QlmResultSuccessImage24, ((PictureBox)Field(page, "warningIcon")).Image); // the 24 px slot (had the 48 px image)
                Assert.Equal("Finish", ((Button)Field(wizard, "buttonNext")).Text);
            }
            finally
            {
                wizard.license.DeleteKeys();
                server.Stop();
            }
        }
    }

    // A host's wizard (LoadKeys is its member for hosts) loading a cloud key, checked on the licence server (port 9 here,
    // closed) with the host's timeout: the library's ping blocked the wizard's thread on a task whose last steps were
    // queued to that thread, so the wizard hung for good (the thread never ended).
    class CloudKeyHost : QlmWizardControl { internal void Load(string key, string computerKey = "") => LoadKeys(key, computerKey, string.Empty); }

    [Fact]
    public void Job1_CloudKeyCheckedOnTheServerWithTheHostsTimeoutDoesNotHang()
    {
        var maker = KeyMaker(66, "WizardCloud", out string publicKey);
        string key = maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(30), -1, 1, MelleVio.ELicenseType.PermanentCloudActivation, string.Empty, new[] { 0, 0, 0, 0 });
        bool cloud = false;
        object[] icons = null;
        string permanent = null, shown = null;
        var host = new System.Threading.Thread(() =>
        {
            using (var wizard = new CloudKeyHost())
            {
                ((ISupportInitialize)wizard).BeginInit();
                wizard.QlmWebServiceUrl = "http://127.0.0.1:9/api/v1/QlmApi";
                wizard.QlmProductID = 66; wizard.QlmMajorVersion = 1; wizard.QlmMinorVersion = 0; wizard.QlmPublicKey = publicKey;
                wizard.QlmStoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFile; wizard.QlmGUID = "WizardCloudTest";
                wizard.QlmValidateLicenseOnServer = true; wizard.QlmTimeout = 5;
                ((ISupportInitialize)wizard).EndInit();
                wizard.Load(key);
                cloud = wizard.license.IsCloudLicense;
                // a trial key for this computer that expired yesterday: the offline page's key icon (StatusIcon) takes the
                // 24 px warning image, the result icon (InfoIcon) the 48 px one (both had the 48 px one)
                wizard.Load(maker.CreateLicenseKeyEx4(System.DateTime.Today.AddDays(-1), -1, 1, MelleVio.ELicenseType.EvaluationComputerName, System.Environment.MachineName, new[] { 0, 0, 0, 0 }));
                var page = Field(wizard, "offlineActivationPage");
                icons = new object[] { wizard.QlmResultWarningImage24, wizard.QlmResultWarningImage48, ((PictureBox)Field(page, "StatusIcon")).Image, ((PictureBox)Field(page, "InfoIcon")).Image };
                // a permanent computer key for this computer, the host's earlier computer key set: the offline page's
                // computer key box keeps the key loaded (its check put the wizard's earlier key there)
                permanent = maker.CreateLicenseKeyEx4(System.DateTime.MinValue, -1, 1, MelleVio.ELicenseType.PermanentComputerName, System.Environment.MachineName, new[] { 0, 0, 0, 0 });
                wizard.QlmComputerKey = "EARLIER";
                wizard.Load(string.Empty, permanent);
                shown = ((Control)Field(page, "SecondaryTextBox")).Text;
                wizard.license.DeleteKeys();
            }
        }) { IsBackground = true };
        host.SetApartmentState(System.Threading.ApartmentState.STA);
        host.Start();
        Assert.True(host.Join(30000));
        Assert.True(cloud);
        Assert.Equal(new[] { icons[0], icons[1] }, new[] { icons[2], icons[3] });
        Assert.Equal(permanent, shown.Replace("-", ""));
    }
}
