/*
 * Describes a signature scheme for .NET signature checks whose key, digest, formatter and
 * deformatter algorithm names all come from ResourceStrings. CreateDeformatter builds the verifier
 * from those names.
 */
using System.Text;
using System.Security.Cryptography;

namespace PelreBex
{
    public class RsaPkCs1Sha256SignatureDescription : SignatureDescription
    {
        public RsaPkCs1Sha256SignatureDescription()
        {
            KeyAlgorithm = ResourceStrings.GetString(409325);
            DeformatterAlgorithm = ResourceStrings.GetString(409545);
            DigestAlgorithm = ResourceStrings.GetString(405663);
            FormatterAlgorithm = ResourceStrings.GetString(405706);
        }

        public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key)
        {
            // CryptoConfig resolves the deformatter type by name. It returns null for a name it
            // does not know, which then fails at SetKey.
            AsymmetricSignatureDeformatter item = (AsymmetricSignatureDeformatter)
				CryptoConfig.CreateFromName(DeformatterAlgorithm);
            item.SetKey(key);
            item.SetHashAlgorithm(ResourceStrings.GetString(405514));
            return item;
        }
    }
}
