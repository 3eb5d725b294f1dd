/*
 * Moves settings from an XML Web.config into an existing appsettings.json for three targets, and
 * each public method follows the same path: check that both files exist, load the XML and parse
 * the JSON as an object, stop early if a flag in a JSON section says migration already ran, copy
 * selected values into JSON sections, and write the JSON back only if something changed. Values
 * are read through GetSettingValue, passed through PortalAdminAesUtil.Decrypt when the lowercased
 * key has a given prefix, and stored through SetJsonValue. The results of SetJsonValue are OR'd
 * into one changed flag. Errors, including thrown exceptions, put a reason in message and return
 * false; a run with nothing to migrate also returns false, but with its own message.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IsUtils
{
    /// <summary>
    /// 自動アップグレード用の設定ファイル移行（Web.config -> appsettings.json）を担当します。
    /// </summary>
    public partial class IsSetupUpgrade
    {
        /// <summary>
        /// 管理画面（EstimationSite.Admin）の Web.config から appsettings.json へ設定を移行します。
        /// </summary>
        /// <param name="webConfigFile">移行元（Web.config）のパス</param>
        /// <param name="appSettingsFile">移行先（appsettings.json）のパス</param>
        /// <param name="message">結果メッセージ（エラー時は詳細）</param>
        /// <returns>移行処理の成否</returns>
        public static bool MigratePortalWebConfigToAppSettings(string webConfigFile, string appSettingsFile, ref string message)
        {
            // Both files must already exist. The JSON target is edited in place and never created,
            // so a missing file ends the call with false before anything is read.
            if (!File.Exists(webConfigFile))
            {
                message = string.Format(Is2.Caption.str176, webConfigFile, Is2.Caption.str177);
                return false;
            }
            if (!File.Exists(appSettingsFile))
            {
                message = string.Format(Is2.Caption.str178, appSettingsFile, Is2.Caption.str177);
                return false;
            }
            // changed starts false and every SetJsonValue result is OR'd into it. One reported
            // change anywhere is enough to make the method write the file and return true.
            bool changed = false;
            try
            {
                // Loading the XML and parsing the JSON both happen inside the try. A malformed
                // Web.config, an unreadable file or JSON that does not parse to an object (the
                // cast fails, or indexing a null root throws) ends in the catch with false, and
                // nothing is written.
                var doc = new XmlDocument();
                doc.Load(webConfigFile);
                JObject root = (JObject)JsonConvert.DeserializeObject(File.ReadAllText(appSettingsFile));
                // The section is created when it is absent so that the flag lookup and the later
                // writes always have an object to work on. This addition only reaches disk if
                // something else also changes.
                if (root[Is2.Caption.str179] == null)
                {
                    root[Is2.Caption.str179] = new JObject();
                }
                JObject appSetting = (JObject)root[Is2.Caption.str179];

                // A missing flag counts as not yet migrated. A flag token that cannot be read as a
                // bool makes Value<bool>() throw, and the catch turns that into a false result.
                if (appSetting[Is2.Caption.str182] != null)
                {
                    if (appSetting[Is2.Caption.str182].Value<bool>())
                    {//移行済み（true）なら対象外
                        message = string.Format(Is2.Caption.str184, appSettingsFile, Is2.Caption.str185);
                        return false;
                    }
                }
                // The second section, appSection, receives only the bucket name. Like the first
                // section, it is created on demand.
                if (root[Is2.Caption.str186] == null)
                {
                    root[Is2.Caption.str186] = new JObject();
                }
                JObject appSection = (JObject)root[Is2.Caption.str186];

                // If this XPath finds no parent node, the key mappings are skipped entirely, but
                // the bucket step below still runs.
                XmlNode xwlist = doc.SelectSingleNode(Is2.Caption.str189);
                if (xwlist != null)
                {
                    // Each entry maps a Web.config key (left) to a JSON property name (right).
                    // Three entries keep the same name on both sides. Dictionary.Add throws on a
                    // repeated key, and the catch would report that as a failure.
                    Dictionary<string, string> mapping = new Dictionary<string, string>();
                    mapping.Add(Is2.Caption.str190, Is2.Caption.str191);
                    mapping.Add(Is2.Caption.str192, Is2.Caption.str193);
                    mapping.Add(Is2.Caption.str194, Is2.Caption.str194);
                    mapping.Add(Is2.Caption.str196, Is2.Caption.str196);
                    mapping.Add(Is2.Caption.str198, Is2.Caption.str198);
                    foreach (var pair in mapping)
                    {
                        // The key is lowercased only for the prefix test. The XML lookup still
                        // uses the key in its original case, and the JSON name comes from the
                        // pair's value.
                        var id = pair.Key.ToLower();
                        string value = string.Empty;
                        // Keys with this prefix are passed through PortalAdminAesUtil.Decrypt
                        // before storage. The raw lookup result is handed over even when
                        // GetSettingValue returned null for a missing key.
                        if (id.StartsWith(Is2.Caption.str200))
                        {
                            value = PortalAdminAesUtil.Decrypt(GetSettingValue(xwlist, pair.Key));
                        }
                        else
                        {
                            value = GetSettingValue(xwlist, pair.Key);
                        }
                        // Null or empty results are skipped, so a key missing from Web.config
                        // never clears or overwrites an existing JSON value.
                        if (!string.IsNullOrEmpty(value))
                        {
                            changed |= SetJsonValue(appSetting, pair.Value, value);
                        }
                    }
                }

                // The bucket step does not depend on the add-element step and runs whether or not
                // xwlist was found.
                XmlNode xAppSettings = doc.SelectSingleNode(Is2.Caption.str201);
                if (xAppSettings != null)
                {
                    // Only the first child element named s3 is read. A missing node, a missing
                    // attribute or an empty attribute leaves appSection untouched.
                    var s3 = xAppSettings.SelectSingleNode("s3");
                    if (s3 != null)
                    {
                        var bucketAttr = s3.Attributes[Is2.Caption.str202];
                        string bucketNameValue = bucketAttr?.Value;
                        if (!string.IsNullOrEmpty(bucketNameValue))
                        {
                            changed |= SetJsonValue(appSection, Is2.Caption.str203, bucketNameValue);
                        }
                    }
                }

                // The migrated flag is set before serializing, so the saved file carries it and a
                // later call returns early. When nothing changed, the file is not touched at all,
                // and sections created in memory above are discarded.
                if (changed)
                {
                    appSetting[Is2.Caption.str182] = true;
                    // The whole JObject is reserialized with indentation, so the file's original
                    // spacing is not preserved.
                    File.WriteAllText(appSettingsFile, JsonConvert.SerializeObject(root, Newtonsoft.Json.Formatting.Indented));
                    message = $"{StringTable.Resolve(85642)}{webConfigFile}{StringTable.Resolve(85728)}{appSettingsFile}{StringTable.Resolve(85699)}";
                }
                else
                {
                    message = Is2.Caption.str205;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from parsing, casting, decryption or writing all end here. The
                // exception text goes into message and the method returns false.
                message = string.Format(Is2.Caption.str206, ex.Message);
                return false;
            }
            // True only when something changed and the file was written. False covers both
            // "nothing to migrate" and errors, so callers must read message to tell them apart.
            return changed;
        }

        /// <summary>
        /// 顧客サイト（EstimationSite.Customer）の Web.config から appsettings.json へ設定を移行します。
        /// </summary>
        /// <param name="webConfigFile">移行元（Web.config）のパス</param>
        /// <param name="appSettingsFile">移行先（appsettings.json）のパス</param>
        /// <param name="message">結果メッセージ（エラー時は詳細）</param>
        /// <returns>移行処理の成否</returns>
        public static bool MigrateCustomerSiteWebConfigToAppSettings(string webConfigFile, string appSettingsFile, bool includeConnectionSettings, ref string message)
        {
            // Same existence checks as the admin migration, but with this method's own message
            // strings.
            if (!File.Exists(webConfigFile))
            {
                message = string.Format(Is2.Caption.str207, webConfigFile, Is2.Caption.str208);
                return false;
            }
            if (!File.Exists(appSettingsFile))
            {
                message = string.Format(Is2.Caption.str209, appSettingsFile, Is2.Caption.str208);
                return false;
            }
            bool changed = false;
            try
            {
                var doc = new XmlDocument();
                doc.Load(webConfigFile);
                // Parsing, section creation and the already-migrated check follow the same rules
                // as the admin migration. Only the section and flag names differ.
                JObject root = (JObject)JsonConvert.DeserializeObject(File.ReadAllText(appSettingsFile));
                if (root[Is2.Caption.str210] == null)
                {
                    root[Is2.Caption.str210] = new JObject();
                }
                JObject appSetting = (JObject)root[Is2.Caption.str210];

                // A true flag stops the run before any value is read from the XML, so a second
                // call on a migrated file returns false with no write.
                if (appSetting[Is2.Caption.str213] != null)
                {
                    if (appSetting[Is2.Caption.str213].Value<bool>())
                    {//移行済み（true）なら対象外
                        message = string.Format(Is2.Caption.str215, appSettingsFile, Is2.Caption.str216);
                        return false;
                    }
                }
                if (root[Is2.Caption.str217] == null)
                {
                    root[Is2.Caption.str217] = new JObject();
                }
                JObject appSection = (JObject)root[Is2.Caption.str217];

                // Without this parent node, none of the string, bool or int mappings run, and the
                // fixed value written after them is skipped as well.
                XmlNode xwlist = doc.SelectSingleNode(Is2.Caption.str220);
                if (xwlist != null)
                {
                    // String mappings copy text as it is read. Every entry here keeps the same
                    // name in Web.config and in the JSON.
                    var mapping = new Dictionary<string, string>
                    {
                        { Is2.Caption.str221, Is2.Caption.str221 },
                        { Is2.Caption.str223, Is2.Caption.str223 },
                        { Is2.Caption.str225, Is2.Caption.str225 },
                        { Is2.Caption.str227, Is2.Caption.str227 },
                        { Is2.Caption.str229, Is2.Caption.str229 },
                        { Is2.Caption.str231, Is2.Caption.str231 },
                        { Is2.Caption.str233, Is2.Caption.str233 },
                        { Is2.Caption.str235, Is2.Caption.str235 },
                        { Is2.Caption.str237, Is2.Caption.str237 },
                        { Is2.Caption.str239, Is2.Caption.str239 },
                        { Is2.Caption.str241, Is2.Caption.str241 },
                        { Is2.Caption.str243, Is2.Caption.str243 },
                        { Is2.Caption.str245, Is2.Caption.str245 },
                        { Is2.Caption.str247, Is2.Caption.str247 },
                        { Is2.Caption.str249, Is2.Caption.str249 }
                    };
                    // Connection-related keys are migrated only when the caller asks for them, and
                    // three of them are renamed on the JSON side. Is2.Caption.str251, added here,
                    // is written again with a fixed value after the loops.
                    if (includeConnectionSettings)
                    {
                        mapping.Add(Is2.Caption.str251, Is2.Caption.str251);
                        mapping.Add(Is2.Caption.str253, Is2.Caption.str254);
                        mapping.Add(Is2.Caption.str255, Is2.Caption.str256);
                        mapping.Add(Is2.Caption.str257, Is2.Caption.str258);
                        mapping.Add(Is2.Caption.str259, Is2.Caption.str259);
                    }
                    // The int and bool mappings store typed JSON values instead of strings. A
                    // value that does not parse is skipped rather than failing the migration.
                    var intMapping = new Dictionary<string, string>
                    {
                        { Is2.Caption.str321, Is2.Caption.str321 },
                        { Is2.Caption.str323, Is2.Caption.str323 },
                        { Is2.Caption.str325, Is2.Caption.str325 },
                        { Is2.Caption.str327, Is2.Caption.str327 }
                    };
                    var boolMapping = new Dictionary<string, string>
                    {
                        { Is2.Caption.str329, Is2.Caption.str329 },
                        { Is2.Caption.str331, Is2.Caption.str331 },
                        { Is2.Caption.str333, Is2.Caption.str333 },
                        { Is2.Caption.str335, Is2.Caption.str335 },
                        { Is2.Caption.str337, Is2.Caption.str337 },
                        { Is2.Caption.str339, Is2.Caption.str339 },
                        { Is2.Caption.str341, Is2.Caption.str341 },
                        { Is2.Caption.str343, Is2.Caption.str343 },
                        { Is2.Caption.str345, Is2.Caption.str345 },
                        { Is2.Caption.str347, Is2.Caption.str347 },
                        { Is2.Caption.str349, Is2.Caption.str349 },
                        { Is2.Caption.str351, Is2.Caption.str351 },
                        { Is2.Caption.str353, Is2.Caption.str353 },
                        { Is2.Caption.str355, Is2.Caption.str355 },
                        { Is2.Caption.str357, Is2.Caption.str357 },
                        { Is2.Caption.str359, Is2.Caption.str359 },
                        { Is2.Caption.str361, Is2.Caption.str361 },
                        { Is2.Caption.str363, Is2.Caption.str363 },
                        { Is2.Caption.str365, Is2.Caption.str365 },
                        { Is2.Caption.str367, Is2.Caption.str367 },
                        { Is2.Caption.str369, Is2.Caption.str369 },
                        { Is2.Caption.str371, Is2.Caption.str371 },
                        { Is2.Caption.str373, Is2.Caption.str373 },
                        { Is2.Caption.str375, Is2.Caption.str375 },
                        { StringTable.Resolve(82391), StringTable.Resolve(82391) },
                        { StringTable.Resolve(81952), StringTable.Resolve(81952) }
                    };
                    // String keys are processed first, then the bool keys, then the int keys. Each
                    // loop reads its keys independently from the same xwlist node.
                    foreach (var pair in mapping)
                    {
                        var id = pair.Key.ToLower();
                        string value = string.Empty;
                        if (id.StartsWith(Is2.Caption.str377))
                        {
                            value = PortalAdminAesUtil.Decrypt(GetSettingValue(xwlist, pair.Key));
                        }
                        else
                        {
                            value = GetSettingValue(xwlist, pair.Key);
                        }
                        if (!string.IsNullOrEmpty(value))
                        {
                            changed |= SetJsonValue(appSetting, pair.Value, value);
                        }
                    }
                    // bool.TryParse ignores case, so "true" or "False" becomes a JSON boolean. A
                    // value such as "1" or "yes" fails the parse and leaves the JSON property as
                    // it was.
                    foreach (var pair in boolMapping)
                    {
                        var value = GetSettingValue(xwlist, pair.Key);
                        if (!string.IsNullOrEmpty(value))
                        {
                            bool boolValue;
                            if (bool.TryParse(value, out boolValue))
                            {
                                changed |= SetJsonValue(appSetting, pair.Value, boolValue);
                            }
                        }
                    }
                    // int.TryParse turns "30" into the JSON number 30. A value such as "30.5", or
                    // one outside the Int32 range, fails the parse and is skipped.
                    foreach (var pair in intMapping)
                    {
                        var value = GetSettingValue(xwlist, pair.Key);
                        if (!string.IsNullOrEmpty(value))
                        {
                            int intValue;
                            if (int.TryParse(value, out intValue))
                            {
                                changed |= SetJsonValue(appSetting, pair.Value, intValue);
                            }
                        }
                    }
                    // This runs after every loop whenever xwlist exists. It is therefore the last
                    // write to Is2.Caption.str251, using the constant Is2.Caption.str379, and its
                    // SetJsonValue result also feeds changed.
                    changed |= SetJsonValue(appSetting, Is2.Caption.str251, Is2.Caption.str379);
                }

                // The bucket element is looked up with two XPaths. The second is tried only if the
                // first finds nothing.
                XmlNode xAppSettings = doc.SelectSingleNode(Is2.Caption.str380);
                if (xAppSettings != null)
                {
                    XmlNode s3 = xAppSettings.SelectSingleNode(Is2.Caption.str381);
                    if (s3 == null)
                    {
                        s3 = xAppSettings.SelectSingleNode(Is2.Caption.str382);
                    }
                    if (s3 != null)
                    {
                        var bucketAttr = s3.Attributes[Is2.Caption.str383];
                        string bucketNameValue = bucketAttr?.Value;
                        if (!string.IsNullOrEmpty(bucketNameValue))
                        {
                            // Only this migration passes the attribute through
                            // CustomerSiteS3BucketNameUtil.NormalizeToBucketName before storing
                            // it. The admin migration stores the attribute exactly as read.
                            bucketNameValue = CustomerSiteS3BucketNameUtil.NormalizeToBucketName(bucketNameValue);
                            changed |= SetJsonValue(appSection, Is2.Caption.str385, bucketNameValue);
                        }
                    }
                }

                // As in the admin migration, the flag is stored only together with real changes
                // and is included in the written file.
                if (changed)
                {
                    appSetting[Is2.Caption.str213] = true;
                    File.WriteAllText(appSettingsFile, JsonConvert.SerializeObject(root, Newtonsoft.Json.Formatting.Indented));
                    message = $"{StringTable.Resolve(82869)}{webConfigFile}{StringTable.Resolve(82824)}{appSettingsFile}{StringTable.Resolve(82819)}";
                }
                else
                {
                    message = Is2.Caption.str387;
                }
            }
            catch (Exception ex)
            {
                // Any exception after the existence checks lands here and yields false, with the
                // exception text in message.
                message = string.Format(Is2.Caption.str388, ex.Message);
                return false;
            }
            // Returns the accumulated changed flag. False here can mean either that nothing needed
            // migrating or that an early check stopped the run.
            return changed;
        }

        /// <summary>
        /// 顧客ポータルAPI（CustomerPortalApi）の Web.config から appsettings.json へ設定を移行します。
        /// </summary>
        /// <param name="webConfigFile">移行元（Web.config）のパス</param>
        /// <param name="appSettingsFile">移行先（appsettings.json）のパス</param>
        /// <param name="message">結果メッセージ（エラー時は詳細）</param>
        /// <returns>移行処理の成否</returns>
        public static bool MigrateCustomerPortalApiWebConfigToAppSettings(string webConfigFile, string appSettingsFile, bool includeConnectionSettings, ref string message)
        {
            // Same existence checks as the other migrations, each reported with this method's own
            // messages.
            if (!File.Exists(webConfigFile))
            {
                message = string.Format(Is2.Caption.str389, webConfigFile, Is2.Caption.str390);
                return false;
            }
            if (!File.Exists(appSettingsFile))
            {
                message = string.Format(Is2.Caption.str391, appSettingsFile, Is2.Caption.str390);
                return false;
            }
            bool changed = false;
            try
            {
                var doc = new XmlDocument();
                doc.Load(webConfigFile);
                JObject root = (JObject)JsonConvert.DeserializeObject(File.ReadAllText(appSettingsFile));
                if (root[Is2.Caption.str392] == null)
                {
                    root[Is2.Caption.str392] = new JObject();
                }
                JObject appSetting = (JObject)root[Is2.Caption.str392];

                // A migrated flag of true ends the call before reading the XML. A missing flag
                // lets the migration proceed.
                if (appSetting[Is2.Caption.str395] != null)
                {
                    if (appSetting[Is2.Caption.str395].Value<bool>())
                    {//移行済み（true）なら対象外
                        message = string.Format(Is2.Caption.str397, appSettingsFile, Is2.Caption.str398);
                        return false;
                    }
                }
                if (root[Is2.Caption.str399] == null)
                {
                    root[Is2.Caption.str399] = new JObject();
                }
                JObject appSection = (JObject)root[Is2.Caption.str399];

                XmlNode xwlist = doc.SelectSingleNode(Is2.Caption.str402);
                if (xwlist != null)
                {
                    // Only two string keys are always migrated here. The connection group adds six
                    // more when it is requested.
                    var mapping = new Dictionary<string, string>
                    {
                        { Is2.Caption.str403, Is2.Caption.str403 },
                        { Is2.Caption.str405, Is2.Caption.str405 }
                    };
                    // Three of the connection keys get a different JSON name. The rest, including
                    // Is2.Caption.str407, keep their Web.config names.
                    if (includeConnectionSettings)
                    {
                        mapping.Add(Is2.Caption.str407, Is2.Caption.str407);
                        mapping.Add(Is2.Caption.str409, Is2.Caption.str410);
                        mapping.Add(Is2.Caption.str411, Is2.Caption.str412);
                        mapping.Add(Is2.Caption.str413, Is2.Caption.str414);
                        mapping.Add(Is2.Caption.str415, Is2.Caption.str415);
                        mapping.Add(Is2.Caption.str417, Is2.Caption.str417);
                    }
                    var intMapping = new Dictionary<string, string>
                    {
                        { Is2.Caption.str453, Is2.Caption.str453 }
                    };
                    var boolMapping = new Dictionary<string, string>
                    {
                        { Is2.Caption.str463, Is2.Caption.str463 },
                        { Is2.Caption.str465, Is2.Caption.str465 }
                    };
                    foreach (var pair in mapping)
                    {
                        var id = pair.Key.ToLower();
                        string value = string.Empty;
                        // The lowercased key is tested against a prefix, and matching keys are
                        // passed through PortalAdminAesUtil.Decrypt, as in the other two
                        // migrations.
                        if (id.StartsWith(Is2.Caption.str501))
                        {
                            value = PortalAdminAesUtil.Decrypt(GetSettingValue(xwlist, pair.Key));
                        }
                        else
                        {
                            value = GetSettingValue(xwlist, pair.Key);
                        }
                        if (!string.IsNullOrEmpty(value))
                        {
                            // This prefix test uses the key in its original case. Keys starting
                            // with Is2.Caption.str403, including that key itself, are written at
                            // the top level of the JSON instead of inside appSetting.
                            if (pair.Key.StartsWith(Is2.Caption.str403))
                            {
                                changed |= SetJsonValue(root, pair.Value, value);
                            }
                            else
                            {
                                changed |= SetJsonValue(appSetting, pair.Value, value);
                            }
                        }
                    }
                    // Same typed parsing as the customer site, here with one int key and two bool
                    // keys. Values that fail to parse are skipped.
                    foreach (var pair in intMapping)
                    {
                        var value = GetSettingValue(xwlist, pair.Key);
                        if (!string.IsNullOrEmpty(value))
                        {
                            int intValue;
                            if (int.TryParse(value, out intValue))
                            {
                                changed |= SetJsonValue(appSetting, pair.Value, intValue);
                            }
                        }
                    }
                    foreach (var pair in boolMapping)
                    {
                        var value = GetSettingValue(xwlist, pair.Key);
                        if (!string.IsNullOrEmpty(value))
                        {
                            bool boolValue;
                            if (bool.TryParse(value, out boolValue))
                            {
                                changed |= SetJsonValue(appSetting, pair.Value, boolValue);
                            }
                        }
                    }
                    // Written after all three loops whenever xwlist exists, so this is the last
                    // write to Is2.Caption.str407 in appSetting, using the constant
                    // Is2.Caption.str504.
                    changed |= SetJsonValue(appSetting, Is2.Caption.str407, Is2.Caption.str504);
                }

                // Connection strings come from a separate XML section and are read only when
                // includeConnectionSettings is true. Three XPaths are tried in order, and the
                // first one that matches wins.
                if (includeConnectionSettings)
                {
                    XmlNode xConnectionStrings = doc.SelectSingleNode(Is2.Caption.str505);
                    if (xConnectionStrings != null)
                    {
                        XmlNode candidate = xConnectionStrings.SelectSingleNode(Is2.Caption.str506);
                        if (candidate == null)
                        {
                            candidate = xConnectionStrings.SelectSingleNode(Is2.Caption.str508);
                        }
                        if (candidate == null)
                        {
                            candidate = xConnectionStrings.SelectSingleNode(Is2.Caption.str509);
                        }
                        if (candidate != null)
                        {
                            // An element without the attribute, or with an empty one, is ignored,
                            // so any existing value in appSection stays.
                            var connAttr = candidate.Attributes[Is2.Caption.str510];
                            string connectionString = connAttr?.Value;
                            if (!string.IsNullOrEmpty(connectionString))
                            {
                                changed |= SetJsonValue(appSection, Is2.Caption.str511, connectionString);
                            }
                        }
                    }
                }

                // The flag is set only when something changed, so a run with no changes can be
                // repeated later.
                if (changed)
                {
                    appSetting[Is2.Caption.str395] = true;
                    File.WriteAllText(appSettingsFile, JsonConvert.SerializeObject(root, Newtonsoft.Json.Formatting.Indented));
                    message = $"{StringTable.Resolve(86632)}{webConfigFile}{StringTable.Resolve(86595)}{appSettingsFile}{StringTable.Resolve(86598)}";
                }
                else
                {
                    message = Is2.Caption.str513;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from loading, parsing, decryption or writing are reported here, and
                // the method returns false.
                message = string.Format(Is2.Caption.str514, ex.Message);
                return false;
            }
            return changed;
        }

        /// <summary>
        /// 指定した key/value を持つ Web.config の add 要素から値を取得します。
        /// </summary>
        /// <param name="root">add 要素を含む親ノード</param>
        /// <param name="matchValue">一致させる value</param>
        /// <returns>該当が無ければ null</returns>
        private static string GetSettingValue(XmlNode root, string matchValue)
        {
            // The XPath is built by formatting Is2.Caption.str515 with the requested key and
            // Is2.Caption.str516. Only the first matching node is used, so a later duplicate in
            // the file is ignored.
            XmlNode node = root.SelectSingleNode(string.Format(Is2.Caption.str515, matchValue, Is2.Caption.str516));
            if (node == null)
            {
                return null;
            }
            // A node that matches but lacks the attribute is treated like no node at all. The
            // method returns null, which every caller skips as empty.
            XmlAttribute attribute = node.Attributes[Is2.Caption.str517];
            if (attribute == null)
            {
                return null;
            }
            return attribute.Value;
        }
    }
}
