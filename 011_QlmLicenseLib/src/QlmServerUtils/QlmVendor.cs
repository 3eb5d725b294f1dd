/*
 * Tracks one vendor's key quotas and enforces them against a per-computer count table and a
 * per-vendor issued total in the database. AddLicenseKey reads a computer's current trial and
 * permanent counts through GetAffilateData, bumps the one matching the license type, checks it
 * against the per-computer maximum, writes it back and then adjusts the vendor total through
 * UpdateNumberOfIssuedKeys. ReleaseLicense and DeleteLicense move the two counts back down. Every
 * database call uses mCnnStr, so it must come from the constructor's context or the
 * ConnectionString setter before any of them run.
 */
using System;
using System.Text;
using QlmLicenseLib;

namespace QlmServerUtils
{
    public class QlmVendor
    {
        private static readonly string ModuleName = "QlmVendor";
        private bool      mEditable = true;
        private string    mCnnStr = String.Empty;
        private string    mVendorID;
        private string    mName;
        private long      mMaxEvalKeysPerComputerID;
        private long      mMaxPermKeysPerComputerID;
        private long      mMaxTotalKeys;
        private long      mNumKeysIssued;
        private QlmServerHelper.QlmContext mQlmContext;

        public QlmVendor(QlmServerHelper.QlmContext qlmContext, string vendorID, string name, long maxEvalKeysPerComputerID,
            long maxPermKeysPerComputerID, long maxTotalKeys, long numKeysIssued)
        {
            // Round-tripping through ASCIIEncoding replaces every non-ASCII character with '?', so
            // the stored ID can differ from the argument; a null vendorID or name makes GetBytes
            // throw.
            mVendorID = new ASCIIEncoding().GetString(new ASCIIEncoding().GetBytes(vendorID));
            mQlmContext = qlmContext;
            mName = new ASCIIEncoding().GetString(new ASCIIEncoding().GetBytes(name));
            mMaxEvalKeysPerComputerID = maxEvalKeysPerComputerID;
            mMaxPermKeysPerComputerID = maxPermKeysPerComputerID;
            mMaxTotalKeys = maxTotalKeys;
            mNumKeysIssued = numKeysIssued;
            // With a null context mCnnStr stays empty until ConnectionString is assigned.
            if (qlmContext != null)
                mCnnStr = QlmServerUtils.GetSqlConnectionString(qlmContext);
        }

        #region Public Methods
        public override string ToString()
        {
            return string.Format("QlmVendor: VendorID = {0}, Name = {1}",mVendorID,mName);
        }
        #endregion

        #region public Properties
        public string ConnectionString
        {
            set { mCnnStr = value; }
        }

        /// <summary>
        /// Returns true only when a row exists for computerID and then copies its two counts; with
        /// no row the ref arguments keep whatever the caller passed in.
        /// </summary>
        public bool GetAffilateData(string computerID, ref long numIssuedEvalKeys, ref long numIssuedPermKeys)
        {
            bool retVal = false;
            CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter vendoKeyTA = new CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter();

            vendoKeyTA.Connection.ConnectionString = mCnnStr;
            CalneLio.VendorKeysDs.VendorKeysDataTable vendorKeyDT = new CalneLio.VendorKeysDs.VendorKeysDataTable();
            // The fill is keyed by computerID alone, and only the first returned row is read
            // below.
            vendoKeyTA.Fill(vendorKeyDT, computerID);

            if (vendorKeyDT.Count > 0)
                retVal = true;
            else
                return retVal;

            CalneLio.VendorKeysDs.VendorKeysRow row = (CalneLio.VendorKeysDs.VendorKeysRow)vendorKeyDT[0];
            numIssuedPermKeys = Convert.ToInt64(row.NumPermKeysIssued);
            numIssuedEvalKeys = Convert.ToInt64(row.NumEvalKeysIssued);
            return retVal;
        }

        public bool DeleteKey(string computerID)
        {
            CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter vendoKeyTA = new CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter();
            vendoKeyTA.Connection.ConnectionString = mCnnStr;

            new CalneLio.VendorKeysDs.VendorKeysDataTable();

            long count = vendoKeyTA.DeleteVendorKey(mVendorID, computerID);
            return count > 0;
        }
        
        /// <summary>
        /// A null or empty computerID skips all per-computer checks and writes, so only the vendor
        /// total changes by numLicenses.
        /// </summary>
        public bool AddLicenseKey(string computerID, ELicenseType licenseType, int numLicenses, ref string errorMessage)
        {
            bool ApplyToAll = String.IsNullOrEmpty(computerID);
            bool retVal = true;

            if (ApplyToAll == false)
            {
                long maxNumEvalKeys = 0;
                long maxNumPermKeys = 0;
                bool    havePrevKeys = GetAffilateData(computerID, ref maxNumEvalKeys, ref maxNumPermKeys);

                // The per-computer count grows by exactly one whatever numLicenses is, while the
                // vendor total grows by numLicenses. Example: max trial keys 2, stored trial count
                // 2, Trial request gives 3 > 2 and fails with the eval message before any write.
                if (licenseType == ELicenseType.Trial)
                    maxNumEvalKeys++;
                else
                    maxNumPermKeys++;

                if (maxNumEvalKeys > MaxEvalKeysPerComputerID)
                {
                    errorMessage = Properties.Resources.S_EVAL_KEY_NOT_AVALIABLE;
                    return false;
                }
                if (maxNumPermKeys > MaxPermKeysPerComputerID)
                {
                    errorMessage = Properties.Resources.S_PERM_KEY_NOT_AVAILBLE;
                    return false;
                }

                CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter vendKeyTA = new CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter();
                vendKeyTA.Connection.ConnectionString = mCnnStr;
                new CalneLio.VendorKeysDs.VendorKeysDataTable();

                long count = 0;
                // An existing row is updated in place; otherwise UpdateAffilateKeys creates the
                // counts, and it takes its arguments in a different order from UpdateAffilateData.
                if (havePrevKeys)
                    count = vendKeyTA.UpdateAffilateData(maxNumEvalKeys, maxNumPermKeys, mVendorID, computerID);
                else
                    count = vendKeyTA.UpdateAffilateKeys(mVendorID, computerID, maxNumEvalKeys, maxNumPermKeys);

                retVal = count > 0;
                if (retVal == false)
                {
                    QlmServerHelper.QlmApp.LogMessage(mCnnStr, "QlmVendor", 15, QlmServerHelper.QlmApp.EventType.Error,
                        Properties.Resources.AddLicenseKeyFailed, "", String.Format("QlmVendor={0} computerID={1}", ToString(), computerID));
                }
            }
            // The non-short-circuit & means the vendor total is still updated when the
            // per-computer write failed, but the method then returns false.
            return retVal & UpdateNumberOfIssuedKeys(numLicenses);
        }
        
        /// <summary>
        /// The matching count is decremented even when no row exists, but it is written only if
        /// GetAffilateData found one, so a missing computer returns false with no change.
        /// </summary>
        public bool ReleaseLicense(string computerID, ELicenseType licenseType, ref string errorMessage)
        {
            long maxNumEvalKeys = 0;
            long maxNumPermKeys = 0;

            bool retVal = GetAffilateData(computerID, ref maxNumEvalKeys, ref maxNumPermKeys);
            if (licenseType == ELicenseType.Trial)
                maxNumEvalKeys--;
            else
                maxNumPermKeys--;

            CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter vendKeyTA = new CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter();
            vendKeyTA.Connection.ConnectionString = mCnnStr;
            new CalneLio.VendorKeysDs.VendorKeysDataTable();

            long count = 0;
            if (retVal)
                count = vendKeyTA.UpdateAffilateData(maxNumEvalKeys, maxNumPermKeys, mVendorID, computerID);

            return count > 0;
        }

        /// <summary>
        /// Negates the amount, so DeleteLicense(3) with NumKeysIssued 5 stores 2.
        /// </summary>
        public bool DeleteLicense(int decrement)
        {
            return UpdateNumberOfIssuedKeys(-decrement);
        }

        /// <summary>
        /// A missing row counts as zero keys; the strict less-than means a computer already at the
        /// maximum is refused. Example: max 1, stored 0 gives true, stored 1 gives false.
        /// </summary>
        public bool CanGenerateEvalKeys(string computerID)
        {
            long maxNumEvalKeys = 0;
            long maxNumPermKeys = 0;

            if (GetAffilateData(computerID, ref maxNumEvalKeys, ref maxNumPermKeys) == false)
                maxNumEvalKeys = 0;

            return maxNumEvalKeys < MaxEvalKeysPerComputerID;
        }

        public bool CanGeneratePermKeys(string computerID)
        {
            long maxNumEvalKeys = 0;
            long maxNumPermKeys = 0;

            if (GetAffilateData(computerID, ref maxNumEvalKeys, ref maxNumPermKeys) == false)
                maxNumPermKeys = 0;

            return maxNumPermKeys < MaxPermKeysPerComputerID;
        }

        /// <summary>
        /// Compares the in-memory NumKeysIssued, not the database value from
        /// GetTotalNumberOfIssuedKeys, so it reflects whatever the object was built or last set
        /// with.
        /// </summary>
        public bool CanGenerateKeys
        {
            get
            {
                return NumKeysIssued < MaxTotalKeys;
            }
        }

        /// <summary>
        /// Reads the issued count from the database using mCnnStr, like the other methods, when it
        /// is set; otherwise the adapter's default connection. Returns 0 when the vendor row is missing.
        /// </summary>
        public long GetTotalNumberOfIssuedKeys()
        {
            long? maxTotalKeys = 0;

            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter vendoTA = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();
            if (String.IsNullOrEmpty(mCnnStr) == false)
                vendoTA.Connection.ConnectionString = mCnnStr;

            CalneLio.VendorsDS.VendorsDataTable vendorsDT = vendoTA.GetDataByVendorID(mVendorID);
            
            if (vendorsDT.Count == 0)
                maxTotalKeys = 0;
            else
            {
                CalneLio.VendorsDS.VendorsRow row = (CalneLio.VendorsDS.VendorsRow)vendorsDT[0];
                maxTotalKeys = Convert.ToInt64(row.NumKeysIssued);
            }
            // The nullable is assigned on every path, so GetValueOrDefault only unwraps it here.
            return maxTotalKeys.GetValueOrDefault();
        }

        /// <summary>
        /// The new total is computed from the in-memory NumKeysIssued, and that field is not
        /// changed afterwards, so two calls on one instance both start from the same base. Example:
        /// NumKeysIssued 4 and two calls with +1 both write 5.
        /// </summary>
        public bool UpdateNumberOfIssuedKeys(int increment)
        {
            long newCount = NumKeysIssued + increment;

            // Failures of this first log write are swallowed so logging cannot stop the update;
            // the second log call below has no such guard.
            try
            {
                QlmServerHelper.QlmApp.LogMessage(mCnnStr, "QlmVendor", 5, QlmServerHelper.QlmApp.EventType.Information,
                    "Updating NumberOfIssuedKeys count=", "", String.Format("QlmVendor={0} newCount={1}",ToString(),newCount));
            }
            catch { };

            // A negative result skips the write yet still returns true. Example: NumKeysIssued 1
            // with increment -3 gives -2, nothing is stored.
            if (newCount >= 0)
            {
                CalneLio.VendorsDSTableAdapters.VendorsTableAdapter vendoTA = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();
                vendoTA.Connection.ConnectionString = mCnnStr;

                // The adapter returns the affected row count; zero means no vendor row matched
                // mVendorID and the method reports false.
                int retVal = vendoTA.UpdateVendor(newCount, mVendorID);

                QlmServerHelper.QlmApp.LogMessage(mCnnStr, "QlmVendor", 10, QlmServerHelper.QlmApp.EventType.Information,
                    "Updating NumberOfIssuedKeys count=", "", String.Format("QlmVendor={0} newCount={1} Incr={2}", ToString(), newCount, retVal));
                return retVal != 0;
            }
            return true;
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Both accessors repeat the ASCII round-trip, so any non-ASCII character read or assigned
        /// comes out as '?'.
        /// </summary>
        public string VendorID { get { return new ASCIIEncoding().GetString(new ASCIIEncoding().GetBytes(mVendorID)); } set { mVendorID = new ASCIIEncoding().GetString(new ASCIIEncoding().GetBytes(value)); } }
        public string VendorName { get { return new ASCIIEncoding().GetString(new ASCIIEncoding().GetBytes(mName)); } set { mName = new ASCIIEncoding().GetString(new ASCIIEncoding().GetBytes(value)); } }
        public long   MaxEvalKeysPerComputerID { get { return mMaxEvalKeysPerComputerID; } set { mMaxEvalKeysPerComputerID = value; } }
        public long   MaxPermKeysPerComputerID { get { return mMaxPermKeysPerComputerID; } set { mMaxPermKeysPerComputerID = value; } }
        public long   MaxTotalKeys { get { return mMaxTotalKeys; } set { mMaxTotalKeys = value; } }
        public long   NumKeysIssued { get { return mNumKeysIssued; } set { mNumKeysIssued = value; } }
        public bool   Editable { get { return mEditable; } set { mEditable = value; } }
        #endregion
    }
}
