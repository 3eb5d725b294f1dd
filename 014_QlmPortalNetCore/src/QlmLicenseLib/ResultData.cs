/*
 * Collects typed result messages into a list, keeping running flags and per-type counts as items
 * are added, and models network shares. ResultDataMgr is the entry point: every AddItem call
 * updates the error, warning and info counters first, then stores a ResultData row only when the
 * text is non-empty. A row goes into the top-level ListItems, or into a parent row's Details when
 * a parent is given, so results form a tree. ResultData derives a default image index from its
 * item type. Share builds a UNC name from server and share name, and decides whether the share
 * counts as a plain file-system share.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QlmLicenseLib
{
    /// <summary>
    /// This class stores resulting data from Stored Procedures
    /// </summary>
    public class ResultDataMgr
    {        
        /// <summary>
        /// Holds only top-level rows; rows added with a parent live in that parent's Details
        /// instead.
        /// </summary>
        private List<ResultData> m_arryItems = new List<ResultData>();
        private bool m_HasErrors;
        private bool m_HasWarning;
        private bool m_HasRows;
        
        /// <summary>
        /// Counters go up on every AddItem call, including calls whose text is empty and so add no
        /// row.
        /// </summary>
        private int m_NumInfoMessages, m_NumWarnMessages, m_NumErrMessages;

        /// <summary>
        /// Represents array of data being stored
        /// </summary>
        public List<ResultData> ListItems { get => m_arryItems; set => m_arryItems = value; }

        /// <summary>
        /// Whether messages in array has errors
        /// </summary>
        public bool HasErrors { get => m_HasErrors;  set => m_HasErrors = value; }

        /// <summary>
        /// Whether messages in array has warnings
        /// </summary>
        public bool HasWarning { get => m_HasWarning; set => m_HasWarning = value; }

        /// <summary>
        /// Set to true by AddItem only when a non-empty item is stored; like the other flags, it
        /// can also be overwritten through the setter.
        /// </summary>
        public bool HasRows { get => m_HasRows; set => m_HasRows = value; }

        public int NumInfoMessages { get => m_NumInfoMessages; set => m_NumInfoMessages = value; }

        public int NumWarningMessages { get => m_NumWarnMessages; set => m_NumWarnMessages = value; }

        public int NumErrorMessages { get => m_NumErrMessages; set => m_NumErrMessages = value; }

        /// <summary>
        /// Re-adds each top-level source row through AddItem so this manager's counters and flags
        /// update. Source Details are not carried over, and each copied row gets its default image
        /// index. A null source throws when ListItems is read.
        /// </summary>
        public void MergeItems(ResultDataMgr mgrSource)
        {
            foreach (ResultData rslt in mgrSource.ListItems)
                AddItem(rslt.ItemValue, rslt.ItemType);

        }

        /// <summary>
        /// Add an item into array
        /// </summary>
        /// <param name="item"></param>
        /// <param name="itemType"></param>
        public ResultData AddItem(string item, ResultData.EItemType itemType)
        {
            return AddItem(null, item, itemType);
        }

        /// <summary>
        /// Add an item into array
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="item"></param>
        /// <param name="itemType"></param>
        public ResultData AddItem(ResultData parent, string item, ResultData.EItemType itemType)
        {
            ResultData newData = null;

            // Counting happens before the empty-text check: AddItem("", Error) sets HasErrors and
            // makes NumErrorMessages 1, but stores nothing and returns null.
            switch (itemType)
            {
                case ResultData.EItemType.Error:
                    m_HasErrors = true;
                    m_NumErrMessages++;
                    break;

                case ResultData.EItemType.Information:
                    m_NumInfoMessages++;
                    break;

                case ResultData.EItemType.Warning:
                    m_HasWarning = true;
                    m_NumWarnMessages++;
                    break;

            }

            if (!string.IsNullOrEmpty(item))
            {
                m_HasRows = true;
                newData = new ResultData(item, itemType);
                // A nested row still updates this manager's counters but does not appear in
                // ListItems.
                if (parent == null)
                    m_arryItems.Add(newData);
                else
                    parent.Details.Add(newData);

            }

            // Null when the text was null or empty, so a caller that uses the result as a later
            // parent gets top-level placement instead.
            return newData;

        }
    }
    
    /// <summary>
    /// Represents single row in a ResultDataMgr array
    /// </summary>
    public class ResultData
    {
        private string m_strItemValue;
        /// <summary>
        /// -1 marks "not set", but both constructors always replace it with a real index.
        /// </summary>
        private int m_nImageIndex = -1;
        private EItemType m_eItemType;

        /// <summary>
        /// Image indexes matching the three item types, picked by GetDefaultImageIndex.
        /// </summary>
        public const int IMG_OK = 0;
        public const int IMG_WARNING = 1;
        public const int IMG_ERROR = 2;

        public enum EItemType
        {
            Information,
            Warning,
            Error
        }

        public string ItemValue { get => m_strItemValue; set => m_strItemValue = value; }

        public int ImageIndex { get => m_nImageIndex; set => m_nImageIndex = value; }

        public EItemType ItemType { get => m_eItemType; set => m_eItemType = value; }


        private List<ResultData> lstDetails = new List<ResultData>(); 

        public List<ResultData> Details { get => lstDetails;  set => lstDetails = value; }
        
        /// <summary>
        /// Class constructor 
        /// </summary>
        /// <param name="item"></param>
        /// <param name="imageIndex"></param>
        /// <param name="itemType"></param>
        public ResultData(string item, int imageIndex, EItemType itemType)
        {
            this.ItemValue = item;
            this.ItemType = itemType;
            // ItemType must already be assigned here, because GetDefaultImageIndex reads it.
            this.ImageIndex = GetDefaultImageIndex();
            // -1 means keep the default: ("x", -1, Warning) gives 1, while ("x", 5, Warning) gives
            // 5.
            if (imageIndex != -1)
            this.ImageIndex = imageIndex;
        }

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="item"></param>
        /// <param name="itemType"></param>
        public ResultData(string item, EItemType itemType)
        {
            this.ItemValue = item;
            this.ItemType = itemType;
            this.ImageIndex = GetDefaultImageIndex();
        }

        /// <summary>
        /// Returns the index of the associated image based on ItemType
        /// </summary>
        /// <returns></returns>
        private int GetDefaultImageIndex()
        {
            // Starting at IMG_OK covers enum values that no case below matches.
            int nDefIdx = ResultData.IMG_OK;

            switch (this.ItemType)
            {
                case ResultData.EItemType.Information:
                    nDefIdx = ResultData.IMG_OK;
                    break;
                
                case ResultData.EItemType.Warning:
                    nDefIdx = ResultData.IMG_WARNING;
                    break;
                
                case ResultData.EItemType.Error:
                    nDefIdx = ResultData.IMG_ERROR;
                    break;
            }

            return nDefIdx;

        }

    }

    /// <summary>
    /// Describes one share: host server, share name, local path, type flags and remark.
    /// </summary>
    public class Share
    {
        private string m_server;
        private string m_netName;
        private string m_path;
        private ShareType m_shareType;
        private string m_remark;

        public Share(string server, string netName, string path,
            ShareType shareType, string remark)
        {
            // Only the exact FileSystem type, with no other flags, named ADMIN$ gains the Hidden
            // flag. That then makes IsFileSystem false for it.
            if (ShareType.FileSystem == shareType
                && "ADMIN$" == netName)
                shareType |= ShareType.Hidden;

            m_server = server;
            m_netName = netName;
            m_path = path;
            m_shareType = shareType;
            m_remark = remark;
        }

        public string Server { get { return m_server; } }
        public string NetName { get { return m_netName; } }
        public string Path { get { return m_path; } }
        public ShareType ShareType { get { return m_shareType; } }
        public string Remark { get { return m_remark; } }



        public bool IsFileSystem
        {
            get
            {
                // Tested in order: any IPC, Hidden or Mask bit gives false. No FileSystem bit
                // gives true. Exactly FileSystem needs a non-empty share name. Any other mix gives
                // false.
                if (0 != (m_shareType & ShareType.IPC)) return false;
                if (0 != (m_shareType & ShareType.Hidden)) return false;
                if (0 != (m_shareType & ShareType.Mask)) return false;
                if (0 == (m_shareType & ShareType.FileSystem)) return true;
                if (ShareType.FileSystem == m_shareType)
                {
                    if (null != m_netName && 0 < m_netName.Length)
                        return true;
                }
                return false;
            }
        }

        public System.IO.DirectoryInfo Root
        {
            get
            {
                // A local share (empty server) that has a path maps to that local path. A local
                // share with no path, or a remote one, maps to the UNC name. A share that is not a
                // file-system share gives null.
                if (IsFileSystem)
                    if (null == m_server || 0 == m_server.Length)
                        if (null == m_path || 0 == m_path.Length)
                            return new System.IO.DirectoryInfo(ToString());
                        else
                            return new System.IO.DirectoryInfo(m_path);
                    else
                        return new System.IO.DirectoryInfo(ToString());
                return null;
            }
        }

        public override string ToString()
        {
            // An empty server is replaced by this machine's name: server "" and share "data" give
            // \\<machine name>\data.
            return string.Format(@"\\{0}\{1}",
                null == m_server || 0 == m_server.Length ? System.Environment.MachineName : m_server,
                this.m_netName);
        }

        public bool MatchesPath(string path)
        {
            // An empty path matches any file-system share. Otherwise the test is a
            // case-insensitive prefix check: share path "C:\Data" matches "c:\data\x".
            if (!IsFileSystem) return false;
            if (null == path || 0 == path.Length) return true;
            return null != this.m_path && path.ToLower().StartsWith(this.m_path.ToLower());
        }
    }
}
