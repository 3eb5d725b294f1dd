using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
        /// <summary>
        /// Reads Keys Ex.
        /// </summary>
        public virtual bool ReadKeysEx(ref string activationKey, ref string computerKey, ref string email)
		{
			// The email is not cleared here, so the caller's value survives when the stored data
			// has fewer than three fields.
			activationKey = String.Empty;
			computerKey = String.Empty;

			string data = string.Empty;

			bool rc = true;

			if (storeKeysTo == EStoreKeysTo.EFile)
			{
				QlmTrace.Debug($"ReadKeys: File [{guid}]");
				data =
					QlmLicenseFile.ReadActivationKeys(guid, favorMachineLevelLicenseKey, readPreviousVersionKeys);
			}
			else if (storeKeysTo == EStoreKeysTo.ERegistry && rc == true)
			{
				if (QlmDigitalSigning.IsKeyStoreMalicious() == false)
				{
					QlmTrace.Debug($"ReadKeys: Registry [{guid}]");

					data = QlmWindowsRegistry.ReadRegistry(guid, favorMachineLevelLicenseKey, overrideKeyStoreRegistry);

					// Decryption is tried for the Old algorithm and for versions that support the
					// web service. If it fails under Aes the stored value is dropped. For any
					// other algorithm the raw value is kept as plain text.
					if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Old || QlmHelperMethods.DoesVersionSupporWebService(this))
					{
						QlmTrace.Debug("ReadKeys: Support legacy version of QLM.DLL which store keys in plain text in the reg.");

						string decrypted = String.Empty;
						string decryptedExtra = String.Empty;

						if (wsUtils.DecryptData(data, wsUtils.EncryptionKey, encryptionEncoding, ref decrypted, ref decryptedExtra))
						{
							data = decrypted;
							QlmTrace.Debug($"ReadKeys: Support pre 9.5 version of QLM.DLL which store keys un-encrypted [{data}]");
						}
						else if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
						{
							QlmTrace.Warning($"ReadKeys: Drop previously DES key and NOT support un-encrypted legacy licensing from older v9.5 DLLs! [{data}]");
							data = String.Empty;
						}
					}
				}
			}
			else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
			{
				string? data1 = null;
				string? data2 = null;

				QlmTrace.Debug("ReadKeys: File common data");
				data1 = QlmWindowsRegistry.ReadCommonDataActivationKey(this);
				data2 = QlmWindowsRegistry.ReadCommonDataComputerKey(this);

				// Both values are joined first and then decrypted as one string. Under Aes, a
				// failed decryption empties the data, so neither key is returned.
				data = QlmHelperMethods.JoinCSV(data1, data2);

				var decrypt = encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes;
				if (decrypt)
				{
					QlmTrace.Debug("ReadKeys: Support legacy version of QLM.DLL which store keys in plain text in the reg.");

					string decrypted = String.Empty;
					string decryptedExtra = String.Empty;

					if (wsUtils.DecryptData(data, wsUtils.EncryptionKey, encryptionEncoding, ref decrypted, ref decryptedExtra))
					{
						data = decrypted;
						QlmTrace.Debug($"ReadKeys: Support pre 9.5 version of QLM.DLL which store keys un-encrypted [{data}]");
					}
					else
					{
						QlmTrace.Warning($"ReadKeys: Drop previously DES key and NOT support un-encrypted legacy licensing from older v9.5 DLLs! [{data}]");
						data = String.Empty;
					}
				}
			}

			// file may contain acivation key, computer key and email in format of -> %activation_key%;%computer_key%;%email% or %activation_key%;%computer_key% or %activation_key%

			if (!String.IsNullOrEmpty(data))
			{
				// Fields are separated by ';'. For example, "AK;CK;a@b" gives three fields. "AK"
				// alone sets only the activation key and leaves the computer key empty.
				var settingsArr = data.Split(';');

				if (settingsArr.Length > 0)
				{
					activationKey = settingsArr[0].Trim();

					if (settingsArr.Length > 1 && settingsArr.Length > 1)
					{
						computerKey = settingsArr[1].Trim();
					}

					if (settingsArr.Length > 1 && settingsArr.Length > 2)
					{
						email = settingsArr[2].Trim();
					}
				}
			}

			// Success needs an activation key or a computer key. An email on its own does not
			// count.
			return activationKey.Length > 0 || computerKey.Length > 0;
		}

        /// <summary>
        /// Validates the saved settings encryption and CRC for tampering. 
        /// </summary>
        /// <param name="settingsFile">The settings file to be validated.</param>
        public virtual bool ValidateSettingsFile(string settingsFile, out string errorMessage)
		{
			errorMessage = String.Empty;

			bool dataValid = false;
			string settingsContent = string.Empty;

			try
			{
				QlmTrace.Info($"ValidateSettingsFile: [{settingsFile}] from [{PublicKey}]");

				// Environment variables in the path are expanded before reading, and the file is
				// read as ASCII.
				settingsFile = Environment.ExpandEnvironmentVariables(settingsFile);

				settingsContent = File.ReadAllText(settingsFile, Encoding.ASCII);

				dataValid = ValidateStorageData(settingsContent, PublicKey, ref errorMessage);

				if (!dataValid)
				{
					QlmTrace.Warning($"Validation of license storage fails for sf[{settingsFile}] and err={errorMessage}! Clear validity flag.");
				}
			}
			catch (Exception ex)
			{
				// Any exception, such as a missing file, makes the method return false, with the
				// exception text in errorMessage.
				QlmTrace.Error($"ValidateSettingsFile exception sf[{settingsFile}] err=[{QlmExceptionHandler.GetExceptionMessage(ex)}] e2=[{errorMessage}].", ex);

				errorMessage = QlmExceptionHandler.GetExceptionMessage(ex);
			}

			return dataValid;
		}


		/// <summary>
		/// Validates a string containing the settings.
		/// </summary>
		/// <param name="settingsContent">The settings content.</param>
		public virtual bool ValidateSettingsContent(string settingsContent, out string errorMessage)
		{
			errorMessage = String.Empty;

			bool dataValid = false;

			try
			{
				var isUni =QlmHelperMethods.IsTextUnicode(settingsContent, out var encoding);

				if (isUni)
				{
					// The count of characters removed equals the preamble's byte count. For
					// example, a 3-byte preamble removes 3 characters from the start of the text.
					string preamble = Encoding.ASCII.GetString(encoding.GetPreamble());
					settingsContent = settingsContent.Remove(0, preamble.Length);

					QlmTrace.Info("ValidateSettingsContent: Content " + settingsContent.Substring(0, Math.Min(100, settingsContent.Length)));
				}

				// Validation runs on the content whether or not a preamble was stripped.
				dataValid = ValidateStorageData(settingsContent, PublicKey, ref errorMessage);


				if (false == dataValid)
				{
					QlmTrace.Warning($"Validation of license storage fails of sc[{PublicKey}] and err={errorMessage}! Clear validity flag.");
				}
			}
			catch (Exception ex)
			{
				QlmTrace.Error($"ValidateSettingsContent: exception encoding sc=[{PublicKey}] err=[{QlmExceptionHandler.GetExceptionMessage(ex)}] e2=[{errorMessage}].", ex);

				errorMessage = QlmExceptionHandler.GetExceptionMessage(ex);
			}

			return dataValid;
		}


		/// <summary>
		/// Used internally to set activation and commputer key.
		/// </summary>
		public bool ReadKeysV3(ref string activationKey, ref string computerKey)
		{
			activationKey = String.Empty;
			computerKey = String.Empty;

			// Only the file store is read here, whatever storeKeysTo is set to.
			string data = QlmLicenseFile.ReadActivationKeys(guid);

			if (!String.IsNullOrEmpty(data))
			{
				var settingsArr = data.Split([';']);

				if (settingsArr.Length > 0)
				{
					activationKey = settingsArr[0].Trim();

					if (settingsArr.Length > 1 && settingsArr.Length > 1)
					{
						computerKey = settingsArr[1].Trim();
					}
				}
			}

			return activationKey.Length > 0 || computerKey.Length > 0;
		}

		/// <summary>
		/// Gets or sets the timeout value in milliseconds for Web Service calls. If the value is -1, the timeout value is the one specified in the Web Service proxy being used.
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
		/// Returns false when a error occurs. Ie invalid URL of service which can not be contacted.
		/// </summary>
		public bool PingEx(String? webServiceUrl, out string? response, out DateTime serverDate)
		{
			response = String.Empty;
			serverDate = DateTime.MinValue;

			// An empty URL falls back to the active host. If that is also empty, the method
			// returns false without a call.
			if (String.IsNullOrEmpty(webServiceUrl))
			{
				webServiceUrl = ActiveWebServiceHost;
			}

			if (String.IsNullOrEmpty(webServiceUrl))
			{
				return false;
			}

			// A value of -1 uses the proxy's own timeout through the synchronous call. Any other
			// value runs the async ping bounded by Timeout.
			if (Timeout == -1)
			{
				return wsUtils.PingEx(webServiceUrl, out response, out serverDate);
			}
			else
			{
				// This blocks the calling thread until the ping finishes or times out.
				var asyncResult = wsUtils.PingAsync(webServiceUrl, Timeout).ConfigureAwait(false).GetAwaiter().GetResult();

				if (asyncResult != null)
				{
					response = asyncResult.response;
					serverDate = asyncResult.serverDate;
					// The ping counts as successful only when the server returned a date.
					return serverDate != DateTime.MinValue;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Pings the WS Service bounded by the given timeout instead of the Timeout property.
		/// </summary>
		private bool PingWithTimeout(String? webServiceUrl, int timeout, out string? response, out DateTime serverDate)
		{
			response = String.Empty;
			serverDate = DateTime.MinValue;

			if (String.IsNullOrEmpty(webServiceUrl))
			{
				webServiceUrl = ActiveWebServiceHost;
			}

			if (String.IsNullOrEmpty(webServiceUrl))
			{
				return false;
			}

			if (timeout == -1)
			{
				return wsUtils.PingEx(webServiceUrl, out response, out serverDate);
			}

			var asyncResult = wsUtils.PingAsync(webServiceUrl, timeout).ConfigureAwait(false).GetAwaiter().GetResult();

			if (asyncResult == null)
			{
				return false;
			}

			response = asyncResult.response;
			serverDate = asyncResult.serverDate;
			return serverDate != DateTime.MinValue;
		}

		/// <summary>
		/// Calls the Ping method of the WS Service in the background.
		/// Returns a PingData object containing the response from the request.
		/// </summary>
		private void PingWorkerDoWork(object? sender, DoWorkEventArgs e)
		{
			BackgroundWorker? worker = sender as BackgroundWorker;

			var pingData = (PingData)e.Argument!;
			// Result is set before the call. The out arguments write straight into pingData's
			// fields, so the same object carries the response back.
			e.Result = pingData;

			// The boolean result is discarded. Callers read success from pingData.serverDate
			// instead.
			_ = PingEx(pingData.webServiceUrl, out pingData.response, out pingData.serverDate);
		}

		/// <summary>
		/// Called when the Ping method completes.
		/// </summary>
		private void PingWorkerCompleted(object? sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Cancelled == true)
			{
				return;
			}
			else if (e.Error != null)
			{
				// Error thrown when running call
				return;
			}
			else
			{
				// All went well
				return;
			}


		}

		/// <summary>
		/// Asynchronously performs the Ping method with the QLM Web Service.
		/// Returns an object where you can examine the response from the WS. 
		/// </summary>
		/// <param name="webServiceUrl">The URL of the Web Service to use. If no URL is provided, the value of the QlmWebServiceHost is used.</param>
		/// <param name="timeout">The timeout in milliseconds.</param>
		/// <returns>The response from the Web Service with the time and date of the webserver.</returns>
		public Task<PingData> PingAsync(string webServiceUrl, int timeout)
		{
			var worker = new BackgroundWorker();

			TaskCompletionSource<PingData> tcs = new TaskCompletionSource<PingData>();

			// Only null is replaced here. An empty string is passed through, and PingEx then falls
			// back to the host itself.
			if (webServiceUrl == null)
				webServiceUrl = this.ActiveWebServiceHost;

			PingData pingData = new PingData(webServiceUrl, timeout);

			worker.WorkerSupportsCancellation = false;
			worker.WorkerReportsProgress = false;
			worker.DoWork += (sender, e) =>
			{
				e.Result = pingData;
				_ = PingWithTimeout(pingData.webServiceUrl, timeout, out pingData.response, out pingData.serverDate);
			};
			worker.RunWorkerCompleted += PingWorkerCompleted;
			// The task always completes with pingData, even when the worker was cancelled or
			// threw, so it never faults. Check serverDate for success.
			worker.RunWorkerCompleted += (sender, e) => tcs.TrySetResult(pingData);

			// The ping runs on a thread-pool thread, and PingAsync returns at once.
			worker.RunWorkerAsync(pingData);

			return tcs.Task;
		}
	}
}
