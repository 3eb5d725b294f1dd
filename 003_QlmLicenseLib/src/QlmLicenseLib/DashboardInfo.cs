/*
 * Holds nine integer dashboard counters, exposed to COM, and fills them from an XML reply.
 * ParseResults loads the text, finds a root DashboardInfo element and copies the text of each
 * recognised child element into the matching property as an int. Counters start at -1, and any
 * counter whose element is absent keeps its current value, so callers can tell an unreported count
 * from zero. Parse failures come back through the return value and the ref message instead of
 * being thrown.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace QlmLicenseLib
{
    [System.Runtime.InteropServices.ProgId("Bratelor.DashboardInfo")]
    [System.Runtime.InteropServices.Guid("B2A74779-F74C-4355-81F6-5E914BCE446D")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class DashboardInfo : IDashboardInfo
    {
        /// <summary>
        /// -1 means the count has not been filled by ParseResults or set by a caller; every counter
        /// below starts with the same value.
        /// </summary>
        private int _totalOrders = -1;
        public int TotalOrders
        {
            get { return _totalOrders; }
            set { _totalOrders = value; }
        }

        private int _totalCustomers = -1;
        public int TotalCustomers
        {
            get { return _totalCustomers; }
            set { _totalCustomers = value; }
        }

        private int _todaysOrders = -1;
        public int TodaysOrders
        {
            get { return _todaysOrders; }
            set { _todaysOrders = value; }
        }

        private int _yesterdaysOrders = -1;
        public int YesterdaysOrders
        {
            get { return _yesterdaysOrders; }
            set { _yesterdaysOrders = value; }
        }

        private int _recentOrders = -1;
        public int RecentOrders
        {
            get { return _recentOrders; }
            set { _recentOrders = value; }
        }

        private int _upcomingRenewals = -1;
        public int UpcomingRenewals
        {
            get { return _upcomingRenewals; }
            set { _upcomingRenewals = value; }
        }

        private int _nonActivatedOrders = -1;
        public int NonActivatedOrders
        {
            get { return _nonActivatedOrders; }
            set { _nonActivatedOrders = value; }
        }

        private int _recentActivations = -1;
        public int RecentActivations
        {
            get { return _recentActivations; }
            set { _recentActivations = value; }
        }

        private int _recentDeactivations = -1;
        public int RecentDeactivations
        {
            get { return _recentDeactivations; }
            set { _recentDeactivations = value; }
        }

        private List<QlmNewsArticle> _newsItems = new List<QlmNewsArticle>();

        /// <summary>
        /// Returns true when the XML loads and every present counter converts; a document whose
        /// root is not DashboardInfo still returns true with nothing changed. Each counter is
        /// written as soon as it converts, so counters assigned before a failing element keep their
        /// new values even though the call returns false.
        /// </summary>
        public bool ParseResults(string results, ref string message)
        {
            bool bSuccess = true;
            message = String.Empty;

            // Null input fails with an empty message, since message was cleared just above.
            if (results is null)
            {
                bSuccess = false;
                return bSuccess;
            }

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities that the text
                // refers to.
                xmlDoc.XmlResolver = null;

                xmlDoc.LoadXml(results);
                // Matches only a root element named exactly DashboardInfo with no namespace; any
                // other root leaves bFoundNode false and skips all parsing.
                XmlNode newNode = xmlDoc.SelectSingleNode("DashboardInfo");

                bool bFoundNode = false;
                if (newNode is not null)
                {
                    bFoundNode = true;
                }

                if (bFoundNode)
                {
                    // Each block below follows one pattern: look up the child by name, and convert
                    // its text only when it exists. The order of the elements in the XML does not
                    // matter.
                    XmlNode firstChild = newNode.SelectSingleNode("TotalOrders");
                    bool bResult = firstChild is not null;
                    if (bResult)
                    {
                        // Convert.ToInt32 accepts surrounding whitespace and a sign, so " 42 "
                        // gives 42. "abc" or an empty element throws FormatException and
                        // "3000000000" throws OverflowException, and both end up in the catch
                        // below.
                        TotalOrders = Convert.ToInt32(newNode.SelectSingleNode("TotalOrders")!.InnerText);
                    }


                    firstChild = newNode.SelectSingleNode("TotalCustomers");
                    bResult = firstChild is not null;
                    if (bResult)
                    {
                        TotalCustomers = Convert.ToInt32(newNode.SelectSingleNode("TotalCustomers")!.InnerText);
                    }


                    firstChild = newNode.SelectSingleNode("TodaysOrders");
                    bResult = firstChild is not null;
                    if (bResult)
                    {
                        TodaysOrders = Convert.ToInt32(newNode.SelectSingleNode("TodaysOrders")!.InnerText);
                    }

                    firstChild = newNode.SelectSingleNode("YesterdaysOrders");
                    bResult = firstChild is not null;
                    if (bResult)
                    {
                        YesterdaysOrders = Convert.ToInt32(newNode.SelectSingleNode("YesterdaysOrders")!.InnerText);
                    }


                    firstChild = newNode.SelectSingleNode("RecentOrders");
                    bResult = firstChild is not null;
                    if (bResult)
                    {
                        RecentOrders = Convert.ToInt32(newNode.SelectSingleNode("RecentOrders")!.InnerText);
                    }


                    firstChild = newNode.SelectSingleNode("UpcomingRenewals");
                    bResult = firstChild is not null;
                    if (bResult)
                    {
                        UpcomingRenewals = Convert.ToInt32(newNode.SelectSingleNode("UpcomingRenewals")!.InnerText);
                    }


                    firstChild = newNode.SelectSingleNode("NonActivatedOrders");
                    bResult = firstChild is not null;
                    if (bResult)
                    {
                        NonActivatedOrders = Convert.ToInt32(newNode.SelectSingleNode("NonActivatedOrders")!.InnerText);
                    }


                    firstChild = newNode.SelectSingleNode("RecentActivations");
                    bResult = firstChild is not null;
                    if (bResult)
                    {
                        RecentActivations = Convert.ToInt32(newNode.SelectSingleNode("RecentActivations")!.InnerText);
                    }


                    firstChild = newNode.SelectSingleNode("RecentDeactivations");
                    bResult = firstChild is not null;
                    if (bResult)
                    {
                        // This is the last counter read; any other child elements of DashboardInfo
                        // are ignored.
                        RecentDeactivations = Convert.ToInt32(newNode.SelectSingleNode("RecentDeactivations")!.InnerText);
                    }
                }
            }
            catch (Exception excpt)
            {
                // The message is built from ErrorInfo.GetCallingMethod(), the exception text and
                // the raw results string, so the input that failed is kept with the error.
                bSuccess = false;
                message = MessageFormatter.Verify(ErrorInfo.GetCallingMethod(), excpt.Message, results);
            }

            return bSuccess;
        }

    }
}
