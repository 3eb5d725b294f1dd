/*
 * Holds the license summary a server returns for one key and fills it from XML in
 * ParseLicenseInfo. A fraudDetection element supplies the success data; without it the error and
 * errorCode elements are checked instead. RegisteredComputers exposes the computer list to COM as
 * one semicolon-joined string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

namespace QlmLicenseLib;

[Guid("270C6F11-3C6B-476E-A794-1C264CFCE0CD")]
[ProgId("Bratelor.DashboardLicenseInfo")]
[ComVisible(true)]
public class DashboardLicenseInfo : IDashboardLicenseInfo
{
	/// <summary>
	/// Totals start at -1 and stay there when the reply lacks them or holds non-numeric text.
	/// </summary>
	private int m_totalLicenses = -1;

	private int m_usedLicenses = -1;

	private bool m_validLicense;

	private bool m_internetConnection = true;

	private string m_latestVersion = string.Empty;

	private EServerErrorCode m_serverErrorCode;

	private string m_fraudDetectionMessage = string.Empty;

	private List<string> m_registeredComputers = new List<string>();

	private List<QlmNewsArticle> m_News = new List<QlmNewsArticle>();

	public int TotalLicenses
	{
		get
		{
			return m_totalLicenses;
		}
		set
		{
			m_totalLicenses = value;
		}
	}

	public int UsedLicenses
	{
		get
		{
			return m_usedLicenses;
		}
		set
		{
			m_usedLicenses = value;
		}
	}

	public string FraudDetectionMessage
	{
		get
		{
			return m_fraudDetectionMessage;
		}
		set
		{
			m_fraudDetectionMessage = value;
		}
	}

	public string LatestVersion
	{
		get
		{
			return m_latestVersion;
		}
		set
		{
			m_latestVersion = value;
		}
	}

	public bool ValidLicense
	{
		get
		{
			return m_validLicense;
		}
		set
		{
			m_validLicense = value;
		}
	}

	public EServerErrorCode ServerErrorCode
	{
		get
		{
			return m_serverErrorCode;
		}
		set
		{
			m_serverErrorCode = value;
		}
	}

	public string RegisteredComputers
	{
		get
		{
			// Joins with a trailing separator: computers A and B give "A;B;", and an empty list
			// gives an empty string.
			string text = string.Empty;
			foreach (string registeredComputer in m_registeredComputers)
			{
				text = text + registeredComputer + ";";
			}
			return text;
		}
		set
		{
			// Null is ignored. Entries are appended rather than replacing the list, and empty
			// pieces are dropped, so setting "A;;B" adds A and B.
			if (value == null)
			{
				return;
			}
			char[] separator = new char[1] { ';' };
			string[] array = value.Split(separator, StringSplitOptions.RemoveEmptyEntries);
			foreach (string item in array)
			{
				m_registeredComputers.Add(item);
			}
		}
	}

	/// <summary>
	/// COM cannot expose generic types, so this list is for managed callers only.
	/// </summary>
	[ComVisible(false)]
	public List<QlmNewsArticle> News
	{
		get
		{
			return m_News;
		}
		set
		{
			m_News = value;
		}
	}

	public bool InternetConnection
	{
		get
		{
			return m_internetConnection;
		}
		set
		{
			m_internetConnection = value;
		}
	}

	/// <summary>
	/// Returns false for null or empty input, for any exception, and when an error or errorCode
	/// element is present. A document without a ZenvoTor root returns true and changes
	/// nothing. Computers and news are appended, so repeated calls accumulate them.
	/// </summary>
	public bool ParseLicenseInfo(string results, ref string errorMessage)
	{
		bool result = true;
		errorMessage = string.Empty;
		try
		{
			if (string.IsNullOrEmpty(results))
			{
				result = false;
				return result;
			}
			XmlDocument xmlDocument = new XmlDocument
			{
				XmlResolver = null
			};
			xmlDocument.LoadXml(results);
			XmlNode xmlNode = xmlDocument.SelectSingleNode("ZenvoTor");
			if (xmlNode == null)
			{
				return result;
			}
			XmlNode xmlNode2 = xmlNode.SelectSingleNode("fraudDetection");
			if (xmlNode2 != null)
			{
				// The attribute indexer yields null for a missing attribute, so a fraudDetection
				// element lacking fraudDetectionMessage, licenseValid, numberOfLicenses or
				// installedLicenses throws NullReferenceException into the outer catch and the
				// call returns false.
				FraudDetectionMessage = xmlNode2.Attributes["fraudDetectionMessage"].Value;
				string value = xmlNode2.Attributes["licenseValid"].Value;
				try
				{
					// Convert.ToBoolean accepts only "True" or "False" in any case; other text is
					// swallowed and ValidLicense keeps its prior value.
					if (!string.IsNullOrEmpty(value))
					{
						ValidLicense = Convert.ToBoolean(value);
					}
				}
				catch
				{
				}
				string value2 = xmlNode2.Attributes["numberOfLicenses"].Value;
				string value3 = xmlNode2.Attributes["installedLicenses"].Value;
				try
				{
					TotalLicenses = Convert.ToInt32(value2);
				}
				catch
				{
				}
				try
				{
					UsedLicenses = Convert.ToInt32(value3);
				}
				catch
				{
				}
				XmlNode xmlNode3 = xmlNode2.SelectSingleNode("licenseValid");
				XmlNodeList xmlNodeList = xmlNode2.SelectNodes("registeredComputers/computer");
				foreach (XmlNode item in xmlNodeList)
				{
					// An empty name falls back to the id attribute; a computer element lacking
					// name, or lacking id when name is empty, throws into the outer catch.
					string text = item.Attributes["name"].Value;
					if (string.IsNullOrEmpty(text))
					{
						text = item.Attributes["id"].Value;
					}
					m_registeredComputers.Add(text);
				}
				// latestVersion and news are read only inside the fraudDetection branch, so an
				// error reply never sets them.
				XmlNode xmlNode4 = xmlNode.SelectSingleNode("latestVersion/latestVersion");
				if (xmlNode4 != null)
				{
					LatestVersion = xmlNode4.InnerText;
				}
				XmlNodeList xmlNodeList2 = xmlNode.SelectNodes("news/article");
				if (xmlNodeList2 != null)
				{
					foreach (XmlNode item2 in xmlNodeList2)
					{
						// Articles from this reply carry no dates or view order: both dates are
						// DateTime.MinValue and the order is 0.
						QlmNewsArticle item3 = new QlmNewsArticle(QlmMisc.GetStringAttribute(item2, "Title", ""), QlmMisc.GetStringAttribute(item2, "Url", ""), QlmMisc.GetStringAttribute(item2, "ImageUrl", ""), QlmMisc.GetStringAttribute(item2, "Body", ""), DateTime.MinValue, DateTime.MinValue, 0);
						News.Add(item3);
					}
				}
			}
			else
			{
				// The error text goes both to the caller's message and to FraudDetectionMessage.
				XmlNode xmlNode5 = xmlNode.SelectSingleNode("error");
				if (xmlNode5 != null)
				{
					errorMessage = xmlNode5.InnerText;
					FraudDetectionMessage = errorMessage;
					result = false;
				}
				XmlNode xmlNode6 = xmlNode.SelectSingleNode("errorCode");
				if (xmlNode6 != null)
				{
					try
					{
						// A non-numeric errorCode leaves ServerErrorCode unchanged, yet the call
						// still returns false.
						ServerErrorCode = (EServerErrorCode)Convert.ToInt32(xmlNode6.InnerText);
					}
					catch
					{
					}
					result = false;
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
}
