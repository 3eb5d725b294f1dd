/*
 * Holds one user group's key quotas and permission flags as an XML-serializable object, and checks
 * and updates its issued-key counts in the database. Per-computer counts are read by
 * GetAffilateData from the AffiliateKeys row for this group and a computer ID. AddLicenseKey and
 * ReleaseLicense adjust that row, by update or insert. Group-wide totals come from the Affiliates
 * row through GetTotalNumberOfIssuedKeys: CanGenerateKeys checks them and UpdateNumberOfIssuedKeys
 * and DeleteLicense change them. Every database call and event log here uses the connectionString
 * field, so the constructor context or the ConnectionString setter must supply it first.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using QlmLicenseLib;

using CalneLio;
using CalneLio.AffiliateKeysDsTableAdapters;
using CalneLio.AffiliatesDsTableAdapters;

using QlmServerHelper;
using static QlmServerUtils.QlmApp;

namespace QlmServerUtils
{
	/// <summary>
	/// The XML root element takes its name from THIS_MODULE. The IComparable implementations order
	/// groups by affiliate ID, so sorted collections of groups come out in ID order.
	/// </summary>
	[Serializable]
	[XmlRoot(THIS_MODULE)]
	public class QlmUserGroup : IComparable<QlmUserGroup>, IComparable
	{
		private const string THIS_MODULE = "QlmUserGroup";

		/// <summary>
		/// Stored trimmed by the setter and both constructors. CompareTo and CanSeeProduct read
		/// this field directly, so they can see null where the AffiliateID property would return an
		/// empty string.
		/// </summary>
		private string affiliateID;
		private string affiliateNewID;
		private bool deleted;
		private string name;
		/// <summary>
		/// Cached counts set by the constructors and setters. The quota checks below read live
		/// counts from the database through GetTotalNumberOfIssuedKeys, not these fields.
		/// </summary>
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
		/// Kept from the constructors; only its ConnectionString is read here, to seed
		/// connectionString.
		/// </summary>
		private QlmContext qlmContext;
		private bool canAccessLicenseServerEncryptionKeys;

		/// <summary>
		/// Orders by affiliate ID with culture-sensitive, case-sensitive string comparison. A null
		/// other sorts before this group. A null ID sorts first, and two null IDs are equal. For
		/// example, "B" against null gives 1, and null against "A" gives -1.
		/// </summary>
		public int CompareTo(QlmUserGroup other)
		{
			if (other == null)
				return 1;

			if (affiliateID == null)
			{
				if (other.affiliateID == null)
					return 0;
			}

			if (affiliateID == null)
				return -1;

			if (other.affiliateID == null)
				return 1;

			return affiliateID.CompareTo(other.affiliateID);
		}

		/// <summary>
		/// An object that is not a group becomes null through the "as" cast, so the typed overload
		/// returns 1 for it.
		/// </summary>
		public int CompareTo(Object obj)
		{
			return CompareTo(obj as QlmUserGroup);
		}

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
		/// The getter maps null or empty to string.Empty. The setter trims its value, so it needs a
		/// non-null value or Trim throws.
		/// </summary>
		public string AffiliateID
		{
			get
			{
				if (string.IsNullOrEmpty(affiliateID))
					return string.Empty;

				return affiliateID.Trim();
			}

			set
			{
				affiliateID = value.Trim();
			}
		}

		public string AffiliateNewID
		{
			get
			{
				if (string.IsNullOrEmpty(affiliateNewID))
					return string.Empty;

				return affiliateNewID.Trim();
			}

			set
			{
				affiliateNewID = value.Trim();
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
		/// Backed by the name field. ToString returns it, so list controls that show this object
		/// display the group name.
		/// </summary>
		public string AffiliateName
		{
			get
			{
				if (string.IsNullOrEmpty(name))
					return string.Empty;

				return name.Trim();
			}

			set
			{
				name = value.Trim();
			}
		}

		/// <summary>
		/// A value of -1 turns off the per-computer trial limit in both AddLicenseKey and
		/// CanGenerateEvalKeys.
		/// </summary>
		private long maxEvalKeysPerComputerID = -1;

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

		/// <summary>
		/// A value of -1 turns off the per-computer permanent-key limit in both AddLicenseKey and
		/// CanGeneratePermKeys.
		/// </summary>
		private long maxPermKeysPerComputerID = -1;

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

		/// <summary>
		/// A value of -1 skips the group-wide total check in CanGenerateKeys.
		/// </summary>
		private long maxTotalKeys = -1;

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
		/// <summary>
		/// A semicolon-separated product list, which GetVisibleProductList splits. This setter
		/// stores the value as given and accepts null. The getter trims the value and maps null to
		/// empty.
		/// </summary>
		public string Products
		{
			get
			{
				if (string.IsNullOrEmpty(products))
					return string.Empty;

				return products.Trim();
			}

			set
			{
				products = value;
			}
		}

		private bool maintenancePlanEnabledByDefault = true;

		/// <summary>
		/// The permanent, trial and subscription group limits below use -1 for no limit. When all
		/// three and MaxTotalKeys are -1, CanGenerateKeys returns without reading the database.
		/// </summary>
		private long maxPermKeys = -1;

		private long maxTrialKeys = -1;

		private long maxSubscriptionKeys = -1;

		private long minTrialDuration = -1;

		private long maxTrialDuration = -1;

		private long maxActivationsInKey = -1;

		private int customerID = -1;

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
		/// The highest number of releases recorded for one activation key that CanActivateLicense
		/// still allows. A value of -1 allows any count.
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

		/// <summary>
		/// Stored as given, with no parsing in this class.
		/// </summary>
		private string searches = String.Empty;

		private string emailTemplates = String.Empty;

		private long maxKeysPerCustomer = -1;

		private bool canSetFloatingSeats = true;

		private bool canSetFeatures = true;

		private bool canSetProductProperties = true;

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

		public QlmUserGroup()
		{
		}

		/// <summary>
		/// Fields not taken as arguments keep their initializers, so most permissions stay true and
		/// most limits stay -1. connectionString changes only when the context has a non-empty
		/// connection string; otherwise it stays empty. affiliateID and name must be non-null
		/// because both are trimmed.
		/// </summary>
		public QlmUserGroup(QlmContext qlmContext, string affiliateID, string name, long maxEvalKeysPerComputerID, 
			long maxPermKeysPerComputerID, long maxTotalKeys, long numKeysIssued, 
			string products)
		{
			if (qlmContext != null)
				if (!string.IsNullOrEmpty(qlmContext.ConnectionString))
					connectionString = qlmContext.ConnectionString;

			this.affiliateID = affiliateID.Trim();
			this.name = name.Trim();
			this.maxEvalKeysPerComputerID = maxEvalKeysPerComputerID;
			this.maxPermKeysPerComputerID = maxPermKeysPerComputerID; 
			this.maxTotalKeys = maxTotalKeys;
			this.numKeysIssued = numKeysIssued;
			this.products = products;
			this.qlmContext = qlmContext;
		}

		/// <summary>
		/// Sets every field from its argument. The parameter defaultMaintenancePlan feeds
		/// defaultMaintenancePlanDuration. The few assignments made through properties only store
		/// the value, so they act the same as direct field writes. products is stored untrimmed, as
		/// in the shorter constructor.
		/// </summary>
		public QlmUserGroup(QlmContext qlmContext, string affiliateID, string name, long maxEvalKeysPerComputerID, 
						 long maxPermKeysPerComputerID, long maxTotalKeys, long numKeysIssued, 
						 string products, bool canCreateKeys, bool canActivateKeys, bool canReleaseKeys, bool canDeleteKeys, 
						 bool canRevokeKeys, bool canRenewSubscription, bool canCreateCustomers, bool canDeleteCustomers,
						 bool canExportKeys, long maxReactivationsPerKey, bool canSetExpiryDuration, 
						 long defaultExpiryDuration, bool canSetExpiryDate, 
						 bool canSetMaintenancePlan, long defaultMaintenancePlan,
						 bool canSetGenericLicense, bool canSeeAllData, bool canEditLicense,
						 bool maintenancePlanEnabledByDefault, bool canSendMail,
						 string searches, string emailTemplates, long maxPermKeys, 
						 long maxTrialKeys, long minTrialDuration, long maxTrialDuration, 
						 long maxActivationsInKey, long maxKeysPerCustomer, bool canSetFloatingSeats, 
						 bool canSetFeatures, bool canSetProductProperties,
						 DateTime maxExpiryDate, long maxSubscriptionKeys, int customerID,
						 long numPermKeysIssued, long numTrialKeysIssued, long numSubscriptionKeysIssued,
						 bool canViewAnalytics, bool canSeeAllOrganizations, bool canLoginToMobileApp, 
						 bool canAccessLicenseServerEncryptionKeys)
		{
			this.qlmContext = qlmContext;

			if (qlmContext != null)
				if (!string.IsNullOrEmpty(qlmContext.ConnectionString))
					connectionString = qlmContext.ConnectionString;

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
			this.CanSetFloatingSeats = canSetFloatingSeats;
			this.CanSetFeatures = canSetFeatures;
			this.CanSetProductProperties = canSetProductProperties;

			this.maxExpiryDate = maxExpiryDate;
			this.maxSubscriptionKeys = maxSubscriptionKeys;
			this.customerID = customerID;
			this.numPermKeysIssued = numPermKeysIssued;
			this.numTrialKeysIssued = numTrialKeysIssued;
			this.numSubscriptionKeysIssued = numSubscriptionKeysIssued;
			this.CanViewAnalytics = canViewAnalytics;
			this.CanSeeAllOrganizations = canSeeAllOrganizations;
			this.canLoginToMobileApp = canLoginToMobileApp;
			this.canAccessLicenseServerEncryptionKeys = canAccessLicenseServerEncryptionKeys;
		}

		public override string ToString()
		{
			return this.AffiliateName;
		}

		/// <summary>
		/// Starts empty and is write-only from outside. If nothing sets it, every adapter and log
		/// call below gets an empty connection string.
		/// </summary>
		private string connectionString = String.Empty;

		public string ConnectionString
		{
			set 
			{
				connectionString = value;
			}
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

		/// <summary>
		/// Reads all AffiliateKeys rows for the computer ID and keeps the first one whose trimmed
		/// AffiliateID equals this group's ID, ignoring case. A row holding "RESELLER " matches the
		/// group "Reseller". The ref arguments change only on a match. Callers start them at 0, so
		/// a missing row reads as zero keys. The return value tells them whether to update or
		/// insert.
		/// </summary>
		public bool GetAffilateData(string computerID, ref long numIssuedEvalKeys, ref long numIssuedPermKeys)
		{
			bool bResult = false;

			AffiliateKeysTableAdapter ta = new AffiliateKeysTableAdapter();
			ta.Connection.ConnectionString = connectionString;
			AffiliateKeysDs.AffiliateKeysDataTable dt = new AffiliateKeysDs.AffiliateKeysDataTable();
			
			// Only this group's row for the computer ID is used; rows of other groups are ignored.
			ta.FillByComputerID(dt, computerID);

			foreach (AffiliateKeysDs.AffiliateKeysRow r in dt.Rows)
			{
				if (string.Compare(Convert.ToString(r["AffiliateID"]).Trim(), AffiliateID, true) != 0)
					continue;

				numIssuedPermKeys = r.NumIssuedPermKeys;
				numIssuedEvalKeys = r.NumIssuedEvalKeys;

				bResult = true;
				break;
			}

			return bResult;
		}

		/// <summary>
		/// Deletes the rows for this group and computer ID, and reports true when at least one row
		/// was removed.
		/// </summary>
		public bool DeleteKey(string computerID)
		{
			AffiliateKeysTableAdapter ta = new AffiliateKeysTableAdapter();
			ta.Connection.ConnectionString = connectionString;

			AffiliateKeysDs.AffiliateKeysDataTable dt = new AffiliateKeysDs.AffiliateKeysDataTable();
			
			return ta.DeleteByComputerID(AffiliateID, computerID) > 0;
		}

		/// <summary>
		/// Counts one more key against this group for a computer, then stores the count. Trial
		/// counts as evaluation, and every other licenseType counts as permanent. On a limit breach
		/// it sets errorMessage and returns false without writing anything.
		/// </summary>
		public bool AddLicenseKey(string computerID, ELicenseType licenseType, int numLicenses,
						              ref string errorMessage)
		{
			bool result = false;

			long numIssuedEvalKeys = 0;
			long numIssuedPermKeys = 0;
			bool records = false;
			
			// With no computer ID there is nothing to track per computer, so the method returns
			// true and the database is untouched.
			if (string.IsNullOrEmpty(computerID) == false)
			{
				records = GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);

				if (licenseType == ELicenseType.Trial)
				{
					numIssuedEvalKeys++;
				}
				else
					numIssuedPermKeys++;


				// The check runs after the increment, so a limit of N allows N keys. With a limit
				// of 2 and 2 keys already issued, the count becomes 3, which is more than 2, so
				// the request is rejected. With 1 issued, the count becomes 2 and the request
				// passes.
				if (MaxEvalKeysPerComputerID != -1)
				if (numIssuedEvalKeys > maxEvalKeysPerComputerID)
				{
					errorMessage = QlmServerUtilsResources.Res_NoMoreEvalKeys;
					return result;
				}

				if (MaxPermKeysPerComputerID != -1)
				if (numIssuedPermKeys > maxPermKeysPerComputerID)
				{
					errorMessage = QlmServerUtilsResources.Res_NoMorePermKeys;
					return result;
				}
			
				AffiliateKeysTableAdapter ta = new AffiliateKeysTableAdapter();
				ta.Connection.ConnectionString = connectionString;
			
				long rowsAffected = 0;
			
				// An existing row is updated and a missing one is inserted, so each group and
				// computer pair keeps a single row of counts.
				if (records)
				{
					rowsAffected = ta.UpdateNumberOfKeysIssued(numIssuedEvalKeys, numIssuedPermKeys, 
																	this.AffiliateID, computerID);
				}
				else
				{
					rowsAffected = ta.InsertQuery(this.AffiliateID, computerID, numIssuedEvalKeys, numIssuedPermKeys);
				}

				result = rowsAffected > 0;

				// A write that affects no rows is logged and reported as false.
				if (result == false)
				{
					QlmUserGroupMgr.LogEvent(connectionString, "QlmUserGroup", 20, QlmApp.EventType.Error, "UpdateAffiliateKeys.Error",
											"", string.Format("Failed updating affiliate keys for affiliate {0}, computer id {1}",
											AffiliateName, computerID));
				}
			}
			else
				result = true;

			return result;
		}

		/// <summary>
		/// Subtracts one from the trial or permanent count for this computer, chosen the same way
		/// as in AddLicenseKey. Nothing is written when the group has no row for the computer, and
		/// the method then returns false. The count is not clamped here.
		/// </summary>
		public bool ReleaseLicense(string computerID, ELicenseType licenseType, ref string errorMessage)
		{
			long numIssuedEvalKeys = 0;
			long numIssuedPermKeys = 0;

			bool records = GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);

			if (licenseType == ELicenseType.Trial)
			{
				numIssuedEvalKeys--;
			}
			else
				numIssuedPermKeys--;


			AffiliateKeysTableAdapter ta = new AffiliateKeysTableAdapter();
			ta.Connection.ConnectionString = connectionString;
			
			long rowsAffected = 0;
			if (records)
			{
				rowsAffected = ta.UpdateNumberOfKeysIssued(numIssuedEvalKeys, numIssuedPermKeys, 
																this.AffiliateID, computerID);
			}

			return rowsAffected > 0;
		}

		/// <summary>
		/// Negates the count, so deleting 3 becomes an increment of -3. UpdateNumberOfIssuedKeys
		/// then clamps the results at zero.
		/// </summary>
		public bool DeleteLicense(int decrement, ELicenseModel licenseModel)
		{
			return UpdateNumberOfIssuedKeys(-decrement, licenseModel);
		}

		/// <summary>
		/// Loads the license-info rows for this group into a new DataSet. It returns null when the
		/// group has none, so callers must check for null.
		/// </summary>
		public DataSet GetAffilateKeys() 
		{
			DataSet ds = new DataSet();
			CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter ta = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
			ta.Connection.ConnectionString = connectionString;
			LicenseInfoDs.qryLicenseInfoDataTable dt = new LicenseInfoDs.qryLicenseInfoDataTable();
			ta.FillByAffiliateID(dt, this.AffiliateID);

			dt.CreateDataReader();

			if(dt.Rows.Count > 0) 
			{
				// The rows are copied into an array because DataSet.Merge takes a DataRow[] and
				// builds a matching table from it.
				DataRow[] rows = new DataRow[dt.Rows.Count];
				int i = 0;
				foreach (DataRow row in dt.Rows)
				{
					rows[i] = row;
					i++;
				}
				ds.Merge(rows);
				return ds;
			}
			return null;
		}

		/// <summary>
		/// Returns true without reading the database when there is no limit or no computer ID, and
		/// numIssuedEvalKeys stays 0 then. Otherwise it allows generation while the issued count is
		/// below the limit. With a limit of 3 and 3 issued, it returns false. This matches
		/// AddLicenseKey, which rejects when the count plus one exceeds the limit.
		/// </summary>
		public bool CanGenerateEvalKeys(string computerID, int numLicenses, out long numIssuedEvalKeys)
		{
			numIssuedEvalKeys = 0;

			if (MaxEvalKeysPerComputerID != -1 && !string.IsNullOrEmpty(computerID))
			{
				long numPermKeysIssued = 0;
				GetAffilateData(computerID, ref numIssuedEvalKeys, ref numPermKeysIssued);

				return numIssuedEvalKeys < MaxEvalKeysPerComputerID;
			}

			return true;
		}

		/// <summary>
		/// Mirrors CanGenerateEvalKeys for permanent keys. It uses the same early true when there
		/// is no limit or no computer ID, and the same strict less-than test.
		/// </summary>
		public bool CanGeneratePermKeys(string computerID, int numLicenses, out long numIssuedPermKeys)
		{
			numIssuedPermKeys = 0;

			if (MaxPermKeysPerComputerID != -1 && !string.IsNullOrEmpty(computerID))
			{
				long numEvalKeysIssued = 0;
				GetAffilateData(computerID, ref numEvalKeysIssued, ref numIssuedPermKeys);

				return numIssuedPermKeys < MaxPermKeysPerComputerID;
			}

			return true;
		}

		/// <summary>
		/// Checks whether numberOfKeys more keys fit the group's limits. The total limit applies to
		/// every model. Then exactly one type limit is checked, picked by the license model: trial,
		/// subscription or permanent. On the early no-limit return, every out count stays 0.
		/// </summary>
		public bool CanGenerateKeys(int numberOfKeys, ELicenseModel licenseModel,
										out bool maxPermReached, out bool maxTrialReached,
										out bool maxSubscriptionReached,
										out long numKeysIssued,
										out long numPermKeysIssued, out long numTrialKeysIssued,
										out long numSubscriptionKeysIssued)
		{
			bool maxTotalReached = false;
			maxPermReached = false;
			maxTrialReached = false;
			maxSubscriptionReached = false;
			
			numKeysIssued = 0;
			numPermKeysIssued = 0;
			numTrialKeysIssued = 0;
			numSubscriptionKeysIssued = 0;

			if (MaxTotalKeys == -1 && MaxPermKeys == -1 && MaxTrialKeys == -1 && MaxSubscriptionKeys == -1)
				return true;

			numKeysIssued = GetTotalNumberOfIssuedKeys(out numPermKeysIssued, out numTrialKeysIssued,
															out numSubscriptionKeysIssued);

			// For example, with MaxTotalKeys at 10, 8 issued and 3 requested, 11 is more than 10,
			// so the total is reached.
			if (MaxTotalKeys != -1)
				maxTotalReached = (numKeysIssued + numberOfKeys) > MaxTotalKeys; 

			if (QlmLicense.IsLicenseModelTrialLicense(licenseModel))
			{
				QlmUserGroupMgr.LogEvent(this.connectionString, "QlmUserGroup", 25, EventType.Information,
									"CanGenerateKeys", "", 
									string.Format("Trial license generation limit check, {0}, issued trial keys {1}, max {2}",
													licenseModel, numTrialKeysIssued, MaxTrialKeys));

				if (MaxTrialKeys != -1)
					maxTrialReached = (numTrialKeysIssued + numberOfKeys) > MaxTrialKeys; 
			}
			else if (QlmLicense.IsLicenseModelSubscriptionLicense(licenseModel))
			{
				QlmUserGroupMgr.LogEvent(this.connectionString, "QlmUserGroup", 30, EventType.Information,
									"CanGenerateKeys", "", 
									string.Format("Subscription license generation limit check, {0}, issued subscription keys {1}, max {2}",
													licenseModel, numSubscriptionKeysIssued, MaxSubscriptionKeys));

				if (MaxSubscriptionKeys != -1)
					maxSubscriptionReached = (numSubscriptionKeysIssued + numberOfKeys) > MaxSubscriptionKeys; 
			}
			else if (MaxPermKeys != -1)
			{
				QlmUserGroupMgr.LogEvent(this.connectionString, "QlmUserGroup", 35, EventType.Information,
									"CanGenerateKeys", "", 
									string.Format("Permanent license generation limit check, {0}, issued keys {1}, max {2}",
													licenseModel, numPermKeysIssued, MaxPermKeys));

				maxPermReached = (numPermKeysIssued + numberOfKeys) > MaxPermKeys; 
			}

			// Generation is allowed only when no flag is set. The single-bar OR gives the same
			// result as || for these bools.
			return !(maxTotalReached | maxPermReached | maxTrialReached | maxSubscriptionReached);
		}

		/// <summary>
		/// Reads the first Affiliates row for this group. Null columns count as 0, and a missing
		/// row gives 0 for the total and every type. result is assigned on every path, so .Value
		/// returns a number.
		/// </summary>
		public long GetTotalNumberOfIssuedKeys(out long numPermKeys, out long numTrialKeys, out long numSubscriptionKeys) 
		{
			AffiliatesTableAdapter ta = new AffiliatesTableAdapter();
			ta.Connection.ConnectionString = connectionString;
			AffiliatesDs.AffiliatesDataTable dt = ta.GetDataByAffiliateID(this.AffiliateID);
			Nullable<long> result = 0;
			numPermKeys = 0;
			numTrialKeys = 0;
			numSubscriptionKeys = 0;

			if (dt.Rows.Count > 0)
			{	
				AffiliatesDs.AffiliatesRow r = (AffiliatesDs.AffiliatesRow) dt.Rows[0];
				if (!r.IsNumKeysIssuedNull())
					result = r.NumKeysIssued;
				else
					result = 0;

				if (!r.IsNumPermKeysIssuedNull())
					numPermKeys = r.NumPermKeysIssued;

				if (!r.IsNumTrialKeysIssuedNull())
					numTrialKeys = r.NumTrialKeysIssued;

				if (!r.IsNumSubscriptionKeysIssuedNull())
					numSubscriptionKeys = r.NumSubscriptionKeysIssued;
			}

			return result.Value;
		}

		/// <summary>
		/// Adds increment, which may be negative, to the group's total and to the counter for the
		/// license model's type. It writes both values in one adapter call and returns true when a
		/// row changed. For example, a total of 5 with 2 trial keys and an increment of -3 on a
		/// trial model becomes 2 and 0, because the trial count is clamped at zero.
		/// </summary>
		public bool UpdateNumberOfIssuedKeys(int increment, ELicenseModel licenseModel) 
		{
			long numPermKeys;
			long numTrialKeys;
			long numSubscriptionKeys;

			long numKeysIssued = GetTotalNumberOfIssuedKeys(out numPermKeys, out numTrialKeys, out numSubscriptionKeys);

			// Negative stored counts are raised to zero before the increment is applied, so the
			// arithmetic starts from a valid base.
			if (numKeysIssued < 0)
				numKeysIssued = 0;

			if (numPermKeys < 0)
				numPermKeys = 0;

			if (numTrialKeys < 0)
				numTrialKeys = 0;

			if (numSubscriptionKeys < 0)
				numSubscriptionKeys = 0;

			long newnumissuedkeys = numKeysIssued + increment;

			if (newnumissuedkeys < 0)
				newnumissuedkeys = 0;
			// A failure in this first log call is swallowed so the update still runs. The log call
			// after the update is not guarded, so its exception would propagate after the write
			// has already happened.
			try
			{
			QlmUserGroupMgr.LogEvent(connectionString, "QlmUserGroup", 5, EventType.Information, 
									"UpdateNumberOfIssuedKeys", "", 
									string.Format("Updating number of keys issued, affiliate {0}, new number {1}",
									this.AffiliateName, newnumissuedkeys));
			}
			catch
			{ }

			AffiliatesTableAdapter ta = new AffiliatesTableAdapter();
			ta.Connection.ConnectionString = connectionString;

			long rowsAffected = 0;			

			if (QlmLicense.IsLicenseModelTrialLicense(licenseModel))
			{
				numTrialKeys = numTrialKeys + increment;

				if (numTrialKeys < 0)
					numTrialKeys = 0;

				rowsAffected = ta.UpdateNumTrialKeysIssued(newnumissuedkeys, numTrialKeys, AffiliateID);
			}
			else if (QlmLicense.IsLicenseModelSubscriptionLicense(licenseModel))
			{
				numSubscriptionKeys = numSubscriptionKeys + increment;

				if (numSubscriptionKeys < 0)
					numSubscriptionKeys = 0;

				// The subscription update takes int arguments, so both long counts are cast here.
				rowsAffected = ta.UpdateNumSubscriptionKeysIssued((int) newnumissuedkeys, (int) numSubscriptionKeys, AffiliateID);
			}
			else
			{
				numPermKeys = numPermKeys + increment;

				if (numPermKeys < 0)
					numPermKeys = 0;

				rowsAffected = ta.UpdateNumPermKeysIssued(newnumissuedkeys, numPermKeys, AffiliateID);
			}

			QlmUserGroupMgr.LogEvent(connectionString, "QlmUserGroup", 10, EventType.Information, 
									"UpdateNumberOfIssuedKeys", "", 
									string.Format("Updating number of keys issued, affiliate {0}, new number {1}, affected {2}",
									this.AffiliateName, newnumissuedkeys, rowsAffected));

			return rowsAffected != 0;
		}

		/// <summary>
		/// Splits Products on ';' and drops empty entries, but does not trim them. "A; B;;C" gives
		/// "A", " B" and "C"; CanSeeProduct trims each entry when it compares.
		/// </summary>
		public string[] GetVisibleProductList()
		{
			char[] chars = { ';' };
			return Products.Split(chars, StringSplitOptions.RemoveEmptyEntries);
		}

		public bool CanSeeProduct(QlmProduct product, string[] productList)
		{
			// A group whose ID is "Administrator", in any case, sees every product without the
			// list being checked.
			if (string.Compare(affiliateID, "Administrator", StringComparison.OrdinalIgnoreCase) == 0)
				return true;
			
			string productName = product.FullName.Trim();
			string authProduct;

			for (int i = 0; i < productList.Length; i++)
			{
				authProduct = productList[i].Trim();

				// The trimmed full name is matched ordinally, ignoring case, so the entry " B"
				// matches a product named "b".
				if (string.Compare(productName, authProduct, StringComparison.OrdinalIgnoreCase) == 0)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Allows activation while the release count recorded for the key stays at or below
		/// maxReactivationsPerKey. With a limit of 1000, 1000 releases are allowed and 1001 are
		/// refused. Any exception in the query is logged, and the method then returns false.
		/// </summary>
		public bool CanActivateLicense(string activationKey)
		{
			bool result = false;

			try
			{
				if (maxReactivationsPerKey == -1)
					return true;

				CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter ta = new CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter();
				ta.Connection.ConnectionString = this.connectionString;
				
				result = ta.GetNumberOfReleasesPerActivationKey(activationKey).Value <= this.maxReactivationsPerKey; 
			}
			catch (Exception ex)
			{
				QlmUserGroupMgr.LogEvent(connectionString, "QlmUserGroup", 15, EventType.Error, "CanActivateLicense.Error",
									"", ex.Message);
			}

			return result;
		}

		/// <summary>
		/// Treats two affiliate IDs as the same when they match ignoring case. It also treats them
		/// as the same when each one is null, empty or "Administrator". So null and "administrator"
		/// compare as true, while "Administrator" and "Sales" compare as false.
		/// </summary>
		public static bool Compare(string affiliateID1, string affiliateID2)
		{
			if (string.Compare(affiliateID1, affiliateID2, true) == 0)
				return true;

			bool isAffilateEmpty1 = false;
			if (string.IsNullOrEmpty(affiliateID1) || (string.Compare(affiliateID1, "Administrator", true) == 0))
				isAffilateEmpty1 = true;

			bool isAffilateEmpty2 = false;
			if (string.IsNullOrEmpty(affiliateID2) || (string.Compare(affiliateID2, "Administrator", true) == 0))
				isAffilateEmpty2 = true;

			if (isAffilateEmpty1 && isAffilateEmpty2)
				return true;

			return false;
		}

		public bool CanAccessLicenseServerEncryptionKeys
		{
			set
			{
				canAccessLicenseServerEncryptionKeys = value;
			}
			get
			{
				return canAccessLicenseServerEncryptionKeys;
			}
		}

	}
}
