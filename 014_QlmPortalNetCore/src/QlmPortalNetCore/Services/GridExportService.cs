/*
 * Turns lists of grid records into downloadable file bytes: Excel workbooks through ClosedXML,
 * fully quoted CSV through CsvHelper, PDF and RTF tables through iTextSharp, and, for
 * DataViewRecord only, Word tables through Open XML. Each public export has a
 * LicenseInfoService.LicenseRecord form, headed by the fixed GetDisplayName map, and a
 * DataViewRecord form, headed by FormatColumnNameForDisplay. Both forms read each cell by
 * reflecting on the property named in visibleColumns. The paged formats share one pipeline:
 * SplitDataIntoRowBatches cuts rows into groups of 50, SplitColumnsIntoPages sizes columns with
 * CalculateColumnWidth and packs them into page-wide ColumnPage sets, and each row group is
 * emitted once per column set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using ClosedXML.Excel;
using iTextSharp.text;
using iTextSharp.text.pdf;
using QlmPortalNetCore.Components;
using static QlmPortalNetCore.Components.Pages.QlmPortal;
using QlmUtils;
using QlmLicenseLib;
using IsUtils;
using CsvHelper;
using CsvHelper.Configuration;


namespace QlmPortalNetCore.Services
{
    /// <summary>
    /// The class has no fields, so a single instance can serve any number of exports. Column order
    /// in every output follows visibleColumns. A name that matches no public property still gets a
    /// header, and its cells are written empty rather than raising an error.
    /// </summary>
    public class GridExportService
    {
        /// <summary>
        /// Writes one sheet: row 1 holds the headers, record i goes to row i + 2, and visible
        /// column j goes to column j + 1, because ClosedXML addresses cells from 1. Choosing the
        /// type and format of each cell is left to SetCellValue, which is also where dateTimeFormat
        /// is applied.
        /// </summary>
        public byte[] ExportToXlsx(List<LicenseInfoService.LicenseRecord> data, List<string> visibleColumns, string dateTimeFormat)
        {
            using (var workbook = new XLWorkbook())
            {
                var worksheet = workbook.Worksheets.Add("Licenses");

                // Header cells are bold on light gray with a thin black right border, and wrapping
                // is turned off for them.
                for (int colIndex = 0; colIndex < visibleColumns.Count; colIndex++)
                {
                    var cell = worksheet.Cell(1, colIndex + 1);
                    cell.Value = GetDisplayName(visibleColumns[colIndex]);
                    cell.Style.Font.Bold = true;
                    cell.Style.Fill.BackgroundColor = XLColor.LightGray;
                    cell.Style.Border.RightBorder = XLBorderStyleValues.Thin;
                    cell.Style.Border.RightBorderColor = XLColor.Black;
                    cell.Style.Alignment.WrapText = false;
                }

                for (int rowIndex = 0; rowIndex < data.Count; rowIndex++)
                {
                    var record = data[rowIndex];
                    for (int colIndex = 0; colIndex < visibleColumns.Count; colIndex++)
                    {
                        var propertyName = visibleColumns[colIndex];
                        var cell = worksheet.Cell(rowIndex + 2, colIndex + 1);
                        // SetCellValue picks the value and number format first; the thin black
                        // right border added after it is the same for every data cell.
                        SetCellValue(cell, record, propertyName, dateTimeFormat);
                        cell.Style.Border.RightBorder = XLBorderStyleValues.Thin;
                        cell.Style.Border.RightBorderColor = XLColor.Black;
                    }
                }

                // AdjustToContents measures text already in the cells, so it has to run after
                // every header and data cell is written. The loop below then widens each used
                // column by 3 Excel character units beyond that fit; for example, a column fitted
                // to 12 ends at 15.
                worksheet.Columns().AdjustToContents();

                foreach (var column in worksheet.ColumnsUsed())
                {
                    column.Width += 3;
                }

                // The auto filter covers only the header row across all visible columns and is
                // skipped when there are no records, so an empty export is a plain header row.
                if (data.Count > 0)
                {
                    var range = worksheet.Range(1, 1, 1, visibleColumns.Count);
                    range.SetAutoFilter();
                }

                // SaveAs writes the whole package into the memory stream, and ToArray copies it
                // out before the using blocks release the stream and the workbook.
                using (var stream = new MemoryStream())
                {
                    workbook.SaveAs(stream);
                    return stream.ToArray();
                }
            }
        }

        /// <summary>
        /// Delegates with the same arguments, so the returned bytes are the same Open XML workbook
        /// that ExportToXlsx produces.
        /// </summary>
        public byte[] ExportToXls(List<LicenseInfoService.LicenseRecord> data, List<string> visibleColumns, string dateTimeFormat)
        {
            return ExportToXlsx(data, visibleColumns, dateTimeFormat);
        }

        /// <summary>
        /// Builds the CSV entirely in memory: one header line of display names, then one line per
        /// record. Encoding.UTF8 makes the StreamWriter start the output with a UTF-8 byte order
        /// mark, and every field is quoted because the ShouldQuote lambda returns true for all of
        /// them. Dates use fixed patterns chosen below.
        /// </summary>
        public byte[] ExportToCsv(List<LicenseInfoService.LicenseRecord> data, List<string> visibleColumns, string dateTimeFormat)
        {
            using (var memoryStream = new MemoryStream())
            {
                using (var streamWriter = new StreamWriter(memoryStream, Encoding.UTF8))
                {
                    // Invariant culture governs CsvHelper's own conversions, but every field
                    // written here is already a string produced by ToString, which follows the
                    // current culture for numbers.
                    var config = new CsvConfiguration(System.Globalization.CultureInfo.InvariantCulture)
                    {
                        HasHeaderRecord = true,
                        ShouldQuote = args => true
                    };

                    using (var csvWriter = new CsvWriter(streamWriter, config))
                    {
                        foreach (var column in visibleColumns)
                        {
                            csvWriter.WriteField(GetDisplayName(column));
                        }
                        // NextRecord ends the header line; each record below is ended the same
                        // way, so the file has data.Count + 1 lines.
                        csvWriter.NextRecord();

                        // Only these two properties are written as a date alone; every other
                        // DateTime column keeps hours and minutes.
                        var dateOnlyFields = new[] { "MaintenanceRenewalDate", "SubscriptionExpiryDate" };

                        foreach (var record in data)
                        {
                            foreach (var propertyName in visibleColumns)
                            {
                                // Reflection runs once per cell. A name with no matching public
                                // property writes an empty field, so each line keeps one field per
                                // header.
                                var prop = typeof(LicenseInfoService.LicenseRecord).GetProperty(propertyName);
                                if (prop == null)
                                {
                                    csvWriter.WriteField(string.Empty);
                                    continue;
                                }

                                // A null value, including a nullable property with no value,
                                // writes an empty field and skips the type checks.
                                var value = prop.GetValue(record);
                                if (value == null)
                                {
                                    csvWriter.WriteField(string.Empty);
                                    continue;
                                }

                                // Taking the underlying type sends both DateTime and DateTime?
                                // properties into the date branch.
                                var propType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

                                if (propType == typeof(DateTime))
                                {
                                    var dtValue = (DateTime)value;
                                    // Any date with a year before 1900, DateTime.MinValue
                                    // included, becomes an empty field. A year of 1899 is blank,
                                    // while the first moment of 1900 is written.
                                    if (dtValue == DateTime.MinValue || dtValue.Year < 1900)
                                    {
                                        csvWriter.WriteField(string.Empty);
                                    }
                                    else
                                    {
                                        string dateStr;
                                        if (dateOnlyFields.Contains(propertyName))
                                        {
                                            // In a .NET custom format the slash is the current
                                            // culture's date separator, so under a culture whose
                                            // separator is a dot or dash the written text changes
                                            // to match.
                                            dateStr = dtValue.ToString("yyyy/MM/dd");
                                        }
                                        else
                                        {
                                            dateStr = dtValue.ToString("yyyy/MM/dd HH:mm");
                                        }
                                        // A tab character is prepended to each written date, so
                                        // the quoted field text begins with that tab.
                                        csvWriter.WriteField("\t" + dateStr);
                                    }
                                }
                                else
                                {
                                    // Every non-date type, bool and numbers included, goes through
                                    // ToString; the null-coalescing covers a ToString override
                                    // that returns null.
                                    var strValue = value.ToString() ?? string.Empty;
                                    csvWriter.WriteField(strValue);
                                }
                            }
                            csvWriter.NextRecord();
                        }

                        // The StreamWriter's buffered text has to reach the memory stream before
                        // ToArray copies it; the array is taken inside the using blocks, before
                        // the writers are disposed.
                        streamWriter.Flush();
                        return memoryStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Lays the records out as A4 tables. Each page shows at most 50 records and only the
        /// columns that fit across the page, so a wide grid continues on later pages with the
        /// remaining columns for the same records. Margins are 20 points left, 20 right, 30 top and
        /// 20 bottom.
        /// </summary>
        public byte[] ExportToPdf(List<LicenseInfoService.LicenseRecord> data, List<string> visibleColumns, string dateTimeFormat)
        {
            using (var memoryStream = new MemoryStream())
            {
                var pageSize = PageSize.A4;
                var document = new Document(pageSize, 20, 20, 30, 20);
                var writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();

                // rowsPerPage caps how many records share one table; it must stay positive for
                // SplitDataIntoRowBatches to advance.
                int rowsPerPage = 50;
                var rowBatches = SplitDataIntoRowBatches(data, rowsPerPage);
                // Each page group pairs one row batch with one column set. Example: 120 records
                // whose columns split into sets A and B give row batches of 50, 50 and 20, and six
                // groups in the order rows 1-50 A, rows 1-50 B, rows 51-100 A, rows 51-100 B, rows
                // 101-120 A, rows 101-120 B. With no records there are no batches, so no table is
                // added.
                var pageGroups = new List<(List<LicenseInfoService.LicenseRecord> Data, ColumnPage ColumnBatch)>();

                foreach (var rowBatch in rowBatches)
                {
                    // Widths are measured from the rows of this batch only, so the same column can
                    // get a different width, or fall into a different set, on another row batch.
                    var columnBatches = SplitColumnsIntoPages(rowBatch, visibleColumns, dateTimeFormat, pageSize);
                    foreach (var columnBatch in columnBatches)
                    {
                        pageGroups.Add((rowBatch, columnBatch));
                    }
                }

                // NewPage is skipped for the first group so its table goes on the page opened
                // above; every later group starts a new page.
                bool firstPage = true;

                foreach (var group in pageGroups)
                {
                    if (!firstPage)
                    {
                        document.NewPage();
                    }
                    firstPage = false;

                    // One table column per name in the set, spanning the full width between the
                    // margins. SetWidths takes relative widths, so only the proportions stored in
                    // ColumnPage decide how the width is shared.
                    var table = new PdfPTable(group.ColumnBatch.Columns.Count)
                    {
                        WidthPercentage = 100,
                        HorizontalAlignment = Element.ALIGN_LEFT,
                        SpacingBefore = 0
                    };

                    table.SetWidths(group.ColumnBatch.ColumnWidths.ToArray());

                    // Headers use 8-point white bold Helvetica on dark gray and data uses 7-point
                    // Helvetica; NoWrap false lets long text wrap inside its column instead of
                    // widening it.
                    var headerFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 8, BaseColor.White);
                    foreach (var column in group.ColumnBatch.Columns)
                    {
                        var headerCell = new PdfPCell(new Phrase(GetDisplayName(column), headerFont))
                        {
                            BackgroundColor = BaseColor.DarkGray,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            VerticalAlignment = Element.ALIGN_MIDDLE,
                            Padding = 4,
                            NoWrap = false,
                            BorderColor = new BaseColor(200, 200, 200),
                            BorderWidth = 0.5f
                        };
                        table.AddCell(headerCell);
                    }

                    var dataFont = FontFactory.GetFont(FontFactory.HELVETICA, 7);
                    // Cells are added record by record in column order. PdfPTable starts a new row
                    // after every Columns.Count cells, so the headers form the first row and each
                    // record one row after it.
                    foreach (var record in group.Data)
                    {
                        foreach (var propertyName in group.ColumnBatch.Columns)
                        {
                            // GetPropertyValue gives the same text that CalculateColumnWidth
                            // measured for this batch, with dates formatted by dateTimeFormat.
                            var cellValue = GetPropertyValue(record, propertyName, dateTimeFormat);
                            var dataCell = new PdfPCell(new Phrase(cellValue, dataFont))
                            {
                                Padding = 3,
                                VerticalAlignment = Element.ALIGN_MIDDLE,
                                NoWrap = false,
                                BorderColor = new BaseColor(200, 200, 200),
                                BorderWidth = 0.5f
                            };
                            table.AddCell(dataCell);
                        }
                    }

                    document.Add(table);
                }

                // Close finishes writing the PDF into the stream, so ToArray has to come after it
                // to return a complete file.
                document.Close();
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Uses the same page grouping, table building, fonts and borders as ExportToPdf, but
        /// RtfWriter2 renders the document as RTF and the header fill is light gray instead of dark
        /// gray.
        /// </summary>
        public byte[] ExportToRtf(List<LicenseInfoService.LicenseRecord> data, List<string> visibleColumns, string dateTimeFormat)
        {
            using (var memoryStream = new MemoryStream())
            {
                var pageSize = PageSize.A4;
                var document = new Document(pageSize, 20, 20, 30, 20);
                var writer = iTextSharp.text.rtf.RtfWriter2.GetInstance(document, memoryStream);
                document.Open();

                int rowsPerPage = 50;
                var rowBatches = SplitDataIntoRowBatches(data, rowsPerPage);
                var pageGroups = new List<(List<LicenseInfoService.LicenseRecord> Data, ColumnPage ColumnBatch)>();

                foreach (var rowBatch in rowBatches)
                {
                    var columnBatches = SplitColumnsIntoPages(rowBatch, visibleColumns, dateTimeFormat, pageSize);
                    foreach (var columnBatch in columnBatches)
                    {
                        pageGroups.Add((rowBatch, columnBatch));
                    }
                }

                bool firstPage = true;

                foreach (var group in pageGroups)
                {
                    if (!firstPage)
                    {
                        document.NewPage();
                    }
                    firstPage = false;

                    var table = new PdfPTable(group.ColumnBatch.Columns.Count)
                    {
                        WidthPercentage = 100,
                        HorizontalAlignment = Element.ALIGN_LEFT,
                        SpacingBefore = 0
                    };

                    table.SetWidths(group.ColumnBatch.ColumnWidths.ToArray());

                    // These font names are the same strings as FontFactory.HELVETICA_BOLD and
                    // FontFactory.HELVETICA used in the PDF export.
                    var headerFont = FontFactory.GetFont("Helvetica-Bold", 8, BaseColor.White);
                    foreach (var column in group.ColumnBatch.Columns)
                    {
                        var headerCell = new PdfPCell(new Phrase(GetDisplayName(column), headerFont))
                        {
                            BackgroundColor = BaseColor.LightGray,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            VerticalAlignment = Element.ALIGN_MIDDLE,
                            Padding = 4,
                            NoWrap = false,
                            BorderColor = new BaseColor(200, 200, 200),
                            BorderWidth = 0.5f
                        };
                        table.AddCell(headerCell);
                    }

                    var dataFont = FontFactory.GetFont("Helvetica", 7);
                    foreach (var record in group.Data)
                    {
                        foreach (var propertyName in group.ColumnBatch.Columns)
                        {
                            var cellValue = GetPropertyValue(record, propertyName, dateTimeFormat);
                            var dataCell = new PdfPCell(new Phrase(cellValue, dataFont))
                            {
                                Padding = 3,
                                VerticalAlignment = Element.ALIGN_MIDDLE,
                                NoWrap = false,
                                BorderColor = new BaseColor(200, 200, 200),
                                BorderWidth = 0.5f
                            };
                            table.AddCell(dataCell);
                        }
                    }

                    document.Add(table);
                }

                document.Close();
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Cuts data into consecutive slices of rowsPerPage records, keeping their order; the last
        /// slice holds the remainder. With 120 records and 50 per page the slices hold 50, 50 and
        /// 20; with no records the result is an empty list. rowsPerPage must be positive, since it
        /// is the only thing that advances i.
        /// </summary>
        private List<List<LicenseInfoService.LicenseRecord>> SplitDataIntoRowBatches(List<LicenseInfoService.LicenseRecord> data, int rowsPerPage)
        {
            var rowBatches = new List<List<LicenseInfoService.LicenseRecord>>();
            
            for (int i = 0; i < data.Count; i += rowsPerPage)
            {
                var batch = data.Skip(i).Take(rowsPerPage).ToList();
                rowBatches.Add(batch);
            }
            
            return rowBatches;
        }

        /// <summary>
        /// Packs columns greedily in visibleColumns order: each column joins the current set until
        /// adding it would push the running total past the usable width, and then the set is closed
        /// and a new one begins. No column is reordered or dropped.
        /// </summary>
        private List<ColumnPage> SplitColumnsIntoPages(List<LicenseInfoService.LicenseRecord> data, List<string> visibleColumns, string dateTimeFormat, Rectangle pageSize)
        {
            var batches = new List<ColumnPage>();
            // PageSize.A4 is 595 points wide in iTextSharp, so the usable width is 555, matching
            // the 20-point left and right margins. Example: widths 160, 110, 180 and 100 total 550
            // and share one set; a following 90 would make 640, so it opens a second set.
            float availableWidth = pageSize.Width - 40;
            
            var currentBatch = new ColumnPage();
            float currentBatchWidth = 0;

            for (int i = 0; i < visibleColumns.Count; i++)
            {
                var column = visibleColumns[i];
                float columnWidth = CalculateColumnWidth(data, column, dateTimeFormat);

                // The Count check lets a column wider than the page start a set on its own instead
                // of closing an empty set.
                if (currentBatchWidth + columnWidth > availableWidth && currentBatch.Columns.Count > 0)
                {
                    // Widths are scaled before the set is stored, while currentBatchWidth is
                    // tracked on the unscaled widths.
                    ScaleColumnsToFit(currentBatch, availableWidth);
                    batches.Add(currentBatch);
                    currentBatch = new ColumnPage();
                    currentBatchWidth = 0;
                }

                // The width is appended together with the name so the two parallel lists in
                // ColumnPage stay aligned.
                currentBatch.Columns.Add(column);
                currentBatch.ColumnWidths.Add(columnWidth);
                currentBatchWidth += columnWidth;
            }

            // The last open set is added here. If visibleColumns is empty no set is produced, and
            // the callers emit no page for that row batch.
            if (currentBatch.Columns.Count > 0)
            {
                ScaleColumnsToFit(currentBatch, availableWidth);
                batches.Add(currentBatch);
            }

            return batches;
        }

        /// <summary>
        /// Stretches a set's widths in proportion so they sum to availableWidth, but only when they
        /// fall short; a set already at or over the width is left as it is. Example: widths 100 and
        /// 175 sum to 275 against 555, a factor of about 2.018, giving about 201.8 and 353.2. A
        /// zero or negative total returns early, before the division.
        /// </summary>
        private void ScaleColumnsToFit(ColumnPage batch, float availableWidth)
        {
            float totalWidth = batch.ColumnWidths.Sum();
            if (totalWidth <= 0)
                return;

            if (totalWidth < availableWidth)
            {
                float scaleFactor = availableWidth / totalWidth;
                for (int i = 0; i < batch.ColumnWidths.Count; i++)
                {
                    batch.ColumnWidths[i] = batch.ColumnWidths[i] * scaleFactor;
                }
            }
        }

        /// <summary>
        /// Sets one Excel cell from a LicenseRecord property, checking the runtime value in this
        /// order: DateTime, integer types, floating and decimal types, bool, then strings in two
        /// named field lists. A missing property or null value becomes an empty string.
        /// </summary>
        private void SetCellValue(IXLCell cell, LicenseInfoService.LicenseRecord record, string propertyName, string dateTimeFormat)
        {
            var property = typeof(LicenseInfoService.LicenseRecord).GetProperty(propertyName);
            if (property == null)
            {
                cell.Value = string.Empty;
                return;
            }

            var value = property.GetValue(record);
            if (value == null)
            {
                cell.Value = string.Empty;
                return;
            }

            // A string in numericTextFields becomes a number when the whole value parses as a long
            // and stays text otherwise, while a string in alphaNumericFields is always stored as
            // text. A string in neither list is assigned as plain text with no number format.
            var numericTextFields = new[] { "Phone", "Fax", "Mobile", "Address1", "Address2", "CreatedByUserGroup", "OrderId" };
            var alphaNumericFields = new[]
            {
                "ComputerId", "ComputerKey", "ActivationKey", "IpAddress", "UserGroup",
                "SubscriptionId", "State", "City", "Country", "UserData", "Comment", "Notes",
                "EmailDistributionList", "ClientVersion", "Zip"
            };
            // Only these two date properties ignore dateTimeFormat and get a date-only format.
            var dateOnlyFields = new[] { "MaintenanceRenewalDate", "SubscriptionExpiryDate" };

            if (value is DateTime dateValue)
            {
                // The cutoff here is IsDate.MinAspValue, not the 1900 bound used by the CSV and
                // the text paths; a date at or below it, or DateTime.MinValue, leaves the cell
                // empty.
                if (dateValue == DateTime.MinValue || dateValue <= IsDate.MinAspValue)
                {
                    cell.Value = string.Empty;
                }
                else
                {
                    // The cell holds the DateTime itself, so Excel keeps it as a date value; the
                    // format set next only controls how it is shown.
                    cell.Value = dateValue;
                    
                    string excelFormat;
                    if (dateOnlyFields.Contains(propertyName))
                    {
                        // In an Excel format code mm right after yyyy means month, unlike .NET,
                        // where mm is minutes and MM is month.
                        excelFormat = "yyyy/mm/dd";
                    }
                    else
                    {
                        excelFormat = ConvertDotNetDateFormatToExcel(dateTimeFormat);
                    }
                    cell.Style.DateFormat.Format = excelFormat;
                }
            }
            else if (value is int || value is long || value is short || value is byte || 
                     value is uint || value is ulong || value is ushort || value is sbyte)
            {
                // Each integer type is widened to Int64; a ulong above long.MaxValue makes
                // Convert.ToInt64 throw OverflowException.
                cell.Value = Convert.ToInt64(value);
            }
            else if (value is decimal || value is double || value is float)
            {
                // decimal is converted to double, so a value with more significant digits than a
                // double holds is rounded in the sheet.
                cell.Value = Convert.ToDouble(value);
            }
            else if (value is bool boolValue)
            {
                cell.Value = boolValue;
            }
            else if (value is string strValue && numericTextFields.Contains(propertyName))
            {
                // Example: "5551234" is stored as the number 5551234, while "555-1234" fails
                // TryParse and is kept as text. A value with leading zeros such as "00123" parses,
                // so the cell holds 123.
                if (!string.IsNullOrEmpty(strValue) && long.TryParse(strValue, out var numericValue))
                {
                    cell.Value = numericValue;
                }
                else
                {
                    // "@" is Excel's text format; it is applied before the value is assigned.
                    cell.Style.NumberFormat.Format = "@";
                    cell.Value = strValue;
                }
            }
            else if (value is string && alphaNumericFields.Contains(propertyName))
            {
                // These fields keep their exact text, so a value made only of digits still stays
                // text here.
                cell.Style.NumberFormat.Format = "@";
                cell.Value = value.ToString() ?? string.Empty;
            }
            else
            {
                cell.Value = value.ToString() ?? string.Empty;
            }
        }

        /// <summary>
        /// Maps only the single-letter standard .NET date patterns g, G, f, F, d, D, t, T and s to
        /// fixed Excel format codes. Null, or any other string including custom patterns such as
        /// dd.MM.yyyy, gets yyyy/mm/dd HH:mm:ss. Matching is exact and case-sensitive, which is how
        /// d and D map to different codes, and the returned codes do not vary with culture.
        /// </summary>
        private string ConvertDotNetDateFormatToExcel(string netFormat)
        {
            if (netFormat == null) return "yyyy/mm/dd HH:mm:ss";

            switch (netFormat)
            {
                case "g":
                    return "dd/mm/yyyy HH:mm:ss";
                case "G":
                    return "dd/mm/yyyy HH:mm:ss";
                case "f":
                    return "dd mmmm yyyy HH:mm";
                case "F":
                    return "dd mmmm yyyy HH:mm:ss";
                case "d":
                    return "dd/mm/yyyy";
                case "D":
                    return "dddd, dd mmmm yyyy";
                case "t":
                    return "HH:mm";
                case "T":
                    return "HH:mm:ss";
                case "s":
                    return "yyyy-mm-ddTHH:mm:ss";
                default:
                    return "yyyy/mm/dd HH:mm:ss";
            }
        }

        /// <summary>
        /// Estimates a PDF column width in points at 6 per character, from the longest of the
        /// header text and every value's formatted text in this row batch. Integer columns are
        /// clamped to 40..80 and bool columns are sized from the header alone with a floor of 50.
        /// Other types go through length tiers, after which some named columns get fixed widths.
        /// </summary>
        private float CalculateColumnWidth(List<LicenseInfoService.LicenseRecord> data, string column, string dateTimeFormat)
        {
            var headerText = GetDisplayName(column);
            var property = typeof(LicenseInfoService.LicenseRecord).GetProperty(column);
            // A name with no property leaves propType null, so it skips the integer and bool
            // branches and is sized from its header, since all its values are empty text.
            var propType = property?.PropertyType;
            if (propType != null && Nullable.GetUnderlyingType(propType) != null)
                propType = Nullable.GetUnderlyingType(propType);

            // Example: a longest text of 12 characters gives 72, inside the range; 3 characters
            // give 18, raised to 40; 20 give 120, capped at 80. Only int, long and short take this
            // branch; other numeric types use the tiers below.
            if (propType == typeof(int) || propType == typeof(long) || propType == typeof(short))
            {
                int numMaxLength = headerText.Length;
                foreach (var record in data)
                {
                    var valueText = GetPropertyValue(record, column, dateTimeFormat);
                    if (!string.IsNullOrEmpty(valueText))
                    {
                        numMaxLength = Math.Max(numMaxLength, valueText.Length);
                    }
                }
                float numWidth = numMaxLength * 6f;
                return Math.Max(40, Math.Min(numWidth, 80));
            }

            if (propType == typeof(bool))
            {
                // Values are not read for bool columns; a 6-character header gives 36, raised to
                // 50, while a 10-character header gives 60.
                return Math.Max(headerText.Length * 6f, 50);
            }

            int maxLength = headerText.Length;

            foreach (var record in data)
            {
                var valueText = GetPropertyValue(record, column, dateTimeFormat);
                if (!string.IsNullOrEmpty(valueText))
                {
                    maxLength = Math.Max(maxLength, valueText.Length);
                }
            }

            float calculatedWidth = maxLength * 6f;
            float adjustedWidth;
            // Each tier sets a floor for its length band, and above 40 characters the width is
            // capped instead. Examples: 4 characters give 24, raised to 35; 15 give 90; 25 give
            // 150, above the 140 floor; 50 give 300, capped at 200. Because of these band edges,
            // 40 characters give 240 while 41 give 200.
            if (maxLength <= 5)
            {
                adjustedWidth = Math.Max(35, calculatedWidth);
            }
            else if (maxLength <= 10)
            {
                adjustedWidth = Math.Max(60, calculatedWidth);
            }
            else if (maxLength <= 20)
            {
                adjustedWidth = Math.Max(90, calculatedWidth);
            }
            else if (maxLength <= 40)
            {
                adjustedWidth = Math.Max(140, calculatedWidth);
            }
            else
            {
                adjustedWidth = Math.Min(200, calculatedWidth);
            }

            // These names replace whatever the tiers produced, whatever their content, and their
            // text wraps within that width. The replacement only happens on the tiered path, and
            // ScaleColumnsToFit can still stretch the result.
            if (column == "ActivationKey" || column == "ComputerKey")
            {
                adjustedWidth = 160;
            }
            else if (column == "Email" || column == "FullName")
            {
                adjustedWidth = 110;
            }
            else if (column == "Properties" || column == "Comment" || column == "Notes")
            {
                adjustedWidth = 180;
            }
            else if (column == "ProductName" || column == "Company")
            {
                adjustedWidth = 100;
            }

            return adjustedWidth;
        }

        /// <summary>
        /// Holds one page's worth of columns. Columns and ColumnWidths are parallel lists, so index
        /// i of each describes the same column. Both getters return the same list instance for the
        /// life of the object, and SplitColumnsIntoPages and ScaleColumnsToFit modify those lists
        /// in place.
        /// </summary>
        private class ColumnPage
        {
            public List<string> Columns { get; } = new List<string>();
            public List<float> ColumnWidths { get; } = new List<float>();
        }

        /// <summary>
        /// Returns the text shown for one property in the PDF and RTF cells and used for width
        /// measurement: empty for a missing property or a null value, dates through dateTimeFormat,
        /// and everything else through ToString. Dates at or before midnight on 1 January 1900 are
        /// blank, so this bound includes that moment, while the CSV check on Year &lt; 1900 writes
        /// it.
        /// </summary>
        private string GetPropertyValue(LicenseInfoService.LicenseRecord record, string propertyName, string dateTimeFormat)
        {
            var property = typeof(LicenseInfoService.LicenseRecord).GetProperty(propertyName);
            if (property == null)
                return string.Empty;
            
            var value = property.GetValue(record);
            if (value == null)
                return string.Empty;

            if (value is DateTime dateValue)
            {
                if (dateValue == DateTime.MinValue || dateValue <= new DateTime(1900, 1, 1))
                {
                    return string.Empty;
                }
                // DateTime.ToString with a null format falls back to the general "G" pattern, and
                // any pattern is applied with the current culture.
                return dateValue.ToString(dateTimeFormat);
            }

            return value.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Maps a LicenseRecord property name to its header text. A name missing from the map is
        /// returned unchanged, and a null name throws from TryGetValue. The dictionary is rebuilt
        /// on each call. Headers are not unique: UserGroup and CreatedByUserGroup both read User
        /// Group, ProgramVersion and ClientVersion both read Client Version, and Notes reads
        /// Comment while Comment reads Feedback, so a header does not identify its property.
        /// </summary>
        private string GetDisplayName(string fieldName)
        {
            var fieldDisplayMap = new Dictionary<string, string>
            {
                { "ComputerName", "Name" },
                { "ComputerKey", "Computer ID" },
                { "ComputerId", "Reader ID" },
                { "Email", "Email" },
                { "FullName", "Full Name" },
                { "OrderId", "PO Number" },
                { "ActivationKey", "Activation Key" },
                { "IpAddress", "IP Address" },
                { "ProgramName", "Client App Name" },
                { "ProgramVersion", "Client Version" },
                { "Language", "Language" },
                { "TerminalServicesSessionIndex", "Terminal Services Session Index" },
                { "TerminalServicesProgramType", "Remote Desktop" },
                { "UserGroup", "User Group" },
                { "SubscriptionId", "Endpoint ID" },
                { "City", "City" },
                { "Company", "Company" },
                { "Country", "Country" },
                { "Mobile", "Mobile" },
                { "Notes", "Comment" },
                { "Comment", "Feedback" },
                { "UserData", "Helpdesk Info" },
                { "Phone", "Phone" },
                { "Fax", "Fax" },
                { "FirstSubscribedDate", "First Subscribed Date" },
                { "MaintenanceRenewalDate", "Maintenance Renewal Date" },
                { "SubscriptionExpiryDate", "Subscription Expiry Date" },
                { "Notifications", "Notifications" },
                { "IsComputerLocked", "Locked" },
                { "PolicyMaxCheckInterval", "Endpoint Max Check-In Interval (sec)" },
                { "CreatedByUserGroup", "User Group" },
                { "ProductCode", "Product Code" },
                { "ProductName", "Product Name" },
                { "EmailDistributionList", "Manual Notification List" },
                { "NotificationsSentHistory", "Notifications Sent History" },
                { "LicenseRightExpiresInDays", "License Right Expires In Days" },
                { "SubscriptionStatus", "License Right Status" },
                { "ActivationDate", "Activation Date" },
                { "DeactivationDate", "Deactivation Date" },
                { "ArchivedDate", "Archived Date" },
                { "ClientVersion", "Client Version" },
                { "GmtDifferenceMinutes", "GMT Difference Minutes" },
                { "Street", "Street" },
                { "Number", "Number" },
                { "Zip", "Zip" },
                { "Properties", "Properties" },
                { "State", "State/Province" },
                { "Address1", "Address 1" },
                { "Address2", "Address 2" }
            };

            return fieldDisplayMap.TryGetValue(fieldName, out var displayName) ? displayName : fieldName;
        }

        /// <summary>
        /// Uses the same sheet layout, column sizing and filter as ExportToXlsx, but for
        /// DataViewRecord. Headers come from FormatColumnNameForDisplay, and cells come from the
        /// DataViewRecord overload of SetCellValue, which overload resolution picks from the record
        /// type.
        /// </summary>
        public byte[] ExportDataViewToXlsx(List<DataViewRecord> data, List<string> visibleColumns, string dateTimeFormat)
        {
            using (var workbook = new XLWorkbook())
            {
                var worksheet = workbook.Worksheets.Add("Licenses");

                for (int colIndex = 0; colIndex < visibleColumns.Count; colIndex++)
                {
                    var cell = worksheet.Cell(1, colIndex + 1);
                    cell.Value = FormatColumnNameForDisplay(visibleColumns[colIndex]);
                    cell.Style.Font.Bold = true;
                    cell.Style.Fill.BackgroundColor = XLColor.LightGray;
                    cell.Style.Border.RightBorder = XLBorderStyleValues.Thin;
                    cell.Style.Border.RightBorderColor = XLColor.Black;
                    cell.Style.Alignment.WrapText = false;
                }

                for (int rowIndex = 0; rowIndex < data.Count; rowIndex++)
                {
                    var record = data[rowIndex];
                    for (int colIndex = 0; colIndex < visibleColumns.Count; colIndex++)
                    {
                        var propertyName = visibleColumns[colIndex];
                        var cell = worksheet.Cell(rowIndex + 2, colIndex + 1);
                        SetCellValue(cell, record, propertyName, dateTimeFormat);
                        cell.Style.Border.RightBorder = XLBorderStyleValues.Thin;
                        cell.Style.Border.RightBorderColor = XLColor.Black;
                    }
                }

                worksheet.Columns().AdjustToContents();

                foreach (var column in worksheet.ColumnsUsed())
                {
                    column.Width += 3;
                }

                if (data.Count > 0)
                {
                    var range = worksheet.Range(1, 1, 1, visibleColumns.Count);
                    range.SetAutoFilter();
                }

                using (var stream = new MemoryStream())
                {
                    workbook.SaveAs(stream);
                    return stream.ToArray();
                }
            }
        }

        /// <summary>
        /// Delegates with the same arguments, so the returned bytes are the workbook from
        /// ExportDataViewToXlsx.
        /// </summary>
        public byte[] ExportDataViewToXls(List<DataViewRecord> data, List<string> visibleColumns, string dateTimeFormat)
        {
            return ExportDataViewToXlsx(data, visibleColumns, dateTimeFormat);
        }

        /// <summary>
        /// Follows the same CSV rules as ExportToCsv: every field quoted, years before 1900 blank,
        /// tab-prefixed dates and the same two date-only names. It reflects on DataViewRecord
        /// instead, and takes headers from FormatColumnNameForDisplay.
        /// </summary>
        public byte[] ExportDataViewToCsv(List<DataViewRecord> data, List<string> visibleColumns, string dateTimeFormat)
        {
            using (var memoryStream = new MemoryStream())
            {
                using (var streamWriter = new StreamWriter(memoryStream, Encoding.UTF8))
                {
                    var config = new CsvConfiguration(System.Globalization.CultureInfo.InvariantCulture)
                    {
                        HasHeaderRecord = true,
                        ShouldQuote = args => true
                    };

                    using (var csvWriter = new CsvWriter(streamWriter, config))
                    {
                        foreach (var column in visibleColumns)
                        {
                            csvWriter.WriteField(FormatColumnNameForDisplay(column));
                        }
                        csvWriter.NextRecord();

                        // These names take effect only for DataViewRecord DateTime properties of
                        // the same name; every other date keeps hours and minutes.
                        var dateOnlyFields = new[] { "MaintenanceRenewalDate", "SubscriptionExpiryDate" };

                        foreach (var record in data)
                        {
                            foreach (var propertyName in visibleColumns)
                            {
                                var prop = typeof(DataViewRecord).GetProperty(propertyName);
                                if (prop == null)
                                {
                                    csvWriter.WriteField(string.Empty);
                                    continue;
                                }

                                var value = prop.GetValue(record);
                                if (value == null)
                                {
                                    csvWriter.WriteField(string.Empty);
                                    continue;
                                }

                                var propType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

                                if (propType == typeof(DateTime))
                                {
                                    var dtValue = (DateTime)value;
                                    if (dtValue == DateTime.MinValue || dtValue.Year < 1900)
                                    {
                                        csvWriter.WriteField(string.Empty);
                                    }
                                    else
                                    {
                                        string dateStr;
                                        if (dateOnlyFields.Contains(propertyName))
                                        {
                                            dateStr = dtValue.ToString("yyyy/MM/dd");
                                        }
                                        else
                                        {
                                            dateStr = dtValue.ToString("yyyy/MM/dd HH:mm");
                                        }
                                        csvWriter.WriteField("\t" + dateStr);
                                    }
                                }
                                else
                                {
                                    var strValue = value.ToString() ?? string.Empty;
                                    csvWriter.WriteField(strValue);
                                }
                            }
                            csvWriter.NextRecord();
                        }

                        streamWriter.Flush();
                        return memoryStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same page grouping and table layout as ExportToPdf, through the DataViewRecord
        /// overloads of SplitDataIntoRowBatches and SplitColumnsIntoPages. The headers are mid gray
        /// and cell text comes from GetDataViewPropertyValue.
        /// </summary>
        public byte[] ExportDataViewToPdf(List<DataViewRecord> data, List<string> visibleColumns, string dateTimeFormat)
        {
            using (var memoryStream = new MemoryStream())
            {
                var pageSize = PageSize.A4;
                var document = new Document(pageSize, 20, 20, 30, 20);
                var writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();

                int rowsPerPage = 50;
                var rowBatches = SplitDataIntoRowBatches(data, rowsPerPage);
                var pageGroups = new List<(List<DataViewRecord> Data, ColumnPage ColumnBatch)>();

                foreach (var rowBatch in rowBatches)
                {
                    var columnBatches = SplitColumnsIntoPages(rowBatch, visibleColumns, dateTimeFormat, pageSize);
                    foreach (var columnBatch in columnBatches)
                    {
                        pageGroups.Add((rowBatch, columnBatch));
                    }
                }

                bool firstPage = true;

                foreach (var group in pageGroups)
                {
                    if (!firstPage)
                    {
                        document.NewPage();
                    }
                    firstPage = false;

                    var table = new PdfPTable(group.ColumnBatch.Columns.Count)
                    {
                        WidthPercentage = 100,
                        HorizontalAlignment = Element.ALIGN_LEFT,
                        SpacingBefore = 0
                    };

                    table.SetWidths(group.ColumnBatch.ColumnWidths.ToArray());

                    var headerFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 8, BaseColor.White);
                    foreach (var column in group.ColumnBatch.Columns)
                    {
                        var headerCell = new PdfPCell(new Phrase(FormatColumnNameForDisplay(column), headerFont))
                        {
                            // A mid-gray header fill with white text; the RTF form of this export
                            // uses a darker gray.
                            BackgroundColor = new BaseColor(144, 144, 144),
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            VerticalAlignment = Element.ALIGN_MIDDLE,
                            Padding = 4,
                            NoWrap = false,
                            BorderColor = new BaseColor(200, 200, 200),
                            BorderWidth = 0.5f
                        };
                        table.AddCell(headerCell);
                    }

                    var dataFont = FontFactory.GetFont(FontFactory.HELVETICA, 7);
                    foreach (var record in group.Data)
                    {
                        foreach (var propertyName in group.ColumnBatch.Columns)
                        {
                            var cellValue = GetDataViewPropertyValue(record, propertyName, dateTimeFormat);
                            var dataCell = new PdfPCell(new Phrase(cellValue, dataFont))
                            {
                                Padding = 3,
                                VerticalAlignment = Element.ALIGN_MIDDLE,
                                NoWrap = false,
                                BorderColor = new BaseColor(200, 200, 200),
                                BorderWidth = 0.5f
                            };
                            table.AddCell(dataCell);
                        }
                    }

                    document.Add(table);
                }

                document.Close();
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// The RTF form of ExportDataViewToPdf, built with RtfWriter2; it differs from the PDF form
        /// only in its darker header fill and in naming the fonts by string.
        /// </summary>
        public byte[] ExportDataViewToRtf(List<DataViewRecord> data, List<string> visibleColumns, string dateTimeFormat)
        {
            using (var memoryStream = new MemoryStream())
            {
                var pageSize = PageSize.A4;
                var document = new Document(pageSize, 20, 20, 30, 20);
                var writer = iTextSharp.text.rtf.RtfWriter2.GetInstance(document, memoryStream);
                document.Open();

                int rowsPerPage = 50;
                var rowBatches = SplitDataIntoRowBatches(data, rowsPerPage);
                var pageGroups = new List<(List<DataViewRecord> Data, ColumnPage ColumnBatch)>();

                foreach (var rowBatch in rowBatches)
                {
                    var columnBatches = SplitColumnsIntoPages(rowBatch, visibleColumns, dateTimeFormat, pageSize);
                    foreach (var columnBatch in columnBatches)
                    {
                        pageGroups.Add((rowBatch, columnBatch));
                    }
                }

                bool firstPage = true;

                foreach (var group in pageGroups)
                {
                    if (!firstPage)
                    {
                        document.NewPage();
                    }
                    firstPage = false;

                    var table = new PdfPTable(group.ColumnBatch.Columns.Count)
                    {
                        WidthPercentage = 100,
                        HorizontalAlignment = Element.ALIGN_LEFT,
                        SpacingBefore = 0
                    };

                    table.SetWidths(group.ColumnBatch.ColumnWidths.ToArray());

                    var headerFont = FontFactory.GetFont("Helvetica-Bold", 8, BaseColor.White);
                    foreach (var column in group.ColumnBatch.Columns)
                    {
                        var headerCell = new PdfPCell(new Phrase(FormatColumnNameForDisplay(column), headerFont))
                        {
                            BackgroundColor = new BaseColor(57, 57, 57),
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            VerticalAlignment = Element.ALIGN_MIDDLE,
                            Padding = 4,
                            NoWrap = false,
                            BorderColor = new BaseColor(200, 200, 200),
                            BorderWidth = 0.5f
                        };
                        table.AddCell(headerCell);
                    }

                    var dataFont = FontFactory.GetFont("Helvetica", 7);
                    foreach (var record in group.Data)
                    {
                        foreach (var propertyName in group.ColumnBatch.Columns)
                        {
                            var cellValue = GetDataViewPropertyValue(record, propertyName, dateTimeFormat);
                            var dataCell = new PdfPCell(new Phrase(cellValue, dataFont))
                            {
                                Padding = 3,
                                VerticalAlignment = Element.ALIGN_MIDDLE,
                                NoWrap = false,
                                BorderColor = new BaseColor(200, 200, 200),
                                BorderWidth = 0.5f
                            };
                            table.AddCell(dataCell);
                        }
                    }

                    document.Add(table);
                }

                document.Close();
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Builds a Word document with the same 50-row, page-width column grouping as the PDF
        /// export: one table per group, with a page break between groups. The bytes are copied only
        /// after the using block disposes the package, which finishes writing it into the stream.
        /// </summary>
        public byte[] ExportDataViewToDocx(List<DataViewRecord> data, List<string> visibleColumns, string dateTimeFormat)
        {
            using (var memoryStream = new MemoryStream())
            {
                using (var wordDoc = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Create(memoryStream, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                {
                    var mainPart = wordDoc.AddMainDocumentPart();
                    mainPart.Document = new DocumentFormat.OpenXml.Wordprocessing.Document();
                    var body = mainPart.Document.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.Body());

                    int rowsPerPage = 50;
                    var rowBatches = SplitDataIntoRowBatches(data, rowsPerPage);
                    var pageGroups = new List<(List<DataViewRecord> Data, ColumnPage ColumnBatch)>();
                    // A4 here only supplies the usable width that SplitColumnsIntoPages measures
                    // against.
                    var pageSize = PageSize.A4;

                    foreach (var rowBatch in rowBatches)
                    {
                        var columnBatches = SplitColumnsIntoPages(rowBatch, visibleColumns, dateTimeFormat, pageSize);
                        foreach (var columnBatch in columnBatches)
                        {
                            pageGroups.Add((rowBatch, columnBatch));
                        }
                    }

                    bool first = true;

                    foreach (var group in pageGroups)
                    {
                        if (!first)
                        {
                            // A paragraph holding a page break goes before every table except the
                            // first, so each group starts on a new page.
                            body.Append(new DocumentFormat.OpenXml.Wordprocessing.Paragraph(
                                new DocumentFormat.OpenXml.Wordprocessing.Run(new DocumentFormat.OpenXml.Wordprocessing.Break { Type = DocumentFormat.OpenXml.Wordprocessing.BreakValues.Page })));
                        }
                        first = false;

                        var table = new DocumentFormat.OpenXml.Wordprocessing.Table();

                        var tableProperties = new DocumentFormat.OpenXml.Wordprocessing.TableProperties();
                        // Border Size is in eighths of a point, so 4 draws half-point single lines
                        // around and inside the table, matching the 0.5 border width of the PDF
                        // cells.
                        var tableBorders = new DocumentFormat.OpenXml.Wordprocessing.TableBorders(
                            new DocumentFormat.OpenXml.Wordprocessing.TopBorder { Val = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.BorderValues>(DocumentFormat.OpenXml.Wordprocessing.BorderValues.Single), Size = (DocumentFormat.OpenXml.UInt32Value)4 },
                            new DocumentFormat.OpenXml.Wordprocessing.LeftBorder { Val = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.BorderValues>(DocumentFormat.OpenXml.Wordprocessing.BorderValues.Single), Size = (DocumentFormat.OpenXml.UInt32Value)4 },
                            new DocumentFormat.OpenXml.Wordprocessing.BottomBorder { Val = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.BorderValues>(DocumentFormat.OpenXml.Wordprocessing.BorderValues.Single), Size = (DocumentFormat.OpenXml.UInt32Value)4 },
                            new DocumentFormat.OpenXml.Wordprocessing.RightBorder { Val = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.BorderValues>(DocumentFormat.OpenXml.Wordprocessing.BorderValues.Single), Size = (DocumentFormat.OpenXml.UInt32Value)4 },
                            new DocumentFormat.OpenXml.Wordprocessing.InsideHorizontalBorder { Val = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.BorderValues>(DocumentFormat.OpenXml.Wordprocessing.BorderValues.Single), Size = (DocumentFormat.OpenXml.UInt32Value)4 },
                            new DocumentFormat.OpenXml.Wordprocessing.InsideVerticalBorder { Val = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.BorderValues>(DocumentFormat.OpenXml.Wordprocessing.BorderValues.Single), Size = (DocumentFormat.OpenXml.UInt32Value)4 }
                        );
                        // Fixed layout makes Word keep the grid widths set below instead of
                        // resizing columns to their content.
                        var tableLayout = new DocumentFormat.OpenXml.Wordprocessing.TableLayout { Type = DocumentFormat.OpenXml.Wordprocessing.TableLayoutValues.Fixed };
                        tableProperties.Append(tableBorders);
                        tableProperties.Append(tableLayout);
                        // Children are appended in schema order: properties first, then the grid,
                        // then the rows.
                        table.Append(tableProperties);

                        var columnWidths = new List<int>();
                        foreach (var columnWidth in group.ColumnBatch.ColumnWidths)
                        {
                            // Grid widths are read in twentieths of a point; here each point width
                            // is multiplied by 15 and the fraction truncated. For example, a
                            // scaled set of 555 points in total becomes grid widths that sum to
                            // about 8325.
                            columnWidths.Add((int)(columnWidth * 15));
                        }

                        var tableGrid = new DocumentFormat.OpenXml.Wordprocessing.TableGrid();
                        foreach (var width in columnWidths)
                        {
                            tableGrid.Append(new DocumentFormat.OpenXml.Wordprocessing.GridColumn { Width = width.ToString() });
                        }
                        table.Append(tableGrid);

                        var headerRow = new DocumentFormat.OpenXml.Wordprocessing.TableRow();
                        for (int colIndex = 0; colIndex < group.ColumnBatch.Columns.Count; colIndex++)
                        {
                            var colName = group.ColumnBatch.Columns[colIndex];
                            var cell = new DocumentFormat.OpenXml.Wordprocessing.TableCell();
                            var cellProperties = new DocumentFormat.OpenXml.Wordprocessing.TableCellProperties();
                            // Clear shading with a fill of 909090 paints the header cell solid
                            // gray, the same gray as the DataViewRecord PDF header.
                            var shading = new DocumentFormat.OpenXml.Wordprocessing.Shading
                            {
                                Val = DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Clear,
                                Fill = "909090"
                            };
                            cellProperties.Append(shading);
                            cell.Append(cellProperties);

                            var paragraph = new DocumentFormat.OpenXml.Wordprocessing.Paragraph();
                            var run = new DocumentFormat.OpenXml.Wordprocessing.Run();
                            run.Append(new DocumentFormat.OpenXml.Wordprocessing.Text(FormatColumnNameForDisplay(colName)));
                            var runProperties = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
                            runProperties.Append(new DocumentFormat.OpenXml.Wordprocessing.Bold());
                            // FontSize is given in half-points, so 16 gives 8-point header text
                            // here and 14 gives 7-point data text below, matching the PDF fonts.
                            runProperties.Append(new DocumentFormat.OpenXml.Wordprocessing.FontSize { Val = "16" });
                            // RunProperties is prepended because the Open XML schema requires it
                            // to be the first child of a run, ahead of the text appended above.
                            run.PrependChild(runProperties);
                            paragraph.Append(run);

                            cell.Append(paragraph);
                            headerRow.Append(cell);
                        }
                        table.Append(headerRow);

                        foreach (var record in group.Data)
                        {
                            var dataRow = new DocumentFormat.OpenXml.Wordprocessing.TableRow();
                            for (int colIndex = 0; colIndex < group.ColumnBatch.Columns.Count; colIndex++)
                            {
                                var propertyName = group.ColumnBatch.Columns[colIndex];
                                var cell = new DocumentFormat.OpenXml.Wordprocessing.TableCell();
                                var paragraph = new DocumentFormat.OpenXml.Wordprocessing.Paragraph();
                                var run = new DocumentFormat.OpenXml.Wordprocessing.Run();
                                // Dates in the text follow dateTimeFormat, and a missing or null
                                // value yields an empty text element, so each row still has one
                                // cell per column.
                                var cellValue = GetDataViewPropertyValue(record, propertyName, dateTimeFormat);
                                run.Append(new DocumentFormat.OpenXml.Wordprocessing.Text(cellValue));
                                var runProperties = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
                                runProperties.Append(new DocumentFormat.OpenXml.Wordprocessing.FontSize { Val = "14" });
                                run.PrependChild(runProperties);
                                paragraph.Append(run);

                                cell.Append(paragraph);
                                dataRow.Append(cell);
                            }
                            table.Append(dataRow);
                        }

                        body.Append(table);
                    }

                    // Save writes the document part. Disposing the package at the end of the using
                    // completes the file, and only after that is the stream copied.
                    mainPart.Document.Save();
                }

                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// A narrower rule set than the LicenseRecord overload. Every date uses dateTimeFormat
        /// through ConvertDotNetDateFormatToExcel, with no date-only fields. Only int, long and
        /// short become numbers; other numeric types fall to their ToString text. Strings in
        /// numericTextFields are always stored as text, without trying to parse them.
        /// </summary>
        private void SetCellValue(IXLCell cell, DataViewRecord record, string propertyName, string dateTimeFormat)
        {
            var property = typeof(DataViewRecord).GetProperty(propertyName);
            if (property == null)
            {
                cell.Value = string.Empty;
                return;
            }

            var value = property.GetValue(record);
            if (value == null)
            {
                cell.Value = string.Empty;
                return;
            }

            var numericTextFields = new[] { "Phone", "Fax", "Mobile", "Address1", "Address2", "CreatedByUserGroup", "OrderId", "ApiKeyCreatedByUserGroup" };

            if (value is DateTime dateValue)
            {
                // The same IsDate.MinAspValue cutoff as the LicenseRecord overload; a date at or
                // below it, or DateTime.MinValue, gives an empty cell.
                if (dateValue == DateTime.MinValue || dateValue <= IsDate.MinAspValue)
                {
                    cell.Value = string.Empty;
                }
                else
                {
                    cell.Value = dateValue;
                    cell.Style.DateFormat.Format = ConvertDotNetDateFormatToExcel(dateTimeFormat);
                }
            }
            else if (value is int || value is long || value is short)
            {
                cell.Value = Convert.ToInt64(value);
            }
            else if (value is bool boolValue)
            {
                cell.Value = boolValue;
            }
            else if (value is string && numericTextFields.Contains(propertyName))
            {
                // "@" marks the cell as text before the value is set; strings in other fields get
                // no number format.
                cell.Style.NumberFormat.Format = "@";
                cell.Value = value.ToString() ?? string.Empty;
            }
            else
            {
                cell.Value = value.ToString() ?? string.Empty;
            }
        }

        /// <summary>
        /// The DataViewRecord counterpart of GetPropertyValue: the same empty results, the same
        /// blank dates at or before the start of 1900, and the same culture-dependent formatting.
        /// </summary>
        private string GetDataViewPropertyValue(DataViewRecord record, string propertyName, string dateTimeFormat)
        {
            var property = typeof(DataViewRecord).GetProperty(propertyName);
            if (property == null)
                return string.Empty;
            
            var value = property.GetValue(record);
            if (value == null)
                return string.Empty;

            if (value is DateTime dateValue)
            {
                if (dateValue == DateTime.MinValue || dateValue <= new DateTime(1900, 1, 1))
                {
                    return string.Empty;
                }
                return dateValue.ToString(dateTimeFormat);
            }

            return value.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Slices the records exactly as the LicenseRecord overload does; the record type alone
        /// decides which overload runs.
        /// </summary>
        private List<List<DataViewRecord>> SplitDataIntoRowBatches(List<DataViewRecord> data, int rowsPerPage)
        {
            var rowBatches = new List<List<DataViewRecord>>();
            
            for (int i = 0; i < data.Count; i += rowsPerPage)
            {
                var batch = data.Skip(i).Take(rowsPerPage).ToList();
                rowBatches.Add(batch);
            }
            
            return rowBatches;
        }

        /// <summary>
        /// Packs columns greedily, as the LicenseRecord overload does, against the same usable
        /// width (the A4 width minus 40); the widths come from the DataViewRecord
        /// CalculateColumnWidth.
        /// </summary>
        private List<ColumnPage> SplitColumnsIntoPages(List<DataViewRecord> data, List<string> visibleColumns, string dateTimeFormat, Rectangle pageSize)
        {
            var batches = new List<ColumnPage>();
            float availableWidth = pageSize.Width - 40;
            
            var currentBatch = new ColumnPage();
            float currentBatchWidth = 0;

            for (int i = 0; i < visibleColumns.Count; i++)
            {
                var column = visibleColumns[i];
                float columnWidth = CalculateColumnWidth(data, column, dateTimeFormat);

                if (currentBatchWidth + columnWidth > availableWidth && currentBatch.Columns.Count > 0)
                {
                    ScaleColumnsToFit(currentBatch, availableWidth);
                    batches.Add(currentBatch);
                    currentBatch = new ColumnPage();
                    currentBatchWidth = 0;
                }

                currentBatch.Columns.Add(column);
                currentBatch.ColumnWidths.Add(columnWidth);
                currentBatchWidth += columnWidth;
            }

            if (currentBatch.Columns.Count > 0)
            {
                ScaleColumnsToFit(currentBatch, availableWidth);
                batches.Add(currentBatch);
            }

            return batches;
        }

        /// <summary>
        /// Uses the same 6-points-per-character estimate and length tiers as the LicenseRecord
        /// version, with three differences. The header text comes from FormatColumnNameForDisplay.
        /// short columns take the tiered path rather than the 40..80 clamp. Only ActivationKey,
        /// ComputerKey, Email and FullName get fixed widths.
        /// </summary>
        private float CalculateColumnWidth(List<DataViewRecord> data, string column, string dateTimeFormat)
        {
            var headerText = FormatColumnNameForDisplay(column);
            var property = typeof(DataViewRecord).GetProperty(column);
            var propType = property?.PropertyType;
            if (propType != null && Nullable.GetUnderlyingType(propType) != null)
                propType = Nullable.GetUnderlyingType(propType);

            if (propType == typeof(int) || propType == typeof(long))
            {
                int numMaxLength = headerText.Length;
                foreach (var record in data)
                {
                    var valueText = GetDataViewPropertyValue(record, column, dateTimeFormat);
                    if (!string.IsNullOrEmpty(valueText))
                    {
                        numMaxLength = Math.Max(numMaxLength, valueText.Length);
                    }
                }
                float numWidth = numMaxLength * 6f;
                return Math.Max(40, Math.Min(numWidth, 80));
            }

            if (propType == typeof(bool))
            {
                return Math.Max(headerText.Length * 6f, 50);
            }

            int maxLength = headerText.Length;

            foreach (var record in data)
            {
                var valueText = GetDataViewPropertyValue(record, column, dateTimeFormat);
                if (!string.IsNullOrEmpty(valueText))
                {
                    maxLength = Math.Max(maxLength, valueText.Length);
                }
            }

            float calculatedWidth = maxLength * 6f;
            float adjustedWidth;
            if (maxLength <= 5)
            {
                adjustedWidth = Math.Max(35, calculatedWidth);
            }
            else if (maxLength <= 10)
            {
                adjustedWidth = Math.Max(60, calculatedWidth);
            }
            else if (maxLength <= 20)
            {
                adjustedWidth = Math.Max(90, calculatedWidth);
            }
            else if (maxLength <= 40)
            {
                adjustedWidth = Math.Max(140, calculatedWidth);
            }
            else
            {
                adjustedWidth = Math.Min(200, calculatedWidth);
            }

            if (column == "ActivationKey" || column == "ComputerKey")
            {
                adjustedWidth = 160;
            }
            else if (column == "Email" || column == "FullName")
            {
                adjustedWidth = 110;
            }

            return adjustedWidth;
        }

        /// <summary>
        /// Builds header text by rule rather than by lookup. Null or whitespace is returned as
        /// given. Names containing an underscore only have underscores turned into spaces and the
        /// ends trimmed, so first_name becomes first name with no camel-case split. Other names are
        /// split at case boundaries by the two patterns at the end.
        /// </summary>
        private string FormatColumnNameForDisplay(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return name;

            // Any name longer than two characters that ends in ID, in any case, has that suffix
            // cut, the rest formatted recursively and upper-case ID appended with no space:
            // ComputerId gives Computer, then ComputerID. A name that is just ID skips this step
            // and comes out unchanged.
            if (name.EndsWith("ID", StringComparison.OrdinalIgnoreCase) && name.Length > 2)
            {
                var baseName = name.Substring(0, name.Length - 2);
                return FormatColumnNameForDisplay(baseName) + "ID";
            }

            // Reached only by names not handled above, so IP in any case comes out in upper case.
            if (name.Equals("IP", StringComparison.OrdinalIgnoreCase))
            {
                return "IP";
            }

            if (name.Contains("_", StringComparison.OrdinalIgnoreCase))
            {
                var formatted = System.Text.RegularExpressions.Regex.Replace(name, @"_", " ");
                return formatted.Trim();
            }

            // The first pattern splits lowercase-to-uppercase boundaries, so ActivationDate
            // becomes Activation Date. The second separates a run of capitals from the word that
            // follows: IPAddress passes the first pattern unchanged and becomes IP Address.
            var formattedName = System.Text.RegularExpressions.Regex.Replace(name, @"([a-z])([A-Z])", "$1 $2");
            formattedName = System.Text.RegularExpressions.Regex.Replace(formattedName, @"([A-Z]+)([A-Z][a-z])", "$1 $2");

            return formattedName;
        }
    }
}
