/*
 * Collects result messages into a list while keeping error, warning and info counts and flags in
 * step with what is added. AddItem is the only method that updates those counters; MergeItems
 * feeds another manager's entries back through it. The property setters overwrite the counters and
 * flags directly, apart from the list.
 */
using System.Collections.Generic;
namespace QlmLicenseLib
{
	public class ResultDataMgr
	{
		public List<ResultData> ListItems
		{
			get
			{
				return items;
			}
			set
			{
				items = value;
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
			// Only the top-level entries' value and type are passed on; their Details are not
			// walked.
			using (List<ResultData>.Enumerator enumerator = mgrSource.ListItems.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ResultData current = enumerator.Current;
					AddItem(current.ItemValue, current.ItemType);
				}
			}
		}

		public ResultData AddItem(string item, ResultData.EItemType itemType)
		{
			return AddItem(null, item, itemType);
		}

		public ResultData AddItem(ResultData parent, string item, ResultData.EItemType itemType)
		{
			ResultData _RD = null;
			// Counting happens before the empty check, so a null or empty item still raises a
			// counter and can set an error or warning flag, yet returns null and adds no row.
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
				_RD = new ResultData(item, itemType);
				// With a parent, the new entry goes into that parent's Details rather than the
				// top-level list.
				if (parent != null)
				{
					parent.Details.Add(_RD);
				}
				else
				{
					items.Add(_RD);
				}
			}
			return _RD;
		}

		private List<ResultData> items = new List<ResultData>();

		private bool hasErrors = false;

		private bool hasWarning = false;

		private bool hasRows = false;

		private int numInfoMessages = 0;

		private int numWarningMessages = 0;

		private int numErrorMessages = 0;
	}
}
