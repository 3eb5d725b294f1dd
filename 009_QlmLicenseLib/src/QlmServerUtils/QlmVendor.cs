using System;
using System.Data.Common;
using System.Resources;

using IsUtils;
using QlmLicenseLib;

namespace QlmServerUtils
{
    /// <summary>
    /// The QlmVendor class holds the key issuing limits of a vendor and keeps the
    /// number of issued keys up to date in the database.
    /// </summary>
    public class QlmVendor
    {
        private const string Tag = "QlmVendor";

        // A string that uniquely identifies the vendor.
        private string vendorID;
        // The name of the vendor.
        private string name;
        /// <summary>
        /// Per-computer caps checked by AddLicenseKey and the CanGenerate methods; a computer's
        /// count may reach this value but not exceed it.
        /// </summary>
        private long maxEvalKeysPerComputerID;
        private long maxPermKeysPerComputerID;
        /// <summary>
        /// Overall cap compared against the count held in the database, not against numKeysIssued.
        /// </summary>
        private long maxTotalKeys;
        private bool editable = true;  // specifies if this vendor is editable
        /// <summary>
        /// Snapshot taken at construction or load; the limit checks and updates read the live
        /// database count instead.
        /// </summary>
        private long numKeysIssued;

        /// <summary>
        /// Connection string used by the per-computer queries, the count update and the logging. It
        /// stays empty when no context is given, until ConnectionString is set.
        /// </summary>
        private string db = string.Empty;
        private QlmServerHelper.QlmContext qlmContext;


        /// <summary>
        /// Constructor.
        /// </summary>
        public QlmVendor(QlmServerHelper.QlmContext qlmContext, string vendorID, string name,
            long maxEvalKeysPerComputerID, long maxPermKeysPerComputerID, long maxTotalKeys, long numKeysIssued)
        {
            // Both strings are trimmed here and again by the properties, so a null vendorID or
            // name throws here.
            this.vendorID = vendorID.Trim();
            this.name = name.Trim();
            this.maxEvalKeysPerComputerID = maxEvalKeysPerComputerID;
            this.maxPermKeysPerComputerID = maxPermKeysPerComputerID;
            this.maxTotalKeys = maxTotalKeys;
            this.numKeysIssued = numKeysIssued;

            this.qlmContext = qlmContext;
            if (qlmContext != null)
            {
                // Copied once, so a later change to the context's connection string does not reach
                // this vendor.
                this.db = qlmContext.ConnectionString;
            }
        }

        /// <summary>
        /// Returns the name of the vendor.
        /// </summary>
        public override string ToString()
        {
            return this.VendorName;
        }

        /// <summary>
        /// Sets the connection string.
        /// </summary>
        public string ConnectionString
        {
            set
            {
                this.db = value;
            }
        }

        /// <summary>
        /// Gets the number of trial and permanent keys issued for the specified computer.
        /// </summary>
        public bool GetAffilateData(string computerID, ref long numIssuedEvalKeys, ref long numIssuedPermKeys)
        {
            bool retVal = false;
            CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter adapter = new CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter();
            ((DbConnection)adapter.Connection).ConnectionString = this.db;
            CalneLio.VendorKeysDs.VendorKeysDataTable table = new CalneLio.VendorKeysDs.VendorKeysDataTable();
            // The lookup uses only the computer ID and not this vendor's ID, so a row written by
            // another vendor for the same computer is counted too.
            adapter.FillByComputerID(table, computerID);
            if (table.Rows.Count > 0)
            {
                CalneLio.VendorKeysDs.VendorKeysRow row = (CalneLio.VendorKeysDs.VendorKeysRow)table.Rows[0];
                numIssuedEvalKeys = row.NumIssuedEvalKeys;
                numIssuedPermKeys = row.NumIssuedPermKeys;
                retVal = true;
            }
            return retVal;
        }


        public bool DeleteKey(string computerID)
        {
            CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter adapter = new CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter();
            ((DbConnection)adapter.Connection).ConnectionString = this.db;
            CalneLio.VendorKeysDs.VendorKeysDataTable table = new CalneLio.VendorKeysDs.VendorKeysDataTable();

            // Deletes this vendor's row for the computer; false means no row matched.
            int res = adapter.DeleteByComputerID(this.vendorID, computerID);
            return (res > 0);
        }

        /// <summary>
        /// Called when a new license key is issued by a vendor.
        /// </summary>
        public bool AddLicenseKey(string computerID, ELicenseType licenseType, int numLicenses, ref string errorMessage)
        {
            bool retVal = false;
            long numIssuedEvalKeys = 0;
            long numIssuedPermKeys = 0;
            bool exists = false;

            // An empty computer ID skips the per-computer limits and the per-computer row, but
            // still goes on to the overall count update below.
            if (computerID.Length > 0)
            {
                exists = GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);
                // The new key is counted before the comparison, so with a limit of 2 and 2 already
                // issued the count becomes 3 and the key is refused.
                if (licenseType == ELicenseType.Trial) numIssuedEvalKeys++; else numIssuedPermKeys++;
                if (numIssuedEvalKeys > this.MaxEvalKeysPerComputerID)
                {
                    errorMessage = QlmServerUtilsResources.Res_NoMoreEvalKeys;
                    return retVal;
                }
                if (numIssuedPermKeys > this.MaxPermKeysPerComputerID)
                {
                    errorMessage = QlmServerUtilsResources.Res_NoMorePermKeys;
                    return retVal;
                }

                CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter adapter = new CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter();
                ((DbConnection)adapter.Connection).ConnectionString = this.db;
                CalneLio.VendorKeysDs.VendorKeysDataTable table = new CalneLio.VendorKeysDs.VendorKeysDataTable();

                long res = 0;
                // Updates the existing row, or inserts a first row holding the counts just
                // incremented, for example 1 and 0 for a first trial key.
                if (exists)
                {
                    res = (int)adapter.UpdateNumberOfKeysIssued(numIssuedEvalKeys, numIssuedPermKeys, this.vendorID, computerID);
                }
                else
                {
                    res = (int)adapter.Insert(this.vendorID, computerID, numIssuedEvalKeys, numIssuedPermKeys);
                }
                retVal = (res > 0);
                if (!retVal)
                {
                    QlmVendorsMgr.LogEvent(this.db, QlmVendor.Tag, 15, QlmApp.EventType.Error, "AddLicenseKey", "",
                            string.Format("Error updating number of issued keys for Vendor {0}, computer {1}", this.VendorName, computerID));
                }

            }
            else
            {
                retVal = true;
            }

            // The overall count grows by numLicenses, not by one, and only after the per-computer
            // row was stored; a failure there skips the overall update. If this update fails after
            // the row was written, the per-computer row is not rolled back.
            retVal = retVal && UpdateNumberOfIssuedKeys(numLicenses);
            return retVal;
        }

        /// <summary>
        /// Called when a license key is released by a vendor.
        /// </summary>
        public bool ReleaseLicense(string computerID, ELicenseType licenseType, ref string errorMessage)
        {
            bool retVal = false;
            long numIssuedEvalKeys = 0;
            long numIssuedPermKeys = 0;
            // With no existing row nothing is written and false is returned. The count is
            // decremented without a lower bound, so releasing a key on a row at 0 stores -1.
            bool exists = GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);
            if (licenseType == ELicenseType.Trial) numIssuedEvalKeys--; else numIssuedPermKeys--;

            CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter adapter = new CalneLio.VendorKeysDsTableAdapters.VendorKeysTableAdapter();
            ((DbConnection)adapter.Connection).ConnectionString = this.db;
            CalneLio.VendorKeysDs.VendorKeysDataTable table = new CalneLio.VendorKeysDs.VendorKeysDataTable();

            long res = 0;
            if (exists)
            {
                res = (int)adapter.UpdateNumberOfKeysIssued(numIssuedEvalKeys, numIssuedPermKeys, this.vendorID, computerID);
            }

            retVal = (res > 0);
            return retVal;
        }

        /// <summary>
        /// Called when the license is deleted.
        /// </summary>
        public bool DeleteLicense(int decrement)
        {
            // Passes a negative increment. UpdateNumberOfIssuedKeys leaves the stored count
            // unchanged when the result would be below zero, and still returns true.
            return this.UpdateNumberOfIssuedKeys(-decrement);
        }

        /// <summary>
        /// Gets the affiliate numbers and returns true if it is ok to generate a trial key.
        /// </summary>
        public bool CanGenerateEvalKeys(string computerID)
        {
            bool retVal = false;
            long numIssuedEvalKeys = 0;
            long numIssuedPermKeys = 0;
            bool exists = GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);
            // A computer with no row counts as 0 issued keys, so any limit above zero allows the
            // first key.
            retVal = (numIssuedEvalKeys < this.MaxEvalKeysPerComputerID);
            return retVal;
        }

        /// <summary>
        /// Gets the affiliate numbers and returns true if it is ok to generate a permanent key.
        /// </summary>
        public bool CanGeneratePermKeys(string computerID)
        {
            bool retVal = false;
            long numIssuedEvalKeys = 0;
            long numIssuedPermKeys = 0;
            bool exists = GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);
            retVal = (numIssuedPermKeys < this.MaxPermKeysPerComputerID);
            return retVal;
        }

        /// <summary>
        /// Called before generating the key to check the db.
        /// </summary>
        public bool CanGenerateKeys
        {
            get
            {
                // A strict comparison: with MaxTotalKeys of 100, the 101st key is refused once the
                // count reaches 100.
                bool retVal = (this.GetTotalNumberOfIssuedKeys() < this.MaxTotalKeys);
                return retVal;
            }
        }

        /// <summary>
        /// Gets the numKeysIssued from the database
        /// </summary>
        public long GetTotalNumberOfIssuedKeys()
        {
            CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();

            // Without a connection string the adapter keeps its default connection.
            if (!string.IsNullOrEmpty(this.db))
            {
                ((DbConnection)adapter.Connection).ConnectionString = this.db;
            }

            CalneLio.VendorsDS.VendorsDataTable table = adapter.GetDataByVendorID(this.vendorID);
            long numKeysIssued = 0;
            if (table.Rows.Count > 0)
            {
                CalneLio.VendorsDS.VendorsRow row = (CalneLio.VendorsDS.VendorsRow)table.Rows[0];
                numKeysIssued = row.NumKeysIssued;
            }

            return numKeysIssued;
        }

        /// <summary>
        /// Refresh number of keys in the database
        /// </summary>
        public bool UpdateNumberOfIssuedKeys(int increment)
        {
            // Read, add and write in separate calls without a transaction, so two concurrent
            // updates can each compute from the same starting count and one increment is lost.
            long numKeysIssued = this.GetTotalNumberOfIssuedKeys() + increment;
            try
            {
                // A failed information log must not block the update.
                QlmVendorsMgr.LogEvent(this.db, QlmVendor.Tag, 5, QlmApp.EventType.Information, "UpdateNumberOfIssuedKeys", "",
                    string.Format("Updating  number of issued keys for Vendor {0} to {1}", this.VendorName, numKeysIssued));
            }
            catch { }

            // A total that would go below zero is ignored rather than stored, and the method
            // reports success.
            if (numKeysIssued >= 0)
            {
                CalneLio.VendorsDSTableAdapters.VendorsTableAdapter adapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();

                ((DbConnection)adapter.Connection).ConnectionString = this.db;

                int res = (int)adapter.UpdateNumKeysIssued(numKeysIssued, this.vendorID);
                QlmVendorsMgr.LogEvent(this.db, QlmVendor.Tag, 10, QlmApp.EventType.Information, "UpdateNumberOfIssuedKeys", "",
                    string.Format("Updated  number of issued keys for Vendor {0} to {1}. Affected records: {2}", this.VendorName, numKeysIssued, res));

                // Zero affected rows, meaning no vendor row with this ID, is reported as failure.
                return (res != 0);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Unique string used to identify the vendor
        /// </summary>
        public string VendorID
        {
            get { return this.vendorID.Trim(); }
            set { this.vendorID = value.Trim(); }
        }

        /// <summary>
        /// Name of the vendor
        /// </summary>
        public string VendorName
        {
            get { return this.name.Trim(); }
            set { this.name = value.Trim(); }
        }

        /// <summary>
        /// Max number of trial keys per Computer ID. If Computer ID is not specified this number is not used.
        /// </summary>
        public long MaxEvalKeysPerComputerID
        {
            get { return this.maxEvalKeysPerComputerID; }
            set { this.maxEvalKeysPerComputerID = value; }
        }

        /// <summary>
        /// Max number of permanent keys per Computer ID. If Computer ID is not specified this number is not used.
        /// </summary>
        public long MaxPermKeysPerComputerID
        {
            get { return this.maxPermKeysPerComputerID; }
            set { this.maxPermKeysPerComputerID = value; }
        }

        /// <summary>
        /// Max number of keys this vendor is authorized to issue.
        /// </summary>
        public long MaxTotalKeys
        {
            get { return this.maxTotalKeys; }
            set { this.maxTotalKeys = value; }
        }



        /// <summary>
        /// Number of keys issued by this vendor
        /// </summary>
        public long NumKeysIssued
        {
            get { return this.numKeysIssued; }
            set { this.numKeysIssued = value; }
        }

        /// <summary>
        /// Indicates if this vendor can be edited.
        /// </summary>
        public bool Editable
        {
            get { return this.editable; }
            set { this.editable = value; }
        }


    }


}  // namespace QlmServerUtils
