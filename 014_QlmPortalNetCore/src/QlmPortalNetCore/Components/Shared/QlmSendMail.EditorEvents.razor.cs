/*
 * Wires the mail template editor's tab switching and rendering to browser-side JavaScript. On
 * first render a JS module is imported. After that, whenever the Editor tab is shown with a
 * non-empty template, the rich editor element and a reference back to this component are passed to
 * that module's binder. The Preview tab instead shows HtmlContent inside an iframe. Errors from a
 * disconnected circuit, cancellation or disposal are ignored, and other errors go to the system
 * log.
 */
using DevExpress.Blazor;
using DevExpress.Blazor.RichEdit;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.JSInterop;
using static QlmLicenseLib.ResultDataMgr;
using static QlmServerUtils.QlmApp;

namespace QlmPortalNetCore.Components.Shared;

public partial class QlmSendMail
{
    /// <summary>
    /// Runs before the new tab is shown. The binder is set up here only when entering the Editor
    /// tab from another tab. It also needs a template body, an imported module and a captured
    /// editor element.
    /// </summary>
    private async Task HandleActiveEditorTabChanging(MailEditorTab newTab)
    {
        if (IsEditorTabActive == false && newTab == MailEditorTab.Editor
            && string.IsNullOrEmpty(OriginalTemplateBody) == false && _jsModule != null && designEditor.Context != null)
        {
            try
            {
                // One reference is created lazily and then reused, so every JS callback reaches
                // this same component instance.
                if (_dotNetRef == null)
                {
                    _dotNetRef = DotNetObjectReference.Create(this);
                }

                await _jsModule.InvokeVoidAsync(
                                    "charMapRuleBinder.initialize",
                                    designEditor,
                                    _dotNetRef);
            }
            catch (JSDisconnectedException) { }
            catch (OperationCanceledException) { }
            catch (ObjectDisposedException) { }
            catch (Exception ex)
            {
                BrilaNor.AddSystemLog(_strAct, nameof(Init_TabEditor), EventType.eTypError, BrilaNor.Modules.PORTAL, "",
                    "Error: " + ex.Message);
            }
        }
        if (newTab == MailEditorTab.Preview && previewDiv.Context != null)
        {
            try
            {
                // HTML-encoding lets the template markup sit inside the single-quoted srcdoc
                // attribute. The browser decodes srcdoc back into HTML inside the frame.
                var htmlContent = $"<iframe id='previewFrame' srcdoc='{System.Net.WebUtility.HtmlEncode(HtmlContent)}' style='width:100%; height:100%; border:none;'></iframe>";
                await JS.InvokeVoidAsync("ReplaceElementContentWithHtml", htmlContent);
            }
            catch (JSDisconnectedException) { }
            catch (OperationCanceledException) { }
            catch (ObjectDisposedException) { }
            catch (Exception ex)
            {
                BrilaNor.AddSystemLog(_strAct, nameof(HandleActiveEditorTabChanging), EventType.eTypSystem, BrilaNor.Modules.PORTAL, "",
                    "Error: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Starts empty, so until it is set the preview frame shows a blank document.
    /// </summary>
    private string HtmlContent = string.Empty;
    /// <summary>
    /// Runs after every render, not only the first. Both the binder setup and the preview refresh
    /// below therefore repeat on each re-render while their tab is active.
    /// </summary>
    protected async override Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            try
            {
                // If this import fails, _jsModule stays null and the binder block below is skipped
                // on every later render.
                _jsModule = await JS.InvokeAsync<IJSObjectReference>("import", "./Components/Shared/Mail/PageComponents/EmailEditor/QlmSendMail.razor.js");
            }
            catch (Exception ex)
            {
                BrilaNor.AddSystemLog(_strAct, nameof(OnAfterRenderAsync), EventType.eTypError, BrilaNor.Modules.PORTAL, "",
                    "Reason: " + ex.Message);
            }
        }

        // Unlike the tab-change handler, this does not check the previous tab. The binder is
        // initialized again after each render of the Editor tab.
        if (ActiveEditorTab == MailEditorTab.Editor && string.IsNullOrEmpty(OriginalTemplateBody) == false &&
            _jsModule != null &&
            designEditor.Context != null)
        {
            try
            {
                if (_dotNetRef == null)
                {
                    _dotNetRef = DotNetObjectReference.Create(this);
                }

                await _jsModule.InvokeVoidAsync(
                    "charMapRuleBinder.initialize",
                    designEditor,
                    _dotNetRef);
            }
            catch (JSDisconnectedException) { }
            catch (OperationCanceledException) { }
            catch (ObjectDisposedException) { }
            catch (Exception ex)
            {
                BrilaNor.AddSystemLog(_strAct, nameof(OnAfterRenderAsync), EventType.eTypSystem, BrilaNor.Modules.PORTAL, "",
                    "Error: " + ex.Message);
            }
        }
        if (ActiveEditorTab == MailEditorTab.Preview
            && previewDiv.Context != null)
        {
            try
            {
                // Uses a different JS function than the tab-change handler. It receives the raw
                // HTML rather than a prebuilt iframe tag.
                await JS.InvokeVoidAsync("PreviewDisplay.showHtmlInIframe", HtmlContent);
            }
            catch (JSDisconnectedException) { }
            catch (OperationCanceledException) { }
            catch (ObjectDisposedException) { }
            catch (Exception ex)
            {
                BrilaNor.AddSystemLog(_strAct, nameof(OnAfterRenderAsync), EventType.eTypSystem, BrilaNor.Modules.PORTAL, "",
                    "Error: " + ex.Message);
            }
        }
    }

    private async Task OnSettingsPanelStateChanged(bool value)
    {
        // Reports the inverse of the panel state to the parent. For example, a value of true is
        // passed on as false.
        await IsVisibleChanged.InvokeAsync(! value);
        StateHasChanged();
    }
    
    private async Task OnRibbonInit(IRibbon ribbon)
    {
        // Hides the File and MailMerge ribbon tabs from the rich editor.
        ribbon.Tabs.Remove(RichEditRibbonTabNames.File);
        ribbon.Tabs.Remove(RichEditRibbonTabNames.MailMerge);

        // The method does no asynchronous work, and this await only satisfies the async signature.
        await Task.CompletedTask;
    }

    private async Task OnEditorLoaded()
    {
        // Clearing the loading flag and re-rendering lets markup that depends on it update once
        // the editor reports it has loaded.
        _isLoadingEditor = false;
        StateHasChanged();

        await Task.CompletedTask;
    }
}
