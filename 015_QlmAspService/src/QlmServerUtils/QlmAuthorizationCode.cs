/*
 * Holds one authorization code row as plain mutable data: the code, its activation key, its expiry
 * and its failed-attempt count. QlmAuthorizationCodeMgr builds these from table rows to remember
 * which code and key pairs to delete.
 */
using System;

namespace QlmServerUtils
{
    public class QlmAuthorizationCode
    {
        private string m_sAuthorizationCode;
        private string m_sActivationKey;
        private DateTime m_ExpiryDate;
        private int m_nFailedAttempts;

        /// <summary>
        /// Stores the arguments as given, without checks; null strings and any DateTime value are
        /// accepted.
        /// </summary>
        public QlmAuthorizationCode(string authorizationCode, string activationKey, DateTime expiryDate, int failedAttempts)
        {
            m_sAuthorizationCode = authorizationCode;
            m_sActivationKey = activationKey;
            m_ExpiryDate = expiryDate;
            m_nFailedAttempts = failedAttempts;
        }

        public string AuthorizationCode 
        { 
            get 
            { 
                return m_sAuthorizationCode;    
            }
            set
            {
                m_sAuthorizationCode = value;   
            }
        }
        public string ActivationKey 
        { 
            get 
            { 
                return m_sActivationKey;    
            }
            set
            {
                m_sActivationKey = value;   
            }
        }
        public DateTime ExpiryDate 
        { 
            get 
            { 
                return m_ExpiryDate;    
            }
            set
            {
                m_ExpiryDate = value;   
            }
        }
        /// <summary>
        /// Read and written directly; nothing in this class compares it with a limit.
        /// </summary>
        public int FailedAttempts 
        { 
            get 
            { 
                return m_nFailedAttempts;    
            }
            set
            {
                m_nFailedAttempts = value;   
            }
        }
    }
}
