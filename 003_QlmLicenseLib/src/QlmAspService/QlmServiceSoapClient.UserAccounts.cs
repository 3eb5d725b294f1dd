/*
 * Exposes user-account and bulk-upload operations of a WCF SOAP service as task-returning methods
 * on a partial client class. Each operation appears twice. A public overload takes the header and
 * plain arguments and copies them into a request message object. It then passes that object to an
 * explicit interface member, which hands it to the channel that ClientBase supplies. The class
 * keeps no state between calls beyond that channel and checks no argument, so nulls go into the
 * request as given.
 */
namespace QlmAspService
{
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap
    {
        /// <summary>
        /// The attribute marks this message-level member as advanced, so editors may hide it from
        /// completion lists, and callers normally use the overload below. The channel's task is
        /// returned directly without being awaited, so completion and any fault are observed by
        /// whoever awaits it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UnlockUserAccountResponse> QlmServiceSoap.UnlockUserAccountAsync(UnlockUserAccountRequest request)
        {
            return base.Channel.UnlockUserAccountAsync(request);
        }

        public global::System.Threading.Tasks.Task<UnlockUserAccountResponse> UnlockUserAccountAsync(QlmSoapHeader QlmSoapHeader, string userAccount)
        {
            UnlockUserAccountRequest inValue = new UnlockUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.userAccount = userAccount;
            // The cast is required. The explicit implementation above cannot be reached through
            // the class type, and no class-level overload accepts a request object, so without the
            // cast this line would not compile.
            return ((QlmServiceSoap)(this)).UnlockUserAccountAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<CreateUserAccountResponse> QlmServiceSoap.CreateUserAccountAsync(CreateUserAccountRequest request)
        {
            return base.Channel.CreateUserAccountAsync(request);
        }

        /// <summary>
        /// Creation and update fill the same three fields: header, eUserAccount and ua. The two
        /// differ only in the request type and the channel method they use.
        /// </summary>
        public global::System.Threading.Tasks.Task<CreateUserAccountResponse> CreateUserAccountAsync(QlmSoapHeader QlmSoapHeader, string eUserAccount, QlmUserAccount ua)
        {
            CreateUserAccountRequest inValue = new CreateUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccount = eUserAccount;
            inValue.ua = ua;
            return ((QlmServiceSoap)(this)).CreateUserAccountAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UpdateUserAccountResponse> QlmServiceSoap.UpdateUserAccountAsync(UpdateUserAccountRequest request)
        {
            return base.Channel.UpdateUserAccountAsync(request);
        }

        /// <summary>
        /// The account object is attached by reference and is not copied here, so changes made to
        /// ua before the request is serialized are what get sent.
        /// </summary>
        public global::System.Threading.Tasks.Task<UpdateUserAccountResponse> UpdateUserAccountAsync(QlmSoapHeader QlmSoapHeader, string eUserAccount, QlmUserAccount ua)
        {
            UpdateUserAccountRequest inValue = new UpdateUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccount = eUserAccount;
            inValue.ua = ua;
            return ((QlmServiceSoap)(this)).UpdateUserAccountAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<DeleteUserAccountResponse> QlmServiceSoap.DeleteUserAccountAsync(DeleteUserAccountRequest request)
        {
            return base.Channel.DeleteUserAccountAsync(request);
        }

        /// <summary>
        /// Unlike unlock, which fills userAccount, delete fills eUserAccount, so the two messages
        /// carry the account string under differently named fields.
        /// </summary>
        public global::System.Threading.Tasks.Task<DeleteUserAccountResponse> DeleteUserAccountAsync(QlmSoapHeader QlmSoapHeader, string eUserAccount)
        {
            DeleteUserAccountRequest inValue = new DeleteUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccount = eUserAccount;
            return ((QlmServiceSoap)(this)).DeleteUserAccountAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UploadAffiliatesResponse> QlmServiceSoap.UploadAffiliatesAsync(UploadAffiliatesRequest request)
        {
            return base.Channel.UploadAffiliatesAsync(request);
        }

        /// <summary>
        /// The three upload methods share one pattern: an XML string and a DateTime are copied into
        /// the request unchanged. No time-zone conversion happens here, so a caller passing a local
        /// time passes it on as given.
        /// </summary>
        public global::System.Threading.Tasks.Task<UploadAffiliatesResponse> UploadAffiliatesAsync(QlmSoapHeader QlmSoapHeader, string eAffiliatesXml, System.DateTime updatedUtcDate)
        {
            UploadAffiliatesRequest inValue = new UploadAffiliatesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eAffiliatesXml = eAffiliatesXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)(this)).UploadAffiliatesAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UploadOrganizationsResponse> QlmServiceSoap.UploadOrganizationsAsync(UploadOrganizationsRequest request)
        {
            return base.Channel.UploadOrganizationsAsync(request);
        }

        /// <summary>
        /// Same shape as the affiliates upload, with the XML stored in eOrganizationsXml.
        /// </summary>
        public global::System.Threading.Tasks.Task<UploadOrganizationsResponse> UploadOrganizationsAsync(QlmSoapHeader QlmSoapHeader, string eOrganizationsXml, System.DateTime updatedUtcDate)
        {
            UploadOrganizationsRequest inValue = new UploadOrganizationsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganizationsXml = eOrganizationsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)(this)).UploadOrganizationsAsync(inValue);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        global::System.Threading.Tasks.Task<UploadVendorsResponse> QlmServiceSoap.UploadVendorsAsync(UploadVendorsRequest request)
        {
            return base.Channel.UploadVendorsAsync(request);
        }

        /// <summary>
        /// Same shape again, with the XML stored in eVendorsXml. The returned task completes when
        /// the channel's call does.
        /// </summary>
        public global::System.Threading.Tasks.Task<UploadVendorsResponse> UploadVendorsAsync(QlmSoapHeader QlmSoapHeader, string eVendorsXml, System.DateTime updatedUtcDate)
        {
            UploadVendorsRequest inValue = new UploadVendorsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVendorsXml = eVendorsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)(this)).UploadVendorsAsync(inValue);
        }
    }
}
