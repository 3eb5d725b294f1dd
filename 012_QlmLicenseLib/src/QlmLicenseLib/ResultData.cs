/*
 * Holds one result entry: a text value, a severity type, an image index and a list of nested
 * detail entries that can form a tree. Both constructors set the severity first and then derive
 * the image index from it, mapping Information, Warning and Error to 0, 1 and 2.
 */
using System.Collections.Generic;

namespace QlmLicenseLib
{
    public class ResultData
    {
        /// <summary>
        /// Image index constants; each one has the same number as the EItemType it stands for.
        /// </summary>
        public const int IMG_OK      = 0;
        public const int IMG_WARNING = 1;
        public const int IMG_ERROR   = 2;

        public string ItemValue { get; set; }
        public int ImageIndex { get; set; } = -1;
        public EItemType ItemType { get; set; } = EItemType.Information;
        /// <summary>
        /// Details starts as an empty list, so callers can add to it without a null check.
        /// </summary>
        public List<ResultData> Details { get; set; } = new List<ResultData>();

        //constructor
        public ResultData(string item, int imageIndex, EItemType itemType)
        {
            bool isEmpty;

            if (item != null)
                ItemValue = item;

            // ItemType must be set before the image is derived, because ImageOfItemType reads it.
            ItemType = itemType;

            // -1 means no image was passed, so a call with -1 and Warning gets ImageIndex 1; any
            // other value is kept as passed, even if out of range.
            if (imageIndex == -1)
            {
                isEmpty = true;
            }
            else
            {
                isEmpty = false;
            }

            if (isEmpty == true)
            {
                ImageIndex = ImageOfItemType();
            }
            else
            {
                ImageIndex = imageIndex;
            }
        }

        public ResultData(string item, EItemType itemType)
        {
            if (item != null)
                ItemValue = item;

            ItemType = itemType;
            ImageIndex = ImageOfItemType();
        }

        private int ImageOfItemType()
        {
            // An enum value outside the three names, such as a cast 5, matches no branch and stays
            // 0 (IMG_OK).
            int ret = 0;
            bool is_EItemType_Warning;
            bool is_EItemType_Error;

            if (ItemType == EItemType.Information)
            {
                ret = IMG_OK;
            }
            else
            {
                is_EItemType_Warning = (ItemType == EItemType.Warning);

                if (is_EItemType_Warning == true)
                {
                    ret = IMG_WARNING;
                }
                else
                {
                    is_EItemType_Error = (ItemType == EItemType.Error);

                    if (is_EItemType_Error == true)
                    {
                        ret = IMG_ERROR;
                    }
                }
            }
            
            return ret;
        }

        public enum EItemType { Information = 0, Warning = 1, Error = 2 };
    }
}
