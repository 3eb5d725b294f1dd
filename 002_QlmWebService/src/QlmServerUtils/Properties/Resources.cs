// Written for part 002: QlmServerUtils.Properties.Resources, the texts that QlmServerUtils.QlmProductMgr names and no
// file holds (its resource file is missing), written from their uses: only the members called. The X* members are
// the licence-details line formats (plain text or HTML, as FormatX/FormatProp choose them).
namespace QlmServerUtils.Properties
{
    public static class Resources
    {
        public static string Saving => "Saving the products file {0}.";
        public static string UpdatingSchemaCompleted => "Updating the schema of {0} completed.";
        public static string Error_InformationRetrieved => "Error while reading the products information.";
        public static string Error_ClearingProductsList => "Error while clearing the products list.";
        public static string Error_FindingProduct => "Error while finding the product {0}.";
        public static string Error_FindingProductByUID => "Error while finding the product with the unique ID {0}.";
        public static string Error_RemovingProduct => "Error while removing the product.";
        public static string Error_DownloadingProductFromServer => "Error while downloading the products from the server: {0} ({1}) {2}";
        public static string UnableToFindProduct => "Unable to find the product {0}.";
        public static string ExceptionMsg => "Exception: {0}";
        /// <summary>The initiator of a save after deleted products were removed.</summary>
        public static string E150 => "QlmProductMgr.RemoveDeletedProducts";
        /// <summary>The initiator reported to the subscribers after deleted products were removed.</summary>
        public static string E160 => "QlmProductMgr.RemoveDeletedProducts";
        public static string E170 => "Error while adding the product.";
        /// <summary>The engine version shown when a licence carries none.</summary>
        public static string E100 => "1.0";
        /// <summary>A value line: label, value (plain text).</summary>
        public static string X1 => "{0} {1}\r\n";
        /// <summary>A value line: label, value (HTML).</summary>
        public static string X2 => "<b>{0}</b>: {1}<br/>";
        /// <summary>A heading (HTML).</summary>
        public static string X4 => "<br/><b>{0}</b><br/>";
        /// <summary>A heading (plain text).</summary>
        public static string X5 => "\r\n{0}\r\n";
        public static string X17 => "Computer ID";
        public static string X18 => "Computer name";
        public static string X19 => "Software version";
        public static string X20 => "Last licence check";
    }
}
