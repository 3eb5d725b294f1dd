/*
 * Builds an XML message report on disk in two stages. Initialize writes a fresh file holding
 * processing instructions, a culture-dependent stylesheet reference and an empty root element,
 * then closes its writer. AddMessage writes a row directly only while that writer is open;
 * otherwise it hands off to InsertMessage. InsertMessage loads the file once into a cached
 * XmlDocument through CheckTextWriter, appends an item node and saves the whole document back
 * after every row. Warning, error and message counters live in fields and are read through the
 * properties.
 */
using System;
using System.Text;
using IsUtils;

namespace IsUtils
{
    /// <summary>
    /// One instance tracks one report file: m_strFileName is written by Initialize and later reread
    /// and overwritten by InsertMessage.
    /// </summary>
    public class ReportXmlGenerator
    {
        #region Constants
        private const string CLASS_NAME = "ReportXmlGenerator";
        #endregion

        #region Fields
        /// <summary>
        /// Used only by Initialize and the direct branch of AddMessage. Initialize always closes
        /// it, so after that call it is non-null but in the Closed state.
        /// </summary>
        private System.Xml.XmlTextWriter m_TextWriter;
        /// <summary>
        /// Parsed copy of the report file, loaded on first need by CheckTextWriter and saved back
        /// by InsertMessage. Null means it has not been loaded yet or the last load failed.
        /// </summary>
        private System.Xml.XmlDocument m_XmlDocument;
        private string m_strErrorImagePath;
        public string m_strFileName;
        /// <summary>
        /// Incremented once per warning row by either AddMessage branch and never reset, not even
        /// by Initialize.
        /// </summary>
        private int m_iWarningCount;
        private int m_iErrorCount;
        /// <summary>
        /// AddMessage's writer branch increments this before use, while InsertMessage overwrites it
        /// with a count read from the document.
        /// </summary>
        private int m_iMessageCount;
        #endregion

        #region CTOR and DTOR
        /// <summary>
        /// Only stores the two paths; no file is touched until Initialize or a message call.
        /// </summary>
        public ReportXmlGenerator(string strFileName, string imagePath)
        {
            m_strErrorImagePath = imagePath;
            m_strFileName = strFileName;
        }
        #endregion

        #region Public Method
        //Init XML File
        public void Initialize()
        {
            try
            {
                // A writer left from an earlier call means a document may already be cached. Its
                // count and event-name nodes are blanked in memory only, and stay unsaved until
                // InsertMessage saves.
                if (m_TextWriter != null)
                    InsertCounts(string.Empty, string.Empty);
                // Creating the writer creates or truncates the file, discarding any earlier rows.
                m_TextWriter = new System.Xml.XmlTextWriter(m_strFileName, System.Text.Encoding.UTF8);

                m_TextWriter.Formatting = System.Xml.Formatting.Indented;
                m_TextWriter.Indentation = 4;
                m_TextWriter.WriteProcessingInstruction(ResourceStrings.GetMessage(29920), ResourceStrings.GetMessage(30029));

                string strDir = IsPathUtils.ExtractDirName(m_strFileName);
                string strStyleSheet = ResourceStrings.GetMessage(20288);

                System.Globalization.CultureInfo cultureinfo = System.Threading.Thread.CurrentThread.CurrentCulture;
                // This is a case-insensitive compare on the Windows three-letter language name.
                // "enu" and one resource-supplied code each add their own part, and other cultures
                // add none.
                if (String.Compare(cultureinfo.ThreeLetterWindowsLanguageName, "enu", true) == 0)
                    strStyleSheet += ResourceStrings.GetMessage(30442);
                else if (String.Compare(cultureinfo.ThreeLetterWindowsLanguageName, ResourceStrings.GetMessage(30446), true) == 0)
                    strStyleSheet += ResourceStrings.GetMessage(30433);
                // The common tail is always appended, so the name is the base, then the optional
                // language part, then the tail.
                strStyleSheet += ResourceStrings.GetMessage(30437);

                // The stylesheet is expected next to the report: its path is built from the report
                // file's directory.
                string strStyleSheetInstruction = String.Format(ResourceStrings.GetMessage(30473), IsPathUtils.AppendPath(strDir, strStyleSheet));

                m_TextWriter.WriteProcessingInstruction(ResourceStrings.GetMessage(30458), strStyleSheetInstruction);
                // The root is closed at once, leaving an empty element that InsertMessage fills
                // later.
                m_TextWriter.WriteStartElement(ResourceStrings.GetMessage(20288));
                m_TextWriter.WriteEndElement();
                m_TextWriter.Flush();
                m_TextWriter.Close();
            }
            catch (System.Xml.XmlException e)
            {
                ErrorHandlerApp.WriteErrorLog(e, 5, ResourceStrings.GetMessage(30484));
            }
            catch (ArgumentException e)
            {
                ErrorHandlerApp.WriteErrorLog(e, 10, ResourceStrings.GetMessage(30484));
            }
            catch (UnauthorizedAccessException e)
            {
                ErrorHandlerApp.WriteErrorLog(e, 15, ResourceStrings.GetMessage(30484));
            }
            catch (System.IO.DirectoryNotFoundException e)
            {
                // C# requires this handler before its base IOException. None of these handlers
                // rethrows, so a failed Initialize only shows up in the error log.
                ErrorHandlerApp.WriteErrorLog(e, 20, ResourceStrings.GetMessage(30484));
            }
            catch (System.IO.IOException e)
            {
                ErrorHandlerApp.WriteErrorLog(e, 25, ResourceStrings.GetMessage(30484));
            }
            catch (System.Exception e)
            {
                ErrorHandlerApp.WriteErrorLog(e, 30, ResourceStrings.GetMessage(30484));
            }
            finally
            {
                // The repeated Close releases the file even when a write throws partway.
                if (m_TextWriter != null)
                    m_TextWriter.Close();
            }
        }
        //End of initialize XML file

        private bool CheckTextWriter()
        {
            // Despite its name, this loads the document rather than checking the writer. The file
            // is read only while nothing is cached, and later calls reuse the in-memory copy.
            if (m_XmlDocument == null)
            {
                try
                {
                    m_XmlDocument = IsXMLUtils.NewXmlDocument();
                    using System.IO.StreamReader streamreader = IsStreamUtils.OpenText(this.m_strFileName);
                    string strXML = IsXMLUtils.LoadXml_ReadToEnd(streamreader);
                    IsXMLUtils.LoadXml(m_XmlDocument, strXML);
                    IsStreamUtils.Close(streamreader);
                }
                catch (System.Xml.XmlException e)
                {
                    ErrorHandlerApp.WriteErrorLog(e, 35, ResourceStrings.GetMessage(30679));
                    // Resetting to null makes the method return false and lets the next call try
                    // loading again.
                    m_XmlDocument = null;
                }
                catch (System.Exception e)
                {
                    ErrorHandlerApp.WriteErrorLog(e, 40, ResourceStrings.GetMessage(30679));
                    m_XmlDocument = null;
                }
            }
            return (m_XmlDocument != null);
        }

        /// <summary>
        /// Sets the summary node's warning and error children to the given strings and picks an
        /// event-name text. Nothing is saved here.
        /// </summary>
        private void InsertCounts(string strWarning, string strError)
        {
            if (CheckTextWriter() == false) return;

            System.Xml.XmlNode node = IsXMLUtils.GetNode(m_XmlDocument, null, ResourceStrings.GetMessage(30714), true);
            if (node != null)
            {
                IsXMLUtils.SetNodeText(IsXMLUtils.GetNode(m_XmlDocument, node, ResourceStrings.GetMessage(28685), true), strWarning);
                IsXMLUtils.SetNodeText(IsXMLUtils.GetNode(m_XmlDocument, node, ResourceStrings.GetMessage(28762), true), strError);

                System.Xml.XmlNode node_event_name = IsXMLUtils.GetNode(m_XmlDocument, node, ResourceStrings.GetMessage(28770), true);
                System.Xml.XmlNode node_event = IsXMLUtils.GetNode(m_XmlDocument, null, ResourceStrings.GetMessage(28754), false);

                // If the events node exists and has at least one child, the first text is used.
                // Otherwise, including when that node is absent, the second text is used.
                if (node_event != null && node_event.HasChildNodes)
                {
                    IsXMLUtils.SetNodeText(node_event_name, ResourceStrings.GetMessage(28785));
                    return;
                }
                IsXMLUtils.SetNodeText(node_event_name, ResourceStrings.GetMessage(28898));
            }
        }

        /// <summary>
        /// Maps the type to an image file under m_strErrorImagePath and, as a side effect, bumps
        /// the warning or error counter. Any value other than EInformation or EWarning, including
        /// an undefined cast integer, counts as an error.
        /// </summary>
        private String GetErrorImagePath(ReportXmlGenerator.EType eType)
        {
            string strPath = string.Empty;
            if (eType == ReportXmlGenerator.EType.EInformation)
            {
                strPath = IsPathUtils.AppendPath(m_strErrorImagePath, ResourceStrings.GetMessage(29092));
            }
            else if (eType == ReportXmlGenerator.EType.EWarning)
            {
                strPath = IsPathUtils.AppendPath(m_strErrorImagePath, ResourceStrings.GetMessage(29396));
                m_iWarningCount++;
            }
            else
            {
                strPath = IsPathUtils.AppendPath(m_strErrorImagePath, ResourceStrings.GetMessage(29496));
                m_iErrorCount++;
            }
            return strPath;
        }

        //Write a message row to the report file
        public void AddMessage(ReportXmlGenerator.EType eType, string strDescription, string strComment)
        {
            // Once Initialize has closed the writer, the row is added through the document instead.
            if (m_TextWriter == null || m_TextWriter.WriteState == System.Xml.WriteState.Closed)
            {
                // This branch also covers the case where Initialize never ran, since the writer is
                // then null.
                InsertMessage(eType, strDescription, strComment);
                return;
            }

            // Incremented first, so the first row written here gets number 1.
            this.m_iMessageCount++;

            m_TextWriter.WriteStartElement(ResourceStrings.GetMessage(30931));
            m_TextWriter.WriteAttributeString(ResourceStrings.GetMessage(30955), IsStringUtils.IntToStr(this.m_iMessageCount));

            //Description
            m_TextWriter.WriteStartElement(ResourceStrings.GetMessage(31179));
            m_TextWriter.WriteString(strDescription);
            m_TextWriter.WriteEndElement();

            m_TextWriter.WriteStartElement(ResourceStrings.GetMessage(31169));
            // The empty element gives the row the same shape as the one InsertMessage builds.
            m_TextWriter.WriteString("");
            m_TextWriter.WriteEndElement();

            //ErrorImage
            string strErrorImagePath = string.Empty;
            // Same mapping and counting as GetErrorImagePath, but with this branch's own resource
            // ids for the file names.
            if (eType == ReportXmlGenerator.EType.EInformation)
            {
                strErrorImagePath = IsPathUtils.AppendPath(m_strErrorImagePath, ResourceStrings.GetMessage(31197));
            }
            else if (eType == ReportXmlGenerator.EType.EWarning)
            {
                strErrorImagePath = IsPathUtils.AppendPath(m_strErrorImagePath, ResourceStrings.GetMessage(31221));
                m_iWarningCount++;
            }
            else
            {
                strErrorImagePath = IsPathUtils.AppendPath(m_strErrorImagePath, ResourceStrings.GetMessage(31233));
                m_iErrorCount++;
            }

            m_TextWriter.WriteStartElement(ResourceStrings.GetMessage(31259));
            m_TextWriter.WriteString(strErrorImagePath);
            m_TextWriter.WriteEndElement();

            //Comment
            m_TextWriter.WriteStartElement(ResourceStrings.GetMessage(26550));
            // The comment element repeats the row layout: a fixed label, the caller's comment and
            // the same image path.
            m_TextWriter.WriteStartElement(ResourceStrings.GetMessage(31179));
            m_TextWriter.WriteString(ResourceStrings.GetMessage(31273));
            m_TextWriter.WriteEndElement();
            m_TextWriter.WriteStartElement(ResourceStrings.GetMessage(31169));
            m_TextWriter.WriteString(strComment);
            m_TextWriter.WriteEndElement();
            m_TextWriter.WriteStartElement(ResourceStrings.GetMessage(31259));
            m_TextWriter.WriteString(strErrorImagePath);
            m_TextWriter.WriteEndElement();
            // This closes the comment element, and the following WriteEndElement closes the row.
            m_TextWriter.WriteEndElement();
            //End of Comment

            m_TextWriter.WriteEndElement();
        }

        /// <summary>
        /// Appends one row to the cached document and rewrites the whole file on every call. It
        /// does nothing when loading fails or the list node is null.
        /// </summary>
        public void InsertMessage(ReportXmlGenerator.EType eType, string strDescription, string strComment)
        {
            if (CheckTextWriter() == false) return;

            string strErrorImagePath = string.Empty;
            System.Xml.XmlNode node = IsXMLUtils.GetNode(m_XmlDocument, null, ResourceStrings.GetMessage(24588), true);
            if (node != null)
            {
                // The number comes from the document: the child count of the node GetChildNode
                // returns, or 0 for an empty list.
                if (node.HasChildNodes)
                    this.m_iMessageCount = IsXMLUtils.GetChildNodeCount(IsXMLUtils.GetChildNode(node));
                else
                    this.m_iMessageCount = 0;
                System.Xml.XmlNode newItemNode = IsXMLUtils.NewChildNode(m_XmlDocument, node, ResourceStrings.GetMessage(24980));

                // No increment happens first, so the first row in an empty list is numbered 0.
                IsXMLUtils.SetNodeAttribute(m_XmlDocument, newItemNode, ResourceStrings.GetMessage(27128), this.m_iMessageCount.ToString());

                //Description
                IsXMLUtils.SetNodeText(IsXMLUtils.NewChildNode(m_XmlDocument, newItemNode, ResourceStrings.GetMessage(27161)), strDescription);
                IsXMLUtils.SetNodeText(IsXMLUtils.NewChildNode(m_XmlDocument, newItemNode, ResourceStrings.GetMessage(27249)), "");

                //get the image path
                strErrorImagePath = GetErrorImagePath(eType);

                System.Xml.XmlNode imageNode = IsXMLUtils.NewChildNode(m_XmlDocument, newItemNode, ResourceStrings.GetMessage(27305));
                IsXMLUtils.SetNodeText(imageNode, strErrorImagePath);
                System.Xml.XmlNode commentNode = IsXMLUtils.NewChildNode(m_XmlDocument, newItemNode, ResourceStrings.GetMessage(27310));
                IsXMLUtils.SetNodeText(imageNode, strErrorImagePath);

                //Comment
                IsXMLUtils.SetNodeText(IsXMLUtils.NewChildNode(m_XmlDocument, commentNode, ResourceStrings.GetMessage(27161)), ResourceStrings.GetMessage(27281));
                IsXMLUtils.SetNodeText(IsXMLUtils.NewChildNode(m_XmlDocument, commentNode, ResourceStrings.GetMessage(27249)), strComment);
                IsXMLUtils.SetNodeText(IsXMLUtils.NewChildNode(m_XmlDocument, commentNode, ResourceStrings.GetMessage(27305)), strErrorImagePath);
                // Save writes the full in-memory copy, including any InsertCounts edits not yet
                // saved.
                m_XmlDocument.Save(m_strFileName);
            }
        }

        #endregion

        #region Accessors and Mutators

        /// <summary>
        /// Reports one more than the stored counter. For example, after InsertMessage stored 3,
        /// this returns 4.
        /// </summary>
        public int MessageCount
        {
            get
            {
                return this.m_iMessageCount + 1;
            }

        }
        /// <summary>
        /// Counts only rows added through this instance, not rows already present in a loaded file.
        /// </summary>
        public int NumErrors
        {
            get
            {
                return this.m_iErrorCount;
            }

        }

        public int NumWarnings
        {
            get
            {
                return this.m_iWarningCount;
            }

        }
        /// <summary>
        /// Same value as the public m_strFileName field, which callers can also change directly.
        /// </summary>
        public String FileName
        {
            get
            {
                return this.m_strFileName;
            }
        }

        #endregion

        #region Declarations

        /// <summary>
        /// Only EInformation and EWarning are tested by name; every other value takes the error
        /// path.
        /// </summary>
        public enum EType
        {
            EInformation = 0,
            EWarning = 1,
            EError = 2

        };

        #endregion
    }
}
