// Written for the build: the helpers part 015's CodeGenerator calls as QlmUtils.ObfuscateString,
// QlmUtils.ReplaceTextExportStringToNewLine and gsupClass.BoolToMiniString, which stand in no file. The library's
// QlmUtils (QlmLicenseLib.QlmUtils.Base64ToString) reads Base-64 UTF-8 text back, so a value is hidden in that form.
using System;
using System.Globalization;
using System.Text;

namespace QlmUIUtils
{
    public static class QlmUtils
    {
        public static string ObfuscateString(string value)
        {
            return string.IsNullOrEmpty(value) ? value : Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
        }

        // the template's escaped line ends ("\n" as text) become new lines, as the VBA editor imports them
        public static string ReplaceTextExportStringToNewLine(string text)
        {
            return text == null ? null : text.Replace("\\n", Environment.NewLine);
        }
    }

    public static class gsupClass
    {
        // a bool as C# writes it ("true"/"false"), any other value as its text
        public static string BoolToMiniString(object value)
        {
            if (value is bool b)
            {
                return b ? "true" : "false";
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
