/*
 * Sends user-management SOAP calls through a WCF client: it adds users with four growing parameter
 * sets and deletes users by email. Each public method copies its arguments one-for-one into a
 * newly built request object. It then casts this to the QlmServiceSoap interface, so the call
 * lands on the request-taking interface member, which hands the request to the ClientBase channel
 * and returns the channel's task unchanged. The QlmSoapHeader argument travels inside every
 * request instead of being set on the client, so the client keeps no per-call state beyond the
 * channel its base class owns.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Flattened form of the Ex3 add: its parameters are those of AddUserEx2Async with
        /// organizationID appended, so a caller of the Ex2 overload moves up by adding one trailing
        /// argument.
        /// </summary>
        public System.Threading.Tasks.Task<AddUserEx3Response> AddUserEx3Async(QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, bool privacyConsent, int organizationID) {
            // A fresh request object is built for every call, so concurrent calls on the same
            // client never share field values.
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
            // The task is returned without awaiting, so this method adds no continuation of its
            // own and the caller observes completion or faults directly on the channel's task.
            return ((QlmServiceSoap)(this)).AddUserEx3Async(inValue);
        }
        
        /// <summary>
        /// EditorBrowsable Advanced hides this member from default IntelliSense listings. As an
        /// explicit interface implementation it can be called only through a QlmServiceSoap
        /// reference, which is how the flattened overload below reaches it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserEx2Response> QlmAspService.QlmServiceSoap.AddUserEx2Async(AddUserEx2Request request) {
            // base.Channel is the proxy that ClientBase creates for the QlmServiceSoap contract.
            // The request object is passed through untouched.
            return base.Channel.AddUserEx2Async(request);
        }
        
        /// <summary>
        /// Same copying as the Ex3 overload minus organizationID. The assignments follow the
        /// parameter order, which makes a missed field easy to spot when the request type changes.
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
            // Without the cast this would not compile, because the overload that takes
            // AddUserEx2Request exists only as an explicit interface member. The cast keeps both
            // overloads on one path through the channel.
            return ((QlmServiceSoap)(this)).AddUserEx2Async(inValue);
        }
        
        /// <summary>
        /// Forwards the Ex-level request to the channel exactly as the Ex2 member does.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserExResponse> QlmAspService.QlmServiceSoap.AddUserExAsync(AddUserExRequest request) {
            return base.Channel.AddUserExAsync(request);
        }
        
        /// <summary>
        /// Ex level drops privacyConsent compared with Ex2. affiliateID and updateIfExists are
        /// still copied, so the request carries two more fields than the base AddUser request.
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
            // Routed through the interface cast for the same reason as the Ex2 overload.
            return ((QlmServiceSoap)(this)).AddUserExAsync(inValue);
        }
        
        /// <summary>
        /// Forwards the base add request to the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddUserResponse> QlmAspService.QlmServiceSoap.AddUserAsync(AddUserRequest request) {
            return base.Channel.AddUserAsync(request);
        }
        
        /// <summary>
        /// Base add: only contact data, notes and the mail-list flag are copied. No affiliate,
        /// update-if-exists or privacy-consent field is set on this request type.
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
        /// Forwards the delete request to the channel unchanged, like the add members above.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteUserResponse> QlmAspService.QlmServiceSoap.DeleteUserAsync(DeleteUserRequest request) {
            return base.Channel.DeleteUserAsync(request);
        }
        
        /// <summary>
        /// The email is the only identifying value copied into the request. No name or numeric ID
        /// is sent, so the email string passed here must match the one used when the user was
        /// added.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteUserResponse> DeleteUserAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail) {
            DeleteUserRequest inValue = new DeleteUserRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            return ((QlmServiceSoap)(this)).DeleteUserAsync(inValue);
        }
        
        /// <summary>
        /// Forwards the extended delete request to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteUserExResponse> QlmAspService.QlmServiceSoap.DeleteUserExAsync(DeleteUserExRequest request) {
            return base.Channel.DeleteUserExAsync(request);
        }
        
        /// <summary>
        /// Extends DeleteUserAsync with the deleteUserAccount flag. The flag is copied straight
        /// into the request alongside the email and the header, with no defaulting or validation on
        /// the client side.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteUserExResponse> DeleteUserExAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool deleteUserAccount) {
            DeleteUserExRequest inValue = new DeleteUserExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eCustomerEmail = eCustomerEmail;
            inValue.deleteUserAccount = deleteUserAccount;
            return ((QlmServiceSoap)(this)).DeleteUserExAsync(inValue);
        }
    }
}
