/*
 * Serves an authenticated REST API for a customer license portal: listing a customer's licenses
 * and their activation history, listing products, and activating, deactivating and downloading
 * licenses through the licensing library's web service. License listing decides whether the caller
 * sees the whole organization's licenses or only their own, then converts raw feature values to
 * display names using the product definitions. Activation builds a separate QlmLicense per call,
 * defines its product from stored settings, the request's "id.major.minor" product key or the
 * activation key, then validates before activating. Instance fields such as ll, oi, downloadFile
 * and the product/version numbers carry state between the private helpers and the action that
 * calls them. Results come back as HTTP 200 objects whose Result and Message fields say whether
 * the step succeeded.
 */
using DevExtreme.AspNet.Data;
using DevExtreme.AspNet.Data.ResponseModel;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QLMPortal.API.Helpers;
using QLMPortal.API.Models;
using QLMPortal.API.ViewModels;
using Products = QLMPortal.API.ViewModels.Products;
using CalneLio;
using CalneLio.ProductsDsTableAdapters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace QLMPortal.API.Controllers
{
    /// <summary>
    /// Every route sits under api/Licenses and needs an authenticated user; the caller's email
    /// claim or identity name selects whose licenses are returned.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/[controller]")]
    public class LicensesController : ControllerBase
    {
        /// <summary>
        /// Shared license engine for organization lookups, customer lookups and license downloads;
        /// the constructor configures its web service URL and keys.
        /// </summary>
        QlmLicenseLib.QlmLicense ll;
        /// <summary>
        /// Data context used for the license list stored procedure and the activation log query.
        /// </summary>
        private readonly qlmEntity qln;
        const string callingClass = nameof(LicensesController);

        /// <summary>
        /// Name of the computed column that holds each product's "id.major.minor" key in the
        /// product list.
        /// </summary>
        private const string ResultKey = "ProductKey";
        /// <summary>
        /// DataColumn expression that builds the key; for Id 3, MajorVersion 2 and MinorVersion 0
        /// it yields "3.2.0", the format that GetQlmLicense splits apart again.
        /// </summary>
        private const string ResultKeyExpression = "Convert(Id, 'System.String') + '.' + MajorVersion + '.' + MinorVersion";
        private const string ResultValue = "All Products";
        /// <summary>
        /// Key given to the placeholder row inserted at the top of the product list.
        /// </summary>
        private const string resultKeyValue = "-1";

        private string webServiceUrl = Settings.webServiceUrl;


        /// <summary>
        /// Set by ActivateLicense when the request asks for a file; once true it stays true for the
        /// rest of this controller instance.
        /// </summary>
        private bool downloadFile;
        private bool showSerialNumberSectionInForm;
        /// <summary>
        /// Filled by SetOrganizationInfo and read by Licenses to compare the caller with the
        /// organization's contacts.
        /// </summary>
        QlmLicenseLib.IQlmOrganizationInfo oi;
        private string downloadFileName = "license.xml";

        /// <summary>
        /// With both flags true, Products uses "-" as the "Product Text" expression; the other
        /// branches use the product name column or the "All Products" text.
        /// </summary>
        private bool busNetOnly = true;
        private bool licenseStatisticsOnly = true;
        
        private string productDisplayPropertyName = "ProductName";
        /// <summary>
        /// Product and version numbers start at -1, meaning "not known"; GetQlmLicense overwrites
        /// them when it parses a product key.
        /// </summary>
        private int productId = -1;
        private int majorVersion = -1;
        private int minorVersion = -1;

        /// <summary>
        /// Prepares the shared engine with the configured URL and encryption keys and opens the
        /// data context with a 180 second command timeout for the license queries.
        /// </summary>
        public LicensesController()
        {
            ll = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty);
            ll.DefaultWebServiceUrl = webServiceUrl;
            ll.CommunicationEncryptionKey = Settings.communicationEncryptionKey;
            qln = new qlmEntity();
            qln.Database.SetCommandTimeout(180);
            ll.AdminEncryptionKey = Settings.adminEncryptionKey;
        }

        #region licenses

        /// <summary>
        /// Reachable as both Licenses and List; the grid's load options are applied to the final
        /// list by DataSourceLoader.
        /// </summary>
        [HttpGet("Licenses")]
        [HttpGet("List")]
        public LoadResult Licenses([FromQuery] DataSourceLoadOptionsBase loadOptions)
        {
            // Starts as an empty list so any failure below still returns an empty grid result
            // instead of an error.
            IEnumerable<GetCustomerLicenses_Result> licenses = new List<GetCustomerLicenses_Result>();
            try
            {
                bool allFlag = false;
                QlmLicenseLib.IQlmCustomerInfo ci = null;
                QlmCustomerSiteApp.LogEvent("QlmLicenseController", 105, QlmServerUtils.QlmApp.EventType.Information, "GetLicenses", QlmCustomerSiteApp.CallingUser(HttpContext), "Licenses requested.");
                // Prefers the email claim, then the identity name; an empty string reaches the
                // customer lookup if neither exists.
                string emailAddress = (HttpContext.User.FindFirst(System.Security.Claims.ClaimTypes.Email)?.Value) ?? HttpContext.User.Identity?.Name ?? string.Empty;
                ci = QlmHelper.GetCustomerInfo(ll, emailAddress);
                if (ci == null)
                {
                    QlmCustomerSiteApp.LogEvent("QlmLicenseController", 110, QlmServerUtils.QlmApp.EventType.Information, "GetLicenses", QlmCustomerSiteApp.CallingUser(HttpContext), string.Format("Customer Email Address: {0}, WO Customer Info.", emailAddress));
                }
                else
                {

                    // A non-negative OrganizationID means the customer belongs to an organization.
                    if (ci.OrganizationID >= 0)
                    {
                        SetOrganizationInfo(ci);

                        // Only the organization's primary or secondary contact gets every license
                        // of the organization; SetOrganizationInfo leaves these IDs at -1 when no
                        // contact is resolved.
                        if (Convert.ToInt32(ci.CustomerID) == oi.PrimaryContactID || Convert.ToInt32(ci.CustomerID) == oi.SecondaryContactID)
                        {
                            allFlag = true;
                            // Passing the organization ID with a null customer ID asks the stored
                            // procedure for the organization's licenses.
                            licenses = qln.GetCustomerLicenses(ci.OrganizationID, null);
                        }
                        else
                        {
                            QlmCustomerSiteApp.LogEvent("QlmLicenseController", 120, QlmServerUtils.QlmApp.EventType.Information, "GetLicenses", QlmCustomerSiteApp.CallingUser(HttpContext), string.Format("Customer Email Address: {0}, Organization ID {1}. Does not belong to this org. Only their own licenses will be retrieved.", emailAddress, ci.OrganizationID));
                        }                        
                    }
                    else
                    {
                        QlmCustomerSiteApp.LogEvent("QlmLicenseController", 115, QlmServerUtils.QlmApp.EventType.Information, "GetLicenses", QlmCustomerSiteApp.CallingUser(HttpContext), string.Format("Customer Email Address: {0}, Not Enrolled in an Organization.", emailAddress));
                    }

                    // Reached by customers outside any organization and by members who are not a
                    // contact; both see only licenses tied to their own customer ID.
                    if (!allFlag)
                    {//get licenses for just this customer
                        if (!string.IsNullOrEmpty(emailAddress))
                        {
                            int customerId = Convert.ToInt32(ci.CustomerID);
                            // The reverse argument pattern: null organization and the customer's
                            // ID.
                            var lic = from x in qln.GetCustomerLicenses(null, customerId) select x;
                            QlmCustomerSiteApp.LogEvent("QlmLicenseController", 140, QlmServerUtils.QlmApp.EventType.Information, "GetLicenses", QlmCustomerSiteApp.CallingUser(HttpContext), string.Format("Email Address: {0}, Customer Info.CustomerID: {1}", emailAddress, customerId));
                            licenses = lic.ToList();
                        }
                        else
                        {
                            QlmCustomerSiteApp.LogEvent("QlmLicenseController", 125, QlmServerUtils.QlmApp.EventType.Error, "GetLicenses", QlmCustomerSiteApp.CallingUser(HttpContext), string.Format("Organization not Found and Email Address Blank: {0}", emailAddress));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent("QlmLicenseController", 135, QlmServerUtils.QlmApp.EventType.Error, "GetLicenses", QlmCustomerSiteApp.CallingUser(HttpContext), ex.Message);
            }

            // Second pass, run even when the first pass failed, that fills EnabledFeatures for
            // display.
            try
            {
                List<GetCustomerLicenses_Result> licensesList = licenses.ToList();
                if (licensesList.Count > 0)
                {
                    // Loads the product definitions into the shared product manager only when it
                    // holds none, using a local context distinct from the qln field.
                    if (QlmServerUtils.QlmApp.productMgr.Products == null || QlmServerUtils.QlmApp.productMgr.Products.Count == 0)
                    {
                        QlmServerHelper.QlmContext qln = new QlmServerHelper.QlmContext(QlmCustomerSiteApp.GetConnectionString());
                        QlmServerUtils.QlmDbUtils.LoadProductsFromDB(qln, QlmServerUtils.QlmApp.productMgr, out string errorMessage);
                        if (!string.IsNullOrEmpty(errorMessage))
                            QlmCustomerSiteApp.LogEvent("QlmLicenseController", 145, QlmServerUtils.QlmApp.EventType.Warning, "GetLicenses", QlmCustomerSiteApp.CallingUser(HttpContext), "Couldn't find product info for the Enabled Features name conversion. Reason below. " + Environment.NewLine + errorMessage);
                    }
                    foreach (GetCustomerLicenses_Result r in licensesList)
                    {
                        // Rows that already carry EnabledFeatures, or have no Features to convert,
                        // are left as they are.
                        if (!(string.IsNullOrWhiteSpace(r.EnabledFeatures)))
                            continue;

                        if (string.IsNullOrWhiteSpace(r.Features))
                            continue;


                        try
                        {
                            QlmServerUtils.QlmProduct prod = null;
                            // Looks the product up by ID and version first; both version strings
                            // must parse as integers or no lookup happens.
                            if (r.ProductID != null)
                            {
                                if (int.TryParse(r.MajorVersion, out int majorVersion))
                                {
                                    if (int.TryParse(r.MinorVersion, out int minorVersion))
                                    {
                                        prod = QlmServerUtils.QlmApp.productMgr.FindProduct((int)r.ProductID, majorVersion, minorVersion);
                                    }
                                }
                            }
                            // Falls back to a lookup by product name and the same versions when
                            // the ID lookup found nothing.
                            if (prod == null && !string.IsNullOrEmpty(r.ProductName))
                            {
                                if (int.TryParse(r.MajorVersion, out int majorVersion))
                                {
                                    if (int.TryParse(r.MinorVersion, out int minorVersion))
                                    {
                                        prod = QlmServerUtils.QlmApp.productMgr.FindProduct(r.ProductName, majorVersion, minorVersion);
                                    }
                                }
                            }
                            if (prod != null)
                            {
                                // Converts the raw feature value into feature names using the
                                // product's definitions; an empty result leaves EnabledFeatures
                                // unchanged.
                                string convertedFeatures = prod.ConvertToFeatureNames(r.Features, "#,##0");
                                if (!string.IsNullOrEmpty(convertedFeatures))
                                    r.EnabledFeatures = convertedFeatures;
                            }
                        }
                        catch (Exception exc)
                        {
                            // A failure on one row is logged and the loop moves on to the next
                            // license.
                            QlmCustomerSiteApp.LogEvent("QlmLicenseController", 143, QlmServerUtils.QlmApp.EventType.Error, "GetLicenses", QlmCustomerSiteApp.CallingUser(HttpContext), "Error converting features to display names. ActivationKey: " + r.ActivationKey + " Features: " + exc.Message);
                        }
                    }
                }

                // Returns the materialized list so the grid is not given the stored procedure
                // result a second time.
                licenses = licensesList;
            }
            catch (Exception exc)
            {
                QlmCustomerSiteApp.LogEvent("QlmLicenseController", 144, QlmServerUtils.QlmApp.EventType.Error, "GetLicenses", QlmCustomerSiteApp.CallingUser(HttpContext), "Error getting products and converting features to display names: " + exc.Message);
            }

            return DataSourceLoader.Load(licenses, loadOptions);

        }

        /// <summary>
        /// Resets oi and fills its contact IDs for the customer's organization; the returned
        /// organization ID is the one passed in and Licenses does not use it.
        /// </summary>
        private int SetOrganizationInfo(QlmLicenseLib.IQlmCustomerInfo customerInfo)
        {
            string responseMessage;
            string xmlStr;
            int organizationId = customerInfo.OrganizationID;
            if (organizationId >= 0)
            {
                oi = new QlmLicenseLib.QlmOrganizationInfo();
                responseMessage = string.Empty;
                // Queries organizations with a filter on the ID; responseMessage receives the data
                // that is loaded into a DataSet and xmlStr the result that ParseResults checks.
                ll.GetOrganizations(string.Empty, $"OrganizationID = {organizationId}", ref responseMessage, out xmlStr);
                oi.OrganizationID = organizationId;
                // Contact IDs default to -1 so a missing or unresolved contact never equals a real
                // customer ID in Licenses.
                oi.PrimaryContactID = -1;
                oi.SecondaryContactID = -1;


                QlmLicenseLib.ILicenseInfo li = new QlmLicenseLib.LicenseInfo();
                string message = string.Empty;
                if (ll.ParseResults(xmlStr, ref li, ref message))
                {
                    // The rows are read from responseMessage only when ParseResults reported
                    // success for xmlStr.
                    DataSet ds = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(responseMessage);
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                    {
                        DataRowCollection drc = ds.Tables[0].Rows;
                        if (drc != null)
                        {
                            foreach (DataRow dr in drc)
                            {
                                string orgName = dr["OrganizationName"].ToString();
                                // The contact columns are cast straight to int, so their values
                                // must arrive as integers.
                                int primaryContactId = (int)dr["PrimaryContactID"];
                                if (primaryContactId != -1)
                                {
                                    // Resolves the stored contact ID through the customer lookup
                                    // and keeps the ID it returns; if the lookup gives null, the
                                    // -1 default stays.
                                    var pci = QlmHelper.GetCustomerInfo(ll, primaryContactId);
                                    if (pci != null)
                                    {
                                        oi.PrimaryContactID = Convert.ToInt32(pci.CustomerID);
                                    }
                                }


                                int secondaryContactId = (int)dr["SecondaryContactID"];
                                if (secondaryContactId != -1)
                                {
                                    var sci = QlmHelper.GetCustomerInfo(ll, secondaryContactId);
                                    if (sci != null)
                                    {
                                        oi.SecondaryContactID = Convert.ToInt32(sci.CustomerID);
                                    }
                                }

                                // Only the first organization row is used.
                                break;
                            } 
                        }
                    }
                }
            }

            return organizationId;
        }


        /// <summary>
        /// Reachable as LicenseDetails and Details.
        /// </summary>
        [HttpGet("LicenseDetails")]
        [HttpGet("Details")]
        public LoadResult LicenseDetails([FromQuery] string activationKey, [FromQuery] DataSourceLoadOptionsBase loadOptions)
        {
            // Activation log keys are compared without dashes, so "AB-CD-EF" is searched as
            // "ABCDEF"; a null key stays null.
            activationKey = activationKey?.Replace("-", "");
            var lic = from x in qln.qryActivationLog where x.ActivationKey == activationKey select x;

            // Passing the query as IQueryable lets DataSourceLoader compose the grid's filtering,
            // sorting and paging into the database query.
            return DataSourceLoader.Load(lic.AsQueryable(), loadOptions);

        }


        #endregion licenses

        #region products

        /// <summary>
        /// Returns products whose Id appears in the comma- or semicolon-separated prods list, or
        /// every product when the list is empty or "null".
        /// </summary>
        [HttpGet("Products")]
        public List<Products> Products(string prods)
        {
            List<Products> productsObject = new List<Products>();
            try
            {
                ProductsTableAdapter pta = new ProductsTableAdapter();
                pta.Connection.ConnectionString = QlmCustomerSiteApp.GetConnectionString();
                ProductsDs.ProductsDataTable pdt;
                // The "MsAccess60" syntax setting selects the Access query; any other value uses
                // the SQL query.
                if (Settings.sqlSyntax == "MsAccess60")
                {
                    pdt = pta.GetProductForCustomerSite_MsAccess();
                }
                else
                {
                    pdt = pta.GetProductForCustomerSite_Sql();
                }
                string statisticTemplate = string.Empty;
                if (licenseStatisticsOnly)
                {
                    if (busNetOnly)
                        statisticTemplate = "-";
                    else
                        statisticTemplate = string.Format("[{0}]", productDisplayPropertyName);
                }
                else
                {
                    statisticTemplate = ResultValue;
                }
                // Adds two computed columns: the display text from the chosen template and the
                // "id.major.minor" key from ResultKeyExpression.
                pdt.Columns.Add("Product Text", typeof(string), statisticTemplate);
                pdt.Columns.Add(ResultKey, typeof(string), ResultKeyExpression);
                DataRow dr;


                // Builds a placeholder row with key "-1", empty text and Id 99, inserted at index
                // 0 so it comes first.
                dr = pdt.NewRow();
                dr["Product Text"] = string.Empty;
                dr[ResultKey] = resultKeyValue;
                dr[ResultValue] = string.Empty;
                dr["MajorVersion"] = string.Empty;
                dr["MinorVersion"] = string.Empty;
                dr["Id"] = 99;
                pdt.Rows.InsertAt(dr, 0);
                List<DataRow> drl = new List<DataRow>();
                foreach (DataRow r in pdt.Rows)
                {
                    // Rows are kept only when FindProduct matches their Id against prods; the
                    // placeholder is subject to the same test.
                    if (FindProduct((int)r["Id"], prods) == false) continue;

                    Products po = new Products();

        
                    // ProductID holds the "id.major.minor" key string, not the numeric Id, which
                    // goes into ID.
                    po.ProductID = Convert.ToString(r[ResultKey]);
                    po.Product = Convert.ToString(r["Product Text"]);
                    po.ID = (int)r["Id"];
                    productsObject.Add(po);
                }
            }
            catch (Exception exc)
            {
                // Any failure is logged and whatever products were added before it are returned.
                QlmCustomerSiteApp.LogEvent("QlmLicenseApiController", 70, QlmServerUtils.QlmApp.EventType.Error, "GetProducts", QlmCustomerSiteApp.CallingUser(HttpContext), exc.Message);
            }

            return productsObject;
        }

        /// <summary>
        /// Tells whether productID is named in productsToInclude; an empty string or "null" in any
        /// letter case includes every product.
        /// </summary>
        private bool FindProduct(int productID, string productsToInclude)
        {
            string[] productIds;
            int index;
            if (string.IsNullOrEmpty(productsToInclude) || productsToInclude.ToLower() == "null")
            {
                return true;
            }
            // Splits on commas and semicolons and drops empty parts, so "1,3;;5" gives "1", "3"
            // and "5", and ID 3 matches.
            productIds = productsToInclude.Split(new char[2]
            {
                ',',
                ';'
            }, StringSplitOptions.RemoveEmptyEntries);
            for (index = 0; index < productIds.Length; ++index)
            {
                string productIdStr = productIds[index];
                try
                {
                    int idNo = Convert.ToInt32(productIdStr);
                    if (idNo == productID)
                    {
                        return true;
                    }
                }
                catch
                {
                }
            }
            return false;
        }

        #endregion products

        #region activation

        /// <summary>
        /// Validates the key with a product-specific engine, then either activates on the server
        /// and returns the license XML (DownloadFile) or activates for the computer and returns a
        /// formatted computer key.
        /// </summary>
        [HttpPost("ActivateLicense")]
        public IActionResult ActivateLicense(ActivateLicense activateLicense)
        {
            string responseMessage = string.Empty;
            string xmlString = string.Empty;
            string computerKey = string.Empty;
            string activationKey = activateLicense.ActivationKey?.Trim();
            // Both the activation key and the computer ID are required; the non-short-circuit |
            // still evaluates both checks.
            if (string.IsNullOrEmpty(activationKey) | string.IsNullOrEmpty(activateLicense.ComputerID))
                return Ok(new { Result = "Failed", Message = Resources.WebActivation_RequiredFields });

            if (activateLicense.DownloadFile)
                downloadFile = true;

            // Loads the stored license record for the key; its ActivationKey is what the later
            // calls use.
            QlmLicenseLib.ILicenseInfo li = QlmCustomerSiteApp.GetLicenseInfo(activationKey);
            string.Compare(li.ActivationKey, activationKey.Replace("-", ""), true);
            // A null engine means no product could be matched to this key.
            QlmLicenseLib.QlmLicense ql = GetQlmLicense(li.ActivationKey, activateLicense);
            if (ql == null)
                return Ok(new { Result = "Failed", Message = "" });

            string computerId = activateLicense.ComputerID;
            string majorVersion = string.Empty;
            string minorVersion = string.Empty;

            try
            {
                string result = ql.ValidateLicenseEx2(li.ActivationKey, string.Empty, true, true);
                int statusResult = (int)ql.GetStatus();
                bool isSuccess = true;
                // If any of these status bits is set in the validation status, the key is treated
                // as not valid and the code falls through to the failure response.
                if (QlmCustomerSiteApp.IsTrue(statusResult, 8) || QlmCustomerSiteApp.IsTrue(statusResult, 16) || QlmCustomerSiteApp.IsTrue(statusResult, 0x100) || QlmCustomerSiteApp.IsTrue(statusResult, 0x400) || QlmCustomerSiteApp.IsTrue(statusResult, 0x80))
                    isSuccess = false;

                if (isSuccess)
                {
                    QlmCustomerSiteApp.LogEvent(callingClass, 0xF, QlmServerUtils.QlmApp.EventType.Information, "ActivateLicense", QlmCustomerSiteApp.CallingUser(HttpContext), string.Format("The license key {0} is valid. Result: {1}. Status: {2}", activationKey, result, statusResult));
                    if (downloadFile)
                    {
                        string responseMessage3 = "";
                        string lpk = null;
                        // Server-side validation and activation for the file download path;
                        // majorVersion and minorVersion are the empty strings declared above, and
                        // ql.Version is passed as well.
                        if (ql.ValidateAndActivateLicenseOnServer(ql.DefaultWebServiceUrl, li.ActivationKey, string.Empty, string.Empty, computerId, majorVersion, ql.Version, minorVersion, string.Empty, QlmAspService.EComputerType.None, out responseMessage))
                        {
                            QlmLicenseLib.ILicenseInfo li2 = new QlmLicenseLib.LicenseInfo();
                            string message = string.Empty;
                            if (ql.ParseResults(responseMessage, ref li2, ref message))
                            {
                                xmlString = responseMessage;
                                // A configured success message is formatted with the download file
                                // name; otherwise the default resource text is used.
                                if (string.IsNullOrEmpty(Settings.offlineActivationSuccessMessage))
                                    responseMessage3 = Resources.LicenseFile_Activated;
                                else
                                    responseMessage3 = string.Format(Settings.offlineActivationSuccessMessage, downloadFileName);
                                lpk = li2.ComputerKey;
                            }
                            else
                            {
                                QlmCustomerSiteApp.LogEvent(callingClass, 25, QlmServerUtils.QlmApp.EventType.Error, "ActivateLicense", QlmCustomerSiteApp.CallingUser(HttpContext), string.Format("The license key {0} was not activated. Result: {1}.", li.ActivationKey, message));
                                return Ok(new { Result = message, Message = "Failed" });
                            }
                        }
                        return Ok(new { Result = responseMessage3, Message = "Success", XmlString = xmlString, LicenseKey = lpk });
                    }
                    else
                    {
                        // Activates the key for the computer ID; the response is parsed below to
                        // find the generated computer key.
                        ql.ActivateLicenseForUserEx2(ql.DefaultWebServiceUrl, li.ActivationKey, "", computerId, majorVersion, ql.Version, minorVersion, string.Empty, QlmAspService.EComputerType.None, true, out responseMessage);
                        QlmLicenseLib.ILicenseInfo li3 = new QlmLicenseLib.LicenseInfo();
                        string message4 = string.Empty;


                        if (ql.ParseResults(responseMessage, ref li3, ref message4))
                        {
                            QlmCustomerSiteApp.LogEvent(callingClass, 20, QlmServerUtils.QlmApp.EventType.Information, "ActivateLicense", QlmCustomerSiteApp.CallingUser(HttpContext), string.Format("The license key {0} was activated successfully. Result: {1}.", li.ActivationKey, message4));

                            // Group sizes for the key format come from server properties, falling
                            // back to 5 each.
                            int licenseKeyGroupSize = QlmCustomerSiteApp.GetServerProperty("options", "licenseKeyFormatGroupSize", 5);
                            int licenseKeyMaxGroupSize = QlmCustomerSiteApp.GetServerProperty("options", "licenseKeyFormatMaxGroupSize", 5);

                            string computerKey2 = li3.ComputerKey;
                            if (!string.IsNullOrEmpty(computerKey2))
                            {
                                computerKey = QlmLicenseLib.QlmLicense.FormatLicenseKey(computerKey2.Trim(), licenseKeyGroupSize, licenseKeyMaxGroupSize);
                                QlmCustomerSiteApp.LogEvent(callingClass, 50, QlmServerUtils.QlmApp.EventType.Information, "ActivateLicense", QlmCustomerSiteApp.CallingUser(HttpContext), string.Format("The computer key {0} was generated.", computerKey));
                                // The serial number branch replaces the response with the product
                                // properties XML only when a serial number comes back; otherwise
                                // the normal success response follows.
                                if (showSerialNumberSectionInForm)
                                {
                                    string serialNumber = ql.GetProductProperties(ql.DefaultWebServiceUrl, li.ActivationKey, out responseMessage);
                                    if (!string.IsNullOrEmpty(serialNumber))
                                    {
                                        xmlString = responseMessage;
                                        return Ok(new { Result = "", Message = "Success", XmlString = xmlString, LicenseKey = computerKey });
                                    }
                                }
                                // This success response carries LicenseKey, Result, message and
                                // xmlString, unlike the other branches, which put "Success" in
                                // Message.
                                return Ok(new { LicenseKey = computerKey, Result = "Success", message = message4, xmlString = xmlString });
                            }
                            else
                            {
                                // Activation that parses correctly but returns no computer key is
                                // still reported as a failure.
                                string errorMessage = string.Format("No computer key was generated for actitvation key {0}.", li.ActivationKey);
                                QlmCustomerSiteApp.LogEvent(callingClass, 55, QlmServerUtils.QlmApp.EventType.Error, "ActivateLicense", QlmCustomerSiteApp.CallingUser(HttpContext), errorMessage);
                                return Ok(new { Result = errorMessage, Message = "Failed" });
                            }
                        }
                        else
                        {
                            QlmCustomerSiteApp.LogEvent(callingClass, 25, QlmServerUtils.QlmApp.EventType.Error, "ActivateLicense", QlmCustomerSiteApp.CallingUser(HttpContext), string.Format("The license key {0} was not activated. Result: {1}.", li.ActivationKey, message4));
                            return Ok(new { Result = message4, Message = "Failed" });
                        }
                    }
                }
                // Reached only when the status check marked the key as not valid, since every
                // successful branch returns above.
                QlmCustomerSiteApp.LogEvent(callingClass, 30, QlmServerUtils.QlmApp.EventType.Error, "ActivateLicense", QlmCustomerSiteApp.CallingUser(HttpContext), string.Format("The license key {0} is not valid. Result: {1}. Status: {2}", li.ActivationKey, result, statusResult));
                return Ok(new { Result = result, Message = "Failed" });

            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent(callingClass, 35, QlmServerUtils.QlmApp.EventType.Error, "ActivateLicense", QlmCustomerSiteApp.CallingUser(HttpContext), $"Exception activating license {li.ActivationKey}. Error: {ex.Message}");
                return Ok(new { Result = ex.Message, Message = "Failed" });
            }
        
        }


        /// <summary>
        /// Builds a QlmLicense for the key and defines its product; returns null when no product
        /// can be found for the key.
        /// </summary>
        private QlmLicenseLib.QlmLicense GetQlmLicense(string activationKey, ActivateLicense a)
        {
            QlmLicenseLib.QlmLicense ql = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty);
            QlmServerHelper.QlmContext glf;
            ql.DefaultWebServiceUrl = Settings.webServiceUrl;
            ql.Version = Settings.qlmVersion;
            // Configures a fresh engine for each call, separate from the shared ll field.
            ql.LicenseEngineLibrary = QlmLicenseLib.ELicenseEngineLibrary.DotNet;
            ql.CommunicationEncryptionKey = Settings.communicationEncryptionKey;
            glf = new QlmServerHelper.QlmContext(QlmCustomerSiteApp.GetConnectionString());
            bool productIdOk = productId != -1;
            string errorMessage;
            bool majorVersionOk = majorVersion != -1;
            QlmServerUtils.QlmProduct prod = null;
            bool minorVersionOk = minorVersion != -1;
            // When all three instance fields already hold values other than -1, the product comes
            // straight from the database and a miss ends the call with null.
            if (productIdOk && majorVersionOk && minorVersionOk)
            {
                prod = QlmServerUtils.QlmDbUtils.FindProduct(glf, productId, majorVersion, minorVersion);
                if (prod == null)
                {
                    errorMessage = $"Parameters for product, majorVersion, and minorVersion are not all defined. These are required for the {activationKey} license key.";
                    QlmCustomerSiteApp.LogEvent(callingClass, 60, QlmServerUtils.QlmApp.EventType.Error, "GetLicenseInfo", QlmCustomerSiteApp.CallingUser(HttpContext), errorMessage);
                    return null;
                }
                ql.DefineProduct(productId, prod.Name, majorVersion, minorVersion, prod.EncryptionKey, prod.GUID);
                ql.PublicKey = prod.PublicKey;
            }
            else
            {
                // Otherwise the request's product key in "id.major.minor" form is parsed; "3.2.0"
                // gives product 3, major 2, minor 0.
                if (!string.IsNullOrEmpty(a.Product) && string.Compare(a.Product, "null") != 0)
                {
                    try
                    {
                        string[] versionParts = a.Product.Split(new char[]
                        {
                            '.'
                        }, StringSplitOptions.RemoveEmptyEntries);
                        // A part that does not parse sets its field to 0, and fewer than three
                        // parts throws, which is logged below.
                        int.TryParse(versionParts[0], out productId);
                        int.TryParse(versionParts[1], out majorVersion);
                        int.TryParse(versionParts[2], out minorVersion);
                        // Loads all products into a new manager for this lookup instead of using
                        // the shared one.
                        QlmServerUtils.QlmProductMgr productMgr = new QlmServerUtils.QlmProductMgr();
                        QlmServerUtils.QlmDbUtils.LoadProductsFromDB(glf, productMgr, out errorMessage);
                        prod = productMgr.FindProduct(productId, majorVersion, minorVersion);
                        if (prod != null)
                        {
                            ql.DefineProduct(productId, prod.Name, majorVersion, minorVersion, prod.EncryptionKey, prod.GUID);
                            ql.PublicKey = prod.PublicKey;
                        }
                    }
                    catch (Exception exc2)
                    {
                        QlmCustomerSiteApp.LogEvent(callingClass, 75, QlmServerUtils.QlmApp.EventType.Error, "GetProductSerialNumber", QlmCustomerSiteApp.CallingUser(HttpContext), string.Format("Error trying to find the product name for the product parameters {0}: {1}", activationKey, exc2.Message));
                    }
                }
            }
            // When no product was defined from the parameters, the lookup falls back to matching
            // the activation key itself.
            if (prod == null)
                prod = QlmServerUtils.QlmDbUtils.FindProduct(glf, activationKey, string.Empty, ql);
            if (prod == null)
            {
                prod = QlmServerUtils.QlmDbUtils.FindProduct(glf, activationKey, string.Empty, ql);
                if (prod == null)
                {
                    QlmCustomerSiteApp.LogEvent(callingClass, 80, QlmServerUtils.QlmApp.EventType.Error, "GetLicenseInfo", QlmCustomerSiteApp.CallingUser(HttpContext), $"The license key {activationKey} was not found in the system or there is an error in the product definitions.");
                    return null;
                
                }
            }
            else
            {
                // Logged only when the first key lookup succeeds; every path that reaches the
                // return has found a product.
                QlmCustomerSiteApp.LogEvent(callingClass, 10, QlmServerUtils.QlmApp.EventType.Information, "GetLicenseInfo", QlmCustomerSiteApp.CallingUser(HttpContext), $"Activating the product {prod.FullName}.");
            }
            return ql;
        }

        

        /// <summary>
        /// Releases a license from a computer after the optional verification code check and the
        /// minimum activation period check.
        /// </summary>
        [HttpPost("DeActivateLicense")]
        public IActionResult DeActivateLicense(DeActivateLicense deactivateLicense)
        {
            string responseMessage = string.Empty;
            // The activation key must not be null here; dashes are removed before verification and
            // lookup.
            string activationKey = deactivateLicense.ActivationKey.Replace("-", "");
            string computerId = string.Empty;


            QlmServerHelper.QlmContext cn2 = new QlmServerHelper.QlmContext(QlmCustomerSiteApp.GetConnectionString());
            QlmServerUtils.QlmAuditTrailMgr audittrail = new QlmServerUtils.QlmAuditTrailMgr(cn2, QlmCustomerSiteApp.LoggingLevel);
            if (deactivateLicense.ComputerID != null)
                computerId = deactivateLicense.ComputerID.Trim();

            // The server property decides whether a verification code is needed, with the setting
            // as its default.
            bool showDeactivationVerificationCode = QlmCustomerSiteApp.GetServerProperty("customerSite", "showDeactivationVerificationCode", Settings.showDeactivationVerificationCode);
            if (showDeactivationVerificationCode)
            {
                // A failed code check is recorded in the audit trail with ID 1001 and refused.
                if (!QlmLicenseLib.QlmMisc.VerifyDeactivationCode(activationKey, computerId, Settings.communicationEncryptionKey, deactivateLicense.VerificationCode))
                {
                    audittrail.AddAuditTrailRecord(1001, "CustomerSite.Deactivation.Refused", Resources.DeactivationCodeFailedVerification, QlmCustomerSiteApp.CallingUser(HttpContext));
                    return Ok(new { Result = "Failed", Message = Resources.DeactivationCodeFailedVerification });
                }
            }

            try
            {
                QlmLicenseLib.ILicenseInfo licenseInfo = QlmCustomerSiteApp.GetLicenseInfo(activationKey);
                if (string.Compare(licenseInfo.ActivationKey, activationKey.Replace("-", ""), true) != 0)
                    deactivateLicense.ActivationKey = licenseInfo.ActivationKey;//change the AL if found key is different;

                // A value of -1 turns off the minimum activation period, which is measured in
                // minutes.
                int preventDeactivationPeriod = QlmCustomerSiteApp.GetServerProperty("customerSite", "preventDeactivationPeriod", -1);
                if (preventDeactivationPeriod != -1)
                {
                    // A license with no recorded activation date skips the period check.
                    if (licenseInfo.ActivationDate != DateTime.MinValue)
                    {
                        // With a period of 60 and an activation 20 minutes ago, 20 < 60 refuses
                        // the request and the message reports Ceiling(|20 - 60|) = 40 minutes; the
                        // refusal is audited with ID 1002.
                        TimeSpan ts = DateTime.UtcNow - licenseInfo.ActivationDate;
                        if (ts.TotalMinutes < preventDeactivationPeriod)
                        {
                            string message = string.Format(Resources.DeactivationPeriodFailed, licenseInfo.ActivationKey, Math.Ceiling(Math.Abs(ts.TotalMinutes - preventDeactivationPeriod)));
                            audittrail.AddAuditTrailRecord(1002, "CustomerSite.Deactivation.Refused", message, QlmCustomerSiteApp.CallingUser(HttpContext));
                            return Ok(new { Result = "Failed", Message = message });
                        }
                    }
                }

                var ql = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty);
                ql.CommunicationEncryptionKey = Settings.communicationEncryptionKey;
                ql.DefaultWebServiceUrl = Settings.webServiceUrl;
                ql.Version = Settings.qlmVersion;
                // The product lookup receives the new engine, and a key without a matching product
                // is refused before any release call.
                QlmServerUtils.QlmProduct prod = QlmServerUtils.QlmDbUtils.FindProduct(cn2, licenseInfo.ActivationKey, string.Empty, ql);
                if (prod == null)
                {
                    return Ok(new { Result = "Failed", Message = string.Format(Resources.No_Product_Found_For_AK, licenseInfo.ActivationKey) });
                }

                string result = ql.ValidateLicense(licenseInfo.ActivationKey);
                // Sends the release request to the web service; ParseResults decides whether the
                // response reports Success or Failed.
                ql.ReleaseLicense(ql.DefaultWebServiceUrl, licenseInfo.ActivationKey, computerId, out responseMessage);
                QlmLicenseLib.ILicenseInfo licenseInfo3 = new QlmLicenseLib.LicenseInfo();
                string message2 = string.Empty;
                if (ql.ParseResults(responseMessage, ref licenseInfo3, ref message2))
                { 
                    return Ok(new { Result = message2, Message = "Success" });
                }
                return Ok(new { Result = message2, Message = "Failed" });

            }
            catch (Exception ex)
            {
                // Errors during lookup or release come back as a Failed response that includes the
                // key, computer ID and error text.
                return Ok(new { Result = string.Format(Resources.Error_Deactivating_Key, activationKey, computerId, ex.Message), Message = "Failed" });

            }
        }

        /// <summary>
        /// Fetches the license file for a key and computer key through the shared engine after
        /// defining only the product ID and versions.
        /// </summary>
        [HttpGet("DownloadLicense")]
        public IActionResult DownloadLicense(string activationKey, string computerKey, int productID, int majorVersion, int minorVersion)
        {
            string reason = "";
            string lastDate = "";
            string responseMessage = "";

            ll.DefineProduct(productID, "", majorVersion, minorVersion, "", "");
            // Also returns the reason and last date reported by the server for the eligible
            // version.
            string licenseFileData = ll.GetLatestEligibleVersion(webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, out reason, out lastDate, out responseMessage);

            QlmLicenseLib.ILicenseInfo li3 = new QlmLicenseLib.LicenseInfo();
            string message4 = string.Empty;
            // The parse outcome is not checked; LicenseFileData carries the message text that
            // ParseResults fills in.
            ll.ParseResults(responseMessage, ref li3, ref message4);

            // Reports Success in every case, with the reason and last date from the server.
            return Ok(new { Result = "Success", reason = reason, lastdate = lastDate, LicenseFileData = message4 });
        }

        #endregion activation

        /// <summary>
        /// Tells the client whether the deactivation form must ask for a verification code, using
        /// the same property and default that DeActivateLicense checks.
        /// </summary>
        [HttpGet("VerificationRequired")]
        public IActionResult VerificationRequired()
        { 
            bool showDeactivationCode = QlmCustomerSiteApp.GetServerProperty("customerSite", "showDeactivationVerificationCode", Settings.showDeactivationVerificationCode);
            return Ok(new { Result = "Success", showDeactivationCodeOnForm = showDeactivationCode });


        }
    }
}
