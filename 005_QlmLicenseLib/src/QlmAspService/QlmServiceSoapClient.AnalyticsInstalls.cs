/*
 * Sends install-analytics calls to a remote SOAP service: recording a new install, updating an
 * existing one, removing one, and updating its last-accessed date. Each operation comes as a pair
 * of methods. A public overload copies its separate arguments into a request object. An explicit
 * interface implementation then hands that request to the WCF channel that ClientBase provides.
 * Nothing is awaited here, so callers receive the channel's Task directly, and the QlmSoapHeader
 * is passed along on every request without inspection.
 */
namespace QlmAspService {
    using System.ComponentModel;
    using System.Threading.Tasks;
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        /// <summary>
        /// In each pair, only this explicit interface member touches base.Channel; the
        /// EditorBrowsable attribute marks it Advanced so editors tend to offer the flat-argument
        /// overload instead.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AnalyticsAddInstallResponse> QlmAspService.QlmServiceSoap.AnalyticsAddInstallAsync(QlmAspService.AnalyticsAddInstallRequest request) {
            return base.Channel.AnalyticsAddInstallAsync(request);
        }
        
        /// <summary>
        /// Builds an AnalyticsAddInstallRequest by plain field assignment, with no validation,
        /// trimming or defaulting, so null or empty strings and any int values for majorVersion and
        /// minorVersion reach the service exactly as passed.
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
            // The cast to QlmServiceSoap is required because the request-taking overload is an
            // explicit interface member and is not reachable through this; without the cast, no
            // overload of this class accepts a single request argument and the call would not
            // compile.
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsAddInstallAsync(inValue);
        }
        
        /// <summary>
        /// Forwards the extended add-install request unchanged to the channel, exactly as the plain
        /// variant does.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AnalyticsAddInstallExResponse> QlmAspService.QlmServiceSoap.AnalyticsAddInstallExAsync(QlmAspService.AnalyticsAddInstallExRequest request) {
            return base.Channel.AnalyticsAddInstallExAsync(request);
        }
        
        /// <summary>
        /// Same packing as AnalyticsAddInstallAsync, plus customData1, customData2 and customData3,
        /// which are copied as given; passing null for all three still sends the Ex request rather
        /// than the plain one.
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
            inValue.customData1 = customData1;
            inValue.customData2 = customData2;
            inValue.customData3 = customData3;
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsAddInstallExAsync(inValue);
        }
        
        /// <summary>
        /// Forwards the update request to the channel without touching it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AnalyticsUpdateInstallResponse> QlmAspService.QlmServiceSoap.AnalyticsUpdateInstallAsync(QlmAspService.AnalyticsUpdateInstallRequest request) {
            return base.Channel.AnalyticsUpdateInstallAsync(request);
        }
        
        /// <summary>
        /// Unlike the add methods, this takes eInstallID to name the existing install, and its
        /// version argument is called softwareVersion rather than eSoftwareVersion; all other
        /// fields are copied one-to-one as in the add overloads.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AnalyticsUpdateInstallResponse> AnalyticsUpdateInstallAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion) {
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
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsUpdateInstallAsync(inValue);
        }
        
        /// <summary>
        /// Channel pass-through for the extended update request.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AnalyticsUpdateInstallExResponse> QlmAspService.QlmServiceSoap.AnalyticsUpdateInstallExAsync(QlmAspService.AnalyticsUpdateInstallExRequest request) {
            return base.Channel.AnalyticsUpdateInstallExAsync(request);
        }
        
        /// <summary>
        /// Combines the update fields (including eInstallID) with the three customData strings; the
        /// caller chooses the field order, so when adding a parameter, keep the assignment list and
        /// the signature in step.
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
        /// Forwards the removal request to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.RemoveInstallResponse> QlmAspService.QlmServiceSoap.RemoveInstallAsync(QlmAspService.RemoveInstallRequest request) {
            return base.Channel.RemoveInstallAsync(request);
        }
        
        /// <summary>
        /// Only the header and eInstallID go into the request, so the install must already be
        /// identified by that id; nothing here checks that the id is non-empty.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.RemoveInstallResponse> RemoveInstallAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eInstallID) {
            QlmAspService.RemoveInstallRequest inValue = new QlmAspService.RemoveInstallRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            return ((QlmAspService.QlmServiceSoap)(this)).RemoveInstallAsync(inValue);
        }
        
        /// <summary>
        /// Channel pass-through for the last-accessed update.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AnalyticsUpdateLastAccessedDateResponse> QlmAspService.QlmServiceSoap.AnalyticsUpdateLastAccessedDateAsync(QlmAspService.AnalyticsUpdateLastAccessedDateRequest request) {
            return base.Channel.AnalyticsUpdateLastAccessedDateAsync(request);
        }
        
        /// <summary>
        /// Like RemoveInstallAsync, this sends just the header and eInstallID; no date is supplied
        /// by the client, so whatever timestamp is stored is not set here.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AnalyticsUpdateLastAccessedDateResponse> AnalyticsUpdateLastAccessedDateAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eInstallID) {
            QlmAspService.AnalyticsUpdateLastAccessedDateRequest inValue = new QlmAspService.AnalyticsUpdateLastAccessedDateRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eInstallID = eInstallID;
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsUpdateLastAccessedDateAsync(inValue);
        }
    }
}
