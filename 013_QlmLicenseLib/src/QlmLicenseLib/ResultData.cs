/*
 * ResultData holds one entry of a nested result list: its text, a severity kind, an image index
 * and child entries in Details. When a constructor gets no index, or gets -1, it derives the index
 * from the kind: Information gives 0, Warning gives 1 and Error gives 2, matching the IMG_
 * constants. The index is fixed at construction, so setting ItemType later does not change
 * ImageIndex.
 */
using System.Collections.Generic;

namespace QlmLicenseLib
{
    public class ResultData
    {
        private string itemValue;
        public const int IMG_OK = 0;
        public const int IMG_WARNING = 1;
        public const int IMG_ERROR = 2;
        /// <summary>
        /// -1 is the sentinel the first constructor treats as "derive the index from ItemType".
        /// </summary>
        private int imageIndex = -1;

        private ResultData.EItemType itemType = ResultData.EItemType.Information;
        /// <summary>
        /// Details starts as an empty list and is null only if a caller assigns null through the
        /// setter.
        /// </summary>
        private List<ResultData> details = new List<ResultData>();

        public string ItemValue
        {
            get { return itemValue; }
            set { itemValue = value; }
        }

        public int ImageIndex
        {
            get { return imageIndex; }
            set { imageIndex = value; }
        }

        public ResultData.EItemType ItemType
        {
            get { return itemType; }
            set { itemType = value; }
        }

        public List<ResultData> Details
        {
            get { return details; }
            set { details = value; }
        }

        public ResultData(string item, int imageIndex, ResultData.EItemType itemType)
        {
            ItemValue = item;
            ItemType = itemType;

            bool imageIndex1check;
            // For example, passing -1 with Warning stores 1, while passing 5 keeps 5 whatever the
            // kind.
            if (imageIndex == -1)
            {
                imageIndex1check = true;
            }
            else
            {
                imageIndex1check = false;
            }

            if (imageIndex1check)
            {
                // ItemType must already be assigned above, because the lookup reads it.
                this.imageIndex = GetImageIndexFromType();
            }
            else
            {
                ImageIndex = imageIndex;
            }
        }

        public ResultData(string item, ResultData.EItemType itemType)
        {
            ItemValue = item;
            ItemType = itemType;
            imageIndex = GetImageIndexFromType();
        }

        private int GetImageIndexFromType()
        {
            // An enum value outside the three named members matches no branch and keeps this 0.
            int num = 0;
            if (ItemType == ResultData.EItemType.Information)
            {
                num = 0;
            }
            else
            {
                bool isWarning = ItemType == ResultData.EItemType.Warning;
                int num1;
                if (isWarning)
                {
                    num1 = 0;
                }
                else
                {
                    num1 = 1;
                }
                if (num1 == 0)
                {
                    num = 1;
                }
                else
                {
                    bool isError = ItemType == ResultData.EItemType.Error;
                    int num2;
                    if (isError)
                    {
                        num2 = 0;
                    }
                    else
                    {
                        num2 = 1;
                    }
                    if (num2 == 0)
                    {
                        num = 2;
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// Member order lines up with the IMG_ values, but GetImageIndexFromType maps them by
        /// explicit comparison, not by casting.
        /// </summary>
        public enum EItemType
        {
            Information,
            Warning,
            Error
        }
    }
}
