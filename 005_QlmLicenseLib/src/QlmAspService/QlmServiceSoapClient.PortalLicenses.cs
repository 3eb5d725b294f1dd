/*
 * Wraps calls to the licensing SOAP service for extension licenses, portal license keys, portal
 * CALs, the logging level and event deletion. Each public overload copies its arguments into a new
 * request message and hands it to the channel that ClientBase supplies through base.Channel. The
 * interface members, hidden from IntelliSense, pass an already-built request straight to that
 * channel. No state is kept between calls, so the methods can be called in any order.
 */
namespace QlmAspService
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading.Tasks;
    using System.Xml.Serialization;

    public partial class QlmServiceSoapClient {

        /// <remarks/>
        public System.Threading.Tasks.Task<ActivateExtensionLicenseResponse> ActivateExtensionLicenseAsync(QlmSoapHeader QlmSoapHeader, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey) {
            // The request is the message contract that goes over the wire, and each argument lands
            // in the field of the same name.
            ActivateExtensionLicenseRequest inValue = new ActivateExtensionLicenseRequest();
            // The caller's header rides inside the request, so every call sends whatever header is
            // passed in, with no shared default.
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eLicenseKey = eLicenseKey;
            inValue.extensionName = extensionName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.publicKey = publicKey;
            // The channel's task is returned without awaiting, so its completion and any fault
            // belong to the channel call itself.
            return base.Channel.ActivateExtensionLicenseAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ValidateExtensionLicenseResponse> QlmServiceSoap.ValidateExtensionLicenseAsync(ValidateExtensionLicenseRequest request) {
            // This interface member forwards the request unchanged, with no extra checks.
            return base.Channel.ValidateExtensionLicenseAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<ValidateExtensionLicenseResponse> ValidateExtensionLicenseAsync(QlmSoapHeader QlmSoapHeader, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey) {
            // The parameter list matches ActivateExtensionLicenseAsync field for field. The two
            // methods differ only in the request type and the channel operation they call.
            ValidateExtensionLicenseRequest inValue = new ValidateExtensionLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eLicenseKey = eLicenseKey;
            inValue.extensionName = extensionName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.publicKey = publicKey;
            // As with activation, nothing here inspects the response. That is left to whoever
            // awaits the task.
            return base.Channel.ValidateExtensionLicenseAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivatePortalLicenseKeyResponse> QlmServiceSoap.ActivatePortalLicenseKeyAsync(ActivatePortalLicenseKeyRequest request) {
            // This forwards a prebuilt activation request to the channel unchanged.
            return base.Channel.ActivatePortalLicenseKeyAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<ActivatePortalLicenseKeyResponse> ActivatePortalLicenseKeyAsync(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            // A portal activation carries only the header and one key string.
            ActivatePortalLicenseKeyRequest inValue = new ActivatePortalLicenseKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKey = ePortalLicenseKey;
            // The request is returned to the channel as built, without checking whether the key is
            // empty.
            return base.Channel.ActivatePortalLicenseKeyAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReleasePortalLicenseKeyResponse> QlmServiceSoap.ReleasePortalLicenseKeyAsync(ReleasePortalLicenseKeyRequest request) {
            // This forwards a prebuilt release request to the channel unchanged.
            return base.Channel.ReleasePortalLicenseKeyAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<ReleasePortalLicenseKeyResponse> ReleasePortalLicenseKeyAsync(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            // Release builds the same two-field request as activation, so the two can be paired
            // with the same key.
            ReleasePortalLicenseKeyRequest inValue = new ReleasePortalLicenseKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKey = ePortalLicenseKey;
            return base.Channel.ReleasePortalLicenseKeyAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivatePortalCALsResponse> QlmServiceSoap.ActivatePortalCALsAsync(ActivatePortalCALsRequest request) {
            // This forwards a prebuilt CAL activation request to the channel unchanged.
            return base.Channel.ActivatePortalCALsAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<ActivatePortalCALsResponse> ActivatePortalCALsAsync(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKeys) {
            // Despite the plural name, ePortalLicenseKeys is one string passed through as-is. Any
            // list format inside it is settled between the caller and the service, not here.
            ActivatePortalCALsRequest inValue = new ActivatePortalCALsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKeys = ePortalLicenseKeys;
            return base.Channel.ActivatePortalCALsAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReleasePortalCALResponse> QlmServiceSoap.ReleasePortalCALAsync(ReleasePortalCALRequest request) {
            // This forwards a prebuilt CAL release request to the channel unchanged.
            return base.Channel.ReleasePortalCALAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<ReleasePortalCALResponse> ReleasePortalCALAsync(QlmSoapHeader QlmSoapHeader, string ePortalLicenseKey) {
            // CAL release takes a single key named ePortalLicenseKey, unlike the plural field used
            // for activation.
            ReleasePortalCALRequest inValue = new ReleasePortalCALRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePortalLicenseKey = ePortalLicenseKey;
            return base.Channel.ReleasePortalCALAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLoggingLevelResponse> QlmServiceSoap.UpdateLoggingLevelAsync(UpdateLoggingLevelRequest request) {
            // This forwards a prebuilt logging request to the channel unchanged.
            return base.Channel.UpdateLoggingLevelAsync(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<UpdateLoggingLevelResponse> UpdateLoggingLevelAsync(QlmSoapHeader QlmSoapHeader, int loggingLevel) {
            // The level is sent as a plain int, with no range enforced on this side.
            UpdateLoggingLevelRequest inValue = new UpdateLoggingLevelRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.loggingLevel = loggingLevel;
            return base.Channel.UpdateLoggingLevelAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteEventsResponse> QlmServiceSoap.DeleteEventsAsync(DeleteEventsRequest request) {
            // Like the other interface members, this hands the delete request to the channel and
            // returns its task directly.
            return base.Channel.DeleteEventsAsync(request);
        }
    }
}
