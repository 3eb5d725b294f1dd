/*
 * Holds one result message with a severity and an image index, plus a Details list of child
 * results, so results can nest as a tree. Both constructors assign ItemType before deriving the
 * index, because the derivation reads it. Information maps to IMG_OK (0), Warning to IMG_WARNING
 * (1) and Error to IMG_ERROR (2).
 */
using System.Collections.Generic;

namespace QlmLicenseLib
{
    public class ResultData
    {
        public enum EItemType { Information, Warning, Error }

        public const int IMG_OK = 0;
        public const int IMG_WARNING = 1;
        public const int IMG_ERROR = 2;

        private string _itemValue;
        public string ItemValue
        {
            get { return _itemValue; }
            set { _itemValue = value; }
        }

        /// <summary>
        /// -1 marks the index as not yet chosen, and the constructors always replace it.
        /// </summary>
        private int _imageIndex = -1;
        public int ImageIndex
        {
            get { return _imageIndex; }
            set { _imageIndex = value; }
        }

        private EItemType _itemType;
        public EItemType ItemType
        {
            get { return _itemType; }
            set { _itemType = value; }
        }

        /// <summary>
        /// Starts as an empty list so children can be added at once, though the setter may later
        /// replace it with null.
        /// </summary>
        private List<ResultData> _details = new List<ResultData>();
        public List<ResultData> Details
        {
            get { return _details; }
            set { _details = value; }
        }

        /// <summary>
        /// ResultData constructor with an explicit image index (-1 derives it from the item type).
        /// </summary>
        public ResultData(string item, int imageIndex, EItemType itemType)
        {
            ItemValue = item;
            ItemType = itemType;
            // Passing -1 falls back to the type, e.g. ("x", -1, Warning) yields 1; any other
            // value, even one outside 0 to 2, is kept as given.
            if (imageIndex == -1)
                _imageIndex = getImageIndex();
            else
                ImageIndex = imageIndex;
        }

        /// <summary>
        /// ResultData constructor that derives the image index from the item type.
        /// </summary>
        public ResultData(string item, EItemType itemType)
        {
            ItemValue = item;
            ItemType = itemType;
            _imageIndex = getImageIndex();
        }

        private int getImageIndex()
        {
            // The 0 start value is returned only for an ItemType outside the three named members,
            // such as a cast integer.
            int idx = 0;
            if (ItemType == EItemType.Information)
                idx = IMG_OK;
            else if (ItemType == EItemType.Warning)
                idx = IMG_WARNING;
            else if (ItemType == EItemType.Error)
                idx = IMG_ERROR;
            return idx;
        }
    }
}
