/*
 * Holds one result text with a severity type, an image index and nested child results that form a
 * tree.
 */
using System.Collections.Generic;

namespace QlmLicenseLib
{
	/// <summary>
	/// A node item done to be placed and organized in a tree or list control.
	/// </summary>
	public
	class ResultData
	{
		/// <summary>
		/// These values match the indexes AutoImageIndex picks for Information, Warning and Error.
		/// </summary>
		public const int IMG_OK = 0;
		public const int IMG_WARNING = 1;
		public const int IMG_ERROR = 2;

		public string ItemValue { get; set; }
		public int ImageIndex { get; set; } = -1;
		public EItemType ItemType { get; set; } = EItemType.Information;
		/// <summary>
		/// Starts empty, so children can be added without a null check.
		/// </summary>
		public List<ResultData> Details { get; set; } = new List<ResultData>();

		public
		ResultData( string item, int imageIndex, EItemType itemType )
		{
			ItemValue = item;
			ItemType = itemType;

			// Passing -1 derives the index from ItemType, which is why ItemType is assigned first.
			if( imageIndex == -1 )
				ImageIndex = AutoImageIndex;
			else
				ImageIndex = imageIndex;
		}

		public
		ResultData( string item, EItemType itemType )
		{
			ItemValue = item;
			ItemType = itemType;
			ImageIndex = AutoImageIndex;
		}

		private
		int AutoImageIndex
		{
			get
			{
							// Any value outside the three listed types falls back to 0.
							int imgIndex = 0;

							if( ItemType ==
									EItemType.Information )
								imgIndex = 0;

							else if( ItemType ==
									EItemType.Warning )
								imgIndex = 1; 

							else if( ItemType ==
									EItemType.Error )
								imgIndex = 2; 

							return imgIndex;
			}
		}

		public enum
		EItemType
		{
			Information,
			Warning,
			Error
		}
	}
}
