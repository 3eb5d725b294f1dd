// Stand-in for a hidden value: the server's data key, which the server's files name and no
// file holds (QlmDbUtils, QlmApp, QlmProductMgr: mf, Misc; QlmKeysManager; QlmServerPropertyMgr: SerialNumberInfo).
// Like the string-lookup stand-ins, each member returns its key: phk its own name, phl the seed it is given.
namespace QlmLicenseLib
{
    public static class mf
    {
        public static string phk() => "phk";

        public static string phl(string seed) => seed;
    }

    public static class Misc
    {
        public static string GetCombinedNumberString() => mf.phl(mf.phk());
    }

    public static class SerialNumberInfo
    {
        public static string Key() => mf.phk();

        public static string Signature(string key) => mf.phl(key);
    }
}
