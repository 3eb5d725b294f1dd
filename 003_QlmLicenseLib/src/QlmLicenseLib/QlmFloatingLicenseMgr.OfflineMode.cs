using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Management;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Text;
using System.Data;
using System.ServiceModel;

namespace QlmLicenseLib
{
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        /// <summary>
        /// Returns the text of the activated licenses node from the license store. It returns an
        /// empty string when the store cannot be loaded, when the node is absent, or on any
        /// exception; only a load failure or an exception sets message.
        /// </summary>
        public override string GetActivatedLicenses(out string message)
        {
            try
            {
                message = string.Empty;
                XmlDocument doc = LicenseDocumentReader.Load(this);
                if (doc == null)
                {
                    message = StringFormatter2.Format(MessagePrefixProvider.GetText(), dbPath);
                    return string.Empty;
                }
                XmlNode xns = XmlChildSelector.SelectSingleNode(doc, ResourceStringLookup.GetString(29333));
                if (xns == null)
                {
                    return string.Empty;
                }
                return NodeValueReader.Read(xns);
            }
            catch (Exception e)
            {
                message = ExceptionDescriber.Describe(e);
                ErrorReporter.Log(1, 210, ResourceStringLookup.GetString(29259), StringFormatter2.Format(ResourceStringLookup.GetString(29265), ExceptionDescriber.Describe(e)));
                return string.Empty;
            }
        }

        /// <summary>
        /// Compares the decoded content of dbFile with an expected value, ignoring case. The file
        /// is treated as valid only on an exact match.
        /// </summary>
        public override bool IsDbFileValid(string dbFile)
        {
            if (CaseInsensitiveMatcher.Compare(Base64Reader.Read(dbFile),
                               ResourceStringLookup.GetString(29626),
                               true) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///     Determines if the floating license subscription is currently running
        ///     offline.
        /// </summary>
        /// <returns>
        ///     True if the subscription is running offline, otherwise false.
        /// </returns>
        public override bool IsOffline(out bool wasOffline, out string errorMessage)
        {
            bool success = false;
            wasOffline = false;
            errorMessage = string.Empty;

            try
            {
                ErrorReporter.Log(4, 100, ResourceStringLookup.GetString(27387), StringFormatter2.Format(ResourceStringLookup.GetString(27079), _nodeName));
                var node = (NodeInfo)null;
                var siloIndex = 0;
                if (NodeStateQuery.FindNode(this, _nodeName, false, ref node, ref siloIndex))
                {
                    ErrorReporter.Log(4, 120, ResourceStringLookup.GetString(27387), MessageFormatter.Format(ResourceStringLookup.GetString(27053), _nodeName, siloIndex));
                    var offline = NodeOfflineChecker.IsOffline(node);
                    if (offline)
                    {
                        var offlineIndex = 0;
                        // Success is the negation of OfflineStateSetter.Update's return value, so
                        // a true result from Update reports the node as not offline.
                        success = !OfflineStateSetter.Update(this, NodeInfoOfflineQuery.Get(node), NodeInfoStateQuery.Get(node), out offlineIndex, out errorMessage);
                        ErrorReporter.Log(4, 125, ResourceStringLookup.GetString(27387), MessageFormatter.Format(ResourceStringLookup.GetString(26937), _nodeName, offlineIndex));
                        // When the offline state could not be confirmed, offline mode is switched
                        // off with duration -1 so the node does not stay flagged offline; the
                        // message from that call is discarded and errorMessage keeps the one from
                        // Update.
                        if (!success)
                        {
                            var temp = string.Empty;
                            OfflineModeApplier.Apply(this, false, -1, out temp);
                        }
                    }
                    else
                    {
                        ErrorReporter.Log(4, 130, ResourceStringLookup.GetString(27387), StringFormatter2.Format(ResourceStringLookup.GetString(24958), _nodeName));
                    }
                }
                else
                {
                    ErrorReporter.Log(4, 135, ResourceStringLookup.GetString(27387), StringFormatter2.Format(ResourceStringLookup.GetString(40879), _nodeName));
                    // The node was not found by name in the store, so the offline status is read
                    // from OfflineStatusReader instead, and wasOffline is set only on this path.
                    if (OfflineStatusReader.Read(this, out wasOffline, out errorMessage))
                    {
                        ErrorReporter.Log(4, 140, ResourceStringLookup.GetString(27387), StringFormatter2.Format(ResourceStringLookup.GetString(40192), _nodeName));
                        success = true;
                    }
                    else
                    {
                        ErrorReporter.Log(1, 145, ResourceStringLookup.GetString(27387), StringFormatter2.Format(ResourceStringLookup.GetString(24958), _nodeName));
                    }
                }
            }
            catch (Exception e)
            {
                ErrorReporter.Log(1, 150, ResourceStringLookup.GetString(27387), MessageFormatter.Format(ResourceStringLookup.GetString(39218), _nodeName, ExceptionDescriber.Describe(e)));
            }
            return success;
        }

        /// <summary>
        ///     Enables or disables off line mode dependent on the value of offline:
        ///     true - enable offline mode
        ///     false - disable offline mode
        /// </summary>
        /// <returns>
        ///     True if successful, otherwise false.
        /// </returns>
        public override bool SetOfflineMode(bool offline, out string errorMessage)
        {
            bool success = false;

            bool offlineMode = offline;
            // Unlike SetOfflineModeEx, this always uses the maximum offline duration and writes no
            // node values. It also does not catch exceptions, so any thrown by the applier reach
            // the caller.
            success = OfflineModeApplier.Apply(this, offlineMode, DurationLimitProvider.GetMaxOfflineDuration(ConfigProvider.GetConfig(licenseValidator)), out errorMessage);
            return success;
        }

        /// <summary>
        ///     Enables or disables off line mode dependent on the offline value:
        ///     true - enables offline mode for a specific number of days based on offlineDuration. If
        ///     offlineDuration is greater than the maximum offline duration, the maximum offline
        ///     duration is used.
        ///     false - disables offline mode.
        /// </summary>
        /// <param name="offline">            True to go offline, false to go online.</param>
        /// <param name="offlineDuration">    Number of days to stay offline.</param>
        /// <returns>   True if successful, otherwise false.</returns>
        public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            List<LicenseRecord> nodeValues = null;
            bool success = false;
            errorMessage = String.Empty;

            try
            {
                // Durations above the configured maximum are clamped to it. For example, with a
                // maximum of 30, a request for 45 days stores 30. Values at or below the maximum,
                // including zero and negatives, pass through unchanged.
                if (offlineDuration > DurationLimitProvider.GetMaxOfflineDuration(ConfigProvider.GetConfig(licenseValidator)))
                {
                    offlineDuration = DurationLimitProvider.GetMaxOfflineDuration(ConfigProvider.GetConfig(licenseValidator));
                }
                // The offline values are written to the node only after the mode itself was set,
                // so a failed mode change leaves the node record untouched.
                bool modeSet = OfflineModeSetter.Set(this, offline, offlineDuration, out errorMessage);
                if (modeSet)
                {
                    // The three values written are the offline flag, the time of the change
                    // formatted with the configured culture, and the clamped duration.
                    nodeValues = ListFactory2.Create(3);
                    ListAdder.Add(nodeValues, ParamFactory.Create(ResourceStringLookup.GetString(38034), ValueWrapper.Wrap(this, ByRefBoxer.Box(ref offline))));
                    DateTime now = ClockProvider.Now();
                    ListAdder.Add(nodeValues, ParamFactory.Create(ResourceStringLookup.GetString(38074), ValueWrapper.Wrap(this, DateFormatter.Format(ref now, ResourceStringLookup.GetString(38001), CultureProvider.GetCulture()))));
                    ListAdder.Add(nodeValues, ParamFactory.Create(ResourceStringLookup.GetString(38058), ValueWrapper.Wrap(this, ErrorCodeProvider.Convert(ref offlineDuration))));
                    success = NodeListSetter.Set(this, _nodeName, nodeValues);
                }
            }
            catch (Exception e)
            {
                // The exception text is appended to any message OfflineModeSetter.Set already
                // produced instead of replacing it.
                errorMessage = StringJoiner.Join(errorMessage, ExceptionDescriber.Describe(e));
            }
            return success;
        }

        /// <summary>
        ///     Returns the UserData1 stored in the license store.
        ///     Return True if successful, false otherwise.
        /// </summary>
        public override bool GetUserData1(out string userData1, out string errorMessage)
        {
            bool success = false;
            userData1 = string.Empty;
            errorMessage = string.Empty;

            try
            {
                // A store that cannot be loaded returns false here instead of throwing, so the
                // outer catch only sees failures that occur while reading.
                var doc = LicenseDocumentReader.Load(this);
                if (doc == null)
                {
                    errorMessage = StringFormatter2.Format(ErrorTemplateProvider3.GetText(), dbPath);
                    return false;
                }
                XmlNode userData = XmlChildSelector.SelectSingleNode(doc, ResourceStringLookup.GetString(37459));
                if (userData != null)
                {
                    try
                    {
                        var encodedUserData = NodeValueGetter.GetValue(this, userData, ResourceStringLookup.GetString(37488));
                        userData1 = UserDataDecoder.Decode(this, encodedUserData);
                        success = true;
                    }
                    catch (Exception ex)
                    {
                        errorMessage = MessageFormatter.Format(ErrorTemplateProvider.GetText(), dbPath, ExceptionDescriber.Describe(ex));
                        ErrorReporter.Log(1, 60, ResourceStringLookup.GetString(37386), errorMessage);
                    }
                }
            }
            catch (Exception e)
            {
                errorMessage = MessageFormatter.Format(ErrorTemplateProvider2.GetText(), dbPath, ExceptionDescriber.Describe(e));
                ErrorReporter.Log(1, 5, ResourceStringLookup.GetString(37386), errorMessage);
                throw;
            }
            return success;
        }

        /// <summary>
        ///     Sets the UserData1 for the floating license manager.
        /// </summary>
        /// <param name="userData1">    The user data 1.</param>
        /// <param name="errorMsg">     Message describing the error.</param>
        /// <returns>
        ///     True if it succeeds, false if it fails.
        /// </returns>
        public override bool SetUserData1(string userData1, out string errorMsg)
        {
            List<LicenseRecord> nodeValues = null;
            bool success = false;
            errorMsg = string.Empty;

            try
            {
                // The value is encoded before storing; GetUserData1 decodes it on read, so both
                // sides must use the matching pair.
                userData1 = UserDataEncoder.Encode(this, userData1);
                nodeValues = ListFactory2.Create(1);
                ListAdder.Add(nodeValues, ParamFactory.Create(ResourceStringLookup.GetString(37058), userData1));
                // The value is written under a fixed parameter name for this manager's own node,
                // not for a node chosen by the caller.
                success = NodeParamSetter.Set(this, _nodeName, ResourceStringLookup.GetString(37094), nodeValues);
            }
            catch (Exception e)
            {
                success = false;
                errorMsg = ExceptionDescriber.Describe(e);
            }
            return success;
        }

        /// <summary>
        ///     Returns a node's individual UserData1 value.
        /// </summary>
        /// <param name="nodeName">        Name of the floating license node we are reading the setting for.</param>
        /// <param name="userData1">       [out] The user data 1 of the node.</param>
        /// <param name="errorMessage">    [out] Messages describing the error.</param>
        /// <returns>
        ///     true if it succeeds, false if it fails.
        /// </returns>
        public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMessage)
        {
            NodeInfo node = null;
            int address = 0;
            bool success = false;

            userData1 = String.Empty;
            errorMessage = String.Empty;

            if (NodeLookup.Find(this, nodeName, false, ref node, ref address))
            {
                userData1 = NodeDataReader.ReadUserData1(node);
                success = true;
            }
            return success;
        }

        /// <summary>
        ///     Sets the UserData for the specified node name.
        /// </summary>
        /// <param name="nodeName">        Name of the node to set the UserData for.</param>
        /// <param name="userData1">       The user data 1.</param>
        /// <param name="errorMessage">    [out] The error message.</param>
        /// <returns>
        ///     True if it succeeds, false if it fails.
        /// </returns>
        public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMessage)
        {
            List<LicenseRecord> nodeValues = null;
            bool success = false;
            errorMessage = string.Empty;

            try
            {
                userData1 = UserDataEncoder.Encode(this, userData1);
                // The list is created with a capacity of 3, but only one value is added here.
                nodeValues = ListFactory2.Create(3);
                ListAdder.Add(nodeValues, ParamFactory.Create(ResourceStringLookup.GetString(36604), userData1));
                success = NodeListSetter.Set(this, nodeName, nodeValues);
            }
            catch (Exception e)
            {
                errorMessage = StringJoiner.Join(errorMessage, ExceptionDescriber.Describe(e));
            }
            return success;
        }

        /// <summary>
        /// Refreshes the cached machine name and clears a configuration value; the config is looked
        /// up again for the write after the null check.
        /// </summary>
        private void RefreshComputerName()
        {
            computerName = MachineNameProvider.GetName();
            if (ConfigProvider.GetConfig(licenseValidator) != null)
            {
                ConfigWriter.Write(ConfigProvider.GetConfig(licenseValidator), string.Empty);
            }
        }
    }
}
