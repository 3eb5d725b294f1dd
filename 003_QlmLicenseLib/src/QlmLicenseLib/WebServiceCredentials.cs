using System;
using System.Runtime.InteropServices;

#nullable disable

namespace QlmLicenseLib
{
  /// <summary>
  /// COM-visible class, so the ProgId and Guid identify it to COM clients and must stay stable once
  /// registered.
  /// </summary>
  [ProgId("Bratelor.WebServiceCredentials")]
  [Guid("C3A48E00-A743-44A3-A78B-B972EA40CC2D")]
  [ComVisible(true)]
  public class WebServiceCredentials : IWebServiceCredentials
  {
    string user;
    string password;
    string domain;
    /// <summary>
    /// New credentials default to forms sign-in until Authentication is set.
    /// </summary>
    EWebAuthentication authenticationType = EWebAuthentication.EForms;

    public WebServiceCredentials() { }

    /// <summary>
    /// Copy constructor; a null source leaves the default state, with empty fields and forms
    /// authentication.
    /// </summary>
    public WebServiceCredentials(WebServiceCredentials src)
    {
      if (src != null)
      {
        // Fields are read directly, so values set on the source through its properties carry over
        // as they are.
        user = src.user;
        password = src.password;
        domain = src.domain;
        authenticationType = src.authenticationType;
      }
    }

    public string User
    {
      set
      {
        user = value;
      }
      get
      {
        return user;
      }
    }

    //
    // Summary:
    //     Gets or sets the password associated with the credentials.
    //
    // Returns:
    //     The password associated with the credentials.
    public string Password
    {
      set
      {
        password = value;
      }
      get
      {
        return password;
      }
    }

    // Summary:
    //     Gets or sets the domain associated with these credentials.
    //
    // Returns:
    //     The domain associated with these credentials.
    public string Domain
    {
      set
      {
        domain = value;
      }
      get
      {
        return domain;
      }
    }

    // Summary:
    //     Gets or sets the authentication type associated with the credentials.
    //
    // Returns:
    //     The authentication type associated with the credentials.
    public EWebAuthentication Authentication
    {
      set
      {
        authenticationType = value;
      }
      get
      {
        return authenticationType;
      }
    }

  }
}
