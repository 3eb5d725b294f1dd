using IsUtils;
using QlmDbUtils;
using QlmLicenseLib;
using System;

namespace QlmServerUtils
{
    /// <summary>
    /// Defines how the query SQL statement is built
    /// </summary>
    /// <remarks>There are 2 options here: build simple or advanced queries.
    /// Simple queries refer to a single table in the SQL SELECT statement and are UNIONed with other simple
    /// queries into a single advanced query and displayed in the Web Portal. Example of simple queries are: Users query (lists users),
    /// Accounts (accounts), Orders (orders), Trials (trials), Licenses (licenses), etc.
    /// An example of an advanced query can be found in the Advanced.aspx page that contacts multiple tables with complex 
    /// JOIN statements and where, group by and order by clauses.
    /// </remarks>
    public class IsQuery : IComparable
    {
        #region private members
        string _Name;
        string _Sql;
        string _Table;
        string _Tooltip;
        bool _Favorite;
        bool _Separator;
        string _Image;
        string _VisibleToUserGroups;
        string _LocalizedCaptions;
        string _DistinctField;
        string _UniqueIDField;
        bool _isSelected;

        const string fileName = "IsQuery";
        #endregion

        #region public properties
        /// <summary>
        /// Friendly name of the query for simple queries, or
        /// ID/Key of the query for advanced queries
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        /// <summary>
        /// Table/Tables used to build 
        /// the SQL SELECT part of the SQL SELECT statement
        /// </summary>
        /// <remarks>
        /// Simple queries would have only one table in the SQL.
        /// In the Web Portal, the queries are UNIONed to build a 
        /// generic SQL for advanced searching.
        /// Advanced queries would have multiple tables in the SQL
        /// with joins and multiple options for GROUP BY and ORDER BY
        /// with no SQL UNION, thus being drastically different from the simple queries.
        /// </remarks>
        public string Table
        {
            get 
            {
                // An empty or null table is replaced by "Users" and written back to the field, so
                // a query built without a table always reports the Users table and later reads
                // keep that value.
                if(string.IsNullOrEmpty(_Table))
                    _Table = "Users";
                return _Table;
            }
            set { _Table = value; }
        }
        /// <summary>
        /// The rest of the SQL 
        /// </summary>
        /// <remarks>
        /// Simple queries without the SELECT clause. 
        /// Advanced queries would have the whole SQL statement in this variable as a raw SQL
        /// </remarks>
        public string Sql
        {
            get { return _Sql; }
            set { _Sql = value; }
        }
        /// <summary>
        /// Friendly description of the query
        /// </summary>
        public string Tooltip
        {
            get { return _Tooltip; }
            set { _Tooltip = value; }
        }
        /// <summary>
        /// Image used on the query menu item in the Web Portal
        /// </summary>
        public string Image
        {
            get { return _Image; }
            set { _Image = value; }
        }
        /// <summary>
        /// Determinees whether this query should show up in the 
        /// Quick Access list on any given page with grids in the Web Portal
        /// </summary>
        public bool Favorite
        {
            get { return _Favorite; }
            set { _Favorite = value; }
        }

        /// <summary>
        /// Adds a query to the existing SQL of this query object
        /// </summary>
        /// <param name="query">Query to add</param>
        public void AddQuery(string sqlOperator, string query)
        {
            // Appends with a leading space and no checks, so a null Sql becomes " op query" and a
            // null operator or query leaves a double space; callers must supply the operator text,
            // for example "UNION".
            _Sql += string.Format(" {0} {1}", sqlOperator, query);
        }
        /// <summary>
        /// Determines whether this query should show up a menu separator
        /// in the Quick Access list
        /// </summary>
        public bool Separator
        {
            get { return _Separator; }
            set { _Separator = value; }
        }
        /// <summary>
        /// User groups that can see this query by users with
        /// specific screens assigned via this property.
        /// </summary>
        /// <example>"Sales,Corporate"</example>
        public string VisibleToUserGroups
        {
            get { return _VisibleToUserGroups; }
            set { _VisibleToUserGroups = value; }
        }
        /// <summary>
        /// Friendly caption of the query in different languages
        /// Initial purpose to support Localization of the 
        /// Web Portal screens in different languages
        /// </summary>
        public string LocalizedCaptions
        {
            get { return _LocalizedCaptions; }
            set { _LocalizedCaptions = value; }
        }
        /// <summary>
        /// Is a specific query selected in the UI
        /// </summary>
        public bool Selected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }
        /// <summary>
        /// Field used to build a SQL SELECT DISTINCT statement
        /// From user-click column selection on the command bar within QLM Web Portal grids
        /// </summary>
        public string DistinctField
        {
            get { return _DistinctField; }
            set { _DistinctField = value; }
        }
        /// <summary>
        /// Non-UI numeric (ID) field of tables that can have 
        /// corresponding UI strings fields.
        /// </summary>
        /// <example>UserLogin UI field maps to database UserID 
        /// in the UserID field of the SQL SELECT statement
        /// </example>
        public string UniqueIDField
        {
            get { return _UniqueIDField; }
            set { _UniqueIDField = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// UniqueIDField, DistinctField and Selected are not set here and keep their defaults until
        /// assigned.
        /// </summary>
        public IsQuery(string name, string table, string sql, string tooltip, 
            bool favorite, bool separator, string image, string visibleToUserGroups,
            string localizedCaptions)
        {
            _Name = name;
            _Favorite = favorite;
            _Sql = sql;
            _Tooltip = tooltip;
            _Image = image;
            _Table = table;
            _Separator = separator;
            _VisibleToUserGroups = visibleToUserGroups;
            _LocalizedCaptions = localizedCaptions;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Determines if the current SQL has any of the fields specified in method arguments
        /// </summary>
        /// <param name="fields">Fields to look for in the existing SQL of this object</param>
        /// <returns>True of the SQL contains any of the given fields. False otherwise.</returns>
        /// <remarks>Works for simple queries only. For UI it determines what columns to cut off
        /// from the grid, if UI shows less columns than are in the proposed SQL query.</remarks>
        public bool ContainsField(string[] fields)
        {
            try
            {
                // Throws when Sql is null or fields holds a null entry; the catch below logs it
                // and the method then returns false rather than failing the caller.
                string sqlLowerCase = _Sql.ToLower();
                int startIdx;
                // if this is a select * then we need to start from F, usually 'From Products...'
                startIdx = sqlLowerCase.IndexOf("from ");
                // if not, then do not cut off
                if (startIdx != -1)
                    sqlLowerCase = sqlLowerCase.Substring(startIdx);

                foreach (string field in fields)
                {
                    // This is a substring match, so "UserID" is also found inside "UserIDs" or
                    // "OldUserID"; an empty fields array returns false.
                    if (sqlLowerCase.Contains(field.ToLower()))
                        return true;
                }
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, EErrors.Error, "Check for existence of fields error: ");
            }
            return false;
        }

        /// <summary>
        /// Prints meaningful info for the user. In this case it's the name.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }
        #endregion
        #region IComparable Members

        /// <summary>
        /// Sorts the queries in Web Portal menus and ListBoxes
        /// </summary>
        /// <param name="x">Query to compare to</param>
        /// <returns>0 when queries are the same, 1 when curent query is higher alphabetically,
        /// -1 otherwise</returns>
        public int CompareTo(object x)
        {
            IsQuery q = x as IsQuery;
            // Throws when x is null or not an IsQuery, or when this Name is null; ordering follows
            // string.CompareTo, which is culture-sensitive.
            return this.Name.CompareTo(q.Name);
        }

        #endregion
    }
}
