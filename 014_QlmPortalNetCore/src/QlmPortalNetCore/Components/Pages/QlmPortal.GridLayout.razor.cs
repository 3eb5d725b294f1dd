/*
 * Supplies the customer grid's column chooser and loads saved grid layouts into DevExpress layout
 * events. ToggleColumnChooser opens the chooser on CustomerGrid, or sets ErrorMessage and
 * ShowErrorPopup when the grid is unset or the call throws. Both layout handlers fetch a string
 * through GetLayoutPath, deserialize it directly as a GridPersistentLayout and assign it to the
 * event args. Every failure is logged and swallowed, and each handler returns an already completed
 * task, so a bad layout leaves the grid's default layout in place.
 */
using DevExpress.Blazor;
using DevExpress.Data.Filtering;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Data.SqlClient;
using QlmLicenseLib;
using QlmUtils;
using System.IO.Compression;
using ViewData = System.ValueTuple<string, object?>;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        #region Grid Column Chooser  
        private void ToggleColumnChooser()
        {
            try
            {
                LogEvent("ShowGridColumnChooser", 73, QlmPortalApp.EventType.Event, "QlmPortal", "", "Checking dataGridEval object");
                if (CustomerGrid != null)
                {
                    CustomerGrid.ShowColumnChooser();
                    LogEvent("ShowGridColumnChooser", 79, QlmPortalApp.EventType.Event, "QlmPortal", "", "Just called ShowColumnChooser method");
                }
                else
                {
                    LogEvent("ShowGridColumnChooser", 81, QlmPortalApp.EventType.Error, "QlmPortal", "", "Grid not initialize properly cannot open context chooser");
                    ErrorMessage = $"Grid not initialize properly cannot open context chooser";
                    ShowErrorPopup = true;
                }
                // Re-renders after either branch so the error popup flags set above reach the UI.
                StateHasChanged();
            }
            catch (Exception gex)
            {
                LogEvent("ShowGridColumnChooser", 81, QlmPortalApp.EventType.Error, "QlmPortal", "", $"Failed to open context menu {gex.Message}");
                ErrorMessage = $"Failed to open context menu {gex.Message}";
                ShowErrorPopup = true;
                // The catch also re-renders, since the popup flags change here too.
                StateHasChanged();
            }
        }
        private Task RestoreGridLayout(GridPersistentLayoutEventArgs a)
        {
            try
            {
                string data = GetLayoutPath("rfgv");
                // A null or empty result means nothing was saved under "rfgv", so the default
                // layout is kept.
                if (string.IsNullOrEmpty(data))
                    return Task.CompletedTask;
                GridPersistentLayout layout = System.Text.Json.JsonSerializer.Deserialize<GridPersistentLayout>(data);
                // Deserialize yields null for the JSON literal null, and in that case the event's
                // layout is left untouched.
                if (layout != null)
                {
                    a.Layout = layout;
                    LogEvent("RestoreGridLayout", 101, QlmPortalApp.EventType.Event, "QlmPortal", "", "Grid layout restored successfully");
                }
            }
            catch (Exception gex)
            {
                LogEvent("RestoreGridLayout", 105, QlmPortalApp.EventType.Error, "QlmPortal", "", $"Failed to restore grid layout {gex.Message}");
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// Chooses the layout key from ActivationCount, checks that the stored text looks like
        /// JSON, and only then deserializes it into the event args.
        /// </summary>
        private Task ParseLayoutJsonAsync(GridPersistentLayoutEventArgs a)
        {
            string layoutKey = string.Empty;
            string layoutJson = string.Empty;
            try
            {
                // For example, ActivationCount 0 selects "customerLayout" and 1 selects
                // "licenseLayout". Any other value, including 2 or a negative number, maps to
                // "none" and returns without loading.
                if (ActivationCount == 0)
                    layoutKey = "customerLayout";
                else if (ActivationCount == 1)
                    layoutKey = "licenseLayout";
                else
                    layoutKey = "none";
                if (layoutKey == "none")
                    return Task.CompletedTask;
                layoutJson = GetLayoutPath(layoutKey);
                if (string.IsNullOrEmpty(layoutJson))
                {
                    LogEvent("LoadGridLayout", 157, QlmPortalApp.EventType.Event, "QlmPortal", "", "No saved " + layoutKey + " layout found");
                    return Task.CompletedTask;
                }
                string trimmed = layoutJson.TrimStart();
                // This first-character check rejects text beginning with, say, 'x' before any
                // deserializing happens. Whitespace-only text leaves trimmed empty, so trimmed[0]
                // throws and the outer catch logs that instead.
                if (!trimmed.StartsWith('{') && !trimmed.StartsWith('['))
                {
                    LogEvent("LoadGridLayout", 140, QlmPortalApp.EventType.Error, "QlmPortal", "", $"{layoutKey} layout is not valid JSON, first character '{trimmed[0]}'");
                    return Task.CompletedTask;
                }
                LogEvent("LoadGridLayout", 143, QlmPortalApp.EventType.Event, "QlmPortal", "", $"Loading {layoutKey} layout, length {layoutJson.Length} characters");
                // The inner catch keeps malformed JSON apart from other failures, so each one gets
                // its own log message.
                try
                {
                    GridPersistentLayout layout = System.Text.Json.JsonSerializer.Deserialize<GridPersistentLayout>(layoutJson);
                    if (layout != null)
                    {
                        a.Layout = layout;
                        LogEvent("LoadGridLayout", 149, QlmPortalApp.EventType.Event, "QlmPortal", "", layoutKey + " layout restored");
                    }
                }
                catch (System.Text.Json.JsonException jex)
                {
                    LogEvent("LoadGridLayout", 140, QlmPortalApp.EventType.Error, "QlmPortal", "", "Invalid JSON in " + layoutKey + " layout: " + jex.Message);
                }
            }
            catch (Exception gex)
            {
                LogEvent("LoadGridLayout", 161, QlmPortalApp.EventType.Error, "QlmPortal", "", "Failed to load grid layout " + gex.Message);
            }
            // Returns a completed task whether or not a layout was assigned, because only a
            // successful deserialize sets a.Layout.
            return Task.CompletedTask;
        }

        #endregion Grid Column Chooser  
    }
}
