/*
 * Builds a downloadable file from grid rows and sends it to the browser. There are two entry
 * points: Export handles DataViewRecord rows from CustomerGrid or DataViewRecords, and ExportLi
 * handles license records from grid2 or LicenseData. Each method logs, collects rows, checks that
 * rows and columns exist, and picks an ExportService method by the upper-cased extension. It then
 * base64-encodes the bytes and calls the page's downloadBase64File function through JS interop.
 * Every failure path sets ErrorMessage and ShowErrorPopup and calls StateHasChanged, so the page
 * shows the problem in its popup.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.Session;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.JSInterop;
using Microsoft.Win32;
using QlmLicenseLib;
using QlmPortalNetCore.Controllers;
using QlmPortalNetCore.Models;
using QlmPortalNetCore.Services;
using QlmServerUtils;
using static QlmServerUtils.QlmApp;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Security.Claims;
using static System.Net.WebRequestMethods;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        /// <param name="fileFormat">".pdf", ".xls", ".xlsx", ".rtf", ".csv" or ".docx"</param>
        public async Task
        
        Export(string fileFormat)
        {
            // Any exception from collecting rows, building the file or the interop call lands in
            // the outer catch and is reported through the popup rather than leaving the handler.
            try
            {
                // The count logged here is every loaded record, before any grid row selection, so
                // it can be larger than the count logged later.
                LogEvent("QlmPortal", 831, QlmPortalApp.EventType.Debug, "export", "",
                    $"ExportTo{fileFormat}.Record dataSource.Count={DataViewRecords?.Count ?? 0}");

                // This check looks at all loaded records, not at the grid rows. A grid filtered
                // down to nothing still passes here and is stopped after its rows are collected.
                if (DataViewRecords == null || DataViewRecords.Count == 0)
                {
                    ErrorMessage = $"No records found in : DataViewRecords";
                    ShowErrorPopup = true;
                    StateHasChanged();
                    return;
                }

                List<DataViewRecord> exportList;
                // When the grid exists, the export takes only the rows the grid reports through
                // GetVisibleRowCount and GetDataItem, in index order, instead of everything
                // loaded.
                if (CustomerGrid != null)
                {
                    exportList = new List<DataViewRecord>();
                    int visibleRowCount = CustomerGrid.GetVisibleRowCount();
                    LogEvent("QlmPortal", 832, QlmPortalApp.EventType.Debug, "export", "", $"visibleRowCount={visibleRowCount}");
                    for (int i = 0; i < visibleRowCount; i++)
                    {
                        object item = CustomerGrid.GetDataItem(i);
                        // Items that are not DataViewRecord are skipped without error, so the list
                        // can be shorter than visibleRowCount: 10 visible rows with 2 other items
                        // give 8 exported records.
                        if (item is DataViewRecord dvr)
                        {
                            exportList.Add(dvr);
                        }
                    }
                    LogEvent("QlmPortal", 833, QlmPortalApp.EventType.Debug, "export", "", $"exportList.Count={exportList.Count}");
                }
                else
                {
                    // Without a grid, the whole loaded list is exported unfiltered, and it is the
                    // same list instance rather than a copy; the warning level marks this fallback
                    // in the log.
                    exportList = DataViewRecords;
                    LogEvent("QlmPortal", 834, QlmPortalApp.EventType.Warning, "export", "", "exportList = DataViewRecords");
                }

                // This second check catches what the first cannot, such as a grid that shows zero
                // rows or whose visible items are all skipped by the type test.
                if (exportList == null || exportList.Count == 0)
                {
                    ErrorMessage = $"No records found in : DataViewRecords";
                    ShowErrorPopup = true;
                    StateHasChanged();
                    return;
                }

                // The column layout decides which fields are written and in what order, and an
                // empty layout stops the export before any file is built.
                var columns = LoadGridColumnLayout();
                if (columns.Count == 0)
                {
                    ErrorMessage = $"No columns found in : columns";
                    ShowErrorPopup = true;
                    StateHasChanged();
                    return;
                }

                LogEvent("QlmPortal", 835, QlmPortalApp.EventType.Debug, "export", "",
                    $"exportList.Count={exportList.Count} columns.Count={columns.Count}");

                // Every exporter receives the same date-time format, so date cells follow the
                // portal's configured format whatever the file type.
                string format = GetPortalApp().DateTimeFormat;
                // Matching is on the upper-cased extension, so ".pdf" and ".Pdf" both reach
                // ".PDF", but the leading dot is required: "pdf" falls to the default case. A null
                // fileFormat throws here and is reported by the outer catch.
                var type = fileFormat.ToUpper();
                byte[] bytes;
                string fileName;
                string contentType;
                switch (type)
                {
                    case ".PDF":
                        bytes = ExportService.ExportDataViewToPdf(exportList, columns, format);
                        fileName = "QlmPortalExport.pdf";
                        contentType = "application/pdf";
                        break;
                    case ".XLS":
                        bytes = ExportService.ExportDataViewToXls(exportList, columns, format);
                        fileName = "QlmPortalExport.xls";
                        contentType = "application/vnd.ms-excel";
                        break;
                    case ".XLSX":
                        bytes = ExportService.ExportDataViewToXlsx(exportList, columns, format);
                        fileName = "QlmPortalExport.xlsx";
                        contentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                        break;
                    case ".RTF":
                        bytes = ExportService.ExportDataViewToRtf(exportList, columns, format);
                        fileName = "QlmPortalExport.rtf";
                        contentType = "application/rtf";
                        break;
                    case ".CSV":
                        bytes = ExportService.ExportDataViewToCsv(exportList, columns, format);
                        fileName = "QlmPortalExport.csv";
                        contentType = "text/csv";
                        break;
                    case ".DOCX":
                        bytes = ExportService.ExportDataViewToDocx(exportList, columns, format);
                        fileName = "QlmPortalExport.docx";
                        contentType = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                        break;
                    // An unknown type returns before any bytes are produced, so nothing is sent to
                    // the browser.
                    default:
                        ErrorMessage = $"Unknown export file type : {fileFormat}";
                        ShowErrorPopup = true;
                        StateHasChanged();
                        return;
                }

                // The file crosses JS interop as a string, and base64 turns each 3 bytes into 4
                // characters, so a 3 MB export becomes a 4 MB message.
                string base64Data = Convert.ToBase64String(bytes);

                try
                {
                    // The call passes the encoded data, the file name and the MIME type chosen in
                    // the switch, in that order, to the browser-side function downloadBase64File.
                    await JS.InvokeVoidAsync("downloadBase64File", base64Data, fileName, contentType);
                }
                catch (JSDisconnectedException)
                {
                    // Browser refreshed or navigated away
                    return;
                }
                // The completion entry is written only after the interop call returns, so an
                // export interrupted by a disconnect leaves no completion line in the log.
                LogEvent("QlmPortal", 836, QlmPortalApp.EventType.Debug, "export", "",
                    $"ExportTo{fileFormat}.Record.Completed bytes.Length={bytes.Length} exportList.Count={exportList.Count}");

                StateHasChanged();
                exportList = null;
                bytes = null;
            }
            catch (Exception ex)
            {
                // The same message goes to the log and to the popup, with the requested format
                // included to tell the export types apart.
                LogEvent("QlmPortal", 837, QlmPortalApp.EventType.Error, "export", "",
                    $"ExportTo{fileFormat}: {ex.Message}");
                ErrorMessage = $"Export failed : {fileFormat}: {ex.Message}";
                ShowErrorPopup = true;
                StateHasChanged();
            }
        }

        /// <param name="fileFormat">".pdf", ".xls", ".xlsx", ".rtf" or ".csv"</param>
        public async Task
        
        ExportLi(string fileFormat)
        {
            // ExportLi follows the same sequence as Export for license records, using grid2,
            // LicenseData, GetMenuNames for columns and the ExportTo* methods of ExportService.
            try
            {
                LogEvent("QlmPortal", 494, QlmServerUtils.QlmApp.EventType.Debug, "export", "",
                    $"ExportTo{fileFormat}.LicInfo dataSource.Count={LicenseData?.Count ?? 0}");

                List<QlmPortalNetCore.Services.LicenseInfoService.LicenseRecord> exportList;

                // Unlike Export, there is no check on LicenseData before collection, so a null or
                // empty source is caught only by the single check after the rows are gathered.
                if (grid2 != null)
                {
                    exportList = new List<QlmPortalNetCore.Services.LicenseInfoService.LicenseRecord>();
                    int visibleRowCount = grid2.GetVisibleRowCount();
                    LogEvent("QlmPortal", 838, QlmPortalApp.EventType.Debug, "export", "", $"visibleRowCount={visibleRowCount}");
                    for (int i = 0; i < visibleRowCount; i++)
                    {
                        object item = grid2.GetDataItem(i);
                        // Items of any other type are dropped, so fewer records than visible rows
                        // may be exported.
                        if (item is QlmPortalNetCore.Services.LicenseInfoService.LicenseRecord lir)
                        {
                            exportList.Add(lir);
                        }
                    }
                    LogEvent("QlmPortal", 839, QlmPortalApp.EventType.Debug, "export", "", $"exportList.Count={exportList.Count}");
                }
                else
                {
                    // The fallback exports the full LicenseData list, shared by reference, and
                    // logs a warning so the unfiltered path is visible.
                    exportList = LicenseData;
                    LogEvent("QlmPortal", 840, QlmPortalApp.EventType.Warning, "export", "", "exportList = LicenseData");
                }

                // This one check covers a null LicenseData, a grid with no visible rows and a grid
                // whose items all fail the type test.
                if (exportList == null || exportList.Count == 0)
                {
                    ErrorMessage = $"No records found in : LicenseData";
                    ShowErrorPopup = true;
                    StateHasChanged();
                    return;
                }
                LogEvent("QlmPortal", 841, QlmServerUtils.QlmApp.EventType.Debug, "export", "", $"LicenseData.Count={exportList.Count}");

                // The column set for license exports comes from GetMenuNames, not from the saved
                // grid layout that Export uses.
                var columns = GetMenuNames();
                if (columns.Count == 0)
                {
                    ErrorMessage = $"No columns found in : columns";
                    ShowErrorPopup = true;
                    StateHasChanged();
                    return;
                }

                var format = GetPortalApp().DateTimeFormat;
                byte[] bytes;
                string fileName;
                string contentType;
                // There is no ".DOCX" case here, so a Word request reaches the default case and
                // shows the unknown-type popup.
                switch (fileFormat.ToUpper())
                {
                    case ".PDF":
                        bytes = ExportService.ExportToPdf(exportList, columns, format);
                        fileName = "QlmPortalExport.pdf";
                        contentType = "application/pdf";
                        break;
                    case ".XLS":
                        bytes = ExportService.ExportToXls(exportList, columns, format);
                        fileName = "QlmPortalExport.xls";
                        contentType = "application/vnd.ms-excel";
                        break;
                    case ".XLSX":
                        bytes = ExportService.ExportToXlsx(exportList, columns, format);
                        fileName = "QlmPortalExport.xlsx";
                        contentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                        break;
                    case ".RTF":
                        bytes = ExportService.ExportToRtf(exportList, columns, format);
                        fileName = "QlmPortalExport.rtf";
                        contentType = "application/rtf";
                        break;
                    case ".CSV":
                        bytes = ExportService.ExportToCsv(exportList, columns, format);
                        fileName = "QlmPortalExport.csv";
                        contentType = "text/csv";
                        break;
                    default:
                        ErrorMessage = $"Unknown export file type : {fileFormat}";
                        ShowErrorPopup = true;
                        StateHasChanged();
                        return;
                }


                // Base64 is used for the same reason as in Export: the bytes travel to the browser
                // as one interop string argument.
                string base64Data = Convert.ToBase64String(bytes);

                try
                {
                    await JS.InvokeVoidAsync("downloadBase64File", base64Data, fileName, contentType);
                }
                catch (JSDisconnectedException)
                {
                    // Browser refreshed or navigated away
                    return;
                }
                // Two debug entries mark completion, one with the byte size and one with the
                // record count.
                LogEvent("QlmPortal", 495, QlmServerUtils.QlmApp.EventType.Debug, "export", "",
                    $"ExportTo{fileFormat}.LicInfo.Completed bytes.Length={bytes.Length} LicenseData.Count={exportList.Count}");
                LogEvent("QlmPortal", 842, QlmServerUtils.QlmApp.EventType.Debug, "export", "",
                    $"ExportTo{fileFormat}.LicInfo exportList.Count={exportList.Count} done");

                StateHasChanged();
                exportList = null;
                bytes = null;
            }
            catch (Exception ex)
            {
                // The exception message goes unchanged to both the log and the popup text.
                LogEvent("QlmPortal", 496, QlmServerUtils.QlmApp.EventType.Error, "export", "",
                    $"Export failed : {fileFormat}: {ex.Message}");
                ErrorMessage = $"Export failed : {fileFormat}: {ex.Message}";
                ShowErrorPopup = true;
                StateHasChanged();
            }
        }
    }
}
