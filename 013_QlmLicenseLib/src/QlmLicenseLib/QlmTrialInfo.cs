using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// Class that encapsulates Trial information.
    /// </summary>
    public class QlmTrialInfo
    {
        IQlmCustomerInfo _customerInfo;
        /// <summary>
        /// Both dates start at DateTime.MinValue, the "unset" marker ConversionPeriod tests for.
        /// </summary>
        DateTime _trialDate = DateTime.MinValue;
        DateTime _purchaseDate = DateTime.MinValue;

        public QlmTrialInfo(IQlmCustomerInfo customerInfo, DateTime trialDate, DateTime purchaseDate)
        {
            _customerInfo = customerInfo;
            _trialDate = trialDate;
            _purchaseDate = purchaseDate;
        }

        /// <summary>
        /// License key credentials
        /// </summary>
        public IQlmCustomerInfo CustomerInfo
        {
            get { return _customerInfo; }
            set { _customerInfo = value; }
        }

        /// <summary>
        /// First time (UTC) the trial was used with the specified value of TrialDays.
        /// </summary>
        public DateTime TrialDate
        {
            get { return _trialDate; }
            set { _trialDate = value; }
        }

        /// <summary>
        /// Time (UTC) in which the customer had accepted the purchase offer.
        /// </summary>
        public DateTime PurchaseDate
        {
            get { return _purchaseDate; }
            set { _purchaseDate = value; }
        }

        /// <summary>
        /// If applicable, returns total number of days past from trial start or -1 if it was not converted.
        /// </summary>
        public int ConversionPeriod
        {
            get
            {
                // DateTime.MinValue marks a date that was never set, so either date left unset
                // means the trial was not converted.
                if (_trialDate == DateTime.MinValue || _purchaseDate == DateTime.MinValue)
                    return -1;

                TimeSpan ts = _purchaseDate - _trialDate;
                // A purchase at the same instant as the trial start, or before it, counts as not
                // converted.
                bool bConverted = ts.TotalDays > 0;
                if (!bConverted)
                {
                    return -1;
                }
                // A span over zero that is under one day returns 0, not -1: 12 hours gives
                // TotalDays 0.5, which counts as converted, and the cast truncates it to 0 whole
                // days.
                return (int)ts.TotalDays;
            }
        }

    }
}
