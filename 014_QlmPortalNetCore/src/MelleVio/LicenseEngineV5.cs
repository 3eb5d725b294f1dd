/*
 * Builds, signs and reads back license keys. On the generating side, CreateLicense or
 * ApplyLicenseData stores the license fields, and SetPrefix derives the key's type letter and
 * evaluation flag from them. GenerateKeys then calls EncodeData to lay out a flag field plus
 * optional count, duration, feature and expiry-date fields. EncryptKey appends a signature made
 * with the license manager's private key and moves the first 21 characters into the order given by
 * m_anOrder. Decode reverses that reordering and reads the license type and evaluation flag from
 * the first character; DecodeData then checks the signature with the public key before parsing the
 * fields into instance state. The LicenseManager property must be set before encoding or decoding,
 * since both paths log through it and read keys and feature values from it.
 */
using System;
using System.Collections;
using System.Text;
using IsUtils;
using QlmLicenseLib;
using EvmeVia;

namespace MelleVio
{
	/// <summary>
	/// Holds one license's fields as instance state: generation fills them and then encodes them,
	/// while decoding overwrites them from a key, so one instance should not interleave the two.
	/// </summary>
	public class LicenseEngineV5 : LicenseEngineBase
	{
        #region "v502"

        /// <summary>
        /// Used in EncryptKey and Decode as the count of leading characters that are permuted
        /// through m_anOrder; characters after this position keep their place.
        /// </summary>
        private const int EncryptionKeyLength = 21;         // length of base-36 encryption key
        private const int m_nLengthOfLicenseKey = 26;       // 26 character string including dashes
        private const int MachineIDLength = 2;              // length of machine ID
        private const int m_nProductIDStart = 5;            // start of product ID - 1
        private const int ProductIDLength = 4;              // length of product ID
        private const int MajorVerStart = 6;                // start of major version - 1
        private const int MajorVerLength = 4;               // length of major version
        private const int MinorVerStart = 4;                // start of minor version - 1
        private const int MinorVerLength = 6;               // length of minor version
        private const int SeedLength = 17;
        private const int NumPrefixLength = 4;              // length of number prefix
        private const int RandomLength = 4;                 // length of random prefix
        private const int FeatureLength = 3;                // length of one feature
        private const int ExpirationMonthLength = 13;       // length of month expiration
        private const int ExpirationDatePartLength = 6;     // length of day expiration and year expiration
        private const int UserCountLength = 16;             // length of count value (includes commuter and concurrent user count)
        private const int LicenseTypeSize = 2;              // length of the license type ID
        private const int MouldVersionLength = 2;           // length of the mould version
        private const string lic_delimiter = "-";           // license delimiter
        private const char cDelimiter = '-';                // license delimiter
        private const char cRandomPrefixStart = 'R';        // cannot start with a number
        private const char cRandomPrefixTerminator = '\\';  // can't use 0 because when converted to hex causes error
        private const string RandomPrefixTerminator = "\\"; // can't use 0 because when converted to hex causes error
        private const char cPrefixPermanentGeneric = '1';
        private const char cPrefixPermanentActivation = '2';
        private const char cPrefixPermanentComputerName = '5';
        private const char cPrefixEvaluationComputerName = '6';
        private const char cPrefixEvaluationGeneric = '7';
        private const char cPrefixPermanentUserDefined = 'M';
        private const string cPrefixEvaluationUserDefined = "9";
        private const string cPrefixUnlimitedCommuter = "8";
        private const string cPrefixLimitedCommuter = "7";
        private const int FeatureSetCount = 8;
        private const int HexBase = 16;

        /// <summary>
        /// Each member's value is the character written as the first character of a key by
        /// EncodeData and read back by ParseLicenseType, so changing a value changes the meaning of
        /// existing keys.
        /// </summary>
        public enum ELicenseTypePrefix : int
        {
			PrefixPermanentGeneric = 'G',
			PrefixEvaluationGeneric = 'E',
			PrefixPermanentActivation = 'A',
			PrefixEvaluationActivation = 'B',
			PrefixPermanentComputerName = 'C',
			PrefixEvaluationComputerName = 'D',
			PrefixPermanentUserDefined = 'U',
			PrefixEvaluationUserDefined = 'V',
		} // ELicenseTypePrefix

        // license flags
        private const int cFeaturePermanent = 0x01;
        private const int cFeatureVersion = 0x02;
        private const int cFeatureProductId = 0x04;
        private const int cFeatureExpiration = 0x08;
        private const int cFeatureTimeLimited = 0x10;
        private const int cFeatureOEMLicenseOnly = 0x20;
        private const int cFeatureProfessional = 0x40;
        private const int cFeatureHasLicenseID = 0x80;
        
        private const int mix = 0x04;
        private const int cPermanentLicense = 0;
        private const int CheckSumLength = 3;          // length of the checksum
        private const int cMachineIDDelimiter = 6;
        private const int OrderLength = 25;

        /// <summary>
        /// Position table for the leading characters: EncryptKey gathers str[m_anOrder[i]] into
        /// slot i, and Decode scatters slot i back to m_anOrder[i], so the entries must be distinct
        /// for the two to be inverses.
        /// </summary>
        int[] m_anOrder;
        int[] m_anChecksumOrder;
        /// <summary>
        /// Rolling character code used by MakeHexValue; it persists across calls, so successive
        /// keys in one batch can encode the same value differently.
        /// </summary>
        int m_nMix;
        string m_strPrefix;
        uint m_nLicenseID;
        uint m_nSeed;
        int m_nProductID;
        int m_nMajorVersion;
        int m_nMinorVersion;
        int[] m_anFeatures;
        DateTime m_dtDate;
        int m_nExpirationDays;
        int m_nConcurrentUsers;
        bool m_bValid;
        /// <summary>
        /// Set only by ApplyLicenseData; DecodeData does not read or store it, so after decoding it
        /// keeps its earlier value.
        /// </summary>
        string m_strEncryptionKey;
        /// <summary>
        /// When non-empty, and the license type is neither fixed nor node-locked, this is
        /// uppercased and appended to the text being signed or verified, but it is never written
        /// into the key itself.
        /// </summary>
        string m_strMachineIDClear;
        ELicenseType m_eLicenseType;
        bool    m_bEvaluation;
        /// <summary>
        /// First character that EncodeData puts in front of the key; SetPrefix keeps it in step
        /// with the license type and the evaluation flag.
        /// </summary>
        ELicenseTypePrefix m_ePrefix;

        EvmeVia.ObvaRa m_QsCrypto;
        LicenceManager m_LicenseManager;		// interface to license manager, which calls licenselib

        /// <summary>
        /// Replaces all license fields for generation and clears any earlier decode result;
        /// m_bEvaluation must be false before SetPrefix, because SetPrefix can only turn it on,
        /// based on the date and duration passed here.
        /// </summary>
        internal void ApplyLicenseData( string prefix, int prod, int majorVer, int minorVer, int [] features, string strEncryptionKey,
            DateTime date, int expirationDuration, int NumberOfLicenses, ELicenseType licenseType, string strMachineID)
		{
            m_strPrefix = prefix;
            m_nLicenseID = 0;
            m_bValid = false;
            m_ePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
            m_nProductID = prod;
            m_nMajorVersion = majorVer;
            m_nMinorVersion = minorVer;
			m_anFeatures = features;
			m_strEncryptionKey = strEncryptionKey;		// a key used to encrypt stored information, such as the prodKey
            m_dtDate = date;
            m_nExpirationDays = expirationDuration;
            m_nConcurrentUsers = NumberOfLicenses;
            m_strMachineIDClear = strMachineID;
            m_eLicenseType = licenseType;
            m_bEvaluation = false;
            // Derives m_ePrefix and may switch on evaluation; for example, a nonzero expiration
            // date with LIC_TYPE_FIXED yields prefix 'E'.
            SetPrefix();
		} // ApplyLicenseData

        /// <summary>
        /// Returns the instance to an empty fixed permanent license with no product (-1), no
        /// expiration date (MinValue) and no duration (-1), then recomputes the prefix, which comes
        /// out as 'G'.
        /// </summary>
        internal void ResetState()
		{
            m_nMajorVersion = 0;
            m_nProductID = -1;
            m_nMinorVersion = 0;
            m_anFeatures = new int[BlobArrayReader.GetInt32(8)];
			m_strEncryptionKey = string.Empty;		// a key used to encrypt stored information, such as the prodKey
            m_dtDate = DateTime.MinValue;
            m_nExpirationDays = -1;
            m_nConcurrentUsers = 1;
            m_strMachineIDClear = string.Empty;
            m_eLicenseType = ELicenseType.LIC_TYPE_FIXED;
            m_ePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
            m_nLicenseID = 0;
            m_bValid = false;
            m_bEvaluation = false;
            SetPrefix();
		} // ResetState

        /// <summary>
        /// Clears the decoded fields and parses str directly through DecodeData as a fixed license,
        /// with an empty machine ID and no prefix character. It skips the reordering and the
        /// evaluation detection that Decode performs, and it leaves m_nProductID and m_nLicenseID
        /// as they were.
        /// </summary>
        internal void ApplyKeyDefaults( string str )
		{
            m_nMajorVersion = 0;
            m_nMinorVersion = 0;
            m_anFeatures = new int[BlobArrayReader.GetInt32(8)];
			m_strEncryptionKey = string.Empty;		// a key used to encrypt stored information, such as the prodKey
            m_dtDate = DateTime.MinValue;
            m_nExpirationDays = -1;
            m_nConcurrentUsers = 1;
            m_strMachineIDClear = string.Empty;
            m_eLicenseType = ELicenseType.LIC_TYPE_FIXED;
            m_ePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
            m_bEvaluation = false;
            m_bValid = false;
            DecodeData( str, string.Empty, string.Empty, ELicenseType.LIC_TYPE_FIXED );
		} // ApplyKeyDefaults

        /// <summary>
        /// Only Decode calls this; on the generation side SetPrefix sets the flag instead.
        /// </summary>
        private void SetEvaluation( bool bVal )
		{
            m_bEvaluation = bVal;
        } // SetEvaluation

		/// <summary>
		/// decode a license key
		/// </summary>
		/// <param name="encKey">license key</param>
        public override bool Decode(string encKey, string strEncryptionKey)
		{ 
            // These defaults are overwritten by ParseLicenseType, which assigns both ref values in
            // every branch.
            ELicenseType licenseType = ELicenseType.LIC_TYPE_FIXED;
            bool bEval = false;
            string strKeyPrefix = string.Empty;
            // A null or empty key fails at once and leaves every field, including m_bValid,
            // unchanged.
            if (string.IsNullOrEmpty(encKey))
                return false;

            string strLic = encKey;
            m_LicenseManager.WriteLog(string.Format(ResourceStrings.GetString(444103), encKey));
            // The type comes from the first character of the raw key, taken before the dashes are
            // removed.
            ParseLicenseType(encKey, ref licenseType, ref bEval);

			// remove delimiters
            strLic = strLic.Replace(lic_delimiter, "");
            // After dash removal the string is non-empty unless the key was made only of dashes;
            // in that case this indexing throws, because this method has no try block.
            char ch = strLic[0];
            strKeyPrefix = ch.ToString();

            string strDecoded = strLic;
            // Keys shorter than the configured threshold skip the reordering and go to DecodeData
            // as typed.
            int nLenLic = strLic.Length;
            // load the order points
			var sb = new System.Text.StringBuilder( strLic );
            m_LicenseManager.WriteLog(string.Format(ResourceStrings.GetString(444352), strDecoded));
            // Undoes EncryptKey's gather: input character i goes back to position m_anOrder[i].
            // For example, if m_anOrder[0] is 3, the key's first character returns to index 3.
            // Positions at or past the key's end are skipped.
            if (nLenLic >= BlobArrayReader.GetInt32(146))
            {
                for (int i = 0; i < EncryptionKeyLength; i++)
                {
                    if (i < strLic.Length)
                    {
                        ch = strLic[i];
                        int pos = m_anOrder[i];
                        if (pos < nLenLic)
                        {
                            sb[pos] = ch;
                        }
                    }
                } // for
                strDecoded = sb.ToString();
            }

            m_LicenseManager.WriteLog(string.Format("decoded encKey is {0}", strDecoded));
            // The evaluation flag comes only from the prefix letter; DecodeData does not change
            // it.
            SetEvaluation(bEval);
            // The returned value reports whether the signature was checked and the fields were
            // parsed; IsValid can still be false if the expiration-duration field was too short.
            return DecodeData(strDecoded, strEncryptionKey, strKeyPrefix, licenseType);
		} // Decode

		/// <summary>
		/// Produces numKeys signed keys from the current field values; zero or a negative count
		/// gives an empty list, and a missing private key also gives an empty list.
		/// </summary>
		internal ArrayList GenerateKeys( int numKeys )
		{
			var arr = new System.Collections.ArrayList();
            if (string.IsNullOrEmpty(m_LicenseManager.PrivateKey))
				return arr;

            string strLic = string.Empty;
            for (int i = 0; i < numKeys; i++)
			{
                // EncryptKey returns an empty string when signing produced no signature, so this
                // loop re-encodes and signs again until a key comes out. It has no retry cap. Each
                // pass can encode differently because MakeHexValue advances m_nMix.
                while( strLic.Length == 0 )
                {
                    string strData = EncodeData();
                    strLic = EncryptKey( strData );
                }
                arr.Add( strLic );
                // Clearing the key here forces the while loop to run again for the next key.
                strLic = string.Empty;
			} // for
			return arr;
		} // GenerateKeys

        /// <summary>
        /// Maps the first character of a key to a license type and an evaluation flag.
        /// </summary>
        internal static void ParseLicenseType(string encKey, ref ELicenseType licenseType, ref bool evaluation)
        {
            ELicenseTypePrefix prefix = ELicenseTypePrefix.PrefixPermanentGeneric;
            try
            {
                // Casts the character's code to the enum; a null or empty key throws here, the
                // empty catch swallows it, and the 'G' default stays.
                prefix = (ELicenseTypePrefix)encKey[0];
            }
            catch
            {
            }
            switch( prefix )
            {
                case ELicenseTypePrefix.PrefixPermanentGeneric:
                    licenseType = ELicenseType.LIC_TYPE_FIXED;
                    evaluation = false;
                    break;

                case ELicenseTypePrefix.PrefixPermanentActivation:
                    licenseType = ELicenseType.LIC_TYPE_NODE_LOCKED;
                    evaluation = false;
                    break;

                case ELicenseTypePrefix.PrefixEvaluationActivation:
                    licenseType = ELicenseType.LIC_TYPE_NODE_LOCKED;
                    evaluation = true;
                    break;

                case ELicenseTypePrefix.PrefixPermanentComputerName:
                    licenseType = ELicenseType.LIC_TYPE_UNLIMITED;
                    evaluation = false;
                    break;

                case ELicenseTypePrefix.PrefixEvaluationComputerName:
                    licenseType = ELicenseType.LIC_TYPE_UNLIMITED;
                    evaluation = true;
                    break;

                case ELicenseTypePrefix.PrefixPermanentUserDefined:
                    licenseType = ELicenseType.LIC_TYPE_USER_DEFINED;
                    evaluation = false;
                    break;

                case ELicenseTypePrefix.PrefixEvaluationUserDefined:
                    licenseType = ELicenseType.LIC_TYPE_USER_DEFINED;
                    evaluation = true;
                    break;

                // There is no case for 'E' (PrefixEvaluationGeneric), so 'E' lands here as a fixed
                // evaluation license; so does any unknown character.
                default:
                    licenseType = ELicenseType.LIC_TYPE_FIXED;
                    evaluation = true;
                    break;
            }
        } // ParseLicenseType
		#endregion "v502"
		#region ContactServer

		/// <param name="prefix">license prefix - all generated keys start with same prefix</param>
        /// <param name="seed">if not 0 then use this seed, otherwise generate new seed</param>
        internal bool CreateLicense(string prefix, uint seed, int productID, int majorVersion, int minorVersion, int[] features, string strEncryptionKey,
            DateTime date, int expirationDuration, int NumberOfLicenses, ELicenseType licenseType, string strMachineID)
        {
            // A zero seed draws from the clock: DateTime.Now.Ticks is truncated to its low 32 bits
            // by the uint cast.
            if ( seed != 0 )
                m_nSeed = seed;
            else
                m_nSeed = (uint)DateTime.Now.Ticks;
            ApplyLicenseData(prefix, productID, majorVersion, minorVersion, features, strEncryptionKey, date, expirationDuration, NumberOfLicenses, licenseType, strMachineID);

            // Always returns true; the arguments are stored, not checked.
            return true;
		} // CreateLicense
        #endregion

        /// <summary>
        /// Lays out the unsigned data part of a key. The type character comes first, then a version
        /// field, then the hex flag byte, then product, major and minor. After them come, in order
        /// and only when their flag bit is set, the user count, the duration, the features and the
        /// expiry date, which is the order DecodeData reads them back.
        /// </summary>
        private string EncodeData()
		{
            var sb = new StringBuilder();
            int cLicenseType = 0;
            int iLicenseType;
            string str;

            // license value product id
            sb.Append(MakeVersionNumber(ProductID, ResourceStrings.GetString(457927)));

            // license value major version
            sb.Append(MakeVersionNumber(MajorVersion, ResourceStrings.GetString(457927)));

            // license value minor version
            sb.Append(MakeVersionNumber(MinorVersion, ResourceStrings.GetString(457927)));

            // license value # of licenses
            iLicenseType = m_nConcurrentUsers;
            // A count of 1 or less is left out and no flag is set, so DecodeData falls back to its
            // default count string.
            if (iLicenseType > 1)
            {
                str = MakeVersionNumber(iLicenseType, ResourceStrings.GetString(457943));
                sb.Append(MakeHexValue(str));
                cLicenseType |= BlobArrayReader.GetInt32(4);
            }

            // license value type byte
            bool bEvaluation = IsEvaluation;
            // A duration is written only for evaluation keys with a positive duration, and it is
            // clamped to a maximum so it fits its field.
            if (bEvaluation && ExpirationDuration > 0)
            {
                int nDuration = ExpirationDuration;
                if (nDuration > BlobArrayReader.GetInt32(262))
                    nDuration = BlobArrayReader.GetInt32(262);
                str = MakeVersionNumber(nDuration, ResourceStrings.GetString(458152));
                sb.Append(MakeHexValue( str));
                cLicenseType |= BlobArrayReader.GetInt32(8);
            }

            // Feature values come from the license manager, not from m_anFeatures; if any feature
            // set is nonzero, cFeaturePermanent is used as a "features present" bit.
            for (int i = 0; i < BlobArrayReader.GetInt32(8); i++)
            {
                if (m_LicenseManager.GetFeaturesToEnable(i) != 0)
                {
                    cLicenseType |= cFeaturePermanent;
                } // if
            } // for

            // When that bit is set, every feature set is written, including zero ones, so the
            // field has a fixed length that DecodeData can count on.
            if ((cLicenseType & cFeaturePermanent) == cFeaturePermanent)
            {
                for (int i = 0; i < BlobArrayReader.GetInt32(8); i++)
                {
                    str = MakeVersionNumber(m_LicenseManager.GetFeaturesToEnable(i), ResourceStrings.GetString(450951));
                    sb.Append(MakeHexValue(str));
                } // for
            } // if feature permanent

            // license value expire date
            if (bEvaluation)
            {
                // Only dates whose year lies strictly inside the configured range are written. The
                // year is stored as an offset from a base year and capped, and DecodeData adds the
                // same base back.
                DateTime dtExpiration = ExpirationDate;
                if (dtExpiration != DateTime.MinValue && (dtExpiration.Year > BlobArrayReader.GetInt32(762)) && (dtExpiration.Year < BlobArrayReader.GetInt32(790)))
                {
                    cLicenseType |= BlobArrayReader.GetInt32(26);
                    int nExDay = ExpirationDay;
                    int nExMonth = ExpirationMonth;
                    int nExYear = ExpirationYear;
                    nExYear -= BlobArrayReader.GetInt32(762);
                    if (nExYear > BlobArrayReader.GetInt32(63))
                        nExYear = BlobArrayReader.GetInt32(63);

                    sb.Append(MakeVersionNumber(nExMonth, ResourceStrings.GetString(452076)));
                    sb.Append(MakeHexValue(MakeVersionNumber(nExDay, ResourceStrings.GetString(450951))));
                    sb.Append(MakeHexValue(MakeVersionNumber(nExYear, ResourceStrings.GetString(450951))));
                } // if
            } // if

            // The flag byte is inserted only now because it is complete only after all optional
            // fields were checked; the inserts run in reverse so the final order is prefix,
            // version, flags.
            sb.Insert(0, MakeHexValue(MakeVersionNumber(cLicenseType, ResourceStrings.GetString(450951))));
            sb.Insert(0, MakeVersionNumber(BlobArrayReader.GetInt32(26), ResourceStrings.GetString(452076)));
			sb.Insert(0, (char)m_ePrefix);
			return sb.ToString();
		} // EncodeData

		/// <summary>
		/// Signs the data string, appends the signature, and moves characters into the m_anOrder
		/// layout. It returns an empty string if signing gives nothing, and GenerateKeys relies on
		/// that to retry.
		/// </summary>
		private string EncryptKey( string str)
		{
			string strEnc = string.Empty;
            string strMachine = string.Empty;
            ELicenseType licenseType = LicenseType;
            string strKey = str;
            m_LicenseManager.WriteLog(ResourceStrings.GetString(452377) + m_LicenseManager.PublicKey);
            // The machine-ID rule here must match the one in DecodeData, or verification fails:
            // for types other than node-locked and fixed, the uppercased machine ID is signed
            // along with the data.
            if (licenseType != ELicenseType.LIC_TYPE_NODE_LOCKED && licenseType != ELicenseType.LIC_TYPE_FIXED)
			{
                strMachine = MachineID;
                if (!string.IsNullOrEmpty(strMachine))
                {
                    strMachine = strMachine.ToUpperInvariant();
                    strKey += strMachine;
                }
			}
            // add signature
            string strSig = m_QsCrypto.SignMessage(strKey, m_LicenseManager.PrivateKey);
            if (!String.IsNullOrEmpty(strSig))
            {
                // Only the data and the signature go into the key; the machine ID that was signed
                // is left out.
                str += strSig;
                int nLen = str.Length;
                var sb = new StringBuilder( str.Length );
                // add signature to license string
                for (int i = 0; i < EncryptionKeyLength; i++)
                {
                    char val = str[m_anOrder[i]];
                    sb.Insert(i, val.ToString());
                }

                // add rest of the signature
                for (int i = EncryptionKeyLength; i < nLen; i++)
                {
                    char val = str[i];
                    sb.Insert(i, val.ToString());
                }

                strEnc = sb.ToString();
            } // if
            m_LicenseManager.WriteLog(ResourceStrings.GetString(399757) + strEnc);
			return strEnc;
		} // EncryptKey

		/// <summary>
		/// Checks the key's length and signature and then parses its fields into instance state. It
		/// returns false on any rejection or exception, and returns true otherwise, even when
		/// bSuccess was cleared. Callers must read IsValid for the final verdict.
		/// </summary>
		private bool DecodeData(string strKey, string strEncryptionKey, string strKeyPrefix, ELicenseType licenseType)
		{ 
            int nDestLoc = 0;
            string strLicenseValue;
			bool bSuccess = true;

            m_bValid = false;
            // get license type
            m_eLicenseType = licenseType;

            try
			{
                int nLenKey = strKey.Length;
                if( nLenKey == 0 )
                {
                    string err = string.Format( "Error reading license key - Invalid length for license key");
                    m_LicenseManager.WriteLog( err );
                    return false;
                } // if
                // Keys shorter than the minimum are rejected before any field is read, so the
                // fixed substrings below cannot run past the end.
                if (nLenKey < BlobArrayReader.GetInt32(245))
                {
                    string err = string.Format("Error reading license key - Invalid length for license key");
                    m_LicenseManager.WriteLog(err);
                    return false;
                } // if

				if (String.IsNullOrEmpty(m_LicenseManager.PublicKey))
				{
					string err = string.Format("Error reading license key - No Public Key data");
					m_LicenseManager.WriteLog(err);
					return false;
				}

                // Get max length of license key

                long val = System.Convert.ToInt32(GetHexField(strKey.Substring(BlobArrayReader.GetInt32(4), BlobArrayReader.GetInt32(4))), 16);
                // The expected length of the signed data starts at the size of the fixed fields
                // and grows by the width of each optional field whose flag bit is set. These are
                // the same bits EncodeData sets when it writes those fields.
                int nLicenseKeyLength = BlobArrayReader.GetInt32(141);
                if ((val & BlobArrayReader.GetInt32(4)) == BlobArrayReader.GetInt32(4))
                    nLicenseKeyLength += BlobArrayReader.GetInt32(8);
                if ((val & cFeaturePermanent) == cFeaturePermanent)
                    nLicenseKeyLength += BlobArrayReader.GetInt32(26);
                if ((val & BlobArrayReader.GetInt32(8)) == BlobArrayReader.GetInt32(8))
                    nLicenseKeyLength += BlobArrayReader.GetInt32(7);
                if ((val & BlobArrayReader.GetInt32(26)) == BlobArrayReader.GetInt32(26))
                    nLicenseKeyLength += BlobArrayReader.GetInt32(6);

                // test for length
                if( strKey.Length < nLicenseKeyLength)
                {
                    string err = string.Format("Error reading license key - Invalid length for license key");
                    m_LicenseManager.WriteLog(err);
                    return false;
                } // if 

                // The signed part is the data prefix of the computed length; the last 16
                // characters are taken as the signature, whatever the total length.
                string str = strKey.Substring(0, nLicenseKeyLength);
                string strOrgKey = strKey.Substring(nLenKey - 16, 16);

                // deal with machine ID
				if (( this.m_strMachineIDClear.Length > 0) && ( licenseType != ELicenseType.LIC_TYPE_FIXED) && licenseType != ELicenseType.LIC_TYPE_NODE_LOCKED )
				{
					this.m_strMachineIDClear = this.m_strMachineIDClear.ToUpperInvariant();
					str += this.m_strMachineIDClear;
				}

                if (strOrgKey.Length != 16)
                {
                    return false;
                }

				this.m_LicenseManager.WriteLog( string.Format( "license string is {0}", str ) );

                try
                {
                    // Any exception thrown during verification is treated as a bad signature.
                    if (!this.m_QsCrypto.VerifyMessage(strOrgKey, str, this.m_LicenseManager.PublicKey))
                    {
                        m_LicenseManager.WriteLog(String.Format("Error reading license key - Invalid signature. Public key is {0}", this.m_LicenseManager.PublicKey));
                        return false;
                    }
                }
                catch
                {
                    return false;
				}

				m_LicenseManager.WriteLog( "Checksum valid, reading rest of license key now" );

                m_LicenseManager.WriteLog(string.Format(ResourceStrings.GetString(415366), strKey));
                nDestLoc = 0;

                // skip over prefix and version
                GetString(strKey, 1, ref nDestLoc);
                GetString(strKey, BlobArrayReader.GetInt32(4), ref nDestLoc);

                string strLicenseType = HexToDecimal(GetString(strKey, 1, ref nDestLoc), 1, BlobArrayReader.GetInt32(8));
                this.m_LicenseManager.WriteLog( string.Format("license value type is {0}", strLicenseType) );

                // get product ID
                strLicenseValue = GetString(strKey, BlobArrayReader.GetInt32(4), ref nDestLoc);
                m_nProductID = System.Convert.ToInt32(strLicenseValue);

                // get major version
                strLicenseValue = GetString(strKey, BlobArrayReader.GetInt32(4), ref nDestLoc);
                m_nMajorVersion = System.Convert.ToInt32(strLicenseValue);

				// get minor version
				strLicenseValue = GetString(strKey, BlobArrayReader.GetInt32(4), ref nDestLoc);
                this.m_nMinorVersion = System.Convert.ToInt32(strLicenseValue);

                // get count value
                string strCount = ResourceStrings.GetString(415468);
                if ((val & BlobArrayReader.GetInt32(4)) == BlobArrayReader.GetInt32(4))
                {
                    string strCountHex = GetHexField(GetString(strKey, BlobArrayReader.GetInt32(8), ref nDestLoc));
                    strCount = HexToDecimal(strCountHex, 1, BlobArrayReader.GetInt32(8));
                }
                // Without the count bit, the count is the default string from resources.
                this.m_nConcurrentUsers = System.Convert.ToInt32(strCount);

				if ((val & BlobArrayReader.GetInt32(8)) == BlobArrayReader.GetInt32(8))
				{
					string strEValue = GetHexField(GetString(strKey, BlobArrayReader.GetInt32(7), ref nDestLoc));
					string strD = HexToDecimal(strEValue, 1, BlobArrayReader.GetInt32(7));
					// A duration string shorter than its field width makes bSuccess false, so
					// m_bValid ends up false even though the value is still stored.
					if (strD.Length < BlobArrayReader.GetInt32(7))
					{
						bSuccess = false;
					}
					this.m_nExpirationDays = System.Convert.ToInt32(strD);
				} // if

				// Reads four consecutive hex slices from the feature field and stores them through
				// the license manager as feature indexes 0 to 3.
				if ((val & cFeaturePermanent) == cFeaturePermanent)
				{
                    string strFeatures = GetString(strKey, BlobArrayReader.GetInt32(26), ref nDestLoc);
                    int nFeatureLoc = 0;
                    long nFeatureNum = 0;
                    int nVal;

                    string strFeature1 = GetHexField(strFeatures.Substring(nFeatureLoc, BlobArrayReader.GetInt32(4)));
                    nFeatureLoc += BlobArrayReader.GetInt32(4);
                    strFeature1 = HexToDecimal(strFeature1, 1, BlobArrayReader.GetInt32(8));
                    nVal = System.Convert.ToInt32(strFeature1);
                    m_LicenseManager.SetFeature(nFeatureNum, nVal);
                    nFeatureNum++;

                    string strFeature2 = GetHexField(strFeatures.Substring(nFeatureLoc, BlobArrayReader.GetInt32(4)));
                    nFeatureLoc += BlobArrayReader.GetInt32(4);
                    strFeature2 = HexToDecimal(strFeature2, 1, BlobArrayReader.GetInt32(8));
                    nVal = System.Convert.ToInt32(strFeature2);
                    m_LicenseManager.SetFeature(nFeatureNum, nVal);
                    nFeatureNum++;

                    string strFeature3 = GetHexField(strFeatures.Substring(nFeatureLoc, BlobArrayReader.GetInt32(4)));
                    nFeatureLoc += BlobArrayReader.GetInt32(4);
                    strFeature3 = HexToDecimal(strFeature3, 1, BlobArrayReader.GetInt32(8));
                    nVal = System.Convert.ToInt32(strFeature3);
                    m_LicenseManager.SetFeature(nFeatureNum, nVal);
                    nFeatureNum++;

                    string strFeature4 = GetHexField(strFeatures.Substring(nFeatureLoc, BlobArrayReader.GetInt32(4)));
                    nFeatureLoc += BlobArrayReader.GetInt32(4);
                    strFeature4 = HexToDecimal(strFeature4, 1, BlobArrayReader.GetInt32(8));
                    nVal = System.Convert.ToInt32(strFeature4);
                    m_LicenseManager.SetFeature(nFeatureNum, nVal);
                    nFeatureNum++;
				} // if

				if ((val & BlobArrayReader.GetInt32(26)) == BlobArrayReader.GetInt32(26))
				{
					string strEValue = GetString(strKey, BlobArrayReader.GetInt32(6), ref nDestLoc);
					if (!string.IsNullOrEmpty(strEValue))
					{
						int nDataPointer = 0;
                        int nPartLength = 1;
						// The date field holds one hex character for the month, followed by the
						// day and the year offset, each in hex.
						string strEMonth = HexToDecimal(strEValue.Substring(nDataPointer, nPartLength), 1, nPartLength);
                        nDataPointer += nPartLength;

                        nPartLength = BlobArrayReader.GetInt32(4);
                        string strEDay = HexToDecimal(GetHexField(strEValue.Substring(nDataPointer, nPartLength)), 1, nPartLength);
                        nDataPointer += nPartLength;

                        nPartLength = BlobArrayReader.GetInt32(4);
						string strEYear = HexToDecimal(GetHexField(strEValue.Substring(nDataPointer, nPartLength)), 1, nPartLength);

						int nDay = System.Convert.ToInt32(strEDay);
						int nMonth = System.Convert.ToInt32(strEMonth);
						int nYear = System.Convert.ToInt32(strEYear) + BlobArrayReader.GetInt32(762);            	// converted to zero based

                        // A date outside the checked month, day and year ranges is ignored, and
                        // m_dtDate keeps its earlier value instead of failing the key.
                        if ((nMonth >= 1) && (nMonth <= BlobArrayReader.GetInt32(119))
                            && (nDay >= 1) && (nDay <= BlobArrayReader.GetInt32(221))
                            && (nYear >= BlobArrayReader.GetInt32(1245)) && (nYear < BlobArrayReader.GetInt32(790)))
                        {
                            // The time of day comes from fixed constants, so every decoded expiry
                            // falls on the same clock time.
                            this.m_dtDate = new System.DateTime(nYear, nMonth, nDay, BlobArrayReader.GetInt32(254), BlobArrayReader.GetInt32(87), BlobArrayReader.GetInt32(87));
                        }
					} // if
				} // if

				if (bSuccess)
					m_LicenseManager.WriteLog( "************* Good signature ***************" );
				else
					m_LicenseManager.WriteLog( ResourceStrings.GetString(415239) );
				// Validity is set only here and in the catch, so any early return leaves m_bValid
				// false, as set at the top.
				m_bValid = bSuccess;
			}
			catch (Exception e)
			{
				m_LicenseManager.WriteLog( "*************  Exception ***************" + e.Message);
				m_bValid = false;
				return false;
			} // try
			return true;
		} // DecodeData

		/// <summary>
		/// True only after a DecodeData run that completed with bSuccess still set.
		/// </summary>
		public override bool IsValid()
		{
			return m_bValid;
		} // IsValid

		public override string Prefix()
		{
			return m_strPrefix;
		} // Prefix

		public override uint LicenseID()
		{
			return m_nLicenseID;
		} // LicenseID

		public override int ProductID
		{		
			get	
                {return m_nProductID;}
		} // ProductID

		public override int MajorVersion
		{
			get
            {
                return m_nMajorVersion;
            }
		} // MajorVersion

		public override int MinorVersion
		{
			get {return m_nMinorVersion;}
		} // MinorVersion

		/// <summary>
		/// Reads from the license manager, which DecodeData fills through SetFeature, rather than
		/// from m_anFeatures.
		/// </summary>
		public override int Features(int featureSet)
		{
            int nVal = this.m_LicenseManager.GetFeatures( featureSet );
			return nVal;
		} // Features

		/// <summary>
		/// The three date-part properties return -1 when no date is set (MinValue) and EncodeData
		/// also checks MinValue, but it reads ExpirationDate and so does not rely on the -1.
		/// </summary>
		public override int ExpirationMonth
		{
			get
			{
                if (m_dtDate != DateTime.MinValue)
                    return m_dtDate.Month;
                else
                    return -1;
			} // get
		} // ExpirationMonth

		public override int ExpirationYear
		{
			get
			{
                if (m_dtDate != DateTime.MinValue)
                    return m_dtDate.Year;
                else
                    return -1;
			} // get
		} // ExpirationYear

		public override int ExpirationDay
		{
			get
			{
                if (m_dtDate != DateTime.MinValue)
                    return m_dtDate.Day;
                else
                    return -1;
			} // get
		} // ExpirationDay

		public override DateTime ExpirationDate
		{
            get { return m_dtDate; }
		} // ExpirationDate
        
		/// <summary>
		/// -1 after ResetState or ApplyKeyDefaults; DecodeData overwrites it only when the duration
		/// bit is set.
		/// </summary>
		public override int ExpirationDuration
		{
			get
			{
                return m_nExpirationDays;
			} // get
		} // ExpirationDuration

		public override int NumberOfLicenses
		{
            get { return m_nConcurrentUsers; }
		} // NumberOfLicenses

		public override string EncryptionKey
		{
            get { return m_strEncryptionKey; }
		} // EncryptionKey

		/// <summary>
		/// Must be set before Decode and before generating keys for non-fixed, non-node-locked
		/// types, since both the signing and the verification append it.
		/// </summary>
		public override string MachineID
        {
            get { return m_strMachineIDClear; }
            set { m_strMachineIDClear = value; }
		} // MachineID

		public override ELicenseType LicenseType
		{
			get { return m_eLicenseType; }
		} // LicenseType

		// return true if key is for an evaluation license
		public override bool IsEvaluation
        {
            get { return m_bEvaluation; }
        } // isEvaluation

        public ELicenseTypePrefix LicenseTypePrefix
        {
            get { return m_ePrefix; }
        }

        public LicenceManager LicenseManager
        {
            set { m_LicenseManager = value; }
            get { return m_LicenseManager; }
        }

        // getting data
		private string GetString(string key, int numDigits, ref int dataPointer)
		{
			if (dataPointer + numDigits > key.Length)
			{
				return string.Empty;
			} // if
			string strValue = key.Substring(dataPointer, numDigits);
			dataPointer = dataPointer + numDigits;
			return strValue;
		} // GetString

        /// <summary>
        /// Converts nNumParts decimal slices of nSizeOfLongPart characters each to uppercase hex; a
        /// slice that would run past the end of strKey throws ArgumentOutOfRangeException.
        /// </summary>
        private string DecimalToHex(string strKey, int nNumParts, int nSizeOfHexPart, int nSizeOfLongPart)
        {
            string strResult = string.Empty;
            int nPart = 0;
            int nPos = 0;
            while (nPart < nNumParts)
            {
                string strPart = strKey.Substring(nPos, nSizeOfLongPart);
                if (strPart.Length != 0)
                {
                    ulong nValue = System.Convert.ToUInt32(strPart);
                    string strHex = string.Format(string.Format(ResourceStrings.GetString(399302), strPart.Length), nValue);
                    strHex = strHex.ToUpper();
                    strResult += strHex;
                }
                nPart++;
                nPos += nSizeOfLongPart;
            }
            return strResult;
        } // DecimalToHex

        /// <summary>
        /// Splits strKey into nNumParts equal slices by integer division, parses each as hex, and
        /// formats it in decimal to nSizeOfLongPart. For example, "1F" with one part gives 31, and
        /// with length 5 and two parts the last character is dropped.
        /// </summary>
        private string HexToDecimal(string strKey, int nNumParts, int nSizeOfLongPart)
        {
            string strResult = string.Empty;
            int nPartLength = strKey.Length / nNumParts;
            int nPart = 0;
            int nPos = 0;
            while (nPart < nNumParts)
            {
                string strPart = strKey.Substring(nPos, nPartLength);
                if (strPart.Length != 0)
                {
                    uint nValue = System.Convert.ToUInt32(strPart, 16);
                    string strDec = string.Format(string.Format(ResourceStrings.GetString(394078), nSizeOfLongPart), nValue);
                    strResult += strDec;
                }
                nPart++;
                nPos += nPartLength;
            }
            return strResult;
        } // HexToDecimal

		/// <summary>
		/// Returns negative values and values of the full length unchanged; shorter inputs get one
		/// of two offsets, depending on which side of the configured cut-offs the value falls.
		/// </summary>
		private int EncodeYear( string year )
		{
            int nVal = System.Convert.ToInt32(year);
            if (nVal < 0)
                return nVal;
            if (year.Length == BlobArrayReader.GetInt32(8))
                return nVal;
			if (year.Length == BlobArrayReader.GetInt32(4))
			{ 
				if ((nVal > BlobArrayReader.GetInt32(1054)) || (nVal < BlobArrayReader.GetInt32(1238)))
				{
					nVal += BlobArrayReader.GetInt32(762);
				}
				else
				{
					nVal += BlobArrayReader.GetInt32(143);
				} // if
			} // if
			return nVal;
		} // EncodeYear

		private string MakeVersionNumber( int number, string format )
		{
			return number.ToString(format);
		} // MakeVersionNumber

        /// <summary>
        /// Keeps characters below the cut-off and replaces every other character with one fixed
        /// character. This undoes MakeHexValue's substitution, because the mix codes it writes
        /// after wrapping start at this same cut-off.
        /// </summary>
        private string GetHexField(string hexValue)
		{
			var sb = new StringBuilder();
			foreach(char ch in hexValue.ToCharArray())
			{
				if (ch < BlobArrayReader.GetInt32(45))
				{
					sb.Append(ch);
				}
				else
				{
					sb.Append((char)BlobArrayReader.GetInt32(165));
				} // if
			} // foreach
			return sb.ToString();
		} // GetHexField

        /// <summary>
        /// Replaces each occurrence of the fixed character with the current m_nMix code and then
        /// advances m_nMix. The code wraps back to the cut-off value once past its upper bound and
        /// skips three excluded codes, so repeated fields do not show the same character.
        /// </summary>
        private string MakeHexValue(string hexValue)
		{
			var sb = new StringBuilder();
			foreach(char ch in hexValue.ToCharArray())
			{ 
				if (ch == BlobArrayReader.GetInt32(165))
				{
					sb.Append((char)m_nMix);
					m_nMix += 1;
					if (m_nMix > BlobArrayReader.GetInt32(13))
						m_nMix = BlobArrayReader.GetInt32(45);
					if ((m_nMix == BlobArrayReader.GetInt32(634)) || (m_nMix == BlobArrayReader.GetInt32(1142)) || (m_nMix == BlobArrayReader.GetInt32(173)))
					{
						m_nMix += 1;
					}
				}
				else
				{
					sb.Append(ch);
				} // if
			} // foreach

			return sb.ToString();
		} // MakeHexValue

		/// <summary>
		/// Sets m_bEvaluation when an expiration date or a positive duration exists, but never
		/// clears it, so callers reset it first. Then it picks the prefix letter from the license
		/// type and the evaluation flag.
		/// </summary>
		private void SetPrefix()
		{
			ELicenseType nValue;
			if (m_dtDate != DateTime.MinValue)
				this.m_bEvaluation = true;

			if (m_nExpirationDays > 0)
				this.m_bEvaluation = true;

			nValue = m_eLicenseType;
            if ( m_bEvaluation )
			{
				switch(nValue)
				{
                    case ELicenseType.LIC_TYPE_FIXED:
						this.m_ePrefix = ELicenseTypePrefix.PrefixEvaluationGeneric;
						break;
                    case ELicenseType.LIC_TYPE_USER_DEFINED:
						this.m_ePrefix = ELicenseTypePrefix.PrefixEvaluationUserDefined;
						break;
                    case ELicenseType.LIC_TYPE_UNLIMITED:
						this.m_ePrefix = ELicenseTypePrefix.PrefixEvaluationComputerName;
						break;
                    case ELicenseType.LIC_TYPE_NODE_LOCKED:
                    // Valid-time licenses get the activation evaluation letter 'B', which
                    // ParseLicenseType reads back as node-locked evaluation, so this type does not
                    // survive a round trip.
                    case ELicenseType.LIC_TYPE_VALID_TIME:
						this.m_ePrefix = ELicenseTypePrefix.PrefixEvaluationActivation;
						break;
                    default:
						// Types without a case are cast straight to the prefix enum, so the prefix
						// character is then the type's numeric value.
						this.m_ePrefix = (ELicenseTypePrefix)this.m_eLicenseType;
						break;
				} // switch
			} // if
			else
			{		// have permanent user key or user key but expiration not set
				nValue = m_eLicenseType;
				switch(nValue)
				{
                    case ELicenseType.LIC_TYPE_FIXED:
						this.m_ePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
						break;
                    case ELicenseType.LIC_TYPE_USER_DEFINED:
						this.m_ePrefix = ELicenseTypePrefix.PrefixPermanentUserDefined;
						break;

                    case ELicenseType.LIC_TYPE_UNLIMITED:
						this.m_ePrefix = ELicenseTypePrefix.PrefixPermanentComputerName;
						break;
                    case ELicenseType.LIC_TYPE_NODE_LOCKED:
						this.m_ePrefix = ELicenseTypePrefix.PrefixPermanentActivation;
						break;
                    default:
						// As in the evaluation branch, types without a case use their numeric
						// value as the prefix; LIC_TYPE_VALID_TIME has no permanent case and ends
						// up here.
						this.m_ePrefix = (ELicenseTypePrefix)this.m_eLicenseType;
						break;
				} // switch
			} // if
		} // SetPrefix
	} // LicenseEngineV5
} // namespace
