#pragma warning disable 1591

namespace QlmAspService {
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Builds the richest add-user request: 19 values after the header, being all of
        /// AddUserEx2's plus organizationID. Several parameters in a row are strings, so passing
        /// them in the wrong order still compiles but puts each value in the wrong request field.
        /// </summary>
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
            // The cast is needed because the request-taking member is an explicit interface
            // implementation; it cannot be called through the class type, and no public overload
            // takes an AddUserEx3Request.
            return ((QlmServiceSoap)(this)).AddUserEx3Async(inValue);
        }
        
        /// <summary>
        /// Marking this Advanced hides the request-object form from default IntelliSense, leaving
        /// the flat-parameter overload as the visible API.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserEx2Response> QlmServiceSoap.AddUserEx2Async(AddUserEx2Request request) {
            // ClientBase exposes the channel as Channel, and this call passes the request to it
            // unchanged; the returned task finishes when the channel returns an AddUserEx2Response
            // or fails.
            return base.Channel.AddUserEx2Async(request);
        }
        
        /// <summary>
        /// Same as the Ex3 overload without organizationID: 18 values after the header, ending with
        /// privacyConsent.
        /// </summary>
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
            // Routes through the explicit member above, so anything that should run on every Ex2
            // call belongs there and not here.
            return ((QlmServiceSoap)(this)).AddUserEx2Async(inValue);
        }
        
        /// <summary>
        /// Sends a prepared AddUserExRequest to the channel with no changes.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserExResponse> QlmServiceSoap.AddUserExAsync(AddUserExRequest request) {
            return base.Channel.AddUserExAsync(request);
        }
        
        /// <summary>
        /// Has 17 values after the header: the 15 of AddUserAsync, then affiliateID and
        /// updateIfExists. The flag is copied straight into the request.
        /// </summary>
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
            // Like the other overloads, the cast to QlmServiceSoap picks the request-object member
            // rather than calling this method again.
            return ((QlmServiceSoap)(this)).AddUserExAsync(inValue);
        }
        
        /// <summary>
        /// Passes a prepared AddUserRequest straight to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserResponse> QlmServiceSoap.AddUserAsync(AddUserRequest request) {
            return base.Channel.AddUserAsync(request);
        }
        
        /// <summary>
        /// Base add-user form with 15 values after the header, ending with includeInMailList; it
        /// has no affiliateID, updateIfExists, privacyConsent or organizationID fields.
        /// </summary>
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
        
        /// <summary>
        /// Passes a prepared DeleteUserRequest straight to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteUserResponse> QlmServiceSoap.DeleteUserAsync(DeleteUserRequest request) {
            return base.Channel.DeleteUserAsync(request);
        }
        
        /// <summary>
        /// The request carries only the header and eCustomerEmail, so the email string is the only
        /// value the call sends apart from the header.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteUserResponse> DeleteUserAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail) {
            DeleteUserRequest inValue = new DeleteUserRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            return ((QlmServiceSoap)(this)).DeleteUserAsync(inValue);
        }
        
        /// <summary>
        /// Passes a prepared DeleteUserExRequest straight to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteUserExResponse> QlmServiceSoap.DeleteUserExAsync(DeleteUserExRequest request) {
            return base.Channel.DeleteUserExAsync(request);
        }
        
        /// <summary>
        /// Adds the deleteUserAccount flag to the DeleteUserAsync fields. The bool is copied as
        /// given, and nothing here changes it.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteUserExResponse> DeleteUserExAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool deleteUserAccount) {
            DeleteUserExRequest inValue = new DeleteUserExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.deleteUserAccount = deleteUserAccount;
            // Any exception from the channel comes back through the returned task; this method
            // does not catch or retry.
            return ((QlmServiceSoap)(this)).DeleteUserExAsync(inValue);
        }
    }
}
#pragma warning restore 1591
