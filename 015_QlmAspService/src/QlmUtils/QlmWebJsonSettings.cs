/*
 * Holds a large set of named configuration values. Each value sits in a private field whose
 * initializer sets its default, and a public property exposes it: the getter returns the field and
 * the setter overwrites it with no check. Many string defaults come from
 * ResourceStrings.GetMessage with a numeric id, so every new instance makes those calls while it
 * is constructed, in field declaration order, before any property can be read. The other defaults
 * are literals, string.Empty, or the language defaults of false, 0 and null. No member reads or
 * changes another member, so properties can be assigned in any order and no stored value is ever
 * derived from another.
 */
using System;
using System.Collections.Generic;


namespace QlmUtils
{
    /// <summary>
    /// No constructor is declared, so the compiler supplies a public parameterless one that runs
    /// every field initializer below. Code that creates an instance and then assigns only some
    /// properties keeps these defaults for the rest. Because every setter is a plain assignment, a
    /// value read back is always exactly the last one written. That includes null for the string
    /// and list properties, zero or negative numbers for the int ones, and null for the nullable
    /// dates.
    /// </summary>
    public class QlmWebJsonSettings
    {
        /// <summary>
        /// The default comes from resource id 344697. The same id is the fourth entry of
        /// filterCommonFields further down, so both defaults are filled from one resource, but they
        /// are stored separately and changing one leaves the other as it is.
        /// </summary>
        private string lastField = ResourceStrings.GetMessage(344697);

        /// <summary>
        /// Paired with LastField above and filled from its own resource id. Nothing ties the
        /// operator to the field, so replacing one does not reset or validate the other.
        /// </summary>
        private string lastOperator = ResourceStrings.GetMessage(347193);

        /// <summary>
        /// Both file-name defaults below come from resources. Nothing in this class checks that
        /// they name an existing file, joins them to a folder, or opens them; they are kept as
        /// plain text.
        /// </summary>
        private string productsXmlFile = ResourceStrings.GetMessage(347227);

        private string queriesXmlFile = ResourceStrings.GetMessage(347240);

        /// <summary>
        /// A nullable date with no initializer, so it is null on a fresh instance until something
        /// assigns it. Null here is distinct from every real date, including DateTime.MinValue, so
        /// readers must check HasValue before using Value.
        /// </summary>
        private DateTime? lastSynchronizationDate;

        /// <summary>
        /// The three SQL date format strings, together with the quote strings at sqlDateQuote and
        /// sqlCustomDateQuote, are stored independently of one another and of DbEngine. Changing
        /// the engine does not update any format or quote, and the reverse holds too.
        /// </summary>
        private string sqlDateFieldFormat = ResourceStrings.GetMessage(347236);

        private string sqlDateValueFormat = ResourceStrings.GetMessage(347287);

        private string sqlDateTimeFormat = ResourceStrings.GetMessage(347298);

        /// <summary>
        /// With no initializer this bool starts false, the language default for a bool field.
        /// </summary>
        private bool createLicenseXml;

        private string sqlDateQuote = ResourceStrings.GetMessage(347318);

        /// <summary>
        /// The engine name comes from a resource like the format strings around it. The class never
        /// inspects it or acts on it; it is stored and returned exactly as given.
        /// </summary>
        private string dbEngine = ResourceStrings.GetMessage(347336);

        private string sqlCustomDateQuote = ResourceStrings.GetMessage(347331);

        /// <summary>
        /// The default comes from a resource, like the other strings here. The setter stores any
        /// new value as given, with no length or format check, and the getter returns it unchanged,
        /// so an empty string or null written here is read back as such.
        /// </summary>
        private string communicationEncryptionKey = ResourceStrings.GetMessage(347333);

        /// <summary>
        /// This flag and the upgrade and beta flags after it have no initializer, so a fresh
        /// instance reports false for ShowQueryDetails, UpgradeConfig, UpgradeDb and EnableBeta
        /// until they are set.
        /// </summary>
        private bool showQueryDetails;

        private bool upgradeConfig;

        private bool upgradeDb;

        private bool enableBeta;

        /// <summary>
        /// Uses resource id 347388, which is also the first entry of both filterCommonFields and
        /// filterCommonFieldsCustomer. All three defaults therefore start from the same resource
        /// text but change independently afterwards.
        /// </summary>
        private string lastCustomersField = ResourceStrings.GetMessage(347388);

        private bool lastCustomersSearchAll;

        /// <summary>
        /// Stored as a double rather than an int, so a fractional period such as 182.5 is kept
        /// exactly as written. The default of 365.0 equals the number of days in a non-leap year.
        /// </summary>
        private double maintenancePlanPeriodInDays = 365.0;

        /// <summary>
        /// Set true explicitly, unlike most bools in this class, so a fresh instance has
        /// StartQLMAgent on until a caller turns it off.
        /// </summary>
        private bool startQLMAgent = true;

        private string skinSearches = string.Empty;

        /// <summary>
        /// No initializer, so it starts false, matching the other upgrade flags above.
        /// </summary>
        private bool upgradeUserData;

        /// <summary>
        /// CurrentView and CurrentViewType each get their own resource default. Nothing links the
        /// two values, so setting one leaves the other as it was.
        /// </summary>
        private string currentView = ResourceStrings.GetMessage(347524);

        /// <summary>
        /// Takes its default from a different resource id than LastOperator, so the general and
        /// customer searches start with independent operators.
        /// </summary>
        private string lastCustomersOperator = ResourceStrings.GetMessage(347615);

        /// <summary>
        /// Starts as string.Empty, not from a resource as CommunicationEncryptionKey does. A caller
        /// testing whether this key has been set therefore sees an empty string on a fresh
        /// instance, not null.
        /// </summary>
        private string adminEncryptionKey = string.Empty;

        private string currentViewType = ResourceStrings.GetMessage(347943);

        /// <summary>
        /// Defaults of 21 here and 20 for upcomingMaintenanceRenewals are plain ints with no
        /// bounds; setters accept 0 or negative values and store them unchanged.
        /// </summary>
        private int recentOrders = 21;

        private int upcomingMaintenanceRenewals = 20;

        /// <summary>
        /// The issueLicenseDefault fields from here through the settings template id hold starting
        /// values for issuing a license. Fields without initializers start at false, 0 or null: for
        /// example IssueLicenseDefaultFloating starts at 0, while IssueLicenseDefaultActivations
        /// and IssueLicenseDefaultNumberOfKeys start at 1.
        /// </summary>
        private string issueLicenseDefaultProduct = string.Empty;

        private bool issueLicenseDefaultGeneric;

        private bool issueLicenseDefaultMaintenancePlan;

        /// <summary>
        /// The features default is a single string, not a list, so any separation of several
        /// features inside it is left to the code that reads it.
        /// </summary>
        private string issueLicenseDefaultFeatures = string.Empty;

        private int issueLicenseDefaultActivations = 1;

        private int issueLicenseDefaultNumberOfKeys = 1;

        private int issueLicenseDefaultFloating;

        private string issueLicenseDefaultAffiliate = string.Empty;

        /// <summary>
        /// The duration is kept as a string taken from a resource, not as a number. It sits next to
        /// a nullable expiry date, and the class stores both with no rule choosing one over the
        /// other.
        /// </summary>
        private string issueLicenseDefaultDuration = ResourceStrings.GetMessage(347964);

        /// <summary>
        /// Null by default, so no default expiry date exists until one is assigned.
        /// </summary>
        private DateTime? issueLicenseDefaultExpiryDate;

        private string issueLicenseDefaultUserData = string.Empty;

        private string issueLicenseDefaultComment = string.Empty;

        private string issueLicenseDefaultEmail = string.Empty;

        /// <summary>
        /// This and the next flag have no initializers and start false.
        /// </summary>
        private bool issueLicenseDefaultEmailCheck;

        private bool skipLicenseValidationForHostedServers;

        /// <summary>
        /// The license model, organization and engine defaults below each come from a resource id.
        /// The custom properties default between them starts empty.
        /// </summary>
        private string issueLicenseDefaultLicenseModel = ResourceStrings.GetMessage(346897);

        private string issueLicenseDefaultCustomProperties = string.Empty;

        private string issueLicenseDefaultOrganization = ResourceStrings.GetMessage(346975);

        /// <summary>
        /// Uses resource id 346964, the same id as generateKeyEngine and engineVersion. All three
        /// start from one resource text but are separate fields that change independently.
        /// </summary>
        private string issueLicenseDefaultEngine = ResourceStrings.GetMessage(346964);

        /// <summary>
        /// Starts at -1, which differs from 0 and from every positive id. No member of this class
        /// gives the number any further meaning.
        /// </summary>
        private int issueLicenseDefaultSettingsTemplateID = -1;

        /// <summary>
        /// The SMTP strings from here down start empty, so a fresh instance has no server, sender,
        /// logon user or password. SmtpEnabled starts false while ApplySMTPSettingsToServer starts
        /// true, so those two flags disagree on a fresh instance.
        /// </summary>
        private string smtpUserName = string.Empty;

        private string smtpUserEmail = string.Empty;

        private string smtpServer = string.Empty;

        /// <summary>
        /// 25 is the well-known default SMTP port. Nothing here links the port to SmtpRequiresSSL,
        /// so switching SSL on leaves the port at whatever value it already had.
        /// </summary>
        private int smtpPort = 25;

        private string smtpLogonUser = string.Empty;

        /// <summary>
        /// The password is held as an ordinary string, stored as given and returned unchanged by
        /// the getter.
        /// </summary>
        private string smtpLogonPassword = string.Empty;

        private bool smtpRequiresSSL;

        private bool smtpEnabled;

        /// <summary>
        /// Explicitly true, in line with the Microsoft Graph and Gmail apply-to-server flags
        /// further down, which also start true.
        /// </summary>
        private bool applySMTPSettingsToServer = true;

        private string currentQuery = string.Empty;

        /// <summary>
        /// enableAllBackups starts false while enableAllBackupsPreviousState starts true. The class
        /// never compares or copies these two values, so any restore of one from the other happens
        /// in code that uses them.
        /// </summary>
        private bool enableAllBackups;

        private bool enableAllBackupsPreviousState = true;

        /// <summary>
        /// The folder starts empty. The class does not create it or check that it exists.
        /// </summary>
        private string backupFolder = string.Empty;

        /// <summary>
        /// Starts at 0 because it has no initializer; like the other ints, it accepts any value.
        /// </summary>
        private int backupErrorThreshold;

        /// <summary>
        /// Several admin addresses may be packed into this one string. Any splitting is left to
        /// whatever reads it.
        /// </summary>
        private string backupAdminEmails = string.Empty;

        /// <summary>
        /// The explicit "= false" matches the value a bool field gets anyway, so it has no effect
        /// at run time.
        /// </summary>
        private bool backupSaveCompressed = false;

        private bool backupEnableBatchBackup = true;

        /// <summary>
        /// 15000 is stored as an int with no minimum. Writing 0 or a negative number through the
        /// setter is accepted as is.
        /// </summary>
        private int backupBatchSize = 15000;

        /// <summary>
        /// The delays of 60 here and 30 for compares have no unit in their names. The class keeps
        /// them as plain ints and never converts them.
        /// </summary>
        private int delayBetweenBackups = 60;

        private int delayBetweenCompares = 30;

        /// <summary>
        /// The location and size strings from here down are opaque text; the class does not parse
        /// them into points or sizes. Location fields start empty. The four size fields for event
        /// log, illegal computers, activation attempts and scheduled tasks all start from resource
        /// id 347026, while the issue-license and edit-license sizes start empty.
        /// </summary>
        private string eventLogFormLocation = string.Empty;

        private string eventLogFormSize = ResourceStrings.GetMessage(347026);

        private string issueLicenseFormLocation = string.Empty;

        private string issueLicenseFormSize = string.Empty;

        private string editLicenseFormLocation = string.Empty;

        private string editLicenseFormSize = string.Empty;

        /// <summary>
        /// Only the client size is kept for this form, with no matching location field.
        /// </summary>
        private string optionsWebServiceFrmClientSize = string.Empty;

        private string illegalComputersLocation = string.Empty;

        private string illegalComputersFormSize = ResourceStrings.GetMessage(347026);

        private string activationAttemptsLocation = string.Empty;

        private string activationAttemptsFormSize = ResourceStrings.GetMessage(347026);

        private string scheduledTasksFormSize = ResourceStrings.GetMessage(347026);

        private string scheduledTasksFormLocation = string.Empty;

        /// <summary>
        /// Null until assigned, like the other nullable dates here.
        /// </summary>
        private DateTime? generateKeyDate;

        /// <summary>
        /// Duration 15, number of keys 1 and seats 1 are plain ints below, each with no range
        /// check.
        /// </summary>
        private int generateKeyDuration = 15;

        private string generateKeyFeatures = string.Empty;

        /// <summary>
        /// The license type default comes from a resource, as do the product default at
        /// generateKeyProduct and the engine default at generateKeyEngine.
        /// </summary>
        private string generateKeyLicenseType = ResourceStrings.GetMessage(347050);

        private int generateKeyNumKeys = 1;

        private string generateKeyProduct = ResourceStrings.GetMessage(357922);

        private int generateKeySeats = 1;

        private string generateKeyEngine = ResourceStrings.GetMessage(346964);

        /// <summary>
        /// Starts empty. No folder lookup or creation happens here.
        /// </summary>
        private string emailTemplatesFolder = string.Empty;

        /// <summary>
        /// The format comes from a resource and is only stored. No date is formatted with it inside
        /// this class.
        /// </summary>
        private string emailDateFormat = ResourceStrings.GetMessage(358121);

        /// <summary>
        /// Starts empty, unlike the resource-filled strings around it, so a reader that joins
        /// features with this separator would join them with nothing on a fresh instance.
        /// </summary>
        private string featuresSeparatorInEmails = string.Empty;

        /// <summary>
        /// Starts at 0. Going by its name the unit is milliseconds, so a value of 1500 would mean
        /// one and a half seconds between batch sends.
        /// </summary>
        private int delayBetweenBatchEmailSendsInMilliseconds;

        /// <summary>
        /// This flag and the three after it (the overwrite, read-only-template and Bcc flags) all
        /// start true. mailSendOnePerCustomer has no initializer and starts false.
        /// </summary>
        private bool doNotSendEmptyEmails = true;

        private string htmlEditor = string.Empty;

        private bool overwriteLocalEmailTemplate = true;

        private bool showReadOnlyEmailTemplates = true;

        private bool mailBccUserGroupOwner = true;

        private bool mailSendOnePerCustomer;

        /// <summary>
        /// Starts at 1. This class attaches no meaning to the number and accepts any int through
        /// the setter; the Graph and Gmail image-handling fields further down work the same way.
        /// </summary>
        private int emailProvider = 1;

        private string emailFrmGeometry = string.Empty;

        private string defaultLicenseModelWithExpiry = string.Empty;

        /// <summary>
        /// The file-name defaults below come from resources. The default order status starts empty.
        /// </summary>
        private string defaultLicenseFileName = ResourceStrings.GetMessage(358125);

        private string defaultProductPropertiesFileName = ResourceStrings.GetMessage(358149);

        private string defaultOrderStatus = string.Empty;

        /// <summary>
        /// Starts true, so a fresh instance has ShowNoneUserGroupInUserAccounts on.
        /// </summary>
        private bool showNoneUserGroupInUserAccounts = true;

        /// <summary>
        /// 60 is an int with no unit in its name and no bounds.
        /// </summary>
        private int tableBackupTimeout = 60;

        private bool printShowDetails;

        private bool printAutoExpandDetails;

        /// <summary>
        /// Starts at 5 and accepts any int. No rule in this class ties it to the other thresholds.
        /// </summary>
        private int analyticsActiveCustomerThreshold = 5;

        /// <summary>
        /// Seven entries are built on every construction from resource ids. Four of them, 347388,
        /// 358179, 358187 and 358294, are also the entries of filterCommonFieldsCustomer, although
        /// there 358179 comes before 358187. The getter returns this same List object, so a caller
        /// that adds or removes items changes the stored setting without ever calling the setter.
        /// </summary>
        private List<string> filterCommonFields = new List<string> { ResourceStrings.GetMessage(347388), ResourceStrings.GetMessage(358187), ResourceStrings.GetMessage(358179), ResourceStrings.GetMessage(344697), ResourceStrings.GetMessage(358204), ResourceStrings.GetMessage(358196), ResourceStrings.GetMessage(358294) };

        /// <summary>
        /// A separate List instance even though its ids repeat entries of filterCommonFields, so
        /// editing one list never changes the other.
        /// </summary>
        private List<string> filterCommonFieldsCustomer = new List<string> { ResourceStrings.GetMessage(347388), ResourceStrings.GetMessage(358179), ResourceStrings.GetMessage(358187), ResourceStrings.GetMessage(358294) };

        /// <summary>
        /// No initializer, so InternalUse starts false.
        /// </summary>
        private bool internalUse;

        /// <summary>
        /// The lastFilter ints start at -1, except the audit-trail category filter, which starts at
        /// 14. The class assigns no meaning to either number and accepts any int.
        /// </summary>
        private int lastEventLogFilter = -1;

        private int lastAuditTrailFilter = -1;

        private int lastAuditTrailCategoryFilter = 14;

        private int lastIllegalComputersFilter = -1;

        private int lastActivationAttemptsFilter = -1;

        /// <summary>
        /// archiveLicenseFrom and archiveLicenseTo are both null by default. Nothing here requires
        /// From to be earlier than To, or both to be set together.
        /// </summary>
        private DateTime? archiveLicenseFrom;

        private DateTime? archiveLicenseTo;

        private bool archiveLicenseRevoked;

        private bool archiveLicenseExpiredTrials;

        /// <summary>
        /// 365 is stored as an int day count with no lower bound.
        /// </summary>
        private int archiveLicenseExpiredDays = 365;

        /// <summary>
        /// This and the other archive flags have no initializers and start false.
        /// </summary>
        private bool archiveLicenseLimitDateRange;

        private bool archiveLicenseSelectedRows;

        /// <summary>
        /// Both agent-service flags start false.
        /// </summary>
        private bool useAgentAsService;

        private bool doNotShowAgentServiceWarningAgain;

        /// <summary>
        /// Reclamation starts off. The inactivity threshold of 480 minutes is 8 hours, and the
        /// timer frequency of 240 minutes is 4 hours, so with the defaults the frequency is half
        /// the threshold. The class does not enforce any relation between the two.
        /// </summary>
        private bool enableCloudFloatingLicenseReclamation;

        private int cloudFloatingLicenseInactivityThresholdInMinutes = 480;

        /// <summary>
        /// Unlike its neighbours, this default is not read from a resource. It is built by
        /// XmlConvert.ToString from a fixed DateTime. That overload writes the value as local time
        /// with the machine's UTC offset appended, so the default text can differ between machines
        /// in different time zones even though the date and time parts stay the same.
        /// </summary>
        private string defaultLicenseServerProfile = System.Xml.XmlConvert.ToString(new DateTime(2017, 1, 24, 7, 47, 47));

        private int cloudFloatingLicenseTimerFrequencyInMinutes = 240;

        /// <summary>
        /// Explicitly true, so a fresh instance has AllowExpiryDateOnPermanentLicense on.
        /// </summary>
        private bool allowExpiryDateOnPermanentLicense = true;

        /// <summary>
        /// The font size is kept as a resource-supplied string, not as a number, so nothing here
        /// parses or limits it.
        /// </summary>
        private string systemFontSize = ResourceStrings.GetMessage(356845);

        private string lastSavedLicenseFilename = string.Empty;

        /// <summary>
        /// The Microsoft Graph strings start empty and are stored exactly as given, the client
        /// secret included. Image handling starts at 1, and ApplyMicrosoftGraphApiSettingsToServer
        /// starts true, as its SMTP and Gmail counterparts do.
        /// </summary>
        private string microsoftGraphApiClientID = string.Empty;

        private string microsoftGraphApiTenantID = string.Empty;

        private string microsoftGraphApiClientSecret = string.Empty;

        private string microsoftGraphApiSenderEmail = string.Empty;

        private int microsoftGraphApiImageHandling = 1;

        private bool applyMicrosoftGraphApiSettingsToServer = true;

        /// <summary>
        /// The Gmail strings mirror the Graph ones but have no tenant id. Image handling starts at
        /// 1, GmailApiUseServiceAccount starts false, and ApplyGmailApiSettingsToServer starts
        /// true.
        /// </summary>
        private string gmailApiClientID = string.Empty;

        private string gmailApiClientSecret = string.Empty;

        private string gmailApiSenderEmail = string.Empty;

        private int gmailApiImageHandling = 1;

        private bool gmailApiUseServiceAccount;

        private bool applyGmailApiSettingsToServer = true;

        /// <summary>
        /// No initializer, so SkipSpecialDailyTasks starts false.
        /// </summary>
        private bool skipSpecialDailyTasks;

        /// <summary>
        /// Starts at 0 with no initializer. The class gives the number no meaning.
        /// </summary>
        private int userDataEditor;

        /// <summary>
        /// The URL default comes from a resource. It is held as text and never parsed into a Uri
        /// here, so a malformed value is stored without error.
        /// </summary>
        private string qlmPortalUrl = ResourceStrings.GetMessage(356876);

        /// <summary>
        /// Starts empty. Like every other string here, it is stored and returned exactly as given.
        /// </summary>
        private string qlmConnectionString = string.Empty;

        /// <summary>
        /// Shares resource id 346964 with IssueLicenseDefaultEngine and GenerateKeyEngine, so all
        /// three start from one text but change independently.
        /// </summary>
        private string engineVersion = ResourceStrings.GetMessage(346964);

        /// <summary>
        /// The geometry strings below start empty and are opaque text, like the location and size
        /// strings above.
        /// </summary>
        private string editLicenseFrmGeometry = string.Empty;

        private string createLicenseFrmGeometry = string.Empty;

        private string siteFrmGeometry = string.Empty;

        private string globalSearchFormGeometry = string.Empty;

        private string bulkUpdateFrmGeometry = string.Empty;

        private string auditTrailFrmGeometry = string.Empty;

        /// <summary>
        /// The default comes from its own resource id and is stored as a string, not as a parsed
        /// version.
        /// </summary>
        private string serverUpgradeRequestTicketVersion = ResourceStrings.GetMessage(356912);

        /// <summary>
        /// The last-search strings below start empty, so a fresh instance shows no previous search
        /// terms.
        /// </summary>
        private string globalSearchLastEmail = string.Empty;

        private string globalSearchLastIPAddress = string.Empty;

        private string globalSearchLastActivationKey = string.Empty;

        private string globalSearchLastInstallID = string.Empty;

        private string globalSearchLastComputerID = string.Empty;

        private string globalSearchLastComputerName = string.Empty;

        private string globalSearchLastFullName = string.Empty;

        private string globalSearchLastCompany = string.Empty;

        /// <summary>
        /// All ten "checked" flags from here down start true, so every field is included in a
        /// global search by default.
        /// </summary>
        private bool globalSearchEmailChecked = true;

        private bool globalSearchFullNameChecked = true;

        private bool globalSearchCompanyChecked = true;

        private bool globalSearchActivationKeyChecked = true;

        private bool globalSearchComputerIDChecked = true;

        private bool globalSearchComputerNameChecked = true;

        private bool globalSearchIPAddressChecked = true;

        private bool globalSearchInstallIDChecked = true;

        private bool globalSearchCommentChecked = true;

        private bool globalSearchUserDataChecked = true;

        /// <summary>
        /// The match type ints start at 1 for Customer, Company, Comment, FullName and UserData,
        /// and at 0 for ComputerID, IPAddress, ActivationKey, ComputerName and InstallID. The
        /// numbers carry no meaning inside this class.
        /// </summary>
        private int globalSearchMatchTypeCustomer = 1;

        private int globalSearchMatchTypeCompany = 1;

        private int globalSearchMatchTypeComputerID;

        private int globalSearchMatchTypeIPAddress;

        private int globalSearchMatchTypeComment = 1;

        private int globalSearchMatchTypeFullName = 1;

        private int globalSearchMatchTypeActivationKey;

        private int globalSearchMatchTypeComputerName;

        private int globalSearchMatchTypeInstallID;

        private int globalSearchMatchTypeUserData = 1;

        /// <summary>
        /// The max-errors defaults are 5 and the last-days defaults are 7, for both scheduled tasks
        /// and the event log. They are independent ints with no bounds.
        /// </summary>
        private int statusIconScheduledTasksMaxErrors = 5;

        private int statusIconScheduledTasksLastDays = 7;

        private int statusIconWindowsEventLogMaxErrors = 5;

        private int statusIconWindowsEventLogLastDays = 7;

        /// <summary>
        /// Eight entries are built from resource ids on every construction. They are kept as
        /// strings rather than numbers, so a lookup in this list uses string equality; "100" and
        /// "0100" would count as different entries. As with the filter lists, the getter hands out
        /// this same object, so edits made through it change the stored setting.
        /// </summary>
        private List<string> statusIconWindowsEventLogSkipEventIDs = new List<string>
        {
            ResourceStrings.GetMessage(357193), ResourceStrings.GetMessage(357199), ResourceStrings.GetMessage(357205), ResourceStrings.GetMessage(357227), ResourceStrings.GetMessage(357217), ResourceStrings.GetMessage(357223), ResourceStrings.GetMessage(357245), ResourceStrings.GetMessage(357235)
        };

        /// <summary>
        /// The layout strings below start empty and are stored as opaque text.
        /// </summary>
        private string lastEventViewerLayout = string.Empty;

        private string lastAuditTrailLayout = string.Empty;

        private string lastActivationAttemptsLayout = string.Empty;

        private string lastIllegalComputersLayout = string.Empty;

        /// <summary>
        /// Only the product-enforcement flag in this advanced filter group starts true. The version
        /// flags and the use-current-search flag start false, the option ints start at 0, and the
        /// product and selection strings start empty.
        /// </summary>
        private bool advancedFilterFormEnforceProduct = true;

        private bool advancedFilterFormEnforceMajorVersion;

        private bool advancedFilterFormEnforceMinorVersion;

        private int advancedFilterFormFeatureMatchOptions;

        private string advancedFilterFormProduct = string.Empty;

        private int advancedFilterFormMergeResultOptions;

        private string advancedFilterFormSelectedFeatures = string.Empty;

        private string advancedFilterFormSelectedProductProperties = string.Empty;

        private bool advancedFilterFormUseCurrentActiveSearch;

        private int advancedFilterFormProductPropertyMatchOptions;

        /// <summary>
        /// This explicit "= false" and the one on the next field match the language default for
        /// bool, so neither changes anything at run time.
        /// </summary>
        private bool displayProductPropertiesInColumns = false;

        private bool enableClientLanguageDetection = false;

        /// <summary>
        /// Every property from here on reads or writes its backing field directly. Resource-based
        /// defaults are captured once, when the field initializers run, so later changes to the
        /// resource text never reach an instance that already exists.
        /// </summary>
        public string LastField
        {
            get
            {
                return lastField;
            }
            set
            {
                lastField = value;
            }
        }

        public string LastOperator
        {
            get
            {
                return lastOperator;
            }
            set
            {
                lastOperator = value;
            }
        }

        public string ProductsXmlFile
        {
            get
            {
                return productsXmlFile;
            }
            set
            {
                productsXmlFile = value;
            }
        }

        public string QueriesXmlFile
        {
            get
            {
                return queriesXmlFile;
            }
            set
            {
                queriesXmlFile = value;
            }
        }

        /// <summary>
        /// Returns the nullable field as is. Callers must check HasValue, because a fresh instance
        /// returns null here.
        /// </summary>
        public DateTime? LastSynchronizationDate
        {
            get
            {
                return lastSynchronizationDate;
            }
            set
            {
                lastSynchronizationDate = value;
            }
        }

        public string SqlDateFieldFormat
        {
            get
            {
                return sqlDateFieldFormat;
            }
            set
            {
                sqlDateFieldFormat = value;
            }
        }

        public string SqlDateValueFormat
        {
            get
            {
                return sqlDateValueFormat;
            }
            set
            {
                sqlDateValueFormat = value;
            }
        }

        public string SqlDateTimeFormat
        {
            get
            {
                return sqlDateTimeFormat;
            }
            set
            {
                sqlDateTimeFormat = value;
            }
        }

        public bool CreateLicenseXml
        {
            get
            {
                return createLicenseXml;
            }
            set
            {
                createLicenseXml = value;
            }
        }

        public string SqlDateQuote
        {
            get
            {
                return sqlDateQuote;
            }
            set
            {
                sqlDateQuote = value;
            }
        }

        public string DbEngine
        {
            get
            {
                return dbEngine;
            }
            set
            {
                dbEngine = value;
            }
        }

        public string SqlCustomDateQuote
        {
            get
            {
                return sqlCustomDateQuote;
            }
            set
            {
                sqlCustomDateQuote = value;
            }
        }

        /// <summary>
        /// The key is returned exactly as stored. The setter accepts null or empty text without
        /// complaint.
        /// </summary>
        public string CommunicationEncryptionKey
        {
            get
            {
                return communicationEncryptionKey;
            }
            set
            {
                communicationEncryptionKey = value;
            }
        }

        public bool ShowQueryDetails
        {
            get
            {
                return showQueryDetails;
            }
            set
            {
                showQueryDetails = value;
            }
        }

        public bool UpgradeConfig
        {
            get
            {
                return upgradeConfig;
            }
            set
            {
                upgradeConfig = value;
            }
        }

        public bool UpgradeDb
        {
            get
            {
                return upgradeDb;
            }
            set
            {
                upgradeDb = value;
            }
        }

        public bool EnableBeta
        {
            get
            {
                return enableBeta;
            }
            set
            {
                enableBeta = value;
            }
        }

        public string LastCustomersField
        {
            get
            {
                return lastCustomersField;
            }
            set
            {
                lastCustomersField = value;
            }
        }

        public bool LastCustomersSearchAll
        {
            get
            {
                return lastCustomersSearchAll;
            }
            set
            {
                lastCustomersSearchAll = value;
            }
        }

        /// <summary>
        /// No rounding or range check is applied; writing 30.5 stores 30.5, and writing -1 stores
        /// -1.
        /// </summary>
        public double MaintenancePlanPeriodInDays
        {
            get
            {
                return maintenancePlanPeriodInDays;
            }
            set
            {
                maintenancePlanPeriodInDays = value;
            }
        }

        public bool StartQLMAgent
        {
            get
            {
                return startQLMAgent;
            }
            set
            {
                startQLMAgent = value;
            }
        }

        public string SkinSearches
        {
            get
            {
                return skinSearches;
            }
            set
            {
                skinSearches = value;
            }
        }

        public bool UpgradeUserData
        {
            get
            {
                return upgradeUserData;
            }
            set
            {
                upgradeUserData = value;
            }
        }

        public string CurrentView
        {
            get
            {
                return currentView;
            }
            set
            {
                currentView = value;
            }
        }

        public string LastCustomersOperator
        {
            get
            {
                return lastCustomersOperator;
            }
            set
            {
                lastCustomersOperator = value;
            }
        }

        public string AdminEncryptionKey
        {
            get
            {
                return adminEncryptionKey;
            }
            set
            {
                adminEncryptionKey = value;
            }
        }

        public string CurrentViewType
        {
            get
            {
                return currentViewType;
            }
            set
            {
                currentViewType = value;
            }
        }

        public int RecentOrders
        {
            get
            {
                return recentOrders;
            }
            set
            {
                recentOrders = value;
            }
        }

        public int UpcomingMaintenanceRenewals
        {
            get
            {
                return upcomingMaintenanceRenewals;
            }
            set
            {
                upcomingMaintenanceRenewals = value;
            }
        }

        public string IssueLicenseDefaultProduct
        {
            get
            {
                return issueLicenseDefaultProduct;
            }
            set
            {
                issueLicenseDefaultProduct = value;
            }
        }

        public bool IssueLicenseDefaultGeneric
        {
            get
            {
                return issueLicenseDefaultGeneric;
            }
            set
            {
                issueLicenseDefaultGeneric = value;
            }
        }

        public bool IssueLicenseDefaultMaintenancePlan
        {
            get
            {
                return issueLicenseDefaultMaintenancePlan;
            }
            set
            {
                issueLicenseDefaultMaintenancePlan = value;
            }
        }

        public string IssueLicenseDefaultFeatures
        {
            get
            {
                return issueLicenseDefaultFeatures;
            }
            set
            {
                issueLicenseDefaultFeatures = value;
            }
        }

        public int IssueLicenseDefaultActivations
        {
            get
            {
                return issueLicenseDefaultActivations;
            }
            set
            {
                issueLicenseDefaultActivations = value;
            }
        }

        public int IssueLicenseDefaultNumberOfKeys
        {
            get
            {
                return issueLicenseDefaultNumberOfKeys;
            }
            set
            {
                issueLicenseDefaultNumberOfKeys = value;
            }
        }

        public int IssueLicenseDefaultFloating
        {
            get
            {
                return issueLicenseDefaultFloating;
            }
            set
            {
                issueLicenseDefaultFloating = value;
            }
        }

        public string IssueLicenseDefaultAffiliate
        {
            get
            {
                return issueLicenseDefaultAffiliate;
            }
            set
            {
                issueLicenseDefaultAffiliate = value;
            }
        }

        public string IssueLicenseDefaultDuration
        {
            get
            {
                return issueLicenseDefaultDuration;
            }
            set
            {
                issueLicenseDefaultDuration = value;
            }
        }

        public DateTime? IssueLicenseDefaultExpiryDate
        {
            get
            {
                return issueLicenseDefaultExpiryDate;
            }
            set
            {
                issueLicenseDefaultExpiryDate = value;
            }
        }

        public string IssueLicenseDefaultUserData
        {
            get
            {
                return issueLicenseDefaultUserData;
            }
            set
            {
                issueLicenseDefaultUserData = value;
            }
        }

        public string IssueLicenseDefaultComment
        {
            get
            {
                return issueLicenseDefaultComment;
            }
            set
            {
                issueLicenseDefaultComment = value;
            }
        }

        public string IssueLicenseDefaultEmail
        {
            get
            {
                return issueLicenseDefaultEmail;
            }
            set
            {
                issueLicenseDefaultEmail = value;
            }
        }

        public bool IssueLicenseDefaultEmailCheck
        {
            get
            {
                return issueLicenseDefaultEmailCheck;
            }
            set
            {
                issueLicenseDefaultEmailCheck = value;
            }
        }

        public bool SkipLicenseValidationForHostedServers
        {
            get
            {
                return skipLicenseValidationForHostedServers;
            }
            set
            {
                skipLicenseValidationForHostedServers = value;
            }
        }

        public string IssueLicenseDefaultLicenseModel
        {
            get
            {
                return issueLicenseDefaultLicenseModel;
            }
            set
            {
                issueLicenseDefaultLicenseModel = value;
            }
        }

        public string IssueLicenseDefaultCustomProperties
        {
            get
            {
                return issueLicenseDefaultCustomProperties;
            }
            set
            {
                issueLicenseDefaultCustomProperties = value;
            }
        }

        public string IssueLicenseDefaultOrganization
        {
            get
            {
                return issueLicenseDefaultOrganization;
            }
            set
            {
                issueLicenseDefaultOrganization = value;
            }
        }

        public string IssueLicenseDefaultEngine
        {
            get
            {
                return issueLicenseDefaultEngine;
            }
            set
            {
                issueLicenseDefaultEngine = value;
            }
        }

        /// <summary>
        /// Keeps -1 as the starting value until written. Any int, including other negatives, is
        /// accepted.
        /// </summary>
        public int IssueLicenseDefaultSettingsTemplateID
        {
            get
            {
                return issueLicenseDefaultSettingsTemplateID;
            }
            set
            {
                issueLicenseDefaultSettingsTemplateID = value;
            }
        }

        public string SmtpUserName
        {
            get
            {
                return smtpUserName;
            }
            set
            {
                smtpUserName = value;
            }
        }

        public string SmtpUserEmail
        {
            get
            {
                return smtpUserEmail;
            }
            set
            {
                smtpUserEmail = value;
            }
        }

        public string SmtpServer
        {
            get
            {
                return smtpServer;
            }
            set
            {
                smtpServer = value;
            }
        }

        /// <summary>
        /// No check limits the port to the 1 to 65535 range of TCP ports, so 0 or 70000 is stored
        /// unchanged.
        /// </summary>
        public int SmtpPort
        {
            get
            {
                return smtpPort;
            }
            set
            {
                smtpPort = value;
            }
        }

        public string SmtpLogonUser
        {
            get
            {
                return smtpLogonUser;
            }
            set
            {
                smtpLogonUser = value;
            }
        }

        /// <summary>
        /// Returns the stored password text unchanged. Nothing here encodes or decodes it.
        /// </summary>
        public string SmtpLogonPassword
        {
            get
            {
                return smtpLogonPassword;
            }
            set
            {
                smtpLogonPassword = value;
            }
        }

        public bool SmtpRequiresSSL
        {
            get
            {
                return smtpRequiresSSL;
            }
            set
            {
                smtpRequiresSSL = value;
            }
        }

        public bool SmtpEnabled
        {
            get
            {
                return smtpEnabled;
            }
            set
            {
                smtpEnabled = value;
            }
        }

        public bool ApplySMTPSettingsToServer
        {
            get
            {
                return applySMTPSettingsToServer;
            }
            set
            {
                applySMTPSettingsToServer = value;
            }
        }

        public string CurrentQuery
        {
            get
            {
                return currentQuery;
            }
            set
            {
                currentQuery = value;
            }
        }

        public bool EnableAllBackups
        {
            get
            {
                return enableAllBackups;
            }
            set
            {
                enableAllBackups = value;
            }
        }

        public bool EnableAllBackupsPreviousState
        {
            get
            {
                return enableAllBackupsPreviousState;
            }
            set
            {
                enableAllBackupsPreviousState = value;
            }
        }

        public string BackupFolder
        {
            get
            {
                return backupFolder;
            }
            set
            {
                backupFolder = value;
            }
        }

        public int BackupErrorThreshold
        {
            get
            {
                return backupErrorThreshold;
            }
            set
            {
                backupErrorThreshold = value;
            }
        }

        public string BackupAdminEmails
        {
            get
            {
                return backupAdminEmails;
            }
            set
            {
                backupAdminEmails = value;
            }
        }

        public bool BackupSaveCompressed
        {
            get
            {
                return backupSaveCompressed;
            }
            set
            {
                backupSaveCompressed = value;
            }
        }

        public bool BackupEnableBatchBackup
        {
            get
            {
                return backupEnableBatchBackup;
            }
            set
            {
                backupEnableBatchBackup = value;
            }
        }

        /// <summary>
        /// Accepts 0 or negative sizes as is. Any code that divides by or loops on this value gets
        /// exactly what was stored.
        /// </summary>
        public int BackupBatchSize
        {
            get
            {
                return backupBatchSize;
            }
            set
            {
                backupBatchSize = value;
            }
        }

        public int DelayBetweenBackups
        {
            get
            {
                return delayBetweenBackups;
            }
            set
            {
                delayBetweenBackups = value;
            }
        }

        public int DelayBetweenCompares
        {
            get
            {
                return delayBetweenCompares;
            }
            set
            {
                delayBetweenCompares = value;
            }
        }

        public string EventLogFormLocation
        {
            get
            {
                return eventLogFormLocation;
            }
            set
            {
                eventLogFormLocation = value;
            }
        }

        public string EventLogFormSize
        {
            get
            {
                return eventLogFormSize;
            }
            set
            {
                eventLogFormSize = value;
            }
        }

        public string IssueLicenseFormLocation
        {
            get
            {
                return issueLicenseFormLocation;
            }
            set
            {
                issueLicenseFormLocation = value;
            }
        }

        public string IssueLicenseFormSize
        {
            get
            {
                return issueLicenseFormSize;
            }
            set
            {
                issueLicenseFormSize = value;
            }
        }

        public string EditLicenseFormLocation
        {
            get
            {
                return editLicenseFormLocation;
            }
            set
            {
                editLicenseFormLocation = value;
            }
        }

        public string EditLicenseFormSize
        {
            get
            {
                return editLicenseFormSize;
            }
            set
            {
                editLicenseFormSize = value;
            }
        }

        public string OptionsWebServiceFrmClientSize
        {
            get
            {
                return optionsWebServiceFrmClientSize;
            }
            set
            {
                optionsWebServiceFrmClientSize = value;
            }
        }

        public string IllegalComputersLocation
        {
            get
            {
                return illegalComputersLocation;
            }
            set
            {
                illegalComputersLocation = value;
            }
        }

        public string IllegalComputersFormSize
        {
            get
            {
                return illegalComputersFormSize;
            }
            set
            {
                illegalComputersFormSize = value;
            }
        }

        public string ActivationAttemptsLocation
        {
            get
            {
                return activationAttemptsLocation;
            }
            set
            {
                activationAttemptsLocation = value;
            }
        }

        public string ActivationAttemptsFormSize
        {
            get
            {
                return activationAttemptsFormSize;
            }
            set
            {
                activationAttemptsFormSize = value;
            }
        }

        public string ScheduledTasksFormSize
        {
            get
            {
                return scheduledTasksFormSize;
            }
            set
            {
                scheduledTasksFormSize = value;
            }
        }

        public string ScheduledTasksFormLocation
        {
            get
            {
                return scheduledTasksFormLocation;
            }
            set
            {
                scheduledTasksFormLocation = value;
            }
        }

        public DateTime? GenerateKeyDate
        {
            get
            {
                return generateKeyDate;
            }
            set
            {
                generateKeyDate = value;
            }
        }

        public int GenerateKeyDuration
        {
            get
            {
                return generateKeyDuration;
            }
            set
            {
                generateKeyDuration = value;
            }
        }

        public string GenerateKeyFeatures
        {
            get
            {
                return generateKeyFeatures;
            }
            set
            {
                generateKeyFeatures = value;
            }
        }

        public string GenerateKeyLicenseType
        {
            get
            {
                return generateKeyLicenseType;
            }
            set
            {
                generateKeyLicenseType = value;
            }
        }

        public int GenerateKeyNumKeys
        {
            get
            {
                return generateKeyNumKeys;
            }
            set
            {
                generateKeyNumKeys = value;
            }
        }

        public string GenerateKeyProduct
        {
            get
            {
                return generateKeyProduct;
            }
            set
            {
                generateKeyProduct = value;
            }
        }

        public int GenerateKeySeats
        {
            get
            {
                return generateKeySeats;
            }
            set
            {
                generateKeySeats = value;
            }
        }

        public string GenerateKeyEngine
        {
            get
            {
                return generateKeyEngine;
            }
            set
            {
                generateKeyEngine = value;
            }
        }

        public string EmailTemplatesFolder
        {
            get
            {
                return emailTemplatesFolder;
            }
            set
            {
                emailTemplatesFolder = value;
            }
        }

        public string EmailDateFormat
        {
            get
            {
                return emailDateFormat;
            }
            set
            {
                emailDateFormat = value;
            }
        }

        public string FeaturesSeparatorInEmails
        {
            get
            {
                return featuresSeparatorInEmails;
            }
            set
            {
                featuresSeparatorInEmails = value;
            }
        }

        /// <summary>
        /// A plain int in milliseconds by its name. Writing 2000 stores 2000, which is two seconds.
        /// </summary>
        public int DelayBetweenBatchEmailSendsInMilliseconds
        {
            get
            {
                return delayBetweenBatchEmailSendsInMilliseconds;
            }
            set
            {
                delayBetweenBatchEmailSendsInMilliseconds = value;
            }
        }

        public bool DoNotSendEmptyEmails
        {
            get
            {
                return doNotSendEmptyEmails;
            }
            set
            {
                doNotSendEmptyEmails = value;
            }
        }

        public string HtmlEditor
        {
            get
            {
                return htmlEditor;
            }
            set
            {
                htmlEditor = value;
            }
        }

        public bool OverwriteLocalEmailTemplate
        {
            get
            {
                return overwriteLocalEmailTemplate;
            }
            set
            {
                overwriteLocalEmailTemplate = value;
            }
        }

        public bool ShowReadOnlyEmailTemplates
        {
            get
            {
                return showReadOnlyEmailTemplates;
            }
            set
            {
                showReadOnlyEmailTemplates = value;
            }
        }

        public bool MailBccUserGroupOwner
        {
            get
            {
                return mailBccUserGroupOwner;
            }
            set
            {
                mailBccUserGroupOwner = value;
            }
        }

        public bool MailSendOnePerCustomer
        {
            get
            {
                return mailSendOnePerCustomer;
            }
            set
            {
                mailSendOnePerCustomer = value;
            }
        }

        public int EmailProvider
        {
            get
            {
                return emailProvider;
            }
            set
            {
                emailProvider = value;
            }
        }

        public string EmailFrmGeometry
        {
            get
            {
                return emailFrmGeometry;
            }
            set
            {
                emailFrmGeometry = value;
            }
        }

        public string DefaultLicenseModelWithExpiry
        {
            get
            {
                return defaultLicenseModelWithExpiry;
            }
            set
            {
                defaultLicenseModelWithExpiry = value;
            }
        }

        public string DefaultLicenseFileName
        {
            get
            {
                return defaultLicenseFileName;
            }
            set
            {
                defaultLicenseFileName = value;
            }
        }

        public string DefaultProductPropertiesFileName
        {
            get
            {
                return defaultProductPropertiesFileName;
            }
            set
            {
                defaultProductPropertiesFileName = value;
            }
        }

        public string DefaultOrderStatus
        {
            get
            {
                return defaultOrderStatus;
            }
            set
            {
                defaultOrderStatus = value;
            }
        }

        public bool ShowNoneUserGroupInUserAccounts
        {
            get
            {
                return showNoneUserGroupInUserAccounts;
            }
            set
            {
                showNoneUserGroupInUserAccounts = value;
            }
        }

        public int TableBackupTimeout
        {
            get
            {
                return tableBackupTimeout;
            }
            set
            {
                tableBackupTimeout = value;
            }
        }

        public bool PrintShowDetails
        {
            get
            {
                return printShowDetails;
            }
            set
            {
                printShowDetails = value;
            }
        }

        public bool PrintAutoExpandDetails
        {
            get
            {
                return printAutoExpandDetails;
            }
            set
            {
                printAutoExpandDetails = value;
            }
        }

        public int AnalyticsActiveCustomerThreshold
        {
            get
            {
                return analyticsActiveCustomerThreshold;
            }
            set
            {
                analyticsActiveCustomerThreshold = value;
            }
        }

        /// <summary>
        /// The setter swaps the whole reference and does not copy the items. A List obtained
        /// earlier from the getter still points at the old list after a set, and writing null
        /// stores null.
        /// </summary>
        public List<string> FilterCommonFields
        {
            get
            {
                return filterCommonFields;
            }
            set
            {
                filterCommonFields = value;
            }
        }

        /// <summary>
        /// Behaves like FilterCommonFields. Replacing one list does not change the other.
        /// </summary>
        public List<string> FilterCommonFieldsCustomer
        {
            get
            {
                return filterCommonFieldsCustomer;
            }
            set
            {
                filterCommonFieldsCustomer = value;
            }
        }

        public bool InternalUse
        {
            get
            {
                return internalUse;
            }
            set
            {
                internalUse = value;
            }
        }

        public int LastEventLogFilter
        {
            get
            {
                return lastEventLogFilter;
            }
            set
            {
                lastEventLogFilter = value;
            }
        }

        public int LastAuditTrailFilter
        {
            get
            {
                return lastAuditTrailFilter;
            }
            set
            {
                lastAuditTrailFilter = value;
            }
        }

        public int LastAuditTrailCategoryFilter
        {
            get
            {
                return lastAuditTrailCategoryFilter;
            }
            set
            {
                lastAuditTrailCategoryFilter = value;
            }
        }

        public int LastIllegalComputersFilter
        {
            get
            {
                return lastIllegalComputersFilter;
            }
            set
            {
                lastIllegalComputersFilter = value;
            }
        }

        public int LastActivationAttemptsFilter
        {
            get
            {
                return lastActivationAttemptsFilter;
            }
            set
            {
                lastActivationAttemptsFilter = value;
            }
        }

        public DateTime? ArchiveLicenseFrom
        {
            get
            {
                return archiveLicenseFrom;
            }
            set
            {
                archiveLicenseFrom = value;
            }
        }

        public DateTime? ArchiveLicenseTo
        {
            get
            {
                return archiveLicenseTo;
            }
            set
            {
                archiveLicenseTo = value;
            }
        }

        public bool ArchiveLicenseRevoked
        {
            get
            {
                return archiveLicenseRevoked;
            }
            set
            {
                archiveLicenseRevoked = value;
            }
        }

        public bool ArchiveLicenseExpiredTrials
        {
            get
            {
                return archiveLicenseExpiredTrials;
            }
            set
            {
                archiveLicenseExpiredTrials = value;
            }
        }

        public int ArchiveLicenseExpiredDays
        {
            get
            {
                return archiveLicenseExpiredDays;
            }
            set
            {
                archiveLicenseExpiredDays = value;
            }
        }

        public bool ArchiveLicenseLimitDateRange
        {
            get
            {
                return archiveLicenseLimitDateRange;
            }
            set
            {
                archiveLicenseLimitDateRange = value;
            }
        }

        public bool ArchiveLicenseSelectedRows
        {
            get
            {
                return archiveLicenseSelectedRows;
            }
            set
            {
                archiveLicenseSelectedRows = value;
            }
        }

        public bool UseAgentAsService
        {
            get
            {
                return useAgentAsService;
            }
            set
            {
                useAgentAsService = value;
            }
        }

        public bool DoNotShowAgentServiceWarningAgain
        {
            get
            {
                return doNotShowAgentServiceWarningAgain;
            }
            set
            {
                doNotShowAgentServiceWarningAgain = value;
            }
        }

        public bool EnableCloudFloatingLicenseReclamation
        {
            get
            {
                return enableCloudFloatingLicenseReclamation;
            }
            set
            {
                enableCloudFloatingLicenseReclamation = value;
            }
        }

        public int CloudFloatingLicenseInactivityThresholdInMinutes
        {
            get
            {
                return cloudFloatingLicenseInactivityThresholdInMinutes;
            }
            set
            {
                cloudFloatingLicenseInactivityThresholdInMinutes = value;
            }
        }

        /// <summary>
        /// The setter replaces the date-derived default with any string. Nothing re-parses or
        /// checks the new text as a date.
        /// </summary>
        public string DefaultLicenseServerProfile
        {
            get
            {
                return defaultLicenseServerProfile;
            }
            set
            {
                defaultLicenseServerProfile = value;
            }
        }

        public int CloudFloatingLicenseTimerFrequencyInMinutes
        {
            get
            {
                return cloudFloatingLicenseTimerFrequencyInMinutes;
            }
            set
            {
                cloudFloatingLicenseTimerFrequencyInMinutes = value;
            }
        }

        public bool AllowExpiryDateOnPermanentLicense
        {
            get
            {
                return allowExpiryDateOnPermanentLicense;
            }
            set
            {
                allowExpiryDateOnPermanentLicense = value;
            }
        }

        public string SystemFontSize
        {
            get
            {
                return systemFontSize;
            }
            set
            {
                systemFontSize = value;
            }
        }

        public string LastSavedLicenseFilename
        {
            get
            {
                return lastSavedLicenseFilename;
            }
            set
            {
                lastSavedLicenseFilename = value;
            }
        }

        public string MicrosoftGraphApiClientID
        {
            get
            {
                return microsoftGraphApiClientID;
            }
            set
            {
                microsoftGraphApiClientID = value;
            }
        }

        public string MicrosoftGraphApiTenantID
        {
            get
            {
                return microsoftGraphApiTenantID;
            }
            set
            {
                microsoftGraphApiTenantID = value;
            }
        }

        /// <summary>
        /// Stored and returned exactly as written, like every other credential string in this
        /// class.
        /// </summary>
        public string MicrosoftGraphApiClientSecret
        {
            get
            {
                return microsoftGraphApiClientSecret;
            }
            set
            {
                microsoftGraphApiClientSecret = value;
            }
        }

        public string MicrosoftGraphApiSenderEmail
        {
            get
            {
                return microsoftGraphApiSenderEmail;
            }
            set
            {
                microsoftGraphApiSenderEmail = value;
            }
        }

        public int MicrosoftGraphApiImageHandling
        {
            get
            {
                return microsoftGraphApiImageHandling;
            }
            set
            {
                microsoftGraphApiImageHandling = value;
            }
        }

        public bool ApplyMicrosoftGraphApiSettingsToServer
        {
            get
            {
                return applyMicrosoftGraphApiSettingsToServer;
            }
            set
            {
                applyMicrosoftGraphApiSettingsToServer = value;
            }
        }

        public string GmailApiClientID
        {
            get
            {
                return gmailApiClientID;
            }
            set
            {
                gmailApiClientID = value;
            }
        }

        public string GmailApiClientSecret
        {
            get
            {
                return gmailApiClientSecret;
            }
            set
            {
                gmailApiClientSecret = value;
            }
        }

        public string GmailApiSenderEmail
        {
            get
            {
                return gmailApiSenderEmail;
            }
            set
            {
                gmailApiSenderEmail = value;
            }
        }

        public int GmailApiImageHandling
        {
            get
            {
                return gmailApiImageHandling;
            }
            set
            {
                gmailApiImageHandling = value;
            }
        }

        public bool GmailApiUseServiceAccount
        {
            get
            {
                return gmailApiUseServiceAccount;
            }
            set
            {
                gmailApiUseServiceAccount = value;
            }
        }

        public bool ApplyGmailApiSettingsToServer
        {
            get
            {
                return applyGmailApiSettingsToServer;
            }
            set
            {
                applyGmailApiSettingsToServer = value;
            }
        }

        public bool SkipSpecialDailyTasks
        {
            get
            {
                return skipSpecialDailyTasks;
            }
            set
            {
                skipSpecialDailyTasks = value;
            }
        }

        public int UserDataEditor
        {
            get
            {
                return userDataEditor;
            }
            set
            {
                userDataEditor = value;
            }
        }

        public string QlmPortalUrl
        {
            get
            {
                return qlmPortalUrl;
            }
            set
            {
                qlmPortalUrl = value;
            }
        }

        /// <summary>
        /// The connection string is handed back exactly as stored. The class never opens a
        /// connection with it or checks it.
        /// </summary>
        public string QlmConnectionString
        {
            get
            {
                return qlmConnectionString;
            }
            set
            {
                qlmConnectionString = value;
            }
        }

        public string EngineVersion
        {
            get
            {
                return engineVersion;
            }
            set
            {
                engineVersion = value;
            }
        }

        public string EditLicenseFrmGeometry
        {
            get
            {
                return editLicenseFrmGeometry;
            }
            set
            {
                editLicenseFrmGeometry = value;
            }
        }

        public string CreateLicenseFrmGeometry
        {
            get
            {
                return createLicenseFrmGeometry;
            }
            set
            {
                createLicenseFrmGeometry = value;
            }
        }

        public string SiteFrmGeometry
        {
            get
            {
                return siteFrmGeometry;
            }
            set
            {
                siteFrmGeometry = value;
            }
        }

        public string GlobalSearchFormGeometry
        {
            get
            {
                return globalSearchFormGeometry;
            }
            set
            {
                globalSearchFormGeometry = value;
            }
        }

        public string BulkUpdateFrmGeometry
        {
            get
            {
                return bulkUpdateFrmGeometry;
            }
            set
            {
                bulkUpdateFrmGeometry = value;
            }
        }

        public string AuditTrailFrmGeometry
        {
            get
            {
                return auditTrailFrmGeometry;
            }
            set
            {
                auditTrailFrmGeometry = value;
            }
        }

        public string ServerUpgradeRequestTicketVersion
        {
            get
            {
                return serverUpgradeRequestTicketVersion;
            }
            set
            {
                serverUpgradeRequestTicketVersion = value;
            }
        }

        public string GlobalSearchLastEmail
        {
            get
            {
                return globalSearchLastEmail;
            }
            set
            {
                globalSearchLastEmail = value;
            }
        }

        public string GlobalSearchLastIPAddress
        {
            get
            {
                return globalSearchLastIPAddress;
            }
            set
            {
                globalSearchLastIPAddress = value;
            }
        }

        public string GlobalSearchLastActivationKey
        {
            get
            {
                return globalSearchLastActivationKey;
            }
            set
            {
                globalSearchLastActivationKey = value;
            }
        }

        public string GlobalSearchLastInstallID
        {
            get
            {
                return globalSearchLastInstallID;
            }
            set
            {
                globalSearchLastInstallID = value;
            }
        }

        public string GlobalSearchLastComputerID
        {
            get
            {
                return globalSearchLastComputerID;
            }
            set
            {
                globalSearchLastComputerID = value;
            }
        }

        public string GlobalSearchLastComputerName
        {
            get
            {
                return globalSearchLastComputerName;
            }
            set
            {
                globalSearchLastComputerName = value;
            }
        }

        public string GlobalSearchLastFullName
        {
            get
            {
                return globalSearchLastFullName;
            }
            set
            {
                globalSearchLastFullName = value;
            }
        }

        public string GlobalSearchLastCompany
        {
            get
            {
                return globalSearchLastCompany;
            }
            set
            {
                globalSearchLastCompany = value;
            }
        }

        public bool GlobalSearchEmailChecked
        {
            get
            {
                return globalSearchEmailChecked;
            }
            set
            {
                globalSearchEmailChecked = value;
            }
        }

        public bool GlobalSearchFullNameChecked
        {
            get
            {
                return globalSearchFullNameChecked;
            }
            set
            {
                globalSearchFullNameChecked = value;
            }
        }

        public bool GlobalSearchCompanyChecked
        {
            get
            {
                return globalSearchCompanyChecked;
            }
            set
            {
                globalSearchCompanyChecked = value;
            }
        }

        public bool GlobalSearchActivationKeyChecked
        {
            get
            {
                return globalSearchActivationKeyChecked;
            }
            set
            {
                globalSearchActivationKeyChecked = value;
            }
        }

        public bool GlobalSearchComputerIDChecked
        {
            get
            {
                return globalSearchComputerIDChecked;
            }
            set
            {
                globalSearchComputerIDChecked = value;
            }
        }

        public bool GlobalSearchComputerNameChecked
        {
            get
            {
                return globalSearchComputerNameChecked;
            }
            set
            {
                globalSearchComputerNameChecked = value;
            }
        }

        public bool GlobalSearchIPAddressChecked
        {
            get
            {
                return globalSearchIPAddressChecked;
            }
            set
            {
                globalSearchIPAddressChecked = value;
            }
        }

        public bool GlobalSearchInstallIDChecked
        {
            get
            {
                return globalSearchInstallIDChecked;
            }
            set
            {
                globalSearchInstallIDChecked = value;
            }
        }

        public bool GlobalSearchCommentChecked
        {
            get
            {
                return globalSearchCommentChecked;
            }
            set
            {
                globalSearchCommentChecked = value;
            }
        }

        public bool GlobalSearchUserDataChecked
        {
            get
            {
                return globalSearchUserDataChecked;
            }
            set
            {
                globalSearchUserDataChecked = value;
            }
        }

        public int GlobalSearchMatchTypeCustomer
        {
            get
            {
                return globalSearchMatchTypeCustomer;
            }
            set
            {
                globalSearchMatchTypeCustomer = value;
            }
        }

        public int GlobalSearchMatchTypeCompany
        {
            get
            {
                return globalSearchMatchTypeCompany;
            }
            set
            {
                globalSearchMatchTypeCompany = value;
            }
        }

        public int GlobalSearchMatchTypeComputerID
        {
            get
            {
                return globalSearchMatchTypeComputerID;
            }
            set
            {
                globalSearchMatchTypeComputerID = value;
            }
        }

        public int GlobalSearchMatchTypeIPAddress
        {
            get
            {
                return globalSearchMatchTypeIPAddress;
            }
            set
            {
                globalSearchMatchTypeIPAddress = value;
            }
        }

        public int GlobalSearchMatchTypeComment
        {
            get
            {
                return globalSearchMatchTypeComment;
            }
            set
            {
                globalSearchMatchTypeComment = value;
            }
        }

        public int GlobalSearchMatchTypeFullName
        {
            get
            {
                return globalSearchMatchTypeFullName;
            }
            set
            {
                globalSearchMatchTypeFullName = value;
            }
        }

        public int GlobalSearchMatchTypeActivationKey
        {
            get
            {
                return globalSearchMatchTypeActivationKey;
            }
            set
            {
                globalSearchMatchTypeActivationKey = value;
            }
        }

        public int GlobalSearchMatchTypeComputerName
        {
            get
            {
                return globalSearchMatchTypeComputerName;
            }
            set
            {
                globalSearchMatchTypeComputerName = value;
            }
        }

        public int GlobalSearchMatchTypeInstallID
        {
            get
            {
                return globalSearchMatchTypeInstallID;
            }
            set
            {
                globalSearchMatchTypeInstallID = value;
            }
        }

        public int GlobalSearchMatchTypeUserData
        {
            get
            {
                return globalSearchMatchTypeUserData;
            }
            set
            {
                globalSearchMatchTypeUserData = value;
            }
        }

        /// <summary>
        /// Properties named with an underscore, like this one, differ from their backing field
        /// names, which have none. Any code that maps values by name through reflection sees the
        /// property name, underscore included.
        /// </summary>
        public int StatusIconScheduledTasks_MaxErrors
        {
            get
            {
                return statusIconScheduledTasksMaxErrors;
            }
            set
            {
                statusIconScheduledTasksMaxErrors = value;
            }
        }

        public int StatusIconScheduledTasks_LastDays
        {
            get
            {
                return statusIconScheduledTasksLastDays;
            }
            set
            {
                statusIconScheduledTasksLastDays = value;
            }
        }

        public int StatusIconWindowsEventLog_MaxErrors
        {
            get
            {
                return statusIconWindowsEventLogMaxErrors;
            }
            set
            {
                statusIconWindowsEventLogMaxErrors = value;
            }
        }

        public int StatusIconWindowsEventLog_LastDays
        {
            get
            {
                return statusIconWindowsEventLogLastDays;
            }
            set
            {
                statusIconWindowsEventLogLastDays = value;
            }
        }

        /// <summary>
        /// Returns the same list instance each time, so callers that add or remove entries through
        /// the getter change this setting in place. The setter swaps the reference instead.
        /// </summary>
        public List<string> StatusIconWindowsEventLog_SkipEventIDs
        {
            get
            {
                return statusIconWindowsEventLogSkipEventIDs;
            }
            set
            {
                statusIconWindowsEventLogSkipEventIDs = value;
            }
        }

        public string LastEventViewerLayout
        {
            get
            {
                return lastEventViewerLayout;
            }
            set
            {
                lastEventViewerLayout = value;
            }
        }

        public string LastAuditTrailLayout
        {
            get
            {
                return lastAuditTrailLayout;
            }
            set
            {
                lastAuditTrailLayout = value;
            }
        }

        public string LastActivationAttemptsLayout
        {
            get
            {
                return lastActivationAttemptsLayout;
            }
            set
            {
                lastActivationAttemptsLayout = value;
            }
        }

        public string LastIllegalComputersLayout
        {
            get
            {
                return lastIllegalComputersLayout;
            }
            set
            {
                lastIllegalComputersLayout = value;
            }
        }

        public bool AdvancedFilterFormEnforceProduct
        {
            get
            {
                return advancedFilterFormEnforceProduct;
            }
            set
            {
                advancedFilterFormEnforceProduct = value;
            }
        }

        public bool AdvancedFilterFormEnforceMajorVersion
        {
            get
            {
                return advancedFilterFormEnforceMajorVersion;
            }
            set
            {
                advancedFilterFormEnforceMajorVersion = value;
            }
        }

        public bool AdvancedFilterFormEnforceMinorVersion
        {
            get
            {
                return advancedFilterFormEnforceMinorVersion;
            }
            set
            {
                advancedFilterFormEnforceMinorVersion = value;
            }
        }

        public int AdvancedFilterFormFeatureMatchOptions
        {
            get
            {
                return advancedFilterFormFeatureMatchOptions;
            }
            set
            {
                advancedFilterFormFeatureMatchOptions = value;
            }
        }

        public string AdvancedFilterFormProduct
        {
            get
            {
                return advancedFilterFormProduct;
            }
            set
            {
                advancedFilterFormProduct = value;
            }
        }

        public int AdvancedFilterFormMergeResultOptions
        {
            get
            {
                return advancedFilterFormMergeResultOptions;
            }
            set
            {
                advancedFilterFormMergeResultOptions = value;
            }
        }

        public string AdvancedFilterFormSelectedFeatures
        {
            get
            {
                return advancedFilterFormSelectedFeatures;
            }
            set
            {
                advancedFilterFormSelectedFeatures = value;
            }
        }

        public string AdvancedFilterFormSelectedProductProperties
        {
            get
            {
                return advancedFilterFormSelectedProductProperties;
            }
            set
            {
                advancedFilterFormSelectedProductProperties = value;
            }
        }

        public bool AdvancedFilterFormUseCurrentActiveSearch
        {
            get
            {
                return advancedFilterFormUseCurrentActiveSearch;
            }
            set
            {
                advancedFilterFormUseCurrentActiveSearch = value;
            }
        }

        public int AdvancedFilterFormProductPropertyMatchOptions
        {
            get
            {
                return advancedFilterFormProductPropertyMatchOptions;
            }
            set
            {
                advancedFilterFormProductPropertyMatchOptions = value;
            }
        }

        public bool DisplayProductPropertiesInColumns
        {
            get
            {
                return displayProductPropertiesInColumns;
            }
            set
            {
                displayProductPropertiesInColumns = value;
            }
        }

        /// <summary>
        /// The last pass-through property. It starts false from its field and, like the others,
        /// stores whatever bool is written.
        /// </summary>
        public bool EnableClientLanguageDetection
        {
            get
            {
                return enableClientLanguageDetection;
            }
            set
            {
                enableClientLanguageDetection = value;
            }
        }
    }
}
