/*
 * Produces and reads license keys made of a one-letter type prefix, the digit 8, a hex flags byte,
 * fixed product and version fields, and optional fields chosen by the flags, followed by a
 * signature. Generation runs GenerateKeys → BuildKeyBody → SignKey, which signs the body with the
 * manager's private key and reorders characters through scrambleMap. For machine-bound types,
 * SignKey also signs the upper-cased machine ID. Decode removes dashes, reads the type from the
 * first character, undoes the reordering and hands off to DecryptKey, which verifies the signature
 * with the public key and fills the fields. Zeros inside hex fields are written as letters from
 * 'G' upward so RestoreZeros can turn them back. A LicenceManager must be assigned before
 * generating or decoding, since logging, keys and feature values all go through it.
 */
using System;
using System.Collections;
using System.Text;
using EvmeVia;

namespace MelleVio;

public class LicenseEngineV5 : LicenseEngineBase
{
    /// <summary>
    /// Keys shorter than this are rejected by DecryptKey before any field is read.
    /// </summary>
    private const int MinimumKeyLength = 17;
    /// <summary>
    /// Only the first 25 characters are permuted; later characters keep their place in both SignKey
    /// and Decode.
    /// </summary>
    private const int ScrambleLength = 25;
    private string prefix;
    private uint licenseId;
    private int productId = -1;
    private int majorVersion;
    private int minorVersion;
    private int[] features;
    private DateTime expirationDate = DateTime.MinValue;
    private int expirationDuration = -1;
    private int numberOfLicenses;
    private bool isValid;
    private string encryptionKey;
    private string machineId;
    private ELicenseType licenseType;
    private bool isEvaluation;
    private ELicenseTypePrefix licenseTypePrefix;
    private uint seed;
    private LicenceManager licenseManager;
    /// <summary>
    /// Signs and verifies messages; SignKey appends its output to the body, and DecryptKey expects
    /// that output to be the last 16 characters of a key.
    /// </summary>
    private ObvaRa crypto = new(5);
    /// <summary>
    /// Swaps positions 1↔16, 3↔18, 5↔20 and 7↔22 and leaves the rest in place; the map is its own
    /// inverse, so applying it the same way in SignKey and Decode restores the original order.
    /// </summary>
    private int[] scrambleMap = { 0, 16, 2, 18, 4, 20, 6, 22, 8, 9, 10, 11, 12, 13, 14, 15, 1, 17, 3, 19, 5, 21, 7, 23, 24 };
    /// <summary>
    /// Character code that ReplaceZeros writes next in place of '0', cycling from 71 ('G') to 90
    /// ('Z'); it persists across calls, so the same number padded twice can come out with different
    /// letters.
    /// </summary>
    private int nextPadChar = 71;

    /// <summary>
    /// Fills every field for key generation from positional arguments and clears the ID, validity
    /// and evaluation flag. UpdatePrefix then derives the evaluation flag and prefix letter from
    /// the expiration date, duration and type, so those must be assigned before it runs.
    /// </summary>
    internal void Populate(string a, int b, int c, int d, int[] e, string f, DateTime g, int h, int i, ELicenseType j, string k)
    {
        prefix = a;
        productId = b;
        majorVersion = c;
        minorVersion = d;
        features = e;
        encryptionKey = f;
        expirationDate = DateTime.MinValue;
        expirationDuration = h;
        numberOfLicenses = i;
        licenseType = j;
        machineId = k;
        licenseId = 0u;
        isValid = false;
        isEvaluation = false;
        licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
        expirationDate = g;
        UpdatePrefix();
    }

    /// <summary>
    /// Restores defaults: one license, no expiration (MinValue date, duration -1), product -1, four
    /// zero feature slots and the generic permanent prefix.
    /// </summary>
    internal void Reset()
    {
        majorVersion = 0;
        minorVersion = 0;
        features = new int[4];
        encryptionKey = string.Empty;
        expirationDate = DateTime.MinValue;
        expirationDuration = -1;
        numberOfLicenses = 1;
        licenseType = ELicenseType.PermanentGeneric;
        machineId = string.Empty;
        productId = -1;
        licenseId = 0u;
        isValid = false;
        isEvaluation = false;
        licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
        UpdatePrefix();
    }

    /// <summary>
    /// Resets the decoded fields, then passes the key straight to DecryptKey as a generic type with
    /// an empty machine ID; unlike Decode, it removes no dashes and does not undo the scramble, so
    /// the key must already be in that form.
    /// </summary>
    internal void InitializeFromKey(string a)
    {
        majorVersion = 0;
        minorVersion = 0;
        features = new int[4];
        encryptionKey = string.Empty;
        expirationDate = DateTime.MinValue;
        expirationDuration = -1;
        numberOfLicenses = 1;
        machineId = string.Empty;
        isValid = false;
        licenseType = ELicenseType.PermanentGeneric;
        isEvaluation = false;
        licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
        DecryptKey(a, "", "", ELicenseType.PermanentGeneric);
    }

    /// <summary>
    /// Turns an entered key back into field values. The type and evaluation flag come from the
    /// first character of the key as given, dashes are dropped, and for keys of 24 characters or
    /// more the scramble is reversed by writing character i to position scrambleMap[i]. Fields are
    /// not reset first.
    /// </summary>
    public override bool Decode(string encKey, string strEncryptionKey)
    {
        if (string.IsNullOrEmpty(encKey))
            return false;

        string ce = encKey;
        ce = ce.Replace("-", "");
        licenseManager.WriteLog($"LicenseEngine:5 - Decode: EncryptedKey: {encKey}");
        var ch = ELicenseType.PermanentGeneric;
        var cg = false;
        ParsePrefix(encKey, ref ch, ref cg);
        var str2 = ce[0].ToString();
        if (ch == ELicenseType.PermanentComputerName)
            _ = Environment.MachineName;

        var str = ce;
        var stringBuilder = new StringBuilder(ce);
        licenseManager.WriteLog($"LicenseEngine:10 - Decoded Key: {str}");
        var length2 = ce.Length;
        // Shorter keys skip unscrambling and pass on unchanged; the bounds checks keep a
        // 24-character key from being written past its end.
        if (length2 >= 24)
        {
            for (int i = 0; i < ScrambleLength; i++)
            {
                if (i < ce.Length)
                {
                    char value = ce[i];
                    int num2 = scrambleMap[i];
                    if (num2 < length2)
                        stringBuilder[num2] = value;
                }
            }

            str = stringBuilder.ToString();
        }

        licenseManager.WriteLog($"LicenseEngine:15 - Decoded Key2: {str}");
        // Set before DecryptKey, so the evaluation flag reflects the prefix even when decoding
        // fails.
        SetEvaluation(cg);
        return DecryptKey(str, strEncryptionKey, str2, ch);
    }

    /// <summary>
    /// Returns a keys, each built from a fresh body. Without a private key, or when a is zero or
    /// negative, the list is empty. A body whose signing yields an empty string is rebuilt and
    /// signed again, with no retry limit.
    /// </summary>
    internal ArrayList GenerateKeys(int a)
    {
        ArrayList list2 = new();
        if (string.IsNullOrEmpty(licenseManager.PrivateKey))
            return list2;

        int num = 0;
        while (num < a)
        {
            string str2;
            string str;
            do
            {
                str2 = BuildKeyBody();
                str = SignKey(str2);
            } while (str.Length == 0);

            list2.Add(str);
            num++;
        }

        return list2;
    }

    /// <summary>
    /// Maps the first character to a license type and evaluation flag. A null or empty string
    /// throws inside the try and keeps the generic permanent prefix. A character matching no case,
    /// including the generic evaluation letter, falls through to generic with evaluation set.
    /// </summary>
    internal static void ParsePrefix(string a, ref ELicenseType b, ref bool c)
    {
        var prefixPermanentGeneric = ELicenseTypePrefix.PrefixPermanentGeneric;
        try
        {
            prefixPermanentGeneric = (ELicenseTypePrefix)a[0];
        }
        catch
        {
        }

        switch (prefixPermanentGeneric)
        {
            case ELicenseTypePrefix.PrefixPermanentGeneric:
                b = ELicenseType.PermanentGeneric;
                c = false;
                return;

            case ELicenseTypePrefix.PrefixPermanentActivation:
                b = ELicenseType.PermanentActivation;
                c = false;
                return;

            case ELicenseTypePrefix.PrefixEvaluationActivation:
                b = ELicenseType.PermanentActivation;
                c = true;
                return;

            case ELicenseTypePrefix.PrefixPermanentComputerName:
                b = ELicenseType.PermanentComputerName;
                c = false;
                return;

            case ELicenseTypePrefix.PrefixEvaluationComputerName:
                b = ELicenseType.PermanentComputerName;
                c = true;
                return;

            case ELicenseTypePrefix.PrefixPermanentUserDefined:
                b = ELicenseType.PermanentComputerKey;
                c = false;
                return;

            case ELicenseTypePrefix.PrefixEvaluationUserDefined:
                b = ELicenseType.PermanentComputerKey;
                c = true;
                return;
        }

        b = ELicenseType.PermanentGeneric;
        c = true;
        return;
    }

    /// <summary>
    /// Stores b as the seed, or the low 32 bits of the current tick count when b is 0, then
    /// populates the fields; it returns true in every case.
    /// </summary>
    internal bool InitializeWithSeed(string a, uint b, int c, int d, int e, int[] f, string g, DateTime h, int i, int j, ELicenseType k, string l)
    {
        if (b != 0)
            seed = b;

        else
            seed = (uint)DateTime.Now.Ticks;

        Populate(a, c, d, e, f, g, h, i, j, k, l);
        return true;
    }

    /// <summary>
    /// Lays out the unsigned key: prefix letter, the digit 8 and two hex flag digits, then two
    /// decimal digits each for product, major and minor version, 10 characters in all. Optional
    /// fields follow in the order DecryptKey reads them: flag 2 adds 4 hex digits of license count,
    /// flag 4 adds 3 of duration, flag 1 adds 8 of features and flag 8 adds 5 of date.
    /// </summary>
    private string BuildKeyBody()
    {
        var stringBuilder = new StringBuilder();
        var bits = 0;
        stringBuilder.Append(FormatInt(ProductID, "00"));
        stringBuilder.Append(FormatInt(MajorVersion, "00"));
        stringBuilder.Append(FormatInt(MinorVersion, "00"));
        var intValue = numberOfLicenses;
        // A single license is expressed by leaving the field out; DecryptKey defaults the count to
        // 1 when flag 2 is clear.
        if (intValue > 1)
        {
            var str = FormatInt(intValue, "X4");
            stringBuilder.Append(ReplaceZeros(str));
            bits |= 2;
        }

        var evaluation = IsEvaluation;
        if (evaluation && ExpirationDuration > 0)
        {
            var intValue2 = ExpirationDuration;
            // Capped at 4095 because three hex digits hold at most FFF.
            if (intValue2 > 4095)
                intValue2 = 4095;
            var str2 = FormatInt(intValue2, "X3");
            stringBuilder.Append(ReplaceZeros(str2));
            bits |= 4;
        }

        // Feature values come from the manager, not the features field; if any of the four is
        // nonzero, all four are written, two hex digits each.
        for (int i = 0; i < 4; i++)
        {
            if (licenseManager.GetFeaturesToEnable(i) != 0)
                bits |= 1;
        }

        if ((bits & 1) == 1)
        {
            for (int i = 0; i < 4; i++)
            {
                var str3 = FormatInt(licenseManager.GetFeaturesToEnable(i), "X2");
                stringBuilder.Append(ReplaceZeros(str3));
            }
        }

        if (evaluation)
        {
            var expiration = ExpirationDate;
            // The date is written only for years 2001–2999. For example, 7 March 2025 becomes
            // month '3', day '07' and offset 25 = '19'; with the day's zero padded as G, this
            // gives 3G719.
            if (expiration != DateTime.MinValue && expiration.Year > 2000 && expiration.Year < 3000)
            {
                bits |= 8;
                var intValue3 = ExpirationDay;
                var intValue4 = ExpirationMonth;
                var intValue5 = ExpirationYear - 2000;
                if (intValue5 > 255)
                    intValue5 = 255;
                stringBuilder.Append(FormatInt(intValue4, "X1"));
                stringBuilder.Append(ReplaceZeros(FormatInt(intValue3, "X2")));
                stringBuilder.Append(ReplaceZeros(FormatInt(intValue5, "X2")));
            }
        }

        // Inserted last because the flags are only known once every field has been considered;
        // three inserts at index 0 leave the prefix first, then 8, then the flags.
        stringBuilder.Insert(0, ReplaceZeros(FormatInt(bits, "X2")));
        stringBuilder.Insert(0, FormatInt(8, "X1"));
        stringBuilder.Insert(0, (char)licenseTypePrefix);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Appends the signature to the body, then permutes the first 25 characters through scrambleMap
    /// and copies the rest in place. For machine-bound types, the upper-cased machine ID is added
    /// to the signed text but not to the key. Returns an empty string when signing yields nothing,
    /// which GenerateKeys treats as a cue to retry.
    /// </summary>
    private string SignKey(string a)
    {
        var licenseKey = string.Empty;
        var machine = MachineID;
        licenseManager.WriteLog("LicenseEngine:20- - PuK: " + licenseManager.PublicKey);
        var type = LicenseType;
        var str3 = a;
        if (type != ELicenseType.PermanentGeneric && 
            type != ELicenseType.PermanentActivation &&
            !string.IsNullOrEmpty(machine))
        {
            machine = machine.ToUpperInvariant();
            str3 += machine;
        }

        var str4 = crypto.SignMessage(str3, licenseManager.PrivateKey);
        if (!string.IsNullOrEmpty(str4))
        {
            a += str4;
            var builder2 = new StringBuilder(a.Length);
            var length = a.Length;
            for (int i = 0; i < ScrambleLength; i++)
            {
                builder2.Insert(i, a[scrambleMap[i]].ToString());
            }

            for (int i = ScrambleLength; i < length; i++)
            {
                builder2.Insert(i, a[i].ToString());
            }

            licenseKey = builder2.ToString();
        }

        licenseManager.WriteLog("LicenseEngine:25 - Key: " + licenseKey);
        return licenseKey;
    }

    /// <summary>
    /// Splits a into b equal pieces, parses each as hex and writes it as decimal left-padded to c
    /// digits; for example, ('1F', 1, 4) gives '0031'. An empty input yields an empty string
    /// because the zero-length piece is skipped.
    /// </summary>
    private string HexToDecimal(string a, int b, int c)
    {
        var str = string.Empty;
        var length = a.Length / b;
        var index = 0;
        var startIndex = 0;
        while (index < b)
        {
            var str2 = a.Substring(startIndex, length);
            if (str2.Length != 0)
            {
                var num3 = Convert.ToUInt32(str2, 0x10);
                // The inner Format builds a pattern such as {0:D4}, which pads the number to c
                // digits.
                var str3 = string.Format(string.Format("{{0:D{0}}}", c), num3);
                str += str3;
            }

            index++;
            startIndex += length;
        }

        return str;
    }

    private void SetEvaluation(bool a)
    {
        isEvaluation = a;
    }

    private string FormatInt(int a, string b)
    {
        return a.ToString(b);
    }

    /// <summary>
    /// Writes each '0' as the current pad letter and keeps other characters. The letter advances
    /// after each use, wraps from Z back to G and skips I, L and O, so '00' starting at G gives
    /// 'GH'.
    /// </summary>
    private string ReplaceZeros(string a)
    {
        var builder = new StringBuilder();
        for (int i = 0; i < a.Length; i++)
        {
            var ch = a[i];
            if (ch == '0')
            {
                builder.Append((char)nextPadChar);
                nextPadChar++;
                if (nextPadChar > 90)
                    nextPadChar = 0x47;

                else if (nextPadChar == 0x49 || nextPadChar == 0x4c || nextPadChar == 0x4f)
                    nextPadChar++;
            }

            else
                builder.Append(ch);
        }

        return builder.ToString();
    }

    /// <summary>
    /// Turns every character from 'G' upward into '0'; uppercase hex digits lie below 'G' and pass
    /// through, so any pad letter decodes the same.
    /// </summary>
    private string RestoreZeros(string a)
    {
        var builder = new StringBuilder();
        for (int i = 0; i < a.Length; i++)
        {
            var ch = a[i];
            if (ch >= 'G')
                builder.Append('0');

            else
                builder.Append(ch);
        }

        return builder.ToString();
    }

    /// <summary>
    /// A set expiration date or positive duration turns the evaluation flag on but never off. The
    /// prefix then pairs the license type with its evaluation or permanent letter; types with no
    /// case are cast straight to the prefix enum.
    /// </summary>
    private void UpdatePrefix()
    {
        if (expirationDate != DateTime.MinValue)
            isEvaluation = true;

        if (expirationDuration > 0)
            isEvaluation = true;

        if (isEvaluation)
        {
            switch (licenseType)
            {
                case ELicenseType.PermanentActivation:
                case ELicenseType.EvaluationActivation:
                case ELicenseType.EvaluationSessionActivation:
                    licenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationActivation;
                    return;

                case ELicenseType.PermanentComputerName:
                    licenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationComputerName;
                    return;

                case ELicenseType.PermanentGeneric:
                    licenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationGeneric;
                    return;

                case ELicenseType.PermanentComputerKey:
                case ELicenseType.EvaluationComputerKey:
                    licenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationUserDefined;
                    return;
            }

            licenseTypePrefix = (ELicenseTypePrefix)licenseType;
        }

        else
        {
            switch (licenseType)
            {
                case ELicenseType.PermanentActivation:
                    licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentActivation;
                    return;

                case ELicenseType.PermanentComputerName:
                    licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentComputerName;
                    return;

                case ELicenseType.PermanentComputerKey:
                    licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentUserDefined;
                    return;

                case ELicenseType.PermanentGeneric:
                    licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
                    return;
            }

            licenseTypePrefix = (ELicenseTypePrefix)licenseType;
        }
    }

    /// <summary>
    /// Returns b characters at position c and advances c; when fewer than b remain, it returns an
    /// empty string and leaves c unchanged.
    /// </summary>
    private string ReadChunk(string a, int b, ref int c)
    {
        if (c + b > a.Length)
            return string.Empty;

        var str = a.Substring(c, b);
        c += b;
        return str;
    }

    /// <summary>
    /// Verifies and parses an unscrambled key. Early rejections return false with isValid false.
    /// After the signature passes, fields are read in BuildKeyBody's order; a parse error or
    /// impossible date throws into the final catch, which returns false. Reaching the end returns
    /// true, with the outcome held in isValid.
    /// </summary>
    private bool DecryptKey(string a, string b, string c, ELicenseType d)
    {
        var success = true;
        isValid = false;
        licenseType = d;
        try
        {
            var length = a.Length;
            string mensaje;
            if (length == 0)
            {
                mensaje = $"LicenseEngine:30 - key length is zero";
                licenseManager.WriteLog(mensaje);
                return false;
            }

            if (length < MinimumKeyLength)
            {
                mensaje = $"LicenseEngine:35 - key length is too small";
                licenseManager.WriteLog(mensaje);
                return false;
            }

            if (string.IsNullOrEmpty(licenseManager.PublicKey))
            {
                mensaje = $"LicenseEngine:40 - public key is empty";
                licenseManager.WriteLog(mensaje);
                return false;
            }

            // The flags sit at positions 2–3, after the prefix letter and version digit. Each set
            // flag lengthens the signed body; for example, flags 03 give 10 + 4 + 8 = 22
            // characters.
            long num2 = Convert.ToInt32(RestoreZeros(a.Substring(2, 2)), 0x10);
            var startIndex = 10;
            if ((num2 & 2) == 2L)
                startIndex += 4;

            if ((num2 & 1) == 1L)
                startIndex += 8;

            if ((num2 & 4) == 4L)
                startIndex += 3;

            if ((num2 & 8) == 8L)
                startIndex += 5;

            if (a.Length < startIndex)
            {
                mensaje = $"LicenseEngine:50 - Key Length is shorted than expected.";
                licenseManager.WriteLog(mensaje);
                return false;
            }

            var cad = a.Substring(0, startIndex);
            // The signature is taken from the end of the key, independent of startIndex; only the
            // body before it is verified.
            var signature = a.Substring(length - 16, 16);
            // Mirrors SignKey: machine-bound types sign the upper-cased machine ID after the body,
            // so the same ID must be set here for verification to pass.
            if (machineId.Length > 0 && d != ELicenseType.PermanentGeneric && d != ELicenseType.PermanentActivation)
            {
                machineId = machineId.ToUpperInvariant();
                cad += machineId;
            }

            if (signature.Length != 16)
                return false;

            licenseManager.WriteLog($"LicenseEngine:55 - Verifying signature: {cad}");
            try
            {
                if (!crypto.VerifyMessage(signature, cad, licenseManager.PublicKey))
                {
                    licenseManager.WriteLog($"LicenseEngine:60 - Signature verification failed, PublicKey: {licenseManager.PublicKey}");
                    return false;
                }
            }

            catch
            {
                return false;
            }

            licenseManager.WriteLog($"LicenseEngine:65 - Signature verified");
            a.Remove(startIndex, 16);
            var str6 = a;
            licenseManager.WriteLog($"LicenseEngine:70 - Key to decode: {str6}");
            // Reads fields from the first character: the prefix is skipped, the version digit is
            // only logged, and the flags are skipped since num2 already holds them.
            var index = 0;
            ReadChunk(str6, 1, ref index);
            var str8 = HexToDecimal(ReadChunk(str6, 1, ref index), 1, 4);
            licenseManager.WriteLog($"LicenseEngine:75 - Version= {str8}");
            ReadChunk(str6, 2, ref index);
            var str10 = ReadChunk(str6, 2, ref index);
            // Product and version fields are plain decimal, so they are converted without a base.
            productId = Convert.ToInt32(str10);
            var str12 = ReadChunk(str6, 2, ref index);
            majorVersion = Convert.ToInt32(str12);
            var str14 = ReadChunk(str6, 2, ref index);
            minorVersion = Convert.ToInt32(str14);
            // Defaults to one license when flag 2 is clear.
            var str15 = "1";
            if ((num2 & 2) == 2L)
            {
                var str16 = RestoreZeros(ReadChunk(str6, 4, ref index));
                str15 = HexToDecimal(str16, 1, 4);
            }

            numberOfLicenses = Convert.ToInt32(str15);
            if ((num2 & 4) == 4L)
            {
                var str17 = RestoreZeros(ReadChunk(str6, 3, ref index));
                var str18 = HexToDecimal(str17, 1, 3);
                // An empty chunk gives an empty string here and marks decoding as failed.
                if (str18.Length < 3)
                    success = false;

                expirationDuration = Convert.ToInt32(str18);
            }

            // Four two-hex-digit values go into the manager's feature slots 0 to 3, not into the
            // features field.
            if ((num2 & 1) == 1L)
            {
                var str19 = ReadChunk(str6, 8, ref index);
                var startIndex2 = 0;
                var str20 = RestoreZeros(str19.Substring(startIndex2, 2));
                startIndex2 += 2;
                str20 = HexToDecimal(str20, 1, 4);
                var str21 = RestoreZeros(str19.Substring(startIndex2, 2));
                startIndex2 += 2;
                str21 = HexToDecimal(str21, 1, 4);
                var str22 = RestoreZeros(str19.Substring(startIndex2, 2));
                startIndex2 += 2;
                str22 = HexToDecimal(str22, 1, 4);
                var str23 = RestoreZeros(str19.Substring(startIndex2, 2));
                startIndex2 += 2;
                str23 = HexToDecimal(str23, 1, 4);
                long indice = 0;
                var featureValue = Convert.ToInt32(str20);
                licenseManager.SetFeature(indice, featureValue);
                indice++;
                featureValue = Convert.ToInt32(str21);
                licenseManager.SetFeature(indice, featureValue);
                indice++;
                featureValue = Convert.ToInt32(str22);
                licenseManager.SetFeature(indice, featureValue);
                indice++;
                featureValue = Convert.ToInt32(str23);
                licenseManager.SetFeature(indice, featureValue);
                indice++;
            }

            if ((num2 & 8) == 8L)
            {
                var str24 = ReadChunk(str6, 5, ref index);
                if (!string.IsNullOrEmpty(str24))
                {
                    var startIndex3 = 0;
                    var num16 = 1;
                    var str25 = HexToDecimal(str24.Substring(startIndex3, num16), 1, num16);
                    startIndex3 += num16;
                    num16 = 2;
                    var str26 = RestoreZeros(str24.Substring(startIndex3, num16));
                    var str27 = HexToDecimal(str26, 1, num16);
                    startIndex3 += num16;
                    num16 = 2;
                    var str28 = RestoreZeros(str24.Substring(startIndex3, num16));
                    var str29 = HexToDecimal(str28, 1, num16);
                    var num17 = Convert.ToInt32(str27);
                    var num18 = Convert.ToInt32(str25);
                    // The year is stored as an offset from 2000 (0x7d0), so two hex digits cover
                    // 2000 to 2255.
                    var num19 = Convert.ToInt32(str29) + 0x7d0;
                    // Out-of-range parts leave the date unset; a day that passes this check but
                    // does not exist in its month, such as 31 in April, makes the DateTime
                    // constructor throw into the catch.
                    if (num17 >= 1 && num17 <= 0x1f && num18 >= 1 && num18 <= 12 && num19 >= 0x7cf && num19 < 0xbb8)
                    {
                        // Expiration is placed at 23:59:59 on that day.
                        expirationDate = new DateTime(num19, num18, num17, 0x17, 0x3b, 0x3b);
                    }
                }
            }

            if (!success)
            {
                licenseManager.WriteLog($"LicenseEngine:80 - DecryptKey failed.");
            }

            else
            {
                licenseManager.WriteLog($"LicenseEngine:85 - DecryptKey succeeded.");
            }

            isValid = success;
        }
        catch (Exception ex)
        {
            licenseManager.WriteLog($"LicenseEngine:90 - DecryptKey failed. " + ex.Message);

            isValid = false;
            return false;
        }

        return true;
    }

    public override bool IsValid()
    {
        return isValid;
    }

    public override string Prefix()
    {
        return prefix;
    }

    public override uint LicenseID()
    {
        return licenseId;
    }

    public override int ProductID => productId;

    public override int MajorVersion => majorVersion;

    public override int MinorVersion => minorVersion;

    /// <summary>
    /// Feature values are read from the manager, where DecryptKey stores them.
    /// </summary>
    public override int Features(int featureSet)
    {
        return licenseManager.GetFeatures(featureSet);
    }

    /// <summary>
    /// Returns -1 when no expiration date is set; ExpirationYear and ExpirationDay follow the same
    /// rule.
    /// </summary>
    public override int ExpirationMonth
    {
        get
        {
            if (expirationDate != DateTime.MinValue)
                return expirationDate.Month;

            return -1;
        }
    }

    public override int ExpirationYear
    {
        get
        {
            if (expirationDate != DateTime.MinValue)
                return expirationDate.Year;

            return -1;
        }
    }

    public override int ExpirationDay
    {
        get
        {
            if (expirationDate != DateTime.MinValue)
                return expirationDate.Day;

            return -1;
        }
    }

    public override DateTime ExpirationDate => expirationDate;

    public override int ExpirationDuration => expirationDuration;

    public override int NumberOfLicenses => numberOfLicenses;

    public override string EncryptionKey => encryptionKey;

    public override string MachineID
    {
        get => machineId;
        set => machineId = value;
    }

    public override ELicenseType LicenseType => licenseType;

    public override bool IsEvaluation => isEvaluation;

    public ELicenseTypePrefix LicenseTypePrefix => licenseTypePrefix;

    public LicenceManager LicenseManager
    {
        get => licenseManager;
        set => licenseManager = value;
    }

    /// <summary>
    /// Values are character codes: BuildKeyBody casts the prefix to char as the key's first
    /// character, and ParsePrefix casts that character back.
    /// </summary>
    public enum ELicenseTypePrefix
    {
        PrefixPermanentGeneric = 71,
        PrefixEvaluationGeneric = 69,
        PrefixPermanentActivation = 65,
        PrefixEvaluationActivation = 66,
        PrefixPermanentComputerName = 67,
        PrefixEvaluationComputerName = 68,
        PrefixPermanentUserDefined = 85,
        PrefixEvaluationUserDefined = 86
    }
}
