/*
 * Nested inside QlmFloatingLicenseMgr, this pairs a string key with a string value in writable
 * fields.
 */
using System.Security.Cryptography;
using QlmAspService;

namespace QlmLicenseLib
{
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {

        internal class FloatingEntry
        {
            public string Key;
            public string Value;

            /// <summary>
            /// Takes the key first, then the value.
            /// </summary>
            public FloatingEntry(string key, string value)
            {
                Value = value;
                Key = key;
            }
        }
    }
}
