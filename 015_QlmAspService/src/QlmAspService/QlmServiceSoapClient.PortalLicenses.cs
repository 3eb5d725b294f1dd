#pragma warning disable 1591
namespace QlmAspService {
    public partial class QlmServiceSoapClient {
        /// <remarks/>
        public System.Threading.Tasks.Task<UpgradeDatabaseResponse> UpgradeDatabaseAsync(QlmSoapHeader QlmSoapHeader, string qlmVersion) {
            // A fresh request is built on every call, and the header and version are stored in it
            // unchanged, with no null or format checks.
            UpgradeDatabaseRequest inValue = new UpgradeDatabaseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.qlmVersion = qlmVersion;
            // Calling through the QlmServiceSoap interface selects the interface member that takes
            // the request object. The task is returned without being awaited, so any fault it
            // carries shows up when the caller awaits it.
            return ((QlmServiceSoap)(this)).UpgradeDatabaseAsync(inValue);
        }
        
        /// <summary>
        /// EditorBrowsable Advanced hides this member from IntelliSense under default settings.
        /// Because it is an explicit interface implementation, it can be reached only through a
        /// QlmServiceSoap reference, which is how the overload below calls it.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpgradeDatabaseExResponse> QlmServiceSoap.UpgradeDatabaseExAsync(UpgradeDatabaseExRequest request) {
            // The channel's task is returned directly with no state machine of its own, so
            // completion and any fault come straight from the channel.
            return base.Channel.UpgradeDatabaseExAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UpgradeDatabaseExResponse> UpgradeDatabaseExAsync(QlmSoapHeader QlmSoapHeader, string qlmVersion, int repairOptions) {
            // The copying matches UpgradeDatabaseAsync, plus repairOptions. That int is passed
            // through unvalidated, so a value such as 0 or -1 is stored exactly as given.
            UpgradeDatabaseExRequest inValue = new UpgradeDatabaseExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.qlmVersion = qlmVersion;
            inValue.repairOptions = repairOptions;
            // Without the cast this call would not compile, because the request-taking
            // UpgradeDatabaseExAsync is an explicit interface implementation and is not visible on
            // the class type.
            return ((QlmServiceSoap)(this)).UpgradeDatabaseExAsync(inValue);
        }
        
        /// <summary>
        /// Unlike the paired members, the caller builds the GetServerInfoRequest itself, and this
        /// method forwards it to the channel untouched.
        /// </summary>
        public System.Threading.Tasks.Task<GetServerInfoResponse> GetServerInfoAsync(GetServerInfoRequest request) {
            return base.Channel.GetServerInfoAsync(request);
        }

        /// <summary>
        /// GetServerInfoExAsync through GetServerInfoEx5Async differ from GetServerInfoAsync only
        /// in their request and response types, and each forwards in the same way.
        /// </summary>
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
        
        /// <summary>
        /// This is public and takes a caller-built request, like the GetServerInfo members, so no
        /// header is attached here.
        /// </summary>
        public System.Threading.Tasks.Task<GetNumberOfPortalCALsResponse> GetNumberOfPortalCALsAsync(GetNumberOfPortalCALsRequest request) {
            return base.Channel.GetNumberOfPortalCALsAsync(request);
        }
        
        /// <summary>
        /// This is the explicit implementation that the seven-argument
        /// ActivateExtensionLicenseAsync below reaches through its cast.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateExtensionLicenseResponse> QlmServiceSoap.ActivateExtensionLicenseAsync(ActivateExtensionLicenseRequest request) {
            return base.Channel.ActivateExtensionLicenseAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<ActivateExtensionLicenseResponse> ActivateExtensionLicenseAsync(QlmSoapHeader QlmSoapHeader, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey) {
            // The six license arguments are copied by name onto same-named request fields. Because
            // majorVersion and minorVersion are both int, swapping them at the call site would
            // still compile but send the wrong values, for example version 3.1 sent as 1.3.
            ActivateExtensionLicenseRequest inValue = new ActivateExtensionLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eLicenseKey = eLicenseKey;
            inValue.extensionName = extensionName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.publicKey = publicKey;
            // The cast is what routes the call to the explicit member above instead of recursing
            // into this overload, which has a different parameter list.
            return ((QlmServiceSoap)(this)).ActivateExtensionLicenseAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateExtensionLicenseResponse> QlmServiceSoap.ValidateExtensionLicenseAsync(ValidateExtensionLicenseRequest request) {
            return base.Channel.ValidateExtensionLicenseAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<ValidateExtensionLicenseResponse> ValidateExtensionLicenseAsync(QlmSoapHeader QlmSoapHeader, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey) {
            // Validation takes the same seven parameters as activation and fills them identically.
            // Only the request type differs, and with it the service operation that is called.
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
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivatePortalLicenseKeyResponse> QlmServiceSoap.ActivatePortalLicenseKeyAsync(ActivatePortalLicenseKeyRequest request) {
            return base.Channel.ActivatePortalLicenseKeyAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<ActivatePortalLicenseKeyResponse> ActivatePortalLicenseKeyAsync(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            // Only the header and one key string are sent. The key is not checked for null or
            // empty before it goes into the request.
            ActivatePortalLicenseKeyRequest inValue = new ActivatePortalLicenseKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKey = ePortalLicenseKey;
            return ((QlmServiceSoap)(this)).ActivatePortalLicenseKeyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReleasePortalLicenseKeyResponse> QlmServiceSoap.ReleasePortalLicenseKeyAsync(ReleasePortalLicenseKeyRequest request) {
            return base.Channel.ReleasePortalLicenseKeyAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<ReleasePortalLicenseKeyResponse> ReleasePortalLicenseKeyAsync(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            // This mirrors ActivatePortalLicenseKeyAsync field for field, so the two requests
            // carry the same shape of data for opposite operations.
            ReleasePortalLicenseKeyRequest inValue = new ReleasePortalLicenseKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKey = ePortalLicenseKey;
            return ((QlmServiceSoap)(this)).ReleasePortalLicenseKeyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivatePortalCALsResponse> QlmServiceSoap.ActivatePortalCALsAsync(ActivatePortalCALsRequest request) {
            return base.Channel.ActivatePortalCALsAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<ActivatePortalCALsResponse> ActivatePortalCALsAsync(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKeys) {
            // ePortalLicenseKeys is one string despite its plural name, and it is passed along as
            // is without being split or parsed here.
            ActivatePortalCALsRequest inValue = new ActivatePortalCALsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKeys = ePortalLicenseKeys;
            return ((QlmServiceSoap)(this)).ActivatePortalCALsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReleasePortalCALResponse> QlmServiceSoap.ReleasePortalCALAsync(ReleasePortalCALRequest request) {
            return base.Channel.ReleasePortalCALAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<ReleasePortalCALResponse> ReleasePortalCALAsync(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            // The release side takes a single ePortalLicenseKey, while ActivatePortalCALsAsync
            // takes the plural ePortalLicenseKeys string.
            ReleasePortalCALRequest inValue = new ReleasePortalCALRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKey = ePortalLicenseKey;
            return ((QlmServiceSoap)(this)).ReleasePortalCALAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLoggingLevelResponse> QlmServiceSoap.UpdateLoggingLevelAsync(UpdateLoggingLevelRequest request) {
            return base.Channel.UpdateLoggingLevelAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UpdateLoggingLevelResponse> UpdateLoggingLevelAsync(QlmSoapHeader QlmSoapHeader, int loggingLevel) {
            // loggingLevel is an int stored without range checks, so any value, including negative
            // ones, is sent as given.
            UpdateLoggingLevelRequest inValue = new UpdateLoggingLevelRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.loggingLevel = loggingLevel;
            return ((QlmServiceSoap)(this)).UpdateLoggingLevelAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteEventsResponse> QlmServiceSoap.DeleteEventsAsync(DeleteEventsRequest request) {
            return base.Channel.DeleteEventsAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DeleteEventsResponse> DeleteEventsAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            // DeleteEventsAsync, DeleteAuditTrailAsync and DeleteActivationAttemptsAsync share one
            // shape, a header plus an eFilter string, and differ only in request type.
            DeleteEventsRequest inValue = new DeleteEventsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).DeleteEventsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteAuditTrailResponse> QlmServiceSoap.DeleteAuditTrailAsync(DeleteAuditTrailRequest request) {
            return base.Channel.DeleteAuditTrailAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DeleteAuditTrailResponse> DeleteAuditTrailAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            // As with DeleteEventsAsync, eFilter is forwarded verbatim. Whatever it selects is
            // decided by the service, not by this client.
            DeleteAuditTrailRequest inValue = new DeleteAuditTrailRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).DeleteAuditTrailAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteActivationAttemptsResponse> QlmServiceSoap.DeleteActivationAttemptsAsync(DeleteActivationAttemptsRequest request) {
            return base.Channel.DeleteActivationAttemptsAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<DeleteActivationAttemptsResponse> DeleteActivationAttemptsAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            // The filter string is stored unchanged, and a null filter is placed in the request as
            // null.
            DeleteActivationAttemptsRequest inValue = new DeleteActivationAttemptsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).DeleteActivationAttemptsAsync(inValue);
        }

        /// <summary>
        /// Callers can reach this member only through a QlmServiceSoap reference, supplying a
        /// DeleteActivationAttemptRequest they build themselves, because it is an explicit
        /// interface implementation.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteActivationAttemptResponse> QlmServiceSoap.DeleteActivationAttemptAsync(DeleteActivationAttemptRequest request) {
            return base.Channel.DeleteActivationAttemptAsync(request);
        }
    }
}
#pragma warning restore 1591
