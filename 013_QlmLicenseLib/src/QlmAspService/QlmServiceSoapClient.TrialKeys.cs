/*
 * Wraps calls to a SOAP licensing service that create computer-bound trial keys and activation
 * keys, on top of a WCF ClientBase channel. Each operation has two members: an explicit
 * QlmServiceSoap implementation that takes a ready-made request message and passes it to
 * base.Channel, and a public overload that takes the fields one by one. The public overload copies
 * its arguments into a new request object and then calls the explicit member through the
 * interface, so every call reaches the channel by the same route. No state is kept between calls
 * beyond what ClientBase itself holds.
 */
namespace QlmAspService {
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// The EditorBrowsable Advanced attribute hides this message-object form from IntelliSense
        /// when advanced members are filtered out, so the field-by-field overload below is the one
        /// callers usually see.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateComputerBoundTrialKeyResponse> QlmServiceSoap.CreateComputerBoundTrialKeyAsync(CreateComputerBoundTrialKeyRequest request) {
            // The returned task comes straight from the channel and is not awaited here, so a
            // failure in the call shows up when the caller awaits the task, not in this method.
            return base.Channel.CreateComputerBoundTrialKeyAsync(request);
        }
        
        /// <summary>
        /// Each argument goes into the request field of the same name unchanged, and no value is
        /// checked here, so null strings or zero IDs reach the service as given.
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
            // Casting to QlmServiceSoap selects the explicit member above; without the cast,
            // overload resolution on the class would pick this public overload, which has a
            // different parameter list.
            return ((QlmServiceSoap)(this)).CreateComputerBoundTrialKeyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateComputerBoundTrialKeyExResponse> QlmServiceSoap.CreateComputerBoundTrialKeyExAsync(CreateComputerBoundTrialKeyExRequest request) {
            return base.Channel.CreateComputerBoundTrialKeyExAsync(request);
        }
        
        /// <summary>
        /// Takes the same arguments as CreateComputerBoundTrialKeyAsync, plus a trailing qlmVersion
        /// string that is copied into the request last.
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
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx4Response> QlmServiceSoap.CreateActivationKeyWithExpiryDateEx4Async(CreateActivationKeyWithExpiryDateEx4Request request) {
            return base.Channel.CreateActivationKeyWithExpiryDateEx4Async(request);
        }
        
        /// <summary>
        /// The widest overload in this class, with eighteen values besides the header; the Ex3
        /// overload takes the same list without the final licenseModel integer.
        /// </summary>
        public System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx4Response> CreateActivationKeyWithExpiryDateEx4Async(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, int licenseModel) {
            CreateActivationKeyWithExpiryDateEx4Request inValue = new CreateActivationKeyWithExpiryDateEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.features = features;
            // numKeysToCreate, quantity and numFloatingSeats are separate integers copied as
            // given, so their ranges and how they relate are left to the service.
            inValue.numKeysToCreate = numKeysToCreate;
            inValue.quantity = quantity;
            inValue.numFloatingSeats = numFloatingSeats;
            inValue.useMultipleActivationsKey = useMultipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.vendor = vendor;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            // expiryDate and expiryDuration are both sent on every call; this client does not
            // choose between them or check that they agree.
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            inValue.maintenance = maintenance;
            inValue.generic = generic;
            inValue.licenseModel = licenseModel;
            // Goes through the interface cast, just as the trial-key overloads do, so the request
            // reaches base.Channel by way of the explicit member.
            return ((QlmServiceSoap)(this)).CreateActivationKeyWithExpiryDateEx4Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateActivationKeyFromArgsResponse> QlmServiceSoap.CreateActivationKeyFromArgsAsync(CreateActivationKeyFromArgsRequest request) {
            return base.Channel.CreateActivationKeyFromArgsAsync(request);
        }
        
        /// <summary>
        /// Only the header, eEmail and qlmArguments are set; the QlmArguments reference is stored
        /// in the request as it is.
        /// </summary>
        public System.Threading.Tasks.Task<CreateActivationKeyFromArgsResponse> CreateActivationKeyFromArgsAsync(QlmSoapHeader QlmSoapHeader, string eEmail, QlmArguments qlmArguments) {
            CreateActivationKeyFromArgsRequest inValue = new CreateActivationKeyFromArgsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.qlmArguments = qlmArguments;
            return ((QlmServiceSoap)(this)).CreateActivationKeyFromArgsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx3Response> QlmServiceSoap.CreateActivationKeyWithExpiryDateEx3Async(CreateActivationKeyWithExpiryDateEx3Request request) {
            return base.Channel.CreateActivationKeyWithExpiryDateEx3Async(request);
        }
        
        /// <summary>
        /// Fills the same fields as the Ex4 overload in the same order, except that licenseModel is
        /// not set because the Ex3 request is built without it.
        /// </summary>
        public System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx3Response> CreateActivationKeyWithExpiryDateEx3Async(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic) {
            CreateActivationKeyWithExpiryDateEx3Request inValue = new CreateActivationKeyWithExpiryDateEx3Request();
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
            inValue.maintenance = maintenance;
            inValue.generic = generic;
            // The cast again sends the filled request through the explicit member, which hands it
            // to the channel.
            return ((QlmServiceSoap)(this)).CreateActivationKeyWithExpiryDateEx3Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx2Response> QlmServiceSoap.CreateActivationKeyWithExpiryDateEx2Async(CreateActivationKeyWithExpiryDateEx2Request request) {
            return base.Channel.CreateActivationKeyWithExpiryDateEx2Async(request);
        }
    }
}
