using System;

namespace MelleVio
{
	// Base class for license engines that parse license strings.
	public abstract class LicenseEngineBase
	{
		/// <summary> Decodes a license string into the license properties.
		/// </summary>
		/// <returns> <code>true</code> if the license is valid.
		/// </returns>
		public abstract bool Decode(string encKey, string strEncryptionKey);
		/// <summary> Determines whether the license properties parsed from the
		/// license string were valid.
		/// </summary>
		/// <returns> <code>true</code> if the decoding of the license
		/// string was successful.
		/// </returns>
		public abstract bool IsValid();
		/// <returns> the prefix of the license string.
		/// </returns>
		public abstract string Prefix();
		/// <returns> the license ID parsed from the
		/// license string.
		/// </returns>
		public abstract uint LicenseID();
		/// <returns> the product ID parsed from the
		/// license string.
		/// </returns>
		public abstract int ProductID { get; }
		/// <returns> the major version parsed from the license string.
		/// </returns>
		public abstract int MajorVersion { get; }
		/// <returns> the minor version parsed from the license string.
		/// </returns>
		public abstract int MinorVersion { get; }
		/// <returns> the features of the given feature set.
		/// </returns>
		/// <param name="featureSet">the feature set
		/// </param>
		public abstract int Features(int featureSet);
		/// <summary> Returns the month of the expiration date or -1 if none present.
		/// </summary>
		public abstract int ExpirationMonth { get; }
		/// <summary> Returns the year of the expiration date or -1 if none present.
		/// </summary>
		public abstract int ExpirationYear { get; }
		/// <summary> Returns the day of the expiration date or -1 if none present.
		/// </summary>
		public abstract int ExpirationDay { get; }
		/// <summary> Returns the expiration date.
		/// </summary>
		public abstract DateTime ExpirationDate { get; }
		/// <summary> Returns the expiration duration.
		/// </summary>
		public abstract int ExpirationDuration { get; }
		/// <returns> the number of licenses.
		/// </returns>
		public abstract int NumberOfLicenses { get; }
		/// <returns> the encryption key of the license.
		/// </returns>
		public abstract String EncryptionKey { get; }
		/// <returns> the computer ID allocated to this license.
		/// </returns>
		public abstract String MachineID { get; set; }
		/// <returns> the type of the license.
		/// </returns>
		public abstract ELicenseType LicenseType { get; }
		/// <returns> TRUE if the license is an evaluation license.
		/// </returns>
		public abstract bool IsEvaluation { get; }
	}
}
