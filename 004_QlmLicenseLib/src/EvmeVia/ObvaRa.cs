namespace EvmeVia;

using System;
using System.Numerics;
using System.Collections.ObjectModel;
using System.Collections.Generic;

public partial class ObvaRa
{
    private readonly EllipticCurveDsa ark;

    // Declare the private method for initializing the DSA with key length 5
    static EllipticCurveDsa InitDsaAlgorithLength5()
    {
        BigInteger prime = 609974289077L;
        BigInteger curveA = 255468607911L;
        BigInteger curveB = 619685643;

        // Define the curve
        var curve = new EllipticCurve(prime, curveA, curveB);

        BigInteger order = 609972751777L;
        BigInteger curveX = 387449541599L;
        BigInteger curveY = 343490943736L;

        // Define the curve generator
        var curveGenerator = new EllipticCurvePoint(curveX, curveY, prime);

        // Hardcoded key length
        int keyLength = 5;

        // Initialize the EllipticCurveDsa algorithm
        return new EllipticCurveDsa(curve, order, curveGenerator, keyLength);
    }

    // Declare the private method for initializing the DSA with key length 10
    static EllipticCurveDsa InitDsaAlgorithLength10()
    {
        // Parse the prime number
        BigInteger prime = BigInteger.Parse("873825882045344089968255085493335355872852900598904887826093480016009420256794013590644417");

        // Parse the curve parameters A and B
        BigInteger curveA = BigInteger.Parse("156803315916103514027589200142938760766370020938055004516162997663464385125093440251195671");
        BigInteger curveB = BigInteger.Parse("176455271155665231021199841516949499915305997128803847336629669287507488542150596503555388");

        // Define the curve using the EllipticCurve class
        var curve = new EllipticCurve(prime, curveA, curveB);

        // Parse the order of the cyclic subgroup
        BigInteger order = BigInteger.Parse("873825882045342151833419169606660927365054122712906901896208199404626893018772195213490059");

        // Parse the curve generator coordinates
        BigInteger curveX = BigInteger.Parse("242715962579922025638637124812736218324365538107444535471363513768149242669208888704622755");
        BigInteger curveY = BigInteger.Parse("394828433906356611304825294632187107584436794725485992478710034056743951191126910220639694");

        // Define the curve generator using EllipticCurvePoint class
        var curveGenerator = new EllipticCurvePoint(curveX, curveY, prime);

        // Hardcoded key length
        int keyLength = 10;

        // Initialize the EllipticCurveDsa algorithm using the EllipticCurveDsa class
        return new EllipticCurveDsa(curve, order, curveGenerator, keyLength);
    }

    // Declare the private method for initializing the DSA with key length 16
    static EllipticCurveDsa InitDsaAlgorithLength16()
    {
        // Parse the prime number
        BigInteger prime = BigInteger.Parse("8866489918287485144240265346615661056570859419684721341019617587383258393142900302531786532222911694231479766320842717419882472483874858657494793439103733");

        // Parse the curve parameters A and B
        BigInteger curveA = BigInteger.Parse("1277197067289157815393128108473200337125968894553866897298133123653868921612970338814530607679169679396065649240788913882535703523163813471403135172480156");
        BigInteger curveB = BigInteger.Parse("5610013460065415125008945799353323970793398276728223127117276315043926374372029329688850141180058275072053338024768650399476036945807494038868722326788018");

        // Define the curve using the EllipticCurve class
        var curve = new EllipticCurve(prime, curveA, curveB);

        // Parse the order of the cyclic subgroup
        BigInteger order = BigInteger.Parse("8866489918287485144240265346615661056570859419684721341019617587383258393142900302531786532222913942983572227617352027459306466864899788017028868946931977");

        // Parse the curve generator coordinates
        BigInteger curveX = BigInteger.Parse("5048309556554410436308892111328012547581840100575881551239353354755666657030073025511763088428329665411808210560681236367231830192953976145917260074754282");
        BigInteger curveY = BigInteger.Parse("5111790623455295081189593002680950072042440019141432889411430849733250200479304795870288673845415833660620084344399107907247607103874237019756185720875310");

        // Define the curve generator using EllipticCurvePoint class
        var curveGenerator = new EllipticCurvePoint(curveX, curveY, prime);

        // Hardcoded key length
        int keyLength = 16;

        // Initialize the EllipticCurveDsa algorithm using the EllipticCurveDsa class
        return new EllipticCurveDsa(curve, order, curveGenerator, keyLength);
    }


    public EllipticCurveDsa Algorithm => this.ark;

    // Constructor for creating the ObvaRa object with a key length
    public ObvaRa(int keyLength = 5)
    {
        if (!SupportedKeyLengths.Contains(keyLength))
        {
            throw new ArgumentOutOfRangeException(nameof(keyLength), keyLength, "Invalid key length.");
        }

        // Use switch-case for key length comparison
        switch (keyLength)
        {
            case 5:
                this.ark = InitDsaAlgorithLength5();
                break;
            case 10:
                this.ark = InitDsaAlgorithLength10();
                break;
            case 16:
                this.ark = InitDsaAlgorithLength16();
                break;


        }
    }

    // Constructor for creating the ObvaRa object with an existing DSA algorithm
    public ObvaRa(EllipticCurveDsa algorithm)
    {
        if (algorithm == null)
        {
            throw new ArgumentNullException(nameof(algorithm));
        }

        this.ark = algorithm;
    }

    // GenerateKeyPair method
    public void GenerateKeyPair(out string privateKey, out string publicKey)
    {
        this.Algorithm.GenerateKeyPair(out var prvKey, out var pubKey);

        // Convert the keys to Base64 strings
        privateKey = Convert.ToBase64String(prvKey);
        publicKey = Convert.ToBase64String(pubKey);

        // Clear the private key array after use (security measure)
        Array.Clear(prvKey, 0, prvKey.Length);
    }

    // LoadAndValidatePrivateKey method
    public string LoadAndValidatePrivateKey(string keyFilePath)
    {
        if (keyFilePath == null)
        {
            throw new ArgumentNullException(nameof(keyFilePath));
        }

        var key = this.LoadKey(keyFilePath);

        byte[] privateKey;
        try
        {
            privateKey = Convert.FromBase64String(key);
        }
        catch (FormatException ex)
        {
            throw new KeyValidationException("The file does not contain a valid base64 string", ex);
        }

        this.Algorithm.ValidatePrivateKey(privateKey);

        return key;
    }

    // LoadAndValidatePublicKey method
    public string LoadAndValidatePublicKey(string keyFilePath)
    {
        if (keyFilePath == null)
        {
            throw new ArgumentNullException(nameof(keyFilePath));
        }

        var key = this.LoadKey(keyFilePath);

        byte[] publicKey;
        try
        {
            publicKey = Convert.FromBase64String(key);
        }
        catch (FormatException ex)
        {
            throw new KeyValidationException("The file does not contain a valid base64 string", ex);
        }

        this.Algorithm.ValidatePublicKey(publicKey);

        return key;
    }

    // SignMessage method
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

        byte[] prvKey;
        try
        {
            prvKey = Convert.FromBase64String(privateKey);
        }
        catch (FormatException ex)
        {
            throw new KeyValidationException("The prvKey does not hold a valid base64 string", ex);
        }

        var data = System.Text.Encoding.ASCII.GetBytes(message);

        var signature = this.Algorithm.Sign(data, prvKey);

        Array.Clear(prvKey, 0, prvKey.Length);

        // Return the signature as a Base32Custom string
        return Base32Custom.ToBase32CustomString(signature);
    }

    // VerifyMessage method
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

        byte[] pubKey;
        byte[] signToCheck;
        try
        {
            pubKey = Convert.FromBase64String(publicKey);
            signToCheck = Base32Custom.FromBase32CustomString(signature);
        }
        catch (FormatException)
        {
            return false;
        }

        var data = System.Text.Encoding.ASCII.GetBytes(message);

        return this.Algorithm.Verify(signToCheck, data, pubKey);
    }

    public static ReadOnlyCollection<int> SupportedKeyLengths = new List<int>
    {
        5,
        10,
        16,
    }.AsReadOnly();


}
