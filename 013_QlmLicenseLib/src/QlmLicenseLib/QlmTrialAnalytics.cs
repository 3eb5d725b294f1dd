/*
 * Computes trial-to-purchase analytics from tracking records. Load builds a WHERE clause over an
 * event-date range plus an optional filter, fetches the "TrialTrackers" table through
 * QlmServerUtils and converts the result into dsTrials. It walks the rows in order, counts each
 * one as a trial or a purchase by its OrderId, and passes it to TrackTrialInfo, which groups
 * consecutive rows into runs by the iuidx key or by email. Each finished run goes to CountTrial,
 * which classifies it, updates the counter fields and copies its rows into one of three tables
 * cloned from the source schema. Load does not call ResetStatsDataTables, so a second Load adds
 * onto the earlier counts and report text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace QlmLicenseLib
{
    /// <summary>
    /// Counters are plain settable properties over private fields; Load and CountTrial write the
    /// fields directly, bypassing the setters.
    /// </summary>
    public class QlmTrialAnalytics
    {
        public QlmTrialAnalytics()
        {
        }

        #region Properties

        /// <summary>
        /// The number of trial records
        /// </summary>
        public int NumTrials
        {
            // Backed by numTrials, declared further down beside numPurchases; Load increments it
            // once for each valid-dated row whose OrderId contains "Free".
            get
            {
                return this.numTrials;
            }
            set
            {
                this.numTrials = value;
            }
        }

        /// <summary>
        /// The number of purchase records
        /// </summary>
        public int NumPurchases
        {
            get
            {
                return this.numPurchases;
            }
            set
            {
                this.numPurchases = value;
            }
        }

        /// <summary>
        /// CountTrial raises this by the number of start records in runs that have a start record
        /// but no end record.
        /// </summary>
        private int numUnconvertedTrials = 0;
        /// <summary>
        /// The number of unconverted trials - i.e. number of trials that do not become purchased
        /// </summary>
        public int NumUnconvertedTrials
        {
            get
            {
                return this.numUnconvertedTrials;
            }
            set
            {
                this.numUnconvertedTrials = value;
            }
        }

        /// <summary>
        /// CountTrial raises this for runs with only an end record, and also for runs whose end
        /// record is dated before the start record.
        /// </summary>
        private int numPurchasesWIthoutTrial = 0;
        /// <summary>
        /// The number of purchases without trial
        /// </summary>
        public int NumPurchasesWithoutTrial
        {
            get
            {
                return this.numPurchasesWIthoutTrial;
            }
            set
            {
                this.numPurchasesWIthoutTrial = value;
            }
        }

        /// <summary>
        /// CountTrial raises this by the start-record count of runs whose end is not before the
        /// start; Load also uses it as the divisor for AverageConversionPeriod.
        /// </summary>
        private int numConvertedTrials = 0;
        /// <summary>
        /// The number of converted trials - i.e. number of trials that become purchased
        /// </summary>
        public int NumConvertedTrials
        {
            get
            {
                return this.numConvertedTrials;
            }
            set
            {
                this.numConvertedTrials = value;
            }
        }

        /// <summary>
        /// Incremented once for each row with no readable EventDate, and once for each
        /// GetTrialRecord call that returned an error message.
        /// </summary>
        private int numErrors = 0;
        /// <summary>
        /// The number of trials that contained invalid records or dates
        /// </summary>
        public int NumErrors
        {
            get
            {
                return this.numErrors;
            }
            set
            {
                this.numErrors = value;
            }
        }

        /// <summary>
        /// The rate at which trials convert to purchases (returns < 0.0 if there are no trials)
        /// </summary>
        public double ConversionRate
        {
            get
            {
                // Starting at -1.0 makes zero trials yield a negative value instead of dividing by
                // zero.
                double result = -1.0;
                try
                {
                    if ((NumTrials != 0))
                    {
                        if ((NumPurchases == 0))
                        {
                            result = 0.0;
                        }
                        else
                        {
                            // This is all purchases over all trials, not converted trials only: 3
                            // purchases over 12 trials gives 0.25. Because purchases without a
                            // trial also count, 5 purchases over 2 trials gives 2.5.
                            result = ((double)NumPurchases / NumTrials);
                        }
                    }
                }
                catch
                {
                }
                return result;
            }
        }

        /// <summary>
        /// Load sets this to sumDaysConv divided by numConvertedTrials, rounded, or to 0 when there
        /// are no converted trials.
        /// </summary>
        private int averageConversionPeriod = 0;
        /// <summary>
        /// The average conversion period in days
        /// </summary>
        public int AverageConversionPeriod
        {
            get
            {
                return averageConversionPeriod;
            }
            set
            {
                averageConversionPeriod = value;
            }
        }

        private int minConversionPeriod = 0;
        /// <summary>
        /// The minimum conversion period in days
        /// </summary>
        public int MinConversionPeriod
        {
            get
            {
                return minConversionPeriod;
            }
            set
            {
                minConversionPeriod = value;
            }
        }

        /// <summary>
        /// CountTrial raises this whenever a valid conversion period exceeds the current value;
        /// from 0, periods 5 and then 12 leave 12.
        /// </summary>
        private int maxConversionPeriod = 0;
        /// <summary>
        /// The maximum conversion period in days
        /// </summary>
        public int MaxConversionPeriod
        {
            get
            {
                return maxConversionPeriod;
            }
            set
            {
                maxConversionPeriod = value;
            }
        }

        private int numPurchasesWithTrial = 0;
        /// <summary>
        /// The number of purchases with trials
        /// </summary>
        public int NumPurchasesWithTrial
        {
            get
            {
                return numPurchasesWithTrial;
            }
            set
            {
                numPurchasesWithTrial = value;
            }
        }

        private int numTrialsAfterPurchase = 0;
        /// <summary>
        /// The number of trials activated afters a purchase
        /// </summary>
        public int NumTrialsAfterPurchase
        {
            get
            {
                return numTrialsAfterPurchase;
            }
            set
            {
                numTrialsAfterPurchase = value;
            }
        }

        /// <summary>
        /// Load only appends to this and never clears it. On the first append it is still null,
        /// which string concatenation treats as empty.
        /// </summary>
        private string analysisReport;
        /// <summary>
        /// A description of the analysis
        /// </summary>
        public string AnalysisReport
        {
            get
            {
                return analysisReport;
            }
            set
            {
                analysisReport = value;
            }
        }

        #endregion

        #region Data tables and datasets

        /// <summary>
        /// Load replaces all three tables with empty clones of the fetched table's schema so that
        /// ImportRow copies rows into matching columns.
        /// </summary>
        private DataTable trialsWithoutConversion = new DataTable();
        /// <summary>
        /// Data table of trials that have not yet converted
        /// </summary>
        public DataTable UnConvertedTrials
        {
            get
            {
                return trialsWithoutConversion;
            }
            set
            {
                trialsWithoutConversion = value;
            }
        }

        private DataTable trialsWithConversion = new DataTable();
        /// <summary>
        /// Data table of trials that have converted to a purchase
        /// </summary>
        public DataTable ConvertedTrials
        {
            get
            {
                return trialsWithConversion;
            }
            set
            {
                trialsWithConversion = value;
            }
        }

        private DataTable purchasesWithoutTrial = new DataTable();
        /// <summary>
        /// Data table of purchases that were not preceeded by a trial
        /// </summary>
        public DataTable PurchasesWithoutTrial
        {
            get
            {
                return purchasesWithoutTrial;
            }
            set
            {
                purchasesWithoutTrial = value;
            }
        }

        #endregion

        /// <summary>
        /// DataSet containing the trial tracking records loaded by Load
        /// </summary>
        #region Datasets
        public DataSet dsTrials = null;
        #endregion

        /// <summary>
        /// The cast throws for a missing column, DBNull or a non-DateTime value, and the swallowed
        /// exception leaves DateTime.MinValue. Load treats that value as an error row.
        /// </summary>
        DateTime GetValDate(DataRow drval, string strFieldName)
        {
            DateTime dtRes = DateTime.MinValue;
            try
            {
                dtRes = (DateTime)drval[strFieldName];
            }
            catch
            {
            }
            return dtRes;
        }

        /// <summary>
        /// Zeroes every counter, but leaves AnalysisReport and the three data tables as they are.
        /// </summary>
        void ResetStatsDataTables()
        {
            try
            {
                // Initialise the stats counters
                //
                NumPurchases = 0;
                NumPurchasesWithoutTrial = 0;
                NumPurchasesWithTrial = 0;
                NumTrials = 0;
                NumTrialsAfterPurchase = 0;
                NumUnconvertedTrials = 0;
                NumConvertedTrials = 0;
                NumErrors = 0;
                AverageConversionPeriod = 0;
                MinConversionPeriod = 0;
                MaxConversionPeriod = 0;
            }
            catch
            {
            }
        }

        private int numTrials = 0;
        private int numPurchases = 0;
        /// <summary>
        /// Classifies one run of rows. If it has both a start and an end record, an end dated
        /// before the start means the trial followed a purchase; otherwise the run is a conversion,
        /// which is added to conversions and folded into sumDaysConv and the period bounds. A run
        /// with only a start is unconverted, and one with only an end is a purchase without trial.
        /// A run with neither, including an empty list, changes nothing.
        /// </summary>
        void CountTrial(List<DataRow> curTrial, ref List<QlmTrialInfo> conversions, ref int sumDaysConv)
        {
            string strError;
            int startTrials;
            DataRow trialStart = GetTrialRecord(curTrial, true, out startTrials, out strError);
            if ((!string.IsNullOrEmpty(strError)))
            {
                numErrors++;
                QlmUtils.LogError(strError);
            }

            int endTrials;
            DataRow trialEnd = GetTrialRecord(curTrial, false, out endTrials, out strError);
            if ((!string.IsNullOrEmpty(strError)))
            {
                numErrors++;
                QlmUtils.LogError(strError);
            }

            if ((trialStart != null) && (trialEnd != null))
            {
                DateTime dtStart = GetValDate(trialStart, "StartDate");
                DateTime dtEnd = GetValDate(trialEnd, "StartDate");
                // Both records are read from their StartDate field. A start on day 1 and an end on
                // day 11 give 10 days; an end on day 1 after a start on day 5 gives -4 and takes
                // the negative branch.
                TimeSpan diff = dtEnd.Subtract(dtStart);
                bool negDiff = (diff.TotalDays < 0.0);

                if (negDiff)
                {
                    // The trial was activated after the purchase
                    //
                    numTrialsAfterPurchase += startTrials;
                    // Both sides of such a run count against purchases: start records become
                    // trials after purchase, end records become purchases without trial, and the
                    // rows go to PurchasesWithoutTrial.
                    numPurchasesWIthoutTrial += endTrials;
                    ImportRows(purchasesWithoutTrial, curTrial);
                }
                else
                {
                    numConvertedTrials += startTrials;
                    numPurchasesWithTrial += endTrials;
                    ImportRows(trialsWithConversion, curTrial);

                    // Customer details come from the end record, so the conversion is reported
                    // under that record's email.
                    QlmCustomerInfo ci = QlmTrialHelper.GetCustomerInfo(trialEnd);
                    QlmTrialInfo ti = new QlmTrialInfo(ci, dtStart, dtEnd);
                    conversions.Add(ti);

                    int conversionPeriod = QlmTrialHelper.GetConversionPeriod(ti);
                    // A period of -1 is skipped, so that conversion is still counted in
                    // numConvertedTrials but adds nothing to sumDaysConv.
                    if ((conversionPeriod != -1))
                    {
                        if ((conversionPeriod > maxConversionPeriod))
                        {
                            maxConversionPeriod = conversionPeriod;
                        }
                        else if ((conversionPeriod <= minConversionPeriod))
                        {
                            minConversionPeriod = conversionPeriod;
                        }

                        sumDaysConv = sumDaysConv + conversionPeriod;
                    }
                }
            }
            else if ((trialStart != null) && (trialEnd == null))
            {
                numUnconvertedTrials += startTrials;
                ImportRows(trialsWithoutConversion, curTrial);
            }
            else if ((trialStart == null) && (trialEnd != null))
            {
                numPurchasesWIthoutTrial += endTrials;
                ImportRows(purchasesWithoutTrial, curTrial);
            }
        }

        private void AddRowsToList(BindingList<DataRow> list, List<DataRow> rows)
        {
            foreach (DataRow dr in rows)
            {
                list.Add(dr);
            }
        }

        /// <summary>
        /// ImportRow copies each row's values into table; Load makes every target table a clone of
        /// the source schema so that the columns line up.
        /// </summary>
        private void ImportRows(DataTable table, List<DataRow> rows)
        {
            foreach (DataRow dr in rows)
            {
                table.ImportRow(dr);
            }
        }

        public DataSet Load(QlmLicense license, string filter)
        {
            List<QlmTrialInfo> conversions = new List<QlmTrialInfo>();
            QlmTrialHelper.Instance(this);

            string strData = string.Empty;
            string strPrev = string.Empty;
            // The #TRACKINGFROM# and #TRACKINGTO# tokens are passed unchanged inside the clause
            // text given to GetDatabaseTable.
            string ss = "WHERE (EventDate BETWEEN #TRACKINGFROM# AND #TRACKINGTO#)";

            if ((!string.IsNullOrEmpty(filter)))
            {
                // filter is appended after AND as raw clause text, so it must be valid in that
                // position.
                ss = ss + " AND ";
                ss = ss + filter;
            }
            // Ordering by Email and then EventDate keeps each customer's rows adjacent, which the
            // email-based grouping in TrackTrialInfo relies on.
            ss = ss + " ORDER BY Email, EventDate";

            QlmServerUtils.Instance().GetDatabaseTable(license, string.Empty, "TrialTrackers", ss, -1, string.Empty, string.Empty, out strData, out strPrev);

            // Build separate data tables for trials and purchases
            //
            dsTrials = HolderNode263.ConvertToDataSet(strData);

            // If the dataset is null or has no tables or rows, Load returns it without touching
            // the counters, tables or report.
            if ((dsTrials != null))
            {
                if ((dsTrials.Tables.Count > 0) && (dsTrials.Tables[0].Rows.Count > 0))
                {
                    DataTable dtTrials = dsTrials.Tables[0];
                    ConvertedTrials = dtTrials.Clone();
                    UnConvertedTrials = dtTrials.Clone();
                    PurchasesWithoutTrial = dtTrials.Clone();

                    DataRowCollection curDataRows = dsTrials.Tables[0].Rows;
                    AnalysisReport = AnalysisReport + string.Format("", dsTrials.Tables[0].Rows.Count);

                    if ((curDataRows != null))
                    {
                        // listTrials holds the rows of the pending run, while prevTrialKey and
                        // strEmail carry that run's key and email between TrackTrialInfo calls.
                        List<DataRow> listTrials = new List<DataRow>();
                        string strEmail = string.Empty;
                        int prevTrialKey = -1;
                        int sumDaysConv = 0;
                        int trialKey = -1;
                        string thisEmail = "";

                        foreach (DataRow dr in curDataRows)
                        {
                            trialKey = GetTrialIndex(dr, "iuidx");
                            thisEmail = GetStringTrackingData(dr, "Email");
                            string strCode = GetStringTrackingData(dr, "AppCode");
                            string strProd = GetStringTrackingData(dr, "OrderId");

                            // A row without a valid EventDate is counted as an error and never
                            // joins a run.
                            DateTime dtFrom = GetValDate(dr, "EventDate");

                            if ((dtFrom.Equals(DateTime.MinValue)))
                            {
                                this.numErrors++;
                            }
                            else
                            {
                                // Contains is case-sensitive, so an OrderId containing "free" in
                                // lower case counts as a purchase.
                                if ((strProd.Contains("Free")))
                                {
                                    this.numTrials++;
                                }
                                else
                                {
                                    this.numPurchases++;
                                }

                                TrackTrialInfo(dr, trialKey, thisEmail, false, ref prevTrialKey, ref strEmail, ref listTrials, ref conversions, ref sumDaysConv);
                            }
                        }

                        // A final call with a null row flushes the pending run. trialKey and
                        // thisEmail still hold the last row's values, so that row's key decides
                        // which grouping branch does the flush.
                        TrackTrialInfo(null, trialKey, thisEmail, true, ref prevTrialKey, ref strEmail, ref listTrials, ref conversions, ref sumDaysConv);

                        if (this.numConvertedTrials > 0)
                        {
                            // With sumDaysConv 25 over 2 converted trials the mean is 12.5, and
                            // Math.Round's default to-even rounding gives 12.
                            this.AverageConversionPeriod = (int)Math.Round((double)sumDaysConv / this.numConvertedTrials);
                        }
                        else
                        {
                            this.AverageConversionPeriod = 0;
                        }

                        AnalysisReport = AnalysisReport + string.Format("Trials = {0}, Purchases = {1}\r\n", numTrials, numPurchases);
                        AnalysisReport = AnalysisReport + string.Format("Conversions = {0}, Non-Conversions = {1}, Purchases Without Trial = {2}\r\n", numConvertedTrials, numUnconvertedTrials, numPurchasesWIthoutTrial);
                        AnalysisReport = AnalysisReport + string.Format("Trials With Errors = {0}\r\n", NumErrors);

                        // Report each conversion
                        //
                        foreach (QlmTrialInfo ti in conversions)
                        {
                            // Days are recomputed from the stored dates, so the report prints
                            // fractional TotalDays rather than the value from GetConversionPeriod.
                            TimeSpan span = ti.DateTo - ti.DateFrom;
                            AnalysisReport = AnalysisReport + string.Format("Conversion from {0} ({1} - {2}) in {3} days\r\n", ti.CustomerInfo.Email, ti.DateFrom.ToString(), ti.DateTo.ToString(), span.TotalDays);
                        }
                    }
                }
            }
            return dsTrials;
        }

        /// <summary>
        /// Returns an empty string for DBNull or a failed lookup, so callers can call Contains on
        /// the result without a null check.
        /// </summary>
        private string GetStringTrackingData(DataRow dr, string strFieldName)
        {
            string strRes = string.Empty;
            try
            {
                if ((!dr.IsNull(strFieldName)))
                {
                    strRes = dr[strFieldName].ToString();
                }
            }
            catch
            {
            }
            return strRes;
        }

        /// <summary>
        /// The unboxing cast only succeeds for an Int32 value; any other type or a missing column
        /// leaves -1, which sends TrackTrialInfo to email grouping.
        /// </summary>
        private int GetTrialIndex(DataRow dr, string strFieldName)
        {
            int index = -1;
            try
            {
                if ((!dr.IsNull(strFieldName)))
                {
                    index = (int)dr[strFieldName];
                }
            }
            catch
            {
            }
            return index;
        }

        /// <summary>
        /// Scans a run for start records (type containing the match text when trialStart is true)
        /// or end records (type exactly equal). It counts the matches in numRecords and returns a
        /// matching row, or null if none match. strError keeps the message of the last exception
        /// caught in the per-row block.
        /// </summary>
        private DataRow GetTrialRecord(List<DataRow> curTrial, bool trialStart, out int numRecords, out string strError)
        {
            strError = string.Empty;
            numRecords = 0;
            DataRow result = null;
            DateTime dtLatest = DateTime.MinValue;

            foreach (DataRow dr in curTrial)
            {
                // This lookup sits outside the try, so an exception from it propagates to
                // CountTrial and Load.
                string strType = dr[""].ToString();
                if (trialStart)
                {
                    if ((strType.Contains("")))
                    {
                        try
                        {
                            numRecords = numRecords + 1;
                            DateTime dtEvent = GetValDate(dr, "");
                            if ((dtLatest < dtEvent))
                            {
                                result = dr;
                            }
                        }
                        catch (Exception ex)
                        {
                            strError = ex.Message;
                        }
                    }
                }
                else
                {
                    if ((string.Equals(strType, "")))
                    {
                        try
                        {
                            numRecords = numRecords + 1;
                            DateTime dtEvent = GetValDate(dr, "");
                            if ((dtLatest < dtEvent))
                            {
                                result = dr;
                            }
                        }
                        catch (Exception ex)
                        {
                            strError = ex.Message;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// With a non-negative key, a key change or the last row closes the current run through
        /// CountTrial and starts a new run with dr. With a negative key, the run is closed when
        /// thisEmail equals the stored, non-empty strEmail, or on the last row; otherwise dr is
        /// appended. The first close happens on an empty list, which CountTrial ignores.
        /// </summary>
        private void TrackTrialInfo(DataRow dr, int thisTrialKey, string thisEmail, bool lastDataRow, ref int prevTrialKey, ref string strEmail, ref List<DataRow> curTrial, ref List<QlmTrialInfo> conversions, ref int sumDaysConv)
        {
            if ((thisTrialKey >= 0))
            {
                if (lastDataRow || (thisTrialKey != prevTrialKey))
                {
                    // end of a run, count the trial and start a new one
                    //
                    CountTrial(curTrial, ref conversions, ref sumDaysConv);
                    curTrial.Clear();
                    // On the final call dr is null, so the new list holds a single null entry that
                    // is never counted.
                    curTrial.Add(dr);
                    prevTrialKey = thisTrialKey;
                }
                else
                {
                    curTrial.Add(dr);
                    prevTrialKey = thisTrialKey;
                }
                return;
            }

            bool flushTrial;
            if (!lastDataRow)
            {
                // For emails a, a, b, the second a matches strEmail and closes the run holding the
                // first a, while b is appended to the run that holds the second a.
                flushTrial = string.Equals(thisEmail, strEmail) && !string.IsNullOrEmpty(strEmail);
            }
            else
            {
                flushTrial = true;
            }

            if (flushTrial)
            {
                CountTrial(curTrial, ref conversions, ref sumDaysConv);
                curTrial.Clear();
                curTrial.Add(dr);
                strEmail = thisEmail;
            }
            else
            {
                curTrial.Add(dr);
                strEmail = thisEmail;
            }
        }
    }
}
