/*
 * Defines a license-engine base whose virtual members give fixed fallback answers: Decode and
 * IsValid report false, Prefix is empty, LicenseID is 0 and Features is -1. Its getters expose
 * readonly fields that nothing here assigns, so they yield type defaults unless overridden, and
 * MachineID is the only one with a setter.
 */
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
        /// <summary>
        /// Nothing here assigns this field, so it stays DateTime.MinValue.
        /// </summary>
        private readonly DateTime _ExpirationDate;
        private readonly int _ExpirationDuration;
        private readonly int _NumberOfLicenses;
        private readonly string _EncryptionKey;
        private string _MachineID;
        private readonly ELicenseType _LicenseType;
        private readonly bool _IsEvaluation;
        private readonly ELicenseType _LicenseTypePrefix;

        /// <summary>
        /// The base ignores both arguments and always reports failure.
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

        public virtual uint LicenseID()
        {
            return 0;
        }

        /// <summary>
        /// Returns -1 for every featureSet, including zero or negative values.
        /// </summary>
        public virtual int Features(int featureSet)
        {
            return -1;
        }

        public virtual int ProductID => _ProductID;

        public virtual int MajorVersion => _MajorVersion;

        public virtual int MinorVersion => _MinorVersion;

        public virtual int ExpirationMonth => _ExpirationMonth;

        public virtual int ExpirationYear => _ExpirationYear;

        public virtual int ExpirationDay => _ExpirationDay;

        public virtual DateTime ExpirationDate => _ExpirationDate;

        public virtual int ExpirationDuration => _ExpirationDuration;

        public virtual int NumberOfLicenses => _NumberOfLicenses;

        public virtual string EncryptionKey => _EncryptionKey;

        /// <summary>
        /// This is the only property with a setter, so its value can change after construction
        /// while every other one stays fixed.
        /// </summary>
        public virtual string MachineID
        {
            get => _MachineID;
            set => _MachineID = value;
        }

        public virtual ELicenseType LicenseType => _LicenseType;

        public virtual bool IsEvaluation => _IsEvaluation;

        public virtual ELicenseType LicenseTypePrefix => _LicenseTypePrefix;
    }
}
