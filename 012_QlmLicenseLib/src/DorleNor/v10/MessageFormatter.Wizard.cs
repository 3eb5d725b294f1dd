// Written for part 012: MessageFormatter.Format, the format call the wizard's pieces make (QlmWizardControl.4/.5/.17.cs);
// it stands nowhere in the code base (the built MessageFormatter, QlmCheckForUpdatesFrm.Helpers.cs, has one argument).
namespace DorleNor.v10
{
    internal static partial class MessageFormatter
    {
        public static string Format(string format, params object[] args) => string.Format(format, args);
    }
}
