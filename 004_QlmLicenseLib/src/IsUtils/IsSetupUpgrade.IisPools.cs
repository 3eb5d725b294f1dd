/*
 * Holds string, URL, JSON and file helpers, plus routines that create, configure and delete named
 * pools and parent applications. Those routines build strings from fixed literals and
 * caller-supplied names, pass them to ab, and branch on the returned tuple: a zero first item
 * counts as success, the second item is searched for names, and the third is copied into messages.
 * Names are screened by IsSafeCommandArgument before any call to ab. CreateIISPools drives
 * CreateIISPool, which hands off to ConfigureIISPool, and EnsureParentApplications also calls
 * CreateIISPool. Callers can pass one shared messages list through the whole chain, or null to
 * skip logging.
 */
#region
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Security.Principal;
#endregion
namespace IsUtils
{
	public partial class IsSetupUpgrade
	{
		/// <summary>
		/// Returns the value of the first key, in enumeration order, that equals keyName ignoring
		/// case, so if "Name" and "name" both exist the earlier one wins. A missing key and a key
		/// holding JSON null both return null, so callers cannot tell them apart.
		/// </summary>
		private static JsonNode GetPropertyIgnoreCase(JsonObject jsonObject, string keyName)
		{
			foreach (KeyValuePair<string, JsonNode> keyValuePair in jsonObject)
			{
				if (string.Equals(keyValuePair.Key, keyName, StringComparison.OrdinalIgnoreCase))
				{
					return keyValuePair.Value;
				}
			}
			return null;
		}
		private static string NormalizeConnectionString(string connectionString)
		{
			if (string.IsNullOrEmpty(connectionString))
			{
				return connectionString;
			}
			// When the first marker is absent, the string is not split or re-joined; only the
			// second marker is added if it is also missing.
			if (connectionString.IndexOf(ik.a(375397), StringComparison.OrdinalIgnoreCase) < 0)
			{
				if (connectionString.IndexOf(ik.a(375419), StringComparison.OrdinalIgnoreCase) < 0)
				{
					// Trailing semicolons are trimmed first so the appended literal does not
					// follow an empty segment.
					connectionString = connectionString.TrimEnd(new char[]
					{
						';'
					}) + ik.a(375426);
				}
				return connectionString;
			}
			// Example: "a; ;b;" splits into "a", " ", "b"; trimming and the empty check keep only
			// "a" and "b".
			string[] array = connectionString.Split(new char[]
			{
				';'
			}, StringSplitOptions.RemoveEmptyEntries);
			List<string> parts = new List<string>();
			for (int i = 0; i < array.Length; i++)
			{
				string text = array[i].Trim();
				if (!string.IsNullOrEmpty(text))
				{
					parts.Add(text);
				}
			}
			string result = string.Join(ik.a(375463), parts);
			// The second marker is checked again after re-joining, so a result never lacks it.
			if (result.IndexOf(ik.a(375419), StringComparison.OrdinalIgnoreCase) < 0)
			{
				result = result.TrimEnd(new char[]
				{
					';'
				}) + ik.a(375426);
			}
			return result;
		}
		/// <summary>
		/// Extracts the base URL from the web service URL.
		/// </summary>
		/// <param name="webServiceUrl">URL del web service.</param>
		/// <returns>Return value.</returns>
		public static string ExtractBaseUrlFromWebServiceUrl(string webServiceUrl)
		{
			// Null, empty and unparsable URLs all give string.Empty, so callers cannot tell these
			// cases apart.
			if (string.IsNullOrEmpty(webServiceUrl))
			{
				return string.Empty;
			}
			string result;
			try
			{
				Uri uri = new Uri(webServiceUrl);
				string[] segments = uri.Segments;
				string text = string.Empty;
				// Copies path segments until the first one whose slash-trimmed text starts with
				// the marker, and drops that segment and everything after it. If no segment
				// matches, the whole path is kept.
				for (int i = 0; i < segments.Length; i++)
				{
					if (segments[i].TrimEnd(new char[]
					{
						'/'
					}).StartsWith(ik.a(375461), StringComparison.OrdinalIgnoreCase))
					{
						break;
					}
					text += segments[i];
				}
				string text2 = uri.Scheme + ik.a(375474) + uri.Authority + text.TrimEnd(new char[]
				{
					'/'
				});
				result = text2;
			}
			catch
			{
				result = string.Empty;
			}
			return result;
		}
		/// <summary>
		/// Gets the IIS site name from URL.
		/// </summary>
		/// <param name="webServiceUrl">URL del web service.</param>
		/// <returns>Return value.</returns>
		public static string GetIISSiteNameFromUrl(string webServiceUrl)
		{
			// The same default literal is returned for empty input, a reserved host, an IP address
			// and an unparsable URL.
			if (string.IsNullOrEmpty(webServiceUrl))
			{
				return ik.a(375502);
			}
			try
			{
				Uri uri = new Uri(webServiceUrl);
				string host = uri.Host;
				// The first host literal is compared ignoring case, the second by exact ordinal
				// match.
				if (!host.Equals(ik.a(375519), StringComparison.OrdinalIgnoreCase) && !host.Equals(ik.a(375509)))
				{
					IPAddress ipaddress;
					if (!IPAddress.TryParse(host, out ipaddress))
					{
						return host;
					}
				}
				return ik.a(375502);
			}
			catch
			{
				return ik.a(375502);
			}
		}
		private static string CreateTimestampedCopy(string filePath)
		{
			string text = Path.GetDirectoryName(filePath);
			// Path.GetDirectoryName returns null for a root path; the same literal used as the
			// name separator then stands in for the directory.
			if (text == null)
			{
				text = ik.a(375531);
			}
			string fileName = Path.GetFileNameWithoutExtension(filePath);
			string extension = Path.GetExtension(filePath);
			// Uses local time in the format given by the literal. Because File.Copy overwrites,
			// two copies made within the same formatted timestamp replace each other.
			string timestamp = DateTime.Now.ToString(ik.a(375529));
			string text2 = fileName + ik.a(375531) + timestamp + extension;
			string text3 = Path.Combine(text, text2);
			File.Copy(filePath, text3, true);
			return text3;
		}
		/// <summary>
		/// Creates the IIS pools.
		/// </summary>
		/// <param name="poolNamePrefix">Prefijo del nombre del pool.</param>
		/// <param name="messages">Messages.</param>
		/// <returns>Return value.</returns>
		public static bool CreateIISPools(string poolNamePrefix, out List<string> messages)
		{
			messages = new List<string>();
			bool result = true;
			string[] poolNames = new string[]
			{
				ik.a(375541),
				ik.a(375581),
				ik.a(375594),
				ik.a(375605)
			};
			// A failure on one pool does not stop the loop, so every name is still attempted and
			// the result is false if any attempt fails.
			for (int i = 0; i < poolNames.Length; i++)
			{
				string siteName = poolNames[i];
				// A null or empty prefix leaves each base name unchanged; otherwise the prefix is
				// joined directly to it.
				if (!CreateIISPool(string.IsNullOrEmpty(poolNamePrefix) ? siteName : poolNamePrefix + siteName, messages))
				{
					result = false;
				}
			}
			if (result)
			{
				messages.Add(ik.a(375642));
			}
			return result;
		}
		/// <summary>
		/// Creates an IIS application pool
		/// </summary>
		/// <param name="poolName">Nombre del pool de aplicaciones.</param>
		/// <param name="messages">Messages.</param>
		/// <returns>Return value.</returns>
		public static bool CreateIISPool(string poolName, List<string> messages = null)
		{
			if (messages != null)
			{
				messages.Add(ik.a(375694) + poolName);
			}
			try
			{
				// Returns false without adding any message when the name contains a rejected
				// character.
				if (!IsSafeCommandArgument(poolName))
				{
					return false;
				}
				if (!File.Exists(asp))
				{
					if (messages != null)
					{
						messages.Add(ik.a(375726));
					}
					return false;
				}
				ValueTuple<int, string, string> tuple = ab(ik.a(375763) + poolName);
				// An existing pool is taken to be a zero first item whose output contains the
				// name; it is then reconfigured rather than created again.
				if (tuple.Item1 == 0 && tuple.Item2.Contains(poolName))
				{
					if (messages != null)
					{
						messages.Add(ik.a(375807) + poolName + ik.a(375798));
					}
					return ConfigureIISPool(poolName, messages);
				}
				ValueTuple<int, string, string> tuple2 = ab(ik.a(369681) + poolName);
				if (tuple2.Item1 != 0)
				{
					if (messages != null)
					{
						messages.Add(ik.a(369724) + tuple2.Item3);
					}
					return false;
				}
				return ConfigureIISPool(poolName, messages);
			}
			catch (Exception ex)
			{
				if (messages != null)
				{
					messages.Add(ik.a(369734) + ex.Message);
				}
				return false;
			}
		}
		/// <summary>
		/// Configures the settings of an IIS application pool.
		/// </summary>
		/// <param name="poolName">Nombre del pool de aplicaciones.</param>
		/// <param name="messages">Messages.</param>
		/// <returns>Return value.</returns>
		private static bool ConfigureIISPool(string poolName, List<string> messages)
		{
			try
			{
				// Only the first two results are checked. The third and fourth calls have their
				// results ignored.
				ValueTuple<int, string, string> tuple = ab(ik.a(369758) + poolName + ik.a(369765));
				ValueTuple<int, string, string> tuple2 = ab(ik.a(369758) + poolName + ik.a(369802));
				ab(ik.a(369758) + poolName + ik.a(369835));
				ab(ik.a(369758) + poolName + ik.a(369869));
				if (tuple.Item1 == 0 && tuple2.Item1 == 0)
				{
					if (messages != null)
					{
						messages.Add(ik.a(369913) + poolName + ik.a(369904));
					}
					return true;
				}
				if (messages != null)
				{
					messages.Add(ik.a(369943));
				}
				// Returns true even when a checked call fails; only the message differs. False
				// comes only from an exception.
				return true;
			}
			catch (Exception ex)
			{
				if (messages != null)
				{
					messages.Add(ik.a(370014) + ex.Message);
				}
				return false;
			}
		}
		/// <summary>
		/// Deletes the IIS application pool
		/// </summary>
		/// <param name="poolName">Nombre del pool de aplicaciones.</param>
		/// <param name="messages">Messages.</param>
		/// <returns>Return value.</returns>
		public static bool DeleteIISPool(string poolName, List<string> messages = null)
		{
			if (messages != null)
			{
				messages.Add(ik.a(370038) + poolName);
			}
			try
			{
				if (!IsSafeCommandArgument(poolName))
				{
					return false;
				}
				// When the file named by asp is missing, this returns true, treating nothing to
				// delete as success.
				if (!File.Exists(asp))
				{
					return true;
				}
				return ab(ik.a(370070) + poolName).Item1 == 0;
			}
			catch (Exception ex)
			{
				if (messages != null)
				{
					messages.Add(ik.a(370104) + ex.Message);
				}
				return false;
			}
		}
		/// <summary>
		/// Ensures IIS parents applications.
		/// </summary>
		/// <param name="siteName">Nombre del sitio.</param>
		/// <param name="applicationPath">Ruta de la aplicación.</param>
		/// <param name="physicalBasePath">Ruta física base.</param>
		/// <param name="parentPoolName">Nombre del pool padre.</param>
		/// <param name="messages">Messages.</param>
		/// <returns>Return value.</returns>
		private static bool EnsureParentApplications(string siteName, string applicationPath, string physicalBasePath, string parentPoolName, List<string> messages)
		{
			if (!IsSafeCommandArgument(siteName) || !IsSafeCommandArgument(applicationPath) || !IsSafeCommandArgument(physicalBasePath) || !IsSafeCommandArgument(parentPoolName))
			{
				return false;
			}
			string[] array = applicationPath.TrimStart(new char[]
			{
				'/'
			}).Split(new char[]
			{
				'/'
			}, StringSplitOptions.RemoveEmptyEntries);
			// A path of zero or one segment has no parents. For example, "/a/b/c" gives "a", "b",
			// "c", and the loop handles "a" and "b" but never "c".
			if (array.Length <= 1)
			{
				return true;
			}
			string currentPath = string.Empty;
			string physicalPath = physicalBasePath;
			for (int i = 0; i < array.Length - 1; i++)
			{
				// A new hw is created each pass so that its asu holds this pass's path when its a
				// method filters the listing lines.
				hw matcher = new hw();
				currentPath = currentPath + ik.a(370126) + array[i];
				physicalPath = Path.Combine(physicalPath, array[i]);
				matcher.asu = ik.a(370117) + siteName + currentPath + ik.a(370143);
				ValueTuple<int, string, string> tuple = ab(ik.a(370124));
				// Counts as existing only when the call succeeds, its output is not blank, and at
				// least one line passes the hw predicate.
				bool appExists = tuple.Item1 == 0
					&& !string.IsNullOrWhiteSpace(tuple.Item2)
					&& tuple.Item2.Split(new char[]
					{
						'\r',
						'\n'
					}, StringSplitOptions.RemoveEmptyEntries).Any(new Func<string, bool>(matcher.a));
				if (appExists)
				{
					if (messages != null)
					{
						messages.Add(ik.a(370141) + siteName + currentPath + ik.a(370150));
					}
					continue;
				}
				string appName = siteName + currentPath + ik.a(370126);
				ValueTuple<int, string, string> tuple2 = ab(ik.a(370164) + appName + ik.a(370143));
				bool vdirExists = tuple2.Item1 == 0
					&& !string.IsNullOrWhiteSpace(tuple2.Item2)
					&& tuple2.Item2.IndexOf(ik.a(370184) + appName + ik.a(370143), StringComparison.OrdinalIgnoreCase) >= 0;
				// When only the second listing matches, a further call is made for appName. A
				// failure there is logged, but the loop still goes on to create the application.
				if (vdirExists)
				{
					if (messages != null)
					{
						messages.Add(ik.a(370179) + siteName + currentPath + ik.a(370210));
					}
					ValueTuple<int, string, string> tuple3 = ab(ik.a(370254) + appName + ik.a(370143));
					if (tuple3.Item1 != 0 && messages != null)
					{
						messages.Add(ik.a(370240) + tuple3.Item3);
					}
				}
				if (!Directory.Exists(physicalPath))
				{
					// Directory creation errors are logged and swallowed, so the later call still
					// runs even if the physical folder is missing.
					try
					{
						Directory.CreateDirectory(physicalPath);
						if (messages != null)
						{
							messages.Add(ik.a(370294) + physicalPath);
						}
					}
					catch (Exception ex)
					{
						if (messages != null)
						{
							messages.Add(ik.a(370331) + physicalPath + ik.a(370381) + ex.Message);
						}
					}
				}
				if (!string.IsNullOrEmpty(parentPoolName))
				{
					// The result of CreateIISPool is ignored here; the application is created with
					// this pool name regardless.
					CreateIISPool(parentPoolName, messages);
				}
				string poolName = string.IsNullOrEmpty(parentPoolName) ? ik.a(370376) : parentPoolName;
				if (messages != null)
				{
					messages.Add(ik.a(370395) + siteName + currentPath + ik.a(370429) + poolName + ik.a(370418));
				}
				ValueTuple<int, string, string> tuple4 = ab(ik.a(370474) + siteName + ik.a(370487) + currentPath + ik.a(370416) + physicalPath + ik.a(370433) + poolName + ik.a(370143));
				// A failed create is logged but does not stop the loop or change the result. The
				// method returns false only when an argument fails validation.
				if (tuple4.Item1 != 0)
				{
					if (messages != null)
					{
						messages.Add(ik.a(370508) + tuple4.Item3);
					}
				}
				else if (messages != null)
				{
					messages.Add(ik.a(370559) + siteName + currentPath);
				}
			}
			return true;
		}
		private static bool IsSafeCommandArgument(string value)
		{
			// Null passes the check. Any other value fails if it contains a double quote, CR, LF,
			// &, |, <, > or ^.
			return value == null || value.IndexOfAny(new char[]
			{
				'"',
				'\r',
				'\n',
				'&',
				'|',
				'<',
				'>',
				'^'
			}) < 0;
		}
	}
}
