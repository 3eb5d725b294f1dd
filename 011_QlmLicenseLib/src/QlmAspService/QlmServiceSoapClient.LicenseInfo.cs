/*
 * Wraps calls to a SOAP licensing service in task-returning methods on a WCF client class. Most
 * operations come as a pair: a public method takes loose arguments, copies each into a new request
 * object, and calls the request-taking version through the QlmServiceSoap interface. That version,
 * hidden behind an explicit interface implementation, hands the request unchanged to the channel
 * that ClientBase supplies. Operations whose request-taking method is public skip the first step,
 * so callers build the request themselves. The class keeps no state of its own beyond what
 * ClientBase holds, so the only order required is that the client is usable before a call.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        /// <summary>
        /// Each argument is copied into the field of the same name on a fresh request, with the
        /// SOAP header going in alongside the operation's parameters rather than being set on the
        /// channel separately.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseExResponse> DeleteMultipleActivationsKeyLicenseExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable) {
            QlmAspService.DeleteMultipleActivationsKeyLicenseExRequest inValue = new QlmAspService.DeleteMultipleActivationsKeyLicenseExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.computerKey = computerKey;
            inValue.historyTable = historyTable;
            // The cast makes the call bind to the QlmServiceSoap contract method that takes the
            // request object, not to this argument-list method of the same name on the class.
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteMultipleActivationsKeyLicenseExAsync(inValue);
        }
        
        /// <summary>
        /// An explicit interface implementation, reachable only through a QlmServiceSoap reference;
        /// the attribute keeps it out of default editor listings so callers see the argument-list
        /// version.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ResolveIllegalComputerResponse> QlmAspService.QlmServiceSoap.ResolveIllegalComputerAsync(QlmAspService.ResolveIllegalComputerRequest request) {
            // The returned task is the channel's own task, so it finishes when the service replies
            // or faults; no error handling or result change happens here.
            return base.Channel.ResolveIllegalComputerAsync(request);
        }
        
        /// <summary>
        /// Builds the request from the header, activation key and computer key, then dispatches
        /// through the interface as the other wrappers do.
        /// </summary>
        public System.Threading.Tasks.Task<ResolveIllegalComputerResponse> ResolveIllegalComputerAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string activationKey, string computerKey) {
            QlmAspService.ResolveIllegalComputerRequest inValue = new QlmAspService.ResolveIllegalComputerRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            return ((QlmAspService.QlmServiceSoap)(this)).ResolveIllegalComputerAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteIllegalComputerResponse> QlmAspService.QlmServiceSoap.DeleteIllegalComputerAsync(QlmAspService.DeleteIllegalComputerRequest request) {
            return base.Channel.DeleteIllegalComputerAsync(request);
        }
        
        /// <summary>
        /// Only the header and the eId value go into the request; nothing else is set.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteIllegalComputerResponse> DeleteIllegalComputerAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eId) {
            QlmAspService.DeleteIllegalComputerRequest inValue = new QlmAspService.DeleteIllegalComputerRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eId = eId;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteIllegalComputerAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.EnableGenericResponse> QlmAspService.QlmServiceSoap.EnableGenericAsync(QlmAspService.EnableGenericRequest request) {
            return base.Channel.EnableGenericAsync(request);
        }
        
        /// <summary>
        /// The enable flag is sent as given alongside the field name and value.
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
        /// These four public methods have no argument-list companion here; the caller fills in the
        /// request and it goes straight to the channel.
        /// </summary>
        public System.Threading.Tasks.Task<GetLicenseKeyInformationResponse> GetLicenseKeyInformationAsync(QlmAspService.GetLicenseKeyInformationRequest request) {
            return base.Channel.GetLicenseKeyInformationAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetLicenseKeyInformationExResponse> GetLicenseKeyInformationExAsync(QlmAspService.GetLicenseKeyInformationExRequest request) {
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
        /// Sends the header, eActivationKey and computerID through the interface-typed call, same
        /// as the other wrappers.
        /// </summary>
        public System.Threading.Tasks.Task<GetAnalyticsInfoResponse> GetAnalyticsInfoAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            QlmAspService.GetAnalyticsInfoRequest inValue = new QlmAspService.GetAnalyticsInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            return ((QlmAspService.QlmServiceSoap)(this)).GetAnalyticsInfoAsync(inValue);
        }

        /// <summary>
        /// Like the other request-taking public methods, this passes the caller's request to the
        /// channel without touching it.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetCustomersInfoResponse> GetCustomersInfoAsync(QlmAspService.GetCustomersInfoRequest request) {
            return base.Channel.GetCustomersInfoAsync(request);
        }
    }
}
