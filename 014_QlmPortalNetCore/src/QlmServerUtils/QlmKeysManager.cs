using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Diagnostics.Metrics;
using System.Globalization;
using IsUtils;
using QlmLicenseLib;

/// <summary>
/// Key Pair Container
/// </summary>
/// 
namespace QlmServerUtils
{
  /// <summary>
  /// A RotationDate of DateTime.MinValue means no rotation date is known.
  /// </summary>
  public class QlmKeyPair
  {
    //*********************************************************************
    //
    // Public PROPERTIES
    //
    //*********************************************************************
    #region Public Properties
    public QlmKeyPair() { }

    public QlmKeyPair(string puk, string prk, DateTime rotationDate)
    {
      this.Puk = puk;
      this.Prk = prk;
      this.RotationDate = rotationDate;
    }
    private string _puk;
    public string Puk
    {
      get
      {
        return _puk;
      }
      set
      {
        _puk = value;
      }
    }

    private string _prk;
    public string Prk
    {
      get
      {
        return _prk;
      }
      set
      {
        _prk = value;
      }
    }

    private DateTime _rotationDate = DateTime.MinValue;

    public DateTime RotationDate
    {
      get
      {
        return _rotationDate;
      }

      set
      {
        _rotationDate = value;
      }
    }
    #endregion
  }

  /// <summary>
  /// Holds the current ECC and RSA key pairs, the lists of earlier pairs, and a symmetric
  /// encryption key.
  /// </summary>
  public class QlmKeysManager
  {
    //*************************************************************************
    //
    // CONSTANTS
    //
    //*************************************************************************
    #region Constants
    private const string _LogSignature = "QlmKeysManager";

    private const string _SeparatorIndex = ";;";

    private const string SEPARATOR_SERIALIZED_DATA = "!!";
    #endregion

    //*************************************************************************
    //
    // MEMBER VARIABLES
    //
    //*************************************************************************
    #region Private Fields
    private QlmKeyPair _eccKey = new QlmKeyPair();
    private QlmKeyPair _rsaKey = new QlmKeyPair();
    private string _encryptionKey = string.Empty;
    private List<QlmKeyPair> _previousEccKeys = new List<QlmKeyPair>();
    private List<QlmKeyPair> _previousRsaKeys = new List<QlmKeyPair>();
    #endregion

    //*************************************************************************
    //
    // PROPERTIES
    //
    //*************************************************************************
    #region Properties
    /// <summary>
    /// Currently used ECC key pair
    /// </summary>
    public QlmKeyPair EccKey
    {
      get
      {
        return _eccKey;
      }

      set
      {
        _eccKey = value;
      }
    }

    /// <summary>
    /// Currently used RSA key pair
    /// </summary>
    public QlmKeyPair RsaKey
    {
      get
      {
        return _rsaKey;
      }

      set
      {
        _rsaKey = value;
      }
    }

    /// <summary>
    /// Set of previous ECC key pairs
    /// </summary>
    public List<QlmKeyPair> PreviousEccKeys
    {
      get
      {
        return _previousEccKeys;
      }

      set
      {
        _previousEccKeys = value;
      }
    }

    /// <summary>
    /// Set of previous RSA key pairs
    /// </summary>
    public List<QlmKeyPair> PreviousRSAKeys
    {
      get
      {
        return _previousRsaKeys;
      }

      set
      {
        _previousRsaKeys = value;
      }
    }

    /// <summary>
    /// Key for symetric encryption of data (e.g. used for bucket encryption)
    /// </summary>
    public string EncryptionKey
    {
      get
      {
        return _encryptionKey;
      }

      set
      {
        _encryptionKey = value;
      }
    }
    #endregion

    //*********************************************************************
    //
    // Publics  METHODS
    //
    //*********************************************************************
    #region Public methods


    ///<summary>
    /// Serialize the list of ECC encryption keys in order to store them.
    ///</summary>
    public string SerializePreviousEncryptionKeys(bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
    {
      string result = string.Empty;

      foreach (QlmKeyPair kp in _previousEccKeys)
      {
        // With no previous keys, the result is an empty string.
        result += ConcatenateEncryptionKeyPair(kp, includeKeyRollDate, includePrivateKey, encryptData);
      }
      return result;
    }

    ///<summary>
    /// Serialize the list of RSA encryption keys in order to store them.
    ///</summary>
    public string SerializePreviousMEncryptionKeys(bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
    {
      String _SerializePreviousEncryptionKeys = string.Empty;

      foreach (QlmKeyPair kp in _previousRsaKeys)
      {
        // Uses the same entry format as the ECC list.
        _SerializePreviousEncryptionKeys += ConcatenateEncryptionKeyPair(kp, includeKeyRollDate, includePrivateKey, encryptData);
      }
      return _SerializePreviousEncryptionKeys;
    }

    ///<summary>
    /// Un-Serialize the list of ECC encryption keys in order to store them.
    ///</summary>
    public List<QlmKeyPair> DeserializePreviousEncryptionKeys(string val)
    {
      string[] arrayKeys;
      // Each entry ends with "!!", so the split leaves an empty last piece, which
      // RemoveEmptyEntries drops. An empty string yields an empty list; a null value throws before
      // the try blocks.
      string[] keys = val.Split(new string[] { QlmKeysManager.SEPARATOR_SERIALIZED_DATA }, StringSplitOptions.RemoveEmptyEntries);

      List<QlmKeyPair> result = new List<QlmKeyPair>();

      arrayKeys = new string[] { QlmKeysManager._SeparatorIndex };

      for (int iKey = 0; iKey < keys.Length; iKey++)
      {
        string key = keys[iKey];
        try
        {
          string[] arrayKeyVal = key.Split(arrayKeys, StringSplitOptions.None);
          DateTime keyRollDate = DateTime.MinValue;

          // The key roll date is optional in teh serialized format (backward compatibility)
          if (arrayKeyVal.Length > 1 && !String.IsNullOrEmpty(arrayKeyVal[1]))
          {
            // A bad date is logged and the pair is still added with DateTime.MinValue, whereas any
            // other failure drops the whole entry.
            try
            {
              keyRollDate = DateTime.ParseExact(arrayKeyVal[1], "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception oEx)
            {
              IsApp.WriteError(string.Format("Cannot parse key: {0} in: {1}", iKey, oEx.Message), 169, _LogSignature);
            }
          }

          string prk = string.Empty;

          // The private key is optionnal in the serialized format, since we may send only public keys to WKSs when
          // distributing bucket encryption keys (qid#1842)
          if (arrayKeyVal.Length > 2)
          {
            prk = IsCrypt.Decrypt(arrayKeyVal[2], KeyProvider.a(KeyProvider.a()));
          }

          // Field 0 is always taken as the public key; the private key stays empty when it is
          // absent.
          result.Add(new QlmKeyPair(arrayKeyVal[0], prk, keyRollDate));
        }
        catch (Exception oEx)
        {
          // Logs the failing entry by position and goes on with the next, so one bad entry never
          // loses the rest.
          IsApp.WriteError(string.Format("Cannot parse key: {0} in: {1}", iKey, oEx.Message), 148, _LogSignature);
        }
      }
      return result;
    }

    ///<summary>
    /// Concatenate a puk and prk in a string
    ///</summary>
    public static string ConcatenateEncryptionKeyPair(QlmKeyPair kp, bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
    {
      // Puk and Prk must not contain ";;" or "!!", or reading the text back splits them into wrong
      // fields.
      string result = kp.Puk;
      if (includeKeyRollDate)
      {
        // Format: Puk[;;date][;;Prk]!! in that order. For example, a pair with only a date gives
        // "P;;<date>!!". A pair with no rotation date writes DateTime.MinValue.
        result += _SeparatorIndex + kp.RotationDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
      }
      if (includePrivateKey)
      {
        if (encryptData)
        {
          // Uses the same key as the Decrypt call in DeserializePreviousEncryptionKeys, so both
          // must change together.
          result += _SeparatorIndex + IsCrypt.Encrypt(kp.Prk, KeyProvider.a(KeyProvider.a()));
        }
        else
        {
          result += _SeparatorIndex + kp.Prk;
        }
      }
      // The separator follows every entry, including the last one, so the outputs of several calls
      // can be appended and read back as one list.
      result += SEPARATOR_SERIALIZED_DATA;

      return result;
    }
    #endregion
  }
}
