/*
 * Reads and writes attributes in an XML license database stored at dbPath, and reads its settings
 * back out. Each writer loads the document, finds or creates the target element, sets attribute
 * values, and saves the whole document back to dbPath. All writers do this inside a StoreHandle
 * built from dbDigest and the product name, and on any exception they log and rethrow, so their
 * true result only means no exception occurred. GetDbDataEx1 is the reader: it reports problems
 * through errorMessage and a false result, and rethrows only unexpected failures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        /// <summary>
        /// Prefers a backup copy over the main file. The backup path is dbPath with a fixed suffix
        /// appended; if that file exists it overwrites dbPath before the document is read.
        /// Otherwise dbPath is opened directly.
        /// </summary>
        private XmlDocument LoadLicenseDocument2()
        {
            XmlDocument doc = null;
            string backupPath = dbPath + ResourceStringLookup.GetString(34884);
            if (File.Exists(backupPath))
            {
                //restore the license database from its backup copy
                File.Copy(backupPath, dbPath, true);
                doc = ReadLicenseDocument();
            }
            else
            {
                doc = OpenLicenseDocument(dbPath);
            }
            return doc;
        }

        /// <summary>
        /// Sets one attribute on the element that nodeName selects, creating the attribute or the
        /// element when absent, then saves.
        /// </summary>
        private bool SaveLicenseAttribute(string productName, string nodeName, string attributeName, string value)
        {
            try
            {
                // The read, the edit and the Save all happen inside this handle, which is disposed
                // after the save or after an exception.
                using (StoreHandle handle = new StoreHandle(dbDigest, productName))
                {
                    XmlDocument doc = ReadLicenseDocument(); //open license database
                    if (doc == null)
                    {
                        const string error = "Data Error";
                        throw new ArgumentException(error);
                    }

                    // nodeName is evaluated as an XPath expression against the document node. A
                    // plain name such as "Settings" therefore matches only a root element of that
                    // name.
                    XmlNode node = doc.SelectSingleNode(nodeName);

                    if (node != null)
                    {
                        XmlAttribute att = null;
                        try
                        {
                            // The indexer returns null for a missing attribute, and that case is
                            // handled by creating and appending the attribute. The catch below
                            // takes the same create-and-append step if the lookup throws.
                            att = node.Attributes[attributeName];
                            if (att == null)
                            {
                                att = doc.CreateAttribute(attributeName);
                                node.Attributes.Append(att);
                            }
                        }
                        catch
                        {
                            att = doc.CreateAttribute(attributeName);
                            node.Attributes.Append(att);
                        }

                        // After the try and catch, att is never null here, so the value is always
                        // written once a node was found.
                        if (att != null)
                        {
                            att.Value = value;
                        }
                    }
                    else
                    {
                        XmlNode root = doc.DocumentElement;
                        // The name is XML-encoded before the element is created, so "My Node"
                        // becomes "My_x0020_Node". A later SelectSingleNode with the raw name "My
                        // Node" will not find that element.
                        XmlElement element = doc.CreateElement(XmlConvert.EncodeName(nodeName));
                        XmlAttribute att = doc.CreateAttribute(attributeName);
                        att.Value = value;
                        element.Attributes.Append(att);
                        // If the document has no root element, the new element is never attached
                        // and the save writes the document without it.
                        if (root != null)
                        {
                            root.AppendChild(element);
                        }
                    }

                    // The whole document is written back to dbPath, and this happens whether an
                    // existing node was edited or a new one was added.
                    doc.Save(dbPath);
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.WriteVistaLogAppError(1, 45, "QlmManager::SetDbActivationKey", ExceptionDescriber.GetMessage(ex));
                throw;
            }
            return true;
        }

        /// <summary>
        /// Applies a batch of entries in a single load-and-save. Each entry's Name selects the
        /// element, its Value names the attribute, and its Description becomes the attribute value.
        /// </summary>
        private bool SyncLicenseNodes(string productName, List<LicenseLookup> entries)
        {
            try
            {
                using (StoreHandle handle = new StoreHandle(dbDigest, productName))
                {
                    XmlDocument doc = ReadLicenseDocument(); //open license database
                    XmlNode node = null;
                    foreach (LicenseLookup entry in entries)
                    {
                        if (string.Compare(entry.Name, string.Empty) != 0)
                        {
                            // Each matching entry either edits its existing element or gets a new
                            // element appended under the root. All changes reach disk together in
                            // the single Save after the loop.
                            node = doc.SelectSingleNode(entry.Name);
                        }

                        if (node != null)
                        {
                            XmlAttribute att = null;
                            try
                            {
                                att = node.Attributes[entry.Value];
                                if (att == null)
                                {
                                    att = doc.CreateAttribute(entry.Value);
                                    node.Attributes.Append(att);
                                }
                            }
                            catch
                            {
                                att = doc.CreateAttribute(entry.Value);
                                node.Attributes.Append(att);
                            }

                            if (att != null)
                            {
                                att.Value = entry.Description;
                            }
                        }
                        else
                        {
                            XmlNode root = doc.DocumentElement;
                            XmlElement element = doc.CreateElement(XmlConvert.EncodeName(entry.Name));
                            XmlAttribute att = doc.CreateAttribute(entry.Value);
                            att.Value = entry.Description;
                            element.Attributes.Append(att);
                            if (root != null)
                            {
                                root.AppendChild(element);
                            }
                        }
                    }
                    // One save covers every entry. An exception part-way through the loop leaves
                    // the file as it was, because nothing has been saved yet.
                    doc.Save(dbPath);
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.WriteVistaLogAppError(1, 50, ResourceStringLookup.GetString(34253), ExceptionDescriber.GetMessage(ex));
                throw;
            }
            return true;
        }

        /// <summary>
        /// Writes several Name/Value records as attributes on one element. Unlike
        /// SaveLicenseAttribute, it never creates the element.
        /// </summary>
        private bool UpdateLicenseAttributes(string productName, string nodeName, List<LicenseRecord> records)
        {
            try
            {
                using (StoreHandle handle = new StoreHandle(dbDigest, productName))
                {
                    XmlDocument doc = ReadLicenseDocument(); //open license database
                    XmlNode node = doc.SelectSingleNode(nodeName);
                    // When nodeName matches nothing, nothing is saved and the method still returns
                    // true. Callers cannot tell this from a successful update.
                    if (node != null)
                    {
                        foreach (LicenseRecord record in records)
                        {
                            XmlAttribute att = null;
                            try
                            {
                                att = node.Attributes[record.Name];
                                if (att == null)
                                {
                                    att = doc.CreateAttribute(record.Name);
                                    node.Attributes.Append(att);
                                }
                            }
                            catch
                            {
                                att = doc.CreateAttribute(record.Name);
                                node.Attributes.Append(att);
                            }

                            if (att != null)
                            {
                                att.Value = record.Value;
                            }
                        }
                        // The save sits inside the node check, so the file is rewritten only when
                        // the element exists.
                        doc.Save(dbPath);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.WriteVistaLogAppError(1, 55, ResourceStringLookup.GetString(33781), ExceptionDescriber.GetMessage(ex));
                throw;
            }
            return true;
        }

        /// <summary>
        /// Finds the first element in the selected set whose name attribute matches productName and
        /// writes the records onto it as attributes.
        /// </summary>
        private bool RefreshLicenseEntries(string productName, List<LicenseRecord> records)
        {
            try
            {
                using (StoreHandle handle = new StoreHandle(dbDigest, productName))
                {
                    XmlDocument doc = ReadLicenseDocument(); //open license database
                    // The XPath expression and the attribute name both come from
                    // ResourceStringLookup, so their text is not visible here.
                    XmlNodeList nodes = doc.SelectNodes(ResourceStringLookup.GetString(32939));
                    foreach (XmlNode node in nodes)
                    {
                        if (node != null)
                        {
                            XmlAttribute nameAtt = node.Attributes[ResourceStringLookup.GetString(32861)];
                            // The comparison ignores case, so "MyProduct" matches "myproduct".
                            if (string.Compare(productName, nameAtt.Value, true) == 0)
                            {
                                foreach (LicenseRecord record in records)
                                {
                                    XmlAttribute att = null;
                                    try
                                    {
                                        att = node.Attributes[record.Name];
                                        if (att == null)
                                        {
                                            att = doc.CreateAttribute(record.Name);
                                            node.Attributes.Append(att);
                                        }
                                    }
                                    catch
                                    {
                                        att = doc.CreateAttribute(record.Name);
                                        node.Attributes.Append(att);
                                    }

                                    if (att != null)
                                    {
                                        att.Value = record.Value;
                                    }
                                }
                                // Saving and breaking inside the match means only the first
                                // matching element is updated. If no element matches, the file is
                                // not saved and the method still returns true.
                                doc.Save(dbPath);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.WriteVistaLogAppError(1, 95, ResourceStringLookup.GetString(32856), ExceptionDescriber.GetMessage(ex));
                throw;
            }
            return true;
        }

        /// <summary>
        /// Get license activation key
        /// </summary>
        public override bool GetDbData(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey,
                                 out string computerKey, out string computerID, out string errorMessage)
        {
            // The two version numbers are requested from GetDbDataEx2 and then dropped, leaving
            // only the string outputs for callers of this overload.
            int majorVersion, minorVersion;
            return
            GetDbDataEx2(out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey, out computerID,
                         out majorVersion, out minorVersion, out errorMessage);
        }

        /// <summary>
        /// Get License activation key
        /// </summary>
        public override bool GetDbDataEx1(out string dbPathInDb, out string dbDecryptedPathInDb,
                                          out string activationKey,
                                          out string computerKey, out string computerID,
                                          out int majorVersion, out int minorVersion,
                                          out string errorMessage)
        {
            // result stays false unless every field was read from the Settings element. Callers
            // get false both on the error paths below and when that element is absent, in which
            // case errorMessage stays empty.
            bool result = false;
            errorMessage = string.Empty;
            try
            {
                // The out parameters are all assigned first so that every early return below hands
                // back empty strings and versions of -1 rather than unassigned values.
                dbPathInDb = string.Empty;
                dbDecryptedPathInDb = string.Empty;
                activationKey = string.Empty;
                computerKey = string.Empty;
                computerID = string.Empty;
                majorVersion = -1;
                minorVersion = -1;

                if (string.IsNullOrEmpty(dbPath))
                {
                    // A null or empty path returns the format string unfilled, while the
                    // missing-file case below fills in the path.
                    errorMessage = DataStringTable.DbMissingFileError;
                    return false;
                }

                if (!File.Exists(dbPath))
                {
                    errorMessage = string.Format(DataStringTable.DbMissingFileError, dbPath);
                    return false;
                }

                XmlDocument doc = ReadLicenseDocument(); //open license database

                if (doc == null)
                {
                    errorMessage = string.Format(DataStringTable.DocInvalidError, dbPath);
                    return false;
                }


                // All settings are read from a root element named Settings.
                XmlNode dbNode = doc.SelectSingleNode("Settings");
                if (dbNode != null)
                {
                    try
                    {
                        dbDecryptedPathInDb = GetNodeValue(dbNode, "DecryptedPath");
                        dbPathInDb = GetNodeValue(dbNode, "DatabasePath");

                        // Only a non-empty stored path is resolved, using dbPath as the reference.
                        // An empty stored path is returned as empty.
                        if (!string.IsNullOrEmpty(dbPathInDb))
                        {
                            dbPathInDb = ResolveDatabasePath(dbPathInDb, dbPath);
                        }

                        activationKey = GetNodeValue(dbNode, "ActivationKey");
                        computerKey = GetNodeValue(dbNode, "ProductKey");
                        computerID = GetNodeValue(dbNode, "ComputerID");
                        // Missing version values come back as the -1 default passed here, the same
                        // value set at the start.
                        majorVersion = GetNodeIntValue(dbNode, "DatabaseMajorVersion", -1);
                        minorVersion = GetNodeIntValue(dbNode, "DatabaseMinorVersion", -1);
                        result = true;
                    }
                    catch (Exception e)
                    {
                        errorMessage = string.Format(DataStringTable.ActivationKeyInvalidError, dbPath, ExceptionDescriber.GetMessage(e));
                        ErrorReporter.WriteVistaLogAppError(1, 60, "QlmManager2::GetDbData", errorMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(DataStringTable.DbReadError, dbPath, ExceptionDescriber.GetMessage(ex));
                ErrorReporter.WriteVistaLogAppError(1, 5, "QlmManager2::GetDbData", errorMessage);
                throw;
            }
            return result;
        }
    }
}
