// Written for the build: PullFormDataIntoInfoGetOldValues calls AppendChange, which no piece holds. It adds one
// line to the audit text for a field whose value the form changed: the field, the original value and the new one.
using System;
using System.Text;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmEditCustomerControl
    {
        private static void AppendChange(StringBuilder sb, string field, object originalValue, object newValue)
        {
            string before = Convert.ToString(originalValue) ?? string.Empty;
            string after = Convert.ToString(newValue) ?? string.Empty;
            if (!string.Equals(before, after, StringComparison.Ordinal))
                sb.AppendLine(field + ": '" + before + "' -> '" + after + "'");
        }
    }
}
