// Written for part 014: the labels QlmProducts.DescribeProduct puts before each product field. The server's
// QlmStringUtils (QlmRestService/ServiceNames.cs) holds none of them; each label is its own name.
namespace QlmPortal
{
    internal static class QlmStringUtils
    {
        public const string PRODUCT_ID_STR = "PRODUCT_ID_STR";
        public const string PRODUCT_MAJOR_VERSION_STR = "PRODUCT_MAJOR_VERSION_STR";
        public const string PRODUCT_MINOR_VERSION_STR = "PRODUCT_MINOR_VERSION_STR";
        public const string PRODUCT_ID_INT_STR = "PRODUCT_ID_INT_STR";
        public const string PRODUCT_ENCRYPTION_KEY = "PRODUCT_ENCRYPTION_KEY";
        public const string PRODUCT_NAME_STR = "PRODUCT_NAME_STR";
    }
}
