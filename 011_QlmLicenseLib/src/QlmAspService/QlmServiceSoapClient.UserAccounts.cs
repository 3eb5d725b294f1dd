/*
 * Gives callers of the SOAP service seven asynchronous operations: unlocking, creating, updating
 * and deleting user accounts, and uploading affiliates, organizations and vendors as strings. Each
 * operation is a pair of methods. A public overload packs the header and arguments into a request
 * message, then reaches the explicit interface member, which hands that message to the WCF channel
 * from ClientBase. The returned Task is passed straight through without being awaited, so its
 * completion, result and any fault all come from the channel call.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Threading.Tasks;
using QlmAspService;

namespace QlmAspService
{
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {

        /// <summary>
        /// Explicit implementation, callable only through a QlmServiceSoap reference;
        /// EditorBrowsable Advanced keeps it out of ordinary IntelliSense listings, so callers see
        /// the flat overload below instead.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<UnlockUserAccountResponse> QlmServiceSoap.UnlockUserAccountAsync(UnlockUserAccountRequest a) {
            // base.Channel is the proxy that ClientBase builds for the contract; the request
            // object travels as it is, header included.
            return base.Channel.UnlockUserAccountAsync(a);
        }
        
        /// <summary>
        /// Every field the message needs is set here; a null header or account string is copied
        /// into the request unchanged, since no check is made.
        /// </summary>
        public Task<UnlockUserAccountResponse> UnlockUserAccountAsync(QlmSoapHeader QlmSoapHeader, string userAccount) {
            UnlockUserAccountRequest a = new UnlockUserAccountRequest();
            a.QlmSoapHeader = QlmSoapHeader;
            a.userAccount = userAccount;
            // The cast is needed because an explicit interface member cannot be named on this
            // directly; without it the call would not bind to the channel-forwarding method above.
            return ((QlmServiceSoap)(this)).UnlockUserAccountAsync(a);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<CreateUserAccountResponse> QlmServiceSoap.CreateUserAccountAsync(CreateUserAccountRequest a) {
            return base.Channel.CreateUserAccountAsync(a);
        }
        
        /// <summary>
        /// Same build-then-forward pattern as unlock, with the account object ua set alongside the
        /// string.
        /// </summary>
        public Task<CreateUserAccountResponse> CreateUserAccountAsync(QlmSoapHeader QlmSoapHeader, string eUserAccount, QlmUserAccount ua) {
            CreateUserAccountRequest a = new CreateUserAccountRequest();
            a.QlmSoapHeader = QlmSoapHeader;
            a.eUserAccount = eUserAccount;
            a.ua = ua;
            return ((QlmServiceSoap)(this)).CreateUserAccountAsync(a);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<UpdateUserAccountResponse> QlmServiceSoap.UpdateUserAccountAsync(UpdateUserAccountRequest a) {
            return base.Channel.UpdateUserAccountAsync(a);
        }
        
        public Task<UpdateUserAccountResponse> UpdateUserAccountAsync(QlmSoapHeader QlmSoapHeader, string eUserAccount, QlmUserAccount ua) {
            UpdateUserAccountRequest a = new UpdateUserAccountRequest();
            a.QlmSoapHeader = QlmSoapHeader;
            a.eUserAccount = eUserAccount;
            a.ua = ua;
            return ((QlmServiceSoap)(this)).UpdateUserAccountAsync(a);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<DeleteUserAccountResponse> QlmServiceSoap.DeleteUserAccountAsync(DeleteUserAccountRequest a) {
            return base.Channel.DeleteUserAccountAsync(a);
        }
        
        /// <summary>
        /// Delete carries only the header and the account string, with no account object.
        /// </summary>
        public Task<DeleteUserAccountResponse> DeleteUserAccountAsync(QlmSoapHeader QlmSoapHeader, string eUserAccount) {
            DeleteUserAccountRequest a = new DeleteUserAccountRequest();
            a.QlmSoapHeader = QlmSoapHeader;
            a.eUserAccount = eUserAccount;
            return ((QlmServiceSoap)(this)).DeleteUserAccountAsync(a);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<UploadAffiliatesResponse> QlmServiceSoap.UploadAffiliatesAsync(UploadAffiliatesRequest a) {
            return base.Channel.UploadAffiliatesAsync(a);
        }
        
        /// <summary>
        /// updatedUtcDate is placed into the request as given; its DateTime Kind is not checked or
        /// converted here.
        /// </summary>
        public Task<UploadAffiliatesResponse> UploadAffiliatesAsync(QlmSoapHeader QlmSoapHeader, string eAffiliatesXml, System.DateTime updatedUtcDate) {
            UploadAffiliatesRequest a = new UploadAffiliatesRequest();
            a.QlmSoapHeader = QlmSoapHeader;
            a.eAffiliatesXml = eAffiliatesXml;
            a.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)(this)).UploadAffiliatesAsync(a);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<UploadOrganizationsResponse> QlmServiceSoap.UploadOrganizationsAsync(UploadOrganizationsRequest a) {
            return base.Channel.UploadOrganizationsAsync(a);
        }
        
        public Task<UploadOrganizationsResponse> UploadOrganizationsAsync(QlmSoapHeader QlmSoapHeader, string eOrganizationsXml, System.DateTime updatedUtcDate) {
            UploadOrganizationsRequest a = new UploadOrganizationsRequest();
            a.QlmSoapHeader = QlmSoapHeader;
            a.eOrganizationsXml = eOrganizationsXml;
            a.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)(this)).UploadOrganizationsAsync(a);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<UploadVendorsResponse> QlmServiceSoap.UploadVendorsAsync(UploadVendorsRequest a) {
            return base.Channel.UploadVendorsAsync(a);
        }
        
        /// <summary>
        /// Vendors follow the same shape as affiliates and organizations: header, string payload,
        /// then date.
        /// </summary>
        public Task<UploadVendorsResponse> UploadVendorsAsync(QlmSoapHeader QlmSoapHeader, string eVendorsXml, System.DateTime updatedUtcDate) {
            UploadVendorsRequest a = new UploadVendorsRequest();
            a.QlmSoapHeader = QlmSoapHeader;
            a.eVendorsXml = eVendorsXml;
            a.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)(this)).UploadVendorsAsync(a);
        }
    }
}
