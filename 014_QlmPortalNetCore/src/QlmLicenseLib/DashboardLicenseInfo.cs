using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using QlmUtils;

namespace QlmLicenseLib
{
	/// <summary>Contains information retrieved from the server to use for analytics and a news feed.</summary>
	[ProgId("Bratelor.DashboardLicenseInfo")]
	[Guid("270C6F11-3C6B-476E-A794-1C264CFCE0CD")]
	[ComVisible(true)]
	public class DashboardLicenseInfo : IDashboardLicenseInfo
	{
		private bool validLicense;
		private EServerErrorCode errorCode;
		private int totalLicenses = -1;
		private int usedLicenses = -1;
		/// <summary>
		/// Starts true and is not changed by ParseLicenseInfo.
		/// </summary>
		private bool internetConnection = true;
		private string latestVersion = string.Empty;
		private string fraudDetectionMessage = string.Empty;
		private List<string> registeredComputers = new List<string>();
		private List<QlmNewsArticle> news = new List<QlmNewsArticle>();

		#region Properties

		/// <summary>The total number of covered licenses.</summary>
		public int TotalLicenses
		{
			get { return totalLicenses; }
			set { totalLicenses = value; }
		}
		/// <summary>The total number of active computers.</summary>
		public int UsedLicenses
		{
			get { return usedLicenses; }
			set { usedLicenses = value; }
		}
		/// <summary>Last fraud detection message.</summary>
		public string FraudDetectionMessage
		{
			get { return fraudDetectionMessage; }
			set { fraudDetectionMessage = value; }
		}

		/// <summary>The latest supported version.</summary>
		public string LatestVersion
		{
			get { return latestVersion; }
			set { latestVersion = value; }
		}
		/// <summary>True if the license used is valid; otherwise false. ServerErrorCode contains a code that indicates why the license was marked as invalid.</summary>
		public bool ValidLicense
		{
			get { return validLicense; }
			set { validLicense = value; }
		}
		/// <summary>An error code that is non-zero if the license used is invalid.</summary>
		public EServerErrorCode ServerErrorCode
		{
			get { return errorCode; }
			set { errorCode = value; }
		}
		/// <summary>Gets or sets a collection of registered computers separated by the semi colon.</summary>
		public string RegisteredComputers
		{
			// Each entry is followed by a semicolon, e.g. ["PC1","PC2"] gives "PC1;PC2;". An empty
			// list gives "".
			get
			{
				var str = string.Empty;
				foreach (var strRegComputer in registeredComputers)
					str += strRegComputer + ";";
				return str;
			}
			// Appends rather than replaces. Null is ignored and empty entries are dropped, so
			// "A;;B;" adds A and B. Assigning the getter's output back duplicates every entry.
			set
			{
				if (value == null)
					return;
				char[] delimiter = [';'];
				var words = value.Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries);
				foreach (var str in words)
					registeredComputers.Add(str);
			}
		}
		/// <summary>Holds a list of the most recently published articles.  The news feed is dependent on having a WordPress blog with the Rest-API enabled.</summary>
		[ComVisible(false)]
		public List<QlmNewsArticle> News
		{
			get { return news; }
			set { news = value; }
		}

		/// <summary>Indicates if an Internet connection was available.</summary>
		public bool InternetConnection
		{
			get { return internetConnection; }
			set { internetConnection = value; }
		}

		#endregion

		#region Methods
		/// <summary>Parse the filter fraud document.</summary>
		public bool ParseLicenseInfo(string results, ref string errorMessage)
		{
			var returnValue = true;
			errorMessage = string.Empty;
			try
			{
				// Null or empty input returns false with an empty message.
				if (string.IsNullOrEmpty(results))
				{
					returnValue = false;
					return returnValue;
				}
				var doc = new XmlDocument { XmlResolver = null };
				doc.LoadXml(results);
				// If the root element is absent, the method returns true and sets nothing.
				const string xPath = "ZenvoTor";
				var qlmNode = doc.SelectSingleNode(xPath);
				if (qlmNode != null)
				{
					var fraudDectNode = qlmNode.SelectSingleNode("fraudDetection");
					if (fraudDectNode != null)
					{
						// These four attributes are required. The attribute indexer returns null
						// when one is missing, and reading Value then throws, so the outer catch
						// returns false with the exception text.
						FraudDetectionMessage = fraudDectNode.Attributes["fraudDetectionMessage"].Value;
						var valid = fraudDectNode.Attributes["licenseValid"].Value;
						// Unparsable text is ignored, so ValidLicense keeps its prior value (false
						// on a new instance).
						try
						{
							if (!string.IsNullOrEmpty(valid))
								ValidLicense = Convert.ToBoolean(valid);
						}
						catch
						{
						}
						var numberOfLicText = fraudDectNode.Attributes["numberOfLicenses"].Value;
						var installedLics = fraudDectNode.Attributes["installedLicenses"].Value;
						// A bad count leaves the property at its previous value (-1 on a new
						// instance).
						try
						{
							TotalLicenses = Convert.ToInt32(numberOfLicText);
						}
						catch
						{
						}
						try
						{
							UsedLicenses = Convert.ToInt32(installedLics);
						}
						catch
						{
						}
						//List of computers.
						var compNodeList = fraudDectNode.SelectNodes("registeredComputers/computer");
						if (compNodeList != null)
						{
							foreach (XmlNode fraudchildNode in compNodeList)
							{
								// The name is preferred and id is the fallback when name is empty.
								// A missing name attribute throws, and so does a missing id when
								// name is empty.
								var cname = fraudchildNode.Attributes["name"].Value;
								if (string.IsNullOrEmpty(cname))
									cname = fraudchildNode.Attributes["id"].Value;
								registeredComputers.Add(cname);
							}
						}
						// Latest version and news are read only when a fraudDetection node exists.
						var lastVerNode = qlmNode.SelectSingleNode("latestVersion/latestVersion");
						if (lastVerNode != null)
							LatestVersion = lastVerNode.InnerText;
						var newsNode = qlmNode.SelectNodes("news/article");
						if (newsNode != null)
						{
							foreach (XmlNode newsNodeTag in newsNode)
							{
								// Articles from this feed carry no dates or ordering: both dates
								// are MinValue and the view order is 0.
								var news = new QlmNewsArticle(
									QlmMisc.GetStringAttribute(newsNodeTag, "Title", ""),
									QlmMisc.GetStringAttribute(newsNodeTag, "Url", ""),
									QlmMisc.GetStringAttribute(newsNodeTag, "ImageUrl", ""), 
									QlmMisc.GetStringAttribute(newsNodeTag, "Body", ""),
									DateTime.MinValue, 
									DateTime.MinValue,
									0);
								News.Add(news);
							}
						}
					}
					else
					{
						// With no fraudDetection node, the error text goes to both the out message
						// and FraudDetectionMessage.
						var error = qlmNode.SelectSingleNode("error");
						if (error != null)
						{
							errorMessage = error.InnerText;
							FraudDetectionMessage = errorMessage;
							returnValue = false;
						}

						var errorCodeNode = qlmNode.SelectSingleNode("errorCode");
						if (errorCodeNode != null)
						{
							try
							{
								// Any errorCode element makes the result false, even if its text
								// cannot be parsed into a code.
								ServerErrorCode = (EServerErrorCode)Convert.ToInt32(errorCodeNode.InnerText);
							}
							catch
							{
								// ignored
							}
							returnValue = false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				returnValue = false;
				errorMessage = ex.Message;
			}
			return returnValue;
		}
		#endregion		
	}
}
