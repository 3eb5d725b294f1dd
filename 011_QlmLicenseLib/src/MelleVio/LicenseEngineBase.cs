using System;

namespace MelleVio;

/// <summary>
/// This class could be used as a basis for license engines
/// </summary>
public class LicenseEngineBase
{
    #region Constructors

    /// <summary>
    /// Every field keeps its default value, so the getters return zero, null, the first enum value
    /// or false until a derived engine supplies its own values.
    /// </summary>
    public LicenseEngineBase()
    {
    }

    #endregion

    #region Fields

    private readonly int s_ProductID;
    private readonly int s_MajorVersion;
    private readonly int s_MinorVersion;
    private readonly int s_ExpirationMonth;
    private readonly int s_ExpirationYear;
    private readonly int s_ExpirationDay;
    private readonly DateTime s_ExpirationDate;
    private readonly int s_ExpirationDuration;
    private readonly int s_NumberOfLicenses;
    private readonly string s_EncryptionKey;
    /// <summary>
    /// The only mutable field, set through MachineID.
    /// </summary>
    private string s_MachineID;

    private readonly ELicenseType s_LicenseType;
    private readonly ELicenseType s_LicenseTypePrefix;
    private readonly bool s_IsEvaluation;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the product ID
    /// </summary>
    public virtual int ProductID
    {
        get { return s_ProductID; }
    }

    /// <summary>
    /// Gets the major version number
    /// </summary>
    public virtual int MajorVersion
    {
        get { return s_MajorVersion; }
    }

    /// <summary>
    /// Gets the minor version number
    /// </summary>
    public virtual int MinorVersion
    {
        get { return s_MinorVersion; }
    }

    /// <summary>
    /// Gets the expiration month
    /// </summary>
    public virtual int ExpirationMonth
    {
        get { return s_ExpirationMonth; }
    }

    /// <summary>
    /// Gets the expiration year
    /// </summary>
    public virtual int ExpirationYear
    {
        get { return s_ExpirationYear; }
    }

    /// <summary>
    /// Gets the expiration day
    /// </summary>
    public virtual int ExpirationDay
    {
        get { return s_ExpirationDay; }
    }

    /// <summary>
    /// Gets the expiration date
    /// </summary>
    public virtual DateTime ExpirationDate
    {
        get { return s_ExpirationDate; }
    }

    /// <summary>
    /// Gets the expiration duration
    /// </summary>
    public virtual int ExpirationDuration
    {
        get { return s_ExpirationDuration; }
    }

    /// <summary>
    /// Gets the number of licenses
    /// </summary>
    public virtual int NumberOfLicenses
    {
        get { return s_NumberOfLicenses; }
    }

    /// <summary>
    /// Gets the encryption key
    /// </summary>
    public virtual string EncryptionKey
    {
        get { return s_EncryptionKey; }
    }

    /// <summary>
    /// Gets or sets the machine ID
    /// </summary>
    public virtual string MachineID
    {
        get { return s_MachineID; }
        set { s_MachineID = value; }
    }

    /// <summary>
    /// Gets the license type
    /// </summary>
    public virtual ELicenseType LicenseType
    {
        get { return s_LicenseType; }
    }

    /// <summary>
    /// Gets a value indicating whether evaluation was enabled
    /// </summary>
    public virtual bool IsEvaluation
    {
        get { return s_IsEvaluation; }
    }

    /// <summary>
    /// Gets the license type prefix
    /// </summary>
    public virtual ELicenseType LicenseTypePrefix
    {
        get { return s_LicenseTypePrefix; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Decodes the license key
    /// </summary>
    /// <param name="encKey">The encoded license key</param>
    /// <param name="strEncryptionKey">The encryption key</param>
    /// <returns>True, if the license key has been successfully decoded</returns>
    public virtual bool Decode(
      string encKey, string strEncryptionKey)	//Key is used to encrypt
    {
        return false;
    }

    /// <summary>
    /// Determines whether the license is valid
    /// </summary>
    /// <returns>True, if the license key is valid</returns>
    public virtual bool IsValid()
    {
        return false;
    }

    /// <summary>
    /// Provides basic information about the current license
    /// </summary>
    public virtual string Prefix()
    {
        return (string.Empty);
    }

    /// <summary>
    /// Gets the license ID
    /// </summary>
    /// <returns>license ID</returns>
    public virtual uint LicenseID()
    {
        return 0;
    }

    /// <summary>
    /// Returns the number of features enabled for a specified feature set
    /// </summary>
    /// <param name="featureSet">the feature set that we want to find the number of features enabled</param>
    public virtual int Features(int featureSet)
    {
        return -1;
    }

    #endregion
}
