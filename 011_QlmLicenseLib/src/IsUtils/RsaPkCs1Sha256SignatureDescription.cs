/*
 * Describes RSA PKCS#1 signatures over SHA-256 as a SignatureDescription; the constructor names
 * the key, digest, formatter and deformatter classes by their full type names.
 */
using System.Security.Cryptography;

namespace IsUtils
{
    public class RsaPkCs1Sha256SignatureDescription : SignatureDescription
    {
        public RsaPkCs1Sha256SignatureDescription()
        {
            this.KeyAlgorithm = "System.Security.Cryptography.RSACryptoServiceProvider";
            this.DigestAlgorithm = "System.Security.Cryptography.SHA256Managed";
            this.FormatterAlgorithm = "System.Security.Cryptography.RSAPKCS1SignatureFormatter";
            this.DeformatterAlgorithm = "System.Security.Cryptography.RSAPKCS1SignatureDeformatter";
        }

        /// <summary>
        /// Builds the deformatter from DeformatterAlgorithm through CryptoConfig.CreateFromName,
        /// then binds the verification key and sets SHA256 as its hash.
        /// </summary>
        public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key)
        {
            var item = (AsymmetricSignatureDeformatter)CryptoConfig.CreateFromName(this.DeformatterAlgorithm);
            item.SetKey(key);
            item.SetHashAlgorithm("SHA256");
            return item;
        }
    }
}
