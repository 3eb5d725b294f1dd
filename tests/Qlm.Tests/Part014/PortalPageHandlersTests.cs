// Written for part 014: job 2 (the data view and its export, the licence grid's refresh and filter, the
// customers' reload), the licence editor's footer, the licence deletion's OK and the mail popup's tabs (job 3), the
// page's answer to a customer created (job 4), and the page's error and success popups, each from the page's or
// component's own handler, behind both licence checks as PortalKeyJobsTests has them (its fixture; a component
// attached to a renderer of the test).
extern alias portal;

using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Data.Filtering;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Qlm.Tests.Server;
using Xunit;
using PortalLicenseRecord = portal::QlmPortalNetCore.Services.LicenseInfoService.LicenseRecord;
using QlmEditLicenseControl = portal::QlmPortalNetCore.Components.Shared.QlmEditLicenseControl;
using QlmEditCustomerControl = portal::QlmPortalNetCore.Components.Shared.QlmEditCustomerControl;
using QlmCreateCustomerControl = portal::QlmPortalNetCore.Components.Shared.QlmCreateCustomerControl;
using CustomerRecord = portal::QlmPortalNetCore.Services.CustomerService.CustomerRecord;
using QlmRenewSubscription = portal::QlmPortalNetCore.Components.Shared.QlmRenewSubscription;
using QlmPortalPage = portal::QlmPortalNetCore.Components.Pages.QlmPortal;
using QlmSendMail = portal::QlmPortalNetCore.Components.Shared.QlmSendMail;
using MainLayout = portal::QlmPortalNetCore.Components.Layout.MainLayout;
using SessionKickoutWatcher = portal::QlmPortalNetCore.Components.Shared.SessionKickoutWatcher;
using SessionTimeoutWarning = portal::QlmPortalNetCore.Components.Shared.SessionTimeoutWarning;

namespace Qlm.Tests.Part014
{
    [Collection("ZallaTraEngine")]
    public class PortalPageHandlersTests : IClassFixture<PortalWithItsLicenceServer>
    {
        private const BindingFlags Member = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private readonly PortalWithItsLicenceServer env;

        public PortalPageHandlersTests(PortalWithItsLicenceServer env) => this.env = env;

        private static void Set(object target, string name, object value) => PortalKeyJobsTests.Set(target, name, value);

        private static object Get(object target, string name) => PortalKeyJobsTests.Get(target, name);

        private static Task Call(object target, string name, params object[] args)
            => (Task)target.GetType().GetMethod(name, Member, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);

        /// <summary>The browser's side of the page's script calls: keeps the last one.</summary>
        private sealed class BrowserScript : IJSRuntime
        {
            public string Identifier;
            public object[] Args;
            public ValueTask<T> InvokeAsync<T>(string identifier, object[] args) { Identifier = identifier; Args = args; return default; }
            public ValueTask<T> InvokeAsync<T>(string identifier, CancellationToken cancellationToken, object[] args) => InvokeAsync<T>(identifier, args);
        }

        // The data view (the page's LoadForm, then its export to CSV): the installs the licence server reports are listed
        // and written to the file handed to the browser. Before, the view's count of orders not installed went through the
        // library's transport with no address, which takes SOAP at <server>/NetService (served by nothing): the view
        // showed an error popup and listed nothing, and the export found no records.
        [Fact]
        public async Task DataViewListsTheInstallsAndExportsThemToCsv()
        {
            string install = "S11-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ServerDb.Scalar("INSERT INTO AnalyticsInstalls (InstallID, ComputerName, InstalledDate, ExpiryDate, ProductName, ProductMajorVersion) VALUES (@i, 'HOST-S11', NOW(), '2026-12-01', 'S11 product', '1')", ("@i", install));
            try
            {
                using IServiceScope scope = env.Portal.Services.CreateScope();
                var page = env.Attach(new QlmPortalPage(), scope);
                Set(page, "PortalSession", await env.SignedInSession(scope, g => g.CanSeeAllData = true));
                var browser = new BrowserScript();
                Set(page, "JS", browser);

                await Call(page, "LoadForm");
                await Call(page, "Export", ".csv");

                Assert.True(string.IsNullOrEmpty((string)Get(page, "ErrorMessage")), (string)Get(page, "ErrorMessage"));
                Assert.Equal("downloadBase64File", browser.Identifier);
                string csv = Encoding.UTF8.GetString(Convert.FromBase64String((string)browser.Args[0]));
                Assert.Contains("\"" + install + "\"", csv);
                Assert.Contains("\"HOST-S11\"", csv);
                // The Word file keeps its schema's order (before, each run's properties came after its text and the
                // table's left border after its bottom one: an error of the validator for each cell and table).
                await Call(page, "Export", ".docx");
                using (var docx = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(new System.IO.MemoryStream(Convert.FromBase64String((string)browser.Args[0])), false))
                    Assert.Empty(new DocumentFormat.OpenXml.Validation.OpenXmlValidator().Validate(docx));
                // The grid (rendered as the analytics tab's data view renders it) filtered: the export holds only the rows it shows;
                // filtered to none, no file is sent and the no-records popup shows (before, an empty file was sent).
                Set(page, "SelectedYear", 6);
                await using var renderer = new Microsoft.AspNetCore.Components.Web.HtmlRenderer(scope.ServiceProvider, Microsoft.Extensions.Logging.Abstractions.NullLoggerFactory.Instance);
                RenderFragment analytics = b => typeof(QlmPortalPage).GetMethod("RenderAnalyticsPage", Member).Invoke(page, new object[] { b });
                await renderer.Dispatcher.InvokeAsync(() => renderer.RenderComponentAsync<CascadingValue<int>>(
                    ParameterView.FromDictionary(new System.Collections.Generic.Dictionary<string, object> { ["Value"] = 0, ["ChildContent"] = analytics })));
                await renderer.Dispatcher.InvokeAsync(() => ((DevExpress.Blazor.DxGrid)Get(page, "CustomerGrid")).SetFilterCriteria(CriteriaOperator.Parse("[InstallID] = 'none'")));
                browser.Identifier = null;
                await Call(page, "Export", ".csv");
                Assert.Equal(("No records found in : DataViewRecords", null), (Get(page, "ErrorMessage"), browser.Identifier));
                // The expiry date is filtered as a date (before, as its text: "12/01/2026" came after "01/10/2027").
                await renderer.Dispatcher.InvokeAsync(() => ((DevExpress.Blazor.DxGrid)Get(page, "CustomerGrid")).SetFilterCriteria(CriteriaOperator.Parse("[ExpiryDate] < #2027-01-10#")));
                await Call(page, "Export", ".csv");
                Assert.Contains(install, Encoding.UTF8.GetString(Convert.FromBase64String((string)browser.Args[0])));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM AnalyticsInstalls WHERE InstallID = @i", ("@i", install));
            }
        }

        // The licence grid's refresh (ribbon), the filter builder's Apply, and the customers' reload (after the customer
        // editor saves): each runs its load. Before, each of these written handlers called a page member that called it
        // back (ProcessQueueAsync and RefreshData, ApplyFilterAsync and ApplyFilterExpressionAsync, LoadCustomersAsync and
        // ReloadCustomersAsync): the first click overflowed the stack and ended the portal's process. (The licence list is
        // SQL Server-only as given: no rows here.) Edits in the customers' and the licences' filter builders left by Close
        // filter no licences, nor does the customers' filter row (before, it went to the licences'); the customers' Apply
        // applies their builder's edit (before, it only logged); Apply applies the licence builder's edit (before, the
        // edits went to the licences' applied filter, which Close kept and Apply replaced with the builder's old criteria).
        [Fact]
        public async Task LicenceGridRefreshFilterAndCustomersReloadRunTheirLoads()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var page = env.Attach(new QlmPortalPage(), scope);
            CriteriaOperator criteria = CriteriaOperator.Parse("[ActivationKey] = 'AK-S11'");

            await Call(page, "ProcessQueueAsync");
            var b = new Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder();
            ((RenderFragment)typeof(QlmPortalPage).GetMethod("RenderFilterBuilderContent", Member).Invoke(page, new object[] { null }))(b);
            await ((EventCallback<CriteriaOperator>)b.GetFrames().Array.First(f => f.AttributeName == "FilterCriteriaChanged").AttributeValue).InvokeAsync(criteria);
            await ((EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>)b.GetFrames().Array.First(f => f.AttributeName == "Click").AttributeValue).InvokeAsync();
            Assert.Same(criteria, Get(page, "filterCriteria"));
            await Call(page, "HandleLicenseFilterBuilderChanged", criteria);
            b = new Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder();
            typeof(QlmPortalPage).GetMethod("RenderCustomerGrid", Member).Invoke(page, new object[] { b });
            CriteriaOperator row = CriteriaOperator.Parse("[Email] = 'row'"); // the customers' filter row: their filter bar shows it
            await ((EventCallback<DevExpress.Blazor.GridFilterCriteriaChangedEventArgs>)b.GetFrames().Array.First(f => f.AttributeName == "FilterCriteriaChanged").AttributeValue).InvokeAsync(new(row));
            Assert.Same(row, Get(page, "filterCriteria"));
            typeof(QlmPortalPage).GetMethod("HideLicenseFilterBuilder", Member).Invoke(page, null);
            Assert.Null(Get(page, "FilterPanelCriteria"));
            await Call(page, "ApplyLicenseFilter", Get(page, "FilterPanelSortCriteria"));
            await Call(page, "RefreshCustomersAsync");

            Assert.Equal("Total Licenses Loaded: 0", Get(page, "LicenseEditorState"));
            Assert.Same(criteria, Get(page, "FilterPanelCriteria"));
            Assert.Equal(false, Get(page, "ShowLicenseFilterBuilder"));
            Assert.Equal(true, Get(page, "IsFilterVisible"));
            // A filter applied on the licence grid's second page takes the page's bound index to the first. Before,
            // the grid moved without raising PageIndexChanged: the page's next render put it back, an empty page.
            Set(page, "LicenseData", Enumerable.Range(0, 3).Select(i => new PortalLicenseRecord { ActivationKey = "AK-S23-" + i }).ToList());
            Set(page, "CurrentPageSize", 2);
            Set(page, "ActivationSlotsUsed", 1);
            await using var renderer = new Microsoft.AspNetCore.Components.Web.HtmlRenderer(scope.ServiceProvider, Microsoft.Extensions.Logging.Abstractions.NullLoggerFactory.Instance);
            RenderFragment licences = y => typeof(QlmPortalPage).GetMethod("BuildLicenseGrid", Member).Invoke(page, new object[] { y });
            await renderer.Dispatcher.InvokeAsync(() => renderer.RenderComponentAsync<CascadingValue<int>>(
                ParameterView.FromDictionary(new System.Collections.Generic.Dictionary<string, object> { ["Value"] = 0, ["ChildContent"] = licences })));
            await renderer.Dispatcher.InvokeAsync(() => Call(page, "ApplyLicenseFilter", CriteriaOperator.Parse("[ActivationKey] = 'AK-S23-0'")));
            Assert.Equal(0, Get(page, "ActivationSlotsUsed"));
            // The licence grid shows only the licence the filter names.
            Assert.Equal(1, ((DevExpress.Blazor.IGrid)Get(page, "grid2")).GetVisibleRowCount());
            // The licence and customer grids' summaries count keys and e-mails (before, written texts: no count).
            foreach (var (grid, field) in new[] { ("BuildLicenseGrid", "ActivationKey"), ("RenderCustomerGrid", "Email") })
            {
                typeof(QlmPortalPage).GetMethod(grid, Member).Invoke(page, new object[] { b = new() });
                foreach (var summary in b.GetFrames().Array.Where(f => f.AttributeName is "TotalSummary" or "GroupSummary"))
                {
                    var s = new Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder();
                    ((RenderFragment)summary.AttributeValue)(s);
                    Assert.Contains(s.GetFrames().Array, f => f.AttributeName == "FieldName" && field.Equals(f.AttributeValue));
                }
            }
            // The customers' Clear after a filter shows every customer again (before, the grid kept the filter).
            Set(page, "customerRecords", Enumerable.Range(0, 3).Select(i => new CustomerRecord { Email = "c" + i }).ToList());
            RenderFragment customers = y => typeof(QlmPortalPage).GetMethod("RenderCustomerGrid", Member).Invoke(page, new object[] { y });
            await renderer.Dispatcher.InvokeAsync(() => renderer.RenderComponentAsync<CascadingValue<int>>(
                ParameterView.FromDictionary(new System.Collections.Generic.Dictionary<string, object> { ["Value"] = 0, ["ChildContent"] = customers })));
            await renderer.Dispatcher.InvokeAsync(() => Call(page, "RefreshFilterAsync", CriteriaOperator.Parse("[Email] = 'c0'")));
            Assert.Equal(1, ((DevExpress.Blazor.DxGrid)Get(page, "grid")).GetVisibleRowCount());
            // The customers' funnel opens their builder on the filter applied, and the builder's Apply closes it.
            await renderer.Dispatcher.InvokeAsync(() => typeof(QlmPortalPage).GetMethod("ApplyFilter", Member).Invoke(page, null));
            Assert.Same(Get(page, "filterCriteria"), Get(page, "CustomerFilterCriteria"));
            await renderer.Dispatcher.InvokeAsync(() => Call(page, "RefreshFilterAsync", Get(page, "CustomerFilterCriteria")));
            Assert.Equal(false, Get(page, "ShowCustomerFilterBuilder"));
            await renderer.Dispatcher.InvokeAsync(() => Call(page, "ResetFiltersAsync"));
            Assert.Equal(3, ((DevExpress.Blazor.DxGrid)Get(page, "grid")).GetVisibleRowCount());
            // Clear empties the filter bar's filter and the builder's.
            Assert.Equal((null, null), (Get(page, "filterCriteria"), Get(page, "CustomerFilterCriteria")));
        }

        // Edit a licence, the editor's footer: Update runs the form's save (here its own check: a licence model is
        // required) and Cancel closes the editor, as its Ctrl+Enter and Escape do. Before, Update went to LoadData and
        // Cancel to ProcessLicenseToEditAsync, each of which a written member called back: either click overflowed the
        // stack and ended the portal's process. (A save with a licence model stops at the licence XML, whose element
        // names are hidden strings.)
        [Fact]
        public async Task EditLicenceUpdateSavesAndCancelCloses()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var editor = env.Attach(new QlmEditLicenseControl(), scope);
            string error = null;
            bool? visible = null;
            Set(editor, "PortalSession", await env.SignedInSession(scope));
            Set(editor, "LicenseToEdit", new PortalLicenseRecord { ActivationKey = "AK-S11-EDIT", ProductID = env.ProductId, MajorVersion = 1, NumLicenses = 1 });
            Set(editor, "IsVisible", true);
            Set(editor, "OnUpdateError", new EventCallback<string>(null, (Action<string>)(m => error = m)));
            Set(editor, "IsVisibleChanged", new EventCallback<bool>(null, (Action<bool>)(v => visible = v)));
            await Call(editor, "OnInitializedAsync");

            await Call(editor, "InitializeAsync");
            Assert.Equal("License Model is required.", error);
            Assert.Null(visible);

            await Call(editor, "InitializeAsync2");
            Assert.Equal(false, visible);

            // A key stored as model 2 opens with that model's caption (before, the first: "Permanent V7").
            // Its product properties fill the properties tab (before, nothing loaded them: the tab was empty).
            var props = new QlmLicenseLib.QlmProductProperties();
            props.AddProductProperty(Guid.NewGuid().ToString(), "Limits", "Seats", "System.Int32", "", "7");
            Set(editor, "LicenseToEdit", new PortalLicenseRecord { ActivationKey = "AK-S11-EDIT", ProductID = env.ProductId, LicenseModel = "2", Properties = props.Serialize() });
            Set(editor, "IsVisible", true);
            await Call(editor, "OnInitializedAsync");
            Assert.Equal("Trial hybrid", Get(Get(editor, "Model"), "LicenseModel"));
            var row = Assert.Single((System.Collections.Generic.List<QlmEditLicenseControl.ProductPropertyItem>)Get(editor, "ProductPropertiesList"));
            Assert.Equal("Limits Seats 7", $"{row.Category} {row.Name} {row.Value}");
            // A floating key keeps its model (before, its engine "6" listed none: "Permanent V7").
            Set(editor, "LicenseToEdit", new PortalLicenseRecord { ActivationKey = "AK-S11-EDIT", ProductID = env.ProductId, LicenseModel = "5" });
            await Call(editor, "OnInitializedAsync");
            Assert.Equal("Trial floating", Get(Get(editor, "Model"), "LicenseModel"));
        }

        /// <summary>A popup of the page rendered as the page opens it; its handlers run on its circuit, its markup is read after.</summary>
        private static async Task<(T Popup, Dispatcher Circuit, Func<Task<string>> Html)> Open<T>(IServiceScope scope, string name, object value) where T : IComponent
        {
            scope.ServiceProvider.GetRequiredService<Microsoft.AspNetCore.Http.IHttpContextAccessor>().HttpContext = new Microsoft.AspNetCore.Http.DefaultHttpContext { RequestServices = scope.ServiceProvider };
            var renderer = new Microsoft.AspNetCore.Components.Web.HtmlRenderer(scope.ServiceProvider, Microsoft.Extensions.Logging.Abstractions.NullLoggerFactory.Instance);
            T popup = default;
            RenderFragment opened = b => { b.OpenComponent<T>(0); b.AddComponentParameter(1, "IsVisible", true); b.AddComponentParameter(2, name, value); b.AddComponentReferenceCapture(3, c => popup = (T)c); b.CloseComponent(); };
            var root = await renderer.Dispatcher.InvokeAsync(() => renderer.RenderComponentAsync<CascadingValue<int>>(
                ParameterView.FromDictionary(new System.Collections.Generic.Dictionary<string, object> { ["Value"] = 0, ["ChildContent"] = opened })));
            return (popup, renderer.Dispatcher, () => renderer.Dispatcher.InvokeAsync(root.ToHtmlString));
        }

        // Edit licence, the form's checks: every editor shows, and Update with the e-mail cleared, no licence model or seats and a
        // negative release period marks those four fields, which keep what was typed when the page renders again for its error
        // popup. Before, six editors (licence model, seats, floating seats, release count and period, e-mail) carried "d-none"
        // (hidden) whatever the checks found, two marks went under names no editor reads, and that render refilled the form.
        [Fact]
        public async Task EditLicenceShowsItsFieldsAndMarksTheOnesRefused()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var licence = new PortalLicenseRecord { ActivationKey = "AK-S18-FORM", ProductID = env.ProductId, MajorVersion = 1, NumLicenses = 0, MaxReleasePeriodInDays = -1, Email = "s18@example.test" };
            var (editor, circuit, html) = await Open<QlmEditLicenseControl>(scope, "LicenseToEdit", licence);
            Assert.DoesNotContain("d-none", await html());
            Set(Get(editor, "Model"), "Email", "");

            await circuit.InvokeAsync(async () =>
            {
                await Call(editor, "InitializeAsync");
                await editor.SetParametersAsync(ParameterView.FromDictionary(new System.Collections.Generic.Dictionary<string, object> { ["IsVisible"] = true, ["LicenseToEdit"] = licence }));
            });
            Assert.Equal("", Get(Get(editor, "Model"), "Email"));
            Assert.Equal(4, Regex.Matches(await html(), "is-invalid").Count);

            // The properties tab's filter funnels (category, name, expiry date) each open their column's menu, as
            // the grid renders their filter cells. Before, each toggled a menu under another name ("Backup"...): none opened.
            static Microsoft.AspNetCore.Components.RenderTree.RenderTreeFrame[] Attrs(RenderFragment f)
            {
                var b = new Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder();
                f(b);
                var frames = b.GetFrames();
                return frames.Array.Take(frames.Count).Where(x => x.FrameType == Microsoft.AspNetCore.Components.RenderTree.RenderTreeFrameType.Attribute).ToArray();
            }
            var cells = Attrs(b => editor.GetType().GetMethod("RenderPropertyColumns", Member).Invoke(editor, new object[] { b }))
                .Where(f => f.AttributeName == "FilterRowCellTemplate")
                .Select(f => ((RenderFragment<DevExpress.Blazor.GridDataColumnFilterRowCellTemplateContext>)f.AttributeValue)(new()))
                .Where(c => Attrs(c).Any(f => f.AttributeName == "onclick")).ToArray();
            Assert.Equal(3, cells.Length);
            foreach (var cell in cells)
            {
                var funnel = (Action)Attrs(cell).First(f => f.AttributeName == "onclick").AttributeValue;
                await circuit.InvokeAsync(funnel);
                Assert.Contains(Attrs(cell), f => "filter-dropdown-menu".Equals(f.AttributeValue));
            }
            // The properties tab opened renders its grid (before, the grid took its scroll bar mode as text: the tab threw).
            await circuit.InvokeAsync(() => { Set(editor, "ActiveTab", 5); typeof(ComponentBase).GetMethod("StateHasChanged", Member).Invoke(editor, null); });
            Assert.Contains("dxbl-grid", await html());
        }

        // Edit customer, the form's one check: Save with the e-mail cleared is refused and marks the e-mail box. Before, the
        // mark went under another name than the box reads, and the box's class ran into it ("form-controlfield-error").
        [Fact]
        public async Task EditCustomerMarksTheEmptyEmail()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var (editor, circuit, html) = await Open<QlmEditCustomerControl>(scope, "CustomerToEdit", new CustomerRecord { FullName = "S18 Form" });

            await circuit.InvokeAsync(() => Call(editor, "SaveChanges"));
            Assert.Contains(" form-control field-error\"", await html());
        }

        // Enter in the customer forms' memo boxes (notes, user data) is left to the box, for a new line; in a one-line box it
        // still submits the form (refused here: no e-mail). The key bubbles as in a browser: each enclosing element's
        // handler, inner first, up to one that stops it. Before, a memo's Enter reached the form's handler, which saved
        // (edit) or submitted (create) the form.
        [Fact]
        public async Task EnterInAMemoBoxDoesNotSubmitTheCustomerForms()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            foreach (var (form, body, refused) in new (IComponent, string, string)[] {
                (env.Attach(new QlmEditCustomerControl(), scope), "RenderPopupBody", "_validationErrors"),
                (env.Attach(new QlmCreateCustomerControl(), scope), "RenderBody", "ValidationStatus") })
            {
                var b = new Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder();
                form.GetType().GetMethod(body, Member).Invoke(form, new object[] { b });
                var frames = b.GetFrames().Array.Take(b.GetFrames().Count).ToArray();
                async Task PressEnter(Type editor)
                {
                    int at = Array.FindIndex(frames, f => f.FrameType == Microsoft.AspNetCore.Components.RenderTree.RenderTreeFrameType.Component && f.ComponentType == editor);
                    for (int i = at; i >= 0; i--)
                    {
                        if (frames[i].FrameType != Microsoft.AspNetCore.Components.RenderTree.RenderTreeFrameType.Element || i + frames[i].ElementSubtreeLength <= at)
                            continue;
                        var attrs = frames.Skip(i + 1).TakeWhile(f => f.FrameType == Microsoft.AspNetCore.Components.RenderTree.RenderTreeFrameType.Attribute).ToArray();
                        if (attrs.FirstOrDefault(f => f.AttributeName == "onkeydown").AttributeValue is Func<Microsoft.AspNetCore.Components.Web.KeyboardEventArgs, Task> handler)
                            await handler(new Microsoft.AspNetCore.Components.Web.KeyboardEventArgs { Key = "Enter" });
                        if (attrs.Any(f => f.AttributeName == "__internal_stopPropagation_onkeydown" && true.Equals(f.AttributeValue)))
                            return;
                    }
                }

                await PressEnter(typeof(DevExpress.Blazor.DxMemo));
                Assert.Empty((System.Collections.IDictionary)Get(form, refused));
                await PressEnter(typeof(DevExpress.Blazor.DxTextBox));
                Assert.Single((System.Collections.IDictionary)Get(form, refused));
            }
        }

        // Renew subscription, the popup's check: OK with the date cleared is refused, and the box stays empty and marked when the
        // page renders again for its error popup (handing the popup its parameters again). Before, each parameter pass put
        // today + 7 days back into the box and cleared the mark, so the mark never showed.
        [Fact]
        public async Task RenewRefusedKeepsTheClearedDateMarked()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            // A subscription ending today (the server keeps the day's last second) opens on today + 7 days (it
            // opened on today: a renewal that changed nothing).
            var licence = new PortalLicenseRecord { ActivationKey = "AK-S18-RENEW", SubscriptionExpiryDate = DateTime.Today.AddDays(1).AddSeconds(-1) };
            var (popup, circuit, html) = await Open<QlmRenewSubscription>(scope, "SelectedLicense", licence);
            Assert.Equal(DateTime.Today.AddDays(7), Get(popup, "ExpiryDate"));
            Set(popup, "ExpiryDate", null);

            await circuit.InvokeAsync(async () =>
            {
                await Call(popup, "HandleOkClick");
                await popup.SetParametersAsync(ParameterView.FromDictionary(new System.Collections.Generic.Dictionary<string, object> { ["IsVisible"] = true, ["SelectedLicense"] = licence }));
            });
            Assert.Null(Get(popup, "ExpiryDate"));
            Assert.Contains("field-invalid", await html());
        }

        // Delete a licence, the OK of the page's confirmation: the deletion goes to the licence server and the confirmation
        // closes with its result (the server's DELETE statements are hidden strings that MariaDB refuses: the page reports
        // the failure and the key stays). Before, OK opened the activation popup for the grid's selection (none here: an
        // error popup over the open confirmation) and nothing called the page's ConfirmDeleteLicense.
        [Fact]
        public async Task DeleteLicenceOkSendsTheDeletionAndClosesTheConfirmation()
        {
            string key = await env.IssueKey();
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var page = env.Attach(new QlmPortalPage(), scope);
            Set(page, "SelectedLicenseToDelete", new PortalLicenseRecord { ActivationKey = key });
            Set(page, "ShowDeleteLicense", true);

            await Call(page, "LoadLicensesAsync2");

            Assert.Equal(false, Get(page, "ShowDeleteLicense"));
            Assert.Null(Get(page, "SelectedLicenseToDelete"));
            Assert.Equal("ErrorDeletingItem", Get(page, "ErrorMessage"));
        }

        /// <summary>A row selected in the licence grid (its SelectedDataItemsChanged handler).</summary>
        private static void Select(QlmPortalPage page, PortalLicenseRecord licence)
            => typeof(QlmPortalPage).GetMethod("SetSelectedDataItems", Member).Invoke(page, new object[] { new object[] { licence } });

        // Renew a subscription from the page: the licence selected in the grid goes to the renew popup that the ribbon's
        // button opens. Before, the page's selection read the first row of the previous selection, which is null until a
        // row is selected: the grid's first selection threw, so no licence could be selected for any ribbon action.
        [Fact]
        public void LicenceSelectedInTheGridGoesToTheRenewPopup()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var page = env.Attach(new QlmPortalPage(), scope);
            var licence = new PortalLicenseRecord { ActivationKey = "AK-S13-RENEW" };

            Select(page, licence);
            typeof(QlmPortalPage).GetMethod("BeginExtendExpiry", Member).Invoke(page, null);

            Assert.Same(licence, Get(page, "SelectedLicenseToExtend"));
            Assert.Equal(true, Get(page, "ShowExtendExpiry"));
        }

        // Deactivate, the licence ribbon's button: the page looks up the licence selected in the grid to open the
        // deactivation popup for it. Before, the button only refreshed the list: the member that opens the popup
        // (QlmPortal.61's) was not built. (The lookup is the licence list's, SQL Server-only as given: here it finds no
        // licence and the page says so.)
        [Fact]
        public async Task DeactivateButtonLooksUpTheSelectedLicence()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var page = env.Attach(new QlmPortalPage(), scope);
            Select(page, new PortalLicenseRecord { ActivationKey = "AK-S13-DEACT" });

            await Call(page, "RefreshLicensesAsync2");

            Assert.Equal(true, Get(page, "ShowErrorPopup"));
            Assert.Contains("AK-S13-DEACT", (string)Get(page, "ErrorMessage"));
        }

        // A licence's detail row asks the server for that key's activations (none here: its select is a hidden string), and
        // an activation row's Edit link opens the details popup with that row. Before, the row showed a written summary (key,
        // seats) and asked for nothing, and the link ran the after-step that closes the popup.
        [Fact]
        public async Task LicenceDetailRowAsksForItsActivationsAndEditOpensThatRow()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var page = env.Attach(new QlmPortalPage(), scope);
            var detail = (RenderFragment<DevExpress.Blazor.GridDetailRowTemplateContext>)typeof(QlmPortalPage).GetProperty("DetailRowTemplate", Member).GetValue(page);
            await using var renderer = new Microsoft.AspNetCore.Components.Web.HtmlRenderer(scope.ServiceProvider, Microsoft.Extensions.Logging.Abstractions.NullLoggerFactory.Instance);
            RenderFragment row = detail(new DevExpress.Blazor.GridDetailRowTemplateContext { DataItem = new PortalLicenseRecord { ActivationKey = "AK-S17-ROW", NumLicenses = 2 } });
            string html = await renderer.Dispatcher.InvokeAsync(async () => (await renderer.RenderComponentAsync<CascadingValue<int>>(
                ParameterView.FromDictionary(new System.Collections.Generic.Dictionary<string, object> { ["Value"] = 0, ["ChildContent"] = row }))).ToHtmlString());
            Assert.Contains("No activation logs found for this license.", html);

            var log = new portal::QlmLicenseLib.ActivationLog { ActivationKey = "AK-S17-ROW", ComputerKey = "CK-S17-B" };
            object Frame(Action<Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder> build, string name, int skip)
            {
                var b = new Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder();
                build(b);
                var frames = b.GetFrames();
                return frames.Array.Take(frames.Count).Where(f => f.AttributeName == name).ElementAt(skip).AttributeValue;
            }
            var editCell = (RenderFragment<DevExpress.Blazor.GridDataColumnCellDisplayTemplateContext>)Frame(b => typeof(QlmPortalPage).GetMethod("BuildActivationColumns", Member).Invoke(page, new object[] { b }), "CellDisplayTemplate", 1);
            await ((EventCallback)Frame(editCell(new DevExpress.Blazor.GridDataColumnCellDisplayTemplateContext { DataItem = log }).Invoke, "onclick", 0)).InvokeAsync(null);

            Assert.Equal(true, Get(page, "ShowEditLicenseDetails"));
            Assert.Same(log, Get(page, "SelectedActivationLogToEdit"));

            // The radio of an activation of a licence not selected selects that licence and keeps the activation chosen
            // (before, the new selection cleared it, so the radio showed unchecked and Deactivate asked for one).
            var licence = new PortalLicenseRecord { ActivationKey = "AK-S17-ROW", NumLicenses = 2 };
            Set(page, "LicenseData", new System.Collections.Generic.List<PortalLicenseRecord> { new PortalLicenseRecord { ActivationKey = "AK-S17-OTHER" }, licence });
            Select(page, ((System.Collections.Generic.List<PortalLicenseRecord>)Get(page, "LicenseData"))[0]);
            var radioCell = (RenderFragment<DevExpress.Blazor.GridDataColumnCellDisplayTemplateContext>)Frame(b => typeof(QlmPortalPage).GetMethod("BuildActivationColumns", Member).Invoke(page, new object[] { b }), "CellDisplayTemplate", 0);
            await ((EventCallback)Frame(radioCell(new DevExpress.Blazor.GridDataColumnCellDisplayTemplateContext { DataItem = log }).Invoke, "onclick", 0)).InvokeAsync(null);
            Assert.Same(licence, ((System.Collections.Generic.IReadOnlyList<object>)Get(page, "SelectedDataItems"))[0]);
            Assert.Same(log, Get(page, "_selectedActivationLogInDetail"));

            // The offline expiry cell in the column's format (before: the culture's short date, the written holder's).
            log.OfflineExpiryDate = new DateTime(2026, 12, 31);
            var expiry = new Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder();
            ((RenderFragment<DevExpress.Blazor.GridDataColumnCellDisplayTemplateContext>)Frame(b => typeof(QlmPortalPage).GetMethod("BuildActivationColumns", Member).Invoke(page, new object[] { b }), "CellDisplayTemplate", 2))(new DevExpress.Blazor.GridDataColumnCellDisplayTemplateContext { DataItem = log })(expiry);
            Assert.Equal("2026-12-31", expiry.GetFrames().Array[0].TextContent);
        }

        // Browse licences, the analytics' licence-model list: it opens with the models chosen, a ticked model is applied by
        // Ok and the analytics reload with it. Before, the list's first opening threw (it copied the models chosen, null
        // until one was applied), and Ok only showed the success popup (the page's updateEditMenu was called by nothing;
        // its reload was a written handler that called itself back); the reload threw on its tab cache, never created.
        [Fact]
        public async Task LicenceModelTickedInTheAnalyticsListIsAppliedByOk()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var page = env.Attach(new QlmPortalPage(), scope);
            Set(page, "JS", new BrowserScript());

            typeof(QlmPortalPage).GetMethod("ResetCheckedModels", Member).Invoke(page, null);
            typeof(QlmPortalPage).GetMethod("SetModelChecked", Member).Invoke(page, new object[] { "Trial", true });
            await Call(page, "SaveAsync", new Microsoft.AspNetCore.Components.Web.MouseEventArgs());

            Assert.Equal(new[] { "Trial" }, (System.Collections.Generic.IEnumerable<string>)Get(page, "AvailableColumns"));
            Assert.Equal(false, Get(page, "ShowSuccessPopup"));
            Assert.True((bool)Get(page, "IsLoading"), (string)Get(page, "ErrorMessage"));
        }

        // Browse licences, the analytics tab as a browser's click renders it (its sub-tabs, filters and first view). Before,
        // its lists (tabs, models offered, installation dates) were never created: the render threw and the circuit ended.
        [Fact]
        public async Task AnalyticsTabRendersItsFirstView()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var page = env.Attach(new QlmPortalPage(), scope);
            await using var renderer = new Microsoft.AspNetCore.Components.Web.HtmlRenderer(scope.ServiceProvider, Microsoft.Extensions.Logging.Abstractions.NullLoggerFactory.Instance);
            RenderFragment analytics = b => typeof(QlmPortalPage).GetMethod("RenderAnalyticsPage", Member).Invoke(page, new object[] { b });

            string html = await renderer.Dispatcher.InvokeAsync(async () => (await renderer.RenderComponentAsync<CascadingValue<int>>(
                ParameterView.FromDictionary(new System.Collections.Generic.Dictionary<string, object> { ["Value"] = 0, ["ChildContent"] = analytics }))).ToHtmlString());

            Assert.Contains("Conversion Flow", html);
        }

        // Every job on the page: what the page does after a render asks for no further render of the page. Before, it reset
        // the grid by rendering the page again, so in a browser the circuit rendered without end (the page kept a core busy,
        // and the new-customer popup reloaded its lists at each pass, so no click was answered).
        [Fact]
        public async Task PageAsksForNoRenderAfterRendering()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var page = env.Attach(new QlmPortalPage(), scope);
            int renders = 0;
            typeof(ComponentBase).GetField("_renderFragment", Member).SetValue(page, (RenderFragment)(b => renders++));
            typeof(ComponentBase).GetField("_hasPendingQueuedRender", Member).SetValue(page, false);

            await (Task)typeof(QlmPortalPage).GetMethod("OnAfterRenderAsync", Member).Invoke(page, new object[] { false });

            Assert.Equal(0, renders);
        }

        // Export licences, the licence ribbon's export menu: each of its first four items runs the page's export of the
        // licences (the export takes the grid's rows: none here, the list is SQL Server-only as given). Before, the items
        // opened the change-password popup, reloaded the user's settings and stored the tab's index as the user's theme.
        [Fact]
        public async Task LicenceExportMenuItemsRunTheLicenceExport()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var page = env.Attach(new QlmPortalPage(), scope);

            foreach (string item in new[] { "CheckLicenseAsync3", "LoadUserProfileAsync", "ApplyThemeAsync", "NotifyUserAsync" })
            {
                Set(page, "ErrorMessage", null);
                await Call(page, item);
                Assert.Equal("No records found in : LicenseData", Get(page, "ErrorMessage"));
            }
            Assert.Equal(false, Get(page, "ShowChangePassword"));
        }

        // Create a customer, the page's answer to the new-customer popup's success: the success popup names the customer
        // and the customers grid is filtered to it. Before, the success popup showed the bare e-mail address and the
        // grid kept its filter (nothing called the page's HandleCreateCustomerSuccess).
        [Fact]
        public async Task CreatedCustomerIsShownInTheCustomersGrid()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var page = env.Attach(new QlmPortalPage(), scope);
            // The customers grid shown, with another customer in it.
            Set(page, "customerRecords", new System.Collections.Generic.List<CustomerRecord> { new() { Email = "s11new@example.test" }, new() { Email = "s11other@example.test" } });
            await using var renderer = new Microsoft.AspNetCore.Components.Web.HtmlRenderer(scope.ServiceProvider, Microsoft.Extensions.Logging.Abstractions.NullLoggerFactory.Instance);
            RenderFragment customers = y => typeof(QlmPortalPage).GetMethod("RenderCustomerGrid", Member).Invoke(page, new object[] { y });
            await renderer.Dispatcher.InvokeAsync(() => renderer.RenderComponentAsync<CascadingValue<int>>(
                ParameterView.FromDictionary(new System.Collections.Generic.Dictionary<string, object> { ["Value"] = 0, ["ChildContent"] = customers })));

            await renderer.Dispatcher.InvokeAsync(() => Call(page, "NotifyCustomerCreatedAsync", "s11new@example.test"));

            Assert.Equal("Customer 's11new@example.test' created successfully.", Get(page, "SuccessMessage"));
            Assert.Equal(CriteriaOperator.Parse("[Email] = ?", "s11new@example.test").ToString(), Get(page, "CustomerFilterCriteria")?.ToString());
            Assert.Equal(1, ((DevExpress.Blazor.DxGrid)Get(page, "grid")).GetVisibleRowCount());
            // The filter bar shows the address as typed (before, its "True" or "False" was shown as 1 or 0: '1North...').
            await renderer.Dispatcher.InvokeAsync(() => Call(page, "NotifyCustomerCreatedAsync", "TrueNorth+s29@Sub.Example.test"));
            Assert.Equal("[Email] = 'TrueNorth+s29@Sub.Example.test'", typeof(QlmPortalPage).GetMethod("GetFilterText", Member).Invoke(page, null));
            // So does a company's with quotes, applied by the customers' builder (before, 'Say '1' Ltd').
            await renderer.Dispatcher.InvokeAsync(() => Call(page, "RefreshFilterAsync", CriteriaOperator.Parse("[Company] = ?", "Say \"Yes\" Ltd")));
            Assert.Equal("[Company] = 'Say \"Yes\" Ltd'", typeof(QlmPortalPage).GetMethod("GetFilterText", Member).Invoke(page, null));
        }

        // The OK of the page's error and success popups closes them. Before, the error popup's OK reloaded the stored
        // settings and the success popup's OK the licence list; both popups stayed open.
        [Fact]
        public async Task ErrorAndSuccessPopupsCloseOnOk()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var page = env.Attach(new QlmPortalPage(), scope);
            Set(page, "ShowErrorPopup", true);
            Set(page, "ShowSuccessPopup", true);

            await Call(page, "LoadSettingsAsync2");
            await Call(page, "RefreshPortalAsync");

            Assert.Equal(false, Get(page, "ShowErrorPopup"));
            Assert.Equal(false, Get(page, "ShowSuccessPopup"));
        }

        // Send mail, the page's answer to a mail the mail popup sent: the success popup tells that it went (the page's
        // CloseSendMailPopup). Before, the page only reloaded the licence list, and a mail sent showed nothing.
        [Fact]
        public async Task MailSentShowsTheSuccessPopup()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var page = env.Attach(new QlmPortalPage(), scope);
            Set(page, "ShowSendMail", true);

            await Call(page, "ValidateLicenseAsync");

            Assert.Equal(true, Get(page, "ShowSuccessPopup"));
            Assert.Equal(false, Get(page, "ShowSendMail"));
        }

        // The licence information popup's copy button copies the key it shows and closes the popup (the page's CopyKeyAsync).
        // Before, it copied the key and the popup stayed open.
        [Fact]
        public async Task LicenceInfoCopyCopiesTheKeyAndCloses()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var page = env.Attach(new QlmPortalPage(), scope);
            var browser = new BrowserScript();
            Set(page, "JS", browser);
            Set(page, "SelectedLicenseForInfo", new PortalLicenseRecord { ActivationKey = "AK-S13-COPY" });
            Set(page, "ShowLicenseInfoPopup", true);

            await Call(page, "CopyKeyToClipboardAsync");

            Assert.Equal(new object[] { "AK-S13-COPY" }, browser.Args);
            Assert.Equal(false, Get(page, "ShowLicenseInfoPopup"));
        }

        // The data view's Delete button asks to confirm its selected rows (the page's OnUpdatePrimaryCommand opens the
        // "Confirm Delete" prompt, which nothing else opens). Before, the button loaded the customers tab's list.
        [Fact]
        public async Task DataViewDeleteAsksToConfirmTheSelectedRows()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var page = env.Attach(new QlmPortalPage(), scope);
            Set(page, "SelectedDataViewItems", new object[] { new QlmPortalPage.DataViewRecord { InstallID = "S13-INSTALL-2" } });

            await Call(page, "LoadDataAsync2");

            Assert.Equal(true, Get(page, "IsCustomerGridBusy"));
            Assert.Equal("Do you want to Update 1 record?", Get(page, "CustomerSearchText"));
        }

        // The data view's update prompt ("Do you want to Update 1 record?"): its Yes runs the update that the prompt stored
        // (the page's UserClickYesCmdPrimary, No's partner ResetState): the view reloads, its selection is cleared and the
        // prompt closes. Before, Yes reloaded the stored settings and the prompt stayed open. Yes deletes the installs
        // selected, the other stays (the page's HandleDeleteSelected; before, called by nothing: none was deleted).
        [Fact]
        public async Task UpdatePromptYesRunsTheUpdateAndCloses()
        {
            foreach (string id in new[] { "S13-INSTALL-1", "S19-INSTALL-2" })
                ServerDb.Scalar("INSERT INTO AnalyticsInstalls (InstallID, InstalledDate) VALUES (@i, NOW())", ("@i", id));
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var page = env.Attach(new QlmPortalPage(), scope);
            Set(page, "SelectedDataViewItems", new object[] { new QlmPortalPage.DataViewRecord { InstallID = "S13-INSTALL-1" } });
            await Call(page, "OnUpdatePrimaryCommand");
            Assert.Equal(true, Get(page, "IsCustomerGridBusy"));

            await Call(page, "ReloadSettingsAsync");

            Assert.Equal(false, Get(page, "IsCustomerGridBusy"));
            Assert.Empty((System.Collections.Generic.IReadOnlyList<object>)Get(page, "SelectedDataViewItems"));
            Assert.Equal("S19-INSTALL-2", ServerDb.Scalar("SELECT GROUP_CONCAT(InstallID) FROM AnalyticsInstalls WHERE InstallID LIKE 'S1%-INSTALL-%'"));
            ServerDb.Scalar("DELETE FROM AnalyticsInstalls WHERE InstallID = 'S19-INSTALL-2'");
        }

        // Browse licences, a saved query of the sidebar: its click searches with that query (the page's OnCustomerSearch)
        // and the item is marked as the one chosen. Before, the click parsed the query's SQL with its name as the date
        // format, threw the result away and then cleared the query and the mark (NewQueryValue). The licence list is
        // read again with the query (a list held before, as a SQL Server load leaves it, is replaced).
        [Fact]
        public async Task SidebarQueryClickSearchesWithThatQuery()
        {
            var query = new QlmServerUtils.IsQuery("S11 sidebar query", "LicenseKeys", "CreationDate >= [today_start]", "", true, false, "", "", "");
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var app = scope.ServiceProvider.GetRequiredService<portal::QlmPortalNetCore.QlmPortalApp>();
            app.GetQueriesMgr().Queries.Add(query);
            try
            {
                var page = env.Attach(new QlmPortalPage(), scope);
                Set(page, "PortalSession", await env.SignedInSession(scope));
                scope.ServiceProvider.GetRequiredService<Microsoft.AspNetCore.Http.IHttpContextAccessor>().HttpContext.User =
                    new System.Security.Claims.ClaimsPrincipal(new System.Security.Claims.ClaimsIdentity("signed in"));
                Type nested(string name) => typeof(QlmPortalPage).GetNestedType(name, BindingFlags.NonPublic);
                object group = Activator.CreateInstance(nested("FilterApplier"));
                Set(group, "Page", page);
                object item = Activator.CreateInstance(nested("FilterKeyLoader"));
                Set(item, "Owner", group);
                Set(item, "Filter", Activator.CreateInstance(nested("NavItem"), query.Name, query.Name, null));
                var before = new PortalLicenseRecord { ActivationKey = "AK-S23-BEFORE" };
                Set(page, "LicenseData", new System.Collections.Generic.List<PortalLicenseRecord> { before });

                await Call(item, "LoadByFilterKeyAsync");

                Assert.Equal(query.Name, Get(page, "CustomerCountry"));
                Assert.Same(query, app.CurrentQuery);
                // The licences are read again for the query (before, AuthenticateAsync only checked the sign-in).
                Assert.DoesNotContain(before, (System.Collections.Generic.List<PortalLicenseRecord>)Get(page, "LicenseData"));

                // Half an hour off UTC (India): the query's "today" starts at local midnight (before, 30 minutes later).
                object zones = typeof(TimeZoneInfo).GetField("s_cachedData", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                zones.GetType().GetField("_localTimeZone", Member).SetValue(zones, TimeZoneInfo.CreateCustomTimeZone("UTC+5:30", TimeSpan.FromHours(5.5), "UTC+5:30", "UTC+5:30"));
                string where = await (Task<string>)page.GetType().GetMethod("FormatDateForSearchAsync", Member).Invoke(page, new object[] { app.SqlDateFormat, true });
                string format = app.GetQueriesMgr().FixTimeFormat(app.GetQueriesMgr().sqlSettings.sqlDateTimeFormat);
                Assert.Contains(DateTime.Today.ToUniversalTime().ToString(format, System.Globalization.CultureInfo.InvariantCulture), where);
            }
            finally
            {
                TimeZoneInfo.ClearCachedData();
                app.CurrentQuery = null;
                app.GetQueriesMgr().Queries.Remove(query);
            }
        }

        // The data view's installation-date combo: the range picked is the one the combo shows and the installs' date
        // filter reads (a cut-off 30 days back), and the profile's user id (LicenseDateFilter, under which the grid
        // layouts are kept) stays. Before, the range was stored in place of the user id and no date filter was built.
        // The analytics' Refresh, then the range, each reload the tab shown for the range (before, they reloaded the
        // customers' and the licences' lists).
        [Fact]
        public async Task InstallationDateRangeFiltersTheInstallsAndKeepsTheUserId()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var page = env.Attach(new QlmPortalPage(), scope);
            Set(page, "LicenseDateFilter", "user-s13");
            var tabs = (System.Collections.IDictionary)Get(page, "ActivationCache");

            await Call(page, "LoadAsync");
            Assert.True(tabs.Contains(0));
            await Call(page, "ApplyTextAsync", "Expiring within one month");

            Assert.Equal("Expiring within one month", Get(tabs[0], "InstallationDate"));
            Assert.Equal("Expiring within one month", Get(page, "DefaultFilter"));
            Assert.Equal("user-s13", Get(page, "LicenseDateFilter"));
            string filter = (string)page.GetType().GetMethod("BuildDateFilter", Member).Invoke(page, new object[] { "InstalledDate", false, false });
            Assert.Contains(DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd"), filter);
        }

        // A mail template written in capitals loses its wrapping tags at both ends (before, "</P></BODY></HTML>" stayed in the body).
        [Fact]
        public void MailTemplateInCapitalsLosesItsWrappingTags()
            => Assert.Equal("Thank you", typeof(QlmSendMail).GetMethod("SanitizeHtml", Member).Invoke(new QlmSendMail(), new object[] { "<HTML><BODY><P>Thank you</P></BODY></HTML>" }));

        // Send mail, the popup's Design/Preview tabs (once the editor has loaded its document): the preview opens and the
        // design tab comes back. Before, each change
        // went straight to SwitchTabAsync, which marks a switch as running and leaves the mark to the component's
        // OnTabChangedAsync (which nothing called): after the first change every later one was refused.
        [Fact]
        public async Task MailTabsSwitchToThePreviewAndBack()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var mail = env.Attach(new QlmSendMail(), scope);
            Set(mail, "PortalSession", await env.SignedInSession(scope));
            Set(mail, "Subject", "Your licence");
            Set(mail, "mailTitle", "Your licence");
            Set(mail, "HtmlContent", "<p>Thank you</p>");
            await Call(mail, "NotifyRecipientsAsync", new DevExpress.Blazor.RichEdit.Document(null)); // the editor has loaded its document

            await Call(mail, "SendToIndexAsync", 1);
            Assert.Equal(1, Get(mail, "ActiveEditorTab"));
            // After its render the preview shows the mail (before, nothing filled its area).
            var script = new BrowserScript();
            Set(mail, "JS", script);
            Set(mail, "previewDiv", new ElementReference("preview", new RenderedElements()));
            await (Task)typeof(QlmSendMail).GetMethod("OnAfterRenderAsync", Member).Invoke(mail, new object[] { false });
            Assert.Contains("Thank you", (string)script.Args[1]);

            await Call(mail, "SendToIndexAsync", 0);
            Assert.Equal(0, Get(mail, "ActiveEditorTab"));

            // Nothing typed, to the preview and back: no document is loaded, so the editor is not left loading (before, its
            // mark stayed: "Loading..." over a hidden editor, and every later change was refused).
            await Call(mail, "NotifyRecipientsAsync", new DevExpress.Blazor.RichEdit.Document(null));
            Set(mail, "HtmlContent", "");
            foreach (int tab in new[] { 1, 0, 1 })
                await Call(mail, "SendToIndexAsync", tab);
            Assert.Equal(1, Get(mail, "ActiveEditorTab"));
            // A template name typed into its box, then cleared: no document comes, so the editor is not left loading (before,
            // "Loading..." stayed and every later change was refused); the editor and the mail's content are cleared (before,
            // both kept the previous document).
            Set(mail, "HtmlContent", "<p>Thank you</p>");
            foreach (string template in new[] { "x", "" })
                await Call(mail, "OnTemplateSelected", template);
            await Call(mail, "SendToIndexAsync", 0);
            Assert.Equal(0, Get(mail, "ActiveEditorTab"));
            Assert.Equal("", Get(mail, "HtmlContent"));
            Assert.Empty((byte[])Get(mail, "attachmentBytes"));
        }

        private sealed class RenderedElements : ElementReferenceContext { }

        /// <summary>The user reads the notice ("session extended") for three seconds.</summary>
        private sealed class SlowNotice : IJSRuntime
        {
            public async ValueTask<T> InvokeAsync<T>(string identifier, object[] args) { await Task.Delay(3000); return default; }
            public ValueTask<T> InvokeAsync<T>(string identifier, CancellationToken cancellationToken, object[] args) => InvokeAsync<T>(identifier, args);
        }

        /// <summary>The notice of each OK, open until the test (the user) closes it.</summary>
        private sealed class HeldNotices : IJSRuntime
        {
            public readonly System.Collections.Generic.List<TaskCompletionSource<object>> Open = new();
            public ValueTask<T> InvokeAsync<T>(string identifier, object[] args)
            {
                var notice = new TaskCompletionSource<object>();
                Open.Add(notice);
                return new ValueTask<T>(notice.Task.ContinueWith(_ => default(T)));
            }
            public ValueTask<T> InvokeAsync<T>(string identifier, CancellationToken cancellationToken, object[] args) => InvokeAsync<T>(identifier, args);
        }

        // Job 1, the session-timeout warning: OK in the countdown's last second keeps the user signed in while its notice is
        // open. Before, the countdown was stopped only after the notice: it ran on, reached zero and logged the user out.
        [Fact]
        public async Task SessionWarningOkStopsTheCountdownBeforeItsNotice()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var warning = env.Attach(new SessionTimeoutWarning(), scope);
            var navigation = new PortalMfaTests.RecordingNavigation();
            Set(warning, "NavigationManager", navigation);
            Set(warning, "JS", new SlowNotice());
            typeof(SessionTimeoutWarning).GetMethod("OnInitialized", Member).Invoke(warning, null);
            typeof(SessionTimeoutWarning).GetMethod("OnWarningTimerElapsed", Member).Invoke(warning, new object[] { null, null });
            Set(warning, "countdown", 1);

            await Call(warning, "ExtendSession");
            // OK clicked twice (the second click comes while the first's notice is open): the second restart stops the first's
            // warning timer (before, it ran on, and its countdown, which no later OK stopped, logged the user out).
            var notices = new HeldNotices();
            Set(warning, "JS", notices);
            Task firstClick = Call(warning, "ExtendSession"), secondClick = Call(warning, "ExtendSession");
            notices.Open[0].SetResult(null);
            await firstClick;
            var restarted = (System.Timers.Timer)Get(warning, "warningTimer");
            notices.Open[1].SetResult(null);
            await secondClick;
            Assert.False(restarted.Enabled);
            await warning.DisposeAsync();

            Assert.DoesNotContain("Logout", navigation.Uri);
            // Left to reach zero, it logs the user out once (before, its countdown ran on: a log-out each second).
            var expiring = env.Attach(new SessionTimeoutWarning(), scope);
            Set(expiring, "NavigationManager", navigation);
            typeof(SessionTimeoutWarning).GetMethod("OnWarningTimerElapsed", Member).Invoke(expiring, new object[] { null, null });
            Set(expiring, "countdown", 1);
            await Task.Delay(3500);
            Assert.False(((System.Timers.Timer)Get(expiring, "countdownTimer")).Enabled);
            await expiring.DisposeAsync();
            // (a tick held up a second between its step to zero and its Stop lets the next tick see zero too: then two)
            Assert.InRange(navigation.Count, 1, 2);
            // The page's own warning, at its log-out, writes the user's audit record (before, it stood outside the
            // page's session cascade: no session, no record).
            var page = env.Attach(new QlmPortalPage(), scope);
            Set(page, "PortalSession", await env.SignedInSession(scope));
            await using var renderer = new Microsoft.AspNetCore.Components.Web.HtmlRenderer(scope.ServiceProvider, Microsoft.Extensions.Logging.Abstractions.NullLoggerFactory.Instance);
            RenderFragment whole = y => typeof(QlmPortalPage).GetMethod("BuildRenderTree", Member).Invoke(page, new object[] { y });
            await renderer.Dispatcher.InvokeAsync(() => renderer.RenderComponentAsync<CascadingValue<int>>(
                ParameterView.FromDictionary(new System.Collections.Generic.Dictionary<string, object> { ["Value"] = 0, ["ChildContent"] = whole })));
            var states = (System.Collections.IDictionary)typeof(Microsoft.AspNetCore.Components.RenderTree.Renderer).GetField("_componentStateById", Member).GetValue(typeof(Microsoft.AspNetCore.Components.Web.HtmlRenderer).GetField("_passiveHtmlRenderer", Member).GetValue(renderer));
            var own = states.Values.Cast<object>().Select(s => Get(s, "Component")).OfType<SessionTimeoutWarning>().Single();
            Set(own, "NavigationManager", navigation);
            typeof(SessionTimeoutWarning).GetMethod("LogoutUser", Member).Invoke(own, null);
            await own.DisposeAsync();
            string user = ((portal::QlmPortalNetCore.Services.QlmPortalSession)Get(page, "PortalSession")).UserProfile.UserName;
            Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM AuditTrail WHERE EventID = 110 AND EventOwner = @u", ("@u", user))));
        }

        // Job 1, a session taken over by another log-on: the kick-out watcher of the first browser (with the log-in address
        // its layout gives it) sends that browser to the log-in page with the concurrent log-in notice, which the page shows.
        // Before, the watcher went to the layout's address alone (the layout always gives one), and the notice, which the
        // page reads from the address's concurrentLogin value, never showed.
        [Fact]
        public async Task SessionTakenOverSendsTheBrowserToTheLogInPageWithTheNotice()
        {
            QlmServerHelper.Data.ApplicationUser user = await env.Portal.UserOfANewGroup("Passw0rd!x");
            ServerDb.Scalar("INSERT INTO AspNet_QlmProfile (UserId, SessionToken) VALUES (@u, 'token of the other log-on')", ("@u", user.Id));
            try
            {
                using IServiceScope scope = env.Portal.Services.CreateScope();
                var navigation = new PortalMfaTests.RecordingNavigation();
                var layout = new MainLayout();
                Set(layout, "Configuration", scope.ServiceProvider.GetRequiredService<Microsoft.Extensions.Configuration.IConfiguration>());
                Set(layout, "NavigationManager", navigation);
                typeof(MainLayout).GetMethod("OnInitialized", Member).Invoke(layout, null);
                var watcher = env.Attach(new SessionKickoutWatcher(), scope);
                Set(watcher, "NavigationManager", navigation);
                Set(watcher, "UserId", user.Id);
                Set(watcher, "SessionToken", "token of this browser");
                Set(watcher, "LoginUrl", Get(layout, "loginUrl"));

                await Call(watcher, "PollOnceAsync");

                using var browser = env.Portal.Browser();
                Assert.Contains("ConcurrentLoginResource", await browser.GetStringAsync(navigation.Uri));

                // The user deleted (its profile goes with it): the watcher of its page sends it to the log-in page, without the
                // notice. Before, it went on, and the page served the deleted user.
                ServerDb.Scalar("DELETE FROM AspNetUsers WHERE Id = @u", ("@u", user.Id));
                var deleted = env.Attach(new SessionKickoutWatcher(), scope);
                Set(deleted, "NavigationManager", navigation = new PortalMfaTests.RecordingNavigation());
                Set(deleted, "UserId", user.Id);
                Set(deleted, "SessionToken", "token of the other log-on");
                Set(deleted, "LoginUrl", Get(layout, "loginUrl"));
                await Call(deleted, "PollOnceAsync");
                Assert.EndsWith("/Account/Login", navigation.Uri);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM AspNet_QlmProfile WHERE UserId = @u", ("@u", user.Id));
                ServerDb.Scalar("DELETE FROM AspNetUsers WHERE Id = @u", ("@u", user.Id));
                ServerDb.Scalar("DELETE FROM Affiliates WHERE AffiliateID = @g", ("@g", user.AffiliateID));
            }
        }
    }
}
