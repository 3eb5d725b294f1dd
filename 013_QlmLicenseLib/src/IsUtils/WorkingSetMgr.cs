/*
 * Periodically caps a process's maximum working set. Start creates a repeating timer. Each tick,
 * under a lock shared by all instances, starts a below-normal-priority background thread that runs
 * ReduceWorkingSet, but only when no earlier worker exists or the earlier one has stopped or never
 * started. ReduceWorkingSet converts the megabyte limit to bytes, keeps it above the process's
 * minimum working set, assigns it to MaxWorkingSet and logs any failure. Interval keeps the tick
 * period in step with a live timer. Stop halts the timer and drops it, so a later Start builds a
 * fresh one.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Timers;

namespace IsUtils;

public class WorkingSetMgr : MarshalByRefObject
{
    private int maximumWorkingSetInMB;
    /// <summary>
    /// Static, so one lock is shared by every instance and ticks from any instance are serialized
    /// while the worker thread is checked and started.
    /// </summary>
    private static object timerLocker = new object();
    private Thread wsmThread;
    private Process process;
    private System.Timers.Timer timer;
    private const string useThisInstead = "WorkingSetMgr";
    /// <summary>
    /// Tick period in milliseconds, by default 10000 (ten seconds); Start copies it into each new
    /// timer.
    /// </summary>
    private double interval = 10000.0;

    public WorkingSetMgr(Process targetProcess, int proposedMaximum)
    {
        this.process = targetProcess;
        this.maximumWorkingSetInMB = proposedMaximum;
        ProcessWatcher.Watch(this);
    }

    /// <summary>
    /// Targets the current process with the given limit in megabytes.
    /// </summary>
    public WorkingSetMgr(int proposedMaximum)
      : this(Process.GetCurrentProcess(), proposedMaximum)
    {
    }

    private void OnTimerElapsed(object sender, ElapsedEventArgs e)
    {
        object obj = WorkingSetMgr.timerLocker;
        bool lockTaken = false;
        try
        {
            Monitor.Enter(obj, ref lockTaken);
            int num;
            if (this.wsmThread != null)
            {
                num = 0;
            }
            else
            {
                num = 1;
            }
            // num is 1 when no worker has been created yet. A new worker starts then, or when the
            // previous one is Stopped or Unstarted, so a slow reduction is never overlapped by a
            // second thread.
            if (num != 0 || (this.wsmThread.ThreadState & (System.Threading.ThreadState.Stopped | System.Threading.ThreadState.Unstarted)) != 0)
            {
                this.wsmThread = new Thread(new ThreadStart(this.ReduceWorkingSet));
                this.wsmThread.IsBackground = true;
                this.wsmThread.Priority = ThreadPriority.BelowNormal;
                this.wsmThread.Start();
            }
        }
        finally
        {
            int num;
            if (lockTaken)
            {
                num = 0;
            }
            else
            {
                num = 1;
            }
            if (num == 0)
            {
                Monitor.Exit(obj);
            }
        }
    }

    public double Interval
    {
        get
        {
            int num;
            if (this.timer != null)
            {
                num = 0;
            }
            else
            {
                num = 1;
            }
            // Refreshes the cached value from a live timer so the getter reports the period
            // actually in use.
            if (num == 0 && this.interval != this.timer.Interval)
            {
                this.interval = this.timer.Interval;
            }
            return this.interval;
        }
        set
        {
            this.interval = value;
            int num;
            if (this.timer != null)
            {
                num = 0;
            }
            else
            {
                num = 1;
            }
            // With no timer the value is only stored, and it takes effect at the next Start; an
            // unchanged value leaves the timer untouched.
            if (num != 0 || this.interval == this.timer.Interval)
                return;
            this.timer.Interval = value;
        }
    }

    public void ReduceWorkingSet()
    {
        try
        {
            if (this.process == null || this.process.HasExited)
                return;
            // Example: a limit of 64 gives 64 * 1024 * 1024 = 67,108,864 bytes. If MinWorkingSet
            // were larger, the limit becomes MinWorkingSet + 1 so the maximum stays above the
            // minimum.
            long maximumBytes = (long)this.maximumWorkingSetInMB * 1024L * 1024L;
            if (maximumBytes < (long)this.process.MinWorkingSet)
            {
                maximumBytes = (long)this.process.MinWorkingSet + 1;
            }
            this.process.MaxWorkingSet = (IntPtr)maximumBytes;
        }
        catch (PlatformNotSupportedException ex)
        {
            Logger.Log(ExceptionFormatter.Format(ex), 5, "Change the maximum number of working set kilobytes used by the process.");
        }
        catch (NotSupportedException ex)
        {
            Logger.Log(ExceptionFormatter.Format(ex), 10, "Change the maximum number of working set kilobytes used by the process.");
        }
        catch (InvalidOperationException ex)
        {
            Logger.Log(ExceptionFormatter.Format(ex), 15, "Change the maximum number of working set kilobytes used by the process.");
        }
        catch (Exception ex)
        {
            // Any other exception is logged here too, so none escapes the background worker
            // thread.
            Logger.Log(ExceptionFormatter.Format(ex), 20, "Change the maximum number of working set kilobytes used by the process.");
        }
    }

    /// <summary>
    /// Calling Start again stops and replaces the existing timer.
    /// </summary>
    public void Start()
    {
        if (this.timer != null)
        {
            this.timer.Stop();
            this.timer.Dispose();
        }
        this.timer = new System.Timers.Timer();
        // AutoReset keeps the ticks repeating until Stop, and each tick raises OnTimerElapsed on a
        // thread-pool thread.
        this.timer.AutoReset = true;
        this.timer.Interval = this.interval;
        this.timer.Elapsed += new ElapsedEventHandler(this.OnTimerElapsed);
        this.timer.Start();
    }

    public void Stop()
    {
        int num;
        if (this.timer != null)
        {
            num = 0;
        }
        else
        {
            num = 1;
        }
        if (num != 0)
            return;
        this.timer.Stop();
        // After the reference is cleared, the Interval getter returns the stored value and Start
        // creates a new timer.
        this.timer = (System.Timers.Timer)null;
    }
}
