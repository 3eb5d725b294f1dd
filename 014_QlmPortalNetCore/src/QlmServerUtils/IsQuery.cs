/*
 * Holds one named query definition: a select clause, the table it targets, and display settings
 * such as tooltip, image, favorite and separator flags, visibility groups and localized captions.
 * AddQuery grows the clause by appending operator-joined conditions. ContainsField searches the
 * clause, from its first " where " on, for any of the given field names. Table falls back to the
 * license table setting when unset, and instances sort by Name through CompareTo.
 */
using System;
using System.Linq;
using IsUtils;
using Qlm = QlmDbUtils;

namespace QlmServerUtils
{
    public class IsQuery : IComparable
    {
        /// <summary>
        /// Class name passed to IsApp.WriteException so logged exceptions show where they came
        /// from.
        /// </summary>
        private const string CLASS = "IsQuery";

        private string _name;
        private string _selectClause;
        private string _table;
        private string _tooltip;
        private bool _favorite;
        private bool _separator;
        private string _image;
        private string _visibleToUserGroups;
        private string _localizedCaptions;
        /// <summary>
        /// Selected, DistinctField and UniqueIDField are not set by the constructor, so they start
        /// as false and null until assigned through their properties.
        /// </summary>
        private bool _selected;
        private string _distinctField;
        private string _uniqueIDField;

        //--------------------------------------------------------------------------------------------------
        public IsQuery (string name, string table, string sql, string tooltip, bool favorite, bool separator,
             string image, string visibleToUserGroups, string localizedCaptions)
        {
            _name = name;
            _table = table;
            _selectClause = sql;
            _tooltip = tooltip;
            _favorite = favorite;
            _separator = separator;
            _image = image;
            _visibleToUserGroups = visibleToUserGroups;
            _localizedCaptions = localizedCaptions;
        }

        //--------------------------------------------------------------------------------------------------
        public void AddQuery(string sqlOperator, string query)
        {
            // Appends the condition in parentheses after the operator, e.g. Sql "select * from t
            // where a=1" with AddQuery("AND", "b=2") becomes "select * from t where a=1 AND
            // (b=2)"; a null clause concatenates as empty, leaving a leading space.
            _selectClause += String.Format(" {0} ({1})", sqlOperator, query);
        }

        //--------------------------------------------------------------------------------------------------
        public bool ContainsField(string[] fields)
        {
            try
            {
                // Both the clause and each field are lowercased, so matching ignores case.
                String filter = _selectClause.ToLower();
                // Only the first " where " with a space on both sides is found; when there is
                // none, the whole clause, select list included, is searched.
                int index = filter.IndexOf(" where ");
                if (index != -1)
                    filter = filter.Substring(index);

                foreach(string f in fields)
                {
                    // Plain substring test, so a field "id" also matches "productid"; the first
                    // hit returns true.
                    if (filter.Contains(f.ToLower()))
                        return true;
                }
            }
            catch (Exception excpt)
            {
                // A null Sql, null fields array or null field name throws inside the try; the
                // exception is logged and the method returns false.
                IsApp.WriteException (excpt, CLASS, "ContainsField");
            }

            return false;            
        }

        //--------------------------------------------------------------------------------------------------
        public override string ToString()
        {
            return Name;
        }

        //--------------------------------------------------------------------------------------------------
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Table
        {
            get 
            {
                // The getter writes the default back into _table, so after the first read of an
                // empty value the field itself holds the license table name.
                if (String.IsNullOrEmpty(_table))
                    _table = Qlm.SqlSettings.TABLE_LICENSE;

                return _table; 
            }
            set { _table = value; }
        }

        public string Sql
        {
            get { return _selectClause; }
            set { _selectClause = value; }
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
            get { return _visibleToUserGroups; }
            set { _visibleToUserGroups = value; }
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

        //--------------------------------------------------------------------------------------------------
        // IComparable
        //--------------------------------------------------------------------------------------------------
        public int CompareTo(object x)
        {
            // The argument must be an IsQuery: anything else makes q null, and q.Name then throws
            // NullReferenceException; names are compared with string.CompareTo, which is
            // culture-sensitive.
            IsQuery q = x as IsQuery;
            return Name.CompareTo (q.Name);
        }

    }
}
