using System;
using System.Data;
using QlmUtils;

namespace QlmLicenseLib
{
	/// <summary>Activation Log.</summary>
	public class ActivationLog
	{
		/// <summary>
		/// Used only as the event category when a row fails to load.
		/// </summary>
		const string DataTableName = "ActivationLog";

		#region Properties

		private int ID { get; set; }
		/// <summary>Activation Key</summary>
		public string ActivationKey { get; set; } = null;
		/// <summary>CPU ID</summary>
		public string ComputerKey { get; set; } = null;
		/// <summary>Computer Name</summary>
		public string ComputerName { get; set; } = null;
		/// <summary>The name or ID of the computer. Not the hardware ID used in the ComputerKey.</summary>
		public string ComputerID { get; set; } = null;
		/// <summary>Date / time the computer was activated</summary>
		public DateTime ActivationDate { get; set; } = DateTime.MinValue;
		/// <summary>Date / time of last license retrieval</summary>
		public DateTime LastAccessedDate { get; set; } = DateTime.MinValue;
		/// <summary>Number of times record was accessed</summary>
		public int ActivationCount { get; set; } = 0;
		/// <summary>Custom field that can be set in the LicenseSettings.xml file using the UserData1 tag.</summary>
		public string UserData1 { get; set; } = null;
		/// <summary>If the computer was activated with a trial license</summary>
		public EComputerType ComputerType { get; set; }
		/// <summary>IP Address</summary>
		public string IP_Address { get; set; } = null;
		/// <summary>GDPR privacy consent by user.</summary>
		public bool PrivacyConsent { get; set; } = false;
		/// <summary>Date/time when privacy consent changed. Date is in YYYY-MM-DD format.</summary>
		public DateTime PrivacyConsentLastUpdate { get; set; } = DateTime.MinValue;
		/// <summary>Client QLM library version.</summary>
		public string ClientVersion { get; set; } = null;
		/// <summary>Email of the person that activated the product.</summary>
		public string ActivationEmail { get; set; } = null;
		/// <summary>Full Name of the person that activated the product.</summary>
		public string ActivationFullName { get; set; } = null;
		/// <summary>Order User ID that registered the ActivationKey.</summary>
		public int UserID { get; set; }
		/// <summary>Date that the activation will expire when run offline.</summary>
		public DateTime OfflineExpiryDate { get; set; } = DateTime.MinValue;

		#endregion

		#region Constructor

		/// <summary>An empty record (the portal's licence editor opens on one).</summary>
		public ActivationLog() { }

		/// <summary> INTERNAL USE ONLY.  Initializer to retrieve an activation log record. </summary>
		public ActivationLog(DataRow row)
		{
			// One try covers every column. If any read throws, the error is logged instead of
			// rethrown, and later properties keep their initial values (null strings,
			// DateTime.MinValue dates).
			try
			{
				ID = GetDataRowValue<int>(row, "ID");
				// Missing or DBNull text columns become empty strings, so a loaded record has no
				// null strings unless a read failed first.
				ActivationKey = GetDataRowValue<string>(row, "ActivationKey") ?? string.Empty;
				ComputerKey = GetDataRowValue<string>(row, "ComputerKey") ?? string.Empty;
				ComputerName = GetDataRowValue<string>(row, "ComputerName") ?? string.Empty;
				ComputerID = GetDataRowValue<string>(row, "ComputerID") ?? string.Empty;
				ActivationCount = GetDataRowValue<int>(row, "ActivationCount");
				ActivationDate = GetDataRowValue<DateTime>(row, "ActivationDate");
				LastAccessedDate = GetDataRowValue<DateTime>(row, "LastAccessedDate");
				UserData1 = GetDataRowValue<string>(row, "UserData1") ?? string.Empty;
				IP_Address = GetDataRowValue<string>(row, "IP_Address") ?? string.Empty;
				PrivacyConsent = GetDataRowValue<bool>(row, "PrivacyConsent");
				PrivacyConsentLastUpdate = GetDataRowValue<DateTime>(row, "PrivacyConsentLastUpdate");
				ClientVersion = GetDataRowValue<string>(row, "ClientVersion") ?? string.Empty;
				UserID = GetDataRowValue<int>(row, "UserID");
				OfflineExpiryDate = GetDataRowValue<DateTime>(row, "OfflineExpiryDate");
				// ComputerType is stored as the enum member's name. A blank value leaves the enum
				// default. An unknown name or a different case makes Enum.Parse throw, which skips
				// ActivationEmail and ActivationFullName.
				var colVal = GetDataRowValue<string>(row, "ComputerType") ?? string.Empty;
				if (!string.IsNullOrWhiteSpace(colVal))
					ComputerType = (EComputerType)Enum.Parse(typeof(EComputerType), colVal.Trim());
				ActivationEmail = GetDataRowValue<string>(row, "ActivationEmail") ?? string.Empty;
				ActivationFullName = GetDataRowValue<string>(row, "ActivationFullName") ?? string.Empty;
			}
			catch (Exception ex)
			{
				// ActivationKey holds only what was read before the failure. If the ID read
				// throws, it is still null and the message shows no key.
				QlmLicense.LogEvent(System.Diagnostics.TraceLevel.Error, 0, DataTableName, "Error retrieving ActivationLog with ActivationKey=" + ActivationKey + " ERROR:" + ex.Message);
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Returns default(T) when the column is absent or DBNull. The cast unboxes, so the
		/// column's type must match T exactly: a long column read as int throws.
		/// </summary>
		private static T GetDataRowValue<T>(DataRow row, string columnName)
		{
			if (row.Table.Columns.Contains(columnName) && row[columnName] != DBNull.Value)
				return (T)row[columnName];
			return default;
		}
		#endregion
	}
}
