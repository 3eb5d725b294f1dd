/*
 * Supplies a SecureString credential that is built on first use and cached, and turns any
 * SecureString into a plain string through an unmanaged buffer that is always released.
 */
using System;
using System.Security;

internal class CredentialStore
	{
		#region Variables and Properties

		private static SecureString m_password;

		internal static SecureString GetStoredCredential()
		{
			if (m_password == null)
			{
				// Built once from a resource string, three decoded key parts joined by
				// MessageFormatter.Format, and a key; later calls return this same instance.
				m_password = SecureStringCreator.Create(ResourceStrings.GetString(57224), MessageFormatter.Format(CipherKeyFactory.Decode(KeyPartSourceA.GetPart()), CipherKeyFactory.Decode(KeyPartSourceB.GetPart()), CipherKeyFactory.Decode(KeyPartSourceC.GetPart())), KeyProvider.GetKey());
			}
			return m_password;
		}

		internal static string ToPlainText(SecureString password)
		{
			IntPtr buffer = IntPtr.Zero;
			try
			{
				buffer = SingletonHolder028.ToUnmanaged(password);
				return SingletonHolder029.ToManagedString(buffer);
			}
			finally
			{
				// Runs even when conversion throws; if ToUnmanaged failed, buffer is still
				// IntPtr.Zero here.
				SingletonHolder030.FreeUnmanaged(buffer);
			}
		}

		#endregion
	}
