/*
 * Exposes asynchronous calls on a WCF SOAP client for deleting events, audit trail entries and
 * activation attempts, for logging in and verifying mobile app sessions, and for several
 * activation operations. The delete operations work in two layers: a public overload packs a
 * QlmSoapHeader and a filter or ID into a request object, then calls the explicitly implemented
 * interface method, which hands that request to the channel that ClientBase provides. The other
 * methods pass their arguments straight to the channel. The class adds no fields of its own, so
 * any state lives in ClientBase.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        /// <summary>
        /// Builds the request message from the header and filter and then casts this to the service
        /// interface. The cast is required because an explicit interface implementation can only be
        /// called through the interface type. Without it, the call would not reach the
        /// request-taking method. Null arguments are copied into the request unchecked.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteEventsResponse> DeleteEventsAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            DeleteEventsRequest inValue = new DeleteEventsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteEventsAsync(inValue);
        }
        
        /// <summary>
        /// Explicit interface implementation that forwards the prebuilt request to the channel
        /// unchanged. The Advanced browsable state hides it from default IntelliSense listings,
        /// which steers callers toward the header-and-filter overload.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteAuditTrailResponse> QlmAspService.QlmServiceSoap.DeleteAuditTrailAsync(DeleteAuditTrailRequest request) {
            return base.Channel.DeleteAuditTrailAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteAuditTrailResponse> DeleteAuditTrailAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            DeleteAuditTrailRequest inValue = new DeleteAuditTrailRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteAuditTrailAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteActivationAttemptsResponse> QlmAspService.QlmServiceSoap.DeleteActivationAttemptsAsync(DeleteActivationAttemptsRequest request) {
            return base.Channel.DeleteActivationAttemptsAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteActivationAttemptsResponse> DeleteActivationAttemptsAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            DeleteActivationAttemptsRequest inValue = new DeleteActivationAttemptsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteActivationAttemptsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteActivationAttemptResponse> QlmAspService.QlmServiceSoap.DeleteActivationAttemptAsync(DeleteActivationAttemptRequest request) {
            return base.Channel.DeleteActivationAttemptAsync(request);
        }
        
        /// <summary>
        /// Same pattern as the bulk deletes, but the request carries a single eID rather than an
        /// eFilter.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteActivationAttemptResponse> DeleteActivationAttemptAsync(QlmSoapHeader QlmSoapHeader, string eID) {
            DeleteActivationAttemptRequest inValue = new DeleteActivationAttemptRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eID = eID;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteActivationAttemptAsync(inValue);
        }
        
        /// <summary>
        /// The login and session methods take no QlmSoapHeader and build no request object. Their
        /// arguments go directly to the channel, and the server's reply comes back as a plain
        /// string.
        /// </summary>
        public System.Threading.Tasks.Task<string> LogInAsync(string userName, string ePassword) {
            return base.Channel.LogInAsync(userName, ePassword);
        }
        
        public System.Threading.Tasks.Task<string> MobileAppLoginAsync(string userName, string ePassword, string deviceId, string deviceName, bool forceLogin) {
            return base.Channel.MobileAppLoginAsync(userName, ePassword, deviceId, deviceName, forceLogin);
        }
        
        public System.Threading.Tasks.Task<string> MobileAppVerifySessionAsync(string userName, string ePassword, string deviceId) {
            return base.Channel.MobileAppVerifySessionAsync(userName, ePassword, deviceId);
        }
        
        public System.Threading.Tasks.Task<string> MobileAppVerifySessionExAsync(string userName, string ePassword, string deviceId, string deviceName) {
            return base.Channel.MobileAppVerifySessionExAsync(userName, ePassword, deviceId, deviceName);
        }
        
        /// <summary>
        /// These parameterless operations return a non-generic Task, so callers can await
        /// completion but receive no result value through this client.
        /// </summary>
        public System.Threading.Tasks.Task GetActivationKeyAsync() {
            return base.Channel.GetActivationKeyAsync();
        }
        
        public System.Threading.Tasks.Task GetActivationKeyWithExpiryDateAsync() {
            return base.Channel.GetActivationKeyWithExpiryDateAsync();
        }
        
        public System.Threading.Tasks.Task RequestAuthorizationCodeForActivationHttpAsync() {
            return base.Channel.RequestAuthorizationCodeForActivationHttpAsync();
        }
        
        public System.Threading.Tasks.Task ActivateKeyByAuthorizationCodeHttpAsync() {
            return base.Channel.ActivateKeyByAuthorizationCodeHttpAsync();
        }
    }
}
