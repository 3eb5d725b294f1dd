/*
 * Holds order and customer counts for a dashboard and fills them from a server XML reply.
 * ParseResults loads the text, looks for a ZenvoTor root and copies each known child element into
 * its count; elements that are absent leave that count unchanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

namespace QlmLicenseLib;

[Guid("B2A74779-F74C-4355-81F6-5E914BCE446D")]
[ProgId("Bratelor.DashboardInfo")]
[ComVisible(true)]
public class DashboardInfo : IDashboardInfo
{
	/// <summary>
	/// Counts start at -1, so a value still at -1 after parsing means its element never arrived.
	/// </summary>
	private int m_totalOrders = -1;

	private int m_totalCustomers = -1;

	private int m_todaysOrders = -1;

	private int m_yesterdaysOrders = -1;

	private int m_recentOrders = -1;

	private int m_upcomingRenewals = -1;

	private int m_nonActivatedOrders = -1;

	private int m_recentActivations = -1;

	private int m_recentDeactivations = -1;

	private List<QlmNewsArticle> m_News = new List<QlmNewsArticle>();

	public int TotalOrders
	{
		get
		{
			return m_totalOrders;
		}
		set
		{
			m_totalOrders = value;
		}
	}

	public int TotalCustomers
	{
		get
		{
			return m_totalCustomers;
		}
		set
		{
			m_totalCustomers = value;
		}
	}

	public int TodaysOrders
	{
		get
		{
			return m_todaysOrders;
		}
		set
		{
			m_todaysOrders = value;
		}
	}

	public int YesterdaysOrders
	{
		get
		{
			return m_yesterdaysOrders;
		}
		set
		{
			m_yesterdaysOrders = value;
		}
	}

	public int RecentOrders
	{
		get
		{
			return m_recentOrders;
		}
		set
		{
			m_recentOrders = value;
		}
	}

	public int UpcomingRenewals
	{
		get
		{
			return m_upcomingRenewals;
		}
		set
		{
			m_upcomingRenewals = value;
		}
	}

	public int NonActivatedOrders
	{
		get
		{
			return m_nonActivatedOrders;
		}
		set
		{
			m_nonActivatedOrders = value;
		}
	}

	public int RecentActivations
	{
		get
		{
			return m_recentActivations;
		}
		set
		{
			m_recentActivations = value;
		}
	}

	public int RecentDeactivations
	{
		get
		{
			return m_recentDeactivations;
		}
		set
		{
			m_recentDeactivations = value;
		}
	}

	/// <summary>
	/// Null input returns false. Empty input throws in LoadXml and also returns false. Without a
	/// ZenvoTor root the call returns true and changes no figure.
	/// </summary>
	public bool ParseResults(string results, ref string message)
	{
		bool result = true;
		message = string.Empty;
		try
		{
			if (results == null)
			{
				result = false;
				return result;
			}
			// A null XmlResolver keeps LoadXml from fetching external DTDs or entities named in
			// the reply.
			XmlDocument xmlDocument = new XmlDocument
			{
				XmlResolver = null
			};
			xmlDocument.LoadXml(results);
			XmlNode xmlNode = xmlDocument.SelectSingleNode("ZenvoTor");
			if (xmlNode != null)
			{
				// Each element is read on its own; Convert.ToInt32 throws on empty or non-numeric
				// text, which jumps to the catch, so counts read before the bad element keep their
				// new values and later ones keep their old values. With totalOrders 12 and
				// todaysOrders "x", TotalOrders becomes 12, TodaysOrders stays -1 and the call
				// returns false.
				XmlNode xmlNode2 = xmlNode.SelectSingleNode("totalOrders");
				if (xmlNode2 != null)
				{
					TotalOrders = Convert.ToInt32(xmlNode2.InnerText);
				}
				xmlNode2 = xmlNode.SelectSingleNode("totalCustomers");
				if (xmlNode2 != null)
				{
					TotalCustomers = Convert.ToInt32(xmlNode2.InnerText);
				}
				xmlNode2 = xmlNode.SelectSingleNode("todaysOrders");
				if (xmlNode2 != null)
				{
					TodaysOrders = Convert.ToInt32(xmlNode2.InnerText);
				}
				xmlNode2 = xmlNode.SelectSingleNode("yesterdaysOrders");
				if (xmlNode2 != null)
				{
					YesterdaysOrders = Convert.ToInt32(xmlNode2.InnerText);
				}
				// upcomingRenewals is read before recentOrders; the order only matters for which
				// counts survive a failure.
				xmlNode2 = xmlNode.SelectSingleNode("upcomingRenewals");
				if (xmlNode2 != null)
				{
					UpcomingRenewals = Convert.ToInt32(xmlNode2.InnerText);
				}
				xmlNode2 = xmlNode.SelectSingleNode("recentOrders");
				if (xmlNode2 != null)
				{
					RecentOrders = Convert.ToInt32(xmlNode2.InnerText);
				}
				xmlNode2 = xmlNode.SelectSingleNode("nonActivatedOrders");
				if (xmlNode2 != null)
				{
					NonActivatedOrders = Convert.ToInt32(xmlNode2.InnerText);
				}
				xmlNode2 = xmlNode.SelectSingleNode("recentActivations");
				if (xmlNode2 != null)
				{
					RecentActivations = Convert.ToInt32(xmlNode2.InnerText);
				}
				xmlNode2 = xmlNode.SelectSingleNode("recentDeactivations");
				if (xmlNode2 != null)
				{
					RecentDeactivations = Convert.ToInt32(xmlNode2.InnerText);
				}
			}
		}
		catch (Exception ex)
		{
			result = false;
			// The resource format receives the exception text and the raw reply, so the message
			// can carry the whole server response.
			message = string.Format(Resources.ResErrorReleasingKey, ex.Message, results);
		}
		return result;
	}
}
