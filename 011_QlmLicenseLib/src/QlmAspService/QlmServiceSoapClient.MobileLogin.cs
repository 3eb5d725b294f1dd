/*
 * Makes asynchronous calls to a SOAP service to delete events, audit trail entries and activation
 * attempts, and to log in, check mobile sessions and request activation keys. Each delete
 * operation has two parts: a public overload packs a header and a filter or ID string into a
 * request object, and an explicit interface implementation hands that object to the channel. The
 * login, session and key methods skip the wrapping and pass their arguments straight to the
 * channel. Nothing is awaited here, so callers get the channel's task unchanged.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// Marked Advanced for editor browsing. It can be reached only through a QlmServiceSoap
        /// reference, which is how the overload below calls it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteEventsResponse> QlmServiceSoap.DeleteEventsAsync(DeleteEventsRequest request) {
            return base.Channel.DeleteEventsAsync(request);
        }
        
        /// <summary>
        /// Callers use this overload. The header and filter are copied into a new request object on
        /// every call, so no request is shared between calls.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteEventsResponse> DeleteEventsAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            DeleteEventsRequest inValue = new DeleteEventsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            // The cast is needed because an explicit interface member cannot be called through the
            // class type. Without it, the call would not resolve to the channel forwarder above.
            return ((QlmServiceSoap)(this)).DeleteEventsAsync(inValue);
        }
        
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
        /// Unlike the plural delete above, this method fills eID rather than eFilter, so it names
        /// one attempt by its identifier string.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteActivationAttemptResponse> DeleteActivationAttemptAsync(QlmSoapHeader QlmSoapHeader, string eID) {
            DeleteActivationAttemptRequest inValue = new DeleteActivationAttemptRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eID = eID;
            return ((QlmServiceSoap)(this)).DeleteActivationAttemptAsync(inValue);
        }
        
        /// <summary>
        /// No header object is sent here, only the user name and password values. The service's
        /// string reply comes back unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<string> LogInAsync(string userName, string ePassword) {
            return base.Channel.LogInAsync(userName, ePassword);
        }
        
        /// <summary>
        /// forceLogin is sent to the service as given. The service decides what it means, and its
        /// answer comes back as a string.
        /// </summary>
        public System.Threading.Tasks.Task<string> MobileAppLoginAsync(string userName, string ePassword, string deviceId, string deviceName, bool forceLogin) {
            return base.Channel.MobileAppLoginAsync(userName, ePassword, deviceId, deviceName, forceLogin);
        }
        
        public System.Threading.Tasks.Task<string> MobileAppVerifySessionAsync(string userName, string ePassword, string deviceId) {
            return base.Channel.MobileAppVerifySessionAsync(userName, ePassword, deviceId);
        }
        
        /// <summary>
        /// Same as the session check above, but it also sends deviceName.
        /// </summary>
        public System.Threading.Tasks.Task<string> MobileAppVerifySessionExAsync(string userName, string ePassword, string deviceId, string deviceName) {
            return base.Channel.MobileAppVerifySessionExAsync(userName, ePassword, deviceId, deviceName);
        }
        
        /// <summary>
        /// The returned Task carries no value, so the caller can see only completion or a fault,
        /// not a key.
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
    }
}
