/*
 * Decides whether a stored license is usable. Stored activation and computer keys are loaded into
 * the instance fields and checked locally, then optionally confirmed against a license server.
 * When the result calls for it, the computer key is refreshed or activation is requested, and a
 * license file check comes last. ValidateLicense turns a bit-flag result into the isRegistered,
 * IsEvaluation2, isBlocked, hasServerError and CheckResult fields. ValidateLicenseAtStartup resets
 * those fields and later reads hasServerError. ReactivateKey fetches a new computer key and stores
 * it only after it validates.
 */
using System;
using QlmLicenseLib;

namespace QLM.Internal
{
	public partial class LicenseCheck
	{
		public bool ValidateLicenseAtStartup(string computerID, ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg)
		{
			// Every status field is cleared first, so values from an earlier call cannot leak into
			// this result.
			returnMsg = string.Empty;
			needsActivation = false;
			IsEvaluation2 = false;
			isRegistered = false;
			isBlocked = false;
			hasServerError = false;
			isLicenseValid = false;
			CheckResult = -1;
			string text = string.Empty;
			string text2 = string.Empty;
			bool flag2 = false;
			StoredKeyReader.Read(this, ref text, ref text2);
			Logger3.Write(4, 30, StringTable.Get(56748), MessageFormatter4.Format(StringTable.Get(56732), text, text2));
			// Stored values replace the fields only when non-empty, so keys already held by the
			// instance survive an empty store.
			if (!StringChecks.IsNullOrEmpty(text))
			{
				activationKey = text;
			}
			if (!StringChecks.IsNullOrEmpty(text2))
			{
				computerKey = text2;
			}
			// With both keys empty, activationKey becomes an empty string, so the next check takes
			// the early return.
			if (StringChecks.IsNullOrEmpty(activationKey) && StringChecks.IsNullOrEmpty(computerKey))
			{
				activationKey = "";
			}
			if (StringChecks.IsNullOrEmpty(activationKey))
			{
				// On this path returnMsg carries the computer name rather than an error text.
				returnMsg = ComputerNameProvider.Get();
				LicenseStateHandler.Handle(this, true);
				return false;
			}
			Logger3.Write(4, 35, StringTable.Get(56748), MessageFormatter4.Format(StringTable.Get(50051), activationKey, computerKey));
			bool flag = LicenseValidationProxy.Validate(this, activationKey, computerKey, ref computerID, licenseBinding, ref needsActivation, ref returnMsg);
			// The server check runs only after local validation has passed.
			if (flag && ServerValidationSwitch.IsEnabled(License))
			{
				licenseInfo = LicenseInfoFactory.Create();
				if (!ServerLicenseValidator.Validate(License, string.Empty, activationKey, computerKey, computerID, MachineIdProvider2.Get(), false, out licenseInfo, out lastServerError, out LastServerErrorMessage))
				{
					// A computer key mismatch gets one refresh attempt, and its result becomes the
					// return value; any other server failure returns the server's message.
					if (lastServerError == EServerErrorCode.License_ComputerKeyMismatch && ComputerKeyRefresher.Refresh(this, computerID, ref returnMsg))
					{
						return true;
					}
					returnMsg = LastServerErrorMessage;
					return false;
				}
				if (lastServerError == EServerErrorCode.NoError)
				{
					// The server info counts as carrying data if its date is not
					// DateTime.MinValue, its string is non-empty, or its compare value is not -1;
					// for example, a compare value of 0 alone makes flag2 true.
					flag2 = DateChecks.NotEqual(LicenseDateReader.Read(licenseInfo), DateTime.MinValue) || !StringChecks.IsNullOrEmpty(LicenseStringReader.Read(licenseInfo)) || LicenseCompareReader.Read(licenseInfo) != -1;
				}
			}
			// The plain | evaluates flag2 in every case. The branch runs on a server error, on the
			// state check, or on server data.
			if ((hasServerError || LicenseStateChecker.Check(this)) | flag2)
			{
				// A missing computer key with activation required overrides any earlier success.
				// Otherwise a server-enabled license refreshes the key, and that result replaces
				// flag, which can turn a failure into success.
				if (StringChecks.IsNullOrEmpty(computerKey) && ActivationRequirementChecker.Check(License, activationKey))
				{
					flag = false;
					needsActivation = true;
				}
				else if (ServerValidationSwitch.IsEnabled(License))
				{
					flag = ComputerKeyRefresher.Refresh(this, computerID, ref returnMsg);
				}
			}
			// The license file is checked last, and only when everything before it succeeded.
			if (flag && LicenseFileOption.IsEnabled(License))
			{
				flag = LicenseFileVerifier.Verify(this, computerID, ref returnMsg);
			}
			return flag;
		}

		protected virtual bool VerifyLicenseFile(string computerID, out string errorMessage)
		{
			bool flag = false;
			errorMessage = string.Empty;
			ILicenseInfo licenseInfo = LicenseFileReader.Read(License, LicenseIdentityReader.Read(this), LicenseKeyReader.Read(this), computerID, out errorMessage);
			// A null result leaves the reader's errorMessage in place, and the method returns
			// false.
			if (licenseInfo != null)
			{
				if (LicenseStatusReader.Read(licenseInfo) == ReturnStatus.Error)
				{
					errorMessage = LicenseErrorMessageReader.Read(licenseInfo);
				}
				else
				{
					flag = true;
				}
			}
			return flag;
		}

		public bool Ping(int timeout, out string response, out DateTime serverDate)
		{
			bool flag = false;
			response = string.Empty;
			serverDate = DateTime.MinValue;
			ServerTimeoutSetter.Set(License, timeout);
			// The double negation makes the method return the check's own result.
			flag = !LicenseWriteChecker.Check(License, string.Empty, out response, out serverDate);
			return !flag;
		}

		public bool ReactivateKey(string computerID, out string returnMsg)
		{
			bool flag = false;
			string text = string.Empty;
			returnMsg = string.Empty;
			string text2 = string.Empty;
			// If the first check fails, the method exits before any request is prepared, and
			// returnMsg stays empty.
			if (!LicenseWriteChecker.Check(License, string.Empty, out text, out var expirationDate))
			{
				return false;
			}
			text = string.Empty;
			LicenseActivationPreparer.Prepare(License, LicenseArgumentReader.Read(License), LicenseIdentityReader.Read(this), computerID, out text);
			licenseInfo = LicenseInfoFactory.Create();
			string returnMessage = string.Empty;
			// If parsing fails, flag stays false and nothing is stored.
			if (ActivationGate.Parse(License, text, out licenseInfo, out returnMessage))
			{
				text2 = LicenseIdNormalizer.Normalize(licenseInfo);
				lastServerError = LicenseErrorCodeProvider.Get(licenseInfo);
				LastServerErrorMessage = (StringChecks.IsNullOrEmpty(LicenseErrorMessageReader.Read(licenseInfo)) ? LicenseMessageReader.Read(licenseInfo) : LicenseErrorMessageReader.Read(licenseInfo));
				bool needsActivation = false;
				// The new key is validated with the UserDefined binding before it is saved; only
				// then does it replace computerKey.
				flag = LicenseValidationProxy.Validate(this, activationKey, text2, ref computerID, ELicenseBinding.UserDefined, ref needsActivation, ref returnMsg);
				if (flag)
				{
					LicenseKeyStore.Store(License, activationKey, text2);
					computerKey = text2;
				}
			}
			return flag;
		}

		private int QueryLicenseStatus(string activationKey, ref string computerKey, ELicenseBinding licenseBinding, out string futureComputerKey)
		{
			futureComputerKey = string.Empty;
			// Under UserDefined the caller's computerKey is sent as is; any other binding
			// overwrites computerKey with a built key.
			bool flag = licenseBinding == ELicenseBinding.UserDefined;
			if (flag)
			{
				futureComputerKey = ActivationRequester.Request(License, activationKey, computerKey);
			}
			else
			{
				futureComputerKey = FutureKeyBuilder.Build(License, activationKey, licenseBinding, false, false);
				computerKey = DbKeyBuilder.Build(License, licenseBinding);
			}
			return (int)LicenseCountReader.Read(License);
		}

		private int ParseKeyFlags(string activationKey, ref string computerKey, ELicenseBinding licenseBinding, out string futureComputerKey)
		{
			int num = 0;
			futureComputerKey = string.Empty;
			num = LicenseStatusQuery.Query(this, activationKey, ref computerKey, licenseBinding, out futureComputerKey);
			// The retry runs only when bit 8 is set and the alternate list is non-empty; for
			// example, "A;;B" splits into A and B.
			if (LicenseFlagChecker.HasFlag(this, num, 8) && !StringChecks.IsNullOrEmpty(AlternateKeyReader.Read(License)))
			{
				string[] array = StringSplitHelper.Split(AlternateKeyReader.Read(License), new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				// The current key is saved so it can be restored after the loop.
				string text = CurrentKeyReader.Read(License);
				try
				{
					string[] array2 = array;
					foreach (string text2 in array2)
					{
						LicenseActivator.Apply(License, text2);
						LicenseStatusQuery.Query(this, activationKey, ref computerKey, licenseBinding, out futureComputerKey);
						// After each query, num is read from LicenseCountReader. The first
						// alternate that clears bits 8, 16, 256 and 128 sets num to 32 and stops
						// the loop.
						num = (int)LicenseCountReader.Read(License);
						bool flag = LicenseFlagChecker.HasFlag(this, num, 8) || LicenseFlagChecker.HasFlag(this, num, 16) || LicenseFlagChecker.HasFlag(this, num, 256) || LicenseFlagChecker.HasFlag(this, num, 128);
						if (!flag)
						{
							num = 32;
							break;
						}
					}
				}
				catch (Exception)
				{
				}
				// This runs after the loop and after any swallowed exception, so the original key
				// is always put back.
				LicenseActivator.Apply(License, text);
			}
			return num;
		}

		public virtual bool ValidateLicense(string activationKey, string computerKey, ref string computerID, ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg)
		{
			bool flag = false;
			needsActivation = false;
			IsEvaluation2 = false;
			isRegistered = false;
			isBlocked = false;
			CheckResult = -1;
			hasServerError = false;
			// The computer key is preferred; the activation key is the fallback. If both are
			// empty, the method returns false without setting returnMsg.
			string text = computerKey;
			if (StringChecks.IsNullOrEmpty(text))
			{
				text = activationKey;
				if (StringChecks.IsNullOrEmpty(text))
				{
					return false;
				}
			}
			if (KeyValidator.Check(this, activationKey, computerKey))
			{
				returnMsg = StringTable.Get(50330);
				return false;
			}
			int num = LicenseTypeResolver.Resolve(this, text, ref computerID, licenseBinding, ref returnMsg);
			Logger3.Write(4, 40, StringTable.Get(51000), MessageFormatter3.Format(StringTable.Get(51845), new object[] { text, computerID, num, returnMsg }));
			// Only the first matching branch applies. For example, num 36 (32|4) takes the
			// server-error branch, and num 68 (64|4) ends blocked. A value matching no branch
			// leaves flag false.
			if (LicenseFlagChecker.HasFlag(this, num, 8) || LicenseFlagChecker.HasFlag(this, num, 16) || LicenseFlagChecker.HasFlag(this, num, 256) || LicenseFlagChecker.HasFlag(this, num, 128))
			{
				flag = false;
			}
			else if (LicenseFlagChecker.HasFlag(this, num, 32))
			{
				hasServerError = true;
				flag = false;
			}
			else if (LicenseFlagChecker.HasFlag(this, num, 4))
			{
				if (EvaluationKeyChecker.Check(License, text))
				{
					IsEvaluation2 = true;
					isRegistered = false;
				}
				else if (RegisteredKeyChecker.Check(License, text))
				{
					IsEvaluation2 = false;
					isRegistered = true;
				}
				if (LicenseFlagChecker.HasFlag(this, num, 64))
				{
					flag = false;
					isBlocked = true;
				}
				else
				{
					flag = true;
					CheckResult = LicenseResultReader.Read(License);
				}
			}
			else if (LicenseFlagChecker.HasFlag(this, num, 2))
			{
				flag = true;
			}
			else if (LicenseFlagChecker.HasFlag(this, num, 1024))
			{
				flag = false;
				// An existing message is kept; a formatted one is supplied only if none was set.
				if (StringChecks.IsNullOrEmpty(returnMsg))
				{
					returnMsg = MessageFormatter4.Format(IdeNameProvider.Get(), StringTable.Get(52542), LicenseCountReader2.Read(License));
				}
			}
			if (flag)
			{
				// A successful result still becomes a failure if activation is required; otherwise
				// the keys are stored when allowOffline is set.
				if (ActivationNeedChecker.Check(License, LicenseTypeReader.Read(License)))
				{
					needsActivation = true;
					flag = false;
				}
				else if (allowOffline)
				{
					LicenseKeyStore.Store(License, activationKey, computerKey);
				}
			}
			return flag;
		}
	}
}
