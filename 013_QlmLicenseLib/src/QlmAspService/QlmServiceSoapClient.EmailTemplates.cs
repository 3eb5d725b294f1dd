/*
 * Forwards asynchronous SOAP operations for user data, product properties, orders and email
 * templates to the channel inherited from ClientBase, and turns off the missing-XML-documentation
 * warning for this code. Methods come in two shapes. Request-object methods hand their argument
 * straight to base.Channel. Convenience overloads build the request object from a header and plain
 * parameters, then route it through this class's explicit interface implementation, which does the
 * channel call. The channel is the only state the methods share.
 */
#pragma warning disable 1591

namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetUserDataFromActivationLogResponse> GetUserDataFromActivationLogAsync(GetUserDataFromActivationLogRequest request) {
            // Only a request-object form exists here, so callers must fill in
            // GetUserDataFromActivationLogRequest themselves.
            return base.Channel.GetUserDataFromActivationLogAsync(request);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetUserDataResponse> QlmServiceSoap.SetUserDataAsync(SetUserDataRequest request) {
            return base.Channel.SetUserDataAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SetUserDataResponse> SetUserDataAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string userData) {
            SetUserDataRequest inValue = new SetUserDataRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.userData = userData;
            // The cast is required because an explicit interface implementation can only be
            // reached through an interface reference. Without it, SetUserDataAsync(inValue) would
            // find no public overload taking SetUserDataRequest.
            return ((QlmServiceSoap)(this)).SetUserDataAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetUserDataInActivationLogResponse> QlmServiceSoap.SetUserDataInActivationLogAsync(SetUserDataInActivationLogRequest request) {
            return base.Channel.SetUserDataInActivationLogAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SetUserDataInActivationLogResponse> SetUserDataInActivationLogAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, string userData) {
            SetUserDataInActivationLogRequest inValue = new SetUserDataInActivationLogRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            inValue.userData = userData;
            // Goes through the explicit implementation above so that every caller of this
            // operation reaches the channel by one path.
            return ((QlmServiceSoap)(this)).SetUserDataInActivationLogAsync(inValue);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetProductPropertiesResponse> GetProductPropertiesAsync(GetProductPropertiesRequest request) {
            // Like GetUserDataFromActivationLogAsync, this is a pass-through with no convenience
            // overload alongside it.
            return base.Channel.GetProductPropertiesAsync(request);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetProductPropertiesResponse> QlmServiceSoap.SetProductPropertiesAsync(SetProductPropertiesRequest request) {
            return base.Channel.SetProductPropertiesAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SetProductPropertiesResponse> SetProductPropertiesAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string productProperties) {
            SetProductPropertiesRequest inValue = new SetProductPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.productProperties = productProperties;
            // The productProperties string is placed in the request unchanged; any format it must
            // follow is set by the service, not checked here.
            return ((QlmServiceSoap)(this)).SetProductPropertiesAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpgradeProductPropertiesResponse> QlmServiceSoap.UpgradeProductPropertiesAsync(UpgradeProductPropertiesRequest request) {
            return base.Channel.UpgradeProductPropertiesAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UpgradeProductPropertiesResponse> UpgradeProductPropertiesAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            UpgradeProductPropertiesRequest inValue = new UpgradeProductPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).UpgradeProductPropertiesAsync(inValue);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetOrderResponse> GetOrderAsync(GetOrderRequest request) {
            // The caller builds GetOrderRequest; the method only forwards it.
            return base.Channel.GetOrderAsync(request);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadEmailTemplatesResponse> QlmServiceSoap.UploadEmailTemplatesAsync(UploadEmailTemplatesRequest request) {
            return base.Channel.UploadEmailTemplatesAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadEmailTemplatesResponse> UploadEmailTemplatesAsync(QlmSoapHeader QlmSoapHeader, string eVersion, byte[] emailTemplates) {
            UploadEmailTemplatesRequest inValue = new UploadEmailTemplatesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVersion = eVersion;
            inValue.emailTemplates = emailTemplates;
            // Uses the same interface cast as the other convenience overloads, reaching the
            // explicit UploadEmailTemplatesAsync implementation.
            return ((QlmServiceSoap)(this)).UploadEmailTemplatesAsync(inValue);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DownloadEmailTemplatesResponse> DownloadEmailTemplatesAsync(DownloadEmailTemplatesRequest request) {
            // Download is offered only in request-object form, so there is no helper that mirrors
            // the upload overload's parameters.
            return base.Channel.DownloadEmailTemplatesAsync(request);
        }
    }
}

#pragma warning restore 1591
