namespace QlmLicenseLib
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Xml;

    /// <summary>
    /// Trial analytics summary
    /// </summary>
    public class QlmTrialAnalytics
    {
        #region Fields

        /// <summary>
        /// dsTrials
        /// </summary>
        public DataSet dsTrials;    
        
        /// <summary>
        /// Rows of converted trials.
        /// </summary>
        private DataTable convertedTrialsTable = new DataTable();

        /// <summary>
        /// Rows of unconverted trials.
        /// </summary>
        private DataTable unconvertedTrialsTable = new DataTable();

        /// <summary>
        /// Rows of purchases with no trial.
        /// </summary>
        private DataTable purchasesWithoutTrialTable = new DataTable();

        #endregion

        #region Properties
        
        /// <summary>
        /// Gets or sets AnalysisReport
        /// </summary>
        public string AnalysisReport { get; set; }

        /// <summary>
        /// Gets the number of trial licenses
        /// </summary>
        public int NumTrials { get; set; }

        /// <summary>
        /// Gets the number of purchases
        /// </summary>
        public int NumPurchases { get; set; }

        /// <summary>
        /// Gets the number of unconverted trial licenses
        /// </summary>
        public int NumUnconvertedTrials { get; set; }

        /// <summary>
        /// Gets the number of purchases when no existing trial found 
        /// </summary>
        public int NumPurchasesWithoutTrial { get; set; }

        /// <summary>
        /// Gets the number of converted trial licenses
        /// </summary>
        public int NumConvertedTrials {get; set;}

        /// <summary>
        /// Gets the number of analytics errors.
        /// </summary>
        public int NumErrors { get; set; }

        /// <summary>
        /// Gets the conversion rate from number of purchases from trial
        /// </summary>
        /// <remarks>Only includes conversions where a trial was found.  Returns -1 when there are no purchases with a trial.</remarks>
        public double ConversionRate
        {
            get
            {
                double dRet = -1;
                try
                {
                    // The -1 result means there are no purchases with a trial, so callers must
                    // check for it before showing a rate. For example, 4 converted trials over 5
                    // purchases with a trial gives 0.8.
                    if (this.NumPurchasesWithTrial == 0)
                        return -1;
                    if (this.NumConvertedTrials == 0)
                        return 0;
                    dRet = (double)this.NumConvertedTrials / (double)this.NumPurchasesWithTrial;
                }
                catch
                {
                }
                return dRet;
            }
        }

        /// <summary>
        /// Gets the average conversion time in whole days for all converted licenses
        /// </summary>
        public int AverageConversionPeriod { get; set; }

        /// <summary>
        /// Gets the minimum conversion time in whole days for all converted licenses
        /// </summary>
        public int MinConversionPeriod { get; set; }

        /// <summary>
        /// Gets the maximum conversion time in whole days for all converted licenses
        /// </summary>
        public int MaxConversionPeriod { get; set; }

        /// <summary>
        /// Gets the number of trials found after the purchase
        /// </summary>
        public int NumTrialsAfterPurchase { get; set; }

        /// <summary>
        /// Gets the number of purchases with a matching trial
        /// </summary>
        public int NumPurchasesWithTrial { get; set; }

        /// <summary>
        /// Gets a data table of converted trials.
        /// </summary>
        public DataTable ConvertedTrials 
        {
            get
            {
                return this.convertedTrialsTable;
            }
            set
            {
                this.convertedTrialsTable = value;
            }
        }

        /// <summary>
        /// Gets a collection of unconverted trials (no matching purchase)
        /// </summary>
        public DataTable UnConvertedTrials
        {
            get
            {
                return this.unconvertedTrialsTable;
            }
            set
            {
                this.unconvertedTrialsTable = value;
            }
        }

        /// <summary>
        /// Gets a collection of purchases with no matching trial
        /// </summary>
        public DataTable PurchasesWithoutTrial
        {
            get
            {
                return this.purchasesWithoutTrialTable;
            }
            set
            {
                this.purchasesWithoutTrialTable = value;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Analyze trial information and extract results.
        /// </summary>
        public DataSet Load(QlmLicenseLib.QlmLicense license, string filter)
        {
            List<QlmTrialInfo> convertedTrials = new();
            // Counters are reset on each Load, but AnalysisReport is not, so repeated loads append
            // to the earlier report text.
            this.clearValues();
            string dataSetXml = string.Empty;
            string response = string.Empty;

            string sQuery = "/Trials=0 /ExpiredTr=1 /Unexp=0 /P=1";
            if (!string.IsNullOrEmpty(filter))
            {
                sQuery += " /Filter=\"" + filter;
            }
            sQuery += " /Export=dstrials";
            // The exported data comes back through dataSetXml. The response text is not read here.
            QlmLicenseLib.QlmDataHelper.GetTrialInfoAndAnalysisStats(license, string.Empty, "GetExpiredTrials", sQuery, -1, string.Empty, string.Empty, ref dataSetXml, ref response);
            this.dsTrials = loadDataSet(dataSetXml);

            if (this.dsTrials != null && this.dsTrials.Tables.Count > 0 && this.dsTrials.Tables[0].Rows.Count > 0)
            {
                DataTable dt = this.dsTrials.Tables[0];
                // Clone copies only the schema, so ImportRow can add source rows to the three
                // result tables with matching columns.
                this.ConvertedTrials = dt.Clone();
                this.UnConvertedTrials = dt.Clone();
                this.PurchasesWithoutTrial = dt.Clone();
                DataRowCollection rows = this.dsTrials.Tables[0].Rows;
                this.AnalysisReport += string.Format("# records: {0}" + Environment.NewLine, this.dsTrials.Tables[0].Rows.Count);
                
                DataRow row;
                string sLastMachineCode = string.Empty;
                int iLastTrialId = -1;
                int iConversionDays = 0;
                int iTrialId = -1;
                string sMachineCode = "";

                List<DataRow> trackedRows = new();
                for (int ii = 0; ii < rows.Count; ii++)
                {
                    row = rows[ii];
                    iTrialId = this.getTrialOrPurchaseId(row, "TrialLicenseId");
                    sMachineCode = this.getTrialOrPurchaseValue(row, "MachineCode");
                    string licenseType = this.getTrialOrPurchaseValue(row, "LicenseType");
                    // Rows without a readable HistoryDate only raise NumErrors. They never join a
                    // group, so they are left out of the trial and purchase counts and the result
                    // tables.
                    if (this.getDateValue(row, "HistoryDate") == DateTime.MinValue)
                    {
                        this.NumErrors++;
                    }
                    else
                    {
                        // Handle trials
                        if (string.Equals(licenseType, "Perpetual"))
                        {
                            this.NumTrials++;
                        }
                        else
                        {
                            this.NumPurchases++;
                        }

                        this.accumulateTrialInfo(row, iTrialId, sMachineCode, false, ref iLastTrialId, ref sLastMachineCode, ref trackedRows, ref convertedTrials, ref iConversionDays);
                    }
                }

                // Finish the last group
                this.accumulateTrialInfo(null, iTrialId, sMachineCode, true, ref iLastTrialId, ref sLastMachineCode, ref trackedRows, ref convertedTrials, ref iConversionDays);

                if (this.NumConvertedTrials > 0)
                {
                    // Example: 3 conversions totalling 10 days gives 3.33, which rounds to an
                    // average of 3.
                    double avg = (double)iConversionDays / (double)this.NumConvertedTrials;
                    this.AverageConversionPeriod = (int)Math.Round(avg);

                }
                else
                {
                    this.AverageConversionPeriod = 0;
                }

                // Finalize analysis report
                this.AnalysisReport += string.Format("Unmatched analysis information.  # trials: {0}. # purchases: {1}." + Environment.NewLine, this.NumTrials, this.NumPurchases);
                this.AnalysisReport += string.Format("# converted trials: {0}. Unconverted trials: {1}. Purchases with no trials: {2}." + Environment.NewLine, this.NumConvertedTrials, this.NumUnconvertedTrials, this.NumPurchasesWithoutTrial);
                this.AnalysisReport += string.Format("# row errors: {0}" + Environment.NewLine, this.NumErrors);

                foreach (QlmTrialInfo info in convertedTrials)
                {
                    // The report prints the exact fractional day count, while the period
                    // properties hold whole days.
                    TimeSpan ts = info.purchaseDate - info.trialDate;
                    this.AnalysisReport += string.Format("{0} Trial: {1}, Purchase: {2}, calc conversion period {3}" + Environment.NewLine, string.Concat(info.licenseValues), info.trialDate.ToLongDateString(), info.purchaseDate.ToLongDateString(), ts.TotalDays);
                }
            }

            // Returns null when the export was empty or could not be parsed.
            return this.dsTrials;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Read the exported trial data into a DataSet.
        /// </summary>
        /// <param name="xml">Exported data</param>
        /// <returns>DataSet, null if there is no data</returns>
        private static DataSet loadDataSet(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }

            DataSet ds = new DataSet();
            try
            {
                // DTDs are prohibited and no resolver is set, so the exported XML cannot pull in
                // external entities while the DataSet is read.
                XmlReaderSettings settings = new XmlReaderSettings
                {
                    DtdProcessing = DtdProcessing.Prohibit,
                    XmlResolver = null
                };
                using (StringReader stringReader = new StringReader(xml))
                using (XmlReader reader = XmlReader.Create(stringReader, settings))
                {
                    ds.ReadXml(reader);
                }
            }
            catch
            {
                // Any parse failure yields null, which Load treats the same as having no data.
                return null;
            }

            return ds;
        }

        /// <summary>
        /// Get a string value from the Trial or Purchase row.  Return string.Empty if does not exist.
        /// </summary>
        /// <param name="row">DataRow (trial or purchase)</param>
        /// <param name="fieldName">Value to retrieve</param>
        /// <returns>Value, string.empty if does not exist</returns>
        private string getTrialOrPurchaseValue(DataRow row, string fieldName)
        {
            string sRet = string.Empty;
            try
            {
                if (!row.IsNull(fieldName))
                {
                    // DBNull and missing columns both give string.Empty, so callers cannot tell
                    // them apart.
                    sRet = row[fieldName].ToString();
                }
            }
            catch
            {

            }

            return sRet;
        }

        /// <summary>
        /// Get an Int value from the Trial or Purchase row.  Return -1 if does not exist.
        /// </summary>
        /// <param name="row">DataRow (trial or purchase)</param>
        /// <param name="fieldName">Value to retrieve</param>
        /// <returns>Value, -1 if does not exist</returns>
        private int getTrialOrPurchaseId(DataRow row, string fieldName)
        {
            int iRet = -1;
            try
            {
                if (!row.IsNull(fieldName))
                {
                    // The cast succeeds only when the column holds a boxed int. Any other type, or
                    // a missing column, returns -1, and that row is then grouped by machine code.
                    iRet = (int)row[fieldName];
                }
            }
            catch
            {

            }
            return iRet;
        }

        /// <summary>
        /// Copy from a List of DataRows to a BindingList of DataRows
        /// </summary>
        /// <param name="bl">Copy to...</param>
        /// <param name="drl">from this</param>
        private void copyRowsToBindingList(BindingList<DataRow> bl, List<DataRow> drl)
        {
            foreach (DataRow row in drl)
            {
                bl.Add(row);
            }
        }

        /// <summary>
        /// Copy from a List of DataRows into a DataTable
        /// </summary>
        /// <param name="d">Copy to...</param>
        /// <param name="drl">From this</param>
        private void copyRows(DataTable d, List<DataRow> drl)
        {
            foreach (DataRow row in drl)
            {
                // ImportRow adds a copy to the target table, so the source table's rows stay where
                // they are.
                d.ImportRow(row);
            }
        }

        /// <summary>
        /// Handle information in row by accumulating trial info
        /// </summary>
        /// <param name="row">Row to accumulate</param>
        /// <param name="iid">License id to track</param>
        /// <param name="mc">Machine code</param>
        /// <param name="bFinishing">Finishing level</param>
        /// <param name="iid0">Last license id</param>
        /// <param name="mc0">Last machine code</param>
        /// <param name="ro">Rows of the current group</param>
        /// <param name="tri">List of converted trials</param>
        /// <param name="innc">Running sum of conversion periods</param>
        private void accumulateTrialInfo(DataRow row, int iid, string mc, bool bFinishing, ref int iid0, ref string mc0, ref List<DataRow> ro, ref List<QlmTrialInfo> tri, ref int innc)
        {
            // Note - since we're looking at a sorted list, we can just track a group of rows at a time
            // and then calculate values as we go.
            if (iid >= 0)
            {
                // A new license id closes the previous group. Its rows are classified before this
                // row starts the next group, so rows must arrive ordered by license id for each
                // group to hold one license.
                if (bFinishing == true || iid != iid0)
                {
                    // Handle finishing or start of new group
                    this.findLastGroupPurchaseRow(ro, ref tri, ref innc);
                    ro.Clear();
                }

                // Keep track of row and last license
                ro.Add(row);
                iid0 = iid;
            }
            else if (bFinishing == true)
            {
                // The final call flushes whatever group is still open after the loop.
                this.findLastGroupPurchaseRow(ro, ref tri, ref innc);
                ro.Clear();
                ro.Add(row);
                mc0 = mc;
            }
            else if (mc != mc0 && !string.IsNullOrEmpty(mc0))
            {
                this.findLastGroupPurchaseRow(ro, ref tri, ref innc);
                ro.Clear();
                mc0 = mc;
                ro.Add(row);
            }
            else
            {
                ro.Add(row);
                mc0 = mc;
            }
        }

        /// <summary>
        /// Clear internal variables
        /// </summary>
        private void clearValues()
        {
            this.NumTrials = 0;
            this.NumPurchases = 0;
            this.NumPurchasesWithTrial = 0;
            this.NumUnconvertedTrials = 0;
            this.NumPurchasesWithoutTrial = 0;
            this.NumTrialsAfterPurchase = 0;
            this.NumConvertedTrials = 0;
            this.AverageConversionPeriod = 0;
            this.MinConversionPeriod = 0;
            this.MaxConversionPeriod = 0;
            this.NumErrors = 0;
        }

        /// <summary>
        /// Accumulate trial information for a finished group
        /// </summary>
        /// <param name="groupRows">Rows of current group</param>
        /// <param name="convertedTrials">List of QlmTrialInfo records</param>
        /// <param name="convertedLicenses">Running sum of conversion periods</param>
        private void findLastGroupPurchaseRow(List<DataRow> groupRows, ref List<QlmTrialInfo> convertedTrials, ref int convertedLicenses)
        {
            string error;
            int numTrials;
            // The same group is scanned twice: once for rows of type "Trial", and once for every
            // other license type.
            DataRow trialRow = this.findLastGroupPurchaseRow(groupRows, true, out numTrials, out error);

            // Track any errors
            if (!string.IsNullOrEmpty(error))
            {
                this.NumErrors++;
                Trace.WriteLine(error);
            }

            int numPurchases;
            DataRow purchaseRow = this.findLastGroupPurchaseRow(groupRows, false, out numPurchases, out error);

            // Track any errors
            if (!string.IsNullOrEmpty(error))
            {
                this.NumErrors++;
                Trace.WriteLine(error);
            }

            if (trialRow != null && purchaseRow != null)
            {
                DateTime trialDate = this.getDateValue(trialRow, "PurchaseHistoryDate");
                DateTime purchaseDate = this.getDateValue(purchaseRow, "PurchaseHistoryDate");
                TimeSpan ts = purchaseDate - trialDate;

                // A negative span means the purchase came before the trial. The group is then
                // counted as a purchase without a trial, not as a conversion, and adds nothing to
                // the period totals.
                if (ts.TotalDays < 0)
                {
                    // The trial started after the purchase
                    this.NumTrialsAfterPurchase += numTrials;
                    this.NumPurchasesWithoutTrial += numPurchases;
                    this.copyRows(this.purchasesWithoutTrialTable, groupRows);
                    return;
                }

                this.NumConvertedTrials += numTrials;
                this.NumPurchasesWithTrial += numPurchases;
                this.copyRows(this.convertedTrialsTable, groupRows);

                QlmTrialInfo info = new QlmTrialInfo(purchaseRow.ItemArray, trialDate, purchaseDate);
                convertedTrials.Add(info);

                int iDays = info.conversionPeriod;
                // A period of -1 is kept out of min, max and the running sum, but the group still
                // counts as converted. The average divisor therefore includes it.
                if (iDays == -1)
                {
                    return;
                }

                if (iDays > this.MaxConversionPeriod)
                {
                    this.MaxConversionPeriod = iDays;
                }
                else if (iDays <= this.MinConversionPeriod)
                {
                    this.MinConversionPeriod = iDays;
                }

                convertedLicenses += iDays;
                return;
            }

            if (trialRow != null && purchaseRow == null)
            {
                this.NumUnconvertedTrials += numTrials;
                this.copyRows(this.unconvertedTrialsTable, groupRows);
                return;
            }

            if (trialRow == null && purchaseRow != null)
            {
                this.NumPurchasesWithoutTrial += numPurchases;
                this.copyRows(this.purchasesWithoutTrialTable, groupRows);
            }
        }

        /// <summary>
        /// Internal method to get datetime information from a datarow
        /// </summary>
        /// <param name="row">Search in this row</param>
        /// <param name="fieldName">Get this field name</param>
        /// <returns>DateTime.MinValue if doesn't exist</returns>
        private DateTime getDateValue(DataRow row, string fieldName)
        {
            DateTime dt = DateTime.MinValue;
            try
            {
                dt = (DateTime)row[fieldName];
            }
            catch
            {

            }

            return dt;
        }

        /// <summary>
        /// Internally locate the last trial or the last purchase in a group
        /// </summary>
        /// <param name="groupRows">Rows in recent group</param>
        /// <param name="findTrial">Get the last trial (versus the last purchase)</param>
        /// <param name="count">Number of matching rows</param>
        /// <param name="error">Error message, if any</param>
        /// <returns>Row with requested data</returns>
        private DataRow findLastGroupPurchaseRow(List<DataRow> groupRows, bool findTrial, out int count, out string error)
        {            
            error = string.Empty;
            DataRow row = null;
            DateTime minDate = DateTime.MinValue;
            count = 0;
            // count includes every matching row in the group, not just the one returned.
            foreach (DataRow groupRow in groupRows)
            {
                string licenseType = groupRow["LicenseType"].ToString();
                if (findTrial)
                {
                    if (licenseType == "Trial")
                    {
                        try
                        {
                            count++;
                            DateTime historyDate = this.getDateValue(groupRow, "HistoryDate");
                            if (DateTime.Compare(minDate, historyDate) < 0)
                            {
                                row = groupRow;
                            }
                        }
                        catch (Exception ex)
                        {
                            error = QlmLicenseLib.QlmDataHelper.FormatExceptionMessage(ex);
                        }
                    }
                }
                else
                {
                    if (licenseType != "Trial")
                    {
                        try
                        {
                            count++;
                            DateTime historyDate = this.getDateValue(groupRow, "HistoryDate");
                            if (DateTime.Compare(minDate, historyDate) < 0)
                            {                                
                                row = groupRow;
                            }
                        }
                        catch (Exception ex)
                        {
                            error = QlmLicenseLib.QlmDataHelper.FormatExceptionMessage(ex);
                        }
                    }
                }
            }

            return row;
        }
        #endregion
    }
}
