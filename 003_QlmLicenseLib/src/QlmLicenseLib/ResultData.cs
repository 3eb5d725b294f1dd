/*
 * Holds one result entry, with a text value, a severity type, an image index and a list of child
 * entries, so results can nest as a tree. The constructors fill the image index from the type
 * unless a caller supplies an explicit one.
 */
using System.Collections.Generic;

namespace QlmLicenseLib
{
    public class ResultData
    {
        public const int IMG_OK = 0;
        public const int IMG_WARNING = 1;
        public const int IMG_ERROR = 2;

        private int imageIndex = -1;
        private EItemType itemType = EItemType.Information;
        private List<ResultData> details = new();
        private string itemValue;

        public ResultData(string item, int imageIndex, EItemType itemType)
        {
            this.itemValue = item;
            this.itemType = itemType;
            // -1 means derive the index, so Warning gives 1; any other value is stored unchanged.
            if (imageIndex == -1)
            {
                // itemType is assigned first because GetImageIndexFromType reads ItemType.
                this.imageIndex = this.GetImageIndexFromType();
            }
            else
            {
                this.imageIndex = imageIndex;
            }
        }

        public ResultData(string item, EItemType itemType)
        {
            this.itemValue = item;
            this.itemType = itemType;
            this.imageIndex = this.GetImageIndexFromType();
        }

        public string ItemValue
        {
            get { return this.itemValue; }
            set { this.itemValue = value; }
        }

        public int ImageIndex
        {
            get { return this.imageIndex; }
            set { this.imageIndex = value; }
        }

        /// <summary>
        /// Changing ItemType later leaves ImageIndex as it was.
        /// </summary>
        public EItemType ItemType
        {
            get { return this.itemType; }
            set { this.itemType = value; }
        }

        /// <summary>
        /// Starts as an empty list; the setter can replace it with any list, even null.
        /// </summary>
        public List<ResultData> Details
        {
            get { return this.details; }
            set { this.details = value; }
        }

        /// <summary>
        /// Maps Information, Warning and Error to 0, 1 and 2, the same values as IMG_OK,
        /// IMG_WARNING and IMG_ERROR.
        /// </summary>
        private int GetImageIndexFromType()
        {
            int ret = 0;
            if (this.ItemType == EItemType.Information)
            {
                ret = 0;
            }
            else if (this.ItemType == EItemType.Warning)
            {
                ret = 1;
            }
            else if (this.ItemType == EItemType.Error)
            {
                ret = 2;
            }

            return ret;
        }

        public enum EItemType
        {
            Information,
            Warning,
            Error
        }
    }
}
