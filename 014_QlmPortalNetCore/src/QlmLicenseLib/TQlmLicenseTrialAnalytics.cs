/*
 * Sorts license records into trial-to-purchase conversions for reporting. QlmTrialInfo pairs a
 * customer with a trial date and a purchase date and works out the whole-day gap between them. In
 * QlmTrialAnalytics, separateCustomerLicenses takes rows one by one and gathers consecutive rows
 * for the same organization or user into a group. When a group ends, getConversions uses
 * getTrialLicense to pick the latest trial and the latest non-trial license, compares their update
 * times, and updates the counters, the conversion-period figures and one of three result tables.
 * The counters feed ConversionRate and the public properties.
 */
using System;
using System.Data;
using QlmLicenseLib;
using System.Collections.Generic;
using System.ComponentModel;
using QlmUtils;
using QlmServerHelper.Data;

namespace QlmLicenseLib
{
    /// <summary>
    /// Pairs a customer with a trial date and a purchase date; DateTime.MinValue in either date
    /// means that date is unknown.
    /// </summary>
    public class QlmTrialInfo
    {
        IQlmCustomerInfo customerInfo;
        DateTime _trialDate = DateTime.MinValue;
        DateTime _purchaseDate = DateTime.MinValue;

        public QlmTrialInfo(IQlmCustomerInfo customerInfo, DateTime trialDate, DateTime purchaseDate)
        {
            this.customerInfo = customerInfo;
            this._trialDate = trialDate;
            this._purchaseDate = purchaseDate;
        }
        public IQlmCustomerInfo CustomerInfo
        {
            get { return customerInfo; }
            set { customerInfo = value; }
        }
        public DateTime TrialDate
        {
            get { return _trialDate; }
            set { _trialDate = value; }
        }
        public DateTime PurchaseDate
        {
            get { return _purchaseDate; }
            set { _purchaseDate = value; }
        }

        /// <summary>
        /// Whole days from trial to purchase, truncated: a trial at 09:00 and a purchase at 21:00
        /// two days later is 2.5 days, so 2. Returns -1 when either date is MinValue or the
        /// purchase is not strictly later. A purchase later on the same day gives 0, not -1.
        /// </summary>
        public int ConversionPeriod 
        {
            get{
                TimeSpan tspan = new TimeSpan();
                if (this._trialDate != DateTime.MinValue && this._purchaseDate != DateTime.MinValue)
                {
                    tspan = this._purchaseDate - this._trialDate;
                    if (tspan.TotalDays > 0)
                    {
                        return (int)tspan.TotalDays;
                    }
                }
                return -1;
            }
        }
    }


    /// <summary>
    /// Gathers trial-to-purchase statistics across customer groups. The counters only grow until
    /// clear is called, and the three tables collect copies of each group's rows according to its
    /// outcome.
    /// </summary>
    public class QlmTrialAnalytics
    {
        private string analysisReport;
        private int numTrials = 0;
        private int numPurchases = 0;
        private int numUnconvertedTrials = 0;
        private int numPurchasesWithoutTrial = 0;
        private int numConvertedTrials = 0;
        private int numPurchasesWithTrial = 0;
        private int numTrialsAfterPurchase = 0;
        private int numErrors = 0;

        private int averageConversionPeriod = 0;
        private int minConversionPeriod = 0;
        private int maxConversionPeriod = 0;

        public DataSet dsTrials;
        /// <summary>
        /// Result tables filled by addLicenseRows: converted groups, groups with a trial but no
        /// purchase, and groups whose purchase had no earlier trial.
        /// </summary>
        DataTable convertedTrials = new DataTable();
        DataTable unconvertedTrials = new DataTable();
        DataTable purchasesWithoutTrial = new DataTable();

        public string AnalysisReport
        {
            get { return analysisReport; }
            set { analysisReport = value; }
        }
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
        /// <summary>
        /// Converted trials divided by all trials, or 0 when either count is zero; for example, 3
        /// converted out of 12 trials gives 0.25.
        /// </summary>
        public double ConversionRate
        {
            get
            {
                double convRate = 0;
                try
                {
                    // The zero-trial guard avoids 0/0, which in double arithmetic gives NaN rather
                    // than throwing.
                    if (this.NumTrials == 0)
                    {
                        return 0;
                    }
                    else if (this.NumConvertedTrials == 0)
                    {
                        return 0;
                    }
                    else
                    {
                        convRate = (double)this.NumConvertedTrials / (double)this.NumTrials;
                        return convRate;
                    }
                }
                catch
                {
                    return convRate;
                }
            }
        }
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
            get { return convertedTrials; }
            set { convertedTrials = value; }
        }
        public DataTable UnConvertedTrials
        {
            get { return unconvertedTrials; }
            set { unconvertedTrials = value; }
        }
        public DataTable PurchasesWithoutTrial
        {
            get { return purchasesWithoutTrial; }
            set { purchasesWithoutTrial = value; }
        }

        /// <summary>
        /// A missing column, DBNull or a non-DateTime value makes the cast throw, so
        /// DateTime.MinValue is returned, and the callers treat it as no date.
        /// </summary>
        private DateTime getDateTime(DataRow dr, string fieldName)
        {
            DateTime retDate = DateTime.MinValue;
            try
            {
                retDate = (DateTime)dr[fieldName];
            }
            catch
            {
            }
            return retDate;
        }

        /// <summary>
        /// Resets every counter and the conversion-period extremes to 0; the analysis report and
        /// the three result tables keep their contents.
        /// </summary>
        private void clear()
        {
            this.NumTrials = 0;
            this.NumPurchases = 0;
            this.NumUnconvertedTrials = 0;
            this.NumPurchasesWithoutTrial = 0;
            this.NumConvertedTrials = 0;
            this.NumPurchasesWithTrial = 0;
            this.NumTrialsAfterPurchase = 0;
            this.NumErrors = 0;
            this.AverageConversionPeriod = 0;
            this.MinConversionPeriod = 0;
            this.MaxConversionPeriod = 0;
        }

        /// <summary>
        /// Classifies one customer's group of license rows. The latest trial row and the latest
        /// non-trial row are compared by updatetime. A purchase before the trial counts as trials
        /// after purchase plus purchases without trial. A later purchase counts as a conversion, a
        /// trial alone as unconverted, and a purchase alone as a purchase without trial.
        /// </summary>
        private void getConversions(List<DataRow> customerLicenses, ref List<QlmTrialInfo> trialConversions, ref int totalConversionPeriod)
        {
            DateTime trialDate;
            DateTime purchaseDate;
            TimeSpan tspan;
            QlmTrialInfo trialInfo;
            int conversionPeriod;

            string errorMessage;
            int numTrials = 0;
            // Each lookup's error raises numErrors and is written to the console, but
            // classification goes on.
            DataRow drTrial = getTrialLicense(customerLicenses, true, out numTrials, out errorMessage);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                this.numErrors++;
                Console.WriteLine(errorMessage);
            }
            int numPurchases = 0;
            DataRow drPurchase = getTrialLicense(customerLicenses, false, out numPurchases, out errorMessage);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                this.numErrors++;
                Console.WriteLine(errorMessage);
            }
            if (drTrial != null && drPurchase != null)
            {
                trialDate = getDateTime(drTrial, "updatetime");
                purchaseDate = getDateTime(drPurchase, "updatetime");
                // Example: a trial updated on the 1st and a purchase on the 11th give 10 days.
                // With the dates swapped the span is -10, and the group is treated as having no
                // trial before the purchase.
                tspan = purchaseDate - trialDate;
                if (tspan.TotalDays < 0)
                {
                    this.numTrialsAfterPurchase += numTrials;
                    this.numPurchasesWithoutTrial += numPurchases;
                    this.addLicenseRows(purchasesWithoutTrial, customerLicenses);
                }
                else
                {
                    // Trials count as converted before the period is checked. A purchase with the
                    // same updatetime as the trial, or a trial with an unreadable updatetime,
                    // gives period -1. That still raises numConvertedTrials but adds no row, no
                    // period and no purchase count.
                    this.numConvertedTrials += numTrials;
                    // The customer is built from the purchase row, not the trial row.
                    trialInfo = new QlmTrialInfo(new QlmCustomerInfo(drPurchase), trialDate, purchaseDate);
                    conversionPeriod = trialInfo.ConversionPeriod;
                    if (conversionPeriod != -1)
                    {
                        trialConversions.Add(trialInfo);
                        this.addLicenseRows(convertedTrials, customerLicenses);
                        this.numPurchasesWithTrial += numPurchases;
                        if (conversionPeriod > this.maxConversionPeriod)
                        {
                            this.maxConversionPeriod = conversionPeriod;
                        }
                        else if (conversionPeriod <= this.MinConversionPeriod)
                        {
                            this.MinConversionPeriod = conversionPeriod;
                        }
                        // Only periods that passed the -1 check reach the total, so it matches the
                        // entries in trialConversions rather than numConvertedTrials.
                        totalConversionPeriod += conversionPeriod;
                    }
                }
            }
            else
            {
                if (drTrial != null && drPurchase == null)
                {
                    this.numUnconvertedTrials += numTrials;
                    this.addLicenseRows(unconvertedTrials, customerLicenses);
                }
            }
            // Checked after the if/else to cover a purchase with no trial found. When neither row
            // is found, as in an empty group or one whose datemodified values are all unreadable,
            // nothing is counted.
            if (drTrial == null && drPurchase != null)
            {
                this.numPurchasesWithoutTrial += numPurchases;
                this.addLicenseRows(PurchasesWithoutTrial, customerLicenses);
            }
        }

        /// <summary>
        /// Appends the same DataRow references to the binding list.
        /// </summary>
        private void addLicenseRows(BindingList<DataRow> bl, List<DataRow> rows)
        {
            foreach (DataRow row in rows)
            {
                bl.Add(row);
            }
        }
        /// <summary>
        /// ImportRow adds a copy of each row to the target table, leaving the originals in their
        /// own table.
        /// </summary>
        private void addLicenseRows(DataTable bl, List<DataRow> rows)
        {
            foreach (DataRow row in rows)
            {
                bl.ImportRow(row);
            }
        }


        /// <summary>
        /// Groups consecutive rows by customer: by orgID when it is 0 or more, otherwise by userid.
        /// When the key differs from the previous row's, or lastRow is set, the gathered rows are
        /// classified and the list is emptied before the current row starts the next group. A key
        /// that reappears after other keys forms a new group, so rows must arrive ordered by
        /// customer.
        /// </summary>
        private void separateCustomerLicenses(DataRow dr, int orgID, string userid, bool lastRow,
                                ref int previous_orgid, ref string previous_userid,
                                ref List<DataRow> customerLicenses, ref List<QlmTrialInfo> trialConversions, ref int totalConversionPeriod)
        {
            if (orgID >= 0)
            {
                // If previous_orgid starts at a value no row has, the first row classifies an
                // empty list, which changes nothing.
                if (lastRow || orgID != previous_orgid)
                {
                    getConversions(customerLicenses, ref trialConversions, ref totalConversionPeriod);
                    customerLicenses.Clear();
                    previous_orgid = orgID;
                }
                customerLicenses.Add(dr);
                previous_orgid = orgID;
                return;
            }
            else if (lastRow || (userid != previous_userid && !string.IsNullOrEmpty(previous_userid)))
            {
                // Reached when lastRow is set or the userid changes after a non-empty previous
                // userid, so the first user row does not close a group that has not started.
                getConversions(customerLicenses, ref trialConversions, ref totalConversionPeriod);
                customerLicenses.Clear();
                previous_userid = userid;
            }
            customerLicenses.Add(dr);
            previous_userid = userid;
        }

        /// <summary>
        /// Returns the column's value as text, or an empty string for DBNull or a missing column.
        /// </summary>
        private string getProperty(DataRow dr, string property)
        {
            string result = string.Empty;
            try
            {
                if (!dr.IsNull(property))
                {
                    result = dr[property].ToString();
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Returns the column as int, or -1 for DBNull, a missing column, or a value boxed as
        /// another numeric type such as long, since unboxing needs the exact type.
        /// </summary>
        private int getNumProperty(DataRow dr, string property)
        {
            int result = -1;
            try
            {
                if (!dr.IsNull(property))
                {
                    result = (int)dr[property];
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Finds the trial rows (trial true) or the non-trial rows (trial false), counts them in
        /// numLicenses and returns the one with the latest datemodified. Ties keep the earlier row
        /// because the comparison is strict. A row whose datemodified cannot be read never wins, so
        /// the result can be null while numLicenses is above zero. errorMessage keeps only the last
        /// exception message.
        /// </summary>
        private DataRow getTrialLicense(List<DataRow> customerLicenses, bool trial, out int numLicenses, out string errorMessage)
        {
            DataRow drLicense = null;
            DateTime latestDate = DateTime.MinValue;
            errorMessage = string.Empty;
            numLicenses = 0;

            foreach (DataRow dr in customerLicenses)
            {
                string LicenseType = dr[LIC_TAGS.COL_LICENSETYPE]
                                        .ToString();

                if (trial)
                {
                    if (LicenseType == LIC_VALUES.TRIAL_LICENSE_TYPE)
                    {
                        try
                        {
                            numLicenses++;
                            DateTime datemodifiedDate = getDateTime(dr, "datemodified");
                            if (latestDate < datemodifiedDate)
                            {
                                latestDate = datemodifiedDate;
                                drLicense = dr;
                            }
                        }
                        catch (Exception ex)
                        {
                            errorMessage = ex.Message;
                        }
                    }
                }
                else
                {
                    if (LicenseType != LIC_VALUES.TRIAL_LICENSE_TYPE)
                    {
                        try
                        {
                            numLicenses++;
                            DateTime datemodifiedDate = getDateTime(dr, "datemodified");
                            if (latestDate < datemodifiedDate)
                            {
                                latestDate = datemodifiedDate;
                                drLicense = dr;
                            }
                        }
                        catch (Exception ex)
                        {
                            errorMessage = ex.Message;
                        }
                    }
                }
            }
            return drLicense;
        }
    }
}
