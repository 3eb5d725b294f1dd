/*
 * Looks up, expires and deletes temporary authorization codes that map to activation keys, through
 * the AuthTempCodes table adapter and the QLM context's connection string. Each method makes its
 * own adapter, so the methods share only the table itself. GetActivationKey returns the first
 * usable row for a code, deletes the expired or over-limit rows it passed on the way, then sweeps
 * the whole table with RemoveExpiredEntries. Exceptions are caught, logged through
 * QlmDbUtils.LogEvent, and returned as a result value plus a message.
 */
namespace QlmServerUtils;

using System;
using System.Collections.Generic;
using System.Data;

public class QlmAuthorizationCodeMgr
{
	/// <summary>
	/// The module name constant.
	/// </summary>
	private const string ModuleName = "QlmAuthorizationCodeMgr";

	/// <summary>
	/// The QLM context object.
	/// </summary>
	private QlmServerHelper.QlmContext qlmContext;

	/// <summary>
	/// The server logging level.
	/// </summary>
	private int logging = 3;

	/// <summary>
	/// The max failed attempts.
	/// </summary>
	private int maxFailedAttempts = 5;

	/// <summary>
	///	Constructor. Initializes a new instance of the <see cref="QlmAuthorizationCodeMgr" /> class.
	/// </summary>
	public QlmAuthorizationCodeMgr(QlmServerHelper.QlmContext qlmContext, int maxFailedAttempts, int loggingLevel)
	{
		logging          = loggingLevel;
		this.maxFailedAttempts = maxFailedAttempts;
		this.qlmContext        = qlmContext;
	}

	/// <summary>
	/// The result of the GetActivationKey() function.
	/// </summary>
	public enum EAuthorizationCodeResult
	{
		Undefined = 0,
		Success,
		NotFound,
		Expired,
		TooManyFailedAttempts,
		/// <summary>
		/// This value is set only when an exception is caught.
		/// </summary>
		Unknown
	}

	/// <summary>
	/// Gets the activation key for the specified authorization code.
	/// </summary>
	public EAuthorizationCodeResult GetActivationKey(string   authCode,
													 out      string   activationKey,
													 out      string   errorMessage)
	{
		EAuthorizationCodeResult result = EAuthorizationCodeResult.Undefined;

		errorMessage  = string.Empty;
		activationKey = string.Empty;

		try
		{
			CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter adapter = new CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter();
			adapter.Connection.ConnectionString = qlmContext.ConnectionString;

			List<QlmAuthorizationCode> deleteList = new();

			// One code can match several rows, so each row is checked in turn, and rows are
			// deleted by their code and key pair.
			CalneLio.AuthTempCodeDs.AuthTempCodesDataTable dataTable = adapter.GetActivationKey(authCode);
			if (dataTable != null)
			{
				if (dataTable.Rows.Count > 0)
				{
					foreach (CalneLio.AuthTempCodeDs.AuthTempCodesRow row in dataTable.Rows)
					{
						// The check uses >=, so a code whose expiry equals the current UTC time
						// still counts as valid.
						if (row.ExpiryDate >= DateTime.UtcNow)
						{
							// The check is strict: with maxFailedAttempts at 5, a row with 5
							// failures is accepted and one with 6 is rejected.
							if (row.FailedAttempts > maxFailedAttempts)
							{
								result = EAuthorizationCodeResult.TooManyFailedAttempts;
								deleteList.Add(new QlmAuthorizationCode(authCode, row.ActivationKey, row.ExpiryDate, row.FailedAttempts));
							}
							else
							{
								result        = EAuthorizationCodeResult.Success;
								activationKey = row.ActivationKey;
								// The loop stops at the first usable row, so rows after it are
								// neither returned nor deleted.
								break;
							}
						}
						else
						{
							// When no row succeeds, the result comes from the last row examined.
							// For example, rows [expired, over-limit] give TooManyFailedAttempts.
							result = EAuthorizationCodeResult.Expired;
							deleteList.Add(new QlmAuthorizationCode(authCode, row.ActivationKey, row.ExpiryDate, row.FailedAttempts));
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

			foreach (QlmAuthorizationCode authorizationCode in deleteList)
			{
				// Each delete pairs the authCode that was passed in with that row's activation
				// key.
				adapter.DeleteEntry(authorizationCode.AuthorizationCode, authorizationCode.ActivationKey);
			}

			// The sweep's return value and message are discarded, so a failure there leaves this
			// method's result unchanged.
			_ = RemoveExpiredEntries(out string dummy);
		}
		catch (Exception ex)
		{
			result       = EAuthorizationCodeResult.Unknown;
			errorMessage = $"Unexpected error getting activation key for authorization code '{authCode}'. {ex.ErrMsg()}";
			QlmDbUtils.LogEvent(qlmContext, ModuleName, logging, 5, QlmLicenseLib.QlmEventType.Error, "GetActivationKey", string.Empty, errorMessage);
		}

		return result;
	}

	/// <summary>
	/// Removes expired authorization codes.
	/// </summary>
	public bool RemoveExpiredEntries(out string errorMessage)
	{
		bool result = false;

		errorMessage = string.Empty;

		try
		{
			CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter adapter = new CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter();
			adapter.Connection.ConnectionString = qlmContext.ConnectionString;

			CalneLio.AuthTempCodeDs.AuthTempCodesDataTable dataTable = adapter.GetData();
			if (dataTable != null)
			{
				List<QlmAuthorizationCode> deleteList = new();
				foreach (CalneLio.AuthTempCodeDs.AuthTempCodesRow row in dataTable.Rows)
				{
					DateTime expiryDate = row.ExpiryDate;
					// Compares against UTC, as the codes' expiry dates are stored.
					if (expiryDate < DateTime.UtcNow)
					{
						// Rows whose expiry equals IsUtils.IsDate.MinSqlValue are skipped, so this
						// sweep never deletes them.
						if (expiryDate != IsUtils.IsDate.MinSqlValue)
						{
							deleteList.Add(new QlmAuthorizationCode(row.AuthCode, row.ActivationKey, row.ExpiryDate, row.FailedAttempts));
						}
					}
				}

				foreach (QlmAuthorizationCode authorizationCode in deleteList)
				{
					adapter.DeleteEntry(authorizationCode.AuthorizationCode, authorizationCode.ActivationKey);
				}
			}

			// The result is also true when GetData returns null and nothing is deleted.
			result = true;
		}
		catch (Exception ex)
		{
			errorMessage = $"Unexpected error removing expired authorization codes. {ex.ErrMsg()}";
			QlmDbUtils.LogEvent(qlmContext, ModuleName, logging, 5, QlmLicenseLib.QlmEventType.Error, "RemoveExpiredEntries", string.Empty, errorMessage);
		}

		return result;
	}

	/// <summary>
	/// Deletes an authorization code.
	/// </summary>
	public bool DeleteAuthorizationCode(string authCode, string activationKey, out string errorMessage)
	{
		bool result = false;

		errorMessage = string.Empty;

		try
		{
			CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter adapter = new CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter();
			adapter.Connection.ConnectionString = qlmContext.ConnectionString;
			// The DeleteEntry result is ignored, so true means only that no exception was thrown,
			// not that a matching row existed.
			adapter.DeleteEntry(authCode, activationKey);

			result = true;
		}
		catch (Exception ex)
		{
			errorMessage = $"Unexpected error deleting authorization code '{authCode}'. {ex.ErrMsg()}";
			QlmDbUtils.LogEvent(qlmContext, ModuleName, logging, 5, QlmLicenseLib.QlmEventType.Error, "DeleteAuthorizationCode", string.Empty, errorMessage);
		}

		return result;
	}
}
