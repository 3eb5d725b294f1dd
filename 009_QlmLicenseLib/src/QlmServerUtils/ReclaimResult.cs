/*
 * Immutable pair of counts, reclaimed and failed, with Total as their sum; the + operator adds two
 * results field by field, so results from several batches can be added together into one.
 */
using QlmServerUtils;

namespace QlmServerUtils
{
    public readonly struct ReclaimResult
    {
        private readonly int mReclaimed;
        private readonly int mFailed;

        public int Reclaimed => mReclaimed;
        public int Failed => mFailed;
        public int Total => Reclaimed + Failed;

        public ReclaimResult(int reclaimed, int failed)
        {
            mReclaimed = reclaimed;
            mFailed = failed;
        }

        public static ReclaimResult operator +(ReclaimResult a, ReclaimResult b)
        {
            return new ReclaimResult(a.Reclaimed + b.Reclaimed, a.Failed + b.Failed);
        }
    }
}
