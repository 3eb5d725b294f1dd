/*
 * Wraps six license activation and reactivation operations of a SOAP service in a WCF client. Each
 * operation comes as a pair of methods. A public method takes loose arguments, copies each one
 * unchanged into a new request message object, and passes it on. An explicit interface
 * implementation then hands that message to the channel supplied by ClientBase and returns the
 * channel's task without awaiting it. No argument is checked or changed on the client side, so
 * nulls and any integer values reach the request exactly as given.
 */
namespace QlmAspService {
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <remarks/>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyForUserEx5Response> QlmServiceSoap.ActivateKeyForUserEx5Async(ActivateKeyForUserEx5Request a) {
            // Because this is an explicit interface implementation, it can be called only through
            // a QlmServiceSoap reference. The attribute above keeps it out of normal editor
            // listings. It does no work of its own beyond forwarding the already built request to
            // base.Channel, and the same holds for every explicit implementation in this class.
            return base.Channel.ActivateKeyForUserEx5Async(a);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<ActivateKeyForUserEx5Response> ActivateKeyForUserEx5Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount, string enforceProductProperties) {
            // A fresh request object is built on every call, so concurrent calls through one
            // client never share a message instance.
            ActivateKeyForUserEx5Request inValue = new ActivateKeyForUserEx5Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.email = email;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.computerType = computerType;
            inValue.privacyConsent = privacyConsent;
            inValue.clientVersion = clientVersion;
            inValue.incrementActivationCount = incrementActivationCount;
            inValue.enforceProductProperties = enforceProductProperties;
            // The cast to the interface is what reaches the explicit implementation above. Without
            // it, the call through the class type would find no overload that takes a single
            // request object and would not compile. The same pattern ends every public method in
            // this class.
            return ((QlmServiceSoap)(this)).ActivateKeyForUserEx5Async(inValue);
        }

        /// <remarks/>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateLicenseKeyFromArgsResponse> QlmServiceSoap.ActivateLicenseKeyFromArgsAsync(ActivateLicenseKeyFromArgsRequest a) {
            return base.Channel.ActivateLicenseKeyFromArgsAsync(a);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<ActivateLicenseKeyFromArgsResponse> ActivateLicenseKeyFromArgsAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, QlmArguments qlmArguments) {
            // Unlike the Ex5 call, which takes each activation detail as its own parameter, this
            // request carries only the header and the key. Everything else travels inside the
            // single qlmArguments value, assigned as is.
            ActivateLicenseKeyFromArgsRequest inValue = new ActivateLicenseKeyFromArgsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.qlmArguments = qlmArguments;
            return ((QlmServiceSoap)(this)).ActivateLicenseKeyFromArgsAsync(inValue);
        }

        /// <remarks/>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReactivateLicenseResponse> QlmServiceSoap.ReactivateLicenseAsync(ReactivateLicenseRequest a) {
            return base.Channel.ReactivateLicenseAsync(a);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<ReactivateLicenseResponse> ReactivateLicenseAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion) {
            // This is the smallest reactivation request: the header, key, pcid, product ID and
            // major and minor version. The Ex form adds clientVersion, and the Ex2 form adds
            // computerName and qlmVersion on top of that.
            ReactivateLicenseRequest inValue = new ReactivateLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.pcid = pcid;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).ReactivateLicenseAsync(inValue);
        }

        /// <remarks/>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReactivateLicenseExResponse> QlmServiceSoap.ReactivateLicenseExAsync(ReactivateLicenseExRequest a) {
            return base.Channel.ReactivateLicenseExAsync(a);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<ReactivateLicenseExResponse> ReactivateLicenseExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion, string clientVersion) {
            // This request has the same fields as ReactivateLicense plus clientVersion, which is
            // set last. Field assignment order has no effect because the object is only read once
            // it is sent.
            ReactivateLicenseExRequest inValue = new ReactivateLicenseExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.pcid = pcid;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.clientVersion = clientVersion;
            return ((QlmServiceSoap)(this)).ReactivateLicenseExAsync(inValue);
        }

        /// <remarks/>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReactivateLicenseEx2Response> QlmServiceSoap.ReactivateLicenseEx2Async(ReactivateLicenseEx2Request a) {
            return base.Channel.ReactivateLicenseEx2Async(a);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<ReactivateLicenseEx2Response> ReactivateLicenseEx2Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion, string qlmVersion) {
            // This is the widest reactivation request. It adds computerName and qlmVersion to the
            // Ex fields, with the values placed into the request under the same names as the
            // parameters.
            ReactivateLicenseEx2Request inValue = new ReactivateLicenseEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.clientVersion = clientVersion;
            inValue.qlmVersion = qlmVersion;
            return ((QlmServiceSoap)(this)).ReactivateLicenseEx2Async(inValue);
        }

        /// <remarks/>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyByFieldResponse> QlmServiceSoap.ActivateKeyByFieldAsync(ActivateKeyByFieldRequest a) {
            return base.Channel.ActivateKeyByFieldAsync(a);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<ActivateKeyByFieldResponse> ActivateKeyByFieldAsync(QlmSoapHeader QlmSoapHeader, string eFieldName, string fieldValue, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType) {
            // This request identifies the license by a field name and value pair instead of an
            // activation key. It otherwise carries the Ex5 user and machine details, but it has no
            // privacyConsent, clientVersion, incrementActivationCount or enforceProductProperties
            // fields.
            ActivateKeyByFieldRequest inValue = new ActivateKeyByFieldRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFieldName = eFieldName;
            inValue.fieldValue = fieldValue;
            inValue.email = email;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.computerType = computerType;
            // As with the other operations, the returned task is passed back without awaiting it.
            // Any result or service fault therefore appears only when the caller awaits the task.
            return ((QlmServiceSoap)(this)).ActivateKeyByFieldAsync(inValue);
        }
    }
}
