/*
 * Finds, saves and refreshes the license key for LicenseCheck. ReadStoredLicenseKey asks a helper
 * for the key, may swap a long value for a transformed one, and otherwise falls back to the
 * current-user and then local-machine registry; errors go into an out message instead of being
 * thrown. StoreLicenseKeys writes the license to three storages in turn and then restores the
 * original setting. Several public properties are other names for shared fields, so setting one
 * changes the other.
 */
using System;
using Microsoft.Win32;
using QlmLicenseLib;

namespace QLM.Internal
{
	public partial class LicenseCheck
	{
		/// <summary>
		/// Reads and writes IsSessionStarted, so changing either name changes both.
		/// </summary>
		public bool NoLicenseKeyFound
		{
			get { return IsSessionStarted; }
			set { IsSessionStarted = value; }
		}

		public EServerErrorCode ServerErrorCode
		{
			get { return LastServerError; }
			set { LastServerError = value; }
		}

		private static string ComputerId = string.Empty;
		private static string cachedRegistryValue = string.Empty;

		/// <summary>
		/// Shares lastCheckTime with ApplySimulatedDate, so setting this changes the date applied
		/// there.
		/// </summary>
		public DateTime SimulatedDateTime
		{
			get { return lastCheckTime; }
			set { lastCheckTime = value; }
		}

		private string ReadStoredLicenseKey(QlmAnalytics xxanalytics, out string omsg)
		{
			omsg = string.Empty;
			string license_key = StaticHolder272.awcc(xxanalytics, ref omsg);
			// The replacement is tried only for keys longer than 64 characters; any exception
			// keeps the key as read.
			if (StringChecks.aelr(license_key) == false && StringLengthReader.aedx(license_key) > 64)
			{
				try
				{
					string decrypted_key = StaticHolder135.avro(license_key, StaticHolder274.awcg(StaticHolder273.awce(xxanalytics)), Holder099.afcp());
					StaticHolder135.avro(license_key, StaticHolder134.avrm(StaticHolder133.avrk()), Holder099.afcp());
					if (StringChecks.aelr(decrypted_key) == false)
					{
						license_key = decrypted_key;
					}
				}
				catch (System.Exception)
				{
				}
			}
			if (StringChecks.aelr(license_key))
			{
				// Returns empty before any registry read when AdminCheck.anhp is false.
				if (!AdminCheck.anhp())
				{
					return string.Empty;
				}
				string licenseKey = StringTable.Lookup(152730);
				try
				{
					RegistryKey rk = Registry.CurrentUser;
					RegistryKey subKey = eim.annx(rk, licenseKey);
					if (subKey != null)
					{
						object key_found = eil.annv(subKey, StringTable.Lookup(153434));
						if (key_found != null)
						{
							license_key = ValueConverter3.aeet(key_found);
						}
					}
				}
				catch (System.Exception ex)
				{
					// Appends the failure to omsg and continues, so the local-machine lookup still
					// runs.
					omsg = Holder242.afnp(omsg, MessageFormatter2.aepn(StringTable.Lookup(153376), Holder108.afdh(ex)));
				}

				//- try at the common area it might contain the only information.
				if (StringChecks.aelr(license_key))
				{
					if (!AdminCheck.anhp())
					{
						return string.Empty;
					}
					try
					{
						// Local machine is read only if the current-user lookup left the key
						// missing.
						RegistryKey rk = Registry.LocalMachine;
						RegistryKey subKey = eim.annx(rk, licenseKey);
						if (subKey != null)
						{
							object key_found = eil.annv(subKey, StringTable.Lookup(153434));
							if (key_found != null)
							{
								license_key = ValueConverter3.aeet(key_found);
							}
						}
					}
					catch (System.Exception ex)
					{
						omsg = Holder242.afnp(omsg, MessageFormatter2.aepn(StringTable.Lookup(153369), Holder108.afdh(ex)));
					}
				}
				if (StringChecks.aelr(license_key) == false)
				{
					// A key found in the registry is passed on with omsg; the call's result is
					// ignored.
					StaticHolder271.awca(xxanalytics, license_key, ref omsg);
				}
			}
			return license_key;
		}

		internal void StoreLicenseKeys()
		{
			// Keeps the current storage setting so the finally block can put it back.
			EStoreKeysTo sktAux = KeyStoreReader.agph(License);
			try
			{
				//- Save in all the storages available to it
				foreach (var sktMask in new[] { EStoreKeysTo.EFile, EStoreKeysTo.ERegistry, EStoreKeysTo.EFileCommonData })
				{
					// The setting is switched before each write so each pass targets one storage;
					// if one throws, the loop stops and later storages are skipped.
					StaticHolder129.avrc(License, sktMask);
					StaticHolder181.avvc(License);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// Runs even after an exception, so the license never keeps the last loop mask.
				StaticHolder129.avrc(License, sktAux);
			}
		}

		public void QlmTimerEvent(object stateInfo)
		{
			StaticHolder275.awci(this, string.Empty, string.Empty, string.Empty);
			StaticHolder276.awck(this);

			// The error flag and message are discarded once the call returns.
			bool g_bLicenseError = false;
			string licenseError = string.Empty;
			StaticHolder178.avuw(this, ComputerIdProvider3.aemd(), ELicenseBinding.UserDefined, ref g_bLicenseError, ref licenseError);
		}

		public int LaunchProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges)
		{
			return StaticHolder277.awcm(License, exeFilename, args, bWait, elevatedPrivileges);
		}


		private void ApplySimulatedDate(QlmLicense temp_license)
		{
			// The date is applied only when Holder531.agjv holds for lastCheckTime against
			// DateTime.MinValue.
			if (Holder531.agjv(lastCheckTime, DateTime.MinValue))
			{
				StaticHolder278.awco(temp_license, lastCheckTime);
			}
		}


		public static int QlmMajorVersion
		{
			get
			{
				int QlmMajorVersion;

				QlmMajorVersion = LicenseCheck.QLM_TORBEREL_MAJOR_VERSION;

				return QlmMajorVersion;
			}
		}

		public static int QlmMinorVersion
		{
			get
			{
				int QlmMinorVersion = 0;

				return QlmMinorVersion;
			}
		}

		public string QlmCustomerSiteUrl
		{
			get
			{
				return StringTable.Lookup(149648);
			}
		}


		private static string BuildLookupString(string x, string e)
		{
			return ErrorFormatter.aent(StringTable.Lookup(149905), x, e);
		}


		private bool ValidateLicenseKey(QlmAnalytics a, out string error_msg)
		{
			error_msg = string.Empty;
			// Passes the current LicenseKey to the same call ReadStoredLicenseKey uses for
			// registry keys.
			bool fn_ret = StaticHolder271.awca(a, LicenseKey, ref error_msg);

			return fn_ret;
		}
	}
}
