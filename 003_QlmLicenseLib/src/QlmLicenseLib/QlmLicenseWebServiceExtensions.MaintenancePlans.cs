/*
 * Each of these QlmLicense extension methods makes one web service round trip. It passes the URL,
 * an operation name and a list of named argument tuples to instance.CallWebService, then returns
 * the reply string. Three of the queries also hand that reply to DataSetDecoder or DateExtractor.
 * These take xmlMsg by ref, so they can overwrite it, and the method returns whatever value xmlMsg
 * holds afterwards. No state is kept between calls. The string in each tuple is the name sent with
 * the request, and several of those names differ from the C# parameter names.
 */
using System;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// The filter is forwarded unchanged as "eFilter". The reply is not parsed here, so the
        /// caller must read the outcome from the returned text.
        /// </summary>
        public static string CancelMaintenancePlanByFilter( this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            string xmlMsg;

            xmlMsg = instance.CallWebService(
                webServiceUrl,
                "CancelMaintenancePlanByFilter",
                ("eFilter", eFilter));

            return xmlMsg;
        }

        public static string GetLicenseKeyInformationEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ExtendedLicenseInformation extendedInformation, ref string dataSet)
        {
            string xmlMsg;

            // extendedInformation is passed as an ExtendedLicenseInformation value rather than a
            // string, so CallWebService decides how it is encoded in the request.
            xmlMsg = instance.CallWebService(
                webServiceUrl,
                "GetLicenseKeyInformationEx",
                ("eActivationKey", eActivationKey),
                ("eComputerID", computerID),
                ("eExtendedInformation",extendedInformation));

            // xmlMsg is both the input and a ref target, so the returned string may differ from
            // the raw reply. dataSet is written only through this call. Because it is ref, the
            // caller must assign it before calling.
            DataSetDecoder.ParseGetLicenseKeyInformation(xmlMsg, ref dataSet, ref xmlMsg);

            return xmlMsg;
        }

        public static string GetActivationLogLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ref string dataSet)
        {
            string xmlMsg;

            xmlMsg = instance.CallWebService(
                webServiceUrl,
                "GetActivationLogLicenseInfo",
                ("eActivationKey", eActivationKey),
                ("eComputerID", computerID));

            // This uses the same decoder as GetLicenseKeyInformationEx, so both methods fill
            // dataSet the same way even though they call different operations.
            DataSetDecoder.ParseGetLicenseKeyInformation(xmlMsg, ref dataSet, ref xmlMsg);

            return xmlMsg;
        }

        /// <summary>
        /// renewalDate is ref rather than out, so callers must initialise it before the call; the
        /// parsed date, if any, comes back through it.
        /// </summary>
        public static string GetMaintenancePlanRenewalDate( this QlmLicense instance, string webServiceUrl, string eActivationKey, ref DateTime renewalDate)
        {
            string xmlMsg;

            xmlMsg = instance.CallWebService(
                webServiceUrl,
                "GetMaintenancePlanRenewalDate",
                ("eActivationKey", eActivationKey));

            // The date is looked up in the reply under the name "MaintenancePlanRenewalDate".
            DateExtractor.ParseDateValue(xmlMsg, "MaintenancePlanRenewalDate", ref renewalDate, ref xmlMsg);

            return xmlMsg;
        }

        public static string GetMaintenancePlanRenewalDateByComputerKey(this QlmLicense instance, string webServiceUrl, string eComputerKey, ref DateTime renewalDate)
        {
            string xmlMsg;

            xmlMsg = instance.CallWebService(
                webServiceUrl,
                "GetMaintenancePlanRenewalDateByComputerKey",
                ("eComputerKey", eComputerKey));

            // This reads the same "MaintenancePlanRenewalDate" field as
            // GetMaintenancePlanRenewalDate. Only the lookup argument differs: a computer key
            // instead of an activation key.
            DateExtractor.ParseDateValue(xmlMsg, "MaintenancePlanRenewalDate", ref renewalDate, ref xmlMsg);

            return xmlMsg;
        }

        public static string SetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime maintenanceRenewalDate)
        {
            string xmlMsg;

            // The DateTime is handed to CallWebService as is. The reply is returned without
            // parsing, so success has to be judged from its text.
            xmlMsg = instance.CallWebService(
                webServiceUrl,
                "SetMaintenancePlanRenewalDate",
                ("eActivationKey", eActivationKey),
                ("maintenanceRenewalDate", maintenanceRenewalDate));

            return xmlMsg;
        }

        public static string RenewSubscriptionEx( this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime expiryDate, int quantity, bool floating, string productProperties)
        {
            string xmlMsg;

            // quantity is sent as "eQuantity" and floating as "bFloating". Renaming the C#
            // parameters leaves the request unchanged, but editing the tuple strings changes what
            // the service receives.
            xmlMsg = instance.CallWebService(
                webServiceUrl,
                "RenewSubscriptionEx",
                ("eActivationKey", eActivationKey),
                ("expiryDate", expiryDate),
                ("eQuantity", quantity),
                ("bFloating", floating),
                ("productProperties", productProperties));

            return xmlMsg;
        }

        public static string RenewSubscriptionEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime expiryDate, int quantity, bool floating, string productProperties, string qlmVersion)
        {
            string xmlMsg;

            // The arguments match RenewSubscriptionEx, plus qlmVersion, which is sent under the
            // name "legacyQlmAppVersion".
            xmlMsg = instance.CallWebService(
                webServiceUrl,
                "RenewSubscriptionEx2",
                ("eActivationKey", eActivationKey),
                ("expiryDate", expiryDate),
                ("eQuantity", quantity),
                ("bFloating", floating),
                ("productProperties", productProperties),
                ("legacyQlmAppVersion", qlmVersion));

            return xmlMsg;
        }

        public static string RenewMaintenancePlanEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime renewalDate)
        {
            string xmlMsg;

            // renewalDate is sent under the name "renewalDate", and the reply is returned
            // unparsed.
            xmlMsg = instance.CallWebService(
                webServiceUrl,
                "RenewMaintenancePlanEx",
                ("eActivationKey", eActivationKey),
                ("renewalDate", renewalDate));

            return xmlMsg;
        }

        public static string IsIllegalComputer(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion)
        {
            string xmlMsg;

            // In this family, each later variant sends the earlier arguments plus more. Ex adds
            // "eAutoActivate", and Ex2 adds "eComputerType" as an EComputerType value. None of
            // them parse the reply.
            xmlMsg = instance.CallWebService(
                webServiceUrl,
                "IsIllegalComputer",
                ("eActivationKey", activationKey),
                ("eComputerKey", computerKey),
                ("eComputerID", computerID),
                ("eComputerName", computerName),
                ("eQlmVersion", qlmVersion));

            return xmlMsg;
        }

        public static string IsIllegalComputerEx(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate)
        {
            string xmlMsg;

            xmlMsg = instance.CallWebService(
                webServiceUrl,
                "IsIllegalComputerEx",
                ("eActivationKey", activationKey),
                ("eComputerKey", computerKey),
                ("eComputerID", computerID),
                ("eComputerName", computerName),
                ("eQlmVersion", qlmVersion),
                ("eAutoActivate", autoActivate));

            return xmlMsg;
        }

        public static string IsIllegalComputerEx2(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType)
        {
            string xmlMsg;

            // computerType keeps its enum type here. Ex3 instead takes and sends an int, so
            // callers moving from Ex2 need a cast.
            xmlMsg = instance.CallWebService(
                webServiceUrl,
                "IsIllegalComputerEx2",
                ("eActivationKey", activationKey),
                ("eComputerKey", computerKey),
                ("eComputerID", computerID),
                ("eComputerName", computerName),
                ("eQlmVersion", qlmVersion),
                ("eAutoActivate", autoActivate),
                ("eComputerType", computerType));

            return xmlMsg;
        }

        public static string IsIllegalComputerEx3(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType, string applicationVersion)
        {
            string xmlMsg;

            // Ex3 sends qlmVersion under "eLegacyQlmVersion" instead of "eQlmVersion" and adds
            // applicationVersion as "eAppVersion". Copying a tuple list from the other variants
            // without renaming would send the wrong names.
            xmlMsg = instance.CallWebService(
                webServiceUrl,
                "IsIllegalComputerEx3",
                ("eActivationKey", eActivationKey),
                ("eComputerKey", computerKey),
                ("eComputerID", computerID),
                ("eComputerName", computerName),
                ("eLegacyQlmVersion", qlmVersion),
                ("eAutoActivate", autoActivate),
                ("eComputerType", computerType),
                ("eAppVersion", applicationVersion));

            return xmlMsg;
        }
    }
}
