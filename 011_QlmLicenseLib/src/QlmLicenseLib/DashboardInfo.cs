/*
 * Holds nine integer counters for an order and activation dashboard and fills them from an XML
 * reply string. ParseResults loads the string, finds one container element, then reads each
 * counter from its own child element and converts the text with Int32.Parse. A counter whose
 * element is absent keeps its prior value, which starts at -1, so an unreported figure stays
 * distinct from a reported zero. Any failure while loading or converting is caught and becomes a
 * false return plus an error message, while counters assigned before the failure keep their new
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// The class is exposed to COM under a fixed GUID and ProgId, so COM clients that create it by
    /// either of these depend on them staying the same.
    /// </summary>
    [ComVisible(true)]
    [Guid("B2A74779-F74C-4355-81F6-5E914BCE446D")]
    [ProgId("Bratelor.DashboardInfo")]
    public class DashboardInfo : IDashboardInfo
    {
        /// <summary>
        /// Each counter property wraps its backing field with no validation, so any integer,
        /// including negatives, can be stored.
        /// </summary>
        public int TotalOrders
        {
            get
            {
                return totalOrders;
            }
            set
            {
                totalOrders = value;
            }
        }

        public int TotalCustomers
        {
            get
            {
                return totalCustomers;
            }
            set
            {
                totalCustomers = value;
            }
        }

        public int TodaysOrders
        {
            get
            {
                return todaysOrders;
            }
            set
            {
                todaysOrders = value;
            }
        }

        public int YesterdaysOrders
        {
            get
            {
                return yesterdaysOrders;
            }
            set
            {
                yesterdaysOrders = value;
            }
        }

        public int RecentOrders
        {
            get
            {
                return recentOrders;
            }
            set
            {
                recentOrders = value;
            }
        }

        public int UpcomingRenewals
        {
            get
            {
                return upcomingRenewals;
            }
            set
            {
                upcomingRenewals = value;
            }
        }

        public int NonActivatedOrders
        {
            get
            {
                return nonActivatedOrders;
            }
            set
            {
                nonActivatedOrders = value;
            }
        }

        public int RecentActivations
        {
            get
            {
                return recentActivations;
            }
            set
            {
                recentActivations = value;
            }
        }

        public int RecentDeactivations
        {
            get
            {
                return recentDeactivations;
            }
            set
            {
                recentDeactivations = value;
            }
        }

        /// <summary>
        /// Returns false for null input, with an empty message, and for any exception, with a
        /// filled message. Returns true otherwise, including when the container element is missing
        /// and no counter changes.
        /// </summary>
        public bool ParseResults(string results, ref string message)
        {
            XmlNode r = null;
            XmlNode setValue = null;
            var _r = true;
            // Cleared first so that a null input or a success never hands back text left over from
            // an earlier call.
            message = String.Empty;
            try
            {
                if(results == null)
                {
                    _r = false;
                    return _r;
                }
                var aliases = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities that the
                // reply refers to.
                aliases.XmlResolver = null;
                aliases.LoadXml(results);
                // If the container element is missing, every counter is skipped and the method
                // still returns true.
                r = aliases.SelectSingleNode(StringTable.Lookup(124518));
                if (r != null)
                {
                    // Each lookup below follows one pattern: a missing child leaves its counter
                    // unchanged, and a present child must hold integer text. For example, "42"
                    // sets TotalOrders to 42, while "abc" or "99999999999" throws FormatException
                    // or OverflowException and goes to the catch, leaving later counters
                    // untouched.
                    setValue = r.SelectSingleNode(StringTable.Lookup(124480));
                    var setCustomValue = setValue != null;
                    if (setCustomValue)
                    {
                        TotalOrders = Int32.Parse(setValue.InnerText);
                    }
                    setValue = r.SelectSingleNode(StringTable.Lookup(122213));
                    var setCustomValue1 = setValue != null;
                    if (setCustomValue1)
                    {
                        TotalCustomers = Int32.Parse(setValue.InnerText);
                    }
                    setValue = r.SelectSingleNode(StringTable.Lookup(122230));
                    var setCustomValue2 = setValue != null;
                    if (setCustomValue2)
                    {
                        TodaysOrders = Int32.Parse(setValue.InnerText);
                    }
                    setValue = r.SelectSingleNode(StringTable.Lookup(122233));
                    var setCustomValue3 = setValue != null;
                    if (setCustomValue3)
                    {
                        YesterdaysOrders = Int32.Parse(setValue.InnerText);
                    }
                    setValue = r.SelectSingleNode(StringTable.Lookup(122184));
                    var setCustomValue4 = setValue != null;
                    if (setCustomValue4)
                    {
                        RecentOrders = Int32.Parse(setValue.InnerText);
                    }
                    setValue = r.SelectSingleNode(StringTable.Lookup(122151));
                    var setCustomValue5 = setValue != null;
                    if (setCustomValue5)
                    {
                        UpcomingRenewals = Int32.Parse(setValue.InnerText);
                    }
                    setValue = r.SelectSingleNode(StringTable.Lookup(122154));
                    var foundNode = setValue != null;
                    if (foundNode)
                    {
                        // These three assign the backing fields directly rather than going through
                        // the properties; with the current plain setters the result is the same.
                        nonActivatedOrders = Int32.Parse(setValue.InnerText);
                    }
                    setValue = r.SelectSingleNode(StringTable.Lookup(122119));
                    var setCustomValue6 = setValue != null;
                    if (setCustomValue6)
                    {
                        recentActivations = Int32.Parse(setValue.InnerText);
                    }
                    setValue = r.SelectSingleNode(StringTable.Lookup(122133));
                    var setCustomValue7 = setValue != null;
                    if (setCustomValue7)
                    {
                        recentDeactivations = Int32.Parse(setValue.InnerText);
                    }
                }
            }
            catch (Exception ex)
            {
                // The message combines a value taken from the exception with the raw reply text,
                // so the caller sees which input failed.
                _r = false;
                message = ErrorFormatter.aent(StaticHolder407.awmm(), Holder108.afdh(ex), results);
            }
            return _r;
        }

        /// <summary>
        /// Every counter starts at -1 until a reply supplies its element.
        /// </summary>
        private int totalOrders = -1;
        private int totalCustomers = -1;
        private int todaysOrders = -1;
        private int yesterdaysOrders = -1;
        private int recentOrders = -1;
        private int upcomingRenewals = -1;
        private int nonActivatedOrders = -1;
        private int recentActivations = -1;
        private int recentDeactivations = -1;

        private List<QlmNewsArticle> newsArticles = new List<QlmNewsArticle>();
    }


}
