/*
 * Reads values from Windows Management Instrumentation (WMI) objects through System.Management,
 * can record them as XML elements, and can rebuild the local WMI repository. GetManagementObject
 * and GetFirstManagementObject locate a single ManagementObject or return null. The typed Get and
 * Write methods then read one named property from that object and fall back to zero, false or an
 * empty string when the object or the value is null. Every public method catches its own
 * exceptions and hands them to IsExceptionUtils.LogException with a distinct number and the rfl
 * tag, so a caller sees a failure only as a default or partial result. ValidateWMI checks whether
 * a query runs at all, and RecompileWMI stops the Winmgmt service, re-registers and recompiles WMI
 * components, and restarts the service.
 */
using Microsoft.SqlServer.Server;
using System;
using System.Data.OleDb;
using System.Data.SqlTypes;
using System.Data;
using System.IO;
using System.Diagnostics;
using System.Management; 
using System.Xml; 

namespace PelreBex 
{ 
	public class IsWMIUtils
	{ 
		public const string INSTANCE_SEPARATOR = "__"; 
		
		/// <summary>
		/// Passed as the last argument to every logging call in this class, next to a number that
		/// differs per call site, so log entries can be traced back to the method that wrote them.
		/// </summary>
		const string rfl = "IsWMIUtils"; 
		
		/// <summary>
		/// Enumerates every instance of strClass in strScope and returns the first one whose
		/// strProperty, converted with ToString, equals strValue under the exact, case-sensitive
		/// string == comparison. It returns null when no instance matches or when enumeration
		/// throws.
		/// </summary>
		static public ManagementObject GetManagementObject( string strScope, string strClass, string strProperty, string strValue )
		{
			try 
			{				
				using ( ManagementClass mc = new ManagementClass( strScope, strClass, null ) )
				using ( ManagementObjectCollection moc = mc.GetInstances() )
				foreach ( ManagementObject mo in moc )
				{
					// An instance whose property is null is skipped, so a later instance
					// can still match.
					if ( mo[ strProperty ] != null && mo[ strProperty ].ToString() == strValue )
					{
						return mo;
					}
				}
			}
			catch ( Exception exp )
			{
				PelreBex.IsExceptionUtils.LogException( exp, string.Format( "IsBMIUtils.GetManagementObject({0},{1},{2},{3})", strScope, strClass, strProperty, strValue ), 20, rfl );
			}
			
			return null;
		}
		
	
		/// <summary>
		/// strQuery goes to SelectQuery as the condition part alongside the class name, so it holds
		/// only a filter and not a full SELECT statement. Only the first result is returned, and
		/// null comes back when the query yields nothing or fails.
		/// </summary>
		static public ManagementObject GetFirstManagementObject( string strScope, string strClass, string strQuery )
		{
			try 
			{
				ManagementObjectSearcher mos = null;
				ManagementScope ms = null; 
				
				SelectQuery sq = new SelectQuery( strClass, strQuery ); 
				
				mos = new ManagementObjectSearcher( ); 
				
				// Specify the namespace if one is provided. 
				if ( ( strScope != null ) && ( strScope.Length > 0 ) )
				{					
					ms = new ManagementScope( strScope );
					
					ms.Connect( ); 
					
					mos.Scope = ms; 
				}
				
				mos.Query = sq; 
				
				// Both using blocks dispose the searcher and the collection even when the loop
				// returns early with the first object.
				using ( mos )
				using ( ManagementObjectCollection moc = mos.Get() )
				foreach ( ManagementObject mo in moc )
				{
					return mo; 
				} 
			}
			catch ( Exception exp )
			{
				// The arguments are joined with no separators, so the logged text runs scope,
				// class and query together.
				string strMessage = string.Concat( "PelreBex.IsWMIUtils.GetFirstManagementObject(", strScope, strClass, strQuery ); 
				
				IsExceptionUtils.LogException( exp, strMessage, 25, rfl ); 
			}

			return null;
		} 
		
		/// <summary>
		/// Returns 0 both for a missing object or value and for a failure, so a caller cannot tell
		/// these cases from a real zero.
		/// </summary>
		static public UInt16 GetUInt16Property( ManagementObject mgmtObject, string strProperty )
		{
			UInt16 value2return = 0;

			try
			{
				if( mgmtObject != null )
				{
					object objTemp = mgmtObject[ strProperty ];
					if( objTemp != null )
						value2return = ( UInt16 )objTemp;
				}
			}
			catch ( Exception exp ) 
			{
				string strMessage = string.Concat( "PelreBex.IsWMIUtils.GetUInt16Property( ", strProperty ); 
				
				IsExceptionUtils.LogException( exp, strMessage, 30, rfl );
			}
			return value2return;
		}
		
		/// <summary>
		/// Works the same way as GetUInt16Property: the boxed value must be exactly UInt32, and any
		/// mismatch or failure gives 0.
		/// </summary>
		static public UInt32 GetUInt32Property( ManagementObject mgmtObject, string strProperty )
		{
			UInt32 value2return = 0;

			try
			{
				if( mgmtObject != null )
				{
					object objTemp = mgmtObject[ strProperty ];
					if( objTemp != null )
						value2return = ( UInt32 )objTemp;
				}
			}
			catch( Exception exp ) 
			{
				string strMessage = string.Concat( "PelreBex.IsWMIUtils.GetUInt32Property( ", strProperty ); 
				
				IsExceptionUtils.LogException( exp, strMessage, 35, rfl );
			}
			return value2return;
		}
		
		static public string GetStringProperty( ManagementObject mgmtObject, string strProperty )
		{
			object objTemp = null; 

			string value2return = String.Empty;

			try
			{
				if( mgmtObject != null )
				{
					objTemp = mgmtObject[ strProperty ];

					if( objTemp != null )
					{
						// A value of any non-string type throws InvalidCastException here, and the
						// catch then resets the result to String.Empty.
						value2return = ( string )objTemp;
					}
				}
			}
			catch( Exception exp ) 
			{
				string strMessage = string.Concat( "PelreBex.IsWMIUtils.GetStringProperty( ", strProperty ); 
				
				IsExceptionUtils.LogException( exp, strMessage, 40, rfl );

				value2return = String.Empty;
			}

			if( value2return == null )
			{
				value2return = String.Empty;
			}

			return value2return;
		}

		/// <summary>
		/// Returns false for a null object, a null value, a non-bool value or any exception.
		/// </summary>
		static public bool GetBoolProperty( ManagementObject mgmtObject, string strProperty )
		{
			bool value2return = false;

			try
			{
				if( mgmtObject != null )
				{
					object objTemp = mgmtObject[ strProperty ];
					if( objTemp != null )
						value2return = ( bool )objTemp;
				}
			}
			catch( Exception exp ) 
			{
				string strMessage = string.Concat( "PelreBex.IsWMIUtils.GetBoolProperty( ", strProperty ); 
				
				IsExceptionUtils.LogException( exp, strMessage, 45, rfl );
			}
			return value2return;
		}
		
		/// <summary>
		/// Writes the value as an element named after the property, and it writes that element even
		/// when the value is null, in which case the element is empty. When mgmtObject is null no
		/// element is written, but the log line is still written with an empty value.
		/// </summary>
		static public string WriteStringProperty( XmlTextWriter xwriter, ManagementObject mgmtObject, string strProperty )
		{
			var value2return = ""; 
			
			try
			{
				if( mgmtObject != null )
				{
					object objTemp = mgmtObject[ strProperty ];
					if( objTemp != null )
						value2return = ( string )objTemp;					
					// strProperty becomes the element name, so it must be a valid XML name.
					// Otherwise the writer throws, and the log line below is skipped because the
					// exception jumps to the catch.
					xwriter.WriteElementString( strProperty, value2return );
				}
				
				IsLogUtils.LogMessage( string.Concat( strProperty, " - ", value2return ), 50, rfl ); 
				
			}
			catch( Exception exp ) 
			{
				string strMessage = string.Concat( "PelreBex.IsWMIUtils.WriteStringProperty( ", strProperty ); 
				
				IsExceptionUtils.LogException( exp, strMessage, 55, rfl );
			}
			
			return value2return;
		}
		
		/// <summary>
		/// Works the same way as WriteStringProperty, but writes the bool through ToString, so the
		/// element text is "True" or "False".
		/// </summary>
		static public bool WriteBoolProperty( XmlTextWriter xwriter, ManagementObject mgmtObject, string strProperty )
		{
			bool value2return = false;
			
			try
			{
				if( mgmtObject != null )
				{
					object objTemp = mgmtObject[ strProperty ];
					if( objTemp != null )
						value2return = ( bool )objTemp;					
					xwriter.WriteElementString( strProperty, value2return.ToString( ) );
				}
				
				IsLogUtils.LogMessage( string.Concat( strProperty, " - ", value2return.ToString( ) ), 60, rfl ); 
				
			}
			catch( Exception exp ) 
			{
				string strMessage = string.Concat( "PelreBex.IsWMIUtils.WriteBoolProperty( ", strProperty ); 
				
				IsExceptionUtils.LogException( exp, strMessage, 65, rfl );
			}
			
			return value2return;
		}
		
		/// <summary>
		/// Works the same way as WriteStringProperty for a UInt32 value. A missing value is written
		/// as "0", and an unboxing mismatch skips both the element and the log line.
		/// </summary>
		static public UInt32 WriteUInt32Property( XmlTextWriter xwriter, ManagementObject mgmtObject, string strProperty )
		{
			UInt32 value2return = 0; 
			
			try
			{
				if( mgmtObject != null )
				{
					object objTemp = mgmtObject[ strProperty ];
					if( objTemp != null )
						value2return = ( UInt32 )objTemp;					
					xwriter.WriteElementString( strProperty, value2return.ToString( ) );
				}
				
				IsLogUtils.LogMessage( string.Concat( strProperty, " - ", value2return.ToString( ) ), 70, rfl ); 
				
			}
			catch( Exception exp ) 
			{
				string strMessage = string.Concat( "PelreBex.IsWMIUtils.WriteUInt32Property( ", strProperty ); 
				
				IsExceptionUtils.LogException( exp, strMessage, 75, rfl );
			}
			
			return value2return;
		}
		
		/// <summary>
		/// Works the same way as WriteUInt32Property, but the value must be boxed as exactly
		/// UInt16.
		/// </summary>
		static public UInt16 WriteUInt16Property( XmlTextWriter xwriter, ManagementObject mgmtObject, string strProperty )
		{
			UInt16 value2return = 0; 
			
			try
			{
				if( mgmtObject != null )
				{
					object objTemp = mgmtObject[ strProperty ];
					if( objTemp != null )
						value2return = ( UInt16 )objTemp;					
					xwriter.WriteElementString( strProperty, value2return.ToString( ) );
				}
				
				IsLogUtils.LogMessage( string.Concat( strProperty, " - ", value2return.ToString( ) ), 80, rfl );  
				
			}
			catch( Exception exp ) 
			{
				string strMessage = string.Concat( "PelreBex.IsWMIUtils.WriteUInt16Property( ", strProperty ); 
				
				IsExceptionUtils.LogException( exp, strMessage, 85, rfl ); 
			}
			
			return value2return;
		}
		
		/// <summary>
		/// Reads one entry of an array-valued property by index. An index outside the array, or a
		/// property that is not an array, throws, and the catch logs it and returns the empty
		/// string. A null entry inside the array is returned as null.
		/// </summary>
		static public string GetValueOfArrayOfStringsProperty( ManagementObject mgmtObject, string strProperty, int index )
		{
			var strValue2Return = string.Empty; 

			try
			{
				if( mgmtObject != null )
				{
					System.Array arr = ( System.Array )mgmtObject[ strProperty ];
					
					if( arr != null )
					{
						strValue2Return = ( string ) arr.GetValue( index ); 
					}
				}
			}
			catch( Exception exp ) 
			{
				string strMessage = string.Concat( "PelreBex.IsWMIUtils.GetValueOfArrayOfStringsProperty( ", strProperty ); 
				
				IsExceptionUtils.LogException( exp, strMessage, 90, rfl );
			}
			
			return strValue2Return;
		}		
		
		/// <summary>
		/// Writes one element per array entry, named after the property with an underscore and the
		/// index appended. For example, a property P holding three strings yields P_0, P_1 and P_2.
		/// If an entry fails part-way through, the elements already written stay in the output, and
		/// the array is still returned.
		/// </summary>
		static public Array WriteArrayOfStringsProperty( XmlTextWriter xwriter, ManagementObject mgmtObject, string strProperty )
		{
			var strNodeName = String.Empty; 

			var strTemp = String.Empty;
			
			System.Array arr = null;

			try
			{
				if( mgmtObject != null )
				{
					arr = ( System.Array )mgmtObject[ strProperty ];
					
					if( arr != null )
					{   
						for( int i = 0; i < arr.Length; i++ )
						{
							strTemp = ( string )arr.GetValue( i ); 
							strNodeName = strProperty + "_" + i; 
							xwriter.WriteElementString( strNodeName, strTemp );
							IsLogUtils.LogMessage( strNodeName + "-" + strTemp, 95, rfl ); 
						}
					}
				}
			}
			catch( Exception exp ) 
			{
				string strMessage = string.Concat( "PelreBex.IsWMIUtils.WriteStringProperty( ", strProperty ); 
				
				IsExceptionUtils.LogException( exp, strMessage, 100, rfl ); 
			}
			
			return arr;
		}
		
		
		/// <summary>
		/// Works the same way as WriteArrayOfStringsProperty, except that every entry must be boxed
		/// as exactly UInt16, or the loop stops at that entry.
		/// </summary>
		static public Array WriteArrayOfUInt16Property( XmlTextWriter xwriter, ManagementObject mgmtObject, string strProperty )
		{
			var strNodeName = String.Empty; 

			UInt16 iTemp = 0;
			
			System.Array arr = null;

			try
			{
				if( mgmtObject != null )
				{
					arr = ( System.Array )mgmtObject[ strProperty ];
					
					if( arr != null )
					{   
						for( int i = 0; i < arr.Length; i++ )
						{
							iTemp = ( UInt16 )arr.GetValue( i ); 
							strNodeName = strProperty + "_" + i; 
							xwriter.WriteElementString( strNodeName, iTemp.ToString( ) );
							IsLogUtils.LogMessage( strNodeName + "-" + iTemp.ToString( ), 105, rfl ); 
						}
					}
				}
			}
			catch( Exception exp ) 
			{
				string strMessage = string.Concat( "PelreBex.IsWMIUtils.WriteArrayOfUInt16Property( ", strProperty ); 
				
				IsExceptionUtils.LogException( exp, strMessage, 110, rfl ); 
			}
			
			return arr;
		}

		// Methods for validating and repairing WMI

		public static bool ValidateWMI( string strSqlStatement )
		{
			// Starts as true, so a query that returns no rows still counts as valid. Only an
			// exception, raised while building or running the query or while reading the first
			// row's name and Description as strings, makes the result false.
			var bRet = true; 
			
			try
			{			
				var searcher = new ManagementObjectSearcher( strSqlStatement ); 				
				
				using ( searcher )
				using ( ManagementObjectCollection results = searcher.Get( ) )
				foreach ( ManagementObject managementObj in results ) 
				{					
					string name = ( string )managementObj["name"]; 
					
					string description = ( string )managementObj["Description"]; 
					
					// Only the first result is read, just enough to show that a row's properties
					// can be read.
					break; 
				} 
			}
			catch( Exception exp ) 
			{			
				PelreBex.IsExceptionUtils.LogException( exp, "", 10, rfl ); 
				
				bRet = false; 
			}
			
			return bRet; 
		}
		
		public static void RecompileWMI( ) 
		{    
			string strWbemDir = null; 
			
			System.IO.DirectoryInfo dirinfo = null; 
			
			System.IO.FileInfo[] aryFileInfo = null; 
			
			int i = 0; 
			
			try 
			{  			
				PelreBex.IsLogUtils.LogMessage( "Starting the RecompileWMI process...", 15, rfl );  
				
				// The directory returned by GetWMIDir is the base for scecli.dll, userenv.dll and
				// the wbem subdirectory used below.
				string strSystemDir = PelreBex.IsFileUtils.GetWMIDir( );

				PelreBex.IsProcessUtils.RegisterDll( Path.Combine( strSystemDir, "scecli.dll" ) ); 
				
				PelreBex.IsProcessUtils.RegisterDll( Path.Combine( strSystemDir, "userenv.dll" ) ); 
				
				// The service is stopped before the Repository directory is deleted, so the
				// deletion happens while Winmgmt is not running.
				PelreBex.IsProcessUtils.StopService( @"Winmgmt", 5000, 1000 ); 
				
				strWbemDir = Path.Combine( strSystemDir, "wbem" ); 
				
				// The second argument is passed as true. The compile steps that follow then run
				// against a wbem directory whose Repository folder is gone.
				PelreBex.IsFileUtils.DeleteDirectory( Path.Combine( strWbemDir, "Repository" ), true ); 
				
				// These four files are compiled first, in this order. They sit in the wbem
				// directory, so the recursive *.mof and *.mfl passes below compile them a second
				// time.
				PelreBex.IsProcessUtils.CompileMof( Path.Combine( strWbemDir, "cimwin32.mof" ) ); 
				
				PelreBex.IsProcessUtils.CompileMof( Path.Combine( strWbemDir, "cimwin32.mfl" ) ); 
				
				PelreBex.IsProcessUtils.CompileMof( Path.Combine( strWbemDir, "rsop.mof" ) ); 
				
				PelreBex.IsProcessUtils.CompileMof( Path.Combine( strWbemDir, "rsop.mfl" ) ); 
				
				dirinfo = new System.IO.DirectoryInfo( strWbemDir ); 
				
				// AllDirectories makes this search, and the two searches below, cover wbem and
				// every subdirectory under it.
				aryFileInfo = dirinfo.GetFiles( "*.dll", System.IO.SearchOption.AllDirectories ); 
				
				for ( i = 0; i < aryFileInfo.Length; i++ )
				{
					PelreBex.IsProcessUtils.RegisterDll( IsFileUtils.GetPathAndFileName( aryFileInfo[ i ] ) ); 
				} 
				
				aryFileInfo = dirinfo.GetFiles( "*.mof", System.IO.SearchOption.AllDirectories ); 
				
				for ( i = 0; i < aryFileInfo.Length; i++ )
				{
					PelreBex.IsProcessUtils.CompileMof( IsFileUtils.GetPathAndFileName( aryFileInfo[ i ] ) ); 
				} 
				
				aryFileInfo = dirinfo.GetFiles( "*.mfl", System.IO.SearchOption.AllDirectories ); 
				
				for ( i = 0; i < aryFileInfo.Length; i++ )
				{
					PelreBex.IsProcessUtils.CompileMof( IsFileUtils.GetPathAndFileName( aryFileInfo[ i ] ) ); 
				} 
				
				// Each of these WMI executables is run with /regserver, one after another, using
				// the same ExecCmdAndWait arguments.
				PelreBex.IsProcessUtils.ExecCmdAndWait( Path.Combine( strWbemDir, "scrcons.exe" ), "/regserver", true, System.Diagnostics.ProcessWindowStyle.Normal ); 
				
				PelreBex.IsProcessUtils.ExecCmdAndWait( Path.Combine( strWbemDir, "unsecapp.exe" ), "/regserver", true, System.Diagnostics.ProcessWindowStyle.Normal ); 
				
				PelreBex.IsProcessUtils.ExecCmdAndWait( Path.Combine( strWbemDir, "winmgmt.exe" ), "/regserver", true, System.Diagnostics.ProcessWindowStyle.Normal ); 
				
				PelreBex.IsProcessUtils.ExecCmdAndWait( Path.Combine( strWbemDir, "wmiadap.exe" ), "/regserver", true, System.Diagnostics.ProcessWindowStyle.Normal ); 
				
				PelreBex.IsProcessUtils.ExecCmdAndWait( Path.Combine( strWbemDir, "wmiprvse.exe" ), "/regserver", true, System.Diagnostics.ProcessWindowStyle.Normal ); 
			} 
			catch( Exception exp )
			{ 
				PelreBex.IsExceptionUtils.LogException( exp, "", 5, rfl ); 
			} 
			finally
			{
				// Runs whether or not an earlier step threw, so the service is restarted even
				// after a partial rebuild. An exception thrown by StartService itself is outside
				// the catch and reaches the caller.
				IsProcessUtils.StartService( @"Winmgmt", 5000, 1000 ); 
			} 
		} 
		
		/// <summary>
		/// Starts Explorer with the /select, switch on strPath, which opens the containing folder
		/// with that item selected, and waits through ExecCmdAndWait.
		/// </summary>
		static private void WriteLogEvents( string strPath )
		{
			IsProcessUtils.ExecCmdAndWait( "Explorer.exe", @"/select," + strPath, true, ProcessWindowStyle.Normal ); 
		} 
		
		/// <summary>
		/// Runs mofcomp.exe from the wbem folder under the system directory with the caller's
		/// arguments, passing the same wait flag and window style as the other ExecCmdAndWait
		/// calls.
		/// </summary>
		static private void WriteSysEvents( string strArguments )
		{
			IsProcessUtils.ExecCmdAndWait( Path.Combine( Path.Combine( System.Environment.GetFolderPath( Environment.SpecialFolder.System ), "wbem" ), "mofcomp.exe" ), strArguments, true, ProcessWindowStyle.Normal ); 
		} 
	} // class 
} // namespace 
