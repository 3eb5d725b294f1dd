/*
 * Holds one result message with its severity, an image index for display, and a list of child
 * messages under it. The image index comes from the severity unless the caller supplies its own
 * value.
 */
using System.Collections.Generic;

namespace QlmLicenseLib
{
	public class ResultData
	{
		public enum EItemType
		{
			Information,
			Warning,
			Error
		}

		private string itemValue;

		/// <summary>
		/// -1 means "not chosen"; both constructors replace it before the object is used.
		/// </summary>
		private int imageIndex = -1;

		private EItemType itemType;

		private List<ResultData> details = new List<ResultData>();

		public const int IMG_OK = 0;

		public const int IMG_WARNING = 1;

		public const int IMG_ERROR = 2;

		public string ItemValue
		{
			get
			{
				return itemValue;
			}
			set
			{
				itemValue = value;
			}
		}

		public int ImageIndex
		{
			get
			{
				return imageIndex;
			}
			set
			{
				imageIndex = value;
			}
		}

		public EItemType ItemType
		{
			get
			{
				return itemType;
			}
			set
			{
				itemType = value;
			}
		}

		public List<ResultData> Details
		{
			get
			{
				return details;
			}
			set
			{
				details = value;
			}
		}

		public ResultData(string item, int imageIndex, EItemType itemType)
		{
			ItemValue = item;
			ItemType = itemType;
			// A value of -1 makes the constructor pick the index from the severity, so Error gives
			// 2. Any other value is kept as given, even one outside 0 to 2.
			if (imageIndex == -1)
			{
				this.imageIndex = GetImageIndex();
			}
			else
			{
				ImageIndex = imageIndex;
			}
		}

		public ResultData(string item, EItemType itemType)
		{
			ItemValue = item;
			ItemType = itemType;
			imageIndex = GetImageIndex();
		}

		/// <summary>
		/// Warning maps to 1, Error to 2, and Information or any other value to 0.
		/// </summary>
		private int GetImageIndex()
		{
			if (ItemType == EItemType.Warning)
			{
				return IMG_WARNING;
			}
			if (ItemType == EItemType.Error)
			{
				return IMG_ERROR;
			}
			return IMG_OK;
		}
	}
}
