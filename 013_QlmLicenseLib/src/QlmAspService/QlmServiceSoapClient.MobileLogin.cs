/*
 * Wraps the generated SOAP service contract so that callers can pass plain arguments instead of
 * building request messages. Public methods that take a header copy their arguments into a request
 * object and send it through the interface, whose explicit members forward it to the WCF channel.
 * The login and session methods pass their arguments straight to the channel. Every method returns
 * the channel's task without awaiting it, so transport and fault errors surface when the caller
 * awaits.
 */
namespace QlmAspService {
    using System;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {

        /// <summary>
        /// Copies the header and filter into a request message, then casts to the contract
        /// interface so the call reaches its interface member rather than this public overload.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteAuditTrailResponse> DeleteAuditTrailAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            DeleteAuditTrailRequest inValue = new DeleteAuditTrailRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).DeleteAuditTrailAsync(inValue);
        }
        
        /// <summary>
        /// This is an explicit implementation marked Advanced, so editors hide it by default.
        /// Callers normally go through the public overload, and both paths end at the same channel
        /// call.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteActivationAttemptsResponse> QlmAspService.QlmServiceSoap.DeleteActivationAttemptsAsync(DeleteActivationAttemptsRequest request) {
            return base.Channel.DeleteActivationAttemptsAsync(request);
        }
        
        /// <summary>
        /// Follows the same pattern as the audit-trail overload: it fills the request and
        /// dispatches through the interface to the explicit member above.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteActivationAttemptsResponse> DeleteActivationAttemptsAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            DeleteActivationAttemptsRequest inValue = new DeleteActivationAttemptsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).DeleteActivationAttemptsAsync(inValue);
        }
        
        /// <summary>
        /// Forwards the prepared request unchanged to the channel, adding no validation or header
        /// handling of its own.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteActivationAttemptResponse> QlmAspService.QlmServiceSoap.DeleteActivationAttemptAsync(DeleteActivationAttemptRequest request) {
            return base.Channel.DeleteActivationAttemptAsync(request);
        }
        
        /// <summary>
        /// Takes a single identifier, where the plural delete above takes a filter. Otherwise the
        /// request is built and dispatched the same way.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteActivationAttemptResponse> DeleteActivationAttemptAsync(QlmSoapHeader QlmSoapHeader, string eID) {
            DeleteActivationAttemptRequest inValue = new DeleteActivationAttemptRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eID = eID;
            return ((QlmServiceSoap)(this)).DeleteActivationAttemptAsync(inValue);
        }
        
        /// <summary>
        /// Has no request wrapper and no header. The credentials go to the channel as direct
        /// operation arguments, and the returned string is passed back untouched.
        /// </summary>
        public System.Threading.Tasks.Task<string> LogInAsync(string userName, string ePassword) {
            return base.Channel.LogInAsync(userName, ePassword);
        }
        
        /// <summary>
        /// Forwards forceLogin along with the device identity. Nothing here interprets the returned
        /// string.
        /// </summary>
        public System.Threading.Tasks.Task<string> MobileAppLoginAsync(string userName, string ePassword, string deviceId, string deviceName, bool forceLogin) {
            return base.Channel.MobileAppLoginAsync(userName, ePassword, deviceId, deviceName, forceLogin);
        }
        
        public System.Threading.Tasks.Task<string> MobileAppVerifySessionAsync(string userName, string ePassword, string deviceId) {
            return base.Channel.MobileAppVerifySessionAsync(userName, ePassword, deviceId);
        }
        
        /// <summary>
        /// This extended check sends the device name as well as the arguments of the plain
        /// verification above.
        /// </summary>
        public System.Threading.Tasks.Task<string> MobileAppVerifySessionExAsync(string userName, string ePassword, string deviceId, string deviceName) {
            return base.Channel.MobileAppVerifySessionExAsync(userName, ePassword, deviceId, deviceName);
        }
        
        /// <summary>
        /// Returns a non-generic Task, so awaiting it yields no value and only reports completion
        /// or failure.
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
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IssueActivationKeyResponse> QlmAspService.QlmServiceSoap.IssueActivationKeyAsync(IssueActivationKeyRequest request) {
            return base.Channel.IssueActivationKeyAsync(request);
        }
        
        /// <summary>
        /// Each argument is assigned to the request field of the same name. The features array
        /// reference is stored as is, and expiryDate is always sent because DateTime cannot be
        /// null.
        /// </summary>
        public System.Threading.Tasks.Task<IssueActivationKeyResponse> IssueActivationKeyAsync(QlmSoapHeader QlmSoapHeader, string eEmail, int productId, int majorVersion, int minorVersion, int quantity, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration) {
            IssueActivationKeyRequest inValue = new IssueActivationKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eEmail = eEmail;
            inValue.productId = productId;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.quantity = quantity;
            inValue.maintenance = maintenance;
            inValue.generic = generic;
            inValue.multipleActivationsKey = multipleActivationsKey;
            inValue.qlmVersion = qlmVersion;
            inValue.features = features;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.expiryDate = expiryDate;
            inValue.expiryDuration = expiryDuration;
            return ((QlmServiceSoap)(this)).IssueActivationKeyAsync(inValue);
        }
    }
}
