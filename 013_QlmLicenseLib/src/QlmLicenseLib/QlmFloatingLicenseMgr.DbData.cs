/*
 * Reads and updates an XML license database on disk that is shared by several profile folders.
 * Each writer loads the document through ConfigDocumentLoader inside a using block that keeps a
 * FileLock for the database key and profile folder. It then sets attribute values on a node found
 * by an XPath expression, creating the attribute, or in some methods a new element, when it is
 * missing. Finally it writes the document back with BackupCreator.Save before the lock is
 * disposed. GetDbDataEx1 does the reverse without taking the lock: it reads database path, key,
 * computer and version values from one node into out parameters and reports failures through a
 * boolean and a message.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Security.Cryptography;

namespace QlmLicenseLib
{
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {

        /// <summary>
        /// Sets one attribute on the node at sectionPath, or adds a new element when the path
        /// matches nothing. It returns true whenever no exception escapes. A null document is
        /// turned into a thrown exception, so the outer catch logs it and rethrows it.
        /// </summary>
        private bool WriteLicenseAttribute(string profileFolderID, string sectionPath, string attributeName, string attributeValue)
        {
            try
            {
                // Load, change and save all run inside this block, so the lock object is disposed
                // only after the file has been written.
                using (new FileLock(databaseKey, profileFolderID))
                {
                    XmlDocument dbDoc = ConfigDocumentLoader.Load(this);
                    if (dbDoc == null) throw ExceptionFactory4.Create(StringTable.GetString(37492));

                    XmlNode sectionNode = dbDoc.SelectSingleNode(sectionPath);
                    if (sectionNode != null)
                    {
                        XmlAttribute att = null;
                        // If the attribute indexer throws, the catch falls back to creating and
                        // appending the attribute, so both paths end with an attribute ready to
                        // receive the value.
                        try
                        {
                            att = sectionNode.Attributes[attributeName];
                            if (att == null)
                            {
                                att = dbDoc.CreateAttribute(attributeName);
                                sectionNode.Attributes.Append(att);
                            }
                        }
                        catch
                        {
                            att = dbDoc.CreateAttribute(attributeName);
                            sectionNode.Attributes.Append(att);
                        }

                        if (att != null)
                        {
                            att.InnerText = attributeValue;
                        }

                    }
                    else
                    {
                        XmlNode node = dbDoc.DocumentElement;
                        // The element name is the decoded sectionPath, not the raw XPath, and it
                        // is appended directly under the document element with the single
                        // attribute already set.
                        XmlElement el = dbDoc.CreateElement(ArgumentDecoder.Decode(sectionPath));

                        XmlAttribute att = dbDoc.CreateAttribute(attributeName);
                        att.InnerText = attributeValue;
                        el.Attributes.Append(att);

                        if (node != null)
                        {
                            node.AppendChild(el);
                        }
                    }

                    // Saving happens in both branches, so the file is rewritten even when only a
                    // new element was appended.
                    BackupCreator.Save(dbDoc, dbPath);
                }
            }
            catch (Exception ex)
            {
                Logger3.Write(1, 45, StringTable.GetString(37430), ExceptionFormatter.GetMessageEx(ex));
                throw;
            }

            return true;
        }

        /// <summary>
        /// Applies a batch of key, attribute name and value triples in one lock and one save. For
        /// each entry, Key is the section XPath, Value is the attribute name and Label is the text
        /// to store.
        /// </summary>
        private bool WriteLicenseEntries(string profileFolderID, List<LockEntry> pairs)
        {
            XmlNode sectionNode = default;
            string emptyPath = default;
            try
            {
                using (new FileLock(databaseKey, profileFolderID))
                {
                    XmlDocument dbDoc = ConfigDocumentLoader.Load(this);

                    sectionNode = null;
                    emptyPath = string.Empty;

                    foreach (LockEntry pair in pairs)
                    {
                        // An entry whose Key is an empty string skips the lookup and reuses the
                        // node from the previous entry. For example, entries ("/a", "x", "1") and
                        // ("", "y", "2") both write to /a. On the first entry sectionNode is still
                        // null, so an empty Key goes to the element-creating branch.
                        if (string.Compare(pair.Key, emptyPath) != 0)
                        {
                            sectionNode = dbDoc.SelectSingleNode(pair.Key);
                        }

                        if (sectionNode != null)
                        {
                            XmlAttribute att = null;
                            try
                            {
                                att = sectionNode.Attributes[pair.Value];
                                if (att == null)
                                {
                                    att = dbDoc.CreateAttribute(pair.Value);
                                    sectionNode.Attributes.Append(att);
                                }
                            }
                            catch
                            {
                                att = dbDoc.CreateAttribute(pair.Value);
                                sectionNode.Attributes.Append(att);
                            }

                            if (att != null)
                            {
                                att.InnerText = pair.Label;
                            }
                        }
                        else
                        {
                            // The newly created element is not stored in sectionNode, so a
                            // following empty-Key entry does not write to it.
                            XmlNode node = dbDoc.DocumentElement;
                            XmlElement el = dbDoc.CreateElement(ArgumentDecoder.Decode(pair.Key));

                            XmlAttribute att = dbDoc.CreateAttribute(pair.Value);
                            att.InnerText = pair.Label;
                            el.Attributes.Append(att);

                            if (node != null)
                            {
                                node.AppendChild(el);
                            }
                        }

                    }

                    // A single save after the loop means an exception on any entry leaves the file
                    // untouched, because the edits exist only in memory.
                    BackupCreator.Save(dbDoc, dbPath);
                }
            }
            catch (Exception ex)
            {
                Logger3.Write(1, 50, StringTable.GetString(39556), ExceptionFormatter.GetMessageEx(ex));
                throw;
            }

            return true;
        }

        /// <summary>
        /// Writes every FirstText/SecondText pair as an attribute name and value on one existing
        /// node. If sectionPath matches nothing, nothing is created or saved and the method still
        /// returns true.
        /// </summary>
        private bool UpdateAttributeValues(string profileFolderID, string sectionPath, List<EntryMapping> mappings)
        {
            try
            {
                using (new FileLock(databaseKey, profileFolderID))
                {
                    XmlDocument dbDoc = ConfigDocumentLoader.Load(this);

                    XmlNode sectionNode = dbDoc.SelectSingleNode(sectionPath);
                    if (sectionNode != null)
                    {
                        foreach (EntryMapping mapping in mappings)
                        {
                            XmlAttribute att = null;
                            try
                            {
                                att = sectionNode.Attributes[mapping.FirstText];
                                if (att == null)
                                {
                                    att = dbDoc.CreateAttribute(mapping.FirstText);
                                    sectionNode.Attributes.Append(att);
                                }
                            }
                            catch
                            {
                                att = dbDoc.CreateAttribute(mapping.FirstText);
                                sectionNode.Attributes.Append(att);
                            }

                            if (att != null)
                            {
                                att.InnerText = mapping.SecondText;
                            }
                        }

                        // The save sits inside the found-node branch, so the file is rewritten
                        // only when the section existed.
                        BackupCreator.Save(dbDoc, dbPath);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger3.Write(1, 55, StringTable.GetString(40338), ExceptionFormatter.GetMessageEx(ex));
                throw;
            }

            return true;
        }

        /// <summary>
        /// Finds the first node in the list whose identifier attribute equals profileFolderID,
        /// ignoring case, and writes every mapping onto it as attribute name and value. When no
        /// node matches, the file is not saved and the method still returns true.
        /// </summary>
        private bool ApplyEntryAttributes(string profileFolderID, List<EntryMapping> mappings)
        {
            try
            {
                using (new FileLock(databaseKey, profileFolderID))
                {
                    XmlDocument dbDoc = ConfigDocumentLoader.Load(this);

                    XmlNodeList list = dbDoc.SelectNodes(StringTable.GetString(40184));
                    foreach (XmlNode profileFolderNode in list)
                    {
                        if (profileFolderNode != null)
                        {
                            XmlAttribute idAtt = profileFolderNode.Attributes[StringTable.GetString(40130)];
                            // The comparison passes true for ignoreCase, so IDs differing only in
                            // letter case count as the same profile folder.
                            if (string.Compare(profileFolderID, idAtt.InnerText, true) == 0)
                            {
                                foreach (EntryMapping mapping in mappings)
                                {
                                    XmlAttribute att = null;
                                    try
                                    {
                                        att = profileFolderNode.Attributes[mapping.FirstText];
                                        if (att == null)
                                        {
                                            att = dbDoc.CreateAttribute(mapping.FirstText);
                                            profileFolderNode.Attributes.Append(att);
                                        }
                                    }
                                    catch
                                    {
                                        att = dbDoc.CreateAttribute(mapping.FirstText);
                                        profileFolderNode.Attributes.Append(att);
                                    }

                                    if (att != null)
                                    {
                                        att.InnerText = mapping.SecondText;
                                    }
                                }

                                BackupCreator.Save(dbDoc, dbPath);
                                // Only the first matching node is updated and saved, and the loop
                                // stops after it.
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger3.Write(1, 95, StringTable.GetString(40073), ExceptionFormatter.GetMessageEx(ex));
                throw;
            }

            return true;
        }

        /// <summary>
        /// Calls the extended reader and drops the version numbers it returns.
        /// </summary>
        public override bool GetDbData(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out string errorMessage)
        {
            int majorVersion, minorVersion;
            return GetDbDataEx1(out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey, out computerID, out majorVersion, out minorVersion, out errorMessage);
        }

        /// <summary>
        /// Returns true only when the database file exists, loads, contains the expected node, and
        /// every value on that node is read without an exception. Outputs start as empty strings
        /// and -1 versions, so callers see those defaults on every false return.
        /// </summary>
        public override bool GetDbDataEx1(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out int majorVersion, out int minorVersion, out string errorMessage)
        {
            bool isValid = false;

            errorMessage = string.Empty;
            try
            {
                dbPathInDb = string.Empty;
                dbDecryptedPathInDb = string.Empty;

                activationKey = string.Empty;
                computerKey = string.Empty;
                computerID = string.Empty;
                majorVersion = minorVersion = -1;

                // The early returns leave errorMessage set and skip logging. Only exceptions are
                // logged.
                if (string.IsNullOrEmpty(dbPath))
                {
                    errorMessage = QlmLicenseLibResStrings.GetString_InvalidParameter();
                    return false;
                }

                if (!System.IO.File.Exists(dbPath))
                {
                    errorMessage = MessageFormatter2.Format(QlmLicenseLibResStrings.GetString_InvalidParameter(), dbPath);
                    return false;
                }

                XmlDocument dbDoc = ConfigDocumentLoader.Load(this);
                if (dbDoc == null)
                {
                    errorMessage = MessageFormatter2.Format(DbFileReadOnlyText.Get(), dbPath);
                    return false;
                }

                // If this node is absent, the method returns false with an empty errorMessage.
                XmlNode node = dbDoc.SelectSingleNode(StringTable.GetString(40456));
                if (node != null)
                {
                    try
                    {
                        dbDecryptedPathInDb = XmlValueReader2.ReadString(this, node, StringTable.GetString(33040));
                        dbPathInDb = XmlValueReader2.ReadString(this, node, StringTable.GetString(33032));
                        if (!string.IsNullOrEmpty(dbPathInDb))
                        {
                            // The stored database path is converted to a path relative to the
                            // current dbPath before it is returned.
                            dbPathInDb = QlmFileSys.GetRelativePath(this, dbPathInDb, dbPath);
                        }

                        activationKey = XmlValueReader2.ReadString(this, node, StringTable.GetString(33265));
                        computerKey = XmlValueReader2.ReadString(this, node, StringTable.GetString(33262));
                        computerID = XmlValueReader2.ReadString(this, node, StringTable.GetString(33221));
                        // Both version reads use -1 as the fallback, matching the initial values
                        // set above.
                        majorVersion = XmlIntValueReader.ReadInt(this, node, StringTable.GetString(33242), -1);
                        minorVersion = XmlIntValueReader.ReadInt(this, node, StringTable.GetString(33251), -1);
                        isValid = true;
                    }
                    catch (Exception ex)
                    {
                        // A failure while reading values is logged and reported through
                        // errorMessage instead of being thrown. Values already read before the
                        // failure stay in their out parameters.
                        errorMessage = MessageFormatter4.FormatEx(QlmLicenseLibResStrings.GetString_ExceptionWhileTryingToDecodeDbFile(), dbPath, ExceptionFormatter.GetMessageEx(ex));
                        Logger3.Write(1, 60, StringTable.GetString(33190), errorMessage);
                    }
                }

            }
            catch (Exception ex)
            {
                // Unlike the inner catch, this one logs and then rethrows, so callers must handle
                // exceptions from loading or from the file checks.
                errorMessage = MessageFormatter4.FormatEx(QlmLicenseLibResStrings.GetString_ExceptionWhileReadingDbFile(), dbPath, ExceptionFormatter.GetMessageEx(ex));
                Logger3.Write(1, 5, StringTable.GetString(33190), errorMessage);
                throw;
            }
            return isValid;
        }
    }
}
