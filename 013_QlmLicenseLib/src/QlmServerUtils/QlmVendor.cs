/*
 * Tracks how many license keys a vendor has issued and enforces its limits against a database.
 * Per-computer counts of evaluation and permanent keys live in a vendor-keys table, and a
 * vendor-wide total lives in a vendors table. Each database operation creates a new table adapter,
 * points its connection at the stored connection string, runs one query and closes the connection.
 * AddLicenseKey reads the per-computer counts through GetAffilateData, checks them against the
 * limits, writes them back and then adjusts the vendor total through UpdateNumberOfIssuedKeys.
 * ReleaseLicense and DeleteLicense undo those two counts separately.
 */
using System.Data;
using MimeKit;
using MailKit.Net.Smtp;
using CalneLio;
using VendorKeysDsTableAdapters = CalneLio.VendorKeysDsTableAdapters;
using VendorsDSTableAdapters = CalneLio.VendorsDSTableAdapters;

#pragma warning disable CS8600

namespace QlmServerUtils
{
    /// <summary>
    /// Holds one vendor's identity and limits. Every query is keyed by VendorID, so changing it
    /// redirects all later reads and writes to another vendor's rows.
    /// </summary>
    public class QlmVendor
    {
        private const string C_MODULE = "QlmVendor";
        private string mVendorID;
        private string mVendorName;
        private long mMaxEvalKeysPerComputerID;
        private long mMaxPermKeysPerComputerID;
        private long mMaxTotalKeys;
        /// <summary>
        /// Holds the value given to the constructor or setter. GetTotalNumberOfIssuedKeys reads the
        /// total from the database and does not refresh this field.
        /// </summary>
        private long mNumKeysIssued;
        private QlmServerHelper.QlmContext? sContext;
        private bool mEditable = true;
        private string mConnectionString = string.Empty;



        /// <summary>
        /// The connection string is copied only when a context is passed. Otherwise it stays empty
        /// until the ConnectionString setter is used.
        /// </summary>
        public QlmVendor(QlmServerHelper.QlmContext? qlmContext, string vendorID, string name, long maxEvalKeysPerComputerID, long maxPermKeysPerComputerID, long maxTotalKeys, long numKeysIssued)
        {
            mVendorID = vendorID;
            mVendorName = name;
            mMaxEvalKeysPerComputerID = maxEvalKeysPerComputerID;
            mMaxPermKeysPerComputerID = maxPermKeysPerComputerID;
            mMaxTotalKeys = maxTotalKeys;
            mNumKeysIssued = numKeysIssued;
            this.sContext = qlmContext;
            if (qlmContext != null) {
                this.mConnectionString = qlmContext.ConnectionString;
            }
        }

        /// <summary>
        /// Returns the vendor ID, which identifies the vendor in the log messages written by
        /// AddLicenseKey and UpdateNumberOfIssuedKeys.
        /// </summary>
        public override string ToString()
        {
            return this.VendorID;
        }

        /// <summary>
        /// Write-only setter that lets a caller supply the connection string after construction,
        /// for example when no context was given.
        /// </summary>
        public string ConnectionString {
            set {
                mConnectionString = value;
            }
        }

        /// <summary>
        /// Looks up the row for this vendor and computer ID and reads only the first row. When no
        /// row exists, the ref arguments keep their incoming values and false is returned. Every
        /// caller here starts them at 0, so a missing record counts as zero keys issued.
        /// </summary>
        public bool GetAffilateData(string computerID, ref long numIssuedEvalKeys, ref long numIssuedPermKeys)
        {
            bool result = false;

            VendorKeysDsTableAdapters.VendorKeysTableAdapter sKeysTableAdapter = new VendorKeysDsTableAdapters.VendorKeysTableAdapter();
            ApplicationSettings.Get_SqlConnection(sKeysTableAdapter.Connection, this.mConnectionString);
            ApplicationSettings.Open_SqlConnection(sKeysTableAdapter.Connection);
            VendorKeysDs.VendorKeysDataTable pKeysDataTable = default(VendorKeysDs.VendorKeysDataTable);

            pKeysDataTable = sKeysTableAdapter.GetData(this.mVendorID, computerID);
            if (pKeysDataTable.Count > 0)
            {
                VendorKeysDs.VendorKeysRow pKeysRow = (VendorKeysDs.VendorKeysRow)pKeysDataTable.Rows[0];
                numIssuedEvalKeys = pKeysRow.NumIssuedEvalKeys;
                numIssuedPermKeys = pKeysRow.NumIssuedPermKeys;
                result = true;
            }

            sKeysTableAdapter.Connection.Close();
            return result;
        }

        public bool DeleteKey(string computerID)
        {
            VendorKeysDsTableAdapters.VendorKeysTableAdapter sKeysTableAdapter = new VendorKeysDsTableAdapters.VendorKeysTableAdapter();
            ApplicationSettings.Get_SqlConnection(sKeysTableAdapter.Connection, this.mConnectionString);
            ApplicationSettings.Open_SqlConnection(sKeysTableAdapter.Connection);

            long numRowsDeleted = sKeysTableAdapter.DeleteKeyByComputerID(this.mVendorID, computerID);
            sKeysTableAdapter.Connection.Close();

            return numRowsDeleted > 0;
        }

        /// <summary>
        /// Checks the limit before any write, so a rejected request changes nothing. Both counters
        /// are checked even though only one is incremented: if the stored permanent count already
        /// exceeds MaxPermKeysPerComputerID, a trial request is rejected as well.
        /// </summary>
        public bool AddLicenseKey(string computerID, QlmLicenseLib.ELicenseType licenseType, int numLicenses, ref string errorMessage)
        {
            bool result = false;

            long numIssuedEvalKeys = 0;
            long numIssuedPermKeys = 0;
            bool foundRecord = false;

            // An empty computer ID skips per-computer tracking and counts as success, but the
            // vendor total is still raised by numLicenses below.
            if (computerID.Length > 0)
            {
                foundRecord = this.GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);

                if (licenseType == QlmLicenseLib.ELicenseType.Trial)
                {
                    numIssuedEvalKeys++;
                }
                else
                {
                    numIssuedPermKeys++;
                }
                // The check runs after the increment, so counts up to the maximum are allowed.
                // With a maximum of 3 and 2 stored, the count becomes 3 and passes; the next
                // request makes it 4 and fails.
                if (numIssuedEvalKeys > this.MaxEvalKeysPerComputerID)
                {
                    errorMessage = "Exceeded max eval keys per computer ID!";
                    return result;
                }

                if (numIssuedPermKeys > MaxPermKeysPerComputerID)
                {
                    errorMessage = "Exceeded max permanent keys per computer ID!";
                    return result;
                }

                VendorKeysDsTableAdapters.VendorKeysTableAdapter sKeysTableAdapter = new VendorKeysDsTableAdapters.VendorKeysTableAdapter();
                ApplicationSettings.Get_SqlConnection(sKeysTableAdapter.Connection, this.mConnectionString);
                ApplicationSettings.Open_SqlConnection(sKeysTableAdapter.Connection);

                long numRowsAffected;
                // The choice between update and insert follows whether GetAffilateData found a
                // row.
                if (foundRecord)
                {
                    numRowsAffected = sKeysTableAdapter.UpdateKeyByComputerID((long?)numIssuedEvalKeys, (long?)numIssuedPermKeys, this.mVendorID, computerID);
                }
                else
                {
                    numRowsAffected = sKeysTableAdapter.AddKey(this.mVendorID, computerID, (long?)numIssuedEvalKeys, (long?)numIssuedPermKeys);
                }

                sKeysTableAdapter.Connection.Close();
                result = numRowsAffected > 0;

                // A failed write is logged, but execution continues, so the vendor total is still
                // updated.
                if (!result)
                {
                    QlmApp.LogEvent(this.mConnectionString, "QlmDatabase.UpdateKeyByComputerID", 15, QlmApp.EventType.Error, "Unable to add license key.", "", "Cannot update issuance records for " + ToString() + ", " + computerID);
                }
            }
            else
            {
                result = true;
            }

            // The per-computer count rises by one while the total rises by numLicenses: with
            // numLicenses 5, the record gains 1 and the total gains 5. The result is true only if
            // both steps succeed.
            result &= this.UpdateNumberOfIssuedKeys(numLicenses);

            return result;
        }

        /// <summary>
        /// Lowers one per-computer counter and writes it back with no floor, so a stored evaluation
        /// count of 0 is written as -1. Without a record nothing is written and false is returned.
        /// The vendor total is not changed here; DeleteLicense does that.
        /// </summary>
        public bool ReleaseLicense(string computerID, QlmLicenseLib.ELicenseType licenseType, ref string errorMessage)
        {
            long numIssuedEvalKeys = 0;
            long numIssuedPermKeys = 0;
            bool foundRecord = this.GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);

            if (licenseType == QlmLicenseLib.ELicenseType.Trial)
            {
                numIssuedEvalKeys--;
            }
            else
            {
                numIssuedPermKeys--;
            }

            VendorKeysDsTableAdapters.VendorKeysTableAdapter sKeysTableAdapter = new VendorKeysDsTableAdapters.VendorKeysTableAdapter();
            ApplicationSettings.Get_SqlConnection(sKeysTableAdapter.Connection, this.mConnectionString);
            ApplicationSettings.Open_SqlConnection(sKeysTableAdapter.Connection);
            long numRowsAffected = 0;
            if (foundRecord)
            {
                numRowsAffected = sKeysTableAdapter.UpdateKeyByComputerID((long?)numIssuedEvalKeys, (long?)numIssuedPermKeys, this.mVendorID, computerID);
            }
            sKeysTableAdapter.Connection.Close();
            return numRowsAffected > 0;
        }

        /// <summary>
        /// Lowers the vendor total by the given amount. With a total of 5, a decrement of 2 writes
        /// 3. With a decrement of 7, the result would be -2, so nothing is written and true is
        /// returned.
        /// </summary>
        public bool DeleteLicense(int decrement)
        {
            return this.UpdateNumberOfIssuedKeys(-decrement);
        }

        /// <summary>
        /// Ignores whether a record was found, so a computer with no record gets 0 &lt; max. That
        /// is true whenever the maximum is above zero.
        /// </summary>
        public bool CanGenerateEvalKeys(string computerID)
        {
            long numIssuedEvalKeys = 0;
            long numIssuedPermKeys = 0;
            this.GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);
            return numIssuedEvalKeys < this.mMaxEvalKeysPerComputerID;
        }

        public bool CanGeneratePermKeys(string computerID)
        {
            long numIssuedEvalKeys = 0;
            long numIssuedPermKeys = 0;
            this.GetAffilateData(computerID, ref numIssuedEvalKeys, ref numIssuedPermKeys);
            return numIssuedPermKeys < this.mMaxPermKeysPerComputerID;
        }

        /// <summary>
        /// Queries the database on every access and compares the stored total, not NumKeysIssued.
        /// AddLicenseKey does not consult this property.
        /// </summary>
        public bool CanGenerateKeys
        {
            get
            {
                return GetTotalNumberOfIssuedKeys() < MaxTotalKeys;
            }
        }

        /// <summary>
        /// Returns 0 when the vendor has no row in the vendors table.
        /// </summary>
        public long GetTotalNumberOfIssuedKeys()
        {
            long? value = 0;
            VendorsDSTableAdapters.VendorsTableAdapter vendorsTableAdapter = new VendorsDSTableAdapters.VendorsTableAdapter();
            // The configured connection string is used only when it is non-empty; the
            // adapter's default connection applies otherwise. The adapter connection is not
            // explicitly opened here.
            if (!string.IsNullOrEmpty(this.mConnectionString))
            {
                ApplicationSettings.Get_SqlConnection(vendorsTableAdapter.Connection, this.mConnectionString);
            }

            VendorsDS.VendorsDataTable vendorsDataTable = vendorsTableAdapter.GetDataByVendorID(this.mVendorID);
            if (vendorsDataTable.Count > 0)
            {
                VendorsDS.VendorsRow vendorsRow = (VendorsDS.VendorsRow)vendorsDataTable.Rows[0];
                value = vendorsRow.NumIssuedKeys;
            }
            return value.Value;
        }

        /// <summary>
        /// Reads the current total, adds the increment and writes the absolute result back. For
        /// example, a total of 10 with an increment of -3 writes 7. A negative result skips the
        /// write and returns true.
        /// </summary>
        public bool UpdateNumberOfIssuedKeys(int increment)
        {
            bool result = true;
            long numIssuedKeys = this.GetTotalNumberOfIssuedKeys() + increment;
            // Only this first log call is guarded, so a logging failure here does not stop the
            // update. The log call after the write is not guarded.
            try
            {
                QlmApp.LogEvent(this.mConnectionString, "QlmVendor.UpdateNumberOfIssuedKeys", 5, QlmApp.EventType.Information, ToString(), "", "Updating number of keys, " + ToString() + ", " + numIssuedKeys);
            }
            catch
            {
                // ignore
            }
            if (numIssuedKeys >= 0)
            {
                VendorsDSTableAdapters.VendorsTableAdapter vendorsTableAdapter = new VendorsDSTableAdapters.VendorsTableAdapter();
                ApplicationSettings.Get_SqlConnection(vendorsTableAdapter.Connection, this.mConnectionString);
                int rowsAffected = vendorsTableAdapter.UpdateNumKeysIssuedByVendorID(numIssuedKeys, this.mVendorID);
                QlmApp.LogEvent(this.mConnectionString, "QlmVendor.UpdateNumberOfIssuedKeys", 10, QlmApp.EventType.Information, ToString(), "", "Updated number of keys, " + ToString() + ", " + numIssuedKeys + ", " + rowsAffected);
                // A zero row count means no vendors row matched this vendor ID, and the update is
                // reported as failed.
                return rowsAffected != 0;
            }

            return result;
        }

        public string VendorID
        {
            get
            {
                return this.mVendorID;
            }

            set
            {
                this.mVendorID = value;
            }
        }

        public string VendorName
        {
            get
            {
                return this.mVendorName;
            }

            set
            {
                this.mVendorName = value;
            }
        }

        /// <summary>
        /// Compared with &gt; after the increment in AddLicenseKey and with &lt; in
        /// CanGenerateEvalKeys, so both allow exactly this many evaluation keys per computer.
        /// </summary>
        public long MaxEvalKeysPerComputerID
        {
            get
            {
                return this.mMaxEvalKeysPerComputerID;
            }

            set
            {
                this.mMaxEvalKeysPerComputerID = value;
            }
        }

        public long MaxPermKeysPerComputerID
        {
            get
            {
                return this.mMaxPermKeysPerComputerID;
            }

            set
            {
                this.mMaxPermKeysPerComputerID = value;
            }
        }

        /// <summary>
        /// Consulted only by CanGenerateKeys. The add and release paths do not enforce it.
        /// </summary>
        public long MaxTotalKeys
        {
            get
            {
                return this.mMaxTotalKeys;
            }

            set
            {
                this.mMaxTotalKeys = value;
            }
        }

        public long NumKeysIssued
        {
            get
            {
                return this.mNumKeysIssued;
            }

            set
            {
                this.mNumKeysIssued = value;
            }
        }

        public bool Editable
        {
            get
            {
                return mEditable;
            }

            set
            {
                mEditable = value;
            }
        }
    }
}
