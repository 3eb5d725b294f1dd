using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Resources;
using System.Xml.Serialization;
using CalneLio;
using QlmLicenseLib;
using System.Globalization;
using AffiliateKeysDsTableAdapters = CalneLio.AffiliateKeysDsTableAdapters;
using AffiliatesDsTableAdapters = CalneLio.AffiliatesDsTableAdapters;
using LicenseInfoDsTableAdapters = CalneLio.LicenseInfoDsTableAdapters;
using LicenseKeysHistoryDsTableAdapters = CalneLio.LicenseKeysHistoryDsTableAdapters;

namespace QlmServerUtils
{
    #region QlmUserGroup
    /// <summary>Contains the data of a user group. A user group contains the list of users in that group.</summary>
    [XmlRoot("QlmUserGroup")]
    [Serializable]
    public class QlmUserGroup: IComparable<QlmUserGroup>, IComparable
    {
        /// <summary>
        /// Module name written with every log entry from this class.
        /// </summary>
        const string THIS_MODULE = "QlmUserGroup";
        private string affiliateID;
        private string affiliateNewID;
        private bool deleted;
        private string name;
        private long maxEvalKeysPerComputerID, maxPermKeysPerComputerID;
        private long maxTotalKeys;
        private long numKeysIssued, numPermKeysIssued, numTrialKeysIssued, numSubscriptionKeysIssued;
        private string products;
        private bool editable;
        private bool maintenancePlanEnabledByDefault;
        private bool selected;
        private long maxPermKeys, maxTrialKeys, maxSubscriptionKeys, minTrialDuration, maxTrialDuration;
        private long maxActivationsInKey;
        private int customerID;
        private bool canCreateKeys, canActivateKeys, canReleaseKeys, canDeleteKeys, canRevokeKeys, canRenewSubscription, canCreateCustomers, canDeleteCustomers, canExportKeys;
        private long maxReactivationsPerKey;
        private bool canSetExpiryDuration;
        private long defaultExpiryDuration;
        private DateTime maxExpiryDate;
        private bool canSetExpiryDate;
        private bool canSetMaintenancePlan;
        private long defaultMaintenancePlanDuration;
        private bool canSetGenericLicense;
        private bool canSeeAllData;
        private bool canEditLicense;
        private bool canSendMail;
        private string searches, emailTemplates;
        private long maxKeysPerCustomer;
        private bool canSetFloatingSeats;
        private bool canSetFeatures, canSetProductProperties;
        private bool canViewAnalytics;
        private bool canSeeAllOrganizations;
        private bool canLoginToMobileApp;

        /// <summary>
        /// Each database method creates its own table adapter and assigns this string to its
        /// connection.
        /// </summary>
        private string connectionString;
        private QlmServerHelper.QlmContext qlmContext;

        /// <summary>Compare two QlmUserGroup.</summary>
        /// <param name="other">other QlmUserGroup object.</param>
        /// <returns>0 if they are equal, &lt;0, or &gt; 0 otherwise.</returns>
        public int CompareTo(QlmUserGroup other)
        {
            // A null other sorts before this instance. A null affiliateID sorts before any
            // non-null one, and two nulls are equal.
            if (other == null)
                return 1;
            if (affiliateID == null)
            {
                if (other.affiliateID == null)
                    return 0;
                return -1;
            }
            if (other.affiliateID == null)
                return 1;
            // The raw field is compared with string.CompareTo, which is case-sensitive and
            // culture-aware. This is unlike the static Compare, which ignores case.
            return affiliateID.CompareTo(other.affiliateID);
        }

        /// <summary>Compare with an object.</summary>
        /// <param name="obj">a QlmUserGroup object.</param>
        /// <returns>0 if they are equal, &lt;0, or &gt; 0 otherwise.</returns>
        public int CompareTo(object obj)
        {
            // An object that is not a QlmUserGroup becomes null through the cast and compares as 1
            // instead of throwing.
            return CompareTo(obj as QlmUserGroup);
        }

        /// <summary>Is it a selected affiliate in the list.</summary>
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }
        /// <summary>The affiliate identifier. There must exist users in the user table with the affiliate ID as the user ID.</summary>
        public string AffiliateID
        {
            get { return string.IsNullOrEmpty(affiliateID) ? string.Empty : affiliateID.Trim(); }
            // value must not be null, because Trim is called on it. The getter never returns null.
            set { affiliateID = value.Trim(); }
        }
        /// <summary>The new affiliate identifier. This id will replace the current id.</summary>
        public string AffiliateNewID
        {
            get { return string.IsNullOrEmpty(affiliateNewID) ? string.Empty : affiliateNewID.Trim(); }
            set { affiliateNewID = value.Trim(); }
        }
        /// <summary>Was this affiliate deleted.</summary>
        public bool Deleted
        {
            get { return deleted; }
            set { deleted = value; }
        }
        /// <summary>The affiliate name.</summary>
        public string AffiliateName
        {
            get { return string.IsNullOrEmpty(name) ? string.Empty : name.Trim(); }
            set { name = value.Trim(); }
        }
        /// <summary>The maximum evaluation keys the affiliate can generate per computer. If negative, unlimited keys.</summary>
        public long MaxEvalKeysPerComputerID
        {
            get { return maxEvalKeysPerComputerID; }
            set { maxEvalKeysPerComputerID = value; }
        }
        /// <summary>The maximum permanent keys the affiliate can generate per computer. If negative, unlimited keys.</summary>
        public long MaxPermKeysPerComputerID
        {
            get { return maxPermKeysPerComputerID; }
            set { maxPermKeysPerComputerID = value; }
        }
        /// <summary>The maximum total keys the affiliate can generate. If negative, unlimited keys.</summary>
        public long MaxTotalKeys
        {
            get { return maxTotalKeys; }
            set { maxTotalKeys = value; }
        }
        /// <summary>The total number of keys issued by that affiliate so far.</summary>
        public long NumKeysIssued
        {
            get { return numKeysIssued; }
            set { numKeysIssued = value; }
        }
        /// <summary>The total number of permanent keys issued by that affiliate so far.</summary>
        public long NumPermKeysIssued
        {
            get { return numPermKeysIssued; }
            set { numPermKeysIssued = value; }
        }
        /// <summary>The total number of trial keys issued by that affiliate so far.</summary>
        public long NumTrialKeysIssued
        {
            get { return numTrialKeysIssued; }
            set { numTrialKeysIssued = value; }
        }
        /// <summary>The total number of subscription keys issued by that affiliate so far.</summary>
        public long NumSubscriptionKeysIssued
        {
            get { return numSubscriptionKeysIssued; }
            set { numSubscriptionKeysIssued = value; }
        }
        /// <summary>True if it is possible to modify the data of this user group, False otherwise (AdminAffiliaties cannot be edited).</summary>
        public bool Editable
        {
            get { return editable; }
            set { editable = value; }
        }
        /// <summary>\brief The list of products that the user can create licenses for, separated by a VisibleProductListItemSeparator (currently: ","). If empty, the user can see all products that exist in the product database.
        /// If not empty, the user can only use those products in license operations. Products not listed here cannot be created, even if they are in the product database.</summary>
        public string Products
        {
            get { return string.IsNullOrEmpty(products) ? string.Empty : products.Trim(); }
            // Unlike the other string setters, the value is stored as given; trimming happens only
            // on read. The whole string is trimmed, not each item.
            set { products = value; }
        }
        /// <summary>The maximum permanent keys that the user can create. If negative, unlimited keys.</summary>
        public long MaxPermKeys
        {
            get { return maxPermKeys; }
            set { maxPermKeys = value; }
        }
        /// <summary>The maximum trial keys that the user can create. If negative, unlimited keys.</summary>
        public long MaxTrialKeys
        {
            get { return maxTrialKeys; }
            set { maxTrialKeys = value; }
        }
        /// <summary>The maximum subscription keys that the user can create. If negative, unlimited keys.</summary>
        public long MaxSubscriptionKeys
        {
            get { return maxSubscriptionKeys; }
            set { maxSubscriptionKeys = value; }
        }
        /// <summary>The minimum trial duration. If negative, the user can create evaluation keys with any valid expiry date. If positive or 0, the user can only create evaluation keys for a duration equal to or greater than this minimum in days (if 0, the expiry is set to 5 minutes)</summary>
        public long MinTrialDuration
        {
            get { return minTrialDuration; }
            set { minTrialDuration = value; }
        }
        /// <summary>The maximum trial duration. If negative, the user can create evaluation keys with any valid expiry date. If positive or 0, the user can only create evaluation keys for a duration equal to or less than this maximum in days.</summary>
        public long MaxTrialDuration
        {
            get { return maxTrialDuration; }
            set { maxTrialDuration = value; }
        }
        /// <summary>The maximum number of activations in a key. If negative, unlimited activations. If not, the user cannot create keys that have more activation count than this number.</summary>
        public long MaxActivationsInKey
        {
            get { return maxActivationsInKey; }
            set { maxActivationsInKey = value; }
        }
        /// <summary>True if the user can create keys, False otherwise.</summary>
        public bool CanCreateKeys
        {
            get { return canCreateKeys; }
            set { canCreateKeys = value; }
        }
        /// <summary>True if the user can activate keys, False otherwise.</summary>
        public bool CanActivateKeys
        {
            get { return canActivateKeys; }
            set { canActivateKeys = value; }
        }
        /// <summary>True if the user can release keys, False otherwise.</summary>
        public bool CanReleaseKeys
        {
            get { return canReleaseKeys; }
            set { canReleaseKeys = value; }
        }
        /// <summary>True if the user can delete keys, False otherwise.</summary>
        public bool CanDeleteKeys
        {
            get { return canDeleteKeys; }
            set { canDeleteKeys = value; }
        }
        /// <summary>True if the user can revoke keys, False otherwise.</summary>
        public bool CanRevokeKeys
        {
            get { return canRevokeKeys; }
            set { canRevokeKeys = value; }
        }
        /// <summary>True if the user can renew subscription keys, False otherwise.</summary>
        public bool CanRenewSubscription
        {
            get { return canRenewSubscription; }
            set { canRenewSubscription = value; }
        }
        /// <summary>True if the user can create customers, False otherwise.</summary>
        public bool CanCreateCustomers
        {
            get { return canCreateCustomers; }
            set { canCreateCustomers = value; }
        }
        /// <summary>True if the user can delete customers, False otherwise.</summary>
        public bool CanDeleteCustomers
        {
            get { return canDeleteCustomers; }
            set { canDeleteCustomers = value; }
        }
        /// <summary>True if the user can export permanent keys, False otherwise.</summary>
        public bool CanExportKeys
        {
            get { return canExportKeys; }
            set { canExportKeys = value; }
        }
        /// <summary>The maximum number of reactivations that the key can have. If negative, unlimited reactivations. If not, the user cannot create keys that have more release/resend count than this number.</summary>
        public long MaxReactivationsPerKey
        {
            get { return maxReactivationsPerKey; }
            set { maxReactivationsPerKey = value; }
        }
        /// <summary>True if can decide the expiry period, False otherwise.</summary>
        public bool CanSetExpiryDuration
        {
            get { return canSetExpiryDuration; }
            set { canSetExpiryDuration = value; }
        }
        /// <summary>The default expiry period if the user cannot decide (if the user can set the expiry period at a future date, set this to a negative value as it will not be used).</summary>
        public long DefaultExpiryDuration
        {
            get { return defaultExpiryDuration; }
            set { defaultExpiryDuration = value; }
        }
        /// <summary>The maximum expiry date that the user can set.</summary>
        public DateTime MaxExpiryDate
        {
            get { return maxExpiryDate; }
            set { maxExpiryDate = value; }
        }
        /// <summary>True if can decide the expiry date, False otherwise.</summary>
        public bool CanSetExpiryDate
        {
            get { return canSetExpiryDate; }
            set { canSetExpiryDate = value; }
        }
        /// <summary>True if can decide the maintenance plan, False otherwise.</summary>
        public bool CanSetMaintenancePlan
        {
            get { return canSetMaintenancePlan; }
            set { canSetMaintenancePlan = value; }
        }
        /// <summary>The default maintenance plan expiry period if the user cannot decide (if the user can set the expiry period at a future date, set this to a negative value as it will not be used).</summary>
        public long DefaultMaintenancePlanDuration
        {
            get { return defaultMaintenancePlanDuration; }
            set { defaultMaintenancePlanDuration = value; }
        }
        /// <summary>True if the maintenance plan is enabled by default, False otherwise.</summary>
        public bool MaintenancePlanEnabledByDefault
        {
            get { return maintenancePlanEnabledByDefault; }
            set { maintenancePlanEnabledByDefault = value; }
        }
        /// <summary>True if can generate generic license files with no data like user name and license key, False otherwise.</summary>
        public bool CanSetGenericLicense
        {
            get { return canSetGenericLicense; }
            set { canSetGenericLicense = value; }
        }
        /// <summary>True if see all data i.e. data of any user, False if only see data of associated users (in the case of a subaffiliate).</summary>
        public bool CanSeeAllData
        {
            get { return canSeeAllData; }
            set { canSeeAllData = value; }
        }
        /// <summary>True if can edit the license data</summary>
        public bool CanEditLicense
        {
            get { return canEditLicense; }
            set { canEditLicense = value; }
        }
        /// <summary>True if can send mails.</summary>
        public bool CanSendMail
        {
            get { return canSendMail; }
            set { canSendMail = value; }
        }
        /// <summary>Desfined searches, separated by ;</summary>
        public string Searches
        {
            get { return searches; }
            set { searches = value; }
        }
        /// <summary>Desfined email templates, separated by ;</summary>
        public string EmailTemplates
        {
            get { return emailTemplates; }
            set { emailTemplates = value; }
        }
        /// <summary>The maximum keys the affiliate can add per customer. If negative, unlimited keys.</summary>
        public long MaxKeysPerCustomer
        {
            get { return maxKeysPerCustomer; }
            set { maxKeysPerCustomer = value; }
        }
        /// <summary>True if can set the number of floating seats, False otherwise.</summary>
        public bool CanSetFloatingSeats
        {
            get { return canSetFloatingSeats; }
            set { canSetFloatingSeats = value; }
        }
        /// <summary>True if can set the user settings features, False otherwise.</summary>
        public bool CanSetFeatures
        {
            get { return canSetFeatures; }
            set { canSetFeatures = value; }
        }
        /// <summary>True if can set the product properties, False otherwise.</summary>
        public bool CanSetProductProperties
        {
            get { return canSetProductProperties; }
            set { canSetProductProperties = value; }
        }
        /// <summary>True if can view analytics.</summary>
        public bool CanViewAnalytics
        {
            get { return canViewAnalytics; }
            set { canViewAnalytics = value; }
        }
        /// <summary>True if can see all organizations.</summary>
        public bool CanSeeAllOrganizations
        {
            get { return canSeeAllOrganizations; }
            set { canSeeAllOrganizations = value; }
        }
        /// <summary>True if can log into the mobile application.</summary>
        public bool CanLoginToMobileApp
        {
            get { return canLoginToMobileApp; }
            set { canLoginToMobileApp = value; }
        }
        bool canAccessLicenseServerEncryptionKeys;
        /// <summary>True if can access the license server encryption keys.</summary>
        public bool CanAccessLicenseServerEncryptionKeys
        {
            get { return canAccessLicenseServerEncryptionKeys; }
            set { canAccessLicenseServerEncryptionKeys = value; }
        }

        /// <summary>Instansiate a default QlmUserGroup object.</summary>
        public QlmUserGroup()
        {
            // -1 means no limit for every count and duration set here. Permissions default to
            // true, except the ones not listed here, such as CanSeeAllData and CanViewAnalytics,
            // which keep the default false.
            maxEvalKeysPerComputerID = -1;
            maxPermKeysPerComputerID = -1;
            maxTotalKeys = -1;
            editable = true;
            maintenancePlanEnabledByDefault = true;
            maxPermKeys = -1;
            maxTrialKeys = -1;
            maxSubscriptionKeys = -1;
            minTrialDuration = -1;
            maxTrialDuration = -1;
            maxActivationsInKey = -1;
            customerID = -1;
            canCreateKeys = true;
            canActivateKeys = true;
            canReleaseKeys = true;
            canDeleteKeys = true;
            canRevokeKeys = true;
            canRenewSubscription = true;
            canCreateCustomers = true;
            canDeleteCustomers = true;
            canExportKeys = true;
            maxReactivationsPerKey = BlobArrayReader.GetInt32(16);
            canSetExpiryDuration = true;
            defaultExpiryDuration = -1;
            maxExpiryDate = DateTime.MinValue;
            canSetExpiryDate = true;
            canSetMaintenancePlan = true;
            defaultMaintenancePlanDuration = BlobArrayReader.GetInt32(22);
            canSetGenericLicense = true;
            canEditLicense = true;
            canSendMail = true;
            searches = string.Empty;
            emailTemplates = string.Empty;
            maxKeysPerCustomer = -1;
            canSetFloatingSeats = true;
            canSetFeatures = true;
            canSetProductProperties = true;
            connectionString = string.Empty;
        }
        /// <summary>Instansiate a new QlmUserGroup object.</summary>
        public QlmUserGroup(QlmServerHelper.QlmContext qlmContext, string affiliateID, string name, long maxEvalKeysPerComputerID, long maxPermKeysPerComputerID, long maxTotalKeys, long numKeysIssued, string products)
        {
            // The same defaults as the parameterless constructor are applied first. Only the
            // fields passed in are then overwritten.
            this.maxEvalKeysPerComputerID = -1;
            this.maxPermKeysPerComputerID = -1;
            this.maxTotalKeys = -1;
            editable = true;
            maintenancePlanEnabledByDefault = true;
            maxPermKeys = -1;
            maxTrialKeys = -1;
            maxSubscriptionKeys = -1;
            minTrialDuration = -1;
            maxTrialDuration = -1;
            maxActivationsInKey = -1;
            customerID = -1;
            canCreateKeys = true;
            canActivateKeys = true;
            canReleaseKeys = true;
            canDeleteKeys = true;
            canRevokeKeys = true;
            canRenewSubscription = true;
            canCreateCustomers = true;
            canDeleteCustomers = true;
            canExportKeys = true;
            maxReactivationsPerKey = BlobArrayReader.GetInt32(16);
            canSetExpiryDuration = true;
            defaultExpiryDuration = -1;
            maxExpiryDate = DateTime.MinValue;
            canSetExpiryDate = true;
            canSetMaintenancePlan = true;
            defaultMaintenancePlanDuration = BlobArrayReader.GetInt32(22);
            canSetGenericLicense = true;
            canEditLicense = true;
            canSendMail = true;
            searches = string.Empty;
            emailTemplates = string.Empty;
            maxKeysPerCustomer = -1;
            canSetFloatingSeats = true;
            canSetFeatures = true;
            canSetProductProperties = true;
            connectionString = string.Empty;
            this.qlmContext = qlmContext;
            // The connection string is taken only from a non-null context with a non-empty
            // ConnectionString. Otherwise it stays empty until the ConnectionString setter is
            // used.
            if (qlmContext != null)
            {
                if (!string.IsNullOrEmpty(qlmContext.ConnectionString))
                    connectionString = qlmContext.ConnectionString;
            }
            // affiliateID and name must not be null, because Trim is called on them. products is
            // stored untrimmed.
            this.affiliateID = affiliateID.Trim();
            this.name = name.Trim();
            this.maxEvalKeysPerComputerID = maxEvalKeysPerComputerID;
            this.maxPermKeysPerComputerID = maxPermKeysPerComputerID;
            this.maxTotalKeys = maxTotalKeys;
            this.numKeysIssued = numKeysIssued;
            this.products = products;
        }
        /// <summary>Instansiate a new QlmUserGroup object.</summary>
        public QlmUserGroup(QlmServerHelper.QlmContext qlmContext, string affiliateID, string name, long maxEvalKeysPerComputerID, long maxPermKeysPerComputerID, long maxTotalKeys, long numKeysIssued, string products,
                            bool canCreateKeys, bool canActivateKeys, bool canReleaseKeys, bool canDeleteKeys, bool canRevokeKeys, bool canRenewSubscription, bool canCreateCustomers, bool canDeleteCustomers, bool canExportKeys, long maxReactivationsPerKey,
                            bool canSetExpiryDuration, long defaultExpiryDuration, bool canSetExpiryDate, bool canSetMaintenancePlan, long defaultMaintenancePlan, bool canSetGenericLicense, bool canSeeAllData, bool canEditLicense, bool maintenancePlanEnabledByDefault, bool canSendMail, string searches, string emailTemplates, long maxPermKeys, long maxTrialKeys, long minTrialDuration, long maxTrialDuration, long maxActivationsInKey, long maxKeysPerCustomer,
                            bool canSetFloatingSeats, bool canSetFeatures, bool canSetProductProperties, DateTime maxExpiryDate, long maxSubscriptionKeys, int customerID, long numPermKeysIssued, long numTrialKeysIssued, long numSubscriptionKeysIssued, bool canViewAnalytics, bool canSeeAllOrganizations, bool canLoginToMobileApp, bool canAccessLicenseServerEncryptionKeys)
        {
            // Every default below is overwritten by a parameter, except editable, which is not a
            // parameter and stays true.
            this.maxEvalKeysPerComputerID = -1;
            this.maxPermKeysPerComputerID = -1;
            this.maxTotalKeys = -1;
            this.editable = true;
            this.maintenancePlanEnabledByDefault = true;
            this.maxPermKeys = -1;
            this.maxTrialKeys = -1;
            this.maxSubscriptionKeys = -1;
            this.minTrialDuration = -1;
            this.maxTrialDuration = -1;
            this.maxActivationsInKey = -1;
            this.customerID = -1;
            this.canCreateKeys = true;
            this.canActivateKeys = true;
            this.canReleaseKeys = true;
            this.canDeleteKeys = true;
            this.canRevokeKeys = true;
            this.canRenewSubscription = true;
            this.canCreateCustomers = true;
            this.canDeleteCustomers = true;
            this.canExportKeys = true;
            this.maxReactivationsPerKey = BlobArrayReader.GetInt32(16);
            this.canSetExpiryDuration = true;
            this.defaultExpiryDuration = -1;
            this.maxExpiryDate = DateTime.MinValue;
            this.canSetExpiryDate = true;
            this.canSetMaintenancePlan = true;
            this.defaultMaintenancePlanDuration = BlobArrayReader.GetInt32(22);
            this.canSetGenericLicense = true;
            this.canEditLicense = true;
            this.canSendMail = true;
            this.searches = string.Empty;
            this.emailTemplates = string.Empty;
            this.maxKeysPerCustomer = -1;
            this.canSetFloatingSeats = true;
            this.canSetFeatures = true;
            this.canSetProductProperties = true;
            this.connectionString = string.Empty;
            this.qlmContext = qlmContext;
            if (qlmContext != null)
            {
                if (!string.IsNullOrEmpty(qlmContext.ConnectionString))
                    connectionString = qlmContext.ConnectionString;
            }
            // affiliateID and name must not be null, because Trim is called on them.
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
            this.canViewAnalytics = canViewAnalytics;
            this.canSeeAllOrganizations = canSeeAllOrganizations;
            this.canLoginToMobileApp = canLoginToMobileApp;
            this.canAccessLicenseServerEncryptionKeys = canAccessLicenseServerEncryptionKeys;
        }

        /// <summary>Return a string which represents the current object</summary>
        /// <returns>A string</returns>
        public override string ToString()
        {
            // Never null: an unset name gives an empty string.
            return AffiliateName;
        }

        /// <summary>
        /// Write-only, so XmlSerializer skips it, and neither the connection string nor the context
        /// travels with a serialized group. After deserialization or the parameterless constructor,
        /// it must be set here before any database method is called.
        /// </summary>
        public string ConnectionString
        {
            set { connectionString = value; }
        }
        /// <summary>The customer ID this affiliate is associated with. -1 if none.</summary>
        public int CustomerID
        {
            get { return customerID; }
            set { customerID = value; }
        }

        #region methods

        #region connection and database
        /// <summary>Get the number of evaluation and permanent keys issued by this affiliate for a computer ID.</summary>
        /// <returns>True if successful, false otherwise.</returns>
        public bool GetAffilateData(string computerID, ref long numIssuedEvalKeys, ref long numIssuedPermKeys)
        {
            // Only the first matching row is used. When no row is found the ref arguments are left
            // untouched, so callers must initialise them, as AddLicenseKey does with 0.
            bool result = false;
            AffiliateKeysDsTableAdapters.AffiliateKeysTableAdapter adapter = new AffiliateKeysDsTableAdapters.AffiliateKeysTableAdapter();
            adapter.Connection.ConnectionString = connectionString;
            AffiliateKeysDs.AffiliateKeysDataTable dataTable = new AffiliateKeysDs.AffiliateKeysDataTable();
            adapter.FillByComputerID(dataTable, computerID);
            foreach (AffiliateKeysDs.AffiliateKeysRow row in dataTable.Rows)
            {
                // Rows of other affiliates for the same computer are skipped.
                if (string.Compare(Convert.ToString(row["AffiliateID"]).Trim(), AffiliateID, true) != 0)
                    continue;
                numIssuedEvalKeys = row.NumIssuedEvalKeys;
                numIssuedPermKeys = row.NumIssuedPermKeys;
                result = true;
                break;
            }
            return result;
        }
        /// <summary>Delete the affiliate keys of a computer ID from the database.</summary>
        /// <returns>True if successful, false otherwise.</returns>
        public bool DeleteKey(string computerID)
        {
            AffiliateKeysDsTableAdapters.AffiliateKeysTableAdapter adapter = new AffiliateKeysDsTableAdapters.AffiliateKeysTableAdapter();
            adapter.Connection.ConnectionString = connectionString;
            AffiliateKeysDs.AffiliateKeysDataTable dataTable = new AffiliateKeysDs.AffiliateKeysDataTable();
            // Deletion is restricted to this affiliate and computer. The method returns true only
            // if at least one row was removed.
            int numKeysRemoved = adapter.DeleteByComputerID(AffiliateID, computerID);
            return numKeysRemoved > 0;
        }

        /// <summary>Add an affiliate ID and activation key in the database.</summary>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddLicenseKey(string computerID, QlmLicenseLib.ELicenseType licenseType, int numLicenses, ref string errorMessage)
        {
            // An empty computer ID skips per-computer counting and reports success without
            // touching the database. A null computer ID throws here because Length is read
            // directly.
            if (computerID.Length == 0)
                return true;
            long numIssuedEvalKeys = 0, numIssuedPermKeys = 0;
            int result;
            // Whether a row was found decides below between updating the existing per-computer row
            // and inserting a new one.
            bool found = GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);
            // Every license type other than LICENSE_TRIAL is counted in the permanent column for
            // this computer.
            if (licenseType == QlmLicenseLib.ELicenseType.LICENSE_TRIAL)
                ++numIssuedEvalKeys;
            else
                ++numIssuedPermKeys;
            // Counts are raised before the check, so the limit is inclusive. With
            // MaxEvalKeysPerComputerID = 3 and 2 keys already issued, the new count is 3 and
            // passes; with 3 issued it becomes 4 and is refused. Only -1 skips the check.
            if ((MaxEvalKeysPerComputerID != -1) && (numIssuedEvalKeys > MaxEvalKeysPerComputerID))
            {
                errorMessage = QlmServerUtilsResources.Res_NoMoreEvalKeys;
                return false;
            }
            if ((MaxPermKeysPerComputerID != -1) && (numIssuedPermKeys > MaxPermKeysPerComputerID))
            {
                errorMessage = QlmServerUtilsResources.Res_NoMorePermKeys;
                return false;
            }
            AffiliateKeysDsTableAdapters.AffiliateKeysTableAdapter adapter = new AffiliateKeysDsTableAdapters.AffiliateKeysTableAdapter();
            adapter.Connection.ConnectionString = connectionString;
            // Only the per-computer table is written here. The affiliate's total counts are kept
            // separately by UpdateNumberOfIssuedKeys.
            if (found)
            {
                result = adapter.UpdateNumberOfKeysIssued(numIssuedEvalKeys, numIssuedPermKeys, AffiliateID, computerID);
            }
            else
            {
                result = adapter.InsertQuery(this.AffiliateID, computerID, numIssuedEvalKeys, numIssuedPermKeys);
            }
            // Zero rows affected is logged and reported as false. errorMessage is not set in this
            // case, only for limit failures.
            if (result <= 0)
            {
                QlmUserGroupMgr.LogEvent(connectionString, THIS_MODULE, BlobArrayReader.GetInt32(148), QlmApp.EventType.Error, ResourceStrings.GetString(160615), "", string.Format(CultureInfo.CurrentCulture, ResourceStrings.GetString(161260), AffiliateName, computerID));
            }
            return result > 0;
        }
        /// <summary>Release a license, this decrements the number of keys issued to that client.</summary>
        /// <returns>True if successful.</returns>
        public bool ReleaseLicense(string computerID, QlmLicenseLib.ELicenseType licenseType, ref string errorMessage)
        {
            long numIssuedEvalKeys = 0, numIssuedPermKeys = 0;
            bool found = GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);
            if (licenseType == QlmLicenseLib.ELicenseType.LICENSE_TRIAL)
                --numIssuedEvalKeys;
            else
                --numIssuedPermKeys;
            AffiliateKeysDsTableAdapters.AffiliateKeysTableAdapter adapter = new AffiliateKeysDsTableAdapters.AffiliateKeysTableAdapter();
            adapter.Connection.ConnectionString = connectionString;
            int result = 0;
            // With no existing row for the computer, nothing is written and false is returned.
            if (found)
            {
                result = adapter.UpdateNumberOfKeysIssued(numIssuedEvalKeys, numIssuedPermKeys, AffiliateID, computerID);
            }
            return result > 0;
        }

        /// <summary>Delete an affiliate key in the database.</summary>
        /// <returns>True if successful, false otherwise.</returns>
        public bool DeleteLicense(int decrement, QlmLicenseLib.ELicenseModel licenseModel)
        {
            // The decrement is negated and passed on, so removing more keys than are counted
            // leaves the stored counts at 0 rather than negative.
            return UpdateNumberOfIssuedKeys(-decrement, licenseModel);
        }
        /// <summary>Get the list of activation IDs generated for this affiliate as a dataset.</summary>
        /// <returns>DataSet of all activations generated.</returns>
        public DataSet GetAffilateKeys()
        {
            DataSet result;
            LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter adapter = new LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
            adapter.Connection.ConnectionString = connectionString;
            LicenseInfoDs.qryLicenseInfoDataTable dataTable = new LicenseInfoDs.qryLicenseInfoDataTable();
            adapter.FillByAffiliateID(dataTable, AffiliateID);
            DataRow[] dataRowArray;
            // Returns null, not an empty DataSet, when the affiliate has no license rows, so
            // callers must check for null.
            if (dataTable.Rows.Count > 0)
            {
                dataTable.CreateDataReader();
                dataRowArray = new DataRow[dataTable.Rows.Count];
                int i=0;
                foreach (Object item in dataTable.Rows)
                {
                    DataRow dataRow = (DataRow)item;
                    dataRowArray[i] = dataRow;
                    ++i;
                }
                result = new DataSet();
                // Merging the rows gives the caller a new DataSet holding a table with the same
                // schema and these rows.
                result.Merge(dataRowArray);
                return result;
            }
            return null;
        }

        #endregion
        /// <summary>Can the affiliate generate eval licenses?</summary>
        /// <returns>True if successful, false otherwise.</returns>
        public bool CanGenerateEvalKeys(string computerID, int numLicenses, out long numIssuedEvalKeys)
        {
            numIssuedEvalKeys = 0;
            // The check allows one more key: it passes while the current count is below the limit.
            // With a limit of 3 it passes at 2 issued and fails at 3, which matches the inclusive
            // check in AddLicenseKey. With -1 or an empty computer ID the out count stays 0 and is
            // not looked up.
            if ((MaxEvalKeysPerComputerID != -1) && !string.IsNullOrEmpty(computerID))
            {
                long dummy = 0;
                GetAffilateData(computerID, ref numIssuedEvalKeys, ref dummy);
                return (numIssuedEvalKeys < MaxEvalKeysPerComputerID);
            }
            return true;
        }
        /// <summary>Can the affiliate generate licenses?</summary>
        /// <returns>True if successful, false otherwise.</returns>
        public bool CanGeneratePermKeys(string computerID, int numLicenses, out long numIssuedPermKeys)
        {
            numIssuedPermKeys = 0;
            // Same rule as for evaluation keys: the check passes while the permanent count is
            // strictly below the limit, and the out count stays 0 when the lookup is skipped.
            if ((MaxPermKeysPerComputerID != -1) && !string.IsNullOrEmpty(computerID))
            {
                long dummy = 0;
                GetAffilateData(computerID, ref dummy, ref numIssuedPermKeys);
                return (numIssuedPermKeys < MaxPermKeysPerComputerID);
            }
            return true;
        }

        /// <summary>
        /// Checks whether numberOfKeys more keys of the given model fit within the group's total
        /// and per-type limits, using the counts stored for the affiliate. It also returns those
        /// counts and which limits were hit.
        /// </summary>
        public bool CanGenerateKeys(int numberOfKeys, QlmLicenseLib.ELicenseModel licenseModel, out bool maxPermReached, out bool maxTrialReached, out bool maxSubscriptionReached,
                                    out long numKeysIssued, out long numPermKeysIssued, out long numTrialKeysIssued, out long numSubscriptionKeysIssued)
        {
            bool maxTotalReached = false;
            maxPermReached = maxTrialReached = maxSubscriptionReached = false;
            numTrialKeysIssued = numPermKeysIssued = numSubscriptionKeysIssued = 0;
            numKeysIssued = 0;
            // MaxTotalKeys is checked only when at least one of the per-type limits is set. When
            // all three are -1, the method returns true without reading the database, and every
            // out count stays 0 rather than holding the real totals.
            if ((MaxPermKeys == -1) && (MaxSubscriptionKeys == -1) && (MaxTrialKeys == -1))
                return true;
            numKeysIssued = GetTotalNumberOfIssuedKeys(out numPermKeysIssued, out numTrialKeysIssued, out numSubscriptionKeysIssued);
            // The request is counted in full against the limit. With 98 issued and MaxTotalKeys =
            // 100, a request for 2 passes (100) and a request for 3 is refused (101).
            if (MaxTotalKeys != -1)
                maxTotalReached = ((numKeysIssued + numberOfKeys) > MaxTotalKeys);
            // if trial and MaxTrialKeys is set, check if exceeds - see if it exceeds max trial keys
            if (QlmLicense.IsLicenseModelTrialLicense(licenseModel))
            {
                QlmUserGroupMgr.LogEvent(connectionString, THIS_MODULE, BlobArrayReader.GetInt32(25), QlmApp.EventType.Debug, ResourceStrings.GetString(161733), "", $"{ResourceStrings.GetString(158178)}{licenseModel}{ResourceStrings.GetString(158154)}{MaxTrialKeys}");
                if (MaxTrialKeys != -1)
                    maxTrialReached = ((numTrialKeysIssued + numberOfKeys) > MaxTrialKeys);
            }
            else if (QlmLicense.IsLicenseModelSubscriptionLicense(licenseModel))
            {
                QlmUserGroupMgr.LogEvent(connectionString, THIS_MODULE, BlobArrayReader.GetInt32(23), QlmApp.EventType.Debug, ResourceStrings.GetString(161733), "", $"{ResourceStrings.GetString(158170)}{licenseModel}{ResourceStrings.GetString(158385)}{MaxSubscriptionKeys}");
                if (MaxSubscriptionKeys != -1)
                    maxSubscriptionReached = ((numSubscriptionKeysIssued + numberOfKeys) > MaxSubscriptionKeys);
            }
            // if perm, check if exceeds - see if it exceeds max keys
            else if (MaxPermKeys != -1)
            {
                QlmUserGroupMgr.LogEvent(connectionString, THIS_MODULE, BlobArrayReader.GetInt32(27), QlmApp.EventType.Debug, ResourceStrings.GetString(161733), "", $"{ResourceStrings.GetString(158349)}{licenseModel}{ResourceStrings.GetString(158215)}{MaxPermKeys}");
                maxPermReached = ((numPermKeysIssued + numberOfKeys) > MaxPermKeys);
            }
            // The result is false if any one limit is exceeded. The out flags tell the caller
            // which one it was.
            return ((maxTotalReached | maxPermReached | maxTrialReached | maxSubscriptionReached) == false);
        }
        /// <summary>Get the number of issued keys for that affiliate.</summary>
        public long GetTotalNumberOfIssuedKeys(out long numPermKeys, out long numTrialKeys, out long numSubscriptionKeys)
        {
            // The value starts at 0, so .Value below cannot throw. A missing affiliate row or NULL
            // columns yields 0 for every count.
            long? numKeys = 0;
            numPermKeys = 0;
            numTrialKeys = 0;
            numSubscriptionKeys = 0;
            AffiliatesDsTableAdapters.AffiliatesTableAdapter adapter = new AffiliatesDsTableAdapters.AffiliatesTableAdapter();
            adapter.Connection.ConnectionString = connectionString;
            AffiliatesDs.AffiliatesDataTable dataTable = adapter.GetDataByAffiliateID(AffiliateID);
            if (dataTable.Rows.Count > 0)
            {
                // Only the first row for this affiliate ID is read.
                AffiliatesDs.AffiliatesRow row = (AffiliatesDs.AffiliatesRow)dataTable.Rows[0];
                if (!row.IsNumKeysIssuedNull())
                    numKeys = row.NumKeysIssued;
                if(!row.IsNumPermKeysIssuedNull())
                    numPermKeys = row.NumPermKeysIssued;
                if (!row.IsNumTrialKeysIssuedNull())
                    numTrialKeys = row.NumTrialKeysIssued;
                if (!row.IsNumSubscriptionKeysIssuedNull())
                    numSubscriptionKeys = row.NumSubscriptionKeysIssued;
            }
            return numKeys.Value;
        }
        /// <summary>Update the count of issued keys for that affiliate ID to DB.</summary>
        public bool UpdateNumberOfIssuedKeys(int increment, QlmLicenseLib.ELicenseModel licenseModel)
        {
            // The totals are read and then written back in two separate steps. The new per-type
            // value and the new total both come from what was read here plus the increment.
            long total, numPermKeys, numTrialKeys, numSubscriptionKeys;
            total = GetTotalNumberOfIssuedKeys(out numPermKeys, out numTrialKeys, out numSubscriptionKeys);
            // if negative, fix value to 0
            if (total < 0)
                total = 0;
            if (numPermKeys < 0)
                numPermKeys = 0;
            if (numTrialKeys < 0)
                numTrialKeys = 0;
            if (numSubscriptionKeys < 0)
                numSubscriptionKeys = 0;
            // Negative stored counts are first treated as 0, and the result is clamped again. For
            // example, a stored total of 1 with an increment of -3 gives -2, which is written as
            // 0.
            long newtotal = total + increment;
            // if negative, fix value to 0
            if (newtotal < 0)
                newtotal = 0;
            // A failure while logging is swallowed so it cannot stop the count update below. The
            // log call after the update has no such guard.
            try
            {
                QlmUserGroupMgr.LogEvent(connectionString, THIS_MODULE, BlobArrayReader.GetInt32(6), QlmApp.EventType.Debug, ResourceStrings.GetString(158475), "", string.Format(CultureInfo.CurrentCulture, ResourceStrings.GetString(158560), AffiliateName, newtotal));
            }
            catch
            {
            }
            AffiliatesDsTableAdapters.AffiliatesTableAdapter adapter = new AffiliatesDsTableAdapters.AffiliatesTableAdapter();
            adapter.Connection.ConnectionString = connectionString;
            int updates;
            // Exactly one per-type column is updated together with the total. Any model that is
            // neither trial nor subscription goes to the permanent column.
            if (QlmLicense.IsLicenseModelTrialLicense(licenseModel))
            {
                numTrialKeys += increment;
                if (numTrialKeys < 0)
                    numTrialKeys = 0;
                updates = adapter.UpdateNumTrialKeysIssued(newtotal, numTrialKeys, AffiliateID);
            }
            else if (QlmLicense.IsLicenseModelSubscriptionLicense(licenseModel))
            {
                numSubscriptionKeys += increment;
                if (numSubscriptionKeys < 0)
                    numSubscriptionKeys = 0;
                updates = adapter.UpdateNumSubscriptionKeysIssued((int)newtotal, (int)numSubscriptionKeys, AffiliateID);
            }
            else
            {
                numPermKeys += increment;
                if (numPermKeys < 0)
                    numPermKeys = 0;
                updates = adapter.UpdateNumPermKeysIssued(newtotal, numPermKeys, AffiliateID);
            }
            QlmUserGroupMgr.LogEvent(connectionString, THIS_MODULE, BlobArrayReader.GetInt32(141), QlmApp.EventType.Debug, ResourceStrings.GetString(158475), "", string.Format(CultureInfo.CurrentCulture, ResourceStrings.GetString(158553), AffiliateName, newtotal, updates));
            return (uint)updates > (uint)0;
        }
        /// <summary>Split the list of products for visible products (use for example in QlmKeyGen).</summary>
        /// <returns>Array of strings containing visible products.</returns>
        public string[] GetVisibleProductList()
        {
            char[] charArray = new char[1];
            charArray[0] = ',';
            char[] sep = charArray;
            // Splits on commas only and drops empty entries, so "A,,B" gives two items. Items keep
            // their spaces here, and an empty Products gives an empty array.
            return Products.Split(sep, StringSplitOptions.RemoveEmptyEntries);
        }
        /// <summary>True if the product is found in the visible product list.</summary>
        public bool CanSeeProduct(QlmProduct product, string[] productList)
        {
            // One affiliate ID, taken from the resource strings and compared without regard to
            // case, sees every product whatever the list says. The raw field is compared, not the
            // trimmed property.
            if (string.Compare(affiliateID, ResourceStrings.GetString(158729), true) == 0)
                return true;
            // product must not be null. Names are compared trimmed on both sides and
            // case-insensitively, so " Pro " matches "pro".
            string prodString = product.FullName.Trim();
            foreach (string prod in productList)
            {
                string lineTrim = prod.Trim();
                if (string.Compare(prodString, lineTrim, true) == 0)
                    return true;
            }
            return false;
        }
        /// <summary>Validate if this activation key was already activated too many times.</summary>
        public bool CanActivateLicense(string activationKey)
        {
            bool result = false;
            try
            {
                // Only -1 means unlimited reactivations. The database is not queried in that case.
                if (maxReactivationsPerKey == -1)
                    return true;
                LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter adapter = new LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter();
                adapter.Connection.ConnectionString = connectionString;
                // A count equal to the limit still passes. With maxReactivationsPerKey = 2, keys
                // with 0, 1 or 2 releases may activate and a key with 3 may not. If the query
                // yields no value, .Value throws, and the catch below turns that into false.
                result = (adapter.GetNumberOfReleasesPerActivationKey(activationKey).Value <= maxReactivationsPerKey);
            }
            catch (Exception ex)
            {
                // Any failure, database or null count alike, is logged and leaves result false, so
                // activation is refused rather than allowed on error.
                QlmUserGroupMgr.LogEvent(connectionString, THIS_MODULE, BlobArrayReader.GetInt32(271), QlmApp.EventType.Error, ResourceStrings.GetString(159003), "", ex.Message);
            }
            return result;
        }

        /// <summary>Compare two affiliate IDs</summary>
        public static bool Compare(string affiliateID1, string affiliateID2)
        {
            // IDs equal without regard to case match first. Otherwise null, empty and the
            // resource-defined ID are all treated as the same group, so Compare(null, "") is true.
            if (string.Compare(affiliateID1, affiliateID2, true) == 0)
                return true;
            bool b1 = false;
            if (string.IsNullOrEmpty(affiliateID1) || (string.Compare(affiliateID1, ResourceStrings.GetString(159099), true) == 0))
                b1 = true;
            bool b2 = false;
            if (string.IsNullOrEmpty(affiliateID2) || (string.Compare(affiliateID2, ResourceStrings.GetString(159099), true) == 0))
                b2 = true;
            if (b1 && b2)
                return true;
            return false;
        }
        #endregion
    }
    #endregion
}
