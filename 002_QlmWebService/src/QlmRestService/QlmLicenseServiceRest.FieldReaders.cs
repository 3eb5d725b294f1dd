/*
 * Reads typed values out of data readers, data rows and hashtables, turning nulls, missing values
 * and conversion failures into fixed defaults instead of exceptions. It also writes single-element
 * XML replies, picks encryption keys and the commerce provider from settings, and decides by name
 * whether an HTTP operation is enabled. Finally it matches organizations by domain and records
 * analytics installs, where three overloads feed one method that validates the request, builds an
 * AnalyticsInfo and always returns the XML result through its out parameter.
 */
using System;
using System.Resources;
using System.Collections;
using System.Xml;
using System.Linq;
using System.Data;

using Brilanor;
using QlmLicenseLib;
using QlmServerUtils;
using QlmServerHelper;
using CalneLio;
using QlmWebService.Model.SOAP;
using Microsoft.AspNetCore.Http;
using System.Data.Common;
using QlmWebService.Properties;
using IsUtils;

#pragma warning disable CA1822 // Mark members as static

using MiscPT = IsUtils.IsMiscPT;

namespace QlmRestService
{
	public partial class QlmLicenseServiceRest
	{
		// Data readers helper functions ____________________________________________________
		static DateTime GetDateTimeField(DbDataReader reader, string fieldName)
		{
			// DateTime.MinValue is returned when the field is empty or when reading or parsing
			// throws, so callers cannot tell these cases apart.
			DateTime result = DateTime.MinValue;
			try
			{
				string date = ReaderUtils.GetString(reader, fieldName).ToString();
				if(date.Length > 0)
					result = StringUtils.ToUtcDateTime(date);
			}
			catch{}
			return result;
		}
		internal static int GetIntField(DbDataReader reader, string fieldName, int defValue)
		{
			int value = defValue;
			try
			{
				// Any read or conversion failure leaves the caller's default, e.g. a value of
				// "abc" returns defValue unchanged.
				value = MiscUtils.ToInt32(ReaderUtils.GetString(reader, fieldName));
			}
			catch{}
			return value;
		}
		// Data row helper functions ____________________________________________________
		internal static DateTime? GetNullableDateField(DataRow drow, string key)
		{
			DateTime? value = null;
			try
			{
				// DateTime.MinValue: the archive's (MigrateLicenseKey's) mark of a date the key did not have
				if(!drow.IsNull(key) && (DateTime)DataRowUtils.GetValue(drow, key) != DateTime.MinValue)
					value = (DateTime?)DataRowUtils.GetValue(drow, key);
			}
			catch{}
			return value;
		}
		/// <summary>
		/// Unlike GetRowString, a DBNull column gives null here rather than an empty string.
		/// </summary>
		internal static string GetStringField(DataRow drow, string key)
		{
			string value = null;
			try
			{
				if(!drow.IsNull(key)) 
					value = (string)DataRowUtils.GetValue(drow, key);
			}
			catch{}
			return value;
		}
		/// <summary>
		/// A column holding a non-bool value fails the cast and returns defaultValue.
		/// </summary>
		internal static bool GetBoolField(DataRow drow, string key, bool defaultValue)
		{
			bool value = defaultValue;
			try
			{
				if(!drow.IsNull(key)) 
					value = (bool)DataRowUtils.GetValue(drow, key);
			}
			catch{}
			return value;
		}
		/// <summary>
		/// Maps any of the three IsDate minimum sentinels to null and passes every other date
		/// through unchanged.
		/// </summary>
		internal static DateTime? ToNullableDate(DateTime dt)
		{
			if(
				dt != IsDate.MinCOMValue &&
				dt != IsDate.MinSqlValue &&
				dt != IsDate.MinAspValue)
				return dt;
			return null;
		}
		/// <summary>
		/// WriteFullEndElement always writes an explicit closing tag, so an empty message still
		/// produces a start and end tag pair rather than a self-closing element.
		/// </summary>
		static void WriteErrorResponse(XmlWriter writer, string error)
		{
			writer.WriteStartElement(Resource1.ErrorNodeTag);
			writer.WriteValue(error);
			writer.WriteFullEndElement();
		}
		static void WriteResultResponse(XmlWriter writer, string result)
		{
			writer.WriteStartElement(Resource1.ResultNodeTag);
			writer.WriteValue(result);
			writer.WriteFullEndElement();
		}
		static void WriteExceptionResponse(XmlWriter writer, Exception ex)
		{
			writer.WriteStartElement(Resource1.ExceptionNodeTag);
			writer.WriteValue(ex.ToUserString());
			writer.WriteFullEndElement();
		}

		/// <summary>
		/// A missing key returns defaultValue; a present key holding null makes ToString throw, and
		/// the catch also gives defaultValue.
		/// </summary>
		internal static string GetHashString(Hashtable ht, string key, string defaultValue)
		{
			string val = defaultValue;
			try
			{
				if(ht.Contains(key))
					val = ht[key].ToString();
			}
			catch{}
			return val;
		}
		/// <summary>
		/// A missing key returns -1. A boxed int is unboxed directly; any other type fails the cast
		/// and falls to parsing its string form, e.g. the string "42" becomes 42.
		/// </summary>
		internal static int GetHashInt(Hashtable ht, string key)
		{
			int val = -1;
			try
			{
				if(ht.Contains(key))
					val = (int)ht[key];
			}
			catch
			{
				// Retries with the text form of the value, skipping empty strings so that they
				// keep -1.
				if(ht.Contains(key))
					try
					{
						string strVal = ht[key].ToString();
						if(MiscPT.IsNotNullOrEmptyString(strVal))
							val = MiscUtils.ToInt32(strVal);
					}
					catch{}
			}
			return val;
		}
		/// <summary>
		/// Follows the same two-step approach as GetHashInt: a direct unbox first, then parsing the
		/// string form, for example "true".
		/// </summary>
		internal static bool GetHashBool(Hashtable ht, string key, bool defaultValue)
		{
			bool val = defaultValue;
			try
			{
				if(ht.Contains(key))
					val = (bool)ht[key];
			}
			catch
			{
				if(ht.Contains(key))
					try
					{
						string strVal = ht[key].ToString();
						if(MiscPT.IsNotNullOrEmptyString(strVal))
							val = MiscUtils.ToBoolean(strVal);
					}
					catch{}
			}
			return val;
		}
		/// <summary>
		/// Any read or conversion failure returns false.
		/// </summary>
		internal static bool GetReaderBool(DbDataReader reader, string fieldName)
		{
			bool value = false;
			try
			{
				value = MiscUtils.ToBoolean(ReaderUtils.GetString(reader, fieldName));
			}
			catch{}
			return value;
		}

		/// <summary>
		/// The fallback is IsDate.MinSqlValue, not DateTime.MinValue, so ToNullableDate turns a
		/// missing date read here into null.
		/// </summary>
		internal static DateTime GetRowDateTime(DataRow drow, string fieldName)
		{
			DateTime value = IsDate.MinSqlValue;
			try
			{
				object val = DataRowUtils.GetValue(drow, fieldName);
				if(val != System.DBNull.Value)
					value = (DateTime)val;
			}
			catch{}
			return value;
		}
		internal static string GetRowString(DataRow drow, string fieldName)
		{
			string value = string.Empty;
			try
			{
				object val = DataRowUtils.GetValue(drow, fieldName);
				if(val != System.DBNull.Value)
					value = (string)val;
			}
			catch{}
			return value;
		}
		internal static int GetRowInt(DataRow drow, string fieldName)
		{
			return GetRowIntOrDefault(drow, fieldName, 0);
		}
		/// <summary>
		/// The cast requires a boxed int, so a column of another numeric type returns defaultValue.
		/// </summary>
		internal static int GetRowIntOrDefault(DataRow drow, string fieldName, int defaultValue)
		{
			int value = defaultValue;
			try
			{
				object val = DataRowUtils.GetValue(drow, fieldName);
				if(val != System.DBNull.Value)
					value = (int)val;
			}
			catch{}
			return value;
		}
		internal static string GetCustomerString(CustomersDs.CustomersRow row, string fieldName)
		{
			string value = string.Empty;
			try
			{
				object val = DataRowUtils.GetValue(row, fieldName);
				if(val != System.DBNull.Value)
					value = (string)val;
			}
			catch{}
			return value;
		}
		/// <summary>
		/// A null row or a DBNull column both give null, which lets callers tell "not set" apart
		/// from 0.
		/// </summary>
		internal static int? GetCustomerNullableInt(CustomersDs.CustomersRow row, string fieldName)
		{
			int? value = null;
			try
			{
				if(row != null && !row.IsNull(fieldName))
					value = (int)DataRowUtils.GetValue(row, fieldName);
			}
			catch{}
			return value;
		}

		/// <summary>
		/// An empty data key falls back to the admin key setting itself, not to
		/// GetAdminEncryptionKey, so it never reaches the communication key.
		/// </summary>
		public static string GetDataEncryptionKey()
		{
			if(!MiscPT.IsNotNullOrEmptyString(Settings.Default.dataEncryptionKey))
				return Settings.Default.adminEncryptionKey;
			return Settings.Default.dataEncryptionKey;
		}
		
		/// <summary>
		/// An empty admin key falls back to the communication key.
		/// </summary>
		public static string GetAdminEncryptionKey()
		{
			if(!MiscPT.IsNotNullOrEmptyString(Settings.Default.adminEncryptionKey))
				return Settings.Default.communicationEncryptionKey;
			return Settings.Default.adminEncryptionKey;
		}
		public static string GetCommunicationEncryptionKey()
		{
			return Settings.Default.communicationEncryptionKey;
		}
		/// <summary>
		/// Returns an empty string when no current context can be obtained, so callers always get a
		/// non-null value.
		/// </summary>
		internal static string GetClientIpAddress(QlmContext qlmContext)
		{
			if(QlmContext.GetCurrentContext(qlmContext) != null)
				return GetRemoteIpAddress(qlmContext);
			return string.Empty;
		}

		/// <summary>
		/// A non-empty custom-service property wins; otherwise the default-vendor property is read,
		/// with the configured default vendor passed as its fallback.
		/// </summary>
		public static string GetDefaultCommerceProvider(QlmContext qlmContext)
		{
			string defaultVendor = GetServerProperty(qlmContext, Resource1.ServerPropCustomServiceActive, string.Empty);
			if(!MiscPT.IsNotNullOrEmptyString(defaultVendor))
				defaultVendor = GetServerProperty(qlmContext, Resource1.ServerPropDefaultVendor, Settings.Default.defaultVendor);
			return defaultVendor;
		}

		/// <summary>
		/// Null or empty input gives an empty string; otherwise every occurrence of the resource
		/// cypher-key text is removed and the result is trimmed. If that throws, the key is
		/// returned as given.
		/// </summary>
		static string ResolveConfigValue(string key)
		{
			try
			{
				if(!MiscPT.IsNotNullOrEmptyString(key))
					return string.Empty;
				return key.Replace(Resource1.ProductCypherKey, "").Trim();
			}
			catch{}
			return key;
		}

		/// <summary>
		/// Dispatches on the length of the trimmed name, then in some cases on one character, and
		/// only then compares the full name. For example, "upgradeLicense" has 14 characters and
		/// starts with 'u', so its property is read. A null name, or any name with no matching
		/// branch, returns false.
		/// </summary>
		public static bool IsOperationEnabled(QlmContext qlmContext, string operation)
		{
			bool enabled = false;
			string operationToUse = StringUtils.Trim(operation);
			if(operationToUse != null)
			{
				switch(operationToUse.Length)
				{
					case 14:
						switch(operationToUse[0])
						{
							case 'u':
								if(operationToUse == "upgradeLicense")
									enabled = GetServerProperty(qlmContext, Resource1.ServerPropEnableUpgradeLicense, Settings.Default.enableUpgradeLicense);
								break;
							case 'r':
								if(operationToUse == "releaseKeyToken")
									enabled = GetServerProperty(qlmContext, Resource1.ServerPropEnableReleaseKey, Settings.Default.enableReleaseKeyHttp);
								break;
						}
						break;
					case 16:
						switch(operationToUse[3])
						{
							case 'a':
								if(operationToUse == "getActivationKey")
									enabled = GetServerProperty(qlmContext, Resource1.ServerPropEnableGetActivationKey, Settings.Default.enableGetActivationKey);
								break;
							case 'l':
								if(operationToUse == "getLatestVersion")
									enabled = GetServerProperty(qlmContext, Resource1.ServerPropEnableGetLatestVersion, Settings.Default.enableGetLatestVersionHttp);
								break;
						}
						break;
					case 21:
						switch(operationToUse[0])
						{
							case 'e':
								if(operationToUse == "exportLicenseSubscription")
									enabled = GetServerProperty(qlmContext, "exportLicenseSubscription", false);
								break;
							case 'u':
								if(operationToUse == "uploadLicenses")
									enabled = GetServerProperty(qlmContext, Resource1.ServerPropEnableUploadLicenses, false);
								break;
						}
						break;
					case 13:
						if(operationToUse == "registerAnalytic")
							enabled = GetServerProperty(qlmContext, Resource1.ServerPropEnableReleaseKey, Settings.Default.enableReleaseKeyHttp);
						break;
					case 24:
						if(operationToUse == "uploadLicenseGroups")
							enabled = GetServerProperty(qlmContext, Resource1.ServerPropEnableGetLatestVersion, Settings.Default.enableGetLatestVersionHttp);
						break;
					case 15:
						if(operationToUse == "uploadCustomers")
							enabled = GetServerProperty(qlmContext, Resource1.ServerPropEnableUploadCustomers, false);
						break;
					case 17:
						if(operationToUse == "getLicenseGroups")
							enabled = GetServerProperty(qlmContext, Resource1.ServerPropEnableRenewSubscription, Settings.Default.enableRenewSubscriptionHttp);
						break;
					case 20:
						if(operationToUse == "getReleaseSubscription")
							enabled = GetServerProperty(qlmContext, "exportLicenseSubscription", false);
						break;
					case 29:
						if(operationToUse == "registerPublicReleaseSubscription")
							enabled = GetServerProperty(qlmContext, Resource1.ServerPropEnablePublicReleaseSubscription, true);
						break;
					case 22:
						if(operationToUse == "getProductVersionLog")
							enabled = GetServerProperty(qlmContext, "getProductVersionLog", false);
						break;
				}
			}
			return enabled;
		}

		/// <summary>
		/// Builds its own context from the connection string and loads every organization before
		/// searching, then logs event 9555 on a match or 9560 when none is found.
		/// </summary>
		static QlmOrganization MatchOrganizationByDomain(string company, string email, bool tryAllOrgs, bool useContactsToMatchDomain)
		{
			QlmOrganizationMgr orgMgr = null;
			QlmOrganization org = null;
			QlmContext qlmContext = new QlmContext(GetConnectionString());
			orgMgr = new QlmOrganizationMgr(qlmContext);
			orgMgr.LoadFromDb();
			org = orgMgr.FindMatchingDomain(company, email, true, useContactsToMatchDomain);
			if(org != null)
			{
				LogEvent(qlmContext, Resource1.AppSourceMgmtInfo, 9555, QlmEventType.Information, Resource1.AppSourceCustomer, string.Empty, string.Format(Resource1.MatchingOrganizationFound, org.OrganizationID, company, email));
				return org;
			}
			LogEvent(qlmContext, Resource1.AppSourceMgmtInfo, 9560, QlmEventType.Information, Resource1.AppSourceCustomer, string.Empty, string.Format(Resource1.MatchingOrganizationNotFound, company, email));
			return null;
		}

		/// <summary>
		/// Forwards to AnalyticsAddInstall, which in turn calls AnalyticsAddInstallEx with the
		/// three custom data fields set to null.
		/// </summary>
		public static void AddInstall(QlmContext qlmContext, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, out string response)
		{
			AnalyticsAddInstall(qlmContext, eSoftwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, out response);
		}

		public static void AnalyticsAddInstall(QlmContext qlmContext, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, out string response)
		{
			AnalyticsAddInstallEx(qlmContext, eSoftwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, null, null, null, out response);
		}
		public static void AnalyticsAddInstallEx(QlmContext qlmContext, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3, out string response)
		{
			// sw receives the software version that ValidateRequest checks, and it is later stored
			// in ai.SwVersion.
			string sw = string.Empty, clientMessage = string.Empty;
			EServerErrorCode status;
			IsResult ar = new IsResult();
			try
			{
				// The finally block closes this element, so every early return and every caught
				// exception still yields a well-formed result.
				ar.WriteStartElement(Resource1.AnalyticsResultNode);
				// Validate request
				if(!ValidateRequest(qlmContext, eSoftwareVersion, GetCommunicationEncryptionKey(), Resource1.AssemblyTitleServer, ref sw, ref clientMessage, out status))
				{
					ar.WriteError(clientMessage, (int)status);
					return;
				}
				// Validate input
				if(ContainsComputerId(computerID))
				{
					// When ContainsComputerId reports true, the call ends with a warning and a
					// verbose log entry, and nothing is stored.
					string msg = string.Format(Resource1.MsgErrMandatoryI2, computerID, activationKey);
					LogEvent(qlmContext, Resource1.AppSourceAnalyticsInfo, 10020, QlmEventType.Verbose, Resource1.AssemblyTitleServer, string.Empty, msg);
					ar.WriteWarning(msg);
					return;
				}
				// Throwing here sends the disabled state through the catch block, so it reaches
				// the client as an error with code 3000 and is logged as event 1750.
				if(!GetServerProperty(qlmContext, Resource1.ServerPropEnableRegisterAnalytic, Resource1.ServerPropEnableAnalytics, true))
					throw new QlmException(EServerErrorCode.RequestBlocked_OperationDisabled, ar, Resource1.MsgErrOperationIsDisabled);
				QlmLicenseLib.AnalyticsInfo ai = new QlmLicenseLib.AnalyticsInfo();
				ai.SwVersion = sw;
				ai.OsVersion = osVersion;
				ai.ComputerName = computerName;
				ai.ComputerID = computerID;
				// Keys that IsNullByteString flags are left unset on ai rather than stored.
				if(!MiscPT.IsNullByteString(activationKey))
					ai.ActivationKey = activationKey;
				if(!MiscPT.IsNullByteString(computerKey))
					ai.ComputerKey = computerKey;
				ai.Trial = trial;
				ai.ProductName = productName;
				ai.MajorVersion = majorVersion;
				ai.MinorVersion = minorVersion;
				ai.CustomData1 = customData1;
				ai.CustomData2 = customData2;
				ai.CustomData3 = customData3;
				// Missing fields are filled in before the record is stored, so this call has to
				// come first.
				RetrieveAndSetMissingAnalyticsFields(qlmContext, ai);
				AnalyticsAddInstall(qlmContext, ai, ar);
			}
			catch(Exception ex)
			{
				// Return with error message
				ar.WriteError(ex, Resource1.AnalyticRequestErrorMessage, 3000);
				LogEvent(qlmContext, Resource1.AppSourceAnalyticsInfo, 1750, QlmEventType.Error, Resource1.AppSourceAnalyticAddInstall, string.Empty, ex.ToUserString());
				return;
			}
			finally
			{
				ar.WriteFullEndElement();
				// Assigning in finally guarantees the out parameter is set on every path,
				// including validation failures and exceptions.
				response = ar.GetResult();
			}
		}
	}
}
