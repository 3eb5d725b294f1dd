/*
 * Sends install analytics, remote event logging, a URL test and activation key creation to the
 * service asynchronously, each through the channel that ClientBase holds. Most operations come in
 * pairs: a public overload packs loose arguments, including a QlmSoapHeader, into a request object
 * and then casts this instance to QlmServiceSoap so the call lands on the explicit interface
 * member, which alone hands the request to base.Channel. Three analytics queries skip the pairing
 * and take a ready-made request. No method awaits or inspects anything; each returns the channel's
 * task unchanged.
 */
namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        /// <summary>
        /// EditorBrowsable Advanced keeps this member out of default editor listings, and as an
        /// explicit implementation it can only be called through a QlmServiceSoap reference, which
        /// is how the overload below reaches it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AnalyticsRemoveInstallResponse> QlmAspService.QlmServiceSoap.AnalyticsRemoveInstallAsync(QlmAspService.AnalyticsRemoveInstallRequest request) {
            return base.Channel.AnalyticsRemoveInstallAsync(request);
        }
        
        /// <summary>
        /// Builds the request from the header and install ID and forwards it; neither argument is
        /// checked here.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AnalyticsRemoveInstallResponse> AnalyticsRemoveInstallAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eInstallID) {
            QlmAspService.AnalyticsRemoveInstallRequest inValue = new QlmAspService.AnalyticsRemoveInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            // The cast is required: the explicit member has no public name on this class, and no
            // public overload takes the request alone, so calling it without the cast would not
            // compile.
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsRemoveInstallAsync(inValue);
        }
        
        /// <summary>
        /// Unlike the paired operations, this query takes a request the caller builds and calls the
        /// channel directly, with no argument-packing overload.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AnalyticsGetAllInstallsResponse> AnalyticsGetAllInstallsAsync(QlmAspService.AnalyticsGetAllInstallsRequest request) {
            return base.Channel.AnalyticsGetAllInstallsAsync(request);
        }
        
        /// <summary>
        /// Same direct form as the query above: the caller supplies the whole request, header
        /// included.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AnalyticsGetInstallsByDayResponse> AnalyticsGetInstallsByDayAsync(QlmAspService.AnalyticsGetInstallsByDayRequest request) {
            return base.Channel.AnalyticsGetInstallsByDayAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.AnalyticsGetUsersPerDayResponse> AnalyticsGetUsersPerDayAsync(QlmAspService.AnalyticsGetUsersPerDayRequest request) {
            return base.Channel.AnalyticsGetUsersPerDayAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AnalyticsDeleteInstallResponse> QlmAspService.QlmServiceSoap.AnalyticsDeleteInstallAsync(QlmAspService.AnalyticsDeleteInstallRequest request) {
            return base.Channel.AnalyticsDeleteInstallAsync(request);
        }
        
        /// <summary>
        /// Same shape as the remove call above but builds an AnalyticsDeleteInstallRequest, so the
        /// two reach different service operations.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AnalyticsDeleteInstallResponse> AnalyticsDeleteInstallAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eInstallID) {
            QlmAspService.AnalyticsDeleteInstallRequest inValue = new QlmAspService.AnalyticsDeleteInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsDeleteInstallAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AnalyticsDeleteInstallsResponse> QlmAspService.QlmServiceSoap.AnalyticsDeleteInstallsAsync(QlmAspService.AnalyticsDeleteInstallsRequest request) {
            return base.Channel.AnalyticsDeleteInstallsAsync(request);
        }
        
        /// <summary>
        /// The filter string is copied into the request untouched; this client does not parse or
        /// validate it.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AnalyticsDeleteInstallsResponse> AnalyticsDeleteInstallsAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eFilter) {
            QlmAspService.AnalyticsDeleteInstallsRequest inValue = new QlmAspService.AnalyticsDeleteInstallsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsDeleteInstallsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.RemoteLogEventResponse> QlmAspService.QlmServiceSoap.RemoteLogEventAsync(QlmAspService.RemoteLogEventRequest request) {
            return base.Channel.RemoteLogEventAsync(request);
        }
        
        /// <summary>
        /// Copies all six arguments into the request in order before routing through the explicit
        /// member.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.RemoteLogEventResponse> RemoteLogEventAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eSource, int eventID, QlmAspService.QlmEventType type, string category, string details) {
            QlmAspService.RemoteLogEventRequest inValue = new QlmAspService.RemoteLogEventRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eSource = eSource;
            inValue.eventID = eventID;
            inValue.type = type;
            inValue.category = category;
            inValue.details = details;
            return ((QlmAspService.QlmServiceSoap)(this)).RemoteLogEventAsync(inValue);
        }
        
        /// <summary>
        /// Takes no header and no request wrapper; the task completes with the string the channel
        /// returns.
        /// </summary>
        public System.Threading.Tasks.Task<string> TestUrlAsync() {
            return base.Channel.TestUrlAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyResponse> QlmAspService.QlmServiceSoap.CreateActivationKeyAsync(QlmAspService.CreateActivationKeyRequest request) {
            return base.Channel.CreateActivationKeyAsync(request);
        }
        
        /// <summary>
        /// Each of the twelve parameters maps onto the request field of the same name; the features
        /// array reference is stored as is, not copied here.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.CreateActivationKeyResponse> CreateActivationKeyAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID) {
            QlmAspService.CreateActivationKeyRequest inValue = new QlmAspService.CreateActivationKeyRequest();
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
            return ((QlmAspService.QlmServiceSoap)(this)).CreateActivationKeyAsync(inValue);
        }
    }
}
