/*
 * Tracks license-key quotas for one vendor. Per-computer counts of evaluation and permanent keys
 * live in a vendor-keys table, and the vendor's running total lives in a vendors table. Reads go
 * through GetAffilateData and GetTotalNumberOfIssuedKeys, and writes go through table adapters
 * that are pointed at m_connectionString before use. AddLicenseKey checks the per-computer limits,
 * updates or inserts the per-computer row, then adds to the vendor total through
 * UpdateNumberOfIssuedKeys. ReleaseLicense and DeleteKey change only the per-computer row, while
 * DeleteLicense changes only the total.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using Brilanor;

namespace QlmServerUtils
{
    /// <summary>
    /// Holds one vendor's limits in memory; the database counters are read fresh on each query
    /// rather than taken from these fields.
    /// </summary>
    public class QlmVendor
    {
        private const string ClassName = "QlmVendor";
        private string m_vendorID;
        private string name;
        private long m_maxEvalKeysPerComputerID;
        private long m_maxPermKeysPerComputerID;
        /// <summary>
        /// Upper bound on the vendor-wide total, compared against the stored counter in
        /// CanGenerateKeys.
        /// </summary>
        private long m_maxTotalKeys;
        /// <summary>
        /// Set only by the constructor and the NumKeysIssued setter; UpdateNumberOfIssuedKeys
        /// writes the database counter but does not refresh this field.
        /// </summary>
        private long m_numKeysIssued;
        private QlmServerHelper.QlmContext m_qlmContext;
        private bool m_editable = true;
        /// <summary>
        /// Starts empty; it is filled from the context in the constructor or later through the
        /// ConnectionString setter.
        /// </summary>
        private string m_connectionString = string.Empty;

        /// <summary>
        /// vendorID and name must not be null because both are upper-cased here; qlmContext may be
        /// null, which leaves the connection string empty until it is set.
        /// </summary>
        public QlmVendor(QlmServerHelper.QlmContext qlmContext, string vendorID,
                       string name, long maxEvalKeysPerComputerID,
                       long maxPermKeysPerComputerID, long maxTotalKeys,
                       long numKeysIssued)
        {
            // Upper-casing with the invariant culture keeps the stored form independent of the
            // machine's current culture.
            m_vendorID = vendorID.ToUpper(CultureInfo.InvariantCulture);
            this.name = name.ToUpper(CultureInfo.InvariantCulture);
            m_maxEvalKeysPerComputerID = maxEvalKeysPerComputerID;
            m_maxPermKeysPerComputerID = maxPermKeysPerComputerID;
            m_maxTotalKeys = maxTotalKeys;
            m_numKeysIssued = numKeysIssued;
            m_qlmContext = qlmContext;
            if (qlmContext != null)
            {
                m_connectionString = qlmContext.ConnectionString;
            }
        }

        /// <summary>
        /// Returns the upper-cased name, so a vendor created with "abc" prints as "ABC".
        /// </summary>
        public override string ToString()
        {
            return VendorName;
        }

        /// <summary>
        /// Sets the database connection string
        /// </summary>
        public string ConnectionString
        {
            set { m_connectionString = value; }
        }

        /// <summary>
        /// Gets the number of keys that the vendor has issued to this computerID
        /// </summary>
        /// <param name="computerID">computerD</param>
        /// <param name="numIssuedEvalKeys">number of issued evaluation keys</param>
        /// <param name="numIssuedPermKeys">number of issued permanent keys</param>
        public bool GetAffilateData(string computerID, ref long numIssuedEvalKeys, ref long numIssuedPermKeys)
        {
            bool returnValue = false;
            CalneLio.VendorKeysDs.VendorKeysDataTable vendorKeys;
            CalneLio.VendorKeysDs.VendorKeysRow row;
            CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter adapter = new CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter();
            // The adapter must get the connection string before FillByComputerID runs, or it uses
            // its own default connection.
            adapter.Connection.ConnectionString = m_connectionString;
            vendorKeys = new CalneLio.VendorKeysDs.VendorKeysDataTable();
            adapter.FillByComputerID(vendorKeys, computerID);
            if (vendorKeys.Rows.Count > 0)
            {
                row = (CalneLio.VendorKeysDs.VendorKeysRow)vendorKeys.Rows[0];
                numIssuedEvalKeys = row.NumIssuedEvalKeys;
                numIssuedPermKeys = row.NumIssuedPermKeys;
                returnValue = true;
            }
            return returnValue;
        }

        /// <summary>
        /// Deletes the vendor key
        /// </summary>
        /// <param name="computerID">computerID</param>
        public bool DeleteKey(string computerID)
        {
            long returnValue;
            CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter adapter = new CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter();
            adapter.Connection.ConnectionString = m_connectionString;
            CalneLio.VendorKeysDs.VendorKeysDataTable vendorKeys = new CalneLio.VendorKeysDs.VendorKeysDataTable();
            // Deletes by vendor ID and computerID; the result is true when at least one row was
            // removed.
            returnValue = (long)adapter.DeleteByComputerID(m_vendorID, computerID);
            return returnValue > 0;
        }

        /// <summary>
        /// Adds a license key
        /// </summary>
        /// <param name="computerID">computed</param>
        /// <param name="licenseType">license type</param>
        /// <param name="numLicenses">number of licenses</param>
        /// <param name="errorMessage">error message</param>
        public bool AddLicenseKey(string computerID, MelleVio.ELicenseType licenseType, int numLicenses, ref string errorMessage)
        {
            bool returnValue = false;
            long newComputerID;
            long numEvalKeys = 0;
            long numPermKeys = 0;
            bool result = false;
            // An empty computerID skips all per-computer checks and writes and only adds
            // numLicenses to the vendor total; a null computerID throws here.
            if (computerID.Length > 0)
            {
                // The result decides below whether the existing row is updated or a new row is
                // inserted.
                result = this.GetAffilateData(computerID, ref numEvalKeys, ref numPermKeys);
                if (licenseType == MelleVio.ELicenseType.Trial)
                {
                    numEvalKeys++;
                }
                else
                {
                    numPermKeys++;
                }
                // The counter is raised before the comparison, so the check applies to the count
                // after this key. With a maximum of 3 eval keys, 2 already issued gives 3 and is
                // allowed, while 3 already issued gives 4 and is rejected. Both types are checked,
                // so an existing count of the other type that is already over its limit also
                // rejects.
                if (numEvalKeys > this.MaxEvalKeysPerComputerID)
                {
                    errorMessage = QlmServerUtilsResources.Res_NoMoreEvalKeys;
                    // Returns before any write, so the vendor total is left unchanged.
                    return returnValue;
                }
                else if (numPermKeys > this.MaxPermKeysPerComputerID)
                {
                    errorMessage = QlmServerUtilsResources.Res_NoMorePermKeys;
                    return returnValue;
                }
                CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter adapter = new CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter();
                adapter.Connection.ConnectionString = this.m_connectionString;
                CalneLio.VendorKeysDs.VendorKeysDataTable vendorKeys = new CalneLio.VendorKeysDs.VendorKeysDataTable();
                newComputerID = 0L;
                if (result)
                {
                    newComputerID = (long)adapter.UpdateNumberOfKeysIssued(numEvalKeys, numPermKeys, m_vendorID, computerID);
                }
                else
                {
                    newComputerID = (long)adapter.Insert(m_vendorID, computerID, numEvalKeys, numPermKeys);
                }
                // A positive adapter result counts as success. On failure only a log entry is
                // written, and execution still reaches the total update below.
                returnValue = newComputerID > 0;
                if (!returnValue)
                {
                    QlmVendorsMgr.LogEvent(m_connectionString, QlmServerUtilsResources.Res_SaveNewVenrorKeyString, 15,
                                 QlmApp.EventType.Error, QlmServerUtilsResources.Res_UnspecifiedApp, "Generate Key", string.Format(QlmServerUtilsResources.Res_NewVendorKeyFormatString, VendorName, computerID));
                }
            }
            else
            {
                returnValue = true;
            }
            // The total is updated even when the per-computer save failed, and &= makes the result
            // false if either step fails. The total grows by numLicenses, independent of the
            // single per-computer increment.
            returnValue &= this.UpdateNumberOfIssuedKeys(numLicenses);
            return returnValue;

        }

        /// <summary>
        /// Releases the license
        /// </summary>
        /// <param name="computerID">computerID</param>
        /// <param name="licenseType">license type</param>
        /// <param name="errorMessage">error message</param>
        /// <returns>true if successful, otherwise false</returns>
        public bool ReleaseLicense(string computerID, MelleVio.ELicenseType licenseType, ref string errorMessage)
        {
            long numEvalKeys = 0;
            long numPermKeys = 0;

            bool result = GetAffilateData(computerID, ref numEvalKeys, ref numPermKeys);
            if (licenseType == MelleVio.ELicenseType.Trial)
            {
                numEvalKeys--;
            }
            else
            {
                numPermKeys--;
            }
            CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter adapter = new CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter();
            adapter.Connection.ConnectionString = m_connectionString;
            CalneLio.VendorKeysDs.VendorKeysDataTable vendorKeys = new CalneLio.VendorKeysDs.VendorKeysDataTable();
            long returnValue = 0;
            if (result)
            {
                returnValue = (long)adapter.UpdateNumberOfKeysIssued(numEvalKeys, numPermKeys, m_vendorID, computerID);
            }
            return returnValue > 0;
        }
        /// <summary>
        /// Deletes license keys
        /// </summary>
        /// <param name="decrement">number of keys to delete</param>
        public bool DeleteLicense(int decrement)
        {
            return UpdateNumberOfIssuedKeys(-decrement);
        }

        /// <summary>
        /// The lookup result is ignored, so an unknown computer counts as 0 issued. The check is
        /// strict: with a maximum of 3, an issued count of 3 returns false.
        /// </summary>
        public bool CanGenerateEvalKeys(string computerID)
        {
            bool returnValue = false;
            long numIssuedEvalKeys = 0;
            long numIssuedPermKeys = 0;
            this.GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);
            returnValue = (numIssuedEvalKeys < this.MaxEvalKeysPerComputerID);
            return returnValue;
        }

        public bool CanGeneratePermKeys(string computerID)
        {
            bool returnValue = false;
            long numIssuedEvalKeys = 0;
            long numIssuedPermKeys = 0;

            this.GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);
            returnValue = (numIssuedPermKeys < this.MaxPermKeysPerComputerID);

            return returnValue;
        }

        /// <summary>
        /// Queries the database on each read instead of using the NumKeysIssued field.
        /// </summary>
        public bool CanGenerateKeys
        {
            get
            {
                bool returnValue = false;
                returnValue = (this.GetTotalNumberOfIssuedKeys() < this.MaxTotalKeys);
                return returnValue;
            }
        }

        /// <summary>
        /// Reads NumKeysIssued from the first row for this vendor ID; a vendor with no row yields
        /// 0.
        /// </summary>
        public Int64 GetTotalNumberOfIssuedKeys()
        {
            long? result = null;
            CalneLio.VendorsDS.VendorsRow row;
            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();
            // Falls back to the adapter's own default connection when the connection string is
            // empty; the writes use m_connectionString too.
            if (!string.IsNullOrEmpty(this.m_connectionString))
            {
                adapter.Connection.ConnectionString = m_connectionString;
            }
            CalneLio.VendorsDS.VendorsDataTable vendors = adapter.GetDataByVendorID(this.m_vendorID);
            if (vendors.Rows.Count > 0)
            {
                row = (CalneLio.VendorsDS.VendorsRow)vendors.Rows[0];
                result = row.NumKeysIssued;
            }
            else
            {
                result = 0;
            }
            return Task.DatabaseConnectionMgr.NullOutLong(ref result);
        }

        /// <summary>
        /// Reads the current total, adds increment and writes the sum back, using two separate
        /// database calls.
        /// </summary>
        public bool UpdateNumberOfIssuedKeys(int increment)
        {
            long newCounter = 0;
            int returnValue = 0;
            newCounter = GetTotalNumberOfIssuedKeys() + increment;
            // The empty catch keeps a failed first log entry from blocking the update; the log
            // call after the write is not wrapped, so its exceptions reach the caller.
            try
            {
                QlmVendorsMgr.LogEvent(m_connectionString, QlmServerUtilsResources.ResUpdateIssuedVendorKeys, 5,
                            QlmApp.EventType.Information, QlmServerUtilsResources.Res_UnspecifiedApp, "",
                            string.Format(QlmServerUtilsResources.Res_IssuedNumberKeysString, VendorName, newCounter));
            }
            catch
            {
            }
            // A negative sum is not written and still returns true. For example, a total of 1 with
            // increment -3 gives -2, so nothing is stored.
            if (newCounter >= 0)
            {
                CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();
                adapter.Connection.ConnectionString = m_connectionString;
                // Returns the affected row count, which is 0 when no vendor row matches
                // m_vendorID.
                returnValue = adapter.UpdateNumKeysIssued(newCounter, m_vendorID);
                QlmVendorsMgr.LogEvent(m_connectionString, QlmServerUtilsResources.ResUpdateIssuedVendorKeys, 10,
                        QlmApp.EventType.Information, QlmServerUtilsResources.Res_UnspecifiedApp, "",
                        string.Format(QlmServerUtilsResources.Res_IssuedNumberKeysExceptionString, VendorName, newCounter,
                        returnValue));
                return (returnValue != 0);
            }
            else
            {
                return true;
            }
        }

        public string VendorID
        {
            // Both accessors upper-case, so values stay upper-case even if the field was set
            // elsewhere; assigning null throws.
            get { return m_vendorID.ToUpper(CultureInfo.InvariantCulture); }
            set { m_vendorID = value.ToUpper(CultureInfo.InvariantCulture); }
        }

        public string VendorName
        {
            get { return name.ToUpper(CultureInfo.InvariantCulture); }
            set { name = value.ToUpper(CultureInfo.InvariantCulture); }
        }

        public long MaxEvalKeysPerComputerID
        {
            get { return m_maxEvalKeysPerComputerID; }
            set { m_maxEvalKeysPerComputerID = value; }
        }

        public long MaxPermKeysPerComputerID
        {
            get { return m_maxPermKeysPerComputerID; }
            set { m_maxPermKeysPerComputerID = value; }
        }

        public long MaxTotalKeys
        {
            get { return m_maxTotalKeys; }
            set { m_maxTotalKeys = value; }
        }

        public long NumKeysIssued
        {
            get { return m_numKeysIssued; }
            set { m_numKeysIssued = value; }
        }

        /// <summary>
        /// Defaults to true and is not read anywhere in this class.
        /// </summary>
        public bool Editable
        {
            get { return m_editable; }
            set { m_editable = value; }
        }
    }
}
