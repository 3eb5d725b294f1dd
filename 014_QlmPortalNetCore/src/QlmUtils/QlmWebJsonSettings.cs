/*
 * Holds a large set of independent settings values: strings, flags, integers, one double, nullable
 * dates and string lists. Each value sits in its own private field or compiler-generated backing
 * field, and a public property reads and writes it. Every accessor passes the value through
 * unchanged, with no validation, parsing, range check, trimming or notification. No property
 * touches another property's field, so the order in which callers assign values never matters.
 * Apart from the six auto-properties with initializers, every value starts at its language default
 * until assigned. The class has no methods, so all behaviour belongs to the code that reads and
 * writes these properties.
 */
using System;
using System.Collections.Generic;

namespace QlmUtils
{
    /// <summary>
    /// No constructor is declared, so the compiler supplies a public parameterless one. After
    /// construction, each String, List and DateTime? field is null, each bool is false, each int is
    /// 0 and the double is 0.0. Only the auto-properties near the Microsoft Graph group start with
    /// other values. Equals and GetHashCode are not overridden, so two instances holding identical
    /// values still compare unequal, because class equality falls back to reference identity.
    /// </summary>
    public class QlmWebJsonSettings
    {




        /// <summary>
        /// LastField and LastOperator are separate strings that start out null. The setter stores
        /// any string exactly as given, including empty, whitespace or null. Nothing links the
        /// pair, so assigning one leaves the other at its previous value.
        /// </summary>
        private String _LastField;
        public String LastField
            {
             get { return _LastField;}
             set { _LastField = value;}
            }



        private String _LastOperator;
        public String LastOperator
            {
             get { return _LastOperator;}
             set { _LastOperator = value;}
            }



        /// <summary>
        /// ProductsXmlFile and QueriesXmlFile are plain strings. Assigning them opens no file and
        /// checks for no file, and a path is not normalised. A relative path such as "a\\b.xml"
        /// reads back exactly as "a\\b.xml".
        /// </summary>
        private String _ProductsXmlFile;
        public String ProductsXmlFile
            {
             get { return _ProductsXmlFile;}
             set { _ProductsXmlFile = value;}
            }



        private String _QueriesXmlFile;
        public String QueriesXmlFile
            {
             get { return _QueriesXmlFile;}
             set { _QueriesXmlFile = value;}
            }



        /// <summary>
        /// Being DateTime?, LastSynchronizationDate reads null until assigned, so readers must test
        /// HasValue before using Value; Value on an unset field throws InvalidOperationException.
        /// The whole DateTime struct is stored, including its Kind. Assigning null later returns
        /// the property to the unset state.
        /// </summary>
        private DateTime? _LastSynchronizationDate;
        public DateTime? LastSynchronizationDate
            {
             get { return _LastSynchronizationDate;}
             set { _LastSynchronizationDate = value;}
            }



        /// <summary>
        /// SqlDateFieldFormat, SqlDateValueFormat and SqlDateTimeFormat are three independent
        /// strings. Nothing here checks that they are valid format patterns, so a malformed pattern
        /// is accepted silently and only fails where other code uses it.
        /// </summary>
        private String _SqlDateFieldFormat;
        public String SqlDateFieldFormat
            {
             get { return _SqlDateFieldFormat;}
             set { _SqlDateFieldFormat = value;}
            }



        private String _SqlDateValueFormat;
        public String SqlDateValueFormat
            {
             get { return _SqlDateValueFormat;}
             set { _SqlDateValueFormat = value;}
            }



        private String _SqlDateTimeFormat;
        public String SqlDateTimeFormat
            {
             get { return _SqlDateTimeFormat;}
             set { _SqlDateTimeFormat = value;}
            }



        /// <summary>
        /// This is a plain flag with a default of false. A deserialiser or caller must set it
        /// explicitly before it can read true.
        /// </summary>
        private bool _CreateLicenseXml;
        public bool CreateLicenseXml
            {
             get { return _CreateLicenseXml;}
             set { _CreateLicenseXml = value;}
            }



        /// <summary>
        /// SqlDateQuote and SqlCustomDateQuote are stored separately, and neither falls back to the
        /// other. If one is null while the other is set, a reader gets null for the first.
        /// </summary>
        private String _SqlDateQuote;
        public String SqlDateQuote
            {
             get { return _SqlDateQuote;}
             set { _SqlDateQuote = value;}
            }



        /// <summary>
        /// DbEngine is a free-form string with no enumeration behind it. Any text, including null
        /// or a misspelling, is accepted and read back unchanged.
        /// </summary>
        private String _DbEngine;
        public String DbEngine
            {
             get { return _DbEngine;}
             set { _DbEngine = value;}
            }



        private String _SqlCustomDateQuote;
        public String SqlCustomDateQuote
            {
             get { return _SqlCustomDateQuote;}
             set { _SqlCustomDateQuote = value;}
            }



        /// <summary>
        /// CommunicationEncryptionKey is kept in an ordinary string field and returned as the same
        /// string instance. Because .NET strings are immutable, sharing that instance with callers
        /// cannot change the stored value.
        /// </summary>
        private String _CommunicationEncryptionKey;
        public String CommunicationEncryptionKey
            {
             get { return _CommunicationEncryptionKey;}
             set { _CommunicationEncryptionKey = value;}
            }



        /// <summary>
        /// This flag defaults to false and has no effect inside this class. Whatever reads it
        /// decides what true means.
        /// </summary>
        private bool _ShowQueryDetails;
        public bool ShowQueryDetails
            {
             get { return _ShowQueryDetails;}
             set { _ShowQueryDetails = value;}
            }



        /// <summary>
        /// UpgradeConfig, UpgradeDb and the later UpgradeUserData are three separate flags. Setting
        /// any one of them to true leaves the other two unchanged.
        /// </summary>
        private bool _UpgradeConfig;
        public bool UpgradeConfig
            {
             get { return _UpgradeConfig;}
             set { _UpgradeConfig = value;}
            }



        private bool _UpgradeDb;
        public bool UpgradeDb
            {
             get { return _UpgradeDb;}
             set { _UpgradeDb = value;}
            }



        /// <summary>
        /// EnableBeta is a bool defaulting to false. It does not influence any other property here.
        /// </summary>
        private bool _EnableBeta;
        public bool EnableBeta
            {
             get { return _EnableBeta;}
             set { _EnableBeta = value;}
            }



        /// <summary>
        /// LastCustomersField, LastCustomersSearchAll and LastCustomersOperator mirror LastField
        /// and LastOperator but use their own fields. Changing one set never updates the other.
        /// </summary>
        private String _LastCustomersField;
        public String LastCustomersField
            {
             get { return _LastCustomersField;}
             set { _LastCustomersField = value;}
            }



        private bool _LastCustomersSearchAll;
        public bool LastCustomersSearchAll
            {
             get { return _LastCustomersSearchAll;}
             set { _LastCustomersSearchAll = value;}
            }



        /// <summary>
        /// MaintenancePlanPeriodInDays is a double, so fractional values keep their fraction:
        /// assigning 30.5 reads back 30.5. Negative values, infinity and NaN are all accepted,
        /// since the setter does no checking. The default is 0.0.
        /// </summary>
        private double _MaintenancePlanPeriodInDays;
        public double MaintenancePlanPeriodInDays
            {
             get { return _MaintenancePlanPeriodInDays;}
             set { _MaintenancePlanPeriodInDays = value;}
            }



        /// <summary>
        /// StartQLMAgent defaults to false. Assigning it starts nothing, because the setter only
        /// stores the value.
        /// </summary>
        private bool _StartQLMAgent;
        public bool StartQLMAgent
            {
             get { return _StartQLMAgent;}
             set { _StartQLMAgent = value;}
            }



        /// <summary>
        /// SkinSearches is an unparsed string. Any structure inside it is interpreted elsewhere,
        /// not here.
        /// </summary>
        private String _SkinSearches;
        public String SkinSearches
            {
             get { return _SkinSearches;}
             set { _SkinSearches = value;}
            }



        private bool _UpgradeUserData;
        public bool UpgradeUserData
            {
             get { return _UpgradeUserData;}
             set { _UpgradeUserData = value;}
            }



        /// <summary>
        /// CurrentView and CurrentViewType are independent strings. Nothing keeps them consistent
        /// with each other.
        /// </summary>
        private String _CurrentView;
        public String CurrentView
            {
             get { return _CurrentView;}
             set { _CurrentView = value;}
            }



        private String _LastCustomersOperator;
        public String LastCustomersOperator
            {
             get { return _LastCustomersOperator;}
             set { _LastCustomersOperator = value;}
            }



        /// <summary>
        /// AdminEncryptionKey is a separate field from CommunicationEncryptionKey. Setting one
        /// leaves the other unchanged, and both are stored exactly as assigned.
        /// </summary>
        private String _AdminEncryptionKey;
        public String AdminEncryptionKey
            {
             get { return _AdminEncryptionKey;}
             set { _AdminEncryptionKey = value;}
            }



        private String _CurrentViewType;
        public String CurrentViewType
            {
             get { return _CurrentViewType;}
             set { _CurrentViewType = value;}
            }



        /// <summary>
        /// RecentOrders and UpcomingMaintenanceRenewals are ints defaulting to 0. Negative numbers
        /// are accepted unchanged, for example -3 reads back -3.
        /// </summary>
        private int _RecentOrders;
        public int RecentOrders
            {
             get { return _RecentOrders;}
             set { _RecentOrders = value;}
            }



        private int _UpcomingMaintenanceRenewals;
        public int UpcomingMaintenanceRenewals
            {
             get { return _UpcomingMaintenanceRenewals;}
             set { _UpcomingMaintenanceRenewals = value;}
            }



        /// <summary>
        /// The IssueLicenseDefault properties from here down to
        /// IssueLicenseDefaultSettingsTemplateID each have their own field and mix strings, bools,
        /// ints and a DateTime?. No property in the group reads or adjusts another.
        /// </summary>
        private String _IssueLicenseDefaultProduct;
        public String IssueLicenseDefaultProduct
            {
             get { return _IssueLicenseDefaultProduct;}
             set { _IssueLicenseDefaultProduct = value;}
            }



        /// <summary>
        /// IssueLicenseDefaultGeneric and IssueLicenseDefaultMaintenancePlan are independent bools.
        /// Both may be true at the same time, since nothing here rules it out.
        /// </summary>
        private bool _IssueLicenseDefaultGeneric;
        public bool IssueLicenseDefaultGeneric
            {
             get { return _IssueLicenseDefaultGeneric;}
             set { _IssueLicenseDefaultGeneric = value;}
            }



        private bool _IssueLicenseDefaultMaintenancePlan;
        public bool IssueLicenseDefaultMaintenancePlan
            {
             get { return _IssueLicenseDefaultMaintenancePlan;}
             set { _IssueLicenseDefaultMaintenancePlan = value;}
            }



        private String _IssueLicenseDefaultFeatures;
        public String IssueLicenseDefaultFeatures
            {
             get { return _IssueLicenseDefaultFeatures;}
             set { _IssueLicenseDefaultFeatures = value;}
            }



        /// <summary>
        /// IssueLicenseDefaultActivations, IssueLicenseDefaultNumberOfKeys and
        /// IssueLicenseDefaultFloating are unrelated ints that start at 0. A value of 0 is stored
        /// and returned as 0; nothing substitutes a minimum.
        /// </summary>
        private int _IssueLicenseDefaultActivations;
        public int IssueLicenseDefaultActivations
            {
             get { return _IssueLicenseDefaultActivations;}
             set { _IssueLicenseDefaultActivations = value;}
            }



        private int _IssueLicenseDefaultNumberOfKeys;
        public int IssueLicenseDefaultNumberOfKeys
            {
             get { return _IssueLicenseDefaultNumberOfKeys;}
             set { _IssueLicenseDefaultNumberOfKeys = value;}
            }



        private int _IssueLicenseDefaultFloating;
        public int IssueLicenseDefaultFloating
            {
             get { return _IssueLicenseDefaultFloating;}
             set { _IssueLicenseDefaultFloating = value;}
            }



        private String _IssueLicenseDefaultAffiliate;
        public String IssueLicenseDefaultAffiliate
            {
             get { return _IssueLicenseDefaultAffiliate;}
             set { _IssueLicenseDefaultAffiliate = value;}
            }



        /// <summary>
        /// IssueLicenseDefaultDuration is a string while IssueLicenseDefaultExpiryDate is a
        /// DateTime?. The class does not parse the duration or derive one value from the other, so
        /// they can disagree.
        /// </summary>
        private String _IssueLicenseDefaultDuration;
        public String IssueLicenseDefaultDuration
            {
             get { return _IssueLicenseDefaultDuration;}
             set { _IssueLicenseDefaultDuration = value;}
            }



        /// <summary>
        /// IssueLicenseDefaultExpiryDate stays null until assigned. Callers must handle the null
        /// case before reading Value.
        /// </summary>
        private DateTime? _IssueLicenseDefaultExpiryDate;
        public DateTime? IssueLicenseDefaultExpiryDate
            {
             get { return _IssueLicenseDefaultExpiryDate;}
             set { _IssueLicenseDefaultExpiryDate = value;}
            }



        /// <summary>
        /// IssueLicenseDefaultUserData, IssueLicenseDefaultComment and IssueLicenseDefaultEmail are
        /// stored verbatim. The email string is not checked for format.
        /// </summary>
        private String _IssueLicenseDefaultUserData;
        public String IssueLicenseDefaultUserData
            {
             get { return _IssueLicenseDefaultUserData;}
             set { _IssueLicenseDefaultUserData = value;}
            }



        private String _IssueLicenseDefaultComment;
        public String IssueLicenseDefaultComment
            {
             get { return _IssueLicenseDefaultComment;}
             set { _IssueLicenseDefaultComment = value;}
            }



        private String _IssueLicenseDefaultEmail;
        public String IssueLicenseDefaultEmail
            {
             get { return _IssueLicenseDefaultEmail;}
             set { _IssueLicenseDefaultEmail = value;}
            }



        /// <summary>
        /// IssueLicenseDefaultEmailCheck is independent of IssueLicenseDefaultEmail. The flag can
        /// be true while the email string is null or empty.
        /// </summary>
        private bool _IssueLicenseDefaultEmailCheck;
        public bool IssueLicenseDefaultEmailCheck
            {
             get { return _IssueLicenseDefaultEmailCheck;}
             set { _IssueLicenseDefaultEmailCheck = value;}
            }



        /// <summary>
        /// SkipLicenseValidationForHostedServers defaults to false. Only an explicit assignment
        /// makes it true.
        /// </summary>
        private bool _SkipLicenseValidationForHostedServers;
        public bool SkipLicenseValidationForHostedServers
            {
             get { return _SkipLicenseValidationForHostedServers;}
             set { _SkipLicenseValidationForHostedServers = value;}
            }



        /// <summary>
        /// IssueLicenseDefaultLicenseModel, IssueLicenseDefaultCustomProperties,
        /// IssueLicenseDefaultOrganization and IssueLicenseDefaultEngine are free-form strings.
        /// None of them is checked against a list of allowed values.
        /// </summary>
        private String _IssueLicenseDefaultLicenseModel;
        public String IssueLicenseDefaultLicenseModel
            {
             get { return _IssueLicenseDefaultLicenseModel;}
             set { _IssueLicenseDefaultLicenseModel = value;}
            }



        private String _IssueLicenseDefaultCustomProperties;
        public String IssueLicenseDefaultCustomProperties
            {
             get { return _IssueLicenseDefaultCustomProperties;}
             set { _IssueLicenseDefaultCustomProperties = value;}
            }



        private String _IssueLicenseDefaultOrganization;
        public String IssueLicenseDefaultOrganization
            {
             get { return _IssueLicenseDefaultOrganization;}
             set { _IssueLicenseDefaultOrganization = value;}
            }



        private String _IssueLicenseDefaultEngine;
        public String IssueLicenseDefaultEngine
            {
             get { return _IssueLicenseDefaultEngine;}
             set { _IssueLicenseDefaultEngine = value;}
            }



        /// <summary>
        /// IssueLicenseDefaultSettingsTemplateID is an int that starts at 0. Any int is accepted,
        /// so 0 and negative IDs both read back unchanged.
        /// </summary>
        private int _IssueLicenseDefaultSettingsTemplateID;
        public int IssueLicenseDefaultSettingsTemplateID
            {
             get { return _IssueLicenseDefaultSettingsTemplateID;}
             set { _IssueLicenseDefaultSettingsTemplateID = value;}
            }



        /// <summary>
        /// SmtpUserName, SmtpUserEmail and SmtpServer are independent strings that start null. No
        /// address or host-name validation happens here.
        /// </summary>
        private String _SmtpUserName;
        public String SmtpUserName
            {
             get { return _SmtpUserName;}
             set { _SmtpUserName = value;}
            }



        private String _SmtpUserEmail;
        public String SmtpUserEmail
            {
             get { return _SmtpUserEmail;}
             set { _SmtpUserEmail = value;}
            }



        private String _SmtpServer;
        public String SmtpServer
            {
             get { return _SmtpServer;}
             set { _SmtpServer = value;}
            }



        /// <summary>
        /// SmtpPort has no range check. It starts at 0, and out-of-range values such as 70000 or -1
        /// are stored and returned unchanged.
        /// </summary>
        private int _SmtpPort;
        public int SmtpPort
            {
             get { return _SmtpPort;}
             set { _SmtpPort = value;}
            }



        /// <summary>
        /// SmtpLogonUser and SmtpLogonPassword are kept as plain strings. The getter returns
        /// exactly what the setter received, with no transformation.
        /// </summary>
        private String _SmtpLogonUser;
        public String SmtpLogonUser
            {
             get { return _SmtpLogonUser;}
             set { _SmtpLogonUser = value;}
            }



        private String _SmtpLogonPassword;
        public String SmtpLogonPassword
            {
             get { return _SmtpLogonPassword;}
             set { _SmtpLogonPassword = value;}
            }



        /// <summary>
        /// SmtpRequiresSSL and SmtpEnabled are separate flags, both false by default. Either can be
        /// set without the other.
        /// </summary>
        private bool _SmtpRequiresSSL;
        public bool SmtpRequiresSSL
            {
             get { return _SmtpRequiresSSL;}
             set { _SmtpRequiresSSL = value;}
            }



        private bool _SmtpEnabled;
        public bool SmtpEnabled
            {
             get { return _SmtpEnabled;}
             set { _SmtpEnabled = value;}
            }



        /// <summary>
        /// ApplySMTPSettingsToServer starts false, whereas ApplyMicrosoftGraphApiSettingsToServer
        /// further down starts true. A new instance therefore has the two Apply flags in opposite
        /// states.
        /// </summary>
        private bool _ApplySMTPSettingsToServer;
        public bool ApplySMTPSettingsToServer
            {
             get { return _ApplySMTPSettingsToServer;}
             set { _ApplySMTPSettingsToServer = value;}
            }



        /// <summary>
        /// CurrentQuery is an unparsed string. Nothing here interprets it.
        /// </summary>
        private String _CurrentQuery;
        public String CurrentQuery
            {
             get { return _CurrentQuery;}
             set { _CurrentQuery = value;}
            }



        /// <summary>
        /// EnableAllBackups and EnableAllBackupsPreviousState use separate fields. Assigning
        /// EnableAllBackups does not copy its old value into EnableAllBackupsPreviousState, so any
        /// such copy must be made by the caller before overwriting.
        /// </summary>
        private bool _EnableAllBackups;
        public bool EnableAllBackups
            {
             get { return _EnableAllBackups;}
             set { _EnableAllBackups = value;}
            }



        private bool _EnableAllBackupsPreviousState;
        public bool EnableAllBackupsPreviousState
            {
             get { return _EnableAllBackupsPreviousState;}
             set { _EnableAllBackupsPreviousState = value;}
            }



        /// <summary>
        /// BackupFolder is stored as given. The folder is not created or checked for existence.
        /// </summary>
        private String _BackupFolder;
        public String BackupFolder
            {
             get { return _BackupFolder;}
             set { _BackupFolder = value;}
            }



        /// <summary>
        /// BackupErrorThreshold starts at 0, and any int, including negatives, is accepted.
        /// </summary>
        private int _BackupErrorThreshold;
        public int BackupErrorThreshold
            {
             get { return _BackupErrorThreshold;}
             set { _BackupErrorThreshold = value;}
            }



        /// <summary>
        /// BackupAdminEmails is one string. It is not split into addresses here, so any separator
        /// inside it is preserved as typed.
        /// </summary>
        private String _BackupAdminEmails;
        public String BackupAdminEmails
            {
             get { return _BackupAdminEmails;}
             set { _BackupAdminEmails = value;}
            }



        private bool _BackupSaveCompressed;
        public bool BackupSaveCompressed
            {
             get { return _BackupSaveCompressed;}
             set { _BackupSaveCompressed = value;}
            }



        /// <summary>
        /// BackupEnableBatchBackup and BackupBatchSize are independent. The flag can be true while
        /// the size is still 0, since nothing couples them.
        /// </summary>
        private bool _BackupEnableBatchBackup;
        public bool BackupEnableBatchBackup
            {
             get { return _BackupEnableBatchBackup;}
             set { _BackupEnableBatchBackup = value;}
            }



        private int _BackupBatchSize;
        public int BackupBatchSize
            {
             get { return _BackupBatchSize;}
             set { _BackupBatchSize = value;}
            }



        /// <summary>
        /// DelayBetweenBackups and DelayBetweenCompares are plain ints defaulting to 0. The code
        /// gives them no unit and applies no minimum.
        /// </summary>
        private int _DelayBetweenBackups;
        public int DelayBetweenBackups
            {
             get { return _DelayBetweenBackups;}
             set { _DelayBetweenBackups = value;}
            }



        private int _DelayBetweenCompares;
        public int DelayBetweenCompares
            {
             get { return _DelayBetweenCompares;}
             set { _DelayBetweenCompares = value;}
            }



        /// <summary>
        /// EventLogFormLocation and EventLogFormSize, like the other form location and size strings
        /// that follow, are stored as text. They are not parsed into coordinates here.
        /// </summary>
        private String _EventLogFormLocation;
        public String EventLogFormLocation
            {
             get { return _EventLogFormLocation;}
             set { _EventLogFormLocation = value;}
            }



        private String _EventLogFormSize;
        public String EventLogFormSize
            {
             get { return _EventLogFormSize;}
             set { _EventLogFormSize = value;}
            }



        /// <summary>
        /// IssueLicenseFormLocation and IssueLicenseFormSize are a separate pair from the edit-form
        /// pair below. Changing one pair never changes the other.
        /// </summary>
        private String _IssueLicenseFormLocation;
        public String IssueLicenseFormLocation
            {
             get { return _IssueLicenseFormLocation;}
             set { _IssueLicenseFormLocation = value;}
            }



        private String _IssueLicenseFormSize;
        public String IssueLicenseFormSize
            {
             get { return _IssueLicenseFormSize;}
             set { _IssueLicenseFormSize = value;}
            }



        private String _EditLicenseFormLocation;
        public String EditLicenseFormLocation
            {
             get { return _EditLicenseFormLocation;}
             set { _EditLicenseFormLocation = value;}
            }



        private String _EditLicenseFormSize;
        public String EditLicenseFormSize
            {
             get { return _EditLicenseFormSize;}
             set { _EditLicenseFormSize = value;}
            }



        /// <summary>
        /// OptionsWebServiceFrmClientSize is a single string with no paired location property. It
        /// is stored verbatim.
        /// </summary>
        private String _OptionsWebServiceFrmClientSize;
        public String OptionsWebServiceFrmClientSize
            {
             get { return _OptionsWebServiceFrmClientSize;}
             set { _OptionsWebServiceFrmClientSize = value;}
            }



        /// <summary>
        /// IllegalComputersLocation and IllegalComputersFormSize are independent strings, and
        /// either may be null while the other is set.
        /// </summary>
        private String _IllegalComputersLocation;
        public String IllegalComputersLocation
            {
             get { return _IllegalComputersLocation;}
             set { _IllegalComputersLocation = value;}
            }



        private String _IllegalComputersFormSize;
        public String IllegalComputersFormSize
            {
             get { return _IllegalComputersFormSize;}
             set { _IllegalComputersFormSize = value;}
            }



        /// <summary>
        /// ActivationAttemptsLocation and ActivationAttemptsFormSize behave the same way: two
        /// strings with no coupling.
        /// </summary>
        private String _ActivationAttemptsLocation;
        public String ActivationAttemptsLocation
            {
             get { return _ActivationAttemptsLocation;}
             set { _ActivationAttemptsLocation = value;}
            }



        private String _ActivationAttemptsFormSize;
        public String ActivationAttemptsFormSize
            {
             get { return _ActivationAttemptsFormSize;}
             set { _ActivationAttemptsFormSize = value;}
            }



        /// <summary>
        /// For the ScheduledTasks pair the size property is declared before the location property.
        /// Since neither accessor depends on the other, declaration order has no effect.
        /// </summary>
        private String _ScheduledTasksFormSize;
        public String ScheduledTasksFormSize
            {
             get { return _ScheduledTasksFormSize;}
             set { _ScheduledTasksFormSize = value;}
            }



        private String _ScheduledTasksFormLocation;
        public String ScheduledTasksFormLocation
            {
             get { return _ScheduledTasksFormLocation;}
             set { _ScheduledTasksFormLocation = value;}
            }



        /// <summary>
        /// GenerateKeyDate is a DateTime? that starts null. The GenerateKey values that follow each
        /// keep their own field, with no cross-checking between them.
        /// </summary>
        private DateTime? _GenerateKeyDate;
        public DateTime? GenerateKeyDate
            {
             get { return _GenerateKeyDate;}
             set { _GenerateKeyDate = value;}
            }



        /// <summary>
        /// GenerateKeyDuration, GenerateKeyNumKeys and GenerateKeySeats are ints starting at 0. Any
        /// value, including negatives, is accepted unchanged.
        /// </summary>
        private int _GenerateKeyDuration;
        public int GenerateKeyDuration
            {
             get { return _GenerateKeyDuration;}
             set { _GenerateKeyDuration = value;}
            }



        /// <summary>
        /// GenerateKeyFeatures, GenerateKeyLicenseType and GenerateKeyProduct are free-form
        /// strings. They are not parsed into lists or enumerations here.
        /// </summary>
        private String _GenerateKeyFeatures;
        public String GenerateKeyFeatures
            {
             get { return _GenerateKeyFeatures;}
             set { _GenerateKeyFeatures = value;}
            }



        private String _GenerateKeyLicenseType;
        public String GenerateKeyLicenseType
            {
             get { return _GenerateKeyLicenseType;}
             set { _GenerateKeyLicenseType = value;}
            }



        private int _GenerateKeyNumKeys;
        public int GenerateKeyNumKeys
            {
             get { return _GenerateKeyNumKeys;}
             set { _GenerateKeyNumKeys = value;}
            }



        private String _GenerateKeyProduct;
        public String GenerateKeyProduct
            {
             get { return _GenerateKeyProduct;}
             set { _GenerateKeyProduct = value;}
            }



        private int _GenerateKeySeats;
        public int GenerateKeySeats
            {
             get { return _GenerateKeySeats;}
             set { _GenerateKeySeats = value;}
            }



        /// <summary>
        /// GenerateKeyEngine is separate from IssueLicenseDefaultEngine. The two can hold different
        /// values at the same time.
        /// </summary>
        private String _GenerateKeyEngine;
        public String GenerateKeyEngine
            {
             get { return _GenerateKeyEngine;}
             set { _GenerateKeyEngine = value;}
            }



        /// <summary>
        /// EmailTemplatesFolder is a path string that is not checked for existence when assigned.
        /// </summary>
        private String _EmailTemplatesFolder;
        public String EmailTemplatesFolder
            {
             get { return _EmailTemplatesFolder;}
             set { _EmailTemplatesFolder = value;}
            }



        /// <summary>
        /// EmailDateFormat is stored without validating it as a format pattern. An invalid pattern
        /// is accepted here and only fails where other code uses it.
        /// </summary>
        private String _EmailDateFormat;
        public String EmailDateFormat
            {
             get { return _EmailDateFormat;}
             set { _EmailDateFormat = value;}
            }



        /// <summary>
        /// FeaturesSeparatorInEmails is a string, not a char. It may hold several characters, an
        /// empty string or null, and each reads back as assigned.
        /// </summary>
        private String _FeaturesSeparatorInEmails;
        public String FeaturesSeparatorInEmails
            {
             get { return _FeaturesSeparatorInEmails;}
             set { _FeaturesSeparatorInEmails = value;}
            }



        /// <summary>
        /// DelayBetweenBatchEmailSendsInMilliseconds starts at 0 and accepts negatives. Any
        /// clamping must happen in the code that uses it.
        /// </summary>
        private int _DelayBetweenBatchEmailSendsInMilliseconds;
        public int DelayBetweenBatchEmailSendsInMilliseconds
            {
             get { return _DelayBetweenBatchEmailSendsInMilliseconds;}
             set { _DelayBetweenBatchEmailSendsInMilliseconds = value;}
            }



        /// <summary>
        /// DoNotSendEmptyEmails defaults to false. It does not interact with any other email
        /// property here.
        /// </summary>
        private bool _DoNotSendEmptyEmails;
        public bool DoNotSendEmptyEmails
            {
             get { return _DoNotSendEmptyEmails;}
             set { _DoNotSendEmptyEmails = value;}
            }



        /// <summary>
        /// HtmlEditor is a free-form string, stored verbatim.
        /// </summary>
        private String _HtmlEditor;
        public String HtmlEditor
            {
             get { return _HtmlEditor;}
             set { _HtmlEditor = value;}
            }



        /// <summary>
        /// OverwriteLocalEmailTemplate and ShowReadOnlyEmailTemplates are independent flags, both
        /// false by default.
        /// </summary>
        private bool _OverwriteLocalEmailTemplate;
        public bool OverwriteLocalEmailTemplate
            {
             get { return _OverwriteLocalEmailTemplate;}
             set { _OverwriteLocalEmailTemplate = value;}
            }



        private bool _ShowReadOnlyEmailTemplates;
        public bool ShowReadOnlyEmailTemplates
            {
             get { return _ShowReadOnlyEmailTemplates;}
             set { _ShowReadOnlyEmailTemplates = value;}
            }



        /// <summary>
        /// MailBccUserGroupOwner and MailSendOnePerCustomer are separate bools. Both can be true at
        /// once.
        /// </summary>
        private bool _MailBccUserGroupOwner;
        public bool MailBccUserGroupOwner
            {
             get { return _MailBccUserGroupOwner;}
             set { _MailBccUserGroupOwner = value;}
            }



        private bool _MailSendOnePerCustomer;
        public bool MailSendOnePerCustomer
            {
             get { return _MailSendOnePerCustomer;}
             set { _MailSendOnePerCustomer = value;}
            }



        /// <summary>
        /// EmailProvider is a raw int with no enumeration here. Any integer is accepted, and a new
        /// instance reads 0.
        /// </summary>
        private int _EmailProvider;
        public int EmailProvider
            {
             get { return _EmailProvider;}
             set { _EmailProvider = value;}
            }



        /// <summary>
        /// EmailFrmGeometry is one string, in contrast to the separate location and size properties
        /// used for several other forms.
        /// </summary>
        private String _EmailFrmGeometry;
        public String EmailFrmGeometry
            {
             get { return _EmailFrmGeometry;}
             set { _EmailFrmGeometry = value;}
            }



        /// <summary>
        /// DefaultLicenseModelWithExpiry, DefaultLicenseFileName, DefaultProductPropertiesFileName
        /// and DefaultOrderStatus are plain strings that start null. No file name is checked for
        /// invalid path characters.
        /// </summary>
        private String _DefaultLicenseModelWithExpiry;
        public String DefaultLicenseModelWithExpiry
            {
             get { return _DefaultLicenseModelWithExpiry;}
             set { _DefaultLicenseModelWithExpiry = value;}
            }



        private String _DefaultLicenseFileName;
        public String DefaultLicenseFileName
            {
             get { return _DefaultLicenseFileName;}
             set { _DefaultLicenseFileName = value;}
            }



        private String _DefaultProductPropertiesFileName;
        public String DefaultProductPropertiesFileName
            {
             get { return _DefaultProductPropertiesFileName;}
             set { _DefaultProductPropertiesFileName = value;}
            }



        private String _DefaultOrderStatus;
        public String DefaultOrderStatus
            {
             get { return _DefaultOrderStatus;}
             set { _DefaultOrderStatus = value;}
            }



        /// <summary>
        /// ShowNoneUserGroupInUserAccounts defaults to false.
        /// </summary>
        private bool _ShowNoneUserGroupInUserAccounts;
        public bool ShowNoneUserGroupInUserAccounts
            {
             get { return _ShowNoneUserGroupInUserAccounts;}
             set { _ShowNoneUserGroupInUserAccounts = value;}
            }



        /// <summary>
        /// TableBackupTimeout is an int starting at 0, with no range enforced.
        /// </summary>
        private int _TableBackupTimeout;
        public int TableBackupTimeout
            {
             get { return _TableBackupTimeout;}
             set { _TableBackupTimeout = value;}
            }



        /// <summary>
        /// PrintShowDetails and PrintAutoExpandDetails are independent. PrintAutoExpandDetails may
        /// be true while PrintShowDetails is false.
        /// </summary>
        private bool _PrintShowDetails;
        public bool PrintShowDetails
            {
             get { return _PrintShowDetails;}
             set { _PrintShowDetails = value;}
            }



        private bool _PrintAutoExpandDetails;
        public bool PrintAutoExpandDetails
            {
             get { return _PrintAutoExpandDetails;}
             set { _PrintAutoExpandDetails = value;}
            }



        /// <summary>
        /// AnalyticsActiveCustomerThreshold starts at 0 and accepts any int.
        /// </summary>
        private int _AnalyticsActiveCustomerThreshold;
        public int AnalyticsActiveCustomerThreshold
            {
             get { return _AnalyticsActiveCustomerThreshold;}
             set { _AnalyticsActiveCustomerThreshold = value;}
            }



        /// <summary>
        /// FilterCommonFields is null until assigned, so calling Add or Count on a fresh instance
        /// throws NullReferenceException. The getter returns the stored list itself, not a copy, so
        /// a caller that adds "x" to the returned list changes what every later reader of this
        /// property sees.
        /// </summary>
        private List<String> _FilterCommonFields;
        public List<String> FilterCommonFields
            {
             get { return _FilterCommonFields;}
             set { _FilterCommonFields = value;}
            }



        /// <summary>
        /// FilterCommonFieldsCustomer has its own field. If the same List instance is assigned to
        /// both filter properties, the two share that list and an edit through one shows through
        /// the other.
        /// </summary>
        private List<String> _FilterCommonFieldsCustomer;
        public List<String> FilterCommonFieldsCustomer
            {
             get { return _FilterCommonFieldsCustomer;}
             set { _FilterCommonFieldsCustomer = value;}
            }



        /// <summary>
        /// InternalUse is a plain flag, false by default.
        /// </summary>
        private bool _InternalUse;
        public bool InternalUse
            {
             get { return _InternalUse;}
             set { _InternalUse = value;}
            }



        /// <summary>
        /// LastEventLogFilter and the following LastAuditTrailFilter, LastAuditTrailCategoryFilter,
        /// LastIllegalComputersFilter and LastActivationAttemptsFilter are raw ints starting at 0.
        /// No mapping to named values exists here.
        /// </summary>
        private int _LastEventLogFilter;
        public int LastEventLogFilter
            {
             get { return _LastEventLogFilter;}
             set { _LastEventLogFilter = value;}
            }



        private int _LastAuditTrailFilter;
        public int LastAuditTrailFilter
            {
             get { return _LastAuditTrailFilter;}
             set { _LastAuditTrailFilter = value;}
            }



        private int _LastAuditTrailCategoryFilter;
        public int LastAuditTrailCategoryFilter
            {
             get { return _LastAuditTrailCategoryFilter;}
             set { _LastAuditTrailCategoryFilter = value;}
            }



        private int _LastIllegalComputersFilter;
        public int LastIllegalComputersFilter
            {
             get { return _LastIllegalComputersFilter;}
             set { _LastIllegalComputersFilter = value;}
            }



        private int _LastActivationAttemptsFilter;
        public int LastActivationAttemptsFilter
            {
             get { return _LastActivationAttemptsFilter;}
             set { _LastActivationAttemptsFilter = value;}
            }



        /// <summary>
        /// ArchiveLicenseFrom and ArchiveLicenseTo are nullable and unchecked against each other.
        /// Setting From later than To, or only one of the two, is stored exactly as given.
        /// </summary>
        private DateTime? _ArchiveLicenseFrom;
        public DateTime? ArchiveLicenseFrom
            {
             get { return _ArchiveLicenseFrom;}
             set { _ArchiveLicenseFrom = value;}
            }



        private DateTime? _ArchiveLicenseTo;
        public DateTime? ArchiveLicenseTo
            {
             get { return _ArchiveLicenseTo;}
             set { _ArchiveLicenseTo = value;}
            }



        /// <summary>
        /// ArchiveLicenseRevoked and ArchiveLicenseExpiredTrials are separate flags, both false
        /// initially.
        /// </summary>
        private bool _ArchiveLicenseRevoked;
        public bool ArchiveLicenseRevoked
            {
             get { return _ArchiveLicenseRevoked;}
             set { _ArchiveLicenseRevoked = value;}
            }



        private bool _ArchiveLicenseExpiredTrials;
        public bool ArchiveLicenseExpiredTrials
            {
             get { return _ArchiveLicenseExpiredTrials;}
             set { _ArchiveLicenseExpiredTrials = value;}
            }



        /// <summary>
        /// ArchiveLicenseExpiredDays is an int defaulting to 0, with negatives accepted.
        /// </summary>
        private int _ArchiveLicenseExpiredDays;
        public int ArchiveLicenseExpiredDays
            {
             get { return _ArchiveLicenseExpiredDays;}
             set { _ArchiveLicenseExpiredDays = value;}
            }



        /// <summary>
        /// ArchiveLicenseLimitDateRange is independent of whether ArchiveLicenseFrom and
        /// ArchiveLicenseTo hold values. It can be true while both are null.
        /// </summary>
        private bool _ArchiveLicenseLimitDateRange;
        public bool ArchiveLicenseLimitDateRange
            {
             get { return _ArchiveLicenseLimitDateRange;}
             set { _ArchiveLicenseLimitDateRange = value;}
            }



        /// <summary>
        /// ArchiveLicenseSelectedRows is a plain bool, false by default.
        /// </summary>
        private bool _ArchiveLicenseSelectedRows;
        public bool ArchiveLicenseSelectedRows
            {
             get { return _ArchiveLicenseSelectedRows;}
             set { _ArchiveLicenseSelectedRows = value;}
            }



        /// <summary>
        /// UseAgentAsService and DoNotShowAgentServiceWarningAgain are unrelated fields. Changing
        /// one leaves the other as it was.
        /// </summary>
        private bool _UseAgentAsService;
        public bool UseAgentAsService
            {
             get { return _UseAgentAsService;}
             set { _UseAgentAsService = value;}
            }



        private bool _DoNotShowAgentServiceWarningAgain;
        public bool DoNotShowAgentServiceWarningAgain
            {
             get { return _DoNotShowAgentServiceWarningAgain;}
             set { _DoNotShowAgentServiceWarningAgain = value;}
            }



        /// <summary>
        /// EnableCloudFloatingLicenseReclamation starts false, regardless of the numeric cloud
        /// settings beside it.
        /// </summary>
        private bool _EnableCloudFloatingLicenseReclamation;
        public bool EnableCloudFloatingLicenseReclamation
            {
             get { return _EnableCloudFloatingLicenseReclamation;}
             set { _EnableCloudFloatingLicenseReclamation = value;}
            }



        /// <summary>
        /// CloudFloatingLicenseInactivityThresholdInMinutes and
        /// CloudFloatingLicenseTimerFrequencyInMinutes both start at 0. No relation between them is
        /// enforced; either may be larger.
        /// </summary>
        private int _CloudFloatingLicenseInactivityThresholdInMinutes;
        public int CloudFloatingLicenseInactivityThresholdInMinutes
            {
             get { return _CloudFloatingLicenseInactivityThresholdInMinutes;}
             set { _CloudFloatingLicenseInactivityThresholdInMinutes = value;}
            }



        /// <summary>
        /// DefaultLicenseServerProfile is a free-form string that starts null.
        /// </summary>
        private String _DefaultLicenseServerProfile;
        public String DefaultLicenseServerProfile
            {
             get { return _DefaultLicenseServerProfile;}
             set { _DefaultLicenseServerProfile = value;}
            }



        private int _CloudFloatingLicenseTimerFrequencyInMinutes;
        public int CloudFloatingLicenseTimerFrequencyInMinutes
            {
             get { return _CloudFloatingLicenseTimerFrequencyInMinutes;}
             set { _CloudFloatingLicenseTimerFrequencyInMinutes = value;}
            }



        /// <summary>
        /// AllowExpiryDateOnPermanentLicense defaults to false.
        /// </summary>
        private bool _AllowExpiryDateOnPermanentLicense;
        public bool AllowExpiryDateOnPermanentLicense
            {
             get { return _AllowExpiryDateOnPermanentLicense;}
             set { _AllowExpiryDateOnPermanentLicense = value;}
            }



        /// <summary>
        /// SystemFontSize is held as a string, not a number, so a value like "12pt" is kept as
        /// typed.
        /// </summary>
        private String _SystemFontSize;
        public String SystemFontSize
            {
             get { return _SystemFontSize;}
             set { _SystemFontSize = value;}
            }



        /// <summary>
        /// LastSavedLicenseFilename is stored verbatim, with no path checks.
        /// </summary>
        private String _LastSavedLicenseFilename;
        public String LastSavedLicenseFilename
            {
             get { return _LastSavedLicenseFilename;}
             set { _LastSavedLicenseFilename = value;}
            }



        /// <summary>
        /// These auto-properties use compiler-generated backing fields, and their initializers run
        /// during construction before any object-initializer assignments. So new QlmWebJsonSettings
        /// { MicrosoftGraphApiClientID = "a" } ends with "a". The four strings start as
        /// string.Empty rather than null, but a caller can still assign null, which then reads back
        /// null.
        /// </summary>
        public string MicrosoftGraphApiClientID { get; set; } = string.Empty;
        public string MicrosoftGraphApiTenantID { get; set; } = string.Empty;
        /// <summary>
        /// MicrosoftGraphApiClientSecret is a plain string, returned exactly as stored.
        /// </summary>
        public string MicrosoftGraphApiClientSecret { get; set; } = string.Empty;
        public string MicrosoftGraphApiSenderEmail { get; set; } = string.Empty;
        /// <summary>
        /// MicrosoftGraphApiImageHandling starts at 1, while GmailApiImageHandling below starts at
        /// 0. New instances therefore differ between the two providers unless both are assigned.
        /// </summary>
        public int MicrosoftGraphApiImageHandling { get; set; } = 1;
        /// <summary>
        /// ApplyMicrosoftGraphApiSettingsToServer is the only bool here whose default is true;
        /// every other flag in the class starts false.
        /// </summary>
        public bool ApplyMicrosoftGraphApiSettingsToServer { get; set; } = true;



        /// <summary>
        /// The Gmail properties use explicit backing fields, so unlike the Microsoft Graph strings
        /// above they start null, not empty.
        /// </summary>
        private String _GmailApiClientID;
        public String GmailApiClientID
            {
             get { return _GmailApiClientID;}
             set { _GmailApiClientID = value;}
            }



        /// <summary>
        /// GmailApiClientSecret is stored and returned unchanged.
        /// </summary>
        private String _GmailApiClientSecret;
        public String GmailApiClientSecret
            {
             get { return _GmailApiClientSecret;}
             set { _GmailApiClientSecret = value;}
            }



        private String _GmailApiSenderEmail;
        public String GmailApiSenderEmail
            {
             get { return _GmailApiSenderEmail;}
             set { _GmailApiSenderEmail = value;}
            }



        /// <summary>
        /// GmailApiImageHandling is a raw int with no enumeration here, defaulting to 0.
        /// </summary>
        private int _GmailApiImageHandling;
        public int GmailApiImageHandling
            {
             get { return _GmailApiImageHandling;}
             set { _GmailApiImageHandling = value;}
            }



        /// <summary>
        /// GmailApiUseServiceAccount and ApplyGmailApiSettingsToServer are independent flags, both
        /// false initially.
        /// </summary>
        private bool _GmailApiUseServiceAccount;
        public bool GmailApiUseServiceAccount
            {
             get { return _GmailApiUseServiceAccount;}
             set { _GmailApiUseServiceAccount = value;}
            }



        private bool _ApplyGmailApiSettingsToServer;
        public bool ApplyGmailApiSettingsToServer
            {
             get { return _ApplyGmailApiSettingsToServer;}
             set { _ApplyGmailApiSettingsToServer = value;}
            }



        /// <summary>
        /// SkipSpecialDailyTasks defaults to false.
        /// </summary>
        private bool _SkipSpecialDailyTasks;
        public bool SkipSpecialDailyTasks
            {
             get { return _SkipSpecialDailyTasks;}
             set { _SkipSpecialDailyTasks = value;}
            }



        /// <summary>
        /// UserDataEditor is a raw int; any value is accepted.
        /// </summary>
        private int _UserDataEditor;
        public int UserDataEditor
            {
             get { return _UserDataEditor;}
             set { _UserDataEditor = value;}
            }



        /// <summary>
        /// QlmPortalUrl is a string, not a Uri, so malformed text is accepted without error.
        /// </summary>
        private String _QlmPortalUrl;
        public String QlmPortalUrl
            {
             get { return _QlmPortalUrl;}
             set { _QlmPortalUrl = value;}
            }



        /// <summary>
        /// QlmConnectionString is held verbatim and never parsed here.
        /// </summary>
        private String _QlmConnectionString;
        public String QlmConnectionString
            {
             get { return _QlmConnectionString;}
             set { _QlmConnectionString = value;}
            }



        /// <summary>
        /// EngineVersion is a string. If callers compare it as text, ordinal order puts "10.0"
        /// before "9.0", because '1' sorts before '9'.
        /// </summary>
        private String _EngineVersion;
        public String EngineVersion
            {
             get { return _EngineVersion;}
             set { _EngineVersion = value;}
            }



        /// <summary>
        /// EditLicenseFrmGeometry, CreateLicenseFrmGeometry, SiteFrmGeometry,
        /// GlobalSearchFormGeometry, BulkUpdateFrmGeometry and AuditTrailFrmGeometry are opaque
        /// strings. None is parsed here.
        /// </summary>
        private String _EditLicenseFrmGeometry;
        public String EditLicenseFrmGeometry
            {
             get { return _EditLicenseFrmGeometry;}
             set { _EditLicenseFrmGeometry = value;}
            }



        private String _CreateLicenseFrmGeometry;
        public String CreateLicenseFrmGeometry
            {
             get { return _CreateLicenseFrmGeometry;}
             set { _CreateLicenseFrmGeometry = value;}
            }



        private String _SiteFrmGeometry;
        public String SiteFrmGeometry
            {
             get { return _SiteFrmGeometry;}
             set { _SiteFrmGeometry = value;}
            }



        private String _GlobalSearchFormGeometry;
        public String GlobalSearchFormGeometry
            {
             get { return _GlobalSearchFormGeometry;}
             set { _GlobalSearchFormGeometry = value;}
            }



        private String _BulkUpdateFrmGeometry;
        public String BulkUpdateFrmGeometry
            {
             get { return _BulkUpdateFrmGeometry;}
             set { _BulkUpdateFrmGeometry = value;}
            }



        private String _AuditTrailFrmGeometry;
        public String AuditTrailFrmGeometry
            {
             get { return _AuditTrailFrmGeometry;}
             set { _AuditTrailFrmGeometry = value;}
            }



        private String _ServerUpgradeRequestTicketVersion;
        public String ServerUpgradeRequestTicketVersion
            {
             get { return _ServerUpgradeRequestTicketVersion;}
             set { _ServerUpgradeRequestTicketVersion = value;}
            }



        /// <summary>
        /// The GlobalSearchLast strings from here through GlobalSearchLastCompany each keep their
        /// own value and start null.
        /// </summary>
        private String _GlobalSearchLastEmail;
        public String GlobalSearchLastEmail
            {
             get { return _GlobalSearchLastEmail;}
             set { _GlobalSearchLastEmail = value;}
            }



        private String _GlobalSearchLastIPAddress;
        public String GlobalSearchLastIPAddress
            {
             get { return _GlobalSearchLastIPAddress;}
             set { _GlobalSearchLastIPAddress = value;}
            }



        private String _GlobalSearchLastActivationKey;
        public String GlobalSearchLastActivationKey
            {
             get { return _GlobalSearchLastActivationKey;}
             set { _GlobalSearchLastActivationKey = value;}
            }



        private String _GlobalSearchLastInstallID;
        public String GlobalSearchLastInstallID
            {
             get { return _GlobalSearchLastInstallID;}
             set { _GlobalSearchLastInstallID = value;}
            }



        private String _GlobalSearchLastComputerID;
        public String GlobalSearchLastComputerID
            {
             get { return _GlobalSearchLastComputerID;}
             set { _GlobalSearchLastComputerID = value;}
            }



        private String _GlobalSearchLastComputerName;
        public String GlobalSearchLastComputerName
            {
             get { return _GlobalSearchLastComputerName;}
             set { _GlobalSearchLastComputerName = value;}
            }



        private String _GlobalSearchLastFullName;
        public String GlobalSearchLastFullName
            {
             get { return _GlobalSearchLastFullName;}
             set { _GlobalSearchLastFullName = value;}
            }



        private String _GlobalSearchLastCompany;
        public String GlobalSearchLastCompany
            {
             get { return _GlobalSearchLastCompany;}
             set { _GlobalSearchLastCompany = value;}
            }



        /// <summary>
        /// The GlobalSearch Checked flags are independent of the matching GlobalSearchLast strings.
        /// A flag can be true while its string is null.
        /// </summary>
        private bool _GlobalSearchEmailChecked;
        public bool GlobalSearchEmailChecked
            {
             get { return _GlobalSearchEmailChecked;}
             set { _GlobalSearchEmailChecked = value;}
            }



        private bool _GlobalSearchFullNameChecked;
        public bool GlobalSearchFullNameChecked
            {
             get { return _GlobalSearchFullNameChecked;}
             set { _GlobalSearchFullNameChecked = value;}
            }



        private bool _GlobalSearchCompanyChecked;
        public bool GlobalSearchCompanyChecked
            {
             get { return _GlobalSearchCompanyChecked;}
             set { _GlobalSearchCompanyChecked = value;}
            }



        private bool _GlobalSearchActivationKeyChecked;
        public bool GlobalSearchActivationKeyChecked
            {
             get { return _GlobalSearchActivationKeyChecked;}
             set { _GlobalSearchActivationKeyChecked = value;}
            }



        private bool _GlobalSearchComputerIDChecked;
        public bool GlobalSearchComputerIDChecked
            {
             get { return _GlobalSearchComputerIDChecked;}
             set { _GlobalSearchComputerIDChecked = value;}
            }



        private bool _GlobalSearchComputerNameChecked;
        public bool GlobalSearchComputerNameChecked
            {
             get { return _GlobalSearchComputerNameChecked;}
             set { _GlobalSearchComputerNameChecked = value;}
            }



        private bool _GlobalSearchIPAddressChecked;
        public bool GlobalSearchIPAddressChecked
            {
             get { return _GlobalSearchIPAddressChecked;}
             set { _GlobalSearchIPAddressChecked = value;}
            }



        private bool _GlobalSearchInstallIDChecked;
        public bool GlobalSearchInstallIDChecked
            {
             get { return _GlobalSearchInstallIDChecked;}
             set { _GlobalSearchInstallIDChecked = value;}
            }



        private bool _GlobalSearchCommentChecked;
        public bool GlobalSearchCommentChecked
            {
             get { return _GlobalSearchCommentChecked;}
             set { _GlobalSearchCommentChecked = value;}
            }



        private bool _GlobalSearchUserDataChecked;
        public bool GlobalSearchUserDataChecked
            {
             get { return _GlobalSearchUserDataChecked;}
             set { _GlobalSearchUserDataChecked = value;}
            }



        /// <summary>
        /// The GlobalSearchMatchType values are raw ints starting at 0, one per search field. None
        /// is validated or mapped to names here.
        /// </summary>
        private int _GlobalSearchMatchTypeCustomer;
        public int GlobalSearchMatchTypeCustomer
            {
             get { return _GlobalSearchMatchTypeCustomer;}
             set { _GlobalSearchMatchTypeCustomer = value;}
            }



        private int _GlobalSearchMatchTypeCompany;
        public int GlobalSearchMatchTypeCompany
            {
             get { return _GlobalSearchMatchTypeCompany;}
             set { _GlobalSearchMatchTypeCompany = value;}
            }



        private int _GlobalSearchMatchTypeComputerID;
        public int GlobalSearchMatchTypeComputerID
            {
             get { return _GlobalSearchMatchTypeComputerID;}
             set { _GlobalSearchMatchTypeComputerID = value;}
            }



        private int _GlobalSearchMatchTypeIPAddress;
        public int GlobalSearchMatchTypeIPAddress
            {
             get { return _GlobalSearchMatchTypeIPAddress;}
             set { _GlobalSearchMatchTypeIPAddress = value;}
            }



        private int _GlobalSearchMatchTypeComment;
        public int GlobalSearchMatchTypeComment
            {
             get { return _GlobalSearchMatchTypeComment;}
             set { _GlobalSearchMatchTypeComment = value;}
            }



        private int _GlobalSearchMatchTypeFullName;
        public int GlobalSearchMatchTypeFullName
            {
             get { return _GlobalSearchMatchTypeFullName;}
             set { _GlobalSearchMatchTypeFullName = value;}
            }



        private int _GlobalSearchMatchTypeActivationKey;
        public int GlobalSearchMatchTypeActivationKey
            {
             get { return _GlobalSearchMatchTypeActivationKey;}
             set { _GlobalSearchMatchTypeActivationKey = value;}
            }



        private int _GlobalSearchMatchTypeComputerName;
        public int GlobalSearchMatchTypeComputerName
            {
             get { return _GlobalSearchMatchTypeComputerName;}
             set { _GlobalSearchMatchTypeComputerName = value;}
            }



        private int _GlobalSearchMatchTypeInstallID;
        public int GlobalSearchMatchTypeInstallID
            {
             get { return _GlobalSearchMatchTypeInstallID;}
             set { _GlobalSearchMatchTypeInstallID = value;}
            }



        private int _GlobalSearchMatchTypeUserData;
        public int GlobalSearchMatchTypeUserData
            {
             get { return _GlobalSearchMatchTypeUserData;}
             set { _GlobalSearchMatchTypeUserData = value;}
            }



        /// <summary>
        /// StatusIconScheduledTasks_MaxErrors and StatusIconScheduledTasks_LastDays are a pair of
        /// ints, both 0 initially, with no range checks.
        /// </summary>
        private int _StatusIconScheduledTasks_MaxErrors;
        public int StatusIconScheduledTasks_MaxErrors
            {
             get { return _StatusIconScheduledTasks_MaxErrors;}
             set { _StatusIconScheduledTasks_MaxErrors = value;}
            }



        private int _StatusIconScheduledTasks_LastDays;
        public int StatusIconScheduledTasks_LastDays
            {
             get { return _StatusIconScheduledTasks_LastDays;}
             set { _StatusIconScheduledTasks_LastDays = value;}
            }



        /// <summary>
        /// The StatusIconWindowsEventLog pair behaves the same way, using fields separate from the
        /// scheduled-task pair.
        /// </summary>
        private int _StatusIconWindowsEventLog_MaxErrors;
        public int StatusIconWindowsEventLog_MaxErrors
            {
             get { return _StatusIconWindowsEventLog_MaxErrors;}
             set { _StatusIconWindowsEventLog_MaxErrors = value;}
            }



        private int _StatusIconWindowsEventLog_LastDays;
        public int StatusIconWindowsEventLog_LastDays
            {
             get { return _StatusIconWindowsEventLog_LastDays;}
             set { _StatusIconWindowsEventLog_LastDays = value;}
            }



        /// <summary>
        /// This list holds strings, not numbers, so "1000" and " 1000" are different entries. It is
        /// null until assigned, and the getter returns the stored list itself, so edits through the
        /// returned reference change the setting.
        /// </summary>
        private List<String> _StatusIconWindowsEventLog_SkipEventIDs;
        public List<String> StatusIconWindowsEventLog_SkipEventIDs
            {
             get { return _StatusIconWindowsEventLog_SkipEventIDs;}
             set { _StatusIconWindowsEventLog_SkipEventIDs = value;}
            }



        /// <summary>
        /// LastEventViewerLayout, LastAuditTrailLayout, LastActivationAttemptsLayout and
        /// LastIllegalComputersLayout are opaque strings stored verbatim.
        /// </summary>
        private String _LastEventViewerLayout;
        public String LastEventViewerLayout
            {
             get { return _LastEventViewerLayout;}
             set { _LastEventViewerLayout = value;}
            }



        private String _LastAuditTrailLayout;
        public String LastAuditTrailLayout
            {
             get { return _LastAuditTrailLayout;}
             set { _LastAuditTrailLayout = value;}
            }



        private String _LastActivationAttemptsLayout;
        public String LastActivationAttemptsLayout
            {
             get { return _LastActivationAttemptsLayout;}
             set { _LastActivationAttemptsLayout = value;}
            }



        private String _LastIllegalComputersLayout;
        public String LastIllegalComputersLayout
            {
             get { return _LastIllegalComputersLayout;}
             set { _LastIllegalComputersLayout = value;}
            }



        /// <summary>
        /// AdvancedFilterFormEnforceProduct, AdvancedFilterFormEnforceMajorVersion and
        /// AdvancedFilterFormEnforceMinorVersion are independent. The minor-version flag can be
        /// true while the major-version flag is false.
        /// </summary>
        private bool _AdvancedFilterFormEnforceProduct;
        public bool AdvancedFilterFormEnforceProduct
            {
             get { return _AdvancedFilterFormEnforceProduct;}
             set { _AdvancedFilterFormEnforceProduct = value;}
            }



        private bool _AdvancedFilterFormEnforceMajorVersion;
        public bool AdvancedFilterFormEnforceMajorVersion
            {
             get { return _AdvancedFilterFormEnforceMajorVersion;}
             set { _AdvancedFilterFormEnforceMajorVersion = value;}
            }



        private bool _AdvancedFilterFormEnforceMinorVersion;
        public bool AdvancedFilterFormEnforceMinorVersion
            {
             get { return _AdvancedFilterFormEnforceMinorVersion;}
             set { _AdvancedFilterFormEnforceMinorVersion = value;}
            }



        /// <summary>
        /// AdvancedFilterFormFeatureMatchOptions, AdvancedFilterFormMergeResultOptions and
        /// AdvancedFilterFormProductPropertyMatchOptions are raw ints defaulting to 0.
        /// </summary>
        private int _AdvancedFilterFormFeatureMatchOptions;
        public int AdvancedFilterFormFeatureMatchOptions
            {
             get { return _AdvancedFilterFormFeatureMatchOptions;}
             set { _AdvancedFilterFormFeatureMatchOptions = value;}
            }



        /// <summary>
        /// AdvancedFilterFormProduct is a free-form string with no link to
        /// IssueLicenseDefaultProduct or GenerateKeyProduct.
        /// </summary>
        private String _AdvancedFilterFormProduct;
        public String AdvancedFilterFormProduct
            {
             get { return _AdvancedFilterFormProduct;}
             set { _AdvancedFilterFormProduct = value;}
            }



        private int _AdvancedFilterFormMergeResultOptions;
        public int AdvancedFilterFormMergeResultOptions
            {
             get { return _AdvancedFilterFormMergeResultOptions;}
             set { _AdvancedFilterFormMergeResultOptions = value;}
            }



        /// <summary>
        /// AdvancedFilterFormSelectedFeatures and AdvancedFilterFormSelectedProductProperties are
        /// single strings, not lists. Any separators inside them are left as typed.
        /// </summary>
        private String _AdvancedFilterFormSelectedFeatures;
        public String AdvancedFilterFormSelectedFeatures
            {
             get { return _AdvancedFilterFormSelectedFeatures;}
             set { _AdvancedFilterFormSelectedFeatures = value;}
            }



        private String _AdvancedFilterFormSelectedProductProperties;
        public String AdvancedFilterFormSelectedProductProperties
            {
             get { return _AdvancedFilterFormSelectedProductProperties;}
             set { _AdvancedFilterFormSelectedProductProperties = value;}
            }



        /// <summary>
        /// AdvancedFilterFormUseCurrentActiveSearch defaults to false.
        /// </summary>
        private bool _AdvancedFilterFormUseCurrentActiveSearch;
        public bool AdvancedFilterFormUseCurrentActiveSearch
            {
             get { return _AdvancedFilterFormUseCurrentActiveSearch;}
             set { _AdvancedFilterFormUseCurrentActiveSearch = value;}
            }



        private int _AdvancedFilterFormProductPropertyMatchOptions;
        public int AdvancedFilterFormProductPropertyMatchOptions
            {
             get { return _AdvancedFilterFormProductPropertyMatchOptions;}
             set { _AdvancedFilterFormProductPropertyMatchOptions = value;}
            }



        /// <summary>
        /// DisplayProductPropertiesInColumns is a plain flag, false by default.
        /// </summary>
        private bool _DisplayProductPropertiesInColumns;
        public bool DisplayProductPropertiesInColumns
            {
             get { return _DisplayProductPropertiesInColumns;}
             set { _DisplayProductPropertiesInColumns = value;}
            }



        /// <summary>
        /// EnableClientLanguageDetection is the last property, a bool starting false with no
        /// coupling to any other value.
        /// </summary>
        private bool _EnableClientLanguageDetection;
        public bool EnableClientLanguageDetection
            {
             get { return _EnableClientLanguageDetection;}
             set { _EnableClientLanguageDetection = value;}
            }

     }
}
