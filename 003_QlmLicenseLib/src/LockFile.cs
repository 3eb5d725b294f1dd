/*
 * Guards a shared resource with a lock file that stores an owner token, and deleting the file in
 * Dispose ends the guard. The constructor holds a process-wide monitor while ReadLockState
 * classifies the file. A missing file counts as Free. A file whose first '@'-separated field
 * matches the token counts as Owned. Any other file is waited on until it disappears or is deleted
 * as stale. Free leads to TryWriteLock attempts, Owned needs no write, and Unknown throws.
 */
using System;
using System.IO;

internal class LockFile : IDisposable {
    private const string ModuleName = "LockFile";
    private string lockFilePath;
    private string ownerToken;
    /// <summary>
    /// waitedMs only grows, so a second wait through the same instance would start from the time
    /// already used.
    /// </summary>
    private int maxWaitMs = 60000;
    private int waitedMs = 0;
    private int retryDelayMs = 50;
    /// <summary>
    /// The check runs before the increment, so 12 writes are tried: the failure seen with attempts
    /// at 11 is the first where 11 &gt; 10 holds, and it throws.
    /// </summary>
    private int maxWriteRetries = 10;

    public LockFile(string path, string token) {
        lockFilePath = path;
        ownerToken = token;
        // SyncRoot is static, so all instances in the process run the check-then-create step one
        // at a time; the finally releases it only if lockTaken was set.
        object syncRoot = SyncRoot;
        bool lockTaken = false;
        try {
            LockAcquirer.kzy(syncRoot, ref lockTaken);
            LockState state = ReadLockState();
            // Owned falls through with no write, leaving the existing file in place.
            if (state == LockState.Free) {
                int attempts = 0;
                // A write fails whenever the file already exists, for example if another process
                // created it after ReadLockState saw none.
                while (!TryWriteLock(token)) {
                    if (attempts > maxWriteRetries) {
                        EventLogger.neb(1, 195, StringTable.jkz(11589), StringFormatter2.jtz("File '{0}' is locked but not by this process.", path));
                        throw ArgumentExceptionFactory.lnv(StringFormatter2.jtz(cvu.qwr(), path));
                    }
                    attempts++;
                    ContextSaver.qsx(retryDelayMs);
                }
            } else if (state == LockState.Unknown) {
                EventLogger.neb(1, 200, StringTable.jkz(11589), StringFormatter2.jtz(StringTable.jkz(11206), path));
                throw ArgumentExceptionFactory.lnv(StringFormatter2.jtz(cvu.qwr(), path));
            }
        } finally {
            if (lockTaken) {
                LockReleaser.lac(syncRoot);
            }
        }
    }

    /// <summary>
    /// Deletes the path whatever state the constructor found, including a file that was already
    /// Owned.
    /// </summary>
    public void Dispose() {
        FileRemover.lor(lockFilePath);
    }

    /// <summary>
    /// Returns Free when the file is absent or has gone away, Owned on a token match, and Unknown
    /// when the outer catch fires.
    /// </summary>
    private LockState ReadLockState() {
        LockState result = LockState.Unknown;
        char[] separators = new char[] {'@'};
        try {
            if (FileChecker.lod(lockFilePath)) {
                EventLogger.neb(2, 155, StringTable.jkz(10735), StringFormatter2.jtz("Trying to open lock file '{0}'.", lockFilePath));
                try {
                    StreamReader reader = new StreamReader(lockFilePath);
                    try {
                        string content = reader.ReadToEnd();
                        // Only the first field is compared; a result of 0 counts as a match.
                        string[] parts = PortalKeyParser.nrx(content, separators);
                        string owner = parts[0];
                        if (CaseInsensitiveMatcher.lkx(owner, ownerToken, true) == 0) {
                            EventLogger.neb(2, 160, StringTable.jkz(10735), MessageFormatter.lhl("File '{0}' is locked by this client with token '{1}'.", lockFilePath, owner));
                            return LockState.Owned;
                        }
                    } finally {
                        if (reader != null) {
                            DisposeHelper.jud(reader);
                        }
                    }
                } catch (Exception ex) {
                    // A read failure is only logged, so it falls through to the wait loop just as
                    // a token mismatch does.
                    EventLogger.neb(1, 165, StringTable.jkz(10735), MessageFormatter.lhl("Opening file '{0}' failed. Error: {1}", lockFilePath, ExceptionFormatter.jwp(ex)));
                }
            } else {
                EventLogger.neb(4, 170, StringTable.jkz(10735), StringFormatter2.jtz("Lock file '{0}' does not exist.", lockFilePath));
                return LockState.Free;
            }
            // Waits for the other holder to delete the file. Once waitedMs passes maxWaitMs (60000
            // ms, about 1200 sleeps of 50 ms), it is deleted as stale; a failed delete ends the wait.
            while (FileChecker.lod(lockFilePath)) {
                // After a successful delete the loop condition fails and the state becomes Free; a
                // rethrown error lands in the outer catch, leaving Unknown.
                if (waitedMs > maxWaitMs) {
                    try {
                        EventLogger.neb(4, 175, StringTable.jkz(10735), StringFormatter2.jtz("Going to try to remove stale lock file '{0}'.", lockFilePath));
                        FileRemover.lor(lockFilePath);
                    } catch (Exception ex) {
                        EventLogger.neb(2, 180, StringTable.jkz(10735), MessageFormatter.lhl("Could not remove stale lock file for '{0}', Error: {1}", lockFilePath, ExceptionFormatter.jwp(ex)));
                        throw;
                    }
                }
                waitedMs += retryDelayMs;
                ContextSaver.qsx(retryDelayMs);
            }
            result = LockState.Free;
        } catch (Exception ex) {
            EventLogger.neb(1, 185, StringTable.jkz(10735), MessageFormatter.lhl("Opening file '{0}' failed. Error: {1}", lockFilePath, ExceptionFormatter.jwp(ex)));
        }
        return result;
    }

    private bool TryWriteLock(string token) {
        bool written = false;
        try {
            // FileMode.CreateNew makes the open fail if the file exists, and FileShare.None keeps
            // others out while writing.
            StreamWriter writer = new StreamWriter(new FileStream(lockFilePath, FileMode.CreateNew, FileAccess.Write, FileShare.None));
            try {
                DateTime now = Clock.laq();
                writer.Write(StringTable.jkz(9398), token, now.ToString());
            } finally {
                if (writer != null) {
                    DisposeHelper.jud(writer);
                }
            }
            written = true;
        } catch (Exception ex) {
            // Errors are logged and reported as false, so the constructor's loop decides whether
            // to retry or give up.
            EventLogger.neb(4, 190, StringTable.jkz(9310), ErrorMessageFormatter.jwv(StringTable.jkz(9297), lockFilePath, token, ExceptionFormatter.jwp(ex)));
        }
        return written;
    }

    private static readonly object SyncRoot = LockFactory.lbg();

    internal enum LockState : int {
        Free = 0,
        Owned = 1,
        Unknown = 2,
    }
}
