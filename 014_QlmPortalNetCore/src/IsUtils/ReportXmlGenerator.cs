/*
 * Builds an XML report of numbered messages for a project and updates it in place. Initialize
 * opens a streaming writer on the report file, adds a stylesheet instruction and opens the project
 * element; AddMessage then streams one message element per call. InsertMessage and Close instead
 * load the saved file once into a cached XmlDocument through PrepareForUpdate and edit that copy.
 * GetImageNode is shared by both paths, picking each message's icon and counting warnings and
 * errors.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Text;
using System.Resources;
using System.Globalization;
using System.Threading;
using System.Xml;
using System.IO;
using System.Security.Cryptography;
using IsUtils;

#endregion

namespace IsUtils
{
	public class ReportXmlGenerator
	{
		/// <summary>
		/// Passed to IsApp.WriteException with each failure so the reports carry this alias.
		/// </summary>
		private const string									FILE_ALIAS = "ReportXmlGenerator";

		public string											FileName				{ get { return m_strFileName; } }
		
		// Private Attributes
		private XmlTextWriter									m_Writer				= null;
		/// <summary>
		/// In-memory copy of the report file, loaded lazily by PrepareForUpdate and edited by Close
		/// and InsertMessage.
		/// </summary>
		private XmlDocument										m_Document				= null;

		public string											m_strFileName;
		private string											m_strImagePath;

		// Messages
		private int												m_nNumWarnings;
		/// <summary>
		/// Counted in GetImageNode, once per added or inserted message of that kind.
		/// </summary>
		private int												m_nNumErrors;
		private int												m_nMessageCount;
		public int MessageCount
		{
			get { return m_nMessageCount; }				// messages written so far; 0 for none
		}

		public int NumErrors
		{
			get { return m_nNumErrors; }
		}

		public int NumWarnings
		{
			get { return m_nNumWarnings; }
		}

		// Types
		public enum EType
		{
			EInformation = 0,
			EWarning = 1,
			/// <summary>
			/// GetImageNode treats any value other than EInformation or EWarning as an error,
			/// including undefined casts.
			/// </summary>
			EError = 2
		}

		public ReportXmlGenerator(string strFileName, string imagePath)
		{
			m_strImagePath = imagePath;
			m_strFileName = strFileName;
		}

		public void Initialize()
		{
			try
			{
				string strXslPath = string.Empty;
				string strXslFile = string.Empty;

				// Reopening an existing writer first runs Close on the document loaded from disk.
				if (m_Writer != null)
				{
					Close(string.Empty, string.Empty);
				}

				m_Writer = new XmlTextWriter(m_strFileName, Encoding.UTF8);
				m_Writer.Indentation = 4;
				m_Writer.Formatting = Formatting.Indented;

				// Stylesheet conversion
				strXslPath = System.IO.Path.GetDirectoryName(m_strFileName);		// strip the filename

				// Write the first processing instruction declaration, build the completion test report
				CultureInfo culture = Thread.CurrentThread.CurrentUICulture;

				strXslFile = "ReportConvert";
				// The stylesheet name depends on the UI language: "en" gives ReportConvertInt.xsl,
				// "fr" gives ReportConvertFrench.xsl, and any other language gives
				// ReportConvert.xsl. The comparison ignores case.
				if (string.Compare(culture.TwoLetterISOLanguageName, "en", true) == 0)
				{
					strXslFile += "Int";
				}
				else if (string.Compare(culture.TwoLetterISOLanguageName, "fr", true) == 0)
				{
					strXslFile += "French";
				}
				strXslFile += ".xsl";
				// The href is the stylesheet name joined to the report's directory, so a report at
				// reports\out.xml with English UI points to reports\ReportConvertInt.xsl.
				m_Writer.WriteProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"" + System.IO.Path.Combine(strXslPath, strXslFile) + "\"");

				// The project element is left open so that AddMessage calls write their messages
				// inside it.
				m_Writer.WriteStartElement("project");
			}
			catch (System.Xml.XmlException e)
			{
				// Each exception type is reported under its own code, and the method returns
				// without rethrowing.
				IsApp.WriteException(e, 6, FILE_ALIAS);
			}
			catch (System.ArgumentException e)
			{
				IsApp.WriteException(e, 141, FILE_ALIAS);
			}
			catch (System.UnauthorizedAccessException e)
			{
				IsApp.WriteException(e, 271, FILE_ALIAS);
			}
			catch (System.IO.DirectoryNotFoundException e)
			{
				IsApp.WriteException(e, 148, FILE_ALIAS);
			}
			catch (System.IO.IOException e)
			{
				IsApp.WriteException(e, 25, FILE_ALIAS);
			}
			catch (System.Exception e)
			{
				IsApp.WriteException(e, 23, FILE_ALIAS);
			}
		}

		~ReportXmlGenerator()
		{
			// Runs with an empty title and caption, so the head title fields of the loaded
			// document are blanked.
			Close(string.Empty, string.Empty);
		}

		private bool PrepareForUpdate()
		{
			// Initialize document if neccessary
			if (m_Document == null)
			{
				try
				{
					// Create document
					m_Document = new XmlDocument();
					// With no resolver, external resources referenced by the file, such as DTDs,
					// are not fetched during loading.
					m_Document.XmlResolver = null;

					// Load the document; the stream is closed also when the XML is malformed
					using (StreamReader stream = File.OpenText(m_strFileName))
					{
						//Load the document
						string str = stream.ReadToEnd();
						m_Document.LoadXml(str);
					}
				}
				catch (XmlException e)
				{
					IsApp.WriteException(e, 27, FILE_ALIAS);
					// Clearing the field on failure makes the next call try to load the file
					// again.
					m_Document = null;
				}
				catch (Exception e)
				{
					IsApp.WriteException(e, 31, FILE_ALIAS);
					m_Document = null;
				}
			}

			// Once a load succeeds, later calls reuse the cached document and do not reread the
			// file.
			return m_Document != null;
		}

		private void Close(string strTitle, string strCaption)
		{
			if (!PrepareForUpdate())
				return;

			// Get Title
			XmlNode xmlHeaderNode = IsXmlUtils.SelectSingleNode(m_Document, null, "/project/head", true);
			if (xmlHeaderNode != null)
			{
				XmlNode xmlTitleNode = IsXmlUtils.SelectSingleNode(m_Document, xmlHeaderNode, "title", true);
				xmlTitleNode.InnerText = strTitle;

				// Replace the summary caption with the new caption
				XmlNode xmlTitleCaptionNode = IsXmlUtils.SelectSingleNode(m_Document, xmlHeaderNode, "title_caption", true);
				xmlTitleCaptionNode.InnerText = strCaption;

				// The warnings field gets the count of all message nodes, whatever their type:
				// three messages give "3". It is left unchanged when there is no messages element.
				XmlNode xmlMessages = IsXmlUtils.SelectSingleNode(m_Document, null, "project/messages", false);
				XmlNode xmlWarnings = IsXmlUtils.SelectSingleNode(m_Document, xmlHeaderNode, "warnings", true);
				if (xmlMessages != null)
				{
					if (xmlMessages.HasChildNodes)
						xmlWarnings.InnerText = System.Convert.ToString(xmlMessages.ChildNodes.Count);
					else
						xmlWarnings.InnerText = "0";
				}
			}
		}

		private string GetImageNode(EType nType)
		{
			string imageStr = string.Empty;
			if (nType == EType.EInformation)
			{
				imageStr = System.IO.Path.Combine(m_strImagePath, "Chk.gif");
			}
			else if (nType == EType.EWarning)
			{
				imageStr = System.IO.Path.Combine(m_strImagePath, "Warning_Red.gif");
				// Because the counters are bumped here, calling this method once more for the same
				// message would count it twice.
				m_nNumWarnings += 1;
			}
			else
			{
				imageStr = System.IO.Path.Combine(m_strImagePath, "Exclamation_Red.gif");
				m_nNumErrors += 1;
			}

			return imageStr;
		}

		public void AddMessage(EType eType, string strDescription, string strComment)
		{
			// Incrementing before writing makes the first index 1. Initialize must have run first,
			// or m_Writer is null.
			++m_nMessageCount;

			// Begin tag
			m_Writer.WriteStartElement("message");
			m_Writer.WriteAttributeString("index", Convert.ToString(m_nMessageCount));
			string imageStr = string.Empty;

			// Comment
			m_Writer.WriteStartElement("comment");
			// The top-level comment stays empty; the caller's comment goes only under the comments
			// element.
			m_Writer.WriteString("");
			m_Writer.WriteEndElement();

			// Description
			m_Writer.WriteStartElement("description");
			m_Writer.WriteString(strDescription);
			m_Writer.WriteEndElement();

			// Image
			imageStr = GetImageNode(eType);
			m_Writer.WriteStartElement("image");
			m_Writer.WriteString(imageStr);
			m_Writer.WriteEndElement();

			// Comments
			m_Writer.WriteStartElement("comments");
			m_Writer.WriteStartElement("description");
			m_Writer.WriteString("");
			m_Writer.WriteEndElement();
			m_Writer.WriteStartElement("comment");
			m_Writer.WriteString(strComment);
			m_Writer.WriteEndElement();
			m_Writer.WriteStartElement("image");
			m_Writer.WriteString(imageStr);
			m_Writer.WriteEndElement();
			m_Writer.WriteEndElement();

			m_Writer.WriteEndElement();
		}

		public void InsertMessage(EType eType, string strDescription, string strComment)
		{
			if (!PrepareForUpdate())
				return;

			// The new index follows the current child count, so with two existing messages the new
			// one gets index 3, as AddMessage numbers from 1.
			XmlNode xmlMessageContainer = IsXmlUtils.SelectSingleNode(m_Document, null, "/project/messages", true);
			if (xmlMessageContainer != null)
			{
				// Get the current node
				if (xmlMessageContainer.HasChildNodes)
					m_nMessageCount = xmlMessageContainer.ChildNodes.Count + 1;
				else
					m_nMessageCount = 1;

				// Message
				XmlNode xmlMessage = IsXmlUtils.AddNode(m_Document, xmlMessageContainer, "message");
				IsXmlUtils.AddStringAttribute(m_Document, xmlMessage, "index", m_nMessageCount.ToString());

				// Image
				string imgNode = string.Empty;
				imgNode = GetImageNode(eType);
				// The same icon path is added again after the comments element, mirroring the
				// layout that AddMessage writes.
				IsXmlUtils.AddNode(m_Document, xmlMessage, "image").InnerText = imgNode;

				// Description
				IsXmlUtils.AddNode(m_Document, xmlMessage, "description").InnerText = strDescription;

				// Comments
				XmlNode xmlComment = IsXmlUtils.AddNode(m_Document, xmlMessage, "comments");
				IsXmlUtils.AddNode(m_Document, xmlComment, "comment").InnerText = strComment;


				// Image
				IsXmlUtils.AddNode(m_Document, xmlMessage, "image").InnerText = imgNode;
				// The whole document is written back to the report file after every inserted
				// message.
				m_Document.Save(m_strFileName);
			}
		}
	}
}
