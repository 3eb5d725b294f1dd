/*
 * Holds a set of dashboard counters as integer properties and fills them from a text response
 * passed to ParseResults. ParseResults loads the text into an XML document and looks up one result
 * node. For each counter it reads a child of that node, converts its text to an integer and
 * assigns only the counters whose node is present. Counters start at -1 and keep their earlier
 * value when their node is absent, because nothing resets them between calls. The class is exposed
 * to COM under a fixed ProgId and Guid.
 */
using System;
using System.Collections.Generic;

namespace QlmLicenseLib
{
    /// <summary>
    /// The ProgId and Guid identify this class to COM clients, so changing either one breaks
    /// clients and registrations that use the old values.
    /// </summary>
    [System.Runtime.InteropServices.ProgId("Bratelor.DashboardInfo")]
    [System.Runtime.InteropServices.Guid("B2A74779-F74C-4355-81F6-5E914BCE446D")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class DashboardInfo : IDashboardInfo
    {
        /// <summary>
        /// Each counter starts at -1 so a caller can tell a count that no response has supplied
        /// from a real count of zero. ParseResults never sets these fields back to -1.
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
        private List<QlmNewsArticle> newsArticles = [];

        #region Dashboard
        /// <summary>
        /// The counter properties store and return values with no checks, so any value a caller or
        /// ParseResults assigns is kept as it is, including negative ones.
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
        #endregion

        /// <summary>
        /// Parses the dashboard results
        /// </summary>
        /// <returns></returns>
        public bool ParseResults(string results, ref string message)
        {
            bool functionReturnValue = true;
            // The message is cleared first so that it is empty on every return except the
            // exception path, including the null-input and missing-result-node returns.
            message = string.Empty;

            try
            {
                // A null input returns false without changing any counter or setting a message.
                if (results == null)
                {
                    functionReturnValue = false;
                    return functionReturnValue;
                }

                var xmlDoc = XmlDocumentFactory.viy();
                SingletonHolder018.ynq(xmlDoc, null);
                XmlDocumentLoader2.xct(xmlDoc, results);

                var resultNode = XmlNodeSelector2.xne(xmlDoc, StringTable.uza(19483));
                var foundResult = resultNode != null;
                // When the result node is absent, the method still returns true and leaves every
                // counter unchanged. A true return therefore does not mean that any value was
                // read.
                if (!foundResult)
                {
                    return functionReturnValue;
                }

                //Dashboard
                var tranResult = XmlNodeSelector2.xne(resultNode, StringTable.uza(19673));
                // Every counter follows the same pattern: look up a child of the result node, and
                // only if it is found, convert its text with IntParser2.vuu and assign it. For
                // example, a response that carries only the first two children sets TotalOrders
                // and TotalCustomers and leaves the other seven counters at their previous values.
                if (tranResult != null)
                {
                    TotalOrders = IntParser2.vuu(NodeTextReader.wrw(tranResult));
                }

                tranResult = XmlNodeSelector2.xne(resultNode, StringTable.uza(19640));
                if (tranResult != null)
                {
                    TotalCustomers = IntParser2.vuu(NodeTextReader.wrw(tranResult));
                }

                tranResult = XmlNodeSelector2.xne(resultNode, StringTable.uza(20121));
                if (tranResult != null)
                {
                    TodaysOrders = IntParser2.vuu(NodeTextReader.wrw(tranResult));
                }

                tranResult = XmlNodeSelector2.xne(resultNode, StringTable.uza(20100));
                if (tranResult != null)
                {
                    YesterdaysOrders = IntParser2.vuu(NodeTextReader.wrw(tranResult));
                }

                tranResult = XmlNodeSelector2.xne(resultNode, StringTable.uza(28804));
                if (tranResult != null)
                {
                    RecentOrders = IntParser2.vuu(NodeTextReader.wrw(tranResult));
                }

                tranResult = XmlNodeSelector2.xne(resultNode, StringTable.uza(29527));
                if (tranResult != null)
                {
                    UpcomingRenewals = IntParser2.vuu(NodeTextReader.wrw(tranResult));
                }

                tranResult = XmlNodeSelector2.xne(resultNode, StringTable.uza(29484));
                if (tranResult != null)
                {
                    NonActivatedOrders = IntParser2.vuu(NodeTextReader.wrw(tranResult));
                }

                tranResult = XmlNodeSelector2.xne(resultNode, StringTable.uza(29329));
                if (tranResult != null)
                {
                    RecentActivations = IntParser2.vuu(NodeTextReader.wrw(tranResult));
                }

                tranResult = XmlNodeSelector2.xne(resultNode, StringTable.uza(30038));
                if (tranResult != null)
                {
                    RecentDeactivations = IntParser2.vuu(NodeTextReader.wrw(tranResult));
                }
            }
            catch (Exception ex)
            {
                // Counters assigned before the failing step keep their new values, so after a
                // false return the object may hold a mix of new and old counts. The message
                // combines the text from ErrorMessageResources.abtr, the formatted exception and
                // the raw input.
                functionReturnValue = false;
                message = MessageFormatter4.vxo(ErrorMessageResources.abtr(), ExceptionFormatter.viw(ex), results);
            }

            return functionReturnValue;
        }
    }
}
