/*
 * Standalone class with no base that holds database and product version strings and two DateTime
 * update stamps, for the last product and affiliates updates. Properties pass straight through to
 * their private fields; strings default to null and dates default to DateTime.MinValue.
 */
using System;

namespace QlmWebService.Model.SOAP
{
  public class GetServerInfoExResponse
  {
    private string _dbVersion;

    private string _productVersion;

    private DateTime _dateLastProductUpdate;

    private DateTime _dateLastAffiliatesUpdate;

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
  }
}
