/*
 * Fills email text with license data and reads email templates from the portal database, as part
 * of the QlmSendMail component. ProcessContentVariables is the entry point for content. It checks
 * for license markers and the selected license list, then either repeats a table row once per
 * license through ExpandLicenseTable or fills variables from the first selected license. Both
 * paths end in ReplaceVariablesForSingleLicense, which swaps placeholders for LicenseRecord
 * property values. LoadTemplateTable and GetTemplateHtmlByName each get their own connection
 * through CreateDbConnection, run one query, copy the rows into a DataTable and close the
 * connection before returning. Failures are logged through LogPortalEvent and come back as the
 * unchanged content, null or an empty string rather than as exceptions.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using ZallaTra;
using Microsoft.AspNetCore.Components;
using QlmPortalNetCore.Services;
using static QlmPortalNetCore.Services.LicenseInfoService;
using QlmServerUtils;
using static QlmServerUtils.QlmApp;

namespace QlmPortalNetCore.Components.Shared
{
    using LicenseRecord = QlmPortalNetCore.Services.LicenseInfoService.LicenseRecord;
    public partial class QlmSendMail : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Process email content to replace variables with license data
        /// </summary>
        private string ProcessContentVariables(string content)
        {
            // Null or empty content is returned as is, so callers get back exactly what they
            // passed.
            if (string.IsNullOrEmpty(content))
                return content;

            // Check if content has any license-related markers worth processing
            if (!content.Contains(ResourceStrings.GetString(109665)) && !content.Contains(ResourceStrings.GetString(109692)))
                return content;

            // Every failure inside is logged and swallowed, and content keeps the value it last
            // had; a throw from the single-license replacement therefore leaves the original text.
            try
            {
                // This only logs the count; the null and empty cases are handled by the check
                // below.
                if (SelectedLicenses != null)
                {
                    LogPortalEvent(ResourceStrings.GetString(109650), BlobArrayReader.GetInt32(81),
                        EventType.Information, ResourceStrings.GetString(109662), "", ResourceStrings.GetString(110048) + SelectedLicenses.Count);
                }

                // With no licenses there is nothing to substitute, so the content goes back
                // untouched after a warning that says whether the list was null or only empty.
                if (SelectedLicenses == null || SelectedLicenses.Count <= 0)
                {
                    LogPortalEvent(ResourceStrings.GetString(109650), BlobArrayReader.GetInt32(637),
                        EventType.Warning, ResourceStrings.GetString(109662), "",
                        ResourceStrings.GetString(110406) + (SelectedLicenses != null
                            ? ResourceStrings.GetString(107260) + SelectedLicenses.Count + ResourceStrings.GetString(121972)
                            : ResourceStrings.GetString(121980)));
                }
                else
                {
                    // The table marker decides the mode: with it, each selected license gets its
                    // own copy of the row; without it, only SelectedLicenses[0] is used and any
                    // further selections are ignored.
                    if (content.Contains(ResourceStrings.GetString(109634)))
                    {
                        // Table block: replicate the row for each license
                        LogPortalEvent(ResourceStrings.GetString(109650), BlobArrayReader.GetInt32(85),
                            EventType.Information, ResourceStrings.GetString(109662), "", ResourceStrings.GetString(110040));
                        // ExpandLicenseTable reads SelectedLicenses.Count without a null check,
                        // relying on this branch having already ruled out null and empty lists.
                        content = ExpandLicenseTable(content, ResourceStrings.GetString(109634));
                    }
                    else
                    {
                        // Use single license replacement
                        content = ReplaceVariablesForSingleLicense(content, SelectedLicenses[0]);
                    }

                    // This is logged after either mode returns, including when ExpandLicenseTable
                    // gave back the content unchanged after its own warning.
                    LogPortalEvent(ResourceStrings.GetString(109650), BlobArrayReader.GetInt32(272),
                        EventType.Information, ResourceStrings.GetString(109662), "", ResourceStrings.GetString(109837));
                }
            }
            catch (Exception ex)
            {
                LogPortalEvent(ResourceStrings.GetString(109650), BlobArrayReader.GetInt32(639),
                    EventType.Error, ResourceStrings.GetString(109662), "", ResourceStrings.GetString(122360) + ex.Message);
            }

            return content;
        }

        /// <summary>
        /// Replace variables in license table block using Regex
        /// Extracts row template from the table section and replaces variables per license
        /// </summary>
        private string ExpandLicenseTable(string content, string tableMarker)
        {
            // Any exception is logged and the original content returned, so the caller never
            // receives a partly expanded table.
            try
            {
                // Find the table section using markers
                int tableStart = content.IndexOf(tableMarker);
                // Three markers must appear in order: the table marker, then the section start
                // searched from it, then the section end searched from the section start. If any
                // one is missing, the content is returned unchanged. Only the last two searches
                // ignore case.
                if (tableStart < 0)
                    return content;

                int sectionStart = content.IndexOf(ResourceStrings.GetString(122383), tableStart, StringComparison.OrdinalIgnoreCase);
                if (sectionStart < 0)
                    return content;

                int tableEnd = content.IndexOf(ResourceStrings.GetString(122470), sectionStart, StringComparison.OrdinalIgnoreCase);
                if (tableEnd < 0)
                    return content;

                // Extract the table section between markers
                tableEnd += ResourceStrings.GetString(122470).Length;
                // tableEnd has been moved past the end marker, so the section includes both its
                // start and end markers. For example, with sectionStart 10 and an 8-character end
                // marker found at 50, tableEnd becomes 58 and the section is 48 characters long.
                string tableSection = content.Substring(sectionStart, tableEnd - sectionStart);

                // Extract the row template from between its delimiters
                var extractMatches = Regex.Matches(tableSection, ResourceStrings.GetString(122791), RegexOptions.Singleline);

                // The row template is the second match, so fewer than two matches means there is
                // no row to repeat and the content stays as it was.
                if (extractMatches.Count < 2)
                {
                    LogPortalEvent(ResourceStrings.GetString(122762), BlobArrayReader.GetInt32(80),
                        EventType.Warning, ResourceStrings.GetString(122774), "", ResourceStrings.GetString(122859));
                    return content;
                }

                LogPortalEvent(ResourceStrings.GetString(122762), BlobArrayReader.GetInt32(82),
                    EventType.Information, ResourceStrings.GetString(122774), "",
                    ResourceStrings.GetString(122682) + extractMatches.Count + ResourceStrings.GetString(122727) + SelectedLicenses.Count + ResourceStrings.GetString(122746));

                var replacementBuilder = new StringBuilder();
                // Match index 1 is taken as the row template; any further matches are not used.
                string rowTemplate = extractMatches[1].Value;

                foreach (var license in SelectedLicenses)
                {
                    // Each license fills a fresh copy of the template, and AppendLine adds a line
                    // break after every row, so three licenses yield three rows, each followed by
                    // a newline.
                    string replacedContent = ReplaceVariablesForSingleLicense(rowTemplate, license);
                    replacementBuilder.AppendLine(replacedContent);
                }

                // Build the replacement content
                string replacementContent = tableSection.Replace(rowTemplate, replacementBuilder.ToString());
                // The prefix stops at tableStart, not sectionStart, so the table marker and any
                // text between it and the section start are dropped from the result. The Replace
                // above swaps every occurrence of the row text within the section, not only the
                // matched one.
                string beforeTable = content.Substring(0, tableStart);
                // Everything after the section's end marker is kept as is.
                string afterTable = content.Substring(tableEnd);

                // Replace the original table section with the replacement content
                return beforeTable + replacementContent + afterTable;
            }
            catch (Exception ex)
            {
                LogPortalEvent(ResourceStrings.GetString(122762), BlobArrayReader.GetInt32(84),
                    EventType.Error, ResourceStrings.GetString(122774), "", ResourceStrings.GetString(122695) + ex.Message);
                return content;
            }
        }

        /// <summary>
        /// Replace variables for a single license using regex pattern
        /// </summary>
        private string ReplaceVariablesForSingleLicense(string content, LicenseRecord license)
        {
            // Pre-compute property dictionary for O(1) lookup
            var propMap = typeof(LicenseRecord)
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .ToDictionary(p => p.Name, p => p, StringComparer.OrdinalIgnoreCase);

            // A placeholder name starts with a letter or underscore and continues with letters,
            // digits or underscores. It is opened by { or % and closed by } or %, and the two need
            // not match, so {Name% and %Name} are found too. The property map is rebuilt on every
            // call, and its comparer makes the name lookup ignore case.
            return Regex.Replace(content, @"[{%]([a-zA-Z_][a-zA-Z0-9_]*)[}%]", match =>
            {
                string variableName = match.Groups[1].Value;
                
                // For content "Hi {x} and %y%", if x names a public property holding 42 and y
                // names none, the result is "Hi 42 and %y%".
                if (propMap.TryGetValue(variableName, out var prop))
                {
                    var value = prop.GetValue(license);
                    // A null property value becomes an empty string, so the placeholder disappears
                    // rather than staying visible.
                    return value?.ToString() ?? string.Empty;
                }
                
                // Return original match for unknown variables
                return match.Value;
            });
        }

        private static DbConnection CreateDbConnection(string connectionString)
        {
            // Null is the failure signal here; both callers in this class check for it before
            // building a command.
            DbConnection connection = null;
            try
            {
                connection = ZallaTraFactory.CreateConnection(connectionString);
            }
            catch (Exception ex)
            {
                // The failure is logged twice, once with a prefixed message and once with the bare
                // exception message.
                LogPortalEvent(ResourceStrings.GetString(119231), BlobArrayReader.GetInt32(38),
                    EventType.Error, ResourceStrings.GetString(119185), "", ResourceStrings.GetString(116896) + ex.Message);
                connection = null;
                LogPortalEvent(ResourceStrings.GetString(119231), BlobArrayReader.GetInt32(141),
                    EventType.Error, ResourceStrings.GetString(119185), "", ex.Message);
            }

            return connection;
        }

        // Fetch email template records, filtered by affiliate and optional template name
        private DataTable LoadTemplateTable(string templateName)
        {
            // Returns null on a failed connection, an invalid affiliate or any exception, and a
            // filled DataTable otherwise; callers cannot tell these failures apart from the return
            // value.
            DataTable dt = null;
            DbConnection conn = null;
            try
            {
                conn = CreateDbConnection(GetPortalApp().connectionString);
                if (conn == null)
                {
                    LogPortalEvent(ResourceStrings.GetString(116951), BlobArrayReader.GetInt32(44), EventType.Error,
                        ResourceStrings.GetString(116793), "", ResourceStrings.GetString(118363));
                    return null;
                }

                string whereClause = string.Empty;
                // The template name is optional. When it is given, it is trimmed, its single
                // quotes are doubled, and it is wrapped between two fixed fragments to form the
                // filter text appended after the base query.
                if (!string.IsNullOrEmpty(templateName))
                {
                    whereClause = ResourceStrings.GetString(129612) + templateName.Trim().Replace("'", "''") + ResourceStrings.GetString(127329);
                }

                using (DbCommand cmd = ZallaTraFactory.CreateCommand(conn))
                {
                    // The affiliate is checked before any query text is set; an invalid one
                    // returns null, and the finally block still closes the connection.
                    QlmUserGroup userGroup = ResolveAffiliate();
                    if (!AffiliateService.IsAffiliateValid(userGroup, LogFailure))
                    {
                        return null;
                    }
                    else if (string.Compare(userGroup.AffiliateID.Trim(), ResourceStrings.GetString(127332), true) != 0)
                    {
                        // Affiliates other than the one fixed ID compared case-insensitively above
                        // get a query filtered by their affiliate ID as a parameter. The parameter
                        // name depends on whether the connection's runtime type name contains a
                        // fixed text, which sets isSqlServer.
                        bool isSqlServer = conn.GetType().Name.Contains(ResourceStrings.GetString(127337), StringComparison.OrdinalIgnoreCase);
                        string paramName = isSqlServer ? ResourceStrings.GetString(124977) : ResourceStrings.GetString(124964);

                        cmd.CommandText = ResourceStrings.GetString(126257) + paramName;

                        var param = cmd.CreateParameter();
                        if (!isSqlServer) param.ParameterName = ResourceStrings.GetString(124964);
                        else param.ParameterName = paramName;
                        param.Value = userGroup.AffiliateID;
                        cmd.Parameters.Add(param);

                        LogPortalEvent(ResourceStrings.GetString(116951), BlobArrayReader.GetInt32(640), 
                            EventType.Verbose, ResourceStrings.GetString(116793), "", 
                            ResourceStrings.GetString(126537) + (isSqlServer ? ResourceStrings.GetString(126884) : ResourceStrings.GetString(126544)) + ResourceStrings.GetString(126903) + userGroup.AffiliateID);
                    }
                    else
                    {
                        // The matching affiliate gets the base query with no affiliate filter.
                        cmd.CommandText = ResourceStrings.GetString(126965);
                    }

                    // The template filter is appended in both branches, after the affiliate clause
                    // when there is one.
                    cmd.CommandText += whereClause;
                    cmd.CommandType = CommandType.Text;

                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }
                    
                    // CloseConnection closes the connection when the reader is disposed; the Close
                    // in finally then runs on an already closed connection, which DbConnection
                    // permits.
                    using (var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        dt = new DataTable();
                        // DataTable.Load copies all rows before the reader is disposed, so the
                        // table stays usable after the connection is closed.
                        dt.Load(reader);
                    }
                    return dt;
                }
            }
            catch (Exception ex)
            {
                LogPortalEvent(ResourceStrings.GetString(116951), BlobArrayReader.GetInt32(641), 
                    EventType.Error, ResourceStrings.GetString(116793), "",
                    ResourceStrings.GetString(122940) + ex.Message);
                return null;
            }
            finally
            {
                // This runs on every exit path, including the early null returns taken after the
                // connection was created.
                conn?.Close();
            }
        }

        // Return the EmailTemplateHtml for a given templateName
        public string GetTemplateHtmlByName(string templateName)
        {
            // Blank or whitespace-only names return an empty string without touching the database.
            if (string.IsNullOrWhiteSpace(templateName))
            {
                LogPortalEvent(ResourceStrings.GetString(123633), BlobArrayReader.GetInt32(91), EventType.Information,
                    ResourceStrings.GetString(124071), "", ResourceStrings.GetString(72389));
                return string.Empty;
            }

            try
            {
                DataTable dt = null;
                DbConnection conn = null; 
                try
                {
                    conn = CreateDbConnection(GetPortalApp().connectionString);
                    if (conn == null)
                    {
                        LogPortalEvent(ResourceStrings.GetString(123633), BlobArrayReader.GetInt32(74),
                            EventType.Error, ResourceStrings.GetString(124071), "",
                            ResourceStrings.GetString(72412));
                        return string.Empty;
                    }

                    // The name is trimmed, its single quotes are doubled, and it is placed between
                    // two fixed fragments. Unlike LoadTemplateTable, this query has no affiliate
                    // check or filter.
                    string whereClause = ResourceStrings.GetString(72193) + templateName.Trim().Replace("'", "''") + ResourceStrings.GetString(72285);
                    using (DbCommand cmd = ZallaTraFactory.CreateCommand(conn))
                    {
                        cmd.CommandText = ResourceStrings.GetString(69810) + whereClause;
                        cmd.CommandType = CommandType.Text;
                        if (conn.State != ConnectionState.Open)
                        {
                            conn.Open();
                        }

                        using (var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                        {
                            dt = new DataTable();
                            dt.Load(reader);
                        }
                    }

                    // Only the first row is read if several templates share the name.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // A DBNull cell turns into an empty string through ToString. A missing
                        // column throws and ends in the outer catch, which also returns an empty
                        // string.
                        string html = dt.Rows[0][ResourceStrings.GetString(69757)]?.ToString() ?? string.Empty;
                        LogPortalEvent(ResourceStrings.GetString(123633), BlobArrayReader.GetInt32(94), EventType.Information,
                            ResourceStrings.GetString(124071), "",
                            ResourceStrings.GetString(69707) + templateName + ResourceStrings.GetString(70068) + html.Length);
                        return html;
                    }
                    LogPortalEvent(ResourceStrings.GetString(123633), BlobArrayReader.GetInt32(642),
                        EventType.Warning, ResourceStrings.GetString(124071), "",
                        ResourceStrings.GetString(70037) + templateName + ResourceStrings.GetString(71553));
                    // An empty string means no template, a failed connection, a blank name or an
                    // error alike; the log entry is the only way to tell them apart.
                    return string.Empty;
                }
                finally
                {
                    // The inner finally closes the connection before the outer catch runs, so an
                    // exception is logged only after cleanup.
                    conn?.Close();
                }
            }
            catch (Exception ex)
            {
                LogPortalEvent(ResourceStrings.GetString(123633), BlobArrayReader.GetInt32(97), EventType.Error,
                    ResourceStrings.GetString(124071), "",
                    ResourceStrings.GetString(69259) + templateName + ResourceStrings.GetString(69314) + ex.Message);
                return string.Empty;
            }
        }
    }
}
