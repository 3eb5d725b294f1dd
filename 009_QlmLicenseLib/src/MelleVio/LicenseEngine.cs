/*
 * Turns license attributes into signed, scrambled key strings and turns such strings back into
 * attributes with a validity flag. When generating, BuildKeyBody packs a type letter, a version
 * digit, a hex flag byte and fixed-width fields into a body. SignKey then appends a signature from
 * the crypto helper and reorders the first 25 characters. Decode reverses the reordering, and
 * DecryptKey verifies the signature and reads the fields back in the same order, guided by the
 * flag byte. The LicenseManager property must be set first, because it supplies the keys, the
 * feature values and the log, and nextPaddingChar carries across calls so padding letters differ
 * from key to key.
 */
using System;
using System.Collections;
using System.Text;

namespace MelleVio {

/// <summary>
/// Holds one set of license attributes at a time. They are either filled by Initialize before
/// generating keys, or overwritten by DecryptKey while a key is decoded, so a single instance
/// should not be used for both at once.
/// </summary>
public class LicenseEngine : LicenseEngineBase {
   //-------------------------------------------------------------------------
   // Members
   //-------------------------------------------------------------------------
   #region Constants
   private const int MinimumKeyLength = 17;

   /// <summary>
   /// Decode strips every occurrence before reordering, so the way the caller groups the key does
   /// not affect the positions that scrambleOrder refers to.
   /// </summary>
   private const string KeySeparator = "-";

   /// <summary>
   /// Number of leading positions that are reordered. SignKey indexes str[scrambleOrder[i]] for
   /// each of them, so the string it reorders must be at least this long.
   /// </summary>
   private const int ScrambleLength = 25;
   /// <summary>
   /// Signs key bodies in SignKey with the manager's private key and checks them in DecryptKey with
   /// the manager's public key.
   /// </summary>
   private EvmeVia.ObvaRa crypto = new EvmeVia.ObvaRa(5);


   /// <summary>
   /// Position table shared by SignKey and Decode. Every entry must stay below ScrambleLength, and
   /// changing any entry makes previously issued keys decode to different text.
   /// </summary>
   private int[] scrambleOrder = new int[] { 
      0,16, 2,18,  4,20, 6,22, 8, 9, 10, 11, 12, 13, 14, 15,   1,17, 3,19,  5,21, 7,23,  24
   };

   /// <summary>
   /// Next letter that ReplaceZeros writes in place of a '0'. It is kept per instance, so
   /// successive fields and keys get different letters.
   /// </summary>
   private int nextPaddingChar = 0x47;
   #endregion
   #region Fields
   private string prefix;
   private uint licenseId;
   /// <summary>
   /// -1 marks "no product"; Reset restores it, while DecryptKey overwrites it from the key.
   /// </summary>
   private int productId = -1;

   private int majorVersion;
   private int minorVersion;
   private int[] features;

   /// <summary>
   /// DateTime.MinValue means no expiration date. The Expiration* getters then return -1, and
   /// UpdateLicenseType does not treat the key as an evaluation because of it.
   /// </summary>
   private DateTime expirationDate = DateTime.MinValue;
   /// <summary>
   /// -1 or 0 means no duration. BuildKeyBody writes the duration field only when this is positive
   /// and the key is an evaluation.
   /// </summary>
   private int expirationDuration = -1;
   /// <summary>
   /// Decoded keys without the count flag get 1; BuildKeyBody writes a count field only when this
   /// is above 1.
   /// </summary>
   private int numberOfLicenses;

   /// <summary>
   /// Set only by DecryptKey, which starts each attempt by clearing it. It is true only when the
   /// signature check passed and parsing threw nothing.
   /// </summary>
   private bool isValid;
   private string encryptionKey;
   private string machineId;
   /// <summary>
   /// Its integer value is the key's first character: BuildKeyBody writes it as a char, and
   /// ParseKeyType reads it back by casting key[0].
   /// </summary>
   private ELicenseType licenseType;
   private bool isEvaluation;
   private uint randomSeed;
   /// <summary>
   /// Dereferenced without a null check by Decode, DecryptKey, GenerateKeys, BuildKeyBody, SignKey
   /// and Features, so it has to be assigned before any of them runs.
   /// </summary>
   private LicenceManager licenseManager;
   #endregion
   #region Methods
   
   /// <summary>
   /// Loads every attribute used by BuildKeyBody and clears the ID and the validity state.
   /// UpdateLicenseType then turns the supplied type into its evaluation or permanent form.
   /// </summary>
   internal void Initialize(string prefix, int productId, int majorVersion, int minorVersion, int[] features, string encryptionKey, DateTime expirationDate, int expirationDuration, int numberOfLicenses, ELicenseType licenseType, string machineId) {
      this.prefix = prefix;
      this.productId = productId;
      this.majorVersion = majorVersion;
      this.minorVersion = minorVersion;
      this.features = features;
      this.encryptionKey = encryptionKey;
      this.expirationDate = DateTime.MinValue;
      this.expirationDuration = expirationDuration;
      this.numberOfLicenses = numberOfLicenses;
      this.licenseType = licenseType;
      this.machineId = machineId;
      this.licenseId = 0x0;
      this.isValid = false;
      this.isEvaluation = false;
      this.expirationDate = expirationDate;
      // Has to come after the expiration fields are assigned, because UpdateLicenseType decides
      // evaluation status from ExpirationDate and ExpirationDuration.
      this.UpdateLicenseType();
   }

   /// <summary>
   /// Returns the instance to a single-seat permanent generic license with four empty feature slots
   /// and no product, machine or expiration data.
   /// </summary>
   internal void Reset() {
      this.majorVersion = 0;
      this.minorVersion = 0;
      this.features = new int[4];
      this.encryptionKey = string.Empty;
      this.expirationDate = DateTime.MinValue;
      this.expirationDuration = -1;
      this.numberOfLicenses = 1;
      this.licenseType = ELicenseType.PermanentGeneric;
      this.machineId = string.Empty;
      this.productId = -1;
      this.licenseId = 0x0;
      this.isValid = false;
      this.isEvaluation = false;
      this.UpdateLicenseType();
   }

   /// <summary>
   /// Clears the decodable attributes but keeps prefix, productId and licenseId, then parses the
   /// key directly. The key is not unscrambled and its type is not read from it, so the string must
   /// already be in body-plus-signature order.
   /// </summary>
   internal void ResetWithKey(string key) {
      this.majorVersion = 0;
      this.minorVersion = 0;
      this.features = new int[4];
      this.encryptionKey = string.Empty;
      this.expirationDate = DateTime.MinValue;
      this.expirationDuration = -1;
      this.numberOfLicenses = 1;
      // Clearing the machine ID means DecryptKey below never appends one to the verified text, so
      // only keys signed without a machine ID pass through this path.
      this.machineId = string.Empty;
      this.isValid = false;
      this.licenseType = ELicenseType.PermanentGeneric;
      this.isEvaluation = false;
      this.DecryptKey(key,"","",ELicenseType.PermanentGeneric);
   }

   /// <summary>
   /// Entry point for validating a key typed by a user. Returns false at once for null or empty
   /// input, otherwise the result of DecryptKey; the decoded attributes are left on this instance.
   /// </summary>
   public override bool Decode(string encKey, string strEncryptionKey) {
      if (string.IsNullOrEmpty(encKey)) {
         return false;
      }
      string key = encKey;
      key = key.Replace(KeySeparator, "");
      this.licenseManager.w(string.Format("LicenseEngine:5 - Decode: EncryptedKey: {0}", encKey));
      ELicenseType keyType = ELicenseType.PermanentGeneric;
      bool isEval = false;
      // Reads the type from encKey, whose first character is still present because separators are
      // removed only from the copy.
      ParseKeyType(encKey, ref keyType, ref isEval);
      string firstChar = key[0].ToString();
      if (keyType == ELicenseType.PermanentComputerName) { System.Environment.MachineName.ToString();}
      string decodedKey = key;
      StringBuilder builder = new StringBuilder(key);
      this.licenseManager.w(string.Format("LicenseEngine:10 - Decoded Key: {0}", decodedKey));
      // Keys shorter than 24 characters skip the reordering and go to DecryptKey as typed.
      int keyLength = key.Length;
      if (keyLength >= 24) {
         // Writes each of the first 25 characters into the builder at the position the table
         // gives. Positions past the key's end are skipped, and characters after position 24 stay
         // where they are because the builder starts as a copy of the key.
         for (int i = 0; i < LicenseEngine.ScrambleLength; i++) {
            if (i < key.Length) {
               char thisChar = key[i];
               int nextIndex = this.scrambleOrder[i];
               if (nextIndex < keyLength) {
                  builder[nextIndex] = thisChar;
               }
            }
         }
         decodedKey = builder.ToString();
      }
      this.licenseManager.w(string.Format("LicenseEngine:15 - Decoded Key2: {0}", decodedKey));
      // Sets the evaluation flag before DecryptKey runs; DecryptKey does not change isEvaluation.
      this.SetEvaluation(isEval);
      return this.DecryptKey(decodedKey,strEncryptionKey,firstChar,keyType);
   }

   /// <summary>
   /// Returns count signed keys that share the current attributes, or an empty list when no private
   /// key is available. A count of zero or less also yields an empty list.
   /// </summary>
   internal ArrayList GenerateKeys(int count) {
      ArrayList arrayList = new ArrayList();
      if (string.IsNullOrEmpty(this.LicenseManager.PrivateKey)) {
         return arrayList;
      }

      string text = string.Empty;
      int num = 0;
      while (num < count) {
         // SignKey returns an empty string when signing produces nothing. The body is rebuilt on
         // each retry, and because ReplaceZeros advances nextPaddingChar the retried body uses
         // different padding letters.
         do {
            string text2 = this.BuildKeyBody();
            text = this.SignKey(text2);
         } while (text.Length == 0);
         arrayList.Add(text);
         text = string.Empty;
         num++;
      }

      return arrayList;
   }

   /// <summary>
   /// Takes the type from the key's first character. It sets isEvaluation to true for the trial and
   /// evaluation types listed and never sets it to false, so callers must initialise that flag
   /// first.
   /// </summary>
   internal static void ParseKeyType(string key, ref ELicenseType licenseType, ref bool isEvaluation) {
      ELicenseType eSystemType = ELicenseType.PermanentGeneric;
      // An empty key makes key[0] throw. The exception is swallowed, and the type stays
      // PermanentGeneric.
      try {
         eSystemType = (ELicenseType)key[0];
      }
      catch {
      }
      licenseType = eSystemType;
      if (licenseType == ELicenseType.EvaluationComputerName || licenseType == ELicenseType.TrialComputerKey || licenseType == ELicenseType.EvaluationGeneric || licenseType == ELicenseType.TrialActivation || licenseType == ELicenseType.EvaluationGeneric || licenseType == ELicenseType.TrialComputerKey || licenseType == ELicenseType.TrialActivation || licenseType == ELicenseType.TrialComputerKey || licenseType == ELicenseType.TrialCloudActivation || licenseType == ELicenseType.TrialCloudComputerKey || licenseType == ELicenseType.TrialFloatingActivation || licenseType == ELicenseType.TrialFloatingComputerKey) {
         isEvaluation = true;
      }
   }
      #endregion

      #region Key encoding and decoding

   /// <summary>
   /// Stores the seed, falling back to the current tick count when zero is passed, then calls
   /// Initialize. The result is always true.
   /// </summary>
   internal bool InitializeWithSeed(string prefix, uint randomNumber, int productId, int majorVersion, int minorVersion, int[] features, string encryptionKey, DateTime dateData, int expirationDuration, int numberOfLicenses, ELicenseType eLicenseType, string machineId) {
      if (randomNumber != 0) {
         this.randomSeed = randomNumber;
      } else {
         this.randomSeed = (uint)System.DateTime.Now.Ticks;
      }
      this.Initialize(prefix, productId, majorVersion, minorVersion, features, encryptionKey, dateData, expirationDuration, numberOfLicenses, eLicenseType, machineId);
      return true;
   }

   /// <summary>
   /// Builds the unsigned body. In order it holds the type character, version digit '8', two hex
   /// flag digits, product, major and minor as two decimal digits each, then optional fields in
   /// this order: count (flag 0x2, 4 hex), duration (0x4, 3 hex), four feature sets (0x1, 2 hex
   /// each) and expiration date (0x8, month 1 hex, day and year 2 hex). For example, flags 0x3 give
   /// a length of 10+4+8=22, which DecryptKey recomputes from the flag byte.
   /// </summary>
   private string BuildKeyBody() {
      StringBuilder stringBuilder = new StringBuilder();
      int num = 0x0;
      // The "00" format only pads. A value above 99, or a negative one, produces more characters
      // or a sign and shifts every later field that DecryptKey reads by position.
      stringBuilder.Append(this.FormatNumber(ProductID, "00"));
      stringBuilder.Append(this.FormatNumber(MajorVersion, "00"));
      stringBuilder.Append(this.FormatNumber(MinorVersion, "00"));
      int count = this.numberOfLicenses;
      if (count > 1) {
         // For example, 5 licenses become "0005", which ReplaceZeros turns into letters such as
         // "GHJ5".
         string str = this.FormatNumber(count, "X4");
         stringBuilder.Append(this.ReplaceZeros(str));
         num |= 0x2;
      }

      bool flag = IsEvaluation;
      if (flag) {
         int expirationDuration = this.ExpirationDuration;
         // Capped at 4095, the largest value three hex digits can hold, so the field stays exactly
         // three characters.
         if (expirationDuration > 4095) {
            expirationDuration = 4095;
         }
         if (expirationDuration > 0) {
            string str2 = this.FormatNumber(expirationDuration, "X3");
            stringBuilder.Append(this.ReplaceZeros(str2));
            num |= 0x4;
         }
      }

      // Feature values come from the license manager, not from the features field. The features
      // field is written in all four sets when any set is nonzero.
      for (int i = 0; i < 4; i++) {
         if (licenseManager.GetFeaturesToEnable(i) != 0) {
            num |= 0x1;
         }
      }

      if ((num & 0x1) == 0x1) {
         for (int j = 0; j < 4; j++) {
            string str3 = this.FormatNumber(this.licenseManager.GetFeaturesToEnable(j), "X2");
            stringBuilder.Append(this.ReplaceZeros(str3));
         }
      }

      if (flag) {
         DateTime expirationDate = ExpirationDate;
         // Only years 2001 to 2999 are encoded. Subtracting 2000 leaves at most 999, and the clamp
         // to 255 keeps the two-hex-digit year field at two characters.
         if (expirationDate != DateTime.MinValue && expirationDate.Year > 2000 && expirationDate.Year < 3000) {
            num |= 0x8;
            int expirationDay = this.ExpirationDay;
            int expirationMonth = this.ExpirationMonth;
            int expirationYear = this.ExpirationYear;
            expirationYear -= 2000;
            if (expirationYear > 255) {
               expirationYear = 255;
            }
            // Month 1 to 12 formats as a single hex digit 1 to C, never '0', so it needs no zero
            // replacement.
            stringBuilder.Append(this.FormatNumber(expirationMonth, "X1"));
            stringBuilder.Append(this.ReplaceZeros(this.FormatNumber(expirationDay, "X2")));
            stringBuilder.Append(this.ReplaceZeros(this.FormatNumber(expirationYear, "X2")));
         }
      }

      // The header is inserted at index 0 in reverse order (flags, then version, then type) so
      // that it reads type, version, flags from the start.
      stringBuilder.Insert(0, this.ReplaceZeros(this.FormatNumber(num, "X2")));
      stringBuilder.Insert(0, this.FormatNumber(0x8, "X1"));
      stringBuilder.Insert(0, (char)this.LicenseType);
      return stringBuilder.ToString();
   }

   /// <summary>
   /// Signs the body and returns the body plus signature with its first 25 characters reordered, or
   /// an empty string if signing produced nothing.
   /// </summary>
   private string SignKey(string str) {
      string text = string.Empty;
      string boo = MachineID;
      this.licenseManager.w("LicenseEngine:20- - PuK: " + licenseManager.PublicKey);
      ELicenseType licenseType = LicenseType;
      string text2 = str;
      // For types not in this activation/generic list, the uppercased machine ID joins the signed
      // message but not the key itself. DecryptKey must append the same text for verification to
      // succeed.
      if (licenseType != ELicenseType.PermanentGeneric && licenseType != ELicenseType.PermanentActivation && licenseType != ELicenseType.SubscriptionActivation && licenseType != ELicenseType.TrialActivation && licenseType != ELicenseType.PermanentFloatingActivation && licenseType != ELicenseType.TrialFloatingActivation && licenseType != ELicenseType.SubscriptionFloatingActivation && licenseType != ELicenseType.PermanentCloudActivation && licenseType != ELicenseType.TrialCloudActivation && licenseType != ELicenseType.SubscriptionCloudActivation && !string.IsNullOrEmpty(boo)) {
         boo = boo.ToUpperInvariant();
         text2 += boo;
      }

      string text3 = this.crypto.SignMessage(text2, this.licenseManager.PrivateKey);
      if (!string.IsNullOrEmpty(text3)) {
         str += text3;
         StringBuilder stringBuilder2 = new StringBuilder(str.Length);
         int length = str.Length;
         // Each output position i takes the character at scrambleOrder[i] of the signed string,
         // and the rest is copied unchanged, so the output length equals the input length.
         for (int i = 0; i < LicenseEngine.ScrambleLength; i++) {
            stringBuilder2.Insert(i, str[this.scrambleOrder[i]].ToString(), 1);
         }

         for (int j = LicenseEngine.ScrambleLength; j < length; j++) {
            stringBuilder2.Insert(j, str[j].ToString(), 1);
         }

         text = stringBuilder2.ToString();
      }

      this.licenseManager.w("LicenseEngine:25 - Key: " + text);
      return text;
   }

   /// <summary>
   /// Splits str into col equal parts, parses each as hex, and writes each as a decimal number
   /// zero-padded to block digits. For example, ("1F", 1, 4) gives "0031". Empty input gives an
   /// empty string, which makes the callers' Convert.ToInt32 throw into DecryptKey's catch.
   /// </summary>
   private string HexToDecimal(string str, int col, int block) {
      string text = string.Empty;
      int num = str.Length / col;
      int a = 0x0;
      int num2 = 0x0;
      while (a < col) {
         string text2 = str.Substring(num2, num);
         if (text2.Length != 0) {
            uint value = Convert.ToUInt32(text2, 16);
            // Builds a format such as "{0:D4}" from block. The doubled braces are escaped literal
            // braces in the outer format.
            string text3 = string.Format(string.Format("{{0:D{0}}}", block), value);
            text += text3;
         }

         a++;
         num2 += num;
      }

      return text;
   }

   private void SetEvaluation(bool boo) {
      this.isEvaluation = boo;
   }

   /// <summary>
   /// Uses the current culture's int.ToString, so the "00", "X1" to "X4" patterns set field width
   /// only as a minimum.
   /// </summary>
   private string FormatNumber(int value, string format) {
      
      return value.ToString(format);
   }

   /// <summary>
   /// Replaces every '0' with the next padding letter, cycling from 'G' to 'Z' and skipping 'I',
   /// 'L' and 'O'. For example, "0005" starting at 'G' becomes "GHJ5". Other characters pass
   /// through.
   /// </summary>
   private string ReplaceZeros(string text) {
      StringBuilder stringBuilder = new StringBuilder();
      for (int i = 0x0; i < text.Length; i++) {
         char c = text[i];
         if (c == 0x30) {
            stringBuilder.Append((char)this.nextPaddingChar);
            this.nextPaddingChar++;
            if (this.nextPaddingChar > 0x5A) {
               this.nextPaddingChar = 0x47;
            } else if (this.nextPaddingChar == 0x49 || this.nextPaddingChar == 0x4C || this.nextPaddingChar == 0x4F) {
               this.nextPaddingChar++;
            }
         } else {
            stringBuilder.Append(c);
         }
      }

      return stringBuilder.ToString();
   }

   /// <summary>
   /// Reverses ReplaceZeros by mapping any character at or above 'G' to '0'. Hex digits 0-9 and A-F
   /// sort below 'G' and survive, which is why padding letters start at 'G'.
   /// </summary>
   private string RestoreZeros(string str) {
      StringBuilder stringBuilder = new StringBuilder();
      for (int i = 0x0; i < str.Length; i++) {
         char c = str[i];
         if (c >= 'G') {
            stringBuilder.Append('0');
         } else {
            stringBuilder.Append(c);
         }
      }

      return stringBuilder.ToString();
   }

   /// <summary>
   /// Marks the license as an evaluation when it has an expiration date or a positive duration; it
   /// never clears the flag. It then maps the current type, by its integer value, to the evaluation
   /// or the permanent variant. Values missing from a switch leave the type unchanged.
   /// </summary>
   private void UpdateLicenseType() {
      if (this.ExpirationDate != DateTime.MinValue) {
         this.isEvaluation = true;
      }

      if (this.ExpirationDuration > 0) {
         this.isEvaluation = true;
      }

      if (this.isEvaluation) {
         switch ((int)licenseType) {
            case 65: {
                     this.licenseType = ELicenseType.TrialActivation;
                     break;
                  }
            case 67: {
                     this.licenseType = ELicenseType.EvaluationComputerName;
                     break;
                  }
            case 85: {
                     this.licenseType = ELicenseType.TrialComputerKey;
                     break;
                  }
            case 66: {
                     this.licenseType = ELicenseType.TrialActivation;
                     break;
                  }
            case 76: {
                     this.licenseType = ELicenseType.TrialFloatingActivation;
                     break;
                  }
            case 80: {
                     this.licenseType = ELicenseType.TrialFloatingComputerKey;
                     break;
                  }
            case 83: {
                     this.licenseType = ELicenseType.TrialCloudActivation;
                     break;
                  }
            case 88: {
                     this.licenseType = ELicenseType.TrialCloudComputerKey;
                     break;
                  }
            case 70: {
                     this.licenseType = ELicenseType.SubscriptionActivation;
                     break;
                  }
            case 74: {
                     this.licenseType = ELicenseType.SubscriptionComputerKey;
                     break;
                  }
            case 77: {
                     this.licenseType = ELicenseType.SubscriptionFloatingActivation;
                     break;
                  }
            case 81: {
                     this.licenseType = ELicenseType.SubscriptionFloatingComputerKey;
                     break;
                  }
            case 84: {
                     this.licenseType = ELicenseType.SubscriptionCloudActivation;
                     break;
                  }
            case 89: {
                     this.licenseType = ELicenseType.SubscriptionCloudComputerKey;
                     break;
                  }
            case 71: {
                     this.licenseType = ELicenseType.EvaluationGeneric;
                     break;
                  }
         }
      } else {
         switch ((int)this.licenseType) {
            case 65: {
                     this.licenseType = ELicenseType.PermanentActivation;
                     break;
                  }
            case 67: {
                     this.licenseType = ELicenseType.PermanentComputerName;
                     break;
                  }
            case 85: {
                     this.licenseType = ELicenseType.PermanentComputerKey;
                     break;
                  }
            case 71: {
                     this.licenseType = ELicenseType.PermanentGeneric;
                     break;
                  }
            case 75: {
                     this.licenseType = ELicenseType.PermanentFloatingActivation;
                     break;
                  }
            case 78: {
                     this.licenseType = ELicenseType.PermanentFloatingComputerKey;
                     break;
                  }
            case 82: {
                     this.licenseType = ELicenseType.PermanentCloudActivation;
                     break;
                  }
            case 87: {
                     this.licenseType = ELicenseType.PermanentCloudComputerKey;
                     break;
                  }
            case 70: {
                     this.licenseType = ELicenseType.PermanentActivation;
                     break;
                  }
            case 74: {
                     this.licenseType = ELicenseType.PermanentComputerKey;
                     break;
                  }
            case 77: {
                     this.licenseType = ELicenseType.PermanentFloatingActivation;
                     break;
                  }
            case 81: {
                     this.licenseType = ELicenseType.PermanentFloatingComputerKey;
                     break;
                  }
            case 84: {
                     this.licenseType = ELicenseType.PermanentCloudActivation;
                     break;
                  }
            case 89: {
                     this.licenseType = ELicenseType.PermanentCloudComputerKey;
                     break;
                  }
            case 66: {
                     this.licenseType = ELicenseType.PermanentActivation;
                     break;
                  }
            case 83: {
                     this.licenseType = ELicenseType.PermanentCloudActivation;
                     break;
                  }
            case 88: {
                     this.licenseType = ELicenseType.PermanentCloudComputerKey;
                     break;
                  }
            case 86: {
                     this.licenseType = ELicenseType.PermanentComputerKey;
                     break;
                  }
            case 76: {
                     this.licenseType = ELicenseType.PermanentFloatingActivation;
                     break;
                  }
            case 80: {
                     this.licenseType = ELicenseType.PermanentFloatingComputerKey;
                     break;
                  }
         }
      }
   }

   /// <summary>
   /// Returns the i characters starting at j and advances j past them. If fewer than i remain, it
   /// returns an empty string and leaves j unchanged, so later reads still start at the same
   /// offset.
   /// </summary>
   private string ReadSegment(string str, int i, ref int j) {
      if (j + i > str.Length) {
         return string.Empty;
      }

      string result = str.Substring(j, i);
      j = j + i;
      return result;
   }

   /// <summary>
   /// Verifies and parses a body-plus-signature string, filling product, version, count, duration,
   /// features and date. A failed signature does not stop parsing: the fields are still
   /// overwritten, isValid ends false and the result is false.
   /// </summary>
   private bool DecryptKey(string str, string strEncryptionKey, string firstChar, ELicenseType licenseType) {
      bool isSignatureVerified = true;
      this.isValid = false;
      // The type is passed in, not read from str, so the machine-ID decision below follows the
      // caller's type.
      this.licenseType = licenseType;
      string debugMessage;

      try {
         int length = str.Length;
         if (length == 0) {
            debugMessage = string.Format("LicenseEngine:30 - key length is zero");
            this.licenseManager.w(debugMessage);
            return false;
         }

         if (length < MinimumKeyLength) {
            debugMessage = string.Format("LicenseEngine:35 - key length is too small");
            this.licenseManager.w(debugMessage);
            return false;
         }
         if (string.IsNullOrEmpty(this.licenseManager.PublicKey)) {
            debugMessage = string.Format("LicenseEngine:40 - public key is empty");
            this.licenseManager.w(debugMessage);
            return false;
         }

         // The two flag characters can hold padding letters, so RestoreZeros runs before the hex
         // parse. The base length of 10 covers type, version, flags, product, major and minor.
         long num = Convert.ToInt32(this.RestoreZeros(str.Substring(2, 2)), 16);
         int num2 = 0xA;
         if ((num & 0x2L) == 0x2L) {
            num2 += 0x4;
         }

         if ((num & 0x1L) == 0x1L) {
            num2 += 0x8;
         }

         if ((num & 0x4L) == 0x4L) {
            num2 += 0x3;
         }

         if ((num & 0x8L) == 0x8L) {
            num2 += 0x5;
         }

         // For example, flags 0x9 (features and date) need 10+8+5=23 characters; a shorter string
         // fails here.
         if (str.Length < num2) {
            debugMessage = string.Format("LicenseEngine:50 - Key Length is shorted than expected.");
            this.licenseManager.w(debugMessage);
            return false;
         }

         string text = str.Substring(0, num2);
         // The signature is always the last 16 characters, whatever the flags say. The verified
         // text is only the first num2 characters, so any characters between them are not checked.
         string signaturedText = str.Substring(length - 16, 16);
         // This condition mirrors SignKey's for the activation and generic types, so a
         // machine-bound key verifies only when the same uppercased machine ID is set here.
         if (this.machineId.Length > 0) {
            if (licenseType != ELicenseType.PermanentGeneric && licenseType != ELicenseType.PermanentActivation && licenseType != ELicenseType.SubscriptionActivation && licenseType != ELicenseType.TrialActivation && licenseType != ELicenseType.PermanentFloatingActivation && licenseType != ELicenseType.TrialFloatingActivation && licenseType != ELicenseType.SubscriptionFloatingActivation && licenseType != ELicenseType.PermanentCloudActivation && licenseType != ELicenseType.TrialCloudActivation && licenseType != ELicenseType.SubscriptionCloudActivation && licenseType != ELicenseType.EvaluationGeneric && licenseType != ELicenseType.PermanentGeneric) {
               this.machineId = this.machineId.ToUpperInvariant();
               text = text + this.machineId;
            }
         }

         if (signaturedText.Length != 16) {
            return false;
         }

         debugMessage = string.Format("LicenseEngine:55 - Verifying signature: {0}", text);
         this.licenseManager.w(debugMessage);
         try {
            if (!this.crypto.VerifyMessage(signaturedText, text, this.licenseManager.PublicKey)) {
               debugMessage = string.Format("LicenseEngine:60 - Signature verification failed, PublicKey: {0}", this.licenseManager.PublicKey);
               this.licenseManager.w(debugMessage);
               isSignatureVerified = false;
            }
         } catch {
            isSignatureVerified = false;
         }

         debugMessage = string.Format("LicenseEngine:65 - Signature verified");
         this.licenseManager.w(debugMessage);
         str.Remove(num2, 16);

         // Fields are read from the front with a running offset, so the trailing signature is
         // never reached by the reads below.
         string stringDecodeKey = str;
         debugMessage = string.Format("LicenseEngine:70 - Key to decode: {0}", stringDecodeKey);
         this.licenseManager.w(debugMessage);
         int lengthINeed = 0x0;
         this.ReadSegment(stringDecodeKey, 0x1, ref lengthINeed);
         // The version character is parsed and logged but does not affect parsing.
         string stringDecodeKeyVersion = this.HexToDecimal(this.ReadSegment(stringDecodeKey, 0x1, ref lengthINeed), 0x1, 0x4);
         debugMessage = string.Format("LicenseEngine:75 - Version= {0}", stringDecodeKeyVersion);
         this.licenseManager.w(debugMessage);
         // Skips the two flag characters that were already read into num.
         this.ReadSegment(stringDecodeKey, 0x2, ref lengthINeed);
         string substring = this.ReadSegment(stringDecodeKey, 0x2, ref lengthINeed);
         // Product, major and minor are decimal and are not passed through RestoreZeros, because
         // BuildKeyBody wrote them without zero replacement.
         this.productId = Convert.ToInt32(substring);
         string substring2 = this.ReadSegment(stringDecodeKey, 0x2, ref lengthINeed);
         this.majorVersion = Convert.ToInt32(substring2);
         string substring3 = this.ReadSegment(stringDecodeKey, 0x2, ref lengthINeed);
         this.minorVersion = Convert.ToInt32(substring3);
         // Defaults to one license when the count flag is clear.
         string substring4 = "1";
         if ((num & 0x2L) == 0x2L) {
            string str5 = this.RestoreZeros(this.ReadSegment(stringDecodeKey, 0x4, ref lengthINeed));
            substring4 = this.HexToDecimal(str5, 0x1, 0x4);
         }

         this.numberOfLicenses = Convert.ToInt32(substring4);
         if ((num & 0x4L) == 0x4L) {
            string str7 = this.RestoreZeros(this.ReadSegment(stringDecodeKey, 0x3, ref lengthINeed));
            string str8 = this.HexToDecimal(str7, 0x1, 0x3);
            if (str8.Length < 0x3) {
               isSignatureVerified = false;
            }

            this.expirationDuration = Convert.ToInt32(str8);
         }

         // Four two-character hex groups, one per feature set. If fewer than eight characters
         // remain, Substring throws and the outer catch returns false.
         if ((num & 0x1L) == 0x1L) {
            string str9 = this.ReadSegment(stringDecodeKey, 0x8, ref lengthINeed);
            int lengthIVe = 0x0;
            string str10 = this.RestoreZeros(str9.Substring(lengthIVe, 0x2));
            lengthIVe += 0x2;
            str10 = this.HexToDecimal(str10, 0x1, 0x4);
            string str11 = this.RestoreZeros(str9.Substring(lengthIVe, 0x2));
            lengthIVe += 0x2;
            str11 = this.HexToDecimal(str11, 0x1, 0x4);
            string str12 = this.RestoreZeros(str9.Substring(lengthIVe, 0x2));
            lengthIVe += 0x2;
            str12 = this.HexToDecimal(str12, 0x1, 0x4);
            string str13 = this.RestoreZeros(str9.Substring(lengthIVe, 0x2));
            lengthIVe += 0x2;
            str13 = this.HexToDecimal(str13, 0x1, 0x4);
            long set = 0x0;
            int featureNum = Convert.ToInt32(str10);
            // Feature values go to the license manager by set index 0 to 3, not into the features
            // field.
            licenseManager.SetFeature(set, featureNum);
            set += 0x1;
            featureNum = Convert.ToInt32(str11);
            licenseManager.SetFeature(set, featureNum);
            set += 0x1;
            featureNum = Convert.ToInt32(str12);
            licenseManager.SetFeature(set, featureNum);
            set += 0x1;
            featureNum = Convert.ToInt32(str13);
            licenseManager.SetFeature(set, featureNum);
            set += 0x1;
         }

         if ((num & 0x8L) == 0x8L) {
            string str14 = this.ReadSegment(stringDecodeKey, 0x5, ref lengthINeed);
            if (!string.IsNullOrEmpty(str14)) {
               int lengthITook = 0x0;
               int length2 = 0x1;
               // The month digit is parsed without RestoreZeros; this matches BuildKeyBody, which
               // never replaces it.
               string str15 = this.HexToDecimal(str14.Substring(lengthITook, length2), 0x1, length2);
               lengthITook += length2;
               length2 = 0x2;
               string str16 = this.RestoreZeros(str14.Substring(lengthITook, length2));
               string str17 = this.HexToDecimal(str16, 0x1, length2);
               lengthITook += length2;
               length2 = 0x2;
               string str18 = this.RestoreZeros(str14.Substring(lengthITook, length2));
               string str19 = this.HexToDecimal(str18, 0x1, length2);
               int num16 = Convert.ToInt32(str17);
               int num17 = Convert.ToInt32(str15);
               int num18 = Convert.ToInt32(str19) + 2000;
               // Out-of-range parts leave expirationDate at its previous value and do not fail the
               // key.
               if (num16 >= 0x1 && num16 <= 0x1F && num17 >= 0x1 && num17 <= 0xC && num18 >= 1999 && num18 < 3000) {
                  // The time is set to 23:59:59 on the expiration day.
                  expirationDate = new DateTime(num18, num17, num16, 0x17, 0x3B, 0x3B);
               }
            }
         }

         if (!isSignatureVerified) {
            debugMessage = string.Format("LicenseEngine:80 - DecryptKey failed.");
         } else {
            debugMessage = string.Format("LicenseEngine:85 - DecryptKey succeeded.");
         }

         this.licenseManager.w(debugMessage);
         this.isValid = isSignatureVerified;
      } catch (Exception ex) {
         debugMessage = string.Format("LicenseEngine:90 - DecryptKey failed. " + ex.Message);
         this.licenseManager.w(debugMessage);
         this.isValid = false;
         return false;
      }

      return isSignatureVerified;
   }

      /// <summary>
      /// Is the current key valid?
      /// </summary>
      /// <returns></returns>
   public override bool IsValid() {
      return this.isValid;
   }

      /// <summary>
      /// Get the prefix string on the license key (if there was one).
      /// </summary>
      /// <returns>Prefix string</returns>
   public override string Prefix() {
      return this.prefix;
   }

      /// <summary>
      /// Get the license ID (if any) associated with this license.
      /// </summary>
      /// <returns>License ID</returns>
   public override uint LicenseID() {
      return this.licenseId;
   }

      /// <summary>
      /// Get the product ID.
      /// </summary>
      /// <returns>ProductID</returns>
   public override int ProductID {
      get {
         return this.productId;
      }
   }

      /// <summary>
      /// Get the major version.
      /// </summary>
      /// <returns>Major version</returns>
   public override int MajorVersion {
      get {
         return this.majorVersion;
      }
   }

      /// <summary>
      /// Get the minor version.
      /// </summary>
      /// <returns>Minor version</returns>
   public override int MinorVersion {
      get {
         return this.minorVersion;
      }
   }

      /// <summary>
      /// Get the features enabled
      /// </summary>
      /// <returns>Return the feature bit map for the specified set.</returns>
   public override int Features(int featureSet) {
      // Reads from the license manager, which DecryptKey fills through SetFeature, not from the
      // features field.
      return this.licenseManager.GetFeatures(featureSet);
   }

      /// <summary>
      /// Get the expiration month for this license key
      /// </summary>
      /// <returns>Return -1 if there is no expiration date, or 1 to 12 for a month</returns>
   public override int ExpirationMonth {
      get {
         // The -1 sentinel also matters inside BuildKeyBody, which reads these getters only after
         // checking that the date is set.
         if (this.expirationDate != DateTime.MinValue) {
            return this.expirationDate.Month;
         }

         return -1;
      }
   }

      /// <summary>
      /// Get the expiration year for this license key
      /// </summary>
      /// <returns>Return -1 if there is no expiration date, or the expiration year</returns>
   public override int ExpirationYear {
      get {
         if (this.expirationDate != DateTime.MinValue) {
            return this.expirationDate.Year;
         }

         return -1;
      }
   }

      /// <summary>
      /// Get the expiration day for this license key
      /// </summary>
      /// <returns>Return -1 if there is no expiration date, or the expiration day</returns>
   public override int ExpirationDay {
      get {
         if (this.expirationDate != DateTime.MinValue) {
            return this.expirationDate.Day;
         }

         return -1;
      }
   }

      /// <summary>
      /// Get the expiration date-time for this license key
      /// </summary>
      /// <returns>Return End user date - time</returns>
   public override DateTime ExpirationDate {
      get {
         return this.expirationDate;
      }
   }

      /// <summary>
      /// Get the duration in days specified in the license key
      /// </summary>
      /// <returns>Return duration in days from license issue date</returns>
   public override int ExpirationDuration {
      get {
         return this.expirationDuration;
      }
   }

      /// <summary>
      /// Get the number of licenses in this license key
      /// </summary>
      /// <returns>Return # concurrent licenses</returns>
   public override int NumberOfLicenses {
      get {
         return this.numberOfLicenses;
      }
   }

      /// <summary>
      /// Get the encryption key passed at creation.
      /// </summary>
      /// <returns>Encryption key</returns>
   public override string EncryptionKey {
      get {
         return this.encryptionKey;
      }
   }

      /// <summary>
      /// Get the machine ID string passed at creation.
      /// </summary>
      /// <returns>Machine ID string</returns>
   public override string MachineID {
      get {
         return this.machineId;
      }
      // Must be set before Decode for machine-bound types, because DecryptKey adds this value to
      // the verified text only when it is non-empty.
      set {
         this.machineId = value;
      }
   }

      /// <summary>
      /// Get the license type for the current license key
      /// </summary>
      /// <returns>Return the current license type</returns>
   public override ELicenseType LicenseType {
      get {
         return this.licenseType;
      }
   }

      /// <summary>
      /// If true, the key is for an evaluation. Use ExpirationXXXX methods to find out expiration
      /// data.
      /// </summary>
      /// <returns>True if this is an evaluation key</returns>
   public override bool IsEvaluation {
      get {
         return this.isEvaluation;
      }
   }

   /// <summary>
   /// Needs to be assigned right after construction; see the note on the licenseManager field.
   /// </summary>
   public LicenceManager LicenseManager { get { return this.licenseManager; } set { this.licenseManager = value; } }

      #endregion
      #region Constructor
   /// <summary>
   /// Leaves licenseManager null and the fields at their declared defaults; call Reset or
   /// Initialize to set them up fully.
   /// </summary>
   public LicenseEngine() {
   }


   #endregion

}

}
