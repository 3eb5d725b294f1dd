using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;

namespace QlmLicenseLib
{
	/// <summary>
	/// Contains proxy information.
	/// </summary>
	public class QlmProxyData
	{
		/// <summary>
		/// Constructor. 
		/// </summary>		
		public QlmProxyData()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="useProxy">Set to true to use proxy</param>
		/// <param name="proxyUser">Proxy login username</param>
		/// <param name="proxyDomain">Proxy domain</param>
		/// <param name="proxyPwd">Proxy login password</param>
		/// <param name="useProxyHost">Set to true to use a different proxy host</param>
		/// <param name="proxyHost">The Proxy host name</param>
		/// <param name="proxyPort">The Proxy port</param>
		public QlmProxyData(bool useProxy, string proxyUser, string proxyDomain, string proxyPwd, bool useProxyHost, string proxyHost, string proxyPort)
		{
			UseProxy = useProxy;
			ProxyUser = proxyUser;
			ProxyDomain = proxyDomain;
			ProxyPwd = proxyPwd;
			UseProxyHost = useProxyHost;
			ProxyHost = proxyHost;
			ProxyPort = proxyPort;
		}

		/// <summary>
		/// Set to true to use a proxy when making a connection.
		/// </summary>
		public bool UseProxy
		{
			get { return useProxy; }
			set { useProxy = value; }
		}

		/// <summary>
		/// Proxy login password.
		/// </summary>
		public string ProxyPwd
		{
			get { return proxyPwd; }
			set { proxyPwd = value; }
		}

		/// <summary>
		/// Set to true to use proxy host settings.
		/// </summary>
		public bool UseProxyHost
		{
			get { return useProxyHost; }
			set { useProxyHost = value; }
		}

		/// <summary>
		/// Proxy host. Format: http://proxy
		/// </summary>
		public string ProxyHost
		{
			get { return proxyHost; }
			set { proxyHost = value; }
		}

		/// <summary>
		/// Proxy port. Format: 9090
		/// </summary>
		public string ProxyPort
		{
			get { return proxyPort; }
			set { proxyPort = value; }
		}

		/// <summary>
		/// Proxy login username.
		/// </summary>
		public string ProxyUser
		{
			get { return proxyUser; }
			set { proxyUser = value; }
		}

		/// <summary>
		/// Proxy login domain.
		/// </summary>
		public string ProxyDomain
		{
			get { return proxyDomain; }
			set { proxyDomain = value; }
		}

		private bool useProxy = false;
		private string proxyUser;
		private string proxyDomain;
		private string proxyPwd;
		private bool useProxyHost;
		private string proxyHost;
		private string proxyPort;
		/// <summary>
		/// A shared instance with every setting unset and UseProxy false.
		/// </summary>
		public static QlmProxyData proxyData = new QlmProxyData();
	}

	/// <summary>
	/// A product property and its value.
	/// </summary>
	[ProgId("Bratelor.QlmProductProperty"), Guid("3654F0CF-DA1E-43E1-A8DE-079A4A0DED9C"), ComVisible(true)]
	public class QlmProductProperty : IQlmProductProperty, IComparable<IQlmProductProperty>
	{
		public QlmProductProperty() { }

		/// <summary>
		/// Fields are assigned directly, so both update times stay at DateTime.MinValue.
		/// </summary>
		public QlmProductProperty(string guid, string name, string category, Object val, string type, string help, EProductPropertyEnforce enforce)
		{
			id = guid;
			this.name = name;
			this.category = category;
			propValue = val;
			this.type = type;
			this.help = help;
			this.enforce = enforce;
		}

		/// <summary>
		/// Fields are assigned directly, bypassing the setters, so the source's timestamps are kept
		/// rather than restamped.
		/// </summary>
		public QlmProductProperty(IQlmProductProperty src)
		{
			id = src.ID;
			name = src.Name;
			category = src.Category;
			type = src.Type;
			defaultValue = src.DefaultValue;
			help = src.Help;
			propValue = src.PropValue;
			lastValueUpdate = src.LastValueUpdate;
			expiryDate = src.ExpiryDate;
			lastDefinitionUpdate = src.LastDefinitionUpdate;
			enforce = src.Enforce;
		}

		private string id;
		private string name;
		private string category;
		private string type;
		private Object defaultValue;
		private string help;
		private Object propValue;
		private DateTime expiryDate;
		private EProductPropertyOperation operation;
		private EProductPropertyEnforce enforce;
		private DateTime lastDefinitionUpdate;
		private DateTime lastValueUpdate;
		private bool bSelected = false;
		private bool serializing = false;

		public override string ToString()
		{
			return string.Format("[{0}] {1}", Category, Name);
		}

		#region IComparable Members

		/// <summary>
		/// Ordering is by Name alone, culture-sensitive. Equal names compare as 0, and a null Name
		/// on this instance throws.
		/// </summary>
		public int CompareTo(IQlmProductProperty obj)
		{
			return Name.CompareTo(obj.Name);
		}

		#endregion

		/// <summary>
		/// Writes one IQlmProductProperty element. Category goes under "edd" and name under "edc",
		/// so readers must use those keys.
		/// </summary>
		public void AppendXmlValue(IsXmlArgument arg)
		{
			arg.AddFullElement("IQlmProductProperty");

			try
			{
				arg.AddAttribute("id", id);
				arg.AddAttribute("edd", category);
				arg.AddAttribute("edc", name);
				arg.AddAttribute("enforce", Enforce.ToString());
				arg.AddAttribute("help", help);
				arg.AddAttribute("operation", operation.ToString());
				arg.AddAttribute("propValue", propValue);
				// Invariant culture keeps the text the same on every machine. HH is the 24-hour
				// clock and tt appends AM or PM.
				arg.AddAttribute("expiryDate", expiryDate.ToString("yyyy-MM-dd HH:mm tt", System.Globalization.CultureInfo.InvariantCulture));
				arg.AddAttribute("type", type);
				arg.AddAttribute("lastValueUpdate", LastValueUpdate.ToString("yyyy-MM-dd HH:mm tt", System.Globalization.CultureInfo.InvariantCulture));
				arg.AddAttribute("dv", defaultValue);
				arg.AddAttribute("lastDefUpdate", lastDefinitionUpdate.ToString("yyyy-MM-dd HH:mm tt", System.Globalization.CultureInfo.InvariantCulture));
			}
			catch { }
			finally
			{
				arg.EndFullElement();
			}
		}

		#region Properties

		/// <summary>
		/// Unique ID.
		/// </summary>
		public string ID
		{
			get { return id; }
			set { id = value; UpdateDefinitionTime(); }
		}

		/// <summary>
		/// Name of the property.
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; UpdateDefinitionTime(); }
		}

		/// <summary>
		/// Category of the property.
		/// </summary>
		public string Category
		{
			get { return category; }
			set { category = value; UpdateDefinitionTime(); }
		}

		/// <summary>
		/// Type of the property such as bool, int, string, Username, UserPassword, ServicePack etc.
		/// </summary>
		public string Type
		{
			get { return type; }
			set { type = value; UpdateDefinitionTime(); }
		}

		/// <summary>
		/// The default property value.
		/// </summary>
		public object DefaultValue
		{
			get { return defaultValue; }
			set { defaultValue = value; UpdateDefinitionTime(); }
		}

		/// <summary>
		/// Help text for the property.
		/// </summary>
		public string Help
		{
			get { return help; }
			set { help = value; UpdateDefinitionTime(); }
		}

		/// <summary>
		/// The value of the property. This is set using the LM Server and stored in the cache file
		/// </summary>
		public object PropValue
		{
			get { return propValue; }
			// Value changes (PropValue, ExpiryDate) stamp LastValueUpdate, and the other
			// descriptive setters stamp LastDefinitionUpdate.
			set { propValue = value; UpdateValueTime(); }
		}

		/// <summary>
		/// The last time the definition of the property was updated on the server.
		/// </summary>
		public DateTime LastDefinitionUpdate
		{
			get { return lastDefinitionUpdate; }
			set { lastDefinitionUpdate = value; }
		}

		/// <summary>
		/// The last time the property value was modified on the server.
		/// </summary>
		public DateTime LastValueUpdate
		{
			get { return lastValueUpdate; }
			set { lastValueUpdate = value; }
		}

		/// <summary>
		/// Expiry date will depend on the most recent key loaded.
		/// The server will issue new values for the property when an update key is loaded.
		/// </summary>
		public DateTime ExpiryDate
		{
			get { return expiryDate; }
			set { expiryDate = value; UpdateValueTime(); }
		}

		/// <summary>
		/// Get a value indicating is the property has expired.
		/// </summary>
		public bool Expired
		{
			get
			{
				// DateTime.MinValue, the default for an unset date, means the property never
				// expires.
				if (expiryDate == DateTime.MinValue) return false;
				// A property counts as expired once the days left before expiryDate drop below the
				// looked-up threshold. TotalDays turns negative after the date, so a date 1.5 days
				// ahead gives 1.5 and one 1.5 days past gives -1.5.
				return (expiryDate - DateTime.UtcNow).TotalDays < ValueLookup.GetDouble(2);
			}
		}

		/// <summary>
		/// How are the property values compared ie. PropValue="HardwareLocking" RefValue=1 RefVer=0
		/// the property operation determines how PropValue and RefValue are compared.
		/// </summary>
		public EProductPropertyOperation Operation
		{
			get { return operation; }
			set { operation = value; }
		}

		/// <summary>
		///  How to enforce diff between value loaded and pref server value.
		/// </summary>
		public EProductPropertyEnforce Enforce
		{
			get { return enforce; }
			set { enforce = value; UpdateDefinitionTime(); }
		}

		/// <summary>
		/// Flag indicating if the user wishes to edit the property using the
		/// <see cref="QlmPropertyForm">QlmPropertyForm</see>.
		/// </summary>
		public bool Select
		{
			get { return bSelected; }
			set { bSelected = value; }
		}

		public bool SerializingInProgress
		{
			get { return serializing; }
			set { serializing = value; }
		}

		#endregion

		/// <summary>
		/// While SerializingInProgress is true, setters leave both timestamps as they are, so
		/// values can be assigned without restamping them.
		/// </summary>
		private void UpdateDefinitionTime()
		{
			if (!serializing)
			{
				lastDefinitionUpdate = DateTime.UtcNow;
			}
		}

		private void UpdateValueTime()
		{
			if (!serializing)
			{
				lastValueUpdate = DateTime.UtcNow;
			}
		}

		/// <summary>
		/// Set the property value based on the 'type' property.
		/// </summary>
		/// <param name="val"></param>
		public void SetValue(string val)
		{
			// Type must not be null. The value is written to the field directly, so unlike the
			// PropValue setter this leaves LastValueUpdate unchanged.
			string s = Type.ToLower();
			switch (s)
			{
				case "int32":
					// Convert returns 0 for null, and throws FormatException for text that is not
					// a number or OverflowException beyond Int32 range.
					propValue = Convert.ToInt32(val);
					break;
				case "bool":
					// Null gives false, and text other than "true" or "false" throws
					// FormatException.
					propValue = Convert.ToBoolean(val);
					break;
				case "string":
					propValue = val;
					break;
				case "version":
					propValue = val;
					break;
				default:
					// This looked-up type name is parsed as bool as well.
					if (s == StringLookup.GetString(140767))
					{
						propValue = Convert.ToBoolean(val);
					}
					else
					{
						// Unknown types keep the raw string.
						propValue = val;
					}
					break;
			}
		}

	}

	/// <summary>
	/// Signs and verifies XML fragments with an RSA key.
	/// </summary>
	internal class RsaXmlCrypt : IDisposable
	{
		public RsaXmlCrypt()
		{
			// Same default size as the KeySize field initializer.
			Initialize(ValueLookup.GetInt32(1120));
		}

		public RsaXmlCrypt(int keySize)
		{
			Initialize(keySize);
		}

		private void Initialize(int keySize)
		{
			KeySize = keySize;
			rsaKey = RSA.Create();
			rsaKey.KeySize = keySize;
		}

		public void Dispose()
		{
			if (rsaKey != null)
			{
				// Clear releases the key material. The instance must not be used afterwards.
				rsaKey.Clear();
			}
		}

		public string PublicKey
		{
			set
			{
				publicKeyString = value;
				// FromXmlString replaces the whole key, so the last of PublicKey or PrivateKey set
				// wins. Setting PublicKey last leaves no private half, and signing then fails.
				rsaKey.FromXmlString(value);
			}
		}

		public string PrivateKey
		{
			set
			{
				privateKeyString = value;
				rsaKey.FromXmlString(value);
			}
		}

		/// <summary>
		/// Verify a single signed element
		/// </summary>
		/// <param name="xmlFragment"></param>
		/// <returns>true if the signature is valid</returns>
		public bool VerifySignature(string xmlFragment)
		{
			XmlDocument xd = new XmlDocument();
			xd.LoadXml(xmlFragment);

			SignedXml signedXml = new SignedXml(xd);
			XmlNodeList nodeList = xd.GetElementsByTagName("Signature");

			// Exactly one element named Signature must exist anywhere in the document. None or
			// several throw here instead of returning false.
			if (nodeList.Count <= 0)
				throw new CryptographicException("Verification failed: No Signature was found in the document.");

			if (nodeList.Count >= 2)
				throw new CryptographicException("Verification failed: More that one signature was found for the document.");

			signedXml.LoadXml((XmlElement)nodeList[0]);

			bool bValid = false;

			try
			{
				// Errors inside CheckSignature are logged and reported as an invalid signature,
				// not rethrown.
				bValid = signedXml.CheckSignature(rsaKey);
			}
			catch (Exception eX)
			{
				QlmLicense.LogEvent((int)ELogCategories.ELCMiscError, System.Diagnostics.EventLogEntryType.Error, "QlmNetCore::Failed to verify the digital signature.", string.Concat("Error: ", eX.Message, eX.StackTrace));
			}

			return bValid;
		}


		/// <summary>
		/// Sign a single signable element.
		/// </summary>
		/// <param name="xmlFragment"></param>
		/// <param name="writeBOM"></param>
		/// <returns></returns>
		public string SignXmlFragment(string xmlFragment, bool writeBOM)
		{
			XmlDocument d = new XmlDocument();
			MemoryStream MS = null;
			XmlElement s = null;
			byte[] b = null;

			d.Load(MS = new MemoryStream(UTF8Encoding.UTF8.GetBytes(xmlFragment)));
			s = CreateSignedXml(d).GetXml();
			// The signature goes in as the last child of the root. The enveloped transform leaves
			// it out of the digest.
			d.DocumentElement.AppendChild(d.ImportNode(s, true));
			MS.Position = 0;
			MS.Flush();
			MemoryStream ms = new MemoryStream();
			Encoding enc = new UTF8Encoding(writeBOM);
			XmlTextWriter xtw = new XmlTextWriter(ms, enc);
			// No whitespace is added, so the saved text matches the tree that was signed.
			xtw.Formatting = Formatting.None;
			d.Save(xtw);
			b = ms.ToArray();

			// Encoding.UTF8.GetString keeps a written BOM, so with writeBOM true the returned
			// string starts with U+FEFF.
			return Encoding.UTF8.GetString(b);
		}

		private SignedXml CreateSignedXml(XmlDocument doc)
		{
			SignedXml signedXml = new SignedXml(doc);
			signedXml.AddReference(CreateReference());
			signedXml.SigningKey = rsaKey;
			signedXml.ComputeSignature();
			return signedXml;
		}

		private static Reference CreateReference()
		{
			Reference reference = new Reference();
			// An empty Uri references the whole document.
			reference.Uri = "";
			reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
			return reference;
		}

		public static int GetKeySize(string prk)
		{
			// The longest threshold is checked first. A length equal to a threshold falls through
			// to the next smaller branch. A null prk throws.
			if (prk.Length > ValueLookup.GetInt32(1183))
			{
				return ValueLookup.GetInt32(1125);
			}
			else if (prk.Length > ValueLookup.GetInt32(81))
			{
				return ValueLookup.GetInt32(1184);
			}

			return ValueLookup.GetInt32(1120);
		}

		private void ImportXmlKey(string xmlString)
		{
			XmlDocument xmlKey = null;
			RSAParameters p = new RSAParameters();

			if (xmlKey == null)
			{
				//Creating the XmlDocument.
				xmlKey = new XmlDocument();
				//Loading the Xml string.
				xmlKey.LoadXml(xmlString);
			}
			//Checking key node.
			if (xmlKey.DocumentElement.Name.Equals("RSAKeyValue"))
			{

				foreach (XmlNode node in xmlKey.DocumentElement.ChildNodes)
				{
					switch (node.Name)
					{
						case "Modulus":
							p.Modulus = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
							break;
						case "Exponent":
							p.Exponent = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
							break;
						case "P":
							p.P = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
							break;
						case "Q":
							p.Q = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
							break;
						case "DP":
							p.DP = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
							break;
						case "DQ":
							p.DQ = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
							break;
						case "InverseQ":
							p.InverseQ = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
							break;
						case "D":
							p.D = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
							break;
					}
				}
			}
			else
				throw new Exception("Invalid XML RSA key.");

			// The import fails unless at least Modulus and Exponent were read.
			rsaKey.ImportParameters(p);
		}

		RSA rsaKey;
		private string publicKeyString = string.Empty;
		private string privateKeyString = string.Empty;
		private int KeySize = ValueLookup.GetInt32(1120);
		private const string MyKeyAlias = "QlmRsaCrypt"; //Certificate key alias
		private const int MaxStoreCertificates = 1;
		private const string ProductPrefix = "QLM";
	}
}
