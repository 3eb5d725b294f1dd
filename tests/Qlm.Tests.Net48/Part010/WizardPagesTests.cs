using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using DorleNor.v10;
using Xunit;

// Part 010: the activation wizard (DorleNor.v10.QlmWizardControl) made as a form's designer makes it (BeginInit, its
// settings, EndInit; the licence server on this machine, port 9, out of reach). It opens on its welcome page with no
// way back; the footer's Next on the welcome page goes to the EULA page only when the wizard is set to show it, and Back returns.
public class WizardPagesTests
{
    private static object Field(QlmWizardControl wizard, string name) =>
        typeof(QlmWizardControl).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizard);

    private static Form Open(bool showEula, string evaluationKey, out QlmWizardControl wizard, System.Action<QlmWizardControl> settings = null)
    {
        wizard = new QlmWizardControl();
        ((ISupportInitialize)wizard).BeginInit();
        wizard.QlmWebServiceUrl = "http://127.0.0.1:9/api/v1/QlmApi";
        wizard.QlmProductID = 1;
        wizard.QlmMajorVersion = 1;
        wizard.QlmMinorVersion = 0;
        wizard.QlmShowEULAPage = showEula;
        if (evaluationKey != null)
            wizard.QlmEvaluationLicenseKey = evaluationKey;
        settings?.Invoke(wizard);
        ((ISupportInitialize)wizard).EndInit();
        var window = new Form { ClientSize = wizard.Size };
        wizard.Dock = DockStyle.Fill;
        window.Controls.Add(wizard);
        window.Show();
        return window;
    }

    [Theory]
    [InlineData(true, "wizardPageEula")]
    [InlineData(false, "wizardPageActivationMethod")]
    public void WelcomeGoesToTheEulaPageOnlyWhenItIsShownAndBackReturns(bool showEula, string nextPage)
    {
        using (Open(showEula, null, out QlmWizardControl wizard))
        {
            var back = (Button)Field(wizard, "backButton");
            var welcome = (QlmWizardPage)Field(wizard, "currentPage");
            Assert.IsType<wizardPageWelcome>(welcome);
            Assert.False(back.Visible);
            // No key yet: Buy Now shows (the default Trial; the buttons' written refresh after the trial rule hid it).
            Assert.True(((Control)Field(wizard, "SecondaryButton")).Visible);
            // the EULA page, hidden by the host before any page was shown, set its "Close" on Next
            Assert.Equal("Next >", ((Button)Field(wizard, "buttonNext")).Text);

            ((Button)Field(wizard, "buttonNext")).PerformClick();
            Assert.Equal(nextPage, Field(wizard, "currentPage").GetType().Name);
            Assert.True(back.Visible);
            // the activation method page's buttons read the library's texts (they read the texts' names, "ActivateOnline")
            object method = Field(wizard, "currentPage");
            if (!showEula)
                Assert.Equal(new[] { "Activate online", "Activate offline" }, System.Array.ConvertAll(new[] { "OnlineButton", "OfflineButton" },
                    b => ((Control)method.GetType().GetField(b, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(method)).Text));

            back.PerformClick();
            Assert.Same(welcome, Field(wizard, "currentPage"));
            Assert.False(back.Visible);

            // The footer's EULA link opens the host's EULA address (here a script noting its run) and raises its EULA
            // event (it opened the how-to-get-a-computer-key address and raised that event); the offline page's how-to
            // link expands the environment variables in its address, as the property says (it only trimmed it).
            string seen = System.IO.Path.GetTempFileName(), page = seen + ".sh";
            System.IO.File.WriteAllText(page, "#!/bin/sh\necho opened >> " + seen + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + page).WaitForExit();
            bool eula = false;
            wizard.QlmEULAEvent += () => eula = true;
            wizard.QlmEULAUrl = page;
            System.Environment.SetEnvironmentVariable("QLM_TEST_DOCS", System.IO.Path.GetDirectoryName(page));
            wizard.QlmHowToGetComputerKeyUrl = "%QLM_TEST_DOCS%/" + System.IO.Path.GetFileName(page);
            object offline = Field(wizard, "offlineActivationPage");
            foreach (object link in new[] { Field(wizard, "linkEULA"), offline.GetType().GetField("WebLink", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(offline) })
                typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(new LinkLabel.Link()) });
            for (int i = 0; i < 50 && System.IO.File.ReadAllText(seen).Length < 14; i++) System.Threading.Thread.Sleep(100);
            string opened = System.IO.File.ReadAllText(seen);
            System.IO.File.Delete(page); System.IO.File.Delete(seen);
            Assert.True(eula);
            Assert.Equal("opened\nopened\n", opened);

            // Cancel ends the wizard through its close handler (it went back a page, so LicenseFrm could not be closed).
            bool closed = false;
            wizard.QlmClose += () => closed = true;
            ((Button)Field(wizard, "buttonCancel")).PerformClick();
            Assert.True(closed);
        }
        // The host hides the welcome page (before EndInit, as a designer sets it; it threw): it opens on that next page,
        // with no Back (it went back to the hidden welcome page).
        using (Open(showEula, null, out QlmWizardControl wizard, w => w.QlmShowWelcomePage = false))
        {
            Assert.Equal(nextPage, Field(wizard, "currentPage").GetType().Name);
            Assert.False(((Button)Field(wizard, "backButton")).Visible);
            // set up again (as LicenseFrm does): no Back either (the welcome page's set-up showed it, so Back led to it)
            wizard.PostInitialize();
            Assert.False(((Button)Field(wizard, "backButton")).Visible);
        }
        // It hides every page (no start rule holds): the welcome page stays, as its Next keeps it (before, none showed).
        if (!showEula)
            using (Open(false, null, out QlmWizardControl wizard, w => { w.QlmShowWelcomePage = false; w.QlmShowActivationMethodPage = false;
                w.QlmShowOnlineActivationPage = false; w.QlmShowOfflineActivationPage = false; w.QlmShowDeactivationPage = false; }))
                Assert.IsType<wizardPageWelcome>(Field(wizard, "currentPage"));
        // A licence file at the host's QlmLicenseFilePath and no bundle file: the welcome page (the licence file's rule
        // showed the bundle page's index, -1 for none, and EndInit threw).
        if (!showEula)
        {
            string licenceFile = System.IO.Path.GetTempFileName();
            using (Open(false, null, out QlmWizardControl wizard, w => w.QlmLicenseFilePath = licenceFile))
                Assert.IsType<wizardPageWelcome>(Field(wizard, "currentPage"));
            System.IO.File.Delete(licenceFile);
        }
        // The host shows the privacy policy page (no activation method page): Next on the welcome page goes to it.
        if (!showEula)
            using (Open(false, null, out QlmWizardControl wizard, w => { w.QlmShowPrivacyPolicyPage = true; w.QlmShowActivationMethodPage = false; }))
            {
                ((Button)Field(wizard, "buttonNext")).PerformClick();
                Assert.Equal("wizardPagePrivacyPolicy", Field(wizard, "currentPage").GetType().Name);
            }
        // 010's host LicenseFrm sets the wizard up again once its settings are loaded, before the form shows: no Back
        // either (the privacy page's set-up went to that page then, so the history held it before the welcome page).
        using (var form = new LanviTia.LicenseFrm("<QlmLicense/>"))
        {
            form.Show();
            Assert.False(((Button)Field((QlmWizardControl)form.Controls[0], "backButton")).Visible);
            // the online page's Activate font scaled by 1.2 once, not again by the second set-up (17.28)
            Assert.Equal(14.4f, ((QlmWizardControl)form.Controls[0]).QlmFontButtons.Size, 3);
        }
        // on a dark form the host's welcome image shows inverted, and stays so when set up again (it turned back)
        using (Open(showEula, null, out QlmWizardControl dark, w => { w.QlmFormBackColor = System.Drawing.Color.Black; w.QlmWelcomePageTitleImage = new System.Drawing.Bitmap(4, 4, System.Drawing.Imaging.PixelFormat.Format24bppRgb); }))
        {
            dark.PostInitialize();
            Assert.Equal(255, ((System.Drawing.Bitmap)dark.QlmWelcomePageTitleImage).GetPixel(0, 0).R);
        }
    }

    // The host shows the user registration page always (and online activation only, so no activation method page): the
    // footer's Next on the welcome page goes to it. The welcome page's step test read a field nothing sets, so it went on
    // to the online activation page. The host's title stays: the page's messages went to the wizard's title.
    [Fact]
    public void WelcomeGoesToTheRegistrationPageWhenTheHostShowsIt()
    {
        using (Open(false, null, out QlmWizardControl wizard, w =>
        {
            w.QlmWizardTitle = "MY WIZARD";
            w.QlmShowOfflineActivationPage = false;
            w.QlmShowActivationMethodPage = false;
            w.QlmUserRegistrationPageVisibility = QlmWizardControl.EUserRegistrationPageVisibility.Always;
        }))
        {
            ((Button)Field(wizard, "buttonNext")).PerformClick();
            object page = Field(wizard, "currentPage");
            Assert.Equal("wizardPageRegisterUser", page.GetType().Name);
            Assert.Equal("MY WIZARD", wizard.QlmWizardTitle);
            // no country stored: none chosen (the empty stored name matched the first country as a prefix)
            Assert.Equal(-1, ((ComboBox)page.GetType().GetField("countryDropDown", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page)).SelectedIndex);
        }
    }

    // The host shows the EULA and online activation only (no privacy or registration page): accepting the EULA goes on to
    // the online page. The EULA page's step tests read the computer-name capture (privacy step) and the activation method
    // setting (registration step), so it went to the hidden privacy page.
    [Fact]
    public void AcceptingTheEulaSkipsThePagesTheHostHides()
    {
        using (Open(true, null, out QlmWizardControl wizard, w => w.QlmShowOfflineActivationPage = false))
        {
            ((Button)Field(wizard, "buttonNext")).PerformClick();
            object eula = Field(wizard, "currentPage");
            ((Button)eula.GetType().GetField("printButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(eula)).PerformClick();
            Assert.Equal("wizardPageOnlineActivation", Field(wizard, "currentPage").GetType().Name);
        }
    }

    // The host shows the registration page and one way of activation (and no deactivation page): Next on the registration
    // page goes to that activation page. It stayed there: the page's step tests read the activation method and
    // deactivation settings, and its offline step took the deactivation page's place.
    [Theory]
    [InlineData(false, "wizardPageOfflineActivation")]
    [InlineData(true, "wizardPageOnlineActivation")]
    public void RegistrationGoesOnToTheActivationPageTheHostShows(bool online, string nextPage)
    {
        using (Open(false, null, out QlmWizardControl wizard, w =>
        {
            w.QlmShowOnlineActivationPage = online;
            w.QlmShowOfflineActivationPage = !online;
            w.QlmShowActivationMethodPage = false;
            w.QlmShowDeactivationPage = false;
            w.QlmUserRegistrationPageVisibility = QlmWizardControl.EUserRegistrationPageVisibility.Always;
        }))
        {
            var next = (Button)Field(wizard, "buttonNext");
            next.PerformClick();
            Assert.Equal("wizardPageRegisterUser", Field(wizard, "currentPage").GetType().Name);
            next.PerformClick();
            Assert.Equal(nextPage, Field(wizard, "currentPage").GetType().Name);
        }
    }

    [Fact]
    public void EvaluationKeySetBeforeEndInitReachesTheOfflinePage()
    {
        // The key goes to the online page's box first; its handler ran before the wizard handed the pages itself.
        using (Open(false, "A1B2C-D3E4F", out QlmWizardControl wizard))
        {
            object offline = Field(wizard, "offlineActivationPage");
            var keyBox = (Control)offline.GetType().GetField("KeyTextBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(offline);
            Assert.Equal("A1B2C-D3E4F", keyBox.Text);
        }
    }

    // The floating licence page's connection test with a folder as the store: the host left the store's file name at
    // the designer's default (qlmFloating.xml, so its InitializeComponent sets none). The store is made in the folder
    // under that name and passes. The wizard's name started empty: the folder itself was tested ("not valid").
    [Fact]
    public void FloatingStoreTestedInAFolderIsMadeThereUnderTheDefaultName()
    {
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N"));
        System.IO.Directory.CreateDirectory(folder);
        using (Open(false, null, out QlmWizardControl wizard))
        {
            object page = Field(wizard, "floatingLicensePage");
            FieldInfo box(string name) => page.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            ((Control)box("PathTextBox").GetValue(page)).Text = folder;
            page.GetType().GetMethod("testConnectionButton_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[2]);
            Assert.Equal("The floating licence store can be used.", ((Control)box("messageLabel").GetValue(page)).Text);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(folder, "qlmFloating.xml")));
            // that store with a two-seat key, nodes kept 60 minutes, under de-DE: a third node is refused (the nodes'
            // activation dates were written in the culture's form, unread by the sweep, which freed both seats at once)
            new EvmeVia.ObvaRa(5).GenerateKeyPair(out string privateKey, out string publicKey);
            var lic = new QlmLicenseLib.QlmLicense(false, "", "", "", false) { PrivateKey = privateKey, PublicKey = publicKey, AllowGenericKeys = true };
            lic.DefineProduct(42, "TestProduct", 1, 0, "test-product-key", "");
            string store = System.IO.Path.Combine(folder, "qlmFloating.xml"), key = lic.CreateLicenseKeyEx4(System.DateTime.MinValue, -1, 2, MelleVio.ELicenseType.PermanentGeneric, "", new[] { 0, 0, 0, 0 });
            var setup = new QlmLicenseLib.QlmFloatingLicenseMgr("A", store, "", lic);
            setup.InitializeDb(store, "", true, out _, out _);
            setup.RegisterLicense(key, "", "PC1");
            var seats = new QlmLicenseLib.QlmFloatingLicenseMgr("A", store, "", lic) { RemoveNodeTimeout = 60 };
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try { Assert.Equal("Activated Activated NoMoreLicenses", string.Join(" ", System.Array.ConvertAll(new[] { "A", "B", "C" }, n => seats.ActivateFloatingLicense(n, out _)))); }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
            // node A's release waits while node a@pc2 holds the store's lock (the lock's owner was read up to its first '@',
            // so A took a@pc2's lock for its own, went in at once and deleted it)
            string lockPath = System.IO.Path.Combine(folder, "qlm.lck");
            var holder = (System.IDisposable)System.Activator.CreateInstance(typeof(QlmLicenseLib.QlmLicense).Assembly.GetType("LockFile"),
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { lockPath, "a@pc2" }, null);
            var release = System.Threading.Tasks.Task.Run(() => seats.ReleaseFloatingLicense("A", out _));
            Assert.False(release.Wait(1000));
            Assert.True(System.IO.File.Exists(lockPath));
            holder.Dispose();
            Assert.True(release.Result);
            // shown, a store that fails its test (SQL Server, nothing listening): the wizard's Next reads Next, enabled. The
            // page passes the pages' base's Next text, which started null, so the button kept "Close" (the hidden EULA page's).
            ((QlmWizardPage)page).ShowPage();
            ((ComboBox)box("databaseTypeCombo").GetValue(page)).SelectedIndex = 2;
            ((Control)box("PathTextBox").GetValue(page)).Text = "Server=127.0.0.1;Port=9;Database=qlm";
            page.GetType().GetMethod("testConnectionButton_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[2]);
            Assert.StartsWith("The floating licence store is not valid", ((Control)box("messageLabel").GetValue(page)).Text);
            Assert.Equal("Next", ((Button)Field(wizard, "buttonNext")).Text);
            // its Browse opens the database dialog in the wizard's text colour (Transparent, from the online page's box); Cancel
            // keeps the path (its text boxes threw on Transparent, then its button border setter called itself: never opened)
            QlmConnectToDbFrm2 shown = null;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) => { foreach (Form f in Application.OpenForms) shown = shown ?? f as QlmConnectToDbFrm2; if (shown != null) { timer.Stop(); shown.Close(); } };
            timer.Start();
            Application.DoEvents();
            page.GetType().GetMethod("browseButton_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[2]);
            Assert.True(shown != null && ((Control)box("PathTextBox").GetValue(page)).Text == "Server=127.0.0.1;Port=9;Database=qlm");
        }
        // the host shows the page: its Next makes the method page current, and Back returns to it (Next only brought the
        // method page to the front: the footer's Next ran the floating page's again, and Back skipped it to the welcome page)
        using (Open(false, null, out QlmWizardControl wizard, w => w.QlmShowFloatingLicensePage = true))
        {
            var next = (Button)Field(wizard, "buttonNext");
            next.PerformClick();
            next.PerformClick();
            Assert.IsType<wizardPageActivationMethod>(Field(wizard, "currentPage"));
            ((Button)Field(wizard, "backButton")).PerformClick();
            Assert.IsType<wizardPageFloatingLicense>(Field(wizard, "currentPage"));
        }
        // no activation page shown: its Next goes to the welcome page (the first); Back there stays, and Back on the floating
        // page shown next returns to it (the first Back disabled Back for the rest of the run)
        using (Open(false, null, out QlmWizardControl wizard, w => { w.QlmShowFloatingLicensePage = true; w.QlmShowActivationMethodPage = false;
            w.QlmShowOnlineActivationPage = false; w.QlmShowOfflineActivationPage = false; }))
        {
            Button next = (Button)Field(wizard, "buttonNext"), back = (Button)Field(wizard, "backButton");
            next.PerformClick(); next.PerformClick(); back.PerformClick(); next.PerformClick(); back.PerformClick();
            Assert.IsType<wizardPageWelcome>(Field(wizard, "currentPage"));
        }
        System.IO.Directory.Delete(folder, true);
    }
}
