/*
 * Maintains the per-node entries of the floating-license XML database at dbPath: it adds an entry
 * for a node, removes entries by name, reads one entry into a NodeInfo, and collects entries whose
 * heartbeat or checkout has lapsed. The methods that change the file take ProcessGuard.Lock on
 * databaseKey, load the document through ConfigDocumentLoader, edit it and save it back to dbPath.
 * The read-only scans open dbPath directly as an XPathDocument, without that lock. Entry names are
 * always matched against the name attribute ignoring case, and every catch that logs to Logger3
 * rethrows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;

namespace QlmLicenseLib
{
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        /// <summary>
        /// Ensures a database entry exists for nodeName and returns true once it does. An existing
        /// entry is left as it is; otherwise a new element with default state, last checkout and
        /// license data is appended and the file is saved.
        /// </summary>
        private bool SaveLicenseXml(string nodeName)
        {
            bool ret = false;

            try
            {
                var lockPath = dbPath + QlmFloatingLicenseMgrConstants.LockFileSuffix;
                // LicenseDeactivator2.Run is invoked only when the lock file next to dbPath is
                // missing, and this happens before the process lock is taken.
                if (!File.Exists(lockPath))
                {
                    LicenseDeactivator2.Run(this);
                }

                // The using declaration holds the lock until the method returns, so the lookup,
                // the append and the save all run under one lock.
                using var guard = ProcessGuard.Lock(databaseKey, nodeName);
                int error;
                // If FindNode reports the entry already present, nothing is written and the method
                // still returns true.
                if (FindNode(nodeName, false, out error))
                {
                    ret = true;
                }
                else
                {
                    var doc = ConfigDocumentLoader.Load(this);
                    var root = doc.SelectSingleNode(QlmFloatingLicenseMgrConstants.NodesElement);
                    var nodeInfo = doc.CreateElement(QlmFloatingLicenseMgrConstants.ParameterNodeName);
                    root.AppendChild(nodeInfo);
                    var attribute = doc.CreateAttribute(QlmFloatingLicenseMgrConstants.ParameterName);
                    attribute.Value = nodeName;
                    nodeInfo.Attributes.Append(attribute);

                    attribute = doc.CreateAttribute(QlmFloatingLicenseMgrConstants.ParameterCreationTimestampUtc);
                    // The creation timestamp is stored as plain text in TimestampFormat, while the
                    // attributes after it go through EncodeValue.
                    attribute.Value = Clock.Now().ToString(QlmFloatingLicenseMgrConstants.TimestampFormat);
                    nodeInfo.Attributes.Append(attribute);

                    attribute = doc.CreateAttribute(QlmFloatingLicenseMgrConstants.ParameterState);
                    attribute.Value = EncodeValue(QlmFloatingLicenseMgrConstants.DefaultState);
                    nodeInfo.Attributes.Append(attribute);

                    attribute = doc.CreateAttribute(QlmFloatingLicenseMgrConstants.ParameterLastCheckOut);
                    // DateTime.MinValue matches the default that SaveNodeInfo and GetRemainingDays
                    // use when this attribute is absent.
                    attribute.Value = EncodeValue(DateTime.MinValue.ToString(QlmFloatingLicenseMgrConstants.TimestampFormat, CultureProvider.Get()));
                    nodeInfo.Attributes.Append(attribute);

                    attribute = doc.CreateAttribute(QlmFloatingLicenseMgrConstants.ParameterLicenseData);
                    attribute.Value = EncodeValue(QlmFloatingLicenseMgrConstants.DefaultLicenseData);
                    nodeInfo.Attributes.Append(attribute);

                    doc.Save(dbPath);
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                Logger3.WriteException(1, 65, "Failed to save", ExceptionFormatter.GetContent(ex));
                throw;
            }

            return ret;
        }

        /// <summary>
        /// Deletes the first entry whose name equals nodeName and saves the file, returning true.
        /// When no entry matches, it returns false and the file is not saved.
        /// </summary>
        private bool HasMatchingNode(string nodeName)
        {
            XPathNavigator root = null;
            XPathNodeIterator rootIterator = null;
            XPathNavigator domainRoot = null;
            string name = null;
            bool bFound = false;
            bool ret = false;

            try
            {
                using var guard = ProcessGuard.Lock(databaseKey, nodeName);
                var doc = ConfigDocumentLoader.Load(this);
                root = doc.CreateNavigator();
                rootIterator = root.Select(QlmFloatingLicenseMgrConstants.RootElement);

                while (rootIterator.MoveNext())
                {
                    Logger3.WriteException(4, 205, "Unable to add node configuration", String.Format("Configuration for node \"{0}\" already exists.", nodeName));
                    domainRoot = rootIterator.Current;
                    name = domainRoot.GetAttribute(QlmFloatingLicenseMgrConstants.ParameterName, "");
                    bFound = String.Compare(name, nodeName, true) == 0;

                    if (bFound)
                    {
                        Logger3.WriteException(4, 210, "Unable to add node configuration", String.Format("Configuration for node \"{0}\" already exists.", nodeName));
                        domainRoot.DeleteSelf();
                        doc.Save(dbPath);
                        ret = true;
                        // Stopping at the first match leaves any later entry with the same name in
                        // place.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger3.WriteException(1, 70, "Unable to add node configuration", ExceptionFormatter.GetContent(ex));
                throw;
            }

            return ret;
        }

        /// <summary>
        /// Deletes every entry whose name appears in nodeNames and saves once at the end, returning
        /// true if anything was removed. The caller's list is modified: each name is removed as
        /// soon as it is used.
        /// </summary>
        private bool UpdateEntryList(List<string> nodeNames)
        {
            XPathNavigator root = null;
            XPathNodeIterator rootIterator = null;
            XPathNavigator domainRoot = null;
            string name = null;
            int nIndex = 0;
            bool ret = false;

            try
            {
                // The lock is keyed on the _nodeName field, not on any of the names being removed.
                using var guard = ProcessGuard.Lock(databaseKey, _nodeName);
                var doc = ConfigDocumentLoader.Load(this);
                root = doc.CreateNavigator();
                rootIterator = root.Select(QlmFloatingLicenseMgrConstants.RootElement);

                while (rootIterator.MoveNext())
                {
                    domainRoot = rootIterator.Current;
                    name = domainRoot.GetAttribute(QlmFloatingLicenseMgrConstants.ParameterName, "");
                    nIndex = 0;

                    foreach (var item in nodeNames)
                    {
                        bool bFound = String.Compare(name, item, true) == 0;
                        if (bFound)
                        {
                            domainRoot.DeleteSelf();
                            // After a deletion the iteration restarts from the first entry.
                            // Entries already passed are rescanned, but they cannot match now,
                            // because the list has only become shorter.
                            rootIterator = root.Select(QlmFloatingLicenseMgrConstants.RootElement);
                            ret = true;
                            // Removing the matched name means it can delete only one entry. For
                            // example, with entries "a", "A" and list ["a"], only the first "a"
                            // goes and the list ends empty.
                            nodeNames.RemoveAt(nIndex);
                            break;
                        }

                        nIndex++;
                    }
                }

                // When nothing matched, the file is not rewritten.
                if (ret)
                {
                    doc.Save(dbPath);
                }
            }
            catch (Exception ex)
            {
                Logger3.WriteException(1, 75, "Unable to add node configurations", ExceptionFormatter.GetContent(ex));
                throw;
            }

            return ret;
        }

        /// <summary>
        /// Reports through NodeStateReader.Read whether the node can be read, discarding the
        /// NodeInfo. Each exception triggers EnsureWritableConfiguration on the server-pool CLI
        /// database and another attempt. It returns false with error 0 when every attempt throws,
        /// or when the retry count is zero or less.
        /// </summary>
        private bool TryLoadNodes(string nodeName, bool domain, out int error)
        {
            int nAttempts = 0;

            error = 0;

            while (nAttempts < QlmFloatingBase.GetServerPoolRetryAttempts(this))
            {
                try
                {
                    // A successful Read returns at once, so nAttempts only advances after a failed
                    // attempt.
                    return NodeStateReader.Read(this, nodeName, domain, out NodeInfo info, out error);
                }
                catch
                {
                    QlmFloatingServerPoolExedCli.EnsureWritableConfiguration(QlmFloatingBase.GetServerPoolCliDbPath(this));
                }

                nAttempts++;
            }

            return false;
        }

        /// <summary>
        /// Same retry loop as TryLoadNodes, but it passes the NodeInfo back. info stays null if no
        /// attempt succeeds.
        /// </summary>
        private bool TryGetNodeInfo(string nodeName, bool domain, out NodeInfo info, out int error)
        {
            int nAttempts = 0;

            error = 0;
            info = null;

            while (nAttempts < QlmFloatingBase.GetServerPoolRetryAttempts(this))
            {
                try
                {
                    // Each attempt logs using the _nodeName field, not the nodeName argument.
                    Logger3.WriteException(4, 115, QlmFloatingLicenseMgrConstants.LogNodeInfoTitle, String.Format(QlmFloatingLicenseMgrConstants.LogNodeInfoFormat, _nodeName));
                    return NodeStateReader.Read(this, nodeName, domain, out info, out error);
                }
                catch
                {
                    QlmFloatingServerPoolExedCli.EnsureWritableConfiguration(QlmFloatingBase.GetServerPoolCliDbPath(this));
                }

                nAttempts++;
            }

            return false;
        }

        /// <summary>
        /// Reads, without changing the file, the first entry named nodeName into info and counts
        /// entries into nodeCount. If no entry matches, it returns false, info is null and
        /// nodeCount is the total number of entries.
        /// </summary>
        private bool SaveNodeInfo(string nodeName, bool domain, out NodeInfo info, out int nodeCount)
        {
            bool ret = false;

            nodeCount = 0;
            info = null;

            try
            {
                XPathDocument doc = new XPathDocument(dbPath);
                var root = doc.CreateNavigator();
                var rootIterator = root.Select(QlmFloatingLicenseMgrConstants.RootElement);

                while (rootIterator.MoveNext())
                {
                    // The count includes the matching entry. With entries A, B, C and nodeName
                    // "b", nodeCount is 2 when domain is false, because the loop breaks, and 3
                    // when domain is true.
                    nodeCount = nodeCount + 1;
                    // Once a match is found, the rest of the loop only counts, so later duplicates
                    // never overwrite info.
                    if (!ret)
                    {
                        var node = rootIterator.Current;
                        string nodeValue = node.GetAttribute(QlmFloatingLicenseMgrConstants.ParameterName, "");
                        if (String.Compare(nodeValue, nodeName, true) == 0)
                        {
                            ret = true;
                            info = new NodeInfo();
                            info.n_Name = nodeValue;
                            // Missing attributes fall back to false, DateTime.MinValue and -1 for
                            // the duration.
                            info.n_CheckedOut = ReadBoolAttribute(node, QlmFloatingLicenseMgrConstants.ParameterCheckedOut, false, true);
                            info.n_LastCheckOut = ReadDateAttribute(node, QlmFloatingLicenseMgrConstants.ParameterLastCheckOut, DateTime.MinValue, true);
                            info.n_CheckOutDuration = ReadIntAttribute(node, QlmFloatingLicenseMgrConstants.ParameterCheckOutDuration, -1, true);
                            string licenseData = ReadStringAttribute(node, QlmFloatingLicenseMgrConstants.ParameterLicenseData, "", false);
                            // License data is read with the last flag set to false and then passed
                            // through XmlValueDecoder.
                            info.n_LicenseData = XmlValueDecoder.Decode(this, licenseData);

                            if (!domain)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger3.WriteException(1, 85, "Unable to update node configurations", ExceptionFormatter.GetContent(ex));
                throw;
            }

            return ret;
        }

        /// <summary>
        /// Collects the names of entries whose heartbeat has timed out or whose checkout has run
        /// its duration, and passes them to SetCachedNodes. It returns how many there are, or -1
        /// (not 0) when there are none.
        /// </summary>
        private int GetRemainingDays()
        {
            int ret = -1;
            bool savedState = HolderNode499.Get(this);
            // HolderNode499 is cleared for the scan, and the finally block restores its previous
            // value even if the scan throws.
            HolderNode499.Set(this, false);

            try
            {
                try
                {
                    XPathDocument doc = new XPathDocument(dbPath);
                    XPathNavigator root = doc.CreateNavigator();
                    List<string> list = new List<string>();
                    XPathNodeIterator rootIterator = root.Select(QlmFloatingLicenseMgrConstants.RootElement);

                    while (rootIterator.MoveNext())
                    {
                        XPathNavigator node = rootIterator.Current;
                        bool checkedOut = ReadBoolAttribute(node, QlmFloatingLicenseMgrConstants.ParameterCheckedOut, false, true);
                        string name = node.GetAttribute(QlmFloatingLicenseMgrConstants.ParameterName, "");
                        bool accept = false;

                        // A node timeout of -1 turns off the heartbeat test, so only checkout
                        // expiry applies.
                        if (GetNodeTimeout() != -1)
                        {
                            string lastHeartbeat = node.GetAttribute(QlmFloatingLicenseMgrConstants.ParameterLastHeartbeat, "");
                            if (!String.IsNullOrEmpty(lastHeartbeat))
                            {
                                try
                                {
                                    DateTime dtHeartbeat;
                                    try
                                    {
                                        dtHeartbeat = DateTime.ParseExact(lastHeartbeat, QlmFloatingLicenseMgrConstants.TimestampFormat, CultureProvider.Get());
                                    }
                                    catch
                                    {
                                        // The fallback parse uses the current culture. If it also
                                        // fails, the outer catch below treats the entry as timed
                                        // out.
                                        dtHeartbeat = DateTime.ParseExact(lastHeartbeat, QlmFloatingLicenseMgrConstants.AlternateTimestampFormat, null);
                                    }

                                    TimeSpan ks = Clock.Now() - dtHeartbeat;
                                    // The test is strictly greater than. For example, a value of
                                    // 600 against a timeout of 300 adds the entry, while 300
                                    // against 300 does not.
                                    if (TimeSpanSeconds.Get(ks) > GetNodeTimeout())
                                    {
                                        list.Add(name);
                                        accept = true;
                                    }
                                }
                                catch
                                {
                                    // An unparseable heartbeat counts as expired, so the entry is
                                    // added.
                                    list.Add(name);
                                    accept = true;
                                }
                            }
                        }

                        // accept keeps an entry that was already added for its heartbeat from
                        // being added a second time by the checkout test.
                        if (!accept & checkedOut)
                        {
                            DateTime dtLastCheckOut = ReadDateAttribute(node, QlmFloatingLicenseMgrConstants.ParameterLastCheckOut, DateTime.MinValue, true);
                            int checkOutDuration = ReadIntAttribute(node, QlmFloatingLicenseMgrConstants.ParameterCheckOutDuration, -1, true);
                            TimeSpan elapsed = Clock.Now() - dtLastCheckOut;

                            // This test uses greater-or-equal, so an entry at exactly its duration
                            // counts as expired. A missing duration reads as -1.
                            if (DurationConverter.Get(elapsed) >= checkOutDuration)
                            {
                                list.Add(name);
                                accept = true;
                            }
                        }
                    }

                    // When the list is empty, SetCachedNodes is not called and ret stays -1.
                    if (list.Count > 0)
                    {
                        ret = list.Count;
                        SetCachedNodes(list);
                    }
                }
                catch (Exception ex)
                {
                    Logger3.WriteException(1, 80, "Unable to load node configurations", ExceptionFormatter.GetContent(ex));
                    throw;
                }
            }
            finally
            {
                HolderNode499.Set(this, savedState);
            }

            return ret;
        }
    }
}
