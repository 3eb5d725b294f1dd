/*
 * Resolves a temporary authorization code to its activation key from a database table and keeps
 * that table pruned. GetActivationKey reads every row for the code and returns the key of the
 * first row that is neither expired nor over the failed-attempt limit. It then deletes the rows it
 * rejected and runs RemoveExpiredEntries over the whole table. Each method opens its own table
 * adapter on the context's connection string. Exceptions are caught, logged, and turned into a
 * result value plus an error message rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using CalneLio;
using static CalneLio.AuthTempCodeDs;
using QlmServerHelper;
using QlmLicenseLib;
using CalneLio.AuthTempCodeDsTableAdapters;

namespace QlmServerUtils
{
    public class QlmAuthorizationCodeMgr
    {
        private const string QLM_MODULE_NAME = "QlmAuthorizationCodeMgr";

        /// <summary>
        /// Undefined is only the starting value, because every path of GetActivationKey assigns
        /// another member.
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

        /// <summary>
        /// Must be non-null, since each method reads its ConnectionString without a check. The
        /// resulting exception is caught and reported as a failure.
        /// </summary>
        private QlmContext _qlmContext = null;
        private int _nLoggingLevel = 3;
        /// <summary>
        /// A row is refused only when its count is strictly greater than this limit. With 5, a row
        /// at 5 attempts still succeeds and a row at 6 is refused.
        /// </summary>
        private int _nMaxFailedAttempts = 5;

		public QlmAuthorizationCodeMgr(QlmContext qlmContext, int maxFailedAttempts, int loggingLevel)
        {
            _nLoggingLevel = loggingLevel;
            _qlmContext = qlmContext;
            _nMaxFailedAttempts = maxFailedAttempts;
		}

        public EAuthorizationCodeResult GetActivationKey(string authCode, out string activationKey, out string errorMessage)
        {
            errorMessage = string.Empty;
            activationKey = string.Empty;
            EAuthorizationCodeResult nResult = EAuthorizationCodeResult.Undefined;

            try
            {
                AuthTempCodesTableAdapter qlmTableAdapter = new AuthTempCodesTableAdapter();
                List<QlmAuthorizationCode> failedAuthorizations = new List<QlmAuthorizationCode>();

                qlmTableAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;

                // Several rows may come back for one code, each with its own key.
                AuthTempCodesDataTable authCodeTable = qlmTableAdapter.GetActivationKey(authCode);

                if (authCodeTable != null)
                {
                    if (authCodeTable.Rows.Count > 0)
                    {
                        // Each row overwrites nResult, and the loop stops at the first usable row.
                        // For example, rows [expired, valid] give Success with the second row's
                        // key and delete the first row. If no row is usable, the result is the
                        // reason of the last row seen.
                        foreach (AuthTempCodesRow row in authCodeTable.Rows)
                        {
                            // Expiry is compared with UTC now, so stored dates are read as UTC.
                            // Expiry is checked before the attempt count.
                            if (row.ExpiryDate < DateTime.UtcNow)
                            {
                                nResult = EAuthorizationCodeResult.Expired;
                                failedAuthorizations.Add(new QlmAuthorizationCode(authCode, row.ActivationKey, row.ExpiryDate, row.FailedAttempts));
                            }
                            else
                            {
                                if (row.FailedAttempts > _nMaxFailedAttempts)
                                {
                                    nResult = EAuthorizationCodeResult.TooManyFailedAttempts;
                                    failedAuthorizations.Add(new QlmAuthorizationCode(authCode, row.ActivationKey, row.ExpiryDate, row.FailedAttempts));
                                }
                                else
                                {
                                    nResult = EAuthorizationCodeResult.Success;
                                    activationKey = row.ActivationKey;
                                    break;
                                }
                            }
                        }

                    }
                    else
                    {
                        nResult = EAuthorizationCodeResult.NotFound;
                    }
                }
                else
                {
                    nResult = EAuthorizationCodeResult.NotFound;
                }

                // Rejected rows are deleted only after the loop, each by its code and key.
                foreach (QlmAuthorizationCode failedAuthorization in failedAuthorizations)
                {
                    qlmTableAdapter.DeleteEntry(failedAuthorization.AuthorizationCode, failedAuthorization.ActivationKey);
                }

                // Also purges expired rows for every other code. A failure there is logged inside
                // that method and does not change the result returned here.
                RemoveExpiredEntries(out _);
            }
            catch (Exception ex)
            {
                // If the exception came from a later delete, activationKey may already hold the
                // key that was found before it.
                nResult = EAuthorizationCodeResult.Unknown;
                errorMessage = string.Format("Unable to fetch the activation key associated with the authorization code '{0}'.\r\n{1}", authCode, ex.Message);
                QlmDbUtils.LogEvent(_qlmContext, "Error", _nLoggingLevel, 5, QlmEventType.Error, "QLM SERVER (Success)", string.Empty, errorMessage);
            }

            return nResult;
        }

        public bool RemoveExpiredEntries(out string errorMessage)
        {
            errorMessage = string.Empty;
            bool bResult = false;
            AuthTempCodesDataTable authCodeTable = null;

            try
            {
                List<QlmAuthorizationCode> authorizations = new List<QlmAuthorizationCode>();

                AuthTempCodesTableAdapter qlmTableAdapter = new AuthTempCodesTableAdapter();
                qlmTableAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;

                // Loads the entire table, so the cost grows with all stored codes, not just the
                // expired ones.
                authCodeTable = qlmTableAdapter.GetData();

                if (authCodeTable != null)
                {
                    if (authCodeTable.Rows.Count > 0)
                    {
                        foreach (AuthTempCodesRow row in authCodeTable.Rows)
                        {
                            DateTime expDate = row.ExpiryDate; 
                            if (expDate < DateTime.UtcNow)
                            {
                                // Rows whose expiry equals IsUtils.IsDate.MinSqlValue are kept
                                // even though that date is in the past.
                                if (expDate != IsUtils.IsDate.MinSqlValue)
                                {
                                    authorizations.Add(new QlmAuthorizationCode(row.AuthCode, row.ActivationKey, row.ExpiryDate, row.FailedAttempts));
                                }
                            }
                        }
                    }
                }

                foreach (QlmAuthorizationCode authorization in authorizations)
                {
                    qlmTableAdapter.DeleteEntry(authorization.AuthorizationCode, authorization.ActivationKey);
                }

                // Reached only when the load and every delete complete. A throw midway leaves the
                // earlier deletions in place and returns false.
                bResult = true;
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Unable to clean up the expired authorization codes (from database).\r\n{0}", ex.Message);
                QlmDbUtils.LogEvent(_qlmContext, "Error", _nLoggingLevel, 5, QlmEventType.Error, "QLM SERVER (Error)", string.Empty, errorMessage);
            }

            return bResult;
        }

        /// <summary>
        /// Deletes one code/key pair. True means the adapter call returned without throwing, not
        /// that a row existed, since its return value is ignored.
        /// </summary>
        public bool DeleteAuthorizationCode(string authCode, string activationKey, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool bResult = false;

            try
            {
                AuthTempCodesTableAdapter qlmTableAdapter = new AuthTempCodesTableAdapter();
                qlmTableAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
                qlmTableAdapter.DeleteEntry(authCode, activationKey);
                bResult = true;
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Unable to delete the expired authorization code '{0}'.\r\n{1}", authCode, ex.Message);
                QlmDbUtils.LogEvent(_qlmContext, "Error", _nLoggingLevel, 5, QlmEventType.Error, "UNSPECIFIED", string.Empty, errorMessage);
            }

            return bResult;
        }

    }
}
