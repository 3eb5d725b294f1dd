/*
 * Looks up one customer record through the license object, filtered by email or by numeric ID, and
 * returns the first match or null.
 */
using QlmLicenseLib;

namespace QLMPortal.API.Helpers
{
    public static class QlmHelper
    {
        public static IQlmCustomerInfo? GetCustomerInfo(QlmLicense license, string email)
        {
            var customerInfo = license.GetCustomersInfoEx(string.Empty, "QU_EMAIL", QlmCustomersMask.qcmMain.ToString(), $"QU_EMAIL='{email?.Replace("'", "''")}'");
            if (customerInfo != null)
            {
                return customerInfo[0];
            }

            return null;
        }

        public static IQlmCustomerInfo? GetCustomerInfo(QlmLicense license, int customerID)
        {
            // The integer ID goes in unquoted, e.g. QU_ID=42.
            var customerInfo = license.GetCustomersInfoEx(string.Empty, "QU_ID", QlmCustomersMask.qcmMain.ToString(), $"QU_ID={customerID}");
            if (customerInfo != null)
            {
                return customerInfo[0];
            }

            return null;
        }
    }
}
