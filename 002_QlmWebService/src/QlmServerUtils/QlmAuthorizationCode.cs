namespace QlmServerUtils;

using System;

/// <summary>
/// Holds a copy of one authorization code row so the row can be deleted after the table has been
/// read.
/// </summary>
public class QlmAuthorizationCode
{
	/// <summary>
	/// The authorization code.
	/// </summary>
	private string authCode;

	/// <summary>
	/// The activation key.
	/// </summary>
	private string activationKey;

	/// <summary>
	/// The expiry date.
	/// </summary>
	private DateTime expiryDate;

	/// <summary>
	/// The number of failed attempts.
	/// </summary>
	private int failedAttempts;

	/// <summary>
	/// Constructor. Initializes a new instance of the <see cref="QlmAuthorizationCode" /> class.
	/// </summary>
	public QlmAuthorizationCode(string authorizationCode, string activationKey, DateTime expiryDate, int failedAttempts)
	{
		// The parameter name differs from the field name, so no this qualifier is needed here.
		authCode           = authorizationCode;
		this.activationKey  = activationKey;
		this.expiryDate     = expiryDate;
		this.failedAttempts = failedAttempts;
	}

	/// <summary>
	/// The authorization code property.
	/// </summary>
	public string AuthorizationCode
	{
		get => authCode;
		set => authCode = value;
	}

	/// <summary>
	/// The activation key property.
	/// </summary>
	public string ActivationKey
	{
		get => activationKey;
		set => activationKey = value;
	}

	/// <summary>
	/// The expiry date property.
	/// </summary>
	public DateTime ExpiryDate
	{
		get => expiryDate;
		set => expiryDate = value;
	}

	/// <summary>
	/// The failed attempts.
	/// </summary>
	public int FailedAttempts
	{
		get => failedAttempts;
		set => failedAttempts = value;
	}
}
