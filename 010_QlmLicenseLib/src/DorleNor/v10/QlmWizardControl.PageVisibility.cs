/*
 * Holds the designer-visible settings of the license wizard control: which pages and buttons
 * appear, their captions, and the paths and flags handed to the license object. Most setters store
 * the value in a backing field and then copy it onto a child page control or the license object,
 * so the getter returns the field no matter what the UI holds. Some captions have no field at all
 * and read and write the child control's Text directly. Several setters reach into page controls
 * without a null check, so those pages must already be built before the property is assigned.
 * Setters also chain: the boolean button flags route through the visibility enums and
 * UpdateBuyNowLink, and the online and offline page flags can switch the activation method page on
 * through EnableActivationMethodPage.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

using System.Xml.Serialization;

namespace DorleNor.v10
{
    public partial class QlmWizardControl : UserControl, ISupportInitialize
    {
        /// <summary>
        /// Plain pass-through to its field; nothing here appends an identifier or opens a browser,
        /// the flag is only stored for code that reads it.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("When using an inapp browser, attempt to retrieve the Activation Key created after purchase by appending a unique identifier to the purchase URL.")]
        [DefaultValue(true)]
        public bool QlmBuyNowInAppRetrieveActivationKey { get => buyNowInAppRetrieveActivationKey; set => buyNowInAppRetrieveActivationKey = value; }

        /// <summary>
        /// The designer parses the default string with the Size type converter, giving width 768
        /// and height 1280; a stored value equal to it is not serialized.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("Specify the initial size of the InApp browser window.")]
        [DefaultValue(typeof(Size), "768,1280")]
        public Size QlmBuyNowInAppWindowSize { get => buyNowInAppWindowSize; set => buyNowInAppWindowSize = value; }

        [Category("5. QLM License Properties"), Description("When true, the license file is downloaded during the activation process. If QlmLicenseFilePath is not set, the license file is stored in a QLM cookie on the system. You can retrieve it by calling ReadCookie(\"LF\", 0, out string lf); If QlmLicenseFilePath is set, the license file is stored in the specified path.")]
        [DefaultValue(false)]
        public bool QlmDownloadLicenseFile { get => downloadLicenseFile; 
            // The setting is pushed to the license object when one exists.
            set 
            {
                // The field is written first, so the getter returns the new value even when no
                // license object exists yet and nothing is forwarded.
                downloadLicenseFile = value;
                if (license != null) { license.DownloadLicenseFileAfterActivation = value; }
            } 
        }

        [Category("5. QLM License Properties"), Description("If downloadLicenseFile is true, specify the path of the license file. If this field is empty, the license file is stored based on the StoreKeysLocation property. The path can include Windows Environment Variables. Example: %localappdata%\\yourapp\\license.xml")]
        [DefaultValue("")]
        public string QlmLicenseFilePath { 
            // The path is stored and forwarded as given; environment variables in it are not
            // expanded here, and an empty or null value passes through unchanged.
            get => licenseFilePath; 
            set 
            {
                // Same order as the other license-backed setters: field first, then forward only
                // when a license object exists.
                licenseFilePath = value;
                if (license != null) { license.LicenseFilePath = value; }
            }
        }

        [Category("5. QLM License Properties"), Description("When true, the product properties are downloaded during the activation process. If QlmProductPropertiesPath is not set, the product properties are stored in a QLM cookie on the system. You can retrieve them by calling ReadCookie(\"PP\", 0, out string pps); If QlmProductPropertiesPath is set, the product properties file is stored in the specified path.")]
        [DefaultValue(false)]
        public bool QlmDownloadProductProperties
        {
            // The getter always returns the field, not the value on the license object, so the two
            // can differ if the license object is changed elsewhere.
            get => downloadProductProperties;
            // This is forwarded to the license object only when one is present.
            set
            {
                downloadProductProperties = value;
                if (license != null) { license.DownloadProductPropertiesAfterActivation = value; }
            }
        }

        [Category("5. QLM License Properties"), Description("If downloadProductProperties is true, specify the path of the product properties file. If this field is empty, the product properties are stored based on the StoreKeysLocation property. The path can include Windows Environment Variables. Example: %localappdata%\\yourapp\\prod_props.xml")]
        [DefaultValue("")]
        public string QlmProductPropertiesPath { 
            // Paired with QlmDownloadProductProperties; this getter returns only the stored path
            // and does not check that flag.
            get => productPropertiesPath; 
            set 
            {
                // Stored before forwarding, so a value set before the license object exists is
                // kept in the field only.
                productPropertiesPath = value;
                if (license != null) { license.ProductPropertiesFilePath = value; }
            }
        }

        [Category("1. QLM License Wizard - GUI Properties"), Description("How to get the Computer Key Caption")]
        [DefaultValue("How to get your Computer Key")]
        public string QlmHowToGetComputerKeyCaption { get => howToGetComputerKeyCaption; 
            // The offline page's link is updated before the field and with no null check, so
            // offlineActivationPage must be built before this property is assigned; the getter
            // reads the field, not the link text.
            set 
            { 
                offlineActivationPage.WebLink.Text = value; 
                howToGetComputerKeyCaption = value; 
            } 
        }

        /// <summary>
        /// Only stored here; nothing in this setter opens or checks the address, and a file address
        /// is kept as typed.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("URL to a document that describes how to get a Computer Key. If the document is local, use the following syntax: file://<path to document>. Example: file://c:\\doc.pdf. Environment variables can be used in the path.")]
        [DefaultValue("https://docs.bratelor.co/docs/how-to/how-to-get-a-computer-key-in-offline-mode")]
        public string QlmHowToGetComputerKeyUrl { get => howToGetComputerKeyUrl; set => howToGetComputerKeyUrl = value; }

        /// <summary>
        /// Stored as given; the EULA text shown in the page comes from QlmEULA, not from this
        /// address.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("End User License Agreement Url")]
        [DefaultValue("https://bratelor.co/wp-content/uploads/bratelor/products/qlm/QlmLicense.pdf")]
        public string QlmEULAUrl { get => eulaUrl; set => eulaUrl = value; }

        /// <summary>
        /// One caption feeds two controls, the EULA page title and the EULA link, both used without
        /// null checks, so eulaPage and linkEULA must exist first.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("End User License Agreement")]
        [DefaultValue("EULA")]
        public string QlmEULACaption { get => eulaCaption; set { eulaPage.titleLabel.Text = value; linkEULA.Text = value; eulaCaption = value; } }

        [Category("1. QLM License Wizard - GUI Properties"), Description("Privacy Policy Caption")]
        [DefaultValue("Privacy Policy")]
        public string QlmPrivacyPolicyCaption { get => privacyPolicyCaption; 
            // Only the view button is null-checked; privacyPolicyPage itself is dereferenced, so
            // it must already exist.
            set 
            {
                if (privacyPolicyPage.viewButton != null) { privacyPolicyPage.viewButton.Text = value; }
                privacyPolicyCaption = value; 
            }
        }

        [Category("1. QLM License Wizard - GUI Properties"), Description("Privacy policy in HTML format.")]
        [DefaultValue("Enter your privacy policy in HTML format.")]
        public string QlmPrivacyPolicy { get => privacyPolicy; 
            set 
            {
                // The field is saved first so the value survives even when the browser control
                // does not exist and nothing is rendered.
                privacyPolicy = value;
                if (privacyPolicyPage.policyBrowser != null)
                {
                    // The browser is made visible before its HTML is set, so assigning a policy
                    // always reveals the browser when it exists; passing an empty string still
                    // shows it.
                    privacyPolicyPage.policyBrowser.Visible = true;
                    privacyPolicyPage.policyBrowser.DocumentText = value;
                }
            } 
        }


        /// <summary>
        /// Unlike the privacy policy, setting the EULA text does not change the browser's
        /// visibility.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("End User License Agreement")]
        [DefaultValue("Enter your end user license agreement in HTML format.")]
        public string QlmEULA
        {
            get => eula;
            set
            {
                // Field first; the HTML is pushed into the EULA browser only when that browser
                // exists.
                eula = value;
                if (eulaPage.eulaBrowser != null)
                {
                    eulaPage.eulaBrowser.DocumentText = value;
                }
            }
        }

        [Category("1. QLM License Wizard - GUI Properties"), Description("When true, the wizard will display the version of the assembly running it")]
        [DefaultValue(true)]
        public bool QlmShowWizardVersion { get => showWizardVersion; 
            // When headerLabel is missing only the field changes; otherwise the label follows the
            // flag.
            set 
            {
                showWizardVersion = value;
                if (headerLabel != null)
                {
                    headerLabel.Visible = value;
                    // Turning the flag off hides the label but leaves its last text; turning it on
                    // refreshes the text each time.
                    if (value)
                    {
                        System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                        if (assembly != null)
                        {
                            headerLabel.Text = assembly.GetName().Version.ToString();
                        }
                    }
                }
            } 
        }

        /// <summary>
        /// Show hide the Try button.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("Control the visibility of the Try button. Set the value to Never to never show the button. Set the value to Always to always show the button. Set the value to Trial to show the button when a trial license has been activated.")]
        [DefaultValue(EShowButton.Trial)]
        public EShowButton QlmTryButtonVisibility { 
            get => showTryButton; 
            // PrimaryButton is not null-checked here, unlike SecondaryButton in the Buy Now
            // setter, so it must exist before assignment.
            set
            {
                showTryButton = value;
                // Only Never hides the button: Trial and Always both give Visible = true, so any
                // narrowing of Trial to trial licenses happens elsewhere.
                PrimaryButton.Visible = (value != EShowButton.Never);
                // Called after the field is stored, so UpdateBuyNowLink sees the new visibility
                // setting.
                UpdateBuyNowLink();
            } 
        }

        /// <summary>
        /// Shows or hides the user Registration Page.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("Control the visibility of the User Page. Set the value to Never to never show the page. Set the value to Always to always show the page. Set the value to Trial to show the page for trials only. Set the value to TryButton to show the page when the user clicks on the Trial button.")]
        [DefaultValue(EUserRegistrationPageVisibility.Never)]
        public EUserRegistrationPageVisibility QlmUserRegistrationPageVisibility { 
            // Stored only; QlmShowUserRegistrationPage reads this field to decide whether the page
            // appears.
            get => userRegistrationPageVisibility; set => userRegistrationPageVisibility = value; 
        }

        /// <summary>
        /// Control the visibility of the Buy Now button.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("Control the visibility of the Buy Now button. Set the value to Never to never show the button. Set the value to Always to always show the button. Set the value to Trial to show the button when a trial license has been activated.")]
        [DefaultValue(EShowButton.Trial)]
        public EShowButton QlmBuyNowButtonVisibility { 
            get => showBuyNowButton; 
            // When SecondaryButton is null only the field changes and UpdateBuyNowLink is not
            // called.
            set
            {
                showBuyNowButton = value;
                if (SecondaryButton != null)
                {
                    // As with the Try button, only Never hides the button; Trial and Always both
                    // leave it visible.
                    SecondaryButton.Visible = (value != EShowButton.Never);
                    UpdateBuyNowLink();
                }
            }
        }

        /// <summary>
        /// Show or hide the Try Now button.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("When true, shows the Try button")]
        [DefaultValue(true)]
        [Browsable(false), XmlIgnore]
        public bool QlmShowTryButton
        {
            // Trial and Always both read as true, so the boolean view loses the Trial case.
            get { return QlmTryButtonVisibility != EShowButton.Never; }
            set
            {
                // Writes through the enum property so the button and Buy Now link update; a round
                // trip turns Trial into Always, e.g. Trial reads true, and setting true stores
                // Always.
                QlmTryButtonVisibility = value ? EShowButton.Always : EShowButton.Never;
            }
        }

        /// <summary>
        /// Show or hide the Purchase button.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("When true, shows the Buy Now button")]
        [DefaultValue(true)]
        [Browsable(false), XmlIgnore]
        public bool QlmShowBuyNowButton
        {
            // Trial and Always both read as true here, the same mapping as QlmShowTryButton.
            get { return QlmBuyNowButtonVisibility != EShowButton.Never; }
            set
            {
                // Goes through QlmBuyNowButtonVisibility so the null-checked button update and
                // UpdateBuyNowLink run; setting true replaces a Trial setting with Always.
                QlmBuyNowButtonVisibility = value ? EShowButton.Always : EShowButton.Never;
            }
        }

        [Category("1. QLM License Wizard - GUI Properties"), Description("When true, shows the Minimize button")]
        [DefaultValue(true)]
        public bool QlmShowMinimizeButton { get => showMinimizeButton; 
            // The flag drives the visibility of buttonHelp, the only control this setter touches.
            set 
            { 
                showMinimizeButton = value;
                if (buttonHelp != null) { buttonHelp.Visible = value; } 
            } 
        }

        /// <summary>
        /// Show or hide the Activation key field.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("When true, shows the Activation Key field on the Offline Activation Page. This property should always be set to true except for QLM Express.")]
        [DefaultValue(true)]
        public bool QlmShowOfflineActivationKey { get => showOfflineActivationKey; 
            // Three controls on the offline page follow this flag: the step label, the key text
            // box and the status icon.
            set 
            {
                showOfflineActivationKey = value;
                // The guard tests the online page's key text box, while the controls changed
                // belong to the offline page; if that text box is null only the field is updated.
                if (onlineActivationPage.txtActivationKey != null)
                {
                    offlineActivationPage.Step3Label.Visible = value;
                    offlineActivationPage.KeyTextBox.Visible = value;
                    offlineActivationPage.StatusIcon.Visible = value;
                }
            } 
        }

        /// <summary>
        /// Disables the activation key validation when the user is typing. This is required to support Legacy keys.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("When true, the Activation Key field is validated as the user types the Activation Key. To support Legacy Key activation, you should turn off this setting.")]
        [DefaultValue(true)]
        public bool QlmEnableActivationKeyValidation { get => enableActivationKeyValidation; set => enableActivationKeyValidation = value; }

        /// <summary>
        /// Show Hide Welcome Page.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("When true, shows the Welcome page.")]
        [DefaultValue(true)]
        public bool QlmShowWelcomePage { get => showWelcomePage; 
            // Hiding the welcome page also navigates; showing it only changes visibility.
            set 
            { 
                showWelcomePage = value; 
                // Visibility is set only when the page exists; the navigation call below is not
                // guarded the same way.
                if (welcomePage != null) { welcomePage.Visible = value; }
                if (showWelcomePage == false)
                {
                    // Called with the welcome page when it is hidden, so NavigateUserInterface can
                    // move the wizard off that page; its behaviour is decided in that method.
                    NavigateUserInterface(welcomePage);
                }
            } 
        }

        /// <summary>
        /// Enables or disables the display of Update messages on the Welcome page.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("When true, shows the Check For Updates feature (current v/s latest version)")]
        [DefaultValue(true)]
        public bool QlmShowCheckForUpdates
        {
            // At run time only the field changes; the welcome page receives the value here only
            // inside the designer.
            get => showCheckForUpdates; set 
            {
                showCheckForUpdates = value; 
                if (DesignMode)
                {
                    // DesignMode is true only while the control is hosted in a designer, so this
                    // keeps the design surface in step with the property grid.
                    welcomePage.ShowCheckForUpdates = value;
                }
            } 
        }

        
        /// <summary>
        /// Marked for designer serialization; it has no field of its own and delegates both ways to
        /// the enable helpers.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool QlmActivationMethodPage
        {
            get
            {
                // The result comes from IsActivationMethodPageEnabled, not from
                // showActivationMethodPage, so the two can differ.
                return IsActivationMethodPageEnabled();
            }
            set
            {
                // Online and offline page setters assign true here when both pages are shown,
                // forcing the method page on.
                EnableActivationMethodPage(value);
            }
        }

        [Category("1. QLM License Wizard - GUI Properties"), Description("When true, shows the Activation Method page. You cannot disable the Activation Method Page if QlmShowOnlineActivationPage and QlmShowOfflineActivationPage are enabled.")]
        [DefaultValue(true)]
        public bool QlmShowActivationMethodPage
        {
            // Reports true when the flag is set or when both activation pages are shown, e.g. flag
            // false with online and offline both true still gives true, so setting false cannot
            // hide it in that case.
            get => showActivationMethodPage || (QlmShowOnlineActivationPage && QlmShowOfflineActivationPage);
            set
            {
                showActivationMethodPage = value;
                // activationMethodPage is used without a null check, so it must exist before this
                // property is set.
                activationMethodPage.Visible = value;
                // With no method page to choose from, the choice is preselected from whether the
                // online page is shown: online shown gives performOnlineActivation = true,
                // otherwise false.
                if (!showActivationMethodPage)
                {
                    activationMethodPage.performOnlineActivation = showOnlineActivationPage;
                }
            }
        }

        /// <summary>
        /// Show or hide the Online Activation Page
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("When true, shows the Online Activation page.")]
        [DefaultValue(true)]
        public bool QlmShowOnlineActivationPage { get => showOnlineActivationPage; 
            // Updates the page, the method page's Online button, and possibly the method page
            // itself.
            set 
            {
                showOnlineActivationPage = value;
                onlineActivationPage.Visible = value;
                if (activationMethodPage.OnlineButton != null)
                {
                    // The Online button on the method page tracks the online page flag so the user
                    // cannot pick a hidden page.
                    activationMethodPage.OnlineButton.Visible = showOnlineActivationPage;
                }
                // Only the case where both pages are shown forces the method page on; switching
                // one off here never switches it off.
                if (showOnlineActivationPage && showOfflineActivationPage)
                {
                    // Goes through QlmActivationMethodPage and EnableActivationMethodPage;
                    // showActivationMethodPage is not changed.
                    QlmActivationMethodPage = true;
                }
            } 
        }

        /// <summary>
        /// Show or hide the Offline Activation Page
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("When true, shows the Offline Activation page.")]
        [DefaultValue(true)]
        public bool QlmShowOfflineActivationPage { get => showOfflineActivationPage; 
            // Mirror of the online setter: page visibility, the Offline button and the method page
            // check.
            set 
            {
                showOfflineActivationPage = value;
                offlineActivationPage.Visible = value;
                if (activationMethodPage.OfflineButton != null)
                {
                    // Keeps the Offline button in step with the offline page flag.
                    activationMethodPage.OfflineButton.Visible = showOfflineActivationPage;
                }
                // Same rule as the online setter, evaluated after the new value is stored so both
                // current flags are compared.
                if (showOnlineActivationPage && showOfflineActivationPage)
                {
                    // Forces the method page on when both pages are shown; the field behind
                    // QlmShowActivationMethodPage is untouched.
                    QlmActivationMethodPage = true;
                }
            } 
        }

        /// <summary>
        /// Show or hide the Deactivation Page
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("When true, shows the Deactivation page.")]
        [DefaultValue(true)]
        public bool QlmShowDeactivationPage
        {
            get => showDeactivationPage;
            set
            {
                // The chained assignment updates showDeactivate as well, so QlmShowDeactivate
                // follows this property; the reverse does not hold.
                showDeactivate = showDeactivationPage = value;
                if (welcomePage != null)
                {
                    // The deactivate link is hidden or shown before UpdatePageNagLinks runs, so
                    // that method sees the new link state.
                    welcomePage.link_deactivate.Visible = value;
                    welcomePage.UpdatePageNagLinks();
                }
                // deactivationPage is not null-checked, unlike welcomePage, so it must exist
                // before assignment.
                deactivationPage.Visible = value;
            }
        }

        /// <summary>
        /// Show or hide the Floating license page
        /// </summary>
        [Category("6. QLM License Properties - On Premise Floating Licenses"), Description("When true, shows the Floating License DB selection page.")]
        [DefaultValue(false)]
        public bool QlmShowFloatingLicensePage
        {
            get => showFloatingLicencePage;
            set
            {
                // Field and page visibility move together; floatingLicensePage must already exist.
                showFloatingLicencePage = value;
                floatingLicensePage.Visible = value;
            }
        }

        /// <summary>
        /// Stored only; this setter registers nothing itself.
        /// </summary>
        [DefaultValue(false)]
        public bool QlmRegisterFloatingLicenseDatabase { get => registerFloatingLicenseDatabase; set => registerFloatingLicenseDatabase = value; }

        /// <summary>
        /// Stored only; any key registration that reads it happens elsewhere.
        /// </summary>
        [DefaultValue(false)]
        public bool QlmRegisterFloatingLicenseKey { get => registerFloatingLicenseKey; set => registerFloatingLicenseKey = value; }

        /// <summary>
        /// Show or hide the User Registration page
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("When true, shows the User Registration page.")]
        [DefaultValue(false)]
        [Browsable(false), XmlIgnore]
        public bool QlmShowUserRegistrationPage
        {
            // Read-only and computed on each read from userRegistrationPageVisibility, the license
            // state and the button click flags.
            get
            {
                // Never and Always are decided at once without looking at the license.
                if (userRegistrationPageVisibility == EUserRegistrationPageVisibility.Never)
                {
                    return false;
                }
                if (userRegistrationPageVisibility == EUserRegistrationPageVisibility.Always)
                {
                    return true;
                }
                // For Trial, any of three conditions shows the page: a simulated Try click, a
                // trial license, or an expired license; e.g. a full license that has expired still
                // gives true.
                if (userRegistrationPageVisibility == EUserRegistrationPageVisibility.Trial)
                {
                    if (SimulateUserClickedTryButton || IsTrialLicense(this))
                    {
                        return true;
                    }
                    // The license object must exist before licenseStatus is tested, so with no
                    // license only the first two conditions apply.
                    if (license != null && IsLicenseExpired(licenseStatus))
                    {
                        return true;
                    }
                }
                else if (userRegistrationPageVisibility == EUserRegistrationPageVisibility.TryButton)
                {
                    // For TryButton the page appears only after the Try button has been clicked,
                    // whatever the license state.
                    return TrialButtonClicked;
                }

                // Reached by Trial when none of its conditions hold, and by any other enum value.
                return false;
            }
        }

        /// <summary>
        /// Shows or hide the privacy policy page
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("When true, shows the Privacy Policy page.")]
        [DefaultValue(false)]
        public bool QlmShowPrivacyPolicyPage {
            get => showPrivacyPolicyPage; set 
            { 
                // Field and page visibility are set together; privacyPolicyPage must already
                // exist.
                showPrivacyPolicyPage = value;
                privacyPolicyPage.Visible = value;
            } 
        }

        /// <summary>
        /// Show or hide the EULA page
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("When true, shows the EULA page.")]
        [DefaultValue(false)]
        public bool QlmShowEULAPage { get => showEulaPage; 
            set 
            { 
                // eulaPage must already exist; the EULA link is governed separately by
                // QlmShowEULALink.
                showEulaPage = value; 
                eulaPage.Visible = value; 
            } 
        }

        /// <summary>
        /// Show or hide the EULA link.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("When true, shows the EULA link.")]
        [DefaultValue(true)]
        public bool QlmShowEULALink {
            get => showEulaLink; set 
            { 
                // Only the link changes; the EULA page keeps its own flag.
                showEulaLink = value; 
                linkEULA.Visible = value;
            } 
        }


        /// <summary>
        /// Also written by QlmShowDeactivationPage; setting it directly changes only the field, not
        /// the link or the page.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool QlmShowDeactivate { get => showDeactivate; set => showDeactivate = value; }

        /// <summary>
        /// Specify the Online Activation Button caption.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("Caption of the Online Activation button")]
        [DefaultValue("Activate")]
        public string QlmOnlineActivationCaption { get => onlineActivationPage.actionButton.Text; set => onlineActivationPage.actionButton.Text = value; }

        /// <summary>
        /// Specify the Online Activation Text box caption.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("Caption of the Online Activation text field")]
        [DefaultValue("Activation Key or Email Address")]
        public string QlmOnlineActivationTextFieldCaption { get => onlineActivationPage.linkLabel.Text; set => onlineActivationPage.linkLabel.Text = value; }

        /// <summary>
        /// Specify the Offline Activation Button caption.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("Caption of the Offline Activation button")]
        [DefaultValue("Activate")]
        public string QlmOfflineActivationCaption { get => offlineActivationPage.PrimaryButton.Text; set => offlineActivationPage.PrimaryButton.Text = value; }

        /// <summary>
        /// Specify the text caption of the Deactivate button.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("Caption of the DeActivation button")]
        [DefaultValue("Deactivate")]
        public string QlmDeactivateCaption { get => deactivationPage.nextButton.Text;
            // The caption lives only on the button, so the getter reads back the button's text and
            // the page must exist before either accessor runs.
            set 
            {
                deactivationPage.nextButton.Text = value;
                // Resized after the new text is assigned so the new caption is the one measured,
                // with 1.25 passed as the scale.
                ResizeButtonToFitText(deactivationPage.nextButton, 1.25);
            } 
        }

        /// <summary>
        /// Stored in messageText only; the verification dialog that reads it is shown elsewhere,
        /// and an empty string is the default.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("Caption of the Deactivation Verification dialog")]
        [DefaultValue("")]
        public string QlmDeactivateVerificationCaption { get => messageText; set => messageText = value; }

        /// <summary>
        /// Specify the Deactivation Page caption.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("Caption of the DeActivation Page")]
        [DefaultValue("To deactivate your license from this computer, enter your Activation Key in the field below and click Deactivate. After deactivating the license from this computer, you will be able to activate it on another computer.")]
        public string QlmDeactivatePageCaption { get => deactivationPage.descriptionLabel.Text; set => deactivationPage.descriptionLabel.Text = value; }

        /// <summary>
        /// Specify the Online Activation Page caption.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("Caption of the Online Activation Page")]
        [DefaultValue("Enter your Activation Key or Email Address below and click Activate. The License Wizard will then connect to the License Server to activate your license.")]
        public string QlmOnlineActivationPageCaption { get => onlineActivationPage.descriptionLabel.Text; set => onlineActivationPage.descriptionLabel.Text = value; }

        /// <summary>
        /// Specify the User Registration Page caption
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("Caption of the User Registration Page")]
        [DefaultValue("Enter your contact information below to register your license.")]
        public string QlmRegisterUserPageCaption { get => registerUserPage.headerLabel.Text; set => registerUserPage.headerLabel.Text = value; }

    }
}
