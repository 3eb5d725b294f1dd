/*
 * Holds one saved query for a list: its name, SQL text, target table, tooltip, image, favorite and
 * separator flags, visible user groups and localized captions, plus a Selected flag and optional
 * distinct and unique-ID field names. AddQuery extends the SQL, ContainsField checks the part
 * before FROM, and CompareTo sorts queries by name.
 */
using System;
using System.Linq;
using IsUtils;

namespace QlmServerUtils
{
	public class IsQuery : IComparable
	{
		private const string DEFINE = "IsQuery";

		public IsQuery(string name, string table, string sql, string tooltip, bool favorite, bool separator, string image, string visibleToUserGroups
			, string localizedCaptions)
		{
			_name = name;
			_table = table;
			_sql = sql;
			_tooltip = tooltip;
			_favorite = favorite;
			_separator = separator;
			_image = image;
			_vugs = visibleToUserGroups;
			_localizedCaptions = localizedCaptions;
		}
		private string _name = null;
		private string _table = null;
		private string _sql = null;
		private string _tooltip = null;
		private bool _favorite = false;
		private bool _separator = false;
		private string _image = null;
		private string _vugs = null;
		private string _localizedCaptions = null;
		private string _distinctField = null;
		private string _uniqueIDField = null;

		private bool _selected = false;

		/// <summary>
		/// Puts the added query in parentheses after the operator and passes that to AddAtEnd on
		/// the current SQL. For example, "AND" with "x = 1" gives " AND (x = 1)", and the
		/// parentheses keep an OR inside the added query grouped on its own.
		/// </summary>
		public void AddQuery(string sqlOperator, string query)
		{
			_sql = _sql.AddAtEnd(String.Format(" {0} ({1})", sqlOperator, query));
		}

		/// <summary>
		/// Lowercases the SQL and keeps only the text before the first "from ". It then runs a
		/// case-insensitive substring test for each field, so a name that appears inside a longer
		/// column name also matches. A null SQL or null field throws inside the try, is logged, and
		/// the method returns false.
		/// </summary>
		public bool ContainsField(string[] fields)
		{
			try
			{
				string sql = _sql.ToLower();
				int index = sql.ToLower().IndexOf("from ");
				if (index != -1)
					sql = sql.Substring(0, index);

				foreach (string field in fields)
				{
					if (sql.Contains(field.ToLower()))
						return true;
				}
			}
			catch (Exception ex)
			{
				IsLogger.LogException(ex, 50, "IsQuery.ContainsField");
			}

			return false;
		}

		public override string ToString()
		{
			return Name;
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string Table
		{
			// When IsEmpty reports no table, the getter writes the default name back into the
			// field, so later reads return it directly.
			get
			{
				if (_table.IsEmpty())
					_table = "designpricer_quotations";

				return _table;
			}
			set { _table = value; }
		}

		public string Sql
		{
			get { return _sql; }
			set { _sql = value; }
		}

		public string Tooltip
		{
			get { return _tooltip; }
			set { _tooltip = value; }
		}

		public string Image
		{
			get { return _image; }
			set { _image = value; }
		}

		public bool Favorite
		{
			get { return _favorite; }
			set { _favorite = value; }
		}

		public bool Separator
		{
			get { return _separator; }
			set { _separator = value; }
		}

		public string VisibleToUserGroups
		{
			get { return _vugs; }
			set { _vugs = value; }
		}

		public string LocalizedCaptions
		{
			get { return _localizedCaptions; }
			set { _localizedCaptions = value; }
		}

		public bool Selected
		{
			get { return _selected; }
			set { _selected = value; }
		}

		public string DistinctField
		{
			get { return _distinctField; }
			set { _distinctField = value; }
		}

		public string UniqueIDField
		{
			get { return _uniqueIDField; }
			set { _uniqueIDField = value; }
		}

		#region Custom Comparers

		/// <summary>
		/// Orders queries by name, using the Compare extension on this query's name.
		/// </summary>
		public int CompareTo(object x)
		{
			IsQuery q = x as IsQuery;
			return _name.Compare(q.Name);
		}

		#endregion
	}
}
