/*
 * Measures how trial licenses turn into purchases, using rows returned by a server query. Load
 * resets the counters, fetches rows through SingletonHolder052.wfk, parses the response into
 * dsTrials and walks the first table in order. Consecutive rows that share an id, or a key when
 * the id is missing, are collected into a group. ProcessRow hands each finished group to
 * ProcessGroup, which uses FindLatestRow to pick the group's trial and purchase rows. It then
 * files the rows as converted, unconverted or purchased without trial and updates the counters and
 * conversion-period figures read through the public properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace QlmLicenseLib
{
    public class QlmTrialAnalytics
    {
        /// <summary>
        /// Load replaces all three tables with ones built from the query's first table by
        /// SingletonHolder053.wfm, so rows copied by ProcessGroup go into tables derived from that
        /// same source.
        /// </summary>
        private DataTable convertedTrials = SingletonHolder066.wgm();

        private DataTable unconvertedTrials = SingletonHolder066.wgm();

        private DataTable purchasesWithoutTrial = SingletonHolder066.wgm();



        /// <summary>
        /// Holds the DataSet parsed from the last Load response and is also Load's return value; it
        /// stays null until Load runs.
        /// </summary>
        public DataSet dsTrials = null;



        /// <summary>
        /// Tallies filled by Load and ProcessGroup and zeroed by ResetCounters; the
        /// conversion-period fields use whatever unit SingletonHolder041.weo returns.
        /// </summary>
        private int numTrials = 0;

        private int numPurchases = 0;

        private int numUnconvertedTrials = 0;

        private int numPurchasesWithoutTrial = 0;

        private int numPurchasesWithTrial = 0;

        private int numConvertedTrials = 0;

        private int numTrialsAfterPurchase = 0;

        private int numErrors = 0;

        private int averageConversionPeriod = 0;

        private int minConversionPeriod = 0;

        private int maxConversionPeriod = 0;


        public string AnalysisReport { get => analysisReport; set => analysisReport = value; }

        /// <summary>
        /// ResetCounters does not clear this, so each Load appends its lines after the text of
        /// earlier calls.
        /// </summary>
        private string analysisReport;



        public int NumTrials { get => numTrials; set => numTrials = value; }



        public int NumPurchases { get => numPurchases; set => numPurchases = value; }



        public int NumUnconvertedTrials { get => numUnconvertedTrials; set => numUnconvertedTrials = value; }


        public int NumPurchasesWithoutTrial { get => numPurchasesWithoutTrial; set => numPurchasesWithoutTrial = value; }


        public int NumConvertedTrials { get => numConvertedTrials; set => numConvertedTrials = value; }



        public int NumErrors { get => numErrors; set => numErrors = value; }


        /// <summary>
        /// Returns -1 when wea reports zero or either call throws, 0 when wec reports zero, and
        /// otherwise the ratio wec / wea.
        /// </summary>
        public double ConversionRate
        {
            get
            {
                double result = default;
                double rate = -1;
                try
                {
                    if (SingletonHolder034.wea(this) != 0)
                    {
                        if (SingletonHolder035.wec(this) != 0)
                        {
                            // Example: wec returning 3 and wea returning 12 gives 0.25.
                            rate = (double)SingletonHolder035.wec(this) / (double)SingletonHolder034.wea(this);
                        }
                        else
                        {
                            result = 0;
                            return result;
                        }
                    }
                }
                catch
                {
                }
                result = rate;
                return result;
            }
        }


        public int AverageConversionPeriod { get => averageConversionPeriod; set => averageConversionPeriod = value; }


        public int MinConversionPeriod { get => minConversionPeriod; set => minConversionPeriod = value; }


        public int MaxConversionPeriod { get => maxConversionPeriod; set => maxConversionPeriod = value; }


        public int NumTrialsAfterPurchase { get => numTrialsAfterPurchase; set => numTrialsAfterPurchase = value; }


        public int NumPurchasesWithTrial { get => numPurchasesWithTrial; set => numPurchasesWithTrial = value; }


        public DataTable ConvertedTrials { get => convertedTrials; set => convertedTrials = value; }



        public DataTable UnConvertedTrials { get => unconvertedTrials; set => unconvertedTrials = value; }


        public DataTable PurchasesWithoutTrial { get => purchasesWithoutTrial; set => purchasesWithoutTrial = value; }



        /// <summary>
        /// A DBNull or non-DateTime cell makes the unboxing cast throw, so the result falls back to
        /// DateTime.MinValue, which Load counts as an error row.
        /// </summary>
        private DateTime GetDateValue(DataRow dr, string field)
        {
            DateTime value = DateTime.MinValue;
            try
            {
                value = (DateTime)dr[field];
            }
            catch
            {
            }
            DateTime result = value;
            return result;
        }



        private void ResetCounters()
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
        /// Classifies one group of rows: both a trial and a purchase row means converted (or
        /// purchased first), only a trial row means unconverted, and only a purchase row means
        /// purchase without trial.
        /// </summary>
        private void ProcessGroup(List<DataRow> rows, ref List<QlmTrialInfo> trialList, ref int totalDays)
        {
            string errorMessage;
            int trialCount = 0;
            // An error reported here is counted and logged, but the group is still classified with
            // whatever row was found.
            DataRow trialRow = FindLatestRow(rows, true, out trialCount, out errorMessage);
            if (!StringChecks.kqi(errorMessage))
            {
                numErrors++;
                ErrorLogger.jwr(errorMessage);
            }
            int purchaseCount = 0;
            DataRow purchaseRow = FindLatestRow(rows, false, out purchaseCount, out errorMessage);
            if (!StringChecks.kqi(errorMessage))
            {
                numErrors++;
                ErrorLogger.jwr(errorMessage);
            }
            if (trialRow != null && purchaseRow != null)
            {
                DateTime trialDate = GetDateValue(trialRow, ResourceStringLookup.jkz(18316));
                DateTime purchaseDate = GetDateValue(purchaseRow, ResourceStringLookup.jkz(18316));
                TimeSpan span = DateDifference.llv(purchaseDate, trialDate);
                // A negative span means the purchase date is earlier than the trial date, so the
                // group counts as trials after purchase rather than as a conversion.
                bool purchasedBeforeTrial = SpanCalculator.llx(ref span) < 0;
                if (purchasedBeforeTrial)
                {
                    numTrialsAfterPurchase += trialCount;
                    numPurchasesWithoutTrial += purchaseCount;
                    AddRowsToTable(purchasesWithoutTrial, rows);
                    return;
                }
                numConvertedTrials += trialCount;
                numPurchasesWithTrial += purchaseCount;
                AddRowsToTable(convertedTrials, rows);
                QlmCustomerInfo customer = ffa.vpg(purchaseRow);
                QlmTrialInfo trialInfo = SingletonHolder039.wek(customer, trialDate, purchaseDate);
                SingletonHolder040.wem(trialList, trialInfo);
                // A value of -1 leaves the group out of the min, max and total used for the
                // average.
                int days = SingletonHolder041.weo(trialInfo);
                if (days != -1)
                {
                    if (days > maxConversionPeriod)
                    {
                        maxConversionPeriod = days;
                    }
                    else if (days <= minConversionPeriod)
                    {
                        minConversionPeriod = days;
                    }
                    totalDays += days;
                }
                return;
            }
            // A group with neither row, such as the empty group flushed on the first ProcessRow
            // call, falls through every branch and changes nothing.
            if (trialRow != null && purchaseRow == null)
            {
                numUnconvertedTrials += trialCount;
                AddRowsToTable(unconvertedTrials, rows);
                return;
            }
            if (trialRow == null && purchaseRow != null)
            {
                numPurchasesWithoutTrial += purchaseCount;
                AddRowsToTable(purchasesWithoutTrial, rows);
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
        /// Adds copies built from ItemArray because a DataRow already owned by the source table
        /// cannot be added to a second table.
        /// </summary>
        private void AddRowsToTable(DataTable dt, List<DataRow> rows)
        {
            foreach (DataRow dr in rows)
            {
                dt.Rows.Add(dr.ItemArray);
            }
        }



        /// <summary>
        /// Groups rows by id when id is zero or more, otherwise by key, and processes the pending
        /// group when the boundary test passes or when last is true.
        /// </summary>
        private void ProcessRow(DataRow dr, int id, string key, bool last, ref int lastId, ref string lastKey, ref List<DataRow> rows, ref List<QlmTrialInfo> trialList, ref int totalDays)
        {
            if (id >= 0)
            {
                // On the first row lastId is -1, so any id of zero or more triggers ProcessGroup
                // on the still-empty list, which does nothing.
                if (last || id != lastId)
                {
                    ProcessGroup(rows, ref trialList, ref totalDays);
                    // The current row then starts the next group through wfc and wfe; on the final
                    // call dr is null.
                    SingletonHolder048.wfc(rows);
                    SingletonHolder049.wfe(rows, dr);
                    lastId = id;
                    return;
                }
                SingletonHolder049.wfe(rows, dr);
                lastId = id;
                return;
            }
            // The key path checks the key against lastKey with oqy and also requires lastKey to
            // pass StringChecks.kqi.
            if (last || (ConnectionStringMatcher.oqy(key, lastKey) && !StringChecks.kqi(lastKey)))
            {
                ProcessGroup(rows, ref trialList, ref totalDays);
                SingletonHolder048.wfc(rows);
                SingletonHolder049.wfe(rows, dr);
                lastKey = key;
                return;
            }
            SingletonHolder049.wfe(rows, dr);
            lastKey = key;
        }



        /// <summary>
        /// Runs the query with an optional filter, rebuilds all counters and tables from the
        /// result, appends a summary to analysisReport and returns the parsed DataSet, or null if
        /// parsing gives none.
        /// </summary>
        public DataSet Load(QlmLicense license, string filter)
        {
            List<QlmTrialInfo> trialList = SingletonHolder050.wfg();
            ResetCounters();
            string response = string.Empty;
            string errorMessage = string.Empty;
            string whereClause = ResourceStringLookup.jkz(17273);
            // The filter is joined in between two fixed fragments from the resource lookup only
            // when StringChecks.kqi rejects it.
            if (!StringChecks.kqi(filter))
            {
                whereClause = StringJoiner.jtx(whereClause, ResourceStringLookup.jkz(32354));
                whereClause = StringJoiner.jtx(whereClause, filter);
            }
            whereClause = StringJoiner.jtx(whereClause, ResourceStringLookup.jkz(32376));
            // The response and errorMessage come back through ref parameters; errorMessage is not
            // checked, and a failed call shows up only through what phh returns.
            SingletonHolder052.wfk(license, string.Empty, ResourceStringLookup.jkz(32316), whereClause, -1, string.Empty, string.Empty, ref response, ref errorMessage);
            dsTrials = DataSetConverter.phh(response);
            if (dsTrials != null)
            {
                // Analysis runs only when the DataSet has tables and its first table has rows;
                // otherwise counters stay at their reset values and the tables are not replaced.
                bool hasRows = RowCounter.phl(DataSetTableAccessor.phj(dsTrials)) > 0 && RowCounter.phl(ComparableKeyFactory.php(CellSelector.phn(DataSetTableAccessor.phj(dsTrials), 0))) > 0;
                if (hasRows)
                {
                    DataTable table = CellSelector.phn(DataSetTableAccessor.phj(dsTrials), 0);
                    convertedTrials = SingletonHolder053.wfm(table);
                    unconvertedTrials = SingletonHolder053.wfm(table);
                    purchasesWithoutTrial = SingletonHolder053.wfm(table);
                    DataRowCollection allRows = ComparableKeyFactory.php(CellSelector.phn(DataSetTableAccessor.phj(dsTrials), 0));
                    // Appends the raw row count before any row is examined.
                    analysisReport = StringJoiner.jtx(analysisReport, StringFormatter2.jtz(ResourceStringLookup.jkz(32709), (object)RowCounter.phl(ComparableKeyFactory.php(CellSelector.phn(DataSetTableAccessor.phj(dsTrials), 0)))));
                    if (allRows != null)
                    {
                        List<DataRow> rows = SingletonHolder054.wfo();
                        string lastKey = string.Empty;
                        int lastId = -1;
                        int totalDays = 0;
                        int id = -1;
                        string key = "";
                        foreach (DataRow dr in allRows)
                        {
                            id = GetIntValue(dr, ResourceStringLookup.jkz(30253));
                            key = GetStringValue(dr, ResourceStringLookup.jkz(30242));
                            string endDate = GetStringValue(dr, ResourceStringLookup.jkz(30663));
                            DateTime invDate = GetDateValue(dr, ResourceStringLookup.jkz(30642));
                            // Rows whose date cell could not be read as a DateTime are counted as
                            // errors and never reach ProcessRow, so they join no group.
                            if (DateComparer.ljd(invDate, DateTime.MinValue))
                            {
                                numErrors++;
                            }
                            else
                            {
                                // Each valid row is counted as a trial or a purchase from its
                                // end-date text alone, before grouping.
                                if (ElementValidator.lgv(endDate, ResourceStringLookup.jkz(30528)))
                                {
                                    numTrials++;
                                }
                                else
                                {
                                    numPurchases++;
                                }
                                ProcessRow(dr, id, key, false, ref lastId, ref lastKey, ref rows, ref trialList, ref totalDays);
                            }
                        }
                        // This final call with last set flushes the group still pending after the
                        // loop, reusing the last row's id and key.
                        ProcessRow(null, id, key, true, ref lastId, ref lastKey, ref rows, ref trialList, ref totalDays);
                        if (numConvertedTrials > 0)
                        {
                            // Example: 45 total days over 4 converted trials gives 11.25, which
                            // wfw processes before the cast to int.
                            double averageDays = (double)totalDays / (double)numConvertedTrials;
                            averageConversionPeriod = (int)SingletonHolder058.wfw(averageDays);
                        }
                        else
                        {
                            averageConversionPeriod = 0;
                        }
                        analysisReport = StringJoiner.jtx(analysisReport, MessageFormatter.lhl(ResourceStringLookup.jkz(30574), (object)numTrials, (object)numPurchases));
                        analysisReport = StringJoiner.jtx(analysisReport, ErrorMessageFormatter.jwv(ResourceStringLookup.jkz(30504), (object)numConvertedTrials, (object)numUnconvertedTrials, (object)numPurchasesWithoutTrial));
                        analysisReport = StringJoiner.jtx(analysisReport, StringFormatter2.jtz(ResourceStringLookup.jkz(29858), (object)numErrors));
                        // Adds one report line per converted trial, holding customer data, the
                        // trial date, the purchase date and the span between them.
                        foreach (QlmTrialInfo trial in trialList)
                        {
                            TimeSpan period = DateDifference.llv(SingletonHolder061.wgc(trial), SingletonHolder062.wge(trial));
                            DateTime trialDate = SingletonHolder062.wge(trial);
                            DateTime purchaseDate = SingletonHolder061.wgc(trial);
                            analysisReport = StringJoiner.jtx(analysisReport, StringFormatter.jtv(ResourceStringLookup.jkz(29236), new object[]
                            {
                                Holder508.slq(SingletonHolder063.wgg(trial)),
                                abu.lir(ref trialDate),
                                abu.lir(ref purchaseDate),
                                (object)SpanCalculator.llx(ref period)
                            }));
                        }
                    }
                }
            }
            return dsTrials;
        }


        /// <summary>
        /// Returns an empty string when the cell is null or reading it throws.
        /// </summary>
        private string GetStringValue(DataRow dr, string field)
        {
            string result = string.Empty;
            try
            {
                if (!NullValueChecker.typ(dr, field))
                {
                    result = StringBuilderText.jxd(dr[field]);
                }
            }
            catch
            {
            }
            return result;
        }



        /// <summary>
        /// Returns -1 for a null cell or a cell that is not a boxed Int32, since the unboxing cast
        /// throws for other numeric types; -1 makes ProcessRow group by key.
        /// </summary>
        private int GetIntValue(DataRow dr, string field)
        {
            int result = -1;
            try
            {
                if (!NullValueChecker.typ(dr, field))
                {
                    result = (int)dr[field];
                }
            }
            catch
            {
            }
            return result;
        }



        /// <summary>
        /// Scans a group for rows whose type matches (trialsOnly) or fails (otherwise) a test
        /// against one resource value, counting them and returning the row chosen by
        /// SingletonHolder065.wgk, or null when none is chosen.
        /// </summary>
        private DataRow FindLatestRow(List<DataRow> rows, bool trialsOnly, out int count, out string errorMessage)
        {
            errorMessage = string.Empty;
            DateTime latestDate = DateTime.MinValue;
            count = 0;
            DataRow result = null;
            foreach (DataRow dr in rows)
            {
                // This indexer sits outside any try, so a missing type column throws out of
                // FindLatestRow and Load.
                string rowType = StringBuilderText.jxd(dr[ResourceStringLookup.jkz(28966)]);
                if (trialsOnly)
                {
                    if (ElementValidator.lgv(rowType, ResourceStringLookup.jkz(27812)))
                    {
                        try
                        {
                            // The count covers every matching row, even when no row is returned.
                            count++;
                            DateTime date = GetDateValue(dr, ResourceStringLookup.jkz(26568));
                            if (SingletonHolder065.wgk(latestDate, date))
                            {
                                result = dr;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Only the last exception's description survives, since each catch
                            // overwrites errorMessage.
                            errorMessage = ExceptionDescriber.jwp(ex);
                        }
                    }
                }
                else if (ConnectionStringMatcher.oqy(rowType, ResourceStringLookup.jkz(27812)))
                {
                    try
                    {
                        count++;
                        DateTime date = GetDateValue(dr, ResourceStringLookup.jkz(26568));
                        if (SingletonHolder065.wgk(latestDate, date))
                        {
                            result = dr;
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMessage = ExceptionDescriber.jwp(ex);
                    }
                }
            }
            return result;
        }
    }
}
