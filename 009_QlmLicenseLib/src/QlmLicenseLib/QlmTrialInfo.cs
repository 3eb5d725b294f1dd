using System;
using QlmLicenseLib;

namespace QlmLicenseLib
{
    /// <summary>
    /// Contains information about a trial purchase made through the QLM Server.
    /// </summary>
    public class QlmTrialInfo
    {
        IQlmCustomerInfo _customerInfo;
        DateTime _datetimeTrial = DateTime.MinValue;
        DateTime _datetimePriced = DateTime.MinValue;

        /// <summary>
        /// Create a trial info instance.
        /// </summary>
        /// <param name="customerInfo">Information about the customer that made the trial.</param>
        /// <param name="trialDate">The date the customer made the trial.</param>
        /// <param name="purchaseDate">The date the customer bought a license.</param>
        public QlmTrialInfo(IQlmCustomerInfo customerInfo, DateTime trialDate, DateTime purchaseDate)
        {
            _customerInfo = customerInfo;
            _datetimeTrial = trialDate;
            _datetimePriced = purchaseDate;
        }

        /// <summary>
        /// Information about the customer who requested the Trial.
        /// </summary>
        public IQlmCustomerInfo CustomerInfo
        {
            set { _customerInfo = value; }
            get { return _customerInfo; }
        }

        /// <summary>
        /// The date of the Trial
        /// </summary>
        public DateTime TrialDate
        {
            set { _datetimeTrial = value; }
            get { return _datetimeTrial; }
        }

        /// <summary>
        /// The date the customer bought a priced license.
        /// </summary>
        public DateTime PurchaseDate
        {
            set { _datetimePriced = value; }
            get { return _datetimePriced; }
        }


        /// <summary>
        /// Get the converstion period of the trial. This is the number of days between the trial and purchase.
        /// </summary>
        public int ConversionPeriod
        {
            get
            {
                // Either date left at MinValue means it is unknown, and the result is -1.
                if (this.TrialDate != DateTime.MinValue && this.PurchaseDate != DateTime.MinValue)
                {
                    TimeSpan span = this.PurchaseDate - this.TrialDate;
                    // A same-day or reversed purchase also gives -1. A positive span is truncated
                    // to whole days, so 2.9 days gives 2.
                    if (span.TotalDays > 0)
                        return (int)span.TotalDays;
                }

                return -1;
            }
        }

    }
}
