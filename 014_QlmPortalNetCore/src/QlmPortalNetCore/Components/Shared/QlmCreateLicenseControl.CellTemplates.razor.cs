/*
 * Builds the grid cell templates and event handlers for the license-creation component. The edit
 * template picks a checkbox, spin editor or text box for each product property row, and writes
 * edits back through a per-row holder. The display template renders a clickable expiry-date cell
 * that selects its row in the owning component. The remaining handlers apply a chosen template,
 * hide the control, load a JavaScript module with fallbacks and react to key presses.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Linq.Expressions;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmCreateLicenseControl : ComponentBase
    {
        private sealed partial class EditTemplateClosure
        {
            /// <summary>
            /// Renders one editor per row and stops at the first matching kind: bool first, then
            /// int, with text as the fallback. A row flagged as both bool and int therefore gets
            /// only the checkbox. Each editor is enabled only when Owner.CanSetProductProperties is
            /// true.
            /// </summary>
            internal void BuildEditTemplate(RenderTreeBuilder aBuilder)
            {
                // A fresh holder per call gives each row's callbacks and expressions their own
                // captured item, so edits in one row never reach another.
                ItemHolder lHolder = new ItemHolder();
                lHolder.Item = (ProductPropertyItem)EditContext.DataItem;
                if (lHolder.Item.IsBoolValue)
                {
                    aBuilder.OpenComponent<DxCheckBox<bool>>(466);
                    aBuilder.AddComponentParameter(467, "Enabled", Owner.CanSetProductProperties);
                    aBuilder.AddComponentParameter(468, "Checked", lHolder.Item.BoolValue);
                    aBuilder.AddComponentParameter(469, "CheckedChanged", EventCallback.Factory.Create<bool>(Owner, lHolder.SetBoolValue));
                    // The expression names the bound property for the editor's change tracking,
                    // while CheckedChanged does the actual write.
                    aBuilder.AddComponentParameter(470, "CheckedExpression", (Expression<Func<bool>>)(() => lHolder.Item.BoolValue));
                    aBuilder.CloseComponent();
                    return;
                }
                if (lHolder.Item.IsIntValue)
                {
                    aBuilder.OpenComponent<DxSpinEdit<int>>(471);
                    aBuilder.AddComponentParameter(472, "InputAttributes", Owner.BuildPropertyParameters(lHolder.Item, "Value"));
                    aBuilder.AddComponentParameter(473, "Enabled", Owner.CanSetProductProperties);
                    aBuilder.AddComponentParameter(474, "Value", lHolder.Item.IntValue);
                    aBuilder.AddComponentParameter(475, "ValueChanged", EventCallback.Factory.Create<int>(Owner, lHolder.SetIntValue));
                    aBuilder.AddComponentParameter(476, "ValueExpression", (Expression<Func<int>>)(() => lHolder.Item.IntValue));
                    aBuilder.CloseComponent();
                    return;
                }
                aBuilder.OpenComponent<DxTextBox>(477);
                aBuilder.AddComponentParameter(478, "InputAttributes", Owner.BuildPropertyParameters(lHolder.Item, "Value"));
                aBuilder.AddComponentParameter(479, "Enabled", Owner.CanSetProductProperties);
                aBuilder.AddComponentParameter(480, "Text", lHolder.Item.Value);
                aBuilder.AddComponentParameter(481, "TextChanged", EventCallback.Factory.Create<string>(Owner, lHolder.SetStringValue));
                aBuilder.AddComponentParameter(482, "TextExpression", (Expression<Func<string>>)(() => lHolder.Item.Value));
                aBuilder.CloseComponent();
            }
        }

        /// <summary>
        /// Routes editor changes straight into the row's ProductPropertyItem, so edits update the
        /// item in place and nothing else is copied.
        /// </summary>
        private sealed class ItemHolder
        {
            public ProductPropertyItem Item = null!;

            internal void SetBoolValue(bool aValue)
            {
                Item.BoolValue = aValue;
            }

            internal void SetIntValue(int aValue)
            {
                Item.IntValue = aValue;
            }

            internal void SetStringValue(string aValue)
            {
                Item.Value = aValue;
            }
        }

        private sealed class DisplayTemplateClosure
        {
            public GridDataColumnCellDisplayTemplateContext DisplayContext = null!;
            public QlmCreateLicenseControl Owner = null!;

            /// <summary>
            /// Marks the cell with the row's PropertyId and the fixed column name "ExpiryDate" as
            /// data attributes, so script code can find a cell by row and column.
            /// </summary>
            internal void BuildDisplayTemplate(RenderTreeBuilder aBuilder)
            {
                ExpiryClickClosure lClick = new ExpiryClickClosure();
                lClick.Parent = this;
                lClick.Item = (ProductPropertyItem)DisplayContext.DataItem;
                aBuilder.OpenElement(489, "div");
                aBuilder.AddAttribute(490, "class", "qlm-cell-display");
                aBuilder.AddAttribute(491, "data-qlm-row", lClick.Item.PropertyId);
                aBuilder.AddAttribute(492, "data-qlm-col", "ExpiryDate");
                // The callback uses Owner as its receiver, so the owning component handles the
                // click and re-renders afterwards.
                aBuilder.AddAttribute(493, "onclick", EventCallback.Factory.Create<MouseEventArgs>(Owner, lClick.OnClick));
                aBuilder.AddAttribute(494, "b-756l48zaft");
                // With no expiry date the div stays empty, but it can still be clicked to select
                // the row.
                if (lClick.Item.ExpiryDate.HasValue)
                {
                    // ToShortDateString formats with the current culture, so the same date can
                    // look different to different users.
                    aBuilder.AddContent(495, lClick.Item.ExpiryDate.Value.ToShortDateString());
                }
                aBuilder.CloseElement();
            }
        }

        private sealed class ExpiryClickClosure
        {
            public ProductPropertyItem Item = null!;
            public DisplayTemplateClosure Parent = null!;

            /// <summary>
            /// Passes the clicked row's item to the owner through the parent closure's Owner
            /// reference.
            /// </summary>
            internal void OnClick()
            {
                Parent.Owner.SelectProductProperty(Item);
            }
        }

        /// <summary>
        /// SelectedTemplate is updated even when parsing returns null or serialization fails. In
        /// those cases no template JSON is applied.
        /// </summary>
        private async Task OnSelectTemplate(string aTemplate)
        {
            SelectedTemplate = aTemplate;
            List<object>? dataSource = ParseTemplateSelection();
            if (dataSource != null)
            {
                if (TrySerializeValues(dataSource, out string lTemplateJson))
                {
                    await ApplyTemplateJsonAsync(lTemplateJson);
                }
            }
        }

        /// <summary>
        /// Always sets IsVisible to false and reports that value to any parent bound through
        /// IsVisibleChanged.
        /// </summary>
        private async Task CheckVisibility()
        {
            IsVisible = false;
            await IsVisibleChanged.InvokeAsync(IsVisible);
        }

        /// <summary>
        /// Loads the module only once: a cached reference returns at once. If every attempt fails,
        /// _navModule stays null and the next call tries again.
        /// </summary>
        private async Task InitializeNavModuleAsync()
        {
            if (_navModule != null)
            {
                return;
            }
            try
            {
                string lBaseUri = Nav.BaseUri?.TrimEnd((char)BlobArrayReader.GetInt32(193)) ?? string.Empty;
                // Candidate paths in order of preference. The base-URI path comes first and is
                // added only when a base URI exists, so the list always holds at least the two
                // fixed entries.
                List<string> lPaths = new();
                if (!string.IsNullOrEmpty(lBaseUri))
                {
                    lPaths.Add(string.Concat(lBaseUri, ResourceStrings.GetString(60741)).Replace(ResourceStrings.GetString(61063), ResourceStrings.GetString(61085)));
                }
                lPaths.Add(ResourceStrings.GetString(61125));
                lPaths.Add(ResourceStrings.GetString(60741));
                Exception? lLastError = null;
                // Distinct drops a repeated path but keeps the first-seen order, so no path is
                // tried twice.
                foreach (string lPath in lPaths.Distinct())
                {
                    try
                    {
                        IJSObjectReference lModule = await JS.InvokeAsync<IJSObjectReference>(ResourceStrings.GetString(61150), lPath);
                        _navModule = lModule;
                        WriteEvent(ResourceStrings.GetString(60971), BlobArrayReader.GetInt32(350), QlmServerUtils.QlmApp.EventType.Information, ResourceStrings.GetString(60935), string.Empty, string.Concat(ResourceStrings.GetString(61025), lPath, ResourceStrings.GetString(61023)));
                        // Stops at the first path that loads, and later candidates are not tried.
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Keeps only the most recent failure, which is the one rethrown if no path
                        // loads.
                        lLastError = ex;
                        WriteEvent(ResourceStrings.GetString(60971), BlobArrayReader.GetInt32(351), QlmServerUtils.QlmApp.EventType.Information, ResourceStrings.GetString(60935), string.Empty, string.Concat(ResourceStrings.GetString(58788), lPath, ResourceStrings.GetString(7328), ex.Message));
                    }
                }
                if (_navModule == null && lLastError != null)
                {
                    // Rethrowing here sends the failure to the outer catch, which logs it as an
                    // error instead of letting it reach the caller.
                    throw lLastError;
                }
            }
            catch (Exception ex)
            {
                WriteEvent(ResourceStrings.GetString(60971), BlobArrayReader.GetInt32(352), QlmServerUtils.QlmApp.EventType.Error, ResourceStrings.GetString(60935), string.Empty, string.Concat(ResourceStrings.GetString(7372), ex.Message));
            }
        }

        private async Task OnKeyUp(KeyboardEventArgs e)
        {
            // Once isLoaded2 is true, every key is ignored.
            if (isLoaded2)
            {
                return;
            }
            // Only two specific keys trigger an action: one reloads products, the other submits.
            // Any other key does nothing.
            if (e.Key == ResourceStrings.GetString(7540))
            {
                await LoadProductsAsync();
            }
            else if (e.Key == ResourceStrings.GetString(4179))
            {
                await SubmitAsync();
            }
        }
    }
}
