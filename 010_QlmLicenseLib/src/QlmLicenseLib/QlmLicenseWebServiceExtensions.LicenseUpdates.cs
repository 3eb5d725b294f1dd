/*
 * Wraps web-service operations for license updates, user accounts, maintenance plans, audit data
 * and server setup as extension methods on QlmLicense. Each request method passes the service URL,
 * an operation name and a set of name/value tuples to instance.SendRequest, and returns the reply
 * text. Some methods then pass that reply to a helper (ResultSplitter, DateResultParser,
 * ResultResponseParser or CompressedDataSetRequester), which may rewrite the returned result and
 * fill a ref or out value, so the helper must run after SendRequest and before the return. Two
 * static parsers turn reply strings into out values without sending anything, and the private
 * BuildLicenseInfo maps one XML element onto a LicenseInfo. No state is kept between calls; all
 * data travels through parameters and return values.
 */
using System;
using System.Xml.Linq;


namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Reads a version-check reply, so call it on the text a request returned. It returns false
        /// only when XmlResponseParser yields no root. Otherwise it returns true even if some or
        /// all of the four elements are missing, and those outputs stay empty. For example, a reply
        /// with LatestVersion and Result but no DownloadUrl or Notes gives true, two filled values
        /// and two empty strings.
        /// </summary>
        public static bool ParseGetLatestVersionResponse(string response, out string latestVersion, out string downloadUrl, out string notes, out string result)
        {
            // Every out value is set to empty before parsing, so each one is assigned on the early
            // false return as well as on success, which C# requires for out parameters.
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            result = string.Empty;
            // A null root covers whatever the parser treats as unusable input, and the reply is
            // not examined further in that case.
            XElement root = XmlResponseParser.ParseXmlResponseRoot(response);
            if (root == null)
                return false;
            // The four lookups are independent: a missing element only skips its own assignment
            // and leaves the preset empty string in place.
            XElement xLatestVersion; xLatestVersion = root.FirstDescendant("LatestVersion", "string");
            if (xLatestVersion != null) latestVersion = xLatestVersion.SafeValue();
            XElement xDownloadUrl; xDownloadUrl = root.FirstDescendant("DownloadUrl", "string");
            if (xDownloadUrl != null) downloadUrl = xDownloadUrl.SafeValue();
            XElement xReleaseNotes; xReleaseNotes = root.FirstDescendant("Notes", "string");
            if (xReleaseNotes != null) notes = xReleaseNotes.SafeValue();
            XElement xResult; xResult = root.FirstDescendant("Result", "string");
            if (xResult != null) result = xResult.SafeValue();
            return true;

        }

        // subscribe to mail list
        public static string SubscribeToMailList(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool includeInMailList)
        {
            // The bool is boxed into the object slot of its tuple, so how it appears in the
            // request depends on SendRequest. The reply is returned as received, with no parsing.
            string result = instance.SendRequest(webServiceUrl, "SubscribeToMailList",
                new ValueTuple<string, object>("Email", eCustomerEmail), new ValueTuple<string, object>("IncludeInMailList", includeInMailList));
            return result;
        }
        /// <summary>
        /// Sends the affiliates XML and its update time under the names eAffiliatesXml and
        /// updatedUtcDate. The DateTime is passed as given, so its Kind is whatever the caller set,
        /// and nothing here converts it to UTC.
        /// </summary>
        public static string UploadAffiliates(this QlmLicense instance, string webServiceUrl, string eAffiliatesXml, DateTime updatedUtcDate)
        {
            string result = instance.SendRequest(webServiceUrl, "UploadAffiliates",
                new ValueTuple<string, object>("eAffiliatesXml", eAffiliatesXml), 
                new ValueTuple<string, object>("updatedUtcDate", updatedUtcDate));
            return result;
        }
        /// <summary>
        /// Single-argument upload; the reply string is handed back untouched for the caller to
        /// interpret.
        /// </summary>
        public static string UploadComputerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            string result = instance.SendRequest(webServiceUrl, "UploadComputerProperties",
                new ValueTuple<string, object>("ePropertiesXml", ePropertiesXml));
            return result;
        }

        /// <summary>
        /// Follows the same pattern as UploadAffiliates and UploadVendors: XML text plus an update
        /// time, with the raw reply returned.
        /// </summary>
        public static string UploadOrganizations(this QlmLicense instance, string webServiceUrl, string eOrganizationsXml, DateTime updatedUtcDate)
        {
            string result = instance.SendRequest(webServiceUrl, "UploadOrganizations",
                new ValueTuple<string, object>("eOrganizationsXml", eOrganizationsXml), new ValueTuple<string, object>("updatedUtcDate", updatedUtcDate));
            return result;
        }
        /// <summary>
        /// Unlike the organization and vendor uploads, this one sends no update time, only the
        /// accounts XML.
        /// </summary>
        public static string UploadUserAccounts(this QlmLicense instance, string webServiceUrl, string eUserAccountsXml)
        {
            string result = instance.SendRequest(webServiceUrl, "UploadUserAccounts",
                new ValueTuple<string, object>("eUserAccountsXml", eUserAccountsXml)); 
            return result;
        }


        /// <summary>
        /// Sends the account under the tuple name UserAccount, without the e prefix that the other
        /// account operations use. Tuple names are passed to SendRequest verbatim, so changing
        /// their spelling changes the request.
        /// </summary>
        public static string UnlockUserAccount(this QlmLicense instance, string webServiceUrl,
   string userAccount)
        {
            string result = instance.SendRequest(webServiceUrl, "UnlockUserAccount",
                new ValueTuple<string, object>("UserAccount", userAccount));
            return result;
        }

        // create user account 
        public static string CreateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
        {
            // Sends both the account text and ua. Because ua is typed object, any value the caller
            // passes, including null, goes to SendRequest unchanged.
            string result = instance.SendRequest(webServiceUrl, "CreateUserAccount",
                new ValueTuple<string, object>("eUserAccount", eUserAccount), new ValueTuple<string, object>("ua", ua));
            return result;
        }


        /// <summary>
        /// Uses the same two arguments and tuple names as CreateUserAccount; only the operation
        /// name differs.
        /// </summary>
        public static string UpdateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
        {
            string result = instance.SendRequest(webServiceUrl, "UpdateUserAccount",
                new ValueTuple<string, object>("eUserAccount", eUserAccount), new ValueTuple<string, object>("ua", ua));
            return result;
        }

        /// <summary>
        /// Deletes by the account value alone, and the reply is returned without any local check
        /// for success.
        /// </summary>
        public static string DeleteUserAccount(this QlmLicense instance, string webServiceUrl,
            string eUserAccount)
        {
            string result = instance.SendRequest(webServiceUrl, "DeleteUserAccount",
                new ValueTuple<string, object>("eUserAccount", eUserAccount));
            return result;
        }

        /// <summary>
        /// Vendor upload with an update time, matching the organization and affiliate uploads.
        /// </summary>
        public static string UploadVendors(this QlmLicense instance, string webServiceUrl, string eVendorsXml, DateTime updatedUtcDate)
        {
            string result = instance.SendRequest(webServiceUrl, "UploadVendors",
                new ValueTuple<string, object>("eVendorsXml", eVendorsXml), new ValueTuple<string, object>("updatedUtcDate", updatedUtcDate));
            return result;
        }

        /// <summary>
        /// The caller's dataSet is passed by ref into ResultSplitter.SplitDataSet together with
        /// result, so afterwards both may hold new values. The returned string is whatever the
        /// splitter left in result, not necessarily the raw reply.
        /// </summary>
        public static string GetServerProperties(this QlmLicense instance, string webServiceUrl,
            string eFilter, ref string dataSet)
        {
            string result = instance.SendRequest(webServiceUrl, "GetServerProperties",
                new ValueTuple<string, object>("eFilter", eFilter));
            // Passing result by ref as both input and output lets the splitter replace the reply
            // with its result part in place. Returning before this call would hand back the
            // unsplit reply.
            ResultSplitter.SplitDataSet(result, ref dataSet, ref result);
            return result;
        }

        /// <summary>
        /// Unlike most methods here, this one builds string-typed tuples, so the bool must be
        /// turned into text first. The dataset part of the reply is split off into a local and
        /// dropped; UpdateLicenseInfoEx2 returns it instead.
        /// </summary>
        public static string UpdateLicenseInfoEx(this QlmLicense instance, string webServiceUrl, string eActivationKey,
            string xmlData, bool historyTable, string filter)
        {
            // Maps historyTable to lowercase text. For example, false becomes the string false
            // rather than False, which bool.ToString would give.
            string ehistoryTable = historyTable ? "true" : "false"; 
            // The server property name is fixed to the installer constant from
            // Constants.LicenseServerPropertyNames, so callers cannot choose it.
            string result = instance.SendRequest(webServiceUrl, "UpdateLicenseInfoEx",
                new ValueTuple<string, string>("eActivationKey", eActivationKey),
                new ValueTuple<string, string>("xmlData", xmlData),
                new ValueTuple<string, string>("historyTable", ehistoryTable),
                new ValueTuple<string, string>("filter", filter),
                new ValueTuple<string, string>("eServerPropertyName", Constants.LicenseServerPropertyNames.qlmINSTALLER));

            // Holds the split-off dataset only until the method returns. It must be initialized
            // because C# requires a ref argument to be definitely assigned before the call.
            string dataSet = string.Empty;
            ResultSplitter.SplitDataSet(result, ref dataSet, ref result);

            return result;
        }
        /// <summary>
        /// Sends the same UpdateLicenseInfoEx operation with the same five tuples as
        /// UpdateLicenseInfoEx. The only difference is that the split-off dataset is exposed
        /// through an out parameter.
        /// </summary>
        public static string UpdateLicenseInfoEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey,
    string xmlData, bool historyTable, string filter, out string dataSet)
        {
            // An out parameter is unassigned on entry, and a ref argument must be definitely
            // assigned, so this line is needed before dataSet can be passed by ref to
            // SplitDataSet.
            dataSet = string.Empty;
            string ehistoryTable = historyTable ? "true" : "false";
            string result = instance.SendRequest(webServiceUrl, "UpdateLicenseInfoEx",
                new ValueTuple<string, string>("eActivationKey", eActivationKey),
                new ValueTuple<string, string>("xmlData", xmlData),
                new ValueTuple<string, string>("historyTable", ehistoryTable),
                new ValueTuple<string, string>("filter", filter),
                new ValueTuple<string, string>("eServerPropertyName", Constants.LicenseServerPropertyNames.qlmINSTALLER));

            ResultSplitter.SplitDataSet(result, ref dataSet, ref result);
            return result;
        }

        /// <summary>
        /// Sends the key, the XML payload and three fixed property-name constants. The eInfo value
        /// is built by StringJoiner2.Join from the computer ID constant, the computerID argument
        /// and the computer name constant, in that order.
        /// </summary>
        public static string UpdateActivationLogInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey,
            string computerID, string computerKey, string computerName, string xmlData)
        {
            // Tuples go to SendRequest in this order: eActivationKey and xmlData first, then the
            // property-name values.
            string result = instance.SendRequest(webServiceUrl, "UpdateActivationLogInfo",
                new ValueTuple<string, string>("eActivationKey", eActivationKey),
                new ValueTuple<string, string>("xmlData", xmlData),
                new ValueTuple<string, string>("eLicenseServerPropertyName", Constants.LicenseServerPropertyNames.qlmCOMPUTER_DETAILS),
                new ValueTuple<string, string>("eInfo", StringJoiner2.Join(QlmLicenseLib.Constants.LicenseServerPropertyNames.qlmCOMPUTER_ID, computerID, QlmLicenseLib.Constants.LicenseServerPropertyNames.qlmCOMPUTER_NAME)),
                new ValueTuple<string, string>("eILicenseServerPropertyNames", Constants.LicenseServerPropertyNames.qlmCOMPUTER_ID_LIST)
                );
            return result;
        }



        /// <summary>
        /// Sends both the current and the new key. The reply is returned unparsed, so the caller
        /// must read it to learn the outcome.
        /// </summary>
        public static string UpdateLicenseKey(this QlmLicense instance, string webServiceUrl, string eCurrentKey,
            string eNewKey)
        {
            string result = instance.SendRequest(webServiceUrl, "UpdateLicenseKey",
                new ValueTuple<string, object>("eCurrentKey", eCurrentKey),
                new ValueTuple<string, object>("eNewKey", eNewKey));
            return result;
        }

        /// <summary>
        /// The int level is boxed and sent as given. No range check is made here, so any int,
        /// including a negative one, reaches the request.
        /// </summary>
        public static string UpdateLoggingLevel(this QlmLicense instance, string webServiceUrl, int loggingLevel)
        {
            string result = instance.SendRequest(webServiceUrl, "UpdateLoggingLevel",
                new ValueTuple<string, object>("loggingLevel", loggingLevel));
            return result;
        }

        /// <summary>
        /// orderStatus is sent as a plain int, and nothing here limits it to particular values.
        /// </summary>
        public static string UpdateOrderStatus(this QlmLicense instance, string webServiceUrl, string eOrderID, int orderStatus)
        {
            string result = instance.SendRequest(webServiceUrl, "UpdateOrderStatus",
                new ValueTuple<string, object>("eOrderID", eOrderID), new ValueTuple<string, object>("orderStatus", orderStatus));
            return result;
        }


        /// <summary>
        /// Sends nine named arguments for the upgrade. A null features array is replaced with an
        /// empty int array before sending, so null and an empty array go out the same way.
        /// ParseUpgradeLicenseResponse reads the reply.
        /// </summary>
        public static string UpgradeLicense(this QlmLicense instance, string webServiceUrl, string eActivationKey,
            int productID, int majorVersion, int minorVersion, string qlmVersion,
            int[] features, DateTime dtExpiry, int expiryDuration, string comment)
        {
            string result = instance.SendRequest(webServiceUrl, "UpgradeLicense",
                new ValueTuple<string, object>("eActivationKey", eActivationKey),
                new ValueTuple<string, object>("productID", productID),
                new ValueTuple<string, object>("majorVersion", majorVersion),
                new ValueTuple<string, object>("minorVersion", minorVersion),
                new ValueTuple<string, object>("qlmVersion", qlmVersion),
                new ValueTuple<string, object>("features", features == null ? new int[0] : features),
                new ValueTuple<string, object>("dtExpiry", dtExpiry),
                new ValueTuple<string, object>("expiryDuration", expiryDuration),
                new ValueTuple<string, object>("comment", comment)
                );
            return result;
        }

        /// <summary>
        /// Sends the same nine tuples as UpgradeLicense under the UpgradeLicenseEx operation,
        /// except that features goes as given. A null array therefore reaches SendRequest as null
        /// rather than as an empty array.
        /// </summary>
        public static string UpgradeLicenseEx(this QlmLicense instance, string webServiceUrl, string eActivationKey,
    int productID, int majorVersion, int minorVersion, string qlmVersion,
    int[] features, DateTime dtExpiry, int expiryDuration, string comment)
        {
            string result = instance.SendRequest(webServiceUrl, "UpgradeLicenseEx",
                new ValueTuple<string, object>("eActivationKey", eActivationKey),
                new ValueTuple<string, object>("productID", productID),
                new ValueTuple<string, object>("majorVersion", majorVersion),
                new ValueTuple<string, object>("minorVersion", minorVersion),
                new ValueTuple<string, object>("qlmVersion", qlmVersion),
                new ValueTuple<string, object>("features", features),
                new ValueTuple<string, object>("dtExpiry", dtExpiry),
                new ValueTuple<string, object>("expiryDuration", expiryDuration),
                new ValueTuple<string, object>("comment", comment)
                );
            return result;
        }
        /// <summary>
        /// Delegates to ResultResponseParser.ParseStringResult with the name UpgradeLicenseResult.
        /// The new key and result come from that parser, and its bool return is passed straight
        /// through.
        /// </summary>
        public static bool ParseUpgradeLicenseResponse(string response, out string newActivationKey, out string result)
        {
            return ResultResponseParser.ParseStringResult(response, "UpgradeLicenseResult", out newActivationKey, out result);
        }

        /// <summary>
        /// The filter text is sent as given, with no local check.
        /// </summary>
        public static string CancelMaintenancePlanByFilter(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            string result = instance.SendRequest(webServiceUrl, "CancelMaintenancePlanByFilter",
                new ValueTuple<string, object>("eFilter", eFilter)
                );
            return result;
        }


        /// <summary>
        /// The ExtendedLicenseInformation value is boxed into its tuple as is. As in
        /// GetServerProperties, the reply is split, so both dataSet and the returned result come
        /// from SplitDataSet.
        /// </summary>
        public static string GetLicenseKeyInformationEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID,
            ExtendedLicenseInformation extendedInformation, ref string dataSet)
        {
            string result = instance.SendRequest(webServiceUrl, "GetLicenseKeyInformationEx",
                new ValueTuple<string, object>("eActivationKey", eActivationKey),
                new ValueTuple<string, object>("computerID", computerID),
                new ValueTuple<string, object>("extendedInformation", extendedInformation)
                );
            ResultSplitter.SplitDataSet(result, ref dataSet, ref result);
            return result;
        }
        /// <summary>
        /// Same request-then-split order as GetLicenseKeyInformationEx, with only the key and
        /// computer ID sent.
        /// </summary>
        public static string GetActivationLogLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID,
            ref string dataSet)
        {
            string result = instance.SendRequest(webServiceUrl, "GetActivationLogLicenseInfo",
                new ValueTuple<string, object>("eActivationKey", eActivationKey),
                new ValueTuple<string, object>("computerID", computerID)
                );
            ResultSplitter.SplitDataSet(result, ref dataSet, ref result);
            return result;
        }

        /// <summary>
        /// Runs the reply through DateResultParser.ParseDateResult with the name
        /// GetMaintenancePlanRenewalDateResult, which may set renewalDate and replace result. If
        /// the parser leaves renewalDate alone, the caller's incoming value remains, because it is
        /// passed by ref rather than out.
        /// </summary>
        public static string GetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref DateTime renewalDate)
        {
            string result = instance.SendRequest(webServiceUrl, "GetMaintenancePlanRenewalDate",
                new ValueTuple<string, object>("eActivationKey", eActivationKey)
                );
            DateResultParser.ParseDateResult(result, "GetMaintenancePlanRenewalDateResult", ref renewalDate, ref result);
            return result;
        }
        /// <summary>
        /// The name given to the date parser is the operation name with Result appended:
        /// GetMaintenancePlanRenewalDateByComputerKey becomes
        /// GetMaintenancePlanRenewalDateByComputerKeyResult. Keep the two strings in step when
        /// editing.
        /// </summary>
        public static string GetMaintenancePlanRenewalDateByComputerKey(this QlmLicense instance, string webServiceUrl, string eComputerKey, ref DateTime renewalDate)
        {
            string result = instance.SendRequest(webServiceUrl, "GetMaintenancePlanRenewalDateByComputerKey",
                new ValueTuple<string, object>("eComputerKey", eComputerKey)
                );
            DateResultParser.ParseDateResult(result, "GetMaintenancePlanRenewalDateByComputerKeyResult", ref renewalDate, ref result);
            return result;
        }

        /// <summary>
        /// The DateTime is boxed as given, with no conversion between local and UTC time.
        /// </summary>
        public static string SetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime maintenanceRenewalDate)
        {
            string result = instance.SendRequest(webServiceUrl, "SetMaintenancePlanRenewalDate",
                new ValueTuple<string, object>("eActivationKey", eActivationKey),
                new ValueTuple<string, object>("maintenanceRenewalDate", maintenanceRenewalDate)
                );
            return result;
        }

        /// <summary>
        /// Sends five named arguments for the renewal and returns the raw reply.
        /// </summary>
        public static string RenewSubscriptionEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime expiryDate, int quantity, bool floating, string productProperties)
        {
            string result = instance.SendRequest(webServiceUrl, "RenewSubscriptionEx",
                new ValueTuple<string, object>("eActivationKey", eActivationKey),
                new ValueTuple<string, object>("expiryDate", expiryDate),
                new ValueTuple<string, object>("quantity", quantity),
                new ValueTuple<string, object>("floating", floating),
                new ValueTuple<string, object>("productProperties", productProperties)
                );
            return result;
        }

        /// <summary>
        /// Sends the same RenewSubscriptionEx operation as RenewSubscriptionEx and adds a sixth
        /// tuple, qlmVersion. The operation name sent is not RenewSubscriptionEx2.
        /// </summary>
        public static string RenewSubscriptionEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime expiryDate, int quantity, bool floating, string productProperties,
            string qlmVersion)
        {
            string result = instance.SendRequest(webServiceUrl, "RenewSubscriptionEx",
                new ValueTuple<string, object>("eActivationKey", eActivationKey),
                new ValueTuple<string, object>("expiryDate", expiryDate),
                new ValueTuple<string, object>("quantity", quantity),
                new ValueTuple<string, object>("floating", floating),
                new ValueTuple<string, object>("productProperties", productProperties),
                new ValueTuple<string, object>("qlmVersion", qlmVersion)
                );
            return result;
        }

        /// <summary>
        /// The renewal date is boxed as given and the reply returned raw.
        /// </summary>
        public static string RenewMaintenancePlanEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime renewalDate)
        {
            string result = instance.SendRequest(webServiceUrl, "RenewMaintenancePlanEx",
                new ValueTuple<string, object>("eActivationKey", eActivationKey),
                new ValueTuple<string, object>("renewalDate", renewalDate)
                );
            return result;
        }

 

 
 
        /// <summary>
        /// Sends five string arguments under names without the e prefix and returns the reply raw.
        /// </summary>
        public static string IsIllegalComputer(this QlmLicense instance, string webServiceUrl,
    string activationKey, string computerKey,
    string computerID,
    string computerName,
    string qlmVersion)
        {
            string result = instance.SendRequest(webServiceUrl, "IsIllegalComputer",
                new ValueTuple<string, object>("activationKey", activationKey),
                new ValueTuple<string, object>("computerKey", computerKey),
                new ValueTuple<string, object>("computerID", computerID),
                new ValueTuple<string, object>("computerName", computerName),
                new ValueTuple<string, object>("qlmVersion", qlmVersion));
            return result;
        }

        /// <summary>
        /// Adds the autoActivate flag as a sixth tuple under the IsIllegalComputerEx operation.
        /// </summary>
        public static string IsIllegalComputerEx(this QlmLicense instance, string webServiceUrl,
    string activationKey, string computerKey,
    string computerID,
    string computerName,
    string qlmVersion,
    bool autoActivate)
        {
            string result = instance.SendRequest(webServiceUrl, "IsIllegalComputerEx",
                new ValueTuple<string, object>("activationKey", activationKey),
                new ValueTuple<string, object>("computerKey", computerKey),
                new ValueTuple<string, object>("computerID", computerID),
                new ValueTuple<string, object>("computerName", computerName),
                new ValueTuple<string, object>("qlmVersion", qlmVersion),
                new ValueTuple<string, object>("autoActivate", autoActivate)
                );
            return result;
        }

        /// <summary>
        /// Also sends IsIllegalComputerEx, adding computerType as a seventh tuple. The
        /// EComputerType enum value is boxed, so its form in the request depends on SendRequest.
        /// </summary>
        public static string IsIllegalComputerEx2(this QlmLicense instance, string webServiceUrl,
    string activationKey, string computerKey,
    string computerID,
    string computerName,
    string qlmVersion,
    bool autoActivate,
    EComputerType computerType)
        {
            string result = instance.SendRequest(webServiceUrl, "IsIllegalComputerEx",
                new ValueTuple<string, object>("activationKey", activationKey),
                new ValueTuple<string, object>("computerKey", computerKey),
                new ValueTuple<string, object>("computerID", computerID),
                new ValueTuple<string, object>("computerName", computerName),
                new ValueTuple<string, object>("qlmVersion", qlmVersion),
                new ValueTuple<string, object>("autoActivate", autoActivate),
                new ValueTuple<string, object>("computerType", computerType));
            return result;
        }

        /// <summary>
        /// Also targets IsIllegalComputerEx, but takes computerType as a plain int and adds an
        /// eighth tuple, applicationVersion. The eActivationKey argument is sent under the name
        /// activationKey, as in the other variants.
        /// </summary>
        public static string IsIllegalComputerEx3(this QlmLicense instance, string webServiceUrl,
    string eActivationKey, string computerKey,
    string computerID,
    string computerName,
    string qlmVersion,
    bool autoActivate,
    int computerType,
    string applicationVersion)
        {
            string result = instance.SendRequest(webServiceUrl, "IsIllegalComputerEx",
                new ValueTuple<string, object>("activationKey", eActivationKey),
                new ValueTuple<string, object>("computerKey", computerKey),
                new ValueTuple<string, object>("computerID", computerID),
                new ValueTuple<string, object>("computerName", computerName),
                new ValueTuple<string, object>("qlmVersion", qlmVersion),
                new ValueTuple<string, object>("autoActivate", autoActivate),
                new ValueTuple<string, object>("computerType", computerType),
                new ValueTuple<string, object>("applicationVersion", applicationVersion));
            return result;
        }


        /// <summary>
        /// recentOrders and upcomingRenewals are sent as plain ints with no range check.
        /// </summary>
        public static string GetDashboardInfoEx2(this QlmLicense instance, string webServiceUrl, int recentOrders, int upcomingRenewals, string filter, string affiliateID)
        {
            string result = instance.SendRequest(webServiceUrl, "GetDashboardInfoEx2",
                new ValueTuple<string, object>("recentOrders", recentOrders),
                new ValueTuple<string, object>("upcomingRenewals", upcomingRenewals),
                new ValueTuple<string, object>("filter", filter),
                new ValueTuple<string, object>("affiliateID", affiliateID)
                );
            return result;
        }
        /// <summary>
        /// Maps one XML element to a new LicenseInfo and returns null for a null element. Each of
        /// the four fields is set only when its element is found, so missing ones keep whatever
        /// default LicenseInfo gives them.
        /// </summary>
        private static ILicenseInfo BuildLicenseInfo(XElement element)
        {
            if (element == null) return null;
            LicenseInfo l; l = new LicenseInfo();
            XElement eISOCurrencyCode;
            eISOCurrencyCode = element.FirstDescendant("ISOCurrencyCode", "string");
            if (eISOCurrencyCode != null) l.ISOCurrencyCode = eISOCurrencyCode.SafeValue();
            XElement eCountryCode; eCountryCode = element.FirstDescendant("CountryCode", "string");
            if (eCountryCode != null) l.CountryCode = eCountryCode.SafeValue();
            // The two maintenance lookups use the one-argument FirstDescendant overload, unlike
            // the currency and country lookups above.
            XElement eMaintenancePurchased; eMaintenancePurchased = element.FirstDescendant("MaintenancePurchased");
            if (eMaintenancePurchased != null) l.MaintenancePurchased = eMaintenancePurchased.SafeValue();
            XElement eMaintenanceRenewalDate; eMaintenanceRenewalDate = element.FirstDescendant("MaintenanceRenewalDate");
            if (eMaintenanceRenewalDate != null) l.MaintenanceRenewalDate = eMaintenanceRenewalDate.SafeValue();
            return l;

        }

        /// <summary>
        /// The template bytes go as a byte array in the object slot of the tuple, so their encoding
        /// in the request is up to SendRequest.
        /// </summary>
        public static string UploadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion, byte[] emailTemplates)
        {
            string result = instance.SendRequest(webServiceUrl, "UploadEmailTemplates",
                new ValueTuple<string, object>("eVersion", eVersion), new ValueTuple<string, object>("eEmailTemplates", emailTemplates));
            return result;
        }
        /// <summary>
        /// CompressedDataSetRequester.ParseBytesResult reads the reply under the name
        /// DownloadEmailTemplatesResult, may fill emailTemplates and may replace result. If it
        /// leaves emailTemplates alone, the caller's array is kept, since it is passed by ref.
        /// </summary>
        public static string DownloadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion, ref byte[] emailTemplates)
        {
            string result = instance.SendRequest(webServiceUrl, "DownloadEmailTemplates",
                new ValueTuple<string, object>("eVersion", eVersion));
            CompressedDataSetRequester.ParseBytesResult(result, "DownloadEmailTemplatesResult", ref emailTemplates, ref result);
            return result;
        }
        /// <summary>
        /// The bool returned by ParseStringResult is not kept, so the caller learns the outcome
        /// only from the returned result and the names. Because the parser takes out arguments, the
        /// caller's incoming emailTemplatesNames is always replaced on a normal return.
        /// </summary>
        public static string DownloadEmailTemplatesNames(this QlmLicense instance, string webServiceUrl, string eVersion, ref string emailTemplatesNames)
        {
            string result = instance.SendRequest(webServiceUrl, "DownloadEmailTemplatesNames",
                new ValueTuple<string, object>("eVersion", eVersion));
            ResultResponseParser.ParseStringResult(result, "DownloadEmailTemplatesNamesResult", out emailTemplatesNames, out result);
            return result;
        }
        /// <summary>
        /// Sends the recipient, the template name and the activation key, in that order. No local
        /// check is made that the template exists.
        /// </summary>
        public static string SendMail(this QlmLicense instance, string webServiceUrl, string eEmail, string emailTemplateName, string activationKey)
        {
            string result = instance.SendRequest(webServiceUrl, "SendMail",
                new ValueTuple<string, object>("eEmail", eEmail), new ValueTuple<string, object>("emailTemplateName", emailTemplateName),
                new ValueTuple<string, object>("activationKey", activationKey)
                );
            return result;
        }

        /// <summary>
        /// Resets sessions for one user name and returns the raw reply.
        /// </summary>
        public static string MobileAppResetSessions(this QlmLicense instance, string webServiceUrl, string eUserName)
        {
            string result = instance.SendRequest(webServiceUrl, "MobileAppResetSessions",
                new ValueTuple<string, object>("eUserName", eUserName));
            return result;
        }
        /// <summary>
        /// The parameters are renamed in the request: qlmVersion is sent as eQlmVersion and
        /// repairOptions as eRepairOptions.
        /// </summary>
        public static string UpgradeDatabaseEx(this QlmLicense instance, string webServiceUrl, string qlmVersion, int repairOptions)
        {
            string result = instance.SendRequest(webServiceUrl, "UpgradeDatabaseEx",
                new ValueTuple<string, object>("eQlmVersion", qlmVersion), new ValueTuple<string, object>("eRepairOptions", repairOptions));
            return result;
        }
        /// <summary>
        /// Bulk delete by filter; DeleteActivationAttempt below removes a single entry by eID
        /// instead.
        /// </summary>
        public static string DeleteActivationAttempts(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            string result = instance.SendRequest(webServiceUrl, "DeleteActivationAttempts",
                new ValueTuple<string, object>("eFilter", eFilter));
            return result;
        }
        public static string DeleteActivationAttempt(this QlmLicense instance, string webServiceUrl, string eID)
        {
            string result = instance.SendRequest(webServiceUrl, "DeleteActivationAttempt",
                new ValueTuple<string, object>("eID", eID));
            return result;
        }
        /// <summary>
        /// Follows the same filter-only pattern as DeleteActivationAttempts, with no local
        /// validation of the filter.
        /// </summary>
        public static string DeleteEvents(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            string result = instance.SendRequest(webServiceUrl, "DeleteEvents",
                new ValueTuple<string, object>("eFilter", eFilter));
            return result;
        }
        /// <summary>
        /// Sends the filter as given, as DeleteEvents does.
        /// </summary>
        public static string DeleteAuditTrail(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            string result = instance.SendRequest(webServiceUrl, "DeleteAuditTrail",
                new ValueTuple<string, object>("eFilter", eFilter));
            return result;
        }
        /// <summary>
        /// Sends four tuples: the three strings as given and eventID boxed as an int.
        /// </summary>
        public static string LogToAuditTrail(this QlmLicense instance, string webServiceUrl, string eEventCategory, string eventDescription, string eventOwner, int eventID)
        {
            string result = instance.SendRequest(webServiceUrl, "LogToAuditTrail",
                new ValueTuple<string, object>("eEventCategory", eEventCategory), new ValueTuple<string, object>("eventDescription", eventDescription), new ValueTuple<string, object>("eventOwner", eventOwner),
                new ValueTuple<string, object>("eventID", eventID));
            return result;
        }
        /// <summary>
        /// Calls SendRequest with only the URL and the operation name, with no argument tuples.
        /// </summary>
        public static string ValidateDbConnection(this QlmLicense instance, string webServiceUrl)
        {
            string result = instance.SendRequest(webServiceUrl, "ValidateDbConnection");
            return result;
        }
        /// <summary>
        /// Also sends no arguments beyond the URL and the operation name.
        /// </summary>
        public static string ValidateProductsXml(this QlmLicense instance, string webServiceUrl)
        {
            string result = instance.SendRequest(webServiceUrl, "ValidateProductsXml");
            return result;
        }
        /// <summary>
        /// Sends both keys as given and returns the raw reply.
        /// </summary>
        public static string ValidateEncryption(this QlmLicense instance, string webServiceUrl, string eCommunicationEncryptionKey, string eAdminEncryptionKey)
        {
            string result = instance.SendRequest(webServiceUrl, "ValidateEncryption",
                new ValueTuple<string, object>("eCommunicationEncryptionKey", eCommunicationEncryptionKey), new ValueTuple<string, object>("eAdminEncryptionKey", eAdminEncryptionKey));
            return result;
        }
    }
}
