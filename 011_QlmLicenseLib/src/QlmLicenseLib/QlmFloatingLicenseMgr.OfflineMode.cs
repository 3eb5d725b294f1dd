/*
 * Offline-mode and per-node user-data members of the floating license manager, one part of a
 * partial class. Reads come either from the XML document that ConfigLoader builds for this
 * instance or from the node collection. Writes go to OfflineModeSetter, OfflineSwitch,
 * NodeListDownloader or NodeListUploader, usually with a name-value list built here. Most methods
 * report failure through a false or empty result plus an out message instead of throwing, but
 * GetUserData1 rethrows errors from its outer block and SetOfflineMode has no catch at all.
 * IsOffline can switch offline mode off as a side effect of its check.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Collections.Concurrent;
using QlmServerUtils;
using System.Net.Http;
using Newtonsoft.Json;
using QlmServerUtils.Machinery;
using QlmAspService;

namespace QlmLicenseLib
{
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        /// <summary>
        /// Returns the inner XML of one node selected from the loaded document, or an empty string;
        /// on an exception it sets message and also logs it.
        /// </summary>
        public override string GetActivatedLicenses(out string message)
        {
            string result = string.Empty;
            message = string.Empty;
            try
            {
                XmlDocument xmlDoc = ConfigLoader.GetXmlDocument(this);
                if (xmlDoc != null)
                {
                    // If no node matches, result stays empty and message stays empty, so the call
                    // looks like a success with nothing activated.
                    XmlNode nodeLicenses = NodeSelector.SelectSingleNode(xmlDoc, StringTable.Lookup(122448));
                    if (nodeLicenses != null)
                    {
                        result = NodeOfflineReader.GetInnerXml(nodeLicenses);
                    }
                }
                else
                {
                    // A null document means the configuration could not be loaded; the message
                    // includes dbPath so the caller can see which file was tried.
                    message = MessageFormatter2.Format(AppDirectory.GetText(), this.dbPath);
                }
            }
            catch (System.Exception exp)
            {
                message = Holder108.GetMessage(exp);
                StaticHolder118.LogMessage(1, 210, StringTable.Lookup(119900), MessageFormatter2.Format(StringTable.Lookup(119867), Holder108.GetMessage(exp)));
                result = string.Empty;
            }
            return result;
        }
        
        /// <summary>
        /// Only the extension that LogFileResolver extracts is compared with one looked-up string;
        /// the file is never opened or checked for existence. Any comparison result other than 0
        /// gives false.
        /// </summary>
        public override bool IsDbFileValid(string dbFile)
        {
            bool validFile = false;
            if (StringComparer.StringCompare(LogFileResolver.GetExtension(dbFile), StringTable.Lookup(118475), true) == 0)
            {
                validFile = true;
            }
            else
            {
                validFile = false;
            }
            return validFile;
        }
        
        /// <summary>
        /// Takes one of two paths. If the node is in the node collection, its validity and software
        /// dates decide the result. If not, OnlineStatusReader decides. Exceptions are logged only,
        /// so the caller gets false with an empty errorMessage.
        /// </summary>
        public override bool IsOffline(out bool wasOffline, out string errorMessage)
        {
            bool rslt = false;
            wasOffline = false;
            errorMessage = string.Empty;
            try
            {
                StaticHolder118.LogMessage(4, 100, StringTable.Lookup(118409), MessageFormatter2.Format(StringTable.Lookup(115035), this._nodeName));
                NodeInfo NodeInfo = null;
                int NodeDuration = 0;
                // The false argument and the NodeDuration ref are passed straight through;
                // NodeDuration is only logged below.
                bool gotNode = NodeStatusReader.GetNodeFromNodeCollection(this, this._nodeName, false, ref NodeInfo, ref NodeDuration);
                if (gotNode)
                {
                    StaticHolder118.LogMessage(4, 120, StringTable.Lookup(118409), ErrorFormatter.Format(StringTable.Lookup(115829), this._nodeName, NodeDuration));
                    if (NodeInfoChecker.IsNodeValid(NodeInfo))
                    {
                        int daysForward = 0;
                        // The date check is inverted. Offline is reported as true when the
                        // licenses fail the software-date check. daysForward is filled by the
                        // checker and logged on the next line.
                        rslt = !OfflineStateChecker.IsLicensesValidBasedOnSoftwareDates(this, NodeAddressResolver.GetAddress(NodeInfo), NodeIdResolver.GetId(NodeInfo), ref daysForward, ref errorMessage);
                        StaticHolder118.LogMessage(4, 125, StringTable.Lookup(118409), ErrorFormatter.Format(StringTable.Lookup(115765), this._nodeName, daysForward));
                        if (rslt == false)
                        {
                            string modeMessage = null;
                            // When the date check passes, offline mode is turned off with duration
                            // -1, and any message from that call is discarded.
                            OfflineModeSetter.SetOfflineMode(this, false, -1, ref modeMessage);
                        }
                    }
                    else
                    {
                        // An invalid node leaves rslt false and does not touch offline mode.
                        StaticHolder118.LogMessage(4, 130, StringTable.Lookup(118409), MessageFormatter2.Format(StringTable.Lookup(115941), this._nodeName));
                    }
                }
                else
                {
                    StaticHolder118.LogMessage(4, 135, StringTable.Lookup(118409), MessageFormatter2.Format(StringTable.Lookup(115964), this._nodeName));
                    // Only this fallback path can set wasOffline; on the node-found path it stays
                    // false.
                    if (OnlineStatusReader.IsOffline(this, ref wasOffline, ref errorMessage))
                    {
                        StaticHolder118.LogMessage(4, 140, StringTable.Lookup(118409), MessageFormatter2.Format(StringTable.Lookup(115851), this._nodeName));
                        rslt = true;
                    }
                    else
                    {
                        StaticHolder118.LogMessage(1, 145, StringTable.Lookup(118409), MessageFormatter2.Format(StringTable.Lookup(115941), this._nodeName));
                    }
                }
            }
            catch (System.Exception exp)
            {
                StaticHolder118.LogMessage(1, 150, StringTable.Lookup(118409), ErrorFormatter.Format(StringTable.Lookup(116600), this._nodeName, Holder108.GetMessage(exp)));
            }
            return rslt;
        }
        
        /// <summary>
        /// Always uses the default duration taken from the encryption settings. Unlike
        /// SetOfflineModeEx there is no try block, so exceptions reach the caller.
        /// </summary>
        public override bool SetOfflineMode(bool offline, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            result = OfflineModeSetter.SetOfflineMode(this, offline, OfflineDurationCalculator.GetDefaultOfflineDuration(EncryptionSettingsReader.GetSettings(licenseSettings)), ref errorMessage);
            return result;
        }
        
        /// <summary>
        /// Switches the local offline state first, then reports the change to the server. The
        /// returned value is the result of the server call, so a local switch that succeeds
        /// followed by a failed report still returns false.
        /// </summary>
        public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            List<QlmFloatingLicenseMgr.NameValuePair> coupletList_Send = null;
            bool result = false;
            errorMessage = string.Empty;
            try
            {
                // Caps the requested duration at the default. For example, with a default of 30, a
                // request of 45 becomes 30, while a request of 10 is kept.
                if (offlineDuration > OfflineDurationCalculator.GetDefaultOfflineDuration(EncryptionSettingsReader.GetSettings(licenseSettings)))
                {
                    offlineDuration = OfflineDurationCalculator.GetDefaultOfflineDuration(EncryptionSettingsReader.GetSettings(licenseSettings));
                }
                // OfflineSwitch is used here, not the OfflineModeSetter used by SetOfflineMode and
                // IsOffline. The list is built only if the switch succeeds.
                if (OfflineSwitch.SetOfflineMode(this, offline, offlineDuration, ref errorMessage))
                {
                    coupletList_Send = NameValueListFactory.Create(3);
                    NameValueListWriter.Add(coupletList_Send, NameValueFactory.Create(StringTable.Lookup(116477), ParamValueFormatter.CreateGenericCoupletValue(this, Holder512.ToText(ref offline))));
                    DateTime now = Holder094.GetNow();
                    // The timestamp is formatted with a looked-up format string and Holder290's
                    // culture, so the text sent depends on both.
                    NameValueListWriter.Add(coupletList_Send, NameValueFactory.Create(StringTable.Lookup(116295), ParamValueFormatter.CreateGenericCoupletValue(this, DateFormatter.Format(ref now, StringTable.Lookup(116318), Holder290.GetCulture()))));
                    NameValueListWriter.Add(coupletList_Send, NameValueFactory.Create(StringTable.Lookup(116389), ParamValueFormatter.CreateGenericCoupletValue(this, Holder473.ToText(ref offlineDuration))));
                    result = NodeListUploader.OfflineInformCertificateServer(this, this._nodeName, coupletList_Send);
                }
            }
            catch (System.Exception exp)
            {
                // errorMessage may already hold text from OfflineSwitch, so the exception text is
                // appended to it rather than replacing it.
                errorMessage = Holder242.Concat(errorMessage, Holder108.GetMessage(exp));
            }
            return result;
        }

        /// <summary>
        /// Reads from the XML document. It returns false with a message when the document is null,
        /// and false with an empty message when the node is absent.
        /// </summary>
        public override bool GetUserData1(out string userData1, out string errorMessage)
        {
            bool result = false;
            userData1 = string.Empty;
            errorMessage = string.Empty;
            try
            {
                XmlDocument xmlDocument = ConfigLoader.GetXmlDocument(this);
                if (xmlDocument == null)
                {
                    errorMessage = MessageFormatter2.Format(DbPathLabel.GetText(), this.dbPath);
                    return false;
                }
                XmlNode xmlNode = NodeSelector.SelectSingleNode(xmlDocument, StringTable.Lookup(113017));
                if (xmlNode != null)
                {
                    try
                    {
                        // Read failures are caught here, logged, and turned into a false result;
                        // only errors outside this inner block reach the outer catch.
                        string cleanUserData1 = ReadXmlSetting.GetNodeSetting(this, xmlNode, StringTable.Lookup(113912));
                        // The stored value goes through UserDataDecoder before it is handed back,
                        // which pairs with the sanitizing done in SetUserData1.
                        userData1 = UserDataDecoder.CreateCleanOutGoingString(this, cleanUserData1);
                        result = true;
                    }
                    catch (System.Exception ex)
                    {
                        errorMessage = ErrorFormatter.Format(DbErrorLabel.GetText(), this.dbPath, Holder108.GetMessage(ex));
                        StaticHolder118.LogMessage(1, 60, StringTable.Lookup(114491), errorMessage);
                    }
                }
            }
            catch (System.Exception ex2)
            {
                errorMessage = ErrorFormatter.Format(DbWriteErrorLabel.GetText(), this.dbPath, Holder108.GetMessage(ex2));
                StaticHolder118.LogMessage(1, 5, StringTable.Lookup(114491), errorMessage);
                // Rethrows after logging, so callers of this method must be ready for exceptions
                // even though it also returns a message.
                throw;
            }
            return result;
        }

        /// <summary>
        /// Sanitizes the value, wraps it in a single name-value pair, and sends it through
        /// NodeListDownloader.UpdateUserData for this instance's node. Any exception becomes false
        /// plus the exception message.
        /// </summary>
        public override bool SetUserData1(string userData1, out string errorMsg)
        {
            List<QlmFloatingLicenseMgr.NameValuePair> coupletList = null;
            bool result = false;
            errorMsg = string.Empty;
            try
            {
                userData1 = UserDataSanitizer.CreateCleanInComingString(this, userData1);
                coupletList = NameValueListFactory.Create(1);
                NameValueListWriter.Add(coupletList, NameValueFactory.Create(StringTable.Lookup(114423), userData1));
                result = NodeListDownloader.UpdateUserData(this, this._nodeName, StringTable.Lookup(114203), coupletList);
            }
            catch (System.Exception ex)
            {
                errorMsg = Holder108.GetMessage(ex);
                result = false;
            }
            return result;
        }
        
        /// <summary>
        /// Reads from the node collection rather than the XML document. A missing node gives false
        /// with both out strings empty, and errorMessage is never set on any path.
        /// </summary>
        public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMessage)
        {
            NodeInfo nodeInfo = null;
            int num = 0;
            bool flag = false;
            errorMessage = string.Empty;
            userData1 = string.Empty;
            bool gotNode = NodeInfoLoader.GetNodeFromNodeCollection(this, nodeName, false, ref nodeInfo, ref num);
            if (gotNode)
            {
                userData1 = NodeUserDataReader.GetUserData1(nodeInfo);
                flag = true;
            }
            else
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Sends the value for the named node, not this instance's node, through the same
        /// OfflineInformCertificateServer path that SetOfflineModeEx uses, after the same
        /// sanitizing as SetUserData1.
        /// </summary>
        public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMessage)
        {
            List<QlmFloatingLicenseMgr.NameValuePair> list = null;
            bool result = false;
            errorMessage = string.Empty;
            try
            {
                userData1 = UserDataSanitizer.CreateCleanInComingString(this, userData1);
                list = NameValueListFactory.Create(3);
                NameValueListWriter.Add(list, NameValueFactory.Create(StringTable.Lookup(110949), userData1));
                result = NodeListUploader.OfflineInformCertificateServer(this, nodeName, list);
            }
            catch (System.Exception ex)
            {
                errorMessage = Holder242.Concat(errorMessage, Holder108.GetMessage(ex));
            }
            return result;
        }

        /// <summary>
        /// Stores the machine name in computerName. ConfigWriter is called with an empty string
        /// only when the encryption settings object is not null.
        /// </summary>
        private void InitComputerState()
        {
            computerName = MachineNameProvider.GetMachineName();
            bool hasSettings = EncryptionSettingsReader.GetSettings(licenseSettings) != null;
            if (hasSettings)
            {
                ConfigWriter.Write(EncryptionSettingsReader.GetSettings(licenseSettings), string.Empty);
            }
        }
    }
}
