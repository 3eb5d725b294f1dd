// Written for the build (no part declares it; QlmPortal.21's AverageUsageByDay makes one): a day and the usage
// measured on it.
namespace QlmPortalNetCore.Components.Pages
{
    public class DateUsagePair<TDate, TValue>
    {
        public DateUsagePair(TDate date, TValue usage)
        {
            Date = date;
            Usage = usage;
        }

        public TDate Date { get; }
        public TValue Usage { get; }
    }
}
