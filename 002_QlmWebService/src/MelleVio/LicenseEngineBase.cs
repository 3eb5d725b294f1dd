/*
 * Holds a license's decoded values (product, version, expiration parts, license count, key,
 * machine ID, license type, evaluation flag) in private fields and exposes each through a virtual
 * accessor. The base methods return fixed failure-like defaults: false, empty string, 0 or -1.
 */
using System;

namespace MelleVio
{
  public class LicenseEngineBase
  {
    private readonly int iProductID;
    private readonly int iMajorVersion;
    private readonly int iMinorVersion;
    private readonly int iExpirationMonth;
    private readonly int iExpirationYear;
    private readonly int iExpirationDay;
    private readonly DateTime iExpirationDate;
    private readonly int iExpirationDuration;
    private readonly int iNumberOfLicenses;
    private readonly string iEncryptionKey;
    private string iMachineID;
    private readonly ELicenseType eLicenseType;
    private readonly bool iEvaluation;
    private readonly ELicenseType eLicenseTypePrefix;

    /// <summary>
    /// Returns false for any input, so on a plain base instance decoding fails and IsValid stays
    /// false.
    /// </summary>
    public virtual bool Decode(string encKey, string strEncryptionKey) => false;

    public virtual bool IsValid() => false;

    public virtual string Prefix() => string.Empty;

    public virtual uint LicenseID() => 0;

    /// <summary>
    /// Gives -1 for every featureSet unless overridden.
    /// </summary>
    public virtual int Features(int featureSet) => -1;

    public virtual int ProductID => this.iProductID;

    public virtual int MajorVersion => this.iMajorVersion;

    public virtual int MinorVersion => this.iMinorVersion;

    public virtual int ExpirationMonth => this.iExpirationMonth;

    public virtual int ExpirationYear => this.iExpirationYear;

    public virtual int ExpirationDay => this.iExpirationDay;

    public virtual DateTime ExpirationDate => this.iExpirationDate;

    public virtual int ExpirationDuration => this.iExpirationDuration;

    public virtual int NumberOfLicenses => this.iNumberOfLicenses;

    public virtual string EncryptionKey => this.iEncryptionKey;

    /// <summary>
    /// MachineID is the only settable member; every other field is readonly, so only a constructor
    /// could assign it.
    /// </summary>
    public virtual string MachineID
    {
      get => this.iMachineID;
      set => this.iMachineID = value;
    }

    public virtual ELicenseType LicenseType => this.eLicenseType;

    public virtual bool IsEvaluation => this.iEvaluation;

    public virtual ELicenseType LicenseTypePrefix => this.eLicenseTypePrefix;
  }
}
