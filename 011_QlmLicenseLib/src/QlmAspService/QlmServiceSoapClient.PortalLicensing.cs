/*
 * Exposes asynchronous SOAP operations on the QlmServiceSoap contract for extension licenses,
 * portal license keys, portal CALs and the service logging level. Each operation has a public
 * overload that copies its loose arguments into a new request object. The request object then goes
 * to the matching method on base.Channel, the channel that ClientBase<QlmServiceSoap> supplies.
 * Most operations here also have an explicit interface implementation, which passes a ready-made
 * request object to the same channel method. No state is kept between calls, so the methods can be
 * called in any order.
 */
namespace QlmAspService {
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;
    using System.ServiceModel;
    using System.Threading.Tasks;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        /// <summary>
        /// Copies all seven arguments, including the SOAP header, into the request without checking
        /// them, so null strings or zero versions reach the service unchanged. The task comes back
        /// unawaited, so send errors and service faults show up only when the caller awaits it.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ActivateExtensionLicenseResponse> ActivateExtensionLicenseAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey) {
            QlmAspService.ActivateExtensionLicenseRequest inValue = new QlmAspService.ActivateExtensionLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eLicenseKey = eLicenseKey;
            inValue.extensionName = extensionName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.publicKey = publicKey;
            return base.Channel.ActivateExtensionLicenseAsync(inValue);
        }
        
        /// <summary>
        /// The attribute hides this member from IntelliSense under default settings. The interface
        /// form is reachable only through a QlmServiceSoap reference and forwards the caller's
        /// request object as it is.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ValidateExtensionLicenseResponse> QlmAspService.QlmServiceSoap.ValidateExtensionLicenseAsync(QlmAspService.ValidateExtensionLicenseRequest request) {
            return base.Channel.ValidateExtensionLicenseAsync(request);
        }
        
        /// <summary>
        /// Takes the same arguments as ActivateExtensionLicenseAsync and fills them into a
        /// ValidateExtensionLicenseRequest instead. A caller can therefore reuse the values it used
        /// to activate an extension when it later validates it.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ValidateExtensionLicenseResponse> ValidateExtensionLicenseAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey) {
            QlmAspService.ValidateExtensionLicenseRequest inValue = new QlmAspService.ValidateExtensionLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eLicenseKey = eLicenseKey;
            inValue.extensionName = extensionName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.publicKey = publicKey;
            return base.Channel.ValidateExtensionLicenseAsync(inValue);
        }
        
        /// <summary>
        /// Forwards the caller's request unchanged, so that object must already carry QlmSoapHeader
        /// and ePortalLicenseKey.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivatePortalLicenseKeyResponse> QlmAspService.QlmServiceSoap.ActivatePortalLicenseKeyAsync(QlmAspService.ActivatePortalLicenseKeyRequest request) {
            return base.Channel.ActivatePortalLicenseKeyAsync(request);
        }
        
        /// <summary>
        /// Only the header and a single key are set. Any other members of the request keep their
        /// defaults.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ActivatePortalLicenseKeyResponse> ActivatePortalLicenseKeyAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            QlmAspService.ActivatePortalLicenseKeyRequest inValue = new QlmAspService.ActivatePortalLicenseKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKey = ePortalLicenseKey;
            return base.Channel.ActivatePortalLicenseKeyAsync(inValue);
        }
        
        /// <summary>
        /// This is the interface counterpart of the public overload below. It sends the request
        /// object without copying or checking it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ReleasePortalLicenseKeyResponse> QlmAspService.QlmServiceSoap.ReleasePortalLicenseKeyAsync(QlmAspService.ReleasePortalLicenseKeyRequest request) {
            return base.Channel.ReleasePortalLicenseKeyAsync(request);
        }
        
        /// <summary>
        /// Sends the key to ReleasePortalLicenseKeyAsync on the channel. This is a separate
        /// operation from ActivatePortalLicenseKeyAsync, and nothing in this class links the two
        /// calls or checks their order.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ReleasePortalLicenseKeyResponse> ReleasePortalLicenseKeyAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            QlmAspService.ReleasePortalLicenseKeyRequest inValue = new QlmAspService.ReleasePortalLicenseKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKey = ePortalLicenseKey;
            return base.Channel.ReleasePortalLicenseKeyAsync(inValue);
        }
        
        /// <summary>
        /// Passes a prepared ActivatePortalCALsRequest straight to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivatePortalCALsResponse> QlmAspService.QlmServiceSoap.ActivatePortalCALsAsync(QlmAspService.ActivatePortalCALsRequest request) {
            return base.Channel.ActivatePortalCALsAsync(request);
        }
        
        /// <summary>
        /// The argument is a single string stored in ePortalLicenseKeys. It is sent as is, without
        /// being split or checked.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ActivatePortalCALsResponse> ActivatePortalCALsAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePortalLicenseKeys) {
            QlmAspService.ActivatePortalCALsRequest inValue = new QlmAspService.ActivatePortalCALsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKeys = ePortalLicenseKeys;
            return base.Channel.ActivatePortalCALsAsync(inValue);
        }
        
        /// <summary>
        /// Forwards a prepared ReleasePortalCALRequest to the channel as it is.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ReleasePortalCALResponse> QlmAspService.QlmServiceSoap.ReleasePortalCALAsync(QlmAspService.ReleasePortalCALRequest request) {
            return base.Channel.ReleasePortalCALAsync(request);
        }
        
        /// <summary>
        /// Unlike ActivatePortalCALsAsync, this overload takes a single ePortalLicenseKey and
        /// copies it into the request.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ReleasePortalCALResponse> ReleasePortalCALAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            QlmAspService.ReleasePortalCALRequest inValue = new QlmAspService.ReleasePortalCALRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKey = ePortalLicenseKey;
            return base.Channel.ReleasePortalCALAsync(inValue);
        }
        
        /// <summary>
        /// Passes a ready UpdateLoggingLevelRequest to the channel, skipping the overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateLoggingLevelResponse> QlmAspService.QlmServiceSoap.UpdateLoggingLevelAsync(QlmAspService.UpdateLoggingLevelRequest request) {
            return base.Channel.UpdateLoggingLevelAsync(request);
        }
        
        /// <summary>
        /// The int loggingLevel is sent without any range check, so negative or large values go to
        /// the service as they are.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateLoggingLevelResponse> UpdateLoggingLevelAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, int loggingLevel) {
            QlmAspService.UpdateLoggingLevelRequest inValue = new QlmAspService.UpdateLoggingLevelRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.loggingLevel = loggingLevel;
            return base.Channel.UpdateLoggingLevelAsync(inValue);
        }
    }
}
