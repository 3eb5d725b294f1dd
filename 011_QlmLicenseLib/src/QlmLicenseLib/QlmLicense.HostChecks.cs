/*
 * Reads a license settings XML document into this instance, and builds host names and a file path
 * from settings already held on it. LoadSettings walks the document's root element and passes each
 * value to a setter on this object, decrypting some values first with the same key expression each
 * time. The host-name helpers take a stored setting, substitute other stored values into it with
 * two case-insensitive regex replacements, and resolve the result. TryPingHost and
 * ComputeSignature read their inputs from the instance as well, so they reflect whatever
 * LoadSettings or other setters stored last.
 */
using System;
using System.Net.Cache;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Xml;
using Microsoft.Win32;
using System.Text.Json;
using System.Linq;

namespace QlmLicenseLib
{
	public partial class QlmLicense:IQlmLicense, IDisposable
    {
		/// <summary>
		/// Everything runs inside one try block, so settings are applied one at a time: if any step
		/// throws (a bad integer, for example), the catch logs the exception and every later
		/// setting is skipped, while the values already applied stay in place. Optional nodes that
		/// are missing or empty leave the current value of their setting unchanged rather than
		/// resetting it.
		/// </summary>
		public void LoadSettings(XmlDocument doc )
		{
            try
            {
                StaticHolder118.Log(4, 325, StringTable.Lookup(300180), MessageFormatter.Format(StringTable.Lookup(300911), default(ReadOnlySpan<object>)));

                XmlNode root=Utils.GetNode(doc);
                // The name attribute comes from the root element itself, not from a child node.
                string nameAttribute = InstanceHolder397.Invoke(AttributeFinder.Find(NodeAttributes.Get(root), StringTable.Lookup(358779)));
                XmlNamespaceManager xmlnsManager = new XmlNamespaceManager(doc.NameTable);
                // XPath 1.0 cannot match elements in a default namespace without a prefix, so a
                // prefix is bound to the root's namespace URI and used by every query below.
                xmlnsManager.AddNamespace(StringTable.Lookup(300840), root.NamespaceURI);

                XmlNode encryptedNumberNode = Utils.GetNode(root, StringTable.Lookup(300888), xmlnsManager);
                // The decrypted text must parse as an integer; if it does not, the outer catch
                // ends the load before any setter is called.
                string decryptedNumberText = StaticHolder135.Decrypt(NodeInnerText.Get(encryptedNumberNode), StaticHolder134.Invoke(StaticHolder133.Invoke()), encryptionEncoding);
                int decryptedNumber = IntParser2.Parse(decryptedNumberText);
                StaticHolder118.Log(4, 335, StringTable.Lookup(300180), MessageFormatter2.Format(StringTable.Lookup(358754), (object)decryptedNumber));

                XmlNode firstNumberNode = Utils.GetNode(root, StringTable.Lookup(296596), xmlnsManager);
                string firstNumberText = NodeInnerText.Get(firstNumberNode);
                int firstNumber = IntParser2.Parse(firstNumberText);
                XmlNode secondNumberNode = Utils.GetNode(root, StringTable.Lookup(300874), xmlnsManager);
                string secondNumberText = NodeInnerText.Get(secondNumberNode);
                int secondNumber = IntParser2.Parse(secondNumberText);
                StaticHolder118.Log(4, 340, StringTable.Lookup(300180), ErrorFormatter.Format(StringTable.Lookup(358746), (object)firstNumber, (object)secondNumber));

                string firstText = Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(358732), string.Empty);
                // Decryption is skipped for an empty value, so the empty default is kept as is.
                if (!StringChecks.IsEmpty(firstText))
                    firstText = StaticHolder135.Decrypt(firstText, StaticHolder134.Invoke(StaticHolder133.Invoke()), encryptionEncoding);
                StaticHolder118.Log(4, 345, StringTable.Lookup(300180), MessageFormatter2.Format(StringTable.Lookup(358662), firstText));

                string secondText = Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(359231), string.Empty);
                // Unlike firstText, this value is passed to Decrypt even when the node is absent
                // and the empty default was returned.
                secondText = StaticHolder135.Decrypt(secondText, StaticHolder134.Invoke(StaticHolder133.Invoke()), encryptionEncoding);
                StaticHolder118.Log(4, 350, StringTable.Lookup(300180), MessageFormatter2.Format(StringTable.Lookup(358893), secondText));

                // All seven values are applied together in one call, after both required numbers
                // and both texts have been read.
                StaticHolder550.Invoke(this, decryptedNumber, nameAttribute, firstNumber, secondNumber, firstText, secondText);
                SelfHolder1702.Invoke(this, Utils.GetXmlNodeRawValue(this, xmlnsManager, root, StringTable.Lookup(359199), StringTable.Lookup(357025)));
                SelfHolder2332.Invoke(this, Utils.GetXmlNodeRawValue(this, xmlnsManager, root, StringTable.Lookup(358675), string.Empty));

                string thirdText = Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(357044), string.Empty);
                // The setter runs only for a non-empty value, but the log line below records
                // thirdText as read from the document, not the decrypted text.
                if (!StringChecks.IsEmpty(thirdText))
                    SelfHolder1742.Invoke(this, StaticHolder135.Decrypt(thirdText, StaticHolder134.Invoke(StaticHolder133.Invoke()), encryptionEncoding));
                StaticHolder118.Log(4, 360, StringTable.Lookup(300180), MessageFormatter2.Format(StringTable.Lookup(357005), thirdText));

                //get persist option
                XmlNode persistOptionNode = Utils.GetNode(root, StringTable.Lookup(352432), xmlnsManager);
                if (persistOptionNode != null)
                {
                    string val = NodeInnerText.Get(persistOptionNode);
                    if (!StringChecks.IsEmpty(val))
                    {
                        try
                        {
                            // Enum.Parse is case-sensitive and also accepts numeric strings, so
                            // "1" parses, and so does a number outside the defined members. An
                            // unknown name throws and falls back to per-user storage.
                            SelfHolder1752.Invoke(this, (EStoreKeysOptions)Enum.Parse(typeof(EStoreKeysOptions), val));
                            // The value is read back through FileKeyPathResolver for logging, so
                            // the log shows what that getter returns after the set.
                            EStoreKeysOptions opt = FileKeyPathResolver.Invoke(this);
                            StaticHolder118.Log(4, 365, StringTable.Lookup(300180), MessageFormatter2.Format(StringTable.Lookup(353125), opt.ToString()));
                        }
                        catch (Exception)
                        {
                            SelfHolder1752.Invoke(this, EStoreKeysOptions.EStoreKeysPerUser);
                        }
                    }
                }

                //get persist to option
                XmlNode persistToNode = Utils.GetNode(root, StringTable.Lookup(348138), xmlnsManager);
                if (persistToNode != null)
                {
                    string val = NodeInnerText.Get(persistToNode);
                    if (!StringChecks.IsEmpty(val))
                    {
                        try
                        {
                            SelfHolder1762.Invoke(this, (EStoreKeysTo)Enum.Parse(typeof(EStoreKeysTo), val));
                            EStoreKeysTo opt = StorageLocator.Invoke(this);
                            StaticHolder118.Log(4, 370, StringTable.Lookup(300180), MessageFormatter2.Format(StringTable.Lookup(348099), opt.ToString()));
                        }
                        catch
                        {
                            // An unparseable value falls back to the common-data file location; a
                            // missing or empty node leaves the previous setting alone.
                            SelfHolder1762.Invoke(this, EStoreKeysTo.EFileCommonData);
                        }
                    }
                }

                XmlNode xpCommunicationProtocolType = Utils.GetNode(root, StringTable.Lookup(344363), xmlnsManager);
                if(xpCommunicationProtocolType!=null)
                {
                    string val = NodeInnerText.Get(xpCommunicationProtocolType);
                    if (!StringChecks.IsEmpty(val))
                    {
                        try
                        {
                            int protocolType = IntParser2.Parse(val);
                            // Zero is treated as "not set" and ignored; a non-numeric value is
                            // swallowed by the empty catch, so communicationProtocolType keeps its
                            // prior value in both cases.
                            if (protocolType != 0)
                                communicationProtocolType = protocolType;
                        }
                        catch{}
                    }
                }

                XmlNode firstTextNode = Utils.GetNode(root, StringTable.Lookup(344549), xmlnsManager);
                if (firstTextNode != null)
                    SelfHolder1782.Invoke(this, NodeInnerText.Get(firstTextNode));

                XmlNode secondTextNode = Utils.GetNode(root, StringTable.Lookup(344528), xmlnsManager);
                if (secondTextNode != null)
                    SelfHolder1772.Invoke(this, NodeInnerText.Get(secondTextNode));

                XmlNode xpOfflineKey = Utils.GetNode(root, StringTable.Lookup(345081), xmlnsManager);
                // The fallback node is read only when the first node is absent. If the first node
                // exists but decrypts to an empty string, no key is set and the fallback node is
                // not consulted.
                if (xpOfflineKey != null)
                {
                    string offlineKey = StaticHolder135.Decrypt(NodeInnerText.Get(xpOfflineKey), StaticHolder134.Invoke(StaticHolder133.Invoke()), encryptionEncoding);
                    if (!StringChecks.IsEmpty(offlineKey))
                        StaticHolder544.Invoke(this, offlineKey);
                }
                else
                {
                    xpOfflineKey = Utils.GetNode(root, StringTable.Lookup(335874), xmlnsManager);
                    if (xpOfflineKey != null)
                    {
                        string offlineKey = StaticHolder135.Decrypt(NodeInnerText.Get(xpOfflineKey), StaticHolder134.Invoke(StaticHolder133.Invoke()), encryptionEncoding);
                        if (!StringChecks.IsEmpty(offlineKey))
                            StaticHolder544.Invoke(this, offlineKey);
                    }
                }

                StaticHolder547.Invoke(this, Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(336110), string.Empty));

                // The second node is used only when defaultWebServiceUrl is still empty after the
                // first call, so the first node takes precedence when both are present.
                if (StringChecks.IsEmpty(defaultWebServiceUrl))
                    StaticHolder547.Invoke(this, Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(336037), string.Empty));

                StringSettingSetter1.Invoke(this, Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(336472), string.Empty));
                // The flag is derived from the string as read back through the getter, so it is
                // true exactly when that stored string is non-empty.
                SelfHolder1822.Invoke(this, !StringChecks.IsEmpty(StringSettingGetter.Invoke(this)));

                XmlNode flagNode = Utils.GetNode(root, StringTable.Lookup(336397), xmlnsManager);
                if (flagNode != null)
                {
                    string val = NodeInnerText.Get(flagNode);
                    if (!StringChecks.IsEmpty(val))
                        SelfHolder2132.Invoke(this, BoolParser.Parse(val));
                }

                StringSettingSetter2.Invoke(this, Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(336620), ""));

                // The last argument of each typed read is the default used when the node is
                // absent; for the integer reads, -1 serves as that default.
                SelfHolder2252.Invoke(this, Utils.GetXmlNodeBoolValue(this, xmlnsManager, root, StringTable.Lookup(333663), true));
                validateIntegrity = Utils.GetXmlNodeBoolValue(this, xmlnsManager, root, StringTable.Lookup(333396), true);
                SelfHolder2262.Invoke(this, Utils.GetXmlNodeBoolValue(this, xmlnsManager, root, StringTable.Lookup(387887), true));
                SelfHolder2432.Invoke(this, Utils.GetXmlNodeBoolValue(this, xmlnsManager, root, StringTable.Lookup(387998), false));
                SelfHolder1882.Invoke(this, Utils.GetXmlNodeBoolValue(this, xmlnsManager, root, StringTable.Lookup(390312), false));
                SelfHolder2272.Invoke(this, Utils.GetXmlNodeBoolValue(this, xmlnsManager, root, StringTable.Lookup(333415), true));
                SelfHolder1902.Invoke(this, Utils.GetXmlNodeBoolValue(this, xmlnsManager, root, StringTable.Lookup(389114), false));
                SelfHolder2282.Invoke(this, Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(388937), StringTable.Lookup(388958)));
                SelfHolder2292.Invoke(this, Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(391102), ""));
                SelfHolder2482.Invoke(this, Utils.GetXmlNodeBoolValue(this, xmlnsManager, root, StringTable.Lookup(390988), false));
                ServerValidationThrottler.Invoke(this, Utils.GetXmlNodeIntValue(this, xmlnsManager, root, StringTable.Lookup(390915), -1));
                SelfHolder2312.Invoke(this, Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(391036), ""));
                SelfHolder2322.Invoke(this, Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(390737), ""));
                SelfHolder2342.Invoke(this, Utils.GetXmlNodeBoolValue(this, xmlnsManager, root, StringTable.Lookup(388002), false));
                SelfHolder2352.Invoke(this, Utils.GetXmlNodeBoolValue(this, xmlnsManager, root, StringTable.Lookup(390295), false));
                SelfHolder2362.Invoke(this, Utils.GetXmlNodeBoolValue(this, xmlnsManager, root, StringTable.Lookup(387900), false));
                SelfHolder2382.Invoke(this, Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(390945), ""));
                SelfHolder2022.Invoke(this, Utils.GetXmlNodeIntValue(this, xmlnsManager, root, StringTable.Lookup(333744), -1));
                SelfHolder2032.Invoke(this, Utils.GetXmlNodeBoolValue(this, xmlnsManager, root, StringTable.Lookup(391008), false));
                SelfHolder2392.Invoke(this, Utils.GetXmlNodeIntValue(this, xmlnsManager, root, StringTable.Lookup(333526), -1));
                SelfHolder2402.Invoke(this, Utils.GetXmlNodeIntValue(this, xmlnsManager, root, StringTable.Lookup(388031), -1));
                SelfHolder2422.Invoke(this, Utils.GetXmlNodeBoolValue(this, xmlnsManager, root, StringTable.Lookup(333357), false));
                StringSettingSetter3.Invoke(this, Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(333424), ""));

                string offlineAction = Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(389027), StringTable.Lookup(388655));
                try
                {
                    // Any value that does not parse as a member name or number selects ExitApp.
                    OfflinePeriodActionSetter.Invoke(this, (EOfflinePeriodExceededAction)Enum.Parse(typeof(EOfflinePeriodExceededAction), offlineAction));
                }
                catch (Exception)
                {
                    OfflinePeriodActionSetter.Invoke(this, EOfflinePeriodExceededAction.ExitApp);
                }

                string licenseBinding = Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(388665), StringTable.Lookup(388639));
                try
                {
                    // Any value that does not parse falls back to QlmUniqueSystemIdentifier1.
                    LicenseBindingSetter.Invoke(this, (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), licenseBinding));
                }
                catch (Exception)
                {
                    LicenseBindingSetter.Invoke(this, ELicenseBinding.QlmUniqueSystemIdentifier1);
                }

                bool useDefaultAlgorithm = Utils.GetXmlNodeBoolValue(this, xmlnsManager, root, StringTable.Lookup(388841), true);
                // The document stores a boolean rather than the enum: true, the default when the
                // node is missing, selects Default, and false selects Enhanced.
                SelfHolder2182.Invoke(this, useDefaultAlgorithm ? QlmEncryptionAlgorigthm.Default : QlmEncryptionAlgorigthm.Enhanced);

                string encryptedInterval = Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(388820), "");
                if (!StringChecks.IsEmpty(encryptedInterval))
                {
                    string decryptedInterval = StaticHolder135.Decrypt(encryptedInterval, StaticHolder134.Invoke(StaticHolder133.Invoke()), encryptionEncoding);
                    // 24 is kept if the decrypted text fails to parse. For example, an empty node
                    // skips the setter entirely, while a non-empty node that decrypts to
                    // non-numeric text sets 24.
                    int interval = 24;
                    try
                    {
                        interval = IntParser2.Parse(decryptedInterval);
                    }
                    catch
                    {
                    }
                    SelfHolder1872.Invoke(this, interval);
                }

                StringSettingSetter4.Invoke(this, Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(388745), string.Empty));
                StringSettingSetter5.Invoke(this, Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(383385), string.Empty));
                StringSettingSetter6.Invoke(this, Utils.GetXmlNodeValue(this, xmlnsManager, root, StringTable.Lookup(383061), string.Empty));

                StaticHolder118.Log(4, 400, StringTable.Lookup(300180), MessageFormatter.Format(StringTable.Lookup(382335), default(ReadOnlySpan<object>)));
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so callers cannot tell a partial load
                // from a complete one.
                StaticHolder118.Log(1, 60, StringTable.Lookup(300180), Holder108.Describe(ex));
            }
        }

        protected bool IsAspNet(string webServiceUrl)
		{
			bool isASP = true;
			return isASP;
		}

        /// <summary>
        /// Returns true only when a reply reports IPStatus.Success. A timeout or other non-success
        /// status returns false with errorMessage left empty; only a thrown exception fills
        /// errorMessage and writes a log entry.
        /// </summary>
        private bool TryPingHost(out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            try
            {
                using Ping ping = new Ping();
                string host = StringTable.Lookup(380062);
                // The 32-byte payload is left zero-filled; only its size matters for the echo
                // request.
                byte[] buffer = new byte[32];
                PingOptions options = new PingOptions();
                int timeout = ServerTypeProvider.Invoke(this);
                // -1 is the "not set" value from the settings, and it is replaced by 2000 ms, the
                // timeout Ping.Send takes in milliseconds.
                if (timeout == -1)
                    timeout = 2000;

                PingReply reply = ping.Send(host, timeout, buffer, options);
                if (reply.Status == IPStatus.Success)
                    success = true;
            }
            catch (Exception ex)
            {
                errorMessage = Holder108.Describe(ex);
                StaticHolder118.Log(1, 95, StringTable.Lookup(380795), Holder108.Describe(ex));
            }
            return success;
        }

        /// <summary>
        /// When the primary setting is empty, the server name is returned as stored, with no
        /// substitution or resolution. Otherwise each match of the two table patterns is replaced,
        /// ignoring case, by the server name and by the StaticHolder557 value. A null replacement
        /// becomes an empty string, so a missing value removes the matched text instead of
        /// throwing.
        /// </summary>
        internal string GetSanitizedHostName()
        {
            string hostName = PrimaryHostSetting.Invoke(this);
            if (StringChecks.IsEmpty(hostName))
            {
                hostName = ServerNameSetting.Invoke(this);
            }
            else
            {
                hostName = RegexReplacer.Replace(hostName, StringTable.Lookup(380724), ServerNameSetting.Invoke(this) ?? string.Empty, RegexOptions.IgnoreCase);
                hostName = RegexReplacer.Replace(hostName, StringTable.Lookup(380682), StaticHolder557.Invoke(this) ?? string.Empty, RegexOptions.IgnoreCase);
                // Resolution runs after both substitutions, so it sees the fully expanded text.
                hostName = PathResolver.Resolve(hostName);
            }
            return hostName;
        }

        /// <summary>
        /// Works like GetSanitizedHostName but reads AlternateHostSetting, matches different
        /// patterns, and falls back to a fixed table string instead of the server name when the
        /// setting is empty.
        /// </summary>
        internal string GetNormalizedHostName()
        {
            string hostName = AlternateHostSetting.Invoke(this);
            if (StringChecks.IsEmpty(hostName))
            {
                hostName = StringTable.Lookup(380883);
            }
            else
            {
                hostName = RegexReplacer.Replace(hostName, StringTable.Lookup(378800), ServerNameSetting.Invoke(this) ?? string.Empty, RegexOptions.IgnoreCase);
                hostName = RegexReplacer.Replace(hostName, StringTable.Lookup(373137), StaticHolder557.Invoke(this) ?? string.Empty, RegexOptions.IgnoreCase);
                hostName = PathResolver.Resolve(hostName);
            }
            return hostName;
        }

        /// <summary>
        /// Both parts are derived from the common-data path: the prefix from Holder244 and the
        /// suffix from LogFileResolver. They are then combined in the order prefix, table string,
        /// name, suffix, so the result changes whenever that path setting changes.
        /// </summary>
        internal string ComputeSignature(string name)
        {
            string path = CommonDataPathProvider.Invoke(this);
            string suffix = LogFileResolver.Resolve(path);
            string prefix = Holder244.Invoke(path);
            path = ErrorMessageBuilder.Build(prefix, StringTable.Lookup(374127), name, suffix);
            return path;
        }
	}
}
