/*
 * Builds a tree of result messages, where each node holds text, a severity, an image index and a
 * list of child nodes. When no explicit index is given, or -1 is passed, the constructor derives
 * the index from the severity, so ItemType must be assigned before that lookup.
 */
using System.Collections.Generic;

namespace QlmLicenseLib
{
    public class ResultData
    {
        public enum EItemType { Information, Warning, Error };

        private string _itemValue;
        public string ItemValue
        {
            get { return _itemValue; }
            set { _itemValue = value; }
        }

        private int _imageIndex = -1;
        public const int IMG_OK = 0;
        public const int IMG_WARNING = 1;
        public const int IMG_ERROR = 2;
        public int ImageIndex
        {
            get { return _imageIndex; }
            set { _imageIndex = value; }
        }

        private EItemType _itemType = EItemType.Information;
        public EItemType ItemType
        {
            get { return _itemType; }
            set { _itemType = value; }
        }

        /// <summary>
        /// Starts as an empty list, so children can be added straight away.
        /// </summary>
        private List<ResultData> _details = new List<ResultData>();
        public List<ResultData> Details
        {
            get { return _details; }
            set { _details = value; }
        }
        
        public ResultData(string item, int imageIndex, EItemType itemType)
        {
            ItemValue = item;
            ItemType = itemType;
            // Passing -1 with Error yields IMG_ERROR (2), while any other value, such as 5, is
            // stored unchecked.
            if (imageIndex == -1)
                _imageIndex = GetImageByItemValue();
            else
                ImageIndex = imageIndex;
        }

        public ResultData(string item, EItemType itemType)
        {
            ItemValue = item;
            ItemType = itemType;
            _imageIndex = GetImageByItemValue();
        }


        //================================== Private Function(s) ===============================================================================

        private int GetImageByItemValue()
        {
            // Maps Information to 0, Warning to 1 and Error to 2; the final return 0 is reached
            // only for an enum value outside these three.
            if (ItemType == EItemType.Information)
                return IMG_OK;
            else if (ItemType == EItemType.Warning)
                return IMG_WARNING;
            else if (ItemType == EItemType.Error)
                return IMG_ERROR;
            return 0;
        }
        
    }
}
