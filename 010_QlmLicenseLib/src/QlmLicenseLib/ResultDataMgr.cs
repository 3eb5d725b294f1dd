/*
 * Collects result messages in a list of ResultData items, which can nest through each item's
 * Details list. Every AddItem call also updates per-severity counters and flags, so a caller can
 * check HasErrors or NumErrorMessages without walking the tree. MergeItems copies another
 * manager's top-level messages through the same AddItem path, so the counters and flags stay in
 * step with what was added.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QlmLicenseLib
{
    public class ResultDataMgr
    {
        /// <summary>
        /// Holds only top-level items; child items live in the Details list of their parent.
        /// </summary>
        private List<ResultData> listItems = new List<ResultData>();
        private bool hasErrors;
        private bool hasWarning;
        private bool hasRows;
        private int numInfoMessages;
        private int numWarningMessages;
        private int numErrorMessages;

        public List<ResultData> ListItems
        {
            get
            {
                return listItems;
            }
            set
            {
                listItems = value;
            }
        }

        public bool HasErrors
        {
            get
            {
                return hasErrors;
            }

            set
            {
                hasErrors = value;
            }
        }

        public bool HasWarning
        {
            get
            {
                return hasWarning;
            }

            set
            {
                hasWarning = value;
            }
        }

        public bool HasRows
        {
            get
            {
                return hasRows;
            }

            set
            {
                hasRows = value;
            }
        }

        public int NumInfoMessages
        {
            get
            {
                return numInfoMessages;
            }

            set
            {
                numInfoMessages = value;
            }
        }

        public int NumWarningMessages
        {
            get
            {
                return numWarningMessages;
            }

            set
            {
                numWarningMessages = value;
            }
        }

        public int NumErrorMessages
        {
            get
            {
                return numErrorMessages;
            }

            set
            {
                numErrorMessages = value;
            }
        }

        /// <summary>
        /// Re-adds each top-level source item as a new ResultData. The source items' Details lists
        /// are not copied, and the counts are rebuilt from the item types rather than taken from
        /// the source's counters. For example, a source holding one Error and two Information items
        /// adds 1 to NumErrorMessages and 2 to NumInfoMessages here.
        /// </summary>
        public void MergeItems(ResultDataMgr mgrSource)
        {
            foreach (ResultData item in mgrSource.ListItems)
            {
                AddItem(item.ItemValue, item.ItemType);
            }
        }

        // Add-item version.
        public ResultData AddItem(String item, ResultData.EItemType itemType)
        {
            // A null parent puts the new item at the top level.
            return AddItem(null, item, itemType);
        }

        // Add-item version.
        public ResultData AddItem(ResultData parent, String item,
            ResultData.EItemType itemType)
        {
            ResultData return_result = null ;

            // The counters and flags are updated before the text is checked, so an empty or null
            // message still counts toward its severity even though no item is stored for it.
            switch (itemType)
            {
                case ResultData.EItemType.Error:
                    hasErrors = true ;
                    this.numErrorMessages++ ;
                    break ;

                case ResultData.EItemType.Warning:
                    hasWarning = true ;
                    this.numWarningMessages++ ;
                    break ;

                // Any value other than Warning or Error, including a cast integer outside the
                // enum, counts as information.
                default: // Information.
                    this.numInfoMessages++ ;
                    break ;
            }

            // HasRows becomes true only when a non-empty message is actually stored. For empty
            // text the method returns null.
            if (!string.IsNullOrEmpty(item))
            {
                hasRows = true;
                return_result = new ResultData(item, itemType);
                if (parent != null)
                {
                    parent.Details.Add(return_result);
                }
                else
                {
                    listItems.Add(return_result);
                }
            }
            return return_result;
        }
    }

    /// <summary>
    /// Holds one message, its severity, the image index used to display it, and any nested child
    /// messages.
    /// </summary>
    public class ResultData
    {
        public enum EItemType
        {
            Information = 0,
            Warning = 1,
            Error = 2
        }

        public const int IMG_OK = 0;
        public const int IMG_WARNING = 1;
        public const int IMG_ERROR = 2;

        private String _item;
        private int _imageIndex = -1;
        private EItemType _itemType;
        private List<ResultData> _details = new List<ResultData>();

        // New-item version.
        public ResultData(String item, int imageIndex, EItemType itemType)
        {
            // _itemType must be assigned before GetImageIndex runs, because that method reads
            // ItemType.
            _item = item;
            _itemType = itemType;
            if (imageIndex != -1)
            {
                _imageIndex = imageIndex;
            }
            else
            {
                _imageIndex = GetImageIndex();
            }
        }

        // New-item version.
        public ResultData(String item, EItemType itemType)
        {
            _item = item;
            _itemType = itemType;
            _imageIndex = GetImageIndex();
        }

        /// <summary>
        /// Maps the item type to its image index.
        /// </summary>
        private int GetImageIndex()
        {
            int return_result = IMG_OK ;

            if (ItemType != EItemType.Information)
            {
                if (ItemType == EItemType.Warning)
                {
                    return_result = IMG_WARNING ;
                }
                else if (ItemType == EItemType.Error)
                {
                    return_result = IMG_ERROR ;
                }
            }

            return return_result ;
        }

        public String ItemValue
        {
            get
            {
                return _item;
            }
            set
            {
                _item = value;
            }
        }

        public int ImageIndex
        {
            get
            {
                return _imageIndex;
            }
            set
            {
                _imageIndex = value;
            }
        }

        public EItemType ItemType
        {
            get
            {
                return _itemType;
            }
            set
            {
                _itemType = value;
            }
        }

        public List<ResultData> Details
        {
            get
            {
                return _details;
            }
            set
            {
                _details = value;
            }
        }
    }
}
