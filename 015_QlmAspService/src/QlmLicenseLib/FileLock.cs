/*
 * Gives callers a cross-process lock by creating a file that holds a lock string and a timestamp.
 * Dispose deletes that file. The constructor holds a process-wide monitor while it calls
 * CheckLock, which reports the file as absent, owned by the same string, or an error. When the
 * file is absent, the constructor retries TryWriteLock until it succeeds or gives up.
 */
using System;
using System.IO;
using System.Threading;

namespace QlmLicenseLib
{
	internal class FileLock : IDisposable
	{
		internal enum LockState
		{
			Absent = 0, Owned = 1, Error = 2
		}

		private const string LockSource = "LockFile";
		/// <summary>
		/// Because this field is static, every FileLock in the process does its check and create
		/// one at a time; other processes are held off only by the file itself.
		/// </summary>
		private static readonly object SyncRoot = new object();
		private string lockPath, currentLockString;

		private int elapsed;
		private int timeout = 60000, interval = 50, maxRetries = 10;

		public FileLock (string path, string lockString)
		{
			lockPath = path;
			currentLockString = lockString;
			lock (SyncRoot)
			{
				LockState state = CheckLock ();
				// When the state is Owned, the constructor writes nothing and leaves the existing
				// file as it is.
				if (state == LockState.Absent)
				{
					int retries = 0;
					while (!TryWriteLock (lockString))
					{
						// When attempt k fails, retries is k-1 at this check, so the throw comes
						// after the 12th failed attempt and 11 sleeps of 50 ms.
						if (retries > maxRetries)
						{
							QlmLogger.LogMessage (1, 195, LockSource, "QLM Unable to create Lockfile " + path);
							throw new QlmLicenseLib.QlmException ("Exception.001", "The Lock file could not be created." + path);
						}
						retries++;
						Thread.Sleep (interval);
					}
				}
				else if (state == LockState.Error)
				{
					QlmLogger.LogMessage (1, 200, LockSource, "QLM Unable to check the Lockfile " + path);
					throw new QlmLicenseLib.QlmException ("Exception.001", "The Lock file could not be created." + path);
				}
			}
		}

		/// <summary>
		/// The file is deleted even when the constructor found it Owned and did not create it.
		/// </summary>
		public void Dispose ()
		{
			File.Delete (lockPath);
		}

		/// <summary>
		/// Owned means the text before the first '@' matches the current lock string, ignoring
		/// case. Error means an exception escaped, including a failed stale delete that is rethrown
		/// below.
		/// </summary>
		private LockState CheckLock ()
		{
			LockState lockCheck = LockState.Error;

			try
			{
				if (File.Exists (lockPath))
				{
					QlmLogger.LogMessage (2, 155, LockSource, "QLM Lockfile does not exist " + lockPath);
					try
					{
						using (var sr = new StreamReader (lockPath))
						{
							String line = sr.ReadToEnd ().Split ('@') [0];
							if (0 == string.Compare (line, currentLockString, true))
							{
								QlmLogger.LogMessage (2, 160, LockSource, "QLM Trying to lock with the same lock string " + lockPath + " lockstring=" + line);
								return LockState.Owned;
							}
						}
					}
					catch (Exception E)
					{
						QlmLogger.LogMessage (1, 165, LockSource, "QLM An error occurred while testing validity of the lockfile " + lockPath + ". The error reported is " + E.ToString ());
					}

					// Waits until the file is gone; after timeout (60000 ms, about 1200 sleeps of
					// 50 ms) it is deleted as stale, and a failed delete ends the wait as an error.
					while (File.Exists (lockPath))
					{
						if (elapsed > timeout)
						{
							try
							{
								QlmLogger.LogMessage (4, 175, LockSource, "QLM Lockfile timeout deleting lockfile " + lockPath);
								File.Delete (lockPath);
							}
							catch (Exception E)
							{
								QlmLogger.LogMessage (2, 180, LockSource, "QLM An error occurred while deleting a stale lock file " + lockPath + ". The error reported is " + E.ToString ());
								throw;
							}
						}

						elapsed += interval;
						Thread.Sleep (interval);
					}

					lockCheck = LockState.Absent;
				}
				else
				{
					QlmLogger.LogMessage (4, 170, LockSource, "QLM Lockfile does not exist " + lockPath);
					return LockState.Absent;
				}
			}
			catch (Exception E)
			{
				QlmLogger.LogMessage (1, 185, LockSource, "QLM An error occurred while waiting for the lockfile " + lockPath + ". The error reported is " + E.ToString ());
			}

			return lockCheck;
		}

		private bool TryWriteLock (string lockString)
		{
			bool fileWritten = false;
			try
			{
				// FileMode.CreateNew throws if the file already exists, so a competing creator
				// makes this return false.
				using (StreamWriter sw = new StreamWriter (new FileStream (lockPath, FileMode.CreateNew, FileAccess.Write)))
				{
					DateTime now = DateTime.Now;
					sw.WriteLine ("{0}@{1}", lockString, now.ToString ());
				}
				fileWritten = true;
			}
			catch (Exception E)
			{
				QlmLogger.LogMessage (4, 190, LockSource, "The Lockfile could not be created. " + lockPath + ". Lock string is " + lockString + ". The reported error is " + E.ToString ());
			}

			return fileWritten;
		}

	}
}
