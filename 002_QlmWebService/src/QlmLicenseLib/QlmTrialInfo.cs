using System;

namespace QlmLicenseLib
{
	/// <summary>
	/// A trial info instance holds customer information plus a trial
	/// date.
	/// </summary>
	public class QlmTrialInfo
	{
		IQlmCustomerInfo customerInfo;

		/// <summary>
		/// DateTime.MinValue marks a date that is not set.
		/// </summary>
		DateTime trialDate = DateTime.MinValue;
		DateTime purchaseDate = DateTime.MinValue;

		public QlmTrialInfo(IQlmCustomerInfo customerInfo, DateTime trialDate, DateTime purchaseDate)
		{
			this.customerInfo = customerInfo;
			this.trialDate = trialDate;
			this.purchaseDate = purchaseDate;
		}

		public IQlmCustomerInfo CustomerInfo
		{
			get { return this.customerInfo; }
			set { this.customerInfo = value; }
		}

        public DateTime TrialDate
		{
			get { return trialDate; }
			set { trialDate = value; }
		}

		public DateTime PurchaseDate
		{
			get { return purchaseDate; }
			set { purchaseDate = value; }
		}

        /// <summary>
        /// How many days did it take to convert to a real license?
        /// </summary>
        public int ConversionPeriod
        {
            // Returns whole days from trial to purchase, truncated. For example, a purchase 2 days
            // and 18 hours after the trial gives 2.
            get
            {
                if (trialDate != DateTime.MinValue && purchaseDate != DateTime.MinValue)
                {
                    TimeSpan ts = purchaseDate - trialDate;
                    // A purchase less than a day after the trial still gives a positive TotalDays
                    // but truncates to 0. A purchase at or before the trial time, or either date
                    // left unset, gives -1.
                    if (ts.TotalDays > 0)
                        return (int) ts.TotalDays;
                }

                return -1;
            }
        }
	}
}
