/*
 * Turns raw column names into display text: ResolveColumnName tries several resource keys,
 * CleanName reformats a name by pattern rules, and ResetState clears grid state and re-renders.
 */
using Microsoft.AspNetCore.Components;
using System.Text.RegularExpressions;

namespace QlmPortalNetCore.Components.Pages;

public partial class QlmPortal : ComponentBase, IAsyncDisposable
{
    string? ResolveColumnName(string? columnName)
    {
        if (string.IsNullOrEmpty(columnName)) return null;

        // All keys share one suffix and are tried in this order, so earlier prefixes win; the last
        // key has no prefix.
        string[] candidates =
        [
            ResourceStrings.GetString(98104) + columnName + ResourceStrings.GetString(98160),
            ResourceStrings.GetString(98175) + columnName + ResourceStrings.GetString(98160),
            ResourceStrings.GetString(94340) + columnName + ResourceStrings.GetString(98160),
            ResourceStrings.GetString(94449) + columnName + ResourceStrings.GetString(98160),
            ResourceStrings.GetString(94259) + columnName + ResourceStrings.GetString(98160),
            columnName + ResourceStrings.GetString(98160)
        ];

        foreach (string candidate in candidates)
        {
            string? text = GetResourceString(candidate);
            // A lookup that returns the key itself counts as missing, so the next candidate is
            // tried.
            if (!string.IsNullOrEmpty(text) && text != candidate) return text;
        }

        return null;
    }

    string? CleanName(string? name)
    {
        if (string.IsNullOrWhiteSpace(name)) return name;
        // Drops the last two characters, cleans the rest recursively and appends a fixed ending;
        // the length check keeps the remainder non-empty.
        if (name.EndsWith(ResourceStrings.GetString(94859), StringComparison.OrdinalIgnoreCase) && name.Length > 2) return CleanName(name[0..^2]) + ResourceStrings.GetString(94873);
        if (name.Equals(ResourceStrings.GetString(94877), StringComparison.OrdinalIgnoreCase)) return ResourceStrings.GetString(94877);

        if (name.Contains(ResourceStrings.GetString(95148), StringComparison.OrdinalIgnoreCase))
        {
            string strRaw = Regex.Replace(name, ResourceStrings.GetString(95148), ResourceStrings.GetString(95171));
            return strRaw.Trim();
        }

        // The second regex pass runs on the output of the first.
        string strResult = Regex.Replace(name, ResourceStrings.GetString(95019), ResourceStrings.GetString(94978));
        strResult = Regex.Replace(strResult, ResourceStrings.GetString(96103), ResourceStrings.GetString(94978));

        return strResult;
    }

    void ResetState()
    {
        // Both fields are reset before StateHasChanged so the re-render shows the cleared state.
        IsCustomerGridBusy = false;
        OnRefreshRequested = null;
        StateHasChanged();
    }
}
