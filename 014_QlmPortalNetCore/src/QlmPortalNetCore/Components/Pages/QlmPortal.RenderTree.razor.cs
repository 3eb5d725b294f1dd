/*
 * Renders the portal page directly into a Blazor render tree instead of through Razor markup. The
 * tree holds a page title taken from a resource string, then a cascading QlmPortalSession named
 * "PortalSession" that wraps the session timeout warning and the body produced by RenderPortal. It
 * also defines the activation-log grid's columns: three of them use per-cell templates that build
 * a small helper object bound to that row's ActivationLog. A few small helpers average usage per
 * day and test whether a customer is the selected one.
 */
using ClosedXML.Excel;
using DevExpress.Blazor;
using DevExpress.Data.Filtering;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using QlmPortalNetCore.Services;
using QlmUtils;
using System.Collections.Concurrent;  // For ConcurrentDictionary
using System.Data;
using System.Data.Common;
using System.Linq;

using System.Web;
using System.Xml.Serialization;
using Microsoft.AspNetCore.Components.Server;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using QlmLicenseLib;
using QlmPortalNetCore.Components.Shared;
using Microsoft.AspNetCore.Authorization;
using static QlmPortalNetCore.Components.Pages.QlmPortal;
using System.Collections.Specialized; // Explicit using
using System.Configuration;           // Explicit using
using System.Net.Mail;  // Explicit using
using CsvHelper;


namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {     

      // Inject the NavigationManager service
      [Inject]
      private NavigationManager NavigationManager { get; set; } = default!;

      List<int> lstFonts = new List<int>() { 141, 148, 23, 31, 33, 41, 103 };

      /// <summary>
      /// Blazor matches elements between renders by their sequence numbers, so these literals must
      /// stay constant. Numbers 1 and 2 sit in different builders, so they do not clash: 1 is the
      /// title's attribute and 2 is used inside BuildPageTitleContent.
      /// </summary>
      protected override void BuildRenderTree(RenderTreeBuilder builder)
      {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", new RenderFragment(BuildPageTitleContent));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\r\n\r\n\r\n");
        builder.AddMarkupContent(5, "\r\n\r\n    ");
        builder.OpenComponent<CascadingValue<QlmPortalSession>>(6);
        builder.AddComponentParameter(7, "Value", PortalSession);
        builder.AddComponentParameter(8, "Name", "PortalSession");
        // The session warning inside the cascade (it stood before it: its PortalSession was never given, so a timeout
        // log-out wrote no audit record).
        builder.AddComponentParameter(9, "ChildContent", new RenderFragment(b => { b.OpenComponent<SessionTimeoutWarning>(4); b.CloseComponent(); RenderPortal(b); }));
        builder.CloseComponent();
      }

      private void BuildPageTitleContent(RenderTreeBuilder builder)
      {
        builder.AddContent(2, GetResourceString("lblQlmPortalResource1.Text"));
      }

      /// <summary>
      /// The counter restarts at 0 on every call and advances in a fixed order, so each column and
      /// attribute gets the same sequence number on each render. Making a column conditional would
      /// shift the numbers of every later column and break Blazor's matching of them across
      /// renders.
      /// </summary>
      private void BuildActivationColumns(RenderTreeBuilder columnsBuilder)
      {
        int seq = 0;
        columnsBuilder.OpenComponent<DxGridDataColumn>(seq++);
        columnsBuilder.AddAttribute(seq++, "Width", "40px");
        columnsBuilder.AddAttribute(seq++, "Caption", "");
        columnsBuilder.AddAttribute(seq++, "AllowSort", false);
        // A new ActivationLogRadio is built for every cell render, so it holds no state between
        // renders. A row counts as selected when its ComputerKey equals that of
        // _selectedActivationLogInDetail. With no selection, no row is selected.
        columnsBuilder.AddAttribute(seq++, "CellDisplayTemplate", (RenderFragment<GridDataColumnCellDisplayTemplateContext>)(context =>
        {
          var radio = new ActivationLogRadio();
          radio.Page = this;
          radio.Log = context.DataItem as QlmLicenseLib.ActivationLog;
          radio.IsSelected = _selectedActivationLogInDetail != null && _selectedActivationLogInDetail.ComputerKey == radio.Log?.ComputerKey;
          return new RenderFragment(radio.BuildRadio);
        }));
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<DxGridDataColumn>(seq++);
        columnsBuilder.AddAttribute(seq++, "Width", "60px");
        columnsBuilder.AddAttribute(seq++, "Caption", "#");
        columnsBuilder.AddAttribute(seq++, "AllowSort", false);
        // The index cell gets the page reference, like the radio, so its BuildEditLink output can
        // act on this page for the row's ActivationLog.
        columnsBuilder.AddAttribute(seq++, "CellDisplayTemplate", (RenderFragment<GridDataColumnCellDisplayTemplateContext>)(context =>
        {
          var indexCell = new ActivationIndexCellContext();
          indexCell.Page = this;
          indexCell.Log = context.DataItem as QlmLicenseLib.ActivationLog;
          return new RenderFragment(indexCell.BuildEditLink);
        }));
        columnsBuilder.CloseComponent();

        // Columns from here on bind by FieldName to the ActivationLog property of the same name. A
        // renamed property leaves its column with nothing to bind.
        columnsBuilder.OpenComponent<DxGridDataColumn>(seq++);
        columnsBuilder.AddAttribute(seq++, "FieldName", "ActivationKey");
        columnsBuilder.AddAttribute(seq++, "Caption", "Activation Key");
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<DxGridDataColumn>(seq++);
        columnsBuilder.AddAttribute(seq++, "FieldName", "ComputerKey");
        columnsBuilder.AddAttribute(seq++, "Caption", "Computer Key");
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<DxGridDataColumn>(seq++);
        columnsBuilder.AddAttribute(seq++, "FieldName", "ComputerID");
        columnsBuilder.AddAttribute(seq++, "Caption", "Computer ID");
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<DxGridDataColumn>(seq++);
        columnsBuilder.AddAttribute(seq++, "FieldName", "ComputerName");
        columnsBuilder.AddAttribute(seq++, "Caption", "Computer Name");
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<DxGridDataColumn>(seq++);
        columnsBuilder.AddAttribute(seq++, "FieldName", "ActivationDate");
        columnsBuilder.AddAttribute(seq++, "Caption", "Activation Date");
        // The "g" format shows the general date with short time in the current culture.
        columnsBuilder.AddAttribute(seq++, "DisplayFormat", "g");
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<DxGridDataColumn>(seq++);
        columnsBuilder.AddAttribute(seq++, "FieldName", "ActivationCount");
        columnsBuilder.AddAttribute(seq++, "Caption", "Count");
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<DxGridDataColumn>(seq++);
        columnsBuilder.AddAttribute(seq++, "FieldName", "LastAccessedDate");
        columnsBuilder.AddAttribute(seq++, "Caption", "Last Accessed");
        columnsBuilder.AddAttribute(seq++, "DisplayFormat", "g");
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<DxGridDataColumn>(seq++);
        columnsBuilder.AddAttribute(seq++, "FieldName", "IP_Address");
        columnsBuilder.AddAttribute(seq++, "Caption", "IP Address");
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<DxGridDataColumn>(seq++);
        columnsBuilder.AddAttribute(seq++, "FieldName", "UserData1");
        columnsBuilder.AddAttribute(seq++, "Caption", "User Data");
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<DxGridDataColumn>(seq++);
        columnsBuilder.AddAttribute(seq++, "FieldName", "ActivationEmail");
        columnsBuilder.AddAttribute(seq++, "Caption", "Email");
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<DxGridDataColumn>(seq++);
        columnsBuilder.AddAttribute(seq++, "FieldName", "ActivationFullName");
        columnsBuilder.AddAttribute(seq++, "Caption", "Full Name");
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<DxGridDataColumn>(seq++);
        columnsBuilder.AddAttribute(seq++, "FieldName", "ClientVersion");
        columnsBuilder.AddAttribute(seq++, "Caption", "Client Version");
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<DxGridDataColumn>(seq++);
        columnsBuilder.AddAttribute(seq++, "FieldName", "ComputerType");
        columnsBuilder.AddAttribute(seq++, "Caption", "Computer Type");
        columnsBuilder.CloseComponent();

        columnsBuilder.OpenComponent<DxGridDataColumn>(seq++);
        columnsBuilder.AddAttribute(seq++, "FieldName", "OfflineExpiryDate");
        columnsBuilder.AddAttribute(seq++, "Caption", "Offline Expiry");
        columnsBuilder.AddAttribute(seq++, "DisplayFormat", "yyyy-MM-dd");
        // This column sets a CellDisplayTemplate, so its cell content comes from
        // OfflineExpiryCell.BuildOfflineExpiryCell. Unlike the first two template columns, this
        // helper gets only the row, not the page.
        columnsBuilder.AddAttribute(seq++, "CellDisplayTemplate", (RenderFragment<GridDataColumnCellDisplayTemplateContext>)(context =>
        {
          var expiryCell = new OfflineExpiryCell();
          expiryCell.Log = context.DataItem as QlmLicenseLib.ActivationLog;
          return new RenderFragment(expiryCell.BuildOfflineExpiryCell);
        }));
        columnsBuilder.CloseComponent();
      }

      /// <summary>
      /// Averages the days-used value of every row in one date group and returns it paired with
      /// that group's date. For example, rows of 3, 5 and 4 days under the same date give that date
      /// with 4.0. Enumerable.Average over ints returns a double, so fractions are kept.
      /// </summary>
      private DateUsagePair<DateTime, double> AverageUsageByDay(IGrouping<DateTime, DataRow> daysUsed)
      {
        return new DateUsagePair<DateTime, double>(daysUsed.Key, daysUsed.Average(new Func<DataRow, int>(GetDaysUsed)));
      }

      private int GetDaysUsed(DataRow row)
      {
        // The column name is looked up in ResourceStrings by number rather than written out. The
        // cell's value is turned into text and passed to ParseIntOrZero.
        return ParseIntOrZero(row[ResourceStrings.GetString(225670)].ToString());
      }

      private bool IsSelectedCustomer(CustomerService.CustomerRecord record)
      {
        // Compares only CustomerID against the last selected id, so any record with that id
        // matches whatever its other fields hold.
        return record.CustomerID == _lastSelectedCustomerId.Value;
      }

    }
}
