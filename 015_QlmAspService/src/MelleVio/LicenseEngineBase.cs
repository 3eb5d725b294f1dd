/*
 * Defines a base license engine whose decoding, validation, prefix, license ID and feature queries
 * are virtual and return fixed failure or empty results unless a subclass overrides them. The
 * license attributes are exposed through virtual read-only properties backed by readonly fields. A
 * subclass therefore either overrides a property or inherits whatever its field holds after
 * construction. MachineID is the only attribute that can be changed later.
 */
using System;

namespace MelleVio
{
    public class LicenseEngineBase
    {
        private readonly int _ProductID;
        private readonly int _MajorVersion;
        private readonly int _MinorVersion;
        private readonly int _ExpirationMonth;
        private readonly int _ExpirationYear;
        private readonly int _ExpirationDay;
        private readonly DateTime _ExpirationDate;
        private readonly int _ExpirationDuration;
        private readonly int _NumberOfLicenses;
        private readonly string _EncryptionKey;
        private string _MachineID;
        private readonly ELicenseType _LicenseType;
        private readonly bool _IsEvaluation;
        private readonly ELicenseType _LicenseTypePrefix;

        /// <summary>
        /// The base version reports failure for any input, so a true result can only come from an
        /// override that actually decodes the key.
        /// </summary>
        public virtual bool Decode(String encKey, String strEncryptionKey)
        {
            return false;
        }

        /// <summary>
        /// Without an override, every license is reported as invalid.
        /// </summary>
        public virtual bool IsValid()
        {
            return false;
        }

        public virtual String Prefix()
        {
            return String.Empty;
        }

        public virtual UInt32 LicenseID()
        {
            return 0;
        }

        /// <summary>
        /// The base returns -1 for any featureSet, which in two's complement has every bit set.
        /// </summary>
        public virtual Int32 Features(Int32 featureSet)
        {
            return -1;
        }

        public virtual int ProductID
        {
            get { return _ProductID; }
        }
        public virtual int MajorVersion
        {
            get { return _MajorVersion; }
        }
        public virtual int MinorVersion
        {
            get { return _MinorVersion; }
        }
        public virtual int ExpirationMonth
        {
            get { return _ExpirationMonth; }
        }
        public virtual int ExpirationYear
        {
            get { return _ExpirationYear; }
        }
        public virtual int ExpirationDay
        {
            get { return _ExpirationDay; }
        }
        public virtual DateTime ExpirationDate
        {
            get { return _ExpirationDate; }
        }
        public virtual int ExpirationDuration
        {
            get { return _ExpirationDuration; }
        }
        public virtual int NumberOfLicenses
        {
            get { return _NumberOfLicenses; }
        }
        public virtual string EncryptionKey
        {
            get { return _EncryptionKey; }
        }
        /// <summary>
        /// This is the only writable attribute. Callers may assign a machine identifier after
        /// construction, while every other property stays as constructed.
        /// </summary>
        public virtual string MachineID
        {
            get { return _MachineID; }
            set { _MachineID = value; }
        }
        public virtual ELicenseType LicenseType
        {
            get { return _LicenseType; }
        }
        public virtual bool IsEvaluation
        {
            get { return _IsEvaluation; }
        }
        public virtual ELicenseType LicenseTypePrefix
        {
            get { return _LicenseTypePrefix; }
        }
    }
}
