/*
 * Builds and updates the XML file that records floating license data for this manager.
 * CreateFloatingLicenseFile writes a new document and stores its path in the shared dbPath field,
 * and every later save in this class writes to that path. The private writers share one pattern:
 * open a handle from connectionString and a lock name, reload the document through DocumentLoader,
 * find or create an element, get or create attributes on it and set their values, save back to
 * dbPath, then release the handle in a finally block. Each writer logs a failure with its own
 * event code and rethrows, so it returns true whenever it returns at all.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace QlmLicenseLib;

public partial class QlmFloatingLicenseMgr : QlmFloatingBase
{
    /// <summary>
    /// Creates a floating license file where all the floating license tokens
    /// will be recorded.
    /// </summary>
    /// <returns>
    /// The XML document that holds the floating license file.
    /// </returns>
    /// <param name="file">
    /// The path of the actual file to be created and saved on the file system
    /// </param>
    public XmlDocument CreateFloatingLicenseFile(string file)
    {
        var xmlDocument = SelfHolder4802.CreateDocument();
        // dbPath is set first, so the path attribute below comes from it and later writers save to
        // this same file.
        dbPath = file;

        // The root element of the new document; the element created next is appended as its child.
        var xmlElement = ElementFactory.CreateElement(xmlDocument, StringTable.Resolve(13880));
        ChildAppender.AppendChild(xmlDocument, xmlElement);

        var xmlElement2 = ElementFactory.CreateElement(xmlDocument, StringTable.Resolve(20025));
        ChildAppender.AppendChild(xmlElement, xmlElement2);

        // The path attribute is always written; the three key attributes that follow are added
        // only when their field holds text, so a manager with no activation data still gets a root
        // carrying just the path.
        LicenseAttributeWriter.AddAttribute(this, xmlDocument, xmlElement, StringTable.Resolve(20449),
            PathResolver.GetPath(this, dbPath));

        if (!StringHelper.IsNullOrEmpty(activationKey))
            LicenseAttributeWriter.AddAttribute(this, xmlDocument, xmlElement, StringTable.Resolve(20198), activationKey);

        if (!StringHelper.IsNullOrEmpty(computerKey))
            LicenseAttributeWriter.AddAttribute(this, xmlDocument, xmlElement, StringTable.Resolve(22170), computerKey);

        if (!StringHelper.IsNullOrEmpty(computerID))
            LicenseAttributeWriter.AddAttribute(this, xmlDocument, xmlElement, StringTable.Resolve(22166), computerID);

        try
        {
            // The document is saved to the path passed in, which dbPath now also holds.
            SelfHolder5172.Save(xmlDocument, file);
        }
        catch (Exception ex)
        {
            // A failed save is logged with event code 40 and rethrown, so a caller never receives
            // a document that was not written.
            EventLogger.Log(1, 40, StringTable.Resolve(22147), ExceptionFormatter.Format(ex));
            throw;
        }

        return xmlDocument;
    }

    /// <summary>
    /// Gets the XML document that holds the floating database.
    /// </summary>
    /// <returns></returns>
    private XmlDocument LoadLicenseDocument()
    {
        XmlDocument? xmlDocument;

        // A companion path is built by appending a fixed suffix to dbPath.
        var path = StringJoiner.Join(dbPath, StringTable.Resolve(20968));

        var flag = SelfHolder1752.FileExists(path);

        // When the companion file exists, it overwrites dbPath (overwrite flag true) before the
        // document is loaded through DocumentLoader; otherwise dbPath is opened as it is.
        if (flag)
        {
            DocumentPersister.Copy(path, dbPath, true);
            xmlDocument = DocumentLoader.Load(this);
        }
        else
        {
            xmlDocument = DocumentOpener.Open(this, dbPath);
        }

        return xmlDocument;
    }

    /// <summary>
    /// Sets one attribute on the element found for nodeName, creating the element under the
    /// document root or the attribute when either is missing.
    /// </summary>
    private bool SetLicenseAttributes(string lockName, string nodeName, string attributeName, string value)
    {
        try
        {
            // The handle is held for the whole load, modify and save cycle and is released in the
            // finally block even if the save throws.
            var fileLock = DbConnectionOpener.Open(connectionString, lockName);
            try
            {
                var xmlDocument = DocumentLoader.Load(this);
                // A null document raises an exception, which the outer catch logs and rethrows.
                if (xmlDocument == null) throw SelfHolder271.CreateException(StringTable.Resolve(20521));

                var xmlNode = SelfHolder5192.FindNode(xmlDocument, nodeName);
                if (xmlNode != null)
                {
                    XmlAttribute? xmlAttribute = null;
                    // Get-or-create: an existing attribute is reused, a missing one is created and
                    // appended, and if the lookup itself throws, a new attribute is created and
                    // appended instead.
                    try
                    {
                        xmlAttribute = AttributeLookup.GetAttribute(ElementCast.Cast(xmlNode), attributeName);
                        if (xmlAttribute == null)
                        {
                            xmlAttribute = AttributeFactory.CreateAttribute(xmlDocument, attributeName);
                            AttributeAppender.Append(ElementCast.Cast(xmlNode), xmlAttribute);
                        }
                    }
                    catch
                    {
                        xmlAttribute = AttributeFactory.CreateAttribute(xmlDocument, attributeName);
                        AttributeAppender.Append(ElementCast.Cast(xmlNode), xmlAttribute);
                    }

                    if (xmlAttribute != null)
                        AttributeSetter.SetValue(xmlAttribute, value);
                }
                else
                {
                    // No element exists yet, so one is created from the converted node name, given
                    // the single attribute, and appended to the document root.
                    XmlNodeFactory.Create(xmlDocument);
                    var text = SelfHolder291.ToName(nodeName);
                    var xmlElement = ElementFactory.CreateElement(xmlDocument, text);
                    var xmlAttribute = AttributeFactory.CreateAttribute(xmlDocument, attributeName);
                    AttributeSetter.SetValue(xmlAttribute, value);
                    AttributeAppender.Append(ElementCast.Cast(xmlElement), xmlAttribute);
                    ChildAppender.AppendChild(xmlDocument.DocumentElement, xmlElement);
                }

                SelfHolder5172.Save(xmlDocument, dbPath);
            }
            finally
            {
                if (fileLock != null) StreamDisposer.Dispose(fileLock);
            }
        }
        catch (Exception ex)
        {
            // Logged with event code 45 and rethrown, so callers see the original exception.
            EventLogger.Log(1, 45, StringTable.Resolve(20606), ExceptionFormatter.Format(ex));
            throw;
        }

        return true;
    }

    /// <summary>
    /// Records each entry as an attribute named by ProductName, holding ProductVersion, on the
    /// element for its ProductCode. Example: entries (A, X, 1) and (A, Y, 2) leave the element for
    /// A with X="1" and Y="2". One save covers the whole list.
    /// </summary>
    private bool WriteProductEntries(string lockName, List<ActivationInfo> entries)
    {
        try
        {
            var fileLock = DbConnectionOpener.Open(connectionString, lockName);
            try
            {
                var xmlDocument = DocumentLoader.Load(this);
                XmlNode? xmlNode = null;
                var lastCode = string.Empty;

                foreach (var entry in entries)
                {
                    // A fresh lookup runs only when the entry's ProductCode differs from lastCode;
                    // otherwise the node from the previous entry is reused.
                    if (StringEqualityChecker.Compare(entry.ProductCode, lastCode) != 0)
                        xmlNode = SelfHolder5192.FindNode(xmlDocument, entry.ProductCode);

                    if (xmlNode != null)
                    {
                        XmlAttribute? xmlAttribute = null;
                        try
                        {
                            xmlAttribute = AttributeLookup.GetAttribute(ElementCast.Cast(xmlNode), entry.ProductName);
                            if (xmlAttribute == null)
                            {
                                xmlAttribute = AttributeFactory.CreateAttribute(xmlDocument, entry.ProductName);
                                AttributeAppender.Append(ElementCast.Cast(xmlNode), xmlAttribute);
                            }
                        }
                        catch
                        {
                            xmlAttribute = AttributeFactory.CreateAttribute(xmlDocument, entry.ProductName);
                            AttributeAppender.Append(ElementCast.Cast(xmlNode), xmlAttribute);
                        }

                        if (xmlAttribute != null)
                            AttributeSetter.SetValue(xmlAttribute, entry.ProductVersion);
                    }
                    else
                    {
                        // No element matched this product code, so a new one is built with this
                        // entry's attribute and appended to the document root.
                        XmlNodeFactory.Create(xmlDocument);
                        var text = SelfHolder291.ToName(entry.ProductCode);
                        var xmlElement = ElementFactory.CreateElement(xmlDocument, text);
                        var xmlAttribute = AttributeFactory.CreateAttribute(xmlDocument, entry.ProductName);
                        AttributeSetter.SetValue(xmlAttribute, entry.ProductVersion);
                        AttributeAppender.Append(ElementCast.Cast(xmlElement), xmlAttribute);
                        ChildAppender.AppendChild(xmlDocument.DocumentElement, xmlElement);
                    }
                }

                // The save happens once, after every entry has been applied.
                SelfHolder5172.Save(xmlDocument, dbPath);
            }
            finally
            {
                if (fileLock != null) StreamDisposer.Dispose(fileLock);
            }
        }
        catch (Exception ex)
        {
            // Logged with event code 50 and rethrown.
            EventLogger.Log(1, 50, StringTable.Resolve(21267), ExceptionFormatter.Format(ex));
            throw;
        }

        return true;
    }

    /// <summary>
    /// Writes each entry's Value into the attribute named by its Key on the element found for
    /// nodeName. If no element matches, nothing is changed or saved and the method still returns
    /// true.
    /// </summary>
    private bool WriteFloatingEntries(string lockName, string nodeName, List<FloatingEntry> entries)
    {
        try
        {
            var fileLock = DbConnectionOpener.Open(connectionString, lockName);
            try
            {
                var xmlDocument = DocumentLoader.Load(this);
                var xmlNode = SelfHolder5192.FindNode(xmlDocument, nodeName);
                if (xmlNode != null)
                {
                    foreach (var entry in entries)
                    {
                        XmlAttribute? xmlAttribute = null;
                        try
                        {
                            // The same get-or-create rule as in SetLicenseAttributes applies, once
                            // per entry, so a later entry with a duplicate Key overwrites the
                            // earlier value.
                            xmlAttribute = AttributeLookup.GetAttribute(ElementCast.Cast(xmlNode), entry.Key);
                            if (xmlAttribute == null)
                            {
                                xmlAttribute = AttributeFactory.CreateAttribute(xmlDocument, entry.Key);
                                AttributeAppender.Append(ElementCast.Cast(xmlNode), xmlAttribute);
                            }
                        }
                        catch
                        {
                            xmlAttribute = AttributeFactory.CreateAttribute(xmlDocument, entry.Key);
                            AttributeAppender.Append(ElementCast.Cast(xmlNode), xmlAttribute);
                        }

                        if (xmlAttribute != null)
                            AttributeSetter.SetValue(xmlAttribute, entry.Value);
                    }

                    // The save sits inside the found branch, so a missing node leaves the file
                    // untouched.
                    SelfHolder5172.Save(xmlDocument, dbPath);
                }
            }
            finally
            {
                if (fileLock != null) StreamDisposer.Dispose(fileLock);
            }
        }
        catch (Exception ex)
        {
            // Logged with event code 55 and rethrown.
            EventLogger.Log(1, 55, StringTable.Resolve(21077), ExceptionFormatter.Format(ex));
            throw;
        }

        return true;
    }

    /// <summary>
    /// Writes the entries onto the first selected node whose name attribute matches floatingName,
    /// then saves. If no node matches, nothing is saved.
    /// </summary>
    private bool WriteEntriesFromNodes(string floatingName, List<FloatingEntry> entries)
    {
        try
        {
            // Here floatingName serves both as the lock name and as the value matched against each
            // node's name attribute.
            var fileLock = DbConnectionOpener.Open(connectionString, floatingName);
            try
            {
                var xmlDocument = DocumentLoader.Load(this);
                // Candidate nodes are selected with a fixed query and walked through an explicit
                // enumerator, so it can be disposed in the finally below.
                var xmlNodeList = NodeEnumerable.SelectNodes(xmlDocument, StringTable.Resolve(28077));
                var enumerator = NodeEnumeratorFactory.GetEnumerator(xmlNodeList);

                try
                {
                    while (SelfHolder446.MoveNext2(enumerator))
                    {
                        var current = (XmlNode)SelfHolder434.GetCurrent(enumerator);
                        if (current != null)
                        {
                            var nameAttribute =
                                AttributeLookup.GetAttribute(ElementCast.Cast(current), StringTable.Resolve(28046));
                            // The node's name attribute value is compared with floatingName,
                            // passing true as the third argument; only a result of zero counts as
                            // a match.
                            if (SelfHolder542.Compare(floatingName, AttributeValueReader.GetValue(nameAttribute), true) == 0)
                            {
                                foreach (var entry in entries)
                                {
                                    XmlAttribute? xmlAttribute = null;
                                    try
                                    {
                                        xmlAttribute = AttributeLookup.GetAttribute(ElementCast.Cast(current), entry.Key);
                                        if (xmlAttribute == null)
                                        {
                                            xmlAttribute = AttributeFactory.CreateAttribute(xmlDocument, entry.Key);
                                            AttributeAppender.Append(ElementCast.Cast(current), xmlAttribute);
                                        }
                                    }
                                    catch
                                    {
                                        xmlAttribute = AttributeFactory.CreateAttribute(xmlDocument, entry.Key);
                                        AttributeAppender.Append(ElementCast.Cast(current), xmlAttribute);
                                    }

                                    if (xmlAttribute != null)
                                        AttributeSetter.SetValue(xmlAttribute, entry.Value);
                                }

                                // Only the first matching node is updated and saved; the break
                                // stops any later match from being written.
                                SelfHolder5172.Save(xmlDocument, dbPath);
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    // The enumerator is disposed only when it implements IDisposable, before the
                    // outer handle is released.
                    var disposable = enumerator as IDisposable;
                    if (disposable != null) StreamDisposer.Dispose(disposable);
                }
            }
            finally
            {
                if (fileLock != null) StreamDisposer.Dispose(fileLock);
            }
        }
        catch (Exception ex)
        {
            // Logged with event code 95 and rethrown.
            EventLogger.Log(1, 95, StringTable.Resolve(27648), ExceptionFormatter.Format(ex));
            throw;
        }

        return true;
    }

    /// <summary>
    /// Hands the work to DbDataReader2.ReadDbData with this instance, passing the six outputs
    /// through and discarding the two extra values that it also returns.
    /// </summary>
    public override bool GetDbData(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey,
        out string computerKey, out string computerID, out string errorMessage)
    {
        return DbDataReader2.ReadDbData(this, out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey,
            out computerID, out _, out _, out errorMessage);
    }
}
