/*
 * Declares a class with only a parameterless constructor and no other members, so an instance
 * holds no state and offers no operations; creating one touches neither the database nor any
 * settings.
 */
using QlmLicenseLib;
using QlmServerHelper;
using CalneLio;
using CalneLio.DbInfoDsTableAdapters;
using CalneLio.ExtensionsDsTableAdapters;
using CalneLio.LicenseSettingsTemplatesDsTableAdapters;
using CalneLio.MessagesDsTableAdapters;
using CalneLio.OrganizationsDsTableAdapters;
using CalneLio.RelProductVariantsDsTableAdapters;
using CalneLio.RelUserMacMapDsTableAdapters;
using CalneLio.ServerPropertiesDsTableAdapters;
using CalneLio.UsersDsTableAdapters;
using QlmServerUtils;
using System.Data.OleDb;
using System.Security.Cryptography;
using System.ServiceModel;
using SOAP.Model;

namespace QlmWebService
{
    public class QlmSoapWebService
    {
        public QlmSoapWebService()
        {
        }
    }
}
