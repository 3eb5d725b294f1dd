/*
 * Serves a set of administrative web-service requests: updating a product's latest-version
 * details, importing uploaded products and saved queries, and exporting server and computer
 * properties. Every method follows the same shape: it opens a result element on a
 * Brilanor.IsResult, runs its gates, has QlmLicenseServiceRest.ValidateRequest decode the
 * encrypted argument with the admin encryption key, does its database work, and writes a result or
 * an error. The first four methods also call CheckLicense, and all but DownloadComputerProperties
 * first test a server setting. Exceptions are logged through LogEvent and returned as
 * SERVER_EXCEPTION errors. A finally block closes the element and copies the accumulated text into
 * the out result on every path, early returns included.
 */
using System;
using System.Data;
using System.Web;
using System.Xml.Linq;
using QlmWebService.Properties;
using QlmServerHelper;
using QlmLicenseLib;
using CalneLio;
using CalneLio.AppDsTableAdapters;
using CalneLio.CustomerDsTableAdapters;
using CalneLio.DbInfoDsTableAdapters;
using CalneLio.DocDatasetTableAdapters;
using CalneLio.LicenseDsTableAdapters;
using CalneLio.OrgDsTableAdapters;
using CalneLio.ProductKeyDsTableAdapters;
using CalneLio.ProductsDsTableAdapters;
using QlmWebService.Model.SOAP;
using QlmLicenseLib.License;
using QlmRestService;
using QlmWebService;
using System.Xml;
using QRCoder;
using QlmWebService.Model;
using Microsoft.AspNetCore.Mvc;
using System.Runtime.CompilerServices;
using QlmServerUtils;
using Asp.Versioning.Builder;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        /// <summary>
        /// Finds the product rows matching productID, majorVersion and minorVersion, reads up to
        /// three new values from the decoded request arguments, and overwrites only the fields that
        /// were supplied. It then saves the rows and reports success, naming the product.
        /// </summary>
        public static void UpdateProductLatestVersionInformation(QlmContext qlmContext, string eXmlVersion, int productID, int majorVersion, int minorVersion, out string result)
        {
            string serializedArgs = null;
            string errorMessage = null;
            EServerErrorCode errorCode;
            Brilanor.IsResult isResult = new Brilanor.IsResult();
            string productString = QlmProduct.ConstructSimpleProductString(string.Empty, productID, majorVersion, minorVersion);
            try
            {
                isResult.WriteStartElement("ZenvoTor");

                // A false return ends the request with an ISHOSTED_INTERNET_LICENSE error before
                // the license check or request validation runs.
                if (!QlmLicenseServiceRest.GetServerProperty(qlmContext, StringTable.GetResourceString(172219), Settings.Default.enableUploadProducts))
                {
                    isResult.WriteError(QlmLicenseServiceRest.GetResource("IDS_ERR_800665_UPDATE_SERVER_PROPERTY_FAILED2"), (int)EServerErrorCode.ISHOSTED_INTERNET_LICENSE);
                    return;
                }

                //--- Check license                
                string activationKey = string.Empty;
                // On failure, the text handed back through the out activationKey is what gets
                // written as the error.
                if (!QlmLicenseServiceRest.CheckLicense(isResult, out activationKey))
                { isResult.WriteError(activationKey); return; }

                serializedArgs = string.Empty;
                errorMessage = string.Empty;
                // On success, serializedArgs holds the decoded argument XML that is parsed below;
                // otherwise errorMessage and errorCode explain the rejection and are passed
                // straight to the caller.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eXmlVersion, QlmLicenseServiceRest.GetAdminEncryptionKey(), "UpdateProductLatestVersionInformation", ref serializedArgs, ref errorMessage, out errorCode))
                {
                    isResult.WriteError(errorMessage, (int)errorCode);
                    return;
                }

                //---Get the data.
                ProductsTableAdapter productAccessor = new ProductsTableAdapter();
                // The adapter is pointed at the connection string from this request's context, so
                // reads and the later Update go to that context's database.
                productAccessor.Connection.ConnectionString = qlmContext.ConnectionString;
                ProductsDs.ProductsDataTable productDs = productAccessor.GetProductInfo2(productID, majorVersion, minorVersion);

                XElement xArgs = SerializationHelper.XmlDeserializeToXelement(serializedArgs);
                // Casting an XElement to string gives null when the element is absent, so a
                // missing argument leaves its field unchanged through the IsNullOrEmpty checks
                // below; for example, arguments holding only a latest version of "2.1" change
                // LatestVersion and keep the existing URL and notes.
                string latestVersion = (string)xArgs.Element(StringTable.GetResourceString(173934));
                string latestVersionUrl = (string)xArgs.Element(StringTable.GetResourceString(174060));
                string latestVersionNotes = (string)xArgs.Element(StringTable.GetResourceString(174043));

                if (productDs != null && productDs.Count > 0)
                {
                    foreach (ProductsDs.ProductsRow row in productDs)
                    {
                        if (!string.IsNullOrEmpty(latestVersion))
                            row.LatestVersion = latestVersion;
                        if (!string.IsNullOrEmpty(latestVersionUrl))
                            row.LatestVersionUrl = latestVersionUrl;
                        if (!string.IsNullOrEmpty(latestVersionNotes))
                            row.LatestVersionNotes = latestVersionNotes;
                        // Recomputed for each row so the success message carries the stored
                        // product name rather than an empty one.
                        productString = QlmProduct.ConstructProductString(row.ProductName, productID, majorVersion, minorVersion);
                    }
                    // All modified rows are saved in a single Update call after the loop has
                    // changed them in memory.
                    productAccessor.Update(productDs);
                }
                productDs.Dispose();

                isResult.WriteResult(String.Format(QlmLicenseServiceRest.GetResource("IDS_MSG_SUCCESSFULLY_UPDATED"), productString));
            }
            catch (Exception exc)
            {
                // The message combines the product description with the flattened exception chain;
                // the same text is logged and returned to the caller.
                string err = String.Format(QlmLicenseServiceRest.GetResource("IDS_ERR_UPDATE_MAJ_MIN_VERSION"), productString, QlmExceptionHelper.FlattenException(exc));
                LogEvent(qlmContext, "UpdateProductLatestVersionInformation", 6375, QlmEventType.Error, "UpdateProductLatestVersionInformation", string.Empty, err);
                isResult.WriteError(err, (int)EServerErrorCode.SERVER_EXCEPTION);
                return;
            }
            finally
            {
                // Runs after every return above as well, so the element is always closed and the
                // out parameter is always assigned.
                isResult.WriteFullEndElement();
                result = isResult.GetResult();
            }
        }

        /// <summary>
        /// Passes the products XML, the update date and the caller's overwrite choice to
        /// ImportProducts, which receives isResult and so supplies the response content when the
        /// request is accepted.
        /// </summary>
        public static void UploadProductsEx(QlmContext qlmContext, string eVersion, string productsXml, DateTime updatedUtcDate, bool overwrite, out string result)
        {
            string serializedArgs = null;
            string errorMessage = null;
            EServerErrorCode errorCode;
            Brilanor.IsResult isResult = new Brilanor.IsResult();
            try
            {
                isResult.WriteStartElement(StringTable.GetResourceString(176124));

                if (!QlmLicenseServiceRest.GetServerProperty(qlmContext, StringTable.GetResourceString(175485), Settings.Default.enableUploadProducts))
                {
                    isResult.WriteError(QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(175431)), (int)EServerErrorCode.ISHOSTED_INTERNET_LICENSE);
                    return;
                }

                //--- Check license
                string activationKey = string.Empty;
                if (!QlmLicenseServiceRest.CheckLicense(isResult, out activationKey))
                    return;

                serializedArgs = string.Empty;
                errorMessage = string.Empty;
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eVersion, QlmLicenseServiceRest.GetAdminEncryptionKey(), StringTable.GetResourceString(175406), ref serializedArgs, ref errorMessage, out errorCode))
                {
                    isResult.WriteError(errorMessage, (int)errorCode);
                    return;
                }

                // Takes the productsXml parameter as given, together with the caller's overwrite
                // flag.
                ImportProducts(qlmContext, isResult, productsXml, updatedUtcDate, overwrite);
            }
            catch (Exception exc)
            {
                LogEvent(qlmContext, StringTable.GetResourceString(175368), 350, QlmEventType.Error, StringTable.GetResourceString(175606), string.Empty, QlmExceptionHelper.FlattenException(exc));
                isResult.WriteError(exc, String.Format(QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(175591))), (int)EServerErrorCode.SERVER_EXCEPTION);
                return;
            }
            finally
            {
                isResult.WriteFullEndElement();
                result = isResult.GetResult();
            }
        }

        /// <summary>
        /// Here the encrypted request itself carries the products; once ValidateRequest decodes it,
        /// the decoded XML is imported.
        /// </summary>
        public static void UploadProducts(QlmContext qlmContext, string eProductsXml, DateTime updatedUtcDate, out string result)
        {
            string serializedArgs = null;
            string errorMessage = null;
            EServerErrorCode errorCode;
            Brilanor.IsResult isResult = new Brilanor.IsResult();
            try
            {
                isResult.WriteStartElement(StringTable.GetResourceString(175194));

                if (QlmLicenseServiceRest.GetServerProperty(qlmContext, StringTable.GetResourceString(175152), !Settings.Default.enableUploadProducts))
                {
                    isResult.WriteError(QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(175131)), (int)EServerErrorCode.ISHOSTED_INTERNET_LICENSE);
                    return;
                }

                //--- Check license
                string activationKey = string.Empty;
                if (!QlmLicenseServiceRest.CheckLicense(isResult, out activationKey))
                    return;

                serializedArgs = string.Empty;
                errorMessage = string.Empty;
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eProductsXml, QlmLicenseServiceRest.GetAdminEncryptionKey(), StringTable.GetResourceString(175106), ref serializedArgs, ref errorMessage, out errorCode))
                {
                    isResult.WriteError(errorMessage, (int)errorCode);
                    return;
                }

                // The decoded XML from ValidateRequest is what gets imported, and overwrite is
                // always true on this path.
                ImportProducts(qlmContext, isResult, serializedArgs, updatedUtcDate, true);
            }
            catch (Exception exc)
            {
                LogEvent(qlmContext, StringTable.GetResourceString(175347), 350, QlmEventType.Error, StringTable.GetResourceString(175106), string.Empty, QlmExceptionHelper.FlattenException(exc));
                isResult.WriteError(exc, String.Format(QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(185190))), (int)EServerErrorCode.SERVER_EXCEPTION);
                return;
            }
            finally
            {
                isResult.WriteFullEndElement();
                result = isResult.GetResult();
            }
        }

        /// <summary>
        /// Returns the number of queries imported, or -1 when a gate, validation or the import
        /// itself fails, or when an exception is raised. The result string is assigned on every
        /// path.
        /// </summary>
        public static int UploadQueries(QlmContext qlmContext, string eQueriesXml, out string result)
        {
            string serializedArgs = null;
            string errorMessage = null;
            EServerErrorCode errorCode;
            string importError = null;
            result = string.Empty;
            Brilanor.IsResult isResult = new Brilanor.IsResult();
            // Starts at -1 so the value returned after the catch block still signals failure.
            int queryCount = -1;
            try
            {
                isResult.WriteStartElement(StringTable.GetResourceString(185309));

                if (!QlmLicenseServiceRest.GetServerProperty(qlmContext, StringTable.GetResourceString(185284), true))
                {
                    isResult.WriteError(QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(184667)), (int)EServerErrorCode.ISHOSTED_INTERNET_LICENSE);
                    return -1;
                }

                //--- Check license
                string activationKey = string.Empty;
                if (!QlmLicenseServiceRest.CheckLicense(isResult, out activationKey))
                    return -1;

                serializedArgs = string.Empty;
                errorMessage = string.Empty;
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eQueriesXml, QlmLicenseServiceRest.GetAdminEncryptionKey(), StringTable.GetResourceString(184643), ref serializedArgs, ref errorMessage, out errorCode))
                {
                    isResult.WriteError(errorMessage, (int)errorCode);
                    return -1;
                }

                XmlDocument queriesDoc = new XmlDocument();
                queriesDoc.PreserveWhitespace = true;
                // With no resolver, the parser does not fetch external resources that the uploaded
                // document refers to.
                queriesDoc.XmlResolver = null;
                queriesDoc.LoadXml(serializedArgs);

                // A positive count means queries were imported, 0 means none were, and -1 comes
                // with importError describing why.
                queryCount = ImportQueriesFromXml(qlmContext, queriesDoc, StringTable.GetResourceString(184629), out importError);
                if (queryCount > 0)
                {
                    isResult.WriteResult(String.Format(QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(184615)), queryCount));
                    try
                    {
                        DbInfoTableAdapter dbInfoAccessor = new DbInfoTableAdapter();
                        dbInfoAccessor.Connection.ConnectionString = qlmContext.ConnectionString;
                        dbInfoAccessor.SetSearchesLastUpdate(DateTime.UtcNow);
                        Global.RefreshServerInfo = true;
                    }
                    catch
                    {
                    }
                }
                else if (queryCount == 0)
                {
                    isResult.WriteResult(QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(184792)));
                }
                else if (queryCount == -1)
                {
                    isResult.WriteError(importError);
                }
            }
            catch (Exception exc)
            {
                LogEvent(qlmContext, StringTable.GetResourceString(184757), 6200, QlmEventType.Error, StringTable.GetResourceString(184643), string.Empty, QlmExceptionHelper.FlattenException(exc));
                isResult.WriteError(exc, String.Format(QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(184719))), (int)EServerErrorCode.SERVER_EXCEPTION);
            }
            finally
            {
                isResult.WriteFullEndElement();
                result = isResult.GetResult();
            }
            return queryCount;
        }

        public static void DownloadServerProperties(QlmContext qlmContext, string eFilter, ref string dataSet, out string result)
        {
            string filter = string.Empty;
            dataSet = string.Empty;
            result = string.Empty;
            Brilanor.IsResult isResult = new Brilanor.IsResult();
            try
            {
                isResult.WriteStartElement(StringTable.GetResourceString(186345));

                if (!Settings.Default.enableViewServerProperties)
                {
                    isResult.WriteError(QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(186738)), (int)EServerErrorCode.ISHOSTED_INTERNET_LICENSE);
                    return;
                }

                string tableName = StringTable.GetResourceString(187501);
                string errorMessage = string.Empty;
                EServerErrorCode errorCode;
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eFilter, QlmLicenseServiceRest.GetAdminEncryptionKey(), StringTable.GetResourceString(187484), ref filter, ref errorMessage, out errorCode))
                {
                    isResult.WriteError(errorMessage, (int)errorCode);
                    return;
                }

                // On a demo server a configured extra filter is always added: with no client
                // filter it follows a fixed resource prefix, and otherwise it is joined to the
                // client's filter by a resource separator.
                if (Settings.Default.demoLicenseServer)
                {
                    if (!string.IsNullOrEmpty(Settings.Default.demoLicenseServer_ServerProperties_Filter))
                    {
                        if (string.IsNullOrEmpty(filter))
                            filter = StringTable.GetResourceString(187395);
                        else
                            filter = filter + StringTable.GetResourceString(187611);
                        filter = filter + Settings.Default.demoLicenseServer_ServerProperties_Filter;
                    }
                }

                // Fills dataSet and assigns result, but the finally block then replaces result
                // with isResult.GetResult(), so only what was written into isResult reaches the
                // caller.
                QlmLicenseServiceRest.GetDataSetWithWriter(qlmContext, tableName, filter, isResult, ref dataSet, out result);

                // When password values are stored encrypted, dataSet is rewritten in place before
                // it is returned.
                if (Settings.Default.encryptServerPropertiesPasswordValues)
                    DecryptPropertiesXml(qlmContext, ref dataSet);
            }
            catch (Exception exc)
            {
                // The filter is included so the logged error shows which query failed; it is empty
                // if the exception came before validation set it.
                string err = String.Format(StringTable.GetResourceString(187566), filter, QlmExceptionHelper.FlattenException(exc));
                LogEvent(qlmContext, StringTable.GetResourceString(181110), 2165, QlmEventType.Error, StringTable.GetResourceString(187484), string.Empty, err);
                isResult.WriteError(exc, String.Format(QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(181092))), (int)EServerErrorCode.SERVER_EXCEPTION);
                return;
            }
            finally
            {
                isResult.WriteFullEndElement();
                result = isResult.GetResult();
            }
        }

        /// <summary>
        /// Neither a settings gate nor a license check applies here. The decoded activation key
        /// selects one key's computer properties, or every key's when it is empty, and the
        /// serialized data is returned through eDataSet, encrypted when encryptArgs is set.
        /// </summary>
        public static void DownloadComputerProperties(QlmContext qlmContext, string eActivationKey, ref string eDataSet, out string result)
        {
            string activationKey = string.Empty;
            eDataSet = string.Empty;
            result = string.Empty;
            Brilanor.IsResult isResult = new Brilanor.IsResult();
            try
            {
                isResult.WriteStartElement(StringTable.GetResourceString(181121));

                string errorMessage = string.Empty;
                EServerErrorCode errorCode;
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmLicenseServiceRest.GetAdminEncryptionKey(), StringTable.GetResourceString(193468), ref activationKey, ref errorMessage, out errorCode))
                {
                    isResult.WriteError(errorMessage, (int)errorCode);
                    return;
                }

                QlmComputerPropertyMgr propertyMgr = new QlmComputerPropertyMgr(qlmContext);
                DataSet propertiesDs;
                // An empty or missing key after decoding means the properties of all computers are
                // exported.
                if (string.IsNullOrEmpty(activationKey))
                    propertiesDs = propertyMgr.DbGetAllComputerProperties();
                else
                    propertiesDs = propertyMgr.DbGetComputerProperties(activationKey);

                string propertiesXml = DataSetToXml(qlmContext, propertiesDs);
                // The admin encryption key and the context's choice of encryption scheme are the
                // same ones used to validate requests, so the caller decodes with the key it used
                // to send.
                if (!Settings.Default.encryptArgs)
                    eDataSet = propertiesXml;
                else
                    eDataSet = QlmApp.EncryptData(propertiesXml, QlmLicenseServiceRest.GetAdminEncryptionKey(), QlmLicenseServiceRest.GetUseNewEncryption(qlmContext));

                isResult.WriteResult(QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(193035)));
            }
            catch (Exception exc)
            {
                // activationKey is still empty if the exception came before ValidateRequest
                // decoded it.
                string err = String.Format(StringTable.GetResourceString(195176), activationKey, QlmExceptionHelper.FlattenException(exc));
                LogEvent(qlmContext, StringTable.GetResourceString(195080), 5950, QlmEventType.Error, StringTable.GetResourceString(193468), string.Empty, err);
                isResult.WriteError(exc, String.Format(QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(195226))), (int)EServerErrorCode.SERVER_EXCEPTION);
                return;
            }
            finally
            {
                isResult.WriteFullEndElement();
                result = isResult.GetResult();
            }
        }
    }
}
