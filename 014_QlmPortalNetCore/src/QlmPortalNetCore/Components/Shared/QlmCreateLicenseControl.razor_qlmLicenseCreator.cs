/*
 * The selected license template is reapplied only when the parsed selection differs from the
 * default license values. The first entry is compared as a string and the second as an integer.
 * After applying, it clears the primary grid's product field if that no longer matches
 * Model.Product and clears a secondary grid field. It then calls ResetModelFromAffiliate and
 * applies template values.
 */
using System;
using System.Collections.Generic;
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
    // 模板选择处理
    // =================================================================

    /// <summary>
    /// 模板选择与默认值不一致时重新应用模板并清除旧的输入
    /// </summary>
    private async void ApplyTemplateSelectionChanges()
    {
        List<object> listInput = ParseTemplateSelection();
        List<object> listEdit = LoadDefaultLicenseValues();

        // If either list is null or has fewer than two entries, the template is reapplied anyway.
        // Matching first entries with 3 versus 4 in the second slot also reapply.
        if (listInput != null && listInput.Count > 1 &&
            listEdit != null && listEdit.Count > 1 &&
            string.Compare(listInput[0].ToString(), listEdit[0].ToString()) == 0 &&
            (int)listInput[1] == (int)listEdit[1])
            return;

        await ApplyTemplateAsync2(SelectedTemplate);

        object selectedProduct = string.Empty;
        GetPrimaryGrid().TryGetValue(ResourceStrings.GetString(5015), out selectedProduct);

        // An absent or empty product value leaves the grid untouched. Only a non-empty value that
        // differs from Model.Product is cleared.
        if (selectedProduct != null && !string.IsNullOrEmpty(selectedProduct.ToString()))
        {
            if (string.Compare(Model.Product, selectedProduct.ToString()) != 0)
                GetPrimaryGrid().SetValue(ResourceStrings.GetString(5015), "");
        }

        GetSecondaryGrid().SetValue(ResourceStrings.GetString(5106), "");

        ResetModelFromAffiliate();
        ApplyTemplateValues(ResourceStrings.GetString(5075), null);
    }
}
