/*
 * Part of the license class that reads and deletes the locally stored license keys, validates
 * signed settings, loads settings XML, pings the license web service under a timeout, and converts
 * feature sets between int arrays and text. Stored keys live as one semicolon-joined string,
 * "activationKey;computerKey[;email]", in the backend chosen by storeKeysTo: the per-user IsStore
 * file store, the Windows registry, or a file in a common data folder. The registry and
 * common-data paths can protect that string with wsUtils using CommunicationEncryptionKey and
 * encryptionEncoding, so writes and reads must agree on both. DeleteKeysEx calls ReadKeys to
 * rebuild the string when only one key is removed, and both settings loaders end in
 * LoadSettings(XmlDocument). Many properties store nothing here and forward to wsUtils or
 * netLicenseMgr.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using IsLogger;
using IsLib;
using IsCustomObj;
using System.Runtime.InteropServices;
using System.Threading;
using System.Net.Http;
using System.Threading.Tasks;
using MelleVio;

using QlmUtils;

namespace QlmLicenseLib
{   
    /// <summary>
    /// Class that provides support for obtaining, storing, and managing licenses in your .NET app using the QLM licensing platform.
    /// <para>
    /// You can use this class to develop and support online and offline (manual) activation, obtain trial licenses, use and configure 
    /// floating (personal network) licenses,  and develop a recovery system for license keys.
    /// </para>
    /// 
    /// </summary>
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// DeleteKeys
		/// </summary>
		/// <param name="deleteActivationKey"></param>
		/// <param name="deleteComputerKey"></param>
		/// <param name="deleteProxySettings"></param>
		/// <param name="deleteFloatingSettings"></param>
		/// <param name="errorMessage"></param>
		/// <returns></returns>
		public virtual bool DeleteKeysEx(bool deleteActivationKey, bool deleteComputerKey, bool deleteProxySettings, bool deleteFloatingSettings, out string errorMessage)
		{
			// Each backend branch sets result from its own store call, and floating-settings
			// deletion is ANDed into it afterwards, so that step can turn an earlier success into
			// failure but never the reverse.
			errorMessage = string.Empty;
			bool result = false;
			if (this.storeKeysTo == EStoreKeysTo.EFile)
			{
				if (deleteActivationKey && deleteComputerKey)
				{
					// Deleting both keys clears the whole stored entry for this guid instead of
					// rewriting it.
					result = IsStore.ClearData(this.guid, this.StoreKeysOptions, out errorMessage);
				}
				else if (deleteActivationKey || deleteComputerKey)
				{
					// Deleting only one key reads the current pair and writes it back with that
					// field blank, e.g. "AAA;BBB" becomes ";BBB" when deleting the activation key
					// and "AAA;" when deleting the computer key. The rebuilt string has only two
					// fields, so a stored email is not written back.
					string text = string.Empty;
					string text2 = string.Empty;
					string text3 = string.Empty;
					this.ReadKeys(ref text, ref text2);
					// When nothing is stored there is nothing to keep, no write happens and result
					// stays false.
					if (!string.IsNullOrEmpty(text) || !string.IsNullOrEmpty(text2))
					{
						if (deleteActivationKey)
						{
							text3 = $";{text2}"; 
						}
						else if (deleteComputerKey)
						{
							text3 = $"{text};";
						}
						result = IsStore.WriteData(this.guid, text3, this.storeKeysOption, out var flag, out var flag2, out errorMessage);
					}
				}
				if (deleteFloatingSettings)
				{
					// Floating settings are a separate entry whose name is the guid with
					// ".floating" appended.
					result &= IsStore.ClearData(this.guid + ".floating", this.StoreKeysOptions, out errorMessage);
				}
			}
			else if (this.storeKeysTo == EStoreKeysTo.ERegistry)
			{
				// The registry backend exists only on Windows; elsewhere the method returns false
				// before deleting anything, proxy settings included.
				if (!OperatingSystem.IsWindows())
					return false;

				if (deleteActivationKey && deleteComputerKey)
				{
					result = RegistryStore.DeleteStoreKeys(this.guid, this.overrideKeyStoreRegistry, this.StoreKeysOptions, out errorMessage);
				}
				else if (deleteActivationKey || deleteComputerKey)
				{
					string text4 = string.Empty;
					string text5 = string.Empty;
					string text6 = string.Empty;
					this.ReadKeys(ref text4, ref text5);
					if (!string.IsNullOrEmpty(text4) || !string.IsNullOrEmpty(text5))
					{
						if (deleteActivationKey)
						{
							text6 = $";{text5}";
						}
						else if (deleteComputerKey)
						{
							text6 = $"{text4};";
						}
						if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.EQlmEncryptionAes256)
						{
							LogEvent(4, 66, THIS_MODULE, string.Format("DeleteKeysEx - Encrypted", Array.Empty<object>()));
							// Protects the rebuilt string with the same key and encoding that
							// ReadKeysEx uses to unprotect it, so the registry value stays
							// readable after a partial delete.
							text6 = this.wsUtils.ProtectArgument(text6, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
						}
						result = RegistryStore.StoreData(this.guid, text6, this.storeKeysOption, this.write32bitRegistryEntries, this.overrideKeyStoreRegistry, out var flag3, out var flag4, out errorMessage);
					}
				}
				if (deleteFloatingSettings)
				{
					// Registry floating settings sit under a "floating" subkey of the guid path
					// instead of a dotted name.
					result &= RegistryStore.DeleteStoreKeys(this.guid + "\\floating", this.overrideKeyStoreRegistry, this.StoreKeysOptions, out errorMessage);
				}
			}
			else if (this.storeKeysTo == EStoreKeysTo.EFileCommonData)
			{
				// Folder and file name are computed by helpers, so reads, writes and clears in
				// this branch all hit the same file.
				string text7 = this.GetStoreKeysCommonDataFolder();
				string text8 = this.GetStoreKeysCommonDataFilename();
				if (deleteActivationKey && deleteComputerKey)
				{
					result = IsCommonStore.ClearData(text7, text8, out errorMessage);
				}
				else if (deleteActivationKey || deleteComputerKey)
				{
					string text9 = string.Empty;
					string text10 = string.Empty;
					string text11 = string.Empty;
					this.ReadKeys(ref text9, ref text10);
					if (!string.IsNullOrEmpty(text9) || !string.IsNullOrEmpty(text10))
					{
						if (deleteActivationKey)
						{
							text11 = $";{text10}";
						}
						else if (deleteComputerKey)
						{
							text11 = $"{text9};";
						}
						if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.EQlmEncryptionAes256)
						{
							LogEvent(4, 66, THIS_MODULE, string.Format("DeleteKeysEx - Encrypted", Array.Empty<object>()));
							text11 = this.wsUtils.ProtectArgument(text11, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
						}
						result = IsCommonStore.WriteData(text7, text8, text11, out errorMessage);
					}
				}
				if (deleteFloatingSettings)
				{
					// The floating file reuses the same folder and only swaps in a name built with
					// the "floating" suffix.
					text8 = this.BuildSuffixedLicenseFileName("floating");
					result &= IsCommonStore.ClearData(text7, text8, out errorMessage);
				}
			}
			if (deleteProxySettings)
			{
				// Proxy settings are always cleared through IsStore whatever storeKeysTo is, and
				// the outcome is discarded, so it never affects the returned value.
				IsStore.ClearData(this.guid + ".proxy", this.StoreKeysOptions, out _);
			}
			return result;
		}
		/// <summary>
		/// ReadKeys
		/// </summary>
		/// <param name="activationKey"></param>
		/// <param name="computerKey"></param>
		/// <returns></returns>
		public virtual bool ReadKeys(ref string activationKey, ref string computerKey)
		{
			// Delegates to ReadKeysEx with a throwaway email, so callers of this overload never
			// see the third field.
			string email = string.Empty;
			return this.ReadKeysEx(ref activationKey, ref computerKey, ref email);
		}

		/// <summary>
		/// ReadKey 2.0 with email support
		/// </summary>
		/// <param name="activationKey"></param>
		/// <param name="computerKey"></param>
		/// <param name="email"></param>
		/// <returns></returns>
		public virtual bool ReadKeysEx(ref string activationKey, ref string computerKey, ref string email)
		{
			// Outputs are reset first, so any path that finds nothing leaves both keys empty and
			// returns false.
			activationKey = string.Empty;
			computerKey = string.Empty;
			string text = string.Empty;
			bool flag = true;
			if (this.storeKeysTo == EStoreKeysTo.EFile)
			{
				LogEvent(4, 70, THIS_MODULE, string.Format("Reading keys from file {0}.", this.guid));
                // File-store data is used as read; unlike the other two backends, no decryption
                // step is applied here.
                text = IsStore.ReadData(this.guid, this.favorMachineLevelLicenseKey, this.readPreviousVersionKeys);
			}
			else if (this.storeKeysTo == EStoreKeysTo.ERegistry && flag)
			{
                if (!OperatingSystem.IsWindows())
                {
                    return false;
                }

				LogEvent(4, 75, THIS_MODULE, string.Format("Reading keys from registry {0}.", this.guid));

                text = RegistryStore.ReadValueFromRegistry(this.guid, this.favorMachineLevelLicenseKey, this.overrideKeyStoreRegistry);
				// Decryption is tried when AES-256 is configured or ReadKeysTryDecryptFirst is
				// set. If it fails and AES-256 is not configured, the raw value is kept as plain
				// text; with AES-256 configured, a failed decrypt discards the value.
				if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.EQlmEncryptionAes256 || this.ReadKeysTryDecryptFirst)
				{
					LogEvent(4, 80, THIS_MODULE, string.Format("ReadKeys - Encrypted", new object[0]));
					string text2 = string.Empty;
					string text3 = string.Empty;
					if (this.wsUtils.TryUnprotectArgument(text, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding, ref text2, ref text3))
					{
						text = text2;
						LogEvent(4, 85, THIS_MODULE, string.Format("ReadKeys - Decrypted data.", new object[0]));
					}
					else if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.EQlmEncryptionAes256)
					{
						LogEvent(1, 90, THIS_MODULE, string.Format("ReadKeys - Failed to decrypt data: {0}", text));
						text = string.Empty;
					}
				}
            }
			else if (this.storeKeysTo == EStoreKeysTo.EFileCommonData)
			{
				LogEvent(4, 405, THIS_MODULE, string.Format("Reading keys from commonData.", new object[0]));
				string text4 = this.GetStoreKeysCommonDataFolder();
				string text5 = this.GetStoreKeysCommonDataFilename();
				text = IsCommonStore.ReadData(text4, text5);
				// The common-data backend decrypts only when AES-256 is configured, and any
				// decrypt failure discards the data.
				if (this.encryptionAlgorithm == QlmEncryptionAlgorigthm.EQlmEncryptionAes256)
				{
					LogEvent(4, 410, THIS_MODULE, string.Format("ReadKeys - Encrypted", new object[0]));
					string text6 = string.Empty;
					string text7 = string.Empty;
					if (this.wsUtils.TryUnprotectArgument(text, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding, ref text6, ref text7))
					{
						text = text6;
						LogEvent(4, 415, THIS_MODULE, string.Format("ReadKeys - Decrypted data.", new object[0]));
					}
					else
					{
						LogEvent(1, 420, THIS_MODULE, string.Format("ReadKeys - Failed to decrypt data: {0}", text));
						text = string.Empty;
					}
				}
			}
			if (!string.IsNullOrEmpty(text))
			{
				// Example: "AAA;BBB;x@y" gives activation "AAA", computer "BBB" and email "x@y".
				// Email is not reset at the start, so it keeps the caller's value when no third
				// field exists.
				string[] array = text.Split(';');
				if (array.GetLength(0) > 0)
				{
					// String.Split always returns at least one element, so element 0 is present
					// here, possibly as an empty string.
					activationKey = array[0].ToString();
					if (array.GetLength(0) > 1)
					{
						if (array.Length > 1)
						{
							computerKey = array[1].ToString();
						}
					}
					if (array.GetLength(0) > 1)
					{
						if (array.Length > 2)
						{
							email = array[2].ToString();
						}
					}
				}
			}
			// Either key alone counts as found, so a stored ";BBB" returns true with an empty
			// activation key.
			if (activationKey.Length <= 0 && computerKey.Length <= 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// ValidateSettingsFile
		/// </summary>
		/// <param name="settingsFile"></param>
		/// <param name="errorMessage"></param>
		/// <returns></returns>
		public virtual bool ValidateSettingsFile(string settingsFile, out string errorMessage)
		{
			errorMessage = string.Empty;
			bool result;
			try
			{
				LogEvent(4, 301, QlmLicense.THIS_MODULE, $"ValidateSettingsFile: {settingsFile}, Pk: {this.RsaPublicKey}");
				// Environment variables in the path, such as %ProgramData%, are expanded before
				// the file is read as UTF-8 text and its signature checked against RsaPublicKey.
				settingsFile = Environment.ExpandEnvironmentVariables(settingsFile);
				string text = System.IO.File.ReadAllText(settingsFile, System.Text.Encoding.UTF8);
				result = this.ValidateSignature(text, this.RsaPublicKey, out errorMessage);
				if (!result)
				{
					LogEvent(1, 300, QlmLicense.THIS_MODULE, string.Format("ValidateSettingsFile: {0}, Pk: {1}, Error: {2}", settingsFile, this.RsaPublicKey, errorMessage));
				}
			}
			catch (Exception ex)
			{
				// Any exception, such as a missing or unreadable file, is logged and then returned
				// as errorMessage with a false result instead of propagating.
				LogEvent(1, 305, QlmLicense.THIS_MODULE, $"ValidateSettingsFile: {settingsFile}, Pk: {this.RsaPublicKey}, Exception: {ex.Message}, Error: {errorMessage}");
				errorMessage = ex.Message;
				result = false;
			}
			return result;
		}

        /// <summary>
        /// ValidateSettingsContent
        /// </summary>
        /// <param name="settingsContent"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public virtual bool ValidateSettingsContent(string settingsContent, out string errorMessage)
        {
            bool result;
            errorMessage = string.Empty;
            try
            {
                System.Text.Encoding utf8Encoding;
                // A leading byte-order mark is removed before the signature check. The preamble
                // bytes are decoded to get its length in characters; for the UTF-8 preamble that
                // is one character.
                if (QlmXmlUtils.HasBOM(settingsContent, out utf8Encoding))
                {
                    // remove BOM
                    string an = System.Text.Encoding.UTF8.GetString(utf8Encoding.GetPreamble());
                    settingsContent = settingsContent.Remove(0, an.Length);
                    LogEvent(4, 310, QlmLicense.THIS_MODULE, "ValidateSettingsContent - removed BOM: " + settingsContent.Substring(0, 100));
                }

                result = this.ValidateSignature(settingsContent, this.RsaPublicKey, out errorMessage);
                if (!result)
                {
                    LogEvent(1, 290, QlmLicense.THIS_MODULE, string.Format("ValidateSettingsContent. Pk: {0}, Error: {1}", this.RsaPublicKey, errorMessage));
                }
            }
            catch (Exception ex)
            {
                LogEvent(1, 295, QlmLicense.THIS_MODULE, string.Format("ValidateSettingsContent. Pk: {0}, Exception: {1}, Error: {2}", this.RsaPublicKey, ex.Message, errorMessage));
                errorMessage = ex.Message;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// ReadKeys
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <returns></returns>
        public bool ReadKeysV3(ref string activationKey, ref string computerKey)
		{
			activationKey = string.Empty;
			computerKey = string.Empty;
			// Always reads from IsStore.ReadDataV3, whatever storeKeysTo is, with no decryption.
			// Only the first two fields are used, so any email field is ignored.
			string data = IsStore.ReadDataV3(this.guid);
			if (!string.IsNullOrEmpty(data))
			{
				string[] array = data.Split(';');
				if (array.GetLength(0) > 0)
				{
					activationKey = array[0].ToString();
					if (array.GetLength(0) > 1)
					{
						computerKey = array[1].ToString();
					}
				}
			}
			if (activationKey.Length <= 0 && computerKey.Length <= 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Timeout
		/// </summary>
		public int Timeout
		{
			
			// Kept on wsUtils, in milliseconds as PingAsync counts it. The value -1 makes PingEx
			// call the synchronous Ping with no wait limit of its own.
			get
			{
				return this.wsUtils.Timeout;
			}
			set
			{
				this.wsUtils.Timeout = value;
			}
		}

		/// <summary>
		/// Ping
		/// </summary>
		/// <param name="webServiceUrl"></param>
		/// <param name="response"></param>
		/// <param name="serverDate"></param>
		/// <returns></returns>
		public bool PingEx(string webServiceUrl, out string response, out DateTime serverDate)
		{
			response = string.Empty;
			serverDate = DateTime.MinValue;
			// An empty URL falls back to DefaultWebServiceUrl, and the ping fails at once if that
			// is empty too.
			if (string.IsNullOrEmpty(webServiceUrl))
			{
			   webServiceUrl = this.DefaultWebServiceUrl;
			}
			if (string.IsNullOrEmpty(webServiceUrl))
			{
			  return false;
			}
			if (this.Timeout == -1)
			{
				return this.Ping(webServiceUrl, out response, out serverDate);
			}

			int timeout = this.Timeout;
			// Runs PingAsync on the thread pool and blocks for it. Success means a server date was
			// obtained; a null result means the worker was still busy when the wait ended.
			PingData result = Task.Run(() => this.PingAsync(webServiceUrl, timeout)).GetAwaiter().GetResult();
			if (result != null)
			{
				response = result.response;
				serverDate = result.serverDate;
				return result.serverDate != DateTime.MinValue;
			}

			return false;
		}

		private void DoPingWork(object sender, DoWorkEventArgs e)
		{
			// Runs on the BackgroundWorker thread. Ping writes straight into the fields of the
			// shared PingData object, which PingAsync later returns, so the caller reads the
			// results from that same instance.
			PingData pingData = (PingData)e.Argument;
			this.Ping(pingData.webServiceUrl, out pingData.response, out pingData.serverDate);
			e.Result = pingData;
		}

		private void OnPingCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (!e.Cancelled)
			{
				_ = e.Error;
			}
		}

		/// <summary>
		/// PingAsync
		/// </summary>
		/// <param name="webServiceUrl"></param>
		/// <param name="timeout"></param>
		/// <returns></returns>
		public async Task<PingData> PingAsync(string webServiceUrl, int timeout)
		{
			// A non-negative TimeoutLimit caps the requested wait, e.g. timeout 30000 with limit
			// 10000 becomes 10000.
			if (TimeoutLimit >= 0 && timeout > TimeoutLimit)
				timeout = TimeoutLimit;

			BackgroundWorker bw = new BackgroundWorker();
			bw.DoWork += new DoWorkEventHandler(this.DoPingWork);
			bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnPingCompleted);
			PingData pingData = new PingData();
			pingData.webServiceUrl = webServiceUrl;
			pingData.timeout = timeout;
			bw.RunWorkerAsync(pingData);
			int i;
			// Wait until the task completes or the timeout occurs
			for (i = 0; i < timeout && bw.IsBusy == true; i += 1000)
			{
				await Task.Delay(1000);
			}
			

			// We finished. Check if we actually got a result.
			if ((!bw.IsBusy) && (!bw.CancellationPending))
			{
				// The worker is not stopped when the wait runs out, so a Ping still in progress
				// may finish later and write into pingData after null has been returned.
				return pingData;
			}
			else
			{
				pingData.serverDate = DateTime.MinValue;
				pingData.response = "Request was cancelled by the user.";
			}
			return null;
		}

		/// <summary>
		/// EnableMultibyte
		/// </summary>
		public bool EnableMultibyte
		{
			get
			{
				return this.enableMultibyte;
			}
			set
			{
				this.enableMultibyte = value;
			}
		}

		/// <summary>
		/// EnableClientLanguageDetection
		/// </summary>
		public bool EnableClientLanguageDetection
		{
		    get
		    {
			    return this.wsUtils.EnableClientLanguageDetection;
		    }
		    set
		    {
			    this.wsUtils.EnableClientLanguageDetection = value;
		    }
		}

		/// <summary>
		/// CultureName
		/// </summary>
		/// <value></value>
		/// <returns></returns>
		public string CultureName 
		{
		    get
		    {
			    return this.wsUtils.CultureName;
		    }
		    set
		    {
			    this.wsUtils.CultureName = value;
		    }
		}

		/// <summary>
		/// ClientIpAddress
		/// </summary>
		/// <value></value>
		/// <returns></returns>
		public string ClientIpAddress 
		{
		    get
		    {
			    return this.wsUtils.ClientIpAddress;
		    }
		    set
		    {
			    this.wsUtils.ClientIpAddress = value;
		    }
		}

		public string PrivateKey
		{
			[System.Security.SecuritySafeCritical]
			get
			{
				return this.netLicenseMgr.PrivateKey;
			}
			[System.Security.SecuritySafeCritical]
			set
			{
				this.netLicenseMgr.PrivateKey = value;
			}
		}

		public string PublicKey
		{
			[System.Security.SecuritySafeCritical]
			get
			{
				return this.netLicenseMgr.PublicKey;
			}
			[System.Security.SecuritySafeCritical]
			set
			{
				this.netLicenseMgr.PublicKey = value;
			}
		}

		public bool BackwardCompatible
		{
			[System.Security.SecuritySafeCritical]
			get
			{
				return this.netLicenseMgr.BackwardCompatible;
			}
			[System.Security.SecuritySafeCritical]
			set
			{
                // The setter also keeps the local backwardCompatible field in step, while the
                // getter reads only from netLicenseMgr.
                this.backwardCompatible = value;
				this.netLicenseMgr.BackwardCompatible = value;
			}
		}

		public bool AllowGenericKeys
		{
			[System.Security.SecuritySafeCritical]
			get
			{
				return this.netLicenseMgr.AllowGenericKeys;
			}
			[System.Security.SecuritySafeCritical]
			set
			{

				this.netLicenseMgr.AllowGenericKeys = value;
			}
		}

		public bool EvaluationPerUser
		{
			[System.Security.SecuritySafeCritical]
			get
			{
				return this.netLicenseMgr.EvaluationPerUser;
			}
			[System.Security.SecuritySafeCritical]
			set
			{
				this.netLicenseMgr.EvaluationPerUser = value;
			}
		}

		public int DateTamperingGracePeriod
		{
			[System.Security.SecuritySafeCritical]
			get
			{
				// Off Windows the getter reports 1 and the setter ignores the value, so
				// netLicenseMgr is only touched on Windows.
				if (OperatingSystem.IsWindows())
					return this.netLicenseMgr.DateTamperingGracePeriod;
				return 1;
			}
			[System.Security.SecuritySafeCritical]
			set
			{
                if (OperatingSystem.IsWindows())
                    this.netLicenseMgr.DateTamperingGracePeriod = value;
			}
		}

		public WebServiceCredentials WSCredentials
		{
			get
			{
				// With no wsUtils the getter returns null and the setter silently drops the value.
				if (this.wsUtils != null)
				{
					return this.wsUtils.WSCredentials;
				}
				return null;
			}
			set
			{
				if (this.wsUtils != null)
				{
					this.wsUtils.WSCredentials = value;
				}
			}
		}

		/// <summary>
		/// CompareFeatures
		/// </summary>
		/// <param name="features1"></param>
		/// <param name="features2"></param>
		/// <returns></returns>
		public bool CompareFeatures(int[] features1, int[] features2)
		{
			// Two null arrays count as equal and one null as unequal. Otherwise the comparison is
			// by position, so [1,2] and [2,1] differ.
			if (features1 == null && features2 != null)
			{
				return false;
			}
			if (features1 != null && features2 == null)
			{
				return false;
			}
			if (features1 == null)
			{
				return true;
			}
			if (features1.Length != features2.Length)
			{
			return false;
			}
			for (int i = 0; i < features1.Length; i++)
			{
				if (features1[i] != features2[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// ConvertFeaturesToString
		/// </summary>
		/// <param name="features"></param>
		/// <returns></returns>
		public string ConvertFeaturesToString(int[] features)
		{
			string text = string.Empty;
			if (features == null)
			{
				return string.Empty;
			}
			try
			{
				// Only sets 0 to 3 and the first eight FEATURES masks are examined. num sums each
				// mask whose bits are all set in features[i], and sets with num 0 add nothing. An
				// array shorter than four throws inside the loop, and the empty catch returns the
				// text built so far.
				for (int i = 0; i < 4; i++)
				{
					int num = 0;
					for (int j = 0; j < 8; j++)
					{
						if ((features[i] & this.FEATURES[j]) == this.FEATURES[j])
						{
							num += this.FEATURES[j];
						}
					}
					if (num > 0)
					{
						text += BuildFeatureString(i.ToString(), num.ToString());
					}
				}
			}
			catch
			{
			}
			return text;
		}

		/// <summary>
		/// ConvertFeatureStringToIDs
		/// </summary>
		/// <param name="featureString"></param>
		/// <param name="featureSet"></param>
		/// <param name="featureID"></param>
		/// <returns></returns>
		public bool ConvertFeatureStringToIDs(string featureString, out int featureSet, out int featureID)
		{
			char[] separator = new char[]
			{
				',',
				';'
			};
			char[] separator2 = new char[]
			{
				':'
			};
			featureSet = -1;
			featureID = -1;
			if (!string.IsNullOrEmpty(featureString))
			{
				// Returns the first entry that parses as "set:id". Example: "x,2:4" skips "x"
				// because the conversion throws, then yields set 2 and id 4. An entry like "5"
				// assigns featureSet before failing on the missing id, so a false result can still
				// leave featureSet changed.
				foreach (string text in featureString.Split(separator, StringSplitOptions.RemoveEmptyEntries))
				{
					try
					{
						string[] array2 = text.Split(separator2, StringSplitOptions.RemoveEmptyEntries);
						featureSet = Convert.ToInt32(array2[0]);
						featureID = Convert.ToInt32(array2[1]);
						return true;
					}
					catch
					{
					}
				}
			}
			return false;
		}

		/// <summary>
		/// ConvertFeaturesToArray
		/// </summary>
		/// <param name="featureList"></param>
		/// <returns></returns>
		public int[] ConvertFeaturesToArray(string featureList)
		{
			int[] array = new int[4];
			char[] separator = new char[]
			{
				',',
				';'
			};
			char[] separator2 = new char[]
			{
				':'
			};
			if (!string.IsNullOrEmpty(featureList))
			{
				foreach (string text in featureList.Split(separator, StringSplitOptions.RemoveEmptyEntries))
				{
					try
					{
						string[] array2 = text.Split(separator2, StringSplitOptions.RemoveEmptyEntries);
						int num = Convert.ToInt32(array2[0]);
						int num2 = Convert.ToInt32(array2[1]);
						// IDs are ORed into their set's slot, so "1:2,1:4" gives array[1] = 6.
						// Malformed entries, and set numbers outside 0 to 3 that index past the
						// four-slot array, are skipped by the catch.
						array[num] |= num2;
					}
					catch
					{
					}
				}
			}
			return array;
		}

		/// <summary>
		/// FormatLicenseKey
		/// </summary>
		/// <param name="licenseKey"></param>
		/// <param name="groupSize"></param>
		/// <param name="maxGroupSize"></param>
		/// <returns></returns>
		public static string FormatLicenseKey(string licenseKey, int groupSize, int maxGroupSize)
		{
			// The static and instance forms both forward to LicenseUtils with the same arguments.
			return LicenseUtils.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
		}

		/// <summary>
		/// FormatLicenseKeyEx
		/// </summary>
		/// <param name="licenseKey"></param>
		/// <param name="groupSize"></param>
		/// <param name="maxGroupSize"></param>
		/// <returns></returns>
		public string FormatLicenseKeyEx(string licenseKey, int groupSize, int maxGroupSize)
		{
			return LicenseUtils.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
		}

		/// <summary>
		/// IsUserAdministrator
		/// </summary>
		/// <returns></returns>
		public bool IsUserAdministrator()
		{
			// Always false off Windows or if the identity lookup throws; otherwise checks whether
			// the current Windows identity is in the built-in Administrators role.
			if (!OperatingSystem.IsWindows())
			{
				return false;
			}
			try
			{
				System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();
				System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(identity);
				return principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
			}
			catch
			{
				return false;
			}
		}

        /// <summary>
        /// OverrideEncryptionKey
        /// </summary>
        public string OverrideEncryptionKey 
        {
            get{
            return this.overrideEncryptionKey;
            }
            set
            {
                this.overrideEncryptionKey = value;
			 }
        }

        /// <summary>
        /// FloatingLicenseMaxOfflineDuration
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public int FloatingLicenseMaxOfflineDuration
		{
			get
			{
				return this.floatingLicenseMaxOfflineDuration;
			}
			set
			{
				this.floatingLicenseMaxOfflineDuration = value;
			}
		}

		/// <summary>
		/// FloatingLicenseDb
		/// </summary>
		/// <value></value>
		/// <returns></returns>
		public string FloatingLicenseDbPath
		{
			get
			{
				return this.floatingLicenseDbPath;
			}
			set
			{
				this.floatingLicenseDbPath = value;
			}
		}

		/// <summary>
		/// LoadSettingsXml
		/// </summary>
		/// <param name="settingsXml"></param>
		public void LoadSettingsXml(string settingsXml)
		{
			if (string.IsNullOrEmpty(settingsXml))
			{
				// Null or empty input throws before anything is logged or parsed.
				throw new Exception(string.Format("Error loading settings file. The settings file {0} is empty.", settingsXml));
			}
			LogEvent(4, 270, QlmLicense.THIS_MODULE, "LoadSettingsXml: " + settingsXml.Substring(0, 100));
            
            System.Text.Encoding utf8Encoding;

            if (QlmXmlUtils.HasBOM(settingsXml, out utf8Encoding))
            {
                // remove BOM
                string an = System.Text.Encoding.UTF8.GetString(utf8Encoding.GetPreamble());
                settingsXml = settingsXml.Remove(0, an.Length);
                LogEvent(4, 275, QlmLicense.THIS_MODULE, "LoadSettingsXml - removed BOM: " + settingsXml.Substring(0, 100));
            }


            XmlDocument xmlDocument = new XmlDocument();
			// With no resolver, external DTDs or entities named in the settings text are not
			// fetched while loading.
			xmlDocument.XmlResolver = null;
			xmlDocument.LoadXml(settingsXml);
			LogEvent(4, 280, QlmLicense.THIS_MODULE, "LoadSettingsXml: loaded document.");
			// Parsing happens here, and all settings are then applied by the
			// LoadSettings(XmlDocument) overload.
			this.LoadSettings(xmlDocument);
			LogEvent(4, 285, QlmLicense.THIS_MODULE, "LoadSettingsXml: loaded settings.");
		}

		/// <summary>
		/// LoadSettings
		/// </summary>
		/// <param name="settingsXmlFile"></param>
		public void LoadSettings(string settingsXmlFile)
		{
			// The path is expanded before the existence check, so a path written with environment
			// variables is tested after expansion. A missing file is logged and thrown.
			settingsXmlFile = Environment.ExpandEnvironmentVariables(settingsXmlFile);
			if (string.IsNullOrEmpty(settingsXmlFile) || !System.IO.File.Exists(settingsXmlFile))
			{
				string text = string.Format("Error loading settings file. The settings file {0} does not exist.", settingsXmlFile);
				LogEvent(1, 315, QlmLicense.THIS_MODULE, text);
				throw new Exception(text);
			}
			XmlDocument xmlDocument = new XmlDocument();
			using (XmlTextReader xmlTextReader = new XmlTextReader(settingsXmlFile))
			{
				// The resolver is cleared on the reader before Read(), so no external resources
				// are fetched while it positions on the first node and the document loads from it.
				xmlTextReader.XmlResolver = null;
				xmlTextReader.Read();
				xmlDocument.Load(xmlTextReader);
				LogEvent(4, 320, QlmLicense.THIS_MODULE, $"Loaded settings file: {settingsXmlFile}");
				// Called inside the using block, but the document is already fully loaded, so it
				// does not depend on the reader staying open.
				this.LoadSettings(xmlDocument);
			}
		}

		private string ResolveLocalizedSetting(XmlNamespaceManager nsmgr, XmlNode node, string xpath, string xpathDefaultNotEmpty)
		{
			// Non-empty text at xpath goes through IsLangResource.SetResource with a value from
			// SecureTextComposer and encryptionEncoding. When that yields nothing and a fallback
			// path is given, the text at the fallback path is returned as read.
			string nodeText = this.ReadStringSetting(nsmgr, node, xpath, string.Empty);
			string result = string.Empty;
			if (!string.IsNullOrEmpty(nodeText))
			{
				result = IsLangResource.SetResource(nodeText, SecureTextComposer.SecureTextToString(SecureTextComposer.GetSecureText()), this.encryptionEncoding);
			}
			if (string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(xpathDefaultNotEmpty))
			{
				result = this.ReadStringSetting(nsmgr, node, xpathDefaultNotEmpty, string.Empty);
			}
			return result;
		}
    }
}
