/*
 * Builds an XML report file of numbered messages, each classed as information, warning or error
 * and tied to an icon path under the image directory. Initialize writes the file afresh with
 * processing instructions, a culture-dependent stylesheet reference and an empty root element.
 * AddMessage appends through the XmlTextWriter field, while InsertMessage edits the document
 * cached by the parameterless OpenExisting, numbering from the existing child count. Both paths
 * add to the warning and error counters, and all element and attribute names come from StringTable
 * lookups.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;

namespace IsUtils;

public class ReportXmlGenerator
{
	private const string strClassName = "ReportXmlGenerator";
	/// <summary>
	/// Assigned by Initialize; AddMessage uses it with no null check, so Initialize must have run
	/// first.
	/// </summary>
	private XmlTextWriter writer;
	/// <summary>
	/// Loaded once by the parameterless OpenExisting and reused afterwards; null means not yet
	/// loaded or the last load failed.
	/// </summary>
	private XmlDocument readerDoc;
	/// <summary>
	/// Base directory that icon file names are combined with.
	/// </summary>
	private string strImagePath;
	public string m_strFileName;

	/// <summary>
	/// Counters shared by AddMessage and InsertMessage; nNumMessages also supplies each message's
	/// number attribute.
	/// </summary>
	private int nNumWarnings;
	private int nNumErrors;
	private int nNumMessages;

	public enum EType
	{
		EInformation,
		EWarning,
		EError
	}

	public ReportXmlGenerator(string strFileName, string imagePath)
	{
		strImagePath = imagePath;
		m_strFileName = strFileName;
	}

	/// <summary>
	/// Creates or overwrites the report file. Every exception is logged with its own code and
	/// swallowed, so the caller gets no signal that writing failed.
	/// </summary>
	public void Initialize()
	{
		try
		{
			// On a repeat call the existing file is loaded first, and its system-info fields are
			// set to empty strings before the new writer overwrites the file.
			if (writer != null)
			{
				OpenExisting(string.Empty, string.Empty);
			}
			writer = new XmlTextWriter(m_strFileName, Encoding.UTF8);
			writer.Formatting = Formatting.Indented;
			writer.Indentation = 4;
			writer.WriteProcessingInstruction(StringTable.Lookup(37415), StringTable.Lookup(35856));
			string text = Path.GetDirectoryName(m_strFileName);
			string text2 = StringTable.Lookup(36044);
			// Culture names are compared case-insensitively. A culture matching neither name keeps
			// only the base name plus the trailing part.
			CultureInfo currentUICulture = Thread.CurrentThread.CurrentUICulture;
			if (string.Compare(currentUICulture.Name, StringTable.Lookup(40315), ignoreCase: true) == 0)
			{
				text2 += StringTable.Lookup(36053);
			}
			else if (string.Compare(currentUICulture.Name, StringTable.Lookup(36049), ignoreCase: true) == 0)
			{
				text2 += StringTable.Lookup(36062);
			}
			text2 += StringTable.Lookup(36058);
			// The stylesheet is looked up in the same directory as the report file.
			string text3 = string.Format(StringTable.Lookup(36005), Path.Combine(text, text2));
			writer.WriteProcessingInstruction(StringTable.Lookup(35971), text3);
			// An empty root element is written, so the file is well formed before any message is
			// added.
			writer.WriteStartElement(StringTable.Lookup(36044));
			writer.WriteEndElement();
			writer.Flush();
			writer.Close();
		}
		catch (XmlException ex)
		{
			UtilsUtils.LogUtilityErrors(ex, 5, "ReportXmlGenerator");
		}
		catch (ArgumentException ex2)
		{
			UtilsUtils.LogUtilityErrors(ex2, 10, "ReportXmlGenerator");
		}
		catch (UnauthorizedAccessException ex3)
		{
			UtilsUtils.LogUtilityErrors(ex3, 15, "ReportXmlGenerator");
		}
		catch (DirectoryNotFoundException ex4)
		{
			UtilsUtils.LogUtilityErrors(ex4, 20, "ReportXmlGenerator");
		}
		catch (IOException ex5)
		{
			UtilsUtils.LogUtilityErrors(ex5, 25, "ReportXmlGenerator");
		}
		catch (Exception ex6)
		{
			UtilsUtils.LogUtilityErrors(ex6, 30, "ReportXmlGenerator");
		}
		finally
		{
			if (writer != null)
				writer.Close();
		}
	}

	/// <summary>
	/// Reads and parses the whole file only when nothing is cached. On failure it logs the error,
	/// leaves readerDoc null and returns false, so the next call tries again.
	/// </summary>
	private bool OpenExisting()
	{
		if (readerDoc == null)
		{
			try
			{
				readerDoc = new XmlDocument();
				using (StreamReader streamReader = new StreamReader(m_strFileName))
				{
					readerDoc.InnerXml = streamReader.ReadToEnd();
					streamReader.Close();
				}
			}
			catch (XmlException ex)
			{
				UtilsUtils.LogUtilityErrors(ex, 35, "ReportXmlGenerator");
				readerDoc = null;
			}
			catch (Exception ex2)
			{
				UtilsUtils.LogUtilityErrors(ex2, 40, "ReportXmlGenerator");
				readerDoc = null;
			}
		}
		return readerDoc != null;
	}

	/// <summary>
	/// Sets two text fields of a located section to the given strings and a third to one of two
	/// fixed texts. It returns quietly when the file can't be loaded or the section is absent.
	/// </summary>
	private void OpenExisting(string strMetadataSysInfo, string strOperatingSystemInfo)
	{
		if (!OpenExisting())
		{
			return;
		}
		XmlNode xmlNode = XmlUtils.GetXmlNode(readerDoc, null, StringTable.Lookup(36744), bIgnoreError: true);
		if (xmlNode == null)
		{
			return;
		}
		XmlUtils.SetXmlNodeInnerText(XmlUtils.GetXmlNode(readerDoc, xmlNode, StringTable.Lookup(36428), bIgnoreError: true), strMetadataSysInfo);
		XmlUtils.SetXmlNodeInnerText(XmlUtils.GetXmlNode(readerDoc, xmlNode, StringTable.Lookup(32792), bIgnoreError: true), strOperatingSystemInfo);
		XmlNode xmlNode2 = XmlUtils.GetXmlNode(readerDoc, xmlNode, StringTable.Lookup(32992), bIgnoreError: true);
		// Unlike the other lookups, this one passes bIgnoreError false.
		XmlNode xmlNode3 = XmlUtils.GetXmlNode(readerDoc, null, StringTable.Lookup(32772), bIgnoreError: false);
		if (xmlNode3 != null && xmlNode3.HasChildNodes)
		{
			XmlUtils.SetXmlNodeInnerText(xmlNode2, StringTable.Lookup(33012));
			return;
		}
		XmlUtils.SetXmlNodeInnerText(xmlNode2, StringTable.Lookup(32935));
	}

	/// <summary>
	/// Any value other than information or warning is handled as an error. The warning or error
	/// counter is bumped here, so each call counts one message.
	/// </summary>
	private string GetInfoImagePath(EType eType)
	{
		string text = string.Empty;
		if (eType == EType.EInformation)
		{
			text = Path.Combine(strImagePath, StringTable.Lookup(33745));
		}
		else if (eType == EType.EWarning)
		{
			text = Path.Combine(strImagePath, StringTable.Lookup(33303));
			nNumWarnings++;
		}
		else
		{
			text = Path.Combine(strImagePath, StringTable.Lookup(33511));
			nNumErrors++;
		}
		return text;
	}

	/// <summary>
	/// Writes one message element holding a number attribute, the description, an empty comment,
	/// the icon path and a nested block with the comment and the icon path again. The count rises
	/// before writing, so the first message is numbered 1.
	/// </summary>
	public void AddMessage(EType eType, string strDescription, string strComment)
	{
		nNumMessages++;
		writer.WriteStartElement(StringTable.Lookup(33531));
		writer.WriteAttributeString(StringTable.Lookup(34080), nNumMessages.ToString());
		writer.WriteStartElement(StringTable.Lookup(34088));
		writer.WriteString(strDescription);
		writer.WriteEndElement();
		writer.WriteStartElement(StringTable.Lookup(33527));
		writer.WriteString("");
		writer.WriteEndElement();
		string iconPath = string.Empty;
		if (eType == EType.EInformation)
		{
			iconPath = Path.Combine(strImagePath, StringTable.Lookup(34252));
		}
		else if (eType == EType.EWarning)
		{
			iconPath = Path.Combine(strImagePath, StringTable.Lookup(34270));
			nNumWarnings++;
		}
		else
		{
			iconPath = Path.Combine(strImagePath, StringTable.Lookup(34221));
			nNumErrors++;
		}
		writer.WriteStartElement(StringTable.Lookup(34238));
		writer.WriteString(iconPath);
		writer.WriteEndElement();
		writer.WriteStartElement(StringTable.Lookup(96538));
		writer.WriteStartElement(StringTable.Lookup(34088));
		writer.WriteString(StringTable.Lookup(96755));
		writer.WriteEndElement();
		writer.WriteStartElement(StringTable.Lookup(33527));
		writer.WriteString(strComment);
		writer.WriteEndElement();
		writer.WriteStartElement(StringTable.Lookup(34238));
		writer.WriteString(iconPath);
		writer.WriteEndElement();
		// The first end closes the nested block and the second closes the message element.
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Appends to the cached document, not through writer. It does nothing when the file can't be
	/// loaded or the container node is missing.
	/// </summary>
	public void InsertMessage(EType eType, string strDescription, string strComment)
	{
		if (!OpenExisting())
		{
			return;
		}
		XmlNode xmlNode = XmlUtils.GetXmlNode(readerDoc, null, StringTable.Lookup(96350), bIgnoreError: true);
		if (xmlNode == null)
		{
			return;
		}
		if (xmlNode.HasChildNodes)
		{
			// The next message number is taken from the existing child count, so a report with
			// three entries gets 4 for the new one.
			nNumMessages = xmlNode.ChildNodes.Count + 1;
		}
		else
		{
			nNumMessages = 1;
		}
		XmlNode xmlNode2 = XmlUtils.CreateXmlNode(readerDoc, xmlNode, StringTable.Lookup(96302));
		XmlUtils.SetXmlNodeAttribute(readerDoc, xmlNode2, StringTable.Lookup(97717), nNumMessages.ToString());
		XmlUtils.SetXmlNodeInnerText(XmlUtils.CreateXmlNode(readerDoc, xmlNode2, StringTable.Lookup(97707)), strDescription);
		XmlUtils.SetXmlNodeInnerText(XmlUtils.CreateXmlNode(readerDoc, xmlNode2, StringTable.Lookup(96313)), "");
		// This call also counts a warning or error.
		string messagePath = GetInfoImagePath(eType);
		XmlNode imageNode = XmlUtils.CreateXmlNode(readerDoc, xmlNode2, StringTable.Lookup(96269));
		XmlUtils.SetXmlNodeInnerText(imageNode, messagePath);
		XmlNode commentNode = XmlUtils.CreateXmlNode(readerDoc, xmlNode2, StringTable.Lookup(97238));
		XmlUtils.SetXmlNodeInnerText(imageNode, messagePath);
		XmlUtils.SetXmlNodeInnerText(XmlUtils.CreateXmlNode(readerDoc, commentNode, StringTable.Lookup(97707)), StringTable.Lookup(97725));
		XmlUtils.SetXmlNodeInnerText(XmlUtils.CreateXmlNode(readerDoc, commentNode, StringTable.Lookup(96313)), strComment);
		XmlUtils.SetXmlNodeInnerText(XmlUtils.CreateXmlNode(readerDoc, commentNode, StringTable.Lookup(96269)), messagePath);
	}

	/// <summary>
	/// One more than the last number assigned; after two AddMessage calls this is 3.
	/// </summary>
	public int MessageCount => nNumMessages + 1;

	public int NumErrors => nNumErrors;

	public int NumWarnings => nNumWarnings;

	public string FileName => m_strFileName;
}
