using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
	/// <summary>
	/// Product release and versioning information.
	/// </summary>
	[ProgId("Bratelor.QlmProductInfo"), Guid("AFAE6599-CC35-41B1-8B92-32B2ED222F10"), ComVisible(true)]
	[ToolboxItem(false)]
	public class QlmProductInfo : IQlmProductInfo
	{
		private string productName;

		private int productID;

		private int majorVersion;

		private int minorVersion;

		private DateTime releaseDate;

		private string features;

		private string latestVersion;

		private string latestVersionUrl;

		private string latestVersionNotes;

		private string productData;

		
		/// <summary>
		/// Parameterless constructor needed for serialization.
		/// </summary>
		public QlmProductInfo()
		{
		}

		/// <summary>
		/// Constructor with all parameters used to initialize values.
		/// </summary>
		public QlmProductInfo(string productName, int productID, int majorVersion, int minorVersion)
		{
			// Only the four identifying values are set; the remaining fields stay null, and
			// ReleaseDate stays DateTime.MinValue.
			this.productName = productName;
			ProductID = productID;
			MajorVersion = majorVersion;
			MinorVersion = minorVersion;
		}

		/// <summary>
		/// Product name.
		/// </summary>
		public string ProductName
		{
			get
			{
				return productName;
			}
			set
			{
				productName = value;
			}
		}

		/// <summary>
		/// Product identifier.
		/// </summary>
		public int ProductID
		{
			get
			{
				return productID;
			}
			set
			{
				productID = value;
			}
		}

		/// <summary>
		/// Release version major number, x.0 of release version number.
		/// </summary>
		public int MajorVersion
		{
			get
			{
				return majorVersion;
			}
			set
			{
				majorVersion = value;
			}
		}

		/// <summary>
		/// Release version minor number, 0.x of release version number.
		/// </summary>
		public int MinorVersion
		{
			get
			{
				return minorVersion;
			}
			set
			{
				minorVersion = value;
			}
		}

		/// <summary>
		/// Date that has been set for the release version.
		/// </summary>
		public DateTime ReleaseDate
		{
			get
			{
				return releaseDate;
			}
			// No range check is made; DateTime.MinValue is what an unset date looks like.
			set
			{
				releaseDate = value;
			}
		}

		/// <summary>
		/// List of features associated with the release version. This is a free field with
		/// no specific syntax requirements so some custom parsing may be required.
		/// </summary>
		public string Features
		{
			get
			{
				return features;
			}
			set
			{
				features = value;
			}
		}

		/// <summary>
		/// Version numbers for the next release. This is a free field
		/// with no specific syntax requirements so some custom parsing may be required.
		/// </summary>
		public string LatestVersion
		{
			get
			{
				return latestVersion;
			}
			// Stored as free text, so it is never compared numerically with MajorVersion or
			// MinorVersion here.
			set
			{
				latestVersion = value;
			}
		}

		/// <summary>
		/// URL where you can find the latest version update.
		/// </summary>
		public string LatestVersionUrl
		{
			get
			{
				return latestVersionUrl;
			}
			set
			{
				latestVersionUrl = value;
			}
		}

		
		/// <summary>
		/// Latest version release notes
		/// </summary>
		public string LatestVersionNotes
		{
			get
			{
				return latestVersionNotes;
			}
			set
			{
				latestVersionNotes = value;
			}
		}

		/// <summary>
		/// Additional product information. This is a free field with no specific syntax requirements so some custom
		/// parsing may be required.
		/// </summary>
		public string ProductData
		{
			get
			{
				return productData;
			}
			set
			{
				productData = value;
			}
		}
	}
}
