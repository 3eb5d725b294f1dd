#pragma warning disable 1591

namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Explicit interface implementation, so it can only be called through a QlmServiceSoap
        /// reference. EditorBrowsable(Advanced) hides it from default IntelliSense listings. It
        /// forwards the request unchanged and returns the channel's task without awaiting it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsRemoveInstallResponse> QlmServiceSoap.AnalyticsRemoveInstallAsync(AnalyticsRemoveInstallRequest request) {
            return base.Channel.AnalyticsRemoveInstallAsync(request);
        }
        
        /// <summary>
        /// Convenience overload that builds the request message from the header and the install
        /// identifier. The cast to QlmServiceSoap is required: the class exposes no public
        /// one-argument overload, so without the cast the call would not bind to the implementation
        /// above.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsRemoveInstallResponse> AnalyticsRemoveInstallAsync(QlmSoapHeader QlmSoapHeader, string eInstallID) {
            AnalyticsRemoveInstallRequest inValue = new AnalyticsRemoveInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            return ((QlmServiceSoap)(this)).AnalyticsRemoveInstallAsync(inValue);
        }
        
        /// <summary>
        /// Unlike the paired operations, these three are public and take a ready-built request. No
        /// overload assembles the request from separate arguments for them.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsGetAllInstallsResponse> AnalyticsGetAllInstallsAsync(AnalyticsGetAllInstallsRequest request) {
            return base.Channel.AnalyticsGetAllInstallsAsync(request);
        }
        
        public System.Threading.Tasks.Task<AnalyticsGetInstallsByDayResponse> AnalyticsGetInstallsByDayAsync(AnalyticsGetInstallsByDayRequest request) {
            return base.Channel.AnalyticsGetInstallsByDayAsync(request);
        }
        
        public System.Threading.Tasks.Task<AnalyticsGetUsersPerDayResponse> AnalyticsGetUsersPerDayAsync(AnalyticsGetUsersPerDayRequest request) {
            return base.Channel.AnalyticsGetUsersPerDayAsync(request);
        }
        
        /// <summary>
        /// Same forwarding pattern as the remove-install member, for the delete-install message.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsDeleteInstallResponse> QlmServiceSoap.AnalyticsDeleteInstallAsync(AnalyticsDeleteInstallRequest request) {
            return base.Channel.AnalyticsDeleteInstallAsync(request);
        }
        
        /// <summary>
        /// Copies the header and install identifier into a delete request, then routes it through
        /// the interface member so the call reaches the channel.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsDeleteInstallResponse> AnalyticsDeleteInstallAsync(QlmSoapHeader QlmSoapHeader, string eInstallID) {
            AnalyticsDeleteInstallRequest inValue = new AnalyticsDeleteInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            return ((QlmServiceSoap)(this)).AnalyticsDeleteInstallAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsDeleteInstallsResponse> QlmServiceSoap.AnalyticsDeleteInstallsAsync(AnalyticsDeleteInstallsRequest request) {
            return base.Channel.AnalyticsDeleteInstallsAsync(request);
        }
        
        /// <summary>
        /// The filter string goes into the request unchanged. This client does no parsing or
        /// validation, so its meaning is left to the service.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsDeleteInstallsResponse> AnalyticsDeleteInstallsAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            AnalyticsDeleteInstallsRequest inValue = new AnalyticsDeleteInstallsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).AnalyticsDeleteInstallsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RemoteLogEventResponse> QlmServiceSoap.RemoteLogEventAsync(RemoteLogEventRequest request) {
            return base.Channel.RemoteLogEventAsync(request);
        }
        
        /// <summary>
        /// Each of the six arguments maps one-to-one onto a field of RemoteLogEventRequest. Nulls
        /// and any eventID value are passed on without checks.
        /// </summary>
        public System.Threading.Tasks.Task<RemoteLogEventResponse> RemoteLogEventAsync(
                    QlmSoapHeader QlmSoapHeader, 
                    string eSource, 
                    int eventID, 
                    QlmEventType type, 
                    string category, 
                    string details) {
            RemoteLogEventRequest inValue = new RemoteLogEventRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eSource = eSource;
            inValue.eventID = eventID;
            inValue.type = type;
            inValue.category = category;
            inValue.details = details;
            return ((QlmServiceSoap)(this)).RemoteLogEventAsync(inValue);
        }
        
        /// <summary>
        /// The only operation here with no header or request wrapper. The channel's task yields the
        /// service's reply as a plain string.
        /// </summary>
        public System.Threading.Tasks.Task<string> TestUrlAsync() {
            return base.Channel.TestUrlAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateActivationKeyResponse> QlmServiceSoap.CreateActivationKeyAsync(CreateActivationKeyRequest request) {
            return base.Channel.CreateActivationKeyAsync(request);
        }
        
        /// <summary>
        /// Eleven values plus the header fill the request field by field in parameter order.
        /// Quantity, version numbers and the features array are not range-checked on this side.
        /// </summary>
        public System.Threading.Tasks.Task<CreateActivationKeyResponse> CreateActivationKeyAsync(
                    QlmSoapHeader QlmSoapHeader, 
                    string eEmail, 
                    int productID, 
                    int majorVersion, 
                    int minorVersion, 
                    int[] features, 
                    int quantity, 
                    bool useMultipleActivationsKey, 
                    string qlmVersion, 
                    string vendor, 
                    string userData1, 
                    string affiliateID) {
            CreateActivationKeyRequest inValue = new CreateActivationKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.features = features;
            inValue.quantity = quantity;
            inValue.useMultipleActivationsKey = useMultipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.vendor = vendor;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            // Goes through the interface cast like the other overloads, ending at
            // base.Channel.CreateActivationKeyAsync.
            return ((QlmServiceSoap)(this)).CreateActivationKeyAsync(inValue);
        }
    }
}
#pragma warning restore 1591
