/*
 * Defines the license engine contract as virtual members whose base versions report failure or
 * emptiness: decoding and validation return false, the prefix is empty, the license ID is 0 and
 * feature queries return -1. The properties read private readonly fields that this class never
 * assigns. Unless a derived class overrides them, they return type defaults such as 0, null or
 * DateTime.MinValue.
 */
using System;

namespace MelleVio
{
    /// <summary>
    /// The Base License Engine
    /// </summary>
    public class LicenseEngineBase
    {
        #region Public Methods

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
        /// Returns -1 whatever featureSet is passed, so every feature set gives the same answer
        /// here.
        /// </summary>
        public virtual int Features(int featureSet)
        {
            return -1;
        }
        #endregion

        #region Public Properties

        public virtual int ProductID { get { return qma; } }
        public virtual int MajorVersion { get { return qmb; } }
        public virtual int MinorVersion { get { return qmc; } }
        public virtual int ExpirationMonth { get { return qmd; } }
        public virtual int ExpirationYear { get { return qme; } }
        public virtual int ExpirationDay { get { return qmf; } }
        public virtual DateTime ExpirationDate { get { return qmg; } }
        public virtual int ExpirationDuration { get { return qmh; } }
        public virtual int NumberOfLicenses { get { return qmi; } }
        public virtual string EncryptionKey { get { return qmj; } }
        /// <summary>
        /// MachineID is backed by the only non-readonly field, so it is the one property whose
        /// value a caller can change after construction.
        /// </summary>
        public virtual string MachineID
        {
            get { return qmk; }
            set { qmk = value; }
        }
        public virtual ELicenseType LicenseType { get { return qml; } }
        public virtual bool IsEvaluation { get { return qmm; } }
        public virtual ELicenseType LicenseTypePrefix { get { return qmn; } }
        #endregion

        #region Private Variables
        private readonly int qma;
        private readonly int qmb;
        private readonly int qmc;
        private readonly int qmd;
        private readonly int qme;
        private readonly int qmf;
        private readonly DateTime qmg;
        private readonly int qmh;
        private readonly int qmi;
        private readonly string qmj;
        private string qmk;
        private readonly ELicenseType qml;
        private readonly bool qmm;
        private readonly ELicenseType qmn;
        #endregion
    }
}
