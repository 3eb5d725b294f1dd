/*
 * Supports setup and upgrade with URL helpers, a timestamped copy of a configuration file and IIS
 * work run as appcmd command lines. CreateIISPool checks whether a pool exists, creates it if
 * needed, then hands off to VerifyIISPool to apply its settings. CreateIISPools runs that for four
 * fixed pool names. EnsureApplicationPath turns each parent segment of a virtual path into an IIS
 * application, creating folders and pools along the way. Command-building methods check their
 * arguments with IsSafeCommandArgument first and report progress and errors through an optional
 * messages list instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace IsUtils
{
    public partial class IsSetupUpgrade
    {
        // Metoda do porównywania nazw właściwości bez wielkości liter
        private static System.Text.Json.Nodes.JsonNode? FindJsonProperty(System.Text.Json.Nodes.JsonObject obj, string propertyName)
        {
            // Linear scan that returns the value of the first key matching case-insensitively. A
            // missing key and a key whose JSON value is null both give null.
            foreach (var property in obj)
            {
                if (property.Key.Equals(propertyName, StringComparison.OrdinalIgnoreCase))
                {
                    return property.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Splits on ';', trims each entry, drops blank ones and rejoins with ';'. When the result
        /// has no comma, trailing ';' is removed and '/' appended: "a ; b;" becomes "a;b/".
        /// </summary>
        private static string DeduplicateEntries(string input)
        {
            if (String.IsNullOrEmpty(input))
            {
                return input;
            }

            // Without any ';' there is nothing to split: "host" becomes "host/", while input
            // containing a comma is returned unchanged.
            if (input.IndexOf(";", StringComparison.OrdinalIgnoreCase) < 0)
            {
                if (input.IndexOf(",", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    input = input.TrimEnd(';') + "/";
                }
                return input;
            }

            var hosts = input.Split([';'], StringSplitOptions.RemoveEmptyEntries);
            var result = new List<string>();
            for (int i = 0; i < hosts.Length; i++)
            {
                string host = hosts[i].Trim();
                if (!String.IsNullOrEmpty(host))
                {
                    result.Add(host);
                }
            }

            var res = String.Join(";", result);
            if (res.IndexOf(",", StringComparison.OrdinalIgnoreCase) < 0)
            {
                res = res.TrimEnd(';') + "/";
            }
            return res;
        }

        static public string? ExtractBaseUrlFromWebServiceUrl(string webServiceUrl)
        {
            if (String.IsNullOrEmpty(webServiceUrl))
            {
                return "";
            }

            var baseUrl = string.Empty;

            try
            {

                Uri uri = new Uri(webServiceUrl);
                var segments = uri.Segments;
                var webService = string.Empty;
                // Without the asmx segment the whole path is kept. The query string never appears
                // because Segments excludes it.
                for (var i = 0; i < segments.Length; i++)
                {
                    if (segments[i].TrimEnd('/').Equals("mafltservice.asmx", StringComparison.OrdinalIgnoreCase))
                    {
                        break;
                    }
                    webService = webService + segments[i];
                }
                webService = webService.TrimEnd('/');
                baseUrl = $"{uri.Scheme}://{uri.Authority}{webService}";
            }
            catch
            {
                baseUrl = string.Empty;
            }

            return baseUrl;
        }

        /// <summary>
        /// Loopback hosts, IP literals, empty input and unparsable URLs all fall back to "Default
        /// Web Site". Only a DNS host name is returned as the site name.
        /// </summary>
        static public string GetIISSiteNameFromUrl(string webServiceUrl)
        {
            if (String.IsNullOrEmpty(webServiceUrl))
            {
                return "Default Web Site";
            }

            try
            {

                Uri uri = new Uri(webServiceUrl);
                string host = uri.Host;

                // Sprawdź czy to localhost lub 127.0.0.1
                if (host.Equals("localhost", StringComparison.OrdinalIgnoreCase) ||
                    host.Equals("127.0.0.1"))
                {
                    return "Default Web Site";
                }

                // Sprawdź czy host jest adresem IP
                if (System.Net.IPAddress.TryParse(host, out _))
                {
                    return "Default Web Site";
                }

                // W przeciwnym razie zwróć host
                return host;
            }
            catch
            {
                return "Default Web Site";
            }
        }

        /// <summary>
        /// Copies the file next to itself with "nieznany" and a local-time stamp (date, time,
        /// milliseconds) inserted before the extension. Any existing file with that name is
        /// overwritten, and copy errors propagate to the caller.
        /// </summary>
        private static string BackupConfigFile(string filePath)
        {
            var directory = System.IO.Path.GetDirectoryName(filePath);
            if (directory == null)
            {
                directory = "nieznany";
            }
            var fileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            var extension = System.IO.Path.GetExtension(filePath);
            string timestamp = DateTime.Now.ToString("_yyyyMMdd_HHmmss_fff");
            var backupName = fileName + "nieznany" + timestamp + extension;

            var backupPath = System.IO.Path.Combine(directory, backupName);
            System.IO.File.Copy(filePath, backupPath, true);
            return backupPath;
        }

        /// <summary>
        /// Null counts as acceptable. Otherwise the value must not contain a double quote, the
        /// cmd.exe operators &amp; | &lt; &gt; ^ or a line break, because callers splice it into a
        /// command line.
        /// </summary>
        private static bool IsSafeCommandArgument(string? value)
        {
            return value == null || value.IndexOfAny(new[] { '"', '&', '|', '<', '>', '^', '\r', '\n' }) < 0;
        }

        #region IIS

        /// <summary>
        /// Each name gets the prefix prepended when one is given. The loop keeps going after a
        /// failure so every pool is attempted, and the single manual-run hint is added once at the
        /// end.
        /// </summary>
        static public bool CreateIISPools(string poolNamePrefix, out List<string> messages)
        {
            messages = new List<string>();
            string[] poolNames = new string[]
            {
                "NetworkService",
                "qlmasp",
                "qlmaspid",
                "qlmguid"
            };
            bool result = true;

            for (int i = 0; i < poolNames.Length; i++)
            {
                if (!CreateIISPool(String.IsNullOrEmpty(poolNamePrefix) ? poolNames[i] : poolNamePrefix + poolNames[i], messages))
                {
                    result = false;
                }
            }


            if (!result)
            {
                messages.Add("Uruchom polecenie ręcznie ze względu na brak uprawnień");
            }

            return result;
        }

        static public bool CreateIISPool(string poolName, List<string>? messages = null)
        {
            messages?.Add("Sprawdź, czy pula IIS istnieje. Jeśli nie, to ją utwórz: " + poolName);

            try
            {
                // Absence of the file at IisConfigPath is treated as a non-Windows or non-IIS
                // host, so nothing is attempted.
                if (!File.Exists(IisConfigPath))
                {
                    messages?.Add("!!! TĘ AKCJĘ MOŻNA WYKONAĆ TYLEŹ NA SERWERZE WINDOWS");
                    return false;
                }

                if (!IsSafeCommandArgument(poolName))
                {
                    return false;
                }

                // 1) wyszukaj czy pula istnieje
                var findPoolName = Utils_IS_Svr.Utils_Windows.ExecuteWindowsCommandWithResults("appcmd list apppool " + poolName);
                // An existing pool needs a zero exit code and its name somewhere in the output. It
                // still goes through VerifyIISPool so its settings are reapplied.
                if (findPoolName.ExitCode == 0)
                {
                    // pula już istnieje
                    if (findPoolName.Output.Contains(poolName))
                    {
                        messages?.Add($"Pula IIS '{poolName}' istnieje. Utworzenie jej zostało pominięte.");
                        return VerifyIISPool(poolName, messages);
                    }
                }

                // 2. Tworzenie puli w IIS
                var cmd = "appcmd add apppool /name:" + poolName;
                var results = Utils_IS_Svr.Utils_Windows.ExecuteWindowsCommandWithResults(cmd);
                if (results.ExitCode != 0)
                {
                    // Item3 of the command result is used as the error text.
                    messages?.Add("Nie udało się utworzyć puli IIS. Błąd: " + results.Item3);
                    return false;
                }

                return VerifyIISPool(poolName, messages);
            }
            catch (Exception ex)
            {
                messages?.Add("Nie udało się utworzyć puli IIS. Trzeba bedzie zrobić to ręcznie, jeżeli pula nie istnieje. Błąd: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sets the NetworkService identity, a zero idle timeout, an empty managed runtime version
        /// and AlwaysRunning start mode. Only the identity and timeout exit codes decide which
        /// message is added.
        /// </summary>
        static private bool VerifyIISPool(string poolName, List<string>? messages)
        {
            try
            {
                if (!IsSafeCommandArgument(poolName))
                {
                    return false;
                }

                var identityResult = Utils_IS_Svr.Utils_Windows.ExecuteWindowsCommandWithResults("appcmd set apppool " + poolName + " /processModel.identityType:NetworkService");
                var timeoutResult = Utils_IS_Svr.Utils_Windows.ExecuteWindowsCommandWithResults("appcmd set apppool " + poolName + " /processModel.idleTimeout:\"0.00:00:00\"");
                Utils_IS_Svr.Utils_Windows.ExecuteWindowsCommandWithResults("appcmd set apppool " + poolName + " /managedRuntimeVersion:\"\"");
                Utils_IS_Svr.Utils_Windows.ExecuteWindowsCommandWithResults("appcmd set apppool " + poolName + " /startMode:AlwaysRunning");

                // Both outcomes return true. False comes only from an unsafe name or an exception.
                if (identityResult.ExitCode == 0 && timeoutResult.ExitCode == 0)
                {
                    messages?.Add("Pula IIS '" + poolName + "' została skonfigurowana.");
                    return true;
                }

                messages?.Add("Nie udało się w pełni skonfigurować puli IIS. Trzeba będzie zrobić to ręcznie.");
                return true;
            }
            catch (Exception ex)
            {
                messages?.Add("Nie udało się skonfigurować puli IIS. Trzeba będzie zrobić to ręcznie, jeżeli pula nie istnieje. Błąd: " + ex.Message);
                return false;
            }
        }


        static public bool DeleteIISPool(string poolName, List<string>? messages = null)
        {
            messages?.Add("Sprawdź, czy pula IIS istnieje. Jeśli nie, to ją utwórz: " + poolName);

            try
            {
                // Without the IIS configuration file there is no pool to delete, so this counts as
                // success.
                if (!File.Exists(IisConfigPath))
                {
                    return true;
                }

                if (!IsSafeCommandArgument(poolName))
                {
                    return false;
                }

                var cmd = "appcmd delete apppool " + poolName;
                var results = Utils_IS_Svr.Utils_Windows.ExecuteWindowsCommandWithResults(cmd);

                // Success is taken purely from appcmd's exit code.
                return results.ExitCode == 0;
            }
            catch (Exception ex)
            {
                messages?.Add("Nie udało się utworzyć puli IIS. Trzeba będzie zrobić to ręcznie, jeżeli pula nie istnieje. Błąd: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Creates IIS applications for every segment except the last. "/a/b/c" under root R yields
        /// "/a" at R\a and "/a/b" at R\a\b. One segment or fewer needs nothing and returns true.
        /// </summary>
        static private bool EnsureApplicationPath(string siteName, string virtualPath, string physicalRoot, string poolName, List<string>? messages)
        {
            var segments = virtualPath.Trim('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segments.Length <= 1)
            {
                return true;
            }

            if (!IsSafeCommandArgument(siteName) || !IsSafeCommandArgument(virtualPath) ||
                !IsSafeCommandArgument(physicalRoot) || !IsSafeCommandArgument(poolName))
            {
                return false;
            }

            string appPath = "";
            string physicalPath = physicalRoot;
            // appPath and physicalPath accumulate across iterations, so each level nests inside
            // the previous one.
            for (int i = 0; i < segments.Length - 1; i++)
            {
                var filter = new LineFilter();
                appPath = appPath + "/" + segments[i];
                physicalPath = Path.Combine(physicalPath, segments[i]);
                // The full application list is fetched again on every level, so applications
                // created in earlier iterations are seen.
                var listResult = Utils_IS_Svr.Utils_Windows.ExecuteWindowsCommandWithResults("appcmd list app");
                // Lines are matched against a target of the form APP "site/a".
                filter.targetValue = "APP \"" + siteName + appPath + "\"";

                bool appExists = listResult.ExitCode == 0
                    && !String.IsNullOrWhiteSpace(listResult.Output)
                    && listResult.Output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Any(filter.MatchesValue);

                // An existing application is left untouched, including its pool and physical path.
                if (appExists)
                {
                    messages?.Add("Aplikacja IIS '" + siteName + appPath + "' już istnieje.");
                    continue;
                }

                var vdirPath = siteName + appPath + "/";
                var vdirResult = Utils_IS_Svr.Utils_Windows.ExecuteWindowsCommandWithResults("appcmd list vdir \"" + vdirPath + "\"");
                bool vdirExists = vdirResult.ExitCode == 0
                    && !String.IsNullOrWhiteSpace(vdirResult.Output)
                    && vdirResult.Output.IndexOf("VDIR \"" + vdirPath + "\"", StringComparison.OrdinalIgnoreCase) >= 0;

                // A plain virtual directory at the same path would block "appcmd add app", so it
                // is deleted first. A failed delete is only reported, and creation is still
                // attempted.
                if (vdirExists)
                {
                    messages?.Add("Katalog wirtualny '" + siteName + appPath + "' zostanie zastąpiony aplikacją.");
                    var deleteResult = Utils_IS_Svr.Utils_Windows.ExecuteWindowsCommandWithResults("appcmd delete vdir \"" + vdirPath + "\"");
                    if (deleteResult.ExitCode != 0)
                    {
                        messages?.Add("Nie udało się usunąć katalogu wirtualnego. Błąd: " + deleteResult.Item3);
                    }
                }

                // A directory creation failure is reported but does not stop the application from
                // being added.
                if (!Directory.Exists(physicalPath))
                {
                    try
                    {
                        Directory.CreateDirectory(physicalPath);
                        messages?.Add("Utworzyłem katalog " + physicalPath);
                    }
                    catch (Exception ex)
                    {
                        messages?.Add("Nie udało się utworzyć katalogu '" + physicalPath + "'. Błąd: " + ex.Message);
                    }
                }

                // The pool is created or reconfigured on each iteration that adds an application;
                // its result is not checked.
                if (!String.IsNullOrEmpty(poolName))
                {
                    CreateIISPool(poolName, messages);
                }

                // Without a pool name the application goes into DefaultAppPool.
                var appPool = String.IsNullOrEmpty(poolName) ? "DefaultAppPool" : poolName;
                messages?.Add($"Tworzę aplikację IIS '{siteName}{appPath}' w puli '{appPool}'.");

                var addResult = Utils_IS_Svr.Utils_Windows.ExecuteWindowsCommandWithResults(
                    $"appcmd add app /site.name:\"{siteName}\" /path:{appPath} /physicalPath:\"{physicalPath}\" /applicationPool:\"{appPool}\"");
                // Add failures are only reported. The method still returns true after the loop, so
                // callers learn of per-level problems only from messages.
                if (addResult.ExitCode != 0)
                {
                    messages?.Add("Nie udało się utworzyć aplikacji IIS. Błąd: " + addResult.Item3);
                }
                else
                {
                    messages?.Add("Aplikacja IIS utworzona: " + siteName + appPath);
                }
            }

            return true;
        }

        #endregion
    }
}
