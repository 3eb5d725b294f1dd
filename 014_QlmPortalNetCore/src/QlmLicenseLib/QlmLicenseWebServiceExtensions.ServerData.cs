/*
 * Exposes QLM web service actions as extension methods on QlmLicense. Each method packs its
 * arguments into (name, value) tuples, hands them to InvokeWebService with a server action name,
 * and then either returns the reply string as received or passes it through a parse helper. Data
 * set queries use ParseDataSetResponse or ParseCompressedDataSetResponse, and that helper's
 * message output replaces the reply before it is returned. Server info and version queries instead
 * read named children under ProductInfo or ServerInfo from the reply's root element. No method
 * here depends on another having been called first, since each builds its own request from its
 * arguments.
 */
using System;
using System.Xml.Linq;
using QlmSettings = QlmUtils.QlmSettings;
namespace QlmLicenseLib
{
    /// <summary>
    /// Extension methods for <see cref="QlmLicense"/> providing structured access
    /// to the QLM WebService directly.
    /// </summary>
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Requests rows of one table as a compressed data set, sending table, filter and record
        /// limit under QlmSettings parameter names; the bytes come back through compressedDataSet.
        /// </summary>
        public static string GetCompressedDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, out byte[] compressedDataSet)
        {
            string text = InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.GetCompressedDataSetEx, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.Table,
                    eTable
                ),
                (
                    QlmSettings.ParamName.Filter,
                    filter
                ),
                (
                    QlmSettings.ParamName.MaxRecords,
                    maxRecords
                )
            });
            // The same variable is the parser's input and its second out value, so the string
            // returned below is what ParseCompressedDataSetResponse writes, not the raw reply.
            // Because both are out arguments, both are assigned before the method can return.
            ParseCompressedDataSetResponse(text, out compressedDataSet, out text);
            return text;
        }

        /// <summary>
        /// Returns the table data for backups as a compressed data set.
        /// </summary>
        public static string GetTableDataForBackup(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, out byte[] compressedDataSet)
        {
            // Unlike the other calls, the action name and the eTable, eFilter and eMaxRecords keys
            // are literal strings. They must match the server's names character for character, and
            // renaming a QlmSettings member does not change them.
            string text = InvokeWebService(instance, webServiceUrl, "GetTableDataForBackup", new(string, object)[]
            {
                (
                    "eTable",
                    eTable
                ),
                (
                    "eFilter",
                    filter
                ),
                (
                    "eMaxRecords",
                    maxRecords
                )
            });
            // Same rebinding as GetCompressedDataSetEx: the returned text is the parser's output,
            // and compressedDataSet is always assigned because it is an out argument.
            ParseCompressedDataSetResponse(text, out compressedDataSet, out text);
            return text;
        }

        /// <summary>
        /// Fetches the activation log for one activation key. Because dataSet is ref, the caller's
        /// current value goes into ParseDataSetResponse, which may keep it or replace it.
        /// </summary>
        public static string GetActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string response = InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.GetActivationLog, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.ActivationKey,
                    eActivationKey
                )
            });
            // response is overwritten by the parser's out value, so callers receive the parsed
            // message rather than the raw reply.
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        /// <summary>
        /// Same request and parsing shape as GetActivationLog; only the server action differs.
        /// </summary>
        public static string GetActivatedSystems(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string response = InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.GetActivatedSystems, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.ActivationKey,
                    eActivationKey
                )
            });
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        /// <summary>
        /// Sends the GetServerInfo action with an empty parameter list and returns the reply
        /// unparsed. ParseGetServerInfoResponse reads fields from that string.
        /// </summary>
        public static string GetServerInfo(this QlmLicense instance, string webServiceUrl)
        {
            return InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.GetServerInfo, new (string, object)[] { });
        }

        /// <summary>
        /// Static parser, not an extension. It takes three values from ParseServerInfoResponse and
        /// two more from children of ProductInfo.
        /// </summary>
        public static bool ParseGetServerInfoResponse(string response, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string result)
        {
            // Assigned first so that both outputs hold an empty string on every exit, including
            // the early false return. C# requires every out parameter to be assigned before
            // returning.
            productVersion = string.Empty;
            result = string.Empty;
            XElement xElement;
            // This is the only path that returns false. In that case qlmVersion and the two dates
            // hold whatever ParseServerInfoResponse assigned, and the other two outputs stay
            // empty.
            if (!ParseServerInfoResponse(response, out qlmVersion, out productLastUpdate, out affiliatesLastUpdate)) return false;
            // The response is parsed a second time to reach ProductInfo children that the base
            // parser does not return. If this gives null, the method still returns true, with
            // productVersion and result left empty.
            xElement = ParseRootElement(response);
            if (xElement != null)
            {
                XElement xElement2 = FindElement(xElement, new[] { QlmSettings.NodeType.ProductInfo.ToString(), "ProductVersion" });
                if (xElement2 != null)
                {
                    productVersion = xElement2.Value;
                }
                // The text of the OnlineLicenseKey element is returned through the out parameter
                // named result. A missing element leaves it empty.
                XElement xElement3 = FindElement(xElement, new[] { QlmSettings.NodeType.ProductInfo.ToString(), "OnlineLicenseKey" });
                if (xElement3 != null)
                {
                    result = xElement3.Value;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the raw reply and copies parsed values into the ref arguments only when
        /// ParseServerInfoExResponse succeeds.
        /// </summary>
        public static string GetServerInfoEx(this QlmLicense instance, string webServiceUrl, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate)
        {
            string text = InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.GetServerInfoEx, Array.Empty<(string, object)>());
            // Parsing into locals keeps the update all or nothing. On failure none of the four
            // caller values change; on success all four are replaced together.
            if (ParseServerInfoExResponse(text, out string parsedDbVersion, out string parsedProductVersion, out DateTime parsedProductUpdate, out DateTime parsedAffiliatesUpdate))
            {
                dbVersion = parsedDbVersion;
                productVersion = parsedProductVersion;
                dateLastProductUpdate = parsedProductUpdate;
                dateLastAffiliatesUpdate = parsedAffiliatesUpdate;
            }
            return text;
        }

        /// <summary>
        /// Unlike GetServerInfoEx, each ref argument is updated on its own. A value is overwritten
        /// only when its element exists under ServerInfo, so a reply that lacks one field leaves
        /// that caller value as it was while the others still change.
        /// </summary>
        public static string GetServerInfoEx2(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate, ref string serverLicenseKey, ref string portalLicenseKey, ref string webServiceVersion)
        {
            string text = InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.GetServerInfoEx2, new (string, object)[]
            {
                (
                    QlmSettings.ParamName.ClientLicenseKey,
                    eClientLicenseKey
                )
            });
            XElement xElement = ParseRootElement(text);
            if (xElement != null)
            {
                // Element names come from QlmSettings.ParamName members through ToString, so they
                // follow the enum member names; only WebServiceVersion below is a literal.
                XElement xElement2 = FindElement(xElement, new[] { QlmSettings.NodeType.ServerInfo.ToString(), QlmSettings.ParamName.DBVersion.ToString() });
                if (xElement2 != null)
                {
                    dbVersion = xElement2.Value;
                }
                XElement xElement3 = FindElement(xElement, new[] { QlmSettings.NodeType.ServerInfo.ToString(), QlmSettings.ParamName.ProductVersion.ToString() });
                if (xElement3 != null)
                {
                    productVersion = xElement3.Value;
                }
                XElement xElement4 = FindElement(xElement, new[] { QlmSettings.NodeType.ServerInfo.ToString(), QlmSettings.ParamName.ProductLastUpdate.ToString() });
                // The element must exist and DateTime.TryParse must succeed. A text such as "n/a"
                // fails the parse and leaves dateLastProductUpdate unchanged. This TryParse
                // overload uses the current culture, so the same reply can parse differently under
                // different regional settings.
                if (xElement4 != null && DateTime.TryParse(xElement4.Value, out var result))
                {
                    dateLastProductUpdate = result;
                }
                XElement xElement5 = FindElement(xElement, new[] { QlmSettings.NodeType.ServerInfo.ToString(), QlmSettings.ParamName.AffiliatesLastUpdate.ToString() });
                // The affiliates date follows the same rule: it changes only when the element is
                // found and its text parses, and otherwise stays unchanged.
                if (xElement5 != null && DateTime.TryParse(xElement5.Value, out var result2))
                {
                    dateLastAffiliatesUpdate = result2;
                }
                XElement xElement6 = FindElement(xElement, new[] { QlmSettings.NodeType.ServerInfo.ToString(), QlmSettings.ParamName.ServerLicenseKey.ToString() });
                if (xElement6 != null)
                {
                    serverLicenseKey = xElement6.Value;
                }
                XElement xElement7 = FindElement(xElement, new[] { QlmSettings.NodeType.ServerInfo.ToString(), QlmSettings.ParamName.PortalLicenseKey.ToString() });
                if (xElement7 != null)
                {
                    portalLicenseKey = xElement7.Value;
                }
                XElement xElement8 = FindElement(xElement, new[] { QlmSettings.NodeType.ServerInfo.ToString(), "WebServiceVersion" });
                if (xElement8 != null)
                {
                    webServiceVersion = xElement8.Value;
                }
            }
            // The raw reply is returned whether or not any element was found or any ref argument
            // changed.
            return text;
        }

        /// <summary>
        /// Unparsed variant: the whole reply string replaces serverInfoXml, and the method returns
        /// nothing.
        /// </summary>
        public static void GetServerInfoEx5(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, ref string serverInfoXml)
        {
            serverInfoXml = InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.GetServerInfoEx5, new (string, object)[]
            {
                (
                    QlmSettings.ParamName.ClientLicenseKey,
                    eClientLicenseKey
                )
            });
        }

        /// <summary>
        /// Sends a compressed data set for one table. The byte array goes into the parameter list
        /// as given, and the reply is returned unparsed.
        /// </summary>
        public static string UpdateDataSet(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet)
        {
            return InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.UpdateDataSet, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.Table,
                    eTable
                ),
                (
                    QlmSettings.ParamName.CompressedDataSet,
                    compressedDataSet
                )
            });
        }

        /// <summary>
        /// Same request as UpdateDataSet plus the boolean append flag, sent under ParamName.Append.
        /// </summary>
        public static string UpdateDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet, bool append)
        {
            return InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.UpdateDataSetEx, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.Table,
                    eTable
                ),
                (
                    QlmSettings.ParamName.CompressedDataSet,
                    compressedDataSet
                ),
                (
                    QlmSettings.ParamName.Append,
                    append
                )
            });
        }

        /// <summary>
        /// Queries by table and filter. dataSet and the returned message follow the same
        /// ParseDataSetResponse rebinding as GetActivationLog.
        /// </summary>
        public static string GetCustomerEmails(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            string response = InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.GetCustomerEmails, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.Table,
                    eTable
                ),
                (
                    QlmSettings.ParamName.Filter,
                    filter
                )
            });
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        /// <summary>
        /// Sends a field name, an operator and a value as three separate strings, unchanged, and
        /// then decodes the data set reply.
        /// </summary>
        public static string GetCustomersInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
        {
            string response = InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.GetCustomersInfo, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.FieldName,
                    eFieldName
                ),
                (
                    QlmSettings.ParamName.FieldOperator,
                    fieldOperator
                ),
                (
                    QlmSettings.ParamName.FieldValue,
                    fieldValue
                )
            });
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        /// <summary>
        /// Takes the same three arguments as GetCustomersInfo but invokes the GetCustomerInfo
        /// action.
        /// </summary>
        public static string GetCustomerInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
        {
            string response = InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.GetCustomerInfo, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.FieldName,
                    eFieldName
                ),
                (
                    QlmSettings.ParamName.FieldOperator,
                    fieldOperator
                ),
                (
                    QlmSettings.ParamName.FieldValue,
                    fieldValue
                )
            });
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        public static string GetOrderStatus(this QlmLicense instance, string webServiceUrl, string eActivationKey, out string orderStatus)
        {
            orderStatus = string.Empty;
            // The reply is returned exactly as InvokeWebService gives it, with no parsing step.
            return InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.GetOrderStatus, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.ActivationKey,
                    eActivationKey
                )
            });
        }

        /// <summary>
        /// Filter-only query. The data set and the returned message come from ParseDataSetResponse,
        /// as in the other queries.
        /// </summary>
        public static string GetOrder(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string response = InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.GetOrder, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.Filter,
                    eFilter
                )
            });
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        /// <summary>
        /// Same pattern as GetOrder, using the GetUserData action.
        /// </summary>
        public static string GetUserData(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string response = InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.GetUserData, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.Filter,
                    eFilter
                )
            });
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        /// <summary>
        /// Sends userData for one activation key and returns the reply unparsed.
        /// </summary>
        public static string SetUserData(this QlmLicense instance, string webServiceUrl, string eActivationKey, string userData)
        {
            return InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.SetUserData, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.ActivationKey,
                    eActivationKey
                ),
                (
                    QlmSettings.ParamName.UserData,
                    userData
                )
            });
        }

        /// <summary>
        /// Like SetUserData, but computerID is also sent alongside the key and the user data.
        /// </summary>
        public static string SetUserDataInActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string userData)
        {
            return InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.SetUserDataInActivationLog, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.ActivationKey,
                    eActivationKey
                ),
                (
                    QlmSettings.ParamName.ComputerID,
                    computerID
                ),
                (
                    QlmSettings.ParamName.UserData,
                    userData
                )
            });
        }

        /// <summary>
        /// Reads entries that match the filter, with the same ref data set and response rebinding
        /// as the other queries.
        /// </summary>
        public static string GetUserDataFromActivationLog(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string response = InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.GetUserDataFromActivationLog, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.Filter,
                    eFilter
                )
            });
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        /// <summary>
        /// Reads the ProductProperties value for one activation key through ParseStringResponse
        /// instead of the data set parser.
        /// </summary>
        public static string GetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string response = InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.GetProductProperties, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.ActivationKey,
                    eActivationKey
                )
            });
            // dataSet is replaced only when the parser reports success, so a failed parse keeps
            // the caller's previous value. response is always replaced because it is an out
            // argument.
            if (ParseStringResponse(response, "ProductProperties", out string result, out response))
            {
                dataSet = result;
            }
            return response;
        }

        /// <summary>
        /// Sends the productProperties text unchanged for one activation key.
        /// </summary>
        public static string SetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, string productProperties)
        {
            return InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.SetProductProperties, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.ActivationKey,
                    eActivationKey
                ),
                (
                    QlmSettings.ParamName.ProductProperties,
                    productProperties
                )
            });
        }

        /// <summary>
        /// Sends only a filter and returns the reply unparsed.
        /// </summary>
        public static string UpgradeProductProperties(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.UpgradeProductProperties, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.Filter,
                    eFilter
                )
            });
        }

        /// <summary>
        /// Queries by product ID and major and minor version numbers, then decodes the reply with
        /// ParseGetLatestVersionResponse.
        /// </summary>
        public static string GetLatestVersion(this QlmLicense instance, string webServiceUrl, int productID, int majorVersion, int minorVersion, ref string latestVersion, ref string downloadUrl, ref string notes)
        {
            string text = InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.GetLatestVersion, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.ProductID,
                    productID
                ),
                (
                    QlmSettings.ParamName.MajorVersion,
                    majorVersion
                ),
                (
                    QlmSettings.ParamName.MinorVersion,
                    minorVersion
                )
            });
            // The ref arguments are passed as out, so they are always overwritten. If the reply
            // has no root element, all three become empty strings and the caller's values are
            // lost. The fourth output is discarded.
            ParseGetLatestVersionResponse(text, out latestVersion, out downloadUrl, out notes, out string _);
            return text;
        }

        /// <summary>
        /// Adds activationKey and computerKey to the GetLatestVersion arguments and invokes
        /// GetLatestEligibleVersion. The outputs are decoded the same way.
        /// </summary>
        public static string GetLatestEligibleVersion(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, ref string latestVersion, ref string downloadUrl, ref string notes)
        {
            string text = InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.GetLatestEligibleVersion, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.ActivationKey,
                    activationKey
                ),
                (
                    QlmSettings.ParamName.ComputerKey,
                    computerKey
                ),
                (
                    QlmSettings.ParamName.ProductID,
                    productID
                ),
                (
                    QlmSettings.ParamName.MajorVersion,
                    majorVersion
                ),
                (
                    QlmSettings.ParamName.MinorVersion,
                    minorVersion
                )
            });
            // Same overwrite rule as in GetLatestVersion: the three ref values are reset to empty
            // before any element is read.
            ParseGetLatestVersionResponse(text, out latestVersion, out downloadUrl, out notes, out string _);
            return text;
        }

        /// <summary>
        /// Reads four children of ProductInfo. Every output starts empty, so a missing element
        /// appears to the caller as an empty string.
        /// </summary>
        public static bool ParseGetLatestVersionResponse(string response, out string latestVersion, out string downloadUrl, out string notes, out string result)
        {
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            result = string.Empty;
            XElement xElement;
            // Returns false only when no root element is obtained. A root with none of the
            // ProductInfo children still returns true, with all four outputs empty.
            if ((xElement = ParseRootElement(response)) == null) return false;
            XElement xElement2 = FindElement(xElement, new[] { QlmSettings.NodeType.ProductInfo.ToString(), "ProductVersion" });
            if (xElement2 != null)
            {
                latestVersion = xElement2.Value;
            }
            XElement xElement3 = FindElement(xElement, new[] { QlmSettings.NodeType.ProductInfo.ToString(), "ProductUpdateUrl" });
            if (xElement3 != null)
            {
                downloadUrl = xElement3.Value;
            }
            // notes is filled from the child named newfeatures, spelled exactly as written here.
            XElement xElement4 = FindElement(xElement, new[] { QlmSettings.NodeType.ProductInfo.ToString(), "newfeatures" });
            if (xElement4 != null)
            {
                notes = xElement4.Value;
            }
            // OnlineLicenseKey goes to result, as in ParseGetServerInfoResponse.
            XElement xElement5 = FindElement(xElement, new[] { QlmSettings.NodeType.ProductInfo.ToString(), "OnlineLicenseKey" });
            if (xElement5 != null)
            {
                result = xElement5.Value;
            }
            return true;
        }

        /// <summary>
        /// Sends a customer email and a boolean inclusion flag, and returns the reply unparsed.
        /// </summary>
        public static string SubscribeToMailList(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool includeInMailList)
        {
            return InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.SubscribeToMailList, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.CustomerEmail,
                    eCustomerEmail
                ),
                (
                    QlmSettings.ParamName.IncludeInMailList,
                    includeInMailList
                )
            });
        }

        /// <summary>
        /// updatedUtcDate is boxed into the parameter list as a DateTime. Its text form on the wire
        /// is decided by InvokeWebService.
        /// </summary>
        public static string UploadAffiliates(this QlmLicense instance, string webServiceUrl, string eAffiliatesXml, DateTime updatedUtcDate)
        {
            return InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.UploadAffiliates, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.AffiliatesXml,
                    eAffiliatesXml
                ),
                (
                    QlmSettings.ParamName.UpdatedUtcDate,
                    updatedUtcDate
                )
            });
        }

        /// <summary>
        /// Sends a single XML string under ParamName.PropertiesXml and returns the reply as
        /// received.
        /// </summary>
        public static string UploadComputerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            return InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.UploadComputerProperties, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.PropertiesXml,
                    ePropertiesXml
                )
            });
        }

        /// <summary>
        /// Same shape as UploadAffiliates: an XML string plus an updated date, sent under the
        /// UploadOrganizations action.
        /// </summary>
        public static string UploadOrganizations(this QlmLicense instance, string webServiceUrl, string eOrganizationsXml, DateTime updatedUtcDate)
        {
            return InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.UploadOrganizations, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.OrganizationsXml,
                    eOrganizationsXml
                ),
                (
                    QlmSettings.ParamName.UpdatedUtcDate,
                    updatedUtcDate
                )
            });
        }

        /// <summary>
        /// The XML string is sent under ParamName.IntUserAccounts, not a name ending in Xml like
        /// the other upload calls.
        /// </summary>
        public static string UploadUserAccounts(this QlmLicense instance, string webServiceUrl, string eUserAccountsXml)
        {
            return InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.UploadUserAccounts, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.IntUserAccounts,
                    eUserAccountsXml
                )
            });
        }

        /// <summary>
        /// Sends the account under the action QlmSettings.ServerActionType.Unlock.
        /// </summary>
        public static string UnlockUserAccount(this QlmLicense instance, string webServiceUrl, string userAccount)
        {
            return InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.Unlock, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.UserAccount,
                    userAccount
                )
            });
        }

        /// <summary>
        /// ua is passed as a plain object under ParamName.ObjUserAccount. How it is serialized is
        /// decided by InvokeWebService.
        /// </summary>
        public static string CreateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
        {
            return InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.CreateUserAccount, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.UserAccount,
                    eUserAccount
                ),
                (
                    QlmSettings.ParamName.ObjUserAccount,
                    ua
                )
            });
        }

        /// <summary>
        /// Same two parameters as CreateUserAccount, sent under the UpdateUserAccount action.
        /// </summary>
        public static string UpdateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
        {
            return InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.UpdateUserAccount, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.UserAccount,
                    eUserAccount
                ),
                (
                    QlmSettings.ParamName.ObjUserAccount,
                    ua
                )
            });
        }

        /// <summary>
        /// Sends only the account identifier and returns the reply unparsed.
        /// </summary>
        public static string DeleteUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount)
        {
            return InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.DeleteUserAccount, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.UserAccount,
                    eUserAccount
                )
            });
        }

        /// <summary>
        /// Same shape as UploadAffiliates and UploadOrganizations: an XML string plus an updated
        /// date.
        /// </summary>
        public static string UploadVendors(this QlmLicense instance, string webServiceUrl, string eVendorsXml, DateTime updatedUtcDate)
        {
            return InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.UploadVendors, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.VendorsXml,
                    eVendorsXml
                ),
                (
                    QlmSettings.ParamName.UpdatedUtcDate,
                    updatedUtcDate
                )
            });
        }

        /// <summary>
        /// Filter query for server properties. The data set and the returned message follow the
        /// ParseDataSetResponse rebinding.
        /// </summary>
        public static string GetServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string response = InvokeWebService(instance, webServiceUrl, QlmSettings.ServerActionType.GetServerProperties, new(string, object)[]
            {
                (
                    QlmSettings.ParamName.Filter,
                    eFilter
                )
            });
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }
    }
}
