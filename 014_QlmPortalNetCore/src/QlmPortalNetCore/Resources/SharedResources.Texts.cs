// Written for the build: the SharedResources texts that the portal page reads by name and the designer file does
// not hold; each reads the entry of its own name like GetString (the name itself when the resources lack it).
namespace QlmPortalNetCore.Resources
{
    public static partial class SharedResources
    {
        public static string ConfirmDeletedCustomer => GetString(nameof(ConfirmDeletedCustomer));
        public static string ConfirmDeletedItem => GetString(nameof(ConfirmDeletedItem));
        public static string EmailIsRequired => GetString(nameof(EmailIsRequired));
        public static string ErrorDeletingCustomer => GetString(nameof(ErrorDeletingCustomer));
        public static string ErrorDeletingItem => GetString(nameof(ErrorDeletingItem));
        public static string License => GetString(nameof(License));
    }
}
