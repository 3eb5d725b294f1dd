using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// Stores information about a trial period for a customer
    /// </summary>
    public class QlmTrialInfo
    {
        private IQlmCustomerInfo customerInfo;
        private DateTime trialDate = DateTime.MinValue;
        private DateTime purchaseDate = DateTime.MinValue;

        /// <summary>
        /// Creates the trial info for a customer
        /// </summary>
        /// <param name="customerInfo"></param>
        /// <param name="trialDate"></param>
        /// <param name="purchaseDate"></param>
        public QlmTrialInfo(IQlmCustomerInfo customerInfo, DateTime trialDate, DateTime purchaseDate)
        {
            this.customerInfo = customerInfo;
            TrialDate = trialDate;
            PurchaseDate = purchaseDate;
        }

        #region public properties
        /// <summary>
        /// Gets/sets the customer info object for this trial
        /// </summary>
        /// <value>The customer info.</value>
        public IQlmCustomerInfo CustomerInfo
        {
            get { return customerInfo; }
            set { customerInfo = value; }
        }

        /// <summary>
        /// Gets/sets the TrialDate for a customer
        /// </summary>
        public DateTime TrialDate
        {
            get { return trialDate; }
            set { trialDate = value; }
        }

        /// <summary>
        /// Gets/sets the PurchaseDate date for a customer
        /// </summary>
        public DateTime PurchaseDate
        {
            get { return purchaseDate; }
            set { purchaseDate = value; }
        }

        /// <summary>
        /// Gets the number of days between the purchase date and the trial date
        /// </summary>
        /// <value>The conversion period.</value>
        public int ConversionPeriod
        {
            get
            {
                // DateTime.MinValue marks an unset date. Both dates must be set before a period is
                // reported.
                if (trialDate != DateTime.MinValue)
                {
                    if (purchaseDate != DateTime.MinValue)
                    {
                        var timeSpan = purchaseDate - trialDate;
                        // A purchase on or before the trial date gives -1, the same as a missing
                        // date.
                        if (timeSpan.TotalDays > 0)
                        {
                            // The cast truncates, so 2.9 days gives 2 and anything under one day
                            // gives 0. For example, a trial on the 1st at noon and a purchase on
                            // the 4th at 6am gives 2.
                            return (int)timeSpan.TotalDays;
                        }
                    }
                }
                // -1 is returned for an unset date, a same-moment purchase or a purchase before
                // the trial.
                return -1;
            }
        }
        #endregion
    }
}
