/*
 * Background worker whose running work can be killed: OnDoWork records its own thread, and Abort
 * calls Thread.Abort on it. The abort is caught, marked as cancelled and reset, so the worker
 * still completes.
 */
using System.ComponentModel;

namespace QlmUIUtils
{
    public class AbortableBackgroundWorker : BackgroundWorker
    {
        private System.Threading.Thread swt;
        private readonly object swtLock = new object();

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            // Abort called before this point finds null and does nothing.
            swt = System.Threading.Thread.CurrentThread;
            try
            {
                base.OnDoWork(e);
                lock (swtLock) { swt = null; }
            }
            catch (System.Threading.ThreadAbortException)
            {
                e.Cancel = true;  //We must set Cancel property to true!
                // Without this, the abort would rethrow when the catch block ends.
                System.Threading.Thread.ResetAbort();
                lock (swtLock) { swt = null; }
            }
        }

        public void Abort()
        {
            lock (swtLock)
            {
                if (swt != null)
                {
                    swt.Abort();
                    swt = null;
                }
            }
        }
    }
}
