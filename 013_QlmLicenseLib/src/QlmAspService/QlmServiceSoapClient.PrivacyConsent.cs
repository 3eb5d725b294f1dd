/*
 * Wraps asynchronous SOAP operations of QlmServiceSoap for organizations, privacy consent, license
 * upgrades and key activation. Most operations come as a pair: an explicit QlmServiceSoap member
 * that hands a request message to the WCF channel owned by ClientBase, and a public overload that
 * takes loose arguments, copies them into a new request object and reaches that member through a
 * cast of this. Every method returns the channel's Task of the matching response message, and no
 * state is kept here beyond the channel the base class manages.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {


        /// <summary>
        /// Packs the header and organization record into an UpdateOrganizationRequest and
        /// dispatches it through the QlmServiceSoap interface rather than calling any class member
        /// directly.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateOrganizationResponse> UpdateOrganizationAsync(QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo) {
            UpdateOrganizationRequest inValue = new UpdateOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.organizationInfo = organizationInfo;
            return ((QlmServiceSoap)(this)).UpdateOrganizationAsync(inValue);
        }
        
        /// <summary>
        /// The Advanced browsable state hides this member from default IntelliSense listings,
        /// steering callers toward the parameter overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteOrganizationResponse> QlmServiceSoap.DeleteOrganizationAsync(DeleteOrganizationRequest request) {
            // base.Channel is the proxy ClientBase builds from the endpoint configuration; the
            // returned task completes when the service replies or faults.
            return base.Channel.DeleteOrganizationAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteOrganizationResponse> DeleteOrganizationAsync(QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo) {
            DeleteOrganizationRequest inValue = new DeleteOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.organizationInfo = organizationInfo;
            // The cast to QlmServiceSoap is required because an explicitly implemented interface
            // member cannot be called by name on the class; without it the call would bind back to
            // this public overload and recurse.
            return ((QlmServiceSoap)(this)).DeleteOrganizationAsync(inValue);
        }
        
        /// <summary>
        /// Unlike its neighbours, this is a public member taking the request message directly, so
        /// callers must build GetOrganizationRequest themselves.
        /// </summary>
        public System.Threading.Tasks.Task<GetOrganizationResponse> GetOrganizationAsync(GetOrganizationRequest request) {
            return base.Channel.GetOrganizationAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdatePrivacyConsentResponse> QlmServiceSoap.UpdatePrivacyConsentAsync(UpdatePrivacyConsentRequest request) {
            return base.Channel.UpdatePrivacyConsentAsync(request);
        }
        
        /// <summary>
        /// The email and consent flag are copied as given, so a null email or a false flag reaches
        /// the service unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<UpdatePrivacyConsentResponse> UpdatePrivacyConsentAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool consent) {
            UpdatePrivacyConsentRequest inValue = new UpdatePrivacyConsentRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.consent = consent;
            return ((QlmServiceSoap)(this)).UpdatePrivacyConsentAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdatePrivacyConsentHttpResponse> QlmServiceSoap.UpdatePrivacyConsentHttpAsync(UpdatePrivacyConsentHttpRequest request) {
            return base.Channel.UpdatePrivacyConsentHttpAsync(request);
        }
        
        /// <summary>
        /// Only the header is carried; the request has no other fields set here.
        /// </summary>
        public System.Threading.Tasks.Task<UpdatePrivacyConsentHttpResponse> UpdatePrivacyConsentHttpAsync(QlmSoapHeader QlmSoapHeader) {
            UpdatePrivacyConsentHttpRequest inValue = new UpdatePrivacyConsentHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).UpdatePrivacyConsentHttpAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpgradeLicenseExResponse> QlmServiceSoap.UpgradeLicenseExAsync(UpgradeLicenseExRequest request) {
            return base.Channel.UpgradeLicenseExAsync(request);
        }
        
        /// <summary>
        /// The features array is stored by reference, so changing it before the call is serialized
        /// alters what is sent.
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
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyExResponse> QlmServiceSoap.ActivateKeyExAsync(ActivateKeyExRequest request) {
            return base.Channel.ActivateKeyExAsync(request);
        }
        
        /// <summary>
        /// The many string and int parameters are copied positionally into like-typed fields, so
        /// swapping two arguments of the same type compiles cleanly but sends wrong values.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyExResponse> ActivateKeyExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID) {
            ActivateKeyExRequest inValue = new ActivateKeyExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            return ((QlmServiceSoap)(this)).ActivateKeyExAsync(inValue);
        }
        
        /// <summary>
        /// Only the explicit, message-based form of this operation is defined in this part of the
        /// class.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyForUserResponse> QlmServiceSoap.ActivateKeyForUserAsync(ActivateKeyForUserRequest request) {
            return base.Channel.ActivateKeyForUserAsync(request);
        }
    }
}
