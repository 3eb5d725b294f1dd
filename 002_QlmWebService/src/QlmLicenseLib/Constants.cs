// Stand-in of a hidden value: the identifier of one product of the maker's
// that QlmProductMgr repairs when it loads the products file. No file holds it; it is returned as its own name, so
// no product of this code base matches it. Named only by the server, so built with it.
namespace QlmLicenseLib
{
    public static partial class Constants
    {
        public const string EmailManagementID = nameof(EmailManagementID);
    }
}
