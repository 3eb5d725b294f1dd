/*
 * Reads and writes named server configuration properties, each keyed by name and an optional
 * category, stored in a database table. Reads use either serverPropertiesDataTable, an in-memory
 * copy of the whole table that InitServerProperties replaces on each call, or the
 * GetServerPropertyNow overloads, which query one row directly; the typed overloads fall back to
 * the caller's default value on a missing row or an error. Password properties are passed through
 * IsLangResource.GetResource with the encryption key on write and through
 * IsLangResource.SetResource on read. A separate ServerProperties list, filled from XML or from
 * the cached table, supplies SetServerProperty with each property's type. Static members work
 * through a QlmLicense object instead, and diagnostics go to an event log table filtered by
 * LoggingLevel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Collections;
using Microsoft.AspNetCore.Http;

using QlmServerHelper;
using QlmAuditTrailObjects;
using QlmLicenseLib;
using CalneLio.EventLogDsTableAdapters;
using CalneLio.ServerPropertiesDsTableAdapters;
using IsUtils;
using static CalneLio.ServerPropertiesDs;
using static QlmServerUtils.QlmApp;


namespace QlmServerUtils
{
	/// <summary>
	/// Holds three stores that are filled independently: the cached DataTable, the ServerProperties
	/// list, and the database itself. A caller that updates one store does not refresh the other
	/// two.
	/// </summary>
	public class QlmServerPropertyMgr
	{
		/// <summary>
		/// Passed as the log source by ServerPropertyExists. Most other log calls pass their own
		/// method-qualified source string.
		/// </summary>
		const string ClassName = "QlmServerPropertyMgr";
		/// <summary>
		/// Names compared case-insensitively by IsPasswordProperty, so "pwd" and "Pwd" also count
		/// as password properties whatever their stored type.
		/// </summary>
		private static string[] passwordProperties = new string[]
		{
			"PWD",
		};

		/// <summary>
		/// Public cache of every row, replaced as a whole by InitServerProperties(true, ...).
		/// Getters reload it when it is null or has no rows; LoadFromDb reloads it only when it is
		/// null.
		/// </summary>
		public ServerPropertiesDataTable serverPropertiesDataTable;

		/// <summary>
		/// Backs FindPropery and SetServerProperty. LoadXml and LoadFromDb clear it before
		/// refilling, and the setter replaces the list reference outright.
		/// </summary>
		public List<QlmServerProperty> ServerProperties
		{
			get { return serverProperties; }
			set { serverProperties = value; }
		}

		/// <summary>
		/// Bit mask checked by LogEvent. Changing it after construction does not reach
		/// auditTrailMgr, which received the int value when it was created.
		/// </summary>
		public int LoggingLevel
		{
			get
			{
				return loggingLevel;
			}
			set
			{
				loggingLevel = value;
			}
		}

		/// <summary>
		/// With 3 as the mask, LogEvent writes an event whose type value is 1, 2 or 3 and drops one
		/// whose value is 4, because (3 &amp; 4) is 0.
		/// </summary>
		private int loggingLevel = 3;
		private QlmContext qlmContext;
		/// <summary>
		/// Used by every read and write of password properties. The two-argument constructor leaves
		/// it empty.
		/// </summary>
		private string encryptionKey = String.Empty;
		private QlmAuditTrailMgr auditTrailMgr;
		/// <summary>
		/// Passed as the user in the audit trail record written by the instance SetServerProperty.
		/// It is set only by the three-argument constructor and is empty otherwise.
		/// </summary>
		private string callingUser = String.Empty;
		private List<QlmServerProperty> serverProperties = new List<QlmServerProperty>();

        // constructors
        public QlmServerPropertyMgr(QlmContext qlmContext)
        {
            // This constructor leaves encryptionKey and callingUser empty, so password values are
            // transformed with an empty key.
            this.qlmContext = qlmContext;
            this.auditTrailMgr = new QlmAuditTrailMgr(qlmContext, loggingLevel);
        }

        public QlmServerPropertyMgr(QlmContext qlmContext, string ek)
        {
            Init(ek, qlmContext, string.Empty);
        }

        public QlmServerPropertyMgr(QlmContext qlmContext, string ek, string caller)
        {
            Init(ek, qlmContext, caller);
        }
        
		/// <summary>
		/// Stores encKey in the field as given. The local reassignment below happens after that
		/// store, so the field keeps the caller's value, including an empty one.
		/// </summary>
		private void Init(string encKey, QlmContext cfg, string caller)
		{
			this.encryptionKey = encKey;
			if (StringChecks.IsNullOrEmpty(encKey))
				encKey = QlmLicenseLib.SerialNumberInfo.Signature(QlmLicenseLib.SerialNumberInfo.Key());

			this.qlmContext = cfg;
			this.callingUser = caller;
			this.auditTrailMgr = new QlmAuditTrailMgr(cfg, loggingLevel);
		}

        // statics
        public static string EncryptProperty(string property, string val, string encKey)
		{
			// Values of non-password properties are returned unchanged, so callers can route every
			// value through this method.
			string ret = val;

			// An empty type means only the PWD name check can mark this as a password property.
			if (QlmServerPropertyMgr.IsPasswordProperty(property, string.Empty))
			{
				ret = QlmLicenseLib.IsLangResource.GetResource(val, encKey, InstanceHolder025.thc());
			}

			return ret;
		}

		/// <summary>
		/// The type argument lets a stored type of ENCPASS mark any property name as a password
		/// property. SetServerProperty passes the type it found in the ServerProperties list.
		/// </summary>
		public static string EncryptProperty(string property, string val, string type, string encKey)
		{
			string ret = val;

			if (QlmServerPropertyMgr.IsPasswordProperty(property, type))
			{
				ret = QlmLicenseLib.IsLangResource.GetResource(val, encKey, InstanceHolder025.thc());
			}

			return ret;
		}

		/// <summary>
		/// Non-password values come back unchanged. Password values go through
		/// DecryptPasswordProperty, which falls back to the raw input if the transform throws.
		/// </summary>
		public static string DecryptProperty(string property, string val, string encKey)
		{
			string ret = val;
			if (QlmServerPropertyMgr.IsPasswordProperty(property, string.Empty))
			{
				ret = QlmServerPropertyMgr.DecryptPasswordProperty(property, val, encKey);
			}
			return ret;
		}

		/// <summary>
		/// The parameters are ordered (property, type, val), unlike EncryptProperty, which takes
		/// (property, val, type). Swapping val and type between the two calls would compile but
		/// give wrong results.
		/// </summary>
		public static string DecryptProperty(string property, string type, string val, string encKey)
		{
			string ret = val;
			if (QlmServerPropertyMgr.IsPasswordProperty(property, type))
			{
				ret = QlmServerPropertyMgr.DecryptPasswordProperty(property, val, encKey);
			}
			return ret;
		}

		/// <summary>
		/// Never throws from the transform. A value that SetResource cannot process, such as one
		/// stored before it was encoded, is returned as it was stored.
		/// </summary>
		public static string DecryptPasswordProperty(string property, string val, string encKey)
		{
			string ret = String.Empty;
			try
			{
				ret = QlmLicenseLib.IsLangResource.SetResource(val, encKey, InstanceHolder025.thc());
			}
			catch
			{
				// this password has not been encrypted
				ret = val;
			}

			return ret;
		}

		// only presently used for PWD
		public static bool IsNonRetrievablePasswordProperty(String property, String type)
		{
			if (type.Trim() == "ENCPASS")
				return true;

			foreach (String str in passwordProperties)
			{
				if (str.Equals(property, StringComparison.OrdinalIgnoreCase))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The type check runs first, so a row of type ENCPASS counts as a password whatever its
		/// name. A type with surrounding spaces such as " ENCPASS " still matches after Trim. A
		/// null type throws NullReferenceException.
		/// </summary>
		public static bool IsPasswordProperty(String property, String type)
		{
			if (type.Trim() == "ENCPASS")
				return true;

			foreach (String str in passwordProperties)
			{
                if (str.Equals(property, StringComparison.OrdinalIgnoreCase))
                    return true;
			}
			return false;
		}


		public bool ServerPropertyExists(string property)
		{
			// An empty category lets a row match under any category.
			return ServerPropertyExists(string.Empty, property);
		}

		public bool ServerPropertyExists(string category, string property)
		{
			// This overload calls InitServerProperties() with no arguments, which forces a reload
			// from the database on every call, unlike the getters that reload only an empty cache.
			InitServerProperties();

			// use the in memory table
			if (serverPropertiesDataTable != null && !StringChecks.IsNullOrEmpty(property))
			{
				try
				{
					// Single quotes are doubled for DataTable.Select syntax. For property O'Brien
					// and category Main the filter becomes PropertyName = 'O''Brien' AND Category
					// = 'Main'.
					String filter = "PropertyName = '" + property.Replace("'", "''") + "'";
					if (!StringChecks.IsNullOrEmpty(category))
						filter += " AND Category = '" + category.Replace("'", "''") + "'";

					// A bad filter or a failing Select is caught below and logged, and the method
					// then returns false.
					ServerPropertiesRow[] rows = (ServerPropertiesRow[])serverPropertiesDataTable.Select(filter);

					if (rows.Length > 0)
						return true;
				}
				catch (Exception ex)
				{
					this.LogEvent(ClassName, 5, EventType.Error, "QlmServerPropertyMgr.GetServerProperty", String.Empty, ExceptionFormatter.GetExceptionText(ex));
				}
			} // if (serverPropertiesDataTable != null && !StringChecks.IsNullOrEmpty(property))
			else
			{
				// Reached when the reload failed and left the table null, or when the name is null
				// or empty.
				this.LogEvent(ClassName, 10, EventType.Error, "QlmServerPropertyMgr.GetServerProperty", String.Empty, "serverPropertiesDataTable IS NULL OR property IS NULL/EMPTY");
			}

			return false;
		}




		// getters & setters
		public string GetServerProperty(string callingUser, string category, string property, string configValue)
		{
			// Delegates directly to GetServerPropertyEx. The callingUser argument is used only in
			// log entries.
			return GetServerPropertyEx(callingUser, category, property, configValue);
		}
		public string GetServerProperty(HttpContext context, string category, string property, string configValue)
		{
			// The HTTP identity name or the remote IP becomes the user recorded in log entries.
			// CallingUser shows how that value is chosen.
			String callingUser = CallingUser(context);
			return this.GetServerPropertyEx(callingUser, category, property, configValue);
		}
		public string GetServerPropertyEx(string callingUser, string category, string property, string configValue)
		{
			String type = String.Empty;
			// configValue is the fallback returned for a missing row, an empty stored value, or
			// any exception.
			String result = configValue;

			// The cache is reloaded only when it is null or empty, so values changed in the
			// database after the first load are not seen here. Use the GetServerPropertyNow
			// overloads for a fresh read.
			if (serverPropertiesDataTable == null || serverPropertiesDataTable.Rows.Count == 0)
				InitServerProperties();

			// use the in memory table
			if (serverPropertiesDataTable != null && !StringChecks.IsNullOrEmpty(property))
			{
				try
				{
					// The escaped name is kept in property, so the password check and the log
					// lines below see it with doubled quotes.
					property = property.Replace("'", "''");
					String filter = "PropertyName = '" + property + "'";
					if (!StringChecks.IsNullOrEmpty(category))
						filter += " AND Category = '" + category.Replace("'", "''") + "'";
						
					ServerPropertiesRow[] rows = (ServerPropertiesRow[])serverPropertiesDataTable.Select(filter);

					if (rows != null && rows.Length > 0)
					{
						// Only the first matching row is used. Without a category several rows may
						// match, and their order is that of the cached table.
						result = rows[0].PropertyValue;
						type = rows[0].PropertyType;
						// Password values are decrypted and never written to the log. Every other
						// value is logged at information level together with its name.
						if (QlmServerPropertyMgr.IsPasswordProperty(property, type))
						{
							// decrypt it....
							result = QlmServerPropertyMgr.DecryptPasswordProperty(property, result, this.encryptionKey);
						}
						else
						{
							this.LogEvent("QlmServerPropertyMgr.GetServerProperty", 15, EventType.Information, QlmAppCategory.ServerConfig, callingUser, String.Format(@"VALUE='{0}' PROP='{1}'", result, property));
						}

						// An empty or null value, including a password that transforms to empty,
						// falls back to configValue. A non-empty value is trimmed, so "  abc "
						// comes back as "abc".
						if (!StringChecks.IsNullOrEmpty(result))
							result = result.Trim();
						else
							result = configValue;
					}
					else
					{
						// A missing name is logged as a warning, and configValue is returned.
						this.LogEvent("QlmServerPropertyMgr.GetServerProperty", 20, EventType.Warning, QlmAppCategory.ServerConfig, callingUser, String.Format(@"'{0}' not found in DB, but exists in ServerPropertiesDataTable - {1}", property, filter));
					}

				}
				catch (Exception)
				{
					this.LogEvent("QlmServerPropertyMgr.GetServerProperty", 25, EventType.Error, QlmAppCategory.ServerConfig, callingUser, String.Format(@"PROP='{0}' CAT='{1}'", property, category));
				}
			} // if (serverPropertiesDataTable != null && !StringChecks.IsNullOrEmpty(property))
			else
			{
				this.LogEvent("QlmServerPropertyMgr.GetServerProperty", 30, EventType.Error, QlmAppCategory.ServerConfig, callingUser, "serverPropertiesDataTable IS NULL OR property IS NULL/EMPTY");
			}

			return result;
		}

		/// <summary>
		/// Gets the calling user from the HTTP context, then uses the string-user overload.
		/// </summary>
		public bool GetServerProperty(HttpContext context, string category, string property, bool configValue)
		{
			string callingUser = CallingUser(context);
			return this.GetServerProperty(callingUser, category, property, configValue);
		}
		public bool GetServerProperty(string callingUser, string category, string property, bool configValue)
		{
			// There is no null check on property here. A null name throws on Trim inside the try
			// block, which is logged, and configValue is returned.
			bool result = configValue;

			if (serverPropertiesDataTable == null || serverPropertiesDataTable.Rows.Count == 0)
				InitServerProperties();

			// use the in memory table
			if (serverPropertiesDataTable != null)
			{
				try
				{
					// Unlike the string overload, name and category are trimmed before escaping,
					// so " Port " matches a row named Port.
					String filter = "PropertyName = '" + property.Trim().Replace("'", "''") + "'";
					if (!StringChecks.IsNullOrEmpty(category))
						filter += " AND Category = '" + category.Trim().Replace("'", "''") + "'";

					ServerPropertiesRow[] rows = (ServerPropertiesRow[])serverPropertiesDataTable.Select(filter);

					if (rows.Length > 0)
					{
						// The conversion is done by BooleanConversion.ToBoolean on the stored
						// text. If it throws, the catch below logs the error and configValue is
						// returned.
						result = BooleanConversion.ToBoolean(rows[0].PropertyValue);
						this.LogEvent("QlmServerPropertyMgr.GetServerProperty", 35, EventType.Information, QlmAppCategory.ServerConfig, callingUser, String.Format(@"VALUE='{0}' PROP='{1}'", (Boolean)result, property));
					}
					else
					{
						this.LogEvent("QlmServerPropertyMgr.GetServerProperty", 40, EventType.Warning, QlmAppCategory.ServerConfig, callingUser, String.Format(@"'{0}' not found in DB, but exists in ServerPropertiesDataTable - {1}", property, filter));
					}
				}
				catch (Exception ex)
				{
					this.LogEvent("QlmServerPropertyMgr.GetServerProperty", 45, EventType.Error, QlmAppCategory.ServerConfig, callingUser, ExceptionFormatter.GetExceptionText(ex));
				}
			}
			else
			{
				this.LogEvent("QlmServerPropertyMgr.GetServerProperty", 50, EventType.Error, QlmAppCategory.ServerConfig, callingUser, "serverPropertiesDataTable IS NULL");
			}

			return result;
		}

		/// <summary>
		/// Gets the calling user from the HTTP context, then uses the string-user overload.
		/// </summary>
		public int GetServerProperty(HttpContext context, string category, string property, int configValue)
		{
			string callingUser = this.CallingUser(context);
			return GetServerProperty(callingUser, category, property, configValue);
		}

		public int GetServerProperty(string callingUser, string category, string property, int configValue)
		{
			// Same flow as the bool overload. A missing row is logged at error level here rather
			// than as a warning.
			int result = configValue;

			if (this.serverPropertiesDataTable == null || serverPropertiesDataTable.Rows.Count == 0)
				InitServerProperties();

			// use the in memory table
			if (this.serverPropertiesDataTable != null)
			{
				try
				{
					String filter = "PropertyName = '" + property.Trim().Replace("'", "''") + "'";
					if (!StringChecks.IsNullOrEmpty(category))
						filter += " AND Category = '" + category.Trim().Replace("'", "''") + "'";

					ServerPropertiesRow[] rows = (ServerPropertiesRow[])serverPropertiesDataTable.Select(filter);

					if (rows.Length > 0)
					{
						// Parsed with the invariant-culture helper, so the result does not depend
						// on the server's locale. Text that cannot be parsed throws, is caught
						// below and logged, and configValue is returned.
						result = IntegerConversion.ToInt32Invariant(rows[0].PropertyValue);
						this.LogEvent(@"QlmServerPropertyMgr.GetServerProperty", 55, EventType.Information, QlmAppCategory.ServerConfig, callingUser, String.Format(@"PROP={0} VALUE={1}", property, result));
					}
					else
					{
						this.LogEvent(@"QlmServerPropertyMgr.GetServerProperty", 60, EventType.Error, QlmAppCategory.ServerConfig, callingUser, String.Format(@"PROP='{0}' not found in DB, but exists in ServerPropertiesDataTable - {1}", property, filter));
					}
				}
				catch (Exception ex)
				{
					this.LogEvent(@"QlmServerPropertyMgr.GetServerProperty", 65, EventType.Error, QlmAppCategory.ServerConfig, callingUser, ExceptionFormatter.GetExceptionText(ex));
				}
			}
			else
			{
				this.LogEvent(@"QlmServerPropertyMgr.GetServerProperty", 70, EventType.Error, QlmAppCategory.ServerConfig, callingUser, @"serverPropertiesDataTable IS NULL");
			}

			return result;
		}




		/// <summary>
		/// Reads the calling user from the HTTP context for the log entry, then does a direct
		/// single-row database query.
		/// </summary>
		private ServerPropertiesRow GetServerPropertyDataRow(HttpContext context, string category, string property)
		{
			String callingUser = CallingUser(context);
			return this.GetServerPropertyDataRow(callingUser, category, property);

		}
		/// <summary>
		/// Bypasses the cache and queries the database on every call. It returns null for an empty
		/// name, for no matching row, or after a logged exception, so callers cannot tell these
		/// cases apart.
		/// </summary>
		private ServerPropertiesRow GetServerPropertyDataRow(string callingUser, string category, string property)
		{
			if (!StringChecks.IsNullOrEmpty(property))
			{
				try
				{
					property = property.Trim();
					// A new adapter is created per call. The connection string is replaced only
					// when the context supplies a non-empty one; otherwise the adapter keeps its
					// own default.
					ServerPropertiesTableAdapter ta = new ServerPropertiesTableAdapter();
					if (this.qlmContext != null && !StringChecks.IsNullOrEmpty(this.qlmContext.ConnectionString))
						ta.Connection.ConnectionString = this.qlmContext.ConnectionString;

					ServerPropertiesDataTable dt = new ServerPropertiesDataTable();
					// An empty category uses GetValue by name alone. Otherwise GetValueEx matches
					// both name and trimmed category.
					if (StringChecks.IsNullOrEmpty(category))
						dt = ta.GetValue(property);
					else
						dt = ta.GetValueEx(property, category.Trim());

					if (dt.Rows != null && dt.Rows.Count > 0)
						return (ServerPropertiesRow)dt.Rows[0];
				}
				catch (Exception)
				{
					this.LogEvent("QlmServerPropertyMgr.GetServerPropertyNow", 85, EventType.Error, @"QlmServerPropertyMgr.GetServerProperty", callingUser, String.Format(@"PROP='{0}' CAT='{1}'", property, category));
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the calling user from the HTTP context, then uses the string-user overload.
		/// </summary>
		public string GetServerPropertyNow(HttpContext context, string category, string property, string configValue)
		{
			String callingUser = CallingUser(context);
			return this.GetServerPropertyNow(callingUser, category, property, configValue);
		}
		/// <summary>
		/// Same decryption, trimming and fallback rules as GetServerPropertyEx, but the value
		/// always comes from a fresh database read.
		/// </summary>
		public string GetServerPropertyNow(string callingUser, string category, string property, string configValue)
		{
			string type = String.Empty;
			string result = configValue;

			// Fills the shared cache as a side effect when it is empty. The value returned below
			// comes from GetServerPropertyDataRow, not from the cache.
			if (serverPropertiesDataTable == null || serverPropertiesDataTable.Rows.Count == 0)
				InitServerProperties();

			if (!StringChecks.IsNullOrEmpty(property))
			{
				try
				{
					ServerPropertiesRow dr = (ServerPropertiesRow)GetServerPropertyDataRow(callingUser, category, property);

					if (dr != null)
					{
						result = dr.PropertyValue;
						type = dr.PropertyType;
						if (QlmServerPropertyMgr.IsPasswordProperty(property, type))
						{
							// decrypt it....
							result = QlmServerPropertyMgr.DecryptPasswordProperty(property, result, this.encryptionKey);
						}
						else
						{
							this.LogEvent(@"QlmServerPropertyMgr.GetServerPropertyNow", 75, EventType.Information, QlmAppCategory.ServerConfig, callingUser, String.Format(@"VALUE='{0}' PROP='{1}'", result, property));
						}
						// An empty stored value falls back to configValue, matching the cached
						// getter.
						if (!StringChecks.IsNullOrEmpty(result))
							result = result.Trim();
						else
							result = configValue;
					}
					else
					{
						this.LogEvent(@"QlmServerPropertyMgr.GetServerPropertyNow", 80, EventType.Information, QlmAppCategory.ServerConfig, callingUser, String.Format(@"'{0}' not found in DB", property));
					}

				}
				catch (Exception)
				{
					this.LogEvent("QlmServerPropertyMgr.GetServerPropertyNow", 85, EventType.Error, QlmAppCategory.ServerConfig, callingUser, String.Format(@"PROP='{0}' CAT='{1}'", property, category));
				}
			}
			else
			{
				this.LogEvent(@"QlmServerPropertyMgr.GetServerPropertyNow", 90, EventType.Information, QlmAppCategory.ServerConfig, callingUser, "NULL/EMPTY PROPERTY NAME");
			}

			return result;
		}

		/// <summary>
		/// Gets the calling user from the HTTP context, then uses the string-user overload.
		/// </summary>
		public bool GetServerPropertyNow(HttpContext context, string category, string property, bool configValue)
		{
			String callingUser = CallingUser(context);
			return this.GetServerPropertyNow(callingUser, category, property, configValue);
		}
		/// <summary>
		/// Does a direct database read with no cache involvement. A conversion failure is caught
		/// and logged, and configValue is returned.
		/// </summary>
		public bool GetServerPropertyNow(string callingUser, string category, string property, bool configValue)
		{
			bool result = configValue;

			if (!StringChecks.IsNullOrEmpty(property))
			{
				try
				{
					ServerPropertiesRow dr = (ServerPropertiesRow)GetServerPropertyDataRow(callingUser, category, property);
					if (dr != null)
					{
						result = BooleanConversion.ToBoolean(dr.PropertyValue);
					}
					else
					{
						// Besides the not-found error, the checks below log why the lookup may
						// have failed: no context at all, or an empty connection string, which
						// leaves the adapter on its default connection.
						this.LogEvent(@"QlmServerPropertyMgr.GetServerPropertyNow", 105, EventType.Error, @"QlmServerPropertyMgr.GetServerProperty", callingUser, String.Format(@"'{0}' not found in DB PROP={0} {1}{2}", property, "CAT=", category));
						if (this.qlmContext == null)
						{
							this.LogEvent("QlmServerPropertyMgr.GetServerPropertyNow", 106, EventType.Error, "QlmServerPropertyMgr.GetServerProperty", callingUser, "The server has Not been initialized correctly....the QlmContext is NULL");
						}
						else
						{
							if (StringChecks.IsNullOrEmpty(this.qlmContext.ConnectionString))
								this.LogEvent(@"QlmServerPropertyMgr.GetServerPropertyNow", 107, EventType.Error, @"QlmServerPropertyMgr.GetServerProperty", callingUser, "The server has Not been initialized correctly....the QlmContext.ConnectionString is EMPTY");

						}
					}
				}
				catch (Exception)
				{
					this.LogEvent("QlmServerPropertyMgr.GetServerPropertyNow", 110, EventType.Error, @"QlmServerPropertyMgr.GetServerProperty", callingUser, String.Format(@"ERROR GETTING CONFIG VALUE PROP={0} CAT={1}", property, category));
				}
			}
			else
			{
				this.LogEvent("QlmServerPropertyMgr.GetServerPropertyNow", 115, EventType.Error, @"QlmServerPropertyMgr.GetServerProperty", callingUser, "NULL/EMPTY PROPERTY NAME");
			}

			return result;
		}

		/// <summary>
		/// Gets the calling user from the HTTP context, then uses the string-user overload.
		/// </summary>
		public int GetServerPropertyNow(HttpContext context, string category, string property, int configValue)
		{
			String callingUser = CallingUser(context);
			return this.GetServerPropertyNow(callingUser, category, property, configValue);
		}
		/// <summary>
		/// Does a direct database read parsed with the invariant culture. A missing row or a parse
		/// failure logs an error and returns configValue.
		/// </summary>
		public int GetServerPropertyNow(string callingUser, string category, string property, int configValue)
		{
			int result = configValue;

			if (!StringChecks.IsNullOrEmpty(property))
			{
				try
				{
					ServerPropertiesRow dr = (ServerPropertiesRow)GetServerPropertyDataRow(callingUser, category, property);
					if (dr != null)
					{
						result = IntegerConversion.ToInt32Invariant(dr.PropertyValue);
					}
					else
					{
						this.LogEvent(@"QlmServerPropertyMgr.GetServerPropertyNow", 120, EventType.Error, @"QlmServerPropertyMgr.GetServerProperty", callingUser, String.Format(@"ERROR GETTING CONFIG VALUE PROP={0}", property));
					}
				}
				catch (Exception)
				{
					this.LogEvent("QlmServerPropertyMgr.GetServerPropertyNow", 125, EventType.Error, @"QlmServerPropertyMgr.GetServerProperty", callingUser, String.Format(@"ERROR GETTING CONFIG VALUE PROP={0} CAT={1}", property, category));
				}
			}
			else
			{
				this.LogEvent("QlmServerPropertyMgr.GetServerPropertyNow", 130, EventType.Error, @"QlmServerPropertyMgr.GetServerProperty", callingUser, "NULL/EMPTY PROPERTY NAME");
			}

			return result;
		}



        // SERVER PROPERTIES
        public void InitServerProperties()
        {
            String statusMessage;
            InitServerProperties(true, out statusMessage);
        }


        /// <summary>
        /// With forceRefresh false, nothing is loaded and the method returns true with an empty
        /// message. With true, it returns false and sets statusMessage to the exception text if the
        /// load fails.
        /// </summary>
        public bool InitServerProperties(bool forceRefresh, out string statusMessage)
        {
            bool result = true;
            statusMessage = String.Empty;

            if (forceRefresh)
            {
                try
                {
                    ServerPropertiesTableAdapter _serverPropertiesTableAdapter = new ServerPropertiesTableAdapter();
                    if (this.qlmContext != null)
                    {
                        if (!StringChecks.IsNullOrEmpty(this.qlmContext.ConnectionString))
                            _serverPropertiesTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                    }

                    // The field is assigned only after GetData returns, so a failing load leaves
                    // the previous table in place.
                    serverPropertiesDataTable = _serverPropertiesTableAdapter.GetData();
                    this.LogEvent("QlmMonitorMgrXXX.InitServerProperties", 95, QlmApp.EventType.Information, "QlmMonitorMgr.InitServerProperties",
                        string.Empty, String.Format(@"LOAD SERVER PROPERTIES FROM DB - cnt={0}", serverPropertiesDataTable.Rows.Count));
                }
                catch (Exception ex)
                {
                    statusMessage = ExceptionFormatter.GetExceptionText(ex);
                    this.LogEvent("QlmMonitorMgrXXX.InitServerProperties", 100, QlmApp.EventType.Error, "QlmMonitorMgr.InitServerProperties",
                        string.Empty, ExceptionFormatter.GetExceptionText(ex));

                    this.LogEvent("QlmMonitorMgrXXX.InitServerProperties", 101, QlmApp.EventType.Error, "QlmMonitorMgr.InitServerProperties",
                        string.Empty, ExceptionTypeGetter.GetStackTrace(ex));
                    result = false;
                }
            }


            return result;
        }

        // load the ServerProperties.XML file
        public bool LoadXml(string xmlContent, out String errorMessage)
        {
            bool ret = false;
            errorMessage = String.Empty;

            // for now clear it as checking exists is too much work, although if performance becomes
            // an issue, we could do that
            serverProperties.Clear();

            try
            {
                System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
                // A null XmlResolver stops the document from fetching external DTDs or entities
                // while it loads.
                xDoc.XmlResolver = null;
                xDoc.LoadXml(xmlContent);

                IEnumerator ienum = xDoc.SelectNodes(@"/QlmLicense/Public/ServerProp").GetEnumerator();
                while (ienum.MoveNext())
                {
                    try
                    {
                        XmlNode xNode = (XmlNode)ienum.Current;
                        // Only nodes with an attribute collection become entries. A missing Type,
                        // Val, Cat or Name attribute defaults to an empty string.
                        if (NodeAttributesGetter.GetAttributes(xNode) != null)
                        {
                            QlmServerProperty temp = new QlmServerProperty();

                            temp.Type = IsXmlUtils.GetStringAttribute(xNode, @"Type", "");
                            temp.Value = IsXmlUtils.GetStringAttribute(xNode, @"Val", "");
                            temp.Category = IsXmlUtils.GetStringAttribute(xNode, @"Cat", "");
                            temp.Name = IsXmlUtils.GetStringAttribute(xNode, @"Name", "");

                            serverProperties.Add(temp);
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMessage = String.Concat(errorMessage, ExceptionFormatter.GetExceptionText(ex));
                    }
                } // while ienum.MoveNext()

                ret = true;
            }
            catch (Exception ex)
            {
                errorMessage = String.Concat(errorMessage, ExceptionFormatter.GetExceptionText(ex));
            }

            return ret;
        }

        /// <summary>
        /// Searches across all categories and returns the first entry with this name, or null.
        /// </summary>
        public QlmServerProperty FindPropery(string name)
        {
            return FindPropery(string.Empty, name);
        }

        /// <summary>
        /// Compares name and category case-insensitively and returns the first match in list order.
        /// An empty category matches any category.
        /// </summary>
        public QlmServerProperty FindPropery(string category, string name)
        {
            QlmServerProperty ret = null;

            foreach (QlmServerProperty cfg in ServerProperties)
            {
                if (StringChecks.IsNullOrEmpty(category) ||
                    String.Compare(cfg.Category, category, true) == 0)
                {
                    if (String.Compare(cfg.Name, name, true) == 0)
                    {
                        ret = cfg;
                        break;
                    }
                }
            }

            return ret;
        }

        // get the MONIT properties from the DB - used to build the ServerProperties.XML file for the server
        public bool LoadFromDb(out String errorMessage)
        {
            bool ret = false;
            errorMessage = String.Empty;

            // for now (simpler code)...just clear the list if we attempt to load from the DB
            serverProperties.Clear();

            try
            {
                if (serverPropertiesDataTable == null)
                    InitServerProperties();

                if (serverPropertiesDataTable != null)
                {
                    // Values are copied as stored, so password values stay in their encoded form
                    // in the list.
                    foreach (DataRow dr in serverPropertiesDataTable.Rows)
                    {
                        try
                        {
                            QlmServerProperty temp = new QlmServerProperty();

                            temp.Name = ValueConverter.ToText(dr["PropertyName"]);
                            temp.Type = ValueConverter.ToText(dr["PropertyType"]);
                            temp.Value = ValueConverter.ToText(dr["PropertyValue"]);
                            temp.Category = ValueConverter.ToText(dr["Category"]);

                            serverProperties.Add(temp);
                        }
                        catch (Exception ex)
                        {
                            errorMessage = String.Concat(errorMessage, ExceptionFormatter.GetExceptionText(ex));
                        }
                    }
                } // if (serverPropertiesDataTable != null)

                // Set to true even when the table is still null after the load attempt, in which
                // case the list is left empty.
                ret = true;
            }
            catch (Exception ex)
            {
                errorMessage = String.Concat(errorMessage, ExceptionFormatter.GetExceptionText(ex));
            }

            return ret;
        }

        // log a message to the event log table
        private void LogEvent(string source, int eventID,
            QlmApp.EventType eventType, string category,
            string user, string details)
        {
            EventLogTableAdapter _eventLogTableAdapter;

            try
            {
                Int32 type = (int)eventType;

                if ((loggingLevel & type) == type)
                {
                    // log it locally
                    _eventLogTableAdapter = new EventLogTableAdapter();

                    if (this.qlmContext != null)
                    {
                        if (!StringChecks.IsNullOrEmpty(this.qlmContext.ConnectionString))
                            _eventLogTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                    }

                    _eventLogTableAdapter.AddEvent(
                        source,     // the class name producing this log message
                        eventID,                            // arbitrary
                        (Int16)eventType,                   // error/info 
                        DateTime.UtcNow,                    // date/time
                        category,                           // --
                        user,                               // --
                        details.Trim());
                }
            }
            catch
            {
            } // can't throw an error in error reporting logic
        }

        
        /// <summary>
        /// Returns the authenticated identity name, or the remote IP address when the name is null
        /// or empty. If the IP lookup throws, for example on a null RemoteIpAddress, the name value
        /// is kept, which may be null or empty. A null context yields an empty string.
        /// </summary>
        private string CallingUser(HttpContext context)
        {

            string callingUser = string.Empty;

            if (context != null && context.User != null && context.User.Identity != null)
            {
                callingUser = context.User.Identity.Name;

                if (string.IsNullOrEmpty(callingUser))
                {
                    try
                    {
                        callingUser = context.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature>()?.RemoteIpAddress.ToString();
                    }
                    catch { }
                }
            }

            return callingUser;
        }


        /// <summary>
        /// Updates one property in the database and returns true only when at least one row
        /// changed. It returns false with an empty errorMessage when the name is not in
        /// ServerProperties, and false with the exception text on failure.
        /// </summary>
        public Boolean SetServerProperty(string category, string name, string value, out String errorMessage)
        {
            String encodedValue;
            ServerPropertiesTableAdapter _serverPropertyTa;
            Boolean ret = false;

            errorMessage = String.Empty;


            try
            {
                // The list is loaded from the cached table only when it is empty. If it was filled
                // earlier, a property added since then is not found and the update is skipped.
                if (ServerProperties.Count == 0)
                {
                    if (!LoadFromDb(out errorMessage))
                    {
                        return false;
                    }
                }

                // The list entry is used for its Type, which decides whether the value is
                // encrypted. It also gates the update: a name missing from the list is never
                // written.
                QlmServerProperty cfg = this.FindPropery(category, name);

                if (cfg != null)
                {
                    _serverPropertyTa = new ServerPropertiesTableAdapter();
                    if (this.qlmContext != null && !string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                        _serverPropertyTa.Connection.ConnectionString = this.qlmContext.ConnectionString;

                    int rowAffected = 0;

                    // ENCODE HERE BEFORE UPDATING THE VALUE FIELD
                    encodedValue = EncryptProperty(name, value, cfg.Type, this.encryptionKey);

                    // get the current value
                    String prevValue = GetValueOfServerProperty(_serverPropertyTa, category, name);

                    if (StringChecks.IsNullOrEmpty(category))
                    {
                        rowAffected = _serverPropertyTa.SetValue(encodedValue, name);
                    }
                    else
                    {
                        rowAffected = _serverPropertyTa.SetValueEx(encodedValue, name, category);
                    }

                    if (rowAffected > 0)
                    {
                        // Compares case-sensitively in stored form, so writing an identical value
                        // updates the row but adds no audit record.
                        if (String.Compare(prevValue, encodedValue, false) != 0)
                        {
                            String propDetail = String.Empty;
                            // Password changes are audited by name only. For any other property
                            // the old and new values are included, and since EncryptProperty
                            // leaves those unchanged the new value appears as given.
                            if (QlmServerPropertyMgr.IsPasswordProperty(name, cfg.Type))
                            {
                                propDetail = String.Format(@"'{0}' changed", name);
                            }
                            else
                            {
                                propDetail = String.Format(@"'{0}' changed from '{1}' to '{2}'", name, ValueConverter.ToText(prevValue), encodedValue);
                            }

                            this.WriteAuditTrail(propDetail, callingUser, QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Property_Modified); ;
                        }
                    }

                    // True only when at least one row was updated. Exceptions return false,
                    // with the exception text in errorMessage.
                    ret = (rowAffected > 0);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionFormatter.GetExceptionText(ex);
            }

            return ret;
        }



        /// <summary>
        /// Forwards with an empty category, so the first row whose name matches exactly is updated,
        /// whatever its category.
        /// </summary>
        public static bool SetServerProperty(QlmLicense license, string property, object value, out String errorMessage)
        {
            return SetServerProperty(license, String.Empty, property, value, out errorMessage);
        }

        /// <summary>
        /// Fetches properties through the license object and returns the rows of the first table in
        /// the returned XML. It returns null when the response does not parse, the table is empty,
        /// or any exception occurs; exceptions go to the application event log.
        /// </summary>
        public static DataRowCollection GetServerProperties(QlmLicense license, string filter)
        {
            try
            {
                string serverProperties = string.Empty;
                string errMessage;

                // The out string returned by GetServerProperties is the response that ParseResults
                // checks below. The property XML itself comes back through serverProperties.
                license.GetServerProperties(String.Empty, filter, ref serverProperties, out errMessage);

                ILicenseInfo li = new LicenseInfo();
                string previousErrorMessage = string.Empty;
                if (license.ParseResults(errMessage, ref li, ref previousErrorMessage))
                {
                    DataSet ds = QlmXmlUtils.LoadDataSetFromXml(serverProperties);
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                        return ds.Tables[0].Rows;
                }
            }
            catch (Exception ex)
            {
                IsApp.m_evtLog.WriteException(ex, "QlmServerPropertyMgr.GetServerProperties", 90, @"QlmServerPropertyMgr.GetServerProperties");
            }

            return null;
        }


        /// <summary>
        /// Downloads all properties, sets PropertyValue on the first row whose name matches exactly
        /// (case-sensitive), rebuilds the XML and uploads it. If no row matches, the unchanged set
        /// is still uploaded and the upload result is returned.
        /// </summary>
        public static bool SetServerProperty(QlmLicense license, string category, string property, object value, out String errorMessage)
        {
            bool ret = false;

            errorMessage = String.Empty;

            string propsXml = string.Empty;
            string xml;

            license.GetServerProperties(String.Empty, String.Empty, ref propsXml, out xml);

            ILicenseInfo li = new LicenseInfo();
            // The response text in xml must pass ParseResults before the downloaded properties are
            // used. Otherwise nothing is uploaded and errorMessage reports a failed verification.
            if (VerifyResults(license, xml, out li))
            {
                // now get the server props and update this
                DataSet ds = QlmXmlUtils.LoadDataSetFromXml(propsXml);
                if (ds != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        DataRowCollection drc = ds.Tables[0].Rows;
                        if (drc != null)
                        {

                            foreach (DataRow dr in drc)
                            {
                                String prop = ValueConverter.ToText(dr["PropertyName"]);
                                // An empty category accepts every row. A non-empty one must equal
                                // the row's Category exactly, so "main" does not match "Main".
                                if (StringChecks.IsNullOrEmpty(category) || (!StringChecks.IsNullOrEmpty(category) && category.Equals(ValueConverter.ToText(dr["Category"]))))
                                {
                                    if (property == prop)
                                    {
                                        // now update the DataRow
                                        Logger.LogPropertyUpdate(property);
                                        // Only the DataSet row is changed here. The server is
                                        // updated through the upload below.
                                        dr["PropertyValue"] = value;
                                        break;
                                    }
                                }
                            }
                        }

                        // convert back to XML
                        string xmlToUpload = ConvertServerPropsToXml(ds);

                        // now upload to the server...
                        ret = license.UploadServerProperties(String.Empty, xmlToUpload, out errorMessage);
                    }
                    else
                    {
                        errorMessage = "QlmLicense:UploadServerProperties - No Table in DataSet";
                    }
                }
                else
                {
                    errorMessage = "QlmLicense:UploadServerProperties - DataSet empty or does not exist";
                }
            }
            else
            {
                errorMessage = "QlmLicense:UploadServerProperties - bad license verification";
            }

            return ret;
        }

        /// <summary>
        /// Builds one Properties element with an attribute per row, named after the property with
        /// apostrophes removed and set to its value. Categories are not written, and a row that
        /// fails to convert is skipped.
        /// </summary>
        private static string ConvertServerPropsToXml(DataSet ds)
        {
            String val, prop;

            DataRowCollection drc = ds.Tables[0].Rows;

            // now convert it back to XML
            QlmLicenseLib.IsXmlArgument arg = new QlmLicenseLib.IsXmlArgument();

            if (drc != null)
            {
                arg.AddFullElement("Properties");

                foreach (DataRow dr in drc)
                {
                    try
                    {
                        val = ValueConverter.ToText(dr["PropertyValue"]);
                        prop = ValueConverter.ToText(dr["PropertyName"]);

                        prop = prop.Replace("'", "");

                        arg.AddAttribute(prop, val);
                    }
                    catch
                    {
                    }
                }

                arg.EndFullElement();
            }

            return arg.GetStringFragment();
        }


        /// <summary>
        /// Delegates to the license object. The property XML returned through serverProps is
        /// discarded, and only the method's return value is passed back.
        /// </summary>
        public static string GetServerProperty(QlmLicense license, string category, string property)
        {
            String serverProps;

            return license.GetServerPropertyEx(String.Empty, category, property, out serverProps);
        }


        /// <summary>
        /// Always assigns a fresh LicenseInfo to li before parsing, so the out value is set even
        /// when parsing fails.
        /// </summary>
        public static bool VerifyResults(QlmLicense license, string response, out ILicenseInfo li)
        {
            li = new LicenseInfo();
            string previousLicenseMessage = string.Empty;
            return license.ParseResults(response, ref li, ref previousLicenseMessage);
        }


        // add an audit trail record
        internal void WriteAuditTrail(string message, string userIP, QlmAuditTrailMgr.EAuditTrailIdentifier id)
        {

            try
            {
                // The enum member name with underscores turned into dots becomes the public ID.
                // For example, Server_Property_Modified becomes "Server.Property.Modified".
                String publicID = id.ToString().Replace('_', '.');

                auditTrailMgr.AddAuditTrailRecord((int)id,
                    publicID,
                    message,
                    userIP);
            }
            catch (Exception ex)
            {
                LogEvent("QlmServerPropertyMgr.AuditTrail", 9930, QlmApp.EventType.Error, QlmAppCategory.Login, string.Empty, ExceptionFormatter.GetExceptionText(ex));
            }
        }


        #region Helper Functions

        /// <summary>
        /// Queries the database through the caller's adapter and returns the first row's value as
        /// text, or an empty string when no row matches. Exceptions are not caught here and reach
        /// the caller.
        /// </summary>
        public static String GetValueOfServerProperty(ServerPropertiesTableAdapter ta, String category, String name)
        {
            object value = null;

            ServerPropertiesDataTable dt;
            if (StringChecks.IsNullOrEmpty(category))
                dt = ta.GetValue(name);
            else
                dt = ta.GetValueEx(name, category);

            if (dt.Rows.Count > 0)
                value = ((ServerPropertiesRow)dt.Rows[0]).PropertyValue;

            if (value != null)
                return ValueConverter.ToText(value);
            else
                return String.Empty;
        }

        #endregion

    }
}
