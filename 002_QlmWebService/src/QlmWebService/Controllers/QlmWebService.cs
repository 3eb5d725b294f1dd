using System;


#pragma warning disable CA1707
// disable warning about underscores in identifiers - the warning is designed for internal projects.
// as this is a public API there is a good reason for them.
///<summary>
/// Contains the request, response and helper classes regarding the QlmWebService controller.
///</summary>


namespace QlmWebService.Controllers
{
    #region Request Parameter Classes
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.RenewMaintenancePlanEx method.
    ///</summary>
    public class _RenewMaintenancePlanExRequest
    {
        ///<summary>
        /// The Activation Key of the license to renew
        ///</summary>
        public string eActivationKey { get; set; } = null!;
        ///<summary>
        /// The new renewal date
        ///</summary>
        public DateTime renewalDate { get; set; } = new DateTime();
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.SubscribeToMailList method.
    ///</summary>
    public class _SubscribeToMailListRequest
    {
        ///<summary>
        /// The email of the user
        ///</summary>
        public string eCustomerEmail { get; set; } = null!;
        ///<summary>
        /// The new setting for the mail list.<br/>
        /// True for subscribed, false for unsubscribed.
        ///</summary>
        public bool includeInMailList { get; set; } = false;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.AddInstall method.
    ///</summary>
    public class _AddInstallRequest
    {
        ///<summary>
        /// Represents the version of the user's application.
        ///</summary>
        public string eSoftwareVersion { get; set; } = null!;
        ///<summary>
        /// Represents the OS and version the app is being used on.
        ///</summary>
        public string osVersion { get; set; } = null!;
        ///<summary>
        /// The computer name on which the application is being used on.
        ///</summary>
        public string computerName { get; set; } = null!;
        ///<summary>
        /// An identifier for the user's computer.
        ///</summary>
        public string computerID { get; set; } = null!;
        ///<summary>
        /// The license's Activation Key (if activated) or "N/A".
        ///</summary>
        public string activationKey { get; set; } = null!;
        ///<summary>
        /// The license's Computer Key (if activated) or "N/A".
        ///</summary>
        public string computerKey { get; set; } = null!;
        ///<summary>
        /// Indicates whether the application is being used in trial mode.
        ///</summary>
        public bool trial { get; set; } = false;
        ///<summary>
        /// The name of the product being used on, regardless of license state, edition, etc.
        ///</summary>
        public string productName { get; set; } = null!;
        ///<summary>
        /// The product's major version.
        ///</summary>
        public int majorVersion { get; set; } = 0;
        ///<summary>
        /// The product's minor version.
        ///</summary>
        public int minorVersion { get; set; } = 0;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.AnalyticsAddInstall method.
    ///</summary>
    public class _AnalyticsAddInstallRequest
    {
        ///<summary>
        /// Represents the version of the user's application.
        ///</summary>
        public string eSoftwareVersion { get; set; } = null!;
        ///<summary>
        /// Represents the OS and version the app is being used on.
        ///</summary>
        public string osVersion { get; set; } = null!;
        ///<summary>
        /// The computer name on which the application is being used on.
        ///</summary>
        public string computerName { get; set; } = null!;
        ///<summary>
        /// An identifier for the user's computer.
        ///</summary>
        public string computerID { get; set; } = null!;
        ///<summary>
        /// The license's Activation Key (if activated) or "N/A".
        ///</summary>
        public string activationKey { get; set; } = null!;
        ///<summary>
        /// The license's Computer Key (if activated) or "N/A".
        ///</summary>
        public string computerKey { get; set; } = null!;
        ///<summary>
        /// Indicates whether the application is being used in trial mode.
        ///</summary>
        public bool trial { get; set; } = false;
        ///<summary>
        /// The name of the product being used on, regardless of license state, edition, etc.
        ///</summary>
        public string productName { get; set; } = null!;
        ///<summary>
        /// The product's major version.
        ///</summary>
        public int majorVersion { get; set; } = 0;
        ///<summary>
        /// The product's minor version.
        ///</summary>
        public int minorVersion { get; set; } = 0;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.AnalyticsUpdateInstall method.
    ///</summary>
    public class _AnalyticsUpdateInstallRequest
    {
        ///<summary>
        /// The GUID of the record to update in the Installs SQL table.
        ///</summary>
        public string eInstallID { get; set; } = null!;
        ///<summary>
        /// Represents the version of the user's application.
        ///</summary>
        public string softwareVersion { get; set; } = null!;
        ///<summary>
        /// Represents the OS and version the app is being used on.
        ///</summary>
        public string osVersion { get; set; } = null!;
        ///<summary>
        /// The computer name on which the application is being used on.
        ///</summary>
        public string computerName { get; set; } = null!;
        ///<summary>
        /// An identifier for the user's computer.
        ///</summary>
        public string computerID { get; set; } = null!;
        ///<summary>
        /// The license's Activation Key (if activated) or "N/A".
        ///</summary>
        public string activationKey { get; set; } = null!;
        ///<summary>
        /// The license's Computer Key (if activated) or "N/A".
        ///</summary>
        public string computerKey { get; set; } = null!;
        ///<summary>
        /// Indicates whether the application is being used in trial mode.
        ///</summary>
        public bool trial { get; set; } = false;
        ///<summary>
        /// The name of the product being used on, regardless of license state, edition, etc.
        ///</summary>
        public string productName { get; set; } = null!;
        ///<summary>
        /// The product's major version.
        ///</summary>
        public int majorVersion { get; set; } = 0;
        ///<summary>
        /// The product's minor version.
        ///</summary>
        public int minorVersion { get; set; } = 0;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.RemoveInstall method.
    ///</summary>
    public class _RemoveInstallRequest
    {
        ///<summary>
        /// The GUID of the record to remove in the Installs SQL table.
        ///</summary>
        public string eInstallID { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.AnalyticsUpdateLastAccessedDate method.
    ///</summary>
    public class _AnalyticsUpdateLastAccessedDateRequest
    {
        ///<summary>
        /// The GUID of the record to update in the Installs SQL table.
        ///</summary>
        public string eInstallID { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.AnalyticsRemoveInstall method.
    ///</summary>
    public class _AnalyticsRemoveInstallRequest
    {
        ///<summary>
        /// The GUID of the record to update in the Installs SQL table.
        ///</summary>
        public string eInstallID { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.AnalyticsGetAllInstalls method.
    ///</summary>
    public class _AnalyticsGetAllInstallsRequest
    {
        ///<summary>
        /// The SQL filter that determines which rows to include in the result.
        ///</summary>
        public string eFilter { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.AnalyticsGetInstallsByDay method.
    ///</summary>
    public class _AnalyticsGetInstallsByDayRequest
    {
        ///<summary>
        /// The SQL filter that determines which rows to include in the result.
        ///</summary>
        public string eFilter { get; set; } = null!;
        ///<summary>
        /// The name of the Date field in the Installs table. Can be LastAccessedDate or CreatedDate.
        ///</summary>
        public string dateField { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.AnalyticsGetUsersPerDay method.
    ///</summary>
    public class _AnalyticsGetUsersPerDayRequest
    {
        ///<summary>
        /// The SQL filter that determines which rows to include in the result.
        ///</summary>
        public string eFilter { get; set; } = null!;
        ///<summary>
        /// The name of the Date field in the Installs table. Can be LastAccessedDate or CreatedDate.
        ///</summary>
        public string dateField { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.AnalyticsDeleteInstall method.
    ///</summary>
    public class _DeleteInstallRequest
    {
        ///<summary>
        /// The GUID of the record in the Installs SQL table.
        ///</summary>
        public string eInstallID { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.AnalyticsDeleteInstalls method.
    ///</summary>
    public class _DeleteInstallsRequest
    {
        ///<summary>
        /// The SQL filter that determines which rows to delete from the Installs table.
        ///</summary>
        public string eFilter { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.AnalyticsUpdateOrderStatus method.
    ///</summary>
    public class _UpdateOrderStatusRequest
    {
        ///<summary>
        /// The unique identifier of the order.
        ///</summary>
        public string eOrderID { get; set; } = null!;
        ///<summary>
        /// The new order status.
        ///</summary>
        public int orderStatus { get; set; } = 0;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.AnalyticsDeleteUser method.
    ///</summary>
    public class _DeleteUserRequest
    {
        ///<summary>
        /// The email of the user account to delete.
        ///</summary>
        public string eCustomerEmail { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.AnalyticsDeleteUserEx method.
    ///</summary>
    public class _DeleteUserExRequest : _DeleteUserRequest
    {
        ///<summary>
        /// A boolean that determines whether to delete the user account or not.<br/>
        /// If true, then the user account is deleted from all locations. If false, then the user account will remain intact.
        ///</summary>
        public bool deleteUserAccount { get; set; } = false;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.GetOrganization method.
    ///</summary>
    public class _GetOrganizationRequest
    {
        ///<summary>
        /// The ID of the organization to return.
        ///</summary>
        public int organizationID { get; set; } = 0;
        ///<summary>
        /// The name of the organization to return.
        ///</summary>
        public string eOrganizationName { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.UpdatePrivacyConsentRequest method.
    ///</summary>
    public class _UpdatePrivacyConsentRequest
    {
        ///<summary>
        /// The email address of the user account to update.
        ///</summary>
        public string eCustomerEmail { get; set; } = null!;
        ///<summary>
        /// A boolean that indicates the value of the whether the user has consented to privacy or not.
        ///</summary>
        public bool consent { get; set; } = false;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.ReactivateLicense method.
    ///</summary>
    public class _ReactivateLicenseRequest
    {
        ///<summary>
        /// The Activation Key of the license.
        ///</summary>
        public string eActivationKey { get; set; } = null!;
        ///<summary>
        /// Any identifier that identifies a computer uniquely.
        ///</summary>
        public string pcid { get; set; } = null!;
        ///<summary>
        /// The ID of the product.
        ///</summary>
        public int productID { get; set; } = 0;
        ///<summary>
        /// The major version number of the software. This is used to calculate the maintenance plan period on the server.
        ///</summary>
        public int majorVersion { get; set; } = 0;
        ///<summary>
        /// The minor version number of the software. This is used to determine whether to send upgrade notifications for paid upgrades.
        ///</summary>
        public int minorVersion { get; set; } = 0;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.ReactivateLicenseEx method.
    ///</summary>
    public class _ReactivateLicenseExRequest : _ReactivateLicenseRequest
    {
        ///<summary>
        /// The version of the client (such as device name and version).
        ///</summary>
        public string clientVersion { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.ReactivateLicenseEx2 method.
    ///</summary>
    public class _ReactivateLicenseEx2Request : _ReactivateLicenseExRequest
    {
        ///<summary>
        /// The name of the computer.
        ///</summary>
        public string computerName { get; set; } = null!;
        ///<summary>
        /// The version of the QLM license management software being used.
        ///</summary>
        public string qlmVersion { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.ActivateKeyByEmail method.
    ///</summary>
    public class _ActivateKeyByEmailRequest
    {
        ///<summary>
        /// The customer's registered email whose license should be activated.
        ///</summary>
        public string eEmail { get; set; } = null!;
        ///<summary>
        /// Any identifier that identifies a computer uniquely.
        ///</summary>
        public string pcid { get; set; } = null!;
        ///<summary>
        /// The ID of the product.
        ///</summary>
        public int productID { get; set; } = 0;
        ///<summary>
        /// The major version number of the software. This is used to calculate the maintenance plan period on the server.
        ///</summary>
        public int majorVersion { get; set; } = 0;
        ///<summary>
        /// The minor version number of the software. This is used to determine whether to send upgrade notifications for paid upgrades.
        ///</summary>
        public int minorVersion { get; set; } = 0;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.RequestAuthorizationCodeForActivation method.
    ///</summary>
    public class _RequestAuthorizationCodeForActivationRequest : _ActivateKeyByEmailRequest
    {
        ///<summary>
        /// The mobile number that should receive the SMS authorization code.
        ///</summary>
        public string mobile { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.RequestAuthorizationCodeForActivationEx method.
    ///</summary>
    public class _RequestAuthorizationCodeForActivationExRequest : _RequestAuthorizationCodeForActivationRequest
    {
        ///<summary>
        /// The authentication provider to use.
        ///</summary>
        public int authProvider { get; set; }
        ///<summary>
        /// An access token string to validate with the authentication provider.
        ///</summary>
        public string accessToken { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.AnalyticsAuthenticateUser method.
    ///</summary>
    public class _AuthenticateUserRequest
    {
        ///<summary>
        /// The user's email or unique username.
        ///</summary>
        public string username { get; set; } = null!;
        ///<summary>
        /// The user's unencrypted password.
        ///</summary>
        public string ePwd { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.IsLicenseKeyValid method.
    ///</summary>
    public class _IsLicenseKeyValidRequest
    {
        ///<summary>
        /// The Activation Key to check for validity.
        ///</summary>
        public string eActivationKey { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.IsLicenseKeyActivated method.
    ///</summary>
    public class _IsLicenseKeyActivatedRequest
    {
        ///<summary>
        /// The Activation Key to check for activation.
        ///</summary>
        public string eActivationKey { get; set; } = null!;
        ///<summary>
        /// The computer ID of the computer to check for activation.
        ///</summary>
        public string computerID { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.GetRemainingActivations method.
    ///</summary>
    public class _GetRemainingActivationsRequest
    {
        ///<summary>
        /// The Activation Key to get remaining activations for.
        ///</summary>
        public string eActivationKey { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.GetOrderStatus method.
    ///</summary>
    public class _GetOrderStatusRequest
    {
        ///<summary>
        /// The Activation Key to get order status for.
        ///</summary>
        public string eActivationKey { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.IsOperationEnabled method.
    ///</summary>
    public class _IsOperationEnabledRequest
    {
        ///<summary>
        /// The name of the operation to test.
        ///</summary>
        public string eFeature { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.UpdateLicenseInfo method.
    ///</summary>
    public class _UpdateLicenseInfoRequest
    {
        ///<summary>
        /// The Activation Key of the license to update custom data for.
        ///</summary>
        public string eActivationKey { get; set; } = null!;
        ///<summary>
        /// The custom data to update the license with.
        ///</summary>
        public string xmlData { get; set; } = null!;
        ///<summary>
        /// The custom table to source the updates from.
        ///</summary>
        public string tableName { get; set; } = null!;
        ///<summary>
        /// An SQL filter to use to specify which rows to include in the table.
        ///</summary>
        public string filter { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.UpdateLicenseInfoEx method.
    ///</summary>
    public class _UpdateLicenseInfoExRequest : _UpdateLicenseInfoRequest
    {
        ///<summary>
        /// The QLM version that is calling the method.
        ///</summary>
        public string qlmVersion { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.UpdateLicenseInfoEx2 method.
    ///</summary>
    public class _UpdateLicenseInfoEx2Request : _UpdateLicenseInfoExRequest
    {
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.GetMaintenancePlanRenewalDate method.
    ///</summary>
    public class _GetMaintenancePlanRenewalDateRequest
    {
        ///<summary>
        /// The Activation Key to get a renewal date for.
        ///</summary>
        public string eActivationKey { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.GetMaintenancePlanRenewalDateByComputerKey method.
    ///</summary>
    public class _GetMaintenancePlanRenewalDateByComputerKeyRequest
    {
        ///<summary>
        /// The Computer Key to get a renewal date for.
        ///</summary>
        public string eComputerKey { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.CancelMaintenancePlan method.
    ///</summary>
    public class _CancelMaintenancePlanRequest
    {
        ///<summary>
        /// The Activation Key of the license to cancel.
        ///</summary>
        public string eActivationKey { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.CancelMaintenancePlanByFilter method.
    ///</summary>
    public class _CancelMaintenancePlanByFilterRequest
    {
        ///<summary>
        /// The SQL filter that determines which rows in the Orders table to cancel.
        ///</summary>
        public string eFilter { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.GetSubscriptionExpiryDate method.
    ///</summary>
    public class _GetSubscriptionExpiryDateRequest
    {
        ///<summary>
        /// The Activation Key for the license.
        ///</summary>
        public string eActivationKey { get; set; } = null!;
        ///<summary>
        /// The Computer Key for the license.<br/>
        /// If a valid Activation Key is specified, this parameter can be an empty string.
        ///</summary>
        public string eComputerKey { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.DownloadProducts method.
    ///</summary>
    public class _DownloadProductsRequest
    {
        ///<summary>
        /// Indicates the downloading request. Must be GetNewOnly or GetUpdatesOnly.
        ///</summary>
        public string eRequest { get; set; } = null!;
        ///<summary>
        /// The last updated date/time in the dataset of the cache.
        ///</summary>
        public DateTime? lastProductUpdate { get; set; } = null!;
    }
    ///<summary>
    /// Request to call the QlmPurchase.QlmWebService.DownloadAffiliates method.
    ///</summary>
    public class _DownloadAffiliatesRequest
    {
        ///<summary>
        /// Indicates the downloading request. Must be GetNewOnly or GetUpdatesOnly.
        ///</summary>
        public string eRequest { get; set; } = null!;
        ///<summary>
        /// The last updated date/time in the dataset of the cache.
        ///</summary>
        public DateTime? lastAffiliateUpdate { get; set; } = null!;
    }
    #endregion
}
