/*
 * Exposes remote license, customer, user-data, product-property, order and email-template
 * operations as task-returning calls on a WCF client that derives from ClientBase and implements
 * the QlmServiceSoap contract. Most operations come in pairs. A public overload takes loose
 * arguments, a QlmSoapHeader plus strings, flags or bytes, and packs them into a request message
 * object. It then calls the explicit interface implementation, which hands that message to the
 * channel held by ClientBase. Several read operations exist only as public methods that take a
 * ready-built request and forward it to the channel, and no method here awaits, validates or
 * reshapes data.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : global::System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {

        /// <summary>
        /// Builds a DeleteMultipleActivationsKeyLicenseRequest from the arguments and sends it. All
        /// five values, nulls included, are copied without checks, so the header and the
        /// fieldName/eFieldValue pair reach the service exactly as the caller passed them.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseResponse> DeleteMultipleActivationsKeyLicenseAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, bool historyTable) {
            DeleteMultipleActivationsKeyLicenseRequest inValue = new DeleteMultipleActivationsKeyLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.historyTable = historyTable;
            // Casting to QlmServiceSoap reaches the contract method that takes the request object.
            // A plain call by this name on the class resolves only to the public overloads with
            // loose arguments.
            return ((QlmServiceSoap)(this)).DeleteMultipleActivationsKeyLicenseAsync(inValue);
        }

        /// <summary>
        /// An explicit implementation can be called only through a QlmServiceSoap reference. The
        /// Advanced editor-browsable setting hides it from default completion lists, which steers
        /// callers to the argument overload below. The request is passed to ClientBase's Channel
        /// unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<DeleteSingleActivationKeyLicenseResponse> QlmServiceSoap.DeleteSingleActivationKeyLicenseAsync(DeleteSingleActivationKeyLicenseRequest request) {
            return base.Channel.DeleteSingleActivationKeyLicenseAsync(request);
        }

        /// <summary>
        /// Takes the same five parameters and packs them the same way as the multiple-activations
        /// delete above. Only the request type differs, and with it the service operation that
        /// receives the call.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteSingleActivationKeyLicenseResponse> DeleteSingleActivationKeyLicenseAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, bool historyTable) {
            DeleteSingleActivationKeyLicenseRequest inValue = new DeleteSingleActivationKeyLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.historyTable = historyTable;
            return ((QlmServiceSoap)(this)).DeleteSingleActivationKeyLicenseAsync(inValue);
        }

        /// <summary>
        /// Forwards the Ex request to the channel. Among the delete operations here, only the
        /// argument overload of this one also carries a computer key.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseExResponse> QlmServiceSoap.DeleteMultipleActivationsKeyLicenseExAsync(DeleteMultipleActivationsKeyLicenseExRequest request) {
            return base.Channel.DeleteMultipleActivationsKeyLicenseExAsync(request);
        }

        /// <summary>
        /// Adds computerKey to the multiple-activations delete. Adding a parameter here also needs
        /// a matching property on DeleteMultipleActivationsKeyLicenseExRequest and an assignment
        /// below; otherwise the value never leaves the client.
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
        /// Forwards the resolve request to the channel as is.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<ResolveIllegalComputerResponse> QlmServiceSoap.ResolveIllegalComputerAsync(ResolveIllegalComputerRequest request) {
            return base.Channel.ResolveIllegalComputerAsync(request);
        }

        /// <summary>
        /// Sends only an activation key and a computer key besides the header. Unlike the delete
        /// operations, it has no field-name lookup and no history flag.
        /// </summary>
        public System.Threading.Tasks.Task<ResolveIllegalComputerResponse> ResolveIllegalComputerAsync(QlmSoapHeader QlmSoapHeader, string activationKey, string computerKey) {
            ResolveIllegalComputerRequest inValue = new ResolveIllegalComputerRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            return ((QlmServiceSoap)(this)).ResolveIllegalComputerAsync(inValue);
        }

        /// <summary>
        /// Channel forwarder behind the DeleteIllegalComputerAsync overload.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<DeleteIllegalComputerResponse> QlmServiceSoap.DeleteIllegalComputerAsync(DeleteIllegalComputerRequest request) {
            return base.Channel.DeleteIllegalComputerAsync(request);
        }

        /// <summary>
        /// Besides the header, the whole payload is the single identifier eId.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteIllegalComputerResponse> DeleteIllegalComputerAsync(QlmSoapHeader QlmSoapHeader, string eId) {
            DeleteIllegalComputerRequest inValue = new DeleteIllegalComputerRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eId = eId;
            return ((QlmServiceSoap)(this)).DeleteIllegalComputerAsync(inValue);
        }

        /// <summary>
        /// Channel forwarder behind the EnableGenericAsync overload.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<EnableGenericResponse> QlmServiceSoap.EnableGenericAsync(EnableGenericRequest request) {
            return base.Channel.EnableGenericAsync(request);
        }

        /// <summary>
        /// The enable flag is sent as given, so one overload serves both true and false for
        /// whatever fieldName and eFieldValue select on the service.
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
        /// This method and the three after it have no argument overload. The caller builds the
        /// whole request, header included, and the client forwards it untouched.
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

        /// <summary>
        /// Channel forwarder behind the GetAnalyticsInfoAsync overload.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<GetAnalyticsInfoResponse> QlmServiceSoap.GetAnalyticsInfoAsync(GetAnalyticsInfoRequest request) {
            return base.Channel.GetAnalyticsInfoAsync(request);
        }

        /// <summary>
        /// Sends an activation key and a computer ID. Null or empty strings go out as they are,
        /// because this method does no checking.
        /// </summary>
        public System.Threading.Tasks.Task<GetAnalyticsInfoResponse> GetAnalyticsInfoAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            GetAnalyticsInfoRequest inValue = new GetAnalyticsInfoRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            return ((QlmServiceSoap)(this)).GetAnalyticsInfoAsync(inValue);
        }

        /// <summary>
        /// Forwards caller-built customer lookups to the channel. Separate operations exist for a
        /// set of customers, one customer, and a customer found through an activation key.
        /// </summary>
        public System.Threading.Tasks.Task<GetCustomersInfoResponse> GetCustomersInfoAsync(GetCustomersInfoRequest request) {
            return base.Channel.GetCustomersInfoAsync(request);
        }

        public System.Threading.Tasks.Task<GetCustomerInfoResponse> GetCustomerInfoAsync(GetCustomerInfoRequest request) {
            return base.Channel.GetCustomerInfoAsync(request);
        }

        public System.Threading.Tasks.Task<GetCustomerInfoFromActivationKeyResponse> GetCustomerInfoFromActivationKeyAsync(GetCustomerInfoFromActivationKeyRequest request) {
            return base.Channel.GetCustomerInfoFromActivationKeyAsync(request);
        }

        /// <summary>
        /// Reads user data directly or from the activation log. The writes below follow the same
        /// split, with the log variant also taking a computer ID.
        /// </summary>
        public System.Threading.Tasks.Task<GetUserDataResponse> GetUserDataAsync(GetUserDataRequest request) {
            return base.Channel.GetUserDataAsync(request);
        }

        public System.Threading.Tasks.Task<GetUserDataFromActivationLogResponse> GetUserDataFromActivationLogAsync(GetUserDataFromActivationLogRequest request) {
            return base.Channel.GetUserDataFromActivationLogAsync(request);
        }

        /// <summary>
        /// Channel forwarder behind the SetUserDataAsync overload.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<SetUserDataResponse> QlmServiceSoap.SetUserDataAsync(SetUserDataRequest request) {
            return base.Channel.SetUserDataAsync(request);
        }

        /// <summary>
        /// The userData string is sent verbatim. Any format inside it is left to the caller and the
        /// service, because nothing here parses or encodes it.
        /// </summary>
        public System.Threading.Tasks.Task<SetUserDataResponse> SetUserDataAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string userData) {
            SetUserDataRequest inValue = new SetUserDataRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.userData = userData;
            return ((QlmServiceSoap)(this)).SetUserDataAsync(inValue);
        }

        /// <summary>
        /// Channel forwarder behind the SetUserDataInActivationLogAsync overload.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<SetUserDataInActivationLogResponse> QlmServiceSoap.SetUserDataInActivationLogAsync(SetUserDataInActivationLogRequest request) {
            return base.Channel.SetUserDataInActivationLogAsync(request);
        }

        /// <summary>
        /// Differs from SetUserDataAsync only in the computerID, which goes into the request
        /// alongside the key and the data.
        /// </summary>
        public System.Threading.Tasks.Task<SetUserDataInActivationLogResponse> SetUserDataInActivationLogAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, string userData) {
            SetUserDataInActivationLogRequest inValue = new SetUserDataInActivationLogRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            inValue.userData = userData;
            return ((QlmServiceSoap)(this)).SetUserDataInActivationLogAsync(inValue);
        }

        /// <summary>
        /// Product properties are read with a caller-built request. Writes and upgrades below use
        /// argument overloads instead.
        /// </summary>
        public System.Threading.Tasks.Task<GetProductPropertiesResponse> GetProductPropertiesAsync(GetProductPropertiesRequest request) {
            return base.Channel.GetProductPropertiesAsync(request);
        }

        /// <summary>
        /// Channel forwarder behind the SetProductPropertiesAsync overload.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<SetProductPropertiesResponse> QlmServiceSoap.SetProductPropertiesAsync(SetProductPropertiesRequest request) {
            return base.Channel.SetProductPropertiesAsync(request);
        }

        /// <summary>
        /// productProperties is sent as one string, exactly as given.
        /// </summary>
        public System.Threading.Tasks.Task<SetProductPropertiesResponse> SetProductPropertiesAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string productProperties) {
            SetProductPropertiesRequest inValue = new SetProductPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.productProperties = productProperties;
            return ((QlmServiceSoap)(this)).SetProductPropertiesAsync(inValue);
        }

        /// <summary>
        /// Channel forwarder behind the UpgradeProductPropertiesAsync overload.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UpgradeProductPropertiesResponse> QlmServiceSoap.UpgradeProductPropertiesAsync(UpgradeProductPropertiesRequest request) {
            return base.Channel.UpgradeProductPropertiesAsync(request);
        }

        /// <summary>
        /// The only payload besides the header is eFilter, which is passed through unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<UpgradeProductPropertiesResponse> UpgradeProductPropertiesAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            UpgradeProductPropertiesRequest inValue = new UpgradeProductPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).UpgradeProductPropertiesAsync(inValue);
        }

        /// <summary>
        /// Forwards a caller-built order request to the channel.
        /// </summary>
        public System.Threading.Tasks.Task<GetOrderResponse> GetOrderAsync(GetOrderRequest request) {
            return base.Channel.GetOrderAsync(request);
        }

        /// <summary>
        /// Channel forwarder behind the UploadEmailTemplatesAsync overload.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UploadEmailTemplatesResponse> QlmServiceSoap.UploadEmailTemplatesAsync(UploadEmailTemplatesRequest request) {
            return base.Channel.UploadEmailTemplatesAsync(request);
        }

        /// <summary>
        /// Packs a version string and a byte array of templates. This is the only operation in this
        /// set whose payload includes binary data.
        /// </summary>
        public System.Threading.Tasks.Task<UploadEmailTemplatesResponse> UploadEmailTemplatesAsync(QlmSoapHeader QlmSoapHeader, string eVersion, byte[] emailTemplates) {
            UploadEmailTemplatesRequest inValue = new UploadEmailTemplatesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVersion = eVersion;
            // The array is assigned by reference, not copied, so the message carries the caller's
            // own array object.
            inValue.emailTemplates = emailTemplates;
            return ((QlmServiceSoap)(this)).UploadEmailTemplatesAsync(inValue);
        }
    }
}
