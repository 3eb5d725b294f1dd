/*
 * Guards a path with a lock file whose text before the first '@' names its owner. The constructor
 * checks the file under a process-wide monitor and writes it when absent. It accepts the file when
 * the owner already matches and throws when the state cannot be determined. Dispose deletes the
 * file. LockRecord only carries three strings.
 */
using System;
using System.Threading;

internal class LockFileHolder : IDisposable
{
	private const String LockFileName = "LockFile";
	/// <summary>
	/// Static, so all instances share it: checking and writing the file run one thread at a time
	/// within the process.
	/// </summary>
	private static readonly Object SyncRoot = new();
	private String lockPath;

	private String lockOwner;

	/// <summary>
	/// waited grows by pollInterval each polling round in CheckLock. With 60000 and 50 the deletes
	/// start on round 1202, when waited reaches 60050.
	/// </summary>
	private int timeout = 60000;
	private int waited = 0;
	private int pollInterval = 50;
	private int maxAttempts = 10;

	public LockFileHolder(String path, String owner)
	{
		var syncRoot = SyncRoot;
		Monitor.Enter(syncRoot);

		try
		{
			lockPath = path;
			lockOwner = owner;

			// Owned leaves the constructor without rewriting the file.
			var state = CheckLock();

			if (state == LockState.Absent)
			{
				// attempt is tested only after a failed write, so with maxAttempts 10 the throw
				// comes on the twelfth failure (attempt 11).
				for (var attempt = 0; !TryWriteLock(owner); attempt++)
				{
					if (attempt > maxAttempts)
					{
						EventLogger3.qnb(1, 195, ResourceStrings.kol(9122), MessageFormatter2.kxh(ResourceStrings.kol(15744), path));
						throw ExceptionFactory.mmc(MessageFormatter2.kxh(dvh.txo(), path));
					}

					dtt.tum(pollInterval);
				}
			}
			else if (state == LockState.Unknown)
			{
				EventLogger3.qnb(1, 200, ResourceStrings.kol(9122), MessageFormatter2.kxh(ResourceStrings.kol(15800), path));
				throw ExceptionFactory.mmc(MessageFormatter2.kxh(dvh.txo(), path));
			}
		}
		finally
		{
			Monitor.Exit(syncRoot);
		}
	}

	/// <summary>
	/// Deletes the file whatever state the constructor found, Owned included.
	/// </summary>
	public void Dispose()
	{
		FileDeleter.mmw(lockPath);
	}

	/// <summary>
	/// Owned needs a matching owner. Any other existing file is polled until it disappears, then
	/// reported Absent. An exception outside the inner read gives Unknown.
	/// </summary>
	private LockState CheckLock()
	{
		var result = LockState.Unknown;

		try
		{
			if (FileHelper.kxf(lockPath))
			{
				EventLogger3.qnb(2, 155, ResourceStrings.kol(14600), MessageFormatter2.kxh(ResourceStrings.kol(14463), lockPath));

				try
				{
					using (var reader = SingletonHolder464.oib(lockPath))
					{
						var content = cwg.rzh(reader);

						var parts = content.Split(new char[] { '@' });

						var currentOwner = parts[0];
						// Both sides are lowercased, so "Admin" matches "admin". Content without
						// '@' is compared whole.
						var isOwner = (currentOwner.ToLower().CompareTo(lockOwner.ToLower()) == 0);

						if (isOwner)
						{
							EventLogger3.qnb(2, 160, ResourceStrings.kol(14600), MessageFormatter3.kxl(ResourceStrings.kol(12394), lockPath, currentOwner));
							return LockState.Owned;
						}
					}
				}
				catch (Exception readError)
				{
					// A read failure is only logged; control falls through to the wait loop.
					EventLogger3.qnb(1, 165, ResourceStrings.kol(14600), MessageFormatter3.kxl(ResourceStrings.kol(12326), lockPath, ExceptionFormatter.mdm(readError)));
				}
			}
			else
			{
				EventLogger3.qnb(4, 170, ResourceStrings.kol(14600), MessageFormatter2.kxh(ResourceStrings.kol(13283), lockPath));
				return LockState.Absent;
			}

			while (FileHelper.kxf(lockPath))
			{
				if (waited > timeout)
				{
					try
					{
						EventLogger3.qnb(4, 175, ResourceStrings.kol(14600), MessageFormatter2.kxh(ResourceStrings.kol(13195), lockPath));
						FileDeleter.mmw(lockPath);
					}
					catch (Exception deleteError)
					{
						EventLogger3.qnb(2, 180, ResourceStrings.kol(14600), MessageFormatter3.kxl(ResourceStrings.kol(13120), lockPath, ExceptionFormatter.mdm(deleteError)));
					}
				}

				waited = waited + pollInterval;

				dtt.tum(pollInterval);
			}

			result = LockState.Absent;
		}
		catch (Exception error)
		{
			EventLogger3.qnb(1, 185, ResourceStrings.kol(14600), MessageFormatter3.kxl(ResourceStrings.kol(13165), lockPath, ExceptionFormatter.mdm(error)));
		}

		return result;
	}

	/// <summary>
	/// True only when opening and writing threw nothing, so the constructor can retry on false.
	/// </summary>
	private Boolean TryWriteLock(String owner)
	{
		Boolean written = false;

		try
		{
			using (var writer = cwe.rzd(lockPath))
			{
				var now = DateTimeProvider.lyk();
				dvj.txs(writer, ResourceStrings.kol(12849), owner, DateTimeFormatter.mlu(ref now));

				written = true;
			}
		}
		catch (Exception error)
		{
			EventLogger3.qnb(4, 190, ResourceStrings.kol(3521), ArgFormatter.mjk(ResourceStrings.kol(3543), lockPath, owner, ExceptionFormatter.mdm(error)));
		}

		return written;
	}

	internal enum LockState
	{
		Absent,
		Owned,
		Unknown
	}
}

internal class LockRecord
{
	public LockRecord(String key, String owner, String stamp)
	{
		Key = key;
		Owner = owner;
		Stamp = stamp;
	}


	public string Key;

	public string Owner;

	public string Stamp;
}
