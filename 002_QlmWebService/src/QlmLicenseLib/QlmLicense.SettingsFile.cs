/*
 * Reads stored license keys from a file, the registry or a common-data folder, decrypting them
 * when configured, and splits the stored text into activation key, computer key and email. It also
 * checks the signature of a settings file or settings string against RsaPublicKey, pings a license
 * web service either directly or through PingAsync with a timeout, and compares feature lists.
 * Most properties pass straight through to wsUtils or netLicenseMgr, so their values live in those
 * objects rather than here.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using MelleVio;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
	/// <summary>
	/// The caller's email is not cleared here, unlike the two keys, so it keeps its incoming value
	/// unless the stored text has a third field.
	/// </summary>
	public virtual bool ReadKeysEx(ref string activationKey, ref string computerKey, ref string email)
	{
		activationKey = string.Empty;
		computerKey = string.Empty;
		string text = string.Empty;
		// If storeKeysTo matches none of the three branches, text stays empty and the method
		// returns false.
		if (storeKeysTo == EStoreKeysTo.EFile)
		{
			LogEvent(EventLogEntryType.Information, 70, StringTable.GetResourceString(184548), string.Format(StringTable.GetResourceString(184482), guid));
			text = IsStore.ReadData(guid, favorMachineLevelLicenseKey, readPreviousVersionKeys);
		}
		else if (storeKeysTo == EStoreKeysTo.ERegistry)
		{
			// The registry branch returns false before reading anything whenever this call is
			// false.
			if (!Holder168.IsWindowsAuthentication())
			{
				return false;
			}
			LogEvent(EventLogEntryType.Information, 75, StringTable.GetResourceString(184548), string.Format(StringTable.GetResourceString(186228), guid));
			text = RegistryLicenseStore.ReadStoredLicenseKey(guid, favorMachineLevelLicenseKey, overrideKeyStoreRegistry);
			// Decryption is tried when either Rjindael128CBC is selected or abwv is set. A failed
			// decrypt clears text only under Rjindael128CBC, so with abwv alone the raw registry
			// text is kept and parsed as is.
			if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Rjindael128CBC || abwv)
			{
				LogEvent(EventLogEntryType.Information, 80, StringTable.GetResourceString(184548), string.Format(StringTable.GetResourceString(186196)));
				string decrypted = string.Empty;
				string error = string.Empty;
				if (wsUtils.TryDecryptResponse(text, wsUtils.CommunicationEncryptionKey, encryptionEncoding, ref decrypted, ref error))
				{
					text = decrypted;
					LogEvent(EventLogEntryType.Information, 85, StringTable.GetResourceString(184548), string.Format(StringTable.GetResourceString(186164), text));
				}
				else if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Rjindael128CBC)
				{
					LogEvent(EventLogEntryType.Error, 90, StringTable.GetResourceString(184548), string.Format(StringTable.GetResourceString(187087), text));
					text = string.Empty;
				}
			}
		}
		else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
		{
			LogEvent(EventLogEntryType.Information, 405, StringTable.GetResourceString(184548), string.Format(StringTable.GetResourceString(187035)));
			string text2 = BuildCommonDataFolderPath();
			string searchPattern = BuildCommonDataFilePath();
			text = IsCommonStore.ReadData(text2, searchPattern);
			// Unlike the registry branch, the common-data branch decrypts only under
			// Rjindael128CBC, and any decrypt failure always discards the data.
			if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Rjindael128CBC)
			{
				LogEvent(EventLogEntryType.Information, 410, StringTable.GetResourceString(184548), string.Format(StringTable.GetResourceString(186196)));
				string decrypted = string.Empty;
				string error = string.Empty;
				if (wsUtils.TryDecryptResponse(text, wsUtils.CommunicationEncryptionKey, encryptionEncoding, ref decrypted, ref error))
				{
					text = decrypted;
					LogEvent(EventLogEntryType.Information, 415, StringTable.GetResourceString(184548), string.Format(StringTable.GetResourceString(186164), text));
				}
				else
				{
					LogEvent(EventLogEntryType.Error, 420, StringTable.GetResourceString(184548), string.Format(StringTable.GetResourceString(187087), text));
					text = string.Empty;
				}
			}
		}
		if (!string.IsNullOrEmpty(text))
		{
			// Fields are positional. For example, "A1;C2;E3" fills all three outputs, while "A1"
			// sets only the activation key and leaves the computer key empty.
			string[] array = text.Split(new char[1] { ';' });
			if (array.Length > 0)
			{
				activationKey = ValueConverter.ToText(array[0]);
				if (array.Length > 1)
				{
					computerKey = ValueConverter.ToText(array[1]);
				}
				if (array.Length > 2)
				{
					email = ValueConverter.ToText(array[2]);
				}
			}
		}
		// Success needs at least one non-empty key. An email on its own does not count.
		if (activationKey.Length <= 0 && computerKey.Length <= 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Resolves the path, reads the whole file and verifies its signature with RsaPublicKey. Any
	/// exception, such as a missing file, is caught, errorMessage is replaced by the exception
	/// text, and the method returns false.
	/// </summary>
	public virtual bool ValidateSettingsFile(string settingsFile, out string errorMessage)
	{
		bool flag = false;
		errorMessage = string.Empty;
		try
		{
			LogEvent(EventLogEntryType.Information, 301, StringTable.GetResourceString(180791), string.Format(StringTable.GetResourceString(180991), settingsFile, RsaPublicKey));
			settingsFile = Path.GetFullPath(settingsFile);
			string content = File.ReadAllText(settingsFile, InstanceHolder025.thc());
			flag = ValidateSignature(content, RsaPublicKey, out errorMessage);
			if (!flag)
			{
				LogEvent(EventLogEntryType.Error, 300, StringTable.GetResourceString(180791), string.Format(StringTable.GetResourceString(180956), settingsFile, RsaPublicKey, errorMessage));
			}
		}
		catch (Exception ex)
		{
			// errorMessage is logged before it is overwritten, so the log line shows any message
			// ValidateSignature had already set.
			LogEvent(EventLogEntryType.Error, 305, StringTable.GetResourceString(180791), string.Format(StringTable.GetResourceString(180909), settingsFile, RsaPublicKey, ExceptionFormatter.GetExceptionText(ex), errorMessage));
			errorMessage = ExceptionFormatter.GetExceptionText(ex);
		}
		return flag;
	}

	/// <summary>
	/// Validates settings passed as a string instead of a file. A leading byte-order mark is
	/// removed first so that the signature check sees only the signed text.
	/// </summary>
	public virtual bool ValidateSettingsContent(string settingsContent, out string errorMessage)
	{
		bool flag = false;
		errorMessage = string.Empty;

		try
		{
			Encoding contentEncoding;
			if (QlmXmlUtils.HasBOM(settingsContent, out contentEncoding))
			{
				string preamble = Holder235.vrg(InstanceHolder025.thc(), Holder503.wlw(contentEncoding));
				// Removes from the start as many characters as the computed preamble string holds.
				settingsContent = Holder166.vly(settingsContent, 0, preamble.Length);
				// Substring(0, 100) throws when the stripped content is shorter than 100
				// characters. That exception goes to the catch below, and the method returns
				// false.
				LogEvent(EventLogEntryType.Information, 310, StringTable.GetResourceString(180495), string.Concat(StringTable.GetResourceString(180714), settingsContent.Substring(0, 100)));
			}
			flag = ValidateSignature(settingsContent, RsaPublicKey, out errorMessage);
			if (!flag)
			{
				LogEvent(EventLogEntryType.Error, 290, StringTable.GetResourceString(180495), string.Format(StringTable.GetResourceString(180674), RsaPublicKey, errorMessage));
			}
		}
		catch (Exception ex)
		{
			LogEvent(EventLogEntryType.Error, 295, StringTable.GetResourceString(180495), string.Format(StringTable.GetResourceString(180629), RsaPublicKey, ExceptionFormatter.GetExceptionText(ex), errorMessage));
			errorMessage = ExceptionFormatter.GetExceptionText(ex);
		}
		return flag;
	}

	/// <summary>
	/// Reads the older storage format through ReadDataV3 from a single store, with no decryption
	/// and only two fields, so there is no email output.
	/// </summary>
	public bool ReadKeysV3(ref string activationKey, ref string computerKey)
	{
		activationKey = string.Empty;
		computerKey = string.Empty;
		string text = IsStore.ReadDataV3(guid);
		if (!string.IsNullOrEmpty(text))
		{
			string[] array = text.Split(';');
			if (array.Length > 0)
			{
				activationKey = ValueConverter.ToText(array[0]);
				if (array.Length > 1)
				{
					computerKey = ValueConverter.ToText(array[1]);
				}
			}
		}
		if (activationKey.Length > 0 || computerKey.Length > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Stored in wsUtils. In PingEx, a value of -1 selects the synchronous Ping instead of
	/// PingAsync.
	/// </summary>
	public int Timeout
	{
		get
		{
			return wsUtils.Timeout;
		}
		set
		{
			wsUtils.Timeout = value;
		}
	}

	/// <summary>
	/// An empty URL falls back to DefaultWebServiceUrl. If that is empty too, the method returns
	/// false without any network call.
	/// </summary>
	public bool PingEx(string webServiceUrl, out string response, out DateTime serverDate)
	{
		response = string.Empty;
		serverDate = DateTime.MinValue;
		if (string.IsNullOrEmpty(webServiceUrl))
		{
			webServiceUrl = DefaultWebServiceUrl;
		}
		if (string.IsNullOrEmpty(webServiceUrl))
		{
			return false;
		}
		if (Timeout == -1)
		{
			return Ping(webServiceUrl, out response, out serverDate);
		}
		// Blocks the calling thread until the async ping finishes.
		PingData result2 = PingAsync(webServiceUrl, Timeout).ConfigureAwait(false).GetAwaiter().GetResult();
		if (result2 == null)
		{
			return false;
		}
		response = result2.response;
		serverDate = result2.serverDate;
		// Success is judged by the server date alone: a reply that leaves it at DateTime.MinValue
		// counts as a failure even if response text arrived.
		return !DateTime.Equals(result2.serverDate, DateTime.MinValue);
	}

	/// <summary>
	/// Background-worker handler. The argument must be a PingData; its response and serverDate
	/// fields are filled in place and the same object is returned as the result.
	/// </summary>
	private void OnDoWork(object sender, DoWorkEventArgs e)
	{
		PingData result = (PingData)e.Argument;
		Ping(result.webServiceUrl, out result.response, out result.serverDate);
		e.Result = result;
	}

	private void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		if (!ErrorChecker.yyh(e))
		{
			ErrorReporter.yyj(e);
		}
	}

	/// <summary>
	/// Initialises a PingStateMachine with this instance, the URL and the timeout (held in Stage).
	/// State -1 marks it as not started. Start runs it on the current thread until its first await,
	/// and the builder's Task is returned.
	/// </summary>
	public Task<PingData> PingAsync(string webServiceUrl, int timeout)
	{
		PingStateMachine stateMachine = default;
		stateMachine.Builder = AsyncTaskMethodBuilder<PingData>.Create();
		stateMachine.Owner = this;
		stateMachine.TargetArgument = webServiceUrl;
		stateMachine.Stage = timeout;
		stateMachine.State = -1;
		stateMachine.Builder.Start(ref stateMachine);
		return stateMachine.Builder.Task;
	}

	/// <summary>
	/// Held in a field of this class, unlike the neighbouring properties that forward to wsUtils.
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

	/// <summary>
	/// This property, CultureName and ClientIpAddress keep no copy here; reads and writes go to
	/// wsUtils.
	/// </summary>
	public bool EnableClientLanguageDetection
	{
		get
		{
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

	/// <summary>
	/// PrivateKey, PublicKey and AllowGenericKeys are stored only in netLicenseMgr.
	/// </summary>
	public string PrivateKey
	{
		[SecuritySafeCritical]
		get
		{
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
			// The setter keeps the local backwardCompatible field in step with the manager, but
			// the getter reads only from the manager.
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

	public bool EvaluationPerUser
	{
		[SecuritySafeCritical]
		get
		{
			Holder168.IsWindowsAuthentication();
			return netLicenseMgr.EvaluationPerUser;
		}
		[SecuritySafeCritical]
		set
		{
			netLicenseMgr.EvaluationPerUser = value;
		}
	}

	/// <summary>
	/// While IsLicenseValid is false, the getter reports 1 and the setter silently ignores the new
	/// value.
	/// </summary>
	public int DateTamperingGracePeriod
	{
		[SecuritySafeCritical]
		get
		{
			if (IsLicenseValid)
			{
				return netLicenseMgr.DateTamperingGracePeriod;
			}
			return 1;
		}
		[SecuritySafeCritical]
		set
		{
			if (IsLicenseValid)
			{
				netLicenseMgr.DateTamperingGracePeriod = value;
			}
		}
	}

	/// <summary>
	/// With no wsUtils instance, the getter returns null and the setter drops the value.
	/// </summary>
	public WebServiceCredentials WSCredentials
	{
		get
		{
			if (wsUtils != null)
			{
				return wsUtils.WSCredentials;
			}
			return null;
		}
		set
		{
			if (wsUtils != null)
			{
				wsUtils.WSCredentials = value;
			}
		}
	}

	/// <summary>
	/// Two null arrays are equal, and exactly one null makes them unequal. Otherwise order matters:
	/// {1,2} versus {2,1} returns false.
	/// </summary>
	public bool CompareFeatures(int[] features1, int[] features2)
	{
		if (features1 == null)
		{
			if (features2 != null)
			{
				return false;
			}
			return true;
		}
		if (features2 == null)
		{
			return false;
		}
		if (features1.Length != features2.Length)
		{
			return false;
		}
		int num = 0;
		// The first mismatch breaks out of the loop to the final return false. Reaching the end of
		// the arrays returns true.
		while (true)
		{
			if (num < features1.Length)
			{
				if (features1[num] != features2[num])
				{
					break;
				}
				num++;
				continue;
			}
			return true;
		}
		return false;
	}
}
