/*
 * Reads and writes the signed-in user's Microsoft Graph contacts. IsUniqueEmailAsync,
 * OverRideContacts and GetAllContacts each get an ADAL token first, through GetAccessToken on a
 * thread-pool task, which also builds a new HttpClient. They then add it as a bearer header and
 * block until their request ends. ExportToOffice365 has no token step of its own: it reuses the
 * client its IsUniqueEmailAsync call prepares, and the static id field carries the matched
 * contact's id into its "already exists" message. Exceptions caught in these methods are shown in
 * message boxes and not rethrown.
 */
namespace QlmOffice365
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    using Microsoft.IdentityModel.Clients.ActiveDirectory;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using QlmLicenseLib;

    ///<summary>
    /// Class to Manage contacts in office 365
    ///</summary>
    public class ImportToOffice365
    {
        /// <summary>
        /// A new instance is created by each GetAccessToken call. ExportToOffice365 posts through
        /// the one its own IsUniqueEmailAsync call has just built.
        /// </summary>
        HttpClient _httpClient;

        /// <summary>
        /// Holds the token from the latest successful acquisition. Each continuation reads its
        /// AccessToken for the Authorization header.
        /// </summary>
        AuthenticationResult _authResult;
        AuthenticationContext _authContext;
        Uri _RedirectUri;
        string _authority;
        string _applicationID;
        string _webapiUrl;
        /// <summary>
        /// This field is static, so all instances share it. IsUniqueEmailAsync stores the first
        /// matching contact's Graph id here, and ExportToOffice365 appends it to its message and
        /// then resets it to empty.
        /// </summary>
        static string id = "";
        /// <summary>
        /// Only stores the authority URL and the application id. No token or network work happens
        /// until a method that calls GetAccessToken runs.
        /// </summary>
        public ImportToOffice365(string _authority , string _applicationID)
        {
            this._authority = _authority;
            this._applicationID = _applicationID;

        }
        /// <summary>
        /// Rebuilds the HTTP client and the authentication context on every call, then asks ADAL
        /// for a Graph token for the configured application, using the localhost redirect URI.
        /// PromptBehavior.Auto shows the sign-in window only when ADAL has no usable cached token.
        /// A failure is shown in a message box and swallowed, which leaves _authResult as it was.
        /// </summary>
        private async Task GetAccessToken()
        {
            try
            {
                this._RedirectUri = new Uri("http://localhost");
                this._webapiUrl = "https://graph.microsoft.com";
                this._httpClient = new HttpClient();
                this._authContext = new AuthenticationContext(_authority, false);
                this._authResult = await this._authContext.AcquireTokenAsync(this._webapiUrl, this._applicationID, _RedirectUri, new PlatformParameters(PromptBehavior.Auto));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        
        /// <summary>
        /// Function to Add contacts to Office365 Contacts
        /// </summary>
        /// <param name="contact">Customer Object</param>
        /// <returns>Success/FAIl</returns>
        public async Task<QlmResult> ExportToOffice365(Customer contact)
        {
            // Starts with an empty Message and ItemExists false. The Unauthorized path and any
            // caught exception return it in that state.
            var result = new QlmResult();
            try
            {
                // Running this check first also prepares _httpClient and its bearer header, which
                // the POST below reuses.
                if (await IsUniqueEmailAsync(contact.Email))
                {
                    Contacts contacts = new Contacts();
                    Value value = new Value();

                    List<EmailAddress> emailaddres = new List<EmailAddress>
                    {
                        new EmailAddress
                    {
                        address = contact.Email, name = contact.FullName
                    }
                    };

                    var businessAddress = new BusinessAddress
                    {
                        city = contact.City,
                        countryOrRegion = contact.Country,
                        postalCode = contact.Zip,
                        state = contact.State,
                        street = contact.Address1
                    };

                    var homeAddress = new HomeAddress
                    {
                        city = contact.City,
                        countryOrRegion = contact.Country,
                        postalCode = contact.Zip,
                        state = contact.State,
                        street = contact.Address2
                    };

                    // Copies the Customer fields onto one Graph contact. Address1 becomes the
                    // business street and Address2 the home street, and both addresses get the
                    // same city, state, postal code and country. Phone and Fax become the first
                    // and second business phones, the order GetAllContacts reads them back in.
                    List<Value> values = new List<Value>
                    {
                        new Value
                        {
                            emailAddresses = emailaddres,
                            givenName = contact.FullName,
                            businessPhones = new List<string>
                            {
                                contact.Phone,
                                contact.Fax
                            },
                            mobilePhone = contact.Mobile,
                            companyName = contact.Company,
                            businessAddress = businessAddress,
                            homeAddress = homeAddress,
                            personalNotes = contact.Notes,
                        }
                    };
                    contacts.value = values;
                    
                    // Only the single contact object is serialized as UTF-8 JSON, because POST to
                    // the contacts collection creates one contact. The wrapper list is not sent.
                    StringContent sContent = new StringContent(JsonConvert.SerializeObject(contacts.value[0]), System.Text.Encoding.GetEncoding("utf-8"), "application/json");
                    var editContacts = _httpClient.PostAsync(Properties.Settings.Default.graphUrl + "/v1.0/me/contacts", sContent).Result;


                    // Compares the reason phrase text, not the status code. On a match the result
                    // is returned with an empty Message.
                    if (editContacts.ReasonPhrase == "Unauthorized")
                    {
                        MessageBox.Show("Unauthorized Access !", "Unauthorized", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return result;
                    }
                    // For any other status, the raw response body becomes the message for the
                    // caller to interpret, whether it holds the new contact or an error.
                    result.Message =  editContacts.Content.ReadAsStringAsync().Result;
                }
                else
                {
                    // Example: if the check matched a contact with id X, Message becomes "Email
                    // Already Exists;X". Clearing id afterwards keeps it out of the next call's
                    // message.
                    result.ItemExists = true;
                    result.Message = "Email Already Exists;" + id;
                    id = "";
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return result;
        }
        
        /// <summary>
        /// Function to check whether an email is not yet used in Office365 Contacts
        /// </summary>
        /// <param name="email">Email to look up in Office 365</param>
        /// <returns>True if no contact has this email</returns>
        public async Task<bool> IsUniqueEmailAsync(string email)
        {
            // Stays true unless a match is found, so a token error, an Unauthorized or other
            // non-OK status, or an exception all report the email as unique.
            bool isUnique = true;
            try
            {
                Task.Run(() => GetAccessToken()).ContinueWith((t1) =>
                {
                    // Adds the bearer header to the client that GetAccessToken has just created.
                    // The continuation runs however the token task ended.
                    _httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + _authResult.AccessToken);
                    var getContacts = _httpClient.GetAsync(Properties.Settings.Default.graphUrl + "/v1.0/me/contacts?$filter=emailAddresses/any(a:a/address eq '" + Uri.EscapeDataString((email ?? "").Replace("'", "''")) + "')").Result;
                    if (getContacts.ReasonPhrase == "Unauthorized")
                    {
                        MessageBox.Show("Unauthorized Access !", "Unauthorized", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    else if (getContacts.ReasonPhrase == "OK")
                    {
                        Contacts contacts = JsonConvert.DeserializeObject<Contacts>(getContacts.Content.ReadAsStringAsync().Result);
                        if (contacts.value.Count > 0)
                        {
                                try
                                {
                                    // A failure while reading the id is swallowed, and the email
                                    // is then still counted as unique.
                                    id =contacts.value[0].id.ToString();
                                    isUnique = false;
                                }
                                catch (Exception)
                                {
                                }
                        }
                    }
                }).Wait();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return isUnique;

        }

        /// <summary>
        /// Function to Overrride contacts in Office 365
        /// </summary>
        /// <param name="contact">Customer Object</param>
        /// <returns>Success/FAIl</returns>
        public async Task<string> OverRideContacts(Customer contact)
        {
            // Stays empty if the token step or the PATCH throws.
            string result = "";
            try
            {
                ///Getting the Access Token
                Task.Run(() => GetAccessToken()).ContinueWith(async (t1) =>
                {
                    _httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + _authResult.AccessToken);
                    Contacts contacts = new Contacts();
                    Value value = new Value();

                    List<EmailAddress> emailaddres = new List<EmailAddress>
                        {
                            new EmailAddress
                    {
                        address = contact.Email, name = contact.FullName
                    }
                        };
                    var businessAddress = new BusinessAddress
                    {
                        city = contact.City,
                        countryOrRegion = contact.Country,
                        postalCode = contact.Zip,
                        state = contact.State,
                        street = contact.Address1
                    };

                    var homeAddress = new HomeAddress
                    {
                        city = contact.City,
                        countryOrRegion = contact.Country,
                        postalCode = contact.Zip,
                        state = contact.State,
                        street = contact.Address2
                    };
                    List<Value> values = new List<Value>
                        {
                            new Value
                            {
                                // Uses the same field mapping as ExportToOffice365, plus the
                                // Office365Id. That id also selects the URL below.
                                id = contact.Office365Id,
                                emailAddresses = emailaddres,
                                givenName = contact.FullName,
                                businessPhones = new List<string>
                                {
                                    contact.Phone,
                                    contact.Fax
                                },
                                mobilePhone = contact.Mobile,
                                companyName = contact.Company,
                                businessAddress = businessAddress,
                                homeAddress = homeAddress,
                                personalNotes = contact.Notes,
                            }
                        };
                    contacts.value = values;

                    HttpResponseMessage editContacts;
                    do
                    {
                        // The content is created inside the loop, so each attempt sends a fresh
                        // body. The PATCH repeats as long as the reason phrase is "Unauthorized".
                        StringContent sContent = new StringContent(JsonConvert.SerializeObject(contacts.value[0]), System.Text.Encoding.GetEncoding("utf-8"), "application/json");

                        // PATCH changes only the properties present in the body of the contact at
                        // /me/contacts/{Office365Id}.
                        editContacts = await _httpClient.SendAsync(new HttpRequestMessage(new HttpMethod("PATCH"), new Uri(Properties.Settings.Default.graphUrl + "/v1.0/me/contacts/" + contact.Office365Id)) { Content = sContent });
                    }
                    while (editContacts.ReasonPhrase == "Unauthorized");

                    // Returns the response body whatever the status.
                    result = editContacts.Content.ReadAsStringAsync().Result;
                }).Unwrap().Wait();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Function to Get all Contacts From Office 365
        /// </summary>
        /// <returns>List of Customers</returns>
        public async Task<List<QlmCustomerInfo>> GetAllContacts()
        {
            string content = "";

            List<QlmCustomerInfo> list = new List<QlmCustomerInfo>();

            try
            {
                ///Getting the Access Token
                Task.Run(() => GetAccessToken()).ContinueWith((t1) =>
               {
                    _httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + _authResult.AccessToken);
                    // Any non-empty value enters the loop. It is set to empty once a page arrives
                    // without @odata.nextLink.
                    string getNext = "1";
                    string query = Properties.Settings.Default.graphUrl + "/v1.0/me/contacts";
                    Contacts mycontacts = new Contacts();
                    while (getNext != "")
                    {
                        var getContacts = _httpClient.GetAsync(query).Result;
                        if (getContacts.ReasonPhrase == "Unauthorized")
                        {
                            MessageBox.Show("Unauthorized Access !", "Unauthorized", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // Returning ends the paging. The list keeps whatever earlier pages
                            // added.
                            return;
                        }

                        content = getContacts.Content.ReadAsStringAsync().Result;
                        // Graph splits large results into pages, and @odata.nextLink holds the
                        // full URL of the next page, which replaces the query. Example: 25
                        // contacts at 10 per page take three passes, and the third has no
                        // nextLink.
                        var next = Newtonsoft.Json.Linq.JObject.Parse(content)["@odata.nextLink"];
                        if (next != null)
                        {
                            query = next.ToString();
                        }
                        else
                        {
                            getNext = "";
                        }
                        // Parses the same body a second time, now into the typed model.
                        mycontacts = JsonConvert.DeserializeObject<Contacts>(getContacts.Content.ReadAsStringAsync().Result);

                        // A page without a value array ends the whole listing and keeps the
                        // contacts already added.
                        if (mycontacts.value == null)
                            return;
                        foreach (var contact in mycontacts.value)
                        {
                            // Reverses the export mapping. It takes the first email address only,
                            // takes city, zip, state and country from the business address, and
                            // uses the home street as Address2. Example: businessPhones [A, B]
                            // gives Phone A and Fax B; [A] gives Phone A and an empty Fax; three
                            // entries also leave Fax empty.
                            list.Add(new QlmCustomerInfo
                            {
                                FullName = contact.givenName,
                                Email = (contact.emailAddresses.Count <= 0) ? "" : contact.emailAddresses[0].address.ToString(),
                                Mobile = (contact.mobilePhone == null) ? string.Empty : string.Join(",", contact.mobilePhone),
                                Company = (contact.companyName == null) ? "" : contact.companyName.ToString(),
                                Notes = contact.personalNotes,
                                City = contact.businessAddress.city,
                                Zip = contact.businessAddress.postalCode,
                                Country = contact.businessAddress.countryOrRegion,
                                State = contact.businessAddress.state,
                                Address1 = contact.businessAddress.street,
                                Address2 = contact.homeAddress.street,
                                Phone = (contact.businessPhones.Count <= 0) ? "" : contact.businessPhones[0],
                                Fax = (contact.businessPhones.Count == 2) ? contact.businessPhones[1] : ""
                            });

                        }
                     }
               }).Wait();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        // Returns only after the Wait above, so the caller gets every contact collected, or those
        // gathered before an early stop.
        return list;
        }
    }
}
