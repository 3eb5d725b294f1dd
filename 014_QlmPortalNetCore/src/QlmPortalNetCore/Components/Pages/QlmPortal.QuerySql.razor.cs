/*
 * Builds the SQL text for a named stored query, handles page-size changes for the grid, and
 * records audit events for operations on activation keys. GetQuerySql looks the query up through
 * the portal's queries manager, expands it, and returns a statement that yields JSON. Every
 * failure path returns a fixed SELECT that yields an Error column instead of throwing. The
 * page-size helpers update _pageSize before reloading, so the reload reads the new size. The two
 * operation methods send audit rows through _Db.QlmDataExec for the current user and write one
 * success or error event per key.
 */
using DevExpress.Data;
using DevExpress.Data.Filtering;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using System.Data;
using System.Globalization;
using System.Text;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : IAsyncDisposable
    {
        /// <summary>
        /// Any failure returns a one-row JSON error query rather than throwing: an unknown name
        /// logs event 1252 and an exception logs event 1253.
        /// </summary>
        private string GetQuerySql(string name)
        {
            try
            {
                QlmServerUtils.IsQueriesMgr qm = GetPortalApp().GetQueriesMgr();
                QlmServerUtils.IsQuery? ssql = qm.GetQuery(name);
                if (ssql == null) { LogEvent(this.oQlmServerSystem, 1252, QlmServerUtils.QlmApp.EventType.Error, "GetSqlFromGrid", "", $@"Request ""{name}"" (not found)"); return $"SELECT '{GetFallbackValue()}' AS Error FOR JSON PATH"; }
                string szSql = qm.ParseSql(ssql?.Sql ?? string.Empty);
                if (string.IsNullOrWhiteSpace(szSql)) return $"SELECT '{GetFallbackValue()}' AS Error FOR JSON PATH";
                // The text is trimmed before the prefix check, so leading whitespace does not hide
                // a "return " prefix.
                szSql = szSql.Trim();

                // For a query such as "return abc", everything after the word "return" (" abc",
                // including the leading space) goes into @P. The T-SQL then walks @P in steps of
                // at most 54 characters, concatenates the pieces and returns them in a single
                // SQL_XML_RESULT column.
                if (szSql.StartsWith("return ", StringComparison.OrdinalIgnoreCase))
                {
                    string szP = szSql[(szSql.IndexOf("return", StringComparison.OrdinalIgnoreCase) + 6)..];
                    return $@"
    DECLARE @P VARCHAR(MAX) = N'MODIFIED BY ALTEVIA : " + szP + @"';
    DECLARE @PINDEX INT = 1;
	DECLARE @LINEWIDTH INT = 54;
	DECLARE @PGLENGTHM1 INT = LEN(@P);
	DECLARE @TMPRESULT VARCHAR(MAX) = '';
	WHILE @PINDEX < @PGLENGTHM1
	BEGIN
	  DECLARE @NBRCHARTORETREIVE INT =
	      CASE
		    WHEN (@PINDEX + (@LINEWIDTH-1)) >= @PGLENGTHM1 THEN @PGLENGTHM1 - @PINDEX
		    ELSE @LINEWIDTH
	      END;
	  SELECT @TMPRESULT = @TMPRESULT
		+ CONVERT(VARCHAR(MAX), SUBSTRING(@P, @PINDEX,@NBRCHARTORETREIVE),1);
	  SET @PINDEX = @PINDEX + @NBRCHARTORETREIVE;
	END;
    SELECT @TMPRESULT AS SQL_XML_RESULT;";
                }
                else if (!szSql.Contains("ERROR:", StringComparison.OrdinalIgnoreCase))
                {
                    szSql += @" FOR JSON PATH";
                }

                return szSql;
            }
            catch (Exception e)
            {
                LogEvent(this.oQlmServerSystem, 1253, QlmServerUtils.QlmApp.EventType.Error, "GetSqlFromGrid", "", e.Message);
                return $"SELECT '{GetFallbackValue()}' AS Error FOR JSON PATH";
            }
        }

        private string GetFallbackValue()
        {
            return "Unknown Error";
        }

        /// <summary>
        /// This reloads both the grid data and the data grid for the new size before rendering.
        /// </summary>
        async Task ResizePageAsync(int newPageSize)
        {
            this._pageSize = newPageSize;
            await LoadGridDataAsync();
            await LoadDataGridAsync();
            await InvokeAsync(StateHasChanged);
        }


        /// <summary>
        /// Only the data grid is reloaded here. The cleanup flag is set after the first render, and
        /// a second StateHasChanged makes a later render see it.
        /// </summary>
        private async Task ApplyPageSizeAsync2(int newPageSize)
        {
            _pageSize = newPageSize;
            await LoadDataGridAsync();
            await InvokeAsync(StateHasChanged);
            _needsScrollCleanup = true;
            StateHasChanged();
        }

        /// <summary>
        /// The audit call writes one event for a single key. A null key is replaced by a resource
        /// string in most parameters, and by an empty string in the trimmed key parameter.
        /// </summary>
        private async Task ActivateOperationAsync(string activationKey, string operationName, int baseEventId)
        {
            string username = _CurrentUser;
            string operation = operationName;
            try
            {
                var ret = await _Db.QlmDataExec(this.oQlmServerSystem, "UspLogAuditEvent", ResourceStrings.GetString(190857), new[] { username, ResourceStrings.GetString(194353), operation }, new[] { username, activationKey ?? ResourceStrings.GetString(951), operation },
                [
                        ResourceStrings.GetString(106894),
                        ResourceStrings.GetString(193347),
                        ResourceStrings.GetString(194365)
                ],
                [
                        ResourceStrings.GetString(1298),
                        (activationKey ?? ResourceStrings.GetString(951)).Trim() + ResourceStrings.GetString(106746) + operation,
                        ResourceStrings.GetString(193347),
                        (activationKey ?? string.Empty).Trim(),
                        ResourceStrings.GetString(194365),
                        baseEventId.ToString(CultureInfo.InvariantCulture)
                ],
                DebugSql: ResourceStrings.GetString(193184));

                // Success is decided by comparing the returned r value with a resource string. A
                // match logs baseEventId as Information marked NOTIFY=EMAIL. Any other value logs
                // baseEventId + 1 as an Error, carrying the returned e text.
                if (ret?.r == ResourceStrings.GetString(193173))
                {
                    LogEvent(this.oQlmServerSystem, baseEventId, QlmServerUtils.QlmApp.EventType.Information,
                             ResourceStrings.GetString(194372), "NOTIFY=EMAIL",
                    $"OPERATION=[{operation}], TO_USER=[{username}], FROM_USER=[{username}], OBJECT_KEY=[{activationKey}]");
                }
                else
                {
                    LogEvent(this.oQlmServerSystem, baseEventId + 1, QlmServerUtils.QlmApp.EventType.Error, ResourceStrings.GetString(194372), ResourceStrings.GetString(194394), ret?.e ?? string.Empty);
                }
            }
            catch (Exception e)
            {
                LogEvent(this.oQlmServerSystem, baseEventId + 1, QlmServerUtils.QlmApp.EventType.Error, ResourceStrings.GetString(194372), ResourceStrings.GetString(194394), e.Message);
            }
        }
        /// <summary>
        /// A header audit call runs first. The keys are processed only if it returns at least one
        /// table, and then activationKeys must be a list.
        /// </summary>
        private async Task RunOperationAsync(string operation, List<string>? activationKeys = null, int baseEventId = 1500)
        {
            string username = _CurrentUser;
            try
            {
                DataSet rs = await _Db.QlmDataExec(this.oQlmServerSystem, "UspLogAuditEvent", ResourceStrings.GetString(193952), new[] { username, ResourceStrings.GetString(193958), operation });
                if (rs?.Tables.Count >= 1)
                {
                    // Each key is written separately. Its own try/catch means a failing key is
                    // logged and the loop moves on to the next key.
                    for (int jtel = 0; jtel < activationKeys!.Count; jtel++)
                    {
                        string aKey = activationKeys[jtel];
                        try
                        {

                            var ret = await _Db.QlmDataExec(this.oQlmServerSystem, "UspLogAuditEvent",
                                [ResourceStrings.GetString(129211), ResourceStrings.GetString(193347), ResourceStrings.GetString(194365)], [aKey.Trim() + ResourceStrings.GetString(106746) + operation, aKey.Trim(), (baseEventId + jtel).ToString(System.Globalization.CultureInfo.InvariantCulture)],
                            DebugSql: ResourceStrings.GetString(193184));

                            // Event ids depend on the key's position. With baseEventId 1500 and
                            // the second key (jtel 1), success logs 1500 and an error logs 1501.
                            if (ret?.r == ResourceStrings.GetString(193173))
                            {
                                LogEvent(this.oQlmServerSystem, baseEventId + jtel - 1, QlmServerUtils.QlmApp.EventType.Information,
                                         ResourceStrings.GetString(194372), "NOTIFY=EMAIL",
                                $"OPERATION=[{operation}], TO_USER=[{username}], FROM_USER=[{username}], OBJECT_KEY=[{aKey}]");
                            }
                            else
                            {
                                LogEvent(this.oQlmServerSystem, baseEventId + jtel, QlmServerUtils.QlmApp.EventType.Error, ResourceStrings.GetString(194372), ResourceStrings.GetString(194394), ret?.e ?? string.Empty);
                            }
                        }
                        catch (Exception e)
                        {
                            LogEvent(this.oQlmServerSystem, baseEventId + jtel, QlmServerUtils.QlmApp.EventType.Error, ResourceStrings.GetString(194372), ResourceStrings.GetString(194394), e.Message);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure in the header call, or outside the per-key handlers, logs baseEventId
                // + 1 using a different message resource.
                LogEvent(this.oQlmServerSystem, baseEventId + 1, QlmServerUtils.QlmApp.EventType.Error, ResourceStrings.GetString(194372), ResourceStrings.GetString(194457), e.Message);
            }
        }

    }
}
