/*
 * Client proxy methods that send install-analytics requests to a SOAP service through the channel
 * inherited from WCF's ClientBase. Most operations come in two forms: an explicit interface method
 * that passes a ready-made request object straight to base.Channel, and a public overload that
 * copies loose arguments, header first, into a new request object and routes it through that
 * interface method. Every method returns the channel's task as is, so awaiting and error handling
 * are left to the caller.
 */
namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// EditorBrowsableState.Advanced hides this request-object form from IntelliSense by
        /// default, so callers normally see the public parameter overload below it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsAddInstallExResponse> QlmServiceSoap.AnalyticsAddInstallExAsync(AnalyticsAddInstallExRequest request) {
            // This is where each AnalyticsAddInstallEx call reaches the channel; the public
            // overload below ends up here too.
            return base.Channel.AnalyticsAddInstallExAsync(request);
        }
        
        /// <summary>
        /// Each argument is copied unchanged into a field of the same name, including the three
        /// customData strings and the trial flag, so null strings are passed on as given. Note that
        /// this request names its version field eSoftwareVersion, while the update requests use
        /// softwareVersion.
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
            inValue.customData1 = customData1;
            inValue.customData2 = customData2;
            inValue.customData3 = customData3;
            // The cast is required because the explicit interface member cannot be called on the
            // class type. Without it, this call would not match the request-object method, and the
            // code would not compile.
            return ((QlmServiceSoap)(this)).AnalyticsAddInstallExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsUpdateInstallResponse> QlmServiceSoap.AnalyticsUpdateInstallAsync(AnalyticsUpdateInstallRequest request) {
            return base.Channel.AnalyticsUpdateInstallAsync(request);
        }
        
        /// <summary>
        /// Sends the same machine, key, product and version fields as the Ex variant, plus
        /// eInstallID to select the install record, but carries no customData fields.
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
            // Goes through the interface form like the other overloads, so any change to channel
            // forwarding belongs in the explicit method above.
            return ((QlmServiceSoap)(this)).AnalyticsUpdateInstallAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsUpdateInstallExResponse> QlmServiceSoap.AnalyticsUpdateInstallExAsync(AnalyticsUpdateInstallExRequest request) {
            return base.Channel.AnalyticsUpdateInstallExAsync(request);
        }
        
        /// <summary>
        /// Sets the same fields as AnalyticsUpdateInstallAsync in the same order, plus customData1
        /// to customData3, and maps to its own request and response types.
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
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RemoveInstallResponse> QlmServiceSoap.RemoveInstallAsync(RemoveInstallRequest request) {
            return base.Channel.RemoveInstallAsync(request);
        }
        
        /// <summary>
        /// Carries only the header and eInstallID. RemoveInstall and AnalyticsRemoveInstall use
        /// separate request types and separate channel operations even though their arguments are
        /// identical.
        /// </summary>
        public System.Threading.Tasks.Task<RemoveInstallResponse> RemoveInstallAsync(QlmSoapHeader QlmSoapHeader, string eInstallID) {
            RemoveInstallRequest inValue = new RemoveInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            return ((QlmServiceSoap)(this)).RemoveInstallAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateResponse> QlmServiceSoap.AnalyticsUpdateLastAccessedDateAsync(AnalyticsUpdateLastAccessedDateRequest request) {
            return base.Channel.AnalyticsUpdateLastAccessedDateAsync(request);
        }
        
        /// <summary>
        /// Sends just the header and eInstallID. Unlike the update methods, it passes no version or
        /// machine details.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateResponse> AnalyticsUpdateLastAccessedDateAsync(QlmSoapHeader QlmSoapHeader, string eInstallID) {
            AnalyticsUpdateLastAccessedDateRequest inValue = new AnalyticsUpdateLastAccessedDateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            return ((QlmServiceSoap)(this)).AnalyticsUpdateLastAccessedDateAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsRemoveInstallResponse> QlmServiceSoap.AnalyticsRemoveInstallAsync(AnalyticsRemoveInstallRequest request) {
            return base.Channel.AnalyticsRemoveInstallAsync(request);
        }
        
        /// <summary>
        /// Has the same argument shape as RemoveInstallAsync but goes to the AnalyticsRemoveInstall
        /// operation, so swapping the two calls would reach a different service method.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsRemoveInstallResponse> AnalyticsRemoveInstallAsync(QlmSoapHeader QlmSoapHeader, string eInstallID) {
            AnalyticsRemoveInstallRequest inValue = new AnalyticsRemoveInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            return ((QlmServiceSoap)(this)).AnalyticsRemoveInstallAsync(inValue);
        }
        
        /// <summary>
        /// Unlike the operations above, this one has no parameter overload and is public rather
        /// than an explicit interface member. The caller must therefore build the request,
        /// including its header, before calling.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsGetAllInstallsResponse> AnalyticsGetAllInstallsAsync(AnalyticsGetAllInstallsRequest request) {
            return base.Channel.AnalyticsGetAllInstallsAsync(request);
        }
    }
}
