/*
 * Turns XML result strings from a licensing service into user-facing messages and product data,
 * and decides from a status bit mask whether a machine license is valid. ParseAllResults walks the
 * child nodes of one selected node and files each one as an information, warning or error item in
 * a ResultDataMgr. It can also build one activation summary from label, detail and extra-line
 * nodes gathered on the same pass. ParseProductResults copies named nodes under a Data root onto a
 * QlmProductInfo. ValidateMachineLicense fetches the stored keys, validates one of them, then
 * reads GetStatus flags to reach a yes or no.
 */
using System;
using System.Security.Cryptography;
using System.Xml;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Linq;
using QlmLicenseLib;
using QlmAspService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense , IDisposable
    {

        #region IQLMLicense Members

        /// <summary>
        /// Looks only at direct children with exactly this name; returns the child's text, or
        /// defaultValue when there is no such child.
        /// </summary>
        private string GetLicenseValue(XElement element, string name, string defaultValue)
        {
            var child = element.Element(name);
            if (child != null)
            {
                return child.Value;
            }

            return defaultValue;
        }

        public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, out string keys, ref bool hasErrors)
        {
            // Delegates with addActivationMessage set to false, so this overload never appends the
            // activation summary.
            keys = string.Empty;
            return ParseAllResults(results, prefix, encKey, false, out keys, ref hasErrors);
        }

        public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, bool addActivationMessage, out string keys, ref bool hasErrors)
        {
            keys = string.Empty;
            var resultData = new ResultDataMgr();
            try
            {
                try
                {
                    // An empty or null input gives a single error item and sets hasErrors; the
                    // finally block below still runs before the return.
                    if (string.IsNullOrEmpty(results))
                    {
                        hasErrors = true;
                        resultData.AddItem(string.Format(StringTable.Resolve(164396)), ResultData.EItemType.Error);
                        return resultData;
                    }

                    XmlDocument xr = new XmlDocument();
                    // With no resolver, the parser does not fetch external resources that the
                    // document refers to.
                    xr.XmlResolver = null;
                    xr.LoadXml(results);

                    XmlNode xn = xr.SelectSingleNode(StringTable.Resolve(164462));

                    var primaryLabel = string.Empty;
                    var fallbackLabel = string.Empty;
                    var fallbackDetail = string.Empty;
                    var primaryDetail = string.Empty;
                    var extraLine1 = string.Empty;
                    var extraLine3 = string.Empty;
                    var extraLine2 = string.Empty;
                    var noErrors = true;

                    // If the selected node is absent, xn is null and this line throws; the catch
                    // below turns that into an error item holding the raw results.
                    XmlNodeList nodes = xn.ChildNodes;
                    if (nodes != null)
                    {
                        foreach (XmlNode node in nodes)
                        {
                            // The prefix goes onto every item text and onto keys. The label,
                            // detail and extra-line fields below take the raw InnerText without
                            // it.
                            var text = node.InnerText;
                            if (!string.IsNullOrEmpty(prefix))
                            {
                                text = prefix + text;
                            }

                            // Names are matched with Contains rather than equality, so one node
                            // name can satisfy several of these tests and be added more than once.
                            if (node.Name.Contains(StringTable.Resolve(164434)))
                            {
                                resultData.AddItem(text, ResultData.EItemType.Information);
                            }

                            if (node.Name.Contains(StringTable.Resolve(164427)))
                            {
                                resultData.AddItem(text, ResultData.EItemType.Warning);
                            }

                            if (node.Name.Contains(StringTable.Resolve(164419)))
                            {
                                // Any error node suppresses the activation summary built after the
                                // loop.
                                noErrors = false;
                                resultData.AddItem(text, ResultData.EItemType.Error);
                            }

                            if (node.Name.Contains(StringTable.Resolve(164535)))
                            {
                                primaryLabel = node.InnerText;
                            }

                            if (node.Name.Contains(StringTable.Resolve(164521)))
                            {
                                fallbackLabel = node.InnerText;
                            }

                            if (node.Name.Contains(StringTable.Resolve(164515)))
                            {
                                fallbackDetail = node.InnerText;
                            }

                            if (node.Name.Contains(StringTable.Resolve(164504)))
                            {
                                primaryDetail = node.InnerText;
                            }

                            if (node.Name.Contains(StringTable.Resolve(164484)))
                            {
                                keys = text;
                                resultData.AddItem(string.Format(StringTable.Resolve(164570), text), ResultData.EItemType.Information);
                            }

                            // This uses the same name test as the fallback label above. On such a
                            // node, the extra lines are looked up under xn and keys is overwritten
                            // with this node's prefixed text. The last matching node in document
                            // order wins.
                            if (node.Name.Contains(StringTable.Resolve(164521)))
                            {
                                var nExtra2 = xn.SelectSingleNode(StringTable.Resolve(171326));
                                if (nExtra2 != null)
                                {
                                    extraLine2 = nExtra2.InnerText;
                                }

                                var nExtra1 = xn.SelectSingleNode(StringTable.Resolve(171306));
                                if (nExtra1 != null)
                                {
                                    extraLine1 = nExtra1.InnerText;
                                }

                                var nExtra3 = xn.SelectSingleNode(StringTable.Resolve(171301));
                                if (nExtra3 != null)
                                {
                                    extraLine3 = nExtra3.InnerText;
                                }

                                keys = text;
                            }
                        }

                        // Both operands are plain bools, so & gives the same result as && here;
                        // the summary is built only when requested and no error node was seen.
                        if (addActivationMessage & noErrors)
                        {
                            // Each primary value falls back to its alternative only when empty.
                            // For example, a blank primary label with a fallback label set uses
                            // the fallback.
                            var label = string.IsNullOrEmpty(primaryLabel) ? fallbackLabel : primaryLabel;
                            var detail = string.IsNullOrEmpty(primaryDetail) ? fallbackDetail : primaryDetail;
                            var msg = string.Concat(StringTable.Resolve(171283), label, StringTable.Resolve(171278), detail);

                            if (!string.IsNullOrEmpty(extraLine1) || !string.IsNullOrEmpty(extraLine2) || !string.IsNullOrEmpty(extraLine3))
                            {
                                msg = msg + StringTable.Resolve(171354);

                                if (!string.IsNullOrEmpty(extraLine1))
                                {
                                    msg = msg + StringTable.Resolve(171357) + extraLine1;
                                }

                                if (!string.IsNullOrEmpty(extraLine2))
                                {
                                    if (!string.IsNullOrEmpty(extraLine1))
                                    {
                                        msg = msg + StringTable.Resolve(171347);
                                    }
                                    msg = msg + StringTable.Resolve(171357) + extraLine2;
                                }

                                if (!string.IsNullOrEmpty(extraLine3))
                                {
                                    if (!string.IsNullOrEmpty(extraLine1) || !string.IsNullOrEmpty(extraLine2))
                                    {
                                        msg = msg + StringTable.Resolve(171347);
                                    }
                                    msg = msg + StringTable.Resolve(171357) + extraLine3;
                                }
                            }

                            resultData.AddItem(msg, ResultData.EItemType.Information);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Keeps the exception message and the full input string together in one error
                    // item, which helps diagnose malformed XML.
                    resultData.AddItem(string.Format(StringTable.Resolve(171345), ex.Message, results), ResultData.EItemType.Error);
                    hasErrors = true;
                }
            }
            finally
            {
                // On every exit path, including the early return, the caller's hasErrors ends up
                // as resultData.HasErrors, replacing anything set above.
                hasErrors = resultData.HasErrors;
            }

            return resultData;
        }

        /// <summary>
        /// Returns only the rows of the first table. The result is null when parsing yields no
        /// DataSet, no tables, or an empty first table, so callers must check for null.
        /// </summary>
        public System.Data.DataRowCollection ReadDataSet(string dataSet)
        {
            var ret = default(System.Data.DataRowCollection);
            var ds = DataSetDeserializer.ParseDataSet(dataSet);
            if (ds != null)
            {
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        ret = ds.Tables[0].Rows;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns false with an empty message for empty input. If there is no Data root, it
        /// returns true without touching pi.
        /// </summary>
        public bool ParseProductResults(string results, ref IQlmProductInfo pi, ref string message)
        {
            var success = true;
            message = "";
            try
            {
                if (string.IsNullOrEmpty(results))
                {
                    success = false;
                    return success;
                }

                XmlDocument xr = new XmlDocument();

                xr.XmlResolver = null;
                xr.LoadXml(results);

                XmlNode xn = xr.SelectSingleNode("Data");

                if (xn != null)
                {
                    //get the LSG data
                    var node_LSGData = xn.SelectSingleNode("LSGData");
                    if (node_LSGData != null)
                    {
                        // A failure here is swallowed, so the remaining nodes are still applied.
                        try
                        {
                            ((QlmProductInfo)pi).LSGDataXML = node_LSGData.InnerText;
                        }
                        catch
                        {
                        }
                    }
                    // These casts assume pi is a QlmProductInfo. Any other implementation throws,
                    // and the outer catch reports failure with the input attached.
                    XmlNode nModules = xn.SelectSingleNode("BillingModulesData");
                    if (nModules != null)
                    {
                        ((QlmProductInfo)pi).BillingModulesXml = nModules.InnerText;
                    }
                    var nPermissions = xn.SelectSingleNode("Permissions");
                    if (nPermissions != null)
                    {
                        ((QlmProductInfo)pi).Permissions = nPermissions.InnerText;
                    }

                    var nCustomAttributes = xn.SelectSingleNode("CustomAttributes");
                    if (nCustomAttributes != null)
                    {
                        ((QlmProductInfo)pi).CustomAttributes = nCustomAttributes.InnerText;
                    }

                    var nServerDate = xn.SelectSingleNode("ServerTime");
                    if (nServerDate != null)
                    {
                        // An unparsable server time is ignored, and ServerDate keeps its previous
                        // value.
                        try
                        {
                            var dtString = nServerDate.InnerText;
                            ((QlmProductInfo)pi).ServerDate = DateTime.ParseExact(dtString, StringTable.Resolve(170543), System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                    }

                    var nExtendedData = xn.SelectSingleNode(StringTable.Resolve(170526));
                    if (nExtendedData != null)
                    {
                        ((QlmProductInfo)pi).ExtendedData = nExtendedData.InnerText;
                    }
                }

            }
            catch (Exception ex)
            {
                success = false;
                // The message wraps the exception text and the raw results in brackets, for
                // diagnosis.
                message += "[" + ex.Message + "]" + "\nResults :[" + results + "]" ;
            }

            return success;
        }

        /// <summary>
        /// Stays false and leaves errorMsg unchanged when GetProductKeys reports failure.
        /// </summary>
        public bool ValidateMachineLicense(string machineID, ref string errorMsg)
        {
            string key = "";
            string id = "";

            bool ret = false;
            if (GetProductKeys(ref key, ref id))
            {
                ret = ValidateMachineLicenseEx(key, id, machineID, ref errorMsg);
            }

            return ret;
        }

        /// <summary>
        /// A non-empty computerKey takes precedence over activationKey. computerKey must not be
        /// null, because its Length is read directly.
        /// </summary>
        public bool ValidateMachineLicenseEx(string activationKey, string computerKey, string machineID, ref string errorMsg)
        {
            if (computerKey.Length > 0)
            {
                errorMsg = ValidateLicenseEx(computerKey, machineID);
            }
            else
            {
                errorMsg = ValidateLicenseEx(activationKey, machineID);
            }

            var ret = false;
            // GetStatus is read only after ValidateLicenseEx has run on the chosen key, and the
            // outcome depends purely on these flag bits.
            var status = (int)GetStatus();

            // Any of bits 8, 16, 32, 128 or 256 forces false. Otherwise bit 4 grants validity
            // unless 64 is also set, and bit 2 alone also grants it. For example, 6 gives true, 68
            // gives false, and 2 gives true.
            if ((status & 8) != 0 ||
                (status & 16) != 0 ||
                (status & 32) != 0 ||
                (status & 256) != 0 ||
                (status & 128) != 0)
            {
                ret = false;
            }
            else if ((status & 4) != 0)
            {
                if ((status & 64) != 0)
                {
                    ret = false;
                }
                else
                {
                    ret = true;
                }
            }
            else if ((status & 2) != 0)
            {
                ret = true;
            }

            // Bit 512 overrides everything above: 2|512 = 514 yields false even though bit 2 alone
            // would pass.
            if ((status & 512) != 0)
            {
                ret = false;
            }

            return ret;
        }
        #endregion
    }
}
