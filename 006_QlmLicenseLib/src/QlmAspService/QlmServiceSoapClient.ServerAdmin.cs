namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        public System.Threading.Tasks.Task<ValidateQlmProvidersResponse> ValidateQlmProvidersAsync(QlmSoapHeader QlmSoapHeader) {
            ValidateQlmProvidersRequest inValue = new ValidateQlmProvidersRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).ValidateQlmProvidersAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateEncryptionResponse> QlmServiceSoap.ValidateEncryptionAsync(ValidateEncryptionRequest request) {
            return base.Channel.ValidateEncryptionAsync(request);
        }
        
        public System.Threading.Tasks.Task<ValidateEncryptionResponse> ValidateEncryptionAsync(QlmSoapHeader QlmSoapHeader, string eCommunicationEncryptionKey, string eAdminEncryptionKey) {
            ValidateEncryptionRequest inValue = new ValidateEncryptionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCommunicationEncryptionKey = eCommunicationEncryptionKey;
            inValue.eAdminEncryptionKey = eAdminEncryptionKey;
            return ((QlmServiceSoap)(this)).ValidateEncryptionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpgradeDatabaseResponse> QlmServiceSoap.UpgradeDatabaseAsync(UpgradeDatabaseRequest request) {
            return base.Channel.UpgradeDatabaseAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpgradeDatabaseResponse> UpgradeDatabaseAsync(QlmSoapHeader QlmSoapHeader, string qlmVersion) {
            UpgradeDatabaseRequest inValue = new UpgradeDatabaseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.qlmVersion = qlmVersion;
            return ((QlmServiceSoap)(this)).UpgradeDatabaseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpgradeDatabaseExResponse> QlmServiceSoap.UpgradeDatabaseExAsync(UpgradeDatabaseExRequest request) {
            return base.Channel.UpgradeDatabaseExAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpgradeDatabaseExResponse> UpgradeDatabaseExAsync(QlmSoapHeader QlmSoapHeader, string qlmVersion, int repairOptions) {
            UpgradeDatabaseExRequest inValue = new UpgradeDatabaseExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.qlmVersion = qlmVersion;
            inValue.repairOptions = repairOptions;
            return ((QlmServiceSoap)(this)).UpgradeDatabaseExAsync(inValue);
        }
        
        public System.Threading.Tasks.Task<GetServerInfoResponse> GetServerInfoAsync(GetServerInfoRequest request) {
            return base.Channel.GetServerInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetServerInfoExResponse> GetServerInfoExAsync(GetServerInfoExRequest request) {
            return base.Channel.GetServerInfoExAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetServerInfoEx2Response> GetServerInfoEx2Async(GetServerInfoEx2Request request) {
            return base.Channel.GetServerInfoEx2Async(request);
        }
        
        public System.Threading.Tasks.Task<GetServerInfoEx3Response> GetServerInfoEx3Async(GetServerInfoEx3Request request) {
            return base.Channel.GetServerInfoEx3Async(request);
        }
        
        public System.Threading.Tasks.Task<GetServerInfoEx4Response> GetServerInfoEx4Async(GetServerInfoEx4Request request) {
            return base.Channel.GetServerInfoEx4Async(request);
        }
        
        public System.Threading.Tasks.Task<GetServerInfoEx5Response> GetServerInfoEx5Async(GetServerInfoEx5Request request) {
            return base.Channel.GetServerInfoEx5Async(request);
        }
        
        public System.Threading.Tasks.Task<GetNumberOfPortalCALsResponse> GetNumberOfPortalCALsAsync(GetNumberOfPortalCALsRequest request) {
            return base.Channel.GetNumberOfPortalCALsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateExtensionLicenseResponse> QlmServiceSoap.ActivateExtensionLicenseAsync(ActivateExtensionLicenseRequest request) {
            return base.Channel.ActivateExtensionLicenseAsync(request);
        }
        
        public System.Threading.Tasks.Task<ActivateExtensionLicenseResponse> ActivateExtensionLicenseAsync(QlmSoapHeader QlmSoapHeader, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey) {
            ActivateExtensionLicenseRequest inValue = new ActivateExtensionLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eLicenseKey = eLicenseKey;
            inValue.extensionName = extensionName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.publicKey = publicKey;
            return ((QlmServiceSoap)(this)).ActivateExtensionLicenseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateExtensionLicenseResponse> QlmServiceSoap.ValidateExtensionLicenseAsync(ValidateExtensionLicenseRequest request) {
            return base.Channel.ValidateExtensionLicenseAsync(request);
        }
        
        public System.Threading.Tasks.Task<ValidateExtensionLicenseResponse> ValidateExtensionLicenseAsync(QlmSoapHeader QlmSoapHeader, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey) {
            ValidateExtensionLicenseRequest inValue = new ValidateExtensionLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eLicenseKey = eLicenseKey;
            inValue.extensionName = extensionName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.publicKey = publicKey;
            return ((QlmServiceSoap)(this)).ValidateExtensionLicenseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivatePortalLicenseKeyResponse> QlmServiceSoap.ActivatePortalLicenseKeyAsync(ActivatePortalLicenseKeyRequest request) {
            return base.Channel.ActivatePortalLicenseKeyAsync(request);
        }
        
        public System.Threading.Tasks.Task<ActivatePortalLicenseKeyResponse> ActivatePortalLicenseKeyAsync(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            ActivatePortalLicenseKeyRequest inValue = new ActivatePortalLicenseKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKey = ePortalLicenseKey;
            return ((QlmServiceSoap)(this)).ActivatePortalLicenseKeyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReleasePortalLicenseKeyResponse> QlmServiceSoap.ReleasePortalLicenseKeyAsync(ReleasePortalLicenseKeyRequest request) {
            return base.Channel.ReleasePortalLicenseKeyAsync(request);
        }
        
        public System.Threading.Tasks.Task<ReleasePortalLicenseKeyResponse> ReleasePortalLicenseKeyAsync(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            ReleasePortalLicenseKeyRequest inValue = new ReleasePortalLicenseKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKey = ePortalLicenseKey;
            return ((QlmServiceSoap)(this)).ReleasePortalLicenseKeyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivatePortalCALsResponse> QlmServiceSoap.ActivatePortalCALsAsync(ActivatePortalCALsRequest request) {
            return base.Channel.ActivatePortalCALsAsync(request);
        }
        
        public System.Threading.Tasks.Task<ActivatePortalCALsResponse> ActivatePortalCALsAsync(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKeys) {
            ActivatePortalCALsRequest inValue = new ActivatePortalCALsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKeys = ePortalLicenseKeys;
            return ((QlmServiceSoap)(this)).ActivatePortalCALsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReleasePortalCALResponse> QlmServiceSoap.ReleasePortalCALAsync(ReleasePortalCALRequest request) {
            return base.Channel.ReleasePortalCALAsync(request);
        }
        
        public System.Threading.Tasks.Task<ReleasePortalCALResponse> ReleasePortalCALAsync(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            ReleasePortalCALRequest inValue = new ReleasePortalCALRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKey = ePortalLicenseKey;
            return ((QlmServiceSoap)(this)).ReleasePortalCALAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLoggingLevelResponse> QlmServiceSoap.UpdateLoggingLevelAsync(UpdateLoggingLevelRequest request) {
            return base.Channel.UpdateLoggingLevelAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdateLoggingLevelResponse> UpdateLoggingLevelAsync(QlmSoapHeader QlmSoapHeader, int loggingLevel) {
            UpdateLoggingLevelRequest inValue = new UpdateLoggingLevelRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.loggingLevel = loggingLevel;
            return ((QlmServiceSoap)(this)).UpdateLoggingLevelAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteEventsResponse> QlmServiceSoap.DeleteEventsAsync(DeleteEventsRequest request) {
            return base.Channel.DeleteEventsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteEventsResponse> DeleteEventsAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            DeleteEventsRequest inValue = new DeleteEventsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).DeleteEventsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteAuditTrailResponse> QlmServiceSoap.DeleteAuditTrailAsync(DeleteAuditTrailRequest request) {
            return base.Channel.DeleteAuditTrailAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteAuditTrailResponse> DeleteAuditTrailAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            DeleteAuditTrailRequest inValue = new DeleteAuditTrailRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).DeleteAuditTrailAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteActivationAttemptsResponse> QlmServiceSoap.DeleteActivationAttemptsAsync(DeleteActivationAttemptsRequest request) {
            return base.Channel.DeleteActivationAttemptsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteActivationAttemptsResponse> DeleteActivationAttemptsAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            DeleteActivationAttemptsRequest inValue = new DeleteActivationAttemptsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).DeleteActivationAttemptsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteActivationAttemptResponse> QlmServiceSoap.DeleteActivationAttemptAsync(DeleteActivationAttemptRequest request) {
            return base.Channel.DeleteActivationAttemptAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteActivationAttemptResponse> DeleteActivationAttemptAsync(QlmSoapHeader QlmSoapHeader, string eID) {
            DeleteActivationAttemptRequest inValue = new DeleteActivationAttemptRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eID = eID;
            return ((QlmServiceSoap)(this)).DeleteActivationAttemptAsync(inValue);
        }
        
        public System.Threading.Tasks.Task<string> LogInAsync(string userName, string ePassword) {
            return base.Channel.LogInAsync(userName, ePassword);
        }
        
        public System.Threading.Tasks.Task<string> MobileAppLoginAsync(string userName, string ePassword, string deviceId, string deviceName, bool forceLogin) {
            return base.Channel.MobileAppLoginAsync(userName, ePassword, deviceId, deviceName, forceLogin);
        }
        
        public System.Threading.Tasks.Task<string> MobileAppVerifySessionAsync(string userName, string ePassword, string deviceId) {
            return base.Channel.MobileAppVerifySessionAsync(userName, ePassword, deviceId);
        }
        
        public System.Threading.Tasks.Task<string> MobileAppVerifySessionExAsync(string userName, string ePassword, string deviceId, string deviceName) {
            return base.Channel.MobileAppVerifySessionExAsync(userName, ePassword, deviceId, deviceName);
        }
        
        public System.Threading.Tasks.Task GetActivationKeyAsync() {
            return base.Channel.GetActivationKeyAsync();
        }
        
        public System.Threading.Tasks.Task GetActivationKeyWithExpiryDateAsync() {
            return base.Channel.GetActivationKeyWithExpiryDateAsync();
        }
        
        public System.Threading.Tasks.Task RequestAuthorizationCodeForActivationHttpAsync() {
            return base.Channel.RequestAuthorizationCodeForActivationHttpAsync();
        }
        
        public System.Threading.Tasks.Task ActivateKeyByAuthorizationCodeHttpAsync() {
            return base.Channel.ActivateKeyByAuthorizationCodeHttpAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IssueActivationKeyResponse> QlmServiceSoap.IssueActivationKeyAsync(IssueActivationKeyRequest request) {
            return base.Channel.IssueActivationKeyAsync(request);
        }
        
        public System.Threading.Tasks.Task<IssueActivationKeyResponse> IssueActivationKeyAsync(QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int quantity, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            IssueActivationKeyRequest inValue = new IssueActivationKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productId = productId;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.quantity = quantity;
            inValue.maintenance = maintenance;
            inValue.generic = generic;
            inValue.multipleActivationsKey = multipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.features = features;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            return ((QlmServiceSoap)(this)).IssueActivationKeyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IssueActivationKeyExResponse> QlmServiceSoap.IssueActivationKeyExAsync(IssueActivationKeyExRequest request) {
            return base.Channel.IssueActivationKeyExAsync(request);
        }
        
        public System.Threading.Tasks.Task<IssueActivationKeyExResponse> IssueActivationKeyExAsync(QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus) {
            IssueActivationKeyExRequest inValue = new IssueActivationKeyExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productId = productId;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.numKeysToIssue = numKeysToIssue;
            inValue.numSeats = numSeats;
            inValue.numFloatingSeats = numFloatingSeats;
            inValue.maintenance = maintenance;
            inValue.generic = generic;
            inValue.multipleActivationsKey = multipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.features = features;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            inValue.orderID = orderID;
            inValue.orderStatus = orderStatus;
            return ((QlmServiceSoap)(this)).IssueActivationKeyExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IssueActivationKeyEx2Response> QlmServiceSoap.IssueActivationKeyEx2Async(IssueActivationKeyEx2Request request) {
            return base.Channel.IssueActivationKeyEx2Async(request);
        }
        
        public System.Threading.Tasks.Task<IssueActivationKeyEx2Response> IssueActivationKeyEx2Async(QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment) {
            IssueActivationKeyEx2Request inValue = new IssueActivationKeyEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productId = productId;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.numKeysToIssue = numKeysToIssue;
            inValue.numSeats = numSeats;
            inValue.numFloatingSeats = numFloatingSeats;
            inValue.maintenance = maintenance;
            inValue.generic = generic;
            inValue.multipleActivationsKey = multipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.features = features;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            inValue.orderID = orderID;
            inValue.orderStatus = orderStatus;
            inValue.comment = comment;
            return ((QlmServiceSoap)(this)).IssueActivationKeyEx2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IssueActivationKeyEx3Response> QlmServiceSoap.IssueActivationKeyEx3Async(IssueActivationKeyEx3Request request) {
            return base.Channel.IssueActivationKeyEx3Async(request);
        }
        
        public System.Threading.Tasks.Task<IssueActivationKeyEx3Response> IssueActivationKeyEx3Async(QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel) {
            IssueActivationKeyEx3Request inValue = new IssueActivationKeyEx3Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productId = productId;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.numKeysToIssue = numKeysToIssue;
            inValue.numSeats = numSeats;
            inValue.numFloatingSeats = numFloatingSeats;
            inValue.maintenance = maintenance;
            inValue.generic = generic;
            inValue.multipleActivationsKey = multipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.features = features;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            inValue.orderID = orderID;
            inValue.orderStatus = orderStatus;
            inValue.comment = comment;
            inValue.licenseModel = licenseModel;
            return ((QlmServiceSoap)(this)).IssueActivationKeyEx3Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IssueActivationKeyEx4Response> QlmServiceSoap.IssueActivationKeyEx4Async(IssueActivationKeyEx4Request request) {
            return base.Channel.IssueActivationKeyEx4Async(request);
        }
        
        public System.Threading.Tasks.Task<IssueActivationKeyEx4Response> IssueActivationKeyEx4Async(QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties) {
            IssueActivationKeyEx4Request inValue = new IssueActivationKeyEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productId = productId;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.numKeysToIssue = numKeysToIssue;
            inValue.numSeats = numSeats;
            inValue.numFloatingSeats = numFloatingSeats;
            inValue.maintenance = maintenance;
            inValue.generic = generic;
            inValue.multipleActivationsKey = multipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.features = features;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            inValue.orderID = orderID;
            inValue.orderStatus = orderStatus;
            inValue.comment = comment;
            inValue.licenseModel = licenseModel;
            inValue.productProperties = productProperties;
            return ((QlmServiceSoap)(this)).IssueActivationKeyEx4Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IssueActivationKeyEx5Response> QlmServiceSoap.IssueActivationKeyEx5Async(IssueActivationKeyEx5Request request) {
            return base.Channel.IssueActivationKeyEx5Async(request);
        }
        
        public System.Threading.Tasks.Task<IssueActivationKeyEx5Response> IssueActivationKeyEx5Async(QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, System.DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties) {
            IssueActivationKeyEx5Request inValue = new IssueActivationKeyEx5Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productId = productId;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.numKeysToIssue = numKeysToIssue;
            inValue.numSeats = numSeats;
            inValue.numFloatingSeats = numFloatingSeats;
            inValue.maintenancePlanExpiryDate = maintenancePlanExpiryDate;
            inValue.generic = generic;
            inValue.multipleActivationsKey = multipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.features = features;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            inValue.orderID = orderID;
            inValue.orderStatus = orderStatus;
            inValue.comment = comment;
            inValue.licenseModel = licenseModel;
            inValue.productProperties = productProperties;
            return ((QlmServiceSoap)(this)).IssueActivationKeyEx5Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserResponse> QlmServiceSoap.UpdateUserAsync(UpdateUserRequest request) {
            return base.Channel.UpdateUserAsync(request);
        }
    }
}
