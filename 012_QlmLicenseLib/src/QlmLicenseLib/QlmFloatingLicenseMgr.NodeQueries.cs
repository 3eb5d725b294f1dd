/*
 * Reads and edits an XML licensing database stored at dbPath. One method pulls header values out
 * of it. Others add, remove or scan seat entries while holding a FileLock from DbConnectionOpener.
 * The last sweeps entries whose last-access or allocation age has passed a limit and passes their
 * keys to ReleaseSeats. The editing methods load the document through
 * GetLicensingDatabaseAsXmlDocumentAdapter, change it and save it back to dbPath before the lock
 * is closed in a finally block. Most failures are logged through EventLogger and rethrown; the two
 * query wrappers instead send a report and retry up to GetItemCount times.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

namespace QlmLicenseLib
{
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        /// <summary>
        /// Returns true only when the header node exists and every field was read without an
        /// exception. If the file is missing or cannot be opened, it returns false with
        /// errorMessage set. If the header node is absent, it returns false with an empty
        /// errorMessage. Header read errors are logged and swallowed, while errors outside that
        /// block are logged and rethrown.
        /// </summary>
        public override bool GetDbDataEx1(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey,
            out string computerID, out int majorVersion, out int minorVersion, out string errorMessage)
        {
            bool bln = false;

            errorMessage = string.Empty;
            try
            {
                // Defaults are set first, so every early return leaves the out values as empty
                // strings and -1 versions.
                dbPathInDb = string.Empty;
                dbDecryptedPathInDb = string.Empty;
                activationKey = string.Empty;
                computerKey = string.Empty;
                computerID = string.Empty;
                majorVersion = -1;
                minorVersion = -1;

                // An empty path gives the plain not-found message; a path that does not exist on
                // disk gets the same message formatted with the path.
                if (string.IsNullOrEmpty(dbPath))
                {
                    errorMessage = PathMessages.DatabaseNotFound();
                    return false;
                }
                if (!File.Exists(dbPath))
                {
                    errorMessage = StringFormatter.Format(PathMessages.DatabaseNotFound(), dbPath);
                    return false;
                }
                XmlDocument xmlDoc = GetLicensingDatabaseAsXmlDocumentAdapter();
                if (xmlDoc == null)
                {
                    errorMessage = StringFormatter.Format(MessageTemplates.DatabaseOpenFailed(), dbPath);
                    return false;
                }

                // Read xml header
                XmlNode headerNode = xmlDoc.SelectSingleNode(MessageKeys.Resolve(27855));
                if (headerNode != null)
                {
                    try
                    {
                        dbDecryptedPathInDb = Xml(headerNode, MessageKeys.Resolve(27445));

                        dbPathInDb = Xml(headerNode, MessageKeys.Resolve(27429));
                        // Only the stored database path is resolved against dbPath, and only when
                        // non-empty; the decrypted path is returned exactly as stored.
                        if (!string.IsNullOrEmpty(dbPathInDb))
                            dbPathInDb = ResolveDatabasePath(dbPathInDb, dbPath);

                        activationKey = Xml(headerNode, MessageKeys.Resolve(27422));
                        computerKey = Xml(headerNode, MessageKeys.Resolve(27515));
                        computerID = Xml(headerNode, MessageKeys.Resolve(27511));

                        // Major version
                        majorVersion = Xml(headerNode, MessageKeys.Resolve(27609), -1);

                        // Minor version
                        minorVersion = Xml(headerNode, MessageKeys.Resolve(27400), -1);

                        bln = true;
                    }
                    catch (Exception ex)
                    {
                        // This catch does not rethrow, so a bad header field leaves bln false and
                        // the method returns false with errorMessage set and logged.
                        errorMessage = MessageFormatter2.Format(ErrorTemplates.HeaderReadFailed(), dbPath, ExceptionFormatter.Format(ex));
                        EventLogger.Log(1, 60, MessageKeys.Resolve(27604), errorMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                // errorMessage is filled and logged before rethrowing, so the caller gets the
                // exception rather than a false result.
                errorMessage = MessageFormatter2.Format(ExceptionTemplates.DatabaseReadFailed(), dbPath, ExceptionFormatter.Format(ex));
                EventLogger.Log(1, 5, MessageKeys.Resolve(27604), errorMessage);
                throw;
            }
            return bln;
        }

        /// <summary>
        /// Makes sure the lock file exists, takes the lock for this key, and returns true at once
        /// if FindActivationKey already finds the key. Otherwise it appends a new element holding
        /// the key, the current time and three more attributes, then saves to dbPath. Every path
        /// that does not throw returns true; exceptions are logged and rethrown.
        /// </summary>
        private bool TryReadDatabaseEntry(string activationKey)
        {
            FileLock fileLock = null;
            int count = 0;
            try
            {
                // The lock file path is dbPath plus a resolved suffix, and the file is created if
                // missing before DbConnectionOpener.Open is called.
                string lockPath = dbPath + MessageKeys.Resolve(27311);
                if (!File.Exists(lockPath))
                    CreateLockFile();
                fileLock = DbConnectionOpener.Open(connectionString, activationKey);

                try
                {
                    if (FindActivationKey(activationKey, false, ref count))
                        return true;

                    // Not found. Add it.
                    XmlDocument doc = GetLicensingDatabaseAsXmlDocumentAdapter();
                    XmlNode node = doc.SelectSingleNode(MessageKeys.Resolve(27290));
                    XmlElement element = doc.CreateElement(MessageKeys.Resolve(27264));
                    node.AppendChild(element);

                    XmlAttribute at = doc.CreateAttribute(MessageKeys.Resolve(27303));
                    at.Value = activationKey;
                    element.Attributes.Append(at);

                    at = doc.CreateAttribute(MessageKeys.Resolve(24749));
                    // The time comes from SelfHolder3532.GetNow and is formatted without a culture
                    // argument, unlike the DateTime.MinValue attribute below, which uses
                    // CultureProvider.GetCulture().
                    DateTime now = SelfHolder3532.GetNow();
                    at.Value = now.ToString(MessageKeys.Resolve(24657));
                    element.Attributes.Append(at);

                    at = doc.CreateAttribute(MessageKeys.Resolve(27371));
                    at.Value = FormatParameterValue(MessageKeys.Resolve(27363));
                    element.Attributes.Append(at);

                    at = doc.CreateAttribute(MessageKeys.Resolve(24766));
                    // The new entry starts with DateTime.MinValue as this attribute's value,
                    // passed through FormatParameterValue like the other preset values.
                    at.Value = FormatParameterValue(DateTime.MinValue.ToString(MessageKeys.Resolve(24657), CultureProvider.GetCulture()));
                    element.Attributes.Append(at);

                    at = doc.CreateAttribute(MessageKeys.Resolve(27387));
                    at.Value = FormatParameterValue(MessageKeys.Resolve(27298));
                    element.Attributes.Append(at);

                    // The save happens while fileLock is still held; the finally block closes the
                    // lock only afterwards.
                    doc.Save(dbPath);
                }
                finally
                {
                    if (fileLock != null)
                        StreamCloser.Close(fileLock);
                }
            }
            catch (Exception ex)
            {
                EventLogger.Log(1, 65, MessageKeys.Resolve(24734), ExceptionFormatter.Format(ex));
                throw;
            }

            return true;
        }

        /// <summary>
        /// Deletes the first seat node whose key attribute matches activationKey, ignoring case,
        /// and saves the file. It returns true if one was deleted and false if none matched. Errors
        /// are logged and rethrown, and the lock is closed in every case.
        /// </summary>
        private bool CheckLicenseEntry(string activationKey)
        {
            XPathNavigator navigator = null;
            XPathNodeIterator iterator = null;
            XPathNavigator current = null;
            string keyValue = string.Empty;
            bool found = false;

            try
            {
                FileLock fileLock = DbConnectionOpener.Open(connectionString, activationKey);
                try
                {
                    XmlDocument doc = GetLicensingDatabaseAsXmlDocumentAdapter();
                    navigator = doc.CreateNavigator();
                    iterator = navigator.Select(MessageKeys.Resolve(31496));

                    while (iterator.MoveNext())
                    {
                        EventLogger.Log(4, 205, MessageKeys.Resolve(31576), StringFormatter.Format(MessageKeys.Resolve(30293), activationKey));
                        current = iterator.Current;
                        keyValue = current.GetAttribute(MessageKeys.Resolve(30372), "");

                        // The true argument makes the comparison case-insensitive, so "ABC-1"
                        // matches "abc-1".
                        if (string.Compare(keyValue, activationKey, true) == 0)
                        {
                            EventLogger.Log(4, 210, MessageKeys.Resolve(31576), StringFormatter.Format(MessageKeys.Resolve(30354), activationKey));

                            // matched. Delete occurence of the seat
                            current.DeleteSelf();
                            doc.Save(dbPath);
                            found = true;
                            // The loop stops after the first match, so any later duplicate of the
                            // same key is left in the file.
                            break;
                        }
                    }
                }
                finally
                {
                    if (fileLock != null)
                        StreamCloser.Close(fileLock);
                }
            }
            catch (Exception ex)
            {
                EventLogger.Log(1, 70, MessageKeys.Resolve(31576), ExceptionFormatter.Format(ex));
                throw;
            }

            return found;
        }

        /// <summary>
        /// Removes every node whose name attribute matches an entry in the caller's list, ignoring
        /// case. Each matched name is also removed from that list, so the caller sees the list
        /// shrink. The file is saved only when something was removed, and the return value says
        /// whether anything was.
        /// </summary>
        private bool CheckEntryList(List<string> entries)
        {
            XPathNavigator navigator = null;
            XPathNodeIterator iterator = null;
            XPathNavigator current = null;
            string keyValue = string.Empty;
            bool removed = false;

            try
            {
                // Here the lock is opened with _nodeName rather than an activation key.
                FileLock fileLock = DbConnectionOpener.Open(connectionString, _nodeName);
                try
                {
                    XmlDocument doc = GetLicensingDatabaseAsXmlDocumentAdapter();
                    navigator = doc.CreateNavigator();
                    iterator = navigator.Select(MessageKeys.Resolve(29121));

                    while (iterator.MoveNext())
                    {
                        current = iterator.Current;
                        keyValue = current.GetAttribute(MessageKeys.Resolve(28687), "");
                        int index = 0;

                        foreach (string entry in entries)
                        {
                            if (string.Compare(keyValue, entry, true) == 0)
                            {
                                current.DeleteSelf();
                                // After a deletion the iterator is re-created from the first node.
                                // Nodes already passed are checked again but cannot match, because
                                // their names were not in the list. For example, with entries
                                // ["a","b"] and nodes a, x, b: a is deleted, the scan restarts, x
                                // is skipped, b is deleted, and entries ends empty.
                                iterator = navigator.Select(MessageKeys.Resolve(29121));
                                removed = true;
                                // index tracks the position of entry in the list. The break is
                                // required because a foreach cannot continue over a list that has
                                // just been modified.
                                entries.RemoveAt(index);
                                break;
                            }
                            index++;
                        }
                    }

                    if (removed)
                        doc.Save(dbPath);
                }
                finally
                {
                    if (fileLock != null)
                        StreamCloser.Close(fileLock);
                }
            }
            catch (Exception ex)
            {
                EventLogger.Log(1, 75, MessageKeys.Resolve(28674), ExceptionFormatter.Format(ex));
                throw;
            }

            return removed;
        }

        /// <summary>
        /// Tries CheckNodeLicense up to GetItemCount times. Each exception sends a report built by
        /// BuildReport and moves on to the next attempt. It returns false when every attempt throws
        /// or when GetItemCount is zero or less. The nodeInfo filled in by the check is discarded.
        /// </summary>
        private bool TryQueryNodes(string key, bool option, out int count)
        {
            NodeInfo nodeInfo = null;
            count = 0;

            for (int attempt = 0; attempt < GetItemCount(); attempt++)
            {
                try
                {
                    return CheckNodeLicense(key, option, ref nodeInfo, ref count);
                }
                catch
                {
                    ReportSender.Send(BuildReport());
                }
            }

            return false;
        }

        /// <summary>
        /// Same retry loop as TryQueryNodes, but each attempt is logged with _nodeName and the
        /// nodeInfo from the check is handed back to the caller.
        /// </summary>
        private bool TryQueryNodesWithInfo(string key, bool option, out NodeInfo nodeInfo, out int count)
        {
            count = 0;
            nodeInfo = null;

            for (int attempt = 0; attempt < GetItemCount(); attempt++)
            {
                try
                {
                    EventLogger.Log(4, 115, MessageKeys.Resolve(29442), StringFormatter.Format(MessageKeys.Resolve(29521), _nodeName));
                    return CheckNodeLicense(key, option, ref nodeInfo, ref count);
                }
                catch
                {
                    ReportSender.Send(BuildReport());
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the number of seats found expired and passed to ReleaseSeats, or -1 when none
        /// were found, never 0. An entry is expired when the threshold is enabled and its last
        /// access is older than the threshold or unparseable. An active entry is also expired when
        /// its allocation age reaches its lifetime.
        /// </summary>
        private int GetRemainingDays()
        {
            int freedCount = -1;
            bool blnOldSilentSeatCheck = false;
            XPathNavigator navigator = null;
            List<string> expiredList = null;
            XPathNodeIterator iterator = null;
            XPathNavigator current = null;
            bool active = false;
            string keyGuid = string.Empty;
            bool expired = false;
            string lastAccess = string.Empty;
            DateTime allocatedDate = DateTime.MinValue;
            int lifetime = -1;
            TimeSpan age = TimeSpan.Zero;

            // The previous seat-check setting is saved, turned off for the sweep, and restored in
            // the finally block even if the scan throws.
            blnOldSilentSeatCheck = GetSeatCheckEnabled();
            SetSeatCheckEnabled(false);
            try
            {
                try
                {
                    // The scan reads a separate read-only XPathDocument loaded from dbPath without
                    // taking a FileLock; changes are left to ReleaseSeats.
                    XPathDocument document = new XPathDocument(dbPath);
                    navigator = document.CreateNavigator();
                    expiredList = new List<string>();
                    iterator = navigator.Select(MessageKeys.Resolve(29240));

                    while (iterator.MoveNext())
                    {
                        current = iterator.Current;
                        active = Xml(current, MessageKeys.Resolve(29358), false, true);
                        keyGuid = current.GetAttribute(MessageKeys.Resolve(29249), "");
                        expired = false;

                        // A threshold of -1 turns off the last-access test, so only the lifetime
                        // test can expire an entry.
                        if (GetThreshold() != -1)
                        {
                            lastAccess = current.GetAttribute(MessageKeys.Resolve(29350), "");
                            if (!string.IsNullOrEmpty(lastAccess))
                            {
                                try
                                {
                                    DateTime lastAccessDate;
                                    try
                                    {
                                        lastAccessDate = DateTime.ParseExact(lastAccess, MessageKeys.Resolve(100454), CultureProvider.GetCulture());
                                    }
                                    catch
                                    {
                                        // The fallback format is parsed with a null provider,
                                        // which means the current culture.
                                        lastAccessDate = DateTime.ParseExact(lastAccess, MessageKeys.Resolve(98960), null);
                                    }

                                    TimeSpan elapsed = SelfHolder3532.GetNow() - lastAccessDate;
                                    // The comparison is strict: if TimeSpanReader.Read gives 5 and
                                    // the threshold is 5, the entry is kept; 6 would expire it.
                                    if (TimeSpanReader.Read(ref elapsed) > GetThreshold())
                                    {
                                        expiredList.Add(keyGuid);
                                        expired = true;
                                    }
                                }
                                catch
                                {
                                    // A last-access value that cannot be parsed in either format
                                    // counts as expired.
                                    expiredList.Add(keyGuid);
                                    expired = true;
                                }
                            }
                        }

                        // Entries already expired by last access skip this test, so a key is never
                        // added twice. Inactive entries are never expired by lifetime.
                        if (!expired & active)
                        {
                            allocatedDate = Xml(current, MessageKeys.Resolve(98958), DateTime.MinValue, true);
                            lifetime = Xml(current, MessageKeys.Resolve(105778), -1, true);
                            age = SelfHolder3532.GetNow() - allocatedDate;
                            // A lifetime of -1 disables this test. Otherwise the comparison is
                            // inclusive: an age reading of 30 against a lifetime of 30 expires the
                            // entry.
                            if (lifetime != -1 && InstanceHolder426.Read(ref age) >= lifetime)
                            {
                                expiredList.Add(keyGuid);
                                expired = true;
                            }
                        }
                    }

                    // freedCount stays at -1 when the list is empty, and ReleaseSeats is called
                    // only when there is at least one key.
                    if (expiredList.Count > 0)
                    {
                        freedCount = expiredList.Count;
                        ReleaseSeats(expiredList);
                    }
                }
                catch (Exception ex)
                {
                    EventLogger.Log(1, 80, MessageKeys.Resolve(105746), ExceptionFormatter.Format(ex));
                    throw;
                }
            }
            finally
            {
                SetSeatCheckEnabled(blnOldSilentSeatCheck);
            }

            return freedCount;
        }
    }
}
