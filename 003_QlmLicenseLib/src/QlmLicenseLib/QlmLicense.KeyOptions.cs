/*
 * Adds settings properties and calls that request license or activation keys from a remote
 * service. Every create method first resets the session through ServiceSessionReset.Reset. The
 * activation-key methods then configure the service URL and pass the email through
 * ValueEncryptor.Encrypt, using the key from EncryptionKeyProvider2 and the shared
 * encryptionEncoding. When ServiceAvailabilityChecker.Check returns true, a Holder delegate is
 * invoked with the endpoint from ServiceEndpointResolver.Resolve. Otherwise a QlmService client is
 * built and the response field of the wrapped result is read. In the activation-key methods, a
 * WebException caught in the guarded span becomes the response text through
 * WebExceptionHandler.Handle.
 */
using System;
using System.Net;
using System.Windows.Forms;
using System.IO;
using System.Management;
using QlmLicenseLib.Classic;
using QlmLicenseLib.Soap;
using QlmLicenseLib.Serials;
using QlmLicenseLib.QlmWebService;
using QlmLicenseLib.QlmWebService2;
using QlmLicenseLib.Json;
using QlmLicenseLib.Json.QlmWebService;
using QlmLicenseLib.Http.QlmWebService;
using QlmLicenseLib.Crypto;
using QlmLicenseLib.Helper;




namespace QlmLicenseLib
{
	#region QlmLicense class
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		#region Public properties

		/// <summary>
		/// The backing field is passed to ServiceClientFactory.Create in each client-based branch,
		/// so a change affects only calls made after it.
		/// </summary>
		public bool EnableSoapExtension
		{
			get 
			{ 
				return enableSoapExtension;
			}
			set 
			{ 
				enableSoapExtension = value;
			}
		}
		
		public bool LoadDllFromMemory
		{
			get
			{
				return false;
			}
			set
			{
			}
		}
		
		
		public bool RegistrationFreeAssembly
		{
			get 
			{ 
				return false;
			}
			set 
			{ 
			}
		}
		
		public bool FavorLoadDllFromMemory
		{
			get
			{
				return false;
			}
			set
			{
			}
		}
		
		
		public bool EnableFastPing
		{
			get 
			{ 
				return enableFastPing;
			}
			set 
			{ 
				enableFastPing = value;
			}
		}

		public System.DateTime SimulatedDateTime
		{
			get 
			{ 
				return netLicenseMgr.SimulatedDateTime;
			}
			set 
			{ 
				// Any value other than DateTime.MinValue first reconfigures the service URL with
				// an empty string; MinValue skips that step. The value is then stored on
				// netLicenseMgr, and the getter reads it back from there.
				if(value != System.DateTime.MinValue)
				{
				    ServiceUrlConfigurator.Configure(this, string.Empty);
				}
				netLicenseMgr.SimulatedDateTime = value;
			}
		}
		
		#endregion


		/// <summary>
		/// create floating license key by calling web service
		/// </summary>
		public void CreateFloatingLicenseKey(string webServiceUrl, string email, string features, int numSeats, string qlmVersion, string userData1, DateTime expiryDate, int expiryDuration, out string results)	
		{			
			// Resets the session and passes the URL to Holder320 before the key request, so the
			// request starts from fresh state.
			ServiceSessionReset.Reset(this);
			Holder320.Invoke(this, webServiceUrl);
			// Constants 1, 0 and true, two empty strings and two falses fill fixed argument slots
			// next to the caller's values. Unlike the activation-key methods, this method catches
			// no exception, so any failure reaches the caller.
			Holder321.Invoke(this, webServiceUrl, email, features, 1, numSeats, 0, true, qlmVersion, string.Empty, userData1, string.Empty, expiryDate, expiryDuration, false, false, out results);			
		}

		public void CreateActivationKeyEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, out string response)	
		{
			// The out parameter starts empty, so it stays empty if neither branch assigns it.
			response = string.Empty;
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			// The encryption runs before the try block, so a WebException thrown by it or by the
			// availability check is not caught here.
			string encryptedISDNText = ValueEncryptor.Encrypt(wsUtils, email, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
			// A true result sends the request through Holder325 with the resolved endpoint instead
			// of building a client.
			if(ServiceAvailabilityChecker.Check(this, webServiceUrl))
			{  
				response = Holder325.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedISDNText, Holder322.Invoke(this), Holder323.Invoke(this), Holder324.Invoke(this), features, numSeats, useMultipleActivationsKey, qlmVersion,  vendor,  userData1,  affiliateID);
			}
			else
			{								
				try
				{  
					// The client is built from the URL, a binding from BindingFactory.Create and
					// the enableSoapExtension flag.
					QlmWebService.QlmService ws = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);  
										
					// Holder326 makes the call on ws with QlmWebServiceUtils.soapExtension, and
					// Holder327 unwraps its result so that the response field becomes the method's
					// output.
					response = Holder327.Invoke(Holder326.Invoke(ws, QlmWebServiceUtils.soapExtension, encryptedISDNText, Holder322.Invoke(this), Holder323.Invoke(this), Holder324.Invoke(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID)).response;
				}
				catch(System.Net.WebException e)
				{				   
					// The handler gets the context from ErrorContextProvider and the URL, and its
					// return value replaces the response.
					response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
				}				
			}
		}
		public void CreateActivationKeyWithExpiryDateEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
		{
			response = string.Empty;
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			// Unlike CreateActivationKeyEx, the try block here also covers the encryption and the
			// availability check, so a WebException from any of them becomes the response text.
			try
			{
				string encryptedISDNText = ValueEncryptor.Encrypt(wsUtils, email, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);  
				if(ServiceAvailabilityChecker.Check(this, webServiceUrl))
				{  
					response = Holder328.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedISDNText, Holder322.Invoke(this), Holder323.Invoke(this), Holder324.Invoke(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate,  expiryDuration);
				}
				else
				{								
					QlmWebService.QlmService ws = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
					
					response = Holder330.Invoke(Holder329.Invoke(ws, QlmWebServiceUtils.soapExtension, encryptedISDNText, Holder322.Invoke(this), Holder323.Invoke(this), Holder324.Invoke(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration)).response;
				}
			}
			catch(System.Net.WebException e)
			{				   
				response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
			}				
		}
		/// <summary>
		/// Follows the same steps as CreateActivationKeyWithExpiryDateEx, but features arrive as
		/// one string instead of an int array and go to Holder331, or to Holder332 and Holder333.
		/// </summary>
		public void CreateActivationKeyWithExpiryDateEx2(string webServiceUrl, string email, string features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
		{
			response = string.Empty;
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			try
			{
				string encryptedISDNText = ValueEncryptor.Encrypt(wsUtils, email, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
				if(ServiceAvailabilityChecker.Check(this, webServiceUrl))
				{  
					response = Holder331.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedISDNText, Holder322.Invoke(this), Holder323.Invoke(this), Holder324.Invoke(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration);
				}
				else
				{								
					QlmWebService.QlmService ws = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
					
					response = Holder333.Invoke(Holder332.Invoke(ws, QlmWebServiceUtils.soapExtension, encryptedISDNText, Holder322.Invoke(this), Holder323.Invoke(this), Holder324.Invoke(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration)).response;
				}
			}
			catch(System.Net.WebException e)
			{				   
				response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
			}				
		}
		/// <summary>
		/// Adds numKeysToCreate, numFloatingSeats, maintenance and genericLicense to the
		/// CreateActivationKeyWithExpiryDateEx2 arguments. Holder334 is used on the available
		/// branch, and Holder335 with Holder336 on the client branch.
		/// </summary>
		public void CreateActivationKeyWithExpiryDateEx3(string webServiceUrl, string email, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, out string response)
		{
			response = string.Empty;
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			try
			{
				string encryptedISDNText = ValueEncryptor.Encrypt(wsUtils, email, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);  
				if(ServiceAvailabilityChecker.Check(this, webServiceUrl))
				{  
					response = Holder334.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedISDNText, Holder322.Invoke(this), Holder323.Invoke(this), Holder324.Invoke(this), features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense);
				}
				else
				{								
					QlmWebService.QlmService ws = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
					
					response = Holder336.Invoke(Holder335.Invoke(ws, QlmWebServiceUtils.soapExtension, encryptedISDNText, Holder322.Invoke(this), Holder323.Invoke(this), Holder324.Invoke(this), features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense)).response;
				}
			}
			catch(System.Net.WebException e)
			{				   
				response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
			}				
		}

	}
	#endregion
}
