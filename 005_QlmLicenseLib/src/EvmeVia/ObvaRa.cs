using System.Collections.ObjectModel;
using System.Numerics;
using System.Text;

using VelsaTo;

namespace EvmeVia;

/// <summary>
/// This class implements a simple OOP wrapper around elliptic curve DSA
/// backed by an <see cref="EllipticCurveDsa"/> instance.
/// </summary>
/// <exception cref="ArgumentException">
/// For any of the constructors: <paramref name="keyLength"/> is not one of the supported key sizes.
/// Check <see cref="SupportedKeyLengths"/> for more information.
/// </exception>
/// <exception cref="ArgumentNullException">
/// For any of the constructors: <paramref name="algorithm"/> is <see langword="null"/>.
/// Initialize a valid object instance to pass into this operand.
/// </exception>
/// <seealso cref="EllipticCurveDsa"/>
/// <seealso cref="ArgumentException"/>
/// <seealso cref="FormatException"/>
public partial class ObvaRa
{
    /// <summary>
    /// Contains all of the supported elliptic curve key sizes for this system.
    /// </summary>
    public static ReadOnlyCollection<int> SupportedKeyLengths;

    private readonly EllipticCurveDsa _algorithm;

    static ObvaRa()
    {
        var lengths = new List<int>()
        {
            5,
            10,
            16
        };

        SupportedKeyLengths = lengths.AsReadOnly();
    }

    private static EllipticCurveDsa CreateSmallAlgorithm()
    {
        BigInteger prime = 609974289077L;
        BigInteger coefficientA = 255468607911L;
        BigInteger coefficientB = 619685643;
        BigInteger order = 609972751777L;
        BigInteger generatorX = 387449541599L;
        BigInteger generatorY = 343490943736L;

        var curve = new EllipticCurve(prime, coefficientA, coefficientB);
        var generator = new EllipticCurvePoint(generatorX, generatorY, prime);
        return new EllipticCurveDsa(curve, order, generator, 5);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ObvaRa"/> class to be backed by
    /// the provided <paramref name="algorithm"/> instance.
    /// </summary>
    /// <remarks>
    /// If unsure of the key size provided in <paramref name="algorithm"/>,
    /// use the other constructor overload to allow it to be chosen programmatically.
    /// </remarks>
    /// <param name="algorithm">
    /// An initialized <see cref="EllipticCurveDsa"/>.
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="algorithm"/> is <see langword="null"/>.
    /// Initialize a valid object instance to pass into this operand.
    /// </exception>
    /// <seealso cref="EllipticCurveDsa"/>
    public ObvaRa(EllipticCurveDsa algorithm)
    {
        if (algorithm is null) throw new ArgumentNullException(nameof(algorithm));
        _algorithm = algorithm;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ObvaRa"/> class, choosing a key size
    /// via the given <paramref name="keyLength"/> argument.
    /// </summary>
    /// <param name="keyLength">
    /// The key length to instantiate this <see cref="EllipticCurveDsa"/> instance to be backed by.
    /// Must be one of the supported key lengths in <see cref="SupportedKeyLengths"/>.
    /// The default value provided here is <c>5</c>, which represents the smallest of the provided sizes
    /// from <see cref="SupportedKeyLengths"/>.
    /// </param>
    /// <exception cref="ArgumentOutOfRangeException">
    /// <paramref name="keyLength"/> is not one of the supported key sizes.
    /// Check <see cref="SupportedKeyLengths"/> for more information.
    /// </exception>
    /// <seealso cref="SupportedKeyLengths"/>
    public ObvaRa(int keyLength = 5)
    {
        if (!SupportedKeyLengths.Contains(keyLength))
            throw new ArgumentOutOfRangeException(nameof(keyLength), keyLength, "This key length is not supported.");

        _algorithm = keyLength switch
        {
            5  => CreateSmallAlgorithm(),
            10 => CreateMediumAlgorithm(),
            16 => CreateLargeAlgorithm(),
            _  => null!
        };
    }

    /// <summary>
    /// This the backing object for all instances of this class.
    /// </summary>
    public EllipticCurveDsa Algorithm => _algorithm;

    /// <summary>
    /// This method generates a keypair and outputs it to a given string.
    /// </summary>
    /// <param name="privateKey">
    /// The generated private key is written to this <see langword="string"/> in Base64 form.
    /// </param>
    /// <param name="publicKey">
    /// The generated public key is written to this <see langword="string"/> in Base64 form.
    /// </param>
    public void GenerateKeyPair(out string privateKey, out string publicKey)
    {
        var privateKeyBytes = new byte[_algorithm.Curve.ByteKeyLengthsPerKeyPair];
        var publicKeyBytes = new byte[_algorithm.Curve.ByteKeyLengthsPerKeyPair * 2];
        _algorithm.GenerateKeyPair(ref privateKeyBytes, ref publicKeyBytes);
        privateKey = Convert.ToBase64String(privateKeyBytes);
        publicKey = Convert.ToBase64String(publicKeyBytes);
        Array.Fill<byte>(privateKeyBytes, 0);
    }

    /// <summary>
    /// Performs a check to determine if the private key specified in the file at
    /// <paramref name="keyFilePath"/> is a valid private key for this <see cref="ObvaRa"/> object's backing algorithm.
    /// </summary>
    /// <param name="keyFilePath">
    /// The path to load the private key from.
    /// </param>
    /// <returns>
    /// The key from the file at <c><paramref name="keyFilePath"/></c> in Base64 form if it is both in the correct format and <i>valid</i>.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="keyFilePath"/> is <see langword="null"/>.
    /// </exception>
    /// <exception cref="FormatException">
    /// The string at <paramref name="keyFilePath"/> does not contain a valid Base64 string.
    /// </exception>
    /// <exception cref="KeyValidationException">
    /// The private key is not valid for this instance of <see cref="ObvaRa"/>.
    /// </exception>
    /// <seealso cref="ArgumentNullException"/>
    /// <seealso cref="FormatException"/>
    /// <seealso cref="KeyValidationException"/>
    /// <seealso cref="EllipticCurveDsa.ValidatePrivateKey(byte[])"/>
    public string LoadAndValidatePrivateKey(string keyFilePath)
    {
        if (keyFilePath is null) throw new ArgumentNullException(nameof(keyFilePath));
        var key = FileIO.FileToStringWithoutNewLines(this, keyFilePath);
        byte[] keyBytes;
        try { keyBytes = Convert.FromBase64String(key); }
        catch (FormatException e) { throw new FormatException("The key is in the wrong format.", e); }
        _algorithm.ValidatePrivateKey(keyBytes);
        return key;
    }

    /// <summary>
    /// Performs a check to determine if the public key specified in the file at
    /// <paramref name="keyFilePath"/> is a valid public key for this <see cref="ObvaRa"/> object's backing algorithm.
    /// </summary>
    /// <param name="keyFilePath">
    /// The path to load the public key from.
    /// </param>
    /// <returns>
    /// The key from the file at <c><paramref name="keyFilePath"/></c> in Base64 form if it is both in the correct format and <i>valid</i>.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="keyFilePath"/> is <see langword="null"/>.
    /// </exception>
    /// <exception cref="FormatException">
    /// The string at <paramref name="keyFilePath"/> does not contain a valid Base64 string.
    /// </exception>
    /// <exception cref="KeyValidationException">
    /// The public key is not valid for this instance of <see cref="ObvaRa"/>.
    /// </exception>
    /// <seealso cref="ArgumentNullException"/>
    /// <seealso cref="FormatException"/>
    /// <seealso cref="KeyValidationException"/>
    /// <seealso cref="EllipticCurveDsa.ValidatePublicKey(byte[])"/>
    public string LoadAndValidatePublicKey(string keyFilePath)
    {
        if (keyFilePath is null) throw new ArgumentNullException(nameof(keyFilePath));
        var key = FileIO.FileToStringWithoutNewLines(this, keyFilePath);
        byte[] keyBytes;
        try { keyBytes = Convert.FromBase64String(key); }
        catch (FormatException e) { throw new FormatException("The key is in the wrong format.", e); }
        _algorithm.ValidatePublicKey(keyBytes);
        return key;
    }

    /// <summary>
    /// Signs a <see langword="string"/> using a cryptographic signing algorithm backed by
    /// <see cref="EllipticCurveDsa"/>.
    /// </summary>
    /// <param name="message">
    /// A <see langword="string"/> to sign. This value will be converted into a <see cref="byte"/> array
    /// using the <see cref="UTF8Encoding"/> object returned by <see cref="Encoding.UTF8"/>.
    /// </param>
    /// <param name="privateKey">
    /// The private key, in Base64 form, to use to attempt to sign <paramref name="message"/>.
    /// </param>
    /// <returns>
    /// The signature of the UTF-8 bytes of the provided <see langword="string"/> parameter.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="message"/> is <see langword="null"/> -OR-
    /// <paramref name="privateKey"/> is <see langword="null"/>
    /// </exception>
    /// <exception cref="FormatException">
    /// <paramref name="privateKey"/> is not a valid Base64 string.
    /// </exception>
    /// <exception cref="ArgumentException">
    /// <paramref name="privateKey"/> is not a valid private key for this caller instance's algorithm.
    /// </exception>
    /// <seealso cref="ArgumentNullException"/>
    /// <seealso cref="ArgumentException"/>
    /// <seealso cref="KeyValidationException"/>
    public string SignMessage(string message, string privateKey)
    {
        if (message is null) throw new ArgumentNullException(nameof(message));
        if (privateKey is null) throw new ArgumentNullException(nameof(privateKey));
        byte[] privateKeyBytes;
        try
        {
            privateKeyBytes = Convert.FromBase64String(privateKey);
        }
        catch (FormatException e)
        {
            throw new FormatException("The provided key is in the wrong format.", e);
        }

        var messageBytes = Encoding.UTF8.GetBytes(message);
        var output = FileIO.BytesToHexForm(_algorithm.SignMessage(messageBytes, privateKeyBytes));
        Array.Fill<byte>(privateKeyBytes, 0);
        return output;
    }

    /// <summary>
    /// Performs using an elliptic curve digital signature algorithm to attempt to verify a signature.
    /// </summary>
    /// <param name="signature">
    /// A <see langword="string"/> containing the signature to verify backed by the same private key as <paramref name="publicKey"/>.
    /// </param>
    /// <param name="message">
    /// The message that this signature was backed on.
    /// </param>
    /// <param name="publicKey">
    /// The public key associated with the private key that created <paramref name="signature"/>.
    /// This value must be in Base64 form.
    /// </param>
    /// <returns>
    /// <see langword="true"/> if the value of <paramref name="signature"/> has a valid value
    /// backed by the key associated with the value in <paramref name="publicKey"/>;
    /// <see langword="false"/> otherwise, or if <paramref name="publicKey"/> is invalid.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="signature"/> is <see langword="null"/> -OR-
    /// <paramref name="message"/> is <see langword="null"/> -OR-
    /// <paramref name="publicKey"/> is <see langword="null"/>
    /// </exception>
    /// <remarks>
    /// This method returns <see langword="false"/> if <paramref name="publicKey"/> or <paramref name="signature"/> is in the wrong format.
    /// </remarks>
    public bool VerifyMessage(string signature, string message, string publicKey)
    {
        if (signature is null) throw new ArgumentNullException(nameof(signature));
        if (message is null) throw new ArgumentNullException(nameof(message));
        if (publicKey is null) throw new ArgumentNullException(nameof(publicKey));
        byte[] publicKeyBytes, signatureBytes;
        try
        {
            publicKeyBytes = Convert.FromBase64String(publicKey);
            signatureBytes = FileIO.HexFormToBytes(signature);
        }
        catch (FormatException)
        {
            return false;
        }

        var messageBytes = Encoding.UTF8.GetBytes(message);
        return _algorithm.VerifyMessage(signatureBytes, messageBytes, publicKeyBytes);
    }
}
