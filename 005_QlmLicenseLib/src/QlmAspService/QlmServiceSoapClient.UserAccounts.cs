/*
 * Partial WCF client proxy for the account-administration and bulk-upload operations of the
 * QlmServiceSoap contract. Each operation comes as a pair of methods. The public overload packs
 * the caller's arguments into a request message object. It then calls the explicit interface
 * implementation, which hands that message to the channel supplied by ClientBase. The channel
 * sends it and returns a task for the reply. Apart from what the base class holds, no state is
 * kept between calls.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        /// <summary>
        /// Explicit interface implementation that forwards the request unchanged to the channel.
        /// The attribute marks it Advanced, so editors may hide it from completion lists. The
        /// returned task completes with the service's response message or faults if the call fails.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UnlockUserAccountResponse> QlmAspService.QlmServiceSoap.UnlockUserAccountAsync(QlmAspService.UnlockUserAccountRequest request) {
            return base.Channel.UnlockUserAccountAsync(request);
        }
        
        /// <summary>
        /// Copies the SOAP header and the account string into a new request message. Nothing here
        /// checks for null or empty values; they are passed through for the serializer and the
        /// service to handle.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UnlockUserAccountResponse> UnlockUserAccountAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string userAccount) {
            QlmAspService.UnlockUserAccountRequest inValue = new QlmAspService.UnlockUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.userAccount = userAccount;
            // The cast is needed because the message-taking method is an explicit interface member
            // and can only be reached through the interface type.
            return ((QlmAspService.QlmServiceSoap)(this)).UnlockUserAccountAsync(inValue);
        }
        
        /// <summary>
        /// Passes a prebuilt create request straight to the channel.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.CreateUserAccountResponse> QlmAspService.QlmServiceSoap.CreateUserAccountAsync(QlmAspService.CreateUserAccountRequest request) {
            return base.Channel.CreateUserAccountAsync(request);
        }
        
        /// <summary>
        /// Sends two separate values: the eUserAccount string and the QlmUserAccount object, which
        /// go into the request's eUserAccount and UserAccount members.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.CreateUserAccountResponse> CreateUserAccountAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eUserAccount, QlmAspService.QlmUserAccount ua) {
            QlmAspService.CreateUserAccountRequest inValue = new QlmAspService.CreateUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccount = eUserAccount;
            inValue.UserAccount = ua;
            return ((QlmAspService.QlmServiceSoap)(this)).CreateUserAccountAsync(inValue);
        }
        
        /// <summary>
        /// Channel forwarder for the update message.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UpdateUserAccountResponse> QlmAspService.QlmServiceSoap.UpdateUserAccountAsync(QlmAspService.UpdateUserAccountRequest request) {
            return base.Channel.UpdateUserAccountAsync(request);
        }
        
        /// <summary>
        /// Built the same way as the create call, with the same two account values, but into an
        /// UpdateUserAccountRequest, so it reaches the service's update operation.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UpdateUserAccountResponse> UpdateUserAccountAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eUserAccount, QlmAspService.QlmUserAccount ua) {
            QlmAspService.UpdateUserAccountRequest inValue = new QlmAspService.UpdateUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccount = eUserAccount;
            inValue.UserAccount = ua;
            return ((QlmAspService.QlmServiceSoap)(this)).UpdateUserAccountAsync(inValue);
        }
        
        /// <summary>
        /// Forwards a delete request to the channel as given.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.DeleteUserAccountResponse> QlmAspService.QlmServiceSoap.DeleteUserAccountAsync(QlmAspService.DeleteUserAccountRequest request) {
            return base.Channel.DeleteUserAccountAsync(request);
        }
        
        /// <summary>
        /// Unlike create and update, the delete request carries only the header and the
        /// eUserAccount string, with no account object.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.DeleteUserAccountResponse> DeleteUserAccountAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eUserAccount) {
            QlmAspService.DeleteUserAccountRequest inValue = new QlmAspService.DeleteUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccount = eUserAccount;
            return ((QlmAspService.QlmServiceSoap)(this)).DeleteUserAccountAsync(inValue);
        }
        
        /// <summary>
        /// Channel forwarder for the affiliates upload.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadAffiliatesResponse> QlmAspService.QlmServiceSoap.UploadAffiliatesAsync(QlmAspService.UploadAffiliatesRequest request) {
            return base.Channel.UploadAffiliatesAsync(request);
        }
        
        /// <summary>
        /// Sends the affiliates XML as a single string together with updatedUtcDate. The DateTime
        /// is stored as given, and its Kind is not converted here, so the caller must pass a UTC
        /// value if the name is to hold.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UploadAffiliatesResponse> UploadAffiliatesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eAffiliatesXml, System.DateTime updatedUtcDate) {
            QlmAspService.UploadAffiliatesRequest inValue = new QlmAspService.UploadAffiliatesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eAffiliatesXml = eAffiliatesXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadAffiliatesAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadOrganizationsResponse> QlmAspService.QlmServiceSoap.UploadOrganizationsAsync(QlmAspService.UploadOrganizationsRequest request) {
            return base.Channel.UploadOrganizationsAsync(request);
        }
        
        /// <summary>
        /// Same message shape as the affiliates upload: a header, an XML string and a timestamp,
        /// placed in an UploadOrganizationsRequest.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UploadOrganizationsResponse> UploadOrganizationsAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrganizationsXml, System.DateTime updatedUtcDate) {
            QlmAspService.UploadOrganizationsRequest inValue = new QlmAspService.UploadOrganizationsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganizationsXml = eOrganizationsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadOrganizationsAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.UploadVendorsResponse> QlmAspService.QlmServiceSoap.UploadVendorsAsync(QlmAspService.UploadVendorsRequest request) {
            return base.Channel.UploadVendorsAsync(request);
        }
        
        /// <summary>
        /// Same message shape again, for vendors, with the XML going into eVendorsXml.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.UploadVendorsResponse> UploadVendorsAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eVendorsXml, System.DateTime updatedUtcDate) {
            QlmAspService.UploadVendorsRequest inValue = new QlmAspService.UploadVendorsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVendorsXml = eVendorsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmAspService.QlmServiceSoap)(this)).UploadVendorsAsync(inValue);
        }
    }
}
