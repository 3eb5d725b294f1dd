using System;
using System.Text;
using System.Windows.Forms;
using QlmLicenseLib;
using CalneLio.VendorKeysDsTableAdapters;
using CalneLio;

namespace QlmServerUtils
{
	/// <summary>
	/// QlmVendor encapsulates the data of a vendor.
	/// </summary>
	public class QlmVendor
	{
		private const string CLASSNAME = "QlmVendor";

		public QlmVendor(QlmServerHelper.QlmContext qlmContext, string vendorID, string name,
			long maxEvalKeysPerComputerID, long maxPermKeysPerComputerID, long maxTotalKeys, long numKeysIssued)
		{
			// IDs and names are stored trimmed, and null becomes an empty string, so comparisons
			// never see padding.
			m_vendorID = vendorID?.Trim() ?? "";
			m_vendorName = name?.Trim() ?? "";
			m_maxEvalKeysPerComputerID = maxEvalKeysPerComputerID;
			m_maxPermKeysPerComputerID = maxPermKeysPerComputerID;
			m_maxTotalKeys = maxTotalKeys;
			m_numKeysIssued = numKeysIssued;
			m_qlmContext = qlmContext;

			// Without a context the connection string stays empty until ConnectionString is set.
			// All adapters here depend on it.
			if (qlmContext != null)
			{
				m_connectionString = QlmServices.GetConnectionString(qlmContext);
			}
		}

		public override string ToString()
		{
			return CLASSNAME + ": " + m_vendorID + ", " + m_vendorName;
		}

		public string ConnectionString
		{
			set
			{
				m_connectionString = value;
			}
		}

		/// <summary>
		/// The lookup is by computer ID only and uses the first matching row. When no row exists
		/// the ref counters keep their incoming values and false is returned, which callers use to
		/// choose insert over update.
		/// </summary>
		public bool GetAffilateData(string computerID, ref long numIssuedEvalKeys, ref long numIssuedPermKeys)
		{
			bool result = false;
			VendorKeysDs.VendorKeysDataTable vendorKeysDataTable;
			VendorKeysDs.VendorKeysRow vendorKeysRow;
			VendorKeysTableAdapter vendorKeysTableAdapter = new VendorKeysTableAdapter();
			SqlConnectionInit.UpdateConnection(vendorKeysTableAdapter.Connection, m_connectionString);
			vendorKeysDataTable = new VendorKeysDs.VendorKeysDataTable();
			vendorKeysTableAdapter.FillByComputerID(vendorKeysDataTable, computerID);
			if (vendorKeysDataTable.Rows.Count > 0)
			{
				vendorKeysRow = (VendorKeysDs.VendorKeysRow)vendorKeysDataTable.Rows[0];
				numIssuedEvalKeys = vendorKeysRow.NumKeysIssuedEval;
				numIssuedPermKeys = vendorKeysRow.NumKeysIssuedPerm;
				result = true;
			}
			return result;
		}

		public bool DeleteKey(string computerID)
		{
			long rowsAffected;
			VendorKeysTableAdapter vendorKeysTableAdapter = new VendorKeysTableAdapter();
			SqlConnectionInit.UpdateConnection(vendorKeysTableAdapter.Connection, m_connectionString);
			// This removes only the per-computer row for this vendor. The vendor total is not
			// changed.
			rowsAffected = vendorKeysTableAdapter.DeleteKey(m_vendorID, computerID);
			return rowsAffected > 0;
		}

		public bool AddLicenseKey(string computerID, ELicenseType licenseType, int numLicenses, ref string errorMessage)
		{
			bool result = false;
			long numPermKeysIssuedToComputerID;
			long numEvalKeysIssuedToComputerID;
			bool isUpdate;

			numPermKeysIssuedToComputerID = 0;
			numEvalKeysIssuedToComputerID = 0;
			isUpdate = false;

			// An empty computer ID skips per-computer counting and limits entirely. Only the
			// vendor total changes, by numLicenses.
			if (QlmLicenseLib.QlmLicense.IsNullOrEmpty(computerID))
			{
				result = true;
			}
			else
			{
				isUpdate = GetAffilateData(computerID, ref numEvalKeysIssuedToComputerID, ref numPermKeysIssuedToComputerID);

				// Only the requested type is incremented, but both limits are checked against the
				// new counts. For example, with a limit of 2 and 2 already stored, the count
				// becomes 3 and the key is refused.
				if (licenseType == ELicenseType.Trial)
				{
					numEvalKeysIssuedToComputerID++;
				}
				else
				{
					numPermKeysIssuedToComputerID++;
				}

				if (numEvalKeysIssuedToComputerID > MaxEvalKeysPerComputerID)
				{
					errorMessage = KeysManagerStrings.GetString(KeysManagerStrings.evalKeyMaxAttained);
					// A refused key returns false and leaves both the per-computer row and the
					// vendor total unchanged.
					return result;
				}

				if (numPermKeysIssuedToComputerID > MaxPermKeysPerComputerID)
				{
					errorMessage = KeysManagerStrings.GetString(KeysManagerStrings.permKeyMaxAttained);
					return result;
				}

				long rowsAffected;
				VendorKeysTableAdapter vendorKeysTableAdapter = new VendorKeysTableAdapter();
				SqlConnectionInit.UpdateConnection(vendorKeysTableAdapter.Connection, m_connectionString);

				// An existing row for the computer is updated. Otherwise a new row is inserted
				// holding the just-incremented counts, for example 1 and 0.
				if (isUpdate)
				{
					rowsAffected = vendorKeysTableAdapter.UpdateKey(
						numEvalKeysIssuedToComputerID, numPermKeysIssuedToComputerID, m_vendorID, computerID);
				}
				else
				{
					rowsAffected = vendorKeysTableAdapter.Insert(m_vendorID, computerID,
						numEvalKeysIssuedToComputerID, numPermKeysIssuedToComputerID);
				}

				result = rowsAffected > 0;
				if (!result)
				{
					QlmDatabaseUtils.LogEvent(m_connectionString,
						KeysManagerStrings.GetString(KeysManagerStrings.qlmLicenseServerVendorTable),
						15, QlmApp.EventType.Error,
						KeysManagerStrings.GetString(KeysManagerStrings.updateLicenseFailure),
						"", String.Format(KeysManagerStrings.GetString(KeysManagerStrings.addKeyFailed),
						ToString(), computerID));
				}
			}

			// The &= does not short-circuit, so the vendor total is always updated, even when the
			// per-computer write failed. The result is true only if both steps succeed.
			result &= UpdateNumberOfIssuedKeys(numLicenses);
			return result;
		}

		public bool ReleaseLicense(string computerID, ELicenseType licenseType, ref string errorMessage)
		{
			long NumEvalKeysIssuedToComputerID = 0, NumPermKeysIssuedToComputerID = 0;
			bool isUpdate = GetAffilateData(computerID, ref NumEvalKeysIssuedToComputerID, ref NumPermKeysIssuedToComputerID);
			if (licenseType == QlmLicenseLib.ELicenseType.Trial)
			{
				NumEvalKeysIssuedToComputerID--;
			}
			else
			{
				NumPermKeysIssuedToComputerID--;
			}
			VendorKeysTableAdapter vendorKeysTableAdapter = new VendorKeysTableAdapter();
			SqlConnectionInit.UpdateConnection(vendorKeysTableAdapter.Connection, m_connectionString);
			long rowsAffected = 0;
			// With no stored row for the computer nothing is written and false is returned. The
			// computed counts are written back as they are.
			if (isUpdate)
			{
				rowsAffected = vendorKeysTableAdapter.UpdateKey(NumEvalKeysIssuedToComputerID,
					NumPermKeysIssuedToComputerID, m_vendorID, computerID);
			}
			return rowsAffected > 0;
		}

		/// <summary>
		/// Decreases the number of issued keys for this vendor by the specified amount.
		/// </summary>
		public bool DeleteLicense(int decrement)
		{
			// The amount is negated, so passing 3 lowers the vendor total by 3, subject to the
			// no-negative rule in UpdateNumberOfIssuedKeys.
			return UpdateNumberOfIssuedKeys(-decrement);
		}

		/// <summary>
		/// Tests whether we can generate evaluation keys for this vendor
		/// with a specified computerID.
		/// </summary>
		public bool CanGenerateEvalKeys(string computerID)
		{
			bool result = false;
			long NumEvalKeysIssuedToComputerID = 0, NumPermKeysIssuedToComputerID = 0;
			GetAffilateData(computerID, ref NumEvalKeysIssuedToComputerID, ref NumPermKeysIssuedToComputerID);
			// The strict less-than matches AddLicenseKey's check: a limit of 2 with 1 issued still
			// allows one more.
			if ((NumEvalKeysIssuedToComputerID < MaxEvalKeysPerComputerID))
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Tests whether we can generate permanent keys for this vendor
		/// with a specified computerID.
		/// </summary>
		public bool CanGeneratePermKeys(string computerID)
		{
			bool result = false;
			long NumEvalKeysIssuedToComputerID = 0, NumPermKeysIssuedToComputerID = 0;
			GetAffilateData(computerID, ref NumEvalKeysIssuedToComputerID, ref NumPermKeysIssuedToComputerID);
			if ((NumPermKeysIssuedToComputerID < MaxPermKeysPerComputerID))
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Tests whether we can generate keys for this vendor.
		/// </summary>
		public bool CanGenerateKeys
		{
			get
			{
				return GetTotalNumberOfIssuedKeys() < MaxTotalKeys;
			}
		}

		/// <summary>
		/// Gets the number of issued keys for this vendor.
		/// </summary>
		/// <returns>The number of issued keys, or 0 if the vendor is not found.</returns>
		public long GetTotalNumberOfIssuedKeys()
		{
			long? result = 0;
			CalneLio.VendorsDS.VendorsDataTable vendorsDataTable;
			CalneLio.VendorsDS.VendorsRow vendorsRow;
			CalneLio.VendorsDSTableAdapters.VendorsTableAdapter vendorsTableAdapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();
			// Without a connection string, the adapter's own default connection is used.
			if (String.IsNullOrEmpty(m_connectionString) == false)
			{
				SqlConnectionInit.UpdateConnection(vendorsTableAdapter.Connection, m_connectionString);
			}
			vendorsDataTable = vendorsTableAdapter.GetDataByVendorID(m_vendorID);
			// When the vendor has no row the total is 0, which makes CanGenerateKeys true whenever
			// MaxTotalKeys is positive.
			if (vendorsDataTable.Rows.Count > 0)
			{
				vendorsRow = (CalneLio.VendorsDS.VendorsRow)vendorsDataTable.Rows[0];
				result = vendorsRow.NumKeysIssued;
			}
			return (long)result;
		}

		/// <summary>
		/// Changes the number of issued keys for this vendor by the specified amount.
		/// </summary>
		public bool UpdateNumberOfIssuedKeys(int increment)
		{
			int rowsAffected;
			// The base is the total read from the database, not m_numKeysIssued, so the cached
			// value has no effect here.
			long numKeysIssued = GetTotalNumberOfIssuedKeys() + increment;
			try
			{
				// A failure while writing this log entry is swallowed so the count update still
				// runs.
				QlmDatabaseUtils.LogEvent(m_connectionString,
					KeysManagerStrings.GetString(KeysManagerStrings.qlmLicenseServerVendorTableKeys),
					5, QlmApp.EventType.Information,
					KeysManagerStrings.GetString(KeysManagerStrings.updateVendorKeys),
					"",
					String.Format(KeysManagerStrings.GetString(KeysManagerStrings.updateVendorKeysInfo), ToString(), numKeysIssued));
			}
			catch { }

			// A total that would go below zero is not written, yet the call reports success. For
			// example, a total of 3 with an increment of -5 gives -2, so nothing is stored and
			// true is returned.
			if (numKeysIssued < 0)
			{
				return true;
			}

			CalneLio.VendorsDSTableAdapters.VendorsTableAdapter vendorTableAdapter = new CalneLio.VendorsDSTableAdapters.VendorsTableAdapter();
			SqlConnectionInit.UpdateConnection(vendorTableAdapter.Connection, m_connectionString);
			rowsAffected = vendorTableAdapter.UpdateNumKeysIssued(numKeysIssued, VendorID);
			// This entry is logged whether or not the update touched a row, and it records the row
			// count.
			QlmDatabaseUtils.LogEvent(m_connectionString,
				KeysManagerStrings.GetString(KeysManagerStrings.qlmLicenseServerVendorTableKeys),
				10, QlmApp.EventType.Information,
				KeysManagerStrings.GetString(KeysManagerStrings.updateVendorKeys),
				"",
				String.Format(KeysManagerStrings.GetString(KeysManagerStrings.updateVendorKeysFailed), ToString(), numKeysIssued, rowsAffected));
			return (rowsAffected != 0);
		}

		/// <summary>
		/// Gets or sets the unique ID of the vendor.
		/// </summary>
		public string VendorID
		{
			get { return m_vendorID?.Trim() ?? ""; }
			set { m_vendorID = value?.Trim() ?? ""; }
		}

		/// <summary>
		/// Gets or sets the name of the vendor.
		/// </summary>
		public string VendorName
		{
			get { return m_vendorName?.Trim() ?? ""; }
			set { m_vendorName = value?.Trim() ?? ""; }
		}

		/// <summary>
		/// Gets or sets the maximum number of evaluation keys per computer ID for this vendor.
		/// </summary>
		public long MaxEvalKeysPerComputerID
		{
			get { return m_maxEvalKeysPerComputerID; }
			set { m_maxEvalKeysPerComputerID = value; }
		}

		/// <summary>
		/// Gets or sets the maximum number of permanent keys per computer ID for this vendor.
		/// </summary>
		public long MaxPermKeysPerComputerID
		{
			get { return m_maxPermKeysPerComputerID; }
			set { m_maxPermKeysPerComputerID = value; }
		}

		/// <summary>
		/// Gets or sets the maximum number of keys that can be issued for this vendor.
		/// </summary>
		public long MaxTotalKeys
		{
			get { return m_maxTotalKeys; }
			set { m_maxTotalKeys = value; }
		}

		/// <summary>
		/// Gets or sets the number of issued keys for this vendor.
		/// </summary>
		public long NumKeysIssued
		{
			get { return m_numKeysIssued; }
			set { m_numKeysIssued = value; }
		}

		/// <summary>
		/// Gets or sets whether the vendor can be edited.
		/// </summary>
		public bool Editable
		{
			get { return m_editable; }
			set { m_editable = value; }
		}

		private string m_vendorID;
		private string m_vendorName;
		private long m_maxEvalKeysPerComputerID;
		private long m_maxPermKeysPerComputerID;
		private long m_maxTotalKeys;
		private long m_numKeysIssued;
		private bool m_editable = true;
		private QlmServerHelper.QlmContext m_qlmContext;
		private string m_connectionString = "";
	} //QlmVendor
}
