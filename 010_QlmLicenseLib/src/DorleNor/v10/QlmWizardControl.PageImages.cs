/*
 * Exposes the wizard's page captions, floating-license checkbox settings, page and button images,
 * result icons and a few runtime flags as designer-visible properties. Most properties forward
 * straight to a control on one of the wizard pages, so they only work once that page object
 * exists. Some guard against a missing page and return an empty value or drop the assignment;
 * others have no guard. Image setters treat null as a request for a built-in resource image and
 * usually swallow exceptions. The six result-image properties keep their images in fields and then
 * push images to the pages through ApplyWelcomeResultImage and ApplyPageResultImages.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Resources;


namespace DorleNor.v10
{
    public partial class QlmWizardControl : System.Windows.Forms.UserControl, System.ComponentModel.ISupportInitialize
    {

        #region Wizard Properties.

        /// <summary>
        /// The numeric prefixes in the category names make the property grid, which sorts
        /// categories alphabetically, list the groups in numbered order. The DefaultValue text is
        /// what the grid compares against to decide whether the caption is shown as changed and
        /// whether the designer writes it out.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Caption of the Offline Activation Page")]
        [DefaultValue("To activate your license offline, enter your Activation Key and Computer Key then click Activate. If you have a smartphone with internet access, you can get your Computer Key by clicking the scan QR code below.")]
        public string QlmOfflineActivationPageCaption
        {
            // Neither accessor checks offlineActivationPage, so reading or writing this caption
            // before that page is created throws a NullReferenceException.
            get { return offlineActivationPage.headingLabel.Text; }
            set
            {
                offlineActivationPage.headingLabel.Text = value;
            }
        }
        /// <summary>
        /// Both accessors tolerate a missing welcomePage: the getter returns string.Empty and the
        /// setter discards the value, so a caption assigned before the page exists is not kept
        /// anywhere.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Caption of the Welcome Page")]
        [DefaultValue("This wizard guides you through the steps required to activate your license.")]
        public string QlmWelcomePageCaption
        {
            get { if (welcomePage != null) { return welcomePage.infoLabel.Text; } else { return string.Empty; } }
            set { if (welcomePage != null) { welcomePage.infoLabel.Text = value; } }
        }

        [Category("6. QLM License Properties - On Premise Floating Licenses")]
        [Description("Caption of the Floating License Page")]
        [DefaultValue("Select the location of the Floating License database and click Register.\r\nThe location should be specified as a UNC path for MS-Access or XML.")]
        public string QlmFloatingLicensePageCaption
        {
            // Forwards directly to the floating page's description label with no null guard, so
            // floatingLicensePage must already exist.
            get { return floatingLicensePage.descriptionLabel.Text; }
            set { floatingLicensePage.descriptionLabel.Text = value; }
        }

        /// <summary>
        /// Only the backing field changes here; no control is touched, so the value matters only
        /// where floatingLicenseFilename is read.
        /// </summary>
        [Category("6. QLM License Properties - On Premise Floating Licenses")]
        [Description("Default filename of the XML floating license file.")]
        [DefaultValue("qlmFloating.xml")]
        public string QlmFloatingLicenseFilename
        {
            get { return floatingLicenseFilename; }
            set { floatingLicenseFilename = value; }
        }
        /// <summary>
        /// Field-backed property that also mirrors its value onto the welcome page checkbox when
        /// that page exists.
        /// </summary>
        [Category("6. QLM License Properties - On Premise Floating Licenses")]
        [Description("Default state of the floating license checkbox.")]
        [DefaultValue(false)]
        public bool QlmFloatingLicenseCheckBoxDefaultState
        {
            get { return floatingLicenseCheckBoxDefaultState; }
            set
            {
                // Storing the field first means the getter returns the assigned state even while
                // welcomePage is still null.
                floatingLicenseCheckBoxDefaultState = value;
                if (welcomePage != null)
                {
                    // Setting Checked raises the checkbox's CheckedChanged event whenever the
                    // state actually changes, so any handler attached to it runs during this
                    // assignment.
                    welcomePage.floatingLicenseCheckBox.Checked = value;
                }

            }

        }
        /// <summary>
        /// Same pattern as the checkbox state: the field keeps the caption and the getter reads the
        /// field, not the checkbox text.
        /// </summary>
        [Category("6. QLM License Properties - On Premise Floating Licenses")]
        [Description("Caption of the floating license checkbox.")]
        [DefaultValue("Floating License")]
        public string QlmFloatingLicenseCheckBoxCaption
        {
            get { return floatingLicenseCheckBoxCaption; }
            set
            {
                floatingLicenseCheckBoxCaption = value;
                if (welcomePage != null)
                {
                    welcomePage.floatingLicenseCheckBox.Text = value;
                }
            }
        }
        /// <summary>
        /// Same field-then-control pattern; the getter reports the stored flag, which can differ
        /// from the checkbox's real Visible value if the checkbox was changed directly.
        /// </summary>
        [Category("6. QLM License Properties - On Premise Floating Licenses")]
        [Description("Visibility of the floating license checkbox.")]
        [DefaultValue(false)]
        public bool QlmFloatingLicenseCheckBoxVisible
        {
            get { return floatingLicenseCheckBoxVisible; }
            set
            {
                floatingLicenseCheckBoxVisible = value;
                if (welcomePage != null)
                {
                    welcomePage.floatingLicenseCheckBox.Visible = value;
                }
            }

        }




        /// <summary>
        /// The wizard logo is stored in wizardBanner and shown in logoPictureBox; a null value
        /// shows the built-in gray and blue logo instead.
        /// </summary>
        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Logo of the wizard control (90x60)")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.logo_90x60_gray_blue")]
        public System.Drawing.Image QlmWizardLogo
        {
            get { return wizardBanner; }
            set
            {

                try
                {
                    // The raw value, including null, goes into wizardBanner before the null test,
                    // so after assigning null the getter returns null while the picture box shows
                    // the default resource.
                    wizardBanner = value;
                    if (value != null)
                    {
                        logoPictureBox.Image = value;
                    }
                    else
                    {
                        logoPictureBox.Image = global::DorleNor.Properties.Resources.logo_90x60_gray_blue;
                    }
                    // Refresh invalidates and immediately repaints the whole control and its
                    // children, so the new logo appears without waiting for the next paint cycle.
                    Refresh();


                }
                catch (ObjectDisposedException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }



        /// <summary>
        /// The getter returns null while welcomePage is missing; the setter then does nothing, so
        /// an image assigned that early is not remembered.
        /// </summary>
        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the welcome page title (32x32)")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.qlm_logo_blue")]
        public System.Drawing.Image QlmWelcomePageTitleImage
        {
            get { if (welcomePage != null) { return welcomePage.iconPictureBox.Image; } else { return null; } }
            set
            {
                try
                {
                    if (welcomePage != null)
                    {
                        // Null selects the built-in blue logo resource, so clearing the property
                        // in the grid restores the default picture.
                        if (value != null)
                        {
                            this.welcomePage.iconPictureBox.Image = value;
                        }
                        else
                        {
                            this.welcomePage.iconPictureBox.Image = global::DorleNor.Properties.Resources.qlm_logo_blue;
                        }

                    }
                }
                catch
                {
                    //ignore, not setup yet
                }
            }
        }
        /// <summary>
        /// Same guarded pattern as the title image, applied to the welcome page's primary button;
        /// null restores activate_48x48_blue.
        /// </summary>
        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed in the Activate button on the welcome page (48x48)")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.activate_48x48_blue")]
        public System.Drawing.Image QlmWelcomePageActivateImage
        {
            get { if (welcomePage != null) { return welcomePage.primaryButton.Image; } else { return null; } }
            set
            {
                try
                {
                    if (welcomePage != null)
                    {
                        if (value != null)
                        {
                            this.welcomePage.primaryButton.Image = value;
                        }
                        else
                        {
                            this.welcomePage.primaryButton.Image = global::DorleNor.Properties.Resources.activate_48x48_blue;
                        }

                    }
                }
                catch
                {
                    //ignore, not setup yet
                }
            }
        }

        /// <summary>
        /// Same guarded pattern for the welcome page's secondary button; null restores
        /// deactivate_48x48_blue.
        /// </summary>
        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed in the Deactivate button on the welcome page (48x48)")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.deactivate_48x48_blue")]
        public System.Drawing.Image QlmWelcomePageDeactivateImage
        {
            get { if (welcomePage != null) { return welcomePage.secondaryButton.Image; } else { return null; } }
            set
            {
                try
                {
                    if (welcomePage != null)
                    {
                        if (value != null)
                        {
                            this.welcomePage.secondaryButton.Image = value;
                        }
                        else
                        {
                            this.welcomePage.secondaryButton.Image = global::DorleNor.Properties.Resources.deactivate_48x48_blue;
                        }

                    }
                }
                catch
                {
                    //ignore, not setup yet
                }
            }
        }

        /// <summary>
        /// Hidden from the property grid by Browsable(false). There is no null check on welcomePage
        /// and no fallback, so assigning null clears the heading label's image.
        /// </summary>
        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the product name (32x32)")]
        [DefaultValue(typeof(System.Drawing.Image), "QlmControlResources.activate_32x32_orange")]
        [Browsable(false)]
        public System.Drawing.Image QlmProductImage
        {
            get { return welcomePage.headingLabel.Image; }
            set { welcomePage.headingLabel.Image = value; }
        }

        /// <summary>
        /// The getter has no guard and throws if activationMethodPage is null; the setter's catch
        /// absorbs that same failure.
        /// </summary>
        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the Activation Method title (32x32)")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.activate_method_blue")]
        public System.Drawing.Image QlmActivationMethodTitleImage
        {
            get { return activationMethodPage.IconPictureBox.Image; }
            set
            {
                try
                {
                    if (value != null)
                    {
                        this.activationMethodPage.IconPictureBox.Image = value;
                    }
                    else
                    {
                        this.activationMethodPage.IconPictureBox.Image = global::DorleNor.Properties.Resources.activate_method_blue;
                    }

                    // Only the activation method page is repainted, not the whole wizard control.
                    this.activationMethodPage.Refresh();
                }
                catch
                {
                    //ignore, not setup yet
                }
            }
        }

       

        /// <summary>
        /// Stores the image in pageBackground, replacing null with the send_blue resource; no
        /// control is updated by this setter, so the image is used only where pageBackground is
        /// read.
        /// </summary>
        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed on the 'Send me a code' button of the Activation by Email popup (24x24)")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.send_blue")]
        public Image QlmAuthSendCodeImage
        {
            get { return pageBackground; }
            // Because null is replaced before storing, the getter never returns null after any
            // assignment through this setter.
            set { pageBackground = value == null ? Properties.Resources.send_blue : value; }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed on the 'User/Password' button of the Activation by Email popup (24x24)")]
        [DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.user_auth_blue")]
        public Image QlmAuthUserPasswordImage
        {
            // Same store-with-fallback pattern as the send-code image, using pageBanner and the
            // user_auth_blue resource.
            get { return pageBanner; }
            set { pageBanner = value == null ? Properties.Resources.user_auth_blue : value; }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed in the Activate Online button on the Activation Method page (48x48)")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.activate_48x48_blue")]
        public System.Drawing.Image QlmActivationMethodActivateOnlineImage
        {
            // The getter reads the online button directly and throws if activationMethodPage has
            // not been created; the setter's empty catch hides that case.
            get { return activationMethodPage.onlineButton.Image; }
            set
            {
                try
                {
                    if (value != null)
                    {
                        // This default is the same activate_48x48_blue resource used by the
                        // welcome page's Activate button.
                        activationMethodPage.onlineButton.Image = value;
                    }
                    else
                    {
                        activationMethodPage.onlineButton.Image = global::DorleNor.Properties.Resources.activate_48x48_blue;
                    }
                }
                catch
                {
                }
            }
        }
        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed in the Activate Offline button on the Activation Method page (48x48)")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.cloud_offline_48x48_blue")]
        public System.Drawing.Image QlmActivationMethodActivateOfflineImage
        {
            // Mirrors the online button property for offlineButton, falling back to
            // cloud_offline_48x48_blue on null.
            get { return activationMethodPage.offlineButton.Image; }
            set
            {
                try
                {
                    if (value != null)
                    {
                        activationMethodPage.offlineButton.Image = value;
                    }
                    else
                    {
                        activationMethodPage.offlineButton.Image = global::DorleNor.Properties.Resources.cloud_offline_48x48_blue;
                    }
                }
                catch
                {
                }
            }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the title of the Online Activation page (32x32)")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.activate_32x32_blue")]
        public System.Drawing.Image QlmActivateOnlinePageTitleImage
        {
            // Forwards to headerIcon on the online activation page; null restores
            // activate_32x32_blue and failures are silently ignored.
            get { return onlineActivationPage.headerIcon.Image; }
            set
            {
                try
                {
                    if (value != null)
                    {
                        onlineActivationPage.headerIcon.Image = value;
                    }
                    else
                    {
                        onlineActivationPage.headerIcon.Image = global::DorleNor.Properties.Resources.activate_32x32_blue;
                    }
                }
                catch
                {
                }
            }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the title of the Offline Activation page (32x32)")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.cloud_offline_32x32_blue")]
        public System.Drawing.Image QlmActivateOfflinePageTitleImage
        {
            // Forwards to LogoPicture on the offline activation page; null restores
            // cloud_offline_32x32_blue.
            get { return offlineActivationPage.LogoPicture.Image; }
            set
            {
                try
                {
                    if (value != null)
                    {
                        offlineActivationPage.LogoPicture.Image = value;
                    }
                    else
                    {
                        offlineActivationPage.LogoPicture.Image = global::DorleNor.Properties.Resources.cloud_offline_32x32_blue;
                    }
                }
                catch
                {
                }
            }
        }


        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the title of the Deactivation page (32x32)")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.deactivate_32x32_blue")]
        public System.Drawing.Image QlmDeactivatePageTitleImage
        {
            // Forwards to logoPicture on the deactivation page; null restores
            // deactivate_32x32_blue.
            get { return deactivationPage.logoPicture.Image; }
            set
            {
                try
                {
                    if (value != null)
                    {
                        deactivationPage.logoPicture.Image = value;
                    }
                    else
                    {
                        deactivationPage.logoPicture.Image = global::DorleNor.Properties.Resources.deactivate_32x32_blue;
                    }
                }
                catch
                {
                }
            }
        }




        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the title of the EULA page (32x32)")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.eula_blue")]
        public System.Drawing.Image QlmEULAPageTitleImage
        {
            // Forwards to the EULA page's icon picture box; null restores eula_blue.
            get { return eulaPage.iconPictureBox.Image; }
            set
            {
                try
                {
                    if (value != null)
                    {
                        eulaPage.iconPictureBox.Image = value;
                    }
                    else
                    { 
                        eulaPage.iconPictureBox.Image = global::DorleNor.Properties.Resources.eula_blue;
                    }
                }
                catch
                {
                }
            }
        }


        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the title of the Privacy Policy page (32x32)")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.shield_lock_blue")]
        public System.Drawing.Image QlmPrivacyPolicyPageTitleImage
        {
            // Forwards to the privacy policy page's icon picture box; null restores
            // shield_lock_blue.
            get { return privacyPolicyPage.iconPictureBox.Image; }
            set
            {

                try
                {
                    if (value != null)
                    {
                        privacyPolicyPage.iconPictureBox.Image = value;
                    }
                    else
                    {
                        privacyPolicyPage.iconPictureBox.Image = Properties.Resources.shield_lock_blue;
                    }
                }
                catch
                {
                }
            }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the title of the User Registration page (32x32)")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResources.user")]
        [XmlIgnore]
        [Browsable(false)]
        public System.Drawing.Image QlmUserRegistrationPageTitle
        {
            // Hidden from the grid and from XML serialisation. It forwards to
            // registerUserPage.logoPicture.Image without a null check.
            get { return registerUserPage.logoPicture.Image; }
            // Unlike QlmUserRegistrationPageTitleImage, null is stored as-is instead of being
            // replaced by a resource; both properties write the same picture box, so whichever is
            // set last decides the picture.
            set { registerUserPage.logoPicture.Image = value; }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the title of the User Registration page (32x32)")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.user_registration_blue")]
        public System.Drawing.Image QlmUserRegistrationPageTitleImage
        {
            // Shares registerUserPage.logoPicture with QlmUserRegistrationPageTitle, so both
            // getters always return the same image.
            get { return registerUserPage.logoPicture.Image; }
            set
            {
                try
                {
                    if (value != null)
                    {
                        registerUserPage.logoPicture.Image = value;
                    }
                    else
                    {
                        // Null restores user_registration_blue; the empty catch keeps a missing
                        // registerUserPage from raising an error during assignment.
                        registerUserPage.logoPicture.Image = global::DorleNor.Properties.Resources.user_registration_blue;
                    }
                }
                catch
                {
                }
            }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image displayed next to the title of the Floating License page (32x32)")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.floating_license_blue")]
        public System.Drawing.Image QlmFloatingLicensePageTitleImage
        {
            // The getter throws if floatingLicensePage is null; the setter restores
            // floating_license_blue on null and swallows any failure.
            get { return floatingLicensePage.headerIcon.Image; }
            set { try {
                    if(value != null)
                    {
                        floatingLicensePage.headerIcon.Image = value;
                    }
                    else {
                        floatingLicensePage.headerIcon.Image = Properties.Resources.floating_license_blue;
                    }
                }
                catch
                {

                }
            }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image to display when an operation results in an error. The image should be 48x48.")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.shield_error_48x48_blue")]
        public System.Drawing.Image QlmResultErrorImage48
        {
            // Getter returns welcomeIcon, which holds whatever was last assigned here, or the
            // resource substituted for null.
            get { return welcomeIcon; }
            // After storing, ApplyWelcomeResultImage runs, but that method writes activationIcon
            // to the welcome page, so this call only re-applies the success image on screen.
            set { welcomeIcon = (value == null) ? global::DorleNor.Properties.Resources.shield_error_48x48_blue : value; ApplyWelcomeResultImage(); }
        }
        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image to display when an operation results in a warning. The image should be 48x48.")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.cloud_alert_48x48_blue")]
        public System.Drawing.Image QlmResultWarningImage48
        {
            // bundleIcon holds the 48x48 warning image; the follow-up ApplyWelcomeResultImage call
            // likewise displays activationIcon, not this field.
            get { return bundleIcon; }
            set { bundleIcon = (value == null) ? global::DorleNor.Properties.Resources.cloud_alert_48x48_blue : value; ApplyWelcomeResultImage(); }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image to display when an operation results in success. The image should be 48x48.")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.cloud_check_48x48_blue")]
        public System.Drawing.Image QlmResultSuccessImage48
        {
            // activationIcon is the field ApplyWelcomeResultImage displays on the welcome page,
            // and ApplyPageResultImages also shows it on infoIcon and statusIcon.
            get { return activationIcon; }
            set { activationIcon = (value == null) ? global::DorleNor.Properties.Resources.cloud_check_48x48_blue : value; ApplyWelcomeResultImage(); }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image to display when an operation results in an error. The image should be 24x24.")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.shield_error_24x24_blue")]
        public System.Drawing.Image QlmResultErrorImage24
        {
            get { return registerIcon; }
            // registerIcon holds the 24x24 error image; ApplyPageResultImages then writes
            // floatingIcon and activationIcon to the pages, not this field.
            set { registerIcon = (value == null) ? global::DorleNor.Properties.Resources.shield_error_24x24_blue : value; ApplyPageResultImages(); }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image to display when an operation results in a warning. The image should be 24x24.")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.cloud_alert_24x24_blue")]
        public System.Drawing.Image QlmResultWarningImage24
        {
            get { return onlineIcon; }
            // onlineIcon holds the 24x24 warning image; the follow-up ApplyPageResultImages call
            // reads only floatingIcon and activationIcon.
            set { onlineIcon = (value == null) ? global::DorleNor.Properties.Resources.cloud_alert_24x24_blue : value; ApplyPageResultImages(); }
        }

        [Category("2. QLM License Wizard - Image Properties")]
        [Description("Image to display when an operation results in success. The image should be 24x24.")]
        [DefaultValue(typeof(System.Drawing.Image), "DorleNor.QlmControlResourceBitmaps.cloud_check_24x24_blue")]
        public System.Drawing.Image QlmResultSuccessImage24
        {
            // floatingIcon is what ApplyPageResultImages puts on the online page's helpIcon and
            // the offline page's iconBox.
            get { return floatingIcon; }
            set { floatingIcon = (value == null) ? global::DorleNor.Properties.Resources.cloud_check_24x24_blue : value; ApplyPageResultImages(); }
        }

        /// <summary>
        /// Copies activationIcon into welcomePage.logoPictureBox. The two nested null checks make
        /// it safe to call before the welcome page or its picture box exists; in that case it is a
        /// no-op.
        /// </summary>
        private void ApplyWelcomeResultImage()
        {

            if (welcomePage != null)
            {
                if (welcomePage.logoPictureBox != null)
                {
                    welcomePage.logoPictureBox.Image = activationIcon;
                }
            }
        }

        /// <summary>
        /// Performs four independent guarded assignments: floatingIcon goes to the online helpIcon
        /// and offline iconBox, and activationIcon goes to the online infoIcon and offline
        /// statusIcon.
        /// </summary>
        private void ApplyPageResultImages()
        {

            // Each page is checked on its own, so a missing page skips only its assignments. For
            // example, with only offlineActivationPage created, iconBox gets floatingIcon and
            // statusIcon gets activationIcon, while both online assignments are skipped.
            if (onlineActivationPage != null)
            {
                if (onlineActivationPage.helpIcon != null)
                {
                    onlineActivationPage.helpIcon.Image = floatingIcon;
                }
            }
            if (offlineActivationPage != null)
            {
                if (offlineActivationPage.iconBox != null)
                {
                    offlineActivationPage.iconBox.Image = floatingIcon;
                }
            }
            if (onlineActivationPage != null)
            {
                if (onlineActivationPage.infoIcon != null)
                {
                    onlineActivationPage.infoIcon.Image = activationIcon;
                }
            }
            if (offlineActivationPage != null)
            {
                if (offlineActivationPage.statusIcon != null)
                {
                    offlineActivationPage.statusIcon.Image = activationIcon;
                }
            }
        }



        /// <summary>
        /// Controls the floating page's hint label. In the default text each escaped pair of
        /// backslashes becomes two backslashes, producing the UNC-style path examples, and \r\n
        /// splits the examples onto separate lines.
        /// </summary>
        [Category("6. QLM License Properties - On Premise Floating Licenses")]
        [Description("Caption of the Floating License Page")]
        [DefaultValue("Xml example: \\\\yourserver\\yourshare\\floatlicense.xml\r\nMs-Access example: \\\\yourserver\\yourshare\\floatlicense.mdb\r\nSQL Server example: Data Source=localhost;Initial Catalog=qlmFloating")]

        public string QlmFloatingLicensePageCaption2
        {
            // No null guard: floatingLicensePage must exist before this caption is read or
            // written.
            get { return floatingLicensePage.hintLabel.Text; }
            set { floatingLicensePage.hintLabel.Text = value; }
        }


        [Category("6. QLM License Properties - On Premise Floating Licenses")]
        [Description("Foreground color of the Floating License caption.")]
        [DefaultValue(typeof(Color), "255,220,232,245")]
        public Color QlmFloatingLicenseCaptionForeColor
        {
            // The getter is unguarded, while the setter swallows any exception, so an early
            // assignment is silently lost but an early read throws.
            get { return floatingLicensePage.descriptionLabel.ForeColor; }
            // Refresh runs only after the colour assignment succeeds, repainting the whole control
            // immediately.
            set { try { floatingLicensePage.descriptionLabel.ForeColor = value; Refresh(); } catch { } }
        }

        [Category("6. QLM License Properties - On Premise Floating Licenses")]
        [Description("Font of the Floating License caption.")]
        [DefaultValue(typeof(Font), "Calibri, 12pt")]
        public Font QlmFloatingLicenseCaptionFont
        {
            // Same guarded-setter, unguarded-getter pattern as the caption colour, applied to the
            // label font.
            get { return floatingLicensePage.descriptionLabel.Font; }
            set { try { floatingLicensePage.descriptionLabel.Font = value; Refresh(); } catch { } }
        }

        /// <summary>
        /// Hidden from the property grid and from XmlSerializer, so the bundle path is a
        /// runtime-only setting.
        /// </summary>
        [Category("3. QLM License Wizard - Behavior Properties")]
        [Description("Full path to the license bundle file. The bundle file contains a list of associated licenses installed on one system.")]
        [DefaultValue("")]
        [XmlIgnore]
        [Browsable(false)]
        public string QlmBundleFile
        {
            get { return bundleFile; }
            set
            {
                // The field is stored before InitStartPage is called, so that method sees the new
                // bundleFile if it reads it; every assignment, even of the same path, triggers the
                // call.
                bundleFile = value;
                InitStartPage();
            }

        }
        #endregion

        #region Other Properties.
        

        /// <summary>
        /// Hidden designer serialization keeps this flag out of generated InitializeComponent code;
        /// it reads and writes autoAdvance.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Verbose
        {
            get { return autoAdvance; }
            set { autoAdvance = value; }
        }

        /// <summary>
        /// Runtime-only decimal kept in dpiScale; nothing in these accessors applies it to the
        /// layout.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public decimal ScaleFactor
        {
            get { return dpiScale; }
            set { dpiScale = value; }
        }


        /// <summary>
        /// Plain pass-through to privacyConsentStatus, excluded from designer-generated code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EPrivacyConsentStatus PrivacyConsent { get { return privacyConsentStatus; } set { privacyConsentStatus = value; } }

        /// <summary>
        /// Plain pass-through to connectionStatus, excluded from designer-generated code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EConnectionStatus ConnectionStatus { get { return connectionStatus; } set { connectionStatus = value; } }

        /// <summary>
        /// Internal, so only code in this assembly can read or set it; it is backed by
        /// wizardCompleted.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool IsBusy { get { return wizardCompleted; } set { wizardCompleted = value; } }

        /// <summary>
        /// Assigning only replaces currentPage here; this accessor does not itself show, hide or
        /// navigate to any page.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public QlmWizardPage CurrentPage { get => currentPage; set => currentPage = value; }
        #endregion
       

    }
}
