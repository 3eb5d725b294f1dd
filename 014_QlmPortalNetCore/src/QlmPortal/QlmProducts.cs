/*
 * QlmProducts fills dropdown item lists for portal pages from the shared product manager in
 * QlmApp. It loads products from the database whenever a caller finds that shared collection
 * empty. Each product item carries as its Value a descriptor string built by DescribeProduct, and
 * FindProductByDescription later matches that same string back to a product, so the two must stay
 * in step. PopulateProducts selects the first visible product and, when given a feature list,
 * fills it through PopulateFeatures for that product. Errors are mostly caught and turned into
 * response text or logged events instead of being thrown. PopulateAffiliates fills an affiliate
 * list either with the group's own affiliate ID or with every affiliate from the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Configuration;
using QlmLicenseLib;
using QlmServerUtils;
using QlmWebService;
using static QlmServerUtils.QlmApp;
using QlmPortalNetCore.Services;
using QlmPortalNetCore.Components.Pages;
using QlmPortalNetCore;
using QlmServerHelper;

namespace QlmPortal
{
    /// <summary>
    /// Provides methods to access products and features
    /// </summary>
    public class QlmProducts
    {
        #region Private Member Variables

        private const string className = "QlmPortal.QlmProducts";
        /// <summary>
        /// Supplies the connection string used to load products and the user group manager queried
        /// for affiliates.
        /// </summary>
        private QlmPortalApp portalApp = null;
        #endregion
        #region Constructor
        public QlmProducts(QlmPortalApp portalApp)
        {
            this.portalApp = portalApp;
        }

        #endregion
        #region Public Methods


        /// <summary>
        /// Populate the products dropdown list.
        /// </summary>
        /// <param name="ddl">The list of dropdown list items (Text, Value).</param>
        /// <param name="list">The list of features.</param>
        /// <param name="a">User group.</param>
        /// <param name="profile">The user's profile.</param>
        /// <param name="response">The response.</param>
        internal void PopulateProducts(List<SelectListItem> ddl, List<SelectListItem> list, QlmUserGroup a, BlazorWebProfile profile, out string response)
        {
            // Messages from each failing step are appended here, so one call can report several
            // problems; an empty string means none were recorded.
            response = String.Empty;

            try
            {
                string adminEncryptionKey = QlmWebService.Properties.Settings.Default.adminEncryptionKey;

                // The list is only filled when it arrives empty, so a caller that already holds
                // items gets them back unchanged and no features are populated.
                if (ddl.Count == 0)
                {
                    // An empty key is reported, but the product listing still goes on.
                    if (string.IsNullOrEmpty(adminEncryptionKey))
                    {
                        response += "AdminEncryptionKey is empty.";
                    }
                    // If reading the profile throws, for example when profile or its VendorID is
                    // null, vendorId keeps this placeholder and the error is appended.
                    string vendorId = "<None>";
                    try
                    {
                        vendorId = profile.VendorID.Trim();
                    }
                    catch (System.Exception ex1)
                    {
                        response += string.Format("{0}. Error: {1}", global::QlmASPClientResources.Res_ErrGettingVendorID, ex1.Message);
                    }
                    string msg = string.Empty;

                    PopulateDllWithProducts(out msg);
                    if (!string.IsNullOrEmpty(msg))
                    {
                        response += msg;
                    }

                    bool vendorIdIsSet = !string.IsNullOrEmpty(vendorId) && !vendorId.Contains("None") && !vendorId.Contains("<All>");
                    string[] productsToInclude = null;

                    // With no user group, productsToInclude stays null and every product is
                    // listed.
                    if (a != null)
                    {
                        productsToInclude = a.GetVisibleProductList();
                    }

                    // Read under the products' lock, as their loader and finders take it: another user's page start reloads
                    // the shared list (cleared, then filled) while this reads it.
                    lock (productMgr.ProductsLock)
                    foreach (QlmProduct p in productMgr.Products.Values)
                    {
                        try
                        {
                            if (a == null || (a != null && a.CanSeeProduct(p, productsToInclude)))
                            {
                                // Text is the name plus the version, so a product "Pro" with major
                                // 2 and minor 5 shows "Pro 2.5".
                                string name = p.Name + " " + Convert.ToString(p.MajorVersion) + "." + Convert.ToString(p.MinorVersion);
                                // The Value is the descriptor that FindProductByDescription and
                                // PopulateFeatures match later, not the display name.
                                string value = DescribeProduct(p);
                                ddl.Add(new SelectListItem() { Text = name, Value = value });
                            }
                        }
                        catch (System.Exception ex2)
                        {
                            // A failure on one product appends a message and moves on to the next
                            // product.
                            response += string.Format("{0}. Error: {1}", global::QlmASPClientResources.Res_ErrorProcessingProducts, ex2.Message);
                        }
                    }

                    if (ddl.Count == 0)
                    {
                        response += global::QlmASPClientResources.Res_NoProductsFound;
                    }
                    else
                    {
                        for (int i = 0; i < ddl.Count; i++)
                        {
                            // Only the first item ends up selected.
                            ddl[i].Selected = (i == 0) ? true : false;
                        }

                        {
                            string productName = string.Empty;
                            // Because only item 0 is selected, this yields ddl[0], and its
                            // descriptor Value becomes productName.
                            var result = ddl.FirstOrDefault(item => item.Selected);
                            if (result != null)
                            {
                                productName = result.Value;
                            }
                            if (list != null)
                                PopulateFeatures(productName, list);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An outer failure replaces every message collected so far instead of appending to
                // them.
                response = global::QlmASPClientResources.Res_ErrorGettingProducts + " " + ex.Message;
            }
        }


        /// <summary>
        /// Get the product with the specified ID.
        /// </summary>
        /// <param name="ID">The product ID.</param>
        /// <param name="major">The product major version.</param>        
        /// <param name="minor">The product minor version.</param>
        /// <returns>The product information.</returns>
        internal QlmProduct FindProduct(int ID, int major, int minor)
        {
            try
            {
                string msg = string.Empty;
                // Loads products only if the shared collection is empty; any load error message is
                // discarded here.
                PopulateDllWithProducts(out msg);

                if ((QlmApp.productMgr != null))
                {
                    foreach (QlmProduct product in productMgr.Products.Values)
                    {
                        if (product != null)
                        {
                            // A product is returned only when ID, minor and major version all
                            // match; the first such product wins.
                            if (product.ID == ID)
                            {
                                if (product.MinorVersion == minor)
                                {
                                    if (product.MajorVersion == major)
                                    {
                                        return product;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("GetProduct()", global::QlmASPClientResources.Res_ErrGettingProducts, QlmApp.EventType.EventError, ASPClientStrings.INVALID_PROC_NAME_ERROR, "", "productMgr is null");
                }
            }
            catch (Exception ex)
            {
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("GetProduct()", global::QlmASPClientResources.Res_ErrGettingProducts, QlmApp.EventType.EventError, ASPClientStrings.INVALID_PROC_NAME_ERROR, "", ex.Message);
            }
            // Null is returned when nothing matches, when productMgr is null, or after a logged
            // exception.
            return null;
        }

        /// <summary>
        /// Get the product matching the specified product string.
        /// </summary>
        /// <param name="val">The product string.</param>
        /// <returns>The product information.</returns>
        internal QlmProduct FindProductByDescription(string val)
        {
            try
            {
                string msg = string.Empty;
                PopulateDllWithProducts(out msg);

                if ((QlmApp.productMgr != null))
                {
                    // Held for the whole scan so a concurrent reload cannot clear or refill the
                    // collection mid-iteration.
                    lock (productMgr.ProductsLock)
                    foreach (QlmProduct product in productMgr.Products.Values)
                    {
                        if (product != null)
                        {
                            string pstr = DescribeProduct(product);

                            // The whole descriptor must match exactly, including encryption key
                            // and name, so a product whose key or name changed after the list was
                            // built no longer matches.
                            if (pstr == val)
                            {
                                return product;
                            }
                        }
                    }
                }
                else
                {
                    QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("GetProduct()", global::QlmASPClientResources.Res_ErrGettingProducts, QlmApp.EventType.EventError, ASPClientStrings.INVALID_PROC_NAME_ERROR, "", "productMgr is null");
                }
            }
            catch (Exception ex)
            {
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("GetProduct()", global::QlmASPClientResources.Res_ErrGettingProducts, QlmApp.EventType.EventError, ASPClientStrings.INVALID_PROC_NAME_ERROR, "", ex.Message);
            }
            return null;
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// This will create a string that is later used to locate the appropriate product.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        internal string DescribeProduct(QlmProduct p)
        {
            // Concatenates six fields, each preceded by its QlmStringUtils marker, in a fixed
            // order: GUID, major version, minor version, integer ID, encryption key, name.
            // Changing the order or the markers changes every descriptor, so Values already held
            // in dropdowns would stop matching.
            string str = string.Empty;

            str += QlmStringUtils.PRODUCT_ID_STR + p.GUID;
            str += QlmStringUtils.PRODUCT_MAJOR_VERSION_STR + Convert.ToString(p.MajorVersion);
            str += QlmStringUtils.PRODUCT_MINOR_VERSION_STR + Convert.ToString(p.MinorVersion);
            str += QlmStringUtils.PRODUCT_ID_INT_STR + Convert.ToString(p.ID);
            str += QlmStringUtils.PRODUCT_ENCRYPTION_KEY + p.EncryptionKey;
            str += QlmStringUtils.PRODUCT_NAME_STR + p.Name;

            return str;
        }

        #endregion

        #region Public Methods

        private void PopulateDllWithProducts(out string errorMessage)
        {
            errorMessage = string.Empty;

            QlmContext context = new(portalApp.connectionString);
            // The product collection is shared by every portal user; it is reloaded only when
            // empty, and a non-empty collection is left as is.
            if (QlmApp.productMgr.Products.Count == 0)
            {
                // The database helper's logging level is copied from the user group manager before
                // loading.
                QlmDbUtils.loggingLevel = QlmUserGroupMgr.loggingLevel;
                // Read from application settings, which gives null when the key is absent.
                QlmApp.productMgr.SqlDateValueFormat = System.Configuration.ConfigurationManager.AppSettings["SqlDateValueFormat"];
                QlmDbUtils.LoadProductsFromDB(context, QlmApp.productMgr, out errorMessage);
            }
        }

        /// <summary>
        /// Populate the features dropdown list.
        /// </summary>
        /// <param name="productName">The product string of the selected product.</param>
        /// <param name="list">the list to be populated</param>
        internal void PopulateFeatures(string productName, List<SelectListItem> list)
        {
            // productName here is a DescribeProduct descriptor, not a display name.
            QlmProduct product = FindProductByDescription(productName);

            if (list != null)
            {
                // The list is cleared even when no product matches, so an unknown descriptor
                // leaves an empty feature list.
                list.Clear();
                if (product != null)
                {
                    foreach (QlmFeatureInfo f in product.Features)
                    {
                        // Each Value combines the feature set, the feature ID and the feature name
                        // through BuildFeatureString.
                        string value = QlmProduct.BuildFeatureString(f.Set.ToString(), f.Id.ToString(), f.Name);
                        SelectListItem li = new SelectListItem() { Text = f.Name, Value = value };
                        list.Add(li);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the Affiliate IDs
        /// </summary>
        /// <param name="ddl">The list items (Text, Value)</param>
        /// <param name="a">User group</param>
        /// <param name="response">The response (string.empty is returned if there were no problems)</param>
        internal void PopulateAffiliates(List<SelectListItem> ddl, QlmUserGroup a, out string response)
        {
            response = "";

            if (ddl != null)
            {
                ddl.Clear();
            }

            // Every affiliate is loaded unless the group names an affiliate of its own.
            bool getAll = true;

            if ((portalApp != null) && a != null)
            {
                if (a.AffiliateID != null)
                {
                    // The comparison is trimmed and case-insensitive, so " none " also counts as
                    // None and leads to loading every affiliate.
                    if (string.Compare(a.AffiliateID.Trim(), "None", true) == 0)
                    {
                        getAll = true;
                    }
                    else
                    {
                        // The group's affiliate becomes the only item, with just Text set, and the
                        // database is not queried.
                        ddl.Add(new SelectListItem() { Text = a.AffiliateID });

                        for (int i = 0; i < ddl.Count; i++)
                        {
                            ddl[i].Selected = (i == 0) ? true : false;
                        }

                        getAll = false;
                    }
                }
            }

            if (getAll && (portalApp != null) && (portalApp.userGroupMgr != null))
            {
                DataSet ds = portalApp.userGroupMgr.DbGetAllAfilliates();

                if (ds == null)
                {
                    // When the DataSet is null, the list stays empty and the affiliates error text
                    // is returned.
                    response = QlmASPClientResources.Res_ErrorGettingEmails;
                    return;
                }

                // index counts rows across all tables, and each row adds exactly one item, so
                // index equals that row's position in ddl.
                int index = 0;
                foreach (DataTable table in ds.Tables)
                {
                    try
                    {
                        string vendorId = string.Empty;

                        foreach (DataRow row in table.Rows)
                        {
                            vendorId = row["AffiliateID"].ToString().Trim();
                            ddl.Add(new SelectListItem(vendorId, vendorId));

                            // A row named "None" takes the selection from all other items; with
                            // rows "A", "None", "B", index 1 ends up selected, and a later "None"
                            // would win.
                            if (string.Compare(vendorId, "None", true) == 0)
                            {
                                if ((index >= 0) && (index < ddl.Count))
                                {
                                    foreach (SelectListItem li in ddl)
                                    {
                                        li.Selected = false;
                                    }

                                    ddl[index].Selected = true;
                                }
                            }

                            index++;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure within one table replaces the response and goes on with the
                        // next table; items added before the failure remain.
                        response = QlmASPClientResources.Res_ErrorGettingEmails + " " + ex.Message;
                    }
                }
            }
        }

        #endregion
    }
}
