using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using QlmLicenseLib.QlmAspService;
namespace QlmLicenseLib
{
	
	/// <summary>
	/// Implementation class for IQlmLicense.
	/// </summary>
	public partial class QlmLicense: IQlmLicense, IDisposable
	{
		#region Offline Use Routines
		
		// *** Offline Use Section: Calculates how long a software is used offline ***
		
		/// <summary>
		/// Gets the number of days the product has been used offline.
		/// </summary>
		/// <param name="updateCookie">Set to <c>true</c> when the stored offline days must be updated.</param>
		/// <returns>The number of days used offline.</returns>
		public int GetDaysOffline(out bool updateCookie)
		{
			int daysUsedOffline;
			
			DateTime fiduciaryTimeStamp;
			Boolean forceFiduciaryReset;
			DateTime referenceTimeStamp;
			TimeSpan spanSinceLastTimeStampReset;
			
			updateCookie = false;
			
			daysUsedOffline = 0;
			// Starts at now, and is replaced by the reference date when one is stored. Reference
			// and stamp begin equal, so a missing stamp yields a zero span.
			fiduciaryTimeStamp = DateTime.Now;
			forceFiduciaryReset = false;
			
			if (LicenseDateStore.GetReferenceDate(this) != DateTime.MinValue)
			{
				referenceTimeStamp = LicenseDateStore.GetReferenceDate(this);
				fiduciaryTimeStamp = referenceTimeStamp;
			}
			else
			{
				referenceTimeStamp = fiduciaryTimeStamp;
			}
			
			DiagnosticLog.LogInfo(4, 540, StringResourceLookup.GetString(161962), string.Format(StringResourceLookup.GetString(161880), referenceTimeStamp.ToString(StringResourceLookup.GetString(161894), CultureInfo.InvariantCulture)));
			
			string storedValue = string.Empty;
			// Line 0 of this cookie holds the day count and line 1 holds the stamp of the last
			// count update.
			if (StoredValueLookup.TryRead(this, StringResourceLookup.GetString(161802), StringResourceLookup.GetString(161805), 0, ref storedValue))
			{
				try
				{
					// If the stored count does not parse, it is logged and the count stays 0
					// rather than failing the check.
					daysUsedOffline = Int32.Parse(storedValue);
				}
				catch(Exception ex)
				{
					DiagnosticLog.LogInfo(1, 541, StringResourceLookup.GetString(161962), string.Format(StringResourceLookup.GetString(161849), storedValue, ex.ToString()));
				}
			}
			else
			{
				// With no stored count, updateCookie is still set below even when the span is
				// zero, so the first run writes a starting count and stamp.
				forceFiduciaryReset = true;						//if there is no cookie then force update the fiduciary time as there is no reference to when we last used offline.
			}
			
			storedValue = string.Empty;
			if (StoredValueLookup.TryRead(this, StringResourceLookup.GetString(161802), StringResourceLookup.GetString(161805), 1, ref storedValue))
			{
				try
				{
					try
					{
						// Two stamp formats are accepted. If both fail, the stamp keeps the
						// reference value (or now), which gives a zero span.
						fiduciaryTimeStamp = DateTime.ParseExact(storedValue, StringResourceLookup.GetString(161894), CultureInfo.InvariantCulture);
					}
					catch
					{
						fiduciaryTimeStamp = DateTime.ParseExact(storedValue, StringResourceLookup.GetString(162809), CultureInfo.InvariantCulture);
					}
				}
				catch(Exception ex)
				{
					DiagnosticLog.LogInfo(1, 542, StringResourceLookup.GetString(161962), string.Format(StringResourceLookup.GetString(162804), storedValue, ex.ToString()));
				}
			}
			
			DiagnosticLog.LogInfo(4, 545, StringResourceLookup.GetString(161962), string.Format(StringResourceLookup.GetString(162737), daysUsedOffline, fiduciaryTimeStamp.ToString(StringResourceLookup.GetString(161894), CultureInfo.InvariantCulture)));
			
			// The span is reference minus the stored stamp. For example, a reference of 10 March,
			// a stamp of 7 March and a stored count of 2 give 3 days, so 5 is returned.
			// TimeSpan.Days truncates, so 23 hours counts as 0 and leaves the count and cookie
			// alone.
			spanSinceLastTimeStampReset = referenceTimeStamp.Subtract(fiduciaryTimeStamp);
			
			// A negative span means the system clock was set back: report more than the allowed offline days.
			if (spanSinceLastTimeStampReset.Ticks < 0L)
			{
				// Takes the larger of the local and server limits, so that limit plus one exceeds
				// both whichever one a caller checks against.
				int offlineLimit = OfflineDaysLimitReader.Read(this) > ServerOfflineLimit.Get(this) ? OfflineDaysLimitReader.Read(this) : ServerOfflineLimit.Get(this);
				daysUsedOffline = offlineLimit + 1;
				
				DiagnosticLog.LogInfo(2, 550, StringResourceLookup.GetString(161962), string.Format(StringResourceLookup.GetString(162673), daysUsedOffline));
			}
			else if (forceFiduciaryReset == true || spanSinceLastTimeStampReset.Days >= 1)
			{
				// update the cookie only if anything has changed
				updateCookie = true;
				daysUsedOffline = daysUsedOffline + spanSinceLastTimeStampReset.Days;
				
				DiagnosticLog.LogInfo(4, 555, StringResourceLookup.GetString(161962), string.Format(StringResourceLookup.GetString(162608), daysUsedOffline));
			}
			
			return daysUsedOffline;
		}
		
		/// <summary>
		/// Gets the time elapsed since the last successful server side validation.
		/// </summary>
		/// <param name="stampDateTime">The date of the last successful server side validation.</param>
		/// <returns>System.TimeSpan.</returns>
		private TimeSpan GetSinceLastValidation(out DateTime stampDateTime)
		{
			// MinValue marks "never validated". Returning TimeSpan.MaxValue makes that compare
			// greater than any real elapsed time.
			if(lastSuccessfulServerSideValidation == DateTime.MinValue)
			{
				stampDateTime = DateTime.MinValue;
				return TimeSpan.MaxValue;
			}
			
			stampDateTime = lastSuccessfulServerSideValidation;
			return DateTime.Now.Subtract(lastSuccessfulServerSideValidation);
		}
		
		/// <summary>
		/// Gets the time span between the reference date and the stored offline date.
		/// </summary>
		/// <param name="stampDateTime">The stored offline date.</param>
		/// <returns>System.TimeSpan.</returns>
		private TimeSpan GetOfflineElapsedSpan(out DateTime stampDateTime)
		{
			DateTime referenceDateTime = DateTime.Now;
			
			// With no reference date and no readable stored date, the stamp stays MinValue and the
			// returned span is now minus MinValue, which is very large.
			stampDateTime = DateTime.MinValue;
			
			if (LicenseDateStore.GetReferenceDate(this) != DateTime.MinValue)
			{
				// When a reference date exists, the stamp starts equal to it, so an unreadable
				// stored date gives a zero span.
				referenceDateTime = LicenseDateStore.GetReferenceDate(this);
				stampDateTime = referenceDateTime;
			}
			
			string offlineExpiryDate = string.Empty;
			if (StoredValueLookup.TryRead(this, StringResourceLookup.GetString(162510), StringResourceLookup.GetString(162497), 1, ref offlineExpiryDate))
			{
				try
				{
					try
					{
						stampDateTime = DateTime.ParseExact(offlineExpiryDate, StringResourceLookup.GetString(162557), CultureInfo.InvariantCulture);
					}
					catch
					{
						stampDateTime = DateTime.ParseExact(offlineExpiryDate, StringResourceLookup.GetString(162529), CultureInfo.InvariantCulture);
					}
				}
				catch(Exception ex)
				{
					DiagnosticLog.LogInfo(1, 544, StringResourceLookup.GetString(162460), string.Format(StringResourceLookup.GetString(162442), offlineExpiryDate, ex.ToString()));
				}
			}
			
			// A positive span means the reference date is later than the stored offline date.
			return referenceDateTime.Subtract(stampDateTime);
		}
		
		//Checks to see if we have exceeded the maximum offline days
		/// <summary>
		/// Checks whether the offline duration has been exceeded.
		/// </summary>
		/// <param name="returnMsg">The return message.</param>
		/// <returns><c>true</c> if the offline duration has been exceeded, <c>false</c> otherwise.</returns>
		public bool ExceededOfflineDuration(ref string returnMsg)
		{
			//max offline interval is set to -1 means there is no restriction - fully unlimited usage.
			if (maxDaysOffline == -1)
				return false;
			
			// cookie data has been lost
			if(maxDaysOffline == 0)
				return true;
			
			// The comparison is strict, so a count equal to the limit is still allowed.
			if(ProductDaysLimit.Get(this) > maxDaysOffline)
			{
				returnMsg =  string.Format(LicenseMessages.Get(), productName);
				return true;
			}
			else
			{
				return false;
			}
		}
		
		//Determine the maximum number of permissible offline days
		/// <summary>
		/// Gets the effective maximum number of offline days.
		/// </summary>
		/// <param name="activationKey">The activation key.</param>
		/// <param name="computerKey">The computer key.</param>
		/// <returns>System.Int32.</returns>
		private int GetEffectiveMaxOfflineDays(string activationKey, string computerKey)
		{
			int maxDays = maxDaysOffline;
			
			if(OfflineEnabledCheck.IsEnabled(CallerContextProvider.Get(this)))
			{
				bool keyIsValid = false;
				// A non-empty computer key takes precedence, and the activation key is validated
				// only when it is missing.
				if (!string.IsNullOrEmpty(computerKey))
				{
					keyIsValid = KeyValidator.IsValid(this, computerKey);
				}
				else
				{
					keyIsValid = KeyValidator.IsValid(this, activationKey);
				}
				
				// A server limit of -1 is not adopted here; the local maxDaysOffline value stays
				// in force.
				if(keyIsValid && ServerOfflineLimit.Get(this) != -1)
				{
					maxDays = ServerOfflineLimit.Get(this);
				}
			}
			
			return maxDays;
		}
		
		/// <summary>
		/// Check the max offline duration (x) days
		/// if activated using activation Key & Computer Key.
		/// </summary>
		/// <param name="activationKey">The activation key.</param>
		/// <param name="computerKey">The computer key.</param>
		/// <param name="returnMsg">The return message.</param>
		/// <returns><c>true</c> if the offline duration has been exceeded, <c>false</c> otherwise.</returns>
		public bool ExceededOfflineDurationEx(string activationKey, string computerKey, ref string returnMsg)
		{
			// -1 and 0 are special values checked before the day comparison, and any other value
			// is an upper bound in days.
			int maxDays = OfflineDaysOverride.Get(this, activationKey, computerKey);
			
			//maxOffline is set to -1 means there is no restriction - fully unlimited usage.
			if (maxDays == -1)
				return false;
			
			//max offline duration is zero means cookie is missing or someone
			//has tampered with the cookie - don't allow the user to continue using the product
			if (maxDays == 0)
				return true;
			
			if(ProductDaysLimit.Get(this) > maxDays)
			{
				returnMsg =  string.Format(LicenseMessages.Get(), productName);
				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion Offline Use Routines
		
		#region X509 Cookie Storage/Retrieval Routines
		
		/// <summary>
		/// Stores the cookie.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="cookieName">The cookie.</param>
		/// <param name="index">The index of the line in the cookie to update.</param>
		/// <param name="userLevelResult">if set to <c>true</c> [user level result].</param>
		/// <param name="machineLevelResult">if set to <c>true</c> [machine level result].</param>
		/// <param name="errorMessage">The error message.</param>
		/// <returns><c>true</c> if the cookie was stored, <c>false</c> otherwise.</returns>
		public bool StoreCookie(string data, string cookieName, int index, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
		{
			bool result = true;
			bool fileResult;
			errorMessage = string.Empty;
			userLevelResult = machineLevelResult = false;
			
			// The newCookie at the end of the function will store only the specifically line in the cookie while maintaining the rest of the cookie
			string newCookieStr = string.Empty;
			
			// Read the current cookie entry
			List<string> currentCookieArr = null;
			string currentCookieStr = string.Empty;
			// Index -1 reads the whole cookie, so the other lines can be kept when one line is
			// replaced.
			ReadCookie(cookieName, -1, out currentCookieStr);
			
			// Create/set variable
			if (!string.IsNullOrEmpty(currentCookieStr))
			{
				char[] sqlSplitter = {'|'};
				currentCookieArr = new List<string>(currentCookieStr.Split(sqlSplitter, StringSplitOptions.None));
				
			}
			else
			{
				currentCookieArr = new List<string>();
			}
			
			// Pad variable
			if (currentCookieArr.Count < index)
			{
				// Padding runs only when the count is below index. It fills up to index + 1
				// entries; for example, ["a"] with index 3 becomes ["a","","",""] and stores a,
				// three empty lines, then data. When the count equals index exactly, no padding is
				// added and the append branch below handles it.
				for(int i = 0; i <= index; i++)
				{
					if (currentCookieArr.Count < i + 1)
					{
						currentCookieArr.Add("");
					}
					
				}
				
			}
			
			DiagnosticLog.LogInfo(4, 160, StringResourceLookup.GetString(162429), string.Format(StringResourceLookup.GetString(162411)));
			
			
			// Construct new cookieStr for storage
			// If the new incoming line of data is not at the end of the array, then we need to piece to gather the lines of data line by line and construct the cookieStr for storage
			
			if (currentCookieArr != null)
			{
				for(int i = 0; i < currentCookieArr.Count; i++)
				{
					if (i == 	index)
					{
						newCookieStr = string.Concat(newCookieStr, data);
					}
					else
					{
						newCookieStr = string.Concat(newCookieStr, currentCookieArr[i]);
					}
					// Entries are joined with the separator resource and there is none after the
					// last entry.
					if(i != currentCookieArr.Count - 1)
					{
						newCookieStr = string.Concat(newCookieStr, StringResourceLookup.GetString(162321));
					}
				}
				
				// When index is at or past the end, the whole current cookie is kept and data is
				// appended as a new last line. For example, "a" and "b" with index 2 give a, b,
				// data.
				if(index >= currentCookieArr.Count)
				{
					if(!string.IsNullOrEmpty(currentCookieStr))
					{
						newCookieStr = string.Concat(currentCookieStr, StringResourceLookup.GetString(162321));
					}
					newCookieStr = string.Concat(newCookieStr, data);
				}
			}
			else
			{
				newCookieStr = data;
			}
			
			// A setting of 0 means the joined cookie is encrypted before storage. ReadCookie
			// decrypts under the same setting, so both must agree or reads come back empty.
			if (CookieEncryptionSetting.Get(this) == 0)
			{
				data = RequestEncryptor.Encrypt(wsUtils, newCookieStr, CryptoKeySource.Get(this), encryptionEncoding);
			}
			else
			{
				data = newCookieStr;
			}
			
			if (StoreModeResolver.Get(this) == EStoreKeysTo.EUserProfile)
			{
				DiagnosticLog.LogInfo(4, 150, StringResourceLookup.GetString(162429), string.Format(StringResourceLookup.GetString(162323), data));
				result = LegacyKeyDeleter.Write(string.Concat(ProxyConfigReader.Get(this), StringResourceLookup.GetString(162363), cookieName), data, DeletionContext.Get(this), ref userLevelResult, ref machineLevelResult, ref errorMessage);
			}
			else if (storeKeysTo == EStoreKeysTo.ERegistry)
			{
				DiagnosticLog.LogInfo(4, 155, StringResourceLookup.GetString(162429), string.Format(StringResourceLookup.GetString(162365), data));
				result = RegistryCookieWriter.Write(string.Concat(ProxyConfigReader.Get(this), StringResourceLookup.GetString(161241), cookieName), data, DeletionContext.Get(this), CookieUserKeyProvider.Get(this), CookieMachineKeyProvider.Get(this), ref userLevelResult, ref machineLevelResult, ref errorMessage);
			}
			else if (StoreModeResolver.Get(this) == EStoreKeysTo.EFileCommonData)
			{
				string usersLocalTempFile = CommonDataPathProvider.Get(this);
				string registrySubKey = CookieFileNameProvider.Get(this, cookieName);
				fileResult = CookieFileMerger.Write(usersLocalTempFile, registrySubKey, data, ref errorMessage);
				// The common-data file has one result, reported for both the user and the machine
				// level.
				machineLevelResult = fileResult;
				userLevelResult = fileResult;
				result = fileResult;
			}
			
			return result;

		}
		
		/// <summary>
		/// Reads the cookie.
		/// </summary>
		/// <param name="cookieName">The cookie.</param>
		/// <param name="index">The index.</param>
		/// <param name="data">The data.</param>
		/// <returns><c>true</c> if data was read, <c>false</c> otherwise.</returns>
		public bool ReadCookie(string cookieName, int index, out string data)
		{
			// Data starts empty so that a store mode matching no branch returns false.
			data = String.Empty;
			
			if (StoreModeResolver.Get(this) == EStoreKeysTo.EUserProfile)
			{
				string tmpCookie1 = string.Concat(ProxyConfigReader.Get(this), StringResourceLookup.GetString(161243), cookieName);
				DiagnosticLog.LogInfo(4, 125, StringResourceLookup.GetString(161245), string.Format(StringResourceLookup.GetString(161227), tmpCookie1));
				data = FileCookieReader.Read(tmpCookie1, CookieKeyProvider.Get(this), CookieSaltProvider.Get(this));
			}
			else if (StoreModeResolver.Get(this) == EStoreKeysTo.ERegistry)
			{
				string tmpCookie2 = string.Concat(ProxyConfigReader.Get(this), StringResourceLookup.GetString(161271), cookieName);
				DiagnosticLog.LogInfo(4, 130, StringResourceLookup.GetString(161245), string.Format(StringResourceLookup.GetString(161257), tmpCookie2));
				data = RegistryCookieReader.Read(tmpCookie2, CookieKeyProvider.Get(this), CookieIvProvider.Get(this));
			}
			else if (StoreModeResolver.Get(this) == EStoreKeysTo.EFileCommonData)
			{
				string commonDataLocalTempFile = CommonDataPathProvider.Get(this);
				string registrySubKeyName = CookieFileNameProvider.Get(this, cookieName);
				data = PathCombiner.Read(commonDataLocalTempFile, registrySubKeyName);
			}
			
			if (CookieEncryptionSetting.Get(this) == 0)
			{
				DiagnosticLog.LogInfo(4, 135, StringResourceLookup.GetString(161245), string.Format(StringResourceLookup.GetString(161161), cookieName, data));
				string decodedData = string.Empty;
				string errorMessage = string.Empty;
				
				// A failed decrypt empties data, so the read returns false instead of handing back
				// ciphertext.
				if(CookieDecryptor.TryDecrypt(wsUtils, data, CryptoKeySource.Get(this), encryptionEncoding, ref decodedData, ref errorMessage))
				{
					data = decodedData;
					DiagnosticLog.LogInfo(4, 140, StringResourceLookup.GetString(161245), string.Format(StringResourceLookup.GetString(161199), cookieName, data));
				}
				else
				{
					DiagnosticLog.LogInfo(1, 145, StringResourceLookup.GetString(161245), string.Format(StringResourceLookup.GetString(161095), cookieName));
					data = string.Empty;
				}
				
			}
			
			// Return only the requested line of the cookie
			if (!string.IsNullOrEmpty(data) && index != -1)
			{
				char[] charArraySqlSplitter = {'|'};
				string[] dataArray = data.Split(charArraySqlSplitter, StringSplitOptions.None);
				
				if(index < dataArray.Length)
				{
					data = StringConverter.Clean(dataArray[index]);
				}
				else
				{
					data = string.Empty;
				}
			}
			
			// The return is true only for non-empty data, so a stored but empty line reads as
			// absent.
			return (data.Length > 0);
		}
		
		//Removes a document cookie with the name passed in
		/// <summary>
		/// Deletes the cookie.
		/// </summary>
		/// <param name="cookieName">The cookie.</param>
		public virtual void DeleteCookie(string cookieName)
		{
			string errorMessage = null;
			// Only the location for the current store mode is deleted, and each branch returns
			// once it has run.
			if (storeKeysTo == EStoreKeysTo.EUserProfile)
			{
				FileKeyDeleter.Delete(string.Concat(ProxyConfigReader.Get(this), StringResourceLookup.GetString(161054), cookieName), DeletionContext.Get(this), ref errorMessage);
				return;
			}
			
			if (storeKeysTo == EStoreKeysTo.ERegistry)
			{
				OverrideRegistryDeleter.Delete(string.Concat(ProxyConfigReader.Get(this), StringResourceLookup.GetString(161040), cookieName), overrideKeyStoreRegistry, DeletionContext.Get(this), ref errorMessage);
				return;
			}
			
			if (storeKeysTo == EStoreKeysTo.EFileCommonData)
			{
				string dataFile =  CommonDataPathProvider.Get(this);
				string subKeyName = CookieFileNameProvider.Get(this, cookieName);
				CommonDataFileDeleter.Delete(dataFile, subKeyName, ref errorMessage);
			}
		}
		
		#endregion X509 Cookie Storage/Retrieval Routines
		
		#region Activate & Deactivate Routines
		
		//Generates and returns a deactivation code
		/// <summary>
		/// Creates the deactivation code.
		/// </summary>
		/// <param name="activationKey">The activation key.</param>
		/// <param name="computerID">The computer identifier.</param>
		/// <param name="licenseBinding">The license binding.</param>
		/// <returns>System.String.</returns>
		public virtual string CreateDeactivationCode(string activationKey, string computerID, ELicenseBinding licenseBinding)
		{
			// An empty computer ID is rebuilt from the license binding, so the code can be created
			// without the caller supplying it.
			if(string.IsNullOrEmpty(computerID))
			{
				computerID = ComputerIdBuilder.Build(this, licenseBinding);
			}
			
			return DeactivationCodes.Create(activationKey, computerID, CryptoKeySource.Get(this), MachineIdSource.Get());
		}
		#endregion Activate & Deactivate Routines
		
		#region Running Instances Routines
		
		//Get the number of running instances of an application on a machine
		/// <summary>
		/// Gets the number of running instances.
		/// </summary>
		/// <returns>System.Int32.</returns>
		public virtual int GetNumberOfRunningInstances()
		{
			return GetNumberOfRunningInstancesEx1(false);
			
		}
		
		/// <summary>
		/// Gets the number of running instances ex1.
		/// </summary>
		/// <param name="perSessionOnly">if set to <c>true</c> [per session only].</param>
		/// <returns>System.Int32.</returns>
		public virtual int GetNumberOfRunningInstancesEx1(bool perSessionOnly)
		{
			Process[] processes;
			Process inst;
			int sessionid = 0;
			int count = 0;
			
			try
			{
				// The match key is the normalized and transformed name of this executable, and
				// processes are compared by main window title against it.
				string appTitle = ProcessNames.Normalize(CommandLineArgs.Get()[0]);
				
				appTitle = FileExtensionReader.Transform(appTitle);
				
				// -1 is only a placeholder; the session is compared only when perSessionOnly is
				// set.
				sessionid = -1;
				
				if(perSessionOnly)
				{
					sessionid = Process.GetCurrentProcess().SessionId;
				}
				
				processes = Process.GetProcesses();
				for (int i = 0; i < processes.Length; i++)
				{
					inst = processes[i];
					
					// The comparison ignores case. Processes without a main window have an empty
					// title and are not counted.
					if(String.Compare(inst.MainWindowTitle, appTitle, true) == 0)
					{
						if(perSessionOnly)
						{
							if(sessionid == inst.SessionId)
							{
								count++;
							}
						}
						else
						{
							count++;
						}
					}
				}
			}
			catch(Exception ex)
			{
				// On any failure, the count gathered so far is returned rather than an error.
				DiagnosticLog.LogInfo(1, 680, StringResourceLookup.GetString(161042), string.Format(StringResourceLookup.GetString(161024), ex.ToString()));
			}
			
			return count;
		}
		
		//Gets instances of running processes on this machine
		/// <summary>
		/// Gets the running instances.
		/// </summary>
		/// <returns>Process[].</returns>
		public virtual Process[] GetRunningInstances()
		{
			Process[] processes;
			Process inst;
			int i;
			Process[] results = new Process[1]; //Must initialize the array
			
			try
			{
				string appTitle = ProcessNames.Normalize(CommandLineArgs.Get()[0]);
				
				appTitle = FileExtensionReader.Transform(appTitle);
				
				List<Process> list = new List<Process>();
				
				processes = Process.GetProcesses();
				for (i = 0; i < processes.Length; i++)
				{
					inst = processes[i];
					
					if (String.Compare(inst.MainWindowTitle, appTitle, true) == 0)
					{
						list.Add(inst);
					}
				}
				
				// No matching process gives null rather than an empty array.
				if (list.Count > 0)
				{
					Array.Resize(ref results, list.Count);
					results = list.ToArray();
				}
				else
				{
					results = null;
				}
			}
			catch(Exception ex)
			{
				// After an exception, results keeps whatever it held when the failure occurred.
				DiagnosticLog.LogInfo(1, 681, StringResourceLookup.GetString(160986), string.Format(StringResourceLookup.GetString(160968), ex.ToString()));
			}
			
			return results;
		}
		#endregion Running Instances Routines
		
		#region Offline Use Definition
		
		//Check out a number of days for offline use for this product installation.
		/// <summary>
		/// Checks the out for offline usage.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL.</param>
		/// <param name="activationKey">The activation key.</param>
		/// <param name="computerID">The computer identifier.</param>
		/// <param name="offlineExpiryDate">The offline expiry date.</param>
		/// <param name="errorMessage">The error message.</param>
		/// <returns><c>true</c> if the license was checked out, <c>false</c> otherwise.</returns>
		public bool CheckOutForOfflineUsage(string webServiceUrl, string activationKey, string computerID, DateTime offlineExpiryDate, out string errorMessage)
		{
			string encryptedActivationKey = null;
			string returnStr = string.Empty;
			errorMessage = string.Empty;
			bool operationSuccessful = false;
			ILicenseInfo licInfo;
			
			// Only WebException is caught here, and any other exception reaches the caller.
			try
			{
				LicenseRequestGuard.Check(this);
				OfflineRegistrar.Register(this, webServiceUrl);
				
				encryptedActivationKey = RequestEncryptor.Encrypt(wsUtils, activationKey, EncodingProvider.GetKey(wsUtils), encryptionEncoding);
				
				// The SOAP-version endpoint is tried first and the service client only as a
				// fallback. If neither applies, returnStr stays empty and the parse below decides
				// the result.
				if (SoapVersionCheck.IsAvailable(this, webServiceUrl))
				{
					returnStr = OfflineLicenseIssuer.Issue(this, EndpointResolver.Resolve(this, webServiceUrl), encryptedActivationKey, computerID, offlineExpiryDate);
				}
				else if (FallbackModeCheck.IsEnabled(this, webServiceUrl))
				{
					QlmService brilaNor = ServiceClientFactory.Create(this, webServiceUrl, ProxyConfigReader.Get(this), enableSoapExtension);
					// The URL is replaced with the client's resolved URL so any later error
					// handling names the address actually used.
					webServiceUrl = ServiceUrlResolver.GetUrl(brilaNor);
					
					returnStr = ServiceLicenseIssuer.Issue(brilaNor, encryptedActivationKey, computerID, offlineExpiryDate);
				}
				
			}
			catch (WebException ex)
			{
				// The handler's string goes through the same response parse, so a web failure is
				// reported through errorMessage.
				returnStr = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), ex, webServiceUrl);
			}
			
			licInfo = LicenseInfoFactory.Create();
			
			// Success depends only on the response parsing into license info, not on which
			// transport produced it.
			if (ResponseParser.TryParse(this, returnStr, ref licInfo, ref errorMessage))
			{
				operationSuccessful = true;
			}
			
			return operationSuccessful;
		}
		#endregion Offline Use Definition

		/// <summary>
		/// <para>Returns true if the license type specified is an activation license.</para>
		/// </summary>
		/// <param name="licenseType">The license type.</param>
		/// <returns><c>true</c> if the license type is an activation license.</returns>
		public bool IsActivationLicense(ELicenseType licenseType)
		{
			return LicenseTypeChecker.IsActivation(licenseType);
		}    
	}
}
