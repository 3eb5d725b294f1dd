/*
 * Carries four values that are read and written together: two strings, an expiry date and a
 * failed-attempt count, each a plain property over a private field with no checks.
 */
namespace QLMPortal.API.Models
{
    using System;
    
    public class AuthTempCodes
    {
        private string _ActivationKey;
        public string ActivationKey
        {
            get { return _ActivationKey; }
            set { _ActivationKey = value; }
        }
        private string _AuthCode;
        public string AuthCode
        {
            get { return _AuthCode; }
            set { _AuthCode = value; }
        }
        private System.DateTime _ExpiryDate;
        public System.DateTime ExpiryDate
        {
            get { return _ExpiryDate; }
            set { _ExpiryDate = value; }
        }
        /// <summary>
        /// Any int is accepted, including negatives; nothing here increments or caps it.
        /// </summary>
        private int _FailedAttempts;
        public int FailedAttempts
        {
            get { return _FailedAttempts; }
            set { _FailedAttempts = value; }
        }
    }
}
