/*
 * Wraps the install-tracking operations of the QLM SOAP service so callers can pass plain
 * arguments instead of building request messages. Each public overload copies its arguments into a
 * request object and then calls the matching explicit interface member, which hands that request
 * to the ClientBase channel and returns its task. The channel is the state these members share. No
 * call order is enforced between them, and nothing in this class checks its arguments.
 */
namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        /// <summary>
        /// Builds an AddInstallRequest from its arguments and returns the service task without
        /// awaiting it. Strings, including null ones, are stored exactly as given. The boolean
        /// trial flag and both version numbers are stored by value, so a call with majorVersion 2
        /// and minorVersion 5 sends 2 and 5 unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AddInstallResponse> AddInstallAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion) {
            // A new request object is created on each call, so two concurrent calls never share or
            // overwrite each other's fields.
            QlmAspService.AddInstallRequest inValue = new QlmAspService.AddInstallRequest();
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
            // The cast is needed because the request-taking AddInstallAsync is an explicit
            // interface member, which can only be reached through a QlmServiceSoap reference.
            // Without the cast, the name would resolve to this public overload's own signature,
            // which takes different arguments.
            return ((QlmAspService.QlmServiceSoap)(this)).AddInstallAsync(inValue);
        }
        
        /// <summary>
        /// EditorBrowsable Advanced hides this request-taking form from default IntelliSense
        /// listings, which steers callers toward the flattened overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AnalyticsAddInstallResponse> QlmAspService.QlmServiceSoap.AnalyticsAddInstallAsync(QlmAspService.AnalyticsAddInstallRequest request) {
            // Hands the already-built request straight to the ClientBase channel without changing
            // it. The returned task finishes when the channel delivers the service response.
            return base.Channel.AnalyticsAddInstallAsync(request);
        }
        
        /// <summary>
        /// Takes the same parameters as AddInstallAsync but fills an AnalyticsAddInstallRequest, so
        /// the call goes to the analytics add-install operation instead.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AnalyticsAddInstallResponse> AnalyticsAddInstallAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion) {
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
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsAddInstallAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for the extended analytics add. It is reached by the cast at the end of
        /// the overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AnalyticsAddInstallExResponse> QlmAspService.QlmServiceSoap.AnalyticsAddInstallExAsync(QlmAspService.AnalyticsAddInstallExRequest request) {
            return base.Channel.AnalyticsAddInstallExAsync(request);
        }
        
        /// <summary>
        /// Extends the analytics add with three free-form strings, customData1 to customData3. Each
        /// one is copied into the request unchanged, so passing null leaves that field null.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AnalyticsAddInstallExResponse> AnalyticsAddInstallExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3) {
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
            // Only the Ex request types carry these three custom fields, which is why they appear
            // here and not in the plain analytics overloads.
            inValue.customData1 = customData1;
            inValue.customData2 = customData2;
            inValue.customData3 = customData3;
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsAddInstallExAsync(inValue);
        }
        
        /// <summary>
        /// Forwards an update request that the caller has already filled in, with no changes.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AnalyticsUpdateInstallResponse> QlmAspService.QlmServiceSoap.AnalyticsUpdateInstallAsync(QlmAspService.AnalyticsUpdateInstallRequest request) {
            return base.Channel.AnalyticsUpdateInstallAsync(request);
        }
        
        /// <summary>
        /// Updates an existing install record. The install is chosen by eInstallID, which the add
        /// overloads never take. The version field is named softwareVersion here, while the add
        /// requests use eSoftwareVersion, so the two request types must not be swapped when
        /// editing.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AnalyticsUpdateInstallResponse> AnalyticsUpdateInstallAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion) {
            QlmAspService.AnalyticsUpdateInstallRequest inValue = new QlmAspService.AnalyticsUpdateInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            // eInstallID is the only field that picks out which install this update applies to.
            // Every other field carries the new values to send with it.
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
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsUpdateInstallAsync(inValue);
        }
        
        /// <summary>
        /// Explicit member for the extended update. The overload below calls it through the
        /// interface cast.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AnalyticsUpdateInstallExResponse> QlmAspService.QlmServiceSoap.AnalyticsUpdateInstallExAsync(QlmAspService.AnalyticsUpdateInstallExRequest request) {
            return base.Channel.AnalyticsUpdateInstallExAsync(request);
        }
        
        /// <summary>
        /// Combines the update shape, which is keyed by eInstallID, with the three custom strings
        /// from the Ex add form. The assignments follow the same order as the parameters.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AnalyticsUpdateInstallExResponse> AnalyticsUpdateInstallExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3) {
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
        /// Forwards a removal request to the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.RemoveInstallResponse> QlmAspService.QlmServiceSoap.RemoveInstallAsync(QlmAspService.RemoveInstallRequest request) {
            return base.Channel.RemoveInstallAsync(request);
        }
        
        /// <summary>
        /// Removal needs only the SOAP header and eInstallID, so the request carries just those two
        /// fields.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.RemoveInstallResponse> RemoveInstallAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eInstallID) {
            QlmAspService.RemoveInstallRequest inValue = new QlmAspService.RemoveInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            return ((QlmAspService.QlmServiceSoap)(this)).RemoveInstallAsync(inValue);
        }
        
        /// <summary>
        /// Request-taking member for updating the last-accessed date. Like the other explicit
        /// members, it passes its request straight to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AnalyticsUpdateLastAccessedDateResponse> QlmAspService.QlmServiceSoap.AnalyticsUpdateLastAccessedDateAsync(QlmAspService.AnalyticsUpdateLastAccessedDateRequest request) {
            return base.Channel.AnalyticsUpdateLastAccessedDateAsync(request);
        }
    }
}
