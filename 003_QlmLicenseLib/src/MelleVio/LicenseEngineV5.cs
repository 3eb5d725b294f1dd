/*
 * Builds, signs and reads back license key strings, and holds the decoded license state that the
 * override members expose. For encoding, BuildLicenseData lays out a prefix letter, a version
 * digit, an attribute bit mask and the fields those bits select. EncodeLicenseKey then appends a
 * signature and reorders the first 25 characters through _CscLocations. Decode undoes that
 * reordering and hands the text to DecodeUpdateLicenceInfo, which checks the 16-character
 * signature before it parses the fields into the members. ApplyLicenseData, StoreLicense and
 * ResetLicenseState set the state directly, and each ends by deriving the prefix in
 * UpdateLicenseTypePrefix.
 */
using System;
using System.Collections;
using System.Text;

using QlmLicenseLib;
using EvmeVia;

namespace MelleVio
{
  public class LicenseEngineV5 : LicenseEngineBase
  {
    #region Properties

    /// <summary>
    /// Letter written as the first character of every key, telling the license type and whether it
    /// is an evaluation. ParseLicenseType has no case for 'E', so a key starting with 'E' falls to
    /// its default branch.
    /// </summary>
    public enum ELicenseTypePrefix
    {
      PrefixPermanentGeneric          = 'G',
      PrefixEvaluationGeneric         = 'E',
      PrefixPermanentActivation       = 'A',
      PrefixEvaluationActivation      = 'B',
      PrefixPermanentComputerName     = 'C',
      PrefixEvaluationComputerName    = 'D',
      PrefixPermanentUserDefined      = 'U',
      PrefixEvaluationUserDefined     = 'V'
    }

    private const int Index_LicenseVersion              = 21;

    private const int Index_LicenseBase                 = 26;
    private const int Index_LicenseID                   = 2;
    private const int Index_Attributes                  = 5;
    private const int Index_ComputerIDH                 = 4;
    private const int Index_EvaluationDaysGranted       = 6;
    private const int Index_EvaluationDaysUsed          = 4;

    private const int Index_LicenseMain                 = 4;
    private const int Index_HasExpiration               = 6;
    private const int Index_CSC                         = 17;
    private const int Index_ExpirationDuration          = 4;
    private const int Index_Check                       = 4;
    private const int Index_Extended_1                  = 3;
    private const int Index_Extended_2                  = 13;
    private const int Index_Extended_3                  = 6;

    private const int Index_UserBase                    = 16;

    private const int Index_Additional_ProductID        = 2;
    private const int Index_Additional_MajorVersion     = 2;
    private const string Str_VersionSeparator           = "-";
    private const char Char_VersionSeparator            = '-';
    private const char Char_ActivationOrEvaluation      = 'R';
    private const char Char_CscAdjustment               = '\\';
    private const string Str_CscAdjustment              = "\\";
    private const char Char_CscAdjustment_1             = '1';
    private const char Char_CscAdjustment_2             = '2';
    private const char Char_CscAdjustment_5             = '5';
    private const char Char_CscAdjustment_6             = '6';
    private const char Char_CscAdjustment_7             = '7';
    private const char Char_CscAdjustment_M             = 'M';
    private const string Str_CscAdjustment_OLD          = "9";
    private const string Str_CscAdjustment_M            = "8";
    private const string Str_CscAdjustment_7            = "7";

    private const int ATT_USE_COMPUTER                  = 0x00000008;
    private const int ATT_USE_AREA                      = 0x00000010;

    private const int ATT_ENCRYPT_V3                    = 0x00000001;
    private const int ATT_SAVE_KEY                      = 0x00000002;
    private const int ATT_QUIET_MODE                    = 0x00000004;
    private const int ATT_BIND_TO_COMPUTER_IP_ADDRESS   = 0x00000008;
    private const int ATT_BIND_TO_HOSTNAME              = 0x00000010;
    private const int ATT_BIND_TRUNCATE_COMPUTERNAME    = 0x00000020;
    private const int ATT_BIND_LICENSE_TO_USER_FULLNAME = 0x00000040;
    private const int ATT_BIND_TO_WMI_LONGID            = 0x00000080;
    private const int ATT_PARTIAL_DATE                  = 0x00000004;

    private const int LCS_ACTIVATION_OR_EVALUATION_CSC  = 0;
    private const int LCS_RESERVED_SERIAL_NUMBER        = 3;
    private const int LCS_ENCODING_ADJUSTMENT_1         = 6;
    private const int LCS_ENCODING_ADJUSTMENT_2         = 25;

    #endregion

    #region Members

    private ObvaRa                                    _crypto                               = null;
    /// <summary>
    /// Position table used by both EncodeLicenseKey and Decode. It must hold at least 25 indexes
    /// before either runs, and keys round-trip only when it is a permutation of 0 to 24.
    /// </summary>
    private int[]                                       _CscLocations                         = null;
    private int[]                                       _aiLocationsFor_CscLast16             = null;
    /// <summary>
    /// Running character code for ReplaceZeros. It is not reset between calls, so the letters that
    /// replace zeros keep advancing across fields and across every key built by one instance.
    /// </summary>
    private int                                         _CscFinalAdjustment                   = 0;

    private string                                      _Key                                  = string.Empty;
    private uint                                        _LicenseID                            = 0;
    private int                                         _ProductID                            = 0;
    private int                                         _MajorVersion                         = 0;
    private int                                         _MinorVersion                         = 0;
    private int[]                                       _aiFeatures                           = null;
    private DateTime                                    _ExpirationDate                       = DateTime.MinValue;
    private int                                         _ExpirationDuration                   = -1;
    private int                                         _NumberOfLicenses                     = 0;
    private string                                      _EncryptionKey                        = string.Empty;
    private string                                      _MachineID                            = string.Empty;
    private ELicenseType                                _ELicenseType                         = ELicenseType.PermanentGeneric;
    private Boolean                                     _IsEvaluation                         = false;
    private ELicenseTypePrefix                          _LicenseTypePrefix                    = ELicenseTypePrefix.PrefixPermanentGeneric;

    /// <summary>
    /// Set only by DecodeUpdateLicenceInfo once the signature checks out and the fields parse;
    /// every other state change clears it.
    /// </summary>
    private bool                                        _IsValid                              = false;
    /// <summary>
    /// Filled by StoreLicense and kept apart from _LicenseID, which ApplyLicenseData sets back to
    /// 0.
    /// </summary>
    private uint                                        _StoredLicenseID                      = 0;

    private LicenceManager                              _LicenceManager                       = null;

    #endregion

    /// <summary>
    /// Replaces the whole license state from the caller's values and clears validity. _IsEvaluation
    /// is cleared on purpose so that UpdateLicenseTypePrefix derives it again from the date and
    /// duration given here.
    /// </summary>
    internal void ApplyLicenseData(string Key, int ProductID, int MajorVersion, int MinorVersion, int[] aiFeatures,
      string EncryptionKey, DateTime ExpirationDate, int ExpirationDuration, int NumberOfLicenses,
      ELicenseType LicenseType, string MachineID)
    {
      _Key = Key;
      _ProductID = ProductID;
      _MajorVersion = MajorVersion;
      _MinorVersion = MinorVersion;
      _aiFeatures = aiFeatures;
      _EncryptionKey = EncryptionKey;
      _ExpirationDate = DateTime.MinValue;
      _ExpirationDuration = ExpirationDuration;
      _NumberOfLicenses = NumberOfLicenses;
      _ELicenseType = LicenseType;
      _MachineID = MachineID;
      _LicenseID = 0;
      _IsValid = false;
      _IsEvaluation = false;
      _LicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
      _ExpirationDate = ExpirationDate;
      // Must run after the date and duration are stored, because it reads them to decide between
      // evaluation and permanent prefixes.
      UpdateLicenseTypePrefix();
    }

    /// <summary>
    /// Returns the state to a blank default: product -1, one license, four zero feature slots, no
    /// date and duration -1. With no date and a negative duration, UpdateLicenseTypePrefix takes
    /// the permanent branch.
    /// </summary>
    internal void ResetLicenseState()
    {
      _MajorVersion = 0;
      _LicenseID = 0;
      _ProductID = -1;
      _MinorVersion = 0;
      _aiFeatures = new int[4];

      _ExpirationDate = DateTime.MinValue;
      _ExpirationDuration = -1;

      _NumberOfLicenses = 1;

      _EncryptionKey = string.Empty;
      _MachineID = string.Empty;

      _ELicenseType = ELicenseType.PermanentGeneric;
      _IsValid = false;
      _IsEvaluation = false;

      _LicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;

      UpdateLicenseTypePrefix();
    }

    /// <summary>
    /// Clears the decoded fields but keeps _Key, _ProductID and _LicenseID, then parses the key as
    /// given. The first 25 characters are not reordered here, and the type is forced to
    /// PermanentGeneric, so no machine ID joins the signed data. The result shows only through
    /// IsValid.
    /// </summary>
    internal void LoadLicenseKey(string Key)
    {
      _MajorVersion = 0;
      _MinorVersion = 0;
      _aiFeatures = new int[4];

      _EncryptionKey = string.Empty;
      _ExpirationDate = DateTime.MinValue;
      _ExpirationDuration = -1;

      _NumberOfLicenses = 1;

      _MachineID = string.Empty;
      _IsValid = false;

      _ELicenseType = ELicenseType.PermanentGeneric;
      _IsEvaluation = false;

      _LicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;

      DecodeUpdateLicenceInfo(Key, "", "", ELicenseType.PermanentGeneric);
    }

    /// <summary>
    /// Returns false at once for a null or empty key. Otherwise it reads the type from the first
    /// character, rebuilds the stored order of the key and returns what DecodeUpdateLicenceInfo
    /// returns. Set MachineID beforehand for machine-bound keys, since verification signs it with
    /// the data.
    /// </summary>
    public override bool Decode(String encKey, String strEncryptionKey)
    {
      if (string.IsNullOrEmpty(encKey))
      {
        return false;
      }

      ELicenseType e_Type = ELicenseType.PermanentGeneric;
      bool bEvaluation = false;

      string lKey = encKey;
      lKey = lKey.Replace(StringTable.Get(6911), "");

      LicenseLogger.Log(_LicenceManager, string.Format(StringTable.Get(6859), encKey));

      // The type is parsed from the key as passed in, before the removal of the StringTable text
      // applied to lKey above.
      ParseLicenseType(encKey, ref e_Type, ref bEvaluation);

      char chPrefix = lKey[0];
      string sPrefix = chPrefix.ToString();

      if (e_Type == ELicenseType.PermanentComputerName)
      {
        MachineNameProvider.Get();
      }

      string s = lKey;

      StringBuilder sb = new StringBuilder(lKey);
      LicenseLogger.Log(_LicenceManager, string.Format(StringTable.Get(6814), s));

      int length = lKey.Length;
      // This is the inverse of the loop in EncodeLicenseKey: character i goes back to index
      // _CscLocations[i]. At length 24 the 25th step is skipped, and a target past the end leaves
      // that slot as it was. Shorter keys are passed on unchanged.
      if (length >= 24)
      {
        for (int i = 0; i < 25; i++)
        {
          if (i >= lKey.Length)
          {
            continue;
          }

          char ch = lKey[i];
          int location = _CscLocations[i];
          if (location < length)
          {
            sb[location] = ch;
          }
        }

        s = sb.ToString();
      }

      LicenseLogger.Log(_LicenceManager, string.Format(StringTable.Get(6842), s));

      DecodeEvaluation_CSC(bEvaluation);

      return DecodeUpdateLicenceInfo(s, strEncryptionKey, sPrefix, e_Type);
    }

    /// <summary>
    /// Returns an empty list when the manager key is missing. Otherwise it builds nCount signed
    /// keys and retries each one while EncodeLicenseKey returns an empty string. Each retry
    /// rebuilds the data, which advances the ReplaceZeros counter, so different keys can come from
    /// the same settings.
    /// </summary>
    internal ArrayList ReadLicenseBlocks(int nCount)
    {
      ArrayList aKeys = new ArrayList();

      if (string.IsNullOrEmpty(ManagerKeyProvider.Get(_LicenceManager)))
      {
        return aKeys;
      }

      string sKey = string.Empty;

      for (int j = 0; j < nCount; j++)
      {
        while (sKey.Length == 0)
        {
          string sData = BuildLicenseData();
          sKey = EncodeLicenseKey(sData);
        }

        aKeys.Add(sKey);
        sKey = string.Empty;
      }

      return aKeys;
    }

    /// <summary>
    /// Maps the first key character to a type and evaluation flag. An empty or null key throws
    /// inside the try and is swallowed, leaving the generic prefix, so it yields PermanentGeneric,
    /// not evaluation. Any letter without a case, 'E' included, yields PermanentGeneric marked as
    /// evaluation.
    /// </summary>
    internal static void ParseLicenseType(string Key, ref ELicenseType LicenseType, ref bool IsEvaluation)
    {
      ELicenseTypePrefix prefix = ELicenseTypePrefix.PrefixPermanentGeneric;

      try
      {
        prefix = (ELicenseTypePrefix)Key[0];
      }
      catch
      {
      }

      switch (prefix)
      {
        case ELicenseTypePrefix.PrefixPermanentGeneric:
          LicenseType = ELicenseType.PermanentGeneric;
          IsEvaluation = false;
          return;

        case ELicenseTypePrefix.PrefixPermanentActivation:
          LicenseType = ELicenseType.PermanentActivation;
          IsEvaluation = false;
          return;

        case ELicenseTypePrefix.PrefixEvaluationActivation:
          LicenseType = ELicenseType.PermanentActivation;
          IsEvaluation = true;
          return;

        case ELicenseTypePrefix.PrefixPermanentComputerName:
          LicenseType = ELicenseType.PermanentComputerName;
          IsEvaluation = false;
          return;

        case ELicenseTypePrefix.PrefixEvaluationComputerName:
          LicenseType = ELicenseType.PermanentComputerName;
          IsEvaluation = true;
          return;

        case ELicenseTypePrefix.PrefixPermanentUserDefined:
          LicenseType = ELicenseType.PermanentComputerKey;
          IsEvaluation = false;
          return;

        case ELicenseTypePrefix.PrefixEvaluationUserDefined:
          LicenseType = ELicenseType.PermanentComputerKey;
          IsEvaluation = true;
          return;

        default:
          LicenseType = ELicenseType.PermanentGeneric;
          IsEvaluation = true;
          return;
      }
    }

    /// <summary>
    /// A nonzero lID is kept as given. Zero is replaced by a number taken from the current time.
    /// The license fields then go through ApplyLicenseData, and the method returns true in every
    /// case.
    /// </summary>
    internal bool StoreLicense(string Key, uint lID, int ProductID, int MajorVersion, int MinorVersion, int[] aiFeatures,
      string EncryptionKey, DateTime ExpirationDate, int ExpirationDuration, int NumberOfLicenses,
      ELicenseType LicenseType, string MachineID)
    {
      if (lID != 0)
      {
        _StoredLicenseID = lID;
      }
      else
      {
        DateTime now = Clock.Now();
        _StoredLicenseID = (uint)DateTimeConverter.Convert(ref now);
      }

      ApplyLicenseData(Key, ProductID, MajorVersion, MinorVersion, aiFeatures, EncryptionKey, ExpirationDate,
        ExpirationDuration, NumberOfLicenses, LicenseType, MachineID);
      return true;
    }

    #region encoding

    /// <summary>
    /// Layout, in the widths DecodeUpdateLicenceInfo reads back: a prefix letter, one version
    /// digit, two attribute digits, then two digits each for product, major and minor. After those
    /// come the optional fields, in this order: license count (4, bit 2), duration (3, bit 4), four
    /// features (8, bit 1) and date (5, bit 8).
    /// </summary>
    private string BuildLicenseData()
    {
      StringBuilder sb = new StringBuilder();
      int attributes = 0;

      sb.Append(FormatValue(ProductID, StringTable.Get(6705)));
      sb.Append(FormatValue(MajorVersion, StringTable.Get(6705)));
      sb.Append(FormatValue(MinorVersion, StringTable.Get(6705)));

      int numberOfLicenses = _NumberOfLicenses;
      // A count of one or less is left out, and the decoder then uses its default text for it.
      if (numberOfLicenses > 1)
      {
        string sCount = FormatValue(numberOfLicenses, StringTable.Get(7128));
        sb.Append(ReplaceZeros(sCount));
        attributes |= 2;
      }

      bool isEvaluation = IsEvaluation;
      if (isEvaluation && ExpirationDuration > 0)
      {
        int duration = ExpirationDuration;
        // The cap of 4095 is the largest value that fits the three hex digits the decoder reads.
        if (duration > 4095)
        {
          duration = 4095;
        }
        string sDuration = FormatValue(duration, StringTable.Get(6986));
        sb.Append(ReplaceZeros(sDuration));
        attributes |= 4;
      }

      // Features are written only when at least one of the four component values is nonzero. All
      // four are then written, two digits each.
      for (int i = 0; i < 4; i++)
      {
        if (ComponentReader.Read(_LicenceManager, i) != 0)
        {
          attributes |= 1;
        }
      }

      if ((attributes & 1) == 1)
      {
        for (int i = 0; i < 4; i++)
        {
          string sFeature = FormatValue(ComponentReader.Read(_LicenceManager, i), StringTable.Get(6983));
          sb.Append(ReplaceZeros(sFeature));
        }
      }

      if (isEvaluation)
      {
        DateTime expirationDate = ExpirationDate;
        // Only evaluation keys with a year from 2001 to 2999 carry a date. The year is stored
        // minus 2000 and capped at 255, the largest two-hex-digit value: 2030 is stored as 30.
        if (expirationDate != DateTime.MinValue && expirationDate.Year > 2000 && expirationDate.Year < 3000)
        {
          attributes |= 8;

          int day = ExpirationDay;
          int month = ExpirationMonth;
          int year = ExpirationYear;
          year -= 2000;
          if (year > 255)
          {
            year = 255;
          }

          sb.Append(FormatValue(month, StringTable.Get(7001)));
          sb.Append(ReplaceZeros(FormatValue(day, StringTable.Get(6983))));
          sb.Append(ReplaceZeros(FormatValue(year, StringTable.Get(6983))));
        }
      }

      // The front fields are inserted last, in reverse, so the finished string starts with prefix,
      // version, attributes.
      sb.Insert(0, ReplaceZeros(FormatValue(attributes, StringTable.Get(6983))));
      sb.Insert(0, FormatValue(8, StringTable.Get(7001)));
      sb.Insert(0, (char)(int)_LicenseTypePrefix);

      return sb.ToString();
    }

    /// <summary>
    /// Machine-bound types (neither PermanentGeneric nor PermanentActivation) sign the data plus
    /// the encrypted machine ID, but only the data and signature go into the key. An empty
    /// signature makes the result empty, which ReadLicenseBlocks treats as a retry.
    /// </summary>
    private string EncodeLicenseKey(string sData)
    {
      string sResult = string.Empty;
      string sMachineID = MachineID;

      LicenseLogger.Log(_LicenceManager, StringTable.Get(6536) + "********");

      ELicenseType licenseType = LicenseType;
      string sSignedData = sData;

      if (licenseType != ELicenseType.PermanentGeneric && licenseType != ELicenseType.PermanentActivation
        && !string.IsNullOrEmpty(sMachineID))
      {
        sMachineID = KeyEncryptor.Encrypt(sMachineID);
        sSignedData = sSignedData + sMachineID;
      }

      string sSignature = KeySigner.Sign(_crypto, sSignedData, ManagerKeyProvider.Get(_LicenceManager));
      if (!string.IsNullOrEmpty(sSignature))
      {
        sData = sData + sSignature;

        StringBuilder sb = new StringBuilder(sData.Length);
        int length = sData.Length;

        // Output position i takes the character at _CscLocations[i], for the first 25 positions
        // only. The rest is copied straight. Decode puts each character back, so the two loops
        // must use the same table.
        for (int i = 0; i < 25; i++)
        {
          sb.Insert(i, sData[_CscLocations[i]]);
        }

        for (int i = 25; i < length; i++)
        {
          sb.Insert(i, sData[i]);
        }

        sResult = sb.ToString();
      }

      LicenseLogger.Log(_LicenceManager, StringTable.Get(5862) + sResult);
      return sResult;
    }

    /// <summary>
    /// Cuts the text into nSegments pieces of nSegmentLength each, reads each as a number and
    /// formats it to the piece's own width before converting it to text. A piece running past the
    /// end of sText makes Substring throw.
    /// </summary>
    private string ConvertSegments(string sText, int nSegments, int nUnused, int nSegmentLength)
    {
      string sResult = string.Empty;
      int position = 0;

      for (int i = 0; i < nSegments; i++, position += nSegmentLength)
      {
        string sSegment = sText.Substring(position, nSegmentLength);
        if (sSegment.Length != 0)
        {
          ulong value = KeyCodeReader.Read(sSegment);
          string sPart = string.Format(string.Format(StringTable.Get(6138), sSegment.Length), value);
          sPart = TextFromCode.Convert(sPart);
          sResult = sResult + sPart;
        }
      }

      return sResult;
    }

    private string FormatValue(int iValue, string sFormat)
    {
      return iValue.ToString(sFormat);
    }

    /// <summary>
    /// Replaces each '0' with the next counter letter, stepping from G to Z and skipping I, L and
    /// O. After Z it wraps to G. With the counter at 'H', "00" becomes "HJ", since 'I' is skipped.
    /// Other characters pass through, and RestoreZeros turns every letter from G upward back into
    /// '0'.
    /// </summary>
    private string ReplaceZeros(string sText)
    {
      StringBuilder sb = new StringBuilder();

      for (int i = 0; i < sText.Length; i++)
      {
        char ch = sText[i];
        if (ch == '0')
        {
          sb.Append((char)_CscFinalAdjustment);
          _CscFinalAdjustment++;
          if (_CscFinalAdjustment > 'Z')
          {
            _CscFinalAdjustment = 'G';
          }
          else if (_CscFinalAdjustment == 'I' || _CscFinalAdjustment == 'L' || _CscFinalAdjustment == 'O')
          {
            _CscFinalAdjustment++;
          }
        }
        else
        {
          sb.Append(ch);
        }
      }

      return sb.ToString();
    }

    #endregion

    #region decoding

    /// <summary>
    /// Splits the text into nSegments equal parts, parses each as hex and formats it with a width
    /// template built from nDigits. An empty string gives empty output. A non-hex character makes
    /// Convert.ToUInt32 throw FormatException.
    /// </summary>
    private string HexToDecimal(string sText, int nSegments, int nDigits)
    {
      string sResult = string.Empty;
      int segmentLength = sText.Length / nSegments;
      int position = 0;

      for (int i = 0; i < nSegments; i++, position += segmentLength)
      {
        string sSegment = sText.Substring(position, segmentLength);
        if (sSegment.Length != 0)
        {
          uint value = Convert.ToUInt32(sSegment, 16);
          sResult = sResult + string.Format(string.Format(StringTable.Get(5974), nDigits), value);
        }
      }

      return sResult;
    }

    private void DecodeEvaluation_CSC(bool bEvaluation)
    {
      _IsEvaluation = bEvaluation;
    }

    /// <summary>
    /// A negative parse result is returned as it is. Four-digit text is taken as a full year.
    /// Two-digit text from 96 to 99 goes to the 1900s and any other two digits to the 2000s, so
    /// "97" gives 1997 and "05" gives 2005. Other lengths are returned unparsed by century.
    /// </summary>
    private int ParseYear(string sYear)
    {
      int year = IntegerParser.Parse(sYear);
      if (year < 0)
      {
        return year;
      }

      if (sYear.Length == 4)
      {
        return year;
      }

      if (sYear.Length == 2)
      {
        if (year < 96 || year > 99)
        {
          year += 2000;
        }
        else
        {
          year += 1900;
        }
      }

      return year;
    }

    /// <summary>
    /// Inverse of ReplaceZeros: hex digits and any character below 'G' are kept, and every
    /// character from 'G' up becomes '0'. So this must be applied only to fields that went through
    /// ReplaceZeros.
    /// </summary>
    private string RestoreZeros(string sText)
    {
      StringBuilder sb = new StringBuilder();

      for (int i = 0; i < sText.Length; i++)
      {
        char ch = sText[i];
        if (ch < 'G')
        {
          sb.Append(ch);
        }
        else
        {
          sb.Append('0');
        }
      }

      return sb.ToString();
    }

    /// <summary>
    /// A set expiration date or a positive duration marks the license as evaluation. The cases
    /// compare the numeric value of the license type with character codes. Evaluation maps A, B and
    /// F to 'B', C to 'D', G to 'E', and U and V to 'V'. Permanent maps A, C, U and G to
    /// themselves. Any other value is cast straight to the prefix.
    /// </summary>
    private void UpdateLicenseTypePrefix()
    {
      if (_ExpirationDate != DateTime.MinValue)
      {
        _IsEvaluation = true;
      }

      if (_ExpirationDuration > 0)
      {
        _IsEvaluation = true;
      }

      int licenseType = (int)_ELicenseType;

      if (_IsEvaluation)
      {
        switch (licenseType)
        {
          case 'A':
          case 'B':
          case 'F':
            _LicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationActivation;
            return;

          case 'C':
            _LicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationComputerName;
            return;

          case 'G':
            _LicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationGeneric;
            return;

          case 'U':
          case 'V':
            _LicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationUserDefined;
            return;

          default:
            _LicenseTypePrefix = (ELicenseTypePrefix)_ELicenseType;
            return;
        }
      }

      switch (licenseType)
      {
        case 'A':
          _LicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentActivation;
          return;

        case 'C':
          _LicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentComputerName;
          return;

        case 'U':
          _LicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentUserDefined;
          return;

        case 'G':
          _LicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
          return;

        default:
          _LicenseTypePrefix = (ELicenseTypePrefix)_ELicenseType;
          return;
      }
    }

    /// <summary>
    /// Returns empty and leaves the position unchanged when fewer than nLength characters remain,
    /// so a later read starts from the same place.
    /// </summary>
    private string ReadSegment(string sText, int nLength, ref int iPosition)
    {
      if (iPosition + nLength > sText.Length)
      {
        return string.Empty;
      }

      string sSegment = sText.Substring(iPosition, nLength);
      iPosition = iPosition + nLength;
      return sSegment;
    }

    /// <summary>
    /// Returns false for an empty key, one shorter than 17 characters, a missing manager key, text
    /// too short for the data, a failed or throwing signature check, or any exception while
    /// parsing. After a good signature it returns true even when a field marks the key invalid, so
    /// callers must read IsValid.
    /// </summary>
    private bool DecodeUpdateLicenceInfo(string s, string strEncryptionKey, string sPrefix, ELicenseType e_Type)
    {
      bool bValid = true;
      _IsValid = false;
      _ELicenseType = e_Type;

      try
      {
        int iKeyLength = s.Length;
        if (iKeyLength == 0)
        {
          LicenseLogger.Log(_LicenceManager, string.Format(StringTable.Get(5180)));
          return false;
        }

        if (iKeyLength < 17)
        {
          LicenseLogger.Log(_LicenceManager, string.Format(StringTable.Get(5515)));
          return false;
        }

        if (string.IsNullOrEmpty(LicenseManagerKeyProvider.Get(_LicenceManager)))
        {
          LicenseLogger.Log(_LicenceManager, string.Format(StringTable.Get(5381)));
          return false;
        }

        // Characters 2 and 3 hold the attribute mask in hex. Each set bit adds its field width to
        // the base of 10: bits 2 and 8 (mask 0x0A) give 10 + 4 + 5 = 19.
        long lAttributes = Convert.ToInt64(RestoreZeros(s.Substring(2, 2)), 16);

        int iDataLength = 10;
        if ((lAttributes & 2L) == 2L)
        {
          iDataLength += 4;
        }
        if ((lAttributes & 1L) == 1L)
        {
          iDataLength += 8;
        }
        if ((lAttributes & 4L) == 4L)
        {
          iDataLength += 3;
        }
        if ((lAttributes & 8L) == 8L)
        {
          iDataLength += 5;
        }

        if (s.Length < iDataLength)
        {
          LicenseLogger.Log(_LicenceManager, string.Format(StringTable.Get(5410)));
          return false;
        }

        string sData = s.Substring(0, iDataLength);
        // The signature is always the last 16 characters, whatever the data length.
        string sSignature = s.Substring(iKeyLength - 16, 16);

        // For machine-bound types the encrypted machine ID joins the verified data, matching
        // EncodeLicenseKey. _MachineID is overwritten with the encrypted form, so after this call
        // MachineID returns that form, not the value that was set.
        if (_MachineID.Length > 0 && e_Type != ELicenseType.PermanentGeneric && e_Type != ELicenseType.PermanentActivation)
        {
          _MachineID = KeyEncryptor.Encrypt(_MachineID);
          sData = sData + _MachineID;
        }

        if (sSignature.Length != 16)
        {
          return false;
        }

        LicenseLogger.Log(_LicenceManager, string.Format(StringTable.Get(4842), sData));

        try
        {
          if (!SignatureVerifier2.Verify(_crypto, sSignature, sData, LicenseManagerKeyProvider.Get(_LicenceManager)))
          {
            LicenseLogger.Log(_LicenceManager, string.Format(StringTable.Get(4771), "********"));
            return false;
          }
        }
        catch
        {
          return false;
        }

        LicenseLogger.Log(_LicenceManager, string.Format(StringTable.Get(4621)));

        FieldWriter.Write(s, iDataLength, 16);

        string sKey = s;
        LicenseLogger.Log(_LicenceManager, string.Format(StringTable.Get(5008), sKey));

        // Skips the prefix, reads the version digit, then skips the two attribute digits already
        // parsed above.
        int iPosition = 0;
        ReadSegment(sKey, 1, ref iPosition);

        string sVersion = HexToDecimal(ReadSegment(sKey, 1, ref iPosition), 1, 4);
        LicenseLogger.Log(_LicenceManager, string.Format(StringTable.Get(5090), sVersion));

        ReadSegment(sKey, 2, ref iPosition);

        // Product, major and minor are parsed without RestoreZeros, matching the encoder, which
        // writes them without ReplaceZeros.
        string sProductID = ReadSegment(sKey, 2, ref iPosition);
        _ProductID = IntegerParser.Parse(sProductID);

        string sMajorVersion = ReadSegment(sKey, 2, ref iPosition);
        _MajorVersion = IntegerParser.Parse(sMajorVersion);

        string sMinorVersion = ReadSegment(sKey, 2, ref iPosition);
        _MinorVersion = IntegerParser.Parse(sMinorVersion);

        string sNumberOfLicenses = StringTable.Get(5088);
        if ((lAttributes & 2L) == 2L)
        {
          string sCount = RestoreZeros(ReadSegment(sKey, 4, ref iPosition));
          sNumberOfLicenses = HexToDecimal(sCount, 1, 4);
        }
        _NumberOfLicenses = IntegerParser.Parse(sNumberOfLicenses);

        if ((lAttributes & 4L) == 4L)
        {
          string sDurationHex = RestoreZeros(ReadSegment(sKey, 3, ref iPosition));
          string sDuration = HexToDecimal(sDurationHex, 1, 3);
          // When the duration text comes back shorter than three characters, the key is marked
          // invalid, though parsing goes on and the method still returns true.
          if (sDuration.Length < 3)
          {
            bValid = false;
          }
          _ExpirationDuration = IntegerParser.Parse(sDuration);
        }

        if ((lAttributes & 1L) == 1L)
        {
          string sFeatures = ReadSegment(sKey, 8, ref iPosition);

          string[] asFeatures = new string[4];
          for (int i = 0; i < 4; i++)
          {
            // Each feature is two characters, restored and read as hex, then stored through
            // RecordWriter at index 0 to 3, not in _aiFeatures.
            asFeatures[i] = HexToDecimal(RestoreZeros(sFeatures.Substring(i * 2, 2)), 1, 4);
          }

          for (long i = 0; i < 4; i++)
          {
            RecordWriter.Write(_LicenceManager, i, IntegerParser.Parse(asFeatures[i]));
          }
        }

        if ((lAttributes & 8L) == 8L)
        {
          string sDate = ReadSegment(sKey, 5, ref iPosition);
          if (!string.IsNullOrEmpty(sDate))
          {
            // The month is one hex digit; day and year are two each, after restoring zeros. Hex C,
            // 1F and 18 stand for 12, 31 and 24, which gives 31 December 2024 at 23:59:59. An
            // impossible day such as 31 February makes the DateTime constructor throw, and the
            // outer catch then rejects the whole key.
            string sMonth = HexToDecimal(sDate.Substring(0, 1), 1, 1);
            string sDay = HexToDecimal(RestoreZeros(sDate.Substring(1, 2)), 1, 2);
            string sYear = HexToDecimal(RestoreZeros(sDate.Substring(3, 2)), 1, 2);

            int day = IntegerParser.Parse(sDay);
            int month = IntegerParser.Parse(sMonth);
            int year = IntegerParser.Parse(sYear) + 2000;

            // Out-of-range parts leave _ExpirationDate unchanged instead of failing the key.
            if (day >= 1 && day <= 31 && month >= 1 && month <= 12 && year >= 1999 && year < 3000)
            {
              _ExpirationDate = new DateTime(year, month, day, 23, 59, 59);
            }
          }
        }

        if (!bValid)
        {
          LicenseLogger.Log(_LicenceManager, string.Format(StringTable.Get(4928)));
        }
        else
        {
          LicenseLogger.Log(_LicenceManager, string.Format(StringTable.Get(4876)));
        }

        _IsValid = bValid;
      }
      catch (Exception ex)
      {
        LicenseLogger.Log(_LicenceManager, string.Format(StringTable.Get(4925) + ExceptionFormatter.Format(ex)));
        _IsValid = false;
        return false;
      }

      return true;
    }

    #endregion

    #region Overrides

    public override bool IsValid()
    {
      return _IsValid;
    }

    /// <summary>
    /// Returns the stored _Key, not the decoded prefix letter.
    /// </summary>
    public override string Prefix()
    {
      return _Key;
    }

    public override uint LicenseID()
    {
      return _LicenseID;
    }

    public override int ProductID
    {
      get { return _ProductID; }
    }

    public override int MajorVersion
    {
      get { return _MajorVersion; }
    }

    public override int MinorVersion
    {
      get { return _MinorVersion; }
    }

    /// <summary>
    /// Reads the feature value through FeatureReader for the manager, not from _aiFeatures.
    /// </summary>
    public override int Features(int featureSet)
    {
      return FeatureReader.Read(_LicenceManager, featureSet);
    }

    /// <summary>
    /// The three date-part getters return -1 when no expiration date is set. BuildLicenseData uses
    /// them only after it has checked for a date.
    /// </summary>
    public override int ExpirationMonth
    {
      get
      {
        if (_ExpirationDate != DateTime.MinValue)
        {
          return _ExpirationDate.Month;
        }
        return -1;
      }
    }

    public override int ExpirationYear
    {
      get
      {
        if (_ExpirationDate != DateTime.MinValue)
        {
          return _ExpirationDate.Year;
        }
        return -1;
      }
    }

    public override int ExpirationDay
    {
      get
      {
        if (_ExpirationDate != DateTime.MinValue)
        {
          return _ExpirationDate.Day;
        }
        return -1;
      }
    }

    public override DateTime ExpirationDate
    {
      get { return _ExpirationDate; }
    }

    public override int ExpirationDuration
    {
      get { return _ExpirationDuration; }
    }

    public override int NumberOfLicenses
    {
      get { return _NumberOfLicenses; }
    }

    public override string EncryptionKey
    {
      get { return _EncryptionKey; }
    }

    /// <summary>
    /// Set this before Decode for machine-bound keys, because the value is encrypted and added to
    /// the data whose signature is checked.
    /// </summary>
    public override string MachineID
    {
      get { return _MachineID; }
      set { _MachineID = value; }
    }

    public override ELicenseType LicenseType
    {
      get { return _ELicenseType; }
    }

    public override bool IsEvaluation
    {
      get { return _IsEvaluation; }
    }

    public ELicenseTypePrefix LicenseTypePrefix
    {
      get { return _LicenseTypePrefix; }
    }

    /// <summary>
    /// Most logging, key lookups and feature reads and writes go through this manager, so it should
    /// be assigned before the engine encodes or decodes.
    /// </summary>
    public LicenceManager LicenseManager
    {
      get { return _LicenceManager; }
      set { _LicenceManager = value; }
    }

    #endregion
  }
}
