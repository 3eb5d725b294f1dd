/*
 * Coordinates work through a lock file whose text, up to the first '@', names the owning node. The
 * constructor asks CheckLockFile for a LockResult while holding the shared static syncRoot. On
 * Acquired it retries WriteLockFile, on Conflict it logs and throws, and on Pending it returns at
 * once because the file already names this node. CheckLockFile polls while another node's file is
 * present, and after timeoutMs it passes the path to the same call that Dispose uses.
 */
using System;
using System.IO;

namespace QlmLicenseLib
{
  internal class LockFileGuard : IDisposable
  {
    public LockFileGuard(string lockFile, string nodeName)
    {
      this.lockFilePath = lockFile;
      this.ownerNode = nodeName;
      object syncObject = LockFileGuard.syncRoot;
      bool lockTaken = false;
      try
      {
        // lockTaken records whether syncRoot was taken, so the finally releases it only in that
        // case.
        InstanceHolder124.tot(syncObject, ref lockTaken);
        LockFileGuard.LockResult result = this.CheckLockFile();
        // Pending matches neither branch, so nothing is written and no error is raised.
        if (result == LockFileGuard.LockResult.Acquired)
        {
          int attempts = 0;
          while (!this.WriteLockFile(nodeName))
          {
            // The test comes after each failed write and before the increment. With maxRetries 10,
            // WriteLockFile is tried 12 times (attempts 0 to 11), with 11 waits of 50 ms, before
            // the throw.
            if (attempts > this.maxRetries)
            {
              QlmLicense.LogEvent(1, 195, StringTable.GetResourceString(15101), MessageFormatter.FormatSingle(StringTable.GetResourceString(8381), lockFile));
              throw ExceptionFactory2.tce(MessageFormatter.FormatSingle(Resources.LocalizedString33, lockFile));
            }
            ++attempts;
            clo.yih(this.retryIntervalMs);
          }
        }
        else if (result == LockFileGuard.LockResult.Conflict)
        {
          QlmLicense.LogEvent(1, 200, StringTable.GetResourceString(15101), MessageFormatter.FormatSingle(StringTable.GetResourceString(10095), lockFile));
          throw ExceptionFactory2.tce(MessageFormatter.FormatSingle(Resources.LocalizedString33, lockFile));
        }
      }
      finally
      {
        if (lockTaken)
          InstanceHolder125.tov(syncObject);
      }
    }

    public void Dispose()
    {
      // No check is made that this guard wrote the file, so a Pending guard also makes this call.
      Holder135.vjo(this.lockFilePath);
    }

    private LockFileGuard.LockResult CheckLockFile()
    {
      // Conflict is returned only when the outer catch fires; every normal path returns Pending or
      // Acquired.
      LockFileGuard.LockResult outcome = LockFileGuard.LockResult.Conflict;
      char[] separator = new char[1] { '@' };
      try
      {
        if (InstanceHolder148.tqp(this.lockFilePath))
        {
          QlmLicense.LogEvent(2, 155, StringTable.GetResourceString(10140), MessageFormatter.FormatSingle(StringTable.GetResourceString(10336), this.lockFilePath));
          try
          {
            StreamReader streamReader = Holder496.wli(this.lockFilePath);
            try
            {
              // A comparison result of 0 means the owner named before '@' is this node.
              string owner = InstanceHolder316.udq(cel.xud(streamReader), separator)[0];
              if (StringComparer3.tew(owner, this.ownerNode, true) == 0)
              {
                QlmLicense.LogEvent(2, 160, StringTable.GetResourceString(10140), StringFormatter.FormatTemplate(StringTable.GetResourceString(21183), this.lockFilePath, owner));
                return LockFileGuard.LockResult.Pending;
              }
            }
            finally
            {
              if (streamReader != null)
                DisposableReleaser.DisposeObject(streamReader);
            }
          }
          catch (Exception ex)
          {
            // A read or parse failure is only logged, and the code goes on to the wait loop as if
            // another node held the file.
            QlmLicense.LogEvent(1, 165, StringTable.GetResourceString(10140), StringFormatter.FormatTemplate(StringTable.GetResourceString(20755), this.lockFilePath, ExceptionFormatter.GetExceptionText(ex)));
          }
        }
        else
        {
          QlmLicense.LogEvent(4, 170, StringTable.GetResourceString(10140), MessageFormatter.FormatSingle(StringTable.GetResourceString(23505), this.lockFilePath));
          return LockFileGuard.LockResult.Acquired;
        }

        while (InstanceHolder148.tqp(this.lockFilePath))
        {
          // elapsedMs is only ever added to and is never reset. With timeoutMs 60000 and 50 ms
          // steps, this branch first runs after 1201 passes (elapsedMs 60050) and repeats on every
          // later pass while the file is still found.
          if (this.elapsedMs > this.timeoutMs)
          {
            try
            {
              QlmLicense.LogEvent(4, 175, StringTable.GetResourceString(10140), MessageFormatter.FormatSingle(StringTable.GetResourceString(23477), this.lockFilePath));
              Holder135.vjo(this.lockFilePath);
            }
            catch (Exception ex)
            {
              QlmLicense.LogEvent(2, 180, StringTable.GetResourceString(10140), StringFormatter.FormatTemplate(StringTable.GetResourceString(23431), this.lockFilePath, ExceptionFormatter.GetExceptionText(ex)));
            }
          }
          this.elapsedMs += this.retryIntervalMs;
          clo.yih(this.retryIntervalMs);
        }
        // Reached once the path check reports false, whether the file went away by itself or after
        // the timeout call.
        outcome = LockFileGuard.LockResult.Acquired;
      }
      catch (Exception ex)
      {
        QlmLicense.LogEvent(1, 185, StringTable.GetResourceString(10140), StringFormatter.FormatTemplate(StringTable.GetResourceString(23250), this.lockFilePath, ExceptionFormatter.GetExceptionText(ex)));
      }
      return outcome;
    }

    private bool WriteLockFile(string nodeName)
    {
      bool flag = false;
      try
      {
        // FileMode.CreateNew throws if the file already exists, so only one writer can create it.
        // That failure becomes false below, and the constructor counts it as a retry.
        StreamWriter streamWriter = new StreamWriter(new FileStream(this.lockFilePath, FileMode.CreateNew, FileAccess.Write, FileShare.None));
        try
        {
          string format = StringTable.GetResourceString(23014);
          DateTime dateTime = InstanceHolder142.tqd();
          cmd.yjl(streamWriter, format, nodeName, InstanceHolder102.tnb(ref dateTime));
        }
        finally
        {
          if (streamWriter != null)
            DisposableReleaser.DisposeObject(streamWriter);
        }
        flag = true;
      }
      catch (Exception ex)
      {
        QlmLicense.LogEvent(4, 190, StringTable.GetResourceString(22963), ArgsFormatter.FormatWithArgs(StringTable.GetResourceString(17394), this.lockFilePath, nodeName, ExceptionFormatter.GetExceptionText(ex)));
      }
      return flag;
    }

    private const string LockFileTag = "LockFile";
    private string lockFilePath;
    private int elapsedMs;
    private string ownerNode;
    /// <summary>
    /// Milliseconds to wait on another node's file before CheckLockFile makes the timeout call.
    /// </summary>
    private int timeoutMs = 60000;
    /// <summary>
    /// Pause between polls and between write retries, and also the amount added to elapsedMs on
    /// each poll.
    /// </summary>
    private int retryIntervalMs = 50;
    private int maxRetries = 10;
    private static readonly object syncRoot = InstanceHolder399.uka();

    private enum LockResult
    {
      Acquired = 0,
      Pending = 1,
      Conflict = 2,
    }
  }
}
