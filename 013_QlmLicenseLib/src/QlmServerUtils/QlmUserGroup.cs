/*
 * Holds one affiliate user group's permission flags and key quotas, and checks and updates the
 * issued-key counters that back those quotas in the database. Per-computer counts live in an
 * affiliate-keys table, read through GetAffilateData and written by AddLicenseKey and
 * ReleaseLicense; group-wide counts live in an affiliates table, read by
 * GetTotalNumberOfIssuedKeys and written by UpdateNumberOfIssuedKeys. The CanGenerate methods only
 * read, so a caller checks first and then records the issued key through the matching update
 * method. Every limit uses -1 to mean no limit. Each database method uses the connectionString
 * field, which must come from the constructor's context or the ConnectionString setter before any
 * such call.
 */
using System;
using System.Xml.Serialization;
using System.Security.Principal;
using System.Data;
using QlmLicenseLib;
using QlmCommonLib;
using CalneLio;
using CalneLio.LicenseInfoDsTableAdapters;
using CalneLio.AffiliateKeysDsTableAdapters;
using CalneLio.AffiliatesDsTableAdapters;
using CalneLio.LicenseKeysHistoryDsTableAdapters;
using QlmServerHelper;

namespace QlmServerUtils
{
    /// <summary>
    /// XmlSerializer only writes public properties that have both a getter and a setter, so the
    /// write-only ConnectionString and the private fields without properties (qlmContext, the
    /// connection string) are not written to the group XML.
    /// </summary>
    [Serializable]
    [XmlRoot("QlmUserGroup")]
    public class QlmUserGroup : IComparable<QlmUserGroup>, IComparable
    {
        #region Comparable implementation

        /// <summary>
        /// Orders groups by the raw affiliateID field with culture-sensitive string comparison; a
        /// null other sorts before this instance, two null IDs are equal, and a null ID sorts
        /// before any non-null one. For example, IDs "b" and "a" give a positive result, so "a"
        /// sorts first.
        /// </summary>
        public int CompareTo(QlmUserGroup other)
        {
            if (other == null) return 1;
            if (affiliateID == null)
            {
                if (other.affiliateID == null) return 0;
            }
            if (affiliateID == null) return -1;
            if (other.affiliateID == null) return 1;
            // Both IDs are non-null here, and the setters and constructors trim them, so
            // surrounding spaces do not affect the order.
            return affiliateID.CompareTo(other.affiliateID);
        }

        public int CompareTo(object obj)
        {
            // The as cast turns any object that is not a QlmUserGroup into null, so comparing with
            // such an object returns 1, the same as comparing with null.
            return CompareTo(obj as QlmUserGroup);
        }
        #endregion Comparable implementation

        #region Properties

        private const string THIS_MODULE = "QlmUserGroup";

        /// <summary>
        /// Stored already trimmed by the setter and the constructors; CompareTo and CanSeeProduct
        /// read this field directly rather than the property.
        /// </summary>
        private string affiliateID;
        private string affiliateNewID;

        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        /// <summary>
        /// Affiliate ID for this group.
        /// </summary>
        public string AffiliateID
        {
            // A null field reads as an empty string, so callers that go through the property,
            // including every database lookup below, never see null.
            get { return affiliateID == null ? string.Empty : affiliateID.Trim(); }
            // The setter calls Trim on the incoming value, so assigning null throws
            // NullReferenceException.
            set { affiliateID = value.Trim(); }
        }


        /// <summary>
        /// Read and written like AffiliateID, but no method here uses it.
        /// </summary>
        public string AffiliateNewID
        {
            get { return affiliateNewID == null ? string.Empty : affiliateNewID.Trim(); }
            set { affiliateNewID = value.Trim(); }
        }


        private bool deleted;
        public bool Deleted
        {
            get { return deleted; }
            set { deleted = value; }
        }

        private string name;
        /// <summary>
        /// Affiliate Name for this group.
        /// </summary>
        public string AffiliateName
        {
            get { return name == null ? string.Empty : name.Trim(); }
            set { name = value.Trim(); }
        }

        /// <summary>
        /// Checked by AddLicenseKey and CanGenerateEvalKeys against the per-computer evaluation
        /// count in the affiliate-keys table; the check is skipped only when the value is exactly
        /// -1.
        /// </summary>
        private long maxEvalKeysPerComputerID
            = -1;
        /// <summary>
        /// Maximum evaluation keys per computer ID allowed. Default = -1. -1 = no limit.
        /// </summary>
        public long MaxEvalKeysPerComputerID
        {
            get { return maxEvalKeysPerComputerID; }
            set { maxEvalKeysPerComputerID = value; }
        }

        private long maxPermKeysPerComputerID
            = -1;
        /// <summary>
        /// Maximum permanent keys per computer ID allowed.  Default = -1. -1 = no limit.
        /// </summary>
        public long MaxPermKeysPerComputerID
        {
            get { return maxPermKeysPerComputerID; }
            set { maxPermKeysPerComputerID = value; }
        }

        /// <summary>
        /// Group-wide cap compared in CanGenerateKeys against the total stored in the affiliates
        /// table plus the number of keys requested.
        /// </summary>
        private long maxTotalKeys = -1;
        /// <summary>
        /// Maximum total number of keys allowed.  Default = -1. -1 = no limit.
        /// </summary>
        public long MaxTotalKeys
        {
            get { return maxTotalKeys; }
            set { maxTotalKeys = value; }
        }

        /// <summary>
        /// Together with the three type-specific counts below, this is a property value set by the
        /// constructor or by a caller; the checks in this class read the live counts from the
        /// database instead of these fields.
        /// </summary>
        private long numKeysIssued;
        /// <summary>
        /// Total number of keys issued
        /// </summary>
        public long NumKeysIssued
        {
            get { return numKeysIssued; }
            set { numKeysIssued =value; }
        }

        private long numPermKeysIssued;
        /// <summary>
        /// Total number of perm keys issued
        /// </summary>
        public long NumPermKeysIssued
        {
            get { return numPermKeysIssued; }
            set { numPermKeysIssued = value; }
        }

        private long numTrialKeysIssued;
        /// <summary>
        /// Total number of trial keys issued
        /// </summary>
        public long NumTrialKeysIssued
        {
            get { return numTrialKeysIssued; }
            set { numTrialKeysIssued = value; }
        }

        private long numSubscriptionKeysIssued;
        /// <summary>
        /// Total number of subscription keys issued
        /// </summary>
        public long NumSubscriptionKeysIssued
        {
            get { return numSubscriptionKeysIssued; }
            set { numSubscriptionKeysIssued = value; }
        }

        /// <summary>
        /// Defaults to true, and the permission flags below also default to true, so a group built
        /// with the parameterless constructor starts with every such permission granted.
        /// </summary>
        private bool editable = true;
        public bool Editable
        {
            get
            {
                return editable;
            }
            set
            {
                editable = value;
            }
        }

        private string products;
        /// <summary>
        /// Comma separated list of product names
        /// </summary>
        public string Products
        {
            // The getter trims, but the setter stores the value unchanged and accepts null, which
            // the getter then reads as an empty string.
            get { return products == null ? string.Empty : products.Trim(); }
            // GetVisibleProductList splits this value on semicolons, so entries must be separated
            // by ';' to be seen as separate products.
            set { products = value; }
        }
        /// <summary>
        /// Maximum number of perm keys that can be issued. Default = -1. -1 = no limit.
        /// </summary>
        private bool maintenancePlanEnabledByDefault = true;
        /// <summary>
        /// Group-wide cap for keys whose license model is neither trial nor subscription;
        /// CanGenerateKeys compares it with the stored permanent-key count plus the number
        /// requested.
        /// </summary>
        private long maxPermKeys = -1;
        public long MaxPermKeys
        {
            get { return maxPermKeys; }
            set { maxPermKeys = value; }
        }

        /// <summary>
        /// Maximum number of trial keys that can be issued. Default = -1. -1 = no limit.
        /// </summary>
        private long maxTrialKeys = -1;
        public long MaxTrialKeys
        {
            get { return maxTrialKeys; }
            set { maxTrialKeys = value; }
        }

        /// <summary>
        /// Group-wide cap checked in CanGenerateKeys when the license model is a subscription
        /// model.
        /// </summary>
        private long maxSubscriptionKeys = -1;
        public long MaxSubscriptionKeys
        {
            get { return maxSubscriptionKeys; }
            set { maxSubscriptionKeys = value; }
        }
        /// <summary>
        /// Minimum duration of trial keys that can be issued. Default = -1. -1 = no limit.
        /// </summary>
        private long minTrialDuration = -1;
        /// <summary>
        /// Only stored and exposed here; no method in this class compares a key's duration with
        /// this value or with MaxTrialDuration.
        /// </summary>
        public long MinTrialDuration
        {
            get { return minTrialDuration; }
            set { minTrialDuration = value; }
        }

        /// <summary>
        /// Maximum duration of trial keys that can be issued. Default = -1. -1 = no limit.
        /// </summary>
        private long maxTrialDuration = -1;
        public long MaxTrialDuration
        {
            get { return maxTrialDuration; }
            set { maxTrialDuration = value; }
        }

        /// <summary>
        /// Maximum activations in key that can be issued. Default = -1. -1 = no limit.
        /// </summary>
        private long maxActivationsInKey = -1;
        public long MaxActivationsInKey
        {
            get { return maxActivationsInKey; }
            set { maxActivationsInKey = value; }
        }

        /// <summary>
        /// -1 until a constructor or the CustomerID setter gives it a value.
        /// </summary>
        private int customerID = -1;
 
        private bool canCreateKeys = true;
        public bool CanCreateKeys
        {
            get { return canCreateKeys; }
            set { canCreateKeys = value; }
        }

        private bool canActivateKeys = true;
        public bool CanActivateKeys
        {
            get { return canActivateKeys; }
            set { canActivateKeys = value; }
        }
        private bool canReleaseKeys = true;
        public bool CanReleaseKeys
        {
            get { return canReleaseKeys; }
            set { canReleaseKeys = value; }
        }
        private bool canDeleteKeys = true;
        public bool CanDeleteKeys
        {
            get { return canDeleteKeys; }
            set { canDeleteKeys = value; }
        }
        private bool canRevokeKeys = true;
        public bool CanRevokeKeys
        {
            get { return canRevokeKeys; }
            set { canRevokeKeys = value; }
        }

        private bool canRenewSubscription = true;
        public bool CanRenewSubscription
        {
            get { return canRenewSubscription; }
            set { canRenewSubscription = value; }
        }
        private bool canCreateCustomers = true;
        public bool CanCreateCustomers
        {
            get { return canCreateCustomers; }
            set { canCreateCustomers = value; }
        }
        private bool canDeleteCustomers = true;
        public bool CanDeleteCustomers
        {
            get { return canDeleteCustomers; }
            set { canDeleteCustomers = value; }
        }
        private bool canExportKeys = true;
        public bool CanExportKeys
        {
            get { return canExportKeys; }
            set { canExportKeys = value; }
        }

        /// <summary>
        /// Unlike the other limits this defaults to 1000 rather than -1; CanActivateLicense allows
        /// activation while the history count for a key is at most this value, and -1 turns the
        /// check off.
        /// </summary>
        private long maxReactivationsPerKey = 1000;
        public long MaxReactivationsPerKey
        {
            get { return maxReactivationsPerKey; }
            set { maxReactivationsPerKey = value; }
        }



        private bool canSetExpiryDuration = true;
        public bool CanSetExpiryDuration
        {
            get { return canSetExpiryDuration; }
            set { canSetExpiryDuration = value; }
        }
        /// <summary>
        /// -1 by default; this class only stores the value.
        /// </summary>
        private long defaultExpiryDuration = -1;
        public long DefaultExpiryDuration
        {
            get { return defaultExpiryDuration; }
            set { defaultExpiryDuration = value; }
        }

        /// <summary>
        /// DateTime.MinValue is the default and stands for no date having been set.
        /// </summary>
        private DateTime maxExpiryDate = DateTime.MinValue;
        public DateTime MaxExpiryDate
        {
            get { return maxExpiryDate; }
            set { maxExpiryDate = value; }
        }

        private bool canSetExpiryDate = true;
        public bool CanSetExpiryDate
        {
            get { return canSetExpiryDate; }
            set { canSetExpiryDate = value; }
        }

        private bool canSetMaintenancePlan = true;
        public bool CanSetMaintenancePlan
        {
            get { return canSetMaintenancePlan; }
            set { canSetMaintenancePlan = value; }
        }
        /// <summary>
        /// Defaults to 365, stored in the same unit in which the caller supplies it; the class does
        /// not convert it.
        /// </summary>
        private long defaultMaintenancePlanDuration = 365;
        public long DefaultMaintenancePlanDuration
        {
            get { return defaultMaintenancePlanDuration; }
            set { defaultMaintenancePlanDuration = value; }
        }

        public bool MaintenancePlanEnabledByDefault
        {
            get { return maintenancePlanEnabledByDefault; }
            set { maintenancePlanEnabledByDefault = value; }
        }

        private bool canSetGenericLicense = true;
        public bool CanSetGenericLicense
        {
            get { return canSetGenericLicense; }
            set { canSetGenericLicense = value; }
        }
        private bool canSeeAllData = true;
        public bool CanSeeAllData
        {
            get { return canSeeAllData; }
            set { canSeeAllData = value; }
        }
        private bool canEditLicense = true;
        public bool CanEditLicense
        {
            get { return canEditLicense; }
            set { canEditLicense = value; }
        }

        private bool canSendMail = true;
        public bool CanSendMail
        {
            get { return canSendMail; }
            set { canSendMail = value; }
        }

        /// <summary>
        /// Both strings default to empty rather than null, so reading them never gives null unless
        /// null is assigned.
        /// </summary>
        private string searches = string.Empty;
        public string Searches
        {
            get { return searches; }
            set { searches = value; }
        }

        private string emailTemplates = string.Empty;
        public string EmailTemplates
        {
            get { return emailTemplates; }
            set { emailTemplates = value; }
        }

        /// <summary>
        /// Stored only; none of the key checks in this class reads it.
        /// </summary>
        private long maxKeysPerCustomer = -1;
        public long MaxKeysPerCustomer
        {
            get { return maxKeysPerCustomer; ; }
            set { maxKeysPerCustomer = value; }
        }



        private bool canSetFloatingSeats = true;
        public bool CanSetFloatingSeats
        {
            get { return canSetFloatingSeats; }
            set { canSetFloatingSeats = value; }
        }

        private bool canSetFeatures = true;
        public bool CanSetFeatures
        {
            get { return canSetFeatures; }
            set { canSetFeatures = value; }
        }

        private bool canSetProductProperties = true;
        public bool CanSetProductProperties
        {
            get { return canSetProductProperties; }
            set { canSetProductProperties = value; }
        }

        #endregion

        #region Constructors


        /// <summary>
        /// Needed by XmlSerializer, which requires a public parameterless constructor; a group
        /// built this way has no connection string until ConnectionString is set.
        /// </summary>
        public QlmUserGroup()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="qlmContext">Context</param>
        /// <param name="affiliateID">Affiliate ID</param>
        /// <param name="name">Name</param>
        /// <param name="maxEvalKeysPerComputerID">MaxEvalKeysPerComputerID</param>
        /// <param name="maxPermKeysPerComputerID">MaxPermKeysPerComputerID</param>
        /// <param name="maxTotalKeys">MaxTotalKeys</param>
        /// <param name="numKeysIssued">NumKeysIssued</param>
        /// <param name="products">Products</param>
        public QlmUserGroup(QlmContext qlmContext, string affiliateID, string name, long maxEvalKeysPerComputerID, 
            long maxPermKeysPerComputerID, long maxTotalKeys, long numKeysIssued, string products)
        {
            // Trim is called on the arguments directly, so a null affiliateID or name throws here.
            this.affiliateID = affiliateID.Trim();
            this.name = name.Trim();
            this.maxEvalKeysPerComputerID = maxEvalKeysPerComputerID;
            this.maxPermKeysPerComputerID = maxPermKeysPerComputerID;
            this.maxTotalKeys = maxTotalKeys;
            this.numKeysIssued = numKeysIssued;
            this.products = products;
            this.qlmContext = qlmContext;

            // The connection string is copied only when the context supplies a non-empty one;
            // otherwise the field keeps its empty initial value and the database methods will use
            // that.
            if (qlmContext != null  && !string.IsNullOrEmpty(qlmContext.ConnectionString))
                connectionString = qlmContext.ConnectionString;
        }

        private QlmContext qlmContext;

        /// <summary>
        /// Constructor
        /// </summary>
        public QlmUserGroup(
           QlmContext qlmContext,
           string affiliateID,
           string name,
           long maxEvalKeysPerComputerID,
           long maxPermKeysPerComputerID,
           long maxTotalKeys,
           long numKeysIssued,
           string products,
           bool canCreateKeys,
           bool canActivateKeys,
           bool canReleaseKeys,
           bool canDeleteKeys,
           bool canRevokeKeys,
           bool canRenewSubscription,
           bool canCreateCustomers,
           bool canDeleteCustomers,
           bool canExportKeys,
           long maxReactivationsPerKey,
           bool canSetExpiryDuration,
           long defaultExpiryDuration,
           bool canSetExpiryDate,
           bool canSetMaintenancePlan,
           long defaultMaintenancePlan,
           bool canSetGenericLicense,
           bool canSeeAllData,
           bool canEditLicense,
           bool maintenancePlanEnabledByDefault,
           bool canSendMail,
           string searches,
           string emailTemplates,
           long maxPermKeys,
           long maxTrialKeys,
           long minTrialDuration,
           long maxTrialDuration,
           long maxActivationsInKey,
           long maxKeysPerCustomer,
           bool canSetFloatingSeats,
           bool canSetFeatures,
           bool canSetProductProperties,
           DateTime maxExpiryDate,
        long maxSubscriptionKeys,
        int customerID,
        long numPermKeysIssued,
        long numTrialKeysIssued,
        long numSubscriptionKeysIssued,
        bool canViewAnalytics,
        bool canSeeAllOrganizations,
        bool canLoginToMobileApp,
        bool canAccessLicenseServerEncryptionKeys)
        {
            // The context and connection string are handled first, in the same way as in the
            // shorter constructor, before any field is copied from the parameters.
            this.qlmContext = qlmContext;
            if (qlmContext != null && !string.IsNullOrEmpty(qlmContext.ConnectionString))
                connectionString = qlmContext.ConnectionString;

            // As in the shorter constructor, null affiliateID or name throws on Trim.
            this.affiliateID = affiliateID.Trim();
            this.name = name.Trim();
            this.maxEvalKeysPerComputerID = maxEvalKeysPerComputerID;
            this.maxPermKeysPerComputerID = maxPermKeysPerComputerID;
            this.maxTotalKeys = maxTotalKeys;
            this.numKeysIssued = numKeysIssued;
            this.maxSubscriptionKeys = maxSubscriptionKeys;
            this.customerID = customerID;
            this.products = products;


            this.canCreateKeys = canCreateKeys;
            this.canActivateKeys = canActivateKeys;
            this.canRevokeKeys = canRevokeKeys;
            this.canRenewSubscription = canRenewSubscription;
            this.canReleaseKeys = canReleaseKeys;
            this.canDeleteKeys = canDeleteKeys;

            this.canReleaseKeys = canReleaseKeys;
            this.canDeleteKeys = canDeleteKeys;
            this.canCreateCustomers = canCreateCustomers;
            this.canDeleteCustomers = canDeleteCustomers;
            this.canExportKeys = canExportKeys;
            this.maxReactivationsPerKey = maxReactivationsPerKey;

            this.canSetExpiryDuration = canSetExpiryDuration;
            this.defaultExpiryDuration = defaultExpiryDuration;
            this.maxExpiryDate = maxExpiryDate;
            this.canSetExpiryDate = canSetExpiryDate;
            this.canSetMaintenancePlan = canSetMaintenancePlan;
            this.defaultMaintenancePlanDuration = defaultMaintenancePlan;

            this.canSetGenericLicense = canSetGenericLicense;
            this.canSetFeatures = canSetFeatures;
            this.canSetFloatingSeats = canSetFloatingSeats;
            this.canSetProductProperties = canSetProductProperties;
            this.canSeeAllData = canSeeAllData;
            this.canEditLicense = canEditLicense;
            this.maintenancePlanEnabledByDefault = maintenancePlanEnabledByDefault;

            this.canSendMail = canSendMail;

            this.searches = searches;
            this.emailTemplates = emailTemplates;

            this.maxPermKeys = maxPermKeys;
            this.maxTrialKeys = maxTrialKeys;
            this.maxSubscriptionKeys = maxSubscriptionKeys;
            this.minTrialDuration = minTrialDuration;
            this.maxTrialDuration = maxTrialDuration;
            this.maxActivationsInKey = maxActivationsInKey;

            this.numPermKeysIssued = numPermKeysIssued;
            this.numTrialKeysIssued = numTrialKeysIssued;
            this.numSubscriptionKeysIssued = numSubscriptionKeysIssued;

            this.maxKeysPerCustomer = maxKeysPerCustomer;

            this.canViewAnalytics = canViewAnalytics;
            this.canSeeAllOrganizations = canSeeAllOrganizations;
            this.canLoginToMobileApp = canLoginToMobileApp;
            this.canAccessLicenseServerEncryptionKeys = canAccessLicenseServerEncryptionKeys;
        }

        #endregion Constructors

        /// <summary>
        /// Returns the group's XML form from QlmServerUtils, the same text this class writes into
        /// event log entries.
        /// </summary>
        public override string ToString()
        {
            return QlmServerUtils.GenerateUserGroupXml(this);
        }


        private string connectionString = string.Empty;
        /// <summary>
        /// Write-only, so callers can point an existing group, for example one read from XML, at a
        /// database without the value being serialized back out.
        /// </summary>
        public string ConnectionString
        {
            set
            {
                connectionString = value;
            }
        }
        private bool selected;

        public int CustomerID
        {
            get { return customerID; }
            set { customerID = value; }
        }

        /// <summary>
        /// Get existing keys for a specific affiliate.
        /// </summary>
        ///<param name="computerID">Computer ID</param>
        /// <param name="numIssuedEvalKeys">Number of Eval Keys</param>
        /// <param name="numIssuedPermKeys">Number of Permanent Keys</param>
        /// <returns>True if record found</returns>
        public bool GetAffilateData(string computerID, ref long numIssuedEvalKeys, ref long numIssuedPermKeys)
        {
            // Looks up the row for this group's trimmed AffiliateID and the given computer ID;
            // only the first matching row is read.
            AffiliateKeysTableAdapter taAffiliates = new AffiliateKeysTableAdapter();
            taAffiliates.SetConnectionString(connectionString);
            AffiliateKeysDs.AffiliateKeysDataTable dtAffiliateKeysDataTable = new AffiliateKeysDs.AffiliateKeysDataTable();
            taAffiliates.FillByAffiliateIDandComputerID(dtAffiliateKeysDataTable, AffiliateID, computerID);

            bool retval = false;
            // When no row matches, the ref arguments are left as the caller passed them, and
            // callers in this class pass zeros, so an unknown computer counts as having no keys.
            if (dtAffiliateKeysDataTable.Rows.Count > 0)
            {
                AffiliateKeysDs.AffiliateKeysRow row = (AffiliateKeysDs.AffiliateKeysRow)dtAffiliateKeysDataTable.Rows[0];
                numIssuedEvalKeys = row.NumIssuedEvalKeys;
                numIssuedPermKeys = row.NumIssuedPermKeys;
                retval = true;
            }
            return retval;
        }

        /// <summary>
        /// Delete all keys for this affilate ID and computer ID.
        /// </summary>
        ///<param name="computerID">Computer ID</param>
        /// <returns>True if record found and deleted</returns>
        public bool DeleteKey(string computerID)
        {
            AffiliateKeysTableAdapter taAffiliates = new AffiliateKeysTableAdapter();
            taAffiliates.SetConnectionString(connectionString);
            // Returns true when the delete removed one or more rows, false when nothing matched.
            return taAffiliates.DeleteByAffilateIDandComputerID(AffiliateID, computerID) > 0;
        }



        /// <summary>
        /// Records one more evaluation or permanent key for a computer, enforcing the per-computer
        /// limits; ELicenseType.Trial counts as evaluation and every other type counts as
        /// permanent. An empty computerID returns true with no database work, while a null one
        /// throws on Length. Example: MaxEvalKeysPerComputerID is 2 and the stored evaluation count
        /// is 2; a trial request raises it to 3, which is more than 2, so errorMessage is set and
        /// false is returned without writing.
        /// </summary>
        public bool AddLicenseKey(
            string computerID,
            ELicenseType licenseType,
            int numLicenses,
            ref string errorMessage)
        {
            long numIssuedEvalKeys = 0;
            long numIssuedPermKeys = 0;
            if (computerID.Length == 0)
                return true;
            AffiliateKeysTableAdapter taAffiliates = new AffiliateKeysTableAdapter();
            taAffiliates.SetConnectionString(connectionString);
            bool found = GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);

            if (licenseType == ELicenseType.Trial)
                numIssuedEvalKeys++;
            else
                numIssuedPermKeys++;

            if (maxEvalKeysPerComputerID != -1
                && numIssuedEvalKeys > maxEvalKeysPerComputerID)
            {
                errorMessage = Strings.max_eval_key_per_computerID_exceeded;
                return false;
            }
            if (maxPermKeysPerComputerID != -1
                && numIssuedPermKeys > maxPermKeysPerComputerID)
            {
                errorMessage = Strings.max_perm_key_per_computerID_exceeded;
                return false;
            }
            // The counts were checked after incrementing, so with a limit of N the Nth key passes
            // and the next one is refused.
            taAffiliates.SetConnectionString(connectionString);

            long rowsAffected;
            // An existing row is updated with the new counts; otherwise a new row is inserted that
            // holds the counts just computed, such as 1 evaluation and 0 permanent for a first
            // trial key.
            if (found)
            {
                rowsAffected = taAffiliates.UpdateByAffiliateIDandComputerID(
                    numIssuedEvalKeys, numIssuedPermKeys, AffiliateID, computerID);
            }
            else
            {
                rowsAffected = taAffiliates.InsertAffiliateKeysRow(AffiliateID, computerID, numIssuedEvalKeys, numIssuedPermKeys);
            }
            // A failed write is logged with the group XML and computer ID, but errorMessage is
            // left unchanged in that case; only the limit checks above set it.
            if (rowsAffected <= 0)
            {
                QlmEventLogger.AddEventLogMessage(connectionString, Strings.cr_lic_key_msg, 20, QlmApp.EventType.Error, Strings.cr_lic_key_failed, "", QlmServerUtils.GenerateUserGroupXml(this) + "\n" + computerID);
            }

            return rowsAffected > 0;
        }

        /// <summary>
        /// Release a license key for a specific affiliate.
        /// </summary>
        ///<param name="computerID">Computer ID</param>
        ///<param name="licenseType">License type</param>
        ///<param name="errorMessage">return error message</param>
        /// <returns>True if license successfully released</returns>
        public bool ReleaseLicense(
            string computerID,
            ELicenseType licenseType,
            ref string errorMessage)
        {
            long grossNumIssuedEvalKeys = 0;
            long grossNumIssuedPermKeys = 0;

            // Reads the current per-computer counts, then lowers the count that matches the
            // license type by one, using the same trial versus other split as AddLicenseKey.
            bool found = GetAffilateData(computerID, ref grossNumIssuedEvalKeys, ref grossNumIssuedPermKeys);

            if (licenseType == ELicenseType.Trial)
                grossNumIssuedEvalKeys--;
            else
                grossNumIssuedPermKeys--;

            AffiliateKeysTableAdapter taAffiliates = new AffiliateKeysTableAdapter();
            taAffiliates.SetConnectionString(connectionString);

            long rowsAffected = 0;
            // Nothing is written when the computer has no row, so releasing a key for an unknown
            // computer returns false; errorMessage is never set by this method.
            if (found)
            {
                rowsAffected = taAffiliates.UpdateByAffiliateIDandComputerID(
                    grossNumIssuedEvalKeys,
                    grossNumIssuedPermKeys,
                    AffiliateID, computerID);
            }
            return rowsAffected > 0;
        }

        /// <summary>
        /// Decrement the number of issued keys.
        /// </summary>
        /// <param name="decrement">Number of keys to delete</param>
        /// <param name="licenseModel">License model</param>
        /// <returns>True if license key was deleted</returns>
        public bool DeleteLicense(int decrement, QlmLicenseLib.ELicenseModel licenseModel)
        {
            // Negates the count and hands it to UpdateNumberOfIssuedKeys, which clamps the stored
            // counts at zero; for example, a stored total of 3 with decrement 5 becomes 0, not -2.
            return UpdateNumberOfIssuedKeys(-decrement, licenseModel);
        }

        /// <summary>
        /// Get list of affiliate keys as a dataset.
        /// </summary>
        /// <returns>A dataset with the list of license keys</returns>
        public DataSet GetAffilateKeys()
        {
            DataSet dsData = new DataSet();
            qryLicenseInfoTableAdapter taQryLicense = new qryLicenseInfoTableAdapter();
            taQryLicense.SetConnectionString(connectionString);
            LicenseInfoDs.qryLicenseInfoDataTable dtqryLicenseInfoTableAdapter = new LicenseInfoDs.qryLicenseInfoDataTable();
            // Fills the license-info query rows for this group's AffiliateID, then copies them
            // into an array so they can be merged into a fresh DataSet.
            taQryLicense.FillByAffilateID(dtqryLicenseInfoTableAdapter, AffiliateID);
            DataRow[] drs = new DataRow[dtqryLicenseInfoTableAdapter.Rows.Count];
            int i = 0;
            foreach (DataRow dr in dtqryLicenseInfoTableAdapter.Rows)
            {
                drs[i++] = dr;
            }
            // When the affiliate has no license rows the method returns null rather than an empty
            // DataSet, so callers must check for null.
            if (dtqryLicenseInfoTableAdapter.Rows.Count > 0)
            {
                dsData.Merge(drs);
                return dsData;
            }
            return null;
        }

        #region Private functions

        /// <summary>
        /// Can generate Eval License key ?
        /// </summary>
        /// <param name="computerID">Computer ID</param>
        /// <param name="numLicenses">number of licenses</param>
        /// <param name="numIssuedEvalKeys">number of issues eval keys</param>
        /// <returns>True if within allowable limit</returns>
        public bool CanGenerateEvalKeys(
            string computerID,
            int numLicenses,
            out long numIssuedEvalKeys)
        {
            // good by default
            numIssuedEvalKeys = 0;
            // The lookup runs only when a per-computer evaluation limit is set and a computer ID
            // is given; otherwise the method returns true with the out count left at 0.
            if (maxEvalKeysPerComputerID != -1 && !string.IsNullOrEmpty(computerID))
            {
                long numIssuedPermKeys = 0;
                GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);

                // Unlike AddLicenseKey this checks before anything is incremented, so it uses >= ;
                // with limit 2 and 2 keys already stored it refuses, blocking the same third key
                // that AddLicenseKey would reject.
                if (numIssuedEvalKeys >= maxEvalKeysPerComputerID)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Check if more keys can be generated.
        /// </summary>
        /// <param name="computerID">Computer ID</param>
        /// <param name="numLicenses">number of licenses</param>
        /// <param name="numIssuedPermKeys">number of issues perm keys</param>
        /// <returns>True if keys can be issued</returns>
        public bool CanGeneratePermKeys(
            string computerID,
            int numLicenses,
            out long numIssuedPermKeys)
        {
            // good by default
            numIssuedPermKeys = 0;
            // Same shape as CanGenerateEvalKeys, but for the permanent-key limit and count;
            // without a limit or computer ID the out count stays 0 and true is returned.
            if (maxPermKeysPerComputerID != -1 && !string.IsNullOrEmpty(computerID))
            {
                long numIssuedEvalKeys = 0;
                GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);

                // With limit 1 and one permanent key already stored this returns false, matching
                // AddLicenseKey, which would raise the count to 2 and refuse.
                if (numIssuedPermKeys >= maxPermKeysPerComputerID)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks group-wide caps for issuing numberOfKeys more keys of the given model, without
        /// changing any count. The overall cap is always checked when set, and then only the one
        /// type cap that matches the model. The out flags report which type cap was hit; there is
        /// no out flag for the overall cap, so a false return with all three flags false means the
        /// total was exceeded.
        /// </summary>
        public bool CanGenerateKeys(
            int numberOfKeys,
            ELicenseModel licenseModel,
            out bool maxPermReached,
            out bool maxTrialReached,
            out bool maxSubscriptionReached,
            out long numKeysIssued,
            out long numPermKeysIssued,
            out long numTrialKeysIssued,
            out long numSubscriptionKeysIssued)
        {
            maxPermReached = false;
            maxTrialReached = false;
            maxSubscriptionReached = false;
            // When none of the four caps is set the database is not read at all, and the out
            // counts are 0 rather than the real issued counts.
            if (maxTotalKeys == -1 && maxPermKeys == -1 && maxTrialKeys == -1 && maxSubscriptionKeys == -1)
            {
                numKeysIssued = 0;
                numPermKeysIssued = 0;
                numTrialKeysIssued = 0;
                numSubscriptionKeysIssued = 0;
                maxPermReached = false;
                maxTrialReached = false;
                maxSubscriptionReached = false;
                return true;
            }

            // One affiliates-table read supplies the total and all three per-type counts used by
            // the checks below.
            numKeysIssued = GetTotalNumberOfIssuedKeys(out numPermKeysIssued, out numTrialKeysIssued, out numSubscriptionKeysIssued);

            // Adds the requested keys before comparing, so with MaxTotalKeys 10, 8 issued and 3
            // requested, 11 > 10 and the total cap is reached; requesting 2 gives exactly 10,
            // which is allowed.
            bool maxTotalReached = maxTotalKeys == -1 ? false : numKeysIssued + numberOfKeys > maxTotalKeys;

            // Trial is tested before subscription, and anything that is neither falls to the
            // permanent-key cap, the same order UpdateNumberOfIssuedKeys uses so a model is
            // counted and checked under the same type.
            if (licenseModel.IsTrial())
            {
                if (maxTrialKeys != -1)
                {
                    QlmEventLogger.AddEventLogMessage(connectionString, "OnlineSalesKit.CanGenerateKeys", 25, QlmApp.EventType.Information,
                        "QlmUserGroup.CanGenerateKeys", "",
                        "Checking license model: " + licenseModel + ", @ " + maxTrialKeys);
                    maxTrialReached = numTrialKeysIssued + numberOfKeys > maxTrialKeys;
                }
            }
            else if (licenseModel.IsSubscription())
            {
                if (maxSubscriptionKeys != -1)
                {
                    QlmEventLogger.AddEventLogMessage(connectionString, "OnlineSalesKit.CanGenerateKeys", 30, QlmApp.EventType.Information,
                        "QlmUserGroup.CanGenerateKeys", "",
                        "Checking license model: " + licenseModel + ", @ " + maxSubscriptionKeys);
                    maxSubscriptionReached = numSubscriptionKeysIssued + numberOfKeys > maxSubscriptionKeys;
                }
            }
            else
            {
                if (maxPermKeys != -1)
                {
                    QlmEventLogger.AddEventLogMessage(connectionString, "OnlineSalesKit.CanGenerateKeys", 35, QlmApp.EventType.Information,
                        "QlmUserGroup.CanGenerateKeys", "",
                        "Checking license model: " + licenseModel + ", @ " + maxPermKeys);
                    maxPermReached = numPermKeysIssued + numberOfKeys > maxPermKeys;
                }
            }

            // Any single reached cap refuses the whole request; none of the requested keys are
            // allowed when the batch would cross a cap.
            return !(maxTotalReached || maxPermReached || maxTrialReached || maxSubscriptionReached);
        }


        /// <summary>
        /// Get number of keys that are already issued.
        /// </summary>
        /// <returns>Number of keys</returns>
        public long GetTotalNumberOfIssuedKeys(out long numPermKeys, out long numTrialKeys, out long numSubscriptionKeys)
        {
            // All counts start at zero, so an affiliate with no row, or a column holding database
            // null, reports zero for that count.
            long? numKeys = 0;
            numPermKeys = 0;
            numTrialKeys = 0;
            numSubscriptionKeys = 0;
            AffiliatesTableAdapter taAffiliates = new AffiliatesTableAdapter();
            taAffiliates.SetConnectionString(connectionString);
            AffiliatesDs.AffiliatesDataTable affiliatesDataTable = taAffiliates.GetDataByAffiliateID(AffiliateID);

            AffiliatesDs.AffiliatesRow row = null;
            // Only the first row for the AffiliateID is read.
            if (affiliatesDataTable.Rows.Count > 0)
            {
                row = (AffiliatesDs.AffiliatesRow)affiliatesDataTable.Rows[0];
                if (!row.IsNumKeysIssuedNull()) numKeys = row.NumKeysIssued;
                if (!row.IsNumPermKeysIssuedNull()) numPermKeys = row.NumPermKeysIssued;
                if (!row.IsNumTrialKeysIssuedNull()) numTrialKeys = row.NumTrialKeysIssued;
                if (!row.IsNumSubscriptionKeysIssuedNull()) numSubscriptionKeys = row.NumSubscriptionKeysIssued;
            }
            return numKeys == null ? 0 : (long)numKeys;
        }

        /// <summary>
        /// Adds increment, which may be negative, to the stored total and to the one per-type count
        /// chosen by the license model, then writes both in a single adapter call. Negative stored
        /// values are first raised to zero, and each result is kept at zero or above. Example:
        /// stored total 5 and trial 2, increment -3 on a trial model gives total 2 and trial 0, not
        /// -1. Returns true when the update touched any row, so an affiliate with no row gives
        /// false.
        /// </summary>
        public bool UpdateNumberOfIssuedKeys(
            int increment,
            ELicenseModel licenseModel)
        {
            long grossNumIssuedKeys
                 = GetTotalNumberOfIssuedKeys(out long grossNumIssuedPermKeys, out long grossNumIssuedTrialKeys, out long grossNumIssuedSubscriptionKeys);
            if (grossNumIssuedKeys < 0) grossNumIssuedKeys = 0;
            if (grossNumIssuedPermKeys < 0) grossNumIssuedPermKeys = 0;
            if (grossNumIssuedTrialKeys < 0) grossNumIssuedTrialKeys = 0;
            if (grossNumIssuedSubscriptionKeys < 0) grossNumIssuedSubscriptionKeys = 0;

            long newKeysIssued = grossNumIssuedKeys + increment;
            if (newKeysIssued < 0) newKeysIssued = 0;

            // A failure while building or writing this first log entry is swallowed so that the
            // counter update below still runs.
            try
            {
                QlmEventLogger.AddEventLogMessage(connectionString, "QlmUserGroup.UpdateNumberOfIssuedKeys", 5, QlmApp.EventType.Information,
                    "BraterenFactory.cs.UpdateNumberOfIssuedKeys", "",
                    "Updating group: " + QlmServerUtils.GenerateUserGroupXml(this) + "@ " + newKeysIssued);
            }
            catch { }
            AffiliatesTableAdapter taAffiliates = new AffiliatesTableAdapter();
            taAffiliates.SetConnectionString(connectionString);
            int rowsAffected = 0;
            // The same trial, subscription, otherwise-permanent order as CanGenerateKeys decides
            // which per-type count moves with the total.
            if (licenseModel.IsTrial())
            {
                grossNumIssuedTrialKeys += increment;
                if (grossNumIssuedTrialKeys < 0) grossNumIssuedTrialKeys = 0;
                rowsAffected = taAffiliates.UpdateNumTrialKeysByAffiliateID(
                    newKeysIssued,
                    grossNumIssuedTrialKeys,
                    AffiliateID);
            }
            else if (licenseModel.IsSubscription())
            {
                grossNumIssuedSubscriptionKeys += increment;
                if (grossNumIssuedSubscriptionKeys < 0) grossNumIssuedSubscriptionKeys = 0;
                // This adapter method takes int arguments, so both counts are cast from long here,
                // unlike the trial and permanent calls.
                rowsAffected = taAffiliates.UpdateNumSubscriptionKeysByAffiliateID(
                    (int)newKeysIssued,
                    (int)grossNumIssuedSubscriptionKeys,
                    AffiliateID);
            }
            else
            {
                grossNumIssuedPermKeys += increment;
                if (grossNumIssuedPermKeys < 0) grossNumIssuedPermKeys = 0;
                rowsAffected = taAffiliates.UpdateNumPermKeysByAffiliateID(
                    newKeysIssued,
                    grossNumIssuedPermKeys,
                    AffiliateID);
            }

            // Logs the new total and the number of rows written; this call is outside any try
            // block.
            QlmEventLogger.AddEventLogMessage(connectionString, "QlmUserGroup.UpdateNumberOfIssuedKeys", 10, QlmApp.EventType.Information,
                "BraterenFactory.cs.UpdateNumberOfIssuedKeys", "",
                "Updated group: " + QlmServerUtils.GenerateUserGroupXml(this) + "@ " + newKeysIssued + "," + rowsAffected);
            return rowsAffected != 0;
        }
        /// <summary>
        /// Splits Products on semicolons and drops empty entries; for example "A; B;;C" gives "A",
        /// " B" and "C", with spaces kept, so CanSeeProduct trims each entry before comparing.
        /// </summary>
        public string[] GetVisibleProductList()
        {
            char[] sep = { ';' };
            return Products.Split(sep, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Can this affiliate see this product name?
        /// </summary>
        /// <param name="product">product</param>
        /// <param name="productList">product list</param>
        /// <returns>True if it can see</returns>
        public bool CanSeeProduct(QlmProduct product, string[] productList)
        {
            // An affiliate ID of "admin", in any letter case, sees every product whatever the list
            // holds.
            if (string.Compare(affiliateID, "admin", true) == 0) return true;

            // The product code and each list entry are trimmed and compared without regard to
            // case, so "abc" matches " ABC"; an empty list lets no non-admin group see anything.
            string prodCode = product.ProductCode.Trim();
            for (int i = 0; i < productList.Length; i++)
            {
                string prodCodeAffiliate = productList[i].Trim();
                if (string.Compare(prodCode, prodCodeAffiliate, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Can this user generate activation key?
        /// </summary>
        /// <param name="activationKey">Activation key</param>
        /// <returns>True is allowed</returns>
        public bool CanActivateLicense(string activationKey)
        {
            bool retval = false;
            try
            {
                // -1 turns the reactivation limit off, so the history table is not read.
                if (maxReactivationsPerKey == -1)
                {
                    return true;
                }
                LicenseKeysHistoryTableAdapter taHistory = new LicenseKeysHistoryTableAdapter();
                taHistory.SetConnectionString(connectionString);
                // Counts history rows for this activation key; a null result is turned into an int
                // by Utils.GetIntValueFromNullable before the comparison.
                int? numKeys = taHistory.GetNumHistoryKeys(activationKey);

                // Uses <= , so with the default limit of 1000 a key with 1000 history rows may
                // still be activated and one with 1001 may not.
                retval = Utils.GetIntValueFromNullable(numKeys) <= maxReactivationsPerKey;

            }
            catch (Exception e)
            {
                // Any exception is logged and the method returns false, so a database failure
                // denies activation.
                QlmEventLogger.AddEventLogMessage(connectionString, Strings.error_01, 15, QlmApp.EventType.Error, Strings.error_01_msg1, "", QlmLicenseLib.ExceptionHandler.ToString(e));
            }
            return retval;
        }

        #endregion Private functions

        /// <summary>
        /// Checks if affilate IDs are the same for this license key and those specified in the key.
        /// </summary>
        /// <param name="affiliateID1">Affiliate ID in key</param>
        /// <param name="affiliateID2">Affiliate ID to check (can be empty or null or 'admin')</param>
        /// <returns>True if everything is fine</returns>
        public static bool Compare(string affiliateID1, string affiliateID2)
        {
            // Equal IDs, compared without regard to case, match at once; this includes two null
            // values.
            if (string.Compare(affiliateID1, affiliateID2, true) == 0)
            {
                return true;
            }

            // Otherwise an ID that is null, empty or "admin" in any case counts as no affiliate,
            // and two such IDs match; for example ("", "ADMIN") returns true while ("a", null) and
            // ("a", "b") return false.
            bool isFirstNull = false;
            if (string.IsNullOrEmpty(affiliateID1) || string.Compare(affiliateID1, "admin", true) == 0) isFirstNull = true;
            bool isSecondNull = false;
            if (string.IsNullOrEmpty(affiliateID2) || string.Compare(affiliateID2, "admin", true) == 0) isSecondNull = true;
            if (isFirstNull && isSecondNull)
                return true;
            return false;
        }

        /// <summary>
        /// This flag and the three that follow default to false, unlike the permission flags in the
        /// properties region, which default to true; a group built with the parameterless
        /// constructor therefore lacks these four permissions.
        /// </summary>
        public bool CanViewAnalytics
        {
            get
            {
                return canViewAnalytics;
            }
            set
            {
                canViewAnalytics = value;
            }
        }
        bool canViewAnalytics;

        public bool CanSeeAllOrganizations
        {
            get
            {
                return canSeeAllOrganizations;
            }
            set
            {
                canSeeAllOrganizations = value;
            }
        }
        bool canSeeAllOrganizations;

        public bool CanLoginToMobileApp
        {
            get
            {
                return canLoginToMobileApp;
            }
            set
            {
                canLoginToMobileApp = value;
            }
        }
        bool canLoginToMobileApp;
        /// <summary>
        /// Set by the long constructor and the setter below.
        /// </summary>
        private bool canAccessLicenseServerEncryptionKeys;
        public bool CanAccessLicenseServerEncryptionKeys
        {
            get
            {
                return canAccessLicenseServerEncryptionKeys;
            }
            set
            {
                canAccessLicenseServerEncryptionKeys = value;
            }
        }
    }
}
