#pragma warning disable 1591

namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// EditorBrowsable Advanced hides this member from ordinary IntelliSense, leaving the
        /// argument-taking overload as the visible entry point; it is reachable only through a
        /// QlmServiceSoap reference.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddOrganizationResponse> QlmServiceSoap.AddOrganizationAsync(AddOrganizationRequest request) {
            return base.Channel.AddOrganizationAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<AddOrganizationResponse> AddOrganizationAsync(QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo) {
            // The request wrapper carries the SOAP header and the body fields, so the header
            // travels with every message built here.
            AddOrganizationRequest inValue = new AddOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.organizationInfo = organizationInfo;
            // The cast is required because an explicit interface member cannot be called through
            // this directly; without it the name would resolve only to this two-argument overload
            // and the call would not compile.
            return ((QlmServiceSoap)(this)).AddOrganizationAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateOrganizationResponse> QlmServiceSoap.UpdateOrganizationAsync(UpdateOrganizationRequest request) {
            return base.Channel.UpdateOrganizationAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UpdateOrganizationResponse> UpdateOrganizationAsync(QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo) {
            UpdateOrganizationRequest inValue = new UpdateOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.organizationInfo = organizationInfo;
            return ((QlmServiceSoap)(this)).UpdateOrganizationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteOrganizationResponse> QlmServiceSoap.DeleteOrganizationAsync(DeleteOrganizationRequest request) {
            return base.Channel.DeleteOrganizationAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DeleteOrganizationResponse> DeleteOrganizationAsync(QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo) {
            DeleteOrganizationRequest inValue = new DeleteOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.organizationInfo = organizationInfo;
            return ((QlmServiceSoap)(this)).DeleteOrganizationAsync(inValue);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetOrganizationResponse> GetOrganizationAsync(GetOrganizationRequest request) {
            // Unlike its neighbours this operation has a single public method that takes the
            // request message itself, so callers must build GetOrganizationRequest themselves.
            return base.Channel.GetOrganizationAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdatePrivacyConsentResponse> QlmServiceSoap.UpdatePrivacyConsentAsync(UpdatePrivacyConsentRequest request) {
            return base.Channel.UpdatePrivacyConsentAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UpdatePrivacyConsentResponse> UpdatePrivacyConsentAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool consent) {
            // The consent flag is sent as given with the email, and both false and true go out as
            // a request.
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
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UpdatePrivacyConsentHttpResponse> UpdatePrivacyConsentHttpAsync(QlmSoapHeader QlmSoapHeader) {
            // Only the header is set, so any other request fields keep their constructor defaults.
            UpdatePrivacyConsentHttpRequest inValue = new UpdatePrivacyConsentHttpRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)(this)).UpdatePrivacyConsentHttpAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpgradeLicenseExResponse> QlmServiceSoap.UpgradeLicenseExAsync(UpgradeLicenseExRequest request) {
            return base.Channel.UpgradeLicenseExAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UpgradeLicenseExResponse> UpgradeLicenseExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, System.DateTime dtExpiry, int expiryDuration, string comment) {
            // Each argument is assigned to the request field of the same name one by one, so a new
            // parameter needs both a new field assignment here and a matching field on the request
            // type.
            UpgradeLicenseExRequest inValue = new UpgradeLicenseExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            // The array reference is stored as passed; a null here is handed to the channel
            // unchanged.
            inValue.features = features;
            inValue.dtExpiry = dtExpiry;
            inValue.expiryDuration = expiryDuration;
            inValue.comment = comment;
            return ((QlmServiceSoap)(this)).UpgradeLicenseExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyExResponse> QlmServiceSoap.ActivateKeyExAsync(ActivateKeyExRequest request) {
            // Only the explicit interface form of this operation appears here, so code in this
            // file reaches it through a QlmServiceSoap reference.
            return base.Channel.ActivateKeyExAsync(request);
        }
    }
}
#pragma warning restore 1591
