/*
 * Keeps an XML license database file at dbPath: reading its header settings, adding and deleting
 * per-key records, and pruning expired entries. Every method that edits the file loads the full
 * document, changes it in memory and saves it back to dbPath. The add and delete paths do this
 * while holding a FileLock, keyed by connectionKey and either the activation key or _nodeName.
 * GetRemainingTrialDays gathers expired keys from a read-only snapshot and hands them to a removal
 * helper, with a state flag turned off for the scan and restored afterwards. The two lookup
 * helpers retry a shared loader, sleeping after each exception.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;

#endregion Imports


namespace QlmLicenseLib
{
    #region QlmFloatingLicenseMgr

    /// <summary>
    /// QLM Floating License Server class
    /// </summary>
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        #region Get Database

        /// <summary>
        /// Gets database paths
        /// </summary>
        /// <param name="dbPathInDb">database path in db</param>
        /// <param name="dbDecryptedPathInDb">decrypted database path in db</param>
        /// <param name="activationKey">activation key</param>
        /// <param name="computerKey">computer key</param>
        /// <param name="computerID">computer ID</param>
        /// <param name="majorVersion">major version</param>
        /// <param name="minorVersion">minor version</param>
        /// <param name="errorMessage">error message</param>
        /// <returns></returns>
        public override bool GetDbDataEx1(out String dbPathInDb, out String dbDecryptedPathInDb, out String activationKey, out String computerKey, out String computerID, out int majorVersion, out int minorVersion, out string errorMessage)
        {
            // Stays false on every early break and is set true only after all header values have
            // been read.
            bool isSuccess = false;
            errorMessage = string.Empty;

            // The outer handler covers the checks, the document load and the header lookup; it
            // logs and rethrows, so the caller gets an exception rather than false.
            try
            {
                // The out parameters are set inside the try; this compiles because the catch
                // always rethrows.
                dbPathInDb = string.Empty;

                dbDecryptedPathInDb = string.Empty;
                activationKey = string.Empty;
                computerKey = string.Empty;
                computerID = string.Empty;
                majorVersion = -1;
                minorVersion = -1;

                // The do/while(false) block lets each failed check break out to the single return.
                do
                {
                    // An empty dbPath gets the unformatted message, while a missing file gets the
                    // same text formatted with the path.
                    if (StringChecks.IsEmpty(dbPath))
                    {
                        errorMessage = SelfHolder0012.GetText();
                        break;
                    }

                    if (!File.Exists(dbPath))
                    {
                        errorMessage = MessageFormatter2.Format(SelfHolder0012.GetText(), dbPath);
                        break;
                    }

                    XmlDocument xdDoc = ConfigLoader.LoadDocument(this);
                    if (xdDoc == null)
                    {
                        errorMessage = MessageFormatter2.Format(DbPathLabel.GetText(), dbPath);
                        break;
                    }

                    // A missing header node breaks with errorMessage still empty, so the caller
                    // gets false with no message.
                    XmlNode xnHead = xdDoc.SelectSingleNode(StringTable.Lookup(98842));
                    if (xnHead == null)
                    {
                        break;
                    }

                    // Failures while reading values are logged and returned as false with a
                    // message, not rethrown. Out values read before the failure keep what was
                    // read.
                    try
                    {
                        dbDecryptedPathInDb = ReadXmlSetting.GetString(this, xnHead, StringTable.Lookup(99015));
                        dbPathInDb = ReadXmlSetting.GetString(this, xnHead, StringTable.Lookup(98954));
                        if (!StringChecks.IsEmpty(dbPathInDb))
                        {
                            // A stored path is passed through CloneDbFileName together with the
                            // current dbPath; an empty stored path stays empty.
                            dbPathInDb = SelfHolder0022.CloneDbFileName(this, dbPathInDb, dbPath);
                        }

                        activationKey   = ReadXmlSetting.GetString(this, xnHead, StringTable.Lookup(99689));
                        computerKey     = ReadXmlSetting.GetString(this, xnHead, StringTable.Lookup(161953));
                        computerID      = ReadXmlSetting.GetString(this, xnHead, StringTable.Lookup(162765));
                        // -1 is passed as the default, the same value the version outputs start
                        // with.
                        majorVersion    = SelfHolder0032.GetInt(this, xnHead, StringTable.Lookup(161973), -1);
                        minorVersion    = SelfHolder0032.GetInt(this, xnHead, StringTable.Lookup(162651), -1);
                        isSuccess       = true;
                    }
                    catch (Exception e)
                    {
                        errorMessage = ErrorFormatter.Format(DbErrorLabel.GetText(), dbPath, Holder108.ToDebugString(e));
                        StaticHolder118.LogMessage(1, 60, StringTable.Lookup(162770), errorMessage);
                    }
                } while (false);
            }
            catch (Exception ex)
            {
                errorMessage = ErrorFormatter.Format(DbWriteErrorLabel.GetText(), dbPath, Holder108.ToDebugString(ex));
                StaticHolder118.LogMessage(1, 5, StringTable.Lookup(162770), errorMessage);
                throw;
            }

            return isSuccess;
        }

        #endregion Get Database

        #region Activation Records

        /// <summary>
        /// Adds a record for the supplied key to the database unless one already exists.
        /// </summary>
        /// <param name="activationKey">activation key.</param>
        /// <returns>is save successful?</returns>
        private bool SaveActivationRecord(string activationKey)
        {
            // Passed by ref to the lookup; its value is not used afterwards.
            int nodeCount = 0;

            try
            {
                // If the related file derived from dbPath is missing, DbFileCreator.Create runs
                // first, before any lock is taken.
                string relatedPath = Holder242.GetRelatedPath(dbPath, StringTable.Lookup(162492));
                if (!File.Exists(relatedPath))
                {
                    DbFileCreator.Create(this);
                }

                // The lock covers the existence check, the append and the save, so all three
                // happen inside one locked region.
                using (FileLock fileLock = NodeLocator.AcquireLock(connectionKey, activationKey))
                {
                    // A successful lookup returns true without writing, so an existing record is
                    // never duplicated.
                    if (ActivationLookup.TryLoad(this, activationKey, false, ref nodeCount))
                    {
                        return true;
                    }

                    XmlDocument xdDoc = ConfigLoader.LoadDocument(this);
                    // If this node is absent, AppendChild throws a NullReferenceException, which
                    // is logged and rethrown below.
                    XmlNode xnParent = xdDoc.SelectSingleNode(StringTable.Lookup(160100));
                    XmlElement record = xdDoc.CreateElement(StringTable.Lookup(159498));
                    xnParent.AppendChild(record);

                    XmlAttribute attribute = xdDoc.CreateAttribute(StringTable.Lookup(159741));
                    attribute.Value = activationKey;
                    record.Attributes.Append(attribute);

                    attribute = xdDoc.CreateAttribute(StringTable.Lookup(162447));
                    // No format provider is passed here, so the timestamp uses the current thread
                    // culture.
                    DateTime now = Holder094.GetNow();
                    attribute.Value = now.ToString(StringTable.Lookup(163333));
                    record.Attributes.Append(attribute);

                    attribute = xdDoc.CreateAttribute(StringTable.Lookup(159718));
                    attribute.Value = ParamValueFormatter.Format(this, StringTable.Lookup(163787));
                    record.Attributes.Append(attribute);

                    attribute = xdDoc.CreateAttribute(StringTable.Lookup(163354));
                    // DateTime.MinValue is formatted with the culture from Holder290 before going
                    // through ParamValueFormatter.
                    attribute.Value = ParamValueFormatter.Format(this, DateTime.MinValue.ToString(StringTable.Lookup(163333), Holder290.GetCulture()));
                    record.Attributes.Append(attribute);

                    attribute = xdDoc.CreateAttribute(StringTable.Lookup(163476));
                    attribute.Value = ParamValueFormatter.Format(this, StringTable.Lookup(163384));
                    record.Attributes.Append(attribute);

                    // Writes the whole document back to dbPath while the lock is still held.
                    xdDoc.Save(dbPath);
                }
            }
            catch (Exception e)
            {
                StaticHolder118.LogMessage(1, 65, StringTable.Lookup(156779), Holder108.ToDebugString(e));
                throw;
            }

            // Reached only after a lookup miss followed by a successful save.
            return true;
        }

        /// <summary>
        /// Removes the record that matches the supplied key.
        /// </summary>
        /// <param name="activationKey">activation key.</param>
        /// <returns>was a matching record found and removed?</returns>
        private bool ContainsActivationKey(string activationKey)
        {
            bool isFound = false;

            try
            {
                // Loading, deleting and saving all happen under the lock for this key.
                using (FileLock fileLock = NodeLocator.AcquireLock(connectionKey, activationKey))
                {
                    XmlDocument xdDoc = ConfigLoader.LoadDocument(this);
                    XPathNavigator iPath = xdDoc.CreateNavigator();
                    XPathNodeIterator itr = iPath.Select(StringTable.Lookup(157335));

                    while (itr.MoveNext())
                    {
                        // Logged once for every candidate node, before the comparison.
                        StaticHolder118.LogMessage(4, 205, StringTable.Lookup(153971), MessageFormatter2.Format(StringTable.Lookup(153933), activationKey));

                        XPathNavigator xpItem = itr.Current;
                        string key = xpItem.GetAttribute(StringTable.Lookup(153960), "");
                        // The comparison ignores case. A node without the attribute gives an empty
                        // string and matches only an empty key.
                        if (string.Compare(key, activationKey, true) == 0)
                        {
                            StaticHolder118.LogMessage(4, 210, StringTable.Lookup(153971), MessageFormatter2.Format(StringTable.Lookup(153916), activationKey));
                            // The navigator comes from an XmlDocument, so it is editable. The loop
                            // breaks right after the delete, so only the first match is removed
                            // and the iterator is never used afterwards.
                            xpItem.DeleteSelf();
                            xdDoc.Save(dbPath);
                            isFound = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                StaticHolder118.LogMessage(1, 70, StringTable.Lookup(153971), Holder108.ToDebugString(e));
                throw;
            }

            return isFound;
        }

        /// <summary>
        /// Removes the records whose keys appear in the supplied list, and removes those keys from the list.
        /// </summary>
        /// <param name="children">The keys.</param>
        /// <returns>was any record removed?</returns>
        private bool UpdateNodesFromList(List<string> children)
        {
            bool isChanged = false;

            try
            {
                // This lock is keyed by _nodeName, not by any single key in the list.
                using (FileLock fileLock = NodeLocator.AcquireLock(connectionKey, _nodeName))
                {
                    XmlDocument xdDoc = ConfigLoader.LoadDocument(this);
                    XPathNavigator iPath = xdDoc.CreateNavigator();
                    XPathNodeIterator itr = iPath.Select(StringTable.Lookup(153711));

                    while (itr.MoveNext())
                    {
                        XPathNavigator xpItem = itr.Current;
                        string key = xpItem.GetAttribute(StringTable.Lookup(153751), "");
                        // Tracks the position of child in the list so the matched entry can be
                        // removed with RemoveAt.
                        int index = 0;

                        foreach (string child in children)
                        {
                            if (string.Compare(key, child, true) == 0)
                            {
                                // remove it and reset the iterator so we're safe
                                xpItem.DeleteSelf();
                                // The iterator is rebuilt after the delete, so the scan restarts
                                // at the first remaining node. The next MoveNext runs on this
                                // fresh iterator.
                                itr = iPath.Select(StringTable.Lookup(153711));
                                isChanged = true;
                                // The list is changed inside the foreach, but the break that
                                // follows stops the enumerator from advancing, so no modification
                                // error occurs. Each key deletes at most one record. Example: keys
                                // [A,B] with records A,C,B deletes A, restarts, skips C, deletes
                                // B, and leaves the list empty. A second A record would stay.
                                children.RemoveAt(index);
                                break;
                            }
                            index++;
                        }
                    }

                    // The file is written only when at least one record was deleted.
                    if (isChanged)
                    {
                        xdDoc.Save(dbPath);
                    }
                }
            }
            catch (Exception e)
            {
                StaticHolder118.LogMessage(1, 75, StringTable.Lookup(153746), Holder108.ToDebugString(e));
                throw;
            }

            // The list left with the caller holds only keys that matched no record.
            return isChanged;
        }

        #endregion Activation Records

        #region Node Lookup

        /// <summary>
        /// Loads the license node, retrying after failures.
        /// </summary>
        /// <param name="activationKey">activation key.</param>
        /// <param name="flag">flag passed to the loader.</param>
        /// <param name="count">count returned by the loader.</param>
        /// <returns>was the node loaded?</returns>
        private bool TryLoadLicenseNode(string activationKey, bool flag, out int count)
        {
            // This local receives the loader's node info, which is then thrown away; only the bool
            // and count reach the caller.
            NodeInfo nodeInfo = null;
            count = 0;

            // The retry count is read again on every pass. If it is zero or less, no attempt is
            // made and false is returned.
            for (int attempt = 0; attempt < LicenseEntryCounter.GetRetryCount(this); attempt++)
            {
                try
                {
                    // The first call that does not throw ends the loop, even if it returns false.
                    // Only exceptions lead to a retry.
                    return NodeInfoLoader.Load(this, activationKey, flag, ref nodeInfo, ref count);
                }
                catch
                {
                    // The exception is swallowed. A delay follows every failure, including the
                    // last one, before false is returned.
                    Holder129.Sleep(ErrorContext.GetRetryDelay(this));
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the node info, retrying after failures.
        /// </summary>
        /// <param name="activationKey">activation key.</param>
        /// <param name="flag">flag passed to the loader.</param>
        /// <param name="nodeInfo">node info found.</param>
        /// <param name="count">count returned by the loader.</param>
        /// <returns>was the node info found?</returns>
        private bool TryFindNodeInfo(string activationKey, bool flag, out NodeInfo nodeInfo, out int count)
        {
            count = 0;
            nodeInfo = null;

            for (int attempt = 0; attempt < LicenseEntryCounter.GetRetryCount(this); attempt++)
            {
                try
                {
                    // Logged on every attempt, so each retry shows up in the log.
                    StaticHolder118.LogMessage(4, 115, StringTable.Lookup(154398), MessageFormatter2.Format(StringTable.Lookup(154574), _nodeName));
                    return NodeInfoLoader.Load(this, activationKey, flag, ref nodeInfo, ref count);
                }
                catch
                {
                    // Same retry rule as TryLoadLicenseNode: sleep after an exception, and return
                    // false once the attempts run out.
                    Holder129.Sleep(ErrorContext.GetRetryDelay(this));
                }
            }

            return false;
        }

        #endregion Node Lookup

        #region Expired Entries

        /// <summary>
        /// Removes expired entries from the database.
        /// </summary>
        /// <returns>number of removed entries, or -1 when none were removed.</returns>
        private int GetRemainingTrialDays()
        {
            // Stays -1 when nothing is collected, so the caller never sees 0.
            int removedCount = -1;
            // The flag is turned off for the scan, and the finally block restores the previous
            // value even when an exception is rethrown.
            bool previousState = StateReader.Get(this);
            StateWriter.Set(this, false);

            try
            {
                try
                {
                    // The scan reads an XPathDocument snapshot, which cannot be edited. Removal is
                    // done afterwards by RemoveNodes from the collected keys.
                    XPathDocument xpDoc = new XPathDocument(dbPath);
                    XPathNavigator iPath = xpDoc.CreateNavigator();
                    List<string> children = new List<string>();
                    XPathNodeIterator itr = iPath.Select(StringTable.Lookup(154195));

                    while (itr.MoveNext())
                    {
                        XPathNavigator xpItem = itr.Current;
                        // Per-entry switch for the second, limit-based test; false is passed as
                        // its default.
                        bool checkLimit = SelfHolder0082.GetBool(this, xpItem, StringTable.Lookup(152270), false, true);
                        string key = xpItem.GetAttribute(StringTable.Lookup(152086), "");
                        bool isExpired = false;

                        // A trial-day setting of -1 skips the start-date test completely.
                        if (SelfHolder0092.GetTrialDays(this) != -1)
                        {
                            string dateText = xpItem.GetAttribute(StringTable.Lookup(152278), "");
                            if (!StringChecks.IsEmpty(dateText))
                            {
                                try
                                {
                                    DateTime startDate;
                                    try
                                    {
                                        // The first format is parsed with the culture from
                                        // Holder290. If that throws, the second format is tried
                                        // with a null provider, which uses the current culture.
                                        startDate = DateTime.ParseExact(dateText, StringTable.Lookup(149948), Holder290.GetCulture());
                                    }
                                    catch
                                    {
                                        startDate = DateTime.ParseExact(dateText, StringTable.Lookup(149912), null);
                                    }

                                    TimeSpan elapsed = Holder094.GetNow() - startDate;
                                    // The test is strict. With 30 trial days, 40 elapsed days
                                    // expires the entry, while exactly 30 elapsed days does not.
                                    if (TimeSpanHelper.GetDays(ref elapsed) > SelfHolder0092.GetTrialDays(this))
                                    {
                                        children.Add(key);
                                        isExpired = true;
                                    }
                                }
                                catch
                                {
                                    // A start date that neither format can parse counts as
                                    // expired.
                                    children.Add(key);
                                    isExpired = true;
                                }
                            }
                        }

                        // Runs only when the first test did not already fire, so each entry adds
                        // its key at most once.
                        if (!isExpired && checkLimit)
                        {
                            DateTime lastDate = SelfHolder0102.GetDate(this, xpItem, StringTable.Lookup(150262), DateTime.MinValue, true);
                            int limit = SelfHolder0112.GetInt(this, xpItem, StringTable.Lookup(150186), -1, true);
                            TimeSpan span = Holder094.GetNow() - lastDate;
                            // The test uses >=. With a limit of 7, 7 elapsed days expires the
                            // entry. -1 is passed as the default limit, and any day count of zero
                            // or more meets that.
                            if (Holder548.GetDays(ref span) >= limit)
                            {
                                children.Add(key);
                                isExpired = true;
                            }
                        }
                    }

                    if (children.Count > 0)
                    {
                        // Counts the collected keys, not the records that RemoveNodes actually
                        // deletes.
                        removedCount = children.Count;
                        SelfHolder0122.RemoveNodes(this, children);
                    }
                }
                catch (Exception e)
                {
                    // Logged and rethrown; the finally block below still restores the state flag.
                    StaticHolder118.LogMessage(1, 80, StringTable.Lookup(147564), Holder108.ToDebugString(e));
                    throw;
                }
            }
            finally
            {
                StateWriter.Set(this, previousState);
            }

            return removedCount;
        }

        #endregion Expired Entries
    }

    #endregion QlmFloatingLicenseMgr
}
