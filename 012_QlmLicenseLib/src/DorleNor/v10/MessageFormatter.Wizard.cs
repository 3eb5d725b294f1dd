// Written for part 012: MessageFormatter.Format, the format call the wizard's pieces make (010 QlmWizardControl.Validation.cs, .ActivationMethods.cs, .UserInput.cs);
// it stands nowhere in the code base (the built MessageFormatter, QlmCheckForUpdatesFrm.Helpers.cs, has one argument).
namespace DorleNor.v10
{
    internal static partial class MessageFormatter
    {
        public static string Format(string format, params object[] args) => string.Format(format, args);
    }
}
