using System;
using System.Xml.Linq;

namespace QlmLicenseLib;

/// <summary>
/// Extension methods for QlmLicense class to simplify web service calls
/// </summary>
public static partial class QlmLicenseWebServiceExtensions
{
    #region UpdateLicenseInfoEx

    /// <summary>
    /// Updates the License Information.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">Web Service URL</param>
    /// <param name="eActivationKey">Encrypted Activation Key</param>
    /// <param name="xmlData">the XML data containing the license information to update.</param>
    /// <param name="historyTable">If true, the History table will be updated, otherwise the LicenseKeys table will be updated.</param>
    /// <param name="filter">The filter to update the rows based on</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string UpdateLicenseInfoEx(this QlmLicense instance, string webServiceUrl, string eActivationKey,
        string xmlData, bool historyTable, string filter)
    {
        // true selects the ActivationLog table, not a table named History, and the table name
        // itself is what gets sent. UpdateLicenseInfoEx2 repeats this mapping, so the two must
        // stay in step.
        string strTableName = historyTable ? "ActivationLog" : "LicenseKeys";

        // qlmVersion is fixed at "6.0.00" for this call instead of coming from the caller.
        // UpgradeLicense and RenewSubscriptionEx2, by contrast, forward a qlmVersion argument.
        string response = InvokeWebService(instance, webServiceUrl, "UpdateLicenseInfoEx", new (string, object)[]
        {
            ("eActivationKey", eActivationKey), ("xmlData", xmlData), ("tableName", strTableName), ("filter", filter),
            ("qlmVersion", "6.0.00")
        });

        // parse response to format it
        string dataset = string.Empty;
        // The raw reply is read as the first argument before the out argument replaces it, so
        // after this call response holds only the parsed message. The dataset is discarded here;
        // UpdateLicenseInfoEx2 is the variant that passes it back.
        ParseDataSetResponse(response, ref dataset, out response);

        return response;
    }

    #endregion

    #region UpdateLicenseInfoEx2

    /// <summary>
    /// Updates the License Information.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">Web Service URL</param>
    /// <param name="eActivationKey">Encrypted Activation Key</param>
    /// <param name="xmlData">the XML data containing the license information to update.</param>
    /// <param name="historyTable">If true, the History table will be updated, otherwise the LicenseKeys table will be updated.</param>
    /// <param name="filter">The filter to update the rows based on</param>
    /// <param name="dataSet">The update log in XML format is returned through this parameter, as well as the ID of the row newly added, if any</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string UpdateLicenseInfoEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey,
        string xmlData, bool historyTable, string filter, out string dataSet)
    {
        // An out parameter has to be definitely assigned before it can be passed by ref to
        // ParseDataSetResponse.
        dataSet = string.Empty;
        // This must use the same table mapping as UpdateLicenseInfoEx.
        string strTableName = historyTable ? "ActivationLog" : "LicenseKeys";

        // The payload is the same as in UpdateLicenseInfoEx, but it goes to UpdateLicenseInfoEx2,
        // and the parsed dataset is handed back to the caller instead of dropped.
        string response = InvokeWebService(instance, webServiceUrl, "UpdateLicenseInfoEx2", new (string, object)[]
        {
            ("eActivationKey", eActivationKey), ("xmlData", xmlData), ("tableName", strTableName), ("filter", filter),
            ("qlmVersion", "6.0.00")
        });

        // dataSet receives the parsed dataset, and response is replaced by the parsed message.
        ParseDataSetResponse(response, ref dataSet, out response);

        return response;
    }

    #endregion

    #region UpdateActivationLogInfo

    /// <summary>
    /// Updates the Activation Log Information.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">Web Service URL</param>
    /// <param name="eActivationKey">Encrypted Activation Key</param>
    /// <param name="computerID">The computer ID.</param>
    /// <param name="computerKey">The computer key.</param>
    /// <param name="computerName">The computer name.</param>
    /// <param name="xmlData">the XML data containing the license information to update.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string UpdateActivationLogInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey,
        string computerID, string computerKey, string computerName, string xmlData)
    {
        // The filter is built by plain concatenation. A computerID of "PC-01" gives
        // "ComputerID=PC-01", and a null computerID gives "ComputerID=". The table is always
        // ActivationLog. The server reply is returned as it comes, without ParseDataSetResponse,
        // unlike UpdateLicenseInfoEx.
        return InvokeWebService(instance, webServiceUrl, "UpdateActivationLogInfo", new (string, object)[]
        {
            ("eActivationKey", eActivationKey),
            ("xmlData", xmlData),
            ("tableName", "ActivationLog"),
            ("filter", "ComputerID=" + computerID),
            ("qlmVersion", "6.0.00")
        });
    }

    #endregion

    #region UpdateLicenseKey

    /// <summary>
    /// Updates the license key.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eCurrentKey">The encrypted current key.</param>
    /// <param name="eNewKey">The encrypted new key.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string UpdateLicenseKey(this QlmLicense instance, string webServiceUrl, string eCurrentKey,
        string eNewKey)
    {
        // The current and new keys go out under separate names, so their order in the tuple array
        // does not decide which key is which.
        return InvokeWebService(instance, webServiceUrl, "UpdateLicenseKey",
            new (string, object)[] { ("eCurrentKey", eCurrentKey), ("eNewKey", eNewKey) });
    }

    #endregion

    #region UpdateLoggingLevel

    /// <summary>
    /// Updates the logging level.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="loggingLevel">The logging level: 1-Errors only, 2-Warnings and Errors, 3-Info, Warnings and Errors, 4-Debug, Info, Warnings and Errors</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string UpdateLoggingLevel(this QlmLicense instance, string webServiceUrl, int loggingLevel)
    {
        // loggingLevel is forwarded without a range check, so values outside 1 to 4 reach the
        // server unchanged.
        return InvokeWebService(instance, webServiceUrl, "UpdateLoggingLevel",
            new (string, object)[] { ("loggingLevel", loggingLevel) });
    }

    #endregion

    #region UpdateOrderStatus

    /// <summary>
    /// Updates the order status.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eOrderID">The encrypted order ID.</param>
    /// <param name="orderStatus">The order status.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string UpdateOrderStatus(this QlmLicense instance, string webServiceUrl, string eOrderID,
        int orderStatus)
    {
        // orderStatus is forwarded as a bare int without any check.
        return InvokeWebService(instance, webServiceUrl, "UpdateOrderStatus",
            new (string, object)[] { ("eOrderID", eOrderID), ("orderStatus", orderStatus) });
    }

    #endregion

    #region UpgradeLicense

    /// <summary>
    /// Upgrades a license key.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eActivationKey">The encrypted activation key.</param>
    /// <param name="productID">The new product ID.</param>
    /// <param name="majorVersion">The new product's major version.</param>
    /// <param name="minorVersion">The new product's minor version.</param>
    /// <param name="qlmVersion">The QLM version.</param>
    /// <param name="features">The new version list of product allowed features.</param>
    /// <param name="dtExpiry">The new expiry date (not used if expiryDuration is specified).</param>
    /// <param name="expiryDuration">The new expiry duration in days (does not use dtExpiry).</param>
    /// <param name="comment">A comment describing the upgrade request.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string UpgradeLicense(this QlmLicense instance, string webServiceUrl, string eActivationKey,
        int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry,
        int expiryDuration, string comment)
    {
        // A null features array is replaced by an empty int[] from the [] collection expression,
        // so the server always receives an array. dtExpiry and expiryDuration are both sent every
        // time, and the server chooses which one applies.
        return InvokeWebService(instance, webServiceUrl, "UpgradeLicense",
            new (string, object)[]
            {
                ("eActivationKey", eActivationKey),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("qlmVersion", qlmVersion),
                ("features", features ?? []),
                ("dtExpiry", dtExpiry),
                ("expiryDuration", expiryDuration),
                ("comment", comment)
            });
    }

    #endregion

    #region UpgradeLicenseEx

    /// <summary>
    /// Upgrades a license key.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eActivationKey">The encrypted activation key.</param>
    /// <param name="productID">The new product ID.</param>
    /// <param name="majorVersion">The new product's major version.</param>
    /// <param name="minorVersion">The new product's minor version.</param>
    /// <param name="qlmVersion">The QLM version.</param>
    /// <param name="features">The new version list of product allowed features.</param>
    /// <param name="dtExpiry">The new expiry date (not used if expiryDuration is specified).</param>
    /// <param name="expiryDuration">The new expiry duration in days (does not use dtExpiry).</param>
    /// <param name="comment">A comment describing the upgrade request.</param>
    /// <returns>the server response; use ParseUpgradeLicenseResponse to extract the new activation key</returns>
    public static string UpgradeLicenseEx(this QlmLicense instance, string webServiceUrl, string eActivationKey,
        int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry,
        int expiryDuration, string comment)
    {
        // Here features is forwarded as given, so a null array reaches InvokeWebService as null,
        // unlike in UpgradeLicense.
        return InvokeWebService(instance, webServiceUrl, "UpgradeLicenseEx",
            new (string, object)[]
            {
                ("eActivationKey", eActivationKey),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("qlmVersion", qlmVersion),
                ("features", features),
                ("dtExpiry", dtExpiry),
                ("expiryDuration", expiryDuration),
                ("comment", comment)
            });
    }

    #endregion

    #region ParseUpgradeLicenseResponse

    /// <summary>
    /// Parses the response of the UpgradeLicense or UpgradeLicenseEx web service method.
    /// </summary>
    /// <param name="response">the server response</param>
    /// <param name="newActivationKey">the new activation key</param>
    /// <param name="result">the XML response or an error message</param>
    /// <returns>true if operation was successful, false otherwise</returns>
    public static bool ParseUpgradeLicenseResponse(string response, out string newActivationKey, out string result)
    {
        // This is static and not an extension method, so it can parse a saved reply without a
        // QlmLicense instance. It reads the "NewActivationKey" element.
        return ParseStringResponse(response, "NewActivationKey", out newActivationKey, out result);
    }

    #endregion

    #region CancelMaintenancePlanByFilter

    /// <summary>
    /// Cancels the specified maintenance plan(s).
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eFilter">The filter used to select the maintenance plans to cancel.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string CancelMaintenancePlanByFilter(this QlmLicense instance, string webServiceUrl, string eFilter)
    {
        return InvokeWebService(instance, webServiceUrl, "CancelMaintenancePlanByFilter",
            new (string, object)[] { ("eFilter", eFilter) });
    }

    #endregion

    #region GetLicenseKeyInformationEx

    /// <summary>
    /// Gets the license key information.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eActivationKey">The encrypted activation key.</param>
    /// <param name="computerID">The computer ID.</param>
    /// <param name="extendedInformation">The extended license information to retrieve.</param>
    /// <param name="dataSet">The license information in XML format is returned through this parameter.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string GetLicenseKeyInformationEx(this QlmLicense instance, string webServiceUrl,
        string eActivationKey, string computerID, ExtendedLicenseInformation extendedInformation, ref string dataSet)
    {
        // dataSet is ref, not out, so the caller must assign it before calling.
        // extendedInformation is an enum and is boxed into object for the tuple.
        string response = InvokeWebService(instance, webServiceUrl, "GetLicenseKeyInformationEx", new (string, object)[]
        {
            ("eActivationKey", eActivationKey),
            ("computerID", computerID),
            ("extendedInformation", extendedInformation)
        });
        // From here on, response holds the parsed message instead of the raw reply.
        ParseDataSetResponse(response, ref dataSet, out response);
        return response;
    }

    #endregion

    #region GetActivationLogLicenseInfo

    /// <summary>
    /// Gets the activation log license information.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eActivationKey">The encrypted activation key.</param>
    /// <param name="computerID">The computer ID.</param>
    /// <param name="dataSet">The ActivationLog license information in XML format is returned through this parameter.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string GetActivationLogLicenseInfo(this QlmLicense instance, string webServiceUrl,
        string eActivationKey, string computerID, ref string dataSet)
    {
        // dataSet is ref here as well, so the caller must assign it first.
        string response = InvokeWebService(instance, webServiceUrl, "GetActivationLogLicenseInfo", new (string, object)[]
        {
            ("eActivationKey", eActivationKey),
            ("computerID", computerID)
        });
        ParseDataSetResponse(response, ref dataSet, out response);
        return response;
    }

    #endregion

    #region GetMaintenancePlanRenewalDate

    /// <summary>
    /// Gets the maintenance plan renewal date for the specified activation key.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eActivationKey">The encrypted activation key.</param>
    /// <param name="renewalDate">The maintenance plan renewal date is returned through this parameter if there is no error.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string GetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl,
        string eActivationKey, ref DateTime renewalDate)
    {
        // renewalDate is ref, unlike the out parameters of the int and byte helpers, so the
        // caller's value is handed to ParseDateTimeResponse and must be assigned before the call.
        // The date is read from the "RenewalDate" element.
        string response = InvokeWebService(instance, webServiceUrl, "GetMaintenancePlanRenewalDate",
            new (string, object)[] { ("eActivationKey", eActivationKey) });

        // parse response to get renewal date
        ParseDateTimeResponse(response, "RenewalDate", ref renewalDate, out response);

        // response has been replaced by the parsed message at this point.
        return response;
    }

    #endregion

    #region GetMaintenancePlanRenewalDateByComputerKey

    /// <summary>
    /// Gets the maintenance plan renewal date for the specified computer key.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eComputerKey">The encrypted computer key.</param>
    /// <param name="renewalDate">The maintenance plan renewal date is returned through this parameter if there is no error.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string GetMaintenancePlanRenewalDateByComputerKey(this QlmLicense instance, string webServiceUrl,
        string eComputerKey, ref DateTime renewalDate)
    {
        // This sends the encrypted computer key instead of the activation key. It reads the same
        // "RenewalDate" element and has the same ref rule as GetMaintenancePlanRenewalDate.
        string response =
            InvokeWebService(instance, webServiceUrl, "GetMaintenancePlanRenewalDateByComputerKey",
                new (string, object)[] { ("eComputerKey", eComputerKey) });

        // parse response to get renewal date
        ParseDateTimeResponse(response, "RenewalDate", ref renewalDate, out response);

        return response;
    }

    #endregion

    #region SetMaintenancePlanRenewalDate

    /// <summary>
    /// Sets the maintenance plan renewal date for the specified activation key.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eActivationKey">The encrypted activation key.</param>
    /// <param name="maintenanceRenewalDate">The maintenance plan renewal date.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string SetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl,
        string eActivationKey, DateTime maintenanceRenewalDate)
    {
        // The string in each tuple is the name InvokeWebService receives, and it is separate from
        // the C# parameter name. This call names the date "maintenanceRenewalDate", while
        // RenewMaintenancePlanEx names it "renewalDate". Aligning the strings would change the
        // name each web method receives.
        return InvokeWebService(instance, webServiceUrl, "SetMaintenancePlanRenewalDate",
            new (string, object)[] { ("eActivationKey", eActivationKey), ("maintenanceRenewalDate", maintenanceRenewalDate) });
    }

    #endregion

    #region RenewSubscriptionEx

    /// <summary>
    /// Renews the subscription for the specified activation key.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eActivationKey">The encrypted activation key.</param>
    /// <param name="expiryDate">The new expiry date.</param>
    /// <param name="quantity">the new quantity. Set to 0 to leave unchanged.</param>
    /// <param name="floating">true to make it a floating license, false for node-locked</param>
    /// <param name="productProperties">If this parameter is not empty, the product properties will be set to this new value. Set to empty if you don't want to update the product properties.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string RenewSubscriptionEx(this QlmLicense instance, string webServiceUrl, string eActivationKey,
        DateTime expiryDate, int quantity, bool floating, string productProperties)
    {
        // quantity, floating and productProperties are always sent. floating has no "leave
        // unchanged" value: false means node-locked, unlike quantity 0 or empty productProperties.
        return InvokeWebService(instance, webServiceUrl, "RenewSubscriptionEx",
            new (string, object)[]
            {
                ("eActivationKey", eActivationKey), ("expiryDate", expiryDate), ("quantity", quantity),
                ("floating", floating), ("productProperties", productProperties)
            });
    }

    #endregion

    #region RenewSubscriptionEx2

    /// <summary>
    /// Renews the subscription for the specified activation key.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eActivationKey">The encrypted activation key.</param>
    /// <param name="expiryDate">The new expiry date.</param>
    /// <param name="quantity">the new quantity. Set to 0 to leave unchanged.</param>
    /// <param name="floating">true to make it a floating license, false for node-locked</param>
    /// <param name="productProperties">If this parameter is not empty, the product properties will be set to this new value. Set to empty if you don't want to update the product properties.</param>
    /// <param name="qlmVersion">The QLM version.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string RenewSubscriptionEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey,
        DateTime expiryDate, int quantity, bool floating, string productProperties, string qlmVersion)
    {
        // The payload matches RenewSubscriptionEx, plus qlmVersion, and goes to the
        // RenewSubscriptionEx2 web method.
        return InvokeWebService(instance, webServiceUrl, "RenewSubscriptionEx2", new (string, object)[]
        {
            ("eActivationKey", eActivationKey), ("expiryDate", expiryDate), ("quantity", quantity),
            ("floating", floating), ("productProperties", productProperties), ("qlmVersion", qlmVersion)
        });
    }

    #endregion

    #region RenewMaintenancePlanEx

    /// <summary>
    /// Renews the maintenance plan for the specified activation key.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eActivationKey">The encrypted activation key.</param>
    /// <param name="renewalDate">The new renewal date.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string RenewMaintenancePlanEx(this QlmLicense instance, string webServiceUrl, string eActivationKey,
        DateTime renewalDate)
    {
        // The date is sent under the name "renewalDate", which differs from
        // SetMaintenancePlanRenewalDate.
        return InvokeWebService(instance, webServiceUrl, "RenewMaintenancePlanEx",
            new (string, object)[] { ("eActivationKey", eActivationKey), ("renewalDate", renewalDate) });
    }

    #endregion

    #region IsIllegalComputer

    /// <summary>
    /// Determines whether the specified computer is illegal (used if computer ID changed, for example a new MAC address)
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="activationKey">The encrypted activation key.</param>
    /// <param name="computerKey">The encrypted computer key (from the DNLA file).</param>
    /// <param name="computerID">The encrypted computer ID (from the verfication key).</param>
    /// <param name="computerName">The encrypted computer name (from the verification key).</param>
    /// <param name="qlmVersion">The QLM version.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string IsIllegalComputer(this QlmLicense instance, string webServiceUrl, string activationKey,
        string computerKey, string computerID, string computerName, string qlmVersion)
    {
        // This call, IsIllegalComputerEx and IsIllegalComputerEx2 send the key as "activationKey",
        // while IsIllegalComputerEx3 sends "eActivationKey". Each tuple name has to match the web
        // method it goes to.
        return InvokeWebService(instance, webServiceUrl, "IsIllegalComputer", new (string, object)[]
        {
            ("activationKey", activationKey), ("computerKey", computerKey), ("computerID", computerID),
            ("computerName", computerName), ("qlmVersion", qlmVersion)
        });
    }

    #endregion

    #region IsIllegalComputerEx

    /// <summary>
    /// Determines whether the specified computer is illegal (used if computer ID changed, for example a new MAC address)
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="activationKey">The encrypted activation key.</param>
    /// <param name="computerKey">The encrypted computer key (from the DNLA file).</param>
    /// <param name="computerID">The encrypted computer ID (from the verfication key).</param>
    /// <param name="computerName">The encrypted computer name (from the verification key).</param>
    /// <param name="qlmVersion">The QLM version.</param>
    /// <param name="autoActivate">To change the key status to Activated if it is currently Inactive</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string IsIllegalComputerEx(this QlmLicense instance, string webServiceUrl, string activationKey,
        string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate)
    {
        // The payload matches IsIllegalComputer plus autoActivate. autoActivate is sent even when
        // false.
        return InvokeWebService(instance, webServiceUrl, "IsIllegalComputerEx",
            new (string, object)[]
            {
                ("activationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion),
                ("autoActivate", autoActivate)
            });
    }

    #endregion

    #region IsIllegalComputerEx2

    /// <summary>
    /// Determines whether the specified computer is illegal (used if computer ID changed, for example a new MAC address)
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="activationKey">The encrypted activation key.</param>
    /// <param name="computerKey">The encrypted computer key (from the DNLA file).</param>
    /// <param name="computerID">The encrypted computer ID (from the verfication key).</param>
    /// <param name="computerName">The encrypted computer name (from the verification key).</param>
    /// <param name="qlmVersion">The QLM version.</param>
    /// <param name="autoActivate">To change the key status to Activated if it is currently Inactive</param>
    /// <param name="computerType">The type of computer to register</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string IsIllegalComputerEx2(this QlmLicense instance, string webServiceUrl, string activationKey,
        string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate,
        EComputerType computerType)
    {
        // computerType is an EComputerType, boxed as object here, while IsIllegalComputerEx3 takes
        // and sends a plain int.
        return InvokeWebService(instance, webServiceUrl, "IsIllegalComputerEx2", new (string, object)[]
        {
            ("activationKey", activationKey),
            ("computerKey", computerKey),
            ("computerID", computerID),
            ("computerName", computerName),
            ("qlmVersion", qlmVersion),
            ("autoActivate", autoActivate),
            ("computerType", computerType)
        });
    }

    #endregion

    #region IsIllegalComputerEx3

    /// <summary>
    /// Determines whether the specified computer is illegal (used if computer ID changed, for example a new MAC address)
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eActivationKey">The encrypted activation key.</param>
    /// <param name="computerKey">The encrypted computer key (from the DNLA file).</param>
    /// <param name="computerID">The encrypted computer ID (from the verfication key).</param>
    /// <param name="computerName">The encrypted computer name (from the verification key).</param>
    /// <param name="qlmVersion">The QLM version.</param>
    /// <param name="autoActivate">To change the key status to Activated if it is currently Inactive</param>
    /// <param name="computerType">The type of computer to register</param>
    /// <param name="applicationVersion">the product version which will be updated in the activation log</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string IsIllegalComputerEx3(this QlmLicense instance, string webServiceUrl, string eActivationKey,
        string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate,
        int computerType, string applicationVersion)
    {
        // Ex3 sends the key as eActivationKey and adds applicationVersion. Because computerType is
        // an int here, any value passes through, including one with no EComputerType member.
        return InvokeWebService(instance, webServiceUrl, "IsIllegalComputerEx3", new (string, object)[]
        {
            ("eActivationKey", eActivationKey),
            ("computerKey", computerKey),
            ("computerID", computerID),
            ("computerName", computerName),
            ("qlmVersion", qlmVersion),
            ("autoActivate", autoActivate),
            ("computerType", computerType),
            ("applicationVersion", applicationVersion)
        });
    }

    #endregion

    #region GetDashboardInfoEx2

    /// <summary>
    /// Gets the dashboard information in XML format.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="recentOrders">The maximum number of recent orders to retrieve.</param>
    /// <param name="upcomingRenewals">The maximum number of upcoming renewals to retrieve (within the next 30 days).</param>
    /// <param name="filter">Extra filter if any, can be empty.</param>
    /// <param name="affiliateID">If not empty, licenses created by this affiliateID will be counted against the license key quotas.</param>
    /// <returns>empty if successful (XML results when there is no error), error message otherwise</returns>
    public static string GetDashboardInfoEx2(this QlmLicense instance, string webServiceUrl, int recentOrders,
        int upcomingRenewals, string filter, string affiliateID)
    {
        // All four values are sent on every call. An empty filter or affiliateID is sent as an
        // empty value rather than left out.
        return InvokeWebService(instance, webServiceUrl, "GetDashboardInfoEx2",
            new (string, object)[]
            {
                ("recentOrders", recentOrders), ("upcomingRenewals", upcomingRenewals), ("filter", filter),
                ("affiliateID", affiliateID)
            });
    }

    #endregion

    #region ParseLicenseInfoFromElement

    /// <summary>
    /// Turns one XML element into an ILicenseInfo. A null element gives null rather than an empty
    /// LicenseInfo, so callers must check the result. Each of the four fields is set only when a
    /// matching child element is found.
    /// </summary>
    private static ILicenseInfo ParseLicenseInfoFromElement(XElement element)
    {
        if (element == null)
        {
            return null;
        }

        // The object is created before any lookup, so a non-null element with none of the four
        // children still gives a LicenseInfo, with every field left at its default.
        LicenseInfo license = new LicenseInfo();

        // FindElement is given both the PascalCase and the camelCase spelling, so replies using
        // either naming style fill the same property.
        XElement elActivationKey = FindElement(element, new[] { "ActivationKey", "activationKey" });
        if (elActivationKey != null)
        {
            // XElement.Value joins all descendant text, and an empty tag such as <ActivationKey/>
            // gives "" rather than null. A tag that is present but empty therefore still
            // overwrites the default.
            license.ActivationKey = elActivationKey.Value;
        }

        XElement elComputerKey = FindElement(element, new[] { "ComputerKey", "computerKey" });
        if (elComputerKey != null)
        {
            license.ComputerKey = elComputerKey.Value;
        }

        XElement elComputerID = FindElement(element, new[] { "ComputerID", "computerID" });
        if (elComputerID != null)
        {
            license.ComputerID = elComputerID.Value;
        }

        XElement elComputerName = FindElement(element, new[] { "ComputerName", "computerName" });
        if (elComputerName != null)
        {
            license.ComputerName = elComputerName.Value;
        }

        return license;
    }

    #endregion

    #region UploadEmailTemplates

    /// <summary>
    /// Uploads the e-mail templates.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eVersion">The encrypted version.</param>
    /// <param name="emailTemplates">The e-mail templates in binary format.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string UploadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion,
        byte[] emailTemplates)
    {
        // The template bytes are forwarded as they are, with no size or null check.
        return InvokeWebService(instance, webServiceUrl, "UploadEmailTemplates",
            new (string, object)[] { ("eVersion", eVersion), ("emailTemplates", emailTemplates) });
    }

    #endregion

    #region DownloadEmailTemplates

    /// <summary>
    /// Downloads the e-mail templates.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eVersion">The product version in encrypted format.</param>
    /// <param name="emailTemplates">The e-mail templates.</param>
    /// <returns>empty if successful, error message otherwise; when successful, the bytes of the e-mail template are in the byte[] emailTemplates parameter</returns>
    public static string DownloadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion,
        ref byte[] emailTemplates)
    {
        string response = InvokeWebService(instance, webServiceUrl, "DownloadEmailTemplates",
            new (string, object)[] { ("eVersion", eVersion) });
        // emailTemplates is a ref parameter but is passed on as out, so ParseBytesResponse must
        // assign it. The array the caller passed in is never read and is always replaced by what
        // the parser takes from the "Data" element.
        ParseBytesResponse(response, "Data", out emailTemplates, out response);
        return response;
    }

    #endregion

    #region DownloadEmailTemplatesNames

    /// <summary>
    /// Downloads the e-mail templates names.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eVersion">The encrypted version.</param>
    /// <param name="emailTemplatesNames">returns the list of e-mail templates names through this parameter</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string DownloadEmailTemplatesNames(this QlmLicense instance, string webServiceUrl, string eVersion,
        ref string emailTemplatesNames)
    {
        string response = InvokeWebService(instance, webServiceUrl, "DownloadEmailTemplatesNames",
            new (string, object)[] { ("eVersion", eVersion) });
        // The same ref-to-out pattern applies here: the caller's incoming emailTemplatesNames is
        // discarded and replaced. This lookup uses the lowercase name "names", unlike the
        // PascalCase element names used by the other parsers in this file.
        ParseStringResponse(response, "names", out emailTemplatesNames, out response);
        return response;
    }

    #endregion

    #region SendMail

    /// <summary>
    /// Sends an email based on the data in an activation key and the email template specified.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eEmail">The encrypted email.</param>
    /// <param name="emailTemplateName">Name of the email template.</param>
    /// <param name="activationKey">The activation key.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string SendMail(this QlmLicense instance, string webServiceUrl, string eEmail, string emailTemplateName,
        string activationKey)
    {
        return InvokeWebService(instance, webServiceUrl, "SendMail",
            new (string, object)[]
            {
                ("eEmail", eEmail), ("emailTemplateName", emailTemplateName), ("activationKey", activationKey)
            });
    }

    #endregion

    #region MobileAppResetSessions

    /// <summary>
    /// Resets the mobile application sessions for the specified admin username
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eUserName">The encrypted username.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string MobileAppResetSessions(this QlmLicense instance, string webServiceUrl, string eUserName)
    {
        return InvokeWebService(instance, webServiceUrl, "MobileAppResetSessions",
            new (string, object)[] { ("eUserName", eUserName) });
    }

    #endregion

    #region UpgradeDatabaseEx

    /// <summary>
    /// Upgrades the database.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="qlmVersion">The QLM version.</param>
    /// <param name="repairOptions">The repair options (use 0 for CheckOnly, 1-Recreate missing tables, 2-Remove extra tables, 3-Recreate and remove unused tables)</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string UpgradeDatabaseEx(this QlmLicense instance, string webServiceUrl, string qlmVersion,
        int repairOptions)
    {
        // repairOptions is forwarded without a check as well. 0 is the check-only mode according
        // to the parameter notes.
        return InvokeWebService(instance, webServiceUrl, "UpgradeDatabaseEx",
            new (string, object)[] { ("qlmVersion", qlmVersion), ("repairOptions", repairOptions) });
    }

    #endregion

    #region DeleteActivationAttempts

    /// <summary>
    /// Deletes the activation attempts based on the specified filter.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eFilter">The filter used to select the attempt to delete.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string DeleteActivationAttempts(this QlmLicense instance, string webServiceUrl, string eFilter)
    {
        return InvokeWebService(instance, webServiceUrl, "DeleteActivationAttempts",
            new (string, object)[] { ("eFilter", eFilter) });
    }

    #endregion

    #region DeleteActivationAttempt

    /// <summary>
    /// Deletes the specified activation attempt.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eID">The encrypted ID of the attempt to delete.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string DeleteActivationAttempt(this QlmLicense instance, string webServiceUrl, string eID)
    {
        return InvokeWebService(instance, webServiceUrl, "DeleteActivationAttempt",
            new (string, object)[] { ("eID", eID) });
    }

    #endregion

    #region DeleteEvents

    /// <summary>
    /// Deletes the events.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eFilter">The filter used to select the events to delete</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string DeleteEvents(this QlmLicense instance, string webServiceUrl, string eFilter)
    {
        return InvokeWebService(instance, webServiceUrl, "DeleteEvents",
            new (string, object)[] { ("eFilter", eFilter) });
    }

    #endregion

    #region DeleteAuditTrail

    /// <summary>
    /// Deletes the audit trail records.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eFilter">The filter used to select the audit trail records to delete.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string DeleteAuditTrail(this QlmLicense instance, string webServiceUrl, string eFilter)
    {
        return InvokeWebService(instance, webServiceUrl, "DeleteAuditTrail",
            new (string, object)[] { ("eFilter", eFilter) });
    }

    #endregion

    #region LogToAuditTrail

    /// <summary>
    /// Logs to audit trail.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eEventCategory">The event category.</param>
    /// <param name="eventDescription">The event description.</param>
    /// <param name="eventOwner">The event owner.</param>
    /// <param name="eventID">The event ID.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string LogToAuditTrail(this QlmLicense instance, string webServiceUrl, string eEventCategory,
        string eventDescription, string eventOwner, int eventID)
    {
        return InvokeWebService(instance, webServiceUrl, "LogToAuditTrail",
            new (string, object)[]
            {
                ("eEventCategory", eEventCategory), ("eventDescription", eventDescription), ("eventOwner", eventOwner),
                ("eventID", eventID)
            });
    }

    #endregion

    #region ValidateDbConnection

    /// <summary>
    /// Validates the database connection.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string ValidateDbConnection(this QlmLicense instance, string webServiceUrl)
    {
        // Array.Empty returns a shared zero-length array, so this call carries no parameters and
        // allocates nothing for them.
        return InvokeWebService(instance, webServiceUrl, "ValidateDbConnection", Array.Empty<(string, object)>());
    }

    #endregion

    #region ValidateProductsXml

    /// <summary>
    /// Validates the products XML.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string ValidateProductsXml(this QlmLicense instance, string webServiceUrl)
    {
        // Like ValidateDbConnection, this call sends no parameters.
        return InvokeWebService(instance, webServiceUrl, "ValidateProductsXml", Array.Empty<(string, object)>());
    }

    #endregion

    #region ValidateEncryption

    /// <summary>
    /// Validates the hard coded communication encryption key and the admin encryption key.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eCommunicationEncryptionKey">The communication encryption key.</param>
    /// <param name="eAdminEncryptionKey">The admin encryption key.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string ValidateEncryption(this QlmLicense instance, string webServiceUrl,
        string eCommunicationEncryptionKey, string eAdminEncryptionKey)
    {
        return InvokeWebService(instance, webServiceUrl, "ValidateEncryption",
            new (string, object)[]
            {
                ("eCommunicationEncryptionKey", eCommunicationEncryptionKey), ("eAdminEncryptionKey", eAdminEncryptionKey)
            });
    }

    #endregion

    #region GetNumberOfPortalCALs

    /// <summary>
    /// Gets the number of portal CALs available for the specified product by the specified requestor.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eRequestor">The encrypted requestor.</param>
    /// <param name="numberOfPortalCALs">The number of portal CALs remaining are returned through this parameter if the operation is successful.</param>
    /// <returns>empty if successful, error message otherwise </returns>
    public static string GetNumberOfPortalCALs(this QlmLicense instance, string webServiceUrl, string eRequestor,
        ref int numberOfPortalCALs)
    {
        string response = InvokeWebService(instance, webServiceUrl, "GetNumberOfPortalCALs",
            new (string, object)[] { ("eRequestor", eRequestor) });
        // Ref-to-out again: ParseIntResponse always overwrites numberOfPortalCALs, so the caller's
        // starting value cannot serve as a fallback.
        ParseIntResponse(response, "NumberOfPortalCALs", out numberOfPortalCALs, out response);
        return response;
    }

    #endregion

    #region ReleasePortalLicenseKey

    /// <summary>
    /// Releases the portal license key after consuming a portal CAL.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="ePortalLicenseKey">The encrypted portal license key.</param>
    /// <returns>empty if successful, error message otherwise </returns>
    public static string ReleasePortalLicenseKey(this QlmLicense instance, string webServiceUrl,
        string ePortalLicenseKey)
    {
        // ReleasePortalLicenseKey and ReleasePortalCAL both send their value as
        // "ePortalLicenseKey". Only the web method name tells them apart.
        return InvokeWebService(instance, webServiceUrl, "ReleasePortalLicenseKey",
            new (string, object)[] { ("ePortalLicenseKey", ePortalLicenseKey) });
    }

    #endregion

    #region ReleasePortalCAL

    /// <summary>
    /// Releases the specified portal CAL.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="ePortalLicenseKey">The encrypted portal CAL to release.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string ReleasePortalCAL(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
    {
        // The parameter name is the same as in ReleasePortalLicenseKey, but the call goes to the
        // ReleasePortalCAL web method.
        return InvokeWebService(instance, webServiceUrl, "ReleasePortalCAL",
            new (string, object)[] { ("ePortalLicenseKey", ePortalLicenseKey) });
    }

    #endregion

    #region ActivatePortalLicenseKey

    /// <summary>
    /// Activates the specified portal CAL.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="ePortalLicenseKey">The encrypted portal license key.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string ActivatePortalLicenseKey(this QlmLicense instance, string webServiceUrl,
        string ePortalLicenseKey)
    {
        // ActivatePortalLicenseKey sends a single key under the singular name, unlike
        // ActivatePortalCALs.
        return InvokeWebService(instance, webServiceUrl, "ActivatePortalLicenseKey",
            new (string, object)[] { ("ePortalLicenseKey", ePortalLicenseKey) });
    }

    #endregion

    #region ActivatePortalCALs

    /// <summary>
    /// Activates the specified portal CALs.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="ePortalLicenseKeys">The encrypted list of portal CAL to activate.</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string ActivatePortalCALs(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKeys)
    {
        // The whole list travels as one encrypted string under the plural name
        // "ePortalLicenseKeys", not as an array.
        return InvokeWebService(instance, webServiceUrl, "ActivatePortalCALs",
            new (string, object)[] { ("ePortalLicenseKeys", ePortalLicenseKeys) });
    }

    #endregion

    #region ActivateExtensionLicense

    /// <summary>
    /// Activates the extension license.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eLicenseKey">The encrypted license key.</param>
    /// <param name="extensionName">The name of the extension.</param>
    /// <param name="productID">The product ID.</param>
    /// <param name="majorVersion">The application major version.</param>
    /// <param name="minorVersion">The application minor version.</param>
    /// <param name="publicKey">The Public Key (for QLM security purposes only).</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string ActivateExtensionLicense(this QlmLicense instance, string webServiceUrl, string eLicenseKey,
        string extensionName, int productID, int majorVersion, int minorVersion,
        string publicKey)
    {
        // ActivateExtensionLicense and ValidateExtensionLicense send the same six named values,
        // and only the web method name differs. A change to one payload usually belongs in both.
        return InvokeWebService(instance, webServiceUrl, "ActivateExtensionLicense",
            new (string, object)[]
            {
                ("eLicenseKey", eLicenseKey), ("extensionName", extensionName), ("productID", productID),
                ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("publicKey", publicKey)
            });
    }

    #endregion

    #region ValidateExtensionLicense

    /// <summary>
    /// Validates the extension license.
    /// </summary>
    /// <param name="instance">QlmLicense instance</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eLicenseKey">The encrypted license key.</param>
    /// <param name="extensionName">The name of the extension.</param>
    /// <param name="productID">The product ID.</param>
    /// <param name="majorVersion">The application major version.</param>
    /// <param name="minorVersion">The application minor version.</param>
    /// <param name="publicKey">The Public Key (for QLM security purposes only).</param>
    /// <returns>empty if successful, error message otherwise</returns>
    public static string ValidateExtensionLicense(this QlmLicense instance, string webServiceUrl, string eLicenseKey,
        string extensionName, int productID, int majorVersion, int minorVersion,
        string publicKey)
    {
        // This payload mirrors ActivateExtensionLicense, so both must keep the same parameter
        // names.
        return InvokeWebService(instance, webServiceUrl, "ValidateExtensionLicense",
            new (string, object)[]
            {
                ("eLicenseKey", eLicenseKey), ("extensionName", extensionName), ("productID", productID),
                ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("publicKey", publicKey)
            });
    }

    #endregion
}
