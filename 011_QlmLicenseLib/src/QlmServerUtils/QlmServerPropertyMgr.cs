using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using QlmLicenseLib;
using QlmServerHelper;
using CalneLio;
using CalneLio.ServerPropertiesDsTableAdapters;
using CalneLio.EventLogDsTableAdapters;

namespace QlmServerUtils
{
	/// <summary>
	/// Server property manager
	/// </summary>
	public class QlmServerPropertyMgr
	{
		private const string ClassName = "QlmServerPropertyMgr";

		#region Constructors

		/// <summary>
		/// Default constructor. 
		/// </summary>
		public QlmServerPropertyMgr(QlmContext qlmContext)
		{
			// This constructor leaves the encryption key empty and never creates the audit trail
			// writer, so a later WriteAuditTrail call fails inside its try block and is only
			// logged.
			m_qlmContext = qlmContext;
		}

		/// <summary>
		/// Constructor. 
		/// </summary>
		/// <param name="ek">Encyption key used for this server.</param>
		public QlmServerPropertyMgr(QlmContext qlmContext, string ek)
		{
			Init(ek, qlmContext, string.Empty);
		}

		/// <summary>
		/// Constructor. 
		/// </summary>
		/// <param name="ek">Encyption key used for this server.</param>
		public QlmServerPropertyMgr(QlmContext qlmContext, string ek, string caller)
		{
			Init(ek, qlmContext, caller);
		}
		void Init(string encKey, QlmContext qlmContext, string caller)
		{
			// The encryption key is kept here and used for every password decrypt and encrypt done
			// by this instance.
			this.m_bStubMode = encKey;

			m_qlmContext = qlmContext;

			// The audit trail manager takes the logging level at construction time, so changing
			// LoggingLevel afterwards does not reach it.
			m_alogger = new QlmAuditTrailMgr(qlmContext, this.LoggingLevel);
			m_dCaller = caller;
		}

		#endregion

		#region Properties

		private int m_LoggingLevel = 3;
		/// <summary>
		/// Logging level.
		/// </summary>
		public int LoggingLevel
		{
			get { return m_LoggingLevel; }
			set { m_LoggingLevel = value; }
		}

		// Encryption key
		private string m_bStubMode = string.Empty;

		// Caller recorded in the audit trail
		private string m_dCaller = string.Empty;

		// Holds server properties
		private List<QlmServerProperty> m_serverPropsCollection = new List<QlmServerProperty>();
		/// <summary>
		/// Server Properties collection accessor.
		/// </summary>
		public List<QlmServerProperty> ServerProperties
		{
			get { return m_serverPropsCollection; }
			set { m_serverPropsCollection = value; }
		}

		// Holds server session properties
		public CalneLio.ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable;

		#endregion

		#region Private Members

		// holds an instance of ql server context
		private QlmContext m_qlmContext = null;

		// audit trail writer
		private QlmAuditTrailMgr m_alogger = null;

		// property names that are always treated as passwords
		private static string[] m_passwordProperties = new string[] { StringDecryptor.GetString(173169) };

		#endregion

		#region Support Functions

		/// <summary>
		/// Encrypts a property.
		/// </summary>
		/// <param name="property">Property name.</param>
		/// <param name="val">Value.</param>
		/// <param name="encKey">Encryption key.</param>
		/// <returns>Encrypted value.</returns>
		public static string EncryptProperty(string property, string val, string encKey)
		{
			string encVal = val;
            // With no type given, only the fixed name list decides whether the value is encrypted.
            if (QlmServerPropertyMgr.IsPasswordProperty(property, string.Empty))
            {
				encVal = val.Encrypt(encKey, QlmLicense.hash);
			}
			return encVal;
		}

		/// <summary>
		/// Encrypts a property.
		/// </summary>
		/// <param name="property">Property name.</param>
		/// <param name="val">Value.</param>
		/// <param name="encKey">Encryption key.</param>
		/// <returns>Encrypted value.</returns>
		public static string EncryptProperty(string property, string val, string type, string encKey)
		{
			string encVal = val;
            if (QlmServerPropertyMgr.IsPasswordProperty(property, type))
            {
				encVal = val.Encrypt(encKey, QlmLicense.hash);
			}
			return encVal;
		}

		/// <summary>
		/// Decrypts a property.
		/// </summary>
		/// <param name="property">Property name.</param>
		/// <param name="val">Value.</param>
		/// <param name="encKey">Encryption key.</param>
		/// <returns>Decrypted value.</returns>
		public static string DecryptProperty(string property, string val, string encKey)
		{
			string decVal = val;
            if (QlmServerPropertyMgr.IsPasswordProperty(property, string.Empty))
            {
				decVal = QlmServerPropertyMgr.DecryptPasswordProperty(property, val, encKey);
			}
			return decVal;
		}

		/// <summary>
		/// Decrypts a property.
		/// </summary>
		/// <param name="property">Property name.</param>
		/// <param name="val">Value.</param>
		/// <param name="encKey">Encryption key.</param>
		/// <returns>Decrypted value.</returns>
		public static string DecryptProperty(string property, string type, string val, string encKey)
		{
			string decVal = val;
            if (QlmServerPropertyMgr.IsPasswordProperty(property, type))
            {
				decVal = QlmServerPropertyMgr.DecryptPasswordProperty(property, val, encKey);
			}
			return decVal;
		}

		/// <summary>
		/// Decrypts a property.
		/// </summary>
		/// <param name="property">Property name.</param>
		/// <param name="val">Value.</param>
		/// <param name="encKey">Encryption key.</param>
		/// <returns>Decrypted value.</returns>
		public static string DecryptPasswordProperty(string property, string val, string encKey)
		{
			// If decryption throws, the stored text is returned unchanged, so a value saved before
			// it was encrypted or under another key reads back as it is.
			string decVal = String.Empty;
			try
			{
				// Decrypt and Encrypt must share the same key and QlmLicense.hash, or values
				// written by SetServerProperty cannot be read back.
				decVal = val.Decrypt(encKey, QlmLicense.hash);
			}
			catch
			{
				decVal = val;
			}
			return decVal;
		}

		/// <summary>
		/// Indicated if the property value is retrievable.
		/// </summary>
		/// <param name="property">Property name.</param>
		/// <param name="type">Property type.</param>
		/// <returns>True or False</returns>
		public static bool IsNonRetrievablePasswordProperty(string property, string type)
		{
			// This type test differs from the one in IsPasswordProperty, so a property can be a
			// password without being non-retrievable; the fixed name list below counts for both.
			if (nsUtility.ToLower(type) == StringDecryptor.GetString(151224))
			{
				return true;
			}

			foreach (string item in m_passwordProperties)
			{
				if (nsUtility.Compare(property, item, true) == 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Indicated if the property is a password property.
		/// </summary>
		/// <param name="property">Property name.</param>
		/// <param name="type">Property type.</param>
		/// <returns>True or False</returns>
		public static bool IsPasswordProperty(string property, string type)
		{
			// Type is compared in lower case, while property names are compared case-insensitively
			// against the fixed list.
			if (nsUtility.ToLower(type) == StringDecryptor.GetString(147735))
			{
				return true;
			}

			foreach (string item in m_passwordProperties)
			{
				if (nsUtility.Compare(property, item, true) == 0)
				{
					return true;
				}
			}
			return false;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns true if the specified property in specified category exists.
		/// </summary>
		/// <param name="property"></param>
		/// <returns></returns>
		public bool ServerPropertyExists(string property)
		{
			return this.ServerPropertyExists(string.Empty, property);
		}


        /// <summary>
        /// Returns true if the specified property in specified category exists.
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public bool ServerPropertyExists(string category, string property)
		{
			// refresh the session properties datatable. 
			this.InitServerProperties();

			if ((serverPropertiesDataTable != null) && (!string.IsNullOrEmpty(property)))
			{
				try
				{
                    string strFilter = string.Format(StringDecryptor.GetString(147889), property);
                    if (!string.IsNullOrEmpty(category))
					{
						strFilter = strFilter + string.Format(StringDecryptor.GetString(147849), category);
					}

					CalneLio.ServerPropertiesDs.ServerPropertiesRow[] datarow = (CalneLio.ServerPropertiesDs.ServerPropertiesRow[])serverPropertiesDataTable.Select(strFilter);
					if (datarow.Length != 0)
					{
						return true;
					}
				}
				catch (System.Exception ex)
				{
					LogMessage(StringDecryptor.GetString(147526), 5, QlmApp.EventType.Error, StringDecryptor.GetString(147537), string.Empty, ex.ToExceptionString());
				}
			}
			else
			{
				LogMessage(StringDecryptor.GetString(147526), 10, QlmApp.EventType.Error, StringDecryptor.GetString(147537), string.Empty, StringDecryptor.GetString(147503));
			}

			return false;
		}

		/// <summary>
		/// Gets the value of the specified server property from the in memory data table.
		/// </summary>
		/// <param name="callingUser">calling user</param>
		/// <param name="category">Category name</param>
		/// <param name="property">Property to retrieve</param>
		/// <param name="configValue"></param>
		/// <returns>string</returns>
		public string GetServerProperty(string callingUser, string category, string property, string configValue)
		{
			return this.GetServerPropertyEx(callingUser, category, property, configValue);
		}

		/// <summary>
		/// Gets the value of the specified server property from the in memory data table.
		/// </summary>
		/// <param name="context">HttpContext</param>
		/// <param name="category">Category name</param>
		/// <param name="property">Property to retrieve</param>
		/// <param name="configValue"></param>
		/// <returns>string</returns>
		public string GetServerProperty(Microsoft.AspNetCore.Http.HttpContext context, string category, string property, string configValue)
		{
			string callingUser = GetCallingUser(context);
			return this.GetServerPropertyEx(callingUser, category, property, configValue);
		}

		/// <summary>
		/// Gets the value of the specified server property from the in memory data table.
		/// </summary>
		/// <param name="callingUser">calling user</param>
		/// <param name="category">Category name</param>
		/// <param name="property">Property to retrieve</param>
		/// <param name="configValue"></param>
		/// <returns>string</returns>
		public string GetServerPropertyEx(string callingUser, string category, string property, string configValue)
		{
			string type = string.Empty;
			string val = configValue;

			// we might not yet have an instance of the session properties datatable. 
			if ((serverPropertiesDataTable == null) || ((serverPropertiesDataTable.Rows.Count == 0)))
			{
				this.InitServerProperties();
			}
            {
                if ((serverPropertiesDataTable != null) && (!string.IsNullOrEmpty(property)))
                {
                    try
                    {
                        // The property name is rewritten before it goes into the DataTable.Select
                        // filter, because the name is placed directly inside the filter
                        // expression.
                        property = property.Replace(StringDecryptor.GetString(147589), StringDecryptor.GetString(147598));
                        string strFilter = string.Format(StringDecryptor.GetString(147596), property);
                        if (!string.IsNullOrEmpty(category))
                        {
                            strFilter += string.Format(StringDecryptor.GetString(148327), category);
                        }

                        CalneLio.ServerPropertiesDs.ServerPropertiesRow[] datarow = (CalneLio.ServerPropertiesDs.ServerPropertiesRow[])serverPropertiesDataTable.Select(strFilter);
                        if ((datarow != null) && (datarow.Length != 0))
                        {
                            // When several rows match, only the first is used.
                            val = datarow[0].Value;
                            type = datarow[0].Type;

                            if (QlmServerPropertyMgr.IsPasswordProperty(property, type))
                            {
                                // Password values are decrypted and never written to the event
                                // log; other values are logged at information level with their
                                // text.
                                val = QlmServerPropertyMgr.DecryptPasswordProperty(property, val, m_bStubMode);
                            }
                            else
                            {
                                LogMessage(StringDecryptor.GetString(148346), 15, QlmApp.EventType.Information, StringDecryptor.GetString(148306), callingUser, string.Format(StringDecryptor.GetString(148256), val, property));
                            }

                            // A stored empty or null value falls back to configValue, so an empty
                            // string cannot be read back as a real setting.
                            if (!string.IsNullOrEmpty(val))
                            {
                                val = val.Trim();
                            }
                            else
                            {
                                val = configValue;
                            }
                        }
                        else
                        {
                            LogMessage(StringDecryptor.GetString(148346), 20, QlmApp.EventType.Warning, StringDecryptor.GetString(148306), callingUser, string.Format(StringDecryptor.GetString(148239), property, strFilter));
                        }
                    }
                    catch (System.Exception)
                    {
                        // On any failure the caller gets configValue, or the raw value if the row
                        // was already read.
                        LogMessage(StringDecryptor.GetString(148346), 25, QlmApp.EventType.Error, StringDecryptor.GetString(148306), callingUser, string.Format(StringDecryptor.GetString(148474), property, category));
                    }
                }
                else
                {
                    LogMessage(StringDecryptor.GetString(148346), 30, QlmApp.EventType.Error, StringDecryptor.GetString(148306), callingUser, StringDecryptor.GetString(144969));
                }

            }

            return val;
		}

		/// <summary>
		/// Gets the value of the specified server property from the in memory data table.
		/// </summary>
		/// <param name="context">HttpContext</param>
		/// <param name="category">Category name</param>
		/// <param name="property">Property to retrieve</param>
		/// <param name="configValue"></param>
		/// <returns>string</returns>
		public bool GetServerProperty(Microsoft.AspNetCore.Http.HttpContext context, string category, string property, bool configValue)
		{
			string callingUser = GetCallingUser(context);
			return this.GetServerProperty(callingUser, category, property, configValue);
		}

		/// <summary>
		/// Gets the value of the specified server property from the in memory data table.
		/// </summary>
		/// <param name="callingUser">calling user</param>
		/// <param name="category">Category name</param>
		/// <param name="property">Property to retrieve</param>
		/// <param name="configValue"></param>
		/// <returns>string</returns>
		public bool GetServerProperty(string callingUser, string category, string property, bool configValue)
		{
			bool val = configValue;

			// we might not yet have an instance of the session properties datatable. 
			if ((serverPropertiesDataTable == null) || ((serverPropertiesDataTable.Rows.Count == 0)))
			{
				this.InitServerProperties();
			}
            {
                if (serverPropertiesDataTable != null)
                {
                    try
                    {

                        // Unlike the string version, a null property here throws inside the try
                        // and is only logged, and the name is not escaped before it goes into the
                        // filter.
                        string strFilter = string.Format(StringDecryptor.GetString(143307), property.Trim());
                        if (!string.IsNullOrEmpty(category))
                        {
                            strFilter += string.Format(StringDecryptor.GetString(143269), category.Trim());
                        }

                        CalneLio.ServerPropertiesDs.ServerPropertiesRow[] datarow = (CalneLio.ServerPropertiesDs.ServerPropertiesRow[])serverPropertiesDataTable.Select(strFilter);
                        if (datarow.Length != 0)
                        {
                            // A value that cannot be converted depends on ToBoolean; if it throws,
                            // the catch returns configValue.
                            val = (datarow[0].Value).ToBoolean();
                            LogMessage(StringDecryptor.GetString(142954), 35, QlmApp.EventType.Information, StringDecryptor.GetString(142917), callingUser, string.Format(StringDecryptor.GetString(142931), val, property));
                        }
                        else
                        {
                            LogMessage(StringDecryptor.GetString(142954), 40, QlmApp.EventType.Warning, StringDecryptor.GetString(142917), callingUser, string.Format(StringDecryptor.GetString(142898), property, strFilter));
                        }
                    }
                    catch (System.Exception ex)
                    {
                        LogMessage(StringDecryptor.GetString(142954), 45, QlmApp.EventType.Error, StringDecryptor.GetString(142917), callingUser, ex.ToExceptionString());
                    }
                }
                else
                {
                    LogMessage(StringDecryptor.GetString(142954), 50, QlmApp.EventType.Error, StringDecryptor.GetString(142917), callingUser, StringDecryptor.GetString(143092));
                }

            }

            return val;
		}

		/// <summary>
		/// Gets the value of the specified server property from the in memory data table.
		/// </summary>
		/// <param name="context">HttpContext</param>
		/// <param name="category">Category name</param>
		/// <param name="property">Property to retrieve</param>
		/// <param name="configValue"></param>
		/// <returns>string</returns>
		public int GetServerProperty(Microsoft.AspNetCore.Http.HttpContext context, string category, string property, int configValue)
		{
			string callingUser = GetCallingUser(context);
			return this.GetServerProperty(callingUser, category, property, configValue);
		}

		/// <summary>
		/// Gets the value of the specified server property from the in memory data table.
		/// </summary>
		/// <param name="callingUser">calling user</param>
		/// <param name="category">Category name</param>
		/// <param name="property">Property to retrieve</param>
		/// <param name="configValue"></param>
		/// <returns>string</returns>
		public int GetServerProperty(string callingUser, string category, string property, int configValue)
		{
			int val = configValue;

			// we might not yet have an instance of the session properties datatable. 
			if ((serverPropertiesDataTable == null) || ((serverPropertiesDataTable.Rows.Count == 0)))
			{
				this.InitServerProperties();
			}
            {
                if (serverPropertiesDataTable != null)
                {
                    try
                    {

                        string strFilter = string.Format(StringDecryptor.GetString(141296), property.Trim());
                        if (!string.IsNullOrEmpty(category))
                        {
                            strFilter += string.Format(StringDecryptor.GetString(140846), category.Trim());
                        }

                        CalneLio.ServerPropertiesDs.ServerPropertiesRow[] datarow = (CalneLio.ServerPropertiesDs.ServerPropertiesRow[])serverPropertiesDataTable.Select(strFilter);
                        if (datarow.Length != 0)
                        {
                            // The integer value comes from ToInt on the stored text; a conversion
                            // failure ends in the catch and returns configValue.
                            val = (datarow[0].Value).ToInt();
                            LogMessage(StringDecryptor.GetString(140801), 55, QlmApp.EventType.Information, StringDecryptor.GetString(140828), callingUser, string.Format(StringDecryptor.GetString(141034), property, val));
                        }
                        else
                        {
                            LogMessage(StringDecryptor.GetString(140801), 60, QlmApp.EventType.Error, StringDecryptor.GetString(140828), callingUser, string.Format(StringDecryptor.GetString(141015), property, strFilter));
                        }
                    }
                    catch (System.Exception ex)
                    {
                        LogMessage(StringDecryptor.GetString(140801), 65, QlmApp.EventType.Error, StringDecryptor.GetString(140828), callingUser, ex.ToExceptionString());
                    }
                }
                else
                {
                    LogMessage(StringDecryptor.GetString(140801), 70, QlmApp.EventType.Error, StringDecryptor.GetString(140828), callingUser, StringDecryptor.GetString(135989));
                }

            }

            return val;
		}

		/// <summary>
		/// Gets the value of the specified server property from the database.
		/// </summary>
		/// <param name="context">HttpContext</param>
		/// <param name="category">Category name</param>
		/// <param name="property">Property to retrieve</param>
		/// <returns></returns>
		private ServerPropertiesDs.ServerPropertiesRow GetCachedServerProperty(Microsoft.AspNetCore.Http.HttpContext context, string category, string property)
		{
			string callingUser = GetCallingUser(context);
			return this.GetCachedServerProperty(callingUser, category, property);
		}

		/// <summary>
		/// Gets the value of the specified server property from the database.
		/// </summary>
		/// <param name="property">Property to retrieve</param>
		/// <param name="callingUser">calling user</param>
		/// <returns></returns>
		private ServerPropertiesDs.ServerPropertiesRow GetCachedServerProperty(string callingUser, string category, string property)
		{
			ServerPropertiesDs.ServerPropertiesRow row = null;
            {
                if (!string.IsNullOrEmpty(property))
                {
                    try
                    {
                        // The property name is trimmed and rewritten the same way as in the
                        // in-memory lookup before the database query.
                        property = property.Trim().Replace(StringDecryptor.GetString(135751), StringDecryptor.GetString(135747));

                        // get the server properties table adapter
                        ServerPropertiesTableAdapter adapter = new ServerPropertiesTableAdapter();

                        // make sur the connection process is properly set
                        if (m_qlmContext != null)
                        {
                            // make sure we set the connection string for this user
                            if (!string.IsNullOrEmpty(m_qlmContext.GetCrcConnectionString()))
                                adapter.Connection.ConnectionString = m_qlmContext.GetCrcConnectionString();
                        }


                        // get the data
                        ServerPropertiesDs.ServerPropertiesDataTable dt = new ServerPropertiesDs.ServerPropertiesDataTable();

                        // An empty category searches by name only, so the first row of any
                        // category matching the name is taken.
                        if (string.IsNullOrEmpty(category))
                        {
                            // find the server property
                            dt = adapter.GetDataByProperty(property);
                        }
                        else
                        {
                            // find the settings for the source
                            dt = adapter.GetDataByCategoryProperty(property, category.Trim());
                        }

                        // get the datarow from the datatable

                        DataRowCollection rows = dt.Rows;
                        if (rows != null)
                        {
                            if (rows.Count > 0)
                            {
                                // found. Extract the session properties
                                row = (CalneLio.ServerPropertiesDs.ServerPropertiesRow)rows[0];
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        // Database errors are logged and null is returned, which callers handle as
                        // not found.
                        LogMessage(StringDecryptor.GetString(136494), 85, QlmApp.EventType.Error, StringDecryptor.GetString(195908), callingUser, string.Format(StringDecryptor.GetString(195878), property, category));
                    }
                }
            }

            return row;
		}

		/// <summary>
		/// Gets the value of the specified server property from the database.
		/// </summary>
		/// <param name="category"></param>
		/// <param name="property">Property to retrieve</param>
		/// <param name="configValue"></param>
		/// <returns>string</returns>
		public string GetServerPropertyNow(Microsoft.AspNetCore.Http.HttpContext context, string category, string property, string configValue)
		{
			string callingUser = GetCallingUser(context);
			return this.GetServerPropertyNow(callingUser, category, property, configValue);
		}

		/// <summary>
		/// Gets the value of the specified server property from the database.
		/// </summary>
		/// <param name="category"></param>
		/// <param name="property">Property to retrieve</param>
		/// <param name="configValue"></param>
		/// <returns>string</returns>
		public string GetServerPropertyNow(string callingUser, string category, string property, string configValue)
		{
			string type = string.Empty;
			string val = configValue;

			// we might not yet have an instance of the session properties datatable. 
			if ((serverPropertiesDataTable == null) || ((serverPropertiesDataTable.Rows.Count == 0)))
			{
				this.InitServerProperties();
			}

            if (!string.IsNullOrEmpty(property))
            {
                try
                {
                    CalneLio.ServerPropertiesDs.ServerPropertiesRow datarow = this.GetCachedServerProperty(callingUser, category, property);
                    if (datarow != null)
                    {
                        val = datarow.Value;
                        type = datarow.Type;

                        // Same rules as GetServerPropertyEx: decrypt passwords, trim, and fall
                        // back to configValue when the stored value is empty.
                        if (QlmServerPropertyMgr.IsPasswordProperty(property, type))
                        {
                            val = QlmServerPropertyMgr.DecryptPasswordProperty(property, val, m_bStubMode);
                        }
                        else
                        {
                            LogMessage(StringDecryptor.GetString(196033), 75, QlmApp.EventType.Information, StringDecryptor.GetString(196015), callingUser, string.Format(StringDecryptor.GetString(196024), val, property));
                        }

                        if (!string.IsNullOrEmpty(val))
                        {
                            val = val.Trim();
                        }
                        else
                        {
                            val = configValue;
                        }

                    }
                    else
                    {
                        LogMessage(StringDecryptor.GetString(196033), 80, QlmApp.EventType.Information, StringDecryptor.GetString(196015), callingUser, string.Format(StringDecryptor.GetString(192580), property));
                    }


                }
                catch (System.Exception)
                {
                    LogMessage(StringDecryptor.GetString(196033), 85, QlmApp.EventType.Error, StringDecryptor.GetString(196015), callingUser, string.Format(StringDecryptor.GetString(192548), property, category));
                }
            }
            else
            {
                LogMessage(StringDecryptor.GetString(196033), 90, QlmApp.EventType.Information, StringDecryptor.GetString(196015), callingUser, StringDecryptor.GetString(192764));
            }

            return val;
		}

		/// <summary>
		/// Gets the value of the specified server property from the database.
		/// </summary>
		/// <param name="category"></param>
		/// <param name="property">Property to retrieve</param>
		/// <param name="configValue"></param>
		/// <returns>string</returns>
		public bool GetServerPropertyNow(Microsoft.AspNetCore.Http.HttpContext context, string category, string property, bool configValue)
		{
			string callingUser = GetCallingUser(context);
			return this.GetServerPropertyNow(callingUser, category, property, configValue);
		}

		/// <summary>
		/// Gets the value of the specified server property from the database.
		/// </summary>
		/// <param name="category"></param>
		/// <param name="property">Property to retrieve</param>
		/// <param name="configValue"></param>
		/// <returns>string</returns>
		public bool GetServerPropertyNow(string callingUser, string category, string property, bool configValue)
		{
			bool val = configValue;
			if (!string.IsNullOrEmpty(property))
            {
                try
                {
                    CalneLio.ServerPropertiesDs.ServerPropertiesRow datarow = this.GetCachedServerProperty(callingUser, category, property);
                    {
                        if (datarow != null)
                        {
                            val = (datarow.Value).ToBoolean();
                        }
                        else
                        {
                            LogMessage(StringDecryptor.GetString(193442), 105, QlmApp.EventType.Error, StringDecryptor.GetString(193425), callingUser, StringDecryptor.GetString(190879) + property + StringDecryptor.GetString(190577) + category);
                            // When nothing is found, the extra entries help tell a missing row
                            // from a missing context or an empty connection string.
                            if (m_qlmContext == null)
                            {
                                LogMessage(StringDecryptor.GetString(193442), 106, QlmApp.EventType.Error, StringDecryptor.GetString(193425), callingUser, StringDecryptor.GetString(190532));
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(m_qlmContext.GetCrcConnectionString()))
                                {
                                    LogMessage(StringDecryptor.GetString(193442), 107, QlmApp.EventType.Error, StringDecryptor.GetString(193425), callingUser, StringDecryptor.GetString(190517));
                                }
                            }
                        }
                    }
                }

                catch (System.Exception)
                {
                    LogMessage(StringDecryptor.GetString(193442), 110, QlmApp.EventType.Error, StringDecryptor.GetString(193425), callingUser, string.Format(StringDecryptor.GetString(190700), property, category));
                }
            }
            else
            {
                LogMessage(StringDecryptor.GetString(193442), 115, QlmApp.EventType.Error, StringDecryptor.GetString(193425), callingUser, StringDecryptor.GetString(188727));
            }

            return val;
		}

		/// <summary>
		/// Gets the value of the specified server property from the database.
		/// </summary>
		/// <param name="category"></param>
		/// <param name="property">Property to retrieve</param>
		/// <param name="configValue"></param>
		/// <returns>string</returns>
		public int GetServerPropertyNow(Microsoft.AspNetCore.Http.HttpContext context, string category, string property, int configValue)
		{
			string callingUser = GetCallingUser(context);
			return this.GetServerPropertyNow(callingUser, category, property, configValue);
		}

		/// <summary>
		/// Gets the value of the specified server property from the database.
		/// </summary>
		/// <param name="category"></param>
		/// <param name="property">Property to retrieve</param>
		/// <param name="configValue"></param>
		/// <returns>string</returns>
		public int GetServerPropertyNow(string callingUser, string category, string property, int configValue)
		{
			int val = configValue;
			if (!string.IsNullOrEmpty(property))
            {
                try
                {
                    CalneLio.ServerPropertiesDs.ServerPropertiesRow datarow = this.GetCachedServerProperty(callingUser, category, property);
                    {
                        if (datarow != null)
                        {
                            {
                                val = (datarow.Value).ToInt();
                            }

                        }
                        else
                        {
                            LogMessage(StringDecryptor.GetString(189466), 120, QlmApp.EventType.Error, StringDecryptor.GetString(187459), callingUser, string.Format(StringDecryptor.GetString(187445), property));

                        }
                    }
                }

                catch (System.Exception)
                {
                    LogMessage(StringDecryptor.GetString(189466), 125, QlmApp.EventType.Error, StringDecryptor.GetString(187459), callingUser, string.Format(StringDecryptor.GetString(187413), property, category));
                }
            }
            else
            {
                LogMessage(StringDecryptor.GetString(189466), 130, QlmApp.EventType.Error, StringDecryptor.GetString(187459), callingUser, StringDecryptor.GetString(187607));

            }

            return val;
		}

		public void InitServerProperties()
		{
            {
                string statusMessage;
                // Always forces a reload from the database, dropping the current table.
                InitServerProperties(true, out statusMessage);
            }
        }

		public bool InitServerProperties(bool forceRefresh, out string statusMessage)
		{
			bool success = true;
			statusMessage = string.Empty;
            {
                // With forceRefresh false nothing happens and true is returned.
                if (forceRefresh)
                {
                    try
                    {
                        // get the server properties table adapter 
                        ServerPropertiesTableAdapter adapter = new ServerPropertiesTableAdapter();

                        // make sur the connection process is properly set
                        if (m_qlmContext != null)
                        {
                            // make sure we set the connection string for this user
                            if (!string.IsNullOrEmpty(m_qlmContext.GetCrcConnectionString()))
                                adapter.Connection.ConnectionString = m_qlmContext.GetCrcConnectionString();
                        }

                        // The table is replaced only on success; on failure the previous table,
                        // possibly null, stays in place.
                        this.serverPropertiesDataTable = adapter.GetData();
                        this.LogMessage(StringDecryptor.GetString(185832), 95, QlmApp.EventType.Information, StringDecryptor.GetString(185795), string.Empty, string.Format(StringDecryptor.GetString(185817), this.serverPropertiesDataTable.Rows.Count));
                    }

                    catch (System.Exception ex)
                    {
                        // The caller gets the outer exception text; the inner exception is only
                        // logged.
                        statusMessage = ex.ToExceptionString();
                        LogMessage(StringDecryptor.GetString(185832), 100, QlmApp.EventType.Error, StringDecryptor.GetString(185795), string.Empty, ex.ToExceptionString());
                        LogMessage(StringDecryptor.GetString(185832), 101, QlmApp.EventType.Error, StringDecryptor.GetString(185795), string.Empty, ex.ToInnerExceptionString());

                        success = false;
                    }
                }
            }

            return success;
		}

		public bool LoadXml(string xmlContent, out string errorMessage)
		{
			bool success = false;
			errorMessage = string.Empty;

			// reset the collection
			this.ServerProperties.Clear();

			try
			{

				// load xmml
				XmlDocument xmlDoc = new XmlDocument();
				// With the resolver set to null, external entities and DTDs in the supplied XML
				// are not fetched.
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(xmlContent);

				// create the properties from xml
				foreach (XmlNode xmlSourceNode in xmlDoc.SelectNodes(StringDecryptor.GetString(183240)))
				{
					try
					{
						if (null != xmlSourceNode.Attributes)
						{
							QlmServerProperty serverProperty = new QlmServerProperty();

							serverProperty.Name = QlmXmlLib.GetNodeText(xmlSourceNode, StringDecryptor.GetString(181065), "");
							serverProperty.Type = QlmXmlLib.GetNodeText(xmlSourceNode, StringDecryptor.GetString(183657), "");
							serverProperty.Category = QlmXmlLib.GetNodeText(xmlSourceNode, StringDecryptor.GetString(181885), "");
							serverProperty.Value = QlmXmlLib.GetNodeText(xmlSourceNode, StringDecryptor.GetString(182826), "");

							// add it to collection
							this.ServerProperties.Add(serverProperty);

						}
					}
					catch (System.Exception ex)
					{
						// A bad node is skipped and its error added on; success still becomes
						// true, so a non-empty errorMessage can come with a true result.
						errorMessage = QlmLicenseLib.nsUtility.Concat(errorMessage, ex.ToExceptionString());
					}
				}

				success = true;

			}
			catch (System.Exception ex)
			{
				errorMessage = QlmLicenseLib.nsUtility.Concat(errorMessage, ex.ToExceptionString());
			}

			return success;
		}


		public QlmServerProperty FindPropery(string name)
		{
			return FindPropery(string.Empty, name);
		}

		public QlmServerProperty FindPropery(string category, string name)
		{
			QlmServerProperty IP = null; ;

			foreach (QlmServerProperty item in this.ServerProperties)
			{
				// An empty category matches any category, and the first name match wins; names are
				// compared case-insensitively.
				if ((string.IsNullOrEmpty(category)) || (nsUtility.Compare(item.Category, category, true) == 0))
				{
					if (nsUtility.Compare(item.Name, name, true) == 0)
					{
						IP = item;
						break;
					}
				}
			}

			return IP;
		}

		public bool LoadFromDb(out string errorMessage)
		{
			bool success = false;
			errorMessage = string.Empty;

			// reset the collection
			this.ServerProperties.Clear();

			try
			{
				// let's load from the database
				if (serverPropertiesDataTable == null)
				{
					// we need to refresh from server
					this.InitServerProperties();
				}
				{
					if (serverPropertiesDataTable != null)
					{
						foreach (System.Data.DataRow dtrow in serverPropertiesDataTable.Rows)
						{
							try
							{
								QlmServerProperty serverProperty = new QlmServerProperty();

								serverProperty.Name = (dtrow[StringDecryptor.GetString(181922)].ToSafeString());
								serverProperty.Type = (dtrow[StringDecryptor.GetString(182013)].ToSafeString());
								serverProperty.Category = (dtrow[StringDecryptor.GetString(181893)].ToSafeString());
								// Values are copied as stored, so password values stay encrypted
								// in ServerProperties.
								serverProperty.Value = (dtrow[StringDecryptor.GetString(181783)].ToSafeString());

								this.ServerProperties.Add(serverProperty);
							}
							catch (System.Exception ex)
							{
								errorMessage = QlmLicenseLib.nsUtility.Concat(errorMessage, ex.ToExceptionString());
							}
						}

					}
				}
				success = true;

			}
			catch (System.Exception ex)
			{
				errorMessage = QlmLicenseLib.nsUtility.Concat(errorMessage, ex.ToExceptionString());
			}

			return success;
		}

		private void LogMessage(string message, int code, QlmApp.EventType type, string eventAction, string args, string record_id)
			{
			EventLogTableAdapter logAdapter = null;
			try
			{
				int loggingEventType = (int)type;

				// check to see if we need to log this message
				if ((m_LoggingLevel & loggingEventType) == loggingEventType)
				{
					logAdapter = new EventLogTableAdapter();
					if (m_qlmContext != null)
					{
						if (!string.IsNullOrEmpty(m_qlmContext.GetCrcConnectionString()))
							logAdapter.Connection.ConnectionString = m_qlmContext.GetCrcConnectionString();
					}

					// The row is written only when every bit of the event type is also set in
					// LoggingLevel; with the default of 3, event types whose values fall outside
					// the low two bits are dropped. Any failure while writing, including a null
					// record_id, is swallowed so that logging never breaks the caller.
					logAdapter.Insert(message, code, (short)type, DateTime.UtcNow, eventAction, args, record_id.Trim());
				}
			}
			catch { }
		}


		private string GetCallingUser(Microsoft.AspNetCore.Http.HttpContext context)
		{
			string IP = string.Empty;
            if (context != null)
            {
                if (context.Connection != null)
                {
                    if (context.Connection.RemoteIpAddress != null)
                    {
                        IP = context.Connection.RemoteIpAddress.ToString();
                        // Falls back to the connection feature only when the address text is
                        // empty; an empty string is returned when no address can be found.
                        if (string.IsNullOrEmpty(IP))
                        {
                            try
                            {
                                Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature httpConnectionFeature = context.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature>();
                                IP = (httpConnectionFeature == null) ? null : httpConnectionFeature.RemoteIpAddress.ToSafeString();
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }

            return IP;
		}

		public bool SetServerProperty(string category, string name, string value, out string errorMessage)
		{
			string encryptValue;
			ServerPropertiesTableAdapter adapter;
			bool success = false;
			errorMessage = string.Empty;
			try
			{
				// The in-memory list is loaded from the database only when it is empty;
				// FindPropery below searches that list, so a property added to the database after
				// loading is not found and nothing is written.
				if (this.ServerProperties.Count == 0)
				{
					// we don't have it already loaded
					if (!this.LoadFromDb(out errorMessage))
						return false;
				}

				// make sure the property exists
				QlmServerProperty property = this.FindPropery(category, name);
				// An unknown property returns false with an empty errorMessage, and any exception
				// is swallowed the same way, so the caller cannot tell the two apart.
				if (property != null)
				{
					adapter = new ServerPropertiesTableAdapter();
					if (m_qlmContext != null)
					{
						if (!string.IsNullOrEmpty(m_qlmContext.GetCrcConnectionString()))
							adapter.Connection.ConnectionString = m_qlmContext.GetCrcConnectionString();
					}

					// encrypt if needed
					encryptValue = QlmServerPropertyMgr.EncryptProperty(name, value, property.Type, this.m_bStubMode);

					// update the value in the database
					int ret = 0;

					// The old value is read before the update so the audit entry can show what was
					// replaced.
					string oldValue = (string)adapter.GetValueByCategoryProperty(category, name);
					// if empty category - no category in where clause
					if   (string.IsNullOrEmpty(category))
					{
						ret = adapter.UpdateValueByProperty(encryptValue, name);
					}
					else
					    ret = adapter.UpdateValueByCategoryProperty(encryptValue, name, category);

					// if done, record the change in the audit trail
					if (ret > 0)
					{
						// An audit entry is written only when at least one row was updated and the
						// stored text really changed; oldValue is compared with the encrypted
						// form, so re-saving the same password may still log a change if
						// encryption does not give the same text twice.
						if (((string.Compare(oldValue, encryptValue) != 0)))
						{

							string strFilter = string.Empty;
							// For password properties the audit message holds only the name,
							// keeping old and new values out of the trail.
							if (QlmServerPropertyMgr.IsPasswordProperty(name, property.Type))
							{
								strFilter = string.Format(StringDecryptor.GetString(179839), name);
							}
							else
							{
								strFilter = string.Format(StringDecryptor.GetString(177359), name, oldValue.ToSafeString(), encryptValue);
							}
							this.WriteAuditTrail(strFilter, m_dCaller, QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Property_Modified);

						}
					}

					// True only if the database reported at least one updated row.
					success = (ret > 0);
				}

			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
			}
			return success;
		}


		static public bool SetServerProperty(QlmLicense license, string property, object value, out string errorMessage)
		{
			return SetServerProperty(license, string.Empty, property,  value, out errorMessage);
		}



		static public System.Data.DataRowCollection GetServerProperties(QlmLicense license, string filter)
		{
			try
			{
				string result = string.Empty;
				ILicenseInfo li = QlmLicense.NewLicenseInfo();
				string requestXml = string.Empty;
				string responseXml = string.Empty;
				// Fetches the remote property set through a cross-product ticket; null is returned
				// when verification fails, the set is empty, or anything throws.
				QlmLicense.GetCrossProductRequestTicket(license, string.Empty, filter, out result, out requestXml);
				if (QlmLicense.VerifyResults(license, requestXml, out li, out responseXml))
				{
					System.Data.DataSet ds = QlmLicense.ExtractCrossProductData(result);


					// Only the first table of the returned data set is used.
					if ((null != ds) && ds.Tables[0].Rows.Count > 0)
					{
						return ds.Tables[0].Rows;
					}
				}
						
				}
			catch (Exception ex)
			{
                nsUtility.PostLog(IsUtils.IsApp.m_evtLog, ex, StringDecryptor.GetString(177989), 90, StringDecryptor.GetString(177975));
			}
			return null;
		}


		static public bool SetServerProperty(QlmLicense license, string category, string property, object value, out string errorMessage)
		{
			errorMessage = string.Empty;
			bool success = false;
			DataSet ds;
			DataRowCollection drc;
            ILicenseInfo li = QlmLicense.NewLicenseInfo();
			string result= string.Empty, requestXml = string.Empty;
			QlmLicense.GetCrossProductRequestTicket(license, string.Empty, string.Empty, out result, out requestXml);
			// Only the first row whose name, and category when one is given, matches is changed;
			// if no row matches, the unchanged set is still sent back.
			if (QlmServerPropertyMgr.VerifyResults(license, requestXml, out li))
				{
					ds = QlmLicense.ExtractCrossProductData(result);

                    if (ds!= null)
                    { 
					    if (ds.Tables[0].Rows.Count > 0)
					    {
						    drc = ds.Tables[0].Rows;

						    if (drc!= null)
						    {
							    foreach(DataRow row in drc)
							    {
								    string refProperty = row[StringDecryptor.GetString(178152)].ToSafeString();

								    if (!string.IsNullOrEmpty(category))
								    {
									    string refCategory = row[StringDecryptor.GetString(178106)].ToSafeString();
										// The category is compared exactly and case-sensitively,
										// unlike the in-memory lookups.
										if (category != refCategory)
											    // if they don't agree, skip to next
											    continue;
								    }


									if (property == refProperty)
									{

										row[StringDecryptor.GetString(178057)] = value;
										break;
									}

							    }

						    }

						    // The whole set, not only the changed row, is turned into XML and sent
						    // as the response ticket.
						    string ticket = ServerPropertyMgrStoreResultSet2Xml(ds);
						

						    success = QlmLicense.CreateCrossProductLicenseResponseXml(license, string.Empty, ticket, out errorMessage);
					    }
					    else
					    {
						    errorMessage = StringDecryptor.GetString(177781);
					    }
                    }
                    else
                    {
                        errorMessage = StringDecryptor.GetString(177748);
                    }

					

				}
			else
			{
				errorMessage = StringDecryptor.GetString(177674);
			}

			return success;
		}



		static private string ServerPropertyMgrStoreResultSet2Xml(System.Data.DataSet ds)
		{
			string sname, sprop;
			// Throws if the data set has no tables; the callers check the row count first.
			System.Data.DataRowCollection drc = ds.Tables[0].Rows;
			IsXmlArgument xmlArg = QlmXml.CreateIsXmlArgument();
			System.Collections.Hashtable filterHash;

			if (null != drc)
			{
				// let's do a quick hash table 
				filterHash = new System.Collections.Hashtable();

				QlmXml.SetIsXmlArgumentPropertyValue(xmlArg, StringDecryptor.GetString(177822));

				foreach (System.Data.DataRow drow in drc)
				{
					try
					{
						string svalue = drow[StringDecryptor.GetString(174534)].ToSafeString();
						sname = drow[StringDecryptor.GetString(174509)].ToSafeString();
						sprop = drow[StringDecryptor.GetString(173404)].ToSafeString();
						// Property names are rewritten before becoming XML argument names, in the
						// same way the lookups rewrite them.
						sprop = sprop.Replace(StringDecryptor.GetString(173392), StringDecryptor.GetString(173406));

						QlmXml.SetIsXmlArgumentPropertyValue(xmlArg, sprop, svalue);

						if (nsUtility.Compare(sname, StringDecryptor.GetString(174553), true) == 0)
						{
							try
							{
								// Duplicate names throw on Add and are ignored, so only the first
								// value is kept; the table is built but not used after this loop.
								filterHash.Add(sprop, svalue);
							}
							catch (System.Exception)
							{
							}
						}

					}
					catch
					{

					}

				}

				QlmXml.CloseIsXmlArgument(xmlArg);
			}

			return QlmXml.GetIsXmlArgument(xmlArg); ;
		}

		/// <summary>
		/// Get the value for a server property.
		/// </summary>
		/// <param name="license">The license</param>
		/// <param name="category">The category name</param>
		/// <param name="property">The Property name</param>
		/// <returns></returns>
		static public string GetServerProperty(QlmLicense license, string category, string property)
		{
			string errorMessage = string.Empty;

			return QlmLicense.GetServerProperty(license, string.Empty, category, property, out errorMessage);
		}

		/// <summary>
		/// Verifies the the license and response objects are consistent with each other.
		/// </summary>
		/// <param name="license">ILicense</param>
		/// <param name="response">The lisense response string</param>
		/// <param name="li">QlmLicenseInfo</param>
		/// <returns>True if the specified items are congruent</returns>
		static public bool VerifyResults(QlmLicense license, string response, out ILicenseInfo li)
		{
			li = QlmLicense.NewLicenseInfo();
			string strError = string.Empty;
			return QlmLicense.VerifyResults(license, response,  out li,  out strError);
		}

		internal void WriteAuditTrail(string message, string caller, QlmAuditTrailMgr.EAuditTrailIdentifier identifier)
		{
			try
			{
				// The enum name becomes the action text with underscores turned into dots, for
				// example Server_Property_Modified becomes Server.Property.Modified.
				string action = identifier.ToString().Replace('_', '.');
				this.m_alogger.WriteAuditTrailEntry((int)identifier, action, message, caller);

			}
			catch (Exception ex) 
			{
				this.LogMessage(StringDecryptor.GetString(173548), 9930, QlmApp.EventType.Error, StringDecryptor.GetString(173153), string.Empty, ex.ToExceptionString());
			}
		}



		static public string GetValueOfServerProperty(ServerPropertiesTableAdapter ta, string category, string name)
		{

			object val = null;

			ServerPropertiesDs.ServerPropertiesDataTable dt;

            // An empty category matches by name alone; an empty string is returned when no row is
            // found, so a missing property and an empty value look the same.
            if (string.IsNullOrEmpty(category))
            {
                // find the server property
                dt = ta.GetDataByProperty(name);
            }
            else
            {
                // find the settings for the source
                dt = ta.GetDataByCategoryProperty(name, category);
            }

            // see if we gjet anything
            if (dt.Rows.Count > 0)
            {
                val = ((ServerPropertiesDs.ServerPropertiesRow)dt.Rows[0]).Value;
            }

            if (val != null)
            {
                return val.ToSafeString();
            }
            else
            {
                return string.Empty;
            }

		}
        #endregion
    }
}
