using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    //QlmField is a ComVisible class that exposes all public properties and methods
    //to COM clients.
    //QlmField is a class that holds a data field
    //it has three values as strings: name, type (DbType) and value.
    [ProgId("Bratelor.QlmField")]
    [Guid("F40096B9-4732-40E1-996F-7DA6F89B23B7")]
    [ComVisible(true)]
    [ToolboxItem(false),]
    public class QlmField
    {
        /// <summary>
        /// All three values are plain strings. DbType is never parsed or checked against any type
        /// list.
        /// </summary>
        private string name;
        private string dbtype;
        private string value;

        public string Name
		{
			get
			{
                return this.name;
			}
			set
			{
                this.name = value;
			}
		}

        public string DbType
		{
			get
			{
                return this.dbtype;
			}
			set
			{
                this.dbtype = value;
			}
		}
        public string Value
		{
			get
			{
                return this.value;
			}
			set
			{
                this.value = value;
			}
		}
        
        /// <summary>
        /// Arguments are stored as given, nulls included.
        /// </summary>
        public QlmField(string name, string dbtype, string value)
        {
            this.name = name;
            this.dbtype = dbtype;
            this.value = value;
        }
 
        public QlmField(QlmField fi)
        {
            this.Name = fi.Name;
            this.DbType = fi.DbType;
            this.Value = fi.Value;
        }

        /// <summary>
        /// Returns the bare name, so a field built with a null name yields null rather than an
        /// empty string.
        /// </summary>
        public override string ToString()
        {
            string text = "";
 
            text = name ;

            return text;
        }
     
     
    }
}
