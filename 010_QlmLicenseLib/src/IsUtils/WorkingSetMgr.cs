/*
 * A timer, started by Start, fires every Interval milliseconds (ten seconds by default), and each
 * tick launches a below-normal-priority background thread running ReduceWorkingSet unless an
 * earlier one is still alive. That method sets the target process's maximum working set to the
 * proposed limit or, if that is lower, to one above the current maximum, and logs any exception
 * instead of throwing. Stop unhooks and disposes the timer. Interval reads and writes through to
 * the live timer when one exists.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Timers;

namespace IsUtils
{
    /// <summary>
    /// 工作集管理器
    /// 及时去释放工作集的页文件
    /// </summary>
    public class WorkingSetMgr : MarshalByRefObject
    {
        const string TAG = "WorkingSetMgr";
        #region fields
        /// <summary>
        /// Working-set cap in bytes; ReduceWorkingSet may raise it after each run.
        /// </summary>
        protected int _proposedMaximum;
        protected Thread _trdReducingWorkingSet;
        protected Process _targetProcess;
        protected System.Timers.Timer _timer;
        /// <summary>
        /// Timer interval in milliseconds: 1000 * 10 = 10000, i.e. ten seconds.
        /// </summary>
        protected double _Interval = 1000 * 10;
        #endregion

        #region interface

        /// <summary>
        /// construction
        /// </summary>
        public WorkingSetMgr(Process targetProcess, int proposedMaximum)
        {
            _targetProcess = targetProcess;
            _proposedMaximum = proposedMaximum;
        }
        public WorkingSetMgr(int proposedMaximum) : this(Process.GetCurrentProcess(), proposedMaximum)
        { }
        /// <summary>
        /// Static, so the check-and-create on ticks is serialized across every instance, not just
        /// this one.
        /// </summary>
        private static object _lockTimerAction = new object();
        /// <summary>
        /// Elapsed runs on thread-pool threads, so ticks can overlap.
        /// </summary>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (_lockTimerAction)
            {
                // ThreadState is a flags enum, hence the mask. A running or sleeping thread makes
                // the tick a no-op, so one manager never runs two reductions at once.
                if (_trdReducingWorkingSet == null || (_trdReducingWorkingSet.ThreadState & (System.Threading.ThreadState.Stopped | System.Threading.ThreadState.Unstarted)) > 0)
                {
                    _trdReducingWorkingSet = new Thread(ReduceWorkingSet);
                    _trdReducingWorkingSet.Priority = ThreadPriority.BelowNormal;
                    _trdReducingWorkingSet.IsBackground = true;
                    _trdReducingWorkingSet.Start();
                }
            }
        }
        public double Interval
        {
            get
            {
                // The getter resyncs from the live timer in case its interval was changed
                // directly.
                if (_timer != null && _Interval != _timer.Interval)
                    _Interval = _timer.Interval;
                return _Interval;
            }
            set
            {
                _Interval = value;
                if (_timer!=null&&_Interval != _timer.Interval)
                    _timer.Interval = value;
            }
        }

        public void ReduceWorkingSet()
        {
            try
            {
                if (_targetProcess != null && !_targetProcess.HasExited)
                {
                    // The limit only ever rises: if the proposal is below the current maximum, it
                    // becomes that maximum plus one, e.g. 200000 against 300000 gives 300001, and
                    // is kept for later ticks while it fits in an int.
                    long current = _targetProcess.MaxWorkingSet.ToInt64();
                    long cap = _proposedMaximum < current ? current + 1 : _proposedMaximum;
                    // Near int.MaxValue the cap no longer fits the field; the field then keeps its
                    // old value, but the larger cap is still applied below.
                    if (cap <= int.MaxValue)
                    {
                        _proposedMaximum = (int)cap;
                    }
                    _targetProcess.MaxWorkingSet = (IntPtr)cap;
                }
            }
            catch (System.PlatformNotSupportedException ex)
            {
                // Each catch passes a different number to the logger (5, 10, 15, 20), so the
                // exception kind can be told apart in the log.
                Log.LogHelper.Write2Win(ex.Message, 5, TAG);
            }
            catch (System.NotSupportedException ex)
            {
                Log.LogHelper.Write2Win(ex.Message, 10, TAG);
            }
            catch (System.InvalidOperationException ex)
            {
                Log.LogHelper.Write2Win(ex.Message, 15, TAG);
            }
            catch (Exception ex)
            {
                Log.LogHelper.Write2Win(ex.Message, 20, TAG);
            }
        }

        public void Start()
        {
            // Each call stops an earlier timer and makes a fresh one.
            Stop();
            _timer = new System.Timers.Timer();
            // Uses any Interval set before Start.
            _timer.Interval = _Interval;
            _timer.Elapsed += new ElapsedEventHandler(_timer_Elapsed);
            _timer.AutoReset = true;
            _timer.Start();
        }
        public void Stop()
        {
            if (_timer != null)
            {
                _timer.Stop();
                // Unhooked before Dispose so no further tick reaches this instance.
                _timer.Elapsed -= _timer_Elapsed;
                _timer.Dispose();
                _timer = null;
            }
        }

        #endregion
    }

}
