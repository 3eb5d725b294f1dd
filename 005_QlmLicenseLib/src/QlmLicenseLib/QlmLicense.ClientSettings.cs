/*
 * Exposes the license object's client and key settings as properties. Most of them store nothing
 * in this class and pass each read and write to static helpers that act on the shared wsUtils or
 * netLicenseMgr instances. EnableMultibyte is the exception, kept only in a field here, while
 * BackwardCompatible both keeps a local copy and forwards its value.
 */
using System;
using System.Net.NetworkInformation;
using System.Reflection.Emit;
using System.Security.Cryptography.X509Certificates;
using System.Security.Policy;
using System.Timers;
using System.Xml.XPath;
using System.Security;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using MelleVio;

namespace QlmLicenseLib
{
  public partial class QlmLicense : IQlmLicense, IDisposable
  {
    public bool EnableMultibyte { get => enableMultibyte; set => enableMultibyte = value; }
    public bool EnableClientLanguageDetection { get => ClientLanguageDetectionReader.xps(wsUtils); set => MultibyteSettingWriter.xpu(wsUtils, value); }

    public string CultureName { get => CultureNameReader.xpw(wsUtils); set => CultureNameWriter.xpy(wsUtils, value); }

    public string ClientIpAddress { get => ClientIpAddressReader.xqa(wsUtils); set => ClientIpAddressWriter.xqc(wsUtils, value); }
    /// <summary>
    /// The key properties read and write through netLicenseMgr, so their values live in that
    /// manager rather than in this class.
    /// </summary>
    public string PrivateKey { [SecuritySafeCritical] get => PrivateKeyReader.mak(netLicenseMgr); [SecuritySafeCritical] set => PrivateKeyWriter.xqe(netLicenseMgr, value); }
    public string PublicKey { [SecuritySafeCritical] get => PublicKeyReader.mce(netLicenseMgr); [SecuritySafeCritical] set => PublicKeyWriter.xqg(netLicenseMgr, value); }
    public bool BackwardCompatible
    {
      // Reads from netLicenseMgr rather than the backwardCompatible field, so it reflects the
      // manager's value.
      [SecuritySafeCritical] get => BackwardCompatibleReader.xqi(netLicenseMgr);
      [SecuritySafeCritical] set
      {
        // Keeps a local copy in backwardCompatible before forwarding, though the getter never
        // reads that copy.
        backwardCompatible = value;
        BackwardCompatibleWriter.xqk(netLicenseMgr, value);
      }
    }
    public bool AllowGenericKeys { [SecuritySafeCritical] get => AllowGenericKeysReader.xqm(netLicenseMgr); [SecuritySafeCritical] set => AllowGenericKeysWriter.xqo(netLicenseMgr, value); }
  }
}
