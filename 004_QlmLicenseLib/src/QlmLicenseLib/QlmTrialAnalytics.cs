/*
 * Analyses license activation records to classify customers as converted trials, unconverted
 * trials or purchases without a trial, and builds a text report. Load queries the Activations data
 * through the license object, parses the returned XML into a DataSet, then walks its first table
 * row by row. ProcessRow collects consecutive rows that share an OrgID, or a UserID when OrgID is
 * absent, into a group. Each finished group goes to ProcessCustomerTrials, which compares the
 * earliest trial row with the earliest non-trial row and updates shared counters, result tables
 * and the conversion list. Load must run before the counters, tables, report or ConversionRate
 * hold results, and each call starts by resetting the counters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Xml.XPath;

namespace QlmLicenseLib
{
    public class QlmTrialAnalytics
    {
        /// <summary>
        /// Set by Load to the DataSet parsed from the query result, and also returned from Load.
        /// </summary>
        public DataSet dsTrials;

        /// <summary>
        /// holds a text report with general analysis of trial conversion
        /// </summary>
        private string _AnalysisReport;
        public string AnalysisReport { get { return _AnalysisReport; } set { _AnalysisReport = value; } }
        private int _NumTrials;
        public int NumTrials { get { return _NumTrials; } set { _NumTrials = value; } }
        private int _NumPurchases;
        public int NumPurchases { get { return _NumPurchases; } set { _NumPurchases = value; } }
        private int _NumUnconvertedTrials;
        public int NumUnconvertedTrials { get { return _NumUnconvertedTrials; } set { _NumUnconvertedTrials = value; } }
        private int _NumPurchasesWithoutTrial;
        public int NumPurchasesWithoutTrial { get { return _NumPurchasesWithoutTrial; } set { _NumPurchasesWithoutTrial = value; } }
        private int _NumConvertedTrials;
        public int NumConvertedTrials { get { return _NumConvertedTrials; } set { _NumConvertedTrials = value; } }
        private int _NumErrors;
        public int NumErrors { get { return _NumErrors; } set { _NumErrors = value; } }

        /// <summary>
        /// Returns -1 when there are no trials and 0 when none converted; otherwise it is the plain
        /// ratio, e.g. 3 converted out of 12 trials gives 0.25.
        /// </summary>
        public double ConversionRate 
        {
            get
            {
                double cr = -1.0;
                try
                {
                    if (NumTrials == 0)
                        return -1;
                    if (NumConvertedTrials == 0)
                        return 0;
                    cr = (double)NumConvertedTrials / (double)NumTrials;
                }
                catch { }
                return cr;
            }
        }

        private int _AverageConversionPeriod;
        private int _MinConversionPeriod;
        private int _MaxConversionPeriod;

        public int AverageConversionPeriod { get { return _AverageConversionPeriod; } set { _AverageConversionPeriod = value; } }
        public int MinConversionPeriod { get { return _MinConversionPeriod; } set { _MinConversionPeriod = value; } }
        public int MaxConversionPeriod { get { return _MaxConversionPeriod; } set { _MaxConversionPeriod = value; } }
        private int _NumTrialsAfterPurchase;
        public int NumTrialsAfterPurchase { get { return _NumTrialsAfterPurchase; } set { _NumTrialsAfterPurchase = value; } }
        private int _NumPurchasesWithTrial;
        public int NumPurchasesWithTrial { get { return _NumPurchasesWithTrial; } set { _NumPurchasesWithTrial = value; } }

        private DataTable _convertedTrials = new DataTable();
        private DataTable _unConvertedTrials = new DataTable();
        private DataTable _purchasesWithoutTrial = new DataTable();
        public DataTable ConvertedTrials { get { return _convertedTrials; } set { _convertedTrials = value; } }
        public DataTable UnConvertedTrials { get { return _unConvertedTrials; } set { _unConvertedTrials = value; } }
        public DataTable PurchasesWithoutTrial { get { return _purchasesWithoutTrial; } set { _purchasesWithoutTrial = value; } }


        /// <summary>
        /// Returns DateTime.MinValue when the column is missing, holds DBNull or holds a value that
        /// is not a DateTime, because the cast throws and the exception is swallowed; Load relies
        /// on this MinValue to spot unusable rows.
        /// </summary>
        private DateTime GetDateTimeField(DataRow dr, string fieldName)
        {
            DateTime dt = DateTime.MinValue;
            try
            {
                dt = (DateTime)dr[fieldName];
            }
            catch { }
            return dt;
        }

        /// <summary>
        /// Resets the counters, the min, max and average periods, and the report. The three result
        /// DataTables are not reset here; Load replaces them with fresh clones only when the query
        /// returns rows.
        /// </summary>
        private void Clear()
        {
            _AnalysisReport = "";
            _NumErrors = 0;
            _NumTrials = 0;
            _NumUnconvertedTrials = 0;
            _NumPurchases = 0;
            _NumConvertedTrials = 0;
            _NumPurchasesWithoutTrial = 0;
            _NumTrialsAfterPurchase = 0;
            _NumPurchasesWithTrial = 0;
            _MaxConversionPeriod = 0;
            _MinConversionPeriod = 0;
            _AverageConversionPeriod = 0;
        }

        /// <summary>
        /// Classifies one customer group using the earliest trial row and the earliest non-trial
        /// row. It adds to the shared counters and copies the whole group into one result table. A
        /// group with neither kind of row, such as the empty group flushed on the first call,
        /// changes nothing.
        /// </summary>
        private void ProcessCustomerTrials(List<DataRow> customerLicenses, ref List<QlmTrialInfo> trialConversions, ref int totalConversionPeriod)
        {
            int numTrials = 0;
            int numPurchases = 0;

            string errorMessage;
            // numTrials receives the count of every trial row in the group, not just the earliest,
            // and the converted or unconverted totals grow by that count.
            DataRow trialRow = GetEarliestLicense(customerLicenses, true, out numTrials, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
            {
                _NumErrors++;
                Console.WriteLine(errorMessage);
            }

            DataRow purchaseRow = GetEarliestLicense(customerLicenses, false, out numPurchases, out errorMessage);
            if (!String.IsNullOrEmpty(errorMessage))
            {
                _NumErrors++;
                Console.WriteLine(errorMessage);
            }

            // Both kinds of row are present, so the gap from the first trial to the first purchase
            // decides the class.
            if (trialRow != null && purchaseRow != null)
            {
                DateTime trialDate = GetDateTimeField(trialRow, "LicDate");
                DateTime purchaseDate = GetDateTimeField(purchaseRow, "LicDate");
                TimeSpan conversionPeriod = purchaseDate - trialDate;
                // Example: a trial on day 3 and a purchase on day 10 give 7 days, so the group
                // counts as converted. A purchase on day 3 followed by a trial on day 10 gives -7
                // days and goes to the else branch.
                if (conversionPeriod.TotalDays >= 0)
                {
                    _NumConvertedTrials += numTrials;
                    _NumPurchasesWithTrial += numPurchases;
                    AddRowToDataTable(_convertedTrials, customerLicenses);

                    QlmTrialInfo tci = new QlmTrialInfo(new QlmCustomerInfo(purchaseRow), trialDate, purchaseDate);
                    trialConversions.Add(tci);

                    // totals for reporting
                    int c = tci.ConversionPeriod;
                    // At this point the counts, table rows and conversion entry are already
                    // recorded; a period of -1 only leaves max, min and the running total
                    // untouched.
                    if (c == -1)
                    {
                        return;
                    }

                    if (c > _MaxConversionPeriod)
                    {
                        _MaxConversionPeriod = c;
                    }
                    else if (c <= _MinConversionPeriod)
                    {
                        _MinConversionPeriod = c;
                    }

                    // total to calculate average at the end
                    totalConversionPeriod += c;
                }
                else // trial obtained after purchase
                {
                    // A trial taken after the first purchase is not a conversion, so the group's
                    // purchases are filed with purchases without a trial.
                    _NumTrialsAfterPurchase += numTrials;
                    _NumPurchasesWithoutTrial += numPurchases;
                    AddRowToDataTable(_purchasesWithoutTrial, customerLicenses);
                }

                return;
            }
            else if (trialRow != null && purchaseRow == null)
            {
                // this is a trial that never converted to a purchase
                _NumUnconvertedTrials += numTrials;
                AddRowToDataTable(_unConvertedTrials, customerLicenses);
            }
            else if (trialRow == null && purchaseRow != null)
            {
                // this user made a purchase but did not try the product
                _NumPurchasesWithoutTrial += numPurchases;
                AddRowToDataTable(_purchasesWithoutTrial, customerLicenses);
            }
        }

        /// <summary>
        /// simply add each row to the target list
        /// </summary>
        private void AddRowToBindingList(BindingList<DataRow> bl, List<DataRow> rows)
        {
            foreach (DataRow dr in rows)
            {
                bl.Add(dr);
            }
        }

        /// <summary>
        /// simply import each row into the target table - there is no support in compile-time-safe ADO for typless select behavious
        /// </summary>
        private void AddRowToDataTable(DataTable bl, List<DataRow> rows)
        {
            foreach (DataRow dr in rows)
            {
                bl.ImportRow(dr);
            }
        }

        /// <summary>
        /// a helper function used to split up customers into groups that are indentified by orgID or userid
        /// passes each group of licenses off for trial evaluation
        /// calls process for the final group on the lastRow to handle the last group
        /// </summary>
        /// <param name="dr">the data row being processed</param>
        /// <param name="orgID">the orgid from the row or -1 if not specified</param>
        /// <param name="userid">the userid or empty if not specified - user input</param>
        /// <param name="lastRow">is this the last row being processed</param>
        /// <param name="previous_orgid">the orgid of the current group</param>
        /// <param name="previous_userid">the userid of the current group</param>
        /// <param name="customerLicenses">the rows of the current group</param>
        /// <param name="trialConversions">a list of analysis objects that define the trial conversions</param>
        /// <param name="totalConversionPeriod">total conversion period in days</param>
        private void ProcessRow(DataRow dr, int orgID, string userid, bool lastRow, ref int previous_orgid, ref string previous_userid, ref List<DataRow> customerLicenses, ref List<QlmTrialInfo> trialConversions, ref int totalConversionPeriod)
        {
            // Rows with a non-negative OrgID are grouped by organisation. Example: on the first
            // row with OrgID 5, previous_orgid is -1, so the empty list is flushed with no effect
            // and the group becomes just that row.
            if (orgID >= 0)
            {
                if (lastRow || orgID != previous_orgid)
                {
                    ProcessCustomerTrials(customerLicenses, ref trialConversions, ref totalConversionPeriod);
                    customerLicenses.Clear();
                    customerLicenses.Add(dr);
                    previous_orgid = orgID;
                }
                else
                {
                    customerLicenses.Add(dr);
                    previous_orgid = orgID;
                }

                return;
            }

            // we are grouping by user
            if (lastRow || (userid != previous_userid && !String.IsNullOrEmpty(previous_userid)))
            {
                ProcessCustomerTrials(customerLicenses, ref trialConversions, ref totalConversionPeriod);
                customerLicenses.Clear();
                customerLicenses.Add(dr);
                previous_userid = userid;
            }
            else
            {
                customerLicenses.Add(dr);
                previous_userid = userid;
            }
        }

        /// <summary>
        /// Runs the whole analysis and returns the parsed DataSet. If the first table is missing or
        /// empty, only the report reset by Clear and dsTrials are changed.
        /// </summary>
        public DataSet Load(QlmLicense license, string filter)
        {
            DataRowCollection rows = null;

            int orgID;                               // this is used to identify trial groups
            int previousOrgID;                       // this is used to identify trial groups

            string previous_userid;                  // this is used to identify trial groups
            string userid;                           // this is used to identify trial groups

            int totalConversionPeriod;

            List<DataRow> rowGroup = new List<DataRow>();

            // clear the previous result
            Clear();

            // there are two groups - org level and user/device
            string dsData = string.Empty;
            string column_map;
            // Extra columns in filter are appended to the fixed column list before FROM; e.g.
            // filter "A,B" yields "...,DialogData,A,B FROM Activations".
            string strFilter = "SELECT Operation,Transmitted,RetryCount,exception,Result,Reason,INIURL,BaseURL,calledSub,raisedEvent,Referer,UserHostAddress,license_1,license_2,license_3,license_4,license_5,license_6,license_7,whatsthis,registrationid,NewRegistrationID,SimulatedLicense,action,expdate,OrgID,OrgName,UserID,Email,Company,Country,DialogData";
            if (string.IsNullOrEmpty(filter) == false)
            {
                strFilter += ",";
                strFilter += filter;
            }
            strFilter += " FROM Activations";

            // The query result comes back as XML text in dsData and is turned into a DataSet on
            // the next line.
            license.GetDataSetEx2(string.Empty, "Operation", strFilter, -1, string.Empty, string.Empty, ref dsData, out column_map);
            dsTrials = QlmXmlUtils.LoadDataSetFromXml(dsData);


            if (dsTrials != null && dsTrials.Tables.Count > 0 && dsTrials.Tables[0].Rows.Count > 0)
            {
                DataTable dsTable = dsTrials.Tables[0];

                _AnalysisReport += string.Format("Total Activations in set: {0}\r\n", dsTrials.Tables[0].Rows.Count);

                // rows starts as null, so this branch runs on every Load that has data. Clone
                // copies only the schema, so the result tables start empty with the source's
                // columns.
                if (rows == null)
                {
                    rows = dsTable.Rows;

                    _convertedTrials = dsTable.Clone();
                    _purchasesWithoutTrial = dsTable.Clone();
                    _unConvertedTrials = dsTable.Clone();
                }


                if (rows != null)
                {
                    rowGroup = new List<DataRow>();

                    // these three keep track of the record set varying
                    previousOrgID = -1;
                    orgID = -1;
                    previous_userid = "";
                    userid = "";
                    totalConversionPeriod = 0;

                    List<QlmTrialInfo> trialConversions = new List<QlmTrialInfo>();
                    foreach (DataRow dr in rows)
                    {
                        // try getting identifiers
                        GetStringProperty(dr, "OrgName");
                        // GetIntProperty returns -1 when OrgID is null, missing or not stored as
                        // an Int32, and ProcessRow then groups that row by UserID.
                        orgID = GetIntProperty(dr, "OrgID");
                        string result = GetStringProperty(dr, "Result");
                        userid = GetStringProperty(dr, "UserID");

                        // A row without a readable LicDate counts as an error and never joins a
                        // group, so it appears in none of the result tables.
                        if (GetDateTimeField(dr, "LicDate") == DateTime.MinValue)
                        {
                            _NumErrors++;
                        }
                        else
                        {
                            if (result == "Purchased")
                            {
                                _NumTrials++;
                            }                               
                            else
                            {
                                _NumPurchases++;
                            }

                            // lastRow is false here, so a row is only evaluated once a later row
                            // with a different key flushes its group.
                            ProcessRow(dr, orgID, userid, false, ref previousOrgID, ref previous_userid, ref rowGroup, ref trialConversions, ref totalConversionPeriod);
                        }
                    }

                    // finish up with the lastRow=true parameter
                    ProcessRow(null, orgID, userid, true, ref previousOrgID, ref previous_userid, ref rowGroup, ref trialConversions, ref totalConversionPeriod);

                    // _NumConvertedTrials counts trial licenses rather than groups, and the
                    // average is rounded up; e.g. a total of 7 days over 2 converted trials gives
                    // 3.5, reported as 4.
                    if (_NumConvertedTrials > 0)
                    {
                        double dAVG = (double)totalConversionPeriod / (double)_NumConvertedTrials;
                        _AverageConversionPeriod = (int)Math.Ceiling(dAVG);
                    }
                    else
                    {
                        _AverageConversionPeriod = 0;
                    }

                    _AnalysisReport += string.Format("Num Org Lic Groups {0}, Num User/Device Lic Groups {1}\r\n\r\n", _NumTrials, _NumPurchases);
                    _AnalysisReport += string.Format("Number of Converted Trials: {0}, Trials: {1}, Purchases without Trials: {2}\r\n", _NumConvertedTrials, _NumUnconvertedTrials, _NumPurchasesWithoutTrial);
                    _AnalysisReport += string.Format("Errors: {0}\r\n\r\n", _NumErrors);

                    // One report line per converted group, with the gap shown as fractional
                    // TotalDays rather than the whole-day ConversionPeriod.
                    foreach (QlmTrialInfo tci in trialConversions)
                    {
                        System.TimeSpan ts = tci.PurchaseDate - tci.TrialDate;
                        _AnalysisReport += string.Format("FROM [{0}] TRIAL [{1}] BOUGHT [{2}] DAYS [{3}]\r\n", tci.CustomerInfo.Email, tci.TrialDate.ToShortDateString(), tci.PurchaseDate.ToShortDateString(), ts.TotalDays);
                    }
                }
            }

            return dsTrials;
        }

        /// <summary>
        /// Returns an empty string when the value is DBNull or the column does not exist, since the
        /// indexer throws on an unknown column and the exception is swallowed.
        /// </summary>
        private string GetStringProperty(DataRow dr, string property)
        {
            string result = string.Empty;

            try
            {
                if (!dr.IsNull(property))
                {
                    result = dr[property].ToString();
                }
            }
            catch { }

            return result;
        }

        /// <summary>
        /// The unboxing cast only succeeds when the stored value is exactly an Int32; other numeric
        /// types or strings fall back to -1, as do null and missing columns.
        /// </summary>
        private int GetIntProperty(DataRow dr, string property)
        {
            int result = -1;

            try
            {
                if (!dr.IsNull(property))
                {
                    result = (int)dr[property];
                }
            }
            catch { }

            return result;
        }

        /// <summary>
        /// gets the earliest license in custLicenses set
        /// </summary>
        /// <param name="customerLicenses">a set of licenses of the same customer</param>
        /// <param name="trial">true to get trial analysis, false to find purchased customer</param>
        /// <param name="numLicenses">set to zero if the customer has no License entries of the particular type</param>
        /// <param name="errorMessage">empty if no error otherwise an error message</param>
        private DataRow GetEarliestLicense(List<DataRow> customerLicenses, bool trial, out int numLicenses, out string errorMessage)
        {
            errorMessage = string.Empty;
            DataRow earliestRow = null;
            DateTime earliestDateTime = DateTime.MinValue;

            numLicenses = 0;

            foreach (DataRow dr in customerLicenses)
            {
                string result = dr["Result"].ToString();

                //
                // trial - get earliest activation of type "Trial"
                //
                if (trial)
                {
                    if (result == "Trial")
                    {
                        try
                        {
                            numLicenses++;
                            DateTime dtLic = GetDateTimeField(dr, "LicDate");
                            // The null check makes the first matching row the starting pick, since
                            // earliestDateTime begins at MinValue and no date compares below it.
                            if (earliestRow == null || dtLic < earliestDateTime)
                            {
                                earliestRow = dr;
                                earliestDateTime = dtLic;
                            }
                        }
                        catch (Exception e)
                        {
                            errorMessage = e.Message;
                        }
                    }
                }
                //
                // purchases - get the earliest activation that is not a trial
                //
                else
                {
                    if (result != "Trial")
                    {
                        try
                        {
                            numLicenses++;
                            DateTime dtLic = GetDateTimeField(dr, "LicDate");
                            // The same earliest-date rule as the trial branch, applied to every
                            // row whose Result is not "Trial".
                            if (earliestRow == null || dtLic < earliestDateTime)
                            {
                                earliestRow = dr;
                                earliestDateTime = dtLic;
                            }
                        }
                        catch (Exception e)
                        {
                            errorMessage = e.Message;
                        }
                    }
                }
            }

            return earliestRow;
        }
    }
}
