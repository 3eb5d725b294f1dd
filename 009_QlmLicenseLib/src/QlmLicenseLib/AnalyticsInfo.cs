/*
 * Carries per-install analytics values, such as keys, dates, version and machine details, custom
 * data, status messages and an attached LicenseInfo, between the library and COM clients. Every
 * property reads or writes its own field with no validation or cross-checks, so keeping related
 * values consistent is up to the caller.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib;

/// <summary>
/// Guid and ProgId fix the COM identity clients bind to, so changing either breaks existing
/// registrations; ToolboxItem(false) keeps the class out of the designer toolbox.
/// </summary>
[Guid("452CDB4A-B8AF-4C78-AA5C-B637BA76F637")]
[ProgId("Bratelor.AnalyticsInfo")]
[ToolboxItem(false)]
[ComVisible(true)]
public class AnalyticsInfo : IAnalyticsInfo
{
	/// <summary>
	/// Keys and the three message fields start empty rather than null, so a COM client can read
	/// them before anything is assigned.
	/// </summary>
	private string m_installId = string.Empty;

	private string m_activationKey = string.Empty;

	private string m_computerKey = string.Empty;

	/// <summary>
	/// Dates start at DateTime.MinValue until assigned.
	/// </summary>
	private DateTime m_expiryDate = DateTime.MinValue;

	private DateTime m_installDate = DateTime.MinValue;

	private DateTime m_uninstallDate = DateTime.MinValue;

	private DateTime m_lastAccessedDate = DateTime.MinValue;

	private string m_errorMessage = string.Empty;

	private string m_warningMessage = string.Empty;

	private string m_infoMessage = string.Empty;

	/// <summary>
	/// These strings start null, unlike the keys and messages above.
	/// </summary>
	private string m_swVersion;

	private string m_osVersion;

	private string m_computerName;

	private string m_computerID;

	private bool m_trial;

	private string m_productName;

	private int m_majorVersion;

	private int m_minorVersion;

	private string m_customData1;

	private string m_customData2;

	private string m_customData3;

	/// <summary>
	/// Day counts start at -1, so a reading of 0 or more means a value was assigned.
	/// </summary>
	private int m_idleDays = -1;

	private int m_daysInstalled = -1;

	private int m_daysUsed = -1;

	/// <summary>
	/// Each instance gets its own LicenseInfo; the setter accepts null, after which the getter
	/// returns null.
	/// </summary>
	private LicenseInfo m_licenseInfo = new LicenseInfo();

	public string WarningMessage
	{
		get
		{
			return m_warningMessage;
		}
		set
		{
			m_warningMessage = value;
		}
	}

	public string ErrorMessage
	{
		get
		{
			return m_errorMessage;
		}
		set
		{
			m_errorMessage = value;
		}
	}

	public string InfoMessage
	{
		get
		{
			return m_infoMessage;
		}
		set
		{
			m_infoMessage = value;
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

	public DateTime ExpiryDate
	{
		get
		{
			return m_expiryDate;
		}
		set
		{
			m_expiryDate = value;
		}
	}

	public DateTime InstallDate
	{
		get
		{
			return m_installDate;
		}
		set
		{
			m_installDate = value;
		}
	}

	public DateTime UninstallDate
	{
		get
		{
			return m_uninstallDate;
		}
		set
		{
			m_uninstallDate = value;
		}
	}

	public DateTime LastAccessedDate
	{
		get
		{
			return m_lastAccessedDate;
		}
		set
		{
			m_lastAccessedDate = value;
		}
	}

	public string SwVersion
	{
		get
		{
			return m_swVersion;
		}
		set
		{
			m_swVersion = value;
		}
	}

	public string OsVersion
	{
		get
		{
			return m_osVersion;
		}
		set
		{
			m_osVersion = value;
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
			return m_computerID;
		}
		set
		{
			m_computerID = value;
		}
	}

	public bool Trial
	{
		get
		{
			return m_trial;
		}
		set
		{
			m_trial = value;
		}
	}

	public string ProductName
	{
		get
		{
			return m_productName;
		}
		set
		{
			m_productName = value;
		}
	}

	public int MajorVersion
	{
		get
		{
			return m_majorVersion;
		}
		set
		{
			m_majorVersion = value;
		}
	}

	public int MinorVersion
	{
		get
		{
			return m_minorVersion;
		}
		set
		{
			m_minorVersion = value;
		}
	}

	public string CustomData1
	{
		get
		{
			return m_customData1;
		}
		set
		{
			m_customData1 = value;
		}
	}

	public string CustomData2
	{
		get
		{
			return m_customData2;
		}
		set
		{
			m_customData2 = value;
		}
	}

	public string CustomData3
	{
		get
		{
			return m_customData3;
		}
		set
		{
			m_customData3 = value;
		}
	}

	public string InstallID
	{
		get
		{
			return m_installId;
		}
		set
		{
			m_installId = value;
		}
	}

	public int IdleDays
	{
		get
		{
			return m_idleDays;
		}
		set
		{
			m_idleDays = value;
		}
	}

	public int DaysInstalled
	{
		get
		{
			return m_daysInstalled;
		}
		set
		{
			m_daysInstalled = value;
		}
	}

	public int DaysUsed
	{
		get
		{
			return m_daysUsed;
		}
		set
		{
			m_daysUsed = value;
		}
	}

	public LicenseInfo LicenseInfo
	{
		get
		{
			return m_licenseInfo;
		}
		set
		{
			m_licenseInfo = value;
		}
	}
}
