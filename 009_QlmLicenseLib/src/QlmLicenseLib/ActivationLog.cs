/*
 * Builds one activation record from a database row: each column is read by name through
 * GetColumnValue, absent or DBNull columns fall back to defaults, and text columns become empty
 * strings rather than null. The constructor never throws; the first failure is logged and ends the
 * load, so fields after it keep their defaults.
 */
using System;
using System.Data;

namespace QlmLicenseLib;

public class ActivationLog
{
	private const string strClassName = "ActivationLog";

	/// <summary>
	/// Only the DataRow constructor sets this, and the ID property is private, so nothing outside
	/// the class reads it.
	/// </summary>
	private int m_id;

	private string m_activationKey;

	private string m_computerKey;

	private string m_computerName;

	private string m_computerId;

	private DateTime m_activationDate;

	private DateTime m_lastAccessDate;

	private int m_activationCount;

	private string m_userData1;

	private EComputerType m_computerType;

	private string m_ipAddress;

	private bool m_privacyConsent;

	private DateTime m_privacyConsentLastUpdate;

	private string m_clientVersion;

	private string m_activationEmail;

	private string m_activationFullName;

	private int m_userID;

	private DateTime m_offlineExpiryDate;

	private int ID
	{
		get
		{
			return m_id;
		}
		set
		{
			m_id = value;
		}
	}

	public string ActivationKey
	{
		get
		{
			return m_activationKey;
		}
		set
		{
			m_activationKey = value;
		}
	}

	public string ComputerKey
	{
		get
		{
			return m_computerKey;
		}
		set
		{
			m_computerKey = value;
		}
	}

	public string ComputerName
	{
		get
		{
			return m_computerName;
		}
		set
		{
			m_computerName = value;
		}
	}

	public string ComputerID
	{
		get
		{
			return m_computerId;
		}
		set
		{
			m_computerId = value;
		}
	}

	public DateTime ActivationDate
	{
		get
		{
			return m_activationDate;
		}
		set
		{
			m_activationDate = value;
		}
	}

	public DateTime LastAccessedDate
	{
		get
		{
			return m_lastAccessDate;
		}
		set
		{
			m_lastAccessDate = value;
		}
	}

	public int ActivationCount
	{
		get
		{
			return m_activationCount;
		}
		set
		{
			m_activationCount = value;
		}
	}

	public string UserData1
	{
		get
		{
			return m_userData1;
		}
		set
		{
			m_userData1 = value;
		}
	}

	public EComputerType ComputerType
	{
		get
		{
			return m_computerType;
		}
		set
		{
			m_computerType = value;
		}
	}

	public string IP_Address
	{
		get
		{
			return m_ipAddress;
		}
		set
		{
			m_ipAddress = value;
		}
	}

	public bool PrivacyConsent
	{
		get
		{
			return m_privacyConsent;
		}
		set
		{
			m_privacyConsent = value;
		}
	}

	public DateTime PrivacyConsentLastUpdate
	{
		get
		{
			return m_privacyConsentLastUpdate;
		}
		set
		{
			m_privacyConsentLastUpdate = value;
		}
	}

	public string ClientVersion
	{
		get
		{
			return m_clientVersion;
		}
		set
		{
			m_clientVersion = value;
		}
	}

	public string ActivationEmail
	{
		get
		{
			return m_activationEmail;
		}
		set
		{
			m_activationEmail = value;
		}
	}

	public string ActivationFullName
	{
		get
		{
			return m_activationFullName;
		}
		set
		{
			m_activationFullName = value;
		}
	}

	public int UserID
	{
		get
		{
			return m_userID;
		}
		set
		{
			m_userID = value;
		}
	}

	public DateTime OfflineExpiryDate
	{
		get
		{
			return m_offlineExpiryDate;
		}
		set
		{
			m_offlineExpiryDate = value;
		}
	}

	/// <summary>
	/// Returns default(T) when the table lacks the column or the cell is DBNull. The cast is an
	/// unboxing, so the cell type must match T exactly: an Int64 cell read as int throws
	/// InvalidCastException, which the constructor catches.
	/// </summary>
	private T GetColumnValue<T>(DataRow row, string colName)
	{
		if (row.Table.Columns.Contains(colName) && row[colName] != DBNull.Value)
		{
			return (T)row[colName];
		}
		return default(T);
	}

	public ActivationLog(DataRow row)
	{
		try
		{
			ID = GetColumnValue<int>(row, "ID");
			// The ?? turns a missing or DBNull text column into an empty string, so these
			// properties are not null after a full load.
			ActivationKey = GetColumnValue<string>(row, "ActivationKey") ?? string.Empty;
			ComputerKey = GetColumnValue<string>(row, "ComputerKey") ?? string.Empty;
			ComputerName = GetColumnValue<string>(row, "ComputerName") ?? string.Empty;
			ComputerID = GetColumnValue<string>(row, "ComputerID") ?? string.Empty;
			// Missing date columns leave DateTime.MinValue.
			ActivationDate = GetColumnValue<DateTime>(row, "ActivationDate");
			LastAccessedDate = GetColumnValue<DateTime>(row, "LastAccessedDate");
			ActivationCount = GetColumnValue<int>(row, "ActivationCount");
			UserData1 = GetColumnValue<string>(row, "UserData1") ?? string.Empty;
			IP_Address = GetColumnValue<string>(row, "IP_Address") ?? string.Empty;
			PrivacyConsent = GetColumnValue<bool>(row, "PrivacyConsent");
			PrivacyConsentLastUpdate = GetColumnValue<DateTime>(row, "PrivacyConsentLastUpdate");
			ClientVersion = GetColumnValue<string>(row, "ClientVersion") ?? string.Empty;
			UserID = GetColumnValue<int>(row, "UserID");
			OfflineExpiryDate = GetColumnValue<DateTime>(row, "OfflineExpiryDate");
			// An empty or whitespace value skips the parse, leaving ComputerType at the enum's
			// zero value.
			string text = GetColumnValue<string>(row, "Computertype") ?? string.Empty;
			if (!string.IsNullOrWhiteSpace(text))
			{
				// Enum.Parse is case-sensitive here and throws on an unknown name; the catch then
				// leaves ActivationEmail and ActivationFullName null.
				ComputerType = (EComputerType)Enum.Parse(typeof(EComputerType), text.Trim());
			}
			ActivationEmail = GetColumnValue<string>(row, "ActivationEmail") ?? string.Empty;
			ActivationFullName = GetColumnValue<string>(row, "ActivationFullName") ?? string.Empty;
		}
		catch (Exception ex)
		{
			// Logs instead of rethrowing; if the failure came before ActivationKey was set, the
			// key prints as empty in the message.
			QlmLicense.LogEvent(1, 5, "ActivationLog", "Error loading ActivationLog from DataRow for activation key " + ActivationKey + ": " + ex.Message);
		}
	}
}
