// Stand-in for DevExpress Blazor (not served by NuGet): the data grid that part 014's pages use. It renders its
// Data as an HTML table with one column per DxGridDataColumn (the property named by FieldName), filters the rows
// by FilterCriteria (see CriteriaOperator), pages them, and keeps the row selection and the saved layout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Data.Filtering;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace DevExpress.Blazor
{
    public interface IGridColumn
    {
        string Name { get; set; }
        string Caption { get; set; }
        bool Visible { get; set; }
        int VisibleIndex { get; set; }
    }

    public interface IGridDataColumn : IGridColumn
    {
        string FieldName { get; set; }
    }

    public interface IGrid
    {
        object GetDataItem(int visibleIndex);
        int GetVisibleRowCount();
        IReadOnlyList<IGridColumn> GetVisibleColumns();
        IReadOnlyList<IGridColumn> GetColumns();
        void ShowColumnChooser(string positionTarget = null);
        void SetFilterCriteria(CriteriaOperator criteria);
        CriteriaOperator GetFilterCriteria();
        void ClearFilter();
        void LoadLayout(GridPersistentLayout layout);
        GridPersistentLayout SaveLayout();
        void GroupBy(string fieldName, int groupIndex = 0);
        int GetGroupCount();
        void ClearSelection();
        void SelectAllOnPage(bool selected = true);
        IReadOnlyList<object> SelectedDataItems { get; }
        void Reload();
        void BeginUpdate();
        void EndUpdate();
        void AutoFitColumnWidths();
        Task ExportToXlsxAsync(string fileName);
    }

    /// <summary>The state of a grid that a page saves and restores (JSON).</summary>
    public class GridPersistentLayout
    {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string FilterCriteria { get; set; }
        public List<GridPersistentLayoutColumn> Columns { get; set; } = new List<GridPersistentLayoutColumn>();
    }

    public class GridPersistentLayoutColumn
    {
        public string FieldName { get; set; }
        public bool Visible { get; set; } = true;
        public int VisibleIndex { get; set; }
        public string Width { get; set; }
        public int? GroupIndex { get; set; }
    }

    public class GridPersistentLayoutEventArgs : EventArgs
    {
        public GridPersistentLayout Layout { get; set; }
    }

    public class GridFilterCriteriaChangedEventArgs : EventArgs
    {
        public GridFilterCriteriaChangedEventArgs(CriteriaOperator criteria) { FilterCriteria = criteria; }
        public CriteriaOperator FilterCriteria { get; }
        public IGrid Grid { get; set; }
    }

    public class GridCustomizeElementEventArgs : EventArgs
    {
        public GridElementType ElementType { get; set; }
        public int VisibleIndex { get; set; }
        public IGridColumn Column { get; set; }
        public IGrid Grid { get; set; }
        public string CssClass { get; set; }
        public string Style { get; set; }
        public Dictionary<string, object> Attributes { get; } = new Dictionary<string, object>();
    }

    public class GridCustomizeCellDisplayTextEventArgs : EventArgs
    {
        public string FieldName { get; set; }
        public object Value { get; set; }
        public string DisplayText { get; set; }
        public int VisibleIndex { get; set; }
        public IGrid Grid { get; set; }
        public object DataItem { get; set; }
    }

    public class GridCustomizeSummaryDisplayTextEventArgs : EventArgs
    {
        public object Value { get; set; }
        public string DisplayText { get; set; }
        public DxGridSummaryItem Item { get; set; }
        public IGrid Grid { get; set; }
    }

    public class GridDataItemDeletingEventArgs : EventArgs
    {
        public object DataItem { get; set; }
        public bool Cancel { get; set; }
    }

    public class GridDataColumnCellDisplayTemplateContext
    {
        public object DataItem { get; set; }
        public object Value { get; set; }
        public string DisplayText { get; set; }
        public int VisibleIndex { get; set; }
        public IGridDataColumn DataColumn { get; set; }
        public IGrid Grid { get; set; }
    }

    public class GridDataColumnCellEditTemplateContext
    {
        public object DataItem { get; set; }
        public object EditModel { get; set; }
        public int VisibleIndex { get; set; }
        public IGrid Grid { get; set; }
    }

    public class GridDataColumnFilterRowCellTemplateContext
    {
        public object FilterRowValue { get; set; }
        public IGridDataColumn DataColumn { get; set; }
        public IGrid Grid { get; set; }
        public Task FilterRowValueChanged(object value) { FilterRowValue = value; return Task.CompletedTask; }
    }

    public class GridDetailRowTemplateContext
    {
        public object DataItem { get; set; }
        public int VisibleIndex { get; set; }
        public IGrid Grid { get; set; }
    }

    /// <summary>A column registers with the grid that cascades to it.</summary>
    public abstract class DxGridColumn : ComponentBase, IGridColumn
    {
        [CascadingParameter] public DxGrid Grid { get; set; }
        [Parameter] public string Name { get; set; }
        [Parameter] public string Caption { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public int VisibleIndex { get; set; } = -1;
        [Parameter] public string Width { get; set; }
        [Parameter] public int MinWidth { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public IReadOnlyDictionary<string, object> Attributes { get; set; }

        protected override void OnInitialized() => Grid?.AddColumn(this);
        protected override void BuildRenderTree(RenderTreeBuilder b) { }
    }

    public class DxGridDataColumn : DxGridColumn, IGridDataColumn
    {
        [Parameter] public string FieldName { get; set; }
        [Parameter] public string DisplayFormat { get; set; }
        [Parameter] public int GroupIndex { get; set; } = -1;
        [Parameter] public RenderFragment<GridDataColumnCellDisplayTemplateContext> CellDisplayTemplate { get; set; }
        [Parameter] public RenderFragment<GridDataColumnCellEditTemplateContext> CellEditTemplate { get; set; }
        [Parameter] public RenderFragment<GridDataColumnFilterRowCellTemplateContext> FilterRowCellTemplate { get; set; }
    }

    public class DxGridSelectionColumn : DxGridColumn { }

    public class DxGridSummaryItem : ComponentBase
    {
        [Parameter] public string FieldName { get; set; }
        [Parameter] public GridSummaryItemType SummaryType { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder b) { }
    }

    public class DxGrid : DxComponentBase, IGrid
    {
        [Parameter] public object Data { get; set; }
        [Parameter] public string KeyFieldName { get; set; }
        [Parameter] public RenderFragment Columns { get; set; }
        [Parameter] public RenderFragment TotalSummary { get; set; }
        [Parameter] public RenderFragment GroupSummary { get; set; }
        [Parameter] public RenderFragment<GridDetailRowTemplateContext> DetailRowTemplate { get; set; }
        [Parameter] public int PageIndex { get; set; }
        [Parameter] public EventCallback<int> PageIndexChanged { get; set; }
        [Parameter] public int PageSize { get; set; } = 20;
        [Parameter] public EventCallback<int> PageSizeChanged { get; set; }
        [Parameter] public IEnumerable<int> PageSizeSelectorItems { get; set; }
        [Parameter] public bool PageSizeSelectorVisible { get; set; }
        [Parameter] public bool PagerVisible { get; set; } = true;
        [Parameter] public bool ShowFilterRow { get; set; }
        [Parameter] public bool ShowGroupPanel { get; set; }
        [Parameter] public bool AllowColumnReorder { get; set; }
        [Parameter] public bool AllowSelectRowByClick { get; set; }
        [Parameter] public bool VirtualScrollingEnabled { get; set; }
        [Parameter] public ScrollBarMode VerticalScrollBarMode { get; set; }
        [Parameter] public GridColumnResizeMode ColumnResizeMode { get; set; }
        [Parameter] public GridSelectionMode SelectionMode { get; set; } = GridSelectionMode.Multiple;
        [Parameter] public GridEditMode EditMode { get; set; }
        [Parameter] public GridFilterMenuButtonDisplayMode FilterMenuButtonDisplayMode { get; set; }
        [Parameter] public IReadOnlyList<object> SelectedDataItems { get; set; }
        [Parameter] public EventCallback<IReadOnlyList<object>> SelectedDataItemsChanged { get; set; }
        [Parameter] public CriteriaOperator FilterCriteria { get; set; }
        [Parameter] public EventCallback<GridFilterCriteriaChangedEventArgs> FilterCriteriaChanged { get; set; }
        [Parameter] public Action<GridCustomizeCellDisplayTextEventArgs> CustomizeCellDisplayText { get; set; }
        [Parameter] public Action<GridCustomizeElementEventArgs> CustomizeElement { get; set; }
        [Parameter] public Action<GridCustomizeSummaryDisplayTextEventArgs> GroupSummaryDisplayText { get; set; }
        [Parameter] public Func<GridPersistentLayoutEventArgs, Task> LayoutAutoLoading { get; set; }
        [Parameter] public Func<GridPersistentLayoutEventArgs, Task> LayoutAutoSaving { get; set; }

        private readonly List<DxGridColumn> columns = new List<DxGridColumn>();
        private bool columnsRendered;
        private bool layoutLoaded;

        internal void AddColumn(DxGridColumn column)
        {
            if (!columns.Contains(column)) { columns.Add(column); StateHasChanged(); }
        }

        /// <summary>The rows of Data that pass the filter, in their order.</summary>
        public IList<object> FilteredRows()
        {
            IEnumerable rows = Data as IEnumerable;
            if (rows == null) return new List<object>();
            IEnumerable<object> items = rows.Cast<object>();
            if (Data is System.Data.DataTable table) items = table.Rows.Cast<object>();
            return FilterCriteria == null ? items.ToList() : items.Where(FilterCriteria.Fit).ToList();
        }

        protected override async Task OnInitializedAsync()
        {
            if (LayoutAutoLoading != null && !layoutLoaded)
            {
                layoutLoaded = true;
                var args = new GridPersistentLayoutEventArgs();
                await LayoutAutoLoading(args);
                if (args.Layout != null) LoadLayout(args.Layout);
            }
        }

        /// <summary>A page size or row count that leaves the page index past the last page shows the last page.</summary>
        protected override void OnParametersSet() { if (PageSize > 0) PageIndex = Math.Min(PageIndex, Math.Max(0, (GetVisibleRowCount() - 1) / PageSize)); }

        public object GetDataItem(int visibleIndex)
        {
            IList<object> rows = FilteredRows();
            return visibleIndex >= 0 && visibleIndex < rows.Count ? rows[visibleIndex] : null;
        }

        public int GetVisibleRowCount() => FilteredRows().Count;
        public IReadOnlyList<IGridColumn> GetColumns() => columns.Cast<IGridColumn>().ToList();
        public IReadOnlyList<IGridColumn> GetVisibleColumns() => columns.Where(c => c.Visible).Cast<IGridColumn>().ToList();
        public void ShowColumnChooser(string positionTarget = null) { }
        public CriteriaOperator GetFilterCriteria() => FilterCriteria;
        public void ClearFilter() => SetFilterCriteria(null);
        IReadOnlyList<object> IGrid.SelectedDataItems => SelectedDataItems ?? Array.Empty<object>();
        public void Reload() => StateHasChanged();
        public void BeginUpdate() { }
        public void EndUpdate() => StateHasChanged();
        public void AutoFitColumnWidths() { }
        public Task ExportToXlsxAsync(string fileName) => Task.CompletedTask;

        public void SetFilterCriteria(CriteriaOperator criteria)
        {
            FilterCriteria = criteria;
            if (PageIndex != 0) { PageIndex = 0; _ = PageIndexChanged.InvokeAsync(0); }
            StateHasChanged();
            _ = FilterCriteriaChanged.InvokeAsync(new GridFilterCriteriaChangedEventArgs(criteria) { Grid = this });
        }

        public void GroupBy(string fieldName, int groupIndex = 0)
        {
            foreach (DxGridDataColumn c in columns.OfType<DxGridDataColumn>().Where(c => c.FieldName == fieldName)) c.GroupIndex = groupIndex;
        }

        public int GetGroupCount() => columns.OfType<DxGridDataColumn>().Count(c => c.GroupIndex >= 0);

        public void ClearSelection() => SetSelection(Array.Empty<object>());
        public void SelectAllOnPage(bool selected = true) => SetSelection(selected ? PageRows().ToList() : new List<object>());

        private void SetSelection(IReadOnlyList<object> items)
        {
            SelectedDataItems = items;
            StateHasChanged();
            _ = SelectedDataItemsChanged.InvokeAsync(items);
        }

        public GridPersistentLayout SaveLayout()
        {
            var layout = new GridPersistentLayout { PageIndex = PageIndex, PageSize = PageSize, FilterCriteria = FilterCriteria?.ToString() };
            foreach (DxGridColumn c in columns)
                layout.Columns.Add(new GridPersistentLayoutColumn { FieldName = (c as DxGridDataColumn)?.FieldName, Visible = c.Visible, VisibleIndex = c.VisibleIndex, Width = c.Width, GroupIndex = (c as DxGridDataColumn)?.GroupIndex is int g && g >= 0 ? g : null });
            return layout;
        }

        public void LoadLayout(GridPersistentLayout layout)
        {
            if (layout == null) return;
            PageIndex = layout.PageIndex;
            if (layout.PageSize > 0) PageSize = layout.PageSize;
            FilterCriteria = string.IsNullOrEmpty(layout.FilterCriteria) ? null : CriteriaOperator.Parse(layout.FilterCriteria);
            foreach (GridPersistentLayoutColumn saved in layout.Columns)
                foreach (DxGridDataColumn c in columns.OfType<DxGridDataColumn>().Where(c => c.FieldName == saved.FieldName))
                { c.Visible = saved.Visible; c.VisibleIndex = saved.VisibleIndex; c.Width = saved.Width; c.GroupIndex = saved.GroupIndex ?? -1; }
            StateHasChanged();
        }

        private IEnumerable<object> PageRows()
        {
            IList<object> rows = FilteredRows();
            return PagerVisible && PageSize > 0 && !VirtualScrollingEnabled ? rows.Skip(PageIndex * PageSize).Take(PageSize) : rows;
        }

        private async Task SetPage(int index)
        {
            PageIndex = index;
            await PageIndexChanged.InvokeAsync(index);
            await SaveLayoutAuto();
        }

        private async Task SaveLayoutAuto()
        {
            if (LayoutAutoSaving != null) await LayoutAutoSaving(new GridPersistentLayoutEventArgs { Layout = SaveLayout() });
        }

        /// <summary>Rows are the same by their KeyFieldName value where the page names one (a reload makes new row objects).</summary>
        private bool IsSameRow(object a, object b) => string.IsNullOrEmpty(KeyFieldName) ? Equals(a, b) : Equals(DataValues.Get(a, KeyFieldName), DataValues.Get(b, KeyFieldName));

        private async Task ToggleRow(object item)
        {
            var selected = (SelectedDataItems ?? Array.Empty<object>()).ToList();
            if (SelectionMode == GridSelectionMode.Single) selected = selected.Any(s => IsSameRow(s, item)) ? new List<object>() : new List<object> { item };
            else if (selected.RemoveAll(s => IsSameRow(s, item)) == 0) selected.Add(item);
            SelectedDataItems = selected;
            await SelectedDataItemsChanged.InvokeAsync(selected);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<DxGrid>>(0);
            b.AddComponentParameter(1, "Value", this);
            b.AddComponentParameter(2, "IsFixed", true);
            b.AddComponentParameter(3, "ChildContent", Columns);
            b.CloseComponent();

            b.OpenElement(10, "table");
            AddCommonAttributes(b, 11, "dxbl-grid");
            List<DxGridColumn> visible = columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex < 0 ? columns.IndexOf(c) : c.VisibleIndex).ToList();
            b.OpenElement(30, "thead");
            b.OpenElement(31, "tr");
            foreach (DxGridColumn c in visible)
            {
                b.OpenElement(32, "th");
                if (!string.IsNullOrEmpty(c.Width)) b.AddAttribute(33, "style", "width:" + c.Width);
                b.AddContent(34, c.Caption ?? (c as DxGridDataColumn)?.FieldName);
                b.CloseElement();
            }
            b.CloseElement();
            b.CloseElement();
            b.OpenElement(40, "tbody");
            int index = PagerVisible && !VirtualScrollingEnabled ? PageIndex * PageSize : 0;
            foreach (object item in PageRows())
            {
                object row = item;
                int visibleIndex = index++;
                var rowArgs = new GridCustomizeElementEventArgs { ElementType = GridElementType.DataRow, VisibleIndex = visibleIndex, Grid = this };
                CustomizeElement?.Invoke(rowArgs);
                b.OpenElement(41, "tr");
                b.SetKey(row);
                bool isSelected = SelectedDataItems != null && SelectedDataItems.Any(s => IsSameRow(s, row));
                b.AddAttribute(42, "class", ((isSelected ? "dxbl-grid-selected-row " : "") + rowArgs.CssClass).Trim());
                if (!string.IsNullOrEmpty(rowArgs.Style)) b.AddAttribute(43, "style", rowArgs.Style);
                if (AllowSelectRowByClick) b.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleRow(row)));
                foreach (DxGridColumn c in visible)
                {
                    b.OpenElement(50, "td");
                    if (c is DxGridSelectionColumn)
                    {
                        b.OpenElement(51, "input");
                        b.AddAttribute(52, "type", "checkbox");
                        b.AddAttribute(53, "checked", isSelected);
                        b.AddAttribute(54, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => ToggleRow(row)));
                        b.AddEventStopPropagationAttribute(57, "onclick", true); // the row's click would toggle it back
                        b.CloseElement();
                    }
                    else if (c is DxGridDataColumn dc)
                    {
                        object value = DataValues.Get(row, dc.FieldName);
                        string text = value is IFormattable f && !string.IsNullOrEmpty(dc.DisplayFormat)
                            ? string.Format(CultureInfo.CurrentCulture, dc.DisplayFormat.Contains("{") ? dc.DisplayFormat : "{0:" + dc.DisplayFormat + "}", f)
                            : Convert.ToString(value, CultureInfo.CurrentCulture);
                        if (CustomizeCellDisplayText != null)
                        {
                            var e = new GridCustomizeCellDisplayTextEventArgs { FieldName = dc.FieldName, Value = value, DisplayText = text, VisibleIndex = visibleIndex, Grid = this, DataItem = row };
                            CustomizeCellDisplayText(e);
                            text = e.DisplayText;
                        }
                        if (dc.CellDisplayTemplate != null)
                            b.AddContent(55, dc.CellDisplayTemplate(new GridDataColumnCellDisplayTemplateContext { DataItem = row, Value = value, DisplayText = text, VisibleIndex = visibleIndex, DataColumn = dc, Grid = this }));
                        else
                            b.AddContent(56, text);
                    }
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.CloseElement();
            b.CloseElement();

            if (PagerVisible && PageSize > 0 && !VirtualScrollingEnabled)
            {
                int pages = Math.Max(1, (GetVisibleRowCount() + PageSize - 1) / PageSize);
                b.OpenElement(60, "div");
                b.AddAttribute(61, "class", "dxbl-pager");
                for (int p = 0; p < pages; p++)
                {
                    int page = p;
                    b.OpenElement(62, "button");
                    b.AddAttribute(63, "type", "button");
                    if (page == PageIndex) b.AddAttribute(64, "class", "dxbl-active");
                    b.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetPage(page)));
                    b.AddContent(66, page + 1);
                    b.CloseElement();
                }
                b.CloseElement();
            }
        }
    }

    /// <summary>Reads a named value of a row: a DataRow column, a dictionary entry or a public property.</summary>
    public static class DataValues
    {
        public static object Get(object row, string field)
        {
            if (row == null || string.IsNullOrEmpty(field)) return null;
            if (row is System.Data.DataRow dr) return dr.Table.Columns.Contains(field) && dr[field] != DBNull.Value ? dr[field] : null;
            if (row is IDictionary<string, object> dict) return dict.TryGetValue(field, out object v) ? v : null;
            return row.GetType().GetProperty(field)?.GetValue(row) ?? row.GetType().GetField(field)?.GetValue(row);
        }
    }
}
