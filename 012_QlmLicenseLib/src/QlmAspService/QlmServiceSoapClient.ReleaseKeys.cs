/*
 * Wraps the remote license service's key-release and product-query operations in task-returning
 * calls on a client channel, with compiler warning 1591 for missing XML documentation comments
 * switched off for the file and restored at its end. Each public overload copies its loose
 * arguments into a request object and then calls, through the service interface, a hidden explicit
 * implementation that passes the request straight to the underlying channel. The four ReleaseKey
 * variants form a ladder in which each one carries every field of the one before plus one more:
 * computerKey, then logRelease, then useActivationCount, then adminMode.
 */
#pragma warning disable 1591

namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Takes the header and version numbers and packs them into a request object without
        /// checking them, so a null header or any integer reaches the service unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<GetLatestVersionResponse> GetLatestVersionAsync(QlmSoapHeader QlmSoapHeader, int productID, int majorVersion, int minorVersion) {
            GetLatestVersionRequest inValue = new GetLatestVersionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            // The cast is needed because the request-taking method is an explicit interface
            // member, reachable only through an interface reference; without it the call would not
            // compile, since no public overload accepts a request object.
            return ((QlmServiceSoap)(this)).GetLatestVersionAsync(inValue);
        }
        
        /// <summary>
        /// Marking the member Advanced lets editors hide the request-object form from completion
        /// lists, steering callers to the flat overload below it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetProductFeaturesResponse> QlmServiceSoap.GetProductFeaturesAsync(GetProductFeaturesRequest request) {
            // Channel is the proxy that the base client class builds for the interface, so the
            // request is sent over the client's configured binding and endpoint, and the returned
            // task stands for the service's reply.
            return base.Channel.GetProductFeaturesAsync(request);
        }
        
        /// <summary>
        /// Follows the same pattern as the version lookup, adding eProductName; the string is
        /// copied as given, null included.
        /// </summary>
        public System.Threading.Tasks.Task<GetProductFeaturesResponse> GetProductFeaturesAsync(QlmSoapHeader QlmSoapHeader, string eProductName, int productID, int majorVersion, int minorVersion) {
            GetProductFeaturesRequest inValue = new GetProductFeaturesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProductName = eProductName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).GetProductFeaturesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReleaseKeyResponse> QlmServiceSoap.ReleaseKeyAsync(ReleaseKeyRequest request) {
            return base.Channel.ReleaseKeyAsync(request);
        }
        
        /// <summary>
        /// The smallest release call, sending only the lookup field name, its value and the
        /// computer id; a caller needing more of the request's fields must use one of the later
        /// variants.
        /// </summary>
        public System.Threading.Tasks.Task<ReleaseKeyResponse> ReleaseKeyAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID) {
            ReleaseKeyRequest inValue = new ReleaseKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            return ((QlmServiceSoap)(this)).ReleaseKeyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReleaseKeyExResponse> QlmServiceSoap.ReleaseKeyExAsync(ReleaseKeyExRequest request) {
            return base.Channel.ReleaseKeyExAsync(request);
        }
        
        /// <summary>
        /// Same as the plain release with one more field, computerKey, which is copied into the
        /// request unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<ReleaseKeyExResponse> ReleaseKeyExAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID, string computerKey) {
            ReleaseKeyExRequest inValue = new ReleaseKeyExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            return ((QlmServiceSoap)(this)).ReleaseKeyExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReleaseKeyEx2Response> QlmServiceSoap.ReleaseKeyEx2Async(ReleaseKeyEx2Request request) {
            return base.Channel.ReleaseKeyEx2Async(request);
        }
        
        /// <summary>
        /// Adds the logRelease flag to the fields of the previous variant; false is sent
        /// explicitly, because the request holds a plain bool that is always sent.
        /// </summary>
        public System.Threading.Tasks.Task<ReleaseKeyEx2Response> ReleaseKeyEx2Async(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease) {
            ReleaseKeyEx2Request inValue = new ReleaseKeyEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerID = computerID;
            inValue.computerKey = computerKey;
            inValue.logRelease = logRelease;
            return ((QlmServiceSoap)(this)).ReleaseKeyEx2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReleaseKeyEx3Response> QlmServiceSoap.ReleaseKeyEx3Async(ReleaseKeyEx3Request request) {
            return base.Channel.ReleaseKeyEx3Async(request);
        }
        
        /// <summary>
        /// Adds useActivationCount on top of the previous variant, so the two flags are sent
        /// together in one request.
        /// </summary>
        public System.Threading.Tasks.Task<ReleaseKeyEx3Response> ReleaseKeyEx3Async(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount) {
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
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReleaseKeyEx4Response> QlmServiceSoap.ReleaseKeyEx4Async(ReleaseKeyEx4Request request) {
            return base.Channel.ReleaseKeyEx4Async(request);
        }
        
        /// <summary>
        /// The widest release call, sending every field of the earlier variants plus adminMode, for
        /// example a call with logRelease true, useActivationCount false and adminMode true sends
        /// exactly those three values.
        /// </summary>
        public System.Threading.Tasks.Task<ReleaseKeyEx4Response> ReleaseKeyEx4Async(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode) {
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

#pragma warning restore 1591
