/*
 * Describes RSA PKCS#1 v1.5 signatures over SHA-256, naming the key, digest, formatter and
 * deformatter classes by their type names. Only CreateDeformatter, which verifies signatures, is
 * overridden.
 */
using System.Security.Cryptography;

namespace IsUtils
{
    public class RsaPkCs1Sha256SignatureDescription : SignatureDescription
    {
        public RsaPkCs1Sha256SignatureDescription()
        {
            KeyAlgorithm = "System.Security.Cryptography.RSACryptoServiceProvider";
            DigestAlgorithm = "System.Security.Cryptography.SHA256Managed";
            FormatterAlgorithm = "System.Security.Cryptography.RSAPKCS1SignatureFormatter";
            DeformatterAlgorithm = "System.Security.Cryptography.RSAPKCS1SignatureDeformatter";
        }

        public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key)
        {
            // The deformatter is created by name through CryptoConfig from the string set in the
            // constructor, so changing that string changes the class created here.
            AsymmetricSignatureDeformatter item = (AsymmetricSignatureDeformatter)CryptoConfig.CreateFromName(DeformatterAlgorithm);
            item.SetKey(key);
            // This must match the SHA-256 digest named in the constructor; otherwise verification
            // compares digests of different algorithms.
            item.SetHashAlgorithm("SHA256");

            return item;
        }
    }
}
