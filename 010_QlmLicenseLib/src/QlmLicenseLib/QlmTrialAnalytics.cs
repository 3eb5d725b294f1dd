using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace QlmLicenseLib
{
    /// <summary>
    /// This class contains various analysis data about the applications trials and purchases throughout a
    /// certain time period. eg. A year.
    /// </summary>
    public class QlmTrialAnalytics
    {
        string _analysisReport;
        int     _numTrials, _numPurchases;
        int     _numUnconvertedTrials, _numPurchasesWithoutTrial;
        int     _numTrialsAfterPurchase, _numPurchasesWithTrial;
        int     _numConvertedTrials;
        int     _numErrors;
        int     _averageConversionPeriod, _minConversionPeriod, _maxConversionPeriod;

        /// <summary>
        /// This DataSet contains all the customer purchases and trial details.
        /// </summary>
        public DataSet dsTrials;

        /// <summary>
        /// Report containing information about the trials ands purchases analyzed.
        /// </summary>
        public string AnalysisReport
        {
            get { return _analysisReport; }
            set { _analysisReport = value; }
        }

        /// <summary>
        /// Number of trials in this analysis.
        /// </summary>
        public int NumTrials
        {
            get { return _numTrials; }
            set { _numTrials = value; }
        }

        /// <summary>
        /// Number of purchases in this analysis.
        /// </summary>
        public int NumPurchases
        {
            get { return _numPurchases; }
            set { _numPurchases = value; }
        }

        /// <summary>
        /// Number of trials that NEVER converted to purchases.
        /// </summary>
        public int NumUnconvertedTrials
        {
            get { return _numUnconvertedTrials; }
            set { _numUnconvertedTrials = value; }
        }

        /// <summary>
        /// Number of purchases that occurred without the customer doing a trial first.
        /// </summary>
        public int NumPurchasesWithoutTrial
        {
            get { return _numPurchasesWithoutTrial; }
            set { _numPurchasesWithoutTrial = value; }
        }

        /// <summary>
        /// Number of trials that were followed by a purchase.
        /// </summary>
        public int NumConvertedTrials
        {
            get { return _numConvertedTrials; }
            set { _numConvertedTrials = value; }
        }

        /// <summary>
        /// Number of trials ands purchases that could not be analysed due to certain reasons (eg. I don't have the Purchase Date, or Trial Date).
        /// No trial/purchase analysis was done on these rows.
        /// </summary>
        public int NumErrors
        {
            get { return _numErrors; }
            set { _numErrors = value; }
        }


        /// <summary>
        /// Conversion Rate (%) - is the (number of purchases) / (number of trials).
        /// </summary>
        public double ConversionRate
        {
            get
            {
                // -1 means "no trials"; 0 means trials but no purchases. The ratio can exceed 1
                // when purchases outnumber trials, and it is a fraction, not a percentage.
                double convRate = -1;

                try
                {
                    if (_numTrials == 0)
                    {
                        return -1;
                    }

                    if (_numPurchases == 0)
                    {
                        return 0;
                    }

                    convRate = (double)_numPurchases / (double)_numTrials;
                }
                catch { }

                return convRate;
            }
        }

        /// <summary>
        /// How long (in days), on average, did it take for a trial to convert to a purchase.
        /// </summary>
        public int AverageConversionPeriod
        {
            get { return _averageConversionPeriod; }
            set { _averageConversionPeriod = value; }
        }

        /// <summary>
        /// How long (in days), minimum, did it take for a trial to convert to a purchase.
        /// </summary>
        public int MinConversionPeriod
        {
            get { return _minConversionPeriod; }
            set { _minConversionPeriod = value; }
        }

        /// <summary>
        /// How long (in days), maximum, did it take for a trial to convert to a purchase.
        /// </summary>
        public int MaxConversionPeriod
        {
            get { return _maxConversionPeriod; }
            set { _maxConversionPeriod = value; }
        }

        /// <summary>
        /// Number of trials that occurred after a purchase was made.
        /// The are ignored in the analysis.
        /// </summary>
        public int NumTrialsAfterPurchase
        {
            get { return _numTrialsAfterPurchase; }
            set { _numTrialsAfterPurchase = value; }
        }

        /// <summary>
        /// Number of purchases made with a prior trial.
        /// </summary>
        public int NumPurchasesWithTrial
        {
            get { return _numPurchasesWithTrial; }
            set { _numPurchasesWithTrial = value; }
        }


        /* - Now we move onto specific trial and purchase information - these relate to all the available information
           - that exists after analysing the trials and purchases.
        */

        /// <summary>
        /// List of converted trials. That is those trials that were followed by a purchase.
        /// </summary>
        public DataTable ConvertedTrials { get; set; } = new DataTable();

        /// <summary>
        /// List of trials that never went to conversion.
        /// </summary>
        public DataTable UnConvertedTrials { get; set; } = new DataTable();

        /// <summary>
        /// List of purchases that occurred without a prior trial.
        /// </summary>
        public DataTable PurchasesWithoutTrial { get; set; } = new DataTable();

        private DateTime ReadDate(DataRow purchaseRecord, string pkCPurchaseDate)
        {
            DateTime d = DateTime.MinValue;

            try
            {
                // A DBNull or non-DateTime value fails the cast and returns DateTime.MinValue,
                // which callers treat as "no date".
                d = (DateTime)purchaseRecord[pkCPurchaseDate];
            }
            catch { }

            return d;
        }

        private void ResetCounters()
        {
            _numTrials = 0;
            _numPurchases = 0;
            _numUnconvertedTrials = 0;
            _numPurchasesWithoutTrial = 0;
            _numPurchasesWithTrial = 0;
            _numConvertedTrials = 0;
            _numTrialsAfterPurchase = 0;
            _numErrors = 0;
            _averageConversionPeriod = 0;
            _minConversionPeriod = 0;
            _maxConversionPeriod = 0;
        }

        private void AnalyseLicenseRecords(List<DataRow> trialsList, ref List<QlmTrialInfo> trialInfoList, ref int totalConversionPeriod)
        {
            string errMsg = null;
            DateTime trialDate, buyDate;
            TimeSpan ts;
            QlmTrialInfo ti;
            int conversionPeriod;
            int trialNumber = 0;
            // Picks the newest record whose type matches the trial marker; trialNumber is how many
            // such records the group holds, not just one.
            DataRow trialRecord = FindLatestRecord(trialsList, true, out trialNumber, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                _numErrors++;
                ErrorLogger2.Log(errMsg);
            }

            int buyNumber = 0;
            // Same search for every other record type, so anything that is not a trial counts as a
            // purchase here.
            DataRow buyRecord = FindLatestRecord(trialsList, false, out buyNumber, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                _numErrors++;
                ErrorLogger2.Log(errMsg);
            }

            // With only trials the group is unconverted; with only purchases it is a purchase
            // without trial; an empty group (the first call from ProcessRecord) falls through both
            // checks and changes nothing.
            if (trialRecord == null || buyRecord == null)
            {
                if (trialRecord != null && buyRecord == null)
                {
                    _numUnconvertedTrials += trialNumber;
                    AddRowsToTable(UnConvertedTrials, trialsList);
                    return;
                }

                if (trialRecord == null && buyRecord != null)
                {
                    _numPurchasesWithoutTrial += buyNumber;
                    AddRowsToTable(PurchasesWithoutTrial, trialsList);
                }

                return;
            }

            trialDate = ReadDate(trialRecord, StringResources.GetString(20835));
            buyDate = ReadDate(buyRecord, StringResources.GetString(20835));
            // Compares only the newest trial with the newest purchase. A missing date reads as
            // DateTime.MinValue, so a purchase with no readable date gives a negative span and
            // lands in the trial-after-purchase branch.
            ts = (buyDate - trialDate);

            // A negative span means the newest trial came after the newest purchase; the whole
            // group is then filed as purchases without trial, and its trials are neither converted
            // nor unconverted.
            if (ts.TotalDays < 0.0)
            {
                // We have a problem here!!! The trial was after the purchase.
                _numTrialsAfterPurchase += trialNumber;
                _numPurchasesWithoutTrial += buyNumber;
                AddRowsToTable(PurchasesWithoutTrial, trialsList);
                return;
            }

            _numConvertedTrials += trialNumber;
            _numPurchasesWithTrial += buyNumber;
            AddRowsToTable(ConvertedTrials, trialsList);
            ti = new QlmTrialInfo(CustomerFromDataRowFactory.Create(buyRecord), trialDate, buyDate);
            trialInfoList.Add(ti);
            // The period comes from QlmTrialInfo built from the two dates; -1 is treated as "no
            // period" and leaves min, max and total untouched.
            conversionPeriod = ti.PurchaseNumber;
            if (conversionPeriod != -1)
            {
                // _minConversionPeriod starts at 0 after ResetCounters, so the <= test only passes
                // for a period of 0; because of the else, a value that raises the max is never
                // checked against the min.
                if (conversionPeriod > _maxConversionPeriod)
                    _maxConversionPeriod = conversionPeriod;
                else if (conversionPeriod <= _minConversionPeriod)
                    _minConversionPeriod = conversionPeriod;

                // Running total per converted group; Load divides it by _numConvertedTrials, which
                // counts trial records, not groups. Example: one group with 2 trials and a 10-day
                // period gives an average of 5.
                totalConversionPeriod += conversionPeriod;
            }

            return;
        }

        private void AddRowsToList(BindingList<DataRow> dsNewPurchases, List<DataRow> trialsList)
        {
            foreach (DataRow purchaseRecord in trialsList)
            {
                dsNewPurchases.Add(purchaseRecord);
            }
        }

        private void AddRowsToTable(DataTable dsTable, List<DataRow> trialsList)
        {
            foreach (DataRow purchRow in trialsList)
            {
                dsTable.ImportRow(purchRow);
            }
        }

        /// <summary>
        /// Groups consecutive rows by license number, or by the string key when the number is
        /// missing (-1). A group is analysed only when the key changes or on the final call, so
        /// rows must arrive ordered by that key or one license splits into several groups.
        /// </summary>
        private void ProcessRecord(DataRow trialData, int licenseNumber, string licenseName, bool lastLoop, ref int currLicenseCode, ref string currTrialDateStr, ref List<DataRow> cpList, ref List<QlmTrialInfo> trialInfoList, ref int totalConversionPeriod)
        {
            if (licenseNumber >= 0)
            {
                // On the final call trialData is null, so the null row is added to cpList after
                // analysis; it is never analysed because no call follows.
                if (lastLoop || licenseNumber != currLicenseCode)
                {
                    AnalyseLicenseRecords(cpList, ref trialInfoList, ref totalConversionPeriod);
                    cpList.Clear();
                    cpList.Add(trialData);
                    currLicenseCode = licenseNumber;
                }
                else
                {
                    cpList.Add(trialData);
                    currLicenseCode = licenseNumber;
                }

                return;
            }

            // An empty currTrialDateStr means no group has started yet, so the first row joins
            // instead of flushing an empty list.
            if (!lastLoop && (licenseName == currTrialDateStr || string.IsNullOrEmpty(currTrialDateStr)))
            {
                cpList.Add(trialData);
                currTrialDateStr = licenseName;
            }
            else
            {
                AnalyseLicenseRecords(cpList, ref trialInfoList, ref totalConversionPeriod);
                cpList.Clear();
                cpList.Add(trialData);
                currTrialDateStr = licenseName;
            }
        }

        /// <summary>
        /// Perform the analysis on our trials ands purchases data.
        /// </summary>
        /// <param name="license">The current license being logged.</param>
        /// <param name="filter">The number of trials and purchases to analyse from present.</param>
        /// <returns>Dataset containing the original set of trials and purchases being analysed.</returns>
        public DataSet Load(QlmLicense license, string filter)
        {
            List<QlmTrialInfo> tiList = new List<QlmTrialInfo>();

            // Counters are zeroed on each call, but _analysisReport is appended to, so a second
            // Load call adds to the previous report.
            ResetCounters();

            string rdlg = string.Empty;
            string xml = string.Empty;
            // The command is built from resource strings; the optional filter is appended between
            // a prefix and a fixed suffix.
            string cmd = StringResources.GetString(21238);
            if (!string.IsNullOrEmpty(filter))
            {
                cmd += StringResources.GetString(21166);
                cmd += filter;
            }
            cmd += StringResources.GetString(21069);

            // Read our trial and purchase data.
            license.ProcWebReqCBInt(string.Empty, StringResources.GetString(21001), cmd, -1, string.Empty, string.Empty, ref rdlg, ref xml);

            // The reply in rdlg is parsed into a DataSet; only the first table is analysed.
            dsTrials = DataSetConverter.FromXml(rdlg);

            if (dsTrials != null && dsTrials.Tables.Count > 0 && dsTrials.Tables[0].Rows.Count > 0)
            {
                DataTable dt = dsTrials.Tables[0];
                DataRowCollection drc = dsTrials.Tables[0].Rows;
                this._analysisReport += string.Format(StringResources.GetString(21048), drc.Count);

                // Clone copies the schema only, so ImportRow in AddRowsToTable can fill these
                // tables with matching columns.
                ConvertedTrials = dt.Clone();
                UnConvertedTrials = dt.Clone();
                PurchasesWithoutTrial = dt.Clone();

                if (drc != null)
                {
                    List<DataRow> cpList = new List<DataRow>();
                    int cl = -1;
                    int ll = -1;
                    string td = String.Empty;
                    string ln = "";
                    int tc = 0;   // our total conversion period.

                    foreach (DataRow row in drc)
                    {
                        ll = ReadInt(row, StringResources.GetString(21026));
                        ln = ReadString(row, StringResources.GetString(19788));
                        string recordType = ReadString(row, StringResources.GetString(19779));

                        // Rows whose date cannot be read as a DateTime count as errors and are
                        // kept out of grouping entirely, so they appear in none of the result
                        // tables.
                        if (ReadDate(row, StringResources.GetString(19804)) == DateTime.MinValue)
                        {
                            _numErrors++;
                        }
                        else
                        {
                            // Anything that is not the trial marker counts as a purchase, matching
                            // the split in FindLatestRecord.
                            if (recordType == StringResources.GetString(19824))
                            {
                                _numTrials++;
                            }
                            else
                            {
                                _numPurchases++;
                            }


                            ProcessRecord(row, ll, ln, false, ref cl, ref td, ref cpList, ref tiList, ref tc);
                        }
                    }

                    // Final flush: the last group is only analysed here, using the key values of
                    // the last row read so the license-number branch is chosen the same way.
                    ProcessRecord(null, ll, ln, true, ref cl, ref td, ref cpList, ref tiList, ref tc);

                    if (_numConvertedTrials > 0)
                    {
                        double avConvPeriod = ((double)tc / (double)_numConvertedTrials);
                        // Rounded to whole days, e.g. a total of 25 over 3 converted trials gives
                        // 8.33, which becomes 8.
                        _averageConversionPeriod = (int)Math.Round(avConvPeriod);
                    }
                    else
                    {
                        _averageConversionPeriod = 0;
                    }

                    _analysisReport += string.Format(StringResources.GetString(19830), _numTrials, _numPurchases);
                    _analysisReport += string.Format(StringResources.GetString(19712), _numConvertedTrials, _numUnconvertedTrials, _numPurchasesWithoutTrial);
                    _analysisReport += string.Format(StringResources.GetString(19683), _numErrors);

                    foreach (QlmTrialInfo ti in tiList)
                    {
                        // The report shows fractional days, unlike the rounded integer periods
                        // above.
                        TimeSpan tsAnalTest = ti.BuyDate - ti.TrialDate;
                        _analysisReport += string.Format(StringResources.GetString(19533), CustomerInfoConverter.ToText(ti.Customer), ti.TrialDate.ToLocalTime(), ti.BuyDate.ToLocalTime(), tsAnalTest.TotalDays);
                    }
                }
            }

            return dsTrials;
        }

        private string ReadString(DataRow licenseRecord, string pkName)
        {
            string str = string.Empty;
            try
            {
                if (!licenseRecord.IsNull(pkName))
                {
                    str = Convert.ToString(licenseRecord[pkName]);
                }
            }
            catch { }
            return str;
        }

        private int ReadInt(DataRow licenseRecord, string pkName)
        {
            int lic_num = -1;
            try
            {
                if (!licenseRecord.IsNull(pkName))
                {
                    // The unboxing cast needs an exact Int32 column; any other type throws, is
                    // caught, and yields -1, which sends the row down the string-key path.
                    lic_num = (int)licenseRecord[pkName];
                }
            }
            catch { }
            return lic_num;
        }

        private DataRow FindLatestRecord(List<DataRow> lastPurchaseList, bool timePurchase, out int purchaseNumber, out string errorMsg)
        {
            DataRow lastPurchase = null;
            DateTime lastPurchaseDate = DateTime.MinValue;

            errorMsg = string.Empty;

            // First time in.
            // Mark our variables as blank and zero.
            lastPurchase = null;
            lastPurchaseDate = DateTime.MinValue;
            purchaseNumber = 0;

            foreach (DataRow purchaseRecord in lastPurchaseList)
            {
                // Unlike the other readers, this indexer access is outside any try, so a missing
                // column throws out of FindLatestRecord.
                string typeRecord = Convert.ToString(purchaseRecord[StringResources.GetString(20045)]);

                if (timePurchase)
                {
                    // We're looking at a trial event.
                    if (typeRecord == StringResources.GetString(20081))
                    {
                        try
                        {
                            purchaseNumber++;
                            DateTime dtp = ReadDate(purchaseRecord, StringResources.GetString(19035));

                            // <= lets a later record with the same date replace the earlier one,
                            // so among ties the last in list order wins. Records with no readable
                            // date still count in purchaseNumber and can be chosen when nothing
                            // newer exists.
                            if (lastPurchaseDate <= dtp)
                            {
                                lastPurchaseDate = dtp;
                                lastPurchase = purchaseRecord;
                            }
                        }
                        catch (Exception ex)
                        {
                            errorMsg = ExceptionFormatter.Format(ex);
                        }
                    }
                }
                else
                {
                    // We only look at purchases, not trials.
                    if (typeRecord != StringResources.GetString(20081))
                    {
                        try
                        {
                            purchaseNumber++;
                            DateTime dtp = ReadDate(purchaseRecord, StringResources.GetString(19035));

                            if (lastPurchaseDate <= dtp)
                            {
                                lastPurchaseDate = dtp;
                                lastPurchase = purchaseRecord;
                            }
                        }
                        catch (Exception ex)
                        {
                            errorMsg = ExceptionFormatter.Format(ex);
                        }
                    }
                }
            }

            return lastPurchase;
        }
    }
}
