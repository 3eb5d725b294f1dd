/*
 * Holds the properties of a decoded license behind overridable members whose base results are
 * fixed: decoding and validation report false, the prefix is empty, the license ID is zero and any
 * feature set yields -1. The properties only read private fields. All of them are readonly except
 * the machine ID, and none is assigned in this class, so any property a subclass does not override
 * reports its type's default value.
 */
using System;
using System.Resources;
using System.Security.Cryptography;
using VelroLio;
using QlmCrypto;
using QlmCommon;
using QlmKeys;
using QlmNET;

// Decoding License Key
namespace MelleVio
{
    public class LicenseEngineBase // License Service Provider Base Class
    {
        private readonly int        iProductId;
        private readonly int        iMajorVersion;
        private readonly int        iMinorVersion;
        private readonly int        iExpMonth;
        private readonly int        iExpYear;
        private readonly int        iExpDay;
        /// <summary>
        /// This field is never assigned here, so it keeps DateTime.MinValue, which is what
        /// ExpirationDate returns when that property is not overridden.
        /// </summary>
        private readonly DateTime   dtExpDate;
        private readonly int        iExpDuration;        
        private readonly int        iNumLic;
        private readonly string     sEncKey;
        /// <summary>
        /// This is the only writable field. It changes solely through the MachineID setter, which
        /// stores the value as given, null included.
        /// </summary>
        private string              sMachId;        
        private readonly ELicenseType nLicType;
        private readonly bool       bEvalLic;
        private readonly ELicenseType nLicPrefix;

        /// <summary>
        /// This ignores both the encoded key and the encryption key and returns false, so a caller
        /// using the base type directly always sees a failed decode.
        /// </summary>
        public virtual bool Decode(string encKey, string strEncryptionKey)
        {
            return false;
        }

        public virtual bool IsValid()
        {
            return false;
        }

        public virtual string Prefix()
        {
            return string.Empty;
        }

        /// <summary>
        /// Zero is the base result for every instance, since nothing here derives an ID.
        /// </summary>
        public virtual uint LicenseID()
        {
            return 0;
        }

        public virtual int ProductID
        {
            get
            {
                return iProductId;
            }
        }

        public virtual int MajorVersion
        {
            get
            {
                return iMajorVersion;
            }
        }

        public virtual int MinorVersion
        {
            get
            {
                return iMinorVersion;
            }
        }

        public virtual int ExpirationMonth
        {
            get
            {
                return iExpMonth;
            }
        }

        public virtual int ExpirationYear
        {
            get
            {
                return iExpYear;
            }
        }

        public virtual int ExpirationDay
        {
            get
            {
                return iExpDay;
            }
        }

        public virtual DateTime ExpirationDate
        {
            get
            {
                return dtExpDate;
            }
        }

        public virtual int ExpirationDuration
        {
            get
            {
                return iExpDuration;
            }
        }

        public virtual int NumberOfLicenses
        {
            get
            {
                return iNumLic;
            }
        }

        /// <summary>
        /// This returns -1 for any featureSet, including out-of-range ones, until a subclass
        /// overrides it.
        /// </summary>
        public virtual int Features(int featureSet)
        {
            return -1;
        }

        public virtual string EncryptionKey
        {
            get
            {
                return sEncKey;
            }
        }

        public virtual string MachineID
        {
            get
            {
                return sMachId;
            }
            set
            {
                sMachId = value;
            }
        }

        public virtual ELicenseType LicenseType
        {
            get
            {
                return nLicType;
            }
        }

        public virtual bool IsEvaluation
        {
            get
            {
                return bEvalLic;
            }
        }

        public virtual ELicenseType LicenseTypePrefix
        {
            get
            {
                return nLicPrefix;
            }
        }
    }
}
