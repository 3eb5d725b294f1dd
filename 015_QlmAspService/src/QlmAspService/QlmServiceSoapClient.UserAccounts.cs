#pragma warning disable 1591

namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Builds a SetServerPropertyRequest from the header and the three strings and sends it.
        /// The returned task completes with the reply, and a service fault or transport failure
        /// during the exchange is reported through that task.
        /// </summary>
        public System.Threading.Tasks.Task<SetServerPropertyResponse> SetServerPropertyAsync(QlmSoapHeader QlmSoapHeader, string ePropertyName, string propertyCategory, string value) {
            SetServerPropertyRequest inValue = new SetServerPropertyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertyName = ePropertyName;
            inValue.propertyCategory = propertyCategory;
            inValue.value = value;
            // The cast is required because the explicit interface member cannot be called through
            // the class type. Calling UploadUserAccountsAsync-style names on this without the cast
            // binds only to the public overloads, which take different parameters.
            return ((QlmServiceSoap)(this)).SetServerPropertyAsync(inValue);
        }
        
        /// <summary>
        /// Advanced editor-browsable state hides this member from completion lists in editors that
        /// honour the attribute. It still compiles and runs normally when called through the
        /// interface.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadUserAccountsResponse> QlmServiceSoap.UploadUserAccountsAsync(UploadUserAccountsRequest request) {
            // Every wrapper in this class ends here. The request object is handed to the
            // ClientBase channel unchanged, so the header and field values the caller supplied are
            // what gets serialized.
            return base.Channel.UploadUserAccountsAsync(request);
        }
        
        /// <summary>
        /// The accounts travel as one XML string. Nothing here parses or validates it, so malformed
        /// XML is only noticed, if at all, once it has been sent.
        /// </summary>
        public System.Threading.Tasks.Task<UploadUserAccountsResponse> UploadUserAccountsAsync(QlmSoapHeader QlmSoapHeader, string eUserAccountsXml) {
            UploadUserAccountsRequest inValue = new UploadUserAccountsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccountsXml = eUserAccountsXml;
            return ((QlmServiceSoap)(this)).UploadUserAccountsAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UnlockUserAccountResponse> QlmServiceSoap.UnlockUserAccountAsync(UnlockUserAccountRequest request) {
            return base.Channel.UnlockUserAccountAsync(request);
        }
        
        /// <summary>
        /// Only the header and the account string go into this request. An empty or null account
        /// string is sent without a check.
        /// </summary>
        public System.Threading.Tasks.Task<UnlockUserAccountResponse> UnlockUserAccountAsync(QlmSoapHeader QlmSoapHeader, string userAccount) {
            UnlockUserAccountRequest inValue = new UnlockUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.userAccount = userAccount;
            return ((QlmServiceSoap)(this)).UnlockUserAccountAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateUserAccountResponse> QlmServiceSoap.CreateUserAccountAsync(CreateUserAccountRequest request) {
            return base.Channel.CreateUserAccountAsync(request);
        }
        
        /// <summary>
        /// Create carries both an account string and a QlmUserAccount object in the same request.
        /// Either may be null, because neither is tested before sending.
        /// </summary>
        public System.Threading.Tasks.Task<CreateUserAccountResponse> CreateUserAccountAsync(QlmSoapHeader QlmSoapHeader, string eUserAccount, QlmUserAccount ua) {
            CreateUserAccountRequest inValue = new CreateUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccount = eUserAccount;
            // The object is stored in the request member named UserAccount, while the update
            // wrapper below stores it in ua. Each name has to match its own request class.
            inValue.UserAccount = ua;
            return ((QlmServiceSoap)(this)).CreateUserAccountAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserAccountResponse> QlmServiceSoap.UpdateUserAccountAsync(UpdateUserAccountRequest request) {
            return base.Channel.UpdateUserAccountAsync(request);
        }
        
        /// <summary>
        /// Mirrors CreateUserAccountAsync with the same argument shape, but builds an
        /// UpdateUserAccountRequest. Swapping the two wrappers would send the same data to a
        /// different operation.
        /// </summary>
        public System.Threading.Tasks.Task<UpdateUserAccountResponse> UpdateUserAccountAsync(QlmSoapHeader QlmSoapHeader, string eUserAccount, QlmUserAccount ua) {
            UpdateUserAccountRequest inValue = new UpdateUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccount = eUserAccount;
            inValue.ua = ua;
            return ((QlmServiceSoap)(this)).UpdateUserAccountAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteUserAccountResponse> QlmServiceSoap.DeleteUserAccountAsync(DeleteUserAccountRequest request) {
            return base.Channel.DeleteUserAccountAsync(request);
        }
        
        /// <summary>
        /// Delete identifies the account by the string alone. No QlmUserAccount object is part of
        /// this request.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteUserAccountResponse> DeleteUserAccountAsync(QlmSoapHeader QlmSoapHeader, string eUserAccount) {
            DeleteUserAccountRequest inValue = new DeleteUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccount = eUserAccount;
            return ((QlmServiceSoap)(this)).DeleteUserAccountAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadAffiliatesResponse> QlmServiceSoap.UploadAffiliatesAsync(UploadAffiliatesRequest request) {
            return base.Channel.UploadAffiliatesAsync(request);
        }
        
        /// <summary>
        /// updatedUtcDate is copied as given with no conversion to UTC. A DateTime of local or
        /// unspecified kind is sent with that kind, and how it serializes depends on the kind.
        /// </summary>
        public System.Threading.Tasks.Task<UploadAffiliatesResponse> UploadAffiliatesAsync(QlmSoapHeader QlmSoapHeader, string eAffiliatesXml, System.DateTime updatedUtcDate) {
            UploadAffiliatesRequest inValue = new UploadAffiliatesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eAffiliatesXml = eAffiliatesXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)(this)).UploadAffiliatesAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadOrganizationsResponse> QlmServiceSoap.UploadOrganizationsAsync(UploadOrganizationsRequest request) {
            return base.Channel.UploadOrganizationsAsync(request);
        }
        
        /// <summary>
        /// Same shape as UploadAffiliatesAsync: an XML string plus a date that is forwarded without
        /// adjusting its kind.
        /// </summary>
        public System.Threading.Tasks.Task<UploadOrganizationsResponse> UploadOrganizationsAsync(QlmSoapHeader QlmSoapHeader, string eOrganizationsXml, System.DateTime updatedUtcDate) {
            UploadOrganizationsRequest inValue = new UploadOrganizationsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganizationsXml = eOrganizationsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)(this)).UploadOrganizationsAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadVendorsResponse> QlmServiceSoap.UploadVendorsAsync(UploadVendorsRequest request) {
            return base.Channel.UploadVendorsAsync(request);
        }
        
        /// <summary>
        /// Same three-argument shape as the affiliate and organization uploads, building an
        /// UploadVendorsRequest.
        /// </summary>
        public System.Threading.Tasks.Task<UploadVendorsResponse> UploadVendorsAsync(QlmSoapHeader QlmSoapHeader, string eVendorsXml, System.DateTime updatedUtcDate) {
            UploadVendorsRequest inValue = new UploadVendorsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVendorsXml = eVendorsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)(this)).UploadVendorsAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadECommerceProvidersResponse> QlmServiceSoap.UploadECommerceProvidersAsync(UploadECommerceProvidersRequest request) {
            return base.Channel.UploadECommerceProvidersAsync(request);
        }
        
        /// <summary>
        /// Unlike the three preceding uploads, this request carries no date, only the header and
        /// the providers XML string.
        /// </summary>
        public System.Threading.Tasks.Task<UploadECommerceProvidersResponse> UploadECommerceProvidersAsync(QlmSoapHeader QlmSoapHeader, string eProvidersXml) {
            UploadECommerceProvidersRequest inValue = new UploadECommerceProvidersRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProvidersXml = eProvidersXml;
            return ((QlmServiceSoap)(this)).UploadECommerceProvidersAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteLicenseResponse> QlmServiceSoap.DeleteLicenseAsync(DeleteLicenseRequest request) {
            return base.Channel.DeleteLicenseAsync(request);
        }
        
        /// <summary>
        /// fieldName and eFieldValue are forwarded together as a pair. The historyTable flag is
        /// passed through untouched, and this client does nothing with it beyond placing it in the
        /// request.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteLicenseResponse> DeleteLicenseAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, bool historyTable) {
            DeleteLicenseRequest inValue = new DeleteLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.historyTable = historyTable;
            return ((QlmServiceSoap)(this)).DeleteLicenseAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableResponse> QlmServiceSoap.DeleteLicenseFromHistoryTableAsync(DeleteLicenseFromHistoryTableRequest request) {
            return base.Channel.DeleteLicenseFromHistoryTableAsync(request);
        }
        
        /// <summary>
        /// Sends the activation key and computer ID as two separate strings. A null or empty
        /// computer ID is not rejected here.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableResponse> DeleteLicenseFromHistoryTableAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            DeleteLicenseFromHistoryTableRequest inValue = new DeleteLicenseFromHistoryTableRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            return ((QlmServiceSoap)(this)).DeleteLicenseFromHistoryTableAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableExResponse> QlmServiceSoap.DeleteLicenseFromHistoryTableExAsync(DeleteLicenseFromHistoryTableExRequest request) {
            return base.Channel.DeleteLicenseFromHistoryTableExAsync(request);
        }
        
        /// <summary>
        /// The Ex variant adds licenseID to the same two strings. The int is not range-checked, so
        /// values such as 0 or -1 are sent exactly as passed.
        /// </summary>
        public System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableExResponse> DeleteLicenseFromHistoryTableExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, int licenseID) {
            DeleteLicenseFromHistoryTableExRequest inValue = new DeleteLicenseFromHistoryTableExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            inValue.licenseID = licenseID;
            return ((QlmServiceSoap)(this)).DeleteLicenseFromHistoryTableExAsync(inValue);
        }
        
        /// <summary>
        /// Because this is an explicit interface member, it is reached through a QlmServiceSoap
        /// reference with a DeleteMultipleActivationsKeyLicenseRequest the caller has already
        /// filled in.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseResponse> QlmServiceSoap.DeleteMultipleActivationsKeyLicenseAsync(DeleteMultipleActivationsKeyLicenseRequest request) {
            return base.Channel.DeleteMultipleActivationsKeyLicenseAsync(request);
        }
    }
}
#pragma warning restore 1591
