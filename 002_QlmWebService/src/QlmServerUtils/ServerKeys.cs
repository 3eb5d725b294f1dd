// Written for part 002: the server's own data key, which the server's files name and no file holds. It protects the
// products' private keys in the database and products file (QlmDbUtils, QlmApp, QlmProductMgr: mf, Misc), the
// private keys of saved key sets (QlmKeysManager) and the encrypted server properties (QlmServerPropertyMgr:
// SerialNumberInfo). Named only by the server, so built with it. phk gives the key's seed, phl turns a seed into the
// encryption key (a SHA-256 digest, Base64). This is not a licence key: no licence check reads it.
using System;
using System.Security.Cryptography;
using System.Text;

namespace QlmLicenseLib
{
    public static class mf
    {
        public static string phk() => "QlmServer data key 1";

        public static string phl(string seed) =>
            Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(seed ?? string.Empty)));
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
