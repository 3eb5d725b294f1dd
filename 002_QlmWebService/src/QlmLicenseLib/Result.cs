/*
 * Collects the messages from an operation as a tree of ResultData entries and keeps error, warning
 * and information counts alongside them. AddItem updates the counters and flags and places each
 * new entry either at the top level or under a parent's Details. MergeItems sends another
 * manager's entries back through AddItem. Each ResultData carries an image index, which comes from
 * its type unless the caller gives one.
 */
using System;
using System.Collections.Generic;

namespace QlmLicenseLib
{
	public class ResultDataMgr
	{
		private List<ResultData> m_itemList = new List<ResultData>();
		public List<ResultData> ListItems
		{
			get	{return m_itemList;}
			set	{m_itemList = value;}
		}

		private bool m_hasErrors;
		public bool HasErrors
		{
			get	{return m_hasErrors;}
			set	{m_hasErrors = value;}
		}

		private bool m_hasWarnings;
		public bool HasWarning
		{
			get{return m_hasWarnings;}
			set	{m_hasWarnings = value;}
		}

		private bool m_hasRows;
		public bool HasRows
		{
			get	{return m_hasRows;}
			set	{m_hasRows = value;}
		}
		
		private int m_numInfoMessages;
		public int NumInfoMessages
		{
			get	{return m_numInfoMessages;}
			set	{m_numInfoMessages = value;}
		}

		private int m_numWarningMessages;
		public int NumWarningMessages
		{
			get	{return m_numWarningMessages;}
			set	{m_numWarningMessages = value;}
		}

		private int m_numErrorMessages;
		public int NumErrorMessages
		{
			get	{return m_numErrorMessages;}
			set	{m_numErrorMessages = value;}
		}

		/// <summary>
		/// Copies only the source's top-level entries, not their Details. Each copy is counted
		/// again here, so the counts in both managers include it.
		/// </summary>
		public void MergeItems(ResultDataMgr mgrSource)
		{
			foreach(ResultData resData in mgrSource.ListItems)
				AddItem(resData.ItemValue, resData.ItemType);
		}

		public ResultData AddItem(string item, ResultData.EItemType itemType)
		{
			return AddItem(null, item, itemType);
		}

		/// <summary>
		/// Counters and flags change on every call, even when item is null or empty. Only a
		/// non-empty item creates an entry and sets HasRows; otherwise null is returned. For
		/// example, AddItem(null, EItemType.Warning) raises NumWarningMessages to 1 but leaves
		/// ListItems unchanged.
		/// </summary>
		public ResultData AddItem(ResultData parent, string item, ResultData.EItemType itemType)
		{
			ResultData data = null;
			switch(itemType)
			{
				case ResultData.EItemType.Error:
					m_hasErrors = true;
					m_numErrorMessages++;
					break;

				case ResultData.EItemType.Warning:
					m_hasWarnings = true;
					m_numWarningMessages++;
					break;
						
				// Information items land here and raise only the information count.
				default:
					m_numInfoMessages++;
					break;
			}

			if(!String.IsNullOrEmpty(item))
			{
				m_hasRows = true;
				data = new ResultData(item, itemType);
				if(parent == null)
					m_itemList.Add(data);
				else
					parent.Details.Add(data);
			}

			return data;
		}
    }

	
	public class ResultData
	{
		#region Constructors
		public ResultData(string item, int imageIndex, EItemType itemType)
		{
			ItemValue = item;
			ItemType = itemType;
			// Passing -1 means there is no explicit image, so the index follows the item type.
			if(imageIndex != -1)
				ImageIndex = imageIndex;
			else
				ImageIndex = ItemTypeToImageIndex();
		}

		public ResultData(string item, EItemType itemType)
		{
			ItemValue = item;
			ItemType = itemType;
			ImageIndex = ItemTypeToImageIndex();
		}
		#endregion Constructors


		private string m_itemValue;
		public string ItemValue
		{
			get	{return m_itemValue;}
			set	{m_itemValue = value;}
		}

		private int m_imageIndex = -1;
		public int ImageIndex
		{
			get	{return m_imageIndex;}
			set	{m_imageIndex = value;}
		}

		private EItemType m_itemType = EItemType.Information;
		public EItemType ItemType
		{
			get	{return m_itemType;}
			set	{m_itemType = value;}
		}

		private List<ResultData> m_subItems = new List<ResultData>();
		public List<ResultData> Details
		{
			get	{return m_subItems;}
			set	{m_subItems = value;}
		}

		/// <summary>
		/// Maps Error to IMG_ERROR (2), Warning to IMG_WARNING (1) and everything else to IMG_OK
		/// (0).
		/// </summary>
		private int ItemTypeToImageIndex()
		{
			int imageIndex = 0;
			switch(ItemType)
			{
				case ResultData.EItemType.Error:
					imageIndex = IMG_ERROR;
					break;

				case ResultData.EItemType.Warning:
					imageIndex = IMG_WARNING;
					break;

				default:
					imageIndex = IMG_OK;
					break;
			}
			return imageIndex;
		}

		public enum EItemType
		{
			Information,
			Warning,
			Error,
		}

		public const int IMG_OK		= 0;
		public const int IMG_WARNING= 1;
		public const int IMG_ERROR	= 2;
	}
}
