/*
 * Collects result messages as a tree of ResultData items and keeps a count and flag for each
 * severity. AddItem is the one method that updates the counters and flags. MergeItems sends
 * another manager's items through it, so they are counted again here. Items with null or empty
 * text are still counted but are not stored.
 */
using System;
using System.Collections.Generic;

namespace QlmLicenseLib
{
    public class ResultDataMgr
    {
        private List<ResultData> _listItems = new List<ResultData>();

        public List<ResultData> ListItems
        {
            get => _listItems;
            // Replacing the list does not recompute the counters or the HasRows, HasWarning and
            // HasErrors flags.
            set => _listItems = value;
        }

        private bool _hasErrors = false;
        public bool HasErrors
        {
            get => _hasErrors;
            set => _hasErrors = value;
        }

        private bool _hasWarning = false;
        public bool HasWarning
        {
            get => _hasWarning;
            set => _hasWarning = value;
        }

        private bool _hasRows = false;
        public bool HasRows
        {
            get => _hasRows;
            set => _hasRows = value;
        }

        private int _numInfoMsgs = 0;
        public int NumInfoMessages
        {
            get => _numInfoMsgs;
            set => _numInfoMsgs = value;
        }

        private int _numWarnMsgs = 0;
        public int NumWarningMessages
        {
            get => _numWarnMsgs;
            set => _numWarnMsgs = value;
        }

        private int _numErrMsgs = 0;
        public int NumErrorMessages
        {
            get => _numErrMsgs;
            set => _numErrMsgs = value;
        }

        #region public methods
        /// <summary>
        /// Only the source's top-level items are copied, each as a new root here, and their child
        /// items are not carried over.
        /// </summary>
        public void MergeItems(ResultDataMgr mgrSource)
        {
            foreach (var item in mgrSource.ListItems)
            {
                AddItem(item.Item, item.ItemType);
            }
        }

        public ResultData AddItem(string item,
            ResultData.EItemType itemType)
        {
            return AddItem(null, item, itemType);
        }

        public ResultData AddItem(ResultData parent,
            string item,
            ResultData.EItemType itemType)
        {
            ResultData resultItem = null;

            // Any type other than Warning or Error is counted as info.
            switch (itemType)
            {
                default: _numInfoMsgs++; break;
                case ResultData.EItemType.Warning: _numWarnMsgs++; _hasWarning = true; break;
                case ResultData.EItemType.Error: _numErrMsgs++; _hasErrors = true; break;
            }

            // The counter above has already been incremented, so an empty message raises a count
            // without adding a row and returns null.
            if (!String.IsNullOrEmpty(item))
            {
                bool bIsRoot = false;

                bIsRoot = (parent == null);

                resultItem = new ResultData(item, itemType);

                // Passing an item returned by an earlier call as the parent nests the new item
                // under it.
                if (bIsRoot)
                {
                    ListItems.Add(resultItem);
                } else
                {
                    parent.ChildItems.Add(resultItem);
                }

                _hasRows = true;
            }

            return resultItem;
        }
        #endregion
    }
}
