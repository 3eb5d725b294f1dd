using System.Collections.ObjectModel;
using System.Numerics;

namespace EvmeVia;

public partial class ObvaRa
{
    /// <summary>
    /// Gets a read only collection containing the supported key lengths.
    /// </summary>
    public static ReadOnlyCollection<int> SupportedKeyLengths;

    static ObvaRa()
    {
        var keyLengths = new List<int>();
        keyLengths.Add(5);
        keyLengths.Add(10);
        keyLengths.Add(16);

        SupportedKeyLengths = keyLengths.AsReadOnly();
    }

    private readonly EllipticCurveDsa algorithm;

    /// <summary>
    /// Gets the <see cref="EllipticCurveDsa"/> algorithm used.
    /// </summary>
    public EllipticCurveDsa Algorithm { get => this.algorithm; }

    /// <summary>
    /// Constructs a new <see cref="ObvaRa"/> class with the specified key length.
    /// </summary>
    /// <param name="keyLength">The key length; one of the <see cref="SupportedKeyLengths"/>.</param>
    /// <exception cref="ArgumentOutOfRangeException">If keyLength is not a value in the <see cref="SupportedKeyLengths"/> collection.</exception>
    public ObvaRa(int keyLength = 5)
    {
        if (SupportedKeyLengths.Contains(keyLength) is false)
        {
            throw new ArgumentOutOfRangeException(nameof(keyLength), keyLength, "The specified keyLength is not one of the supported key lengths.");
        }

        this.algorithm = keyLength switch
        {
            5  => newInstance_fd_length_equals_5_(),
            10 => newInstance_fd_length_equals_10_(),
            16 => newInstance_fd_length_equals_16_(),
               _ => null!
        };
    }

    /// <summary>
    /// Constructs a new <see cref="ObvaRa"/> class with a specified <see cref="EllipticCurveDsa"/> instance.
    /// </summary>
    /// <param name="algorithm">
    /// The algorithm instance to use to generate keys and signatures with.
    /// </param>
    /// <exception cref="ArgumentNullException">If algorithm is null.</exception>
    public ObvaRa(EllipticCurveDsa algorithm)
    {
        if (algorithm is null)
        {
            throw new ArgumentNullException(nameof(algorithm));
        }

        this.algorithm = algorithm;
    }

    /// <summary>
    /// Generates a new key pair as URL safe base 32.
    /// </summary>
    /// <param name="privateKey">The generated private key.</param>
    /// <param name="publicKey">The generated public key.</param>
    /// <exception cref="KeyGenerationException">If key generation fails.</exception>
    public void GenerateKeyPair(out string privateKey, out string publicKey)
    {
        this.Algorithm.GenerateKeyPair(out var privateKeyRaw, out var publicKeyRaw);

        privateKey = Base32Custom.ToBase32CustomString(privateKeyRaw);
        publicKey = Base32Custom.ToBase32CustomString(publicKeyRaw);
        Array.Clear(privateKeyRaw, 0, privateKeyRaw.Length);
    }

    /// <summary>
    /// Loads a private key file specified and validates the loaded key.
    /// </summary>
    /// <param name="keyFilePath">The path to the private key file.</param>
    /// <returns>The loaded key in URL safe Base 32 string format.</returns>
    /// <exception cref="KeyIOException">When a file read error occurs.</exception>
    /// <exception cref="KeyValidationException">When the loaded key has a validation error.</exception>
    /// <exception cref="ArgumentNullException">When keyFilePath is null.</exception>
    public string LoadAndValidatePrivateKey(string keyFilePath)
    {
        if (keyFilePath is null)
        {
            throw new ArgumentNullException(nameof(keyFilePath));
        }

        var privateKey = LoadKey(keyFilePath);
        byte[] privateKeyRaw;

        try
        {
            privateKeyRaw = Base32Custom.FromBase32CustomString(privateKey);
        }
        catch(FormatException ex)
        {
            throw new KeyValidationException("The given key is not a valid base 32 string or contains invalid characters.", ex);
        }

        this.Algorithm.ValidatePrivateKey(privateKeyRaw);
        return privateKey;
    }

    /// <summary>
    /// Loads a public key file specified and validates the loaded key.
    /// </summary>
    /// <param name="keyFilePath">The path to the public key file.</param>
    /// <returns>The loaded key in URL safe Base 32 string format.</returns>
    /// <exception cref="KeyIOException">When a file read error occurs.</exception>
    /// <exception cref="KeyValidationException">When the loaded key has a validation error.</exception>
    /// <exception cref="ArgumentNullException">When keyFilePath is null.</exception>
    public string LoadAndValidatePublicKey(string keyFilePath)
    {
        if (keyFilePath is null)
        {
            throw new ArgumentNullException(nameof(keyFilePath));
        }

        var publicKey = LoadKey(keyFilePath);
        byte[] publicKeyRaw;

        try
        {
            publicKeyRaw = Base32Custom.FromBase32CustomString(publicKey);
        }
        catch(FormatException ex)
        {
            throw new KeyValidationException("The given key is not a valid base 32 string or contains invalid characters.", ex);
        }

        this.Algorithm.ValidatePublicKey(publicKeyRaw);
        return publicKey;
    }

    /// <summary>
    /// Signs the given message with the given private key using the <see cref="EllipticCurveDsa"/> 
    /// algorithm and the XXHash checksum hash function.
    /// </summary>
    /// <param name="message">
    /// The message to sign. This needs not be any particular size but should have some degree of randomness in it.
    /// </param>
    /// <param name="privateKey">The private key - only this is required to sign a message - in an URL safe
    /// Base 32 string format.</param>
    /// <returns>The signature in URL safe Base 32 string format.</returns>
    /// <exception cref="KeyValidationException">
    /// When the given key has a validation error.
    /// </exception>
    /// <exception cref="ArgumentNullException">IF message or privatekey is null.</exception>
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
        
        byte[] privateKeyRaw;

        try
        {
            privateKeyRaw = Base32Custom.FromBase32CustomString(privateKey);
        }
        catch(FormatException ex)
        {
            throw new KeyValidationException("The given key is not a valid base 32 string or contains invalid characters.", ex);
        }

        var hash = ChecksumHelper.OutputFinal8Bytes.XXHash64.ComputeHash(message);
        var signature = Algorithm.Sign(hash, privateKeyRaw);
        var signatureString = Base32Custom.ToBase32CustomString(signature);

        // Clear any key data from memory
        Array.Clear(privateKeyRaw, 0, privateKeyRaw.Length);
        return signatureString;
    }

    /// <summary>
    /// Verifies the given signature and message using the given public key, the
    /// <see cref="EllipticCurveDsa"/> algorithm and XXHash checksum hash function.
    /// </summary>
    /// <param name="signature">
    /// The signature to validate. If you send this through the network please make sure
    /// that it is URL and file name safe with the <see cref="Base32Custom" /> class.
    /// </param>
    /// <param name="message">The message to verify. This must be the same message used to sign the provided signature.</param>
    /// <param name="publicKey">The public key in URL safe base 32 string format.</param>
    /// <returns>True if the signature is verified to match the message and public key, false if verification fails.</returns>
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

        byte[] publicKeyRaw;
        byte[] signatureRaw;

        try
        {
            publicKeyRaw = Base32Custom.FromBase32CustomString(publicKey);
            signatureRaw = Base32Custom.FromBase32CustomString(signature);
        }
        catch(FormatException)
        {
            return false;
        }

        var hash = ChecksumHelper.OutputFinal8Bytes.XXHash64.ComputeHash(message);
        
        // We do not need to clear publicKey data - this is a public key.
        return Algorithm.Verify(signatureRaw, hash, publicKeyRaw);
    }

    private static EllipticCurveDsa newInstance_fd_length_equals_5_()
    {
        var p = BigInteger.Parse("609974289077");
        var b = BigInteger.Parse("255468607911");
        var c = BigInteger.Parse("619685643");

        var e = BigInteger.Parse("387449541599");
        var h = BigInteger.Parse("343490943736");
        var d = BigInteger.Parse("609972751777");

        var curve = new EllipticCurve(p, b, c);
        var g = new EllipticCurvePoint(e, h, p);
        
        var keyLength = 5;

        return new EllipticCurveDsa(curve, d, g, keyLength);
    }

    private static EllipticCurveDsa newInstance_fd_length_equals_10_()
    {
        var p = BigInteger.Parse("1461501637330902918203684832716283019655932542983");
        var b = BigInteger.Parse("4297173075473555278991219624065547951717");
        var c = BigInteger.Parse("3322746489376832637619197162101307336343");

        var e = BigInteger.Parse("714021862439424710278362097567052476886");
        var h = BigInteger.Parse("414392702719889452941919337027874251532");
        var d = BigInteger.Parse("709463093183247369814366789281003192942");

        var curve = new EllipticCurve(p, b, c);
        var g = new EllipticCurvePoint(e, h, p);
        
        var keyLength = 10;

        return new EllipticCurveDsa(curve, d, g, keyLength);
    }

    private static EllipticCurveDsa newInstance_fd_length_equals_16_()
    {
        var p = BigInteger.Parse("220124532702082833800128304849111791231014126645195240006004820030042605720299");
        var b = BigInteger.Parse("17571992761481166919916669174098679965537268603948493794278107514273931716508");
        var c = BigInteger.Parse("132597553069964519557226705160058552107920390545815090164330454613137959353098");

        var e = BigInteger.Parse("74343811529819821000274978760012957561553269652833262244255153879290080673919");
        var h = BigInteger.Parse("148898248162196312054485191475300390000663677661392528270585828111683369150559");
        var d = BigInteger.Parse("69523684912562449992696356040545720314175117339911522346575567747938083364402");

        var curve = new EllipticCurve(p, b, c);
        var g = new EllipticCurvePoint(e, h, p);
        
        var keyLength = 16;

        return new EllipticCurveDsa(curve, d, g, keyLength);
    }
}
