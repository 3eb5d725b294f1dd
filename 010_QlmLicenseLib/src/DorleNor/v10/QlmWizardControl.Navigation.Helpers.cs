// Written for part 010: the one-line helpers that QlmWizardControl.Navigation.cs (page order and history, the close/minimise/
// help handlers, the floating-licence database) calls and that stand nowhere in the code base, written from their
// calls; their meaning is read from 012's version of the same methods (QlmWizardControl.PageOrder.cs, .Navigation.cs, not built).
// The floating-licence calls go to the built QlmFloatingBase (009): InitializeDb, GetDbData, RegisterLicense,
// PublishFloatingLicenseLocation, IsFloatingLicenseActivated... Also the page's WizardControl (the owning wizard)
// that AddPages sets. Helpers that reach the wizard's private fields are nested in the wizard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;
using QlmLicenseLib;

namespace DorleNor.v10
{
    // Page lists.
    internal static class kfh { public static int aqik(List<QlmWizardPage> list) => list.Count; }
    internal static class SharedSlot015 { public static void arrp(List<QlmWizardPage> list, QlmWizardPage page) => list.Add(page); }
    internal static class SharedSlot016 { public static QlmWizardPage arrr(List<QlmWizardPage> list, int index) => list[index]; }
    internal static class SharedSlot017 { public static void arrt(List<QlmWizardPage> list, int index) => list.RemoveAt(index); }
    internal static class SharedSlot019 { public static bool arrx(List<QlmWizardPage> list, QlmWizardPage page) => list.Remove(page); }

    // Pages: the page shown comes to the front (the pages fill the same panel); arrv repaints it.
    internal static class knb { public static void aqxy(QlmWizardPage page) { page.Show(); page.BringToFront(); } }
    internal static class SharedSlot018 { public static void arrv(QlmWizardPage page) => page.Invalidate(); }
    internal static class irs { public static void anhi(Control c) => c.Refresh(); }

    /// <summary>Goes to the given page (.17 sends the wizard to its welcome page with it).</summary>
    internal static class SharedSlot025 { public static void Invoke(QlmWizardPage page) => page.ActivatePage(); }

    /// <summary>A page shows its own help only while it is enabled; otherwise the wizard's help runs.</summary>
    internal static class SharedSlot024 { public static bool arsh(QlmWizardPage page) => !page.Enabled; }

    // The wizard's settings and state.
    internal static class kfo { public static string aqiy(QlmWizardControl w) => w.QlmBundleFile; }
    internal static class kfa { public static QlmLicense aqhw(QlmWizardControl w) => w.license; }
    internal static class SharedSlot014 { public static void arrn(QlmWizardControl w, QlmWizardControl.EConnectionStatus status) => w.ConnectionStatus = status; }
    internal static class kge { public static bool aqke(QlmWizardControl w) => w.QlmShowFloatingLicensePage; }
    internal static class kgv { public static void aqlm(QlmWizardControl w, bool value) => w.licenseDefinitionDirty = value; }
    internal static class SharedSlot020 { public static void arrz(QlmWizardControl w) => w.NavigateBack(); }
    internal static class SharedSlot021 { public static bool arsb(QlmWizardControl w) => w.QlmCloseFormOnFinish; }
    /// <summary>The wizard's own help: the host's how-to-get-a-computer-key handler (ShowHelp comes here through HandleHelpRequested).</summary>
    internal static class SharedSlot026 { public static void arsl(QlmWizardControl w, object sender, EventArgs e) => w.OnQlmHowToGetComputerKey(sender, e); }
    internal static class SharedSlot033 { public static void arsz(QlmWizardControl w, object sender, EventArgs e) => w.OnQlmRegisterFloatingLicense(sender, e); }
    internal static class SharedSlot041 { public static string artp(QlmWizardControl w) => w.QlmProductName; }

    /// <summary>Whether the process runs with administrator rights (a machine-wide database registration needs them).</summary>
    internal static class kgh { public static bool aqkk(QlmWizardControl w) => new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator); }

    // Host form.
    internal static class jfc { public static Form aoic(Control c) => c.FindForm(); }
    internal static class SharedSlot022 { public static void arsd(Form f) => f.Close(); }
    internal static class SharedSlot023 { public static void arsf(Form f, FormWindowState state) => f.WindowState = state; }
    internal static class ktm { public static void arkv(QlmWizardControl.QlmCloseHandler handler) => handler(); }

    // Server, files, texts.
    internal static class mu { public static bool vae(QlmLicense license, string webServiceUrl, ref string response, ref DateTime serverDate) => license.Ping(webServiceUrl, out response, out serverDate); }
    internal static class FileExistence { public static bool Exists(string path) => File.Exists(path); }
    internal static class EnvironmentExpander { public static string wxq(string path) => Environment.ExpandEnvironmentVariables(path); }
    internal static class LicenseKeyReader3 { public static string Read(QlmLicense license) => license.DefaultWebServiceUrl; }
    internal static class MessageDisplayer { public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(owner, text, caption, buttons, icon); }
    internal static class MessageDisplay { public static DialogResult ShowMessage(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => MessageBox.Show(owner, text, caption, buttons, icon, defaultButton); }
    internal static class jym { public static string apuw() => "Error"; }
    internal static class SharedSlot029 { public static string arsr() => "Please enter the path of the floating license database."; }
    internal static class SharedSlot032 { public static string arsx() => "The folder of the floating license database could not be found. Do you want to use the path as entered?"; }
    internal static class SharedSlot034 { public static string artb() => "The floating license database {0} was not found."; }
    internal static class SharedSlot044 { public static string artv() => "The floating license was activated."; }
    internal static class SharedSlot045 { public static string artx() => "The floating license database could not be opened: "; }

    /// <summary>The path of a database file as a full path when its folder exists, else empty.</summary>
    internal static class SharedSlot031
    {
        public static string arsv(QlmWizardControl w, string path)
        {
            string full = Path.GetFullPath(path);
            return Directory.Exists(Path.GetDirectoryName(full)) ? full : string.Empty;
        }
    }

    // The floating-licence database: an Access/SQL database (QlmFloatingLicenseMgrDb) or an XML file (QlmFloatingLicenseMgr).
    internal static class SharedSlot036 { public static bool artf(QlmWizardControl w, string path) => w.QlmFloatingLicenseDbFormat != FloatingDbFormat.Xml; }
    internal static class SharedSlot037 { public static string arth(QlmWizardControl w, string path) => QlmFloatingBase.GetDbProvider(w.QlmFloatingLicenseDbFormat == FloatingDbFormat.MS_SQL ? FloatingDbType.DbSql : FloatingDbType.DbMsAccess); }
    internal static class SharedSlot038 { public static QlmFloatingBase artj(string dbPath, string dbPassword, string dbProvider, QlmLicense license, string nodeName) => new QlmFloatingLicenseMgrDb(dbPath, dbPassword, dbProvider, license, nodeName); }
    internal static class SharedSlot039 { public static QlmFloatingLicenseMgr artl() => new QlmFloatingLicenseMgr(); }
    internal static class SharedSlot040 { public static void artn(QlmFloatingLicenseMgr template, string path) => template.CreateFloatingLicenseFile(path).Save(path); }
    internal static class SharedSlot042 { public static QlmFloatingBase artr(string nodeName, string dbPath, string dbPassword, QlmLicense license) => new QlmFloatingLicenseMgr(nodeName, dbPath, dbPassword, license); }
    internal static class ksr { public static QlmFloatingBase arjf(string nodeName, QlmLicense license) => new QlmFloatingLicenseMgr(nodeName, license); }
    internal static class SharedSlot043 { public static bool artt(QlmFloatingBase fl, bool offline) => fl.SetOfflineMode(offline, out _); }
    internal static class SharedSlot027 { public static bool arsn(QlmFloatingBase fl, string activationKey, string computerKey, string computerID) => fl.RegisterLicense(activationKey, computerKey, computerID); }
    internal static class SharedSlot028 { public static bool arsp(QlmFloatingBase fl, string webServiceUrl, string activationKey, string location) => fl.PublishFloatingLicenseLocation(webServiceUrl, activationKey, location); }
    internal static class cfx
    {
        public static bool aaku(QlmFloatingBase fl, ref string dbPathInDb, ref string dbDecryptedPathInDb, ref string activationKey, ref string computerKey, ref string computerID, ref string errorMessage)
            => fl.GetDbData(out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey, out computerID, out errorMessage);
    }
    internal static class cfv
    {
        public static bool aakq(QlmFloatingBase fl, string dbPath, string dbPassword, bool registerDb, ref bool licenseRegistered, ref string errorMessage)
            => fl.InitializeDb(dbPath, dbPassword, registerDb, out licenseRegistered, out errorMessage);
    }
    internal static class byk { public static string zvu(QlmFloatingBase fl) => fl.GetActivationKey(); }
    internal static class SharedSlot046 { public static bool artz(QlmFloatingBase fl) => fl.ValidateLicense(out _, out _, out _); }
    internal static class byd { public static QlmActivationStatus zvg(QlmFloatingBase fl, string nodeName, ref string message) => fl.IsFloatingLicenseActivated(nodeName, out message); }

    public partial class QlmWizardControl
    {
        /// <summary>Shows the back button only when there is a page to go back to.</summary>
        private static class knc { public static void aqya(QlmWizardControl w, bool visible) => w.backButton.Visible = visible; }

        /// <summary>Whether the path names a database file (the extension test of .17's FileContainsEitherMarker).</summary>
        private static class SharedSlot030 { public static bool Invoke(QlmWizardControl w, string path) => w.FileContainsEitherMarker(path); }

        /// <summary>Checks the database path (TryValidateComputerKey) before it is opened.</summary>
        private static class SharedSlot035 { public static bool artd(QlmWizardControl w, string path, ref string message) => w.TryValidateComputerKey(path, out message); }

        /// <summary>Stores the database location for all users (needs administrator rights).</summary>
        private static class kol { public static bool aras(QlmWizardControl w) => w.floatingLicense.StoreFloatingLicenseLocation(w.floatingLicenseDbPath, out _, out _, out _); }
    }

    public partial class QlmWizardPage
    {
        /// <summary>The wizard that shows the page (AddPages sets it).</summary>
        public QlmWizardControl WizardControl { get { return wizardParent; } set { wizardParent = value; } }
    }
}
