/*
 * Holds data models for backups. BackupSet fills its BackupFiles list from the files in its backup
 * folder. BackupTable holds one table's backup options and a list of BackupTableVersionInformation
 * entries, each bounded by a minimum and an optional maximum version. From that list it answers
 * whether a server version is supported and picks the entry that applies to that version.
 * BackupLogger records the outcome of a BackupJob's last run. BackupFiles stays empty until
 * BackupLocation is set and LoadFiles is called, and CurrentBackupVersionInformation stays null
 * until SetBackupVersionInformation picks an entry.
 */
namespace QlmUIUtils;

	public class BackupSet
	{
		
		private bool selected;

		
		private string backupLocation;

		
		private string backupsetName;

		
		private System.DateTime backupTime;

		
		private BackupJob backupJob;

		
		public bool Selected
		{
			get
			{
				return this.selected;
			}
			
			set
			{
				this.selected = value;
			}
		}

		
		public System.Collections.Generic.List<BackupFile> BackupFiles
		{
			get
			{
				return this.backupFiles;
			}
			
			set
			{
				this.backupFiles = value;
			}
		}

		
		public string BackupLocation
		{
			get
			{
				return this.backupLocation;
			}
			set
			{
				this.backupLocation = value;
			}
		}

		
		public string BackupsetName
		{
			get
			{
				return this.backupsetName;
			}
			set
			{
				this.backupsetName = value;
			}
		}

		
		public System.DateTime BackupTime
		{
			get
			{
				return this.backupTime;
			}
			set
			{
				this.backupTime = value;
			}
		}

		/// <summary>
		/// Browsable(false) hides this property from PropertyGrid-style designers, so only the
		/// set's own data is shown there.
		/// </summary>
		[
			System.ComponentModel.Browsable(false)
		]
		public BackupJob BackupJob
		{
			get
			{
				return this.backupJob;
			}
			set
			{
				this.backupJob = value;
			}
		}

		
		/// <summary>
		/// Rebuilds BackupFiles from the top-level files of BackupLocation, without subfolders; a
		/// missing folder leaves the list empty.
		/// </summary>
		public void LoadFiles()
		{
			// The list is cleared first so repeated calls never add the same file twice.
			this.BackupFiles.Clear();
			if (!System.IO.Directory.Exists(this.backupLocation))
			{
				return;
			}
			string[] files = System.IO.Directory.GetFiles(this.backupLocation);
			for (int i = 0; i < files.Length; i++)
			{
				string path = files[i];
				// An exception on any one file skips only that file, so one unreadable entry does
				// not stop the scan.
				try
				{
					// Only files that pass this check are added; it compares a value derived from
					// the path with a resource message.
					if (AddressMatcher.aqtn(FileExtensionReader.avza(AssemblyPathReader.atbo(path)), ResourceStrings.GetMessage(210797)))
					{
						BackupFile backupFile = new BackupFile();
						BackupFilePathSetter.bkog(backupFile, path);
						System.IO.FileInfo fileInfo = new System.IO.FileInfo(path);
						BackupFileSizeSetter.bkoi(backupFile, fileInfo.Length);
						BackupFileFlagSetter.bkok(backupFile, true);
						this.BackupFiles.Add(backupFile);
					}
				}
				catch
				{
				}
			}
		}

		
		private System.Collections.Generic.List<BackupFile> backupFiles = new System.Collections.Generic.List<BackupFile>();
	}

	
	public class BackupTable
	{
		
		/// <summary>
		/// Wraps the single entry in the list, so later version checks see exactly one range.
		/// </summary>
		public BackupTable(string tableName, bool included, bool ignoreErrors, BackupTableVersionInformation btvi)
		{
			this.tableName = tableName;
			this.included = included;
			this.ignoreErrors = ignoreErrors;
			this.versionInformations.Add(btvi);
		}

		
		public BackupTable(string tableName, bool included, bool ignoreErrors, System.Collections.Generic.List<BackupTableVersionInformation> btvi)
		{
			this.tableName = tableName;
			this.included = included;
			this.ignoreErrors = ignoreErrors;
			this.versionInformations = btvi;
		}

		
		/// <summary>
		/// Leaves the version list empty, so IsVersionCompatibleWithServer returns false and
		/// SetBackupVersionInformation selects nothing.
		/// </summary>
		public BackupTable(string tableName, bool included)
		{
			this.tableName = tableName;
			this.included = included;
		}

		
		public string TableName
		{
			get
			{
				return this.tableName;
			}
			
			set
			{
				this.tableName = value;
			}
		}

		
		public bool Included
		{
			get
			{
				return this.included;
			}
			
			set
			{
				this.included = value;
			}
		}

		
		public bool IgnoreErrors
		{
			get
			{
				return this.ignoreErrors;
			}
			
			set
			{
				this.ignoreErrors = value;
			}
		}

		
		public long LastOffset
		{
			get
			{
				return this.lastOffset;
			}
			
			set
			{
				this.lastOffset = value;
			}
		}

		
		public BackupTableVersionInformation CurrentBackupVersionInformation
		{
			get
			{
				return this.currentBackupVersionInformation;
			}
			
			set
			{
				this.currentBackupVersionInformation = value;
			}
		}

		
		/// <summary>
		/// Returns true as soon as any entry's range holds the server version, and a null
		/// MaxVersion means there is no upper bound. For example, with the range 1.0 to 2.0, server
		/// 1.5 matches, while server 2.5 fails that entry.
		/// </summary>
		public bool IsVersionCompatibleWithServer(System.Version serverVersion)
		{
			foreach (BackupTableVersionInformation btvi in this.versionInformations)
			{
				if (serverVersion >= btvi.MinVersion)
				{
					if (btvi.MaxVersion == null || serverVersion <= btvi.MaxVersion)
					{
						return true;
					}
				}
			}
			return false;
		}

		
		/// <summary>
		/// Sorts the list in place with the comparer, then keeps the last entry in sorted order
		/// whose MinVersion is at most the server version. If the entries are ordered 1.0 and then
		/// 2.0, server 1.5 selects 1.0, while server 3.0 matches both and ends on 2.0. If nothing
		/// matches, the previous selection stays.
		/// </summary>
		public void SetBackupVersionInformation(System.Version serverVersion)
		{
			VersionListSorter.bkpm(this.versionInformations, VersionComparerFactory.bkpk());
			foreach (BackupTableVersionInformation btvi in this.versionInformations)
			{
				if (btvi.MinVersion <= serverVersion)
				{
					this.currentBackupVersionInformation = btvi;
				}
			}
		}

		
		private string tableName;

		
		private bool included;

		
		private bool ignoreErrors;

		
		private long lastOffset;

		
		private BackupTableVersionInformation currentBackupVersionInformation;

		
		private System.Collections.Generic.List<BackupTableVersionInformation> versionInformations = new System.Collections.Generic.List<BackupTableVersionInformation>();
	}


	
	public class BackupTableVersionInformation
	{
		
		/// <summary>
		/// Sets no upper bound, so this entry covers every version from the minimum upward.
		/// </summary>
		public BackupTableVersionInformation(string _version, bool performBackupInBatches, string tablePrimaryKey, bool numericalPrimaryKey)
		{
			// An unparseable version string is swallowed here and leaves MinVersion null.
			try
			{
				this.minVersion = new System.Version(_version);
			}
			catch
			{
			}
			this.maxVersion = null;
			this.performBackupInBatches = performBackupInBatches;
			this.tablePrimaryKey = tablePrimaryKey;
			this.numericalPrimaryKey = numericalPrimaryKey;
		}

		
		public BackupTableVersionInformation(string _minversion, string _maxVersion, bool performBackupInBatches, string tablePrimaryKey, bool numericalPrimaryKey)
		{
			try
			{
				this.minVersion = new System.Version(_minversion);
			}
			catch
			{
			}
			// A null or unparseable maximum leaves MaxVersion null, so the range becomes
			// open-ended in the same way as with the shorter constructor.
			try
			{
				this.maxVersion = new System.Version(_maxVersion);
			}
			catch
			{
			}
			this.performBackupInBatches = performBackupInBatches;
			this.tablePrimaryKey = tablePrimaryKey;
			this.numericalPrimaryKey = numericalPrimaryKey;
		}

		
		public System.Version MinVersion
		{
			get
			{
				return this.minVersion;
			}
			
			set
			{
				this.minVersion = value;
			}
		}

		
		public System.Version MaxVersion
		{
			get
			{
				return this.maxVersion;
			}
			
			set
			{
				this.maxVersion = value;
			}
		}

		
		public bool PerformBackupInBatches
		{
			get
			{
				return this.performBackupInBatches;
			}
			
			set
			{
				this.performBackupInBatches = value;
			}
		}

		
		public string TablePrimaryKey
		{
			get
			{
				return this.tablePrimaryKey;
			}
			
			set
			{
				this.tablePrimaryKey = value;
			}
		}

		
		public bool NumericalPrimaryKey
		{
			get
			{
				return this.numericalPrimaryKey;
			}
			
			set
			{
				this.numericalPrimaryKey = value;
			}
		}

		
		private System.Version minVersion;

		
		private System.Version maxVersion;

		
		private bool performBackupInBatches;

		
		private string tablePrimaryKey;

		
		/// <summary>
		/// Both constructors overwrite this default with their argument.
		/// </summary>
		private bool numericalPrimaryKey = true;
	}

	public class BackupLogger
	{
		public enum BackupStatus
		{
			NeverRun,
			Succeeded,
			Failed,
			PartiallySucceeded
		}

		
		/// <summary>
		/// A new logger starts as NeverRun with DateTime.MinValue, until a run's result is stored
		/// through the setters.
		/// </summary>
		public BackupLogger(BackupJob backupJob)
		{
			this.backupJob = backupJob;
			this.lastRunStatus = BackupLogger.BackupStatus.NeverRun;
			this.lastRun = System.DateTime.MinValue;
		}

		
		/// <summary>
		/// The display text comes from the job through the formatter, not from the logger's own
		/// status.
		/// </summary>
		public override string ToString()
		{
			return BackupJobNameFormatter.bkpo(this.backupJob);
		}

		
		public System.DateTime LastRun
		{
			get
			{
				return this.lastRun;
			}
			
			set
			{
				this.lastRun = value;
			}
		}

		
		public BackupLogger.BackupStatus LastRunStatus
		{
			get
			{
				return this.lastRunStatus;
			}
			
			set
			{
				this.lastRunStatus = value;
			}
		}

		
		public string LastRunMessage
		{
			get
			{
				return this.lastRunMessage;
			}
			
			set
			{
				this.lastRunMessage = value;
			}
		}

		
		private const string BackupLogName = "BackupLog";

		
		private BackupLogger.BackupStatus lastRunStatus;

		
		private System.DateTime lastRun = System.DateTime.MinValue;

		
		private string lastRunMessage = string.Empty;

		
		private BackupJob backupJob;
	}
