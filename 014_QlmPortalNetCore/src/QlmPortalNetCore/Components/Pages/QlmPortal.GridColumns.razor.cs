/*
 * Works out the column lists, widths, header texts and a filter summary for the portal grid, and
 * copies a DataSet into DataViewRecord objects. The methods read shared component state (the grid
 * reference, filterCriteria and DataViewSource) and never pass errors on: failures are logged
 * through LogEvent and a fallback is returned. Column lists come from the live grid or a saved
 * layout first. They fall back to the CustomerRecord properties or the current DataSet's columns.
 * GetColumnWidth builds on GetColumnHeaderText, so any change to header resolution also changes
 * the computed widths.
 */
using DevExpress.Blazor;
using DevExpress.Data.Filtering;
using Microsoft.AspNetCore.Components;
using static QlmPortalNetCore.QlmPortalApp;
using QlmPortalNetCore.Services;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Returns the field names of the visible grid columns, in the order the grid reports them.
        /// It falls back to CustomerRecord's public instance property names when the grid is not
        /// yet set or reading it throws.
        /// </summary>
        private List<string> GetGridColumnNames()
        {
            if (this.grid != null)
            {
                try
                {
                    var columnFields = new List<string>();
                    foreach (var column in this.grid.GetVisibleColumns())
                    {
                        // A data column is identified by its FieldName. Any other column kind, or
                        // a data column without a field, falls back to its Name, and a column with
                        // neither is skipped.
                        var dataColumn = column as DxGridDataColumn;
                        var columnFieldValue = default(string);
                        if (dataColumn != null && !string.IsNullOrEmpty(dataColumn.FieldName))
                        {
                            columnFieldValue = dataColumn.FieldName;
                        }
                        else if (!string.IsNullOrEmpty(column.Name))
                        {
                            columnFieldValue = column.Name;
                        }

                        if (!string.IsNullOrEmpty(columnFieldValue))
                        {
                            columnFields.Add(columnFieldValue);
                        }
                    }

                    LogEvent(QlmLogger.NSServer, QlmLogger.ObjSvrCustomer, EventType.Debug, QlmAsm.AsmCloud, "", $"Обнаружено {columnFields.Count} параметров поля для Firebird");
                    // A grid with no visible columns returns an empty list here rather than
                    // reaching the property-name fallback below.
                    return columnFields;
                }
                catch (Exception ex)
                {
                    LogEvent(QlmLogger.NSServer, QlmLogger.ObjSvrCustomer, EventType.Error, QlmAsm.AsmCloud, "", $"Ошибка получения полей для Firebird: {ex.Message}");
                }
            }

            var properties = typeof(CustomerService.CustomerRecord).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            return properties.Select(p => p.Name).ToList();
        }

        /// <summary>
        /// Renders the current filter criteria as display text: empty when there is no filter, and
        /// capped at QlmSettings.OptionSizeLevel1 characters.
        /// </summary>
        private string GetFilterText()
        {
            if (this.filterCriteria is null)
            {
                return string.Empty;
            }

            try
            {
                var baseCriteriaExpression = this.filterCriteria.ToString();

                // A double-quoted value becomes single-quoted, so the values 'Yes' and 'No' also match double-quoted ones,
                // and the values True and False become 1 and 0; a quoted text keeps its words and quotes (a new customer's
                // filter "[Email] = 'TrueNorth@...'" was shown as '1North@...', a company 'Say "Yes" Ltd' as 'Say '1' Ltd').
                baseCriteriaExpression = System.Text.RegularExpressions.Regex.Replace(baseCriteriaExpression,
                    @"'(?:[^']|'')*'|""[^""]*""|\bTrue\b|\bFalse\b", m => (m.Value[0] == '"' ? "'" + m.Value[1..^1] + "'" : m.Value)
                        switch { "True" => "1", "False" => "0", "'Yes'" => "'1'", "'No'" => "'0'", var text => text });

                // Truncation runs after the substitutions, so the limit applies to the converted
                // text. The appended "..." makes a cut result three characters longer than the
                // limit.
                if (baseCriteriaExpression.Length > QlmSettings.OptionSizeLevel1)
                {
                    baseCriteriaExpression = baseCriteriaExpression.Substring(0, QlmSettings.OptionSizeLevel1) + "...";
                }

                return baseCriteriaExpression;
            }
            catch (Exception ex)
            {
                LogEvent(QlmLogger.NSServer, QlmLogger.ObjSvrCustomer, EventType.Error, QlmAsm.AsmCloud, "", $"Ошибка конвертации критерия фильтрации: {ex.Message}");
                // Any conversion failure shows this localized string instead of the criteria, so
                // the caller always receives a string.
                return QlmPortalLocalizer.GetString("Duplicate criteria");
            }
        }

        private IReadOnlyList<object> SelectedDataViewItems
        {
            get { return cmd; }
            set { cmd = value; }
        }

        /// <summary>
        /// Builds one DataViewRecord per row of the first table only, and returns an empty list
        /// when there is no DataSet or it has no tables.
        /// </summary>
        private List<DataViewRecord> MapDataSetToRecords(DataSet? dataSet)
        {
            List<DataViewRecord> records = [];
            var isDataSetNoData = dataSet == null || dataSet.Tables.Count == 0;
            if (isDataSetNoData)
            {
                return records;
            }

            var dataTable = dataSet!.Tables[0];
            // The property list is read once per call and reused for every row and column.
            var properties = typeof(DataViewRecord).GetProperties();
            foreach (DataRow row in dataTable.Rows)
            {
                var record = new DataViewRecord();

                foreach (DataColumn column in dataTable.Columns)
                {
                    var value = row[column.ColumnName];

                    // A DBNull cell leaves the property at its default value instead of writing
                    // null.
                    if (value == DBNull.Value)
                    {
                        continue;
                    }

                    // Column-to-property matching ignores case, so a column "EMAIL" fills a
                    // property "Email". Columns without a matching writable property are ignored.
                    var property = properties.FirstOrDefault(p =>
                        string.Equals(p.Name, column.ColumnName, StringComparison.OrdinalIgnoreCase));

                    if (property != null && property.CanWrite)
                    {
                        try
                        {
                            // Nullable properties are converted to their underlying type, so an
                            // int? column gets the same int handling below.
                            var propertyType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;

                            if (propertyType == typeof(string))
                            {
                                property.SetValue(record, value?.ToString());
                            }
                            else if (propertyType == typeof(int))
                            {
                                // Unparsable text becomes 0 rather than an error: "12" sets 12,
                                // "abc" or "1.5" sets 0.
                                if (int.TryParse(value?.ToString(), out var intValue))
                                {
                                    property.SetValue(record, intValue);
                                }
                                else
                                {
                                    property.SetValue(record, 0);
                                }
                            }
                            else if (propertyType == typeof(bool))
                            {
                                property.SetValue(record, Convert.ToBoolean(value));
                            }
                            else if (propertyType == typeof(DateTime))
                            {
                                property.SetValue(record, Convert.ToDateTime(value));
                            }
                            else
                            {
                                property.SetValue(record, Convert.ChangeType(value, propertyType));
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed conversion is logged and only that property stays unset.
                            // The record is still added with its other fields.
                            LogEvent(QlmLogger.NSServer, QlmLogger.ObjSvrCustomer,
                                     EventType.Error, QlmAsm.AsmCloud, "",
                                     $"Ошибка конвертации поля {column.ColumnName}: значение '{value}', тип {property.PropertyType.Name}, ошибка: {ex.Message}");
                        }
                    }
                }

                records.Add(record);
            }

            return records;
        }

        /// <summary>
        /// Lists the column names of DataViewSource's first table, or an empty list when there is
        /// no source or no table.
        /// </summary>
        private List<string> GetDataSetColumnNames()
        {
            var ds = this.DataViewSource;
            var isDataSetOk = ds != null && ds.Tables.Count > 0;
            if (isDataSetOk)
            {
                return ds!.Tables[0].Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
            }
            return [];
        }

        /// <summary>
        /// Restores the visible column order from the saved grid layout. It falls back to the
        /// current DataSet's columns when nothing usable was saved or reading it fails.
        /// </summary>
        private List<string> LoadGridColumnLayout()
        {
            try
            {
                var savedValue = GetLayoutPath(DataGridSortingStepsSessionKey);
                if (!string.IsNullOrEmpty(savedValue))
                {
                    LogEvent(QlmLogger.NSServer, QlmLogger.ObjSvrCustomer, EventType.Debug, QlmAsm.AsmCloud, "",
                             $"🔄 LoadDataGridSortingColumnsNames returned {savedValue.Length}");

                    // Null options mean default JsonSerializer settings, so the stored JSON must
                    // use GridPersistentLayout's exact property names.
                    var layoutDocument = JsonSerializer.Deserialize<DevExpress.Blazor.GridPersistentLayout>(savedValue, (JsonSerializerOptions?)null);

                    if (layoutDocument?.Columns != null && layoutDocument.Columns.Count > 0)
                    {
                        // Hidden columns (negative VisibleIndex) are dropped and the rest are
                        // sorted by position. For example, indices 2, 0, -1, 1 give the fields at
                        // 0, 1, 2, and columns without a FieldName are skipped.
                        var list = layoutDocument.Columns
                            .Where(c => c.VisibleIndex >= 0)
                            .OrderBy(c => c.VisibleIndex)
                            .Select(c => c.FieldName)
                            .Where(name => !string.IsNullOrEmpty(name))
                            .ToList();

                        if (list.Count > 0)
                        {
                            LogEvent(QlmLogger.NSServer, QlmLogger.ObjSvrCustomer, EventType.Debug, QlmAsm.AsmCloud, "",
                                     $"🔄 Found {list.Count} saved columns: {string.Join(", ", list)}");

                            return list;
                        }
                    }
                }

                LogEvent(QlmLogger.NSServer, QlmLogger.ObjSvrCustomer, EventType.Debug, QlmAsm.AsmCloud, "",
                         "⚠️ Grid layout данные не найдены, используем стандартные колонки");
            }
            catch (Exception ex)
            {
                LogEvent(QlmLogger.NSServer, QlmLogger.ObjSvrCustomer, EventType.Error, QlmAsm.AsmCloud, "",
                         $"Ошибка GetAvailableGridColumnFields: {ex.Message}");
            }

            return GetDataSetColumnNames();
        }

        /// <summary>
        /// Sizes a column from its header text at 26 pixels per character, kept between 150 and
        /// 800. For example, a 4-character header gives 104, raised to 150. A 17-character one
        /// gives 442, and a 40-character one gives 1040, capped at 800.
        /// </summary>
        private int GetColumnWidth(string columnName)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                return 150;
            }

            var columnHeaderText = GetColumnHeaderText(columnName);
            var minimalRecognizableWidth = Math.Max(150, columnHeaderText.Length * 26);

            return Math.Min(minimalRecognizableWidth, 800);
        }

        private string GetColumnDisplayText(string columnName)
        {
            return null!;
        }

        /// <summary>
        /// Prefers the name returned by ResolveColumnName. When that is empty, CleanName is applied
        /// to the raw column name instead.
        /// </summary>
        private string GetColumnHeaderText(string columnName)
        {
            var localizedValue = ResolveColumnName(columnName);
            var isNewColumnHeadeValue = !string.IsNullOrEmpty(localizedValue);
            if (isNewColumnHeadeValue)
            {
                return localizedValue;
            }

            return CleanName(columnName);
        }
    }
}
