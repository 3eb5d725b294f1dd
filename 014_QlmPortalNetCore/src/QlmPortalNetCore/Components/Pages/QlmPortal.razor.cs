/*
 * Holds the state of an authorized Blazor page: grids, filters, charts, exports, sessions and
 * license actions, mostly kept in per-instance fields. A static group of fields is shared by every
 * instance of the page in the process, and two thread-static fields are kept per thread. The
 * detail-row template expands only license rows that cover more than one license. A grid's saved
 * layout is restored from a JSON string, with one extra property added before it is turned into a
 * GridPersistentLayout; parse failures are logged, not thrown. Chart series pass through
 * BuildChartData, which orders and interleaves the slices and colors each one by position through
 * GetChartColor, HslToHex and HueToRgbChannel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using DevExpress.Blazor;
using DevExpress.Data.Filtering;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using QlmLicenseLib;
using QlmPortalNetCore.Services;
using QlmServerHelper.Data;
using QlmServerUtils;

namespace QlmPortalNetCore.Components.Pages
{
    [Authorize]
    [Route("/QlmPortal")]
    [QlmPortal.PortalAccess]
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        private bool IsLoading;
        private bool IsRefreshing;
        // None chosen at first: the list's opening and Cancel copy it, and the reload's log joins it.
        private IEnumerable<string> AvailableColumns = new List<string>();
        private List<string> CheckedModels;
        private bool IsExporting;
        private string DefaultFilter;

        private const string InstalledDateField = "InstalledDate";

        /// <summary>
        /// Keyed by an int, so a second entry under the same key replaces the first when written
        /// through the indexer and throws when written through Add.
        /// </summary>
        private Dictionary<int, ActivationEntry> ActivationCache = new Dictionary<int, ActivationEntry>();
        private int TotalRecords;
        private int FilteredRecords;
        private int PageIndex;
        private int ExpiredCount;
        private int TrialCount;

        private List<ChartDataPoint> ChartLicensesByProduct;
        private List<ChartDataPoint> ChartLicensesByMonth;
        private List<ChartDataPoint> ChartLicensesByRegion;
        private List<ChartDataPoint> ChartActivationsByMonth;
        private List<ChartDataPoint> ChartActivationsByDay;
        private List<ChartDataPoint> ChartRevenueByMonth;
        private List<ChartDataPoint> ChartRevenueByQuarter;
        private List<ChartDataPoint> ChartCustomersByCountry;
        private List<ChartDataPoint> ChartCustomersByType;
        private List<ChartDataPoint> ChartTrialsByMonth;
        private List<ChartDataPoint> ChartRenewalsByMonth;
        private List<ChartDataPoint> ChartChurnByMonth;
        private List<ChartDataPoint> ChartUsageByMonth;

        private string SearchText;
        private string SelectedRegion;
        private string FilterText;
        /// <summary>
        /// Fixed colors used first by GetChartColor; indexes past its length get computed colors
        /// instead.
        /// </summary>
        private static readonly string[] ChartColorPalette;
        // The analytics page's lists (models offered, installation dates, tabs): none written in the part.
        private List<string> ColumnHeaders = new List<string>();
        private List<string> CustomerNames = new List<string>();
        private int SelectedYear;
        private List<string> ExportColumns = new List<string>();
        private List<ChartDataPoint> ChartDataFiltered;
        private List<ChartDataPoint> ChartDataPrevious;
        private QlmAnalytics Analytics;
        /// <summary>
        /// Static, so one DataSet is shared by every instance of this page in the process, not kept
        /// per user or per circuit.
        /// </summary>
        private static DataSet CachedDataSet;
        private int GridRowCount;
        private bool IsFilterVisible;
        private bool IsSettingsOpen;
        private bool IsDetailOpen;
        private CustomerService.CustomerRecord SelectedCustomer;
        private bool IsCustomerPopupOpen;
        private CustomerService.CustomerRecord CustomerForEdit;
        private bool IsEditing;
        private bool IsLoaded;
        private bool HasLicenseChanges;
        private int ActiveTabIndex;
        private IGrid grid;
        private DxFilterBuilder LicenseFilterBuilder;
        private CriteriaOperator filterCriteria;
        private CriteriaOperator CustomerFilterCriteria;
        private IReadOnlyList<object> PendingItems;
        private int? SelectedLicenseId;
        private DataSet DataViewSource;
        private List<DataViewRecord> DataViewRecords;
        private int DataViewCount;
        private bool IsDataViewLoading;
        private IGrid CustomerGrid;
        private IReadOnlyList<object> SelectedCustomers;
        private bool IsCustomerGridBusy;
        private string CustomerSearchText;
        private Func<Task> OnRefreshRequested;
        private string DefaultLayoutPath;
        private string ExportFormat;
        private string ExportFolder;
        private string ExportStatusMessage;
        private int? ExportRowLimit;

        private const int DefaultPageSize = 20;

        private string LicenseSearchText;
        private string LicenseStatusFilter;
        private string LicenseProductFilter;
        private string LicenseTypeFilter;
        private string LicenseCustomerFilter;
        private string LicenseVersionFilter;
        private string LicenseDateFilter;
        private string LicenseSortOrder;
        private CriteriaOperator StatusCriteria;
        private CriteriaOperator ProductCriteria;
        private CriteriaOperator CustomerCriteria;
        private CriteriaOperator DateCriteria;

        private CustomerService CustomerDataService;
        private GridExportService ExportService2;
        private ApplicationDbContext DbContext2;
        private ThemeService ThemeManager;
        private AffiliateService AffiliateDataService;
        private QlmPortalApp AppInstance;
        private ConcurrentSessionService SessionTracker;
        private QlmPortalSession CurrentSession;
        private IServiceProvider Services;
        private int? PendingLicenseId;
        private int? PendingCustomerId;
        /// <summary>
        /// Each thread gets its own copy, which starts as null on every thread; a value set on one
        /// thread is not seen after the work resumes on another thread.
        /// </summary>
        [ThreadStatic]
        private static int? ThreadLicenseId;
        [ThreadStatic]
        private static int? ThreadCustomerId;
        private int ActivationCount;
        private string ActivationKeyFilter;
        private List<string> ActivationKeys;
        private bool IsActivationPending;
        private int ActivationSlotsUsed;
        private int ActivationSlotsTotal;
        private int ActivationAttempts;
        private List<int> LicenseIds;
        private int DefaultPageSize2;
        private List<int> ExpiringLicenseIds;
        private int ExpiringCount;
        private List<LicenseInfoService.LicenseRecord> LicenseData;
        private List<CustomerService.CustomerRecord> customerRecords;
        private string CustomerCountry;
        private string CustomerCity;
        private Dictionary<string, int> ActivationCounts;
        private bool IsChartLoading;
        private IGrid grid2;
        private object SelectedRow;
        private static bool IsDebugMode;
        private IReadOnlyList<object> SelectedRows;

        private const string PortalName = "QlmPortal";

        private List<CollapsibleItem> GridRows = new List<CollapsibleItem>();
        private string LicenseEditorState;
        private bool IsLicenseEditorOpen;
        private IsQueriesMgr QueriesManager;
        private string CurrentUserName;
        private static bool IsInitialized;
        private static bool IsProductCacheValid;
        private bool IsSaving;
        private bool IsDeleting;
        private bool IsRenaming;
        private bool IsCopying;
        private bool IsMoving;
        private bool IsImporting;
        private bool IsValidating;
        private bool IsRegistering;
        private string ExportFileName;
        private bool IsActivated;
        private bool IsDeactivated;
        private bool IsTrialActive;
        private ActivationLog ActivationLogEntry;
        private ActivationLog LastActivationLogEntry;
        private bool IsOfflineMode;
        private bool IsSyncPending;
        private bool IsSyncComplete;
        private bool IsLicenseExpired;
        private string LicenseOwnerEmail;
        private bool IsLicenseTransferable;
        private string LicenseTransferTarget;
        private bool IsLicenseSuspended;
        private bool IsLicenseRevoked;
        private bool IsLicenseReactivated;
        private bool IsLicenseUpgradable;
        private bool ShowLicenseInfoPopup;
        private LicenseInfoService.LicenseRecord SelectedLicenseForInfo;
        private bool IsFilterPanelOpen;
        private int FilterPanelWidth;
        private DxFilterBuilder FilterPanelBuilder;
        private CriteriaOperator FilterPanelCriteria;
        private CriteriaOperator FilterPanelSortCriteria;
        private string FilterPanelText;
        private int FilterPanelIndex;
        private string ThemeName;
        private string ThemeColor;
        private string LayoutKey;
        private string LayoutName;

        /// <summary>
        /// These public static flags are shared process-wide and can be set from outside the
        /// component.
        /// </summary>
        public static bool UseHtmlCellPrepared;
        public static bool showPreviewFeatures;
        public static bool displayTooltipForProductProperties;

        internal bool CompressResults;
        private int SidebarWidth;
        private const int DefaultTooltipWidth = 120;
        private const int MaxTooltipWidth = 400;
        private CriteriaOperator TooltipCriteria;
        private static QlmPortalApp CurrentApp;
        /// <summary>
        /// Static lock object, so any lock on it is taken across all instances of the page.
        /// </summary>
        private static readonly object SyncLock = new object();
        private DateTime? CacheExpiry;
        private bool IsRefreshPending;
        private static readonly HashSet<string> ExcludedFields;

        /// <summary>
        /// The getter builds a new template delegate on each read; the grid calls it once per
        /// expanded row.
        /// </summary>
        private RenderFragment<GridDetailRowTemplateContext> DetailRowTemplate
        {
            get
            {
                return context =>
                {
                    // A fresh context per row ties the row's license record to this page for
                    // BuildDetailRow.
                    var rowContext = new DetailRowContext();
                    rowContext.Page = this;
                    rowContext.license = context.DataItem as LicenseInfoService.LicenseRecord;
                    // The as-cast yields null for any row that is not a LicenseRecord, so such
                    // rows, and records with NumLicenses of 1 or less, render no detail content.
                    if (rowContext.license == null || rowContext.license.NumLicenses <= 1)
                    {
                        return null;
                    }
                    // The fragment is bound to this row's own context, so each detail row renders
                    // its own license.
                    return new RenderFragment(rowContext.BuildDetailRow);
                };
            }
        }

        /// <summary>
        /// Sets e.Layout only when a layout is found and parses to a non-null object; in every
        /// other case the grid keeps the layout it already had, and no exception leaves this
        /// method.
        /// </summary>
        private void ApplyPersistedLayout(GridPersistentLayoutEventArgs e, string activationKey)
        {
            try
            {
                // The returned text is used as layout JSON; null or empty means no saved layout,
                // and the method does nothing.
                string layoutJson = GetThirdLayoutPath();
                if (!string.IsNullOrEmpty(layoutJson))
                {
                    try
                    {
                        // Malformed text throws JsonException here, which the inner catch logs.
                        JsonNode node = JsonNode.Parse(layoutJson);
                        if (node != null)
                        {
                            // Adds one property to the root object before deserializing. AsObject
                            // throws InvalidOperationException when the root is an array or a
                            // plain value, and Add throws ArgumentException when the key already
                            // exists; neither is a JsonException, so both reach the outer catch
                            // and its other log message.
                            node.AsObject().Add(global::ResourceStrings.GetString(110690), (JsonNode)global::BlobArrayReader.GetInt32(695));
                        }
                        // The node is null only when the text is the JSON literal null; the
                        // original text is then deserialized, gives null, and e.Layout is left as
                        // it was.
                        string json = node?.ToJsonString() ?? layoutJson;
                        // A JSON shape that does not match GridPersistentLayout also throws
                        // JsonException and is logged by the inner catch.
                        GridPersistentLayout layout = JsonSerializer.Deserialize<GridPersistentLayout>(json);
                        if (layout != null)
                        {
                            e.Layout = layout;
                        }
                    }
                    catch (JsonException ex)
                    {
                        // Logs parse and deserialize failures with the exception message appended
                        // to a fixed prefix.
                        LogEvent(global::ResourceStrings.GetString(110697), global::BlobArrayReader.GetInt32(696), (QlmPortalApp.EventType)global::BlobArrayReader.GetInt32(4), global::ResourceStrings.GetString(110709), "", global::ResourceStrings.GetString(110682) + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches everything the inner block lets through, including the node changes
                // above, and logs it with its own prefix.
                LogEvent(global::ResourceStrings.GetString(110697), global::BlobArrayReader.GetInt32(697), (QlmPortalApp.EventType)global::BlobArrayReader.GetInt32(4), global::ResourceStrings.GetString(110709), "", global::ResourceStrings.GetString(110980) + ex.Message);
            }
        }

        /// <summary>
        /// Callers pass the position of a point in a list, so the index is never negative here. For
        /// example, the index equal to the palette's length gives offset 0, and the next index
        /// gives offset 1.
        /// </summary>
        private static string GetChartColor(int index)
        {
            if (index < ChartColorPalette.Length)
            {
                return ChartColorPalette[index];
            }
            // Computed colors count from the end of the palette, so the first computed color
            // starts its hue cycle at the start.
            int offset = index - ChartColorPalette.Length;
            double hueStep = global::BlobArrayReader.GetDouble(9);
            // Hue grows with the offset and wraps by the modulo, so it repeats once the offset
            // passes a full turn.
            double hue = offset * hueStep % global::BlobArrayReader.GetDouble(10);
            // Saturation and lightness step through short cycles given by the integer moduli, so
            // neighbors with close hues still differ in tone.
            double saturation = global::BlobArrayReader.GetDouble(11) + offset % global::BlobArrayReader.GetInt32(7) * global::BlobArrayReader.GetDouble(12);
            double lightness = global::BlobArrayReader.GetDouble(13) + offset % global::BlobArrayReader.GetInt32(4) * global::BlobArrayReader.GetDouble(12);
            // The hue, saturation and lightness of the computed color are turned into the same
            // string form the palette entries are used in.
            return HslToHex(hue, saturation, lightness);
        }

        private static string HslToHex(double h, double s, double l)
        {
            double red, green, blue;
            // When saturation equals this constant, all three channels take the lightness value,
            // giving a gray.
            if (s == global::BlobArrayReader.GetDouble(2))
            {
                red = green = blue = l;
            }
            else
            {
                // The two helper values p and q bound each channel; the formula for q depends on
                // which side of the constant the lightness falls.
                double q = l < global::BlobArrayReader.GetDouble(13) ? l * (global::BlobArrayReader.GetDouble(10) + s) : l + s - l * s;
                double p = global::BlobArrayReader.GetDouble(5) * l - q;
                // Red and blue read the hue shifted by the same amount in opposite directions,
                // while green uses the hue as given.
                red = HueToRgbChannel(p, q, h + global::BlobArrayReader.GetDouble(14));
                green = HueToRgbChannel(p, q, h);
                blue = HueToRgbChannel(p, q, h - global::BlobArrayReader.GetDouble(14));
            }
            // Each channel is scaled by one factor and rounded to an integer before formatting.
            int r = (int)Math.Round(red * global::BlobArrayReader.GetDouble(15));
            int g = (int)Math.Round(green * global::BlobArrayReader.GetDouble(15));
            int b = (int)Math.Round(blue * global::BlobArrayReader.GetDouble(15));
            // The same format string is applied to all three channels, and a fixed prefix is put
            // before them.
            string format = global::ResourceStrings.GetString(112585);
            return global::ResourceStrings.GetString(108820) + r.ToString(format) + g.ToString(format) + b.ToString(format);
        }

        /// <summary>
        /// Maps a hue position t to one channel value between p and q, following a piecewise shape.
        /// </summary>
        private static double HueToRgbChannel(double p, double q, double t)
        {
            // Moves t back into range by adding or removing the period once; a value more than one
            // period out is moved only one period.
            if (t < global::BlobArrayReader.GetDouble(2))
            {
                t += global::BlobArrayReader.GetDouble(10);
            }
            if (t > global::BlobArrayReader.GetDouble(10))
            {
                t -= global::BlobArrayReader.GetDouble(10);
            }
            // First part: the value rises linearly from p toward q as t grows.
            if (t < global::BlobArrayReader.GetDouble(16))
            {
                return p + (q - p) * global::BlobArrayReader.GetDouble(17) * t;
            }
            // Middle part: the value stays at q.
            if (t < global::BlobArrayReader.GetDouble(13))
            {
                return q;
            }
            // Third part: the value falls linearly back toward p; any t past it returns p.
            if (t < global::BlobArrayReader.GetDouble(18))
            {
                return p + (q - p) * (global::BlobArrayReader.GetDouble(18) - t) * global::BlobArrayReader.GetDouble(17);
            }
            return p;
        }

        /// <summary>
        /// Takes a label-to-count map that must not be null, since its Count is read first.
        /// </summary>
        private List<ChartDataPoint> BuildChartData(Dictionary<string, int> data)
        {
            // An empty map yields an empty list, with no colors to assign.
            if (data.Count == 0)
            {
                return new List<ChartDataPoint>();
            }
            // Sorts by count, highest first; OrderByDescending is stable, so equal counts keep the
            // map's own order.
            List<KeyValuePair<string, int>> sorted = data.OrderByDescending(pair => pair.Value).ToList();
            // Short lists are returned in sorted order with no regrouping.
            if (sorted.Count <= global::BlobArrayReader.GetInt32(4))
            {
                List<ChartDataPoint> points = sorted.Select(pair => new ChartDataPoint { Label = pair.Key, Value = pair.Value }).ToList();
                // Colors follow the position in the list, so the largest value takes the first
                // palette color.
                for (int i = global::BlobArrayReader.GetInt32(0); i < points.Count; i += global::BlobArrayReader.GetInt32(1))
                {
                    points[i].Color = GetChartColor(i);
                }
                return points;
            }

            // Enumerable.Sum over ints is checked, so totals above int.MaxValue throw
            // OverflowException.
            int total = sorted.Sum(pair => pair.Value);
            // Values at or above this share of the total count as large slices; the rest count as
            // small.
            double threshold = total * global::BlobArrayReader.GetDouble(19);
            List<KeyValuePair<string, int>> large = sorted.Where(pair => pair.Value >= threshold).ToList();
            List<KeyValuePair<string, int>> small = sorted.Where(pair => pair.Value < threshold).ToList();
            // When every slice falls on one side of the threshold there is nothing to interleave,
            // and BuildChartPoints handles the sorted list.
            if (small.Count == 0 || large.Count == 0)
            {
                return BuildChartPoints(sorted);
            }

            // After each large slice, the next share of small slices is placed, spreading them
            // between the large ones. Both lists keep the descending order of sorted.
            var result = new List<ChartDataPoint>();
            int smallIndex = global::BlobArrayReader.GetInt32(0);
            for (int i = global::BlobArrayReader.GetInt32(0); i < large.Count; i += global::BlobArrayReader.GetInt32(1))
            {
                result.Add(new ChartDataPoint { Label = large[i].Key, Value = large[i].Value });
                // The share is the number of small slices left divided by the large slots left,
                // rounded up. Example with 3 large and 5 small: ceil(5/3)=2, then ceil(3/2)=2,
                // then ceil(1/1)=1, giving L1 s1 s2 L2 s3 s4 L3 s5.
                int perSlot = (int)Math.Ceiling((double)(small.Count - smallIndex) / (double)(large.Count - i));
                for (int j = global::BlobArrayReader.GetInt32(0); j < perSlot && smallIndex < small.Count; smallIndex += global::BlobArrayReader.GetInt32(1), j += global::BlobArrayReader.GetInt32(1))
                {
                    result.Add(new ChartDataPoint { Label = small[smallIndex].Key, Value = small[smallIndex].Value });
                }
            }
            // Appends any small slices still unplaced once the loop over large slices ends.
            for (; smallIndex < small.Count; smallIndex += global::BlobArrayReader.GetInt32(1))
            {
                result.Add(new ChartDataPoint { Label = small[smallIndex].Key, Value = small[smallIndex].Value });
            }
            // Colors are assigned after the interleaving, so they follow the final order and not
            // the size ranking.
            for (int i = global::BlobArrayReader.GetInt32(0); i < result.Count; i += global::BlobArrayReader.GetInt32(1))
            {
                result[i].Color = GetChartColor(i);
            }
            return result;
        }
    }
}
