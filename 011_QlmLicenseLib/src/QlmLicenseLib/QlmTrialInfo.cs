/*
 * Holds a customer with trial and purchase dates, and derives the whole number of days from trial
 * to purchase, treating DateTime.MinValue as an unset date.
 */
using System;

namespace QlmLicenseLib
{
    public class QlmTrialInfo
    {
        IQlmCustomerInfo mCustomerInfo;
        DateTime mTrialDate = DateTime.MinValue;
        DateTime mPurchaseDate = DateTime.MinValue;
        public QlmTrialInfo(IQlmCustomerInfo customerInfo, DateTime trialDate, DateTime purchaseDate)
        {
            mCustomerInfo = customerInfo;
            mTrialDate = trialDate;
            mPurchaseDate = purchaseDate;
        }
        public IQlmCustomerInfo CustomerInfo
        {
            get { return mCustomerInfo; }
            set { mCustomerInfo = value; }
        }

        public DateTime TrialDate
        {
            get { return mTrialDate; }
            set { mTrialDate = value; }
        }

        public DateTime PurchaseDate
        {
            get { return mPurchaseDate; }
            set { mPurchaseDate = value; }
        }

        public int ConversionPeriod
        {
            get
            {
                // If either date is unset, the period is unknown and -1 is returned.
                if ((mTrialDate != DateTime.MinValue) && (mPurchaseDate != DateTime.MinValue))
                {
                    TimeSpan s = mPurchaseDate.Subtract(mTrialDate);
                    bool isPositive = ((s.TotalDays > 0.0));
                    // Fractional days are truncated, so 2.75 days gives 2. A purchase on or before
                    // the trial date falls through to -1.
                    if (isPositive == true) return (int)s.TotalDays;
                }
                return -1;
            }
        }
    }
}
