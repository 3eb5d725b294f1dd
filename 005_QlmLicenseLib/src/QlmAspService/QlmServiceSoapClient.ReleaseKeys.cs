/*
 * A client for a SOAP service that wraps each operation in two methods. A public method takes
 * loose arguments, copies them into a new request object and calls the matching operation through
 * the QlmServiceSoap interface. The explicit interface implementation then passes that request
 * unchanged to base.Channel, the channel proxy that ClientBase supplies, which handles
 * serialization and transport. The ReleaseKey family grows one argument per variant, and every
 * variant repeats the same assignments before adding its own.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ServiceModel;
using System.Threading.Tasks;

namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <remarks/>
        public global::System.Threading.Tasks.Task<GetLatestVersionResponse> GetLatestVersionAsync(QlmSoapHeader
                QlmSoapHeader, int productID, int majorVersion, int minorVersion) {
            // Nothing is validated here: null strings, a null header or any version numbers are
            // copied into the request exactly as given and left for the service to judge.
            GetLatestVersionRequest inValue = new GetLatestVersionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            // The cast is required because the one-argument overload is an explicit interface
            // member with no public name, so without it overload resolution finds no matching
            // method and the call does not compile.
            return ((QlmServiceSoap)(this)).GetLatestVersionAsync(inValue);
        }
        
        /// <summary>
        /// Hidden from normal editor listings so callers see only the loose-argument overload, this
        /// forwards the request to the channel and returns its task without awaiting it, so any
        /// failure surfaces through that task or the channel.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<GetProductFeaturesResponse> QlmAspService.QlmServiceSoap.GetProductFeaturesAsync(GetProductFeaturesRequest request) {
            return base.Channel.GetProductFeaturesAsync(request);
        }
        
        /// <remarks/>
        public global::System.Threading.Tasks.Task<GetProductFeaturesResponse> GetProductFeaturesAsync(QlmSoapHeader
                QlmSoapHeader, string eProductName, int productID, int majorVersion, int minorVersion) {
            // Same packing pattern as the version lookup, with the product name added to the id
            // and version pair.
            GetProductFeaturesRequest inValue = new GetProductFeaturesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProductName = eProductName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).GetProductFeaturesAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<ReleaseKeyResponse> QlmAspService.QlmServiceSoap.ReleaseKeyAsync(ReleaseKeyRequest request) {
            // Every ReleaseKey variant below has one of these forwarding members, each bound to
            // its own request and response types, so a new variant needs both halves.
            return base.Channel.ReleaseKeyAsync(request);
        }
        
        /// <summary>
        /// Base release call identified by a field name, its value and a computer id; each later
        /// variant keeps these three and adds one argument, with Ex adding computerKey, Ex2
        /// logRelease, Ex3 useActivationCount and Ex4 adminMode.
        /// </summary>
        public global::System.Threading.Tasks.Task<ReleaseKeyResponse> ReleaseKeyAsync(QlmSoapHeader QlmSoapHeader, string
                fieldName, string eFieldValue, string computerID) {
            ReleaseKeyRequest inValue = new ReleaseKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            return ((QlmServiceSoap)(this)).ReleaseKeyAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<ReleaseKeyExResponse> QlmAspService.QlmServiceSoap.ReleaseKeyExAsync(ReleaseKeyExRequest request) {
            return base.Channel.ReleaseKeyExAsync(request);
        }
        
        public global::System.Threading.Tasks.Task<ReleaseKeyExResponse> ReleaseKeyExAsync(QlmSoapHeader QlmSoapHeader,
                string fieldName, string eFieldValue, string computerID, string computerKey) {
            // Identical to ReleaseKeyAsync apart from computerKey, which gets its own field in a
            // separate request type.
            ReleaseKeyExRequest inValue = new ReleaseKeyExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            return ((QlmServiceSoap)(this)).ReleaseKeyExAsync(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<ReleaseKeyEx2Response> QlmAspService.QlmServiceSoap.ReleaseKeyEx2Async(ReleaseKeyEx2Request request) {
            return base.Channel.ReleaseKeyEx2Async(request);
        }
        
        public global::System.Threading.Tasks.Task<ReleaseKeyEx2Response> ReleaseKeyEx2Async(QlmSoapHeader QlmSoapHeader,
                string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease) {
            // The bool is always written, so false is sent explicitly rather than left out of the
            // request.
            ReleaseKeyEx2Request inValue = new ReleaseKeyEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            inValue.logRelease = logRelease;
            return ((QlmServiceSoap)(this)).ReleaseKeyEx2Async(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<ReleaseKeyEx3Response> QlmAspService.QlmServiceSoap.ReleaseKeyEx3Async(ReleaseKeyEx3Request request) {
            return base.Channel.ReleaseKeyEx3Async(request);
        }
        
        public global::System.Threading.Tasks.Task<ReleaseKeyEx3Response> ReleaseKeyEx3Async(QlmSoapHeader QlmSoapHeader,
                string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount) {
            // Carries both flags; setting useActivationCount has no effect on the earlier variants
            // because their request types have no such field.
            ReleaseKeyEx3Request inValue = new ReleaseKeyEx3Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            inValue.logRelease = logRelease;
            inValue.useActivationCount = useActivationCount;
            return ((QlmServiceSoap)(this)).ReleaseKeyEx3Async(inValue);
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<ReleaseKeyEx4Response> QlmAspService.QlmServiceSoap.ReleaseKeyEx4Async(ReleaseKeyEx4Request request) {
            return base.Channel.ReleaseKeyEx4Async(request);
        }
        
        public global::System.Threading.Tasks.Task<ReleaseKeyEx4Response> ReleaseKeyEx4Async(QlmSoapHeader QlmSoapHeader,
                string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode) {
            // The widest form, setting all eight fields; its adminMode flag goes only to the
            // service, since nothing in this client reads it.
            ReleaseKeyEx4Request inValue = new ReleaseKeyEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            inValue.logRelease = logRelease;
            inValue.useActivationCount = useActivationCount;
            inValue.adminMode = adminMode;
            return ((QlmServiceSoap)(this)).ReleaseKeyEx4Async(inValue);
        }
    }
}
