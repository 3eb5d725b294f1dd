using System;
using System.IO;
using System.Linq;

namespace QlmLicenseServer
{
	public partial class QlmLicenseService
    {
		/// <summary>
		/// Fills every out value from the request, either from a single dot-separated FIELDS value
		/// or from separate query and form fields. Callers must check productID, majorVersion and
		/// minorVersion for -1: a failure here is only logged, never thrown, and quantity keeps the
		/// value the caller passed in.
		/// </summary>
		static void ParseLicenseRequest(QlmServerHelper.QlmContext context, ref int productID,
			ref int majorVersion, ref int minorVersion, ref int[] features, ref bool useMultipleActivationsKey,
			ref string qlmVersion, ref string vendor, ref string userData1, ref string affiliateID, ref int quantity,
			ref bool floating, ref int numberOfActivationsPerKey)
		{
			string QueryStringParams = null;
            try
            {
				Microsoft.AspNetCore.Http.HttpContext currentContext = context.HttpContext;

                // Defaults are set before any parsing so that a failure part way through still
                // leaves known values behind.
                useMultipleActivationsKey = true;
				productID = -1;
				majorVersion = -1;
				minorVersion = -1;
                vendor = string.Empty;
                qlmVersion = QlmRestService.QlmLicenseServiceRest.GetServerQlmVersion(context);
                features = null; // this is specified as null in order to differentiate between features, and no-features.
                userData1 = string.Empty;
                affiliateID = string.Empty;
                floating = false;
				numberOfActivationsPerKey = 1;

                // First get as query string
                QueryStringParams = QlmRestService.QlmLicenseServiceRest.RequestQueryString(currentContext.Request, "FIELDS");

                // Values from FIELDS take priority. The separate fields below are read only if
                // FIELDS gave no product_id.
                if (!string.IsNullOrEmpty(QueryStringParams))
                {
                    useMultipleActivationsKey = true;
                    productID = -1;
                    majorVersion = -1;
                    minorVersion = -1;
                    // On the FIELDS path the vendor starts as the default commerce provider.
                    // numberOfActivationsPerKey stays 1 on this path, because FIELDS has no entry
                    // for it.
                    vendor = QlmRestService.QlmLicenseServiceRest.GetDefaultCommerceProvider(context);
                    qlmVersion = QlmRestService.QlmLicenseServiceRest.GetServerQlmVersion(context);
                    features = null;
                    userData1 = string.Empty;
                    affiliateID = string.Empty;

                    ParseQueryString(QueryStringParams,
                        ref productID, ref majorVersion, ref minorVersion, ref vendor, ref qlmVersion, ref features,
                        ref userData1, ref affiliateID, ref useMultipleActivationsKey,
                        ref quantity, ref floating);
                }

				// ReadLicenseRequestFields throws when product_id or either version is missing.
				// That exception ends up in the catch below, not with the caller.
				if (productID == -1)
					ReadLicenseRequestFields(context, ref productID,
						ref majorVersion, ref minorVersion, ref vendor, ref qlmVersion, ref features,
						ref userData1, ref affiliateID, ref useMultipleActivationsKey, ref quantity,
						ref floating, ref numberOfActivationsPerKey);

                //if there are still some parameters that were not specified, exit now
				if (productID == -1)
				{
					throw new Exception(StringTable.GetResourceString(484046));
				}
				if (majorVersion == -1)
				{
					throw new Exception(StringTable.GetResourceString(484020));
				}
                if (minorVersion == -1)
				{
					throw new Exception(StringTable.GetResourceString(483991));
				}

			}
			catch(Exception ex)
			{
				// This is logged at Verbose level only, and the exception is not rethrown.
				LogEvent(context, StringTable.GetResourceString(483706),
					KeyEvents.QlmXecLicenseServer, QlmLicenseLib.QlmEventType.Verbose,
					StringTable.GetResourceString(483688), string.Empty, QlmServerHelper.QlmContext.GetExceptionDescription(ex));
			}
        }
		static void SanitizeResponse(ref string response)
		{	
            response = string.Concat(response, StringTable.GetResourceString(483667));
            response = string.Concat(response, StringTable.GetResourceString(483628));
        }
        static void SanitizeResponseHeader(ref string response)
		{
			response = string.Concat(response, StringTable.GetResourceString(483606));
		}
		/// <summary>
		/// Writes the reply only while a current HTTP context exists. Any error while writing is
		/// dropped so that error reporting never throws.
		/// </summary>
		static void WriteErrorResponse(QlmServerHelper.QlmContext context, string strError)
		{
			try
			{
				string message = string.Format(StringTable.GetResourceString(483839), strError);
				if (QlmServerHelper.QlmContext.GetCurrentContext(context) != null)
					QlmRestService.QlmLicenseServiceRest.HttpContextWrite(context.HttpContext, message);
			}
			catch
			{
			}
		}
		static void WriteExceptionResponse(QlmServerHelper.QlmContext context, Exception ex, string strError)
		{
			try
			{
				string message = string.Format(StringTable.GetResourceString(483820), strError, QlmServerHelper.QlmContext.GetExceptionDescription(ex));
				if (QlmServerHelper.QlmContext.GetCurrentContext(context) != null)
					QlmRestService.QlmLicenseServiceRest.HttpContextWrite(context.HttpContext, message);
			}
			catch
			{
			}
		}
		/// <summary>
		/// The failure response is set first, so every path that does not match, including an
		/// exception, returns it together with false.
		/// </summary>
		static bool ValidateCredentials(string strUser, string strPwd, ref string strResponse)
		{
			bool bSuccess = false;
			strResponse = StringTable.GetResourceString(483787);
			try
			{
                // string.Equals is an ordinal, case-sensitive comparison, so both the user and the
                // password must match exactly.
                if (string.Equals(strUser, StringTable.GetResourceString(483750)) && string.Equals(strPwd, StringTable.GetResourceString(483741)))
				{
					strResponse = string.Empty;
					bSuccess = true;
				}
			}
			catch
			{//if an error happens, return false
			}
			QlmRestService.QlmLicenseServiceRest.ReportInfo("QlmLicenseService.ValidateSecretCredentials");
			return bSuccess;
		}
		/// <summary>
		/// Throws if the product file is missing or the product/version is not in it. If the file
		/// exists but Load returns false, an empty key is returned and nothing is thrown.
		/// </summary>
		static string GetProductEncryptionKey(QlmServerHelper.QlmContext context, int nProductID, int majorVersion, int minorVersion)
		{
            string EncryptionKey = string.Empty;

            string fileName = Path.Combine(QlmServerUtils.QlmProviderCreator.GetVirtualDirectoryFolder(), StringTable.GetResourceString(483451));

			if (File.Exists(fileName))
			{
				QlmServerUtils.QlmProductMgr productManager = new QlmServerUtils.QlmProductMgr();
				
				if (productManager.Load(fileName))
				{
					QlmServerUtils.QlmProduct product = productManager.FindProduct(nProductID, majorVersion, minorVersion);

					if (product != null)
						EncryptionKey = product.EncryptionKey;
					else
					{
                        string errMessage = string.Format(StringTable.GetResourceString(483438), nProductID, majorVersion, minorVersion);
						throw new Exception(errMessage);
					}
				}
			}
			else
			{
                string errMessage = string.Format(StringTable.GetResourceString(483387), fileName);
                LogEvent(context, StringTable.GetResourceString(483363), KeyEvents.ErrorReadingApplicationSettings,
					QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(483345), string.Empty, errMessage);
				throw new Exception(errMessage);
			}

			return EncryptionKey;
		}
		/// <summary>
		/// Expects pairs such as "product_id=5.major_version=1.minor_version=0". Because '.'
		/// separates the pairs, a value cannot contain a dot. Names are matched case-sensitively,
		/// and unknown names are ignored.
		/// </summary>
		static void ParseQueryString(string queryString, ref int productID,
			ref int majorVersion, ref int minorVersion, ref string vendor,
			ref string qlmVersion, ref int[] features, 
			ref string userData, ref string affiliateID, 
			ref bool multipleActivationsKey, ref int quantity, ref bool floating)
        {
			// A pair with no value after '=' makes paramValue[1] throw. The empty catch then stops
			// the loop, so later pairs keep the values they had before the call.
			try
			{
				//create a temp array to hold the result set as name-value pairs
				string[] tempArray = new string[]{"="};
				//split the real query string by "." so we could get name-value pairs
				string[] splitArray = queryString.Split(new char[]{'.'}, StringSplitOptions.RemoveEmptyEntries);
				string[] paramValue;

				foreach (string strCurrent in splitArray)
				{
					//split the name-value pair by "=", so that we have two dimensional array with
					//param(0) is name & param(1) is value
					paramValue = strCurrent.Split(tempArray, StringSplitOptions.RemoveEmptyEntries);

					if (string.Equals(paramValue[0], "product_id"))
						productID = Utilities.ToInt(paramValue[1]);
					else if (string.Equals(paramValue[0], "major_version"))
						majorVersion = Utilities.ToInt(paramValue[1]);
					else if (string.Equals(paramValue[0], "minor_version"))
						minorVersion = Utilities.ToInt(paramValue[1]);
					else if (string.Equals(paramValue[0], "vendor"))
						vendor = paramValue[1];
					else if (string.Equals(paramValue[0], "qlm_version"))
						qlmVersion = paramValue[1];
					else if (string.Equals(paramValue[0], "features"))
					{
						string strFeatures = paramValue[1];

                        // An empty features value leaves features as it was, so "no features"
                        // stays distinct from an empty feature list.
                        if (!string.IsNullOrEmpty(strFeatures))
							features = QlmServerUtils.QlmProduct.GetSelectedFeatures(strFeatures);
					}
					else if (string.Equals(paramValue[0], "user_data_1"))
					{
						userData = paramValue[1];
					}
					else if (string.Equals(paramValue[0], "affiliate_id"))
					{
						affiliateID = paramValue[1];
					}
					else if (string.Equals(paramValue[0], "multiple_activations_key"))
					{
                            multipleActivationsKey = QlmServerUtils.QlmProduct.StringToBool(paramValue[1]);
					}
					else if (string.Equals(paramValue[0], "quantity"))
					{
						quantity = Utilities.ToInt(paramValue[1]);
					}
					else if (string.Equals(paramValue[0], "floating"))
					{
						floating = QlmServerUtils.QlmProduct.StringToBool(paramValue[1]);
					}
				} // next strCurrent
            }
			catch
            {
            }
        }
		/// <summary>
		/// product_id, major_version and minor_version are read only from the query string, and
		/// each throws if it is missing. features, user_data_1 and affiliate_id also fall back to
		/// the form.
		/// </summary>
		static void ReadLicenseRequestFields(QlmServerHelper.QlmContext context,
			ref int productID, ref int majorVersion, ref int minorVersion,
			ref string vendor, ref string qlmVersion, ref int[] features,
			ref string userData1, ref string affiliateID, ref bool useMultipleActivationsKey, ref int quantity,
			ref bool floating, ref int numberOfActivationsPerKey)
		{
			Microsoft.AspNetCore.Http.HttpContext currentContext = QlmServerHelper.QlmContext.GetCurrentContext(context);

			qlmVersion = QlmRestService.QlmLicenseServiceRest.RequestQueryString(currentContext.Request, StringTable.GetResourceString(483537));

			string strFeatures = QlmRestService.QlmLicenseServiceRest.RequestQueryString(currentContext.Request, "features");

			if (string.IsNullOrEmpty(strFeatures))
				strFeatures = QlmRestService.QlmLicenseServiceRest.RequestForm(currentContext.Request, "features");

            if (!string.IsNullOrEmpty(strFeatures))
				features = QlmServerUtils.QlmProduct.GetSelectedFeatures(strFeatures);

            //other optional parameters
			userData1 = QlmRestService.QlmLicenseServiceRest.RequestQueryString(currentContext.Request, "user_data_1");
			if (string.IsNullOrEmpty(userData1))
				userData1 = QlmRestService.QlmLicenseServiceRest.RequestForm(currentContext.Request, "user_data_1");
 
			affiliateID = QlmRestService.QlmLicenseServiceRest.RequestQueryString(currentContext.Request, "affiliate_id");
			if (string.IsNullOrEmpty(affiliateID))
				affiliateID = QlmRestService.QlmLicenseServiceRest.RequestForm(currentContext.Request, "affiliate_id");

			// The vendor is tried in this order: vendor, then commerce_provider, then the default
			// commerce provider. It is never left empty by this step unless the default itself is
			// empty.
			vendor = QlmRestService.QlmLicenseServiceRest.RequestQueryString(currentContext.Request, "vendor");
			if (string.IsNullOrEmpty(vendor))
			{
				vendor = QlmRestService.QlmLicenseServiceRest.RequestQueryString(currentContext.Request, "commerce_provider");
				if (string.IsNullOrEmpty(vendor))
					vendor = QlmRestService.QlmLicenseServiceRest.GetDefaultCommerceProvider(context);
			}

			string s = QlmRestService.QlmLicenseServiceRest.RequestQueryString(currentContext.Request, "product_id");
			if (string.IsNullOrEmpty(s))
				throw new Exception(StringTable.GetResourceString(483465));
			productID = Utilities.ToInt(s);

			s = QlmRestService.QlmLicenseServiceRest.RequestQueryString(currentContext.Request, "major_version");
			if (string.IsNullOrEmpty(s))
				throw new Exception(StringTable.GetResourceString(485215));
			majorVersion = Utilities.ToInt(s);

			s = QlmRestService.QlmLicenseServiceRest.RequestQueryString(currentContext.Request, "minor_version");
			if(string.IsNullOrEmpty(s))
				throw new Exception(StringTable.GetResourceString(485170));
            minorVersion = Utilities.ToInt(s);

			// Defaults to true when neither the named key nor the alternate key is supplied.
			useMultipleActivationsKey = true;
			s = QlmRestService.QlmLicenseServiceRest.RequestQueryString(currentContext.Request, "multiple_activations_key");
			if(string.IsNullOrEmpty(s))
				s = QlmRestService.QlmLicenseServiceRest.RequestQueryString(currentContext.Request, StringTable.GetResourceString(485368));

			if(!string.IsNullOrEmpty(s))
            {
				try
				{
					useMultipleActivationsKey = QlmServerUtils.QlmProduct.StringToBool(s);
				}
				catch 
				{
					// This runs only when StringToBool throws. In that case the exact string "yes"
					// gives false and any other value gives true.
					if (string.Equals(s, "yes"))
						useMultipleActivationsKey = false;
					else
						useMultipleActivationsKey = true;
				}
			}

			string quantityString = QlmRestService.QlmLicenseServiceRest.RequestQueryString(currentContext.Request, "quantity");
			if(!string.IsNullOrEmpty(quantityString))
            {
				// An unparsable quantity is ignored, and the value passed in is kept.
				try
				{
					quantity = Utilities.ToInt(quantityString);
				}
				catch 
				{
				}
            }

			// number_of_licenses is added only when a positive quantity is already set. For
			// example, quantity=2 and number_of_licenses=3 give 5, while quantity=0 stays 0.
			if (quantity > 0)
			{
                int numberOfLicenses = 0;
				string numberOfLicensesString = QlmRestService.QlmLicenseServiceRest.RequestQueryString(currentContext.Request, "number_of_licenses");

                if (string.IsNullOrEmpty(numberOfLicensesString) == false)
					numberOfLicenses = Utilities.ToInt(numberOfLicensesString);

				quantity += numberOfLicenses;
			}

			// floating is reset here, so a value from an earlier step does not carry over when the
			// field is absent.
			floating = false;
			string floatingString = QlmRestService.QlmLicenseServiceRest.RequestQueryString(currentContext.Request, "floating");

            if (string.IsNullOrEmpty(floatingString) == false)
            {
                floating = QlmServerUtils.QlmProduct.StringToBool(floatingString);
            }

			// On this path the default is 0, not the 1 set by ParseLicenseRequest.
			numberOfActivationsPerKey = 0;
			string numberOfActivationsPerKeyString = QlmRestService.QlmLicenseServiceRest.RequestQueryString(currentContext.Request, "number_of_activations_per_key");
			if(!string.IsNullOrEmpty(numberOfActivationsPerKeyString))
				numberOfActivationsPerKey = Utilities.ToInt(numberOfActivationsPerKeyString);
		}

        /// <summary>
        /// When affiliateID is set, validates activationKey and removes that key's number of
        /// licenses from the affiliate. Errors are logged and written through isRequest, never
        /// thrown.
        /// </summary>
        static bool ReleaseAffiliateLicense(QlmServerHelper.QlmContext context, string affiliateID, int productID, int majorVersion, int minorVersion, string activationKey, QlmAspService.ELicenseModel licenseModel, Brilanor.IsResult isRequest)
		{
            bool ret = false;
            try
            {
                if (!string.IsNullOrEmpty(affiliateID))
                {
					string s = context.ConnectionString;

					string startMessage = string.Format(StringTable.GetResourceString(484970));
					LogEvent(context, StringTable.GetResourceString(485262), KeyEvents.CancelAndReplaceAffiliate,
						QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(484988), "", startMessage);

					QlmServerUtils.QlmUserGroupMgr customerMgr = new QlmServerUtils.QlmUserGroupMgr(context);

					if (customerMgr != null)
					{
						QlmServerUtils.QlmUserGroup customer = customerMgr.DbFindAffiliate(affiliateID);
						if (customer != null)
						{
							string qlmLicenseText = string.Empty;							

							string encryptionKey = string.Empty;
							DateTime serverDate = DateTime.Now;

							// qlmLicenseText is empty here, so only the product and version select
							// the keys.
							QlmServerUtils.QlmKeysManager keysMgr = QlmRestService.QlmLicenseServiceRest.GetEK(context, productID, majorVersion, minorVersion, qlmLicenseText, ref encryptionKey, ref serverDate);
							QlmLicenseLib.QlmLicense license = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

							license.EnableMultibyte = QlmWebService.Properties.Settings.Default.enableMultiByte;
							license.DefineProduct(productID, encryptionKey, majorVersion, minorVersion, keysMgr.EncryptionKey, string.Empty);
							
							// The private and public keys are copied only when a private key
							// exists.
							if(!string.IsNullOrEmpty(keysMgr.EccKey.Prk))
							{
								license.PrivateKey = keysMgr.EccKey.Prk;
								license.PublicKey = keysMgr.EccKey.Puk;
							}

							string qlmErrorNumber = string.Empty;
							bool bIsTimeBasedKeyStatusException;
							QlmRestService.QlmLicenseServiceRest.ValidateLicense(context, license, keysMgr, activationKey, 
								string.Empty, false, DateTime.MinValue, out bIsTimeBasedKeyStatusException, ref qlmErrorNumber);

							MelleVio.ELicenseStatus status = license.GetStatus();
								
							// Licenses are removed only when the validated key carries a positive
							// count. Otherwise the call only logs.
							if (license.NumberOfLicenses > 0)
							{
								string description = string.Format("cancel and replace(affiliate_id={0},number_of_licenses={1})", affiliateID, license.NumberOfLicenses);
								LogEvent(context, StringTable.GetResourceString(485262), KeyEvents.UpdatingAffiliateInternal,
									QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(484988), "", description);

								// A commuter model becomes the cancel-and-replace exception model
								// only when validation reported a time-based key status exception.
								if (licenseModel == QlmAspService.ELicenseModel.lmFloatingLicensesCommuter)
									licenseModel = bIsTimeBasedKeyStatusException ? QlmAspService.ELicenseModel.lmFloatingLicensesCommuterCancelAndReplaceException : QlmAspService.ELicenseModel.lmFloatingLicensesCommuter;

								lock (QlmRestService.QlmLicenseServiceRest.lockIssuedKeys) // the lock: the count is read, then written
									customer.DeleteLicense(license.NumberOfLicenses, licenseModel);
							}
							else
							{
								string description = string.Format("cancel and replace(The provided license key, {0}, does not include licenses)", activationKey);
								LogEvent(context, StringTable.GetResourceString(485262), KeyEvents.ActivationProblemNoLicenses,
									QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(484988), "", description);										
							}
						}
						else
						{
							string description = string.Format("cancel and replace(The Affiliate {0}, could not be resolved.)", affiliateID);
							LogEvent(context, StringTable.GetResourceString(485262), KeyEvents.ActivationProblemAffiliateError,
								QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(484988), "", description);
						}
					}
				}
            }
            catch (Exception ex)
			{
                LogEvent(context, StringTable.GetResourceString(485262), KeyEvents.ActivationProblemAffiliateErrorEx,
					QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(484988), string.Empty, QlmServerHelper.QlmContext.GetExceptionDescription(ex));
				// The error reply is written in addition to the log entry.
				isRequest.WriteError(ex, string.Format(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(485086)), affiliateID), 
					(int)KeyEvents.ActivationProblemUpdateAffiliateError);
			}
            return ret;
        }
	}
}
