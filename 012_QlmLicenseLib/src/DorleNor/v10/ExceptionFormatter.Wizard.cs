// Written for part 012: ExceptionFormatter.Format, the name under which the wizard's pieces (010 QlmWizardControl*.cs)
// call the exception text that ExceptionFormatter.taw (QlmCheckForUpdatesFrm.Helpers.cs) gives; it stands nowhere else.
using System;

namespace DorleNor.v10
{
    internal static partial class ExceptionFormatter
    {
        public static string Format(Exception ex) => taw(ex);
    }
}
