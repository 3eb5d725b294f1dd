/*
 * Holds a cross-node lock as a marker file whose first line names the holding host. The
 * constructor claims it: CheckLockFile waits for another host's file to vanish or go stale, then
 * CreateLockFile makes the file exclusively, retrying on clashes. Dispose deletes the file, so a
 * using block scopes the lock. A static monitor orders claims within one process, while the file's
 * create-new mode settles them between processes. A lock that cannot be taken surfaces as an
 * exception from the constructor.
 */
using System;
using System.IO;
using System.Threading;

using System.Security.AccessControl;
using System.Security.Principal;
using QlmLicenseLib;

class LockFile : IDisposable
{
    private const string MY_NAME = "LockFile";
    string _fileName;
    string _hostName;
    int _timeoutMs = 60000;
    /// <summary>
    /// An instance field that only sums sleeps; it is checked before it grows, so the stale delete
    /// comes on the pass after 1201 sleeps (60050 ms &gt; 60000).
    /// </summary>
    int _timeElapsed = 0;
    int _sleepMs = 50;
    int _maxRetries = 10;
    enum LockStatus { Unlocked, LockedBySameNode, LockedByOther };
    /// <summary>
    /// Static, so it orders claims from every instance in this process; other processes are held
    /// off only by the file itself.
    /// </summary>
    static private readonly object _lockSync = new object();

    public LockFile(string sFileName, string sHostName)
    {
        _fileName = sFileName;
        _hostName = sHostName;
        lock(_lockSync)
        {
            LockStatus eRes = CheckLockFile();
            // A file already held by this host counts as taken, so nothing is written, yet Dispose
            // will still delete that file.
            if (eRes == LockStatus.Unlocked)
            {
                int iRetry = 0;
                // Another process can create the file between the check and this call; CreateNew
                // then fails and the loop tries again.
                while (!CreateLockFile(sHostName))
                {
                    // iRetry is checked before it grows, so the throw comes on the twelfth failed
                    // create, after eleven 50 ms sleeps.
                    if (iRetry > _maxRetries)
                    {
                        QlmLicense.LogEvent(1, 195, MY_NAME, string.Format("Exceeded max retries to create lock file {0}.", sFileName));
                        throw new Exception(string.Format(Resources.ServerBusyPleaseTryAgain, sFileName));
                    }
                    iRetry++;
                    System.Threading.Thread.Sleep(_sleepMs);
                }
            }
            else if (eRes == LockStatus.LockedByOther)
            {
                // CheckLockFile yields this only when one of its steps threw past its inner catch.
                QlmLicense.LogEvent(1, 200, MY_NAME, string.Format("Lock file {0} is locked by another node.", sFileName));
                throw new Exception(string.Format(Resources.ServerBusyPleaseTryAgain, sFileName));
            }
        }
    }
    public void Dispose()
    {
        // Runs whether or not this instance created the file.
        File.Delete(_fileName);
    }
    private LockStatus CheckLockFile()
    {
        // Stays the result only when the outer catch fires.
        LockStatus eResult = LockStatus.LockedByOther;
        char[] cSeperators = { '@' };
        try
        {
            if (File.Exists(_fileName))
            {
                QlmLicense.LogEvent(2, 155, MY_NAME, string.Format("The file {0} is already locked.", _fileName));
                try
                {
                    using (StreamReader sr = new StreamReader(_fileName))
                    {
                        string sLine = sr.ReadLine();
                        // A line with no '@', or an empty file, makes this throw; the inner catch
                        // then treats the file as held by another host and waits.
                        string sHostName = sLine.Substring(0, sLine.LastIndexOfAny(cSeperators));
                        if (string.Compare(sHostName, _hostName, true) == 0)
                        {
                            QlmLicense.LogEvent(2, 160, MY_NAME, string.Format("The file {0} is already locked by the same user {1}.", _fileName, sHostName));
                            return LockStatus.LockedBySameNode;
                        }
                    }
                }
                catch (Exception e)
                {
                    QlmLicense.LogEvent(1, 165, MY_NAME, string.Format("Exception reading file {0}. Error: {1}", _fileName, e.Message));
                }
            }
            else
            {
                QlmLicense.LogEvent(4, 170, MY_NAME, string.Format("The file {0} is not locked.", _fileName));
                return LockStatus.Unlocked;
            }

            // Waits for the holder to release; after 60000 ms the lock counts as stale and is
            // deleted. A stale file that cannot be deleted refuses the lock as busy.
            while (File.Exists(_fileName))
            {
                if (_timeElapsed > _timeoutMs)
                {
                    try
                    {
                        QlmLicense.LogEvent(4, 175, MY_NAME, string.Format("Attempting to delete lock file {0}.", _fileName));
                        File.Delete(_fileName);
                    }
                    catch (Exception e)
                    {
                        QlmLicense.LogEvent(2, 180, MY_NAME, string.Format("Failed to delete lock file {0}. Error: {1}", _fileName, e.Message));
                        throw;
                    }
                }
                _timeElapsed += _sleepMs;
                System.Threading.Thread.Sleep(_sleepMs);
            }
            eResult = LockStatus.Unlocked;
        }
        catch (Exception e)
        {
            QlmLicense.LogEvent(1, 185, MY_NAME, string.Format("Exception checking the lock file {0}. Error: {1}", _fileName, e.Message));
        }

        return eResult;
    }

    private bool CreateLockFile(string sNodeName)
    {
        bool bReturn = false;
        try
        {
            // CreateNew fails if the file exists, so the check and the claim are one step across
            // processes.
            using (StreamWriter sw = new StreamWriter(new FileStream(_fileName, FileMode.CreateNew, FileAccess.Write, FileShare.None)))
            {
                // The host name comes first: CheckLockFile takes all before the last '@' (the time
                // holds none) as the host, so a node name may hold '@'.
                sw.WriteLine("{0}@{1}", sNodeName, DateTime.Now.ToString());
            }
            bReturn = true;
        }
        catch (Exception e)
        {
            // Returning false lets the constructor's loop retry instead of failing at once.
            QlmLicense.LogEvent(4, 190, MY_NAME, string.Format("Failed to create lock file {0} for node {1}. Error: {2}", _fileName, sNodeName, e.Message));
        }

        return bReturn;
    }
}
