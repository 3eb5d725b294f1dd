using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
	/// <summary>Contains information for a License Analytics Report.</summary>
	[ProgId("Bratelor.AnalyticsInfo")]
	[Guid("452CDB4A-B8AF-4C78-AA5C-B637BA76F637")]
	[ComVisible(true)]
	[ToolboxItem(false)]
	public class AnalyticsInfo : IAnalyticsInfo
	{

		#region Declarations
		/// <summary>
		/// Some string fields start empty and others start null, so callers must handle both for
		/// unset values.
		/// </summary>
		private string installID = string.Empty;
		private string swVersion;
		private string osVersion;
		private string computerName;
		private string computerID;
		private bool trial;
		private string productName;
		private int majorVersion;
		private int minorVersion;
		private string activationKey = string.Empty;
		private string computerKey = string.Empty;
		/// <summary>
		/// DateTime.MinValue marks a date that has not been assigned.
		/// </summary>
		private DateTime expiryDate = DateTime.MinValue;
		private DateTime installDate = DateTime.MinValue;
		private DateTime uninstallDate = DateTime.MinValue;
		private DateTime lastAccessedDate = DateTime.MinValue;
		private string warningMessage = string.Empty;
		private string errorMessage = string.Empty;
		private string infoMessage = string.Empty;
		private string customData1;
		private string customData2;
		private string customData3;
		/// <summary>
		/// Day counters start at -1, so an unfilled value can be told apart from a real zero.
		/// </summary>
		private int idleDays = -1;
		private int daysInstalled = -1;
		private int daysUsed = -1;
		/// <summary>
		/// Created eagerly, so LicenseInfo is never null unless a caller assigns null.
		/// </summary>
		private LicenseInfo licenseInfo = new LicenseInfo();
		#endregion

		#region Constructors
		/// <summary>
		/// A public parameterless constructor is needed so COM clients can create the class through
		/// its ProgId.
		/// </summary>
		public AnalyticsInfo() { }
		#endregion

		#region Properties

		/// <summary>
		/// Message properties start empty, not null, and nothing in this class sets them.
		/// </summary>
		public string WarningMessage
		{
			get { return warningMessage; }
			set { warningMessage = value; }
		}

		public string ErrorMessage
		{
			get { return errorMessage; }
			set { errorMessage = value; }
		}

		public string InfoMessage
		{
			get { return infoMessage; }
			set { infoMessage = value; }
		}

		/// <summary>Activation key</summary>
		public string ActivationKey
		{
			get { return activationKey; }
			set { activationKey = value; }
		}

		/// <summary>Hardware ID of the computer.</summary>
		public string ComputerKey
		{
			get { return computerKey; }
			set { computerKey = value; }
		}

		/// <summary>Date when the product will expire.</summary>
		public DateTime ExpiryDate
		{
			get { return expiryDate; }
			set { expiryDate = value; }
		}

		/// <summary>
		/// Install, uninstall and last-accessed dates stay DateTime.MinValue until assigned.
		/// </summary>
		public DateTime InstallDate
		{
			get { return installDate; }
			set { installDate = value; }
		}

		public DateTime UninstallDate
		{
			get { return uninstallDate; }
			set { uninstallDate = value; }
		}

		public DateTime LastAccessedDate
		{
			get { return lastAccessedDate; }
			set { lastAccessedDate = value; }
		}

		/// <summary>Software version number</summary>
		public string SwVersion
		{
			get { return swVersion; }
			set { swVersion = value; }
		}

		/// <summary>OS Version number</summary>
		public string OsVersion
		{
			get { return osVersion; }
			set { osVersion = value; }
		}

		/// <summary>The name of the computer.</summary>
		public string ComputerName
		{
			get { return computerName; }
			set { computerName = value; }
		}

		/// <summary> The name of the computer e.g. Sales-laptop.  This value can be overwritten in the LicenseSettings.xml file.</summary>
		public string ComputerID
		{
			get { return computerID; }
			set { computerID = value; }
		}

		/// <summary>Trial version flag</summary>
		public bool Trial
		{
			get { return trial; }
			set { trial = value; }
		}

		/// <summary>Product name</summary>
		public string ProductName
		{
			get { return productName; }
			set { productName = value; }
		}

		/// <summary>Major Version number</summary>
		public int MajorVersion
		{
			get { return majorVersion; }
			set { majorVersion = value; }
		}

		/// <summary>Minor Version number</summary>
		public int MinorVersion
		{
			get { return minorVersion; }
			set { minorVersion = value; }
		}

		/// <summary>Custom data field that can be set in the LicenseSettingsXml file.</summary>
		public string CustomData1
		{
			get { return customData1; }
			set { customData1 = value; }
		}

		/// <summary>Custom data field that can be set in the LicenseSettingsXml file.</summary>
		public string CustomData2
		{
			get { return customData2; }
			set { customData2 = value; }
		}

		/// <summary>Custom data field that can be set in the LicenseSettingsXml file.</summary>
		public string CustomData3
		{
			get { return customData3; }
			set { customData3 = value; }
		}

		/// <summary>A unique ID (GUID) assigned when the product was installed.  This value can be overwritten in the LicenseSettings.xml file.</summary>
		public string InstallID
		{
			get { return installID; }
			set { installID = value; }
		}

		/// <summary>
		/// The number of days before the last use to the current date.
		/// </summary>
		public int IdleDays
		{
			get { return idleDays; }
			set { idleDays = value; }
		}

		/// <summary>The number of days the product has been installed.</summary>
		public int DaysInstalled
		{
			get { return daysInstalled; }
			set { daysInstalled = value; }
		}

		/// <summary>The number of days the product has been used. An instance is registered when the user runs the product using a license and does not factor in the amount of time the product was used during a single session.</summary>
		public int DaysUsed
		{
			get { return daysUsed; }
			set { daysUsed = value; }
		}

		/// <summary>Information about the license being used by the product.</summary>
		public LicenseInfo LicenseInfo
		{
			get { return licenseInfo; }
			set { licenseInfo = value; }
		}


		#endregion
	}
}
