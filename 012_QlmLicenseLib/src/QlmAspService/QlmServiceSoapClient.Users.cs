namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        public System.Threading.Tasks.Task<AddUserEx3Response> AddUserEx3Async(QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, bool privacyConsent, int organizationID) {
            AddUserEx3Request inValue = new AddUserEx3Request();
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
            inValue.privacyConsent = privacyConsent;
            inValue.organizationID = organizationID;
            return ((QlmServiceSoap)(this)).AddUserEx3Async(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserEx2Response> QlmServiceSoap.AddUserEx2Async(AddUserEx2Request request) {
            return base.Channel.AddUserEx2Async(request);
        }

        public System.Threading.Tasks.Task<AddUserEx2Response> AddUserEx2Async(QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, bool privacyConsent) {
            AddUserEx2Request inValue = new AddUserEx2Request();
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
            inValue.privacyConsent = privacyConsent;
            return ((QlmServiceSoap)(this)).AddUserEx2Async(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserExResponse> QlmServiceSoap.AddUserExAsync(AddUserExRequest request) {
            return base.Channel.AddUserExAsync(request);
        }

        public System.Threading.Tasks.Task<AddUserExResponse> AddUserExAsync(QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists) {
            AddUserExRequest inValue = new AddUserExRequest();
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
            return ((QlmServiceSoap)(this)).AddUserExAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserResponse> QlmServiceSoap.AddUserAsync(AddUserRequest request) {
            return base.Channel.AddUserAsync(request);
        }

        public System.Threading.Tasks.Task<AddUserResponse> AddUserAsync(QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList) {
            AddUserRequest inValue = new AddUserRequest();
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
            return ((QlmServiceSoap)(this)).AddUserAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteUserResponse> QlmServiceSoap.DeleteUserAsync(DeleteUserRequest request) {
            return base.Channel.DeleteUserAsync(request);
        }

        public System.Threading.Tasks.Task<DeleteUserResponse> DeleteUserAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail) {
            DeleteUserRequest inValue = new DeleteUserRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            return ((QlmServiceSoap)(this)).DeleteUserAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteUserExResponse> QlmServiceSoap.DeleteUserExAsync(DeleteUserExRequest request) {
            return base.Channel.DeleteUserExAsync(request);
        }

        public System.Threading.Tasks.Task<DeleteUserExResponse> DeleteUserExAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool deleteUserAccount) {
            DeleteUserExRequest inValue = new DeleteUserExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.deleteUserAccount = deleteUserAccount;
            return ((QlmServiceSoap)(this)).DeleteUserExAsync(inValue);
        }
    }
}
