// Written for part 010: the one-line helpers that 010's wizard piece QlmWizardControl.UserInput.cs calls (image scaling, the
// UNC-name query, the buy-now-in-app browser, the back and link handlers) and the in-app browser dialog QlmBrowserFrm;
// none of them stands in the code base. Each helper does the one thing its name and call shape say; where 012's version
// of the wizard (012 QlmWizardControl.Navigation.cs, .Display.cs, not built) writes the same line plainly, the helper is that line.
// Wizard members are reached through their public/internal names (QlmBuyNowUrl, QlmBuyNowInApp, NavigateBack...).
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace DorleNor.v10
{
    // The file tests (floating licence location): the path's extension, lower case.
    internal static class FileBytesReader { public static string Read(string path) => Path.GetExtension(path); }
    internal static class StringConverter2 { public static string Convert(string value) => value.ToLower(); }
    internal static class StringContainsChecker
    {
        public static bool Contains(string value, string part) => value.Contains(part);
        public static bool Includes(string value, string part) => value.Contains(part);
    }

    // The UNC name of a mapped path (ReadNativeString): mpr's WNetGetUniversalName, info level 1 (UNIVERSAL_NAME_INFO).
    internal static class UniversalNameQuery
    {
        [DllImport("mpr.dll", CharSet = CharSet.Ansi)]
        private static extern int WNetGetUniversalName(string localPath, int infoLevel, IntPtr buffer, ref int bufferSize);

        public static int Query(string localPath, int infoLevel, IntPtr buffer, ref int bufferSize) => WNetGetUniversalName(localPath, infoLevel, buffer, ref bufferSize);
    }
    internal static class AnsiStringReader { public static string Read(IntPtr pointer, int length) => Marshal.PtrToStringAnsi(pointer, length); }
    internal static class PointerSizeProvider { public static int GetSize() => IntPtr.Size; }
    internal static class IntToSizeConverter { public static IntPtr Convert(int value) => new IntPtr(value); }
    internal static class Win32ErrorFactory { public static Exception CreateException(int code) => new Win32Exception(code); }
    internal static class MemoryBuffers { public static IntPtr Allocate(int size) => Marshal.AllocHGlobal(size); }
    internal static class MemoryReleaser2 { public static void Release(IntPtr buffer) => Marshal.FreeHGlobal(buffer); }
    internal static class PointerConverter { public static long ToInteger(ref IntPtr pointer) => pointer.ToInt64(); }
    internal static class CharIndexFinder { public static int IndexOf(string value, char c) => value.IndexOf(c); }

    // Navigation buttons.
    internal static class ControlVisibilityReader { public static bool IsVisible(Control c) => c.Visible; }
    internal static class ControlAnchorSetter { public static void SetAnchor(Control c, AnchorStyles anchor) => c.Anchor = anchor; }
    internal static class ControlFlagSetter { public static void Set(Control c, bool value) => c.AutoSize = value; }
    internal static class ButtonScaler
    {
        /// <summary>Widens the button to its caption (text and image) times the factor; it never gets narrower than its
        /// minimum size.</summary>
        public static void Scale(QlmWizardControl wizard, Control button, double factor)
        {
            ButtonBase withImage = button as ButtonBase;
            int imageWidth = (withImage != null && withImage.Image != null) ? withImage.Image.Width : 0;
            int width = (int)((TextRenderer.MeasureText(button.Text, button.Font).Width + imageWidth + button.Padding.Horizontal) * factor);
            button.Width = Math.Max(width, button.MinimumSize.Width);
        }

        public static void ScaleToCaption(QlmWizardControl wizard, Control button, double factor) => Scale(wizard, button, factor);
    }

    // Buy now in the app (OnActivateClick).
    internal static class ActivationUrlReader { public static string GetUrl(QlmWizardControl w) => w.QlmBuyNowUrl; }
    internal static class BuyNowInAppGetter { public static bool Get(QlmWizardControl w) => w.QlmBuyNowInApp; }
    internal static class SharedSlot050 { public static bool Invoke(QlmWizardControl w) => w.QlmBuyNowInAppRetrieveActivationKey; }
    internal static class UniqueIdFactory { public static Guid Create() => Guid.NewGuid(); }
    internal static class BuyNowCloseCaptionGetter { public static string Get(QlmWizardControl w) => w.QlmBuyNowInAppCloseCaption; }
    internal static class BuyNowWindowSizeGetter { public static Size Get(QlmWizardControl w) => w.QlmBuyNowInAppWindowSize; }
    internal static class BrowserFormFactory
    {
        public static QlmBrowserFrm Create(QlmWizardControl w, string title, string url, string closeCaption, Size size) => new QlmBrowserFrm(w, title, url, closeCaption, size);
    }
    internal static class ParentFormReader { public static Control GetParentForm(Control c) => c.TopLevelControl; }
    internal static class FormIconGetter { public static Icon Get(Form form) => form.Icon; }
    internal static class FormIconSetter { public static void Set(Form form, Icon icon) => form.Icon = icon; }
    internal static class FormShower { public static DialogResult ShowDialog(Form form, IWin32Window owner) => form.ShowDialog(owner); }
    // The purchase made in the browser carries the request id as its user data; the key is read back by it.
    internal static class SharedSlot057
    {
        public static string Invoke(QlmLicenseLib.QlmLicense license, string webServiceUrl, string userData, ref string response) => license.GetActivationKeyFromUserData(webServiceUrl, userData, out response);
    }
    internal static class LicenseInfoParser
    {
        public static bool Parse(QlmLicenseLib.QlmLicense license, string response, ref QlmLicenseLib.ILicenseInfo info, ref string message) => license.ParseResults(response, ref info, ref message);
    }
    internal static class LicenseIdReader
    {
        public static string GetLicenseId(QlmLicenseLib.ILicenseInfo info) => info.ActivationKey;
        public static string Read(QlmLicenseLib.ILicenseInfo info) => info.ActivationKey;
    }
    internal static class SharedSlot058 { public static void Invoke(QlmWizardControl w) => w.ResetActivationState(); }
    internal static class TextTransformer
    {
        // The key in groups (group size, largest group size), as the wizard's QlmFormatLicenseKey does.
        public static string Transform(string key, int groupSize, int maxGroupSize) => QlmLicenseLib.QlmLicense.FormatLicenseKey(key, groupSize, maxGroupSize);
        public static string Transform(string value, string prefix, string suffix) => prefix + value + suffix;
    }
    internal static class WizardKeySetter { public static void SetKey(QlmWizardControl w, string key) => w.QlmActivationKey = key; }
    // Once the key is read, the request id is taken off the licence's user data.
    internal static class SharedSlot059
    {
        public static bool Invoke(QlmLicenseLib.QlmLicense license, string webServiceUrl, string activationKey, string userData, ref string message) => license.SetUserData(webServiceUrl, activationKey, userData, out message);
    }
    internal static class WizardStepNavigator { public static void GoToStep(QlmWizardControl w, int step) => w.ShowPage(step); }
    internal static class ProcessInfoFactory { public static ProcessStartInfo Create() => new ProcessStartInfo(); }
    internal static class ProcessFileNameSetter { public static void Set(ProcessStartInfo info, string fileName) => info.FileName = fileName; }
    internal static class ShellExecuteSetter { public static void Set(ProcessStartInfo info, bool value) => info.UseShellExecute = value; }
    internal static class ProcessStarter { public static Process Start(ProcessStartInfo info) => Process.Start(info); }
    internal static class BuyNowEventRaiser { public static void Raise(QlmWizardControl w, object sender, EventArgs e) => w.OnQlmBuyNow(sender, e); }

    // Back button: the welcome page while a key, a registration or a trial is pending, else the previous page.
    internal static class NavigationEnabler { public static void SetEnabled(QlmWizardControl w, bool value) => w.SetNavigationEnabled(value); }
    internal static class RegistrationStateCheck { public static bool Check(QlmWizardControl w) => !w.IsActivated; }
    internal static class RegistrationTrialCheck
    {
        public static bool Check(QlmWizardControl w) => (w.licenseStatus & (int)MelleVio.ELicenseStatus.EKeyDemo) != 0;
    }
    internal static class RegistrationOfflineCheck { public static bool Check(QlmWizardControl w) => w.QlmShowUserRegistrationPage; }
    internal static class BackNavigator { public static void NavigateBack(QlmWizardControl w, object sender, EventArgs e) => w.NavigateBack(); }

    // Initialisation and logging.
    internal static class LoggingSwitch { public static bool IsEnabled(QlmWizardControl w) => w.Verbose; }
    internal static class EventLogWriter { public static bool Write(int eventId, string module, string message) => IsUtils.IsApp.WriteWarning(message, eventId, module); }
    // EndInit: the licence is made from the settings given (as 012's LoadData does first), then the pages are set up
    // (their PostInitialize reads it: the registration page's user, the floating page's cookie, the bundle products).
    internal static class WizardInitializer { public static void Initialize(QlmWizardControl w) { w.InitializeLicense(); w.PostInitialize(); } }
    internal static class WizardLayoutPerformer { public static void PerformLayout(QlmWizardControl w) => w.PerformLayout(); }
    // The status label is centred in its panel.
    internal static class HorizontalCenterer
    {
        public static void Center(QlmWizardControl w, Control c)
        {
            if (c.Parent != null)
            {
                c.Left = (c.Parent.ClientSize.Width - c.Width) / 2;
            }
        }
    }

    // Image scaling (ScaleImage, ResizeImage, SetPictureImage).
    internal static class DecimalEqualityChecker { public static bool AreEqual(decimal a, decimal b) => a == b; }
    internal static class ControlGraphicsFactory { public static Graphics Create(Control c) => c.CreateGraphics(); }
    internal static class HorizontalDpiGetter { public static float Get(Graphics g) => g.DpiX; }
    internal static class FloatToDecimalConverter { public static decimal Convert(float value) => (decimal)value; }
    internal static class DisposableReleaser
    {
        public static void Release(IDisposable item) => item.Dispose();
        public static void Dispose(IDisposable item) => item.Dispose();
    }
    internal static class ImageWidthReader { public static int GetWidth(Image image) => image.Width; }
    internal static class ImageHeightReader { public static int GetHeight(Image image) => image.Height; }
    internal static class IntToDecimalConverter { public static decimal Convert(int value) => value; }
    internal static class DecimalMultiplier { public static decimal Multiply(decimal a, decimal b) => a * b; }
    internal static class DecimalToIntConverter { public static int Convert(decimal value) => (int)value; }
    internal static class ImageTagGetter { public static object Get(Image image) => image.Tag; }
    internal static class BitmapFactory { public static Bitmap Create(int width, int height) => new Bitmap(width, height); }
    internal static class HorizontalResolutionGetter { public static float Get(Image image) => image.HorizontalResolution; }
    internal static class VerticalResolutionGetter { public static float Get(Image image) => image.VerticalResolution; }
    internal static class BitmapResolutionSetter { public static void Set(Bitmap bitmap, float x, float y) => bitmap.SetResolution(x, y); }
    internal static class ImageGraphicsFactory { public static Graphics Create(Image image) => Graphics.FromImage(image); }
    internal static class CompositingModeSetter { public static void Set(Graphics g, CompositingMode mode) => g.CompositingMode = mode; }
    internal static class CompositingQualitySetter { public static void Set(Graphics g, CompositingQuality quality) => g.CompositingQuality = quality; }
    internal static class InterpolationModeSetter { public static void Set(Graphics g, InterpolationMode mode) => g.InterpolationMode = mode; }
    internal static class SmoothingModeSetter { public static void Set(Graphics g, SmoothingMode mode) => g.SmoothingMode = mode; }
    internal static class PixelOffsetModeSetter { public static void Set(Graphics g, PixelOffsetMode mode) => g.PixelOffsetMode = mode; }
    internal static class ImageAttributesFactory { public static ImageAttributes Create() => new ImageAttributes(); }
    internal static class WrapModeSetter { public static void Set(ImageAttributes attributes, WrapMode mode) => attributes.SetWrapMode(mode); }
    internal static class ImageDrawer
    {
        public static void Draw(Graphics g, Image image, Rectangle destination, int x, int y, int width, int height, GraphicsUnit unit, ImageAttributes attributes)
            => g.DrawImage(image, destination, x, y, width, height, unit, attributes);
    }
    // Marks a scaled bitmap so that ScaleImage leaves it as it is.
    internal static class ImageTagSetter { public static void Set(Image image, bool value) => image.Tag = value; }
    internal static class WizardImageScaler { public static Image Scale(QlmWizardControl w, Image image) => w.ScaleImage(image); }
    internal static class ImageListImagesReader { public static ImageList.ImageCollection GetImages(ImageList list) => list.Images; }
    internal static class ImageCollectionIndexer { public static Image GetByKey(ImageList.ImageCollection images, string key) => images[key]; }

    // The footer's EULA link (linkEULA): its address, then the host's event.
    internal static class EulaUrlGetter { public static string Get(QlmWizardControl w) => w.QlmEULAUrl; }
    internal static class EulaEventRaiser { public static void Raise(QlmWizardControl w, object sender, EventArgs e) => w.OnQlmEULA(sender, e); }

    internal static class EncodingProvider4 { public static Encoding GetEncoding() => Encoding.UTF8; }
    internal static class EncodingProvider2 { public static Encoding GetEncoding() => Encoding.Unicode; }
    internal static class LicenseBindingReader { public static QlmLicenseLib.ELicenseBinding GetBinding(QlmWizardControl w) => w.QlmLicenseBinding; }
    internal static class FeaturesReader { public static int GetFeatures(QlmWizardControl w) => w.license != null ? w.license.Features : 0; }
    internal static class FlagChecker { public static bool HasFlag(int value, int flag) => (value & flag) != 0; }
    internal static class MouseHandlerInvoker { public static void Invoke(MouseEventHandler handler, object sender, MouseEventArgs e) => handler(sender, e); }

    /// <summary>
    /// The in-app browser the Buy Now button opens (QlmBuyNowInApp): the store's page at the window size the wizard
    /// names, with a button (QlmBuyNowInAppCloseCaption) that closes it.
    /// </summary>
    public class QlmBrowserFrm : Form
    {
        private readonly WebBrowser browser;
        private readonly Button closeButton;

        public QlmBrowserFrm(QlmWizardControl wizard, string title, string url, string closeCaption, Size size)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = size;
            closeButton = new Button { Text = closeCaption, Dock = DockStyle.Bottom, Height = 36, DialogResult = DialogResult.OK };
            browser = new WebBrowser { Dock = DockStyle.Fill, ScriptErrorsSuppressed = true };
            Controls.Add(browser);
            Controls.Add(closeButton);
            AcceptButton = closeButton;
            browser.Navigate(url);
        }
    }
}
