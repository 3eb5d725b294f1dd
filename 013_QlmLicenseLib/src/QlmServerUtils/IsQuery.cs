using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Data.Common;

namespace QlmServerUtils
{
    [GeneratedCode("xsd", "2.0.50727.3038")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class IsQuery : IComparable
    {
        private string nameField;

        private string tableField;

        private string sqlField;

        private string tooltipField;

        private bool favoriteField;

        private bool separatorField;

        private string imageField;

        private string visibleToUserGroupsField;

        private string localizedCaptionsField;

        // Additional fields - not serialized with XML
        private string _DistinctField;
        private string _UniqueIDField;
        private bool _selected = false;
        // End additional fields

        private const string THIS_CLASS = "IsQuery";

        public IsQuery(string name, string table, string sql,
            string tooltip, bool favorite, bool separator, string image, string visibleToUserGroups, string localizedCaptions)
        {
            this.nameField = name;
            this.tableField = table;
            this.sqlField = sql;
            this.tooltipField = tooltip;
            this.favoriteField = favorite;
            this.separatorField = separator;
            this.imageField = image;
            this.visibleToUserGroupsField = visibleToUserGroups;
            this.localizedCaptionsField = localizedCaptions;
        }

        public void AddQuery(string sqlOperator, string query)
        {
            this.sqlField += " " + sqlOperator + " " + query;
        }

        public bool ContainsField(string[] fields)
        {
            const string FUNC = "ContainsField";

            try
            {
                string senze = this.sqlField.ToLower();

                int pos = senze.IndexOf("where ");
                if (pos != -1) senze = senze.Substring(pos);

                foreach (string s in fields)
                {
                    if (senze.Contains(s.ToLower())) return true;
                }
                return false;
                
            }
            catch (Exception e)
            {
                Spy.Record(e, Spy.SpyLogLevel.Error, THIS_CLASS + "." + FUNC);
            }
            return false;
        }


        public override string ToString()
        {
            return XMLUtils.ToXmlStringWithoutBOM(this);
        }

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public string Table
        {
            get
            {
                if (this.tableField == null || this.tableField.Length == 0)
                    this.tableField = "main";

                return this.tableField;
            }
            set
            {
                this.tableField = value;
            }
        }

        public string Sql
        {
            get
            {
                return this.sqlField;
            }
            set
            {
                this.sqlField = value;
            }
        }

        public string Tooltip
        {
            get
            {
                return this.tooltipField;
            }
            set
            {
                this.tooltipField = value;
            }
        }

        public string Image
        {
            get
            {
                return this.imageField;
            }
            set
            {
                this.imageField = value;
            }
        }

        public bool Favorite
        {
            get
            {
                return this.favoriteField;
            }
            set
            {
                this.favoriteField = value;
            }
        }

        public bool Separator
        {
            get
            {
                return this.separatorField;
            }
            set
            {
                this.separatorField = value;
            }
        }

        public string VisibleToUserGroups
        {
            get
            {
                return this.visibleToUserGroupsField;
            }
            set
            {
                this.visibleToUserGroupsField = value;
            }
        }

        public string LocalizedCaptions
        {
            get
            {
                return this.localizedCaptionsField;
            }
            set
            {
                this.localizedCaptionsField = value;
            }
        }

        [XmlIgnore]
        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; }
        }

        [XmlIgnore]
        public string DistinctField
        {
            get { return _DistinctField; }
            set { _DistinctField = value; }
        }

        [XmlIgnore]
        public string UniqueIDField
        {
            get { return _UniqueIDField; }
            set { _UniqueIDField = value; }
        }

        #region IComparable Members

        public int CompareTo(object x)
        {// Alphabetical sorting
            IsQuery q = x as IsQuery;
            return this.ToString().CompareTo(q.ToString());
        }

        #endregion
    }
}
