using System;
using System.Numerics;
using System.Security.Cryptography;

namespace EvmeVia;

/// <summary>
/// Creates keys, signs messages and verifies signatures using an elliptic curve.
/// </summary>
public sealed class EllipticCurveDsa : IDisposable {
  private readonly EllipticCurve curve;
  private readonly BigInteger subgroupOrder;
  private readonly EllipticCurvePoint basePoint;
  private readonly int keyLength;
  private readonly int signatureLength;
  private RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
  private SHA1CryptoServiceProvider hash = new SHA1CryptoServiceProvider();

  /// <summary>
  /// Initializes an instance of EllipticCurveDsa class.
  /// </summary>
  /// <param name="curve">Definition of the elliptic curve.</param>
  /// <param name="subgroupOrder">Order of the subgroup.</param>
  /// <param name="basePoint">Base point for multiplication.</param>
  /// <param name="keyLength">Key length in bytes. Resulted length of the signature is double the key length.
  /// Key must be long enough to hold the subgroup order value.</param>
  public EllipticCurveDsa(EllipticCurve curve, BigInteger subgroupOrder, EllipticCurvePoint basePoint, int keyLength)
  {
    if (curve == null) {
      throw new ArgumentNullException("curve");
    }

    if (subgroupOrder <= 0) {
      throw new ArgumentOutOfRangeException("subgroupOrder", subgroupOrder, "Value must be positive.");
    }

    if (basePoint.X >= subgroupOrder || basePoint.Y >= subgroupOrder) {
      throw new ArgumentOutOfRangeException("basePoint", basePoint, "The base point has values which are not within the subgroup order.");
    }

    if (0xfffffff < keyLength) {
      throw new ArgumentOutOfRangeException("keyLength", keyLength, $"Keys must be shorter than {Int32.MaxValue} bits.");
    }

    if (subgroupOrder >= (BigInteger.One << (keyLength * 8))) {
      throw new ArgumentOutOfRangeException("keyLength", keyLength,
        "The key length must be long enough to store the subgroup order value.");
    }

    this.curve = curve;
    this.subgroupOrder = subgroupOrder;
    this.basePoint = basePoint;
    this.keyLength = keyLength;
    this.signatureLength = 2 * keyLength;
  }

  /// <summary>
  /// Gets the elliptic curve definition.
  /// </summary>
  public EllipticCurve Curve {
    get {
      return this.curve;
    }
  }

  /// <summary>
  /// Gets the order of the subgroup.
  /// </summary>
  public BigInteger SubgroupOrder {
    get {
      return this.subgroupOrder;
    }
  }

  /// <summary>
  /// Gets the base point for multiplication.
  /// </summary>
  public EllipticCurvePoint BasePoint {
    get {
      return this.basePoint;
    }
  }
  /// <summary>
  /// Gets the key length in bytes.
  /// Resulted length of the signature is double the key length.
  /// </summary>
  public int KeyLength {
    get {
      return this.keyLength;
    }
  }

  /// <summary>
  /// Gets the signature length in bytes.
  /// </summary>
  public int SignatureLength {
    get {
      return this.signatureLength;
    }
  }

  /// <summary>
  /// Generates cryptographically-strong random number in range [1, SubgroupOrder - 1].
  /// </summary>
  /// <returns>Random number.</returns>
  /// <exception cref="CryptographicException">Random generator failed.</exception>
  private BigInteger GeneratePrivateKey()
  {
    return this.GeneratePrivateKey(null);
  }

  /// <summary>
  /// Generates cryptographically-strong random number in range [1, SubgroupOrder - 1]
  /// using mixin data which makes the result differ even if the RNG fails.
  /// </summary>
  /// <param name="mixin">Optional mixin data.</param>
  /// <returns>Random number.</returns>
  /// <exception cref="CryptographicException">Random generator failed.</exception>
  private BigInteger GeneratePrivateKey(byte[] mixin)
  {
    if (mixin != null && mixin.Length != this.KeyLength) {
      throw new ArgumentOutOfRangeException("mixin", mixin, "The mixin must be as long as the key.");
    }

    var randomBytes = new byte[this.KeyLength + 1];
    rng.GetBytes(randomBytes);
    if (mixin != null) {
      for (var i = 0; i < this.KeyLength; ++i) {
        randomBytes[i] ^= mixin[i];
      }

      randomBytes = hash.ComputeHash(randomBytes);
    }

    return (FiniteFieldMath.TrueMod(DerInteger.FromUnsignedBigEndian(randomBytes), this.SubgroupOrder - 1)) + 1;
  }

  /// <summary>
  /// Takes the hash of a message and prepares it for being signed.
  /// </summary>
  /// <param name="message">Data to be prepared.</param>
  /// <returns>Hash of the message.</returns>
  private byte[] PrepareMessage(byte[] message)
  {
    if (message == null) {
      throw new ArgumentNullException("message");
    }

    var digest = hash.ComputeHash(message);
    var truncated = new byte[this.KeyLength];
    Array.Copy(digest, truncated, this.KeyLength);
    return DerInteger.ToFixedLengthBytes(DerInteger.FromUnsignedBigEndian(truncated) >> 1, this.KeyLength);
  }
  /// <summary>
  /// Determines whether the private key is valid.
  /// </summary>
  /// <param name="value">Private key.</param>
  /// <returns>
  /// True if the private key is valid; otherwise false.
  /// </returns>
  private bool IsPrivateKeyValid(BigInteger value)
  {
    return value > 0
      && value < this.SubgroupOrder
      && BigInteger.GreatestCommonDivisor(value, this.SubgroupOrder) == 1;
  }
  /// <summary>
  /// Determines whether the point is valid.
  /// </summary>
  /// <param name="value">Point to check.</param>
  /// <returns>
  /// True if the point is valid; otherwise false.
  /// </returns>
  private bool IsPointValid(EllipticCurvePoint value)
  {
    return value != EllipticCurve.TrivialPoint
      && this.Curve.CheckIsOnCurve(value)
      && this.Curve.ScalarMultiply(value, 1) == value
      && this.Curve.ScalarMultiply(value, this.SubgroupOrder) == EllipticCurve.TrivialPoint;
  }

  /// <summary>
  /// Generates random key pair.
  /// </summary>
  /// <param name="privateKey">Generated private key.</param>
  /// <param name="publicKey">Generated public key.</param>
  public void GenerateKeyPair(out byte[] privateKey, out byte[] publicKey)
  {
    BigInteger privateValue = BigInteger.One;
    EllipticCurvePoint publicPoint = EllipticCurve.TrivialPoint;
    int attempt;
    for (attempt = 0; attempt < 5; ++attempt) {
      try {
        do {
          privateValue = this.GeneratePrivateKey();
        } while (!this.IsPrivateKeyValid(privateValue) && attempt++ < 5);
      } catch (CryptographicException ex) {
        throw new KeyGenerationException("There was a failure of the random number generator.", ex);
      }

      if (attempt >= 5) {
        break;
      }

      publicPoint = this.Curve.ScalarMultiply(this.BasePoint, privateValue);
      if (this.IsPointValid(publicPoint)) {
        break;
      }
    }

    if (attempt >= 5) {
      throw new KeyGenerationException($"Unable to obtain valid key in {5} attempts.");
    }

    try {
      privateKey = DerInteger.EncodeDerInteger(privateValue);
    } catch (ArgumentOutOfRangeException ex) {
      throw new KeyGenerationException("Failed to encode the private key.", ex);
    }

    try {
      publicKey = publicPoint.Encode(2 * this.KeyLength);
    } catch (ArgumentOutOfRangeException ex) {
      throw new KeyGenerationException("Failed to encode the public key.", ex);
    }
  }

  /// <summary>
  /// Gets the public key that matches the given private key.
  /// </summary>
  /// <param name="privateKey">Private key.</param>
  /// <returns>
  /// Public key related to the private key.
  /// </returns>
  public byte[] GetPublicKey(byte[] privateKey)
  {
    if (privateKey == null) {
      throw new ArgumentNullException("privateKey");
    }

    BigInteger privateValue;
    try {
      privateValue = DerInteger.DecodeDerInteger(privateKey);
    } catch (FormatException ex) {
      throw new KeyValidationException("The private key is malformed.", ex);
    }

    if (!this.IsPrivateKeyValid(privateValue)) {
      throw new KeyValidationException("The private key is invalid.");
    }

    EllipticCurvePoint publicPoint = this.Curve.ScalarMultiply(this.BasePoint, privateValue);
    if (!this.IsPointValid(publicPoint)) {
      throw new KeyValidationException("The public key related to the given private key is invalid.");
    }

    return publicPoint.Encode(this.KeyLength * 2);
  }

  /// <summary>
  /// Checks the correctness of the pair of keys.
  /// </summary>
  /// <param name="privateKey">Private key.</param>
  /// <param name="publicKey">Public key.</param>
  public void ValidateKeyPair(byte[] privateKey, byte[] publicKey)
  {
    this.ValidatePrivateKey(privateKey);
    this.ValidatePublicKey(publicKey);
    BigInteger privateValue = DerInteger.DecodeDerInteger(privateKey);
    if (EllipticCurvePoint.Decode(publicKey) != this.Curve.ScalarMultiply(this.BasePoint, privateValue)) {
      throw new KeyValidationException("The public key does not match the private key.");
    }
  }
  /// <summary>
  /// Checks the private key.
  /// </summary>
  /// <param name="value">Private key.</param>
  public void ValidatePrivateKey(byte[] value)
  {
    if (value == null) {
      throw new ArgumentNullException("value");
    }

    BigInteger privateValue;
    try {
      privateValue = DerInteger.DecodeDerInteger(value);
    } catch (FormatException ex) {
      throw new KeyValidationException("The private key is malformed.", ex);
    }

    if (!this.IsPrivateKeyValid(privateValue)) {
      throw new KeyValidationException("The private key is invalid.");
    }
  }

  /// <summary>
  /// Checks the public key.
  /// </summary>
  /// <param name="value">Public key.</param>
  public void ValidatePublicKey(byte[] value)
  {
    if (value == null) {
      throw new ArgumentNullException("value");
    }

    if (value.Length != this.KeyLength * 2) {
      throw new KeyValidationException("The public key is invalid.");
    }

    EllipticCurvePoint publicPoint = EllipticCurvePoint.Decode(value);
    if (!this.IsPointValid(publicPoint)) {
      throw new KeyValidationException("The public key related to the given private key is invalid.");
    }
  }

  /// <summary>
  /// Signs a message with the specified private key.
  /// </summary>
  /// <param name="message">Message to sign.</param>
  /// <param name="privateKey">Private key to sign the message with.</param>
  /// <returns>
  /// Signature created with the provided message and key.
  /// </returns>
  public byte[] Sign(byte[] message, byte[] privateKey)
  {
    if (message == null) {
      throw new ArgumentNullException("message");
    }

    if (privateKey == null) {
      throw new ArgumentNullException("privateKey");
    }

    BigInteger privateValue;
    try {
      privateValue = DerInteger.DecodeDerInteger(privateKey);
    } catch (FormatException ex) {
      throw new KeyValidationException("The private key is malformed.", ex);
    }

    if (!this.IsPrivateKeyValid(privateValue)) {
      throw new KeyValidationException("The private key is invalid.");
    }

    byte[] digest = this.PrepareMessage(message);
    var digestValue = DerInteger.FromUnsignedBigEndian(digest);
    var nonce = this.GeneratePrivateKey(digest);
    var r = this.Curve.ScalarMultiply(this.BasePoint, nonce).X;
    r = FiniteFieldMath.TrueMod(r + digestValue, this.SubgroupOrder);
    var s = FiniteFieldMath.TrueMod(nonce - (privateValue * r), this.SubgroupOrder);

    var signature = new byte[this.SignatureLength];
    var compEncodedR = DerInteger.ToFixedLengthBytes(r, this.KeyLength);
    var compEncodedS = DerInteger.ToFixedLengthBytes(s, this.KeyLength);
    Array.Copy(compEncodedR, 0, signature, 0, this.KeyLength);
    Array.Copy(compEncodedS, 0, signature, this.KeyLength, this.KeyLength);
    return signature;
  }

  /// <summary>
  /// Verifies that the signature was signed with private key corresponding to given public key.
  /// </summary>
  /// <param name="signature">Signature to verify.</param>
  /// <param name="message">Data that the signature claims to represent.</param>
  /// <param name="publicKey">Public key to verify the signature with.</param>
  /// <returns>
  /// True if the signature is valid; otherwise false.
  /// </returns>
  public bool Verify(byte[] signature, byte[] message, byte[] publicKey)
  {
    if (signature == null) {
      throw new ArgumentNullException("signature");
    }

    if (message == null) {
      throw new ArgumentNullException("message");
    }

    if (publicKey == null) {
      throw new ArgumentNullException("publicKey");
    }

    if (signature.Length != this.SignatureLength) {
      return false;
    }

    if (publicKey.Length != this.KeyLength * 2) {
      return false;
    }

    EllipticCurvePoint publicPoint = EllipticCurvePoint.Decode(publicKey);
    if (!this.IsPointValid(publicPoint)) {
      return false;
    }

    var digestValue = DerInteger.FromUnsignedBigEndian(this.PrepareMessage(message));
    var encodedR = new byte[this.KeyLength];
    var encodedS = new byte[this.KeyLength];
    Array.Copy(signature, 0, encodedR, 0, this.KeyLength);
    Array.Copy(signature, this.KeyLength, encodedS, 0, this.KeyLength);
    var r = DerInteger.FromUnsignedBigEndian(encodedR);
    var s = DerInteger.FromUnsignedBigEndian(encodedS);

    if (r < 1 || r >= this.SubgroupOrder || s < 1 || s >= this.SubgroupOrder) {
      return false;
    }

    EllipticCurvePoint basePart = this.Curve.ScalarMultiply(this.BasePoint, s);
    EllipticCurvePoint keyPart = this.Curve.ScalarMultiply(publicPoint, r);
    EllipticCurvePoint sum = this.Curve.Add(basePart, keyPart);
    return r == FiniteFieldMath.TrueMod(sum.X + digestValue, this.SubgroupOrder);
  }

  void IDisposable.Dispose()
  {
    this.hash.Dispose();
    this.rng.Dispose();
  }
}
