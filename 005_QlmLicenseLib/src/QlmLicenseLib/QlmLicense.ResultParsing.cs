/*
 * Turns XML result strings from license operations into result objects and validates a machine
 * license against revocation flags. ParseAllResults reads the children of the root's resultkeys
 * element into typed messages and picks out the license key and expiry and usage values. When
 * asked, it also builds one summary message from those values. ParseProductResults copies fields
 * from a RESULTKEYS root onto a product-info object, ReadDataSet pulls rows out of a serialized
 * DataSet, and ValidateMachineLicense gets stored credentials before calling
 * ValidateMachineLicenseEx, which decides validity from the RevocationType bits.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Management; //Add reference to System.Management.dll 
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    #region QlmLicense COM Object


    public partial class QlmLicense : IQlmLicense, IDisposable
    {

        #endregion



        #region --- Parsing results functions ---

        /// <summary>
        /// Returns the text of the child element named regKey, or the caller's times argument when
        /// no such child exists, so times acts as the fallback value.
        /// </summary>
        private string ReadElementValue(XElement regXElt, string regKey, string times)
        {
            XElement xeltRes = null;
            Boolean isNull = false;
            xeltRes = regXElt.Element(regKey);
            isNull = xeltRes != null;
            if (isNull)
            {
                return xeltRes.Value;
            }
            else
            {
                return times;
            }
        }

        /// <summary>
        /// This function is called to parse the license keys results
        /// </summary>
        /// <param name="keys"> returns the license key found in the results </param>
        public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, out string keys, ref bool hasErrors)
        {
            // Passes addActivationMessage as false, so no summary message is added to the results.
            keys = string.Empty;
            return ParseAllResults(results, prefix, encKey, false, out keys, ref hasErrors);
        }

        /// <summary>
        /// This function is called to parse the license keys results
        /// </summary>
        /// <param name="addActivationMessage">if true, when a valid key is generated a notification message is added to the results
        /// </param>
        /// <param name="keys"> returns the license key found in the results </param>
        public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, bool addActivationMessage, out string keys, ref bool hasErrors)
        {
            keys = string.Empty;
            ResultDataMgr resultMgr = new ResultDataMgr();

            try
            {
                // An empty or null input marks an error and returns at once, without trying to
                // parse any XML.
                if (String.IsNullOrEmpty(results))
                {
                    hasErrors = true;
                    resultMgr.AddResItem("ParseAllResults: results argument cannot be null.", ResultData.EItemType.Error);
                    return resultMgr;
                }
                XmlDocument doc = new XmlDocument();
                // Clearing XmlResolver stops LoadXml from resolving external resources that the
                // input names.
                doc.XmlResolver = null;
                string expirationDate = string.Empty;
                string expirationDays = string.Empty;
                string usageLeft = string.Empty;
                string ExpirationInfo = string.Empty;
                string UsageLeftInfo = string.Empty;
                string Quantity = string.Empty;
                string productExpirationDate = string.Empty;
                bool isValid = true;
                XmlNode xnodReskeys = null;
                XmlNodeList elements = null;
                bool isNull = false;

                doc.LoadXml(results);

                // If the root has no resultkeys child, xnodReskeys is null and the next line
                // throws; the catch block turns that into an error item.
                xnodReskeys = doc.SelectSingleNode("/*/resultkeys");
                elements = xnodReskeys.ChildNodes;
                isNull = elements != null;
                if (isNull)
                {
                    foreach (XmlNode itemElement in elements)
                    {
                        ResultData resul = null;
                        string msg = itemElement.InnerText;
                        bool hasPrefix = !String.IsNullOrEmpty(prefix);
                        if (hasPrefix)
                        {
                            // The prefix goes on every captured message text, including the
                            // license key stored in keys.
                            msg = prefix + msg;
                        }

                        if (itemElement.Name.Equals("informationmessage"))
                        {
                            resultMgr.AddResItem(msg, ResultData.EItemType.Information);

                        }

                        if (itemElement.Name.Equals("warningmessage"))
                        {
                            resultMgr.AddResItem(msg, ResultData.EItemType.Warning);

                        }

                        if (itemElement.Name.Equals("errormessage"))
                        {
                            // One errormessage element is enough to stop the activation summary
                            // from being added later.
                            isValid = false;
                            resultMgr.AddResItem(msg, ResultData.EItemType.Error);
                        }


                        if (itemElement.Name.Equals("expirationdate"))
                        {
                            expirationDate = itemElement.InnerText;
                        }


                        if (itemElement.Name.Equals("expiryinfo"))
                        {
                            ExpirationInfo = itemElement.InnerText;
                        }


                        if (itemElement.Name.Equals("quantity"))
                        {
                            Quantity = itemElement.InnerText;
                        }


                        if (itemElement.Name.Equals(StringResourceLookup.kol(69409)))
                        {
                            usageLeft = itemElement.InnerText;
                        }


                        // If several licensekey elements appear, keys ends up holding the last
                        // one, and each of them adds its own information item.
                        if (itemElement.Name.Equals("licensekey"))
                        {
                            keys = msg;
                            resultMgr.AddResItem("License Key = " + msg, ResultData.EItemType.Information);
                        }


                        if (itemElement.Name.Equals("expiryinfo"))
                        {
                            // These XPath expressions start with "/", so they are evaluated from
                            // the document root rather than from xnodReskeys, and they run again
                            // for each expiryinfo element.
                            XmlNode XnodActivationAvail = xnodReskeys.SelectSingleNode("/*/activationinfo/activationinformation[activationtype='OnlineActivation']");
                            isNull = XnodActivationAvail != null;
                            if (isNull)
                            {
                                expirationDays = XnodActivationAvail.InnerText;
                            }

                            XmlNode XnodAvailAct = xnodReskeys.SelectSingleNode("/*/activationinfo/activationinformation[activationtype='availableactivations']");
                            isNull = XnodAvailAct != null;
                            if (isNull)
                            {
                                UsageLeftInfo = XnodAvailAct.InnerText;

                            }
                            XmlNode XnodProdExp = xnodReskeys.SelectSingleNode("/*/activationinfo/activationinformation[activationtype='productexpirationdate']");
                            isNull = XnodProdExp != null;
                            if (isNull)
                            {
                                productExpirationDate = XnodProdExp.InnerText;
                            }


                            // An expiryinfo element also replaces keys with its own prefixed text,
                            // overwriting any licensekey value read before it.
                            keys = msg;
                        }

                    }

                    if (addActivationMessage && isValid)
                    {
                        // Each value falls back to a second source when the first is empty; for
                        // example, with no expirationdate element but an expiryinfo of "30 days",
                        // rValue is "30 days".
                        string rValue = String.IsNullOrEmpty(expirationDate) ? ExpirationInfo : expirationDate;
                        string rValue2 = String.IsNullOrEmpty(usageLeft) ? Quantity : usageLeft;

                        string info = "Activation Information: \nQuantity: " + rValue + "\nKey expiry: " + rValue2;
                        // The extra block is added only when at least one activation-info value
                        // was found. The kol(69288) separator is put in front of a value only when
                        // an earlier value in the block was already written.
                        if (!String.IsNullOrEmpty(UsageLeftInfo) || !String.IsNullOrEmpty(expirationDays) || !String.IsNullOrEmpty(productExpirationDate))
                        {
                            info += "\n";
                            if (!String.IsNullOrEmpty(UsageLeftInfo)) info += "\n" + UsageLeftInfo;
                            if (!String.IsNullOrEmpty(expirationDays))
                            {
                                if (!String.IsNullOrEmpty(UsageLeftInfo)) info += StringResourceLookup.kol(69288);
                                info += "\n" + expirationDays;
                            }
                            if (!String.IsNullOrEmpty(productExpirationDate))
                            {
                                if (!String.IsNullOrEmpty(UsageLeftInfo) || !String.IsNullOrEmpty(expirationDays)) info += StringResourceLookup.kol(69288);
                                info += "\n" + productExpirationDate;
                            }
                        }
                        resultMgr.AddResItem(info, ResultData.EItemType.Information);
                    }
                }
            }

            catch (Exception exp)
            {
                // The raw results string is added to the error text so the input that failed can
                // be inspected.
                resultMgr.AddResItem("ResultData.ParseAllResults error: " + exp.Message + "\n" + results, ResultData.EItemType.Error);
                hasErrors = true;
            }            finally
            {
                // HasErrors on the manager replaces any value set earlier, so hasErrors always
                // matches whether an Error item was recorded.
                hasErrors = resultMgr.HasErrors();
            }


            return resultMgr;
        }


        #endregion


        /// <summary>
        /// Returns all the rows of the first table that was found in the dataset
        /// </summary>
        public System.Data.DataRowCollection ReadDataSet(string dataSet)
        {
            // Returns null in three cases: deserialization gives null, the DataSet has no tables,
            // or its first table has no rows. Callers must check for null rather than for an empty
            // collection.
            System.Data.DataRowCollection drc = null;
            System.Data.DataSet ds = XmlReaderWriter.Deserialize(dataSet);
            if (null != ds)
            {
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        drc = ds.Tables[0].Rows;
                    }
                }
            }

            return drc;
        }



        #region --- Product info related functions ---
        /// <summary>
        /// Parses the results that were returned after requesting product info
        /// </summary>
        public bool ParseProductResults(string results, ref IQlmProductInfo pi, ref string message)
        {
            bool res = true;
            message = string.Empty;
            try
            {
                // Empty input returns false but leaves message empty, so a caller cannot tell it
                // apart from a parse failure by message alone.
                if (string.IsNullOrEmpty(results))
                {
                    res = false;
                    return res;
                }
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(results);
                // The path has no leading slash and is matched case-sensitively against the
                // document's child, so the root element must be named exactly RESULTKEYS.
                // Otherwise nothing is set and the method still returns true.
                XmlNode resultKys = doc.SelectSingleNode("RESULTKEYS");
                if (null != resultKys)
                {
                    XmlNode xnode = null;

                    xnode = resultKys.SelectSingleNode("productname");
                    if (xnode != null)
                    {
                        // A failure here is swallowed, so a bad product name does not stop the
                        // remaining fields from being read.
                        try
                        {
                            String val = xnode.InnerText;
                            pi.ProductName = val;
                        }
                        catch
                        {
                        }
                    }

                    xnode = resultKys.SelectSingleNode("version");
                    if (xnode != null)
                    {
                        String val = xnode.InnerText;
                        pi.Version = val;
                    }

                    xnode = resultKys.SelectSingleNode("companyname");
                    if (xnode != null)
                    {
                        String val = xnode.InnerText;
                        pi.Company = val;
                    }

                    xnode = resultKys.SelectSingleNode("expirydays");
                    if (xnode != null)
                    {
                        String val = xnode.InnerText;
                        ProductExpirySetter.xnm(pi, val);
                    }

                    xnode = resultKys.SelectSingleNode("expirydate");
                    if (xnode != null)
                    {
                        try
                        {
                            String val = xnode.InnerText;
                            // The text must be an eight-digit year, month and day value; if
                            // parsing fails the exception is swallowed and ExpiryDate keeps its
                            // previous value.
                            pi.ExpiryDate = DateTime.ParseExact(val, "yyyyMMdd", ClockProvider.loc());
                        }
                        catch
                        {
                        }
                    }

                    xnode = resultKys.SelectSingleNode(StringResourceLookup.kol(67999));
                    if (xnode != null)
                    {
                        String val = xnode.InnerText;
                        ProductUrlSetter.xnq(pi, val);
                    }
                }
            }

            catch (Exception exp)
            {
                // Exceptions from version, company, expiry-days or URL handling end up here, so
                // fields set before the failure stay set on pi.
                res = false;
                message += "ParseProductResults error: " + exp.Message;
                message += "\n" + results;
            }
            return res;
        }
        #endregion


        public bool ValidateMachineLicense(string machineID, ref string errorMsg)
        {
            string key = string.Empty;
            string computerKey = string.Empty;

            // When CredentialsTryGetter.qqj returns false, the method returns false and leaves
            // errorMsg unchanged.
            if (!CredentialsTryGetter.qqj(this, ref key, ref computerKey))
            {
                return false;
            }

            return ValidateMachineLicenseEx(key, computerKey, machineID, ref errorMsg);
        }

        public bool ValidateMachineLicenseEx(string activationKey, string computerKey, string machineID, ref string errorMsg)
        {
            // The computer key is preferred; the activation key is used only when the computer key
            // is null or empty. In both cases errorMsg receives the result of
            // GetMachineIDHashArguments.
            if (string.IsNullOrEmpty(computerKey))
            {
                errorMsg = GetMachineIDHashArguments(activationKey, machineID);

            }
            else
            {
                errorMsg = GetMachineIDHashArguments(computerKey, machineID);
            }

            bool fRet = false;
            int val = (int)this.RevocationType;

            // Any of bits 8, 16, 32, 128 or 256 makes the result false. Otherwise bit 4 gives true
            // unless bit 64 is also set, and without bit 4 only bit 2 gives true. For example, 6
            // (bits 2 and 4) gives true, 68 (bits 4 and 64) gives false, and 0 gives false.
            if (!(((val & 8) != 0) ||
                ((val & 16) != 0) ||
                ((val & 32) != 0) ||
                ((val & 256) != 0) ||
                ((val & 128) != 0)))
            {
                if (((val & 4) != 0))
                {
                    if (((val & 64) != 0))
                    {
                        fRet = false;
                    }
                    else
                    {
                        fRet = true;
                    }
                }
                else
                {
                    if (((val & 2) != 0))
                    {
                        fRet = true;
                    }
                }
            }
            else
            {
                fRet = false;
            }

            // Bit 512 overrides every earlier branch; for example, 514 (bits 2 and 512) passes the
            // first checks but still returns false.
            if (((val & 512) != 0))
            {
                fRet = false;

            }

            return fRet;
        }


    }
}
