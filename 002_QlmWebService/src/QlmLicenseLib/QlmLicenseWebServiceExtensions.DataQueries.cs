/*
 * Extension methods on QlmLicense that each call one named operation of a license web service
 * through PostWebService and, for most queries, reduce the reply to the parts a caller needs. Each
 * command builds an array of name/value pairs and posts it with the operation name to
 * webServiceUrl. It then either returns the raw reply or hands it to a shared parser
 * (ParseDataSetResponse, ParseBytesResponse, ParseCompressedDataSetResponse, ParseStringResponse),
 * whose out value replaces the returned string. Server-info and version replies are read as XML
 * through ToResponseRoot and FindResponseElement, with text taken by XmlElementText.ElementValue.
 * No state is kept between calls, and each method makes exactly one request.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

namespace QlmLicenseLib;

public static partial class QlmLicenseWebServiceExtensions
{
    #region Commands

    /// <summary>
    /// Passes the XML text unchanged as eProvidersXml and returns the service reply as it is, with
    /// no parsing.
    /// </summary>
    public static string UploadECommerceProviders(this QlmLicense instance, string webServiceUrl, string eProvidersXml)
    {
        // The first item of each pair is the parameter name handed to PostWebService with the
        // operation name, so changing one of these strings changes what PostWebService receives,
        // unlike renaming a local.
        return PostWebService(
            instance,
            webServiceUrl,
            "UploadECommerceProviders",
            new (string, object)[] { ("eProvidersXml", eProvidersXml) });
    }

    /// <summary>
    /// Sends the feature list, the license info XML and the operator that joins the features, then
    /// runs the reply through ParseDataSetResponse like the other data-set queries.
    /// </summary>
    public static string GetDataSetFromFeatures(this QlmLicense instance, string webServiceUrl, string eFeatures, string licenseInfoXml, string featureOperator, ref string dataSet)
    {
        string response = PostWebService(instance, webServiceUrl, "GetDataSetFromFeatures",
            new (string, object)[] { ("eFeatures", eFeatures), ("licenseInfoXml", licenseInfoXml), ("featureOperator", featureOperator) });

        // The first argument is a copy of the raw reply taken before the call, so the parser reads
        // the original text while its out value overwrites response. The caller gets that parsed
        // result, and because dataSet goes by ref, the parser decides whether the caller's value
        // is replaced.
        ParseDataSetResponse(response, ref dataSet, out response);
        return response;
    }

    /// <summary>
    /// Basic table query: sends a table name and a filter, with no row limit.
    /// </summary>
    public static string GetDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
    {
        string response = PostWebService(instance, webServiceUrl, "GetDataSet",
            new (string, object)[] { ("eTable", eTable), ("filter", filter) });

        ParseDataSetResponse(response, ref dataSet, out response);
        return response;
    }

    /// <summary>
    /// Like GetDataSet, but also sends maxRecords as an int value in the pair array rather than as
    /// text.
    /// </summary>
    public static string GetDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, ref string dataSet)
    {
        string response = PostWebService(instance, webServiceUrl, "GetDataSetEx",
            new (string, object)[] { ("eTable", eTable), ("filter", filter), ("maxRecords", maxRecords) });
        
        ParseDataSetResponse(response, ref dataSet, out response);
        return response;
    }

    /// <summary>
    /// Adds distinctFieldValue and uniqueIDField to the GetDataSetEx parameters, and parses the
    /// reply the same way.
    /// </summary>
    public static string GetDataSetEx2(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, ref string dataSet)
    {
        string response = PostWebService(instance, webServiceUrl, "GetDataSetEx2",
            new (string, object)[] { ("eTable", eTable), ("filter", filter), ("maxRecords", maxRecords), ("distinctFieldValue", distinctFieldValue), ("uniqueIDField", uniqueIDField) });

        ParseDataSetResponse(response, ref dataSet, out response);
        return response;
    }

    /// <summary>
    /// Unlike GetCompressedDataSetEx, which hands back the raw bytes, this method turns the bytes
    /// into the string it places in dataSet.
    /// </summary>
    public static string GetCompressedDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
    {
        string response = PostWebService(instance, webServiceUrl, "GetCompressedDataSet",
            new (string, object)[] { ("eTable", eTable), ("filter", filter) });

        // The label passed to ParseBytesResponse is only text for the parser. dataSet is written
        // only when parsing reports success and yields a non-null array, so on failure the
        // caller's previous dataSet stays as it was.
        if (ParseBytesResponse(response, "Compressed dataset", out byte[]? compressedDataSet, out response))
        {
            if (compressedDataSet != null)
            {
                // No decompression happens here; the bytes go straight to
                // Holder231.ByteArrayToStr, and its result becomes dataSet.
                dataSet = Holder231.ByteArrayToStr(compressedDataSet);
            }
        }

        return response;
    }

    /// <summary>
    /// Returns the compressed bytes through an out parameter, which ParseCompressedDataSetResponse
    /// must assign on every path, so callers need no initial value.
    /// </summary>
    public static string GetCompressedDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, out byte[] compressedDataSet)
    {
        string response = PostWebService(instance, webServiceUrl, "GetCompressedDataSetEx",
            new (string, object)[] { ("eTable", eTable), ("filter", filter), ("maxRecords", maxRecords) });

        ParseCompressedDataSetResponse(response, out compressedDataSet, out response);
        return response;
    }

    /// <summary>
    /// Same request shape and reply parsing as GetCompressedDataSetEx; only the operation name
    /// differs.
    /// </summary>
    public static string GetTableDataForBackup(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, out byte[] compressedDataSet)
    {
        string response = PostWebService(instance, webServiceUrl, "GetTableDataForBackup",
            new (string, object)[] { ("eTable", eTable), ("filter", filter), ("maxRecords", maxRecords) });

        ParseCompressedDataSetResponse(response, out compressedDataSet, out response);
        return response;
    }

    /// <summary>
    /// Looks up activation records by key and handles the reply like the other data-set queries.
    /// </summary>
    public static string GetActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
    {
        string response = PostWebService(instance, webServiceUrl, "GetActivationLog",
            new (string, object)[] { ("eActivationKey", eActivationKey) });

        ParseDataSetResponse(response, ref dataSet, out response);
        return response;
    }

    /// <summary>
    /// Same shape as GetActivationLog, but calls the GetActivatedSystems operation.
    /// </summary>
    public static string GetActivatedSystems(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
    {
        string response = PostWebService(instance, webServiceUrl, "GetActivatedSystems",
            new (string, object)[] { ("eActivationKey", eActivationKey) });

        ParseDataSetResponse(response, ref dataSet, out response);
        return response;
    }

    /// <summary>
    /// Sends no parameters and returns the raw reply; ParseGetServerInfoResponse extracts its
    /// fields.
    /// </summary>
    public static string GetServerInfo(this QlmLicense instance, string webServiceUrl)
    {
        string response = PostWebService(instance, webServiceUrl, "GetServerInfo", Array.Empty<(string, object)>());
        return response;
    }

    /// <summary>
    /// Combines two reads of the same reply. ParseServerInfoResponse fills qlmVersion and both
    /// dates and decides the return value, while ProductVersion and ResultDescription are read
    /// separately and default to empty.
    /// </summary>
    public static bool ParseGetServerInfoResponse(string response, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string result)
    {
        bool success = false;
        XElement? rootElement;

        productVersion = string.Empty;
        result = string.Empty;

        // The return value comes only from this call, so a missing ProductVersion or
        // ResultDescription element does not make the method return false.
        success = ParseServerInfoResponse(response, out qlmVersion, out productLastUpdate, out affiliatesLastUpdate);

        // When the reply has no usable root, productVersion and result keep the empty values set
        // above.
        if ((rootElement = ToResponseRoot(response)) != null)
        {
            XElement? e;

            if ((e = FindResponseElement(rootElement, ["ProductVersion", "string"])) != null)
            {
                productVersion = XmlElementText.ElementValue(e);
            }

            if ((e = FindResponseElement(rootElement, ["ResultDescription", "string"])) != null)
            {
                result = XmlElementText.ElementValue(e);
            }
        }

        return success;
    }

    /// <summary>
    /// Same as GetServerInfo but returns the product version and
    /// the last product update returned by the QLM service.
    /// </summary>
    public static string GetServerInfoEx(this QlmLicense instance, string webServiceUrl, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate)
    {
        string response;

        response = PostWebService(instance, webServiceUrl, "GetServerInfoEx", Array.Empty<(string, object)>());
        
        // The four ref values are replaced together, and only when ParseServerInfoExResponse
        // reports success. On failure the caller's values are left as passed in, and the raw reply
        // is still returned.
        if (ParseServerInfoExResponse(response, out string parsedDbVersion, out string parsedProductVersion, out DateTime parsedProductUpdate, out DateTime parsedAffiliatesUpdate))
        {
            dbVersion = parsedDbVersion;
            productVersion = parsedProductVersion;
            dateLastProductUpdate = parsedProductUpdate;
            dateLastAffiliatesUpdate = parsedAffiliatesUpdate;
        }

        return response;
    }

    /// <summary>
    /// Like GetServerInfoEx but also returns server license key
    /// </summary>
    public static string GetServerInfoEx2(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate, ref string serverLicenseKey, ref string portalLicenseKey, ref string webServiceVersion)
    {
        string response;
        // Unlike GetServerInfoEx, no shared parser is used here; each field below is looked up on
        // its own.
        response = PostWebService(instance, webServiceUrl, "GetServerInfoEx2", new (string, object)[] { ("eClientLicenseKey", eClientLicenseKey) });

        // When the reply has no root, every ref parameter keeps the value the caller passed.
        XElement? xml = ToResponseRoot(response);
        if (xml != null)
        {
            XElement? e;

            // Each ref value is replaced only when its element is found, so a reply that lacks
            // some elements updates just the fields that are present.
            if ((e = FindResponseElement(xml, ["DBVersion", "string"])) != null)
            {
                dbVersion = XmlElementText.ElementValue(e);
            }
            if ((e = FindResponseElement(xml, ["ProductVersion", "string"])) != null)
            {
                productVersion = XmlElementText.ElementValue(e);
            }
            if ((e = FindResponseElement(xml, ["DateLastProductUpdate", "string"])) != null)
            {
                // Each date is parsed into a temporary and copied only when DateParser.TryParse
                // succeeds, so unparsable text leaves the caller's date untouched.
                DateTime d = default;
                if (DateParser.TryParse(XmlElementText.ElementValue(e), ref d))
                {
                    dateLastProductUpdate = d;
                }
            }
            if ((e = FindResponseElement(xml, ["DateLastAffiliatesUpdate", "string"])) != null)
            {
                DateTime d = default;
                if (DateParser.TryParse(XmlElementText.ElementValue(e), ref d))
                {
                    dateLastAffiliatesUpdate = d;
                }
            }
            // The key fields are returned as the raw element text, without any checking or
            // decoding here.
            if ((e = FindResponseElement(xml, ["ServerLicenseKey", "string"])) != null)
            {
                serverLicenseKey = XmlElementText.ElementValue(e);
            }
            if ((e = FindResponseElement(xml, ["PortalLicenseKey", "string"])) != null)
            {
                portalLicenseKey = XmlElementText.ElementValue(e);
            }
            if ((e = FindResponseElement(xml, ["WebServiceVersion", "string"])) != null)
            {
                webServiceVersion = XmlElementText.ElementValue(e);
            }
        }

        return response;
    }

    /// <summary>
    /// Returns nothing itself; the whole unparsed reply is written into serverInfoXml, and
    /// extracting fields is left to the caller.
    /// </summary>
    public static void GetServerInfoEx5(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, ref string serverInfoXml)
    {
        serverInfoXml = PostWebService(instance, webServiceUrl, "GetServerInfoEx5", new (string, object)[] { ("eClientLicenseKey", eClientLicenseKey) });
    }

    /// <summary>
    /// Sends the byte array as it is under compressedDataSet; compressing it is up to the caller.
    /// </summary>
    public static string UpdateDataSet(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet)
    {
        return PostWebService(instance, webServiceUrl, "UpdateDataSet", new (string, object)[] { ("eTable", eTable), ("compressedDataSet", compressedDataSet) });
    }

    /// <summary>
    /// Adds the append flag to the UpdateDataSet request; nothing here interprets that flag.
    /// </summary>
    public static string UpdateDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet, bool append)
    {
        return PostWebService(instance, webServiceUrl, "UpdateDataSetEx", new (string, object)[] { ("eTable", eTable), ("compressedDataSet", compressedDataSet), ("append", append) });
    }

    /// <summary>
    /// Queries customer emails with a table name and a filter, then returns the reply through
    /// ParseDataSetResponse.
    /// </summary>
    public static string GetCustomerEmails(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
    {
        string response = PostWebService(instance, webServiceUrl, "GetCustomerEmails", new (string, object)[] { ("eTable", eTable), ("filter", filter) });

        ParseDataSetResponse(response, ref dataSet, out response);
        return response;
    }

    /// <summary>
    /// Sends the field name, comparison operator and value as three separate parameters rather than
    /// as one filter string.
    /// </summary>
    public static string GetCustomersInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
    {
        string response = PostWebService(instance, webServiceUrl, "GetCustomersInfo", new (string, object)[] { ("eFieldName", eFieldName), ("fieldOperator", fieldOperator), ("fieldValue", fieldValue) });

        ParseDataSetResponse(response, ref dataSet, out response);
        return response;
    }

    /// <summary>
    /// Same parameters and parsing as GetCustomersInfo; only the operation name differs.
    /// </summary>
    public static string GetCustomerInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
    {
        string response = PostWebService(instance, webServiceUrl, "GetCustomerInfo", new (string, object)[] { ("eFieldName", eFieldName), ("fieldOperator", fieldOperator), ("fieldValue", fieldValue) });

        ParseDataSetResponse(response, ref dataSet, out response);
        return response;
    }
    
    public static string GetOrderStatus(this QlmLicense instance, string webServiceUrl, string eActivationKey, out string orderStatus)
    {
        orderStatus = string.Empty;
        string response = PostWebService(instance, webServiceUrl, "GetOrderStatus", new (string, object)[] { ("eActivationKey", eActivationKey) });
        return response;
    }

    /// <summary>
    /// Filter-based order lookup; the reply goes through the shared data-set parser.
    /// </summary>
    public static string GetOrder(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
    {
        string response = PostWebService(instance, webServiceUrl, "GetOrder", new (string, object)[] { ("eFilter", eFilter) });

        ParseDataSetResponse(response, ref dataSet, out response);
        return response;
    }

    /// <summary>
    /// Filter-based user data query, parsed like the other data sets.
    /// </summary>
    public static string GetUserData(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
    {
        string response = PostWebService(instance, webServiceUrl, "GetUserData", new (string, object)[] { ("eFilter", eFilter) });

        ParseDataSetResponse(response, ref dataSet, out response);
        return response;
    }

    /// <summary>
    /// Writes user data for one activation key and returns the raw reply.
    /// </summary>
    public static string SetUserData(this QlmLicense instance, string webServiceUrl, string eActivationKey, string userData)
    {
        string response = PostWebService(instance, webServiceUrl, "SetUserData", new (string, object)[] { ("eActivationKey", eActivationKey), ("userData", userData) });
        return response;
    }

    /// <summary>
    /// Sets the UserData field in the ActivationLog for all activations
    /// that match the [Searching] filter fields passed as parameters.
    /// </summary>
    public static string SetUserDataInActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string userData)
    {
        // Sends the key, computer ID and data as three separate values and returns the raw reply
        // without parsing.
        string response = PostWebService(instance, webServiceUrl, "SetUserDataInActivationLog", new (string, object)[] { ("eActivationKey", eActivationKey), ("computerID", computerID), ("userData", userData) });
        return response;
    }

    /// <summary>
    /// Reads user data back by a filter string rather than by a key and computer ID.
    /// </summary>
    public static string GetUserDataFromActivationLog(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
    {
        string response = PostWebService(instance, webServiceUrl, "GetUserDataFromActivationLog", new (string, object)[] { ("eFilter", eFilter) });

        ParseDataSetResponse(response, ref dataSet, out response);
        return response;
    }

    /// <summary>
    /// Reuses the dataSet parameter to hold the property text. It is replaced only when
    /// ParseStringResponse succeeds; otherwise the caller's value stays.
    /// </summary>
    public static string GetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
    {
        string response = PostWebService(instance, webServiceUrl, "GetProductProperties", new (string, object)[] { ("eActivationKey", eActivationKey) });

        string productProperties;
        if (ParseStringResponse(response, "Product Properties", out productProperties, out response))
        {
            dataSet = productProperties;
        }

        return response;
    }

    /// <summary>
    /// Sends the property text unchanged and returns the raw reply.
    /// </summary>
    public static string SetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, string productProperties)
    {
        return PostWebService(instance, webServiceUrl, "SetProductProperties", new (string, object)[] { ("eActivationKey", eActivationKey), ("productProperties", productProperties) });
    
    }

    /// <summary>
    /// Sends only a filter and returns the raw reply.
    /// </summary>
    public static string UpgradeProductProperties(this QlmLicense instance, string webServiceUrl, string eFilter)
    {
        return PostWebService(instance, webServiceUrl, "UpgradeProductProperties", new (string, object)[] { ("eFilter", eFilter) });
    }

    /// <summary>
    /// The ref parameters are passed straight on as out arguments, so they are always overwritten:
    /// either with the parsed values, or with empty strings when the reply has no root. The parsed
    /// result description is not passed back to the caller.
    /// </summary>
    public static string GetLatestVersion(this QlmLicense instance, string webServiceUrl, int productID, int majorVersion, int minorVersion, 
        ref string latestVersion, ref string downloadUrl, ref string notes)
    {
        string response;
        
        response = PostWebService(instance, webServiceUrl, "GetLatestVersion", 
            new (string, object)[] { ("productID", productID), ("majorVersion", majorVersion), ("minorVersion", minorVersion) });
        ParseGetLatestVersionResponse(response, out latestVersion, out downloadUrl, out notes, out string result);
        return response;
    }

    /// <summary>
    /// Adds the activation key and computer key to the GetLatestVersion request; the reply is
    /// handled the same way.
    /// </summary>
    public static string GetLatestEligibleVersion(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, 
        ref string latestVersion, ref string downloadUrl, ref string notes)
    {
        string response;
        
        response = PostWebService(instance, webServiceUrl, "GetLatestEligibleVersion", 
            new (string, object)[] { ("activationKey", activationKey), ("computerKey", computerKey), ("productID", productID), 
            ("majorVersion", majorVersion), ("minorVersion", minorVersion) });
        ParseGetLatestVersionResponse(response, out latestVersion, out downloadUrl, out notes, out string result);
        return response;
    }

    /// <summary>
    /// Returns false only when ToResponseRoot finds no root. Otherwise it returns true even if none
    /// of the four elements is present, so an empty string is the only sign that a field was
    /// missing.
    /// </summary>
    public static bool ParseGetLatestVersionResponse(string response, out string latestVersion, out string downloadUrl, out string notes, out string result)
    {
        XElement? rootElement;
            
        // All outputs start empty, so every path assigns them as out parameters require.
        latestVersion = string.Empty;
        downloadUrl = string.Empty;
        notes = string.Empty;
        result = string.Empty;

        if ((rootElement = ToResponseRoot(response)) == null)
        {
            return false;
        }

        XElement? e;

        if ((e = FindResponseElement(rootElement, ["LatestVersion", "string"])) != null)
        {
            latestVersion = XmlElementText.ElementValue(e);
        }
        if ((e = FindResponseElement(rootElement, ["UpgradeUrl", "string"])) != null)
        {
            // The download URL is read from the UpgradeUrl element.
            downloadUrl = XmlElementText.ElementValue(e);
        }
        if ((e = FindResponseElement(rootElement, ["Notes", "string"])) != null)
        {
            notes = XmlElementText.ElementValue(e);
        }
        if ((e = FindResponseElement(rootElement, ["ResultDescription", "string"])) != null)
        {
            result = XmlElementText.ElementValue(e);
        }
        
        return true;
    }

#endregion

#region Update commands

    /// <summary>
    /// Sends the email address and a flag for mail-list inclusion, and returns the raw reply.
    /// </summary>
    public static string SubscribeToMailList(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool includeInMailList)
    {
        return PostWebService(instance, webServiceUrl, "SubscribeToMailList", new (string, object)[] { ("eCustomerEmail", eCustomerEmail), ("includeInMailList", includeInMailList) });
    }

    /// <summary>
    /// The timestamp is passed as a DateTime value, so PostWebService decides how it is formatted.
    /// </summary>
    public static string UploadAffiliates(this QlmLicense instance, string webServiceUrl, string eAffiliatesXml, DateTime updatedUtcDate)
    {
        return PostWebService(instance, webServiceUrl, "UploadAffiliates", new (string, object)[] { ("eAffiliatesXml", eAffiliatesXml), ("updatedUtcDate", updatedUtcDate) });
    }

	/// <summary>
	/// Forwards the properties XML unchanged and returns the raw reply.
	/// </summary>
	public static string UploadComputerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
	{
		return PostWebService(instance, webServiceUrl, "UploadComputerProperties", new (string, object)[] { ("ePropertiesXml", ePropertiesXml) });
	}

    public static string UploadOrganizations(this QlmLicense instance, string webServiceUrl, string eOrganizationsXml, DateTime updatedUtcDate)
    {
        return PostWebService(instance, webServiceUrl, "UploadOrganizations", new (string, object)[] { ("eOrganizationsXml", eOrganizationsXml), ("updatedUtcDate", updatedUtcDate) });
    }

    /// <summary>
    /// Forwards the user accounts XML unchanged and returns the raw reply.
    /// </summary>
    public static string UploadUserAccounts(this QlmLicense instance, string webServiceUrl, string eUserAccountsXml)
    {
        return PostWebService(instance, webServiceUrl, "UploadUserAccounts", new (string, object)[] { ("eUserAccountsXml", eUserAccountsXml) });
    }

	/// <summary>
	/// The parameter name sent here has no leading e, unlike the names used by the other account
	/// methods.
	/// </summary>
	public static string UnlockUserAccount(this QlmLicense instance, string webServiceUrl, string userAccount)
	{
		return PostWebService(instance, webServiceUrl, "UnlockUserAccount", new (string, object)[] { ("userAccount", userAccount) });
	}

	/// <summary>
	/// ua is typed as object and forwarded as it is, so how it is sent is left to PostWebService.
	/// </summary>
	public static string CreateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
    {
        return PostWebService(instance, webServiceUrl, "CreateUserAccount", new (string, object)[] { ("eUserAccount", eUserAccount), ("ua", ua) });
    }

    /// <summary>
    /// Same pair list as CreateUserAccount; only the operation name differs.
    /// </summary>
    public static string UpdateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
    {
        return PostWebService(instance, webServiceUrl, "UpdateUserAccount", new (string, object)[] { ("eUserAccount", eUserAccount), ("ua", ua) });
    }

    public static string DeleteUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount)
    {
        return PostWebService(instance, webServiceUrl, "DeleteUserAccount", new (string, object)[] { ("eUserAccount", eUserAccount) });
    }

    public static string UploadVendors(this QlmLicense instance, string webServiceUrl, string eVendorsXml, DateTime updatedUtcDate)
    {
        return PostWebService(instance, webServiceUrl, "UploadVendors", new (string, object)[] { ("eVendorsXml", eVendorsXml), ("updatedUtcDate", updatedUtcDate) });
    }

    /// <summary>
    /// Filter-based query of server properties, parsed like the other data sets.
    /// </summary>
    public static string GetServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
    {
        string response = PostWebService(instance, webServiceUrl, "GetServerProperties", new (string, object)[] { ("eFilter", eFilter) });

        ParseDataSetResponse(response, ref dataSet, out response);
        return response;
    }

    #endregion Update commands

    #region Other Update functions

    /// <summary>
    /// The bool picks the target table: true sends ActivationLog and false sends LicenseKeys.
    /// </summary>
    public static string UpdateLicenseInfoEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter)
    {
        string tableName = historyTable ? "ActivationLog" : "LicenseKeys";

        // qlmVersion is sent here as a fixed literal, whereas UpdateActivationLogInfo sends
        // QlmLicense.SharedHashVersion.
        string response = PostWebService(instance, webServiceUrl, "UpdateLicenseInfoEx",
            new (string, object)[]
            {
                ("eActivationKey", eActivationKey),
                ("xmlData", xmlData),
                ("tableName", tableName),
                ("filter", filter),
                ("qlmVersion", "6.0.00")
            });

        {
            // The data set parsed from the reply exists only in this block and is dropped; only
            // the parser's response text reaches the caller. UpdateLicenseInfoEx2 returns the data
            // set instead.
            string dataSet = string.Empty;
            ParseDataSetResponse(response, ref dataSet, out response);
        }
        return response;
    }
    
    public static string UpdateLicenseInfoEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter, out string dataSet)
    {
        // dataSet is set to empty first so the out parameter is assigned before the call, and the
        // parser may then replace it by ref.
        dataSet = string.Empty;
        string tableName = historyTable ? "ActivationLog" : "LicenseKeys";

        string response = PostWebService(instance, webServiceUrl, "UpdateLicenseInfoEx2",
            new (string, object)[]
            {
                ("eActivationKey", eActivationKey),
                ("xmlData", xmlData),
                ("tableName", tableName),
                ("filter", filter),
                ("qlmVersion", "6.0.00")
            });

        ParseDataSetResponse(response, ref dataSet, out response);
        
        return response;
    }
    
    public static string UpdateActivationLogInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string computerKey, string computerName, string xmlData)
    {
        // Always targets the ActivationLog table. Single quotes in computerID are doubled before
        // the value is wrapped in quotes, so a'b becomes [ComputerID]='a''b'. A null computerID is
        // formatted as an empty string, giving [ComputerID]=''.
        return PostWebService(instance, webServiceUrl, "UpdateActivationLogInfo",
        new (string, object)[]
        {
            ("eActivationKey", eActivationKey),
            ("xmlData", xmlData),
            ("tableName", "ActivationLog"),
            ("filter", String.Format(CultureInfo.InvariantCulture, "[ComputerID]='{0}'", computerID?.Replace("'", "''"))),
            ("qlmVersion", QlmLicense.SharedHashVersion)
        });
    }

	/// <summary>
	/// Sends the current key and the new key, and returns the raw reply.
	/// </summary>
	public static string UpdateLicenseKey(this QlmLicense instance, string webServiceUrl, string eCurrentKey, string eNewKey)
	{
		return PostWebService(instance, webServiceUrl, "UpdateLicenseKey", new (string, object)[] { ("eCurrentKey", eCurrentKey), ("eNewKey", eNewKey) });
	}

    /// <summary>
    /// The logging level is sent as an int with no range check here.
    /// </summary>
    public static string UpdateLoggingLevel(this QlmLicense instance, string webServiceUrl, int loggingLevel)
	{
		return PostWebService(instance, webServiceUrl, "UpdateLoggingLevel", new (string, object)[] { ("loggingLevel", loggingLevel) });
	}

    /// <summary>
    /// Sends the order ID with a numeric status and returns the raw reply.
    /// </summary>
    public static string UpdateOrderStatus(this QlmLicense instance, string webServiceUrl, string eOrderID, int orderStatus)
    {
        return PostWebService(instance, webServiceUrl, "UpdateOrderStatus",
        new (string, object)[]
        {
            ("eOrderID", eOrderID),
            ("orderStatus", orderStatus)
        });
    }

    #endregion Other Update functions
}
