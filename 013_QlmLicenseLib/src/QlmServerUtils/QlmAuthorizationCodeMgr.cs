/*
 * Looks up temporary authorization codes in the AuthTempCodes table and returns the activation key
 * stored for a code, pruning rows that can no longer be used. QlmAuthorizationCodeMgr holds the
 * context, attempt limit and logging level its methods share. GetActivationKey scans one code's
 * rows, deletes its expired or over-limit rows, then calls RemoveExpiredEntries for a table-wide
 * sweep, while DeleteAuthorizationCode removes one pair on request. Each method points an
 * adapter's connection at the stored context first, and catches every exception, logging it and
 * reporting it through an out message rather than throwing.
 */
using System;
using System.Collections.Generic;
using QlmLicenseLib;
using CalneLio.AuthTempCodeDsTableAdapters;
using static CalneLio.AuthTempCodeDs;
using CalneLio;

namespace QlmServerUtils
{
    #region class QlmAuthorizationCode
    /// <summary>
    /// Mutable copy of one row's values; the manager below collects these to remember which code
    /// and activation key pairs to delete once a scan is over.
    /// </summary>
    public class QlmAuthorizationCode
    {
        #region internal data
        private string                  m_authorizationCode;
        private string                  m_activationKey;
        private DateTime                m_expiryDate;
        private int                     m_failedAttempts;
        #endregion


        #region constructors
        public QlmAuthorizationCode(string authorizationCode, string activationKey, DateTime expiryDate, int failedAttempts)
        {
            m_authorizationCode = authorizationCode;
            m_activationKey = activationKey;
            m_expiryDate = expiryDate;
            m_failedAttempts = failedAttempts;
        }
        #endregion


        #region public properties
        public string AuthorizationCode
        {
            get => m_authorizationCode;
            set => m_authorizationCode = value;
        }
        public string ActivationKey
        {
            get => m_activationKey;
            set => m_activationKey = value;
        }

        public DateTime ExpiryDate
        {
            get => m_expiryDate;
            set => m_expiryDate = value;
        }

        public int FailedAttempts
        {
            get => m_failedAttempts;
            set => m_failedAttempts = value;
        }
        #endregion
    }
    #endregion


    #region class QlmAuthorizationCodeMgr
    public class QlmAuthorizationCodeMgr
    {
        #region constants
        const string            cClassName              = "QlmAuthorizationCodeMgr";
        #endregion


        #region internal data
        private QlmServerHelper.QlmContext m_qlmContext;
        /// <summary>
        /// The constructor overwrites these initial values, so the arguments passed to it always
        /// apply.
        /// </summary>
        private int                     m_loggingLevel      = 3;
        private int                     m_maxFailedAttempts = 5;
        #endregion


        #region constructors
        /// <summary>
        /// No argument is checked; a limit of 0 makes any row with even one failed attempt
        /// unusable.
        /// </summary>
        public QlmAuthorizationCodeMgr (QlmServerHelper.QlmContext qlmContext, int maxFailedAttempts, int loggingLevel)
        {
            m_loggingLevel = loggingLevel;
            m_qlmContext = qlmContext;
            m_maxFailedAttempts = maxFailedAttempts;
        }
        #endregion


        #region public methods
        /// <summary>
        /// Undefined is never returned: every path through GetActivationKey assigns one of the
        /// other values.
        /// </summary>
        public enum EAuthorizationCodeResult
        {
            Undefined,                  // Result is unset, used as initial value
            Success,                    // Key found and final activation key has been set
            NotFound,                   // Code is not valid, key not found or deleted
            Expired,                    // Code is expired
            TooManyFailedAttempts,      // Too many attempts to use the code failed
            Unknown                     // Something unexpected happened 
        }

        #region method GetActivationKey
        /// <summary>
        /// Walks the rows for authCode in the order the adapter returns them and returns Success
        /// with the first row that is neither expired nor over the limit. If no row qualifies, the
        /// result is that of the last row checked, so rows [expired, over-limit] give
        /// TooManyFailedAttempts. activationKey stays empty unless a usable row is found.
        /// </summary>
        public EAuthorizationCodeResult GetActivationKey(string authCode, out string activationKey, out string errorMessage)
        {
            // Out values start empty so callers get non-null strings on every path, including the
            // catch.
            errorMessage = string.Empty;
            activationKey = string.Empty;
            EAuthorizationCodeResult result = EAuthorizationCodeResult.Undefined;

            try
            {
                AuthTempCodesTableAdapter tblAdapter = QlmSettings.GetAuthTempCodesTableAdapter();
                // The adapter's connection has to be pointed at the context before any query runs
                // on it.
                BrilaNorUtils.SetTableAdapterConnection(tblAdapter.Connection, m_qlmContext);

                AuthTempCodesDataTable tblAuthTempCodes = tblAdapter.GetDataByAuthCode(authCode);
                List<QlmAuthorizationCode> delAuthCodes = new List<QlmAuthorizationCode>();

                if (tblAuthTempCodes != null && tblAuthTempCodes.Rows.Count > 0)
                {
                    foreach (AuthTempCodesRow rowAuthTempCode in tblAuthTempCodes.Rows)
                    {
                        // Expiry is compared with UTC now and strictly, so a row whose ExpiryDate
                        // equals the current instant is still usable.
                        if (rowAuthTempCode.ExpiryDate < DateTime.UtcNow)
                        {
                            // This code is expired
                            result = EAuthorizationCodeResult.Expired;
                            // Stores the searched authCode with this row's activation key, the
                            // pair later passed to DeleteQuery.
                            delAuthCodes.Add(new QlmAuthorizationCode(authCode, rowAuthTempCode.ActivationKey, rowAuthTempCode.ExpiryDate, rowAuthTempCode.FailedAttempts));
                        }
                        else if (rowAuthTempCode.FailedAttempts > m_maxFailedAttempts)
                        {
                            // The limit for failed attempts with this code has been exceeded
                            result = EAuthorizationCodeResult.TooManyFailedAttempts;
                            // Reached only when FailedAttempts is strictly above the limit: with a
                            // limit of 5, six failures land here while five still succeed.
                            delAuthCodes.Add(new QlmAuthorizationCode(authCode, rowAuthTempCode.ActivationKey, rowAuthTempCode.ExpiryDate, rowAuthTempCode.FailedAttempts));
                        }
                        else
                        {
                            // We found an activation key for our code
                            result = EAuthorizationCodeResult.Success;
                            activationKey = rowAuthTempCode.ActivationKey;
                            // Stopping here leaves later rows for the same code unchecked and
                            // undeleted, even if they are expired.
                            break;
                        }
                    }
                }
                else
                {
                    // Could not find the code or the code was already deleted
                    result = EAuthorizationCodeResult.NotFound;
                }

                // 
                // delete codes that can no longer be used
                // 
                foreach (QlmAuthorizationCode delAuthCode in delAuthCodes)
                {
                    // Deletes run after the scan, never while the row collection is being
                    // enumerated.
                    tblAdapter.DeleteQuery(delAuthCode.AuthorizationCode, delAuthCode.ActivationKey);
                }
            
                // The sweep runs on every lookup, successful or not. Its message is dropped, and
                // since it catches its own exceptions, a failed sweep never changes this result.
                RemoveExpiredEntries(out string removeErrorMessage);
            }
            catch (Exception ex)
            {
                // Any exception, including one from a delete after Success was chosen, turns the
                // result into Unknown, though activationKey may already hold the found key.
                result = EAuthorizationCodeResult.Unknown;

                errorMessage = string.Format("Unexpected error fetching activation key for offline access code '{0}': {1}", authCode, BrilaNorUtils.GetExceptionInfo(ex));
                // Logs under the method's own tag with the instance's logging level; nothing is
                // rethrown.
                QlmServerHelper.WriteEventLogEntry(
                                                m_qlmContext,
                                                "GetActivationKey@QlmAuthorizationCodeMgr",
                                                m_loggingLevel,
                                                5,
                                                QlmEventType.Error,
                                                "ClientLibrary",
                                                string.Empty,
                                                errorMessage
                                            );
            }
            return result;
        }
        #endregion


        #region method RemoveExpiredEntries
        /// <summary>
        /// Loads every row in the table, queues those past their expiry and deletes each by its own
        /// code and activation key. Returns true only when loading and every delete complete
        /// without an exception; an empty table also gives true.
        /// </summary>
        public bool RemoveExpiredEntries(out string errorMessage)
        {
            bool bSuccess = false;
            errorMessage = string.Empty;


            try
            {
                AuthTempCodesTableAdapter tblAdapter = QlmSettings.GetAuthTempCodesTableAdapter();
                BrilaNorUtils.SetTableAdapterConnection(tblAdapter.Connection, m_qlmContext);

                AuthTempCodesDataTable tblAuthTempCodes = tblAdapter.GetAuthTempCodes();
                List<QlmAuthorizationCode> delAuthCodes = new List<QlmAuthorizationCode>();

                if (tblAuthTempCodes != null && tblAuthTempCodes.Rows.Count > 0)
                {
                    foreach (AuthTempCodesRow rowAuthTempCode in tblAuthTempCodes.Rows)
                    {
                        DateTime expDate = rowAuthTempCode.ExpiryDate;

                        if (expDate < DateTime.UtcNow)
                        {
                            // A row is queued only when its expiry precedes both UTC and local
                            // time. With local time at UTC−5 and UtcNow 12:00, Now is 07:00, so a
                            // row expiring at 10:00 is kept until local time passes 10:00; where
                            // local time is ahead of UTC this test adds nothing.
                            if (expDate < DateTime.Now)
                            {
                                // Takes the code from the row, unlike GetActivationKey, since rows
                                // for all codes are scanned here.
                                delAuthCodes.Add(new QlmAuthorizationCode(rowAuthTempCode.AuthorizationCode, rowAuthTempCode.ActivationKey, rowAuthTempCode.ExpiryDate, rowAuthTempCode.FailedAttempts));
                            }
                        }
                    }
                }

                //
                // delete old data
                //
                foreach (QlmAuthorizationCode delAuthCode in delAuthCodes)
                {
                    tblAdapter.DeleteQuery(delAuthCode.AuthorizationCode, delAuthCode.ActivationKey);
                }

                bSuccess = true;
            }
            catch (Exception ex)
            {
                // The message carries the exception details from BrilaNorUtils.GetExceptionInfo
                // and is both logged and returned.
                errorMessage = string.Format("Unexpected error removing expired entries in authorization code table: {0}.", BrilaNorUtils.GetExceptionInfo(ex));

                QlmServerHelper.WriteEventLogEntry(
                                                m_qlmContext,
                                                "RemoveExpiredEntries@QlmAuthorizationCodeMgr",
                                                m_loggingLevel,
                                                5,
                                                QlmEventType.Error,
                                                "ClientLibrary",
                                                string.Empty,
                                                errorMessage
                                            );
            }
            return bSuccess;
        }
        #endregion


        #region method DeleteAuthorizationCode
        /// <summary>
        /// Deletes the given pair directly, with no check of existence or expiry. True means
        /// DeleteQuery returned without throwing; any value it returns is ignored, so true does not
        /// show that a row was removed.
        /// </summary>
        public bool DeleteAuthorizationCode(string authCode, string activationKey, out string errorMessage)
        {
            bool bSuccess = false;
            errorMessage = string.Empty;


            try
            {
                AuthTempCodesTableAdapter tblAdapter = QlmSettings.GetAuthTempCodesTableAdapter();
                BrilaNorUtils.SetTableAdapterConnection(tblAdapter.Connection, m_qlmContext);
                tblAdapter.DeleteQuery(authCode, activationKey);

                bSuccess = true;
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Unexpected error deleting authorization code '{0}': {1}.", authCode, BrilaNorUtils.GetExceptionInfo(ex));

                QlmServerHelper.WriteEventLogEntry(
                                                m_qlmContext,
                                                "DeleteAuthorizationCode@QlmAuthorizationCodeMgr",
                                                m_loggingLevel,
                                                5,
                                                QlmEventType.Error,
                                                "ClientLibrary",
                                                string.Empty,
                                                errorMessage
                                            );
            }
            return bSuccess;
        }
        #endregion
    #endregion
    }
    #endregion
}
