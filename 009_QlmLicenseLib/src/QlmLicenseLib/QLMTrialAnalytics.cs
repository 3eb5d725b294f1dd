/*
 * Groups the rows of a license query by organization, or by user when a row has no organization,
 * and sorts each group into converted trials, unconverted trials or purchases without a trial. It
 * keeps counts, conversion periods in days, a text report and three tables that hold the grouped
 * rows. Load is the entry point: it resets the counters, fetches and parses the data set, and
 * walks the sorted rows through ProcessCurrOrganization. That method buffers rows until the group
 * key changes, then calls ProcessOrganizationTrials, which uses GetTrialRow to compare the latest
 * trial date with the latest purchase date. The public properties hold the results of the last
 * Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QlmLicenseLib;
using System.Data;
using System.ComponentModel;

namespace QlmLicenseLib
{
    /// <summary>
    /// Example class intended to illustrate processing of all QLM license type data pertaining to trial analysis.
    /// </summary>
    public class QlmTrialAnalytics
    {
        /// <summary>
        /// These three tables have no columns until Load replaces each one with an empty clone of
        /// the query table, and ImportRow in CopyAllRows needs that matching schema. Load only
        /// replaces them when the query returns rows.
        /// </summary>
        DataTable _convertedTrials = new DataTable();
        DataTable _unConvertedTrials = new DataTable();
        DataTable _purchasesWithoutTrial = new DataTable();
        /// <summary>
        /// Load builds this text with +=, and ResetMembers does not clear it, so a second Load
        /// appends its report after the first.
        /// </summary>
        string _strAnalysis = string.Empty;
        /// <summary>
        /// Row counts from Load: every row with a usable OrderDate counts as a trial when
        /// LicenseModel is exactly "trial", and as a purchase otherwise.
        /// </summary>
        int _numTrials = 0;
        int _numPurchases = 0;
        /// <summary>
        /// Counts rows skipped because OrderDate is missing or unreadable, plus each GetTrialRow
        /// call that reported an exception message.
        /// </summary>
        int _numErrors = 0;

        /// <summary>
        /// Group tallies from ProcessOrganizationTrials; each adds the number of trial or purchase
        /// rows in a group, not one per group.
        /// </summary>
        int _numConvertedTrials = 0;
        int _numUnConvertedTrials = 0;
        int _numPurchasesWithoutTrial = 0;
        int _numPurchasesWithTrial = 0;
        int _numTrialsAfterPurchase = 0;

        /// <summary>
        /// Whole days. The average is computed once at the end of Load from a running sum, while
        /// the maximum is updated for each converted group.
        /// </summary>
        int _convAvgDays = 0;
        int _convMinDays = 0;
        int _convMaxDays = 0;

        /// <summary>
        /// The data set parsed from the server reply by the last Load, and also its return value;
        /// null until Load has run.
        /// </summary>
        public DataSet dsTrials = null;
        #region Public Properties

        public string AnalysisReport
        {
            set { _strAnalysis = value; }
            get { return _strAnalysis; }
        }

        public int NumTrials
        {
            set { _numTrials = value; }
            get { return _numTrials; }
        }

        public int NumPurchases
        {
            set { _numPurchases = value; }
            get { return _numPurchases; }
        }

        public int NumUnconvertedTrials
        {
            set { _numUnConvertedTrials = value; }
            get { return _numUnConvertedTrials; }
        }


        public int NumPurchasesWithoutTrial
        {
            set { _numPurchasesWithoutTrial = value; }
            get { return _numPurchasesWithoutTrial; }
        }


        public int NumConvertedTrials
        {
            set { _numConvertedTrials = value; }
            get { return _numConvertedTrials; }
        }

        public int NumErrors
        {
            set { _numErrors = value; }
            get { return _numErrors; }
        }

        /// <summary>
        /// Trials in converted groups divided by all trial rows: -1 with no trials, 0 when none
        /// converted; for example, 3 converted of 12 trials gives 0.25.
        /// </summary>
        public double ConversionRate
        {
            get
            {
                double rate = -1.0;

                try
                {
                    if (NumTrials == 0)
                        return -1;

                    if (NumConvertedTrials == 0)
                        return 0.0;

                    rate = (double)NumConvertedTrials / (double)NumTrials;
                }
                catch { }

                return rate;
            }
        }

        /// <summary>
        /// Rounded up from the mean in Load, and 0 after ResetMembers or when no trial converted.
        /// </summary>
        public int AverageConversionPeriod
        {
            get { return _convAvgDays; }
            set { _convAvgDays = value; }
        }

        /// <summary>
        /// Get and Set the minimum length of time before a conversion from trial to purchase took place (in days) 
        /// </summary>
        public int MinConversionPeriod
        {
            get { return _convMinDays; }
            set { _convMinDays = value; }
        }

        /// <summary>
        /// Get and Set the maximum length of time before a conversion from trial to purchase took place (in days)
        /// </summary>
        public int MaxConversionPeriod
        {
            get { return _convMaxDays; }
            set { _convMaxDays = value; }
        }

        /// <summary>
        /// Get the total number of trials that were issued after a regular purchase.
        /// </summary>
        public int NumTrialsAfterPurchase
        {
            get { return _numTrialsAfterPurchase; }
            set { _numTrialsAfterPurchase = value; }
        }

        /// <summary>
        /// Get the total number of regular purchases with a trial.
        /// </summary>
        public int NumPurchasesWithTrial
        {
            get { return _numPurchasesWithTrial; }
            set { _numPurchasesWithTrial = value; }
        }

        /// <summary>
        /// Get and Set the table with the converted trials.
        /// </summary>
        public DataTable ConvertedTrials
        {
            get { return _convertedTrials; }
            set { _convertedTrials = value; }
        }

        /// <summary>
        /// Get and Set the table with the unconverted trials.
        /// </summary>
        public DataTable UnConvertedTrials
        {
            get { return _unConvertedTrials; }
            set { _unConvertedTrials = value; }
        }

        /// <summary>
        /// Get and Set a table containing purchases without trials.
        /// </summary>
        public DataTable PurchasesWithoutTrial
        {
            get { return _purchasesWithoutTrial; }
            set { _purchasesWithoutTrial = value; }
        }

        #endregion

        /// <summary>
        /// DBNull, a missing column or a value that is not a DateTime all fall back to
        /// DateTime.MinValue, which callers treat as no date.
        /// </summary>
        DateTime GetDate(DataRow row, string field)
        {
            DateTime date = DateTime.MinValue;

            try
            {
                date = (DateTime)row[field];
            }
            catch 
            {
            }

            return date;
        }

        /// <summary>
        /// Zeroes every counter and day figure before a Load; the report text, the result tables
        /// and dsTrials are left as they are.
        /// </summary>
        void ResetMembers()
        {
            _numTrials = 0;
            _numPurchases = 0;
            _numUnConvertedTrials = 0;
            _numPurchasesWithoutTrial = 0;
            _numPurchasesWithTrial = 0;
            _numConvertedTrials = 0;
            _numTrialsAfterPurchase = 0;

            _numErrors = 0;
            _convAvgDays = 0;
            _convMinDays = 0;
            _convMaxDays = 0;
        }

        /// <summary>
        /// Classifies one buffered group. If the latest purchase is earlier than the latest trial,
        /// the group goes with purchases without a trial. Otherwise, if both exist, it is converted
        /// and yields a QlmTrialInfo. Trials alone are unconverted, purchases alone go without a
        /// trial, and an empty group changes nothing.
        /// </summary>
        void ProcessOrganizationTrials(List<DataRow> orgRows, ref List<QlmTrialInfo> trialInfoList, ref int cumConversionPeriod)
        {
            string message = string.Empty;
            int nTrials = 0;
            // nTrials receives the count of all trial rows in the group, not just the one
            // returned.
            DataRow trialRow = GetTrialRow(orgRows, true, out nTrials, out message);
            if (message.Length > 0)
            {
                NumErrors++;
                Console.WriteLine(message);
            }

            int nPurchases = 0;
            // The same out variable is reused, so a trial-side message has already been counted
            // before this call overwrites it.
            DataRow purchRow = GetTrialRow(orgRows, false, out nPurchases, out message);
            if (message.Length > 0)
            {
                NumErrors++;
                Console.WriteLine(message);
            }

            if (trialRow != null && purchRow != null)
            {
                DateTime date1 = GetDate(trialRow, "OrderDate");
                DateTime date2 = GetDate(purchRow, "OrderDate");

                // Trial on the 1st and purchase on the 11th gives 10 days; a purchase on the 1st
                // and a trial on the 11th gives -10, and the group counts as trials after
                // purchase.
                TimeSpan spanPurch = date2 - date1;
                if (spanPurch.TotalDays < 0)
                {
                    // These trials are counted as neither converted nor unconverted; the whole
                    // group's rows go to the purchases-without-trial table.
                    _numTrialsAfterPurchase += nTrials;
                    _numPurchasesWithoutTrial += nPurchases;
                    CopyAllRows(_purchasesWithoutTrial, orgRows);

                    return;
                }

                _numConvertedTrials += nTrials;
                _numPurchasesWithTrial += nPurchases;
                CopyAllRows(_convertedTrials, orgRows);

                // Customer details come from the purchase row, not the trial row.
                QlmTrialInfo trialInfo =new QlmTrialInfo(new QlmCustomerInfo(purchRow), date1, date2);
                if (trialInfo != null)
                    trialInfoList.Add(trialInfo);

                // ConversionPeriod truncates to whole days and returns -1 unless the gap is
                // positive, so a purchase with the trial's exact timestamp still counts as
                // converted but adds nothing to the day figures.
                int days = trialInfo.ConversionPeriod;
                if (days != -1)
                {
                    if (days > _convMaxDays)
                        _convMaxDays = days;
                    else
                        if (days <= _convMinDays)
                            _convMinDays = days;

                    // Load divides this running sum by _numConvertedTrials, which counts trials
                    // rather than groups: 15 summed days over 2 converted trials averages 7.5,
                    // rounded up to 8.
                    cumConversionPeriod += days;
                }

                return;
            }
            else
                if (trialRow != null && purchRow == null)
                {
                    // A group with trials and no purchase sends all its rows to the unconverted
                    // table and adds its trial count.
                    _numUnConvertedTrials += nTrials;

                    CopyAllRows(_unConvertedTrials, orgRows);

                    return;
                }
                else
                    if (trialRow == null && purchRow != null)
                    {
                        // A purchases-only group; its rows join the same table as purchases made
                        // before a trial.
                        _numPurchasesWithoutTrial += nPurchases;

                        CopyAllRows(_purchasesWithoutTrial, orgRows);
                        return;
                    }
        }

        /// <summary>
        /// Adds a reference to each row of the group to the binding list; the rows are not copied.
        /// </summary>
        void CollectNamesList(BindingList<DataRow> trials, List<DataRow> orgRows)
        {
            foreach (DataRow row in orgRows)
            {
                trials.Add(row);
            }
        }

        /// <summary>
        /// ImportRow copies values and row state into dtNew and leaves the source rows in the query
        /// table.
        /// </summary>
        void CopyAllRows(DataTable dtNew, List<DataRow> orgRows)
        {
            foreach (DataRow row in orgRows)
            {
                dtNew.ImportRow(row);
            }
        }

        /// <summary>
        /// Buffers rows into the current group. When the key changes or bLast is set, it flushes
        /// the group to ProcessOrganizationTrials and starts a new group with the current row. The
        /// key is the organization ID when the row has one (0 or more), and the user ID otherwise.
        /// </summary>
        void ProcessCurrOrganization(DataRow row, int currOrg, string currUser, bool bLast, ref int oldOrg, ref string oldUser, ref List<DataRow> rows, ref List<QlmTrialInfo> trialInfoList, ref int cumConvDays)
        {
            if (currOrg >= 0)
            {
                // A first row with an organization flushes here because oldOrg starts at -1; that
                // flush sees an empty list and changes nothing.
                if (bLast || currOrg != oldOrg)
                {
                    ProcessOrganizationTrials(rows, ref trialInfoList, ref cumConvDays);

                    rows.Clear();
                    rows.Add(row);
                    oldOrg = currOrg;
                }
                else
                {
                    rows.Add(row);
                    oldOrg = currOrg;
                }
            }
            else
            {
                // && binds tighter than ||, so this reads bLast || (user changed and oldUser not
                // empty); the empty check lets the first user-keyed row join the buffer instead of
                // flushing.
                if (bLast || currUser != oldUser && oldUser.Length > 0)
                {
                    ProcessOrganizationTrials(rows, ref trialInfoList, ref cumConvDays);

                    rows.Clear();
                    rows.Add(row);
                    oldUser = currUser;
                }
                else
                {
                    rows.Add(row);
                    oldUser = currUser;
                }
            }
        }

        /// <summary>
        /// Get the trial analytics information from a license server.
        /// </summary>
        /// <param name="license"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public DataSet Load(QlmLicense license, string filter)
        {
            List<QlmTrialInfo> trialInfoList = new List<QlmTrialInfo>();

            ResetMembers();

            string data = string.Empty;
            string totalRows = string.Empty;
            // Only rows with a positive UserID and an OrderDate are requested, and the caller's
            // filter is appended verbatim after "and". The ordering keeps each organization's and
            // user's rows adjacent, which the grouping in ProcessCurrOrganization relies on.
            string sort = " (UserID > 0) And (OrderDate is not NULL) ";
            if (!string.IsNullOrEmpty(filter))
            {
                sort += " and ";
                sort += filter;
            }

            sort += " Order By OrganizationID ASC, UserID ASC, LicenseModel DESC";
            // The reply XML comes back through data.
            license.GetDataSetEx2(string.Empty, "qryLicenseInfo", sort, -1, string.Empty, string.Empty, ref data, out totalRows);

            dsTrials = QlmXmlUtils.LoadDataSetFromXml(data);

            // With no data set, no table or no rows, nothing below runs: the counters stay at zero
            // and the three result tables keep their previous contents.
            if (dsTrials != null && dsTrials.Tables.Count > 0 && dsTrials.Tables[0].Rows.Count > 0)
            {
                DataTable dt = dsTrials.Tables[0];

                // Clone copies the schema only, giving three empty tables that rows of dt can be
                // imported into.
                _convertedTrials = dt.Clone();
                _unConvertedTrials = dt.Clone();
                _purchasesWithoutTrial = dt.Clone();

                DataRowCollection rows = dsTrials.Tables[0].Rows;
                // This count includes rows that are later skipped for a missing OrderDate.
                _strAnalysis += string.Format("Analyzing {0} licenses.\r\n", dsTrials.Tables[0].Rows.Count);
                if (rows != null)
                {
                    List<DataRow> orgRows = new List<DataRow>();
                    string currUser = string.Empty;

                    int currOrg = -1;
                    int cumConvDays = 0;
                    int currOrgID = -1;
                    string userID = "";

                    foreach (DataRow row in rows)
                    {
                        // GetInt gives -1 when OrganizationID is null or not stored as int, which
                        // sends the row to user-based grouping.
                        currOrgID = GetInt(row, "OrganizationID");
                        userID = GetString(row, "UserID");
                        string email = GetString(row, "Email");
                        string model = GetString(row, "LicenseModel");

                        DateTime odate = GetDate(row, "OrderDate");
                        // Skipped rows count as errors and never reach a group, so GetTrialRow
                        // only sees dated rows.
                        if (odate == DateTime.MinValue)
                        {
                            NumErrors++;
                            continue;
                        }

                        // An exact, case-sensitive match; any other model, including an empty one,
                        // counts as a purchase.
                        if (model == "trial")
                        {
                            NumTrials++;
                        }
                        else
                        {
                            NumPurchases++;
                        }

                        ProcessCurrOrganization(row, currOrgID, userID, false, ref currOrg, ref currUser, ref orgRows, ref trialInfoList, ref cumConvDays);
                    }

                    // Flushes the last buffered group; the null row and the last row's keys are
                    // harmless here because bLast is true.
                    ProcessCurrOrganization(null, currOrgID, userID, true, ref currOrg, ref currUser, ref orgRows, ref trialInfoList, ref cumConvDays);

                    // The average is taken per converted trial and rounded up; with no converted
                    // trials it is set to 0 and no division happens.
                    if (_numConvertedTrials > 0)
                    {
                        double avg = (double)cumConvDays / (double)_numConvertedTrials;

                        _convAvgDays = (int)Math.Ceiling(avg);
                    }
                    else
                    {
                        _convAvgDays = 0;
                    }

                    _strAnalysis += string.Format("Total Trials: {0}, Total Purchases: {1}\r\n", NumTrials, NumPurchases);
                    _strAnalysis += string.Format("Total Converted Trials: {0}, Total Unconverted Trials: {1}, Total Purchases Without a trial: {2}\r\n", _numConvertedTrials, _numUnConvertedTrials, NumPurchasesWithoutTrial);
                    _strAnalysis += string.Format("Total Errors: {0}\r\n", NumErrors);

                    foreach (var info in trialInfoList)
                    {
                        // The report prints TotalDays with its fraction, unlike ConversionPeriod,
                        // which truncates.
                        TimeSpan span = info.PurchaseDate - info.TrialDate;
                        _strAnalysis += string.Format("Email: {0}, Trial Date: {1}, Purchase Date: {2}, Duration: {3} days\r\n", info.CustomerInfo.Email, info.TrialDate.ToShortDateString(), info.PurchaseDate.ToShortDateString(), span.TotalDays);
                    }
                }
            }

            return dsTrials;
        }

        /// <summary>
        /// Returns an empty string for DBNull or for any failure, such as a missing column.
        /// </summary>
        string GetString(DataRow row, string field)
        {
            string data = string.Empty;

            try
            {
                if (!row.IsNull(field))
                    data = row[field].ToString();
            }
            catch { }

            return data;
        }

        /// <summary>
        /// Unboxing needs a boxed int, so a column of another numeric type yields -1, as does
        /// DBNull.
        /// </summary>
        int GetInt(DataRow row, string field)
        {
            int data = -1;

            try
            {
                if (!row.IsNull(field))
                    data = (int)row[field];
            }
            catch { }

            return data;
        }

        /// <summary>
        /// Returns the trial row (bTrial) or non-trial row (!bTrial) with the latest OrderDate, and
        /// counts all matching rows in totalTrials. Ties keep the earlier row because the
        /// comparison is strict, and rows dated DateTime.MinValue are counted but never chosen.
        /// Returns null when no row qualifies, and message keeps only the last exception text.
        /// </summary>
        DataRow GetTrialRow(List<DataRow> rows, bool bTrial, out int totalTrials, out string message)
        {
            message = string.Empty;
            totalTrials = 0;

            DataRow maxTrialRow = null;
            DateTime trialDate = DateTime.MinValue;

            foreach (DataRow row in rows)
            {
                // This line is read outside the try blocks, so a missing LicenseModel column
                // throws to the caller.
                string model = row["LicenseModel"].ToString();
                if (bTrial)
                {
                    if (model == "trial")
                    {
                        try
                        {
                            totalTrials++;
                            DateTime date = GetDate(row, "OrderDate");
                            if (trialDate < date)
                            {
                                maxTrialRow = row;
                                trialDate = date;
                            }
                        }
                        catch (Exception ex)
                        {
                            message = ex.Message;
                        }
                    }
                }
                else
                {
                    if (model != "trial")
                    {
                        try
                        {
                            totalTrials++;
                            DateTime date = GetDate(row, "OrderDate");
                            if (trialDate < date)
                            {
                                maxTrialRow = row;
                                trialDate = date;
                            }
                        }
                        catch (Exception ex)
                        {
                            message = ex.Message;
                        }
                    }
                }
            }

            return maxTrialRow;
        }
    }
}
