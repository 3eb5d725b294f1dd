/*
 * Defines a base license engine whose members are all virtual, so a subclass can replace any of
 * them. As written, the methods ignore their arguments and return fixed results: Decode and
 * IsValid give false, Prefix an empty string, LicenseID 0 and Features -1. The read-only fields
 * are never assigned after their initializers, so the accessors return those initial values.
 */
using System;
using QlmLicenseLib;
using ClrServer;

namespace MelleVio {
    /// <summary>
    /// Summary description for LicenseEngine.
    /// </summary>
    public class LicenseEngineBase {

        #region Properties

        /// <summary>
        /// No constructor assigns these readonly fields, so each matching getter returns 0.
        /// </summary>
        private readonly int
         productID = 0,
         majorVersion = 0,
         minorVersion = 0,
         expirationMonth = 0,
         expirationYear = 0,
         expirationDay = 0;

        /// <summary>
        /// DateTime.MinValue is what ExpirationDate returns unless a subclass overrides it.
        /// </summary>
        private readonly DateTime expirationDate = DateTime.MinValue;

        private readonly int
         expirationDuration = 0,
         numberOfLicenses = 0;

        private readonly string encryptionKey = null;

        /// <summary>
        /// This is the only field that is not readonly, and the MachineID setter stores its value
        /// here unchanged.
        /// </summary>
        private string machineID = null;

        /// <summary>
        /// Both ELicenseType fields have no initializer, so they hold the enum value for zero.
        /// </summary>
        private readonly ELicenseType licenseType;
        private readonly bool isEvaluation = false;
        private readonly ELicenseType licenseTypePrefix;

        #endregion


        #region Methods

        /// <summary>
        /// Both key strings are ignored, and the result is always false.
        /// </summary>
        public virtual bool Decode( string encKey,
                                    string strEncryptionKey ) {

            return false;

        }

        public virtual bool IsValid() {

            return false;

        }

        public virtual string Prefix() {

            return string.Empty;

        }

        public virtual UInt32 LicenseID() {

            return 0;

        }

        /// <summary>
        /// Any featureSet, including zero or a negative number, yields -1.
        /// </summary>
        public virtual int Features( int featureSet ) {

            return -1;

        }

        #endregion


        #region Accessors

        public virtual int ProductID {

            get { return productID; }

        }

        public virtual int MajorVersion {

            get { return majorVersion; }

        }

        public virtual int MinorVersion {

            get { return minorVersion; }

        }

        public virtual int ExpirationMonth {

            get { return expirationMonth; }

        }

        public virtual int ExpirationYear {

            get { return expirationYear; }

        }

        public virtual int ExpirationDay {

            get { return expirationDay; }

        }

        public virtual DateTime ExpirationDate {

            get { return expirationDate; }

        }

        public virtual int ExpirationDuration {

            get { return expirationDuration; }

        }

        public virtual int NumberOfLicenses {

            get { return numberOfLicenses; }

        }

        public virtual string EncryptionKey {

            get { return encryptionKey; }

        }

        public virtual string MachineID {

            get { return machineID; }

            set { machineID = value; }

        }

        public virtual ELicenseType LicenseType {

            get { return licenseType; }

        }

        public virtual bool IsEvaluation {

            get { return isEvaluation; }

        }

        public virtual ELicenseType LicenseTypePrefix {

            get { return licenseTypePrefix; }

        }

        #endregion

    } // LicenseEngineBase

} // namespace MelleVio
