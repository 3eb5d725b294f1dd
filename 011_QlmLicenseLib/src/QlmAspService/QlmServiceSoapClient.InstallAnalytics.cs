/*
 * Sends analytics, event-log, URL-test and activation-key calls asynchronously over the WCF
 * channel that ClientBase holds. The work is split into two layers. Explicit interface
 * implementations pass a request message object straight to base.Channel. Public overloads take
 * loose arguments, pack them with the SOAP header into a new request object, and then call the
 * explicit implementation by casting this to QlmServiceSoap. The channel is the only shared state,
 * and each method returns the channel's task unawaited.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// The service contract takes one message object per call, so the header and eInstallID are
        /// copied into a fresh request before dispatch.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateResponse> AnalyticsUpdateLastAccessedDateAsync(QlmSoapHeader QlmSoapHeader, string eInstallID) {
            AnalyticsUpdateLastAccessedDateRequest inValue = new AnalyticsUpdateLastAccessedDateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            // The cast to QlmServiceSoap selects the interface member that takes the request
            // object rather than this argument-taking overload.
            return ((QlmServiceSoap)(this)).AnalyticsUpdateLastAccessedDateAsync(inValue);
        }
        
        /// <summary>
        /// This is an explicit implementation, so it can only be reached through a
        /// QlmServiceSoap-typed reference; the Advanced browsable state also keeps it out of
        /// ordinary member lists.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsRemoveInstallResponse> QlmServiceSoap.AnalyticsRemoveInstallAsync(AnalyticsRemoveInstallRequest request) {
            return base.Channel.AnalyticsRemoveInstallAsync(request);
        }
        
        public System.Threading.Tasks.Task<AnalyticsRemoveInstallResponse> AnalyticsRemoveInstallAsync(QlmSoapHeader QlmSoapHeader, string eInstallID) {
            AnalyticsRemoveInstallRequest inValue = new AnalyticsRemoveInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            // The class exposes no public overload taking the request object, so calling
            // AnalyticsRemoveInstallAsync(inValue) on this without the cast would not compile.
            return ((QlmServiceSoap)(this)).AnalyticsRemoveInstallAsync(inValue);
        }
        
        /// <summary>
        /// These reporting calls have no argument-unpacking overload here, so callers must build
        /// and fill the request object themselves; it is forwarded unchanged.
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
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsDeleteInstallResponse> QlmServiceSoap.AnalyticsDeleteInstallAsync(AnalyticsDeleteInstallRequest request) {
            return base.Channel.AnalyticsDeleteInstallAsync(request);
        }
        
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
        /// eFilter is copied through as given; nothing here checks or parses it, so an empty or
        /// null filter reaches the channel as is.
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
        /// eventID and type are value types, so they always carry a value in the message, while
        /// null strings are forwarded as null.
        /// </summary>
        public System.Threading.Tasks.Task<RemoteLogEventResponse> RemoteLogEventAsync(QlmSoapHeader QlmSoapHeader, string eSource, int eventID, QlmEventType type, string category, string details) {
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
        /// There is no request wrapper or header here, and the channel's string result is returned
        /// directly.
        /// </summary>
        public System.Threading.Tasks.Task<string> TestUrlAsync() {
            return base.Channel.TestUrlAsync();
        }
        
        /// <summary>
        /// Only the message-taking form is implemented, so callers must cast to QlmServiceSoap and
        /// supply a filled request object.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateActivationKeyResponse> QlmServiceSoap.CreateActivationKeyAsync(CreateActivationKeyRequest request) {
            return base.Channel.CreateActivationKeyAsync(request);
        }
    }
}
