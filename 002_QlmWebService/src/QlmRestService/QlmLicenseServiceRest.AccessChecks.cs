/*
 * Helpers for the REST license service. They stamp a key's last-access time, answer a
 * latest-version query as XML, screen e-mail addresses and organisation domains against the
 * configured generic and banned provider lists, and check a license model's expiry date and
 * duration against the server's checkout setting. GetLatestVersion opens the result root and
 * passes the same IsResult to _GetLatestVersion, which writes result or error entries into it
 * before the outer method closes it. The two screening methods log failures and report them as
 * blocked.
 */
using Properties = QlmWebService.Properties;
using Microsoft.AspNetCore.Http;
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Reflection.Emit;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
		/// <summary>
		/// Failures in either update are logged as event 11230 and swallowed, so callers never see
		/// an exception from this method.
		/// </summary>
		public static void UpdateLastAccessedDate(QlmServerHelper.QlmContext qlmContext, string activationKey, string computerID)
		{
            DateTime accessedOn;
            CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter tableAdapter;
            string ipAddress;

            try
            {
                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter licenseKeysTableAdapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                {
                    licenseKeysTableAdapter.Connection.ConnectionString = GetConnectionString();
                    // One UTC timestamp is taken once and written to both tables, so the key row
                    // and the activation log row carry the same time; the log update runs only if
                    // the key update did not throw.
                    accessedOn = DateTime.UtcNow;
                    licenseKeysTableAdapter.UpdateLastAccessedDate(accessedOn, activationKey);
                }

                // A null, empty or whitespace computer ID skips the activation log update, and
                // only the license key row is stamped.
                if (!string.IsNullOrWhiteSpace(computerID))
                {
                    tableAdapter = new CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter();
                    {
                        tableAdapter.Connection.ConnectionString = GetConnectionString();
                        // The address stored in the log row is taken from the request context, not
                        // from the caller's arguments.
                        ipAddress = GetRemoteIpAddress(qlmContext);
                        tableAdapter.UpdateLastAccessedDate(accessedOn, ipAddress, activationKey, computerID);
                    }
                }
            }

            catch (Exception ex)
            {
                LogEvent(qlmContext, SvcResources.AccountsAPI, 11230, QlmLicenseLib.QlmEventType.Error, GetResource("AccessLastAccessedDateErrorMessage"), string.Empty, SysUtils.GetExMessage(ex));
            }
        }

        public static void GetLatestVersion(QlmServerHelper.QlmContext qlmContext, int productID, int majorVersion, int minorVersion, out string result)
        {
            Brilanor.IsResult isResult = new Brilanor.IsResult();

            try
            {
                isResult.WriteStartElement("ZenvoTor"); // the root the client's ParseResults reads
                _GetLatestVersion(qlmContext, isResult, productID, majorVersion, minorVersion, out result);
            }

            finally
            {
                // Closes the root even when the inner call throws, so the XML stays balanced
                // before it is read.
                isResult.WriteFullEndElement();
                // This replaces whatever the inner call assigned, which was read before the root
                // was closed, with the completed XML.
                result = isResult.XmlString;
            }
        }

        /// <summary>
        /// Writes into the caller's IsResult and does not open or close a root itself. A
        /// majorVersion or minorVersion of -1 drops that filter, for example product 5, major 2,
        /// minor -1 gives "ProductID = 5 AND MajorVersion = 2 ORDER BY ReleaseDate DESC".
        /// </summary>
        public static void _GetLatestVersion(QlmServerHelper.QlmContext qlmContext, Brilanor.IsResult isResult, int productID, int majorVersion, int minorVersion, out string result)
        {
            string sql = string.Empty;
            string latestVersion = string.Empty;
            string downloadURL = string.Empty;
            string additionalInfo = string.Empty;

            try
            {
                // The filter of the saved query GetLatestVersion is built by concatenating integers, so
                // only numeric values reach it; the same text is echoed into error messages and the event log.
                sql = "ProductID = " + productID;
                if (majorVersion != -1)
                    sql += " AND MajorVersion = " + majorVersion;

                if (minorVersion != -1)
                    sql += " AND MinorVersion = " + minorVersion;

                sql += " ORDER BY ReleaseDate DESC";
                DataSet ds = new DataSet();

                // Tables[0] is only touched when ReadDataSet returned true; a failed read or zero
                // rows both take the NoContent (204) error branch.
                if (ReadDataSet("GetLatestVersion", sql, ds) && ds.Tables[0].Rows.Count > 0)
                {
                    // Because of the descending ReleaseDate order, the first row is the most
                    // recently released version matching the filter.
                    DataRow row = ds.Tables[0].Rows[0];

                    // A missing column throws (error 3000); a NULL (a product as its upload leaves it) reads
                    // as empty, as the product manager reads it (QlmProductMgr: Convert.ToString).
                    latestVersion = Convert.ToString(row[QlmLicenseLib.QlmConstants.COL_LATEST_VERSION]);

                    try
                    {
                        // The direct cast throws on a DBNull or a missing column; the catch turns
                        // either case into an empty string so the optional field never fails the
                        // request.
                        downloadURL = (string)row["DownloadURL"];
                    }

                    catch
                    {
                        downloadURL = string.Empty;
                    }

                    try
                    {
                        additionalInfo = (string)row["AdditionalInfo"];
                    }

                    catch
                    {
                        additionalInfo = string.Empty;
                    }

                    isResult.WriteResult(string.Format(GetResource("LatestVersionMessage"), latestVersion));
                    isResult.WriteResultEx(QlmLicenseLib.QlmConstants.COL_LATEST_VERSION, latestVersion);
                    isResult.WriteResultEx(QlmLicenseLib.QlmConstants.COL_DOWNLOAD_URL, downloadURL);
                    isResult.WriteResultEx("latestVersionNotes", additionalInfo);
                    isResult.WriteResultEx("productID", productID.ToString());
                    // The requested major and minor values are echoed as given, so -1 is returned
                    // when that filter was not applied.
                    isResult.WriteResultEx(QlmLicenseLib.QlmConstants.COL_MAJOR_VERSION, majorVersion.ToString());
                    isResult.WriteResultEx(QlmLicenseLib.QlmConstants.COL_MINOR_VERSION, minorVersion.ToString());
                }

                else
                {
                    // No version, we don't know for this product
                    isResult.WriteError(string.Format(GetResource("LatestVersionError"), sql), (int)HttpStatusCode.NoContent);
                }
            }

            catch (Exception ex)
            {
                string message = string.Format(GetResource("LatestVersionExMessage"), sql, SysUtils.GetExMessage(ex));

                // The logged detail is the message followed by the exception text again, while the
                // client gets the message with error code 3000.
                LogEvent(qlmContext, SvcResources.Activation, 430, QlmLicenseLib.QlmEventType.Error, "GetLatestVersion", string.Empty, message + SysUtils.GetExMessage(ex));
                isResult.WriteError(ex, message, 3000);
            }

            finally
            {
                result = isResult.XmlString;
            }
        }

        /// <summary>
        /// Returns true, meaning blocked, for a null or empty address, an address without exactly
        /// one '@', a domain found in either provider list, or any exception.
        /// </summary>
        internal static bool IsBlockedEmailProvider(QlmServerHelper.QlmContext qlmContext, string email)
        {
            string[] components;
            string domain = null;

            if (string.IsNullOrEmpty(email))
                return true;

            try
            {
                components = email.Split(new char[] { '@' });
                // "a@b@c" splits into three parts and "abc" into one, so both are treated as
                // blocked.
                if (components.Length != 2)
                    return true;

                domain = "@" + components[1];
                domain = domain.Trim();

                if (QlmWebService.Properties.Settings.Default.genericEmailProviders != null)
                {
                    foreach (var email_service in QlmWebService.Properties.Settings.Default.genericEmailProviders)
                    {
                        if (!string.IsNullOrEmpty(email_service))
                        {
                            // strip all white space from domains before comparing

                            if (SysUtils.StringsEqual(domain.Trim(), email_service.Trim()))
                            {
                                LogEvent(qlmContext, Properties.Resources.RestService, 9675, QlmLicenseLib.QlmEventType.Information, GetResource("BannedEmailServiceMessage"), string.Empty, GetResource("EmailWhiteListedWarning", email, email_service));
                                return true;
                            }
                        }
                    }
                }

                // The banned list is checked only after no generic entry matched; both lists
                // block, and they differ only in the event logged, 9675 for generic and 9680 for
                // banned.
                if (QlmWebService.Properties.Settings.Default.bannedEmailProviders != null)
                {
                    foreach (var email_service in QlmWebService.Properties.Settings.Default.bannedEmailProviders)
                    {
                        if (!string.IsNullOrEmpty(email_service))
                        {
                            if (SysUtils.StringsEqual(domain, email_service.Trim()))
                            {
                                LogEvent(qlmContext, Properties.Resources.RestService, 9680, QlmLicenseLib.QlmEventType.Information, GetResource("BannedEmailServiceMessage"), string.Empty, GetResource("EmailBlackListedWarning", email, email_service));
                                return true;
                            }
                        }
                    }
                }

                return false;
            }

            catch (Exception ex)
            {
                LogEvent(qlmContext, Properties.Resources.RestService, 9565, QlmLicenseLib.QlmEventType.Error, GetResource("VerifyEmailErrorMessage"), string.Empty, SysUtils.GetExceptionMessage(ex));
				// An unexpected failure counts as blocked rather than allowed.
				return true;
			}

        }

		/// <summary>
		/// An empty org domain means none was given and is not blocked. Each ';'-separated entry
		/// has '*' removed and is trimmed. A generic entry blocks when it ends with that domain or
		/// equals it after '@' and '*' are stripped.
		/// </summary>
		internal static bool IsBlockedOrgDomain(QlmServerHelper.QlmContext qlmContext, string orgDomain)
		{
			string[] splitterDomains;
			string domain;
			string servicerToMatch = null;

			if (string.IsNullOrEmpty(orgDomain))
				return false;

			try
			{
				// the user of the org domain may list multiple domains, so we need to test each one
				splitterDomains = orgDomain.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries); 

				if (QlmWebService.Properties.Settings.Default.genericEmailProviders != null)
				foreach (var server in QlmWebService.Properties.Settings.Default.genericEmailProviders)
				{
					foreach (var split in splitterDomains)
					{
						domain = split.Replace("*", "").Trim();

						// An entry made only of '*' or spaces becomes empty and is skipped;
						// EndsWith with an empty string is always true, so it would otherwise
						// block against every provider.
						if (domain.Length == 0)
							continue;

						// For example "*.example.com" becomes ".example.com", which the entry
						// "@mail.example.com" ends with. The string EndsWith and Equals calls used
						// here are case-sensitive.
						if (server.EndsWith(domain))
						{
							return true;
						}

						servicerToMatch = server.Replace("@", "").Replace("*", "").Trim();

						if (domain.Equals(servicerToMatch))
						{
							return true;
						}
					}
				}

				if (QlmWebService.Properties.Settings.Default.bannedEmailProviders != null)
				foreach (var server in QlmWebService.Properties.Settings.Default.bannedEmailProviders)
				{
					foreach (var split in splitterDomains)
					{
						// The banned list is matched by suffix only.
						domain = split.Replace("*", "").Trim();

						if (domain.Length == 0)
							continue;

						if (server.EndsWith(domain))
						{
							return true;
						}
					}
				}

				return false;
			}

			catch (Exception ex)
			{
				// As with the e-mail check, an exception is logged and the domain is reported as
				// blocked.
				LogEvent(qlmContext, Resources.LicenseKey, 9685, QlmLicenseLib.QlmEventType.Error, GetResource("VerifyEmailErrorMessage"), string.Empty, SysUtils.GetExceptionMessage(ex));
				return true;
			}
		}

		/// <summary>
		/// A few rules to enforce when checkout is not allowed
		///
		/// 1.	Duration cannot be -1 (undetermined) when no expiry date is given
		/// </summary>
		private static bool IsLicenseExpiryValid(QlmServerHelper.QlmContext qlmContext, QlmAspService.ELicenseModel licenseModel, DateTime expiryDate, int duration)
		{
			// Undefined or -1 license models skip every rule and pass.
			if (licenseModel == QlmAspService.ELicenseModel.Undefined || licenseModel == (QlmAspService.ELicenseModel)(-1))
				return true;

			// When the server allows checkout, no expiry rule applies and the method returns true.
			bool allowCheckout = GetServerProperty(qlmContext, QlmLicenseLib.QlmConstants.LS_PROP_ALLOWCHECKOUT, QlmLicenseLib.QlmConstants.LS_ALLOWCHECKOUT_DEFAULTVALUE, false);

			if (!allowCheckout)
			{
				// A permanent model is invalid if an expiry date is set (anything other than
				// MinAspValue) or the duration is positive; a duration of 0 or -1 passes.
				if (QlmLicenseLib.QlmLicense.IsLicenseModelPermanentLicense(licenseModel))
				{
					// Neither expiry date nor duration may be specified
					if (expiryDate != IsUtils.IsDate.MinAspValue || duration > 0)
					{
						return false;
					}
				}

				else
				{
					// Expiry date OR duration must be specified
					if (expiryDate == IsUtils.IsDate.MinAspValue && duration == -1)
					{
						// For a non-permanent model this fails only when both are missing: no
						// expiry date and a duration of exactly -1. A duration of 0 with no date
						// still passes.
						return false;
					}
				}
			}

			return true;
		}
	}
}
