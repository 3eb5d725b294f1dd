/*
 * On the first render, the component obtains a JavaScript module reference by trying candidate
 * paths in order. It caches the reference in _navModule and calls one function on it, and every
 * attempt and failure is written through WriteEvent. A key handler creates the license through
 * CreateLicenseAsync when one of two keys is pressed in a property editor. It then passes the
 * property id and entered value to the cached module, or skips that step if no module was
 * obtained. The product list loader only delegates to InitializeAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using QlmLicenseLib;
using QlmPortalNetCore;
using QlmPortalNetCore.Models;
using QlmServerUtils;
using QlmUtils;

namespace QlmPortalNetCore.Components.Shared;

public partial class QlmCreateLicenseControl
{
    // =================================================================
    // 页面加载流程
    // =================================================================

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // All the work happens on the first render, and later renders return immediately.
        if (!firstRender)
            return;

        try
        {
            // An existing reference in _navModule is reused instead of searching the paths again.
            if (_navModule == null)
            {
                // A null BaseUri becomes an empty string, and then the base-relative candidate is
                // not added.
                string baseUri = Nav.BaseUri?.TrimEnd((char)BlobArrayReader.GetInt32(193)) ?? string.Empty;

                List<string> modulePaths = new List<string>();
                if (!string.IsNullOrEmpty(baseUri))
                    modulePaths.Add((baseUri + ResourceStrings.GetString(60761)).Replace(ResourceStrings.GetString(7006), ResourceStrings.GetString(7290)));
                modulePaths.Add(ResourceStrings.GetString(7586));
                modulePaths.Add(ResourceStrings.GetString(60761));

                Exception? lastError = null;

                // Duplicates are removed and the paths are tried in list order. The first call
                // that returns a reference is kept and ends the loop, while each failure is logged
                // and remembered. For example, with an empty base URI only the two fixed paths
                // remain, or just one if they are equal.
                foreach (var modulePath in modulePaths.Distinct())
                {
                    try
                    {
                        IJSObjectReference module = await JS.InvokeAsync<IJSObjectReference>(ResourceStrings.GetString(7648), modulePath);
                        _navModule = module;
                        WriteEvent(ResourceStrings.GetString(7746), BlobArrayReader.GetInt32(353), QlmApp.EventType.Information, ResourceStrings.GetString(8070), string.Empty, ResourceStrings.GetString(8132) + modulePath + ResourceStrings.GetString(8039));
                        break;
                    }
                    catch (Exception ex)
                    {
                        lastError = ex;
                        WriteEvent(ResourceStrings.GetString(7746), BlobArrayReader.GetInt32(354), QlmApp.EventType.Information, ResourceStrings.GetString(8070), string.Empty, ResourceStrings.GetString(6078) + modulePath + ResourceStrings.GetString(3675) + ex.Message);
                    }
                }

                // The list always holds at least one path, so an empty _navModule here means every
                // candidate failed. The last failure is rethrown so the outer catch logs it as an
                // error.
                if (_navModule == null && lastError != null)
                    throw lastError;
            }

            // Once a reference exists, a function on the module is invoked without a return value
            // and the success is logged.
            if (_navModule != null)
            {
                await _navModule.InvokeVoidAsync(ResourceStrings.GetString(3855));
                WriteEvent(ResourceStrings.GetString(7746), BlobArrayReader.GetInt32(355), QlmApp.EventType.Information, ResourceStrings.GetString(8070), string.Empty, ResourceStrings.GetString(1497));
            }
        }
        catch (Exception ex)
        {
            WriteEvent(ResourceStrings.GetString(7746), BlobArrayReader.GetInt32(356), QlmApp.EventType.Error, ResourceStrings.GetString(8070), string.Empty, ResourceStrings.GetString(1286) + ex.Message);
        }
    }

    // =================================================================
    // 产品列表处理
    // =================================================================

    private async Task LoadProductListAsync()
    {
        await InitializeAsync();
    }

    // =================================================================
    // 产品属性编辑
    // =================================================================

    /// <summary>
    /// 属性编辑器按键处理：指定按键时创建许可并通知脚本模块
    /// </summary>
    private async Task OnPropertyEditorKeyDown(KeyboardEventArgs e, ProductPropertyItem item, string value)
    {
        if (e.Key == null)
            return;

        // The key is lowercased so the check against the two accepted values ignores case. Any
        // other key leaves the method with no effect.
        string key = e.Key.ToLowerInvariant();
        if (key != ResourceStrings.GetString(60961) && key != ResourceStrings.GetString(60931))
            return;

        try
        {
            // The license is created before the module is notified. A failure in
            // CreateLicenseAsync therefore skips the notification and is logged below instead.
            await CreateLicenseAsync();

            if (_navModule != null)
                await _navModule.InvokeVoidAsync(ResourceStrings.GetString(60952), item.PropertyId, value);
        }
        catch (Exception ex)
        {
            WriteEvent(ResourceStrings.GetString(60999), BlobArrayReader.GetInt32(357), QlmApp.EventType.Error, ResourceStrings.GetString(57583), string.Empty, ResourceStrings.GetString(57559) + ex.Message);
        }
    }
}
