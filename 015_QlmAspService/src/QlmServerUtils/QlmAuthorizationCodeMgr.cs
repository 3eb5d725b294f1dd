/*
 * Looks up temporary authorization codes in the AuthTempCodes table and returns the activation key
 * a code stands for, removing rows that can no longer be used. GetActivationKey reads every row
 * for a code and takes the first one that is neither expired nor over the failed-attempt limit. It
 * then deletes the rejected rows it met and calls RemoveExpiredEntries to sweep the whole table.
 * Each public method makes its own table adapter pointed at the context's connection string.
 * Failures are caught, logged through QlmAdoHelper and reported through the return value and
 * errorMessage rather than thrown.
 */
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using CalneLio.AuthTempCodeDsTableAdapters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace QlmServerUtils
{
    public class QlmAuthorizationCodeMgr
    {
        private const string CLASS_NAME = "QlmAuthorizationCodeMgr";
        private QlmServerHelper.QlmContext m_QlmContext;
        private int m_nLoggingLevel = 3;
        /// <summary>
        /// A row is refused only when its count is strictly greater than this limit, so with a
        /// limit of 5, a row at 5 failed attempts still succeeds.
        /// </summary>
        private int m_nMaxFailedAttemps = 5;

        /// <summary>
        /// GetActivationKey never returns Undefined, because every path sets another value before
        /// returning.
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

        /// <param name="qlmContext"></param>
        /// <param name="maxFailedAttempts"></param>
        /// <param name="loggingLevel"></param>
        public QlmAuthorizationCodeMgr(QlmContext qlmContext, int maxFailedAttempts, int loggingLevel)
        {
            m_nLoggingLevel = loggingLevel;
            m_nMaxFailedAttemps = maxFailedAttempts;
            m_QlmContext = qlmContext;
        }
        /// <summary>
        /// Get activation key associated to a given authorization code
        /// </summary>
        /// <param name="authCode">Authorization code used for offline activation instead of license key or computer key</param>
        /// <param name="activationKey">License Key associated to the authorization code</param>
        public EAuthorizationCodeResult GetActivationKey(string authCode, out string activationKey, out string errorMessage)
        {
            errorMessage = string.Empty;
            activationKey = string.Empty;
            EAuthorizationCodeResult result = EAuthorizationCodeResult.Undefined;

            try
            {
                AuthTempCodesTableAdapter taAuthorizationCodes = QlmAdoHelper.GetAuthTempCodesTable();
                taAuthorizationCodes.Connection.ConnectionString = m_QlmContext.ConnectionString;
                CalneLio.AuthTempCodeDs.AuthTempCodesDataTable dataTable = taAuthorizationCodes.GetDataByAuthTempCode(authCode);
                List<QlmAuthorizationCode> lstExpiredAuthCodes = new List<QlmAuthorizationCode>();

                if (dataTable != null)
                {
                    if (dataTable.Count > 0)
                    {
                        // Rows are scanned in table order and the loop stops at the first usable
                        // one. If none is usable, the result reflects the last rejected row: rows
                        // [expired, too many attempts] give TooManyFailedAttempts, while rows
                        // [expired, valid] give Success with the valid row's key.
                        foreach (CalneLio.AuthTempCodeDs.AuthTempCodesRow row in dataTable)
                        {
                            // Expiry is compared with local time here, unlike the sweep in
                            // RemoveExpiredEntries, which also requires UTC time to have passed.
                            if (row.ExpiryDate < DateTime.Now)
                            {
                                result = EAuthorizationCodeResult.Expired;
                                lstExpiredAuthCodes.Add(new QlmAuthorizationCode(
                                    authCode, row.CodeActivationKey, row.ExpiryDate, row.FailedAttempts
                                ));
                            }
                            else if (row.FailedAttempts > m_nMaxFailedAttemps)
                            {
                                result = EAuthorizationCodeResult.TooManyFailedAttempts;
                                lstExpiredAuthCodes.Add(new QlmAuthorizationCode(
                                    authCode, row.CodeActivationKey, row.ExpiryDate, row.FailedAttempts
                                ));
                            }
                            else
                            {
                                result = EAuthorizationCodeResult.Success;
                                activationKey = row.CodeActivationKey;
                                // Rows after the chosen one are neither checked nor deleted here.
                                break;
                            }
                        }
                    }
                    else
                    {
                        result = EAuthorizationCodeResult.NotFound;
                    }
                }
                else
                {
                    result = EAuthorizationCodeResult.NotFound;
                }
                // Deletion runs after the scan and matches on both code and key, so only the
                // refused rows are removed and the row just used stays. Rows refused for too many
                // attempts are removed as well, not only expired ones.
                foreach (QlmAuthorizationCode aCode in lstExpiredAuthCodes)
                {
                    taAuthorizationCodes.Delete(aCode.AuthorizationCode, aCode.ActivationKey);
                }
                // The sweep's own error is ignored. It catches its exceptions itself, so it cannot
                // change the result chosen above.
                RemoveExpiredEntries(out string sRemoveError);
            }
            catch (Exception ex)
            {
                // An exception thrown after a row was chosen, for example by a delete, turns the
                // result into Unknown while activationKey may already hold that row's key.
                result = EAuthorizationCodeResult.Unknown;

                errorMessage = string.Format("Impossible to remove AuthorizationCode {0}, error: {1}", authCode, MiscFunc.GetExceptionMessage(ex));
                QlmAdoHelper.LogEvent(m_QlmContext, CLASS_NAME, m_nLoggingLevel, 5, QlmEventType.Error,
                    "File license creation failre", string.Empty, errorMessage);
            }
            return result;
        }
        /// <summary>
        /// Remove expired entries from the AuthorizationCodes data set
        /// </summary>
        public bool RemoveExpiredEntries(out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            try
            {
                AuthTempCodesTableAdapter taAuthorizationCodes = QlmAdoHelper.GetAuthTempCodesTable();
                taAuthorizationCodes.Connection.ConnectionString = m_QlmContext.ConnectionString;
                // Loads the whole table, not only the rows for one code.
                CalneLio.AuthTempCodeDs.AuthTempCodesDataTable dataTable = taAuthorizationCodes.GetData();
                List<QlmAuthorizationCode> lstExpiredAuthCodes = new List<QlmAuthorizationCode>();

                if (dataTable != null)
                {
                    if (dataTable.Count > 0)
                    {
                        foreach (CalneLio.AuthTempCodeDs.AuthTempCodesRow row in dataTable)
                        {
                            DateTime expiryDate = row.ExpiryDate;
                            if (expiryDate < DateTime.Now)
                            {
                                // A row is removed only once both the local and the UTC clock have
                                // passed its expiry. With the server at UTC+2, local 12:00 and UTC
                                // 10:00, a row expiring at 11:00 is kept here, although
                                // GetActivationKey would treat it as expired.
                                if (expiryDate <= DateTime.UtcNow)
                                {
                                    lstExpiredAuthCodes.Add(new QlmAuthorizationCode(
                                        row.AuthTempCode, row.CodeActivationKey, row.ExpiryDate, row.FailedAttempts
                                    ));
                                }
                            }
                        }
                    }
                }

                foreach (QlmAuthorizationCode aCode in lstExpiredAuthCodes)
                {
                    taAuthorizationCodes.Delete(aCode.AuthorizationCode, aCode.ActivationKey);
                }
                // Returns true whenever no exception occurred, even if no row was removed.
                result = true;
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Impossible to remove expired authorization codes, error: {0}", MiscFunc.GetExceptionMessage(ex));
                QlmAdoHelper.LogEvent(m_QlmContext, CLASS_NAME, m_nLoggingLevel, 5, QlmEventType.Error,
                    "File license creation failre", string.Empty, errorMessage);
            }
            return result;
        }
        /// <summary>
        /// Delete a given authorization code
        /// </summary>
        /// <param name="authCode">authorization code known by the customer</param>
        public bool DeleteAuthorizationCode(string authCode, string activationKey, out string errorMessage)
        {
            bool result = false;

            errorMessage = string.Empty;
            try
            {
                AuthTempCodesTableAdapter taAuthorizationCodes = QlmAdoHelper.GetAuthTempCodesTable();
                taAuthorizationCodes.Connection.ConnectionString = m_QlmContext.ConnectionString;
                // Deletes by the code and key pair, so rows with the same code but another key
                // stay. Success does not depend on any row matching.
                taAuthorizationCodes.Delete(authCode, activationKey);
                result = true;
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Impossible to remove AuthorizationCode {0}, error: {1}", authCode, MiscFunc.GetExceptionMessage(ex));
                QlmAdoHelper.LogEvent(m_QlmContext, CLASS_NAME, m_nLoggingLevel, 5, QlmEventType.Error,
                    "File license creation failre", string.Empty, errorMessage);
            }
            return result;
        }
    }
}
