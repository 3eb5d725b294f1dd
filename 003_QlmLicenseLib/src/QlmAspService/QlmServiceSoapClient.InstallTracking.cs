/*
 * Exposes remote operations as task-returning calls: renewing a maintenance plan by key and date,
 * subscribing an email to a mail list, four header-only install analytics calls, and full install
 * registration. Each operation has two halves. A public overload copies its arguments and the
 * supplied header into a request message. An explicit interface method passes that message to the
 * channel owned by ClientBase. The public overload reaches the channel only by casting this to
 * QlmServiceSoap, so every call goes through the interface member. The members shown keep no state
 * of their own and share only the base class channel.
 */
namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Reachable only through a QlmServiceSoap reference. The attribute hides it from default
        /// editor listings. It returns the channel's task without awaiting it, so a fault shows up
        /// either in the call itself or when the caller awaits the task.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewMaintenancePlanExResponse> QlmAspService.QlmServiceSoap.RenewMaintenancePlanExAsync(RenewMaintenancePlanExRequest request) {
            return base.Channel.RenewMaintenancePlanExAsync(request);
        }
        
        /// <summary>
        /// Performs no checks: a null header or key is put on the request as given. The renewal
        /// date is a value type, so the caller's exact DateTime, including its Kind, is what gets
        /// assigned.
        /// </summary>
        public System.Threading.Tasks.Task<RenewMaintenancePlanExResponse> RenewMaintenancePlanExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, System.DateTime renewalDate) {
            RenewMaintenancePlanExRequest inValue = new RenewMaintenancePlanExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.renewalDate = renewalDate;
            // The cast is needed because the message-level method is an explicit interface
            // implementation. Without the cast, no overload taking the request type is visible on
            // the class, and this line would not compile.
            return ((QlmAspService.QlmServiceSoap)(this)).RenewMaintenancePlanExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SubscribeToMailListResponse> QlmAspService.QlmServiceSoap.SubscribeToMailListAsync(SubscribeToMailListRequest request) {
            return base.Channel.SubscribeToMailListAsync(request);
        }
        
        /// <summary>
        /// The email and flag are copied unchanged. Both true and false are assigned explicitly, so
        /// the request always carries the caller's choice rather than relying on a default.
        /// </summary>
        public System.Threading.Tasks.Task<SubscribeToMailListResponse> SubscribeToMailListAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool includeInMailList) {
            SubscribeToMailListRequest inValue = new SubscribeToMailListRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.includeInMailList = includeInMailList;
            return ((QlmAspService.QlmServiceSoap)(this)).SubscribeToMailListAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsAddInstallHttpResponse> QlmAspService.QlmServiceSoap.AnalyticsAddInstallHttpAsync(AnalyticsAddInstallHttpRequest request) {
            return base.Channel.AnalyticsAddInstallHttpAsync(request);
        }
        
        /// <summary>
        /// The request holds nothing but the header, so the service gets no other data from this
        /// call. The same is true of the next three analytics calls.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsAddInstallHttpResponse> AnalyticsAddInstallHttpAsync(QlmSoapHeader QlmSoapHeader) {
            AnalyticsAddInstallHttpRequest inValue = new AnalyticsAddInstallHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsAddInstallHttpAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsUpdateInstallHttpResponse> QlmAspService.QlmServiceSoap.AnalyticsUpdateInstallHttpAsync(AnalyticsUpdateInstallHttpRequest request) {
            return base.Channel.AnalyticsUpdateInstallHttpAsync(request);
        }
        
        /// <summary>
        /// Follows the same header-only path as the add call, ending at its own channel operation.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsUpdateInstallHttpResponse> AnalyticsUpdateInstallHttpAsync(QlmSoapHeader QlmSoapHeader) {
            AnalyticsUpdateInstallHttpRequest inValue = new AnalyticsUpdateInstallHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsUpdateInstallHttpAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateHttpResponse> QlmAspService.QlmServiceSoap.AnalyticsUpdateLastAccessedDateHttpAsync(AnalyticsUpdateLastAccessedDateHttpRequest request) {
            return base.Channel.AnalyticsUpdateLastAccessedDateHttpAsync(request);
        }
        
        /// <summary>
        /// Also header-only; a null header is forwarded without any check.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateHttpResponse> AnalyticsUpdateLastAccessedDateHttpAsync(QlmSoapHeader QlmSoapHeader) {
            AnalyticsUpdateLastAccessedDateHttpRequest inValue = new AnalyticsUpdateLastAccessedDateHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsUpdateLastAccessedDateHttpAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AnalyticsRemoveInstallHttpResponse> QlmAspService.QlmServiceSoap.AnalyticsRemoveInstallHttpAsync(AnalyticsRemoveInstallHttpRequest request) {
            return base.Channel.AnalyticsRemoveInstallHttpAsync(request);
        }
        
        /// <summary>
        /// Header-only, like the other three analytics calls, and routed through the same
        /// cast-to-interface step.
        /// </summary>
        public System.Threading.Tasks.Task<AnalyticsRemoveInstallHttpResponse> AnalyticsRemoveInstallHttpAsync(QlmSoapHeader QlmSoapHeader) {
            AnalyticsRemoveInstallHttpRequest inValue = new AnalyticsRemoveInstallHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmAspService.QlmServiceSoap)(this)).AnalyticsRemoveInstallHttpAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddInstallResponse> QlmAspService.QlmServiceSoap.AddInstallAsync(AddInstallRequest request) {
            return base.Channel.AddInstallAsync(request);
        }
        
        /// <summary>
        /// All eleven arguments are assigned by matching name, with no validation. Several
        /// neighbouring parameters are strings, for example computerName and computerID, so
        /// swapping them by position still compiles. Passing them as named arguments guards against
        /// that.
        /// </summary>
        public System.Threading.Tasks.Task<AddInstallResponse> AddInstallAsync(QlmSoapHeader QlmSoapHeader, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion) {
            AddInstallRequest inValue = new AddInstallRequest();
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
            // Goes through the explicit interface member, as the other overloads do, so the
            // channel call stays in one place.
            return ((QlmAspService.QlmServiceSoap)(this)).AddInstallAsync(inValue);
        }
    }
}
