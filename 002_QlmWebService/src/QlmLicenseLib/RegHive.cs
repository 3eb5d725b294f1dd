/*
 * Holds the predefined Windows hive handles passed to the registry calls.
 */
namespace QlmLicenseLib
{
    public static class RegHive
    {
        public static nuint HKEY_LOCAL_MACHINE = new ((nuint)0x80000002);
        public static nuint HKEY_CURRENT_USER = new ((nuint)0x80000001);
    }
}
