// Members of IsUtils.IsCrypt that the server files call (QlmApp.EncryptData and the REST service's decryption of
// the data it returns) and no copy of the class holds; written from their callers. The newer form of Encrypt: the
// library's own copy of the class (IsLangResource) holds it as GetResource_New/SetResource_New, which the clients'
// new argument encryption calls (QlmWebServiceUtils.BuildEncryptedArgs).
namespace IsUtils
{
    public partial class IsCrypt
    {
        public static string Encrypt_New(string clearText, string password) => QlmLicenseLib.IsLangResource.GetResource_New(clearText, password);

        public static string Decrypt_New(string cipherText, string password) => QlmLicenseLib.IsLangResource.SetResource_New(cipherText, password);
    }
}
