/*
 * Exposes remote license and customer operations as extension methods on QlmLicense, each a
 * one-line pass-through to ServiceInvoker.CallWebService. Every method hands over the license
 * instance, the service URL, an operation name identical to its own method name, and an ordered
 * array of name/value pairs built from its remaining parameters in declaration order. The string
 * that CallWebService returns is returned unchanged. No argument is checked here, so null or empty
 * values travel to the call as given. The methods share no state; the only thing linking them is
 * the common invoker.
 */
using System.Windows.Forms;
using System.Management;
using System.Security.Cryptography.X509Certificates;

namespace QlmLicenseLib
{
    /// <summary>
    /// Because every method is an extension on QlmLicense, callers write license.DeleteLicense(url,
    /// ...) and the receiver becomes the first argument to CallWebService.
    /// </summary>
    public static class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// The pair names are string literals, not taken from the parameters, so renaming a C#
        /// parameter leaves the name passed to CallWebService unchanged. The three flags are boxed
        /// into object inside the tuple array.
        /// </summary>
        public static string ReleaseKeyEx4(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode)
        {
            return ServiceInvoker.CallWebService(instance, webServiceUrl, "ReleaseKeyEx4", new (string, object)[] { ("fieldName", fieldName), ("eFieldValue", eFieldValue), ("computerID", computerID), ("computerKey", computerKey), ("logRelease", logRelease), ("useActivationCount", useActivationCount), ("adminMode", adminMode) });
        }

        /// <summary>
        /// historyTable is forwarded as a boxed bool after the field name and value, and the pair
        /// order follows the parameter list.
        /// </summary>
        public static string DeleteLicense(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, bool historyTable)
        {
            return ServiceInvoker.CallWebService(instance, webServiceUrl, "DeleteLicense", new (string, object)[] { ("fieldName", fieldName), ("eFieldValue", eFieldValue), ("historyTable", historyTable) });
        }

        /// <summary>
        /// The pair is named "computerId" here, while the history-table methods below send
        /// "computerID". The literals are passed exactly as written, so that casing difference
        /// reaches CallWebService.
        /// </summary>
        public static string DeleteMultipleActivationsKeyLicenseEx(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable)
        {
            return ServiceInvoker.CallWebService(instance, webServiceUrl, "DeleteMultipleActivationsKeyLicenseEx", new (string, object)[] { ("fieldName", fieldName), ("eFieldValue", eFieldValue), ("computerId", computerId), ("computerKey", computerKey), ("historyTable", historyTable) });
        }

        public static string DeleteLicenseFromHistoryTable(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID)
        {
            return ServiceInvoker.CallWebService(instance, webServiceUrl, "DeleteLicenseFromHistoryTable", new (string, object)[] { ("eActivationKey", eActivationKey), ("computerID", computerID) });
        }

        /// <summary>
        /// This differs from DeleteLicenseFromHistoryTable only by appending licenseID as a third
        /// pair, boxed from int.
        /// </summary>
        public static string DeleteLicenseFromHistoryTableEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, int licenseID)
        {
            return ServiceInvoker.CallWebService(instance, webServiceUrl, "DeleteLicenseFromHistoryTableEx", new (string, object)[] { ("eActivationKey", eActivationKey), ("computerID", computerID), ("licenseID", licenseID) });
        }

        /// <summary>
        /// Eight pairs are sent: productID, majorVersion and minorVersion as boxed ints, and oaep
        /// and sign as boxed bools. The result is whatever string the invoker returns, and nothing
        /// here parses it or writes a file.
        /// </summary>
        public static string GetLicenseFile(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return ServiceInvoker.CallWebService(instance, webServiceUrl, "GetLicenseFile", new (string, object)[] { ("activationKey", activationKey), ("computerKey", computerKey), ("computerID", computerID), ("productID", productID), ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("oaep", oaep), ("sign", sign) });
        }

        public static string DeleteIllegalComputer(this QlmLicense instance, string webServiceUrl, string eId)
        {
            return ServiceInvoker.CallWebService(instance, webServiceUrl, "DeleteIllegalComputer", new (string, object)[] { ("eId", eId) });
        }

        /// <summary>
        /// Sends two pairs, the activation key under "eActivationKey" and computerKey, whereas
        /// DeleteIllegalComputer above takes a single eId.
        /// </summary>
        public static string ResolveIllegalComputer(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey)
        {
            return ServiceInvoker.CallWebService(instance, webServiceUrl, "ResolveIllegalComputer", new (string, object)[] { ("eActivationKey", eActivationKey), ("computerKey", computerKey) });
        }

        /// <summary>
        /// customerInfo is passed as one IQlmCustomerInfo object in a single pair, rather than
        /// spread into per-field pairs as UpdateUserEx2 and UpdateUserEx3 do.
        /// </summary>
        public static string AddUserEx5(this QlmLicense instance, string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount)
        {
            return ServiceInvoker.CallWebService(instance, webServiceUrl, "AddUserEx5", new (string, object)[] { ("customerInfo", customerInfo), ("updateIfExists", updateIfExists), ("createUserAccount", createUserAccount) });
        }

        /// <summary>
        /// Builds eighteen pairs: ePreviousEmail first, then the customer fields in parameter
        /// order, with includeInMailList and privacyConsent as boxed bools.
        /// </summary>
        public static string UpdateUserEx2(this QlmLicense instance, string webServiceUrl, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent)
        {
            return ServiceInvoker.CallWebService(instance, webServiceUrl, "UpdateUserEx2", new (string, object)[] { ("ePreviousEmail", ePreviousEmail), ("customerName", customerName), ("customerEmail", customerEmail), ("customerPhone", customerPhone), ("customerFax", customerFax), ("customerMobile", customerMobile), ("customerCompany", customerCompany), ("customerAddress1", customerAddress1), ("customerAddress2", customerAddress2), ("customerCity", customerCity), ("customerState", customerState), ("customerZip", customerZip), ("customerCountry", customerCountry), ("customerIP", customerIP), ("customerNotes", customerNotes), ("includeInMailList", includeInMailList), ("affiliateID", affiliateID), ("privacyConsent", privacyConsent) });
        }

        /// <summary>
        /// Sends the same eighteen pairs as UpdateUserEx2, followed by organizationID as a
        /// nineteenth pair, boxed from int.
        /// </summary>
        public static string UpdateUserEx3(this QlmLicense instance, string webServiceUrl, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID)
        {
            return ServiceInvoker.CallWebService(instance, webServiceUrl, "UpdateUserEx3", new (string, object)[] { ("ePreviousEmail", ePreviousEmail), ("customerName", customerName), ("customerEmail", customerEmail), ("customerPhone", customerPhone), ("customerFax", customerFax), ("customerMobile", customerMobile), ("customerCompany", customerCompany), ("customerAddress1", customerAddress1), ("customerAddress2", customerAddress2), ("customerCity", customerCity), ("customerState", customerState), ("customerZip", customerZip), ("customerCountry", customerCountry), ("customerIP", customerIP), ("customerNotes", customerNotes), ("includeInMailList", includeInMailList), ("affiliateID", affiliateID), ("privacyConsent", privacyConsent), ("organizationID", organizationID) });
        }

        /// <summary>
        /// Sends ePreviousEmail plus the whole customerInfo object, so the customer fields travel
        /// inside one value instead of the flat list used by UpdateUserEx3.
        /// </summary>
        public static string UpdateUserEx4(this QlmLicense instance, string webServiceUrl, string ePreviousEmail, IQlmCustomerInfo customerInfo)
        {
            return ServiceInvoker.CallWebService(instance, webServiceUrl, "UpdateUserEx4", new (string, object)[] { ("ePreviousEmail", ePreviousEmail), ("customerInfo", customerInfo) });
        }

    }
}
