/*
 * Handles offline mode and encoded user data for a floating license manager whose state lives in
 * an XML document loaded from `dbPath` and in per-node records. Reads go through
 * `LicenseDocumentSource.LoadDocument` plus an XPath-style node lookup, or through a node lookup
 * by name. Writes build small name/value lists and save them either with `NodeRegistrar.Save`
 * under a node name or with `ActivationRecorder.Record`. Offline duration is capped by a maximum
 * taken from the validator's license store. Most methods turn exceptions into an error message and
 * a false or empty result; `GetUserData1` is the exception, since it rethrows failures from its
 * outer block.
 */
using System;
using System.Collections.Generic;
using System.Xml;
namespace QlmLicenseLib
{
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        /// <summary>
        /// Returns the text of one node from the loaded document. An empty result can mean three
        /// things: the document failed to load (`message` names `dbPath`), the node was absent
        /// (`message` stays empty), or an exception occurred (`message` is set and the failure
        /// logged at level 1).
        /// </summary>
        public override string GetActivatedLicenses(out string message)
        {
            System.Xml.XmlNode xmlNode;
            bool flag;
            string empty;
            message = string.Empty;
            try
            {
                System.Xml.XmlDocument xmlDocumentDbFile = LicenseDocumentSource.LoadDocument(this);
                if (xmlDocumentDbFile != null)
                {
                    // When the node is missing, control falls through to the shared empty return
                    // at the end without setting any message.
                    xmlNode = SingletonHolder045.SelectSingleNode(xmlDocumentDbFile, StringResourceLookup.Get(3799));
                    flag = xmlNode == null;
                    if (!flag)
                    {
                        empty = NodeValueReader.Read(xmlNode);
                        return empty;
                    }
                }
                else
                {
                    message = MessageFormatter.Format(MessageTemplates.GetDatabaseAccessError(), this.dbPath);
                }
            }
            catch (System.Exception exception1)
            {
                System.Exception exception = exception1;
                message = ExceptionMessageFormatter.GetMessages(exception);
                DiagnosticLogger.Log(1, 210, StringResourceLookup.Get(1739), MessageFormatter.Format(StringResourceLookup.Get(7187), ExceptionMessageFormatter.GetMessages(exception)));
            }
            empty = string.Empty;
            return empty;
        }

        /// <summary>
        /// Validity rests only on the file's extension compared against a resource string; the
        /// file's existence and content are never examined.
        /// </summary>
        public override bool IsDbFileValid(string dbFile)
        {
            bool result;
            bool flag = (StringComparer.Compare(FileExtensionGetter.GetExtension(dbFile), StringResourceLookup.Get(8172), true) == 0);
            if (!flag)
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns true when this node counts as offline. If the node record exists and passes
        /// `NodeInfoChecker`, a failing activation token check means offline. If no record exists,
        /// the answer comes from `OfflineStatusQuery`, which is the only branch that can set
        /// `wasOffline`. Any exception is logged and yields false.
        /// </summary>
        public override bool IsOffline(out bool wasOffline, out string errorMessage)
        {
            bool flag = false;
            wasOffline = false;
            errorMessage = string.Empty;
            try
            {
                DiagnosticLogger.Log(4, 100, StringResourceLookup.Get(8010), MessageFormatter.Format(StringResourceLookup.Get(8039), this._nodeName));
                NodeInfo nodeInfo = null;
                int num = 0;
                bool node = NodeActivator.GetNode(this, this._nodeName, false, ref nodeInfo, ref num);
                if (node)
                {
                    DiagnosticLogger.Log(4, 120, StringResourceLookup.Get(8010), MessageFormatterEx.Format(StringResourceLookup.Get(7960), this._nodeName, (object)num));
                    bool flag2 = NodeInfoChecker.Check(nodeInfo);
                    if (flag2)
                    {
                        int num2 = 0;
                        // The token check result is negated, so a failed check is what marks the
                        // node as offline; `num2` carries a code that only feeds the log below.
                        flag = !ActivationTokenChecker.Check(this, NodeAddressReader.Read(nodeInfo), NodeIdGetter.Get(nodeInfo), ref num2, ref errorMessage);
                        DiagnosticLogger.Log(4, 125, StringResourceLookup.Get(8010), MessageFormatterEx.Format(StringResourceLookup.Get(7907), this._nodeName, (object)num2));
                        bool flag3 = !flag;
                        if (flag3)
                        {
                            string text;
                            // The node is online, so the offline state is cleared with a duration
                            // of -1. The return value and the message from this call are both
                            // discarded.
                            ActivationStateSetter.SetOfflineMode(this, false, -1, out text);
                        }
                    }
                    else
                    {
                        // The record exists but fails `NodeInfoChecker`, so the method returns
                        // false without trying the offline query.
                        DiagnosticLogger.Log(4, 130, StringResourceLookup.Get(8010), MessageFormatter.Format(StringResourceLookup.Get(7847), this._nodeName));
                    }
                }
                else
                {
                    DiagnosticLogger.Log(4, 135, StringResourceLookup.Get(8010), MessageFormatter.Format(StringResourceLookup.Get(7767), this._nodeName));
                    bool offlineSwitch = OfflineStatusQuery.Query(this, ref wasOffline, ref errorMessage);
                    if (offlineSwitch)
                    {
                        DiagnosticLogger.Log(4, 140, StringResourceLookup.Get(8010), MessageFormatter.Format(StringResourceLookup.Get(7804), this._nodeName));
                        flag = true;
                    }
                    else
                    {
                        DiagnosticLogger.Log(1, 145, StringResourceLookup.Get(8010), MessageFormatter.Format(StringResourceLookup.Get(7847), this._nodeName));
                    }
                }
            }
            catch (System.Exception exception1)
            {
                System.Exception exception = exception1;
                DiagnosticLogger.Log(1, 150, StringResourceLookup.Get(8010), MessageFormatterEx.Format(StringResourceLookup.Get(6630), this._nodeName, ExceptionMessageFormatter.GetMessages(exception)));
            }
            return flag;
        }

        public override bool SetOfflineMode(bool offline, out string errorMessage)
        {
            // Sets the mode with the store's maximum offline days as the duration instead of a
            // caller-supplied one.
            return ActivationStateSetter.SetOfflineMode(this, offline, DurationLimits.GetMaxOfflineDays(LicenseStoreAccessor.GetStore(this.validator)), out errorMessage);
        }

        /// <summary>
        /// Caps the requested duration, asks `ModeChanger` whether the change is allowed, then
        /// saves the flag, a timestamp and the duration under `_nodeName`. Exception text is
        /// appended after any message that `CanChange` already wrote.
        /// </summary>
        public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            bool flag = false;
            errorMessage = string.Empty;
            try
            {
                // Only the upper bound is enforced. For example, with a maximum of 30, a request
                // of 45 is stored as 30, while 0 or a negative value passes unchanged to
                // `CanChange`.
                bool flag2 = offlineDuration > DurationLimits.GetMaxOfflineDays(LicenseStoreAccessor.GetStore(this.validator));
                if (flag2)
                {
                    offlineDuration = DurationLimits.GetMaxOfflineDays(LicenseStoreAccessor.GetStore(this.validator));
                }
                bool flag4 = ModeChanger.CanChange(this, offline, offlineDuration, ref errorMessage);
                if (flag4)
                {
                    List<ConfigPair> list = ListCreator.Create(3);
                    ListAdder.Add(list, NameValueEntryFactory.Create(StringResourceLookup.Get(59820), CallContextFactory.Prepare(this, SingletonHolder344.Format(ref offline))));
                    // The current time is formatted with a resource format string and the clock
                    // provider's culture, so the stored text depends on that culture.
                    DateTime now = ClockProvider2.GetNow();
                    ListAdder.Add(list, NameValueEntryFactory.Create(StringResourceLookup.Get(5048), CallContextFactory.Prepare(this, DateFormatter.Format(ref now, StringResourceLookup.Get(59786), ClockProvider.GetCulture()))));
                    ListAdder.Add(list, NameValueEntryFactory.Create(StringResourceLookup.Get(5030), CallContextFactory.Prepare(this, DaysOfflineFormatter.Format(ref offlineDuration))));
                    flag = NodeRegistrar.Save(this, this._nodeName, list);
                }
            }
            catch (System.Exception exception1)
            {
                System.Exception exception = exception1;
                errorMessage = StringConcatenator.ConcatenateWithNewLine(errorMessage, ExceptionMessageFormatter.GetMessages(exception));
            }
            return flag;
        }

        /// <summary>
        /// Reads the user-data node from the loaded document, then reads a value from it and
        /// decodes it. A missing document gives false plus a message naming `dbPath`. A missing
        /// node gives false with an empty message.
        /// </summary>
        public override bool GetUserData1(out string userData1, out string errorMessage)
        {
            bool flag = false;
            userData1 = string.Empty;
            errorMessage = string.Empty;
            try
            {
                System.Xml.XmlDocument xmlDocumentDbFile = LicenseDocumentSource.LoadDocument(this);
                bool flag3 = xmlDocumentDbFile == null;
                if (flag3)
                {
                    errorMessage = MessageFormatter.Format(DbMissingErrorText.GetText(), this.dbPath);
                    return false;
                }
                System.Xml.XmlNode xmlNode = SingletonHolder045.SelectSingleNode(xmlDocumentDbFile, StringResourceLookup.Get(59560));
                bool flag4 = xmlNode != null;
                if (flag4)
                {
                    // Read and decode failures are caught here and turned into a logged false
                    // result, so only failures outside this block reach the outer handler.
                    try
                    {
                        string text = DbValueReader.ReadValue(this, xmlNode, StringResourceLookup.Get(60120));
                        userData1 = UserDataDecoder.Decode(this, text);
                        flag = true;
                    }
                    catch (System.Exception exception1)
                    {
                        System.Exception exception = exception1;
                        errorMessage = MessageFormatterEx.Format(DbErrorTextSource.GetText(), this.dbPath, ExceptionMessageFormatter.GetMessages(exception));
                        DiagnosticLogger.Log(1, 60, StringResourceLookup.Get(60145), errorMessage);
                    }
                }
            }
            catch (System.Exception exception2)
            {
                System.Exception exception3 = exception2;
                errorMessage = MessageFormatterEx.Format(DbFileErrorText.GetText(), this.dbPath, ExceptionMessageFormatter.GetMessages(exception3));
                DiagnosticLogger.Log(1, 5, StringResourceLookup.Get(60145), errorMessage);
                // Unlike the other methods here, the outer handler logs the error and rethrows it
                // instead of returning false.
                throw;
            }
            return flag;
        }

        /// <summary>
        /// Encodes the value before storing it. It records through `ActivationRecorder` under a
        /// resource key, not through `NodeRegistrar` as the per-node setter does. Failures return
        /// false with the exception text.
        /// </summary>
        public override bool SetUserData1(string userData1, out string errorMsg)
        {
            bool flag = false;
            errorMsg = string.Empty;
            try
            {
                userData1 = UserDataEncoder.Encode(this, userData1);
                List<ConfigPair> list = ListCreator.Create(1);
                ListAdder.Add(list, NameValueEntryFactory.Create(StringResourceLookup.Get(58846), userData1));
                flag = ActivationRecorder.Record(this, this._nodeName, StringResourceLookup.Get(58820), list);
            }
            catch (System.Exception exception1)
            {
                System.Exception exception = exception1;
                errorMsg = ExceptionMessageFormatter.GetMessages(exception);
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Looks the node up by the given name with `NodeSetter.GetNode` and returns whatever
        /// `NodeDataReader` yields, with no decode step in this method. There is no try/catch, so
        /// exceptions propagate, and `errorMessage` is always empty.
        /// </summary>
        public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMessage)
        {
            errorMessage = string.Empty;
            userData1 = string.Empty;
            NodeInfo nodeInfo = null;
            int num = 0;
            bool node = NodeSetter.GetNode(this, nodeName, false, ref nodeInfo, ref num);
            if (node)
            {
                userData1 = NodeDataReader.ReadUserData(nodeInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Encodes the value and saves it under the caller's `nodeName` with `NodeRegistrar.Save`,
        /// the same save path `SetOfflineModeEx` uses for `_nodeName`.
        /// </summary>
        public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMessage)
        {
            bool flag = false;
            errorMessage = string.Empty;
            try
            {
                userData1 = UserDataEncoder.Encode(this, userData1);
                List<ConfigPair> list = ListCreator.Create(3);
                ListAdder.Add(list, NameValueEntryFactory.Create(StringResourceLookup.Get(58864), userData1));
                flag = NodeRegistrar.Save(this, nodeName, list);
            }
            catch (System.Exception exception1)
            {
                System.Exception exception = exception1;
                errorMessage = StringConcatenator.ConcatenateWithNewLine(errorMessage, ExceptionMessageFormatter.GetMessages(exception));
            }
            return flag;
        }

        /// <summary>
        /// Replaces the cached `computerName`, then writes an empty string through `ConfigWriter`
        /// to the validator's store, but only when that store is not null.
        /// </summary>
        private void RefreshComputerName()
        {
            this.computerName = ServerErrorDefaults.GetComputerName();
            bool flag = LicenseStoreAccessor.GetStore(this.validator) != null;
            if (flag)
            {
                ConfigWriter.Write(LicenseStoreAccessor.GetStore(this.validator), string.Empty);
            }
        }
    }
}
