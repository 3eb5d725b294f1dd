/*
 * Turns a stored code template into a source file for one client platform, with license, product
 * and web-service settings written in as a header of directives. GenerateCode asks GetTemplateData
 * for the folder and file of the chosen target, reads the whole file, returns its bare file name
 * through the ref parameter and hands the text to GenerateCodeFromTemplate. That method builds one
 * directive per setting, each wrapped in the [##=[ and ]=##] markers, strips those markers from
 * the template text and puts the directives in front of it. The only state kept between calls is
 * the templates root folder set by the constructor.
 */
using System.Text;
using System.IO;
using System;
using System.ComponentModel;

using QlmWin32Utils;

using QlmLicenseLib;
using QlmWebResponseLib;
using QlmServerUtils;
using QlmCaptchaLib;
using QlmUIUtils;
using System.Windows.Forms;





namespace QlmUIUtils
{

   
    /// <summary>
    /// Summary description for CodeGenerator.
    /// </summary>
    public class CodeGenerator
    {

        

        /// <summary>
        /// Base of every folder path built in GetTemplateData. It is set once by the constructor
        /// and never reassigned, so all templates used by one instance come from the same tree.
        /// </summary>
        private string templatesRootFolder;

        /// <summary>
        /// Client platforms a template can be generated for. The Description attributes attach
        /// display text that can be read through the ComponentModel API, while the code here only
        /// switches on the values. A member with no case in GetTemplateData, such as Java or
        /// Python, makes GenerateCode return an empty string.
        /// </summary>
        public enum CodeGenTarget
        {
            [Description(".NET")]
            DotNet,
            [Description("VB6")]
            VB6,       
            [Description("VC++")]
            VC,
            [Description("Managed C++")]
            ManagedCplusplus,
            /// <summary>
            /// Other has a case in GenerateCodeFromTemplate that writes nothing, and no case in
            /// GetTemplateData, so through GenerateCode it always yields an empty string.
            /// </summary>
            [Description("Other")]
            Other,
            [Description("Delphi/Pascal")]
            DelphiPascal,
            [Description("C++ Builder")]
            CppBuilder,
            /// <summary>
            /// QtWindows5 and QtWindows6 share one directive block in GenerateCodeFromTemplate, but
            /// GetTemplateData maps them to different template folders.
            /// </summary>
            [Description("Qt 5.x C++ Windows")]
            QtWindows5,         
            [Description("Qt 6.x C++ Windows")]
            QtWindows6,
            [Description("Android/Java")]
            Android_Java,
            [Description("iOS/ObjectiveC")]
            iOS_ObjectiveC,
            [Description("Java")]
            Java,
            [Description("Javascript")]
            Javascript,
            [Description("OSX/ObjectiveC")]
            OSX_ObjectiveC,
            [Description("OSX/Swift")]
            OSX_Swift,
            [Description("PHP")]
            Php,
            [Description("Qt C++ Cross Platform")]
            Qt_CrossPlatform,
            [Description("JUCE C++")]
            Juce,
            [Description("Linux C++")]
            Linux_Cpp,
            [Description("Python")]
            Python,
            /// <summary>
            /// VBA_Excel and VBA_Access share the VB6 template and directive block. They differ
            /// from VB6 only in an extra conversion applied to the template text before the header
            /// is added.
            /// </summary>
            [Description("VBA Excel")]
            VBA_Excel,
            [Description("VBA Access")]
            VBA_Access,
        };

        /// <summary>
        /// Chooses a subfolder under the .NET template folder. WindowsForms and AspNet each add one
        /// level, while All adds none, so its template is looked up directly in the language folder
        /// under the .NET folder.
        /// </summary>
        public enum DotNetTarget
        {
            WindowsForms,
            AspNet,
            All
        };

        /// <summary>
        /// Picks the language subfolder and template file in GetTemplateData, and the C# or VB.NET
        /// directive block in GenerateCodeFromTemplate. Only the C# block writes
        /// OFFLINE_EXPIRE_ACTION and DOT_NET_VERSION.
        /// </summary>
        public enum DotNetLanguage
        {
            CSharp,
            VbNet
        }

        /// <summary>
        /// Express is 0 and so holds no bit, and Enterprise (2) holds neither the Pro bit (1) nor
        /// the Docs bit (4). Both therefore leave isPubUpdates and isDocs false, exactly as an
        /// edition equal to Sdk does.
        /// </summary>
        public enum QlmEdition
        {
            Express = 0,
            Pro = 1,
            Enterprise = 2,            
            Docs = 4,
            Sdk = 8
        };

       

        /// <summary>
        /// Options read only for the DotNet target: GetTemplateData uses them to build the path and
        /// the .NET directive blocks use them for output. No other target reads this object, so its
        /// fields matter only when codeGenTarget is DotNet.
        /// </summary>
        public class DotNetSettings
        {
            public DotNetTarget dotNetTarget;
            public DotNetLanguage dotNetLanguage;
            /// <summary>
            /// Written verbatim as DOT_NET_VERSION, and only by the C# branch; the VB.NET branch
            /// ignores it. Its text is not checked, so any string set here reaches the header
            /// unchanged.
            /// </summary>
            public string dotNetVersion = "2010";
        }

        



        /// <param name="templatesRootFolder">root folder for document templates</param>
        public CodeGenerator(string templatesRootFolder)
        {
            // The path is stored without checks. It is first used by Path.Combine in
            // GetTemplateData, which throws ArgumentNullException for a null argument, and any
            // missing folders under it are created there when a template is looked up.
            this.templatesRootFolder = templatesRootFolder;
        }

        /// <summary>
        /// Generate code based on product and credential profiles
        /// </summary>
        public string GenerateCode(CodeGenTarget codeGenTarget, DotNetSettings dotNetSettings, QlmProduct product, WebServiceProfile wsp, QlmLicense  license, string evalKey, bool validateLicenseOnServer, QlmEdition qlmEdition, ref string filename) 
        {
            // The ref parameters of GetTemplateData need initialised locals. code starts empty, so
            // a target with no template mapping returns an empty string and filename keeps the
            // value the caller passed in.
            string templateFolder = "";
            string templateFile = "";
            string code = "";


            // Resolves the folder and full template path. As a side effect, the folder may be
            // created on disk. A false result means the target has no template mapping, and
            // nothing is read.
            if (GetTemplateData(codeGenTarget, dotNetSettings, ref templateFolder, ref templateFile) == false)
            {
               return code;
            }

            // The reader is created before the try block. If the template file does not exist, its
            // constructor throws FileNotFoundException straight to the caller and there is nothing
            // to close. GetTemplateData creates folders but never the file itself.
            StreamReader sr = new StreamReader(templateFile);
            try
            {
                // The whole template is read into memory at once, because the later marker removal
                // and header insertion work on the complete text.
                code = sr.ReadToEnd();           

               
            }
            finally
            {
                if (sr != null)
                {
                    // Closing in finally releases the file handle even when ReadToEnd throws, so a
                    // failed read does not leave the template file open.
                    sr.Close();                    
                }
            }

            // Only the last path component is returned, so a template at root\dir\name.ext gives
            // name.ext and no folder. It is set before generation, so the caller gets it even when
            // generation returns an empty string.
            filename = Path.GetFileName(templateFile);

            // Replaces the raw template text with the header-plus-template result. If no directive
            // block runs for the target, code becomes empty here, even though a template file was
            // read.
            code = GenerateCodeFromTemplate(code, codeGenTarget, dotNetSettings, product, wsp, license, evalKey, validateLicenseOnServer, qlmEdition);
            return code;
            
        }

        /// <summary>
        /// Builds the directive header for one target and merges it with the template text. Each
        /// setting becomes one entry of the form [##=[NAME=value]=##]. All entries are joined with
        /// no separator between them, then one newline and the template follow. For example, serial
        /// S1 and packet P1 start the header as
        /// [##=[SERIAL_NUMBER=S1]=##][##=[PACKET_NUMBER=P1]=##]. Which names are written, how they
        /// are spelled and how values are formatted all depend on the target case.
        /// </summary>
        private string  GenerateCodeFromTemplate(string code, CodeGenTarget codeGenTarget, DotNetSettings dotNetSettings,
             QlmProduct product, WebServiceProfile wsp, QlmLicense license, string evalKey, bool validateLicenseOnServer, QlmEdition qlmEdition)
        {

            // These two markers wrap every directive in the header and are also removed from the
            // template text at the end. Changing either one changes the header format and, at the
            // same time, which text is stripped from templates.
            string dirStringLeft = "[##=[";
            string dirStringRight = "]=##]";

            // Each target case sets its first directive with = rather than +=, so the header is
            // built from scratch in that case. A case that writes nothing leaves it empty.
            string result = string.Empty;

            // Return value. It stays empty when no case built a header.
            string includeFileCode = "";

            bool isPubUpdates = false, isDocs = false;

            // Web-service bonding value. Every target case reloads it from the license before
            // adding optional bits, so no value carries over between cases.
            int wsbMethod = 0;

            // The QlmEdition values are powers of two so they can be combined. Only an edition
            // exactly equal to Sdk skips the test and leaves both flags false; Sdk combined with
            // another value, such as 9, is still tested. For example, Pro|Docs is 5, which holds
            // bit 1 (Pro) and bit 4 (Docs), giving isPubUpdates and isDocs true.
            if (qlmEdition != QlmEdition.Sdk)
            {
                // evalution and special edition special handling
                isPubUpdates = QlmLicense.IsBitFlagSet((long)qlmEdition, (long)CodeGenerator.QlmEdition.Pro);
                isDocs = QlmLicense.IsBitFlagSet((long)qlmEdition, (long)CodeGenerator.QlmEdition.Docs);
            }

            // A property cannot be passed by ref in C#, so the license flags are copied into a
            // local int before IsWebAuthenticationRequired receives them by reference.
            int flags = (int)license.LicenseFlags;
            // Computed once as lowercase true or false for the .NET and C-family cases. The VB6
            // and VBA case calls the same check again and spells the result True or False instead.
            string webAuthString = QlmLicense.IsWebAuthenticationRequired(ref flags) ? "true" : "false";

            // set up replacement fields depending on language and target            
            switch (codeGenTarget)
            {
                // The .NET target has one block per language inside a nested switch. If the
                // language matches neither branch, result stays empty and the method returns an
                // empty string.
                case CodeGenTarget.DotNet:
                    switch (dotNetSettings.dotNetLanguage)
                    {
                        case DotNetLanguage.CSharp:
                            // The identity fields are concatenated as they are, with no quoting or
                            // escaping. Whatever text they hold, including the marker strings,
                            // ends up in the header unchanged.
                            result = dirStringLeft + "SERIAL_NUMBER=" + license.SerialNumber + dirStringRight;
                            result += dirStringLeft + "PACKET_NUMBER=" + license.PacketNumber + dirStringRight;
                            result += dirStringLeft + "PUC=" + license.PurchaseCompanyName + dirStringRight;
                            result += dirStringLeft + "PUE=" + license.PurchaseEmail + dirStringRight;
                            result += dirStringLeft + "CD=" + license.ClientData + dirStringRight;
                            result += dirStringLeft + "PRODUCT_FILE=" + product.ProductFile + dirStringRight;
                            if (string.IsNullOrEmpty(wsp.Name) == false)
                            {
                                result += dirStringLeft + "WS_PROFILE_NAME=" + QlmUtils.ObfuscateString(wsp.Name) + dirStringRight;
                                result += dirStringLeft + "WS_SERVER_URL=" + QlmUtils.ObfuscateString(wsp.Url) + dirStringRight;
                            }
                            // The directives that depend on the encryption and server settings of
                            // the license are grouped here. An empty password, salt or key adds no
                            // entry at all, so such a name can be missing from the header rather
                            // than present with a blank value.
                            if (license != null)
                            {                                                            
                                result += dirStringLeft + "SERVER_LIC_ID=" + QlmLicense.Cint(license.OnServerLicId) + dirStringRight;
                                result += dirStringLeft + "ENCRYPT_ADDITIONAL_BLOCK_MODE=" + QlmLicense.Cint(license.AdditionalEncryptBlockMode) + dirStringRight;
                                result += dirStringLeft + "ENCRYPT_ADDITIONAL_FEEDBACK_SIZE=" + QlmLicense.Cint(license.AdditionalEncryptFeedbackSize) + dirStringRight;

                                // When the algorithm is None, neither the algorithm nor the
                                // password and salt are written, even if a password or salt is set
                                // on the license.
                                if (license.EncryptionAlgorithm != QlmEncryptionAlgorigthm.None)
                                {
                                    // The algorithm is written between double quotes, using the
                                    // enum member name that string concatenation takes from
                                    // ToString. Password and salt below are written without
                                    // quotes.
                                    result += dirStringLeft + "ENCRYPTION_ALGORITHM=\"" + license.EncryptionAlgorithm + "\"" + dirStringRight;
                                    if (string.IsNullOrEmpty(license.EncryptionPassword) == false)
                                    {
                                        result += dirStringLeft + "ENCRYPTION_PASSWORD=" + license.EncryptionPassword + dirStringRight;
                                    }
                                    if (string.IsNullOrEmpty(license.EncryptionSalt) == false)
                                    {
                                        result += dirStringLeft + "ENCRYPTION_SALT=" + license.EncryptionSalt + dirStringRight;
                                    }
                                }

                                // Activation and verification keys are written independently of
                                // the encryption algorithm, each only when it is non-empty.
                                if (string.IsNullOrEmpty(license.ServerActivationKey) == false)
                                {
                                     result += dirStringLeft + "SERVER_ACTIVATION_KEY=" + license.ServerActivationKey + dirStringRight;
                                }

                                if (string.IsNullOrEmpty(license.ServerVerificationKey) == false)
                                {
                                    result += dirStringLeft + "SERVER_VERIFICATION_KEY=" + license.ServerVerificationKey + dirStringRight;
                                }
                            }


                            // The evaluation key comes from a separate argument, not from the
                            // license, and gets an entry only when it is non-empty.
                            if (string.IsNullOrEmpty(evalKey) == false)
                            {
                                result += dirStringLeft + "EVAL_KEY=" + evalKey + dirStringRight;

                            }

                            result += dirStringLeft + "VALIDATE_ON_SERVER=" + QlmUtils.ObfuscateString(validateLicenseOnServer.ToString()) + dirStringRight;

                            // The .NET blocks write the flags through SerializeLicenseKeyBits. The
                            // other targets write the plain integer followed by a note in the
                            // syntax of the target language.
                            result += dirStringLeft + "LICENSE_KEY_BIT_FLAGS=" + QlmLicense.SerializeLicenseKeyBits((int)license.LicenseFlags) + dirStringRight;
                            result += dirStringLeft + "EVAL_DAYS=" + QlmLicense.Cint(license.EvaluationDays) + dirStringRight;
                            result += dirStringLeft + "TIMED_FLAGS_ENABLED=" + QlmLicense.SerializeTimedLicenseKeyBits(license.TimedKeyValidationEnabled) + dirStringRight;
                            result += dirStringLeft + "TIMED_FLAGS_PERIOD=" + QlmLicense.Cint(license.TimedKeyLimitPeriod) + dirStringRight;
                            result += dirStringLeft + "TIMED_FLAGS_FREQUENCY=" + QlmLicense.Cint(license.TimedKeyLimitFrequency) + dirStringRight;
                            // The unit is written as its enum member name here, while the C-family
                            // and VB cases write its integer value.
                            result += dirStringLeft + "TIMED_FLAGS_UNIT=" + license.TimedKeyLimitPeriodUnit.ToString() + dirStringRight;
                            result += dirStringLeft + "OFFLINE_CHECK_IN_DAYS=" + QlmLicense.Cint(license.OfflinePeriodCheckInDays) + dirStringRight;
                            result += dirStringLeft + "OFFLINE_GRACE_DAYS=" + QlmLicense.Cint(license.OfflinePeriodGraceDays) + dirStringRight;
                            // This entry and DOT_NET_VERSION below appear only in the C# branch.
                            // The VB.NET branch writes neither.
                            result += dirStringLeft + "OFFLINE_EXPIRE_ACTION=" + gsupClass.BoolToMiniString(license.OfflinePeriodExceededAction) + dirStringRight;
                            result += dirStringLeft + "DOT_NET_VERSION=" + dotNetSettings.dotNetVersion + dirStringRight;
                            // AdditionalCommands is put between double quotes as it is, with any
                            // backslashes kept. The C++, Qt and Delphi cases turn each backslash
                            // into a forward slash first.
                            result += dirStringLeft + "ADDITIONAL_COMMANDS=\"" + license.AdditionalCommands + "\"" + dirStringRight;
                            // Every target case writes the same library constant here, so the
                            // license file name does not depend on the target.
                            result += dirStringLeft + "LICENSE_FILENAME=" + QlmLicense.KeyFileExtensionExKeyDash + dirStringRight;

                            // isDocs, from the Docs bit, drives IS_EXPORT_RELEASE, and
                            // isPubUpdates, from the Pro bit, drives ALLOW_PUBLIC_UPDATES. For
                            // example, edition Pro alone (1) writes false and true.
                            result += dirStringLeft + "IS_EXPORT_RELEASE=" + (isDocs ? "true" : "false") + dirStringRight;

                            result += dirStringLeft + "ALLOW_PUBLIC_UPDATES=" + (isPubUpdates ? "true" : "false") + dirStringRight;

                            result += dirStringLeft + "ALLOW_WEB_AUTHENTICATION=" + webAuthString + dirStringRight;


                            // newer options
                            result += dirStringLeft + "ENCRYPTION_BITS=" + QlmLicense.Cint(license.EncryptionKeyBits) + dirStringRight;

                            #region ServerActivationOptions
                            {
                                // The raw ActivationOptionsBits integer is written first, then a
                                // note and the decoded options' ToString text, so the entry
                                // carries both the number and a readable form. Here the note
                                // starts with one apostrophe and some spaces, and the decoded text
                                // follows it with no space.
                                QlmServerUtils.ServerActivationOptions serverActivationOptions =
                                QlmServerUtils.QlmServerUtils.DecodeActivationOptions(license.ActivationOptionsBits);

                                string bitFlagsUsed = ((int)license.ActivationOptionsBits).ToString() + "  'uses QlmLicenseLib.QlmServerUtils.ServerActivationOptions" + serverActivationOptions.ToString();
                                result += dirStringLeft + "SERVER_ACTIVATION_OPTS=" + bitFlagsUsed + dirStringRight;

                            }
                            #endregion


                            // BoolToMiniString formats these two booleans for the .NET and
                            // C-family cases. The VB6 and VBA case uses a conditional giving True
                            // or False instead.
                            result += dirStringLeft + "DATA_BLOOB_ENABLED=" + gsupClass.BoolToMiniString(license.DataBloobEnabled) + dirStringRight;
                            result += dirStringLeft + "UP_TO_DATE_VERSION_ONLY=" + gsupClass.BoolToMiniString(license.UpToDateVersionOnly) + dirStringRight;

                            // The query URL is quoted as it is. An empty value still produces the
                            // entry, with an empty pair of quotes.
                            result += dirStringLeft + "DATA_BLOOB_SERVER_QUERY_URL=\"" + license.DataBloobServerQueryUrl + "\"" + dirStringRight;
                            // Machine code generator and license binding are written as enum names
                            // in the .NET blocks. The other targets write binding as an integer
                            // followed by a note.
                            result += dirStringLeft + "MACHINE_CODE_GENERATOR=" + license.MachineCodeGenerator.ToString() + dirStringRight;
                            result += dirStringLeft + "LICENSE_BINDING=" + license.LicenseBinding.ToString() + dirStringRight;


                            // The web-service reference comes from the product rather than the
                            // license, and is quoted like the query URL above.
                            result += dirStringLeft + "WEB_SERVICE_REFERENCE=\"" + product.WebServiceReference + "\"" + dirStringRight;
                            result += dirStringLeft + "LICENSE_SESSION_TIMEOUT=" + QlmLicense.Cint(license.LicenseSessionTimeout) + dirStringRight;
                            result += dirStringLeft + "LICENSE_VERSION=" + QlmLicense.Cint(license.LicenseVersion) + dirStringRight;



                            /// swap in values for WS bonding.
                            wsbMethod = (int)license.WebServiceBondingMethod;
                            // Bit 64 marks the OS type and bit 128 the computer name on top of the
                            // base bonding method. For example, method 2 with both options gives 2
                            // | 64 | 128 = 194. OR leaves a bit that is already set as it is, so a
                            // base value that already holds 64 or 128 is unchanged by that step.
                            if (license.AddOSTypeToWebServiceBonding)
                            {
                                wsbMethod = wsbMethod | 64;
                            }
                            if (license.AddComputerNameToWebServiceBonding)
                            {
                                wsbMethod = wsbMethod | 128;
                            }

                            // The combined value is written only after both optional bits have
                            // been applied. Writing it earlier would leave them out of the header.
                            result += dirStringLeft + "WEB_SERVICE_BONDING_METHOD=" + QlmLicense.Cint(wsbMethod) + dirStringRight;

                            // Ends the C# branch. The outer break after the nested switch then
                            // leaves the target switch.
                            break;
                        // Writes the same directives as the C# branch in the same order, with
                        // three differences: OFFLINE_EXPIRE_ACTION and DOT_NET_VERSION are not
                        // written, and the activation options note starts with two apostrophes.
                        case DotNetLanguage.VbNet:

                            result = dirStringLeft + "SERIAL_NUMBER=" + license.SerialNumber + dirStringRight;
                            result += dirStringLeft + "PACKET_NUMBER=" + license.PacketNumber + dirStringRight;
                            result += dirStringLeft + "PUC=" + license.PurchaseCompanyName + dirStringRight;
                            result += dirStringLeft + "PUE=" + license.PurchaseEmail + dirStringRight;
                            result += dirStringLeft + "CD=" + license.ClientData + dirStringRight;
                            result += dirStringLeft + "PRODUCT_FILE=" + product.ProductFile + dirStringRight;
                              if (string.IsNullOrEmpty(wsp.Name) == false)
                            {
                                result += dirStringLeft + "WS_PROFILE_NAME=" + QlmUtils.ObfuscateString(wsp.Name) + dirStringRight;
                                result += dirStringLeft + "WS_SERVER_URL=" + QlmUtils.ObfuscateString(wsp.Url) + dirStringRight;
                            }

                            // Same grouping as in the C# branch: encryption entries only for an
                            // algorithm other than None, and no entry for any empty password, salt
                            // or key.
                            if (license != null)
                            {                                
                                result += dirStringLeft + "SERVER_LIC_ID=" + QlmLicense.Cint(license.OnServerLicId) + dirStringRight;
                                result += dirStringLeft + "ENCRYPT_ADDITIONAL_BLOCK_MODE=" + QlmLicense.Cint(license.AdditionalEncryptBlockMode) + dirStringRight;
                                result += dirStringLeft + "ENCRYPT_ADDITIONAL_FEEDBACK_SIZE=" + QlmLicense.Cint(license.AdditionalEncryptFeedbackSize) + dirStringRight;

                                if (license.EncryptionAlgorithm != QlmEncryptionAlgorigthm.None)
                                {
                                    result += dirStringLeft + "ENCRYPTION_ALGORITHM=\"" + license.EncryptionAlgorithm + "\"" + dirStringRight;
                                    if (string.IsNullOrEmpty(license.EncryptionPassword) == false)
                                    {
                                        result += dirStringLeft + "ENCRYPTION_PASSWORD=" + license.EncryptionPassword + dirStringRight;
                                    }
                                    if (string.IsNullOrEmpty(license.EncryptionSalt) == false)
                                    {
                                        result += dirStringLeft + "ENCRYPTION_SALT=" + license.EncryptionSalt + dirStringRight;
                                    }
                                }
                                if (string.IsNullOrEmpty(license.ServerActivationKey) == false)
                                {
                                    result += dirStringLeft + "SERVER_ACTIVATION_KEY=" + license.ServerActivationKey + dirStringRight;
                                }
                                if (string.IsNullOrEmpty(license.ServerVerificationKey) == false)
                                {
                                    result += dirStringLeft + "SERVER_VERIFICATION_KEY=" + license.ServerVerificationKey + dirStringRight;
                                }
                            }


                            if (string.IsNullOrEmpty(evalKey) == false)
                            {
                                result += dirStringLeft + "EVAL_KEY=" + evalKey + dirStringRight;

                            }

                            result += dirStringLeft + "VALIDATE_ON_SERVER=" + QlmUtils.ObfuscateString(validateLicenseOnServer.ToString()) + dirStringRight;

                            result += dirStringLeft + "LICENSE_KEY_BIT_FLAGS=" + QlmLicense.SerializeLicenseKeyBits((int)license.LicenseFlags) +  dirStringRight;
                            result += dirStringLeft + "EVAL_DAYS=" + QlmLicense.Cint(license.EvaluationDays) + dirStringRight;
                            result += dirStringLeft + "TIMED_FLAGS_ENABLED=" + QlmLicense.SerializeTimedLicenseKeyBits(license.TimedKeyValidationEnabled) + dirStringRight;
                            result += dirStringLeft + "TIMED_FLAGS_PERIOD=" + QlmLicense.Cint(license.TimedKeyLimitPeriod) + dirStringRight;
                            result += dirStringLeft + "TIMED_FLAGS_FREQUENCY=" + QlmLicense.Cint(license.TimedKeyLimitFrequency) + dirStringRight;
                            result += dirStringLeft + "TIMED_FLAGS_UNIT=" + license.TimedKeyLimitPeriodUnit.ToString() + dirStringRight;
                            result += dirStringLeft + "OFFLINE_CHECK_IN_DAYS=" + QlmLicense.Cint(license.OfflinePeriodCheckInDays) + dirStringRight;
                            result += dirStringLeft + "OFFLINE_GRACE_DAYS=" + QlmLicense.Cint(license.OfflinePeriodGraceDays) + dirStringRight;
                            result += dirStringLeft + "ADDITIONAL_COMMANDS=\"" + license.AdditionalCommands + "\"" + dirStringRight;
                            result += dirStringLeft + "LICENSE_FILENAME=" + QlmLicense.KeyFileExtensionExKeyDash + dirStringRight;

                            result += dirStringLeft + "IS_EXPORT_RELEASE=" + (isDocs ? "true" : "false") + dirStringRight;

                            result += dirStringLeft + "ALLOW_PUBLIC_UPDATES=" + (isPubUpdates ? "true" : "false") + dirStringRight;

                            result += dirStringLeft + "ALLOW_WEB_AUTHENTICATION=" + webAuthString + dirStringRight;


                            // newer options
                            result += dirStringLeft + "ENCRYPTION_BITS=" + QlmLicense.Cint(license.EncryptionKeyBits) + dirStringRight;
                            
                            {
                                // The note after the raw activation bits begins with two
                                // apostrophes here. The decoded ToString text follows it on the
                                // same line.
                                QlmServerUtils.ServerActivationOptions serverActivationOptions =
                                QlmServerUtils.QlmServerUtils.DecodeActivationOptions(license.ActivationOptionsBits);

                                string bitFlagsUsed = ((int)license.ActivationOptionsBits).ToString() + " ''uses QlmLicenseLib.QlmServerUtils.ServerActivationOptions" +
                                    serverActivationOptions.ToString();

                                result += dirStringLeft + "SERVER_ACTIVATION_OPTS=" + bitFlagsUsed + dirStringRight;
                            }

                            result += dirStringLeft + "DATA_BLOOB_ENABLED=" + gsupClass.BoolToMiniString(license.DataBloobEnabled) + dirStringRight;
                            result += dirStringLeft + "UP_TO_DATE_VERSION_ONLY=" + gsupClass.BoolToMiniString(license.UpToDateVersionOnly) + dirStringRight;

                            result += dirStringLeft + "DATA_BLOOB_SERVER_QUERY_URL=\"" + license.DataBloobServerQueryUrl + "\"" + dirStringRight;
                            result += dirStringLeft + "MACHINE_CODE_GENERATOR=" + license.MachineCodeGenerator.ToString() + dirStringRight;
                            result += dirStringLeft + "LICENSE_BINDING=" + license.LicenseBinding.ToString() + dirStringRight;


                            result += dirStringLeft + "WEB_SERVICE_REFERENCE=\"" + product.WebServiceReference + "\"" + dirStringRight;
                            result += dirStringLeft + "LICENSE_SESSION_TIMEOUT=" + QlmLicense.Cint(license.LicenseSessionTimeout) + dirStringRight;
                            result += dirStringLeft + "LICENSE_VERSION=" + QlmLicense.Cint(license.LicenseVersion) + dirStringRight;



                            /// swap in values for WS bonding.
                            wsbMethod = (int)license.WebServiceBondingMethod;
                            // The same rule as in the C# branch applies: 64 is added for OS type
                            // and 128 for computer name, both with OR.
                            if (license.AddOSTypeToWebServiceBonding)
                            {
                                wsbMethod = wsbMethod | 64;
                            }
                            if (license.AddComputerNameToWebServiceBonding)
                            {
                                wsbMethod = wsbMethod | 128;
                            }
                            result += dirStringLeft + "WEB_SERVICE_BONDING_METHOD=" + QlmLicense.Cint(wsbMethod) + dirStringRight;

                            break;

                    }

                    // C# requires every non-empty switch section to end with a jump, so this break
                    // is needed after the nested language switch.
                    break;               

                case CodeGenTarget.VC:
                    result =   dirStringLeft + "SERIAL_NUMBER=" + license.SerialNumber + dirStringRight;
                    result += dirStringLeft + "PACKET_NUMBER=" + license.PacketNumber + dirStringRight;
                    result += dirStringLeft + "PUC=" + license.PurchaseCompanyName + dirStringRight;
                    result += dirStringLeft + "PUE=" + license.PurchaseEmail + dirStringRight;
                    result += dirStringLeft + "CD=" + license.ClientData + dirStringRight;
                    result += dirStringLeft + "PRODUCT_FILE=" + product.ProductFile + dirStringRight;
                    if (string.IsNullOrEmpty(wsp.Name) == false)
                    {
                        result += dirStringLeft + "WS_PROFILE_NAME=" + QlmUtils.ObfuscateString(wsp.Name) + dirStringRight;
                        result += dirStringLeft + "WS_SERVER_URL=" + QlmUtils.ObfuscateString(wsp.Url) + dirStringRight;
                    }

                    if (license != null)
                    {
                        // Unlike ENCRYPTION_ALGORITHM below, these two entries are written even
                        // when the algorithm is None, and without quotes.
                        result += dirStringLeft + "ENCRYPTION_ALGORITHM_EX=" + license.EncryptionAlgorithm + dirStringRight;
                        result += dirStringLeft + "ENCRYPTION_ALGORITHM_DLL_EX=" + license.EncryptionLibrary + dirStringRight;

                        result += dirStringLeft + "SERVER_LIC_ID=" + QlmLicense.Cint(license.OnServerLicId) + dirStringRight;
                      
                        if (license.EncryptionAlgorithm != QlmEncryptionAlgorigthm.None)
                        {
                            result += dirStringLeft + "ENCRYPTION_ALGORITHM=\"" + license.EncryptionAlgorithm + "\"" + dirStringRight;
                            if (string.IsNullOrEmpty(license.EncryptionPassword) == false)
                            {
                                result += dirStringLeft + "ENCRYPTION_PASSWORD=" + license.EncryptionPassword + dirStringRight;
                            }
                            if (string.IsNullOrEmpty(license.EncryptionSalt) == false)
                            {
                                result += dirStringLeft + "ENCRYPTION_SALT=" + license.EncryptionSalt + dirStringRight;
                            }
                        }
                        if (string.IsNullOrEmpty(license.ServerActivationKey) == false)
                        {
                            result += dirStringLeft + "SERVER_ACTIVATION_KEY=" + license.ServerActivationKey + dirStringRight;
                        }
                        if (string.IsNullOrEmpty(license.ServerVerificationKey) == false)
                        {
                            result += dirStringLeft + "SERVER_VERIFICATION_KEY=" + license.ServerVerificationKey + dirStringRight;
                        }
                    }
                                       

                        // In this case the evaluation key is written after the license block
                        // closes. ManagedCplusplus writes it inside that block instead.
                        if (string.IsNullOrEmpty(evalKey) == false)
                        {
                            result += dirStringLeft + "EVAL_KEY=" + evalKey + dirStringRight;

                        }

                    result += dirStringLeft + "VALIDATE_ON_SERVER=" + QlmUtils.ObfuscateString(validateLicenseOnServer.ToString()) + dirStringRight;        

                    result += dirStringLeft + "LICENSE_KEY_BIT_FLAGS=" + ((int)license.LicenseFlags).ToString() + " /* This C value contains License Keys Flags values. See list LICENSEKEYBITS in documentation of SetOptions. */" + dirStringRight;
                    result += dirStringLeft + "EVAL_DAYS=" + QlmLicense.Cint(license.EvaluationDays) + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_ENABLED=" + ((int)license.TimedKeyValidationEnabled).ToString() + " /* See list TIMEDKEYBITS in documentation of SetOptions. */" + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_PERIOD=" + QlmLicense.Cint(license.TimedKeyLimitPeriod) + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_FREQUENCY=" + QlmLicense.Cint(license.TimedKeyLimitFrequency) + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_UNIT=" + ((int)license.TimedKeyLimitPeriodUnit).ToString() + " /* See list KEYSTIMEDUNIT in documentation of SetOptions. */" + dirStringRight;
                    result += dirStringLeft + "OFFLINE_CHECK_IN_DAYS=" + QlmLicense.Cint(license.OfflinePeriodCheckInDays) + dirStringRight;
                    result += dirStringLeft + "OFFLINE_GRACE_DAYS=" + QlmLicense.Cint(license.OfflinePeriodGraceDays) + dirStringRight;
                    // Each backslash becomes a forward slash before the value is quoted, because
                    // in C and C++ string literals a backslash begins an escape sequence. For
                    // example, a\b\c is written as "a/b/c".
                    result += dirStringLeft + "ADDITIONAL_COMMANDS=\"" + license.AdditionalCommands.Replace("\\","/") + "\"" + dirStringRight;
                    result += dirStringLeft + "LICENSE_FILENAME=" + QlmLicense.KeyFileExtensionExKeyDash + dirStringRight;

                    result += dirStringLeft + "IS_EXPORT_RELEASE=" + (isDocs ? "true" : "false") + dirStringRight;

                    result += dirStringLeft + "ALLOW_PUBLIC_UPDATES=" + (isPubUpdates ? "true" : "false") + dirStringRight;

                    result += dirStringLeft + "ALLOW_WEB_AUTHENTICATION=" + webAuthString + dirStringRight;


                    // new options.

                    result += dirStringLeft + "ENCRYPTION_BITS=" + QlmLicense.Cint(license.EncryptionKeyBits) + dirStringRight;

                    {
                        QlmServerUtils.ServerActivationOptions serverActivationOptions =
                        QlmServerUtils.QlmServerUtils.DecodeActivationOptions(license.ActivationOptionsBits);
                        string bitFlagsUsed = ((int)license.ActivationOptionsBits).ToString() + "  /* uses QlmLicenseLib.QlmServerUtils.ServerActivationOptions" + serverActivationOptions.ToString() + "*/";
                        result += dirStringLeft + "SERVER_ACTIVATION_OPTS=" + bitFlagsUsed + dirStringRight;

                    }

                    result += dirStringLeft + "DATA_BLOOB_ENABLED=" + gsupClass.BoolToMiniString(license.DataBloobEnabled) + dirStringRight;
                    result += dirStringLeft + "UP_TO_DATE_VERSION_ONLY=" + gsupClass.BoolToMiniString(license.UpToDateVersionOnly) + dirStringRight;

                    result += dirStringLeft + "DATA_BLOOB_SERVER_QUERY_URL=\"" + license.DataBloobServerQueryUrl + "\"" + dirStringRight;
                    result += dirStringLeft + "MACHINE_CODE_GENERATOR=" + license.MachineCodeGenerator.ToString() + dirStringRight;

                    // Binding is written as its integer value with a note, whereas the .NET blocks
                    // write its enum member name.
                    result += dirStringLeft + "LICENSE_BINDING=" + ((int)license.LicenseBinding).ToString() + " /* See  list LICENSEBINDING in documentation of SetOptions. */" + dirStringRight;

                    result += dirStringLeft + "WEB_SERVICE_REFERENCE=\"" + product.WebServiceReference + "\"" + dirStringRight;
                    result += dirStringLeft + "LICENSE_SESSION_TIMEOUT=" + QlmLicense.Cint(license.LicenseSessionTimeout) + dirStringRight;
                    result += dirStringLeft + "LICENSE_VERSION=" + QlmLicense.Cint(license.LicenseVersion) + dirStringRight;



                    /// swap in values for WS bonding.
                    wsbMethod = (int)license.WebServiceBondingMethod;
                    if (license.AddOSTypeToWebServiceBonding)
                    {
                        wsbMethod = wsbMethod | 64;
                    }
                    if (license.AddComputerNameToWebServiceBonding)
                    {
                        wsbMethod = wsbMethod | 128;
                    }

                    result += dirStringLeft + "WEB_SERVICE_BONDING_METHOD=" + QlmLicense.Cint(wsbMethod) + dirStringRight;



                    break;



                // Writes the same entries, values and notes as the VC case. The only difference is
                // that the evaluation key is written inside the license block, after the server
                // keys. GetTemplateData gives this target the same file name id as VC but a
                // different folder.
                case CodeGenTarget.ManagedCplusplus:
                    result = dirStringLeft + "SERIAL_NUMBER=" + license.SerialNumber + dirStringRight;
                    result += dirStringLeft + "PACKET_NUMBER=" + license.PacketNumber + dirStringRight;
                    result += dirStringLeft + "PUC=" + license.PurchaseCompanyName + dirStringRight;
                    result += dirStringLeft + "PUE=" + license.PurchaseEmail + dirStringRight;
                    result += dirStringLeft + "CD=" + license.ClientData + dirStringRight;
                    result += dirStringLeft + "PRODUCT_FILE=" + product.ProductFile + dirStringRight;
                    if (string.IsNullOrEmpty(wsp.Name) == false)
                    {
                        result += dirStringLeft + "WS_PROFILE_NAME=" + QlmUtils.ObfuscateString(wsp.Name) + dirStringRight;
                        result += dirStringLeft + "WS_SERVER_URL=" + QlmUtils.ObfuscateString(wsp.Url) + dirStringRight;
                    }
                    if (license != null)
                    {
                        result += dirStringLeft + "ENCRYPTION_ALGORITHM_EX=" + license.EncryptionAlgorithm + dirStringRight;
                        result += dirStringLeft + "ENCRYPTION_ALGORITHM_DLL_EX=" + license.EncryptionLibrary + dirStringRight;
                        result += dirStringLeft + "SERVER_LIC_ID=" + QlmLicense.Cint(license.OnServerLicId) + dirStringRight;
                       
                        if (license.EncryptionAlgorithm != QlmEncryptionAlgorigthm.None)
                        {
                            result += dirStringLeft + "ENCRYPTION_ALGORITHM=\"" + license.EncryptionAlgorithm + "\"" + dirStringRight;
                            if (string.IsNullOrEmpty(license.EncryptionPassword) == false)
                            {
                                result += dirStringLeft + "ENCRYPTION_PASSWORD=" + license.EncryptionPassword + dirStringRight;
                            }
                            if (string.IsNullOrEmpty(license.EncryptionSalt) == false)
                            {
                                result += dirStringLeft + "ENCRYPTION_SALT=" + license.EncryptionSalt + dirStringRight;
                            }
                        }

                        if (string.IsNullOrEmpty(license.ServerActivationKey) == false)
                        {
                            result += dirStringLeft + "SERVER_ACTIVATION_KEY=" + license.ServerActivationKey + dirStringRight;
                        }
                        if (string.IsNullOrEmpty(license.ServerVerificationKey) == false)
                        {
                            result += dirStringLeft + "SERVER_VERIFICATION_KEY=" + license.ServerVerificationKey + dirStringRight;
                        }

                        if (string.IsNullOrEmpty(evalKey) == false)
                        {
                            result += dirStringLeft + "EVAL_KEY=" + evalKey + dirStringRight;

                        }
                    }
                    result += dirStringLeft + "VALIDATE_ON_SERVER=" + QlmUtils.ObfuscateString(validateLicenseOnServer.ToString()) + dirStringRight;

                    result += dirStringLeft + "LICENSE_KEY_BIT_FLAGS=" + ((int)license.LicenseFlags).ToString() + " /* This C value contains License Keys Flags values. See list LICENSEKEYBITS in documentation of SetOptions. */" + dirStringRight;
                    result += dirStringLeft + "EVAL_DAYS=" + QlmLicense.Cint(license.EvaluationDays) + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_ENABLED=" + ((int)license.TimedKeyValidationEnabled).ToString() + " /* See list TIMEDKEYBITS in documentation of SetOptions. */" + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_PERIOD=" + QlmLicense.Cint(license.TimedKeyLimitPeriod) + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_FREQUENCY=" + QlmLicense.Cint(license.TimedKeyLimitFrequency) + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_UNIT=" + ((int) license.TimedKeyLimitPeriodUnit).ToString() + " /* See list KEYSTIMEDUNIT in documentation of SetOptions. */" + dirStringRight;
                    result += dirStringLeft + "OFFLINE_CHECK_IN_DAYS=" + QlmLicense.Cint(license.OfflinePeriodCheckInDays) + dirStringRight;
                    result += dirStringLeft + "OFFLINE_GRACE_DAYS=" + QlmLicense.Cint(license.OfflinePeriodGraceDays) + dirStringRight;
                    // Backslashes become forward slashes here as well, for the same C string
                    // literal reason as in the VC case.
                    result += dirStringLeft + "ADDITIONAL_COMMANDS=\"" + license.AdditionalCommands.Replace("\\","/") + "\"" + dirStringRight;
                    result += dirStringLeft + "LICENSE_FILENAME=" + QlmLicense.KeyFileExtensionExKeyDash + dirStringRight;

                    result += dirStringLeft + "IS_EXPORT_RELEASE=" + (isDocs ? "true" : "false") + dirStringRight;

                    result += dirStringLeft + "ALLOW_PUBLIC_UPDATES=" + (isPubUpdates ? "true" : "false") + dirStringRight;

                    result += dirStringLeft + "ALLOW_WEB_AUTHENTICATION=" + webAuthString + dirStringRight;



                    // new options.

                    result += dirStringLeft + "ENCRYPTION_BITS=" + QlmLicense.Cint(license.EncryptionKeyBits) + dirStringRight;


                    {
                        QlmServerUtils.ServerActivationOptions serverActivationOptions =
                        QlmServerUtils.QlmServerUtils.DecodeActivationOptions(license.ActivationOptionsBits);

                        string bitFlagsUsed = ((int)license.ActivationOptionsBits).ToString() +  "  /* uses QlmLicenseLib.QlmServerUtils.ServerActivationOptions" + serverActivationOptions.ToString() + "*/";
                        result += dirStringLeft + "SERVER_ACTIVATION_OPTS=" + bitFlagsUsed + dirStringRight;

                    }

                    result += dirStringLeft + "DATA_BLOOB_ENABLED=" + gsupClass.BoolToMiniString(license.DataBloobEnabled) + dirStringRight;
                    result += dirStringLeft + "UP_TO_DATE_VERSION_ONLY=" + gsupClass.BoolToMiniString(license.UpToDateVersionOnly) + dirStringRight;

                    result += dirStringLeft + "DATA_BLOOB_SERVER_QUERY_URL=\"" + license.DataBloobServerQueryUrl + "\"" + dirStringRight;
                    result += dirStringLeft + "MACHINE_CODE_GENERATOR=" + license.MachineCodeGenerator.ToString() + dirStringRight;
                    result += dirStringLeft + "LICENSE_BINDING=" + ((int)license.LicenseBinding).ToString() + " /* See  list LICENSEBINDING in documentation of SetOptions */" + dirStringRight;


                    result += dirStringLeft + "WEB_SERVICE_REFERENCE=\"" + product.WebServiceReference + "\"" + dirStringRight;
                    result += dirStringLeft + "LICENSE_SESSION_TIMEOUT=" + QlmLicense.Cint(license.LicenseSessionTimeout) + dirStringRight;
                    result += dirStringLeft + "LICENSE_VERSION=" + QlmLicense.Cint(license.LicenseVersion) + dirStringRight;

                    /// swap in values for WS bonding.
                    wsbMethod = (int)license.WebServiceBondingMethod;
                    if (license.AddOSTypeToWebServiceBonding)
                    {
                        wsbMethod = wsbMethod | 64;
                    }
                    if (license.AddComputerNameToWebServiceBonding)
                    {
                        wsbMethod = wsbMethod | 128;
                    }

                    result += dirStringLeft + "WEB_SERVICE_BONDING_METHOD=" + QlmLicense.Cint(wsbMethod) + dirStringRight;





                    break;

                // Uses its own names for the server license id, the encryption entries, the
                // activation key and the evaluation key, with an STRKP2ND_ prefix or a 2ND suffix.
                // The other entries keep the shared names, and the notes begin with //<.
                case CodeGenTarget.DelphiPascal:
                   

                   result = dirStringLeft + "SERIAL_NUMBER=" + license.SerialNumber + dirStringRight;
                    result += dirStringLeft + "PACKET_NUMBER=" + license.PacketNumber + dirStringRight;
                    result += dirStringLeft + "PUC=" + license.PurchaseCompanyName + dirStringRight;
                    result += dirStringLeft + "PUE=" + license.PurchaseEmail + dirStringRight;
                    result += dirStringLeft + "CD=" + license.ClientData + dirStringRight;
                    result += dirStringLeft + "PRODUCT_FILE=" + product.ProductFile + dirStringRight;
                    if (string.IsNullOrEmpty(wsp.Name) == false)
                    {
                        result += dirStringLeft + "WS_PROFILE_NAME=" + QlmUtils.ObfuscateString(wsp.Name) + dirStringRight;
                        result += dirStringLeft + "WS_SERVER_URL=" + QlmUtils.ObfuscateString(wsp.Url) + dirStringRight;
                    }
                    if (license != null)
                    {
                        // The server license id is written as STRKP2ND_LIC_ID here, not
                        // SERVER_LIC_ID. Neither of the EX entries of the VC and ManagedCplusplus
                        // cases is written.
                        result += dirStringLeft + "STRKP2ND_LIC_ID=" + QlmLicense.Cint(license.OnServerLicId) + dirStringRight;
                       

                        if (license.EncryptionAlgorithm != QlmEncryptionAlgorigthm.None)
                        {
                            result += dirStringLeft + "ENCRYPTIONALG2ND=\"" + license.EncryptionAlgorithm + "\"" + dirStringRight;
                            if (string.IsNullOrEmpty(license.EncryptionPassword) == false)
                            {
                                result += dirStringLeft + "ENCRYPTIONPWD2ND=" + license.EncryptionPassword + dirStringRight;
                            }
                            if (string.IsNullOrEmpty(license.EncryptionSalt) == false)
                            {
                                result += dirStringLeft + "ENCRYPTIONSALT2ND=" + license.EncryptionSalt + dirStringRight;
                            }
                        }

                        if (string.IsNullOrEmpty(license.ServerActivationKey) == false)
                        {
                            // Only the activation key gets the STRKP2ND_ prefix. The verification
                            // key keeps the shared SERVER_VERIFICATION_KEY name.
                            result += dirStringLeft + "STRKP2ND_SERVER_ACTIVATION_KEY=" + license.ServerActivationKey + dirStringRight;
                        }

                        if (string.IsNullOrEmpty(license.ServerVerificationKey) == false)
                        {
                            result += dirStringLeft + "SERVER_VERIFICATION_KEY=" + license.ServerVerificationKey + dirStringRight;
                        }
                    }

                    if (string.IsNullOrEmpty(evalKey) == false)
                        {
                            result += dirStringLeft + "STRKP2ND_EVAL_KEY=" + evalKey + dirStringRight;

                        }

                   result += dirStringLeft + "VALIDATE_ON_SERVER=" + QlmUtils.ObfuscateString(validateLicenseOnServer.ToString()) + dirStringRight;

                    // The integer is followed by a //< note, with the same note text as the C
                    // cases in line-comment form.
                    result += dirStringLeft + "LICENSE_KEY_BIT_FLAGS=" + ((int)license.LicenseFlags).ToString() + " //< This C value contains License Keys Flags values. See list LICENSEKEYBITS in documentation of SetOptions." + dirStringRight;
                    result += dirStringLeft + "EVAL_DAYS=" + QlmLicense.Cint(license.EvaluationDays) + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_ENABLED=" + ((int)license.TimedKeyValidationEnabled).ToString() +  " //< See list TIMEDKEYBITS in documentation of SetOptions." + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_PERIOD=" + QlmLicense.Cint(license.TimedKeyLimitPeriod) + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_FREQUENCY=" + QlmLicense.Cint(license.TimedKeyLimitFrequency) + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_UNIT=" + ((int)license.TimedKeyLimitPeriodUnit).ToString() + " //< See list KEYSTIMEDUNIT in documentation of SetOptions." + dirStringRight;
                    result += dirStringLeft + "OFFLINE_CHECK_IN_DAYS=" + QlmLicense.Cint(license.OfflinePeriodCheckInDays) + dirStringRight;
                    result += dirStringLeft + "OFFLINE_GRACE_DAYS=" + QlmLicense.Cint(license.OfflinePeriodGraceDays) + dirStringRight;
                    // Backslashes in the additional commands become forward slashes, as in the C++
                    // cases.
                    result += dirStringLeft + "ADDITIONAL_COMMANDS=\"" + license.AdditionalCommands.Replace("\\","/") + "\"" + dirStringRight;
                    result += dirStringLeft + "LICENSE_FILENAME=" + QlmLicense.KeyFileExtensionExKeyDash + dirStringRight;

                    result += dirStringLeft + "IS_EXPORT_RELEASE=" + (isDocs ? "true" : "false") + dirStringRight;

                    result += dirStringLeft + "ALLOW_PUBLIC_UPDATES=" + (isPubUpdates ? "true" : "false") + dirStringRight;

                    result += dirStringLeft + "ALLOW_WEB_AUTHENTICATION=" + webAuthString + dirStringRight;




                    // new options.
                    result += dirStringLeft + "ENCRYPTION_BITS=" + QlmLicense.Cint(license.EncryptionKeyBits) + dirStringRight;

                     {
                        QlmServerUtils.ServerActivationOptions serverActivationOptions =
                        QlmServerUtils.QlmServerUtils.DecodeActivationOptions(license.ActivationOptionsBits);
                        string bitFlagsUsed = ((int)license.ActivationOptionsBits).ToString() + " //< uses QlmLicenseLib.QlmServerUtils.ServerActivationOptions" + serverActivationOptions.ToString();
                        result += dirStringLeft + "SERVER_ACTIVATION_OPTS=" + bitFlagsUsed + dirStringRight;

                    }

                    result += dirStringLeft + "DATA_BLOOB_ENABLED=" + gsupClass.BoolToMiniString(license.DataBloobEnabled) + dirStringRight;
                    result += dirStringLeft + "UP_TO_DATE_VERSION_ONLY=" + gsupClass.BoolToMiniString(license.UpToDateVersionOnly) + dirStringRight;

                    result += dirStringLeft + "DATA_BLOOB_SERVER_QUERY_URL=\"" + license.DataBloobServerQueryUrl + "\"" + dirStringRight;
                    result += dirStringLeft + "MACHINE_CODE_GENERATOR=" + license.MachineCodeGenerator.ToString() + dirStringRight;
                    result += dirStringLeft + "LICENSE_BINDING=" + ((int)license.LicenseBinding).ToString() + " //< See  list LICENSEBINDING in documentation of SetOptions" + dirStringRight;


                    result += dirStringLeft + "WEB_SERVICE_REFERENCE=\"" + product.WebServiceReference + "\"" + dirStringRight;
                    result += dirStringLeft + "LICENSE_SESSION_TIMEOUT=" + QlmLicense.Cint(license.LicenseSessionTimeout) + dirStringRight;
                    result += dirStringLeft + "LICENSE_VERSION=" + QlmLicense.Cint(license.LicenseVersion) + dirStringRight;


                    /// swap in values for WS bonding.
                    wsbMethod = (int)license.WebServiceBondingMethod;
                    if (license.AddOSTypeToWebServiceBonding)
                    {
                        wsbMethod = wsbMethod | 64;
                    }
                    if (license.AddComputerNameToWebServiceBonding)
                    {
                        wsbMethod = wsbMethod | 128;
                    }

                    result += dirStringLeft + "WEB_SERVICE_BONDING_METHOD=" + QlmLicense.Cint(wsbMethod) + dirStringRight;



                    break;

                // Uses the Delphi directive names, with notes that start with ///. It also writes
                // the encryption library under ENCRYPTIONALG2ND before any algorithm entry, so
                // when an algorithm is set the header holds two ENCRYPTIONALG2ND entries: the
                // library first and the algorithm second.
                case CodeGenTarget.CppBuilder:
                    result = dirStringLeft + "SERIAL_NUMBER=" + license.SerialNumber + dirStringRight;
                    result += dirStringLeft + "PACKET_NUMBER=" + license.PacketNumber + dirStringRight;
                    result += dirStringLeft + "PUC=" + license.PurchaseCompanyName + dirStringRight;
                    result += dirStringLeft + "PUE=" + license.PurchaseEmail + dirStringRight;
                    result += dirStringLeft + "CD=" + license.ClientData + dirStringRight;
                    result += dirStringLeft + "PRODUCT_FILE=" + product.ProductFile + dirStringRight;
                    if (string.IsNullOrEmpty(wsp.Name) == false)
                    {
                        result += dirStringLeft + "WS_PROFILE_NAME=" + QlmUtils.ObfuscateString(wsp.Name) + dirStringRight;
                        result += dirStringLeft + "WS_SERVER_URL=" + QlmUtils.ObfuscateString(wsp.Url) + dirStringRight;
                    }
                    if (license != null)
                    {
                        result += dirStringLeft + "ENCRYPTIONALG2ND=\"" + license.EncryptionLibrary + dirStringRight;

                        result += dirStringLeft + "STRKP2ND_LIC_ID=" + QlmLicense.Cint(license.OnServerLicId) + dirStringRight;
                     

                        if (license.EncryptionAlgorithm != QlmEncryptionAlgorigthm.None)
                        {
                            result += dirStringLeft + "ENCRYPTIONALG2ND=\"" + license.EncryptionAlgorithm + "\"" + dirStringRight;

                            if (string.IsNullOrEmpty(license.EncryptionPassword) == false)
                            {
                                result += dirStringLeft + "ENCRYPTIONPWD2ND=" + license.EncryptionPassword + dirStringRight;
                            }
                            if (string.IsNullOrEmpty(license.EncryptionSalt) == false)
                            {
                                result += dirStringLeft + "ENCRYPTIONSALT2ND=" + license.EncryptionSalt + dirStringRight;
                            }
                        }
                        if (string.IsNullOrEmpty(license.ServerActivationKey) == false)
                        {
                            result += dirStringLeft + "STRKP2ND_SERVER_ACTIVATION_KEY=" + license.ServerActivationKey + dirStringRight;
                        }

                        if (string.IsNullOrEmpty(license.ServerVerificationKey) == false)
                        {
                            result += dirStringLeft + "SERVER_VERIFICATION_KEY=" + license.ServerVerificationKey + dirStringRight;
                        }
                    }

                    if (string.IsNullOrEmpty(evalKey) == false)
                        {
                            result += dirStringLeft + "STRKP2ND_EVAL_KEY=" + evalKey + dirStringRight;

                        }

                    result += dirStringLeft + "VALIDATE_ON_SERVER=" + QlmUtils.ObfuscateString(validateLicenseOnServer.ToString()) + dirStringRight;

                    // The note after the integer starts with /// and sits in the same directive
                    // value as the number.
                    result += dirStringLeft + "LICENSE_KEY_BIT_FLAGS=" + ((int)license.LicenseFlags).ToString() + " /// This C value contains License Keys Flags values. See list LICENSEKEYBITS in documentation of SetOptions." + dirStringRight;
                    result += dirStringLeft + "EVAL_DAYS=" + QlmLicense.Cint(license.EvaluationDays) + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_ENABLED=" + ((int)license.TimedKeyValidationEnabled).ToString() + " /// See list TIMEDKEYBITS in documentation of SetOptions." + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_PERIOD=" + QlmLicense.Cint(license.TimedKeyLimitPeriod) + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_FREQUENCY=" + QlmLicense.Cint(license.TimedKeyLimitFrequency) + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_UNIT=" + ((int)license.TimedKeyLimitPeriodUnit).ToString() + " /// See list KEYSTIMEDUNIT in documentation of SetOptions." + dirStringRight;
                    result += dirStringLeft + "OFFLINE_CHECK_IN_DAYS=" + QlmLicense.Cint(license.OfflinePeriodCheckInDays) + dirStringRight;
                    result += dirStringLeft + "OFFLINE_GRACE_DAYS=" + QlmLicense.Cint(license.OfflinePeriodGraceDays) + dirStringRight;
                    result += dirStringLeft + "ADDITIONAL_COMMANDS=\"" + license.AdditionalCommands.Replace("\\","/") + "\"" + dirStringRight;
                    result += dirStringLeft + "LICENSE_FILENAME=" + QlmLicense.KeyFileExtensionExKeyDash + dirStringRight;

                    result += dirStringLeft + "IS_EXPORT_RELEASE=" + (isDocs ? "true" : "false") + dirStringRight;

                    result += dirStringLeft + "ALLOW_PUBLIC_UPDATES=" + (isPubUpdates ? "true" : "false") + dirStringRight;

                    result += dirStringLeft + "ALLOW_WEB_AUTHENTICATION=" + webAuthString + dirStringRight;



                    // new options.
                    result += dirStringLeft + "ENCRYPTION_BITS=" + QlmLicense.Cint(license.EncryptionKeyBits) + dirStringRight;


                     {
                        QlmServerUtils.ServerActivationOptions serverActivationOptions =
                        QlmServerUtils.QlmServerUtils.DecodeActivationOptions(license.ActivationOptionsBits);
                        string bitFlagsUsed = ((int)license.ActivationOptionsBits).ToString() + " /// uses QlmLicenseLib.QlmServerUtils.ServerActivationOptions" + serverActivationOptions.ToString();
                        result += dirStringLeft + "SERVER_ACTIVATION_OPTS=" + bitFlagsUsed + dirStringRight;

                    }

                    result += dirStringLeft + "DATA_BLOOB_ENABLED=" + gsupClass.BoolToMiniString(license.DataBloobEnabled) + dirStringRight;
                    result += dirStringLeft + "UP_TO_DATE_VERSION_ONLY=" + gsupClass.BoolToMiniString(license.UpToDateVersionOnly) + dirStringRight;

                    result += dirStringLeft + "DATA_BLOOB_SERVER_QUERY_URL=\"" + license.DataBloobServerQueryUrl + "\"" + dirStringRight;
                    result += dirStringLeft + "MACHINE_CODE_GENERATOR=" + license.MachineCodeGenerator.ToString() + dirStringRight;
                    result += dirStringLeft + "LICENSE_BINDING=" + ((int)license.LicenseBinding).ToString() + " /// See  list LICENSEBINDING in documentation of SetOptions" + dirStringRight;


                    result += dirStringLeft + "WEB_SERVICE_REFERENCE=\"" + product.WebServiceReference + "\"" + dirStringRight;
                    result += dirStringLeft + "LICENSE_SESSION_TIMEOUT=" + QlmLicense.Cint(license.LicenseSessionTimeout) + dirStringRight;
                    result += dirStringLeft + "LICENSE_VERSION=" + QlmLicense.Cint(license.LicenseVersion) + dirStringRight;


                    /// swap in values for WS bonding.
                    wsbMethod = (int)license.WebServiceBondingMethod;
                    if (license.AddOSTypeToWebServiceBonding)
                    {
                        wsbMethod = wsbMethod | 64;
                    }
                    if (license.AddComputerNameToWebServiceBonding)
                    {
                        wsbMethod = wsbMethod | 128;
                    }

                    result += dirStringLeft + "WEB_SERVICE_BONDING_METHOD=" + QlmLicense.Cint(wsbMethod) + dirStringRight;


                    break;


                // Qt 5 and Qt 6 get identical directives, and only their template folders differ
                // in GetTemplateData. The algorithm keeps the shared ENCRYPTION_ALGORITHM name,
                // while the password, salt, license id, activation key and evaluation key use the
                // 2ND or STRKP2ND_ names.
                case CodeGenTarget.QtWindows5:
                case CodeGenTarget.QtWindows6:

                    result = dirStringLeft + "SERIAL_NUMBER=" + license.SerialNumber + dirStringRight;
                    result += dirStringLeft + "PACKET_NUMBER=" + license.PacketNumber + dirStringRight;
                    result += dirStringLeft + "PUC=" + license.PurchaseCompanyName + dirStringRight;
                    result += dirStringLeft + "PUE=" + license.PurchaseEmail + dirStringRight;
                    result += dirStringLeft + "CD=" + license.ClientData + dirStringRight;
                    result += dirStringLeft + "PRODUCT_FILE=" + product.ProductFile + dirStringRight;
                    if (string.IsNullOrEmpty(wsp.Name) == false)
                    {
                        result += dirStringLeft + "WS_PROFILE_NAME=" + QlmUtils.ObfuscateString(wsp.Name) + dirStringRight;
                        result += dirStringLeft + "WS_SERVER_URL=" + QlmUtils.ObfuscateString(wsp.Url) + dirStringRight;
                    }
                    if (license != null)
                    {
                        // LICENSE_ENGINE_NAME is written only by this case. It comes from
                        // LicenseEngineLibrary and is not quoted.
                        result += dirStringLeft + "LICENSE_ENGINE_NAME=" + license.LicenseEngineLibrary + dirStringRight;
                        

                        result += dirStringLeft + "STRKP2ND_LIC_ID=" + QlmLicense.Cint(license.OnServerLicId) + dirStringRight;
                       
                        if (license.EncryptionAlgorithm != QlmEncryptionAlgorigthm.None)
                        {
                            result += dirStringLeft + "ENCRYPTION_ALGORITHM=\"" + license.EncryptionAlgorithm + "\"" + dirStringRight;
                            if (string.IsNullOrEmpty(license.EncryptionPassword) == false)
                            {
                                result += dirStringLeft + "ENCRYPTIONPWD2ND=" + license.EncryptionPassword + dirStringRight;
                            }
                            if (string.IsNullOrEmpty(license.EncryptionSalt) == false)
                            {
                                result += dirStringLeft + "ENCRYPTIONSALT2ND=" + license.EncryptionSalt + dirStringRight;
                            }
                        }
                        if (string.IsNullOrEmpty(license.ServerActivationKey) == false)
                        {
                            result += dirStringLeft + "STRKP2ND_SERVER_ACTIVATION_KEY=" + license.ServerActivationKey + dirStringRight;
                        }

                        if (string.IsNullOrEmpty(license.ServerVerificationKey) == false)
                        {
                            result += dirStringLeft + "SERVER_VERIFICATION_KEY=" + license.ServerVerificationKey + dirStringRight;
                        }
                    }

                        if (string.IsNullOrEmpty(evalKey) == false)
                        {
                            result += dirStringLeft + "STRKP2ND_EVAL_KEY=" + evalKey + dirStringRight;

                        }

                    result += dirStringLeft + "VALIDATE_ON_SERVER=" + QlmUtils.ObfuscateString(validateLicenseOnServer.ToString()) + dirStringRight;

                    result += dirStringLeft + "LICENSE_KEY_BIT_FLAGS=" + ((int)license.LicenseFlags).ToString() + " /* This C value contains License Keys Flags values. See list LICENSEKEYBITS in documentation of SetOptions. */" + dirStringRight;
                    result += dirStringLeft + "EVAL_DAYS=" + QlmLicense.Cint(license.EvaluationDays) + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_ENABLED=" + ((int)license.TimedKeyValidationEnabled).ToString() + " /* See list TIMEDKEYBITS in documentation of SetOptions. */" + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_PERIOD=" + QlmLicense.Cint(license.TimedKeyLimitPeriod) + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_FREQUENCY=" + QlmLicense.Cint(license.TimedKeyLimitFrequency) + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_UNIT=" + ((int)license.TimedKeyLimitPeriodUnit).ToString() + " /* See list KEYSTIMEDUNIT in documentation of SetOptions. */" + dirStringRight;
                    result += dirStringLeft + "OFFLINE_CHECK_IN_DAYS=" + QlmLicense.Cint(license.OfflinePeriodCheckInDays) + dirStringRight;
                    result += dirStringLeft + "OFFLINE_GRACE_DAYS=" + QlmLicense.Cint(license.OfflinePeriodGraceDays) + dirStringRight;
                    result += dirStringLeft + "ADDITIONAL_COMMANDS=\"" + license.AdditionalCommands.Replace("\\","/") + "\"" + dirStringRight;
                    result += dirStringLeft + "LICENSE_FILENAME=" + QlmLicense.KeyFileExtensionExKeyDash + dirStringRight;

                    result += dirStringLeft + "IS_EXPORT_RELEASE=" + (isDocs ? "true" : "false") + dirStringRight;

                    result += dirStringLeft + "ALLOW_PUBLIC_UPDATES=" + (isPubUpdates ? "true" : "false") + dirStringRight;

                    result += dirStringLeft + "ALLOW_WEB_AUTHENTICATION=" + webAuthString + dirStringRight;



                    // new options.
                    result += dirStringLeft + "ENCRYPTION_BITS=" + QlmLicense.Cint(license.EncryptionKeyBits) + dirStringRight;


                     {
                        QlmServerUtils.ServerActivationOptions serverActivationOptions =
                        QlmServerUtils.QlmServerUtils.DecodeActivationOptions(license.ActivationOptionsBits);
                        string bitFlagsUsed = ((int)license.ActivationOptionsBits).ToString() + " /* uses QlmLicenseLib.QlmServerUtils.ServerActivationOptions" + serverActivationOptions.ToString();
                        result += dirStringLeft + "SERVER_ACTIVATION_OPTS=" + bitFlagsUsed + dirStringRight;

                    }

                    result += dirStringLeft + "DATA_BLOOB_ENABLED=" + gsupClass.BoolToMiniString(license.DataBloobEnabled) + dirStringRight;
                    result += dirStringLeft + "UP_TO_DATE_VERSION_ONLY=" + gsupClass.BoolToMiniString(license.UpToDateVersionOnly) + dirStringRight;

                    result += dirStringLeft + "DATA_BLOOB_SERVER_QUERY_URL=\"" + license.DataBloobServerQueryUrl + "\"" + dirStringRight;
                    result += dirStringLeft + "MACHINE_CODE_GENERATOR=" + license.MachineCodeGenerator.ToString() + dirStringRight;
                    result += dirStringLeft + "LICENSE_BINDING=" + ((int)license.LicenseBinding).ToString() + " /* See  list LICENSEBINDING in documentation of SetOptions */" + dirStringRight;


                    result += dirStringLeft + "WEB_SERVICE_REFERENCE=\"" + product.WebServiceReference + "\"" + dirStringRight;
                    result += dirStringLeft + "LICENSE_SESSION_TIMEOUT=" + QlmLicense.Cint(license.LicenseSessionTimeout) + dirStringRight;
                    result += dirStringLeft + "LICENSE_VERSION=" + QlmLicense.Cint(license.LicenseVersion) + dirStringRight;


                    /// swap in values for WS bonding.
                    wsbMethod = (int)license.WebServiceBondingMethod;
                    if (license.AddOSTypeToWebServiceBonding)
                    {
                        wsbMethod = wsbMethod | 64;
                    }
                    if (license.AddComputerNameToWebServiceBonding)
                    {
                        wsbMethod = wsbMethod | 128;
                    }

                    result += dirStringLeft + "WEB_SERVICE_BONDING_METHOD=" + QlmLicense.Cint(wsbMethod) + dirStringRight;

                    break;

                // The three Visual Basic targets share one block and one template. The VBA targets
                // convert the template text first, and all three spell the edition,
                // web-authentication and data flags as True or False.
                case CodeGenTarget.VB6:
                case CodeGenTarget.VBA_Excel:
                case CodeGenTarget.VBA_Access:
                    // Only the two VBA targets pass the template through
                    // ReplaceTextExportStringToNewLine, while VB6 uses it unchanged. This runs
                    // before the markers are stripped at the end, so it sees the template with its
                    // markers still in place.
                    if (codeGenTarget == CodeGenTarget.VBA_Access || codeGenTarget == CodeGenTarget.VBA_Excel)
                    {
                        code = QlmUtils.ReplaceTextExportStringToNewLine(code);
                    }
                    result = dirStringLeft + "SERIAL_NUMBER=" + license.SerialNumber + dirStringRight;
                    result += dirStringLeft + "PACKET_NUMBER=" + license.PacketNumber + dirStringRight;
                    result += dirStringLeft + "PUC=" + license.PurchaseCompanyName + dirStringRight;
                    result += dirStringLeft + "PUE=" + license.PurchaseEmail + dirStringRight;
                    result += dirStringLeft + "CD=" + license.ClientData + dirStringRight;
                    result += dirStringLeft + "PRODUCT_FILE=" + product.ProductFile + dirStringRight;
                    if (string.IsNullOrEmpty(wsp.Name) == false)
                    {
                        result += dirStringLeft + "WS_PROFILE_NAME=" + QlmUtils.ObfuscateString(wsp.Name) + dirStringRight;
                        result += dirStringLeft + "WS_SERVER_URL=" + QlmUtils.ObfuscateString(wsp.Url) + dirStringRight;
                    }
                    if (license != null)
                    {
                        // As in the C++ Builder case, the encryption library is written under
                        // ENCRYPTIONALG2ND ahead of the algorithm entry.
                        result += dirStringLeft + "ENCRYPTIONALG2ND=\"" + license.EncryptionLibrary + dirStringRight;

                        result += dirStringLeft + "STRKP2ND_LIC_ID=" + QlmLicense.Cint(license.OnServerLicId) + dirStringRight;
                     

                        if (license.EncryptionAlgorithm != QlmEncryptionAlgorigthm.None)
                        {
                            result += dirStringLeft + "ENCRYPTIONALG2ND=\"" + license.EncryptionAlgorithm + "\"" + dirStringRight;

                            if (string.IsNullOrEmpty(license.EncryptionPassword) == false)
                            {
                                result += dirStringLeft + "ENCRYPTIONPWD2ND=" + license.EncryptionPassword + dirStringRight;
                            }
                            if (string.IsNullOrEmpty(license.EncryptionSalt) == false)
                            {
                                result += dirStringLeft + "ENCRYPTIONSALT2ND=" + license.EncryptionSalt + dirStringRight;
                            }
                        }
                        if (string.IsNullOrEmpty(license.ServerActivationKey) == false)
                        {
                            result += dirStringLeft + "STRKP2ND_SERVER_ACTIVATION_KEY=" + license.ServerActivationKey + dirStringRight;
                        }

                        if (string.IsNullOrEmpty(license.ServerVerificationKey) == false)
                        {
                            result += dirStringLeft + "SERVER_VERIFICATION_KEY=" + license.ServerVerificationKey + dirStringRight;
                        }
                    }


                        if (string.IsNullOrEmpty(evalKey) == false)
                        {
                            result += dirStringLeft + "STRKP2ND_EVAL_KEY=" + evalKey + dirStringRight;

                        }

                    result += dirStringLeft + "VALIDATE_ON_SERVER=" + QlmUtils.ObfuscateString(validateLicenseOnServer.ToString()) + dirStringRight;

                    // The note here starts with //<. Later notes in this block start with /// or
                    // //.
                    result += dirStringLeft + "LICENSE_KEY_BIT_FLAGS=" + ((int)license.LicenseFlags).ToString() + " //< This VBA value contains Single value License Keys Flags values. See list LICENSEKEYBITS in documentation of SetOptions." + dirStringRight;
                    result += dirStringLeft + "EVAL_DAYS=" + QlmLicense.Cint(license.EvaluationDays) + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_ENABLED=" + ((int)license.TimedKeyValidationEnabled).ToString() + " //< See list TIMEDKEYBITS in documentation of SetOptions." + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_PERIOD=" + QlmLicense.Cint(license.TimedKeyLimitPeriod) + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_FREQUENCY=" + QlmLicense.Cint(license.TimedKeyLimitFrequency) + dirStringRight;
                    result += dirStringLeft + "TIMED_FLAGS_UNIT=" + ((int)license.TimedKeyLimitPeriodUnit).ToString() + " /// See list KEYSTIMEDUNIT in documentation of SetOptions." + dirStringRight;
                    result += dirStringLeft + "OFFLINE_CHECK_IN_DAYS=" + QlmLicense.Cint(license.OfflinePeriodCheckInDays) + dirStringRight;
                    result += dirStringLeft + "OFFLINE_GRACE_DAYS=" + QlmLicense.Cint(license.OfflinePeriodGraceDays) + dirStringRight;


                    // Unlike the C++, Qt and Delphi cases, the additional commands are quoted with
                    // their backslashes kept.
                    result += dirStringLeft + "ADDITIONAL_COMMANDS=\"" + license.AdditionalCommands + "\"" + dirStringRight;
                    result += dirStringLeft + "LICENSE_FILENAME=" + QlmLicense.KeyFileExtensionExKeyDash + dirStringRight;

                    // Capitalised True and False match the spelling of Visual Basic boolean
                    // literals. The .NET and C-family cases write the lowercase forms.
                    result += dirStringLeft + "IS_EXPORT_RELEASE=" + (isDocs ? "True" : "False") + dirStringRight;

                    result += dirStringLeft + "ALLOW_PUBLIC_UPDATES=" + (isPubUpdates ? "True" : "False") + dirStringRight;

                    // flags was already passed by ref once when webAuthString was computed, so
                    // this call receives whatever value that first call left in the local.
                    result += dirStringLeft + "ALLOW_WEB_AUTHENTICATION=" + (QlmLicense.IsWebAuthenticationRequired(ref flags) ? "True" : "False") + dirStringRight;



                    // new options.
                    result += dirStringLeft + "ENCRYPTION_BITS=" + QlmLicense.Cint(license.EncryptionKeyBits) + dirStringRight;

                     {
                        QlmServerUtils.ServerActivationOptions serverActivationOptions =
                        QlmServerUtils.QlmServerUtils.DecodeActivationOptions(license.ActivationOptionsBits);
                        string bitFlagsUsed = ((int)license.ActivationOptionsBits).ToString() + " // uses QlmLicenseLib.QlmServerUtils.ServerActivationOptions" + serverActivationOptions.ToString();
                        result += dirStringLeft + "SERVER_ACTIVATION_OPTS=" + bitFlagsUsed + dirStringRight;

                    }

                    // These two booleans use a conditional rather than BoolToMiniString, which
                    // gives True or False.
                    result += dirStringLeft + "DATA_BLOOB_ENABLED=" + (license.DataBloobEnabled ? "True" : "False" ) + dirStringRight;
                    result += dirStringLeft + "UP_TO_DATE_VERSION_ONLY=" + (license.UpToDateVersionOnly ? "True" : "False") + dirStringRight;

                    result += dirStringLeft + "DATA_BLOOB_SERVER_QUERY_URL=\"" + license.DataBloobServerQueryUrl + "\"" + dirStringRight;
                    result += dirStringLeft + "MACHINE_CODE_GENERATOR=" + license.MachineCodeGenerator.ToString() + dirStringRight;
                    result += dirStringLeft + "LICENSE_BINDING=" + ((int)license.LicenseBinding).ToString() + " /// See  list LICENSEBINDING in documentation of SetOptions" + dirStringRight;


                    result += dirStringLeft + "WEB_SERVICE_REFERENCE=\"" + product.WebServiceReference + "\"" + dirStringRight;
                    result += dirStringLeft + "LICENSE_SESSION_TIMEOUT=" + QlmLicense.Cint(license.LicenseSessionTimeout) + dirStringRight;
                    result += dirStringLeft + "LICENSE_VERSION=" + QlmLicense.Cint(license.LicenseVersion) + dirStringRight;


                    /// swap in values for WS bonding.
                    wsbMethod = (int)license.WebServiceBondingMethod;
                    if (license.AddOSTypeToWebServiceBonding)
                    {
                        wsbMethod = wsbMethod | 64;
                    }
                    if (license.AddComputerNameToWebServiceBonding)
                    {
                        wsbMethod = wsbMethod | 128;
                    }

                    result += dirStringLeft + "WEB_SERVICE_BONDING_METHOD=" + QlmLicense.Cint(wsbMethod) + dirStringRight;


                   



                    break;

                // GenerateCode never reaches this case, because GetTemplateData returns false for
                // Other and this private method has no other caller here.
                case CodeGenTarget.Other:
                    break;
            }

            // The directive header is prepended only when a case filled it. Other, and any target
            // with no case here, leaves result empty, so the method returns an empty string rather
            // than the raw template.
            if (result.Length > 0)
            {
                // The markers are removed from the template text only, and the header keeps them.
                // For example, template text Key=[##=[X]=##] becomes Key=X, while a header entry
                // stays as [##=[SERIAL_NUMBER=S1]=##].
                includeFileCode = code.Replace(dirStringLeft, "");
                // Replace removes every occurrence, so a right marker with no matching left marker
                // is removed as well.
                includeFileCode = includeFileCode.Replace(dirStringRight, "");

                // A single newline separates the whole header from the template.
                // Environment.NewLine gives the line ending of the machine running the generator,
                // for example \r\n on Windows.
                includeFileCode = result + Environment.NewLine + includeFileCode;
            }

            return includeFileCode;
        }

        /// <summary>
        /// Maps a target to a template folder and file under the root folder and reports whether a
        /// mapping exists. Folder and file names come from StringTable by numeric id. When a
        /// mapping exists, a missing folder is created but the file is not, so reading it can still
        /// fail. When no case matches, both ref values keep what the caller passed and false is
        /// returned.
        /// </summary>
        public bool GetTemplateData(CodeGenTarget codeGenTarget, DotNetSettings dotNetSettings, ref string templateFolder, ref string templateFile)
        {
            bool found = false;

            switch (codeGenTarget)
            {
                case CodeGenTarget.DotNet:
                    // The .NET path is built in up to four steps: root, the .NET folder, an
                    // optional target subfolder, and a language subfolder that holds the file.
                    templateFolder = Path.Combine(templatesRootFolder, StringTable.GetString(471921));
                    // WindowsForms and AspNet each add a subfolder. All adds none and goes
                    // straight to the language step.
                    if (dotNetSettings.dotNetTarget == DotNetTarget.WindowsForms)
                    {
                        templateFolder = Path.Combine(templateFolder, StringTable.GetString(471937));
                    }
                    else if (dotNetSettings.dotNetTarget == DotNetTarget.AspNet)
                    {
                        templateFolder = Path.Combine(templateFolder, StringTable.GetString(471943));
                    }

                    // Any language other than CSharp takes the VB.NET folder and file.
                    if (dotNetSettings.dotNetLanguage == DotNetLanguage.CSharp)
                    {
                        templateFolder = Path.Combine(templateFolder, StringTable.GetString(471967));
                        templateFile = Path.Combine(templateFolder, StringTable.GetString(471954));
                    }
                    else
                    {
                        templateFolder = Path.Combine(templateFolder, StringTable.GetString(471974));
                        templateFile = Path.Combine(templateFolder, StringTable.GetString(471993));
                    }
                    found = true;
                    break;

                // The three Visual Basic targets resolve to one shared folder and template file.
                case CodeGenTarget.VB6:
                case CodeGenTarget.VBA_Excel:
                case CodeGenTarget.VBA_Access:
                    templateFolder = Path.Combine(templatesRootFolder, StringTable.GetString(472013));
                    templateFile = Path.Combine(templateFolder, StringTable.GetString(472063));
                    found = true;
                    break;

                // VC, ManagedCplusplus, QtWindows5, CppBuilder and QtWindows6 all use file name id
                // 472006 but each has a different folder, so their templates are told apart by
                // folder alone.
                case CodeGenTarget.VC:
                    templateFolder = Path.Combine(templatesRootFolder, StringTable.GetString(472001));
                    templateFile = Path.Combine(templateFolder, StringTable.GetString(472006));
                    found = true;
                    break;

                case CodeGenTarget.ManagedCplusplus:
                    templateFolder = Path.Combine(templatesRootFolder, StringTable.GetString(474131));
                    templateFile = Path.Combine(templateFolder, StringTable.GetString(472006));
                    found = true;
                    break;

                case CodeGenTarget.DelphiPascal:
                    templateFolder = Path.Combine(templatesRootFolder, StringTable.GetString(474169));
                    templateFile = Path.Combine(templateFolder, StringTable.GetString(474207));
                    found = true;
                    break;

                case CodeGenTarget.QtWindows5:
                    templateFolder = Path.Combine(templatesRootFolder, StringTable.GetString(474166));
                    templateFile = Path.Combine(templateFolder, StringTable.GetString(472006));
                    found = true;
                    break;

                case CodeGenTarget.CppBuilder:
                    templateFolder = Path.Combine(templatesRootFolder, StringTable.GetString(474180));
                    templateFile = Path.Combine(templateFolder, StringTable.GetString(472006));
                    found = true;
                    break;

                case CodeGenTarget.QtWindows6:
                    templateFolder = Path.Combine(templatesRootFolder, StringTable.GetString(474230));
                    templateFile = Path.Combine(templateFolder, StringTable.GetString(472006));
                    found = true;
                    break;
            }

            if (found)
            {
                // CreateDirectory builds every missing level of the path, the root included. The
                // template file itself is not created, so with a newly created empty folder the
                // StreamReader in GenerateCode throws FileNotFoundException.
                if (Directory.Exists(templateFolder) == false)
                {
                    Directory.CreateDirectory(templateFolder);
                }
            }

            return found;
        }




    }

}
