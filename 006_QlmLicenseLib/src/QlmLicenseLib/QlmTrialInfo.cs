/*
 * Analyzes license rows to sort customers into converted trials, unconverted trials and purchases
 * made without a trial. Load queries "qryLicenseInfo" through QlmLicense.GetDataSetEx2, sorted by
 * organization and then user, and walks the rows in that order. ProcessTrialRow collects
 * consecutive rows that share an OrganizationID (or a UserID when there is no organization) and
 * hands each finished group to ProcessTrial. ProcessTrial compares the group's earliest trial with
 * its earliest purchase, updates the counters, copies the group's rows into one of three
 * DataTables and records a QlmTrialInfo for each conversion. Load then works out the average
 * conversion period and appends a text summary to AnalysisReport.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using System.Linq;

namespace QlmLicenseLib
{
	/// <summary>
	/// Pairs a customer with that customer's trial date and purchase date so the gap between them
	/// can be reported.
	/// </summary>
	public class QlmTrialInfo
	{
		private IQlmCustomerInfo customerInfo;
		private DateTime trialDate = DateTime.MinValue;
		private DateTime purchaseDate = DateTime.MinValue;

        public QlmTrialInfo(IQlmCustomerInfo customerInfo,DateTime trialDate,DateTime purchaseDate)
		{
			this.customerInfo	= customerInfo;
			this.trialDate		= trialDate;
			this.purchaseDate	= purchaseDate;
		}

		public IQlmCustomerInfo CustomerInfo
		{
			get { return customerInfo; }
			set { customerInfo = value; }
		}

		public DateTime TrialDate
		{
			get { return trialDate; }
			set { trialDate = value; }
		}

		public DateTime PurchaseDate
		{
			get { return purchaseDate; }
			set { purchaseDate = value; }
		}

		public int ConversionPeriod
		{
			get
			{
				// Returns whole days, truncated, or -1 when either date is unset or the purchase
				// is not later than the trial. A gap of 10.5 days gives 10, and a purchase 0.3
				// days after the trial gives 0.
				if ((trialDate != DateTime.MinValue) && (purchaseDate != DateTime.MinValue))
                {
					TimeSpan duration = purchaseDate - trialDate;
					if (duration.TotalDays > 0)
						return ((int)duration.TotalDays);
				}
				return (-1);
			}
		}
	}

	/// <summary>
	/// The counters are public and settable, but Load resets and recalculates them on each call.
	/// </summary>
	public class QlmTrialAnalytics
	{
		private string analysisReport;

		public string AnalysisReport
		{
            get { return analysisReport; }
			set { analysisReport = value; }
		}
		/// <summary>
		/// These count rows, not customers: for example, numConvertedTrials grows by the number of
		/// trial rows in each converted group.
		/// </summary>
		private int numTrials = 0;
		private int numPurchases = 0;
		private int numUnconvertedTrials = 0;
		private int numPurchasesWithoutTrial = 0;
		private int numPurchasesWithTrial = 0;
		private int numConvertedTrials = 0;
		private int numTrialsAfterPurchase = 0;
		private int numErrors = 0;

		public int NumTrials
		{
			get { return numTrials; }
			set { numTrials = value; }
		}

		public int NumPurchases
		{
			get { return numPurchases; }
			set { numPurchases = value; }
		}

		public int NumUnconvertedTrials
		{
			get { return numUnconvertedTrials; }
			set { numUnconvertedTrials = value; }
		}

		public int NumPurchasesWithoutTrial
        {
			get { return numPurchasesWithoutTrial; }
			set { numPurchasesWithoutTrial = value; }
		}

		public int NumConvertedTrials
        {
			get { return numConvertedTrials; }
			set { numConvertedTrials = value; }
		}

		public int NumErrors
		{
			get { return numErrors; }
			set { numErrors = value; }
		}

		public double ConversionRate
		{
			get
			{
				double rate = -1.0;
				try
				{
					// Returns -1 when there are no trials at all. For example, 3 converted trial
					// rows out of 12 trial rows gives 0.25.
					if (NumTrials == 0)
						return (-1.0);
					if (NumConvertedTrials == 0)
						return (0.0);
					rate = (double)NumConvertedTrials / (double)NumTrials;
				}

				catch
				{ }
				return (rate);
			}
		}

		/// <summary>
		/// During analysis, a minConversionPeriod of 0 means that no minimum has been recorded yet.
		/// </summary>
		private int averageConversionPeriod = 0;
		private int minConversionPeriod = 0;
		private int maxConversionPeriod = 0;

		/// <summary>
		/// Load replaces these with empty clones of the query's table, so the imported rows match
		/// that table's columns.
		/// </summary>
		private DataTable dtConvertedTrials = new DataTable();
		private DataTable dtUnConvertedTrials = new DataTable();
		private DataTable dtPurchasesWithoutTrial = new DataTable();

		public int AverageConversionPeriod
		{
			get { return averageConversionPeriod; }
			set { averageConversionPeriod = value; }
		}

		public int MinConversionPeriod
		{
			get { return minConversionPeriod; }
			set { minConversionPeriod = value; }
		}

		public int MaxConversionPeriod
		{
			get { return maxConversionPeriod; }
			set { maxConversionPeriod = value; }
		}

		public int NumTrialsAfterPurchase
		{
			get { return numTrialsAfterPurchase; }
			set { numTrialsAfterPurchase = value; }
		}

		public int NumPurchasesWithTrial
		{
			get { return numPurchasesWithTrial; }
			set { numPurchasesWithTrial = value; }
		}

		public DataTable ConvertedTrials
        {
			get { return dtConvertedTrials; }
			set { dtConvertedTrials = value; }
		}

		public DataTable UnConvertedTrials
		{
			get { return dtUnConvertedTrials; }
			set { dtUnConvertedTrials = value; }
		}

		public DataTable PurchasesWithoutTrial
		{
			get { return dtPurchasesWithoutTrial; }
			set { dtPurchasesWithoutTrial = value; }
		}

		/// <summary>
		/// Returns DateTime.MinValue when the column is missing, null or not a DateTime. Callers
		/// treat that value as an error or an unset date.
		/// </summary>
		private DateTime GetDateTime(DataRow row, string columnName)
		{
			DateTime dt = DateTime.MinValue;
			try
			{
				dt = (DateTime)row[columnName];
			}
			catch
			{
			}
			return (dt);
		}

		/// <summary>
		/// Resets only the numeric results; analysisReport keeps growing across Load calls, and the
		/// tables are replaced only when the query returns rows.
		/// </summary>
		private void Initialize()
		{
			numTrials = 0;
			numPurchases = 0;
			numUnconvertedTrials = 0;
			numPurchasesWithoutTrial = 0;
			numPurchasesWithTrial = 0;
			numConvertedTrials = 0;
			numTrialsAfterPurchase = 0;
			numErrors = 0;
			averageConversionPeriod = 0;
			minConversionPeriod = 0;
			maxConversionPeriod = 0;
		}

		/// <summary>
		/// Handles one group. For example, if the earliest trial is on day 5 and the earliest
		/// purchase is on day 20, the group counts as converted with a 15-day period. An empty list
		/// leaves both rows null and changes nothing.
		/// </summary>
		private void ProcessTrial(List<DataRow> lst,
		                          ref List<QlmTrialInfo> trialList,
		                          ref int sumConversionPeriods)
		{
			var ret		= string.Empty;
			var trials	= 0;
			var trial	= GetRowWithEarliestOrderDate(lst, true, out trials, out ret);
			// A message from the earliest-row search counts as one error and is written to the
			// console; the analysis still continues.
			if (!string.IsNullOrEmpty(ret))
			{
				numErrors++;
				Console.WriteLine(ret);
            }
			var purchases	= 0;
			var purchase	= GetRowWithEarliestOrderDate(lst, false, out purchases, out ret);
			if (!string.IsNullOrEmpty(ret))
			{
				numErrors++;
				Console.WriteLine(ret);
            }
			if ((trial != null) && (purchase != null))
			{
				var trialDate = GetDateTime(trial, "OrderDate");
                var purchaseDate = GetDateTime(purchase, "OrderDate");
                var duration = purchaseDate - trialDate;
				// A negative span means that the earliest purchase came before the earliest trial,
				// so the group's purchases count as purchases without a trial.
				if (duration.TotalDays < 0)
				{
					//  we have a purchase before a trial
					numTrialsAfterPurchase += trials;
					numPurchasesWithoutTrial += purchases;
					WriteMultipleRows(dtPurchasesWithoutTrial, lst);
				}
				else
				{
					numConvertedTrials += trials;
					numPurchasesWithTrial += purchases;
					WriteMultipleRows(dtConvertedTrials, lst);
					//	Build a trial info class to keep track of each converted trial for reporting.
					var customerInfo = new QlmCustomerInfo(purchase as DataRow);
					// The customer information is taken from the earliest purchase row, not from
					// the trial row.
					var trialInfo = new QlmTrialInfo(customerInfo, trialDate, purchaseDate);
					trialList.Add(trialInfo);
					int convPeriod = trialInfo.ConversionPeriod;
					if (convPeriod != -1)
					{
						// The first period always sets the minimum, because 0 stands for unset; a
						// period of 0 is still added to the sum but cannot remain the minimum.
						if (convPeriod > maxConversionPeriod)
							maxConversionPeriod = convPeriod;
						if ((minConversionPeriod == 0) || (convPeriod < minConversionPeriod))
							minConversionPeriod = convPeriod;
						sumConversionPeriods += convPeriod;
					}
				}
			}
			else if ((trial != null) && (purchase == null))
			{
				//	we have a trial that was not converted to a purchase
				numUnconvertedTrials += trials;
				WriteMultipleRows(dtUnConvertedTrials, lst);
			}
			else if ((trial == null) && (purchase != null))
			{
				//	we have a purchase without a trial
				numPurchasesWithoutTrial += purchases;
				WriteMultipleRows(dtPurchasesWithoutTrial, lst);
			}
		}

		private void WriteMultipleRows(BindingList<DataRow> destTable,List<DataRow> lst)
		{
			foreach (DataRow row in lst)
				destTable.Add(row);
		}

		/// <summary>
		/// ImportRow adds a copy to the destination, because a row that belongs to the query's
		/// table cannot be added to another table directly.
		/// </summary>
		private void WriteMultipleRows(DataTable destTable,List<DataRow> lst)
		{
			foreach (DataRow row in lst)
				destTable.ImportRow(row);
		}

		/// <summary>
		/// Groups rows by OrganizationID when it is non-negative, otherwise by UserID, and flushes
		/// the group at each key change and at the final call. On the first organization row,
		/// oldOrgID of -1 causes a flush of the empty list, which does nothing. On the user path,
		/// an empty oldUserID blocks that first flush. In Load's final call, the null row is added
		/// to the cleared list after the flush and is never processed.
		/// </summary>
		private void ProcessTrialRow(DataRow currRow, 
		                             int orgID, 
		                             string userID, 
		                             bool endOfRowSetFlag, 
		                             ref int oldOrgID, 
		                             ref string oldUserID, 
		                             ref List<DataRow> listAccumulatedRows,
		                             ref List<QlmTrialInfo> trialList,
		                             ref int sumConversionPeriods)
		{
			if (orgID >= 0)
			{
				if ((endOfRowSetFlag == true) ||
				    (orgID != oldOrgID))
				{
					//  New org therefore flush the listAccumulatedRows
					//  dump them as one analysis record
					ProcessTrial(listAccumulatedRows, ref trialList, ref sumConversionPeriods);
                    listAccumulatedRows.Clear();
					listAccumulatedRows.Add(currRow);
					oldOrgID = orgID;
				}
				else
				{
					listAccumulatedRows.Add(currRow);
					oldOrgID = orgID;
				}
			}
			else
			{
				if ((endOfRowSetFlag == true) ||
				    ((userID != oldUserID) && (!string.IsNullOrEmpty(oldUserID))))
				{
					//  New user in a flat product model.
					//  Flush the listAccumulatedRows
					//  dump them as one analysis record
					ProcessTrial(listAccumulatedRows, ref trialList, ref sumConversionPeriods);
                    listAccumulatedRows.Clear();
					listAccumulatedRows.Add(currRow);
					oldUserID = userID;
				}
				else
				{
					listAccumulatedRows.Add(currRow);
					oldUserID = userID;
				}
			}
		}

		/// <summary>
		/// The grouping depends on this sort: rows of one organization or user must arrive next to
		/// each other.
		/// </summary>
		public DataSet Load(QlmLicense license,string filter)
		{
			var trialList = new List<QlmTrialInfo>();
			Initialize();
            string ret;
            string xmlString = string.Empty;
			// Any caller filter is joined with " and " as a raw query fragment, so it must be
			// valid in that query language.
			var filterString = " (UserID > 0) And (OrderDate is not NULL) ";
            if (!string.IsNullOrEmpty(filter))
			{
				filterString += " and ";
				filterString += filter;
			}
			filterString += " Order By OrganizationID ASC, UserID ASC, LicenseModel DESC";
			license.GetDataSetEx2(string.Empty,
                                  "qryLicenseInfo", 
			                      filterString,
			                      -1,
			                      string.Empty,
			                      string.Empty,
			                      ref xmlString,
			                      out ret);
			// The parsed result is also kept in the public dsTrials field and returned to the
			// caller.
			dsTrials = QlmXmlUtils.LoadDataSetFromXml(xmlString);
		
			if (dsTrials != null)
			{
				if ((dsTrials.Tables.Count > 0) &&
				    (dsTrials.Tables[0].Rows.Count > 0))
				{
					var template = dsTrials.Tables[0];
					dtConvertedTrials = template.Clone();
					dtUnConvertedTrials = template.Clone();
					dtPurchasesWithoutTrial = template.Clone();

					var rowCol = dsTrials.Tables[0].Rows;
					analysisReport += string.Format("Analyzing {0} licenses.\r\n", dsTrials.Tables[0].Rows.Count);
					if (rowCol != null)
					{
						var rowsAccumulatorList = new List<DataRow>();
                        string oldUserID = string.Empty;
                        int oldOrgID = -1;
						int sumConversionPeriods = 0;
                        int orgID = -1;
                          string userID = "";
						//	Access each row and enumerate the data
						foreach (DataRow row in rowCol)
						{
							// A null OrganizationID comes back as -1, which sends the row to
							// grouping by user.
							orgID = GetInt32(row, "OrganizationID");
							userID = GetString(row, "UserID");
							var email = GetString(row, "Email");
							var licenseModel = GetString(row, "LicenseModel");
							var orderDate = GetDateTime(row, "OrderDate");
							// A row without a readable OrderDate counts as an error and is left
							// out of every group and table.
							if (orderDate == DateTime.MinValue)
							{
								//  We have an error row
								numErrors += 1;
							}
							else
							{
								// Only an exact lower-case "trial" is a trial; any other model
								// counts as a purchase, using the same test as
								// GetRowWithEarliestOrderDate.
								if (licenseModel == "trial")
									numTrials++;
								else
									numPurchases++;
								ProcessTrialRow(row,
								                orgID,
                                                userID,
								                false,
                                                ref oldOrgID,
                                                ref oldUserID,
                                                ref rowsAccumulatorList,
								                ref trialList,
								                ref sumConversionPeriods);
							}
						}
						// Proces the last set of rows
						ProcessTrialRow(null,
                                                orgID,
						                        userID,
						                        true,
                                                ref oldOrgID,
                                                ref oldUserID,
                                                ref rowsAccumulatorList,
                                                ref trialList,
						                        ref sumConversionPeriods);
                        // The result is rounded up, and the divisor counts trial rows: periods of
                        // 3 and 4 days with 2 converted trial rows give 3.5, which becomes 4.
                        if (numConvertedTrials > 0)
						{
                            double doubleAvgConversion = (double)sumConversionPeriods / (double)numConvertedTrials;
							averageConversionPeriod = (int)Math.Ceiling(doubleAvgConversion);
						}
						else
						{
							averageConversionPeriod = 0;
						}
						analysisReport += string.Format("Total Trials: {0}, Total Purchases: {1}\r\n", numTrials, numPurchases);
						analysisReport += string.Format("Total Converted Trials: {0}, Total Unconverted Trials: {1}, Total Purchases Without a trial: {2}\r\n", numConvertedTrials, numUnconvertedTrials, numPurchasesWithoutTrial);
						analysisReport += string.Format("Total Errors: {0}\r\n", numErrors);
						foreach (var info in trialList)
						{
							// Unlike ConversionPeriod, the report prints fractional days, and the
							// short dates follow the current culture.
							var duration = info.PurchaseDate - info.TrialDate;
							analysisReport += string.Format("Email: {0}, Trial Date: {1}, Purchase Date: {2}, Duration: {3} days\r\n",
							                               info.CustomerInfo.Email, 
							                               info.TrialDate.ToShortDateString(), 
							                               info.PurchaseDate.ToShortDateString(), 
							                               (double)duration.TotalDays);
						}
					}
				}
			}
			return (dsTrials);
		}

		/// <summary>
		/// Returns an empty string for a null or missing column.
		/// </summary>
		private string GetString(DataRow row,string colName)
		{
			var strValue = string.Empty;
			try
			{
				if (!row.IsNull(colName))
					strValue = row[colName].ToString();
			}
			catch
			{
			}
			return (strValue);
		}

		/// <summary>
		/// Returns -1 for a null or missing column, or when the value is not a boxed int.
		/// </summary>
		private int GetInt32(DataRow row, string colName)
		{
			int iValue = -1;
			try
			{
				if (!row.IsNull(colName))
					iValue = (int)row[colName];
			}
			catch
			{
			}
			return (iValue);
		}

		/// <summary>
		/// Picks the row with the earliest OrderDate among the trial rows (trialFlag true) or the
		/// non-trial rows (false). On a tie, the first row wins, count is the number of matching
		/// rows, and errorReport keeps only the last exception message.
		/// </summary>
		private DataRow GetRowWithEarliestOrderDate(List<DataRow> rowList,
		                                            bool trialFlag,
		                                            out int count,
		                                            out string errorReport)
		{
			errorReport = string.Empty;
			count = 0;
			DataRow earliestRow = null;
			var earliestOrderDate = DateTime.MinValue;
			foreach (DataRow currRow in rowList)
			{
				var licenseModel = currRow["LicenseModel"].ToString();
				if (trialFlag)
				{
					if (licenseModel == "trial")
					{
						//we have a valid trial row
						try
                        {
							count += 1;
							DateTime orderDate = GetDateTime(currRow, "OrderDate");
							if ((earliestRow == null) || (orderDate < earliestOrderDate))
							{
								earliestOrderDate = orderDate;
								earliestRow = currRow;
							}
						}
                        catch (Exception e)
                        {
							errorReport = e.Message;
                        }
					}
				}
				else
				{
					if (licenseModel != "trial")
					{
						//we have a valid purchase row
						try
						{
							count += 1;
							DateTime orderDate = GetDateTime(currRow, "OrderDate");
							if ((earliestRow == null) || (orderDate < earliestOrderDate))
							{
								earliestOrderDate = orderDate;
								earliestRow = currRow;
							}
						}
						catch(Exception e)
						{
							errorReport = e.Message;
						}
					}
				}
			}
			return (earliestRow);
		}

		public DataSet dsTrials = null;
	}
}
