/*
 * Caps a process's working set by writing Process.MaxWorkingSet, once at construction and then
 * again on every timer tick after Start. Each tick runs the cap on a below-normal background
 * thread and skips the run while the previous thread is still alive. The interval lives in a field
 * that is kept in step with the live timer whenever one exists. Errors are logged through
 * IsApp.WriteInformation and never thrown to the caller.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Timers;
using IsProject;
using QlmUtils;
using QlmLicenseLib;
using QlmAuthentication;


namespace IsUtils
{
    public class WorkingSetMgr : MarshalByRefObject
    {
        const string fad = "WorkingSetMgr";
        /// <summary>
        /// Static, so ticks from every instance contend for the same lock.
        /// </summary>
        static readonly Object syncRoot = new Object();
        double interval = 30.0;
        int maximumWorkingSet;
        Thread workerThread;
        Process process;
        System.Timers.Timer timer;

        public WorkingSetMgr(
            Process targetProcess,
            int proposedMaximum)
        {
            process = targetProcess;
            maximumWorkingSet = proposedMaximum;
            // The first cap is applied at once on the constructing thread, before any timer
            // exists.
            ReduceWorkingSet();
        }

        public WorkingSetMgr(int proposedMaximum)
            : this(Process.GetCurrentProcess(), proposedMaximum)
        {
        }

        private void OnTick(
            object sender,
            ElapsedEventArgs e)
        {
            lock (syncRoot)
            {
                // Run only if you've finished the last one
                if (null == workerThread || 0 < ((int)workerThread.ThreadState & (int)(System.Threading.ThreadState.Stopped | System.Threading.ThreadState.Unstarted)))
                {
                    // ThreadState is a flag set, so the mask test passes only when the Stopped or
                    // Unstarted bit is on; a worker that is still running makes the tick do
                    // nothing.
                    workerThread = new Thread(new ThreadStart(ReduceWorkingSet));
                    workerThread.Priority = ThreadPriority.BelowNormal;
                    workerThread.IsBackground = true;
                    workerThread.Start();
                }
            }
        }

        /// <summary>
        /// The interval in milliseconds between calls to ReduceWorkingSet.
        /// </summary>
        public double Interval
        {
            get
            {
                // The getter refreshes the cached value from the timer, so it reports the timer's
                // current interval while one exists.
                if (null != timer &&
                    interval != timer.Interval)
                {
                    interval = timer.Interval;
                }

                return interval;
            }
            set
            {
                interval = value;
                // Before Start only the field changes, and Start later copies it into the new
                // timer.
                if (null != timer &&
                    interval != timer.Interval)
                {
                    timer.Interval = value;
                }
            }
        }

        /// <summary>
        /// Sets the targeted process's MaximuimWorkingSet value.
        /// </summary>
        public void ReduceWorkingSet()
        {
            try {

                if (null != process &&
                    !process.HasExited)
                {
                    // sometimes the max is too low to let it grow on start-up
                    if (maximumWorkingSet < (int)process.MinWorkingSet)
                    {
                        // The raised value is stored in the field and persists, e.g. a proposed
                        // 100000 with MinWorkingSet 204800 becomes 204801 for this and every later
                        // call.
                        maximumWorkingSet = (int)process.MinWorkingSet + 1;
                    }

                    process.MaxWorkingSet = (IntPtr)maximumWorkingSet;
                }

            }
            catch (PlatformNotSupportedException ex)
            {
                IsApp.WriteInformation(ex.Message, Constants.importantInformation, fad);
            }
            catch (NotSupportedException ex)
            {
                IsApp.WriteInformation(ex.Message, Constants.importantInformation, fad);
            }
            catch (InvalidOperationException ex)
            {
                IsApp.WriteInformation(ex.Message, Constants.importantInformation, fad);
            }
            catch (Exception ex)
            {
                // Every branch logs just the message with the same severity, so the exception type
                // is lost.
                IsApp.WriteInformation(ex.Message, Constants.importantInformation, fad);
            }
        }

        /// <summary>
        /// Starts calling ReduceWorkingSet on a regular basis.
        /// </summary>
        public void Start()
        {
            // Stopping first keeps two timers from firing OnTick for one instance.
            Stop();
            timer = new System.Timers.Timer();
            timer.Interval = interval;
            timer.Elapsed +=
                new ElapsedEventHandler(OnTick);
            timer.Start();
            timer.AutoReset = true;
        }

        /// <summary>
        /// Stops reducing the working set.
        /// </summary>
        public void Stop()
        {
            if (null != timer)
            {
                timer.Stop();
                // A worker thread already started is not interrupted and finishes on its own.
                timer = null;
            }
        }
    }
}
