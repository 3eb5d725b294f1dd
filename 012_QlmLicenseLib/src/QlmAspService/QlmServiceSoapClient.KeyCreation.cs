/*
 * Gives a SOAP client calls that create orders, trial keys and activation keys, each exposed in
 * two forms. An explicit interface member takes a complete request object and hands it unchanged
 * to the channel supplied by the ClientBase base class. A public overload takes the same data as
 * separate arguments, copies each one into a new request object, and then calls the explicit
 * member through an interface cast. Every call therefore reaches the service along the same path,
 * whichever form the caller uses.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// The Advanced setting only affects editor listings: IntelliSense may hide this member,
        /// depending on its settings. It does not change how the member behaves at run time.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<CreateOrderResponse> QlmServiceSoap.CreateOrderAsync(CreateOrderRequest request) {
            // Passes the request to the channel untouched and returns the channel's task as it is.
            // No step here reads or checks any field.
            return base.Channel.CreateOrderAsync(request);
        }
        
        /// <summary>
        /// Each argument is copied into the request member of the same name, with no checks. A null
        /// string or null array is sent as given, and so is a zero or negative number. Here
        /// features is an int array, but the other methods in this class take features as a string.
        /// </summary>
        public global::System.Threading.Tasks.Task<CreateOrderResponse> CreateOrderAsync(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus) {
            // A new request is built on every call, so concurrent calls share no request state.
            QlmAspService.CreateOrderRequest inValue = new QlmAspService.CreateOrderRequest();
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
            // DateTime is a value type, so expiryDate can never be null. The caller must supply
            // some date even when relying on expiryDuration.
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            inValue.orderID = orderID;
            inValue.orderStatus = orderStatus;
            // The cast is required because the request-object overload is an explicit interface
            // member. A plain call on this would not resolve to it.
            return ((QlmAspService.QlmServiceSoap)(this)).CreateOrderAsync(inValue);
        }
        
        /// <summary>
        /// Same pass-through pattern as the order call, this time for the computer-bound trial key
        /// request.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<CreateComputerBoundTrialKeyResponse> QlmServiceSoap.CreateComputerBoundTrialKeyAsync(CreateComputerBoundTrialKeyRequest request) {
            return base.Channel.CreateComputerBoundTrialKeyAsync(request);
        }
        
        /// <summary>
        /// The computer name and id both travel as plain strings, alongside the header and product
        /// fields.
        /// </summary>
        public global::System.Threading.Tasks.Task<CreateComputerBoundTrialKeyResponse> CreateComputerBoundTrialKeyAsync(QlmSoapHeader QlmSoapHeader, string eComputerid, string computerName, int productID, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1) {
            QlmAspService.CreateComputerBoundTrialKeyRequest inValue = new QlmAspService.CreateComputerBoundTrialKeyRequest();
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
            // Routes through the interface member, so this overload and direct request callers
            // share one path to the channel.
            return ((QlmAspService.QlmServiceSoap)(this)).CreateComputerBoundTrialKeyAsync(inValue);
        }
        
        /// <summary>
        /// The Ex request is the trial key request plus a single extra member, qlmVersion.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<CreateComputerBoundTrialKeyExResponse> QlmServiceSoap.CreateComputerBoundTrialKeyExAsync(CreateComputerBoundTrialKeyExRequest request) {
            return base.Channel.CreateComputerBoundTrialKeyExAsync(request);
        }
        
        /// <summary>
        /// Apart from the trailing qlmVersion argument, the parameter list matches the non-Ex trial
        /// key overload one for one.
        /// </summary>
        public global::System.Threading.Tasks.Task<CreateComputerBoundTrialKeyExResponse> CreateComputerBoundTrialKeyExAsync(QlmSoapHeader QlmSoapHeader, string eComputerid, string computerName, int productID, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, string qlmVersion) {
            QlmAspService.CreateComputerBoundTrialKeyExRequest inValue = new QlmAspService.CreateComputerBoundTrialKeyExRequest();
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
            return ((QlmAspService.QlmServiceSoap)(this)).CreateComputerBoundTrialKeyExAsync(inValue);
        }
        
        /// <summary>
        /// Pass-through for the Ex4 activation key request.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx4Response> QlmServiceSoap.CreateActivationKeyWithExpiryDateEx4Async(CreateActivationKeyWithExpiryDateEx4Request request) {
            return base.Channel.CreateActivationKeyWithExpiryDateEx4Async(request);
        }
        
        /// <summary>
        /// This overload takes the most arguments in the class, 19 in all. Beyond the order fields
        /// it adds numKeysToCreate, numFloatingSeats, maintenance, generic and licenseModel, and it
        /// takes features as a string.
        /// </summary>
        public global::System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx4Response> CreateActivationKeyWithExpiryDateEx4Async(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, int licenseModel) {
            QlmAspService.CreateActivationKeyWithExpiryDateEx4Request inValue = new QlmAspService.CreateActivationKeyWithExpiryDateEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.features = features;
            // numKeysToCreate and quantity are separate members and are copied independently.
            // Neither one is derived from the other here.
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
            inValue.maintenance = maintenance;
            inValue.generic = generic;
            // licenseModel is sent as a raw int, and nothing here limits its range.
            inValue.licenseModel = licenseModel;
            return ((QlmAspService.QlmServiceSoap)(this)).CreateActivationKeyWithExpiryDateEx4Async(inValue);
        }
        
        /// <summary>
        /// Pass-through for the request that carries its settings in a single QlmArguments object.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<CreateActivationKeyFromArgsResponse> QlmServiceSoap.CreateActivationKeyFromArgsAsync(CreateActivationKeyFromArgsRequest request) {
            return base.Channel.CreateActivationKeyFromArgsAsync(request);
        }
        
        /// <summary>
        /// Only the header, eEmail and the arguments object are copied. Whatever the QlmArguments
        /// object holds goes along as one value.
        /// </summary>
        public global::System.Threading.Tasks.Task<CreateActivationKeyFromArgsResponse> CreateActivationKeyFromArgsAsync(QlmSoapHeader QlmSoapHeader, string eEmail, QlmArguments qlmArguments) {
            QlmAspService.CreateActivationKeyFromArgsRequest inValue = new QlmAspService.CreateActivationKeyFromArgsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.qlmArguments = qlmArguments;
            return ((QlmAspService.QlmServiceSoap)(this)).CreateActivationKeyFromArgsAsync(inValue);
        }
        
        /// <summary>
        /// For Ex3, the class exposes only this request-object form, so callers must build the
        /// request object themselves.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx3Response> QlmServiceSoap.CreateActivationKeyWithExpiryDateEx3Async(CreateActivationKeyWithExpiryDateEx3Request request) {
            // Like the other explicit members, this returns the channel's task directly, with no
            // wrapping.
            return base.Channel.CreateActivationKeyWithExpiryDateEx3Async(request);
        }
    }
}
