/*
 * Exposes asynchronous calls on a SOAP license service through a WCF ClientBase channel, covering
 * activation deletion, illegal-computer resolution and deletion, a generic enable switch, license
 * and analytics lookups and a customer query. Two shapes appear. Request-taking members pass a
 * message object unchanged to base.Channel and return its task. Flattened overloads take a
 * QlmSoapHeader plus plain values, copy them into a new request object, and re-enter through the
 * QlmServiceSoap interface. Every call here uses the single channel exposed by ClientBase, and
 * none of these methods stores anything of its own.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {

        /// <summary>
        /// Copies each argument into the matching request field and forwards the request. Nothing
        /// is checked, so null or empty strings reach the service exactly as the caller gave them.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseExResponse> DeleteMultipleActivationsKeyLicenseExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable) {
            QlmAspService.DeleteMultipleActivationsKeyLicenseExRequest inValue = new QlmAspService.DeleteMultipleActivationsKeyLicenseExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.computerKey = computerKey;
            inValue.historyTable = historyTable;
            // The cast is needed because the request-taking member belongs to the QlmServiceSoap
            // contract. An explicit interface implementation can only be called through that
            // interface, not directly on this.
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteMultipleActivationsKeyLicenseExAsync(inValue);
        }

        /// <summary>
        /// EditorBrowsable Advanced keeps this message-level member out of ordinary completion
        /// lists. It returns the channel's task unchanged, with no wrapping or retry.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ResolveIllegalComputerResponse> QlmAspService.QlmServiceSoap.ResolveIllegalComputerAsync(QlmAspService.ResolveIllegalComputerRequest request) {
            return base.Channel.ResolveIllegalComputerAsync(request);
        }

        /// <summary>
        /// Packs the activation key and computer key into one request, so the service receives the
        /// pair together, with the caller's header attached.
        /// </summary>
        public System.Threading.Tasks.Task<ResolveIllegalComputerResponse> ResolveIllegalComputerAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string activationKey, string computerKey) {
            QlmAspService.ResolveIllegalComputerRequest inValue = new QlmAspService.ResolveIllegalComputerRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            return ((QlmAspService.QlmServiceSoap)(this)).ResolveIllegalComputerAsync(inValue);
        }

        /// <summary>
        /// Message-level counterpart of the eId overload below; it forwards the request to the
        /// channel untouched.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteIllegalComputerResponse> QlmAspService.QlmServiceSoap.DeleteIllegalComputerAsync(QlmAspService.DeleteIllegalComputerRequest request) {
            return base.Channel.DeleteIllegalComputerAsync(request);
        }

        public System.Threading.Tasks.Task<DeleteIllegalComputerResponse> DeleteIllegalComputerAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eId) {
            QlmAspService.DeleteIllegalComputerRequest inValue = new QlmAspService.DeleteIllegalComputerRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            // The parameter named eId fills the IllegalComputerId field, so the caller supplies
            // the identifier of the illegal-computer record here.
            inValue.IllegalComputerId = eId;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteIllegalComputerAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.EnableGenericResponse> QlmAspService.QlmServiceSoap.EnableGenericAsync(QlmAspService.EnableGenericRequest request) {
            return base.Channel.EnableGenericAsync(request);
        }

        /// <summary>
        /// The enable flag is a plain bool and is always sent. Passing false is an explicit value
        /// in the request, not an omitted one.
        /// </summary>
        public System.Threading.Tasks.Task<EnableGenericResponse> EnableGenericAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, bool enable) {
            QlmAspService.EnableGenericRequest inValue = new QlmAspService.EnableGenericRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.enable = enable;
            return ((QlmAspService.QlmServiceSoap)(this)).EnableGenericAsync(inValue);
        }

        /// <summary>
        /// Unlike the flattened overloads, these lookups take a fully built request. The caller
        /// must set the header and every field before the call, because nothing is filled in on the
        /// way to the channel.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetLicenseKeyInformationResponse> GetLicenseKeyInformationAsync(QlmAspService.GetLicenseKeyInformationRequest request) {
            return base.Channel.GetLicenseKeyInformationAsync(request);
        }

        public System.Threading.Tasks.Task<GetLicenseKeyInformationExResponse> GetLicenseKeyInformationExAsync(GetLicenseKeyInformationExRequest request) {
            return base.Channel.GetLicenseKeyInformationExAsync(request);
        }

        public System.Threading.Tasks.Task<GetLicenseInfoResponse> GetLicenseInfoAsync(QlmAspService.GetLicenseInfoRequest request) {
            return base.Channel.GetLicenseInfoAsync(request);
        }

        public System.Threading.Tasks.Task<GetActivationLogLicenseInfoResponse> GetActivationLogLicenseInfoAsync(QlmAspService.GetActivationLogLicenseInfoRequest request) {
            return base.Channel.GetActivationLogLicenseInfoAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetAnalyticsInfoResponse> QlmAspService.QlmServiceSoap.GetAnalyticsInfoAsync(QlmAspService.GetAnalyticsInfoRequest request) {
            return base.Channel.GetAnalyticsInfoAsync(request);
        }

        /// <summary>
        /// Builds the analytics request from the header, activation key and computer ID, then
        /// reaches the explicit member above through the interface cast.
        /// </summary>
        public System.Threading.Tasks.Task<GetAnalyticsInfoResponse> GetAnalyticsInfoAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            QlmAspService.GetAnalyticsInfoRequest inValue = new QlmAspService.GetAnalyticsInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            return ((QlmAspService.QlmServiceSoap)(this)).GetAnalyticsInfoAsync(inValue);
        }

        /// <summary>
        /// Forwards a prebuilt customers request straight to the channel. No header is added here,
        /// so it must already be set on the request.
        /// </summary>
        public System.Threading.Tasks.Task<GetCustomersInfoResponse> GetCustomersInfoAsync(QlmAspService.GetCustomersInfoRequest request) {
            return base.Channel.GetCustomersInfoAsync(request);
        }
    }
}
