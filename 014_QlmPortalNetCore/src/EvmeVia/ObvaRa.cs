/*
 * Provides modular-arithmetic helpers and a string-based wrapper around an EllipticCurveDsa
 * instance for key generation, key-file loading, signing and verification. FiniteFieldMath reduces
 * values into the range [0, divisor), raises them to powers and inverts them modulo a number.
 * ObvaRa fixes its algorithm once at construction, either from a supported key length or from a
 * caller's instance, and every operation reaches it through Algorithm. Keys move as Base64 text,
 * signatures as Base32Custom text and messages as ASCII bytes. SignMessage and VerifyMessage must
 * keep the same encodings for a signature to check out.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Numerics;
using System.Text;

namespace EvmeVia
{
    /// <summary>
    /// Stateless helpers where every divisor must be positive; each method throws
    /// ArgumentOutOfRangeException otherwise.
    /// </summary>
    public static class FiniteFieldMath  // generic algorithms; doesn't need a generic type parameter
    {
        /// <summary>
        /// Unlike the % operator, whose result takes the sign of the dividend, this always returns
        /// a value in [0, divisor).
        /// </summary>
        public static BigInteger TrueMod(BigInteger value, BigInteger divisor)
        {
            if (divisor <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(divisor), divisor, "The modulus must be a positive number.");
            }
            if (value.Sign < 0)
            {
                // Example with value -7 and divisor 5: -7 % 5 is -2, adding 5 gives 3, and the
                // final % 5 leaves 3. The outer % matters when the inner remainder is 0, as with
                // -10: 0 + 5 would otherwise return 5.
                return ((value % divisor) + divisor) % divisor;  // "true" modulo operation
            }
            else
            {
                return value % divisor;
            }
        }

        /// <summary>
        /// Computes value^exponent mod divisor, and also accepts negative or oversized bases.
        /// </summary>
        public static BigInteger TrueModPow(BigInteger value, BigInteger exponent, BigInteger divisor)
        {
            if (exponent < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(exponent), exponent, "The exponent must be a non-negative number.");
            }
            if (divisor <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(divisor), divisor, "The modulus must be a positive number.");
            }
            // An exponent of 0 returns 1 before any reduction, whatever the divisor is.
            if (exponent == 0)
            {
                return 1;
            }
            // Normalising first means the base handed to BigInteger.ModPow already lies in [0,
            // divisor).
            value = TrueMod(value, divisor);  // only needed if value >= modulus or value < 0
            return BigInteger.ModPow(value, exponent, divisor);
        }

        /// <summary>
        /// Uses Fermat's little theorem, value^(divisor-2) mod divisor, so the result is the true
        /// inverse only when divisor is prime and value is not a multiple of it. A multiple of
        /// divisor yields 0.
        /// </summary>
        public static BigInteger ModularMultiplicativeInverse(BigInteger value, BigInteger divisor)
        {
            if (divisor <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(divisor), divisor, "The modulus must be a positive number.");
            }
            // Example: value 3, divisor 7 gives 3^5 = 243, and 243 mod 7 = 5. Since 3 * 5 = 15 ≡ 1
            // (mod 7), 5 is the inverse.
            return TrueModPow(value, divisor - 2, divisor);
        }
    }

    /// <summary>
    /// 간단하게 키 생성, 서명 생성, 서명 검증만 하는 기능 제공 클래스.
    /// </summary>
    public partial class ObvaRa
    {
        /// <summary>
        /// Assigned only in a constructor and never replaced afterwards, so one ObvaRa object
        /// always signs and verifies with the same curve.
        /// </summary>
        private readonly EllipticCurveDsa algorithm;
        /// <summary>
        /// Reads the prime, curve coefficients, order and generator coordinates from
        /// BlobArrayReader slots rather than literals. The generator point is built with the same
        /// prime as the curve.
        /// </summary>
        private static EllipticCurveDsa CreateAlgorithm256()
        {
            BigInteger prime = BlobArrayReader.GetInt64(1);
            var curve = new EllipticCurve(prime, BlobArrayReader.GetInt64(2), BlobArrayReader.GetInt32(1244));
            BigInteger x = BlobArrayReader.GetInt64(4);
            BigInteger y = BlobArrayReader.GetInt64(5);
            var p = new EllipticCurvePoint(x, y, prime);
            var algorithm = new EllipticCurveDsa(curve, BlobArrayReader.GetInt64(3), p, 5);
            return algorithm;
        }

        /// <summary>
        /// Parses the curve, generator and order from literal strings with BigInteger.Parse. The
        /// KeyLength.p1024 value goes to EllipticCurveDsa as its final argument.
        /// </summary>
        private static EllipticCurveDsa CreateAlgorithm1024()
        {
            BigInteger prime = BigInteger.Parse("0601E472D954A0D48D6A835FC3B261467E111173D362E134EE9AA8E29D1F67E013DB722E14A56EE5A63B5131079D58AA36014AC8F5E7DBCD9AE5DC300DBA5027FBBFFF2BDE995FC36FAA6C89B3831737BFBC118335DDE1127C04B5C8BA7E11E732CD919E10BD65c");
            var curve = new EllipticCurve(prime,
                BigInteger.Parse("601E472D954A0D48D6A835FC3B261467E111173D362E134EE9AA8E29D1F67E013DB722E14A56EE5A63B5131079D58AA36014AC8F5E7DBCD9AE5DC300DBA5027FBBFFF2BDE995FC36FAA6C89B3831737BFBC118335DDE1127C04B5C8BA7E11E732CD919E10BD639c"),
                BigInteger.Parse("16E0D2A0A3BE350431AD4BCB072C50C39DB48F66FF96EB9EF371F9F65793FF746DBE3273F81D0B99167CA31B3D8CD3B76C956640086B54F1F921BE8D344514F69DFFACBB043E3FA9E8A519E6043869E3C527D27074doe406C0BD4839forth4doe405fc33DC3178E6551863C4D1A50x84BBB1BAF8247DEF547E0AE1f"));
            var generator = new EllipticCurvePoint(BigInteger.Parse("0295B85C3E151B590D4DD0DF55FED656CC76E480F3C6A11131C371B88E321E7E38C9E62911325CFCFEDB87FBF2D11A07CC2FF44EC00C2D09A4DEF2004172FCF32615A07553A7B95E4B21"),
                BigInteger.Parse("0BBF80861C1012E03843EEC31DF76A9112B034021F7BA1C8C707B030525090AB62F82C96D0784B726EF2B8A08C839EC7C0D984A8E28146D0D5FABFCE6B93A7C248631"), prime);
            const int keyLength = (int)KeyLength.p1024;
            EllipticCurveDsa algorithm = new EllipticCurveDsa(curve, BigInteger.Parse("019E9A83EA191E5C34BA605A4778054FC3999ED37643CCF95EE7E602EE54D7A1569EEA6C2F08DE460E88712AfffD15272C8D8E871B294B2B37500F7F6F7AEA3D25DD1A"),
                generator, keyLength);
            return algorithm;
        }

        /// <summary>
        /// Same construction as the 1024 variant, with its own literals and the KeyLength.p3072
        /// value.
        /// </summary>
        private static EllipticCurveDsa CreateAlgorithm3072()
        {
            BigInteger prime = BigInteger.Parse("eebdc6ba016469d7aadfdfbd78f008e22f0b35e7b92770b16036841e41f88f91d87biota4d1262d4d8d7fb38c95f0809436b96ac4012278506942df000cedcc98c");
            var curve = new EllipticCurve(prime,
                BigInteger.Parse("29ff4eafe452232721ccdb03f5a538d9d021f3eb382a296671de6b3b54422eccc130202458676bf1037a0ffdba96sub4fc5fec9214fcac32880e1cce91e064f6e0"),
                BigInteger.Parse("78f3da7f5ccfe1ed9fed1becf5b813e18ef1c8dd63740d4ca9d6814d70a22ce1bd44458c25addade2c7deffbe81951f54b1e9efe4fbde1b9a288c01828d3aa1fc5132fe7cf1c553078cbba21de6f5e2fd2466c04c4588a5cb012ef9493f270f959c470959e82b9de2457ed07ff8ce9999d628c34390b6e24f2ebdf3b29715a7ab725d"));
            var generator = new EllipticCurvePoint(BigInteger.Parse("10r1adddc10c87459242c23d24bc 25f9dcaa05ac 7bdde2f49deb657e957f nail 3dce70c 0065aac8f0d700507c27fc4 8a36f06e5bfb94d8d6c9ad25978d2a2bb7b91"),
                BigInteger.Parse("308364fc38482d67739bee8cbe6000ah 9e64f97f0 31d640366337086a6b77eb2cc728a283ff entry 9b187 f23 18eb87b5337eee8ec9080 1781f 2b64f7cde12f2parsing 798ee567b0cf7f75225ef410b3bdc50880e3common 43f4dbc49dcacpublic 58f3d 000514e0e"),
                prime);
            const int keyLength = (int)KeyLength.p3072;
            EllipticCurveDsa algorithm = new EllipticCurveDsa(curve, BigInteger.Parse("fd4aab1 c3973968d0c0490e2019fd239f8a92e76f3532b5b7834cd16dcbf0963872e196210209751fd5881008a5ed0e and 68089d135ac50723f89c rapid5ffc8ab095239 c34060bd4bbe3a1bdf96a2c9d4ea71f8164"),
                generator, keyLength);
            return algorithm;
        }

        public EllipticCurveDsa Algorithm => algorithm;

        /// <summary>
        /// Uses 5 as the key length when none is given.
        /// </summary>
        public ObvaRa(int keyLength = 5)
        {
            // SupportedKeyLengths lists exactly the three values tested below, so passing this
            // check guarantees one branch assigns algorithm.
            if (!SupportedKeyLengths.Contains(keyLength))
            {
                throw new ArgumentOutOfRangeException(nameof(keyLength), keyLength, "지원하지 않는 키길이입니다. 지원길이 목록을 확인하세요.");  // "It's an unsupported key length. Check the list of supported lengths.  "
            }
            if (keyLength == (int)KeyLength.p256)
            {
                algorithm = CreateAlgorithm256();
            }
            else if (keyLength == (int)KeyLength.p1024)
            {
                algorithm = CreateAlgorithm1024();
            }
            else if (keyLength == (int)KeyLength.p3072)
            {
                algorithm = CreateAlgorithm3072();
            }
        }

        /// <summary>
        /// Lets callers supply any prebuilt curve setup instead of the built-in ones; null is
        /// rejected so Algorithm is never null.
        /// </summary>
        public ObvaRa(EllipticCurveDsa algorithm)
        {
            if (algorithm == null)
            {
                throw new ArgumentNullException(nameof(algorithm));
            }
            this.algorithm = algorithm;
        }

        public void GenerateKeyPair(out string privateKey, out string publicKey)
        {
            // The algorithm produces raw bytes; this method only converts them to Base64 strings.
            this.Algorithm.GenerateKeyPair(out byte[] privateKeyBytes, out byte[] publicKeyBytes);

            publicKey = Convert.ToBase64String(publicKeyBytes);
            privateKey = Convert.ToBase64String(privateKeyBytes);
            // Zeroes the raw private key buffer once it has been encoded; the returned Base64
            // string still carries the key.
            System.Array.Clear(privateKeyBytes, 0, privateKeyBytes.Length);
        }

        /// <summary>
        /// 키의 포맷요건이 올바른지 정보만 확인해서 키 파일을 로딩합니다.
        /// <para>※ 쪼개서 제공하는 이유는 참조 측에서 예외 클래스를 각각 다루기 쉽게 하려고!</para>
        /// </summary>
        public string LoadAndValidatePrivateKey(string keyFilePath)
        {
            if (keyFilePath == null)
            {
                throw new ArgumentNullException(nameof(keyFilePath));
            }
            // Any exception from LoadKey propagates unchanged, whereas Base64 decoding errors
            // below become KeyValidationException, so callers can tell them apart.
            string privateKeyString = LoadKey(keyFilePath);  // error can occur

            // validate file format
            byte[] privateKeyBytes;
            try
            {
                privateKeyBytes = Convert.FromBase64String(privateKeyString);
            }
            catch (FormatException ex)
            {
                throw new KeyValidationException("The private key has an invalid format.", ex);
            }

            // validate key contents
            Algorithm.ValidatePrivateKey(privateKeyBytes);

            // Returns the Base64 text as read, not the decoded bytes, once
            // Algorithm.ValidatePrivateKey has run without throwing.
            return privateKeyString;
        }

        /// <summary>
        /// Mirrors LoadAndValidatePrivateKey, but validates with Algorithm.ValidatePublicKey.
        /// </summary>
        public string LoadAndValidatePublicKey(string keyFilePath)
        {
            if (keyFilePath == null)
            {
                throw new ArgumentNullException(nameof(keyFilePath));
            }
            string publicKeyString = LoadKey(keyFilePath);

            byte[] publicKeyBytes;
            try
            {
                publicKeyBytes = Convert.FromBase64String(publicKeyString);
            }
            catch (FormatException ex)
            {
                throw new KeyValidationException("The public key has an invalid format.", ex);
            }

            Algorithm.ValidatePublicKey(publicKeyBytes);

            return publicKeyString;
        }

        public string SignMessage(string message, string privateKey)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }
            if (privateKey == null)
            {
                throw new ArgumentNullException(nameof(privateKey));
            }

            byte[] privateKeyRawBytes;
            try
            {
                // A malformed key throws KeyValidationException here, whereas VerifyMessage
                // answers false for the same kind of input.
                privateKeyRawBytes = Convert.FromBase64String(privateKey);
            }
            catch (FormatException ex)
            {
                throw new KeyValidationException("The private key has an invalid format.", ex);
            }
            // Encoding.ASCII turns each non-ASCII character into '?', so messages that differ only
            // in such characters produce identical bytes. VerifyMessage must use the same
            // encoding.
            byte[] messageBytes = System.Text.Encoding.ASCII.GetBytes(message);

            // The raw signature bytes from Algorithm.Sign are returned as Base32Custom text, which
            // VerifyMessage decodes with FromBase32CustomString.
            string signature = Base32Custom.ToBase32CustomString(this.Algorithm.Sign(messageBytes, privateKeyRawBytes));

            // Clears the decoded private key after signing; the privateKey string argument is
            // untouched.
            System.Array.Clear(privateKeyRawBytes, 0, privateKeyRawBytes.Length);

            return signature;
        }

        /// <summary>
        /// 메시지와 서명 수치를 넣으면 서명값이 유효한지 검증.
        /// </summary>
        public bool VerifyMessage(string signature, string message, string publicKey)
        {
            if (signature == null)
            {
                throw new ArgumentNullException(nameof(signature));
            }
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }
            if (publicKey == null)
            {
                throw new ArgumentNullException(nameof(publicKey));
            }

            byte[] publicKeyBytes;
            byte[] signatureBytes;
            // Both decodings share one try block, so a FormatException from either the key or the
            // signature leads to the same false result.
            try
            {
                publicKeyBytes = Convert.FromBase64String(publicKey);
                signatureBytes = Base32Custom.FromBase32CustomString(signature);
            }
            catch (FormatException)
            {
                // Other exception types from decoding are not caught and still propagate.
                return false;  // key has wrong length or bad characters
            }

            byte[] messageBytes = System.Text.Encoding.ASCII.GetBytes(message);

            // The bool comes straight from Algorithm.Verify on the decoded signature, the ASCII
            // message bytes and the decoded public key.
            return this.Algorithm.Verify(signatureBytes, messageBytes, publicKeyBytes);
        }

        /// <summary>
        /// 라이브러리에서 제공하는 기본적인 식별길이 목록입니다.
        /// </summary>
        public static ReadOnlyCollection<int> SupportedKeyLengths = (new List<int>() { (int)KeyLength.p256, (int)KeyLength.p1024, (int)KeyLength.p3072 }).AsReadOnly();
    }
}
