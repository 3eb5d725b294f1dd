/*
 * Pairs an activation key with an AuthCode string, an expiry time and a count of failed attempts;
 * the accessors store values as given, and nothing here checks expiry or changes the count.
 */
using System;

namespace QlmDbContext.Models
{

    public class AuthTempCode
    {

        string activationKey;
        public string ActivationKey
        {
            get { return activationKey; }
            set { activationKey = value; }
        }


        string authCode;
        public string AuthCode
        {
            get { return authCode; }
            set { authCode = value; }
        }


        DateTime expiryDate;
        public DateTime ExpiryDate
        {
            get { return expiryDate; }
            set { expiryDate = value; }
        }


        int failedAttempts;
        public int FailedAttempts
        {
            get { return failedAttempts; }
            set { failedAttempts = value; }
        }


    }

}
