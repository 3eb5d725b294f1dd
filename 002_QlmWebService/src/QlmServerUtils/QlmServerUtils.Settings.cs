// Classes that IsQueriesMgr and WebServiceProfile (QlmServerUtils) call and no file holds; written from their
// callers: QlmServerUtils' own settings (the quote of custom date values in the queries' SQL: the default the
// settings of part 015's utilities hold) and the log level a failing query check is written with.
namespace QlmServerUtils.Properties
{
    internal sealed class Settings
    {
        public static Settings Default { get; } = new Settings();

        public string sqlCustomDateQuote => "'";
    }
}

namespace QlmServerUtils
{
    internal static class LogLevels
    {
        // Written as the event id of the entry, the value of a warning in QlmApp's EventType.
        public const int logWARNING = (int)QlmApp.EventType.Warning;
    }
}
