/*
 * Implements a lock that spans processes by using a file that names its holder. The constructor
 * takes the lock while holding a monitor shared across this process. First, Lock examines any
 * existing file. It waits for another node's file to disappear, or deletes it after about 60
 * seconds. Then WriteLockFile creates the file exclusively, retrying briefly. Dispose deletes the
 * file, so the lock lasts until the object is disposed. XmlDataValue only carries a tag, attribute
 * and value.
 */
using System;
using System.IO;
using System.Threading;

namespace QlmLicenseLib
{
	internal class LockFile : IDisposable
	{
		private enum LockStatus
		{
			Unlocked,
			Locked,
			Busy
		}

		private const string mySource = "LockFile";

		private string m_lockFile;

		private string m_nodeName;

		private int m_inRetry = 0;

		/// <summary>
		/// Compared with m_inRetry, which grows by RETRY_INTERVAL per wait, so this is a budget in
		/// milliseconds: 60000 / 50 gives 1200 waits before forced deletion starts.
		/// </summary>
		private int MAX_RETRIES = 60000;

		private int RETRY_INTERVAL = 50;

    private int MAX_LOCK_ATTEMPTS = 10;

		/// <summary>
		/// Static, so constructors of every instance in this process run one at a time; other
		/// processes are kept out by FileMode.CreateNew in WriteLockFile.
		/// </summary>
		private static readonly object lockObject = new object();

		public LockFile(string lockFile, string nodeName)
		{
			m_lockFile = lockFile;
			m_nodeName = nodeName;
			lock (lockObject)
			{
				LockStatus lockStatus = Lock();
				// When Lock returns Locked, the file already names this node, so nothing is
				// written and the existing file is kept; Dispose will still delete it.
				if (lockStatus == LockStatus.Unlocked)
				{
					int lockAttempt;
					// The throw happens once lockAttempt reaches 11, that is after the twelfth
					// failed write and eleven sleeps of 50 ms.
					for (lockAttempt = 0; !WriteLockFile(nodeName); lockAttempt++)
					{
						if (lockAttempt > MAX_LOCK_ATTEMPTS)
						{
							QlmLicense.LogEvent(1, 195, "LockFile", string.Format("Error on LockFile constructor - Unable to lock file\n Lock file = {0}", lockFile));
							throw new Exception(string.Format(QLMManager.API.Properties.Resources.Res_Floating_CouldNotLock, lockFile));
						}
						Thread.Sleep(RETRY_INTERVAL);
					}
				}
				else if (lockStatus == LockStatus.Busy)
				{
					QlmLicense.LogEvent(1, 200, "LockFile", string.Format("Error on LockFile constructor - Unable to lock file\n Lock file = {0}", lockFile));
					throw new Exception(string.Format(QLMManager.API.Properties.Resources.Res_Floating_CouldNotLock, lockFile));
				}
			}
		}

		public void Dispose()
		{
			File.Delete(m_lockFile);
		}

		private LockStatus Lock()
		{
			LockStatus lockStatus = LockStatus.Busy;
			try
			{
				if (File.Exists(m_lockFile))
				{
					QlmLicense.LogEvent(2, 155, "LockFile", string.Format("Existing lock file have been found\n Lock file = {0}", m_lockFile));
					try
					{
						using (StreamReader streamReader = new StreamReader(m_lockFile))
						{
							// Only the part before '@' is compared, ignoring case. For an empty
							// file, ReadLine returns null and Split throws; the catch logs this,
							// and the file is then waited on like another node's lock.
							string text = streamReader.ReadLine().Split('@')[0];
							if (string.Compare(text, m_nodeName, true) == 0)
							{
								QlmLicense.LogEvent(2, 160, "LockFile", string.Format("Lock file is mine - deleting file\n Lock file = {0}\n Node = {1}", m_lockFile, text));
								return LockStatus.Locked;
							}
						}
					}
					catch (Exception ex)
					{
						QlmLicense.LogEvent(1, 165, "LockFile", string.Format("Failed to read the lockfile\n Lock file = {0}\n Error {1}", m_lockFile, ex.Message));
					}
				}
				else
				{
					QlmLicense.LogEvent(4, 170, "LockFile", string.Format("Existing lock file was not found\n Lock file = {0}", m_lockFile));
					return LockStatus.Unlocked;
				}
				while (File.Exists(m_lockFile))
				{
					// After the budget is used up, deletion is tried on every pass until the file
					// is gone.
					if (m_inRetry > MAX_RETRIES)
					{
						try
						{
							QlmLicense.LogEvent(4, 175, "LockFile", string.Format("Existing lockfile has been locked by an operator for 60 seconds and will be deleted\n Lock file = {0}", m_lockFile));
							File.Delete(m_lockFile);
						}
						catch (Exception ex2)
						{
							QlmLicense.LogEvent(2, 180, "LockFile", string.Format("Unable to remove an existing lockfile\n Lock file = {0}\n Error = {1}", m_lockFile, ex2.Message));
						}
					}
					m_inRetry += RETRY_INTERVAL;
					Thread.Sleep(RETRY_INTERVAL);
				}
				// Reached once the file is gone, whether its holder removed it or it was
				// force-deleted here.
				lockStatus = LockStatus.Unlocked;
			}
			catch (Exception ex3)
			{
				QlmLicense.LogEvent(1, 185, "LockFile", string.Format("Unable to check for an existing lockfile\n Lock file = {0}\n Error = {1}", m_lockFile, ex3.Message));
			}
			return lockStatus;
		}

		private bool WriteLockFile(string nodeName)
		{
			bool result = false;
			try
			{
				using (StreamWriter streamWriter = new StreamWriter(new FileStream(m_lockFile, FileMode.CreateNew, FileAccess.Write, FileShare.None)))
				{
					// Written as node@timestamp, the format that Lock splits on '@'.
					streamWriter.WriteLine("{0}@{1}", nodeName, DateTime.Now.ToString());
				}
				result = true;
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(4, 190, "LockFile", string.Format("Error on LockFile.WriteLockFile()\n Lock file = {0}\n Node Name = {1}\n Error = {2}", m_lockFile, nodeName, ex.Message));
			}
			return result;
		}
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
