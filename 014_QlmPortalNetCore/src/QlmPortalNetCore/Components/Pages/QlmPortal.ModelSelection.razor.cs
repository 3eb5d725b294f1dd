namespace QlmPortalNetCore.Components.Pages;

#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using QlmLicenseLib;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using System.Security.Claims;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using QlmPortalNetCore.Services;

using QlmUtils;

using IsUtils;

public partial class QlmPortal : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Initialiseert de selectie van alle geselecteerde model licenties om dan te selecteren in de grid
    /// </summary>
    private void ResetCheckedModels()
    {
        // A new list is built so adding or removing checked models leaves AvailableColumns
        // unchanged.
        CheckedModels = new List<string>(AvailableColumns.ToList());
    }

    private string GetSelectedModelsText()
    {
        if (AvailableColumns == null || !AvailableColumns.Any())
            return "Select";

        // A list holding only empty strings still joins to an empty string, so this check falls
        // back to the select prompt.
        var joinedModels = string.Join(", ", AvailableColumns);
        if (!string.IsNullOrEmpty(joinedModels))
            return joinedModels;

        return "Select";
    }

    /// <summary>
    /// Toggle model selection - add or remove from the collection
    /// </summary>
    private void SetModelChecked(string model, bool isChecked)
    {
        if (isChecked)
        {
            // The Contains guard keeps each model in the list at most once.
            if (!CheckedModels.Contains(model))
            {
                CheckedModels.Add(model);
            }
        }
        else
        {
            if (CheckedModels.Contains(model))
            {
                CheckedModels.Remove(model);
            }
        }
    }

    /// <summary>
    /// Restores the working selection from the current license models
    /// </summary>
    private void ResetSelection()
    {
        // This also clears the export flag and re-renders the component.
        CheckedModels = new List<string>(AvailableColumns.ToList());
        IsExporting = false;
        StateHasChanged();
    }

    /// <summary>
    /// Returns a key built from the sorted license models and the installation date filter
    /// </summary>
    private string GetSnapshotKey()
    {
        return GetSortedModelsText() + global::ResourceStrings.GetString(118131) + DefaultFilter;
    }

    /// <summary>
    /// Returns the current license models, sorted and semicolon-separated
    /// </summary>
    private string GetSortedModelsText()
    {
        if (AvailableColumns == null || !AvailableColumns.Any())
            return string.Empty;

        // Sorting makes the text independent of pick order, so ["B","A"] and ["A","B"] both give
        // "A;B" and produce the same snapshot key.
        return "" + string.Join(";", AvailableColumns.OrderBy(m => m)) + "";
    }

    /// <summary>
    /// Updates the store with per tab the used filters.
    /// </summary>
    private void SaveTabSnapshot(int tabIndex)
    {
        // The snapshot stores the sorted models text, so it matches the first part of
        // GetSnapshotKey.
        ActivationCache[tabIndex] = new ActivationEntry
        {

            LicenseModels = GetSortedModelsText(),
            InstallationDate = DefaultFilter
        };
    }
}
