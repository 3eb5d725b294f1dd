/*
 * Collects result messages into a top-level list or under a parent item, and keeps per-severity
 * flags and counters that every AddItem call updates. MergeItems copies another manager's entries
 * through AddItem, so counts and flags add up across sources. Counters are raised before the
 * empty-text check, so they can exceed the number of stored rows.
 */
using System.Collections.Generic;

namespace QlmLicenseLib
{
	public class ResultDataMgr
	{
		private List<ResultData> listItems = new List<ResultData>();

		private bool hasErrors;

		private bool hasWarning;

		private bool hasRows;

		private int numInfoMessages;

		private int numWarningMessages;

		private int numErrorMessages;

		public List<ResultData> ListItems
		{
			get
			{
				return listItems;
			}
			set
			{
				listItems = value;
			}
		}

		public bool HasErrors
		{
			get
			{
				return hasErrors;
			}
			set
			{
				hasErrors = value;
			}
		}

		public bool HasWarning
		{
			get
			{
				return hasWarning;
			}
			set
			{
				hasWarning = value;
			}
		}

		public bool HasRows
		{
			get
			{
				return hasRows;
			}
			set
			{
				hasRows = value;
			}
		}

		public int NumInfoMessages
		{
			get
			{
				return numInfoMessages;
			}
			set
			{
				numInfoMessages = value;
			}
		}

		public int NumWarningMessages
		{
			get
			{
				return numWarningMessages;
			}
			set
			{
				numWarningMessages = value;
			}
		}

		public int NumErrorMessages
		{
			get
			{
				return numErrorMessages;
			}
			set
			{
				numErrorMessages = value;
			}
		}

		public void MergeItems(ResultDataMgr mgrSource)
		{
			// Only the source's top-level items are copied. Their Details are not copied, and each
			// ImageIndex is recomputed from the severity.
			foreach (ResultData current in mgrSource.ListItems)
			{
				AddItem(current.ItemValue, current.ItemType);
			}
		}

		/// <summary>
		/// A null parent sends the item to the top-level list.
		/// </summary>
		public ResultData AddItem(string item, ResultData.EItemType itemType)
		{
			return AddItem(null, item, itemType);
		}

		/// <summary>
		/// Counters move even when no item is stored. Adding "" as Error sets HasErrors and makes
		/// NumErrorMessages 1, but HasRows stays false and the method returns null.
		/// </summary>
		public ResultData AddItem(ResultData parent, string item, ResultData.EItemType itemType)
		{
			ResultData result = null;
			if (itemType == ResultData.EItemType.Error)
			{
				hasErrors = true;
				numErrorMessages++;
			}
			else if (itemType == ResultData.EItemType.Warning)
			{
				hasWarning = true;
				numWarningMessages++;
			}
			else
			{
				numInfoMessages++;
			}
			if (!string.IsNullOrEmpty(item))
			{
				hasRows = true;
				result = new ResultData(item, itemType);
				// Child items go only into the parent's Details, so ListItems holds just top-level
				// rows while the counters include children.
				if (parent != null)
				{
					parent.Details.Add(result);
				}
				else
				{
					listItems.Add(result);
				}
			}
			return result;
		}
	}
}
