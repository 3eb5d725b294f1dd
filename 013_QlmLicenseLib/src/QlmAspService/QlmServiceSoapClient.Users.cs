/*
 * Exposes the user and organization operations of a SOAP service as asynchronous calls, as one
 * part of a partial client class built on WCF's ClientBase. Most operations here come in two
 * layers: a public method that takes flat arguments plus a QlmSoapHeader and packs them into a
 * request object, and an explicit interface member that hands that request object to the channel
 * owned by the base class. The public layer reaches the channel only through an interface cast, so
 * each call passes through the explicit member. Nothing is kept between calls besides the channel
 * itself, and each request carries its own header.
 */
namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AddUserExResponse> QlmAspService.QlmServiceSoap.AddUserExAsync(QlmAspService.AddUserExRequest request) {
            // base.Channel is the proxy that ClientBase creates for the configured endpoint; the
            // request object goes to it as is, and its Task is returned directly without being
            // awaited here.
            return base.Channel.AddUserExAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<AddUserExResponse> AddUserExAsync(QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists) {
            // Each argument is copied into the field of the same name, so these assignments must
            // stay in step with AddUserExRequest; a field left unassigned would be sent with its
            // default value.
            QlmAspService.AddUserExRequest inValue = new QlmAspService.AddUserExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerName = customerName;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.customerPhone = customerPhone;
            inValue.customerFax = customerFax;
            inValue.customerMobile = customerMobile;
            inValue.customerCompany = customerCompany;
            inValue.customerAddress1 = customerAddress1;
            inValue.customerAddress2 = customerAddress2;
            inValue.customerCity = customerCity;
            inValue.customerState = customerState;
            inValue.customerZip = customerZip;
            inValue.customerCountry = customerCountry;
            inValue.customerIP = customerIP;
            inValue.customerNotes = customerNotes;
            inValue.includeInMailList = includeInMailList;
            inValue.affiliateID = affiliateID;
            inValue.updateIfExists = updateIfExists;
            // The cast to the service interface is what selects the explicit member above. On the
            // class type only this flat overload is visible, so without the cast the call would
            // not bind to the request-object version.
            return ((QlmAspService.QlmServiceSoap)(this)).AddUserExAsync(inValue);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<AddUserEx2Response> AddUserEx2Async(QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, bool privacyConsent) {
            // This is the same packing as AddUserExAsync with one more flag. The two methods send
            // different request types, so the caller chooses the service operation by choosing the
            // wrapper.
            QlmAspService.AddUserEx2Request inValue = new QlmAspService.AddUserEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerName = customerName;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.customerPhone = customerPhone;
            inValue.customerFax = customerFax;
            inValue.customerMobile = customerMobile;
            inValue.customerCompany = customerCompany;
            inValue.customerAddress1 = customerAddress1;
            inValue.customerAddress2 = customerAddress2;
            inValue.customerCity = customerCity;
            inValue.customerState = customerState;
            inValue.customerZip = customerZip;
            inValue.customerCountry = customerCountry;
            inValue.customerIP = customerIP;
            inValue.customerNotes = customerNotes;
            inValue.includeInMailList = includeInMailList;
            inValue.affiliateID = affiliateID;
            inValue.updateIfExists = updateIfExists;
            // privacyConsent is the only field set here beyond those set in AddUserExAsync.
            inValue.privacyConsent = privacyConsent;
            // The request reaches the channel through the explicit AddUserEx2Async interface
            // member rather than through this public one.
            return ((QlmAspService.QlmServiceSoap)(this)).AddUserEx2Async(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AddUserResponse> QlmAspService.QlmServiceSoap.AddUserAsync(QlmAspService.AddUserRequest request) {
            return base.Channel.AddUserAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<AddUserResponse> AddUserAsync(QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList) {
            // This is the shortest of the three add-user forms: it takes no affiliateID or
            // updateIfExists, so this request never carries them.
            QlmAspService.AddUserRequest inValue = new QlmAspService.AddUserRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.customerName = customerName;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.customerPhone = customerPhone;
            inValue.customerFax = customerFax;
            inValue.customerMobile = customerMobile;
            inValue.customerCompany = customerCompany;
            inValue.customerAddress1 = customerAddress1;
            inValue.customerAddress2 = customerAddress2;
            inValue.customerCity = customerCity;
            inValue.customerState = customerState;
            inValue.customerZip = customerZip;
            inValue.customerCountry = customerCountry;
            inValue.customerIP = customerIP;
            inValue.customerNotes = customerNotes;
            inValue.includeInMailList = includeInMailList;
            return ((QlmAspService.QlmServiceSoap)(this)).AddUserAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteUserExResponse> QlmAspService.QlmServiceSoap.DeleteUserExAsync(QlmAspService.DeleteUserExRequest request) {
            // The request is forwarded untouched and nothing is caught here, so any fault from the
            // channel or the service reaches the caller of this method.
            return base.Channel.DeleteUserExAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DeleteUserExResponse> DeleteUserExAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool deleteUserAccount) {
            // The user is named only by eCustomerEmail. The deleteUserAccount flag is passed
            // through unchanged, and the service decides what it means.
            QlmAspService.DeleteUserExRequest inValue = new QlmAspService.DeleteUserExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.deleteUserAccount = deleteUserAccount;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteUserExAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteUserResponse> QlmAspService.QlmServiceSoap.DeleteUserAsync(QlmAspService.DeleteUserRequest request) {
            return base.Channel.DeleteUserAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DeleteUserResponse> DeleteUserAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail) {
            // This works like DeleteUserExAsync without the deleteUserAccount flag, so the request
            // holds just the header and the email.
            QlmAspService.DeleteUserRequest inValue = new QlmAspService.DeleteUserRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteUserAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.AddOrganizationResponse> QlmAspService.QlmServiceSoap.AddOrganizationAsync(QlmAspService.AddOrganizationRequest request) {
            return base.Channel.AddOrganizationAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<AddOrganizationResponse> AddOrganizationAsync(QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo) {
            // Unlike the user calls, the organization data arrives already grouped in a
            // QlmOrganizationInfo, and it is assigned into the request whole rather than unpacked
            // field by field.
            QlmAspService.AddOrganizationRequest inValue = new QlmAspService.AddOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.organizationInfo = organizationInfo;
            return ((QlmAspService.QlmServiceSoap)(this)).AddOrganizationAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateOrganizationResponse> QlmAspService.QlmServiceSoap.UpdateOrganizationAsync(QlmAspService.UpdateOrganizationRequest request) {
            // This member is explicit, so it can be reached only through a QlmServiceSoap
            // reference. The caller builds the UpdateOrganizationRequest, including its header,
            // and it goes to the channel unchanged.
            return base.Channel.UpdateOrganizationAsync(request);
        }
    }
}
