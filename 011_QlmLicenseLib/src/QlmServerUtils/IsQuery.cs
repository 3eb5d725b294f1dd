/*
 * Holds one saved query definition: a display name, the table it runs against, its SQL text, and
 * display settings such as tooltip, image, favorite and separator. Callers can append conditions
 * to the SQL with AddQuery. ContainsField checks whether the SQL before any GROUP BY mentions
 * given fields. Definitions compare by their JSON serialization, which ToString also returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using System.Windows.Forms;
using DevExpress.XtraTab;
using QlmDbUtils;

namespace QlmServerUtils
{
    public class IsQuery : IComparable
    {
        private const string CLASSNAME = nameof(IsQuery);

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Table
        {
            get
            {
                // A null or empty table falls back to "products". The getter writes that default
                // back into the field, so later reads return the same value even though nothing
                // set it.
                if (string.IsNullOrEmpty(table)) table = "products";

                return table;
            }

            set { table = value; }
        }

        public string Sql
        {
            get { return sql; }
            set { sql = value; }
        }

        public string Tooltip
        {
            get { return tooltip; }
            set { tooltip = value; }
        }

        public string Image
        {
            get { return image; }
            set { image = value; }
        }

        public bool Favorite
        {
            get { return favorite; }
            set { favorite = value; }
        }

        public bool Separator
        {
            get { return separator; }
            set { separator = value; }
        }

        public string VisibleToUserGroups
        {
            get { return visibleToUserGroups; }
            set { visibleToUserGroups = value; }
        }

        public string LocalizedCaptions
        {
            get { return localizedCaptions; }
            set { localizedCaptions = value; }
        }

        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        public string DistinctField
        {
            get { return distinctField; }
            set { distinctField = value; }
        }

        public string UniqueIDField
        {
            get { return uniqueIDField; }
            set { uniqueIDField = value; }
        }

        private string name;
        private string table;
        private string sql;
        private string tooltip;
        private string image;
        private bool favorite;
        private bool separator;
        private string visibleToUserGroups;
        private string localizedCaptions;
        private string distinctField;
        private string uniqueIDField;

        private bool selected;

        /// <summary>
        /// The image argument comes after separator here, not next to tooltip as in the property
        /// order, so positional calls are easy to mix up. Selected, DistinctField and UniqueIDField
        /// are not taken here and start as false, null and null.
        /// </summary>
        public IsQuery(string name, string table, string sql, string tooltip, bool favorite, bool separator,
                string image, string visibleToUserGroups, string localizedCaptions)
        {
            this.name = name;
            this.table = table;
            this.sql = sql;
            this.tooltip = tooltip;
            this.favorite = favorite;
            this.separator = separator;
            this.image = image;
            this.visibleToUserGroups = visibleToUserGroups;
            this.localizedCaptions = localizedCaptions;
        }

        public void AddQuery(string sqlOperator, string query)
        {
            // The operator and the condition are joined with one space, for example "and" plus
            // "status = 1" gives "and status = 1". That text and the current SQL go to
            // SQL.BuildSql, and its result replaces the stored SQL.
            sql = SQL.BuildSql(sql, sqlOperator + " " + query);
        }

        public bool ContainsField(string[] fields)
        {
            try
            {
                // Both the stored SQL and each field go through the same normalization, so the
                // match below compares text in the same form.
                string sql = Prepare.SQLNormalize(this.sql);

                // Everything from the first " group by" onward is dropped. A field that appears
                // only in the grouping clause or after it does not count as contained.
                int pos = Prepare.IndexOf(sql, " group by");
                if (pos != -1)
                {
                    sql = sql.Substring(0, pos);
                }

                // Returns on the first field that matches. An empty array matches nothing and
                // falls through to false.
                foreach (string field in fields)
                {
                    if (SQL.Contains(sql, Prepare.SQLNormalize(field)))
                    {
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure, including a null fields array, is logged with level 50 and reported
                // as false rather than thrown.
                WebActions.LogException(exception, 50, CLASSNAME + ".ContainsField");
            }

            return false;
        }

        public override string ToString()
        {
            return JsonUtils.Serialize(this);
        }

        public int CompareTo(object x)
        {
            IsQuery other = x as IsQuery;

            // Ordering follows the JSON text of each whole object, so two definitions compare
            // equal only when every serialized property matches. A non-IsQuery argument becomes
            // null before it is serialized.
            return Comparer.Default.Compare(JsonUtils.Serialize(this), JsonUtils.Serialize(other));
        }
    }
}
