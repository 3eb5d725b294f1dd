/*
 * A plain mutable holder for one authorization-code row: the code, its activation key, its expiry
 * and its failed-attempt count. QlmAuthorizationCodeMgr fills these from table rows to remember
 * which entries to delete after it finishes reading.
 */
using System;

namespace QlmServerUtils
{
    public class QlmAuthorizationCode
    {
        /// <summary>
        /// Copies the values without checks, so null strings and any date are accepted.
        /// </summary>
        public QlmAuthorizationCode(string authorizationCode, string activationKey, DateTime expiryDate, int failedAttempts)
        {
            _authorizationcode = authorizationCode;
            _activationKey = activationKey;
            _expiryDate = expiryDate;
            _failedAttempts = failedAttempts;
        }


        private string _authorizationcode;
        public string AuthorizationCode
        {
            get { return _authorizationcode; }
            set { _authorizationcode = value; }
        }

        private string _activationKey;
        public string ActivationKey
        {
            get { return _activationKey; }
            set { _activationKey = value; }
        }

        private DateTime _expiryDate;
        public DateTime ExpiryDate
        {
            get { return _expiryDate; }
            set { _expiryDate = value; }
        }

        private int _failedAttempts;
        public int FailedAttempts
        {
            get { return _failedAttempts; }
            set { _failedAttempts = value; }
        }


    }
}
