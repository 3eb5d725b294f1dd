// Written for part 010: what QlmWizardControl.LicenseProperties.cs (the wizard's licence properties) calls and stands nowhere in the
// code base: the licence status flag test (HasLicenseStatus), the string helpers its setters use (StringHelper), the
// step that follows a new activation key (SetActivationKeyHandler: the key is shown in the pages' key boxes through
// SetActivationKeyText, as the wizard's key loading does) and ResolveText, the computer key text the offline page's
// status box shows (TextResolver.Resolve, as ActivateOffline and GetActivationText use it).
using System;

namespace DorleNor.v10
{
    public partial class QlmWizardControl
    {
        /// <summary>True when one flag set holds the other, as the wizard's MatchesStatusFlags (and the controls' HasStatus):
        /// a zero status (EKeyNotFound, no key) matches every flag.</summary>
        internal static bool HasLicenseStatus(ELicenseStatus status, ELicenseStatus flag)
        {
            return ((status & flag) == status) || ((status & flag) == flag);
        }

        private static void SetActivationKeyHandler(QlmWizardControl wizard, string activationKey)
        {
            wizard.SetActivationKeyText(activationKey);
        }

        private string ResolveText(string text)
        {
            return TextResolver.Resolve(this, text);
        }
    }

    /// <summary>The string tests of the wizard's property setters.</summary>
    internal static class StringHelper
    {
        public static bool IsNullOrEmptyOrWhiteSpace(string value) => string.IsNullOrWhiteSpace(value);

        /// <summary>Compares two strings (0 when equal), ignoring case when asked.</summary>
        public static int StringCompare(string a, string b, bool ignoreCase) => string.Compare(a, b, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
    }
}
