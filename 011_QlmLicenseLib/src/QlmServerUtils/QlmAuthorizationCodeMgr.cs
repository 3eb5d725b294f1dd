/*
 * Manages short-lived authorization codes in an AuthTempCodes table, where each row pairs a code
 * with an activation key, an expiry date and a failed-attempt count. QlmAuthorizationCodeMgr
 * builds a fresh table adapter for every call, using the connection string from the shared
 * QlmContext. GetActivationKey looks up rows for one code, hands back the first usable key and
 * deletes the unusable rows it passed, then sweeps the whole table through RemoveExpiredEntries.
 * Exceptions are caught, logged through QlmAppEventLog and reported through out messages and
 * result values instead of being thrown.
 */
using System;
using System.Collections.Generic;
using QlmLicenseLib;
using QlmServerHelper;
using CalneLio.AuthTempCodeDsTableAdapters;
using static CalneLio.AuthTempCodeDs;

namespace QlmServerUtils
{
    public class QlmAuthorizationCodeMgr
    {
        private const string CS_LOG_MODULE = "QlmAuthorizationCodeMgr";

        /// <summary>
        /// GetActivationKey overwrites Undefined on every path: a non-empty table always runs the
        /// loop at least once, an empty or null table gives NotFound, and any exception gives
        /// Unknown.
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

        private QlmContext _qlmContext;
        /// <summary>
        /// The limit is compared with a strict greater-than, so with a limit of 5 a row with 5
        /// failed attempts still succeeds and one with 6 is rejected.
        /// </summary>
        private int _maxFailedAttempts = 5;
        /// <summary>
        /// Passed unchanged to every LogEvent call, alongside the fixed value 5.
        /// </summary>
        private int _loggingLevel = 3;

        public QlmAuthorizationCodeMgr(QlmContext qlmContext, int maxFailedAttempts, int loggingLevel)
        {
            _loggingLevel = loggingLevel;
            _maxFailedAttempts = maxFailedAttempts;
            _qlmContext = qlmContext;
        }

        public EAuthorizationCodeResult GetActivationKey(string authCode, out string activationKey, out string errorMessage)
        {
            errorMessage = String.Empty;
            activationKey = String.Empty;
            EAuthorizationCodeResult retVal = EAuthorizationCodeResult.Undefined;

            try
            {
                AuthTempCodesTableAdapter authTempCodesTA = new AuthTempCodesTableAdapter();
                // The connection string must be set before any query, or the adapter would use
                // whatever connection it was generated with.
                authTempCodesTA.Connection.ConnectionString = _qlmContext.ConnectionString;

                AuthTempCodesDataTable dt = authTempCodesTA.GetByCode(authCode);
                // Rows are queued here and deleted after the loop, so the data table is not
                // changed while it is being enumerated.
                List<QlmServerUtils.QlmAuthorizationCode> rowsToDelete = new List<QlmServerUtils.QlmAuthorizationCode>();
                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    // Rows are checked in order and the first usable row ends the loop, so later
                    // rows stay untouched. If every row is unusable, the result reflects the last
                    // one. For example, an expired row followed by an over-limit row gives
                    // TooManyFailedAttempts, and both rows are deleted.
                    foreach (AuthTempCodesRow row in dt)
                    {
                        // Expiry is compared against UtcNow, so stored dates are treated as UTC.
                        if (row.ExpiryDate < DateTime.UtcNow)
                        {
                            retVal = EAuthorizationCodeResult.Expired;
                            rowsToDelete.Add(new QlmServerUtils.QlmAuthorizationCode(authCode, row.ActivationKey, row.ExpiryDate, row.FailedAttempts));
                        }
                        else if (row.FailedAttempts > _maxFailedAttempts)
                        {
                            retVal = EAuthorizationCodeResult.TooManyFailedAttempts;
                            rowsToDelete.Add(new QlmServerUtils.QlmAuthorizationCode(authCode, row.ActivationKey, row.ExpiryDate, row.FailedAttempts));
                        }
                        else
                        {
                            retVal = EAuthorizationCodeResult.Success;
                            activationKey = row.ActivationKey;
                            break;
                        }
                    }
                }
                else
                {
                    retVal = EAuthorizationCodeResult.NotFound;
                }

                // Each delete is keyed by both code and activation key, so only that exact pair is
                // removed. The row that succeeded is never queued and stays in the table.
                foreach (QlmServerUtils.QlmAuthorizationCode authCodeRowToDelete in rowsToDelete)
                {
                    authTempCodesTA.DeleteByCode(authCodeRowToDelete.AuthorizationCode, authCodeRowToDelete.ActivationKey);
                }

                string removeErrorMessage;
                // The sweep catches its own exceptions. Its error message is discarded, and a
                // failed sweep does not change the result returned here.
                RemoveExpiredEntries(out removeErrorMessage);
            }
            catch (Exception ex)
            {
                // If a delete throws after a usable row was found, activationKey still holds that
                // key even though the result is Unknown.
                retVal = EAuthorizationCodeResult.Unknown;
                errorMessage = "An unexpected exception occured when getting an activation key for authorization code: " + authCode + ". Exception: " + QlmLicenseLib.Util.GetExceptionDetailedMessage(ex);
                QlmAppEventLog.LogEvent(_qlmContext, CS_LOG_MODULE, _loggingLevel, 5, QlmEventType.Error, "An unexpected exception occurred", String.Empty, errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// Returns true only when the full read and every queued delete finish without an
        /// exception. Otherwise it returns false with a logged message.
        /// </summary>
        public bool RemoveExpiredEntries(out string errorMessage)
        {
            errorMessage = String.Empty;
            bool retVal = false;

            try
            {
                AuthTempCodesTableAdapter authTempCodesTA = new AuthTempCodesTableAdapter();
                authTempCodesTA.Connection.ConnectionString = _qlmContext.ConnectionString;

                AuthTempCodesDataTable dt = authTempCodesTA.GetData();
                List<QlmServerUtils.QlmAuthorizationCode> rowsToDelete = new List<QlmServerUtils.QlmAuthorizationCode>();
                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    foreach (AuthTempCodesRow row in dt)
                    {
                        DateTime expiryDate = row.ExpiryDate;
                        if (expiryDate < DateTime.UtcNow)
                        {
                            // Rows whose expiry equals DateTime.MinValue are skipped, so this
                            // sweep never removes them.
                            if (expiryDate != DateTime.MinValue)
                            {
                                rowsToDelete.Add(new QlmServerUtils.QlmAuthorizationCode(row.AuthorizationCode, row.ActivationKey, row.ExpiryDate, row.FailedAttempts));
                            }
                        }
                    }
                }

                foreach (QlmServerUtils.QlmAuthorizationCode authCodeRowToDelete in rowsToDelete)
                {
                    authTempCodesTA.DeleteByCode(authCodeRowToDelete.AuthorizationCode, authCodeRowToDelete.ActivationKey);
                }

                retVal = true;
            }
            catch (Exception ex)
            {
                errorMessage = "Failed to remove expired authorization codes. Exception: " + QlmLicenseLib.Util.GetExceptionDetailedMessage(ex);
                QlmAppEventLog.LogEvent(_qlmContext, CS_LOG_MODULE, _loggingLevel, 5, QlmEventType.Error, "An unexpected exception occurred", String.Empty, errorMessage);
            }

            return retVal;
        }

        /// <summary>
        /// The adapter's delete result is not checked, so true means only that no exception
        /// occurred, not that a matching row existed.
        /// </summary>
        public bool DeleteAuthorizationCode(string authCode, string activationKey, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = String.Empty;

            try
            {
                AuthTempCodesTableAdapter authTempCodesTA = new AuthTempCodesTableAdapter();
                authTempCodesTA.Connection.ConnectionString = _qlmContext.ConnectionString;

                authTempCodesTA.DeleteByCode(authCode, activationKey);
                retVal = true;
            }
            catch (Exception ex)
            {
                errorMessage = "An unexpected exception occured when deleting authorization code: " + authCode + ". Exception: " + QlmLicenseLib.Util.GetExceptionDetailedMessage(ex);
                QlmAppEventLog.LogEvent(_qlmContext, CS_LOG_MODULE, _loggingLevel, 5, QlmEventType.Error, "An unexpected exception occurred", string.Empty, errorMessage);
            }

            return retVal;
        }
    }

    /// <summary>
    /// Holds a copy of one AuthTempCodes row so the manager can queue deletions. The deletes shown
    /// read only AuthorizationCode and ActivationKey.
    /// </summary>
    public class QlmAuthorizationCode
    {
        private string _AuthorizationCode;
        private string _ActivationKey;
        private DateTime _ExpiryDate;
        private int _FailedAttempts;

        public QlmAuthorizationCode(string authorizationCode, string activationKey, DateTime expiryDate, int failedAttempts)
        {
            _AuthorizationCode = authorizationCode;
            _ActivationKey = activationKey;
            _ExpiryDate = expiryDate;
            _FailedAttempts = failedAttempts;
        }
        #region Getter / Setter for Properties

        public string AuthorizationCode
        {
            get { return _AuthorizationCode; }
            set { _AuthorizationCode = value; }
        }

        public string ActivationKey
        {
            get { return _ActivationKey; }
            set { _ActivationKey = value; }
        }

        public DateTime ExpiryDate
        {
            get { return _ExpiryDate; }
            set { _ExpiryDate = value; }
        }

        public int FailedAttempts
        {
            get { return _FailedAttempts; }
            set { _FailedAttempts = value; }
        }
        #endregion
    }
}
