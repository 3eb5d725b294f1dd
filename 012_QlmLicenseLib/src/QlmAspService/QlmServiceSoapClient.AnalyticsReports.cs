/*
 * Passes analytics, remote logging, URL test and activation key calls to the SOAP channel that
 * ClientBase holds for this client. Some methods take a ready request object and hand it to
 * base.Channel unchanged. The public overloads with flat parameters instead fill a new request
 * object field by field and send it through the matching explicit interface member. Nothing is
 * awaited here, since each method returns the channel's Task as it is, and this code keeps no
 * state of its own beyond the channel owned by the base class.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : global::System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// As an explicit interface member, this method can only be reached through a
        /// QlmServiceSoap reference. The attribute marks it as advanced for editor member lists.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AnalyticsRemoveInstallResponse> QlmServiceSoap.AnalyticsRemoveInstallAsync(AnalyticsRemoveInstallRequest request) {
            return base.Channel.AnalyticsRemoveInstallAsync(request);
        }

        /// <summary>
        /// Wraps the header and eInstallID in a new request so callers need not build one. The cast
        /// to QlmServiceSoap is required because the overload taking a request exists only as an
        /// explicit interface member. Without the cast, the call would match no method.
        /// </summary>
        public global::System.Threading.Tasks.Task<AnalyticsRemoveInstallResponse> AnalyticsRemoveInstallAsync(QlmSoapHeader QlmSoapHeader, string eInstallID) {
            AnalyticsRemoveInstallRequest inValue = new AnalyticsRemoveInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            return ((QlmServiceSoap)(this)).AnalyticsRemoveInstallAsync(inValue);
        }
        
        /// <summary>
        /// This method and the next two take the request object publicly and have no flat-parameter
        /// overload, so callers build and fill the request themselves.
        /// </summary>
        public global::System.Threading.Tasks.Task<AnalyticsGetAllInstallsResponse> AnalyticsGetAllInstallsAsync(AnalyticsGetAllInstallsRequest request) {
            return base.Channel.AnalyticsGetAllInstallsAsync(request);
        }

        public global::System.Threading.Tasks.Task<AnalyticsGetInstallsByDayResponse> AnalyticsGetInstallsByDayAsync(AnalyticsGetInstallsByDayRequest request) {
            return base.Channel.AnalyticsGetInstallsByDayAsync(request);
        }

        public global::System.Threading.Tasks.Task<AnalyticsGetUsersPerDayResponse> AnalyticsGetUsersPerDayAsync(AnalyticsGetUsersPerDayRequest request) {
            return base.Channel.AnalyticsGetUsersPerDayAsync(request);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AnalyticsDeleteInstallResponse> QlmServiceSoap.AnalyticsDeleteInstallAsync(AnalyticsDeleteInstallRequest request) {
            return base.Channel.AnalyticsDeleteInstallAsync(request);
        }

        /// <summary>
        /// Follows the same pattern as the remove overload above, but builds an
        /// AnalyticsDeleteInstallRequest and sends it over a separate channel operation.
        /// </summary>
        public global::System.Threading.Tasks.Task<AnalyticsDeleteInstallResponse> AnalyticsDeleteInstallAsync(QlmSoapHeader QlmSoapHeader, string eInstallID) {
            AnalyticsDeleteInstallRequest inValue = new AnalyticsDeleteInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            return ((QlmServiceSoap)(this)).AnalyticsDeleteInstallAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<AnalyticsDeleteInstallsResponse> QlmServiceSoap.AnalyticsDeleteInstallsAsync(AnalyticsDeleteInstallsRequest request) {
            return base.Channel.AnalyticsDeleteInstallsAsync(request);
        }

        /// <summary>
        /// eFilter is copied onto the request as given, and no check for null or empty text is made
        /// here.
        /// </summary>
        public global::System.Threading.Tasks.Task<AnalyticsDeleteInstallsResponse> AnalyticsDeleteInstallsAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            AnalyticsDeleteInstallsRequest inValue = new AnalyticsDeleteInstallsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).AnalyticsDeleteInstallsAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<RemoteLogEventResponse> QlmServiceSoap.RemoteLogEventAsync(RemoteLogEventRequest request) {
            return base.Channel.RemoteLogEventAsync(request);
        }
        
        /// <summary>
        /// The five values are copied onto the request one to one. Null strings are passed on as
        /// null rather than replaced.
        /// </summary>
        public global::System.Threading.Tasks.Task<RemoteLogEventResponse> RemoteLogEventAsync(QlmSoapHeader QlmSoapHeader, string eSource, int eventID, QlmEventType type, string category, string details) {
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
        /// Takes neither a header nor a request and yields the channel's string result directly. It
        /// is the only call in this class not wrapped in a response type.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> TestUrlAsync() {
            return base.Channel.TestUrlAsync();
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<CreateActivationKeyResponse> QlmServiceSoap.CreateActivationKeyAsync(CreateActivationKeyRequest request) {
            return base.Channel.CreateActivationKeyAsync(request);
        }

        /// <summary>
        /// Copies the header and the eleven other parameters onto the request in order. Because
        /// arrays are assigned by reference, inValue.features is the same array the caller passed,
        /// not a copy.
        /// </summary>
        public global::System.Threading.Tasks.Task<CreateActivationKeyResponse> CreateActivationKeyAsync(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID) {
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
            return ((QlmServiceSoap)(this)).CreateActivationKeyAsync(inValue);
        }
    }
}
