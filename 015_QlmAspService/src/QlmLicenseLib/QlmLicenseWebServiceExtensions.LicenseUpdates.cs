/*
 * Wraps named operations of a license web service as extension methods on QlmLicense, and adds a
 * few static parsers for their XML replies. Most wrappers pair each argument with the parameter
 * name the server expects, pass the pairs through CallWebService, and return the raw reply string.
 * The readers (server properties, license info, activation-log info, renewal dates and email
 * templates) pass that reply to a shared helper. The helper splits it into a payload, written to
 * an out or ref parameter, and a replacement response string that the wrapper returns. Several
 * wrappers with different C# names post to the same server operation and only add parameters, so
 * the operation name string decides what the server runs. No fields are declared here, so nothing
 * carries over between calls; the instance and URL are supplied every time.
 */
using System;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        #region Get Latest Version
        /// <summary>
        /// Reads a latest-version reply into four strings. It returns false only when
        /// GetRootFromResponse yields no root. Once a root exists it returns true even if none of
        /// the four elements is present, so a true result does not mean any string was filled.
        /// Callers should still check latestVersion or result for emptiness before acting on them.
        /// </summary>
        public static bool ParseGetLatestVersionResponse(string response, out string latestVersion, out string downloadUrl, out string notes, out string result)
        {
            // All four outs are set to empty before parsing starts. This keeps every out parameter
            // definitely assigned on the early false return, as C# requires, and callers see empty
            // strings rather than unassigned values.
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            result = string.Empty;
            notes = string.Empty;

            // A null root means the reply could not be read as XML; every lookup below depends on
            // having a root, so the method stops here.
            XElement root = QlmLicenseWebServiceExtensions.GetRootFromResponse(response);
            if (root == null)
                return false;

            // Each lookup is independent: a missing element leaves its out value empty and does
            // not stop the lookups after it. The second argument differs from call to call and is
            // handed to XPath as it stands.
            XElement element = root.XPath("LatestVersion", "1.0.0.0");
            if (element != null)
            {
                latestVersion = element.GetValue();
            }

            element = root.XPath("DownloadUrl", "https://downloads.example/releases/latest.exe");
            if (element != null)
            {
                downloadUrl = element.GetValue();
            }

            element = root.XPath("Notes", string.Empty);
            if (element != null)
            {
                notes = element.GetValue();
            }

            // Result is read last and, like the other three, is copied as text without being
            // checked; interpreting it is left to the caller.
            element = root.XPath("Result", string.Empty);
            if (element != null)
            {
                result = element.GetValue();
            }

            return true;
        }
        #endregion Get Latest Version
        /// <summary>
        /// Sends the customer email and the inclusion flag to SubscribeToMailList and returns the
        /// server reply unparsed. The flag goes in as a bool, so its text form on the wire is set
        /// by CallWebService.
        /// </summary>
        public static string SubscribeToMailList(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool includeInMailList)
        {
            return instance.CallWebService(webServiceUrl, "SubscribeToMailList",
                                                       ("eCustomerEmail", eCustomerEmail),
                                                       ("includeInMailList", includeInMailList));
        }

        /// <summary>
        /// Posts an affiliates XML string together with the UTC time it describes. The XML is
        /// passed through as given, without being parsed or checked here, and the reply is returned
        /// raw.
        /// </summary>
        public static string UploadAffiliates(this QlmLicense instance, string webServiceUrl, string eAffiliatesXml, DateTime updatedUtcDate)
        {
            return instance.CallWebService(webServiceUrl, "UploadAffiliates",
                                                       ("eAffiliatesXml", eAffiliatesXml),
                                                       ("updatedUtcDate", updatedUtcDate));
        }

        /// <summary>
        /// Posts a computer-properties XML string to UploadComputerProperties; unlike the
        /// affiliate, organization and vendor uploads, no update time is sent with it.
        /// </summary>
        public static string UploadComputerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            return instance.CallWebService(webServiceUrl, "UploadComputerProperties",
                                                       ("ePropertiesXml", ePropertiesXml));
        }

        /// <summary>
        /// Posts organizations XML with its UTC update time, following the same two-argument
        /// pattern as UploadAffiliates and UploadVendors.
        /// </summary>
        public static string UploadOrganizations(this QlmLicense instance, string webServiceUrl, string eOrganizationsXml, DateTime updatedUtcDate)
        {
            return instance.CallWebService(webServiceUrl, "UploadOrganizations",
                                                       ("eOrganizationsXml", eOrganizationsXml),
                                                       ("updatedUtcDate", updatedUtcDate));
        }

        /// <summary>
        /// Posts user-accounts XML to UploadUserAccounts with no timestamp and returns the reply as
        /// received.
        /// </summary>
        public static string UploadUserAccounts(this QlmLicense instance, string webServiceUrl, string eUserAccountsXml)
        {
            return instance.CallWebService(webServiceUrl, "UploadUserAccounts",
                                                       ("eUserAccountsXml", eUserAccountsXml));
        }

        /// <summary>
        /// Sends a single account identifier to UnlockUserAccount; nothing in the reply is parsed
        /// here.
        /// </summary>
        public static string UnlockUserAccount(this QlmLicense instance, string webServiceUrl, string userAccount)
        {
            return instance.CallWebService(webServiceUrl, "UnlockUserAccount",
                                                       ("userAccount", userAccount));
        }

        #region CreateUserAccount
        /// <summary>
        /// The ua argument is typed object and is forwarded unchanged next to the eUserAccount
        /// string. How an arbitrary object is turned into a request value is therefore decided by
        /// CallWebService.
        /// </summary>
        public static string CreateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
        {
            return instance.CallWebService(webServiceUrl, "CreateUserAccount",
                                                       ("eUserAccount", eUserAccount),
                                                       ("ua", ua));
        }
        #endregion CreateUserAccount

        #region UpdateUserAccount
        /// <summary>
        /// Takes the same parameter pair as CreateUserAccount and sends it to UpdateUserAccount;
        /// the two methods differ only in the server operation name.
        /// </summary>
        public static string UpdateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
        {
            return instance.CallWebService(webServiceUrl, "UpdateUserAccount",
                                                       ("eUserAccount", eUserAccount),
                                                       ("ua", ua));
        }
        #endregion UpdateUserAccount

        #region DeleteUserAccount
        /// <summary>
        /// Sends just the account string to DeleteUserAccount and returns the raw reply.
        /// </summary>
        public static string DeleteUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount)
        {
            return instance.CallWebService(webServiceUrl, "DeleteUserAccount",
                                                       ("eUserAccount", eUserAccount));
        }
        #endregion DeleteUserAccount

        /// <summary>
        /// Posts vendors XML with its UTC update time, in the same shape as the affiliate and
        /// organization uploads.
        /// </summary>
        public static string UploadVendors(this QlmLicense instance, string webServiceUrl, string eVendorsXml, DateTime updatedUtcDate)
        {
            return instance.CallWebService(webServiceUrl, "UploadVendors",
                                                       ("eVendorsXml", eVendorsXml),
                                                       ("updatedUtcDate", updatedUtcDate));
        }

        /// <summary>
        /// Fetches server properties that match eFilter and splits the reply: the data set part
        /// goes to dataSet and the remaining text is returned. dataSet is declared ref but is
        /// handed on as an out argument, so whatever the caller put in it is discarded and
        /// replaced.
        /// </summary>
        public static string GetServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string response = instance.CallWebService(webServiceUrl, "GetServerProperties",
                                                       ("eFilter", eFilter));

            // response is both the input and an out argument in this call. The input string is
            // passed by value, so the helper receives the original reply; the out write then
            // replaces response with the extracted text returned below.
            QlmLicenseWebServiceExtensions.GetDataSetFromResponse(response, out dataSet, out response);

            return response;
        }

        /// <summary>
        /// Sends license data for an activation key to UpdateLicenseInfoEx. historyTable becomes
        /// the text tableType: true gives "1" and false gives "0". The library's QlmVersion is
        /// always sent as well. The extracted data set is kept in a local and dropped, and only the
        /// response text comes back; UpdateLicenseInfoEx2 returns both.
        /// </summary>
        public static string UpdateLicenseInfoEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter)
        {
            string response;
            string tableType = historyTable ? "1" : "0";

            response = instance.CallWebService(webServiceUrl, "UpdateLicenseInfoEx",
                                                       ("eActivationKey", eActivationKey),
                                                       ("xmlData", xmlData),
                                                       ("tableType", tableType),
                                                       ("filter", filter),
                                                       ("qlmVersion", QlmLicense.QlmVersion));

            // This local is only a target for the out argument below. Its empty starting value is
            // overwritten and never read.
            string dataSet = string.Empty;

            GetDataSetFromResponse(response, out dataSet, out response);

            return response;
        }

        /// <summary>
        /// Posts to the same UpdateLicenseInfoEx operation with the same arguments and tableType
        /// mapping as UpdateLicenseInfoEx. The difference is that the extracted data set is handed
        /// back through the out parameter instead of being discarded.
        /// </summary>
        public static string UpdateLicenseInfoEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter, out string dataSet)
        {
            string response;
            string tableType = historyTable ? "1" : "0";

            dataSet = string.Empty;
            response = instance.CallWebService(webServiceUrl, "UpdateLicenseInfoEx",
                                                       ("eActivationKey", eActivationKey),
                                                       ("xmlData", xmlData),
                                                       ("tableType", tableType),
                                                       ("filter", filter),
                                                       ("qlmVersion", QlmLicense.QlmVersion));

            // Like the call in UpdateLicenseInfoEx, this reuses response as both input and out, so
            // the value returned is the helper's extracted text, not the raw reply.
            GetDataSetFromResponse(response, out dataSet, out response);

            return response;
        }

        /// <summary>
        /// Posts activation-log data for an activation key to UpdateActivationLogInfo. tableType is
        /// fixed at "0" here rather than chosen by the caller, and QlmVersion is appended.
        /// </summary>
        public static string UpdateActivationLogInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string computerKey,
                                                     string computerName, string xmlData)
        {
            string response;

            // string.Concat with empty strings on both sides yields computerID's own text. Because
            // Concat treats a null argument as empty, a null computerID is sent as an empty
            // string, not as null.
            response = instance.CallWebService(webServiceUrl, "UpdateActivationLogInfo",
                                                       ("eActivationKey", eActivationKey),
                                                       ("xmlData", xmlData),
                                                       ("tableType", "0"),
                                                       ("computerID", string.Concat("", computerID, "")),
                                                       ("qlmVersion", QlmLicense.QlmVersion));
            return response;
        }

        /// <summary>
        /// Asks the server to replace eCurrentKey with eNewKey in one request and returns the reply
        /// unparsed.
        /// </summary>
        public static string UpdateLicenseKey(this QlmLicense instance, string webServiceUrl, string eCurrentKey, string eNewKey)
        {
            string response;

            response = instance.CallWebService(webServiceUrl, "UpdateLicenseKey",
                                                       ("eCurrentKey", eCurrentKey),
                                                       ("eNewKey", eNewKey));
            return response;
        }

        /// <summary>
        /// Forwards the integer logging level as is; no range is checked before sending.
        /// </summary>
        public static string UpdateLoggingLevel(this QlmLicense instance, string webServiceUrl, int loggingLevel)
        {
            string response;

            response = instance.CallWebService(webServiceUrl, "UpdateLoggingLevel",
                                                       ("loggingLevel", loggingLevel));
            return response;
        }

        /// <summary>
        /// Sends an order identifier and an integer status. The status value is not checked here,
        /// so any int reaches the server.
        /// </summary>
        public static string UpdateOrderStatus(this QlmLicense instance, string webServiceUrl, string eOrderID, int orderStatus)
        {
            string response;

            response = instance.CallWebService(webServiceUrl, "UpdateOrderStatus",
                                                       ("eOrderID", eOrderID),
                                                       ("orderStatus", orderStatus));
            return response;
        }

        /// <summary>
        /// Sends a full upgrade request for an activation key: product ID, major and minor version,
        /// qlmVersion, feature list, expiry date, expiry duration and comment. A null features
        /// array is replaced by an empty int array before sending, so an array value is always
        /// passed on.
        /// </summary>
        public static string UpgradeLicense(this QlmLicense instance, string webServiceUrl, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion,
                                                     int[] features, DateTime dtExpiry, int expiryDuration, string comment)
        {
           return instance.CallWebService(webServiceUrl, "UpgradeLicense",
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
        /// Takes the same argument list as UpgradeLicense but posts to UpgradeLicenseEx. features
        /// is forwarded as given, so a null array reaches CallWebService as null rather than as an
        /// empty array.
        /// </summary>
        public static string UpgradeLicenseEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion,
                                                     int[] features, DateTime dtExpiry, int expiryDuration, string comment)
        {
           return instance.CallWebService(webServiceUrl, "UpgradeLicenseEx",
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
        /// Upgrade replies are parsed exactly like trial-license replies, by delegating to
        /// ParseCreateTrialLicenseResponse. Any change to that parser's element names or return
        /// rules changes this method too.
        /// </summary>
        public static bool ParseUpgradeLicenseResponse(string response, out string newActivationKey, out string result)
        {
            return ParseCreateTrialLicenseResponse(response, out newActivationKey, out result);
        }

        /// <summary>
        /// Posts to the CancelMaintenancePlan operation, not one named after this method, sending
        /// only a filter; which plans are affected depends on that filter.
        /// </summary>
        public static string CancelMaintenancePlanByFilter(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return instance.CallWebService(webServiceUrl, "CancelMaintenancePlan",
                                                       ("eFilter", eFilter));
        }

        /// <summary>
        /// Requests information for an activation key and computer ID, passing the
        /// ExtendedLicenseInformation value along. The reply is then split as in
        /// GetServerProperties: the data set replaces the caller's dataSet and the remaining text
        /// is returned.
        /// </summary>
        public static string GetLicenseKeyInformationEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ExtendedLicenseInformation extendedInformation, ref string dataSet)
        {
            string response = instance.CallWebService(webServiceUrl, "GetLicenseKeyInformationEx",
                                                       ("eActivationKey", eActivationKey),
                                                       ("computerID", computerID),
                                                       ("extendedInformation", extendedInformation));
            GetDataSetFromResponse(response, out dataSet, out response);

            return response;
        }

        /// <summary>
        /// Requests activation-log information for an activation key and computer ID, then splits
        /// the reply into dataSet and the returned text, discarding the incoming dataSet value.
        /// </summary>
        public static string GetActivationLogLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ref string dataSet)
        {
            string response = instance.CallWebService(webServiceUrl, "GetActivationLogLicenseInfo",
                                                       ("eActivationKey", eActivationKey),
                                                       ("computerID", computerID));
            GetDataSetFromResponse(response, out dataSet, out response);

            return response;
        }

        #region GetMaintenancePlanRenewalDate
        /// <summary>
        /// Queries the maintenance renewal date for an activation key. ParseGetRenewalDateResponse
        /// is told to read the RenewalDate element; it writes the date into renewalDate, replacing
        /// the caller's value, and replaces response with the text that is returned.
        /// </summary>
        public static string GetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref DateTime renewalDate)
        {
            string response = instance.CallWebService(webServiceUrl, "GetMaintenancePlanRenewalDate",
                                                       ("eActivationKey", eActivationKey));

            ParseGetRenewalDateResponse(response, "RenewalDate", out renewalDate, out response);

            return response;
        }

        /// <summary>
        /// Same flow as GetMaintenancePlanRenewalDate, but the plan is looked up by computer key
        /// and posted to the ByComputerKey operation. The reply is read through the same
        /// RenewalDate element name.
        /// </summary>
        public static string GetMaintenancePlanRenewalDateByComputerKey(this QlmLicense instance, string webServiceUrl, string eComputerKey, ref DateTime renewalDate)
        {
            string response = instance.CallWebService(webServiceUrl, "GetMaintenancePlanRenewalDateByComputerKey",
                                                       ("eComputerKey", eComputerKey));

            ParseGetRenewalDateResponse(response, "RenewalDate", out renewalDate, out response);

            return response;
        }
        #endregion GetMaintenancePlanRenewalDate

        /// <summary>
        /// Sets the renewal date for an activation key by posting the DateTime unchanged; no date
        /// check is done before sending.
        /// </summary>
        public static string SetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime maintenanceRenewalDate)
        {
            return instance.CallWebService(webServiceUrl, "SetMaintenancePlanRenewalDate",
                                                       ("eActivationKey", eActivationKey),
                                                       ("maintenanceRenewalDate", maintenanceRenewalDate));
        }

        #region RenewSubscriptionEx
        /// <summary>
        /// Renews a subscription for an activation key with a new expiry date, quantity, floating
        /// flag and product properties string, and returns the reply raw.
        /// </summary>
        public static string RenewSubscriptionEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime expiryDate,
                                                     int quantity, bool floating, string productProperties)
        {
            return instance.CallWebService(webServiceUrl, "RenewSubscriptionEx",
                                                       ("eActivationKey", eActivationKey),
                                                       ("expiryDate", expiryDate),
                                                       ("quantity", quantity),
                                                       ("floating", floating),
                                                       ("productProperties", productProperties));

        }

        /// <summary>
        /// Posts to the same RenewSubscriptionEx operation as RenewSubscriptionEx. The only
        /// difference is the trailing qlmVersion, so the server receives one extra named value.
        /// </summary>
        public static string RenewSubscriptionEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime expiryDate,
                                                     int quantity, bool floating, string productProperties, string qlmVersion)
        {
            return instance.CallWebService(webServiceUrl, "RenewSubscriptionEx",
                                                       ("eActivationKey", eActivationKey),
                                                       ("expiryDate", expiryDate),
                                                       ("quantity", quantity),
                                                       ("floating", floating),
                                                       ("productProperties", productProperties),
                                                       ("qlmVersion", qlmVersion));

        }
        #endregion RenewSubscriptionEx

        #region RenewMaintenancePlanEx
        /// <summary>
        /// Sends an activation key and the new maintenance renewal date to RenewMaintenancePlanEx
        /// and returns the unparsed reply.
        /// </summary>
        public static string RenewMaintenancePlanEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime renewalDate)
        {
            return instance.CallWebService(webServiceUrl, "RenewMaintenancePlanEx",
                                                       ("eActivationKey", eActivationKey),
                                                       ("renewalDate", renewalDate));

        }
        #endregion RenewMaintenancePlanEx

        #region Is Illegal Computer
        #region IsIllegalComputer
        /// <summary>
        /// Sends the activation key with the computer key, ID, name and qlmVersion to
        /// IsIllegalComputer and returns the reply without interpreting it.
        /// </summary>
        public static string IsIllegalComputer(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion)
        {
            return instance.CallWebService(webServiceUrl, "IsIllegalComputer", ("activationKey", activationKey),
                                                                                    ("computerKey", computerKey),
                                                                                    ("computerID", computerID),
                                                                                    ("computerName", computerName),
                                                                                    ("qlmVersion", qlmVersion));
        }
        #endregion IsIllegalComputer

        #region IsIllegalComputerEx
        /// <summary>
        /// Same values as IsIllegalComputer plus the autoActivate flag, posted to the
        /// IsIllegalComputerEx operation.
        /// </summary>
        public static string IsIllegalComputerEx(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID,
                                                 string computerName, string qlmVersion, bool autoActivate)
        {
            return instance.CallWebService(webServiceUrl, "IsIllegalComputerEx", ("activationKey", activationKey),
                                                                                    ("computerKey", computerKey),
                                                                                    ("computerID", computerID),
                                                                                    ("computerName", computerName),
                                                                                    ("qlmVersion", qlmVersion),
                                                                                    ("autoActivate", autoActivate));
        }
        #endregion IsIllegalComputerEx

        #region IsIllegalComputerEx2
        /// <summary>
        /// Posts to IsIllegalComputerEx, not to an Ex2 operation, and adds computerType as an
        /// EComputerType value after the Ex parameters.
        /// </summary>
        public static string IsIllegalComputerEx2(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID,
                                                 string computerName, string qlmVersion, bool autoActivate, EComputerType computerType)
        {
            return instance.CallWebService(webServiceUrl, "IsIllegalComputerEx", ("activationKey", activationKey),
                                                                                    ("computerKey", computerKey),
                                                                                    ("computerID", computerID),
                                                                                    ("computerName", computerName),
                                                                                    ("qlmVersion", qlmVersion),
                                                                                    ("autoActivate", autoActivate),
                                                                                    ("computerType", computerType));
        }
        #endregion IsIllegalComputerEx2

        #region IsIllegalComputerEx3
        /// <summary>
        /// Also posts to IsIllegalComputerEx. The eActivationKey parameter is sent under the name
        /// activationKey, the same as the other variants. computerType is a plain int here, and
        /// applicationVersion is added last.
        /// </summary>
        public static string IsIllegalComputerEx3(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey, string computerID,
                                                 string computerName, string qlmVersion, bool autoActivate, int computerType, string applicationVersion)
        {
            return instance.CallWebService(webServiceUrl, "IsIllegalComputerEx", ("activationKey", eActivationKey),
                                                                                ("computerKey", computerKey),
                                                                                ("computerID", computerID),
                                                                                ("computerName", computerName),
                                                                                ("qlmVersion", qlmVersion),
                                                                                ("autoActivate", autoActivate),
                                                                                ("computerType", computerType),
                                                                                ("applicationVersion", applicationVersion));
        }
        #endregion IsIllegalComputerEx3
        #endregion Is Illegal Computer

        #region GetDashboardInfoEx2
        /// <summary>
        /// Requests dashboard data using counts for recent orders and upcoming renewals, plus a
        /// filter and an affiliate ID, and returns the reply without parsing it.
        /// </summary>
        public static string GetDashboardInfoEx2(this QlmLicense instance, string webServiceUrl, int recentOrders, int upcomingRenewals, string filter, string affiliateID)
        {
            return instance.CallWebService(webServiceUrl, "GetDashboardInfoEx2", ("recentOrders", recentOrders),
                                                                                 ("upcomingRenewals", upcomingRenewals),
                                                                                 ("filter", filter),
                                                                                 ("affiliateID", affiliateID));
        }

        /// <summary>
        /// Builds a LicenseInfo from one XML element, copying OrderID, ActivationKey, CompanyName
        /// and Description when their lookups succeed. A null element gives null rather than an
        /// empty object. Any field whose lookup fails keeps the default that LicenseInfo gives it,
        /// and a failed lookup does not stop the others.
        /// </summary>
        private static ILicenseInfo CreateLicenseInfo(XElement element)
        {
            if (element == null)
                return null;

            LicenseInfo li = new LicenseInfo();
            XElement foundElement;

            // Each of the four lookups follows the same pattern: a null result skips the
            // assignment, so absent data does not throw here.
            foundElement = element.XPath("OrderID", "TransactionID");
            if (foundElement != null)
            {
                li.OrderID = foundElement.GetValue();
            }

            foundElement = element.XPath("ActivationKey", "ReferenceNo");
            if (foundElement != null)
            {
                li.ActivationKey = foundElement.GetValue();
            }

            foundElement = element.XPath("CompanyName", "FullName");
            if (foundElement != null)
            {
                li.CompanyName = foundElement.GetValue();
            }

            foundElement = element.XPath("Description", "Comment");
            if (foundElement != null)
            {
                li.Description = foundElement.GetValue();
            }

            return li;
        }

        #endregion GetDashboardInfoEx2

        /// <summary>
        /// Sends the template bytes together with a version string; the byte array is handed to
        /// CallWebService unchanged.
        /// </summary>
        public static string UploadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion, byte[] emailTemplates)
        {
            return instance.CallWebService(webServiceUrl, "UploadEmailTemplates", ("eVersion", eVersion),
                                                                                    ("emailTemplates", emailTemplates));
        }

        /// <summary>
        /// Fetches the templates for a version. GetEmailTemplatesFromResponse extracts the bytes
        /// into emailTemplates, discarding any array the caller passed in, and replaces response
        /// with the text that is returned.
        /// </summary>
        public static string DownloadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion, ref byte[] emailTemplates)
        {
            string response = instance.CallWebService(webServiceUrl, "DownloadEmailTemplates", ("eVersion", eVersion));

            GetEmailTemplatesFromResponse(response, out emailTemplates, out response);

            return response;
        }

        /// <summary>
        /// Uses the general ParseResponse to split the reply into the names string and the returned
        /// text; the incoming value of emailTemplatesNames is overwritten.
        /// </summary>
        public static string DownloadEmailTemplatesNames(this QlmLicense instance, string webServiceUrl, string eVersion, ref string emailTemplatesNames)
        {
            string response = instance.CallWebService(webServiceUrl, "DownloadEmailTemplatesNames", ("eVersion", eVersion));

            ParseResponse(response, out emailTemplatesNames, out response);

            return response;
        }

        #region SendMail
        /// <summary>
        /// Sends a recipient email, a template name and an activation key to SendMail; the reply
        /// comes back unparsed.
        /// </summary>
        public static string SendMail(this QlmLicense instance, string webServiceUrl, string eEmail, string emailTemplateName, string activationKey)
        {
            return instance.CallWebService(webServiceUrl, "SendMail", ("eEmail", eEmail),
                                                                      ("emailTemplateName", emailTemplateName),
                                                                      ("activationKey", activationKey));
        }
        #endregion SendMail

        /// <summary>
        /// Sends one user name to MobileAppResetSessions and returns the reply as received.
        /// </summary>
        public static string MobileAppResetSessions(this QlmLicense instance, string webServiceUrl, string eUserName)
        {
            return instance.CallWebService(webServiceUrl, "MobileAppResetSessions", ("eUserName", eUserName));
        }

        /// <summary>
        /// Forwards qlmVersion and the integer repairOptions unchanged to UpgradeDatabaseEx; the
        /// option value is not checked here.
        /// </summary>
        public static string UpgradeDatabaseEx(this QlmLicense instance, string webServiceUrl, string qlmVersion, int repairOptions)
        {
            return instance.CallWebService(webServiceUrl, "UpgradeDatabaseEx", ("qlmVersion", qlmVersion),
                                                                            ("repairOptions", repairOptions));
        }

        /// <summary>
        /// Deletes activation attempts that match a filter, in contrast to DeleteActivationAttempt
        /// below, which targets a single ID.
        /// </summary>
        public static string DeleteActivationAttempts(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return instance.CallWebService(webServiceUrl, "DeleteActivationAttempts", ("eFilter", eFilter));
        }
        /// <summary>
        /// Sends a single identifier to DeleteActivationAttempt and returns the raw reply.
        /// </summary>
        public static string DeleteActivationAttempt(this QlmLicense instance, string webServiceUrl, string eID)
        {
            return instance.CallWebService(webServiceUrl, "DeleteActivationAttempt", ("eID", eID));
        }

        /// <summary>
        /// Sends a filter to DeleteEvents; only the filter decides which events the request covers.
        /// </summary>
        public static string DeleteEvents(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return instance.CallWebService(webServiceUrl, "DeleteEvents", ("eFilter", eFilter));
        }

        /// <summary>
        /// Sends a filter to DeleteAuditTrail and returns the server reply without parsing it.
        /// </summary>
        public static string DeleteAuditTrail(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return instance.CallWebService(webServiceUrl, "DeleteAuditTrail", ("eFilter", eFilter));
        }
    }
}
