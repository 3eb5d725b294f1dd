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
    internal static class PageListCounter { public static int Count(List<QlmWizardPage> list) => list.Count; }
    internal static class PageListAdder { public static void Add(List<QlmWizardPage> list, QlmWizardPage page) => list.Add(page); }
    internal static class PageListIndexer { public static QlmWizardPage GetAt(List<QlmWizardPage> list, int index) => list[index]; }
    internal static class PageListIndexRemover { public static void RemoveAt(List<QlmWizardPage> list, int index) => list.RemoveAt(index); }
    internal static class PageListRemover { public static bool Remove(List<QlmWizardPage> list, QlmWizardPage page) => list.Remove(page); }

    // Pages: the page shown comes to the front (the pages fill the same panel); PageInvalidator repaints it.
    internal static class WizardPageShower { public static void Show(QlmWizardPage page) { page.Show(); page.BringToFront(); } }
    internal static class PageInvalidator { public static void Invalidate(QlmWizardPage page) => page.Invalidate(); }
    internal static class ControlRedrawer { public static void Redraw(Control c) => c.Refresh(); }

    /// <summary>Goes to the given page (.17 sends the wizard to its welcome page with it).</summary>
    internal static class WizardPageActivator { public static void Activate(QlmWizardPage page) => page.ActivatePage(); }

    /// <summary>A page shows its own help only while it is enabled; otherwise the wizard's help runs.</summary>
    internal static class PageDisabledChecker { public static bool IsDisabled(QlmWizardPage page) => !page.Enabled; }

    // The wizard's settings and state.
    internal static class BundleFileGetter { public static string Get(QlmWizardControl w) => w.QlmBundleFile; }
    internal static class WizardLicenseGetter { public static QlmLicense Get(QlmWizardControl w) => w.license; }
    internal static class ConnectionStatusSetter { public static void Set(QlmWizardControl w, QlmWizardControl.EConnectionStatus status) => w.ConnectionStatus = status; }
    internal static class ShowFloatingLicensePageGetter { public static bool Get(QlmWizardControl w) => w.QlmShowFloatingLicensePage; }
    internal static class LicenseDefinitionDirtySetter { public static void Set(QlmWizardControl w, bool value) => w.licenseDefinitionDirty = value; }
    internal static class WizardBackNavigator { public static void NavigateBack(QlmWizardControl w) => w.NavigateBack(); }
    internal static class CloseFormOnFinishGetter { public static bool Get(QlmWizardControl w) => w.QlmCloseFormOnFinish; }
    /// <summary>The wizard's own help: the host's how-to-get-a-computer-key handler (ShowHelp comes here through HandleHelpRequested).</summary>
    internal static class HowToGetComputerKeyRaiser { public static void Raise(QlmWizardControl w, object sender, EventArgs e) => w.OnQlmHowToGetComputerKey(sender, e); }
    internal static class RegisterFloatingLicenseRaiser { public static void Raise(QlmWizardControl w, object sender, EventArgs e) => w.OnQlmRegisterFloatingLicense(sender, e); }
    internal static class WizardProductNameGetter { public static string Get(QlmWizardControl w) => w.QlmProductName; }

    /// <summary>Whether the process runs with administrator rights (a machine-wide database registration needs them).</summary>
    internal static class AdministratorChecker { public static bool IsAdministrator(QlmWizardControl w) => new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator); }

    // Host form.
    internal static class ParentFormFinder { public static Form Find(Control c) => c.FindForm(); }
    internal static class HostFormCloser { public static void Close(Form f) => f.Close(); }
    internal static class FormWindowStateSetter { public static void Set(Form f, FormWindowState state) => f.WindowState = state; }
    internal static class CloseHandlerInvoker { public static void Invoke(QlmWizardControl.QlmCloseHandler handler) => handler(); }

    // Server, files, texts.
    internal static class ConnectionPinger { public static bool Ping(QlmLicense license, string webServiceUrl, ref string response, ref DateTime serverDate) => license.Ping(webServiceUrl, out response, out serverDate); }
    internal static class FileExistence { public static bool Exists(string path) => File.Exists(path); }
    internal static class EnvironmentExpander { public static string Expand(string path) => Environment.ExpandEnvironmentVariables(path); }
    internal static class LicenseKeyReader3 { public static string Read(QlmLicense license) => license.DefaultWebServiceUrl; }
    internal static class MessageDisplayer { public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(owner, text, caption, buttons, icon); }
    internal static class MessageDisplay { public static DialogResult ShowMessage(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => MessageBox.Show(owner, text, caption, buttons, icon, defaultButton); }
    internal static class ErrorCaptionText { public static string Get() => "Error"; }
    internal static class EmptyFloatingDbPathMessage { public static string Get() => "Please enter the path of the floating license database."; }
    internal static class FloatingDbFolderNotFoundMessage { public static string Get() => "The folder of the floating license database could not be found. Do you want to use the path as entered?"; }
    internal static class FloatingDbNotFoundFormat { public static string Get() => "The floating license database {0} was not found."; }
    internal static class FloatingLicenseActivatedMessage { public static string Get() => "The floating license was activated."; }
    internal static class FloatingDbOpenFailedMessage { public static string Get() => "The floating license database could not be opened: "; }

    /// <summary>The path of a database file as a full path when its folder exists, else empty.</summary>
    internal static class FloatingDbPathResolver
    {
        public static string Resolve(QlmWizardControl w, string path)
        {
            string full = Path.GetFullPath(path);
            return Directory.Exists(Path.GetDirectoryName(full)) ? full : string.Empty;
        }
    }

    // The floating-licence database: an Access/SQL database (QlmFloatingLicenseMgrDb) or an XML file (QlmFloatingLicenseMgr).
    internal static class FloatingDbFormatChecker { public static bool UsesDatabase(QlmWizardControl w, string path) => w.QlmFloatingLicenseDbFormat != FloatingDbFormat.Xml; }
    internal static class FloatingDbProviderGetter { public static string Get(QlmWizardControl w, string path) => QlmFloatingBase.GetDbProvider(w.QlmFloatingLicenseDbFormat == FloatingDbFormat.MS_SQL ? FloatingDbType.DbSql : FloatingDbType.DbMsAccess); }
    internal static class FloatingDbManagerFactory { public static QlmFloatingBase Create(string dbPath, string dbPassword, string dbProvider, QlmLicense license, string nodeName) => new QlmFloatingLicenseMgrDb(dbPath, dbPassword, dbProvider, license, nodeName); }
    internal static class FloatingLicenseFileTemplateFactory { public static QlmFloatingLicenseMgr Create() => new QlmFloatingLicenseMgr(); }
    internal static class FloatingLicenseFileCreator { public static void Create(QlmFloatingLicenseMgr template, string path) => template.CreateFloatingLicenseFile(path).Save(path); }
    internal static class FloatingFileManagerFactory { public static QlmFloatingBase Create(string nodeName, string dbPath, string dbPassword, QlmLicense license) => new QlmFloatingLicenseMgr(nodeName, dbPath, dbPassword, license); }
    internal static class FloatingNodeManagerFactory { public static QlmFloatingBase Create(string nodeName, QlmLicense license) => new QlmFloatingLicenseMgr(nodeName, license); }
    internal static class FloatingOfflineModeSetter { public static bool Set(QlmFloatingBase fl, bool offline) => fl.SetOfflineMode(offline, out _); }
    internal static class FloatingLicenseRegistrar { public static bool Register(QlmFloatingBase fl, string activationKey, string computerKey, string computerID) => fl.RegisterLicense(activationKey, computerKey, computerID); }
    internal static class FloatingLicenseLocationPublisher { public static bool Publish(QlmFloatingBase fl, string webServiceUrl, string activationKey, string location) => fl.PublishFloatingLicenseLocation(webServiceUrl, activationKey, location); }
    internal static class FloatingDbDataReader
    {
        public static bool Read(QlmFloatingBase fl, ref string dbPathInDb, ref string dbDecryptedPathInDb, ref string activationKey, ref string computerKey, ref string computerID, ref string errorMessage)
            => fl.GetDbData(out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey, out computerID, out errorMessage);
    }
    internal static class FloatingDbInitializer
    {
        public static bool Initialize(QlmFloatingBase fl, string dbPath, string dbPassword, bool registerDb, ref bool licenseRegistered, ref string errorMessage)
            => fl.InitializeDb(dbPath, dbPassword, registerDb, out licenseRegistered, out errorMessage);
    }
    internal static class FloatingActivationKeyReader { public static string Read(QlmFloatingBase fl) => fl.GetActivationKey(); }
    internal static class SharedSlot046 { public static bool artz(QlmFloatingBase fl) => fl.ValidateLicense(out _, out _, out _); }
    internal static class byd { public static QlmActivationStatus zvg(QlmFloatingBase fl, string nodeName, ref string message) => fl.IsFloatingLicenseActivated(nodeName, out message); }

    public partial class QlmWizardControl
    {
        /// <summary>Shows the back button only when there is a page to go back to.</summary>
        private static class BackButtonVisibilitySetter { public static void Set(QlmWizardControl w, bool visible) => w.backButton.Visible = visible; }

        /// <summary>Whether the path names a database file (the extension test of .17's FileContainsEitherMarker).</summary>
        private static class FileMarkerChecker { public static bool ContainsEitherMarker(QlmWizardControl w, string path) => w.FileContainsEitherMarker(path); }

        /// <summary>Checks the database path (TryValidateComputerKey) before it is opened.</summary>
        private static class FloatingDbPathValidator { public static bool Validate(QlmWizardControl w, string path, ref string message) => w.TryValidateComputerKey(path, out message); }

        /// <summary>Stores the database location for all users (needs administrator rights).</summary>
        private static class FloatingLicenseLocationStorer { public static bool Store(QlmWizardControl w) => w.floatingLicense.StoreFloatingLicenseLocation(w.floatingLicenseDbPath, out _, out _, out _); }
    }

    public partial class QlmWizardPage
    {
        /// <summary>The wizard that shows the page (AddPages sets it).</summary>
        public QlmWizardControl WizardControl { get { return wizardParent; } set { wizardParent = value; } }
    }
}
