// Written for part 002: the pieces of the key issue that QlmLicenseServiceRest.IssueActivationKey.cs
// (IssueActivationKey, which every key-issuing operation reaches) calls and no file holds, written from that call:
// the issue itself (IssueActivationKeySelf), the reseller session/credentials (RestCommon) and the reseller lookup
// (QlmCustomerManager). This server keeps no reseller sessions or reseller logins: no reseller is authenticated
// and no credentials are embedded, so the key is issued for the vendor itself (reseller id 0); credentials that do
// name a reseller are refused, since nothing here can check them.
using System;
using System.Collections;
using System.Data.Common;
using QlmLicenseLib;
using QlmServerHelper;

namespace QlmRestService
{
    /// <summary>An authenticated reseller's session (RestCommon.GetAuthenticatedReseller).</summary>
    internal sealed class ResellerSession
    {
        public int UserId { get; set; }
    }

    /// <summary>Reseller credentials embedded in a key-issuing request (RestCommon.GetEmbeddedResellerCredentials).</summary>
    internal sealed class ResellerCredentials
    {
        public string PortalLogin { get; set; } = string.Empty;
        public string PortalPassword { get; set; } = string.Empty;
        public string ExternalLogin { get; set; } = string.Empty;
        public string ExternalLoginContext { get; set; } = string.Empty;
    }

    /// <summary>The request's reseller, as IssueActivationKey asks for it. The server holds no reseller session store.</summary>
    internal static class RestCommon
    {
        public static ResellerSession GetAuthenticatedReseller() => null;

        public static ResellerCredentials GetEmbeddedResellerCredentials() => new ResellerCredentials();
    }

    /// <summary>The reseller lookup of IssueActivationKey.</summary>
    internal sealed class QlmCustomerManager
    {
        private readonly QlmContext qlmContext;

        public QlmCustomerManager(QlmContext qlmContext) => this.qlmContext = qlmContext;

        /// <summary>No credentials: the vendor itself (customer id 0). Credentials: refused (no reseller logins are kept here).</summary>
        public bool GetResellerID(string portalLogin, string portalPassword, string externalLogin, string externalLoginContext,
            out int customerID, out string message)
        {
            customerID = 0;
            message = string.Empty;
            if (string.IsNullOrEmpty(portalLogin) && string.IsNullOrEmpty(externalLogin))
                return true;
            message = $"Reseller {portalLogin}{externalLogin} could not be authenticated: this server keeps no reseller logins.";
            return false;
        }
    }

    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Issues numKeysToIssue activation keys of the product version for the provider's customer (else customerID): each key made by CreateLicenseKey
        /// (.DataSets.cs) under the product's keys (GetEK, as UpgradeLicense defines the licence), stored as a LicenseKeys row
        /// and written to the provider's result (WriteKeyStart/WriteKey/WriteKeyEnd). False (with the error written) on failure.
        /// </summary>
        internal static bool IssueActivationKeySelf(QlmContext qlmContext, Brilanor.ECommerceProvider ep, int customerID,
            int productID, int majorVersion, int minorVersion, bool generic, bool multipleActivationsKey, int floatingSeats,
            string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration,
            int numKeysToIssue, Hashtable hashArguments, string comment, bool maintenancePlan, DateTime maintenancePlanExpiryDate,
            int numberOfActivationsPerKey, int licenseModel, string productProperties)
        {
            DbConnection connection = null;
            bool keysOpen = false; // WriteKeyStart's element, closed before an error so that the reply stays one document
            try
            {
                connection = GetConnection(qlmContext);
                string productName = string.Empty;
                DateTime releaseDate = DateTime.MinValue;
                QlmServerUtils.QlmKeysManager eK = GetEK(qlmContext, productID, majorVersion, minorVersion, qlmVersion, ref productName, ref releaseDate);

                var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                license.DefineProduct(productID, productName, majorVersion, minorVersion, eK.EncryptionKey, "");
                license.Version = qlmVersion;
                if (!StringChecks.IsNullOrEmpty(eK.EccKey.Prk))
                {
                    license.PrivateKey = eK.EccKey.Prk;
                    license.PublicKey = eK.EccKey.Puk;
                }

                // A multiple-activations key carries the ordered seats; a single key its activations per key.
                int seats = multipleActivationsKey ? Math.Max(ep?.Quantity ?? 1, 1) : Math.Max(numberOfActivationsPerKey, 1);
                var model = (ELicenseModel)licenseModel;
                var adapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                adapter.Connection.ConnectionString = GetConnectionString();

                // The key's user: the customer of the e-mail the caller set on the provider, else the reseller's id.
                CalneLio.CustomersDs.CustomersRow row = null; string err = string.Empty;
                int userID = QlmServerUtils.QlmDbUtils.FindUserByEmail(qlmContext, ep?.CustomerEmail ?? string.Empty, ref row, ref err);
                if (userID < 0) userID = customerID;
                ep?.WriteKeyStart(productID, majorVersion, minorVersion);
                keysOpen = true;
                for (int i = 0; i < Math.Max(numKeysToIssue, 1); i++)
                {
                    string key = CreateLicenseKey(qlmContext, connection, license, seats, floatingSeats, features, expiryDate, expiryDuration, model);
                    DateTime now = DateTime.UtcNow;
                    adapter.Insert(ActivationKey: key, ComputerKey: string.Empty, ComputerID: string.Empty, UserID: userID,
                        ProductID: productID, MajorVersion: majorVersion.ToString(), MinorVersion: minorVersion.ToString(),
                        OrderDate: now, ActivationDate: null, LastAccessedDate: null, CreationDate: now, ActivationCount: 0,
                        OrderID: ep?.OrderID ?? string.Empty, Comment: comment ?? string.Empty,
                        MaintenanceRenewalDate: maintenancePlan && maintenancePlanExpiryDate > DateTime.MinValue ? maintenancePlanExpiryDate : ComputeLicenseExpiry(qlmContext, hashArguments, ep, maintenancePlan, expiryDate, licenseModel),
                        MaintenancePlanNotification: maintenancePlan, GenericLicense: generic, ReleaseCount: 0, ReleaseDate: null,
                        NumLicenses: seats, AvailableLicenses: seats, ComputerName: string.Empty, ClientVersion: string.Empty,
                        Disabled: false, UserData1: userData1 ?? string.Empty, AffiliateID: affiliateID ?? string.Empty,
                        ReceiptID: ep?.ReceiptID ?? string.Empty, SubscriptionExpiryDate: expiryDate > DateTime.MinValue ? expiryDate : null,
                        FloatingSeats: floatingSeats, FloatingLicenseLocation: string.Empty,
                        Features: license.ConvertFeaturesToString(features), IP_Address: string.Empty,
                        Properties: productProperties ?? string.Empty, LicenseModel: licenseModel, SubscriptionDuration: expiryDuration,
                        OrderStatus: ep?.OrderStatus ?? 0, ComputerType: null, BundleID: string.Empty, LegacyKey: string.Empty,
                        MaxReleaseCount: null, MaxReleasePeriodInDays: null, OrganizationID: null, OfflineExpiryDate: null);
                    ep?.WriteKey(key);
                }
                ep?.WriteKeyEnd();
                keysOpen = false;
                // The user group's issued licences (its limits read them; the release of an affiliate's key lowers them).
                if (!string.IsNullOrEmpty(affiliateID))
                    UpdateIssuedLicenseKeys(qlmContext, new QlmServerUtils.QlmUserGroupMgr(qlmContext).DbFindAffiliate(affiliateID), Math.Max(numKeysToIssue, 1) * seats, model);
                return true;
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, WSLOGSOURCE, 165, QlmEventType.Error, LOGCATEGORY, string.Empty, ex.ToString());
                if (keysOpen) ep?.WriteKeyEnd();
                ep?.WriteError(ex, "IssueActivationKey");
                return false;
            }
            finally
            {
                connection?.Close();
            }
        }
    }
}
