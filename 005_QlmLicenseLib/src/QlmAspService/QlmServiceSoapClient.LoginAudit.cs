/*
 * Wraps the license service's delete, login and activation-key operations as asynchronous calls on
 * a generated client, each of which hands its work to the channel proxy. The delete operations
 * come in pairs. A public overload copies a QlmSoapHeader and a string into a new request message.
 * It then calls, through the QlmServiceSoap interface, the member that takes that message, which
 * passes it unchanged to the channel. The login, mobile-session and activation-key calls skip the
 * message step and pass their arguments straight to the channel.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// Builds the request message from the header and filter string and leaves the sending to
        /// the interface member that takes the message.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteEventsResponse> DeleteEventsAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            DeleteEventsRequest inValue = new DeleteEventsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            // The cast is needed because the message-taking member is an explicit interface
            // implementation, which cannot be called through the class type itself.
            return ((QlmServiceSoap)(this)).DeleteEventsAsync(inValue);
        }
        
        /// <summary>
        /// Editor completion lists this message-based form only under advanced settings. It
        /// forwards the request to the channel as given, and the returned task completes with the
        /// service's response object.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteAuditTrailResponse> QlmServiceSoap.DeleteAuditTrailAsync(DeleteAuditTrailRequest request) {
            return base.Channel.DeleteAuditTrailAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteAuditTrailResponse> DeleteAuditTrailAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            DeleteAuditTrailRequest inValue = new DeleteAuditTrailRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).DeleteAuditTrailAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteActivationAttemptsResponse> QlmServiceSoap.DeleteActivationAttemptsAsync(DeleteActivationAttemptsRequest request) {
            return base.Channel.DeleteActivationAttemptsAsync(request);
        }
        
        /// <summary>
        /// Follows the same two steps: it wraps the header and filter into a message, then
        /// dispatches through the interface.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteActivationAttemptsResponse> DeleteActivationAttemptsAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            DeleteActivationAttemptsRequest inValue = new DeleteActivationAttemptsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).DeleteActivationAttemptsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteActivationAttemptResponse> QlmServiceSoap.DeleteActivationAttemptAsync(DeleteActivationAttemptRequest request) {
            return base.Channel.DeleteActivationAttemptAsync(request);
        }
        
        /// <summary>
        /// Carries a single identifier in eID rather than a filter string, but is otherwise built
        /// the same way as the filter-based deletes.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteActivationAttemptResponse> DeleteActivationAttemptAsync(QlmSoapHeader QlmSoapHeader, string eID) {
            DeleteActivationAttemptRequest inValue = new DeleteActivationAttemptRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eID = eID;
            return ((QlmServiceSoap)(this)).DeleteActivationAttemptAsync(inValue);
        }
        
        /// <summary>
        /// Login and session checks send no QlmSoapHeader. Their task yields the service's string
        /// reply without any processing here.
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
        /// Returns a plain Task, so callers only learn that the call finished or failed, not any
        /// value from the reply.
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
