using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Numerics;
using System.Text;

namespace EvmeVia;

/// <summary>
/// Provides digital signature functionality based on the <i>ObvaRa</i> algorithm.
/// </summary>
public partial class ObvaRa
{
    /// <summary>
    /// Gets a read-only list of supported key lengths for use with the ECDSA algorithm.
    /// </summary>
    public static ReadOnlyCollection<int> SupportedKeyLengths;
    
    private readonly EllipticCurveDsa _obvaRa;

    private static EllipticCurveDsa Create160BitObvaRa()
    {
        var prime = (BigInteger) 609974289077;
        var order = (BigInteger) 609972751777;
        
        var a = (BigInteger) 255468607911;
        var b = (BigInteger) 619685643;
        var basePoint = new EllipticCurvePoint((BigInteger) 387449541599,
            (BigInteger) 343490943736,
            prime);
        
        return new EllipticCurveDsa(new EllipticCurve(prime, a, b), order, basePoint, 5);
    }
    
    private static EllipticCurveDsa Create192BitObvaRa()
    {
        var prime = BigIntegerConverter.BigIntegerFromString("fffffffffffffffffffffffffffffff7ce0311c63b9a65a7");

        var order = BigIntegerConverter.BigIntegerFromString("3403c86b66f2d2f3f1031cc748f2df3a1d156dcc887ddac7");
        
        var b = BigIntegerConverter.BigIntegerFromString("26e6fceeeebd72bcf83e885be03b594bfa4b0668911e77d9");
        
        var a = BigIntegerConverter.BigIntegerFromString("7fffffffffffffffffffffffffffffff7ffffffffffffeb5b");
        var basePoint = new EllipticCurvePoint(
            BigIntegerConverter.BigIntegerFromString("288ae3130e6ad985089ae4325b0fda3f43962de95eda080f"),
            BigIntegerConverter.BigIntegerFromString("e952040b21ecb6ee8a99ededcfca8c03cd0b235fca94c162"),
            prime);

        return new EllipticCurveDsa(new EllipticCurve(prime, a, b), order, basePoint, 10);
    }

    private static EllipticCurveDsa Create256BitObvaRa()
    {
        var prime = BigIntegerConverter.BigIntegerFromString("ffffffffffffffffffffffffffffffffffffffffa9d5678a5f8c7291b7932c5f");

        var order = BigIntegerConverter.BigIntegerFromString("80d15821b12ab0c2f527152fbb2a58315d0465d27b8a9e6578ab1210e7febffb");
        
        var b = BigIntegerConverter.BigIntegerFromString("ffffffffffffffffffffffffffffffff576983cbd436c72a45ab7d9954c455");
        
        var a = BigIntegerConverter.BigIntegerFromString("1ffffffffffffffffffffffffffffffffffffffffaa7a35260beaec8b755fa05a");
        var basePoint = new EllipticCurvePoint(
            BigIntegerConverter.BigIntegerFromString("55f64f9ca9b4aed5f906ed2fa8aa4d942b0774a00b1a862c692dba8af0441996"), 
            BigIntegerConverter.BigIntegerFromString("58f04b9d8c126e65bfd89ac875d3a6f7cf18c7ae1da01d38e7cf1ba2c66e11a0"),
            prime);
        
        return new EllipticCurveDsa(new EllipticCurve(prime, a, b), order, basePoint, 16);
    }
    
    /// <summary>
    /// Gets the <see cref="EllipticCurveDsa"/> algorithm that is used to instantiate the ObvaRa instance. 
    /// </summary>
    public EllipticCurveDsa Algorithm => _obvaRa;

    static ObvaRa()
    {
        var tempList = new List<int> { 5, 10, 16 }; // list of allowable key lengths
        SupportedKeyLengths = new ReadOnlyCollection<int>(tempList);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ObvaRa" /> class with an option for key length. ObvaRa is an asymmetric cryptosystem that uses the Elliptic Curve Digital Signature Algorithm (ECDSA).
    /// </summary>
    /// <param name="keyLength">The key length in bytes. Possible values include 5 (40-bit), 10 (80-bit), and 16 (128-bit). Defaults to 40-bit.</param>
    /// <exception cref="ArgumentOutOfRangeException"/>
    public ObvaRa(int keyLength = 5)
    {
        var validKeySize = SupportedKeyLengths.Contains(keyLength);
        if (!validKeySize)
        {
            // throw if the keyLength is not in the list
            throw new ArgumentOutOfRangeException(nameof(keyLength), keyLength,
                "Invalid key length. ObvaRa supports key lengths of 5, 10, and 16 bytes.");
        }
        
        switch (keyLength)
        {
            case 5:
                this._obvaRa = Create160BitObvaRa();
                break;
            case 10:
                this._obvaRa = Create192BitObvaRa();
                break;
            case 16:
                this._obvaRa = Create256BitObvaRa();
                break;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ObvaRa" /> class with a preconfigured algorithm.
    /// </summary>
    public ObvaRa(EllipticCurveDsa algorithm)
    {
        if (algorithm is null)
        {
            throw new ArgumentNullException(nameof(algorithm));
        }
        _obvaRa = algorithm;
    }
    
    /// <summary>
    /// Generates a base64 encoded public/private key pair.
    /// </summary>
    /// <param name="privateKey">The generated private key.</param>
    /// <param name="publicKey">The generated public key.</param>
    /// <remarks>
    /// The public key can be freely distributed and represent the user who holds the obverse private key.
    /// The private key should be kept secret and used to apply or extend a signature.
    /// </remarks>
    public void GenerateKeyPair(out string privateKey, out string publicKey)
    {
        var privateKeyBytes = Array.Empty<byte>();
        var publicKeyBytes = Array.Empty<byte>();
        this._obvaRa.GenerateKeyPair(out privateKeyBytes, out publicKeyBytes);
        
        publicKey = Convert.ToBase64String(publicKeyBytes);
        privateKey = Convert.ToBase64String(privateKeyBytes);
        Array.Clear(privateKeyBytes, 0, privateKeyBytes.Length);
    }

    /// <summary>
    /// Loads a base64 encoded private key from the specified file path and validates that it is in fact valid
    /// base64 for the current ObvaRa instance.
    /// </summary>
    /// <param name="keyFilePath"></param>
    /// <exception cref="KeyIOException"></exception>
    /// <exception cref="KeyValidationException"></exception>
    public string LoadAndValidatePrivateKey(string keyFilePath)
    {
        if (keyFilePath is null)
        {
            throw new ArgumentNullException(nameof(keyFilePath));
        }
        
        var privateKey = ReadKeyFile(keyFilePath);
        byte[] privateKeyBytes;
        
        try
        {
            privateKeyBytes = Convert.FromBase64String(privateKey);
        }
        catch (FormatException e)
        {
            throw new KeyIOException("The base64 private key in the specified file is invalid.", e);
        }
        
        this._obvaRa.ValidatePrivateKey(privateKeyBytes);
        return privateKey;
    }

    /// <summary>
    /// Loads a base64 encoded public key from the specified file path and validates that it is in fact valid
    /// base64 for the current ObvaRa instance.
    /// </summary>
    /// <param name="keyFilePath"></param>
    /// <exception cref="KeyIOException"></exception>
    /// <exception cref="KeyValidationException"></exception>
    public string LoadAndValidatePublicKey(string keyFilePath)
    {
        if (keyFilePath is null)
        {
            throw new ArgumentNullException(nameof(keyFilePath));
        }
        
        var publicKey = ReadKeyFile(keyFilePath);
        byte[] publicKeyBytes;
        
        try
        {
            publicKeyBytes = Convert.FromBase64String(publicKey);
        }
        catch (FormatException e)
        {
            throw new KeyIOException("The base64 public key in the specified file is invalid.", e);
        }
        
        this._obvaRa.ValidatePublicKey(publicKeyBytes);
        return publicKey;
    }

    /// <summary>
    /// Signs the specified message with the given private key.
    /// </summary>
    /// <param name="message"></param>
    /// <param name="privateKey"></param>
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
        catch (FormatException e)
        {
            throw new KeyIOException("The private key specified is not in a valid base64 format.", e);
        }
        
        var messageBytes = Encoding.UTF8.GetBytes(message);
        
        var result = Convert.ToBase64String(this._obvaRa.Sign(messageBytes, privateKeyBytes));
        privateKeyBytes.AsSpan().Clear();
        return result;
    }

    /// <summary>
    /// Verifies that the specified signature is valid for the given message and public key.
    /// </summary>
    /// <param name="signature"></param>
    /// <param name="message"></param>
    /// <param name="publicKey"></param>
    /// <exception cref="ArgumentNullException"></exception>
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
        
        byte[] publicKeyBytes, signatureBytes;
        
        try
        {
            publicKeyBytes = Convert.FromBase64String(publicKey);
            signatureBytes = Convert.FromBase64String(signature);
        }
        catch (FormatException)
        {
            return false;
        }
        
        var messageBytes = Encoding.UTF8.GetBytes(message);
        
        return this._obvaRa.Verify(signatureBytes, messageBytes, publicKeyBytes);
    }
}
