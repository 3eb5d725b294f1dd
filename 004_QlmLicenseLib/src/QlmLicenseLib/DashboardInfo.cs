/*
 * Holds sales and activation counters for an administration dashboard and fills them from the
 * server's XML reply. ParseResults loads the reply, finds the root QLicenseMetrics element and
 * copies each known child element's integer text into the matching property. A counter whose
 * element is absent keeps its earlier value, which is -1 on a new object. The first conversion
 * failure ends the parse, and counters read before it keep their new values.
 */
using Bratelor.QlmCustomer.Administration;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [Guid("B2A74779-F74C-4355-81F6-5E914BCE446D")]
    [ComVisible(true)]
    [ProgId("Bratelor.DashboardInfo")]
    public class DashboardInfo : IDashboardInfo
    {
        /// <summary>
        /// Every counter starts at -1, so a 0 from the server can be told apart from a counter that
        /// was never reported.
        /// </summary>
        int _totalOrders = -1;
        /// <summary>
        /// Total Orders
        /// </summary>
        public int TotalOrders { get { return _totalOrders; } set { _totalOrders = value; } }
        int _totalCustomers = -1;
        /// <summary>
        /// Total Customers
        /// </summary>
        public int TotalCustomers { get { return _totalCustomers; } set { _totalCustomers = value; } }
        int _todaysOrders = -1;
        /// <summary>
        /// Today's orders.
        /// </summary>
        public int TodaysOrders { get { return _todaysOrders; } set { _todaysOrders = value; } }
        int _yesterdaysOrders = -1;
        /// <summary>
        /// Yesterday's Orders.
        /// </summary>
        public int YesterdaysOrders { get { return _yesterdaysOrders; } set { _yesterdaysOrders = value; } }
        int _recentOrders = -1;
        /// <summary>
        /// Recent Orders.
        /// </summary>
        public int RecentOrders { get { return _recentOrders; } set { _recentOrders = value; } }
        int _upcomingRenewals = -1;
        public int UpcomingRenewals { get { return _upcomingRenewals; } set { _upcomingRenewals = value; } }
        int _nonActivatedOrders = -1;
        public int NonActivatedOrders { get { return _nonActivatedOrders; } set { _nonActivatedOrders = value; } }
        int _recentActivations = -1;
        public int RecentActivations { get { return _recentActivations; } set { _recentActivations = value; } }
        int _recentDeactivations = -1;
        public int RecentDeactivations { get { return _recentDeactivations; } set { _recentDeactivations = value; } }

        /// <summary>
        /// Parse the xml results from server.
        /// </summary>
        /// <param name="results"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool ParseResults(string results, ref string message)
        {
            bool boolResult = true;
            message = string.Empty;
            try
            {
                // A null reply is not an error: the method returns true with an empty message and
                // leaves every counter unchanged.
                if (results != null)
                {
                    XmlDocument doc = new XmlDocument();
                    // With the resolver cleared, LoadXml does not fetch external resources such as
                    // a DTD named in the reply.
                    doc.XmlResolver = null; //Prevent DTD download (hourglass issue);
                    doc.LoadXml(results);
                    // A bare name only matches a child of the document node, so QLicenseMetrics
                    // must be the root element. Any other root leaves all counters unchanged and
                    // still returns true.
                    XmlNode node = doc.SelectSingleNode("QLicenseMetrics");
                    if (node != null)
                    {
                        XmlNode parsedNode;
                        parsedNode = node.SelectSingleNode("TotalOrders");
                        // Convert.ToInt32 throws on text such as "12a" or on a number above
                        // int.MaxValue, which ends the parse in the catch below.
                        if (parsedNode != null)
                            TotalOrders = Convert.ToInt32(parsedNode.InnerText);
                        parsedNode = node.SelectSingleNode("TotalCustomers");
                        if (parsedNode != null)
                            TotalCustomers = Convert.ToInt32(parsedNode.InnerText);
                        parsedNode = node.SelectSingleNode("TodaysOrders");
                        if (parsedNode != null)
                            TodaysOrders = Convert.ToInt32(parsedNode.InnerText);
                        // Element names are matched exactly, including case. The reply must spell
                        // this one YesterDaysOrders and the renewals element UpComingRenewals.
                        parsedNode = node.SelectSingleNode("YesterDaysOrders");
                        if (parsedNode != null)
                            YesterdaysOrders = Convert.ToInt32(parsedNode.InnerText);
                        parsedNode = node.SelectSingleNode("UpComingRenewals");
                        if (parsedNode != null)
                            UpcomingRenewals = Convert.ToInt32(parsedNode.InnerText);
                        parsedNode = node.SelectSingleNode("RecentOrders");
                        if (parsedNode != null)
                            RecentOrders = Convert.ToInt32(parsedNode.InnerText);
                        parsedNode = node.SelectSingleNode("NonActivatedOrders");
                        // Writing the backing field gives the same result as the
                        // NonActivatedOrders setter, which only assigns this field.
                        if (parsedNode != null)
                            _nonActivatedOrders = Convert.ToInt32(parsedNode.InnerText);
                        parsedNode = node.SelectSingleNode("RecentActivations");
                        if (parsedNode != null)
                            RecentActivations = Convert.ToInt32(parsedNode.InnerText);
                        parsedNode = node.SelectSingleNode("RecentDeactivations");
                        if (parsedNode != null)
                            RecentDeactivations = Convert.ToInt32(parsedNode.InnerText);
                    }
                }
            }
            catch (Exception ex)
            {
                // Malformed XML and bad numbers both make the method return false. The message is
                // built from a resource format string with the exception text and the raw reply.
                boolResult = false;
                message = string.Format(Resources.Res_ErrorReleasingKey, ex.Message, results);
            }
            return boolResult;
        }
        /// <summary>
        /// Dashboard News feed items.
        /// </summary>
        List<QlmNewsArticle> _news = new List<QlmNewsArticle>();
    }
}
