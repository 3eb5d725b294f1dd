// Written for the build (no file of the code base holds them): members of QlmLicenseService that its pieces name and
// no piece declares, written from their callers: log sources, the attribute names of the products XML that
// UploadProductInfo reads (the products file's PRODUCTS/PRODUCT element with ID, Name, Major, Minor; its unique id and
// modified date under UniqueID and ModifiedDate, as QlmProductMgr.Save writes them), the texts of its log lines, and
// small text helpers.
using System;
using QlmServerHelper;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        private const string moduleName = "QlmLicenseService";
        internal const string EventSource = "QlmLicenseService";
        private const string QlmLicenseServiceLog = "QlmLicenseService";
        private const string uploadProductInfoSource = "UploadProductInfo";
        private const string IsLicenseServerDateFormat = "//DateFormat";
        private const string IsDate = "Format";
        private const string QrsProduct = "//PRODUCT";
        private const string QrsProductId = "ID";
        private const string QrsProductName = "Name";
        private const string QrsDefaultProductName = "";
        private const string QrsMajorVersion = "Major";
        private const string QrsDefaultMajorVersion = "1";
        private const string QrsMinorVersion = "Minor";
        private const string QrsDefaultMinorVersion = "0";
        private const string QrsUniqueId = "UniqueID";
        private const string QrsModified = "ModifiedDate";
        private const string QrsServerModifiedFormat = "yyyy-MM-dd HH:mm:ss";
        private const string QrsDefaultDateFormat = "yyyy-MM-dd HH:mm:ss";
        private const string QrsStatus = "Status";
        private const string QrsDescription = "Description";
        private const string QrsAuthor = "Author";
        private const string QrsReleaseDate = "ReleaseDate";
        private const string QrsReleaseDateFormat = "yyyy-MM-dd";
        private const string QrsSku = "Sku";
        private const string QrsReleaseCode = "ReleaseCode";
        private const string QrsWebSiteUrl = "WebSiteUrl";
        private const string QrsCategory = "Category";
        private const string QrsLicense = "License";
        private const string QrsRequirements = "Requirements";
        private const string QrsPrice = "Price";
        private const string QrsPrice2 = "Price2";
        private const string QrsPrice3 = "Price3";
        private const string QrsPlatform = "Platform";
        private const string QrsLanguage = "Language";
        private const string QrsProductProperties = "ProductProperties";
        private const string QrsRegistryKey = "RegistryKey";
        private const string QrsProductUrl = "ProductUrl";
        private const string QrsEnabled = "Enabled";
        private const string QrsVisible = "Visible";
        private const string QrsBoolDefault = "true";
        private const string QrsQueries = "//QUERIES/QUERY";
        private const string TxLtProductsUploadProductInfo = "Uploading product info: product {0} v{1}.{2}";
        private const string TxLtRowNotFound = "No product row for product {0} v{1}.{2}";
        private const string TxLtNoUniqueID = "Product {0} v{1}.{2} has no unique id";
        private const string TxLtDateNotUpdated = "Product {0} v{1}.{2}: date not updated";
        private const string TxLtDeletingOldProductInfo = "Deleting old product info of product {0} v{1}.{2}";
        private const string TxLtDeletePreviousRegardlessPid = "Deleting previous product info of {0}";
        private const string TxLtTypeProcessingError = "Error processing {0}: {1}";
        private const string TxLtBufferXmlUpdatedOverwrite = "Product info updated {0}, overwrite {1}: {2}";
        private const string TxLtException = "Exception: {0}";
        private const string TxLtInsertingProduct = "Inserting product {0} {1} v{2}.{3}";
        private const string TxProductUniqueIDMismatch = "ProductUniqueIDMismatch";
        private const string TxProductServerVersionNewer = "ProductServerVersionNewer";
        private const string TxProductInfoDataNoProducts = "ProductInfoDataNoProducts";
        private const string TxProductUploadedIsDeleted = "ProductUploadedIsDeleted";
        private const string TxProductInfoRetrieved = "ProductInfoRetrieved";

        private static string Tx(string format, params object[] args)
        {
            try { return string.Format(format ?? string.Empty, args); }
            catch (FormatException) { return format + " " + string.Join(", ", args); }
        }

        public static void LogEvent(QlmContext qlmContext, string source, uint eventID, QlmLicenseLib.QlmEventType type, string category, string user, string details)
            => LogEvent(qlmContext, source, (int)eventID, type, category, user, details);

        private static string exceptionMessage(Exception ex) => ex?.Message ?? string.Empty;
        private static string LogException(Exception ex) => ex?.ToString() ?? string.Empty;
        private static bool StrComp(string a, string b, StringComparison comparison) => string.Equals(a, b, comparison);
    }
}
