/*
 * Looks up an activation key by a temporary authorization code in the AuthTempCodes table and
 * purges rows that can no longer be used. GetActivationKey checks each matching row, first for
 * expiry and then against the failed-attempt limit. It deletes the unusable rows, returns the
 * first usable key, and then calls RemoveExpiredEntries to sweep expired rows for all codes. Each
 * public method builds its own table adapter from the connection string in the shared QlmContext.
 * Each method catches its own exceptions, logs them through QlmDbUtils.LogEvent, and reports
 * failure through its return value and an error message.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace QlmServerUtils
{
    public class QlmAuthorizationCodeMgr
    {
        #region Attributes
        private const string ThisFileName = "QlmAuthorizationCodeMgr";
        private QlmServerHelper.QlmContext m_qlmContext;
        private int m_loggingLevel = 7;
        /// <summary>
        /// Compared with a strict greater-than in GetActivationKey. With 6, a row with 6 failed
        /// attempts still succeeds and a row with 7 is rejected. The constructor always replaces
        /// this default.
        /// </summary>
        private int m_MaxFailedAttempts = 6;
        #endregion

        #region Constructors
        public QlmAuthorizationCodeMgr(QlmServerHelper.QlmContext qlmContext, int maxFailedAttempts, int loggingLevel)
        {
            m_loggingLevel = loggingLevel;
            m_qlmContext = qlmContext;
            m_MaxFailedAttempts = maxFailedAttempts;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns Success with the key from the first matching row that is neither expired nor
        /// over the attempt limit. Otherwise the result reflects the last row examined, or NotFound
        /// when no row matches. The outs start empty, so callers never get null from them.
        /// </summary>
        public EAuthorizationCodeResult GetActivationKey(string authCode, out string activationKey, out string errorMessage)
        {
            EAuthorizationCodeResult retVal = EAuthorizationCodeResult.Undefined;
            errorMessage = string.Empty;
            activationKey = string.Empty;
            try
            {
                CalneLio.AuthTempCodeDs.AuthTempCodesDataTable dt = null;
                // The context's connection string replaces the adapter's before any query, and
                // this one adapter serves both the lookup and the deletes in this call.
                CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter tableAdapter = new CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter
                {
                    Connection = { ConnectionString = m_qlmContext.ConnectionString }
                };


                dt = tableAdapter.GetActivationKey(authCode);
                var entriesToDelete = new List<QlmAuthorizationCode>();
                if (dt != null && dt.Rows.Count > 0)
                {
                    //User found
                    // Make sure authCode has not expired                    
                    foreach (CalneLio.AuthTempCodeDs.AuthTempCodesRow row in dt.Rows)
                    {
                        // Expiry is checked before the attempt count, so a row that is both
                        // expired and over the limit reports Expired. The expiry date is compared
                        // with the current UTC time.
                        if (row.ExpiryDate < DateTime.UtcNow)
                        {
                            // Code expired
                            retVal = EAuthorizationCodeResult.Expired;
                            // Rows are only collected here and deleted after the loop, not while
                            // dt.Rows is being iterated.
                            entriesToDelete.Add(new QlmAuthorizationCode(authCode, row.ActivationKey, row.ExpiryDate, row.FailedAttempts));
                        }
                        else if (row.FailedAttempts > m_MaxFailedAttempts)
                        {
                            retVal = EAuthorizationCodeResult.TooManyFailedAttempts;
                            entriesToDelete.Add(new QlmAuthorizationCode(authCode, row.ActivationKey, row.ExpiryDate, row.FailedAttempts));
                        }
                        else
                        {
                            // Stopping at the first usable row leaves any later rows untouched,
                            // while rows rejected before it are still deleted. Example: rows
                            // [expired, valid] give Success, the valid key and one deletion.
                            retVal = EAuthorizationCodeResult.Success;
                            activationKey = row.ActivationKey;
                            break;
                        }
                    }                    
                }
                else
                {
                    // Code not found
                    retVal = EAuthorizationCodeResult.NotFound;
                }
                // Delete entries which cannot be used
                foreach (var entry in entriesToDelete)
                {
                    // Deletion is keyed on both the code and the row's activation key, so only the
                    // rejected pairing is removed.
                    tableAdapter.DeleteEntry(entry.AuthorizationCode, entry.ActivationKey);
                }
                // The sweep's result and message are discarded. It catches and logs its own
                // exceptions, so a sweep failure does not change this method's result.
                RemoveExpiredEntries(out var dummy);                
            }
            catch (Exception ex)
            {
                // A failure in the lookup or the deletes reports Unknown, and activationKey keeps
                // whatever was assigned before the exception.
                retVal = EAuthorizationCodeResult.Unknown;
                errorMessage = string.Format(QlmResource.GetResMessage(430), authCode, ex.Message);
                QlmDbUtils.LogEvent(m_qlmContext, QlmResource.GetResMessage(430), m_loggingLevel, Log.LVL_DIAG1, QlmLicenseLib.QlmEventType.Error, QlmResource.GetResMessage(2907), String.Empty, errorMessage);
            }
            return retVal;
        }

        /// <summary>
        /// Scans the whole table and deletes each row whose expiry is in the past. Returns true
        /// when the scan and deletes finish without an exception, whether or not any row was
        /// removed.
        /// </summary>
        public bool RemoveExpiredEntries(out string errorMessage)
        {
            var retVal = false;
            errorMessage = string.Empty;
            try
            {
                CalneLio.AuthTempCodeDs.AuthTempCodesDataTable dt = null;
                var entriesToDelete = new List<QlmAuthorizationCode>();
                CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter tableAdapter = new CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter
                {
                    Connection = { ConnectionString = m_qlmContext.ConnectionString }
                };

                dt = tableAdapter.GetData();
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Make sure authCode has not expired                    
                    foreach (CalneLio.AuthTempCodeDs.AuthTempCodesRow row in dt.Rows)
                    {
                        var expiryDate = row.ExpiryDate;
                        // Code expired
                        if (expiryDate < DateTime.UtcNow && expiryDate != IsUtils.IsDate.MinSqlValue)
                        {
                            entriesToDelete.Add(new QlmAuthorizationCode(row.AuthCode, row.ActivationKey, row.ExpiryDate, row.FailedAttempts));
                        }
                    }
                }
                // Delete entries which cannot be used
                foreach (var entry in entriesToDelete)
                {
                    tableAdapter.DeleteEntry(entry.AuthorizationCode, entry.ActivationKey);
                }
                retVal = true;
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(QlmResource.GetResMessage(459), ex.Message);
                QlmDbUtils.LogEvent(m_qlmContext, QlmResource.GetResMessage(430), m_loggingLevel, Log.LVL_DIAG1, QlmLicenseLib.QlmEventType.Error, QlmResource.GetResMessage(2907), string.Empty, errorMessage);
            }
            return retVal;
        }

        /// <summary>
        /// Deletes the row for one code and key pair. True means only that the call did not throw,
        /// not that a row was removed.
        /// </summary>
        public bool DeleteAuthorizationCode(string authCode, string activationKey, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            try
            {
                CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter tableAdapter = new CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter();
                tableAdapter.Connection.ConnectionString = m_qlmContext.ConnectionString;
                tableAdapter.DeleteEntry(authCode, activationKey);
                retVal = true;
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(QlmResource.GetResMessage(430), authCode, ex.Message);
                QlmDbUtils.LogEvent(m_qlmContext, QlmResource.GetResMessage(430), m_loggingLevel, Log.LVL_DIAG1, QlmLicenseLib.QlmEventType.Error, QlmResource.GetResMessage(2907), string.Empty, errorMessage);
            }
            return retVal;
        }
        #endregion

        #region Enums
        /// <summary>
        /// Undefined is only the starting value, and every path through GetActivationKey replaces
        /// it. Unknown is set only when an exception is caught.
        /// </summary>
        public enum EAuthorizationCodeResult
        {
            Undefined,
            Success,
            NotFound,
            Expired,
            TooManyFailedAttempts,
            Unknown
        }
        #endregion
    }
    /// <summary>
    /// Mutable holder for one AuthTempCodes row, used to collect rows for deletion. The deletion
    /// code here reads only AuthorizationCode and ActivationKey.
    /// </summary>
    public class QlmAuthorizationCode
    {
        #region Constructors
        public QlmAuthorizationCode(string authorizationCode, string activationKey, DateTime expiryDate, int failedAttempts)
        {
            m_AuthorizationCode = authorizationCode;
            m_ActivationKey = activationKey;
            m_ExpiryDate = expiryDate;
            m_FailedAttempts = failedAttempts;
        }
        
        #endregion

        #region Public Properties

        public string AuthorizationCode
        {
            get { return m_AuthorizationCode; }
            set { m_AuthorizationCode = value; }
        }
        public string ActivationKey
        {
            get { return m_ActivationKey; }
            set { m_ActivationKey = value; }
        }
        public DateTime ExpiryDate
        {
            get { return m_ExpiryDate; }
            set { m_ExpiryDate = value; }
        }
        public int FailedAttempts
        {
            get { return m_FailedAttempts; }
            set { m_FailedAttempts = value; }
        }
        #endregion

        #region Members

        private string m_AuthorizationCode;
        private string m_ActivationKey;
        private DateTime m_ExpiryDate;
        private int m_FailedAttempts;
        #endregion
    }
}
