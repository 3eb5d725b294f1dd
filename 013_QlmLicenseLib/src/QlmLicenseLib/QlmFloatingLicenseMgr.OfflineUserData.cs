/*
 * Implements the offline-mode and UserData1 members of the floating license manager, plus private
 * helpers that refresh the computer name and classify the database's activation status. IsOffline
 * finds the node named by _nodeName, reads its stored offline flag and, when HolderNode502.Check
 * succeeds, brings the node back online through HolderNode472.SetOfflineMode. SetOfflineModeEx
 * caps the requested duration at the license file's offline limit and, once the duration is set,
 * writes a record of flag, current time and duration to that node. IsOffline, SetOfflineModeEx and
 * both UserData1 setters catch exceptions and report failure through false and an out message.
 * SetOfflineMode and GetUserData1PerNode have no handler, and GetUserData1 logs and rethrows
 * failures outside its inner read.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        /// <summary>
        /// Determines if the current node is offline.
        /// </summary>
        /// <param name="wasOffline">(out)   true if node was previously offline</param>
        /// <param name="errorMessage">(out) error message.</param>
        /// <returns>
        /// true if node is offline, false otherwise.
        /// </returns>
        public override bool IsOffline(out bool wasOffline, out string errorMessage)
        {
            // Filled in by the lookup below and read only when the lookup reports the node was
            // found.
            NodeInfo node = null;
            int copyNumber = 0;
            // isReturn starts false, so any path that does not set it, including a caught
            // exception, reports the node as online.
            bool isNodeFound, isOfflineNode, isReturn = false;
            int checkResult;
            string errMsg;
            bool isStillOffline;

            // wasOffline is assigned by the reader only in the node-not-found branch; on every
            // other path the caller gets false.
            wasOffline = false;
            errorMessage = string.Empty;
            try
            {
                Logger3.Write(4, 100, StringTable.Get(31965), MessageFormatter2.Format(StringTable.Get(31934), _nodeName));
                // The false argument and the ref outputs are passed through unchanged; copyNumber
                // is used here only for logging.
                isNodeFound = NodeLookup.FindNode(this, _nodeName, false, ref node, ref copyNumber);

                if (isNodeFound)
                {
                    Logger3.Write(4, 120, StringTable.Get(31965), MessageFormatter4.Format(StringTable.Get(32573), _nodeName, copyNumber));

                    // A stored flag on the node record decides whether the offline check runs at
                    // all; a node without the flag is treated as online.
                    isOfflineNode = NodeUserDataReader.Read(node);

                    if (isOfflineNode)
                    {
                        // The result is inverted. If Check returns false, the node stays offline
                        // and true is returned. If Check returns true, isReturn is false and the
                        // branch below brings the node back online.
                        isReturn = !HolderNode502.Check(this, NodeFieldReader.Read(node), NodeFieldReader2.Read(node), out checkResult, out errorMessage);
                        Logger3.Write(4, 125, StringTable.Get(31965), MessageFormatter4.Format(StringTable.Get(32767), _nodeName, checkResult));

                        if (!isReturn)
                        {
                            // Brings the node back online with -1 as the duration. The error text
                            // is captured in a local and discarded, so a failure here does not
                            // change the false result.
                            HolderNode472.SetOfflineMode(this, false, -1, out errMsg);
                        }
                    }
                    else
                    {
                        Logger3.Write(4, 130, StringTable.Get(31965), MessageFormatter2.Format(StringTable.Get(32679), _nodeName));
                    }
                }
                else
                {
                    Logger3.Write(4, 135, StringTable.Get(31965), MessageFormatter2.Format(StringTable.Get(32370), _nodeName));
                    // With no node record, the answer comes from separately stored offline state;
                    // this call also fills wasOffline and errorMessage.
                    isStillOffline = OfflineStateReader.Read(this, out wasOffline, out errorMessage);

                    if (isStillOffline)
                    {
                        Logger3.Write(4, 140, StringTable.Get(31965), MessageFormatter2.Format(StringTable.Get(32366), _nodeName));
                        isReturn = true;
                    }
                    else
                    {
                        Logger3.Write(1, 145, StringTable.Get(31965), MessageFormatter2.Format(StringTable.Get(32679), _nodeName));
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are only logged, not copied into errorMessage, so the caller sees
                // false with whatever message was set before the failure.
                Logger3.Write(1, 150, StringTable.Get(31965), MessageFormatter4.Format(StringTable.Get(27054), _nodeName, ExceptionFormatter.Format(e)));
            }

            return isReturn;
        }
       


        /// <summary>
        /// Sets the offline mode as follows
        /// <para>true  : let offline</para>
        /// <para>false : bring back online</para>
        /// </summary>
        /// <param name="offline">true to put machine offline, false to bring machine online</param>
        /// <returns>true if successful, false otherwise.</returns>
        /// <example>
        ///
        /// The following sample sets machine offline
        /// <code source="Examples\cs\QLMLicenseLibCS.cs" region="QlmFloatingLicenseMgr_SetOfflineMode" lang ="C#" />
        ///
        /// The following sample brings machine back online
        /// <code source="Examples\cs\QLMLicenseLibCS.cs" region="QlmFloatingLicenseMgr_SetOnlineMode" lang ="C#" />
        ///
        /// </example>
        public override bool SetOfflineMode(bool offline, out string errorMessage)
        {
            bool isReturn = false;

            // Always uses the full offline limit read from the license file as the duration. There
            // is no try/catch here, so exceptions from these calls reach the caller.
            isReturn = HolderNode472.SetOfflineMode(this, offline, HolderNode497.GetOfflineDurationInDays(HolderNode479.GetLicenseFile(licenseValidator)), out errorMessage);

            return isReturn;
        }


        /// <summary>
        /// Sets the offline mode as follows.
        /// <para>true  : let offline</para>
        /// <para>false : bring back online</para>
        /// </summary>
        /// <param name="offline">true to put machine offline, false to bring machine online</param>
        /// <param name="offlineDuration">time period in minutes to extend licence.  Value greater than zero</param>
        /// <returns>true if successful, false otherwise.</returns>
        /// <example>
        /// <para>The following sample sets machine offline for a period of 120 seconds.</para>
        /// <code source="Examples\cs\QLMLicenseLibCS.cs" region="QlmFloatingLicenseMgr_SetOfflineModeEx" lang ="C#" />
        ///
        /// The following sample brings machine back online
        /// <code source="Examples\cs\QLMLicenseLibCS.cs" region="QlmFloatingLicenseMgr_SetOnlineMode" lang ="C#" />
        /// </example>
        public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            List<EntryMapping> details = null;
            bool isReturn = false;
            errorMessage = string.Empty;
            try
            {
                // Caps the requested duration at the license file's limit. For example, with a
                // limit of 7, a request of 30 becomes 7, while a request of 3 is kept. Zero and
                // negative values are not raised.
                if (offlineDuration > HolderNode497.GetOfflineDurationInDays(HolderNode479.GetLicenseFile(licenseValidator)))
                {
                    offlineDuration = HolderNode497.GetOfflineDurationInDays(HolderNode479.GetLicenseFile(licenseValidator));
                }

                // The details record is written only if this call succeeds; otherwise false is
                // returned with the setter's error message.
                if (OfflineDurationSetter.Set(this, offline, offlineDuration, out errorMessage))
                {
                    // Capacity 3 matches the three entries added: the offline flag, the current
                    // time formatted with the culture from CultureProvider, and the capped
                    // duration.
                    details = FieldListFactory.Create(3);
                    FieldListWriter.Add(details, FieldFactory.Create(StringTable.Get(27629), FieldValueFormatter.Format(this, ReferenceValueCopier.Copy(ref offline))));

                    DateTime now = Clock.Now();
                    FieldListWriter.Add(details, FieldFactory.Create(StringTable.Get(27605), FieldValueFormatter.Format(this, DateFormatter2.Format(ref now, StringTable.Get(27574), CultureProvider.Get()))));
                    FieldListWriter.Add(details, FieldFactory.Create(StringTable.Get(26788), FieldValueFormatter.Format(this, ErrorCodeFormatter.Format(ref offlineDuration))));

                    // The record always goes to the current node (_nodeName), so isReturn reflects
                    // this write rather than the setter call.
                    isReturn = UserDataWriter.Write(this, _nodeName, details);
                }
            }
            catch (Exception e)
            {
                // Appends the exception text to any message already set by the setter instead of
                // replacing it.
                errorMessage = StringConcatenator.Concat(errorMessage, ExceptionFormatter.Format(e));
            }

            return isReturn;
        }

        /// <summary>
        /// Get UserData1
        /// </summary>
        /// <param name="userData1">(out) user data1</param>
        /// <param name="errorMessage">(out) error message</param>
        /// <returns>true if successfully get the UserData, false otherwise</returns>
        public override bool GetUserData1(out string userData1, out string errorMessage)
        {
            bool isReturn = false;

            userData1 = string.Empty;
            errorMessage = string.Empty;
            try
            {
                // A null document means the database could not be loaded; false is returned with a
                // message naming dbPath, without logging.
                XmlDocument xmlDoc = ConfigDocumentLoader.Load(this);
                if (xmlDoc == null)
                {
                    errorMessage = MessageFormatter2.Format(DbFileReadOnlyText.Get(), dbPath);
                    return false;
                }

                XmlNode xmlNode = XmlNodeSelector2.SelectNode(xmlDoc, StringTable.Get(27203));
                // If the selected node is missing, the method returns false with an empty
                // errorMessage.
                if (xmlNode != null)
                {
                    // Read and decode failures are handled here: they are logged and turned into a
                    // false return instead of reaching the outer handler.
                    try
                    {
                        string userData = XmlValueReader2.Read(this, xmlNode, StringTable.Get(27383));
                        userData1 = XmlValueDecoder.Decode(this, userData);
                        isReturn = true;
                    }
                    catch (Exception e)
                    {
                        errorMessage = MessageFormatter4.Format(LicenseInfoErrorText.Get(), dbPath, ExceptionFormatter.Format(e));
                        Logger3.Write(1, 60, StringTable.Get(27389), errorMessage);
                    }
                }
            }
            catch (Exception e)
            {
                errorMessage = MessageFormatter4.Format(LicenseFileErrorText.Get(), dbPath, ExceptionFormatter.Format(e));
                Logger3.Write(1, 5, StringTable.Get(27389), errorMessage);
                // Exceptions from loading or node selection are logged and then rethrown, so
                // callers must be ready to handle them.
                throw;
            }

            return isReturn;
        }

        /// <summary>
        /// Set UserData1
        /// </summary>
        /// <param name="userData1">string containing published userData1.</param>
        /// <param name="errorMsg">(out) error message</param>
        /// <returns>true if successfully set the UserData1, false otherwise</returns>
        public override bool SetUserData1(string userData1, out string errorMsg)
        {
            bool isReturn = false;
            List<EntryMapping> details = null;
            errorMsg = string.Empty;
            try
            {
                // The value is encoded before storage; GetUserData1 applies XmlValueDecoder when
                // reading it back.
                userData1 = UserDataEncoder.Encode(this, userData1);

                details = FieldListFactory.Create(1);
                FieldListWriter.Add(details, FieldFactory.Create(StringTable.Get(28070), userData1));
                // Registers a single encoded entry for the current node. Any exception turns into
                // false, with only the exception text as the message.
                isReturn = NodeRegistrar.Register(this, _nodeName, StringTable.Get(28106), details);
            }
            catch (Exception e)
            {
                isReturn = false;
                errorMsg = ExceptionFormatter.Format(e);
            }

            return isReturn;
        }


        /// <summary>
        /// Get UserData1PerNode
        /// </summary>
        /// <param name="nodeName">Name of the node.</param>
        /// <param name="userData1">(out)user data1</param>
        /// <param name="errorMessage">(out) error message</param>
        /// <returns>true if successfully get the UserData, false otherwise</returns>
        public override bool GetUserData1PerNode(string nodeName, out string userData1,
            out string errorMessage)
        {
            NodeInfo node;
            int copyNumber = 0;
            bool isSuccess = false;

            errorMessage = string.Empty;
            userData1 = string.Empty;
            node = null;

            // This method has no try/catch, so exceptions from the lookup or decode reach the
            // caller. On a miss, false is returned and errorMessage stays empty.
            if (NodeStateReader.Read(this, nodeName, false, ref node, ref copyNumber))
            {
                userData1 = UserDataDecoder.Decode(node);
                isSuccess = true;
            }

            return isSuccess;
        }



        /// <summary>
        /// Set UserData1PerNode
        /// </summary>
        /// <param name="nodeName">Name of the node</param>
        /// <param name="userData1">string containing userData1</param>
        /// <param name="errorMessage">(out) error message</param>
        /// <returns>true if successfully set the UserData1PerNode, false otherwise</returns>
        public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMessage)
        {
            bool isReturn = false;
            List<EntryMapping> details = null;
            errorMessage = string.Empty;
            try
            {
                // The per-node value is encoded before writing, and GetUserData1PerNode decodes it
                // when reading.
                userData1 = UserDataEncoder.Encode(this, userData1);

                // Capacity 3 is reserved, but only one entry is added.
                details = FieldListFactory.Create(3);
                FieldListWriter.Add(details, FieldFactory.Create(StringTable.Get(28037), userData1));

                // A null or empty nodeName falls back to the current node, so passing "" writes
                // this machine's entry.
                isReturn = UserDataWriter.Write(this, string.IsNullOrEmpty(nodeName) ? _nodeName : nodeName, details);
            }
            catch (Exception e)
            {
                errorMessage = StringConcatenator.Concat(errorMessage, ExceptionFormatter.Format(e));
            }

            return isReturn;
        }


        /// <summary>
        /// Updates the computer name.
        /// </summary>
        private void UpdateComputerName()
        {
            bool isSuccess;
            // Refreshes the cached computerName field on every call, whether or not a license file
            // is loaded.
            computerName = MachineIdProvider2.GetComputerName();

            // The license file is fetched again below. The check guards against calling
            // HolderNode297.SetValue with a null license file.
            isSuccess = HolderNode479.GetLicenseFile(licenseValidator) != null;

            if (isSuccess)
            {
                HolderNode297.SetValue(HolderNode479.GetLicenseFile(licenseValidator), string.Empty);
            }
        }

        /// <summary>
        /// Determines the status of the database.
        /// </summary>
        /// <param name="errorMessage">(out) error message.</param>
        private QlmActivationStatus GetActivationStatus(out string errorMessage)
        {
            QlmActivationStatus qlmActivationStatus = QlmActivationStatus.Undefined;
            string databaseSignature, licenseSignature;
            bool isLicenseMissing;

            bool isGetSignaturesSuccessful = false;

            errorMessage = string.Empty;

            // Besides the two signatures, this call fills the shared activationKey, computerKey
            // and computerID fields, and the later branches read them.
            isGetSignaturesSuccessful = ActivationInfoReader.Read(this, out databaseSignature, out licenseSignature,
                out activationKey, out computerKey, out computerID, out errorMessage);

            if (isGetSignaturesSuccessful)
            {
                // A result of 0 means the stored database signature matches the current dbPath.
                // The status then depends only on whether that file exists on disk.
                if (StringComparer.Compare(databaseSignature, dbPath, true) == 0)
                {
                    if (FileExistenceChecker.Exists(dbPath))
                    {
                        qlmActivationStatus = QlmActivationStatus.DbValid;
                    }
                    else
                    {
                        errorMessage = MessageFormatter2.Format(DbNotFoundText.Get(), dbPath);
                        qlmActivationStatus = QlmActivationStatus.DbNotFound;
                    }
                }
                else if (StringChecks.IsNullOrWhiteSpace(activationKey))
                {
                    qlmActivationStatus = QlmActivationStatus.DbNoLicense;
                    errorMessage = MessageFormatter3.Format(HolderNode482.Get(), ReadOnlySpan<object>.Empty);
                }
                else
                {
                    qlmActivationStatus = QlmActivationStatus.DbPathMismatch;
                    errorMessage = MessageFormatter4.Format(HolderNode486.Get(), licenseSignature, dbPath);
                }
            }
            else
            {
                // On read failure, the reader's own message is kept and the signature error for
                // dbPath is appended to it.
                errorMessage = StringConcatenator.Concat(errorMessage, MessageFormatter2.Format(DbSignatureErrorText.Get(), dbPath));

                // A failed read classifies the database as follows: a blank database signature
                // gives DbNotFound; any blank key or ID gives DbNoLicense; all three present
                // leaves Undefined.
                if (StringChecks.IsNullOrWhiteSpace(databaseSignature))
                {
                    qlmActivationStatus = QlmActivationStatus.DbNotFound;
                }
                else
                {
                    isLicenseMissing = StringChecks.IsNullOrWhiteSpace(activationKey)
                        || StringChecks.IsNullOrWhiteSpace(computerID)
                        || StringChecks.IsNullOrWhiteSpace(computerKey);

                    if (isLicenseMissing)
                    {
                        qlmActivationStatus = QlmActivationStatus.DbNoLicense;
                    }
                    else
                    {
                        qlmActivationStatus = QlmActivationStatus.Undefined;
                    }
                }
            }

            return qlmActivationStatus;
        }
    }
}
