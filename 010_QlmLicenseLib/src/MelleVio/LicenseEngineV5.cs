/*
 * Builds and reads license keys made of hex digits and letters. BuildLicenseBody packs a
 * type-prefix letter, a version field, a flags field, and the product, version, count, duration,
 * feature and expiry fields. SignLicense appends a hash and reorders the first 25 characters
 * through keyOrder. Decode restores that order, and DecodeLicenseKey checks the trailing
 * 16-character signature and unpacks the fields. The engine keeps the license fields, the position
 * map and the zero-letter counter as instance state shared across calls, and reads keys and logs
 * through the LicenceManager held in LicenseManager.
 */
using System;
using System.Text;
using EvmeVia;
using System.Collections;
using System.Security.Cryptography;
using IsUtils;
using System.Management;

namespace MelleVio
{
   public class LicenseEngineV5 : LicenseEngineBase
   {
      #region Private constants

      private const int BaseKeyLength = 21;
      private const int MaxKeyLength = 26;
      private const int VersionDigits = 2;
      private const int DateFieldLength = 5;
      private const int LicenseCountLength = 4;
      private const int VersionFieldLength = 6;
      private const int FeatureCount = 4;
      private const int YearDigits = 4;
      private const int ProductFieldLength = 6;
      private const int MinimumKeyLength = 17;
      private const int HexWidth = 4;
      private const int FeatureHexWidth = 4;
      private const int DurationLength = 3;
      private const int HeaderLength = 13;
      private const int ChunkLength = 6;
      private const int SignatureLength = 16;
      private const int FieldLength = 2;
      private const int FlagsLength = 2;
      private const string SeparatorString = "-";
      private const char SeparatorChar = '-';
      private const char PrefixR = 'R';
      private const char BackslashChar = (char)0x5C;
      private const string BackslashString = "\\";
      private const char DigitOne = '1';
      private const char DigitTwo = '2';
      private const char DigitFive = '5';
      private const char DigitSix = '6';
      private const char DigitSeven = '7';
      private const char PrefixM = 'M';
      private const string VersionNine = "9";
      private const string VersionEight = "8";
      private const string VersionSeven = "7";
      private const int ShiftEight = (int)0x8;
      private const int ShiftSixteen = (int)0x10;
      /// <summary>
      /// Bits of the flags field that sits right after the first two key characters; each set bit
      /// means an optional field is present: count 0x02 (4 chars), duration 0x04 (3), features 0x01
      /// (8), expiry date 0x08 (5).
      /// </summary>
      private const int FlagFeatures = 0x01;
      private const int FlagNumberOfLicenses = 0x02;
      private const int FlagExpiryDuration = 0x04;
      private const int FlagExpiryDate = 0x08;
      private const int Flag16 = 0x10;
      private const int Flag32 = 0x20;
      private const int Flag64 = 0x40;
      private const int Flag128 = 0x80;
      private const int VersionPartCount = 4;
      private const int ProductIdStart = 0;
      private const int ProductIdLength = 3;
      private const int VersionLength = 6;
      private const int LicenseLength = 25;
      #endregion

      #region Types

      /// <summary>
      /// The underlying value of each member is the letter written as the first character of a key,
      /// so a key's first character can be cast straight to this enum, as ParseTypePrefix does.
      /// </summary>
      public enum ELicenseTypePrefix
      {
         PrefixPermanentGeneric = 'G',
         PrefixEvaluationGeneric = 'E',
         PrefixPermanentActivation = 'A',
         PrefixEvaluationActivation = 'B',
         PrefixPermanentComputerName = 'C',
         PrefixEvaluationComputerName = 'D',
         PrefixPermanentUserDefined = 'U',
         PrefixEvaluationUserDefined = 'V',
      }

      #endregion

      #region Private variables

      private ObvaRa crypto;
      /// <summary>
      /// Position map for the first 25 key characters: SignLicense reads body[keyOrder[i]] into
      /// slot i, and Decode writes key[i] back to slot keyOrder[i], undoing that move.
      /// </summary>
      private int[] keyOrder;
      private int[] reverseOrder;
      /// <summary>
      /// Letter used for the next '0' in EncodeZeros; it is a field, so the letter sequence
      /// continues across fields and across keys instead of restarting.
      /// </summary>
      private int zeroLetter;
      private string prefix;
      private uint licenseId;
      private int productId;
      private int majorVersion;
      private int minorVersion;
      private int[] features;
      private DateTime expirationDate;
      private int expirationDuration;
      private int numberOfLicenses;
      private bool isValid;
      private string encryptionKey;
      private string machineId;
      private ELicenseType licenseType;
      private bool isEvaluation;
      private ELicenseTypePrefix licenseTypePrefix;
      /// <summary>
      /// Set by CreateLicense either from the caller or, when zero, from the current time.
      /// </summary>
      private UInt32 licenseCode;
      private LicenceManager licenseManager;

      #endregion

      #region Initialization

      /// <summary>
      /// Copies the caller's values and clears validity, evaluation, license id and prefix before
      /// passing the engine to LicenseStateResetter.akiy, so the prefix letter is chosen from the
      /// new values rather than a previous key.
      /// </summary>
      internal void ApplyLicenseData(string prefix, int productId, int majorVersion, int minorVersion, int[] features, string encryptionKey, DateTime expirationDate,
         int expirationDuration, int numberOfLicenses, ELicenseType licenseType, string machineId)
      {
         this.prefix = prefix;
         this.productId = productId;
         this.majorVersion = majorVersion;
         this.minorVersion = minorVersion;
         this.features = features;
         this.expirationDate = expirationDate;
         this.expirationDuration = expirationDuration;
         this.numberOfLicenses = numberOfLicenses;
         isValid = false;
         this.encryptionKey = encryptionKey;
         this.licenseType = licenseType;
         this.machineId = machineId;
         isEvaluation = false;
         licenseId = 0;
         licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
         LicenseStateResetter.akiy(this);
      }

      /// <summary>
      /// Uses -1 for "no product" and "no duration", DateTime.MinValue for "no expiry date", and 1
      /// license, which BuildLicenseBody treats as "omit the count field".
      /// </summary>
      internal void ResetLicenseState()
      {
         majorVersion = 0;
         productId = -1;
         minorVersion = 0;
         features = new int[4];
         expirationDate = DateTime.MinValue;
         expirationDuration = -1;
         numberOfLicenses = 1;
         isValid = false;
         encryptionKey = string.Empty;
         machineId = string.Empty;
         licenseType = ELicenseType.PermanentGeneric;
         licenseId = 0;
         isEvaluation = false;
         licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
         LicenseStateResetter.akiy(this);
      }

      /// <summary>
      /// Clears the fields a key can carry (productId, licenseId and prefix are left as they are)
      /// and then parses the key with an empty encryption key and prefix as a permanent generic
      /// type.
      /// </summary>
      internal void ReadLicense(string key)
      {
         majorVersion = 0;
         minorVersion = 0;
         features = new int[4];
         expirationDate = DateTime.MinValue;
         expirationDuration = -1;
         numberOfLicenses = 1;
         isValid = false;
         encryptionKey = string.Empty;
         machineId = string.Empty;
         licenseType = ELicenseType.PermanentGeneric;
         isEvaluation = false;
         licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
         LicenseFactory2.akja(this, key, "", "", ELicenseType.PermanentGeneric);
      }

      #endregion

      #region ILicenseEngine Members

      /// <summary>
      /// Returns false at once for an empty key. Otherwise it strips a resource-defined substring
      /// and takes the license type and evaluation state from the original key. It then restores
      /// character order and passes the result to LicenseFactory2.akja, whose result becomes the
      /// return value.
      /// </summary>
      public override bool Decode(string encKey, string strEncryptionKey)
      {
         if (StringEmptyChecker.uyw(encKey))
         {
            return false;
         }

         string key = encKey;
         key = StringReplacer.vzw(key, StringResources.GetString(26426), "");
         LicenseLogger.akgg(licenseManager, StringFormatter.wcg(StringResources.GetString(26317), encKey));

         ELicenseType type = ELicenseType.PermanentGeneric;
         bool evaluation = false;
         LicenseTypeParser.akjc(encKey, ref type, ref evaluation);

         char firstChar = CharAt.yjf(key, 0);
         // The first character is kept separately and passed on as the key prefix.
         string keyPrefix = CharConverter.aexe(ref firstChar);

         if (type == ELicenseType.PermanentComputerName)
         {
            ComputerNameProvider.vak();
         }

         string decoded = key;
         StringBuilder builder = StringBuilderFactory2.yxv(key);
         LicenseLogger.akgg(licenseManager, StringFormatter.wcg(StringResources.GetString(26243), decoded));

         // keyLength is taken once, before the loop; slots at or beyond it are skipped, so no
         // write lands past the end of the builder.
         int keyLength = StringLength.xei(key);
         // Only keys of 24 or more characters are reordered; shorter ones reach the parser
         // unchanged. Each of the first 25 characters moves from position i to keyOrder[i], the
         // inverse of the move SignLicense makes.
         if (keyLength >= 24)
         {
            for (int index = 0; index < 25; index++)
            {
               if (index < StringLength.xei(key))
               {
                  char current = CharAt.yjf(key, index);
                  int target = keyOrder[index];
                  if (target < keyLength)
                  {
                     StringBuilderWriter.akgk(builder, target, current);
                  }
               }
            }

            decoded = StringConverter.vcs(builder);
         }

         LicenseLogger.akgg(licenseManager, StringFormatter.wcg(StringResources.GetString(26279), decoded));
         // The evaluation state comes from the key's prefix letter, not from any expiry field
         // decoded later.
         SetEvaluation(evaluation);
         return LicenseFactory2.akja(this, decoded, strEncryptionKey, keyPrefix, type);
      }

      /// <summary>
      /// Returns an empty list when LicenseManagerInfo.adzi yields an empty value, and also when
      /// count is zero or negative.
      /// </summary>
      internal System.Collections.ArrayList ReadKeyParts(int count)
      {
         System.Collections.ArrayList keys = ArrayListFactory.aftg();

         if (StringEmptyChecker.uyw(LicenseManagerInfo.adzi(licenseManager)))
         {
            return keys;
         }
         else
         {
            string key = string.Empty;
            string body = null;
            int found = 0;

            // An empty key from SignLicense is rebuilt and signed again instead of being added, so
            // the list holds only non-empty keys; each added key increments found until count is
            // reached.
            while (found < count)
            {
               if (StringLength.xei(key) == 0)
               {
                  body = BuildLicenseBody();
                  key = SignLicense(body);
                  continue;
               }

               ArrayListAdder.afti(keys, key);
               key = string.Empty;
               found++;
            }
         }
         return keys;
      }

      /// <summary>
      /// Maps a key's first character to a license type and evaluation state. If reading the first
      /// character throws, for example on an empty key, the exception is swallowed and the key is
      /// treated as 'G': permanent generic, not evaluation. Both the permanent and evaluation
      /// letters of a pair give the same ELicenseType and differ only in isEvaluation.
      /// </summary>
      internal static void ParseTypePrefix(string key, ref ELicenseType licenseType, ref bool isEvaluation)
      {
         ELicenseTypePrefix typePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
         try { typePrefix = (ELicenseTypePrefix)CharAt.yjf(key, 0); }
         catch { }

         switch (typePrefix)
         {
            case ELicenseTypePrefix.PrefixPermanentGeneric:
               licenseType = ELicenseType.PermanentGeneric;
               isEvaluation = false;
               break;
            case ELicenseTypePrefix.PrefixPermanentActivation:
               licenseType = ELicenseType.PermanentActivation;
               isEvaluation = false;
               break;
            case ELicenseTypePrefix.PrefixEvaluationActivation:
               licenseType = ELicenseType.PermanentActivation;
               isEvaluation = true;
               break;
            case ELicenseTypePrefix.PrefixPermanentComputerName:
               licenseType = ELicenseType.PermanentComputerName;
               isEvaluation = false;
               break;
            case ELicenseTypePrefix.PrefixEvaluationComputerName:
               licenseType = ELicenseType.PermanentComputerName;
               isEvaluation = true;
               break;
            case ELicenseTypePrefix.PrefixPermanentUserDefined:
               if (typePrefix == ELicenseTypePrefix.PrefixPermanentUserDefined)
               {
                  licenseType = ELicenseType.PermanentComputerKey;
                  isEvaluation = false;
               }
               break;
            case ELicenseTypePrefix.PrefixEvaluationUserDefined:
               if (typePrefix == ELicenseTypePrefix.PrefixEvaluationUserDefined)
               {
                  licenseType = ELicenseType.PermanentComputerKey;
                  isEvaluation = true;
               }
               break;
            // 'E' and any character that is not one of the listed letters both give a generic
            // evaluation license.
            case ELicenseTypePrefix.PrefixEvaluationGeneric:
            default:
               licenseType = ELicenseType.PermanentGeneric;
               isEvaluation = true;
               break;
         }
      }

      /// <summary>
      /// A licenseCode of zero means "not supplied"; the code is then derived from the current
      /// clock via DateNumberReader.afou. The method always returns true.
      /// </summary>
      internal bool CreateLicense(string prefix, UInt32 licenseCode, int productId, int majorVersion, int minorVersion, int[] features, string encryptionKey, DateTime expirationDate,
         int expirationDuration, int numberOfLicenses, ELicenseType licenseType, string machineId)
      {
         if (licenseCode != 0)
         {
            this.licenseCode = licenseCode;
         }
         else
         {
            DateTime now = Clock.ydn();
            this.licenseCode = (UInt32)DateNumberReader.afou(ref now);
         }

         ApplyLicenseData(prefix, productId, majorVersion, minorVersion, features, encryptionKey, expirationDate,
            expirationDuration, numberOfLicenses, licenseType, machineId);

         return true;
      }

      /// <summary>
      /// Appends product, major and minor version, then the optional fields in the order count,
      /// duration, features, expiry date. Its three Insert(0) calls then put the flags, the version
      /// text and the prefix letter in front of them. The final order is prefix, version, flags,
      /// product, major, minor and optional fields, which is the order DecodeLicenseKey reads back.
      /// </summary>
      private string BuildLicenseBody()
      {
         int flags = 0;
         StringBuilder builder = new StringBuilder();

         int duration;
         string text;

         // Encode product and version
         builder.Append(FormatNumber(ProductIdReader.akgu(this), StringResources.GetString(25021)));
         builder.Append(FormatNumber(MajorVersionReader.akgy(this), StringResources.GetString(25021)));
         builder.Append(FormatNumber(MinorVersionReader.akha(this), StringResources.GetString(25021)));

         // A single license writes no count field and leaves the 0x02 flag clear; the reader then
         // falls back to a resource default.
         if (numberOfLicenses > 1)
         {
            text = FormatNumber(numberOfLicenses, StringResources.GetString(38492));
            builder.Append(EncodeZeros(text));
            flags |= FlagNumberOfLicenses;
         }

         bool skipExpiry = ExpiryDisabledReader.akhe(this);

         if (!skipExpiry)
         {
            if (DurationReader.akhg(this) > 0)
            {
               duration = DurationReader.akhg(this);
               // The duration field is read back as three hex digits, and 4095 is 0xFFF, the
               // largest three hex digits can hold. For example, a duration of 5000 is stored as
               // 4095.
               if (duration > 4095)
               {
                  duration = 4095;
               }
               text = FormatNumber(duration, StringResources.GetString(37362));
               builder.Append(EncodeZeros(text));
               flags |= FlagExpiryDuration;
            }
         }

         // If any of the four feature values is non-zero, all four are written, so the field keeps
         // its fixed 8-character width (2 per feature).
         for (int index = 0; index < 4; index++)
         {
            if (FeatureReader.akhi(licenseManager, index) != 0)
            {
               flags |= FlagFeatures;
            }
         }

         if ((flags & FlagFeatures) == FlagFeatures)
         {
            for (int index = 0; index < 4; index++)
            {
               text = FormatNumber(FeatureReader.akhi(licenseManager, index), StringResources.GetString(37228));
               builder.Append(EncodeZeros(text));
            }
         }

         if (!skipExpiry)
         {
            DateTime date = ExpiryDateReader.akhk(this);
            if (DateComparer.xlm(date, DateTime.MinValue))
            {
               // Only expiry years above 2000 and below 3000 are written; other years leave the
               // date flag clear, so the key carries no date.
               if (YearReader.akhm(ref date) > 2000)
               {
                  if (YearReader.akhm(ref date) < 3000)
                  {
                     flags |= FlagExpiryDate;

                     int day = ExpiryDayReader.akho(this);
                     int month = ExpiryMonthReader.akhq(this);
                     int year = ExpiryYearReader.akhs(this);
                     // The year is stored as an offset from 2000 in two hex digits and capped at
                     // 255 (0xFF). For example, 2031 is stored as 31.
                     year -= 2000;
                     if (year > 255)
                     {
                        year = 255;
                     }

                     // The month is written without zero encoding because months 1 to 12 contain
                     // no '0' digit in hex; day and year can, so they go through EncodeZeros.
                     builder.Append(FormatNumber(month, StringResources.GetString(37231)));
                     builder.Append(EncodeZeros(FormatNumber(day, StringResources.GetString(37228))));
                     builder.Append(EncodeZeros(FormatNumber(year, StringResources.GetString(37228))));
                  }
               }
            }
         }

         text = FormatNumber(flags, StringResources.GetString(37228));
         // The flags are formatted only after every optional field has been appended, because each
         // field sets its bit on the way.
         builder.Insert(0, EncodeZeros(text));

         text = FormatNumber(8, StringResources.GetString(37231));
         builder.Insert(0, text);

         char prefixChar = (char)licenseTypePrefix;
         builder.Insert(0, prefixChar);

         return (StringConverter.vcs(builder));
      }

      /// <summary>
      /// For types other than generic and activation, a non-empty machine id is normalized and
      /// appended to the hashed text but not to the key, so the reader must append the same id to
      /// verify. The hash is appended to the body, and the result is reordered through keyOrder. An
      /// empty hash gives an empty result.
      /// </summary>
      private string SignLicense(string body)
      {
         string result = string.Empty;

         string machine = MachineIdReader.akhy(this);
         // The machine value is masked in the log message.
         LicenseLogger.akgg(licenseManager, MessageJoiner.vku(StringResources.GetString(35574), "****"));
         ELicenseType type = LicenseTypeReader.akia(this);
         string hashInput = body;

         if (type != ELicenseType.PermanentGeneric)
         {
            if (type != ELicenseType.PermanentActivation)
            {
               if (!StringEmptyChecker.uyw(machine))
               {
                  machine = MachineIdNormalizer.akic(machine);
                  hashInput = MessageJoiner.vku(hashInput, machine);
               }
            }
         }

         string hash = LicenseHasher.akie(crypto, hashInput, LicenseManagerInfo.adzi(licenseManager));
         if (!StringEmptyChecker.uyw(hash))
         {
            body = MessageJoiner.vku(body, hash);

            StringBuilder builder = new StringBuilder(StringLength.xei(body));
            int length = StringLength.xei(body);

            // Position i of the result takes body[keyOrder[i]]; every keyOrder entry must be less
            // than the length of body plus hash, or CharAt.yjf is asked for a position past the
            // end.
            for (int index = 0; index < 25; index++)
            {
               char current = CharAt.yjf(body, keyOrder[index]);
               builder.Insert(index, CharConverter.aexe(ref current));
            }

            // Characters from position 25 onward are copied in place, unmoved.
            for (int index = 25; index < length; index++)
            {
               char current = CharAt.yjf(body, index);
               builder.Insert(index, CharConverter.aexe(ref current));
            }

            result = StringConverter.vcs(builder);
         }

         LicenseLogger.akgg(licenseManager, MessageJoiner.vku(StringResources.GetString(34236), result));
         return (result);
      }

      /// <summary>
      /// Cuts text into count slices of length characters starting at position 0. Each non-empty
      /// slice's length and StringHasher.afss hash are formatted through a resource string and
      /// encoded with HashEncoder.afwu, and the pieces are concatenated. Slices past the end of
      /// text are skipped.
      /// </summary>
      private string ChecksumSegments(string text, int count, int offset, int length)
      {
         string result = string.Empty;
         int position = 0;

         for (int index = 0; index < count; index++)
         {
            string segment = StringSlicer.xek(text, position, length);

            if (StringLength.xei(segment) != 0)
            {
               UInt64 hash;
               hash = StringHasher.afss(segment);
               string part = StringFormatter.wcg(StringFormatter.wcg(StringResources.GetString(34582), (object)StringLength.xei(segment)), (object)hash);
               part = HashEncoder.afwu(part);
               result = MessageJoiner.vku(result, part);
            }

            position = position + length;
         }

         return (result);
      }

      /// <summary>
      /// Cuts text into parts slices of equal size and parses each as base-16. Each value is
      /// formatted with the given width through a resource format, and the results are
      /// concatenated. Because the size uses integer division, leftover characters at the end are
      /// dropped; with parts = 1 the whole text is one slice.
      /// </summary>
      private string HexToDecimal(string text, int parts, int width)
      {
         string result = string.Empty;

         int partLength = StringLength.xei(text) / parts;

         int index = 0;
         int position = 0;

         while (index < parts)
         {
            string part = StringSlicer.xek(text, position, partLength);

            if (StringLength.xei(part) != 0)
            {
                var value = HexParser.akig(part, 16);
                string formatted = StringFormatter.wcg(StringFormatter.wcg(StringResources.GetString(34388), (object)width), (object)value);
                result = MessageJoiner.vku(result, formatted);
            }

            index = index + 1;
            position = position + partLength;
         }

         return result;
      }

      private void SetEvaluation(bool value)
      {
         isEvaluation = value;
      }

      /// <summary>
      /// Negative parses are returned unchanged, and four-character text is taken as a full year.
      /// </summary>
      private int ParseYear(string text)
      {
         int year = IntParser2.ygl(text);
        
         if (year < 0)
         {
            return year;
         }

         if (StringLength.xei(text) == 4)
         {
            return (year);
         }
         else
         {
            if (StringLength.xei(text) == 2)
            {
               // WARNING: Yearb2KAssumption 
               if (year < 96)
               {
                  year += 2000;
               }
               else
               {
                  if (year > 99)
                  {
                     year += 2000;
                  }
                  else
                  {
                     year += 1900;
                  }
               }
            }

            return year;
         }
      }

      private string FormatNumber(int value, string format)
      {
            return IndexFormatter.aggs(ref value, format);
      }

      /// <summary>
      /// Replaces each '0' with the current zeroLetter and advances it. For example, "0A0" with
      /// zeroLetter at 'H' gives "HAJ", because the letter after H is I, which is skipped to J.
      /// Every letter produced is 'G' or later, so DecodeZeros can tell it apart from hex digits.
      /// </summary>
      private string EncodeZeros(string text)
      {
         int index;
         char current;

         StringBuilder builder = new StringBuilder();

         for (index = 0; index < StringLength.xei(text); index = index + 1)
         {
            current = CharAt.yjf(text, index);
            if (current == '0')
            {
               CharAppender.yxz(builder, (char)zeroLetter);
               zeroLetter = zeroLetter + 1;

               if (zeroLetter > 'Z')
               {
                  // After letter Z the block restarts from letter G
                  zeroLetter = 'G';
               }
               else if ((zeroLetter == 'I') || (zeroLetter == 'L') || (zeroLetter == 'O'))
               {
                  // These letters may be mistaken for other letters or
                  // numbers
                  zeroLetter = zeroLetter + 1;
               }
            }
            else
            {
               CharAppender.yxz(builder, current);
            }
         }
         return (StringConverter.vcs(builder));
      }

      /// <summary>
      /// Any character from 'G' (0x47) upward becomes '0', and everything below, including the hex
      /// digits 0-9 and A-F, is kept. For example, "HAJ" becomes "0A0".
      /// </summary>
      private string DecodeZeros(string text)
      {
         StringBuilder builder = new StringBuilder();
         char current;

         for (int index = 0; index < StringLength.xei(text); index++)
         {
            current = CharAt.yjf(text, index);
            if (current < 0x47)
            {
               CharAppender.yxz(builder, (char)current);
            }
            else
            {
               CharAppender.yxz(builder, (char)0x30);
            }
         }
         return (StringConverter.vcs(builder));
      }

      /// <summary>
      /// A stored expiry date or a positive duration marks the license as evaluation. This method
      /// never sets isEvaluation back to false, so an earlier true stays. The license type and that
      /// state then choose the prefix letter.
      /// </summary>
      private void ComputeTypePrefix()
      {
         if (DateComparer.xlm(expirationDate, DateTime.MinValue))
         {
            isEvaluation = true;
         }

         if (expirationDuration > 0)
         {
            isEvaluation = true;
         }

         if (!isEvaluation)
         {
            int type = ((int)licenseType);

            if (type == (int)ELicenseType.PermanentActivation)
            {
               licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentActivation;
               return;
            }

            if (type == (int)ELicenseType.PermanentComputerName)
            {
               licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentComputerName;
               return;
            }

            if (type == (int)ELicenseType.PermanentComputerKey)
            {
               licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentUserDefined;
               return;
            }

            if (type == (int)ELicenseType.PermanentGeneric)
            {
               licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
               return;
            }

            // Any other type value is cast directly to the prefix enum, so its numeric value
            // becomes the prefix character.
            licenseTypePrefix = (ELicenseTypePrefix)licenseType;
            return;
         }
         else
         {
            int type = ((int)licenseType);

            // Besides the activation type, raw values equal to 'B' and 'F' also give the
            // evaluation activation prefix; likewise 'V' below gives the evaluation user-defined
            // prefix.
            if (type == (int)ELicenseType.PermanentActivation || type == 'B' || type == 'F')
            {
               licenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationActivation;
               return;
            }

            if (type == (int)ELicenseType.PermanentComputerName)
            {
               licenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationComputerName;
               return;
            }

            if (type == (int)ELicenseType.PermanentComputerKey || type == 'V')
            {
               licenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationUserDefined;
               return;
            }

            if (type == (int)ELicenseType.PermanentGeneric)
            {
               licenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationGeneric;
               return;
            }

            licenseTypePrefix = (ELicenseTypePrefix)licenseType;
            return;
         }
      }

      /// <summary>
      /// Returns an empty string and leaves position unchanged when fewer than length characters
      /// remain, so later reads start from the same place.
      /// </summary>
      private string ReadSegment(string text, int length, ref int position)
      {
         if (position + length > StringLength.xei(text))
         {
            return string.Empty;
         }
         else
         {
            string segment = StringSlicer.xek(text, position, length);
            position = position + length;

            return segment;
         }
      }

      /// <summary>
      /// Returns false for an empty key, a key shorter than 17 characters, a missing manager key, a
      /// key shorter than its flags require, a failed or throwing signature check, or any exception
      /// while parsing. Otherwise it returns true, and isValid records whether the fields also
      /// passed their checks.
      /// </summary>
      private bool DecodeLicenseKey(string key, string cryptKey, string keyPrefix, ELicenseType type)
      {
         isValid = false;
         licenseType = type;

         int keyLength;
         string message;
         long flags;
         int bodyLength;
         string body, signature;
         bool valid = true;

         try
         {
            keyLength = StringLength.xei(key);
            if (keyLength == 0)
            {
               message = MessageFormatter.way(StringResources.GetString(32938), new object[0]);
               LicenseLogger.akgg(licenseManager, message);
               return false;
            }

            if (keyLength < 17)
            {
               message = MessageFormatter.way(StringResources.GetString(32802), new object[0]);
               LicenseLogger.akgg(licenseManager, message);
               return false;
            }

            if (StringEmptyChecker.uyw(ManagerKeyReader.adzm(licenseManager)))
            {
               message = MessageFormatter.way(StringResources.GetString(33789), new object[0]);
               LicenseLogger.akgg(licenseManager, message);
               return false;
            }

            // The flags are the two characters at positions 2 and 3, with zero letters turned back
            // into '0' and parsed as hex.
            flags = LongParser.yyl(DecodeZeros(StringSlicer.xek(key, 2, 2)), 16);

            // The base length of 10 covers prefix (1), version (1), flags (2), product (2), major
            // (2) and minor (2). For example, flags 0x0A add 4 for the count and 5 for the date,
            // giving 19.
            bodyLength = 10;
            if ((flags & FlagNumberOfLicenses) == FlagNumberOfLicenses)
            {
                bodyLength += 4;
            }
            if ((flags & FlagFeatures) == FlagFeatures)
            {
                bodyLength += 8;
            }
            if ((flags & FlagExpiryDuration) == FlagExpiryDuration)
            {
                bodyLength += 3;
            }
            if ((flags & FlagExpiryDate) == FlagExpiryDate)
            {
                bodyLength += 5;
            }
            if (StringLength.xei(key) < bodyLength)
            {
               message = MessageFormatter.way(StringResources.GetString(33684), new object[0]);
               LicenseLogger.akgg(licenseManager, message);
               return false;
            }

            body = StringSlicer.xek(key, 0, bodyLength);
            // The signature is always the last 16 characters, whatever the flags say.
            signature = StringSlicer.xek(key, keyLength - 16, 16);

            // Mirrors SignLicense: for types other than generic and activation, a non-empty
            // machine id is normalized and appended to the body before verification. A key made
            // for one machine id therefore fails the check under another.
            if (StringLength.xei(machineId) > 0)
            {
               if (type != ELicenseType.PermanentGeneric)
               {
                  if (type != ELicenseType.PermanentActivation)
                  {
                     machineId = MachineIdNormalizer.akic(machineId);
                     body = MessageJoiner.vku(body, machineId);
                  }
               }
            }

            if (StringLength.xei(signature) != 16)
            {
               return false;
            }
            else
            {
               LicenseLogger.akgg(licenseManager, StringFormatter.wcg(StringResources.GetString(33628), body));

               try
               {
                  if (!SignatureVerifier.akik(crypto, signature, body, ManagerKeyReader.adzm(licenseManager)))
                  {
                     LicenseLogger.akgg(licenseManager, StringFormatter.wcg(StringResources.GetString(47408), "****"));
                     return false;
                  }
               }
               catch
               {
                  return false;
               }

               LicenseLogger.akgg(licenseManager, MessageFormatter.way(StringResources.GetString(47295), new object[0]));
            }

            SubstringHelper.adxq(key, bodyLength, 16);

            string text = key;
            LicenseLogger.akgg(licenseManager, StringFormatter.wcg(StringResources.GetString(44095), text));

            // Fields are read in the same order BuildLicenseBody wrote them: the prefix and flags
            // are skipped here, because the flags were already parsed above.
            int position = 0;
            ReadSegment(text, 1, ref position);
            string version = HexToDecimal(ReadSegment(text, 1, ref position), 1, 4);
            LicenseLogger.akgg(licenseManager, StringFormatter.wcg(StringResources.GetString(46601), version));

            ReadSegment(text, 2, ref position);
            productId = IntParser2.ygl(ReadSegment(text, 2, ref position));
            majorVersion = IntParser2.ygl(ReadSegment(text, 2, ref position));
            minorVersion = IntParser2.ygl(ReadSegment(text, 2, ref position));

            // Without the count flag the license count comes from a resource default instead of
            // the key.
            string count = StringResources.GetString(45052);
            if ((flags & FlagNumberOfLicenses) == FlagNumberOfLicenses)
            {
               string countText = DecodeZeros(ReadSegment(text, 4, ref position));
               count = HexToDecimal(countText, 1, 4);
            }
            numberOfLicenses = IntParser2.ygl(count);

            if ((flags & FlagExpiryDuration) == FlagExpiryDuration)
            {
               string durationText = DecodeZeros(ReadSegment(text, 3, ref position));
               string duration = HexToDecimal(durationText, 1, 3);
               // A converted duration shorter than three characters marks the license invalid, but
               // parsing continues and the duration is still stored.
               if (StringLength.xei(duration) < 3)
               {
                  valid = false;
               }
               expirationDuration = IntParser2.ygl(duration);
            }

            if ((flags & FlagFeatures) == FlagFeatures)
            {
               string featureText = ReadSegment(text, 8, ref position);
               string[] values = new string[4];

               for (int index = 0; index < 4; index++)
               {
                  // Each feature uses two characters, with zero letters restored before the hex
                  // conversion.
                  string value = DecodeZeros(StringSlicer.xek(featureText, index * 2, 2));
                  values[index] = HexToDecimal(value, 1, 4);
               }

               for (long feature = 0; feature < 4; feature++)
               {
                  int value = IntParser2.ygl(values[feature]);
                  FeatureWriter.akiq(licenseManager, feature, value);
               }
            }

            if ((flags & FlagExpiryDate) == FlagExpiryDate)
            {
               string dateText = ReadSegment(text, 5, ref position);
               if (!StringEmptyChecker.uyw(dateText))
               {
                  // The date field holds month (1 hex char), day (2) and year offset from 2000
                  // (2). For example, "C1F1F" with no zero letters gives month 12, day 31, year
                  // 2031.
                  string monthText = HexToDecimal(StringSlicer.xek(dateText, 0, 1), 1, 1);
                  string dayText = HexToDecimal(DecodeZeros(StringSlicer.xek(dateText, 1, 2)), 1, 2);
                  string yearText = HexToDecimal(DecodeZeros(StringSlicer.xek(dateText, 3, 2)), 1, 2);

                  int day = IntParser2.ygl(dayText);
                  int month = IntParser2.ygl(monthText);
                  int year = IntParser2.ygl(yearText) + 2000;

                  // Dates outside these ranges leave expirationDate unchanged. An impossible day
                  // within range, such as 31 in a 30-day month, makes the DateTime constructor
                  // throw, and the catch below returns false.
                  if (day >= 1 && day <= 31 && month <= 12 && year >= 1999 && month >= 1 && year < 3000)
                  {
                     // The expiry time is set to 23:59:59 so that the whole last day counts.
                     expirationDate = new DateTime(year, month, day, 23, 59, 59);
                  }
               }
            }

            if (!valid)
            {
               LicenseLogger.akgg(licenseManager, MessageFormatter.way(StringResources.GetString(43463), new object[0]));
            }
            else
            {
               LicenseLogger.akgg(licenseManager, MessageFormatter.way(StringResources.GetString(43034), new object[0]));
            }

            isValid = valid;
         }
         catch (System.Exception exception)
         {
            LicenseLogger.akgg(licenseManager, MessageFormatter.way(MessageJoiner.vku(StringResources.GetString(43059), ExceptionFormatter.vbw(exception)), new object[0]));
            isValid = false;
            return false;
         }

         return true;
      }

      public override bool IsValid()
      {
         return (isValid);
      }

      public override string Prefix()
      {
         return (prefix);
      }

      public override UInt32 LicenseID()
      {
         return (licenseId);
      }

      public override int ProductID
      {
         get { return (productId); }
      }

      public override int MajorVersion
      {
         get { return (majorVersion); }
      }

      public override int MinorVersion
      {
         get { return (minorVersion); }
      }

      /// <summary>
      /// Reads from the licence manager via FeatureLookup.abrq, not from the features array.
      /// </summary>
      public override int Features(int featureSet)
      {
         return FeatureLookup.abrq(licenseManager, featureSet);
      }

      /// <summary>
      /// Each date-part accessor returns -1 unless DateComparer.xlm holds for the stored date
      /// against DateTime.MinValue, the value the reset methods use when there is no expiry date.
      /// </summary>
      public override int ExpirationMonth
      {
         get
         {
            if (DateComparer.xlm(expirationDate, DateTime.MinValue))
            {
               return MonthReader.akis(ref expirationDate);
            }
            else
            {
               return (-1);
            }
         }
      }

      public override int ExpirationYear
      {
         get
         {
            if (DateComparer.xlm(expirationDate, DateTime.MinValue))
            {
               return YearReader.akhm(ref expirationDate);
            }
            else
            {
               return (-1);
            }
         }
      }

      public override int ExpirationDay
      {
         get
         {
            if (DateComparer.xlm(expirationDate, DateTime.MinValue))
            {
               return DayReader.akiu(ref expirationDate);
            }
            else
            {
               return (-1);
            }
         }
      }

      /// <summary>
      /// Returns the raw field, so a license without a date gives DateTime.MinValue instead of -1.
      /// </summary>
      public override DateTime ExpirationDate
      {
         get
         {
            return expirationDate;
         }
      }

      /// <summary>
      /// Returns -1 after a reset when the key carried no duration field.
      /// </summary>
      public override int ExpirationDuration
      {
         get
         {
            return expirationDuration;
         }
      }

      public override int NumberOfLicenses
      {
         get
         {
            return (numberOfLicenses);
         }
      }

      public override string EncryptionKey
      {
         get
         {
            return (encryptionKey);
         }
      }

      public override string MachineID
      {
         get
         {
            return (machineId);
         }
         set
         {
            machineId = value;
         }
      }

      public override ELicenseType LicenseType
      {
         get
         {
            return (licenseType);
         }
      }

      public override bool IsEvaluation
      {
         get
         {
            return (isEvaluation);
         }
      }

      public LicenseEngineV5.ELicenseTypePrefix LicenseTypePrefix
      {
         get
         {
            return licenseTypePrefix;
         }
      }

      /// <summary>
      /// The manager supplies the signing and verification keys and the feature values, and
      /// receives every log message.
      /// </summary>
      public MelleVio.LicenceManager LicenseManager
      {
         get { return licenseManager; }
         set { licenseManager = value; }
      }

      #endregion
   }
}
