/*
 * Holds one product property (identity, category, type, current and default value, help text,
 * enforce and operation flags, expiry and update times) in a COM-visible class, plus a separate
 * proxy-settings holder. Assigning most definition properties stamps lastDefinitionUpdate with the
 * current UTC time, while PropValue and ExpiryDate stamp lastValueUpdate; both stamps are skipped
 * while SerializingInProgress is true. AppendXmlValue writes the whole record as one "Property"
 * element through an IsXmlArgument, CompareTo orders properties by Name, and SetValue turns a
 * string into an int, bool or string according to Type.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Globalization;

namespace QlmLicenseLib
{
	/// <summary>
	/// The ProgId and Guid let COM clients create and identify this class independently of its .NET
	/// name.
	/// </summary>
	[ProgId("Bratelor.QlmProductProperty"), ComVisible(true), Guid("3654F0CF-DA1E-43E1-A8DE-079A4A0DED9C")]
	public class QlmProductProperty : IQlmProductProperty, IComparable<IQlmProductProperty>
	{
		#region Members

		private string guid;
		private string name;
		private string category;
		private string type;
		private object defaultValue;
		private string help;
		private object val;
		private DateTime expiryDate;
		private DateTime lastDefinitionUpdate;
		private DateTime lastValueUpdate;
		/// <summary>
		/// Operation is not copied by the copy constructor and never triggers a timestamp, unlike
		/// Enforce.
		/// </summary>
		private EProductPropertyOperation operation = EProductPropertyOperation.None;
		private EProductPropertyEnforce enforce = EProductPropertyEnforce.None;
		private bool selected;
		/// <summary>
		/// While true, onChange and onValueChange leave both update times untouched, so values
		/// assigned through the public setters keep the timestamps already stored.
		/// </summary>
		private bool _serializingInProgress = false;
		#endregion Members

		#region Constructors

		public QlmProductProperty()
		{

		}

		/// <summary>
		/// Fields are written directly, so no update time is stamped; dates stay DateTime.MinValue
		/// and DefaultValue stays null.
		/// </summary>
		public QlmProductProperty(string guid,
		                          string name,
		                          string category,
		                          object val,
		                          string type,
		                          string help,
		                          EProductPropertyEnforce enforce)
		{
			this.guid = guid;
			this.name = name;
			this.category = category;
			this.val = val;
			this.type = type;
			this.help = help;
			this.enforce = enforce;
		}

		/// <summary>
		/// Copies every stored value except Operation, Select and SerializingInProgress; fields are
		/// written directly, so the update times come from src unchanged instead of being
		/// restamped.
		/// </summary>
		public QlmProductProperty(IQlmProductProperty src)
		{
			this.guid = src.ID;
			this.name = src.Name;
			this.defaultValue = src.DefaultValue;
			this.expiryDate = src.ExpiryDate;
			this.lastDefinitionUpdate = src.LastDefinitionUpdate;
			this.lastValueUpdate = src.LastValueUpdate;
			this.category = src.Category;
			this.val = src.PropValue;
			this.type = src.Type;
			this.help = src.Help;
			this.enforce = src.Enforce;
		}

		public override string ToString()
		{
			// Category "Limits" with name "Users" gives "Limits.Users"; a null part becomes an
			// empty string, so a null category gives ".Users".
			string res = string.Format("{0}.{1}", category, name);
			return res;
		}


		#endregion COnstructors

		#region IComparable<IQlmProductProperty> Members

		public int CompareTo(IQlmProductProperty obj)
		{
			// Only Name takes part, using the culture-sensitive string comparison; this.Name must
			// be non-null, while a null obj.Name sorts before any string.
			var res = this.Name.CompareTo(obj.Name);
			return res;
		}

		#endregion IComparable<IQlmProductProperty> Members
		#region XML Generation

		public void AppendXmlValue(IsXmlArgument arg)
		{
			// The finally closes the element even if an AddAttribute call throws; the empty catch
			// discards the exception, so the element keeps only the attributes written before the
			// failure.
			arg.AddFullElement("Property");
			try
			{
				arg.AddAttribute("ID", guid);
				arg.AddAttribute("name", name);
				arg.AddAttribute("category", category);
				arg.AddAttribute("defaultValue", defaultValue);
				arg.AddAttribute("value", val);
				arg.AddAttribute("type", type);
				arg.AddAttribute("help", help);
				// The invariant culture and fixed pattern keep all three dates in the same text
				// format whatever the machine's locale.
				arg.AddAttribute("lastDefinitionUpdate", lastDefinitionUpdate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
				arg.AddAttribute("lastValueUpdate", lastValueUpdate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
				arg.AddAttribute("expiryDate", expiryDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
				// Enums are written as their member names, not their numeric values.
				arg.AddAttribute("operation", operation.ToString());
				arg.AddAttribute("enforce", enforce.ToString());
			}
			catch
			{ }
			finally
			{
				arg.EndFullElement();
			}
		}

		#endregion XML Generation

		#region IQlmProductProperty Members
		public string ID
		{
			get { return guid; }
			set { guid = value; onChange(); }
		}

		public string Name
		{
			get { return name; }
			set { name = value; onChange(); }
		}

		public string Category
		{
			get { return category; }
			set { category = value; onChange(); }
		}

		public string Type
		{
			get { return type; }
			set { type = value; onChange(); }
		}

		public object DefaultValue
		{
			get { return defaultValue; }
			set { defaultValue = value; onChange(); }
		}

		public string Help
		{
			get { return help; }
			set { help = value; onChange(); }
		}

		public object PropValue
		{
			get { return val; }
			// Only PropValue and ExpiryDate update lastValueUpdate; the other stamping setters
			// update lastDefinitionUpdate.
			set { val = value; onValueChange(); }
		}
		/// <summary>
		/// Neither update-time setter stamps anything, so stored times can be restored exactly.
		/// </summary>
		public DateTime LastDefinitionUpdate
		{
			get { return lastDefinitionUpdate; }
			set { lastDefinitionUpdate = value; }
		}

		public DateTime LastValueUpdate
		{
			get { return lastValueUpdate; }
			set { lastValueUpdate = value; }
		}

		public DateTime ExpiryDate
		{
			get { return expiryDate; }
			set { expiryDate = value; onValueChange(); }
		}

		public bool Expired
		{
			get
			{
				// DateTime.MinValue means no expiry. Otherwise the property is expired only once
				// expiryDate is earlier than DateTime.UtcNow, so an expiryDate equal to now still
				// counts as valid.
				if (expiryDate == DateTime.MinValue)
					return false;
				return (((expiryDate - DateTime.UtcNow).TotalDays >= 0) ? false : true);
			}
		}

		public EProductPropertyOperation Operation
		{
			get { return operation; }
			set { operation = value; }
		}

		public EProductPropertyEnforce Enforce
		{
			get { return enforce; }
			set { enforce = value; onChange(); }
		}

		public bool Select
		{
			get { return selected; }
			set { selected = value; }
		}

		public bool SerializingInProgress
		{
			get { return _serializingInProgress; }
			set { _serializingInProgress = value; }
		}
        #endregion IQlmProductProperty Members

        /// <summary>
        /// Stamps in UTC, which is the same clock Expired compares against.
        /// </summary>
        private void onChange()
		{
			if (!_serializingInProgress)
				lastDefinitionUpdate = DateTime.UtcNow;
		}

		private void onValueChange()
		{
			if (!_serializingInProgress)
				lastValueUpdate = DateTime.UtcNow;
		}

		/// <summary>
		/// Writes the field directly, so unlike PropValue it does not update lastValueUpdate; Type
		/// must be non-null.
		/// </summary>
		public void SetValue(string val)
		{
			switch (Type.ToLower())
			{
				case "int":
					// "42" becomes 42; non-numeric text throws FormatException, and a null string
					// gives 0.
					this.val = Convert.ToInt32(val);
					break;
				case "bool":
				case "boolean":
					// Accepts "True" or "false" in any letter case; other text throws
					// FormatException, and a null string gives false.
					this.val = Convert.ToBoolean(val);
					break;
				// These named types share the default branch and keep the raw string.
				case "string":
				case "csv":
				case "ipaddress":
				case "ipsubnet":
				default:
					this.val = val;
					break;
			}
		}
	}


	public class QlmProxyData
	{
		public QlmProxyData()
		{

		}

		/// <summary>
		/// The port is stored as text, and UseProxyHost is a flag separate from UseProxy.
		/// </summary>
		public QlmProxyData(bool useProxy, string proxyUser, string proxyDomain, string proxyPwd, bool useProxyHost, string proxyHost, string proxyPort)
		{
			UseProxy = useProxy;
			ProxyUser = proxyUser;
			ProxyDomain = proxyDomain;
			ProxyPwd = proxyPwd;
			UseProxyHost = useProxyHost;
			ProxyHost = proxyHost;
			ProxyPort = proxyPort;
		}


		bool _useProxy = false;
		public bool UseProxy
		{
			get { return _useProxy; }
			set { _useProxy = value; }
		}

		string _proxyUser;
		string _proxyDomain;
		string _proxyPwd;
		string _proxyHost;
		string _proxyPort;
		bool _useProxyHost = false;

		public string ProxyPwd
		{
			get { return _proxyPwd; }
			set { _proxyPwd = value; }
		}

		public bool UseProxyHost
		{
			get { return _useProxyHost; }
			set { _useProxyHost = value; }
		}

		public string ProxyHost
		{
			get { return _proxyHost; }
			set { _proxyHost = value; }
		}

		public string ProxyPort
		{
			get { return _proxyPort; }
			set { _proxyPort = value; }
		}

		public string ProxyUser
		{
			get { return _proxyUser; }
			set { _proxyUser = value; }
		}

		public string ProxyDomain
		{
			get { return _proxyDomain; }
			set { _proxyDomain = value; }
		}

		// **** This value is the default proxy data
		public static QlmProxyData proxyData = new QlmProxyData();
	}
}
