// Written for part 014: the members of the licence editor that its pieces call and no piece holds, from their
// callers: the key names of its keyboard handler, the footer's Update and Cancel (the form's own save and close,
// as its Ctrl+Enter and Escape), the form's loads (through the control's own loads), the feature row and the Value
// column's cells.
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace QlmPortalNetCore.Components.Shared;

public partial class QlmEditLicenseControl : ComponentBase
{
    private static class KeyCode
    {
        public const string Enter = "Enter";
        public const string Escape = "Escape";
    }

    private Task SaveChanges() => HandleValidSubmit();
    private Task Close() => HideAsync();
    private Task InitializeAsync() => HandleValidSubmit();
    private Task InitializeAsync2() => HideAsync();
    private Task ProcessLicenseAsync() => ProcessLicenseToEditAsync();
    private Task RefreshDataAsync() => LoadData();
    private void ApplyLicenseModelSettings() => RefreshLicenseModels();

    private Task LoadFormOptions()
    {
        LoadEmails();
        LoadUserGroups();
        LoadOrganizations();
        RefreshLicenseModels();
        return Task.CompletedTask;
    }

    private Task LoadFeaturesList()
    {
        LoadFeatures(LicenseToEdit?.EnabledFeatures ?? string.Empty);
        return Task.CompletedTask;
    }

    /// <summary>The properties tab: the key's product properties, as the save writes them back.</summary>
    private Task LoadProductPropertiesList()
    {
        ProductPropertiesList = new QlmLicenseLib.QlmProductProperties(LicenseToEdit?.Properties).Properties.Select(p => new ProductPropertyItem
        {
            PropertyId = p.ID, Category = p.Category, Name = p.Name, PropertyType = p.Type, Description = p.Help,
            Value = Convert.ToString(p.PropValue), ExpiryDate = p.ExpiryDate == DateTime.MinValue ? null : p.ExpiryDate,
        }).ToList();
        RefreshPropertyDescription();
        return Task.CompletedTask;
    }

    /// <summary>One feature's row: its checkbox sets the feature, its label names it.</summary>
    private sealed class FeatureItemScope
    {
        public QlmEditLicenseControl control;
        public FeatureItem feature;

        public void SetFeatureChecked(bool isChecked) => control.SetFeatureSelected(feature, isChecked);
        public void BuildFeatureLabel(RenderTreeBuilder b) => b.AddContent(0, feature.Name);
    }

    private sealed partial class FilterCellTemplate
    {
        internal void RenderFilterCell(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "filter-cell-with-icon");
            builder.AddAttribute(2, ScopeAttribute);
            Owner.AddFilterTextBox(builder, 3, FilterContext.FilterRowValue, v => FilterContext.FilterRowValue = v);
            builder.CloseElement();
        }
    }

    private sealed class CellDisplayTemplate
    {
        public GridDataColumnCellDisplayTemplateContext DisplayContext;
        public QlmEditLicenseControl Owner;

        internal void RenderCellDisplay(RenderTreeBuilder builder)
        {
            var item = (ProductPropertyItem)DisplayContext.DataItem;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "qlm-cell-display");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(Owner, () => Owner.SelectProductProperty(item)));
            builder.AddAttribute(3, ScopeAttribute);
            builder.AddContent(4, item.Value);
            builder.CloseElement();
        }
    }
}

public partial class QlmEditLicenseControl
{
    /// <summary>The audit text of an edit: the changed fields as the update sends them.</summary>
    private static string BuildReasonXml(IsUtils.IsXmlArgument arguments) => arguments.GetStringFragment();
}
