/*
 * Guards a shared file with a lock file whose first word is the owner's node name, followed by a
 * timestamp. The constructor is serialized within the process by a static monitor. It first calls
 * Lock() to wait until another owner's file disappears or times out, then calls Lock(nodeName) to
 * create the file exclusively, retrying briefly. If the file already names this node, construction
 * ends without writing. Dispose deletes the lock file, so a using block releases the lock at its
 * end.
 */
using System;
using System.IO;
using System.Threading;

namespace QlmLicenseLib
{
    class FileLock : IDisposable
    {
        private const string LogSource  = "LockFile";
        /// <summary>
        /// Static, so it serializes attempts across all instances in this process; other processes
        /// are kept out only by the exclusive file creation.
        /// </summary>
        private static readonly object syncRoot  = new object();
        private string lockFilePath;
        private readonly int lockTimeout;
        /// <summary>
        /// Grows by sleepInterval on each wait and is never reset; Lock() compares it with
        /// lockTimeout.
        /// </summary>
        private int waitedTime;
        private readonly int sleepInterval;
        private readonly int maxRetries;
        /// <summary>
        /// Held makes the constructor throw; Stale (the file already names this owner) makes it
        /// return without writing a file.
        /// </summary>
        private enum LockResult
        {
            Acquired,
            Stale,
            Held
        }
        private string ownerName;
        public FileLock(string lockFile, string nodeName)
        {
            // All times are milliseconds. The forced delete comes on the 27th check, after 26
            // sleeps of 80 ms (2080 > 2000).
            lockTimeout = 2000;
            sleepInterval = 80;
            maxRetries = 10;
            lockFilePath = lockFile;
            ownerName = nodeName;
            lock (syncRoot)
            {
                LockResult result = Lock();
                if (result != LockResult.Acquired)
                {
                    if (result == LockResult.Held)
                    {
                        QlmLicense.LogEvent(1, 145, LogSource, string.Format("Could not lock master. File: {0}.", lockFile));
                        throw new Exception(String.Format(Resources.Res_Floating_CouldNotLock, lockFile));
                    }
                    return;
                }
                // Counts failed attempts; throwing once num > 10 allows 12 CreateNew attempts with
                // 11 sleeps between them.
                int num = 0;
                // Creation can still fail if another process creates the file after Lock() saw it
                // gone, hence the retries.
                while (!Lock(nodeName))
                {
                    if (num > maxRetries)
                    {
                        QlmLicense.LogEvent(1, 661, LogSource, string.Format("Wait until current lock is released. File: {0}", lockFile));
                        throw new Exception(String.Format(Resources.Res_Floating_CouldNotLock, lockFile));
                    }
                    num++;
                    Thread.Sleep(sleepInterval);
                }
            }
        }

        /// <summary>
        /// Deletes the lock.
        /// </summary>
        public void Dispose()
        {
            // Deletes unconditionally, also after a Stale result where this instance wrote
            // nothing.
            File.Delete(lockFilePath);
        }

        /// <summary>
        /// Locks this instance.
        /// </summary>
        private LockResult Lock()
        {
            LockResult result = LockResult.Held;
            char[] array  = { ' ' };

            try
            {
                if (File.Exists(lockFilePath))
                {
                    QlmLicense.LogEvent(4, 56, LogSource, string.Format("Lock file {0}.", lockFilePath));
                    try
                    {
                        using (StreamReader reader = new StreamReader(lockFilePath))
                        {
                            // Only the first space-separated word is compared, matching the name
                            // Lock(nodeName) writes before " locked at". On an empty file ReadLine
                            // returns null, and the resulting exception is logged below before
                            // waiting goes on.
                            string str = reader.ReadLine().Split(array)[0];
                            if (String.Compare(str, ownerName, true) == 0)
                            {
                                QlmLicense.LogEvent(4, 57, LogSource, string.Format("File is currently used by {0}; File: {1}", lockFilePath, str));
                                return LockResult.Stale;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        QlmLicense.LogEvent(1, 51, LogSource, string.Format("LockFile; Failed to open file: {0}. {1}", lockFilePath, ex.Message));
                    }
                    // Waits for the other owner to remove the file; once waitedTime passes
                    // lockTimeout the file is deleted, ending the loop at the next check.
                    while (File.Exists(lockFilePath))
                    {
                        if (waitedTime > lockTimeout)
                        {
                            try
                            {
                                QlmLicense.LogEvent(8, 54, LogSource, string.Format("Lock time out exceeded. {0}", lockFilePath));
                                File.Delete(lockFilePath);
                            }
                            catch (Exception ex)
                            {
                                QlmLicense.LogEvent(4, 702, LogSource, string.Format("Failed to delete lock file {0}; {1}", lockFilePath, ex.Message));
                                // The outer catch leaves result at Held, so the constructor
                                // throws.
                                throw;
                            }
                        }
                        waitedTime += sleepInterval;
                        Thread.Sleep(sleepInterval);
                    }
                    // Acquired here only means the file is gone; the constructor still has to
                    // create it.
                    result = LockResult.Acquired;
                }
                else
                {
                    QlmLicense.LogEvent(8, 52, LogSource, string.Format("Could not lock {0}.", lockFilePath));
                    result = LockResult.Acquired;
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(1, 656, LogSource, string.Format("ERROR locking file {0}; {1}", lockFilePath, ex.Message));
            }
            return result;
        }
        /// <summary>
        /// Locks the specified node name.
        /// </summary>
        /// <param name="nodeName">Name of the node.</param>
        private bool Lock(string nodeName)
        {
            bool result = false;
            try
            {
                // FileMode.CreateNew throws if the file exists, so only one creator succeeds.
                using (StreamWriter writer = new StreamWriter(new FileStream(lockFilePath, FileMode.CreateNew, FileAccess.Write)))
                {
                    writer.WriteLine("{0} locked at {1}", nodeName, DateTime.Now);
                }
                result = true;
            }
            catch (Exception ex)
            {
                // Exceptions, including CreateNew's on an existing file, become false for the
                // constructor's retry loop.
                QlmLicense.LogEvent(8, 1093, "Locking", string.Format("Could not lock {0} for {1}; {2}", lockFilePath, nodeName, ex.Message));
            }
            return result;
        }
    }
}
