/*
 * Guards a path with a lock file whose first '@'-separated field names the owner. The constructor
 * asks TryAcquireLock, which treats a file naming the same owner as already held, and otherwise
 * waits for the file to disappear, deleting it after the timeout. When the path is free,
 * TryWriteToLock creates the file with bounded retries, and the constructor throws if that fails.
 * Disposing the instance deletes the file.
 */
using System;
using System.IO;
using System.Threading;

internal class FileLock : IDisposable
{
    private const string LockFileSignature = "LockFile";

    /// <summary>
    /// Static, so acquisition is serialized among all instances in this process; other processes
    /// are kept apart only by the file itself.
    /// </summary>
    private static readonly object lockAcquisitionLock = new object();
    private string filePath;
    private string owner;
    private int timeoutMilliseconds = 60000;
    /// <summary>
    /// Accumulated across the wait loop and never reset, so it counts the total time this instance
    /// has spent waiting on a foreign lock file.
    /// </summary>
    private int totalWaitTimeElapsedMilliseconds = 0;
    private int checkIntervalMilliseconds = 50;
    private int maxIntervalsToCheck = 10;

    public FileLock(string path, string owner)
    {
        filePath = path;
        this.owner = owner;
        lock (lockAcquisitionLock)
        {
            switch (TryAcquireLock())
            {
                case LockState.Present:
                    // Owner already holds the lock
                    break;

                case LockState.Absent:
                    // Can't get the lock, wait for it
                    int checkNum = 0;
                    // CreateNew can fail if another writer created the file after TryAcquireLock
                    // saw it gone; checkNum reaches 11 > 10 after 12 failed attempts and 11 sleeps
                    // of 50 ms, and then the constructor throws.
                    while (!TryWriteToLock(owner))
                    {
                        if (checkNum > maxIntervalsToCheck)
                        {
                            Logger3.aatx(1, 195, StringTable.uza(16433), string.Format(StringTable.uza(17273), path));
                            throw new Exception(string.Format(dxf.aedb(), path));
                        }
                        checkNum++;
                        Thread.Sleep(checkIntervalMilliseconds);
                    }
                    break;

                // Reached when TryAcquireLock caught an exception, such as a rethrown failure to
                // delete a timed-out lock file.
                case LockState.Indeterminate:
                    Logger3.aatx(1, 200, StringTable.uza(16433), string.Format(StringTable.uza(17421), path));
                    throw new Exception(string.Format(dxf.aedb(), path));
            }
        }
    }

    /// <summary>
    /// Deletes the file whether this instance wrote it or found it already held by the same owner.
    /// </summary>
    public void Dispose()
    {
        // Remove the lockfile
        File.Delete(filePath);
    }

    private LockState TryAcquireLock()
    {
        LockState result = LockState.Indeterminate;
        char[] separators = new char[] { '@' };
        try
        {
            if (File.Exists(filePath))
            {
                Logger3.aatx(2, 155, StringTable.uza(18107), string.Format(StringTable.uza(18082), filePath));
                try
                {
                    using (StreamReader srLockFile = File.OpenText(filePath))
                    {
                        string contents = srLockFile.ReadToEnd();
                        // Only the text before the first '@' is the owner, and the comparison
                        // ignores case. A mismatch falls through to the wait loop below.
                        string[] words = contents.Split(separators);
                        string lockFileOwner = words[0];
                        bool ownerMatches = string.Compare(lockFileOwner, owner, true) == 0;
                        if (ownerMatches)
                        {
                            Logger3.aatx(2, 160, StringTable.uza(18107), string.Format(StringTable.uza(18055), filePath, lockFileOwner));
                            return LockState.Present;
                        }
                    }
                }
                catch (Exception e)
                {
                    // The lockfile must be broken
                    Logger3.aatx(1, 165, StringTable.uza(18107), string.Format(StringTable.uza(20323), filePath, e.Message));
                }
            }
            else
            {
                Logger3.aatx(4, 170, StringTable.uza(18107), string.Format(StringTable.uza(20284), filePath));
                return LockState.Absent;
            }

            while (File.Exists(filePath))
            {
                // Checked before the interval is added, so with 50 ms steps deletion starts once
                // the elapsed time reaches 60050, after 1201 sleeps. The loop then ends when the
                // file is gone.
                if (totalWaitTimeElapsedMilliseconds > timeoutMilliseconds)
                {
                    try
                    {
                        Logger3.aatx(4, 175, StringTable.uza(18107), string.Format(StringTable.uza(20440), filePath));
                        // Remove the lockfile
                        File.Delete(filePath);
                    }
                    catch (Exception deleteEx)
                    {
                        Logger3.aatx(2, 180, StringTable.uza(18107), string.Format(StringTable.uza(20412), filePath, deleteEx.Message));
                        throw;
                    }
                }
                totalWaitTimeElapsedMilliseconds += checkIntervalMilliseconds;
                Thread.Sleep(checkIntervalMilliseconds);
            }
            // Absent here means the file vanished or was removed, not that this instance holds it;
            // the caller still has to create it.
            result = LockState.Absent;
        }
        catch (Exception e)
        {
            Logger3.aatx(1, 185, StringTable.uza(18107), string.Format(StringTable.uza(20080), filePath, e.Message));
        }
        return result;
    }

    private bool TryWriteToLock(string owner)
    {
        bool lockSucceeded = false;
        try
        {
            // Fails if the file exists, so a lock written by someone else in between is kept.
            using (StreamWriter sw = new StreamWriter(new FileStream(filePath, FileMode.CreateNew, FileAccess.Write)))
            {
                DateTime now = DateTime.Now;
                sw.WriteLine(StringTable.uza(29014), owner, now.ToString());
            }
            lockSucceeded = true;
        }
        catch (Exception e)
        {
            Logger3.aatx(4, 190, StringTable.uza(29022), string.Format(StringTable.uza(28997), filePath, owner, e.Message));
        }
        return lockSucceeded;
    }

    internal enum LockState
    {
        Absent = 0,
        Present = 1,
        Indeterminate = 2,
    }
}
