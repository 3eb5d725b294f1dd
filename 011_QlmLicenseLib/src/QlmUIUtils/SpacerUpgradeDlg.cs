/*
 * Describes backups as plain data objects. BackupSet fills its BackupFile list by scanning one
 * folder. BackupTable holds a table's settings and a list of BackupTableVersionInformation
 * entries, each giving the server version range the entry applies to, and selects the entry that
 * fits a given server version. BackupLogger keeps the last run time, status and message for a
 * BackupJob. CurrentBackupVersionInformation stays null until SetBackupVersionInformation has been
 * called with a server version that matches an entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace QlmUIUtils
{
    /// <summary>
    /// One file found by BackupSet.LoadFiles, holding its full path as returned by
    /// Directory.GetFiles, its size in bytes and whether it is selected.
    /// </summary>
    public class BackupFile
    {
        private bool mSelected = false;
        private string mFilename = "";
        private long mFileSize = 0;

        public bool Selected
        {
            get
            {
                return mSelected;
            }
            set
            {
                mSelected = value;
            }
        }

        public string Filename
        {
            get
            {
                return mFilename;
            }
            set
            {
                mFilename = value;
            }
        }

        /// <summary>
        /// Strips the directory and only the last extension, so "C:\b\Users.dat" gives "Users" and
        /// "a.b.dat" gives "a.b".
        /// </summary>
        public string BaseFilename
        {
            get
            {
                return Path.GetFileNameWithoutExtension(mFilename);
            }
        }

        /// <summary>
        /// Computed exactly as BaseFilename, so the table name is taken from the file name without
        /// its extension.
        /// </summary>
        public string TableName
        {
            get
            {
                return Path.GetFileNameWithoutExtension(mFilename);
            }
        }

        public long FileSize
        {
            get
            {
                return mFileSize;
            }
            set
            {
                mFileSize = value;
            }
        }
    }

    public class BackupSet
    {
        private bool mSelected = false;
        /// <summary>
        /// LoadFiles clears this list in place through the property, so a list assigned through the
        /// setter is emptied when files are loaded.
        /// </summary>
        private List<BackupFile> mBackupFiles = new List<BackupFile>();
        private string mBackupLocation = null;
        private string mBackupsetName = null;
        private DateTime mBackupTime = DateTime.MinValue;
        private BackupJob mBackupJob = null;

        public bool Selected
        {
            get
            {
                return mSelected;
            }
            set
            {
                mSelected = value;
            }
        }

        public List<BackupFile> BackupFiles
        {
            get
            {
                return mBackupFiles;
            }
            set
            {
                mBackupFiles = value;
            }
        }

        public string BackupLocation
        {
            get
            {
                return mBackupLocation;
            }
            set
            {
                mBackupLocation = value;
            }
        }

        public string BackupsetName
        {
            get
            {
                return mBackupsetName;
            }
            set
            {
                mBackupsetName = value;
            }
        }

        public DateTime BackupTime
        {
            get
            {
                return mBackupTime;
            }
            set
            {
                mBackupTime = value;
            }
        }

        /// <summary>
        /// Hides the property from property grids and designers that honour BrowsableAttribute.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public BackupJob BackupJob
        {
            get
            {
                return mBackupJob;
            }
            set
            {
                mBackupJob = value;
            }
        }

        /// <summary>
        /// Rebuilds BackupFiles from the files directly inside BackupLocation, without subfolders.
        /// A null or whitespace location leaves the list empty. Errors from Directory.GetFiles
        /// itself are not caught here, but an error while reading one file drops only that file.
        /// Each file that is added starts selected.
        /// </summary>
        public void LoadFiles()
        {
            BackupFiles.Clear();

            if ( !String.IsNullOrWhiteSpace( mBackupLocation ) )
            {
                string[] dataFiles = System.IO.Directory.GetFiles( mBackupLocation );

                for ( int index = 0; index < dataFiles.Length; index++ )
                {
                    string filename = dataFiles[index];

                    try
                    {
                        // The comparison ignores case, so both "x.blob" and "x.BLOB" are skipped.
                        // A file with no extension gives "" and is included.
                        if ( Path.GetExtension( filename ).ToLower() != ".blob" )
                        {
                            BackupFile newBackupFile = new BackupFile();

                            newBackupFile.Filename = filename;
                            System.IO.FileInfo fileInfo = new System.IO.FileInfo( filename );
                            newBackupFile.FileSize = fileInfo.Length;

                            newBackupFile.Selected = true;

                            BackupFiles.Add( newBackupFile );
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
    }

    /// <summary>
    /// Backup settings for one table, plus the version ranges that decide how the table is backed
    /// up against a given server version.
    /// </summary>
    public class BackupTable
    {
        private string mTableName = null;
        private bool mIncluded = false;
        private bool mIgnoreErrors = false;
        private long mLastOffset = 0;
        /// <summary>
        /// Stays null until SetBackupVersionInformation finds an entry whose MinVersion is not
        /// above the server version.
        /// </summary>
        private BackupTableVersionInformation mCurrentBackupVersionInformation = null;

        private List<BackupTableVersionInformation> mBackupVersionInformation = new List<BackupTableVersionInformation>();

        public BackupTable( String tableName, bool included, bool ignoreErrors, BackupTableVersionInformation btvi )
        {
            mTableName = tableName;
            this.Included = included;
            this.IgnoreErrors = ignoreErrors;
            this.mBackupVersionInformation.Add( btvi );
        }

        /// <summary>
        /// Keeps the caller's list itself, so sorting it in SetBackupVersionInformation also
        /// reorders the caller's list.
        /// </summary>
        public BackupTable( String tableName, bool included, bool ignoreErrors, List<BackupTableVersionInformation> btvi )
        {
            mTableName = tableName;
            this.Included = included;
            this.IgnoreErrors = ignoreErrors;
            this.mBackupVersionInformation = btvi;
        }

        /// <summary>
        /// Leaves the version list empty and IgnoreErrors false. As a result,
        /// IsVersionCompatibleWithServer returns false and SetBackupVersionInformation never sets a
        /// current entry.
        /// </summary>
        public BackupTable( String tableName, bool included )
        {
            mTableName = tableName;
            this.Included = included;
        }

        public string TableName
        {
            get
            {
                return mTableName;
            }
            set
            {
                mTableName = value;
            }
        }

        public bool Included
        {
            get
            {
                return mIncluded;
            }
            set
            {
                mIncluded = value;
            }
        }

        public bool IgnoreErrors
        {
            get
            {
                return mIgnoreErrors;
            }
            set
            {
                mIgnoreErrors = value;
            }
        }


        public long LastOffset
        {
            get
            {
                return mLastOffset;
            }
            set
            {
                mLastOffset = value;
            }
        }



        public BackupTableVersionInformation CurrentBackupVersionInformation
        {
            get
            {
                return mCurrentBackupVersionInformation;
            }
            set
            {
                mCurrentBackupVersionInformation = value;
            }
        }

        /// <summary>
        /// True when any entry's range contains the server version, with both ends inclusive and a
        /// null MaxVersion meaning no upper limit. For example, with ranges [1.0, 2.0] and [3.0,
        /// open], a server at 2.5 gives false and a server at 3.1 gives true. Version compares
        /// missing parts as lower, so 2.0.1 is above a maximum of 2.0.
        /// </summary>
        public bool IsVersionCompatibleWithServer( Version serverVersion )
        {
            foreach ( BackupTableVersionInformation backupVersionInformation in mBackupVersionInformation )
            {
                if ( serverVersion >= backupVersionInformation.MinVersion )
                {
                    if ( ( backupVersionInformation.MaxVersion == null ) ||
                            ( serverVersion <= backupVersionInformation.MaxVersion ) )
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Sorts the entries ascending by MinVersion, then keeps the last one whose minimum is at
        /// or below the server version, which is the highest applicable minimum. For example, with
        /// minimums 1.0, 2.0 and 3.0, a server at 2.5 selects the 2.0 entry. MaxVersion is not
        /// checked here. If nothing matches, the previous current entry is kept rather than reset.
        /// </summary>
        public void SetBackupVersionInformation( Version serverVersion )
        {
            mBackupVersionInformation.Sort( ( first, second ) => Comparer<Version>.Default.Compare( first.MinVersion, second.MinVersion ) );

            foreach ( BackupTableVersionInformation backupVersionInformation in mBackupVersionInformation )
            {
                if ( serverVersion >= backupVersionInformation.MinVersion )
                {
                    mCurrentBackupVersionInformation = backupVersionInformation;
                }
            }
        }
    }

    /// <summary>
    /// One version range for a table, together with how the table is backed up in that range:
    /// whether it is done in batches, and which primary key is used and whether that key is
    /// numeric.
    /// </summary>
    public class BackupTableVersionInformation
    {
        private Version mMinVersion = null;
        private Version mMaxVersion = null;
        private bool mPerformBackupInBatches = false;
        private string mTablePrimaryKey = null;
        /// <summary>
        /// Both constructors overwrite this default.
        /// </summary>
        private bool mNumericalPrimaryKey = true;

        /// <summary>
        /// A string that Version cannot parse, such as "5" with no minor part, or a null string,
        /// throws inside the try. The exception is swallowed and MinVersion stays null. MaxVersion
        /// is null here, so the range has no upper limit.
        /// </summary>
        public BackupTableVersionInformation( string _version, bool performBackupInBatches, string tablePrimaryKey, bool numericalPrimaryKey )
        {
            try
            {
                mMinVersion = new Version( _version );
            }
            catch
            { }

            mMaxVersion = null;

            this.mPerformBackupInBatches = performBackupInBatches;
            this.TablePrimaryKey = tablePrimaryKey;
            this.mNumericalPrimaryKey = numericalPrimaryKey;
        }

        /// <summary>
        /// The two bounds are parsed independently. If only the maximum fails to parse, it stays
        /// null, which IsVersionCompatibleWithServer treats as no upper limit.
        /// </summary>
        public BackupTableVersionInformation( string _minversion, string _maxVersion, bool performBackupInBatches, string tablePrimaryKey, bool numericalPrimaryKey )
        {
            try
            {
                mMinVersion = new Version( _minversion );
            }
            catch
            { }

            try
            {
                mMaxVersion = new Version( _maxVersion );
            }
            catch
            { }

            this.mPerformBackupInBatches = performBackupInBatches;
            this.TablePrimaryKey = tablePrimaryKey;
            this.mNumericalPrimaryKey = numericalPrimaryKey;
        }

        public Version MinVersion
        {
            get
            {
                return mMinVersion;
            }
            set
            {
                mMinVersion = value;
            }
        }

        public Version MaxVersion
        {
            get
            {
                return mMaxVersion;
            }
            set
            {
                mMaxVersion = value;
            }
        }

        public bool PerformBackupInBatches
        {
            get
            {
                return mPerformBackupInBatches;
            }
            set
            {
                mPerformBackupInBatches = value;
            }
        }

        public string TablePrimaryKey
        {
            get
            {
                return mTablePrimaryKey;
            }
            set
            {
                mTablePrimaryKey = value;
            }
        }

        public bool NumericalPrimaryKey
        {
            get
            {
                return mNumericalPrimaryKey;
            }
            set
            {
                mNumericalPrimaryKey = value;
            }
        }
    }

    /// <summary>
    /// Holds the outcome of the last run of one BackupJob: when it ran, its BackupStatus and a
    /// message.
    /// </summary>
    public class BackupLogger
    {
        const string mLogBackuplogName = "BackupLog";

        /// <summary>
        /// Last time the backup ran
        /// </summary>
        DateTime mLastRun = DateTime.MinValue;

        /// <summary>
        /// Result from the last run
        /// </summary>
        BackupStatus mLastRunStatus;

        /// <summary>
        /// Message to accompany the last run
        /// </summary>
        string mLastRunMessage = System.String.Empty;

        BackupJob mBackupJob;

        public DateTime LastRun
        {
            get
            {
                return mLastRun;
            }
            set
            {
                mLastRun = value;
            }
        }

        /// <summary>
        /// NeverRun is the state set by the constructor. The other values describe how the last
        /// completed run ended.
        /// </summary>
        public enum BackupStatus
        {
            NeverRun,
            Succeeded,
            Failed,
            PartiallySucceeded,
        }

        public BackupStatus LastRunStatus
        {
            get
            {
                return mLastRunStatus;
            }
            set
            {
                mLastRunStatus = value;
            }
        }


        public string LastRunMessage
        {
            get
            {
                return mLastRunMessage;
            }
            set
            {
                mLastRunMessage = value;
            }
        }


        /// <summary>
        /// Constructor for logger class
        /// </summary>
        /// <param name="backupJob">Backup job that is logged</param>
        public BackupLogger( BackupJob backupJob )
        {
            mBackupJob = backupJob;
            // A job that has not run yet is shown by NeverRun together with a LastRun of
            // DateTime.MinValue.
            mLastRunStatus = BackupStatus.NeverRun;
            mLastRun = DateTime.MinValue;
        }

        /// <summary>
        /// Shows the job's Name wherever the logger is displayed as text. This needs the job passed
        /// to the constructor to be non-null.
        /// </summary>
        public override string ToString()
        {
            return mBackupJob.Name;
        }
    }
}
