/*
 * Immutable tally of reclaimed and failed licenses, whose + operator adds both counters field by
 * field so the results of separate passes can be summed.
 */
namespace QlmServerUtils
{
    public readonly struct ReclaimResult
    {
        public int Reclaimed { get; }
        public int Failed { get; }
        public int Total => Reclaimed + Failed;

        public ReclaimResult(int reclaimed, int failed)
        {
            Reclaimed = reclaimed;
            Failed = failed;
        }

        public static ReclaimResult operator +(ReclaimResult a, ReclaimResult b)
        {
            return new ReclaimResult(a.Reclaimed + b.Reclaimed, a.Failed + b.Failed);
        }
    }
}
