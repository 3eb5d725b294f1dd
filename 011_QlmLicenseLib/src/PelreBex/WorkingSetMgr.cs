/*
 * Periodically passes a target process and a threshold to NativeMethods.SetProcessWorkingSetSize.
 * Start creates an auto-resetting timer whose interval defaults to 10000 ms. Each tick starts a
 * below-normal background thread that runs ReduceWorkingSet. A tick is skipped while the previous
 * thread is still running. Stop drops the timer, and nothing runs until Start is called again.
 */
using System;
using System.IO.IsolatedStorage;
using System.Diagnostics;
using System.Threading;
using System.Timers;

namespace PelreBex
{
    /// <summary>
    /// Summary description for WorkingSetMgr.
    /// </summary>
    public class WorkingSetMgr : System.MarshalByRefObject
    {
        /// <summary>
        /// Gets or sets the Interval in which the working set is reduced.
        /// </summary>
        public double Interval
        {
            get
            {
                // While a timer exists, its interval wins over the stored field, so the getter
                // re-syncs the field first.
                if(_periodTimer != null)
                {
                    if(_interval != _periodTimer.Interval)
                    {
                        _interval = _periodTimer.Interval;
                    }
                }                
                return _interval;
            }
            set
            {
                _interval = value;
                // Before Start the value is only stored; Start applies it to the new timer.
                if(_periodTimer != null)
                {
                    if(_interval != _periodTimer.Interval)
                    {
                        _periodTimer.Interval = value;
                    }
                }
            }
        }
        /// <summary>
        /// Resets the working set to the last state using the threshold that was
        /// set through the classes ctor.
        /// </summary>
        public void ReduceWorkingSet()
        {
            try
            {
                if(_process != null)
                    if(_process.HasExited == false)
                    {
                        // The threshold is raised and kept in the field, so later calls reuse it.
                        // For example, with MinWorkingSet 204800 and threshold 100000, it becomes
                        // 204801.
                        if(_intSetMinThreshold < (int) _process.MinWorkingSet)
                            _intSetMinThreshold = (int) _process.MinWorkingSet + 1;
                
                        NativeMethods.SetProcessWorkingSetSize(_process, _intSetMinThreshold);
                    }

            }
            catch(System.PlatformNotSupportedException ex)
            {
                // Failures are only traced and never rethrown, so a timer tick cannot fail. The
                // trace category depends on the exception type.
                Trace.WriteLine(ex.ToString(),"PluginTraceWarning");
            }
            catch(System.NotSupportedException ex)
            {
                Trace.WriteLine(ex.ToString(),"PluginTraceError");
            }
            catch(System.InvalidOperationException ex)
            {
                Trace.WriteLine(ex.ToString(),"PluginTraceInformation");
            }
            catch(Exception ex)
            {
                Trace.WriteLine(ex.ToString(),"PluginTraceInformation");
            }

        }

        private void TimeInterval(Object source, ElapsedEventArgs e)
        {
            // The lock object is static, so every instance shares it and ticks from separate
            // managers are serialized here.
            lock(_ssyncRoot)
            {
                // A new thread is made only when none exists or the last one has stopped or never
                // started. Ticks that arrive during a running reduction do nothing.
                if ( _targetDescendant == null || ( _targetDescendant.ThreadState & (System.Threading.ThreadState.Stopped | System.Threading.ThreadState.Unstarted)) != 0 )
                {
                    _targetDescendant = new Thread(new ThreadStart(ReduceWorkingSet));
                
                    _targetDescendant.Priority = ThreadPriority.BelowNormal;
                    // A background thread does not keep the process alive at shutdown.
                    _targetDescendant.IsBackground = true;

                    _targetDescendant.Start();
                }
            }

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public WorkingSetMgr(Process targetProcess, int proposedMaximum)
        {
            _process = targetProcess;
            // This value is the threshold ReduceWorkingSet passes on. It may be raised there.
            _intSetMinThreshold = proposedMaximum;
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public WorkingSetMgr(int proposedMaximum) : 
            this(Process.GetCurrentProcess(),proposedMaximum)
        {
        }

        /// <summary>
        /// Starts monitoring the process.
        /// </summary>
        public void Start()
        {
            // Each call stops an earlier timer and makes a fresh one.
            Stop();
            _periodTimer = new System.Timers.Timer();
            _periodTimer.Elapsed  += new ElapsedEventHandler(TimeInterval);
            _periodTimer.AutoReset = true;
            // The timer is enabled before its interval is assigned. On an enabled
            // System.Timers.Timer, setting Interval restarts the countdown with the new value.
            _periodTimer.Enabled = true;
            _periodTimer.Interval = _interval;
        }

        public void Stop()
        {
            if(_periodTimer != null)
            {
                _periodTimer.Stop();
                // With no timer, the Interval getter falls back to the stored field.
                _periodTimer = null;
            }
        }

        const string SZTHIS = "WorkingSetMgr";

        private int        _intSetMinThreshold;
        private Thread     _targetDescendant;
        private Process    _process;
        private System.Timers.Timer _periodTimer;
        private double     _interval=10000; // ms
        private static     object _ssyncRoot = new Object();
    }
}
