/*
 * Reads licensing configuration from an XML document into this QlmLicense instance and provides
 * helpers that use that configuration: a ping-based reachability check, two address builders that
 * fill placeholders in configured templates, and a common-data path builder. LoadSettings resolves
 * the root element and a namespace manager first, then reads each element through that manager,
 * decrypting some values with the shared key and encryptionEncoding. Most values are stored
 * through Holder and Applier helpers, while validateIntegrity and communicationProtocolType are
 * assigned directly. The later helpers read back state that those setters filled, so they give
 * meaningful results only after settings are loaded.
 */
using System;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public void LoadSettings(XmlDocument doc)
        {
            // The whole load sits in one try block, so any exception that escapes an inner handler
            // is logged at level 1 with code 60 and the method returns normally. Settings applied
            // before the failing step stay in place, and none of the steps after it run.
            try
            {
                ErrorReporter.Log(4, 325, ResourceStringLookup.Get(66148), StringFormatter.Format(ResourceStringLookup.Get(66170), default(ReadOnlySpan<object>)));

                XmlNode root = XmlDocumentLoader.Load(doc);
                // The root attribute is read before the namespace manager exists because it comes
                // straight off the owning document, not through a prefixed lookup. The value is
                // kept until LicenseSetupApplier consumes it.
                string rootAttribute = AttributeValueReader.Read(AttributeLookup.Find(OwnerDocumentResolver.Resolve(root), ResourceStringLookup.Get(66553)));
                XmlNamespaceManager namespaceManager = XmlNamespaceFactory.Create(XmlDocumentReader.Read(doc));
                // A prefix is registered on the manager using a value read from the root node.
                // Every later XmlNodeFinder and reader call passes this manager, so this
                // registration must happen before the first lookup.
                XmlAttributeWriter.Write(namespaceManager, ResourceStringLookup.Get(66081), NodeValueReader3.Read(root));

                XmlNode firstNode = XmlNodeFinder.Find(root, ResourceStringLookup.Get(66527), namespaceManager);
                // The first required value is stored encrypted and must decrypt to an integer. If
                // decryption or parsing throws, control jumps to the outer catch and nothing else
                // in the document is loaded.
                string firstValue = ValueDecryptor.Decrypt(NodeTextReader.Read(firstNode), DecryptionKeyProvider.Get(KeyBytesProvider.Get()), encryptionEncoding);
                int firstNumber = IntegerParser.Parse(firstValue);
                ErrorReporter.Log(4, 335, ResourceStringLookup.Get(66148), StringFormatter2.Format(ResourceStringLookup.Get(66072), (object)firstNumber));

                XmlNode secondNode = XmlNodeFinder.Find(root, ResourceStringLookup.Get(66543), namespaceManager);
                // The second and third required values are plain text and are parsed without
                // decryption. They are equally mandatory: a parse failure on either one aborts the
                // rest of the load.
                string secondValue = NodeTextReader.Read(secondNode);
                int secondNumber = IntegerParser.Parse(secondValue);

                XmlNode thirdNode = XmlNodeFinder.Find(root, ResourceStringLookup.Get(66446), namespaceManager);
                string thirdValue = NodeTextReader.Read(thirdNode);
                int thirdNumber = IntegerParser.Parse(thirdValue);
                ErrorReporter.Log(4, 340, ResourceStringLookup.Get(66148), global::MessageFormatter.Format(ResourceStringLookup.Get(66083), (object)secondNumber, (object)thirdNumber));

                string firstSetting = NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(66456), string.Empty);
                // An empty first setting is left empty, since decryption is skipped for it. Any
                // other value is decrypted before it is logged and applied.
                if (!StringChecks.IsEmpty(firstSetting))
                {
                    firstSetting = ValueDecryptor.Decrypt(firstSetting, DecryptionKeyProvider.Get(KeyBytesProvider.Get()), encryptionEncoding);
                }
                ErrorReporter.Log(4, 345, ResourceStringLookup.Get(66148), StringFormatter2.Format(ResourceStringLookup.Get(66474), firstSetting));

                string secondSetting = NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(66410), string.Empty);
                secondSetting = ValueDecryptor.Decrypt(secondSetting, DecryptionKeyProvider.Get(KeyBytesProvider.Get()), encryptionEncoding);
                ErrorReporter.Log(4, 350, ResourceStringLookup.Get(66148), StringFormatter2.Format(ResourceStringLookup.Get(66395), secondSetting));

                // LicenseSetupApplier receives all seven values gathered above in one call, so
                // every one of them must be read before this point.
                LicenseSetupApplier.Apply(this, firstNumber, rootAttribute, secondNumber, thirdNumber, firstSetting, secondSetting);
                Holder142.Set(this, SettingFallbackReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(66487), ResourceStringLookup.Get(66380)));
                Holder216.Set(this, SettingFallbackReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(66371), string.Empty));

                string thirdSetting = NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(66429), string.Empty);
                // Holder147 changes only when the element yields text. An empty value leaves
                // whatever Holder147 already held, although the empty value is still logged.
                if (!StringChecks.IsEmpty(thirdSetting))
                {
                    Holder147.Set(this, ValueDecryptor.Decrypt(thirdSetting, DecryptionKeyProvider.Get(KeyBytesProvider.Get()), encryptionEncoding));
                }
                ErrorReporter.Log(4, 360, ResourceStringLookup.Get(66148), StringFormatter2.Format(ResourceStringLookup.Get(66314), thirdSetting));

                XmlNode storeKeysOptionNode = XmlNodeFinder.Find(root, ResourceStringLookup.Get(66350), namespaceManager);
                // This element is optional. If it is missing or empty, the current store-keys
                // option is kept. If its text is not a valid EStoreKeysOptions name or number, the
                // option falls back to EStoreKeysPerUser.
                if (storeKeysOptionNode != null)
                {
                    string storeKeysOptionText = NodeTextReader.Read(storeKeysOptionNode);
                    if (!StringChecks.IsEmpty(storeKeysOptionText))
                    {
                        try
                        {
                            Holder149.Set(this, (EStoreKeysOptions)EnumValueResolver.Parse(TypeHandleResolver.FromHandle(typeof(EStoreKeysOptions).TypeHandle), storeKeysOptionText));
                            ErrorReporter.Log(4, 365, ResourceStringLookup.Get(66148), StringFormatter2.Format(ResourceStringLookup.Get(66356), ServiceEndpointProvider.Get(this).ToString()));
                        }
                        catch (Exception)
                        {
                            Holder149.Set(this, EStoreKeysOptions.EStoreKeysPerUser);
                        }
                    }
                }

                XmlNode storeKeysToNode = XmlNodeFinder.Find(root, ResourceStringLookup.Get(65754), namespaceManager);
                // This element follows the same optional pattern. Missing or empty text leaves the
                // setting as it is, and unparsable text falls back to EFileCommonData.
                if (storeKeysToNode != null)
                {
                    string storeKeysToText = NodeTextReader.Read(storeKeysToNode);
                    if (!StringChecks.IsEmpty(storeKeysToText))
                    {
                        try
                        {
                            Holder150.Set(this, (EStoreKeysTo)EnumValueResolver.Parse(TypeHandleResolver.FromHandle(typeof(EStoreKeysTo).TypeHandle), storeKeysToText));
                            ErrorReporter.Log(4, 370, ResourceStringLookup.Get(66148), StringFormatter2.Format(ResourceStringLookup.Get(65763), StoreKeysToReader.Get(this).ToString()));
                        }
                        catch
                        {
                            Holder150.Set(this, EStoreKeysTo.EFileCommonData);
                        }
                    }
                }

                XmlNode protocolNode = XmlNodeFinder.Find(root, ResourceStringLookup.Get(65664), namespaceManager);
                if (protocolNode != null)
                {
                    string protocolText = NodeTextReader.Read(protocolNode);
                    if (!StringChecks.IsEmpty(protocolText))
                    {
                        try
                        {
                            int protocol = IntegerParser.Parse(protocolText);
                            // A protocol of 0 is treated as not set, so communicationProtocolType
                            // changes only for a nonzero parsed value. Non-numeric text is caught
                            // here and also leaves the field unchanged.
                            if (protocol != 0)
                            {
                                communicationProtocolType = protocol;
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                XmlNode fourthNode = XmlNodeFinder.Find(root, ResourceStringLookup.Get(65697), namespaceManager);
                // The fourth and fifth elements are copied as raw text only when they exist. A
                // missing element leaves its holder untouched, while an empty element overwrites
                // the holder with an empty string.
                if (fourthNode != null)
                {
                    Holder152.Set(this, NodeTextReader.Read(fourthNode));
                }

                XmlNode fifthNode = XmlNodeFinder.Find(root, ResourceStringLookup.Get(65606), namespaceManager);
                if (fifthNode != null)
                {
                    Holder151.Set(this, NodeTextReader.Read(fifthNode));
                }

                XmlNode passwordNode = XmlNodeFinder.Find(root, ResourceStringLookup.Get(65633), namespaceManager);
                // The password can come from two element names. The second name is tried only when
                // the first element is absent entirely. If the first element exists but decrypts
                // to empty text, no password is applied and the second name is not consulted.
                if (passwordNode != null)
                {
                    string password = ValueDecryptor.Decrypt(NodeTextReader.Read(passwordNode), DecryptionKeyProvider.Get(KeyBytesProvider.Get()), encryptionEncoding);
                    if (!StringChecks.IsEmpty(password))
                    {
                        PasswordApplier.Apply(this, password);
                    }
                }
                else
                {
                    passwordNode = XmlNodeFinder.Find(root, ResourceStringLookup.Get(65536), namespaceManager);
                    if (passwordNode != null)
                    {
                        string password = ValueDecryptor.Decrypt(NodeTextReader.Read(passwordNode), DecryptionKeyProvider.Get(KeyBytesProvider.Get()), encryptionEncoding);
                        if (!StringChecks.IsEmpty(password))
                        {
                            PasswordApplier.Apply(this, password);
                        }
                    }
                }

                ProductCodeApplier.Apply(this, NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(65596), string.Empty));
                // The second product element is read only when defaultWebServiceUrl is still empty
                // after the first value was applied.
                if (StringChecks.IsEmpty(defaultWebServiceUrl))
                {
                    ProductCodeApplier.Apply(this, NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(65999), string.Empty));
                }

                LicenseSettingApplier.Apply(this, NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(66011), string.Empty));
                // Holder156 records whether an identity value is present. It is computed right
                // after LicenseSettingApplier runs, so it reflects the value just loaded.
                Holder156.Set(this, !StringChecks.IsEmpty(LicenseIdentityReader.Read(this)));

                XmlNode flagNode = XmlNodeFinder.Find(root, ResourceStringLookup.Get(66026), namespaceManager);
                if (flagNode != null)
                {
                    string flagText = NodeTextReader.Read(flagNode);
                    // The flag is set only for non-empty text. Text that BoolParser cannot parse
                    // throws into the outer catch, which skips every setting after this one.
                    if (!StringChecks.IsEmpty(flagText))
                    {
                        Holder192.Set(this, BoolParser.Parse(flagText));
                    }
                }

                NotificationApplier.Apply(this, NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(65925), ""));

                // Each BooleanSettingReader and IntSettingReader call supplies the default used
                // when the element is absent. For example, validateIntegrity becomes true unless
                // the document says otherwise, and the integer settings use -1 as their not-set
                // value.
                Holder205.Set(this, BooleanSettingReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(81551), true));
                validateIntegrity = BooleanSettingReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(65910), true);
                Holder207.Set(this, BooleanSettingReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(81816), true));
                Holder231.Set(this, BooleanSettingReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(81519), false));
                Holder163.Set(this, BooleanSettingReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(65879), false));
                Holder209.Set(this, BooleanSettingReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(81907), true));
                Holder167.Set(this, BooleanSettingReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(81631), false));
                Holder210.Set(this, NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(81562), ResourceStringLookup.Get(81583)));
                Holder211.Set(this, NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(81521), ""));
                Holder236.Set(this, BooleanSettingReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(81482), false));
                IntervalWriter.Write(this, IntSettingReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(81829), -1));
                Holder213.Set(this, NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(81663), ""));
                Holder215.Set(this, NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(65844), ""));
                Holder218.Set(this, BooleanSettingReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(65823), false));
                Holder219.Set(this, BooleanSettingReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(81898), false));
                Holder221.Set(this, BooleanSettingReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(65965), false));
                Holder223.Set(this, NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(81458), ""));
                Holder180.Set(this, IntSettingReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(81465), -1));
                Holder182.Set(this, BooleanSettingReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(65832), false));
                Holder225.Set(this, IntSettingReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(81880), -1));
                Holder227.Set(this, IntSettingReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(65968), -1));
                Holder229.Set(this, BooleanSettingReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(81572), false));
                ServerAddressWriter.Write(this, NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(81429), ""));

                // The default text passed here is used when the element is absent. Text that does
                // not name an EOfflinePeriodExceededAction member falls back to ExitApp.
                string offlineActionText = NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(81729), ResourceStringLookup.Get(81766));
                try
                {
                    OfflineActionApplier.Apply(this, (EOfflinePeriodExceededAction)EnumValueResolver.Parse(TypeHandleResolver.FromHandle(typeof(EOfflinePeriodExceededAction).TypeHandle), offlineActionText));
                }
                catch (Exception)
                {
                    OfflineActionApplier.Apply(this, EOfflinePeriodExceededAction.ExitApp);
                }

                // License binding follows the same pattern as the offline action: it is parsed
                // from the element or a default string, and QlmUniqueSystemIdentifier1 is used
                // when parsing fails.
                string licenseBindingText = NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(81790), ResourceStringLookup.Get(81672));
                try
                {
                    LicenseBindingApplier.Apply(this, (ELicenseBinding)EnumValueResolver.Parse(TypeHandleResolver.FromHandle(typeof(ELicenseBinding).TypeHandle), licenseBindingText));
                }
                catch (Exception)
                {
                    LicenseBindingApplier.Apply(this, ELicenseBinding.QlmUniqueSystemIdentifier1);
                }

                bool encryptionFlag = BooleanSettingReader.Read(this, namespaceManager, root, ResourceStringLookup.Get(81695), true);
                // The element selects the legacy algorithm when true and AES when false. Because
                // the default is true, a document that omits the element ends up with Legacy.
                Holder197.Set(this, encryptionFlag ? QlmEncryptionAlgorigthm.Legacy : QlmEncryptionAlgorigthm.Aes);

                string encryptedNumber = NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(81698), "");
                // Holder161 is written only when the element holds text. If the decrypted value is
                // not an integer, 24 is stored instead.
                if (!StringChecks.IsEmpty(encryptedNumber))
                {
                    string decryptedNumber = ValueDecryptor.Decrypt(encryptedNumber, DecryptionKeyProvider.Get(KeyBytesProvider.Get()), encryptionEncoding);
                    int number = 24;
                    try
                    {
                        number = IntegerParser.Parse(decryptedNumber);
                    }
                    catch
                    {
                    }
                    Holder161.Set(this, number);
                }

                CustomerIdApplier.Apply(this, NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(81119), string.Empty));
                CustomerNameApplier.Apply(this, NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(81147), string.Empty));
                CustomerEmailApplier.Apply(this, NodeValueReader2.Read(this, namespaceManager, root, ResourceStringLookup.Get(81028), string.Empty));

                // This closing log entry is reached only when every step above completed without
                // reaching the outer catch.
                ErrorReporter.Log(4, 400, ResourceStringLookup.Get(66148), StringFormatter.Format(ResourceStringLookup.Get(81071), default(ReadOnlySpan<object>)));
            }
            catch (Exception ex)
            {
                ErrorReporter.Log(1, 60, ResourceStringLookup.Get(66148), ExceptionDescriber.Describe(ex));
            }
        }

        protected bool IsAspNet(string webServiceUrl)
        {
            return true;
        }

        private bool IsNetworkReachable(out string reason)
        {
            // The method reports reachability as a single bool. The out parameter stays empty
            // unless an exception occurs, so a reply with a non-Success status yields false with
            // an empty reason.
            var status = false;
            reason = string.Empty;

            try
            {
                using Ping ping = PingFactory.Create();
                string host = ResourceStringLookup.Get(80972);
                // A zero-filled 32-byte payload is sent with the echo request.
                byte[] buffer = new byte[32];
                PingOptions pingOptions = PingOptionsFactory.Create();
                int timeout = PingTargetReader.Read(this);
                // A value of -1 means no timeout was configured, and it becomes a 2000 ms wait.
                // Any other value is passed through unchanged.
                if (timeout == -1)
                {
                    timeout = 2000;
                }
                PingReply reply = PingSender.Send(ping, host, timeout, buffer, pingOptions);
                if (PingStatusReader.Read(reply) == IPStatus.Success)
                {
                    status = true;
                }
            }
            catch (Exception ex)
            {
                // The exception text is both returned to the caller through reason and logged
                // under code 95. The method still returns false in this case.
                reason = ExceptionDescriber.Describe(ex);
                ErrorReporter.Log(1, 95, ResourceStringLookup.Get(80989), ExceptionDescriber.Describe(ex));
            }
            return status;
        }

        internal string ResolveAddress()
        {
            // When no address template is configured, the host value is returned as is, and it may
            // be null. Otherwise two placeholder patterns in the template are replaced
            // case-insensitively, and the result is normalized.
            var address = AddressReader.Read(this);
            if (StringChecks.IsEmpty(address))
            {
                address = HostReader.Read(this);
            }
            else
            {
                string value = HostReader.Read(this);
                // Null substitution values become empty strings, so RegexReplacer never receives
                // null and a missing value simply removes its placeholder.
                if (value == null)
                    value = string.Empty;
                // The looked-up string is used as a regular expression pattern, not a literal, so
                // any regex metacharacters in it are interpreted. RegexOptions.IgnoreCase lets the
                // placeholder match in any letter case.
                address = RegexReplacer.Replace(address, ResourceStringLookup.Get(80979), value, RegexOptions.IgnoreCase);
                string value1 = BindingFactory.Get(this);
                if (value1 == null)
                    value1 = string.Empty;
                address = RegexReplacer.Replace(address, ResourceStringLookup.Get(80993), value1, RegexOptions.IgnoreCase);
                address = PathNormalizer.Normalize(address);
            }

            return address;
        }

        internal string ResolveServiceUrl()
        {
            // This works like ResolveAddress but with its own placeholder patterns. When no
            // service URL is configured, it returns a fixed resource string instead of the host.
            var url = ServiceUrlReader.Read(this);

            if (StringChecks.IsEmpty(url))
            {
                url = ResourceStringLookup.Get(81022);
            }
            else
            {
                string value = HostReader.Read(this);
                if (value == null)
                    value = string.Empty;
                url = RegexReplacer.Replace(url, ResourceStringLookup.Get(81010), value, RegexOptions.IgnoreCase);
                string value1 = BindingFactory.Get(this);
                if (value1 == null)
                    value1 = string.Empty;
                url = RegexReplacer.Replace(url, ResourceStringLookup.Get(80896), value1, RegexOptions.IgnoreCase);
                // Normalization runs after both substitutions, so it sees the final URL with the
                // host and binding values already inserted.
                url = PathNormalizer.Normalize(url);
            }
            return url;
        }

        internal string BuildCommonDataPath(string path)
        {
            // Both the encoded key and the prefix are derived from the same configured key.
            // MessageFormatter then uses the prefix as the pattern, filling it with a resource
            // string, the caller's path and the encoded key.
            string key = CommonDataKeyReader.Read(this);
            string encodedKey = Base64Reader.Read(key);
            string prefix = ByteReader.Read(key);
            string finalPath = MessageFormatter.Format(prefix, ResourceStringLookup.Get(80921), path, encodedKey);

            return finalPath;
        }
    }
}
