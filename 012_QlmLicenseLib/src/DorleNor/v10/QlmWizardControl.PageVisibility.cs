/*
 * Exposes the wizard's designer properties that decide which pages and buttons are shown, the
 * captions of page labels and buttons, and the images on the control. Most setters store the value
 * in a backing field and also push it straight to the child page or button, often behind a null
 * check so the value can be set before that child exists. Some properties are coupled: turning on
 * both the online and offline pages forces the activation method page on, and the bool Try and Buy
 * Now properties write through the enum visibility properties. Caption properties have no backing
 * field and read and write the child controls' Text directly, so those child pages must already
 * exist.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DorleNor.v10
{
	/// <summary>
	/// Summary description for qlmWizardControl.
	/// </summary>
	public partial class QlmWizardControl : UserControl, ISupportInitialize
	{
		/// <summary>
		/// The field keeps any of the enum values, but the setter itself only decides shown or
		/// hidden. Any value except Never leaves backButton3 visible, so Trial and Always look the
		/// same at this point.
		/// </summary>
		[DefaultValue(EShowButton.Trial), Category("1. QLM License Wizard - GUI Properties"),
		Description("Control the visibility of the Try button. Set the value to Never to never show the button. Set the value to Always to always show the button. Set the value to Trial to show the button when a trial license has been activated.")]
		public EShowButton QlmTryButtonVisibility
		{
			get { return showTryButton; }
			set
			{
				showTryButton = value;

                // If backButton3 has not been created yet, only the field is updated and nothing
                // is invalidated.
                if (backButton3 != null)
                {
                    backButton3.Visible = showTryButton != EShowButton.Never;

                    Invalidate();
                }
			}
		}

		/// <summary>
		/// The setter only stores the value and changes nothing on screen. Its effect comes from
		/// QlmShowUserRegistrationPage, which reads this field.
		/// </summary>
		[DefaultValue(EUserRegistrationPageVisibility.Never), Category("1. QLM License Wizard - GUI Properties"),
		Description("Control the visibility of the User Page. Set the value to Never to never show the page. Set the value to Always to always show the page. Set the value to Trial to show the page for trials only. Set the value to TryButton to show the page when the user clicks on the Trial button.")]
        public EUserRegistrationPageVisibility QlmUserRegistrationPageVisibility
        {
			get { return userRegistrationPageVisibility; }
            set
            {
				userRegistrationPageVisibility = value;
            }
        }
		
		/// <summary>
		/// This works like QlmTryButtonVisibility, but for buyNowButton. Any value except Never
		/// makes the button visible, and the control is repainted only when the button exists.
		/// </summary>
		[DefaultValue(EShowButton.Trial), Category("1. QLM License Wizard - GUI Properties"),
		Description("Control the visibility of the Buy Now button. Set the value to Never to never show the button. Set the value to Always to always show the button. Set the value to Trial to show the button when a trial license has been activated.")]
		public EShowButton QlmBuyNowButtonVisibility
		{
			get { return showBuyNowButton; }
			set
			{
				showBuyNowButton = value;

                if( buyNowButton != null )
                {
				    buyNowButton.Visible = showBuyNowButton != EShowButton.Never;
				    Invalidate();
                }
			}
		}

		/// <summary>
		/// This bool view is hidden from the property grid and from XML serialization. Setting it
		/// to true always stores Trial, even if the enum was Always before. For example, if
		/// QlmTryButtonVisibility is Always and this is then set to true, the enum becomes Trial.
		/// The getter returns true for both Trial and Always.
		/// </summary>
		[DefaultValue(typeof(bool),"True"),
		Category("1. QLM License Wizard - GUI Properties"),Description("When true, shows the Try button"),Browsable(false)]
		[XmlIgnore()]
		public bool QlmShowTryButton
		{
			get { return (showTryButton != EShowButton.Never); }
			set { QlmTryButtonVisibility = (value ? EShowButton.Trial : EShowButton.Never); }
		}
		
		/// <summary>
		/// This has the same mapping as QlmShowTryButton, but it writes through
		/// QlmBuyNowButtonVisibility.
		/// </summary>
		[DefaultValue(typeof(bool),"True"),
		Category("1. QLM License Wizard - GUI Properties"),Description("When true, shows the Buy Now button"),Browsable(false)]
		[XmlIgnore()]
		public bool QlmShowBuyNowButton
		{
			get { return (showBuyNowButton != EShowButton.Never); } 
			set { QlmBuyNowButtonVisibility = (value ? EShowButton.Trial : EShowButton.Never); }
		}

		/// <summary>
		/// The setter stores the flag and toggles closeButton's visibility when that control
		/// exists. If it does not exist, only the field changes.
		/// </summary>
		[DefaultValue(typeof(bool),"True"),
			Category("1. QLM License Wizard - GUI Properties"),Description("When true, shows the Minimize button")]
		public bool QlmShowMinimizeButton
		{
			get { return showMinimizeButton; }
			set
			{
				showMinimizeButton = value;
				if (closeButton != null)
				{
					closeButton.Visible = value;
				}
			}
		}

		[DefaultValue(typeof(bool),"True"),
			Category("1. QLM License Wizard - GUI Properties"),Description("When true, shows the Activation Key field on the Offline Activation Page. This property should always be set to true except for QLM Express.")]
		public bool QlmShowOfflineActivationKey
		{
			get { return showOfflineActivationKey; }
			set
			{
				showOfflineActivationKey = value;
				// The key text box, the Step3 label and the status icon are shown or hidden
				// together, so the offline page never shows one without the others.
				if (onlineActivationPage.emailBox != null)
				{
                    offlineActivationPage.KeyTextBox.Visible = value;
				    offlineActivationPage.Step3Label.Visible = value;
				    offlineActivationPage.StatusIcon.Visible = value;
				}
			}
		}

		/// <summary>
		/// The setter only stores the flag, and the property reads it back.
		/// </summary>
		[DefaultValue(typeof(bool),"True"),
			Category("1. QLM License Wizard - GUI Properties"),Description("When true, the Activation Key field is validated as the user types the Activation Key. To support Legacy Key activation, you should turn off this setting.")]
		public bool QlmEnableActivationKeyValidation
		{
			get { return enableActivationKeyValidation; }
			set { enableActivationKeyValidation = value; }
		}
		    
		/// <summary>
		/// The setter stores the flag and sets the welcome page's visibility when that page exists.
		/// </summary>
		[DefaultValue(typeof(bool), "True"),
			Category("1. QLM License Wizard - GUI Properties"),Description("When true, shows the Welcome page.")]
		public bool QlmShowWelcomePage
		{
			get { return showWelcomePage; }
			set
			{
				showWelcomePage = value;
				if (welcomePage != null)
				{
					welcomePage.Visible = value;
				}
				// Hiding the welcome page also calls UpdateFloatingLicense with that page. Showing
				// it again does not make this call.
				if (!showWelcomePage)
				{
					UpdateFloatingLicense(welcomePage);
				}
			}
		}

		[DefaultValue(typeof(bool), "True"),
		Category("1. QLM License Wizard - GUI Properties"), Description("When true, shows the Check For Updates feature (current v/s latest version)")]
		public bool QlmShowCheckForUpdates
		{
			get { return showCheckForUpdates; }
			set
			{
				showCheckForUpdates = value;
				// At design time the flag is only stored and the welcome page is not called. At
				// run time welcomePage is used without a null check.
				if (!DesignMode)
				{
					welcomePage.ShowCheckForUpdates(value);
				}
			}
		}

		/// <summary>
		/// The getter returns the derived value of QlmShowActivationMethodPage. The setter writes
		/// only the field and does not change activationMethodPage's visibility or its online
		/// choice, so writing false here can still read back true.
		/// </summary>
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		public bool QlmActivationMethodPage
        {
            get
            {
                return QlmShowActivationMethodPage;
            }
            set
			{
				showActivationMethodPage = value;
			}
		}

		[Category("1. QLM License Wizard - GUI Properties"),Description("When true, shows the Activation Method page. You cannot disable the Activation Method Page if QlmShowOnlineActivationPage and QlmShowOfflineActivationPage are enabled."),
            DefaultValue(typeof(bool), "True")]
		public bool QlmShowActivationMethodPage
		{
			// The getter returns true when the field is true. Otherwise it returns true only when
			// both the online and the offline pages are enabled. For example, with the field
			// false, online true and offline false it returns false; with both pages true it
			// returns true even though the field is false.
			get 
			{
                if (showActivationMethodPage)
                    return true;

                return showOnlineActivationPage && showOfflineActivationPage;
			}
			set 
			{
				// The setter writes the field and the page's visibility, without the coupling rule
				// the getter applies.
				showActivationMethodPage = value;
				activationMethodPage.Visible = value;
				// When the method page is hidden, the online or offline choice is taken from
				// showOnlineActivationPage as it is at this moment. Set the online flag first. For
				// example, online false and then this false gives performOnlineActivation false;
				// in the reverse order the older online value is used.
				if (showActivationMethodPage == false)
				{
					activationMethodPage.performOnlineActivation = showOnlineActivationPage;
				}
			}
		}

		[Category("1. QLM License Wizard - GUI Properties"),Description("When true, shows the Online Activation page."),
		DefaultValue(typeof(bool),"True")]
		public bool QlmShowOnlineActivationPage
		{
			get { return showOnlineActivationPage; }
			set
			{
				// The field and the page's visibility are updated first, so the coupling check
				// below sees the new value.
				showOnlineActivationPage = value;
				onlineActivationPage.Visible = value;

				// The online choice button on the activation method page follows this flag when
				// that button exists.
				if (activationMethodPage.OnlineButton != null)
				{
					activationMethodPage.OnlineButton.Visible = showOnlineActivationPage;
				}
				// Enabling both pages turns the method page back on through its setter, which also
				// makes that page visible. Setting this flag to false never turns the method page
				// off.
				if (showOnlineActivationPage && showOfflineActivationPage)
				{
					QlmShowActivationMethodPage = true;
				}
			}
		}

		[Category("1. QLM License Wizard - GUI Properties"),Description("When true, shows the Offline Activation page."),
		DefaultValue(typeof(bool),"True")]
		public bool QlmShowOfflineActivationPage
		{
			get { return showOfflineActivationPage; }
			set
			{
				// This mirrors QlmShowOnlineActivationPage: it updates the field, the page and the
				// offline choice button, and turns the method page on when both pages are enabled.
				showOfflineActivationPage = value;
				offlineActivationPage.Visible = value;
				if (activationMethodPage.OfflineButton != null)
				{
					activationMethodPage.OfflineButton.Visible = showOfflineActivationPage;
				}
				if (showOnlineActivationPage && showOfflineActivationPage)
				{
					QlmShowActivationMethodPage = true;
				}
			}
		}

		[Category("1. QLM License Wizard - GUI Properties"),Description("When true, shows the Deactivation page."),
		DefaultValue(typeof(bool),"True")]
		public bool QlmShowDeactivationPage
		{
			get { return showDeactivationPage; }
			set 
			{ 
				// The chained assignment sets both showDeactivate and showDeactivationPage to the
				// value. QlmShowDeactivate writes only showDeactivate, so the two fields can
				// differ after that.
				showDeactivate = showDeactivationPage = value;
				if (welcomePage != null)
				{
					// The welcome page's Deactivate button follows the page flag.
					// ShowHideLicenseStatus then runs after the button has changed.
					welcomePage.buttonDeactivate.Visible = value;
					welcomePage.ShowHideLicenseStatus();
				}
				// deactivationPage is used without a null check, unlike welcomePage above.
				deactivationPage.Visible = value;
			}
		}

		[Category("6. QLM License Properties - On Premise Floating Licenses"),Description("When true, shows the Floating License DB selection page."),
		DefaultValue(typeof(bool), "False")]
		public bool QlmShowFloatingLicensePage
		{
            // The setter stores the flag and sets the floating license page's visibility directly.
            get { return showFloatingLicencePage; }
            set
            {
                showFloatingLicencePage = value;
                floatingLicensePage.Visible = value;
            }
		}

		/// <summary>
		/// This flag is only stored and read back.
		/// </summary>
		[DefaultValue(typeof(bool), "False")]
		public bool QlmRegisterFloatingLicenseDatabase
		{
			get { return registerFloatingLicenseDatabase; }
			set { registerFloatingLicenseDatabase = value; }
		}

		/// <summary>
		/// This flag is only stored and read back.
		/// </summary>
		[DefaultValue(typeof(bool),"False")]
		public bool QlmRegisterFloatingLicenseKey
		{
			get { return registerFloatingLicenseKey; }
			set { registerFloatingLicenseKey = value; }
		}

		[DefaultValue(typeof(bool),"False"),
		Category("1. QLM License Wizard - GUI Properties"),Description("When true, shows the User Registration page."),Browsable(false)]
		[XmlIgnore()]
		public bool QlmShowUserRegistrationPage
		{
			// This property is read-only and derived from QlmUserRegistrationPageVisibility. Never
			// gives false and Always gives true. TryButton returns whether the Try button was
			// clicked on the welcome page. Any other value falls through to false.
			get
			{
				if (userRegistrationPageVisibility == EUserRegistrationPageVisibility.Never)
				{
					return false;
				}
				else if (userRegistrationPageVisibility == EUserRegistrationPageVisibility.Always)
				{
					return true;
				}
				else if (userRegistrationPageVisibility == EUserRegistrationPageVisibility.Trial)
				{
					// In the Trial case, the page is shown when UserRegistrationGate says
					// registration is required or TrialStateCheck reports a trial.
					if (UserRegistrationGate.IsRequired(this) || TrialStateCheck.IsTrial(this))
					{
						return true;
					}
					// Otherwise it is shown only if a license object exists and the stored
					// licenseStatus, cast to ELicenseStatus, passes LicenseStatusCheck. With no
					// license object and neither earlier check true, the result is false.
					if (license != null && LicenseStatusCheck.IsValid(this, (QlmLicenseLib.ELicenseStatus)licenseStatus))
					{
						return true;
					}
				}
				else if (userRegistrationPageVisibility == EUserRegistrationPageVisibility.TryButton)
				{
					return welcomePage.TryButtonClicked;
				}
				return false;
			}
		}
			
		[DefaultValue(typeof(bool),"False"),
		Category("1. QLM License Wizard - GUI Properties"),Description("When true, shows the Privacy Policy page.")]
		public bool QlmShowPrivacyPolicyPage
		{
			get { return showPrivacyPolicyPage; }
			set
			{
				// The setter stores the flag and sets the privacy policy page's visibility.
				showPrivacyPolicyPage = value;
				privacyPolicyPage.Visible = value;
			}
		}
			
		[DefaultValue(typeof(bool),"False"),
		Category("1. QLM License Wizard - GUI Properties"),Description("When true, shows the EULA page.")]
		public bool QlmShowEULAPage
		{
		    get { return showEulaPage; } 
			set 
			{
				// The setter stores the flag and sets the EULA page's visibility.
				showEulaPage = value;
				eulaPage.Visible = value;
			}
		}

		[DefaultValue(typeof(bool),"True"),
		Category("1. QLM License Wizard - GUI Properties"),Description("When true, shows the EULA link.")]
		public bool QlmShowEULALink
		{
		    get { return showEulaLink; } 
			set 
			{
				// The setter stores the flag and sets linkEULA's visibility.
				showEulaLink = value;
				linkEULA.Visible = value;
			}
		}

		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		public bool QlmShowDeactivate
		{
			// This reads and writes showDeactivate only. QlmShowDeactivationPage also writes this
			// field.
			get { return showDeactivate; }
			set { showDeactivate = value; }
		}

		[DefaultValue(typeof(string), "Activate"), Category("1. QLM License Wizard - GUI Properties"),
		Description("Caption of the Online Activation button")]
		public string QlmOnlineActivationCaption
		{
			// The caption lives only in the button's Text, so the getter returns whatever that
			// control currently shows.
			get { return onlineActivationPage.activateButton.Text; }
			set { onlineActivationPage.activateButton.Text = value; }
		}

		[DefaultValue(typeof(string), "Activation Key or Email Address"), Category("1. QLM License Wizard - GUI Properties"),
		Description("Caption of the Online Activation text field")]
		public string QlmOnlineActivationTextFieldCaption
		{
			// This reads and writes the label above the online key or email field directly.
			get { return onlineActivationPage.emailLabel.Text; }
			set { onlineActivationPage.emailLabel.Text = value; }
		}

		[DefaultValue(typeof(string), "Activate"), Category("1. QLM License Wizard - GUI Properties"),
		Description("Caption of the Offline Activation button")]
		public string QlmOfflineActivationCaption
		{
			// This reads and writes the offline page's primary button text directly.
			get { return offlineActivationPage.PrimaryButton.Text; }
			set { offlineActivationPage.PrimaryButton.Text = value; }
		}

		[DefaultValue(typeof(string), "Deactivate"), Category("1. QLM License Wizard - GUI Properties"),
		Description("Caption of the DeActivation button")]
		public string QlmDeactivateCaption
		{
			get { return deactivationPage.deactivateButton.Text; }
			// After changing the text, the setter calls AutoResizeUI on the button with 1.25. None
			// of the other caption setters in this partial class resizes its control.
			set { deactivationPage.deactivateButton.Text = value; AutoResizeUI(deactivationPage.deactivateButton, 1.25); }
		}

        [DefaultValue(typeof(string), ""), Category("1. QLM License Wizard - GUI Properties"),
        Description("Caption of the Deactivation Verification dialog")]
        public string QlmDeactivateVerificationCaption
        {
            // The value is only stored here; the default is an empty string.
            get { return deactivateVerificationCaption; }
            set { deactivateVerificationCaption = value; }
        }

		[DefaultValue(typeof(string), "To deactivate your license from this computer, enter your Activation Key in the field below and click Deactivate. After deactivating the license from this computer, you will be able to activate it on another computer."), Category("1. QLM License Wizard - GUI Properties"),
		Description("Caption of the DeActivation Page")]
		public string QlmDeactivatePageCaption
		{
			// This reads and writes the deactivation page heading text directly.
			get { return deactivationPage.headingLabel.Text; }
			set { deactivationPage.headingLabel.Text = value; }
		}
		
		[DefaultValue(typeof(string), "Enter your Activation Key or Email Address below and click Activate. The License Wizard will then connect to the License Server to activate your license."), Category("1. QLM License Wizard - GUI Properties"),
		Description("Caption of the Online Activation Page")]
		public string QlmOnlineActivationPageCaption
		{
			// This reads and writes the online page title text directly.
			get { return onlineActivationPage.titleLabel.Text; }
			set { onlineActivationPage.titleLabel.Text = value; }
		}
		
		[DefaultValue(typeof(string), "Enter your contact information below to register your license."), Category("1. QLM License Wizard - GUI Properties"),
		Description("Caption of the User Registration Page")]
		public string QlmRegisterUserPageCaption
		{
			// This reads and writes the registration page header text directly.
			get { return registerUserPage.headerLabel.Text; }
			set { registerUserPage.headerLabel.Text = value; }
		}

		[DefaultValue(typeof(string), "To activate your license offline, enter your Activation Key and Computer Key then click Activate. If you have a smartphone with internet access, you can get your Computer Key by clicking the scan QR code below."), Category("1. QLM License Wizard - GUI Properties"),
		Description("Caption of the Offline Activation Page")]
		public string QlmOfflineActivationPageCaption
		{
			// This reads and writes the offline page title text directly.
			get { return offlineActivationPage.TitleLabel.Text; }
			set { offlineActivationPage.TitleLabel.Text = value; }
		}
		
		[DefaultValue(typeof(string), "This wizard guides you through the steps required to activate your license."), Category("1. QLM License Wizard - GUI Properties"),
		Description("Caption of the Welcome Page")]
		public string QlmWelcomePageCaption
		{
			get
			{
				// Before the welcome page exists, the getter returns an empty string and the
				// setter discards the value.
				if (welcomePage != null)
				{
					return welcomePage.labelDescription.Text;
				}
				return string.Empty;
			}
			set
			{
				if (welcomePage != null)
				{
					welcomePage.labelDescription.Text = value;
				}
			}
		}
		
		[DefaultValue(typeof(string), "Select the location of the Floating License database and click Register.\r\nThe location should be specified as a UNC path for MS-Access or XML."), Category("6. QLM License Properties - On Premise Floating Licenses"),
		Description("Caption of the Floating License Page")]
		public string QlmFloatingLicensePageCaption
		{
			// This reads and writes the floating page hint text directly.
			get { return floatingLicensePage.hintLabel.Text; }
			set { floatingLicensePage.hintLabel.Text = value; }
		}

		[DefaultValue(typeof(string), "qlmFloating.xml"), Category("6. QLM License Properties - On Premise Floating Licenses"),
		Description("Default filename of the XML floating license file.")]
		public string QlmFloatingLicenseFilename
		{
			// The file name is only stored here and read back.
			get{return floatingLicenseFilename;}
			set { floatingLicenseFilename = value; }
		}

		[DefaultValue(typeof(bool), "false"),
		Category("6. QLM License Properties - On Premise Floating Licenses"),
		Description("Default state of the floating license checkbox.")]
        public bool QlmFloatingLicenseCheckBoxDefaultState
        {
            get { return floatingLicenseCheckBoxDefaultState; }
            set
            {
                // The field keeps the state even when the welcome page does not exist yet. When
                // the page exists, its check box is ticked to match at once.
                floatingLicenseCheckBoxDefaultState = value;
                if (welcomePage != null)
                {
                    welcomePage.checkBoxFloatingLicense.Checked = value;
                }
            }
        }

		[DefaultValue(typeof(string), "Floating License"),
		Category("6. QLM License Properties - On Premise Floating Licenses"),
		Description("Caption of the floating license checkbox.")]
        public string QlmFloatingLicenseCheckBoxCaption
        {
			get { return floatingLicenseCheckBoxCaption; }
			set
			{
				// When the welcome page exists, its floating license check box is relabelled at
				// once.
				floatingLicenseCheckBoxCaption = value;
                if( welcomePage != null )
                {
                    welcomePage.checkBoxFloatingLicense.Text = value;
                }
            }
		}

		[DefaultValue(typeof(bool), "false"),
		Category("6. QLM License Properties - On Premise Floating Licenses"),
		Description("Visibility of the floating license checkbox.")]
        public bool QlmFloatingLicenseCheckBoxVisible
        {
			get { return floatingLicenseCheckBoxVisible; }
			set
			{
				// When the welcome page exists, its floating license check box is shown or hidden
				// at once.
				floatingLicenseCheckBoxVisible = value;
				if (welcomePage != null)
				{
					welcomePage.checkBoxFloatingLicense.Visible = value;
				}
			}
		}

		[DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.logo_90x60_gray_blue"), Category("2. QLM License Wizard - Image Properties"),
		Description("Logo of the wizard control (90x60)")]
		public Image QlmWizardLogo
		{
			// The getter returns the stored field, so after null is set it returns null even
			// though a bundled logo is displayed.
			get{return formImage;}
			set
			{
				try
				{
					formImage = value;
					// A null value does not clear the picture box; it loads the bundled logo
					// resource instead.
					if (value != null)
						logoPictureBox.Image = value;
					else
						logoPictureBox.Image = Resources.Get("logo_90x60_gray_blue.png");
					Invalidate();
				}
				catch (ObjectDisposedException ex)
				{
					Trace.WriteLine(ex.ToString());
				}
				catch (Exception ex)
				{
					Trace.WriteLine(ex.ToString());
				}
			}
		}

		[DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.qlm_logo_blue"), Category("2. QLM License Wizard - Image Properties"),
		Description("Image displayed next to the welcome page title (32x32)")]
		public Image QlmWelcomePageTitleImage
		{
			// Unlike the logo, the getter reads the picture box. After null is set it returns the
			// bundled image that was loaded.
			get
			{
				if (welcomePage != null)
				{
					return welcomePage.pictureIcon.Image;
				}
				return null;
			}
			set
			{
				try
				{
					// Without a welcome page the value is dropped. Exceptions are swallowed with
					// no logging.
					if (welcomePage != null)
					{
						if (value != null)
						{
							welcomePage.pictureIcon.Image = value;
						}
						else
						{
							welcomePage.pictureIcon.Image = Resources.Get("qlm_logo_blue.png");
						}
					}
				}
				catch 
				{ 
				}
			}
		}
		
		[DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.activate_48x48_blue"), Category("2. QLM License Wizard - Image Properties"),
		Description("Image displayed in the Activate button on the welcome page (48x48)")]
		public Image QlmWelcomePageActivateImage
		{
			get
			{
				// The getter and setter use buttonPurchase's image, with a null value loading the
				// bundled activate image.
				if (welcomePage != null)
				{
					return welcomePage.buttonPurchase.Image;
				}
				return null;

			}
			set
			{
				try
				{
					if (welcomePage != null)
					{
						if (value != null)
						{
							welcomePage.buttonPurchase.Image = value;
						}
						else
						{
							welcomePage.buttonPurchase.Image = Resources.Get("activate_48x48_blue.png");
						}
					}
				}
				catch { }
			}
		}
		
		[DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.deactivate_48x48_blue"), Category("2. QLM License Wizard - Image Properties"),
		Description("Image displayed in the Deactivate button on the welcome page (48x48)")]
		public Image QlmWelcomePageDeactivateImage
		{
			get
			{
				// This works like the Activate image, but for buttonDeactivate.
				if (welcomePage != null)
				{
					return welcomePage.buttonDeactivate.Image;
				}
				return null;

			}
			set
			{
				try
				{
					if (welcomePage != null)
					{
						if (value != null)
						{
							welcomePage.buttonDeactivate.Image = value;
						}
						else
						{
							welcomePage.buttonDeactivate.Image = Resources.Get("deactivate_48x48_blue.png");
						}
					}
				}
				catch { }
			}
		}

		[DefaultValue(typeof(Image), "QlmControlResources.activate_32x32_orange"), Category("2. QLM License Wizard - Image Properties"),
		Description("Image displayed next to the product name (32x32)"),Browsable(false)]
		public Image QlmProductImage
		{
			// This passes the image through with no null fallback and no exception handling.
			get{return lblQlmProduct.Image;}
			set{lblQlmProduct.Image = value;}
		}

		[DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.activate_method_blue"), Category("2. QLM License Wizard - Image Properties"),
		Description("Image displayed next to the Activation Method title (32x32)")]
		public Image QlmActivationMethodTitleImage
		{
			get
			{
				// activationMethodPage is used without a null check, unlike welcomePage.
				return activationMethodPage.IconPictureBox.Image;
			}
			set
			{
				try
				{
					// A null value loads the bundled resource. The page is then invalidated so the
					// new icon is repainted, and exceptions are swallowed.
					if (value != null)
					{
						activationMethodPage.IconPictureBox.Image = value;
					}
					else
					{
						activationMethodPage.IconPictureBox.Image = Resources.Get("activate_method_blue.png");
					}
					activationMethodPage.Invalidate();
				}
				catch 
				{ 
				}
			}
		}
    }
}
