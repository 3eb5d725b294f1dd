/*
 * Holds one affiliate group's key-issuing limits and permission flags, and checks and updates the
 * key counters kept for that group in the database. Per-computer counts live in the affiliate-keys
 * table: GetAffilateData reads them, AddLicenseKey and ReleaseLicense adjust them and write them
 * back, and CanGenerateEvalKeys and CanGeneratePermKeys check them. Group-wide totals live in the
 * group's affiliates row: GetTotalNumberOfIssuedKeys reads them, CanGenerateKeys tests them
 * against the limits, and UpdateNumberOfIssuedKeys writes them, either directly or through
 * DeleteLicense. Each database method builds its own table adapter on the shared connectionString,
 * so a constructor's context or the ConnectionString setter must supply it first. A limit of -1
 * turns off every check that reads that limit.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using QlmLicenseLib;
using QlmServerHelper;
using CalneLio;
using CalneLio.AffiliateKeysDsTableAdapters;
using CalneLio.AffiliatesDsTableAdapters;
using static QlmServerHelper.DbTemplates;

namespace QlmServerUtils
{
	/// <summary>
	/// Serialized as XML under the root element QlmUserGroup. ToString hands the object to
	/// QlmUserGroupXmlSerializer, so each log message that calls ToString() carries the serialized
	/// group.
	/// </summary>
	[Serializable]
	[XmlRoot( "QlmUserGroup" )]
    public class QlmUserGroup : IComparable<QlmUserGroup>, IComparable
    {
		/// <summary>
		/// Module name passed to every DebugLog call in this class. Each call site also passes its
		/// own number (5, 10, 15, 20, 25, 30 or 35).
		/// </summary>
		const string THIS_MODULE = "QlmUserGroup";

		#region Constructors

		/// <summary>
		/// Leaves every field at its initializer: limits at -1, most permission flags true and
		/// connectionString empty. XmlSerializer needs a public parameterless constructor to
		/// rebuild an instance.
		/// </summary>
		public	QlmUserGroup()
		{
		}

		/// <summary>
		/// Sets the identity, the per-computer and total limits, the issued counter and the product
		/// list; every other field keeps its initializer. affiliateID and name must not be null
		/// because both are trimmed.
		/// </summary>
		public	QlmUserGroup( QlmContext qlmContext, string affiliateID, string name, long maxEvalKeysPerComputerID, long maxPermKeysPerComputerID, 
			long maxTotalKeys, long numKeysIssued, string products )
		{
			this.qlmContext = qlmContext;

			// The context's connection string replaces the empty default only when it is
			// non-empty. A null context or an empty string leaves connectionString empty until the
			// ConnectionString setter is used.
			if ( qlmContext != null )
				if ( !String.IsNullOrEmpty( qlmContext.DBConnectString ) )
					connectionString = qlmContext.DBConnectString;

			this.affiliateID = affiliateID.Trim();
			this.name = name.Trim();
			this.maxEvalKeysPerComputerID = maxEvalKeysPerComputerID;
			this.maxPermKeysPerComputerID = maxPermKeysPerComputerID;
			this.maxTotalKeys = maxTotalKeys;
			this.numKeysIssued = numKeysIssued;
			this.products = products;
		}

		/// <summary>
		/// Sets every limit, counter and flag in one call. The defaultMaintenancePlan argument is
		/// stored in defaultMaintenancePlanDuration. Assigning through a property or straight to
		/// its field has the same effect, because these setters only store the value.
		/// </summary>
		public	QlmUserGroup( QlmContext qlmContext, string affiliateID, string name, long maxEvalKeysPerComputerID, long maxPermKeysPerComputerID, 
			long maxTotalKeys, long numKeysIssued, string products, bool canCreateKeys, bool canActivateKeys, bool canReleaseKeys, bool canDeleteKeys, 
			bool canRevokeKeys, bool canRenewSubscription, bool canCreateCustomers, bool canDeleteCustomers, bool canExportKeys,
			long maxReactivationsPerKey, bool canSetExpiryDuration, long defaultExpiryDuration, bool canSetExpiryDate,
			bool canSetMaintenancePlan, long defaultMaintenancePlan, bool canSetGenericLicense, bool canSeeAllData, bool canEditLicense,
			bool maintenancePlanEnabledByDefault, bool canSendMail, string searches, string emailTemplates,
			long maxPermKeys, long maxTrialKeys, long minTrialDuration, long maxTrialDuration, long maxActivationsInKey, long maxKeysPerCustomer,
			bool canSetFloatingSeats, bool canSetFeatures, bool canSetProductProperties, DateTime maxExpiryDate, long maxSubscriptionKeys, 
			int customerID, long numPermKeysIssued, long numTrialKeysIssued, long numSubscriptionKeysIssued, bool canViewAnalytics, 
			bool canSeeAllOrganizations, bool canLoginToMobileApp, bool canAccessLicenseServerEncryptionKeys )
		{
			this.qlmContext = qlmContext;

			if ( qlmContext != null )
				if ( !String.IsNullOrEmpty( qlmContext.DBConnectString ) )
					connectionString = qlmContext.DBConnectString;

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
			this.NumPermKeysIssued = numPermKeysIssued;
			this.NumTrialKeysIssued = numTrialKeysIssued;
			this.NumSubscriptionKeysIssued = numSubscriptionKeysIssued;
			this.CanViewAnalytics = canViewAnalytics;
			this.CanSeeAllOrganizations = canSeeAllOrganizations;
			this.CanLoginToMobileApp = canLoginToMobileApp;
			this.CanAccessLicenseServerEncryptionKeys = canAccessLicenseServerEncryptionKeys;
		}

        #endregion

        #region Properties
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

		private bool selected;

		/// <summary>
		/// The getter returns an empty string for null or empty and otherwise trims. The setter
		/// trims its value, so assigning null throws a NullReferenceException.
		/// </summary>
		public string AffiliateID
		{
			get 
			{ 
				if ( String.IsNullOrEmpty( affiliateID ) ) 
					return string.Empty;

                return affiliateID.Trim();
			}
			set { affiliateID = value.Trim(); }
		}

        /// <summary>
        /// Normalized the same way as AffiliateID: empty string instead of null on read, trimmed on
        /// write.
        /// </summary>
        public string AffiliateNewID
        {
            get
            {
                if (String.IsNullOrEmpty( affiliateNewID ) )
                    return string.Empty;

                return affiliateNewID.Trim();
            }
            set { affiliateNewID = value.Trim(); }
        }
 
		private string affiliateID;
        private string affiliateNewID;

        public bool Deleted
		{
			get { return deleted; }
			set { deleted = value; }
		}

		private bool deleted;

		/// <summary>
		/// Every database method in this class keys on this value. The affiliate parameters of the
		/// adapter calls receive it, and GetAffilateData matches it against each row's AffiliateID
		/// column.
		/// </summary>
		public string AffiliateName
		{
			get 
			{
				if ( String.IsNullOrEmpty( name ) ) 
					return string.Empty;

                return name.Trim();
			}
			set { name = value.Trim(); }
		}

		private string name;

		public long MaxEvalKeysPerComputerID
		{
			get { return maxEvalKeysPerComputerID; }
			set { maxEvalKeysPerComputerID = value; }
		}

		/// <summary>
		/// -1 means no per-computer trial limit. AddLicenseKey and CanGenerateEvalKeys both read
		/// it.
		/// </summary>
		private long maxEvalKeysPerComputerID = -1;

		public long MaxPermKeysPerComputerID
		{
			get { return maxPermKeysPerComputerID; }
			set { maxPermKeysPerComputerID = value; }
		}

		/// <summary>
		/// -1 means no per-computer limit on non-trial keys. AddLicenseKey and CanGeneratePermKeys
		/// both read it.
		/// </summary>
		private long maxPermKeysPerComputerID = -1;

		public long MaxTotalKeys
		{
			get { return maxTotalKeys; }
			set { maxTotalKeys = value; }
		}

		/// <summary>
		/// Group-wide limit on all keys together, checked in CanGenerateKeys; -1 means no limit.
		/// </summary>
		private long maxTotalKeys = -1;

		public long NumKeysIssued
		{
			get { return numKeysIssued; }
			set { numKeysIssued = value; }
		}

		/// <summary>
		/// In-memory value only. GetTotalNumberOfIssuedKeys and UpdateNumberOfIssuedKeys work on
		/// the database counters through locals and never copy them into this field or the per-type
		/// fields below.
		/// </summary>
		private long numKeysIssued;

		public long NumPermKeysIssued
		{
			get { return numPermKeysIssued; }
			set { numPermKeysIssued = value; }
		}
 
		private long numPermKeysIssued;

		public long NumTrialKeysIssued
		{
			get { return numTrialKeysIssued; }
			set { numTrialKeysIssued = value; }
		}
 
		private long numTrialKeysIssued;

		public long NumSubscriptionKeysIssued
		{
			get { return numSubscriptionKeysIssued; }
			set { numSubscriptionKeysIssued = value; }
		}

		private long numSubscriptionKeysIssued;

		public bool Editable
		{
			get { return editable; }
			set { editable = value; }
		}

		bool editable = true;

		public string Products
		{
            get 
			{
				if ( String.IsNullOrEmpty( products ) ) 
					return string.Empty;

                return products.Trim(); 
			}
			// Unlike the identity setters, this one stores the value untrimmed. The getter trims
			// on read.
			set { products = value; }
		}

		private string products;

		public long MaxPermKeys
		{
			get { return maxPermKeys; }
			set { maxPermKeys = value; }
		}

		/// <summary>
		/// Group-wide cap on non-trial, non-subscription keys. CanGenerateKeys checks it only for
		/// those license models; -1 disables it.
		/// </summary>
		private long maxPermKeys = -1;

		public long MaxTrialKeys
		{
			get { return maxTrialKeys; }
			set { maxTrialKeys = value; }
		}

		/// <summary>
		/// Group-wide cap on trial keys. CanGenerateKeys checks it only when the model is a trial
		/// model.
		/// </summary>
		private long maxTrialKeys = -1;

		public long MaxSubscriptionKeys
		{
			get { return maxSubscriptionKeys; }
			set { maxSubscriptionKeys = value; }
		}

		/// <summary>
		/// Group-wide cap on subscription keys. CanGenerateKeys checks it only when the model is a
		/// subscription model.
		/// </summary>
		private long maxSubscriptionKeys = -1;

		public long MinTrialDuration
		{
			get { return minTrialDuration; }
			set { minTrialDuration = value; }
		}
		
		private long minTrialDuration = -1;
			
		public long MaxTrialDuration
		{
			get { return maxTrialDuration; }
			set { maxTrialDuration = value; }
		}
		
		private long maxTrialDuration = -1;
			
		public long MaxActivationsInKey
		{
			get { return maxActivationsInKey; }
			set { maxActivationsInKey = value; }
		}
		
		private long maxActivationsInKey = -1;

		/// <summary>
		/// No constructor but the full one sets this; it is otherwise reachable only through
		/// CustomerID.
		/// </summary>
		private int	customerID = -1;

		public bool CanCreateKeys
		{
			get { return canCreateKeys; }
			set { canCreateKeys = value; }
		}

		private bool canCreateKeys = true;

		public bool CanActivateKeys
		{
			get { return canActivateKeys; }
			set { canActivateKeys = value; }
		}

		private bool canActivateKeys = true;

		public bool CanReleaseKeys
		{
			get { return canReleaseKeys; }
			set { canReleaseKeys = value; }
		}

		private bool canReleaseKeys = true;

		public bool CanDeleteKeys
		{
			get { return canDeleteKeys; }
			set { canDeleteKeys = value; }
		}

		private bool canDeleteKeys = true;

		public bool CanRevokeKeys
		{
			get { return canRevokeKeys; }
			set { canRevokeKeys = value; }
		}

		private bool canRevokeKeys = true;

		public bool CanRenewSubscription
		{
			get { return canRenewSubscription; }
			set { canRenewSubscription = value; }
		}
			
		private bool canRenewSubscription = true;

		public bool CanCreateCustomers
		{
			get { return canCreateCustomers; }
			set { canCreateCustomers = value; }
		}

		private bool canCreateCustomers = true;

		public bool CanDeleteCustomers
		{
			get { return canDeleteCustomers; }
			set { canDeleteCustomers = value; }
		}

		private bool canDeleteCustomers = true;

		public bool CanExportKeys
		{
			get { return canExportKeys; }
			set { canExportKeys = value; }
		}

		private bool canExportKeys = true;

		public long MaxReactivationsPerKey
		{
			get { return maxReactivationsPerKey; }
			set { maxReactivationsPerKey = value; }
		}
		
		/// <summary>
		/// CanActivateLicense allows activation while the recorded count for a key is at most this
		/// value. -1 removes the check.
		/// </summary>
		private long maxReactivationsPerKey = 1000;

		public bool CanSetExpiryDuration
		{
			get { return canSetExpiryDuration; }
			set { canSetExpiryDuration = value; }
		}

		private bool canSetExpiryDuration = true;

		public long DefaultExpiryDuration
		{
			get { return defaultExpiryDuration; }
			set { defaultExpiryDuration = value; }
		}
		
		private long defaultExpiryDuration = -1;

		public DateTime MaxExpiryDate
		{
			get { return maxExpiryDate; }
			set { maxExpiryDate = value; }
		}
		
		/// <summary>
		/// DateTime.MinValue is the default whenever the full constructor is not used.
		/// </summary>
		private DateTime maxExpiryDate = DateTime.MinValue;

		public bool CanSetExpiryDate
		{
			get { return canSetExpiryDate; }
			set { canSetExpiryDate = value; }
		}

		private bool canSetExpiryDate = true;

		public bool CanSetMaintenancePlan
		{
			get { return canSetMaintenancePlan; }
			set { canSetMaintenancePlan = value; }
		}
		
		private bool canSetMaintenancePlan = true;
		 
		public long DefaultMaintenancePlanDuration
		{
			get { return defaultMaintenancePlanDuration; }
			set { defaultMaintenancePlanDuration = value; }
		}
		
		/// <summary>
		/// Stored by the full constructor from its defaultMaintenancePlan argument.
		/// </summary>
		private long defaultMaintenancePlanDuration = 365;

		public bool MaintenancePlanEnabledByDefault
		{
			get { return maintenancePlanEnabledByDefault; }
			set { maintenancePlanEnabledByDefault = value; }
		}
		
		private bool maintenancePlanEnabledByDefault = true;

		public bool CanSetGenericLicense
		{
			get { return canSetGenericLicense; }
			set { canSetGenericLicense = value; }
		}
		
		private bool canSetGenericLicense = true;
			
		public bool CanSeeAllData
		{
			get { return canSeeAllData; }
			set { canSeeAllData = value; }
		}
		
		private bool canSeeAllData = true;

		public bool CanEditLicense
		{
			get { return canEditLicense; }
			set { canEditLicense = value; }
		}
		
		private bool canEditLicense = true;

		public bool CanSendMail
		{
			get { return canSendMail; }
			set { canSendMail = value; }
		}
		
		private bool canSendMail = true;
 
		public string Searches
		{
			get { return searches; }
			set { searches = value; }
		}
		
		private string searches = String.Empty;
 
		public string EmailTemplates
		{
			get { return emailTemplates; }
			set { emailTemplates = value; }
		}
		
		private string emailTemplates = String.Empty;

		public long MaxKeysPerCustomer
		{
			get { return maxKeysPerCustomer; }
			set { maxKeysPerCustomer = value; }
		}
		
		private long maxKeysPerCustomer = -1;

		public bool CanSetFloatingSeats
		{
			get { return canSetFloatingSeats; }
			set { canSetFloatingSeats = value; }
		}
		
		private bool canSetFloatingSeats = true;

		public bool CanSetFeatures
		{
			get { return canSetFeatures; }
			set { canSetFeatures = value; }
		}
		
		private bool canSetFeatures = true;

		public bool CanSetProductProperties
		{
			get { return canSetProductProperties; }
			set { canSetProductProperties = value; }
		}
		
		private bool canSetProductProperties = true;

		public bool CanViewAnalytics
		{
			get { return canViewAnalytics; }
			set { canViewAnalytics = value; }
		}

		private bool canViewAnalytics = false;

		public bool CanSeeAllOrganizations
		{
			get { return canSeeAllOrganizations; }
			set { canSeeAllOrganizations = value; }
		}

		private bool canSeeAllOrganizations = false;

		public bool CanLoginToMobileApp
		{
			get { return canLoginToMobileApp; }
			set { canLoginToMobileApp = value; }
		}

		private bool canLoginToMobileApp = false;

		/// <summary>
		/// Read only in the constructors, for its DBConnectString; database calls use
		/// connectionString.
		/// </summary>
		private QlmContext qlmContext;
		#endregion

		#region Public Methods
		/// <summary>
		/// Sorts by affiliateID, treating null as smallest. Any group sorts after a null other
		/// (returns 1). Two null IDs compare equal, and a null ID sorts before a non-null one.
		/// </summary>
		public int CompareTo( QlmUserGroup other )
		{
			if ( other == null )
				return 1;

			if ( affiliateID == null )
				if ( other.affiliateID == null )
					return 0;

			if ( affiliateID == null )
				return -1;

			if ( other.affiliateID == null )
				return 1;

			// String.Compare(string, string) is case-sensitive and uses the current culture. The
			// static Compare and CanSeeProduct below ignore case instead.
			return String.Compare( affiliateID, other.affiliateID );
		}

		public int CompareTo(Object obj)
		{
			// Any object that is not a QlmUserGroup becomes null through the as cast, so the
			// result is 1.
			return CompareTo( obj as QlmUserGroup );
		}

		public override string ToString()
		{
			return QlmUserGroupXmlSerializer.Serialize( this );
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Write-only. Overrides the value taken from the context and must be set before any
		/// database method runs if no context supplied one.
		/// </summary>
		public string ConnectionString
		{
			set { connectionString = value; }
		}

		private string connectionString = string.Empty;
		
		public int CustomerID
		{
			get { return customerID; }
			set { customerID = value; }
		}

		/// <summary>
		/// Loads the affiliate-keys rows for the computer. The first row whose AffiliateID column
		/// equals AffiliateName, ignoring case and trimmed, supplies the issued non-trial and trial
		/// counts. With no matching row it returns false and leaves the ref arguments untouched, so
		/// callers set them to 0 beforehand.
		/// </summary>
		public bool GetAffilateData( string computerID, ref long numIssuedEvalKeys, ref long numIssuedPermKeys )
		{
            var qlmDocsData_AffiliateKeysTableAdapter = new AffiliateKeysTableAdapter();

            qlmDocsData_AffiliateKeysTableAdapter.Connection.ConnectionString = connectionString;

            var affiliateKeys = new AffiliateKeysDs.AffiliateKeysDataTable();

            qlmDocsData_AffiliateKeysTableAdapter.FillByComputerID( affiliateKeys, computerID );

            foreach ( AffiliateKeysDs.AffiliateKeysRow qlmData in affiliateKeys.Rows )
			{
				// Rows of other affiliates for the same computer are skipped.
				if ( string.Compare( Convert.ToString( qlmData[ "AffiliateID" ] ).Trim(), AffiliateName, true ) != 0 )
					continue;

            numIssuedPermKeys = qlmData.NumPermKeys;
            numIssuedEvalKeys = qlmData.NumTrialKeys;

				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true when at least one affiliate-keys row for this group and computer was
		/// deleted.
		/// </summary>
		public bool DeleteKey( string computerID )
		{
			var qlmDocsData_AffiliateKeysTableAdapter =
				new AffiliateKeysTableAdapter();

			qlmDocsData_AffiliateKeysTableAdapter.Connection.ConnectionString = connectionString;

			return qlmDocsData_AffiliateKeysTableAdapter.DeleteByAffiliateIDComputerID(
                AffiliateName,
				computerID ) > 0;
		}

		/// <summary>
		/// Records one more key of the given type for the computer. Both per-computer limits are
		/// checked against the count after the increment, and nothing is written if either check
		/// fails.
		/// </summary>
		public bool AddLicenseKey( string computerID, ELicenseType licenseType, int numLicenses,
			ref string errorMessage )
		{
			long totalNumIssuedEvalKeys = 0;
			long totalNumIssuedPermKeys = 0;

			// An empty computer ID skips both the limits and the database and reports success. A
			// null one throws here, at Length.
			if ( computerID.Length <= 0 )
				return true;

			bool keyFound =
				GetAffilateData( computerID, ref totalNumIssuedEvalKeys, ref totalNumIssuedPermKeys );

			// Only the requested type is counted up, before the checks, so the checks see the
			// count after issuing. Example: limit 2 with 2 trial keys stored gives 3, which is
			// over 2, so the request fails.
			if ( licenseType == ELicenseType.Trial )
				totalNumIssuedEvalKeys++;
			else
				totalNumIssuedPermKeys++;

			// Both limit checks run for every license type. A non-trial request therefore also
			// fails if the stored trial count already exceeds its limit.
			if ( MaxEvalKeysPerComputerID != -1 && totalNumIssuedEvalKeys > MaxEvalKeysPerComputerID )
			{
				errorMessage = QlmLicenseLib.Utils.GetResourceString( "Affiliates_MaximumNumberOfEvalKeysPerComputerReached" );
				return false;
			}

			if ( MaxPermKeysPerComputerID != -1 && totalNumIssuedPermKeys > MaxPermKeysPerComputerID )
			{
				errorMessage = QlmLicenseLib.Utils.GetResourceString( "Affiliates_MaximumNumberOfPermKeysPerComputerReached" );
				return false;
			}

			var qlmDocsData_AffiliateKeysTableAdapter =
				new AffiliateKeysTableAdapter();

			qlmDocsData_AffiliateKeysTableAdapter.Connection.ConnectionString = connectionString;

			long rowsAffected = 0;

			// An existing row gets both counts rewritten. Without one, a new row is inserted with
			// the incremented count, e.g. 1 and 0 for a first trial key.
			if ( keyFound )
				rowsAffected = qlmDocsData_AffiliateKeysTableAdapter.UpdateKeyQuery(
					totalNumIssuedEvalKeys,
					totalNumIssuedPermKeys,
					AffiliateName, computerID );
			else
			{
				rowsAffected = qlmDocsData_AffiliateKeysTableAdapter.InsertKey( AffiliateName,
					computerID, totalNumIssuedEvalKeys, totalNumIssuedPermKeys );
			}

			bool retVal = rowsAffected > 0;

			// A write that changed no rows is logged as an error with the serialized group and the
			// computer ID.
			if ( !retVal )
				QlmLicenseLib.Utils.DebugLog( connectionString, THIS_MODULE, 20, QlmApp.EventType.Error,
					"AddLicenseKey", String.Empty,
					String.Format( "Failed to add a license key for {0}, computer ID: {1}", ToString(), computerID ) );

			return retVal;
		}

		/// <summary>
		/// Counts one key of the given type down for the computer and writes both counts back. No
		/// lower bound is applied: a stored 0 becomes -1. Without an existing row nothing is
		/// written and the result is false.
		/// </summary>
		public bool ReleaseLicense( string computerID, ELicenseType licenseType, ref string errorMessage )
		{
			long totalNumIssuedEvalKeys = 0;
			long totalNumIssuedPermKeys = 0;
		
			var keyFound =
				GetAffilateData( computerID, ref totalNumIssuedEvalKeys, ref totalNumIssuedPermKeys );

			if ( licenseType == ELicenseType.Trial )
				totalNumIssuedEvalKeys--;
			else
				totalNumIssuedPermKeys--;

			var qlmDocsData_AffiliateKeysTableAdapter =
				new AffiliateKeysTableAdapter();

			qlmDocsData_AffiliateKeysTableAdapter.Connection.ConnectionString = connectionString;

			long rowsAffected = 0;

			if ( keyFound )
                rowsAffected = qlmDocsData_AffiliateKeysTableAdapter.UpdateKeyQuery(
                    totalNumIssuedEvalKeys, totalNumIssuedPermKeys, AffiliateName, computerID );

            return rowsAffected > 0;
		}

		/// <summary>
		/// Negates its argument: a decrement of 2 calls UpdateNumberOfIssuedKeys with -2 for the
		/// model's counter.
		/// </summary>
		public bool	DeleteLicense( int decrement, QlmLicenseLib.ELicenseModel licenseModel )
		{
			return this.UpdateNumberOfIssuedKeys( -decrement, licenseModel );
		}

		/// <summary>
		/// Returns the license-info rows fetched for AffiliateName, or null instead of an empty
		/// DataSet when there are none. The rows are copied into an array and merged, so the new
		/// DataSet gets a table with their schema.
		/// </summary>
		public DataSet GetAffilateKeys()
		{
			var qlmData_qryLicenseInfoTableAdapter =
				new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();

			qlmData_qryLicenseInfoTableAdapter.Connection.ConnectionString = connectionString;

			var licenseInfoTable =
				new CalneLio.LicenseInfoDs.qryLicenseInfoDataTable();

			qlmData_qryLicenseInfoTableAdapter.GetPaginatedDataByAffiliateNameExpDate(
				licenseInfoTable, AffiliateName );

			var dataSet = new DataSet();

			if ( licenseInfoTable.Rows.Count <= 0 )
				return null;

			var rows = new DataRow[ licenseInfoTable.Rows.Count ];

			int rowIndex = 0;
			foreach ( DataRow licenseInfoRow in licenseInfoTable.Rows )
			{
				rows[ rowIndex ] = licenseInfoRow;

				rowIndex++;
			}

			dataSet.Merge( rows );

			return dataSet;
		}

		/// <summary>
		/// Returns true with a count of 0 when there is no per-computer trial limit or no computer
		/// ID. Otherwise it reads the stored trial count and allows issuing only while that count
		/// is strictly below the limit. Example: limit 2 with 1 stored gives true; 2 stored gives
		/// false.
		/// </summary>
		public bool CanGenerateEvalKeys( string computerID, int numLicenses, 
			out long numIssuedEvalKeys )
		{
			numIssuedEvalKeys = 0;

			if ( MaxEvalKeysPerComputerID == -1 || String.IsNullOrEmpty( computerID ) )
				return true;

			long numIssuedPermKeys = 0;
			GetAffilateData( computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys );

			return numIssuedEvalKeys < MaxEvalKeysPerComputerID;
		}

		/// <summary>
		/// Same rule for non-trial keys: true while the stored count for this group and computer is
		/// below MaxPermKeysPerComputerID.
		/// </summary>
		public bool CanGeneratePermKeys( string computerID, int numLicenses, 
			out long numIssuedPermKeys )
		{
			numIssuedPermKeys = 0;

			if ( MaxPermKeysPerComputerID == -1 || String.IsNullOrEmpty( computerID ) )
				return true;

			long numIssuedEvalKeys = 0;
			GetAffilateData( computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys );
	
			return numIssuedPermKeys < MaxPermKeysPerComputerID;
		}

		/// <summary>
		/// Checks whether numberOfKeys more keys of the given model fit within the group-wide
		/// limits. The out flags say which per-type limit would be passed, and the out counts give
		/// the stored counters.
		/// </summary>
		public bool CanGenerateKeys( int numberOfKeys, QlmLicenseLib.ELicenseModel licenseModel,
			out bool maxPermReached, out bool maxTrialReached,	out bool maxSubscriptionReached,
			out long numKeysIssued, out long numPermKeysIssued, out long numTrialKeysIssued,
			out long numSubscriptionKeysIssued )
		{
			maxPermReached = false;
			maxTrialReached = false;
			maxSubscriptionReached = false;
			numPermKeysIssued = 0;
			numKeysIssued = 0;
			numTrialKeysIssued = 0;
			numSubscriptionKeysIssued = 0;

			// When the total and all three per-type limits are -1, the out counts stay 0.
			if ( MaxTotalKeys == -1 &&
				MaxSubscriptionKeys == -1 &&
				MaxPermKeys == -1 &&
				MaxTrialKeys == -1 )
				return true;

			// All four out counts come from the group's affiliates row, read once here.
			numKeysIssued = GetTotalNumberOfIssuedKeys( out numPermKeysIssued,
				out numTrialKeysIssued, out numSubscriptionKeysIssued );

			// Example: MaxTotalKeys 100 with 98 issued and a request for 3 gives 101, which is
			// over 100, so the result is false. This case has no out flag of its own.
			var maxKeysReached = MaxTotalKeys != -1 ? 
				numKeysIssued + numberOfKeys > MaxTotalKeys : false;

			// Only the limit for the model's family is tested: trial, then subscription, otherwise
			// non-trial. A trial request is never held back by MaxPermKeys. The trial and
			// subscription branches log every request, the non-trial branch only when MaxPermKeys
			// is set.
			if ( QlmLicenseLib.Utils.IsTrialLicenseModel( licenseModel ) )
			{
				QlmLicenseLib.Utils.DebugLog( connectionString, THIS_MODULE, 25, QlmApp.EventType.Information,
					"CanGenerateKeys", String.Empty,
					"An attempt to create a :: "+licenseModel.ToString()+" even though MaxTrialKeys is set to :: "+MaxTrialKeys );

				if ( MaxTrialKeys != -1 )
					maxTrialReached = 
						numTrialKeysIssued + numberOfKeys > MaxTrialKeys;
			}
			else if ( QlmLicenseLib.Utils.IsSubscriptionLicenseModel( licenseModel ) )
			{
				QlmLicenseLib.Utils.DebugLog( connectionString, THIS_MODULE, 30, QlmApp.EventType.Information,
					"CanGenerateKeys", String.Empty,
					"An attempt to create a :: "+licenseModel.ToString()+" even though MaxTrialKeys is set to :: "+MaxSubscriptionKeys );

				if ( MaxSubscriptionKeys != -1 )
					maxSubscriptionReached = 
						numSubscriptionKeysIssued + numberOfKeys > MaxSubscriptionKeys;
			}
			else if ( MaxPermKeys != -1 )
			{
				QlmLicenseLib.Utils.DebugLog( connectionString, THIS_MODULE, 35, QlmApp.EventType.Information,
					"CanGenerateKeys", String.Empty,
					"An attempt to create a :: "+licenseModel.ToString()+" even though MaxPermKeysPerComputerID is set to :: "+MaxPermKeys );

				maxPermReached = 
					numPermKeysIssued + numberOfKeys > MaxPermKeys;
			}

			// Any single reached limit, total or per-type, makes the answer false.
			return !( maxKeysReached|| maxPermReached || maxTrialReached || maxSubscriptionReached );
		}

		/// <summary>
		/// Reads the first row returned for AffiliateName. Each null column counts as 0, and with
		/// no row every count is 0, so the method never fails for an unknown group. retVal always
		/// holds a value here.
		/// </summary>
		public long GetTotalNumberOfIssuedKeys( out long numPermKeys, out long numTrialKeys, out long numSubscriptionKeys )
		{
			long? retVal = 0L;

			var qlmDocsData_AffiliatesTableAdapter =
				new AffiliatesTableAdapter();

			qlmDocsData_AffiliatesTableAdapter.Connection.ConnectionString = connectionString;

			var affiliates = qlmDocsData_AffiliatesTableAdapter.GetDataByAffiliateID( AffiliateName );

			if ( affiliates.Rows.Count > 0 )
			{
				var affiliateRow = affiliates.Rows[ 0 ] as AffiliatesDs.AffiliatesRow;

				retVal = affiliateRow.IsNumKeysIssuedNull() ? 0 : (long)affiliateRow.NumKeysIssued;

				numPermKeys = affiliateRow.IsNumPermKeysIssuedNull() ? 0 : affiliateRow.NumPermKeysIssued;
				numTrialKeys = affiliateRow.IsNumTrialKeysIssuedNull() ? 0 : affiliateRow.NumTrialKeysIssued;
				numSubscriptionKeys = affiliateRow.IsNumSubscriptionKeysIssuedNull() ? 0 : affiliateRow.NumSubscriptionKeysIssued;
			}
			else
			{
				numPermKeys = 0;
				numTrialKeys = 0;
				numSubscriptionKeys = 0;
			}

			return retVal.Value;
		}

		/// <summary>
		/// Adds increment, which may be negative, to the group's total and to the counter for the
		/// model's family, then writes those two values back. Stored negatives are clamped to 0
		/// first, and results below 0 become 0. Example: total 5 with increment -7 gives -2, which
		/// is written as 0.
		/// </summary>
		public bool UpdateNumberOfIssuedKeys( int increment, QlmLicenseLib.ELicenseModel licenseModel )
		{
			long numPermKeysIssued;
			long numTrialKeysIssued;
			long numSubscriptionKeysIssued;

			var numOfIssuedKeys = GetTotalNumberOfIssuedKeys( out numPermKeysIssued,
				out numTrialKeysIssued, out numSubscriptionKeysIssued );

			// overflow
			if ( numOfIssuedKeys < 0 )
				numOfIssuedKeys = 0;

			if ( numPermKeysIssued < 0 )
				numPermKeysIssued = 0;

			if ( numTrialKeysIssued < 0 )
				numTrialKeysIssued = 0;

			if ( numSubscriptionKeysIssued < 0 )
				numSubscriptionKeysIssued = 0;

            var newNumOfIssuedKeys = numOfIssuedKeys + increment;

            // overflow
            if ( newNumOfIssuedKeys < 0 )
				newNumOfIssuedKeys = 0;

			// A failure in this first log call is swallowed so that it cannot stop the update. The
			// second log call further down is not wrapped.
			try
			{
				QlmLicenseLib.Utils.DebugLog( connectionString, THIS_MODULE, 5, QlmApp.EventType.Information,
					"UpdateNumberOfIssuedKeys", String.Empty,
					String.Format( "UpdateNumberOfIssuedKeys for {0} new number of issued keys: {1}", ToString(), newNumOfIssuedKeys ) );
			}
			catch
			{}

			var qlmDocsData_AffiliatesTableAdapter =
				new AffiliatesTableAdapter();

			qlmDocsData_AffiliatesTableAdapter.Connection.ConnectionString = connectionString;

			int rowsAffected;

			if ( QlmLicenseLib.Utils.IsTrialLicenseModel( licenseModel ) )
			{
				numTrialKeysIssued += increment;

				// overflow
				if ( numTrialKeysIssued < 0 )
					numTrialKeysIssued = 0;

				rowsAffected = qlmDocsData_AffiliatesTableAdapter.
					UpdateNumberOfIssuedKeysAndTrial( 
					newNumOfIssuedKeys,
					numTrialKeysIssued,
					AffiliateName ); 
            }
            else
			{
				if ( QlmLicenseLib.Utils.IsSubscriptionLicenseModel( licenseModel ) )
				{
					numSubscriptionKeysIssued += increment;

					// overflow
					if ( numSubscriptionKeysIssued < 0 )
						numSubscriptionKeysIssued = 0;

					// This adapter method takes int values, so both counts are cast here; the
					// trial and non-trial branches pass them as long.
					rowsAffected = qlmDocsData_AffiliatesTableAdapter.
						UpdateNumberOfIssuedKeysAndSubscription( 
						(int)newNumOfIssuedKeys,
						(int)numSubscriptionKeysIssued,
						AffiliateName );
				}
				else
				{
					numPermKeysIssued += increment;

					// overflow
					if ( numPermKeysIssued < 0 )
						numPermKeysIssued = 0;

					rowsAffected = qlmDocsData_AffiliatesTableAdapter.
						UpdateNumberOfIssuedKeysAndPerm( 
						newNumOfIssuedKeys,
						numPermKeysIssued,
						AffiliateName );
				}
            }

            QlmLicenseLib.Utils.DebugLog( connectionString, THIS_MODULE, 10, QlmApp.EventType.Information,
				"UpdateNumberOfIssuedKeys", String.Empty,
				String.Format( "UpdateNumberOfIssuedKeys for {0} new number of issued keys: {1} rows affected: {2}", ToString(), newNumOfIssuedKeys, rowsAffected ) );

            // Succeeds when the update touched at least one row; an unknown AffiliateName gives
            // false.
            return rowsAffected != 0;
        }

		/// <summary>
		/// Splits Products on ';' and drops empty entries. Example: "A;;B;" gives ["A", "B"].
		/// Entries are not trimmed here; CanSeeProduct trims each one when comparing.
		/// </summary>
		public string[] GetVisibleProductList()
		{
			var separator = new char[] { ';' };
			return Products.Split( separator, StringSplitOptions.RemoveEmptyEntries );
		}

		/// <summary>
		/// A group whose affiliateID equals QlmDefaultString, ignoring case, sees every product.
		/// Any other group sees a product only when its trimmed ToString() equals a trimmed list
		/// entry, ignoring case. An empty list gives false.
		/// </summary>
		public bool CanSeeProduct( QlmProduct product, string[] productList )
		{
			if ( String.Compare( affiliateID, QlmDefaultString, true ) == 0 )
				return true;			

			string realProductName = product.ToString().Trim();

			int i;
			string productName = String.Empty;
			for ( i = 0; i < productList.Length; ++i )
			{
				productName = productList[ i ].Trim();

				if ( String.Compare( realProductName, productName, true ) == 0 )
					return true;
			}

			return false;
		}

		/// <summary>
		/// Checks the number of activations recorded for the key against maxReactivationsPerKey.
		/// </summary>
		public bool CanActivateLicense( string activationKey )
		{
			// no limit
			if ( maxReactivationsPerKey == -1 )
				return true;

			bool retVal = false;

			try
			{
				var qlmData_LicenseKeysHistoryTableAdapter =
					new CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter();

				qlmData_LicenseKeysHistoryTableAdapter.Connection.ConnectionString = connectionString;

				var numOfActivationsForKey =
					qlmData_LicenseKeysHistoryTableAdapter.GetNumOfActivationsOfKey(
					activationKey );

				// Equality still passes. Example: a limit of 3 with 3 recorded activations gives
				// true; 4 gives false.
				retVal = numOfActivationsForKey.Value <= maxReactivationsPerKey;
			}
			catch ( Exception ex)
			{
				// Any failure, including a null count whose Value throws, is logged and leaves the
				// result false, which refuses the activation.
				QlmLicenseLib.Utils.DebugLog( connectionString, THIS_MODULE, 15, QlmApp.EventType.Error,
					QlmLicenseLib.Utils.GetResourceString( "Common_UnhandledException" ), 
					String.Empty, QlmLicenseLib.Utils.GetExceptionError( ex ) );
			}

			return retVal;
		}
		#endregion

		/// <summary>
		/// Treats two affiliate IDs as the same group when they are equal ignoring case, or when
		/// both mean no affiliate: null, empty or QlmDefaultString. Example: null and "" give true;
		/// "abc" and "ABC" give true.
		/// </summary>
		public static bool Compare( string affiliateID1, 
            string affiliateID2 )
		{
            if ( String.Compare( affiliateID1, affiliateID2, true ) == 0 )
                return true;

            var noAffiliateID1 = false;
			if ( String.IsNullOrEmpty( affiliateID1 ) ||
				String.Compare( affiliateID1, QlmDefaultString, true ) == 0 )
				noAffiliateID1 = true;

            var noAffiliateID2 = false;

			if ( String.IsNullOrEmpty( affiliateID2 ) ||
				String.Compare( affiliateID2, QlmDefaultString, true ) == 0 )
				noAffiliateID2 = true;

            if ( noAffiliateID1 && noAffiliateID2 )
                return true;

            return false;
        }

		public bool CanAccessLicenseServerEncryptionKeys
		{
			get { return canAccessLicenseServerEncryptionKeys; }
			set { canAccessLicenseServerEncryptionKeys = value; }
		}

		/// <summary>
		/// False by default, and set only by the full constructor or the property.
		/// </summary>
		private bool canAccessLicenseServerEncryptionKeys = false;
	}
}
