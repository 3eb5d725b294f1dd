/*
 * Rewrites settings in a fixed set of four JSON config files under an install root so that they
 * carry a given database connection string, encryption keys, web service URL, Azure flag, derived
 * virtual path and admin URL. UpdateAppSettingsFiles first builds the connection string and admin
 * URL once, then hands each file path to ApplyAppSettingsFile. ApplyAppSettingsFile parses the
 * file, changes matching properties through the case-insensitive lookup and setter helpers, and
 * writes the file back only if some value actually changed. The URL and path helpers supply the
 * pieces of the virtual path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IsUtils
{
	public partial class IsSetupUpgrade
	{
		public static bool UpdateAppSettingsFiles(string rootFolder, string dbServer, string dbName, string dbUser, string dbPassword, string communicationEncryptionKey,
			string adminEncryptionKey, string webServiceUrl, bool azureService, string customerPortalAppUrl, out List<string> messages)
		{
			// Becomes true if at least one file was written; files that are missing, unchanged or
			// fail to parse leave it as is.
			bool retVal = false;
			messages = new List<string>();

			// Empty when the server or database name is missing, and an empty string makes each
			// file keep its existing connection string.
			string connectionString = BuildDatabaseConnectionString(dbServer, dbName, dbUser, dbPassword, azureService);
			string adminServiceUrl = string.Empty;

			/* First calculate the admin url */
			if (string.IsNullOrEmpty(customerPortalAppUrl) == false)
			{
				try
				{
					adminServiceUrl = (new Uri(customerPortalAppUrl)).GetLeftPart(UriPartial.Authority);
				}
				catch
				{ }
			}

			/* Now update the AppSettings files */
			var configFiles = new[]
			{
				Path.Combine(rootFolder, @"Services\Licensing Web Service\web.config"),
				Path.Combine(rootFolder, @"QLM License Server\Licensing Web Service\web.config"),
				Path.Combine(rootFolder, @"Input Files\Licensing Web Service\web.config"),
				Path.Combine(rootFolder, @"Website\NewKeyCreationWebService\web.config")
			};

			for (int j = 0; j < configFiles.Length; j++)
			{
				string error = string.Empty;
				bool updated = ApplyAppSettingsFile
				(
					configFiles[j],
					rootFolder,
					connectionString,
					communicationEncryptionKey,
					adminEncryptionKey,
					webServiceUrl,
					azureService,
					adminServiceUrl,
					out error
				);

				// One message is added per file, four in all, whether the file was updated,
				// unchanged, missing or failed.
				messages.Add(error);

				retVal |= updated;
			} /* for loop */

			return retVal;
		}

		private static bool ApplyAppSettingsFile(string configFilePath, string rootFolder, string connectionString, string communicationEncryptionKey, string adminEncryptionKey,
			string webServiceUrl, bool azureService, string adminUrl, out string message)
		{
			message = string.Empty;
			// Collects changes with |= so every setter still runs after an earlier one reports a
			// change.
			bool shouldSave = false;

			/* Step 1 is check if the config file exist */
			if (File.Exists(configFilePath) == false)
			{
				message = string.Format(@"Config file '{0}' not found!", configFilePath);
				return false;
			}

			try
			{
				/* Parse the  Config file to update it */
				JObject jsonDoc = JObject.Parse(File.ReadAllText(configFilePath));
				// The section lookup ignores case; if it is absent the connection string step is
				// skipped without error.
				JProperty connectionSection = FindJsonProperty(jsonDoc, StringTable.uza(102237));

				if (connectionSection != null)
				{
					/* Step 2 update the connection string */
					if (string.IsNullOrEmpty(connectionString) == false)
					{
						// A section whose value is not a JSON object makes this cast throw, which
						// the catch below turns into a failure message.
						JProperty jp = FindJsonProperty((JObject)connectionSection.Value, @"sqlDBConnectString");
						if (jp != null)
						{
							if (jp.Value.Value<string>() != connectionString)
							{
								jp.Value = new JValue(connectionString);
								shouldSave = true;
							}
						}
					}
				}

				JProperty property = FindJsonProperty(jsonDoc, @"appSettings");

				if (property != null)
				{
					// The setters below add any missing key, so an appSettings block lacking one
					// of these keys always gets saved.
					JObject settings = (JObject)property.Value;

					/*  --- Step 3 update the keys, the web service url and the azure flag ---- */
					shouldSave |= SetJsonStringProperty(settings, StringTable.uza(111880), communicationEncryptionKey);
					shouldSave |= SetJsonStringProperty(settings, @"encryptionKey", adminEncryptionKey);
					shouldSave |= SetJsonStringProperty(settings, StringTable.uza(112101), webServiceUrl);
					shouldSave |= SetJsonStringProperty(settings, StringTable.uza(111946), azureService.ToString());

					/*  --- Step 4 update the virtual path of the service ---- */
					if (azureService)
					{
						// For Azure the virtual path is cleared to an empty string instead of
						// being derived from folders.
						shouldSave |= SetJsonStringProperty(settings, StringTable.uza(111790), "");
					}
					else
					{
						string serviceFolder = ExtractServiceFolderFromUrl(webServiceUrl);
						// Trailing separators are trimmed first because GetFileName returns an
						// empty string for a path ending in a separator; "C:\Inst\" gives "Inst".
						string rootFolderName = Path.GetFileName(rootFolder.TrimEnd(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }));
						string relativePath = ExtractPathAfterFolder(configFilePath, rootFolderName);

						// Without a service folder the relative path alone is used, such as
						// "/Website/NewKeyCreationWebService".
						string virtualPath = string.IsNullOrEmpty(serviceFolder) ? relativePath : string.Format(StringTable.uza(111748), serviceFolder, relativePath);
						shouldSave |= SetJsonStringProperty(settings, StringTable.uza(111790), virtualPath);
					}
				}

				/*  --- Step 5 update the admin url ---- */
				if (string.IsNullOrEmpty(adminUrl) == false)
				{
					if (configFilePath.Contains(StringTable.uza(111754)))
					{
						if (configFilePath.Contains(StringTable.uza(112495)))
						{
							// This property is set on the document root, not inside appSettings,
							// and only for paths that contain both table strings.
							shouldSave |= SetJsonStringProperty(jsonDoc, @"cfgAdminRestUrl", adminUrl);
						}
					}
				}

				/* Step 6 - Update the file on disk */
				if (shouldSave == true)
				{
					// Writes the whole re-serialized document with indentation.
					File.WriteAllText(configFilePath, jsonDoc.ToString(Formatting.Indented));

					message = string.Format(@"Successfully updated '{0}'", configFilePath);
				}
				else
				{
					message = string.Format(@"No Need to update '{0}'", configFilePath);
				}
			}
			catch (Exception ex)
			{
				message = string.Format(@"Failed to update file '{0}' with error {1}", configFilePath, ex.ToString());
				return false;
			}

			// True only when the file was written; an unchanged file returns false with a "No
			// Need" message.
			return shouldSave;
		}

		private static JProperty FindJsonProperty(JObject json, string entry)
		{
			// Both names are upper-cased so the match ignores case, and the first matching
			// property wins when names differ only in case.
			return json.Properties().FirstOrDefault(item => item.Name.ToUpper().Equals(entry.ToUpper()) == true);
		}

		private static bool SetJsonStringProperty(JObject json, string entry, string newValue)
		{
			JProperty prop = FindJsonProperty(json, entry);
			if (prop != null)
			{
				// The existing value is read as a string; only a differing value counts as a
				// change.
				if (prop.Value.Value<string>() != newValue)
				{
					prop.Value = new JValue(newValue);
					return true;
				}
			}
			else
			{
				// A missing property is added at the end of the object and counts as a change.
				json.Add(entry, new JValue(newValue));
				return true;
			}
			return false;
		}

		private static bool SetJsonBoolProperty(JObject json, string entry, bool newValue)
		{
			JProperty prop = FindJsonProperty(json, entry);
			if (prop != null)
			{
				// Same pattern as the string setter, but the stored value is read as a bool before
				// comparing.
				if (prop.Value.Value<bool>().Equals(newValue) == false)
				{
					prop.Value = new JValue(newValue);
					return true;
				}
			}
			else
			{
				json.Add(entry, new JValue(newValue));
				return true;
			}
			return false;
		}

		private static bool SetJsonIntProperty(JObject json, string entry, int newValue)
		{
			JProperty prop = FindJsonProperty(json, entry);
			if (prop != null)
			{
				// Same pattern again, reading the stored value as an int.
				if (prop.Value.Value<int>().Equals(newValue) == false)
				{
					prop.Value = new JValue(newValue);
					return true;
				}
			}
			else
			{
				json.Add(entry, new JValue(newValue));
				return true;
			}
			return false;
		}

		private static string BuildDatabaseConnectionString(string dbServer, string dbName, string dbUser, string dbPassword, bool azureService)
		{
			// Both server and database name are required; user and password may be empty and are
			// inserted as they are.
			if (string.IsNullOrEmpty(dbServer) || string.IsNullOrEmpty(dbName)) return string.Empty;

			// The Azure flag picks one of two fragments that is placed right after the leading
			// fragment.
			string azureSetting = azureService ? StringTable.uza(107108) : StringTable.uza(107399);

			return $"{StringTable.uza(121610)}{azureSetting}{StringTable.uza(121839)}{dbServer}{StringTable.uza(107089)}{dbName}{StringTable.uza(121487)}{dbUser}{StringTable.uza(120240)}{dbPassword}{StringTable.uza(122353)}";
		}

		/// <summary>
		/// Returns the service folder that precedes the service segment of the given url, with its prefix.
		/// </summary>
		private static string ExtractServiceFolderFromUrl(string serviceUrl)
		{
			if (string.IsNullOrEmpty(serviceUrl)) return string.Empty;

			try
			{
				string[] segments = new Uri(serviceUrl).Segments;

				for (int i = 0; i < segments.Length; i++)
				{
					if (segments[i].TrimEnd('/').EndsWith(StringTable.uza(115321), StringComparison.OrdinalIgnoreCase) == true)
					{
						// Segment 0 of a parsed URI is always the root "/", so a match at index 0
						// or 1 has no folder before it.
						if (i <= 1)
						{
							return string.Empty;
						}

						// Returns the segment just before the first match, without its trailing
						// slash, with a fixed prefix from the string table.
						return string.Concat(StringTable.uza(115309), segments[i - 1].TrimEnd('/'));
					}
				}
			}
			catch
			{
				// An unparsable URL yields an empty string, the same as no match.
				return string.Empty;
			}

			return string.Empty;
		}

		/// <summary>
		/// Returns the folder that precedes the operations segment of the given web service url.
		/// </summary>
		public static string ExtractCustomerFolderFromUrl(string webServiceUrl)
		{
			if (String.IsNullOrEmpty(webServiceUrl)) return string.Empty;

			string searchFolder = "/QLMOperations";
			int index = -1;

			try
			{
				string[] jsonFilesRaw = new Uri(webServiceUrl).Segments;

				/* For loop sometimes is the very classics of algorithms */
				for (int i = 0; i < jsonFilesRaw.Length; i++)
				{
					// Only the first matching segment is used.
					if (jsonFilesRaw[i].TrimEnd('/').EndsWith(searchFolder, StringComparison.OrdinalIgnoreCase) == true)
					{
						index = i;
						break;
					}
				}

				/* The first segment is the root, so a match there or right after it has no folder before it */
				if (index > 1)
				{
					return jsonFilesRaw[(index - 1)].TrimEnd('/');
				}
			}
			catch
			{
				return string.Empty;
			}

			return string.Empty;
		}

		/// <summary>
		/// Returns the part of the file's folder that follows the given folder name, as a '/' separated path.
		/// </summary>
		public static string ExtractPathAfterFolder(string filePath, string rootFolder)
		{
			if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(rootFolder)) return string.Empty;

			try
			{
				// Works on the containing folder, so the file name itself never appears in the
				// result.
				string directory = Path.GetDirectoryName(filePath);
				if (string.IsNullOrEmpty(directory))
				{
					return string.Empty;
				}

				// Splitting drops empty entries, so doubled or trailing separators do not create
				// blank segments.
				string[] originalJsonDataList = directory.Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
				int index = -1;

				/* For loop sometimes is the very classics of algorithms */
				for (int i = 0; i < originalJsonDataList.Length; i++)
				{
					// The first folder whose name equals the root name, ignoring case, is the
					// anchor.
					if (originalJsonDataList[i].Equals(rootFolder, StringComparison.OrdinalIgnoreCase) == true)
					{
						index = i;
						break;
					}
				}

				// For "C:\Inst\Website\Svc\web.config" with root "Inst" the folders are C:, Inst,
				// Website, Svc, the anchor is at index 1 and the result is "/Website/Svc".
				if ((index >= 0) && (index < (originalJsonDataList.Length - 1)))
				{
					var arrayList = new List<string>();
					for (int i = (index + 1); i < originalJsonDataList.Length; i++)
					{
						arrayList.Add(originalJsonDataList[i]); /* Copy the objects */
					}

					return string.Format(@"/{0}", string.Join(@"/",arrayList));
				}
				else
				{
					// If the root name is not found or is the last folder, only the last folder is
					// returned, as "/Svc".
					return string.Format(@"/{0}", Path.GetFileName(directory));
				}
			}
			catch
			{
				return string.Empty;
			}
		}
	}

} /* namespace */
