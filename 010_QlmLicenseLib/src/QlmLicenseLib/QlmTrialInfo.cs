/*
 * Pairs a customer with their trial and purchase dates and derives the whole days between the two.
 */
namespace QlmLicenseLib
{
    using System;
    public class QlmTrialInfo
    {
        private IQlmCustomerInfo customerInfo;
        /// <summary>
        /// DateTime.MinValue marks a date as unknown; ConversionPeriod checks for it.
        /// </summary>
        private DateTime trialDate = DateTime.MinValue;
        private DateTime purchaseDate = DateTime.MinValue;

        public QlmTrialInfo(IQlmCustomerInfo customerInfo, DateTime trialDate, DateTime purchaseDate)
        {
            this.customerInfo = customerInfo;
            this.trialDate = trialDate;
            this.purchaseDate = purchaseDate;

        }

        public IQlmCustomerInfo CustomerInfo
        {
            get => customerInfo;
            set => customerInfo = value;
        }

        public DateTime TrialDate
        {
            get => trialDate;
            set => trialDate = value;
        }

        public DateTime PurchaseDate
        {
            get => purchaseDate;
            set => purchaseDate = value;
        }

        /// <summary>
        /// Days between trial and purchase, or -1 if unknown
        /// </summary>        
        public int ConversionPeriod
        {
            get
            {
                if (trialDate != DateTime.MinValue && purchaseDate != DateTime.MinValue)
                {
                    TimeSpan ts = purchaseDate - trialDate;
                    // A purchase 2.5 days after the trial gives 2 because the cast truncates, one
                    // half a day later gives 0, and one at or before the trial time gives -1.
                    if (ts.TotalDays > 0)
                        return (int)ts.TotalDays;
                }
                return -1;
            }
        }
    }
}
