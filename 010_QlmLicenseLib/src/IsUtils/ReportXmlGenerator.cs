namespace IsUtils
{
	using System;
	using System.Xml;

	/// <summary>
	/// This is a helper class that can be used to easily generate a
	/// result/report XML file when the setup is complete.
	/// </summary>
	public class ReportXmlGenerator
	{
		#region Error Messages

		private const string m_strErrLogName = "ReportXmlGenerator";

		#endregion

		#region Enumerations

		/// <summary>
		/// Defines the type of log message.
		/// </summary>
		public enum EType
		{
			/// <summary>
			/// The message is a standard information message.
			/// </summary>
			EInformation = 0,

			/// <summary>
			/// The message is an warning.
			/// </summary>
			EWarning,

			/// <summary>
			/// The message is a fatal error.
			/// </summary>
			EError,
		};

		#endregion

		#region Private Definitions

		private XmlTextWriter m_xmlWriter		= null;
		private XmlDocument m_xmlDoc			= null;
		private string m_strImagePath			= null;
		public string m_strFileName			= null;
		private int m_nWarnings					= 0;
		private int m_nErrors					= 0;
		private int m_nLogMsg					= 0;
		#endregion

		#region Constructions

		/// <summary>
		/// Default class constructor.
		/// </summary>
		/// <param name='strFileName'>Specify the name and path of the XML file to
		/// write to.</param>
		/// <param name='imagePath'>Specifies the root folder path from which the
		/// result icons (Warning.gif, Question.gif and Message.gif) can be loaded.</param>
		public ReportXmlGenerator( string strFileName, string imagePath )
		{
			// The image path is only combined into icon paths later; it is never checked here, so
			// a null or missing folder shows up only in the written report.
			m_strImagePath = imagePath;
			m_strFileName = strFileName;
		}

		#endregion

		#region Instance Methods

		/// <summary>
		/// Call this method to initialize the class.
		/// </summary>
		public void Initialize()
		{
			string strPath;
			string strXsl;
			System.Globalization.CultureInfo ciCulture;
			string strStyle;

			try
			{
				// A writer left from an earlier call makes this first refresh the summary of the
				// existing file before it is overwritten.
				if( m_xmlWriter != null )
				{
					LogMessage( string.Empty,
						string.Empty );
				}

				m_xmlWriter = new XmlTextWriter( m_strFileName,
					System.Text.Encoding.UTF8 );

				m_xmlWriter.Formatting = Formatting.Indented;

				m_xmlWriter.Indentation = 4;

				m_xmlWriter.WriteProcessingInstruction( "xml", "version=\"1.0\" encoding=\"utf-8\"" );

				// The stylesheet is looked up beside the report file itself, so the XSL files must
				// be deployed to the same folder as the XML output.
				strPath = System.IO.Path.GetDirectoryName( m_strFileName );

				strXsl = "Result";

				ciCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;

				// Only German and French get their own stylesheet; every other UI language falls
				// back to Result.xsl.
				if( string.Compare( ciCulture.TwoLetterISOLanguageName, "de", true ) == 0 )
				{
					strXsl += "_de";
				}
				else if( string.Compare( ciCulture.TwoLetterISOLanguageName, "fr", true ) == 0 )
				{
					strXsl += "_fr";
				}

				strXsl += ".xsl";

				// Example: a report at C:\Setup\log.xml under a French UI links
				// href="C:\Setup\Result_fr.xsl".
				strStyle = string.Format( "href=\"{0}\"", System.IO.Path.Combine( strPath, strXsl ) );

				m_xmlWriter.WriteProcessingInstruction( "xml-stylesheet", strStyle );

				// An empty Result root is written and the file is closed at once, so later
				// messages go in through InsertMessage, which reloads the document.
				m_xmlWriter.WriteStartElement( "Result" );
				m_xmlWriter.WriteEndElement();

				m_xmlWriter.Flush();
				m_xmlWriter.Close();
			}
			catch( XmlException xex )
			{
				// Every failure is logged and swallowed, so callers cannot tell that the report
				// file was not created.
				ExceptionLogger.LogException(xex, 5, "XmlTextWriter");
			}
			catch( ArgumentException ex )
			{
				ExceptionLogger.LogException(ex, 10, "XmlTextWriter");
			}
			catch( UnauthorizedAccessException ex )
			{
				ExceptionLogger.LogException(ex, 15, "XmlTextWriter");
			}
			catch( System.IO.DirectoryNotFoundException ex )
			{
				ExceptionLogger.LogException(ex, 20, "XmlTextWriter");
			}
			catch( System.IO.IOException ex )
			{
				ExceptionLogger.LogException(ex, 25, "XmlTextWriter");
			}
			catch( Exception ex )
			{
				ExceptionLogger.LogException(ex, 30, "XmlTextWriter");
			}
			finally
			{
				if( m_xmlWriter != null ) m_xmlWriter.Close();
			}
		}

		/// <summary>
		/// Internal method to load the xml log document.
		/// </summary>
		/// <returns> 
		/// <b>true</b> if the document was loaded, <b>false</b> otherwise.
		/// </returns>
		private bool LoadXmlDoc()
		{
			System.IO.StreamReader srXml = null;
			string strXml = null;
			try
			{
				// The document is read from disk only once and then cached, so changes made to the
				// file after the first load are not seen.
				if( m_xmlDoc == null )
				{
					m_xmlDoc = new XmlDocument();

					srXml = System.IO.File.OpenText( m_strFileName );

					strXml = srXml.ReadToEnd();

					m_xmlDoc.LoadXml( strXml );

					srXml.Close();
				}
			}
			catch( XmlException xex )
			{
				ExceptionLogger.LogException(xex, 35, "InsertMessage");
				// Clearing the cached document on failure makes the next call try to load again
				// instead of reusing a half-built one.
				m_xmlDoc = null;
			}
			catch( Exception ex )
			{
				ExceptionLogger.LogException(ex, 40, "InsertMessage");
				m_xmlDoc = null;
			}
			finally
			{
				if( srXml != null ) srXml.Close();
			}

			return m_xmlDoc != null;
		}

		/// <summary>
		/// The status reads "Completed with messages" whenever Result/Messages has any child,
		/// whatever the type of those messages.
		/// </summary>
		private void LogMessage( string strName, string strDescription )
		{
			XmlNode xmlSummary	= null;
			XmlNode xmlStatus	= null;
			XmlNode xmlMessages = null;

			if( !LoadXmlDoc() ) return;

			xmlSummary = XmlNodeHelper.GetNode( m_xmlDoc, null, "Result/Summary", true );
			if( xmlSummary == null )
				return;

			XmlNodeHelper.GetNode( m_xmlDoc, xmlSummary, "Desc", true ).InnerText = strName;

			XmlNodeHelper.GetNode( m_xmlDoc, xmlSummary, "Description", true ).InnerText = strDescription;

			xmlStatus = XmlNodeHelper.GetNode( m_xmlDoc, xmlSummary, "Status", true );

			xmlMessages = XmlNodeHelper.GetNode( m_xmlDoc, null, "Result/Messages", false );

			if( xmlMessages != null && xmlMessages.HasChildNodes )
			{
				xmlStatus.InnerText = "Completed with messages";
				return;
			}

			xmlStatus.InnerText = "Completed";
		}

		/// <summary>
		/// Choosing the icon also updates the warning and error counters, so calling it more than
		/// once for one message counts that message twice.
		/// </summary>
		private string CreateResultIcon( EType eType )
		{
			string strIconResult = string.Empty;

			if( eType == EType.EInformation )
			{
				strIconResult = System.IO.Path.Combine( m_strImagePath, "Message.gif" );
			}
			else if( eType == EType.EWarning )
			{
				strIconResult = System.IO.Path.Combine( m_strImagePath, "Warning.gif" );

				m_nWarnings++;
			}
			else
			{
				strIconResult = System.IO.Path.Combine( m_strImagePath, "Question.gif" );
				
				m_nErrors++;
			}

			return strIconResult;
		}

		/// <summary>
		/// This writes through the writer created in Initialize while it is open, otherwise through
		/// InsertMessage, and on the writer path the counters are kept separately from InsertMessage.
		/// </summary>
		public void AddMessage( EType eType, string strDescription, string strComment )
		{
			if( m_xmlWriter == null || m_xmlWriter.WriteState == WriteState.Closed )
			{
				InsertMessage( eType, strDescription, strComment );
				return;
			}

			m_nLogMsg++;

			m_xmlWriter.WriteStartElement( "Message" );
			m_xmlWriter.WriteAttributeString( "Time", Convert.ToString( m_nLogMsg ) );

			m_xmlWriter.WriteStartElement( "Description" );
			m_xmlWriter.WriteString( strDescription );
			m_xmlWriter.WriteEndElement();

			m_xmlWriter.WriteStartElement( "Action" );
			m_xmlWriter.WriteString( "" );
			m_xmlWriter.WriteEndElement();

			string strIconResult = string.Empty;

			if( eType == EType.EInformation )
			{
				strIconResult = System.IO.Path.Combine( m_strImagePath, "Message.gif" );
			}
			else if( eType == EType.EWarning )
			{
				strIconResult = System.IO.Path.Combine( m_strImagePath, "Warning.gif" );

				m_nWarnings++;
			}
			else 
			{
				strIconResult = System.IO.Path.Combine( m_strImagePath, "Question.gif" );

				m_nErrors++;
			}

			m_xmlWriter.WriteStartElement( "LogStep" );
			m_xmlWriter.WriteString( strIconResult );
			m_xmlWriter.WriteEndElement();

			m_xmlWriter.WriteStartElement( "Icons" );

			m_xmlWriter.WriteStartElement( "Description" );
			m_xmlWriter.WriteString( "Comment" );
			m_xmlWriter.WriteEndElement();

			m_xmlWriter.WriteStartElement( "Action" );
			m_xmlWriter.WriteString( strComment );
			m_xmlWriter.WriteEndElement();

			m_xmlWriter.WriteStartElement( "LogStep" );
			m_xmlWriter.WriteString( strIconResult );
			m_xmlWriter.WriteEndElement();

			m_xmlWriter.WriteEndElement();

			m_xmlWriter.WriteEndElement();

		}

		public void InsertMessage( EType eType, string strDescription, string strComment )
		{
			if( !LoadXmlDoc() ) return;

			XmlNode xmlMessages = null;
			XmlNode xmlIcons	= null;
			string strResult	= null;

			xmlMessages = XmlNodeHelper.GetNode( m_xmlDoc, null, "Result/Messages", true );

			if( xmlMessages != null )
			{
				// The Time attribute is the zero-based index of the new message: with three
				// existing messages the new one gets Time="3".
				if( xmlMessages.HasChildNodes )
					m_nLogMsg = xmlMessages.ChildNodes.Count;
				else
					m_nLogMsg = 0;

				XmlNode xmlMsg = XmlNodeHelper.AppendNode( m_xmlDoc, xmlMessages, "Message" );

				XmlNodeHelper.SetAttribute( m_xmlDoc, xmlMsg, "Time", m_nLogMsg.ToString() );

				m_nLogMsg++;

				XmlNodeHelper.AppendNode( m_xmlDoc, xmlMsg, "Description" ).InnerText = strDescription;

				XmlNodeHelper.AppendNode( m_xmlDoc, xmlMsg, "Action" ).InnerText = "";

				// The icon is chosen only after the description and action nodes are added, and
				// only when the Messages node exists, so the warning and error counts follow just
				// the messages that were inserted.
				strResult = CreateResultIcon( eType );

				XmlNode xmlTemp = XmlNodeHelper.AppendNode( m_xmlDoc, xmlMsg, "LogStep" );

				xmlTemp.InnerText = strResult;

				xmlIcons = XmlNodeHelper.AppendNode( m_xmlDoc, xmlMsg, "Icons" );

				XmlNodeHelper.AppendNode( m_xmlDoc, xmlIcons, "Description" ).InnerText = "Comment";

				XmlNodeHelper.AppendNode( m_xmlDoc, xmlIcons, "Action" ).InnerText = strComment;

				// The same icon path appears twice, once for the message and once inside its Icons
				// group, to match the shape the stylesheet reads.
				XmlNodeHelper.AppendNode( m_xmlDoc, xmlIcons, "LogStep" ).InnerText = strResult;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the message count of the XML report.
		/// </summary>
		public int MessageCount => m_nLogMsg;

		/// <summary>
		/// Gets the number of errors found in the XML report.
		/// </summary>
		public int NumErrors => m_nErrors;

		/// <summary>
		/// Gets the number of warnings found in the XML report.
		/// </summary>
		public int NumWarnings => m_nWarnings;

		/// <summary>
		/// Gets the file name/path of the XML report being generated
		/// by this class.
		/// </summary>
		public string FileName => m_strFileName;

		#endregion
	}
}
