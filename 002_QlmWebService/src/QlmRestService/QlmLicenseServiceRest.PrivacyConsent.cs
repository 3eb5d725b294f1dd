/*
 * Handles three HTTP-facing jobs for the license service: renewing maintenance plans reported by
 * an e-commerce provider, collecting analytics fields from a request, and recording a customer's
 * privacy consent. RenewMaintenancePlan parses request arguments into a hashtable and obtains a
 * provider. It runs caller, authentication, HMAC and extension checks, then resolves which
 * activation keys to renew. For each key it validates the license and calls
 * _RenewMaintenancePlanEx, writing every result through the provider between WriteStart and
 * WriteEnd. ExtractAnalyticsArguments reads query values and fills a missing activation or
 * computer key from the installs table. UpdatePrivacyConsentHttp checks that the email belongs to
 * the activation key, then passes the encrypted email to UpdatePrivacyConsent, which builds the
 * result text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Principal;
using System.ServiceModel;
using Microsoft.AspNetCore.Http;
using IsUtils;
using QlmWebService.Model.Platform;
using QlmLicenseLib;
using QlmWebService;
using QlmWebService.Model.REST_Application;
using QlmWebService.Model.REST_Ca;
using QlmWebService.Model.REST_Dcs;
using QlmWebService.Model.REST_General;
using QlmWebService.Model.REST_reports;
using QlmWebService.Model.REST_Users;
using QlmWebService.Model.SOAP;
using QlmServerHelper;
using QlmServerUtils;
using CalneLio;
using Brilanor;
using RestCS;

namespace QlmRestService
{
	public partial class QlmLicenseServiceRest
	{
		#region RenewMaintenance

		/// <summary>
		/// Renews one or more maintenance plans and returns nothing; all output goes through the
		/// provider. When ep is null, a provider is built from the commerce provider name found in
		/// the request or the server default. Entries in nvc are merged into the parsed URL
		/// arguments. Exceptions thrown after parsing are caught, logged and written to the
		/// provider as plain messages.
		/// </summary>
		public static void RenewMaintenancePlan(QlmContext qlmContext, ECommerceProvider ep, NameValueCollection nvc)
		{
			// These are declared up front and given starting values just before ExtractArguments,
			// which receives most of them by ref.
			int productManagerId, laUserId, maintenanceNumberOfDays;
			string qlmVersion;
			int[] upgradeableProducts;
			string maintenancePlanNumber, extraCustomData1;
			bool exactMMData;
			ILicenseInfo li1;
			string renewalMessage;

			HttpContext httpContext = QlmContext.GetCurrentContext(qlmContext);
			string renewMaintenancePlanResponse = String.Empty;
			string errorReport = String.Empty;

			// The date format comes from a server property, falling back to the settings default,
			// and is used by both URL parsers and ExtractArguments to read date arguments.
			String dateFormat = GetServerProperty(qlmContext, StringTable.GetResourceString(82000), QlmWebService.Properties.Settings.Default.dateFormat);

			// When CheckLicense fails, the method returns before any logging, and no provider
			// output is written.
			if (CheckLicense(null, out errorReport) == false)
				return;

			try
			{
				LogEvent(qlmContext, StringTable.GetResourceString(81974), 650, QlmEventType.Information, StringTable.GetResourceString(81948), "", StringTable.GetResourceString(82092));
				LogContextData(qlmContext);

				String authenticateMessage = String.Empty;
				string queryStr = String.Empty;

				// ParseUrl also fills queryStr, which is only used to log the raw query when
				// parsing yields no table.
				Hashtable argumentsHashtable = QlmProvider.ParseUrl(httpContext, dateFormat, ref queryStr);
				if (nvc != null)
					QlmProvider.TransferNvcToHashtable(nvc, argumentsHashtable);

				if (argumentsHashtable == null)
				{
					String qlmMessage = StringTable.GetResourceString(82061) + queryStr;
					LogEvent(qlmContext, StringTable.GetResourceString(81974), 1030, QlmEventType.Error, StringTable.GetResourceString(82082), "", qlmMessage);
					return;
				}

				// The provider name from the request wins, and the configured default is used only
				// when the argument is absent or empty.
				String commerceProvider = String.Empty;
				if (argumentsHashtable.ContainsKey(StringTable.GetResourceString(83824)))
					commerceProvider = Convert.ToString(argumentsHashtable[StringTable.GetResourceString(83824)]);
				if (IsString.IsNullOrEmpty(commerceProvider))
					commerceProvider = GetDefaultCommerceProvider(qlmContext);

				// A provider passed in by the caller is reused as is; only a missing one is
				// created here.
				if (ep == null)
				{
					QlmProviderCreator pc = new QlmProviderCreator();
					ep = pc.GetECommerceProvider(qlmContext, httpContext, commerceProvider, QlmWebService.Global.RefreshExtensions);
				}
				ep.HttpApiVersion = GetHttpApiVersion(qlmContext);
				ep.WriteResponse = true;
				// ActivationKey is cleared because the renewal loop appends each renewed key to
				// it, so a leftover value would end up in front of this request's keys.
				ep.ActivationKey = String.Empty;
                
				// Sets a static level on QlmDbUtils, so it applies to every later call into that
				// class, not only to this request.
				QlmDbUtils.loggingLevel = LoggingLevel;

				// This server property acts as an on/off switch for the method and defaults to
				// true; when it is off, the thrown exception lands in the catch below and its text
				// is written to the provider.
				if (!GetServerProperty(qlmContext, StringTable.GetResourceString(83544), true))
					throw new Exception(StringTable.GetResourceString(83522));

				String callerErrorMessage;
				// Rejects the request based on the remote IP address before any provider parsing
				// or authentication takes place.
				if (!IsCallerAllowed(qlmContext, GetRemoteIpAddress(qlmContext), StringTable.GetResourceString(82082), StringTable.GetResourceString(83476), StringTable.GetResourceString(83467), out callerErrorMessage))
					throw new Exception(callerErrorMessage);

				// The provider parses the URL in its own way, using the same argument table.
				ep.ParseUrl(httpContext, argumentsHashtable, ref queryStr);

				String maintenancePlanKey = String.Empty;
				// The plan key is optional; when present, it passes through ResolveConfigValue
				// before use.
				if (argumentsHashtable.ContainsKey(StringTable.GetResourceString(83688)))
				{
					Object oMaintenancePlanKey = argumentsHashtable[StringTable.GetResourceString(83688)];
					if (oMaintenancePlanKey != null)
					{
						maintenancePlanKey = Convert.ToString(oMaintenancePlanKey);
						maintenancePlanKey = ResolveConfigValue(maintenancePlanKey);
					}
				}

				// Opens the provider's response. Every later write, including the error paths and
				// early returns, falls between this and the WriteEnd in the finally block.
				ep.WriteStart(ECommerceProvider.EWriteType.RenewMaintenance);

				ep.SetPropertiesFromHashtable(argumentsHashtable);

				// Quantity is logged here and again after the explicit quantity override further
				// down, so the two entries show any change that override made.
				LogEvent(qlmContext, StringTable.GetResourceString(81974), 11140, QlmEventType.Debug, StringTable.GetResourceString(82082), "", $"{StringTable.GetResourceString(83679)}{ep.Quantity}");

				// A failed authentication writes its message and returns; the finally block still
				// closes the response.
				if (!ep.AuthenticateUser(true, ref authenticateMessage))
				{
					ep.WriteMessage(authenticateMessage);
					LogEvent(qlmContext, StringTable.GetResourceString(81974), 20, QlmEventType.Error, StringTable.GetResourceString(82082), "", StringTable.GetResourceString(83649) + authenticateMessage);
					return;
				}

				LogEvent(qlmContext, StringTable.GetResourceString(81974), 21, QlmEventType.Information, StringTable.GetResourceString(82082), "", authenticateMessage);

				// HMAC validation runs only for methods that appear in the configured list; a
				// failure writes error code 8 and is also thrown, which adds a second message
				// through the catch.
				if (IsMethodListed(qlmContext, StringTable.GetResourceString(82082)))
				{
					String validateQlmServerErrorMessage;
					if (!ValidateHmacRequest(qlmContext, ep, out validateQlmServerErrorMessage))
					{
						ep.WriteError(validateQlmServerErrorMessage, 8);

						LogEvent(qlmContext, StringTable.GetResourceString(81974), 11010, QlmEventType.Error, StringTable.GetResourceString(82082), "", validateQlmServerErrorMessage);
						throw new Exception(validateQlmServerErrorMessage);
					}
				}

				// validate call is coming from a QLM extension
				String validateQlmExtensionLicenseErrorMessage;
				if (!ValidateQlmExtensionLicenseInHttpMethod(qlmContext, ep, httpContext, commerceProvider, out validateQlmExtensionLicenseErrorMessage))
				{
					throw new Exception(validateQlmExtensionLicenseErrorMessage);
				}

				// An invalid key is logged and cleared, so the request falls through to the order
				// and receipt lookup below instead of being rejected.
				if (!IsString.IsNullOrEmpty(maintenancePlanKey))
				{
					if (!IsActivationKeyValid(maintenancePlanKey))
					{
						LogEvent(qlmContext, StringTable.GetResourceString(81974), 2225, QlmEventType.Error, StringTable.GetResourceString(82082), "", 
							String.Format(StringTable.GetResourceString(83249), maintenancePlanKey));
						maintenancePlanKey = String.Empty;
					}
				}

				List<String> activationKeys = null;

				if (IsString.IsNullOrEmpty(maintenancePlanKey))
				{
					// no maintenance plan was provided. Look up the keys of the order and fall back to the receipt id
					// for processors that do not support order lookups
					int maintenanceProductIndex = GetHashInt(argumentsHashtable, StringTable.GetResourceString(83367));
					// The product index, product ID and configuration name narrow which keys of
					// the order or receipt count as maintenance plans.
					String maintenanceProductId = GetHashString(argumentsHashtable, StringTable.GetResourceString(84115), "");
					String maintenanceConfigurationName = GetHashString(argumentsHashtable, StringTable.GetResourceString(97130), "");

					// The order lookup is tried first, and the receipt lookup runs only when that
					// returns null or an empty list.
					activationKeys = FilterActivationKeysByOrder(qlmContext, ep.OrderID, maintenanceProductIndex, maintenanceProductId, maintenanceConfigurationName, false, false);
					if (activationKeys == null || activationKeys.Count == 0)
					{
						activationKeys = GetActivationKeysFromReceiptID(qlmContext, ep.ReceiptID, maintenanceProductIndex, maintenanceProductId, maintenanceConfigurationName);
					}

					// The first key found stands in as maintenancePlanKey, which is used in the
					// following log entry and in the product-not-found message.
					if (activationKeys != null && activationKeys.Count > 0)
						maintenancePlanKey = activationKeys[0];
				}
				else
				{
					// only one maintenance plan was provided
					activationKeys = new List<string>(1);
					activationKeys.Add(maintenancePlanKey);
				}

				LogEvent(qlmContext, StringTable.GetResourceString(81974), 1895, QlmEventType.Information, StringTable.GetResourceString(82082), "", String.Format(StringTable.GetResourceString(96914), activationKeys.Count, maintenancePlanKey));

				// Sentinel values seeded before ExtractArguments. Because every argument is passed
				// by ref, the provider may overwrite any of them, and qlmVersion starts from the
				// server's version.
				productManagerId = -1;
				laUserId = -1;
				maintenanceNumberOfDays = -1;
				qlmVersion = GetServerQlmVersion(qlmContext);
				upgradeableProducts = null;
				maintenancePlanNumber = String.Empty;
				extraCustomData1 = String.Empty;
				exactMMData = true;
				ep.ExtractArguments(httpContext, dateFormat, ref productManagerId, ref laUserId, ref maintenanceNumberOfDays, ref commerceProvider,
					ref qlmVersion, ref upgradeableProducts, ref maintenancePlanNumber, ref extraCustomData1, ref exactMMData);

				// An explicit quantity argument replaces ep.Quantity only when it is positive, and
				// it is passed through the provider's GetQuantity first.
				if (argumentsHashtable.ContainsKey(StringTable.GetResourceString(96547)))
				{
					int quantity = (int)argumentsHashtable[StringTable.GetResourceString(96547)];
					if (quantity > 0)
						ep.Quantity = ep.GetQuantity(quantity);
				}

				LogEvent(qlmContext, StringTable.GetResourceString(81974), 11145, QlmEventType.Debug, StringTable.GetResourceString(82082), "", $"{StringTable.GetResourceString(83679)}{ep.Quantity}");

				// DateTime.MinValue means no start date was supplied; if the stored value cannot
				// be cast, the empty catch keeps MinValue, and each key then uses its computed
				// date.
				DateTime maintenancePeriodStartingDate = DateTime.MinValue;
				if (argumentsHashtable.ContainsKey(StringTable.GetResourceString(96478)))
				{
					try
					{
						maintenancePeriodStartingDate = (DateTime)argumentsHashtable[StringTable.GetResourceString(96478)];
					}
					catch
					{
					}
				}

				// Each key is handled in turn. A key with no product is skipped with a message,
				// but a validation failure or quantity mismatch returns at once, so keys after it
				// are not processed while keys before it stay renewed.
				foreach (String activationKey in activationKeys)
				{
					// A fresh license object per key, since FindProduct and ValidateLicense work
					// on it and its NumberOfLicenses and ParseResults are read afterwards.
					QlmLicense qlmLicense1 = new QlmLicense(false, String.Empty, String.Empty, String.Empty, false);
                    
					qlmLicense1.EnableMultibyte = QlmWebService.Properties.Settings.Default.enableMultiByte;

					QlmProduct product = QlmDbUtils.FindProduct(qlmContext, GetProductMgr(qlmContext), activationKey, String.Empty, qlmLicense1);
					if (product == null)
					{
						String message1 = String.Format(GetResource(StringTable.GetResourceString(96434)), maintenancePlanKey);
						LogEvent(qlmContext, StringTable.GetResourceString(81974), 1065, QlmEventType.Error, StringTable.GetResourceString(82082), "", message1);
						ep.WriteMessage(message1);
						continue;
					}

					errorReport = String.Empty; 
					ELicenseStatus eLicenseStatus;
					if (!product.ValidateLicense(qlmLicense1, activationKey, String.Empty, ref errorReport, out eLicenseStatus))
					{
						String message = String.Format(GetResource(StringTable.GetResourceString(90925)), activationKey, errorReport);
						LogEvent(qlmContext, StringTable.GetResourceString(81974), 1070, QlmEventType.Error, StringTable.GetResourceString(82082), "", message);
						ep.WriteMessage(message);
						return;
					}

					// For example, a license for 5 seats renewed with a quantity of 3 is rejected
					// unless the provider allows a mismatch, while 3 seats with a quantity of 5
					// passes.
					if (!ep.AllowQuantityMismatch && qlmLicense1.NumberOfLicenses > ep.Quantity)
					{
						String message = String.Format(GetResource(StringTable.GetResourceString(91873)), activationKey, qlmLicense1.NumberOfLicenses, ep.Quantity);
						LogEvent(qlmContext, StringTable.GetResourceString(81974), 1075, QlmEventType.Error, StringTable.GetResourceString(82082), "", message);
						ep.WriteMessage(message);
						return;
					}

					// The period starts from a server property and can be overridden by a request
					// argument. A value that fails to convert keeps the server value. It is
					// re-read for every key.
					int maintenancePlanPeriodInDays = GetServerProperty(qlmContext, StringTable.GetResourceString(92580), QlmWebService.Properties.Settings.Default.maintenancePlanPeriodInDays);
					if (argumentsHashtable.ContainsKey(StringTable.GetResourceString(170777)))
					{
						try
						{
							maintenancePlanPeriodInDays = Convert.ToInt32(argumentsHashtable[StringTable.GetResourceString(170777)]);
						}
						catch
						{ }
					}

					DateTime renewalStartingDate;
					// Without an explicit start date, each key gets its own date from
					// CalculateMaintenanceExpiry using the period; an explicit date is used
					// unchanged for every key.
					if (maintenancePeriodStartingDate == DateTime.MinValue)
					{
						renewalStartingDate = CalculateMaintenanceExpiry(qlmContext, activationKey, maintenancePlanPeriodInDays);
					}
					else
					{
						renewalStartingDate = maintenancePeriodStartingDate;
					}
					
					// Builds the list of renewed keys joined by a separator resource; for keys A
					// then B the result is A, separator, B.
					if (IsString.IsNullOrEmpty(ep.ActivationKey))
						ep.ActivationKey = activationKey;
					else
						ep.ActivationKey = ep.ActivationKey + StringTable.GetResourceString(170936) + activationKey;

					// The key is encrypted with the admin encryption key before being passed,
					// together with the receipt ID and start date, to _RenewMaintenancePlanEx.
					String encryptedMaintenancePlanNumber = QlmApp.EncryptData(activationKey, GetAdminEncryptionKey());
					_RenewMaintenancePlanEx(qlmContext, encryptedMaintenancePlanNumber, ep.ReceiptID, renewalStartingDate, out renewMaintenancePlanResponse);

					LogEvent(qlmContext, StringTable.GetResourceString(81974), 2470, QlmEventType.Information, StringTable.GetResourceString(82082), "", renewMaintenancePlanResponse);

					li1 = new LicenseInfo();
					renewalMessage = String.Empty;
					// ParseResults pulls a readable message out of the raw response, and that
					// message is what the provider writes for this key.
					qlmLicense1.ParseResults(renewMaintenancePlanResponse, ref li1, ref renewalMessage);

					ep.WriteMaintenanceRenewalResponse(activationKey, renewalMessage);
					LogEvent(qlmContext, StringTable.GetResourceString(81974), 2465, QlmEventType.Information, StringTable.GetResourceString(82082), "", renewalMessage);

				}

			}
			catch (Exception exc)
			{
				// The log gets the message plus the serialized exception, while the provider
				// receives only exc.Message.
				LogEvent(qlmContext, StringTable.GetResourceString(81974), 37, QlmEventType.Error, StringTable.GetResourceString(82082), "", exc.Message + StringTable.GetResourceString(170607) + ExceptionToXMLString(exc));

				if (ep != null)
					ep.WriteMessage(exc.Message);
			}
			finally
			{
				// Closes the provider response whenever a provider exists, including after early
				// returns.
				if (ep != null)
					ep.WriteEnd();

				LogEvent(qlmContext, StringTable.GetResourceString(81974), 655, QlmEventType.Information, StringTable.GetResourceString(82082), "", StringTable.GetResourceString(170575));
			}
		}
		#endregion

        #region Analytics

        /// <summary>
        /// Builds an AnalyticsInfo from the is_* query parameters. Trial and the version numbers
        /// are set only when their text parses, so a value like is_majorversion=abc leaves
        /// MajorVersion at the AnalyticsInfo default. Any exception is logged, and the partly
        /// filled object is still returned.
        /// </summary>
        private static AnalyticsInfo ExtractAnalyticsArguments(QlmContext qlmContext)
        {
            AnalyticsInfo analytics = new AnalyticsInfo();

            HttpContext httpContext = qlmContext.HttpContext;

            try
            {
                analytics.SwVersion = RequestQueryString(httpContext.Request, "is_swversion");
                analytics.OsVersion = RequestQueryString(httpContext.Request, "is_osversion");
                analytics.ComputerName = RequestQueryString(httpContext.Request, "is_computerName");
                analytics.ComputerID = RequestQueryString(httpContext.Request, "is_computerID");
                analytics.ActivationKey = RequestQueryString(httpContext.Request, "is_avkey");
                analytics.ComputerKey = RequestQueryString(httpContext.Request, "is_pckey");

                var trialVal = false;
                if (Boolean.TryParse(RequestQueryString(httpContext.Request, "is_trial"), out trialVal))
                {
                    analytics.Trial = trialVal;
                }

                analytics.ProductName = RequestQueryString(httpContext.Request, "is_productname");

                var majorVersionVal = -1;
                if (Int32.TryParse(RequestQueryString(httpContext.Request, "is_majorversion"), out majorVersionVal))
                {
                    analytics.MajorVersion = majorVersionVal;
                }

                var minorVersionVal = -1;
                if (Int32.TryParse(RequestQueryString(httpContext.Request, "is_minorversion"), out minorVersionVal))
                {
                    analytics.MinorVersion = minorVersionVal;
                }

                analytics.CustomData1 = RequestQueryString(httpContext.Request, "is_customdata1", true);
                analytics.CustomData2 = RequestQueryString(httpContext.Request, "is_customdata2", true);
                analytics.CustomData3 = RequestQueryString(httpContext.Request, "is_customdata3", true);
                analytics.InstallID = RequestQueryString(httpContext.Request, "is_installid");

                // Get activation key and pckey from database if not passed in the request
                RetrieveAndSetMissingAnalyticsFields(qlmContext, analytics);
            }
            catch (Exception exc)
            {
                LogEvent(qlmContext, "QlmRestApi", 9275, QlmEventType.Error, "ExtractAnalyticsArguments", "", exc.Message);
            }

            return analytics;
        }

        /// <summary>
        /// Looks up the installs table by InstallID only when the activation key or computer key is
        /// missing. It fills only the empty fields from the first row, never overwriting values
        /// that came with the request, and skips null columns. Errors are logged and swallowed.
        /// </summary>
        private static void RetrieveAndSetMissingAnalyticsFields(QlmContext qlmContext, AnalyticsInfo analytics)
        {
            try
            {
                if (String.IsNullOrEmpty(analytics.ActivationKey) || String.IsNullOrEmpty(analytics.ComputerKey))
                {
                    var adapter = new AnalyticsInstallsDsTableAdapters.AnalyticsInstallsTableAdapter();
                    adapter.Connection.ConnectionString = GetConnectionString();
                    var installsDt = adapter.GetInstallInfo(analytics.InstallID);
                    if (installsDt != null)
                    {
                        if (installsDt.Rows.Count > 0)
                        {
                            var row = installsDt.Rows[0];
                            if (String.IsNullOrEmpty(analytics.ActivationKey) && !row.IsNull("ActivationKey"))
                            {
                                analytics.ActivationKey = row["ActivationKey"].ToString();
                            }
                            if (String.IsNullOrEmpty(analytics.ComputerKey) && !row.IsNull("ComputerKey"))
                            {
                                analytics.ComputerKey = row["ComputerKey"].ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                LogEvent(qlmContext, "QlmRestApi", 9440, QlmEventType.Error, "RetrieveAndSetMissingAnalyticsFields", "", exc.Message);
            }
        }

        #endregion

        #region Privacy


        /// <summary>
        /// Validation failures set errMsg and return, and the finally block writes errMsg, so every
        /// early exit shares one response path. Exceptions are only logged, so no body is written
        /// for them unless errMsg was already set.
        /// </summary>
        public static void UpdatePrivacyConsentHttp(QlmContext qlmContext)
        {
            HttpContext httpContext = qlmContext.HttpContext;
            string updatePrivacyConsentResponse = string.Empty;
            string errMsg = string.Empty;

            try
            {
                LogEvent(qlmContext, StringTable.GetResourceString(187978), 8950, QlmEventType.Information, StringTable.GetResourceString(187957), "", StringTable.GetResourceString(187852));

                LogContextData(qlmContext);

                string eCustomerEmail = RequestQueryString(httpContext.Request, StringTable.GetResourceString(181990));
                // Strip is applied both here and to each stored email below, so the comparison is
                // made on equally normalized text.
                eCustomerEmail = IStrings.Strip(eCustomerEmail);

                if (IsString.IsNullOrEmpty(eCustomerEmail))
                {
                    errMsg = StringTable.GetResourceString(181958);
                    LogEvent(qlmContext, StringTable.GetResourceString(187978), 8955, QlmEventType.Error, StringTable.GetResourceString(187957), "", errMsg);
                    return;
                }

                string activationKey = RequestQueryString(httpContext.Request, StringTable.GetResourceString(194522));
                activationKey = IStrings.Strip(activationKey);
                // After stripping, every occurrence of a resource-defined substring is removed
                // from the key before lookup.
                activationKey = IStrings.Replace(activationKey, StringTable.GetResourceString(194493), "");

                if (IsString.IsNullOrEmpty(activationKey))
                {
                    errMsg = StringTable.GetResourceString(194145);
                    LogEvent(qlmContext, StringTable.GetResourceString(187978), 8956, QlmEventType.Error, StringTable.GetResourceString(187957), "", errMsg);
                    return;
                }

                // validate that the received email is registered for the license
                CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter table = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
                table.Connection.ConnectionString = GetConnectionString();
                CalneLio.LicenseInfoDs.qryLicenseInfoDataTable dt = table.GetLicenseInfo(activationKey);
                bool customerEmailFound = false;
                // The email check passes if any row for the key has a non-null email equal to the
                // request email, ignoring case; the first match ends the loop.
                if (dt.Rows.Count > 0)
                {
                    foreach (CalneLio.LicenseInfoDs.qryLicenseInfoRow row in dt.Rows)
                    {
                        if (!row.IsEmailNull())
                        {
                            if (String.Compare(eCustomerEmail, IStrings.Strip(row.Email), true) == 0)
                            {
                                customerEmailFound = true;
                                if (customerEmailFound)
                                    break;
                            }
                        }
                    }
                }
                if (!customerEmailFound)
                {
                    // The client message names only the email, while the log entry also records
                    // the activation key.
                    errMsg = String.Format(StringTable.GetResourceString(194077), eCustomerEmail);

                    LogEvent(qlmContext, StringTable.GetResourceString(187978), 8956, QlmEventType.Error, StringTable.GetResourceString(187957), "", String.Format(StringTable.GetResourceString(194249), eCustomerEmail, activationKey));

                    return;
                }

                // When the consent parameter is absent, a default resource value is used; it is
                // then converted through ConvertToIsBool and cast to bool.
                var strNvc = RequestQueryString(httpContext.Request, StringTable.GetResourceString(196208));
                if (IsString.IsNullOrEmpty(strNvc))
                {
                    strNvc = StringTable.GetResourceString(196189);
                }
                var privacyConsent = (Boolean)IsUtils.IsBool.ConvertToIsBool(strNvc);

                // The email is encrypted with the communication key because UpdatePrivacyConsent
                // validates it with ValidateRequest using that same key.
                String eCustomerEmailEncrypted = QlmApp.EncryptData(eCustomerEmail, GetCommunicationEncryptionKey());
                UpdatePrivacyConsent(qlmContext, eCustomerEmailEncrypted, privacyConsent, out updatePrivacyConsentResponse);

                // Parsing is optional. A missing or unconvertible value leaves parseResponse
                // false, and the raw response text is written instead.
                bool parseResponse = false;
                string strParseResponse = RequestQueryString(httpContext.Request, StringTable.GetResourceString(196175));
                if (!IsString.IsNullOrEmpty(strParseResponse))
                {
                    try
                    {
                        parseResponse = (Boolean)IsUtils.IsBool.ConvertToIsBool(strParseResponse);
                    }
                    catch
                    {
                    }
                }

                // In parsed mode, only the extracted message is written back, not the full
                // response.
                if (parseResponse)
                {
                    QlmLicense qlmLicense = new QlmLicense(false, String.Empty, String.Empty, String.Empty, false);
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    string message = String.Empty;
                    qlmLicense.ParseResults(updatePrivacyConsentResponse, ref licenseInfo, ref message);
                    HttpContextWrite(httpContext, message);
                    return;
                }

                HttpContextWrite(httpContext, updatePrivacyConsentResponse);
            }
            catch (Exception exc)
            {
                LogEvent(qlmContext, StringTable.GetResourceString(187978), 8960, QlmEventType.Error, StringTable.GetResourceString(187957), "", exc.Message);
            }
            finally
            {
                LogEvent(qlmContext, StringTable.GetResourceString(187978), 8965, QlmEventType.Information, StringTable.GetResourceString(187957), "", StringTable.GetResourceString(188459));

                if (!IsString.IsNullOrEmpty(errMsg))
                {
                    HttpContextWrite(httpContext, errMsg);
                }
            }
        }


        /// <summary>
        /// ValidateRequest checks the encrypted email and supplies the corporate name. The consent
        /// flag and the current local time are then written for that name. result is assigned in
        /// the finally block, so the out value is set on every path, including the early return
        /// after a failed validation.
        /// </summary>
        public static void UpdatePrivacyConsent(QlmContext qlmContext, string eCustomerEmail, bool privacyConsent, out string result)
        {
            int rowsAffected;
            IsResult isResult = new IsResult();
            String corporateName = String.Empty;

            try
            {
                #region Validate input params

                isResult.WriteStartElement(StringTable.GetResourceString(191271));

                String validateRequestException = String.Empty;
                EServerErrorCode errorCode;
                if (ValidateRequest(qlmContext, eCustomerEmail, GetCommunicationEncryptionKey(), StringTable.GetResourceString(192388), ref corporateName, ref validateRequestException, out errorCode) == false)
                {
                    isResult.WriteError(validateRequestException, (int)errorCode);
                    return;
                }
                #endregion

                #region Update the privacy consent

                CalneLio.CustomersDsTableAdapters.CustomersTableAdapter dsa = new CalneLio.CustomersDsTableAdapters.CustomersTableAdapter();
                ((System.Data.Common.DbConnection)(dsa.Connection)).ConnectionString = GetConnectionString();

                rowsAffected = dsa.UpdatePrivacyConsent(privacyConsent, DateTime.Now, corporateName);

                // Zero updated rows produces error 1900. On success, an audit entry is recorded,
                // using a server property that defaults to 3 and the calling user.
                if (rowsAffected <= 0)
                {
                    String message = String.Format(GetResource(StringTable.GetResourceString(192187)), corporateName);
                    isResult.WriteError(message, 1900);
                }
                else
                {
                    isResult.WriteResult(String.Format(GetResource(StringTable.GetResourceString(192107)), corporateName));
                    QlmAuditTrailMgr.LogPrivacyConsent(qlmContext, corporateName, privacyConsent, GetServerProperty(qlmContext, StringTable.GetResourceString(192057), 3), GetCallingUser(qlmContext));
                }

                #endregion

            }
            catch (Exception exc)
            {
                // The same message is used for both the error result (code 3000) and the log, and
                // the log also appends exc.Message.
                String message = String.Format(GetResource(StringTable.GetResourceString(192187)), corporateName);

                isResult.WriteError(exc, message, 3000);

                LogEvent(qlmContext, StringTable.GetResourceString(192136), 5275, QlmEventType.Error, StringTable.GetResourceString(192388), "", message + exc.Message);
            }
            finally
            {
                // Closing the element here keeps the result well formed whether the code above
                // returned early, succeeded or threw.
                isResult.WriteFullEndElement();
                result = isResult.GetResult();
            }
        }


        #endregion
    }


}
