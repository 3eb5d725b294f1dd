/*
 * Keeps an in-memory list of IsQuery objects, fills it from an XML query file, a database table or
 * an XML DataSet string, writes it back to XML, and turns query conditions into SQL text. Every
 * load clears the list first and then adds one query per record, skipping records that fail to
 * convert. Name lookups ignore case and return the first match. The SQL builders read the shared
 * sqlSettings (date quote, wildcard, date/time format, engine), so set them through a constructor,
 * InitializeSqlSettings or the properties before calling FormatSql, FormatSqlValue or ParseSql.
 * Static helpers compare file times against a server timestamp and merge queries from one file
 * into another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using QlmDbUtils;
using QlmServerHelper;
using CalneLio;
using QlmLi;
using IsUtils;
using System.IO;
using System.Data;
using System.Globalization;
using System.Text;

namespace QlmServerUtils
{
	////////////////////////////////////////////////////////////////////////////////////////////////
	// Description: IsQueriesMgr class
	// Handles reading and updating queries
	////////////////////////////////////////////////////////////////////////////////////////////////
	public class IsQueriesMgr
	{
		// Constants
		private const string DEBUG_SECTION = "IsQueriesMgr";

		// Private data members
		private QlmContext        qlmContext = null;
		/// <summary>
		/// Starts as an empty list, so the load and edit methods can add to it at once; only the
		/// Queries setter can make it null, which QueryExists and GetQuery check for.
		/// </summary>
		private List<IsQuery>     oListQuery = new List<IsQuery>();
		private string            oStrFilename = string.Empty;
    /// <summary>
    /// Only stored and returned through HtFieldNames; nothing in this class reads it.
    /// </summary>
    private Hashtable         hashtableFieldName = null;

    /// <summary>
    /// Shared by FormatSql, FormatSqlValue, ParseSql and GetFormattedDate; the constructors and
    /// properties that take no settings leave this default instance in place.
    /// </summary>
    public SqlSettings   sqlSettings = new SqlSettings();

		// Public properties
		public List<IsQuery> Queries
		{
			get{ return oListQuery; }
			set{ oListQuery = value; }
		}

		// Public properties
		public string Filename
		{
			get{ return oStrFilename; }
			set{ oStrFilename = value; }
		}

		//
		// Constructor/Destructor
		//

		public IsQueriesMgr()
		{
		}

		public IsQueriesMgr( QlmContext qlmContext)
		{
			this.qlmContext = qlmContext;
		}

		/// <summary>
		/// Fills each SqlSettings field from its own argument; sqlWildCard is not set here, so it
		/// stays at the SqlSettings default until InitializeSqlSettings runs.
		/// </summary>
		public IsQueriesMgr(QlmContext qlmContext, string sqlDateQuote, string sqlDateFieldFormat, string sqlDateTimeFormat, string sqlDateValueFormat, string dbEngine)
		{
			this.sqlSettings.sqlDateQuote = sqlDateQuote;
			this.sqlSettings.sqlDateFieldFormat = sqlDateFieldFormat;
			this.sqlSettings.sqlDateValueFormat = sqlDateValueFormat;
			this.sqlSettings.dbEngine = dbEngine;
			this.sqlSettings.sqlDateTimeFormat = sqlDateTimeFormat;
			this.qlmContext = qlmContext;
		}

		public IsQueriesMgr(QlmContext qlmContext, SqlSettings _sqlSettings)
		{
			this.sqlSettings = _sqlSettings;
			this.qlmContext = qlmContext;
		}

		/// <summary>
		/// Builds each copy as a new IsQuery, so later edits to one manager's queries do not reach
		/// the other. Only the queries and the given context are taken; this manager keeps a fresh
		/// default SqlSettings instead of src's.
		/// </summary>
		public IsQueriesMgr(QlmContext qlmContext, IsQueriesMgr src)
		{
			this.qlmContext = qlmContext;
			foreach( IsQuery q in src.oListQuery)
			{
        IsQuery newQuery = new IsQuery( q.GetName(),          q.GetDescription(),
                                         q.GetTypeString(),    q.GetTableName(),
																				 q.GetForeachField(),  q.GetForeachType(),
																				 q.GetField(),         q.GetOp(),
																				 q.GetValue());

				// The nine-argument IsQuery constructor does not carry sort properties or table
				// joins, so they are copied here separately.
				newQuery.SetSortProps( q.GetSortProp());
				newQuery.SetSqlTableJoins( q.GetSqlTableJoins());
				AddQuery( newQuery);
			}
		}

		//
		// Queries management
		//
		////////////////////////////////////////////////////////////////////////////////////////////
		// Desc: This function determines if a specified query exists
		////////////////////////////////////////////////////////////////////////////////////////////
		public bool QueryExists(string queryName)
		{
			// Sanity check
			if( oListQuery == null)
				return false;

			foreach( IsQuery q in oListQuery)
			{
				// The third argument makes the comparison ignore case, so "Active" and "ACTIVE"
				// count as the same query.
				if( String.Compare( q.GetName(), queryName, true) == 0)
					return true;
			}
			return false;
		}

		////////////////////////////////////////////////////////////////////////////////////////////
		// Desc: This function reloads the queries from a file
		////////////////////////////////////////////////////////////////////////////////////////////
		public bool Reload()
		{
      // Reuses the file name saved by the last successful LoadQueries call; an empty name or a
      // file that has since been deleted gives false without touching the current list.
      if( File.Exists( oStrFilename) == false)
				return false;

      return( LoadQueries( oStrFilename));
		}

		////////////////////////////////////////////////////////////////////////////////////////////
    // Desc: This function loads the queries from the database
    ////////////////////////////////////////////////////////////////////////////////////////////
    public bool LoadQueriesFromDb( out string errorMessage)
		{
			bool result = true;
			CalneLio.QueriesDsTableAdapters.QueriesTableAdapter   adapter = null;

			errorMessage = string.Empty;

			// The list is emptied before the database is read, so a failed read leaves fewer
			// queries, not the old ones.
			oListQuery.Clear();

			adapter = new CalneLio.QueriesDsTableAdapters.QueriesTableAdapter();

		  // When there is no context or its connection string is empty, the adapter keeps its own
		  // configured connection string.
		  if( ( qlmContext != null) && ( string.IsNullOrEmpty( qlmContext.ConnectionString) == false))
      {
			  adapter.Connection.ConnectionString = qlmContext.ConnectionString;
      }

			// Load queries
		  foreach( QueriesDs.QueriesRow row in adapter.GetData().Rows)
		  {
			  try {
			    // An exception from GetData itself is not caught here and leaves the method; only
			    // failures while building a single row's query are caught below.
			    oListQuery.Add( new IsQuery( row.Name, row.Description, row.Type, row.TableName,
            row.ForeachField, row.ForeachType, row.Field, row.Op, row.Value));
			  } catch( Exception e1) {
				  result = false;
          // Messages from several failed rows are joined end to end with no separator, and the
          // loop keeps going so the good rows still load.
          errorMessage = errorMessage + e1.Message;
			  }
		  } // end foreach
			return result;
		}

		////////////////////////////////////////////////////////////////////////////////////////////
		// Desc: This function loads the queries from a file
		////////////////////////////////////////////////////////////////////////////////////////////
		public bool LoadQueries( string filename)
		{
			bool result = false;
			string name = string.Empty;

			// Cleared before the existence check, so asking for a missing file also empties the
			// list.
			oListQuery.Clear();

			if( !File.Exists( filename))
			{
				XmlLib.xmlwritems.response( $"File '{filename}' does not exist.", 40, "error");
				return false;
			}

			// Recorded only after the file is found, so Reload always points at the last file that
			// existed when it was loaded.
			oStrFilename = filename;
			try {
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.Load( filename);

				// Get each row
				foreach( XmlNode queryNode in xmlDoc.SelectNodes( "//Query"))
				{
				  try {
					  // Kept outside the per-node block so the error message below can name the
					  // query that failed.
					  name = queryNode.GetNodeValue( "Name");

            string     ffStr = queryNode.GetNodeValue( "ForeachField");
				    bool       foreachField = true;
            // An empty ForeachField means true, while an empty ForeachType below means false;
            // Convert.ToBoolean accepts "True"/"False" in any case, and any other text throws, so
            // that one node is logged and skipped.
            if( ffStr.Length > 0)
						  foreachField= Convert.ToBoolean( ffStr);

            string     ftStr = queryNode.GetNodeValue( "ForeachType");
            bool foreachType=false;
						  if( ftStr.Length > 0)
							  foreachType= Convert.ToBoolean( ftStr);

            string field = queryNode.GetNodeValue( "Field");

						// A query with no description gets "Standard query" in its place.
						string desc = queryNode.GetNodeValue( "Description");
						if( string.IsNullOrEmpty( desc))
							desc = "Standard query";

					  IsQuery isQuery = new IsQuery( name, desc,
             queryNode.GetNodeValue( "Type"), queryNode.GetNodeValue( "TableName"),
              foreachField, foreachType,
               field, queryNode.GetNodeValue( "Op"),
                queryNode.GetNodeValue( "Value"));

					  // Sort properties and joins are applied only when present, so an absent
					  // element keeps whatever IsQuery sets by default.
					  string xmlValue = queryNode.GetNodeValue( "SortProps");
            if( !string.IsNullOrEmpty( xmlValue))
						  isQuery.SetSortProps( xmlValue);

					  xmlValue = queryNode.GetNodeValue( "SqlTableJoins");
						if( !string.IsNullOrEmpty( xmlValue))
							isQuery.SetSqlTableJoins( xmlValue);

						oListQuery.Add( isQuery);
					}
					catch( Exception e)
					{
						// A bad node is logged and skipped; the loop carries on with the next
						// Query element.
						XmlLib.xmlwritems.response( e, $"An error occurred while processing query line: '{name}' from file '{filename}'.", 60, "error");
					}
				}
				// True means the document itself loaded; it stays true even when some nodes were
				// skipped above.
				result = true;
			}
			catch( Exception e)
			{
				XmlLib.xmlwritems.response( e, $"An error occurred while loading queries file {filename}", 5, "error");
			}
			return result;
		}

		///////////////////////////////////////////////////////////////////////////////////////////
		// Desc: This function is used to load queries from a data set
    ////////////////////////////////////////////////////////////////////////////////////////////
		public bool LoadFromDataSet(string dataSet)
		{
			// Stays true unless a row fails; an empty or tableless input returns false straight
			// away.
			bool result = true;
			try {
				// Clear list
				oListQuery.Clear();

			  // Process data set
        if( string.IsNullOrEmpty( dataSet))
          return false;

        // ReadXml works out the schema from the XML, and only the first table it produces is used.
        DataSet ds = new DataSet();
        using( StringReader stringReader = new StringReader( dataSet))
        {
          using( XmlReader xmlReader = XmlReader.Create( stringReader))
          {
            ds.ReadXml( xmlReader);
          }
        }

        if( ds.Tables.Count == 0)
          return false;

        DataTable dt = ds.Tables[0];

        // Iterate through data table to process each query
        foreach( DataRow row in dt.Rows)
        {
					// Columns that are missing or DBNull come through as empty strings or false
					// from the helpers below, so a sparse table still gives queries.
					try {
            IsQuery query = new IsQuery( GetDataRowValue( row, "Name"),               GetDataRowValue( row, "Description"),
                                          GetDataRowValue( row, "Type"),               GetDataRowValue( row, "TableName"),
                                          GetDataRowBoolValue( row, "ForeachField"),   GetDataRowBoolValue( row, "ForeachType"),
                                          GetDataRowValue( row, "Field"),              GetDataRowValue( row, "Op"),
                                          GetDataRowValue( row, "Value"));

            // Checked per table so a table without these columns keeps the IsQuery defaults.
            if( dt.Columns.Contains( "SortProps") == true)
              query.SetSortProps( GetDataRowValue( row, "SortProps"));

						if( dt.Columns.Contains( "SqlTableJoins") == true)
							query.SetSqlTableJoins( GetDataRowValue( row, "SqlTableJoins"));

            oListQuery.Add( query);
          }
					catch( Exception)
					{ result = false; }
				}
      }
			catch( Exception)
			{
				// Parsing failures land here with an empty list, because the list was cleared
				// before parsing began.
				return false;
			}
      return result;
    }

    /// <summary>
    /// Returns an empty string instead of null when the column is missing or holds DBNull, so
    /// callers can pass the value straight to IsQuery.
    /// </summary>
    private string GetDataRowValue(DataRow row, string field)
    {
      if( !row.Table.Columns.Contains( field) || ( row[ field] == System.DBNull.Value))
        return string.Empty;

      string result = Convert.ToString( row[field]);
      if( result == null)
        result = string.Empty;
      return result;
    }

		/// <summary>
		/// Gives false when the column is missing, DBNull or not parsable; bool.TryParse takes
		/// "True" or "false" in any case but not "1" or "0".
		/// </summary>
		private bool GetDataRowBoolValue(DataRow row, string field)
		{
			if( !row.Table.Columns.Contains( field) || ( row[field] == System.DBNull.Value))
				return false;

			bool result = false;
			if( !bool.TryParse( row[field].ToString(), out result))
				return false;

			return result;
		}

		/// <summary>
		/// Compares without regard to case against two engine names held in the resource strings.
		/// </summary>
		private bool IsMsSqlEngine( string dbEngine)
		{
			return ( String.Compare( dbEngine, ResourceStrings.GetMessage( 48009), true) == 0) ||
			       ( String.Compare( dbEngine, ResourceStrings.GetMessage( 48017), true) == 0);
		}

		private bool IsMySqlEngine( string dbEngine)
		{
			return ( String.Compare( dbEngine, ResourceStrings.GetMessage( 48042), true) == 0) ||
			       ( String.Compare( dbEngine, ResourceStrings.GetMessage( 48037), true) == 0);
		}

		////////////////////////////////////////////////////////////////////////////////////////////
		// Desc: This function is used to initialize the sqlSettings data structure
		////////////////////////////////////////////////////////////////////////////////////////////
		public void InitializeSqlSettings( string dbEngine)
		{
			// Picks the date quote for the engine; all three branches use the same wildcard
			// resource. Whatever branch runs, dbEngine is stored afterwards.
			if( IsMsSqlEngine( dbEngine))
			{
				this.sqlSettings.sqlDateQuote = ResourceStrings.GetMessage( 48072);
        this.sqlSettings.sqlWildCard = ResourceStrings.GetMessage( 48074);
			}
			else if( IsMySqlEngine( dbEngine))
      {
        this.sqlSettings.sqlDateQuote = ResourceStrings.GetMessage( 48076);
        this.sqlSettings.sqlWildCard = ResourceStrings.GetMessage( 48074);
      }
			else
			{
        // Any engine that matches neither MS SQL nor MySQL name gets the SqlSettings default date
        // quote.
        this.sqlSettings.sqlDateQuote = SqlSettings.GetDefaultDateQuote().ToString();
        this.sqlSettings.sqlWildCard = ResourceStrings.GetMessage( 48074);
			}
			this.sqlSettings.dbEngine = dbEngine;
		}

		/// <summary>
		/// Quotes "hh:" when the first colon is not already preceded by a single quote. Example:
		/// "yyyy-MM-dd hh:mm" becomes "yyyy-MM-dd 'hh:'mm", while "HH:mm" stays the same because
		/// the replace is case-sensitive and finds no "hh:".
		/// </summary>
		public string FixTimeFormat( string format)
		{
			int index = format.IndexOf( ':');
			// A colon at position 0 has no character before it to test, so that format is returned
			// as it is.
			if( ( index != -1) && ( index != 0))
			{
				if( format[ index - 1] != '\'')
				{
					return format.Replace( "hh:", "'hh:'");
				}
			}
			return format;
		}

		////////////////////////////////////////////////////////////////////////////////////////////
		// Desc: This function is used to initialize the sqlSettings data structure
		////////////////////////////////////////////////////////////////////////////////////////////
		public void InitializeSqlSettings(string dbEngine, string sqlDateTimeFormat)
		{
			// The engine setup runs first and the date/time format is then set on its own, so the
			// plain overload leaves any earlier format untouched.
			InitializeSqlSettings( dbEngine);
			this.sqlSettings.sqlDateTimeFormat = FixTimeFormat( sqlDateTimeFormat);
		}

		////////////////////////////////////////////////////////////////////////////////////////////
		// Desc: This function adds a query to the query list
		////////////////////////////////////////////////////////////////////////////////////////////
		public bool AddQuery(IsQuery query)
		{
			bool result = false;

			try {
        // Adds without a name check, so duplicates are possible; MergeQueries calls QueryExists
        // first for that reason.
        oListQuery.Add( query);
			  result = true;
			}
			catch( Exception e)
			{
        XmlLib.xmlwritems.response( e, "An error occurred while calling QueriesMgr::AddQuery", 10, "error");
			}
			return result;
		}

		////////////////////////////////////////////////////////////////////////////////////////////
		// Desc: This function sets a query at a specific index
		////////////////////////////////////////////////////////////////////////////////////////////
		public bool SetQueryOrder( int index, IsQuery query)
		{
			bool result = false;

			try {
				// The index applies after the removal. Example: with [A, B, C], SetQueryOrder(2,
				// A) removes A to give [B, C] and then inserts it at 2, giving [B, C, A].
				oListQuery.Remove( query);
				oListQuery.Insert( index, query);
				result = true;
			}
			catch( Exception e)
			{
        XmlLib.xmlwritems.response( e, "An error occurred while calling QueriesMgr::SetQuery", 25, "error");
			}
      return result;
		}

		////////////////////////////////////////////////////////////////////////////////////////////
		// Desc: This function empties the query list
		////////////////////////////////////////////////////////////////////////////////////////////
		public bool Clear()
		{
			bool result = false;

			try {
				oListQuery.Clear();
				result = true;
			}
			catch( Exception e)
			{
        XmlLib.xmlwritems.response( e, "An error occurred while calling QueriesMgr::Clear", 30, "error");
			}
      return result;
		}

		////////////////////////////////////////////////////////////////////////////////////////////
		// Desc: This function removes a query from the query list
		////////////////////////////////////////////////////////////////////////////////////////////
		public bool RemoveQuery(IsQuery queryToRemove)
		{
			bool result = false;

			try {
				// Gives true even when the query was not in the list, since nothing needed
				// removing.
				if( oListQuery.Contains( queryToRemove))
					oListQuery.Remove( queryToRemove);
				result = true;
			}
			catch( Exception e)
			{
        XmlLib.xmlwritems.response( e, "An error occurred while calling QueriesMgr::RemoveQuery", 15, "error");
			}
			return result;
		}

		////////////////////////////////////////////////////////////////////////////////////////////
		// Desc: This function saves the query list to file
		////////////////////////////////////////////////////////////////////////////////////////////
		public bool SaveQueries(string filename)
		{
			bool result = false;

			try {
        // The whole document is built in memory and written to disk only once it is complete, so
        // an error while writing elements leaves the old file as it was.
        using( StringWriter strWriter = new StringWriter())
        {
				  using( XmlTextWriter xmlWriter = new XmlTextWriter( strWriter))
				  {
				    xmlWriter.Formatting = Formatting.Indented;
				    // Element and instruction names come from the resource strings; LoadQueries
				    // reads this format back through its own fixed element names.
				    xmlWriter.WriteProcessingInstruction( ResourceStrings.GetMessage( 43862), ResourceStrings.GetMessage( 43882));
				    xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 43870));
				    foreach( IsQuery q in oListQuery)
				    {
					    xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 87129));

					    // Name
					    xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 87150));
					    xmlWriter.WriteString( q.GetName());
					    xmlWriter.WriteEndElement();

              // Description
              xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 43961));
              xmlWriter.WriteString( q.GetDescription());
              xmlWriter.WriteEndElement();

					    // Type
              xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 86392));
              xmlWriter.WriteString( q.GetTypeString());
              xmlWriter.WriteEndElement();

              // Tablename
              xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 86419));
              xmlWriter.WriteString( q.GetTableName());
              xmlWriter.WriteEndElement();

              // Foreach Field
              xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 89202));
              // bool.ToString writes "True" or "False", which Convert.ToBoolean in LoadQueries
              // reads back.
              xmlWriter.WriteString( q.GetForeachField().ToString());
              xmlWriter.WriteEndElement();

              // Foreach Type
              xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 43904));
              xmlWriter.WriteString( q.GetForeachType().ToString());
              xmlWriter.WriteEndElement();

              // Field
              xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 43930));
              xmlWriter.WriteString( Convert.ToString( q.GetField()));
              xmlWriter.WriteEndElement();

              // Op
              xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 86415));
              xmlWriter.WriteString( Convert.ToString( q.GetOp()));
              xmlWriter.WriteEndElement();

              // Value
              xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 43920));
              xmlWriter.WriteString( Convert.ToString( q.GetValue()));
              xmlWriter.WriteEndElement();

					    // Sort Properties
					    xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 89227));
					    xmlWriter.WriteString( q.GetSortProp());
					    xmlWriter.WriteEndElement();

					    // SqlTableJoins
					    xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 87161));
					    xmlWriter.WriteString( q.GetSqlTableJoins());
					    xmlWriter.WriteEndElement();

					    xmlWriter.WriteEndElement();
				    }

				    xmlWriter.WriteEndElement();
				    xmlWriter.Close();
				  }
          // WriteAllText replaces any existing file with the finished text.
          File.WriteAllText( filename, strWriter.ToString());
				  result = true;
        }
			}
			catch( Exception e)
			{
        XmlLib.xmlwritems.response( e, $"An error occurred while calling QueriesMgr::SaveQueries File={filename}", 20, "error");
			}
			return result;
		}

		////////////////////////////////////////////////////////////////////////////////////////////
		// Desc: This function saves the query list to file
		////////////////////////////////////////////////////////////////////////////////////////////
		public bool SaveQueries(string filename, DataSet ds)
		{
			string errorMessage = null;
      XmlTextWriter xmlWriter = null;
			bool result = false;

			try {
        // The existing file is handed to IsFileUtils.BackupFile before the writer below opens the
        // same path, and the error text from that call is not examined.
        IsFileUtils.BackupFile( filename, ResourceStrings.GetMessage( 89765), ref errorMessage);

        /* writing the XML start document elements to the output file */
				xmlWriter = new XmlTextWriter( filename, Encoding.UTF8);
        xmlWriter.Formatting = Formatting.Indented;
				xmlWriter.WriteProcessingInstruction( ResourceStrings.GetMessage( 89934), ResourceStrings.GetMessage( 89960));

        /* write XML start element */
        xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 89910));

        // iterating thru the queries dataset table records
				if( ds.Tables.Count > 0)
				{
          // Each row must hold the columns named below; a missing column throws and ends the whole
          // save through the outer catch, after the writer has already written part of the file.
          foreach( DataRow row in ds.Tables[0].Rows)
					{
						/* write the query record's XML element */
            xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 90005));

            xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 90039));
            // Convert.ToString turns DBNull into an empty string, so null cells become empty
            // elements.
            xmlWriter.WriteString( Convert.ToString( row[ ResourceStrings.GetMessage( 89975)]));
            xmlWriter.WriteEndElement();

						xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 82737));
						xmlWriter.WriteString( Convert.ToString( row[ ResourceStrings.GetMessage( 82743)]));
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 82749));
            xmlWriter.WriteString( Convert.ToString( row[ ResourceStrings.GetMessage( 82382)]));
            xmlWriter.WriteEndElement();

						xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 90077));
						xmlWriter.WriteString( Convert.ToString( row[ ResourceStrings.GetMessage( 90077)]));
						xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 83231));
            xmlWriter.WriteString( Convert.ToString( row[ ResourceStrings.GetMessage( 83231)]));
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 90069));
            xmlWriter.WriteString( Convert.ToString( row[ ResourceStrings.GetMessage( 90069)]));
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 90085));
            xmlWriter.WriteString( Convert.ToString( row[ ResourceStrings.GetMessage( 90085)]));
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 89985));
            xmlWriter.WriteString( Convert.ToString( row[ ResourceStrings.GetMessage( 89985)]));
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 82731));
            xmlWriter.WriteString( Convert.ToString( row[ ResourceStrings.GetMessage( 82753)]));
            xmlWriter.WriteEndElement();

						// Errors from the optional sort and join columns are swallowed here so the
						// row element is still closed and the save can continue.
						try	{
             if( row.Table.Columns[ ResourceStrings.GetMessage( 82771)] != null)
             {
               // Sort Properties
							 xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 82771));
               xmlWriter.WriteString( Convert.ToString( row[ ResourceStrings.GetMessage( 82785)]));
							 xmlWriter.WriteEndElement();
             }

             if( row.Table.Columns[ ResourceStrings.GetMessage( 82771)] != null)
             {
               // SqlTableJoins: the value is read before the element is opened, so a missing
               // column leaves no element open.
               string joins = Convert.ToString( row[ ResourceStrings.GetMessage( 82829)]);
               xmlWriter.WriteStartElement( ResourceStrings.GetMessage( 82815));
               xmlWriter.WriteString( joins);
               xmlWriter.WriteEndElement();
             }
						}
						catch
						{}

						// end of row element writing
            xmlWriter.WriteEndElement();
          } // end of row iteration
        } // end of Count > 0 condition
				/* write XML closing elements */
        xmlWriter.WriteEndElement();

        /* closing the document file */
        xmlWriter.Close();
				// Reached only when every row wrote without an uncaught error; the writer is
				// already closed above.
				result = true;
			}
			catch( Exception e)
			{
				XmlLib.xmlwritems.response( e, $"An error occurred while saving queries file '{filename}'", 45, "error");
				// Closes the file if the writer was opened before the failure, so the handle is
				// released even though the file may be incomplete.
				if( xmlWriter != null)
					xmlWriter.Close();
			}
			return result;
		}

		///////////////////////////////////////////////////////////////////////////////////////////
		// Desc: This function formats SQL
		///////////////////////////////////////////////////////////////////////////////////////////
		public string FormatSql(string dataType, string fieldName, string op, string fieldValue)
		{
			// Shorthand for the full overload with smart date handling turned on and database (not
			// DataView) date formatting.
			return ( FormatSql( dataType, fieldName, op, fieldValue, true));
		}
		public string FormatSql(string dataType, string fieldName, string op, string fieldValue, bool smartProcessing)
		{
			return ( FormatSql( dataType, fieldName, op, fieldValue, smartProcessing, false));
		}
		/// <summary>
		/// Builds one "field op value" condition, choosing quoting by dataType. Comparisons of
		/// dataType are case-sensitive, but "DBNull" and "like" are matched in any case.
		/// </summary>
		public string FormatSql(string dataType, string fieldName, string op, string fieldValue, bool smartProcessing, bool useDataViewFormat)
		{
			string result = string.Empty;

			// Trimmed only when not null or empty; a null value is passed on into the branches
			// below.
			if( !string.IsNullOrEmpty( fieldValue))
        fieldValue = fieldValue.Trim();

			// for incoming checkedDate and checkedTime fields remove any colon
			if( ( String.Compare( fieldName, "checkedDate") == 0) || ( String.Compare( fieldName, "checkedTime") == 0))
			{
				fieldValue = fieldValue.Replace( ":", "");
			}

			// The DBNull marker is written as it stands, e.g. field "X" with op "is" gives "X is
			// DBNull".
			if( String.Compare( fieldValue, "DBNull", true) == 0)
			{
				result = String.Format( "{0} {1} {2}", fieldName, op, fieldValue);
			}
			else if( String.Compare( dataType, "DateTime") == 0)
			{
				DateTimeFormatInfo dtfi = new DateTimeFormatInfo();
				dtfi.FullDateTimePattern = this.sqlSettings.sqlDateTimeFormat;

				DateTime dtStart, dtEnd, dt;
				// Parsed with a format info whose full pattern is sqlDateTimeFormat; an unparsable
				// value throws out of this method, since nothing here catches it.
				dt = DateTime.Parse( fieldValue, dtfi);
				if( smartProcessing == true)
				{
					// Widens the value to its whole day so "=" matches any time on that date, and
					// the other operators compare against the day's edges.
					GetStartEndDate( dt, out dtStart, out dtEnd);
          if( string.Compare( op, "=") == 0)
					{
						if( useDataViewFormat == true)
						{
							// For DataView filters the day range is written as "field >= start and
							// field < end" with dates in the invariant culture, the end being the
							// next day's start.
							result = String.Format( 
                      CultureInfo.InvariantCulture.DateTimeFormat, 
                      "{0} >= {1}{2}{1} and {0} < {1}{3}{1}",
                      fieldName,
                      this.sqlSettings.sqlDateQuote,
                      dtStart,
                      dtEnd);
						}
					  else
						{
							result = String.Format(
								ResourceStrings.GetMessage( 94979),
							  fieldName,
							  this.sqlSettings.sqlDateQuote,
							  dtStart.ToString(this.sqlSettings.sqlDateTimeFormat),
							  dtEnd.ToString(this.sqlSettings.sqlDateTimeFormat));
						}
					}
					else
					if( ( String.Compare( op, ">") == 0) || ( String.Compare( op, ">=") == 0))
					{
						// For ">" and ">=" the comparison uses the end of the day, so a value
						// anywhere on the chosen day falls below the bound.
						if( useDataViewFormat == true)
						{
							result = String.Format( 
                      CultureInfo.InvariantCulture.DateTimeFormat,
                      "{0} {1} {2}{3}{2}",
                      fieldName,
                      op,
                      this.sqlSettings.sqlDateQuote,
                      dtEnd);
						}
						else
						{
							result = String.Format(
								"{0} {1} {2}{3}{2}",
								fieldName,
								op,
								this.sqlSettings.sqlDateQuote,
								dtEnd.ToString(this.sqlSettings.sqlDateTimeFormat));
						}
					}
					else
					if( ( String.Compare( op, "<") == 0) || ( String.Compare( op, "<=") == 0))
					{
						// For "<" and "<=" the comparison uses the start of the day.
						if( useDataViewFormat == true)
						{
							result = String.Format( 
                      CultureInfo.InvariantCulture.DateTimeFormat,
                      "{0} {1} {2}{3}{2}",
                      fieldName,
                      op,
                      this.sqlSettings.sqlDateQuote,
                      dtStart);
						}
						else
						{
							result = String.Format(
								"{0} {1} {2}{3}{2}",
								fieldName,
								op,
								this.sqlSettings.sqlDateQuote,
								dtStart.ToString(this.sqlSettings.sqlDateTimeFormat));
						}
					}
				}
				else // if( smartProcessing == false)
				{
					// Without smart handling the trimmed text is only wrapped in the date quote,
					// with no parsing of its own format.
					result = String.Format( "{0} {1} {2}{3}{2}",
						fieldName,
						op,
						this.sqlSettings.sqlDateQuote,
						fieldValue);
				}
			}
			else if( String.Compare( dataType, "NVarChar") == 0)
			{
				// Escaped first, then wrapped by a resource format string; the same pattern is
				// used for the other text branches below.
				fieldValue = EscapeSqlClause( fieldValue);
				fieldValue = String.Format( ResourceStrings.GetMessage( 95152), fieldValue);
				result = String.Format( "{0} {1} {2}", fieldName, op, fieldValue);
			}
			else if( String.Compare( dataType, "Boolean") == 0)
			{
			  bool   val = false;
			  int    index;
				
				// Convert.ToBoolean throws on text other than "True"/"False" in any case; that
				// exception leaves this method.
				val = Convert.ToBoolean( fieldValue);

				// MS SQL engines get -1 for true; other engines get 1. False is 0 for both.
				if( IsMsSqlEngine( this.sqlSettings.dbEngine))
				{
					if( val == true)
						index = -1;
					else
				    index = 0;
				}
				else
				{
					if( val == true)
						index = 1;
					else
				    index = 0;
				}
        fieldValue = String.Format( ResourceStrings.GetMessage( 95152), index);
				result = String.Format( "{0} {1} {2}", fieldName, op, fieldValue);
			}
			else if( String.Compare( op, "like", true) == 0)
			{
				// Process wildcards
				fieldValue = EscapeSqlClause( fieldValue);
        // The resource format receives the wildcard as {0} and the escaped value as {1}.
        fieldValue = String.Format( ResourceStrings.GetMessage( 97299), this.sqlSettings.sqlWildCard, fieldValue);
				result = String.Format( "{0} {1} {2}", fieldName, op, fieldValue);
			}
			else
			{
				fieldValue = EscapeSqlClause( fieldValue);
        // Any other type and operator falls through to this general quoting.
        fieldValue = String.Format( ResourceStrings.GetMessage( 97646), fieldValue);
				result = String.Format( "{0} {1} {2}", fieldName, op, fieldValue);
			}
			return result;
		}

		////////////////////////////////////////////////////////////////////////////////////////////
		// Desc: This function formats a SQL value
		////////////////////////////////////////////////////////////////////////////////////////////
		public string FormatSqlValue(string dataType, string fieldValue)
		{
			string result = string.Empty;

			try {
				// Reading Length turns a null value into an exception, which the catch below logs,
				// so the method then returns an empty string.
				_ = fieldValue.Length;

				if( String.Compare( dataType, "DateTime") == 0)
				{
					fieldValue = EscapeSqlClause( fieldValue);
					result = string.Format( "{0}{1}{0}", this.sqlSettings.sqlDateQuote, fieldValue);
				}
				else if( String.Compare( dataType, "NVarChar") == 0)
				{
					fieldValue = EscapeSqlClause( fieldValue);
					result = String.Format( "'{0}'", fieldValue);
				}
				else if( String.Compare( dataType, "Boolean") == 0)
				{
					// Like FormatSql, true becomes -1 for MS SQL and 1 otherwise, but here the
					// number is also wrapped in single quotes, e.g. '1'.
					bool b = Convert.ToBoolean( fieldValue);
					int i = 0;

					if( IsMsSqlEngine( this.sqlSettings.dbEngine))
						i = ( b == true) ? -1 : 0;
					else
						i = ( b == true) ? 1 : 0;
					result = String.Format( "'{0}'", i);
				}
				else
				{
					fieldValue = EscapeSqlClause( fieldValue);
          // Treats DbEngine as a path and compares its extension, ignoring case, with a resource
          // value to choose the quoting format.
          if( string.Equals( Path.GetExtension( DbEngine), ResourceStrings.GetMessage( 90278), StringComparison.OrdinalIgnoreCase))
						result = String.Format( ResourceStrings.GetMessage( 90298), fieldValue);
					else
						result = String.Format( "'{0}'", fieldValue);
				}
			}
			catch( Exception e)
			{
        // Any failure (null value, bad boolean, format error) is logged and the method returns an
        // empty string.
        XmlLib.xmlwritems.response( e, $"An error occurred while FormatSqlValue DataType='{dataType}' fieldValue='{fieldValue}'", 55, "error");
			}
			return result;
		}

		////////////////////////////////////////////////////////////////////////////////////////////
		// Desc: This function escapes a sql clause
		////////////////////////////////////////////////////////////////////////////////////////////
		public static string EscapeSqlClause(string sql)
		{
      // Replaces every occurrence of one resource string with another; a null or empty input comes
      // back as it is.
      if( String.IsNullOrEmpty( sql) == false)
        return( sql.Replace( ResourceStrings.GetMessage( 93336), ResourceStrings.GetMessage( 93338)));
      
      return( sql);
    }

    /////////////////////////////////////////////////////////////////////////////////////////////
    // Desc: This function parses a sql query
    /////////////////////////////////////////////////////////////////////////////////////////////
    public string ParseSql( string sql)
    {
      // DateTime.MinValue marks "no date argument", which the overload below turns into today.
      return( ParseSql( sql, DateTime.MinValue));
    }
    public string ParseSql(string sql, DateTime dtDateArgument)
    {
      // Replace the date variables of the sql with the server's local dates:
      // today, the date argument, yesterday, last month and the current month

      DateTime   dtStartDateFormat = DateTime.MinValue;
      DateTime   dtEndDateFormat   = DateTime.MinValue;
      // Captured once so the today and yesterday ranges come from the same moment; GetLastMonth
      // reads the clock on its own.
      DateTime   dtNow             = DateTime.Now;
      DateTime   dtToday           = dtNow.Date;

      // Today
      GetStartEndDate( dtToday, out dtStartDateFormat, out dtEndDateFormat);
      // Each ReplaceLocalDateSql call rewrites every variable of one kind, so the calls run in
      // sequence on the growing result.
      sql = ReplaceLocalDateSql( sql, dtStartDateFormat, ResourceStrings.GetMessage( 93374));
      sql = ReplaceLocalDateSql( sql, dtEndDateFormat, ResourceStrings.GetMessage( 93328));

      // Date argument
      if( dtDateArgument == DateTime.MinValue)
      {
        dtDateArgument = DateTime.Today;
      }
      // Replaced with the date alone, not a day range, so its time part is midnight when defaulted
      // from DateTime.Today.
      sql = ReplaceLocalDateSql( sql, dtDateArgument, ResourceStrings.GetMessage( 70702));

      // Yesterday
      DateTime    dtYesterday = dtToday.AddDays( -1d);
      // Yesterday's range is one day before today's, computed the same way.
      GetStartEndDate( dtYesterday, out dtStartDateFormat, out dtEndDateFormat);
      sql = ReplaceLocalDateSql( sql, dtStartDateFormat, ResourceStrings.GetMessage( 70708));
      sql = ReplaceLocalDateSql( sql, dtEndDateFormat, ResourceStrings.GetMessage( 70791));

      // Last month
      GetLastMonth( 1, out dtStartDateFormat, out dtEndDateFormat);
      // Passing 1 gives the whole previous calendar month.
      sql = ReplaceLocalDateSql( sql, dtStartDateFormat, ResourceStrings.GetMessage( 70691));
      sql = ReplaceLocalDateSql( sql, dtEndDateFormat, ResourceStrings.GetMessage( 70724));

      // Current month
      GetLastMonth( 0, out dtStartDateFormat, out dtEndDateFormat);
      // Passing 0 gives the current calendar month from the 1st to its last day at 23:59:59.
      sql = ReplaceLocalDateSql( sql, dtStartDateFormat, ResourceStrings.GetMessage( 70739));
      sql = ReplaceLocalDateSql( sql, dtEndDateFormat, ResourceStrings.GetMessage( 70805));

      return( sql);
    }

    //////////////////////////////////////////////////////////////////////////////////////////////
    // Desc: This function gets the start and end dates for a given datetime
    //////////////////////////////////////////////////////////////////////////////////////////////
    public void GetStartEndDate( DateTime localDate, out DateTime dtStart, out DateTime dtEnd)
    {
      // A date of Local kind gives a zero shift, so the range runs from local midnight to the next
      // midnight. An Unspecified or Utc date is shifted by the local UTC offset; in a UTC+2 zone
      // the range runs from 02:00 to 02:00 the next day.
      TimeSpan t = localDate.ToLocalTime().Subtract( localDate);
			DateTime dt = localDate.Date;
			dtStart = dt.AddHours( t.TotalHours);
			// The end is exactly 24 hours after the start, so callers treat it as exclusive.
			dtEnd = dtStart.AddHours( 24);
    }

    //////////////////////////////////////////////////////////////////////////////////////////////
    // Desc: This function gets the date range for the last month or numberOfMonths
    //////////////////////////////////////////////////////////////////////////////////////////////
    public void GetLastMonth(int numberOfMonths, out DateTime dtStart, out DateTime dtEnd)
    {
      // Uses the local clock and not any date from the caller.
      DateTime t = DateTime.Now;

      // Compute the beginning of the current month
      DateTime beginOfMonth = new DateTime( t.Year, t.Month, 1);

      // Moves the start back by whole months. Example: if now is in March, 1 gives the 1st of
      // February and 0 the 1st of March.
      dtStart = beginOfMonth.AddMonths( -numberOfMonths);

      // With 0 the end is the current month's last day at 23:59:59, e.g. the 31st of March.
      if( numberOfMonths == 0)
      {
        // Compute ending date of the current month
        dtEnd = beginOfMonth.AddMonths( 1).AddDays( -1).AddHours( 23).AddMinutes( 59).AddSeconds( 59);
        return;
      }

      // Compute ending date of last month
      DateTime endOfLastMonth = beginOfMonth.AddDays( -1).AddHours( 23).AddMinutes( 59).AddSeconds( 59);
      // For any count other than 0 the end is still the previous month's last day, so 3 in March
      // covers December through February.
      dtEnd = endOfLastMonth;
    }

    ///////////////////////////////////////////////////////////////////////////////////////////
    // Desc: This function gets this queries QueryItem
    ///////////////////////////////////////////////////////////////////////////////////////////
    public IsQuery GetQuery( string queryName)
    {
      // Sanity check
      if( oListQuery == null)
        return null;

      // Returns the first match ignoring case, or null when none matches.
      foreach( IsQuery q in oListQuery)
      {
        if( String.Compare( q.GetName(), queryName, true) == 0)
          return q;
      }
      return null;
    }

    ///////////////////////////////////////////////////////////////////////////////////////////
    // Desc: This function formats the current date as a localized date string
    ///////////////////////////////////////////////////////////////////////////////////////////
    public string GetFormattedDate()
    {
      DateTime toDate;

      // The custom full pattern only matters if the resource format string uses the full date/time
      // specifier.
      DateTimeFormatInfo dtfi = new DateTimeFormatInfo();
      dtfi.FullDateTimePattern = this.sqlSettings.sqlDateTimeFormat;

      toDate = DateTime.Today;
      return( toDate.ToString( ResourceStrings.GetMessage( 70899), dtfi));
    }
    ///////////////////////////////////////////////////////////////////////////////////////////
    // Desc: This function converts a date to a localized date string type
    ///////////////////////////////////////////////////////////////////////////////////////////
    public string GetFormattedDate( DateTime dt)
    {
      DateTime toDate;

      DateTimeFormatInfo dtfi = new DateTimeFormatInfo();
      dtfi.FullDateTimePattern = this.sqlSettings.sqlDateTimeFormat;

      // ToLocalTime treats an Unspecified date as UTC and a Local date as already local.
      toDate = dt.ToLocalTime();
      return( toDate.ToString( ResourceStrings.GetMessage( 71226), dtfi));
    }

    //////////////////////////////////////////////////////////////////////////////////////////
    // Desc: This function determines if the given local query file is more recent
    // than the server's last update
    //////////////////////////////////////////////////////////////////////////////////////////
    public static bool IsLocalQueryFileMoreRecentThanServer( string localQueryFile, DateTime serverLastUpdate)
    {
      // A missing file counts as not more recent.
      if( File.Exists( localQueryFile))
      {
        DateTime fileWriteTime = File.GetLastWriteTime( localQueryFile);

        // Sanity check, if the file had not been updated since the
        // last update, ignore it.
        if( fileWriteTime == serverLastUpdate)
        {
          return false;
        }

        // Needs a gap of more than three seconds. Example: a file written 2 seconds after the
        // server update gives false, 4 seconds after gives true.
        TimeSpan timeDiff = fileWriteTime.Subtract( serverLastUpdate);
        if( timeDiff.TotalSeconds > 3d)
        {
          return true;
        }
      }
      return false;
    }

    public static bool IsServerMoreRecentThanLocalQueryFile( string localQueryFile, DateTime serverLastUpdate)
    {
      if( File.Exists( localQueryFile))
      {
        DateTime fileWriteTime = File.GetLastWriteTime( localQueryFile);

        // Sanity check, if the file had not been updated since the
        // last update, ignore it.
        if( fileWriteTime == serverLastUpdate)
        {
          return false;
        }

        // The mirror of the check above: true only when the server time is more than three seconds
        // ahead of the file's local write time.
        TimeSpan timeDiff = serverLastUpdate.Subtract( fileWriteTime);
        if( timeDiff.TotalSeconds > 3d)
        {
          return true;
        }
      }
      return false;
    }

#region private helpers

    /// <summary>
    /// Finds each variable that begins with the resource prefix plus match and runs to the next
    /// ']', then replaces it with the quoted date, moved by any offset given.
    /// </summary>
    private string ReplaceLocalDateSql( string sql, DateTime dt, string match)
    {
      int startIndex = sql.IndexOf( ResourceStrings.GetMessage( 71920) + match);
      while( startIndex != -1)
      {
        DateTime date = dt;

        /////////////////////////////////
        // eg "blah blah [blah] [blah]"
        //         |        |
        //        [x........]
        int closeBracket = sql.IndexOf( ']', startIndex);
        // An unclosed variable stops the scan and leaves the rest of the text unchanged.
        if( closeBracket == -1)
          break;
        // The slice includes the closing bracket, so the whole variable is replaced.
        string replaceString = sql.Substring( startIndex, closeBracket - startIndex + 1);

        // Determine if the variable holds a + or - offset
        char[] plusMinusChars = new char[] { '+', '-' };
        // The first '+' or '-' inside the variable begins the offset; without one the date is used
        // as it is.
        int offsetIndex = replaceString.IndexOfAny( plusMinusChars);

        if( offsetIndex != -1)
        {
          // Extract the plus/minus sign
          char plusMinus = replaceString[ offsetIndex];

          // Extract the offset and its optional time code (default: days)
          string len = replaceString.Substring( offsetIndex + 1, replaceString.Length - offsetIndex - 2);
          // The slice has already dropped the closing bracket; spaces around the number are
          // trimmed.
          len = len.Trim();
          char timeCode = 'd';
          // A trailing letter picks the unit, otherwise days. Example: "+3h]" adds 3 hours and
          // "-2]" subtracts 2 days. Note 'm' is minutes and 'M' months; any other letter leaves
          // the date unchanged.
          if( char.IsLetter( len[ len.Length - 1]))
          {
            timeCode = len[ len.Length - 1];
            len = len.Remove( len.Length - 1, 1);
          }

          // Throws if the text left between the sign and the unit is not a whole number.
          int offset = Convert.ToInt32( len);
          if( plusMinus == '-')
            offset = -offset;

          if( timeCode == 'd')
          {
            date = dt.AddDays( offset);
          }
          else if( timeCode == 'h')
          {
            date = dt.AddHours( offset);
          }
          else if( timeCode == 'm')
          {
            date = dt.AddMinutes( offset);
          }
          else if( timeCode == 's')
          {
            date = dt.AddSeconds( offset);
          }
          else if( timeCode == 'M')
          {
            date = dt.AddMonths( offset);
          }
        }
        // Replaces every copy of this exact variable text at once, formatting in the invariant
        // culture with the same quote-adjusted pattern that FixTimeFormat produces.
        sql = sql.Replace( replaceString, String.Format( ResourceStrings.GetMessage( 71936), this.sqlSettings.sqlDateQuote, date.ToString( FixTimeFormat( this.sqlSettings.sqlDateTimeFormat), CultureInfo.InvariantCulture), this.sqlSettings.sqlDateQuote));
        // Searches again from the start, as the replacement changed the text's length and
        // positions.
        startIndex = sql.IndexOf( ResourceStrings.GetMessage( 71920) + match);
      }
      return( sql);
    }

#endregion

    //
    // Properties
    //
    public string   SqlDateQuote
    {
      // These properties read and write the shared sqlSettings, so changes here affect the next
      // FormatSql or ParseSql call.
      set { sqlSettings.sqlDateQuote = value; }
      get { return( sqlSettings.sqlDateQuote); }
    }

    public string   SqlDateFieldFormat
    {
      set { sqlSettings.sqlDateFieldFormat = value; }
      get { return( sqlSettings.sqlDateFieldFormat); }
    }

    public string   DbEngine
    {
      set { sqlSettings.dbEngine = value; }
      get { return( sqlSettings.dbEngine); }
    }

    public string   SqlDateValueFormat
    {
      set { sqlSettings.sqlDateValueFormat = value; }
      get { return( sqlSettings.sqlDateValueFormat); }
    }

    public SqlSettings   SQLSettings
    {
      // Replaces the settings object as a whole, including its wildcard and date/time format.
      set { sqlSettings = value; }
      get { return sqlSettings; }
    }

    public Hashtable HtFieldNames
    {
      set{ hashtableFieldName = value;}
      get{ return hashtableFieldName;}
    }
    /// <summary>
    /// Adds to the target file each source query whose name, ignoring case, is not already there,
    /// then rewrites the target. Both files must exist and the target must load, or false is
    /// returned and nothing is written.
    /// </summary>
    public static bool MergeQueries(string srcFile, string tgtFile, string[] queryNames)
    {
      bool result = false;
      IsQueriesMgr targetQueries;
      try {

        if( !File.Exists( srcFile) || !File.Exists( tgtFile))
          return false;

        IsQueriesMgr sourceQueries = new IsQueriesMgr();
        // Its result is not checked, so a source that fails to load adds nothing and the target is
        // still saved.
        sourceQueries.LoadQueries( srcFile);

        targetQueries = new IsQueriesMgr();
        if( !targetQueries.LoadQueries( tgtFile))
          return false;

        // For each source query, add it to the target if it doesn't exist there already
        foreach( IsQuery q in sourceQueries.oListQuery)
        {
          if( targetQueries.QueryExists( q.GetName()) == false)
          {
            targetQueries.AddQuery( q);
          }
        }
        // Rewrites the target with the merged list; the result is true once this call returns
        // without an exception.
        targetQueries.SaveQueries(tgtFile);
        result = true;
      } catch( Exception e) {
        XmlLib.xmlwritems.response( e, $"An error occurred while MergeQueries of file {srcFile} into {tgtFile}", 35, "error");
      }
		  return result;
    } // end MergeQueries()
  } // end class IsQueryMgr
} // end namespace
