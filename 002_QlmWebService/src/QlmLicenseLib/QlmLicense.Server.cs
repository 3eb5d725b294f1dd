// Written for part 002: members of QlmLicenseLib.QlmLicense and QlmCustomerInfo (pieces of the library's built copies)
// that the licence server's REST pieces call and no copy holds, written from those calls.
namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        /// <summary>An activation key as the server's tables hold it: no dashes, trimmed, upper case (QlmLicenseServiceRest.LatestVersion.cs).</summary>
        public static string NormalizeActivationKey(string activationKey) => activationKey?.Replace("-", "").Trim().ToUpperInvariant();

        /// <summary>The customer id the webhook's power-parameter form passes for a new customer (QlmLicenseServiceRest.UserInformation.cs):
        /// no copy gives a value; empty, as the other forms pass it.</summary>
        public const string VersionLteTrial = "";
    }

    public partial class QlmCustomerInfo
    {
        /// <summary>The form the server's UpdateUserEx3 calls: the fields up to the organisation, the rest empty.</summary>
        public QlmCustomerInfo(string fullName, string email, string phone, string fax, string mobile, string company,
            string address1, string address2, string state, string country, string ipAddress, string zip,
            string city, string notes, string createdByAffiliate, string customerID, bool includeInMailList, bool privacyConsent,
            int organizationID)
            : this(fullName, email, phone, fax, mobile, company, address1, address2, state, country, ipAddress, zip, city, notes,
                createdByAffiliate, customerID, includeInMailList, privacyConsent, organizationID, string.Empty, string.Empty, string.Empty, string.Empty)
        {
        }
    }
}
