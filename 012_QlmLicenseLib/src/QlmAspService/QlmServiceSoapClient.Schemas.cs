/*
 * Forwards schema-retrieval and validation calls to the WCF service channel that ClientBase
 * exposes as base.Channel, and the class also implements the QlmServiceSoap contract itself. Each
 * schema method passes its request message straight through and hands back the channel's task. The
 * validation operations come in pairs: an explicit interface member sends a ready-made request to
 * the channel, and a public overload takes only a QlmSoapHeader, wraps it in a new request and
 * routes it back through that interface member.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        /// <summary>
        /// Returns the channel's task without awaiting it, so the caller owns the wait; the same
        /// pass-through pattern holds for every Get*SchemaAsync method below.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetCustomersSchemaResponse> GetCustomersSchemaAsync(QlmAspService.GetCustomersSchemaRequest request) {
            return base.Channel.GetCustomersSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetActivationAttemptsSchemaResponse> GetActivationAttemptsSchemaAsync(QlmAspService.GetActivationAttemptsSchemaRequest request) {
            return base.Channel.GetActivationAttemptsSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetActivationLogSchemaResponse> GetActivationLogSchemaAsync(QlmAspService.GetActivationLogSchemaRequest request) {
            return base.Channel.GetActivationLogSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetAuditTrailSchemaResponse> GetAuditTrailSchemaAsync(QlmAspService.GetAuditTrailSchemaRequest request) {
            return base.Channel.GetAuditTrailSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetLicenseHistoryInfoSchemaResponse> GetLicenseHistoryInfoSchemaAsync(QlmAspService.GetLicenseHistoryInfoSchemaRequest request) {
            return base.Channel.GetLicenseHistoryInfoSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetIllegalComputersSchemaResponse> GetIllegalComputersSchemaAsync(QlmAspService.GetIllegalComputersSchemaRequest request) {
            return base.Channel.GetIllegalComputersSchemaAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetAnalyticsInstallsSchemaResponse> GetAnalyticsInstallsSchemaAsync(QlmAspService.GetAnalyticsInstallsSchemaRequest request) {
            return base.Channel.GetAnalyticsInstallsSchemaAsync(request);
        }
        
        /// <summary>
        /// The request type is generic here, unlike the table-specific schema calls above, but it
        /// is forwarded to the channel in the same way.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetDataSetSchemaResponse> GetDataSetSchemaAsync(QlmAspService.GetDataSetSchemaRequest request) {
            return base.Channel.GetDataSetSchemaAsync(request);
        }
        
        /// <summary>
        /// As an explicit interface implementation, this member can only be called through a
        /// QlmServiceSoap reference, and the Advanced attribute hides it from the default editor
        /// member list.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ValidateDbConnectionResponse> QlmAspService.QlmServiceSoap.ValidateDbConnectionAsync(QlmAspService.ValidateDbConnectionRequest request) {
            return base.Channel.ValidateDbConnectionAsync(request);
        }
        
        /// <summary>
        /// Builds a request whose only field set here is the header. For a header h, the request
        /// {QlmSoapHeader = h} goes through the explicit member above to the channel. The interface
        /// cast is required: without it the explicit member is not visible, and the call would not
        /// reach it.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ValidateDbConnectionResponse> ValidateDbConnectionAsync(QlmAspService.QlmSoapHeader QlmSoapHeader) {
            QlmAspService.ValidateDbConnectionRequest inValue = new QlmAspService.ValidateDbConnectionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmAspService.QlmServiceSoap)(this)).ValidateDbConnectionAsync(inValue);
        }
        
        /// <summary>
        /// Explicit contract member that sends a prebuilt request directly to the channel; the
        /// header-only overload below ends up here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ValidateQlmDllResponse> QlmAspService.QlmServiceSoap.ValidateQlmDllAsync(QlmAspService.ValidateQlmDllRequest request) {
            return base.Channel.ValidateQlmDllAsync(request);
        }
        
        /// <summary>
        /// Wraps the header in a fresh request and re-enters through the interface cast, following
        /// the same path as ValidateDbConnectionAsync.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ValidateQlmDllResponse> ValidateQlmDllAsync(QlmAspService.QlmSoapHeader QlmSoapHeader) {
            QlmAspService.ValidateQlmDllRequest inValue = new QlmAspService.ValidateQlmDllRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmAspService.QlmServiceSoap)(this)).ValidateQlmDllAsync(inValue);
        }
        
        /// <summary>
        /// Reachable only through the interface; it forwards the caller's request unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ValidateProductsXmlResponse> QlmAspService.QlmServiceSoap.ValidateProductsXmlAsync(QlmAspService.ValidateProductsXmlRequest request) {
            return base.Channel.ValidateProductsXmlAsync(request);
        }
        
        /// <summary>
        /// Same header-to-request wrapping as the other validation overloads. A null header is
        /// stored as given, since nothing here checks it.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ValidateProductsXmlResponse> ValidateProductsXmlAsync(QlmAspService.QlmSoapHeader QlmSoapHeader) {
            QlmAspService.ValidateProductsXmlRequest inValue = new QlmAspService.ValidateProductsXmlRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmAspService.QlmServiceSoap)(this)).ValidateProductsXmlAsync(inValue);
        }
        
        /// <summary>
        /// Explicit interface form that takes a full request message and forwards it to the channel
        /// without adding a header.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ValidateQlmProvidersResponse> QlmAspService.QlmServiceSoap.ValidateQlmProvidersAsync(QlmAspService.ValidateQlmProvidersRequest request) {
            return base.Channel.ValidateQlmProvidersAsync(request);
        }
    }
}
