using System.Security.Cryptography;

namespace IsUtils
{
    /// <summary>
    /// Provides RSA PKCS#1 SHA-256 signature verification description for XML digital signatures.
    /// Handles the creation of signature deformatters with the appropriate hash algorithm.
    /// </summary>
    public class RsaPkCs1Sha256SignatureDescription : SignatureDescription
    {
        /// <summary>
        /// Initializes a new instance of the RsaPkCs1Sha256SignatureDescription class.
        /// Sets the key, digest, formatter and deformatter algorithms.
        /// </summary>
        public RsaPkCs1Sha256SignatureDescription()
        {
            // The algorithm names come from resource strings, so CryptoConfig resolves whatever
            // text the resources hold.
            this.KeyAlgorithm = IDS.rstrGGSEC_RSASIG_RSA_PKCS1;
            this.DigestAlgorithm = IDS.rstrGGSEC_RSASIG_SHA256;
            this.FormatterAlgorithm = IDS.rstrGGSEC_RSASIG_RSA_PKCS1;
            this.DeformatterAlgorithm = IDS.rstrGGSEC_RSASIG_RSA_PKCS1_DEFORMATTER;
        }

        /// <summary>
        /// Creates and returns an RSA PKCS#1 signature deformatter for verifying XML signatures.
        /// </summary>
        /// <param name="key">The asymmetric key (must be RSA) to use for signature verification.</param>
        /// <returns>An AsymmetricSignatureDeformatter configured for RSA PKCS#1 signature verification.</returns>
        public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key)
        {
            // CryptoConfig.CreateFromName returns null for a name it does not know, and the cast
            // is unchecked for that; the next line then throws.
            AsymmetricSignatureDeformatter item = (AsymmetricSignatureDeformatter)CryptoConfig.CreateFromName(this.DeformatterAlgorithm);
            item.SetKey(key);
            // The hash algorithm must match DigestAlgorithm, or verification compares against the
            // wrong digest.
            item.SetHashAlgorithm(IDS.rstrGGSEC_RSASIG_SHA256);

            return item;
        }
    }
}
