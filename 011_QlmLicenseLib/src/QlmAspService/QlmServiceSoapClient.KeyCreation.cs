/*
 * Wraps several key-creation and order operations of a SOAP service in task-returning methods on a
 * partial WCF client. Each public overload takes loose arguments and copies them one-to-one into a
 * fresh request message. It then calls the matching explicit QlmServiceSoap member through a cast
 * of this. That member hands the request to base.Channel, the proxy that ClientBase supplies, so
 * every call here ends on the one channel the client owns. No value is checked, converted or
 * defaulted on the way, so whatever the caller passes, null included, is what the request carries.
 */
namespace QlmAspService
{
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {

        /// <summary>
        /// This service consumer method doesn't match a WebMethod in the ASMX web service, because the "soap12" binding is currently not supported.
        /// </summary>
        public System.Threading.Tasks.Task<CreateActivationKeyResponse> CreateActivationKeyAsync(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID)
        {
            // A new request object is built on every call, so concurrent calls share no message
            // state; only the channel inherited from ClientBase is common to them.
            CreateActivationKeyRequest inValue = new CreateActivationKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            // Here features is an int array, as in CreateOrderAsync, but the trial-key and Ex4
            // requests take it as a string; each overload passes it through in the type its
            // request declares, with no conversion.
            inValue.features = features;
            inValue.quantity = quantity;
            inValue.useMultipleActivationsKey = useMultipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.vendor = vendor;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            // Explicitly implemented interface members are reachable only through the interface
            // type, so the cast is what selects the request-based member. The returned task is not
            // awaited here; the caller receives it directly.
            return ((QlmServiceSoap)(this)).CreateActivationKeyAsync(inValue);
        }

        /// <summary>
        /// EditorBrowsable Advanced keeps this request-based member out of ordinary IntelliSense
        /// listings, steering callers toward the overload with separate arguments.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateOrderResponse> QlmServiceSoap.CreateOrderAsync(CreateOrderRequest request)
        {
            // base.Channel is the channel proxy that ClientBase provides for the QlmServiceSoap
            // contract; the request object is handed to it as it is.
            return base.Channel.CreateOrderAsync(request);
        }

        /// <summary>
        /// Takes the same arguments as CreateActivationKeyAsync plus expiry and order fields, and
        /// copies them into a CreateOrderRequest the same way.
        /// </summary>
        public System.Threading.Tasks.Task<CreateOrderResponse> CreateOrderAsync(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus)
        {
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
            // expiryDate is a DateTime value, so the request always carries some date; a caller
            // with no real date still sends whatever it passed, for example default(DateTime).
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            inValue.orderID = orderID;
            // orderStatus travels as a plain int; this method gives its values no meaning.
            inValue.orderStatus = orderStatus;
            return ((QlmServiceSoap)(this)).CreateOrderAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateComputerBoundTrialKeyResponse> QlmServiceSoap.CreateComputerBoundTrialKeyAsync(CreateComputerBoundTrialKeyRequest request)
        {
            // As with the other explicit members, the request reaches the channel unchanged.
            return base.Channel.CreateComputerBoundTrialKeyAsync(request);
        }

        /// <summary>
        /// This service consumer method doesn't match a WebMethod in the ASMX web service, because the "soap12" binding is currently not supported.
        /// </summary>
        public System.Threading.Tasks.Task<CreateComputerBoundTrialKeyResponse> CreateComputerBoundTrialKeyAsync(QlmSoapHeader QlmSoapHeader, string eComputerid, string computerName, int productID, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1)
        {
            // Unlike the activation-key overloads, this one takes a computer identifier and
            // computer name instead of eEmail, and receives features as a string.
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

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateComputerBoundTrialKeyExResponse> QlmServiceSoap.CreateComputerBoundTrialKeyExAsync(CreateComputerBoundTrialKeyExRequest request)
        {
            // Forwards the Ex request to the channel exactly as the non-Ex trial-key member does.
            return base.Channel.CreateComputerBoundTrialKeyExAsync(request);
        }

        /// <summary>
        /// This service consumer method doesn't match a WebMethod in the ASMX web service, because the "soap12" binding is currently not supported.
        /// </summary>
        public System.Threading.Tasks.Task<CreateComputerBoundTrialKeyExResponse> CreateComputerBoundTrialKeyExAsync(QlmSoapHeader QlmSoapHeader, string eComputerid, string computerName, int productID, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, string qlmVersion)
        {
            // Identical to the CreateComputerBoundTrialKeyAsync overload except that qlmVersion is
            // also copied into the request.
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
        System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx4Response> QlmServiceSoap.CreateActivationKeyWithExpiryDateEx4Async(CreateActivationKeyWithExpiryDateEx4Request request)
        {
            // Forwards the Ex4 request to the channel with no change.
            return base.Channel.CreateActivationKeyWithExpiryDateEx4Async(request);
        }

        /// <summary>
        /// This service consumer method doesn't match a WebMethod in the ASMX web service, because the "soap12" binding is currently not supported.
        /// </summary>
        public System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx4Response> CreateActivationKeyWithExpiryDateEx4Async(QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion, string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, int licenseModel)
        {
            // Nineteen arguments map field by field onto the request. Several sit side by side
            // with the same type, such as numKeysToCreate, quantity and numFloatingSeats, or
            // maintenance and generic. Swapping two of them at a call site still compiles and
            // sends the wrong values, so named arguments are safer when callers change.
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
            inValue.maintenance = maintenance;
            inValue.generic = generic;
            inValue.licenseModel = licenseModel;
            return ((QlmServiceSoap)(this)).CreateActivationKeyWithExpiryDateEx4Async(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateActivationKeyFromArgsResponse> QlmServiceSoap.CreateActivationKeyFromArgsAsync(CreateActivationKeyFromArgsRequest request)
        {
            // Same forwarding as the members above; nothing is added to the request.
            return base.Channel.CreateActivationKeyFromArgsAsync(request);
        }

        /// <summary>
        /// This service consumer method doesn't match a WebMethod in the ASMX web service, because the "soap12" binding is currently not supported.
        /// </summary>
        public System.Threading.Tasks.Task<CreateActivationKeyFromArgsResponse> CreateActivationKeyFromArgsAsync(QlmSoapHeader QlmSoapHeader, string eEmail, QlmArguments qlmArguments)
        {
            // Here the settings travel as one QlmArguments object rather than as separate
            // parameters.
            CreateActivationKeyFromArgsRequest inValue = new CreateActivationKeyFromArgsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            // The reference is stored as given, not copied, so the request and the caller share
            // the same QlmArguments instance.
            inValue.qlmArguments = qlmArguments;
            return ((QlmServiceSoap)(this)).CreateActivationKeyFromArgsAsync(inValue);
        }
    }
}
