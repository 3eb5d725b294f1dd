/*
 * Exposes the license object's client options as properties that read and write state held
 * elsewhere. The multibyte flag lives in a field of this class, the language, culture and IP
 * settings are forwarded to wsUtils, and the key and compatibility settings are forwarded to
 * netLicenseMgr.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using MelleVio;

#nullable enable
namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
	/// <summary>
	/// Backed by this class's own field rather than by either helper.
	/// </summary>
	public bool EnableMultibyte
	{
		get
		{
			return enableMultibyte;
		}
		set
		{
			enableMultibyte = value;
		}
	}

	public bool EnableClientLanguageDetection
	{
		get
		{
			// Reads through to wsUtils, so changes made directly on that helper show up here.
			return wsUtils.EnableClientLanguageDetection;
		}
		set
		{
			wsUtils.EnableClientLanguageDetection = value;
		}
	}

	public string CultureName
	{
		get
		{
			return wsUtils.CultureName;
		}
		set
		{
			wsUtils.CultureName = value;
		}
	}

	public string ClientIpAddress
	{
		get
		{
			return wsUtils.ClientIpAddress;
		}
		set
		{
			wsUtils.ClientIpAddress = value;
		}
	}

	public string PrivateKey
	{
		[SecuritySafeCritical]
		get
		{
			// Passed straight to netLicenseMgr with no check in this property.
			return netLicenseMgr.PrivateKey;
		}
		[SecuritySafeCritical]
		set
		{
			netLicenseMgr.PrivateKey = value;
		}
	}

	public string PublicKey
	{
		[SecuritySafeCritical]
		get
		{
			return netLicenseMgr.PublicKey;
		}
		[SecuritySafeCritical]
		set
		{
			netLicenseMgr.PublicKey = value;
		}
	}

	public bool BackwardCompatible
	{
		[SecuritySafeCritical]
		get
		{
			return netLicenseMgr.BackwardCompatible;
		}
		[SecuritySafeCritical]
		set
		{
			// Also kept in a local field, while the getter reads only netLicenseMgr.
			backwardCompatible = value;
			netLicenseMgr.BackwardCompatible = value;
		}
	}

	public bool AllowGenericKeys
	{
		[SecuritySafeCritical]
		get
		{
			return netLicenseMgr.AllowGenericKeys;
		}
		[SecuritySafeCritical]
		set
		{
			netLicenseMgr.AllowGenericKeys = value;
		}
	}
}
