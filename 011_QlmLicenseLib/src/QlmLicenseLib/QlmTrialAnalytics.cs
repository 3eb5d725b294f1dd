/*
 * Queries trial and purchase records through a QlmLicense, loads the XML reply into a DataSet and
 * derives conversion statistics from it. Load resets the counters and runs the query. It then
 * walks the rows in the order returned and hands each dated row to ProcessRow, which gathers
 * consecutive rows sharing an id (or, when the id is negative, a key) and passes each finished
 * group to AnalyzeGroup. AnalyzeGroup uses FindRow to pick one trial row and one purchase row per
 * group, files the group as converted, unconverted or purchase without trial, and adds to the
 * counters and a running day total. Because a group closes as soon as the id or key changes, one
 * customer's rows must arrive next to each other.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace QlmLicenseLib
{
    // Here we are calculating trial analytics based on the trial data

    // Success is measured as 1) conversion rate, 2) conversion time
    public class QlmTrialAnalytics
    {
        #region Trial Results
        // Store trial analysis here
        public string AnalysisReport { get; set; }

        public int NumTrials { get; set; }
        public int NumPurchases { get; set; }
        public int NumUnconvertedTrials { get; set; }
        public int NumPurchasesWithoutTrial { get; set; }
        public int NumConvertedTrials { get; set; }
        public int NumErrors { get; set; }
        /// <summary>
        /// Computed on each read from NumPurchases and NumTrials. It is -1.0 when no trials were
        /// counted and 0 when trials exist but no purchases. Otherwise it is purchases divided by
        /// trials, e.g. 3 purchases over 12 trials gives 0.25. Every non-trial row counts as a
        /// purchase, so the value can exceed 1.
        /// </summary>
        public double ConversionRate
        {
            get
            {
                double result = -1.0;
                try
                {
                    if (NumTrials != 0)
                    {
                        if (NumPurchases != 0)
                            return (double)NumPurchases / (double)NumTrials;
                        return (double)0;
                    }
                }
                catch
                {
                }
                return result;
            }
        }
        /// <summary>
        /// Load sets this as the rounded mean of the summed conversion days over
        /// NumConvertedTrials; the min and max are updated in AnalyzeGroup from each converted
        /// group's ConversionDays.
        /// </summary>
        public int AverageConversionPeriod { get; set; }
        public int MinConversionPeriod { get; set; }
        public int MaxConversionPeriod { get; set; }
        public int NumTrialsAfterPurchase { get; set; }
        public int NumPurchasesWithTrial { get; set; }

        /// <summary>
        /// These tables start empty, and Load replaces them with schema-only clones of the query
        /// result table that AnalyzeGroup fills with whole customer groups. When a query returns no
        /// rows they are not replaced and keep what an earlier Load put there.
        /// </summary>
        public DataTable ConvertedTrials { get; set; } = new DataTable();
        public DataTable UnConvertedTrials { get; set; } = new DataTable();
        public DataTable PurchasesWithoutTrial { get; set; } = new DataTable();

        #endregion
        /// <summary>
        /// Holds the DataSet parsed from the last query reply, or null when the reply was empty or
        /// could not be parsed; Load also returns it.
        /// </summary>
        public DataSet dsTrials = null;

        public QlmTrialAnalytics()
        {
        }

        /// <summary>
        /// Any failed cast, including a DBNull value or a missing column, yields DateTime.MinValue,
        /// which Load treats as an undated row.
        /// </summary>
        private DateTime GetDate(DataRow row, string column)
        {
            DateTime result = DateTime.MinValue;
            try
            {
                result = (DateTime)row[column];
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Zeroes every counter before a new Load. AnalysisReport and the three result tables are
        /// not touched here, so report text from earlier loads stays and keeps growing.
        /// </summary>
        private void Reset()
        {
            MaxConversionPeriod = 0;
            NumTrials = 0;
            NumConvertedTrials = 0;
            AverageConversionPeriod = 0;
            NumPurchasesWithTrial = 0;
            NumUnconvertedTrials = 0;
            NumPurchasesWithoutTrial = 0;
            NumErrors = 0;
            NumPurchases = 0;
            NumTrialsAfterPurchase = 0;
            MinConversionPeriod = 0;
        }

        // Calculate the analytics based on the rows collected for one customer
        private void AnalyzeGroup(List<DataRow> rows, ref List<QlmTrialInfo> trials, ref int totalDays)
        {
            // Both FindRow calls share this variable, so each error is checked and counted right
            // after its own call, before the next search overwrites it.
            string error;

            int trialCount = 0;
            // A null row means the group has no row of that kind. An empty group, such as the one
            // passed on the first id change, leaves both rows null and changes nothing.
            DataRow trialRow = FindRow(rows, true, out trialCount, out error);
            if (!string.IsNullOrEmpty(error))
            {
                NumErrors++;
                Trace.WriteLine(error);
            }

            int purchaseCount = 0;
            DataRow purchaseRow = FindRow(rows, false, out purchaseCount, out error);
            if (!string.IsNullOrEmpty(error))
            {
                NumErrors++;
                Trace.WriteLine(error);
            }

            if (trialRow != null && purchaseRow != null)
            {
                DateTime trialDate = GetDate(trialRow, StringTable.Lookup(114335));
                DateTime purchaseDate = GetDate(purchaseRow, StringTable.Lookup(114335));
                // A negative span means the chosen purchase is dated before the chosen trial. For
                // example, a trial on the 10th and a purchase on the 3rd give -7 days, so the
                // group's purchases count as purchases without trial and its trials as trials
                // after purchase.
                TimeSpan period = purchaseDate - trialDate;
                bool purchasedBeforeTrial = period.TotalDays < 0.0;
                if (purchasedBeforeTrial)
                {
                    NumTrialsAfterPurchase += trialCount;
                    NumPurchasesWithoutTrial += purchaseCount;
                    AddRows(PurchasesWithoutTrial, rows);
                }
                else
                {
                    NumConvertedTrials += trialCount;
                    NumPurchasesWithTrial += purchaseCount;
                    AddRows(ConvertedTrials, rows);

                    // Only this branch records a QlmTrialInfo. A ConversionDays of -1 leaves the
                    // day total, min and max untouched, yet the group's trial rows still count
                    // toward NumConvertedTrials, which divides the total for the average.
                    QlmCustomerInfo customer = new QlmCustomerInfo(purchaseRow);
                    QlmTrialInfo trial = new QlmTrialInfo(customer, trialDate, purchaseDate);
                    trials.Add(trial);
                    int days = trial.ConversionDays;
                    if (days != -1)
                    {
                        // There is a conversion
                        if (days > MaxConversionPeriod)
                            MaxConversionPeriod = days;
                        else if (days <= MinConversionPeriod)
                            MinConversionPeriod = days;
                        // totalDays is passed by ref from Load so the sum carries across groups.
                        totalDays = totalDays + days;
                    }
                }
            }
            else if (trialRow != null && purchaseRow == null)
            {
                // A group with trial rows and no purchase row counts every trial row in it as
                // unconverted.
                NumUnconvertedTrials += trialCount;
                AddRows(UnConvertedTrials, rows);
            }
            else
                // Count purchases that happened before first trial
                if (trialRow == null && purchaseRow != null)
            {
                // Purchases with no trial row in their group go to the same counter and table as
                // purchases dated before their trial.
                NumPurchasesWithoutTrial += purchaseCount;
                AddRows(PurchasesWithoutTrial, rows);
            }
        }

        /// <summary>
        /// ImportRow copies each row into the target, which is why Load gives the targets the
        /// source schema first.
        /// </summary>
        private void AddRows(DataTable table, List<DataRow> rows)
        {
            foreach (DataRow row in rows)
            {
                table.ImportRow(row);
            }
        }

        /// <summary>
        /// Collect the rows of one customer and analyze them once the customer changes or the last row was read
        /// </summary>
        private void ProcessRow(DataRow row, int id, string key, bool isLast, ref int lastId, ref string lastKey, ref List<DataRow> rows, ref List<QlmTrialInfo> trials, ref int totalDays)
        {
            // A non-negative id selects grouping by id. A negative id, which GetInt returns for a
            // null or non-int value, falls back to grouping by key.
            if (id >= 0)
            {
                // A changed id or the final call from Load analyzes the collected group and starts
                // a new one with the current row. Since lastId starts at -1, the first row also
                // triggers this on an empty list. On the final call the row is null, so the list
                // keeps that null after the last analysis.
                if (isLast || id != lastId)
                {
                    AnalyzeGroup(rows, ref trials, ref totalDays);
                    rows.Clear();
                    rows.Add(row);
                    lastId = id;
                }
                else
                {
                    rows.Add(row);
                    lastId = id;
                }
                return;
            }

            // For keys, a change closes a group only when the previous key is non-empty, so the
            // first row starts a group instead of analyzing an empty list.
            if (isLast || (key != lastKey && !string.IsNullOrEmpty(lastKey)))
            {
                AnalyzeGroup(rows, ref trials, ref totalDays);
                rows.Clear();
                rows.Add(row);
                lastKey = key;
            }
            else
            {
                rows.Add(row);
                lastKey = key;
            }
        }

        /// <summary>
        /// Null values and read failures both give an empty string, so a missing key reads the same
        /// as an empty one.
        /// </summary>
        private string GetString(DataRow row, string column)
        {
            string result = string.Empty;
            try
            {
                if (!row.IsNull(column))
                    result = Convert.ToString(row[column]);
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Returns -1 when the value is null or cannot be unboxed as an int; ProcessRow then groups
        /// by key.
        /// </summary>
        private int GetInt(DataRow row, string column)
        {
            int result = -1;
            try
            {
                if (!row.IsNull(column))
                    result = (int)row[column];
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// matchType true selects rows whose type equals the trial type string, and false selects
        /// every other row. count tallies all selected rows. result is replaced by each selected
        /// row dated after DateTime.MinValue, so the last such row in list order is returned.
        /// </summary>
        private DataRow FindRow(List<DataRow> rows, bool matchType, out int count, out string error)
        {
            DataRow result = null;
            DateTime minDate = DateTime.MinValue;
            count = 0;
            error = string.Empty;

            foreach (DataRow row in rows)
            {
                string type = Convert.ToString(row[StringTable.Lookup(105288)]);
                if (matchType)
                {
                    if (type == StringTable.Lookup(106427))
                    {
                        try
                        {
                            count = count + 1;
                            DateTime date = GetDate(row, StringTable.Lookup(106373));
                            if (minDate < date)
                                result = row;
                        }
                        catch (Exception ex)
                        {
                            error = ex.Message;
                        }
                    }
                }
                else if (type != StringTable.Lookup(106427))
                {
                    try
                    {
                        count = count + 1;
                        DateTime date = GetDate(row, StringTable.Lookup(106373));
                        if (minDate < date)
                            result = row;
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null for an empty string or any failure while reading. DTD processing is
        /// prohibited and no resolver is set, so the reader neither processes DTDs nor fetches
        /// external resources.
        /// </summary>
        private static DataSet ReadDataSet(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return null;
            try
            {
                DataSet dataSet = new DataSet();
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (StringReader stringReader = new StringReader(xml))
                using (XmlReader reader = XmlReader.Create(stringReader, settings))
                {
                    dataSet.ReadXml(reader);
                }
                return dataSet;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Load the trial data matching the filter and compute the analytics
        /// </summary>
        /// <param name="license"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public DataSet Load(QlmLicense license, string filter)
        {
            DataTable table = null;
            DataRowCollection rows = null;
            List<QlmTrialInfo> trials = new List<QlmTrialInfo>();
            // Resetting first makes the counters reflect only this query.
            Reset();

            string dataSetXml = string.Empty;
            string response = string.Empty;

            // The query is the looked-up prefix, then the looked-up joiner and the caller's filter
            // text when a filter is given, then the looked-up suffix.
            string query = StringTable.Lookup(108603);
            if (!string.IsNullOrEmpty(filter))
            {
                query = query + StringTable.Lookup(108790);
                query = query + filter;
            }
            query = query + StringTable.Lookup(108746);

            // The result set comes back as XML in dataSetXml; response is filled by the call but
            // not read here.
            license.ExecuteQuery(string.Empty, StringTable.Lookup(110327), query, -1, string.Empty, string.Empty, ref dataSetXml, ref response);

            dsTrials = ReadDataSet(dataSetXml);
            if (dsTrials != null)
            {
                if (dsTrials.Tables.Count > 0 && dsTrials.Tables[0].Rows.Count > 0)
                {
                    table = dsTrials.Tables[0];
                    // Clone copies only the schema, so the three result tables get the query
                    // table's columns without its rows.
                    ConvertedTrials = table.Clone();
                    UnConvertedTrials = table.Clone();
                    PurchasesWithoutTrial = table.Clone();
                    rows = table.Rows;
                    AnalysisReport = AnalysisReport + string.Format(StringTable.Lookup(107886), dsTrials.Tables[0].Rows.Count);

                    if (rows != null)
                    {
                        List<DataRow> group = new List<DataRow>();
                        string lastKey = string.Empty;
                        // lastId -1 and an empty lastKey mean no group is open yet. id and key
                        // live outside the loop so the final ProcessRow call sees the values of
                        // the last row read.
                        int lastId = -1;
                        int totalDays = 0;
                        int id = -1;
                        string key = "";

                        foreach (DataRow row in rows)
                        {
                            id = GetInt(row, StringTable.Lookup(107656));
                            key = GetString(row, StringTable.Lookup(107673));
                            string type = GetString(row, StringTable.Lookup(108396));
                            DateTime date = GetDate(row, StringTable.Lookup(108415));

                            // Rows with a missing or unreadable date count as errors. They are not
                            // tallied as trial or purchase and are never grouped, so they never
                            // reach the result tables.
                            if (date == DateTime.MinValue)
                            {
                                NumErrors++;
                            }
                            else
                            {
                                // Any type other than the trial value counts as a purchase.
                                if (type == StringTable.Lookup(108357))
                                    NumTrials++;
                                else
                                    NumPurchases++;

                                ProcessRow(row, id, key, false, ref lastId, ref lastKey, ref group, ref trials, ref totalDays);
                            }
                        }

                        // This extra call with isLast true flushes the group still open after the
                        // loop; without it the last customer would never be analyzed.
                        ProcessRow(null, id, key, true, ref lastId, ref lastKey, ref group, ref trials, ref totalDays);

                        if (NumConvertedTrials > 0)
                        {
                            // Example: 45 summed days over 4 converted trial rows gives 11.25,
                            // rounded to 11.
                            double average = (double)totalDays / (double)NumConvertedTrials;
                            AverageConversionPeriod = (int)Math.Round(average);
                        }
                        else
                            AverageConversionPeriod = 0;

                        AnalysisReport = AnalysisReport + string.Format(StringTable.Lookup(108367), NumTrials, NumPurchases);
                        AnalysisReport = AnalysisReport + string.Format(StringTable.Lookup(108301), NumConvertedTrials, NumUnconvertedTrials, NumPurchasesWithoutTrial);
                        AnalysisReport = AnalysisReport + string.Format(StringTable.Lookup(108458), NumErrors);

                        // Writes one line per converted group, with the span recomputed from the
                        // stored dates as fractional days.
                        foreach (QlmTrialInfo trial in trials)
                        {
                            TimeSpan period = trial.PurchaseDate - trial.TrialDate;
                            AnalysisReport = AnalysisReport + string.Format(StringTable.Lookup(108422),
                                trial.Customer,
                                trial.TrialDate.ToString(),
                                trial.PurchaseDate.ToString(),
                                period.TotalDays);
                        }
                    }
                }
            }
            // The result is null when the reply could not be parsed, and the counters have still
            // been reset.
            return dsTrials;
        }
    }
}
