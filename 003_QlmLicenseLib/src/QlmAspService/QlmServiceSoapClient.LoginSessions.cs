/*
 * Makes asynchronous calls to a SOAP service through the WCF ClientBase channel, in two shapes.
 * Each delete operation pairs an explicit interface method, which passes a request object straight
 * to the channel, with a public overload that packs a QlmSoapHeader and one string into that
 * request and routes it back through the interface. The login and session calls, and the three
 * parameterless calls at the end, skip request objects and forward their arguments directly to the
 * channel. No state is kept here beyond what ClientBase holds.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        /// <summary>
        /// This explicit implementation is reachable only through a QlmServiceSoap reference. The
        /// attribute marks it as advanced, so editors tend to hide it and the header-and-filter
        /// overload below becomes the usual entry point.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteEventsResponse> QlmAspService.QlmServiceSoap.DeleteEventsAsync(QlmAspService.DeleteEventsRequest request) {
            return base.Channel.DeleteEventsAsync(request);
        }

        /// <summary>
        /// Builds a DeleteEventsRequest from the header and eFilter. Both are copied in as given,
        /// with no null or empty check, so whatever the caller passes is what goes on the wire.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteEventsResponse> DeleteEventsAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eFilter) {
            QlmAspService.DeleteEventsRequest inValue = new QlmAspService.DeleteEventsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            // The cast is required because the request-taking method is an explicit interface
            // implementation. Calling it on this without the cast would not compile, since no
            // public overload takes a DeleteEventsRequest.
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteEventsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteAuditTrailResponse> QlmAspService.QlmServiceSoap.DeleteAuditTrailAsync(QlmAspService.DeleteAuditTrailRequest request) {
            return base.Channel.DeleteAuditTrailAsync(request);
        }

        /// <summary>
        /// Follows the same pattern as DeleteEventsAsync, wrapping the values in a
        /// DeleteAuditTrailRequest.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteAuditTrailResponse> DeleteAuditTrailAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eFilter) {
            QlmAspService.DeleteAuditTrailRequest inValue = new QlmAspService.DeleteAuditTrailRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteAuditTrailAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteActivationAttemptsResponse> QlmAspService.QlmServiceSoap.DeleteActivationAttemptsAsync(QlmAspService.DeleteActivationAttemptsRequest request) {
            return base.Channel.DeleteActivationAttemptsAsync(request);
        }

        /// <summary>
        /// Follows the same pattern, wrapping the values in a DeleteActivationAttemptsRequest.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteActivationAttemptsResponse> DeleteActivationAttemptsAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eFilter) {
            QlmAspService.DeleteActivationAttemptsRequest inValue = new QlmAspService.DeleteActivationAttemptsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteActivationAttemptsAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteActivationAttemptResponse> QlmAspService.QlmServiceSoap.DeleteActivationAttemptAsync(QlmAspService.DeleteActivationAttemptRequest request) {
            return base.Channel.DeleteActivationAttemptAsync(request);
        }

        /// <summary>
        /// Unlike the three delete overloads above, this one sets eID instead of eFilter on its
        /// request.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteActivationAttemptResponse> DeleteActivationAttemptAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eID) {
            QlmAspService.DeleteActivationAttemptRequest inValue = new QlmAspService.DeleteActivationAttemptRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eID = eID;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteActivationAttemptAsync(inValue);
        }
        
        /// <summary>
        /// Unlike the delete calls, the login and session methods take plain strings with no
        /// QlmSoapHeader and return the service's reply as a string task. Any meaning in that
        /// string is decided by the service.
        /// </summary>
        public System.Threading.Tasks.Task<string> LogInAsync(string userName, string ePassword) {
            return base.Channel.LogInAsync(userName, ePassword);
        }
        
        /// <summary>
        /// forceLogin and deviceId are passed through unchanged, because this client keeps no
        /// session bookkeeping of its own.
        /// </summary>
        public System.Threading.Tasks.Task<string> MobileAppLoginAsync(string userName, string ePassword, string deviceId, string deviceName, bool forceLogin) {
            return base.Channel.MobileAppLoginAsync(userName, ePassword, deviceId, deviceName, forceLogin);
        }
        
        public System.Threading.Tasks.Task<string> MobileAppVerifySessionAsync(string userName, string ePassword, string deviceId) {
            return base.Channel.MobileAppVerifySessionAsync(userName, ePassword, deviceId);
        }
        
        /// <summary>
        /// Differs from MobileAppVerifySessionAsync only in also sending deviceName.
        /// </summary>
        public System.Threading.Tasks.Task<string> MobileAppVerifySessionExAsync(string userName, string ePassword, string deviceId, string deviceName) {
            return base.Channel.MobileAppVerifySessionExAsync(userName, ePassword, deviceId, deviceName);
        }
        
        /// <summary>
        /// These three calls send no arguments and return a Task with no result, so callers can
        /// await completion or faults but get no value back.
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
