/*
 * Holds the fields of one license key and turns keys to and from text: it unscrambles and parses
 * incoming keys, checks their signature and fields, and composes, signs and scrambles new ones.
 * Decode reorders the first 25 characters through m_aScrambleOrder and hands the result, with the
 * prefix string and license type, to KeyRegistrar.aont; SignAndScramble applies the inverse
 * reordering. BuildLicenseKeyBody writes a flags value whose bits (1 features, 2 count, 4
 * duration, 8 date) pick the optional segments, and ValidateKey reads the same bits to size the
 * body and parse it in the same order. m_pubLicenseManager is handed to logging, lookup and
 * feature-storage helpers throughout, so set LicenseManager before decoding, validating or
 * collecting machine IDs.
 */
using System;
using System.Collections;
using System.Text;
using EvmeVia;

namespace MelleVio
{
    public class LicenseEngineV5 : LicenseEngineBase
    {
        #region Nested Types

        /// <summary>
        /// Letters that open a key, with the character code as the enum value so that casting
        /// key[0] yields a member directly. They come in permanent/evaluation pairs (G/E, A/B, C/D,
        /// U/V), and ParseLicenseTypeFromPrefix maps each pair onto one ELicenseType plus an
        /// evaluation flag.
        /// </summary>
        public enum ELicenseTypePrefix
        {
            PrefixPermanentGeneric = 'G',
            PrefixEvaluationGeneric = 'E',
            PrefixPermanentActivation = 'A',
            PrefixEvaluationActivation = 'B',
            PrefixPermanentComputerName = 'C',
            PrefixEvaluationComputerName = 'D',
            /// <summary>
            /// ParseLicenseTypeFromPrefix maps U and V to ELicenseType.PermanentComputerKey, not to
            /// a user-defined type.
            /// </summary>
            PrefixPermanentUserDefined = 'U',
            PrefixEvaluationUserDefined = 'V',
        }

        #endregion Nested Types

        #region Fields

        /// <summary>
        /// Signs in SignAndScramble (KeyEncryptor.aomx) and verifies in ValidateKey
        /// (SignatureVerifier2.aond).
        /// </summary>
        private ObvaRa           m_crypto;
        /// <summary>
        /// Needs at least 25 entries, since both reorder loops index it from 0 to 24. Decode moves
        /// key[i] to position m_aScrambleOrder[i]; SignAndScramble puts body[m_aScrambleOrder[i]]
        /// at position i, so the two undo each other. Example: if entry 0 is 7, scrambling puts
        /// body[7] first, and decoding moves it back to 7.
        /// </summary>
        private int[]              m_aScrambleOrder;
        private int[]              m_aAuxiliaryOrder;
        /// <summary>
        /// Running cursor for EncodeZeros. It persists between calls and cycles through 'G'..'Z'
        /// without I, L and O, so the same input can encode differently on each call.
        /// </summary>
        private int                m_nNextSubstituteChar;
        private string             m_strPrefix;
        /// <summary>
        /// Reset to 0 by ApplyLicenseData, ResetState and nothing else here; it is returned by
        /// LicenseID().
        /// </summary>
        private uint               m_uiLicenseID;
        private int                m_nProductID;
        private int                m_nMajorVersion;
        private int                m_nMinorVersion;
        private int[]              m_aFeatures;
        private DateTime           m_expirationDate;
        /// <summary>
        /// -1 after ResetState or RegisterKey means no duration. ValidateKey fills it from the
        /// 3-character duration segment when flag bit 4 is set, and any value above 0 makes
        /// UpdateLicenseTypePrefix treat the license as an evaluation.
        /// </summary>
        private int                m_lngExpirationDuration;
        private int                m_nNumberOfLicenses;
        private bool               m_bIsValid;
        private string             m_strEncryptionKey;
        private string             m_strMachineID;
        private ELicenseType       m_eLicenseType;
        private bool               m_blnIsEvaluation;
        /// <summary>
        /// The letter that BuildLicenseKeyBody puts at position 0 of a generated key.
        /// UpdateLicenseTypePrefix derives it from m_eLicenseType and the evaluation state.
        /// </summary>
        private ELicenseTypePrefix m_lngLicenseTypePrefix;
        /// <summary>
        /// Taken from the caller in ApplyLicenseDetails, or from clock ticks when the caller passes
        /// 0.
        /// </summary>
        private uint               m_uiGeneratedLicenseID;
        private LicenceManager     m_pubLicenseManager;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Copies the caller's license values into the fields, then hands the engine to
        /// LicenseStateHelper.aonr. License ID, validity, evaluation flag and type prefix go back
        /// to their defaults, so earlier state does not carry over into the new data.
        /// </summary>
        internal void ApplyLicenseData (string prefix, int nProductID, int nMajorVer, int nMinorVer,
            int[] aFeatures, string strEncryptionKey, DateTime expiresAt, int nExpirationDuration,
            int nNumberOfLicenses, ELicenseType eLicenseType, string strMachineID)
        {
            m_strPrefix                       = prefix;
            m_nProductID                      = nProductID;
            m_nMajorVersion                   = nMajorVer;
            m_nMinorVersion                   = nMinorVer;
            m_aFeatures                       = aFeatures;
            m_strEncryptionKey                = strEncryptionKey;
            m_expirationDate                  = DateTime.MinValue;
            m_lngExpirationDuration           = nExpirationDuration;
            m_nNumberOfLicenses               = nNumberOfLicenses;
            m_eLicenseType                    = eLicenseType;
            m_strMachineID                    = strMachineID;
            m_uiLicenseID                     = 0;
            m_bIsValid                        = false;
            m_blnIsEvaluation                 = false;
            m_lngLicenseTypePrefix            = ELicenseTypePrefix.PrefixPermanentGeneric;
            // Assigned after the reset block, so the caller's date is the one that stays in
            // m_expirationDate.
            m_expirationDate                  = expiresAt;
            LicenseStateHelper.aonr (this);
        }

        /// <summary>
        /// Puts every field into the "no license" state: no version, four zero feature sets (the
        /// four sets the key format carries), no expiry date, duration -1, one license, generic
        /// type and product -1. It then hands the engine to LicenseStateHelper.aonr, as
        /// ApplyLicenseData does.
        /// </summary>
        internal void ResetState ()
        {
            m_nMajorVersion                   = 0;
            m_nMinorVersion                   = 0;
            m_aFeatures                       = new int[4];
            m_strEncryptionKey                = string.Empty;
            m_expirationDate                  = DateTime.MinValue;
            m_lngExpirationDuration           = -1;
            m_nNumberOfLicenses               = 1;
            m_eLicenseType                    = ELicenseType.PermanentGeneric;
            m_strMachineID                    = string.Empty;
            m_nProductID                      = -1;
            m_uiLicenseID                     = 0;
            m_bIsValid                        = false;
            m_blnIsEvaluation                 = false;
            m_lngLicenseTypePrefix            = ELicenseTypePrefix.PrefixPermanentGeneric;
            LicenseStateHelper.aonr (this);
        }

        /// <summary>
        /// Clears the same fields as ResetState except product ID and license ID, then registers
        /// the key with an empty encryption key, an empty prefix and the generic type. The bool
        /// that KeyRegistrar.aont returns is discarded.
        /// </summary>
        internal void RegisterKey (string strLicenseKey)
        {
            m_nMajorVersion 					  = 0;
            m_nMinorVersion 					  = 0;
            m_aFeatures 						  = new int[ 4 ];
            m_strEncryptionKey 				  = string.Empty;
            m_expirationDate 					  = DateTime.MinValue;
            m_lngExpirationDuration 			  = -1;
            m_nNumberOfLicenses 				  = 1;
            m_strMachineID 					  = string.Empty;
            m_bIsValid 						  = false;
            m_eLicenseType 					  = ELicenseType.PermanentGeneric;
            m_blnIsEvaluation 				  = false;
            m_lngLicenseTypePrefix 			  = ELicenseTypePrefix.PrefixPermanentGeneric;
            KeyRegistrar.aont (this, strLicenseKey, "", "", ELicenseType.PermanentGeneric);
        }

        /// <summary>
        /// Returns false straight away when StringHelper.tcg holds for the input. Otherwise it
        /// normalises the key, reads its type from the first character, unscrambles the first 25
        /// positions, and returns whatever KeyRegistrar.aont decides for the unscrambled text.
        /// </summary>
        public override bool Decode (string encKey, string strEncryptionKey)
        {
            ELicenseType  eLicenseType;
            bool          bIsEvaluation;
            string        strPrefix, strKey, strDecoded;
            StringBuilder sbKey;
            int           nLength, i, nTarget;
            char          chPrefix, ch;

            if ( StringHelper.tcg (encKey) )
            {
                return false;
            }

            strKey = encKey;
            // Later steps work on this processed copy, while the type parse below still reads the
            // raw encKey.
            strKey = SelfHolder0252.tlk (strKey, StringTable.Resolve (113946), "");

            LogWriter.aokx (m_pubLicenseManager, MessageFormatter.szv (StringTable.Resolve (107232), encKey));

            // Defaults that stay in place if the prefix reader leaves the ref arguments untouched.
            eLicenseType  = ELicenseType.PermanentGeneric;
            bIsEvaluation = false;

            // Goes through LicenseReader2.aonv rather than the switch in
            // ParseLicenseTypeFromPrefix.
            ParseLicenseTypeFromPrefixCall (encKey, ref eLicenseType, ref bIsEvaluation);

            chPrefix  = CharAccessor.aemt (strKey, 0);
            // The first character of the processed key becomes the prefix string that is passed to
            // KeyRegistrar.aont.
            strPrefix = CharDecoder.aolb (ref chPrefix);

            if ( eLicenseType == ELicenseType.PermanentComputerName )
            {
                SelfHolder516.uxh ();
            }

            strDecoded = strKey;
            // The buffer starts as a copy of the key text, so any position the loop does not
            // overwrite keeps its original character.
            sbKey      = StringEncoder.afap (strKey);

            LogWriter.aokx (m_pubLicenseManager, MessageFormatter.szv (StringTable.Resolve (114456), strDecoded));

            nLength = SelfHolder385.une (strKey);

            // Keys with fewer than 24 characters skip the reordering and are passed on unchanged
            // as strDecoded. The loop covers up to 25 positions and skips any source index at or
            // past the length, so a 24-character key has index 24 skipped.
            if ( nLength >= 24 )
            {
                for ( i = 0; i < 25; i++ )
                {
                    if ( i >= SelfHolder385.une (strKey) )
                    {
                        continue;
                    }

                    ch      = CharAccessor.aemt (strKey, i);
                    nTarget = m_aScrambleOrder [ i ];

                    // Targets past the end of the key are dropped, so CharWriter.aold never gets a
                    // position outside the text length.
                    if ( nTarget >= nLength )
                    {
                        continue;
                    }

                    CharWriter.aold (sbKey, nTarget, ch);
                }

                strDecoded = SelfHolder0302.ToText (sbKey);
            }

            LogWriter.aokx (m_pubLicenseManager, MessageFormatter.szv (StringTable.Resolve (113318), strDecoded));

            // Passes the evaluation flag from the prefix on before the key is registered.
            LicenseValidator4.aonx (this, bIsEvaluation);

            return KeyRegistrar.aont (this, strDecoded, strEncryptionKey, strPrefix, eLicenseType);
        }

        /// <summary>
        /// Returns nCount machine keys, or an empty list when StringHelper.tcg holds for
        /// LicenseManagerHelper.akql of the manager.
        /// </summary>
        internal ArrayList CollectMachineIds (int nCount)
        {
            int       i;
            string    strBody    = string.Empty;
            ArrayList keyList    = ArrayListFactory.amjx ();

            if ( StringHelper.tcg (LicenseManagerHelper.akql (m_pubLicenseManager)) )
            {
                return keyList;
            }

            string strKey = string.Empty;

            for ( i = 0; i < nCount; i++ )
            {
                // Reads and decodes again until MachineNameDecoder.aoob gives a string whose
                // SelfHolder385.une count is nonzero, so every entry added is non-empty.
                while ( SelfHolder385.une (strKey) == 0 )
                {
                    strBody = MachineNameReader.aonz (this);
                    strKey  = MachineNameDecoder.aoob (this, strBody);
                }

                ArrayListAppender.amjz (keyList, strKey);

                // Clearing strKey makes the while loop run again on the next pass; without it the
                // first key would be appended nCount times.
                strKey = string.Empty;
            }

            return keyList;
        }

        /// <summary>
        /// Maps the first character of s to a license type and evaluation flag. For a null or empty
        /// s, the indexing throws, the exception is swallowed, and the result is permanent generic.
        /// Any letter outside the enum falls to default and gives generic with evaluation set; for
        /// example "Xabc" yields PermanentGeneric and true, while "Babc" yields PermanentActivation
        /// and true.
        /// </summary>
        internal static void ParseLicenseTypeFromPrefix (string s, ref ELicenseType eLicType, ref bool bIsEvaluation)
        {
            ELicenseTypePrefix eLicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;

            try
            {
                eLicenseTypePrefix = (ELicenseTypePrefix)s [ 0 ];
            }
            catch
            { }

            switch ( eLicenseTypePrefix )
            {
                case ELicenseTypePrefix.PrefixPermanentGeneric:
                    eLicType     = ELicenseType.PermanentGeneric;
                    bIsEvaluation = false;
                    break;
                case ELicenseTypePrefix.PrefixEvaluationGeneric:
                    eLicType     = ELicenseType.PermanentGeneric;
                    bIsEvaluation = true;
                    break;
                case ELicenseTypePrefix.PrefixPermanentActivation:
                    eLicType     = ELicenseType.PermanentActivation;
                    bIsEvaluation = false;
                    break;
                case ELicenseTypePrefix.PrefixEvaluationActivation:
                    eLicType     = ELicenseType.PermanentActivation;
                    bIsEvaluation = true;
                    break;
                case ELicenseTypePrefix.PrefixPermanentComputerName:
                    eLicType     = ELicenseType.PermanentComputerName;
                    bIsEvaluation = false;
                    break;
                case ELicenseTypePrefix.PrefixEvaluationComputerName:
                    eLicType     = ELicenseType.PermanentComputerName;
                    bIsEvaluation = true;
                    break;
                case ELicenseTypePrefix.PrefixPermanentUserDefined:
                    eLicType     = ELicenseType.PermanentComputerKey;
                    bIsEvaluation = false;
                    break;
                case ELicenseTypePrefix.PrefixEvaluationUserDefined:
                    eLicType     = ELicenseType.PermanentComputerKey;
                    bIsEvaluation = true;
                    break;
                default:
                    eLicType     = ELicenseType.PermanentGeneric;
                    bIsEvaluation = true;
                    break;
            }
        }

        /// <summary>
        /// Decode calls this wrapper, which leaves the mapping to LicenseReader2.aonv.
        /// </summary>
        private static void ParseLicenseTypeFromPrefixCall (string s, ref ELicenseType eLicType, ref bool bIsEvaluation)
        {
            LicenseReader2.aonv (s, ref eLicType, ref bIsEvaluation);
        }

        /// <summary>
        /// Always returns true. A nonzero uiLicenseID is stored as given. A zero ID is replaced by
        /// the clock value from Clock.zde converted by DateTicksConverter.amep and cast to uint.
        /// All other fields go to LicenseWriter2.aood.
        /// </summary>
        internal bool ApplyLicenseDetails (string prefix, uint uiLicenseID, int productId, int majorVer, int minorVer,
            int[] aFeatures, string encryptionKey, DateTime expiresAt, int expDuration, int numberOfLicenses,
            ELicenseType eLicenseType, string machineId)
        {
            if ( uiLicenseID != 0 )
            {
                m_uiGeneratedLicenseID = uiLicenseID;
            } else
            {
                var now = Clock.zde ();

                m_uiGeneratedLicenseID = (uint)DateTicksConverter.amep (ref now);
            }

            LicenseWriter2.aood (this, prefix, productId, majorVer, minorVer, aFeatures, encryptionKey, expiresAt,
                                 expDuration, numberOfLicenses, eLicenseType, machineId);

            return true;
        }

        /// <summary>
        /// Composes the unsigned key body: three fixed numeric segments, then the optional count,
        /// duration, feature and date segments, each recording its bit in nFlags. The header is
        /// prepended last, because the flags are only known once every optional segment has been
        /// decided.
        /// </summary>
        private string BuildLicenseKeyBody ()
        {
            int           nFlags, nNumberOfLicenses, nDuration, nFeatureSet;
            int           nMonth, nDay, nYear;
            string        strLicenses, strDuration, strFeature;
            bool          bIsEvaluation;
            DateTime      expiresAt;
            StringBuilder sbKey = SelfHolder0262.tlm ();

            nFlags = 0;

            SelfHolder0162.tks (sbKey, IntFormatter2.aoof (this, ProductCodeFormatter.aoln (this), StringTable.Resolve (112117)));
            SelfHolder0162.tks (sbKey, IntFormatter2.aoof (this, DomainReader2.aolr (this), StringTable.Resolve (112117)));
            SelfHolder0162.tks (sbKey, IntFormatter2.aoof (this, ComputerNameReader.aolt (this), StringTable.Resolve (112117)));

            nNumberOfLicenses = m_nNumberOfLicenses;

            // A single license adds no segment. ValidateKey then falls back to a default from the
            // string table for the count.
            if ( nNumberOfLicenses > 1 )
            {
                strLicenses = IntFormatter2.aoof (this, nNumberOfLicenses, StringTable.Resolve (112099));
                SelfHolder0162.tks (sbKey, TextAppender2.aooh (this, strLicenses));
                nFlags |= 2;
            }

            bIsEvaluation = EvaluationChecker.aolx (this);

            // A duration is written only for evaluation keys with a positive
            // LicenseCountReader.aolz value. It is capped at 4095 (0xFFF, the largest
            // three-hex-digit value), which matches the 3-character duration segment ValidateKey
            // reads. For example, 5000 is written as 4095.
            if ( bIsEvaluation && LicenseCountReader.aolz (this) > 0 )
            {
                nDuration = LicenseCountReader.aolz (this);

                if ( nDuration > 4095 )
                {
                    nDuration = 4095;
                }

                strDuration = IntFormatter2.aoof (this, nDuration, StringTable.Resolve (112094));
                SelfHolder0162.tks (sbKey, TextAppender2.aooh (this, strDuration));
                nFlags |= 4;
            }

            // Bit 1 is set if any of the four feature sets is nonzero, and then all four sets are
            // written, including the zero ones. ValidateKey always reads features as one
            // 8-character block.
            for ( nFeatureSet = 0; nFeatureSet < 4; nFeatureSet++ )
            {
                if ( KeySegmentReader.aomb (m_pubLicenseManager, nFeatureSet) != 0 )
                {
                    nFlags |= 1;
                }
            }

            if ( ( nFlags & 1 ) == 1 )
            {
                for ( nFeatureSet = 0; nFeatureSet < 4; nFeatureSet++ )
                {
                    strFeature = IntFormatter2.aoof (this, KeySegmentReader.aomb (m_pubLicenseManager, nFeatureSet),
                                                     StringTable.Resolve (112083));
                    SelfHolder0162.tks (sbKey, TextAppender2.aooh (this, strFeature));
                }
            }

            if ( bIsEvaluation )
            {
                expiresAt = ExpiryDateProvider.aomd (this);

                // A date goes in only for evaluation keys whose expiry is not DateTime.MinValue
                // under DateComparer.abuv and whose year lies strictly between 2000 and 3000.
                if ( DateComparer.abuv (expiresAt, DateTime.MinValue) && YearExtractor.aomf (ref expiresAt) > 2000 &&
                     YearExtractor.aomf (ref expiresAt) < 3000 )
                {
                    nFlags |= 8;

                    nDay    = DayExtractor.aomh (this);
                    nMonth  = MinuteExtractor.aomj (this);
                    nYear   = SecondExtractor.aoml (this);
                    // The year is stored as an offset from 2000 and capped at 255 to fit two hex
                    // digits; 2030 becomes 30, and 2299 becomes 255. ValidateKey adds 2000 back.
                    nYear  -= 2000;

                    if ( nYear > 255 )
                    {
                        nYear = 255;
                    }

                    // Month, day and year are written in this order (5 characters in all), which
                    // matches how ValidateKey splits the date segment.
                    SelfHolder0162.tks (sbKey, IntFormatter2.aoof (this, nMonth, StringTable.Resolve (112080)));
                    SelfHolder0162.tks (sbKey, TextAppender2.aooh (this, IntFormatter2.aoof (this, nDay, StringTable.Resolve (112083))));
                    SelfHolder0162.tks (sbKey, TextAppender2.aooh (this, IntFormatter2.aoof (this, nYear, StringTable.Resolve (112083))));
                }
            }

            // Each insert at position 0 pushes the earlier text right, so the key starts with the
            // prefix letter, then the formatted constant 8, then the flags. ValidateKey therefore
            // finds the flags at offset 2.
            StringInserter.aomn (sbKey, 0, TextAppender2.aooh (this, IntFormatter2.aoof (this, nFlags, StringTable.Resolve (112083))));
            StringInserter.aomn (sbKey, 0, IntFormatter2.aoof (this, 8, StringTable.Resolve (112080)));
            CharAppender.aomp (sbKey, 0, (char)m_lngLicenseTypePrefix);

            return SelfHolder0302.ToText (sbKey);
        }

        /// <summary>
        /// Signs the body and scrambles the result. For types other than generic and activation,
        /// the encoded machine ID is appended to the text that is signed but not to the key itself,
        /// so the checker must supply the same machine ID. An empty signature under
        /// StringHelper.tcg yields an empty result.
        /// </summary>
        private string SignAndScramble (string strBody)
        {
            string        strResult, strMachineID, strSigned, strSignature;
            ELicenseType  eLicenseType;
            StringBuilder sbKey;
            int           nLength, i;
            char          ch;

            strResult    = string.Empty;
            strMachineID = HostIdentifierProvider.aomr (this);

            LogWriter.aokx (m_pubLicenseManager, StringJoiner.szx (StringTable.Resolve (112481), MachineIdProvider.akqp (m_pubLicenseManager)));

            eLicenseType = ComputerNameReader2.aomt (this);
            strSigned    = strBody;

            if ( eLicenseType != ELicenseType.PermanentGeneric && eLicenseType != ELicenseType.PermanentActivation )
            {
                if ( !StringHelper.tcg (strMachineID) )
                {
                    strMachineID = KeyEncoder.aomv (strMachineID);
                    strSigned    = StringJoiner.szx (strSigned, strMachineID);
                }
            }

            strSignature = KeyEncryptor.aomx (m_crypto, strSigned, LicenseManagerHelper.akql (m_pubLicenseManager));

            if ( !StringHelper.tcg (strSignature) )
            {
                strBody = StringJoiner.szx (strBody, strSignature);
                sbKey   = InstanceHolder520.aeex (SelfHolder385.une (strBody));
                nLength = SelfHolder385.une (strBody);

                // The first 25 output positions take body characters from the m_aScrambleOrder
                // positions, and the rest are copied in place. This is the reverse of the mapping
                // in Decode.
                for ( i = 0; i < 25; i++ )
                {
                    ch = CharAccessor.aemt (strBody, m_aScrambleOrder [ i ]);
                    StringInserter.aomn (sbKey, i, CharDecoder.aolb (ref ch));
                }

                for ( i = 25; i < nLength; i++ )
                {
                    ch = CharAccessor.aemt (strBody, i);
                    StringInserter.aomn (sbKey, i, CharDecoder.aolb (ref ch));
                }

                strResult = SelfHolder0302.ToText (sbKey);
            }

            LogWriter.aokx (m_pubLicenseManager, StringJoiner.szx (StringTable.Resolve (111134), strResult));
            return strResult;
        }

        /// <summary>
        /// Cuts the input into nCount pieces of nStride characters, starting at 0. Pieces whose
        /// SelfHolder385.une count is zero are skipped. Each remaining piece contributes its length
        /// and StringHasher.amjj hash, formatted with a table string and passed through
        /// MaskedTextWrapper.wlf, to the joined output.
        /// </summary>
        private string HashSegments (string strInputString, int nCount, int nOffset, int nStride)
        {
            string s = string.Empty;

            int    i, nPos;
            string substr;
            string itemStr;
            ulong  hash;

            for ( i = 0, nPos = 0; i < nCount; i++, nPos += nStride )
            {
                substr = SelfHolder144.xhh (strInputString, nPos, nStride);

                if ( SelfHolder385.une (substr) != 0 )
                {
                    hash    = StringHasher.amjj (substr);
                    itemStr = MessageFormatter.szv (MessageFormatter.szv (StringTable.Resolve (111237), (object)SelfHolder385.une (substr)), (object)hash);
                    itemStr = MaskedTextWrapper.wlf (itemStr);

                    s = StringJoiner.szx (s, itemStr);
                }
            }

            return s;
        }

        /// <summary>
        /// The stride is the integer quotient of the length and nCount: 10 characters with nCount 3
        /// give stride 3 and pieces at 0, 3 and 6, and the last character lies in no piece. An
        /// nCount of 0 throws DivideByZeroException. Every item carries the same nIndex together
        /// with HashFormatter.aomz of its piece.
        /// </summary>
        private string HashSegmentsHex (string strInputString, int nCount, int nIndex)
        {
            string s = string.Empty;

            int    i, nPos, nStride;
            string substr;
            string itemStr;
            uint   value;

            nStride = SelfHolder385.une (strInputString) / nCount;

            for ( i = 0, nPos = 0; i < nCount; i++, nPos += nStride )
            {
                substr = SelfHolder144.xhh (strInputString, nPos, nStride);

                if ( SelfHolder385.une (substr) != 0 )
                {
                    value   = HashFormatter.aomz (substr, 16);
                    itemStr = MessageFormatter.szv (MessageFormatter.szv (StringTable.Resolve (118041), (object)nIndex), (object)value);

                    s = StringJoiner.szx (s, itemStr);
                }
            }

            return s;
        }

        private void SetEvaluation (bool blnIsEvaluation)
        {
            m_blnIsEvaluation = blnIsEvaluation;
        }

        /// <summary>
        /// Negative parse results and 4-character text come back unchanged. Two-character years
        /// 96–99 become 19xx and any other two-digit value becomes 20xx: "97" gives 1997, "05"
        /// gives 2005 and "95" gives 2095. Other lengths return the parsed value as it is.
        /// </summary>
        private int ReadYear (string text)
        {
            var year = IntParser.vjp (text);

            if ( year < 0 )
            {
                return year;
            }

            if ( SelfHolder385.une (text) == 4 )
            {
                return year;
            }

            if ( SelfHolder385.une (text) == 2 )
            {
                if ( year < 96 || year > 99 )
                {
                    year += 2000;
                } else
                {
                    year += 1900;
                }
            }

            return year;
        }

        private string FormatNumber (int value, string format)
        {
            return DateFormatter3.amwh (ref value, format);
        }

        /// <summary>
        /// Replaces each '0' with the cursor letter and advances the cursor, skipping I, L and O
        /// and wrapping from past 'Z' back to 'G'. Starting at 'H', "00" becomes "HJ". Every other
        /// character is copied unchanged.
        /// </summary>
        private string EncodeZeros (string text)
        {
            StringBuilder sb = SelfHolder0262.tlm ();

            for ( var i = 0; i < SelfHolder385.une (text); i++ )
            {
                char ch = CharAccessor.aemt (text, i);

                if ( ch == '0' )
                {
                    StringBuilderAppender.afar (sb, (char)m_nNextSubstituteChar);

                    m_nNextSubstituteChar++;

                    if ( m_nNextSubstituteChar > 'Z' )
                    {
                        m_nNextSubstituteChar = 'G';
                    } else
                    if ( m_nNextSubstituteChar == 'I' || m_nNextSubstituteChar == 'L' || m_nNextSubstituteChar == 'O' )
                    {
                        m_nNextSubstituteChar++;
                    }
                } else
                {
                    StringBuilderAppender.afar (sb, ch);
                }
            }

            return SelfHolder0302.ToText (sb);
        }

        /// <summary>
        /// Every character at or above 'G' becomes '0', and lower characters, such as digits and
        /// A–F, are kept. This undoes EncodeZeros, but lowercase letters also turn into '0' because
        /// their codes lie above 'G'.
        /// </summary>
        private string DecodeZeros (string text)
        {
            StringBuilder sb = SelfHolder0262.tlm ();

            for ( var i = 0; i < SelfHolder385.une (text); i++ )
            {
                char ch = CharAccessor.aemt (text, i);

                if ( ch < 'G' )
                {
                    StringBuilderAppender.afar (sb, ch);
                } else
                {
                    StringBuilderAppender.afar (sb, '0');
                }
            }

            return SelfHolder0302.ToText (sb);
        }

        /// <summary>
        /// An expiry date other than MinValue, or a positive duration, turns the evaluation flag
        /// on, and nothing here turns it off. The switches read m_eLicenseType's numeric value as a
        /// prefix letter, and a value that matches no case is stored unchanged.
        /// </summary>
        private void UpdateLicenseTypePrefix ()
        {
            if ( DateComparer.abuv (m_expirationDate, DateTime.MinValue) )
            {
                m_blnIsEvaluation = true;
            }

            if ( m_lngExpirationDuration > 0 )
            {
                m_blnIsEvaluation = true;
            }

            if ( m_blnIsEvaluation )
            {
                // Evaluation keys take the evaluation letter of their pair. For example, type
                // value 'C' with an expiry date set gives 'D', and 'A', 'B' or 'F' give 'B'.
                switch ( (ELicenseTypePrefix)m_eLicenseType )
                {
                    case ELicenseTypePrefix.PrefixPermanentActivation:
                    case ELicenseTypePrefix.PrefixEvaluationActivation:
                    case (ELicenseTypePrefix)'F':
                        m_lngLicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationActivation;
                        return;
                    case ELicenseTypePrefix.PrefixPermanentComputerName:
                        m_lngLicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationComputerName;
                        return;
                    case ELicenseTypePrefix.PrefixPermanentGeneric:
                        m_lngLicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationGeneric;
                        return;
                    case ELicenseTypePrefix.PrefixPermanentUserDefined:
                    case ELicenseTypePrefix.PrefixEvaluationUserDefined:
                        m_lngLicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationUserDefined;
                        return;
                    default:
                        m_lngLicenseTypePrefix = (ELicenseTypePrefix)m_eLicenseType;
                        return;
                }
            }

            // For permanent keys, every case, including default, stores the type's own value as
            // the prefix.
            switch ( (ELicenseTypePrefix)m_eLicenseType )
            {
                case ELicenseTypePrefix.PrefixPermanentActivation:
                    m_lngLicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentActivation;
                    return;
                case ELicenseTypePrefix.PrefixPermanentComputerName:
                    m_lngLicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentComputerName;
                    return;
                case ELicenseTypePrefix.PrefixPermanentUserDefined:
                    m_lngLicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentUserDefined;
                    return;
                case ELicenseTypePrefix.PrefixPermanentGeneric:
                    m_lngLicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
                    return;
                default:
                    m_lngLicenseTypePrefix = (ELicenseTypePrefix)m_eLicenseType;
                    return;
            }
        }

        /// <summary>
        /// Returns an empty string and leaves nPos alone when fewer than nCount characters remain.
        /// With a length of 10, nPos 8 and nCount 3, the result is empty and nPos stays 8.
        /// Otherwise it returns the segment and advances nPos by nCount.
        /// </summary>
        private string ReadSegment (string text, int nCount, ref int nPos)
        {
            if ( nPos + nCount > SelfHolder385.une (text) )
            {
                return string.Empty;
            }

            string segment = SelfHolder144.xhh (text, nPos, nCount);

            nPos = nPos + nCount;

            return segment;
        }

        /// <summary>
        /// Sets m_bIsValid false and stores eLicenseType before any check, so an early return
        /// leaves the engine invalid. A true result means only that parsing reached the end without
        /// an exception. Whether the key counts as valid is then read from IsValid(), because a
        /// short duration segment clears bIsValid while the method still returns true.
        /// </summary>
        private bool ValidateKey (string strKey, string strEncryptionKey, string strPrefix, ELicenseType eLicenseType)
        {
            bool   bIsValid = true;
            int    nLength, nBodyLength, nPos, nFeatureValue, nSegment, nDatePos, nDigits, nDay, nMonth, nYear;
            long   lFlags, lFeatureSet;
            string strMessage, strBody, strSignature, strData, strVersion;
            string strProductID, strMajor, strMinor, strLicenses, strLicensesHex;
            string strDurationHex, strDuration, strFeatures;
            string strSet1, strSet2, strSet3, strSet4;
            string strDate, strMonth, strDayHex, strDay, strYearHex, strYear;

            m_bIsValid     = false;
            m_eLicenseType = eLicenseType;

            try
            {
                nLength = SelfHolder385.une (strKey);

                if ( nLength == 0 )
                {
                    strMessage = SelfHolder0432.tmv (StringTable.Resolve (118148), ReadOnlySpan<object>.Empty);
                    LogWriter.aokx (m_pubLicenseManager, strMessage);
                    return false;
                }

                if ( nLength < 17 )
                {
                    strMessage = SelfHolder0432.tmv (StringTable.Resolve (118238), ReadOnlySpan<object>.Empty);
                    LogWriter.aokx (m_pubLicenseManager, strMessage);
                    return false;
                }

                // Validation needs a nonempty MachineIdProvider.akqp value, which is also passed
                // to the signature check.
                if ( StringHelper.tcg (MachineIdProvider.akqp (m_pubLicenseManager)) )
                {
                    strMessage = SelfHolder0432.tmv (StringTable.Resolve (117803), ReadOnlySpan<object>.Empty);
                    LogWriter.aokx (m_pubLicenseManager, strMessage);
                    return false;
                }

                // The flags sit at offsets 2–3 and are read as hex, so each optional field adds to
                // the 10-character base. Flags 3 (count and features) give 10+4+8 = 22, and flags
                // 15 give 10+4+8+3+5 = 30.
                lFlags      = SelfHolder540.uzd (HexEncoder.aooj (this, SelfHolder144.xhh (strKey, 2, 2)), 16);
                nBodyLength = 10;

                if ( ( lFlags & 2L ) == 2L )
                {
                    nBodyLength += 4;
                }

                if ( ( lFlags & 1L ) == 1L )
                {
                    nBodyLength += 8;
                }

                if ( ( lFlags & 4L ) == 4L )
                {
                    nBodyLength += 3;
                }

                if ( ( lFlags & 8L ) == 8L )
                {
                    nBodyLength += 5;
                }

                if ( SelfHolder385.une (strKey) < nBodyLength )
                {
                    strMessage = SelfHolder0432.tmv (StringTable.Resolve (117886), ReadOnlySpan<object>.Empty);
                    LogWriter.aokx (m_pubLicenseManager, strMessage);
                    return false;
                }

                strBody      = SelfHolder144.xhh (strKey, 0, nBodyLength);
                // The signature is always the last 16 characters, whatever the body length.
                strSignature = SelfHolder144.xhh (strKey, nLength - 16, 16);

                // Mirrors SignAndScramble: for machine-bound types, the encoded machine ID is
                // appended to the text being verified. m_strMachineID is overwritten with its
                // encoded form, so MachineID returns that form afterwards.
                if ( SelfHolder385.une (m_strMachineID) > 0 && eLicenseType != ELicenseType.PermanentGeneric &&
                     eLicenseType != ELicenseType.PermanentActivation )
                {
                    m_strMachineID = KeyEncoder.aomv (m_strMachineID);
                    strBody        = StringJoiner.szx (strBody, m_strMachineID);
                }

                if ( SelfHolder385.une (strSignature) != 16 )
                {
                    return false;
                }

                LogWriter.aokx (m_pubLicenseManager, MessageFormatter.szv (StringTable.Resolve (117830), strBody));

                try
                {
                    // An exception thrown by the verifier counts as a failed check, not as an
                    // error to report.
                    if ( !SignatureVerifier2.aond (m_crypto, strSignature, strBody, MachineIdProvider.akqp (m_pubLicenseManager)) )
                    {
                        LogWriter.aokx (m_pubLicenseManager,
                                        MessageFormatter.szv (StringTable.Resolve (117604), MachineIdProvider.akqp (m_pubLicenseManager)));
                        return false;
                    }
                }
                catch
                {
                    return false;
                }

                LogWriter.aokx (m_pubLicenseManager, SelfHolder0432.tmv (StringTable.Resolve (117659), ReadOnlySpan<object>.Empty));

                SelfHolder4262.yda (strKey, nBodyLength, 16);

                strData = strKey;

                LogWriter.aokx (m_pubLicenseManager, MessageFormatter.szv (StringTable.Resolve (116733), strData));

                // The reads walk the key in the fixed layout: 1 skipped prefix character, 1
                // version character, 2 skipped flag characters, then 2 each for product, major and
                // minor, which makes up the 10-character base.
                nPos = 0;

                ByteReader2.aool (this, strData, 1, ref nPos);
                strVersion = StringSlicer.aoon (this, ByteReader2.aool (this, strData, 1, ref nPos), 1, 4);

                LogWriter.aokx (m_pubLicenseManager, MessageFormatter.szv (StringTable.Resolve (117757), strVersion));

                ByteReader2.aool (this, strData, 2, ref nPos);

                strProductID    = ByteReader2.aool (this, strData, 2, ref nPos);
                m_nProductID    = IntParser.vjp (strProductID);
                strMajor        = ByteReader2.aool (this, strData, 2, ref nPos);
                m_nMajorVersion = IntParser.vjp (strMajor);
                strMinor        = ByteReader2.aool (this, strData, 2, ref nPos);
                m_nMinorVersion = IntParser.vjp (strMinor);

                // Default count from the string table, used when flag bit 2 is clear.
                strLicenses = StringTable.Resolve (117725);

                if ( ( lFlags & 2L ) == 2L )
                {
                    strLicensesHex = HexEncoder.aooj (this, ByteReader2.aool (this, strData, 4, ref nPos));
                    strLicenses    = StringSlicer.aoon (this, strLicensesHex, 1, 4);
                }

                m_nNumberOfLicenses = IntParser.vjp (strLicenses);

                if ( ( lFlags & 4L ) == 4L )
                {
                    strDurationHex = HexEncoder.aooj (this, ByteReader2.aool (this, strData, 3, ref nPos));
                    strDuration    = StringSlicer.aoon (this, strDurationHex, 1, 3);

                    // A duration shorter than 3 characters marks the key invalid, but parsing
                    // continues.
                    if ( SelfHolder385.une (strDuration) < 3 )
                    {
                        bIsValid = false;
                    }

                    m_lngExpirationDuration = IntParser.vjp (strDuration);
                }

                if ( ( lFlags & 1L ) == 1L )
                {
                    // The 8 feature characters split into four 2-character hex pieces, which are
                    // stored through KeyRecordWriter.aonj in sets 0–3 of the manager rather than
                    // in m_aFeatures; Features() reads them back from the manager.
                    strFeatures = ByteReader2.aool (this, strData, 8, ref nPos);

                    nSegment  = 0;
                    strSet1   = HexEncoder.aooj (this, SelfHolder144.xhh (strFeatures, nSegment, 2));
                    nSegment += 2;
                    strSet1   = StringSlicer.aoon (this, strSet1, 1, 4);
                    strSet2   = HexEncoder.aooj (this, SelfHolder144.xhh (strFeatures, nSegment, 2));
                    nSegment += 2;
                    strSet2   = StringSlicer.aoon (this, strSet2, 1, 4);
                    strSet3   = HexEncoder.aooj (this, SelfHolder144.xhh (strFeatures, nSegment, 2));
                    nSegment += 2;
                    strSet3   = StringSlicer.aoon (this, strSet3, 1, 4);
                    strSet4   = HexEncoder.aooj (this, SelfHolder144.xhh (strFeatures, nSegment, 2));
                    nSegment += 2;
                    strSet4   = StringSlicer.aoon (this, strSet4, 1, 4);

                    lFeatureSet   = 0L;
                    nFeatureValue = IntParser.vjp (strSet1);
                    KeyRecordWriter.aonj (m_pubLicenseManager, lFeatureSet, nFeatureValue);
                    lFeatureSet++;
                    nFeatureValue = IntParser.vjp (strSet2);
                    KeyRecordWriter.aonj (m_pubLicenseManager, lFeatureSet, nFeatureValue);
                    lFeatureSet++;
                    nFeatureValue = IntParser.vjp (strSet3);
                    KeyRecordWriter.aonj (m_pubLicenseManager, lFeatureSet, nFeatureValue);
                    lFeatureSet++;
                    nFeatureValue = IntParser.vjp (strSet4);
                    KeyRecordWriter.aonj (m_pubLicenseManager, lFeatureSet, nFeatureValue);
                }

                if ( ( lFlags & 8L ) == 8L )
                {
                    strDate = ByteReader2.aool (this, strData, 5, ref nPos);

                    if ( !StringHelper.tcg (strDate) )
                    {
                        nDatePos   = 0;
                        nDigits    = 1;
                        // The month is one character taken as it is, while day and year are two
                        // characters each and go through HexEncoder.aooj.
                        strMonth   = StringSlicer.aoon (this, SelfHolder144.xhh (strDate, nDatePos, nDigits), 1, nDigits);
                        nDatePos  += nDigits;
                        nDigits    = 2;
                        strDayHex  = HexEncoder.aooj (this, SelfHolder144.xhh (strDate, nDatePos, nDigits));
                        strDay     = StringSlicer.aoon (this, strDayHex, 1, nDigits);
                        nDatePos  += nDigits;
                        nDigits    = 2;
                        strYearHex = HexEncoder.aooj (this, SelfHolder144.xhh (strDate, nDatePos, nDigits));
                        strYear    = StringSlicer.aoon (this, strYearHex, 1, nDigits);

                        nDay   = IntParser.vjp (strDay);
                        nMonth = IntParser.vjp (strMonth);
                        nYear  = IntParser.vjp (strYear) + 2000;

                        // The range check does not test month length, so day 31 in month 2 passes
                        // it and the DateTime constructor throws, which the outer catch turns into
                        // a false result. The time 23:59:59 keeps the whole last day inside the
                        // license. Values outside the range leave the previous expiry date in
                        // place.
                        if ( nDay >= 1 && nDay <= 31 && nMonth >= 1 && nMonth <= 12 && nYear >= 1999 && nYear < 3000 )
                        {
                            m_expirationDate = new DateTime (nYear, nMonth, nDay, 23, 59, 59);
                        }
                    }
                }

                if ( !bIsValid )
                {
                    LogWriter.aokx (m_pubLicenseManager, SelfHolder0432.tmv (StringTable.Resolve (115275), ReadOnlySpan<object>.Empty));
                } else
                {
                    LogWriter.aokx (m_pubLicenseManager, SelfHolder0432.tmv (StringTable.Resolve (115360), ReadOnlySpan<object>.Empty));
                }

                m_bIsValid = bIsValid;
            }
            catch ( Exception ex )
            {
                LogWriter.aokx (m_pubLicenseManager,
                                SelfHolder0432.tmv (StringJoiner.szx (StringTable.Resolve (115438), ExceptionFormatter.taw (ex)),
                                                    ReadOnlySpan<object>.Empty));
                m_bIsValid = false;
                return false;
            }

            return true;
        }

        #endregion Methods

        #region Properties

        public override bool IsValid ()
        {
            return m_bIsValid;
        }

        public override string Prefix ()
        {
            return m_strPrefix;
        }

        public override uint LicenseID ()
        {
            return m_uiLicenseID;
        }

        public override int ProductID
        {
            get { return m_nProductID; }
        }

        public override int MajorVersion
        {
            get { return m_nMajorVersion; }
        }

        public override int MinorVersion
        {
            get { return m_nMinorVersion; }
        }

        /// <summary>
        /// Reads the feature set from the license manager through FeatureChecker.ahut, not from
        /// m_aFeatures.
        /// </summary>
        public override int Features (int featureSet)
        {
            return FeatureChecker.ahut (m_pubLicenseManager, featureSet);
        }

        /// <summary>
        /// Returns -1 when no expiry date is set (DateTime.MinValue); the day and year getters
        /// below follow the same rule.
        /// </summary>
        public override int ExpirationMonth
        {
            get
            {
                if ( DateComparer.abuv (m_expirationDate, DateTime.MinValue) )
                {
                    return MonthExtractor.aonl (ref m_expirationDate);
                }

                return -1;
            }
        }

        public override int ExpirationYear
        {
            get
            {
                if ( DateComparer.abuv (m_expirationDate, DateTime.MinValue) )
                {
                    return YearExtractor.aomf (ref m_expirationDate);
                }

                return -1;
            }
        }

        public override int ExpirationDay
        {
            get
            {
                if ( DateComparer.abuv (m_expirationDate, DateTime.MinValue) )
                {
                    return DayExtractor2.aonn (ref m_expirationDate);
                }

                return -1;
            }
        }

        public override DateTime ExpirationDate
        {
            get { return m_expirationDate; }
        }

        /// <summary>
        /// -1 means no duration was set or read.
        /// </summary>
        public override int ExpirationDuration
        {
            get { return m_lngExpirationDuration; }
        }

        public override int NumberOfLicenses
        {
            get { return m_nNumberOfLicenses; }
        }

        public override string EncryptionKey
        {
            get { return m_strEncryptionKey; }
        }

        /// <summary>
        /// ValidateKey reads this value for machine-bound types and replaces it with its encoded
        /// form.
        /// </summary>
        public override string MachineID
        {
            get { return m_strMachineID; }
            set { m_strMachineID = value; }
        }

        public override ELicenseType LicenseType
        {
            get { return m_eLicenseType; }
        }

        public override bool IsEvaluation
        {
            get { return m_blnIsEvaluation; }
        }

        public ELicenseTypePrefix LicenseTypePrefix
        {
            get { return m_lngLicenseTypePrefix; }
        }

        public LicenceManager LicenseManager
        {
            get { return m_pubLicenseManager; }
            set { m_pubLicenseManager = value; }
        }

        #endregion Properties
    }
}
