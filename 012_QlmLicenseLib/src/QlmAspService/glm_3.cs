internal class SecretCache {
	private static System.Security.SecureString secret;

	internal static System.Security.SecureString GetSecret() {
		if (secret == null) {
			secret = SecureStringCreator.Create(StringTable.Resolve(49682), SelfHolder323.Combine(SelfHolder534.ToText(FirstPartProvider.GetFirstPart()), SelfHolder534.ToText(SecondPartProvider.GetSecondPart()), SelfHolder534.ToText(ThirdPartProvider.GetThirdPart())), SelfHolder535.GetValue());
		}
		return secret;
	}

	internal static string ToPlainText(System.Security.SecureString secure) {
		nint bstr = System.IntPtr.Zero;
		try {
			bstr = BstrMarshaler.ToBstr(secure);
			return StringFromBstr.FromBstr(bstr);
		} finally {
			BstrFreer.Free(bstr);
		}
	}
}
internal class CanadaProvider {
	internal static System.Security.SecureString GetCanada() {
		System.Security.SecureString result = SecureStringFactory.Create();
		KeyBuilder.Append(result, 'C');
		KeyBuilder.Append(result, 'a');
		KeyBuilder.Append(result, 'n');
		KeyBuilder.Append(result, 'a');
		KeyBuilder.Append(result, 'd');
		KeyBuilder.Append(result, 'a');
		return result;
	}
}
internal class EnglishProvider {
	internal static System.Security.SecureString GetEnglish() {
		System.Security.SecureString result = SecureStringFactory.Create();
		KeyBuilder.Append(result, 'E');
		KeyBuilder.Append(result, 'n');
		KeyBuilder.Append(result, 'g');
		KeyBuilder.Append(result, 'l');
		KeyBuilder.Append(result, 'i');
		KeyBuilder.Append(result, 's');
		KeyBuilder.Append(result, 'h');
		return result;
	}
}
internal class EncodingProvider {
	internal static System.Security.SecureString GetEncoding() {
		System.Security.SecureString result = SecureStringFactory.Create();
		KeyBuilder.Append(result, 'E');
		KeyBuilder.Append(result, 'n');
		KeyBuilder.Append(result, 'c');
		KeyBuilder.Append(result, 'o');
		KeyBuilder.Append(result, 'd');
		KeyBuilder.Append(result, 'i');
		KeyBuilder.Append(result, 'n');
		KeyBuilder.Append(result, 'g');
		return result;
	}
}
internal sealed class SpanHelper {
	internal static System.ReadOnlySpan<T1> AsReadOnlySpan<T0, T1>(in T0 source, int length) {
		return System.Runtime.InteropServices.MemoryMarshal.CreateReadOnlySpan<T1>(in System.Runtime.CompilerServices.Unsafe.As<T0, T1>(ref System.Runtime.CompilerServices.Unsafe.AsRef<T0>(in source)), length);
	}

	internal static ref T1 ElementRefAt<T0, T1>(ref T0 source, int index) {
		return ref System.Runtime.CompilerServices.Unsafe.Add<T1>(ref System.Runtime.CompilerServices.Unsafe.As<T0, T1>(ref source), index);
	}
}
namespace QlmAspService {
	[System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[System.Diagnostics.DebuggerStepThrough]
	[System.Xml.Serialization.XmlType(Namespace = "http://www.vendor.example/qlmweb")]
	public class QlmSoapHeader {
		private string cultureNameField;

		private string userField;

		private string passwordField;

		private int utcOffsetField;

		[System.Xml.Serialization.XmlElement(Order = 0)]
		public string CultureName {
			get {
				return cultureNameField;
			}
			set {
				cultureNameField = value;
			}
		}

		[System.Xml.Serialization.XmlElement(Order = 1)]
		public string User {
			get {
				return userField;
			}
			set {
				userField = value;
			}
		}

		[System.Xml.Serialization.XmlElement(Order = 2)]
		public string Password {
			get {
				return passwordField;
			}
			set {
				passwordField = value;
			}
		}

		[System.Xml.Serialization.XmlElement(Order = 3)]
		public int UtcOffset {
			get {
				return utcOffsetField;
			}
			set {
				utcOffsetField = value;
			}
		}
	}

	[System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[System.Diagnostics.DebuggerStepThrough]
	[System.Xml.Serialization.XmlType(Namespace = "http://www.vendor.example/qlmweb")]
	public class QlmOrganizationInfo {
		private int organizationIDField;

		private string organizationNameField;

		private string organizationNotesField;

		private int primaryContactIDField;

		private int secondaryContactIDField;

		private string userGroupIDField;

		private string domainsField;

		private bool allowOrganizationUsersToAcquireLicensesField;

		[System.Xml.Serialization.XmlElement(Order = 0)]
		public int OrganizationID {
			get {
				return organizationIDField;
			}
			set {
				organizationIDField = value;
			}
		}

		[System.Xml.Serialization.XmlElement(Order = 1)]
		public string OrganizationName {
			get {
				return organizationNameField;
			}
			set {
				organizationNameField = value;
			}
		}

		[System.Xml.Serialization.XmlElement(Order = 2)]
		public string OrganizationNotes {
			get {
				return organizationNotesField;
			}
			set {
				organizationNotesField = value;
			}
		}

		[System.Xml.Serialization.XmlElement(Order = 3)]
		public int PrimaryContactID {
			get {
				return primaryContactIDField;
			}
			set {
				primaryContactIDField = value;
			}
		}

		[System.Xml.Serialization.XmlElement(Order = 4)]
		public int SecondaryContactID {
			get {
				return secondaryContactIDField;
			}
			set {
				secondaryContactIDField = value;
			}
		}

		[System.Xml.Serialization.XmlElement(Order = 5)]
		public string UserGroupID {
			get {
				return userGroupIDField;
			}
			set {
				userGroupIDField = value;
			}
		}

		[System.Xml.Serialization.XmlElement(Order = 6)]
		public string Domains {
			get {
				return domainsField;
			}
			set {
				domainsField = value;
			}
		}

		[System.Xml.Serialization.XmlElement(Order = 7)]
		public bool AllowOrganizationUsersToAcquireLicenses {
			get {
				return allowOrganizationUsersToAcquireLicensesField;
			}
			set {
				allowOrganizationUsersToAcquireLicensesField = value;
			}
		}
	}
}
