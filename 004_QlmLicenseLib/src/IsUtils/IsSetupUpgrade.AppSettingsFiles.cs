namespace IsUtils
{
	using IsOTLPT;
	using IsShared;
	using IsShared.DTO.Customization;
	using IsShared.ForImport;
	using Microsoft.AspNetCore.Http;
	using Microsoft.EntityFrameworkCore;
	using Microsoft.VisualBasic;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using QLMPortal.API;
	using QLMPortal.API.Data;
	using QlmLicenseLib;
	using QlmServerUtils;
	using System;
	using System.Collections.Generic;
	using System.Data.Common;
	using System.Data.OleDb;
	using System.IO;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Security.Claims;
	using System.Xml;
	
	
	public class IsSetupUpgrade
	{
		
		public static bool UpdateAppSettingsFiles(string rootFolder, 
			string dbServer, string dbName, string dbUser, string dbPassword, 
			string communicationEncryptionKey, string adminEncryptionKey, 
			string webServiceUrl, bool azureService, 
			string customerPortalAppUrl, out List<string> messages)
		{
			bool changed = false;
			string allowedOrigins;
			string[] appSettingsFiles;
			int i;
			string message;
			bool fileChanged;

			messages = new List<string>();

			// Calculate the connection string from the provided inputs
			string connectionString = BuildDatabaseConnectionString(dbServer, dbName, dbUser, dbPassword, azureService);

			allowedOrigins = string.Empty;
			if (!string.IsNullOrEmpty(customerPortalAppUrl))
			{
				try
				{
					Uri uri = new Uri(customerPortalAppUrl);
					string hostWithPort = uri.GetLeftPart(UriPartial.Authority);
					allowedOrigins = hostWithPort;
				}
				catch
				{
					// ignore, leave the allowed origins empty
				}
			}

			// Build the list of AppSettings files to update
			appSettingsFiles = new string[]
			{
			// The main one
			Path.Combine(rootFolder, "QLMPortal.API", "appsettings.json"),
			// The duplicates in the UserData folders
			Path.Combine(rootFolder, "UserData", "QlmPortal", "QLMPortal.API", "appsettings.json"),
			Path.Combine(rootFolder, "UserData", "QlmPortal.Final", "QLMPortal.API", "appsettings.json"),
			Path.Combine(rootFolder, "UserData", "QlmPortal.new.works.copy", "QLMPortal.API", "appsettings.json")
			};
			
			// Loop through each AppSettings file and update it
			for (i = 0; i < appSettingsFiles.Length; i++)
			{
				string appSettingsFile = appSettingsFiles[i];

				// Every file in the list is visited even after a failure; each adds exactly one
				// message, so messages stay in step with the file list.
				fileChanged = UpdateAppSettingsFile(appSettingsFile, 
					rootFolder, connectionString, communicationEncryptionKey, 
					adminEncryptionKey, webServiceUrl, azureService, allowedOrigins, out message);
				messages.Add(message);
				// The result is true if at least one file was saved; a file that failed or was
				// missing never sets it.
				changed |= fileChanged;
			}

			return changed;
		}
		
		private static bool UpdateAppSettingsFile(string appSettingsFile, 
			string rootFolder, string connectionString, 
			string communicationEncryptionKey, string adminEncryptionKey, 
			string webServiceUrl, bool azureService, string allowedOrigins, out string message)
		{
			// Loads the AppSettings file and updates the specified properties.
			// Saves the file only if changes were made.
			message = string.Empty;
			bool changed = false;
			string customerFolder;
			JObject jObject;
			JProperty propertyCs, propertyAppData;
			JObject appData;
			
			if (!File.Exists(appSettingsFile))
			{
				message = "File not found: " + appSettingsFile;
				return false;
			}

			try
			{
				// Read and parse the AppSettings file
				jObject = JObject.Parse(File.ReadAllText(appSettingsFile));
			
				// Check for the ConnectionStrings property
				propertyCs = GetPropertyCaseInsensitive(jObject, "ConnectionStrings");
				if (propertyCs != null)
				{
					if (!string.IsNullOrEmpty(connectionString))
					{
						{
							// Only an existing CSItean entry is replaced; unlike the AppData keys
							// it is never added when absent.
							JProperty property = GetPropertyCaseInsensitive((JObject)propertyCs.Value, "CSItean");
							if (property != null)
							{
								if (property.Value.Value<string>() != connectionString)
								{
									property.Value = connectionString;
									changed = true;
								}
							}
						}
					}
				}

				// Check for the AppData property
				propertyAppData = GetPropertyCaseInsensitive(jObject, "AppData");
				if (propertyAppData != null)
				{
					// The cast throws if AppData is not a JSON object; the outer catch then
					// reports an error, and the file is not saved.
					appData = (JObject)propertyAppData.Value;

					// Update the "CommunicationEncryptionKey" under the AppData section in appsettings.json
					changed |= UpdatePropertyValueCaseInsensitive(appData, "CommunicationEncryptionKey", communicationEncryptionKey);

					// Update the "MasterEncryptionKey" under the AppData section in appsettings.json
					changed |= UpdatePropertyValueCaseInsensitive(appData, "MasterEncryptionKey", adminEncryptionKey);
			
					// Update "WebServiceUrl" anyhow
					changed |= UpdatePropertyValueCaseInsensitive(appData, "WebServiceUrl", webServiceUrl);

					// Update the "DebugMode" under the AppData section in appsettings.json
					changed |= UpdatePropertyValueCaseInsensitive(appData, "DebugMode", azureService.ToString());

					// Update "virtualRoot" anyhow
					if (azureService)
					{
						// For Azure the virtual root is always cleared, whatever path the file
						// sits in.
						changed |= UpdatePropertyValueCaseInsensitive(appData, "virtualRoot", "");
					}
					else
					{
						// Calculate the virtualRoot from the customer folder in the WebServiceUrl
						// and the path of the AppSettings file below the rootFolder.
					
						customerFolder = ExtractCustomerFolderFromUrl(webServiceUrl);
						string rootFolderName;
						string virtualRoot;
					
						// The separators are trimmed first because Path.GetFileName of
						// "C:\Sites\Portal\" returns an empty string, and the folder name would
						// then never match.
						rootFolderName = Path.GetFileName(rootFolder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
						virtualRoot = ExtractPathAfterFolder(appSettingsFile, rootFolderName);
						if (!string.IsNullOrEmpty(customerFolder))
						{
							// For example, the URL ".../QLM_Portal_new/www/ETOKEN/" and the file
							// "<root>\QLMPortal.API\appsettings.json" give "\www\QLMPortal.API".
							// The backslash is added here because ExtractCustomerFolderFromUrl
							// returns the segment without one.
							virtualRoot = "\\" + customerFolder + virtualRoot;
						}
						changed |= UpdatePropertyValueCaseInsensitive(appData, "virtualRoot", virtualRoot);
					}
				}

				// Update the CORS configuration based on the input parameters
				if (!string.IsNullOrEmpty(allowedOrigins))
				{
					// Check if the setup is for the new modular portal
					if (appSettingsFile.Contains("QLMPortal.API") && appSettingsFile.Contains("appsettings.json"))
					{
						changed |= UpdatePropertyValueCaseInsensitive(jObject, "AllowedOrigins", allowedOrigins);
					}
				}
				
				// Save the file if changes were made
				if (changed)
				{
					// The whole file is reserialized with indentation, so original formatting and
					// comments are not kept. Saving happens once, after all edits, and only when
					// some value actually differed.
					File.WriteAllText(appSettingsFile, jObject.ToString(Newtonsoft.Json.Formatting.Indented));
					message = "Updated: " + appSettingsFile;
				}
				else
				{
					message = "Unchanged: " + appSettingsFile;
				}
			}
			catch (Exception ex)
			{
				// An exception returns false, even if edits were already made in memory; nothing
				// is written in that case.
				message = "Error processing " + appSettingsFile + ": " + ex.Message;
				return false;
			}

			return changed;
		}
		
		private static JProperty GetPropertyCaseInsensitive(JObject obj, string propertyName)
		{
			// Performs case-insensitive search for a property name within a JObject.

			string propertyName1 = propertyName;
			// If several keys differ only in case, the first in document order wins.
			return obj.Properties().FirstOrDefault(p => string.Equals(p.Name, propertyName1, StringComparison.OrdinalIgnoreCase));
		}

		private static bool UpdatePropertyValueCaseInsensitive(JObject obj, string propertyName, string newValue)
		{

			// Updates the value of a property, ensuring case-insensitive property lookup.
			// Returns True if the property was updated ot added, or False otherwise.

			JProperty property = GetPropertyCaseInsensitive(obj, propertyName);
			if (property != null)
			{
				// Value<string>() converts non-string tokens, so a numeric or boolean value is
				// compared by its text form. Setting the same value again is not reported as a
				// change.
				if (property.Value.Value<string>() != newValue)
				{
					property.Value = newValue;
					return true;
				}
			}
			else
			{
				// A missing key is added under the exact casing passed in.
				obj.Add(propertyName, newValue);
				return true;
			}
			return false;
		}

		private static bool UpdatePropertyValueCaseInsensitiveBool(JObject obj, string propertyName, bool newValue)
		{
			// Updates the value of a property, ensuring case-insensitive property lookup.
			// Returns True if the property was updated or added, or False otherwise.

			JProperty property = GetPropertyCaseInsensitive(obj, propertyName);
			if (property != null)
			{
				// Value<bool>() throws if the existing value cannot be converted to a boolean.
				if (property.Value<bool>() != newValue)
				{
					property.Value = newValue;
					return true;
				}
			}
			else
			{
				obj.Add(propertyName, newValue);
				return true;
			}
			return false;
		}

		private static bool UpdatePropertyValueCaseInsensitiveInt(JObject obj, string propertyName, int newValue)
		{

			// Updates the value of a property, ensuring case-insensitive property lookup.
			// Returns True if the property was updated ot added, or False otherwise.

			JProperty property = GetPropertyCaseInsensitive(obj, propertyName);
			if (property != null)
			{
				if (property.Value<int>() != newValue)
				{
					property.Value = newValue;
					return true;
				}
			}
			else
			{
				obj.Add(propertyName, newValue);
				return true;
			}
			return false;
		}

		private static string BuildDatabaseConnectionString(string dbServer, string dbName, string dbUser, string dbPassword, bool azureService)
		{

			// It constructs a typical MS SQL connection string based on the provided database details.
		
			string tenant;
			
			// Return an empty string if any of the required inputs are blank
			if (string.IsNullOrEmpty(dbServer) || string.IsNullOrEmpty(dbName))
			{
				return string.Empty;
			}

			tenant = azureService ? "" : "False";

			// With azureService the tenant key is written with an empty value; otherwise it is
			// "False". Credentials go in as given, unescaped, so a password holding ';' or '='
			// would split the string.
			return $"tenant={tenant};Data Source={dbServer};Encrypt=True;TrustServerCertificate=True;Initial Catalog={dbName};User ID={dbUser};Password={dbPassword};Integrated Security=False;MultipleActiveResultSets=True;Application Name=EntityFramework";
		}

		private static string ExtractCustomerFolderFromWebServiceUrl(string webServiceUrl)
		{
			// Expects a string that looks like this: "http://localhost:4205/QLM_Portal_new/www/AzureSQL/"
			// or maybe a string of "http://localhost:4205/QLM_Portal_new/www/AzureSQL"
			// Extracts the segment immediately before the segment starting with "AzureSQL",
			// prefixed with a backslash, e.g. in the above example would return "\www".
			// If the source string is null or blank, then return a blank string.
			// If the location is not found, then return a blank string.
		
			string[] segments;
			string previousSegment;
			
			if (string.IsNullOrEmpty(webServiceUrl))
			{
				return string.Empty;
			}
			try
			{
				// Normalize the URI
				Uri uri = new Uri(webServiceUrl);
				// Split the path into segments
				segments = uri.Segments;
				// Find the index of the "AzureSQL" segment
				int i = 0;
				while (i < segments.Length)
				{
					// Clean up the segment by trimming trailing slashes
					if (segments[i].TrimEnd('/').StartsWith("AzureSQL", StringComparison.OrdinalIgnoreCase))
					{
						// Return the preceding segment if it exists
						if (i > 1)
						{
							previousSegment = segments[i - 1].TrimEnd('/');
							// Unlike ExtractCustomerFolderFromUrl, this result already carries the
							// leading backslash.
							return "\\" + previousSegment;
						}
						else
						{
							break;
						}
					}
					i += 1;
				}
				// If "AzureSQL" is not found or is the first segment, return an empty string
				return string.Empty;
			}
			catch
			{
				// Handle invalid URLs that cannot be parsed
				return string.Empty;
			}
		}

		public static string ExtractCustomerFolderFromUrl(string webServiceUrl)
		{
			// Expects a string that looks like this: "http://localhost:4240/QLM_Portal_new/www/ETOKEN/"
			// or maybe a string that looks like this: "http://localhost:4240/QLM_Portal_new/www/ETOKEN"
			//
			// The task is to extract the closest word in front of the ETOKEN.
			// In this case, that would be 'www'.
			// If there is nothing in front of the ETOKEN, then return an empty string, ignoring everything afterwards.
		
			string[] segments;
			string previousSegment;
			
			if (string.IsNullOrEmpty(webServiceUrl))
			{
				return string.Empty;
			}
			try
			{
				// Normalize the URI
				Uri uri = new Uri(webServiceUrl);
				// Split the path into segments
				segments = uri.Segments;
				// Find the index of the "ETOKEN" segment
				int i = 0;
				while (i < segments.Length)
				{
					// Clean up the segment by trimming trailing slashes
					if (segments[i].TrimEnd('/').StartsWith("ETOKEN", StringComparison.OrdinalIgnoreCase))
					{
						// Return the preceding segment if it exists
						if (i > 1)
						{
							previousSegment = segments[i - 1].TrimEnd('/');
							return previousSegment;
						}
						else
						{
							break;
						}
					}
					i += 1;
				}
				// If "ETOKEN" is not found or is the first segment, return an empty string
				return string.Empty;
			}
			catch
			{
				// Handle invalid URLs that cannot be parsed
				return string.Empty;
			}
		}

		/// <summary>
		/// The result always starts with a backslash and uses backslashes between parts, on every
		/// platform.
		/// </summary>
		public static string ExtractPathAfterFolder(string filePath, string rootFolder)
		{
			// Returns the part of the file path right AFTER the specified folder name.
			// Returns the last folder name if the folder is not found or no path remains.
		
			int idx;
			string appSettingsDir;
			string[] pathParts;
			List<string> pathParts2;
			string virtualRoot;
			if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(rootFolder))
			{
				return string.Empty;
			}
			try
			{
				appSettingsDir = Path.GetDirectoryName(filePath);
				if (string.IsNullOrEmpty(appSettingsDir))
				{
					return string.Empty;
				}

				pathParts = appSettingsDir.Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries); // Normalize to handle different directory separators

				// find the index of the folder
				idx = -1;
				for (int i = 0, loopTo = pathParts.Length - 1; i <= loopTo; i++)
				{
					// The first matching folder is used, so a name that repeats higher in the path
					// cuts there.
					if (pathParts[i].Equals(rootFolder, StringComparison.OrdinalIgnoreCase))
					{ // Case-insensitive comparison
						idx = i;
						break;
					}
				}

				// If folder not found or is the last part, return the last folder name
				if (idx < 0 || idx >= pathParts.Length - 1)
					return "\\" + Path.GetFileName(appSettingsDir);

				// Extract the joined path after the folder
				pathParts2 = new List<string>();
				for (int i = idx + 1, loopTo1 = pathParts.Length - 1; i <= loopTo1; i++)
				{
					pathParts2.Add(pathParts[i]);
				}

				virtualRoot = "\\" + string.Join("\\", pathParts2);

				return virtualRoot;
			}
			catch
			{
				// Handle invalid inputs or cases where the path cannot be processed
				return string.Empty;
			}
		}
	}
}
