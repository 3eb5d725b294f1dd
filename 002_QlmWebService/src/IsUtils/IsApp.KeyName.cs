// Member of IsUtils.IsApp that the server's QlmApp calls (the registry path KEY_NAME\MANUFACTURER_NAME\PRODUCT_NAME
// under HKLM) and no copy of the class holds; written from its callers.
namespace IsUtils
{
    public partial class IsApp
    {
        public const string KEY_NAME = @"Software";
    }
}
