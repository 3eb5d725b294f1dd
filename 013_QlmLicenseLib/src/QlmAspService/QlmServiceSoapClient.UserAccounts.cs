/*
 * Wraps each user-account and upload operation of a SOAP service as an asynchronous call on a WCF
 * client proxy. Every operation comes as a pair: an explicit interface member that forwards a
 * prebuilt request message to the channel, and a public overload that builds that message from
 * loose arguments and then routes through the interface member. Arguments, the header included,
 * are copied into the request as given, with no checks for null or empty values. Each method
 * returns the channel's task without awaiting it, so the caller sees the service's result or fault
 * through that task.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace QlmAspService
{
    // ---------- Client proxy ----------

    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {
        /// <summary>
        /// The explicit interface member is the only place in this file that touches base.Channel,
        /// so the message-object form of each call goes straight to the service proxy. The Advanced
        /// editor-browsable flag can hide it from code completion in editors that honour the flag.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Task<CreateUserAccountResponse> QlmServiceSoap.CreateUserAccountAsync(CreateUserAccountRequest request)
        {
            return base.Channel.CreateUserAccountAsync(request);
        }

        /// <summary>
        /// Copies the header, the account string and the account object into a new request message,
        /// one field each, before sending it.
        /// </summary>
        public Task<CreateUserAccountResponse> CreateUserAccountAsync(QlmSoapHeader? QlmSoapHeader, string? eUserAccount, QlmUserAccount? ua)
        {
            CreateUserAccountRequest request = new CreateUserAccountRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eUserAccount = eUserAccount;
            request.ua = ua;
            // The cast is needed because an explicit interface member can only be called through
            // the interface type. The two methods differ in signature, so this call reaches the
            // forwarding member and not this overload again.
            return ((QlmServiceSoap)this).CreateUserAccountAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Task<UpdateUserAccountResponse> QlmServiceSoap.UpdateUserAccountAsync(UpdateUserAccountRequest request)
        {
            return base.Channel.UpdateUserAccountAsync(request);
        }

        public Task<UpdateUserAccountResponse> UpdateUserAccountAsync(QlmSoapHeader? QlmSoapHeader, string? eUserAccount, QlmUserAccount? ua)
        {
            UpdateUserAccountRequest request = new UpdateUserAccountRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eUserAccount = eUserAccount;
            request.ua = ua;
            return ((QlmServiceSoap)this).UpdateUserAccountAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Task<DeleteUserAccountResponse> QlmServiceSoap.DeleteUserAccountAsync(DeleteUserAccountRequest request)
        {
            return base.Channel.DeleteUserAccountAsync(request);
        }

        /// <summary>
        /// Unlike create and update, delete sends only the header and the account string, with no
        /// account object.
        /// </summary>
        public Task<DeleteUserAccountResponse> DeleteUserAccountAsync(QlmSoapHeader? QlmSoapHeader, string? eUserAccount)
        {
            DeleteUserAccountRequest request = new DeleteUserAccountRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eUserAccount = eUserAccount;
            return ((QlmServiceSoap)this).DeleteUserAccountAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Task<UploadAffiliatesResponse> QlmServiceSoap.UploadAffiliatesAsync(UploadAffiliatesRequest request)
        {
            return base.Channel.UploadAffiliatesAsync(request);
        }

        /// <summary>
        /// updatedUtcDate is a non-nullable DateTime, so a value is always set on the request, even
        /// when the caller passes default(DateTime). The same holds for the organization and vendor
        /// uploads that follow.
        /// </summary>
        public Task<UploadAffiliatesResponse> UploadAffiliatesAsync(QlmSoapHeader? QlmSoapHeader, string? eAffiliatesXml, System.DateTime updatedUtcDate)
        {
            UploadAffiliatesRequest request = new UploadAffiliatesRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eAffiliatesXml = eAffiliatesXml;
            request.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)this).UploadAffiliatesAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Task<UploadOrganizationsResponse> QlmServiceSoap.UploadOrganizationsAsync(UploadOrganizationsRequest request)
        {
            return base.Channel.UploadOrganizationsAsync(request);
        }

        public Task<UploadOrganizationsResponse> UploadOrganizationsAsync(QlmSoapHeader? QlmSoapHeader, string? eOrganizationsXml, System.DateTime updatedUtcDate)
        {
            UploadOrganizationsRequest request = new UploadOrganizationsRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eOrganizationsXml = eOrganizationsXml;
            request.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)this).UploadOrganizationsAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Task<UploadVendorsResponse> QlmServiceSoap.UploadVendorsAsync(UploadVendorsRequest request)
        {
            return base.Channel.UploadVendorsAsync(request);
        }

        public Task<UploadVendorsResponse> UploadVendorsAsync(QlmSoapHeader? QlmSoapHeader, string? eVendorsXml, System.DateTime updatedUtcDate)
        {
            UploadVendorsRequest request = new UploadVendorsRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eVendorsXml = eVendorsXml;
            request.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)this).UploadVendorsAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Task<UploadECommerceProvidersResponse> QlmServiceSoap.UploadECommerceProvidersAsync(UploadECommerceProvidersRequest request)
        {
            return base.Channel.UploadECommerceProvidersAsync(request);
        }

        /// <summary>
        /// This is the one upload in the file without an updatedUtcDate argument. Its request
        /// carries only the header and the provider XML string.
        /// </summary>
        public Task<UploadECommerceProvidersResponse> UploadECommerceProvidersAsync(QlmSoapHeader? QlmSoapHeader, string? eProvidersXml)
        {
            UploadECommerceProvidersRequest request = new UploadECommerceProvidersRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eProvidersXml = eProvidersXml;
            return ((QlmServiceSoap)this).UploadECommerceProvidersAsync(request);
        }
    }
}
