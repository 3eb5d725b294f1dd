/*
 * Imports product definitions from uploaded XML into the products table and reports the outcome
 * through the response object. ImportProducts parses the document and stops early if it holds no
 * product nodes; in overwrite mode it then clears every stored product. For each product node it
 * reads the attributes and a status. Outside overwrite mode it asks ProcessProduct whether the
 * stored row with the same product ID, major and minor version may be replaced, which needs a
 * matching unique ID and an older stored modified date, and ProcessProduct deletes that row when
 * allowed. The product is then removed or inserted according to its status, after which the upload
 * date and date format are saved, queries in the document are imported, and a summary is reported
 * and audited when anything was inserted.
 */
using IsUtils;
using QlmRestService;
using CalneLio.ProductsDsTableAdapters;
using QlmWebService.Properties;
using System.Xml;
using static IsUtils.IsXmlUtils;
using static QlmRestService.QlmLicenseServiceRest;
using static QlmServerUtils.QlmAuditTrailMgr;
using static QlmServerUtils.QlmProduct;
using static CalneLio.ProductsDs;
using static QlmWebService.Global;

namespace QlmLicenseServer
{
    /// <summary>
    /// Contains methods for uploading products.
    /// </summary>
    public partial class QlmLicenseService
    {
        #region Private Methods

        /// <summary>
        /// Checks an uploaded product against the stored one and removes the stored one when it is to be replaced.
        /// </summary>
        /// <param name="productName">The name of the product to upload.</param>
        /// <param name="productID">The ID of the product to upload.</param>
        /// <param name="majorVersion">The major version of the product to upload.</param>
        /// <param name="minorVersion">The minor version of the product to upload.</param>
        /// <param name="uniqueID">The uniqueID of the product to upload.</param>
        /// <param name="modifiedDate">The modified date of the product to upload.</param>
        /// <param name="overwrite">If true, the unique ID and modified date of the stored product are not checked.</param>
        /// <param name="status">The status of the product.</param>
        /// <param name="errorMessage">Out: If the product could not be added, this is the reason.</param>
        /// <returns>True if the product is to be stored.</returns>
        static bool ProcessProduct(
            QlmServerHelper.QlmContext qlmContext,
            string productName,
            int productID,
            string majorVersion,
            string minorVersion,
            string uniqueID,
            DateTime? modifiedDate,
            bool overwrite,
            EProductStatus status,
            out string errorMessage)
        {
            // Set first so that every return path leaves a defined message, including the early
            // return from the date check. An empty message tells the caller the product was
            // declined without an error to report.
            errorMessage = string.Empty;

            try
            {
                // Logs the request at full-debug level before any database work, so a later
                // failure still has the inputs recorded.
                LogEvent(
                    qlmContext,
                    QlmLicenseServiceLog,
                    5674,
                    QlmLicenseLib.QlmEventType.FullDebug,
                    uploadProductInfoSource,
                    string.Empty,
                    Tx(TxLtProductsUploadProductInfo,
                        productID,
                        majorVersion,
                        minorVersion,
                        overwrite,
                        uniqueID,
                        modifiedDate));

                // This adapter is used only for the final delete below; the stored row itself is
                // looked up through GetProductRow, which is given qlmContext.
                ProductsTableAdapter productsTableAdapter = new();
                productsTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                // The lookup key is the product ID plus the major and minor version. The name and
                // unique ID are not part of it, so uploads with different names but the same three
                // values target the same row.
                ProductsRow? productsRow = GetProductRow(qlmContext, productID, majorVersion, minorVersion);

                // A missing row is only logged and execution continues: the null row takes the
                // else branch below and then reaches the final check on deleted status.
                if (productsRow == null)
                {
                    LogEvent(
                        qlmContext,
                        QlmLicenseServiceLog,
                        5675,
                        QlmLicenseLib.QlmEventType.Error,
                        uploadProductInfoSource,
                        string.Empty,
                        Tx(TxLtRowNotFound,
                            productID,
                            majorVersion,
                            minorVersion));
                }

                // Replacement checks run only when overwrite is false and a stored row exists; in
                // every other case control goes to the unconditional delete path.
                if (!overwrite && productsRow != null)
                {
                    string localUniqueID = string.Empty;

                    if (!productsRow.IsUniqueIDNull())
                    {
                        localUniqueID = productsRow.UniqueID;

                        // The comparison is ordinal and case-sensitive against the trimmed
                        // uploaded value, so an empty uploaded ID against a stored non-empty ID
                        // also rejects the product.
                        if (uniqueID != localUniqueID)
                        {
                            errorMessage = Tx(QlmLicenseServiceRest.GetResource(TxProductUniqueIDMismatch),
                                productName,
                                majorVersion,
                                minorVersion);
                            return false;
                        }
                    }
                    else
                    {
                        // A stored row with no unique ID cannot be matched, so this check lets the
                        // upload through and only notes it in the log.
                        LogEvent(
                            qlmContext,
                            QlmLicenseServiceLog,
                            5680,
                            QlmLicenseLib.QlmEventType.Information,
                            uploadProductInfoSource,
                            string.Empty,
                            Tx(TxLtNoUniqueID,
                                productID,
                                majorVersion,
                                minorVersion));
                    }

                    // If the stored date is null, both date comparisons are skipped and the row
                    // will be replaced. An upload with a null modified date likewise passes both
                    // comparisons below.
                    if (!productsRow.IsModifiedDateNull())
                    {
                        DateTime rowModifiedDate = productsRow.ModifiedDate;
                        DateTime? inputModifiedDate = modifiedDate;

                        // Equal dates mean the upload carries nothing newer, so the row is kept
                        // and the product is declined, except that a Deleted product returns true
                        // and the caller deletes it. Example: stored and uploaded both 10:00 with
                        // status Valid gives false with an empty message, which the caller counts
                        // as skipped.
                        if (inputModifiedDate != null && rowModifiedDate == inputModifiedDate.Value)
                        {
                            LogEvent(
                                qlmContext,
                                QlmLicenseServiceLog,
                                5685,
                                QlmLicenseLib.QlmEventType.Information,
                                uploadProductInfoSource,
                                string.Empty,
                                Tx(TxLtDateNotUpdated,
                                    productID,
                                    majorVersion,
                                    minorVersion));

                            return status == EProductStatus.Deleted;
                        }
                        else
                        {
                            rowModifiedDate = productsRow.ModifiedDate;
                            inputModifiedDate = modifiedDate;

                            // A stored date equal to or later than the uploaded one means the
                            // server copy is newer, so the product is rejected with a message.
                            // Example: stored 12:00 and uploaded 11:00 gives false, while stored
                            // 11:00 and uploaded 12:00 falls through to the delete below and
                            // returns true.
                            if (inputModifiedDate != null && rowModifiedDate >= inputModifiedDate.Value)
                            {
                                LogEvent(
                                    qlmContext,
                                    QlmLicenseServiceLog,
                                    5690,
                                    QlmLicenseLib.QlmEventType.FullDebug,
                                    uploadProductInfoSource,
                                    string.Empty,
                                    Tx(TxLtDeletingOldProductInfo,
                                        productID,
                                        majorVersion,
                                        minorVersion,
                                        $"{productsRow.ModifiedDate:F}",
                                        modifiedDate));

                                // A non-empty message makes the caller count this product as
                                // declined with a message and report it with error code 222.
                                errorMessage = Tx(QlmLicenseServiceRest.GetResource(TxProductServerVersionNewer),
                                    productName,
                                    majorVersion,
                                    minorVersion);
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    // Reached when overwrite is set or no stored row exists; no unique ID or date
                    // check is made on this path.
                    LogEvent(
                        qlmContext,
                        QlmLicenseServiceLog,
                        5695,
                        QlmLicenseLib.QlmEventType.Information,
                        uploadProductInfoSource,
                        string.Empty,
                        Tx(TxLtDeletePreviousRegardlessPid,
                            productID,
                            majorVersion,
                            minorVersion));
                }

                // The stored row is deleted only after every check has passed, so a rejected
                // product leaves the stored version in place. The new row is inserted later by the
                // caller.
                if (productsRow != null)
                {
                    productsTableAdapter.DeleteProduct(productID, majorVersion, minorVersion);
                }
                else if (status == EProductStatus.Deleted
                || status == EProductStatus.DeletedUploaded)
                {
                    // With no stored row, a deletion status has nothing to remove, so false is
                    // returned with an empty message. A Valid product with no stored row returns
                    // true so that it can be inserted.
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception here declines only this product. Its text becomes the error
                // message, which the caller reports as a per-product error instead of ending the
                // import.
                LogEvent(
                    qlmContext,
                    QlmLicenseServiceLog,
                    5700,
                    QlmLicenseLib.QlmEventType.Error,
                    uploadProductInfoSource,
                    string.Empty,
                    Tx(TxLtTypeProcessingError,
                        productID,
                        majorVersion,
                        minorVersion,
                        ex.Message));

                errorMessage = ex.Message;
                return false;
            }

            // True means the stored row, if any, is already gone, and the caller should delete or
            // insert according to status.
            return true;
        }

        /// <summary>
        /// Processes an XML file of product information data.
        /// </summary>
        /// <param name="response">The result to which messages and errors are written.</param>
        /// <param name="productsXml">The XML data of the products.</param>
        /// <param name="updatedUtcDate">The UTC date of the upload.</param>
        /// <param name="overwrite">If true, all existing products are deleted before uploading.</param>
        static void ImportProducts(
            QlmServerHelper.QlmContext qlmContext,
            Brilanor.IsResult response,
            string productsXml,
            DateTime updatedUtcDate,
            bool overwrite)
        {
            // Failures not caught further in end in the outer catch, which stops the import at
            // that point. These include XML parse errors, a failed bulk delete and bad enabled or
            // visible values.
            try
            {
                // The whole uploaded XML text is written into this log entry, along with the date
                // and the overwrite flag.
                LogEvent(
                    qlmContext,
                    QlmLicenseServiceLog,
                    570,
                    QlmLicenseLib.QlmEventType.Information,
                    uploadProductInfoSource,
                    string.Empty,
                    Tx(TxLtBufferXmlUpdatedOverwrite,
                        updatedUtcDate,
                        overwrite,
                        productsXml));

                XmlDocument xmlDocument = new();
                xmlDocument.PreserveWhitespace = true;
                // With no resolver, external resources that the document references, such as an
                // external DTD, are not fetched while loading.
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(productsXml);

                // When product overwrite is disabled in settings, the import runs in overwrite
                // mode whatever the caller passed. The per-product checks in ProcessProduct are
                // then bypassed and every stored product is removed first.
                if (!Settings.Default.enableProductOverwrite)
                {
                    overwrite = true;
                }

                // This format is only passed on to SaveProductInfo; the product dates below are
                // parsed with fixed formats, not with it.
                string dateFormat = QrsDefaultDateFormat;

                XmlNode? dateFormatNode = xmlDocument.SelectSingleNode(IsLicenseServerDateFormat);
                if (dateFormatNode != null)
                {
                    // Any failure while reading the attribute is ignored, and the default format
                    // stays in effect.
                    try
                    {
                        XmlAttribute? xmlAttribute = dateFormatNode.Attributes?[IsDate];
                        if (xmlAttribute != null)
                        {
                            dateFormat = xmlAttribute.Value;
                        }
                    }
                    catch
                    {
                    }
                }

                XmlNodeList productNodes = xmlDocument.SelectNodes(QrsProduct)!;

                ProductsTableAdapter productsTableAdapter = new();
                productsTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                // This return comes before the bulk delete, so an upload with no product nodes
                // never clears the table, even in overwrite mode.
                if (productNodes.Count <= 0)
                {
                    response.WriteResult(QlmLicenseServiceRest.GetResource(TxProductInfoDataNoProducts));
                    return;
                }

                if (overwrite)
                {
                    try
                    {
                        // A failed bulk delete is logged and ends the import through the outer
                        // catch before any product is written.
                        productsTableAdapter.DeleteAllProducts();
                    }
                    catch (Exception ex)
                    {
                        LogEvent(
                            qlmContext,
                            QlmLicenseServiceLog,
                            575,
                            QlmLicenseLib.QlmEventType.Error,
                            uploadProductInfoSource,
                            string.Empty,
                            Tx(TxLtException, ex.Message));

                        throw;
                    }
                }

                // productCount sums the rows reported by the insert calls and removeCount counts
                // removed products. The third counter counts products declined with a message, and
                // productsSkippedCount counts products declined silently or with an unknown
                // status.
                int productCount = 0;
                int removeCount = 0;
                int separateVersionCouldNotBeDeletedCnt = 0;
                int productsSkippedCount = 0;

                foreach (XmlNode xmlNode in productNodes)
                {
                    // Missing attributes fall back to defaults, with 0 for the product ID, and
                    // text values are trimmed before lookup and storage.
                    int productID = GetInt32Attribute(xmlNode, QrsProductId, 0);
                    string productName = GetStringAttribute(xmlNode, QrsProductName, QrsDefaultProductName).Trim();
                    string majorVersion = GetStringAttribute(xmlNode, QrsMajorVersion, QrsDefaultMajorVersion).Trim();
                    string minorVersion = GetStringAttribute(xmlNode, QrsMinorVersion, QrsDefaultMinorVersion).Trim();
                    string uniqueID = GetStringAttribute(xmlNode, QrsUniqueId, IsString.IsConstEmpty).Trim();
                    // The modified date uses its own fixed format, and a null value passes both
                    // date checks in ProcessProduct.
                    DateTime? modifiedDate = ParseOptionalDate(xmlNode, QrsModified, QrsServerModifiedFormat);

                    // A product with no status attribute is treated as Valid and inserted.
                    EProductStatus status = EProductStatus.Valid;
                    string statusText = GetStringAttribute(xmlNode, QrsStatus, string.Empty);

                    if (!string.IsNullOrEmpty(statusText))
                    {
                        // The status is matched without regard to case; a product with an unknown
                        // status is skipped.
                        if (!Enum.TryParse(statusText, true, out status))
                        {
                            ++productsSkippedCount;
                            continue;
                        }
                    }

                    // The row is read before ProcessProduct runs, because ProcessProduct may
                    // delete it; removeCount below relies on this earlier state.
                    ProductsRow? productsRow = GetProductRow(qlmContext, productID, majorVersion, minorVersion);

                    // In overwrite mode the table has already been emptied, so products go
                    // straight to delete or insert with no version checks.
                    if (!overwrite)
                    {
                        if (!ProcessProduct(
                                qlmContext,
                                productName,
                                productID,
                                majorVersion,
                                minorVersion,
                                uniqueID,
                                modifiedDate,
                                overwrite,
                                status,
                                out string error))
                        {
                            // Only declines that carry a message are reported to the client, with
                            // error code 222. Silent declines, such as an unchanged modified date,
                            // are not shown.
                            if (IS.IsNotNullOrEmpty(error))
                            {
                                ++separateVersionCouldNotBeDeletedCnt;
                                response.WriteError(error, 222);
                            }

                            // A declined DeletedUploaded product is dropped without counting as
                            // skipped. Every other declined status adds one to the skipped count,
                            // including a Deleted product with no stored row.
                            if (status == EProductStatus.DeletedUploaded)
                            {
                                continue;
                            }
                            else
                            {
                                ++productsSkippedCount;
                                continue;
                            }
                        }
                    }

                    // Deletion statuses never insert. The product is deleted by its ID and
                    // versions even if ProcessProduct already removed it.
                    if (status == EProductStatus.Deleted
                    || status == EProductStatus.DeletedUploaded)
                    {
                        // A stored row that ProcessProduct already removed still counts as removed.
                        int removed = productsTableAdapter.DeleteProduct(productID, majorVersion, minorVersion);
                        // Example: if ProcessProduct removed the stored row, this delete returns
                        // 0, yet the earlier row still adds 1; when no row was found earlier, the
                        // adapter's return value is added.
                        removeCount += productsRow != null ? 1 : removed;

                        // Only Deleted produces a client message; a DeletedUploaded product is
                        // removed silently.
                        if (status == EProductStatus.Deleted)
                        {
                            response.WriteResult(Tx(QlmLicenseServiceRest.GetResource(TxProductUploadedIsDeleted),
                                productName,
                                majorVersion,
                                minorVersion));
                        }
                    }
                    else
                    {
                        // These attributes are read only for products being inserted. Absent ones
                        // become empty strings, and the release date uses its own fixed format.
                        string description = GetStringAttribute(xmlNode, QrsDescription, string.Empty).Trim();
                        string author = GetStringAttribute(xmlNode, QrsAuthor, string.Empty).Trim();
                        DateTime? releaseDate = ParseOptionalDate(xmlNode, QrsReleaseDate, QrsReleaseDateFormat);
                        string sku = GetStringAttribute(xmlNode, QrsSku, string.Empty).Trim();
                        string releaseCode = GetStringAttribute(xmlNode, QrsReleaseCode, string.Empty).Trim();
                        string webSiteUrl = GetStringAttribute(xmlNode, QrsWebSiteUrl, string.Empty).Trim();
                        string category = GetStringAttribute(xmlNode, QrsCategory, string.Empty).Trim();
                        string license = GetStringAttribute(xmlNode, QrsLicense, string.Empty).Trim();
                        string requirements = GetStringAttribute(xmlNode, QrsRequirements, string.Empty).Trim();
                        string price = GetStringAttribute(xmlNode, QrsPrice, string.Empty).Trim();
                        string price2 = GetStringAttribute(xmlNode, QrsPrice2, string.Empty).Trim();
                        string platform = GetStringAttribute(xmlNode, QrsPlatform, string.Empty).Trim();
                        string language = GetStringAttribute(xmlNode, QrsLanguage, string.Empty).Trim();
                        string price3 = GetStringAttribute(xmlNode, QrsPrice3, string.Empty).Trim();
                        string productProperties = GetStringAttribute(xmlNode, QrsProductProperties, string.Empty).Trim();
                        string registryKey = GetStringAttribute(xmlNode, QrsRegistryKey, string.Empty).Trim();
                        string productUrl = GetStringAttribute(xmlNode, QrsProductUrl, string.Empty).Trim();

                        LogEvent(
                            qlmContext,
                            QlmLicenseServiceLog,
                            1120,
                            QlmLicenseLib.QlmEventType.FullDebug,
                            uploadProductInfoSource,
                            string.Empty,
                            Tx(TxLtInsertingProduct,
                                productID,
                                productName,
                                majorVersion,
                                minorVersion,
                                description,
                                author,
                                releaseCode,
                                sku,
                                webSiteUrl,
                                category,
                                releaseDate,
                                platform,
                                language));

                        // A blank attribute is also replaced by the default. bool.Parse accepts
                        // only true or false in any letter case, so any other text throws and ends
                        // the whole import in the outer catch, keeping earlier inserts and
                        // skipping SaveProductInfo.
                        string enabledText = GetStringAttribute(xmlNode, QrsEnabled, QrsBoolDefault).Trim();
                        if (string.IsNullOrEmpty(enabledText))
                        {
                            enabledText = QrsBoolDefault;
                        }

                        bool enabled = bool.Parse(enabledText);

                        string visibleText = GetStringAttribute(xmlNode, QrsVisible, QrsBoolDefault).Trim();
                        if (string.IsNullOrEmpty(visibleText))
                        {
                            visibleText = QrsBoolDefault;
                        }

                        bool visible = bool.Parse(visibleText);

                        // If the extended insert throws for any reason, the shorter InsertProduct
                        // is tried, which stores no enabled, visible, product properties or
                        // registry key values. A failure there goes to the outer catch.
                        try
                        {
                            productCount += productsTableAdapter.InsertProduct2(
                                productID,
                                productName,
                                majorVersion,
                                minorVersion,
                                description,
                                author,
                                category,
                                sku,
                                releaseCode,
                                webSiteUrl,
                                releaseDate,
                                license,
                                requirements,
                                platform,
                                language,
                                price,
                                price2,
                                price3,
                                productUrl,
                                enabled,
                                visible,
                                modifiedDate,
                                uniqueID,
                                productProperties,
                                registryKey);
                        }
                        catch
                        {
                            productCount += productsTableAdapter.InsertProduct(
                                productID,
                                productName,
                                majorVersion,
                                minorVersion,
                                description,
                                author,
                                category,
                                sku,
                                releaseCode,
                                webSiteUrl,
                                releaseDate,
                                license,
                                requirements,
                                platform,
                                language,
                                price,
                                price2,
                                price3,
                                productUrl,
                                modifiedDate,
                                uniqueID);
                        }
                    }
                }

                // Runs only after the loop finishes without an exception, recording the upload
                // date and the document's date format.
                SaveProductInfo(
                    qlmContext,
                    updatedUtcDate,
                    dateFormat);

                // Queries in the same document are imported after the products, and the result of
                // that import is discarded.
                ImportQueriesFromXml(qlmContext, xmlDocument, QrsQueries, out _);

                // Success is reported only when at least one row was inserted; deletions alone
                // neither set RefreshProducts nor write an audit entry. Example: one insert, one
                // unknown status and one deletion give a message built from 1 inserted and 1
                // skipped.
                if (productCount > 0)
                {
                    RefreshProducts = true;

                    string infoString = Tx(QlmLicenseServiceRest.GetResource(TxProductInfoRetrieved),
                        productCount,
                        productsSkippedCount);

                    response.WriteResult(infoString);

                    WriteAuditTrail(
                        qlmContext,
                        infoString,
                        GetCallingUser(qlmContext),
                        EAuditTrailIdentifier.Server_Products_Uploaded);
                }
                else if (separateVersionCouldNotBeDeletedCnt == 0 && removeCount == 0)
                {
                    // Reached when nothing was inserted, removed or rejected with a message. If
                    // only removals or rejections happened, their per-product messages are the
                    // whole response.
                    response.WriteResult(QlmLicenseServiceRest.GetResource(TxProductInfoDataNoProducts));
                }
            }
            catch (Exception ex)
            {
                // Logs only the exception message, then returns the error to the client with the
                // no-products text and code 3000. Rows changed before the failure are kept.
                LogEvent(
                    qlmContext,
                    QlmLicenseServiceLog,
                    350,
                    QlmLicenseLib.QlmEventType.Error,
                    uploadProductInfoSource,
                    string.Empty,
                    ex.Message);

                response.WriteError(ex, QlmLicenseServiceRest.GetResource(TxProductInfoDataNoProducts), 3000);
            }
        }

        #endregion
    }
}
