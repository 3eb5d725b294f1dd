/*
 * Parses an XML counts report into a set of integer dashboard counters. Each counter starts at -1
 * and keeps that value unless ParseResults finds its child element under a root element named
 * Transactions. Parsing writes counters one at a time in a fixed order, so a failure partway
 * through leaves a mix of updated and old values.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Permissions;
using System.Collections.Generic;

namespace QlmLicenseLib
{
    /// <summary>
    /// The ProgId, Guid and ComVisible attributes expose the class to COM clients under a fixed
    /// identity, so changing the Guid breaks existing COM registrations.
    /// </summary>
    [System.Runtime.InteropServices.ProgId("Bratelor.DashboardInfo")]
    [System.Runtime.InteropServices.Guid("B2A74779-F74C-4355-81F6-5E914BCE446D")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class DashboardInfo : IDashboardInfo
    {
        public int TotalOrders
        {
            get { return _totalOrders; }
            set { _totalOrders = value; }
        }
        /// <summary>
        /// The -1 default survives parsing whenever the matching element is absent, so callers can
        /// tell a missing count from a real zero.
        /// </summary>
        int _totalOrders = -1;
        public int TotalCustomers
        {
            get { return _customers; }
            set { _customers = value; }
        }
        int _customers = -1;
        public int TodaysOrders
        {
            get { return _todaysOrders; }
            set { _todaysOrders = value; }
        }
        int _todaysOrders = -1;
        public int YesterdaysOrders
        {
            get { return _yesterdaysOrders; }
            set { _yesterdaysOrders = value; }
        }
        int _yesterdaysOrders = -1;
        public int RecentOrders
        {
            get { return _recentOrders; }
            set { _recentOrders = value; }
        }
        int _recentOrders = -1;
        public int UpcomingRenewals
        {
            get { return _upcomingRenewals; }
            set { _upcomingRenewals = value; }
        }
        int _upcomingRenewals = -1;
        public int NonActivatedOrders
        {
            get { return _nonActivatedOrders; }
            set { _nonActivatedOrders = value; }
        }
        /// <summary>
        /// This field is filled from the element named activatedUncompleted, not one named after
        /// the property, and the parser writes the field directly.
        /// </summary>
        int _nonActivatedOrders = -1;
        public int RecentActivations
        {
            get { return _recentActivations; }
            set { _recentActivations = value; }
        }
        int _recentActivations = -1;
        public int RecentDeactivations
        {
            get { return _recentDeactivations; }
            set { _recentDeactivations = value; }
        }
        int _recentDeactivations = -1;
        private List<QlmNewsArticle> _articles = new List<QlmNewsArticle>();

        /// <summary>
        /// Returns false with an empty message for null input, and false with an error message if
        /// anything throws. It returns true when parsing finishes, including when there is no
        /// Transactions root and no counter changes.
        /// </summary>
        public bool ParseResults(string results, ref string message)
        {
            bool success = true;
            message = string.Empty;
            try
            {
                if (results == null)
                {
                    success = false;
                    bool rslt = success;
                    return rslt;
                }

                // Load the XML information into a XmlDocument
                XmlDocument xd = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the input are not
                // fetched while loading.
                xd.XmlResolver = null;
                xd.LoadXml(results);

                // Get the Transactions node and read each count from it.
                XmlNode licTransaction = xd.SelectSingleNode("Transactions");
                // SelectSingleNode on the document matches only a root element named Transactions,
                // so a differently named root leaves every counter untouched.
                if (licTransaction != null)
                {
                    XmlNode xn;
                    //orders
                    xn = licTransaction.SelectSingleNode("orders");
                    if (xn != null)
                        this.TotalOrders = Utils.ConvertTo<int>(xn.InnerText);
                    xn = licTransaction.SelectSingleNode("customers");
                    if (xn != null)
                        this.TotalCustomers = Utils.ConvertTo<int>(xn.InnerText);
                    xn = licTransaction.SelectSingleNode("todaysOrders");
                    if (xn != null)
                        this.TodaysOrders = Utils.ConvertTo<int>(xn.InnerText);
                    xn = licTransaction.SelectSingleNode("yesterdaysOrders");
                    if (xn != null)
                        this.YesterdaysOrders = Utils.ConvertTo<int>(xn.InnerText);
                    xn = licTransaction.SelectSingleNode("recentOrders");
                    if (xn != null)
                        this.RecentOrders = Utils.ConvertTo<int>(xn.InnerText);
                    xn = licTransaction.SelectSingleNode("upcomingRenewals");
                    if (xn != null)
                        this.UpcomingRenewals = Utils.ConvertTo<int>(xn.InnerText);
                    xn = licTransaction.SelectSingleNode("activatedUncompleted");
                    if (xn != null)
                        this._nonActivatedOrders = Utils.ConvertTo<int>(xn.InnerText);
                    xn = licTransaction.SelectSingleNode("recentActivations");
                    if (xn != null)
                        this._recentActivations = Utils.ConvertTo<int>(xn.InnerText);
                    xn = licTransaction.SelectSingleNode("recentDeactivations");
                    if (xn != null)
                        this._recentDeactivations = Utils.ConvertTo<int>(xn.InnerText);
                }
            }
            catch (System.Exception e)
            {
                // Ignore and return false
                success = false;
                // The message joins the innermost exception's text with the entire raw input, so a
                // large or sensitive payload ends up in the message.
                message = e.GetBaseException().Message + " : " + results;
            }
            return success;
        }
    }
    
}
