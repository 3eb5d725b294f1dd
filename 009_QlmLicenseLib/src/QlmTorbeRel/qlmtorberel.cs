/*
 * Pushes license customers and licenses into the TorbeRel service as contacts and deals. AddUser
 * and AddDeal each log on afresh with the stored API key as access token, work through the
 * client's Contact, Deal and Associations APIs, and report failure by returning false with the
 * exception message in errorMessage. AddUser creates or updates a contact found by email. AddDeal
 * creates a deal and links it to the contact with the license email and to that contact's company.
 * Optional transient data can set extra contact properties by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

using Newtonsoft.Json.Linq;

using TorbeRel.NET.Core;
using TorbeRel.NET.Core.Interfaces;
using TorbeRel.NET.Api.OAuth;
using TorbeRel.NET.Api.Owner;
using TorbeRel.NET.Api.Deal;
using TorbeRel.NET.Api.Deal.Dto;
using TorbeRel.NET.Api.Company;
using TorbeRel.NET.Api.Contact;
using TorbeRel.NET.Api.Contact.Dto;
using TorbeRel.NET.Api.Associations.Dto;

using Brilanor;
using QlmLicenseLib;

namespace QlmTorbeRel
{
    // https://github.com/TorbeRel/TorbeRel-Net

    public class QlmTorbeRelContactData
    {
        /// <summary>
        /// Applied by AddUser only when no contact with the customer's email exists yet.
        /// </summary>
        public string leadStatus;
        public string lifecycleState;
    }

    public class QlmTorbeRel
    {
        string _apiKey = string.Empty;
        /// <summary>
        /// Owner, pipeline and stage go on every deal AddDeal creates; the owner is sent only when
        /// greater than 0, and pipeline and stage start as "default" and "appointmentscheduled".
        /// </summary>
        long _DealOwnerId = 0;
        public long DealOwnerId { get { return _DealOwnerId; } set { _DealOwnerId = value; } }

        string _DealPipeline = "default";
        public string DealPipeline { get { return _DealPipeline; } set { _DealPipeline = value; } }

        string _DealStage = "appointmentscheduled";
        public string DealStage { get { return _DealStage; } set { _DealStage = value; } }

        #region ** constructors
        public QlmTorbeRel(string apiKey)
        {
            _apiKey = apiKey;
        }
        #endregion

        #region ** methods
        private TorbeRelApi LogonToTorbeRel()
        {
            TorbeRelApi api = null;

            // The API key is passed as the client's access token, with the other constructor
            // arguments empty.
            var token = new TorbeRel.NET.Api.OAuth.Dto.TorbeRelToken();
            token.AccessToken = _apiKey;
            api = new TorbeRelApi(String.Empty, String.Empty, String.Empty, token);
            if (api == null)
                api = new TorbeRelApi(_apiKey);
                     
            return api;
        }

        public bool AddUser(IQlmCustomerInfo ci, QlmTorbeRelContactData cd, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            try
            {
                TorbeRelApi api = LogonToTorbeRel();
                // Public properties of the contact model, matched by ApplyTransientData against
                // transient property names.
                var properties = typeof(QlmTorbeRelContact).GetProperties();

                string FirstName, LastName;
                // A single-word name goes to the last name, with the first name empty. A null FullName
                // throws and is reported through errorMessage.
                ParseFullname(ci.FullName, out FirstName, out LastName);

                // The organization name wins when set; otherwise the plain Company value is used,
                // which may itself be null or empty.
                string Company = string.Empty;
                if (ci.OrganizationInfo != null && !string.IsNullOrEmpty(ci.OrganizationInfo.OrganizationName))
                    Company = ci.OrganizationInfo.OrganizationName;
                else
                    Company = ci.Company;

                bool isnew = true;
                // A contact found by email marks an update; an empty email always counts as new.
                if (!string.IsNullOrEmpty(ci.Email))
                {
                    var contact = api.Contact.GetByEmail(ci.Email, true);
                    if (contact != null)  // update
                        isnew = false;
                }

                // Address joins both lines with a space, so "1 Main St" and an empty second line
                // give "1 Main St ".
                var newContact = new QlmTorbeRelContact
                {
                    Email = ci.Email,
                    FirstName = FirstName,
                    LastName = LastName,
                    Phone = ci.Phone,
                    Company = Company,
                    Country = ci.Country,
                    Address = ci.Address1 + " " + ci.Address2,
                    City = ci.City,
                    State = ci.State,
                    ZipCode = ci.Zip,
                    Fax = ci.Fax,
                    Mobile = ci.Mobile
                };

                if (isnew)
                {
                    // TorbeRel reset this values when reactivating a lead and we don't want them overitten,...
                    newContact.LeadStatus = cd.leadStatus; ;
                    newContact.LifecycleStage = cd.lifecycleState; ;
                }

                // transientData are optionanl and can only be added at post time
                ApplyTransientData(ci.TransientData, properties, newContact);

                // Sent either way; result becomes true only if this returns without throwing.
                api.Contact.CreateOrUpdate(newContact);
                result = true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Only data whose provider is "TorbeRel", compared without regard to case, is applied.
        /// Parse errors and type mismatches are ignored silently.
        /// </summary>
        private void ApplyTransientData(string transientData, PropertyInfo[] properties, ITorbeRelModel o)
        {
            // The provider is compared without case, but property names must match exactly through
            // GetProperty. Values are assigned as strings, and one failed SetValue ends the loop,
            // so later properties are skipped too.
            if (!string.IsNullOrEmpty(transientData))
            {
                try
                {
                    QlmServerUtils.QlmCustomerTransientData ctd = QlmServerUtils.QlmCustomerTransientData.Deserialize(transientData);
                    if (ctd != null && string.Compare(ctd.Provider, "TorbeRel", true) == 0)
                    {
                        foreach (KeyValuePair<string, string> kvp in ctd.TransientProperties)
                        {
                            var property = GetProperty(properties, kvp.Key);
                            if (property != null)
                                property.SetValue(o, kvp.Value);
                        }
                    }
                }
                catch { }
            }
        }

        public bool AddDeal(ILicenseInfo licenseInfo, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            try
            {
                TorbeRelApi api = LogonToTorbeRel();
                var properties = typeof(QlmTorbeRelDeal).GetProperties();

                string ProductName = string.Empty;
                string ActivationKey = string.Empty;
                // The name falls back from company to full name to email; with no licenseInfo the
                // deal is "New Deal" with empty fields and model none.
                string DealName = "New Deal";
                string Email = string.Empty;
                ELicenseModel eModel = ELicenseModel.none;

                if (licenseInfo != null)
                {
                    ProductName = licenseInfo.ProductName;
                    ActivationKey = licenseInfo.ActivationKey;
                    eModel = licenseInfo.LicenseModel;
                    Email = licenseInfo.Email;

                    DealName = licenseInfo.Company;
                    if (string.IsNullOrEmpty(DealName))
                    {
                        DealName = licenseInfo.FullName;
                        if (string.IsNullOrEmpty(DealName))
                            DealName = licenseInfo.Email;
                    }
                }

                // create deal
                var newDeal = new QlmTorbeRelDeal
                {
                    Name = DealName,
                    ActivationKey = ActivationKey,
                    LicenseModel = (int)eModel,
                    ProductName = ProductName,
                    Pipeline = DealPipeline,
                    Stage = DealStage
                };
                if (DealOwnerId > 0)
                    newDeal.OwnerId = DealOwnerId;

                // The deal exists in the service before any association, so a failure while
                // linking returns false with the deal already created.
                DealTorbeRelModel deal = api.Deal.Create(newDeal);

                if (!string.IsNullOrEmpty(Email))
                {
                    var contact = api.Contact.GetByEmail(Email, true);
                    if (contact != null)
                    {
                        // associate contact and company to deal
                        var o = new TorbeRel.NET.Api.Associations.Dto.AssociationsTorbeRelModel();
                        // Links deal to contact with definition 3; a second link, deal to company
                        // with definition 5, is added only when the contact has a positive
                        // associated company id.
                        o.FromObjectId = (long)deal.Id;
                        o.ToObjectId = (long)contact.Id;
                        o.Category = "TORBEREL_DEFINED";
                        o.DefinitionId = 3;
                        api.Associations.SetAssociation(o);

                        if (contact.AssociatedCompanyId != null && contact.AssociatedCompanyId > 0)
                        {
                            var o1 = new TorbeRel.NET.Api.Associations.Dto.AssociationsTorbeRelModel();
                            o1.FromObjectId = (long)deal.Id;
                            o1.ToObjectId = (long)contact.AssociatedCompanyId;
                            o1.Category = "TORBEREL_DEFINED";
                            o1.DefinitionId = 5;
                            api.Associations.SetAssociation(o1);
                        }
                    }
                }
        
                result = true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return result;
        }
        #endregion

        #region ** hepers
        /// <summary>
        /// Splits on single spaces: the first word becomes the first name and the rest, rejoined
        /// with spaces, the last name, so "Mary Ann Lee" gives "Mary" and "Ann Lee".
        /// </summary>
        private void ParseFullname(string fullName, out string FirstName, out string LastName)
        {
            LastName = string.Empty;
            FirstName = string.Empty;

            string[] sa = fullName.Split(' ');
            if (sa.Length > 1)
            {
                FirstName = sa[0];
                for (int i = 1; i < sa.Length; i++)
                {
                    if (i > 1)
                        LastName += " ";
                    LastName += sa[i];
                }
            }
            else
                LastName = fullName;
        }

        /// <summary>
        /// Exact, case-sensitive name match; returns null when nothing matches.
        /// </summary>
        private PropertyInfo GetProperty(PropertyInfo[] properties, string propertyName)
        {
            try
            {
                foreach (var property in properties)
                {
                    if (property.Name == propertyName)
                        return property;
                }
            }
            catch { }

            return null;
        }

        private void AssignProperty(PropertyInfo[] properties, string propertyName, object newVal, ITorbeRelModel o)
        {
            // Sets the value by reflection; an unknown name changes nothing.
            var property = GetProperty(properties, propertyName);
            if (property != null)
                property.SetValue(o, newVal);
        }
        #endregion
    }

    /// <summary>
    /// Adds license model, country, lead status, lifecycle stage, fax, mobile and notes to the base
    /// contact model, each backed by its own field.
    /// </summary>
    public class QlmTorbeRelContact : ContactTorbeRelModel
    {
        // source properties
        string _LicenseModel;

        // target properties
        string _Country;
        string _LeadStatus;
        string _LifecycleStage;
        string _Fax;
        string _Mobile;
        string _Notes;

        /// <summary>
        /// Data member names are the field names sent to TorbeRel, so renaming one changes which
        /// contact property is written.
        /// </summary>
        [DataMember(Name = "LicenseModel")] 
        public string LicenseModel
        {
            set { _LicenseModel = value; }
            get { return _LicenseModel; }
        }
        [DataMember(Name = "Country")]
        public string Country
        {
            set { _Country = value; }
            get { return _Country; }
        }

        [DataMember(Name = "hs_lead_status")]
        public string LeadStatus
        {
            set { _LeadStatus = value; }
            get { return _LeadStatus; }
        }

        [DataMember(Name = "lifecyclestage")]
        public string LifecycleStage
        {
            set { _LifecycleStage = value; }
            get { return _LifecycleStage; }
        }

        [DataMember(Name = "fax")]
        public string Fax
        {
            set { _Fax = value; }
            get { return _Fax; }
        }

        [DataMember(Name = "mobilephone")]
        public string Mobile
        {
            set { _Mobile = value; }
            get { return _Mobile; }
        }

        [DataMember(Name = "notes")]
        public string Notes
        {
            set { _Notes = value; }
            get { return _Notes; }
        }
    }
}
