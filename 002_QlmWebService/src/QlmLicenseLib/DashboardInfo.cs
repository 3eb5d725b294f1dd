/*
 * Holds dashboard counters parsed from an XML string returned to the caller. Every counter starts
 * at -1 and keeps that value when its element is absent, which separates "not reported" from a
 * real zero. ParseResults loads the XML with external resolution turned off and looks for a root
 * Dashboard element. It then converts the text of each known child element with Convert.ToInt32
 * into the matching property.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.Xml;

namespace QlmLicenseLib
{
	[ProgId("Bratelor.DashboardInfo")]
    [Guid("B2A74779-F74C-4355-81F6-5E914BCE446D")]
    [ComVisible(true)]
	public class DashboardInfo : IDashboardInfo
    {
		/// <summary>
		/// -1 marks a counter the last parse did not supply.
		/// </summary>
		int totalOrders = -1;
		int totalCustomers = -1;
		int todaysOrders = -1;
		int yesterdaysOrders = -1;
		int recentOrders = -1;
		int upcomingRenewals = -1;
		int nonActivatedOrders = -1;
		int recentActivations = -1;
		int recentDeactivations = -1;
		List<QlmNewsArticle> news = new List<QlmNewsArticle>();

		#region Public Properties

        public int TotalOrders
        {
            get { return totalOrders; }
            set { totalOrders = value; }
        }

        public int TotalCustomers
        {
            get { return totalCustomers; }
            set { totalCustomers = value; }
        }

        public int TodaysOrders
        {
            get { return todaysOrders; }
            set { todaysOrders = value; }
        }

        public int YesterdaysOrders
        {
            get { return yesterdaysOrders; }
            set { yesterdaysOrders = value; }
        }

        public int RecentOrders
        {
            get { return recentOrders; }
            set { recentOrders = value; }
        }

        public int UpcomingRenewals
        {
            get { return upcomingRenewals; }
            set { upcomingRenewals = value; }
        }

        public int NonActivatedOrders
        {
            get { return nonActivatedOrders; }
            set { nonActivatedOrders = value; }
        }

        public int RecentActivations
        {
            get { return recentActivations; }
            set { recentActivations = value; }
        }

        public int RecentDeactivations
        {
            get { return recentDeactivations; }
            set { recentDeactivations = value; }
        }

        #endregion

        /// <summary>
        /// Returns false only when results is null or when loading or conversion throws. A
        /// well-formed document whose root is not Dashboard returns true with nothing changed.
        /// Counters assigned before a failure keep their new values: with TotalOrders "5" and
        /// TotalCustomers "abc", TotalOrders becomes 5, the FormatException ends the parse, and the
        /// method returns false.
        /// </summary>
        public bool ParseResults(string results, ref string message)
        {
			bool result = true;
			message = string.Empty;

            try
            {
                if (results != null)
                {             
                    XmlDocument xmlDocument = new XmlDocument();
                    // A null resolver stops LoadXml from fetching external DTDs or entities named
                    // in the input.
                    xmlDocument.XmlResolver = null;
                    // An empty string is not valid XML, so it throws here and is reported through
                    // message instead of returning false silently.
                    xmlDocument.LoadXml(results);
    
                    // Selected from the document node, so this matches only a root element named
                    // Dashboard and not one nested deeper.
                    XmlNode xmlDashboard = xmlDocument.SelectSingleNode("Dashboard");
                    if (xmlDashboard != null)
                    {
                        XmlNode xmlNode;

                        xmlNode = xmlDashboard.SelectSingleNode("TotalOrders");
                        if (xmlNode != null)
                        {
                            // Empty or non-numeric element text makes Convert.ToInt32 throw
                            // FormatException, and values outside the Int32 range throw
                            // OverflowException.
                            TotalOrders = Convert.ToInt32(xmlNode.InnerText);
                        }

                        xmlNode = xmlDashboard.SelectSingleNode("TotalCustomers");
                        if (xmlNode != null)
                        {
                            TotalCustomers = Convert.ToInt32(xmlNode.InnerText);
                        }

                        xmlNode = xmlDashboard.SelectSingleNode("TodaysOrders");
                        if (xmlNode != null)
                        {
                            TodaysOrders = Convert.ToInt32(xmlNode.InnerText);
                        }

                        xmlNode = xmlDashboard.SelectSingleNode("YesterdaysOrders");
                        if (xmlNode != null)
                        {
                            YesterdaysOrders = Convert.ToInt32(xmlNode.InnerText);
                        }

                        xmlNode = xmlDashboard.SelectSingleNode("UpcomingRenewals");
                        if (xmlNode != null)
                        {
                            UpcomingRenewals = Convert.ToInt32(xmlNode.InnerText);
                        }

                        xmlNode = xmlDashboard.SelectSingleNode("RecentOrders");
                        if (xmlNode != null)
                        {
                            RecentOrders = Convert.ToInt32(xmlNode.InnerText);
                        }

                        xmlNode = xmlDashboard.SelectSingleNode("NonActivatedOrders");
                        if (xmlNode != null)
                        {
                            NonActivatedOrders = Convert.ToInt32(xmlNode.InnerText);
                        }

                        xmlNode = xmlDashboard.SelectSingleNode("RecentActivations");
                        if (xmlNode != null)
                        {
                            RecentActivations = Convert.ToInt32(xmlNode.InnerText);
                        }

                        xmlNode = xmlDashboard.SelectSingleNode("RecentDeactivations");
                        if (xmlNode != null)
                        {
                            RecentDeactivations = Convert.ToInt32(xmlNode.InnerText);
                        }                      
                    }
				}
                else
                {
                    result = false;
                }
			}
			catch (Exception ex)
			{
				result = false;
				// The format string receives the exception message first and the raw input second.
				message = String.Format(Resources.LocalizedString23, ex.Message, results);
			}
			return result;            
        }
    }
}
