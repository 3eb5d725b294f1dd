/*
 * Analyzes trial and purchase records for a license. Load runs a query through gkc.zay, parses the
 * returned XML into dsTrials, and walks the rows in order, counting trials, purchases and rows
 * with unreadable dates. ProcessTrialRow collects consecutive rows of one holder, grouping by
 * numeric id or by key when the id is negative, and hands each group to CalcRows. CalcRows uses
 * GetNextTrialRow to pick a trial row and a purchase row and sorts the group as converted,
 * unconverted or purchased without trial. Counters, period figures, three result tables and the
 * report text are instance state filled by Load and read back through the properties.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace QlmLicenseLib
{
    // QlmTrialAnalytics
    // 
    // Provides methods to analyze trials.
    public class QlmTrialAnalytics
    {
        /// <summary>
        /// Holds the DataSet from the most recent Load, which replaces it on every call and also
        /// returns it; Load checks it for null before using it.
        /// </summary>
        public DataSet dsTrials = null;

        public QlmTrialAnalytics()
        {
        }

        // Analysisreport
        // 
        // Holds a string, containing a summary of the analyses done.
        private string analysisReport;
        /// <summary>
        /// Load appends to this text with += and ResetStatistics does not clear it, so text from
        /// successive Load calls accumulates unless a caller assigns it. It starts as null, which
        /// string concatenation treats as empty.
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

        // NumTrials
        // 
        // After Load, gets the number of total trials.
        private int numTrials = 0;
        public int NumTrials
        {
            get
            {
                return numTrials;
            }
            set
            {
                numTrials = value;
            }
        }

        // NumPurchases
        // 
        // After Load, gets the number of total purchases.
        private int numPurchases = 0;
        public int NumPurchases
        {
            get
            {
                return numPurchases;
            }
            set
            {
                numPurchases = value;
            }
        }

        // NumUnconvertedTrials
        // 
        // After Load, gets the number of unconverted trials.
        private int numUnconvertedTrials = 0;
        public int NumUnconvertedTrials
        {
            get
            {
                return numUnconvertedTrials;
            }
            set
            {
                numUnconvertedTrials = value;
            }
        }

        // NumPurchasesWithoutTrial
        // 
        // After Load, gets the number of purchases without trial.
        private int numPurchasesWithoutTrial = 0;
        public int NumPurchasesWithoutTrial
        {
            get
            {
                return numPurchasesWithoutTrial;
            }
            set
            {
                numPurchasesWithoutTrial = value;
            }
        }

        // NumConvertedTrials
        // 
        // After Load, gets the number of converted trials.
        private int numConvertedTrials = 0;
        public int NumConvertedTrials
        {
            get
            {
                return numConvertedTrials;
            }
            set
            {
                numConvertedTrials = value;
            }
        }

        // NumErrors
        // 
        // After Load, gets the number of errors.
        private int numErrors = 0;
        public int NumErrors
        {
            get
            {
                return numErrors;
            }
            set
            {
                numErrors = value;
            }
        }

        // ConversionRate
        // 
        // Read only property which calculates and gets the conversion rate.
        public double ConversionRate
        {
            get
            {
                // Returns -1 when gjk.yzo(this) is 0 and 0 when gjl.yzq(this) is 0; otherwise it
                // returns their ratio, e.g. 3 over 12 gives 0.25. An exception from either call
                // leaves rate at -1, so -1 covers both a zero base and a failure.
                double rate = -1d;
                try
                {
                    if (gjk.yzo(this) == 0)
                    {
                        return -1d;
                    }
                    if (gjl.yzq(this) == 0)
                    {
                        return 0d;
                    }
                    // Both operands are cast to double so the division keeps its fraction instead
                    // of truncating to an int.
                    rate = (double)gjl.yzq(this) / (double)gjk.yzo(this);
                }
                catch
                {
                }
                return rate;
            }
        }

        // AverageConversionPeriod
        // 
        // After Load, gets the average conversion period in days.
        private int averageConversionPeriod = 0;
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

        // MinConversionPeriod
        // 
        // After Load, gets the minimum conversion period in days.
        private int minConversionPeriod = 0;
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

        // MaxConversionPeriod
        // 
        // After Load, gets the maximum conversion period in days.
        private int maxConversionPeriod = 0;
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

        // NumTrialsAfterPurchase
        // 
        // After Load, gets the number of trials after purchases.
        private int numTrialsAfterPurchase = 0;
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

        // NumPurchasesWithTrial
        // 
        // After Load, gets the number of purchases with trial.
        private int numPurchasesWithTrial = 0;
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

        // ConvertedTrials
        // 
        // After Load, gets a list with converted trials.
        private DataTable convertedTrials = new DataTable();
        /// <summary>
        /// This and the two tables below start empty with no columns. Load replaces them with
        /// tables from gkd.zba only when the query returns rows, so after a Load with no rows the
        /// tables from an earlier Load remain.
        /// </summary>
        public DataTable ConvertedTrials
        {
            get
            {
                return convertedTrials;
            }
            set
            {
                convertedTrials = value;
            }
        }

        // UnConvertedTrials
        // 
        // After Load, gets a list with unconverted trials.
        private DataTable unconvertedTrials = new DataTable();
        public DataTable UnConvertedTrials
        {
            get
            {
                return unconvertedTrials;
            }
            set
            {
                unconvertedTrials = value;
            }
        }

        // PurchasesWithoutTrial
        // 
        // After Load, gets a list with purchases without trial.
        private DataTable purchasesWithoutTrial = new DataTable();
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

        // GetDateTimeField
        // 
        // Helper function to get a DateTime field from a row.
        private DateTime GetDateTimeField(DataRow a, string h)
        {
            // DateTime.MinValue is the failure value. A missing column, a DBNull or a non-DateTime
            // value makes the cast throw, and the catch keeps MinValue. Load treats MinValue as a
            // bad row and counts it in numErrors.
            DateTime value = DateTime.MinValue;
            try
            {
                value = (DateTime)a[h];
            }
            catch
            {
            }
            return value;
        }

        // ResetStatistics
        // 
        // Resets the statistics.
        private void ResetStatistics()
        {
            // Only the counters and period figures are zeroed; the report text and the three
            // result tables keep their contents.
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

        // CalcRows
        // 
        // For a list of trial rows assumed to belong to one single trial holder,
        // calculates number of trials, and time to conversion.
        private void CalcRows(List<DataRow> dsTrials, ref List<QlmTrialInfo> dataItems, ref int totalConversionPeriod)
        {
            string errorMessage;
            int numTrialRows;
            // GetNextTrialRow scans the whole group twice, once for trial rows and once for
            // purchase rows. Each scan also returns how many rows it selected and the last error
            // text it saw.
            DataRow trialRow = GetNextTrialRow(dsTrials, true, out numTrialRows, out errorMessage);
            // When VersionStringChecker.lny returns false for the message, the group adds one to
            // numErrors and the message is passed to ErrorLogger.kxd.
            if (!VersionStringChecker.lny(errorMessage))
            {
                numErrors++;
                ErrorLogger.kxd(errorMessage);
            }

            int numPurchaseRows;
            // The same errorMessage variable is reused. GetNextTrialRow resets it to empty before
            // scanning, so this check sees only the purchase scan's error.
            DataRow purchaseRow = GetNextTrialRow(dsTrials, false, out numPurchaseRows, out errorMessage);
            if (!VersionStringChecker.lny(errorMessage))
            {
                numErrors++;
                ErrorLogger.kxd(errorMessage);
            }

            // Example: a trial row dated day 1 and a purchase row dated day 10 give a span of 9
            // days, so the group counts as converted. With the dates swapped the span is -9 days,
            // and the group's trial rows count as trials after purchase while its purchase rows
            // count as purchases without trial.
            if (trialRow != null && purchaseRow != null)
            {
                DateTime trialDate = GetDateTimeField(trialRow, StringResourceLookup.kol(63194));
                DateTime purchaseDate = GetDateTimeField(purchaseRow, StringResourceLookup.kol(63194));
                TimeSpan timeToConversion = purchaseDate - trialDate;
                if (timeToConversion.TotalDays < 0d)
                {
                    numTrialsAfterPurchase += numTrialRows;
                    numPurchasesWithoutTrial += numPurchaseRows;
                    AddRows(purchasesWithoutTrial, dsTrials);
                }
                else
                {
                    numConvertedTrials += numTrialRows;
                    numPurchasesWithTrial += numPurchaseRows;
                    AddRows(convertedTrials, dsTrials);
                    // Only converted groups produce a QlmTrialInfo entry; Load later writes one
                    // report line for each entry.
                    QlmCustomerInfo customer = CustomerFactory.ymk(purchaseRow);
                    QlmTrialInfo dataItem = gjp.yzy(customer, trialDate, purchaseDate);
                    dataItems.Add(dataItem);
                    int conversionPeriod = gjr.zac(dataItem);
                    // A period of -1 from gjr.zac is left out of the total and the min/max
                    // figures. numConvertedTrials has already been raised by the group's trial-row
                    // count, which can be more than one, and Load divides by that count.
                    if (conversionPeriod != -1)
                    {
                        if (conversionPeriod > maxConversionPeriod)
                        {
                            maxConversionPeriod = conversionPeriod;
                        }
                        else if (conversionPeriod <= minConversionPeriod)
                        {
                            minConversionPeriod = conversionPeriod;
                        }
                        totalConversionPeriod = totalConversionPeriod + conversionPeriod;
                    }
                }
            }
            else if (trialRow != null && purchaseRow == null)
            {
                // A group with a trial row and no purchase row is unconverted. A group with
                // neither kind, such as the empty list on the first flush, changes nothing.
                numUnconvertedTrials += numTrialRows;
                AddRows(unconvertedTrials, dsTrials);
            }
            else if (trialRow == null && purchaseRow != null)
            {
                numPurchasesWithoutTrial += numPurchaseRows;
                AddRows(purchasesWithoutTrial, dsTrials);
            }
        }

        // AddRows
        // 
        // Imports a list of rows into a table.
        private void AddRows(DataTable table, List<DataRow> rows)
        {
            foreach (DataRow row in rows)
            {
                // ImportRow copies the row's values into table; the source row stays in its own
                // table.
                table.ImportRow(row);
            }
        }

        // ProcessTrialRow
        // 
        // Collects the rows of one trial holder and calculates them
        // once the next trial holder starts or the last row is reached.
        private void ProcessTrialRow(DataRow row, int customerId, string customerKey, bool lastRow, ref int currentCustomerId, ref string currentCustomerKey, ref List<DataRow> groupRows, ref List<QlmTrialInfo> dataItems, ref int totalConversionPeriod)
        {
            // A non-negative id selects grouping by id; GetIntField returns -1 when the id cannot
            // be read, which switches to grouping by key. Example with ids 5, 5, 7: the first row
            // differs from the initial -1, so CalcRows runs on the empty list and the group
            // becomes [r1]. Then r2 joins the group, r3 flushes [r1, r2], and the final call
            // flushes [r3].
            if (customerId >= 0)
            {
                // Only consecutive rows with equal ids share a group, so a holder whose rows are
                // not adjacent is split into several groups and classified separately.
                if (lastRow || customerId != currentCustomerId)
                {
                    CalcRows(groupRows, ref dataItems, ref totalConversionPeriod);
                    groupRows.Clear();
                    groupRows.Add(row);
                    currentCustomerId = customerId;
                }
                else
                {
                    groupRows.Add(row);
                    currentCustomerId = customerId;
                }
                return;
            }

            bool newGroup;
            if (!lastRow)
            {
                // In key mode a new group starts only when SingletonHolder292.nuu holds for the
                // two keys and VersionStringChecker.lny is false for the current key. On the first
                // row the current key is still the initial empty string.
                newGroup = SingletonHolder292.nuu(customerKey, currentCustomerKey) && !VersionStringChecker.lny(currentCustomerKey);
            }
            else
            {
                newGroup = true;
            }

            // Both modes flush when lastRow is true. On that final call row is null, so the list
            // is left holding one null entry that nothing reads afterwards.
            if (newGroup)
            {
                CalcRows(groupRows, ref dataItems, ref totalConversionPeriod);
                groupRows.Clear();
                groupRows.Add(row);
                currentCustomerKey = customerKey;
            }
            else
            {
                groupRows.Add(row);
                currentCustomerKey = customerKey;
            }
        }

        // Load
        // 
        // Loads all trials belonging to license into DataSet.
        public DataSet Load(QlmLicense license, string filter)
        {
            List<QlmTrialInfo> dataItems = new List<QlmTrialInfo>();
            // Counters are zeroed first so they reflect only this call; the report text is
            // appended to, not replaced.
            ResetStatistics();
            string dataSetXml = string.Empty;
            string errorMessage = string.Empty;
            // The where clause is the base resource, then, only for a non-empty filter, a joining
            // resource plus the filter text exactly as given, then a closing resource.
            string whereClause = StringResourceLookup.kol(61520);
            if (!VersionStringChecker.lny(filter))
            {
                whereClause += StringResourceLookup.kol(61441);
                whereClause += filter;
            }
            whereClause += StringResourceLookup.kol(61458);

            // gkc.zay fills dataSetXml through ref, and DataSetParser.sjj turns it into the
            // DataSet stored in dsTrials.
            gkc.zay(license, string.Empty, StringResourceLookup.kol(62414), whereClause, -1, string.Empty, string.Empty, ref dataSetXml, ref errorMessage);
            dsTrials = DataSetParser.sjj(dataSetXml);

            // With no DataSet, no tables or no rows, nothing below runs: counters stay at zero,
            // while the result tables and the report keep their earlier contents.
            if (dsTrials != null && dsTrials.Tables.Count > 0 && dsTrials.Tables[0].Rows.Count > 0)
            {
                DataTable dtTrials = dsTrials.Tables[0];
                // Each call produces its own table, so rows imported into one category do not
                // appear in the others.
                convertedTrials = gkd.zba(dtTrials);
                unconvertedTrials = gkd.zba(dtTrials);
                purchasesWithoutTrial = gkd.zba(dtTrials);
                DataRowCollection activatedRows = dsTrials.Tables[0].Rows;
                analysisReport += MessageFormatter.kxh(StringResourceLookup.kol(62442), dsTrials.Tables[0].Rows.Count);

                if (activatedRows != null)
                {
                    List<DataRow> groupRows = new List<DataRow>();
                    string currentCustomerKey = string.Empty;
                    int currentCustomerId = -1;
                    int totalConversionPeriod = 0;
                    int customerId = -1;
                    string customerKey = "";

                    // Rows are handled in the order the query returned them, since grouping
                    // depends on which rows are adjacent.
                    foreach (DataRow row in activatedRows)
                    {
                        customerId = GetIntField(row, StringResourceLookup.kol(49219));
                        customerKey = GetDataField(row, StringResourceLookup.kol(49258));
                        string status = GetDataField(row, StringResourceLookup.kol(49169));
                        DateTime date = GetDateTimeField(row, StringResourceLookup.kol(49180));
                        // A row whose date reads as MinValue counts as an error and is skipped
                        // entirely. It is counted neither as a trial nor as a purchase, and it
                        // joins no group.
                        if (date == DateTime.MinValue)
                        {
                            numErrors++;
                        }
                        else
                        {
                            // Rows whose status matches through StringMatcher.mfa count as trials;
                            // every other status counts as a purchase.
                            if (StringMatcher.mfa(status, StringResourceLookup.kol(49190)))
                            {
                                numTrials++;
                            }
                            else
                            {
                                numPurchases++;
                            }
                            ProcessTrialRow(row, customerId, customerKey, false, ref currentCustomerId, ref currentCustomerKey, ref groupRows, ref dataItems, ref totalConversionPeriod);
                        }
                    }
                    // The closing call, with lastRow true and a null row, flushes the last group.
                    // It reuses customerId and customerKey from the last row read, even when that
                    // row was skipped for a bad date.
                    ProcessTrialRow(null, customerId, customerKey, true, ref currentCustomerId, ref currentCustomerKey, ref groupRows, ref dataItems, ref totalConversionPeriod);

                    if (numConvertedTrials > 0)
                    {
                        // Example: periods totalling 30 over 4 converted trial rows give 7.5,
                        // which passes through gki.zbk before the cast to int.
                        double average = (double)totalConversionPeriod / (double)numConvertedTrials;
                        averageConversionPeriod = (int)gki.zbk(average);
                    }
                    else
                    {
                        averageConversionPeriod = 0;
                    }

                    analysisReport += MessageFormatterEx.kxl(StringResourceLookup.kol(49196), numTrials, numPurchases);
                    analysisReport += ArgFormatter.mjk(StringResourceLookup.kol(50154), numConvertedTrials, numUnconvertedTrials, numPurchasesWithoutTrial);
                    analysisReport += MessageFormatter.kxh(StringResourceLookup.kol(50134), numErrors);

                    // Writes one report line for each converted group: the holder text from
                    // AddressMapper.vlb, both dates through DateFormatter.mgu, and the span in
                    // days, which can have a fractional part.
                    foreach (QlmTrialInfo item in dataItems)
                    {
                        TimeSpan timeToConversion = gkl.zbq(item) - gkm.zbs(item);
                        DateTime trialDate = gkm.zbs(item);
                        DateTime purchaseDate = gkl.zbq(item);
                        analysisReport += MessageFormatter4.lyw(StringResourceLookup.kol(50002), new object[]
                        {
                            AddressMapper.vlb(gkn.zbu(item)),
                            DateFormatter.mgu(ref trialDate),
                            DateFormatter.mgu(ref purchaseDate),
                            timeToConversion.TotalDays
                        });
                    }
                }
            }
            return dsTrials;
        }

        // GetDataField
        // 
        // Helper function to get a string field from a row.
        private string GetDataField(DataRow a, string h)
        {
            // Returns an empty string when ColumnPresenceChecker.wxr is true for the column, or
            // when reading or converting the value throws.
            string value = string.Empty;
            try
            {
                if (!ColumnPresenceChecker.wxr(a, h))
                {
                    value = StringConverter.lal(a[h]);
                }
            }
            catch
            {
            }
            return value;
        }

        // GetIntField
        // 
        // Helper function to get an int field from a row.
        private int GetIntField(DataRow a, string h)
        {
            // -1 is the failure value, and ProcessTrialRow reads it as having no id. The unboxing
            // cast succeeds only for a boxed int, so DBNull or another numeric type such as long
            // also yields -1.
            int value = -1;
            try
            {
                if (!ColumnPresenceChecker.wxr(a, h))
                {
                    value = (int)a[h];
                }
            }
            catch
            {
            }
            return value;
        }

        // GetNextTrialRow
        // 
        // Counts the rows of the requested kind and gets the matching row.
        private DataRow GetNextTrialRow(List<DataRow> dsTrials, bool trials, out int numTrials, out string errorMessage)
        {
            // With trials true, rows are selected when StringMatcher.mfa matches their state; with
            // false, when SingletonHolder292.nuu holds, both against the same resource value.
            // numTrials counts the selected rows, including any whose date test throws.
            numTrials = 0;
            errorMessage = string.Empty;
            DataRow trialRow = null;
            DateTime lastDate = DateTime.MinValue;

            foreach (DataRow row in dsTrials)
            {
                // The state column is read outside the try, so an exception here propagates out
                // through CalcRows and Load.
                string state = StringConverter.lal(row[StringResourceLookup.kol(56428)]);
                bool matches;
                if (trials)
                {
                    matches = StringMatcher.mfa(state, StringResourceLookup.kol(56347));
                }
                else
                {
                    matches = SingletonHolder292.nuu(state, StringResourceLookup.kol(56347));
                }

                if (matches)
                {
                    try
                    {
                        numTrials = numTrials + 1;
                        DateTime date = GetDateTimeField(row, StringResourceLookup.kol(56363));
                        // The returned row is the last selected row that gkp.zby accepts against
                        // lastDate, or null if it accepts none.
                        if (gkp.zby(lastDate, date))
                        {
                            trialRow = row;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the last exception's message is kept; an earlier message from the
                        // same scan is overwritten.
                        errorMessage = ExceptionMessageFormatter.mdm(ex);
                    }
                }
            }
            return trialRow;
        }
    }
}
