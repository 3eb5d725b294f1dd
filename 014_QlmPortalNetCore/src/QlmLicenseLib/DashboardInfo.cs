/*
 * Parses an XML reply from the server into dashboard counters held in this partial class; each
 * counter starts at -1 so a caller can tell a value the reply did not supply from a real zero.
 * ParseResults loads the text into an XmlDocument, finds the root node named by MsgAnalyticsInfo,
 * and sets each counter whose child node is present, leaving the rest untouched. The properties
 * are plain get/set wrappers over those fields, so they can be read after parsing or set directly.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using QlmUtils;

namespace QlmLicenseLib
{
	/// <summary>Contains information retrieved from the server to use for analytics and a news feed.</summary>
	[ProgId("Bratelor.DashboardInfo")]
	[Guid("B2A74779-F74C-4355-81F6-5E914BCE446D")]
	[ComVisible(true)]
	public partial class DashboardInfo : IDashboardInfo
	{
		#region Methods
		/// <summary>Parse the xml results file.  Used internally by the component.</summary>
		public bool ParseResults(string results, ref string message)
		{
			// Stays true unless an exception is caught, so a null reply or a missing root node
			// still returns true with no counter changed.
			var returnValue = true;

			// Cleared first so a caller reusing the same variable never sees an earlier error.
			message = string.Empty;
			try
			{
                if (results != null)
                {
                    // Setting XmlResolver to null stops the parser from resolving external
                    // entities or DTDs named in the reply.
                    var doc = new XmlDocument { XmlResolver = null };
                    doc.LoadXml(results);
                    var rootNode = doc.SelectSingleNode(MsgAnalyticsInfo);
                    if (rootNode != null)
                    {

                        // Each counter is optional and read on its own. Convert.ToInt32 on text
                        // such as "abc" or an empty string throws, which jumps to the catch and
                        // skips the remaining nodes, but counters already set keep their new
                        // values.
                        var node = rootNode.SelectSingleNode(MsgTotalOrders);
                        if (node != null)
                            TotalOrders = Convert.ToInt32(node.InnerText);

                        node = rootNode.SelectSingleNode(MsgTotalCustomers);
                        if (node != null)
                            TotalCustomers = Convert.ToInt32(node.InnerText);

                        node = rootNode.SelectSingleNode(MsgTodaysOrders);
                        if (node != null)
                            TodaysOrders = Convert.ToInt32(node.InnerText);

                        node = rootNode.SelectSingleNode(MsgYesterdaysOrders);
                        if (node != null)
                            YesterdaysOrders = Convert.ToInt32(node.InnerText);

                        node = rootNode.SelectSingleNode(MsgUpcomingRenewals);
                        if (node != null)
                            UpcomingRenewals = Convert.ToInt32(node.InnerText);

                        node = rootNode.SelectSingleNode(MsgRecentOrders);
                        if (node != null)
                            RecentOrders = Convert.ToInt32(node.InnerText);

                        node = rootNode.SelectSingleNode(MsgNonActivatedOrders);
                        if (node != null)
                            NonActivatedOrders = Convert.ToInt32(node.InnerText);

                        node = rootNode.SelectSingleNode(MsgRecentActivations);
                        if (node != null)
                            RecentActivations = Convert.ToInt32(node.InnerText);

                        node = rootNode.SelectSingleNode(MsgRecentDeactivations);
                        if (node != null)
                            RecentDeactivations = Convert.ToInt32(node.InnerText);
                    }
                }
			}
			catch (Exception ex)
			{
				returnValue = false;
				// The message combines the resource text, the exception text and the raw reply,
				// for example after a FormatException from a non-numeric TotalOrders node.
				message = string.Format(Resources.Res_ErrorReleasingKey, ex.Message, results);
			}
			return returnValue;
		}
		#endregion

		#region Declarations
		/// <summary>
		/// -1 marks a counter not yet received from the server.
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
		private List<QlmNewsArticle> news = new List<QlmNewsArticle>();
		#endregion

		#region Properties

		/// <summary>The total number of orders.</summary>
		public int TotalOrders
		{
			get { return totalOrders; }
			set { totalOrders = value; }
		}
		/// <summary>The total number of customers.</summary>
		public int TotalCustomers
		{
			get { return totalCustomers; }
			set { totalCustomers = value; }
		}
		/// <summary>Number of orders today.</summary>
		public int TodaysOrders
		{
			get { return todaysOrders; }
			set { todaysOrders = value; }
		}
		/// <summary>Number of orders yesterday.</summary>
		public int YesterdaysOrders
		{
			get { return yesterdaysOrders; }
			set { yesterdaysOrders = value; }
		}
		/// <summary>Number of orders in the last 3 days.</summary>
		public int RecentOrders
		{
			get { return recentOrders; }
			set { recentOrders = value; }
		}
		/// <summary>Number of upcoming maintenance renewals.</summary>
		public int UpcomingRenewals
		{
			get { return upcomingRenewals; }
			set { upcomingRenewals = value; }
		}
		/// <summary>Number of orders that have not been activated.</summary>
		public int NonActivatedOrders
		{
			get { return nonActivatedOrders; }
			set { nonActivatedOrders = value; }
		}
		/// <summary>Recent computers that were activated.</summary>
		public int RecentActivations
		{
			get { return recentActivations; }
			set { recentActivations = value; }
		}
		/// <summary>Recent activations that were deactivated.</summary>
		public int RecentDeactivations
		{
			get { return recentDeactivations; }
			set { recentDeactivations = value; }
		}
		#endregion
	}
}
