/*
 * Adds designer-facing settings and back navigation to a wizard UserControl built from a list of
 * pages. Most image properties write straight into a child control on one page, putting a built-in
 * resource bitmap in place of null. The six result images are kept in fields and then passed on
 * through QlmImagesUpdate or QlmImagesUpdated24. InitializePageOrder and AddPages both check
 * whether QlmBundleFile names an existing file: if it does, the bundle page goes first in pageList
 * and every page index moves up by one. CheckConnection records the online or offline state. The
 * two back methods pop navigationStack and move currentPage, but do nothing while
 * currentPageIndex2 is 0, the value InitializePageOrder sets.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using QlmLicenseLib;
using System.Xml.Serialization;
using System.Drawing.Design;
using System.Security.Permissions;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using CyreRen;
namespace DorleNor.v10
{
    public partial class QlmWizardControl : UserControl, System.ComponentModel.ISupportInitialize
    {
        #region Public Properties

        /// <summary>
        /// Backed by the authSendCodeImage field. A null assignment is stored as the send_blue
        /// resource, so after any set the getter returns an image, never null.
        /// </summary>
        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed on the 'Send me a code' button of the Activation by Email popup (24x24)")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.send_blue")]
        public Image QlmAuthSendCodeImage
        {
            get { return authSendCodeImage; }
            set { authSendCodeImage = value == null ? QlmControlResourceBitmaps.send_blue : value; }
        }

        /// <summary>
        /// Follows the same rule as QlmAuthSendCodeImage, using the authUserPasswordImage field and
        /// the user_auth_blue fallback.
        /// </summary>
        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed on the 'User/Password' button of the Activation by Email popup (24x24)")]
		[DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.user_auth_blue")]
        public Image QlmAuthUserPasswordImage
        {
            get { return authUserPasswordImage; }
            set { authUserPasswordImage = value == null ? QlmControlResourceBitmaps.user_auth_blue : value; }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed in the Activate Online button on the Activation Method page (48x48)")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.activate_48x48_blue")]
        public Image QlmActivationMethodActivateOnlineImage
        {
            // There is no backing field. The getter reads the button's current Image, so it also
            // reflects changes made to the button anywhere else.
            get { return activationMethodPage.OnlineButton.Image; }
            set
            {
                // Any exception thrown during the assignment is caught and discarded, so the
                // caller gets no sign that the set failed.
                try
                {
                    // Null becomes the built-in resource. For example, setting null and then
                    // reading the property returns activate_48x48_blue.
                    if (value == null)
                        this.activationMethodPage.OnlineButton.Image = QlmControlResourceBitmaps.activate_48x48_blue;
                    else
                        this.activationMethodPage.OnlineButton.Image = value;
                }
                catch
                {
                }
            }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed in the Activate Offline button on the Activation Method page (48x48)")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.cloud_offline_48x48_blue")]
        public Image QlmActivationMethodActivateOfflineImage
        {
            // Works like the online button property, but targets OfflineButton and falls back to
            // cloud_offline_48x48_blue.
            get { return activationMethodPage.OfflineButton.Image; }
            set
            {
                try
                {
                    if (value == null)
                        this.activationMethodPage.OfflineButton.Image = QlmControlResourceBitmaps.cloud_offline_48x48_blue;
                    else
                        this.activationMethodPage.OfflineButton.Image = value;
                }
                catch
                {
                }
            }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the title of the Online Activation page (32x32)")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.activate_32x32_blue")]
        public Image QlmActivateOnlinePageTitleImage
        {
            // Unlike the setter, the getter has no try/catch. Any exception raised while reaching
            // the page's control goes up to the caller.
            get { return onlineActivationPage.logoPicture.Image; }
            set
            {
                try
                {
                    if (value == null)
                        this.onlineActivationPage.logoPicture.Image = QlmControlResourceBitmaps.activate_32x32_blue;
                    else
                        this.onlineActivationPage.logoPicture.Image = value;
                }
                catch
                {
                }
            }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the title of the Offline Activation page (32x32)")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.cloud_offline_32x32_blue")]
        public Image QlmActivateOfflinePageTitleImage
        {
            // This uses the offline page's LogoPicture member, which is a different member from
            // the online page's logoPicture.
            get { return offlineActivationPage.LogoPicture.Image; }
            set
            {
                try
                {
                    if (value == null)
                        this.offlineActivationPage.LogoPicture.Image = QlmControlResourceBitmaps.cloud_offline_32x32_blue;
                    else
                        this.offlineActivationPage.LogoPicture.Image = value;
                }
                catch
                {
                }
            }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the title of the Deactivation page (32x32)")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.deactivate_32x32_blue")]
        public Image QlmDeactivatePageTitleImage
        {
            // The same pattern applies to the deactivation page's headerIcon, with
            // deactivate_32x32_blue as the null fallback.
            get { return deactivationPage.headerIcon.Image; }
            set
            {
                try
                {
                    if (value == null)
                        this.deactivationPage.headerIcon.Image = QlmControlResourceBitmaps.deactivate_32x32_blue;
                    else
                        this.deactivationPage.headerIcon.Image = value;
                }
                catch
                {
                }
            }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the title of the EULA page (32x32)")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.eula_blue")]
        public Image QlmEULAPageTitleImage
        {
            // The same pattern applies to the EULA page's iconPictureBox, with eula_blue as the
            // null fallback.
            get { return eulaPage.iconPictureBox.Image; }
            set
            {
                try
                {
                    if (value == null)
                        this.eulaPage.iconPictureBox.Image = QlmControlResourceBitmaps.eula_blue;
                    else
                        this.eulaPage.iconPictureBox.Image = value;
                }
                catch
                {
                }
            }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the title of the Privacy Policy page (32x32)")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.shield_lock_blue")]
        public Image QlmPrivacyPolicyPageTitleImage
        {
            // The same pattern applies to the privacy policy page's logoPicture, with
            // shield_lock_blue as the null fallback.
            get { return privacyPolicyPage.logoPicture.Image; }
            set
            {
                try
                {
                    if (value == null)
                        this.privacyPolicyPage.logoPicture.Image = QlmControlResourceBitmaps.shield_lock_blue;
                    else
                        this.privacyPolicyPage.logoPicture.Image = value;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// This is an alias hidden from the property grid and from XML serialization. Both
        /// accessors forward to QlmUserRegistrationPageTitleImage, so its null fallback and
        /// try/catch apply here too.
        /// </summary>
        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the title of the User Registration page (32x32)")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResources.user")]
        [Browsable(false)]
        [System.Xml.Serialization.XmlIgnore()]
        public Image QlmUserRegistrationPageTitle
        {
            get { return this.QlmUserRegistrationPageTitleImage; }
            set { this.QlmUserRegistrationPageTitleImage = value; }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the title of the User Registration page (32x32)")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.user_registration_blue")]
        public Image QlmUserRegistrationPageTitleImage
        {
            // Reads and writes registerUserPage.logoPicture directly. Null becomes
            // user_registration_blue.
            get { return registerUserPage.logoPicture.Image; }
            set
            {
                try
                {
                    if (value == null)
                        this.registerUserPage.logoPicture.Image = QlmControlResourceBitmaps.user_registration_blue;
                    else
                        this.registerUserPage.logoPicture.Image = value;
                }
                catch
                {
                }
            }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the title of the Floating License page (32x32)")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.floating_license_blue")]
        public Image QlmFloatingLicensePageTitleImage
        {
            // Reads and writes floatingLicensePage.headerPicture directly. Null becomes
            // floating_license_blue.
            get { return floatingLicensePage.headerPicture.Image; }
            set
            {
                try
                {
                    if (value == null)
                        this.floatingLicensePage.headerPicture.Image = QlmControlResourceBitmaps.floating_license_blue;
                    else
                        this.floatingLicensePage.headerPicture.Image = value;
                }
                catch
                {
                }
            }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image to display when an operation results in an error. The image should be 48x48.")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.shield_error_48x48_blue")]
        public Image QlmResultErrorImage48
        {
            // The six result images map to fields as follows: A is error 48, B is warning 48, C is
            // success 48, D is error 24, E is warning 24 and F is success 24.
            // ApplyWelcomeTitleImage and ApplyPageTitleImages rely on this mapping.
            get { return iconImageA; }
            // The field is assigned before QlmImagesUpdate runs, so the update sees the new image.
            // That includes the fallback image when null was passed.
            set { iconImageA = (value == null ? QlmControlResourceBitmaps.shield_error_48x48_blue : value); this.QlmImagesUpdate(); }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image to display when an operation results in a warning. The image should be 48x48.")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.cloud_alert_48x48_blue")]
        public Image QlmResultWarningImage48
        {
            get { return iconImageB; }
            set { iconImageB = (value == null ? QlmControlResourceBitmaps.cloud_alert_48x48_blue : value); this.QlmImagesUpdate(); }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image to display when an operation results in success. The image should be 48x48.")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.cloud_check_48x48_blue")]
        public Image QlmResultSuccessImage48
        {
            get { return iconImageC; }
            set { iconImageC = (value == null ? QlmControlResourceBitmaps.cloud_check_48x48_blue : value); this.QlmImagesUpdate(); }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image to display when an operation results in an error. The image should be 24x24.")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.shield_error_24x24_blue")]
        public Image QlmResultErrorImage24
        {
            get { return iconImageD; }
            // The 24x24 setters call QlmImagesUpdated24 rather than QlmImagesUpdate. Each group of
            // three refreshes through its own method.
            set { iconImageD = (value == null ? QlmControlResourceBitmaps.shield_error_24x24_blue : value); this.QlmImagesUpdated24(); }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image to display when an operation results in a warning. The image should be 24x24.")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.cloud_alert_24x24_blue")]
        public Image QlmResultWarningImage24
        {
            get { return iconImageE; }
            set { iconImageE = (value == null ? QlmControlResourceBitmaps.cloud_alert_24x24_blue : value); this.QlmImagesUpdated24(); }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image to display when an operation results in success. The image should be 24x24.")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.cloud_check_24x24_blue")]
        public Image QlmResultSuccessImage24
        {
            get { return iconImageF; }
            set { iconImageF = (value == null ? QlmControlResourceBitmaps.cloud_check_24x24_blue : value); this.QlmImagesUpdated24(); }
        }

        /// <summary>
        /// Puts the 48x48 success image, iconImageC, into the welcome page logo. It does nothing if
        /// the page or its picture box is null.
        /// </summary>
        private void ApplyWelcomeTitleImage()
        {
            if (welcomePage != null)
            {
                if (welcomePage.pictureLogo != null)
                {
                    this.welcomePage.pictureLogo.Image = iconImageC;
                }
            }
        }

        /// <summary>
        /// Puts the 24x24 success image, iconImageF, into the online infoIcon and the offline
        /// StatusIcon. It puts the 48x48 success image, iconImageC, into the online alertIcon and
        /// the offline InfoIcon.
        /// </summary>
        private void ApplyPageTitleImages()
        {
            // Each nested null check skips only its own assignment. A missing icon on one page
            // does not stop the other pages from being updated.
            if (onlineActivationPage != null)
            {
                if (onlineActivationPage.infoIcon != null)
                {
                    this.onlineActivationPage.infoIcon.Image = iconImageF;
                }
            }

            if (offlineActivationPage != null)
            {
                if (offlineActivationPage.StatusIcon != null)
                {
                    this.offlineActivationPage.StatusIcon.Image = iconImageF;
                }
            }

            if (onlineActivationPage != null)
            {
                if (onlineActivationPage.alertIcon != null)
                {
                    this.onlineActivationPage.alertIcon.Image = iconImageC;
                }
            }

            if (offlineActivationPage != null)
            {
                if (offlineActivationPage.InfoIcon != null)
                {
                    this.offlineActivationPage.InfoIcon.Image = iconImageC;
                }
            }
        }

        /// <summary>
        /// The multi-line default text holds sample locations for the floating license source. The
        /// accessors pass the text straight through to captionLabel, with no null fallback and no
        /// try/catch.
        /// </summary>
        [Category("6. QLM License Properties - On Premise Floating Licenses")]
        [Description("Caption of the Floating License Page")]
        [DefaultValue(typeof(string),
            @"Xml example: \\yourserver\yourshare\floatlicense.xml
Ms-Access example: \\yourserver\yourshare\floatlicense.mdb
SQL Server example: Data Source=localhost;Initial Catalog=qlmFloating")]
        public string QlmFloatingLicensePageCaption2
        {
            get { return floatingLicensePage.captionLabel.Text; }
            set { floatingLicensePage.captionLabel.Text = value; }
        }

        [Category("6. QLM License Properties - On Premise Floating Licenses")]
        [Description("Foreground color of the Floating License caption.")]
        [DefaultValue(typeof(Color), "255,220,232,245")]
        public Color QlmFloatingLicenseCaptionForeColor
        {
            // Although both use the word caption, this property and the font property below style
            // hintLabel, not the captionLabel used by QlmFloatingLicensePageCaption2.
            get { return floatingLicensePage.hintLabel.ForeColor; }
            set
            {
                try
                {
                    floatingLicensePage.hintLabel.ForeColor = value;
                    // UpdateStyles is called on the wizard control itself, and only runs if the
                    // label assignment did not throw.
                    this.UpdateStyles();
                }
                catch
                {
                }
            }
        }

        [Category("6. QLM License Properties - On Premise Floating Licenses")]
        [Description("Font of the Floating License caption.")]
        [DefaultValue(typeof(Font), "Calibri, 12pt")]
        public Font QlmFloatingLicenseCaptionFont
        {
            get { return floatingLicensePage.hintLabel.Font; }
            set
            {
                try
                {
                    floatingLicensePage.hintLabel.Font = value;
                    this.UpdateStyles();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Verbose reads and writes the isBusy field. The Hidden setting keeps the designer from
        /// writing this value into generated initialization code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Verbose
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
            }
        }

        /// <summary>
        /// A plain pass-through to dpiScale with no range check, so zero or negative values are
        /// stored as given.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public decimal ScaleFactor
        {
            get { return dpiScale; }
            set { dpiScale = value; }
        }

        /// <summary>
        /// Hidden from the property grid and excluded from XML serialization. It can only be set
        /// from code.
        /// </summary>
        [Category("3. QLM License Wizard - Behavior Properties")]
        [Description("Full path to the license bundle file. The bundle file contains a list of associated licenses installed on one system.")]
        [DefaultValue(typeof(string), @"")]
        [System.Xml.Serialization.XmlIgnore()]
        [Browsable(false)]
        public string QlmBundleFile
        {
            get { return bundleFile; }
            // Reset runs on every assignment, even when the path is unchanged. Whether the bundle
            // is used is decided later, when InitializePageOrder and AddPages check the file on
            // disk.
            set { bundleFile = value; Reset(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public QlmWizardControl.EPrivacyConsentStatus PrivacyConsent
        {
            get { return privacyConsentStatus; }
            set { privacyConsentStatus = value; }
        }

        /// <summary>
        /// CheckConnection writes this property, so after a check it holds the latest Online or
        /// Offline result.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public QlmWizardControl.EConnectionStatus ConnectionStatus
        {
            get { return connectionStatus; }
            set { connectionStatus = value; }
        }
        #endregion

        #region Internal properties

        /// <summary>
        /// IsUnlocked is backed by isPrivacyConsentRequired and is visible only inside this
        /// assembly.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool IsUnlocked
        {
            get { return isPrivacyConsentRequired; }
            set { isPrivacyConsentRequired = value; }
        }
        #endregion

        #region Multi-Page Properties
        /// <summary>
        /// A plain field accessor. Setting it neither pushes onto navigationStack nor shows or
        /// hides any page. Only the navigation methods below change the history.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public QlmWizardPage CurrentPage
        {
            get
            {
                return currentPage;
            }
            set
            {
                currentPage = value;
            }
        }
        #endregion

        #region Pages

        /// <summary>
        /// Assigns the page index numbers for one of two layouts, depending on whether a bundle
        /// file is present. It then clears the back-navigation history.
        /// </summary>
        private void InitializePageOrder()
        {
            // The path must be non-empty and must name a file that exists when this runs. A path
            // to a missing file takes the else branch, exactly like an empty path.
            if (!string.IsNullOrEmpty(this.QlmBundleFile) && System.IO.File.Exists(this.QlmBundleFile))
            {
                // Every index is one higher than in the else branch, which leaves position 0 for
                // the bundle page that AddPages inserts first. For example,
                // pageIndexActivationMethod is 4 here and 3 below, and in both cases that is where
                // AddPages puts activationMethodPage.
                noPageIndex = 0;
                currentPageIndex = 1;
                firstPageIndex = 2;
                eighthPageIndex = 3;
                pageIndexActivationMethod = 4;
                pageIndexRegisterUser = 5;
                fourthPageIndex = 6;
                fifthPageIndex = 7;
                pageIndexDeactivation = 8;
                pageIndexOfflineActivation = 9;
                // These two codes are 99 and 100 in both branches, so the bundle shift does not
                // affect them.
                ninetyNinthCode = 99;
                hundredthCode = 100;
            }
            else
            {
                noPageIndex = -1;
                currentPageIndex = 0;
                firstPageIndex = 1;
                eighthPageIndex = 2;
                pageIndexActivationMethod = 3;
                pageIndexRegisterUser = 4;
                fourthPageIndex = 5;
                fifthPageIndex = 6;
                pageIndexDeactivation = 7;
                pageIndexOfflineActivation = 8;
                ninetyNinthCode = 99;
                hundredthCode = 100;
            }

            // With the history empty and currentPageIndex2 at 0, both back methods return early
            // until currentPageIndex2 changes again.
            navigationStack.Clear();
            currentPageIndex2 = 0;
        }

        /// <summary>
        /// Checks the connection and returns Online or Offline. It stores the same value in
        /// ConnectionStatus, and the text written by the tester comes back through result.
        /// </summary>
        public QlmWizardControl.EConnectionStatus CheckConnection(out string result)
        {
            // Runs before result and serverDate are set up, so the preparation step always comes
            // before the test.
            ConnectionPreparer.ysa(this);
            result = string.Empty;
            // serverDate is filled in by reference only for this call. Its value is discarded when
            // the method returns.
            DateTime serverDate = default;
            if (ConnectionTester.tab(SelfHolder4042.ybi(this), string.Empty, ref result, ref serverDate))
            {
                ConnectionStatus = QlmWizardControl.EConnectionStatus.Online;
            }
            else
            {
                ConnectionStatus = QlmWizardControl.EConnectionStatus.Offline;
            }
            // Returns the backing field that the ConnectionStatus setter just wrote, so the
            // returned value matches the stored status.
            return connectionStatus;
        }

        /// <summary>
        /// Rebuilds pageList in display order. Each page is passed to SelfHolder4122.yby together
        /// with this control.
        /// </summary>
        protected void AddPages()
        {
            // Clearing first means repeated calls rebuild the list instead of adding duplicate
            // pages.
            pageList.Clear();

            // Uses the same existence test as InitializePageOrder, so the bundle page is added
            // exactly when the indices were shifted.
            if (!string.IsNullOrEmpty(this.QlmBundleFile) && System.IO.File.Exists(this.QlmBundleFile))
            {
                pageList.Add(bundlePage);
                SelfHolder4122.yby(bundlePage, this);
            }

            // welcomePage is added to the list even when it is null. The null check below only
            // skips the yby call.
            pageList.Add(welcomePage);
            if (welcomePage != null)
            {
                SelfHolder4122.yby(welcomePage, this);
            }

            // The remaining pages have no null check. The order that follows is EULA, floating
            // license, activation method, privacy policy, user registration, online activation,
            // offline activation and deactivation.
            pageList.Add(eulaPage);
            SelfHolder4122.yby(eulaPage, this);

            pageList.Add(floatingLicensePage);
            SelfHolder4122.yby(floatingLicensePage, this);

            pageList.Add(activationMethodPage);
            SelfHolder4122.yby(activationMethodPage, this);

            pageList.Add(privacyPolicyPage);
            SelfHolder4122.yby(privacyPolicyPage, this);

            pageList.Add(registerUserPage);
            SelfHolder4122.yby(registerUserPage, this);

            pageList.Add(onlineActivationPage);
            SelfHolder4122.yby(onlineActivationPage, this);

            pageList.Add(offlineActivationPage);
            SelfHolder4122.yby(offlineActivationPage, this);

            pageList.Add(deactivationPage);
            SelfHolder4122.yby(deactivationPage, this);
        }

        /// <summary>
        /// Sets backButton2.Enabled from the argument, then passes statusLabel to
        /// SelfHolder485.uux.
        /// </summary>
        internal void SetActivateOnlineEnabled(bool enabled)
        {
            backButton2.Enabled = enabled;
            SelfHolder485.uux(statusLabel);
        }

        /// <summary>
        /// Steps back one entry in navigationStack, updates the navigation buttons through yvi, and
        /// hides and then re-shows the resulting current page.
        /// </summary>
        internal void NavigateBack()
        {
            // When currentPageIndex2 is 0, the page and the stack are left as they are, and yvi is
            // called with false before returning.
            if (currentPageIndex2 == 0)
            {
                NavigationButtonUpdater.yvi(this, false);
                return;
            }

            // This moves to the entry below the top and pops the top, stepping back one page. For
            // example, [A,B,C] becomes [A,B] with current B.
            if (navigationStack.Count > 1)
            {
                currentPage = navigationStack[navigationStack.Count - 2];
                if (navigationStack.Count > 1)
                {
                    navigationStack.RemoveAt(navigationStack.Count - 1);
                }
            }

            // Passes true only when at least two entries remain, so a further back step is still
            // possible. For example, going from [A,B] to [A] passes false.
            NavigationButtonUpdater.yvi(this, navigationStack.Count > 1);
            // With one entry or none on the stack, currentPage is unchanged but still goes through
            // this hide-and-show cycle.
            currentPage.Hide();
            currentPage.Show();
        }

        /// <summary>
        /// Works like NavigateBack, but hides the chosen page before the stack is popped and shows
        /// it only after the buttons are updated. With currentPageIndex2 at 0 it hides backButton2
        /// instead.
        /// </summary>
        internal void NavigateBackAndHide()
        {
            if (currentPageIndex2 == 0)
            {
                backButton2.Visible = false;
                return;
            }

            // With two or more entries, the page below the top becomes current. For example, [A,B]
            // selects A, hides A, removes B to leave [A], calls yvi with false, and shows A.
            if (navigationStack.Count > 1)
            {
                currentPage = navigationStack[navigationStack.Count - 2];
            }
            else
            {
                // With exactly one entry, that entry stays current and nothing is removed, so the
                // page is simply hidden and shown again. An empty stack makes this index -1.
                currentPage = navigationStack[navigationStack.Count - 1];
            }

            currentPage.Hide();

            if (navigationStack.Count > 1)
            {
                navigationStack.RemoveAt(navigationStack.Count - 1);
            }

            // The button state is set from the stack count after the pop, and this happens before
            // the page becomes visible again.
            NavigationButtonUpdater.yvi(this, navigationStack.Count > 1);
            currentPage.Show();
        }

        #endregion

    }
}
