/*
 * Defines a base license engine whose virtual members give negative or empty answers: Decode and
 * IsValid return false, Prefix an empty string, LicenseID zero and Features -1. The license field
 * properties are virtual too, so a derived engine can override both the decoding and the values it
 * reports. MachineID is the only property with a setter.
 */
using System;

namespace MelleVio
{
    public class LicenseEngineBase
    {
        public LicenseEngineBase()
        { }

        /// <summary>
        /// Returns false for any input here; the decoding of encKey with strEncryptionKey comes
        /// only from an override.
        /// </summary>
        virtual public bool Decode(string encKey, string strEncryptionKey)
        {
            return false;
        }

        virtual public bool IsValid()
        {
            return false;
        }

        virtual public string Prefix()
        {
            return string.Empty;
        }

        virtual public uint LicenseID()
        {
            return 0;
        }

        /// <summary>
        /// Returns -1 for every featureSet value.
        /// </summary>
        virtual public int Features(int featureSet)
        {
            return -1;
        }
        
        #region Store the License fields

        /// <summary>
        /// These fields are readonly and the empty constructor sets none of them, so they keep
        /// their defaults (0, null, false, DateTime.MinValue); real values reach callers only
        /// through overridden properties.
        /// </summary>
        readonly int productID;
        readonly int majorVersion;
        readonly int minorVersion;
        readonly int expMonth;
        readonly int expYear;
        readonly int expDay;
        readonly DateTime expDate;
        readonly int expDuration;
        readonly int licensesQty;
        readonly string encryptionKey;
        /// <summary>
        /// The one writable field, changed through the MachineID setter.
        /// </summary>
        string machineID;
        readonly ELicenseType licenseType;
        readonly bool isEvaluation;
        readonly ELicenseType licenseTypePrefix;

        virtual public int ProductID { get { return productID; } }
        virtual public int MajorVersion { get { return majorVersion; } }
        virtual public int MinorVersion { get { return minorVersion; } }
        virtual public int ExpirationMonth { get { return expMonth; } }
        virtual public int ExpirationYear { get { return expYear; } }
        virtual public int ExpirationDay { get { return expDay; } }
        virtual public DateTime ExpirationDate { get { return expDate; } }
        virtual public int ExpirationDuration { get { return expDuration; } }
        virtual public int NumberOfLicenses { get { return licensesQty; } }
        virtual public string EncryptionKey { get { return encryptionKey; } }
        virtual public string MachineID { get { return machineID; } set { machineID = value; } }
        virtual public ELicenseType LicenseType { get { return licenseType; } }
        virtual public bool IsEvaluation { get { return isEvaluation; } }

        virtual public ELicenseType LicenseTypePrefix { get { return licenseTypePrefix; } }

        #endregion
    }
}
