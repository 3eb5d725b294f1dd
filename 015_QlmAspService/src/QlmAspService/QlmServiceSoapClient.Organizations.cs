/*
 * Builds and sends asynchronous SOAP calls for user deletion, organization maintenance, privacy
 * consent, license upgrade and key activation through a WCF ClientBase channel. Most operations
 * come as a pair: a public overload that takes loose arguments and packs them into a request
 * object, and an explicit interface implementation that hands that request unchanged to
 * base.Channel. The public overload reaches its partner only by casting this to QlmServiceSoap, so
 * every packed request goes out through the same channel path. No arguments are checked or changed
 * here, and nulls are forwarded as they are.
 */
namespace QlmAspService {
    using System.Xml.Serialization;
    using System;
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        /// <summary>
        /// Creates a new DeleteUserRequest, copies the header and the customer email into it, and
        /// returns the task from the interface call without awaiting it, so any failure appears
        /// only when the caller awaits the task.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteUserResponse> DeleteUserAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail) {
            QlmAspService.DeleteUserRequest inValue = new QlmAspService.DeleteUserRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            // An explicit interface member can be called only through the interface type, which is
            // why the cast is needed to reach the request-taking overload instead of this public
            // one.
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteUserAsync(inValue);
        }
        
        /// <summary>
        /// EditorBrowsableState.Advanced hides this member from default IntelliSense listings, so
        /// callers normally see only the argument-based overload below; the body passes the request
        /// to the channel as is.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteUserExResponse> QlmAspService.QlmServiceSoap.DeleteUserExAsync(QlmAspService.DeleteUserExRequest request) {
            return base.Channel.DeleteUserExAsync(request);
        }
        
        /// <summary>
        /// Same packing as DeleteUserAsync plus the deleteUserAccount flag, which is copied into
        /// the request without change; the header and email are handled the same way as in the
        /// shorter call.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteUserExResponse> DeleteUserExAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool deleteUserAccount) {
            QlmAspService.DeleteUserExRequest inValue = new QlmAspService.DeleteUserExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.deleteUserAccount = deleteUserAccount;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteUserExAsync(inValue);
        }
        
        /// <summary>
        /// Forwards an already-built AddOrganizationRequest to the channel; the public overload
        /// below is the usual way in.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AddOrganizationResponse> QlmAspService.QlmServiceSoap.AddOrganizationAsync(QlmAspService.AddOrganizationRequest request) {
            return base.Channel.AddOrganizationAsync(request);
        }
        
        /// <summary>
        /// Wraps the header and the organization info in an AddOrganizationRequest; nothing here
        /// checks that organizationInfo is filled in or non-null.
        /// </summary>
        public System.Threading.Tasks.Task<AddOrganizationResponse> AddOrganizationAsync(QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo) {
            QlmAspService.AddOrganizationRequest inValue = new QlmAspService.AddOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.organizationInfo = organizationInfo;
            return ((QlmAspService.QlmServiceSoap)(this)).AddOrganizationAsync(inValue);
        }
        
        /// <summary>
        /// Channel forwarder for UpdateOrganizationRequest, following the same
        /// explicit-implementation pattern as the add call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateOrganizationResponse> QlmAspService.QlmServiceSoap.UpdateOrganizationAsync(QlmAspService.UpdateOrganizationRequest request) {
            return base.Channel.UpdateOrganizationAsync(request);
        }
        
        /// <summary>
        /// Packs the same two values as AddOrganizationAsync, but into an UpdateOrganizationRequest
        /// sent through the update operation.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateOrganizationResponse> UpdateOrganizationAsync(QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo) {
            QlmAspService.UpdateOrganizationRequest inValue = new QlmAspService.UpdateOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.organizationInfo = organizationInfo;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateOrganizationAsync(inValue);
        }
        
        /// <summary>
        /// Channel forwarder for DeleteOrganizationRequest.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteOrganizationResponse> QlmAspService.QlmServiceSoap.DeleteOrganizationAsync(QlmAspService.DeleteOrganizationRequest request) {
            return base.Channel.DeleteOrganizationAsync(request);
        }
        
        /// <summary>
        /// The delete call also takes a whole QlmOrganizationInfo rather than a single key; the
        /// object is placed in the request exactly as given.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteOrganizationResponse> DeleteOrganizationAsync(QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo) {
            QlmAspService.DeleteOrganizationRequest inValue = new QlmAspService.DeleteOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.organizationInfo = organizationInfo;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteOrganizationAsync(inValue);
        }
        
        /// <summary>
        /// Unlike its neighbours, this operation is public, takes a ready request and has no
        /// argument-based overload in this class, so the caller must set the header and every other
        /// field on GetOrganizationRequest before calling.
        /// </summary>
        public System.Threading.Tasks.Task<GetOrganizationResponse> GetOrganizationAsync(GetOrganizationRequest request) {
            return base.Channel.GetOrganizationAsync(request);
        }
        
        /// <summary>
        /// Channel forwarder for UpdatePrivacyConsentRequest.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdatePrivacyConsentResponse> QlmAspService.QlmServiceSoap.UpdatePrivacyConsentAsync(QlmAspService.UpdatePrivacyConsentRequest request) {
            return base.Channel.UpdatePrivacyConsentAsync(request);
        }
        
        /// <summary>
        /// Carries the customer email and a consent flag; true and false are both passed through,
        /// so the method sends a consent given or withdrawn alike.
        /// </summary>
        public System.Threading.Tasks.Task<UpdatePrivacyConsentResponse> UpdatePrivacyConsentAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool consent) {
            QlmAspService.UpdatePrivacyConsentRequest inValue = new QlmAspService.UpdatePrivacyConsentRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.consent = consent;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdatePrivacyConsentAsync(inValue);
        }
        
        /// <summary>
        /// Channel forwarder for UpdatePrivacyConsentHttpRequest.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdatePrivacyConsentHttpResponse> QlmAspService.QlmServiceSoap.UpdatePrivacyConsentHttpAsync(QlmAspService.UpdatePrivacyConsentHttpRequest request) {
            return base.Channel.UpdatePrivacyConsentHttpAsync(request);
        }
        
        /// <summary>
        /// Only the SOAP header goes into this request; there is no email or consent argument, so
        /// anything the operation needs must travel in the header.
        /// </summary>
        public System.Threading.Tasks.Task<UpdatePrivacyConsentHttpResponse> UpdatePrivacyConsentHttpAsync(QlmSoapHeader QlmSoapHeader) {
            QlmAspService.UpdatePrivacyConsentHttpRequest inValue = new QlmAspService.UpdatePrivacyConsentHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdatePrivacyConsentHttpAsync(inValue);
        }
        
        /// <summary>
        /// Channel forwarder for UpgradeLicenseExRequest.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpgradeLicenseExResponse> QlmAspService.QlmServiceSoap.UpgradeLicenseExAsync(QlmAspService.UpgradeLicenseExRequest request) {
            return base.Channel.UpgradeLicenseExAsync(request);
        }
        
        /// <summary>
        /// Packs nine license fields plus the header; both dtExpiry and expiryDuration are always
        /// sent together, and nothing in this method chooses between them, so any rule about which
        /// one applies lies outside this code.
        /// </summary>
        public System.Threading.Tasks.Task<UpgradeLicenseExResponse> UpgradeLicenseExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, System.DateTime dtExpiry, int expiryDuration, string comment) {
            QlmAspService.UpgradeLicenseExRequest inValue = new QlmAspService.UpgradeLicenseExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            // Arrays are reference types, so the request holds the caller's features array itself
            // rather than a copy of its elements.
            inValue.features = features;
            inValue.dtExpiry = dtExpiry;
            inValue.expiryDuration = expiryDuration;
            inValue.comment = comment;
            return ((QlmAspService.QlmServiceSoap)(this)).UpgradeLicenseExAsync(inValue);
        }
        
        /// <summary>
        /// Channel forwarder for ActivateKeyExRequest.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivateKeyExResponse> QlmAspService.QlmServiceSoap.ActivateKeyExAsync(QlmAspService.ActivateKeyExRequest request) {
            return base.Channel.ActivateKeyExAsync(request);
        }
        
        /// <summary>
        /// Copies the key, pcid, computer name, product and version numbers, qlmVersion, userData1
        /// and affiliateID into the request one-to-one, with no email field.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyExResponse> ActivateKeyExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID) {
            QlmAspService.ActivateKeyExRequest inValue = new QlmAspService.ActivateKeyExRequest();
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
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyExAsync(inValue);
        }
        
        /// <summary>
        /// Channel forwarder for ActivateKeyForUserRequest.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivateKeyForUserResponse> QlmAspService.QlmServiceSoap.ActivateKeyForUserAsync(QlmAspService.ActivateKeyForUserRequest request) {
            return base.Channel.ActivateKeyForUserAsync(request);
        }
        
        /// <summary>
        /// Same fields as ActivateKeyExAsync plus the email, so the activation request also names a
        /// user.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyForUserResponse> ActivateKeyForUserAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID) {
            QlmAspService.ActivateKeyForUserRequest inValue = new QlmAspService.ActivateKeyForUserRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.email = email;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyForUserAsync(inValue);
        }
        
        /// <summary>
        /// Channel forwarder for ActivateKeyForUserExRequest.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivateKeyForUserExResponse> QlmAspService.QlmServiceSoap.ActivateKeyForUserExAsync(QlmAspService.ActivateKeyForUserExRequest request) {
            return base.Channel.ActivateKeyForUserExAsync(request);
        }
        
        /// <summary>
        /// Extends ActivateKeyForUserAsync by one argument, computerType, which is sent as a plain
        /// int.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyForUserExResponse> ActivateKeyForUserExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType) {
            QlmAspService.ActivateKeyForUserExRequest inValue = new QlmAspService.ActivateKeyForUserExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.email = email;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.computerType = computerType;
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyForUserExAsync(inValue);
        }
        
        /// <summary>
        /// Channel forwarder for ActivateKeyForUserEx2Request.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivateKeyForUserEx2Response> QlmAspService.QlmServiceSoap.ActivateKeyForUserEx2Async(QlmAspService.ActivateKeyForUserEx2Request request) {
            return base.Channel.ActivateKeyForUserEx2Async(request);
        }
        
        /// <summary>
        /// Each activation variant repeats the previous argument list and appends fields; this one
        /// adds privacyConsent after computerType, and a maintainer changing a shared field must
        /// update every variant by hand.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyForUserEx2Response> ActivateKeyForUserEx2Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent) {
            QlmAspService.ActivateKeyForUserEx2Request inValue = new QlmAspService.ActivateKeyForUserEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.email = email;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.computerType = computerType;
            inValue.privacyConsent = privacyConsent;
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyForUserEx2Async(inValue);
        }
        
        /// <summary>
        /// Passes an already-built ActivateKeyForUserEx3Request straight to the channel; the caller
        /// fills every field, since this class adds nothing to the request.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivateKeyForUserEx3Response> QlmAspService.QlmServiceSoap.ActivateKeyForUserEx3Async(QlmAspService.ActivateKeyForUserEx3Request request) {
            return base.Channel.ActivateKeyForUserEx3Async(request);
        }
    }
}
