/*
 * Routes organization, privacy-consent, license-upgrade and key-activation calls from application
 * code to a SOAP service through the WCF ClientBase channel. Most operations come in pairs. A
 * public overload takes loose arguments and packs them, with the QlmSoapHeader, into a request
 * message object. It then calls the explicit interface implementation, which hands that object to
 * base.Channel and returns its Task without awaiting it. GetOrganizationAsync skips the packing
 * step: it is public and takes a prebuilt request. Each packing overload builds a fresh request
 * object, so calls share no message state.
 */
namespace QlmAspService {
    using System;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        /// <summary>
        /// The Advanced browsable state hides this member from default IntelliSense listings. Being
        /// an explicit interface member, it is reachable only through a QlmServiceSoap reference.
        /// The Task comes straight from the channel, so its completion and errors are the
        /// channel's.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AddOrganizationResponse> QlmAspService.QlmServiceSoap.AddOrganizationAsync(QlmAspService.AddOrganizationRequest request) {
            return base.Channel.AddOrganizationAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.AddOrganizationResponse> AddOrganizationAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, QlmAspService.QlmOrganizationInfo organizationInfo) {
            // Header and organization info are stored as given; nothing here checks them for null.
            QlmAspService.AddOrganizationRequest inValue = new QlmAspService.AddOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.organizationInfo = organizationInfo;
            // The cast is required because the request-taking method is an explicit interface
            // member. Without it, no AddOrganizationAsync overload on this class accepts an
            // AddOrganizationRequest.
            return ((QlmAspService.QlmServiceSoap)(this)).AddOrganizationAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateOrganizationResponse> QlmAspService.QlmServiceSoap.UpdateOrganizationAsync(QlmAspService.UpdateOrganizationRequest request) {
            return base.Channel.UpdateOrganizationAsync(request);
        }
        
        /// <summary>
        /// Same packing as AddOrganizationAsync; only the request type and the channel operation
        /// differ.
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
        /// Takes the whole organization info object, not just an identifier, and forwards it
        /// unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DeleteOrganizationResponse> DeleteOrganizationAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, QlmAspService.QlmOrganizationInfo organizationInfo) {
            QlmAspService.DeleteOrganizationRequest inValue = new QlmAspService.DeleteOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.organizationInfo = organizationInfo;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteOrganizationAsync(inValue);
        }

        /// <summary>
        /// Unlike its neighbours, this is public rather than explicit. Callers must therefore build
        /// the GetOrganizationRequest, including any header, themselves.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetOrganizationResponse> GetOrganizationAsync(QlmAspService.GetOrganizationRequest request) {
            return base.Channel.GetOrganizationAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdatePrivacyConsentResponse> QlmAspService.QlmServiceSoap.UpdatePrivacyConsentAsync(QlmAspService.UpdatePrivacyConsentRequest request) {
            return base.Channel.UpdatePrivacyConsentAsync(request);
        }
        
        /// <summary>
        /// The email string and consent flag are copied into the request as passed, with no
        /// validation in this method.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdatePrivacyConsentResponse> UpdatePrivacyConsentAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool consent) {
            QlmAspService.UpdatePrivacyConsentRequest inValue = new QlmAspService.UpdatePrivacyConsentRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.consent = consent;
            // Routed through the interface cast for the same reason as AddOrganizationAsync.
            return ((QlmAspService.QlmServiceSoap)(this)).UpdatePrivacyConsentAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdatePrivacyConsentHttpResponse> QlmAspService.QlmServiceSoap.UpdatePrivacyConsentHttpAsync(QlmAspService.UpdatePrivacyConsentHttpRequest request) {
            return base.Channel.UpdatePrivacyConsentHttpAsync(request);
        }
        
        /// <summary>
        /// The request carries only the header; this overload takes no other input.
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
        /// Each of the nine arguments after the header maps to the request field of the same name.
        /// The features array is assigned by reference, not copied, so the caller's array object is
        /// the one placed in the request.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpgradeLicenseExResponse> UpgradeLicenseExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, System.DateTime dtExpiry, int expiryDuration, string comment) {
            QlmAspService.UpgradeLicenseExRequest inValue = new QlmAspService.UpgradeLicenseExRequest();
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
            // The returned Task is not awaited here, so the caller decides when to observe the
            // result.
            return ((QlmAspService.QlmServiceSoap)(this)).UpgradeLicenseExAsync(inValue);
        }

        /// <summary>
        /// Callers reach this only through a QlmServiceSoap reference with an ActivateKeyExRequest
        /// they build themselves, since the member is explicit.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivateKeyExResponse> QlmAspService.QlmServiceSoap.ActivateKeyExAsync(QlmAspService.ActivateKeyExRequest request) {
            return base.Channel.ActivateKeyExAsync(request);
        }
    }
    
}
