/*
 * Wraps a SOAP licensing service for callers, covering license-key creation, order status,
 * customer and organization records, privacy consent, license upgrades and key activation. Most
 * operations come in pairs. A public overload takes flat arguments, copies each one into a new
 * request object, and casts the client to the service interface. That call lands on an explicit
 * interface member, which passes the request to the channel held by the ClientBase base. Every
 * call therefore goes through that one channel and depends on the client's connection state.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.ServiceModel;

namespace QlmAspService
{
    public partial class QlmServiceSoapClient : ClientBase<QlmServiceSoap>, QlmServiceSoap
    {
        /// <summary>
        /// Takes eighteen positional arguments and copies each into a request of the Ex3 type.
        /// Compared with the Ex2 overload below it adds numKeysToCreate, numFloatingSeats,
        /// maintenance and generic. The returned task is not awaited here, so a failed call reports
        /// its result or fault through that task.
        /// </summary>
        public Task<CreateActivationKeyWithExpiryDateEx3Response> CreateActivationKeyWithExpiryDateEx3Async(
            QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion,
            string features, int numKeysToCreate, int quantity, int numFloatingSeats, bool useMultipleActivationsKey,
            string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate,
            int expiryDuration, bool maintenance, bool generic)
        {
            // A new request is built on every call, so two concurrent calls never share or
            // overwrite each other's fields.
            var request = new CreateActivationKeyWithExpiryDateEx3Request();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eEmail = eEmail;
            request.productID = productID;
            request.majorVersion = majorVersion;
            request.minorVersion = minorVersion;
            request.features = features;
            request.numKeysToCreate = numKeysToCreate;
            request.quantity = quantity;
            request.numFloatingSeats = numFloatingSeats;
            request.useMultipleActivationsKey = useMultipleActivationsKey;
            request.qlmVersion = qlmVersion;
            request.vendor = vendor;
            request.userData1 = userData1;
            request.affiliateID = affiliateID;
            request.expiryDate = expiryDate;
            request.expiryDuration = expiryDuration;
            request.maintenance = maintenance;
            request.generic = generic;
            // The cast is needed because the request-taking members are explicit interface
            // implementations, reachable only through the interface type. Without it, overload
            // resolution finds only the flat-argument public method and the call does not compile.
            return ((QlmServiceSoap)this).CreateActivationKeyWithExpiryDateEx3Async(request);
        }

        /// <summary>
        /// EditorBrowsableState.Advanced hides this member from editor completion lists under
        /// default settings, so callers are steered to the flat overload. The member stays callable
        /// through the interface.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<CreateActivationKeyWithExpiryDateEx2Response> QlmServiceSoap.CreateActivationKeyWithExpiryDateEx2Async(CreateActivationKeyWithExpiryDateEx2Request request)
        {
            // Channel is the proxy that ClientBase exposes. Its open, closed or faulted state is
            // shared by every method in this class, so one faulted call affects all later ones.
            return base.Channel.CreateActivationKeyWithExpiryDateEx2Async(request);
        }

        /// <summary>
        /// The Ex2 variant passes features as a string, and each argument is assigned unchanged to
        /// the same-named request field. It has no key count, floating-seat count, maintenance or
        /// generic flags, so those values cannot be sent through this overload.
        /// </summary>
        public Task<CreateActivationKeyWithExpiryDateEx2Response> CreateActivationKeyWithExpiryDateEx2Async(
            QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion,
            string features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor,
            string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
        {
            var request = new CreateActivationKeyWithExpiryDateEx2Request();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eEmail = eEmail;
            request.productID = productID;
            request.majorVersion = majorVersion;
            request.minorVersion = minorVersion;
            request.features = features;
            request.quantity = quantity;
            request.useMultipleActivationsKey = useMultipleActivationsKey;
            request.qlmVersion = qlmVersion;
            request.vendor = vendor;
            request.userData1 = userData1;
            request.affiliateID = affiliateID;
            request.expiryDate = expiryDate;
            request.expiryDuration = expiryDuration;
            // Dispatches through the explicit Ex2 member directly above, which forwards the
            // request to the channel.
            return ((QlmServiceSoap)this).CreateActivationKeyWithExpiryDateEx2Async(request);
        }

        /// <summary>
        /// Request-taking form of the base expiry-date key creation, hidden from completion lists
        /// like the others.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<CreateActivationKeyWithExpiryDateResponse> QlmServiceSoap.CreateActivationKeyWithExpiryDateAsync(CreateActivationKeyWithExpiryDateRequest request)
        {
            return base.Channel.CreateActivationKeyWithExpiryDateAsync(request);
        }

        /// <summary>
        /// Unlike the Ex2 and Ex3 overloads, this one takes features as an int array rather than a
        /// string. A caller switching between versions must change that argument's type, not just
        /// the method name.
        /// </summary>
        public Task<CreateActivationKeyWithExpiryDateResponse> CreateActivationKeyWithExpiryDateAsync(
            QlmSoapHeader QlmSoapHeader, string eEmail, int productID, int majorVersion, int minorVersion,
            int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor,
            string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
        {
            var request = new CreateActivationKeyWithExpiryDateRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eEmail = eEmail;
            request.productID = productID;
            request.majorVersion = majorVersion;
            request.minorVersion = minorVersion;
            // The array reference is handed to the request as given. No check for null or empty is
            // made here, so whatever the caller passes reaches the service.
            request.features = features;
            request.quantity = quantity;
            request.useMultipleActivationsKey = useMultipleActivationsKey;
            request.qlmVersion = qlmVersion;
            request.vendor = vendor;
            request.userData1 = userData1;
            request.affiliateID = affiliateID;
            request.expiryDate = expiryDate;
            request.expiryDuration = expiryDuration;
            return ((QlmServiceSoap)this).CreateActivationKeyWithExpiryDateAsync(request);
        }

        /// <summary>
        /// Request-taking form of the order status update, forwarded to the channel without any
        /// change.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<UpdateOrderStatusResponse> QlmServiceSoap.UpdateOrderStatusAsync(UpdateOrderStatusRequest request)
        {
            return base.Channel.UpdateOrderStatusAsync(request);
        }

        /// <summary>
        /// orderStatus is a plain int copied verbatim. For example, calling with eOrderID "X" and
        /// orderStatus 2 yields a request holding exactly "X" and 2. No range check or mapping
        /// happens on the client side.
        /// </summary>
        public Task<UpdateOrderStatusResponse> UpdateOrderStatusAsync(QlmSoapHeader QlmSoapHeader, string eOrderID, int orderStatus)
        {
            var request = new UpdateOrderStatusRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eOrderID = eOrderID;
            request.orderStatus = orderStatus;
            return ((QlmServiceSoap)this).UpdateOrderStatusAsync(request);
        }

        /// <summary>
        /// Request-taking form of the fifth customer-add variant.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<AddUserEx5Response> QlmServiceSoap.AddUserEx5Async(AddUserEx5Request request)
        {
            return base.Channel.AddUserEx5Async(request);
        }

        /// <summary>
        /// Unlike the three older customer-add overloads, this one takes a whole QlmCustomerInfo
        /// object instead of separate fields. It adds createUserAccount to the arguments of Ex4.
        /// </summary>
        public Task<AddUserEx5Response> AddUserEx5Async(
            QlmSoapHeader QlmSoapHeader, QlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount)
        {
            // Only four fields are set: the header, the customer object, and the two flags. The
            // customer object is assigned as given, without inspection.
            var request = new AddUserEx5Request();
            request.QlmSoapHeader = QlmSoapHeader;
            request.customerInfo = customerInfo;
            request.updateIfExists = updateIfExists;
            request.createUserAccount = createUserAccount;
            return ((QlmServiceSoap)this).AddUserEx5Async(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<AddUserEx4Response> QlmServiceSoap.AddUserEx4Async(AddUserEx4Request request)
        {
            return base.Channel.AddUserEx4Async(request);
        }

        /// <summary>
        /// Same as Ex5 without createUserAccount, so the request carries only the header, the
        /// customer object and updateIfExists.
        /// </summary>
        public Task<AddUserEx4Response> AddUserEx4Async(
            QlmSoapHeader QlmSoapHeader, QlmCustomerInfo customerInfo, bool updateIfExists)
        {
            var request = new AddUserEx4Request();
            request.QlmSoapHeader = QlmSoapHeader;
            request.customerInfo = customerInfo;
            request.updateIfExists = updateIfExists;
            return ((QlmServiceSoap)this).AddUserEx4Async(request);
        }

        /// <summary>
        /// Request-taking form of the third customer-add variant.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<AddUserEx3Response> QlmServiceSoap.AddUserEx3Async(AddUserEx3Request request)
        {
            return base.Channel.AddUserEx3Async(request);
        }

        /// <summary>
        /// Twenty positional arguments, most of them strings of the same type. Swapping two of
        /// them, such as customerCity and customerState, still compiles and silently sends the
        /// wrong values. It adds organizationID to the Ex2 argument list.
        /// </summary>
        public Task<AddUserEx3Response> AddUserEx3Async(
            QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone,
            string customerFax, string customerMobile, string customerCompany, string customerAddress1,
            string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry,
            string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists,
            bool privacyConsent, int organizationID)
        {
            // Fields are filled in the same order as the parameter list, one assignment per
            // argument, with nothing combined or defaulted.
            var request = new AddUserEx3Request();
            request.QlmSoapHeader = QlmSoapHeader;
            request.customerName = customerName;
            request.eCustomerEmail = eCustomerEmail;
            request.customerPhone = customerPhone;
            request.customerFax = customerFax;
            request.customerMobile = customerMobile;
            request.customerCompany = customerCompany;
            request.customerAddress1 = customerAddress1;
            request.customerAddress2 = customerAddress2;
            request.customerCity = customerCity;
            request.customerState = customerState;
            request.customerZip = customerZip;
            request.customerCountry = customerCountry;
            request.customerIP = customerIP;
            request.customerNotes = customerNotes;
            request.includeInMailList = includeInMailList;
            request.affiliateID = affiliateID;
            request.updateIfExists = updateIfExists;
            request.privacyConsent = privacyConsent;
            request.organizationID = organizationID;
            return ((QlmServiceSoap)this).AddUserEx3Async(request);
        }

        /// <summary>
        /// Request-taking form of the second customer-add variant.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<AddUserEx2Response> QlmServiceSoap.AddUserEx2Async(AddUserEx2Request request)
        {
            return base.Channel.AddUserEx2Async(request);
        }

        /// <summary>
        /// Matches AddUserExAsync plus privacyConsent, which is the only difference between the two
        /// request types.
        /// </summary>
        public Task<AddUserEx2Response> AddUserEx2Async(
            QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone,
            string customerFax, string customerMobile, string customerCompany, string customerAddress1,
            string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry,
            string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists,
            bool privacyConsent)
        {
            var request = new AddUserEx2Request();
            request.QlmSoapHeader = QlmSoapHeader;
            request.customerName = customerName;
            request.eCustomerEmail = eCustomerEmail;
            request.customerPhone = customerPhone;
            request.customerFax = customerFax;
            request.customerMobile = customerMobile;
            request.customerCompany = customerCompany;
            request.customerAddress1 = customerAddress1;
            request.customerAddress2 = customerAddress2;
            request.customerCity = customerCity;
            request.customerState = customerState;
            request.customerZip = customerZip;
            request.customerCountry = customerCountry;
            request.customerIP = customerIP;
            request.customerNotes = customerNotes;
            request.includeInMailList = includeInMailList;
            request.affiliateID = affiliateID;
            request.updateIfExists = updateIfExists;
            // privacyConsent is sent as given. To change consent for an existing customer without
            // resending every field, UpdatePrivacyConsentAsync takes only the e-mail and the flag.
            request.privacyConsent = privacyConsent;
            return ((QlmServiceSoap)this).AddUserEx2Async(request);
        }

        /// <summary>
        /// Request-taking form of the first extended customer-add variant.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<AddUserExResponse> QlmServiceSoap.AddUserExAsync(AddUserExRequest request)
        {
            return base.Channel.AddUserExAsync(request);
        }

        /// <summary>
        /// Extends AddUserAsync with affiliateID and updateIfExists; the other sixteen arguments
        /// map field for field.
        /// </summary>
        public Task<AddUserExResponse> AddUserExAsync(
            QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone,
            string customerFax, string customerMobile, string customerCompany, string customerAddress1,
            string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry,
            string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists)
        {
            var request = new AddUserExRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.customerName = customerName;
            request.eCustomerEmail = eCustomerEmail;
            request.customerPhone = customerPhone;
            request.customerFax = customerFax;
            request.customerMobile = customerMobile;
            request.customerCompany = customerCompany;
            request.customerAddress1 = customerAddress1;
            request.customerAddress2 = customerAddress2;
            request.customerCity = customerCity;
            request.customerState = customerState;
            request.customerZip = customerZip;
            request.customerCountry = customerCountry;
            request.customerIP = customerIP;
            request.customerNotes = customerNotes;
            request.includeInMailList = includeInMailList;
            request.affiliateID = affiliateID;
            // updateIfExists is forwarded as given; this client does not itself look up whether
            // the customer already exists.
            request.updateIfExists = updateIfExists;
            return ((QlmServiceSoap)this).AddUserExAsync(request);
        }

        /// <summary>
        /// Request-taking form of the original customer-add operation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<AddUserResponse> QlmServiceSoap.AddUserAsync(AddUserRequest request)
        {
            return base.Channel.AddUserAsync(request);
        }

        /// <summary>
        /// The smallest customer-add overload, with fifteen customer fields and the mail-list flag.
        /// It has no affiliate, update or consent arguments, so the request carries none of those.
        /// </summary>
        public Task<AddUserResponse> AddUserAsync(
            QlmSoapHeader QlmSoapHeader, string customerName, string eCustomerEmail, string customerPhone,
            string customerFax, string customerMobile, string customerCompany, string customerAddress1,
            string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry,
            string customerIP, string customerNotes, bool includeInMailList)
        {
            var request = new AddUserRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.customerName = customerName;
            request.eCustomerEmail = eCustomerEmail;
            request.customerPhone = customerPhone;
            request.customerFax = customerFax;
            request.customerMobile = customerMobile;
            request.customerCompany = customerCompany;
            request.customerAddress1 = customerAddress1;
            request.customerAddress2 = customerAddress2;
            request.customerCity = customerCity;
            request.customerState = customerState;
            request.customerZip = customerZip;
            request.customerCountry = customerCountry;
            request.customerIP = customerIP;
            request.customerNotes = customerNotes;
            request.includeInMailList = includeInMailList;
            return ((QlmServiceSoap)this).AddUserAsync(request);
        }

        /// <summary>
        /// Request-taking form of the customer delete, forwarded unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<DeleteUserResponse> QlmServiceSoap.DeleteUserAsync(DeleteUserRequest request)
        {
            return base.Channel.DeleteUserAsync(request);
        }

        /// <summary>
        /// Identifies the customer only by eCustomerEmail. The request carries nothing else besides
        /// the header.
        /// </summary>
        public Task<DeleteUserResponse> DeleteUserAsync(QlmSoapHeader QlmSoapHeader, string eCustomerEmail)
        {
            var request = new DeleteUserRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eCustomerEmail = eCustomerEmail;
            return ((QlmServiceSoap)this).DeleteUserAsync(request);
        }

        /// <summary>
        /// Request-taking form of the extended customer delete.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<DeleteUserExResponse> QlmServiceSoap.DeleteUserExAsync(DeleteUserExRequest request)
        {
            return base.Channel.DeleteUserExAsync(request);
        }

        /// <summary>
        /// Adds deleteUserAccount to DeleteUserAsync. The two overloads differ only in that flag
        /// and their request and response types.
        /// </summary>
        public Task<DeleteUserExResponse> DeleteUserExAsync(
            QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool deleteUserAccount)
        {
            var request = new DeleteUserExRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eCustomerEmail = eCustomerEmail;
            request.deleteUserAccount = deleteUserAccount;
            return ((QlmServiceSoap)this).DeleteUserExAsync(request);
        }

        /// <summary>
        /// Request-taking form of the organization add.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<AddOrganizationResponse> QlmServiceSoap.AddOrganizationAsync(AddOrganizationRequest request)
        {
            return base.Channel.AddOrganizationAsync(request);
        }

        /// <summary>
        /// Add, update and delete of an organization all take the same QlmOrganizationInfo type.
        /// Only the request type built in each method decides which service operation runs.
        /// </summary>
        public Task<AddOrganizationResponse> AddOrganizationAsync(
            QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo)
        {
            var request = new AddOrganizationRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.organizationInfo = organizationInfo;
            return ((QlmServiceSoap)this).AddOrganizationAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<UpdateOrganizationResponse> QlmServiceSoap.UpdateOrganizationAsync(UpdateOrganizationRequest request)
        {
            return base.Channel.UpdateOrganizationAsync(request);
        }

        /// <summary>
        /// Identical in shape to AddOrganizationAsync; building an UpdateOrganizationRequest
        /// instead is what selects the update operation.
        /// </summary>
        public Task<UpdateOrganizationResponse> UpdateOrganizationAsync(
            QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo)
        {
            var request = new UpdateOrganizationRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.organizationInfo = organizationInfo;
            return ((QlmServiceSoap)this).UpdateOrganizationAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<DeleteOrganizationResponse> QlmServiceSoap.DeleteOrganizationAsync(DeleteOrganizationRequest request)
        {
            return base.Channel.DeleteOrganizationAsync(request);
        }

        /// <summary>
        /// Also takes the whole QlmOrganizationInfo even though it deletes. The object is passed
        /// through as given, and the client does not reduce it to an identifier.
        /// </summary>
        public Task<DeleteOrganizationResponse> DeleteOrganizationAsync(
            QlmSoapHeader QlmSoapHeader, QlmOrganizationInfo organizationInfo)
        {
            var request = new DeleteOrganizationRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.organizationInfo = organizationInfo;
            return ((QlmServiceSoap)this).DeleteOrganizationAsync(request);
        }

        /// <summary>
        /// Public rather than explicit, with no flat-argument overload. Because its signature
        /// matches the interface member, it implicitly implements that member, and callers build
        /// the GetOrganizationRequest themselves.
        /// </summary>
        public Task<GetOrganizationResponse> GetOrganizationAsync(GetOrganizationRequest request)
        {
            return base.Channel.GetOrganizationAsync(request);
        }

        /// <summary>
        /// Request-taking form of the privacy consent update.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<UpdatePrivacyConsentResponse> QlmServiceSoap.UpdatePrivacyConsentAsync(UpdatePrivacyConsentRequest request)
        {
            return base.Channel.UpdatePrivacyConsentAsync(request);
        }

        /// <summary>
        /// Sends just the customer e-mail and the new consent value. The other customer fields are
        /// not part of this request.
        /// </summary>
        public Task<UpdatePrivacyConsentResponse> UpdatePrivacyConsentAsync(
            QlmSoapHeader QlmSoapHeader, string eCustomerEmail, bool consent)
        {
            var request = new UpdatePrivacyConsentRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eCustomerEmail = eCustomerEmail;
            request.consent = consent;
            return ((QlmServiceSoap)this).UpdatePrivacyConsentAsync(request);
        }

        /// <summary>
        /// Request-taking form of the header-only consent operation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<UpdatePrivacyConsentHttpResponse> QlmServiceSoap.UpdatePrivacyConsentHttpAsync(UpdatePrivacyConsentHttpRequest request)
        {
            return base.Channel.UpdatePrivacyConsentHttpAsync(request);
        }

        /// <summary>
        /// The request holds nothing but the SOAP header, so any data the operation needs must
        /// travel in QlmSoapHeader.
        /// </summary>
        public Task<UpdatePrivacyConsentHttpResponse> UpdatePrivacyConsentHttpAsync(QlmSoapHeader QlmSoapHeader)
        {
            var request = new UpdatePrivacyConsentHttpRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            return ((QlmServiceSoap)this).UpdatePrivacyConsentHttpAsync(request);
        }

        /// <summary>
        /// Request-taking form of the extended license upgrade.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<UpgradeLicenseExResponse> QlmServiceSoap.UpgradeLicenseExAsync(UpgradeLicenseExRequest request)
        {
            return base.Channel.UpgradeLicenseExAsync(request);
        }

        /// <summary>
        /// Identifies the license by eActivationKey and sends the new product, version, features,
        /// expiry and a comment. Features are an int array here, as in
        /// CreateActivationKeyWithExpiryDateAsync.
        /// </summary>
        public Task<UpgradeLicenseExResponse> UpgradeLicenseExAsync(
            QlmSoapHeader QlmSoapHeader, string eActivationKey, int productID, int majorVersion, int minorVersion,
            string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration, string comment)
        {
            var request = new UpgradeLicenseExRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eActivationKey = eActivationKey;
            request.productID = productID;
            request.majorVersion = majorVersion;
            request.minorVersion = minorVersion;
            request.qlmVersion = qlmVersion;
            request.features = features;
            // The expiry date and expiryDuration are both sent as given. The client does not check
            // them against each other or against the current time.
            request.dtExpiry = dtExpiry;
            request.expiryDuration = expiryDuration;
            request.comment = comment;
            return ((QlmServiceSoap)this).UpgradeLicenseExAsync(request);
        }

        /// <summary>
        /// Request-taking form of the extended key activation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<ActivateKeyExResponse> QlmServiceSoap.ActivateKeyExAsync(ActivateKeyExRequest request)
        {
            return base.Channel.ActivateKeyExAsync(request);
        }

        /// <summary>
        /// Binds an activation key to a computer through pcid and computerName, along with product
        /// and version numbers. No customer e-mail is sent; the ActivateKeyForUser family adds one.
        /// </summary>
        public Task<ActivateKeyExResponse> ActivateKeyExAsync(
            QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, string computerName, int productID,
            int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID)
        {
            var request = new ActivateKeyExRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eActivationKey = eActivationKey;
            request.pcid = pcid;
            request.computerName = computerName;
            request.productID = productID;
            request.majorVersion = majorVersion;
            request.minorVersion = minorVersion;
            request.qlmVersion = qlmVersion;
            request.userData1 = userData1;
            request.affiliateID = affiliateID;
            return ((QlmServiceSoap)this).ActivateKeyExAsync(request);
        }

        /// <summary>
        /// Request-taking form of key activation for a named user.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<ActivateKeyForUserResponse> QlmServiceSoap.ActivateKeyForUserAsync(ActivateKeyForUserRequest request)
        {
            return base.Channel.ActivateKeyForUserAsync(request);
        }

        /// <summary>
        /// Same arguments as ActivateKeyExAsync plus email, placed right after the key. Being a
        /// string among strings, it can be swapped with pcid without a compile error.
        /// </summary>
        public Task<ActivateKeyForUserResponse> ActivateKeyForUserAsync(
            QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName,
            int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID)
        {
            var request = new ActivateKeyForUserRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eActivationKey = eActivationKey;
            request.email = email;
            request.pcid = pcid;
            request.computerName = computerName;
            request.productID = productID;
            request.majorVersion = majorVersion;
            request.minorVersion = minorVersion;
            request.qlmVersion = qlmVersion;
            request.userData1 = userData1;
            request.affiliateID = affiliateID;
            return ((QlmServiceSoap)this).ActivateKeyForUserAsync(request);
        }

        /// <summary>
        /// Request-taking form of the first extended user activation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<ActivateKeyForUserExResponse> QlmServiceSoap.ActivateKeyForUserExAsync(ActivateKeyForUserExRequest request)
        {
            return base.Channel.ActivateKeyForUserExAsync(request);
        }

        /// <summary>
        /// Adds computerType, an int copied verbatim, to the ActivateKeyForUserAsync arguments.
        /// </summary>
        public Task<ActivateKeyForUserExResponse> ActivateKeyForUserExAsync(
            QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName,
            int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID,
            int computerType)
        {
            var request = new ActivateKeyForUserExRequest();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eActivationKey = eActivationKey;
            request.email = email;
            request.pcid = pcid;
            request.computerName = computerName;
            request.productID = productID;
            request.majorVersion = majorVersion;
            request.minorVersion = minorVersion;
            request.qlmVersion = qlmVersion;
            request.userData1 = userData1;
            request.affiliateID = affiliateID;
            request.computerType = computerType;
            return ((QlmServiceSoap)this).ActivateKeyForUserExAsync(request);
        }

        /// <summary>
        /// Request-taking form of the second extended user activation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<ActivateKeyForUserEx2Response> QlmServiceSoap.ActivateKeyForUserEx2Async(ActivateKeyForUserEx2Request request)
        {
            return base.Channel.ActivateKeyForUserEx2Async(request);
        }

        /// <summary>
        /// Adds privacyConsent to the computerType overload. Each ActivateKeyForUser version keeps
        /// the previous arguments in the same order and appends new ones at the end.
        /// </summary>
        public Task<ActivateKeyForUserEx2Response> ActivateKeyForUserEx2Async(
            QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName,
            int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID,
            int computerType, bool privacyConsent)
        {
            var request = new ActivateKeyForUserEx2Request();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eActivationKey = eActivationKey;
            request.email = email;
            request.pcid = pcid;
            request.computerName = computerName;
            request.productID = productID;
            request.majorVersion = majorVersion;
            request.minorVersion = minorVersion;
            request.qlmVersion = qlmVersion;
            request.userData1 = userData1;
            request.affiliateID = affiliateID;
            request.computerType = computerType;
            request.privacyConsent = privacyConsent;
            return ((QlmServiceSoap)this).ActivateKeyForUserEx2Async(request);
        }

        /// <summary>
        /// Request-taking form of the third extended user activation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<ActivateKeyForUserEx3Response> QlmServiceSoap.ActivateKeyForUserEx3Async(ActivateKeyForUserEx3Request request)
        {
            return base.Channel.ActivateKeyForUserEx3Async(request);
        }

        /// <summary>
        /// Appends clientVersion to the Ex2 arguments. That makes fourteen positional arguments,
        /// all assigned one-to-one to the request.
        /// </summary>
        public Task<ActivateKeyForUserEx3Response> ActivateKeyForUserEx3Async(
            QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName,
            int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID,
            int computerType, bool privacyConsent, string clientVersion)
        {
            var request = new ActivateKeyForUserEx3Request();
            request.QlmSoapHeader = QlmSoapHeader;
            request.eActivationKey = eActivationKey;
            request.email = email;
            request.pcid = pcid;
            request.computerName = computerName;
            request.productID = productID;
            request.majorVersion = majorVersion;
            request.minorVersion = minorVersion;
            request.qlmVersion = qlmVersion;
            request.userData1 = userData1;
            request.affiliateID = affiliateID;
            request.computerType = computerType;
            request.privacyConsent = privacyConsent;
            request.clientVersion = clientVersion;
            return ((QlmServiceSoap)this).ActivateKeyForUserEx3Async(request);
        }

        /// <summary>
        /// Request-taking form of the fourth extended user activation. Like the others, it forwards
        /// the caller-built request to the shared channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Task<ActivateKeyForUserEx4Response> QlmServiceSoap.ActivateKeyForUserEx4Async(ActivateKeyForUserEx4Request request)
        {
            return base.Channel.ActivateKeyForUserEx4Async(request);
        }
    }
}
