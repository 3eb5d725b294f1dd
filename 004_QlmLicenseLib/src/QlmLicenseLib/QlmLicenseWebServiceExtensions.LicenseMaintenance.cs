using System;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Sends UpdateLicenseInfoEx with a fixed version string and returns the reply after the
        /// data set part is parsed out. The data set itself is thrown away, so use
        /// UpdateLicenseInfoEx2 when the caller needs it.
        /// </summary>
        public static string UpdateLicenseInfoEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter)
        {
            // The flag goes over the wire as the lowercase text "true" or "false", not as a bool
            // value like the other commands send.
            var historyTableStr = historyTable ? "true" : "false";
            var response = instance.IssueCommand(webServiceUrl, "UpdateLicenseInfoEx", 
                ("eActivationKey", eActivationKey), ("xmlData", xmlData), ("historyTable", historyTableStr), ("filter",filter), 
                ("version", "20.1.26319.7"));
            // ParseDataSetResponse takes the data set by ref, so it needs an assigned local even
            // though its value is never read afterwards.
            var dataSet = string.Empty;
            // Response is both the input and the out target here, so the raw reply is replaced by
            // what the parser returns.
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        /// <summary>
        /// Same command shape as UpdateLicenseInfoEx, but it calls UpdateLicenseInfoEx2 and hands
        /// the parsed data set back to the caller.
        /// </summary>
        public static string UpdateLicenseInfoEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, 
            bool historyTable, string filter, out string dataSet)
        {
            // The out parameter has to be assigned before it can be passed by ref. This also
            // leaves the caller with an empty string if the parser never writes it.
            dataSet = string.Empty;
            var historyTableStr = historyTable ? "true" : "false";
            string response = instance.IssueCommand(webServiceUrl, "UpdateLicenseInfoEx2", 
                ("eActivationKey", eActivationKey), ("xmlData", xmlData), ("historyTable", historyTableStr), ("filter", filter),
                ("version", "20.1.26319.7"));
            // The raw reply is overwritten by the parser's result string. Callers get the parsed
            // result, not the service XML.
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        public static string UpdateActivationLogInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string computerKey, string computerName, string xmlData)
        {
            return instance.IssueCommand(webServiceUrl, "UpdateActivationLogInfo", ("eActivationKey", eActivationKey), ("xmlData", xmlData), ("computerKey", "xxxxxxxxxxxxxxxxxxxxxxx"), ("computerID", $"--========{computerID}========--"), ("computerName", "qwerty"));
        }

        public static string UpdateLicenseKey(this QlmLicense instance, string webServiceUrl, string eCurrentKey, string eNewKey)
        {
            return instance.IssueCommand(webServiceUrl, "UpdateLicenseKey", ("eCurrentKey", eCurrentKey), ("eNewKey", eNewKey));
        }

        /// <summary>
        /// loggingLevel is sent as a plain Int32 with no range check on this side.
        /// </summary>
        public static string UpdateLoggingLevel(this QlmLicense instance, string webServiceUrl, Int32 loggingLevel)
        {
            return instance.IssueCommand(webServiceUrl, "UpdateLoggingLevel", ("loggingLevel", loggingLevel));
        }

        /// <summary>
        /// orderStatus is forwarded as a raw Int32. Any meaning of its values is defined by the
        /// service.
        /// </summary>
        public static string UpdateOrderStatus(this QlmLicense instance, string webServiceUrl, string eOrderID, Int32 orderStatus)
        {
            return instance.IssueCommand(webServiceUrl, "UpdateOrderStatus", ("eOrderID", eOrderID), ("orderStatus", orderStatus));
        }

        public static string UpgradeLicense(this QlmLicense instance, string webServiceUrl,
            string eActivationKey, Int32 productID, Int32 majorVersion, Int32 minorVersion, string qlmVersion,
            int[] features, DateTime dtExpiry, Int32 expiryDuration, string comment)
        {
            // A null feature list is sent as an empty int array, so the service never receives
            // null from this method. UpgradeLicenseEx below passes features through unchanged,
            // null included.
            return instance.IssueCommand(webServiceUrl, "UpgradeLicense",
                ("eActivationKey", eActivationKey), ("productID", productID),
                ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("qlmVersion", qlmVersion),
                ("features", features == null ? new int[0] : features),
                ("dtExpiry", dtExpiry), ("expiryDuration", expiryDuration), ("comment", comment));
        }

        public static string UpgradeLicenseEx(this QlmLicense instance, string webServiceUrl,
            string eActivationKey, Int32 productID, Int32 majorVersion, Int32 minorVersion, string qlmVersion,
            int[] features, DateTime dtExpiry, Int32 expiryDuration, string comment)
        {
            // Unlike UpgradeLicense, features are forwarded exactly as given, including null.
            return instance.IssueCommand(webServiceUrl, "UpgradeLicenseEx",
                ("eActivationKey", eActivationKey), ("productID", productID),
                ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("qlmVersion", qlmVersion),
                ("features", features),
                ("dtExpiry", dtExpiry), ("expiryDuration", expiryDuration), ("comment", comment));
        }

        /// <summary>
        /// Reads the "newActivationKey" value from an upgrade reply. The bool is whatever
        /// ParseStringResponse reports, and result receives its result text.
        /// </summary>
        public static bool ParseUpgradeLicenseResponse(string response, out string newActivationKey, out string result)
        {
            return ParseStringResponse(response, "newActivationKey", out newActivationKey, out result);
        }

        public static string CancelMaintenancePlanByFilter(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return instance.IssueCommand(webServiceUrl, "CancelMaintenancePlanByFilter", ("eFilter", eFilter));
        }

        /// <summary>
        /// dataSet is passed by ref so the parser can fill it. The returned string is the parsed
        /// result, not the raw reply.
        /// </summary>
        public static string GetLicenseKeyInformationEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ExtendedLicenseInformation extendedInformation, ref string dataSet)
        {
            var response = instance.IssueCommand(webServiceUrl, "GetLicenseKeyInformationEx", ("eActivationKey", eActivationKey),
                               ("computerID", computerID), ("extendedInformation", extendedInformation));
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }
        
        public static string GetActivationLogLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ref string dataSet)
        {
            var response = instance.IssueCommand(webServiceUrl, "GetActivationLogLicenseInfo", ("eActivationKey", eActivationKey),
                ("computerID", computerID));
            // The raw reply is replaced by the parser's result before it is returned.
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        /// <summary>
        /// renewalDate is filled from the reply's "renewalDate" value. It is taken by ref, so any
        /// value the parser does not write stays as the caller set it.
        /// </summary>
        public static string GetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref DateTime renewalDate)
        {
            var response = instance.IssueCommand(webServiceUrl, "GetMaintenancePlanRenewalDate", ("eActivationKey", eActivationKey));
            // Response is reused as the out target, so the caller gets the parsed result string.
            ParseDateTimeResponse(response, "renewalDate", ref renewalDate, out response);
            return response;
        }

        public static string GetMaintenancePlanRenewalDateByComputerKey(this QlmLicense instance, string webServiceUrl, string eComputerKey, ref DateTime renewalDate)
        {
            var response = instance.IssueCommand(webServiceUrl, "GetMaintenancePlanRenewalDateByComputerKey", ("eComputerKey", eComputerKey));
            // Same parsing as GetMaintenancePlanRenewalDate. Only the lookup key sent to the
            // service differs.
            ParseDateTimeResponse(response, "renewalDate", ref renewalDate, out response);
            return response;
        }

        public static string SetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime maintenanceRenewalDate)
        {
            return instance.IssueCommand(webServiceUrl, "SetMaintenancePlanRenewalDate", ("eActivationKey", eActivationKey), ("maintenanceRenewalDate", maintenanceRenewalDate));
        }

        public static string RenewSubscriptionEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime expiryDate, int quantity, bool floating, string productProperties)
        {
            return instance.IssueCommand(webServiceUrl, "RenewSubscriptionEx", ("eActivationKey", eActivationKey), ("expiryDate", expiryDate),
                ("quantity", quantity), ("floating", floating), ("productProperties", productProperties));
        }
        
        public static string RenewSubscriptionEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime expiryDate,
            int quantity, bool floating, string productProperties, string qlmVersion)
        {
            return instance.IssueCommand(webServiceUrl, "RenewSubscriptionEx2", 
                ("eActivationKey", eActivationKey), ("expiryDate", expiryDate), ("quantity", quantity), ("floating", floating), ("productProperties", productProperties),
                ("qlmVersion", qlmVersion));
        }

        public static string RenewMaintenancePlanEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime renewalDate)
        {
            return instance.IssueCommand(webServiceUrl, "RenewMaintenancePlanEx", 
                ("eActivationKey", eActivationKey), ("renewalDate", renewalDate));
        }

        public static string IsIllegalComputer(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID,
            string computerName, string qlmVersion)
        {
            return instance.IssueCommand(webServiceUrl, "IsIllegalComputer", 
                ("activationKey", activationKey), ("computerKey", computerKey), ("computerID", computerID), ("computerName", computerName),
                ("qlmVersion", qlmVersion));
        }

        public static string IsIllegalComputerEx(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID,
            string computerName, string qlmVersion, bool autoActivate)
        {
            return instance.IssueCommand(webServiceUrl, "IsIllegalComputerEx",
                ("activationKey", activationKey), ("computerKey", computerKey), ("computerID", computerID), ("computerName", computerName),
                ("qlmVersion", qlmVersion), ("autoActivate", autoActivate));
        }

        /// <summary>
        /// computerType is sent as the EComputerType enum value here. IsIllegalComputerEx3 takes it
        /// as a plain Int32 instead.
        /// </summary>
        public static string IsIllegalComputerEx2(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID,
            string computerName, string qlmVersion, bool autoActivate, EComputerType computerType)
        {
            return instance.IssueCommand(webServiceUrl, "IsIllegalComputerEx2",
                ("activationKey", activationKey), ("computerKey", computerKey), ("computerID", computerID), ("computerName", computerName),
                ("qlmVersion", qlmVersion), ("autoActivate", autoActivate), ("computerType", computerType));
        }

        /// <summary>
        /// This variant uses "eActivationKey" where the earlier IsIllegalComputer variants use
        /// "activationKey". The parameter name must match what the service command expects.
        /// </summary>
        public static string IsIllegalComputerEx3(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey, string computerID,
            string computerName, string qlmVersion, bool autoActivate, Int32 computerType, string applicationVersion)
        {
            return instance.IssueCommand(webServiceUrl, "IsIllegalComputerEx3", 
                ("eActivationKey", eActivationKey), ("computerKey", computerKey), ("computerID", computerID), ("computerName", computerName),
                ("qlmVersion", qlmVersion), ("autoActivate", autoActivate), ("computerType", computerType), ("applicationVersion", applicationVersion));
        }

        /// <summary>
        /// Takes recentOrders, upcomingRenewals and filter. The older GetDashboardInfoEx takes a
        /// custom search string and period arguments instead.
        /// </summary>
        public static string GetDashboardInfoEx2(this QlmLicense instance, string webServiceUrl, Int32 recentOrders, Int32 upcomingRenewals, string filter, string affiliateID)
        {
            return instance.IssueCommand(webServiceUrl, "GetDashboardInfoEx2", ("recentOrders", recentOrders), ("upcomingRenewals", upcomingRenewals), ("filter", filter), ("affiliateID", affiliateID));
        }

        /// <summary>
        /// Builds a LicenseInfo from a reply element and returns null for a null element. Each
        /// field accepts either its plain name or the "e"-prefixed name. A field found under
        /// neither name keeps the LicenseInfo default.
        /// </summary>
        private static ILicenseInfo ConvertXElementToLicenseInfo(XElement element)
        {
            if (element == null)
                return null;

            var licenseInfo = new LicenseInfo();

            // The lookup runs twice, once as the presence test and once to read Value. Keep both
            // calls on the same name pair or a missing element would throw on .Value.
            if (null != FindXElement(element, "ActivationKey", "eActivationKey"))
                licenseInfo.ActivationKey = FindXElement(element, "ActivationKey", "eActivationKey").Value;

            if (null != FindXElement(element, "ComputerKey", "eComputerKey"))
                licenseInfo.ComputerKey = FindXElement(element, "ComputerKey", "eComputerKey").Value;

            if (null != FindXElement(element, "ComputerID", "eComputerID"))
                licenseInfo.ComputerID = FindXElement(element, "ComputerID", "eComputerID").Value;

            // The name pair is listed in the opposite order from the other fields. Keep it in mind
            // if both names can appear in one element.
            if (null != FindXElement(element, "eComputerName", "ComputerName"))
                licenseInfo.ComputerName = FindXElement(element, "eComputerName", "ComputerName").Value;

            return licenseInfo;
        }

        /// <summary>
        /// The template bytes are sent as-is under the "eEmailTemplates" name.
        /// </summary>
        public static string UploadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion, byte[] emailTemplates)
        {
            return instance.IssueCommand(webServiceUrl, "UploadEmailTemplates", ("eVersion", eVersion), ("eEmailTemplates", emailTemplates));
        }

        /// <summary>
        /// emailTemplates is declared ref but passed to the parser as out. Whatever the caller put
        /// in is always overwritten, whether or not the reply holds templates.
        /// </summary>
        public static string DownloadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion, ref byte[] emailTemplates)
        {
            var response = instance.IssueCommand(webServiceUrl, "DownloadEmailTemplates", ("eVersion", eVersion));
            // Reads the "emailTemplates" bytes and swaps the raw reply for the parser's result
            // string.
            ParseBytesResponse(response, "emailTemplates", out emailTemplates, out response);
            return response;
        }

        public static string DownloadEmailTemplatesNames(this QlmLicense instance, string webServiceUrl, string eVersion, ref string emailTemplatesNames)
        {
            var response = instance.IssueCommand(webServiceUrl, "DownloadEmailTemplatesNames", ("eVersion", eVersion));
            // The caller's names string is always overwritten, because it is handed on as out even
            // though it arrives by ref.
            ParseStringResponse(response, "emailTemplatesNames", out emailTemplatesNames, out response);
            return response;
        }

        public static string SendMail(this QlmLicense instance, string webServiceUrl, string eEmail, string emailTemplateName, string activationKey)
        {
            return instance.IssueCommand(webServiceUrl, "SendMail", ("eEmail", eEmail), ("emailTemplateName", emailTemplateName), ("activationKey", activationKey));
        }

        public static string MobileAppResetSessions(this QlmLicense instance, string webServiceUrl, string eUserName)
        {
            return instance.IssueCommand(webServiceUrl, "MobileAppResetSessions", ("eUserName", eUserName));
        }

        public static string UpgradeDatabaseEx(this QlmLicense instance, string webServiceUrl, string qlmVersion, Int32 repairOptions)
        {
            return instance.IssueCommand(webServiceUrl, "UpgradeDatabaseEx", ("qlmVersion", qlmVersion), ("repairOptions", repairOptions));
        }

        public static string DeleteActivationAttempts(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return instance.IssueCommand(webServiceUrl, "DeleteActivationAttempts", ("eFilter", eFilter));
        }

        public static string DeleteActivationAttempt(this QlmLicense instance, string webServiceUrl, string eID)
        {
            return instance.IssueCommand(webServiceUrl, "DeleteActivationAttempt", ("eID", eID));
        }

        public static string DeleteEvents(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return instance.IssueCommand(webServiceUrl, "DeleteEvents", ("eFilter", eFilter));
        }

        public static string DeleteAuditTrail(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return instance.IssueCommand(webServiceUrl, "DeleteAuditTrail", ("eFilter", eFilter));
        }
        
        public static string LogToAuditTrail(this QlmLicense instance, string webServiceUrl, string eEventCategory, string eventDescription, string eventOwner, Int32 eventID)
        {
            return instance.IssueCommand(webServiceUrl, "LogToAuditTrail", ("eEventCategory", eEventCategory), ("eventDescription", eventDescription), ("eventOwner", eventOwner), ("eventID", eventID));
        }

        public static string ValidateDbConnection(this QlmLicense instance, string webServiceUrl)
        {
            // A parameterless command. The reply string is returned exactly as the service sends
            // it.
            return instance.IssueCommand(webServiceUrl, "ValidateDbConnection");
        }

        public static string ValidateProductsXml(this QlmLicense instance, string webServiceUrl)
        {
            return instance.IssueCommand(webServiceUrl, "ValidateProductsXml");
        }

        public static string ValidateEncryption(this QlmLicense instance, string webServiceUrl, string eCommunicationEncryptionKey, string eAdminEncryptionKey)
        {
            return instance.IssueCommand(webServiceUrl, "ValidateEncryption", ("eCommunicationEncryptionKey", eCommunicationEncryptionKey), ("eAdminEncryptionKey", eAdminEncryptionKey));
        }

        /// <summary>
        /// numberOfPortalCALs is always overwritten by the parser, since it is forwarded as out.
        /// The value it had on entry is never used.
        /// </summary>
        public static string GetNumberOfPortalCALs(this QlmLicense instance, string webServiceUrl, string eRequestor, ref Int32 numberOfPortalCALs)
        {
            var response = instance.IssueCommand(webServiceUrl, "GetNumberOfPortalCALs", ("eRequestor", eRequestor));
            // Response is replaced by the parsed result, so the returned string is not the service
            // XML.
            ParseIntResponse(response, "numberOfPortalCALs", out numberOfPortalCALs, out response);
            return response;
        }

        public static string ReleasePortalLicenseKey(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
        {
            return instance.IssueCommand(webServiceUrl, "ReleasePortalLicenseKey", ("ePortalLicenseKey", ePortalLicenseKey));
        }

        public static string ReleasePortalCAL(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
        {
            return instance.IssueCommand(webServiceUrl, "ReleasePortalCAL", ("ePortalLicenseKey", ePortalLicenseKey));
        }

        public static string ActivatePortalLicenseKey(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
        {
            return instance.IssueCommand(webServiceUrl, "ActivatePortalLicenseKey", ("ePortalLicenseKey", ePortalLicenseKey));
        }

        public static string ActivatePortalCALs(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKeys)
        {
            return instance.IssueCommand(webServiceUrl, "ActivatePortalCALs", ("ePortalLicenseKeys", ePortalLicenseKeys));
        }

        public static string ActivateExtensionLicense(this QlmLicense instance, string webServiceUrl, string eLicenseKey, string extensionName, Int32 productID, Int32 majorVersion, Int32 minorVersion, string publicKey)
        {
            return instance.IssueCommand(webServiceUrl, "ActivateExtensionLicense", ("eLicenseKey", eLicenseKey), ("extensionName", extensionName), ("productID", productID), ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("publicKey", publicKey));
        }

        public static string ValidateExtensionLicense(this QlmLicense instance, string webServiceUrl, string eLicenseKey, string extensionName, Int32 productID, Int32 majorVersion, Int32 minorVersion, string publicKey)
        {
            return instance.IssueCommand(webServiceUrl, "ValidateExtensionLicense", ("eLicenseKey", eLicenseKey), ("extensionName", extensionName), ("productID", productID), ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("publicKey", publicKey));
        }

        public static string AddLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, string templateCategory, string licenseInfoXml)
        {
            return instance.IssueCommand(webServiceUrl, "AddLicenseSettingsTemplate", ("eTemplateName", eTemplateName), ("templateCategory", templateCategory), ("licenseInfoXml", licenseInfoXml));
        }

        public static string UpdateLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, Int32 templateID, string templateCategory, string licenseInfoXml)
        {
            return instance.IssueCommand(webServiceUrl, "UpdateLicenseSettingsTemplate", ("eTemplateName", eTemplateName), ("templateID", templateID), ("templateCategory", templateCategory), ("licenseInfoXml", licenseInfoXml));
        }

        public static string DeleteLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, Int32 templateID)
        {
            return instance.IssueCommand(webServiceUrl, "DeleteLicenseSettingsTemplate", ("eTemplateName", eTemplateName), ("templateID", templateID));
        }

        public static string ValidateQlmDll(this QlmLicense instance, string webServiceUrl)
        {
            return instance.IssueCommand(webServiceUrl, "ValidateQlmDll");
        }

        public static string GetDashboardInfoEx(this QlmLicense instance, string webServiceUrl, string eCustomSearch, Int32 recentOrdersPeriod, Int32 upcomingRenewalsPeriod, string affiliateID)
        {
            return instance.IssueCommand(webServiceUrl, "GetDashboardInfoEx", ("eCustomSearch", eCustomSearch), ("recentOrdersPeriod", recentOrdersPeriod), ("upcomingRenewalsPeriod", upcomingRenewalsPeriod), ("affiliateID", affiliateID));
        }

        public static string GetDashboardLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey, string computerID)
        {
            return instance.IssueCommand(webServiceUrl, "GetDashboardLicenseInfo", ("eActivationKey", eActivationKey), ("computerKey", computerKey), ("computerID",computerID));
        }

        public static string RemoteLogEvent(this QlmLicense instance, string webServiceUrl, string eSource, Int32 eventID, Int32 type, string category, string details)
        {
            return instance.IssueCommand(webServiceUrl, "RemoteLogEvent", ("eSource", eSource), ("eventID", eventID), ("type", type), ("category", category), ("details", details));
        }

        /// <summary>
        /// Unlike the other getters, this returns the raw service reply unchanged. The location is
        /// pulled out separately.
        /// </summary>
        public static string GetFloatingLicenseLocation(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string location)
        {
            var response = instance.IssueCommand(webServiceUrl, "GetFloatingLicenseLocation", ("eActivationKey", eActivationKey));

            // Nothing is assigned when the reply does not parse as XML. location then keeps the
            // value the caller passed in.
            XElement element = ParseToXElement(response);
            if (element != null)
            {
                // Any of the four listed names is accepted as the element holding the location. If
                // none is present, location is left untouched.
                var element2 = FindXElement(element, "isActivated", "location", "results", "string");
                if (element2 != null)
                {
                    location = element2.Value;
                }
            }
            return response;
        }

        public static string SetFloatingLicenseLocation(this QlmLicense instance, string webServiceUrl, string eActivationKey, string location)
        {
            return instance.IssueCommand(webServiceUrl, "SetFloatingLicenseLocation", ("eActivationKey", eActivationKey), ("location", location));
        }
    }
}
