// Written for part 002: the typed DataSet AffiliatesDs is missing from the code base. Its table Affiliates (database table
// Affiliates) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class AffiliatesDs : DataSet
    {
        public AffiliatesDs()
        {
            DataSetName = "AffiliatesDs";
            Tables.Add(Affiliates = new AffiliatesDataTable());
        }

        public AffiliatesDataTable Affiliates { get; }

        public partial class AffiliatesDataTable : QlmDataTable<AffiliatesRow>
        {
            public AffiliatesDataTable() : base("Affiliates", "AffiliateID,AffiliateName,MaxEvalKeysPerComputerID:long,MaxPermKeysPerComputerID:long,MaxTotalKeys:long,NumKeysIssued:long,Products,CanCreateKeys:bool,CanActivateKeys:bool,CanReleaseKeys:bool,CanDeleteKeys:bool,CanRenewSubscription:bool,CanCreateCustomers:bool,CanDeleteCustomers:bool,CanExportKeys:bool,MaxActivationsPerKey:long,CanSetExpiryDuration:bool,DefaultExpiryDuration:long,CanSetExpiryDate:bool,CanSetMaintenancePlan:bool,DefaultMaintenancePlan:long,CanSetGenericLicense:bool,CanRevokeKeys:bool,CanSeeAllData:bool,CanEditLicense:bool,MaintenancePlanEnabledByDefault:bool,CanSendMail:bool,Searches,EmailTemplates,MaxPermKeys:long,MaxTrialKeys:long,MaxTrialDuration:long,MinTrialDuration:long,MaxActivationsInKey:long,NumPermKeysIssued:long,NumTrialKeysIssued:long,MaxKeysPerCustomer:long,CanSetFloatingSeats:bool,CanSetFeatures:bool,CanSetProductProperties:bool,MaxExpiryDate:date,MaxSubscriptionKeys:long,NumSubscriptionKeysIssued:long,CustomerID:int,CanSeeAllOrganizations:bool,CanViewAnalytics:bool,CanLoginToMobileApp:bool,CanAccessLicenseServerEncryptionKeys:bool,MaxReactivationsPerKey:long,DefaultMaintenancePlanDuration:long") { }
        }

        public partial class AffiliatesRow : QlmDataRow
        {
            public AffiliatesRow(DataRowBuilder builder) : base(builder) { }
            public string AffiliateID { get => Get<string>("AffiliateID"); set => Set("AffiliateID", value); }
            public long MaxEvalKeysPerComputerID { get => Get<long>("MaxEvalKeysPerComputerID"); set => Set("MaxEvalKeysPerComputerID", value); }
            public bool IsMaxEvalKeysPerComputerIDNull() => IsNull("MaxEvalKeysPerComputerID");
            public long MaxPermKeysPerComputerID { get => Get<long>("MaxPermKeysPerComputerID"); set => Set("MaxPermKeysPerComputerID", value); }
            public bool IsMaxPermKeysPerComputerIDNull() => IsNull("MaxPermKeysPerComputerID");
            public long MaxTotalKeys { get => Get<long>("MaxTotalKeys"); set => Set("MaxTotalKeys", value); }
            public bool IsMaxTotalKeysNull() => IsNull("MaxTotalKeys");
            public long NumKeysIssued { get => Get<long>("NumKeysIssued"); set => Set("NumKeysIssued", value); }
            public bool IsNumKeysIssuedNull() => IsNull("NumKeysIssued");
            public string Products { get => Get<string>("Products"); set => Set("Products", value); }
            public bool IsProductsNull() => IsNull("Products");
            public bool CanCreateKeys { get => Get<bool>("CanCreateKeys"); set => Set("CanCreateKeys", value); }
            public bool IsCanCreateKeysNull() => IsNull("CanCreateKeys");
            public bool CanActivateKeys { get => Get<bool>("CanActivateKeys"); set => Set("CanActivateKeys", value); }
            public bool IsCanActivateKeysNull() => IsNull("CanActivateKeys");
            public bool CanReleaseKeys { get => Get<bool>("CanReleaseKeys"); set => Set("CanReleaseKeys", value); }
            public bool IsCanReleaseKeysNull() => IsNull("CanReleaseKeys");
            public bool CanDeleteKeys { get => Get<bool>("CanDeleteKeys"); set => Set("CanDeleteKeys", value); }
            public bool IsCanDeleteKeysNull() => IsNull("CanDeleteKeys");
            public bool CanRenewSubscription { get => Get<bool>("CanRenewSubscription"); set => Set("CanRenewSubscription", value); }
            public bool IsCanRenewSubscriptionNull() => IsNull("CanRenewSubscription");
            public bool CanCreateCustomers { get => Get<bool>("CanCreateCustomers"); set => Set("CanCreateCustomers", value); }
            public bool IsCanCreateCustomersNull() => IsNull("CanCreateCustomers");
            public bool CanDeleteCustomers { get => Get<bool>("CanDeleteCustomers"); set => Set("CanDeleteCustomers", value); }
            public bool IsCanDeleteCustomersNull() => IsNull("CanDeleteCustomers");
            public bool CanExportKeys { get => Get<bool>("CanExportKeys"); set => Set("CanExportKeys", value); }
            public bool IsCanExportKeysNull() => IsNull("CanExportKeys");
            public long MaxActivationsPerKey { get => Get<long>("MaxActivationsPerKey"); set => Set("MaxActivationsPerKey", value); }
            public bool IsMaxActivationsPerKeyNull() => IsNull("MaxActivationsPerKey");
            public bool CanSetExpiryDuration { get => Get<bool>("CanSetExpiryDuration"); set => Set("CanSetExpiryDuration", value); }
            public bool IsCanSetExpiryDurationNull() => IsNull("CanSetExpiryDuration");
            public long DefaultExpiryDuration { get => Get<long>("DefaultExpiryDuration"); set => Set("DefaultExpiryDuration", value); }
            public bool IsDefaultExpiryDurationNull() => IsNull("DefaultExpiryDuration");
            public bool CanSetExpiryDate { get => Get<bool>("CanSetExpiryDate"); set => Set("CanSetExpiryDate", value); }
            public bool IsCanSetExpiryDateNull() => IsNull("CanSetExpiryDate");
            public bool CanSetMaintenancePlan { get => Get<bool>("CanSetMaintenancePlan"); set => Set("CanSetMaintenancePlan", value); }
            public bool IsCanSetMaintenancePlanNull() => IsNull("CanSetMaintenancePlan");
            public long DefaultMaintenancePlan { get => Get<long>("DefaultMaintenancePlan"); set => Set("DefaultMaintenancePlan", value); }
            public bool IsDefaultMaintenancePlanNull() => IsNull("DefaultMaintenancePlan");
            public bool CanSetGenericLicense { get => Get<bool>("CanSetGenericLicense"); set => Set("CanSetGenericLicense", value); }
            public bool IsCanSetGenericLicenseNull() => IsNull("CanSetGenericLicense");
            public bool CanRevokeKeys { get => Get<bool>("CanRevokeKeys"); set => Set("CanRevokeKeys", value); }
            public bool IsCanRevokeKeysNull() => IsNull("CanRevokeKeys");
            public bool CanSeeAllData { get => Get<bool>("CanSeeAllData"); set => Set("CanSeeAllData", value); }
            public bool IsCanSeeAllDataNull() => IsNull("CanSeeAllData");
            public bool CanEditLicense { get => Get<bool>("CanEditLicense"); set => Set("CanEditLicense", value); }
            public bool IsCanEditLicenseNull() => IsNull("CanEditLicense");
            public bool MaintenancePlanEnabledByDefault { get => Get<bool>("MaintenancePlanEnabledByDefault"); set => Set("MaintenancePlanEnabledByDefault", value); }
            public bool IsMaintenancePlanEnabledByDefaultNull() => IsNull("MaintenancePlanEnabledByDefault");
            public bool CanSendMail { get => Get<bool>("CanSendMail"); set => Set("CanSendMail", value); }
            public bool IsCanSendMailNull() => IsNull("CanSendMail");
            public string Searches { get => Get<string>("Searches"); set => Set("Searches", value); }
            public bool IsSearchesNull() => IsNull("Searches");
            public string EmailTemplates { get => Get<string>("EmailTemplates"); set => Set("EmailTemplates", value); }
            public bool IsEmailTemplatesNull() => IsNull("EmailTemplates");
            public long MaxPermKeys { get => Get<long>("MaxPermKeys"); set => Set("MaxPermKeys", value); }
            public bool IsMaxPermKeysNull() => IsNull("MaxPermKeys");
            public long MaxTrialKeys { get => Get<long>("MaxTrialKeys"); set => Set("MaxTrialKeys", value); }
            public bool IsMaxTrialKeysNull() => IsNull("MaxTrialKeys");
            public long MaxTrialDuration { get => Get<long>("MaxTrialDuration"); set => Set("MaxTrialDuration", value); }
            public bool IsMaxTrialDurationNull() => IsNull("MaxTrialDuration");
            public long MinTrialDuration { get => Get<long>("MinTrialDuration"); set => Set("MinTrialDuration", value); }
            public bool IsMinTrialDurationNull() => IsNull("MinTrialDuration");
            public long MaxActivationsInKey { get => Get<long>("MaxActivationsInKey"); set => Set("MaxActivationsInKey", value); }
            public bool IsMaxActivationsInKeyNull() => IsNull("MaxActivationsInKey");
            public long NumPermKeysIssued { get => Get<long>("NumPermKeysIssued"); set => Set("NumPermKeysIssued", value); }
            public bool IsNumPermKeysIssuedNull() => IsNull("NumPermKeysIssued");
            public long NumTrialKeysIssued { get => Get<long>("NumTrialKeysIssued"); set => Set("NumTrialKeysIssued", value); }
            public bool IsNumTrialKeysIssuedNull() => IsNull("NumTrialKeysIssued");
            public long MaxKeysPerCustomer { get => Get<long>("MaxKeysPerCustomer"); set => Set("MaxKeysPerCustomer", value); }
            public bool IsMaxKeysPerCustomerNull() => IsNull("MaxKeysPerCustomer");
            public bool CanSetFloatingSeats { get => Get<bool>("CanSetFloatingSeats"); set => Set("CanSetFloatingSeats", value); }
            public bool IsCanSetFloatingSeatsNull() => IsNull("CanSetFloatingSeats");
            public bool CanSetFeatures { get => Get<bool>("CanSetFeatures"); set => Set("CanSetFeatures", value); }
            public bool IsCanSetFeaturesNull() => IsNull("CanSetFeatures");
            public bool CanSetProductProperties { get => Get<bool>("CanSetProductProperties"); set => Set("CanSetProductProperties", value); }
            public bool IsCanSetProductPropertiesNull() => IsNull("CanSetProductProperties");
            public System.DateTime MaxExpiryDate { get => Get<System.DateTime>("MaxExpiryDate"); set => Set("MaxExpiryDate", value); }
            public bool IsMaxExpiryDateNull() => IsNull("MaxExpiryDate");
            public long MaxSubscriptionKeys { get => Get<long>("MaxSubscriptionKeys"); set => Set("MaxSubscriptionKeys", value); }
            public bool IsMaxSubscriptionKeysNull() => IsNull("MaxSubscriptionKeys");
            public long NumSubscriptionKeysIssued { get => Get<long>("NumSubscriptionKeysIssued"); set => Set("NumSubscriptionKeysIssued", value); }
            public bool IsNumSubscriptionKeysIssuedNull() => IsNull("NumSubscriptionKeysIssued");
            public int CustomerID { get => Get<int>("CustomerID"); set => Set("CustomerID", value); }
            public bool IsCustomerIDNull() => IsNull("CustomerID");
            public bool CanSeeAllOrganizations { get => Get<bool>("CanSeeAllOrganizations"); set => Set("CanSeeAllOrganizations", value); }
            public bool IsCanSeeAllOrganizationsNull() => IsNull("CanSeeAllOrganizations");
            public bool CanViewAnalytics { get => Get<bool>("CanViewAnalytics"); set => Set("CanViewAnalytics", value); }
            public bool IsCanViewAnalyticsNull() => IsNull("CanViewAnalytics");
            public bool CanLoginToMobileApp { get => Get<bool>("CanLoginToMobileApp"); set => Set("CanLoginToMobileApp", value); }
            public bool IsCanLoginToMobileAppNull() => IsNull("CanLoginToMobileApp");
            public bool CanAccessLicenseServerEncryptionKeys { get => Get<bool>("CanAccessLicenseServerEncryptionKeys"); set => Set("CanAccessLicenseServerEncryptionKeys", value); }
            public bool IsCanAccessLicenseServerEncryptionKeysNull() => IsNull("CanAccessLicenseServerEncryptionKeys");
        }
    }
}
