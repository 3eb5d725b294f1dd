/*
 * A Windows Forms user control that holds the configuration and runtime state of a multi-page
 * licensing wizard. It keeps settings for proxies, product identity, key storage, trials, floating
 * licenses, button captions and which pages are shown, and it keeps references to the wizard's
 * page controls and buttons. It exposes three mouse events whose subscriber lists are updated
 * without locks. The constructor runs a bootstrap step and then builds the child controls. The
 * XmlType and XmlRoot attributes set the element name and namespace that XmlSerializer uses for
 * this type.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Web;
using System.Web.UI;
using System.Web.Services;
using System.Management;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Xml.Schema;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Runtime.Versioning;
using System.Collections.Generic;
using Facebook;
using Newtonsoft.Json;
using System.Text.Json;

namespace DorleNor.v10
{
    [ToolboxItem(true)]
    [DisplayName("QlmWizardControl for .NET Framework 4.0")]
    [Description("Quick License Manager Wizard Control for .NET Framework 4.0")]
    [ToolboxBitmap(typeof(QlmWizardControl), "DorleNor.QlmActivationControl.bmp")]
    [XmlType(Namespace = "http://bratelor.co/schema/2")]
    [XmlRoot("licensewizard", Namespace = "http://bratelor.co/schema/2", IsNullable = false)]
    public partial class QlmWizardControl : System.Windows.Forms.UserControl, System.ComponentModel.ISupportInitialize
    {
        private const string DefaultName = "QlmWizardControl";
        private const int StepOne = 1;
        private const int StepTwo = 2;
        private const int StepTwoHundredThirtyFour = 234;
        private const int StepTwoThousandTwoHundredFifty = 2250;
        private const int StepZero = 0;

        /// <summary>
        /// Backing delegates for the custom ChildMouseDown, ChildMouseMove and ChildMouseUp
        /// accessors below; each stays null until a handler is added, and becomes null again when
        /// the last handler is removed.
        /// </summary>
        private MouseEventHandler PageMouseDownHandler;
        private MouseEventHandler PageMouseUpHandler;
        private MouseEventHandler PageMouseMoveHandler;
        private bool isDeactivating;
        internal bool activated;
        protected bool proxyEnabled;
        protected bool useProxyHost;
        private bool initialized;
        protected int minorVersion;
        protected string uniqueSystemIdentifierExceptions;
        private int textFieldBorderRadius;
        protected QlmLicenseLib.ELicenseBinding licenseType;
        protected int communicationProtocolType;
        protected string previousPublicKeys;
        protected string previousRsaPublicKeys;
        protected Image checkForUpdatesDownloadImage;
        protected Image checkForUpdatesInstallImage;
        protected bool favorMachineLevelLicenseKey;
        protected bool simulateNoConnectivity;
        protected bool validateLicenseOnServer;
        protected bool limitTerminalServerInstances;
        protected bool downloadLicenseFile;
        protected bool downloadProductProperties;
        protected bool maxDaysOfflineTimerEnabled;
        protected bool generateTrialKeyAfterUserRegistration;
        protected bool emailTrialKeyAfterUserRegistration;
        protected bool allowMultipleTrialKeyRequests;
        protected bool useTryButtonToCreateTrialKey;
        protected bool showCustomerEmailInsteadOfActivationKey;
        private bool wizardCompleted;
        protected bool userRegistrationFullNameRequired;
        protected bool userRegistrationEmailRequired;
        protected bool userRegistrationCompanyRequired;
        protected bool userRegistrationPhoneRequired;
        protected bool userRegistrationCountryRequired;
        protected string trialKeyFeatures;
        protected string trialKeyArgs;
        protected string trialKeyUserGroup;
        protected string trialKeyUserData;
        private EPrivacyConsentStatus privacyConsentStatus;
        protected EUserRegistrationPageVisibility userRegistrationPageVisibility;
        protected bool buyNowInApp;
        protected bool showFloatingLicencePage;
        protected bool showUserRegistrationPage;
        protected bool showPrivacyPolicyPage;
        protected bool showEulaPage;
        protected bool registerFloatingLicenseDatabase;
        protected bool registerFloatingLicenseKey;
        protected internal string encryptionKey;
        protected internal bool floatingLicenseCheckBoxDefaultState;
        protected internal bool floatingLicenseCheckBoxVisible;
        protected internal QlmLicenseLib.QlmFloatingBase floatingLicense;
        internal bool trialAllowed;
        internal bool floatingLicenseChecked;
        private ESupportedLocales languageCode;
        private QlmAspService.ELicenseModel licenseModel;
        internal bool isOnline;
        private bool isRegistered;
        private QlmLicenseLib.EIncrementActivationCount incrementActivationCount;
        private EConnectionStatus connectionStatus;
        internal bool canGoBack;
        internal bool canGoNext;
        internal bool isActivating;
        internal bool isDeactivating2;
        internal bool IsActivated;
        private bool persistLicense;
        private bool autoAdvance;
        private bool designMode;
        private bool keyRetrieved;
        private Icon wizardIcon;
        private Image wizardBanner;
        private decimal dpiScale;
        /// <summary>
        /// Public and mutable, so code outside the control can read or replace the license object
        /// directly.
        /// </summary>
        public QlmLicenseLib.QlmLicense license;
        internal int activationAttempts;
        private bool isDragging;
        private Point dragStartPoint;
        /// <summary>
        /// Paired with currentPage; both start at their defaults (0 and null) until a page is
        /// selected.
        /// </summary>
        private int currentPageIndex;
        private QlmWizardPage currentPage;
        private string[] commandLineArgs;
        private QlmCloseHandler closeHandler;
        private QlmBuyNowHandler buyNowHandler;
        private QlmTryHandler tryHandler;
        private QlmHowToGetComputerKeyHandler computerKeyHelpHandler;
        private QlmEULAHandler eulaHandler;
        private QlmCancelHandler cancelHandler;
        private QlmActivateHandler activateHandler;
        private QlmDeactivateHandler deactivateHandler;
        private QlmRegisterFloatingLicenseHandler registerFloatingHandler;

        private System.ComponentModel.IContainer components;
        private QlmButton buttonBack;
        private QlmButton buttonNext;
        private QlmButton backButton;
        internal System.Windows.Forms.PictureBox logoPictureBox;
        private System.Windows.Forms.Panel footerPanel;
        private System.Windows.Forms.Panel buttonPanel;
        private System.Windows.Forms.Panel panelFooter;
        private System.Windows.Forms.Panel headerPanel;
        private System.Windows.Forms.Panel leftPanel;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Label statusLabel;
        private QlmButton buttonCancel;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Label headerLabel;
        private System.Windows.Forms.ToolTip toolTip;
        internal wizardPageWelcome welcomePage;
        internal wizardPageBundle bundlePage;
        internal wizardPageActivationMethod activationMethodPage;
        internal wizardPageRegisterUser registerUserPage;
        internal wizardPageOnlineActivation onlineActivationPage;
        internal wizardPageFloatingLicense floatingLicensePage;
        internal wizardPageDeactivation deactivationPage;
        internal wizardPageOfflineActivation offlineActivationPage;
        internal wizardPagePrivacyPolicy privacyPolicyPage;
        internal wizardPageEula eulaPage;
        internal System.Windows.Forms.ImageList ActivationImages;
        internal System.Windows.Forms.ImageList ResultImages;
        private QlmButton PrimaryButton;
        private QlmButton SecondaryButton;
        private QlmButton buttonHelp;
        private System.Windows.Forms.TableLayoutPanel layoutPanel;
        protected System.Windows.Forms.LinkLabel linkEULA;

        /// <summary>
        /// CharSet.Unicode makes the runtime bind to the wide-character export of this Win32
        /// function, which maps a local drive-based path to its network form. The U4 return value
        /// is a Win32 error code. lpBuffer must be unmanaged memory that the caller allocates and
        /// frees. lpBufferSize is in/out: when the buffer is too small, the call reports the needed
        /// size there.
        /// </summary>
        [DllImport("mpr.dll", EntryPoint = "WNetGetUniversalName", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U4)]
        private static extern int WNetGetUniversalName(string lpLocalPath, [MarshalAs(UnmanagedType.U4)] int dwInfoLevel, IntPtr lpBuffer, [MarshalAs(UnmanagedType.U4)] ref int lpBufferSize);

        /// <summary>
        /// Lock-free subscription: the accessors swap a new delegate list into the backing field
        /// only if no other thread changed the field in the meantime, so concurrent add or remove
        /// calls never lose a handler.
        /// </summary>
        public event MouseEventHandler ChildMouseDown
        {
            add
            {
                // Take a snapshot first; the loop compares against this snapshot to detect whether
                // another thread raced in.
                MouseEventHandler current = PageMouseDownHandler;
                MouseEventHandler previous;
                do
                {
                    previous = current;
                    // Delegate.Combine returns value itself when previous is null, so the first
                    // subscriber needs no special case.
                    MouseEventHandler combined = (MouseEventHandler)Delegate.Combine(previous, value);
                    // CompareExchange stores combined only if the field still equals previous, and
                    // it always returns what the field held. For example, if thread A reads list
                    // [h1] and thread B then installs [h1,h2], A's exchange fails and returns
                    // [h1,h2], and A retries on top of it, giving [h1,h2,h3].
                    current = Interlocked.CompareExchange(ref PageMouseDownHandler, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                // Same snapshot-and-retry scheme as add, applied to removal.
                MouseEventHandler current = PageMouseDownHandler;
                MouseEventHandler previous;
                do
                {
                    previous = current;
                    // Delegate.Remove drops the last occurrence of value. If value was never
                    // added, it returns previous unchanged, so the exchange succeeds and nothing
                    // changes. If value was the only handler, the result is null.
                    MouseEventHandler reduced = (MouseEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref PageMouseDownHandler, reduced, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Uses the same compare-exchange retry loop as ChildMouseDown, applied to the backing
        /// field named in its accessors.
        /// </summary>
        public event MouseEventHandler ChildMouseMove
        {
            add
            {
                MouseEventHandler current = PageMouseUpHandler;
                MouseEventHandler previous;
                do
                {
                    previous = current;
                    MouseEventHandler combined = (MouseEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref PageMouseUpHandler, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                MouseEventHandler current = PageMouseUpHandler;
                MouseEventHandler previous;
                do
                {
                    previous = current;
                    MouseEventHandler reduced = (MouseEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref PageMouseUpHandler, reduced, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Same lock-free add/remove loop, using the backing field named in its accessors.
        /// </summary>
        public event MouseEventHandler ChildMouseUp
        {
            add
            {
                MouseEventHandler current = PageMouseMoveHandler;
                MouseEventHandler previous;
                do
                {
                    previous = current;
                    MouseEventHandler combined = (MouseEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref PageMouseMoveHandler, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                MouseEventHandler current = PageMouseMoveHandler;
                MouseEventHandler previous;
                do
                {
                    previous = current;
                    MouseEventHandler reduced = (MouseEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref PageMouseMoveHandler, reduced, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Proxy credentials default to empty strings rather than null, so string operations on
        /// them need no null check until they are assigned.
        /// </summary>
        protected string proxyUser = string.Empty;
        protected string proxyDomain = string.Empty;
        protected string proxyHost = string.Empty;
        /// <summary>
        /// A SecureString is created per control instance. Because it is disposable, whoever
        /// replaces this field is responsible for the old instance.
        /// </summary>
        protected SecureString proxyPwd = new SecureString();
        /// <summary>
        /// Port 80 is the standard HTTP port and is used when no other proxy port is set.
        /// </summary>
        protected int proxyPort = 80;
        protected string qlmUserData = string.Empty;
        protected string activationKey = string.Empty;
        protected string computerKey = string.Empty;
        protected string customerEmail = string.Empty;
        /// <summary>
        /// Product ID and major version both start at 1, while minorVersion is left at its default
        /// of 0, so an unconfigured control identifies itself as version 1.0.
        /// </summary>
        protected int productID = 1;
        protected int majorVersion = 1;
        protected string productName = "Quick License Manager";
        protected string webServiceUrl = "https://api.bratelor.co/callhome3/qlmcallhome.asmx";
        protected string customerSiteUrl = "";
        protected string redirectorUrl = "";
        protected string storeKeysCommonDataFolder = string.Empty;
        protected string storeKeysCommonDataFilename = string.Empty;
        /// <summary>
        /// Corner radius for buttons, in the same units as formCurvature below (25 here, 12 for the
        /// form).
        /// </summary>
        private int buttonBorderRadius = 25;
        protected string exeWrapperFilenameExtension = "-Ex";
        internal string resourceBaseName = string.Empty;
        internal string resourceFileName = string.Empty;
        protected string floatingLicenseFilename = "qlmFloating.xml";
        protected Color borderColorButton = System.Drawing.Color.FromArgb(255, 21, 130, 201);
        protected Color formBackColor = System.Drawing.Color.FromArgb(255, 255, 255, 255);
        protected string applicationVersion = "";
        protected string licenseBindingPerFeature = "";
        protected string qlmVersion = "2";
        /// <summary>
        /// Hex-encoded key text. publicKey and rsaPublicKey start with identical values, and each
        /// can be set separately afterwards.
        /// </summary>
        protected string publicKey = "30818902818100d28c000686eac7e89f6e7811b3b12b90b43bf59d31e4f46a21645c225c551a78dee90b29ca67d801e42613e3bbb9e49df9bc4bd2ed2c153146525aba1f2472ba64353bc3fa4df1c2a9640226bf4c110093a45f2fafbbbc116d54d32de1c91bc8bf5a90bfc543202ecaf0bf76104665c2404177f8cdf05ec2af6fe1f9250203010001";
        protected string rsaPublicKey = "30818902818100d28c000686eac7e89f6e7811b3b12b90b43bf59d31e4f46a21645c225c551a78dee90b29ca67d801e42613e3bbb9e49df9bc4bd2ed2c153146525aba1f2472ba64353bc3fa4df1c2a9640226bf4c110093a45f2fafbbbc116d54d32de1c91bc8bf5a90bfc543202ecaf0bf76104665c2404177f8cdf05ec2af6fe1f9250203010001";
        protected bool validateCertificate = true;
        protected bool checkForUpdatesVerifyTrust = true;
        protected string checkForUpdatesPinnedPublisher = "";
        protected bool encryptLicenseKeysInStore = true;
        protected bool unicodeEncryptionEncoding = true;
        protected bool formatLicenseKey = true;
        /// <summary>
        /// Group size and maximum group size both start at 5, so the default configuration never
        /// has a group size above its maximum.
        /// </summary>
        protected int formatLicenseKeyGroupSize = 5;
        protected int formatLicenseKeyMaxGroupSize = 5;
        protected int formCurvature = 12;
        protected bool enableAnalytics = true;
        protected QlmLicenseLib.EStoreKeysTo storeKeysTo = QlmLicenseLib.EStoreKeysTo.EFileCommonData;
        protected QlmLicenseLib.EStoreKeysOptions storeKeysOption = QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerUser;
        /// <summary>
        /// DateTime.MinValue is the earliest representable date, so any real date compares later
        /// than this initial value.
        /// </summary>
        protected DateTime simulatedDate = DateTime.MinValue;
        protected bool evaluationPerUser = true;
        protected string evaluationLicenseKey = string.Empty;
        protected string overrideKeyStoreRegistry = string.Empty;
        protected bool enableMultiByte = true;
        /// <summary>
        /// The unit of this value is defined by the code that consumes it.
        /// </summary>
        protected int maxServerSideValidationFrequency = 720;
        protected string licenseFilePath = string.Empty;
        protected string productPropertiesPath = string.Empty;
        protected string cloudFloatingLicenseFeature = string.Empty;
        protected string onPremiseFloatingLicenseFeature = string.Empty;
        protected bool captureComputerName = true;
        protected bool enableSoapExtension = true;
        protected bool enableClientLanguageDetection = true;
        protected string buyNowCaption = "&Buy Now";
        protected string buyNowInAppCloseCaption = "Close &Window";
        protected string tryButtonCaption = "&Try";
        protected string scanQRCodeCaption = "QR Code";
        protected string buyNowUrl = "https://bratelor.co/buy/";
        protected string howToGetComputerKeyUrl = "https://bratelor.co/howtogetcomputerkey/";
        protected string howToGetComputerKeyCaption = "How to get Computer Key";
        /// <summary>
        /// Both offline limits start at -1, a value no real non-negative day count can equal, so a
        /// consumer can tell them apart from a configured limit. The matching action defaults to
        /// DoNothing.
        /// </summary>
        protected int maxDaysOffline = -1;
        protected int maxDaysOfflineDuringTrial = -1;
        protected QlmLicenseLib.EOfflinePeriodExceededAction offlinePeriodExceededAction = QlmLicenseLib.EOfflinePeriodExceededAction.DoNothing;
        protected bool expiryDateRoundHoursUp = true;
        protected bool deleteActivationKeyWhenDeactivating = true;
        protected int trialKeyDuration = 30;
        protected string trialKeyEmailTemplate = string.Empty;
        protected string eulaUrl = "https://bratelor.co/eula/";
        protected string eula = "";
        protected string eulaCaption = "End User License Agreement (EULA)";
        protected string privacyPolicy = "";
        protected string privacyPolicyCaption = "Privacy Policy";
        protected string bundleFile = string.Empty;
        protected string floatingLicenseDbPath = string.Empty;
        protected QlmLicenseLib.FloatingDbFormat floatingDbFormat = QlmLicenseLib.FloatingDbFormat.Xml;
        protected bool showWizardVersion = true;
        protected EShowButton showTryButton = EShowButton.Trial;
        protected EShowButton showBuyNowButton = EShowButton.Trial;
        protected bool showMinimizeButton = true;
        protected bool showDeactivate = true;
        protected bool showProxyButton = true;
        protected bool showCheckForUpdates = true;
        protected bool showOfflineActivationKey = true;
        protected bool enableActivationKeyValidation = true;
        protected bool exitProcessAfterInstall = true;
        protected bool buyNowInAppRetrieveActivationKey = true;
        /// <summary>
        /// Size takes width then height, so the in-app purchase window defaults to 768 wide by 1280
        /// tall.
        /// </summary>
        protected Size buyNowInAppWindowSize = new Size(768, 1280);
        protected bool showWelcomePage = true;
        protected bool showActivationMethodPage = true;
        protected bool showOnlineActivationPage = true;
        protected bool showOfflineActivationPage = true;
        protected bool showDeactivationPage = true;
        protected bool showEulaLink = true;
        /// <summary>
        /// A composite format string: formatting it with 12 as the first argument produces "Trial:
        /// 12 days remaining". messageExpired and messageTrial start empty.
        /// </summary>
        protected string messageRemainingDays = "Trial: {0} days remaining";
        protected string messageExpired = "";
        protected string messageTrial = string.Empty;
        /// <summary>
        /// The text has GUID format, braces included. Changing it changes the identifier stored
        /// under this field.
        /// </summary>
        protected internal string persistenceKey = "{88D49A6A-998C-49bd-AA93-2B5939D2496C}";
        /// <summary>
        /// Maps a string key to its ReferenceCount. A Dictionary rejects duplicate keys on Add, and
        /// the collection is created empty with each control.
        /// </summary>
        protected Dictionary<string, ReferenceCount> referenceCount = new Dictionary<string, ReferenceCount>();
        protected internal string communicationEncryptionKey = @"Uas1?)8tF5#t`8o4'U''IYp;tk XLb;Yxz$&npi~.;~$RE=q?'B/;~).w\22)(5H4";
        protected internal string floatingDbPassword = @"j~.;~Uas1?)8t&{(F5#t`8o4'U''IYp;tyX@8/6!3k%W*u))SXk= XLb;Yxz$&npi~.;~$RE=q?";
        /// <summary>
        /// Initial value 24. The unit is set by the floating-license code that reads it.
        /// </summary>
        protected internal int floatingLicenseMaxOfflineDuration = 24;
        protected internal string computerID = string.Empty;
        protected internal bool licenseDefinitionDirty = true;
        protected internal string floatingLicenseCheckBoxCaption = "Floating License";
        /// <summary>
        /// Each control builds its own hardware-information object at construction time, before the
        /// constructor body runs.
        /// </summary>
        internal QlmLicenseLib.QlmHardware HardwareInfo = new QlmLicenseLib.QlmHardware();
        internal string ManualMacAddress = string.Empty;
        /// <summary>
        /// floatingLicenseId and floatingLicenseCount start at -1, a value outside the range of
        /// valid IDs and counts that are zero or more.
        /// </summary>
        internal int floatingLicenseId = -1;
        internal bool autoRegister = true;
        internal string featuresDefinition = string.Empty;
        internal string enforcedProductProperties = string.Empty;
        internal int floatingLicenseCount = -1;
        /// <summary>
        /// C# runs field initializers in textual order before the constructor body. These image
        /// factories, AccentColorProvider.GetColor and the page background and banner factories
        /// therefore all run before ApplicationBootstrap.Initialize, and they cannot rely on
        /// anything that call sets up.
        /// </summary>
        internal Image welcomeIcon = WelcomeIcons.aqgq();
        internal Image bundleIcon = BundleIcons.aqgs();
        internal Image activationIcon = ActivationIcons.aqgu();
        internal Image registerIcon = RegisterIcons.aqgw();
        internal Image onlineIcon = OnlineIcons.aqgy();
        internal Image floatingIcon = FloatingIcons.aqha();
        /// <summary>
        /// Retry settings: maxRetries starts at 3 with retrying enabled, while lastError,
        /// lastKeyInput and errorMessage start empty.
        /// </summary>
        private int maxRetries = 3;
        private bool retryEnabled = true;
        private string lastError = string.Empty;
        private string lastKeyInput = string.Empty;
        private string errorMessage = string.Empty;
        private bool showHelp = true;
        private Color accentColor = AccentColorProvider.GetColor();
        private string licenseKey = string.Empty;
        private string messageText = "";
        private DateTime lastCheckTime = DateTime.MinValue;
        /// <summary>
        /// Public field starting at 1. navigationState starts at -1, outside the range of the step
        /// values declared below it.
        /// </summary>
        public int licenseStatus = 1;
        internal int navigationState = -1;
        /// <summary>
        /// Instance copies of the step numbers 1 to 8, plus 99 and 100. Unlike the private
        /// constants above, these are internal and can be changed per instance.
        /// </summary>
        internal int StepOneValue = 1;
        internal int StepTwoValue = 2;
        internal int StepThreeValue = 3;
        internal int StepFourValue = 4;
        internal int StepFiveValue = 5;
        internal int StepSixValue = 6;
        internal int StepSevenValue = 7;
        internal int StepEightValue = 8;
        internal int StepNinetyNine = 99;
        internal int StepOneHundred = 100;
        /// <summary>
        /// Both page lists start empty for each control. allPages is meant to hold the wizard's
        /// pages, and historyPages the pages recorded as they are visited.
        /// </summary>
        private List<QlmWizardPage> allPages = new List<QlmWizardPage>();
        private List<QlmWizardPage> historyPages = new List<QlmWizardPage>();
        private Image pageBackground = PageBackgroundImages.aqai();
        private Image pageBanner = PageBannerImages.aqaq();

        /// <summary>
        /// Designer-visible parameterless constructor. All field initializers above have already
        /// run by the time its body starts.
        /// </summary>
        public QlmWizardControl()
        {
            // Runs before InitializeComponent, so anything it prepares is in place before the
            // designer-generated child controls and pages are created.
            ApplicationBootstrap.Initialize();
            // Creates and lays out the panels, buttons, labels and wizard page controls declared
            // as fields above. Until this call returns, those fields are null.
            this.InitializeComponent();
        }
    }
}
