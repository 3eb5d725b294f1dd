/*
 * Wraps license-related operations of a SOAP licensing service as task-returning calls on a WCF
 * client. For most operations a public overload takes loose arguments, copies them into a request
 * object, and passes it to the interface method that takes that request. That interface method
 * forwards it to base.Channel, the proxy that ClientBase supplies. The remaining operations are
 * public and accept a ready request, so the caller builds it. Every call returns the channel's
 * task without awaiting it, so faults appear when the task is awaited.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// Every argument, the header included, is copied into the request unchecked, so null or
        /// empty strings reach the service as given. The cast to QlmServiceSoap selects the
        /// interface member that takes the request, because this overload shares its name.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseExResponse> DeleteMultipleActivationsKeyLicenseExAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable) {
            DeleteMultipleActivationsKeyLicenseExRequest inValue = new DeleteMultipleActivationsKeyLicenseExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.computerKey = computerKey;
            inValue.historyTable = historyTable;
            return ((QlmServiceSoap)(this)).DeleteMultipleActivationsKeyLicenseExAsync(inValue);
        }
        
        /// <summary>
        /// The implementation is explicit, so it can be reached only through a QlmServiceSoap
        /// reference. Advanced browsability keeps it out of default IntelliSense listings next to
        /// the public overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ResolveIllegalComputerResponse> QlmServiceSoap.ResolveIllegalComputerAsync(ResolveIllegalComputerRequest request) {
            return base.Channel.ResolveIllegalComputerAsync(request);
        }
        
        /// <summary>
        /// Builds the request from both keys and the header, then sends it through the explicit
        /// interface member above.
        /// </summary>
        public System.Threading.Tasks.Task<ResolveIllegalComputerResponse> ResolveIllegalComputerAsync(QlmSoapHeader QlmSoapHeader, string activationKey, string computerKey) {
            ResolveIllegalComputerRequest inValue = new ResolveIllegalComputerRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            return ((QlmServiceSoap)(this)).ResolveIllegalComputerAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteIllegalComputerResponse> QlmServiceSoap.DeleteIllegalComputerAsync(DeleteIllegalComputerRequest request) {
            return base.Channel.DeleteIllegalComputerAsync(request);
        }
        
        /// <summary>
        /// Without the cast this call would not resolve, because the request-taking member exists
        /// only as an explicit interface implementation.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteIllegalComputerResponse> DeleteIllegalComputerAsync(QlmSoapHeader QlmSoapHeader, string eId) {
            DeleteIllegalComputerRequest inValue = new DeleteIllegalComputerRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eId = eId;
            return ((QlmServiceSoap)(this)).DeleteIllegalComputerAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<EnableGenericResponse> QlmServiceSoap.EnableGenericAsync(EnableGenericRequest request) {
            return base.Channel.EnableGenericAsync(request);
        }
        
        /// <summary>
        /// The enable flag goes into the request as passed, so the same call is used for both true
        /// and false.
        /// </summary>
        public System.Threading.Tasks.Task<EnableGenericResponse> EnableGenericAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, bool enable) {
            EnableGenericRequest inValue = new EnableGenericRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.enable = enable;
            return ((QlmServiceSoap)(this)).EnableGenericAsync(inValue);
        }
        
        /// <summary>
        /// No argument-taking overload exists for these operations, so the caller must fill the
        /// request, including any header, before calling.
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
        System.Threading.Tasks.Task<GetAnalyticsInfoResponse> QlmServiceSoap.GetAnalyticsInfoAsync(GetAnalyticsInfoRequest request) {
            return base.Channel.GetAnalyticsInfoAsync(request);
        }
        
        /// <summary>
        /// Only the activation key and computer ID are sent, along with the header.
        /// </summary>
        public System.Threading.Tasks.Task<GetAnalyticsInfoResponse> GetAnalyticsInfoAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            GetAnalyticsInfoRequest inValue = new GetAnalyticsInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            return ((QlmServiceSoap)(this)).GetAnalyticsInfoAsync(inValue);
        }
        
        /// <summary>
        /// Like the other public pass-throughs, this returns the channel's task as is.
        /// </summary>
        public System.Threading.Tasks.Task<GetCustomersInfoResponse> GetCustomersInfoAsync(GetCustomersInfoRequest request) {
            return base.Channel.GetCustomersInfoAsync(request);
        }
    }
}
