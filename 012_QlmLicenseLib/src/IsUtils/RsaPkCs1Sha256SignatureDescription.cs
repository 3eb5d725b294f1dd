using System.Security.Cryptography;

namespace IsUtils
{
    /// <summary>
    /// Describes RSA PKCS#1 v1.5 signatures over SHA-256, giving the algorithm types by name so
    /// CryptoConfig can create them; the key type by assembly-qualified name, as SignedXml looks it
    /// up with Type.GetType.
    /// </summary>
    public class RsaPkCs1Sha256SignatureDescription : SignatureDescription
    {
        /// <summary>
        /// Creates the RsaPkCs1Sha256SignatureDescription.
        /// </summary>
        public RsaPkCs1Sha256SignatureDescription()
        {
            KeyAlgorithm = typeof(RSACryptoServiceProvider).AssemblyQualifiedName;
            DigestAlgorithm = typeof(SHA256Managed).FullName;
            FormatterAlgorithm = typeof(RSAPKCS1SignatureFormatter).FullName;
            DeformatterAlgorithm = typeof(RSAPKCS1SignatureDeformatter).FullName;
        }

        /// <summary>
        /// Creates an RSAPKCS1SignatureDeformatter.
        /// </summary>
        /// <param name="key">The key to use with the deformatter.</param>
        /// <returns>An RSAPKCS1SignatureDeformatter.</returns>
        public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key)
        {
            var item = (AsymmetricSignatureDeformatter)CryptoConfig.CreateFromName(DeformatterAlgorithm);
            item.SetKey(key);
            // The hash is set by name after the key; the digest passed to the deformatter must be
            // a SHA-256 hash.
            item.SetHashAlgorithm(nameof(SHA256));

            return item;
        }
    }
}
