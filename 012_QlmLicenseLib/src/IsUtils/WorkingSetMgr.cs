/*
 * Periodically caps a process's maximum working set. Start creates a timer whose Elapsed handler,
 * under a lock shared by all instances, launches a background, below-normal thread running
 * ReduceWorkingSet. ReduceWorkingSet refreshes the process and sets MaxWorkingSet to the
 * configured maximum, or just above the current working set if that is larger, and logs each
 * exception type with its own code. Stop detaches and disposes the timer. Interval, in
 * milliseconds with a default of 10000, is kept in step with any live timer.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Timers;

namespace IsUtils;

public class WorkingSetMgr : MarshalByRefObject
{
  private const string LogSourceName = "WorkingSetMgr";
  private int maxWorkingSet;
  private static object syncRoot = new();
  private Thread reduceThread;
  private Process process;
  private System.Timers.Timer timer;
  private double interval = 10000;

  public WorkingSetMgr(Process targetProcess, int proposedMaximum)
  {
    process = targetProcess;
    maxWorkingSet = proposedMaximum;
  }

  public WorkingSetMgr(int proposedMaximum)
    : this(IdentifierSource.albf(), proposedMaximum)
  {
  }

  private void OnTimerElapsed(object sender, ElapsedEventArgs e)
  {
    lock (syncRoot)
    {
      // A new worker starts only when there is none or the last one has stopped, so slow
      // reductions never pile up threads across ticks.
      if (reduceThread == null || (reduceThread.ThreadState & (System.Threading.ThreadState.Stopped | System.Threading.ThreadState.Unstarted)) != 0)
      {
        reduceThread = new(ReduceWorkingSet);
        reduceThread.IsBackground = true;
        reduceThread.Priority = ThreadPriority.BelowNormal;
        reduceThread.Start();
      }
    }
  }

  public double Interval
  {
    get
    {
      if (timer != null && interval != timer.Interval)
        interval = timer.Interval;
      return interval;
    }
    set
    {
      interval = value;
      if (timer != null && interval != timer.Interval)
        timer.Interval = value;
    }
  }

  public void ReduceWorkingSet()
  {
    try
    {
      if (process != null && !process.HasExited)
      {
        process.Refresh();
        long current = process.WorkingSet64;
        // The cap never goes below current usage: with maxWorkingSet 50,000,000 and WorkingSet64
        // 80,000,000, cap becomes 80,000,001 and is stored back as the new maximum.
        long cap = maxWorkingSet < current ? current + 1 : maxWorkingSet;
        if (cap <= int.MaxValue)
          maxWorkingSet = (int)cap;
        process.MaxWorkingSet = (IntPtr)cap;
      }
    }
    catch (PlatformNotSupportedException ex)
    {
      LogableException.WriteToLogFile(ex, 5, "WorkingSetMgr");
    }
    catch (NotSupportedException ex)
    {
      LogableException.WriteToLogFile(ex, 10, "WorkingSetMgr");
    }
    catch (InvalidOperationException ex)
    {
      LogableException.WriteToLogFile(ex, 15, "WorkingSetMgr");
    }
    catch (Exception ex)
    {
      LogableException.WriteToLogFile(ex, 20, "WorkingSetMgr");
    }
  }

  public void Start()
  {
    // Stopping first ensures a repeated Start leaves only one timer firing.
    Stop();
    timer = new System.Timers.Timer();
    timer.Enabled = true;
    timer.Interval = interval;
    timer.Elapsed += OnTimerElapsed;
    timer.Start();
  }

  public void Stop()
  {
    if (timer != null)
    {
      timer.Stop();
      timer.Elapsed -= OnTimerElapsed;
      timer.Dispose();
      timer = null;
    }
  }
}
