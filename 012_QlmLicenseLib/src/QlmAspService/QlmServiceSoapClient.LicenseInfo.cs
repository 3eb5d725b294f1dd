/*
 * Client-side wrappers for SOAP license-service calls, covering activations, illegal computers,
 * generic enabling, license and analytics lookups. Most operations come in two layers. A public
 * overload copies its loose arguments into a request message and calls the interface member, which
 * hands that request to `base.Channel` unchanged. The remaining public methods skip the packing
 * step and pass a caller-built request straight to the channel. No state is kept here beyond the
 * channel that `ClientBase` manages.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        /// <summary>
        /// Copies every argument, including the header, into a new request object field by field,
        /// so the caller never builds the message itself.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseExResponse> DeleteMultipleActivationsKeyLicenseExAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable) {
            DeleteMultipleActivationsKeyLicenseExRequest inValue = new DeleteMultipleActivationsKeyLicenseExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.computerKey = computerKey;
            inValue.historyTable = historyTable;
            // Casting to the interface routes the call to the member that takes the whole request,
            // which sends it over the channel.
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteMultipleActivationsKeyLicenseExAsync(inValue);
        }

        /// <summary>
        /// The request-taking form is marked Advanced so editors can hide it, leaving the parameter
        /// overload as the visible entry point.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ResolveIllegalComputerResponse> QlmAspService.QlmServiceSoap.ResolveIllegalComputerAsync(ResolveIllegalComputerRequest request) {
            // Faults and communication errors from the service come back through the returned task
            // rather than being caught here.
            return base.Channel.ResolveIllegalComputerAsync(request);
        }

        /// <summary>
        /// Fills only the header, activation key and computer key, then passes the request on
        /// through the interface member.
        /// </summary>
        public System.Threading.Tasks.Task<ResolveIllegalComputerResponse> ResolveIllegalComputerAsync(QlmSoapHeader QlmSoapHeader, string activationKey, string computerKey) {
            ResolveIllegalComputerRequest inValue = new ResolveIllegalComputerRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            // The call goes through the interface cast because the request-taking member is
            // implemented explicitly and cannot be called on the class type directly.
            return ((QlmAspService.QlmServiceSoap)(this)).ResolveIllegalComputerAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteIllegalComputerResponse> QlmAspService.QlmServiceSoap.DeleteIllegalComputerAsync(DeleteIllegalComputerRequest request) {
            return base.Channel.DeleteIllegalComputerAsync(request);
        }

        /// <summary>
        /// Only the header and `eId` travel in this request; `eId` is passed unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteIllegalComputerResponse> DeleteIllegalComputerAsync(QlmSoapHeader QlmSoapHeader, string eId) {
            DeleteIllegalComputerRequest inValue = new DeleteIllegalComputerRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eId = eId;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteIllegalComputerAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<EnableGenericResponse> QlmAspService.QlmServiceSoap.EnableGenericAsync(EnableGenericRequest request) {
            return base.Channel.EnableGenericAsync(request);
        }

        /// <summary>
        /// The boolean `enable` goes into the request next to the field name and value it applies
        /// to, so one call covers both enabling and disabling.
        /// </summary>
        public System.Threading.Tasks.Task<EnableGenericResponse> EnableGenericAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, bool enable) {
            EnableGenericRequest inValue = new EnableGenericRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.enable = enable;
            return ((QlmAspService.QlmServiceSoap)(this)).EnableGenericAsync(inValue);
        }

        /// <summary>
        /// For this call and the next four lookups, the caller must build the full request,
        /// including any header, because no argument-packing overload is offered here.
        /// </summary>
        public System.Threading.Tasks.Task<GetLicenseKeyInformationResponse> GetLicenseKeyInformationAsync(GetLicenseKeyInformationRequest request) {
            return base.Channel.GetLicenseKeyInformationAsync(request);
        }

        public System.Threading.Tasks.Task<GetLicenseKeyInformationExResponse> GetLicenseKeyInformationExAsync(GetLicenseKeyInformationExRequest request) {
            return base.Channel.GetLicenseKeyInformationExAsync(request);
        }

        public System.Threading.Tasks.Task<GetLicenseInfoResponse> GetLicenseInfoAsync(GetLicenseInfoRequest request) {
            return base.Channel.GetLicenseInfoAsync(request);
        }

        public System.Threading.Tasks.Task<GetActivationLogLicenseInfoResponse> GetActivationLogLicenseInfoAsync(GetActivationLogLicenseInfoRequest request) {
            return base.Channel.GetActivationLogLicenseInfoAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAnalyticsInfoResponse> QlmAspService.QlmServiceSoap.GetAnalyticsInfoAsync(GetAnalyticsInfoRequest request) {
            return base.Channel.GetAnalyticsInfoAsync(request);
        }

        /// <summary>
        /// The parameter `computerID` is copied into a request field with the same casing; other
        /// calls in this class spell it `computerId`.
        /// </summary>
        public System.Threading.Tasks.Task<GetAnalyticsInfoResponse> GetAnalyticsInfoAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            GetAnalyticsInfoRequest inValue = new GetAnalyticsInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            return ((QlmAspService.QlmServiceSoap)(this)).GetAnalyticsInfoAsync(inValue);
        }

        /// <summary>
        /// Customer lookups, like the license lookups above, send the caller's request to the
        /// channel with no changes.
        /// </summary>
        public System.Threading.Tasks.Task<GetCustomersInfoResponse> GetCustomersInfoAsync(GetCustomersInfoRequest request) {
            return base.Channel.GetCustomersInfoAsync(request);
        }
    }
}
