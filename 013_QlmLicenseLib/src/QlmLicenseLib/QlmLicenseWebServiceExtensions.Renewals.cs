/*
 * Exposes license-server web service operations as extension methods on QlmLicense. Each method
 * packs its arguments into name/value pairs and passes them, with the operation name and service
 * URL, to WebServiceInvoker.CallMethodHttp. Most methods return the response string unchanged. The
 * activation-log and renewal-date lookups also hand the response to an ExtractXmlResult helper,
 * which takes the output value and the result string by ref. The class holds no fields, so calls
 * share no state here.
 */
using System;



namespace QlmLicenseLib
{
    public static class QlmLicenseWebServiceExtensions
    {
        public static string GetActivationLogLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ref string dataSet)
        {
            // The first pair name is a string literal and the second uses nameof. Renaming
            // computerID therefore changes the name sent to the service, while renaming
            // eActivationKey does not. The sent names must match what the service expects.
            string result = WebServiceInvoker.CallMethodHttp(instance, webServiceUrl, "GetActivationLogLicenseInfo", new (string, object)[] { ("eActivationKey", eActivationKey), (nameof(computerID), computerID) });
            // result goes in as the source and also by ref, so the string returned is whatever
            // HolderNode397.ExtractXmlResult leaves in it. dataSet may be assigned from the same
            // response.
            HolderNode397.ExtractXmlResult(result, ref dataSet, ref result);

            return result;
        }

        public static string GetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref DateTime renewalDate)
        {
            string result = WebServiceInvoker.CallMethodHttp(instance, webServiceUrl, "GetMaintenancePlanRenewalDate", new (string, object)[] { ("eActivationKey", eActivationKey) });
            // Asks DateValueReader for the value tagged MaintenancePlanRenewalDate and stores it
            // in renewalDate. Because result is passed by ref, the method returns the helper's
            // version of it, not necessarily the raw reply.
            DateValueReader.ExtractXmlResult(result, "MaintenancePlanRenewalDate", ref renewalDate, ref result);

            return result;
        }

        public static string GetMaintenancePlanRenewalDateByComputerKey(this QlmLicense instance, string webServiceUrl, string eComputerKey, ref DateTime renewalDate)
        {
            // Uses the same tag and parsing as GetMaintenancePlanRenewalDate. Only the operation
            // name and the eComputerKey pair differ, and that pair name follows the C# parameter
            // name through nameof.
            string result = WebServiceInvoker.CallMethodHttp(instance, webServiceUrl, "GetMaintenancePlanRenewalDateByComputerKey", new (string, object)[] { (nameof(eComputerKey), eComputerKey) });
            DateValueReader.ExtractXmlResult(result, "MaintenancePlanRenewalDate", ref renewalDate, ref result);

            return result;
        }

        public static string SetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime maintenanceRenewalDate)
        {
            // The DateTime is passed boxed as object, so CallMethodHttp decides how it is written.
            // The reply is returned without any date or status parsing.
            string result = WebServiceInvoker.CallMethodHttp(instance, webServiceUrl, "SetMaintenancePlanRenewalDate", new (string, object)[] { ("eActivationKey", eActivationKey), (nameof(maintenanceRenewalDate), maintenanceRenewalDate) });

            return result;
        }

        public static string RenewSubscriptionEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime expiryDate, int quantity, bool floating, string productProperties)
        {
            // Five pairs are sent, and every name except eActivationKey comes from nameof.
            // RenewSubscriptionEx2 sends the same pairs plus qlmVersion.
            string result = WebServiceInvoker.CallMethodHttp(instance, webServiceUrl, "RenewSubscriptionEx", new (string, object)[] { ("eActivationKey", eActivationKey), (nameof(expiryDate), expiryDate), (nameof(quantity), quantity), (nameof(floating), floating), (nameof(productProperties), productProperties) });

            return result;
        }

        public static string RenewSubscriptionEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime expiryDate, int quantity, bool floating, string productProperties, string qlmVersion)
        {
            string result = WebServiceInvoker.CallMethodHttp(instance, webServiceUrl, "RenewSubscriptionEx2", new (string, object)[] { ("eActivationKey", eActivationKey), (nameof(expiryDate), expiryDate), (nameof(quantity), quantity), (nameof(floating), floating), (nameof(productProperties), productProperties), (nameof(qlmVersion), qlmVersion) });

            return result;
        }

        public static string RenewMaintenancePlanEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime renewalDate)
        {
            // Sends only the key and the new renewal date. Unlike the getters above, this method
            // does not parse the reply.
            string result = WebServiceInvoker.CallMethodHttp(instance, webServiceUrl, "RenewMaintenancePlanEx", new (string, object)[] { ("eActivationKey", eActivationKey), (nameof(renewalDate), renewalDate) });

            return result;
        }

        public static string IsIllegalComputer(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion)
        {
            // The key goes out under the name activationKey, whereas IsIllegalComputerEx3 sends it
            // as eActivationKey. Callers must pick the variant that matches the server operation
            // they target.
            string result = WebServiceInvoker.CallMethodHttp(instance, webServiceUrl, "IsIllegalComputer", new (string, object)[] { (nameof(activationKey), activationKey), (nameof(computerKey), computerKey), (nameof(computerID), computerID), (nameof(computerName), computerName), (nameof(qlmVersion), qlmVersion) });

            return result;
        }

        public static string IsIllegalComputerEx(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate)
        {
            string result = WebServiceInvoker.CallMethodHttp(instance, webServiceUrl, "IsIllegalComputerEx", new (string, object)[] { (nameof(activationKey), activationKey), (nameof(computerKey), computerKey), (nameof(computerID), computerID), (nameof(computerName), computerName), (nameof(qlmVersion), qlmVersion), (nameof(autoActivate), autoActivate) });

            return result;
        }

        public static string IsIllegalComputerEx2(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType)
        {

            // The last pair uses the literal ComputerType with a capital C and sends the enum
            // value boxed. Renaming the computerType parameter leaves the sent name unchanged.
            string result = WebServiceInvoker.CallMethodHttp(instance, webServiceUrl, "IsIllegalComputerEx2", new (string, object)[] { (nameof(activationKey), activationKey), (nameof(computerKey), computerKey), (nameof(computerID), computerID), (nameof(computerName), computerName), (nameof(qlmVersion), qlmVersion), (nameof(autoActivate), autoActivate), ("ComputerType", computerType) });

            return result;
        }

        public static string IsIllegalComputerEx3(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType, string applicationVersion)
        {
            // Here computerType is an int sent under its nameof name, computerType. That name is
            // lowercase, unlike the ComputerType used by IsIllegalComputerEx2.
            string result = WebServiceInvoker.CallMethodHttp(instance, webServiceUrl, "IsIllegalComputerEx3", new (string, object)[] { ("eActivationKey", eActivationKey), (nameof(computerKey), computerKey), (nameof(computerID), computerID), (nameof(computerName), computerName), (nameof(qlmVersion), qlmVersion), (nameof(autoActivate), autoActivate), (nameof(computerType), computerType), (nameof(applicationVersion), applicationVersion) });

            return result;
        }

        public static string GetDashboardInfoEx2(this QlmLicense instance, string webServiceUrl, int recentOrders, int upcomingRenewals, string filter, string affiliateID)
        {
            // Sends no license or computer key, only the two counts, the filter and affiliateID.
            // The response is returned as received.
            string result = WebServiceInvoker.CallMethodHttp(instance, webServiceUrl, "GetDashboardInfoEx2", new (string, object)[] { (nameof(recentOrders), recentOrders), (nameof(upcomingRenewals), upcomingRenewals), (nameof(filter), filter), (nameof(affiliateID), affiliateID) });

            return result;
        }
    }
}
