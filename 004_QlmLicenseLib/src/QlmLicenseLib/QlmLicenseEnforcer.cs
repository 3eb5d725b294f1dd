/*
 * Coordinates exclusive access between processes or machines through a lock file whose first line
 * names the owning node. Construction acquires the lock; disposal releases it by deleting the
 * file. Acquisition has two stages inside a static monitor. Lock decides whether the path is free,
 * already this node's, or unknown. It waits out a foreign file and deletes it after roughly 60
 * seconds. WriteLockFile then creates the file with CreateNew, so two writers cannot both succeed.
 * XmlDataValue is a plain triple of tag, attribute and value strings.
 */
using System;
using System.IO;
using System.Threading;

namespace QlmLicenseLib
{
    internal class LockFile  : IDisposable
{
    private enum LockStatus
    {
        Unlocked,
        Locked,
        Busy
    };

    private const string mySource = "LockFile";

    /// <summary>
    /// Returns normally only when the file is held by this node, either newly written or found
    /// already naming it; otherwise it throws after logging.
    /// </summary>
    public LockFile(string lockFile, string nodeName)
    {
        m_lockFile = lockFile;
        m_nodeName = nodeName;

        lock (lockObject)
        {
            // lock our lock file
            LockStatus lockStatus = Lock();

            if (lockStatus == LockStatus.Unlocked)
            {
                // Each failed CreateNew is retried after 50 ms. The check throws when lockAttempt
                // reaches 11, which is after twelve failed writes.
                for (int lockAttempt = 0; !WriteLockFile(nodeName); lockAttempt++)
                {
                    if (lockAttempt > MAX_LOCK_ATTEMPTS)
                    {
                        // could not lock so log an error and throw an exception
                        QlmLicense.LogEvent(1, 195, mySource, string.Format("Error on LockFile constructor - Unable to lock file\n Lock file = {0}", lockFile));
                        throw new Exception(string.Format(Resources.Res_Floating_CouldNotLock, lockFile));
                    }

                    Thread.Sleep(RETRY_INTERVAL);
                }
            }
            else if (lockStatus == LockStatus.Busy)
            {
                // could not lock so log an error and throw an exception
                QlmLicense.LogEvent(1, 200, mySource, string.Format("Error on LockFile constructor - Unable to lock file\n Lock file = {0}", lockFile));
                throw new Exception(string.Format(Resources.Res_Floating_CouldNotLock, lockFile));
            }
        }
    }

    /// <summary>
    /// Deletes the path whether or not this instance wrote it. File.Delete does nothing when the
    /// file is already absent.
    /// </summary>
    public void Dispose()
    {
        File.Delete(m_lockFile);
    }

    private LockStatus Lock()
    {
        // Stays Busy unless the method reaches its end or returns early, so any exception caught
        // by the outer handler yields Busy.
        LockStatus retVal = LockStatus.Busy;

        try
        {
            if (File.Exists(m_lockFile))
            {
                QlmLicense.LogEvent(2, 155, mySource, string.Format("Existing lock file have been found\n Lock file = {0}", m_lockFile));

                try
                {
                    using (StreamReader r = new StreamReader(m_lockFile))
                    {
                        // A file with no lines makes ReadLine return null, and the resulting
                        // exception is logged below. The file is then treated as foreign and
                        // waited on. Names are compared ignoring case.
                        string nodeName = r.ReadLine().Split('@')[0];
                        if (string.Compare(nodeName, m_nodeName, true) == 0)
                        {
                            QlmLicense.LogEvent(2, 160, mySource, string.Format("Lock file is mine - deleting file\n Lock file = {0}\n Node = {1}", m_lockFile, nodeName));
                            // The file is left in place and reused as this node's lock.
                            return LockStatus.Locked;
                        }
                    }
                }
                catch (Exception e)
                {
                    QlmLicense.LogEvent(1, 165, mySource, string.Format("Failed to read the lockfile\n Lock file = {0}\n Error {1}", m_lockFile, e.Message));
                }

            }
            else
            {
                QlmLicense.LogEvent(4, 170, mySource, string.Format("Existing lock file was not found\n Lock file = {0}", m_lockFile));
                return LockStatus.Unlocked;
            }

            // if the file is still there in 60 seconds, we need to delete it
            while (File.Exists(m_lockFile))
            {
                // m_inRetry counts milliseconds waited. It passes 60000 after about 1200 sleeps of
                // 50 ms, and from then on deletion is attempted on every pass.
                if (m_inRetry > MAX_RETRIES)
                {
                    try
                    {
                        QlmLicense.LogEvent(4, 175, mySource, string.Format("Existing lockfile has been locked by an operator for 60 seconds and will be deleted\n Lock file = {0}", m_lockFile));
                        File.Delete(m_lockFile);
                    }
                    catch (Exception e)
                    {
                        QlmLicense.LogEvent(2, 180, mySource, string.Format("Unable to remove an existing lockfile\n Lock file = {0}\n Error = {1}", m_lockFile, e.Message));
                    }
                }

                // increment the retry count
                m_inRetry = m_inRetry + RETRY_INTERVAL;

                // wait a bit before trying again
                Thread.Sleep(RETRY_INTERVAL);
            }

            // The file vanished, either released by its holder or removed by the forced deletion
            // above.
            retVal = LockStatus.Unlocked;
        }
        catch (Exception e) 
        {
            QlmLicense.LogEvent(1, 185, mySource, string.Format("Unable to check for an existing lockfile\n Lock file = {0}\n Error = {1}", m_lockFile, e.Message));
        }

        return retVal;
    }

    private bool WriteLockFile(string nodeName)
    {
        bool retVal = false;
        try
        {
            // FileMode.CreateNew fails if the file exists, so the existence check and creation
            // happen as one step. A writer that loses the race lands in the catch and returns
            // false.
            using (StreamWriter w = new StreamWriter(new FileStream(m_lockFile, FileMode.CreateNew, FileAccess.Write, FileShare.None)))
            {
                // The node@timestamp layout is what Lock splits on '@' to find the owner.
                w.WriteLine("{0}@{1}", nodeName, DateTime.Now.ToString());
            }

            retVal = true;
        }
        catch (Exception e)
        {
            QlmLicense.LogEvent(4, 190, mySource, string.Format("Error on LockFile.WriteLockFile()\n Lock file = {0}\n Node Name = {1}\n Error = {2}", m_lockFile, nodeName, e.Message));
        }

        return retVal;
    }

    private string m_lockFile;
    private string m_nodeName;
    /// <summary>
    /// Accumulated milliseconds waited in Lock, starting from zero for each instance.
    /// </summary>
    private int m_inRetry = 0;
    private int MAX_RETRIES = 60000;
    private int RETRY_INTERVAL = 50;
    private int MAX_LOCK_ATTEMPTS = 10;
    /// <summary>
    /// Shared by all instances, so constructors in one process never run Lock and WriteLockFile
    /// concurrently.
    /// </summary>
    private static readonly object lockObject = new object();
}

    internal class XmlDataValue
    {
        public string m_tag = null;

        public string m_attribute = null;

        public string m_value = null;

        public XmlDataValue(string tag, string attribute, string value)
        {
            m_tag = tag;
            m_attribute = attribute;
            m_value = value;
        }
    }

}
