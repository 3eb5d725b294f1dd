/*
 * Keeps a list of user groups in memory, each kept as a row of an Affiliates table, and moves that
 * list between the SQL table, XML files, compressed dataset strings and an audit trail. The load
 * methods fill m_userGroups from XML, from the table or from a dataset string. The find, edit and
 * save methods then work on that list. TransferAffiliatesToDb writes it back: it inserts groups
 * the table lacks, deletes flagged ones and updates changed ones, using AreDifferent both to
 * decide and to build the audit text. LoadFromXmlDocument clears the list before reading, while
 * LoadFromDb and LoadFromDataSet append to whatever it already holds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

using QlmAgentServiceCore;
using QlmAuditTrailServiceLib;
using QlmServerHelper;
using CalneLio;
using CalneLio.AffiliatesDsTableAdapters;
using CalneLio.EventLogDsTableAdapters;

namespace QlmServerUtils
{
	public partial class QlmUserGroupMgr
	{
		/// <summary>
		/// Used as the source and category of the event-log rows this class writes.
		/// </summary>
		private const string m_className = "QlmUserGroupMgr";

		/// <summary>
		/// Supplies the SQL connection string. It may be null, and then every adapter, including
		/// the one in the instance LogEvent, keeps the connection string it was built with.
		/// </summary>
		private QlmServerHelper.QlmContext m_qlmContext;
		/// <summary>
		/// The in-memory groups shared by the load, find, edit, save and transfer methods. The
		/// field is never reassigned, so the list handed out by UserGroups stays the one the
		/// manager works on.
		/// </summary>
		private List<QlmUserGroup> m_userGroups = new List<QlmUserGroup>();
		/// <summary>
		/// Stays MinValue until a load succeeds. LoadFromDb, LoadFromDataSet and
		/// LoadFromXmlDocument set it to the current UTC time.
		/// </summary>
		private DateTime m_LastUpdate = DateTime.MinValue;

		public DateTime LastUpdate { get => this.m_LastUpdate; set => this.m_LastUpdate = value; }

		/// <summary>
		/// Bit mask tested by both LogEvent overloads: an event is written only when every bit of
		/// its type value is also set here. It is static, so one value is shared by all instances
		/// in the process, and each constructor given a context overwrites it.
		/// </summary>
		public static int loggingLevel = 3;

		public QlmUserGroupMgr(QlmServerHelper.QlmContext qlmContext)
		{
			m_qlmContext = qlmContext;

			// Only a non-null context replaces the shared logging level. A null context leaves
			// whatever an earlier instance set.
			if (qlmContext != null)
			{
				QlmUserGroupMgr.loggingLevel = QlmUserGroupMgr.GetLoggingLevel(qlmContext);
			}
		}

		/// <summary>
		/// Reads every row of the table and returns them inside a new DataSet. Returns null when
		/// the table is empty. Exceptions from the query are not caught here.
		/// </summary>
		public DataSet DbGetAllAfilliates()
		{
			DataSet ds = null;

			AffiliatesTableAdapter usersGroupAdapter = new AffiliatesTableAdapter();
			// The same pattern appears in every database method: with no context, or an empty
			// connection string, the adapter keeps its built-in connection string.
			if (m_qlmContext != null)
			{
				if (!String.IsNullOrEmpty(m_qlmContext.SqlDbConnectionString))
				{
					usersGroupAdapter.Connection.ConnectionString = m_qlmContext.SqlDbConnectionString;
				}
			}

			AffiliatesDs.AffiliatesDataTable udt = usersGroupAdapter.GetData();
			if (udt.Rows.Count > 0)
			{
				ds = new DataSet();

				// The rows are copied into an array because DataSet.Merge takes a DataRow[].
				// Merging into the empty set adds a matching table and copies the rows into it, so
				// the returned set holds one table with every row.
				DataRow[] drs = new DataRow[udt.Rows.Count];

				int i = 0;
				foreach (DataRow dr in udt.Rows)
				{
					drs[i++] = dr;
				}
				ds.Merge(drs);

				return ds;
			}
			else
			{
				// An empty table logs event 80 at Information level, subject to loggingLevel. The
				// method then falls through to return null.
				LogEvent(m_className, 80, QlmApp.EventType.Information, m_className, "", "No StockItems in list!");
			}

			return null;
		}

        /// <summary>
        /// Calls the adapter's ResetNumKeysIssues command with the configured connection and
        /// returns true only when it returns a count above zero. A zero count gives false, and
        /// exceptions propagate to the caller.
        /// </summary>
        public bool ResetNumKeysIssues()
        {
            AffiliatesTableAdapter usersGroupAdapter = new AffiliatesTableAdapter();
            if (m_qlmContext != null)
            {
                if (!String.IsNullOrEmpty(m_qlmContext.SqlDbConnectionString))
                {
                    usersGroupAdapter.Connection.ConnectionString = m_qlmContext.SqlDbConnectionString;
                }
            }

			return usersGroupAdapter.ResetNumKeysIssues() > 0;
        }

		/// <summary>
		/// Builds one group from the first table row whose AffiliateID matches the trimmed
		/// argument. A null or empty argument returns null without querying, as does a query that
		/// finds no row.
		/// </summary>
		public QlmUserGroup DbFindAffiliate(string affiliateID)
		{
			QlmUserGroup affiliate = null;
            if (String.IsNullOrEmpty(affiliateID)) return affiliate;

			affiliateID = affiliateID.Trim();

			AffiliatesTableAdapter usersGroupAdapter = new AffiliatesTableAdapter();
			if (m_qlmContext != null)
			{
				if (!String.IsNullOrEmpty(m_qlmContext.SqlDbConnectionString))
				{
					usersGroupAdapter.Connection.ConnectionString = m_qlmContext.SqlDbConnectionString;
				}
			}

			AffiliatesDs.AffiliatesDataTable affiliateTable = usersGroupAdapter.GetDataByAffiliateID(affiliateID);
			if (affiliateTable.Rows.Count > 0)
			{
				AffiliatesDs.AffiliatesRow affiliateRow = (AffiliatesDs.AffiliatesRow)affiliateTable.Rows[0];

				// Defaults used when a column is null: NumKeysIssued becomes 1000, NumKeysAllowed
				// becomes -1, AllowanceNumDays becomes 365 and Enabled becomes true. AllowBatch,
				// AllowTimeTrial and KeysNeverExpire become false, and Search and Owner become
				// empty.
				long numKeysIssued = 1000L;
				if (!affiliateRow.IsNumKeysIssuedNull()) numKeysIssued = affiliateRow.NumKeysIssued;

				long numKeysAllowed = -1L;
				if (!affiliateRow.IsNumKeysAllowedNull()) numKeysAllowed = affiliateRow.NumKeysAllowed;

				DateTime dateBlockedUntil = DateTime.MinValue;
				if (!affiliateRow.IsDateBlockedUtcNull()) dateBlockedUntil = affiliateRow.DateBlockedUtc;

				long allowanceNumDays = 365L;
				if (!affiliateRow.IsAllowanceNumDaysNull()) allowanceNumDays = affiliateRow.AllowanceNumDays;

				bool allowBatch = false;
				if (!affiliateRow.IsAllowBatchNull()) allowBatch = affiliateRow.AllowBatch;

				bool allowTimeTrial = false;
				if (!affiliateRow.IsAllowTimeTrialNull()) allowTimeTrial = affiliateRow.AllowTimeTrial;

				bool enabled = true;
				if (!affiliateRow.IsEnabledNull()) enabled = affiliateRow.Enabled;

				bool keysNeverExpire = false;
				if (!affiliateRow.IsKeysNeverExpireNull()) keysNeverExpire = affiliateRow.KeysNeverExpire;

				string search = string.Empty;
				if (!affiliateRow.IsSearchNull()) search = affiliateRow.Search;

				string owner = string.Empty;
				if (!affiliateRow.IsOwnerNull()) owner = affiliateRow.Owner;


				// AffiliateID fills both of the first two string parameters. For booleans, the
				// form "IsXNull() || X" reads a null column as true and "!IsXNull() && X" reads it
				// as false. So a null AllowOverrides gives true and a null AllowLongKeys gives
				// false. Null integer permissions and version limits become -1, null per-kind key
				// counters become 0, ManualMode becomes 0 and CountryCode becomes empty.
				affiliate = new QlmUserGroup(m_qlmContext, affiliateRow.AffiliateID, affiliateRow.AffiliateID,
                    affiliateRow.IsAllowConcurrentUsersNull() ? -1 : affiliateRow.AllowConcurrentUsers,
                    affiliateRow.IsAllowDongleUsersNull() ? -1 : affiliateRow.AllowDongleUsers,
                    affiliateRow.IsAllowInternetUsersNull() ? -1 : affiliateRow.AllowInternetUsers,
                    affiliateRow.IsManualModeNull() ? 0 : affiliateRow.ManualMode,
                    affiliateRow.IsCountryCodeNull() ? string.Empty : affiliateRow.CountryCode,
					affiliateRow.IsAllowOverridesNull() ||  //Allow Overrides
					affiliateRow.AllowOverrides,
					affiliateRow.IsAllowKeysToAllUsersNull() || //Allow Keys To All Users
					affiliateRow.AllowKeysToAllUsers,
					affiliateRow.IsAllowDisplayOfKeyNumNull() || affiliateRow.AllowDisplayOfKeyNum,
					!affiliateRow.IsAllowDisplayOfAdvKeyDetailsNull() && affiliateRow.AllowDisplayOfAdvKeyDetails,
					affiliateRow.IsAllowKeyReactivationNull() || affiliateRow.AllowKeyReactivation,
					affiliateRow.IsAllowManualModeNull() || affiliateRow.AllowManualMode,
					affiliateRow.IsUseServerTimeForModulesNull() || affiliateRow.UseServerTimeForModules,
					!affiliateRow.IsAllowLongKeysNull() && affiliateRow.AllowLongKeys,
					affiliateRow.IsAllowKeyDeletionNull() || affiliateRow.AllowKeyDeletion,
					numKeysIssued,
					affiliateRow.IsAllowRemotingNull() || affiliateRow.AllowRemoting,
					numKeysAllowed,
					affiliateRow.IsAllowUpgradesNull() || affiliateRow.AllowUpgrades,
					affiliateRow.IsAllowRenewalsNull() || affiliateRow.AllowRenewals,
					allowanceNumDays,
					!affiliateRow.IsAllowCustomExpiryNull() && affiliateRow.AllowCustomExpiry,
					allowBatch,
					allowTimeTrial,
					keysNeverExpire,
					enabled,
					search,
					owner,
					affiliateRow.IsAllowCartDeleteOrderNull() ? -1 : affiliateRow.AllowCartDeleteOrder,
					affiliateRow.IsAllowEditOrderNull() ? -1 : affiliateRow.AllowEditOrder,
					affiliateRow.IsAllowKeyOverwriteInventoryNull() ? -1 : affiliateRow.AllowKeyOverwriteInventory,
					affiliateRow.IsAllowKeyOverwriteShippingNull() ? -1 : affiliateRow.AllowKeyOverwriteShipping,
					affiliateRow.IsAllowRefundOrderNull() ? -1 : affiliateRow.AllowRefundOrder,
					affiliateRow.IsAllowValidateOrderNull() ? -1 : affiliateRow.AllowValidateOrder,
					affiliateRow.IsAllowEmailNotificationsNull() || affiliateRow.AllowEmailNotifications,
					affiliateRow.IsAllowReportsNull() || affiliateRow.AllowReports,
					affiliateRow.IsAllowOrderHistoryNull() || affiliateRow.AllowOrderHistory,
					affiliateRow.IsDateBlockedUtcNull() ? DateTime.MinValue : affiliateRow.DateBlockedUtc,
					affiliateRow.IsMinAppVersionNull() ? -1 : affiliateRow.MinAppVersion,
					affiliateRow.IsMaxAppVersionNull() ? -1 : affiliateRow.MaxAppVersion,
					affiliateRow.IsNumKeysIssuedForgeNull() ? 0 : affiliateRow.NumKeysIssuedForge,
					affiliateRow.IsNumKeysIssuedSentinelRmsNull() ? 0 : affiliateRow.NumKeysIssuedSentinelRms,
					affiliateRow.IsNumKeysIssuedTimeTrialNull() ? 0 : affiliateRow.NumKeysIssuedTimeTrial,
					!affiliateRow.IsAllowDynamicExpirationFromLicenseActivationNull() && affiliateRow.AllowDynamicExpirationFromLicenseActivation,
					!affiliateRow.IsAllowLimitedActivationNull() && affiliateRow.AllowLimitedActivation,
					!affiliateRow.IsAllowLicenseFileReactivationNull() && affiliateRow.AllowLicenseFileReactivation,
					!affiliateRow.IsAllowQlmLibReactivationNull() && affiliateRow.AllowQlmLibReactivation
					);

				// The built group gets the same connection string, so any database work it does
				// later targets the database it was read from.
				if (m_qlmContext != null)
				{
					if (!String.IsNullOrEmpty(m_qlmContext.SqlDbConnectionString))
					{
						affiliate.SqlDbConnectionString = m_qlmContext.SqlDbConnectionString;
					}
				}
			}

            return affiliate;
        }

		/// <summary>
		/// Returns the AffiliateID of the first row linked to the customer number, or an empty
		/// string. A negative customerID skips the query entirely, while 0 is still looked up.
		/// </summary>
		public string DbFindAffiliate(int customerID)
		{
			string affiliateID = string.Empty;

			AffiliatesTableAdapter usersGroupAdapter = new AffiliatesTableAdapter();
			if (m_qlmContext != null)
			{
				if (!String.IsNullOrEmpty(m_qlmContext.SqlDbConnectionString))
				{
					usersGroupAdapter.Connection.ConnectionString = m_qlmContext.SqlDbConnectionString;
				}
			}

			if (customerID >= 0)
			{
				AffiliatesDs.AffiliatesDataTable affiliateTable =
					usersGroupAdapter.GetDataByCustomerNum(customerID);

				if (affiliateTable != null && affiliateTable.Rows.Count > 0)
				{
					return ((AffiliatesDs.AffiliatesRow)affiliateTable.Rows[0]).AffiliateID;
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Removes every row through the adapter's DeleteAllAffiliates command. The in-memory list
		/// is left untouched.
		/// </summary>
		public void DbDeleteAllAffiliates()
		{
			AffiliatesTableAdapter usersGroupAdapter = new AffiliatesTableAdapter();
			if (m_qlmContext != null)
			{
				if (!String.IsNullOrEmpty(m_qlmContext.SqlDbConnectionString))
				{
					usersGroupAdapter.Connection.ConnectionString = m_qlmContext.SqlDbConnectionString;
				}
			}

			usersGroupAdapter.DeleteAllAffiliates();
		}

		public int DbGetNextAffiliateID()
		{
			AffiliatesTableAdapter usersGroupAdapter = new AffiliatesTableAdapter();
			if (m_qlmContext != null)
			{
				if (!String.IsNullOrEmpty(m_qlmContext.SqlDbConnectionString))
				{
					usersGroupAdapter.Connection.ConnectionString = m_qlmContext.SqlDbConnectionString;
				}
			}

			// Convert.ToString turns a null or DBNull scalar into an empty string, which makes the
			// method return 0. Otherwise the text is parsed and incremented, so "41" gives 42.
			// Text that is not an integer makes Convert.ToInt32 throw, and that exception is not
			// caught here.
			string id = Convert.ToString(usersGroupAdapter.GetNextAffiliateID());
			if (id.Length > 0)
			{
				return Convert.ToInt32(id) + 1;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Inserts one row built from the group and returns the adapter's Insert result.
		/// TransferAffiliatesToDb treats a result of 1 as success before auditing. The first two
		/// values are the trimmed AffiliateID, and a null AffiliateID throws before any database
		/// call.
		/// </summary>
		public int DbAddUserGroup(QlmUserGroup affiliate)
		{
			AffiliatesTableAdapter affiliatesAdapter = new AffiliatesTableAdapter();
			if (m_qlmContext != null)
			{
				if (!String.IsNullOrEmpty(m_qlmContext.SqlDbConnectionString))
				{
					affiliatesAdapter.Connection.ConnectionString = m_qlmContext.SqlDbConnectionString;
				}
			}

			return affiliatesAdapter.Insert(
				affiliate.AffiliateID.Trim(),
				affiliate.AffiliateID.Trim(),
				(int)affiliate.AllowConcurrentUsers,
				(int)affiliate.AllowDongleUsers,
				(int)affiliate.AllowInternetUsers,
				(int)affiliate.ManualMode,
				affiliate.CountryCode,
				affiliate.AllowOverrides,
				affiliate.AllowKeysToAllUsers,
				affiliate.AllowDisplayOfKeyNum,
				affiliate.AllowDisplayOfAdvKeyDetails,
				affiliate.AllowKeyReactivation,
				affiliate.AllowManualMode,
				affiliate.UseServerTimeForModules,
				affiliate.AllowLongKeys,
				affiliate.AllowKeyDeletion,
				(int)affiliate.NumKeysIssued,
				affiliate.AllowRemoting,
				(int)affiliate.NumKeysAllowed,
				affiliate.AllowUpgrades,
				affiliate.AllowRenewals,
				(int)affiliate.AllowanceNumDays,
				affiliate.AllowCustomExpiry,
				affiliate.AllowBatch,
				affiliate.AllowTimeTrial,
				affiliate.KeysNeverExpire,
				affiliate.Enabled,
				affiliate.Search,
				affiliate.Owner,
				(int)affiliate.AllowCartDeleteOrder,
				(int)affiliate.AllowEditOrder,
				(int)affiliate.AllowKeyOverwriteInventory,
				(int)affiliate.AllowKeyOverwriteShipping,
				(int)affiliate.AllowRefundOrder,
				(int)affiliate.AllowValidateOrder,
				affiliate.AllowEmailNotifications,
				affiliate.AllowReports,
				affiliate.AllowOrderHistory,
				affiliate.DateBlockedUtc,
				(int)affiliate.MinAppVersion,
				affiliate.MaxAppVersion,
				affiliate.AllowDynamicExpirationFromLicenseActivation,
				affiliate.AllowLimitedActivation,
				affiliate.AllowLicenseFileReactivation,
				affiliate.AllowQlmLibReactivation
				);
		}

		/// <summary>
		/// Writes the group's values into its table row, with the untrimmed AffiliateID as the
		/// final argument. Any exception, including a null group or ID, is logged as event 85 at
		/// Information level and swallowed, so the caller gets no signal of failure.
		/// </summary>
		public void DbUpdateUserGroup(QlmUserGroup affiliate)
		{
			try
            {
 				AffiliatesTableAdapter affiliatesAdapter = new AffiliatesTableAdapter();
				if (m_qlmContext != null)
				{
					if (!String.IsNullOrEmpty(m_qlmContext.SqlDbConnectionString))
					{
						affiliatesAdapter.Connection.ConnectionString = m_qlmContext.SqlDbConnectionString;
					}
				}

                affiliatesAdapter.Update(
					affiliate.AffiliateID.Trim(),
					affiliate.AffiliateID.Trim(),
					(int)affiliate.AllowConcurrentUsers,
					(int)affiliate.AllowDongleUsers,
					(int)affiliate.AllowInternetUsers,
					(int)affiliate.ManualMode,
					affiliate.CountryCode,
					affiliate.AllowOverrides,
					affiliate.AllowKeysToAllUsers,
					affiliate.AllowDisplayOfKeyNum,
					affiliate.AllowDisplayOfAdvKeyDetails,
					affiliate.AllowManualMode,
					affiliate.UseServerTimeForModules,
					affiliate.AllowLongKeys,
					affiliate.AllowKeyDeletion,
					(int)affiliate.NumKeysIssued,
					affiliate.AllowRemoting,
					(int)affiliate.NumKeysAllowed,
					affiliate.AllowUpgrades,
					affiliate.AllowRenewals,
					(int)affiliate.AllowanceNumDays,
					affiliate.AllowCustomExpiry,
					affiliate.AllowKeyReactivation,
					affiliate.AllowBatch,
					affiliate.AllowTimeTrial,
					affiliate.KeysNeverExpire,
					affiliate.Enabled,
					affiliate.Search,
					affiliate.Owner,
					(int)affiliate.AllowCartDeleteOrder,
					(int)affiliate.AllowEditOrder,
					(int)affiliate.AllowKeyOverwriteInventory,
					(int)affiliate.AllowKeyOverwriteShipping,
					(int)affiliate.AllowRefundOrder,
					(int)affiliate.AllowValidateOrder,
					affiliate.AllowEmailNotifications,
					affiliate.AllowReports,
					affiliate.AllowOrderHistory,
					affiliate.DateBlockedUtc,
					(int)affiliate.MinAppVersion,
					affiliate.MaxAppVersion,
					affiliate.AllowDynamicExpirationFromLicenseActivation,
					affiliate.AllowLimitedActivation,
					affiliate.AllowLicenseFileReactivation,
					affiliate.AllowQlmLibReactivation,
					affiliate.AffiliateID);
            }
			catch (Exception ex)
			{
				LogEvent(m_className, 85, QlmApp.EventType.Information, "Error Updating Affiliate", "", ex.ToString());
			}
		}

		/// <summary>
		/// Compares a group with a table row field by field. For each field that differs it appends
		/// "[Name] was: databaseValue, now: groupValue" to sb. Returns true when at least one field
		/// differs, and leaves sb untouched and returns false otherwise. sb must be non-null
		/// whenever a difference exists.
		/// </summary>
		public bool AreDifferent(QlmUserGroup affiliate, AffiliatesDs.AffiliatesRow drow, StringBuilder sb)
		{
			bool changed = false;

			// A local function that captures both sb and changed, so each call records the text
			// and sets the result in one step.
			void AppendDifference(string name, object newValue, object databaseValue)
			{
				sb.Append($"{name} was: {databaseValue}, now: {newValue}");
				changed = true;
			}

			// Null numeric columns count as -1 in this comparison, so a group value of -1 matches
			// a null column. For example, NumKeysAllowed 5 against a null column appends
			// "[NumKeysAllowed] was: -1, now: 5".
			if (affiliate.AllowanceNumDays != (drow.IsAllowanceNumDaysNull() ? -1 : drow.AllowanceNumDays))
			{
				AppendDifference("[AllowanceNumDays]", affiliate.AllowanceNumDays, drow.IsAllowanceNumDaysNull() ? -1 : drow.AllowanceNumDays);
			}

			if (affiliate.AllowConcurrentUsers != (drow.IsAllowConcurrentUsersNull() ? -1 : drow.AllowConcurrentUsers))
			{
				AppendDifference("[AllowConcurrentUsers]", affiliate.AllowConcurrentUsers, drow.IsAllowConcurrentUsersNull() ? -1 : drow.AllowConcurrentUsers);
			}

			if (affiliate.AllowDongleUsers != (drow.IsAllowDongleUsersNull() ? -1 : drow.AllowDongleUsers))
			{
				AppendDifference("[AllowDongleUsers]", affiliate.AllowDongleUsers, drow.IsAllowDongleUsersNull() ? -1 : drow.AllowDongleUsers);
			}

			if (affiliate.AllowInternetUsers != (drow.IsAllowInternetUsersNull() ? -1 : drow.AllowInternetUsers))
			{
				AppendDifference("[AllowInternetUsers]", affiliate.AllowInternetUsers, drow.IsAllowInternetUsersNull() ? -1 : drow.AllowInternetUsers);
			}

			// A null string column compares as an empty string. The != operator on strings is
			// ordinal and case-sensitive, so "us" against "US" counts as a difference.
			if (affiliate.CountryCode != (drow.IsCountryCodeNull() ? string.Empty : drow.CountryCode))
			{
				AppendDifference("[CountryCode]", affiliate.CountryCode, drow.IsCountryCodeNull() ? string.Empty : drow.CountryCode);
			}

			// For each boolean column, the expression used here decides how null reads. "IsXNull()
			// || X" treats null as true, so a group value of true matches it, while "!IsXNull() &&
			// X" treats null as false.
			if (affiliate.AllowOverrides != (drow.IsAllowOverridesNull() || drow.AllowOverrides))
			{
				AppendDifference("[AllowOverrides]", affiliate.AllowOverrides, drow.IsAllowOverridesNull() || drow.AllowOverrides);
			}

			if (affiliate.AllowKeysToAllUsers != (drow.IsAllowKeysToAllUsersNull() || drow.AllowKeysToAllUsers))
			{
				AppendDifference("[AllowKeysToAllUsers]", affiliate.AllowKeysToAllUsers, drow.IsAllowKeysToAllUsersNull() || drow.AllowKeysToAllUsers);
			}

			if (affiliate.AllowDisplayOfKeyNum != (drow.IsAllowDisplayOfKeyNumNull() || drow.AllowDisplayOfKeyNum))
			{
				AppendDifference("[AllowDisplayOfKeyNum]", affiliate.AllowDisplayOfKeyNum, drow.IsAllowDisplayOfKeyNumNull() || drow.AllowDisplayOfKeyNum);
			}

			if (affiliate.AllowDisplayOfAdvKeyDetails != (!drow.IsAllowDisplayOfAdvKeyDetailsNull() && drow.AllowDisplayOfAdvKeyDetails))
			{
				AppendDifference("[AllowDisplayOfAdvKeyDetails]", affiliate.AllowDisplayOfAdvKeyDetails, !drow.IsAllowDisplayOfAdvKeyDetailsNull() && drow.AllowDisplayOfAdvKeyDetails);
			}

			if (affiliate.AllowManualMode != (drow.IsAllowManualModeNull() || drow.AllowManualMode))
			{
				AppendDifference("[AllowManualMode]", affiliate.AllowManualMode, drow.IsAllowManualModeNull() || drow.AllowManualMode);
			}

			if (affiliate.UseServerTimeForModules != (drow.IsUseServerTimeForModulesNull() || drow.UseServerTimeForModules))
			{
				AppendDifference("[UseServerTimeForModules]", affiliate.UseServerTimeForModules, drow.IsUseServerTimeForModulesNull() || drow.UseServerTimeForModules);
			}

			if (affiliate.AllowLongKeys != (!drow.IsAllowLongKeysNull() && drow.AllowLongKeys))
			{
				AppendDifference("[AllowLongKeys]", affiliate.AllowLongKeys, !drow.IsAllowLongKeysNull() && drow.AllowLongKeys);
			}

			if (affiliate.AllowKeyDeletion != (drow.IsAllowKeyDeletionNull() || drow.AllowKeyDeletion))
			{
				AppendDifference("[AllowKeyDeletion]", affiliate.AllowKeyDeletion, drow.IsAllowKeyDeletionNull() || drow.AllowKeyDeletion);
			}

			if (affiliate.NumKeysIssued != (drow.IsNumKeysIssuedNull() ? -1 : drow.NumKeysIssued))
			{
				AppendDifference("[NumKeysIssued]", affiliate.NumKeysIssued, drow.IsNumKeysIssuedNull() ? -1 : drow.NumKeysIssued);
			}

			if (affiliate.AllowRemoting != (drow.IsAllowRemotingNull() || drow.AllowRemoting))
			{
				AppendDifference("[AllowRemoting]", affiliate.AllowRemoting, drow.IsAllowRemotingNull() || drow.AllowRemoting);
			}

			if (affiliate.NumKeysAllowed != (drow.IsNumKeysAllowedNull() ? -1 : drow.NumKeysAllowed))
			{
				AppendDifference("[NumKeysAllowed]", affiliate.NumKeysAllowed, drow.IsNumKeysAllowedNull() ? -1 : drow.NumKeysAllowed);
			}

			if (affiliate.AllowUpgrades != (drow.IsAllowUpgradesNull() || drow.AllowUpgrades))
			{
				AppendDifference("[AllowUpgrades]", affiliate.AllowUpgrades, drow.IsAllowUpgradesNull() || drow.AllowUpgrades);
			}

			if (affiliate.AllowRenewals != (drow.IsAllowRenewalsNull() || drow.AllowRenewals))
			{
				AppendDifference("[AllowRenewals]", affiliate.AllowRenewals, drow.IsAllowRenewalsNull() || drow.AllowRenewals);
			}

			if (affiliate.KeysNeverExpire != (!drow.IsKeysNeverExpireNull() && drow.KeysNeverExpire))
			{
				AppendDifference("[KeysNeverExpire]", affiliate.KeysNeverExpire, !drow.IsKeysNeverExpireNull() && drow.KeysNeverExpire);
			}

			if (affiliate.AllowCustomExpiry != (!drow.IsAllowCustomExpiryNull() && drow.AllowCustomExpiry))
			{
				AppendDifference("[AllowCustomExpiry]", affiliate.AllowCustomExpiry, !drow.IsAllowCustomExpiryNull() && drow.AllowCustomExpiry);
			}

			if (affiliate.AllowKeyReactivation != (drow.IsAllowKeyReactivationNull() || drow.AllowKeyReactivation))
			{
				AppendDifference("[AllowKeyReactivation]", affiliate.AllowKeyReactivation, drow.IsAllowKeyReactivationNull() || drow.AllowKeyReactivation);
			}

			if (affiliate.AllowBatch != (!drow.IsAllowBatchNull() && drow.AllowBatch))
			{
				AppendDifference("[AllowBatch]", affiliate.AllowBatch, !drow.IsAllowBatchNull() && drow.AllowBatch);
			}

			// Here a null AllowTimeTrial column reads as true, so a group holding false against a
			// null column records a difference.
			if (affiliate.AllowTimeTrial != (drow.IsAllowTimeTrialNull() || drow.AllowTimeTrial))
			{
				AppendDifference("[AllowTimeTrial]", affiliate.AllowTimeTrial, drow.IsAllowTimeTrialNull() || drow.AllowTimeTrial);
			}

			if (affiliate.Enabled != (drow.IsEnabledNull() || drow.Enabled))
			{
				AppendDifference("[Enabled]", affiliate.Enabled, drow.IsEnabledNull() || drow.Enabled);
			}

			if (affiliate.Search != (drow.IsSearchNull() ? string.Empty : drow.Search))
			{
				AppendDifference("[Search]", affiliate.Search, drow.IsSearchNull() ? string.Empty : drow.Search);
			}

			if (affiliate.Owner != (drow.IsOwnerNull() ? string.Empty : drow.Owner))
			{
				AppendDifference("[Owner]", affiliate.Owner, drow.IsOwnerNull() ? string.Empty : drow.Owner);
			}

			if (affiliate.AllowCartDeleteOrder != (drow.IsAllowCartDeleteOrderNull() ? -1 : drow.AllowCartDeleteOrder))
			{
				AppendDifference("[AllowCartDeleteOrder]", affiliate.AllowCartDeleteOrder, drow.IsAllowCartDeleteOrderNull() ? -1 : drow.AllowCartDeleteOrder);
			}

			if (affiliate.AllowEditOrder != (drow.IsAllowEditOrderNull() ? -1 : drow.AllowEditOrder))
			{
				AppendDifference("[AllowEditOrder]", affiliate.AllowEditOrder, drow.IsAllowEditOrderNull() ? -1 : drow.AllowEditOrder);
			}

			if (affiliate.AllowKeyOverwriteInventory != (drow.IsAllowKeyOverwriteInventoryNull() ? -1 : drow.AllowKeyOverwriteInventory))
			{
				AppendDifference("[AllowKeyOverwriteInventory]", affiliate.AllowKeyOverwriteInventory, drow.IsAllowKeyOverwriteInventoryNull() ? -1 : drow.AllowKeyOverwriteInventory);
			}

			if (affiliate.AllowKeyOverwriteShipping != (drow.IsAllowKeyOverwriteShippingNull() ? -1 : drow.AllowKeyOverwriteShipping))
			{
				AppendDifference("[AllowKeyOverwriteShipping]", affiliate.AllowKeyOverwriteShipping, drow.IsAllowKeyOverwriteShippingNull() ? -1 : drow.AllowKeyOverwriteShipping);
			}

			if (affiliate.AllowRefundOrder != (drow.IsAllowRefundOrderNull() ? -1 : drow.AllowRefundOrder))
			{
				AppendDifference("[AllowRefundOrder]", affiliate.AllowRefundOrder, drow.IsAllowRefundOrderNull() ? -1 : drow.AllowRefundOrder);
			}

			if (affiliate.AllowValidateOrder != (drow.IsAllowValidateOrderNull() ? -1 : drow.AllowValidateOrder))
			{
				AppendDifference("[AllowValidateOrder]", affiliate.AllowValidateOrder, drow.IsAllowValidateOrderNull() ? -1 : drow.AllowValidateOrder);
			}

			if (affiliate.AllowEmailNotifications != (drow.IsAllowEmailNotificationsNull() || drow.AllowEmailNotifications))
			{
				AppendDifference("[AllowEmailNotifications]", affiliate.AllowEmailNotifications, drow.IsAllowEmailNotificationsNull() || drow.AllowEmailNotifications);
			}

			if (affiliate.AllowReports != (drow.IsAllowReportsNull() || drow.AllowReports))
			{
				AppendDifference("[AllowReports]", affiliate.AllowReports, drow.IsAllowReportsNull() || drow.AllowReports);
			}

			if (affiliate.AllowOrderHistory != (drow.IsAllowOrderHistoryNull() || drow.AllowOrderHistory))
			{
				AppendDifference("[AllowOrderHistory]", affiliate.AllowOrderHistory, drow.IsAllowOrderHistoryNull() || drow.AllowOrderHistory);
			}

			// DateTime values compare exactly, down to the tick, and a null column counts as
			// DateTime.MinValue.
			if (affiliate.DateBlockedUtc != (drow.IsDateBlockedUtcNull() ? DateTime.MinValue : drow.DateBlockedUtc))
			{
				AppendDifference("[DateBlockedUtc]", affiliate.DateBlockedUtc, drow.IsDateBlockedUtcNull() ? DateTime.MinValue : drow.DateBlockedUtc);
			}

			if (affiliate.MinAppVersion != (drow.IsMinAppVersionNull() ? -1 : drow.MinAppVersion))
			{
				AppendDifference("[MinAppVersion]", affiliate.MinAppVersion, drow.IsMinAppVersionNull() ? -1 : drow.MinAppVersion);
			}

			if (affiliate.MaxAppVersion != (drow.IsMaxAppVersionNull() ? -1 : drow.MaxAppVersion))
			{
				AppendDifference("[MaxAppVersion]", affiliate.MaxAppVersion, drow.IsMaxAppVersionNull() ? -1 : drow.MaxAppVersion);
			}

			if (affiliate.AllowDynamicExpirationFromLicenseActivation != (!drow.IsAllowDynamicExpirationFromLicenseActivationNull() && drow.AllowDynamicExpirationFromLicenseActivation))
			{
				AppendDifference("[AllowDynamicExpirationFromLicenseActivation]", affiliate.AllowDynamicExpirationFromLicenseActivation, !drow.IsAllowDynamicExpirationFromLicenseActivationNull() && drow.AllowDynamicExpirationFromLicenseActivation);
			}

			if (affiliate.AllowLimitedActivation != (!drow.IsAllowLimitedActivationNull() && drow.AllowLimitedActivation))
			{
				AppendDifference("[AllowLimitedActivation]", affiliate.AllowLimitedActivation, !drow.IsAllowLimitedActivationNull() && drow.AllowLimitedActivation);
			}

			if (affiliate.AllowLicenseFileReactivation != (!drow.IsAllowLicenseFileReactivationNull() && drow.AllowLicenseFileReactivation))
			{
				AppendDifference("[AllowLicenseFileReactivation]", affiliate.AllowLicenseFileReactivation, !drow.IsAllowLicenseFileReactivationNull() && drow.AllowLicenseFileReactivation);
			}

			if (affiliate.AllowQlmLibReactivation != (!drow.IsAllowQlmLibReactivationNull() && drow.AllowQlmLibReactivation))
			{
				AppendDifference("[AllowQlmLibReactivation]", affiliate.AllowQlmLibReactivation, !drow.IsAllowQlmLibReactivationNull() && drow.AllowQlmLibReactivation);
			}

			// The identity compared is OldAffiliateID when one is set, otherwise AffiliateID, both
			// trimmed, against the trimmed row ID. A mismatch here alone is enough to make the
			// method return true.
			string affiliateID = String.IsNullOrEmpty(affiliate.OldAffiliateID) ? affiliate.AffiliateID.Trim() : affiliate.OldAffiliateID.Trim();
			if (affiliateID != drow.AffiliateID.Trim())
			{
				AppendDifference("[AffiliateID]", affiliateID, drow.AffiliateID.Trim());
			}

			return changed;
		}

		/// <summary>
		/// Pushes each in-memory group to the table, building a fresh adapter and doing one lookup
		/// per group. Each insert, delete or update that happens is recorded through
		/// LogAffiliateAudit. Database exceptions are not caught, so a failure stops the loop with
		/// earlier groups already written.
		/// </summary>
		public void TransferAffiliatesToDb(QlmAuditTrailMgr auditTrailMgr)
		{
			foreach (QlmUserGroup affiliate in m_userGroups)
			{
				AffiliatesTableAdapter adapter = new AffiliatesTableAdapter();
				if (m_qlmContext != null)
				{
					if (!String.IsNullOrEmpty(m_qlmContext.SqlDbConnectionString))
					{
						adapter.Connection.ConnectionString = m_qlmContext.SqlDbConnectionString;
					}
				}

				AffiliatesDs.AffiliatesRow arow = null;
				// The lookup uses the current, untrimmed AffiliateID, not OldAffiliateID.
				AffiliatesDs.AffiliatesDataTable adt = adapter.GetDataByAffiliateID(affiliate.AffiliateID);
				if (adt != null && adt.Rows.Count > 0)
				{
					arow = (AffiliatesDs.AffiliatesRow)adt.Rows[0];
				}
				else
				{
					// A group with no matching row is inserted and then skipped by continue, so
					// neither the delete branch nor the update branch runs for it in this pass.
					// The audit entry is written only when Insert returns exactly 1.
					if (arow == null)
					{
						// new affiliate
						if (DbAddUserGroup(affiliate) == 1)
							LogAffiliateAudit(
								auditTrailMgr,
								m_qlmContext, "Added new affiliate: [AffiliateID: " + affiliate.AffiliateID,
								QlmAuditTrailMgr.EAuditTrailIdentifier.Server_UserGroup_Added);

						continue;
					}
				}

				if (affiliate.Deleted == true)
				{
					// A flagged group that still has a row is deleted by its current ID. It is
					// audited only when exactly one row is reported deleted.
					if (adapter.DeleteAffiliate(affiliate.AffiliateID) == 1)
						LogAffiliateAudit(
							auditTrailMgr,
							m_qlmContext, "Deleted the affiliate with the following AffiliateID: " + affiliate.AffiliateID,
							QlmAuditTrailMgr.EAuditTrailIdentifier.Server_UserGroup_Removed);
				}
				else
				{
					// The old ID wins when present, matching the identity rule in AreDifferent.
					string affiliateID = string.Empty;
					if (String.IsNullOrEmpty(affiliate.OldAffiliateID))
						affiliateID = affiliate.AffiliateID.Trim();
					else
						affiliateID = affiliate.OldAffiliateID.Trim();

					int allowanceNumDays = (int)affiliate.AllowanceNumDays;
					StringBuilder sb = new StringBuilder();
					// The update runs only when AreDifferent finds a change, so an unchanged group
					// causes no write and no audit entry. The StringBuilder then carries the list
					// of changes into the audit message.
					if (AreDifferent(affiliate, arow, sb) == true)
					{
						// The leading two arguments take affiliateID, which is the old ID when one
						// is set, and the trailing argument is the current trimmed ID.
						// AllowanceNumDays is narrowed to int first and then widened to long for
						// this call.
						adapter.Update(
							affiliateID,
							affiliateID,
							(int)affiliate.AllowConcurrentUsers,
							(int)affiliate.AllowDongleUsers,
							(int)affiliate.AllowInternetUsers,
							affiliate.CountryCode,
							affiliate.AllowOverrides,
							affiliate.AllowKeysToAllUsers,
							affiliate.AllowDisplayOfKeyNum,
							affiliate.AllowDisplayOfAdvKeyDetails,
							affiliate.AllowManualMode,
							affiliate.UseServerTimeForModules,
							affiliate.AllowLongKeys,
							affiliate.AllowKeyDeletion,
							(int)affiliate.NumKeysIssued,
							affiliate.AllowRemoting,
							(int)affiliate.NumKeysAllowed,
							affiliate.AllowUpgrades,
							affiliate.AllowRenewals,
							(long)allowanceNumDays,
							affiliate.AllowCustomExpiry,
							affiliate.AllowKeyReactivation,
							affiliate.AllowBatch,
							affiliate.AllowTimeTrial,
							affiliate.KeysNeverExpire,
							affiliate.Enabled,
							affiliate.Search,
							affiliate.Owner,
							(int)affiliate.AllowCartDeleteOrder,
							(int)affiliate.AllowEditOrder,
							(int)affiliate.AllowKeyOverwriteInventory,
							(int)affiliate.AllowKeyOverwriteShipping,
							(int)affiliate.AllowRefundOrder,
							(int)affiliate.AllowValidateOrder,
							affiliate.AllowEmailNotifications,
							affiliate.AllowReports,
							affiliate.AllowOrderHistory,
							affiliate.DateBlockedUtc,
							(int)affiliate.MinAppVersion,
							affiliate.MaxAppVersion,
							affiliate.AllowDynamicExpirationFromLicenseActivation,
							affiliate.AllowLimitedActivation,
							affiliate.AllowLicenseFileReactivation,
							affiliate.AllowQlmLibReactivation,
							affiliate.AffiliateID.Trim());

						LogAffiliateAudit(
							auditTrailMgr,
							m_qlmContext, sb.ToString(),
							QlmAuditTrailMgr.EAuditTrailIdentifier.Server_UserGroup_Modified);
					}
				}
			}
		}

		public bool AffiliateIDExistsInXml(string affiliateID)
		{
			// True when a group with exactly this ID is in memory. It relies on FindAffiliateByID,
			// so the match is case-sensitive and the argument is not trimmed.
			return (m_userGroups != null && this.FindAffiliateByID(affiliateID) != null) ? true : false;
		}

		/// <summary>
		/// Returns the first number, counting up from 1, that no in-memory group uses as its ID.
		/// GetWebSiteAffiliateBase returns an empty prefix, so the candidates are "1", "2" and so
		/// on, and the initial "UG000001" is always replaced before use. For example, if groups "1"
		/// and "2" exist, the loop tries "1", then "2", then returns "3". A group named "01" does
		/// not block "1".
		/// </summary>
		public string GenerateAffiliateID()
		{
			int i = 1;
			string userGroupId = "UG000001";

			do
			{
				userGroupId = (GetWebSiteAffiliateBase() + i.ToString());
				if (!AffiliateIDExistsInXml(userGroupId)) break;
				i++;
			}
			while (true);

			return userGroupId;
		}

		/// <summary>
		/// Appends without checking for duplicates. If two groups share an ID, FindAffiliate
		/// returns the one added first.
		/// </summary>
		public void AddAffiliate(QlmUserGroup affiliate)
		{
			m_userGroups.Add(affiliate);
		}

		public void DeleteAffiliate(QlmUserGroup affiliate)
		{
			// Removes the first entry that is equal by the type's Equals. No database row changes,
			// and because the group is no longer in the list, TransferAffiliatesToDb will not
			// delete its row either; only the Deleted flag does that.
			m_userGroups.Remove(affiliate);
		}

		/// <summary>
		/// Returns the live list rather than a copy, so callers that add or remove entries change
		/// the manager's state directly.
		/// </summary>
		public List<QlmUserGroup> UserGroups
		{
			get { return m_userGroups; }
		}

		/// <summary>
		/// Builds a new list on each read. It keeps groups that are editable, not deleted, and
		/// whose ID differs from the default group ID, compared case-insensitively. The list is
		/// new, but the group objects in it are the same instances held by the manager.
		/// </summary>
		public List<QlmUserGroup> EditableUserGroups
		{
			get
			{
				List<QlmUserGroup> editableUserGroups = new List<QlmUserGroup>();
				foreach (QlmUserGroup affiliate in m_userGroups)
				{
					if (affiliate.IsEditable == true)
					{
						if (affiliate.Deleted == false)
						{
							if (string.Compare(affiliate.AffiliateID, QlmLicenseLibrary.QlmConstants.DefaultUserGroupID, true) != 0)
							{
								editableUserGroups.Add(affiliate);
							}
						}
					}
				}

				return editableUserGroups;
			}
		}

		public bool LoadFromXmlContent(string xmlContent)
		{
			bool retVal = false;

			try
			{
				// An empty string returns false without parsing. A null string throws here, and
				// the catch logs it and returns false.
				if (xmlContent.Length == 0) return false;
				XmlDocument doc = new XmlDocument();
				// Clearing the resolver stops XmlDocument from fetching external DTDs or entities
				// referenced by the content.
				doc.XmlResolver = null;
				doc.LoadXml(xmlContent);

				retVal = LoadFromXmlDocument(doc);
			}
			catch (Exception ex)
			{
				QlmApp.Application.LogThisEx(ex, 25, "Exception loading UserGroups");
			}

			return retVal;
		}

		/// <summary>
		/// Loads groups from a file path. A missing file returns false without logging anything.
		/// Parse or read failures are logged with code 30 and also return false.
		/// </summary>
		public bool LoadFromXml(string filename)
		{
			bool retVal = false;

			try
			{
				if (File.Exists(filename) == false) return false;

				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(filename);

				retVal = LoadFromXmlDocument(doc);
			}
			catch (Exception ex)
			{
				QlmApp.Application.LogThisEx(ex, 30, "Exception loading UserGroups from file");
			}

			return retVal;
		}

		/// <summary>
		/// Appends one group per table row to the existing list without clearing it first. A row
		/// whose ID is already in memory therefore gets a second entry.
		/// </summary>
		public bool LoadFromDb()
		{
			bool retVal = false;

			try
			{
				AffiliatesTableAdapter affiliatesAdapter = new AffiliatesTableAdapter();
				if (m_qlmContext != null)
				{
					if (!String.IsNullOrEmpty(m_qlmContext.SqlDbConnectionString))
					{
						affiliatesAdapter.Connection.ConnectionString = m_qlmContext.SqlDbConnectionString;
					}
				}

				AffiliatesDs.AffiliatesDataTable adt = affiliatesAdapter.GetData();
				// An empty table logs event 80 and returns false, leaving LastUpdate unchanged.
				// Query failures are logged with code 70 and also return false.
				if (adt.Rows.Count > 0)
				{
					foreach (DataRow dr in adt.Rows)
					{
						LoadAffiliateFromDataRow(dr);
					}

					m_LastUpdate = DateTime.UtcNow;
					retVal = true;
				}
				else
				{
					LogEvent(m_className + ".LoadFromDb", 80, QlmApp.EventType.Information, m_className + ".LoadFromDb", "", "No Key Index List!");
				}
			}
			catch (Exception ex)
			{
				QlmApp.Application.LogThisEx(ex, "Exception loading Key Index from Db", 70, m_className + ".LoadFromDb");
			}

			return retVal;
		}

		/// <summary>
		/// Decodes the string with QlmSerializableHelper and appends a group for each row of the
		/// first table, without clearing the list.
		/// </summary>
		public bool LoadFromDataSet(string dataset)
		{
			bool retVal = false;

			try
			{
				DataSet ds = QlmSerializableHelper.FromCompressedXmlString(dataset);
				if (ds != null)
				{
					if (ds.Tables.Count > 0)
					{
						foreach (DataRow drow in ds.Tables[0].Rows)
						{
							LoadAffiliateFromDataRow(drow);
						}
					}
				}

				// This is reached even when decoding yields null or a set with no tables. In those
				// cases the method still returns true and stamps LastUpdate, and only an exception
				// returns false. The log message on failure includes the whole input string.
				retVal = true;

				m_LastUpdate = DateTime.UtcNow;
			}
			catch (Exception ex)
			{
				QlmApp.Application.LogThisEx(ex, "Exception loading Key Index from dataset: " + dataset, 60, m_className + ".LoadFromDataSet");
			}

			return retVal;
		}

		/// <summary>
		/// Builds a group from a row by column name, tolerating missing columns. It marks the group
		/// editable, appends it to the list and returns it. If construction throws, the exception
		/// is logged with code 65 and null is returned with nothing added.
		/// </summary>
		private QlmUserGroup LoadAffiliateFromDataRow(DataRow drow)
		{
			QlmUserGroup affiliate = null;
			try
			{
				// Reads through the GetData helpers, so an absent, null or wrongly typed column
				// gives -1, false, an empty string or MinValue. For example, a null Enabled column
				// yields false here. MaxAppVersion is read as Int64 and then narrowed to int.
				string affiliateID = GetDataString(drow, "AffiliateID").Trim();

				affiliate = new QlmUserGroup(
						m_qlmContext,
						affiliateID,
						affiliateID,
						GetDataInt64(drow, "AllowConcurrentUsers"),
						GetDataInt64(drow, "AllowDongleUsers"),
						GetDataInt64(drow, "AllowInternetUsers"),
						GetDataInt64(drow, "ManualMode"),
						GetDataString(drow, "CountryCode"),
						GetDataBoolean(drow, "AllowOverrides"),
						GetDataBoolean(drow, "AllowKeysToAllUsers"),
						GetDataBoolean(drow, "AllowDisplayOfKeyNum"),
						GetDataBoolean(drow, "AllowDisplayOfAdvKeyDetails"),
						GetDataBoolean(drow, "AllowKeyReactivation"),
						GetDataBoolean(drow, "AllowManualMode"),
						GetDataBoolean(drow, "UseServerTimeForModules"),
						GetDataBoolean(drow, "AllowLongKeys"),
						GetDataBoolean(drow, "AllowKeyDeletion"),
						GetDataInt64(drow, "NumKeysIssued"),
						GetDataBoolean(drow, "AllowRemoting"),
						GetDataInt64(drow, "NumKeysAllowed"),
						GetDataBoolean(drow, "AllowUpgrades"),
						GetDataBoolean(drow, "AllowRenewals"),
						GetDataInt64(drow, "AllowanceNumDays"),
						GetDataBoolean(drow, "AllowCustomExpiry"),
						GetDataBoolean(drow, "AllowBatch"),
						GetDataBoolean(drow, "AllowTimeTrial"),
						GetDataBoolean(drow, "KeysNeverExpire"),
						GetDataBoolean(drow, "Enabled"),
						GetDataString(drow, "Search"),
						GetDataString(drow, "Owner"),
						GetDataInt64(drow, "AllowCartDeleteOrder"),
						GetDataInt64(drow, "AllowEditOrder"),
						GetDataInt64(drow, "AllowKeyOverwriteInventory"),
						GetDataInt64(drow, "AllowKeyOverwriteShipping"),
						GetDataInt64(drow, "AllowRefundOrder"),
						GetDataInt64(drow, "AllowValidateOrder"),
						GetDataBoolean(drow, "AllowEmailNotifications"),
						GetDataBoolean(drow, "AllowReports"),
						GetDataBoolean(drow, "AllowOrderHistory"),
						GetDataDateTime(drow, "DateBlockedUtc"),
						GetDataInt64(drow, "MinAppVersion"),
						(int)GetDataInt64(drow, "MaxAppVersion"),
						GetDataInt64(drow, "NumKeysIssuedForge"),
						GetDataInt64(drow, "NumKeysIssuedSentinelRms"),
						GetDataInt64(drow, "NumKeysIssuedTimeTrial"),
						GetDataBoolean(drow, "AllowDynamicExpirationFromLicenseActivation"),
						GetDataBoolean(drow, "AllowLimitedActivation"),
						GetDataBoolean(drow, "AllowLicenseFileReactivation"),
						GetDataBoolean(drow, "AllowQlmLibReactivation")
						);

				// Rows from the database or a dataset are always marked editable. These sources
				// carry no IsEditable, Deleted or OldAffiliateID values, so the last two keep
				// whatever the constructor sets.
				affiliate.IsEditable = true;

				m_userGroups.Add(affiliate);
			}
			catch (Exception ex)
			{
				QlmApp.Application.LogThisEx(ex, "Exception", 65, m_className + ".LoadAffiliateFromDataRow");
			}

			return affiliate;
		}

		/// <summary>
		/// Replaces the list with one group per /Affiliates/Affiliate element. On success it
		/// returns true and stamps LastUpdate.
		/// </summary>
		public bool LoadFromXmlDocument(XmlDocument doc)
		{
			bool retVal = false;

			try
			{
				// The list is cleared before reading. If a later element fails, the groups read
				// before it stay in the list, the method returns false, and LastUpdate is left
				// unchanged.
				m_userGroups.Clear();

				foreach (XmlNode node in doc.SelectNodes("/Affiliates/Affiliate"))
				{
					// AffiliateID and Name are required. If either attribute is absent, the
					// indexer returns null and .Value throws, which aborts the whole load through
					// the catch.
					string affiliateID = node.Attributes["AffiliateID"].Value;
					string name = node.Attributes["Name"].Value;
					string oldAffiliateID = QlmXmlHelper.GetAttributeString(node, "OldAffiliateID", "");
					bool isEditable = QlmXmlHelper.GetAttributeBool(node, "IsEditable", true);
					bool deleted = QlmXmlHelper.GetAttributeBool(node, "Deleted", false);

					// Each optional attribute has its own default. Absent AllowInternetUsers and
					// NumKeysIssued become 1000 and AllowanceNumDays becomes 365. Most permission
					// booleans default to true, but AllowBatch, AllowTimeTrial, KeysNeverExpire
					// and the four activation flags default to false. Integer permissions and
					// MinAppVersion default to -1, and per-kind key counters default to 0.
					long allowConcurrentUsers = QlmXmlHelper.GetAttributeInt(node, "AllowConcurrentUsers", -1);
					long allowDongleUsers = QlmXmlHelper.GetAttributeInt(node, "AllowDongleUsers", -1);
					long allowInternetUsers = QlmXmlHelper.GetAttributeInt(node, "AllowInternetUsers", 1000);
					long manualMode = QlmXmlHelper.GetAttributeInt(node, "ManualMode", 0);
					string countryCode = QlmXmlHelper.GetAttributeString(node, "CountryCode", string.Empty);
					bool allowOverrides = QlmXmlHelper.GetAttributeBool(node, "AllowOverrides", true);
					bool allowKeysToAllUsers = QlmXmlHelper.GetAttributeBool(node, "AllowKeysToAllUsers", true);
					bool allowDisplayOfKeyNum = QlmXmlHelper.GetAttributeBool(node, "AllowDisplayOfKeyNum", true);
					bool allowDisplayOfAdvKeyDetails = QlmXmlHelper.GetAttributeBool(node, "AllowDisplayOfAdvKeyDetails", true);
					bool allowKeyReactivation = QlmXmlHelper.GetAttributeBool(node, "AllowKeyReactivation", true);
					bool allowManualMode = QlmXmlHelper.GetAttributeBool(node, "AllowManualMode", true);
					bool useServerTimeForModules = QlmXmlHelper.GetAttributeBool(node, "UseServerTimeForModules", true);
					bool allowLongKeys = QlmXmlHelper.GetAttributeBool(node, "AllowLongKeys", true);
					bool allowKeyDeletion = QlmXmlHelper.GetAttributeBool(node, "AllowKeyDeletion", true);
					long numKeysIssued = QlmXmlHelper.GetAttributeInt(node, "NumKeysIssued", 1000);
					bool allowRemoting = QlmXmlHelper.GetAttributeBool(node, "AllowRemoting", true);
					long numKeysAllowed = QlmXmlHelper.GetAttributeInt(node, "NumKeysAllowed", -1);
					bool allowUpgrades = QlmXmlHelper.GetAttributeBool(node, "AllowUpgrades", true);
					bool allowRenewals = QlmXmlHelper.GetAttributeBool(node, "AllowRenewals", true);
					long allowanceNumDays = QlmXmlHelper.GetAttributeInt(node, "AllowanceNumDays", 365);
					bool allowCustomExpiry = QlmXmlHelper.GetAttributeBool(node, "AllowCustomExpiry", true);
					bool allowBatch = QlmXmlHelper.GetAttributeBool(node, "AllowBatch", false);
					bool allowTimeTrial = QlmXmlHelper.GetAttributeBool(node, "AllowTimeTrial", false);
					bool keysNeverExpire = QlmXmlHelper.GetAttributeBool(node, "KeysNeverExpire", false);
					bool enabled = QlmXmlHelper.GetAttributeBool(node, "Enabled", true);
					string search = QlmXmlHelper.GetAttributeString(node, "Search", string.Empty);
					string owner = QlmXmlHelper.GetAttributeString(node, "Owner", string.Empty);
					long allowCartDeleteOrder = QlmXmlHelper.GetAttributeInt(node, "AllowCartDeleteOrder", -1);
					long allowEditOrder = QlmXmlHelper.GetAttributeInt(node, "AllowEditOrder", -1);
					long allowKeyOverwriteInventory = QlmXmlHelper.GetAttributeInt(node, "AllowKeyOverwriteInventory", -1);
					long allowKeyOverwriteShipping = QlmXmlHelper.GetAttributeInt(node, "AllowKeyOverwriteShipping", -1);
					long allowRefundOrder = QlmXmlHelper.GetAttributeInt(node, "AllowRefundOrder", -1);
					long allowValidateOrder = QlmXmlHelper.GetAttributeInt(node, "AllowValidateOrder", -1);
					bool allowEmailNotifications = QlmXmlHelper.GetAttributeBool(node, "AllowEmailNotifications", true);
					bool allowReports = QlmXmlHelper.GetAttributeBool(node, "AllowReports", true);
					bool allowOrderHistory = QlmXmlHelper.GetAttributeBool(node, "AllowOrderHistory", true);
					long minAppVersion = QlmXmlHelper.GetAttributeInt(node, "MinAppVersion", -1);
					long numKeysIssuedForge = QlmXmlHelper.GetAttributeInt(node, "NumKeysIssuedForge", 0);
					long numKeysIssuedSentinelRms = QlmXmlHelper.GetAttributeInt(node, "NumKeysIssuedSentinelRms", 0);
					long numKeysIssuedTimeTrial = QlmXmlHelper.GetAttributeInt(node, "NumKeysIssuedTimeTrial", 0);
					bool allowDynamicExpiration = QlmXmlHelper.GetAttributeBool(node, "AllowDynamicExpirationFromLicenseActivation", false);
					bool allowLimitedActivation = QlmXmlHelper.GetAttributeBool(node, "AllowLimitedActivation", false);
					bool allowLicenseFileReactivation = QlmXmlHelper.GetAttributeBool(node, "AllowLicenseFileReactivation", false);
					bool allowQlmLibReactivation = QlmXmlHelper.GetAttributeBool(node, "AllowQlmLibReactivation", false);

					DateTime dateBlockedUtc = DateTime.MinValue;
					string dateBlocked = QlmXmlHelper.GetAttributeString(node, "DateBlockedUtc", "");
					// The "s" pattern is the sortable yyyy-MM-ddTHH:mm:ss form, the same one
					// SaveToXml writes. Text in any other shape fails to parse and silently leaves
					// MinValue.
					if (!String.IsNullOrEmpty(dateBlocked))
					{
						try
						{
							dateBlockedUtc = DateTime.ParseExact(dateBlocked, "s", CultureInfo.InvariantCulture);
						}
						catch
						{
						}
					}

					// MaxAppVersion is held as int, unlike the other numeric attributes, which are
					// read into long.
					int maxAppVersion = QlmXmlHelper.GetAttributeInt(node, "MaxAppVersion", -1);

					QlmUserGroup affiliate = new QlmUserGroup(
						m_qlmContext,
						affiliateID,
						name,
						allowConcurrentUsers,
						allowDongleUsers,
						allowInternetUsers,
						manualMode,
						countryCode,
						allowOverrides,
						allowKeysToAllUsers,
						allowDisplayOfKeyNum,
						allowDisplayOfAdvKeyDetails,
						allowKeyReactivation,
						allowManualMode,
						useServerTimeForModules,
						allowLongKeys,
						allowKeyDeletion,
						numKeysIssued,
						allowRemoting,
						numKeysAllowed,
						allowUpgrades,
						allowRenewals,
						allowanceNumDays,
						allowCustomExpiry,
						allowBatch,
						allowTimeTrial,
						keysNeverExpire,
						enabled,
						search,
						owner,
						allowCartDeleteOrder,
						allowEditOrder,
						allowKeyOverwriteInventory,
						allowKeyOverwriteShipping,
						allowRefundOrder,
						allowValidateOrder,
						allowEmailNotifications,
						allowReports,
						allowOrderHistory,
						dateBlockedUtc,
						minAppVersion,
						maxAppVersion,
						numKeysIssuedForge,
						numKeysIssuedSentinelRms,
						numKeysIssuedTimeTrial,
						allowDynamicExpiration,
						allowLimitedActivation,
						allowLicenseFileReactivation,
						allowQlmLibReactivation);

					// These three values are not constructor parameters, so they are set after
					// construction.
					affiliate.OldAffiliateID = oldAffiliateID;
					affiliate.IsEditable = isEditable;
					affiliate.Deleted = deleted;

					m_userGroups.Add(affiliate);
				}

				retVal = true;
				m_LastUpdate = DateTime.UtcNow;
			}
			catch (Exception ex)
			{
				QlmApp.Application.LogThisEx(ex, 35, "Exception loading UserGroups");
			}

			return retVal;
		}

		/// <summary>
		/// Returns the cell as text through Convert.ToString, so boolean cells give "True" or
		/// "False". A missing column, a DBNull cell or any exception gives an empty string.
		/// </summary>
		private string GetDataString(DataRow row, string key)
		{
			try
			{
				if (row.Table.Columns.Contains(key))
				{
					if (!row.IsNull(key))
					{
						return Convert.ToString(row[key]);
					}
				}
			}
			catch
			{
			}

			return string.Empty;
		}

		private long GetDataInt64(DataRow row, string key)
		{
			try
			{
				if (row.Table.Columns.Contains(key))
				{
					if (!row.IsNull(key))
					{
						// Unboxing needs a boxed Int64 exactly. A cell holding an Int32 of 5
						// throws InvalidCastException, and the catch returns -1; a cell holding a
						// long 5 returns 5. Missing and null cells also give -1.
						return (long)row[key];
					}
				}
			}
			catch
			{
				return -1L;
			}

			return -1L;
		}

		/// <summary>
		/// Behaves like GetDataInt64 but needs a boxed Int32 exactly, so a cell holding a long
		/// gives -1.
		/// </summary>
		private int GetDataInt32(DataRow row, string key)
		{
			try
			{
				if (row.Table.Columns.Contains(key))
				{
					if (!row.IsNull(key))
					{
						return (int)row[key];
					}
				}
			}
			catch
			{
				return -1;
			}

			return -1;
		}

		/// <summary>
		/// Returns the cell only if it holds a boxed DateTime. Otherwise, and for missing or null
		/// cells, it returns DateTime.MinValue.
		/// </summary>
		private DateTime GetDataDateTime(DataRow row, string key)
		{
			try
			{
				if (row.Table.Columns.Contains(key))
				{
					if (!row.IsNull(key))
					{
						return (DateTime)row[key];
					}
				}
			}
			catch
			{
				return DateTime.MinValue;
			}

			return DateTime.MinValue;
		}

		/// <summary>
		/// Returns the cell only if it holds a boxed bool. A string cell such as "true" fails the
		/// cast and gives false, as do missing and null cells.
		/// </summary>
		private bool GetDataBoolean(DataRow row, string key)
		{
			try
			{
				if (row.Table.Columns.Contains(key))
				{
					if (!row.IsNull(key))
					{
						return (bool)row[key];
					}
				}
			}
			catch
			{
				return false;
			}

			return false;
		}

		/// <summary>
		/// Trims the argument and compares it case-insensitively, returning the first match or
		/// null. For example, "  ug7 " finds a group with ID "UG7". A null argument throws on Trim.
		/// </summary>
		public QlmUserGroup FindAffiliate(string affiliateID)
		{
			affiliateID = affiliateID.Trim();

			foreach (QlmUserGroup affiliate in m_userGroups)
			{
				if (String.Compare(affiliateID, affiliate.AffiliateID, true) == 0)
					return affiliate;
			}

			return null;
		}

		/// <summary>
		/// Uses an exact ordinal comparison with no trimming. "ug7" does not find "UG7", and a null
		/// argument matches only a group whose ID is null.
		/// </summary>
		public QlmUserGroup FindAffiliateByID(string affiliateID)
		{
			foreach (QlmUserGroup affiliate in m_userGroups)
			{
				if (affiliate.AffiliateID == affiliateID)
					return affiliate;
			}

			return null;
		}

		/// <summary>
		/// Returns true for an empty list as well as when every Search value is null or empty.
		/// </summary>
		public bool AreAllSearchesEmpty()
		{
			foreach (QlmUserGroup affiliate in m_userGroups)
			{
				if (!String.IsNullOrEmpty(affiliate.Search)) return false;
			}

			return true;
		}

		/// <summary>
		/// Writes the whole list to the file, replacing its contents. The XML declaration is
		/// emitted as an explicit processing instruction. Name repeats AffiliateID, and booleans
		/// are written through Convert.ToString as "True" or "False". Failures are logged with code
		/// 10 and return false.
		/// </summary>
		public bool SaveToXml(string filename)
		{
			bool retVal = false;

			try
			{
				XmlTextWriter writer = new XmlTextWriter(filename, Encoding.UTF8);
				writer.Formatting = Formatting.Indented;

				writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
				writer.WriteStartElement("Affiliates");

				foreach (QlmUserGroup affiliate in m_userGroups)
				{
					writer.WriteStartElement("Affiliate");
					writer.WriteAttributeString("AffiliateID", affiliate.AffiliateID);
					writer.WriteAttributeString("Name", affiliate.AffiliateID);

					// OldAffiliateID is written only when set. The loader's default of "" then
					// rebuilds the same empty value.
					if (!String.IsNullOrEmpty(affiliate.OldAffiliateID))
						writer.WriteAttributeString("OldAffiliateID", affiliate.OldAffiliateID);

					writer.WriteAttributeString("Deleted", Convert.ToString(affiliate.Deleted));
					writer.WriteAttributeString("AllowConcurrentUsers", Convert.ToString(affiliate.AllowConcurrentUsers));
					writer.WriteAttributeString("AllowDongleUsers", Convert.ToString(affiliate.AllowDongleUsers));
					writer.WriteAttributeString("AllowInternetUsers", Convert.ToString(affiliate.AllowInternetUsers));
					writer.WriteAttributeString("AllowCartDeleteOrder", Convert.ToString(affiliate.AllowCartDeleteOrder));
					writer.WriteAttributeString("AllowEditOrder", Convert.ToString(affiliate.AllowEditOrder));
					writer.WriteAttributeString("MinAppVersion", Convert.ToString(affiliate.MinAppVersion));
					writer.WriteAttributeString("AllowKeyOverwriteInventory", Convert.ToString(affiliate.AllowKeyOverwriteInventory));
					writer.WriteAttributeString("AllowKeyOverwriteShipping", Convert.ToString(affiliate.AllowKeyOverwriteShipping));
					writer.WriteAttributeString("AllowRefundOrder", Convert.ToString(affiliate.AllowRefundOrder));
					writer.WriteAttributeString("AllowValidateOrder", Convert.ToString(affiliate.AllowValidateOrder));
					writer.WriteAttributeString("ManualMode", Convert.ToString(affiliate.ManualMode));
					writer.WriteAttributeString("IsEditable", Convert.ToString(affiliate.IsEditable));
					writer.WriteAttributeString("CountryCode", affiliate.CountryCode);
					writer.WriteAttributeString("AllowOverrides", Convert.ToString(affiliate.AllowOverrides));
					writer.WriteAttributeString("AllowKeysToAllUsers", Convert.ToString(affiliate.AllowKeysToAllUsers));
					writer.WriteAttributeString("AllowDisplayOfKeyNum", Convert.ToString(affiliate.AllowDisplayOfKeyNum));
					writer.WriteAttributeString("AllowDisplayOfAdvKeyDetails", Convert.ToString(affiliate.AllowDisplayOfAdvKeyDetails));
					writer.WriteAttributeString("AllowManualMode", Convert.ToString(affiliate.AllowManualMode));
					writer.WriteAttributeString("AllowKeyReactivation", Convert.ToString(affiliate.AllowKeyReactivation));
					writer.WriteAttributeString("UseServerTimeForModules", Convert.ToString(affiliate.UseServerTimeForModules));
					writer.WriteAttributeString("AllowLongKeys", Convert.ToString(affiliate.AllowLongKeys));
					writer.WriteAttributeString("AllowKeyDeletion", Convert.ToString(affiliate.AllowKeyDeletion));
					writer.WriteAttributeString("NumKeysIssued", Convert.ToString(affiliate.NumKeysIssued));
					writer.WriteAttributeString("AllowRemoting", Convert.ToString(affiliate.AllowRemoting));
					writer.WriteAttributeString("NumKeysAllowed", Convert.ToString(affiliate.NumKeysAllowed));
					// Written with the invariant "s" pattern, so an unset date appears as
					// "0001-01-01T00:00:00", which LoadFromXmlDocument parses back to MinValue.
					writer.WriteAttributeString("DateBlockedUtc", affiliate.DateBlockedUtc.ToString("s", CultureInfo.InvariantCulture));
					writer.WriteAttributeString("AllowUpgrades", Convert.ToString(affiliate.AllowUpgrades));
					writer.WriteAttributeString("AllowRenewals", Convert.ToString(affiliate.AllowRenewals));
					writer.WriteAttributeString("AllowanceNumDays", Convert.ToString(affiliate.AllowanceNumDays));
					writer.WriteAttributeString("AllowCustomExpiry", Convert.ToString(affiliate.AllowCustomExpiry));
					writer.WriteAttributeString("AllowBatch", Convert.ToString(affiliate.AllowBatch));
					writer.WriteAttributeString("AllowTimeTrial", Convert.ToString(affiliate.AllowTimeTrial));
					writer.WriteAttributeString("KeysNeverExpire", Convert.ToString(affiliate.KeysNeverExpire));
					writer.WriteAttributeString("Enabled", Convert.ToString(affiliate.Enabled));
					writer.WriteAttributeString("AllowEmailNotifications", Convert.ToString(affiliate.AllowEmailNotifications));
					writer.WriteAttributeString("AllowReports", Convert.ToString(affiliate.AllowReports));
					writer.WriteAttributeString("AllowOrderHistory", Convert.ToString(affiliate.AllowOrderHistory));
					writer.WriteAttributeString("AllowDynamicExpirationFromLicenseActivation", Convert.ToString(affiliate.AllowDynamicExpirationFromLicenseActivation));
					writer.WriteAttributeString("AllowLimitedActivation", Convert.ToString(affiliate.AllowLimitedActivation));
					writer.WriteAttributeString("Search", affiliate.Search);
					writer.WriteAttributeString("Owner", affiliate.Owner);
					writer.WriteAttributeString("MaxAppVersion", Convert.ToString(affiliate.MaxAppVersion));
					writer.WriteAttributeString("NumKeysIssuedForge", Convert.ToString(affiliate.NumKeysIssuedForge));
					writer.WriteAttributeString("NumKeysIssuedSentinelRms", Convert.ToString(affiliate.NumKeysIssuedSentinelRms));
					writer.WriteAttributeString("NumKeysIssuedTimeTrial", Convert.ToString(affiliate.NumKeysIssuedTimeTrial));
					writer.WriteAttributeString("AllowLicenseFileReactivation", Convert.ToString(affiliate.AllowLicenseFileReactivation));
					writer.WriteAttributeString("AllowQlmLibReactivation", Convert.ToString(affiliate.AllowQlmLibReactivation));
					writer.WriteEndElement();
				}

				// WriteEndDocument closes the open Affiliates element, and Close flushes the
				// output and releases the file.
				writer.WriteEndDocument();
				writer.Close();

				retVal = true;
			}
			catch (Exception ex)
			{
				QlmApp.Application.LogThisEx(ex, "Exception saving UserGroups to " + filename, 10, m_className + ".SaveToXml");
			}

			return retVal;
		}

		/// <summary>
		/// Converts a compressed dataset string straight to an XML file without touching the
		/// in-memory list. A null set or one with no tables still produces a file with an empty
		/// Affiliates element and returns true.
		/// </summary>
		public bool SaveToXml(string filename, string dataSet)
		{
			bool retVal = false;

			try
			{
				XmlTextWriter writer = new XmlTextWriter(filename, Encoding.UTF8);
				writer.Formatting = Formatting.Indented;

				writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
				writer.WriteStartElement("Affiliates");

				DataSet ds = QlmSerializableHelper.FromCompressedXmlString(dataSet);
				if (ds != null)
				{
					if (ds.Tables.Count > 0)
					{
						foreach (DataRow dr in ds.Tables[0].Rows)
						{
							writer.WriteStartElement("Affiliate");

							// Values come from GetDataString, so null columns become empty
							// attributes. Deleted, IsEditable and OldAffiliateID are not written,
							// so reloading this file gives IsEditable true, Deleted false and an
							// empty OldAffiliateID.
							writer.WriteAttributeString("AffiliateID", GetDataString(dr, "AffiliateID").Trim());
							writer.WriteAttributeString("Name", GetDataString(dr, "AffiliateID").Trim());
							writer.WriteAttributeString("AllowConcurrentUsers", GetDataString(dr, "AllowConcurrentUsers"));
							writer.WriteAttributeString("AllowDongleUsers", GetDataString(dr, "AllowDongleUsers"));
							writer.WriteAttributeString("AllowInternetUsers", GetDataString(dr, "AllowInternetUsers"));
							writer.WriteAttributeString("AllowCartDeleteOrder", GetDataString(dr, "AllowCartDeleteOrder"));
							writer.WriteAttributeString("AllowEditOrder", GetDataString(dr, "AllowEditOrder"));
							writer.WriteAttributeString("MinAppVersion", GetDataString(dr, "MinAppVersion"));
							writer.WriteAttributeString("AllowKeyOverwriteInventory", GetDataString(dr, "AllowKeyOverwriteInventory"));
							writer.WriteAttributeString("AllowKeyOverwriteShipping", GetDataString(dr, "AllowKeyOverwriteShipping"));
							writer.WriteAttributeString("AllowRefundOrder", GetDataString(dr, "AllowRefundOrder"));
							writer.WriteAttributeString("AllowValidateOrder", GetDataString(dr, "AllowValidateOrder"));
							writer.WriteAttributeString("ManualMode", GetDataString(dr, "ManualMode"));
							writer.WriteAttributeString("CountryCode", GetDataString(dr, "CountryCode"));
							writer.WriteAttributeString("AllowOverrides", GetDataString(dr, "AllowOverrides"));
							writer.WriteAttributeString("AllowKeysToAllUsers", GetDataString(dr, "AllowKeysToAllUsers"));
							writer.WriteAttributeString("AllowDisplayOfKeyNum", GetDataString(dr, "AllowDisplayOfKeyNum"));
							writer.WriteAttributeString("AllowDisplayOfAdvKeyDetails", GetDataString(dr, "AllowDisplayOfAdvKeyDetails"));
							writer.WriteAttributeString("AllowManualMode", GetDataString(dr, "AllowManualMode"));
							writer.WriteAttributeString("AllowKeyReactivation", GetDataString(dr, "AllowKeyReactivation"));
							writer.WriteAttributeString("UseServerTimeForModules", GetDataString(dr, "UseServerTimeForModules"));
							writer.WriteAttributeString("AllowLongKeys", GetDataString(dr, "AllowLongKeys"));
							writer.WriteAttributeString("AllowKeyDeletion", GetDataString(dr, "AllowKeyDeletion"));
							writer.WriteAttributeString("NumKeysIssued", GetDataString(dr, "NumKeysIssued"));
							writer.WriteAttributeString("AllowRemoting", GetDataString(dr, "AllowRemoting"));
							writer.WriteAttributeString("NumKeysAllowed", GetDataString(dr, "NumKeysAllowed"));
							// A null or non-DateTime cell becomes MinValue, written as
							// "0001-01-01T00:00:00".
							writer.WriteAttributeString("DateBlockedUtc", GetDataDateTime(dr, "DateBlockedUtc").ToString("s"));
							writer.WriteAttributeString("AllowUpgrades", GetDataString(dr, "AllowUpgrades"));
							writer.WriteAttributeString("AllowRenewals", GetDataString(dr, "AllowRenewals"));
							writer.WriteAttributeString("AllowanceNumDays", GetDataString(dr, "AllowanceNumDays"));
							writer.WriteAttributeString("AllowCustomExpiry", GetDataString(dr, "AllowCustomExpiry"));
							writer.WriteAttributeString("AllowBatch", GetDataString(dr, "AllowBatch"));
							writer.WriteAttributeString("AllowTimeTrial", GetDataString(dr, "AllowTimeTrial"));
							writer.WriteAttributeString("KeysNeverExpire", GetDataString(dr, "KeysNeverExpire"));
							writer.WriteAttributeString("Enabled", GetDataString(dr, "Enabled"));
							writer.WriteAttributeString("AllowEmailNotifications", GetDataString(dr, "AllowEmailNotifications"));
							writer.WriteAttributeString("AllowReports", GetDataString(dr, "AllowReports"));
							writer.WriteAttributeString("AllowOrderHistory", GetDataString(dr, "AllowOrderHistory"));
							writer.WriteAttributeString("AllowDynamicExpirationFromLicenseActivation", GetDataString(dr, "AllowDynamicExpirationFromLicenseActivation"));
							writer.WriteAttributeString("AllowLimitedActivation", GetDataString(dr, "AllowLimitedActivation"));
							writer.WriteAttributeString("Search", GetDataString(dr, "Search"));
							writer.WriteAttributeString("Owner", GetDataString(dr, "Owner"));
							writer.WriteAttributeString("MaxAppVersion", GetDataString(dr, "MaxAppVersion"));
							writer.WriteAttributeString("NumKeysIssuedForge", GetDataString(dr, "NumKeysIssuedForge"));
							writer.WriteAttributeString("NumKeysIssuedSentinelRms", GetDataString(dr, "NumKeysIssuedSentinelRms"));
							writer.WriteAttributeString("NumKeysIssuedTimeTrial", GetDataString(dr, "NumKeysIssuedTimeTrial"));
							writer.WriteAttributeString("AllowLicenseFileReactivation", GetDataString(dr, "AllowLicenseFileReactivation"));
							writer.WriteAttributeString("AllowQlmLibReactivation", GetDataString(dr, "AllowQlmLibReactivation"));
							writer.WriteEndElement();
						}
					}
				}

				writer.WriteEndDocument();
				writer.Close();

				retVal = true;
			}
			catch (Exception ex)
			{
				QlmApp.Application.LogThisEx(ex, "Exception saving UserGroups to " + filename, 40, m_className + ".SaveToXml");
			}

			return retVal;
		}

		/// <summary>
		/// Inserts an event row when loggingLevel covers the event type. Any failure, including a
		/// null details string, is swallowed, so logging never throws to the caller.
		/// </summary>
		public void LogEvent(string source, int eventID, QlmApp.EventType type, string category, string user, string details)
		{
			try
			{
				int evtType = (int)type;
				// For example, with level 3, a type value of 1 passes because 3 & 1 = 1, while a
				// type value of 4 is dropped because 3 & 4 = 0.
				if ((QlmUserGroupMgr.loggingLevel & evtType) == evtType)
				{
					EventLogTableAdapter adapter = new EventLogTableAdapter();
					if (m_qlmContext != null)
					{
						if (!String.IsNullOrEmpty(m_qlmContext.SqlDbConnectionString))
						{
							adapter.Connection.ConnectionString = m_qlmContext.SqlDbConnectionString;
						}
					}

					// An empty user is replaced by the name of the Windows identity the process
					// runs under.
					if (String.IsNullOrEmpty(user)) user = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
					adapter.Insert(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
				}
			}
			catch
			{
				// no logging 
			}
		}

		/// <summary>
		/// The static overload takes the connection string directly and always assigns it to the
		/// adapter, even when it is empty, because no context is available here. Its filtering and
		/// failure handling match the instance overload.
		/// </summary>
		public static void LogEvent(string sqlConnectionString, string source, int eventID, QlmApp.EventType type, string category, string user, string details)
		{
			try
			{
				int evtType = (int)type;
				if ((QlmUserGroupMgr.loggingLevel & evtType) == evtType)
				{
					EventLogTableAdapter adapter = new EventLogTableAdapter();
					adapter.Connection.ConnectionString = sqlConnectionString;

					if (String.IsNullOrEmpty(user)) user = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
					adapter.Insert(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
				}
			}
			catch
			{
				// no logging 
			}
		}

		/// <summary>
		/// Always returns an empty string, so the IDs from GenerateAffiliateID carry no prefix.
		/// </summary>
		private static string GetWebSiteAffiliateBase()
		{
			return string.Empty;
		}

		/// <summary>
		/// Sends one audit message, passing both the numeric value of auditTrailID and its name.
		/// Any exception, such as a null auditTrailMgr, is swallowed, so a failing audit never
		/// stops TransferAffiliatesToDb.
		/// </summary>
		private void LogAffiliateAudit(QlmAuditTrailMgr auditTrailMgr, QlmServerHelper.QlmContext qlmContext, string message, QlmAuditTrailMgr.EAuditTrailIdentifier auditTrailID)
		{
			try
			{
				// Underscores in the enum name become dots, so Server_UserGroup_Added is sent as
				// "Server.UserGroup.Added".
				string auditTrailIdentifier = auditTrailID.ToString().Replace('_', '.');

				auditTrailMgr.LogMessage((int)auditTrailID, auditTrailIdentifier, message, TraceSourceInfo.GetTraceSourceInfoAsString(qlmContext));
			}
			catch (Exception)
			{
			}
		}
	}
}
