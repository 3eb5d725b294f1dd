/*
 * Holds a set of dashboard counters and fills them from an XML result string. Each count starts at
 * -1. ParseResults loads the string, finds the dashboard node, and copies the text of each
 * recognised child element into the matching property. An element that is absent leaves its
 * property unchanged, so later calls refresh only the counts they carry. Problems raised during
 * loading and conversion are caught and reported through the boolean return and the message
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// These attributes expose the class to COM clients under this ProgId and a fixed class GUID.
    /// </summary>
    [ProgId("Bratelor.DashboardInfo")]
    [Guid("B2A74779-F74C-4355-81F6-5E914BCE446D")]
    [ComVisible(true)]

    public class DashboardInfo : IDashboardInfo
    {
        /// <summary>
        /// -1 marks a count that no parse has filled in. It stays -1 when the results never contain
        /// the matching element.
        /// </summary>
        private int _totalOrders = -1;
        private int _totalCustomers = -1;
        private int _todaysOrders = -1;
        private int _yesterdaysOrders = -1;
        private int _recentOrders = -1;
        private int _upcomingRenewals = -1;
        private int _nonActivatedOrders = -1;
        private int _recentActivations = -1;
        private int _recentDeactivations = -1;
        private List<QlmNewsArticle> _qlmNewsArticles = new List<QlmNewsArticle>();

        /// <summary>
        /// The setters accept any int, including negatives. ParseResults writes through these
        /// properties rather than the fields.
        /// </summary>
        public int TotalOrders
        {
            get { return _totalOrders; }
            set { _totalOrders = value; }
        }
        public int TotalCustomers
        {
            get { return _totalCustomers; }
            set { _totalCustomers = value; }
        }
        public int TodaysOrders
        {
            get { return _todaysOrders; }
            set { _todaysOrders = value; }
        }
        public int YesterdaysOrders
        {
            get { return _yesterdaysOrders; }
            set { _yesterdaysOrders = value; }
        }
        public int RecentOrders
        {
            get { return _recentOrders; }
            set { _recentOrders = value; }
        }
        public int UpcomingRenewals
        {
            get { return _upcomingRenewals; }
            set { _upcomingRenewals = value; }
        }
        public int NonActivatedOrders
        {
            get { return _nonActivatedOrders; }
            set { _nonActivatedOrders = value; }
        }
        public int RecentActivations
        {
            get { return _recentActivations; }
            set { _recentActivations = value; }
        }
        public int RecentDeactivations
        {
            get { return _recentDeactivations; }
            set { _recentDeactivations = value; }
        }
        /// <summary>
        /// Returns true when the XML loaded and every element found converted. Returns false on
        /// null input or on any caught exception, and in that exception case message holds the text
        /// from QlmMessage.
        /// </summary>
        public bool ParseResults(string results, ref string message)
        {
            bool success = true;
            // The message is cleared first, so every path that does not reach the catch block
            // leaves it empty.
            message = string.Empty;
            try
            {
                // Null input fails without an exception, so the caller gets false with an empty
                // message.
                if (results == null)
                {
                    success = false;
                    return success;
                }

                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities named in the
                // input.
                xmlDoc.XmlResolver = null;
                // Malformed XML throws an XmlException here, which the catch block turns into a
                // false result.
                xmlDoc.LoadXml(results);

                // A DASHBOARDINFO element directly under a QLM root is used first. Otherwise the
                // XPath "/QLM|DASHBOARDINFO" is a union: it matches a root element named QLM
                // or one named DASHBOARDINFO, taking the first in document order. If neither is
                // the root, no property changes and the method still returns true.
                XmlNode rootNode = xmlDoc.SelectSingleNode("/QLM/DASHBOARDINFO") ?? xmlDoc.SelectSingleNode("/QLM|DASHBOARDINFO");
                if (rootNode != null)
                {
                    {
                        // Each name is a relative path matching the first direct child element of
                        // that exact, case-sensitive name. For example,
                        // <QLM><DASHBOARDINFO><TOTALORDERS>12</TOTALORDERS></DASHBOARDINFO></QLM>
                        // sets TotalOrders to 12, and the other eight counts keep their earlier
                        // values.
                        XmlNode propertyNode = rootNode.SelectSingleNode("TOTALORDERS");
                        if (propertyNode != null)
                        {
                            // Convert.ToInt32 throws on empty or non-integer text such as "4.5",
                            // and on values outside the int range such as "3000000000".
                            // Surrounding whitespace is accepted.
                            this.TotalOrders = Convert.ToInt32(propertyNode.InnerText);
                        }
                        propertyNode = rootNode.SelectSingleNode("TOTALCUSTOMERS");
                        if (propertyNode != null)
                        {
                            this.TotalCustomers = Convert.ToInt32(propertyNode.InnerText);
                        }
                        propertyNode = rootNode.SelectSingleNode("TODAYSORDERS");
                        if (propertyNode != null)
                        {
                            this.TodaysOrders = Convert.ToInt32(propertyNode.InnerText);
                        }
                        propertyNode = rootNode.SelectSingleNode("YESTERDAYSORDERS");
                        if (propertyNode != null)
                        {
                            this.YesterdaysOrders = Convert.ToInt32(propertyNode.InnerText);
                        }
                        propertyNode = rootNode.SelectSingleNode("RECENTORDERS");
                        if (propertyNode != null)
                        {
                            this.RecentOrders = Convert.ToInt32(propertyNode.InnerText);
                        }
                        propertyNode = rootNode.SelectSingleNode("UPCOMINGRENEWALS");
                        if (propertyNode != null)
                        {
                            this.UpcomingRenewals = Convert.ToInt32(propertyNode.InnerText);
                        }
                        propertyNode = rootNode.SelectSingleNode("NONACTIVATEDORDERS");
                        if (propertyNode != null)
                        {
                            this.NonActivatedOrders = Convert.ToInt32(propertyNode.InnerText);
                        }
                        propertyNode = rootNode.SelectSingleNode("RECENTACTIVATIONS");
                        if (propertyNode != null)
                        {
                            this.RecentActivations = Convert.ToInt32(propertyNode.InnerText);
                        }
                        propertyNode = rootNode.SelectSingleNode("RECENTDEACTIVATIONS");
                        if (propertyNode != null)
                        {
                            this.RecentDeactivations = Convert.ToInt32(propertyNode.InnerText);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Properties assigned before the failing element keep their new values. A failure
                // is therefore not all-or-nothing.
                success = false;
                message = QlmMessage.GetCommonMessage(QlmMessage.Categories.DASHBOARDINFO, QlmMessage.Subcategories.PARSERESULTS, ex, results);
            }
            return success;

        }
    }

}
