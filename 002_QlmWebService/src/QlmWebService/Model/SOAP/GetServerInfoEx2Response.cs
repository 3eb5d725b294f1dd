/*
 * Standalone class with no base type that holds version strings for the database, product and web
 * service, server and portal license key strings, and two update timestamps. Each property is a
 * plain get/set over its own private field, with no validation or conversion. The five strings
 * default to null and the two DateTime values default to DateTime.MinValue when never assigned.
 */
using System;

namespace QlmWebService.Model.SOAP
{
  public class GetServerInfoEx2Response
  {
    private string _dbVersion;

    private string _productVersion;

    /// <summary>
    /// This is a value type, so an unset date is DateTime.MinValue rather than null.
    /// </summary>
    private DateTime _dateLastProductUpdate;

    private DateTime _dateLastAffiliatesUpdate;

    private string _serverLicenseKey;

    private string _portalLicenseKey;

    private string _webServiceVersion;

    public string dbVersion
    {
      get
      {
        return _dbVersion;
      }
      set
      {
        _dbVersion = value;
      }
    }

    public string productVersion
    {
      get
      {
        return _productVersion;
      }
      set
      {
        _productVersion = value;
      }
    }

    public DateTime dateLastProductUpdate
    {
      get
      {
        return _dateLastProductUpdate;
      }
      set
      {
        _dateLastProductUpdate = value;
      }
    }

    public DateTime dateLastAffiliatesUpdate
    {
      get
      {
        return _dateLastAffiliatesUpdate;
      }
      set
      {
        _dateLastAffiliatesUpdate = value;
      }
    }

    public string serverLicenseKey
    {
      get
      {
        return _serverLicenseKey;
      }
      set
      {
        _serverLicenseKey = value;
      }
    }

    public string portalLicenseKey
    {
      get
      {
        return _portalLicenseKey;
      }
      set
      {
        _portalLicenseKey = value;
      }
    }

    public string webServiceVersion
    {
      get
      {
        return _webServiceVersion;
      }
      set
      {
        _webServiceVersion = value;
      }
    }
  }
}
