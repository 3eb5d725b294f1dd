using System;
using System.IO;
using System.Threading;

namespace QlmLicenseLib
{
    //
    // Purpose: This class is a wrapper for file locks to allow access
    // to resources across processes.
    //
    internal class LockFileHandle : IDisposable
    {
        private const string c_sLockDir = "LockFile";
        private string m_sResourceName = null;
        /// <summary>
        /// The wait for another machine's lock ends by forced deletion once more than this many
        /// milliseconds have been counted in steps of the check interval: 60000 / 50 gives about
        /// 1200 polls.
        /// </summary>
        private int m_StaleAcquireTime = 60000; // Milliseconds.
        private int m_CheckStaleAcquireInterval = 50;
        /// <summary>
        /// Upper bound on write retries; the loop gives up on the first failure after this count is
        /// exceeded, so up to 12 writes are tried, with about 50 ms between them (roughly 0.55 s in
        /// total).
        /// </summary>
        private int m_AcquireTimeout = 10;
        private string m_sMachName = null;
        #region Lock states.
        internal enum LockState
        {
            Released,
            Acquired,
            Conflicted
        };
        #endregion
        /// <summary>
        /// Static, so the monitor serializes lock attempts across all instances in this process
        /// only; other processes and machines are kept apart by the file alone.
        /// </summary>
        private static readonly object g_oLockResource = new object();
        /// <summary>
        /// The accumulated wait is kept per instance and never reset, so it only grows over this
        /// handle's lifetime.
        /// </summary>
        private int m_iCheckStaleAcquireTime = 0;

        //
        // CTOR.
        // Resources are identified by a name.
        // A lock will be put on the resource using that name. An OS file
        // will be created using the resource name as its name and will
        // contain the machine name as content.
        //
        public LockFileHandle(string sResourceName, string sMachName)
        {
            m_sResourceName = sResourceName;
            m_sMachName = sMachName;
            bool bLocked = false;

            try
            {
                // Serialize lock attempts within the process.
                Monitor.Enter(g_oLockResource, ref bLocked);

                // Check the current state of the lock.
                LockState state = TryAcquireLock();

                // If the lock is free, then try to acquire it by writing
                // the lock file.
                if (state == LockState.Released)
                {
                    int c = 0;
                    // Reached only when no file existed or the wait loop saw it disappear; if
                    // another writer creates the file between that check and this write, the
                    // write fails and is retried until the timeout below.
                    while (!TryWriteLock(sMachName))
                    {
                        // Timeout.
                        if (c > m_AcquireTimeout)
                        {
                            DiagnosticLog.Write(1, 195, "Ctor(str,str)",
                                String.Format("Failed to acquire " +
                                "a lock on resource: {0}", sResourceName));
                            throw
                                new Exception(String.Format(
                                "Failed to acquire a lock on " +
                                "resource: {0}", sResourceName)
                                );
                        }

                        ++c;

                        // Failed to acquire, delay (block) and try again.
                        System.Threading.Thread.Sleep
                            (m_CheckStaleAcquireInterval);
                    }
                }
                else if (state == LockState.Conflicted)
                {
                    DiagnosticLog.Write(1, 200, "Ctor(str,str)",
                        String.Format("The resource '{0}' is already " +
                        "locked.", sResourceName));
                    // Conflicted is returned only when checking the lock state throws, and the
                    // constructor treats that as the resource being held.
                    throw
                        new Exception(String.Format(
                        "The resource '{0}' is already locked.", sResourceName)
                        );
                }
            }
            finally
            {
                // Exit Monitor.
                if (bLocked)
                {
                    Monitor.Exit(g_oLockResource);
                }
            }
        }

        //
        // Release a lock.
        //
        public void Dispose()
        {
            // Remove the OS file that represents this lock.
            File.Delete(m_sResourceName);
        }

        //
        // Checks the state of the lock. While another machine holds the
        // lock, waits for it to be released and removes it once the stale
        // time is exceeded.
        //
        private LockState TryAcquireLock()
        {
            // Return value.
            LockState rval = LockState.Conflicted;
            char[] sep = { '@' };

            try
            {
                if (File.Exists(m_sResourceName) == true)
                {
                    DiagnosticLog.Write(2, 155, "TryAcquireLock",
                        String.Format("Lock '{0}' exists.", m_sResourceName));

                    try
                    {
                        // Open the lock file with read.
                        using (StreamReader f = File.OpenText(m_sResourceName))
                        {
                            // Read the machine name from the lock file.
                            string sMach = f.ReadLine().Split(sep)[0];

                            // Check if the existing machine is the current machine.
                            if (String.Compare(sMach, m_sMachName, true) == 0)
                            {
                                // Yes, its the same machine that holds the lock.
                                DiagnosticLog.Write(2, 160, "TryAcquireLock",
                                    String.Format("Lock '{0}', stale, " +
                                    "same machine '{1}', own it.",
                                    m_sResourceName, sMach));
                                // This return leaves the constructor without writing, but Dispose
                                // will still delete the file.
                                return LockState.Acquired;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DiagnosticLog.Write
                            (1, 165, "TryAcquireLock",
                            String.Format("Error checking lock " +
                            "status '{0}', error: {1}", m_sResourceName, ex.ToString()));
                    }

                    // Wait while the lock is held by another machine.
                    while (File.Exists(m_sResourceName))
                    {
                        // Force the release once the stale time is exceeded.
                        if (m_iCheckStaleAcquireTime > m_StaleAcquireTime)
                        {
                            try
                            {
                                DiagnosticLog.Write(4, 175, "TryAcquireLock",
                                    String.Format("Releasing lock '{0}'",
                                    m_sResourceName));

                                // File was stale, release it.
                                File.Delete(m_sResourceName);
                            }
                            catch (Exception ex)
                            {
                                DiagnosticLog.Write(2, 180, "TryAcquireLock",
                                    String.Format("Error releasing the lock " +
                                    "'{0}', error: '{1}'.", m_sResourceName,
                                    ex.ToString()));
                                // A stale lock that cannot be removed ends the wait as a conflict.
                                throw;
                            }
                        }

                        // Stale value holds time in total.
                        m_iCheckStaleAcquireTime += m_CheckStaleAcquireInterval;

                        // Retry.
                        System.Threading.Thread.Sleep(m_CheckStaleAcquireInterval);
                    }

                    rval = LockState.Released;
                }
                else
                {
                    // No lock associated with this resource name.
                    DiagnosticLog.Write(4, 170, "TryAcquireLock",
                        String.Format("Lock '{0}' not found, try " +
                        "to acquire.", m_sResourceName));
                    rval = LockState.Released;
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.Write(1, 185, "TryAcquireLock",
                    String.Format("Failed to acquire " +
                    "lock on resource '{0}', error: {1}", m_sResourceName, ex.ToString()));
            }

            return rval;
        }

        //
        // Writes the machine name and the current time onto the lock file,
        // returns true if it succeeded.
        //
        private bool TryWriteLock(string sMachName)
        {
            // Return value.
            bool rval = false;

            try
            {
                using (StreamWriter f = new StreamWriter(new FileStream(m_sResourceName, FileMode.CreateNew, FileAccess.Write, FileShare.None)))
                {
                    DateTime dtNow = DateTime.Now;
                    // The time uses the local clock and current culture formatting; the reading
                    // side ignores it and uses only the machine name.
                    f.WriteLine("{0}@{1}", sMachName, dtNow.ToString());
                }

                rval = true;
            }
            catch (Exception ex)
            {
                DiagnosticLog.Write(4, 190, "TryWriteLock",
                    String.Format("Failed to write lock '{0}' for " +
                    "machine '{1}', error: {2}", m_sResourceName, sMachName,
                    ex.ToString()));
            }

            return rval;
        }
    }
}
