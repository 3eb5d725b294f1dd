// Written for part 012: what part 012's QR code dialog (QlmScanQrCodeFrm.cs, .Designer.cs) names and no file holds:
// its texts (CyreRen.Properties.Resources: the network tester program's resources hold none of them; short text from
// each name, the URL parts as their names spell them), the code writer QrCode (over ZXing.Net), and its helpers.
// Names that stand under another name are pointed at it in the dialog's lines (license.LicenseFilePath,
// license.ClientIpAddress, ScaleFactor, InitControls, popupBorderColor, SetButtonBorderRadius).
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ZXing;

namespace CyreRen.Properties
{
    internal static partial class Resources
    {
        internal static string SSQlmLicenseServerAsp5 => "{0}/{1}?productname={2}&computername={3}&ip={4}&qlmversion={5}&serviceversion={6}&path={7}&model={8}";
        internal static string SSAmpDownLoadLicenseFileEqualOne => "&downloadlicensefile=1";
        internal static string SSAmpDownLoadProductPropertiesEqualOne => "&downloadproductproperties=1";
        internal static string ScanTheDesktopQrCodeWithYourMobileDeviceAndDownloadTheLicenseMaximum15DevicesNOrUpdateYourLicenseFileOfflineWithoutUsingAComputer =>
            "Scan the desktop QR code with your mobile device and download the licence (maximum 15 devices),\nor update your licence file offline without using a computer.";
        internal static string ScanTheQrCodeWithYourDeviceOrMobileBrowserDownloadTheLicenseToYourDeviceNToUpdateYourLicenseFileOfflineWithoutUsingAComputerNOr =>
            "Scan the QR code with your device or mobile browser: download the licence to your device\nto update your licence file offline without using a computer, or";
        internal static string Close => "Close";
        internal static string DebugQlmScanQrCodeFrm => "QlmScanQrCodeFrm";
        internal static string DebugQrCodeDetails1 => "Screen {0}: primary {1}, {2} bits per pixel, working area {3}, scaling {4}, {5} x {6}";
        internal static string DebugQlmScanQrCodeFrmPicQrCodeSizeHasBeenSetTo128By1282 => "QlmScanQrCodeFrm: picQrCode size has been set to {0} by {1}";
        internal static string PicQrCodeSizeHasBeenSetTo128By128 => "picQrCode size has been set to {0} by {1}";
        internal static Image CloseIcon => DorleNor.Properties.Resources.close;
        internal static Image Help => SystemIcons.Question.ToBitmap();
    }
}

namespace DorleNor.v10
{
    /// <summary>Writes a code of the given format as a bitmap of the given size.</summary>
    internal class QrCode
    {
        internal Bitmap write(string contents, BarcodeFormat format, int width, int height)
        {
            BarcodeWriter writer = new BarcodeWriter { Format = format, Options = new ZXing.Common.EncodingOptions { Width = width, Height = height, Margin = 0 } };
            return writer.Write(contents);
        }
    }

    public partial class QlmScanQrCodeFrm
    {
        /// <summary>Traces a debug line when the wizard is verbose.</summary>
        private void debugmsg(int level, string source, string message)
        {
            if (iparent != null && iparent.Verbose) Trace.WriteLine(string.Format("[{0}] {1}: {2}", level, source, message));
        }
    }

    internal static class Globals
    {
        /// <summary>The path the QR link names: the licence file when the licence has one, else the product under the start folder.</summary>
        internal static string BuildApplicationPath(string productName, string computerName, string licenseFile, string startupPath)
        {
            return Uri.EscapeDataString(string.IsNullOrEmpty(licenseFile) ? Path.Combine(startupPath, productName ?? string.Empty) : licenseFile);
        }

        /// <summary>The wizard sets no product licensing model; the model enum's own default.</summary>
        internal static string ProductLicensingModel { get { return QlmAspService.ELicenseModel.none.ToString(); } }
    }

    internal static class WQlmLicenseLib
    {
        /// <summary>The wizard names a product properties file that exists.</summary>
        internal static bool ExsistingWQlmProductProperties(QlmWizardControl wizard)
        {
            return !string.IsNullOrEmpty(wizard.QlmProductPropertiesPath) && File.Exists(wizard.QlmProductPropertiesPath);
        }
    }

    internal static class UrlBuilderExtensions
    {
        /// <summary>Adds "&amp;name=value" (the value escaped) to a link's query.</summary>
        internal static StringBuilder AppendNameValue(this StringBuilder builder, string name, string value)
        {
            return builder.Append('&').Append(name).Append('=').Append(Uri.EscapeDataString(value ?? string.Empty));
        }
    }

    public partial class QlmWizardControl
    {
        // ComputerName: H7's (010 QlmWizardControl.LicenseActivation.Helpers.cs).

        /// <summary>The licence library's version.</summary>
        internal string ServiceVersion { get { return typeof(QlmLicenseLib.QlmLicense).Assembly.GetName().Version.ToString(); } }
    }

    public partial class wizardPageRegisterUser
    {
        // The product's web pages the QR link carries (empty until set).
        internal Label lblProductWebPage = new Label { Name = "lblProductWebPage", Visible = false };
        internal Label lblProductDownloadWebPage = new Label { Name = "lblProductDownloadWebPage", Visible = false };
        internal Label lblActivateDownloadWebPage = new Label { Name = "lblActivateDownloadWebPage", Visible = false };
        internal Label lblProductSupportWebPage = new Label { Name = "lblProductSupportWebPage", Visible = false };
        internal Label lblGetMoreProductsWebPage = new Label { Name = "lblGetMoreProductsWebPage", Visible = false };
    }
}

namespace DorleNor
{
    public partial class QlmButton
    {
        // The QR dialog's close button settings (its designer sets them).
        public bool UseAccentColor { get; set; }
        public Color BackPlateColor1 { get; set; }
        public Color BackPlateColor2 { get; set; }
        public Color FocusBorderColor { get; set; }
        public Image FocusedImage { get; set; }
        public double HoverOpacity { get; set; }
        public bool KeepPressed { get; set; }
    }
}
