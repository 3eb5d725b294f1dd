/*
 * Builds the reply to a product-information request as a string made by an IsResult writer, and
 * forwards dataset updates to the extended routine. GetProductInfo opens a root element, validates
 * the request, reads matching product rows through a table adapter bound to the context's
 * connection string, and writes one ProductData element per row. Its finally block closes the root
 * and assigns the output on every path, including early return and exception.
 */
using System;
using Brilanor;
using QlmCryptograph;
using QlmLicenseLib;
using CalneLio;
using System.IO.Compression;
using CalneLio.ProductsDsTableAdapters;
using System.Data.SqlClient;
using DataLayer;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        public static void GetProductInfo(QlmServerHelper.QlmContext qlmContext, string eProductName, int productID, int major, int minor, out string result)
        {
            IsResult isResult = new IsResult();

            try
            {
                // Opened before any check so that the finally block's closing call always has a
                // matching start element.
                isResult.WriteStartElement(QlmRestService.QlmLicenseServiceRest.GetResource("GETPRODUCTINFORESULT"));

                string eVersion = string.Empty, errMsg = string.Empty;
                EServerErrorCode nErrorCode;

                // On failure, errMsg and nErrorCode are filled in by ValidateRequest; the return
                // still runs finally, so the error sits inside the closed root.
                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eProductName, QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(), "GetProductInfo", ref eVersion, ref errMsg, out nErrorCode))
                {
                    isResult.WriteError(errMsg, (int)nErrorCode);
                    return;
                }

                // Adapters
                ProductsTableAdapter prodTableAdapter = new ProductsTableAdapter();
                // Set on each call so the query runs against the database of this request's
                // context.
                prodTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                // Zero matching rows leave the result with only the empty root element.
                ProductsDs.ProductsDataTable prodTable = prodTableAdapter.GetProductInfo(productID, major, minor);
                foreach (ProductsDs.ProductsRow productsRow in prodTable)
                {
                    isResult.WriteStartElement("ProductData");
                    isResult.WriteStartElement("ReleaseDate");
                    // The "U" pattern gives the universal full date and time, and the fixed en-US
                    // culture keeps month and day names the same whatever the server's culture.
                    isResult.WriteString(productsRow.ReleaseDate.ToString("U", System.Globalization.CultureInfo.GetCultureInfo("en-US")));
                    isResult.WriteFullEndElement();
                    // NULL (a product as its upload leaves it) reads as empty, as QlmProductMgr reads these columns.
                    isResult.WriteResultEx("Features", Convert.ToString(productsRow["Features"]));
                    isResult.WriteResultEx("LatestVersion", Convert.ToString(productsRow["LatestVersion"]));
                    isResult.WriteResultEx("LatestVersionUrl", Convert.ToString(productsRow["LatestVersionUrl"]));
                    isResult.WriteResultEx("LatestVersionNotes", Convert.ToString(productsRow["LatestVersionNotes"]));
                    // A null Data column is left out entirely, unlike the four fields above, which
                    // are written as empty.
                    if (!productsRow.IsProductDataNull())
                        isResult.WriteResultEx("Data", productsRow.ProductData);
                    isResult.WriteFullEndElement();//<ProductData>
                }
            }
            catch (Exception ex)
            {
                // The exception is logged before it is written into the reply with code 3000.
                QlmLicenseService.LogEvent(qlmContext, "E3047", EventLogItems.GetProductInfo, QlmEventType.Error, "GetProductInfo", string.Empty, ex.ToString());
                isResult.WriteError(ex, string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("CUSTOMERNUMBERINVALID")), 3000);
            }
            finally
            {
                isResult.WriteFullEndElement();//GETPRODUCTINFORESULT
                result = isResult.GetResult();
            }
        }

        public static void UpdateDataSet(QlmServerHelper.QlmContext qlmContext, string eTable, byte[] compressedDataSet, out string result)
        {
            // Passes false for UpdateDataSetEx's extra flag; everything else goes through
            // unchanged.
            UpdateDataSetEx(qlmContext, eTable, compressedDataSet, false, out result);
        }
    }
}
