// Stand-in for DevExpress Blazor (not served by NuGet): the option enums that part 014's components name.
namespace DevExpress.Blazor
{
    public enum ButtonRenderStyle { None, Primary, Secondary, Info, Link, Success, Warning, Danger, Dark, Light }
    public enum ButtonRenderStyleMode { Contained, Outline, Text }
    public enum GridSelectionMode { Single, Multiple }
    public enum GridColumnResizeMode { Disabled, NextColumn, ColumnsContainer }
    public enum GridEditMode { EditForm, PopupEditForm, EditRow, EditCell }
    public enum GridFilterMenuButtonDisplayMode { Default, Always, Never }
    public enum GridSummaryItemType { None, Sum, Min, Max, Avg, Count }
    public enum GridElementType { DataRow, GridCaption, HeaderCell, DataCell, GroupRow }
    public enum DataEditorClearButtonDisplayMode { Auto, Never }
    public enum DataGridFilteringMode { None, StartsWith, Contains }
    public enum DropDownCloseMode { Close, Hide, OutsideClick }
    public enum DropDownPositionMode { Bottom, Top, Left, Right }
    public enum DrawerMode { Overlap, Shrink }
    public enum CaptionPosition { Horizontal, Vertical }
    public enum BindValueMode { OnLostFocus, OnInput, OnDelayedInput }
    public enum ListRenderMode { Entire, Virtual }
    public enum ListSearchMode { None, AutoSearch }
    public enum ScrollBarMode { Auto, Visible, Hidden }
    public enum SizeMode { Small, Medium, Large }
    public enum RelativePosition { Inside, Outside }
    public enum HorizontalAlignment { Left, Center, Right }
    public enum VerticalEdge { Top, Bottom }
    public enum Orientation { Horizontal, Vertical }
    public enum ChartAxisType { Auto, Continuous, Discrete, Logarithmic }
    public enum ChartArgumentType { Auto, String, Numeric, DateTime }
}
