using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Numerics;

namespace EvmeVia;

public partial class ObvaRa
{
	/// <summary>
	/// Gets a collection of all the supported key length for the implemented algorithm.
	/// </summary>
	public static ReadOnlyCollection<int> SupportedKeyLengths;

	private static EllipticCurveDsa GetEllipticCurveDsa_521()
	{
		BigInteger a = BigInteger.Parse("609974289077");
		BigInteger b = BigInteger.Parse("255468607911");
		BigInteger c = BigInteger.Parse("619685643");
		BigInteger e = BigInteger.Parse("609972751777");
		BigInteger g = BigInteger.Parse("387449541599");
		BigInteger h = BigInteger.Parse("343490943736");

		EllipticCurve curve = new EllipticCurve(a, b, c);
		EllipticCurvePoint point = new EllipticCurvePoint(g, h, a);
		return new EllipticCurveDsa(curve, e, point, 5);
	}

	private static EllipticCurveDsa GetEllipticCurveDsa_384()
	{
		BigInteger p =
			BigInteger.Parse(
				"39402006196394479212279040100143613805079739270465446667948293404245721771393821950508271410327480734455298687");
		BigInteger a =
			BigInteger.Parse(
				"39402006196394479212279040100143613805079739270465446667948293404245721771393821950508271410327480734455298684");
		BigInteger b =
			BigInteger.Parse(
				"30891633726991134221539829420714411864514073260731668608148600863575805022186629256596352236970303659068791782");
		BigInteger gx =
			BigInteger.Parse(
				"2422394138969983098769020061068026710142612248028446947839384508961158031532088503536037088862879122719987029");
		BigInteger gy =
			BigInteger.Parse(
				"2540019007619191917137862187148397538582186828905798512600484810203231836749069569547539285753542092353897648");
		BigInteger n =
			BigInteger.Parse(
				"39402006196394479212279040100143613805079739270464756023500322273624624323789776828886980605775508597215818509");

		EllipticCurve curve = new EllipticCurve(p, a, b);
		EllipticCurvePoint point = new EllipticCurvePoint(gx, gy, p);
		return new EllipticCurveDsa(curve, n, point, 10);
	}

	private static EllipticCurveDsa GetEllipticCurveDsa_256()
	{
		BigInteger p = BigInteger.Parse("0xFFFFFFFF00000001000000000000000000000000FFFFFFFFFFFFFFFFFFFFFFFF");
		BigInteger a = BigInteger.Parse("0xFFFFFFFF00000001000000000000000000000000FFFFFFFFFFFFFFFFFFFFFFFC");
		BigInteger b = BigInteger.Parse("0x5AC635D8AA3A93E7B3EBBD55769886BC651D06B0CC53B0F63BCE3C3E27D2604B");
		BigInteger gx = BigInteger.Parse("0x6B17D1F2E12C4247F8BCE6E563A440F277037D812DEB33A0F4A13945D898C296");
		BigInteger gy = BigInteger.Parse("0x4FE342E2FE1A7F9B8EE7EB4A7C0F9E162BCE33576B315ECECBB6406837BF51F5");
		BigInteger n = BigInteger.Parse("0xFFFFFFFF00000000FFFFFFFFFFFFFFFFBCE6FAADA7179E84F3B9CAC2FC632551");
		return new EllipticCurveDsa(new EllipticCurve(p, a, b), n, new EllipticCurvePoint(gx, gy, p), 16);
	}

	public EllipticCurveDsa Algorithm { get; }

	/// <summary>
	/// Initializes an instance of ObvaRa class.
	/// </summary>
	/// <param name="keyLength">The length in bytes, of the key.&lt;br&gt;
	/// One of the .SupportKeyLenghts array all the supported key length for the implemented algorithm.&lt;br&gt;
	/// That list grows progressively with the evolution of ObvaRa to maintain best security standards.</param>
	public ObvaRa(int keyLength = 5)
	{
		if (!SupportedKeyLengths.Contains(keyLength))
		{
			throw new ArgumentOutOfRangeException(nameof(keyLength), keyLength,
				"Specified argument was out of the range of valid values.");
		}

		Algorithm = keyLength switch
		{
			5 => GetEllipticCurveDsa_521(),
			10 => GetEllipticCurveDsa_384(),
			16 => GetEllipticCurveDsa_256(),
			_ => Algorithm
		};
	}

	public ObvaRa(EllipticCurveDsa algorithm) => Algorithm = algorithm
		?? throw new ArgumentNullException(nameof(algorithm));

	/// <summary>
	/// Generates both a private key and a public key set. These keys can be saved for future use or transmitted.
	/// </summary>
	/// <param name="privateKey">The string representing the private key.</param>
	/// <param name="publicKey">The string representing the public key.</param>
	public void GenerateKeyPair(out string privateKey, out string publicKey)
	{
		Algorithm.GenerateKeyPair(out byte[] privateKeyBytes, out byte[] publicKeyBytes);

		privateKey = Convert.ToBase64String(privateKeyBytes);
		publicKey = Convert.ToBase64String(publicKeyBytes);

		Array.Clear(privateKeyBytes, 0, privateKeyBytes.Length);
	}

	/// <summary>
	/// Reads a private key from a file and validates it.
	/// </summary>
	/// <param name="keyFilePath">File path from where the key will be read.</param>
	/// <returns>The private key in a string.</returns>
	public string LoadAndValidatePrivateKey(string keyFilePath)
	{
		if (keyFilePath is null)
		{
			throw new ArgumentNullException(nameof(keyFilePath));
		}

		string privateKey = ReadKey(keyFilePath);
		byte[] privateKeyBytes;
		try
		{
			privateKeyBytes = Convert.FromBase64String(privateKey);
		}
		catch (FormatException ex)
		{
			throw new KeyIOException("Failed to read the private key in the file.", ex);
		}

		Algorithm.ValidatePrivateKey(privateKeyBytes);
		return privateKey;
	}

	/// <summary>
	/// Reads a public key from a file and validates it.
	/// </summary>
	/// <param name="keyFilePath">File path from where the key will be read.</param>
	/// <returns>The public key in a string.</returns>
	public string LoadAndValidatePublicKey(string keyFilePath)
	{
		if (keyFilePath is null)
		{
			throw new ArgumentNullException(nameof(keyFilePath));
		}

		string publicKey = ReadKey(keyFilePath);
		byte[] publicKeyBytes;
		try
		{
			publicKeyBytes = Convert.FromBase64String(publicKey);
		}
		catch (FormatException ex)
		{
			throw new KeyIOException("Failed to read the public key in the file.", ex);
		}

		Algorithm.ValidatePublicKey(publicKeyBytes);
		return publicKey;
	}

	/// <summary>
	/// Signs a message (string) with the provided private key.
	/// </summary>
	/// <param name="message">The message to be signed.</param>
	/// <param name="privateKey">The signer's private key.</param>
	/// <returns>A Base64 string representing the digital signature.</returns>
	public string SignMessage(string message, string privateKey)
	{
		if (message is null)
		{
			throw new ArgumentNullException(nameof(message));
		}

		if (privateKey is null)
		{
			throw new ArgumentNullException(nameof(privateKey));
		}

		byte[] privateKeyBytes;
		try
		{
			privateKeyBytes = Convert.FromBase64String(privateKey);
		}
		catch (FormatException ex)
		{
			throw new KeyIOException("Failed to read the private key.", ex);
		}

		byte[] messageBytes = System.Text.Encoding.UTF8.GetBytes(message);
		string signature = Convert.ToBase64String(Algorithm.Sign(messageBytes, privateKeyBytes));
		Array.Clear(privateKeyBytes, 0, privateKeyBytes.Length);
		return signature;
	}

	/// <summary>
	/// Verifies whether a digital signature (string representing a signature) corresponds to a certain message (string).
	/// </summary>
	/// <param name="signature">The digital signature to be verified.</param>
	/// <param name="message">The message to be verified.</param>
	/// <param name="publicKey">The public key of the signer.</param>
	/// <returns>True if the signature matches the message and the public key; otherwise false.</returns>
	public bool VerifyMessage(string signature, string message, string publicKey)
	{
		if (signature is null)
		{
			throw new ArgumentNullException(nameof(signature));
		}

		if (message is null)
		{
			throw new ArgumentNullException(nameof(message));
		}

		if (publicKey is null)
		{
			throw new ArgumentNullException(nameof(publicKey));
		}

		byte[] publicKeyBytes;
		byte[] signatureBytes;
		try
		{
			publicKeyBytes = Convert.FromBase64String(publicKey);
			signatureBytes = Convert.FromBase64String(signature);
		}
		catch (FormatException)
		{
			return false;
		}

		byte[] messageBytes = System.Text.Encoding.UTF8.GetBytes(message);
		return Algorithm.VerifySignature(signatureBytes, messageBytes, publicKeyBytes);
	}

	static ObvaRa()
	{
		List<int> keyLengths = new() { 5, 10, 16 };
		SupportedKeyLengths = keyLengths.AsReadOnly();
	}
}
