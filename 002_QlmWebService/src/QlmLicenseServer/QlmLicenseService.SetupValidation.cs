/*
 * Runs setup checks for the license service and reports each outcome as text built with an
 * IsResult writer. The three validation methods follow the same pattern: open a root element, add
 * error and/or result entries, close the element and return the text through an out parameter.
 * Closing and GetResult sit in finally blocks, so a result string is produced even after an
 * exception. Exceptions are logged through LogEvent with an event id and turned into an error
 * entry. UpgradeDatabase only forwards to UpgradeDatabaseEx.
 */
using System;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Xml.Serialization;

using Brilanor;
using QlmCommonLib;
using QlmLicenseLib;
using CalneLio;
using CalneLio.EventLogDsTableAdapters;
using CalneLio.ServerDsTableAdapters;
using CalneLio.KeysDsTableAdapters;

using ZallaTra;
using QlmRestService;
using QlmServerHelper;
using QlmServerUtils;
using CalneLio.CustomerSupportDsTableAdapters;
using QlmWebService.Model.SOAP;
using QlmWebService.Helpers;

namespace QlmLicenseServer
{
	public partial class QlmLicenseService
	{
		public static void ValidateProductsXml(QlmContext qlmContext, out string results)
		{
			var xmlWriter = new IsResult();
			var resultMessages = string.Empty;
			var errorMessages = string.Empty;

			// Declared outside the try so the finally block can close it; it stays null if
			// GetConnection throws, which is why the close is guarded.
			DbConnection connection = null;

			try
			{
				xmlWriter.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

				connection = QlmLicenseServiceRest.GetConnection(qlmContext);
				string sql = "SELECT SVALUE FROM SERVICE_CONFIG WHERE SKEY = 'ProcessingServices'";
				DbCommand command = ZallaTraFactory.CreateCommand(connection);
				command.CommandText = sql;
				DbDataReader reader = ZallaTraFactory.ExecuteReader(command);
				// Only the presence of a matching row is checked; SVALUE is never read, so any row
				// with that key counts as validated.
				if (reader.HasRows)
				{
					resultMessages += QlmLicenseServiceRest.GetResource("ProductsXmlValidated");
				}
				else
				{
					errorMessages += QlmLicenseServiceRest.GetResource("ProductsXmlNotFound");
				}

				// This inner try keeps an event log failure out of the outer catch: it adds error
				// text but skips logging event 465 and keeps the configuration message already
				// gathered.
				try
				{
					EventLogTableAdapter ta = new EventLogTableAdapter();
					ta.Connection.ConnectionString = qlmContext.ConnectionString;
					int identity = ta.AddEvent(Qlm4EventLog.ComponentQlmLicenseServer, 0, 4, DateTime.UtcNow, "Task Scheduler", QlmLicenseServiceRest.GetCallingUser(qlmContext), "validate");
					// Only a return of exactly 1 counts as success; any other value adds the
					// failure text.
					if (identity != 1)
					{
						errorMessages += "  failed to create event log.";
					}
					else
					{
						resultMessages += "  event log created.";
					}
				}
				catch (Exception exception1)
				{
					errorMessages += "  exception caught, " + DataUtils.ExceptionString(exception1) + ".";
				}
			}
			catch (Exception ex)
			{
				string exceptionString = QlmLicenseServiceRest.GetResource("ExceptionOccurred") + DataUtils.ExceptionString(ex);

				LogEvent(qlmContext, Qlm4EventLog.ComponentQlmLicenseServer, 465, QlmEventType.Error, "Task Scheduler", string.Empty, exceptionString);

				errorMessages += exceptionString;
			}
			finally
			{
				// Errors are written before results, and both can appear together, for example
				// when the configuration row exists but the event log insert failed.
				if (!string.IsNullOrEmpty(errorMessages))
					xmlWriter.WriteError(errorMessages);

				if (!string.IsNullOrEmpty(resultMessages))
					xmlWriter.WriteResult(resultMessages);

				xmlWriter.WriteFullEndElement();

				results = xmlWriter.GetResult();

				// Closing happens after the result text is captured, so a failed connection never
				// prevents the caller from getting output.
				if (connection != null)
				{
					connection.Close();
				}
			}
		}

		public static void ValidateQlmProviders(QlmContext qlmContext, out string results)
		{
			string errorMessages;
			string licenseServerDirectory;

			IsResult xmlWriter = new IsResult();

			try
			{
				xmlWriter.WriteStartElement("ValidateQlmProviders");

				licenseServerDirectory = QlmProviderCreator.GetBinFolder();

				errorMessages = QlmProviderCreator.SQLProvidersValidate(licenseServerDirectory);
				// An empty string from SQLProvidersValidate means success, so appending it to the
				// success text adds nothing.
				if (string.IsNullOrEmpty(errorMessages))
				{
					xmlWriter.WriteResult(QlmLicenseServiceRest.GetResource("QlmProvidersValidated") + errorMessages);
				}
				else
				{
					// Code 200 marks a reported validation failure, while the catch block uses
					// 3000 for an exception, so callers can tell them apart.
					xmlWriter.WriteError(QlmLicenseServiceRest.GetResource("QlmProvidersValidationFailed") + errorMessages, 200);
				}
			}
			catch (Exception ex)
			{
				string errorMessage = QlmLicenseServiceRest.GetResource("ExceptionOccurred") + DataUtils.ExceptionString(ex);
				LogEvent(qlmContext, Qlm4EventLog.ComponentQlmWebService, 470, QlmEventType.Error, "ValidateQlmProviders", string.Empty, errorMessage);
				xmlWriter.WriteError(errorMessage, 3000);
			}
			finally
			{
				xmlWriter.WriteFullEndElement();

				results = xmlWriter.GetResult();
			}
		}

		public static void ValidateEncryption(QlmContext qlmContext, string eCommunicationEncryptionKey, string eAdminEncryptionKey, out string results)
		{
			string inputKeyString;
			string secretKeyString;
			string errorMessage;
			bool errorStatus;
			EServerErrorCode errorCode;
			IsResult xmlWriter = new IsResult();

			try
			{
				xmlWriter.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

				inputKeyString = string.Empty;
				secretKeyString = string.Empty;
				errorStatus = false;
				// Both keys are checked even if the first fails, so the output may hold two error
				// entries, each carrying the errorCode that ValidateRequest set.
				if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eCommunicationEncryptionKey, QlmLicenseServiceRest.GetCommunicationEncryptionKey(), "ValidateEncryption", ref inputKeyString, ref secretKeyString, out errorCode))
				{
					xmlWriter.WriteError("invalid eCommunicationEncryptionKey," + secretKeyString, (int)errorCode);
					errorStatus = true;
				}

				// inputKeyString is reset so the second ValidateRequest starts from empty input,
				// while secretKeyString keeps whatever the first call left in it.
				inputKeyString = string.Empty;
				if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eAdminEncryptionKey, QlmLicenseServiceRest.GetAdminEncryptionKey(), "ValidateEncryption", ref inputKeyString, ref secretKeyString, out errorCode))
				{
					xmlWriter.WriteError("invalid eAdminEncryptionKey," + secretKeyString, (int)errorCode);
					errorStatus = true;
				}

				// A result entry is written only when neither key check failed.
				if (!errorStatus)
				{
					xmlWriter.WriteResult("white");
				}
			}
			catch (Exception ex)
			{
				errorMessage = QlmLicenseServiceRest.GetResource("ExceptionOccurred") + DataUtils.ExceptionString(ex);
				LogEvent(qlmContext, Qlm4EventLog.ComponentQlmWebService, 470, QlmEventType.Error, "", string.Empty, errorMessage);
				xmlWriter.WriteError(errorMessage, 3000);
			}
			finally
			{
				xmlWriter.WriteFullEndElement();
				results = xmlWriter.GetResult();
			}

		}

		public static void UpgradeDatabase(QlmContext qlmContext, string qlmVersion, out string response)
		{
			response = string.Empty;
			// The final response comes from UpgradeDatabaseEx's out parameter; this wrapper fixes
			// its third argument at 0.
			QlmLicenseService.UpgradeDatabaseEx(qlmContext, qlmVersion, 0, out response);
		}
	}
}
