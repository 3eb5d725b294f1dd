/*
 * Produces an XML verification report that an XSL stylesheet renders, and tallies the warnings and
 * errors added to it. Initialize writes the file's prolog, a culture-chosen stylesheet reference
 * and an empty TelveTorReport root, then closes the writer. Each message becomes a Verification
 * entry with a label, an image path picked by severity, and a Details block carrying the comment.
 * AddMessage streams the entry while the writer is still open; otherwise InsertMessage edits a
 * lazily loaded XmlDocument and saves the whole file. The warning, error and message counters live
 * in the instance and are not rebuilt from the file.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Text;
using System.Globalization;
using System.Threading;

namespace PelreBex
{
    public class ReportXmlGenerator
    {
        private const string TAG = "ReportXmlGenerator";
        /// <summary>
        /// Open only inside Initialize, which closes it before returning, so afterwards AddMessage
        /// sees a closed writer.
        /// </summary>
        private XmlTextWriter xmlWriter = null;
        /// <summary>
        /// Loaded once by LoadXMLAsDOM and reused. Null means it is not yet loaded or the last load
        /// failed, so the next call tries again.
        /// </summary>
        private XmlDocument m_doc;
        /// <summary>
        /// Base passed to Common.RelativeToRootDirectory when building each entry's image path.
        /// </summary>
        private string m_strImagePath;
        public string m_strFileName;
        /// <summary>
        /// These counters grow with each warning or error this instance adds, whichever path adds
        /// it.
        /// </summary>
        private int m_iNumWarnings = 0;
        private int m_iNumErrors = 0;
        private int m_iNumMessages = 0;

        /// <summary>
        /// Severity of a message. It picks the image and which counter grows, and any value other
        /// than EInformation or EWarning is handled as an error.
        /// </summary>
        public enum EType
        {
            EInformation, 
            EWarning, 
            EError
        };

        /// <summary>
        /// Only stores the paths; nothing is written until Initialize runs.
        /// </summary>
        public ReportXmlGenerator(string strFileName, string imagePath)
        {
            m_strImagePath = imagePath;
            m_strFileName = strFileName;
        }

        public void Initialize()
        {
            try
            {
                // A writer left from an earlier Initialize means the report already existed.
                // AddDetailItem then fills the Verifications summary with empty text in the cached
                // document before the new writer overwrites the file.
                if (xmlWriter != null) 
                    AddDetailItem(string.Empty, string.Empty);
                xmlWriter = new XmlTextWriter(m_strFileName, System.Text.Encoding.Unicode);
                xmlWriter.Formatting = Formatting.Indented;
                xmlWriter.Indentation = 4;
                // The declaration is written by hand with only a version, so it names no encoding
                // even though the writer uses UTF-16.
                xmlWriter.WriteProcessingInstruction("xml", "version=\"1.0\"");

                string strDirectory = Path.GetDirectoryName(m_strFileName);
                string strStyleSheet = "TelveTorReport";
                // The stylesheet suffix depends on the thread's UI culture. Only US and UK English
                // get a suffix; every other culture uses the plain TelveTorReport.xsl.
                CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
                if (StrUtils.StringCompare(culture.EnglishName, "English (United States)", true) == 0)
                    strStyleSheet += "_en-US";
                else if (StrUtils.StringCompare(culture.EnglishName, "English (United Kingdom)", true) == 0)
                    strStyleSheet += "_en-GB";

                strStyleSheet += ".xsl";

                // The href comes from Common.RelativeToRootDirectory with the report's own
                // directory and the chosen name, e.g. TelveTorReport_en-GB.xsl for a UK English
                // UI.
                string strInstruction = string.Format("type=\"text/xsl\" href=\"{0}\"", Common.RelativeToRootDirectory(strDirectory, strStyleSheet));
                xmlWriter.WriteProcessingInstruction("xml-stylesheet", strInstruction);
                // The root is written empty; entries are added beneath it later, through the
                // writer or the DOM.
                xmlWriter.WriteStartElement("TelveTorReport");
                xmlWriter.WriteEndElement();
                xmlWriter.Flush();
                xmlWriter.Close();
            }
            catch (System.Xml.XmlException e)
            {
                // Each exception type is logged with its own code and swallowed, so a failed
                // Initialize shows only in the log and never reaches the caller.
                SetupCommon.Log(e, 5, "ReportXmlGenerator::Initialize: ");
            }
            catch (System.ArgumentException e)
            {
                SetupCommon.Log(e, 10, "ReportXmlGenerator::Initialize: ");
            }
            catch (System.UnauthorizedAccessException e)
            {
                SetupCommon.Log(e, 15, "ReportXmlGenerator::Initialize: ");
            }
            catch (System.IO.DirectoryNotFoundException e)
            {   
                SetupCommon.Log(e, 20, "ReportXmlGenerator::Initialize: ");
            }
            catch (System.IO.IOException e)
            {
                SetupCommon.Log(e, 25, "ReportXmlGenerator::Initialize: ");
            }
            catch (Exception e)
            {
                SetupCommon.Log(e, 30, "ReportXmlGenerator::Initialize: ");
            }
            finally
            {
                // Closes the writer also when an exception skipped the close inside the try block.
                if (xmlWriter != null)
                    xmlWriter.Close();
            }
        }

        /// <summary>
        /// Returns true when m_doc holds a document. A successful load is kept, so later calls skip
        /// the file and edits build up in memory until InsertMessage saves them.
        /// </summary>
        private bool LoadXMLAsDOM()
        {
            if (m_doc == null)
            {
                try
                {
                    m_doc = new XmlDocument();
                    using (StreamReader reader = File.OpenText(m_strFileName))
                    {
                        string strContents = reader.ReadToEnd();
                        m_doc.LoadXml(strContents);
                        reader.Close();
                    }
                }
                catch (System.Xml.XmlException e)
                {
                    SetupCommon.Log(e, 35, "ReportXmlGenerator::LoadXMLAsDOM: Unable to load xml ");
                    // Resetting to null drops the half-built document so the next call retries the
                    // load; callers then skip their update because false is returned.
                    m_doc = null;
                }
                catch (Exception e)
                {
                    SetupCommon.Log(e, 40, "ReportXmlGenerator::LoadXMLAsDOM: Unable to load xml ");
                    m_doc = null;
                }
            }

            return m_doc != null;
        }

        /// <summary>
        /// Writes a label and table text under TelveTorReport/Verifications, and sets HasMessages
        /// to "true" when the first Verification found has non-empty text, otherwise "false". It
        /// changes only the cached document; the file gets these changes when InsertMessage next
        /// saves it.
        /// </summary>
        private void AddDetailItem(string strLabel, string strTextForTable)
        {
            if (LoadXMLAsDOM())
            {
                //  navigate the node
                XmlNode node = Common.SelectNodeByDOM(m_doc, null, "TelveTorReport/Verifications", true);
                if (node != null)
                {
                    Common.SelectNodeByDOM(m_doc, node, "Label", true).InnerText = strLabel;
                    Common.SelectNodeByDOM(m_doc, node, "TextForTable", true).InnerText = strTextForTable;
                    XmlNode resultNode = Common.SelectNodeByDOM(m_doc, node, "HasMessages", true);
                    // This call passes false as its last argument, unlike the calls above. A null
                    // result leads to HasMessages "false".
                    XmlNode messageNode = Common.SelectNodeByDOM(m_doc, null, "TelveTorReport/Verifications/Verification", false);
                    if (messageNode != null && Common.StringCompare(messageNode.InnerText, string.Empty, true) != 0)
                    {
                        resultNode.InnerText = "true";
                        return;
                    }
                    resultNode.InnerText = "false";
                }
            }
        }

        /// <summary>
        /// Uses the same severity mapping as the switch in AddMessage, counter increments included,
        /// for the DOM path. For example, EWarning returns the path built for \images\warn.gif and
        /// raises m_iNumWarnings by one.
        /// </summary>
        private string BuildImageRelativePath(EType a_dwType)
        {
            string strRelativePath = string.Empty;
            if (a_dwType == EType.EInformation)
                strRelativePath = Common.RelativeToRootDirectory(m_strImagePath, @"\images\tick.gif");
            else
                if (a_dwType == EType.EWarning)
                {
                    strRelativePath = Common.RelativeToRootDirectory(m_strImagePath, @"\images\warn.gif");
                    ++m_iNumWarnings;
                }
                else
                {
                    strRelativePath = Common.RelativeToRootDirectory(m_strImagePath, @"\images\error.gif");
                    ++m_iNumErrors;
                }
            return strRelativePath;
        }

        /// <summary>
        /// Writes one Verification element to the open writer, or hands the message to
        /// InsertMessage when no open writer exists.
        /// </summary>
        public void AddMessage(EType eType, string strDescription, string strComment)
        {
            // Once Initialize has closed the writer, the row is added through the document instead.
            if (xmlWriter == null || xmlWriter.WriteState == WriteState.Closed)
            {
                InsertMessage(eType, strDescription, strComment);
                return;
            }

            // Rows are numbered from 1 on this path: the first streamed message gets MessageRow 1.
            ++m_iNumMessages;

            xmlWriter.WriteStartElement("Verification");
            xmlWriter.WriteAttributeString("MessageRow", Convert.ToString(m_iNumMessages));
            xmlWriter.WriteStartElement("Label");
            xmlWriter.WriteString(strDescription);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("TextForTable");
            xmlWriter.WriteString("");
            xmlWriter.WriteEndElement();

            string strRelativeImagePath = String.Empty;
            switch (eType)
            {
                case EType.EInformation:
                    strRelativeImagePath = Common.RelativeToRootDirectory(m_strImagePath, "\\images\\tick.gif");
                    break;
                case EType.EWarning:
                    strRelativeImagePath = Common.RelativeToRootDirectory(m_strImagePath, "\\images\\warn.gif");
                    ++m_iNumWarnings;
                    break;
                default:
                    strRelativeImagePath = Common.RelativeToRootDirectory(m_strImagePath, "\\images\\error.gif");
                    ++m_iNumErrors;
                    break;
            }

            xmlWriter.WriteStartElement("ImageSource");
            xmlWriter.WriteString(strRelativeImagePath);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("Details");
            xmlWriter.WriteStartElement("Label");
            xmlWriter.WriteString("Comment");
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("TextForTable");
            xmlWriter.WriteString(strComment);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("ImageSource");
            xmlWriter.WriteString(strRelativeImagePath);
            xmlWriter.WriteEndElement();
            // These two closes end Details and then Verification, which leaves the writer at the
            // same nesting level as before the call.
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Appends a Verification entry to the loaded document and saves the whole document to the
        /// report file on every call. If loading fails or the Verifications node is not returned,
        /// nothing is written and no counter changes.
        /// </summary>
        public void InsertMessage(EType eType, string strDescription, string strComment)
        {
            if (LoadXMLAsDOM())
            {
                string strRelativeImagePath;
                XmlNode node = Common.SelectNodeByDOM(m_doc, null, "TelveTorReport/Verifications", true);
                if (node != null)
                {
                    // The running message number is the count of Verification elements already
                    // under the Verifications node.
                    if (Common.StringCompare(node.InnerText, string.Empty, true) != 0)
                        m_iNumMessages = node.SelectNodes("Verification").Count;
                    else
                        m_iNumMessages = 0;

                    // MessageRow here is the count before the new entry, so it starts at 0. With
                    // two entries present, the new one gets 2 and MessageCount then returns 3.
                    XmlNode newNode = Common.AddNodeByDOM(m_doc, node, "Verification");
                    Common.UpdateNodeByDOM(m_doc, newNode, "MessageRow", m_iNumMessages.ToString());
                    Common.AddNodeByDOM(m_doc, newNode, "Label").InnerText = strDescription;
                    Common.AddNodeByDOM(m_doc, newNode, "TextForTable").InnerText = "";
                    // Called only after the node exists, so the warning or error counter grows
                    // only when an entry is actually added.
                    strRelativeImagePath = BuildImageRelativePath(eType);
                    XmlNode imageNode = Common.AddNodeByDOM(m_doc, newNode, "ImageSource");
                    imageNode.InnerText = strRelativeImagePath;
                    XmlNode detailsNode = Common.AddNodeByDOM(m_doc, newNode, "Details");
                    imageNode.InnerText = strRelativeImagePath;
                    Common.AddNodeByDOM(m_doc, detailsNode, "Label").InnerText = "Comment";
                    Common.AddNodeByDOM(m_doc, detailsNode, "TextForTable").InnerText = strComment;
                    Common.AddNodeByDOM(m_doc, detailsNode, "ImageSource").InnerText = strRelativeImagePath;
                    // Save rewrites the full file from memory, including any changes AddDetailItem
                    // made earlier.
                    m_doc.Save(m_strFileName);
                }
            }
        }

        public int MessageCount
        {
            get
            {
                // This reports one more than the counter. After three AddMessage calls it returns
                // 4. InsertMessage resets the counter to the number of Verification entries already
                // present, or to 0, so it may differ from the number of entries actually written.
                return m_iNumMessages + 1;
            }
        }

        /// <summary>
        /// Counts only what this instance added since it was constructed, not entries already in
        /// the file.
        /// </summary>
        public int NumErrors
        {
            get
            {
                return m_iNumErrors;
            }
        }

        public int NumWarnings
        {
            get
            {
                return m_iNumWarnings;
            }
        }

        /// <summary>
        /// Returns the same value as the public m_strFileName field, which callers can also change
        /// directly. A change redirects later writes and saves.
        /// </summary>
        public string FileName
        {
            get
            {
                return m_strFileName;
            }
        }
    }
}
