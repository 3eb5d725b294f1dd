// Written for part 014: the change line of QlmEditOrganizationControl's audit text (UpdateOrganizationDescription):
// one "field: old -> new" line for each field whose value changes.
using System.Text;
using Microsoft.AspNetCore.Components;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmEditOrganizationControl : ComponentBase
    {
        private static void UpdateCheckChange(string field, object oldValue, object newValue, ref StringBuilder sb)
        {
            string oldText = oldValue?.ToString() ?? string.Empty;
            string newText = newValue?.ToString() ?? string.Empty;
            if (!string.Equals(oldText, newText, StringComparison.Ordinal))
                sb.AppendLine($"{field}: {oldText} -> {newText}");
        }
    }
}
