/*
 * Tracks license keys issued by one vendor and enforces its limits, storing the counts through
 * typed dataset table adapters. There are two levels of counts: one for each vendor and computer
 * ID, split into evaluation and permanent keys, and a running total for the vendor. AddLicenseKey
 * and ReleaseLicense read the per-computer row through GetAffilateData, adjust it, and write it
 * back. AddLicenseKey and DeleteLicense also move the vendor total through
 * UpdateNumberOfIssuedKeys, which reads the current total from GetTotalNumberOfIssuedKeys. Every
 * data call opens a new adapter on m_ConnectionString, which comes from the context or from the
 * ConnectionString setter.
 */
using System;
using System.Data.SqlTypes;
using CalneLio;
using QlmLicenseLib;
using QlmApp;

namespace QlmServerUtils
{
    public class QlmVendor
    {
        #region Constants

        /// <summary>
        /// Used as the prefix of the source name in logged events, for example
        /// "QlmVendor:AddLicenseKey".
        /// </summary>
        private const string Module = "QlmVendor";

        #endregion

        #region Data Members...

        private string m_VendorID;
        private string m_Name;
        private long m_MaxEvalKeysPerComputerID;
        private long m_MaxPermKeysPerComputerID;
        private long m_MaxTotalKeys;
        /// <summary>
        /// Holds only the value passed to the constructor or the setter; UpdateNumberOfIssuedKeys
        /// writes the database and does not refresh this field.
        /// </summary>
        private long m_NumKeysIssued;
        private bool m_Editable = true;
        /// <summary>
        /// Stays empty when the context is null until the ConnectionString setter runs; only
        /// GetTotalNumberOfIssuedKeys checks for an empty value before using it.
        /// </summary>
        private string m_ConnectionString = string.Empty;
        private QlmServerHelper.QlmContext m_QlmContext;

        #endregion

        #region Constructors

        /// ------------------------------------------------------------------------
        public QlmVendor(QlmServerHelper.QlmContext qlmContext,
                         string vendorID,
                         string name,
                         long maxEvalKeysPerComputerID,
                         long maxPermKeysPerComputerID,
                         long maxTotalKeys,
                         long numKeysIssued)
        {
            // Trim throws if vendorID or name is null, so both are required.
            this.m_VendorID = vendorID.Trim();
            this.m_Name = name.Trim();
            m_MaxEvalKeysPerComputerID = maxEvalKeysPerComputerID;
            m_MaxPermKeysPerComputerID = maxPermKeysPerComputerID;
            m_MaxTotalKeys = maxTotalKeys;
            m_NumKeysIssued = numKeysIssued;
            m_QlmContext = qlmContext;
            if (null != qlmContext)
                m_ConnectionString = qlmContext.ConnectionString;
        }

        #endregion

        #region overried methods

        /// ------------------------------------------------------------------------
        override public string ToString()
        {
            // Returns the trimmed vendor name.
            return VendorName;
        }

        #endregion

        #region Properties...

        //------------------------------------------------------------------------
        public string ConnectionString
        {
            // Write-only, so it can replace the string taken from the context but callers cannot
            // read it back.
            set { m_ConnectionString = value; }
        }

        //------------------------------------------------------------------------
        public bool GetAffilateData(string computerID, ref long numIssuedEvalKeys,
                                    ref long numIssuedPermKeys)
        {
            // Returns false when no row matches or when any exception is thrown; in either case
            // the ref counts keep the values the caller passed in.
            bool success = false;
            try
            {
                VendorKeysDsTableAdapters.VendorKeysTableAdapter adapter = new VendorKeysDsTableAdapters.VendorKeysTableAdapter();
                adapter.Connection.ConnectionString = m_ConnectionString;
                VendorKeysDs.VendorKeysDataTable table = new VendorKeysDs.VendorKeysDataTable();
                // Looks rows up by computer ID alone, and only the first row returned is used.
                adapter.FillByComputerID(table, computerID);
                if (table.Rows.Count > 0)
                {
                    VendorKeysDs.VendorKeysRow row = (VendorKeysDs.VendorKeysRow)table.Rows[0];
                    numIssuedEvalKeys = row.NumIssuedEvalKeys;
                    numIssuedPermKeys = row.NumIssuedPermKeys;
                    success = true;
                }
            }
            catch { }
            return success;
        }

        //------------------------------------------------------------------------
        public bool DeleteKey(string computerID)
        {
            VendorKeysDsTableAdapters.VendorKeysTableAdapter
                adapter = new VendorKeysDsTableAdapters.VendorKeysTableAdapter();
            adapter.Connection.ConnectionString = m_ConnectionString;
            VendorKeysDs.VendorKeysDataTable table = new VendorKeysDs.VendorKeysDataTable();
            // Deletes by both vendor ID and computer ID, and returns true when at least one row
            // was removed.
            return (adapter.DeleteByComputerID(this.m_VendorID, computerID) > 0);
        }

        //------------------------------------------------------------------------
        public bool AddLicenseKey(string computerID, ELicenseType licenseType,
                                   int numLicenses, ref string errorMessage)
        {
            long numIssuedEvalKeys = 0, numIssuedPermKeys = 0;
            bool success = false;
            bool update = false;

            // With an empty computer ID, per-computer tracking and its limits are skipped
            // entirely, and only the vendor total changes below; a null ID throws here.
            if (computerID.Length > 0)
            {
                // A true result means a row already exists, so it is updated; otherwise a new row
                // is inserted.
                update = this.GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);

                if (licenseType == ELicenseType.Evaluation)
                    numIssuedEvalKeys += 1;
                else
                    numIssuedPermKeys += 1;

                // The limit is checked after the count is incremented. For example, with a maximum
                // of 2 and 2 keys already issued, the new count is 3, which is greater than 2, so
                // the key is refused.
                if (numIssuedEvalKeys > this.MaxEvalKeysPerComputerID)
                {
                    errorMessage = QlmServerUtilsResources.Res_NoMoreEvalKeys;
                    // Both early returns happen before any write, so neither the per-computer row
                    // nor the vendor total changes.
                    return success;
                }

                if (numIssuedPermKeys > this.MaxPermKeysPerComputerID)
                {
                    errorMessage = QlmServerUtilsResources.Res_NoMorePermKeys;
                    return success;
                }

                VendorKeysDsTableAdapters.VendorKeysTableAdapter
                    adapter = new VendorKeysDsTableAdapters.VendorKeysTableAdapter();
                adapter.Connection.ConnectionString = m_ConnectionString;
                VendorKeysDs.VendorKeysDataTable table = new VendorKeysDs.VendorKeysDataTable();
                int count = 0;
                if (update)
                    count = adapter.UpdateNumberOfKeysIssued(numIssuedEvalKeys,
                        numIssuedPermKeys, this.m_VendorID, computerID);
                else
                    count = adapter.Insert(this.m_VendorID, computerID,
                        numIssuedEvalKeys, numIssuedPermKeys);
                // A write that affects no rows is logged as an error, but execution still goes on
                // to update the vendor total.
                success = (count > 0);
                if (!success)
                {
                    string s = "/QLMConsole/VendorUpdate.aspx";
                    QlmVendorsMgr.LogEvent(m_ConnectionString, s, 0,
                                    EventType.Error_VendorKeys,
                                    Module + ":AddLicenseKey", "",
                                    string.Format(QlmServerUtilsResources.Trace_ErrorUpdatingWithCompID,
                                        VendorName, computerID));
                }
            }
            else
                success = true;

            // The &= operator evaluates its right side in every case, so the total is incremented
            // by numLicenses even when the per-computer write failed; the result is true only if
            // both steps succeeded.
            success &= UpdateNumberOfIssuedKeys(numLicenses);
            return success;
        }

        //------------------------------------------------------------------------
        public bool ReleaseLicense(string computerID, ELicenseType licenseType,
                                    ref string errorMessage)
        {
            long numIssuedEvalKeys = 0, numIssuedPermKeys = 0;

            // If no row exists, nothing is written and the method returns false.
            bool update = this.GetAffilateData(computerID, ref numIssuedEvalKeys,
                                 ref numIssuedPermKeys);

            // The count is decremented without a lower bound check before it is written back.
            if (licenseType == ELicenseType.Evaluation)
                numIssuedEvalKeys -= 1;
            else
                numIssuedPermKeys -= 1;

            VendorKeysDsTableAdapters.VendorKeysTableAdapter
                adapter = new VendorKeysDsTableAdapters.VendorKeysTableAdapter();
            adapter.Connection.ConnectionString = m_ConnectionString;
            VendorKeysDs.VendorKeysDataTable table = new VendorKeysDs.VendorKeysDataTable();
            int count = 0;
            if (update)
                count = adapter.UpdateNumberOfKeysIssued(numIssuedEvalKeys,
                                    numIssuedPermKeys, this.m_VendorID, computerID);
            return (count > 0);
        }

        //------------------------------------------------------------------------
        public bool DeleteLicense(int decrement)
        {
            // Negates the decrement, so a negative resulting total is skipped by
            // UpdateNumberOfIssuedKeys and still reports success.
            bool success = UpdateNumberOfIssuedKeys(-decrement);
            return success;
        }

        //------------------------------------------------------------------------
        public bool CanGenerateEvalKeys(string computerID)
        {
            long numIssuedEvalKeys = 0;
            long numIssuedPermKeys = 0;
            bool success = false;

            // If the lookup fails, both counts stay 0. With a maximum of 1, 0 < 1 holds, so a
            // computer with no row is allowed.
            GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);

            success = (numIssuedEvalKeys < this.MaxEvalKeysPerComputerID);
            return success;
        }

        //------------------------------------------------------------------------
        public bool CanGeneratePermKeys(string computerID)
        {
            long numIssuedEvalKeys = 0;
            long numIssuedPermKeys = 0;
            bool success = false;

            GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);

            success = (numIssuedPermKeys < this.MaxPermKeysPerComputerID);
            return success;
        }

        //------------------------------------------------------------------------
        public bool CanGenerateKeys
        {
            get
            {
                // Reads the total from the database on every call instead of using NumKeysIssued.
                return (GetTotalNumberOfIssuedKeys() < this.MaxTotalKeys);
            }
        }

        //------------------------------------------------------------------------
        public long GetTotalNumberOfIssuedKeys()
        {
            // Stays 0 when the vendor has no row, so an unknown vendor ID counts as having no keys
            // issued.
            long? numKeysIssued = 0;
            VendorsDSTableAdapters.VendorsTableAdapter adapter = new VendorsDSTableAdapters.VendorsTableAdapter();
            // Without a connection string, the adapter keeps its own default connection.
            if ((!String.IsNullOrEmpty(m_ConnectionString)))
                adapter.Connection.ConnectionString = m_ConnectionString;
            // Queries by this vendor's ID, and only the first row is read.
            VendorsDS.VendorsDataTable table = adapter.GetDataByVendorID(this.m_VendorID);
            if (table.Rows.Count > 0)
            {
                VendorsDS.VendorsRow row = (VendorsDS.VendorsRow)table.Rows[0];
                numKeysIssued = row.NumKeysIssued;
            }

            return numKeysIssued.Value;
        }

        //------------------------------------------------------------------------
        public bool UpdateNumberOfIssuedKeys(int increment)
        {
            int count;

            // Reads the stored total and adds the increment, which is negative for deletions. For
            // example, a total of 10 and an increment of -3 gives 7.
            long numKeysIssued = GetTotalNumberOfIssuedKeys() + increment;
            try
            {
                string s = "/QLMConsole/KeysGenerated.aspx";
                // The intended total is logged before the write is attempted, and any exception
                // from logging is swallowed so that it cannot block the update.
                QlmVendorsMgr.LogEvent(m_ConnectionString, s, 0,
                  EventType.VendorKeyManager_VendorKeysUpdated,
                  Module + ":UpdateNumberOfIssuedKeys", "",
                  string.Format(QlmServerUtilsResources.Trace_KeysIssuedUpdated,
                  VendorName, numKeysIssued));
            }
            catch
            {
            }

            // A negative result, for example 2 + (-5) = -3, is not written, and the method still
            // returns true.
            if (numKeysIssued >= 0)
            {
                VendorsDSTableAdapters.VendorsTableAdapter
                    adapter = new VendorsDSTableAdapters.VendorsTableAdapter();
                adapter.Connection.ConnectionString = m_ConnectionString;
                count = adapter.UpdateNumKeysIssued(numKeysIssued, this.m_VendorID);
                // Zero affected rows means no vendor row matched this vendor ID; this case is
                // logged and reported as false.
                if (count == 0)
                {
                    string s = "/QLMConsole/VendorUpdate.aspx";
                    QlmVendorsMgr.LogEvent(
                      m_ConnectionString, s, 0,
                        EventType.VendorKeyManager_NumberOfIssuedKeysNotUpdated,
                        Module + ":UpdateNumberOfIssuedKeys", "",
                        string.Format(QlmServerUtilsResources.Trace_KeysIssuedNumberNotUpdated,
                        VendorName, numKeysIssued, count));
                }
                return (count != 0);
            }
            return true;
        }

        //------------------------------------------------------------------------
        public string VendorID
        {
            // The value is trimmed again on read even though the constructor and the setter
            // already trim it; setting null throws.
            get { return m_VendorID.Trim(); }
            set { m_VendorID = value.Trim(); }
        }

        //------------------------------------------------------------------------
        public string VendorName
        {
            // Trimmed in the same way as VendorID; setting null throws.
            get { return m_Name.Trim(); }
            set { m_Name = value.Trim(); }
        }

        //------------------------------------------------------------------------
        public long MaxEvalKeysPerComputerID
        {
            // Compared after incrementing in AddLicenseKey, and before incrementing in
            // CanGenerateEvalKeys.
            get { return m_MaxEvalKeysPerComputerID; }
            set { m_MaxEvalKeysPerComputerID = value; }
        }

        //------------------------------------------------------------------------
        public long MaxPermKeysPerComputerID
        {
            get { return m_MaxPermKeysPerComputerID; }
            set { m_MaxPermKeysPerComputerID = value; }
        }

        //------------------------------------------------------------------------
        public long MaxTotalKeys
        {
            // The limit used by CanGenerateKeys.
            get { return m_MaxTotalKeys; }
            set { m_MaxTotalKeys = value; }
        }

        //------------------------------------------------------------------------
        public long NumKeysIssued
        {
            get { return m_NumKeysIssued; }
            set { m_NumKeysIssued = value; }
        }

        //------------------------------------------------------------------------
        public bool Editable
        {
            // Defaults to true; nothing in this class reads it.
            get { return m_Editable; }
            set { m_Editable = value; }
        }

        #endregion
    }
}
