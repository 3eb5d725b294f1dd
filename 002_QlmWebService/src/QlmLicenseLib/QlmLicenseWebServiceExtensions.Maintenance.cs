/*
 * Extension methods that let a QlmLicense instance call license-server operations: license
 * upgrades, maintenance plans, subscription renewals, computer legality checks, portal CALs,
 * e-mail and settings templates, server properties, archiving and housekeeping. Every extension
 * method passes PostWebService the instance, the service URL, an operation name equal to its own
 * method name, and ordered (name, value) pairs whose values may be strings, ints, bools,
 * DateTimes, enums or arrays. Methods that also return a typed value send the reply either to a
 * shared parser for strings, ints, DateTimes, bytes, data sets or string collections, or read it
 * with ToResponseRoot and FindResponseElement. When a parser receives the reply variable as its
 * out argument, the caller gets the parser's output instead of the raw reply. The hand-written
 * readers return the raw reply.
 */
using System;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Sends an upgrade request for the given key with the target product, version, feature
        /// list, expiry date and duration, and returns the service reply unchanged.
        /// </summary>
        public static string UpgradeLicense(this QlmLicense instance, string webServiceUrl, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration, string comment)
        {
            // A null features array is sent as an empty int array, so the service always gets an
            // array argument here. UpgradeLicenseEx has no such substitution.
            return PostWebService(instance, webServiceUrl, "UpgradeLicense",
                ("eActivationKey", eActivationKey),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("qlmVersion", qlmVersion),
                ("features", features ?? new int[0]),
                ("dtExpiry", dtExpiry),
                ("expiryDuration", expiryDuration),
                ("comment", comment));
        }

        /// <summary>
        /// Takes the same arguments as UpgradeLicense but calls the UpgradeLicenseEx operation.
        /// </summary>
        public static string UpgradeLicenseEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration, string comment)
        {
            // features goes through as given, so a null array reaches PostWebService as null
            // instead of being replaced with an empty one.
            return PostWebService(instance, webServiceUrl, "UpgradeLicenseEx",
                ("eActivationKey", eActivationKey),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("qlmVersion", qlmVersion),
                ("features", features),
                ("dtExpiry", dtExpiry),
                ("expiryDuration", expiryDuration),
                ("comment", comment));
        }

        /// <summary>
        /// Not an extension method and makes no network call. It reads a reply string already
        /// obtained, looks for the UpgradeLicenseResult element, and returns the parser's success
        /// flag. The new key and the result text come from ParseStringResponse's two out values.
        /// </summary>
        public static bool ParseUpgradeLicenseResponse(string response, out string newActivationKey, out string result)
        {
            return ParseStringResponse(response, "UpgradeLicenseResult", out newActivationKey, out result);
        }

        /// <summary>
        /// Forwards the filter string as the only argument of CancelMaintenancePlanByFilter and
        /// returns the raw reply. No filtering happens on the client side.
        /// </summary>
        public static string CancelMaintenancePlanByFilter(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return PostWebService(instance, webServiceUrl, "CancelMaintenancePlanByFilter",
                ("eFilter", eFilter));
        }

        /// <summary>
        /// Fetches license details for a key and computer pair. The data set is handled by
        /// ParseDataSetResponse, which, unlike the other parsers here, is given no element name.
        /// </summary>
        public static string GetLicenseKeyInformationEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ExtendedLicenseInformation extendedInformation, ref string dataSet)
        {
            // extendedInformation is passed as its ExtendedLicenseInformation value. The server
            // decides which extra details that selects.
            string response = PostWebService(instance, webServiceUrl, "GetLicenseKeyInformationEx",
                ("eActivationKey", eActivationKey),
                ("computerID", computerID),
                ("extendedInformation", extendedInformation));

            // response is both the input and the out target, so after this call it holds the
            // parser's output and not the raw reply. dataSet is passed by ref, so whether it
            // changes on a failed parse depends on the parser.
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        /// <summary>
        /// Works like GetLicenseKeyInformationEx for the GetActivationLogLicenseInfo operation,
        /// with no extended-information argument.
        /// </summary>
        public static string GetActivationLogLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ref string dataSet)
        {
            string response = PostWebService(instance, webServiceUrl, "GetActivationLogLicenseInfo",
                ("eActivationKey", eActivationKey),
                ("computerID", computerID));

            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        /// <summary>
        /// Looks up a maintenance renewal date by activation key. The date is read from the
        /// GetMaintenancePlanRenewalDateResult element.
        /// </summary>
        public static string GetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref DateTime renewalDate)
        {
            string response = PostWebService(instance, webServiceUrl, "GetMaintenancePlanRenewalDate",
                ("eActivationKey", eActivationKey));

            // renewalDate goes by ref, so on a missing or bad result the caller's date may be left
            // as it was. The returned string is the parser's out value.
            ParseDateTimeResponse(response, "GetMaintenancePlanRenewalDateResult", ref renewalDate, out response);
            return response;
        }

        /// <summary>
        /// Does the same lookup as GetMaintenancePlanRenewalDate, keyed by computer key instead of
        /// activation key. It reads the result element named after this operation.
        /// </summary>
        public static string GetMaintenancePlanRenewalDateByComputerKey(this QlmLicense instance, string webServiceUrl, string eComputerKey, ref DateTime renewalDate)
        {
            string response = PostWebService(instance, webServiceUrl, "GetMaintenancePlanRenewalDateByComputerKey",
                ("eComputerKey", eComputerKey));

            ParseDateTimeResponse(response, "GetMaintenancePlanRenewalDateByComputerKeyResult", ref renewalDate, out response);
            return response;
        }

        /// <summary>
        /// Sends the new renewal date as a DateTime argument and returns the raw reply without
        /// parsing it.
        /// </summary>
        public static string SetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime maintenanceRenewalDate)
        {
            return PostWebService(instance, webServiceUrl, "SetMaintenancePlanRenewalDate",
                ("eActivationKey", eActivationKey),
                ("maintenanceRenewalDate", maintenanceRenewalDate));
        }

        /// <summary>
        /// Renews a subscription with a new expiry date, quantity, floating flag and product
        /// properties string, and returns the reply untouched.
        /// </summary>
        public static string RenewSubscriptionEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime expiryDate, int quantity, bool floating, string productProperties)
        {
            return PostWebService(instance, webServiceUrl, "RenewSubscriptionEx",
                ("eActivationKey", eActivationKey),
                ("expiryDate", expiryDate),
                ("quantity", quantity),
                ("floating", floating),
                ("productProperties", productProperties));
        }

        /// <summary>
        /// Same as RenewSubscriptionEx plus a trailing qlmVersion argument, sent to the
        /// RenewSubscriptionEx2 operation.
        /// </summary>
        public static string RenewSubscriptionEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime expiryDate, int quantity, bool floating, string productProperties, string qlmVersion)
        {
            return PostWebService(instance, webServiceUrl, "RenewSubscriptionEx2",
                ("eActivationKey", eActivationKey),
                ("expiryDate", expiryDate),
                ("quantity", quantity),
                ("floating", floating),
                ("productProperties", productProperties),
                ("qlmVersion", qlmVersion));
        }

        /// <summary>
        /// Renews a maintenance plan to the given date and returns the raw reply.
        /// </summary>
        public static string RenewMaintenancePlanEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime renewalDate)
        {
            return PostWebService(instance, webServiceUrl, "RenewMaintenancePlanEx",
                ("eActivationKey", eActivationKey),
                ("renewalDate", renewalDate));
        }

        /// <summary>
        /// Asks the service whether a computer is flagged for this key. The reply is returned as a
        /// string for the caller to interpret.
        /// </summary>
        public static string IsIllegalComputer(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion)
        {
            return PostWebService(instance, webServiceUrl, "IsIllegalComputer",
                ("activationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion));
        }

        /// <summary>
        /// Adds an autoActivate flag after the IsIllegalComputer arguments. Argument order and
        /// names match that method otherwise.
        /// </summary>
        public static string IsIllegalComputerEx(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate)
        {
            return PostWebService(instance, webServiceUrl, "IsIllegalComputerEx",
                ("activationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion),
                ("autoActivate", autoActivate));
        }

        /// <summary>
        /// computerType is sent as an EComputerType enum value here.
        /// </summary>
        public static string IsIllegalComputerEx2(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType)
        {
            return PostWebService(instance, webServiceUrl, "IsIllegalComputerEx2",
                ("activationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion),
                ("autoActivate", autoActivate),
                ("computerType", computerType));
        }

        /// <summary>
        /// Differs from the earlier variants in two ways the server sees: the key is sent under the
        /// name eActivationKey instead of activationKey, and computerType is a plain int. It also
        /// adds applicationVersion.
        /// </summary>
        public static string IsIllegalComputerEx3(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType, string applicationVersion)
        {
            return PostWebService(instance, webServiceUrl, "IsIllegalComputerEx3",
                ("eActivationKey", eActivationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion),
                ("autoActivate", autoActivate),
                ("computerType", computerType),
                ("applicationVersion", applicationVersion));
        }

        /// <summary>
        /// Requests dashboard data using counts of recent orders and upcoming renewals, a filter
        /// and an affiliate ID. GetDashboardInfoEx sends differently named period arguments
        /// instead.
        /// </summary>
        public static string GetDashboardInfoEx2(this QlmLicense instance, string webServiceUrl, int recentOrders, int upcomingRenewals, string filter, string affiliateID)
        {
            return PostWebService(instance, webServiceUrl, "GetDashboardInfoEx2",
                ("recentOrders", recentOrders),
                ("upcomingRenewals", upcomingRenewals),
                ("filter", filter),
                ("affiliateID", affiliateID));
        }

        /// <summary>
        /// Builds a LicenseInfo from an XML element by copying four child values. Each lookup
        /// accepts a capitalised or lower-camel element name. Fields whose child is absent keep the
        /// defaults set by the LicenseInfo constructor.
        /// </summary>
        private static ILicenseInfo ParseLicenseInfoFromElement(XElement element)
        {
            // A null element gives null rather than an empty LicenseInfo, so callers can tell "no
            // element" from "element with no fields".
            if (element == null) return null;

            var licInfo = new LicenseInfo();

            // For example, an element holding <activationKey>ABC</activationKey> still sets
            // ActivationKey to ABC because the lower-case spelling is in the candidate list.
            var aki = FindResponseElement(element, new[] { "ActivationKey", "activationKey" });
            if (aki != null) licInfo.ActivationKey = aki.Value;

            var ck = FindResponseElement(element, new[] { "ComputerKey", "computerKey" });
            if (ck != null) licInfo.ComputerKey = ck.Value;

            var cid = FindResponseElement(element, new[] { "ComputerID", "computerID" });
            if (cid != null) licInfo.ComputerID = cid.Value;

            var cn = FindResponseElement(element, new[] { "ComputerName", "computerName" });
            if (cn != null) licInfo.ComputerName = cn.Value;

            // Returned through the ILicenseInfo interface, so callers only see members declared
            // there.
            return licInfo;
        }

        /// <summary>
        /// Sends the template payload as a byte array argument together with the version string,
        /// and returns the raw reply.
        /// </summary>
        public static string UploadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion, byte[] emailTemplates)
        {
            return PostWebService(instance, webServiceUrl, "UploadEmailTemplates",
                ("eVersion", eVersion),
                ("emailTemplates", emailTemplates));
        }

        /// <summary>
        /// Downloads e-mail templates as bytes from the DownloadEmailTemplatesResult element.
        /// </summary>
        public static string DownloadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion, ref byte[] emailTemplates)
        {
            string response = PostWebService(instance, webServiceUrl, "DownloadEmailTemplates",
                ("eVersion", eVersion));

            // Because emailTemplates is handed over as an out argument, the parser must assign it.
            // The caller's original array is always replaced, even when parsing fails. The
            // returned string is the parser's out value.
            ParseBytesResponse(response, "DownloadEmailTemplatesResult", out emailTemplates, out response);
            return response;
        }

        /// <summary>
        /// Returns the template names as a single string read from
        /// DownloadEmailTemplatesNamesResult.
        /// </summary>
        public static string DownloadEmailTemplatesNames(this QlmLicense instance, string webServiceUrl, string eVersion, ref string emailTemplatesNames)
        {
            string response = PostWebService(instance, webServiceUrl, "DownloadEmailTemplatesNames",
                ("eVersion", eVersion));

            // As with the byte download, the out argument means emailTemplatesNames is always
            // overwritten by the parser, whatever the caller passed in.
            ParseStringResponse(response, "DownloadEmailTemplatesNamesResult", out emailTemplatesNames, out response);
            return response;
        }

        /// <summary>
        /// Asks the service to send the named template to the given address for a license key, and
        /// returns its reply.
        /// </summary>
        public static string SendMail(this QlmLicense instance, string webServiceUrl, string eEmail, string emailTemplateName, string activationKey)
        {
            return PostWebService(instance, webServiceUrl, "SendMail",
                ("eEmail", eEmail),
                ("emailTemplateName", emailTemplateName),
                ("activationKey", activationKey));
        }

        /// <summary>
        /// Sends only the user name to MobileAppResetSessions. Any session state lives on the
        /// server.
        /// </summary>
        public static string MobileAppResetSessions(this QlmLicense instance, string webServiceUrl, string eUserName)
        {
            return PostWebService(instance, webServiceUrl, "MobileAppResetSessions",
                ("eUserName", eUserName));
        }

        /// <summary>
        /// repairOptions is forwarded as a raw int, and its meaning is decided by the service.
        /// </summary>
        public static string UpgradeDatabaseEx(this QlmLicense instance, string webServiceUrl, string qlmVersion, int repairOptions)
        {
            return PostWebService(instance, webServiceUrl, "UpgradeDatabaseEx",
                ("qlmVersion", qlmVersion),
                ("repairOptions", repairOptions));
        }

        /// <summary>
        /// Deletes activation attempts matching a filter string. DeleteActivationAttempt below
        /// takes a single ID instead.
        /// </summary>
        public static string DeleteActivationAttempts(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return PostWebService(instance, webServiceUrl, "DeleteActivationAttempts",
                ("eFilter", eFilter));
        }

        public static string DeleteActivationAttempt(this QlmLicense instance, string webServiceUrl, string eID)
        {
            return PostWebService(instance, webServiceUrl, "DeleteActivationAttempt",
                ("eID", eID));
        }

        /// <summary>
        /// DeleteEvents and DeleteAuditTrail share this shape: one filter string forwarded as is,
        /// with the raw reply returned.
        /// </summary>
        public static string DeleteEvents(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return PostWebService(instance, webServiceUrl, "DeleteEvents",
                ("eFilter", eFilter));
        }

        public static string DeleteAuditTrail(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return PostWebService(instance, webServiceUrl, "DeleteAuditTrail",
                ("eFilter", eFilter));
        }

        /// <summary>
        /// Writes an audit-trail entry made of category, description, owner and numeric event ID,
        /// in that argument order.
        /// </summary>
        public static string LogToAuditTrail(this QlmLicense instance, string webServiceUrl, string eEventCategory, string eventDescription, string eventOwner, int eventID)
        {
            return PostWebService(instance, webServiceUrl, "LogToAuditTrail",
                ("eEventCategory", eEventCategory),
                ("eventDescription", eventDescription),
                ("eventOwner", eventOwner),
                ("eventID", eventID));
        }

        /// <summary>
        /// Calls an operation with no arguments beyond the instance and URL. The reply string is
        /// the only result.
        /// </summary>
        public static string ValidateDbConnection(this QlmLicense instance, string webServiceUrl)
        {
            return PostWebService(instance, webServiceUrl, "ValidateDbConnection");
        }

        public static string ValidateProductsXml(this QlmLicense instance, string webServiceUrl)
        {
            return PostWebService(instance, webServiceUrl, "ValidateProductsXml");
        }

        /// <summary>
        /// Sends both keys as arguments so the service can check them. The outcome is only in the
        /// returned reply.
        /// </summary>
        public static string ValidateEncryption(this QlmLicense instance, string webServiceUrl, string eCommunicationEncryptionKey, string eAdminEncryptionKey)
        {
            return PostWebService(instance, webServiceUrl, "ValidateEncryption",
                ("eCommunicationEncryptionKey", eCommunicationEncryptionKey),
                ("eAdminEncryptionKey", eAdminEncryptionKey));
        }

        /// <summary>
        /// Reads the CAL count from the GetNumberOfPortalCALsResult element.
        /// </summary>
        public static string GetNumberOfPortalCALs(this QlmLicense instance, string webServiceUrl, string eRequestor, ref int numberOfPortalCALs)
        {
            string response = PostWebService(instance, webServiceUrl, "GetNumberOfPortalCALs",
                ("eRequestor", eRequestor));

            // numberOfPortalCALs goes as an out argument, so the caller's value is always replaced
            // by whatever the parser assigns, including on failure. The returned string is the
            // parser's output.
            ParseIntResponse(response, "GetNumberOfPortalCALsResult", out numberOfPortalCALs, out response);
            return response;
        }

        /// <summary>
        /// ReleasePortalLicenseKey, ReleasePortalCAL and ActivatePortalLicenseKey each forward one
        /// portal key under the same argument name to different operations.
        /// </summary>
        public static string ReleasePortalLicenseKey(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
        {
            return PostWebService(instance, webServiceUrl, "ReleasePortalLicenseKey",
                ("ePortalLicenseKey", ePortalLicenseKey));
        }

        public static string ReleasePortalCAL(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
        {
            return PostWebService(instance, webServiceUrl, "ReleasePortalCAL",
                ("ePortalLicenseKey", ePortalLicenseKey));
        }

        public static string ActivatePortalLicenseKey(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
        {
            return PostWebService(instance, webServiceUrl, "ActivatePortalLicenseKey",
                ("ePortalLicenseKey", ePortalLicenseKey));
        }

        /// <summary>
        /// Takes one string argument named ePortalLicenseKeys. Any splitting into several keys is
        /// left to the service.
        /// </summary>
        public static string ActivatePortalCALs(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKeys)
        {
            return PostWebService(instance, webServiceUrl, "ActivatePortalCALs",
                ("ePortalLicenseKeys", ePortalLicenseKeys));
        }

        /// <summary>
        /// Activates an extension license with the extension name, product ID, version pair and
        /// public key, and returns the reply.
        /// </summary>
        public static string ActivateExtensionLicense(this QlmLicense instance, string webServiceUrl, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey)
        {
            return PostWebService(instance, webServiceUrl, "ActivateExtensionLicense",
                ("eLicenseKey", eLicenseKey),
                ("extensionName", extensionName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("publicKey", publicKey));
        }

        /// <summary>
        /// Has the same arguments and order as ActivateExtensionLicense but calls the validation
        /// operation, so one argument set serves both calls.
        /// </summary>
        public static string ValidateExtensionLicense(this QlmLicense instance, string webServiceUrl, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey)
        {
            return PostWebService(instance, webServiceUrl, "ValidateExtensionLicense",
                ("eLicenseKey", eLicenseKey),
                ("extensionName", extensionName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("publicKey", publicKey));
        }

        /// <summary>
        /// Creates a named template from a category and a license-info XML string. The XML is sent
        /// as plain text and not parsed here.
        /// </summary>
        public static string AddLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, string templateCategory, string licenseInfoXml)
        {
            return PostWebService(instance, webServiceUrl, "AddLicenseSettingsTemplate",
                ("eTemplateName", eTemplateName),
                ("templateCategory", templateCategory),
                ("licenseInfoXml", licenseInfoXml));
        }

        /// <summary>
        /// Updates a template identified by both name and templateID, with both sent to the
        /// service.
        /// </summary>
        public static string UpdateLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, int templateID, string templateCategory, string licenseInfoXml)
        {
            return PostWebService(instance, webServiceUrl, "UpdateLicenseSettingsTemplate",
                ("eTemplateName", eTemplateName),
                ("templateID", templateID),
                ("templateCategory", templateCategory),
                ("licenseInfoXml", licenseInfoXml));
        }

        /// <summary>
        /// Deletes a template using the same name-and-ID pair as the update.
        /// </summary>
        public static string DeleteLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, int templateID)
        {
            return PostWebService(instance, webServiceUrl, "DeleteLicenseSettingsTemplate",
                ("eTemplateName", eTemplateName),
                ("templateID", templateID));
        }

        public static string ValidateQlmDll(this QlmLicense instance, string webServiceUrl)
        {
            return PostWebService(instance, webServiceUrl, "ValidateQlmDll");
        }

        /// <summary>
        /// Dashboard query that takes a custom search string and period lengths. Compare
        /// GetDashboardInfoEx2, which takes counts and a filter.
        /// </summary>
        public static string GetDashboardInfoEx(this QlmLicense instance, string webServiceUrl, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID)
        {
            return PostWebService(instance, webServiceUrl, "GetDashboardInfoEx",
                ("eCustomSearch", eCustomSearch),
                ("recentOrdersPeriod", recentOrdersPeriod),
                ("upcomingRenewalsPeriod", upcomingRenewalsPeriod),
                ("affiliateID", affiliateID));
        }

        /// <summary>
        /// Requests dashboard details for one license, identified by activation key, computer key
        /// and computer ID.
        /// </summary>
        public static string GetDashboardLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey, string computerID)
        {
            return PostWebService(instance, webServiceUrl, "GetDashboardLicenseInfo",
                ("eActivationKey", eActivationKey),
                ("computerKey", computerKey),
                ("computerID", computerID));
        }

        /// <summary>
        /// Sends an event to the server log. eventID and type are plain ints, and category and
        /// details are free text.
        /// </summary>
        public static string RemoteLogEvent(this QlmLicense instance, string webServiceUrl, string eSource, int eventID, int type, string category, string details)
        {
            return PostWebService(instance, webServiceUrl, "RemoteLogEvent",
                ("eSource", eSource),
                ("eventID", eventID),
                ("type", type),
                ("category", category),
                ("details", details));
        }

        /// <summary>
        /// Reads the floating license location by hand instead of through a shared parser. The
        /// returned string stays the raw reply.
        /// </summary>
        public static string GetFloatingLicenseLocation(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string location)
        {
            string response = PostWebService(instance, webServiceUrl, "GetFloatingLicenseLocation",
                ("eActivationKey", eActivationKey));

            // If the reply has no usable root, nothing below runs and location keeps the caller's
            // value.
            XElement elem = ToResponseRoot(response);
            if (elem != null)
            {
                // The candidate list covers both capitalisations of the operation-specific result
                // name and also a generic Result or result element.
                XElement re = FindResponseElement(elem, new[] { "GetFloatingLicenseLocationResult", "getFloatingLicenseLocationResult", "Result", "result" });
                if (re != null)
                {
                    // Only this assignment changes location. When no candidate element is found,
                    // the value the caller passed in is kept.
                    location = re.Value;
                }
            }

            // Unlike the parser-based methods, this returns the reply exactly as PostWebService
            // gave it.
            return response;
        }

        /// <summary>
        /// Stores a location string for a floating license key and returns the raw reply.
        /// </summary>
        public static string SetFloatingLicenseLocation(this QlmLicense instance, string webServiceUrl, string eActivationKey, string location)
        {
            return PostWebService(instance, webServiceUrl, "SetFloatingLicenseLocation",
                ("eActivationKey", eActivationKey),
                ("location", location));
        }

        /// <summary>
        /// Reads one server property by name and category from GetServerPropertyExResult.
        /// </summary>
        public static string GetServerPropertyEx(this QlmLicense instance, string webServiceUrl, string eProperty, string category, ref string value)
        {
            string response = PostWebService(instance, webServiceUrl, "GetServerPropertyEx",
                ("eProperty", eProperty),
                ("category", category));

            // value is passed as an out argument, so it is always overwritten by the parser, and
            // response becomes the parser's output.
            ParseStringResponse(response, "GetServerPropertyExResult", out value, out response);
            return response;
        }

        /// <summary>
        /// Downloads server properties matching a filter as a data set, handled like
        /// GetLicenseKeyInformationEx.
        /// </summary>
        public static string DownloadServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string response = PostWebService(instance, webServiceUrl, "DownloadServerProperties",
                ("eFilter", eFilter));

            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        /// <summary>
        /// Looks up a subscription expiry date using both an activation key and a computer key.
        /// </summary>
        public static string GetSubscriptionExpiryDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, string eComputerKey, ref DateTime subscriptionExpiryDate)
        {
            string response = PostWebService(instance, webServiceUrl, "GetSubscriptionExpiryDate",
                ("eActivationKey", eActivationKey),
                ("eComputerKey", eComputerKey));

            // subscriptionExpiryDate is passed by ref, so the caller's date may survive a failed
            // parse. The returned string comes from the parser.
            ParseDateTimeResponse(response, "GetSubscriptionExpiryDateResult", ref subscriptionExpiryDate, out response);
            return response;
        }

        /// <summary>
        /// UploadServerProperties, UploadServerPropertiesEx and SetServerProperties each send one
        /// XML string under the same argument name, differing only in the operation called.
        /// </summary>
        public static string UploadServerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            return PostWebService(instance, webServiceUrl, "UploadServerProperties",
                ("ePropertiesXml", ePropertiesXml));
        }

        public static string UploadServerPropertiesEx(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            return PostWebService(instance, webServiceUrl, "UploadServerPropertiesEx",
                ("ePropertiesXml", ePropertiesXml));
        }

        public static string SetServerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            return PostWebService(instance, webServiceUrl, "SetServerProperties",
                ("ePropertiesXml", ePropertiesXml));
        }

        /// <summary>
        /// Sets a single property by name and category. value is sent as a string whatever the
        /// property's type.
        /// </summary>
        public static string SetServerProperty(this QlmLicense instance, string webServiceUrl, string ePropertyName, string propertyCategory, string value)
        {
            return PostWebService(instance, webServiceUrl, "SetServerProperty",
                ("ePropertyName", ePropertyName),
                ("propertyCategory", propertyCategory),
                ("value", value));
        }

        /// <summary>
        /// Archives licenses chosen by explicit keys and by the revoked, expired-trial, age-in-days
        /// and date-range criteria. simulate is forwarded as a flag, and its effect is decided by
        /// the service.
        /// </summary>
        public static string ArchiveLicenses(this QlmLicense instance, string webServiceUrl, string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, DateTime from, DateTime to, bool simulate)
        {
            return PostWebService(instance, webServiceUrl, "ArchiveLicenses",
                ("eActivationKeys", eActivationKeys),
                ("revoked", revoked),
                ("expiredTrials", expiredTrials),
                ("expiredDays", expiredDays),
                ("from", from),
                ("to", to),
                ("simulate", simulate));
        }

        /// <summary>
        /// Reverses archiving for the listed keys, which are sent as one string.
        /// </summary>
        public static string UnarchiveLicenses(this QlmLicense instance, string webServiceUrl, string eActivationKeys)
        {
            return PostWebService(instance, webServiceUrl, "UnarchiveLicenses",
                ("eActivationKeys", eActivationKeys));
        }

        /// <summary>
        /// Fills an array of generic e-mail provider names from a string collection in the reply.
        /// </summary>
        public static string GetGenericEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] genericEmailProviders)
        {
            string response = PostWebService(instance, webServiceUrl, "GetGenericEmailProviders");

            // The parser reports success through its bool result. response is replaced by the
            // parser's out value in either case.
            if (ParseStringCollectionResponse(response, "GetGenericEmailProvidersResult", out var stringCollection, out response))
            {
                // On success the array is rebuilt to exactly the collection's Count. For example,
                // three returned names give a new array of length 3 filled from index 0. On
                // failure the caller's array is left as it was.
                genericEmailProviders = new string[stringCollection.Count];
                stringCollection.CopyTo(genericEmailProviders, 0);
            }

            return response;
        }

        /// <summary>
        /// Works like GetGenericEmailProviders but reads GetBannedEmailProvidersResult.
        /// </summary>
        public static string GetBannedEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] bannedEmailProviders)
        {
            string response = PostWebService(instance, webServiceUrl, "GetBannedEmailProviders");

            if (ParseStringCollectionResponse(response, "GetBannedEmailProvidersResult", out var stringCollection, out response))
            {
                // The caller's array is replaced only on a successful parse, and its length always
                // equals the number of names returned.
                bannedEmailProviders = new string[stringCollection.Count];
                stringCollection.CopyTo(bannedEmailProviders, 0);
            }

            return response;
        }

        /// <summary>
        /// Reads the count of non-installed orders by hand and returns the raw reply unchanged.
        /// </summary>
        public static string GetNonInstalledOrdersCountEx(this QlmLicense instance, string webServiceUrl, string eFilter, ref int nonInstalledOrdersCount)
        {
            string response = PostWebService(instance, webServiceUrl, "GetNonInstalledOrdersCountEx",
                ("eFilter", eFilter));

            var elem = ToResponseRoot(response);
            if (elem != null)
            {
                // Accepts either the operation-named result element or
                // nonInstalledOrdersCountResult.
                var nioc = FindResponseElement(elem, new[] { "GetNonInstalledOrdersCountExResult", "nonInstalledOrdersCountResult" });
                if (nioc != null)
                {
                    // int.TryParse rejects empty text, decimals such as "3.5" and values outside
                    // the int range. In those cases the count is left unchanged, while text such
                    // as "42" sets it to 42.
                    if (int.TryParse(nioc.Value, out var num))
                    {
                        nonInstalledOrdersCount = num;
                    }
                }
            }

            // The reply is returned as received even when no count was found, so callers cannot
            // tell from the count alone whether it was updated.
            return response;
        }
    }
}
