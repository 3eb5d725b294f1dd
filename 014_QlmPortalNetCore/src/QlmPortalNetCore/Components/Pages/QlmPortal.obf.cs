/*
 * Drives the license grid's filter builder and the license info popup for a Blazor page, and sends
 * diagnostics to a log file and the Windows event log. GetLicenseFilterFields asks
 * GetLicenseColumnNames for the grid's visible columns. It keeps the names that match a filterable
 * public property of LicenseRecord and emits one filter builder field for each.
 * OpenLicenseFilterBuilder and the popup methods only change shared page state, which the markup
 * reads on the next render. WriteAppEventLog and WriteServerEventLog map their own event type
 * enums onto EventLogEntryType, pass the entry through WriteEventLog and swallow any failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using DevExpress.Blazor;
using DevExpress.Data.Filtering;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace QlmPortalNetCore.Components.Pages;

public partial class QlmPortal : ComponentBase, IAsyncDisposable
{
    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    /// <summary>
    /// Copies the current criteria into FilterPanelSortCriteria before the builder is shown. It
    /// then calls StateHasChanged so the popup appears without waiting for another event. When no
    /// criteria is set, the log text falls back to a resource string.
    /// </summary>
    private void OpenLicenseFilterBuilder()
    {
        FilterPanelWidth++;
        FilterPanelSortCriteria = FilterPanelCriteria;
        ShowLicenseFilterBuilder = true;
        StateHasChanged();
        LogEvent(ResourceStrings.GetString(196719), BlobArrayReader.GetInt32(800), QlmServerUtils.QlmApp.EventType.Information, ResourceStrings.GetString(197142), "", ResourceStrings.GetString(197237) + (FilterPanelCriteria?.ToString() ?? ResourceStrings.GetString(197565)));
    }

    /// <summary>
    ///Builds the field definitions for the license grid filter builder.
    /// </summary>
    private RenderFragment GetLicenseFilterFields()
    {
        // The fragment runs at render time, so it reads grid2 and LicenseData as they are then.
        // With no grid or no rows it adds nothing, and the builder has no fields.
        return builder =>
        {
            if (grid2 == null || LicenseData == null || LicenseData.Count == 0)
            {
                return;
            }
            List<string> fieldNames = GetLicenseColumnNames();
            // Maps each public instance property name of LicenseRecord to its type; column names
            // with no matching property are dropped below.
            Dictionary<string, Type> propertyTypes = typeof(QlmPortalNetCore.Services.LicenseInfoService.LicenseRecord).GetProperties(BindingFlags.Public | BindingFlags.Instance).ToDictionary((PropertyInfo y) => y.Name, (PropertyInfo y) => y.PropertyType);
            // Each emitted field uses three consecutive sequence numbers, so the first field takes
            // 0, 1 and 2 and the second takes 3, 4 and 5.
            var sequence = 0;
            foreach (string fieldName in fieldNames)
            {
                if (fieldName == "SelectionColumn")
                {
                    continue;
                }
                if (!propertyTypes.ContainsKey(fieldName))
                {
                    continue;
                }
                Type fieldType = propertyTypes[fieldName];
                if (!IsFilterableType(fieldType))
                {
                    continue;
                }
                builder.OpenComponent<DxFilterBuilderField>(sequence++);
                builder.AddAttribute(sequence++, "FieldName", fieldName);
                // A nullable type is unwrapped, so an int? property is offered to the builder as
                // int.
                builder.AddAttribute(sequence++, "Type", Nullable.GetUnderlyingType(fieldType) ?? fieldType);
                builder.CloseComponent();
            }
        };
    }

    /// <summary>
    ///Gets all available field names from the grid columns.
    /// </summary>
    private List<string> GetLicenseColumnNames()
    {
        if (grid2 != null)
        {
            try
            {
                // Only visible columns are read, so a hidden column never reaches the filter
                // builder by this path.
                IReadOnlyList<IGridColumn> columns = grid2.GetVisibleColumns();
                List<string> names = new List<string>();
                foreach (IGridColumn column in columns)
                {
                    // Data columns contribute their FieldName and other columns contribute their
                    // Name. A column with neither is skipped.
                    if (column is DxGridDataColumn dataColumn && !string.IsNullOrEmpty(dataColumn.FieldName))
                    {
                        names.Add(dataColumn.FieldName);
                    }
                    else if (!string.IsNullOrEmpty(column.Name))
                    {
                        names.Add(column.Name);
                    }
                }
                LogEvent(ResourceStrings.GetString(212058), BlobArrayReader.GetInt32(802), QlmServerUtils.QlmApp.EventType.Debug, ResourceStrings.GetString(212357), "", $"{ResourceStrings.GetString(212379)}{names.Count}{ResourceStrings.GetString(212454)}");
                return names;
            }
            catch (Exception ex)
            {
                LogEvent(ResourceStrings.GetString(212058), BlobArrayReader.GetInt32(803), QlmServerUtils.QlmApp.EventType.Error, ResourceStrings.GetString(212357), "", ResourceStrings.GetString(212477) + ex.Message);
            }
        }
        // Reached when grid2 is null or when reading its columns threw. The fallback lists every
        // public instance property of LicenseRecord, whether or not a matching column is visible.
        return (from p in typeof(QlmPortalNetCore.Services.LicenseInfoService.LicenseRecord).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                select p.Name).ToList();
    }

    private string GetFilterDescription()
    {
        if (FilterPanelCriteria == null)
        {
            return string.Empty;
        }
        try
        {
            string text = FilterPanelCriteria.ToString();
            // The four replacements run in order, so a later pair also acts on text produced by an
            // earlier one.
            text = text.Replace(ResourceStrings.GetString(209794), ResourceStrings.GetString(209798))
                .Replace(ResourceStrings.GetString(209802), ResourceStrings.GetString(209754))
                .Replace(ResourceStrings.GetString(209753), ResourceStrings.GetString(209756))
                .Replace(ResourceStrings.GetString(210082), ResourceStrings.GetString(210081));
            int maxLength = BlobArrayReader.GetInt32(175);
            // Longer text keeps its first maxLength characters and gets the suffix appended, so
            // the result can exceed maxLength by the length of the suffix.
            if (text.Length > maxLength)
            {
                text = string.Concat(text.Substring(0, maxLength), ResourceStrings.GetString(210137));
            }
            return text;
        }
        catch (Exception ex)
        {
            // On any failure the error is logged and a fixed resource text is returned instead of
            // the criteria text.
            LogEvent(ResourceStrings.GetString(210141), BlobArrayReader.GetInt32(804), QlmServerUtils.QlmApp.EventType.Error, ResourceStrings.GetString(210325), "", string.Concat(ResourceStrings.GetString(210417), ex.Message));
            return ResourceStrings.GetString(210395);
        }
    }

    private static void WriteToLogFile(string message)
    {
        // Any failure, such as an unwritable folder, is swallowed, so writing to the log file
        // never throws into the caller.
        try
        {
            // The folder lies under a special folder chosen by a numeric value, plus two
            // resource-named levels; CreateDirectory does nothing when the folder already exists.
            string folder = Path.Combine(Environment.GetFolderPath((Environment.SpecialFolder)BlobArrayReader.GetInt32(636)), ResourceStrings.GetString(210276), ResourceStrings.GetString(207825));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, ResourceStrings.GetString(207648));
            // Each call appends one line: a timestamp in a resource-defined format, a separator,
            // the message and a newline.
            string line = $"{DateTime.Now.ToString(ResourceStrings.GetString(206805))}{ResourceStrings.GetString(206836)}{message}{Environment.NewLine}";
            File.AppendAllText(path, line);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Prefixes the message and writes it under a resource-named event source. There is no try
    /// block here, so failures reach the caller; both wrappers below catch them.
    /// </summary>
    private static void WriteEventLog(string message, EventLogEntryType eventType, int eventID)
    {
        string text = ResourceStrings.GetString(219266) + message;
        EventLog.WriteEntry(ResourceStrings.GetString(219329), text, eventType, eventID);
    }

    private static void WriteAppEventLog(string message, QlmPortalApp.EventType eventType, int eventID)
    {
        try
        {
            EventLogEntryType entryType;
            // Only Error and Warning map directly; every other value is written as Information.
            switch (eventType)
            {
                case QlmPortalApp.EventType.Error:
                    entryType = EventLogEntryType.Error;
                    break;
                case QlmPortalApp.EventType.Warning:
                    entryType = EventLogEntryType.Warning;
                    break;
                default:
                    entryType = EventLogEntryType.Information;
                    break;
            }
            WriteEventLog(message, entryType, eventID);
        }
        catch
        {
        }
    }

    private static void WriteServerEventLog(string message, QlmServerUtils.QlmApp.EventType eventType, int eventID)
    {
        try
        {
            EventLogEntryType entryType;
            // As in WriteAppEventLog, any value other than Error or Warning, Debug included, is
            // written as Information.
            switch (eventType)
            {
                case QlmServerUtils.QlmApp.EventType.Error:
                    entryType = EventLogEntryType.Error;
                    break;
                case QlmServerUtils.QlmApp.EventType.Warning:
                    entryType = EventLogEntryType.Warning;
                    break;
                default:
                    entryType = EventLogEntryType.Information;
                    break;
            }
            WriteEventLog(message, entryType, eventID);
        }
        catch
        {
        }
    }

    private void ShowLicenseInfoDialog(GridDataColumnCellDisplayTemplateContext context, bool isComputerKey = false)
    {
        // The as cast leaves SelectedLicenseForInfo null when the row is not a LicenseRecord, and
        // the popup is still shown.
        SelectedLicenseForInfo = context.DataItem as QlmPortalNetCore.Services.LicenseInfoService.LicenseRecord;
        // IsFilterPanelOpen takes the isComputerKey argument, which is false unless the caller
        // passes true.
        IsFilterPanelOpen = isComputerKey;
        ShowLicenseInfoPopup = true;
    }

    private void CloseLicenseInfoDialog()
    {
        // Resets all three values set by ShowLicenseInfoDialog, so no earlier row or flag carries
        // over into the next open.
        ShowLicenseInfoPopup = false;
        SelectedLicenseForInfo = null;
        IsFilterPanelOpen = false;
    }
}
