// Members of QlmLicense that the built copy (part 006's pieces) needs and that none of its pieces
// declares: IDisposable, which the class names. Written from the other parts' copies of QlmLicense.
using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        /// <summary>
        /// Releases the timer and the shared log writer once; later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (this.qlmTimer != null)
                {
                    this.qlmTimer.Dispose();
                }
                if (qlmLogWriter != null)
                {
                    try
                    {
                        qlmLogWriter.Dispose();
                    }
                    catch
                    {
                    }
                    qlmLogWriter = null;
                }
                this.disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
