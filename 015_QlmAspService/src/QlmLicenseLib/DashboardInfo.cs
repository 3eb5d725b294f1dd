/*
 * Holds the order and activation counters shown on a dashboard and exposes them to COM clients.
 * ParseResults fills the counters from one XML reply. It finds the analytics module node and, for
 * each counter, reads a child element only if it exists. A counter whose element is missing keeps
 * its previous value, which starts at -1. The property setters write the same fields, so values
 * from a parse and from direct assignment overwrite each other.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using QlmAdminDotNet;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// COM clients locate the class by this ProgId and Guid.
    /// </summary>
    [ComVisible(true)]
    [ProgId("Bratelor.DashboardInfo")]
    [Guid("B2A74779-F74C-4355-81F6-5E914BCE446D")]
    public class DashboardInfo : IDashboardInfo 
    {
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

        /// <summary>
        /// RecentOrders, UpcomingRenewals, RecentActivations and RecentDeactivations are backed by
        /// fields named lastOrders, lastRenewals, lastActivations and lastDeactivations.
        /// </summary>
        public int RecentOrders
        {
            get { return lastOrders; }
            set { lastOrders = value; }
        }

        public int UpcomingRenewals
        {
            get { return lastRenewals; }
            set { lastRenewals = value; }
        }

        public int NonActivatedOrders
        {
            get { return nonActivatedOrders; }
            set { nonActivatedOrders = value; }
        }

        public int RecentActivations
        {
            get { return lastActivations; }
            set { lastActivations = value; }
        }

        public int RecentDeactivations
        {
            get { return lastDeactivations; }
            set { lastDeactivations = value; }
        }

        /// <summary>
        /// Resets message to empty, then returns false for null input or any exception. XML without
        /// the analytics module node returns true and changes nothing. Example: a reply whose
        /// module node has only the total-orders element with text 12 sets TotalOrders to 12; on a
        /// fresh object the rest stay -1.
        /// </summary>
        public bool ParseResults(string results,
         ref string message)
        {
            bool ok = true;
            message = string.Empty;

            try
            {
                if (results != null)
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external DTDs or entities that the
                    // reply refers to.
                    doc.XmlResolver = null;
                    doc.LoadXml(results);
                    // The child lookups below are XPath paths relative to this module node.
                    XmlNode node = doc.SelectSingleNode(AdminResPathProps.MODULE_ANALYTICS);
                    if (node != null)
                    {
                        XmlNode childNode = node.SelectSingleNode(AdminCommandProps.TOTAL_ORDERS);
                        if (childNode != null)
                            totalOrders = Utils.ConvertToInt(childNode.InnerText);

                        childNode = node.SelectSingleNode(AdminCommandProps.TOTAL_CUSTOMERS);
                        if (childNode != null)
                            totalCustomers = Utils.ConvertToInt(childNode.InnerText);

                        childNode = node.SelectSingleNode(AdminCommandProps.TODAYS_ORDERS);
                        if (childNode != null)
                            todaysOrders = Utils.ConvertToInt(childNode.InnerText);
                        childNode = node.SelectSingleNode(AdminCommandProps.YESTERDAYS_ORDERS);
                        if (childNode != null)
                            yesterdaysOrders = Utils.ConvertToInt(childNode.InnerText);
                        childNode = node.SelectSingleNode(AdminCommandProps.RECENT_ORDERS);
                        if (childNode != null)
                            lastOrders = Utils.ConvertToInt(childNode.InnerText);
                        childNode = node.SelectSingleNode(AdminCommandProps.UPCOMING_RENEWALS);
                        if (childNode != null)
                            lastRenewals = Utils.ConvertToInt(childNode.InnerText);
                        childNode = node.SelectSingleNode(AdminCommandProps.NON_ACTIVATED_ORDERS);
                        if (childNode != null)
                            nonActivatedOrders = Utils.ConvertToInt(childNode.InnerText);
                        childNode = node.SelectSingleNode(AdminCommandProps.RECENT_ACTIVATIONS);
                        if (childNode != null)
                            lastActivations = Utils.ConvertToInt(childNode.InnerText);
                        childNode = node.SelectSingleNode(AdminCommandProps.RECENT_DEACTIVATIONS);
                        if (childNode != null)
                            lastDeactivations = Utils.ConvertToInt(childNode.InnerText);
                    }
                }
                else
                {
                    // A null reply fails with message left empty, unlike the exception path.
                    ok = false;
                }
            }
            catch (System.Exception e)
            {
                ok = false;
                // The message combines the class name, the truncated exception text, a newline and
                // the raw reply, so the reply can be inspected where the message is shown.
                message = string.Concat(this.GetType().Name, " - ", Utils.TruncateString(e.Message), Environment.NewLine, results);
            }

            return ok;
        }

        /// <summary>
        /// -1 marks a counter that no parse or setter has filled.
        /// </summary>
        int totalOrders = -1;
        int totalCustomers = -1;
        int todaysOrders = -1;
        int yesterdaysOrders = -1;
        int lastOrders = -1;
        int lastRenewals = -1;
        int nonActivatedOrders = -1;
        int lastActivations = -1;
        int lastDeactivations = -1;
        List<QlmNewsArticle> news = new List<QlmNewsArticle>();
    }
}
