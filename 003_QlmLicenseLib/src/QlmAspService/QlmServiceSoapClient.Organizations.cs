/*
 * Partial WCF client class whose methods send organization, privacy-consent and license-upgrade
 * requests to the QLM SOAP service. Two layers cooperate: explicit interface implementations hand
 * a finished request object to the ClientBase channel, and public overloads take loose arguments,
 * pack them into that request type, then call the matching explicit member. Every call returns a
 * Task that completes when the service's response message arrives. No argument is validated here,
 * so nulls and out-of-range values reach the service unchanged.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddOrganizationResponse> QlmServiceSoap.AddOrganizationAsync(AddOrganizationRequest request) {
            // The Channel proxy created by ClientBase serializes the request into a SOAP message
            // and returns a Task of the typed response, so this layer adds no logic of its own.
            return base.Channel.AddOrganizationAsync(request);
        }
        
        public System.Threading.Tasks.Task<AddOrganizationResponse> AddOrganizationAsync(QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo) {
            AddOrganizationRequest inValue = new AddOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.organizationInfo = organizationInfo;
            // Explicit interface members are not visible through the class type, so the cast to
            // QlmServiceSoap is what routes this call to the channel-forwarding member above
            // rather than back into an overload.
            return ((QlmServiceSoap)(this)).AddOrganizationAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateOrganizationResponse> QlmServiceSoap.UpdateOrganizationAsync(UpdateOrganizationRequest request) {
            return base.Channel.UpdateOrganizationAsync(request);
        }
        
        /// <summary>
        /// Builds the request the same way as the add overload; the header and organization info
        /// travel together in one message.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateOrganizationResponse> UpdateOrganizationAsync(QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo) {
            UpdateOrganizationRequest inValue = new UpdateOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.organizationInfo = organizationInfo;
            return ((QlmServiceSoap)(this)).UpdateOrganizationAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteOrganizationResponse> QlmServiceSoap.DeleteOrganizationAsync(DeleteOrganizationRequest request) {
            return base.Channel.DeleteOrganizationAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteOrganizationResponse> DeleteOrganizationAsync(QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo) {
            // A fresh request object is built per call, so concurrent calls never share request
            // state.
            DeleteOrganizationRequest inValue = new DeleteOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.organizationInfo = organizationInfo;
            return ((QlmServiceSoap)(this)).DeleteOrganizationAsync(inValue);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetOrganizationResponse> GetOrganizationAsync(GetOrganizationRequest request) {
            // This member is public and takes the request directly, so callers must fill in the
            // header and any query fields themselves before sending.
            return base.Channel.GetOrganizationAsync(request);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdatePrivacyConsentResponse> QlmServiceSoap.UpdatePrivacyConsentAsync(UpdatePrivacyConsentRequest request) {
            return base.Channel.UpdatePrivacyConsentAsync(request);
        }
        
        /// <summary>
        /// The email string and consent flag are copied into the request as given; a null email is
        /// sent without any check on this side.
        /// </summary>
        public System.Threading.Tasks.Task<UpdatePrivacyConsentResponse> UpdatePrivacyConsentAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool consent) {
            UpdatePrivacyConsentRequest inValue = new UpdatePrivacyConsentRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.consent = consent;
            return ((QlmServiceSoap)(this)).UpdatePrivacyConsentAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdatePrivacyConsentHttpResponse> QlmServiceSoap.UpdatePrivacyConsentHttpAsync(UpdatePrivacyConsentHttpRequest request) {
            return base.Channel.UpdatePrivacyConsentHttpAsync(request);
        }
        
        /// <summary>
        /// The request carries only the header, so whatever identifies the consent update must
        /// already be present in that header.
        /// </summary>
        public System.Threading.Tasks.Task<UpdatePrivacyConsentHttpResponse> UpdatePrivacyConsentHttpAsync(QlmSoapHeader QlmSoapHeader) {
            UpdatePrivacyConsentHttpRequest inValue = new UpdatePrivacyConsentHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).UpdatePrivacyConsentHttpAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpgradeLicenseExResponse> QlmServiceSoap.UpgradeLicenseExAsync(UpgradeLicenseExRequest request) {
            return base.Channel.UpgradeLicenseExAsync(request);
        }
        
        /// <summary>
        /// All ten arguments map one-to-one onto request fields; the features array is stored by
        /// reference, so changing it before the message is serialized changes what is sent.
        /// </summary>
        public System.Threading.Tasks.Task<UpgradeLicenseExResponse> UpgradeLicenseExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, System.DateTime dtExpiry, int expiryDuration, string comment) {
            UpgradeLicenseExRequest inValue = new UpgradeLicenseExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.features = features;
            inValue.dtExpiry = dtExpiry;
            inValue.expiryDuration = expiryDuration;
            inValue.comment = comment;
            return ((QlmServiceSoap)(this)).UpgradeLicenseExAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyExResponse> QlmServiceSoap.ActivateKeyExAsync(ActivateKeyExRequest request) {
            // Forwards the prepared request to the channel in the same way as the other explicit
            // members.
            return base.Channel.ActivateKeyExAsync(request);
        }
    }
}
