/*
 * Guards a path with a lock file whose text is a caller-supplied value, an '@' and a timestamp.
 * The constructor asks LockFile for the state of the file. If the file already carries the same
 * value, the constructor returns at once. If the file is absent or has been waited out, it creates
 * the file, retrying on failure. If the state is Foreign, it throws QLicenseError. Dispose deletes
 * the file, so the instance belongs in a using block around the guarded work.
 */
using QlmLicenseLib;
using QlmLicenseLib.Properties;
using QlmServerUtils;

/// <summary>
/// IDisposable implementation of File Lock
/// </summary>
internal class FileLock : IDisposable
{
    #region [ Constructor / Destructor Implementation ]
    /// <summary>
    /// Creates class instance
    /// </summary>
    /// <param name="FilePath">Target file to lock</param>
    /// <param name="LockValue">String value that is to be entered in the file</param>
    public FileLock(string FilePath, string LockValue)
    {
        _lockFilePath = FilePath;
        _lockValue = LockValue;

        // Constructors in one process run this check-and-create sequence one at a time, and waits
        // inside LockFile hold the monitor, so other instances block too.
        lock (_lock)
        {
            switch (LockFile())
            {
                case LockState.Released:
                    var loop = 0;
                    // Loop counts failed writes and throws once it exceeds retryTotal, so with 10
                    // there are up to 12 attempts with 50 ms sleeps between them.
                    while (!WriteLockFile(LockValue))
                    {
                        if (loop > retryTotal)
                        {
                            Logger.Log(LT.Information, 195, LN.PathLock, string.Format("Maximum retry for file lock exceeded - {0}", FilePath));
                            throw new QLicenseError(string.Format(Resources.UnlockFileErrorFmt, FilePath));
                        }
                        loop++;
                        Thread.Sleep(_lockInterval);
                    }
                    break;
                // Also reached when LockFile caught an error, such as a failed delete of an
                // expired file.
                case LockState.Foreign:
                    Logger.Log(LT.Information, 200, LN.PathLock, string.Format("Duplicate key - {0}", FilePath));
                    throw new QLicenseError(string.Format(Resources.UnlockFileErrorFmt, FilePath));
                case LockState.Owned:
                    // The file already carries this value, so nothing is written, though Dispose
                    // will still delete it.
                    return;
            }
        }
    }
    #endregion [ Constructor / Destructor Implementation ]

    #region [ IDisposable Implementation ]
    /// <summary>
    /// Implements IDisposable
    /// </summary>
    public void Dispose()
    {
        File.Delete(_lockFilePath);
    }
    #endregion [ IDisposable Implementation ]

    #region [ Private Implementation ]
    /// <summary>
    /// Determine whether the lock file is owned by this lock value or wait until it is released
    /// </summary>
    /// <returns>State of the lock file</returns>
    private LockState LockFile()
    {
        LockState success = LockState.Foreign;

        var lines = new[] { '@' };

        try
        {
            if (File.Exists(_lockFilePath))
            {
                Logger.Log(LT.Debug, 155, LN.PathLock, string.Format("Opening lock file - {0}", _lockFilePath));
                try
                {
                    using var reader = File.OpenText(_lockFilePath);
                    var line = reader.ReadToEnd();

                    var parts = line.Split(lines);
                    var value = parts[0];
                    // Only the text before the first '@' is compared, ignoring case; for example
                    // "ABC@..." matches a lock value of "abc".
                    var owned = string.Compare(value, _lockValue, true) == 0;
                    if (owned)
                    {
                        Logger.Log(LT.Debug, 160, LN.PathLock, string.Format("{0}key ({1}): is not unique", _lockFilePath, value));
                        return LockState.Owned;
                    }
                }
                catch (Exception ex)
                {
                    // A read failure is not fatal; the file is then treated as held by another
                    // owner and waited on below.
                    Logger.Log(LT.Information, 165, LN.PathLock, string.Format("{0} Error:{1}", _lockFilePath, ex.Message));
                }
            }
            else
            {
                Logger.Log(LT.Warning, 170, LN.PathLock, string.Format("{0} file not found", _lockFilePath));
                return LockState.Released;
            }

            // Polls every _lockInterval ms until the holder deletes the file; after _lockExpiry ms
            // of waiting (60000 / 50 = 1200 polls) the file is deleted here as stale.
            while (File.Exists(_lockFilePath))
            {
                if (_lockElapsed > _lockExpiry)
                {
                    try
                    {
                        Logger.Log(LT.Warning, 175, LN.PathLock, string.Format("{0} lock on path expired", _lockFilePath));
                        File.Delete(_lockFilePath);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(LT.Debug, 180, LN.PathLock, string.Format("{0} Error:{1}", _lockFilePath, ex.Message));
                        // The rethrow lands in the outer catch, so the method returns Foreign.
                        throw;
                    }
                }

                _lockElapsed += _lockInterval;
                Thread.Sleep(_lockInterval);
            }

            success = LockState.Released;
        }
        catch (Exception ex)
        {
            Logger.Log(LT.Information, 185, LN.PathLock, string.Format("{0} Error:{1}", _lockFilePath, ex.Message));
        }

        return success;
    }

    /// <summary>
    /// Writes the file lock with the hashlock value for identification. 
    /// </summary>
    /// <param name="LockValue">Hashlock value presented to the holder of this lock</param>
    private bool WriteLockFile(string LockValue)
    {
        bool success = false;
        try
        {
            // CreateNew fails if the file exists, so a file created elsewhere since the check
            // makes this return false and the constructor retries.
            using (var writer = new StreamWriter(new FileStream(_lockFilePath, FileMode.CreateNew, FileAccess.Write)))
            {
                writer.WriteLine("{0}@{1}", LockValue, DateTime.Now.ToString());
            }
            success = true;
        }
        catch (Exception ex)
        {
            Logger.Log(LT.Warning, 190, LN.PathLock, string.Format("{0} {1} Error:{2}", _lockFilePath, LockValue, ex.Message));
        }
        return success;
    }
    #endregion [ Private Implementation ]

    #region [ Private Fields]
    private string _lockFilePath;
    private string _lockValue;
    /// <summary>
    /// Timing values are in milliseconds; _lockElapsed belongs to the instance and is never reset.
    /// </summary>
    private int _lockExpiry = 60000;
    private int _lockElapsed;
    private int _lockInterval = 50;
    private int retryTotal = 10;
    private static readonly object _lock = new();
    #endregion [ Private Fields]

    /// <summary>
    /// Released means the file may be created, Owned means it carries this value, Foreign means the
    /// state could not be settled.
    /// </summary>
    internal enum LockState
    {
        Released,
        Owned,
        Foreign
    }
}
