/*
 * Holds license dashboard data for COM and .NET callers, filled mostly by ParseLicenseInfo from an
 * XML reply. Values found under a first child node set the counts, validity, fraud message,
 * registered computers, latest version and news. If that node is absent, error nodes set the
 * message and server error code. Fields keep their defaults until set. The two lists only grow, so
 * parsing into the same instance again adds to them.
 */
using System;
using System.Collections.Generic;
using System.Xml;

#nullable disable
namespace QlmLicenseLib
{
    [global::System.Runtime.InteropServices.ProgId("Bratelor.DashboardLicenseInfo")]
    [global::System.Runtime.InteropServices.Guid("270C6F11-3C6B-476E-A794-1C264CFCE0CD")]
    [global::System.Runtime.InteropServices.ComVisible(true)]
    public class DashboardLicenseInfo : IDashboardLicenseInfo
	{
		public int TotalLicenses
		{
			get
			{
				return this.totalLicenses;
			}
			set
			{
				this.totalLicenses = value;
			}
		}


		public int UsedLicenses
		{
			get
			{
				return this.usedLicenses;
			}
			set
			{
				this.usedLicenses = value;
			}
		}


		public string FraudDetectionMessage
		{
			get
			{
				return this.fraudDetectionMessage;
			}
			set
			{
				this.fraudDetectionMessage = value;
			}
		}


		public string LatestVersion
		{
			get
			{
				return this.latestVersion;
			}
			set
			{
				this.latestVersion = value;
			}
		}


		public bool ValidLicense
		{
			get
			{
				return this.isValidLicense;
			}
			set
			{
				this.isValidLicense = value;
			}
		}


		public EServerErrorCode ServerErrorCode
		{
			get
			{
				return this.errorCode;
			}
			set
			{
				this.errorCode = value;
			}
		}


		/// <summary>
		/// Reading joins the stored names, each followed by a resolved separator, so the text ends
		/// with one. Writing splits on ';', skips empty parts and appends the rest without clearing
		/// the list; null is ignored.
		/// </summary>
		public string RegisteredComputers
		{
			get
			{
				string text = string.Empty;
				foreach (string rhs in this.registeredComputers)
				{
					text += rhs + MessageKeys.Resolve(56004);
				}
				return text;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				char[] separator = new char[]
				{
					';'
				};
				string[] array = value.Split(separator, StringSplitOptions.RemoveEmptyEntries);
				foreach (string item in array)
				{
					this.registeredComputers.Add(item);
				}
			}
		}


		/// <summary>
		/// Hidden from COM. ParseLicenseInfo adds articles through this property, so setting it to
		/// null makes a later parse that finds articles fail.
		/// </summary>
		[global::System.Runtime.InteropServices.ComVisible(false)]
		public List<QlmNewsArticle> News
		{
			get
			{
				return this.latestNews;
			}
			set
			{
				this.latestNews = value;
			}
		}


		public bool InternetConnection
		{
			get
			{
				return this.hasInternetConnection;
			}
			set
			{
				this.hasInternetConnection = value;
			}
		}


		/// <summary>
		/// Returns false at once for null or empty input. It returns true when the top node is
		/// missing or the first child node parses. It returns false when an error node appears or
		/// any exception occurs, with the exception message in errorMessage.
		/// </summary>
		public bool ParseLicenseInfo(string results, ref string errorMessage)
		{
			bool result = true;
			errorMessage = string.Empty;
			try
			{
				if (string.IsNullOrEmpty(results))
				{
					return false;
				}
				XmlDocument xmlDocument = new XmlDocument();
				// With no resolver, external resources referenced by the XML are not loaded.
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(results);
				XmlNode xmlNode = xmlDocument.SelectSingleNode(MessageKeys.Resolve(54734));
				if (xmlNode != null)
				{
					XmlNode xmlNode2 = xmlNode.SelectSingleNode(MessageKeys.Resolve(54295));
					if (xmlNode2 != null)
					{
						// Indexing Attributes returns null for a missing attribute, so reading
						// Value throws; the outer catch then makes the whole parse return false.
						this.FraudDetectionMessage = xmlNode2.Attributes[MessageKeys.Resolve(54272)].Value;
						string text = xmlNode2.Attributes[MessageKeys.Resolve(54378)].Value;
						// Failed conversions are swallowed, leaving the earlier value in place.
						try
						{
							if (!string.IsNullOrEmpty(text))
							{
								this.ValidLicense = Convert.ToBoolean(text);
							}
						}
						catch
						{
						}
						string innerText = xmlNode2.Attributes[MessageKeys.Resolve(54373)].Value;
						string innerText2 = xmlNode2.Attributes[MessageKeys.Resolve(60689)].Value;
						try
						{
							// A count that is not a valid integer leaves the -1 default.
							this.TotalLicenses = Convert.ToInt32(innerText);
						}
						catch
						{
						}
						try
						{
							this.UsedLicenses = Convert.ToInt32(innerText2);
						}
						catch
						{
						}
						XmlNodeList xmlNodeList = xmlNode2.SelectNodes(MessageKeys.Resolve(60737));
						foreach (XmlNode xmlNode4 in xmlNodeList)
						{
							// Uses the first attribute and falls back to the second only when the
							// first is empty.
							string text2 = xmlNode4.Attributes[MessageKeys.Resolve(59635)].Value;
							if (string.IsNullOrEmpty(text2))
							{
								text2 = xmlNode4.Attributes[MessageKeys.Resolve(59638)].Value;
							}
							this.registeredComputers.Add(text2);
						}
						XmlNode xmlNode5 = xmlNode.SelectSingleNode(MessageKeys.Resolve(59627));
						bool flag3 = xmlNode5 != null;
						if (flag3)
						{
							this.LatestVersion = xmlNode5.InnerText;
						}
						XmlNodeList xmlNodeList2 = xmlNode.SelectNodes(MessageKeys.Resolve(59594));
						bool flag4 = xmlNodeList2 != null;
						if (flag4)
						{
							foreach (XmlNode xmlNode6 in xmlNodeList2)
							{
								// Missing attributes become empty strings, and the dates and last
								// argument use fixed placeholders, so one incomplete article does
								// not stop parsing.
								QlmNewsArticle article = new QlmNewsArticle(GetAttributeValue(xmlNode6, MessageKeys.Resolve(59589), ""), GetAttributeValue(xmlNode6, MessageKeys.Resolve(60223), ""), GetAttributeValue(xmlNode6, MessageKeys.Resolve(60211), ""), GetAttributeValue(xmlNode6, MessageKeys.Resolve(60202), ""), DateTime.MinValue, DateTime.MinValue, 0);
								this.News.Add(article);
							}
						}
					}
					else
					{
						// This branch runs only when the first child node is absent.
						XmlNode xmlNode7 = xmlNode.SelectSingleNode(MessageKeys.Resolve(60205));
						bool flag5 = xmlNode7 != null;
						if (flag5)
						{
							result = false;
							errorMessage = xmlNode7.InnerText;
							this.FraudDetectionMessage = errorMessage;
						}
						XmlNode xmlNode8 = xmlNode.SelectSingleNode(MessageKeys.Resolve(60199));
						bool flag6 = xmlNode8 != null;
						if (flag6)
						{
							try
							{
								// The integer is cast directly to EServerErrorCode, so an unlisted
								// number is still stored. The result stays false even if
								// conversion fails.
								this.ServerErrorCode = (EServerErrorCode)Convert.ToInt32(xmlNode8.InnerText);
							}
							catch
							{
							}
							result = false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				result = false;
				errorMessage = ex.Message;
			}
			return result;
		}


		/// <summary>
		/// Returns defaultValue when the node has no attribute collection or no attribute with that
		/// name.
		/// </summary>
		private static string GetAttributeValue(XmlNode node, string name, string defaultValue)
		{
			XmlAttribute attribute = node.Attributes?[name];
			return attribute != null ? attribute.Value : defaultValue;
		}


        /// <summary>
        /// The counts start at -1 until a reply supplies them.
        /// </summary>
        private int totalLicenses = -1;
		
		private int usedLicenses = -1;
		
		private string fraudDetectionMessage = string.Empty;
		
		private string latestVersion = string.Empty;
		
		private bool isValidLicense = false;
		
		private EServerErrorCode errorCode = EServerErrorCode.NoError;
		
		private List<string> registeredComputers = new List<string>();
		
		private bool hasInternetConnection = true;
		
		private List<QlmNewsArticle> latestNews = new List<QlmNewsArticle>();
	}
}
