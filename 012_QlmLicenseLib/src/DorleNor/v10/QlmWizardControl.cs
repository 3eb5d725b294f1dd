/*
 * Declares the state, Win32 interop signature, child mouse events and constructor of a Windows
 * Forms user control that hosts a multi-page license activation wizard. Nearly all configuration
 * is held in instance fields whose defaults are set at declaration: key storage, proxy, trial,
 * user registration, floating licenses, page and button visibility, captions and styling. The
 * wizard pages, buttons and panels are stored as fields for InitializeComponent to fill. Field
 * initializers run before the constructor body, so every default is in place before
 * ResetStaticState and then InitializeComponent are called. The XmlRoot and XmlType attributes let
 * XmlSerializer map the control to a "licensewizard" element in a fixed namespace.
 */
using System;

using System.Drawing;


using System.Collections.Generic;

using System.Runtime.InteropServices;

using System.ComponentModel;

using System.Windows.Forms;


using System.Xml;

using System.Xml.Serialization;


using System.Security;


using QlmLicenseLib;


namespace DorleNor.v10
{
    [DisplayName("QlmWizardControl for .NET"), Description("Quick License Manager Wizard Control for .NET"), ToolboxItem(true), ToolboxBitmap(typeof(QlmWizardControl), "DorleNor.QlmActivationControl.bmp"), XmlRoot("licensewizard", Namespace = "http://licensing.example/schema/2", IsNullable = false), XmlType(Namespace = "http://licensing.example/schema/2")]
    public partial class QlmWizardControl : UserControl, System.ComponentModel.ISupportInitialize
    {
        private const string ControlTypeName = "QlmWizardControl";
        private const int StateReady = 1;
        private const int StateActive = 2;
        private const int TimeoutCode = 234;
        private const int MaxBufferSize = 2250;
        private const int StateNone = 0;

        /// <summary>
        /// Backing delegates for the three custom events below. Each stays null until a handler is
        /// added and becomes null again when its last handler is removed, so any code that raises
        /// them must check for null first.
        /// </summary>
        private System.Windows.Forms.MouseEventHandler childMouseDownHandler;
        private System.Windows.Forms.MouseEventHandler childMouseMoveHandler;
        private System.Windows.Forms.MouseEventHandler childMouseUpHandler;
        private bool isInitialized;
        internal bool activationSucceeded;

        /// <summary>
        /// The proxy flags default to false: proxyEnabled explicitly, useProxyHost because bool
        /// fields start at false.
        /// </summary>
        protected bool proxyEnabled = false;

        protected bool useProxyHost;

        private bool delayInitialization;

        protected int minorVersion = 0;

        /// <summary>
        /// Reference-type fields with no initializer, such as this string, start as null. The
        /// string fields further down that are set to string.Empty behave differently, so code that
        /// reads both kinds must allow for null here.
        /// </summary>
        protected string uniqueSystemIdentifierExceptions;

        private int retryCount;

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

        /// <summary>
        /// Each trial and registration flag without an initializer starts false, the same as the
        /// ones set to false explicitly. As declared, no registration field is required.
        /// </summary>
        protected bool generateTrialKeyAfterUserRegistration;

        protected bool emailTrialKeyAfterUserRegistration;

        protected bool allowMultipleTrialKeyRequests = false;

        protected bool useTryButtonToCreateTrialKey = false;

        protected bool showCustomerEmailInsteadOfActivationKey = false;

        private bool isPrivacyConsentRequired;

        protected bool userRegistrationFullNameRequired = false;

        protected bool userRegistrationEmailRequired;

        protected bool userRegistrationCompanyRequired = false;

        protected bool userRegistrationPhoneRequired = false;

        protected bool userRegistrationCountryRequired = false;

        /// <summary>
        /// The trial key feature, argument, user group and user data strings all start null, not
        /// empty.
        /// </summary>
        protected string trialKeyFeatures;

        protected string trialKeyArgs;

        protected string trialKeyUserGroup;

        protected string trialKeyUserData;

        private EPrivacyConsentStatus privacyConsentStatus;

        protected EUserRegistrationPageVisibility userRegistrationPageVisibility;

        protected bool buyNowInApp = false;

        protected bool showFloatingLicencePage = false;

        protected bool showUserRegistrationPage = false;

        protected bool showPrivacyPolicyPage = false;

        protected bool showEulaPage = false;

        protected bool registerFloatingLicenseDatabase = false;

        protected bool registerFloatingLicenseKey = false;

        /// <summary>
        /// Unlike most string settings, encryptionKey has no initializer and stays null until it is
        /// assigned.
        /// </summary>
        protected internal string encryptionKey;

        protected internal bool floatingLicenseCheckBoxDefaultState = false;

        protected internal bool floatingLicenseCheckBoxVisible = false;

        protected internal QlmLicenseLib.QlmFloatingBase floatingLicense;

        internal bool isFloatingLicenseChecked;
        internal bool isActivationInProgress;

        private ESupportedLocales languageCode;

        private QlmLicenseLib.ELicenseModel licenseModel;

        internal bool isTrialAvailable;

        private bool isInitialized2;

        private QlmLicenseLib.EIncrementActivationCount incrementActivationCount;

        private EConnectionStatus connectionStatus;

        internal bool canClose;
        internal bool isFloatingActive;
        internal bool isActivated;
        internal bool isEulaAccepted;
        internal bool deactivationSucceeded;
        private bool isFormLoaded;
        private bool isBusy;
        private bool designMode;
        private bool isCancelled;
        private Icon formIcon;
        private Image formImage;

        /// <summary>
        /// A decimal field with no initializer, so it is 0m until assigned; any value multiplied by
        /// it before then comes out as zero.
        /// </summary>
        private decimal dpiScale;

        /// <summary>
        /// Public and null until assigned; nothing in the constructor creates a license object.
        /// </summary>
        public QlmLicenseLib.QlmLicense license;
        /// <summary>
        /// Starts at 0. None of the page index fields further down holds 0 (they hold -1, 1 to 8,
        /// 99 and 100), so 0 matches no named page.
        /// </summary>
        internal int currentPageIndex;
        private bool isNavigating;
        private Point formLocation;
        private int currentPageIndex2;
        private QlmWizardPage currentPage;
        private string[] commandLineArgs;
        private QlmCloseHandler closeHandler;
        private QlmBuyNowHandler buyNowHandler;
        private QlmTryHandler tryHandler;
        private QlmHowToGetComputerKeyHandler howToGetComputerKeyHandler;
        private QlmEULAHandler eulaHandler;
        private QlmCancelHandler cancelHandler;
        private QlmActivateHandler activateHandler;
        private QlmDeactivateHandler deactivateHandler;
        private QlmRegisterFloatingLicenseHandler registerFloatingLicenseHandler;

        private IContainer components;

        private QlmButton backButton;
        private QlmButton nextButton;
        private QlmButton backButton2;
        internal PictureBox logoPictureBox;
        private Panel FooterPanel;
        private Panel ButtonPanel;
        private Panel footerPanel;
        private Panel HeaderPanel;
        private Panel LeftPanel;
        private Panel bottomPanel;
        private Label statusLabel;
        private QlmButton NextButton;
        private FolderBrowserDialog browseFolderDialog;
        private OpenFileDialog openLicenseDialog;
        private Label StatusLabel;
        private ToolTip toolTip;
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
        internal System.Windows.Forms.ImageList imageListSmall;
        internal System.Windows.Forms.ImageList imageListLarge;
        private QlmButton backButton3;
        private QlmButton buyNowButton;
        private QlmButton closeButton;
        private System.Windows.Forms.TableLayoutPanel layoutPanel;
        protected System.Windows.Forms.LinkLabel linkEULA;

        /// <summary>
        /// Win32 mpr.dll entry that converts a path on a mapped drive to its network form.
        /// CharSet.Unicode binds to the wide-character variant. dwInfoLevel selects the structure
        /// written to lpBuffer, which the caller must allocate and free as unmanaged memory.
        /// lpBufferSize is in/out: it passes the buffer size in, and on a too-small buffer the call
        /// returns an error code and writes back the size it needs. The return value is the raw
        /// Win32 status (zero on success) and is never turned into an exception.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("mpr.dll", EntryPoint = "WNetGetUniversalName", CharSet = CharSet.Unicode)]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.U4)]
        private static extern int WNetGetUniversalName(
            string lpLocalPath,
            [MarshalAs(UnmanagedType.U4)] int dwInfoLevel,
            IntPtr lpBuffer,
            [MarshalAs(UnmanagedType.U4)] ref int lpBufferSize
        );

        /// <summary>
        /// Custom accessors store subscribers in childMouseUpHandler instead of the control's own
        /// MouseUp event. Delegate.Combine appends, so adding the same handler twice makes it run
        /// twice. Delegate.Remove drops only the last matching entry and leaves the list unchanged
        /// when the handler is not present.
        /// </summary>
        public event System.Windows.Forms.MouseEventHandler ChildMouseUp
        {
            add { childMouseUpHandler = (System.Windows.Forms.MouseEventHandler)System.Delegate.Combine(childMouseUpHandler, value); }
            remove { childMouseUpHandler = (System.Windows.Forms.MouseEventHandler)System.Delegate.Remove(childMouseUpHandler, value); }
        }

        /// <summary>
        /// Same Combine and Remove pattern as ChildMouseUp, backed by childMouseDownHandler.
        /// </summary>
        public event System.Windows.Forms.MouseEventHandler ChildMouseDown
        {
            add { childMouseDownHandler = (System.Windows.Forms.MouseEventHandler)System.Delegate.Combine(childMouseDownHandler, value); }
            remove { childMouseDownHandler = (System.Windows.Forms.MouseEventHandler)System.Delegate.Remove(childMouseDownHandler, value); }
        }

        /// <summary>
        /// Same pattern again, backed by childMouseMoveHandler.
        /// </summary>
        public event System.Windows.Forms.MouseEventHandler ChildMouseMove
        {
            add { childMouseMoveHandler = (System.Windows.Forms.MouseEventHandler)System.Delegate.Combine(childMouseMoveHandler, value); }
            remove { childMouseMoveHandler = (System.Windows.Forms.MouseEventHandler)System.Delegate.Remove(childMouseMoveHandler, value); }
        }

        private static void ResetStaticState()
        {
        }

        /// <summary>
        /// Proxy credentials start empty. proxyPwd is a fresh SecureString for each control, and
        /// proxyPort defaults to 80.
        /// </summary>
        protected string proxyUser = string.Empty;

        protected string proxyDomain = string.Empty;

        protected string proxyHost = string.Empty;

        protected SecureString proxyPwd = new SecureString();

        protected int proxyPort = 80;

        protected string qlmUserData = string.Empty;

        protected string activationKey = string.Empty;

        protected string computerKey = string.Empty;

        protected string customerEmail = string.Empty;

        /// <summary>
        /// With productID 1, majorVersion 1 and minorVersion 0, a new control describes product 1,
        /// version 1.0, until these are changed.
        /// </summary>
        protected int productID = 1;

        protected int majorVersion = 1;

        protected string productName = "";

        /// <summary>
        /// The service, customer site and redirector endpoints are plain per-instance defaults and
        /// stay in effect unless changed after construction.
        /// </summary>
        protected string webServiceUrl = "https://api.bratelor.co/qlmWebService";

        protected string customerSiteUrl = "https://api.bratelor.co/ZenvoTor/Customers/Index.aspx";

        protected string redirectorUrl = "https://api.bratelor.co/qlmRedirector";

        protected string storeKeysCommonDataFolder = string.Empty;

        protected string storeKeysCommonDataFilename = string.Empty;

        /// <summary>
        /// Default corner radius for buttons. formCurvature below holds a separate value, 12, for
        /// the form.
        /// </summary>
        private int buttonBorderRadius = 25;

        protected string exeWrapperFilenameExtension = ".exe.wiz";

        internal string licenseKeyBuffer = string.Empty;

        internal string activationKeyBuffer = string.Empty;

        protected string floatingLicenseFilename = "license.flex";

        protected Color borderColorButton = Color.FromKnownColor(KnownColor.Orange);

        protected Color formBackColor = Color.White;

        protected string applicationVersion = "";

        protected string licenseBindingPerFeature = "";

        protected string qlmVersion = QlmLicenseVersion.ThisVersion;

        protected string publicKey = "648, 69, 101, 179";

        protected string rsaPublicKey = "11, 1, 204, 49, 23, 73, 25, 208";

        protected bool validateCertificate = true;

        protected bool checkForUpdatesVerifyTrust = true;

        protected string checkForUpdatesPinnedPublisher = string.Empty;

        protected bool encryptLicenseKeysInStore = true;

        protected bool unicodeEncryptionEncoding = true;

        protected bool formatLicenseKey = true;

        /// <summary>
        /// Both the group size and the maximum group size start at 5, so by default neither is
        /// larger than the other.
        /// </summary>
        protected int formatLicenseKeyGroupSize = 5;

        protected int formatLicenseKeyMaxGroupSize = 5;

        protected int formCurvature = 12;

        protected bool enableAnalytics = true;

        protected QlmLicenseLib.EStoreKeysTo storeKeysTo = QlmLicenseLib.EStoreKeysTo.EFileCommonData;

        protected QlmLicenseLib.EStoreKeysOptions storeKeysOption = QlmLicenseLib.EStoreKeysOptions.EStoreKeysPerUser;

        /// <summary>
        /// DateTime.MinValue equals default(DateTime), so an unset simulated date cannot be told
        /// apart from one explicitly set to that minimum.
        /// </summary>
        protected DateTime simulatedDate = System.DateTime.MinValue;

        protected bool evaluationPerUser = true;

        protected string evaluationLicenseKey = string.Empty;

        protected string overrideKeyStoreRegistry = string.Empty;

        protected bool enableMultiByte = true;

        protected int maxServerSideValidationFrequency = 720;

        protected string licenseFilePath = string.Empty;

        protected string productPropertiesPath = string.Empty;

        protected string cloudFloatingLicenseFeature = string.Empty;

        protected string onPremiseFloatingLicenseFeature = string.Empty;

        protected bool captureComputerName = true;

        protected bool enableSoapExtension = true;

        protected bool enableClientLanguageDetection = true;

        protected string buyNowCaption = "Buy Now...";

        protected string buyNowInAppCloseCaption = "Close";

        protected string tryButtonCaption = "Try...";

        protected string scanQRCodeCaption = "Scan QR Code";

        protected string buyNowUrl = "";

        protected string howToGetComputerKeyUrl = "";

        protected string howToGetComputerKeyCaption = "Click for license key request instructions";

        /// <summary>
        /// Both offline-day limits start at -1, a value below any real day count.
        /// </summary>
        protected int maxDaysOffline = -1;

        protected int maxDaysOfflineDuringTrial = -1;

        protected QlmLicenseLib.EOfflinePeriodExceededAction offlinePeriodExceededAction = QlmLicenseLib.EOfflinePeriodExceededAction.DoNothing;

        protected bool expiryDateRoundHoursUp = true;

        protected bool deleteActivationKeyWhenDeactivating = true;

        /// <summary>
        /// Default trial length of 30. The template below refers to the length through its
        /// TrialDurationDays token and does not repeat the number itself.
        /// </summary>
        protected int trialKeyDuration = 30;

        /// <summary>
        /// HTML e-mail body. Line breaks in the rendered message come from the &lt;br&gt; tags; the
        /// "\r\n" pieces only break the source text. Tokens in double brackets, such as
        /// CustomerName, TrialKey and Features, are kept as literal text and are not filled in
        /// here.
        /// </summary>
        protected string trialKeyEmailTemplate = @"[[CustomerName]] ,<br><br>Thank You For trying [[ProductName]]. We're glad that you'd like to Test drive The Quick License Manager" + "\r\n" + "<br><br>Your trial key Is [[TrialKey]],<br> giving you [[TrialDurationDays]] days with either 1 user And/Or computer Or 5 users And/Or computers To " + "\r\n" + "test And/Or evaluate [[ProductName]] software program ([[Features]]).<br><br>" + "\r\n" + "Alternatively each time you run [[ProductName]] software program Is also Is also a way To use your trial Evaluation Key.<br><br>" + "\r\n" + "Feel free To visit our <a href = \"[[ProductUrl]]\">[[ProductUrl]]</a> For more information regarding The Quick License Manager " + "\r\n" + "trial evaluation And to buy our software.<br><br>" + "\r\n" + "Cheers,<br><br>" + "\r\n" + "<a href = \"[[ProductUrl]]\">[[CompanyName]]</a>" + "\r\n" + "&nbsp;&nbsp;&nbsp;";

        protected string eulaUrl = "https://api.bratelor.co/Legal/Terms_of_Service/en/";

        protected string eula = "";

        protected string eulaCaption = "Terms of Service";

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
        /// System.Drawing.Size takes width first, so the in-app purchase window defaults to 768
        /// wide by 1280 tall.
        /// </summary>
        protected System.Drawing.Size buyNowInAppWindowSize = new System.Drawing.Size(768, 1280);

        protected bool showWelcomePage = true;

        protected bool showActivationMethodPage = true;

        protected bool showOnlineActivationPage = true;

        protected bool showOfflineActivationPage = true;

        protected bool showDeactivationPage = true;

        protected bool showEulaLink = true;

        protected string messageRemainingDays = "days remaining";

        protected string messageExpired = "";

        protected string messageTrial = string.Empty;

        /// <summary>
        /// StringTable.Resolve runs once per control during field initialization, before the
        /// constructor body. The communication key, floating database password and checkbox caption
        /// below are obtained the same way.
        /// </summary>
        protected internal string persistenceKey = StringTable.Resolve(46072);

        /// <summary>
        /// A new dictionary for each control, using the default string comparer, so keys that
        /// differ only in letter case count as separate entries.
        /// </summary>
        protected Dictionary<string, ReferenceCount> referenceCount = new Dictionary<string, ReferenceCount>();

        protected internal string communicationEncryptionKey = StringTable.Resolve(45626);

        protected internal string floatingDbPassword = StringTable.Resolve(45575);

        /// <summary>
        /// Each control gets its own QlmHardware instance, created during field initialization.
        /// </summary>
        protected internal int floatingLicenseMaxOfflineDuration = 24;

        protected internal string computerID = string.Empty;

        protected internal bool licenseDefinitionDirty = true;

        protected internal string floatingLicenseCheckBoxCaption = StringTable.Resolve(45664);

        internal QlmLicenseLib.QlmHardware hardware = new QlmLicenseLib.QlmHardware();

        internal string lastErrorMessage = string.Empty;
        /// <summary>
        /// The error pair starts as an empty message with code -1.
        /// </summary>
        internal int lastErrorCode = -1;
        internal bool isValidationEnabled = true;
        internal string featuresDefinition = string.Empty;
        internal string EnforcedProperties = string.Empty;
        /// <summary>
        /// Starts at -1, below any real count of remaining days.
        /// </summary>
        internal int trialDaysRemaining = -1;

        /// <summary>
        /// Each image field calls its factory method once per control instance, so two controls
        /// never share these fields, though the calls decide whether the images behind them are
        /// distinct.
        /// </summary>
        internal Image iconImageA = SelfHolder3852.xzw();
        internal Image iconImageB = SelfHolder3862.xzy();
        internal Image iconImageC = SelfHolder3872.yaa();
        internal Image iconImageD = SelfHolder3882.yac();
        internal Image iconImageE = SelfHolder3892.yae();
        internal Image iconImageF = SelfHolder3902.yag();

        /// <summary>
        /// 3 is binary 11, so the two lowest bits are set by default.
        /// </summary>
        private int allowedActivationMethodFlags = 3;
        private bool allowOfflineTrialActivation = true;
        /// <summary>
        /// The result, deactivation message and error strings start empty, never null, so they can
        /// be concatenated or measured without a null check.
        /// </summary>
        private string lastActivationResult = string.Empty;
        private string deactivationMessage = string.Empty;
        private string lastError = string.Empty;
        private bool closeFormOnFinish = true;
        private Color GlowColor = ColorProvider.wcf();
        private string activationResult = string.Empty;
        private string deactivateVerificationCaption = "";
        /// <summary>
        /// Same MinValue default as simulatedDate, so "never set" and "set to the minimum" look
        /// alike.
        /// </summary>
        private DateTime creationDateUtc = DateTime.MinValue;

        public int licenseStatus = 1;

        /// <summary>
        /// Page positions are internal instance fields, not constants, so code in this assembly can
        /// change them for each control. The values are -1 for none, 1 to 8 for ordered pages, and
        /// 99 and 100 as two separate codes.
        /// </summary>
        internal int noPageIndex = -1;
        internal int firstPageIndex = 1;
        internal int pageIndexActivationMethod = 2;
        internal int pageIndexRegisterUser = 3;
        internal int fourthPageIndex = 4;
        internal int fifthPageIndex = 5;
        internal int pageIndexDeactivation = 6;
        internal int pageIndexOfflineActivation = 7;
        internal int eighthPageIndex = 8;
        internal int ninetyNinthCode = 99;
        internal int hundredthCode = 100;

        /// <summary>
        /// pageList holds the pages, and navigationStack is a List used in place of a Stack. Both
        /// start empty for each control.
        /// </summary>
        private List<QlmWizardPage> pageList = new List<QlmWizardPage>();
        private List<QlmWizardPage> navigationStack = new List<QlmWizardPage>();

        private Image authSendCodeImage = SelfHolder2952.xsy();
        private Image authUserPasswordImage = SelfHolder2992.xtg();

        /// <summary>
        /// By the time this body runs, every field initializer above has already executed,
        /// including the resolved strings, images and hardware object.
        /// </summary>
        public QlmWizardControl()
        {
            ResetStaticState();
            // Builds the child controls and assigns the page, button and panel fields; until this
            // call they are all null.
            this.InitializeComponent();
        }
    }
}
