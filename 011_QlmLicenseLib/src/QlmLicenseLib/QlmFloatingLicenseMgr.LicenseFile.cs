/*
 * Reads and writes the XML file behind the floating license store, whose path is kept in the
 * shared dbPath field. CreateFloatingLicenseFile builds and saves a fresh document and points
 * dbPath at it, which the loads and saves below then use. Each private update method runs under a
 * FileLock built from connectionKey and a caller key, loads the document through
 * LoadFloatingDocument, finds or creates a node, sets attributes, saves back to dbPath, and on any
 * exception logs and rethrows. GetDbData forwards to XmlMgr and drops its two version outputs.
 */
using System;
using System.IO;
using System.Xml;
using System.Data.OleDb;
using System.Collections.Generic;

namespace QlmLicenseLib
{
	/// <summary>
	/// Class to manage the QLM floating license database.
	/// </summary>
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        #region Properties
        #endregion

        #region Public Methods
		/// <summary>
		/// Builds a root element with one empty child and stores the encrypted path as a root
		/// attribute. It adds the activation key, computer key and computer ID attributes only when
		/// they are non-empty, then saves to file and returns the document.
		/// </summary>
		public XmlDocument CreateFloatingLicenseFile(string file)
		{            
            // Assigned before the save, so dbPath points at file even when Save throws.
            dbPath = file;
            XmlDocument xmlFile = new XmlDocument();
            XmlElement root = xmlFile.CreateElement(StringTable.Lookup(107771));
            xmlFile.AppendChild(root);
            XmlElement child = xmlFile.CreateElement(StringTable.Lookup(107919));
            root.AppendChild(child);
            // Only the path goes through EncryptString; the key and ID attributes below are
            // written as they are held.
            SetAttributeValue(xmlFile, root, StringTable.Lookup(107591), EncryptString(dbPath));

            if (!String.IsNullOrEmpty(activationKey))
                SetAttributeValue(xmlFile, root, StringTable.Lookup(107735), activationKey);

            if (!String.IsNullOrEmpty(computerKey))
                SetAttributeValue(xmlFile, root, StringTable.Lookup(107737), computerKey);

            if (!String.IsNullOrEmpty(computerID))
                SetAttributeValue(xmlFile, root, StringTable.Lookup(107693), computerID);

            try
            {
                xmlFile.Save(file);
            }
            catch (Exception ex)
            {
                // The bare throw keeps the original stack trace, so the caller gets the same
                // exception after it is logged.
                QlmLogger.LogError(1, 40, StringTable.Lookup(107698), QlmExceptionUtils.GetExceptionMessages(ex));
                throw;
            }
            return xmlFile;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// If a sibling file named dbPath plus a looked-up suffix exists, it is moved over dbPath
        /// and the method calls itself again. The moved file no longer has the suffixed name, so
        /// the second call normally falls through to LoadFile on dbPath.
        /// </summary>
        private XmlDocument LoadFloatingDocument()
        {
            string alternateFile = dbPath + StringTable.Lookup(105822);
            XmlDocument xmlFile = null;
            bool alternateExists = File.Exists(alternateFile);
            if (alternateExists)
            {
                // With overwrite set to true, an existing file at dbPath is replaced by the
                // alternate file.
                File.Move(alternateFile, dbPath, true);
                xmlFile = LoadFloatingDocument();
            }
            else
                xmlFile = LoadFile(dbPath);
            return xmlFile;
        }

        /// <summary>
        /// Sets one attribute on the node the XPath tag selects, or appends a new element holding
        /// that attribute under the root when nothing matches. It returns true on success and
        /// otherwise throws after logging.
        /// </summary>
        private bool UpdateLicenseAttribute(string key, string tag, string attributeName, string value)
        {
            try
            {
                using (FileLock fileLock = new FileLock(connectionKey, key))
                {
                    XmlDocument xmlFile = LoadFloatingDocument();
                    // A null document becomes a QlmException, which the outer catch logs and
                    // rethrows.
                    if (xmlFile == null)
                        throw new QlmException(StringTable.Lookup(105908));

                    XmlNode xmlNode = xmlFile.SelectSingleNode(tag);

                    if (xmlNode != null)
                    {
                        XmlAttribute attr = null;
                        // If the indexer lookup throws, the catch creates and appends the
                        // attribute instead, so a value is still written. Appending a name that is
                        // already present replaces the old attribute in the collection.
                        try
                        {
                            attr = xmlNode.Attributes[attributeName];

                            if (attr == null)
                            {
                                attr = xmlFile.CreateAttribute(attributeName);
                                xmlNode.Attributes.Append(attr);
                            }
                        }
                        catch
                        {
                            attr = xmlFile.CreateAttribute(attributeName);
                            xmlNode.Attributes.Append(attr);
                        }

                        if (attr != null)
                            attr.Value = value;
                    }
                    else
                    {
                        XmlNode root = xmlFile.DocumentElement;
                        // The tag serves as an XPath query above but as an element name here, so
                        // it is passed through Utils.GetSantizeName first.
                        string newTag = Utils.GetSantizeName(tag);
                        XmlElement xmlElement = xmlFile.CreateElement(newTag);
                        XmlAttribute attr = xmlFile.CreateAttribute(attributeName);
                        attr.Value = value;
                        xmlElement.Attributes.Append(attr);
                        // With no root element the new element is left unattached, yet the
                        // document is still saved and the method returns true.
                        if (root != null)
                            root.AppendChild(xmlElement);
                    }

                    // Saved inside the using block, so the lock is held until the file is written.
                    xmlFile.Save(dbPath);
                }
            }
            catch (Exception e)
            {
                QlmLogger.LogError(1, 45, StringTable.Lookup(105543), QlmExceptionUtils.GetExceptionMessages(e));
                throw;
            }
            return true;
        }

        /// <summary>
        /// Applies every record in one load and one save under a single lock. Each record sets an
        /// attribute named by its ProductCode to its ComputerId on the element its LicenseKey
        /// selects, creating that element when none is found.
        /// </summary>
        private bool UpdateComputerEntries(string key, List<LicenseRecord> entries)
        {
            try
            {
                using (FileLock fileLock = new FileLock(connectionKey, key))
                {
                    XmlDocument xmlFile = LoadFloatingDocument();

                    XmlNode xmlNode = null;
                    String tag = String.Empty;

                    foreach (LicenseRecord obj in entries)
                    {
                        // tag is never reassigned and stays empty. A record with a non-empty
                        // LicenseKey therefore always runs a new query, while one with an empty
                        // LicenseKey keeps the node from the previous record, or null on the
                        // first.
                        if (String.CompareOrdinal(obj.LicenseKey, tag) != 0)
                            xmlNode = xmlFile.SelectSingleNode(obj.LicenseKey);

                        bool gotone = (xmlNode != null);

                        if (gotone)
                        {
                            XmlAttribute attr = null;
                            try
                            {
                                attr = xmlNode.Attributes[obj.ProductCode];

                                if (attr == null)
                                {
                                    attr = xmlFile.CreateAttribute(obj.ProductCode);
                                    xmlNode.Attributes.Append(attr);
                                }
                            }
                            catch
                            {
                                attr = xmlFile.CreateAttribute(obj.ProductCode);
                                xmlNode.Attributes.Append(attr);
                            }

                            if (attr != null)
                                attr.Value = obj.ComputerId;
                        }
                        else
                        {
                            XmlNode root = xmlFile.DocumentElement;
                            // The license key is sanitized before it becomes an element name, as
                            // in UpdateLicenseAttribute.
                            string newTag = Utils.GetSantizeName(obj.LicenseKey);
                            XmlElement xmlElement = xmlFile.CreateElement(newTag);
                            XmlAttribute attr = xmlFile.CreateAttribute(obj.ProductCode);
                            attr.Value = obj.ComputerId;
                            xmlElement.Attributes.Append(attr);
                            if (root != null)
                                root.AppendChild(xmlElement);
                        }
                    }

                    xmlFile.Save(dbPath);
                }
            }
            catch (Exception e)
            { 
                QlmLogger.LogError(1, 50, StringTable.Lookup(103141), QlmExceptionUtils.GetExceptionMessages(e));
                throw;
            }
            return true;
        }

        /// <summary>
        /// Writes each name and value pair as an attribute on the node the tag selects. When no
        /// node matches, nothing is created or saved and the method still returns true. An empty
        /// list saves the document unchanged.
        /// </summary>
        private bool UpdateNodeValues(string key, string tag, List<NameValuePair> values)
        {
            try
            {
                using (FileLock fileLock = new FileLock(connectionKey, key))
                {
                    XmlDocument xmlFile = LoadFloatingDocument();
                    XmlNode xmlNode = xmlFile.SelectSingleNode(tag);

                    if (xmlNode != null)
                    {
                        foreach (NameValuePair pair in values)
                        {
                            XmlAttribute attr = null;
                            try
                            {
                                attr = xmlNode.Attributes[pair.Name];

                                if (attr == null)
                                {
                                    attr = xmlFile.CreateAttribute(pair.Name);
                                    xmlNode.Attributes.Append(attr);
                                }
                            }
                            catch
                            {
                                attr = xmlFile.CreateAttribute(pair.Name);
                                xmlNode.Attributes.Append(attr);
                            }

                            if (attr != null)
                                attr.Value = pair.Value;
                        }

                        xmlFile.Save(dbPath);
                    }
                }
            }
            catch (Exception e)
            {
                QlmLogger.LogError(1, 55, StringTable.Lookup(101183), QlmExceptionUtils.GetExceptionMessages(e));
                throw;
            }
            return true;
        }

        /// <summary>
        /// The key is both the lock key and the value matched against each node's key attribute.
        /// The first matching node gets every pair written and the file saved. When no node
        /// matches, nothing is saved and the method still returns true.
        /// </summary>
        private bool UpdateNodeAttributes(string key, List<NameValuePair> values)
        {
            try
            {
                using (FileLock fileLock = new FileLock(connectionKey, key))
                {
                    XmlDocument xmlFile = LoadFloatingDocument();
                    XmlNodeList xmlNodeList = xmlFile.SelectNodes(StringTable.Lookup(100892));

                    foreach (XmlNode xmlNode in xmlNodeList)
                    {
                        if (xmlNode == null)
                            continue;

                        XmlAttribute keyAttr = xmlNode.Attributes[StringTable.Lookup(101026)];
                        // The comparison ignores case, so a key of "ABC" matches an attribute
                        // value of "abc". A node without that attribute leaves keyAttr null, and
                        // reading its Value throws, which the outer catch logs and rethrows.
                        bool matches = String.Compare(key, keyAttr.Value, true) == 0;
                        if (!matches)
                            continue;

                        foreach (NameValuePair pair in values)
                        {
                            XmlAttribute attr = null;
                            try
                            {
                                attr = xmlNode.Attributes[pair.Name];

                                if (attr == null)
                                {
                                    attr = xmlFile.CreateAttribute(pair.Name);
                                    xmlNode.Attributes.Append(attr);
                                }
                            }
                            catch
                            {
                                attr = xmlFile.CreateAttribute(pair.Name);
                                xmlNode.Attributes.Append(attr);
                            }

                            if (attr != null)
                                attr.Value = pair.Value;
                        }

                        xmlFile.Save(dbPath);
                        // Stops after the first match, so later nodes with the same key are left
                        // unchanged.
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                QlmLogger.LogError(1, 95, StringTable.Lookup(101625), QlmExceptionUtils.GetExceptionMessages(e));
                throw;
            }
            return true;
        }
        #endregion
        #region Interface Implementation - QlmLicense

        /// <summary>
        /// Returns the result of XmlMgr.GetDbData along with its out values. Inside this method the
        /// out parameters hide the fields of the same names.
        /// </summary>
        public override bool GetDbData(out String dbPathInDb, out String dbDecryptedPathInDb, out String activationKey, out String computerKey, out String computerID, out String errorMessage)
        {
            // These initial values are overwritten by the out call, and the versions it yields are
            // not passed back to the caller.
            int dataVersion = 0;
            int formatVersion = 0;
            return XmlMgr.GetDbData(
            out dbPathInDb,
            out dbDecryptedPathInDb,
            out activationKey,
            out computerKey,
            out computerID,
            out dataVersion,
            out formatVersion,
            out errorMessage);
        }
        #endregion
    }
}
