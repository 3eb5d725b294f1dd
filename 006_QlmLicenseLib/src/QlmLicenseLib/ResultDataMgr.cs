/*
 * Collects status messages into a tree of ResultData entries and keeps per-severity flags and
 * counters alongside it. AddItem bumps the counter for the message's type before it looks at the
 * text. An empty or null message is therefore counted but adds no row, and the call returns null.
 * A non-empty message becomes a top-level entry, or is nested under a given parent's Details.
 * MergeItems re-adds another manager's top-level entries through AddItem, which recounts them
 * here. ResultData derives its image index from its item type.
 */
using System.Collections.Generic;

namespace QlmLicenseLib
{
    public class ResultDataMgr
    {
        /// <summary>
        /// Top-level entries owned by this manager. The setter swaps the list without touching the
        /// flags or counters, so those can then disagree with its contents.
        /// </summary>
        private List<ResultData> mListItems = new List<ResultData>();
        /// <summary>
        /// The flags and counters are changed only by AddItem or by their public setters. Nothing
        /// recomputes them from ListItems.
        /// </summary>
        private bool mHasErrors = false;
        private bool mHasWarnings = false;
        private bool mHasRows = false;
        private int mNumInfoMessages = 0;
        private int mNumWarningMessages = 0;
        private int mNumErrorMessages = 0;

        public List<ResultData> ListItems
        {
            get { return mListItems; }
            set { mListItems = value; }
            
        }
        public bool HasErrors
        {
            get { return mHasErrors; }
            set { mHasErrors = value; }
        }
        public bool HasWarning
        {
            get { return mHasWarnings; }
            set { mHasWarnings = value; }
        }
        public bool HasRows
        {
            get { return mHasRows; }
            set { mHasRows = value; }
        }
        public int NumInfoMessages
        {
            get { return mNumInfoMessages; }
            set { mNumInfoMessages = value; }
        }
        public int NumWarningMessages
        {
            get { return mNumWarningMessages; }
            set { mNumWarningMessages = value; }
        }
        public int NumErrorMessages
        {
            get { return mNumErrorMessages; }
            set { mNumErrorMessages = value; }        
        }

        /// <summary>
        /// Only the text and type of each top-level source item are copied. Nested Details and any
        /// custom ImageIndex are lost, and the image index is recomputed. Empty messages the source
        /// counted do not carry over. The source must not be this same manager, because adding to
        /// the list being enumerated throws InvalidOperationException.
        /// </summary>
        public void MergeItems(ResultDataMgr mgrSource)
        {
            foreach (ResultData item in mgrSource.ListItems)
            {
                this.AddItem(item.ItemValue, item.ItemType);
            }
        }

        public ResultData AddItem(string item, ResultData.EItemType itemType)
        {
            return AddItem(null, item, itemType);
        }

        public ResultData AddItem(ResultData parent, string item, ResultData.EItemType itemType)
        {
            ResultData rItem = null;
            // Counting happens before the empty check. For example, AddItem("", Error) sets
            // HasErrors and makes NumErrorMessages 1, yet ListItems stays empty and the call
            // returns null.
            if (itemType == ResultData.EItemType.Error)
            {
                mHasErrors = true;
                mNumErrorMessages++;
            }
            else if (itemType == ResultData.EItemType.Warning)
            {
                mHasWarnings = true;
                mNumWarningMessages++;
            }
            else
            {
                // Any type other than Error or Warning, including Information, is counted as an
                // info message.
                mNumInfoMessages++;
            }

            if (!string.IsNullOrEmpty(item))
            {
                mHasRows = true;
                rItem = new ResultData(item, itemType);
                if (parent == null)
                {
                    mListItems.Add(rItem);
                }
                else
                {
                    // Nested items are counted in this manager's totals just like top-level ones.
                    // They are reachable only through the parent's Details, not through ListItems.
                    parent.Details.Add(rItem);
                }
            }
            return rItem;
        }
    }

    public class ResultData
    {
        /// <summary>
        /// -1 marks "derive from ItemType" in the three-argument constructor.
        /// </summary>
        private int mImageIndex = -1;
        private EItemType mItemType = EItemType.Information;
        private List<ResultData> mDetails = new List<ResultData>();

        /// <summary>
        /// These values match what GetImageIndex returns (0, 1, 2), although GetImageIndex uses
        /// literals rather than these constants.
        /// </summary>
        public const int IMG_OK = 0;
        public const int IMG_WARNING = 1;
        public const int IMG_ERROR = 2;

        public enum EItemType { Information, Warning, Error };

        public string ItemValue { get; set; }
        public int ImageIndex
        {
            get { return mImageIndex; }
            set { mImageIndex = value; }
        }
        /// <summary>
        /// Setting ItemType after construction does not update ImageIndex. The index stays whatever
        /// the constructor derived or was given.
        /// </summary>
        public EItemType ItemType
        {
            get { return mItemType; }
            set { mItemType = value; }
        }
        public List<ResultData> Details
        {
            get { return mDetails; }
            set { mDetails = value; }
        }

        /// <summary>
        /// If imageIndex is -1, it is derived from the type: ("x", -1, Warning) gives 1. Any other
        /// value is stored unchecked: ("x", 7, Error) keeps 7.
        /// </summary>
        public ResultData(string item, int imageIndex, EItemType itemType)
        {
            this.ItemValue = item;
            this.ItemType = itemType;
            if (imageIndex == -1)
            {
                // ItemType is assigned first because GetImageIndex reads it.
                this.mImageIndex = this.GetImageIndex();
            }
            else
            {
                this.ImageIndex = imageIndex;
            }
        }

        public ResultData(string item, EItemType itemType)
        {
            this.ItemValue = item;
            this.ItemType = itemType;
            this.mImageIndex = this.GetImageIndex();
        }

        /// <summary>
        /// Maps Information to 0, Warning to 1 and Error to 2. A value outside the enum, such as
        /// one cast from an int, falls back to 0.
        /// </summary>
        private int GetImageIndex()
        {
            int index = 0;
            if (this.ItemType == EItemType.Information)
            {
                index = 0;
            }
            else if (this.ItemType == EItemType.Warning)
            {
                index = 1;
            }
            else if (this.ItemType == EItemType.Error)
            {
                index = 2;
            }
            return index;
        }
    }
}
