#pragma warning disable 1591

namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// The attribute asks editors to list this member only when advanced members are shown, and
        /// being an explicit implementation it is reachable only through a QlmServiceSoap
        /// reference. The request is passed on unchanged, and the channel's task is returned
        /// without awaiting, so this layer adds no continuation and no exception handling.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewMaintenancePlanExResponse> QlmServiceSoap.RenewMaintenancePlanExAsync(RenewMaintenancePlanExRequest request) {
            // base.Channel is the proxy that ClientBase creates for the contract; any argument
            // checking or communication failure happens there or in the returned task, never in
            // this method.
            return base.Channel.RenewMaintenancePlanExAsync(request);
        }
        /// <summary>
        /// Packs the loose arguments into a request. For example, calling it with header h, key k
        /// and renewal date d yields a request whose QlmSoapHeader is h, eActivationKey is k and
        /// renewalDate is d. The DateTime is stored as given, with no conversion of its kind or
        /// time zone here.
        /// </summary>
        public System.Threading.Tasks.Task<RenewMaintenancePlanExResponse> RenewMaintenancePlanExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime renewalDate) {
            // A new request is built on every call, so concurrent calls on this client never share
            // or overwrite each other's message objects at this layer.
            RenewMaintenancePlanExRequest inValue = new RenewMaintenancePlanExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.renewalDate = renewalDate;
            // The cast is required because an explicit interface member cannot be called through
            // the class type. Without it the call would bind to no overload taking the request
            // type, and the code would not compile.
            return ((QlmServiceSoap)(this)).RenewMaintenancePlanExAsync(inValue);
        }
        
        /// <summary>
        /// Same forwarding shape as the renewal operation: the typed request goes to the channel
        /// untouched.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SubscribeToMailListResponse> QlmServiceSoap.SubscribeToMailListAsync(SubscribeToMailListRequest request) {
            return base.Channel.SubscribeToMailListAsync(request);
        }
        
        /// <summary>
        /// Both true and false for includeInMailList are packed identically; this overload does not
        /// branch on the flag or on the e-mail value. A null e-mail is stored as given.
        /// </summary>
        public System.Threading.Tasks.Task<SubscribeToMailListResponse> SubscribeToMailListAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool includeInMailList) {
            SubscribeToMailListRequest inValue = new SubscribeToMailListRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.includeInMailList = includeInMailList;
            // Routes through the explicit member above rather than calling the channel directly,
            // so both entry points share one forwarding path.
            return ((QlmServiceSoap)(this)).SubscribeToMailListAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for the header-only install operation; it forwards the request object as
        /// received.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsAddInstallHttpResponse> QlmServiceSoap.AnalyticsAddInstallHttpAsync(AnalyticsAddInstallHttpRequest request) {
            return base.Channel.AnalyticsAddInstallHttpAsync(request);
        }
        
        /// <summary>
        /// The request carries only the header, and this overload adds nothing else to it. Any
        /// identifying data the service needs must therefore already sit in the header the caller
        /// passes.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsAddInstallHttpResponse> AnalyticsAddInstallHttpAsync(QlmSoapHeader QlmSoapHeader) {
            AnalyticsAddInstallHttpRequest inValue = new AnalyticsAddInstallHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).AnalyticsAddInstallHttpAsync(inValue);
        }
        
        /// <summary>
        /// Forwards the update variant of the header-only call, unchanged, to the channel.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsUpdateInstallHttpResponse> QlmServiceSoap.AnalyticsUpdateInstallHttpAsync(AnalyticsUpdateInstallHttpRequest request) {
            return base.Channel.AnalyticsUpdateInstallHttpAsync(request);
        }
        
        /// <summary>
        /// Same shape as the add variant: a fresh request with only the header set, then the cast
        /// to reach the explicit member.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsUpdateInstallHttpResponse> AnalyticsUpdateInstallHttpAsync(QlmSoapHeader QlmSoapHeader) {
            AnalyticsUpdateInstallHttpRequest inValue = new AnalyticsUpdateInstallHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).AnalyticsUpdateInstallHttpAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for the last-accessed-date operation that takes only a header.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateHttpResponse> QlmServiceSoap.AnalyticsUpdateLastAccessedDateHttpAsync(AnalyticsUpdateLastAccessedDateHttpRequest request) {
            return base.Channel.AnalyticsUpdateLastAccessedDateHttpAsync(request);
        }
        
        /// <summary>
        /// Header-only like its neighbours, with no date supplied by this code. A null header is
        /// stored as is and is not checked here.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateHttpResponse> AnalyticsUpdateLastAccessedDateHttpAsync(QlmSoapHeader QlmSoapHeader) {
            AnalyticsUpdateLastAccessedDateHttpRequest inValue = new AnalyticsUpdateLastAccessedDateHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).AnalyticsUpdateLastAccessedDateHttpAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for the header-only remove operation.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsRemoveInstallHttpResponse> QlmServiceSoap.AnalyticsRemoveInstallHttpAsync(AnalyticsRemoveInstallHttpRequest request) {
            return base.Channel.AnalyticsRemoveInstallHttpAsync(request);
        }
        
        /// <summary>
        /// Last of the header-only group: it builds a request, sets the header and forwards through
        /// the cast.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsRemoveInstallHttpResponse> AnalyticsRemoveInstallHttpAsync(QlmSoapHeader QlmSoapHeader) {
            AnalyticsRemoveInstallHttpRequest inValue = new AnalyticsRemoveInstallHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).AnalyticsRemoveInstallHttpAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for AddInstall; like the others it returns the channel's task directly.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddInstallResponse> QlmServiceSoap.AddInstallAsync(AddInstallRequest request) {
            return base.Channel.AddInstallAsync(request);
        }
        
        /// <summary>
        /// Copies ten values besides the header into the request, in parameter order. The version
        /// numbers are plain ints with no range check, so negative or zero values are passed
        /// through exactly as given.
        /// </summary>
        public System.Threading.Tasks.Task<AddInstallResponse> AddInstallAsync(QlmSoapHeader QlmSoapHeader, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion) {
            AddInstallRequest inValue = new AddInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eSoftwareVersion = eSoftwareVersion;
            inValue.osVersion = osVersion;
            inValue.computerName = computerName;
            inValue.computerID = computerID;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            // The trial flag is copied as a bool, so false is sent as a real value and is never
            // treated as absent.
            inValue.trial = trial;
            inValue.productName = productName;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).AddInstallAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for AnalyticsAddInstall. Its request type differs from AddInstall's, so
        /// the two reach separate channel operations.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsAddInstallResponse> QlmServiceSoap.AnalyticsAddInstallAsync(AnalyticsAddInstallRequest request) {
            return base.Channel.AnalyticsAddInstallAsync(request);
        }
        
        /// <summary>
        /// Takes exactly the same parameter list as AddInstallAsync but builds an
        /// AnalyticsAddInstallRequest. Choosing between the two methods therefore selects the
        /// remote operation, not the data sent.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsAddInstallResponse> AnalyticsAddInstallAsync(QlmSoapHeader QlmSoapHeader, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion) {
            AnalyticsAddInstallRequest inValue = new AnalyticsAddInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eSoftwareVersion = eSoftwareVersion;
            inValue.osVersion = osVersion;
            inValue.computerName = computerName;
            inValue.computerID = computerID;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            inValue.trial = trial;
            inValue.productName = productName;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).AnalyticsAddInstallAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for the extended analytics add; it forwards the request as received.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsAddInstallExResponse> QlmServiceSoap.AnalyticsAddInstallExAsync(AnalyticsAddInstallExRequest request) {
            return base.Channel.AnalyticsAddInstallExAsync(request);
        }
        
        /// <summary>
        /// Matches AnalyticsAddInstallAsync and appends three custom data strings at the end.
        /// Passing null for any of them stores null; this code supplies no default.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsAddInstallExResponse> AnalyticsAddInstallExAsync(QlmSoapHeader QlmSoapHeader, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3) {
            AnalyticsAddInstallExRequest inValue = new AnalyticsAddInstallExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eSoftwareVersion = eSoftwareVersion;
            inValue.osVersion = osVersion;
            inValue.computerName = computerName;
            inValue.computerID = computerID;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            inValue.trial = trial;
            inValue.productName = productName;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            // The custom data members are set after the shared fields, but the order of these
            // assignments carries no meaning, since nothing is sent until the request is passed
            // on.
            inValue.customData1 = customData1;
            inValue.customData2 = customData2;
            inValue.customData3 = customData3;
            return ((QlmServiceSoap)(this)).AnalyticsAddInstallExAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for the install update operation.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsUpdateInstallResponse> QlmServiceSoap.AnalyticsUpdateInstallAsync(AnalyticsUpdateInstallRequest request) {
            return base.Channel.AnalyticsUpdateInstallAsync(request);
        }
        
        /// <summary>
        /// Starts with an install ID and names the version parameter softwareVersion rather than
        /// eSoftwareVersion. Several string parameters sit side by side, so swapping computerName
        /// and computerID in a positional call still compiles and sends the values under the wrong
        /// members.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsUpdateInstallResponse> AnalyticsUpdateInstallAsync(QlmSoapHeader QlmSoapHeader, string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion) {
            AnalyticsUpdateInstallRequest inValue = new AnalyticsUpdateInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            inValue.softwareVersion = softwareVersion;
            inValue.osVersion = osVersion;
            inValue.computerName = computerName;
            inValue.computerID = computerID;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            inValue.trial = trial;
            inValue.productName = productName;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).AnalyticsUpdateInstallAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for the extended install update; it forwards as received.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsUpdateInstallExResponse> QlmServiceSoap.AnalyticsUpdateInstallExAsync(AnalyticsUpdateInstallExRequest request) {
            return base.Channel.AnalyticsUpdateInstallExAsync(request);
        }
        
        /// <summary>
        /// The update counterpart of AnalyticsAddInstallExAsync: the same fields as
        /// AnalyticsUpdateInstallAsync, followed by the three custom data strings.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsUpdateInstallExResponse> AnalyticsUpdateInstallExAsync(QlmSoapHeader QlmSoapHeader, string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3) {
            AnalyticsUpdateInstallExRequest inValue = new AnalyticsUpdateInstallExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            inValue.softwareVersion = softwareVersion;
            inValue.osVersion = osVersion;
            inValue.computerName = computerName;
            inValue.computerID = computerID;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            inValue.trial = trial;
            inValue.productName = productName;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.customData1 = customData1;
            inValue.customData2 = customData2;
            inValue.customData3 = customData3;
            return ((QlmServiceSoap)(this)).AnalyticsUpdateInstallExAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for RemoveInstall.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RemoveInstallResponse> QlmServiceSoap.RemoveInstallAsync(RemoveInstallRequest request) {
            return base.Channel.RemoveInstallAsync(request);
        }
        
        /// <summary>
        /// Sends only the header and install ID. An empty or null ID is not rejected here, so its
        /// handling rests with the channel and the service.
        /// </summary>
        public System.Threading.Tasks.Task<RemoveInstallResponse> RemoveInstallAsync(QlmSoapHeader QlmSoapHeader, string eInstallID) {
            RemoveInstallRequest inValue = new RemoveInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            return ((QlmServiceSoap)(this)).RemoveInstallAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for updating the last-accessed date of a given install.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateResponse> QlmServiceSoap.AnalyticsUpdateLastAccessedDateAsync(AnalyticsUpdateLastAccessedDateRequest request) {
            return base.Channel.AnalyticsUpdateLastAccessedDateAsync(request);
        }
        
        /// <summary>
        /// Unlike the header-only variant above, this one identifies the install through
        /// eInstallID.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateResponse> AnalyticsUpdateLastAccessedDateAsync(QlmSoapHeader QlmSoapHeader, string eInstallID) {
            AnalyticsUpdateLastAccessedDateRequest inValue = new AnalyticsUpdateLastAccessedDateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            return ((QlmServiceSoap)(this)).AnalyticsUpdateLastAccessedDateAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for the analytics remove that takes an install ID.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsRemoveInstallResponse> QlmServiceSoap.AnalyticsRemoveInstallAsync(AnalyticsRemoveInstallRequest request) {
            return base.Channel.AnalyticsRemoveInstallAsync(request);
        }
        
        /// <summary>
        /// Mirrors RemoveInstallAsync in parameters, but builds an AnalyticsRemoveInstallRequest
        /// and so calls a different channel operation.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsRemoveInstallResponse> AnalyticsRemoveInstallAsync(QlmSoapHeader QlmSoapHeader, string eInstallID) {
            AnalyticsRemoveInstallRequest inValue = new AnalyticsRemoveInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            return ((QlmServiceSoap)(this)).AnalyticsRemoveInstallAsync(inValue);
        }
        
        /// <summary>
        /// Public members that take the request object directly, with no packing overload shown
        /// beside them. Callers must fill in the header and any query fields themselves before
        /// calling.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsGetAllInstallsResponse> AnalyticsGetAllInstallsAsync(AnalyticsGetAllInstallsRequest request) {
            return base.Channel.AnalyticsGetAllInstallsAsync(request);
        }
        
        /// <summary>
        /// Passes the caller-built request to the channel unchanged, in the same way as the method
        /// above.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsGetInstallsByDayResponse> AnalyticsGetInstallsByDayAsync(AnalyticsGetInstallsByDayRequest request) {
            return base.Channel.AnalyticsGetInstallsByDayAsync(request);
        }
        
        /// <summary>
        /// Also forwarded as is; the task completes with whatever response the channel produces.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsGetUsersPerDayResponse> AnalyticsGetUsersPerDayAsync(AnalyticsGetUsersPerDayRequest request) {
            return base.Channel.AnalyticsGetUsersPerDayAsync(request);
        }
        
        /// <summary>
        /// Explicit member for deleting a single install.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsDeleteInstallResponse> QlmServiceSoap.AnalyticsDeleteInstallAsync(AnalyticsDeleteInstallRequest request) {
            return base.Channel.AnalyticsDeleteInstallAsync(request);
        }
        
        /// <summary>
        /// Takes a single install ID, like the remove operations, but builds an
        /// AnalyticsDeleteInstallRequest.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsDeleteInstallResponse> AnalyticsDeleteInstallAsync(QlmSoapHeader QlmSoapHeader, string eInstallID) {
            AnalyticsDeleteInstallRequest inValue = new AnalyticsDeleteInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            return ((QlmServiceSoap)(this)).AnalyticsDeleteInstallAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for the bulk delete operation.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsDeleteInstallsResponse> QlmServiceSoap.AnalyticsDeleteInstallsAsync(AnalyticsDeleteInstallsRequest request) {
            return base.Channel.AnalyticsDeleteInstallsAsync(request);
        }
        
        /// <summary>
        /// The filter string is copied without parsing or validation; its syntax, and what an empty
        /// filter selects, are left entirely to the service.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsDeleteInstallsResponse> AnalyticsDeleteInstallsAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            AnalyticsDeleteInstallsRequest inValue = new AnalyticsDeleteInstallsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).AnalyticsDeleteInstallsAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for remote event logging.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RemoteLogEventResponse> QlmServiceSoap.RemoteLogEventAsync(RemoteLogEventRequest request) {
            return base.Channel.RemoteLogEventAsync(request);
        }
        
        /// <summary>
        /// Packs the source, numeric event ID, QlmEventType value, category and details. The enum
        /// value is copied as is, so an undefined numeric value cast to QlmEventType would also be
        /// stored.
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
        /// The only operation here with neither a request wrapper nor a header; the channel call
        /// returns a plain string task.
        /// </summary>
        public System.Threading.Tasks.Task<string> TestUrlAsync() {
            return base.Channel.TestUrlAsync();
        }
        
        /// <summary>
        /// Explicit member for activation key creation.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateActivationKeyResponse> QlmServiceSoap.CreateActivationKeyAsync(CreateActivationKeyRequest request) {
            return base.Channel.CreateActivationKeyAsync(request);
        }
        
        /// <summary>
        /// Here features is an int array, while the trial key and Ex4 methods below take features
        /// as a string. Callers moving between these overloads must convert the value themselves.
        /// </summary>
        public System.Threading.Tasks.Task<CreateActivationKeyResponse> CreateActivationKeyAsync(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID) {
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
        
        /// <summary>
        /// Explicit member for order creation.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateOrderResponse> QlmServiceSoap.CreateOrderAsync(CreateOrderRequest request) {
            return base.Channel.CreateOrderAsync(request);
        }
        
        /// <summary>
        /// Extends the CreateActivationKey parameters with expiryDate, expiryDuration, orderID and
        /// orderStatus. Both expiry values are always set, and this code does not choose between
        /// them or derive one from the other.
        /// </summary>
        public System.Threading.Tasks.Task<CreateOrderResponse> CreateOrderAsync(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus) {
            CreateOrderRequest inValue = new CreateOrderRequest();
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
            // The expiry DateTime and the integer duration are copied independently, so a caller
            // must supply a value for each even if only one matters to them.
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            inValue.orderID = orderID;
            inValue.orderStatus = orderStatus;
            return ((QlmServiceSoap)(this)).CreateOrderAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for computer-bound trial key creation.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateComputerBoundTrialKeyResponse> QlmServiceSoap.CreateComputerBoundTrialKeyAsync(CreateComputerBoundTrialKeyRequest request) {
            return base.Channel.CreateComputerBoundTrialKeyAsync(request);
        }
        
        /// <summary>
        /// Binds the trial to a machine through eComputerid and computerName. The features argument
        /// is a string here, and the strings are stored exactly as passed.
        /// </summary>
        public System.Threading.Tasks.Task<CreateComputerBoundTrialKeyResponse> CreateComputerBoundTrialKeyAsync(QlmSoapHeader QlmSoapHeader, string eComputerid, string computerName, int productID, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1) {
            CreateComputerBoundTrialKeyRequest inValue = new CreateComputerBoundTrialKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eComputerid = eComputerid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.email = email;
            inValue.features = features;
            inValue.affiliateID = affiliateID;
            inValue.userData1 = userData1;
            return ((QlmServiceSoap)(this)).CreateComputerBoundTrialKeyAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for the extended computer-bound trial key operation.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateComputerBoundTrialKeyExResponse> QlmServiceSoap.CreateComputerBoundTrialKeyExAsync(CreateComputerBoundTrialKeyExRequest request) {
            return base.Channel.CreateComputerBoundTrialKeyExAsync(request);
        }
        
        /// <summary>
        /// Identical to CreateComputerBoundTrialKeyAsync except for the trailing qlmVersion string,
        /// which it adds to the request.
        /// </summary>
        public System.Threading.Tasks.Task<CreateComputerBoundTrialKeyExResponse> CreateComputerBoundTrialKeyExAsync(QlmSoapHeader QlmSoapHeader, string eComputerid, string computerName, int productID, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, string qlmVersion) {
            CreateComputerBoundTrialKeyExRequest inValue = new CreateComputerBoundTrialKeyExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eComputerid = eComputerid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.email = email;
            inValue.features = features;
            inValue.affiliateID = affiliateID;
            inValue.userData1 = userData1;
            inValue.qlmVersion = qlmVersion;
            return ((QlmServiceSoap)(this)).CreateComputerBoundTrialKeyExAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for the fourth extended expiry-date key operation.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx4Response> QlmServiceSoap.CreateActivationKeyWithExpiryDateEx4Async(CreateActivationKeyWithExpiryDateEx4Request request) {
            return base.Channel.CreateActivationKeyWithExpiryDateEx4Async(request);
        }
        
        /// <summary>
        /// Packs eighteen values besides the header, the largest request in this group. The counts
        /// numKeysToCreate, quantity and numFloatingSeats, and the integer licenseModel, are copied
        /// with no range check or mapping.
        /// </summary>
        public System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx4Response> CreateActivationKeyWithExpiryDateEx4Async(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, int licenseModel) {
            CreateActivationKeyWithExpiryDateEx4Request inValue = new CreateActivationKeyWithExpiryDateEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.features = features;
            inValue.numKeysToCreate = numKeysToCreate;
            inValue.quantity = quantity;
            inValue.numFloatingSeats = numFloatingSeats;
            inValue.useMultipleActivationsKey = useMultipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.vendor = vendor;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            // The maintenance and generic flags are separate bools and are always sent; false is
            // transmitted, not omitted.
            inValue.maintenance = maintenance;
            inValue.generic = generic;
            inValue.licenseModel = licenseModel;
            return ((QlmServiceSoap)(this)).CreateActivationKeyWithExpiryDateEx4Async(inValue);
        }
        
        /// <summary>
        /// Explicit member for key creation from a bundled argument object.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateActivationKeyFromArgsResponse> QlmServiceSoap.CreateActivationKeyFromArgsAsync(CreateActivationKeyFromArgsRequest request) {
            return base.Channel.CreateActivationKeyFromArgsAsync(request);
        }
        
        /// <summary>
        /// Passes the QlmArguments reference through alongside the e-mail, without inspecting its
        /// contents. Every setting besides the e-mail travels inside that object.
        /// </summary>
        public System.Threading.Tasks.Task<CreateActivationKeyFromArgsResponse> CreateActivationKeyFromArgsAsync(QlmSoapHeader QlmSoapHeader, string eEmail, QlmArguments qlmArguments) {
            CreateActivationKeyFromArgsRequest inValue = new CreateActivationKeyFromArgsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.qlmArguments = qlmArguments;
            return ((QlmServiceSoap)(this)).CreateActivationKeyFromArgsAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for the third extended expiry-date key operation; it forwards the
        /// caller's request to the channel unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx3Response> QlmServiceSoap.CreateActivationKeyWithExpiryDateEx3Async(CreateActivationKeyWithExpiryDateEx3Request request) {
            return base.Channel.CreateActivationKeyWithExpiryDateEx3Async(request);
        }
    }
}
