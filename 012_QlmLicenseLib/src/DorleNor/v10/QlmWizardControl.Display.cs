/*
 * Handles the wizard's activation, back and deactivation-link clicks, scales images for the screen
 * DPI, runs wizard setup when initialization ends, and frees components on disposal. Activation
 * either opens the registration URL in an embedded browser dialog or hands it to the shell. When
 * online key generation is supported, the URL carries a fresh UUID that is later used to fetch and
 * parse the license. Every activation click ends in the start handler. ScaleImage caches dpiScale
 * on first use and tags each bitmap it creates with true so those bitmaps are not scaled again.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Xml.Serialization;
using System.Text;
using System.Windows.Forms;
using DorleNor.v10.Properties;
using QlmLicenseLib;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace DorleNor.v10
{
    public partial class QlmWizardControl : UserControl, ISupportInitialize
    {
        #region UI

        /// <summary>
        /// Any exception inside the outer try is swallowed by the bare catch, so a failed browser,
        /// shell launch or key read never stops the final call to OnbuttonStart_Click.
        /// </summary>
        private void OnActivateClick(object sender, EventArgs e)
        {
            string outputBody;
            ILicenseInfo licenseInfo;
            string message;
            string activationKey;

            // With a blank registration URL nothing is opened and the handler goes straight to the
            // start handler.
            if (!StringEx.IsNullOrBlank(QlmLicense.GetApplicationRegistrationEditorUrl(this)))
            {
                try
                {
                    if (UseEmbeddedBrowser)
                    {
                        string productId = string.Empty;
                        string url = QlmLicense.GetApplicationRegistrationEditorUrl(this);
                        // The UUID is appended directly to the URL, so it must already end where
                        // an id is expected. For example, a URL ending in "id=" becomes "id=" plus
                        // the UUID text. The same productId is passed to ReadLicense below, which
                        // ties the license fetched later to this browser session.
                        if (QlmLicense.IsOnlineKeyGenerationSupported(this))
                        {
                            productId = NativeMethods.GenerateUUID().ToString();
                            url = string.Concat(url, productId);
                        }

                        try
                        {
                            LogHelper.Debug(eLogs.QlmWizardControl, "Open embedded browser with URL \'{0}\'", url);
                            // ShowDialog blocks until the dialog closes, so the license read below
                            // happens only after the user is done in the browser.
                            QlmBrowserFrm frm = new QlmBrowserFrm(this, ProductId, url, TrialEndsOn, TrialType);
                            // If the top-level control is not a Form, the cast or the Icon access
                            // throws. The inner catch logs that and the dialog is not shown, but
                            // the license read below still runs.
                            frm.Icon = ((Form)TopLevelControl).Icon;
                            frm.ShowDialog(this);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(eLogs.QlmWizardControl, ex, "Could not open embedded browser");
                        }

                        if ((QlmLicense.IsOnlineKeyGenerationSupported(this)))
                        {
                            LogHelper.Debug(eLogs.QlmWizardControl, "Attempt to read licensing key for product ID \'{0}\'", productId);
                            QlmLicenseHelper.ReadLicense(license, string.Empty, productId, out outputBody);
                            LogHelper.Debug(eLogs.QlmWizardControl, "Received licensing key response");

                            licenseInfo = new LicenseInfo();
                            message = string.Empty;
                            // TryParse fills licenseInfo and message. A false result or an empty
                            // key leaves the activation state unchanged and only logs.
                            if (QlmLicenseHelper.TryParse(license, outputBody, ref licenseInfo, ref message))
                            {
                                if (!StringEx.IsNullOrBlank(licenseInfo.LicenseKey))
                                {
                                    LogHelper.Debug(eLogs.QlmWizardControl, "Retrieved licensing key");
                                    ResetActivationState();
                                    // Takes the five characters at indexes 5 to 9. For a key
                                    // "ABCDE-FGHIJ-…", index 5 is '-', so the result is "-FGHI". A
                                    // key shorter than 10 characters makes Substring throw, and
                                    // the outer catch swallows it.
                                    activationKey = licenseInfo.LicenseKey.Substring(5, 5);
                                    ActivationKey = activationKey;
                                    // Stores the full license key, not the five-character slice
                                    // assigned to ActivationKey.
                                    QlmLicenseHelper.StoreKeys(license, string.Empty, licenseInfo.LicenseKey, string.Empty, ref message);
                                    LogHelper.Debug(eLogs.QlmWizardControl, StringTable.Resolve(118863));
                                    ShowNextPage(fifthPageIndex);
                                }
                                else
                                {
                                    LogHelper.Debug(eLogs.QlmWizardControl, "Empty key returned from response");
                                }
                            }
                            else
                            {
                                LogHelper.Debug(eLogs.QlmWizardControl, "Failed to parse licensing key from response");
                            }
                        }
                        else
                        {
                            LogHelper.Debug(eLogs.QlmWizardControl, "Application registration does not supports online key generation.");
                        }

                    }
                    else
                    {
                        // Without the embedded browser, the URL is opened by the shell's default
                        // handler and no key is read back.
                        ProcessStartInfo psi = new ProcessStartInfo();
                        psi.FileName = QlmLicense.GetApplicationRegistrationEditorUrl(this);

                        psi.UseShellExecute = true;

                        Process.Start(psi);
                    }
                }
                catch
                {
                }
            }

            OnbuttonStart_Click(sender, e);
        }

        private void OnBackClick(object sender, EventArgs e)
        {
            // This flag is set on every back click, before either branch is taken.
            EnterpriseAuthenticationSkipOnFailure = true;

            if (IsWelcomePageEnabled)
            {
                // When the welcome page is enabled and a key, a registration or a running trial
                // applies, the welcome page is shown and OnBackClicked is skipped.
                if (IsLicenseKeyRequired || IsUserRegistrationRequired || IsTrialRunning)
                {
                    welcomePage.ShowPage();
                    return;
                }
            }

            OnBackClicked(sender, e);
        }

        #endregion


        #region ISupportInitialize Members

        /// <summary>
        /// Nothing needs to happen at the start of a batch initialization.
        /// </summary>
        public void BeginInit()
        {
        }
        /// <summary>
        /// Shows the message box only when DesignMode is true; at run time the call does nothing.
        /// </summary>
        private void ShowMessage(string s)
        {
            if (this.DesignMode)
            {
                MessageBox.Show(this, s, Resources.TextTitleMessage, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        public void EndInit()
        {
            // With delayed initialization, only a diagnostic is logged and the wizard is neither
            // built nor laid out here.
            if (delayInitialization)
            {
                LogDiagnostics(StringTable.Resolve(125989));
                return;
            }

            LogDiagnostics(StringTable.Resolve(126028));

            // UpdateLayout runs after InitializeWizard so that it works on the initialized wizard.
            InitializeWizard();
            UpdateLayout();
        }

        #endregion



        #region IMAGES

        /// <summary>
        /// Re-centres the status label each time this handler fires.
        /// </summary>
        private void RefreshStatus(object sender, EventArgs e)
        {
            CenterControl(statusLabel);
        }

        internal Image ScaleImage(Image image)
        {
            Bitmap b = null;
            int h = 0;
            {
                // zoom factor
                if (dpiScale == 0)
                {
                    using (Graphics g = this.CreateGraphics())
                    {
                        // zoom
                        dpiScale = (decimal)(g.DpiX / 96);
                    }
                }
            }

            if ((image is null))
            {
                return null;
            }

            // The casts truncate: at a scale of 1.25, a 25-pixel width becomes 31. At scale 1 the
            // sizes match and the original image is returned unchanged.
            int w = (int)((image.Width) * dpiScale);
            h = (int)((image.Height) * dpiScale);
            if ((image.Width == w) && (image.Height == h))
            {
                return image;
            }

            try
            {
                // image was already resized
                if ((image.Tag != null) && (bool)image.Tag)
                {
                    return image;
                }
            }
            catch
            {
            }

            Rectangle r = new Rectangle(0, 0, w, h);
            // resized image
            b = new Bitmap(w, h);
            // resolution
            b.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (Graphics g = Graphics.FromImage(b))
            {
                g.CompositingMode = (CompositingMode.SourceCopy);
                g.CompositingQuality = (CompositingQuality.HighQuality);
                g.InterpolationMode = (InterpolationMode.HighQualityBicubic);
                g.PixelOffsetMode = (PixelOffsetMode.HighQuality);
                g.SmoothingMode = SmoothingMode.HighQuality;

                using (ImageAttributes wra = new ImageAttributes())
                {
                    wra.SetWrapMode(WrapMode.TileFlipXY);
                    // resizes image
                    g.DrawImage(image, r, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wra);
                    b.Tag = true;
                }
            }

            return b;
        }

        /// <summary>
        /// Draws the image at exactly w by h pixels and tags the result true. Any failure,
        /// including a null image or an invalid size, returns the input image itself.
        /// </summary>
        internal Image ResizeImage(Image image, int w, int h)
        {
            try
            {
                if ((image.Width == w) && (image.Height == h))
                {
                    return image;
                }

                Rectangle r = new Rectangle(0, 0, w, h);
                Bitmap b = new Bitmap(w, h);
                b.SetResolution(image.HorizontalResolution, image.VerticalResolution);

                using (Graphics g = Graphics.FromImage(b))
                {
                    g.CompositingMode = (CompositingMode.SourceCopy);
                    g.CompositingQuality = (CompositingQuality.HighQuality);
                    g.InterpolationMode = (InterpolationMode.HighQualityBicubic);
                    g.PixelOffsetMode = (PixelOffsetMode.HighQuality);
                    g.SmoothingMode = SmoothingMode.HighQuality;

                    using (ImageAttributes wra = new ImageAttributes())
                    {
                        wra.SetWrapMode(WrapMode.TileFlipXY);
                        // resizes image
                        g.DrawImage(image, r, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wra);
                        b.Tag = true;
                    }
                }

                return b;
            }
            catch
            {
                return image;
            }
        }

        /// <summary>
        /// Looks up the image by key and scales it. A missing key or any exception is ignored, and
        /// the control keeps its current image.
        /// </summary>
        internal void SetPictureImage(PictureBox control, ImageList ctrlimgList, string imageKey)
        {
            try
            {
                control.Image = this.ScaleImage(ctrlimgList.Images[imageKey]);
            }
            catch
            {
            }
        }

        #endregion


        #region LICENSING & PRODUCT ACTIVATION
        private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The deactivation URI is opened through the shell if it is set, and launch errors are
            // ignored. The failed-deactivation link handler runs in every case.
            if (!(StringEx.IsNullOrBlank(licenseDeactivationUri)))
            {
                try
                {
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.FileName = licenseDeactivationUri;

                    psi.UseShellExecute = true;

                    Process.Start(psi);
                }
                catch
                {
                }
            }

            OnwizardPageOfflineDeactivateFailed_LinkClicked(sender, e);
        }

        #endregion

        /// <summary>
        /// Chooses UTF-16 (Encoding.Unicode) when unicodeEncryptionEncoding is set, otherwise
        /// UTF-8.
        /// </summary>
        internal Encoding GetEncoding()
        {
            if ((unicodeEncryptionEncoding))
            {
                return Encoding.Unicode;
            }
            else
            {
                return Encoding.UTF8;
            }
        }

        /// <summary>
        /// Per-feature binding always yields false. Otherwise the result is true if
        /// NetCountingAlgorithms has any of the LocalRegistry, WCFListener or HTTPListener bits
        /// set.
        /// </summary>
        internal bool UsesMachineBinding()
        {
            if (!Equals(LicenseBinding, ELicenseBinding.PerFeature))
            {
                return ((((NetCountingAlgorithms & (int)(LicenseLocationAttribute.LocalRegistry)) != 0) 
                    || ((NetCountingAlgorithms & (int)(LicenseLocationAttribute.WCFListener)) != 0))
                    || ((NetCountingAlgorithms & (int)(LicenseLocationAttribute.HTTPListener)) != 0));
            }

            return false;
        }

        #region OnValueChanged Events

        /// <summary>
        /// Re-raises a child's mouse event with this control as sender, so subscribers see the
        /// wizard rather than the inner control. When no handler is attached, the event is dropped.
        /// </summary>
        private void RaiseMouseDownEvent(object sender, MouseEventArgs e)
        {
            if ((childMouseDownHandler != null))
            {
                childMouseDownHandler(this, e);
            }
        }

        private void OnPanelMouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void OnPanelMouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void ForwardMouseDown(object sender, MouseEventArgs e)
        {
            if ((childMouseDownHandler != null))
            {
                childMouseDownHandler(this, e);
            }
        }

        /// <summary>
        /// Follows the same pattern: the handler field tested is the one invoked, and nothing
        /// happens when it is null.
        /// </summary>
        private void RaiseMouseUpEvent(object sender, MouseEventArgs e)
        {
            if ((childMouseMoveHandler != null))
            {
                childMouseMoveHandler(this, e);
            }
        }

        private void RaiseMouseMoveEvent(object sender, MouseEventArgs e)
        {
            if ((childMouseUpHandler != null))
            {
                childMouseUpHandler(this, e);
            }
        }
        #endregion


        #region DesignTimeInterface

        /// <summary>
        /// Components are released only on explicit disposal, not from a finalizer, and the base
        /// class then releases the control itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
