/*
 * Turns XML and dataset replies into result objects, and decides machine license validity from
 * validation flags. ParseAllResults walks the children of a validation_result node. It collects
 * messages into a ResultDataMgr, along with key fields that it can combine into an activation
 * instruction. ParseProductResults copies info fields into a product-info object, and ReadDataSet
 * exposes the rows of a dataset's first table. ValidateMachineLicense fetches stored keys and
 * hands them to ValidateMachineLicenseEx, which builds a validation message and then turns the
 * bits of GetValidationResult into a yes or no. The two XML parsers catch exceptions from
 * malformed input and report failure through entries, flags or messages instead.
 */
using System;
using System.Data;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
    /// <summary>
    /// Looks only at direct children whose name equals name with no namespace, so a namespaced or
    /// deeper element yields defaultValue. Otherwise the first such child's Value, which joins all
    /// its descendant text, is returned.
    /// </summary>
    private string GetElementValue(XElement element, string name, string defaultValue)
    {
        XElement xElement = element.Element(XName.Get(name));
        string result;
        if (xElement != null)
        {
            result = xElement.Value;
        }
        else
        {
            result = defaultValue;
        }
        return result;
    }

    /// <summary>
    /// Convenience overload that never adds the activation instruction; keys ends up as whatever
    /// the full overload assigns.
    /// </summary>
    public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, out string keys, ref bool hasErrors)
    {
        keys = string.Empty;
        return ParseAllResults(results, prefix, encKey, addActivationMessage: false, out keys, ref hasErrors);
    }

    /// <summary>
    /// Returns a manager holding every message found. hasErrors is overwritten in the finally block
    /// from the manager's own HasErrors, so its incoming value and the assignments inside the body
    /// do not reach the caller on their own.
    /// </summary>
    public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, bool addActivationMessage, out string keys, ref bool hasErrors)
    {
        keys = string.Empty;
        ResultDataMgr resultDataMgr = new ResultDataMgr();
        ResultDataMgr result;
        try
        {
            // Null or empty input short-circuits with a single Error entry; the finally block
            // still runs before the return.
            if (string.IsNullOrEmpty(results))
            {
                resultDataMgr.AddData("No results to parse", ResultData.EItemType.Error);
                hasErrors = true;
                result = resultDataMgr;
                return result;
            }
            XmlDocument xmlDocument = new XmlDocument();
            // Clearing the resolver stops LoadXml from fetching external DTDs or entities
            // referenced by the reply.
            xmlDocument.XmlResolver = null;
            XmlNode xmlNode = null;
            XmlNodeList xmlNodeList = null;
            	string activationKey = string.Empty;
            	string regKeyName = string.Empty;
            	string userKey = string.Empty;
            	string userName = string.Empty;
            	string externalData = string.Empty;
            	string regKey = string.Empty;
            	string scriptRegKey = string.Empty;
            	// Starts true and is cleared by an error child, which suppresses the activation
            	// instruction later.
            	bool regKeyFound = true;
            xmlDocument.LoadXml(results);
            // If no validation_result element exists, xmlNode is null and ChildNodes throws,
            // landing in the catch with an Error entry that echoes the raw reply.
            xmlNode = xmlDocument.SelectSingleNode("//validation_result");
            xmlNodeList = xmlNode.ChildNodes;
            if (xmlNodeList != null)
            {
                foreach (XmlNode item in xmlNodeList)
                {
                    string text = string.Empty;
                    // The prefix is prepended only to text stored as messages and keys; the key
                    // fields captured below keep the raw InnerText.
                    bool flag = !string.IsNullOrEmpty(prefix);
                    text = item.InnerText;
                    if (flag)
                    {
                        text = string.Format("{0}{1}", prefix, text);
                    }
                    if (string.Equals(item.Name, "<information>"))
                    {
                        resultDataMgr.AddData(text, ResultData.EItemType.Information);
                    }
                    if (string.Equals(item.Name, "<warning>"))
                    {
                        resultDataMgr.AddData(text, ResultData.EItemType.Warning);
                    }
                    if (string.Equals(item.Name, "<error>"))
                    {
                        regKeyFound = false;
                        resultDataMgr.AddData(text, ResultData.EItemType.Error);
                    }
                    if (string.Equals(item.Name, "<activationkey>"))
                    {
                        activationKey = item.InnerText;
                    }
                    if (string.Equals(item.Name, "<userkey>"))
                    {
                        userKey = item.InnerText;
                    }
                    if (string.Equals(item.Name, "<username>"))
                    {
                        userName = item.InnerText;
                    }
                    if (string.Equals(item.Name, "<externaldata>"))
                    {
                        externalData = item.InnerText;
                    }
                    if (string.Equals(item.Name, "<key>"))
                    {
                        // Later matches overwrite keys, so only the last one survives.
                        keys = text;
                        resultDataMgr.AddData(string.Format("Found key : {0}", text), ResultData.EItemType.Information);
                    }
                    if (string.Equals(item.Name, "<userkey>"))
                    {
                        // These XPath expressions start with //, so they search the whole
                        // document, not only under validation_result. The first matching value
                        // element wins, and a missing one leaves the field empty.
                        XmlNode xmlNode2 = xmlNode.SelectSingleNode("//value[@name='RegKey']");
                        if (xmlNode2 != null)
                        {
                            regKey = xmlNode2.InnerText;
                        }
                        XmlNode xmlNode3 = xmlNode.SelectSingleNode("//value[@name='ScriptRegKey']");
                        if (xmlNode3 != null)
                        {
                            scriptRegKey = xmlNode3.InnerText;
                        }
                        XmlNode xmlNode4 = xmlNode.SelectSingleNode("//value[@name='RegKeyName']");
                        if (xmlNode4 != null)
                        {
                            regKeyName = xmlNode4.InnerText;
                        }
                        keys = text;
                    }
                }
                // Example: activationKey empty and userKey "U" gives key U; scriptRegKey "S" and
                // regKey "R" then append OR, the S token line, a line break, and the R token line.
                if (addActivationMessage && regKeyFound)
                {
                    // activationKey takes precedence over userKey, and externalData over userName,
                    // whenever they are non-empty.
                    string text2 = (string.IsNullOrEmpty(activationKey) ? userKey : activationKey);
                    string text3 = (string.IsNullOrEmpty(externalData) ? userName : externalData);
                    string text4 = string.Concat("On a computer where the product is not activated, enter the following activation key: ", text2, "\r\nRegistered to: ", text3);
                    if (!string.IsNullOrEmpty(scriptRegKey) || !string.IsNullOrEmpty(regKey) || !string.IsNullOrEmpty(regKeyName))
                    {
                        text4 += "\r\n\t\tOR\r\n";
                        if (!string.IsNullOrEmpty(scriptRegKey))
                        {
                            text4 = string.Concat(text4, "Send an email with the following token: ", scriptRegKey);
                        }
                        if (!string.IsNullOrEmpty(regKey))
                        {
                            // Line breaks go only between tokens, so the first token present
                            // follows OR directly without an extra break.
                            if (!string.IsNullOrEmpty(scriptRegKey))
                            {
                                text4 += "\r\n";
                            }
                            text4 = string.Concat(text4, "Send an email with the following token: ", regKey);
                        }
                        if (!string.IsNullOrEmpty(regKeyName))
                        {
                            if (!string.IsNullOrEmpty(scriptRegKey) || !string.IsNullOrEmpty(regKey))
                            {
                                text4 += "\r\n";
                            }
                            text4 = string.Concat(text4, "Send an email with the following token: ", regKeyName);
                        }
                    }
                    resultDataMgr.AddData(text4, ResultData.EItemType.Information);
                }
            }
        }
        catch (Exception ex)
        {
            // The entry carries the exception text plus the whole raw reply.
            resultDataMgr.AddData(string.Format("Exception parsing results : {0}\r\n{1}", ex.Message, results), ResultData.EItemType.Error);
            hasErrors = true;
        }
        finally
        {
            hasErrors = resultDataMgr.HasErrors();
        }
        result = resultDataMgr;
        return result;
    }

    /// <summary>
    /// Returns the rows of the first table only. It returns null when conversion yields null, there
    /// are no tables, or the first table has no rows, so callers must check for null rather than an
    /// empty collection.
    /// </summary>
    public DataRowCollection ReadDataSet(string dataSet)
    {
        DataRowCollection result = null;
        DataSet dataSet2 = DataSetExtensions.XmlToDataSetEx(dataSet);
        if (dataSet2 != null && dataSet2.Tables.Count > 0)
        {
            DataTable dataTable = dataSet2.Tables[0];
            if (dataTable.Rows.Count > 0)
            {
                result = dataTable.Rows;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns false only for empty input or when an exception escapes the inner handlers. A
    /// missing info node or missing fields still return true, with pi left unchanged for those
    /// fields.
    /// </summary>
    public bool ParseProductResults(string results, ref IQlmProductInfo pi, ref string message)
    {
        bool flag = true;
        message = string.Empty;
        try
        {
            if (string.IsNullOrEmpty(results))
            {
                flag = false;
                return flag;
            }
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(results);
            XmlNode xmlNode = xmlDocument.SelectSingleNode("//info");
            bool flag2 = xmlNode != null;
            if (flag2)
            {
                // As with the // queries above, each lookup scans the whole document rather than
                // just the info element.
                XmlNode xmlNode1 = xmlNode.SelectSingleNode("//prodtype");
                if (xmlNode1 != null)
                {
                    // Failures assigning ProductType are swallowed so the remaining fields still
                    // get filled.
                    try
                    {
                        pi.ProductType = xmlNode1.InnerText;
                    }
                    catch
                    {
                    }
                }
                XmlNode xmlNode2 = xmlNode.SelectSingleNode("//custinfo");
                if (xmlNode2 != null)
                {
                    pi.CustomData1 = xmlNode2.InnerText;
                }
                XmlNode xmlNode3 = xmlNode.SelectSingleNode("//prodvers");
                if (xmlNode3 != null)
                {
                    pi.ProductVersion = xmlNode3.InnerText;
                }
                XmlNode xmlNode4 = xmlNode.SelectSingleNode("//lastbuilddate");
                if (xmlNode4 != null)
                {
                    pi.LastBuildDate = xmlNode4.InnerText;
                }
                XmlNode xmlNode5 = xmlNode.SelectSingleNode("//maint_exp");
                if (xmlNode5 != null)
                {
                    try
                    {
                        string text = xmlNode5.InnerText;
                        // The text must match yyyy-MM-dd exactly under the current thread culture;
                        // any other shape throws, is ignored, and leaves MaintenanceExpDate
                        // untouched.
                        pi.MaintenanceExpDate = DateTime.ParseExact(text, "yyyy-MM-dd", Thread.CurrentThread.CurrentCulture);
                    }
                    catch
                    {
                    }
                }
                XmlNode xmlNode6 = xmlNode.SelectSingleNode("//license_exp");
                if (xmlNode6 != null)
                {
                    pi.ProductExpirationDate = xmlNode6.InnerText;
                }
            }
        }
        catch (Exception ex)
        {
            // message receives the exception text followed by the whole raw reply.
            message += string.Format("Exception parsing results : {0}\r\n{1}", ex.Message, results);
            flag = false;
        }
        return flag;
    }

    /// <summary>
    /// Fails without setting any message when no stored keys can be read; otherwise validity is
    /// decided by ValidateMachineLicenseEx.
    /// </summary>
    public bool ValidateMachineLicense(string machineID, ref string errorMsg)
    {
        string activationKey = string.Empty;
        string computerKey = string.Empty;
        bool flag = !GetActivationKey(ref activationKey, ref computerKey);
        if (flag)
        {
            return false;
        }
        return ValidateMachineLicenseEx(activationKey, computerKey, machineID, ref errorMsg);
    }

    public bool ValidateMachineLicenseEx(string activationKey, string computerKey, string machineID, ref string errorMsg)
    {
        // A non-empty computerKey is validated in place of activationKey.
        bool flag = !string.IsNullOrEmpty(computerKey);
        if (flag)
        {
            errorMsg = QlmUtility.GetValidationMessageEx(this, computerKey, machineID);
        }
        else
        {
            errorMsg = QlmUtility.GetValidationMessageEx(this, activationKey, machineID);
        }
        bool result = false;
        // The flags are read after the message call, from GetValidationResult on this instance.
        uint num = (uint)GetValidationResult();
        bool flag2;
        // Any of bits 8, 16, 32, 128 or 256 forces false regardless of the other bits.
        if (((num & 8u) != 0) || ((16 & num) != 0) || ((32 & num) != 0) || ((256 & num) != 0) || ((128 & num) != 0))
        {
            flag2 = true;
        }
        else
        {
            flag2 = false;
        }
        bool flag3 = flag2;
        if (flag3)
        {
            result = false;
        }
        else
        {
            // Bit 4 yields true unless bit 64 is also set; otherwise bit 2 alone yields true, and
            // with neither bit the result stays false. Example: 6 (2|4) gives true, while 68
            // (4|64) gives false.
            bool flag4 = (4 & num) != 0;
            if (flag4)
            {
                bool flag5 = (64 & num) != 0;
                result = !flag5;
            }
            else if ((2 & num) != 0)
            {
                result = true;
            }
        }
        // Bit 512 overrides everything above, so 514 (2|512) returns false.
        bool flag6 = (512 & num) != 0;
        if (flag6)
        {
            result = false;
        }
        return result;
    }
}
