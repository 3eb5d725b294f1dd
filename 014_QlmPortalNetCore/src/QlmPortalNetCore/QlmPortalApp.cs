/*
 * Holds the portal's application-wide settings and service managers, and checks that the portal
 * itself is licensed. Each constructor runs LoadSettings. LoadSettings reads Settings.Default,
 * builds the shared QlmContext and the query and server-property managers, then pulls
 * database-backed values through RefreshServerSettings; the static refreshServerProperties flag
 * makes only the first load in the process force that pull. Logging goes through LogEvent to a
 * lazily created QlmUserGroupMgr, so mQlmContext must exist before the first log call.
 * CheckLicense drives licensing through CheckPortalLicense, PreparePortalCustomerAccess and
 * ValidateCustomerLicense, caching the outcome in the LicenseValidated and PortalLicenseValid
 * flags, while affiliate user groups and time zones are resolved and cached on the instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;
using QlmLicenseLib;
using QlmPortalNetCore.Services;
using QlmServerHelper;
using QlmServerUtils;
using QlmWebService.Properties;
using QLM.Internal;
using IsUtils;
namespace QlmPortalNetCore
{
    public partial class QlmPortalApp
    {
        private const string Source = "QlmPortalApp";
        /// <summary>
        /// UserProfile.UserType value that marks a customer login. FindAffiliateUserGroup,
        /// GetSharedUserGroup, CheckLicense and PreparePortalCustomerAccess compare against it. A
        /// null UserProfile never matches, because the null-conditional comparison yields false.
        /// </summary>
        private const int CustomerUserType = 2;

        internal bool isAzureService;
        internal bool defaultMaintenancePlan;
        internal bool enforceMaintenancePlan;
        internal bool defaultGenericLicense;
        internal bool enforceGenericLicense;
        internal int defaultExpiryDuration;
        internal bool enforceExpiryDuration;
        internal int maxConcurrentUsers;
        /// <summary>
        /// Keys are the trimmed names from the customerRequiredFields setting, and every value is
        /// true, so only key presence matters. When the setting is empty, LoadSettings skips
        /// parsing and the field keeps what it held, which is null on a new instance.
        /// </summary>
        internal Dictionary<string, bool> customerRequiredFields;
        internal bool pendingFlag;
        /// <summary>
        /// Set once CheckLicense has finished a check, or once a customer has passed
        /// PreparePortalCustomerAccess. While it is true, CheckPortalLicense and
        /// ValidateCustomerLicense return true at once without contacting the license service.
        /// </summary>
        private bool mLicenseValidated;
        /// <summary>
        /// Result of the portal key check. CheckLicense clears it before rechecking and sets it
        /// only when CheckPortalLicense succeeds; IsLicenseValid exposes it read-only.
        /// </summary>
        private bool mPortalLicenseValid;
        internal bool updateExistingCustomer;
        internal bool enableGenericLicenses;
        private IsQuery mCurrentQuery;
        /// <summary>
        /// When set, this value is the system identity passed to license validation in
        /// CheckPortalLicense and ValidateCustomerLicense, ahead of the web service URL or the
        /// machine name.
        /// </summary>
        private string computerID;
        internal QlmUserGroupMgr userGroupMgr;
        private QlmOrganizationMgr mOrgMgr;
        private QlmLicense mLicense;
        internal IsQueriesMgr queriesMgr;
        internal bool serverFlagEnabled;
        internal CalneLio.OrderStatusDs orderStatusDataSet;
        internal TimeZoneInfo serverTimeZone;
        public static CalneLio.ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = null;
        /// <summary>
        /// Static and initially true, so the first LoadSettings in the process forces
        /// InitServerProperties and a full RefreshServerSettings, then clears it. After that, a
        /// non-forced refresh in any instance reloads only if something sets this flag back to
        /// true.
        /// </summary>
        public static bool refreshServerProperties = true;
        private bool mEnableCustomerLogin;
        private bool mAllowLicenseModelSwitching;
        /// <summary>
        /// Built in LoadSettings before the first RefreshServerSettings, which reads every
        /// server-backed setting through it.
        /// </summary>
        public QlmServerPropertyMgr spMgr;
        private QlmAuditTrailMgr mAuditTrailMgr;
        private QlmContext mQlmContext;
        /// <summary>
        /// Static, so the configuration handed to any constructor stays in effect for
        /// GetConnectionString in every instance. This includes instances built later with the
        /// parameterless constructor.
        /// </summary>
        private static IConfiguration _configuration;
        /// <summary>
        /// Affiliate group cached by GetCachedUserGroup. It is not keyed by affiliate ID; only
        /// ResetAffiliateGroup clears it.
        /// </summary>
        private QlmUserGroup mUserGroup;

        /// <summary>
        /// Default URL for every QlmLicense and LicenseAdminClient built here. Lowercased, it is
        /// also the system identity when running on Azure without a computerID.
        /// </summary>
        internal string webServiceUrl = string.Empty;
        internal string defaultQlmVersion = string.Empty;
        internal string placeholderText = string.Empty;
        /// <summary>
        /// The communication key also becomes dataEncryptionKey when the data key setting is empty.
        /// </summary>
        internal string communicationEncryptionKey = string.Empty;
        internal string adminEncryptionKey = string.Empty;
        internal string dataEncryptionKey = string.Empty;
        internal string connectionString = string.Empty;
        internal int reportFormat = 3;
        internal string sqlSyntax = "sql";
        private bool mUseLDAP = true;
        internal bool skipEmailsWithoutAffiliate = true;
        internal bool setClientCulture = true;
        internal bool setClientTimezone = true;
        internal string defaultQuery = "last week's orders";
        internal bool useProfileQuery = true;
        private string mErrorMessage = string.Empty;
        internal string checkLicenseMessage = string.Empty;
        internal WebServiceCredentials webServiceCredentials = new WebServiceCredentials();
        internal NameValueCollection serverParameters = new NameValueCollection();
        internal string gridCookieVersion = "1";
        internal string reservedText = string.Empty;
        internal string reservedNote = string.Empty;
        internal string reservedLabel = string.Empty;
        internal string reservedCaption = string.Empty;
        internal string reservedTag = string.Empty;
        internal string reservedHint = string.Empty;
        internal string reservedSuffix = string.Empty;
        /// <summary>
        /// Pattern for dates written into SQL text. A forced refresh replaces it with a server
        /// property, using Settings.Default.sqlDateFormat as the fallback, and passes the same
        /// value to queriesMgr.
        /// </summary>
        private string mSqlDateFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Standard .NET format specifiers: "d" is the culture's short date and "G" its short date
        /// plus long time. A forced refresh overwrites mDateFormat and mDateTimeFormat from server
        /// properties; mShortDateFormat is left as initialised.
        /// </summary>
        private string mDateFormat = "d";
        private string mShortDateFormat = "d";
        private string mDateTimeFormat = "G";
        /// <summary>
        /// Both page sizes start at 5. A forced refresh reloads them from server properties, again
        /// with 5 as the fallback.
        /// </summary>
        internal int gridPageSize = 5;
        internal int exportPageSize = 5;
        /// <summary>
        /// -1 means no organization. PreparePortalCustomerAccess overwrites it for each matching
        /// customer that has an organization, so the last such customer wins.
        /// </summary>
        private int mOrgID = -1;
        internal string defaultLicenseFile = string.Empty;
        internal string defaultProductPropertiesFile = string.Empty;
        private bool mAllowExpiryDateOnPermanentLicense = true;

        /// <summary>
        /// Falls back to the server's local zone while serverTimeZone is null, which holds until a
        /// forced refresh runs with setClientTimezone on; setting null restores that fallback.
        /// Because the property is named like its type, TimeZoneInfo.Local and
        /// FindSystemTimeZoneById inside this class still bind to the static members of
        /// System.TimeZoneInfo.
        /// </summary>
        public TimeZoneInfo TimeZoneInfo
        {
            get
            {
                TimeZoneInfo timeZoneInfo = serverTimeZone ?? TimeZoneInfo.Local;
                return timeZoneInfo;
            }
            set
            {
                serverTimeZone = value;
            }
        }

        public string DateFormat
        {
            get
            {
                return mDateFormat;
            }
            set
            {
                mDateFormat = value;
            }
        }

        public string DateTimeFormat
        {
            get
            {
                return mDateTimeFormat;
            }
            set
            {
                mDateTimeFormat = value;
            }
        }

        internal string SqlDateFormat
        {
            get
            {
                return mSqlDateFormat;
            }
        }

        /// <summary>
        /// The field starts true, but a forced refresh replaces it with a server property whose
        /// fallback is false. The initializer therefore only holds until the first refresh gets
        /// that far.
        /// </summary>
        public bool AllowExpiryDateOnPermanentLicense
        {
            get
            {
                return mAllowExpiryDateOnPermanentLicense;
            }
        }

        public bool AllowLicenseModelSwitching
        {
            get
            {
                return mAllowLicenseModelSwitching;
            }
        }

        /// <summary>
        /// Without configuration, GetConnectionString uses the static _configuration stored by an
        /// earlier instance, if any, and otherwise falls back to
        /// Settings.Default.ConnectionStrings.
        /// </summary>
        public QlmPortalApp()
        {
            LoadSettings(null);
        }
        /// <summary>
        /// _configuration must be stored before LoadSettings, which builds the QlmContext from
        /// GetConnectionString. Both constructors pass a null session, so server property reads
        /// during construction receive a null HttpContext.
        /// </summary>
        public QlmPortalApp(IConfiguration configuration)
        {
            _configuration = configuration;
            LoadSettings(null);
        }
        /// <summary>
        /// Built lazily with the web service URL and both encryption keys. LoadSettings already
        /// assigns a fresh mLicense on each call, so this branch runs only when mLicense is still
        /// null after that.
        /// </summary>
        public QlmLicense License
        {
            get
            {
                if (mLicense == null)
                {
                    mLicense = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                    mLicense.DefaultWebServiceUrl = webServiceUrl;
                    mLicense.CommunicationEncryptionKey = this.communicationEncryptionKey;
                    mLicense.AdminEncryptionKey = this.adminEncryptionKey;
                }
                return mLicense;
            }
        }

        /// <summary>
        /// Keeps one QlmContext per app instance and re-points its HttpContext on every call, so
        /// the context holds the most recent caller's request. The same object backs the query,
        /// server property, user group, organization and audit trail managers.
        /// </summary>
        public QlmServerHelper.QlmContext GetQlmContext(HttpContext httpContext)
        {
            if (this.mQlmContext == null)
            {
                this.mQlmContext = new QlmServerHelper.QlmContext(GetConnectionString(), httpContext);
            }
            else
                this.mQlmContext.HttpContext = httpContext;
            return this.mQlmContext;
        }

        /// <summary>
        /// Builds the query manager on demand over the shared context, creating a context without
        /// an HttpContext if none exists. After construction both fields are set by LoadSettings,
        /// so this returns that instance unless the field has been cleared.
        /// </summary>
        public IsQueriesMgr GetQueriesMgr()
        {
            if (null == queriesMgr)
            {
                if (null == mQlmContext)
                {
                    mQlmContext = new QlmContext(GetConnectionString());
                }
                queriesMgr = new IsQueriesMgr(mQlmContext);
            }
            return queriesMgr;
        }

        /// <summary>
        /// Order matters here: the keys and connection string come first because the QlmContext and
        /// the query and server property managers are built from them. mQlmContext must also exist
        /// before the first LogEvent, which needs it for the user group manager. The session is
        /// used only by RefreshServerSettings for its server property reads.
        /// </summary>
        internal void LoadSettings(QlmPortalSession session)
        {
            this.communicationEncryptionKey = Settings.Default.communicationEncryptionKey;
            this.adminEncryptionKey = Settings.Default.adminEncryptionKey;
            dataEncryptionKey = Settings.Default.dataEncryptionKey;
            if (string.IsNullOrEmpty(dataEncryptionKey))
            {
                dataEncryptionKey = this.communicationEncryptionKey;
            }
            defaultQlmVersion = Settings.Default.defaultQlmVersion;
            webServiceUrl = Settings.Default.webServiceUrl;
            computerID = Settings.Default.computerID;
            sqlSyntax = Settings.Default.sqlSyntax;
            mQlmContext = new QlmContext(GetConnectionString());
            connectionString = GetConnectionString();
            queriesMgr = new IsQueriesMgr(mQlmContext);
            spMgr = new QlmServerPropertyMgr(mQlmContext, this.communicationEncryptionKey);
            // The resource-string fallback for sqlSyntax is resolved before the refresh below, so
            // InitializeSqlSettings receives the final value.
            if (string.IsNullOrEmpty(sqlSyntax))
            {
                sqlSyntax = ResourceStrings.GetString(33107);
            }

            // On the first load in the process, server properties are initialised and a forced
            // refresh runs (which itself calls InitServerProperties again), then the shared flag
            // is cleared. Otherwise the call is not forced and the flag is clear, so
            // RefreshServerSettings only logs that it skipped; such an instance keeps its field
            // initializer values for server-backed settings.
            if (refreshServerProperties)
            {
                string initError;
                spMgr.InitServerProperties(true, out initError);
                RefreshServerSettings(true, session);
                refreshServerProperties = false;
            }
            else
            {
                RefreshServerSettings(false, session);
            }

            string requiredFields = string.Empty;
            isAzureService = Settings.Default.azureService;
            defaultMaintenancePlan = Settings.Default.defaultMaintenancePlanValue;
            enforceMaintenancePlan = Settings.Default.enforceMaintenancePlan;
            defaultGenericLicense = Settings.Default.defaultGenericLicenseValue;
            enforceGenericLicense = Settings.Default.enforceGenericLicense;
            defaultExpiryDuration = Settings.Default.defaultExpiryDuration;
            enforceExpiryDuration = Settings.Default.enforceExpiryDuration;
            // Settings values are read after the refresh, so where both set the same thing,
            // Settings wins. For example, the server's logging level is replaced on mQlmContext
            // and on the static QlmUserGroupMgr.loggingLevel by Settings.Default.loggingLevel,
            // while spMgr.LoggingLevel keeps the server value.
            mQlmContext.LoggingLevel = QlmUserGroupMgr.loggingLevel = Settings.Default.loggingLevel;
            updateExistingCustomer = Settings.Default.updateExistingCustomer;
            skipEmailsWithoutAffiliate = Settings.Default.skipEmailsWithNoAffiliate;
            enableGenericLicenses = Settings.Default.enableGenericLicenses;
            setClientCulture = Settings.Default.setClientCulture;
            setClientTimezone = Settings.Default.setClientTimezone;
            gridCookieVersion = Settings.Default.gridCookieVersion;
            defaultQuery = Settings.Default.defaultQuery;
            useProfileQuery = Settings.Default.useProfileQuery;
            requiredFields = Settings.Default.customerRequiredFields;

            // The setting is split on a single separator character with empty entries kept, and
            // each entry is trimmed and added as a key. An entry that repeats an earlier one after
            // trimming makes Add throw, for example the second empty entry from two separators in
            // a row at the end. The inner catch logs this and continues, so one bad entry does not
            // drop the rest.
            if (!string.IsNullOrEmpty(requiredFields))
            {
                try
                {
                    // Cleared first, so that if splitting throws, the outer catch leaves the field
                    // null rather than holding the previous load's keys.
                    if (customerRequiredFields != null)
                    {
                        customerRequiredFields = null;
                    }
                    string[] fields = requiredFields.Split((char)BlobArrayReader.GetInt32(47), StringSplitOptions.None);
                    if (fields != null)
                    {
                        customerRequiredFields = new Dictionary<string, bool>();
                        for (int index = 0; index < fields.Length; index++)
                        {
                            try
                            {
                                string field = fields[index].Trim();
                                customerRequiredFields.Add(field, true);
                            }
                            catch (Exception ex)
                            {
                                LogEvent(
                                    ResourceStrings.GetString(33686),
                                    BlobArrayReader.GetInt32(48),
                                    QlmApp.EventType.Error,
                                    ResourceStrings.GetString(33768),
                                    ResourceStrings.GetString(47365),
                                    ex.Message);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogEvent(
                        ResourceStrings.GetString(33686),
                        BlobArrayReader.GetInt32(30),
                        QlmApp.EventType.Error,
                        ResourceStrings.GetString(33768),
                        ResourceStrings.GetString(47365),
                        ex.Message);
                }
            }

            // A new QlmLicense replaces any earlier one on every load. enableCustomerLogin is read
            // inside the same try, so if creating or configuring the license throws,
            // mEnableCustomerLogin keeps its previous value (false on a new instance) and
            // CheckLicense then refuses customer logins.
            try
            {
                mLicense = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                mLicense.CommunicationEncryptionKey = this.communicationEncryptionKey;
                mLicense.AdminEncryptionKey = this.adminEncryptionKey;
                mLicense.DefaultWebServiceUrl = webServiceUrl;
                mEnableCustomerLogin = Settings.Default.enableCustomerLogin;
            }
            catch (Exception ex)
            {
                LogEvent(
                    ResourceStrings.GetString(33686),
                    BlobArrayReader.GetInt32(44),
                    QlmApp.EventType.Error,
                    ResourceStrings.GetString(33768),
                    "",
                    ex.Message);
            }

            // When the settings are empty, both the license file name and the product properties
            // file name fall back to resource strings.
            string fileSetting = Settings.Default.defaultLicenseFile;
            if (!string.IsNullOrEmpty(fileSetting))
            {
                defaultLicenseFile = fileSetting;
            }
            else
            {
                defaultLicenseFile = ResourceStrings.GetString(48471);
            }
            fileSetting = Settings.Default.defaultProductPropertiesFile;
            if (!string.IsNullOrEmpty(fileSetting))
            {
                defaultProductPropertiesFile = fileSetting;
            }
            else
            {
                defaultProductPropertiesFile = ResourceStrings.GetString(48829);
            }
            // reportFormat is logged as the field currently holds it; its initializer is 3 and
            // LoadSettings does not change it.
            LogEvent(
                ResourceStrings.GetString(33686),
                BlobArrayReader.GetInt32(49),
                QlmApp.EventType.Information,
                ResourceStrings.GetString(33768),
                "",
                string.Format(ResourceStrings.GetString(48893), webServiceUrl, sqlSyntax, reportFormat));
        }

        /// <summary>
        /// Reloads server-backed settings only when forced or when the shared flag is set;
        /// otherwise it just writes a verbose log entry. The body is one try, so an exception from
        /// any read is logged and ends the sequence: fields read before it keep their new values
        /// and later ones keep their old ones. A null session passes a null context to each
        /// property read.
        /// </summary>
        internal void RefreshServerSettings(bool forceRefresh, QlmPortalSession session)
        {
            try
            {
                LogEvent(
                    ResourceStrings.GetString(43602),
                    BlobArrayReader.GetInt32(50),
                    QlmApp.EventType.Verbose,
                    ResourceStrings.GetString(43838),
                    "",
                    string.Format(ResourceStrings.GetString(43797), forceRefresh, refreshServerProperties));
                if (refreshServerProperties || forceRefresh)
                {
                    string initError;
                    // The flag is cleared before the reads, so a failure further down does not
                    // trigger another reload on the next non-forced call.
                    spMgr.InitServerProperties(true, out initError);
                    refreshServerProperties = false;

                    // One read feeds three places: the context, the property manager and the
                    // static QlmUserGroupMgr.loggingLevel. The current static level is passed as
                    // the fallback value.
                    mQlmContext.LoggingLevel = spMgr.LoggingLevel = QlmUserGroupMgr.loggingLevel = spMgr.GetServerPropertyNow(
                        session?.Context, ResourceStrings.GetString(44206), ResourceStrings.GetString(44209), QlmUserGroupMgr.loggingLevel);
                    serverFlagEnabled = spMgr.GetServerPropertyNow(
                        session?.Context, ResourceStrings.GetString(44206), ResourceStrings.GetString(44164), false);
                    string sqlDateFormat;
                    // The SQL date pattern falls back to Settings.Default.sqlDateFormat and is
                    // handed to queriesMgr together with sqlSyntax, so callers must resolve
                    // sqlSyntax before calling this.
                    mSqlDateFormat = sqlDateFormat = spMgr.GetServerPropertyNow(
                        session?.Context, ResourceStrings.GetString(44262), ResourceStrings.GetString(44271), Settings.Default.sqlDateFormat);
                    queriesMgr.InitializeSqlSettings(sqlSyntax, sqlDateFormat);
                    // GetQlmUserGroupMgr returns the existing manager when one is set and swallows
                    // its own construction errors. GetOrgMgr(true) always reloads organizations
                    // from the database and rethrows, which would end this refresh in the catch
                    // below.
                    connectionString = GetConnectionString();
                    this.userGroupMgr = GetQlmUserGroupMgr();
                    mOrgMgr = GetOrgMgr(true);
                    // The product manager's SQL date format is set only while it holds no
                    // products; mSqlDateFormat is assigned the same value it already got above.
                    if (QlmApp.productMgr.Products.Count == 0)
                    {
                        mSqlDateFormat = QlmApp.productMgr.SqlDateValueFormat = sqlDateFormat;
                    }

                    mAllowExpiryDateOnPermanentLicense = spMgr.GetServerPropertyNow(
                        session?.Context, ResourceStrings.GetString(44285), ResourceStrings.GetString(44750), false);
                    mAllowLicenseModelSwitching = spMgr.GetServerPropertyNow(
                        session?.Context, ResourceStrings.GetString(44285), ResourceStrings.GetString(44592), false);
                    gridPageSize = spMgr.GetServerPropertyNow(
                        session?.Context, ResourceStrings.GetString(44285), ResourceStrings.GetString(41052), 5);
                    exportPageSize = spMgr.GetServerPropertyNow(
                        session?.Context, ResourceStrings.GetString(44285), ResourceStrings.GetString(41402), 5);
                    mUseLDAP = spMgr.GetServerPropertyNow(
                        session?.Context, ResourceStrings.GetString(44206), ResourceStrings.GetString(41450), false);
                    // Every forced refresh assigns a new event log object to the shared
                    // IsApp.m_evtLog.
                    IsApp.m_evtLog = new IsEventLog(IsApp.LOG_FILE, IsApp.EVENT_LOG_SOURCE, 1);

                    // serverTimeZone is set only while setClientTimezone is on. A known ID
                    // resolves through FindSystemTimeZoneById; an unknown or invalid ID throws
                    // there, is logged as a warning and falls back to the local zone; an empty ID
                    // also means local. With the setting off, serverTimeZone keeps what it held,
                    // and the TimeZoneInfo property substitutes the local zone for null.
                    if (setClientTimezone)
                    {
                        string timeZoneId = spMgr.GetServerPropertyNow(
                            session?.Context, ResourceStrings.GetString(44206), ResourceStrings.GetString(41460), "");
                        if (!string.IsNullOrEmpty(timeZoneId))
                        {
                            try
                            {
                                serverTimeZone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
                                LogEvent(
                                    ResourceStrings.GetString(43602),
                                    BlobArrayReader.GetInt32(51),
                                    QlmApp.EventType.Information,
                                    ResourceStrings.GetString(43838),
                                    "",
                                    string.Concat(ResourceStrings.GetString(41429), timeZoneId));
                            }
                            catch (Exception ex)
                            {
                                LogEvent(
                                    ResourceStrings.GetString(43602),
                                    BlobArrayReader.GetInt32(52),
                                    QlmApp.EventType.Warning,
                                    ResourceStrings.GetString(43838),
                                    "",
                                    $"{ResourceStrings.GetString(41220)}{timeZoneId}{ResourceStrings.GetString(42239)}{ex.Message}{ResourceStrings.GetString(56202)}");
                                serverTimeZone = TimeZoneInfo.Local;
                            }
                        }
                        else
                        {
                            serverTimeZone = TimeZoneInfo.Local;
                            LogEvent(
                                ResourceStrings.GetString(43602),
                                BlobArrayReader.GetInt32(54),
                                QlmApp.EventType.Information,
                                ResourceStrings.GetString(43838),
                                "",
                                ResourceStrings.GetString(56312));
                        }
                    }

                    // Both display patterns fall back to resource string defaults, and they
                    // replace the "d" and "G" initializers.
                    mDateFormat = spMgr.GetServerPropertyNow(
                        session?.Context, ResourceStrings.GetString(44206), ResourceStrings.GetString(56089), ResourceStrings.GetString(56484));
                    mDateTimeFormat = spMgr.GetServerPropertyNow(
                        session?.Context, ResourceStrings.GetString(44206), ResourceStrings.GetString(57056), ResourceStrings.GetString(57030));

                    // serverTimeZone can still be null here when setClientTimezone is off, hence
                    // the fallback text for the display name.
                    LogEvent(
                        ResourceStrings.GetString(43602),
                        BlobArrayReader.GetInt32(55),
                        QlmApp.EventType.Information,
                        ResourceStrings.GetString(43838),
                        "",
                        string.Format(
                            ResourceStrings.GetString(55208),
                            mDateFormat,
                            mDateTimeFormat,
                            serverTimeZone?.DisplayName ?? ResourceStrings.GetString(55050)));
                }
                else
                {
                    LogEvent(
                        ResourceStrings.GetString(43602),
                        BlobArrayReader.GetInt32(56),
                        QlmApp.EventType.Verbose,
                        ResourceStrings.GetString(43838),
                        "",
                        ResourceStrings.GetString(51374));
                }
            }
            catch (Exception ex)
            {
                LogEvent(
                    ResourceStrings.GetString(43602),
                    BlobArrayReader.GetInt32(57),
                    QlmApp.EventType.Error,
                    ResourceStrings.GetString(43838),
                    "",
                    ex.Message);
            }
        }

        /// <summary>
        /// Prefers the QlmLicenseConnection entry of the stored configuration. A missing entry
        /// becomes empty through ?? and, like an empty one, falls back to
        /// Settings.Default.ConnectionStrings. It is static, so it can run before any instance
        /// exists, but it then sees configuration only if an earlier constructor stored it.
        /// </summary>
        public static string GetConnectionString()
        {
            string sConnectionsString = string.Empty;
            if (_configuration != null)
            {
                sConnectionsString = _configuration.GetConnectionString("QlmLicenseConnection") ?? string.Empty;
            }
            if (sConnectionsString.Length == 0)
            {
                sConnectionsString = Settings.Default.ConnectionStrings;
            }
            return sConnectionsString;
        }

        /// <summary>
        /// Removes every "metadata=...;" segment, each ending at the first semicolon after it
        /// because .+? is lazy. For example, "metadata=a|b;data source=x;" becomes "data
        /// source=x;". The match is case-sensitive, so "Metadata=" stays, and null or empty input
        /// is returned unchanged.
        /// </summary>
        public static string GetSqlConnectionString()
        {
            string sqlConnection = GetConnectionString();
            if (!string.IsNullOrEmpty(sqlConnection))
            {
                sqlConnection = Regex.Replace(sqlConnection, "metadata=.+?;", string.Empty);
            }
            return sqlConnection;
        }

        /// <summary>
        /// Creates and loads the manager on first use. If the constructor throws, the error is
        /// discarded, null is returned and the next call tries again. If LoadFromDb throws, the
        /// manager is already assigned and is kept without a completed load. Every LogEvent
        /// overload goes through this method.
        /// </summary>
        public QlmUserGroupMgr GetQlmUserGroupMgr()
        {
            if (userGroupMgr == null)
            {
                try
                {
                    userGroupMgr = new QlmUserGroupMgr(this.mQlmContext);
                    userGroupMgr.LoadFromDb();
                }
                catch (Exception)
                {
                }
            }
            return userGroupMgr;
        }
        /// <summary>
        /// forceReload reloads the existing manager in place rather than building a new one, so
        /// references handed out earlier see the reloaded organizations. Exceptions reach the
        /// caller unchanged.
        /// </summary>
        public QlmOrganizationMgr GetOrgMgr(bool forceReload)
        {
            try
            {
                if (null == mOrgMgr || forceReload)
                {
                    if (null == mOrgMgr)
                    {
                        mOrgMgr = new QlmOrganizationMgr(this.mQlmContext);
                    }
                    mOrgMgr.LoadFromDb();
                }
            }
            catch (Exception)
            {
                throw;
            }
            return mOrgMgr;
        }
        /// <summary>
        /// Base overload: the other two convert their type argument to QlmApp.EventType and log
        /// through the same user group manager. If that manager is null, the call itself fails.
        /// </summary>
        public void LogEvent(
            string source,
            int eventID,
            QlmServerUtils.QlmApp.EventType type,
            string category,
            string user,
            string details)
        {
            GetQlmUserGroupMgr().LogEvent(
                    source,
                    eventID,
                    type,
                    category,
                    user,
                    details);
        }
        /// <summary>
        /// The int is cast to QlmApp.EventType by value. An enum cast never throws in C#, even for
        /// a number such as 3 that names no member, so the catch runs only when the logging call
        /// fails; the same entry is then retried as Error, and a second failure propagates to the
        /// caller.
        /// </summary>
        public void LogEvent(
            string source,
            int eventID,
            int type,
            string category,
            string user,
            string details)
        {
            try
            {
                QlmServerUtils.QlmApp.EventType eventType = (QlmServerUtils.QlmApp.EventType)type;
                GetQlmUserGroupMgr().LogEvent(
                        source,
                        eventID,
                        eventType,
                        category,
                        user,
                        details);
            }
            catch
            {
                GetQlmUserGroupMgr().LogEvent(
                        source,
                        eventID,
                        QlmServerUtils.QlmApp.EventType.Error,
                        category,
                        user,
                        details);
            }
        }
        /// <summary>
        /// Portal EventType values are cast by number, so an alias logs as its base value: Trace
        /// and Debug as 8, Critical as 1. Failure handling is the same as in the int overload.
        /// </summary>
        public void LogEvent(
            string source,
            int eventID,
            QlmPortalApp.EventType type,
            string category,
            string user,
            string details)
        {
            try
            {
                QlmServerUtils.QlmApp.EventType eventType = (QlmServerUtils.QlmApp.EventType)type;
                GetQlmUserGroupMgr().LogEvent(
                        source,
                        eventID,
                        eventType,
                        category,
                        user,
                        details);
            }
            catch
            {
                GetQlmUserGroupMgr().LogEvent(
                        source,
                        eventID,
                        QlmServerUtils.QlmApp.EventType.Error,
                        category,
                        user,
                        details);
            }
        }
        /// <summary>
        /// Drops the cached affiliate group so the next GetCachedUserGroup queries the database
        /// again. It logs the affiliate ID being dropped, or writes a verbose note when nothing was
        /// cached.
        /// </summary>
        internal void ResetAffiliateGroup()
        {
            if (null != mUserGroup)
            {
                LogEvent(
                    ResourceStrings.GetString(53030),
                    BlobArrayReader.GetInt32(58),
                    EventType.Information,
                    ResourceStrings.GetString(50306),
                    string.Empty,
                    string.Format(ResourceStrings.GetString(50326), mUserGroup.AffiliateID));
                mUserGroup = null;
                return;
            }
            LogEvent(
                ResourceStrings.GetString(53030),
                BlobArrayReader.GetInt32(59),
                EventType.Verbose,
                ResourceStrings.GetString(50306),
                string.Empty,
                ResourceStrings.GetString(50391));
        }
        /// <summary>
        /// Returns the cached group without checking currentAffiliateID, so a request for another
        /// affiliate gets the group cached first until ResetAffiliateGroup runs. A null lookup
        /// result is not cached, so a failed lookup repeats on the next call, and the lookup's
        /// error message is discarded here.
        /// </summary>
        internal QlmUserGroup GetCachedUserGroup(string currentAffiliateID
            , QlmPortalSession httpContext)
        {
            QlmUserGroup returnValue = null;
            string errorMessage = string.Empty;
            if (null != mUserGroup)
            {
                returnValue = mUserGroup;
            }
            else
            {
                returnValue = FindAffiliateUserGroup(
                    currentAffiliateID,
                    httpContext,
                    ref errorMessage);
                if (null != returnValue)
                {
                    mUserGroup = returnValue;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// Returns null with errorMessage set in three cases: the user group manager cannot be
        /// obtained, no affiliate matches, or the database read throws (this last case is also
        /// logged). For customer users the group found is restricted in place, so the returned
        /// object carries reduced permissions, including when GetCachedUserGroup caches it.
        /// </summary>
        internal QlmUserGroup FindAffiliateUserGroup(
            string affiliateID,
            QlmPortalSession httpContext,
            ref string errorMessage)
        {
            QlmUserGroup ug = null;

            // userGroupMgr can still be null after this call, because GetQlmUserGroupMgr swallows
            // construction errors. The second check turns that case into a message that includes
            // the connection string.
            if (null == this.userGroupMgr)
            {
                userGroupMgr = GetQlmUserGroupMgr();
            }
            if (null == this.userGroupMgr)
            {
                errorMessage = string.Format(
                    "Unable to communicate with the database {0}, check the web.config configuration file connection strings.",
                    connectionString);
                return null;
            }

            try
            {
                ug = this.userGroupMgr.DbFindAffiliate(affiliateID);

                if (null == ug)
                {
                    errorMessage = string.Format(
                        "Unable to get user group information for the affiliate {0}.",
                        affiliateID);
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(
                    "Unable to read the QLM database to check if the affiliate {0} exists in the users table. Error {1}",
                    affiliateID,
                    ex.Message);
                LogEvent(
                    ResourceStrings.GetString(50918),
                    BlobArrayReader.GetInt32(60),
                    QlmServerUtils.QlmApp.EventType.Error,
                    ResourceStrings.GetString(50931),
                    "",
                    errorMessage);
            }

            // This runs even when the lookup failed; GetSharedUserGroup does nothing for a null
            // group.
            if (null != httpContext)
            {
                if (httpContext.UserProfile?.UserType == CustomerUserType)
                {
                    GetSharedUserGroup(ug, httpContext);
                }
            }
            return ug;
        }
        /// <summary>
        /// Returns nothing and mutates the given group. After repeating the caller's null and user
        /// type checks and logging the affiliate ID, it sets the three Max key limits to 0 and each
        /// Can permission flag it touches, CanSeeAllData included, to false.
        /// </summary>
        private void GetSharedUserGroup(QlmUserGroup userGroup, QlmPortalSession httpContext)
        {
            if (null != httpContext)
            {
                if (httpContext.UserProfile?.UserType == CustomerUserType)
                {
                    if (null != userGroup)
                    {
                        LogEvent(
                            ResourceStrings.GetString(50897),
                            BlobArrayReader.GetInt32(61),
                            QlmApp.EventType.Information,
                            ResourceStrings.GetString(50713),
                            "",
                            string.Format(
                                "The user is authenticated with mutual permissions, retrieve limitations {0}",
                                userGroup.AffiliateID));
                        userGroup.MaxTrialKeys = 0;
                        userGroup.CanSetGenericLicense = false;
                        userGroup.CanCreateKeys = false;
                        userGroup.CanRenewSubscription = false;
                        userGroup.CanSetMaintenancePlan = false;
                        userGroup.MaxTotalKeys = 0;
                        userGroup.CanSetExpiryDuration = false;
                        userGroup.CanSetExpiryDate = false;
                        userGroup.CanDeleteKeys = false;
                        userGroup.CanSetFeatures = false;
                        userGroup.CanSetProductProperties = false;
                        userGroup.CanSetFloatingSeats = false;
                        userGroup.CanSeeAllData = false;
                        userGroup.CanRevokeKeys = false;
                        userGroup.CanEditLicense = false;
                        userGroup.MaxSubscriptionKeys = 0;
                    }
                }
            }
        }
        internal IsQuery CurrentQuery
        {
            get
            {
                return mCurrentQuery;
            }
            set
            {
                mCurrentQuery = value;
            }
        }
        /// <summary>
        /// Backed by mOrgID, which PreparePortalCustomerAccess also overwrites during a customer
        /// login.
        /// </summary>
        public int OrganizationID
        {
            get
            {
                return mOrgID;
            }
            set
            {
                mOrgID = value;
            }
        }

        /// <summary>
        /// Picks a zone for the request in three steps: from the Time1Bias header, then from the
        /// server's own current UTC offset, then the server's local zone. Matching is on
        /// BaseUtcOffset, which ignores daylight saving, and takes the first zone in
        /// GetSystemTimeZones order with that offset. Zones that share an offset therefore all map
        /// to the same one, and any exception is logged and yields the local zone.
        /// </summary>
        private TimeZoneInfo GetClientTimeZoneInfo(QlmPortalSession httpContext)
        {
            DateTimeOffset ofs;
            DateTime now;
            DateTime utcNow;
            TimeSpan span;
            int minutes;
            TimeSpan span2;
            DateTime time;
            TimeZoneInfo returnValue = null;
            try
            {
                if (null == (httpContext != null ? httpContext.Context : null))
                {
                    LogEvent(
                        ResourceStrings.GetString(7452),
                        BlobArrayReader.GetInt32(67),
                        QlmApp.EventType.Warning,
                        ResourceStrings.GetString(7504),
                        "",
                        "No valid HttpContext.");
                    return TimeZoneInfo.Local;
                }

                LogEvent(
                    ResourceStrings.GetString(7452),
                    BlobArrayReader.GetInt32(68),
                    QlmApp.EventType.Verbose,
                    ResourceStrings.GetString(7504),
                    "",
                    "Entering GetClientTimeZoneInfo()...");
                StringValues time1Bias;
                // Time1Bias is minutes with the sign opposite to the UTC offset: 300 gives -05:00
                // and -60 gives +01:00. Several header values convert to one comma-joined string
                // that fails to parse. A missing header, non-integer text or an offset no system
                // zone has falls through to the server-offset step.
                if (httpContext.Context.Request.Headers.TryGetValue("Time1Bias", out time1Bias))
                {
                    int time1BiasInt;
                    if (int.TryParse(time1Bias, out time1BiasInt))
                    {
                        TimeSpan expectedOffset = TimeSpan.FromMinutes(-time1BiasInt);

                        returnValue = TimeZoneInfo.GetSystemTimeZones().Where(
                            tz => tz.BaseUtcOffset == expectedOffset).FirstOrDefault();

                        if (null != returnValue)
                        {
                            LogEvent(
                                ResourceStrings.GetString(7452),
                                BlobArrayReader.GetInt32(69),
                                QlmApp.EventType.Information,
                                ResourceStrings.GetString(7504),
                                "",
                                string.Format(
                                    ResourceStrings.GetString(4422),
                                    returnValue.DisplayName,
                                    returnValue.BaseUtcOffset.TotalHours));
                            return returnValue;
                        }
                    }
                }

                // This step uses the server's clock, not the client's. Now minus UtcNow is rounded
                // to whole minutes because the two reads happen at slightly different instants
                // (for example, 330.00001 minutes becomes 330, that is +05:30), and DateTimeOffset
                // rejects offsets that are not whole minutes.
                now = DateTime.Now;
                utcNow = DateTime.UtcNow;
                span = now - utcNow;
                minutes = (int)Math.Round(span.TotalMinutes);
                span2 = TimeSpan.FromMinutes(minutes);
                // Kind is set to Unspecified because the DateTimeOffset constructor throws when a
                // Local-kind time is paired with an offset other than the local one. Only
                // ofs.Offset is used afterwards.
                time = DateTime.SpecifyKind(now, DateTimeKind.Unspecified);

                ofs = new DateTimeOffset(time, span2);

                returnValue = TimeZoneInfo.GetSystemTimeZones().Where(
                    tz => tz.BaseUtcOffset == ofs.Offset).FirstOrDefault();

                if (null != returnValue)
                {
                    LogEvent(
                        ResourceStrings.GetString(7452),
                        BlobArrayReader.GetInt32(70),
                        QlmApp.EventType.Information,
                        ResourceStrings.GetString(7504),
                        "",
                        string.Format(
                            ResourceStrings.GetString(4800),
                            returnValue.DisplayName,
                            returnValue.BaseUtcOffset.TotalHours));
                    return returnValue;
                }

                LogEvent(
                    ResourceStrings.GetString(7452),
                    BlobArrayReader.GetInt32(71),
                    QlmApp.EventType.Warning,
                    ResourceStrings.GetString(7504),
                    "",
                    ResourceStrings.GetString(4633));
                returnValue = TimeZoneInfo.Local;

            }
            catch (Exception ex)
            {
                LogEvent(
                    ResourceStrings.GetString(7452),
                    BlobArrayReader.GetInt32(72),
                    QlmApp.EventType.Error,
                    ResourceStrings.GetString(7504),
                    "",
                    ex.Message);
                LogEvent(
                    ResourceStrings.GetString(7452),
                    BlobArrayReader.GetInt32(73),
                    QlmApp.EventType.Warning,
                    ResourceStrings.GetString(7504),
                    "",
                    ResourceStrings.GetString(4921));
                returnValue = TimeZoneInfo.Local;
            }
            return returnValue;
        }
        internal bool PortalLicenseValid
        {
            get
            {
                return mPortalLicenseValid;
            }
            set
            {
                mPortalLicenseValid = value;
            }
        }
        internal bool LicenseValidated
        {
            get
            {
                return mLicenseValidated;
            }
            set
            {
                mLicenseValidated = value;
            }
        }

        /// <summary>
        /// Reflects only the portal key check. The user count limit that CheckLicense enforces can
        /// make it return false while this stays true.
        /// </summary>
        public bool IsLicenseValid
        {
            get
            {
                return PortalLicenseValid;
            }
        }

        /// <summary>
        /// Built on first access over the shared mQlmContext, so it sees whichever HttpContext
        /// GetQlmContext last assigned.
        /// </summary>
        public QlmAuditTrailMgr AuditTrailMgr
        {
            get
            {
                if (null == mAuditTrailMgr)
                {
                    mAuditTrailMgr = new QlmAuditTrailMgr(mQlmContext, 3);
                }
                return mAuditTrailMgr;
            }
        }

        /// <summary>
        /// Runs a full check only while the license is not yet validated or not valid. Otherwise it
        /// returns the cached PortalLicenseValid with an empty message and contacts no service. The
        /// message is returned in the tuple and also left in checkLicenseMessage, and exceptions
        /// are logged and returned as false with the exception text.
        /// </summary>
        internal async Task<(bool, string)> CheckLicense(QlmPortalSession httpContext, QlmUserAccountsMgr qlmUserAccountsMgr, QlmIdentityUserManager userManager)
        {
            bool returnValue = PortalLicenseValid;
            string errorMessage = string.Empty;
            checkLicenseMessage = string.Empty;

            try
            {
                // Cleared before checking, so a failure or an exception below leaves the portal
                // marked invalid.
                if (!this.LicenseValidated || (!this.PortalLicenseValid))
                {
                    PortalLicenseValid = false;

                    // While LicenseValidated is already true, CheckPortalLicense returns true
                    // without a service call. The round trip to the license service therefore
                    // happens only until the first completed check.
                    returnValue = CheckPortalLicense(httpContext, out errorMessage);
                    LogEvent(
                        ResourceStrings.GetString(39181),
                        BlobArrayReader.GetInt32(109),
                        QlmApp.EventType.Information,
                        ResourceStrings.GetString(39254),
                        "",
                        string.Format(ResourceStrings.GetString(36839), returnValue, errorMessage));
                    checkLicenseMessage = errorMessage;

                    if (returnValue)
                    {
                        // maxConcurrentUsers is fixed at 1 whenever the portal key is valid, and
                        // the login account count below is compared against it.
                        maxConcurrentUsers = 1;
                        PortalLicenseValid = true;
                        LogEvent(
                            ResourceStrings.GetString(39181),
                            BlobArrayReader.GetInt32(110),
                            QlmApp.EventType.Information,
                            ResourceStrings.GetString(39254),
                            "",
                            string.Format(ResourceStrings.GetString(36839), returnValue, errorMessage));

                        // Customer users take a separate path. With customer login enabled they
                        // pass or fail on PreparePortalCustomerAccess alone, and on success
                        // LicenseValidated is set and the account count is skipped; with it
                        // disabled they are refused with Res_UserNotAllowedInPortal. Customer
                        // failures return before LicenseValidated is set, so the next call checks
                        // again.
                        if ((null != httpContext) && (httpContext.UserProfile?.UserType == CustomerUserType))
                        {
                            if (mEnableCustomerLogin)
                            {
                                if (PreparePortalCustomerAccess(httpContext, userManager, out errorMessage))
                                {
                                    LicenseValidated = true;
                                    LogEvent(
                                        ResourceStrings.GetString(39181),
                                        BlobArrayReader.GetInt32(111),
                                        QlmApp.EventType.Information,
                                        ResourceStrings.GetString(39254),
                                        "",
                                        string.Format(ResourceStrings.GetString(36663), returnValue, errorMessage));
                                    return (true, errorMessage);
                                }
                                LogEvent(
                                    ResourceStrings.GetString(39181),
                                    BlobArrayReader.GetInt32(112),
                                    QlmApp.EventType.Warning,
                                    ResourceStrings.GetString(39254),
                                    "",
                                    string.Format(ResourceStrings.GetString(36696), returnValue, errorMessage));
                                return (false, errorMessage);
                            }

                            errorMessage = string.Format(
                                global::QlmASPClientResources.Res_UserNotAllowedInPortal,
                                httpContext?.UserProfile?.UserName);
                            LogEvent(
                                ResourceStrings.GetString(39181),
                                BlobArrayReader.GetInt32(113),
                                QlmApp.EventType.Warning,
                                ResourceStrings.GetString(39254),
                                "",
                                string.Format(ResourceStrings.GetString(36696), returnValue, errorMessage));
                            return (false, errorMessage);
                        }

                        // Other users also go through the calKeys check. Its message is appended
                        // to checkLicenseMessage, while the result of this method comes from the
                        // portal check and the account count.
                        ValidateCustomerLicense(httpContext, out errorMessage);
                        checkLicenseMessage += errorMessage;
                    }
                    else
                    {
                        LogEvent(
                            ResourceStrings.GetString(39181),
                            BlobArrayReader.GetInt32(114),
                            QlmApp.EventType.Information,
                            ResourceStrings.GetString(39254),
                            "",
                            string.Format(ResourceStrings.GetString(36839), returnValue, errorMessage));
                    }

                    // Set even after a failed portal check; later calls still re-enter the check
                    // because PortalLicenseValid stays false.
                    LicenseValidated = true;
                    if (this.LicenseValidated && this.PortalLicenseValid)
                    {
                        // With 3 portal login accounts and maxConcurrentUsers at 1, the message
                        // receives 1, 3 and 2 (the excess) and the result is false, although
                        // PortalLicenseValid stays true. With 0 or 1 account the result is true.
                        int iCountPortalUsers = await qlmUserAccountsMgr.MembershipPortalLoginAccounts();
                        if (iCountPortalUsers > maxConcurrentUsers)
                        {
                            checkLicenseMessage = errorMessage = string.Format(
                                global::QlmASPClientResources.Res_TooManyUsers,
                                maxConcurrentUsers,
                                iCountPortalUsers,
                                iCountPortalUsers - maxConcurrentUsers);
                            returnValue = false;
                            LogEvent(
                                ResourceStrings.GetString(39181),
                                BlobArrayReader.GetInt32(115),
                                QlmApp.EventType.Error,
                                ResourceStrings.GetString(32981),
                                "",
                                errorMessage);
                        }
                        else
                        {
                            returnValue = true;
                            LogEvent(
                                ResourceStrings.GetString(39181),
                                BlobArrayReader.GetInt32(116),
                                QlmApp.EventType.Information,
                                ResourceStrings.GetString(39254),
                                "",
                                string.Format(
                                    ResourceStrings.GetString(32874),
                                    httpContext?.UserProfile?.UserName,
                                    maxConcurrentUsers,
                                    iCountPortalUsers));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent(
                    ResourceStrings.GetString(39181),
                    BlobArrayReader.GetInt32(117),
                    QlmApp.EventType.Error,
                    ResourceStrings.GetString(39254),
                    "",
                    ex.Message);
                errorMessage = ex.Message;
                returnValue = false;
            }
            return (returnValue, errorMessage);
        }

        /// <summary>
        /// Reads the server's registered keys through a new QlmLicense, splits them into the portal
        /// key and the admin key, and validates them against this installation's identity. If
        /// validation says activation is needed, it activates the portal key through the license
        /// service, reads the keys again and validates again. While LicenseValidated is set it
        /// returns true at once with an empty message, and every outcome is logged and described in
        /// returnMsg.
        /// </summary>
        internal bool CheckPortalLicense(QlmPortalSession httpContext, out string returnMsg)
        {
            bool returnValue = false;
            returnMsg = string.Empty;
            try
            {
                if (LicenseValidated)
                {
                    return true;
                }
                string assetDesc = string.Empty;
                DateTime issueDate = DateTime.MinValue;
                string assetKey = string.Empty;
                DateTime expiryDate = DateTime.MinValue;
                string extraData1 = string.Empty;
                string licenseKeys = string.Empty;
                string calKeys = string.Empty;
                string localServerName = string.Empty;
                QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

                license.CommunicationEncryptionKey = this.communicationEncryptionKey;
                license.AdminEncryptionKey = this.adminEncryptionKey;

                license.GetServerInfoEx(
                    webServiceUrl,
                    out assetDesc,
                    out assetKey,
                    out issueDate,
                    out expiryDate,
                    out extraData1,
                    out licenseKeys,
                    out localServerName,
                    out calKeys);

                string licenseKey = string.Empty;
                string adminLicenseKey = string.Empty;
                QlmPortalUtils.GetPortalKeys(licenseKeys, out licenseKey, out adminLicenseKey);
                LicenseCheck licenseCheck = new LicenseCheck(false, false, false);
                string systemInfoToUse = string.Empty;

                // The identity for validation is the computerID setting if set; otherwise, on
                // Azure (configured or detected from the request), the lowercased web service URL;
                // otherwise the machine name. ValidateCustomerLicense repeats the same rule, so
                // both must be changed together.
                if (!string.IsNullOrEmpty(computerID))
                {
                    systemInfoToUse = computerID;
                }
                else if (isAzureService ||
                    QlmHardwareServer.IsRunningOnAzure(httpContext?.Context))
                {
                    systemInfoToUse = webServiceUrl.ToLower();
                }
                else
                {
                    systemInfoToUse = System.Environment.MachineName;
                }

                if (!string.IsNullOrEmpty(licenseKeys))
                {
                    try
                    {
                        bool needsActivation = false;
                        LogEvent(
                            ResourceStrings.GetString(5560),
                            BlobArrayReader.GetInt32(22),
                            QlmApp.EventType.Information,
                            ResourceStrings.GetString(2923),
                            "",
                            string.Format(ResourceStrings.GetString(2906), licenseKeys, systemInfoToUse, licenseKey));
                        // First validation uses the keys as split by QlmPortalUtils.GetPortalKeys,
                        // and its needsActivation and returnMsg outputs decide the branches below.
                        returnValue = licenseCheck.ValidatePortalLicense(licenseKey, adminLicenseKey, systemInfoToUse, false, out needsActivation, out returnMsg);

                        if (!returnValue && needsActivation)
                        {
                            if (!string.IsNullOrEmpty(licenseKey))
                            {
                                // Activation requires a non-empty portal key. After a successful
                                // activation the server info is read again, so the second
                                // validation uses the keys the server now reports, split by
                                // LicenseCheck.ExtractPortalLicenses.
                                LicenseAdminClient client = CreateLicenseServiceClient();
                                LogEvent(
                                    ResourceStrings.GetString(5560),
                                    BlobArrayReader.GetInt32(74),
                                    QlmApp.EventType.Information,
                                    ResourceStrings.GetString(2923),
                                    "",
                                    string.Format(ResourceStrings.GetString(3302), licenseKey));
                                ILicenseInfo info = new QlmLicenseLib.LicenseInfo();
                                if (client.ActivatePortalLicenseKey(webServiceUrl, licenseKey, ref info))
                                {
                                    LogEvent(
                                        ResourceStrings.GetString(5560),
                                        BlobArrayReader.GetInt32(75),
                                        QlmApp.EventType.Information,
                                        ResourceStrings.GetString(2923),
                                        "",
                                        string.Format(ResourceStrings.GetString(3485)));
                                    license.GetServerInfoEx(
                                        webServiceUrl,
                                        out assetDesc,
                                        out assetKey,
                                        out issueDate,
                                        out expiryDate,
                                        out extraData1,
                                        out licenseKeys,
                                        out localServerName,
                                        out calKeys);
                                    LogEvent(
                                        ResourceStrings.GetString(5560),
                                        BlobArrayReader.GetInt32(76),
                                        QlmApp.EventType.Information,
                                        ResourceStrings.GetString(2923),
                                        "",
                                        string.Format(ResourceStrings.GetString(3528), licenseKeys));

                                    string newLicenseKey;
                                    string newAdminLicenseKey;
                                    LicenseCheck.ExtractPortalLicenses(licenseKeys, out newLicenseKey, out newAdminLicenseKey);

                                    returnValue = licenseCheck.ValidatePortalLicense(newLicenseKey, newAdminLicenseKey, systemInfoToUse, false, out needsActivation, out returnMsg);
                                }
                                else
                                {
                                    // Grace rule after a failed activation: for one specific
                                    // server error code and a real expiry date, the license still
                                    // passes if it expired less than 24 hours ago. An expiry 10
                                    // hours ago gives TotalHours 10 and passes, 30 hours ago
                                    // fails, and a future expiry gives a negative span and passes.
                                    if ((int)info.ServerErrorCode == BlobArrayReader.GetInt32(77))
                                    {
                                        if (info.ExpiryDate > IsDate.MinAspValue)
                                        {
                                            TimeSpan subscriptionTimeSpan =
                                            DateTime.UtcNow - info.ExpiryDate;
                                            if (subscriptionTimeSpan.TotalHours < 24)
                                            {
                                                returnValue = true;
                                            }
                                        }
                                    }
                                    if (returnValue)
                                    {
                                        LogEvent(
                                            ResourceStrings.GetString(5560),
                                            BlobArrayReader.GetInt32(78),
                                            QlmApp.EventType.Warning,
                                            ResourceStrings.GetString(2923),
                                            "",
                                            string.Format(ResourceStrings.GetString(3343), licenseKey, systemInfoToUse, info.ErrorMessage));
                                    }
                                    else
                                    {
                                        LogEvent(
                                            ResourceStrings.GetString(5560),
                                            BlobArrayReader.GetInt32(79),
                                            QlmApp.EventType.Error,
                                            ResourceStrings.GetString(2923),
                                            "",
                                            string.Format(ResourceStrings.GetString(3743), licenseKey, systemInfoToUse, info.ErrorMessage));
                                    }
                                }
                            }
                        }

                        // On success, the server's key list and the validation message are folded
                        // into Res_LicenseValid.
                        if (returnValue)
                        {
                            returnMsg = string.Format(
                                global::QlmASPClientResources.Res_LicenseValid,
                                licenseKeys,
                                returnMsg);
                            LogEvent(
                                ResourceStrings.GetString(5560),
                                BlobArrayReader.GetInt32(80),
                                QlmApp.EventType.Information,
                                ResourceStrings.GetString(2923),
                                "",
                                returnMsg);
                        }
                        else
                        {
                            // On failure, a stock message is supplied only when validation left
                            // returnMsg empty; the activation message is chosen when activation
                            // was needed, and the invalid-license message otherwise.
                            if (needsActivation)
                            {
                                if (string.IsNullOrEmpty(returnMsg))
                                {
                                    returnMsg = string.Format(
                                        global::QlmASPClientResources.Res_LicenseNeedsToBeActivated,
                                        licenseKey);
                                }
                                LogEvent(
                                    ResourceStrings.GetString(5560),
                                    BlobArrayReader.GetInt32(81),
                                    QlmApp.EventType.Error,
                                    ResourceStrings.GetString(2923),
                                    "",
                                    returnMsg);
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(returnMsg))
                                {
                                    returnMsg = string.Format(
                                        global::QlmASPClientResources.Res_InvalidLicense,
                                        adminLicenseKey,
                                        returnMsg);
                                }
                                LogEvent(
                                    ResourceStrings.GetString(5560),
                                    BlobArrayReader.GetInt32(82),
                                    QlmApp.EventType.Error,
                                    ResourceStrings.GetString(2923),
                                    "",
                                    returnMsg);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        returnMsg = string.Format(
                            global::QlmASPClientResources.Res_ExceptionValidatingLicense,
                            licenseKeys,
                            ex.Message);
                        LogEvent(
                            ResourceStrings.GetString(5560),
                            BlobArrayReader.GetInt32(83),
                            QlmApp.EventType.Error,
                            ResourceStrings.GetString(2923),
                            "",
                            returnMsg);
                    }
                }
                else
                {
                    // No keys are registered on the server, so nothing is validated and the
                    // message names the web service URL.
                    returnMsg = string.Format(
                        global::QlmASPClientResources.Res_NoLicenseFound,
                        webServiceUrl);
                    LogEvent(
                        ResourceStrings.GetString(5560),
                        BlobArrayReader.GetInt32(84),
                        QlmApp.EventType.Error,
                        ResourceStrings.GetString(2923),
                        "",
                        returnMsg);
                }
            }
            catch (Exception ex)
            {
                returnMsg = string.Format(
                    global::QlmASPClientResources.Res_ExceptionValidatingLicense2,
                    ex.Message);
                LogEvent(
                    ResourceStrings.GetString(5560),
                    BlobArrayReader.GetInt32(85),
                    QlmApp.EventType.Error,
                    ResourceStrings.GetString(2923),
                    "",
                    returnMsg);
            }
            return returnValue;
        }

        /// <summary>
        /// Admits a customer login by linking it to an organization. The signed-in identity is
        /// looked up in the user manager, and its email is searched among customers through
        /// mLicense.GetCustomersInfoEx. A match passes when the customer is the primary or
        /// secondary contact of its organization and an affiliate ID is available. Error texts
        /// accumulate for every failing customer, even when another one passes, and sessions that
        /// are not customer sessions return false with no message.
        /// </summary>
        private bool PreparePortalCustomerAccess(QlmPortalSession httpContext
            , QlmIdentityUserManager userManager
            , out string errorMessage)
        {
            QlmOrganizationMgr orgMgr = null;
            QlmOrganization org = null;
            bool returnValue = false;
            errorMessage = string.Empty;
            try
            {
                if ((null != httpContext) && (httpContext.UserProfile?.UserType == CustomerUserType))
                {
                    string currentUser = httpContext?.Context?.User?.Identity?.Name;
                    if (string.IsNullOrEmpty(currentUser))
                    {
                        errorMessage += @"No valid user identity.";
                        return false;
                    }

                    // Blocks on the asynchronous lookup through .Result. A null user or an empty
                    // email takes the no-email branch.
                    QlmIdentityUser userInfo = (userManager.GetUserAsync(currentUser).Result);
                    if (!string.IsNullOrEmpty(userInfo?.Email))
                    {
                        IQlmCustomerInfo[] customers = mLicense.GetCustomersInfoEx(string.Empty, @"email", @"=", userInfo.Email);
                        if (null != customers)
                        {
                            // Each matching customer is processed in turn. returnValue ends as set
                            // by the last customer that assigned it, and mOrgID as set by the last
                            // customer with an organization. The organization list is reloaded
                            // from the database for each such customer.
                            foreach (IQlmCustomerInfo customer in customers)
                            {
                                if (customer.OrganizationID > -1)
                                {
                                    mOrgID = customer.OrganizationID;
                                    orgMgr = new QlmOrganizationMgr(this.mQlmContext);
                                    orgMgr.LoadFromDb();
                                    org = orgMgr.FindOrganization(mOrgID);
                                    if (null != org)
                                    {
                                        // Convert.ToInt32 throws on a non-numeric CustomerID. The
                                        // outer catch then logs the error, appends its text and
                                        // returns the result gathered so far.
                                        int customerID = Convert.ToInt32(customer.CustomerID);
                                        if (org.PrimaryContactID == customerID ||
                                            org.SecondaryContactID == customerID)
                                        {
                                            // A profile affiliate ID other than aadmin (compared
                                            // lowercased) is kept as it is. Otherwise the
                                            // organization's user group ID becomes the profile's
                                            // affiliate ID, and an organization without one fails
                                            // this customer and moves on to the next.
                                            if (!string.IsNullOrEmpty(httpContext?.UserProfile?.AffiliateID) &&
                                                httpContext.UserProfile.AffiliateID.ToLower() != "aadmin")
                                            {
                                                returnValue = true;
                                            }
                                            else if (string.IsNullOrEmpty(org.UserGroupID))
                                            {
                                                returnValue = false;
                                                errorMessage += string.Format(
                                                    global::QlmASPClientResources.Res_LoggedInUserDoesNotHaveUserGroup,
                                                    httpContext?.UserProfile?.UserName);
                                                continue;
                                            }
                                            else
                                            {
                                                if (null != httpContext?.UserProfile)
                                                {
                                                    httpContext.UserProfile.AffiliateID =
                                                        org.UserGroupID;
                                                }
                                                returnValue = true;
                                            }
                                        }
                                        else
                                        {
                                            errorMessage += string.Format(
                                                global::QlmASPClientResources.Res_LoggedInUserIsNotOrganizationContact,
                                                httpContext?.UserProfile?.UserName);
                                        }
                                    }
                                    else
                                    {
                                        errorMessage += string.Format(global::QlmASPClientResources.Res_OrganizationNotFound, customer.OrganizationID);
                                    }
                                }
                                else
                                {
                                    errorMessage += string.Format(
                                        global::QlmASPClientResources.Res_LoggedInUserDoesNotHaveOrganization,
                                        httpContext?.UserProfile?.UserName);
                                }
                            }
                        }
                        else
                        {
                            errorMessage += string.Format(
                                global::QlmASPClientResources.Res_LoggedInUserNotFoundInCustomers,
                                httpContext?.UserProfile?.UserName);
                        }
                    }
                    else
                    {
                        errorMessage += string.Format(
                            global::QlmASPClientResources.Res_LoggedInUserHasNoEmail,
                            httpContext?.UserProfile?.UserName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent(
                    ResourceStrings.GetString(1231),
                    BlobArrayReader.GetInt32(86),
                    QlmApp.EventType.Error,
                    ResourceStrings.GetString(15187),
                    "",
                    ex.Message);
                errorMessage += ex.Message;
            }
            return returnValue;
        }

        /// <summary>
        /// Validates the calKeys the license server reports, against the same system identity as
        /// CheckPortalLicense. When validation says activation is needed, it activates them through
        /// the license service and then re-reads and validates the keys. It returns true at once
        /// while LicenseValidated is set, and with no calKeys it returns false and reports
        /// Res_NoLicenseFound.
        /// </summary>
        internal bool ValidateCustomerLicense(QlmPortalSession httpContext, out string returnMsg)
        {
            bool returnValue = false;
            bool needsActivation = false;
            ILicenseInfo info = null;
            returnMsg = string.Empty;
            try
            {
                if (LicenseValidated)
                {
                    return true;
                }
                string assetDesc = string.Empty;
                DateTime issueDate = DateTime.MinValue;
                string assetKey = string.Empty;
                DateTime expiryDate = DateTime.MinValue;
                string extraData1 = string.Empty;
                string licenseKeys = string.Empty;
                string calKeys = string.Empty;
                string localServerName = string.Empty;
                QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

                license.CommunicationEncryptionKey = this.communicationEncryptionKey;
                license.AdminEncryptionKey = this.adminEncryptionKey;

                license.GetServerInfoEx(
                    webServiceUrl,
                    out assetDesc,
                    out assetKey,
                    out issueDate,
                    out expiryDate,
                    out extraData1,
                    out licenseKeys,
                    out localServerName,
                    out calKeys);

                LicenseCheck licenseCheck = new LicenseCheck(false, false, false);
                string systemInfoToUse = string.Empty;

                if (!string.IsNullOrEmpty(computerID))
                {
                    systemInfoToUse = computerID;
                }
                else if (isAzureService ||
                    QlmHardwareServer.IsRunningOnAzure(httpContext?.Context))
                {
                    systemInfoToUse = webServiceUrl.ToLower();
                }
                else
                {
                    systemInfoToUse = System.Environment.MachineName;
                }

                // Duplicate keys are removed first; either of two separator characters is accepted
                // in the input, and one of them is used in the output. ValidateResult then checks
                // the cleaned list and fills validatedKeys and returnMsg.
                if (!string.IsNullOrEmpty(calKeys))
                {
                    char[] removeSeparators = new char[2];
                    removeSeparators[0] = (char)BlobArrayReader.GetInt32(47);
                    removeSeparators[1] = (char)BlobArrayReader.GetInt32(87);
                    string validatedKeys;

                    calKeys = IsMiscPT.RemoveDuplicatesFromCsv(calKeys, removeSeparators, (char)BlobArrayReader.GetInt32(87));
                    returnValue = this.ValidateResult(licenseCheck, calKeys, systemInfoToUse, out needsActivation, out validatedKeys, out returnMsg);

                    if (needsActivation)
                    {
                        LicenseAdminClient client = CreateLicenseServiceClient();
                        LogEvent(
                            ResourceStrings.GetString(12607),
                            BlobArrayReader.GetInt32(88),
                            QlmApp.EventType.Information,
                            ResourceStrings.GetString(12565),
                            "",
                            string.Format(ResourceStrings.GetString(12669), calKeys));
                        info = new QlmLicenseLib.LicenseInfo();

                        if (client.ActivatePortalCALs(webServiceUrl, calKeys, ref info))
                        {
                            returnValue = true;

                            LogEvent(
                                ResourceStrings.GetString(12607),
                                BlobArrayReader.GetInt32(89),
                                QlmApp.EventType.Information,
                                ResourceStrings.GetString(12565),
                                "",
                                string.Format(ResourceStrings.GetString(12934)));
                        }
                        else
                        {
                            if ((int)info.ServerErrorCode == BlobArrayReader.GetInt32(77))
                            {
                                if (info.ExpiryDate > IsDate.MinAspValue)
                                {
                                    TimeSpan subscriptionTimeSpan =
                                    DateTime.UtcNow - info.ExpiryDate;
                                    if (subscriptionTimeSpan.TotalHours < 24)
                                    {
                                        returnValue = true;
                                    }
                                }
                            }
                            returnValue = false;
                            LogEvent(
                                ResourceStrings.GetString(12607),
                                BlobArrayReader.GetInt32(90),
                                QlmApp.EventType.Error,
                                ResourceStrings.GetString(12565),
                                "",
                                info.ErrorMessage);
                        }

                        // After activation the server info is read again and validated. This
                        // second result only writes returnMsg and an error log entry when it
                        // fails; returnValue keeps what the activation branch set.
                        license.GetServerInfoEx(
                            webServiceUrl,
                            out assetDesc,
                            out assetKey,
                            out issueDate,
                            out expiryDate,
                            out extraData1,
                            out licenseKeys,
                            out localServerName,
                            out calKeys);
                        LogEvent(
                            ResourceStrings.GetString(12607),
                            BlobArrayReader.GetInt32(91),
                            QlmApp.EventType.Information,
                            ResourceStrings.GetString(12565),
                            "",
                            string.Format(ResourceStrings.GetString(13002), calKeys));
                        if (false == this.ValidateResult(licenseCheck, calKeys, systemInfoToUse, out needsActivation, out validatedKeys, out returnMsg))
                        {
                            LogEvent(
                                ResourceStrings.GetString(12607),
                                BlobArrayReader.GetInt32(92),
                                QlmApp.EventType.Error,
                                ResourceStrings.GetString(12565),
                                "",
                                returnMsg);
                        }
                    }
                    else if (!returnValue)
                    {
                        LogEvent(
                            ResourceStrings.GetString(12607),
                            BlobArrayReader.GetInt32(93),
                            QlmApp.EventType.Error,
                            ResourceStrings.GetString(12565),
                            "",
                            returnMsg);
                    }
                }
                else
                {
                    returnMsg = string.Format(
                        global::QlmASPClientResources.Res_NoLicenseFound,
                        webServiceUrl);
                    LogEvent(
                        ResourceStrings.GetString(12607),
                        BlobArrayReader.GetInt32(94),
                        QlmApp.EventType.Information,
                        ResourceStrings.GetString(12565),
                        "",
                        returnMsg);
                }
            }
            catch (Exception ex)
            {
                returnMsg = string.Format(
                    global::QlmASPClientResources.Res_ExceptionValidatingLicense2,
                    ex.Message);
                LogEvent(
                    ResourceStrings.GetString(12607),
                    BlobArrayReader.GetInt32(95),
                    QlmApp.EventType.Information,
                    ResourceStrings.GetString(12565),
                    "",
                    returnMsg);
            }
            return returnValue;
        }

        /// <summary>
        /// Each call builds a new client configured with the same URL and encryption keys as the
        /// QlmLicense objects above, so a change to those fields applies to every client created
        /// afterwards.
        /// </summary>
        internal LicenseAdminClient CreateLicenseServiceClient()
        {
            LicenseAdminClient returnValue = null;
            LogEvent(
                ResourceStrings.GetString(13615),
                BlobArrayReader.GetInt32(96),
                QlmApp.EventType.Verbose,
                ResourceStrings.GetString(11323),
                "",
                string.Format(
                    ResourceStrings.GetString(11338),
                    this.webServiceUrl
                ));

            returnValue = new LicenseAdminClient();
            returnValue.DefaultWebServiceUrl = this.webServiceUrl;
            returnValue.CommunicationEncryptionKey = this.communicationEncryptionKey;
            returnValue.AdminEncryptionKey = this.adminEncryptionKey;
            return returnValue;
        }
        /// <summary>
        /// Treats dt as UTC. With setClientTimezone on and a zone given, it converts to that zone:
        /// 12:00 UTC in a zone at +02:00 without daylight saving gives 14:00. Otherwise it converts
        /// to the server's local zone. ConvertTimeFromUtc throws for a Local-kind dt, whereas
        /// ToLocalTime returns a Local-kind value unchanged and treats Unspecified as UTC.
        /// </summary>
        public DateTime GetLocalTime(DateTime dt, TimeZoneInfo timeZoneInfo)
        {
            DateTime returnValue = DateTime.MinValue;

            if (setClientTimezone)
            {
                if (null != timeZoneInfo)
                {
                    returnValue = TimeZoneInfo.ConvertTimeFromUtc(dt, timeZoneInfo);
                }
                else
                    returnValue = dt.ToLocalTime();
            }
            else
                returnValue = dt.ToLocalTime();
            return returnValue;
        }

        /// <summary>
        /// Converted to QlmApp.EventType by number (1, 2, 4, 8), so changing a value changes the
        /// type that gets logged.
        /// </summary>
        // The portal's files name the event types under many spellings; each is the type it stands for.
        public const int MSG_ERROR = (int)EventType.Error;
        /// <summary>
        /// These hold 1 and 4 as plain ints, so they fit the LogEvent overload that takes an int.
        /// </summary>
        public const int MSG_INFO = (int)EventType.Information;

        /// <summary>
        /// Since several names share each value, Enum.ToString or Enum.GetName may return any alias
        /// for a value, so compare values rather than names. The values 1, 2, 4 and 8 are distinct
        /// bits, but this class never combines them.
        /// </summary>
        public enum EventType
        {
            Error = 1,
            Warning = 2,
            Information = 4,
            Verbose = 8,
            ERROR = Error, error = Error, Critical = Error, eCritical = Error, Exception = Error, ErrorEvent = Error, SimpleErrorEvent = Error,
            WARNING = Warning, WARN = Warning, eWarning = Warning, Risky = Warning,
            INFORMATION = Information, INFO = Information, Info = Information, eInformation = Information, Event = Information,
            Operation = Information, Audit = Information, massage = Information, Success = Information, Login = Information,
            SimpleSuccessEvent = Information, SavedInformationEvent = Information,
            Debug = Verbose, verbose = Verbose, Trace = Verbose, TRACE = Verbose, Development = Verbose,
        }
    }
}
