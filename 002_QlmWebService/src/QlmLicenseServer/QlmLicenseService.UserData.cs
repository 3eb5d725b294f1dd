/*
 * These methods answer license-server requests that read or change customer, activation-log and
 * product-property data tied to an activation key. Each one opens a root element on a
 * Brilanor.IsResult writer and passes the encrypted argument through
 * QlmLicenseServiceRest.ValidateRequest to get the plain value. It then queries typed table
 * adapters bound to the context's connection string and writes either a result message or an error
 * code into the writer. In finally it closes the element and returns the writer's text through the
 * out parameter. Exceptions are logged through LogEvent and written as error 3000, and the two Set
 * methods also call CheckLicense before validating.
 */
namespace QlmLicenseServer;

public partial class QlmLicenseService
{
    /// <summary>
    /// Given an Activation Key, GetCustomerInfo retrieves the corresponding Customer Information  
    /// </summary>
    /// <param name="qlmContext"></param>
    /// <param name="eActivationKey"></param>
    /// <param name="dataSet"></param>
    /// <param name="result"></param>
    public static void GetCustomerInfoFromActivationKey(QlmServerHelper.QlmContext qlmContext, string eActivationKey,
        ref string dataSet, out string result)
    {
        // These adapters and tables are declared up front but assigned only inside the validated
        // branch, once a non-empty key is known.
        CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter licenseKeysTableAdapter;
        CalneLio.LicenseKeysDs.LicenseKeysDataTable licenseKeysDataTable;
        CalneLio.CustomersDsTableAdapters.CustomersTableAdapter customersTableAdapter;
        CalneLio.CustomersDs.CustomersDataTable customersDataTable;

        // The writer collects the whole reply. Any message assigned to result before finally only
        // matters as the text passed to WriteResult, because GetResult overwrites result at the
        // end.
        var responseXml = new Brilanor.IsResult();
        var activationKey = string.Empty;
        var eResult = string.Empty;
        // The out parameter must be assigned before any return path. The finally block reassigns
        // it from the writer in every case.
        result = string.Empty;

        try
        {
            // The element is opened before validation so that every path, including the early
            // return for an empty key, is closed by WriteFullEndElement in finally.
            responseXml.WriteStartElement("CustomerInfo");

            // ValidateRequest receives the encrypted key, the communication key and the operation
            // name. On success it fills activationKey with the plain value; on failure eResult and
            // serverError carry the error that the else branch writes.
            if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey,
                    QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(), "GetCustomerInfo",
                    ref activationKey, ref eResult, out var serverError))
            {
                // Validation can succeed and still yield an empty key. In that case
                // ActivationKey_Invalid is written and the return jumps to finally, leaving the
                // caller's dataSet untouched.
                if (StringChecks.IsNullOrEmpty(activationKey))
                {
                    eResult = MessageFormatter2.Format("ActivationKey_Invalid", default);
                    responseXml.WriteError(eResult, (int)QlmLicenseLib.EServerErrorCode.ActivationKey_Invalid);
                    return;
                }

                LogEvent(qlmContext, "GetCustomerInfo", 6030, QlmLicenseLib.QlmEventType.Information,
                    "GetCustomerInfo",
                    string.Empty, MessageFormatter.FormatSingle("ActivationKeyString", activationKey));
                // Dashes are removed, so "ABCD-EFGH" becomes "ABCDEFGH". Both the lookup and the
                // reported messages use this dashless form.
                activationKey = StringReplacer.Replace(activationKey, "-", "");
                licenseKeysTableAdapter = new();
                // Each adapter is pointed at the per-request connection string before it runs a
                // query.
                ConnectionStringSetter.SetConnectionString(licenseKeysTableAdapter.Connection, qlmContext.ConnectionString);
                licenseKeysDataTable = licenseKeysTableAdapter.GetLicenseInfo(activationKey);
                // Only the first matching license row is used, even when the query returns
                // several.
                if (RowCounter.Count(TableRowsAccessor2.TableDataSetLookup(licenseKeysDataTable)) > 0)
                {
                    // The inner try keeps a failed customer lookup local. It is logged as event
                    // 2710, and the exception text becomes the message that is still written
                    // through WriteResult, not WriteError.
                    try
                    {
                        var licenseKey = (CalneLio.LicenseKeysDs.LicenseKeysRow)RowAccessor.GetRow(
                            TableRowsAccessor2.TableDataSetLookup(licenseKeysDataTable), 0);
                        customersTableAdapter = new();
                        ConnectionStringSetter.SetConnectionString(customersTableAdapter.Connection, qlmContext.ConnectionString);
                        // The customer is found through the UserID stored on the license row.
                        customersDataTable = customersTableAdapter.GetCustomerByID(licenseKey.UserID);
                        if (customersDataTable != null && customersDataTable.Rows.Count > 0)
                        {
                            // dataSet is filled only when a customer row exists. Because it is a
                            // ref parameter, every other path leaves the caller's value as it came
                            // in.
                            dataSet = QlmRestService.QlmLicenseServiceRest.BuildDataXmlWithSettings(qlmContext, null,
                                customersDataTable,
                                QlmWebService.Properties.Settings.Default.processDateInGetDataSet);
                            result = MessageFormatter.FormatSingle(
                                QlmRestService.QlmLicenseServiceRest.GetResource(
                                    "CustomerInfo_Found"),
                                activationKey);
                        }
                        else
                        {
                            // A license whose UserID has no customer row is reported as a result
                            // message, not as an error code.
                            result = MessageFormatter.FormatSingle("CustomerID_NotFound", licenseKey.UserID);
                        }
                    }
                    catch (Exception ex)
                    {
                        result = ExceptionFormatter.GetExceptionText(ex);
                        LogEvent(qlmContext, "GetCustomerInfo", 2710, QlmLicenseLib.QlmEventType.Error,
                            "GetCustomerInfo",
                            string.Empty, ExceptionFormatter.GetExceptionText(ex));
                    }
                }
                else
                {
                    result = MessageFormatter.FormatSingle("ActivationKey_NotFound", activationKey);
                }

                // Both not-found cases reach the caller through WriteResult, so the message text
                // is the only way to tell them apart from a successful lookup.
                responseXml.WriteResult(result);
            }
            else
            {
                responseXml.WriteError(eResult, (int)serverError);
            }
        }
        catch (Exception ex)
        {
            // Failures outside the inner try, including validation and license-table errors, are
            // logged as event 6035 and written as error 3000 with the exception.
            LogEvent(qlmContext, "GetCustomerInfo", 6035, QlmLicenseLib.QlmEventType.Error, "GetCustomerInfo",
                string.Empty,
                ExceptionFormatter.GetExceptionText(ex));

            responseXml.WriteError(ex,
                MessageFormatter2.Format(QlmRestService.QlmLicenseServiceRest.GetResource("Service_Exception"), default),
                3000);
        }
        finally
        {
            responseXml.WriteFullEndElement();
            // result ends up as the full writer text and replaces any message assigned above.
            result = responseXml.GetResult();
        }
    }

    /// <summary>
    /// GetUserData retrieves the Customers table from the License Server without any authentication.
    /// </summary>
    /// <param name="qlmContext"></param>
    /// <param name="eFilter"></param>
    /// <param name="dataSet"></param>
    /// <param name="result"></param>
    public static void GetUserData(QlmServerHelper.QlmContext qlmContext, string eFilter, ref string dataSet,
        out string result)
    {
        var responseXml = new Brilanor.IsResult();
        System.Data.Common.DbConnection dbConnection = null;
        // Unlike GetCustomerInfoFromActivationKey, this method clears dataSet on entry, so a
        // failed request returns it empty.
        dataSet = string.Empty;
        result = string.Empty;

        // filter is declared outside the try so that the catch block can include the decrypted
        // filter in its log text. If the failure happens before validation fills it, the filter is
        // logged as empty.
        var filter = string.Empty;
        try
        {
            responseXml.WriteStartElement("UserData");
            var eResult = string.Empty;
            if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eFilter,
                    QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(), "GetUserData", ref filter,
                    ref eResult, out var serverError))
            {
                // GetDataSetWithWriter reads the "Customers" table with the decrypted filter and
                // writes into the same writer. The result it sets is replaced by GetResult in
                // finally.
                QlmRestService.QlmLicenseServiceRest.GetDataSetWithWriter(qlmContext, "Customers", filter, responseXml, ref dataSet, out result);
            }
            else
                responseXml.WriteError(eResult, (int)serverError);
        }
        catch (Exception ex)
        {
            // The log text reads "GetUserData Request: <filter>" followed by a newline and the
            // exception text.
            var desc = StringFormatter.FormatTemplate("GetUserData Request: {0}\n{1}", filter,
                ExceptionFormatter.GetExceptionText(ex));
            LogEvent(qlmContext, "GetUserData", 1490, QlmLicenseLib.QlmEventType.Error, "GetUserData", string.Empty,
                desc);
            responseXml.WriteError(ex,
                MessageFormatter2.Format(QlmRestService.QlmLicenseServiceRest.GetResource("Service_Exception"), default),
                3000);
        }
        finally
        {
            if (dbConnection != null)
                ConnectionCloser.CloseConnection(dbConnection);
            // Closing the element here pairs with the WriteStartElement call at the start of the
            // try on every path.
            responseXml.WriteFullEndElement();
            result = responseXml.GetResult();
        }
    }

    /// <summary>
    /// GetUserDataFromActivationLog 
    /// </summary>
    /// <param name="qlmContext"></param>
    /// <param name="eFilter"></param>
    /// <param name="dataSet"></param>
    /// <param name="result"></param>
    public static void GetUserDataFromActivationLog(QlmServerHelper.QlmContext qlmContext, string eFilter,
        ref string dataSet,
        out string result)
    {
        // This method follows the same flow as GetUserData, but reads the "ActivationLog" table
        // instead of "Customers".
        var responseXml = new Brilanor.IsResult();
        System.Data.Common.DbConnection dbConnection = null;
        dataSet = string.Empty;
        result = string.Empty;

        var filter = string.Empty;
        try
        {
            responseXml.WriteStartElement("UserDataFromActivationLog");
            var eResult = string.Empty;
            // The operation name given to ValidateRequest, and used as the log category, is
            // "GetUserDataActivationLog", not the method's own name.
            if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eFilter,
                    QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(), "GetUserDataActivationLog",
                    ref filter, ref eResult, out var serverError))
            {
                QlmRestService.QlmLicenseServiceRest.GetDataSetWithWriter(qlmContext, "ActivationLog", filter, responseXml,
                    ref dataSet, out result);
            }
            else
                responseXml.WriteError(eResult, (int)serverError);
        }
        catch (Exception ex)
        {
            // The log text uses the same shape as GetUserData's: the request filter, then the
            // exception text. It is logged as event 1495.
            var desc = StringFormatter.FormatTemplate("GetUserDataFromActivationLog Request: {0}\n{1}", filter,
                ExceptionFormatter.GetExceptionText(ex));
            LogEvent(qlmContext, "GetUserDataFromActivationLog", 1495, QlmLicenseLib.QlmEventType.Error,
                "GetUserDataActivationLog", string.Empty, desc);
            responseXml.WriteError(ex,
                MessageFormatter2.Format(QlmRestService.QlmLicenseServiceRest.GetResource("Service_Exception"), default),
                3000);
        }
        finally
        {
            if (dbConnection != null)
                ConnectionCloser.CloseConnection(dbConnection);
            responseXml.WriteFullEndElement();
            result = responseXml.GetResult();
        }
    }

    /// <summary>
    /// SetUserData updates the UserData of the LicenseKeys table when the ActivationKe is found.
    /// </summary>
    /// <param name="qlmContext"></param>
    /// <param name="eActivationKey"></param>
    /// <param name="userData"></param>
    /// <param name="response"></param>
    public static void SetUserData(QlmServerHelper.QlmContext qlmContext, string eActivationKey, string userData,
        out string response)
    {
        CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter licenseKeysTableAdapter;
        int result;

        // The reply uses the "ZenvoTor" root element rather than a name that matches the
        // operation.
        var responseXml = new Brilanor.IsResult();
        var activationKey = string.Empty;
        try
        {
            responseXml.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

            var eResult = string.Empty;
            // CheckLicense runs before the request is decrypted. If it fails, the error is written
            // without a numeric code and the method returns through finally.
            if (!QlmRestService.QlmLicenseServiceRest.CheckLicense(responseXml, out eResult))
            {
                responseXml.WriteError(eResult);
                return;
            }

            var desc = string.Empty;
            var eDesc = string.Empty;
            // Validation comes after the license check. A failure writes eDesc with the server
            // error code and returns.
            if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey,
                    QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(), "SetUserData",
                    ref activationKey, ref eDesc, out var serverError))
            {
                responseXml.WriteError(eDesc, (int)serverError);
                return;
            }

            // Dashes are stripped so the update matches the same dashless key form used by the
            // other lookups.
            activationKey = StringReplacer.Replace(activationKey, "-", "");

            licenseKeysTableAdapter = new();
            ConnectionStringSetter.SetConnectionString(licenseKeysTableAdapter.Connection, qlmContext.ConnectionString);
            // The adapter returns an affected-row count. A key with no license row gives 0.
            result = licenseKeysTableAdapter.SetUserData(userData, activationKey);

            // Any positive count counts as success. Zero is reported as error 200 with the
            // ActivationKey_NotFound message.
            if (result > 0)
                responseXml.WriteResult(MessageFormatter.FormatSingle(
                    QlmRestService.QlmLicenseServiceRest.GetResource(
                        "SetUserData_Succeeded"),
                    activationKey));
            else
                responseXml.WriteError(MessageFormatter.FormatSingle(
                    QlmRestService.QlmLicenseServiceRest.GetResource(
                        "ActivationKey_NotFound"),
                    activationKey), 200);
        }
        catch (Exception ex)
        {
            // The Service_Exception resource is formatted with the key and the exception text. The
            // same text is written as error 3000 and then logged as event 2175.
            var desc = StringFormatter.FormatTemplate(QlmRestService.QlmLicenseServiceRest.GetResource("Service_Exception"),
                activationKey, ExceptionFormatter.GetExceptionText(ex));
            responseXml.WriteError(desc, 3000);
            LogEvent(qlmContext, "SetUserData", 2175, QlmLicenseLib.QlmEventType.Error, "SetUserData", string.Empty,
                desc);
        }
        finally
        {
            responseXml.WriteFullEndElement();
            response = responseXml.GetResult();
        }
    }

    /// <summary>
    /// SetUserDataInActivationLog updates the UserData of the ActivationLog table when the ActivationKey is found.
    ///   The ActivationLog may contain multiple entries for each ActivationKey
    /// </summary>
    /// <param name="qlmContext"></param>
    /// <param name="eActivationKey"></param>
    /// <param name="computerID"></param>
    /// <param name="userData"></param>
    /// <param name="response"></param>
    public static void SetUserDataInActivationLog(QlmServerHelper.QlmContext qlmContext, string eActivationKey,
        string computerID,
        string userData, out string response)
    {
        CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter activationLogTableAdapter;
        int result;

        var responseXml = new Brilanor.IsResult();
        var activationKey = string.Empty;
        try
        {
            responseXml.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

            var eResult = string.Empty;
            // This method uses the same license check and early return as SetUserData.
            if (!QlmRestService.QlmLicenseServiceRest.CheckLicense(responseXml, out eResult))
            {
                responseXml.WriteError(eResult);
                return;
            }

            var desc = string.Empty;
            var eDesc = string.Empty;
            // The operation name passed here is "SetUserDataInActivationLog", which also names the
            // log entry in the catch block.
            if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey,
                    QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(), "SetUserDataInActivationLog",
                    ref activationKey, ref eDesc, out var serverError))
            {
                responseXml.WriteError(eDesc, (int)serverError);
                return;
            }

            // Dashes are removed from the key before the update, as in SetUserData.
            activationKey = StringReplacer.Replace(activationKey, "-", "");

            activationLogTableAdapter = new();
            ConnectionStringSetter.SetConnectionString(activationLogTableAdapter.Connection, qlmContext.ConnectionString);
            // The update matches on both the key and computerID, so only the log entries for that
            // one computer change. A mismatch on either value gives 0 rows.
            result = activationLogTableAdapter.UpdateActivationLogUserData(userData, activationKey, computerID);

            // User_Changed and User_NotFound are each formatted with two values, the key then the
            // computer ID. A zero count is reported as error 200.
            if (result > 0)
                responseXml.WriteResult(StringFormatter.FormatTemplate(
                    QlmRestService.QlmLicenseServiceRest.GetResource("User_Changed"), activationKey,
                    computerID));
            else
                responseXml.WriteError(StringFormatter.FormatTemplate(
                    QlmRestService.QlmLicenseServiceRest.GetResource("User_NotFound"),
                    activationKey, computerID), 200);
        }
        catch (Exception ex)
        {
            // Here the exception message is formatted with three values: key, computer ID and
            // exception text. It is written as error 3000 and logged as event 2180.
            var desc = ArgsFormatter.FormatWithArgs(QlmRestService.QlmLicenseServiceRest.GetResource("Service_Exception"),
                activationKey, computerID,
                ExceptionFormatter.GetExceptionText(ex));
            responseXml.WriteError(desc, 3000);
            LogEvent(qlmContext, "SetUserDataInActivationLog", 2180, QlmLicenseLib.QlmEventType.Error,
                "SetUserDataInActivationLog", string.Empty,
                desc);
        }
        finally
        {
            responseXml.WriteFullEndElement();
            response = responseXml.GetResult();
        }
    }

    /// <summary>
    /// Returns, through customProperties, the product properties XML for an activation key, signed
    /// for the matching product. The response out parameter carries the status reply.
    /// </summary>
    public static void GetProductProperties(QlmServerHelper.QlmContext qlmContext, string eActivationKey,
        out string customProperties, out string response)
    {
        CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter licenseKeysTableAdapter;
        CalneLio.LicenseKeysDs.LicenseKeysDataTable licenseKeysDataTable;
        CalneLio.LicenseKeysDs.LicenseKeysRow licenseKey;

        CalneLio.ProductsDs.ProductsDataTable productsDataTable;
        CalneLio.ProductsDs.ProductsRow productsRow;

        // Both out parameters are assigned first so that the early return after a failed
        // validation is valid.
        customProperties = string.Empty;
        response = string.Empty;

        var responseXml = new Brilanor.IsResult();
        var activationKey = string.Empty;
        try
        {
            responseXml.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads
            var eResult = string.Empty;
            // Unlike the two Set methods, this request skips CheckLicense and goes straight to
            // validation.
            if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey,
                    QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(), "GetProductProperties",
                    ref activationKey, ref eResult, out var serverError))
            {
                responseXml.WriteError(eResult, (int)serverError);
                return;
            }

            LogEvent(qlmContext, "GetProductProperties", 6225, QlmLicenseLib.QlmEventType.Information,
                "GetProductProperties", string.Empty,
                StringConcatenator.Concat("ActivationKeyString", activationKey));

            //Get the product properties from the LicenseKeys Table
            licenseKeysTableAdapter = new();
            ConnectionStringSetter.SetConnectionString(licenseKeysTableAdapter.Connection, qlmContext.ConnectionString);
            // Unlike the other key lookups in this class, the key is not stripped of dashes before
            // this query.
            licenseKeysDataTable = licenseKeysTableAdapter.GetProductProperties(activationKey);
            if (RowCounter.Count(TableRowsAccessor2.TableDataSetLookup(licenseKeysDataTable)) > 0)
            {
                licenseKey = (CalneLio.LicenseKeysDs.LicenseKeysRow)RowAccessor.GetRow(
                    TableRowsAccessor2.TableDataSetLookup(licenseKeysDataTable), 0);
                // A null Properties column skips every later step and still reports success, with
                // customProperties left empty.
                if (!licenseKey.IsPropertiesNull())
                {
                    //We need to find the custom properties from the ProductsTable in case of an upgrade. 
                    customProperties = licenseKey.Properties;
                    // An empty but non-null Properties value falls back to the Products table,
                    // looked up by the license's ProductID, MajorVersion and MinorVersion.
                    if (StringChecks.IsNullOrEmpty(customProperties))
                    {
                        var productsTableAdapter = new CalneLio.ProductsDsTableAdapters.ProductsTableAdapter();
                        ConnectionStringSetter.SetConnectionString(productsTableAdapter.Connection, qlmContext.ConnectionString);

                        productsDataTable = productsTableAdapter.GetProductInfo(licenseKey.ProductID,
                            licenseKey.MajorVersion, licenseKey.MinorVersion);
                        // If no product row matches, customProperties stays empty, and the later
                        // check reports success without any XML.
                        if (RowCounter.Count(TableRowsAccessor2.TableDataSetLookup(productsDataTable)) > 0)
                        {
                            productsRow = (CalneLio.ProductsDs.ProductsRow)RowAccessor.GetRow(
                                TableRowsAccessor2.TableDataSetLookup(productsDataTable), 0);
                            customProperties = productsRow.ProductProperties;
                        }
                    }

                    // Only non-empty properties text is parsed, extended and signed.
                    if (!StringChecks.IsNullOrEmpty(customProperties))
                    {
                        var xmlDocument = XmlDocumentCreator.CreateDocument();
                        // The document's resolver is set to null before loading, so the properties
                        // text is parsed without resolving external resources.
                        XmlResolverSetter.SetResolver(xmlDocument, null);
                        // Malformed properties text throws here and ends in the catch block as
                        // error 3000.
                        XmlTextLoader.LoadXml(xmlDocument, customProperties);
                        // The node is selected with a path taken from the string table. If that
                        // node is absent, nothing is added, but signing still goes ahead on the
                        // unchanged document.
                        var xmlNode = SingleNodeSelector.SelectSingleNode(xmlDocument,
                            StringTable.GetResourceString(275754));
                        if (xmlNode != null)
                        {
                            // The added child node carries an attribute holding the activation
                            // key, so the text that gets signed names the key it was issued for.
                            var productNode =
                                IsUtils.IsXmlUtils.AddNode(xmlDocument, xmlNode,
                                    "QlmLicenseServer_ProductsNodeTag");
                            IsUtils.IsXmlUtils.AddStringAttribute(xmlDocument, productNode,
                                "QlmLicenseServer_ProductNodeTag",
                                activationKey);
                        }

                        QlmServerUtils.QlmProduct product = null;
                        // With a major version present, the product is found by ID and version.
                        // Otherwise it is resolved from the activation key through the product
                        // manager.
                        if (licenseKey.IsMajorVersionNull() == false)
                        {
                            var majorVersion = IntegerConversion.ToInt32(licenseKey.MajorVersion);
                            var minorVersion = IntegerConversion.ToInt32(licenseKey.MinorVersion);
                            product = QlmServerUtils.QlmDbUtils.FindProduct(
                                qlmContext,
                                licenseKey.ProductID,
                                majorVersion,
                                minorVersion);
                        }
                        else
                        {
                            // This blank license exists only to feed FindProduct. Its
                            // EnableMultibyte value follows the enableMultiByte setting.
                            var license =
                                new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty,
                                    string.Empty, false)
                                {
                                    EnableMultibyte =
                                        QlmWebService.Properties.Settings.Default.
                                            enableMultiByte
                                };
                            product = QlmServerUtils.QlmDbUtils.FindProduct(qlmContext,
                                QlmRestService.QlmLicenseServiceRest.GetProductMgr(qlmContext), activationKey,
                                string.Empty, license);
                        }

                        if (product != null)
                        {
                            // The document's inner XML is signed for the product, with the
                            // writeBOM setting passed along. On success the signed text replaces
                            // customProperties.
                            if (TrySignLicenseXml(qlmContext, product, InnerXmlGetter.GetInnerXml(xmlDocument),
                                    QlmWebService.Properties.Settings.Default.writeBOM, out var signedProperties))
                            {
                                customProperties = signedProperties;
                                responseXml.WriteResult(MessageFormatter.FormatSingle(
                                    QlmRestService.QlmLicenseServiceRest.GetResource("GetProductProperties_Found"),
                                    activationKey));
                            }
                            else
                            {
                                // When signing fails, customProperties keeps the unsigned text and
                                // the error 215 message names the key and the product's full name.
                                responseXml.WriteError(StringFormatter.FormatTemplate(
                                    QlmRestService.QlmLicenseServiceRest.GetResource(
                                        "GetProductProperties_Failed"),
                                    activationKey, product.FullName), 215);
                            }
                        }
                        else
                        {
                            // No matching product gives error 204, and customProperties keeps the
                            // unsigned text.
                            responseXml.WriteError(MessageFormatter.FormatSingle(
                                QlmRestService.QlmLicenseServiceRest.GetResource("ProductID_NotFound"),
                                activationKey), 204);
                        }
                    }
                    else
                    {
                        // Empty properties and null properties both report the same found message.
                        responseXml.WriteResult(MessageFormatter.FormatSingle(
                            QlmRestService.QlmLicenseServiceRest.GetResource(
                                "GetProductProperties_Propertiesa_Found"),
                            activationKey));
                    }
                }
                else
                {
                    responseXml.WriteResult(MessageFormatter.FormatSingle(
                        QlmRestService.QlmLicenseServiceRest.GetResource(
                            "GetProductProperties_Propertiesa_Found"),
                        activationKey));
                }
            }
            else
            {
                // An unknown key gives error 203 and leaves customProperties empty.
                responseXml.WriteError(MessageFormatter.FormatSingle(
                    QlmRestService.QlmLicenseServiceRest.GetResource("ActivationKey_NotFound"),
                    activationKey), 203);
            }
        }
        catch (Exception ex)
        {
            // The exception text is formatted with the key, logged as event 5909 and then written
            // as error 3000.
            var desc = StringFormatter.FormatTemplate("Service_Exception",
                activationKey, ExceptionFormatter.GetExceptionText(ex));
            LogEvent(qlmContext, "GetProductProperties", 5909, QlmLicenseLib.QlmEventType.Error,
                "GetProductProperties",
                string.Empty, desc);
            responseXml.WriteError(desc, 3000);
        }
        finally
        {
            responseXml.WriteFullEndElement();
            // response receives the full writer text. customProperties is returned separately
            // through its own out parameter.
            response = responseXml.GetResult();
        }
    }
}
