/*
 * Keeps an in-memory list of vendor records and moves it between XML (strings, files and
 * XmlDocuments), a vendors database table and a web service response. InitializeVendors fetches
 * vendor data from the service, hands it to the file helpers under a temporary name and loads the
 * list from that file. LoadFromXmlDocument replaces the whole list and makes sure the auto-created
 * vendor is present, while both SaveToXml overloads write the QlmVendors/Vendor layout back out.
 * Each database method builds its own table adapter and points it at the context's connection
 * string when one is set. Lookups read the shared list: by ID they match PublicRsaKey, by name
 * they ignore case.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using QlmLicenseLib;
using CalneLio;
using CalneLio.VendorsDSTableAdapters;
using CalneLio.EventLogDsTableAdapters;


namespace QlmServerUtils
{
	public partial class QlmVendorsMgr
	{
		// variables
		private const string sClassName = "QlmVendorsMgr";
		private bool mInitialized = false;
		/// <summary>
		/// May be null; every database method then leaves the adapter on its default connection. It
		/// is also handed to each QlmVendor built here.
		/// </summary>
		private QlmServerHelper.QlmContext mQlmContext = null;
		/// <summary>
		/// Vendors returns this same instance, so callers that add to or clear it change the
		/// manager's state directly.
		/// </summary>
		private List<QlmVendor> mVendors = new List<QlmVendor>();

		//------------------------------------------------------------------------------------------------
		public QlmVendorsMgr( QlmServerHelper.QlmContext qlmContext )
		{
			// A null context is accepted; see mQlmContext.
			mQlmContext = qlmContext;
		}
		//------------------------------------------------------------------------------------------------
		public bool Initialized
		{
			get { return mInitialized; }
			set
			{
				mInitialized = value;
			}
		}
		//------------------------------------------------------------------------------------------------
		public bool InitializeVendors( QlmLicense license, string webServiceUrl, ref string response )
		{
			bool bResult = false;

			string key;
			string filename;
			DateTime dtWhen;
			DateTime serverDT;

			response = string.Empty;
			serverDT = DateTime.UtcNow;

			// UTC ticks make the name differ between calls, e.g. ticks 638000000000000000 give
			// "638000000000000000_QLM_VENDORS.xml" in the user directory.
			key = serverDT.Ticks.ToString() + @"_QLM_VENDORS" + @".xml";
			filename = Path.Combine( IsUtils.IsApp.UserDir, key );

			try
			{
				dtWhen = DateTime.MinValue;
				// key is reused as the output buffer, so it is emptied first; the check below then
				// reflects only what GetVendors returned.
				key = string.Empty;

				QlmServerHelper.GetVendors( license, webServiceUrl, ref dtWhen, ref key, ref response );

				// If the service returned no data, the list is left untouched and the method
				// returns false.
				if ( !string.IsNullOrEmpty( key ) )
				{
					SetVendorsToFile( filename, key );
					bResult = LoadVendorsFromFile( filename );
				}
			}
			catch ( Exception e )
			{
				// Failures are not rethrown: the message is appended to response, logged as event
				// 5, and false is returned.
				response = Utils.ResultToStr( response, Utils.GetExceptionMsgEx( e ) );
				QlmUtils.LogEvent( QlmConstants.QLM_SVC_SOURCE, 5, CalneLio.QlmApp.EventType.ERROR, QlmConstants.SOLUTION_NAME, "QlmVendorsMgr", e.Message );
			}
			finally
			{
				// Runs on success and on failure so the temporary file is removed either way; a
				// failed delete is ignored so it cannot replace the real result.
				if ( File.Exists( filename ) )
				{
					try { Utils.DeleteFile( filename ); }
					catch { }
				}
			}

			return bResult;
		}
		//------------------------------------------------------------------------------------------------
		public QlmVendor FindVendorByID( string vendorID )
		{
			foreach ( QlmVendor v in mVendors )
			{
				// Vendor IDs are stored in PublicRsaKey; the first match wins and null means no
				// match.
				if ( Utils.EqualsNoCase( v.PublicRsaKey, vendorID ) )
					return v;
			}

			return null;
		}
		//------------------------------------------------------------------------------------------------
		public DataSet DbGetAllVendors()
		{
			DataSet ds = null;
			DataRow[] drows;
			int i = 0;
			VendorsTableAdapter adapter = new VendorsTableAdapter();
			// Without a context or connection string the adapter keeps its built-in connection
			// settings.
			if ( ( mQlmContext != null ) && ( !string.IsNullOrEmpty( mQlmContext.SqlConnectionString ) ) )
				ConnUtils.SetDBAdapterSettings( DBUtils.GetDBAdapterCommand( adapter ), mQlmContext.SqlConnectionString );

			VendorsDS.VendorsDataTable dataTable = adapter.GetData();
			// An empty table yields null rather than an empty DataSet, so callers must test for
			// null.
			if ( dataTable.Rows.Count > 0 )
			{
				dataTable.AcceptChanges();
				// The rows are collected into an array because DataSet.Merge takes a row array and
				// builds the matching table in the new DataSet.
				drows = new DataRow[dataTable.Rows.Count];
				ds = new DataSet();
				foreach ( DataRow dr in dataTable.Rows )
				{
					drows[i] = dr;
					i++;
				}
				ds.Merge( drows );
				return ds;
			}
			else
				return null;
		}
		//------------------------------------------------------------------------------------------------
		public bool ResetNumKeysIssues()
		{
			VendorsTableAdapter adapter = new VendorsTableAdapter();
			if ( ( mQlmContext != null ) && ( !string.IsNullOrEmpty( mQlmContext.SqlConnectionString ) ) )
				ConnUtils.SetDBAdapterSettings( DBUtils.GetDBAdapterCommand( adapter ), mQlmContext.SqlConnectionString );

			// Returns true only when at least one row was updated; an empty table gives false.
			return adapter.ResetNumKeysIssues() > 0;
		}
		//------------------------------------------------------------------------------------------------
		public QlmVendor DbFindVendor( string VendorID )
		{
			QlmVendor v = null;
			// A null ID becomes empty and surrounding spaces are trimmed before the query.
			VendorID = QlmUtils.EmptyStrIfNull( VendorID ).Trim();
			VendorsTableAdapter vendorsTableAdapter = new VendorsTableAdapter();
			if ( ( mQlmContext != null ) && ( !string.IsNullOrEmpty( mQlmContext.SqlConnectionString ) ) )
				ConnUtils.SetDBAdapterSettings( DBUtils.GetDBAdapterCommand( vendorsTableAdapter ), mQlmContext.SqlConnectionString );
			VendorsDS.VendorsDataTable dataTable = new VendorsDS.VendorsDataTable();
			vendorsTableAdapter.FillByVendorID( dataTable, VendorID );
			// Only the first returned row is used; no rows gives null.
			if ( dataTable.Rows.Count > 0 )
			{
				VendorsDS.VendorsRow row = ( VendorsDS.VendorsRow )dataTable.Rows[0];
				v = new QlmVendor( mQlmContext, row.VendorID, row.VendorName, row.ExpDays, row.ExpDateSecs, row.NumIssues, row.NumKeysIssued );
			}
			return v;
		}
		//------------------------------------------------------------------------------------------------
		public void DbDeleteAllVendors()
		{
			VendorsTableAdapter adapter = new VendorsTableAdapter();
			if ( ( mQlmContext != null ) && ( !string.IsNullOrEmpty( mQlmContext.SqlConnectionString ) ) )
				ConnUtils.SetDBAdapterSettings( DBUtils.GetDBAdapterCommand( adapter ), mQlmContext.SqlConnectionString );

			adapter.DeleteAllVendors();
		}
		//------------------------------------------------------------------------------------------------
		public int DbGetNextVendorID()
		{
			VendorsTableAdapter adapter = new VendorsTableAdapter();
			if ( ( mQlmContext != null ) && ( !string.IsNullOrEmpty( mQlmContext.SqlConnectionString ) ) )
				ConnUtils.SetDBAdapterSettings( DBUtils.GetDBAdapterCommand( adapter ), mQlmContext.SqlConnectionString );

			string s = adapter.GetNextVendorID();

			// A non-empty result is parsed and incremented, e.g. "41" gives 42; text that is not a
			// number makes Convert.ToInt32 throw FormatException.
			if ( s.Length > 0 )
				return Convert.ToInt32( s ) + 1;
			else
				return 0;  // unexpected but return the first id
		}
		//------------------------------------------------------------------------------------------------
		public void DbAddVendor( QlmVendor Vendor )
		{
			VendorsTableAdapter adapter = new VendorsTableAdapter();
			if ( ( mQlmContext != null ) && ( !string.IsNullOrEmpty( mQlmContext.SqlConnectionString ) ) )
				ConnUtils.SetDBAdapterSettings( DBUtils.GetDBAdapterCommand( adapter ), mQlmContext.SqlConnectionString );

			// Null ID and name are stored as empty strings; both key counts are written as they
			// stand.
			adapter.InsertVendor( QlmUtils.EmptyStrIfNull( Vendor.PublicRsaKey ), QlmUtils.EmptyStrIfNull( Vendor.Name ), Vendor.ExpirationDays, Vendor.ExpirationSecs, Vendor.NumOfKeysIssues, Vendor.NumOfKeysIssued );
		}
		//------------------------------------------------------------------------------------------------
		public void TransferVendorsToDb()
		{
			// Transfer from XML to DB               
			foreach ( QlmVendor v in Vendors )
			{
				// Each vendor in the in-memory list is inserted with its own DbAddVendor call,
				// including the auto-created vendor when LoadFromXmlDocument added it.
				DbAddVendor( v );
			}
		}
		//------------------------------------------------------------------------------------------------
		public bool VendorIDExistsInXml( string VendorID )
		{
			// Checks the in-memory list, which is what LoadFromXml fills.
			return ( mVendors != null ) && ( FindVendorByID( VendorID ) != null );
		}
		//------------------------------------------------------------------------------------------------
		public string GenerateVendorID()
		{
			// Probes from 1 upward on every call, e.g. with VENDOR000001 and VENDOR000002 present
			// it returns VENDOR000003. The ID is not reserved until the vendor is added, and past
			// 999999 the number simply grows to seven digits.
			int id = 1;
			string key = "VENDOR000001";  // just so that it doesn't complain
			while ( true )
			{
				key = string.Format( "VENDOR{0:000000}", id );
				if ( VendorIDExistsInXml( key ) )
					id++;
				else
					break;
			}
			return key;
		}
		//------------------------------------------------------------------------------------------------
		public void AddVendor( QlmVendor Vendor )
		{
			// No duplicate check is made here.
			mVendors.Add( Vendor );
		}
		//------------------------------------------------------------------------------------------------
		public void RemoveVendor( QlmVendor Vendor )
		{
			// List.Remove drops only the first equal entry and does nothing if the vendor is
			// absent.
			mVendors.Remove( Vendor );
		}
		//------------------------------------------------------------------------------------------------
		public void DeleteVendor( QlmVendor Vendor )
		{
			// Behaves exactly like RemoveVendor.
			mVendors.Remove( Vendor );
		}
		//------------------------------------------------------------------------------------------------
		public List<QlmVendor> Vendors
		{
			get { return mVendors; }
		}
		//------------------------------------------------------------------------------------------------
		public bool LoadFromXmlContent( string xmlContent )
		{
			bool bResult = false;

			try
			{
				// An empty string returns false without parsing; a null string throws inside the
				// try and is logged as event 25.
				if ( xmlContent.Length > 0 )
				{
					XmlDocument doc = new XmlDocument();
					// With no resolver, external DTDs and entities referenced by the XML are not
					// fetched.
					doc.XmlResolver = null;
					doc.LoadXml( xmlContent );
					bResult = LoadFromXmlDocument( doc );
				}
			}
			catch ( Exception e )
			{
				QlmUtils.LogEvent( QlmConstants.QLM_SVC_SOURCE, 25, CalneLio.QlmApp.EventType.ERROR, QlmConstants.SOLUTION_NAME, sClassName, e.Message + Environment.NewLine + "When loading Vendors from XML content" );
			}

			return bResult;
		}
		//------------------------------------------------------------------------------------------------
		public bool LoadFromXml( string filename )
		{
			bool bResult = false;

			try
			{
				// A missing file returns false and leaves the current list unchanged.
				if ( File.Exists( filename ) )
				{
					XmlDocument doc = new XmlDocument();
					doc.XmlResolver = null;
					doc.Load( filename );
					bResult = LoadFromXmlDocument( doc );
				}
			}
			catch ( Exception e )
			{
				QlmUtils.LogEvent( QlmConstants.QLM_SVC_SOURCE, 30, CalneLio.QlmApp.EventType.ERROR, QlmConstants.SOLUTION_NAME, sClassName, e.Message + Environment.NewLine + "When loading Vendors from " + filename );
			}

			return bResult;
		}
		//------------------------------------------------------------------------------------------------
		public bool LoadFromXmlDocument( XmlDocument doc )
		{
			bool bResult = false;
			QlmVendor v;

			try
			{
				// clean vendors                 
				Vendors.Clear();

				// The list was cleared just above, so an error partway through leaves only the
				// vendors read so far.
				foreach ( XmlNode vendorNode in doc.GetElementsByTagName( @"Vendor" ) )
				{
					// VendorID and VendorName must exist; a missing one throws, the outer catch
					// stops the loop, and the auto vendor is not added.
					string vendorID = vendorNode.Attributes["VendorID"].Value;
					string name = vendorNode.Attributes["VendorName"].Value;
					long days = 2;
					bool expActive = true;
					long numKeysIssued = 0;
					// Missing attributes fall back to 2 days, 2 seconds, 100 key issues and 0 keys
					// issued; the starting values set above are always overwritten.
					days = Convert.ToInt64( XmlUtils.XmlAttributeToInt( vendorNode, "ExpirationDays", 2 ) );
					long expSecs = Convert.ToInt64( XmlUtils.XmlAttributeToInt( vendorNode, "ExpirationSecs", 2 ) );
					long numOfKeysIssues = Convert.ToInt64( XmlUtils.XmlAttributeToInt( vendorNode, "NumOfKeysIssues", 100 ) );
					numKeysIssued = Convert.ToInt64( XmlUtils.XmlAttributeToInt( vendorNode, "NumKeysIssued", 0 ) );
					// The ExpirationDate attribute carries the ExpDateActive flag that SaveToXml
					// writes.
					expActive = XmlUtils.XmlAttributeToBool( vendorNode, "ExpirationDate", true );

					QlmVendor vendor = new QlmVendor( mQlmContext, vendorID, name, days, expSecs, numOfKeysIssues, numKeysIssued );
					vendor.ExpDateActive = expActive;
					try
					{ Vendors.Add( vendor ); }
					catch ( Exception ex )
					{
						QlmUtils.LogEvent( QlmConstants.QLM_SVC_SOURCE, 45, CalneLio.QlmApp.EventType.ERROR, QlmConstants.SOLUTION_NAME, sClassName, ex.Message + Environment.NewLine + "When parsing Vendors from XML" );
					}
				}

				// create "auto" vendor if it doesn't exist                
				if ( FindVendor( @"AUTOMATICALLY CREATED VENDOR WHEN SHOP ISN'T ACTIVE" ) == null )
				{
					// This vendor is found by name, and its ID and name share the same fixed text;
					// every count is -1 and its expiry is switched off.
					v = new QlmVendor( mQlmContext, @"AUTOMATICALLY CREATED VENDOR WHEN SHOP ISN'T ACTIVE", @"AUTOMATICALLY CREATED VENDOR WHEN SHOP ISN'T ACTIVE", -1, -1, -1, -1 );
					v.ExpDateActive = false;
					// add to vendors or they will not be saved      
					Vendors.Add( v );
				}
				// Success does not require any Vendor nodes: an empty document still yields a list
				// holding only the auto vendor.
				bResult = true;
			}
			catch ( Exception e )
			{
				QlmUtils.LogEvent( QlmConstants.QLM_SVC_SOURCE, 35, CalneLio.QlmApp.EventType.ERROR, QlmConstants.SOLUTION_NAME, sClassName, e.Message + Environment.NewLine + "When parsing Vendors from XML" );
			}

			return bResult;
		}
		//------------------------------------------------------------------------------------------------
		public bool SaveToXml( string filename )
		{
			bool bResult = false;

			try
			{
				XmlTextWriter xmlW;

				// replace it
				xmlW = new XmlTextWriter( filename, Encoding.UTF8 );
				// XmlTextWriter replaces any existing file with this name.
				xmlW.Formatting = Formatting.Indented;
				// The XML declaration is written by hand as a processing instruction rather than
				// with WriteStartDocument.
				xmlW.WriteProcessingInstruction( "xml", "version=\"1.0\" encoding=\"UTF-8\"" );
				xmlW.WriteStartElement( @"QlmVendors" );

				foreach ( QlmVendor v in Vendors )
				{
					xmlW.WriteStartElement( @"Vendor" );
					xmlW.WriteAttributeString( "VendorID", v.PublicRsaKey );
					xmlW.WriteAttributeString( "VendorName", v.Name );
					xmlW.WriteAttributeString( "ExpirationDays", Convert.ToString( v.ExpirationDays ) );
					xmlW.WriteAttributeString( "ExpirationSecs", Convert.ToString( v.ExpirationSecs ) );
					xmlW.WriteAttributeString( "NumOfKeysIssues", Convert.ToString( v.NumOfKeysIssues ) );
					// The attribute names match those read back in LoadFromXmlDocument, so a save
					// followed by a load round-trips every field.
					xmlW.WriteAttributeString( "NumKeysIssued", Convert.ToString( v.NumOfKeysIssued ) );
					xmlW.WriteAttributeString( "ExpirationDate", Convert.ToString( v.ExpDateActive ) );
					xmlW.WriteEndElement();
				}

				// WriteEndDocument closes the open QlmVendors element before the file is closed.
				xmlW.WriteEndDocument();
				xmlW.Close();

				bResult = true;
			}
			catch ( Exception e )
			{
				// On failure event 10 is logged and false is returned.
				QlmUtils.LogEvent( QlmConstants.QLM_SVC_SOURCE, 10, CalneLio.QlmApp.EventType.ERROR, QlmConstants.SOLUTION_NAME, sClassName, e.Message + Environment.NewLine + "When saving Vendors to XML file " + filename );
			}
			return bResult;
		}
		//------------------------------------------------------------------------------------------------
		public bool SaveToXml( string filename, string dataSet )
		{
			bool bResult = false;

			XmlTextWriter xmlW = null;
			try
			{
				// replace it
				xmlW = new XmlTextWriter( filename, Encoding.UTF8 );
				xmlW.Formatting = Formatting.Indented;
				xmlW.WriteProcessingInstruction( "xml", "version=\"1.0\" encoding=\"UTF-8\"" );
				xmlW.WriteStartElement( @"QlmVendors" );

				// The string is turned into a DataSet by Utils.XmlStrToDataSet, and only its first
				// table is written.
				DataSet ds = ( DataSet )Utils.XmlStrToDataSet( dataSet );
				if ( ( ds != null ) && ( ds.Tables.Count > 0 ) )
				{
					foreach ( DataRow dr in ds.Tables[0].Rows )
					{
						xmlW.WriteStartElement( @"Vendor" );
						xmlW.WriteAttributeString( "VendorID", QlmUtils.EmptyStrIfNull( GetSafeForDataSetValueAsStr( dr, "VendorID" ) ) );
						xmlW.WriteAttributeString( "VendorName", QlmUtils.EmptyStrIfNull( GetSafeForDataSetValueAsStr( dr, "VendorName" ) ) );
						// Columns that are missing or null become empty attributes. NumKeysIssued
						// and ExpirationDate are not written, so loading this file later gives the
						// defaults 0 and true.
						xmlW.WriteAttributeString( "ExpirationDays", GetSafeForDataSetValueAsStr( dr, "ExpirationDays" ) );
						xmlW.WriteAttributeString( "ExpirationSecs", GetSafeForDataSetValueAsStr( dr, "ExpirationSecs" ) );
						xmlW.WriteAttributeString( "NumOfKeysIssues", GetSafeForDataSetValueAsStr( dr, "NumOfKeysIssues" ) );
						xmlW.WriteEndElement();
					}
				}
				xmlW.WriteEndDocument();
				xmlW.Close();

				bResult = true;
			}
			catch ( Exception e )
			{
				QlmUtils.LogEvent( QlmConstants.QLM_SVC_SOURCE, 40, CalneLio.QlmApp.EventType.ERROR, QlmConstants.SOLUTION_NAME, sClassName, e.Message + Environment.NewLine + "When saving Vendors from DataSet to XML file " + filename );
			}
			finally
			{
				// Closing again here releases the file also when an exception stops the writing
				// partway.
				if ( xmlW != null )
					xmlW.Close();
			}
			return bResult;
		}
		//------------------------------------------------------------------------------------------------
		private string GetSafeForDataSetValueAsStr( DataRow row, string columnName )
		{
			try
			{
				// Convert.ToString turns DBNull into an empty string; an unknown column throws,
				// and that is caught and returned as empty too.
				return Convert.ToString( row[columnName] );
			}
			catch
			{
				return string.Empty;
			}
		}
		//------------------------------------------------------------------------------------------------
		public QlmVendor FindVendor( string VendorName )
		{
			// A null name is compared as empty; string.Compare with ignoreCase true uses the
			// current culture.
			VendorName = QlmUtils.EmptyStrIfNull( VendorName );
			foreach ( QlmVendor v in Vendors )
			{
				if ( string.Compare( VendorName, v.Name, true ) == 0 )
					return v;
			}
			return null;
		}
		//------------------------------------------------------------------------------------------------
		public void LogEvent( string source, int eventID, QlmApp.EventType type, string category, string user, string details )
		{
		}
		//------------------------------------------------------------------------------------------------
		public static void LogEvent( string sqlConnectionString, string source, int eventID, QlmApp.EventType type, string category, string user, string details )
		{
			try
			{
				// validate this event (if its included in the current level of logging)
				int levelFlag = ( int )type;
				// The event type's integer value is treated as a bit mask and must be fully
				// contained in loggingLevel. For example, with the default 15 (binary 1111) a type
				// valued 4 is stored and one valued 16 is dropped.
				if ( ( loggingLevel & levelFlag ) != levelFlag )
				{
					return;
				}

				EventLogTableAdapter adapter = new EventLogTableAdapter();

				// Unlike the instance methods, the connection string is applied without checking
				// it first.
				ConnUtils.SetDBAdapterSettings( QlmLicenseLib.DBUtils.GetDBAdapterCommand( adapter ), sqlConnectionString );
				// The timestamp is local time (DateTime.Now). Any failure here is swallowed, so
				// logging never throws to the caller.
				adapter.Insert( source, eventID, ( short )type, DateTime.Now, category, user, QlmUtils.EmptyStrIfNull( details ) );
			}
			catch
			{ }
		}
		//------------------------------------------------------------------------------------------------
		public static int loggingLevel = 15;
		private static string sStoreFilename = @"qlmvendors.xml";
	}
}
