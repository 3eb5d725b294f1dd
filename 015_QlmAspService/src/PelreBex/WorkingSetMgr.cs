/*
 * Periodically caps a process's maximum working set. Start creates an auto-resetting timer whose
 * Elapsed handler starts a below-normal-priority background thread running ReduceWorkingSet,
 * unless an earlier such thread is still alive. ReduceWorkingSet writes the stored maximum into
 * the process's MaxWorkingSet, raising it above MinWorkingSet when needed, and logs instead of
 * throwing on failure. Stop disposes the timer, and Interval can be changed before or during a
 * run.
 */
namespace PelreBex
{
    public class WorkingSetMgr : System.MarshalByRefObject
    {
        // methods

        public WorkingSetMgr(System.Diagnostics.Process targetProcess, int proposedMaximum)
        {
            this.targetProcess = targetProcess;
            maximumWorkingSet = proposedMaximum; }

        public WorkingSetMgr(int proposedMaximum) : this(CurrentProcessProvider.GetCurrentProcess(), proposedMaximum){}

        private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs args)
        {
            // syncRoot is static, so ticks from every instance are serialized here, and
            // overlapping Elapsed callbacks cannot both create reduceThread.
            lock (syncRoot)
            {
                // A new thread starts only when none exists or the previous one has stopped or
                // never started, so a slow reduction never runs twice at once.
                if (reduceThread == null || (reduceThread.ThreadState & (System.Threading.ThreadState.Stopped | System.Threading.ThreadState.Unstarted)) != 0)
                {
                    reduceThread = new System.Threading.Thread(new System.Threading.ThreadStart(ReduceWorkingSet));
                    reduceThread.IsBackground = true;
                    reduceThread.Priority = System.Threading.ThreadPriority.BelowNormal;
                    reduceThread.Start();
                }
            }
        }

        public void ReduceWorkingSet()
        {
            try
            {
                if (targetProcess == null || targetProcess.HasExited)
                {
                    return;
                }
                // The maximum may not fall below the minimum. For example, a maximum of 100000
                // with MinWorkingSet 204800 becomes 204801, and the field keeps that value for
                // later ticks.
                if (maximumWorkingSet < (int)targetProcess.MinWorkingSet)
                {
                    maximumWorkingSet = (int)targetProcess.MinWorkingSet + 1;
                }
                targetProcess.MaxWorkingSet = (System.IntPtr)maximumWorkingSet;
            }
            catch (System.PlatformNotSupportedException c)
            {
                // Each exception type is logged with its own numeric argument and the same
                // resource message; nothing is rethrown, so the thread just ends.
                Logger.WriteEntry(ExceptionFormatter.Format(c), 5, ResourceStrings.GetMessage(28810));
            }
            catch (System.NotSupportedException e)
            {
                Logger.WriteEntry(ExceptionFormatter.Format(e), 10, ResourceStrings.GetMessage(28810));
            }
            catch (System.InvalidOperationException g)
            {
                Logger.WriteEntry(ExceptionFormatter.Format(g), 15, ResourceStrings.GetMessage(28810));
            }
            catch (System.Exception h)
            {
                Logger.WriteEntry(ExceptionFormatter.Format(h), 20, ResourceStrings.GetMessage(28810));
            }
        }

        public void Start()
        {
            // Stopping first means a repeated Start leaves no older timer firing.
            Stop();
            timer = new System.Timers.Timer();
            timer.AutoReset = true;
            timer.Interval = interval;
            timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimerElapsed);
            timer.Start();
        }

        public void Stop()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        // properties

        public double Interval
        {
            get
            {
                // Picks up changes made directly on the live timer.
                if (timer != null && interval != timer.Interval)
                {
                    interval = timer.Interval;
                }
                return interval;
            }
            set
            {
                // Stored even without a timer, so the next Start uses it.
                interval = value;
                if (timer != null && interval != timer.Interval)
                {
                    timer.Interval = value;
                }
            }
        }

        // fields

        private const string ClassName = "WorkingSetMgr";
        private int maximumWorkingSet;
        private System.Threading.Thread reduceThread;
        private System.Diagnostics.Process targetProcess;
        private System.Timers.Timer timer;
        private double interval = 10000d;
        private static object syncRoot = new object();
    }
}
