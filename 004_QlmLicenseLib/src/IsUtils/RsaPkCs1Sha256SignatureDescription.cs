/*
 * Describes a signature scheme by four algorithm names set in the constructor, and builds a
 * verifier from the deformatter name, keyed with the caller's key.
 */
using System.Security.Cryptography;

namespace IsUtils
{
	public class RsaPkCs1Sha256SignatureDescription : SignatureDescription
	{
		public RsaPkCs1Sha256SignatureDescription()
		{
			base.KeyAlgorithm = ik.a(327159);
			base.DigestAlgorithm = ik.a(327231);
			base.DeformatterAlgorithm = ik.a(327250);
			base.FormatterAlgorithm = ik.a(320885);
		}

		public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key)
		{
			AsymmetricSignatureDeformatter asymmetricSignatureDeformatter = (AsymmetricSignatureDeformatter)CryptoConfig.CreateFromName(base.DeformatterAlgorithm);
			asymmetricSignatureDeformatter.SetKey(key);
			// The hash algorithm is set on each new deformatter, so every verifier this method
			// returns uses it.
			asymmetricSignatureDeformatter.SetHashAlgorithm(ik.a(320951));
			return asymmetricSignatureDeformatter;
		}
	}
}
