/*
 * Models one user group: its key quotas, its permission flags and the issued-key counters it keeps
 * in the database through typed table adapters. Each database method builds a fresh adapter and
 * points it at the stored connection string, which comes from the context or the ConnectionString
 * setter and must be set before any of them run. Per-computer counts are read with GetAffilateData
 * and then raised by AddLicenseKey or lowered by ReleaseLicense. Group-wide totals are read with
 * GetTotalNumberOfIssuedKeys, checked by CanGenerateKeys before keys are made, and written back by
 * UpdateNumberOfIssuedKeys or DeleteLicense. A value of -1 in a checked quota turns that check
 * off.
 */
#region Using directives

using QlmApp;
using QlmAuthentication;
using QlmLicenseLib;
using QlmLicenseLib.EvalData;
using QlmRestApiSdk;
using QlmServerHelper;
using QlmServerHelper.Helpers;
using QlmServerHelper.Models;
using CalneLio;
using CalneLio.AffiliateKeysDsTableAdapters;
using CalneLio.AffiliatesDsTableAdapters;
using CalneLio.LicenseInfoDsTableAdapters;
using CalneLio.LicenseKeysHistoryDsTableAdapters;
using QlmWebApiHelper; 
using System;
using System.Data;
using System.Windows.Forms;
using System.Xml.Serialization;

#endregion

namespace QlmServerUtils
{
   #region QlmUserGroup
   /// <summary>
   /// A user group that can be XML-serialized. It holds quotas, permission flags and issued-key
   /// counters, and reads and updates per-computer and group-wide key counts in the database.
   /// Groups sort by affiliate ID.
   /// </summary>
   [Serializable]
   [XmlRoot("QlmUserGroup")]
   public class QlmUserGroup : IComparable<QlmUserGroup>, IComparable
   {
      #region Private fields
      /// <summary>
      /// Source name passed to Log.WriteEntry by the logging calls in CanGenerateKeys.
      /// </summary>
      private const string THIS_MODULE = "QlmUserGroup";
      private string affiliateID;
      private string affiliateNewID;
      private bool deleted;
      private string name;
      /// <summary>
      /// The per-computer and total quotas start at -1, and every check below skips a quota while
      /// it is -1, so a new group has no limit.
      /// </summary>
      private long maxEvalKeysPerComputerID = -1;
      private long maxPermKeysPerComputerID = -1;
      private long maxTotalKeys = -1;
      /// <summary>
      /// Cached counters filled by the constructors. The quota checks ignore them and read fresh
      /// counts from the database instead.
      /// </summary>
      private long numKeysIssued;
      private long numPermKeysIssued;
      private long numTrialKeysIssued;
      private long numSubscriptionKeysIssued;
      private bool editable = true;
      private string products;
      private bool maintenancePlanEnabledByDefault = true;
      private long maxPermKeys = -1;
      private long maxTrialKeys = -1;
      private long maxSubscriptionKeys = -1;
      private long minTrialDuration = -1;
      private long maxTrialDuration = -1;
      private long maxActivationsInKey = -1;
      /// <summary>
      /// -1 until a constructor or the CustomerID setter sets it.
      /// </summary>
      private int customerID = -1;
      private bool selected;
      private bool canSeeAllData;
      private bool canCreateKeys = true;
      private bool canActivateKeys = true;
      private bool canReleaseKeys = true;
      private bool canDeleteKeys = true;
      private bool canRevokeKeys = true;
      private bool canRenewSubscription = true;
      private bool canCreateCustomers = true;
      private bool canDeleteCustomers = true;
      private bool canExportKeys = true;
      /// <summary>
      /// Defaults to 1000 reactivations. If set to -1, CanActivateLicense allows activation without
      /// querying history.
      /// </summary>
      private long maxReactivationsPerKey = 1000;
      private bool canSetExpiryDuration = true;
      private long defaultExpiryDuration = -1;
      private DateTime maxExpiryDate = DateTime.MinValue;
      private bool canSetExpiryDate = true;
      private bool canSetMaintenancePlan = true;
      private long defaultMaintenancePlanDuration = 365;
      private bool canSetGenericLicense = true;
      private bool canEditLicense = true;
      private bool canSendMail = true;
      private string searches = string.Empty;
      private string emailTemplates = string.Empty;
      private long maxKeysPerCustomer = -1;
      private bool canSetFloatingSeats = true;
      private bool canSetFeatures = true;
      private bool canSetProductProperties = true;
      private bool canViewAnalytics;
      private bool canSeeAllOrganizations;
      private bool canLoginToMobileApp;
      /// <summary>
      /// The context is kept only to supply the connection string in the constructors.
      /// </summary>
      private QlmContext qlmContext;
      /// <summary>
      /// Connection string given to every table adapter this class creates. It stays empty unless a
      /// context with a non-blank string or the ConnectionString setter supplies one.
      /// </summary>
      private string connectionString = string.Empty;
      private bool canAccessLicenseServerEncryptionKeys;
      #endregion

      #region Interface methods

      #region CompareTo
      /// <summary>
      /// Orders groups by affiliate ID using culture-sensitive string comparison. A null group
      /// sorts before any group, and a null ID sorts before any non-null ID. Two null IDs compare
      /// equal. The constructors trim a null ID to empty, so a null ID is possible only after the
      /// parameterless constructor.
      /// </summary>
      public int CompareTo(QlmUserGroup other)
      {
         if (other == null)
         {
            return 1;
         }

         //Compare affiliate IDs
         if (this.affiliateID == null)
         {
            if (other.affiliateID == null)
            {
               return 0;
            }
            else
            {
               return -1;
            }
         }
         else
         {
            if (other.affiliateID == null)
            {
               return 1;
            }
            else
            {
               return this.affiliateID.CompareTo(other.affiliateID);
            }
         }
      }

      /// <summary>
      /// A non-group argument becomes null through the as cast, so it sorts before this group
      /// instead of throwing.
      /// </summary>
      public int CompareTo(object obj)
      {
         return this.CompareTo(obj as QlmUserGroup);
      }
      #endregion

      #endregion

      #region Constructors
      /// <summary>
      /// Parameterless constructor, which XmlSerializer needs. It leaves every field at its
      /// declared default and leaves connectionString empty.
      /// </summary>
      public QlmUserGroup()
      {
         
      }

      /// <summary>
      /// Short form of the constructor. The ID and name are trimmed, with null stored as empty. The
      /// permission flags and the other quotas keep their declared defaults.
      /// </summary>
      public QlmUserGroup(QlmContext qlmContext, string affiliateID, string name,
         long maxEvalKeysPerComputerID, long maxPermKeysPerComputerID, long maxTotalKeys, long numKeysIssued, string products)
      {
         this.affiliateID = (affiliateID ?? string.Empty).Trim();
         this.maxEvalKeysPerComputerID = maxEvalKeysPerComputerID;
         this.maxPermKeysPerComputerID = maxPermKeysPerComputerID;
         this.maxTotalKeys = maxTotalKeys;
         this.name = (name ?? string.Empty).Trim();
         this.numKeysIssued = numKeysIssued;
         this.products = products;
         this.qlmContext = qlmContext;
         // A null context or a blank connection string leaves connectionString empty, so the
         // database methods run with an empty string until the setter is used.
         if (qlmContext != null && !String.IsNullOrWhiteSpace(qlmContext.ConnectionString))
         {
            connectionString = qlmContext.ConnectionString;
         }
      }

      /// <summary>
      /// Full constructor that sets every quota, flag and counter at once. The
      /// defaultMaintenancePlan argument becomes DefaultMaintenancePlanDuration.
      /// </summary>
      public QlmUserGroup(QlmContext qlmContext, string affiliateID, string name,
                          long maxEvalKeysPerComputerID, long maxPermKeysPerComputerID,
                          long maxTotalKeys, long numKeysIssued, string products,
                          bool canCreateKeys, bool canActivateKeys, bool canReleaseKeys,
                          bool canDeleteKeys, bool canRevokeKeys, bool canRenewSubscription,
                          bool canCreateCustomers, bool canDeleteCustomers, bool canExportKeys,
                          long maxReactivationsPerKey, bool canSetExpiryDuration, long defaultExpiryDuration,
                          bool canSetExpiryDate,
                          bool canSetMaintenancePlan, long defaultMaintenancePlan,
                          bool canSetGenericLicense, bool canSeeAllData, 
                          bool canEditLicense, bool maintenancePlanEnabledByDefault, bool canSendMail,
                          string searches, string emailTemplates, long maxPermKeys, long maxTrialKeys,
                          long minTrialDuration, long maxTrialDuration, long maxActivationsInKey,
                          long maxKeysPerCustomer, bool canSetFloatingSeats, bool canSetFeatures,
                          bool canSetProductProperties, DateTime maxExpiryDate, long maxSubscriptionKeys,
                          int customerID, 
                          long numPermKeysIssued, long numTrialKeysIssued, long numSubscriptionKeysIssued,
                          bool canViewAnalytics, bool canSeeAllOrganizations, bool canLoginToMobileApp,
                          bool canAccessLicenseServerEncryptionKeys)
      {
         this.qlmContext = qlmContext;
         if (qlmContext != null && !String.IsNullOrWhiteSpace(qlmContext.ConnectionString))
         {
            connectionString = qlmContext.ConnectionString;
         }

         // Same trimming and null handling as the short constructor.
         this.affiliateID = (affiliateID ?? string.Empty).Trim();
         this.maxEvalKeysPerComputerID = maxEvalKeysPerComputerID;
         this.maxPermKeysPerComputerID = maxPermKeysPerComputerID;
         this.maxTotalKeys = maxTotalKeys;
         this.name = (name ?? string.Empty).Trim();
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
         this.maxExpiryDate = maxExpiryDate;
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
         this.maxSubscriptionKeys = maxSubscriptionKeys;
         this.minTrialDuration = minTrialDuration;
         this.maxTrialDuration = maxTrialDuration;
         this.maxActivationsInKey = maxActivationsInKey;
         this.maxKeysPerCustomer = maxKeysPerCustomer;
         this.canSetFloatingSeats = canSetFloatingSeats;
         this.canSetFeatures = canSetFeatures;
         this.canSetProductProperties = canSetProductProperties;
         this.customerID = customerID;
         this.numPermKeysIssued = numPermKeysIssued;
         this.numTrialKeysIssued = numTrialKeysIssued;
         this.numSubscriptionKeysIssued = numSubscriptionKeysIssued;
         this.CanViewAnalytics = canViewAnalytics;
         this.CanSeeAllOrganizations = canSeeAllOrganizations;
         this.canLoginToMobileApp = canLoginToMobileApp;
         this.canAccessLicenseServerEncryptionKeys = canAccessLicenseServerEncryptionKeys;
      }
      #endregion

      /// <summary>
      /// Lists and combo boxes that show groups display the trimmed name.
      /// </summary>
      public override string ToString()
      {
         return this.AffiliateName;
      }

      #region Properties
      public bool Selected
      {
         get
         {
            return selected;
         }
         set
         {
            selected = value;
         }
      }

      /// <summary>
      /// Returns a trimmed ID, or empty when it is unset. Callers can use it in adapter queries and
      /// Compare without null checks.
      /// </summary>
      public string AffiliateID
      {
         get
         {
            if (string.IsNullOrEmpty(affiliateID))
            {
               return string.Empty;
            }
            return affiliateID.Trim();
         }
         set
         {
            // Null is stored as empty, and surrounding spaces are dropped before storing.
            affiliateID = (value ?? string.Empty).Trim();
         }
      }

      public string AffiliateNewID
      {
         get
         {
            if (string.IsNullOrEmpty(affiliateNewID))
            {
               return string.Empty;
            }
            return affiliateNewID.Trim();
         }
         set
         {
            affiliateNewID = (value ?? string.Empty).Trim();
         }
      }

      public bool Deleted
      {
         get
         {
            return deleted;
         }
         set
         {
            deleted = value;
         }
      }

      /// <summary>
      /// Backed by the name field. Like AffiliateID, it never returns null.
      /// </summary>
      public string AffiliateName
      {
         get
         {
            if (string.IsNullOrEmpty(name))
            {
               return string.Empty;
            }
            return name.Trim();
         }
         set
         {
            name = (value ?? string.Empty).Trim();
         }
      }

      public long MaxEvalKeysPerComputerID
      {
         get
         {
            return maxEvalKeysPerComputerID;
         }
         set
         {
            maxEvalKeysPerComputerID = value;
         }
      }

      public long MaxPermKeysPerComputerID
      {
         get
         {
            return maxPermKeysPerComputerID;
         }
         set
         {
            maxPermKeysPerComputerID = value;
         }
      }

      public long MaxTotalKeys
      {
         get
         {
            return maxTotalKeys;
         }
         set
         {
            maxTotalKeys = value;
         }
      }

      public long NumKeysIssued
      {
         get
         {
            return numKeysIssued;
         }
         set
         {
            numKeysIssued = value;
         }
      }

      public long NumPermKeysIssued
      {
         get
         {
            return numPermKeysIssued;
         }
         set
         {
            numPermKeysIssued = value;
         }
      }

      public long NumTrialKeysIssued
      {
         get
         {
            return numTrialKeysIssued;
         }
         set
         {
            numTrialKeysIssued = value;
         }
      }

      public long NumSubscriptionKeysIssued
      {
         get
         {
            return numSubscriptionKeysIssued;
         }
         set
         {
            numSubscriptionKeysIssued = value;
         }
      }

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

      /// <summary>
      /// Semicolon-separated list of product GUIDs, read by GetVisibleProductList. The getter trims
      /// the list and returns empty when it is null.
      /// </summary>
      public string Products
      {
         get
         {
            if (string.IsNullOrEmpty(products))
            {
               return string.Empty;
            }
            return products.Trim();
         }
         set
         {
            // The setter stores the value as given. Only the getter trims it.
            products = value;
         }
      }

      public long MaxPermKeys
      {
         get
         {
            return maxPermKeys;
         }
         set
         {
            maxPermKeys = value;
         }
      }

      public long MaxTrialKeys
      {
         get
         {
            return maxTrialKeys;
         }
         set
         {
            maxTrialKeys = value;
         }
      }

      public long MaxSubscriptionKeys
      {
         get
         {
            return maxSubscriptionKeys;
         }
         set
         {
            maxSubscriptionKeys = value;
         }
      }

      public long MinTrialDuration
      {
         get
         {
            return minTrialDuration;
         }
         set
         {
            minTrialDuration = value;
         }
      }

      public long MaxTrialDuration
      {
         get
         {
            return maxTrialDuration;
         }
         set
         {
            maxTrialDuration = value;
         }
      }

      public long MaxActivationsInKey
      {
         get
         {
            return maxActivationsInKey;
         }
         set
         {
            maxActivationsInKey = value;
         }
      }

      public bool CanCreateKeys
      {
         get
         {
            return canCreateKeys;
         }
         set
         {
            canCreateKeys = value;
         }
      }

      public bool CanActivateKeys
      {
         get
         {
            return canActivateKeys;
         }
         set
         {
            canActivateKeys = value;
         }
      }

      public bool CanReleaseKeys
      {
         get
         {
            return canReleaseKeys;
         }
         set
         {
            canReleaseKeys = value;
         }
      }

      public bool CanDeleteKeys
      {
         get
         {
            return canDeleteKeys;
         }
         set
         {
            canDeleteKeys = value;
         }
      }

      public bool CanRevokeKeys
      {
         get
         {
            return canRevokeKeys;
         }
         set
         {
            canRevokeKeys = value;
         }
      }

      public bool CanRenewSubscription
      {
         get
         {
            return canRenewSubscription;
         }
         set
         {
            canRenewSubscription = value;
         }
      }

      public bool CanCreateCustomers
      {
         get
         {
            return canCreateCustomers;
         }
         set
         {
            canCreateCustomers = value;
         }
      }

      public bool CanDeleteCustomers
      {
         get
         {
            return canDeleteCustomers;
         }
         set
         {
            canDeleteCustomers = value;
         }
      }

      public bool CanExportKeys
      {
         get
         {
            return canExportKeys;
         }
         set
         {
            canExportKeys = value;
         }
      }

      public long MaxReactivationsPerKey
      {
         get
         {
            return maxReactivationsPerKey;
         }
         set
         {
            maxReactivationsPerKey = value;
         }
      }

      public bool CanSetExpiryDuration
      {
         get
         {
            return canSetExpiryDuration;
         }
         set
         {
            canSetExpiryDuration = value;
         }
      }

      public long DefaultExpiryDuration
      {
         get
         {
            return defaultExpiryDuration;
         }
         set
         {
            defaultExpiryDuration = value;
         }
      }

      public DateTime MaxExpiryDate
      {
         get
         {
            return maxExpiryDate;
         }
         set
         {
            maxExpiryDate = value;
         }
      }

      public bool CanSetExpiryDate
      {
         get
         {
            return canSetExpiryDate;
         }
         set
         {
            canSetExpiryDate = value;
         }
      }

      public bool CanSetMaintenancePlan
      {
         get
         {
            return canSetMaintenancePlan;
         }
         set
         {
            canSetMaintenancePlan = value;
         }
      }

      public long DefaultMaintenancePlanDuration
      {
         get
         {
            return defaultMaintenancePlanDuration;
         }
         set
         {
            defaultMaintenancePlanDuration = value;
         }
      }

      public bool MaintenancePlanEnabledByDefault
      {
         get
         {
            return maintenancePlanEnabledByDefault;
         }
         set
         {
            maintenancePlanEnabledByDefault = value;
         }
      }

      public bool CanSetGenericLicense
      {
         get
         {
            return canSetGenericLicense;
         }
         set
         {
            canSetGenericLicense = value;
         }
      }

      public bool CanSeeAllData
      {
         get
         {
            return canSeeAllData;
         }
         set
         {
            canSeeAllData = value;
         }
      }

      public bool CanEditLicense
      {
         get
         {
            return canEditLicense;
         }
         set
         {
            canEditLicense = value;
         }
      }

      public bool CanSendMail
      {
         get
         {
            return canSendMail;
         }
         set
         {
            canSendMail = value;
         }
      }

      /// <summary>
      /// Stored and returned as given, with no trimming or null replacement.
      /// </summary>
      public string Searches
      {
         get
         {
            return searches;
         }
         set
         {
            searches = value;
         }
      }

      public string EmailTemplates
      {
         get
         {
            return emailTemplates;
         }
         set
         {
            emailTemplates = value;
         }
      }

      public long MaxKeysPerCustomer
      {
         get
         {
            return maxKeysPerCustomer;
         }
         set
         {
            maxKeysPerCustomer = value;
         }
      }

      public bool CanSetFloatingSeats
      {
         get
         {
            return canSetFloatingSeats;
         }
         set
         {
            canSetFloatingSeats = value;
         }
      }

      public bool CanSetFeatures
      {
         get
         {
            return canSetFeatures;
         }
         set
         {
            canSetFeatures = value;
         }
      }

      public bool CanSetProductProperties
      {
         get
         {
            return canSetProductProperties;
         }
         set
         {
            canSetProductProperties = value;
         }
      }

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

      /// <summary>
      /// Write-only. It replaces the connection string that the constructor took from the context
      /// for all later database calls.
      /// </summary>
      public string ConnectionString
      {
         set { connectionString = value; }
      }

      public int CustomerID
      {
         get
         {
            return customerID;
         }
         set
         {
            customerID = value;
         }
      } 

      #endregion



      #region Internal methods      
      /// <summary>
      /// Loads the per-computer issued counts for computerID into the ref arguments. Only the row
      /// for this group is used. When no row is found it returns false and leaves the ref values as
      /// the caller set them, so callers initialise them to 0 first. The lookup is by computerID
      /// and this group's AffiliateID.
      /// </summary>
      public bool GetAffilateData(string computerID, ref long numIssuedEvalKeys, ref long numIssuedPermKeys)
      {
         bool keysFound = false;

         AffiliateKeysDs.AffiliateKeysDataTable affiliateKeysTable;
         AffiliateKeysDs.AffiliateKeysRow keyRow = null;

         AffiliateKeysTableAdapter affiliateKeysTA = new AffiliateKeysTableAdapter();
         // The adapter must point at this group's database before FillBy runs. Otherwise it uses
         // its default connection.
         affiliateKeysTA.Connection.ConnectionString = connectionString;
         affiliateKeysTable = new AffiliateKeysDs.AffiliateKeysDataTable();
         // Loads every group's row for this computer. The loop below keeps only this group's row.
         affiliateKeysTA.FillBy(affiliateKeysTable, computerID);

         foreach (AffiliateKeysDs.AffiliateKeysRow row in affiliateKeysTable.Rows)
         {
            // Column 0 is compared with this group's ID through Compare, so case is ignored and
            // empty IDs match all-zero GUID IDs. The first matching row is used.
            if (Compare(Convert.ToString(row[0]).Trim(), this.AffiliateID))
            {
               keyRow = row;
               break;
            }
         }

         if (keyRow != null)
         {
            numIssuedPermKeys = keyRow.NumPermKeysIssued;
            numIssuedEvalKeys = keyRow.NumEvalKeysIssued;
         }
         else
         {
            return keysFound;
         }

         keysFound = true;

         return keysFound;
      }

      /// <summary>
      /// Removes this group's per-computer row. It returns true only when the adapter reports at
      /// least one deleted row, so a missing row yields false.
      /// </summary>
      public bool DeleteKey(string computerID)
      {
         AffiliateKeysTableAdapter affiliateKeysTA = new AffiliateKeysTableAdapter();
         affiliateKeysTA.Connection.ConnectionString = connectionString;
         Int32 kindex = affiliateKeysTA.Delete(this.AffiliateID, computerID);
         if (kindex > 0)
         {
            return true;
         }
         return false;
      }

      /// <summary>
      /// Counts one more key for this computer and checks both per-computer limits, then writes the
      /// new counts. It updates the row when one exists and inserts a row otherwise. On a limit
      /// breach it returns false with a translated message in errorMessage and writes nothing.
      /// </summary>
      public bool AddLicenseKey(string computerID, ELicenseType licenseType, int numLicenses, ref string errorMessage)
      {
         long numIssuedEvalKeys;
         long numIssuedPermKeys;
         bool keysFound = false;

         numIssuedEvalKeys = 0;
         numIssuedPermKeys = 0;

         // An empty computer ID skips all per-computer tracking and reports success.
         if (computerID.Length <= 0)
         {
            return true;
         }

         // The counts start at 0, so a computer with no row is treated as having no keys yet.
         keysFound = this.GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);

         // Every license type other than Trial counts against the permanent limit.
         if (licenseType == ELicenseType.Trial)
         {
            numIssuedEvalKeys++;
         }
         else
         {
            numIssuedPermKeys++;
         }

         // Adds the new key before comparing. For example, with a limit of 2 and 1 stored, 2 is
         // not above 2, so it is allowed. With 2 stored, 3 is above 2, so it is refused.
         if (this.MaxEvalKeysPerComputerID != -1 && numIssuedEvalKeys > this.MaxEvalKeysPerComputerID)
         {
            errorMessage = QlmTranslator.Translate(ELicenseError.MaxEvalKeysPerComputerIDReached);
            return false;
         }

         // Both limits are checked whichever count was raised. A trial request can still be
         // refused when the stored permanent count is already above its limit.
         if (this.MaxPermKeysPerComputerID != -1 && numIssuedPermKeys > this.MaxPermKeysPerComputerID)
         {
            errorMessage = QlmTranslator.Translate(ELicenseError.MaxPermKeysPerComputerIDReached);
            return false;
         }

         AffiliateKeysTableAdapter affiliateKeysTA = new AffiliateKeysTableAdapter();
         affiliateKeysTA.Connection.ConnectionString = connectionString;

         long numIndex = 0;

         // The row test from GetAffilateData decides whether to update or insert, so the same
         // computer never gets a second row for this group.
         if (keysFound)
         {
            numIndex = affiliateKeysTA.UpdateAffiliateKeys(numIssuedEvalKeys, numIssuedPermKeys, this.AffiliateID, computerID);
         }
         else
         {
            numIndex = affiliateKeysTA.Insert(this.AffiliateID, computerID, numIssuedEvalKeys, numIssuedPermKeys);
         }

         // A positive return from the adapter means a row was written.
         if (numIndex > 0L)
         {
            return true;
         }
         else
         {
            // Logs the group name and computer ID so the failed write can be traced.
            Log.WriteEntry(connectionString, "AddLicenseKey", 20, EventType.Error,
                           "AddLicenseKey failed",
                           "", this.AffiliateName + ";" + computerID);

            return false;
         }
      }

      /// <summary>
      /// Lowers this computer's trial or permanent count by one for this group. Only an existing
      /// row is updated. With no row it writes nothing and returns false.
      /// </summary>
      public bool ReleaseLicense(string computerID, ELicenseType licenseType, ref string errorMessage)
      {
         long numIssuedEvalKeys;
         long numIssuedPermKeys;

         numIssuedEvalKeys = 0;
         numIssuedPermKeys = 0;

         bool keysFound = this.GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);

         if (licenseType == ELicenseType.Trial)
         {
            numIssuedEvalKeys--;
         }
         else
         {
            numIssuedPermKeys--;
         }

         AffiliateKeysTableAdapter affiliateKeysTA = new AffiliateKeysTableAdapter();
         affiliateKeysTA.Connection.ConnectionString = connectionString;

         long numIndex = 0;

         // numIndex stays 0 when no row was found, which makes the method return false.
         if (keysFound)
         {
            numIndex = affiliateKeysTA.UpdateAffiliateKeys(numIssuedEvalKeys, numIssuedPermKeys, this.AffiliateID, computerID);
         }

         if (numIndex > 0L)
         {
            return true;
         }
         else
         {
            return false;
         }
      }

      /// <summary>
      /// Passes a negated increment, so a decrement of 3 lowers the group's total and the per-model
      /// counter by 3, clamped at 0.
      /// </summary>
      public bool DeleteLicense(int decrement, ELicenseModel licenseModel)
      {
         return UpdateNumberOfIssuedKeys(-decrement, licenseModel);
      }

      /// <summary>
      /// Gathers this group's license rows into a new DataSet. It returns null, not an empty set,
      /// when the group has none.
      /// </summary>
      public DataSet GetAffilateKeys()
      {
         DataSet affiliateKeysDataSet;
         DataRow[] affiliateKeysRows;
         int numRow = 0;

         LicenseInfoDs.qryLicenseInfoDataTable table;

         qryLicenseInfoTableAdapter task = new qryLicenseInfoTableAdapter();
         task.Connection.ConnectionString = connectionString;
         table = new LicenseInfoDs.qryLicenseInfoDataTable();
         // Filtered by this group's trimmed ID.
         task.FillBy(table, this.AffiliateID);

         if (table.Rows.Count > 0)
         {
            // Marks the loaded rows as unchanged before they are copied, so the merged set carries
            // no pending changes.
            table.AcceptChanges();
            affiliateKeysDataSet = new DataSet();
            affiliateKeysRows = new DataRow[table.Rows.Count];
            foreach(DataRow row in table.Rows)
            {
               affiliateKeysRows[numRow] = row;
               numRow++;
            }
            // Merge creates a matching table in the new DataSet and copies the rows into it. The
            // returned set stays separate from the adapter's table.
            affiliateKeysDataSet.Merge(affiliateKeysRows);

            return affiliateKeysDataSet;
         }

         return null;
      }
      #endregion

      #region Public License model
      /// <summary>
      /// Reports whether this computer is below the group's trial limit, and returns the stored
      /// trial count through numIssuedEvalKeys. With no limit or no computer ID it returns true and
      /// leaves the count at 0 without querying.
      /// </summary>
      public bool CanGenerateEvalKeys(string computerID, int numLicenses, out long numIssuedEvalKeys)
      {
         numIssuedEvalKeys = 0;
         
         if (this.MaxEvalKeysPerComputerID == -1 ||
             string.IsNullOrEmpty(computerID))
         {
            return true;
         }

         long dummy = 0;

         // The permanent count goes into a scratch variable because only the trial count is needed
         // here. With no row, the count stays 0.
         this.GetAffilateData(computerID, ref numIssuedEvalKeys, ref dummy);

         // Strictly below the limit: with a limit of 3, 2 issued passes and 3 issued fails. This
         // equals AddLicenseKey's "count plus one is not above the limit" test.
         return numIssuedEvalKeys < this.MaxEvalKeysPerComputerID;
      }

      /// <summary>
      /// Permanent-key version of CanGenerateEvalKeys, with the same early exits and strict
      /// comparison against MaxPermKeysPerComputerID.
      /// </summary>
      public bool CanGeneratePermKeys(string computerID, int numLicenses, out long numIssuedPermKeys)
      { 
         numIssuedPermKeys = 0;

         if (this.MaxPermKeysPerComputerID == -1 ||
             string.IsNullOrEmpty(computerID))
         {
            return true;
         }

         long dummy = 0;

         this.GetAffilateData(computerID, ref dummy, ref numIssuedPermKeys);

         return numIssuedPermKeys < this.MaxPermKeysPerComputerID;
      }

      /// <summary>
      /// Checks whether numberOfKeys more keys fit within the group-wide limits. It checks the
      /// total limit and the one per-model limit that matches licenseModel. The out flags say which
      /// limit would be exceeded, and the out counts return the stored totals.
      /// </summary>
      public bool CanGenerateKeys(int numberOfKeys, ELicenseModel licenseModel, out bool maxPermReached, out bool maxTrialReached, out bool maxSubscriptionReached,
                                  out long numKeysIssued, out long numPermKeysIssued, out long numTrialKeysIssued, out long numSubscriptionKeysIssued)
      {
         bool maxReached = false;
         maxPermReached = false;
         
         numKeysIssued = 0;
         numPermKeysIssued = 0;
         maxTrialReached = false;
         numTrialKeysIssued = 0;
         maxSubscriptionReached = false;
         numSubscriptionKeysIssued = 0;

         // With all four quotas at -1 it returns true without a database read, and the out counts
         // stay 0.
         if (this.MaxTotalKeys == -1 &&
             this.MaxTrialKeys == -1 &&
             this.MaxSubscriptionKeys == -1 &&
             this.MaxPermKeys == -1)
         {
            return true;
         }
         
         // Reads the current counts from the group's database row rather than the cached fields.
         numKeysIssued = this.GetTotalNumberOfIssuedKeys(out numPermKeysIssued, out numTrialKeysIssued, out numSubscriptionKeysIssued);

         if (this.MaxTotalKeys != -1)
         {
            // For example, with a total limit of 10, 8 issued and 3 requested, 11 is above 10, so
            // the total limit is reached.
            maxReached = (numKeysIssued + numberOfKeys) > this.MaxTotalKeys;
         }

         // Only the first matching model branch runs: trial, then subscription, then permanent. A
         // model that matches none is checked against the total limit alone.
         if (licenseModel.IsTrialLicenseModel())
         {
            if (this.MaxTrialKeys != -1)
            {
               Log.WriteEntry(connectionString, THIS_MODULE, 25, EventType.Information, "CanGenerateKeys", "",
                              $"CanGenerateKeys: licenseModel={licenseModel} numberOfKeys={this.MaxTrialKeys}");

               maxTrialReached = numTrialKeysIssued + numberOfKeys > this.MaxTrialKeys;
            }
         }
         else if (licenseModel.IsSubscriptionLicenseModel())
         {
            if (this.MaxSubscriptionKeys != -1)
            {
               Log.WriteEntry(connectionString, THIS_MODULE, 30, EventType.Information, "CanGenerateKeys", "",
                              $"CanGenerateKeys: licenseModel={licenseModel} numberOfKeys={this.MaxSubscriptionKeys}");

               maxSubscriptionReached = numSubscriptionKeysIssued + numberOfKeys > this.MaxSubscriptionKeys;
            }
         }
         else if (licenseModel.IsPermanentLicenseModel())
         {
            if (this.MaxPermKeys != -1)
            {
               Log.WriteEntry(connectionString, THIS_MODULE, 35, EventType.Information, "CanGenerateKeys", "",
                              $"CanGenerateKeys: licenseModel={licenseModel} numberOfKeys={this.MaxPermKeys}");

               maxPermReached = numPermKeysIssued + numberOfKeys > this.MaxPermKeys;
            }
         }

         // Any one exceeded limit refuses the whole request.
         return !(maxReached || maxPermReached || maxTrialReached || maxSubscriptionReached);
      }

      /// <summary>
      /// Reads the group's issued counts from the first row found for its ID. The total is the
      /// return value, and the per-model counts come back through out parameters. A null column, or
      /// no row at all, gives 0.
      /// </summary>
      public long GetTotalNumberOfIssuedKeys(out long numPermKeys, out long numTrialKeys, out long numSubscriptionKeys)
      {
         numPermKeys = 0;
         numTrialKeys = 0;
         numSubscriptionKeys = 0;

         long? totalKeys = 0;        
         AffiliatesTableAdapter adapter = new AffiliatesTableAdapter();
         adapter.Connection.ConnectionString = connectionString;

         AffiliatesDs.AffiliatesDataTable productDataTable = adapter.GetDataByAffiliateID(this.AffiliateID);

         if (productDataTable.Rows.Count > 0)
         { 
            AffiliatesDs.AffiliatesRow affiliatesRow;
            affiliatesRow = (AffiliatesDs.AffiliatesRow)productDataTable.Rows[0];
            // A null column reads as 0, so the value on the last line always has a value.
            if (affiliatesRow.IsNumKeysIssuedNull())
            {
               totalKeys = 0;
            }
            else
            {
               totalKeys = affiliatesRow.NumKeysIssued;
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
         
         return totalKeys.Value;
      }

      /// <summary>
      /// Adds increment, which may be negative, to the group total and to the one per-model counter
      /// that matches licenseModel. The stored values are read first, and every count is clamped at
      /// 0 before and after the change. It returns true when the adapter reports a non-zero result.
      /// </summary>
      public bool UpdateNumberOfIssuedKeys(int increment, ELicenseModel licenseModel)
      {
         long numPermKeysIssued;
         long numTrialKeysIssued;
         long numSubscriptionKeysIssued;

         long numKeysIssued = this.GetTotalNumberOfIssuedKeys(out numPermKeysIssued, out numTrialKeysIssued, out numSubscriptionKeysIssued);
         
         // Negative stored values are treated as 0 before the increment, so a bad stored count
         // cannot push the result further below zero.
         if (numKeysIssued < 0)
         {
            numKeysIssued = 0;
         }

         if (numPermKeysIssued < 0)
         {
            numPermKeysIssued = 0;
         }

         if (numTrialKeysIssued < 0)
         {
            numTrialKeysIssued = 0;
         }

         if (numSubscriptionKeysIssued < 0)
         {
            numSubscriptionKeysIssued = 0;
         }
         
         // For example, a total of 5 with an increment of -7 gives -2, which is stored as 0.
         long newNumKeysIssued = numKeysIssued + increment;

         if (newNumKeysIssued < 0)
         {
            newNumKeysIssued = 0;
         }

         // A failure in this first log call is swallowed so the update still runs. The second log
         // call below is not guarded.
         try
         {
            Log.WriteEntry(connectionString, "UpdateNumberOfIssuedKeys", 5, EventType.Information,
                           "Updating number of issued keys",
                           "", $"{this.AffiliateName};{newNumKeysIssued}");
         }
         catch
         {
         }

         AffiliatesTableAdapter adapter = new AffiliatesTableAdapter();
         adapter.Connection.ConnectionString = connectionString;

         int index;

         // The trial branch is tried first, then subscription. Any other model counts as
         // permanent.
         if (licenseModel.IsTrialLicenseModel())
         {
            // With 2 trial keys and an increment of -3 the result is -1, which is clamped to 0.
            numTrialKeysIssued = numTrialKeysIssued + increment;
            if (numTrialKeysIssued < 0)
            {
               numTrialKeysIssued = 0;
            }
            index = adapter.UpdateNumberOfIssuedKeysForUserGroup(newNumKeysIssued, numTrialKeysIssued, this.AffiliateID);
         }
         else if (licenseModel.IsSubscriptionLicenseModel())
         {
            numSubscriptionKeysIssued = numSubscriptionKeysIssued + increment;
            if (numSubscriptionKeysIssued < 0)
            {
               numSubscriptionKeysIssued = 0;
            }
            // This adapter method takes int arguments, so both counts are cast down from long
            // here.
            index = adapter.UpdateNumberOfIssuedSubscriptionKeysForUserGroup((int)newNumKeysIssued, (int)numSubscriptionKeysIssued, this.AffiliateID);
         }
         else
         {
            numPermKeysIssued = numPermKeysIssued + increment;
            if (numPermKeysIssued < 0)
            {
               numPermKeysIssued = 0;
            }
            index = adapter.UpdateNumberPermKeysIssued(newNumKeysIssued, numPermKeysIssued, this.AffiliateID);
         }

         Log.WriteEntry(connectionString, "UpdateNumberOfIssuedKeys", 10, EventType.Information,
                        "Updating number of issued keys",
                        "", $"{this.AffiliateName};{newNumKeysIssued};{index}");

         // The adapter result is also logged above, which helps when the update reports no rows.
         return index != 0;
      }
      #endregion

      /// <summary>
      /// Splits Products on semicolons and drops empty entries without trimming. For example, "a;
      /// b;;" gives "a" and " b". CanSeeProduct trims each entry when it compares.
      /// </summary>
      public string[] GetVisibleProductList()
      {
         return this.Products.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
      }

      /// <summary>
      /// Returns whether the product's GUID appears in productList, usually the output of
      /// GetVisibleProductList. The match ignores case and surrounding spaces, and a null product
      /// GUID is compared as empty.
      /// </summary>
      public bool CanSeeProduct(QlmProduct product, string[] productList)
      {
         // A group whose ID equals this fixed literal, ignoring case, sees every product without
         // checking the list.
         if (string.Compare(this.affiliateID, "ALRADEX-AS", true) == 0)
         {
            return true;
         }
         string productGuid = (product.ProductGuid ?? String.Empty).Trim();
         string testGuid;
         int index = 0;
         // Linear scan that returns at the first matching entry. An empty list yields false.
         while (index < productList.Length)
         {
            testGuid = (productList[index]).Trim();             
            if (string.Compare(productGuid, testGuid, true) == 0)
            {
               return true;
            }
            index++;
         }
         return false;
      }

       #region CanActivateLicense
       /// <summary>
       /// Allows activation while the key's reactivation count in the license history is at most
       /// maxReactivationsPerKey. A -1 limit allows activation without a query. Any exception is
       /// logged and the method returns false.
       /// </summary>
       public bool CanActivateLicense(string activationKey)
       {
          bool canActivateLicense = false;

          try
          {
             if (this.maxReactivationsPerKey == -1)
             {
                return true;
             }

             LicenseKeysHistoryTableAdapter adapter = new LicenseKeysHistoryTableAdapter();
             adapter.Connection.ConnectionString = connectionString;
             // The count is nullable. When the query gives null, the lifted comparison below is
             // false and activation is refused.
             int? numReactivations = adapter.GetNumReactivationsForKey(activationKey);
             canActivateLicense = numReactivations <= this.maxReactivationsPerKey;
          }
          catch (Exception ex)
          {
             // The log call uses the application name rather than THIS_MODULE as its source.
             Log.WriteEntry(connectionString, QlmAspService.THIS_APP, 15, EventType.Error, "Error in function CanActivateLicense()", "", ex.ToLog());
          }

          return canActivateLicense;
       }
       #endregion

      #region Compare
      /// <summary>
      /// Treats two affiliate IDs as equal when they match ignoring case, or when both count as
      /// absent. Null, empty and the all-zero GUID string all count as absent.
      /// </summary>
      public static bool Compare(string affiliateID1, string affiliateID2)
      {
         if (string.Compare(affiliateID1, affiliateID2, true) == 0)
         {
            return true;
         }

         bool id1IsNull = false;

         // The GUID test also ignores case, so an upper-case or lower-case zero GUID counts the
         // same.
         if (string.IsNullOrEmpty(affiliateID1)
            || affiliateID1.Equals("00000000-0000-0000-0000-000000000000", StringComparison.OrdinalIgnoreCase))
         {
            id1IsNull = true;
         }

         bool id2IsNull = false;

         if (string.IsNullOrEmpty(affiliateID2)
            || affiliateID2.Equals("00000000-0000-0000-0000-000000000000", StringComparison.OrdinalIgnoreCase))
         {
            id2IsNull = true;
         }

         // For example, null and the zero GUID match, but an empty ID and a real ID do not.
         if (id1IsNull && id2IsNull)
         {
            return true;
         }

         return false;
      }
      #endregion
   }
   #endregion
}
