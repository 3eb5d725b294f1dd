/*
 * Defines a few small types: PingData with three public fields, an event-args class with error
 * message, offline period and error code properties, a comparer that ranks boxed integer license
 * model codes, and an exception type with the three usual constructors. The comparer puts codes 1,
 * 4 and 7 in the lowest group, 2, 5 and 8 in the middle and 3, 6 and 9 in the highest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;


namespace QlmLicenseLib
{ 
    public class PingData
    {
        public String webServiceUrl;
        public String response;
        public DateTime serverDate;
    }

    public class OfflinePeriodExceeded_EventArgs : IOfflinePeriodExceeded_EventArgs
    {
        private String errorMessage;
        private int offlinePeriod;
        private EServerErrorCode errorCode;

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
        public int OfflinePeriod
        {
            get { return offlinePeriod; }
            set { offlinePeriod = value; }
        }

        public EServerErrorCode ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }
   
    }

    public class LicenseModelComparer : IComparer<Object>
    {
        public int Compare(Object licenseModelA, Object licenseModelB)
        {
            try
            {
                // Each argument must be a boxed long or int. Any other type or null throws, and
                // the empty catch turns that into a result of 1.
                long licenseModelA_value = (licenseModelA is long) ? (long)licenseModelA : (int)licenseModelA;
                long licenseModelB_value = (licenseModelB is long) ? (long)licenseModelB : (int)licenseModelB;

                if (licenseModelA_value == licenseModelB_value) return 0;
                // Two codes of the lowest or of the highest group order by value, so the sign
                // turns when the arguments swap.
                if ((licenseModelA_value == 1 || licenseModelA_value == 4 || licenseModelA_value == 7) && (licenseModelB_value == 1 || licenseModelB_value == 4 || licenseModelB_value == 7)) return licenseModelA_value.CompareTo(licenseModelB_value);
                if ((licenseModelA_value == 3 || licenseModelA_value == 6 || licenseModelA_value == 9) && (licenseModelB_value == 3 || licenseModelB_value == 6 || licenseModelB_value == 9)) return licenseModelA_value.CompareTo(licenseModelB_value);
                //trial is the smallest
                if (licenseModelA_value == 1 || licenseModelA_value == 4 || licenseModelA_value == 7) return -1;
                //perpetual is the biggest
                if (licenseModelA_value == 3 || licenseModelA_value == 6 || licenseModelA_value == 9)
                {
                    // A highest-group code ranks below a middle-group code and above anything
                    // else. For example, Compare(3, 5) is -1 and Compare(3, 0) is 1.
                    if (licenseModelB_value == 2 || licenseModelB_value == 5 || licenseModelB_value == 8) return -1;
                    else return 1;
                }
                //days is between
                if (licenseModelA_value == 2 || licenseModelA_value == 5 || licenseModelA_value == 8)
                {
                    // A middle-group code returns -1 only against 0 and 1 otherwise, so Compare(5,
                    // 7) and Compare(5, 9) both give 1.
                    if (licenseModelB_value == 0) return -1;
                    else return 1;
                 }
            }
            catch
            {
            }
            // Reached when the first argument is in no group, such as 0 or 10, or when an unboxing
            // cast has failed.
            return 1;
        }
    }

    public class QlmExceptionDebugger : System.Exception
    {
        public QlmExceptionDebugger() { }
        public QlmExceptionDebugger(string message) : base(message) { }
        public QlmExceptionDebugger(string message, System.Exception inner) : base(message, inner) { }
    }
}
