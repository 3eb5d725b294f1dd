/*
 * Parses XML result strings from license operations into message lists or product details, reads
 * the first table of a data set, and decides whether a machine license is valid. ParseAllResults
 * walks the children of an AllResults root and turns nodes carrying Info, Warn or Failed
 * attributes into typed items. It also collects the key and product details, and can add a
 * registration message built from them. ParseProductResults copies version, flag and trial values
 * from a GetAttributes document into an IQlmProductInfo. Both parsers set XmlResolver to null
 * before loading, so external entities and DTDs are not fetched. The machine checks either load
 * stored keys first or derive the result from FlagSet tests on ProductVersion.
 */
using System;
using System.Web;
using System.Management;
using System.Xml;
using System.Net.Sockets;
using System.Data;
using System.Globalization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Net.Security;
using System.Net.NetworkInformation;
using System.Security.AccessControl;
using Microsoft.Win32;
using System.Xml.XPath;
using System.Xml.Linq;
using System.Runtime.Versioning;
using System.Xml.Serialization;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Util.Store;
using System.Resources;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Looks only at direct children of the element, so a same-named element deeper in the tree
        /// is ignored and defaultValue is returned.
        /// </summary>
        private string ReadElementValue(XElement element, string name, string defaultValue)
        {
            XElement child = element.Element(name);
            if (child != null)
            {
                return child.Value;
            }
            return defaultValue;
        }

        public static ResultDataMgr ParseAllResults(string results, string prefix,
            string encKey, out string keys, ref bool hasErrors)
        {
            // Delegates with addActivationMessage set to true, so callers of this overload always
            // get the registration message when every node succeeds.
            return ParseAllResults(results, prefix, encKey, true, out keys, ref hasErrors);
        }

        public static ResultDataMgr ParseAllResults(string results, string prefix, 
            string encKey, bool addActivationMessage, out string keys, ref bool hasErrors)
        {
            // keys is assigned before anything can fail, so callers never see an unassigned out
            // value, even on empty input or a parse exception.
            keys = string.Empty;
            ResultDataMgr items = new ResultDataMgr();
            try
            {
                if (String.IsNullOrEmpty(results))
                {
                    items.AddItem("ParseAllResults: No data returned", ResultData.EItemType.Error);
                    hasErrors = true;
                    return items;
                }
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(results);
                // If the root is not AllResults, node is null and the ChildNodes access throws;
                // the catch block then reports it as an error item.
                XmlNode node = doc.SelectSingleNode("AllResults");
                XmlNodeList nl = node.ChildNodes;
                bool allSucceeded = true;
                string registeredkeys = string.Empty;
                string productName = string.Empty;
                string productMajor = string.Empty;
                string productMinor = string.Empty;
                string productBuild = string.Empty;
                string countryCode = string.Empty;
                string stateCode = string.Empty;
                string encryptedFile = string.Empty;
                if (nl != null)
                {
                    foreach (XmlNode n in nl)
                    {
                        // The prefix is applied only to the item text and keys. The product and
                        // location fields further down read the raw InnerText.
                        string k = n.InnerText;
                        if (!String.IsNullOrEmpty(prefix))
                        {
                            k = prefix + k;
                        }

                        // The attribute checks are independent, not else-if. A node carrying both
                        // Warn and Failed produces two items with the same text.
                        if (n.Attributes["Info"] != null)
                        {
                            items.AddItem(k, ResultData.EItemType.Information);
                        }
                        if (n.Attributes["Warn"] != null)
                        {
                            items.AddItem(k, ResultData.EItemType.Warning);
                        }
                        if (n.Attributes["Failed"] != null)
                        {
                            allSucceeded = false;
                            items.AddItem(k, ResultData.EItemType.Error);
                        }
                        if (n.Attributes["ProductName"] != null)
                        {
                            productName = n.InnerText;
                        }
                        if (n.Attributes["MajorVersion"] != null)
                        {
                            productMajor = n.InnerText;
                        }
                        if (n.Attributes["MinorVersion"] != null)
                        {
                            productMinor = n.InnerText;
                        }
                        if (n.Attributes["BuildVersion"] != null)
                        {
                            productBuild = n.InnerText;
                        }
                        // When several nodes carry Key or CountryCode, each one overwrites keys,
                        // so the last such node in document order wins.
                        if (n.Attributes["Key"] != null)
                        {
                            keys = k;
                            items.AddItem("Key Generated:" + k, ResultData.EItemType.Information);
                        }
                        if (n.Attributes["CountryCode"] != null)
                        {
                            // Property0, Property1 and Property2 are searched under the AllResults
                            // root, not under the current node, so they are found wherever they
                            // sit among the root's children.
                            XmlNode prop0 = node.SelectSingleNode("Property0");
                            if (prop0 != null)
                            {
                                countryCode = prop0.InnerText;
                            }

                            XmlNode prop1 = node.SelectSingleNode("Property1");
                            if (prop1 != null)
                            {
                                stateCode = prop1.InnerText;
                            }

                            XmlNode prop2 = node.SelectSingleNode("Property2");
                            if (prop2 != null)
                            {
                                encryptedFile = prop2.InnerText;
                            }
                            keys = k;
                        }
                    }

                    // A single Failed node anywhere suppresses the registration message, even when
                    // it comes before a valid Key node.
                    if (addActivationMessage && allSucceeded)
                    {
                        // Falls back to the MajorVersion text when no ProductName node exists, and
                        // likewise uses the MinorVersion text when there is no BuildVersion node.
                        // With only Major "5" and Minor "2", the text reads "Thank you for
                        // registering 5 2".
                        string name = !string.IsNullOrEmpty(productName) ? productName : productMajor;
                        string version = !string.IsNullOrEmpty(productBuild) ? productBuild : productMinor;

                        string regeMessage = String.Format("Thank you for registering {0} {1}", name, version);
                        // The optional parts are joined with single dots and empty parts are
                        // skipped. With stateCode "X", an empty countryCode and encryptedFile "Z",
                        // the suffix is ".X.Z".
                        if (!string.IsNullOrEmpty(stateCode) || !string.IsNullOrEmpty(countryCode) || !string.IsNullOrEmpty(encryptedFile))
                        {
                            regeMessage += ".";

                            if (!string.IsNullOrEmpty(stateCode))
                            {
                                regeMessage += stateCode;
                            }

                            if (!String.IsNullOrEmpty(countryCode))
                            {
                                if (!string.IsNullOrEmpty(stateCode))
                                {
                                    regeMessage += ".";
                                }
                                regeMessage += countryCode;
                            }

                            if (!string.IsNullOrEmpty(encryptedFile))
                            {
                                if (!string.IsNullOrEmpty(stateCode) || !string.IsNullOrEmpty(countryCode))
                                {
                                    regeMessage += ".";
                                }
                                regeMessage += encryptedFile;
                            }
                        }

                        items.AddItem(regeMessage, ResultData.EItemType.Information);
                    }
                }
            }
            catch (Exception ee)
            {
                // The full raw results string is embedded in the error text, so very large
                // responses produce equally large messages.
                items.AddItem(String.Format("ParseAllResults failed: {0}, Source: {1}", ee.Message, results),
                    ResultData.EItemType.Error);
                hasErrors = true;
            }
            finally
            {
                // hasErrors is recomputed from the collected items in every path. Its final value
                // therefore depends on ContainsErrorMessage, not on the assignments made earlier.
                hasErrors = items.ContainsErrorMessage();
            }
            return items;
        }

        public DataRowCollection ReadDataSet(string dataSet)
        {
            // Returns null in three cases: no data set, no tables, or a first table with zero
            // rows. Callers cannot tell these cases apart.
            DataRowCollection table = null;
            DataSet data = null;

            // Delegates parsing to the static ReadDataSet on the Bratelor.QlmLicenseLib.QlmLicense
            // type. Only the first table is used; any other tables are ignored.
            data = Bratelor.QlmLicenseLib.QlmLicense.ReadDataSet(dataSet);
            if (data != null)
            {
                if (data.Tables.Count > 0)
                {
                    if (data.Tables[0].Rows.Count > 0)
                    {
                        table = data.Tables[0].Rows;
                    }
                }
            }
            return table;
        }

        public bool ParseProductResults(string results, ref IQlmProductInfo pi, ref string message)
        {
            bool rc = true;
            message = string.Empty;

            // Empty input returns false but leaves message empty, unlike a parse failure, which
            // fills message.
            if (string.IsNullOrEmpty(results))
            {
                rc = false;
                return rc;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(results);

                // A document whose root is not GetAttributes still loads and returns true. In that
                // case pi is left unchanged.
                XmlNode node = doc.SelectSingleNode("GetAttributes");
                if (node != null)
                {
                    XmlNode singleNode = doc.SelectSingleNode("GetAttributes/Single");
                    if (singleNode != null)
                    {
                        // A failure while setting Trials is swallowed, so the remaining fields are
                        // still copied.
                        try
                        {
                            pi.Trials = singleNode.InnerText;
                        }
                        catch { }
                    }

                    XmlNode nodeMajor = node.SelectSingleNode("Major");
                    if (nodeMajor != null)
                    {
                        pi.MajorVersion = nodeMajor.InnerText;
                    }
                    XmlNode nodeMinor = node.SelectSingleNode("Minor");
                    if (nodeMinor != null)
                    {
                        pi.MinorVersion = nodeMinor.InnerText;
                    }
                    XmlNode nodeBuild = node.SelectSingleNode("Build");
                    if (nodeBuild != null)
                    {
                        pi.BuildVersion = nodeBuild.InnerText;
                    }
                    XmlNode nodeFixed = node.SelectSingleNode("Fixed");
                    if (nodeFixed != null)
                    {
                        try
                        {
                            string fstr = nodeFixed.InnerText;
                            // ParseExact uses the literal format "FIXED" with the invariant
                            // culture. Any exception here is swallowed, and LPFixed then keeps its
                            // previous value.
                            pi.LPFixed = DateTime.ParseExact(fstr, "FIXED", CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }
                    XmlNode nodeFlags = node.SelectSingleNode("Flags");
                    if (nodeFlags != null)
                    {
                        pi.Flags = nodeFlags.InnerText;
                    }
                }
            }
            catch (Exception e)
            {
                rc = false;
                // Appends rather than assigns, although message was cleared at entry, so it holds
                // at most this one failure text.
                message += String.Format("ParseProductResults failed: {0}. Source: {1}", e.Message, results);
            }
            return rc;
        }

        public bool ValidateMachineLicense(string machineID, ref string errorMsg)
        {
            string ck = string.Empty;
            string ak = string.Empty;
            // When RetrieveLicenseKeys reports failure, the method returns false without touching
            // errorMsg. On success it forwards to the four-argument ValidateMachineLicense
            // overload.
            if (Bratelor.QlmLicenseLib.QlmLicense.RetrieveLicenseKeys(this, out ak, out ck))
            {
                return ValidateMachineLicense(ak, ck, machineID, ref errorMsg);
            }
            return false;
        }

        public bool ValidateMachineLicenseEx(string activationKey, string computerKey, string machineID, ref string errorMsg)
        {
            // A non-empty computerKey takes precedence over activationKey for the description.
            // errorMsg receives that description whether or not the license ends up valid.
            if (!String.IsNullOrEmpty(computerKey))
            {
                errorMsg = ComputerLicenseDescription(computerKey, machineID);
            }
            else
            {
                errorMsg = ComputerLicenseDescription(activationKey, machineID);
            }

            bool valid = false;
            // valid starts false. If none of the flags tested below are set, the method returns
            // false.
            int ver = (int)ProductVersion;
            // Any of these five flags forces false before the flag 4 and flag 2 branches are even
            // considered.
            if (FlagSet(ver, 8) ||
                FlagSet(ver, 16) ||
                FlagSet(ver, 32) ||
                FlagSet(ver, 256) ||
                FlagSet(ver, 128))
            {
                valid = false;
            }
            else if (FlagSet(ver, 4))
            {
                // With flag 4 set, the result depends only on flag 64, and flag 2 is not
                // consulted.
                valid = !FlagSet(ver, 64);
            }
            else if (FlagSet(ver, 2))
            {
                valid = true;
            }

            // Flag 512 overrides every earlier branch, so even a result that was true becomes
            // false.
            if (FlagSet(ver, 512))
            {
                valid = false;
            }
            return valid;
        }
    }
}
