/*
 * Exchanges temporary authorization codes for activation keys stored in a database table, and
 * removes entries that are expired or have too many failed attempts. GetActivationKey reads the
 * rows for one code, returns the first usable key, deletes the rejected rows and then sweeps the
 * whole table through RemoveExpiredEntries. Each method creates its own table adapter on the
 * context's connection string, catches every exception and logs it with event id 5.
 * QlmAuthorizationCode only carries a row's values until that row is deleted.
 */
using System.Data;
using QlmLicenseLib;

namespace QlmServerUtils
{
public class QlmAuthorizationCodeMgr
{
    private const string SourceName = "QlmAuthorizationCodeMgr";
	private int m_loggingLevel = 3;
    /// <summary>
    /// The constructor overwrites this value. A row is rejected only when its failed attempts
    /// exceed it, so with 5 a row at 5 still succeeds and a row at 6 does not.
    /// </summary>
    private int m_maxFailedAttempts = 5;
    private QlmServerHelper.QlmContext m_pQlmContext;

	/// <summary>
	/// Outcome of GetActivationKey, where Unknown marks a caught exception.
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

    public QlmAuthorizationCodeMgr(QlmServerHelper.QlmContext qlmContext, int maxFailedAttempts, int loggingLevel)
	{
		m_loggingLevel = loggingLevel;
		m_maxFailedAttempts = maxFailedAttempts;
        m_pQlmContext = qlmContext;
	}

    public EAuthorizationCodeResult GetActivationKey(string authCode, out string activationKey, out string errorMessage)
	{
		errorMessage = string.Empty;
		activationKey = string.Empty; //Default
        EAuthorizationCodeResult result = EAuthorizationCodeResult.Undefined;

		try
		{
			CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter pTableAdapter = new CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter();
			// The context must be non-null; otherwise the exception is caught and the result is
			// Unknown.
			pTableAdapter.Connection.ConnectionString = m_pQlmContext.ConnectionString;

            CalneLio.AuthTempCodeDs.AuthTempCodesDataTable pDataTable = pTableAdapter.GetActivationKey(authCode);
            List<QlmAuthorizationCode> removeList = new List<QlmAuthorizationCode>();
            if (pDataTable != null && pDataTable.Rows.Count > 0)
			{
                // Rows are checked in table order, and the first usable one ends the loop, so rows
                // after it are neither checked nor deleted.
                foreach (CalneLio.AuthTempCodeDs.AuthTempCodesRow pRow in pDataTable.Rows)
				{
                    if (pRow.ExpiryDate < DateTime.UtcNow)
					{
                        // When every row is rejected, the result reflects the last row seen. For
                        // example, an expired row followed by an over-limit row gives
                        // TooManyFailedAttempts.
                        result = EAuthorizationCodeResult.Expired;
                        removeList.Add(new QlmAuthorizationCode(authCode, pRow.ActivationKey, pRow.ExpiryDate, pRow.FailedAttempts));
					}
                    else if (pRow.FailedAttempts > m_maxFailedAttempts)
                    {
                        result = EAuthorizationCodeResult.TooManyFailedAttempts;
                        removeList.Add(new QlmAuthorizationCode(authCode, pRow.ActivationKey, pRow.ExpiryDate, pRow.FailedAttempts));
                    }
                    else
					{
                        result = EAuthorizationCodeResult.Success;
						activationKey = pRow.ActivationKey;
						break;
					}
				}
			}
			else
			{
                result = EAuthorizationCodeResult.NotFound;
			}

            // Only the rejected code and key pairs are deleted, so a usable row for the same code
            // stays in the table.
            foreach (QlmAuthorizationCode code in removeList)
            {
                pTableAdapter.DeleteEntry(code.AuthorizationCode, code.ActivationKey);
            }

            // Remove expired entries
            string message;
            // The sweep's result and message are ignored, so a failed sweep does not change the
            // returned result.
            RemoveExpiredEntries(out message);
		}
		catch (Exception ex)
		{
            result = EAuthorizationCodeResult.Unknown;
			// The caller's message names the authorization code, while the logged message leaves
			// it out.
			errorMessage = string.Format("Failed to get an activation key for authorization code {0}. Error: {1}", authCode, ex.Message);
			string logMessage = string.Format("Failed to get an activation key for an authorization code. Error: {0}", ex.Message);
			QlmDbUtils.LogEvent(m_pQlmContext, SourceName, m_loggingLevel, 5, QlmEventType.Error, "GetActivationKey", string.Empty, logMessage);
		}

		return result;
	}

    public bool RemoveExpiredEntries(out string errorMessage)
	{
		bool rc = false;
		errorMessage = string.Empty;

		try
		{
			CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter pTableAdapter = new CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter();
			pTableAdapter.Connection.ConnectionString = m_pQlmContext.ConnectionString;

			CalneLio.AuthTempCodeDs.AuthTempCodesDataTable pDataTable = pTableAdapter.GetData();
            List<QlmAuthorizationCode> removeList = new List<QlmAuthorizationCode>();
            if (pDataTable != null && pDataTable.Rows.Count > 0)
			{
                foreach (CalneLio.AuthTempCodeDs.AuthTempCodesRow pRow in pDataTable.Rows)
				{
                    DateTime expiryDate = pRow.ExpiryDate;
                    // Rows whose expiry equals MinSqlValue are kept even though that date is in
                    // the past.
                    if (expiryDate < DateTime.UtcNow && expiryDate != IsUtils.IsDate.MinSqlValue)
                    {
                        removeList.Add(new QlmAuthorizationCode(pRow.AuthCode, pRow.ActivationKey, pRow.ExpiryDate, pRow.FailedAttempts));
                    }
				}
			}

            foreach (QlmAuthorizationCode code in removeList)
            {
                pTableAdapter.DeleteEntry(code.AuthorizationCode, code.ActivationKey);
            }

            // True means no exception occurred, whether or not any row was deleted.
            rc = true;
		}
		catch (Exception ex)
		{
            errorMessage = string.Format("Failed to removed expired authorization code entries. Error: {0}", ex.Message);
			QlmDbUtils.LogEvent(m_pQlmContext, SourceName, m_loggingLevel, 5, QlmEventType.Error, "RemoveExpiredEntries", string.Empty, errorMessage);
		}

		return rc;
	}

    public bool DeleteAuthorizationCode(string authCode, string activationKey, out string errorMessage)
	{
		bool rc = false;
		errorMessage = string.Empty;

		try
		{
            CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter pTableAdapter = new CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter();
			pTableAdapter.Connection.ConnectionString = m_pQlmContext.ConnectionString;
            // Deletes by the code and activation key together, and rc does not depend on what
            // DeleteEntry returns.
            pTableAdapter.DeleteEntry(authCode, activationKey);
            rc = true;
		}
		catch (Exception ex)
		{
            errorMessage = string.Format("Failed to removed authorization code {0}. Error: {1}", authCode, ex.Message);
			string logMessage = string.Format("Failed to removed an authorization code. Error: {0}", ex.Message);
			QlmDbUtils.LogEvent(m_pQlmContext, SourceName, m_loggingLevel, 5, QlmEventType.Error, "DeleteAuthorizationCode", string.Empty, logMessage);
		}

		return rc;
    }
}

/// <summary>
/// Holds the values of one table row, and the manager uses only AuthorizationCode and ActivationKey
/// to delete that row.
/// </summary>
public class QlmAuthorizationCode
{
    private string m_authorizationCode = string.Empty;
    private string m_activationKey = string.Empty;
    private DateTime m_expiryDate;
    private int m_failedAttempts = 0;

    public QlmAuthorizationCode(string authorizationCode, string activationKey, DateTime expiryDate, int failedAttempts)
    {
        m_authorizationCode = authorizationCode;
        m_activationKey = activationKey;
        m_expiryDate = expiryDate;
        m_failedAttempts = failedAttempts;
    }

    public string AuthorizationCode
    {
        get { return m_authorizationCode; }
        set { m_authorizationCode = value; }
    }

    public string ActivationKey
    {
        get { return m_activationKey; }
        set { m_activationKey = value; }
    }

    public DateTime ExpiryDate
    {
        get { return m_expiryDate; }
        set { m_expiryDate = value; }
    }

    public int FailedAttempts
    {
        get { return m_failedAttempts; }
        set { m_failedAttempts = value; }
    }
}
}
