/*
 * Forwards calls from this client to the remote service, one asynchronous operation per member,
 * covering organizations, user accounts, queries, server properties, products, vendors,
 * affiliates, e-commerce providers and license deletion. Members come in two shapes. Some take a
 * ready request object and pass it straight to base.Channel. The others are convenience overloads
 * that take a QlmSoapHeader and loose arguments, copy them into a new request, and re-enter
 * through the explicit interface member, which is the one that touches the channel. Nothing here
 * awaits, retries or catches, so each returned Task, and any failure in it, comes from the channel
 * unchanged.
 */
namespace QlmAspService {
    using System;

    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetOrganizationsResponse> GetOrganizationsAsync(GetOrganizationsRequest request) {
            // This operation has no loose-argument overload, so the caller builds the request,
            // including any header it needs. The request goes to the channel untouched, and the
            // channel's task is returned as is.
            return base.Channel.GetOrganizationsAsync(request);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateCustomersOrganizationByDomainResponse> QlmServiceSoap.UpdateCustomersOrganizationByDomainAsync(UpdateCustomersOrganizationByDomainRequest request) {
            // This explicit interface member can only be reached through a QlmServiceSoap
            // reference, which is why the public overload below casts this before calling. It is
            // the one place where this operation reaches base.Channel, so any change to how the
            // request is sent belongs here and covers both call paths.
            return base.Channel.UpdateCustomersOrganizationByDomainAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UpdateCustomersOrganizationByDomainResponse> UpdateCustomersOrganizationByDomainAsync(QlmSoapHeader QlmSoapHeader, string eOrganization) {
            // Each call builds a new request object, so concurrent calls never share or overwrite
            // each other's request fields.
            UpdateCustomersOrganizationByDomainRequest inValue = new UpdateCustomersOrganizationByDomainRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganization = eOrganization;
            // The cast is required. Without it the name resolves only to this public overload,
            // whose parameters do not accept the request type, and the call would not compile.
            // Going through the interface also keeps a single forwarding path to the channel.
            return ((QlmServiceSoap)(this)).UpdateCustomersOrganizationByDomainAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateCustomerOrganizationResponse> QlmServiceSoap.UpdateCustomerOrganizationAsync(UpdateCustomerOrganizationRequest request) {
            // This member only forwards. The request already carries the header, organization and
            // customer email, filled in either by the overload below or by a caller holding the
            // interface.
            return base.Channel.UpdateCustomerOrganizationAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UpdateCustomerOrganizationResponse> UpdateCustomerOrganizationAsync(QlmSoapHeader QlmSoapHeader, string eOrganization, string customerEmail) {
            UpdateCustomerOrganizationRequest inValue = new UpdateCustomerOrganizationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganization = eOrganization;
            inValue.customerEmail = customerEmail;
            // A null header, organization or email is copied into the request as given. No
            // argument is checked on this side of the call.
            return ((QlmServiceSoap)(this)).UpdateCustomerOrganizationAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateOrganizationContactsResponse> QlmServiceSoap.UpdateOrganizationContactsAsync(UpdateOrganizationContactsRequest request) {
            return base.Channel.UpdateOrganizationContactsAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UpdateOrganizationContactsResponse> UpdateOrganizationContactsAsync(QlmSoapHeader QlmSoapHeader, string eOrganization, int primaryContactID, int secondaryContactID) {
            // The two contact IDs are both int and are assigned by position. For example, (h,
            // "org", 5, 7) gives primaryContactID 5 and secondaryContactID 7. If a caller swaps
            // them, it still compiles and silently swaps the roles.
            UpdateOrganizationContactsRequest inValue = new UpdateOrganizationContactsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganization = eOrganization;
            inValue.primaryContactID = primaryContactID;
            inValue.secondaryContactID = secondaryContactID;
            // Routed through the explicit member so that this operation has a single path to the
            // channel.
            return ((QlmServiceSoap)(this)).UpdateOrganizationContactsAsync(inValue);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DownloadUserAccountsResponse> DownloadUserAccountsAsync(DownloadUserAccountsRequest request) {
            // The caller supplies the whole request. No fields are set or defaulted here before
            // sending.
            return base.Channel.DownloadUserAccountsAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DownloadQueriesResponse> DownloadQueriesAsync(DownloadQueriesRequest request) {
            // This operation and its Ex variant below use separate request and response types.
            // They are distinct operations, not overloads of one call.
            return base.Channel.DownloadQueriesAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DownloadQueriesExResponse> DownloadQueriesExAsync(DownloadQueriesExRequest request) {
            // Forwards the Ex request unchanged. Whatever the response contains is decided by the
            // service, not by this client.
            return base.Channel.DownloadQueriesExAsync(request);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetVendorIDResponse> QlmServiceSoap.GetVendorIDAsync(GetVendorIDRequest request) {
            // This forwarding member backs the user-name overload below. A caller holding only the
            // interface can also build GetVendorIDRequest directly.
            return base.Channel.GetVendorIDAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetVendorIDResponse> GetVendorIDAsync(QlmSoapHeader QlmSoapHeader, string user) {
            GetVendorIDRequest inValue = new GetVendorIDRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.user = user;
            // The header and user are set before the call, so the request is complete when the
            // explicit member hands it to the channel.
            return ((QlmServiceSoap)(this)).GetVendorIDAsync(inValue);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetServerPropertyResponse> GetServerPropertyAsync(GetServerPropertyRequest request) {
            // The caller builds the request, so no header is attached here unless the caller set
            // one.
            return base.Channel.GetServerPropertyAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetServerPropertyExResponse> GetServerPropertyExAsync(GetServerPropertyExRequest request) {
            // This sends a different operation from GetServerPropertyAsync. Choosing between them
            // depends only on which method and request type the caller uses.
            return base.Channel.GetServerPropertyExAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DownloadVendorsResponse> DownloadVendorsAsync(DownloadVendorsRequest request) {
            // The request passes through unchanged, and the channel's task is returned without
            // awaiting.
            return base.Channel.DownloadVendorsAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DownloadECommerceProvidersResponse> DownloadECommerceProvidersAsync(DownloadECommerceProvidersRequest request) {
            // This is one of the request-only members, so it follows the same rule as the other
            // download calls: the caller fills in every field.
            return base.Channel.DownloadECommerceProvidersAsync(request);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateProductLatestVersionInformationResponse> QlmServiceSoap.UpdateProductLatestVersionInformationAsync(UpdateProductLatestVersionInformationRequest request) {
            // This member only forwards. The version XML and the three integers were placed in the
            // request by the overload below or by a direct interface caller.
            return base.Channel.UpdateProductLatestVersionInformationAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UpdateProductLatestVersionInformationResponse> UpdateProductLatestVersionInformationAsync(QlmSoapHeader QlmSoapHeader, string eXmlVersionInformation, int productID, int majorVersion, int minorVersion) {
            // The three ints are assigned by position. For example, (h, xml, 12, 3, 1) gives
            // productID 12, majorVersion 3 and minorVersion 1. Because they share a type,
            // reordering them at a call site still compiles.
            UpdateProductLatestVersionInformationRequest inValue = new UpdateProductLatestVersionInformationRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eXmlVersionInformation = eXmlVersionInformation;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).UpdateProductLatestVersionInformationAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadProductsEx2Response> QlmServiceSoap.UploadProductsEx2Async(UploadProductsEx2Request request) {
            // This is the channel entry point for the Ex2 upload. Its request type differs from
            // UploadProductsEx, so the two cannot be substituted for each other.
            return base.Channel.UploadProductsEx2Async(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadProductsEx2Response> UploadProductsEx2Async(QlmSoapHeader QlmSoapHeader, string eVersion, string productsXml, System.DateTime updatedUtcDate, bool overwrite) {
            // Ex2 carries the same fields as UploadProductsEx plus the overwrite flag. That flag
            // is copied as given, and its effect is decided by the service.
            UploadProductsEx2Request inValue = new UploadProductsEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVersion = eVersion;
            inValue.productsXml = productsXml;
            // The DateTime is stored exactly as passed. Nothing here converts it to UTC or checks
            // its Kind, so the caller must supply the intended value.
            inValue.updatedUtcDate = updatedUtcDate;
            inValue.overwrite = overwrite;
            return ((QlmServiceSoap)(this)).UploadProductsEx2Async(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadProductsExResponse> QlmServiceSoap.UploadProductsExAsync(UploadProductsExRequest request) {
            // This member forwards UploadProductsExRequest to the channel without modification.
            return base.Channel.UploadProductsExAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadProductsExResponse> UploadProductsExAsync(QlmSoapHeader QlmSoapHeader, string eVersion, string productsXml, System.DateTime updatedUtcDate) {
            // This request has the same fields as Ex2 minus overwrite. Callers moving between the
            // two need only add or drop that flag.
            UploadProductsExRequest inValue = new UploadProductsExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVersion = eVersion;
            inValue.productsXml = productsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)(this)).UploadProductsExAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadProductsResponse> QlmServiceSoap.UploadProductsAsync(UploadProductsRequest request) {
            // This is the forwarding member for the oldest upload shape, which takes no version
            // argument.
            return base.Channel.UploadProductsAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadProductsResponse> UploadProductsAsync(QlmSoapHeader QlmSoapHeader, string eProductsXml, System.DateTime updatedUtcDate) {
            // Here the XML field is named eProductsXml, while the Ex variants use productsXml. The
            // name changes with the request type, so code that copies between them must map it by
            // hand.
            UploadProductsRequest inValue = new UploadProductsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProductsXml = eProductsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            return ((QlmServiceSoap)(this)).UploadProductsAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadQueriesResponse> QlmServiceSoap.UploadQueriesAsync(UploadQueriesRequest request) {
            // This member only forwards the queries request built by the overload below or by an
            // interface caller.
            return base.Channel.UploadQueriesAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadQueriesResponse> UploadQueriesAsync(QlmSoapHeader QlmSoapHeader, string eQueriesXml) {
            UploadQueriesRequest inValue = new UploadQueriesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eQueriesXml = eQueriesXml;
            // The XML string goes into the request untouched. Empty or null input is not rejected
            // here, and the service receives whatever was passed.
            return ((QlmServiceSoap)(this)).UploadQueriesAsync(inValue);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DownloadServerPropertiesResponse> DownloadServerPropertiesAsync(DownloadServerPropertiesRequest request) {
            // Like the other download calls, the whole request comes from the caller and is
            // forwarded without change.
            return base.Channel.DownloadServerPropertiesAsync(request);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadServerPropertiesResponse> QlmServiceSoap.UploadServerPropertiesAsync(UploadServerPropertiesRequest request) {
            // This is the first of three operations sharing the (header, ePropertiesXml) shape.
            // Each has its own request type, so the operation sent depends only on which method is
            // called.
            return base.Channel.UploadServerPropertiesAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadServerPropertiesResponse> UploadServerPropertiesAsync(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            UploadServerPropertiesRequest inValue = new UploadServerPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            // Same copy-then-forward pattern as the other overloads, with the header first and
            // then the single XML payload.
            return ((QlmServiceSoap)(this)).UploadServerPropertiesAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadServerPropertiesExResponse> QlmServiceSoap.UploadServerPropertiesExAsync(UploadServerPropertiesExRequest request) {
            // This forwards the Ex upload. Its request type, not its arguments, is what separates
            // it from UploadServerPropertiesAsync.
            return base.Channel.UploadServerPropertiesExAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadServerPropertiesExResponse> UploadServerPropertiesExAsync(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            UploadServerPropertiesExRequest inValue = new UploadServerPropertiesExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            // The argument list is identical to UploadServerPropertiesAsync and
            // SetServerPropertiesAsync, so calling the wrong one of the three still compiles and
            // sends a different operation.
            return ((QlmServiceSoap)(this)).UploadServerPropertiesExAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetServerPropertiesResponse> QlmServiceSoap.SetServerPropertiesAsync(SetServerPropertiesRequest request) {
            // This member forwards SetServerPropertiesRequest, the third of the same-shaped
            // property operations.
            return base.Channel.SetServerPropertiesAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SetServerPropertiesResponse> SetServerPropertiesAsync(QlmSoapHeader QlmSoapHeader, string ePropertiesXml) {
            SetServerPropertiesRequest inValue = new SetServerPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertiesXml = ePropertiesXml;
            return ((QlmServiceSoap)(this)).SetServerPropertiesAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetServerPropertyResponse> QlmServiceSoap.SetServerPropertyAsync(SetServerPropertyRequest request) {
            // This is the channel entry point for setting one property. The name, category and
            // value arrive already placed in the request.
            return base.Channel.SetServerPropertyAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SetServerPropertyResponse> SetServerPropertyAsync(QlmSoapHeader QlmSoapHeader, string ePropertyName, string propertyCategory, string value) {
            // All three strings are positional. For example, (h, "n", "c", "v") gives
            // ePropertyName "n", propertyCategory "c" and value "v". Swapping any two still
            // compiles.
            SetServerPropertyRequest inValue = new SetServerPropertyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.ePropertyName = ePropertyName;
            inValue.propertyCategory = propertyCategory;
            inValue.value = value;
            return ((QlmServiceSoap)(this)).SetServerPropertyAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadUserAccountsResponse> QlmServiceSoap.UploadUserAccountsAsync(UploadUserAccountsRequest request) {
            // This member forwards the bulk user-account upload without change.
            return base.Channel.UploadUserAccountsAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadUserAccountsResponse> UploadUserAccountsAsync(QlmSoapHeader QlmSoapHeader, string eUserAccountsXml) {
            UploadUserAccountsRequest inValue = new UploadUserAccountsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccountsXml = eUserAccountsXml;
            // The XML is copied as given. Batching, parsing and failures per record are handled by
            // the service, not here.
            return ((QlmServiceSoap)(this)).UploadUserAccountsAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UnlockUserAccountResponse> QlmServiceSoap.UnlockUserAccountAsync(UnlockUserAccountRequest request) {
            // This forwards the unlock request. The account string was set by the overload below
            // or by a direct interface caller.
            return base.Channel.UnlockUserAccountAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UnlockUserAccountResponse> UnlockUserAccountAsync(QlmSoapHeader QlmSoapHeader, string userAccount) {
            UnlockUserAccountRequest inValue = new UnlockUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.userAccount = userAccount;
            // Unlike the create, update and delete calls, the field here is named userAccount,
            // without the e prefix. It matches the request type's own field name.
            return ((QlmServiceSoap)(this)).UnlockUserAccountAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateUserAccountResponse> QlmServiceSoap.CreateUserAccountAsync(CreateUserAccountRequest request) {
            // This is the channel entry point for account creation and shares the same argument
            // shape as the update call.
            return base.Channel.CreateUserAccountAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<CreateUserAccountResponse> CreateUserAccountAsync(QlmSoapHeader QlmSoapHeader, string eUserAccount, QlmUserAccount ua) {
            CreateUserAccountRequest inValue = new CreateUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccount = eUserAccount;
            // The same QlmUserAccount reference is stored in the request. Changing that object
            // after this call but before sending could affect what is sent, so callers should not
            // modify it while the call is pending.
            inValue.ua = ua;
            return ((QlmServiceSoap)(this)).CreateUserAccountAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateUserAccountResponse> QlmServiceSoap.UpdateUserAccountAsync(UpdateUserAccountRequest request) {
            // This member forwards the update request. Its request type is the only thing that
            // distinguishes it from creation.
            return base.Channel.UpdateUserAccountAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UpdateUserAccountResponse> UpdateUserAccountAsync(QlmSoapHeader QlmSoapHeader, string eUserAccount, QlmUserAccount ua) {
            // The parameters match CreateUserAccountAsync exactly, so the method name alone
            // decides whether the service creates or updates the account.
            UpdateUserAccountRequest inValue = new UpdateUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccount = eUserAccount;
            inValue.ua = ua;
            return ((QlmServiceSoap)(this)).UpdateUserAccountAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteUserAccountResponse> QlmServiceSoap.DeleteUserAccountAsync(DeleteUserAccountRequest request) {
            // This member only forwards. The deletion request carries just the header and the
            // account string.
            return base.Channel.DeleteUserAccountAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DeleteUserAccountResponse> DeleteUserAccountAsync(QlmSoapHeader QlmSoapHeader, string eUserAccount) {
            DeleteUserAccountRequest inValue = new DeleteUserAccountRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserAccount = eUserAccount;
            // No confirmation or check happens on the client side. The result, or any failure,
            // comes back only through the returned task.
            return ((QlmServiceSoap)(this)).DeleteUserAccountAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadAffiliatesResponse> QlmServiceSoap.UploadAffiliatesAsync(UploadAffiliatesRequest request) {
            // This forwards the affiliates upload built from XML and a timestamp.
            return base.Channel.UploadAffiliatesAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadAffiliatesResponse> UploadAffiliatesAsync(QlmSoapHeader QlmSoapHeader, string eAffiliatesXml, System.DateTime updatedUtcDate) {
            UploadAffiliatesRequest inValue = new UploadAffiliatesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eAffiliatesXml = eAffiliatesXml;
            inValue.updatedUtcDate = updatedUtcDate;
            // Same pattern as the organizations and vendors uploads. The timestamp is copied as
            // given without any time-zone handling.
            return ((QlmServiceSoap)(this)).UploadAffiliatesAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadOrganizationsResponse> QlmServiceSoap.UploadOrganizationsAsync(UploadOrganizationsRequest request) {
            // This is the channel entry point for the organizations upload.
            return base.Channel.UploadOrganizationsAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadOrganizationsResponse> UploadOrganizationsAsync(QlmSoapHeader QlmSoapHeader, string eOrganizationsXml, System.DateTime updatedUtcDate) {
            UploadOrganizationsRequest inValue = new UploadOrganizationsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrganizationsXml = eOrganizationsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            // The XML and date are passed through, and the returned task is the channel's own.
            return ((QlmServiceSoap)(this)).UploadOrganizationsAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadVendorsResponse> QlmServiceSoap.UploadVendorsAsync(UploadVendorsRequest request) {
            // This member forwards the vendors upload unchanged.
            return base.Channel.UploadVendorsAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadVendorsResponse> UploadVendorsAsync(QlmSoapHeader QlmSoapHeader, string eVendorsXml, System.DateTime updatedUtcDate) {
            UploadVendorsRequest inValue = new UploadVendorsRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eVendorsXml = eVendorsXml;
            inValue.updatedUtcDate = updatedUtcDate;
            // Like the other timestamped uploads, updatedUtcDate is sent exactly as the caller
            // supplied it.
            return ((QlmServiceSoap)(this)).UploadVendorsAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadECommerceProvidersResponse> QlmServiceSoap.UploadECommerceProvidersAsync(UploadECommerceProvidersRequest request) {
            // This forwards the e-commerce providers upload. Unlike the affiliates and vendors
            // uploads, it carries no timestamp.
            return base.Channel.UploadECommerceProvidersAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<UploadECommerceProvidersResponse> UploadECommerceProvidersAsync(QlmSoapHeader QlmSoapHeader, string eProvidersXml) {
            UploadECommerceProvidersRequest inValue = new UploadECommerceProvidersRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProvidersXml = eProvidersXml;
            // Only the header and XML are set, so no date travels with this request.
            return ((QlmServiceSoap)(this)).UploadECommerceProvidersAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteLicenseResponse> QlmServiceSoap.DeleteLicenseAsync(DeleteLicenseRequest request) {
            // This is the channel entry point for deleting a license selected by a field and value
            // pair.
            return base.Channel.DeleteLicenseAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DeleteLicenseResponse> DeleteLicenseAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, bool historyTable) {
            // fieldName and eFieldValue are sent together as a pair, and historyTable is a flag
            // copied alongside them. Which records match is decided by the service.
            DeleteLicenseRequest inValue = new DeleteLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.historyTable = historyTable;
            return ((QlmServiceSoap)(this)).DeleteLicenseAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableResponse> QlmServiceSoap.DeleteLicenseFromHistoryTableAsync(DeleteLicenseFromHistoryTableRequest request) {
            // This forwards the history-table deletion keyed by activation key and computer ID.
            return base.Channel.DeleteLicenseFromHistoryTableAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableResponse> DeleteLicenseFromHistoryTableAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID) {
            DeleteLicenseFromHistoryTableRequest inValue = new DeleteLicenseFromHistoryTableRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            // Both strings are positional. Passing the computer ID as the key still compiles and
            // sends the values in the wrong fields.
            return ((QlmServiceSoap)(this)).DeleteLicenseFromHistoryTableAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableExResponse> QlmServiceSoap.DeleteLicenseFromHistoryTableExAsync(DeleteLicenseFromHistoryTableExRequest request) {
            // This is the Ex variant. Its request type adds licenseID to the basic history
            // deletion.
            return base.Channel.DeleteLicenseFromHistoryTableExAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableExResponse> DeleteLicenseFromHistoryTableExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, int licenseID) {
            DeleteLicenseFromHistoryTableExRequest inValue = new DeleteLicenseFromHistoryTableExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            // licenseID is copied as given, including 0 or negative values. Nothing here checks
            // the range.
            inValue.licenseID = licenseID;
            return ((QlmServiceSoap)(this)).DeleteLicenseFromHistoryTableExAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseResponse> QlmServiceSoap.DeleteMultipleActivationsKeyLicenseAsync(DeleteMultipleActivationsKeyLicenseRequest request) {
            // This forwards the deletion for keys with multiple activations.
            return base.Channel.DeleteMultipleActivationsKeyLicenseAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseResponse> DeleteMultipleActivationsKeyLicenseAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, bool historyTable) {
            // The argument list is identical to DeleteSingleActivationKeyLicenseAsync, so only the
            // method name decides which operation the service receives.
            DeleteMultipleActivationsKeyLicenseRequest inValue = new DeleteMultipleActivationsKeyLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.historyTable = historyTable;
            return ((QlmServiceSoap)(this)).DeleteMultipleActivationsKeyLicenseAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteSingleActivationKeyLicenseResponse> QlmServiceSoap.DeleteSingleActivationKeyLicenseAsync(DeleteSingleActivationKeyLicenseRequest request) {
            // This is the channel entry point for the single-activation deletion.
            return base.Channel.DeleteSingleActivationKeyLicenseAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DeleteSingleActivationKeyLicenseResponse> DeleteSingleActivationKeyLicenseAsync(QlmSoapHeader QlmSoapHeader, string fieldName, string eFieldValue, string computerId, bool historyTable) {
            DeleteSingleActivationKeyLicenseRequest inValue = new DeleteSingleActivationKeyLicenseRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.fieldName = fieldName;
            inValue.eFieldValue = eFieldValue;
            inValue.computerId = computerId;
            inValue.historyTable = historyTable;
            // Like every overload here, this re-enters through the interface cast so the request
            // reaches the channel by its one forwarding path.
            return ((QlmServiceSoap)(this)).DeleteSingleActivationKeyLicenseAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseExResponse> QlmServiceSoap.DeleteMultipleActivationsKeyLicenseExAsync(DeleteMultipleActivationsKeyLicenseExRequest request) {
            // This forwards the Ex multiple-activation deletion. A caller holding the interface
            // builds DeleteMultipleActivationsKeyLicenseExRequest itself and passes it through
            // here unchanged.
            return base.Channel.DeleteMultipleActivationsKeyLicenseExAsync(request);
        }
    }
}
