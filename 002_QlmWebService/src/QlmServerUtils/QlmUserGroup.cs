/*
 * Holds one user group's permission flags, key quotas and issued-key counters, and checks and
 * updates those counters in database tables through typed table adapters. Each database method
 * creates its own adapter and gives it the connection string copied from the QlmContext in a
 * constructor or set through ConnectionString, so that string must be in place before any such
 * call. AddLicenseKey and ReleaseLicense read the per-computer counter row through GetAffilateData
 * and then write adjusted counts back. CanGenerateKeys and UpdateNumberOfIssuedKeys both start
 * from the group totals returned by GetTotalNumberOfIssuedKeys. A limit of -1 switches its check
 * off, and instances sort by affiliate ID and can be serialized to XML.
 */
using System;
using System.Xml.Serialization;
using CalneLio.AffiliatesDsTableAdapters;
using CalneLio.LicenseInfoDsTableAdapters;
using CalneLio.LicenseKeysHistoryDsTableAdapters;
using CalneLio.AffiliateKeysDsTableAdapters;
using QlmLicenseLib;
using QlmServerHelper;

namespace QlmServerUtils
{
    /// <summary>
    /// Carries both binary and XML serialization attributes, with the XML root element named
    /// QlmUserGroup; the public parameterless constructor is what XmlSerializer uses to create
    /// instances before it assigns the public properties.
    /// </summary>
    [Serializable]
    [XmlRoot("QlmUserGroup")]
    public class QlmUserGroup : IComparable<QlmUserGroup>, IComparable
    {
        private const string THIS_MODULE = "QlmUserGroup";
        /// <summary>
        /// Stored trimmed by the setter and constructors, but left null after the parameterless
        /// constructor; CompareTo and CanSeeProduct read this raw field, not the trimmed getter, so
        /// they see that null.
        /// </summary>
        private string affiliateID;
        private string affiliateNewID;
        private bool deleted;
        private string name;
        private long numKeysIssued;
        private long numPermKeysIssued;
        private long numTrialKeysIssued;
        private long numSubscriptionKeysIssued;
        private string products;
        private bool selected;
        private bool canSeeAllData;
        private bool canViewAnalytics;
        private bool canSeeAllOrganizations;
        private bool canLoginToMobileApp;
        /// <summary>
        /// Kept from the constructor; within this class only its ConnectionString is read, once,
        /// when the object is built.
        /// </summary>
        private QlmContext qlmContext;
        private bool canAccessLicenseServerEncryptionKeys;

        /// <summary>
        /// Orders by the raw affiliateID field with an ordinal, case-sensitive comparison, and
        /// places a null argument or a null ID before any set ID. For example, a null ID against
        /// "A" gives -1, two null IDs give 0, and "abc" and "ABC" do not compare equal, unlike the
        /// case-insensitive matching in GetAffilateData and Compare.
        /// </summary>
        public int CompareTo(QlmUserGroup other)
        {
            if (other == null)
            {
                return 1;
            }
            if (this.affiliateID == null && other.affiliateID == null)
            {
                return 0;
            }
            if (this.affiliateID == null)
            {
                return -1;
            }
            if (other.affiliateID == null)
            {
                return 1;
            }
            return string.CompareOrdinal(this.affiliateID, other.affiliateID);
        }

        /// <summary>
        /// Any argument that is not a QlmUserGroup becomes null through the as cast, so it compares
        /// as smaller and this returns 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo(obj as QlmUserGroup);
        }

        public bool Selected
        {
            get { return this.selected;}
            set
            {
                this.selected = value;
            }
        }

        /// <summary>
        /// The getter turns null or empty into an empty string and trims otherwise; the setter
        /// calls Trim on the value, so assigning null throws a NullReferenceException.
        /// </summary>
        public string AffiliateID
        {
            get
            {
                if (string.IsNullOrEmpty(affiliateID)) { return string.Empty; }
                return affiliateID.Trim();
            }
            set { this.affiliateID = value.Trim(); }
        }

        /// <summary>
        /// Same trimming rules as AffiliateID: the getter maps null or empty to an empty string,
        /// and the setter throws on null.
        /// </summary>
        public string AffiliateNewID
        {
            get
            {
                if (string.IsNullOrEmpty(affiliateNewID)) { return string.Empty; }
                return affiliateNewID.Trim();
            }
            set { this.affiliateNewID = value.Trim(); }
        }

        public bool Deleted
        {
            get { return this.deleted;}
            set { this.deleted = value; }
        }

        /// <summary>
        /// Backed by the name field; ToString and the log messages built in this class use this
        /// trimmed value.
        /// </summary>
        public string AffiliateName
        {
            get
            {
                if (string.IsNullOrEmpty(name)) { return string.Empty; }
                return name.Trim();
            }
            set { this.name = value.Trim(); }
        }

        /// <summary>
        /// At -1, the default, AddLicenseKey and CanGenerateEvalKeys skip the per-computer trial
        /// limit entirely.
        /// </summary>
        public long MaxEvalKeysPerComputerID
        {
            get { return this.maxEvalKeysPerComputerID;}
            set
            {
                this.maxEvalKeysPerComputerID = value;
            }
        }

        /// <summary>
        /// At -1, the default, AddLicenseKey and CanGeneratePermKeys skip the per-computer
        /// non-trial limit entirely.
        /// </summary>
        public long MaxPermKeysPerComputerID
        {
            get { return this.maxPermKeysPerComputerID;}
            set
            {
                this.maxPermKeysPerComputerID = value;
            }
        }

        /// <summary>
        /// Read only by CanGenerateKeys, and only when at least one per-type limit is not -1,
        /// because that method returns true before reaching the total check otherwise.
        /// </summary>
        public long MaxTotalKeys
        {
            get { return this.maxTotalKeys;}
            set
            {
                this.maxTotalKeys = value;
            }
        }

        /// <summary>
        /// In-memory value only; the counting methods below read and write issued counts in the
        /// Affiliates table and do not use this field.
        /// </summary>
        public long NumKeysIssued
        {
            get { return this.numKeysIssued;}
            set { this.numKeysIssued = value; }
        }

        public long NumPermKeysIssued
        {
            get { return this.numPermKeysIssued;}
            set {this.numPermKeysIssued = value; }
        }

        public long NumTrialKeysIssued
        {
            get { return this.numTrialKeysIssued;}
            set { this.numTrialKeysIssued = value; }
        }

        public long NumSubscriptionKeysIssued
        {
            get { return this.numSubscriptionKeysIssued;}
            set {this.numSubscriptionKeysIssued = value; }
        }

        public bool Editable
        {
            get { return this.editable;}
            set { this.editable = value; }
        }

        /// <summary>
        /// The getter trims, but this setter stores the value as given, unlike the ID and name
        /// setters; GetVisibleProductList splits the trimmed result.
        /// </summary>
        public string Products
        {
            get
            {
                if (string.IsNullOrEmpty(products)) { return string.Empty; }
                return products.Trim();
            }
            set { this.products = value; }
        }

        /// <summary>
        /// A value of -1 means CanGenerateKeys places no cap on perpetual keys.
        /// </summary>
        public long MaxPermKeys
        {
            get { return this.maxPermKeys;}
            set { this.maxPermKeys = value; }
        }

        /// <summary>
        /// A value of -1 means CanGenerateKeys places no cap on trial keys.
        /// </summary>
        public long MaxTrialKeys
        {
            get { return this.maxTrialKeys;}
            set { this.maxTrialKeys = value; }
        }

        /// <summary>
        /// A value of -1 means CanGenerateKeys places no cap on subscription keys.
        /// </summary>
        public long MaxSubscriptionKeys
        {
            get { return this.maxSubscriptionKeys;}
            set {this.maxSubscriptionKeys = value; }
        }

        public long MinTrialDuration
        {
            get { return this.minTrialDuration;}
            set
            {
                this.minTrialDuration = value;
            }
        }

        public long MaxTrialDuration
        {
            get { return this.maxTrialDuration;}
            set { this.maxTrialDuration = value; }
        }

        public long MaxActivationsInKey
        {
            get { return this.maxActivationsInKey;}
            set { this.maxActivationsInKey = value; }
        }

        public bool CanCreateKeys
        {
            get { return this.canCreateKeys;}
            set { this.canCreateKeys = value; }
        }

        public bool CanActivateKeys
        {
            get { return this.canActivateKeys;}
            set { this.canActivateKeys = value; }
        }

        public bool CanReleaseKeys
        {
            get { return this.canReleaseKeys;}
            set { this.canReleaseKeys = value; }
        }

        public bool CanDeleteKeys
        {
            get { return this.canDeleteKeys;}
            set { this.canDeleteKeys = value; }
        }

        public bool CanRevokeKeys
        {
            get { return this.canRevokeKeys;}
            set { this.canRevokeKeys = value; }
        }

        public bool CanRenewSubscription
        {
            get { return this.canRenewSubscription;}
            set { this.canRenewSubscription = value; }
        }

        public bool CanCreateCustomers
        {
            get { return this.canCreateCustomers;}
            set { this.canCreateCustomers = value; }
        }

        public bool CanDeleteCustomers
        {
            get { return this.canDeleteCustomers;}
            set { this.canDeleteCustomers = value; }
        }

        public bool CanExportKeys
        {
            get { return this.canExportKeys;}
            set { this.canExportKeys = value; }
        }

        /// <summary>
        /// Defaults to 1000; at -1, CanActivateLicense allows activation without querying the
        /// history table.
        /// </summary>
        public long MaxReactivationsPerKey
        {
            get { return this.maxReactivationsPerKey;}
            set { this.maxReactivationsPerKey = value; }
        }

        public bool CanSetExpiryDuration
        {
            get { return this.canSetExpiryDuration;}
            set { this.canSetExpiryDuration = value; }
        }

        public long DefaultExpiryDuration
        {
            get { return this.defaultExpiryDuration;}
            set { this.defaultExpiryDuration = value; }
        }

        /// <summary>
        /// Defaults to DateTime.MinValue when not supplied to the full constructor.
        /// </summary>
        public DateTime MaxExpiryDate
        {
            get { return this.maxExpiryDate;}
            set { this.maxExpiryDate = value; }
        }

        public bool CanSetExpiryDate
        {
            get { return this.canSetExpiryDate;}
            set { this.canSetExpiryDate = value; }
        }

        public bool CanSetMaintenancePlan
        {
            get { return this.canSetMaintenancePlan;}
            set { this.canSetMaintenancePlan = value; }
        }

        /// <summary>
        /// Defaults to 365 when not supplied; the full constructor takes it from the
        /// defaultMaintenancePlan argument.
        /// </summary>
        public long DefaultMaintenancePlanDuration
        {
            get { return this.defaultMaintenancePlanDuration;}
            set { this.defaultMaintenancePlanDuration = value; }
        }

        public bool MaintenancePlanEnabledByDefault
        {
            get { return this.maintenancePlanEnabledByDefault;}
            set { this.maintenancePlanEnabledByDefault = value; }
        }

        public bool CanSetGenericLicense
        {
            get { return this.canSetGenericLicense;}
            set { this.canSetGenericLicense = value; }
        }

        public bool CanSeeAllData
        {
            get { return this.canSeeAllData;}
            set { this.canSeeAllData = value; }
        }

        public bool CanEditLicense
        {
            get { return this.canEditLicense;}
            set { this.canEditLicense = value; }
        }

        public bool CanSendMail
        {
            get { return this.canSendMail;}
            set { this.canSendMail = value; }
        }

        public string Searches
        {
            get { return this.searches;}
            set { this.searches = value; }
        }

        public string EmailTemplates
        {
            get { return this.emailTemplates;}
            set { this.emailTemplates = value; }
        }

        public long MaxKeysPerCustomer
        {
            get { return this.maxKeysPerCustomer;}
            set { this.maxKeysPerCustomer = value; }
        }

        public bool CanSetFloatingSeats
        {
            get { return this.canSetFloatingSeats;}
            set { this.canSetFloatingSeats = value; }
        }

        public bool CanSetFeatures
        {
            get { return this.canSetFeatures;}
            set { this.canSetFeatures = value; }
        }

        public bool CanSetProductProperties
        {
            get { return this.canSetProductProperties;}
            set { this.canSetProductProperties = value; }
        }

        public bool CanViewAnalytics
        {
            get { return this.canViewAnalytics;}
            set { this.canViewAnalytics = value; }
        }

        public bool CanSeeAllOrganizations
        {
            get { return this.canSeeAllOrganizations;}
            set { this.canSeeAllOrganizations = value; }
        }

        public bool CanLoginToMobileApp
        {
            get { return this.canLoginToMobileApp;}
            set { this.canLoginToMobileApp = value; }
        }

        /// <summary>
        /// Numeric limits default to -1, which every limit check in this class reads as no limit.
        /// </summary>
        private long maxEvalKeysPerComputerID =  -1L;

        private long maxPermKeysPerComputerID = -1L;

        private long maxTotalKeys = -1L;

        private bool editable = true;

        private bool maintenancePlanEnabledByDefault = true;

        private long maxPermKeys = -1L;

        private long maxTrialKeys = -1L;

        private long maxSubscriptionKeys = -1L;

        private long minTrialDuration = -1L;

        private long maxTrialDuration = -1L;

        private long maxActivationsInKey = -1L;

        /// <summary>
        /// Defaults to -1 and is set only by the full constructor or the CustomerID property.
        /// </summary>
        private int customerID = -1;

        /// <summary>
        /// Permission flags default to true, so a group built with the short constructor allows
        /// every action these flags describe.
        /// </summary>
        private bool canCreateKeys = true;

        private bool canActivateKeys = true;

        private bool canReleaseKeys = true;

        private bool canDeleteKeys = true;

        private bool canRevokeKeys = true;

        private bool canRenewSubscription = true;

        private bool canCreateCustomers = true;

        private bool canDeleteCustomers = true;

        private bool canExportKeys = true;

        private long maxReactivationsPerKey = 1000L;

        private bool canSetExpiryDuration = true;

        private long defaultExpiryDuration =  -1L;

        private DateTime maxExpiryDate = DateTime.MinValue;

        private bool canSetExpiryDate = true;

        private bool canSetMaintenancePlan = true;

        private long defaultMaintenancePlanDuration = 365L;

        private bool canSetGenericLicense = true;

        private bool canEditLicense = true;

        private bool canSendMail = true;

        private string searches = string.Empty;

        private string emailTemplates = string.Empty;

        private long maxKeysPerCustomer = -1L;

        private bool canSetFloatingSeats = true;

        private bool canSetFeatures = true;

        private bool canSetProductProperties = true;

        /// <summary>
        /// Empty until a constructor copies it from a non-empty context connection string or the
        /// write-only ConnectionString property sets it; each adapter created in this class takes
        /// its connection string from here.
        /// </summary>
        private string connectionString = string.Empty;

        /// <summary>
        /// Leaves qlmContext null and connectionString empty, so ConnectionString must be assigned
        /// before any database method runs; every field keeps its initializer default.
        /// </summary>
        public QlmUserGroup() : base()
		{
		}

        /// <summary>
        /// affiliateID and name are trimmed directly, so a null value for either throws; products
        /// is stored untrimmed. Every field not passed here keeps its initializer default,
        /// including all permission flags at true.
        /// </summary>
        public QlmUserGroup(QlmContext qlmContext, string affiliateID, string name, long maxEvalKeysPerComputerID, long maxPermKeysPerComputerID, long maxTotalKeys, long numKeysIssued, string products) : base()
		{
            this.qlmContext = qlmContext;
            if (qlmContext != null && !string.IsNullOrEmpty(qlmContext.ConnectionString))
            {
                this.connectionString = qlmContext.ConnectionString;
            }
            this.affiliateID = affiliateID.Trim();
			this.name = name.Trim();
			this.maxEvalKeysPerComputerID = maxEvalKeysPerComputerID;
			this.maxPermKeysPerComputerID = maxPermKeysPerComputerID;
            this.maxTotalKeys = maxTotalKeys;
			this.numKeysIssued = numKeysIssued;
			this.products = products;
		}

        /// <summary>
        /// Sets every setting from its argument, overriding all initializer defaults. The
        /// analytics, organization and mobile-login flags are assigned through their properties,
        /// which here is the same as a direct field assignment.
        /// </summary>
        public QlmUserGroup(QlmContext qlmContext, string affiliateID, string name, long maxEvalKeysPerComputerID, long maxPermKeysPerComputerID, long maxTotalKeys, long numKeysIssued, string products, bool canCreateKeys, bool canActivateKeys, bool canReleaseKeys, bool canDeleteKeys, bool canRevokeKeys, bool canRenewSubscription, bool canCreateCustomers, bool canDeleteCustomers, bool canExportKeys, long maxReactivationsPerKey, bool canSetExpiryDuration, long defaultExpiryDuration, bool canSetExpiryDate, bool canSetMaintenancePlan, long defaultMaintenancePlan, bool canSetGenericLicense, bool canSeeAllData, bool canEditLicense, bool maintenancePlanEnabledByDefault, bool canSendMail, string searches, string emailTemplates, long maxPermKeys, long maxTrialKeys, long minTrialDuration, long maxTrialDuration, long maxActivationsInKey, long maxKeysPerCustomer, bool canSetFloatingSeats, bool canSetFeatures, bool canSetProductProperties, DateTime maxExpiryDate, long maxSubscriptionKeys, int customerID, long numPermKeysIssued, long numTrialKeysIssued, long numSubscriptionKeysIssued, bool canViewAnalytics, bool canSeeAllOrganizations, bool canLoginToMobileApp, bool canAccessLicenseServerEncryptionKeys) : base()
		{
            this.qlmContext = qlmContext;
            if (qlmContext != null && !string.IsNullOrEmpty(qlmContext.ConnectionString))
            {
                this.connectionString = qlmContext.ConnectionString;
            }
            this.affiliateID = affiliateID.Trim();
            this.name = name.Trim();
            this.maxEvalKeysPerComputerID = maxEvalKeysPerComputerID;
            this.maxPermKeysPerComputerID = maxPermKeysPerComputerID;
            this.maxTotalKeys = maxTotalKeys;
            this.numKeysIssued = numKeysIssued;
            this.products = products;
            this.canCreateKeys = canCreateKeys;
            this.canActivateKeys = canActivateKeys;
            this.canReleaseKeys = canReleaseKeys;
            this.canDeleteKeys = canDeleteKeys;
            this.canRevokeKeys = canRevokeKeys;
            this.canRenewSubscription = canRenewSubscription;
            this.canCreateCustomers = canCreateCustomers;
            this.canDeleteCustomers = canDeleteCustomers;
            this.canExportKeys = canExportKeys;
            this.maxReactivationsPerKey = maxReactivationsPerKey;
            this.canSetExpiryDuration = canSetExpiryDuration;
            this.defaultExpiryDuration = defaultExpiryDuration;
            this.canSetExpiryDate = canSetExpiryDate;
            this.canSetMaintenancePlan = canSetMaintenancePlan;
            this.defaultMaintenancePlanDuration = defaultMaintenancePlan;
            this.canSetGenericLicense = canSetGenericLicense;
            this.canSeeAllData = canSeeAllData;
            this.canEditLicense = canEditLicense;
            this.maintenancePlanEnabledByDefault = maintenancePlanEnabledByDefault;
            this.canSendMail = canSendMail;
            this.searches = searches;
            this.emailTemplates = emailTemplates;
            this.maxPermKeys = maxPermKeys;
            this.maxTrialKeys = maxTrialKeys;
            this.minTrialDuration = minTrialDuration;
            this.maxTrialDuration = maxTrialDuration;
            this.maxActivationsInKey = maxActivationsInKey;
            this.maxKeysPerCustomer = maxKeysPerCustomer;
            this.canSetFloatingSeats = canSetFloatingSeats;
            this.canSetFeatures = canSetFeatures;
            this.canSetProductProperties = canSetProductProperties;
            this.maxExpiryDate = maxExpiryDate;
            this.maxSubscriptionKeys = maxSubscriptionKeys;
            this.customerID = customerID;
            this.numPermKeysIssued = numPermKeysIssued;
            this.numTrialKeysIssued = numTrialKeysIssued;
            this.numSubscriptionKeysIssued = numSubscriptionKeysIssued;
            this.CanViewAnalytics = canViewAnalytics;
            this.CanSeeAllOrganizations = canSeeAllOrganizations;
            this.CanLoginToMobileApp = canLoginToMobileApp;
            this.canAccessLicenseServerEncryptionKeys = canAccessLicenseServerEncryptionKeys;
		}

        /// <summary>
        /// Returns the trimmed group name, or an empty string when no name is set.
        /// </summary>
        public override string ToString()
        {
            return this.AffiliateName;
        }

        /// <summary>
        /// Write-only; it replaces the connection string used by every adapter this object creates
        /// after the assignment.
        /// </summary>
        public string ConnectionString { set { this.connectionString = value; } }

        public int CustomerID
        {
            get { return this.customerID;}
            set { this.customerID = value; }
        }

        /// <summary>
        /// Loads every AffiliateKeys row for the computer and takes the first one whose trimmed
        /// AffiliateID matches this group ignoring case. When none matches, the ref counters keep
        /// their incoming values and false is returned, which AddLicenseKey uses to choose an
        /// insert over an update.
        /// </summary>
        public bool GetAffilateData(string computerID, ref long numIssuedEvalKeys, ref long numIssuedPermKeys)
        {
            bool result = false;
            AffiliateKeysTableAdapter affiliateKeysTableAdapter = new AffiliateKeysTableAdapter();
            affiliateKeysTableAdapter.Connection.ConnectionString = this.connectionString;
            CalneLio.AffiliateKeysDs.AffiliateKeysDataTable affiliateKeysDataTable = new CalneLio.AffiliateKeysDs.AffiliateKeysDataTable();
            affiliateKeysTableAdapter.FillByComputerID(affiliateKeysDataTable, computerID);
            foreach (CalneLio.AffiliateKeysDs.AffiliateKeysRow affiliateKeysRow in affiliateKeysDataTable.Rows)
            {
                // Rows of other groups for the same computer are skipped.
                if (string.Compare(Convert.ToString(affiliateKeysRow["AffiliateID"]).Trim(), this.AffiliateID, true) != 0)
                    continue;
                numIssuedEvalKeys = affiliateKeysRow.NumIssuedEvalKeys;
                numIssuedPermKeys = affiliateKeysRow.NumIssuedPermKeys;
                result = true;
                break;
            }
            return result;
        }

        /// <summary>
        /// Deletes this group's counter row for the computer and returns true when at least one row
        /// was removed.
        /// </summary>
        public bool DeleteKey(string computerID)
        {
            AffiliateKeysTableAdapter affiliateKeysTableAdapter = new AffiliateKeysTableAdapter();
            affiliateKeysTableAdapter.Connection.ConnectionString = this.connectionString;
            return affiliateKeysTableAdapter.DeleteByComputerID(this.AffiliateID, computerID) > 0L;
        }

        /// <summary>
        /// An empty computer ID skips all per-computer accounting and succeeds at once. Otherwise
        /// the stored counts are read, the one matching the license type goes up by exactly one,
        /// the new value is checked against its limit, and the counts are written back.
        /// </summary>
        public bool AddLicenseKey(string computerID, ELicenseType licenseType, int numLicenses, ref string errorMessage)
        {
            if (string.IsNullOrEmpty(computerID)) { return true; }
            long num = 0L;
            long num2 = 0L;
            bool affilateData = this.GetAffilateData(computerID, ref num, ref num2);
            // Every license type other than Trial is counted against the permanent counter.
            if (licenseType == ELicenseType.Trial)
            {
                num += 1L;
            }
            else
            {
                num2 += 1L;
            }
            // The check uses the already incremented value: with a limit of 2 and 2 keys stored,
            // num becomes 3 and the request fails; with 1 stored it becomes 2 and passes.
            if (this.MaxEvalKeysPerComputerID != -1L && num > this.MaxEvalKeysPerComputerID)
            {
                errorMessage = QlmServerUtilsResources.Res_NoMoreEvalKeys;
                return false;
            }
            if (this.MaxPermKeysPerComputerID != -1L && num2 > this.MaxPermKeysPerComputerID)
            {
                errorMessage = QlmServerUtilsResources.Res_NoMorePermKeys;
                return false;
            }
            // The row-found result from GetAffilateData picks update or insert; on a new row the
            // untouched counter stays 0 and the other is 1.
            AffiliateKeysTableAdapter affiliateKeysTableAdapter = new AffiliateKeysTableAdapter();
            affiliateKeysTableAdapter.Connection.ConnectionString = this.connectionString;
            long nr;
            if (affilateData) {
                nr = affiliateKeysTableAdapter.UpdateNumberOfKeysIssued(new long?(num), new long?(num2), this.AffiliateID, computerID);
            } else {
                nr = affiliateKeysTableAdapter.InsertQuery(this.AffiliateID, computerID, new long?(num), new long?(num2));
            }
            // When no row was written, an error event naming the group and computer is logged
            // before false is returned, and errorMessage keeps its incoming value.
            bool flag = nr > 0L;
            if (flag) { return flag; }
            QlmUserGroupMgr.LogEvent(this.connectionString, Resources.Resources_QlmLicenseServerLib.AppEventLog, 20, QlmApp.EventType.Error, Resources.Resources_QlmLicenseServerLib.EventLogEntry_Rollback, "", string.Format(Resources.Resources_QlmLicenseServerLib.EventLogEntry_FailedToIncrementUserGroupData, this.AffiliateName, computerID));
            return flag;
        }

        /// <summary>
        /// Does the reverse of AddLicenseKey without limit checks: it lowers the counter for the
        /// license type by one and writes only when a row already exists, so a computer with no row
        /// returns false. No floor is applied, so a stored 0 becomes -1.
        /// </summary>
        public bool ReleaseLicense(string computerID, ELicenseType licenseType, ref string errorMessage)
        {
            long num = 0L;
            long num2 = 0L;
            bool affilateData = this.GetAffilateData(computerID, ref num, ref num2);
            if (licenseType == ELicenseType.Trial)
            {
                num -= 1L;
            }
            else
            {
                num2 -= 1L;
            }
            AffiliateKeysTableAdapter affiliateKeysTableAdapter = new AffiliateKeysTableAdapter();
            affiliateKeysTableAdapter.Connection.ConnectionString = this.connectionString;
            long num3 = 0L;
            if (affilateData)
            {
                num3 = affiliateKeysTableAdapter.UpdateNumberOfKeysIssued(new long?(num), new long?(num2), this.AffiliateID, computerID);
            }
            return num3 > 0L;
        }

        /// <summary>
        /// Negates decrement and passes it to UpdateNumberOfIssuedKeys, which floors every count at
        /// zero; for example, a decrement of 3 with 2 issued stores 0.
        /// </summary>
        public bool DeleteLicense(int decrement, ELicenseModel licenseModel)
        {
            return this.UpdateNumberOfIssuedKeys(-decrement, licenseModel);
        }

        /// <summary>
        /// Collects every license row for this group's ID into the DataSet layout built by
        /// QlmLicenseInfo.CreateDataSet. It returns null, not an empty DataSet, when the group has
        /// no rows.
        /// </summary>
        public System.Data.DataSet GetAffilateKeys()
        {
            qryLicenseInfoTableAdapter qryLicenseInfoTableAdapter = new qryLicenseInfoTableAdapter();
            qryLicenseInfoTableAdapter.Connection.ConnectionString = this.connectionString;
            CalneLio.LicenseInfoDs.qryLicenseInfoDataTable qryLicenseInfoDataTable = new CalneLio.LicenseInfoDs.qryLicenseInfoDataTable();
            qryLicenseInfoTableAdapter.FillByAffiliateID(qryLicenseInfoDataTable, this.AffiliateID);
            System.Data.DataSet dataSet = QlmLicenseInfo.CreateDataSet();
            int num = 0;
            if (qryLicenseInfoDataTable.Rows.Count <= 0)
            {
                return null;
            }
            System.Data.DataRow[] array = new System.Data.DataRow[qryLicenseInfoDataTable.Rows.Count];
            foreach (System.Data.DataRow dataRow in qryLicenseInfoDataTable.Rows)
            {
                array[num] = dataRow;
                num++;
            }
            QlmLicenseInfo.InsertToDataTable(dataSet, array);
            return dataSet;
        }

        /// <summary>
        /// Compares the stored count before any increment, using strict less-than: with a limit of
        /// 2, 1 stored allows and 2 stored refuses. With no stored row the out count stays 0, so
        /// any limit above zero allows. An empty computer ID or a limit of -1 allows at once with a
        /// count of 0.
        /// </summary>
        public bool CanGenerateEvalKeys(string computerID, int numLicenses, out long numIssuedEvalKeys)
        {
            numIssuedEvalKeys = 0L;
            if (this.MaxEvalKeysPerComputerID == -1L || string.IsNullOrEmpty(computerID))
            {
                return true;
            }
            long num = 0L;
            this.GetAffilateData(computerID, ref numIssuedEvalKeys, ref num);
            return numIssuedEvalKeys < this.MaxEvalKeysPerComputerID;
        }

        /// <summary>
        /// Same rule as CanGenerateEvalKeys, applied to the non-trial counter and
        /// MaxPermKeysPerComputerID.
        /// </summary>
        public bool CanGeneratePermKeys(string computerID, int numLicenses, out long numIssuedPermKeys)
        {
            numIssuedPermKeys = 0L;
            if (this.MaxPermKeysPerComputerID == -1L || string.IsNullOrEmpty(computerID))
            {
                return true;
            }
            long num = 0L;
            this.GetAffilateData(computerID, ref num, ref numIssuedPermKeys);
            return numIssuedPermKeys < this.MaxPermKeysPerComputerID;
        }

        /// <summary>
        /// Returns true without any database read when all three per-type limits are -1; in that
        /// case MaxTotalKeys is not checked and every out count stays 0. Otherwise it reads the
        /// group totals, tests the total limit, then tests only the per-type limit matching the
        /// license model. Trial and subscription models are recognized through QlmLicense, and
        /// every other model is treated as perpetual.
        /// </summary>
        public bool CanGenerateKeys(int numberOfKeys, ELicenseModel licenseModel, out bool maxPermReached, out bool maxTrialReached, out bool maxSubscriptionReached, out long numKeysIssued, out long numPermKeysIssued, out long numTrialKeysIssued, out long numSubscriptionKeysIssued)
        {
            bool flag = false;
            maxPermReached = false;
            maxTrialReached = false;
            maxSubscriptionReached = false;
            numKeysIssued = 0L;
            numPermKeysIssued = 0L;
            numTrialKeysIssued = 0L;
            numSubscriptionKeysIssued = 0L;
            if (this.MaxTrialKeys == -1L && this.MaxPermKeys == -1L && this.MaxSubscriptionKeys == -1L)
            {
                return true;
            }
            numKeysIssued = this.GetTotalNumberOfIssuedKeys(out numPermKeysIssued, out numTrialKeysIssued, out numSubscriptionKeysIssued);
            if (this.MaxTotalKeys != -1L)
            {
                // Counts the requested keys on top of those issued: 98 issued plus 3 requested
                // against a limit of 100 gives 101 and fails, while 97 issued gives exactly 100
                // and passes.
                flag = (numKeysIssued + (long)numberOfKeys > this.MaxTotalKeys);
            }
            if (QlmLicense.IsLicenseModelTrialLicense(licenseModel))
            {
                QlmUserGroupMgr.LogEvent(this.connectionString, Resources.Resources_QlmLicenseServerLib.AppEventLog, 25, QlmApp.EventType.Error, Resources.Resources_QlmLicenseServerLib.EventCategory_ProductGroupError, string.Empty, "The user group does not support Trial licenses of type " + licenseModel.ToString() + ". Max trial keys is: " + this.MaxTrialKeys.ToString());
                if (this.MaxTrialKeys != -1L)
                {
                    maxTrialReached = (numTrialKeysIssued + (long)numberOfKeys > this.MaxTrialKeys);
                }
            }
            else if (QlmLicense.IsLicenseModelSubscriptionLicense(licenseModel))
            {
                QlmUserGroupMgr.LogEvent(this.connectionString, Resources.Resources_QlmLicenseServerLib.AppEventLog, 30, QlmApp.EventType.Error, Resources.Resources_QlmLicenseServerLib.EventCategory_ProductGroupError, string.Empty, "The user group does not support Subscription licenses of type " + licenseModel.ToString() + ". Max subscription keys is: " + this.MaxSubscriptionKeys.ToString());
                if (this.MaxSubscriptionKeys != -1L)
                {
                    maxSubscriptionReached = (numSubscriptionKeysIssued + (long)numberOfKeys > this.MaxSubscriptionKeys);
                }
            }
            else if (this.MaxPermKeys != -1L)
            {
                QlmUserGroupMgr.LogEvent(this.connectionString, Resources.Resources_QlmLicenseServerLib.AppEventLog, 35, QlmApp.EventType.Error, Resources.Resources_QlmLicenseServerLib.EventCategory_ProductGroupError, string.Empty, "The user group does not support Perpetual licenses of type " + licenseModel.ToString() + ". Max perpetual keys is: " + this.MaxPermKeys.ToString());
                maxPermReached = (numPermKeysIssued + (long)numberOfKeys > this.MaxPermKeys);
            }
            // Refuses when any limit is exceeded; the out flags tell the caller which per-type
            // limit stopped the request, and the total-limit result is not exposed separately.
            return !flag && !maxPermReached && !maxTrialReached && !maxSubscriptionReached;
        }

        /// <summary>
        /// Reads the first Affiliates row for this group's ID. Null columns count as 0, and a
        /// missing row gives 0 for every output. The returned total comes from the NumKeysIssued
        /// column and is not computed from the three typed counts.
        /// </summary>
        public long GetTotalNumberOfIssuedKeys(out long numPermKeys, out long numTrialKeys, out long numSubscriptionKeys)
        {
            AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
            affiliatesTableAdapter.Connection.ConnectionString = this.connectionString;
            CalneLio.AffiliatesDs.AffiliatesDataTable dataByAffiliateID = affiliatesTableAdapter.GetDataByAffiliateID(this.AffiliateID);
            long? nullable = null;
            numPermKeys = 0L;
            numTrialKeys = 0L;
            numSubscriptionKeys = 0L;
            if (dataByAffiliateID.Rows.Count > 0)
            {
                CalneLio.AffiliatesDs.AffiliatesRow affiliatesRow = (CalneLio.AffiliatesDs.AffiliatesRow)dataByAffiliateID.Rows[0];
                nullable = new long?(0L);
                if (!affiliatesRow.IsNumKeysIssuedNull())
                {
                    nullable = new long?((long)affiliatesRow.NumKeysIssued);
                }
                if (!affiliatesRow.IsNumPermKeysIssuedNull())
                {
                    numPermKeys = affiliatesRow.NumPermKeysIssued;
                }
                if (!affiliatesRow.IsNumTrialKeysIssuedNull())
                {
                    numTrialKeys = affiliatesRow.NumTrialKeysIssued;
                }
                if (!affiliatesRow.IsNumSubscriptionKeysIssuedNull())
                {
                    numSubscriptionKeys = affiliatesRow.NumSubscriptionKeysIssued;
                }
            }
            return nullable.GetValueOrDefault();
        }

        /// <summary>
        /// Runs a read-modify-write: it reads the current totals, raises any negative stored value
        /// to 0, applies increment to the overall total and to the one typed counter chosen by
        /// licenseModel, then writes both in one adapter call. Each result is floored at 0, so a
        /// total of 5 with an increment of -7 stores 0.
        /// </summary>
        public bool UpdateNumberOfIssuedKeys(int increment, ELicenseModel licenseModel)
        {
            long num;
            long num2;
            long num3;
            long num4 = this.GetTotalNumberOfIssuedKeys(out num, out num2, out num3);
            if (num4 < 0L) {
                num4 = 0L;
            }
            if (num < 0L) {
                num = 0L;
            }
            if (num2 < 0L) {
                num2 = 0L;
            }
            if (num3 < 0L) {
                num3 = 0L;
            }
            long num5 = num4 + (long)increment;
            if (num5 < 0L) {
                num5 = 0L;
            }
            // Any exception from this informational log entry is swallowed, so a logging failure
            // cannot stop the counter update.
            try
            {
                QlmUserGroupMgr.LogEvent(this.connectionString, Resources.Resources_QlmLicenseServerLib.AppEventLog, 5, QlmApp.EventType.Information, Resources.Resources_QlmLicenseServerLib.EventCategory_Transactions, "", string.Format(Resources.Resources_QlmLicenseServerLib.EventLogEntry_UpdateNumberOfIssuedKeysAllKeys, this.AffiliateName, num5));
            }
            catch
            {
            }
            AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
            affiliatesTableAdapter.Connection.ConnectionString = this.connectionString;
            int rowsAffected = 0;
            // Trial is tested first, then subscription; every other model updates the perpetual
            // counter.
            if (!QlmLicense.IsLicenseModelTrialLicense(licenseModel)) {
                if (!QlmLicense.IsLicenseModelSubscriptionLicense(licenseModel)) {
                    num += (long)increment;
                    if (num < 0L) {
                        num = 0L;
                    }
                    rowsAffected = affiliatesTableAdapter.UpdateNumPermKeysIssued(new long?(num5), new long?(num), this.AffiliateID);
                } else {
                    num3 += (long)increment;
                    if (num3 < 0L) {
                        num3 = 0L;
                    }
                    // This adapter method takes int parameters, so both long counts are cast down
                    // here.
                    rowsAffected = affiliatesTableAdapter.UpdateNumSubscriptionKeysIssued(new int?((int)num5), new int?((int)num3), this.AffiliateID);
                }
            } else {
                num2 += (long)increment;
                if (num2 < 0L) {
                    num2 = 0L;
                }
                rowsAffected = affiliatesTableAdapter.UpdateNumTrialKeysIssued(new long?(num5), new long?(num2), this.AffiliateID);
            }
            // The second log entry records the new total and the affected row count whether or not
            // the update succeeded.
            QlmUserGroupMgr.LogEvent(this.connectionString, Resources.Resources_QlmLicenseServerLib.AppEventLog, 10, QlmApp.EventType.Information, Resources.Resources_QlmLicenseServerLib.EventCategory_Transactions, "", string.Format(Resources.Resources_QlmLicenseServerLib.EventLogEntry_UpdateNumberOfIssuedKeys1, new object[]
            {
                this.AffiliateName,
                num5,
                rowsAffected
            }));
            // Zero affected rows means no Affiliates row matched this group's ID, and false is
            // returned.
            return rowsAffected != 0;
        }

        /// <summary>
        /// Splits the trimmed product string on semicolons and drops empty entries: "A;;B" gives A
        /// and B, and an unset list gives an empty array. Entries keep their inner spaces;
        /// CanSeeProduct trims each one before comparing.
        /// </summary>
        public string[] GetVisibleProductList()
        {
            return this.Products.Split(new char[]
            {
                ';'
            }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// A group whose raw ID equals GA_SuperAdmin, ignoring case, sees every product without
        /// looking at the list. Otherwise the product's trimmed full name must match a trimmed list
        /// entry ignoring case. The list is a parameter so that one GetVisibleProductList result
        /// can serve many checks.
        /// </summary>
        public bool CanSeeProduct(QlmProduct product, string[] productList)
        {
            bool result = false;
            if (string.Compare(this.affiliateID, "GA_SuperAdmin", true) == 0) {
                return true;
            }
            string value = product.FullName.Trim();
            for (int num = 0; num < productList.Length; num++)
            {
                string text = productList[num].Trim();
                if (string.Compare(value, text, true) == 0) { return true; }
            }
            return result;
        }

        /// <summary>
        /// Counts the releases recorded in key history for the activation key and allows activation
        /// while that count is at most the limit: with a limit of 2, 2 releases allow and 3 refuse.
        /// A null count is treated as 0. Any exception is logged and leaves the result false.
        /// </summary>
        public bool CanActivateLicense(string activationKey)
        {
            if (this.maxReactivationsPerKey == -1L) {
                return true;
            }
            bool result = false;
            try
            {
                LicenseKeysHistoryTableAdapter licenseKeysHistoryTableAdapter = new LicenseKeysHistoryTableAdapter();
                licenseKeysHistoryTableAdapter.Connection.ConnectionString = this.connectionString;
                int? numberOfReleasesPerActivationKey = licenseKeysHistoryTableAdapter.GetNumberOfReleasesPerActivationKey(activationKey);
                result = numberOfReleasesPerActivationKey.GetValueOrDefault() <= this.maxReactivationsPerKey;
            }
            catch (Exception ex)
            {
                QlmUserGroupMgr.LogEvent(this.connectionString, Resources.Resources_QlmLicenseServerLib.AppEventLog, 15, QlmApp.EventType.Error, Resources.Resources_QlmLicenseServerLib.EventCategory_LicenseDataErrors, "", ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Matches two IDs ignoring case, and treats null, empty and GA_SuperAdmin as one shared
        /// value. For example, Compare(null, "ga_superadmin") is true, while Compare("", "x") is
        /// false because only the first ID is in that shared set.
        /// </summary>
        public static bool Compare(string affiliateID1, string affiliateID2)
        {
            if (string.Compare(affiliateID1, affiliateID2, true) == 0) {
                return true;
            }
            bool flag = false;
            if (string.IsNullOrEmpty(affiliateID1) || string.Compare(affiliateID1, "GA_SuperAdmin", true) == 0) {
                flag = true;
            }
            bool flag2 = false;
            if (string.IsNullOrEmpty(affiliateID2) || string.Compare(affiliateID2, "GA_SuperAdmin", true) == 0) {
                flag2 = true;
            }
            if (flag && flag2) { return true; }
            return false;
        }

        /// <summary>
        /// The setter writes only when the value differs, which has the same effect as a plain
        /// assignment.
        /// </summary>
        public bool CanAccessLicenseServerEncryptionKeys
        {
            get { return this.canAccessLicenseServerEncryptionKeys;}
            set
            {
                if (canAccessLicenseServerEncryptionKeys != value)
                {
                    canAccessLicenseServerEncryptionKeys = value;
                }
            }
        }
    }
}
