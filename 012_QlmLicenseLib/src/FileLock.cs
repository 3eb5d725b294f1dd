using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using QlmAspService;

/// <summary>
/// Cross-process lock held by a file at the given path; disposing deletes that file whatever its
/// content.
/// </summary>
internal class FileLock : IDisposable
{
    private const string FILE_NAME = "LockFile";
    private string _lockFilePath;
    private string _requestId;
    internal enum LockStatus { Absent, Stale, Active };
    private int _timeout = 60000; // 60 seconds
    private int _delayBetweenRetry = 50; // 50ms
    private int _totalDelay = 0;
    private int _numberOfLines = 10; // max number of write attempts before failing with an exception
    /// <summary>
    /// Static, so construction is serialized only among instances in this process; other processes
    /// are excluded only by the file itself.
    /// </summary>
    private static readonly object _lockObj = new object();

    public FileLock(string directoryPath, string requestId)
    {
        lock (_lockObj)
        {
            // The directory path argument is used as the full lock file path; FILE_NAME is not
            // appended.
            _lockFilePath = directoryPath;
            _requestId = requestId;
            var currentStatus = GetLockStatus();

            if (currentStatus == LockStatus.Absent)
            {
                int nbRetry = 0;
                // Writing is retried every 50 ms; after 12 failed writes the constructor logs and
                // throws.
                while (!WriteIDToFile(requestId))
                {
                    // Guardian exception
                    if (nbRetry > _numberOfLines)
                    {
                        EventLogger.Log(EventLogEntryType.Error, 195, StringTable.Resolve(106535), StringTable.Resolve(106526) + directoryPath);
                        throw new Exception(FileLockText.GetLockError() + directoryPath);
                    }

                    nbRetry++;
                    Thread.Sleep(_delayBetweenRetry);
                }
            }
            else if (currentStatus == LockStatus.Active)
            {
                EventLogger.Log(EventLogEntryType.Error, 200, StringTable.Resolve(106535), StringTable.Resolve(106600) + directoryPath);
                throw new Exception(FileLockText.GetLockError() + directoryPath);
            }
        }
    }

    public void Dispose()
    {
        File.Delete(_lockFilePath);
    }

    /// <summary>
    /// Check the lock file and wait until a lock held by another request is released or has expired
    /// </summary>
    /// <returns>The state of the lock file</returns>
    private LockStatus GetLockStatus()
    {
        string[] tmp;
        string ID;
        bool comparison_result;
        // Starts as Active so that any unexpected exception below makes the constructor throw.
        LockStatus result = LockStatus.Active;
        char[] separators = new char[] { '@' };

        try
        {
            if (File.Exists(_lockFilePath))
            {
                EventLogger.Log(EventLogEntryType.Warning, 155, StringTable.Resolve(107360), StringTable.Resolve(107333) + _lockFilePath);
                try
                {
                    using (StreamReader sr = new StreamReader(_lockFilePath))
                    {
                        string content = sr.ReadToEnd();
                        tmp = content.Split(separators);
                        // Only the text before the first '@' is compared, case-insensitively, with
                        // the request ID.
                        ID = tmp[0];
                        comparison_result = string.Compare(ID, _requestId, true) == 0;
                        if (comparison_result)
                        {
                            EventLogger.Log(EventLogEntryType.Warning, 160, StringTable.Resolve(107360), StringTable.Resolve(114011) + _lockFilePath + ID);
                            return LockStatus.Stale;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An unreadable file is treated as held by another request and falls through
                    // to the wait loop.
                    EventLogger.Log(EventLogEntryType.Error, 165, StringTable.Resolve(107360), StringTable.Resolve(114085) + _lockFilePath + ex.ToString());
                }
            }
            else
            {
                EventLogger.Log(EventLogEntryType.Information, 170, StringTable.Resolve(107360), StringTable.Resolve(110877) + _lockFilePath);
                return LockStatus.Absent;
            }

            // another request holds the lock; wait until it is released or has expired
            while (File.Exists(_lockFilePath))
            {
                // _totalDelay is an instance field, so the 60 s timeout counts all waiting done by
                // this instance, in 50 ms steps.
                if (_totalDelay > _timeout)
                {
                    try
                    {
                        // Remove the lock file that expired
                        EventLogger.Log(EventLogEntryType.Information, 175, StringTable.Resolve(107360), StringTable.Resolve(110973) + _lockFilePath);
                        // Once expired, the file is deleted; if that fails the lock is refused as
                        // held.
                        File.Delete(_lockFilePath);
                    }
                    catch (Exception ex)
                    {
                        EventLogger.Log(EventLogEntryType.Warning, 180, StringTable.Resolve(107360), StringTable.Resolve(110933) + _lockFilePath + ex.ToString());
                        throw;
                    }
                }

                _totalDelay += _delayBetweenRetry;
                Thread.Sleep(_delayBetweenRetry);
            }

            // Absent here means another owner's file cleared; the caller then writes its own ID.
            result = LockStatus.Absent;
        }
        catch (Exception ex)
        {
            EventLogger.Log(EventLogEntryType.Error, 185, StringTable.Resolve(107360), StringTable.Resolve(111010) + _lockFilePath + ex.ToString());
        }
        return result;
    }

    /// <summary>
    /// Write the request ID and the current date to the lock file
    /// </summary>
    /// <returns>True if the file was written, false if else</returns>
    private bool WriteIDToFile(string requestId)
    {
        bool result = false;

        try
        {
            // Fails if the file exists, so a process that wrote it between the existence check and
            // this write keeps its lock.
            using (StreamWriter sw = new StreamWriter(new FileStream(_lockFilePath, FileMode.CreateNew, FileAccess.Write)))
            {
                DateTime now = DateTime.Now;
                sw.Write(StringTable.Resolve(117999), requestId, now.ToString());
            }
            result = true;
        }
        catch (Exception ex)
        {
            EventLogger.Log(EventLogEntryType.Information, 190, StringTable.Resolve(117969), StringTable.Resolve(117279) + _lockFilePath + requestId + ex.ToString());
        }
        return result;
    }
}
