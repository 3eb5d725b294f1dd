/*
 * Algorithm choices numbered implicitly from 0, so the default value is Aes, not None.
 */
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;

namespace QlmLicenseLib;

[ComVisible(true)]
[Guid("819199E7-239A-4AD1-8FFF-14191846C2EC")]
public enum QlmEncryptionAlgorigthm
{
  Aes,
  None,
  Unknown,
  RSA,
  DES
}
