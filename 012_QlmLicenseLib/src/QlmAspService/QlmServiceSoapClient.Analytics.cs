#pragma warning disable 1591

namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        /// <summary>
        /// Explicit implementation, reachable only through a QlmServiceSoap reference; the Advanced
        /// editor state hides it from normal IntelliSense listings. The channel's task is returned
        /// with no wrapping, so its result and any fault come straight from the channel.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.AnalyticsAddInstallResponse> QlmAspService.QlmServiceSoap.AnalyticsAddInstallAsync(QlmAspService.AnalyticsAddInstallRequest request) {
            return base.Channel.AnalyticsAddInstallAsync(request);
        }
        
        /// <summary>
        /// Copies each argument into the request field of the same name with no checks, so null
        /// strings and any numbers pass through unchanged into the outgoing message.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.AnalyticsAddInstallResponse> AnalyticsAddInstallAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion) {
            QlmAspService.AnalyticsAddInstallRequest inValue = new QlmAspService.AnalyticsAddInstallRequest();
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
            // The cast is needed because the one-argument method is implemented explicitly.
            // Without the cast, the call would find only this eleven-argument overload and would
            // not compile.
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsAddInstallAsync(inValue);
        }
        
        /// <summary>
        /// Request-object form of the extended add call, forwarded to the channel unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.AnalyticsAddInstallExResponse> QlmAspService.QlmServiceSoap.AnalyticsAddInstallExAsync(QlmAspService.AnalyticsAddInstallExRequest request) {
            return base.Channel.AnalyticsAddInstallExAsync(request);
        }
        
        /// <summary>
        /// Same packing as AnalyticsAddInstallAsync, plus three free-form customData strings copied
        /// into the request as given.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.AnalyticsAddInstallExResponse> AnalyticsAddInstallExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3) {
            QlmAspService.AnalyticsAddInstallExRequest inValue = new QlmAspService.AnalyticsAddInstallExRequest();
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
            // Goes through the interface cast for the same reason as the shorter add overload.
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsAddInstallExAsync(inValue);
        }
        
        /// <summary>
        /// Request-object form of the update call, forwarded to the channel unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.AnalyticsUpdateInstallResponse> QlmAspService.QlmServiceSoap.AnalyticsUpdateInstallAsync(QlmAspService.AnalyticsUpdateInstallRequest request) {
            return base.Channel.AnalyticsUpdateInstallAsync(request);
        }
        
        /// <summary>
        /// Unlike the add calls, this one takes eInstallID first and uses a parameter named
        /// softwareVersion rather than eSoftwareVersion. Callers moving between the two must match
        /// each name to its own request type.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.AnalyticsUpdateInstallResponse> AnalyticsUpdateInstallAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion) {
            QlmAspService.AnalyticsUpdateInstallRequest inValue = new QlmAspService.AnalyticsUpdateInstallRequest();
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
            // Reaches the explicit implementation above through the interface cast.
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsUpdateInstallAsync(inValue);
        }
        
        /// <summary>
        /// Request-object form of the extended update call, forwarded to the channel unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.AnalyticsUpdateInstallExResponse> QlmAspService.QlmServiceSoap.AnalyticsUpdateInstallExAsync(QlmAspService.AnalyticsUpdateInstallExRequest request) {
            return base.Channel.AnalyticsUpdateInstallExAsync(request);
        }
        
        /// <summary>
        /// Combines the update fields, including eInstallID, with the three customData strings of
        /// the extended add call.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.AnalyticsUpdateInstallExResponse> AnalyticsUpdateInstallExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3) {
            QlmAspService.AnalyticsUpdateInstallExRequest inValue = new QlmAspService.AnalyticsUpdateInstallExRequest();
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
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsUpdateInstallExAsync(inValue);
        }
        
        /// <summary>
        /// Request-object form of the remove call, forwarded to the channel unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.RemoveInstallResponse> QlmAspService.QlmServiceSoap.RemoveInstallAsync(QlmAspService.RemoveInstallRequest request) {
            return base.Channel.RemoveInstallAsync(request);
        }
        
        /// <summary>
        /// Sends only the header and eInstallID; no product or machine fields go with this request.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.RemoveInstallResponse> RemoveInstallAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eInstallID) {
            QlmAspService.RemoveInstallRequest inValue = new QlmAspService.RemoveInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            return ((QlmAspService.QlmServiceSoap)(this)).RemoveInstallAsync(inValue);
        }
        
        /// <summary>
        /// Request-object form of the last-accessed-date call, forwarded to the channel unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<QlmAspService.AnalyticsUpdateLastAccessedDateResponse> QlmAspService.QlmServiceSoap.AnalyticsUpdateLastAccessedDateAsync(QlmAspService.AnalyticsUpdateLastAccessedDateRequest request) {
            return base.Channel.AnalyticsUpdateLastAccessedDateAsync(request);
        }
        
        /// <summary>
        /// Has the same two-field shape as RemoveInstallAsync but builds a different request type,
        /// so the service receives it as a separate operation.
        /// </summary>
        public global::System.Threading.Tasks.Task<QlmAspService.AnalyticsUpdateLastAccessedDateResponse> AnalyticsUpdateLastAccessedDateAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eInstallID) {
            QlmAspService.AnalyticsUpdateLastAccessedDateRequest inValue = new QlmAspService.AnalyticsUpdateLastAccessedDateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            // The last of the interface casts; each public overload in this class ends the same
            // way, with no code between packing the request and sending it.
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsUpdateLastAccessedDateAsync(inValue);
        }
    }
}
#pragma warning restore 1591
