// Written for the build: the one-line helpers that the check-for-updates dialog (QlmCheckForUpdatesFrm.cs)
// calls and that no file of the code base holds; the popup dialogs' shared ones are in PopupDialogHelpers.cs. Each is
// written from its calls: the designer setters set the member the designer writes at that place (Name, Location, Size,
// Dock...), the others do what the lines around them and their comments say (the web client's download, the
// headers' file name, the file moves, the trust check of PelreBex.IsVerifyTrust, the cloud drives of OblaTor). The
// dialog's texts are plain; its hidden strings stay StringTable.Resolve keys.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DorleNor.v10
{
    // Designer: creating and laying out the controls.
    internal static class ContainerFactory { public static IContainer Create() => new Container(); }
    internal static class TypeHandleProvider { public static Type FromHandle(RuntimeTypeHandle handle) => Type.GetTypeFromHandle(handle); }
    internal static class ResourceManagerFactory { public static ComponentResourceManager Create(Type type) => new ComponentResourceManager(type); }
    internal static class PanelFactory { public static Panel Create() => new Panel(); }
    internal static class ButtonFactory { public static QlmButton Create() => new QlmButton(); }
    internal static class LabelFactory { public static Label Create() => new Label(); }
    internal static class ProgressBarFactory { public static QlmProgressBar Create() => new QlmProgressBar(); }
    internal static class WebBrowserFactory { public static WebBrowser Create() => new WebBrowser(); }
    internal static class PanelLayoutSuspender { public static void Suspend(Control c) => c.SuspendLayout(); }
    internal static class OwnLayoutSuspender { public static void Suspend(Control c) => c.SuspendLayout(); }
    internal static class PanelLayoutResumer { public static void Resume(Control c, bool performLayout) => c.ResumeLayout(performLayout); }
    internal static class OwnLayoutResumer { public static void Resume(Control c, bool performLayout) => c.ResumeLayout(performLayout); }
    internal static class LayoutPerformer { public static void Perform(Control c) => c.PerformLayout(); }
    internal static class PanelBackColorWriter { public static void SetColor(Control c, Color value) => c.BackColor = value; }
    internal static class PanelControlsGetter { public static Control.ControlCollection Get(Control c) => c.Controls; }
    internal static class OwnControlsGetter { public static Control.ControlCollection Get(Control c) => c.Controls; }
    internal static class ChildControlAdder { public static void Add(Control.ControlCollection controls, Control c) => controls.Add(c); }
    internal static class DockSetter { public static void Set(Control c, DockStyle value) => c.Dock = value; }
    internal static class LocationSetter { public static void Set(Control c, Point value) => c.Location = value; }
    internal static class ControlNameSetter { public static void Set(Control c, string value) => c.Name = value; }
    internal static class SizeSetter { public static void Set(Control c, Size value) => c.Size = value; }
    internal static class TabIndexSetter { public static void Set(Control c, int value) => c.TabIndex = value; }
    internal static class AnchorSetter { public static void Set(Control c, AnchorStyles value) => c.Anchor = value; }
    internal static class AutoSizeSetter { public static void Set(Control c, bool value) => c.AutoSize = value; }
    internal static class ImeModeSetter { public static void Set(Control c, ImeMode value) => c.ImeMode = value; }
    internal static class ControlPaddingSetter { public static void Set(Control c, Padding value) => c.Padding = value; }
    internal static class MarginSetter { public static void Set(Control c, Padding value) => c.Margin = value; }
    internal static class ClickHandlerBinder { public static void Bind(Control c, EventHandler handler) => c.Click += handler; }
    internal static class AutoValidateSetter { public static void Set(QlmButton b, AutoValidate value) => b.AutoValidate = value; }
    internal static class FlatAppearanceGetter { public static FlatButtonAppearance Get(ButtonBase b) => b.FlatAppearance; }
    internal static class FlatBorderSizeSetter { public static void Set(FlatButtonAppearance a, int value) => a.BorderSize = value; }
    internal static class LabelFlatStyleSetter { public static void Set(Label l, FlatStyle value) => l.FlatStyle = value; }
    internal static class ProgressBarColorSetter { public static void Set(QlmProgressBar p, Color value) => p.BarColor = value; }
    internal static class BrowserContextMenuSetter { public static void Set(WebBrowser w, bool value) => w.IsWebBrowserContextMenuEnabled = value; }
    internal static class MinimumSizeSetter { public static void Set(Control c, Size value) => c.MinimumSize = value; }
    internal static class DocumentCompletedBinder { public static void Bind(WebBrowser w, WebBrowserDocumentCompletedEventHandler handler) => w.DocumentCompleted += handler; }
    internal static class AutoScaleDimensionsSetter { public static void Set(ContainerControl c, SizeF value) => c.AutoScaleDimensions = value; }
    internal static class AutoScaleModeSetter { public static void Set(ContainerControl c, AutoScaleMode value) => c.AutoScaleMode = value; }
    internal static class ClientSizeSetter { public static void Set(Form f, Size value) => f.ClientSize = value; }
    internal static class FormBorderStyleSetter { public static void Set(Form f, FormBorderStyle value) => f.FormBorderStyle = value; }
    internal static class StartPositionSetter { public static void Set(Form f, FormStartPosition value) => f.StartPosition = value; }
    internal static class LoadHandlerBinder { public static void Bind(Form f, EventHandler handler) => f.Load += handler; }
    internal static class LayoutApplier { public static void Apply(wizardPopupForm f, Panel header, Panel left, Panel footer, Panel body, Label title) => f.InitControls(header, left, footer, body, title); }
    internal static class StyledFontFactory { public static Font Create(string family, float size, FontStyle style, GraphicsUnit unit) => new Font(family, size, style, unit); }
    internal static class FontFactory { public static Font Create(string family, float size) => new Font(family, size); }

    // Designer colours (those of the popup dialogs, PopupDialogHelpers.cs) and the buttons' images: the dialog's resource
    // file is not in the code base, so none (the DownloadImage/InstallImage settings can set them).
    internal static class AliceBlueColor { public static Color Get() => Color.AliceBlue; }
    internal static class WhiteColor { public static Color Get() => Color.White; }
    internal static class SystemControlColor { public static Color Get() => SystemColors.Control; }
    internal static class InstallButtonImage { public static Image Get() => null; }
    internal static class DownloadButtonImage { public static Image Get() => null; }

    // Controls and the form.
    // The designer lays the progress label and bar over the centred download button and the install button at the right:
    // ControlVisibleSetter shows and hides (the progress while downloading, Install once a file is there);
    // ControlEnabledSetter enables the download button, which moves to the left while the progress shows.
    internal static class ControlVisibleSetter { public static void Set(Control c, bool value) => c.Visible = value; }
    internal static class ControlEnabledSetter { public static void Set(Control c, bool value) => c.Enabled = value; }
    internal static class ControlLeftSetter { public static void Set(Control c, int value) => c.Left = value; }
    internal static class OwnWidthGetter { public static int Get(Control c) => c.Width; }
    internal static class OwnHeightGetter { public static int Get(Control c) => c.Height; }
    internal static class ControlWidthGetter { public static int Get(Control c) => c.Width; }
    internal static class ButtonImageGetter { public static Image Get(QlmButton b) => b.Image; }
    internal static class FormHider { public static void Hide(Form f) => f.Hide(); }
    internal static class FormOwnerGetter { public static Form Get(Form f) => f.Owner; }
    internal static class OwnerHorizontalPositionProvider { public static int Get(Form f) => f.Right; }
    internal static class OwnerVerticalPositionProvider { public static int Get(Form f) => f.Bottom; }
    internal static class FormLeftSetter { public static void Set(Control c, int value) => c.Left = value; }
    internal static class FormTopSetter { public static void Set(Control c, int value) => c.Top = value; }
    internal static class ProgressValueSetter { public static void Set(ProgressBar p, int value) => p.Value = value; }
    internal static class ProgressValueGetter { public static int Get(ProgressBar p) => p.Value; }
    internal static class ProgressMinimumSetter { public static void Set(ProgressBar p, int value) => p.Minimum = value; }
    internal static class ProgressMaximumSetter { public static void Set(ProgressBar p, int value) => p.Maximum = value; }
    internal static class ControlInvoker { public static void Invoke(Control c, MethodInvoker method) => c.Invoke(method); }
    internal static class OwnedMessageBox { public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(owner, text, caption, buttons, icon); }
    internal static class OwnedQuestionBox { public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => MessageBox.Show(owner, text, caption, buttons, icon, defaultButton); }

    // The release notes' browser.
    internal static class BrowserDocumentGetter { public static HtmlDocument Get(WebBrowser w) => w.Document; }
    internal static class HtmlDocumentComparer { public static bool AreSame(HtmlDocument a, HtmlDocument b) => a == b; }
    internal static class BrowserDocumentTextSetter { public static void Set(WebBrowser w, string html) => w.DocumentText = html; }
    internal static class HtmlDocumentOpener { public static HtmlDocument OpenNew(HtmlDocument d, bool replaceInHistory) => d.OpenNew(replaceInHistory); }
    internal static class HtmlDocumentWriter { public static void Write(HtmlDocument d, string html) => d.Write(html); }
    internal static class HtmlElementComparer { public static bool AreDifferent(HtmlElement a, HtmlElement b) => a != b; }
    internal static class HtmlAttributeGetter { public static string Get(HtmlElement e, string name) => e.GetAttribute(name); }
    internal static class ProcessRunner
    {
        /// <summary>Starts a program or opens a document (a link) with its arguments, window style and the shell, and
        /// waits for it to end when asked.</summary>
        public static void Run(string fileName, string arguments, bool waitForExit, ProcessWindowStyle windowStyle, bool useShellExecute)
        {
            ProcessStartInfo info = new ProcessStartInfo(fileName, arguments) { WindowStyle = windowStyle, UseShellExecute = useShellExecute };
            using (Process process = Process.Start(info))
            {
                if (waitForExit && process != null) process.WaitForExit();
            }
        }
    }
    internal static class HtmlEventReturnValueSetter { public static void Set(HtmlElementEventArgs e, bool value) => e.ReturnValue = value; }
    internal static class ElementsByTagNameGetter { public static HtmlElementCollection Get(HtmlDocument d, string tagName) => d.GetElementsByTagName(tagName); }
    internal static class HtmlElementEnumeratorGetter { public static System.Collections.IEnumerator Get(HtmlElementCollection c) => c.GetEnumerator(); }
    internal static class SelfHolder446 { public static bool MoveNext2(System.Collections.IEnumerator e) => e.MoveNext(); }
    internal static class SelfHolder434 { public static object GetCurrent(System.Collections.IEnumerator e) => e.Current; }
    internal static class HtmlElementClickBinder { public static void Bind(HtmlElement e, HtmlElementEventHandler handler) => e.Click += handler; }

    // The web download.
    internal static class WebClientFactory { public static WebClient Create() => new WebClient(); }
    internal static class UriFactory { public static Uri Create(string url) => new Uri(url, UriKind.RelativeOrAbsolute); }
    internal static class AbsoluteUriChecker { public static bool IsAbsolute(Uri uri) => uri.IsAbsoluteUri; }
    internal static class WebClientBusyChecker { public static bool IsBusy(WebClient w) => w.IsBusy; }
    internal static class DownloadCanceller { public static void Cancel(WebClient w) => w.CancelAsync(); }
    internal static class DownloadCompletedBinder { public static void Bind(WebClient w, AsyncCompletedEventHandler handler) => w.DownloadFileCompleted += handler; }
    internal static class DownloadProgressBinder { public static void Bind(WebClient w, DownloadProgressChangedEventHandler handler) => w.DownloadProgressChanged += handler; }
    internal static class FileDownloadStarter { public static void Start(WebClient w, Uri address, string fileName) => w.DownloadFileAsync(address, fileName); }
    internal static class ResponseHeadersGetter { public static WebHeaderCollection Get(WebClient w) => w.ResponseHeaders; }
    internal static class HeaderValueGetter { public static string Get(WebHeaderCollection headers, string name) => headers[name]; }
    internal static class ProgressPercentageGetter { public static int Get(ProgressChangedEventArgs e) => e.ProgressPercentage; }
    internal static class BytesReceivedGetter { public static long Get(DownloadProgressChangedEventArgs e) => e.BytesReceived; }
    internal static class DownloadCancelledGetter { public static bool Get(AsyncCompletedEventArgs e) => e.Cancelled; }
    internal static class DownloadErrorGetter { public static Exception Get(AsyncCompletedEventArgs e) => e.Error; }
    internal static class UrlFileNameGetter { public static string Get(string url) => Path.GetFileName(new Uri(url).LocalPath); }
    internal static class RegistryEntryReader { public static object Read(string keyName, string valueName, object defaultValue) => Microsoft.Win32.Registry.GetValue(keyName, valueName, defaultValue); }

    // Strings, files and exceptions.
    internal static partial class ExceptionFormatter { public static string taw(Exception ex) => ex.Message; }
    internal static class InnerExceptionGetter { public static Exception Get(Exception ex) => ex.InnerException; }
    internal static partial class LicenseKeyValidator { public static bool tcg(string value) => string.IsNullOrEmpty(value); }
    internal static partial class MessageFormatter { public static string szv(string format, object arg0) => string.Format(format, arg0); }
    internal static class ThreeArgumentFormatter { public static string Format(string format, object arg0, object arg1, object arg2) => string.Format(format, arg0, arg1, arg2); }
    internal static class StringJoiner { public static string szx(string a, string b) => string.Concat(a, b); }
    internal static class SelfHolder323 { public static string uik(string a, string b, string c) => string.Concat(a, b, c); }
    internal static class SelfHolder0302 { public static string ToText(object value) => Convert.ToString(value); }
    internal static class LongTextConverter { public static string ToText(ref long value) => value.ToString(); }
    internal static class StringNormalizer { public static string ToLower(string value) => value.ToLowerInvariant(); }
    internal static class OrdinalPrefixChecker { public static bool StartsWith(string value, string prefix) => value.StartsWith(prefix, StringComparison.Ordinal); }
    internal static class TextContainsChecker { public static bool Contains(string value, string part) => value.Contains(part); }
    internal static class OrdinalIndexFinder { public static int IndexOf(string value, string part) => value.IndexOf(part, StringComparison.Ordinal); }
    internal static class SelfHolder144 { public static string xhh(string value, int start, int length) => value.Substring(start, length); }
    internal static class SelfHolder385 { public static int une(string value) => value.Length; }
    internal static class TextTrimmer { public static string Trim(string value) => value.Trim(); }
    internal static class SpaceReplacer { public static string Replace(string value, char separator) => value.Replace(' ', separator); }
    internal static class CloudFileNameCleaner
    {
        /// <summary>The cloud file's name with the characters a file name can't hold left out.</summary>
        public static string Clean(Form owner, string name) => string.Concat(name.Split(Path.GetInvalidFileNameChars()));
    }
    internal static class PathDirectoryGetter { public static string Get(string path) => Path.GetDirectoryName(path); }
    internal static class SelfHolder145 { public static string xhj(string a, string b) => Path.Combine(a, b); }
    internal static class SelfHolder1752 { public static bool txa(string path) => File.Exists(path); }
    internal static class SelfHolder306 { public static void uhc(string path) => File.Delete(path); }
    internal static class FileMover { public static void Move(string source, string destination) => File.Move(source, destination); }
    internal static class FileBytesWriter { public static void Write(string path, byte[] data) => File.WriteAllBytes(path, data); }
    internal static class SelfHolder0332 { public static void tma(string message) => Trace.WriteLine(message); }
    internal static class ProgramExistsChecker { public static bool Exists(string program) => File.Exists(program); }

    // The installer and its trust check.
    internal static class StartInfoFactory { public static ProcessStartInfo Create() => new ProcessStartInfo(); }
    internal static class StartInfoFileNameSetter { public static void Set(ProcessStartInfo p, string value) => p.FileName = value; }
    internal static class StartInfoArgumentsSetter { public static void Set(ProcessStartInfo p, string value) => p.Arguments = value; }
    internal static class StartInfoShellExecuteSetter { public static void Set(ProcessStartInfo p, bool value) => p.UseShellExecute = value; }
    internal static class StartInfoNoWindowSetter { public static void Set(ProcessStartInfo p, bool value) => p.CreateNoWindow = value; }
    internal static class StartInfoWindowStyleSetter { public static void Set(ProcessStartInfo p, ProcessWindowStyle value) => p.WindowStyle = value; }
    internal static class InstallerProcessStarter { public static Process Start(ProcessStartInfo p) => Process.Start(p); }
    internal static class ExitHandler { public static void tbc(int exitCode) => Environment.Exit(exitCode); }
    internal static class InstallerTrustChecker
    {
        public static bool IsTrusted(string filePath, string pinnedPublisher, ref PelreBex.IsVerifyTrust.VerifyFailure failure, ref string detail)
            => PelreBex.IsVerifyTrust.IsFileTrusted(filePath, pinnedPublisher, out failure, out detail);
    }

    // The cloud drives (OblaTor) and the licence's product properties.
    internal static class ProductPropertySettingReader
    {
        /// <summary>The value of the product property (category, name) in the given product properties XML;
        /// empty, with the parse error in error, when it can't be read.</summary>
        public static string GetSetting(QlmLicenseLib.QlmLicense license, string productPropertiesXml, string category, string name, ref string error)
        {
            string message;
            QlmLicenseLib.IQlmProductProperties properties = license.ParseProductProperties(productPropertiesXml, out message);
            if (!string.IsNullOrEmpty(message)) error = string.Concat(error, message);
            if (properties == null) return string.Empty;
            foreach (QlmLicenseLib.IQlmProductProperty property in properties.GetProperties())
            {
                if (property.Category == category && property.Name == name) return Convert.ToString(property.PropValue);
            }
            return string.Empty;
        }
    }
    internal static class LicenseProductNameGetter { public static string Get(QlmLicenseLib.QlmLicense license) => license.ProductName; }
    internal static class GoogleDriveFactory { public static OblaTor.QlmGoogleDrive Create() => new OblaTor.QlmGoogleDrive(); }
    internal static class GoogleDriveInitializer { public static void Init(OblaTor.QlmGoogleDrive drive, string appName, string clientId, string clientSecret) => drive.Init(appName, clientId, clientSecret); }
    internal static class OneDriveFactory { public static OblaTor.QlmOneDrive Create(string clientId, bool readOnly) => new OblaTor.QlmOneDrive(clientId, readOnly); }
    internal static class CloudFileInfoGetter { public static QlmCloudFileInfo Get(OblaTor.OblaTor drive, string url) => drive.GetFileInfo(url); }
    internal static class CloudFileLengthGetter { public static long Get(QlmCloudFileInfo info) => info.FileLength; }
    internal static class CloudFileNameGetter { public static string Get(QlmCloudFileInfo info) => info.FileName; }
    internal static class CloudFileNameSetter { public static void Set(QlmCloudFileInfo info, string value) => info.FileName = value; }
    internal static class CloudBytesReader { public static Task<byte[]> ReadAsync(OblaTor.OblaTor drive, string url) => drive.ReadBytesFromUrlAsync(url); }
    internal static class CloudDownloadBytesGetter { public static long Get(OblaTor.CloudDriveEventArgs e) => e.DownloadBytes; }
    internal static class CloudStatusGetter { public static object Get(OblaTor.CloudDriveEventArgs e) => e.Status; }

    // The dialog's texts (plain).
    internal static class UpdateTitleText { public static string Get() => "Check for Updates"; }
    internal static class UpdateDownloadText { public static string Get() => "Download"; }
    internal static class UpdateInstallText { public static string Get() => "Install"; }
    internal static class UpdateCancelText { public static string Get() => "Cancel"; }
    internal static class DownloadCompleteText { public static string Get() => "Download complete"; }
    internal static class KilobyteUnitText { public static string Get() => "KB"; }
    internal static class FileExistsQuestionText { public static string Get() => "The file {0} already exists. Do you want to replace it?"; }
    internal static class InvalidDownloadUrlText { public static string Get() => "The download address of the update is not a valid URL."; }
    internal static class DownloadingText { public static string Get() => "Downloading..."; }
    internal static class DownloadedFileMissingText { public static string Get() => "The downloaded file could not be found."; }
    internal static class UnexpectedPublisherText { public static string Get() => "The file is not signed by the expected publisher ({0})."; }
    internal static class UntrustedSignatureText { public static string Get() => "The file's signature is not trusted ({0})."; }
    internal static class UpdateNotInstalledText { public static string Get() => "The update was not installed: {0}"; }
    internal static class FinalDownloadCompleteText { public static string Get() => "Download complete"; }
    internal static class DownloadFailedText { public static string Get() => "The download failed."; }
}
