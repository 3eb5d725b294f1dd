/*
 * Maintains per-user entries in the XML license database at dbPath, a file shared between
 * processes. The writers (SaveLicenseRecord, RemoveLicenseEntry, UpdateLicenseEntries) each take a
 * lock from DbConnectionFactory.AcquireLock, obtain the XmlDocument from LicenseDocumentSource,
 * edit it and save it back to dbPath. The readers (LoadNodeInfo, its two retry wrappers and
 * CountActiveEntries) open a fresh read-only XPathDocument from dbPath without taking a lock
 * themselves; SaveLicenseRecord calls one of them while it holds the lock. CountActiveEntries
 * finds stale entries in its snapshot and hands their names to UpdateLicenseEntries, which deletes
 * them under the lock. User names are compared ignoring case throughout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace QlmLicenseLib
{
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        /// <summary>
        /// Adds an entry for userName unless one already exists, returning true in both cases; any
        /// failure is logged and rethrown, so false is never returned. The existence check runs
        /// while the lock is held, so the check and the append happen under the same lock.
        /// </summary>
        private bool SaveLicenseRecord(string userName)
        {
            LockFileHolder lockFile = null;
            int found_at;

            try
            {
                string lockPath = dbPath + StringResourceLookup.GetString(49999);
                if (!File.Exists(lockPath))
                {
                    ReleaseTracker.Initialize(this);
                }

                lockFile = DbConnectionFactory.AcquireLock(NodeNameBuffer, userName);

                try
                {
                    // An existing entry for this user ends the call early; the finally block still
                    // disposes the lock and nothing is saved. Lookup errors are retried inside
                    // TryCallWithRetries, and if every attempt fails it reports false, so the code
                    // goes on to append a new entry.
                    if (TryCallWithRetries(userName, false, out found_at))
                    {
                        return true;
                    }

                    XmlDocument doc = LicenseDocumentSource.GetDocument(this);
                    // Create a new node.
                    XmlNode node = doc.SelectSingleNode(StringResourceLookup.GetString(49894));
                    // The new element is appended under the single node that the resource XPath
                    // selects. Attributes follow in order: the user name, the current time, then
                    // three values passed through CallContextFactory.Encode.
                    XmlElement elem = doc.CreateElement(StringResourceLookup.GetString(49796));
                    node.AppendChild(elem);

                    XmlAttribute attr = doc.CreateAttribute(StringResourceLookup.GetString(49982));
                    attr.Value = userName;
                    elem.Attributes.Append(attr);

                    attr = doc.CreateAttribute(StringResourceLookup.GetString(49950));
                    DateTime now = ClockProvider2.GetCurrentDateTime();
                    attr.Value = now.ToString(StringResourceLookup.GetString(49861));
                    elem.Attributes.Append(attr);

                    attr = doc.CreateAttribute(StringResourceLookup.GetString(49886));
                    attr.Value = CallContextFactory.Encode(this, StringResourceLookup.GetString(49944));
                    elem.Attributes.Append(attr);

                    attr = doc.CreateAttribute(StringResourceLookup.GetString(49967));
                    // DateTime.MinValue is the initial value of this attribute, formatted with the
                    // same pattern as the timestamp above before it is encoded.
                    attr.Value = CallContextFactory.Encode(this, DateTime.MinValue.ToString(StringResourceLookup.GetString(49861), ClockProvider.GetFormatProvider()));
                    elem.Attributes.Append(attr);

                    attr = doc.CreateAttribute(StringResourceLookup.GetString(56590));
                    attr.Value = CallContextFactory.Encode(this, StringResourceLookup.GetString(56867));
                    elem.Attributes.Append(attr);

                    // The whole document is written back to dbPath while the lock is still held.
                    doc.Save(dbPath);
                }
                finally
                {
                    if (lockFile != null)
                    {
                        lockFile.Dispose();
                    }
                }
            }

            catch (Exception ex)
            {
                // Logged at level 1 and rethrown unchanged, so callers see the original exception.
                DiagnosticLogger.WriteLog(1, 65, StringResourceLookup.GetString(56868), ExceptionMessageFormatter.GetExceptionInfo(ex));
                throw;
            }

            return true;
        }

        /// <summary>
        /// Removes the first entry whose user-name value equals userName ignoring case, saving at
        /// once. Only one entry is removed even if several match. Returns false, without saving,
        /// when nothing matches.
        /// </summary>
        private bool RemoveLicenseEntry(string userName)
        {
            bool removed = false;

            try
            {
                using (LockFileHolder lockFile = DbConnectionFactory.AcquireLock(NodeNameBuffer, userName))
                {
                    XmlDocument doc = LicenseDocumentSource.GetDocument(this);
                    XPathNavigator navigator1 = doc.CreateNavigator();

                    XPathNodeIterator iterator1 = navigator1.Select(StringResourceLookup.GetString(55339));

                    while (iterator1.MoveNext())
                    {
                        // Written once for each entry examined, before the comparison, so a
                        // document with n entries can produce up to n of these log lines.
                        DiagnosticLogger.WriteLog(4, 205, StringResourceLookup.GetString(53640), string.Format(StringResourceLookup.GetString(44850), userName));

                        XPathNavigator nav1 = iterator1.Current;

                        string s1 = XmlHelper.GetValue(nav1, StringResourceLookup.GetString(44787), "");

                        if (string.Compare(s1, userName, true) == 0)
                        {
                            DiagnosticLogger.WriteLog(4, 210, StringResourceLookup.GetString(53640), string.Format(StringResourceLookup.GetString(44683), userName));

                            // DeleteSelf changes the tree under the running iterator, so the loop
                            // stops right after the save instead of moving on.
                            nav1.DeleteSelf();
                            doc.Save(dbPath);
                            removed = true;

                            break;
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                DiagnosticLogger.WriteLog(1, 70, StringResourceLookup.GetString(53640), ExceptionMessageFormatter.GetExceptionInfo(ex));
                throw;
            }

            return removed;
        }
        /// <summary>
        /// Deletes every entry whose name appears in notifiedClients and saves once at the end,
        /// only if something was removed. Each matched name is taken out of notifiedClients, so the
        /// caller's list is changed and ends up holding the names left unmatched. The lock is taken
        /// with _nodeName rather than a user name.
        /// </summary>
        private bool UpdateLicenseEntries(List<string> notifiedClients)
        {
            bool removed = false;

            try
            {
                using (LockFileHolder lockFile = DbConnectionFactory.AcquireLock(NodeNameBuffer, _nodeName))
                {
                    XmlDocument doc = LicenseDocumentSource.GetDocument(this);
                    XPathNavigator navigator1 = doc.CreateNavigator();

                    XPathNodeIterator iterator1 = navigator1.Select(StringResourceLookup.GetString(44656));

                    while (iterator1.MoveNext())
                    {
                        XPathNavigator nav1 = iterator1.Current;

                        string s1 = XmlHelper.GetValue(nav1, StringResourceLookup.GetString(43498), "");

                        int i1 = 0;
                        foreach (string s2 in notifiedClients)
                        {
                            if (string.Compare(s1, s2, true) == 0)
                            {
                                nav1.DeleteSelf();

                                // After a deletion the selection runs again from the start instead
                                // of continuing the old iterator. Entries already checked are
                                // visited again, but they no longer match, because the matched
                                // name has just been removed from notifiedClients, unless the list
                                // held that name more than once.
                                iterator1 = navigator1.Select(StringResourceLookup.GetString(44656));
                                removed = true;
                                // i1 tracks the position in notifiedClients so the matched name
                                // can be removed by index.
                                notifiedClients.RemoveAt(i1);
                                break;
                            }

                            i1++;
                        }
                    }

                    if (removed)
                    {
                        doc.Save(dbPath);
                    }
                }
            }

            catch (Exception ex)
            {
                DiagnosticLogger.WriteLog(1, 75, StringResourceLookup.GetString(43507), ExceptionMessageFormatter.GetExceptionInfo(ex));
                throw;
            }

            return removed;
        }

        /// <summary>
        /// Looks up userName only to learn whether it exists and its position, discarding the
        /// NodeInfo. Each attempt that throws sleeps for ThreadSleepDelay and counts toward
        /// GetAddRetryCount; the first attempt that returns ends the loop. If every attempt throws,
        /// or the retry count is zero or less, the result is false.
        /// </summary>
        private bool TryCallWithRetries(string userName, bool fuzzySearch, out int found_at)
        {
            NodeInfo _notUsed1;

            bool retValue = false;
            int i1 = 0;
            found_at = 0;

            while (i1 < QlmDatabaseUtils.GetAddRetryCount(this))
            {
                try
                {
                    retValue = LoadNodeInfo(userName, fuzzySearch, out _notUsed1, out found_at);
                }
                catch
                {
                    Utils.Sleep(RestHttpRequest.GetTokensRequest.ThreadSleepDelay);
                    i1++;
                    continue;
                }

                break;
            }

            return retValue;
        }

        /// <summary>
        /// Same retry loop as TryCallWithRetries, but it keeps the NodeInfo and logs each attempt
        /// with _nodeName.
        /// </summary>
        private bool TryLoadNodeWithRetries(string userName, bool fuzzySearch, out NodeInfo info, out int found_at)
        {
            found_at = 0;
            info = null;
            int i1 = 0;
            bool retValue = false;

            while (i1 < QlmDatabaseUtils.GetAddRetryCount(this))
            {
                try
                {
                    DiagnosticLogger.WriteLog(4, 115, StringResourceLookup.GetString(43292), string.Format(StringResourceLookup.GetString(42629), _nodeName));

                    retValue = LoadNodeInfo(userName, fuzzySearch, out info, out found_at);
                }

                catch
                {
                    Utils.Sleep(RestHttpRequest.GetTokensRequest.ThreadSleepDelay);
                    i1++;
                    continue;
                }

                break;
            }

            return retValue;
        }

        /// <summary>
        /// Scans a read-only snapshot of dbPath for expired entries, removes them through
        /// UpdateLicenseEntries and returns how many it found, or -1 when none expired.
        /// LockRegistry is set false for the scan and restored in finally, even when an exception
        /// is rethrown.
        /// </summary>
        private int CountActiveEntries()
        {
            int checkedOutCount = -1;

            bool lck = LockRegistry;

            LockRegistry = false;
            try
            {
                XPathDocument doc = new XPathDocument(dbPath);
                XPathNavigator nav1 = doc.CreateNavigator();

                List<string> expiredList = new List<string>();

                XPathNodeIterator iter1 = nav1.Select(StringResourceLookup.GetString(47197));

                while (iter1.MoveNext())
                {
                    XPathNavigator nav2 = iter1.Current;

                    bool isCheckedOut = XmlHelper.GetValue(this, nav2, StringResourceLookup.GetString(47907), false, true);
                    string s1 = XmlHelper.GetValue(nav2, StringResourceLookup.GetString(47810), "");

                    bool remove = false;
                    // A clone-reference-mode value of -1 turns the idle check off; any other value
                    // is the idle limit in days.
                    bool isClonereferenceMode = (QlmDatabaseUtils.GetCloneReferenceMode(this) != -1);

                    if (isClonereferenceMode)
                    {
                        string lastSeen = XmlHelper.GetValue(nav2, StringResourceLookup.GetString(47834), "");

                        if (!string.IsNullOrEmpty(lastSeen))
                        {
                            try
                            {
                                DateTime lastSeenDate;
                                try
                                {
                                    // Parsed with one pattern and ClockProvider's format provider,
                                    // falling back to a second pattern with the current culture;
                                    // if both fail, the outer catch marks the entry expired.
                                    lastSeenDate = DateTime.ParseExact(lastSeen, StringResourceLookup.GetString(46510), ClockProvider.GetFormatProvider());
                                }
                                catch
                                {
                                    lastSeenDate = DateTime.ParseExact(lastSeen, StringResourceLookup.GetString(46411), null);
                                }

                                TimeSpan idle = ClockProvider2.GetCurrentDateTime() - lastSeenDate;

                                // Example: with a limit of 7, a last-seen time 10.5 days ago gives
                                // TotalDays 10.5 > 7, so the entry expires; at exactly 7 days it
                                // does not. An empty last-seen value skips this check entirely.
                                if (idle.TotalDays > QlmDatabaseUtils.GetCloneReferenceMode(this))
                                {
                                    expiredList.Add(s1);
                                    remove = true;
                                }
                            }
                            catch
                            {
                                expiredList.Add(s1);
                                remove = true;
                            }
                        }
                    }

                    // Entries already marked by the idle check skip this test, so each entry adds
                    // its name at most once.
                    if (!remove && isCheckedOut)
                    {
                        DateTime releaseDate = XmlHelper.GetValue(this, nav2, StringResourceLookup.GetString(46413), DateTime.MinValue, true);
                        int duration = XmlHelper.GetValue(this, nav2, StringResourceLookup.GetString(46375), -1, true);
                        TimeSpan dt = ClockProvider2.GetCurrentDateTime() - releaseDate;

                        // dt.Days counts whole days only: with duration 3, a release 3 days 5
                        // hours ago gives 3 >= 3 and expires, while 2 days 23 hours gives 2 and
                        // does not. With the defaults, a missing duration (-1) expires any release
                        // time not in the future, and a missing release date (MinValue) yields a
                        // very large day count.
                        if (dt.Days >= duration)
                        {
                            expiredList.Add(s1);
                            remove = true;
                        }
                    }
                }

                if (expiredList.Count > 0)
                {
                    // The count is taken before the call because UpdateLicenseEntries removes
                    // matched names from expiredList; it also takes the lock and loads the
                    // document itself.
                    checkedOutCount = expiredList.Count;
                    UpdateLicenseEntries(expiredList);
                }
            }

            catch (Exception ex)
            {
                DiagnosticLogger.WriteLog(1, 80, StringResourceLookup.GetString(46391), ExceptionMessageFormatter.GetExceptionInfo(ex));
                throw;
            }
            finally
            {
                LockRegistry = lck;
            }

            return checkedOutCount;
        }

        /// <summary>
        /// Scans every entry in a fresh snapshot of dbPath and fills info from the first entry
        /// whose name equals userName ignoring case. found_at counts entries visited: without
        /// fuzzySearch the loop stops at the match, so found_at is its 1-based position; with
        /// fuzzySearch the scan runs to the end and found_at is the total. Example: a match second
        /// of three gives 2 or 3. With no match, found_at is the entry count and info is null.
        /// </summary>
        private bool LoadNodeInfo(string userName, bool fuzzySearch, out NodeInfo info, out int found_at)
        {
            bool retValue = false;

            found_at = 0;
            info = null;

            try
            {
                XPathDocument doc = new XPathDocument(dbPath);
                XPathNavigator nav1 = doc.CreateNavigator();
                XPathNodeIterator iter1 = nav1.Select(StringResourceLookup.GetString(46784));

                while (iter1.MoveNext())
                {
                    found_at = found_at + 1;

                    // Once a match is recorded, later entries in a fuzzy scan are only counted, so
                    // info describes the first match.
                    if (!retValue)
                    {
                        XPathNavigator nav2 = iter1.Current;

                        string s1 = XmlHelper.GetValue(nav2, StringResourceLookup.GetString(45619), "");

                        if (string.Compare(s1, userName, true) == 0)
                        {
                            retValue = true;

                            info = new NodeInfo();

                            info.nodeName = s1;
                            info.isclone = XmlHelper.GetValue(this, nav2, StringResourceLookup.GetString(36303), false, true);
                            info.releaseDate = XmlHelper.GetValue(this, nav2, StringResourceLookup.GetString(36339), DateTime.MinValue, true);
                            info.duration = XmlHelper.GetValue(this, nav2, StringResourceLookup.GetString(36189), -1, true);
                            string userData = XmlHelper.GetValue(this, nav2, StringResourceLookup.GetString(36293), "", false);
                            // The raw attribute string is decoded through UserDataDecoder before
                            // it is stored.
                            info.userData = UserDataDecoder.Decode(this, userData);

                            if (!fuzzySearch)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                // Logged and rethrown; the retry wrappers catch it, sleep and try again.
                DiagnosticLogger.WriteLog(1, 85, StringResourceLookup.GetString(36205), ExceptionMessageFormatter.GetExceptionInfo(ex));
                throw;
            }

            return retValue;
        }
    }
}
