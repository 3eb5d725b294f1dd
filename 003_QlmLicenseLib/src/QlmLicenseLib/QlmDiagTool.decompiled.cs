/*
 * Holds instance-scoped operations of the QlmLicense partial class: counting and listing running
 * copies of the current program, checking a license out for offline use through a web service,
 * classifying license types, wiping stored keys and publishing usage analytics. The process
 * methods take the name from the first entry of ProcessArrayProvider.GetAll(). They match it
 * against every running process. The key-deletion methods temporarily switch the storage location
 * on this instance. They always restore it afterwards, so later reads and writes see the caller's
 * original location.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using MelleVio;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
	/// <summary>
	/// Counts running processes whose name matches the current program's, optionally only those in
	/// the caller's session. Exceptions are logged and the count reached so far is returned. For
	/// example, three matches with two in this session give 2 when perSessionOnly is true and 3
	/// when it is false.
	/// </summary>
	public virtual int GetNumberOfRunningInstancesEx1(bool perSessionOnly)
	{
		int num = 0;
		try
		{
			string text = ProcessNameFormatter.Format(ProcessArrayProvider.GetAll()[0]);
			text = ByteReader.Normalize(text);
			// -1 is only a placeholder; it is compared only when perSessionOnly is true, after
			// being replaced by the real session id.
			int sessionId = -1;
			bool flag = perSessionOnly;
			if (flag)
			{
				sessionId = Process.GetCurrentProcess().SessionId;
			}
			Process[] array = Process.GetProcesses();
			foreach (Process p in array)
			{
				// Compare returns 0 for a match, so every non-matching process is skipped before
				// the session test.
				if (CaseInsensitiveMatcher.Compare(p.ProcessName, text, true) != 0)
				{
					continue;
				}
				if (perSessionOnly)
				{
					if (sessionId == p.SessionId)
					{
						num++;
					}
				}
				else
				{
					num++;
				}
			}
		}
		catch (Exception ex)
		{
			ErrorReporter.Write(1, 680, ResourceStringLookup.Get(78672), StringFormatter2.Format(ResourceStringLookup.Get(78694), ExceptionDescriber.Describe(ex)));
		}
		return num;
	}

	/// <summary>
	/// Returns the matching processes, or null when none match or when an exception is logged
	/// before the array is assigned. Callers must therefore test for null rather than for an empty
	/// array.
	/// </summary>
	public virtual Process[] GetRunningInstances()
	{
		Process[] array = null;
		try
		{
			string text = ProcessNameFormatter.Format(ProcessArrayProvider.GetAll()[0]);
			text = ByteReader.Normalize(text);
			List<Process> list = new List<Process>();
			Process[] array2 = Process.GetProcesses();
			foreach (Process item in array2)
			{
				if (CaseInsensitiveMatcher.Compare(item.ProcessName, text, true) == 0)
				{
					list.Add(item);
				}
			}
			if (list.Count > 0)
			{
				Array.Resize(ref array, list.Count);
				array = list.ToArray();
			}
			else
			{
				array = null;
			}
		}
		catch (Exception ex)
		{
			ErrorReporter.Write(1, 681, ResourceStringLookup.Get(78616), StringFormatter2.Format(ResourceStringLookup.Get(78638), ExceptionDescriber.Describe(ex)));
		}
		return array;
	}

	/// <summary>
	/// Returns true only when the server response parses into license info. Parse failures report
	/// through errorMessage. A WebException is turned into a response string by WebExceptionHandler
	/// and still goes through the same parsing. Any other exception is not caught here and reaches
	/// the caller.
	/// </summary>
	public bool CheckOutForOfflineUsage(string webServiceUrl, string activationKey, string computerID, DateTime offlineExpiryDate, out string errorMessage)
	{
		string text = string.Empty;
		errorMessage = string.Empty;
		bool flag = false;
		try
		{
			ServiceSessionReset.Reset(this);
			Holder320.Apply(this, webServiceUrl);
			// The activation key is encrypted before it is sent, whichever transport is chosen
			// below.
			string s_Info = ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
			// Uses the REST endpoint when ServiceAvailabilityChecker reports it available,
			// otherwise falls back to the SOAP client. That client is awaited synchronously
			// through Result.
			bool flag2 = ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl);
			if (flag2)
			{
				text = CheckOutLicenseForOfflineUsageRest(ServiceEndpointResolver.Resolve(this, webServiceUrl), s_Info, computerID, offlineExpiryDate);
			}
			else
			{
				QlmWebService.QlmService qlmService = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
				text = qlmService.CheckOutLicenseForOfflineUsageWebAsync(QlmWebServiceUtils.soapExtension, s_Info, computerID, offlineExpiryDate).Result.response;
			}
		}
		catch (WebException ex2)
		{
			text = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), ex2, webServiceUrl);
		}
		ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
		if (LicenseInfoParser.TryParse(this, text, ref licenseInfo, ref errorMessage))
		{
			flag = true;
		}
		return flag;
	}

	/// <summary>
	/// Delegates to the static check so instance and static callers share one list of types.
	/// </summary>
	public bool IsActivationLicense(ELicenseType licenseType)
	{
		return IsAnActivationLicense(licenseType);
	}

	public bool IsGenericLicense(ELicenseType licenseType)
	{
		// Only PermanentGeneric and Trial count as generic; every other type returns false.
		return licenseType == ELicenseType.PermanentGeneric || licenseType == ELicenseType.Trial;
	}

	/// <summary>
	/// Nine activation-based types, including the cloud and floating variants, return true;
	/// everything else returns false.
	/// </summary>
	public static bool IsAnActivationLicense(ELicenseType licenseType)
	{
		switch (licenseType)
		{
		case ELicenseType.TrialCloudActivation:
		case ELicenseType.SubscriptionCloudActivation:
		case ELicenseType.PermanentCloudActivation:
		case ELicenseType.TrialFloatingActivation:
		case ELicenseType.SubscriptionFloatingActivation:
		case ELicenseType.PermanentFloatingActivation:
		case ELicenseType.TrialActivation:
		case ELicenseType.SubscriptionActivation:
		case ELicenseType.Activation:
			return true;
		default:
			return false;
		}
	}

	public void ClearValidationResults()
	{
		netLicenseMgr.ClearValidationResults();
	}

	/// <summary>
	/// Erases keys in the file, registry and common-data locations in that order. An exception is
	/// swallowed and skips any locations not yet reached. The finally block puts back the storage
	/// location read on entry.
	/// </summary>
	public void DeleteAllKeys()
	{
		EStoreKeysTo currentStoreKeysTo = StoreKeysToReader.Read(this);
		try
		{
			try
			{
				Holder150.SwitchLocation(this, EStoreKeysTo.EFile);
				LicenseKeyEraser.Erase(this);
				Holder150.SwitchLocation(this, EStoreKeysTo.ERegistry);
				LicenseKeyEraser.Erase(this);
				Holder150.SwitchLocation(this, EStoreKeysTo.EFileCommonData);
				LicenseKeyEraser.Erase(this);
			}
			catch
			{
			}
		}
		finally
		{
			Holder150.SwitchLocation(this, currentStoreKeysTo);
		}
	}

	/// <summary>
	/// Same sequence as DeleteAllKeys, but each location is passed to KeyDeactivator, and one
	/// errorMessage is shared by all three calls.
	/// </summary>
	public void DeleteComputerKeys()
	{
		string errorMessage = default(string);
		EStoreKeysTo currentStoreKeysTo = StoreKeysToReader.Read(this);
		try
		{
			try
			{
				Holder150.SwitchLocation(this, EStoreKeysTo.EFile);
				KeyDeactivator.Deactivate(this, false, true, false, false, ref errorMessage);
				Holder150.SwitchLocation(this, EStoreKeysTo.ERegistry);
				KeyDeactivator.Deactivate(this, false, true, false, false, ref errorMessage);
				Holder150.SwitchLocation(this, EStoreKeysTo.EFileCommonData);
				KeyDeactivator.Deactivate(this, false, true, false, false, ref errorMessage);
			}
			catch
			{
			}
		}
		finally
		{
			Holder150.SwitchLocation(this, currentStoreKeysTo);
		}
	}

	/// <summary>
	/// Does nothing when publishAnalytics is off. Otherwise a stored response decides the path:
	/// when it is empty, a new analytics record is published and its response saved; when it is
	/// present, that record is updated instead. All exceptions are logged and swallowed.
	/// </summary>
	public void PublishAnalyticsToServer(string activationKey, string computerKey, string computerID, string customData1, string customData2, string customData3)
	{
		QlmAnalytics qlmAnalytics = default(QlmAnalytics);
		string errorMessage = default(string);
		string responseMessage = default(string);
		if (!publishAnalytics)
		{
			return;
		}
		try
		{
			// Keys are masked before logging, so only the computer id appears in clear text.
			ErrorReporter.Write(4, 225, ResourceStringLookup.Get(78024), ErrorMessageFormatter.Format(ResourceStringLookup.Get(78046), MaskLicenseKey(activationKey), MaskLicenseKey(computerKey), computerID));
			qlmAnalytics = AnalyticsFactory.Create(this);
			responseMessage = LicenseReader.Read(qlmAnalytics, ref errorMessage);
			// The trial check uses the computer key when there is one, falling back to the
			// activation key.
			string key = (StringChecks.IsEmpty(computerKey) ? activationKey : computerKey);
			bool isTrialKey = TrialKeyChecker.Check(key);
			ErrorReporter.Write(4, 230, ResourceStringLookup.Get(78024), StringFormatter2.Format(ResourceStringLookup.Get(78065), responseMessage));
			if (StringChecks.IsEmpty(responseMessage))
			{
				ErrorReporter.Write(4, 475, ResourceStringLookup.Get(78024), StringFormatter.Format(ResourceStringLookup.Get(77995)));
				bool flag = AnalyticsPublisher.PublishNew(qlmAnalytics, Holder421.Get(this), AnalyticsSettings.Get(qlmAnalytics), MachineNameProvider.GetName(), computerID, activationKey, computerKey, isTrialKey, HostReader.Read(this), Holder323.Get(this), Holder324.Get(this), customData1, customData2, customData3, ref responseMessage);
				if (flag)
				{
					ErrorReporter.Write(4, 485, ResourceStringLookup.Get(78024), StringFormatter2.Format(ResourceStringLookup.Get(77911), responseMessage));
					AnalyticsStore.Save(qlmAnalytics, responseMessage, ref errorMessage);
				}
				else
				{
					ErrorReporter.Write(1, 490, ResourceStringLookup.Get(78024), StringFormatter2.Format(ResourceStringLookup.Get(77867), errorMessage));
				}
			}
			else
			{
				ErrorReporter.Write(4, 480, ResourceStringLookup.Get(78024), StringFormatter2.Format(ResourceStringLookup.Get(78315), responseMessage));
				bool flag2 = AnalyticsUpdater.Update(qlmAnalytics, responseMessage, Holder421.Get(this), AnalyticsSettings.Get(qlmAnalytics), MachineNameProvider.GetName(), computerID, activationKey, computerKey, isTrialKey, HostReader.Read(this), Holder323.Get(this), Holder324.Get(this), customData1, customData2, customData3);
				if (flag2)
				{
					ErrorReporter.Write(4, 500, ResourceStringLookup.Get(78024), StringFormatter2.Format(ResourceStringLookup.Get(78225), responseMessage));
				}
				else
				{
					ErrorReporter.Write(1, 505, ResourceStringLookup.Get(78024), StringFormatter.Format(ResourceStringLookup.Get(78183)));
				}
			}
		}
		catch (Exception ex)
		{
			ErrorReporter.Write(1, 240, ResourceStringLookup.Get(78024), StringFormatter2.Format(ResourceStringLookup.Get(78124), ExceptionDescriber.Describe(ex)));
			ErrorLogger.Log(ExceptionDescriber.Describe(ex));
		}
	}

	/// <summary>
	/// Null or empty keys are returned unchanged; any other value, whatever its length, becomes
	/// "****".
	/// </summary>
	private static string MaskLicenseKey(string key)
	{
		return string.IsNullOrEmpty(key) ? key : "****";
	}
}
