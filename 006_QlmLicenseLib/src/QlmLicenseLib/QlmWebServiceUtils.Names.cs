// The names under which the QlmLicense pieces and QLM.Internal.LicenseCheck call the argument
// encryption of QlmWebServiceUtils (BuildEncryptedArgs / TryDecryptResponse in this copy; every copy
// names the pair differently). One pair of methods stands under all these names.
namespace QlmLicenseLib
{
    public partial class QlmWebServiceUtils
    {
        internal string Encrypt(string value, string key, System.Text.Encoding encoding) => BuildEncryptedArgs(value, key, encoding);
        internal string EncryptString(string value, string key, System.Text.Encoding encoding) => BuildEncryptedArgs(value, key, encoding);
        internal string EncryptStringHex(string value, string key, System.Text.Encoding encoding) => BuildEncryptedArgs(value, key, encoding);
        // LicenseCheck decodes a copied file with it ("decodeSource"): the decrypting direction.
        internal string a(string value, string key, System.Text.Encoding encoding)
        {
            string output = string.Empty, error = string.Empty;
            return TryDecryptResponse(value, key, encoding, ref output, ref error) ? output : value;
        }

        internal bool Decrypt(string value, string key, System.Text.Encoding encoding, ref string output, ref string error) => TryDecryptResponse(value, key, encoding, ref output, ref error);
        internal bool DecryptString(string value, string key, System.Text.Encoding encoding, ref string output, ref string error) => TryDecryptResponse(value, key, encoding, ref output, ref error);
        internal bool DecryptXmlString(string value, string key, System.Text.Encoding encoding, ref string output, ref string error) => TryDecryptResponse(value, key, encoding, ref output, ref error);
    }
}
