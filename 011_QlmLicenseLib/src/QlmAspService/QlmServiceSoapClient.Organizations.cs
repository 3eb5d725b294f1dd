/*
 * Wraps the service's organization, user-deletion, privacy-consent and license-upgrade operations
 * as task-returning calls on a WCF client. Each public overload takes plain parameters plus a
 * QlmSoapHeader, copies them into a request message object, and passes that object to the matching
 * interface method. The interface methods are implemented explicitly and forward the request
 * unchanged to the ClientBase channel, whose task completes with the response message. No state is
 * shared between the calls beyond the client's channel.
 */
namespace QlmAspService {
    using System;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {

        /// <summary>
        /// Packs the header, email and flag into a DeleteUserExRequest; the values are copied as
        /// given, so a null header or email goes into the request unchecked.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DeleteUserExResponse> DeleteUserExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool deleteUserAccount) {
            QlmAspService.DeleteUserExRequest inValue = new QlmAspService.DeleteUserExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.deleteUserAccount = deleteUserAccount;
            // The cast is needed because the request-taking method is reached through the
            // QlmServiceSoap interface, so the call resolves to the interface method rather than
            // back to this overload.
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteUserExAsync(inValue);
        }
        
        /// <summary>
        /// Explicit interface implementation, hidden from default IntelliSense lists by the
        /// Advanced state, so callers normally see only the flattened overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AddOrganizationResponse> QlmAspService.QlmServiceSoap.AddOrganizationAsync(QlmAspService.AddOrganizationRequest request) {
            // Forwards the message object as is; the returned task is the channel's own, so faults
            // and cancellations surface through it.
            return base.Channel.AddOrganizationAsync(request);
        }
        
        /// <summary>
        /// Builds the AddOrganizationRequest from the header and organization info, then sends it
        /// through the explicit interface method above.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.AddOrganizationResponse> AddOrganizationAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, QlmAspService.QlmOrganizationInfo organizationInfo) {
            QlmAspService.AddOrganizationRequest inValue = new QlmAspService.AddOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.organizationInfo = organizationInfo;
            return ((QlmAspService.QlmServiceSoap)(this)).AddOrganizationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateOrganizationResponse> QlmAspService.QlmServiceSoap.UpdateOrganizationAsync(QlmAspService.UpdateOrganizationRequest request) {
            return base.Channel.UpdateOrganizationAsync(request);
        }
        
        /// <summary>
        /// Same shape as the add call: the whole QlmOrganizationInfo object is placed in the
        /// request, not individual changed fields.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateOrganizationResponse> UpdateOrganizationAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, QlmAspService.QlmOrganizationInfo organizationInfo) {
            QlmAspService.UpdateOrganizationRequest inValue = new QlmAspService.UpdateOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.organizationInfo = organizationInfo;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateOrganizationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteOrganizationResponse> QlmAspService.QlmServiceSoap.DeleteOrganizationAsync(QlmAspService.DeleteOrganizationRequest request) {
            return base.Channel.DeleteOrganizationAsync(request);
        }
        
        /// <summary>
        /// Deletion also takes a full QlmOrganizationInfo rather than a key, and wraps it exactly
        /// like the add and update calls.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DeleteOrganizationResponse> DeleteOrganizationAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, QlmAspService.QlmOrganizationInfo organizationInfo) {
            QlmAspService.DeleteOrganizationRequest inValue = new QlmAspService.DeleteOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.organizationInfo = organizationInfo;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteOrganizationAsync(inValue);
        }
        
        /// <summary>
        /// Unlike its neighbours, this method is public and takes a ready-built
        /// GetOrganizationRequest, so the caller must set the header and fields on the request
        /// itself.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetOrganizationResponse> GetOrganizationAsync(QlmAspService.GetOrganizationRequest request) {
            return base.Channel.GetOrganizationAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdatePrivacyConsentResponse> QlmAspService.QlmServiceSoap.UpdatePrivacyConsentAsync(QlmAspService.UpdatePrivacyConsentRequest request) {
            return base.Channel.UpdatePrivacyConsentAsync(request);
        }
        
        /// <summary>
        /// Carries the email and consent flag; passing false still sends a request, with consent
        /// set to false.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdatePrivacyConsentResponse> UpdatePrivacyConsentAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool consent) {
            QlmAspService.UpdatePrivacyConsentRequest inValue = new QlmAspService.UpdatePrivacyConsentRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.consent = consent;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdatePrivacyConsentAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdatePrivacyConsentHttpResponse> QlmAspService.QlmServiceSoap.UpdatePrivacyConsentHttpAsync(QlmAspService.UpdatePrivacyConsentHttpRequest request) {
            return base.Channel.UpdatePrivacyConsentHttpAsync(request);
        }
        
        /// <summary>
        /// Only the header goes into this request; no email or consent value is set here.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdatePrivacyConsentHttpResponse> UpdatePrivacyConsentHttpAsync(QlmAspService.QlmSoapHeader QlmSoapHeader) {
            QlmAspService.UpdatePrivacyConsentHttpRequest inValue = new QlmAspService.UpdatePrivacyConsentHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdatePrivacyConsentHttpAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpgradeLicenseExResponse> QlmAspService.QlmServiceSoap.UpgradeLicenseExAsync(QlmAspService.UpgradeLicenseExRequest request) {
            return base.Channel.UpgradeLicenseExAsync(request);
        }
        
        /// <summary>
        /// Copies all ten arguments one-to-one into UpgradeLicenseExRequest fields; both dtExpiry
        /// and expiryDuration are sent, and this code does not choose between them.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpgradeLicenseExResponse> UpgradeLicenseExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, System.DateTime dtExpiry, int expiryDuration, string comment) {
            QlmAspService.UpgradeLicenseExRequest inValue = new QlmAspService.UpgradeLicenseExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            // The features array is stored by reference, not copied, so the request holds the
            // caller's own array instance.
            inValue.features = features;
            inValue.dtExpiry = dtExpiry;
            inValue.expiryDuration = expiryDuration;
            inValue.comment = comment;
            return ((QlmAspService.QlmServiceSoap)(this)).UpgradeLicenseExAsync(inValue);
        }
    }
}
