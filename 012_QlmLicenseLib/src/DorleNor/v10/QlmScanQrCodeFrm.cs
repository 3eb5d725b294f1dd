/*
 * Turns the wizard control's product, computer, client address and version data into a
 * licensing-server URL and shows that URL as a QR code on a borderless popup. The constructor
 * builds the whole URL: it fills a resource format string, adds at most one download flag, and
 * then adds any non-empty product web page values. The Shown handler then calls CreateQrCode,
 * which uses SetSize and the GDI scaling probe to choose the bitmap and picture box size. The url
 * field therefore has to be complete before the form is shown. The colour and font overrides send
 * theme values to the few controls that use them.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ZXing;
using CyreRen.Properties;

namespace DorleNor.v10
{
    public partial class QlmScanQrCodeFrm : wizardPopupForm
    {
        [DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        [DllImport("gdi32.dll")]
        static extern IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, IntPtr lpInitData);

        [DllImport("gdi32.dll")]
        static extern bool DeleteDC(IntPtr hdc);

        /// <summary>
        /// GDI GetDeviceCaps indices: VERTRES gives the logical (DPI-virtualised) screen height,
        /// and DESKTOPVERTRES gives the physical height.
        /// </summary>
        public enum DeviceCap
        {
            VERTRES = 10,
            DESKTOPVERTRES = 117
        }

        /// <summary>
        /// Set only in the constructor and read only by CreateQrCode.
        /// </summary>
        private string url;
        /// <summary>
        /// Kept for its ScaleFactor, which sets the first QR bitmap size.
        /// </summary>
        private QlmWizardControl iparent;

        private const string formName = "QlmScanQrCodeFrm";

        /// <summary>
        /// parent and parent.license are dereferenced without checks, so both must be non-null. An
        /// empty or null caption keeps the title text from the resources.
        /// </summary>
        public QlmScanQrCodeFrm(QlmWizardControl parent, string caption, string baseUrl, string webPage, bool downloadLicenseFile, bool downloadProductProperties)
        {
            InitializeComponent();
            iparent = parent;

            if (!string.IsNullOrEmpty(caption))
            {
                titleLabel.Text = caption;
            }

            string applicationPath = Globals.BuildApplicationPath(parent.ProductName, parent.ComputerName, parent.license.LicenseFilePath, Application.StartupPath);
            // Only the product name is escaped here, and a null product name becomes an empty
            // string. The other eight values are inserted as they are.
            url = string.Format(Resources.SSQlmLicenseServerAsp5, baseUrl, webPage, Uri.EscapeDataString(parent.ProductName ?? string.Empty), parent.ComputerName, parent.license.ClientIpAddress, parent.QlmVersion, parent.ServiceVersion, applicationPath, Globals.ProductLicensingModel);
            // The license-file flag takes precedence, so when both flags are true only the
            // license-file parameter is appended.
            if (downloadLicenseFile)
            {
                url = url + Resources.SSAmpDownLoadLicenseFileEqualOne;
            }
            else if (downloadProductProperties)
            {
                url = url + Resources.SSAmpDownLoadProductPropertiesEqualOne;
            }

            // Each product web page label adds a pair only when its text is non-empty. If all five
            // are empty, url stays unchanged.
            if (WQlmLicenseLib.ExsistingWQlmProductProperties(parent))
            {
                StringBuilder webpages = new StringBuilder();

                if (!string.IsNullOrEmpty(parent.registerUserPage.lblProductWebPage.Text))
                {
                    webpages.AppendNameValue("productwebpage", parent.registerUserPage.lblProductWebPage.Text);
                }
                if (!string.IsNullOrEmpty(parent.registerUserPage.lblProductDownloadWebPage.Text))
                {
                    webpages.AppendNameValue("productdownloadwebpage", parent.registerUserPage.lblProductDownloadWebPage.Text);
                }
                if (!string.IsNullOrEmpty(parent.registerUserPage.lblActivateDownloadWebPage.Text))
                {
                    webpages.AppendNameValue("activatedownloadwebpage", parent.registerUserPage.lblActivateDownloadWebPage.Text);
                }
                if (!string.IsNullOrEmpty(parent.registerUserPage.lblProductSupportWebPage.Text))
                {
                    webpages.AppendNameValue("productsupportwebpage", parent.registerUserPage.lblProductSupportWebPage.Text);
                }
                if (!string.IsNullOrEmpty(parent.registerUserPage.lblGetMoreProductsWebPage.Text))
                {
                    webpages.AppendNameValue("getmoreproductswebpage", parent.registerUserPage.lblGetMoreProductsWebPage.Text);
                }
                if (webpages.Length > 0)
                {
                    url = url + webpages.ToString();
                }
            }

            // Replaces the help text that InitializeComponent assigned.
            lblHelp.Text = Resources.ScanTheDesktopQrCodeWithYourMobileDeviceAndDownloadTheLicenseMaximum15DevicesNOrUpdateYourLicenseFileOfflineWithoutUsingAComputer;
            btnClose.Text = Resources.Close;
            // Runs last, after the label and button texts are final.
            InitControls(pnlWeb, null, pnlFooter, pnlBody, lblHelp);
        }

        private void CreateQrCode()
        {
            // Create and Prepare a QRCODE Writer     
            QrCode qr = new QrCode();

            // Starts from 128 scaled by the parent's factor, for example 1.5 × 128 = 192.
            // Convert.ToInt32 rounds the decimal result.
            int w = Convert.ToInt32(iparent.ScaleFactor * new decimal(128));
            int h = Convert.ToInt32(iparent.ScaleFactor * new decimal(128));

            // SetSize overwrites w and h with 160 only on screens of 4K or more. Otherwise the
            // scaled values stay and the bitmap is stretched into a 128×128 box.
            SetSize(ref w, ref h);
            Bitmap bm = qr.write(url, BarcodeFormat.QR_CODE, w, h);
            // Stretching lets a bitmap of any size fill the box that SetSize chose.
            picQrCode.SizeMode = PictureBoxSizeMode.StretchImage;
            picQrCode.Padding = new Padding(0);
            picQrCode.Image = bm;
        }

        /// <summary>
        /// Returns physical height over logical height. For example, 2160 / 1440 gives 1.5 on a
        /// display set to 150 %. The DC is deleted before the ratio is returned.
        /// </summary>
        private float GetScalingFactor_Screen(string name)
        {
            IntPtr dc = CreateDC(null, name, null, IntPtr.Zero);
            int logicalScreenHeight = GetDeviceCaps(dc, (int)DeviceCap.VERTRES);
            int physicalScreenHeight = GetDeviceCaps(dc, (int)DeviceCap.DESKTOPVERTRES);
            DeleteDC(dc);
            return (float)physicalScreenHeight / (float)logicalScreenHeight;
        }

        private void SetSize(ref int width, ref int height)
        {
            // The screen currently holding the form, which can differ from the primary screen.
            Screen currentScreen = Screen.FromControl(this);
            string DeviceName = currentScreen.DeviceName;
            Rectangle ScreenSize = currentScreen.Bounds;
            double ScalingFactor = GetScalingFactor_Screen(DeviceName);

            string msg = string.Format(Resources.DebugQrCodeDetails1, currentScreen.DeviceName, currentScreen.Primary, currentScreen.BitsPerPixel, currentScreen.WorkingArea, ScalingFactor, ScreenSize.Width, ScreenSize.Height);
            debugmsg(5, Resources.DebugQlmScanQrCodeFrm, msg);

            // Recovers the physical resolution. For example, bounds of 2560×1440 at factor 1.5
            // give 3840×2160, which takes the large branch.
            double ImageWidth = ScreenSize.Width * ScalingFactor;
            double ImageHeight = ScreenSize.Height * ScalingFactor;

            // Either dimension alone reaching the 4K threshold is enough.
            if (ImageWidth >= 3840 || ImageHeight >= 2160)
            {
                width = 160;
                height = 160;
                picQrCode.Size = new Size(width, height);
                msg = string.Format(Resources.DebugQlmScanQrCodeFrmPicQrCodeSizeHasBeenSetTo128By1282, width, height);
            }
            else
            {
                // This branch leaves width and height as the caller passed them and only fixes the
                // box size.
                picQrCode.Size = new Size(128, 128);
                msg = string.Format(Resources.PicQrCodeSizeHasBeenSetTo128By128, 128, 128);
            }
            // Logs whichever size message the branch above chose.
            debugmsg(10, Resources.DebugQlmScanQrCodeFrm, msg);
        }

        #region UI Interface - Set Colours
        [System.ComponentModel.DesignerSerializationVisibility(
        System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorControls { set { titleLabel.ForeColor = value; } }
        [System.ComponentModel.DesignerSerializationVisibility(
        System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color BackColorButtons { set { btnClose.BackPlateColor2 = btnClose.BackPlateColor1 = value; } }
        [System.ComponentModel.DesignerSerializationVisibility(
        System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color FormBackColor { set { this.BackColor = value; btnHelp.BorderColor = value; } }

        [System.ComponentModel.DesignerSerializationVisibility(
        System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color BackColorText { set { ; } }
        [System.ComponentModel.DesignerSerializationVisibility(
        System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorButtons { set { btnClose.TextColor = value; } }
        [System.ComponentModel.DesignerSerializationVisibility(
        System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color HoverBackColorButtons { set { btnClose.HoverBackColor = value; } }
        [System.ComponentModel.DesignerSerializationVisibility(
        System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color HoverForeColorButtons { set { btnClose.HoverForeColor = value; } }
        /// <summary>
        /// Writes the same property as HoverBackColorButtons, so whichever setter runs last wins.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(
        System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color HoverColor { set { btnClose.HoverBackColor = value; } }

        [System.ComponentModel.DesignerSerializationVisibility(
        System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color BorderColorText { set { ; } }
        [System.ComponentModel.DesignerSerializationVisibility(
        System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color BorderColorButtons { set { popupBorderColor = value; btnClose.BorderColor = value; } }

        [System.ComponentModel.DesignerSerializationVisibility(
        System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override int ButtonBorderRadius { set { SetButtonBorderRadius(btnClose, value, 20); } }
        #endregion
        #region UI Interface - Set Fonts
        [System.ComponentModel.DesignerSerializationVisibility(
        System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Font LabelsFont { set { titleLabel.Font = value; } }
        [System.ComponentModel.DesignerSerializationVisibility(
        System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Font TextFont { set { ; } }
        #endregion

        /// <summary>
        /// InitializeComponent also wires btnHelp's Click here, so both buttons close the form.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The QR code is built on Shown and not in the constructor, so that Screen.FromControl
        /// reports the screen the form actually appears on.
        /// </summary>
        private void QlmScanQrCodeFrm_Shown(object sender, EventArgs e)
        {
            CreateQrCode();
        }
    }
}
