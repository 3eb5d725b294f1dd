using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.IO.IsolatedStorage;

namespace IsUIUtils
{
    /// <summary>
    /// Data grid view that can store and restore the order of its columns.
    /// </summary>
    public class IsDataGridView : DataGridView
    {
        ///<summary>If not empty, a name in isolated storage of a file that stores the 
        ///order of columns displayed in the data grid view</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string IsolatedStorageName
        {
            get
            {
                return m_strIsolatedStorageName;
            }
            set
            {
                m_strIsolatedStorageName = value;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Writes the column order out before the control is released, so a dispose stores
            // whatever order the user last left; any failure is swallowed inside
            // CacheDisplayOrder.
            CacheDisplayOrder();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Stores the current order of the columns in isolated storage
        /// </summary>
        public void CacheDisplayOrder()
        {
            try
            {
                // An empty name turns caching off. A null name throws here and the outer catch
                // swallows it, so nothing is written.
                if (m_strIsolatedStorageName.Length>0)
                {
                    IsolatedStorageFileStream isoStream = null;
                    IsolatedStorageFile isoTableFile = null;
                    try
                    {
                        // The store is scoped by user, assembly and domain, so each user gets a
                        // separate file per application; SetDisplayOrder must open the same scope
                        // to find it.
                        isoTableFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Domain, null, null);
                        // FileMode.Create truncates any earlier file, so the stored order always
                        // reflects only the latest call.
                        isoStream = new IsolatedStorageFileStream(m_strIsolatedStorageName, FileMode.Create, isoTableFile);
                        // Position i holds the DisplayIndex of the column at collection index i.
                        // Example: with three columns where the third was dragged first, the array
                        // is {1,2,0}.
                        int[] dispArray = new int[this.Columns.Count];
                        for (int i=0; i<this.Columns.Count; i++)
                            dispArray[i] = this.Columns[i].DisplayIndex;
                        new System.Xml.Serialization.XmlSerializer(typeof(int[])).Serialize(isoStream, dispArray);
                    }
                    finally
                    {
                        // The stream is closed even when serialization throws, before the outer
                        // catch discards the error.
                        if (isoStream!=null) isoStream.Close();
                        if (isoTableFile!=null) isoTableFile.Dispose();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Populates the object with the initial order of the columns
        /// </summary>
        /// <param name="cols">Array of column indexes</param>
        public void SetDisplayOrder(ArrayList cols)
        {
            m_arrayDisplayOrder = cols;
        }

        /// <summary>
        /// Order the columns
        /// </summary>
        /// <param name="colIndexes"></param>
        public void OrderColumns(StringCollection colIndexes)
        {
            // Any malformed entry, such as one with no colon or a non-numeric index, throws and
            // stops the loop; entries already applied stay in effect.
            try
            {
                // Always zero, so each search starts from the first column and the entries may
                // come in any order.
                int lastCol = 0;
                foreach (string strColumnInfo in colIndexes)
                {
                    // strColumnInfo is in the format ColName:DisplayIndex
                    string[] strs = strColumnInfo.Split(':');
                    int i;
                    for (i = lastCol; i < this.Columns.Count; ++i)
                    {
                        // Column names match case-insensitively. An entry naming no column is
                        // skipped silently.
                        if (string.Compare(strs[0], this.Columns[i].Name, true) == 0)
                            break;
                    }
                    if (i < this.Columns.Count)
                        this.Columns[i].DisplayIndex = Convert.ToInt32(strs[1]);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Caches and sets the display order for this object
        /// </summary>
        public void SetDisplayOrder()
        {
            // Must use the same scope flags as CacheDisplayOrder, or the file written there is not
            // found.
            IsolatedStorageFile isoTableFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Domain, null, null);
            string[] fileNames = isoTableFile.GetFileNames("*.*");
            bool bMustOpen = false;
            foreach (string strFileName in fileNames)
            {
                // The names are compared case-insensitively, and the file is opened only if it is
                // present, so the first run, before anything has been cached, leaves the designer
                // order as it is.
                if (string.Compare(strFileName, m_strIsolatedStorageName, true) == 0)
                    bMustOpen = true;
            }
            if (!bMustOpen)
            {
                isoTableFile.Dispose();
                return;
            }
            IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(m_strIsolatedStorageName, 
                FileMode.Open, isoTableFile);
            try
            {
                // A corrupt file makes Deserialize throw, and the catch below leaves the columns
                // as they were. A missing array becomes null, and the NullReferenceException that
                // follows is also caught.
                int[] dispArray = new System.Xml.Serialization.XmlSerializer(typeof(int[])).Deserialize(isoStream) as int[];
                for (int i=0; i<dispArray.Length; i++)
                {
                    // Extra entries from an older, wider grid are ignored. If the grid has more
                    // columns, those beyond the stored array keep their order.
                    if (i>=this.Columns.Count)
                        break;
                    // Each assignment shifts the DisplayIndex of other columns, so the restored
                    // order matches the stored one only while the column set is unchanged.
                    this.Columns[i].DisplayIndex = dispArray[i];
                }
            }
            catch
            {
            }
            finally
            {
                isoStream.Close();
                isoTableFile.Dispose();
            }
        }

        /// <summary>
        /// Gets an integer value from a data grid view cell
        /// </summary>
        /// <param name="row"></param>
        /// <param name="field"></param>
        public static int GetIntValue(DataGridViewRow row, string field, int def)
        {
            int nRetVal = def;
            try
            {
                // Unknown column names throw and fall back to def, as do values that Convert
                // cannot turn into an int, such as "abc" or DBNull.
                DataGridViewCell cell = row.Cells[field];
                if (cell != null)
                {
                    object cellValue = cell.Value;
                    if (cellValue != null)
                        nRetVal = Convert.ToInt32(cellValue);
                }
            }
            catch
            {
                // The converted value is never kept on failure; the caller's default is always
                // returned.
                nRetVal = def;
            }
            return nRetVal;
        }

        /// <summary>
        /// Gets a boolean value from a data grid view cell
        /// </summary>
        /// <param name="row"></param>
        /// <param name="field"></param>
        public static bool GetBoolValue(DataGridViewRow row, string field, bool def)
        {
            bool nRetVal = def;
            try
            {
                DataGridViewCell cell = row.Cells[field];
                if (cell != null)
                {
                    object cellValue = cell.Value;
                    // Convert.ToBoolean accepts "True"/"False" strings and numbers, where 0 is
                    // false and any other number is true.
                    if (cellValue != null)
                        nRetVal = Convert.ToBoolean(cellValue);
                }
            }
            catch
            {
                nRetVal = def;
            }
            return nRetVal;
        }

        /// <summary>
        /// Gets a string value from a data grid view cell
        /// </summary>
        /// <param name="row"></param>
        /// <param name="field"></param>
        public static string GetValue(DataGridViewRow row, string field)
        {
            string strRetVal = string.Empty;
            try
            {
                DataGridViewCell cell = row.Cells[field];
                if (cell != null)
                {
                    object cellValue = cell.Value;
                    // A null value gives an empty string, while DBNull gives its own ToString
                    // result rather than null.
                    if (cellValue != null)
                        strRetVal = cellValue.ToString();
                }
            }
            catch
            {
                strRetVal = string.Empty;
            }
            return strRetVal;
        }

        /// <summary>
        /// Gets a date/time value from a data grid view cell
        /// </summary>
        /// <param name="row"></param>
        /// <param name="field"></param>
        public static DateTime GetDateValue(DataGridViewRow row, string field)
        {
            DateTime dtRetVal = DateTime.MinValue;
            try
            {
                DataGridViewCell cell = row.Cells[field];
                if (cell != null)
                {
                    object cellValue = cell.Value;
                    // This is a direct cast, not a conversion, so a date held as a string or as
                    // DBNull throws and the method returns DateTime.MinValue.
                    if (cellValue != null)
                        dtRetVal = (DateTime)cellValue;
                }
            }
            catch
            {
            }
            return dtRetVal;
        }

        
        /// <summary>
        /// Sets a boolean value to a data grid view cell
        /// </summary>
        /// <param name="row"></param>
        /// <param name="field"></param>
        /// <param name="val"></param>
        public static void SetBoolValue(DataGridViewRow row, string field, bool val)
        {
            try
            {
                // An unknown column or a value the cell rejects is ignored without notice.
                DataGridViewCell cell = row.Cells[field];
                if (cell != null)
                    cell.Value = val;
            }
            catch
            {
            }
        }

        ///<summary>If not empty, a name in isolated storage of a file that stores the 
        ///order of columns displayed in the data grid view</summary>
        private string m_strIsolatedStorageName = String.Empty;

        ///<summary>Stores the initial ordering of columns</summary>
        private ArrayList m_arrayDisplayOrder = new ArrayList(5);
    }
}
