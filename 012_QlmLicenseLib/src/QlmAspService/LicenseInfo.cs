namespace QlmAspService {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.licensevendor.example/qlmweb")]
    public class LicenseInfo {
        
        private string warningField;
        
        private string errorField;
        
        private string resultField;
        
        private string avkeyField;
        
        private string computerKeyField;
        
        private string registeredComputerNameField;
        
        private string registeredComputerKeyField;
        
        private string registeredComputerIDField;
        
        private string userFullNameField;
        
        private string userCompanyField;
        
        private string countryField;
        
        private string affiliateIDField;
        
        private string userEmailField;
        
        private string latestVersionField;
        
        private string eligibleVersionField;
        
        private string latestVersionUrlField;
        
        private string latestVersionNotesField;
        
        private ReturnStatus statusField;
        
        private int licenseStatusField;
        
        private int durationField;
        
        private string vendorIDField;
        
        private bool usesAdminEncryptionField;
        
        private string floatingLicenseLocationField;
        
        private int licenseIDField;
        
        private string featuresField;
        
        private string orderIDField;
        
        private string receiptIDField;
        
        private string subscriptionIDField;
        
        private ELicenseModel licenseModelField;
        
        private int productIDField;
        
        private int majorVersionField;
        
        private int minorVersionField;
        
        private int numLicensesField;
        
        private int floatingSeatsField;
        
        private string authorizationCodeField;
        
        private ELicenseEvent licenseEventField;
        
        private string userDataField;
        
        private EComputerType computerTypeField;
        
        private string newFeaturesField;
        
        private int newFloatingSeatsField;
        
        private string computerIDField;
        
        private string computerNameField;
        
        private EOrderStatus orderStatusField;
        
        private string commentField;
        
        private string legacyKeyField;
        
        private bool genericLicenseField;
        
        private int availableLicensesField;
        
        private bool disabledField;
        
        private int activationCountField;
        
        private string productPropertiesField;
        
        private string bundleIDField;
        
        private string productNameField;
        
        private int maxReleaseCountField;
        
        private int maxReleasePeriodInDaysField;
        
        private int organizationIDField;
        
        private string userOrganizationNameField;
        
        private string userAccountPwdField;
        
        private int userIDField;
        
        private int nonInstalledOrdersCountField;
        
        private string clientVersionField;
        
        private string ip_addressField;
        
        private int remainingDeactivationsField;
        
        private bool enableMaintenancePlanField;
        
        private string emailDistributionListField;
        
        private string serverDateField;
        
        private string expiryDateField;
        
        private string releaseDateField;
        
        private string activationDateField;
        
        private string maintenanceRenewalDateField;
        
        private int errorCodeField;
        
        private int resultCodeField;
        
        private string newExpiryDateField;
        
        private string orderDateField;
        
        private string offlineExpiryDateField;
        
        private string lastAccessedDateField;
        
        private string serverVersionField;
        
        private string keysField;
        
        private string pckeyField;
        
        private string ActivationEmailField;
        
        private string ActivationFullNameField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string warning {
            get {
                return warningField;
            }
            set {
                warningField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string error {
            get {
                return errorField;
            }
            set {
                errorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string result {
            get {
                return resultField;
            }
            set {
                resultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string avkey {
            get {
                return avkeyField;
            }
            set {
                avkeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string computerKey {
            get {
                return computerKeyField;
            }
            set {
                computerKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string registeredComputerName {
            get {
                return registeredComputerNameField;
            }
            set {
                registeredComputerNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string registeredComputerKey {
            get {
                return registeredComputerKeyField;
            }
            set {
                registeredComputerKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string registeredComputerID {
            get {
                return registeredComputerIDField;
            }
            set {
                registeredComputerIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string userFullName {
            get {
                return userFullNameField;
            }
            set {
                userFullNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string userCompany {
            get {
                return userCompanyField;
            }
            set {
                userCompanyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string country {
            get {
                return countryField;
            }
            set {
                countryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string affiliateID {
            get {
                return affiliateIDField;
            }
            set {
                affiliateIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string userEmail {
            get {
                return userEmailField;
            }
            set {
                userEmailField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string latestVersion {
            get {
                return latestVersionField;
            }
            set {
                latestVersionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string eligibleVersion {
            get {
                return eligibleVersionField;
            }
            set {
                eligibleVersionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string latestVersionUrl {
            get {
                return latestVersionUrlField;
            }
            set {
                latestVersionUrlField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public string latestVersionNotes {
            get {
                return latestVersionNotesField;
            }
            set {
                latestVersionNotesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public ReturnStatus status {
            get {
                return statusField;
            }
            set {
                statusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public int licenseStatus {
            get {
                return licenseStatusField;
            }
            set {
                licenseStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public int duration {
            get {
                return durationField;
            }
            set {
                durationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public string vendorID {
            get {
                return vendorIDField;
            }
            set {
                vendorIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public bool usesAdminEncryption {
            get {
                return usesAdminEncryptionField;
            }
            set {
                usesAdminEncryptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public string floatingLicenseLocation {
            get {
                return floatingLicenseLocationField;
            }
            set {
                floatingLicenseLocationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public int licenseID {
            get {
                return licenseIDField;
            }
            set {
                licenseIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=24)]
        public string features {
            get {
                return featuresField;
            }
            set {
                featuresField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=25)]
        public string orderID {
            get {
                return orderIDField;
            }
            set {
                orderIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=26)]
        public string receiptID {
            get {
                return receiptIDField;
            }
            set {
                receiptIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=27)]
        public string subscriptionID {
            get {
                return subscriptionIDField;
            }
            set {
                subscriptionIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=28)]
        public ELicenseModel licenseModel {
            get {
                return licenseModelField;
            }
            set {
                licenseModelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=29)]
        public int productID {
            get {
                return productIDField;
            }
            set {
                productIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=30)]
        public int majorVersion {
            get {
                return majorVersionField;
            }
            set {
                majorVersionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=31)]
        public int minorVersion {
            get {
                return minorVersionField;
            }
            set {
                minorVersionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=32)]
        public int numLicenses {
            get {
                return numLicensesField;
            }
            set {
                numLicensesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=33)]
        public int floatingSeats {
            get {
                return floatingSeatsField;
            }
            set {
                floatingSeatsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=34)]
        public string authorizationCode {
            get {
                return authorizationCodeField;
            }
            set {
                authorizationCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=35)]
        public ELicenseEvent licenseEvent {
            get {
                return licenseEventField;
            }
            set {
                licenseEventField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=36)]
        public string userData {
            get {
                return userDataField;
            }
            set {
                userDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=37)]
        public EComputerType computerType {
            get {
                return computerTypeField;
            }
            set {
                computerTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=38)]
        public string newFeatures {
            get {
                return newFeaturesField;
            }
            set {
                newFeaturesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=39)]
        public int newFloatingSeats {
            get {
                return newFloatingSeatsField;
            }
            set {
                newFloatingSeatsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=40)]
        public string computerID {
            get {
                return computerIDField;
            }
            set {
                computerIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=41)]
        public string computerName {
            get {
                return computerNameField;
            }
            set {
                computerNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=42)]
        public EOrderStatus orderStatus {
            get {
                return orderStatusField;
            }
            set {
                orderStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=43)]
        public string comment {
            get {
                return commentField;
            }
            set {
                commentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=44)]
        public string legacyKey {
            get {
                return legacyKeyField;
            }
            set {
                legacyKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=45)]
        public bool genericLicense {
            get {
                return genericLicenseField;
            }
            set {
                genericLicenseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=46)]
        public int availableLicenses {
            get {
                return availableLicensesField;
            }
            set {
                availableLicensesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=47)]
        public bool disabled {
            get {
                return disabledField;
            }
            set {
                disabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=48)]
        public int activationCount {
            get {
                return activationCountField;
            }
            set {
                activationCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=49)]
        public string productProperties {
            get {
                return productPropertiesField;
            }
            set {
                productPropertiesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=50)]
        public string bundleID {
            get {
                return bundleIDField;
            }
            set {
                bundleIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=51)]
        public string productName {
            get {
                return productNameField;
            }
            set {
                productNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=52)]
        public int maxReleaseCount {
            get {
                return maxReleaseCountField;
            }
            set {
                maxReleaseCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=53)]
        public int maxReleasePeriodInDays {
            get {
                return maxReleasePeriodInDaysField;
            }
            set {
                maxReleasePeriodInDaysField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=54)]
        public int organizationID {
            get {
                return organizationIDField;
            }
            set {
                organizationIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=55)]
        public string userOrganizationName {
            get {
                return userOrganizationNameField;
            }
            set {
                userOrganizationNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=56)]
        public string userAccountPwd {
            get {
                return userAccountPwdField;
            }
            set {
                userAccountPwdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=57)]
        public int userID {
            get {
                return userIDField;
            }
            set {
                userIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=58)]
        public int nonInstalledOrdersCount {
            get {
                return nonInstalledOrdersCountField;
            }
            set {
                nonInstalledOrdersCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=59)]
        public string clientVersion {
            get {
                return clientVersionField;
            }
            set {
                clientVersionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=60)]
        public string ip_address {
            get {
                return ip_addressField;
            }
            set {
                ip_addressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=61)]
        public int remainingDeactivations {
            get {
                return remainingDeactivationsField;
            }
            set {
                remainingDeactivationsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=62)]
        public bool enableMaintenancePlan {
            get {
                return enableMaintenancePlanField;
            }
            set {
                enableMaintenancePlanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=63)]
        public string emailDistributionList {
            get {
                return emailDistributionListField;
            }
            set {
                emailDistributionListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=64)]
        public string serverDate {
            get {
                return serverDateField;
            }
            set {
                serverDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=65)]
        public string expiryDate {
            get {
                return expiryDateField;
            }
            set {
                expiryDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=66)]
        public string releaseDate {
            get {
                return releaseDateField;
            }
            set {
                releaseDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=67)]
        public string activationDate {
            get {
                return activationDateField;
            }
            set {
                activationDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=68)]
        public string maintenanceRenewalDate {
            get {
                return maintenanceRenewalDateField;
            }
            set {
                maintenanceRenewalDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=69)]
        public int errorCode {
            get {
                return errorCodeField;
            }
            set {
                errorCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=70)]
        public int resultCode {
            get {
                return resultCodeField;
            }
            set {
                resultCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=71)]
        public string newExpiryDate {
            get {
                return newExpiryDateField;
            }
            set {
                newExpiryDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=72)]
        public string orderDate {
            get {
                return orderDateField;
            }
            set {
                orderDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=73)]
        public string offlineExpiryDate {
            get {
                return offlineExpiryDateField;
            }
            set {
                offlineExpiryDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=74)]
        public string lastAccessedDate {
            get {
                return lastAccessedDateField;
            }
            set {
                lastAccessedDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=75)]
        public string serverVersion {
            get {
                return serverVersionField;
            }
            set {
                serverVersionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=76)]
        public string keys {
            get {
                return keysField;
            }
            set {
                keysField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=77)]
        public string pckey {
            get {
                return pckeyField;
            }
            set {
                pckeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=78)]
        public string ActivationEmail {
            get {
                return ActivationEmailField;
            }
            set {
                ActivationEmailField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=79)]
        public string ActivationFullName {
            get {
                return ActivationFullNameField;
            }
            set {
                ActivationFullNameField = value;
            }
        }
    }
}
