/*
 * Builds an XML report file and appends message entries to it. Initialize creates the file with
 * processing instructions, including a logo path that depends on the current culture, and an empty
 * root element, then closes its writer. After that, AddMessage hands each message to
 * InsertMessage, which loads the file once into a cached XmlDocument, appends a numbered message
 * node and saves the whole document back. Both message paths raise the warning and error counters
 * for every non-information message, so Initialize must run before any message is added.
 */
namespace PelreBex
{
	using System;
	using System.IO;
	using System.Xml;
	using System.Text;
	using System.Threading;
	using System.Globalization;

	public partial class ReportXmlGenerator
	{
		private const string m_strClassName = "ReportXmlGenerator";
		#region Class variables
		/// <summary>
		/// Used only inside Initialize and AddMessage; AddMessage writes directly only while this
		/// writer is still open.
		/// </summary>
		private XmlTextWriter m_writer;
		/// <summary>
		/// Loaded once by LoadXmlReportDom and reused afterwards, so later changes made to the file
		/// by other code are not re-read.
		/// </summary>
		private XmlDocument m_Document;
		private string m_strImagePath;
		public string m_strFileName;
		private int m_iNumWarnings;
		private int m_iNumErrors;
		/// <summary>
		/// Id of the last message written; MessageCount reports one more than this.
		/// </summary>
		private	int m_iMessageCount;
		#endregion
		#region Class properties

		/// <summary>
		/// Returns messages count
		/// </summary>
		public int MessageCount
		{
			get
			{
				// Gives the next id rather than the number written: after three direct writes
				// m_iMessageCount is 3 and this returns 4.
				return m_iMessageCount + 1;
			}
		}
		/// <summary>
		/// Number of errors
		/// </summary>
		public int NumErrors
		{
			get
			{
				return m_iNumErrors;
			}
		}
		/// <summary>
		/// Number of warnings
		/// </summary>
		public int NumWarnings
		{
			get
			{
				return m_iNumWarnings;
			}
		}
		/// <summary>
		/// FileName
		/// </summary>
		public string FileName
		{
			get
			{
				return m_strFileName;
			}
		}
		#endregion
		#region Constructor
		/// <summary>
		/// Only stores the paths; no file is touched until Initialize runs.
		/// </summary>
		public ReportXmlGenerator(string strFileName, string imagePath)
		{
			m_strImagePath = imagePath;
			m_strFileName = strFileName;
		}

		#endregion
		#region XmlFile initialisation methods

		/// <summary>
		/// Initializes the object. Creates the file and the root tag
		/// </summary>
		public void Initialize()
		{
			string strLogoPath = string.Empty;
			string strLogo = string.Empty;
			CultureInfo currCulture = null;
			string strImageTag = string.Empty;


			try
			{
				// A writer left from an earlier call is passed to Close before a new writer
				// replaces it.
				if (m_writer != null)
					Close(string.Empty, string.Empty);
				// Create the file.
				m_writer = new XmlTextWriter(m_strFileName, Encoding.Unicode);

				// Indented output with four spaces per level; the file is written as Unicode.
				m_writer.Formatting = Formatting.Indented;
				m_writer.Indentation = 4;
				m_writer.WriteProcessingInstruction(StringTable.Resolve(126663), StringTable.Resolve(125243));
				// The logo path is the report's directory combined with a base name, an optional
				// culture suffix and a final suffix.
				strLogo = Path.GetDirectoryName(m_strFileName);
				strLogoPath = StringTable.Resolve(125220);
				currCulture = Thread.CurrentThread.CurrentCulture;

				// Display names are compared ignoring case; a culture matching neither string gets
				// no suffix, only the final part added below.
				if (string.Compare(currCulture.DisplayName, StringTable.Resolve(126640), true) == 0)
					strLogoPath += StringTable.Resolve(125213);
				else if (string.Compare(currCulture.DisplayName, StringTable.Resolve(125201), true) == 0)
					strLogoPath += StringTable.Resolve(125318);
				strLogoPath += StringTable.Resolve(125597);
				strImageTag = string.Format(StringTable.Resolve(125656), Path.Combine(strLogo, strLogoPath));
				m_writer.WriteProcessingInstruction(StringTable.Resolve(124213), strImageTag);
				// Create the root node for this file.
				m_writer.WriteStartElement(StringTable.Resolve(125220));
				// The root is closed empty and the writer closed straight away, so AddMessage
				// later finds it closed and goes through the document instead.
				m_writer.WriteEndElement();
				m_writer.Flush();
				m_writer.Close();
			}
			catch(XmlException exp)
			{
				// Each exception type is logged with its own code, 5 to 30;
				// DirectoryNotFoundException must stay above IOException because it derives from
				// it.
				XPathErrorLogger.LogException(exp, 5, StringTable.Resolve(124177));
			}
			catch(ArgumentException exp)
			{
				XPathErrorLogger.LogException(exp, 10, StringTable.Resolve(124177));
			}
			catch(UnauthorizedAccessException exp)
			{
				XPathErrorLogger.LogException(exp, 15, StringTable.Resolve(124177));
			}
			catch(DirectoryNotFoundException exp)
			{
				XPathErrorLogger.LogException(exp, 20, StringTable.Resolve(124177));
			}
			catch(IOException exp)
			{
				XPathErrorLogger.LogException(exp, 25, StringTable.Resolve(124177));
			}
			catch(Exception exp)
			{
				XPathErrorLogger.LogException(exp, 30, StringTable.Resolve(124177));
			}
			finally
			{
				// Also runs when writing stops part way through, so the file handle is released on
				// every path.
				if (m_writer != null)
					m_writer.Close();
			}
		}

		/// <summary>
		/// Load the Xml report file into memory.
		/// </summary>
		/// <returns>
		/// Returns true on success; false if failure.
		/// </returns>
		bool LoadXmlReportDom()
		{
			// Load existing XML file into DOM if if hasn't been loaded yet.
			if (m_Document == null)
			{
				try
				{
					m_Document = new XmlDocument();
					// The whole file is read into a string and parsed with LoadXml.
					using (StreamReader streamReader = new StreamReader(m_strFileName))
					{
						string sXml = streamReader.ReadToEnd();
						m_Document.LoadXml(sXml);
					}
				}
				catch (XmlException x)
				{
					XPathErrorLogger.LogException(x, 35, StringTable.Resolve(124774));
					// Resetting to null means the next call tries to load the file again.
					m_Document = null;
				}
				catch (Exception x)
				{
					XPathErrorLogger.LogException(x, 40, StringTable.Resolve(124774));
					m_Document = null;
				}
			}
			// True only when a document is cached, whether loaded now or earlier.
			return m_Document != null;
		}

		/// <summary>
		/// Writes the message and its time into the info log node of the report
		/// </summary>
		/// <param name="strMsg">The message</param>
		/// <param name="strTime">The time of the message</param>
		void WriteInfoLogFile(string strMsg, string strTime)
		{
			XmlNode testsNode;
			XmlNode msgNode = null;
			XmlNode resultNode = null;
			if (!LoadXmlReportDom())
				return;
			// Returns quietly if the file cannot be loaded or this node is not found.
			testsNode = IXmlUtils.SelectSingleNode(m_Document, null, StringTable.Resolve(124911), true);
			if (testsNode != null)
			{
				IXmlUtils.SelectSingleNode(m_Document, testsNode, StringTable.Resolve(124875), true).InnerText = strMsg;
				IXmlUtils.SelectSingleNode(m_Document, testsNode, StringTable.Resolve(124457), true).InnerText = strTime;
				resultNode = IXmlUtils.SelectSingleNode(m_Document, testsNode, StringTable.Resolve(124877), true);
				msgNode = IXmlUtils.SelectSingleNode(m_Document, null, StringTable.Resolve(124473), false);
				// The result text depends on whether the node at this second path exists and has
				// children; edits stay in m_Document until InsertMessage next saves it.
				if (msgNode != null && msgNode.HasChildNodes)
					resultNode.InnerText = StringTable.Resolve(124549);
				else
					resultNode.InnerText = StringTable.Resolve(124668);
			}
		}
		string FormImagePath(EType eType)
		{
			string strImagePath = string.Empty;
			// Any value other than EInformation or EWarning is treated as an error. The counter
			// increment is a side effect, so call this once per message.
			if (eType == EType.EInformation)
				strImagePath = Path.Combine(m_strImagePath, StringTable.Resolve(130863));
			else if (eType == EType.EWarning)
			{
				strImagePath = Path.Combine(m_strImagePath, StringTable.Resolve(130933));
				m_iNumWarnings++;
			}
			else
			{
				strImagePath = Path.Combine(m_strImagePath, StringTable.Resolve(131045));
				m_iNumErrors++;
			}
			return strImagePath;
		}
		#region XML helper methods

		/// <summary>
		/// Adds a message
		/// </summary>
		/// <param name="eType">Type of the message (warning/error/info)</param>
		/// <param name="strDescription">Description of the message</param>
		/// <param name="strComment">Comment</param>
		public void AddMessage(EType eType, string strDescription, string strComment)
		{
			string strImagePath = string.Empty;

			// Once Initialize has closed the writer, the row is added through the document instead.
			if (m_writer == null || m_writer.WriteState == WriteState.Closed)
			{
				InsertMessage(eType, strDescription, strComment);
				return;
			}
			
			// Incremented before writing, so the first message gets id 1.
			m_iMessageCount ++;
			m_writer.WriteStartElement(StringTable.Resolve(130655));
		
			m_writer.WriteAttributeString(StringTable.Resolve(130702), Convert.ToString(m_iMessageCount));

			m_writer.WriteStartElement(StringTable.Resolve(130708));
			m_writer.WriteString(strDescription);
			m_writer.WriteEndElement();

			m_writer.WriteStartElement(StringTable.Resolve(130712));
			m_writer.WriteString("");
			m_writer.WriteEndElement();

			// Add the test image path.
			if (eType == EType.EInformation)
				strImagePath = Path.Combine(m_strImagePath, StringTable.Resolve(130691));
			else if (eType == EType.EWarning)
			{
				strImagePath = Path.Combine(m_strImagePath, StringTable.Resolve(128923));
				m_iNumWarnings++;
			}
			else
			{
				strImagePath = Path.Combine(m_strImagePath, StringTable.Resolve(128907));
				m_iNumErrors++;
			}
			m_writer.WriteStartElement(StringTable.Resolve(128897));
			m_writer.WriteString(strImagePath);
			m_writer.WriteEndElement();

			// Nested group holding a fixed label, the caller's comment and the same image path as
			// the message.
			m_writer.WriteStartElement(StringTable.Resolve(128643));
			m_writer.WriteStartElement(StringTable.Resolve(130708));
			m_writer.WriteString(StringTable.Resolve(128646));
			m_writer.WriteEndElement();
			m_writer.WriteStartElement(StringTable.Resolve(130712));
			m_writer.WriteString(strComment);
			m_writer.WriteEndElement();
			m_writer.WriteStartElement(StringTable.Resolve(128897));
			m_writer.WriteString(strImagePath);
			m_writer.WriteEndElement();
			m_writer.WriteEndElement();

			// End the message element.
			m_writer.WriteEndElement();
		}

		public void InsertMessage(EType eType, string strDescription, string strComment)
		{
			string strImagePath = null;
			XmlNode xmlNode;
			XmlNode rootNode = null;
			XmlNode testMessageNode;
			XmlNode imageNode;
			if (!LoadXmlReportDom())
				return;
			// Messages go under the node found at this path; if it is missing nothing is added or
			// saved.
			xmlNode = IXmlUtils.SelectSingleNode(m_Document, null, StringTable.Resolve(127363), true);
			if (xmlNode != null)
			{
				if (xmlNode.HasChildNodes)
					m_iMessageCount = xmlNode.ChildNodes.Count + 1;
				else
					m_iMessageCount = 1;
				// Always appends a new message after the existing children, so the id is one more
				// than the child count before the append. For example, three existing children
				// give the new message the id 4.
				testMessageNode = SelfHolder4812.AppendNode(m_Document, xmlNode, StringTable.Resolve(127473));
				SelfHolder4832.AddAttribute(m_Document, testMessageNode, StringTable.Resolve(127026), m_iMessageCount.ToString());
				SelfHolder4812.AppendNode(m_Document, testMessageNode, StringTable.Resolve(127446)).InnerText = strDescription;
				SelfHolder4812.AppendNode(m_Document, testMessageNode, StringTable.Resolve(127432)).InnerText = "";
				strImagePath = FormImagePath(eType);
				imageNode = SelfHolder4812.AppendNode(m_Document, testMessageNode, StringTable.Resolve(127428));
				imageNode.InnerText = strImagePath;
				rootNode = SelfHolder4812.AppendNode(m_Document, testMessageNode, StringTable.Resolve(127039));
				imageNode.InnerText = strImagePath;
				SelfHolder4812.AppendNode(m_Document, rootNode, StringTable.Resolve(127446)).InnerText = StringTable.Resolve(127031);
				SelfHolder4812.AppendNode(m_Document, rootNode, StringTable.Resolve(127432)).InnerText = strComment;
				SelfHolder4812.AppendNode(m_Document, rootNode, StringTable.Resolve(127428)).InnerText = strImagePath;
				// Saves the whole document on every insert, overwriting the file.
				m_Document.Save(m_strFileName);
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Explicit values 0 to 2; FormImagePath and AddMessage treat any value other than the
		/// first two as an error.
		/// </summary>
		public enum EType
		{
			EInformation = 0,
			EWarning = 1,
			EError = 2,
		}
	}
}
