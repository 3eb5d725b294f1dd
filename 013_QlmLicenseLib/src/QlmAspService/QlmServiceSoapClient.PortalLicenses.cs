/*
 * Lets callers reach the portal license, extension validation, logging-level and event-deletion
 * operations of a SOAP service with plain arguments instead of message objects. Each public
 * overload copies its header and arguments into a new request object, then casts this to
 * QlmServiceSoap so the call lands on the interface member of the same name. That member hands the
 * request unchanged to base.Channel, the proxy kept by ClientBase, and returns the resulting task
 * as is, without awaiting it. The only shared state is that inherited channel; the overloads keep
 * nothing between calls.
 */
namespace QlmAspService {
    using System.CodeDom.Compiler;


    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {

        /// <summary>
        /// Builds a fresh request for every call, so concurrent calls never share a message object;
        /// all seven values are copied as given, with no client-side checks on the key strings or
        /// version numbers.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.ValidateExtensionLicenseResponse> ValidateExtensionLicenseAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey) {
            QlmAspService.ValidateExtensionLicenseRequest inValue = new QlmAspService.ValidateExtensionLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eLicenseKey = eLicenseKey;
            inValue.extensionName = extensionName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.publicKey = publicKey;
            // The cast is needed because the members that take a request object are explicit
            // interface implementations, reachable only through the interface type; the class
            // itself has no public overload taking a request.
            return ((QlmAspService.QlmServiceSoap)(this)).ValidateExtensionLicenseAsync(inValue);
        }
        
        /// <summary>
        /// Advanced hides this member from default IntelliSense lists, steering callers to the
        /// overload with plain arguments below while keeping the request form open through the
        /// interface.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.ActivatePortalLicenseKeyResponse> QlmAspService.QlmServiceSoap.ActivatePortalLicenseKeyAsync(QlmAspService.ActivatePortalLicenseKeyRequest request) {
            // The channel is the proxy ClientBase creates on first use, so the first call on this
            // client also sets up the underlying channel.
            return base.Channel.ActivatePortalLicenseKeyAsync(request);
        }
        
        /// <summary>
        /// The header travels in the same request object as the key, so a caller that needs
        /// credentials must supply them here on every call.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.ActivatePortalLicenseKeyResponse> ActivatePortalLicenseKeyAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            QlmAspService.ActivatePortalLicenseKeyRequest inValue = new QlmAspService.ActivatePortalLicenseKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKey = ePortalLicenseKey;
            return ((QlmAspService.QlmServiceSoap)(this)).ActivatePortalLicenseKeyAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.ReleasePortalLicenseKeyResponse> QlmAspService.QlmServiceSoap.ReleasePortalLicenseKeyAsync(QlmAspService.ReleasePortalLicenseKeyRequest request) {
            return base.Channel.ReleasePortalLicenseKeyAsync(request);
        }
        
        /// <summary>
        /// Mirrors ActivatePortalLicenseKeyAsync field for field; only the request and response
        /// types differ.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.ReleasePortalLicenseKeyResponse> ReleasePortalLicenseKeyAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            QlmAspService.ReleasePortalLicenseKeyRequest inValue = new QlmAspService.ReleasePortalLicenseKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKey = ePortalLicenseKey;
            return ((QlmAspService.QlmServiceSoap)(this)).ReleasePortalLicenseKeyAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.ActivatePortalCALsResponse> QlmAspService.QlmServiceSoap.ActivatePortalCALsAsync(QlmAspService.ActivatePortalCALsRequest request) {
            return base.Channel.ActivatePortalCALsAsync(request);
        }
        
        /// <summary>
        /// Unlike the single-key calls, the string here goes into ePortalLicenseKeys; it is
        /// forwarded as one value, and any splitting of it is left to the service.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.ActivatePortalCALsResponse> ActivatePortalCALsAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePortalLicenseKeys) {
            QlmAspService.ActivatePortalCALsRequest inValue = new QlmAspService.ActivatePortalCALsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKeys = ePortalLicenseKeys;
            return ((QlmAspService.QlmServiceSoap)(this)).ActivatePortalCALsAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.ReleasePortalCALResponse> QlmAspService.QlmServiceSoap.ReleasePortalCALAsync(QlmAspService.ReleasePortalCALRequest request) {
            return base.Channel.ReleasePortalCALAsync(request);
        }
        
        /// <summary>
        /// Takes a single key and fills ePortalLicenseKey, so releasing is done one key per call
        /// even though activation above accepts the plural field.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.ReleasePortalCALResponse> ReleasePortalCALAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            QlmAspService.ReleasePortalCALRequest inValue = new QlmAspService.ReleasePortalCALRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKey = ePortalLicenseKey;
            return ((QlmAspService.QlmServiceSoap)(this)).ReleasePortalCALAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.UpdateLoggingLevelResponse> QlmAspService.QlmServiceSoap.UpdateLoggingLevelAsync(QlmAspService.UpdateLoggingLevelRequest request) {
            return base.Channel.UpdateLoggingLevelAsync(request);
        }
        
        /// <summary>
        /// The level is sent as a raw int; no range is enforced on this side, so an out-of-range
        /// value reaches the service unchanged.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.UpdateLoggingLevelResponse> UpdateLoggingLevelAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, int loggingLevel) {
            QlmAspService.UpdateLoggingLevelRequest inValue = new QlmAspService.UpdateLoggingLevelRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.loggingLevel = loggingLevel;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateLoggingLevelAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.DeleteEventsResponse> QlmAspService.QlmServiceSoap.DeleteEventsAsync(QlmAspService.DeleteEventsRequest request) {
            return base.Channel.DeleteEventsAsync(request);
        }
        
        /// <summary>
        /// The filter string is passed through untouched; which events it selects is decided
        /// entirely by the service.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.DeleteEventsResponse> DeleteEventsAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eFilter) {
            QlmAspService.DeleteEventsRequest inValue = new QlmAspService.DeleteEventsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteEventsAsync(inValue);
        }
        
        /// <summary>
        /// Here the request object must be built by the caller and the call made through the
        /// QlmServiceSoap interface type, as with the other explicit members in this file.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.DeleteAuditTrailResponse> QlmAspService.QlmServiceSoap.DeleteAuditTrailAsync(QlmAspService.DeleteAuditTrailRequest request) {
            return base.Channel.DeleteAuditTrailAsync(request);
        }
    }
}
