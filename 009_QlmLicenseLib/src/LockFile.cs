/*
 * Guards a shared resource across threads, processes or nodes with a lock file whose first line
 * names its owner before an '@'. The constructor checks the file under a process-wide monitor. A
 * file owned by the same name counts as already held. Another owner's file is waited out, and
 * deleted once the wait time has passed. The file is then created exclusively, with retries.
 * Dispose releases the lock by deleting the file.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using QlmLicenseLib;

class LockFile : IDisposable
{
    const string ID = "LockFile";
    /// <summary>
    /// Static, so it serializes lock attempts only among threads of this process; other processes
    /// are kept out by exclusive file creation.
    /// </summary>
    static readonly object oLock = new object();
    string sFileName;
    /// <summary>
    /// Milliseconds a foreign lock file is tolerated before CheckLock starts deleting it.
    /// </summary>
    int iWaitTime = 60000;
    /// <summary>
    /// Milliseconds between polls in CheckLock and between creation retries in the constructor.
    /// </summary>
    int iRetryTime = 50;
    int iMaxRetries = 10;
    /// <summary>
    /// Milliseconds spent waiting so far; as a field it is never reset, so it accumulates over
    /// CheckLock calls on one instance.
    /// </summary>
    int iElapsed = 0;
    string sNode;
    enum LockState
    {
        Free = 0,
        LockedBySelf = 1,
        LockedByOther = 2,
    }
    /// <summary>
    /// This constructor is accessed directly and throws an exception if needed.
    /// </summary>
    /// <param name="sLockFileName">Lock file name.</param>
    /// <param name="sName">Name of node containing lock.</param>
    public LockFile(string sLockFileName, string sName)
    {
        sFileName = sLockFileName;
        sNode = sName;
        lock (oLock)
        {
            LockState oCheck = CheckLock();
            if (oCheck == LockState.Free)
            {
                int iTry = 0;
                while (!CreateLock(sName))
                {
                    // Attempt k fails with iTry = k-1, so the throw follows the 12th failed
                    // attempt, after 11 sleeps of 50 ms, about 550 ms.
                    if (iTry > iMaxRetries)
                    {
                        QlmLicense.LogEvent(1, 195, ID, String.Format("Exceeded max retries to create lock file {0}.", sLockFileName));
                        throw new Exception(String.Format(Resources.ResFloatingCouldNotLock, sLockFileName));
                    }
                    else
                    {
                        iTry++;
                        Thread.Sleep(iRetryTime);
                    }
                }
            }
            else if (oCheck == LockState.LockedBySelf)
            {
                // Already locked by same node, we're done.
            }
            else
            {
                // Reached only when CheckLock caught an unexpected exception, since its normal
                // paths yield Free or LockedBySelf.
                QlmLicense.LogEvent(1, 200, ID, String.Format("Lock file {0} is locked by another node.", sLockFileName));
                throw new Exception(String.Format(Resources.ResFloatingCouldNotLock, sLockFileName));
            }
        }
    }
    /// <summary>
    /// This method releases the lock made in the constructor.
    /// </summary>
    public void Dispose()
    {
        // Deletes the file whether this instance created it or found it already held under the
        // same node name.
        File.Delete(sFileName);
    }
    /// <summary>
    /// Method checks for the lock file and, if another node holds it, waits until it is gone, deleting it once the wait time has passed.
    /// </summary>
    /// <returns>LockState enum.</returns>
    LockState CheckLock()
    {
        // Stays LockedByOther only if the outer catch fires; every normal path assigns Free or
        // returns LockedBySelf.
        LockState oResult = LockState.LockedByOther;
        char[] oDelimiter = new char[] { '@' };
        try
        {
            if (File.Exists(sFileName))
            {
                QlmLicense.LogEvent(2, 155, ID, String.Format("The file {0} is already locked.", sFileName));
                try
                {
                    using (StreamReader oFile = new StreamReader(sFileName))
                    {
                        // The owner is the text before the first '@', compared case-insensitively;
                        // for an empty file ReadLine returns null, the exception is caught below,
                        // and the wait still runs.
                        string sOwner = oFile.ReadLine().Split(oDelimiter)[0];
                        if (String.Compare(sOwner, sNode, true) == 0)
                        {
                            QlmLicense.LogEvent(2, 160, ID, String.Format("The file {0} is already locked by the same user {1}.", sFileName, sOwner));
                            return LockState.LockedBySelf;
                        }
                    }
                }
                catch (Exception ex)
                {
                    QlmLicense.LogEvent(1, 165, ID, String.Format("Exception reading file {0}. Error: {1}", sFileName, ex.Message));
                }
                // With 50 ms polls, iElapsed exceeds 60000 after 1201 polls, about 60 s; from then
                // on each poll tries to delete the file.
                while (File.Exists(sFileName))
                {
                    if (iElapsed > iWaitTime)
                    {
                        try
                        {
                            QlmLicense.LogEvent(4, 175, ID, String.Format("Attempting to delete lock file {0}.", sFileName));
                            File.Delete(sFileName);
                        }
                        catch (Exception ex)
                        {
                            QlmLicense.LogEvent(2, 180, ID, String.Format("Failed to delete lock file {0}. Error: {1}", sFileName, ex.Message));
                        }
                    }
                    iElapsed += iRetryTime;
                    Thread.Sleep(iRetryTime);
                }
                // Free only means the file was seen gone; another node may recreate it first, in
                // which case CreateLock's CreateNew fails and the constructor retries.
                oResult = LockState.Free;
            }
            else
            {
                QlmLicense.LogEvent(4, 170, ID, String.Format("The file {0} is not locked.", sFileName));
                oResult = LockState.Free;
            }
        }
        catch (Exception ex)
        {
            QlmLicense.LogEvent(1, 185, ID, String.Format("Exception checking the lock file {0}. Error: {1}", sFileName, ex.Message));
        }
        return oResult;
    }
    /// <summary>
    /// Create the lock by writing the sNode@Now to the lock file.
    /// </summary>
    /// <param name="sNode">Node identifier.</param>
    /// <returns>bool result - true if successful, false otherwise (exception's will be thrown by constructor).</returns>
    bool CreateLock(string sNode)
    {
        bool bResult = false;
        try
        {
            // CreateNew throws if the file exists, making creation an atomic test-and-set across
            // processes; FileShare.None blocks other access while writing.
            using (StreamWriter oWriter = new StreamWriter(new FileStream(sFileName, FileMode.CreateNew, FileAccess.Write, FileShare.None)))
            {
                // CheckLock splits this line on '@', so a node name containing '@' is compared
                // only up to that character.
                oWriter.WriteLine("{0}@{1}", sNode, System.DateTime.Now.ToString());
            }
            bResult = true;
        }
        catch (Exception ex)
        {
            QlmLicense.LogEvent(4, 190, ID, String.Format("Failed to create lock file {0} for node {1}. Error: {2}", sFileName, sNode, ex.Message));
        }
        return bResult;
    }
}
