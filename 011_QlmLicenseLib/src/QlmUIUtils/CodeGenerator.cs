/*
 * Produces licensing setup source code for a chosen language or platform by reading a template
 * file and splicing generated text into it. GenerateCode asks GetTemplateData for a template path
 * under the root folder given to the constructor, reads the whole file, and passes its text to
 * ReplaceCodeGenTokens with the product, web service profile, license, evaluation key and edition.
 * ReplaceCodeGenTokens picks three placeholder strings and a line prefix for each target. It
 * builds one line per setting from StringTable format strings and values read through the helper
 * classes, then replaces the placeholders in the template. The root folder is the only state kept
 * between calls, and targets without a branch yield an empty string.
 */
using System;
using System.ComponentModel;
using System.IO;
using QlmLicenseLib;
using QlmServerUtils;

namespace QlmUIUtils
{
   
    /// <summary>
    /// Keeps only the templates root folder. Each public method works from that root and its own
    /// arguments, so one instance can serve any number of targets and calls in any order.
    /// GenerateCode calls GetTemplateData itself, so callers need not call it first.
    /// </summary>
    public class CodeGenerator
    {
        /// <summary>
        /// Root folder for every template subfolder. It is set once by the constructor and later
        /// combined with per-target subfolder names in GetTemplateData. A null value makes
        /// Path.Combine throw ArgumentNullException there.
        /// </summary>
        string swr;

        /// <summary>
        /// Stores the root exactly as given and does not check that it exists. Missing subfolders
        /// are created later by GetTemplateData, one target folder at a time.
        /// </summary>
        public CodeGenerator(string templatesRootFolder)
        {
            swr = templatesRootFolder;
        }

        /// <summary>
        /// The explicit numbers fix each member's value whatever the member order, and each carries
        /// a label through DescriptionAttribute. Only DotNet, VB6, VC, ManagedCplusplus,
        /// DelphiPascal, CppBuilder, QtWindows5, QtWindows6, VBA_Excel and VBA_Access have a
        /// template path in GetTemplateData and a branch in ReplaceCodeGenTokens. For the other
        /// twelve members, GenerateCode returns an empty string and leaves its filename argument
        /// alone.
        /// </summary>
        public enum CodeGenTarget
        {
            [Description(".NET")] DotNet = 0,
            [Description("VB6")] VB6 = 1,
            [Description("VC++")] VC = 2,
            [Description("Managed C++")] ManagedCplusplus = 3,
            [Description("Other")] Other = 4,
            [Description("Delphi/Pascal")] DelphiPascal = 5,
            [Description("C++ Builder")] CppBuilder = 6,
            [Description("Qt 5.x C++ Windows")] QtWindows5 = 7,
            [Description("Qt 6.x C++ Windows")] QtWindows6 = 8,
            [Description("Android/Java")] Android_Java = 9,
            [Description("iOS/ObjectiveC")] iOS_ObjectiveC = 10,
            [Description("Java")] Java = 11,
            [Description("Javascript")] Javascript = 12,
            [Description("OSX/ObjectiveC")] OSX_ObjectiveC = 13,
            [Description("OSX/Swift")] OSX_Swift = 14,
            [Description("PHP")] Php = 15,
            [Description("Qt C++ Cross Platform")] Qt_CrossPlatform = 16,
            [Description("JUCE C++")] Juce = 17,
            [Description("Linux C++")] Linux_Cpp = 18,
            [Description("Python")] Python = 19,
            [Description("VBA Excel")] VBA_Excel = 20,
            [Description("VBA Access")] VBA_Access = 21,
        }

        /// <summary>
        /// Chooses both the template subfolder and the line syntax for the DotNet target. CSharp is
        /// the zero member, so it is the default for a new DotNetSettings. ReplaceCodeGenTokens has
        /// one branch for each of these two members.
        /// </summary>
        public enum DotNetLanguage
        {
            CSharp,
            VbNet,
        }

        /// <summary>
        /// Chooses an extra template subfolder for the DotNet target. WindowsForms and AspNet each
        /// add one folder level, while All adds none, so its language folder sits directly under
        /// the DotNet folder.
        /// </summary>
        public enum DotNetTarget
        {
            WindowsForms,
            AspNet,
            All,
        }

        /// <summary>
        /// Apart from Express, the values are distinct powers of two, so several editions fit into
        /// one int. ReplaceCodeGenTokens passes 1, 2 and 4, the Pro, Enterprise and Docs values, to
        /// Holder592.HasFlag. It never tests Sdk (8), and it skips all the tests for Express (0).
        /// </summary>
        public enum QlmEdition
        {
            Express = 0,
            Pro = 1,
            Enterprise = 2,
            Docs = 4,
            Sdk = 8,
        }

        /// <summary>
        /// Read only for the DotNet target, by both GetTemplateData and ReplaceCodeGenTokens. For
        /// every other target the argument is never touched and may be null. A new instance holds
        /// WindowsForms and CSharp because those are the zero members of their enums.
        /// </summary>
        public class DotNetSettings
        {
            public DotNetTarget dotNetTarget;
            public DotNetLanguage dotNetLanguage;
            /// <summary>
            /// The initializer runs for each new instance and takes its text from StringTable key
            /// 31200.
            /// </summary>
            public string dotNetVersion = StringTable.Lookup(31200);
        }

        /// <summary>
        /// Returns the template text with its placeholders filled, and through filename returns the
        /// template's file name without its folder; for example, root\sub\file.ext gives file.ext.
        /// If GetTemplateData finds no path for the target, the result is an empty string and
        /// filename keeps the caller's value. If a path is found but the file is absent, the
        /// StreamReader constructor throws FileNotFoundException, which is not caught here, even
        /// though GetTemplateData has just created the folder.
        /// </summary>
        public string GenerateCode(CodeGenTarget codeGenTarget, 
         DotNetSettings dotNetSettings, 
         QlmProduct product, 
         WebServiceProfile wsp, 
         QlmLicense license, 
         string evalKey, bool validateLicenseOnServer,
         QlmEdition qlmEdition, 
         ref string filename)
         {
            // Both start empty and are filled through ref by GetTemplateData. Only tmplFile is
            // used afterwards. code stays empty for unsupported targets and is returned as is.
            string tmplFolder = string.Empty;
            string tmplFile = string.Empty;
            var code = string.Empty;
            if (GetTemplateData(codeGenTarget, dotNetSettings, ref tmplFolder, ref tmplFile))
            {
               // The using block disposes the reader and so closes the file before replacement
               // begins. ReadToEnd returns the whole text decoded with StreamReader's defaults:
               // UTF-8, with a byte order mark switching the encoding when present.
               using (StreamReader sr = new StreamReader(tmplFile))
               {
                  code = sr.ReadToEnd();
               }
               // This assignment runs only after the read has succeeded. If the read throws, the
               // exception leaves the method and the caller's filename is unchanged.
               filename = Path.GetFileName(tmplFile);
               // The same target and settings that chose the template path also choose the
               // placeholder keys and line syntax. This keeps the inserted text in step with the
               // template's language.
               code = ReplaceCodeGenTokens(code, codeGenTarget, dotNetSettings, product, wsp, license, evalKey, validateLicenseOnServer, qlmEdition);
            }
            return code;
         }

         /// <summary>
         /// Builds three strings and puts them in place of three placeholders in cd. The block of
         /// setting lines, code, replaces delimL; s replaces delimC; and desktopFeaturesPriceApp, a
         /// single line built from Holder601.Get(product), replaces delimR. Every branch that emits
         /// text first sets its own prefix and its own three placeholder keys, and all line formats
         /// come from StringTable by key. If no branch emits text, cd comes back unchanged with its
         /// placeholders still in it.
         /// </summary>
         private string ReplaceCodeGenTokens(
            string cd, 
            CodeGenTarget codeGenTarget, 
            DotNetSettings dotNetSettings, 
            QlmProduct product, 
            WebServiceProfile wsp, 
            QlmLicense license,
            string evalKey,
            bool validateLicenseOnServer, 
            QlmEdition qlmEdition)
         {
            string delimL = StringTable.Lookup(31614);
            string delimC = StringTable.Lookup(31525);
            string delimR = StringTable.Lookup(31488);
            // code collects the main block of lines. s is assigned only in the two DotNet language
            // branches, so for every other target it stays empty and every delimC placeholder is
            // erased rather than filled.
            string code = string.Empty;
            string s = string.Empty;
            // Gets the line made from Holder601.Get(product) with the same format key as the
            // matching line in code, so that line reaches the output twice: once inside the block
            // and once at delimR. The VC and CppBuilder branches build it with a newline plus the
            // text at key 6121 instead of their block prefix.
            string desktopFeaturesPriceApp = string.Empty;
            // All three edition flags start false. For Express the tests below are skipped, so
            // they stay false and the edition-dependent choices fall back to their Express forms.
            bool isEnterprise = false;
            bool isPro = false;
            bool isDocs = false;
            // The constants 2, 1 and 4 passed to Holder592.HasFlag equal the Enterprise, Pro and
            // Docs values of QlmEdition. Each flag comes from its own test against the edition
            // cast to int.
            if (qlmEdition != QlmEdition.Express)
            {
               isEnterprise = Holder592.HasFlag((int)qlmEdition, 2);
               isPro = Holder592.HasFlag((int)qlmEdition, 1);
               isDocs = Holder592.HasFlag((int)qlmEdition, 4);
            }
            // Offline duration lines are emitted only when OfflineDurationCalculator.Calculate
            // returns something other than this value. For example, 48 adds a line and 24 adds
            // none.
            int defaultOfflineDuration = 24;
            // Because && short-circuits, Holder593.Get(license) is called only when isEnterprise
            // is true. Otherwise enterpriseOption is false, whatever the license holds.
            bool enterpriseOption = isEnterprise && Holder593.Get(license);
            string validateOnServerText;
            // The single | evaluates all three flags, and any one true uses the caller's choice in
            // lowercase. For example, true gives "True" from ToString and then "true". Express
            // editions get the fixed text at key 31684 instead, whatever validateLicenseOnServer
            // is.
            if (isEnterprise | isPro | isDocs)
            {
               validateOnServerText = validateLicenseOnServer.ToString().ToLower();
            }
            else
            {
               validateOnServerText = StringTable.Lookup(31684);
            }
            // Every branch has the same shape. It sets prefix and the placeholder keys, formats a
            // header from six product values, and then appends optional and fixed lines in a set
            // order. The order of the appends is the order of the lines in the generated code, so
            // moving a block here moves its line in the output.
            switch (codeGenTarget)
            {
               // This branch reads dotNetSettings, so a null argument throws
               // NullReferenceException at the language test. A language value outside both
               // members leaves code empty, and the template is then returned unchanged.
               case CodeGenTarget.DotNet:
                  if (dotNetSettings.dotNetLanguage == DotNetLanguage.CSharp)
                  {
                     // prefix is a newline followed by the text at key 29020. Each line format
                     // receives it as {0}, so every appended fragment starts on its own line with
                     // that lead-in.
                     string prefix = Environment.NewLine + StringTable.Lookup(29020);
                     // These are the same three keys the method started with. The VC and
                     // ManagedCplusplus branches use them too, so templates for those targets
                     // share placeholder text with C# templates.
                     delimC = StringTable.Lookup(31525);
                     delimL = StringTable.Lookup(31614);
                     delimR = StringTable.Lookup(31488);
                     string header = StringTable.Lookup(31676);
                     // Assigning rather than appending starts code with the header. The header
                     // takes the six product values Holder594 to Holder599 as {0} to {5}.
                     code = string.Format(header, new object[] { Holder594.Get(product), Holder595.Get(product), Holder596.Get(product), Holder597.Get(product), Holder598.Get(product), Holder599.Get(product) });
                     // Key 31265 receives only prefix, so this fixed line always sits between the
                     // header and the product-dependent lines.
                     code = code + string.Format(StringTable.Lookup(31265), prefix);
                     // A null or empty Holder600 value skips its line entirely rather than
                     // emitting a line with an empty value.
                     if (!string.IsNullOrEmpty(Holder600.Get(product)))
                     {
                        code = code + string.Format(StringTable.Lookup(29066), prefix, Holder600.Get(product));
                     }
                     code = code + string.Format(StringTable.Lookup(28780), prefix, Holder601.Get(product));
                     // This is the same format and value as the previous line. The copy goes to
                     // desktopFeaturesPriceApp for the delimR placeholder.
                     desktopFeaturesPriceApp = desktopFeaturesPriceApp + string.Format(StringTable.Lookup(28780), prefix, Holder601.Get(product));
                     // Both web service lines appear together or not at all. A null wsp omits
                     // them, and there is no way to get only one of the two.
                     if (wsp != null)
                     {
                        code = code + string.Format(StringTable.Lookup(28747), prefix, Holder329.Get(wsp));
                        code = code + string.Format(StringTable.Lookup(28699), prefix, Holder349.Get(wsp));
                     }
                     // The lines inside this block are skipped for a null license. The
                     // KeyStoreReader.Read and Holder604 lines pass the runtime type name as {1}
                     // and the value as {2}, so the format can qualify the value with its type's
                     // name. KeyStoreReader.Read is called twice per line, once for the type and
                     // once for the value.
                     if (license != null)
                     {
                        code = code + string.Format(StringTable.Lookup(28881), prefix, KeyStoreReader.Read(license).GetType().Name, KeyStoreReader.Read(license));
                        code = code + string.Format(StringTable.Lookup(29553), prefix, Holder604.Get(license).GetType().Name, Holder604.Get(license));
                        // A value of 0 emits nothing. Any other value, for example 7, adds one
                        // line carrying it.
                        if (Holder605.Get(license) != 0)
                        {
                           code = code + string.Format(StringTable.Lookup(29475), prefix, Holder605.Get(license));
                        }
                        // The algorithm line is emitted only when Resolve returns None. Any other
                        // algorithm adds nothing here, and Resolve is called up to three times.
                        if (AlgorithmResolver.Resolve(license) == QlmEncryptionAlgorigthm.None)
                        {
                           code = code + string.Format(StringTable.Lookup(29684), prefix, AlgorithmResolver.Resolve(license).GetType().Name, AlgorithmResolver.Resolve(license));
                        }
                        // The Holder607 and Holder608 lines are independent: each appears only
                        // when its own value is non-empty.
                        if (!string.IsNullOrEmpty(Holder607.Get(license)))
                        {
                           code = code + string.Format(StringTable.Lookup(29606), prefix, Holder607.Get(license));
                        }
                        if (!string.IsNullOrEmpty(Holder608.Get(license)))
                        {
                           code = code + string.Format(StringTable.Lookup(29288), prefix, Holder608.Get(license));
                        }
                     }
                     // Null or empty evalKey omits the line. Any other text is inserted as given
                     // as {1}.
                     if (!string.IsNullOrEmpty(evalKey))
                     {
                        code = code + string.Format(StringTable.Lookup(29416), prefix, evalKey);
                     }
                     if (!string.IsNullOrEmpty(Holder609.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(29392), prefix, Holder609.Get(license));
                     }
                     // Booleans in this branch are passed through ToString().ToLower(), so they
                     // appear as "true" or "false". validateOnServerText already has that form, or
                     // holds the Express text from key 31684.
                     code = code + string.Format(StringTable.Lookup(29315), prefix, validateOnServerText);
                     // Holder610's value is formatted as is and is not lowercased like the lines
                     // that follow.
                     code = code + string.Format(StringTable.Lookup(30102), prefix, Holder610.Get(license));
                     code = code + string.Format(StringTable.Lookup(30188), prefix, enterpriseOption.ToString().ToLower());
                     // Holder611 through Holder619 each always add exactly one lowercased line in
                     // this fixed order, nine lines in all, whatever their values.
                     code = code + string.Format(StringTable.Lookup(30045), prefix, Holder611.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(30048), prefix, Holder612.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(29957), prefix, Holder613.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(30171), prefix, Holder614.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(27901), prefix, Holder615.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(27685), prefix, Holder616.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(24887), prefix, Holder617.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(25355), prefix, Holder618.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(29704), prefix, Holder619.Get(license).ToString().ToLower());
                     // Calculate is called once for the comparison and once more for the value it
                     // formats.
                     if (OfflineDurationCalculator.Calculate(license) != defaultOfflineDuration)
                     {
                        code = code + string.Format(StringTable.Lookup(25537), prefix, OfflineDurationCalculator.Calculate(license));
                     }
                     // The three lines travel together. If either Holder621 or Holder622 differs
                     // from -1, both are printed, so values 5 and -1 give one line with 5 and
                     // another with -1. The third line follows, qualified by the
                     // EOfflinePeriodExceededAction type name and holding Holder623's ToString
                     // text.
                     if (Holder621.Get(license) != -1 || Holder622.Get(license) != -1)
                     {
                        code = code + string.Format(StringTable.Lookup(25496), prefix, Holder621.Get(license));
                        code = code + string.Format(StringTable.Lookup(25126), prefix, Holder622.Get(license));
                        code = code + string.Format(StringTable.Lookup(25252), prefix, typeof(EOfflinePeriodExceededAction).Name, Holder623.Get(license).ToString());
                     }
                     // Only -1 suppresses this line. A value of 0 is printed.
                     if (Holder340.Get(license) != -1)
                     {
                        code = code + string.Format(StringTable.Lookup(25952), prefix, Holder340.Get(license));
                     }
                     // A non-empty Holder624 value adds its own line and then a second line
                     // carrying the literal true in lowercase, so the two always appear as a pair.
                     if (!string.IsNullOrEmpty(Holder624.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(25891), prefix, Holder624.Get(license));
                        code = code + string.Format(StringTable.Lookup(26104), prefix, true.ToString().ToLower());
                     }
                     // This line is always emitted. string.Format renders a null argument as empty
                     // text rather than throwing.
                     code = code + string.Format(StringTable.Lookup(26023), prefix, Holder625.Get(license));
                     if (!string.IsNullOrEmpty(Holder626.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(26043), prefix, Holder626.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder627.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(25705), prefix, Holder627.Get(license));
                     }
                     // The condition tests Holder628, but the Holder629 line, qualified by its
                     // runtime type name, is emitted first and the Holder628 line second.
                     if (!string.IsNullOrEmpty(Holder628.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(25850), prefix, Holder629.Get(license).GetType().Name, Holder629.Get(license).ToString());
                        code = code + string.Format(StringTable.Lookup(25732), prefix, Holder628.Get(license));
                     }
                     // For C#, s takes the text at key 26423, which later replaces the delimC
                     // placeholder.
                     s = StringTable.Lookup(26423);
                  }
                  else if (dotNetSettings.dotNetLanguage == DotNetLanguage.VbNet)
                  {
                     // VB.NET uses the same prefix key as C#, so lines begin with the same
                     // lead-in.
                     string prefix = Environment.NewLine + StringTable.Lookup(29020);
                     // These placeholder keys are shared with the VB6 and VBA branch, so templates
                     // for those targets use the same placeholder text as VB.NET templates.
                     delimC = StringTable.Lookup(26396);
                     delimL = StringTable.Lookup(23600);
                     delimR = StringTable.Lookup(23796);
                     // The header comes from a different key than the C# one, but it receives the
                     // same six product values in the same order.
                     string header = StringTable.Lookup(24443);
                     code = string.Format(header, new object[] { Holder594.Get(product), Holder595.Get(product), Holder596.Get(product), Holder597.Get(product), Holder598.Get(product), Holder599.Get(product) });
                     code = code + string.Format(StringTable.Lookup(21535), prefix);
                     if (!string.IsNullOrEmpty(Holder600.Get(product)))
                     {
                        code = code + string.Format(StringTable.Lookup(21727), prefix, Holder600.Get(product));
                     }
                     code = code + string.Format(StringTable.Lookup(21692), prefix, Holder601.Get(product));
                     // As in C#, the Holder601 line is built twice, and the second copy fills
                     // delimR.
                     desktopFeaturesPriceApp = desktopFeaturesPriceApp + string.Format(StringTable.Lookup(21692), prefix, Holder601.Get(product));
                     if (wsp != null)
                     {
                        code = code + string.Format(StringTable.Lookup(21659), prefix, Holder329.Get(wsp));
                        code = code + string.Format(StringTable.Lookup(22333), prefix, Holder349.Get(wsp));
                     }
                     if (license != null)
                     {
                        // The structure matches the C# branch line for line, with VB.NET format
                        // keys in place of the C# ones.
                        code = code + string.Format(StringTable.Lookup(22484), prefix, KeyStoreReader.Read(license).GetType().Name, KeyStoreReader.Read(license));
                        code = code + string.Format(StringTable.Lookup(22460), prefix, Holder604.Get(license).GetType().Name, Holder604.Get(license));
                        if (Holder605.Get(license) != 0)
                        {
                           code = code + string.Format(StringTable.Lookup(22143), prefix, Holder605.Get(license));
                        }
                        if (AlgorithmResolver.Resolve(license) == QlmEncryptionAlgorigthm.None)
                        {
                           code = code + string.Format(StringTable.Lookup(19606), prefix, AlgorithmResolver.Resolve(license).GetType().Name, AlgorithmResolver.Resolve(license));
                        }
                        if (!string.IsNullOrEmpty(Holder607.Get(license)))
                        {
                           code = code + string.Format(StringTable.Lookup(20277), prefix, Holder607.Get(license));
                        }
                        if (!string.IsNullOrEmpty(Holder608.Get(license)))
                        {
                           code = code + string.Format(StringTable.Lookup(20094), prefix, Holder608.Get(license));
                        }
                     }
                     if (!string.IsNullOrEmpty(evalKey))
                     {
                        code = code + string.Format(StringTable.Lookup(20028), prefix, evalKey);
                     }
                     if (!string.IsNullOrEmpty(Holder609.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(20176), prefix, Holder609.Get(license));
                     }
                     // Booleans in this branch are not lowercased, so default formatting writes
                     // "True" or "False". This line formats validateLicenseOnServer itself rather
                     // than validateOnServerText.
                     code = code + string.Format(StringTable.Lookup(16819), prefix, validateLicenseOnServer);
                     code = code + string.Format(StringTable.Lookup(16480), prefix, Holder610.Get(license));
                     code = code + string.Format(StringTable.Lookup(16619), prefix, enterpriseOption);
                     // Holder611 through Holder619 again give nine lines in fixed order, each
                     // formatted with its default text.
                     code = code + string.Format(StringTable.Lookup(17258), prefix, Holder611.Get(license));
                     code = code + string.Format(StringTable.Lookup(17381), prefix, Holder612.Get(license));
                     code = code + string.Format(StringTable.Lookup(17307), prefix, Holder613.Get(license));
                     code = code + string.Format(StringTable.Lookup(16983), prefix, Holder614.Get(license));
                     code = code + string.Format(StringTable.Lookup(17058), prefix, Holder615.Get(license));
                     code = code + string.Format(StringTable.Lookup(17754), prefix, Holder616.Get(license));
                     code = code + string.Format(StringTable.Lookup(17866), prefix, Holder617.Get(license));
                     code = code + string.Format(StringTable.Lookup(17524), prefix, Holder618.Get(license));
                     code = code + string.Format(StringTable.Lookup(17496), prefix, Holder619.Get(license));
                     if (OfflineDurationCalculator.Calculate(license) != defaultOfflineDuration)
                     {
                        code = code + string.Format(StringTable.Lookup(17424), prefix, OfflineDurationCalculator.Calculate(license));
                     }
                     // The same pairing rule as in C# applies: either value differing from -1
                     // prints both lines and the Holder623 line.
                     if (Holder621.Get(license) != -1 || Holder622.Get(license) != -1)
                     {
                        code = code + string.Format(StringTable.Lookup(17582), prefix, Holder621.Get(license));
                        code = code + string.Format(StringTable.Lookup(17557), prefix, Holder622.Get(license));
                        code = code + string.Format(StringTable.Lookup(18262), prefix, typeof(EOfflinePeriodExceededAction).Name, Holder623.Get(license).ToString());
                     }
                     if (Holder340.Get(license) != -1)
                     {
                        code = code + string.Format(StringTable.Lookup(18415), prefix, Holder340.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder624.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(18387), prefix, Holder624.Get(license));
                        // The literal true formats as "True" here because it is not lowercased.
                        code = code + string.Format(StringTable.Lookup(18044), prefix, true);
                     }
                     code = code + string.Format(StringTable.Lookup(17931), prefix, Holder625.Get(license));
                     if (!string.IsNullOrEmpty(Holder626.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(18129), prefix, Holder626.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder627.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(14719), prefix, Holder627.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder628.Get(license)))
                     {
                        // The Holder629 line passes its runtime type name and value, then the
                        // Holder628 line follows.
                        code = code + string.Format(StringTable.Lookup(16270), prefix, Holder629.Get(license).GetType().Name, Holder629.Get(license));
                        code = code + string.Format(StringTable.Lookup(15872), prefix, Holder628.Get(license));
                     }
                     // For VB.NET, s takes the text at key 16115.
                     s = StringTable.Lookup(16115);
                  }
                  // This single break ends the DotNet case for both language branches.
                  break;
               // VB6 and both VBA targets share this branch and also share one template in
               // GetTemplateData. The only difference here is the extra leading line for VB6.
               case CodeGenTarget.VB6:
               case CodeGenTarget.VBA_Excel:
               case CodeGenTarget.VBA_Access:
                  {
                     // The prefix key 13089 is also used by the VC and CppBuilder branches.
                     string prefix = Environment.NewLine + StringTable.Lookup(13089);
                     delimC = StringTable.Lookup(26396);
                     delimL = StringTable.Lookup(23600);
                     delimR = StringTable.Lookup(23796);
                     if (codeGenTarget == CodeGenTarget.VB6)
                     {
                        // code is still empty at this point, so for VB6 this text and a newline
                        // come before the header.
                        code = code + StringTable.Lookup(16015) + Environment.NewLine;
                     }
                     // Unlike the other headers, this format gets prefix as {0} and the six
                     // product values as {1} to {6}.
                     code = code + string.Format(StringTable.Lookup(12541), new object[] { prefix, Holder594.Get(product), Holder595.Get(product), Holder596.Get(product), Holder597.Get(product), Holder598.Get(product), Holder599.Get(product) });
                     code = code + string.Format(StringTable.Lookup(13103), prefix);
                     if (!string.IsNullOrEmpty(Holder600.Get(product)))
                     {
                        code = code + string.Format(StringTable.Lookup(13252), prefix, Holder600.Get(product));
                     }
                     code = code + string.Format(StringTable.Lookup(13241), prefix, Holder601.Get(product));
                     desktopFeaturesPriceApp = desktopFeaturesPriceApp + string.Format(StringTable.Lookup(13241), prefix, Holder601.Get(product));
                     if (wsp != null)
                     {
                        code = code + string.Format(StringTable.Lookup(12836), prefix, Holder329.Get(wsp));
                        code = code + string.Format(StringTable.Lookup(12999), prefix, Holder349.Get(wsp));
                     }
                     if (license != null)
                     {
                        // As in the .NET branches, the type names for the KeyStoreReader.Read and
                        // Holder604 lines come from the runtime values.
                        code = code + string.Format(StringTable.Lookup(12991), prefix, KeyStoreReader.Read(license).GetType().Name, KeyStoreReader.Read(license));
                        code = code + string.Format(StringTable.Lookup(13606), prefix, Holder604.Get(license).GetType().Name, Holder604.Get(license));
                        if (Holder605.Get(license) != 0)
                        {
                           code = code + string.Format(StringTable.Lookup(13585), prefix, Holder605.Get(license).ToString());
                        }
                        if (AlgorithmResolver.Resolve(license) == QlmEncryptionAlgorigthm.None)
                        {
                           // The algorithm line here receives only prefix and carries no type name
                           // or value.
                           code = code + string.Format(StringTable.Lookup(13733), prefix);
                        }
                        if (!string.IsNullOrEmpty(Holder607.Get(license)))
                        {
                           code = code + string.Format(StringTable.Lookup(13378), prefix, Holder607.Get(license));
                        }
                        if (!string.IsNullOrEmpty(Holder608.Get(license)))
                        {
                           code = code + string.Format(StringTable.Lookup(13549), prefix, Holder608.Get(license));
                        }
                     }
                     // This branch has no evalKey line, so the evaluation key does not reach VB6
                     // or VBA output.
                     if (!string.IsNullOrEmpty(Holder609.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(13485), prefix, Holder609.Get(license));
                     }
                     // Booleans here use default formatting, "True" or "False", and the line
                     // formats validateLicenseOnServer itself.
                     code = code + string.Format(StringTable.Lookup(14196), prefix, validateLicenseOnServer);
                     code = code + string.Format(StringTable.Lookup(10853), prefix, Holder610.Get(license));
                     code = code + string.Format(StringTable.Lookup(10980), prefix, enterpriseOption);
                     // Nine fixed lines for Holder611 through Holder619 follow in the same order
                     // as in the other branches.
                     code = code + string.Format(StringTable.Lookup(10961), prefix, Holder611.Get(license));
                     code = code + string.Format(StringTable.Lookup(10889), prefix, Holder612.Get(license));
                     code = code + string.Format(StringTable.Lookup(11615), prefix, Holder613.Get(license));
                     code = code + string.Format(StringTable.Lookup(9000), prefix, Holder614.Get(license));
                     code = code + string.Format(StringTable.Lookup(8989), prefix, Holder615.Get(license));
                     code = code + string.Format(StringTable.Lookup(9118), prefix, Holder616.Get(license));
                     code = code + string.Format(StringTable.Lookup(8738), prefix, Holder617.Get(license));
                     code = code + string.Format(StringTable.Lookup(8734), prefix, Holder618.Get(license));
                     code = code + string.Format(StringTable.Lookup(8838), prefix, Holder619.Get(license));
                     if (OfflineDurationCalculator.Calculate(license) != defaultOfflineDuration)
                     {
                        code = code + string.Format(StringTable.Lookup(9593), prefix, OfflineDurationCalculator.Calculate(license));
                     }
                     // Either value differing from -1 prints both lines together with the
                     // Holder623 line.
                     if (Holder621.Get(license) != -1 || Holder622.Get(license) != -1)
                     {
                        code = code + string.Format(StringTable.Lookup(9704), prefix, Holder621.Get(license));
                        code = code + string.Format(StringTable.Lookup(9689), prefix, Holder622.Get(license));
                        code = code + string.Format(StringTable.Lookup(9328), prefix, typeof(EOfflinePeriodExceededAction).Name, Holder623.Get(license).ToString());
                     }
                     if (Holder340.Get(license) != -1)
                     {
                        code = code + string.Format(StringTable.Lookup(9239), prefix, Holder340.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder624.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(10064), prefix, Holder624.Get(license));
                        // The literal true formats as "True" here.
                        code = code + string.Format(StringTable.Lookup(9998), prefix, true);
                     }
                     code = code + string.Format(StringTable.Lookup(10161), prefix, Holder625.Get(license));
                     if (!string.IsNullOrEmpty(Holder626.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(9968), prefix, Holder626.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder627.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(7391), prefix, Holder627.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder628.Get(license)))
                     {
                        // The binding type name comes from Holder629's runtime value, as in the
                        // .NET branches.
                        code = code + string.Format(StringTable.Lookup(7317), prefix, Holder629.Get(license).GetType().Name, Holder629.Get(license));
                        code = code + string.Format(StringTable.Lookup(7977), prefix, Holder628.Get(license));
                     }
                     break;
                  }
               // VC uses the same placeholder keys as C#. Here the web service lines come before
               // the Holder601 line, whereas in the C# branch they come after it.
               case CodeGenTarget.VC:
                  {
                     string prefix = Environment.NewLine + StringTable.Lookup(13089);
                     delimC = StringTable.Lookup(31525);
                     delimL = StringTable.Lookup(31614);
                     delimR = StringTable.Lookup(31488);
                     // The header format takes the six product values as {0} to {5}.
                     string header = StringTable.Lookup(8132);
                     code = string.Format(header, new object[] { Holder594.Get(product), Holder595.Get(product), Holder596.Get(product), Holder597.Get(product), Holder598.Get(product), Holder599.Get(product) });
                     // Key 5597 receives only prefix and adds a fixed line after the header.
                     code = code + string.Format(StringTable.Lookup(5597), prefix);
                     if (!string.IsNullOrEmpty(Holder600.Get(product)))
                     {
                        code = code + string.Format(StringTable.Lookup(5175), prefix, Holder600.Get(product));
                     }
                     if (wsp != null)
                     {
                        code = code + string.Format(StringTable.Lookup(5359), prefix, Holder329.Get(wsp));
                        code = code + string.Format(StringTable.Lookup(6014), prefix, Holder349.Get(wsp));
                     }
                     code = code + string.Format(StringTable.Lookup(5936), prefix, Holder601.Get(product));
                     // The delimR copy of the Holder601 line starts with a newline plus the text
                     // at key 6121 rather than with this branch's prefix, so it can open
                     // differently from the block lines.
                     desktopFeaturesPriceApp = desktopFeaturesPriceApp + string.Format(StringTable.Lookup(5936), Environment.NewLine + StringTable.Lookup(6121), Holder601.Get(product));
                     if (license != null)
                     {
                        // In this branch the type names come from typeof(EStoreKeysTo) and
                        // typeof(EStoreKeysOptions) rather than from the runtime values.
                        code = code + string.Format(StringTable.Lookup(6139), prefix, typeof(EStoreKeysTo).Name, KeyStoreReader.Read(license));
                        code = code + string.Format(StringTable.Lookup(6040), prefix, typeof(EStoreKeysOptions).Name, Holder604.Get(license));
                        if (Holder605.Get(license) != 0)
                        {
                           code = code + string.Format(StringTable.Lookup(5721), prefix, Holder605.Get(license).ToString());
                        }
                        if (AlgorithmResolver.Resolve(license) == QlmEncryptionAlgorigthm.None)
                        {
                           // The algorithm line receives only prefix.
                           code = code + string.Format(StringTable.Lookup(5663), prefix);
                        }
                        if (!string.IsNullOrEmpty(Holder607.Get(license)))
                        {
                           code = code + string.Format(StringTable.Lookup(3912), prefix, Holder607.Get(license));
                        }
                        if (!string.IsNullOrEmpty(Holder608.Get(license)))
                        {
                           code = code + string.Format(StringTable.Lookup(4072), prefix, Holder608.Get(license));
                        }
                     }
                     if (!string.IsNullOrEmpty(evalKey))
                     {
                        code = code + string.Format(StringTable.Lookup(4057), prefix, evalKey);
                     }
                     if (!string.IsNullOrEmpty(Holder609.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(3984), prefix, Holder609.Get(license));
                     }
                     // The keys from 63565 through 64233 used here recur in the CppBuilder and
                     // QtWindows6 branches. Changing one of those strings changes the output of
                     // all three targets.
                     code = code + string.Format(StringTable.Lookup(63565), prefix, validateOnServerText);
                     code = code + string.Format(StringTable.Lookup(63698), prefix, Holder610.Get(license));
                     // Booleans from here on are lowercased, as in C#.
                     code = code + string.Format(StringTable.Lookup(64885), prefix, enterpriseOption.ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(63169), prefix, Holder611.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(59755), prefix, Holder612.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(64819), prefix, Holder613.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(63011), prefix, Holder614.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(63506), prefix, Holder615.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(63148), prefix, Holder616.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(64162), prefix, Holder617.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(64339), prefix, Holder618.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(64233), prefix, Holder619.Get(license).ToString().ToLower());
                     // Calculate is called twice: once to compare with 24 and once for the value
                     // it formats.
                     if (OfflineDurationCalculator.Calculate(license) != defaultOfflineDuration)
                     {
                        code = code + string.Format(StringTable.Lookup(59433), prefix, OfflineDurationCalculator.Calculate(license));
                     }
                     // Either value differing from -1 prints the Holder621, Holder622 and
                     // Holder623 lines together.
                     if (Holder621.Get(license) != -1 || Holder622.Get(license) != -1)
                     {
                        code = code + string.Format(StringTable.Lookup(59591), prefix, Holder621.Get(license));
                        code = code + string.Format(StringTable.Lookup(59548), prefix, Holder622.Get(license));
                        code = code + string.Format(StringTable.Lookup(60203), prefix, typeof(EOfflinePeriodExceededAction).Name, Holder623.Get(license).ToString());
                     }
                     if (Holder340.Get(license) != -1)
                     {
                        code = code + string.Format(StringTable.Lookup(60360), prefix, Holder340.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder624.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(59948), prefix, Holder624.Get(license));
                        // The literal true is lowercased to "true".
                        code = code + string.Format(StringTable.Lookup(60121), prefix, true.ToString().ToLower());
                     }
                     code = code + string.Format(StringTable.Lookup(57630), prefix, Holder625.Get(license));
                     if (!string.IsNullOrEmpty(Holder626.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(57798), prefix, Holder626.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder627.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(57746), prefix, Holder627.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder628.Get(license)))
                     {
                        // The binding type name comes from typeof(ELicenseBinding). The value is
                        // Holder629's default text, and the Holder628 line follows it.
                        code = code + string.Format(StringTable.Lookup(58345), prefix, typeof(ELicenseBinding).Name, Holder629.Get(license));
                        code = code + string.Format(StringTable.Lookup(57891), prefix, Holder628.Get(license));
                     }
                     break;
                  }
               // Managed C++ uses the C# placeholder keys and the C# header key 31676, with its
               // own keys for the remaining lines.
               case CodeGenTarget.ManagedCplusplus:
                  {
                     // The prefix is a bare newline, so lines get no lead-in text.
                     string prefix = Environment.NewLine;
                     delimC = StringTable.Lookup(31525);
                     delimL = StringTable.Lookup(31614);
                     delimR = StringTable.Lookup(31488);
                     string header = StringTable.Lookup(31676);
                     code = string.Format(header, new object[] { Holder594.Get(product), Holder595.Get(product), Holder596.Get(product), Holder597.Get(product), Holder598.Get(product), Holder599.Get(product) });
                     code = code + string.Format(StringTable.Lookup(58748), prefix);
                     if (!string.IsNullOrEmpty(Holder600.Get(product)))
                     {
                        code = code + string.Format(StringTable.Lookup(58773), prefix, Holder600.Get(product));
                     }
                     code = code + string.Format(StringTable.Lookup(58446), prefix, Holder601.Get(product));
                     desktopFeaturesPriceApp = desktopFeaturesPriceApp + string.Format(StringTable.Lookup(58446), prefix, Holder601.Get(product));
                     if (wsp != null)
                     {
                        code = code + string.Format(StringTable.Lookup(58418), prefix, Holder329.Get(wsp));
                        code = code + string.Format(StringTable.Lookup(56731), prefix, Holder349.Get(wsp));
                     }
                     if (license != null)
                     {
                        // Type names come from the runtime values, as in the .NET branches.
                        code = code + string.Format(StringTable.Lookup(49966), prefix, KeyStoreReader.Read(license).GetType().Name, KeyStoreReader.Read(license));
                        code = code + string.Format(StringTable.Lookup(50161), prefix, Holder604.Get(license).GetType().Name, Holder604.Get(license));
                        if (Holder605.Get(license) != 0)
                        {
                           code = code + string.Format(StringTable.Lookup(50078), prefix, Holder605.Get(license).ToString());
                        }
                        if (AlgorithmResolver.Resolve(license) == QlmEncryptionAlgorigthm.None)
                        {
                           code = code + string.Format(StringTable.Lookup(49894), prefix);
                        }
                        if (!string.IsNullOrEmpty(Holder607.Get(license)))
                        {
                           code = code + string.Format(StringTable.Lookup(50549), prefix, Holder607.Get(license));
                        }
                        if (!string.IsNullOrEmpty(Holder608.Get(license)))
                        {
                           code = code + string.Format(StringTable.Lookup(50476), prefix, Holder608.Get(license));
                        }
                     }
                     if (!string.IsNullOrEmpty(evalKey))
                     {
                        code = code + string.Format(StringTable.Lookup(50610), prefix, evalKey);
                     }
                     if (!string.IsNullOrEmpty(Holder609.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(50255), prefix, Holder609.Get(license));
                     }
                     // Booleans are lowercased in this branch.
                     code = code + string.Format(StringTable.Lookup(50370), prefix, validateOnServerText);
                     code = code + string.Format(StringTable.Lookup(50984), prefix, Holder610.Get(license));
                     code = code + string.Format(StringTable.Lookup(51139), prefix, enterpriseOption.ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(50691), prefix, Holder611.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(50888), prefix, Holder612.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(50821), prefix, Holder613.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(47427), prefix, Holder614.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(49029), prefix, Holder615.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(48882), prefix, Holder616.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(46414), prefix, Holder617.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(46386), prefix, Holder618.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(46565), prefix, Holder619.Get(license).ToString().ToLower());
                     if (OfflineDurationCalculator.Calculate(license) != defaultOfflineDuration)
                     {
                        code = code + string.Format(StringTable.Lookup(46545), prefix, OfflineDurationCalculator.Calculate(license));
                     }
                     // Either value differing from -1 prints both lines and the Holder623 line.
                     if (Holder621.Get(license) != -1 || Holder622.Get(license) != -1)
                     {
                        code = code + string.Format(StringTable.Lookup(39228), prefix, Holder621.Get(license));
                        code = code + string.Format(StringTable.Lookup(39362), prefix, Holder622.Get(license));
                        code = code + string.Format(StringTable.Lookup(38918), prefix, typeof(EOfflinePeriodExceededAction).Name, Holder623.Get(license).ToString());
                     }
                     if (Holder340.Get(license) != -1)
                     {
                        code = code + string.Format(StringTable.Lookup(39125), prefix, Holder340.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder624.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(39789), prefix, Holder624.Get(license));
                        code = code + string.Format(StringTable.Lookup(39900), prefix, true.ToString().ToLower());
                     }
                     code = code + string.Format(StringTable.Lookup(39813), prefix, Holder625.Get(license));
                     if (!string.IsNullOrEmpty(Holder626.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(39521), prefix, Holder626.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder627.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(39505), prefix, Holder627.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder628.Get(license)))
                     {
                        // The Holder629 line passes its runtime type name and value. The Holder628
                        // line follows.
                        code = code + string.Format(StringTable.Lookup(39648), prefix, Holder629.Get(license).GetType().Name, Holder629.Get(license));
                        code = code + string.Format(StringTable.Lookup(37710), prefix, Holder628.Get(license));
                     }
                     break;
                  }
               // Delphi uses placeholder keys 37644, 37451 and 37379, which CppBuilder shares, and
               // a bare newline as prefix.
               case CodeGenTarget.DelphiPascal:
                  {
                     string prefix = Environment.NewLine;
                     delimC = StringTable.Lookup(37644);
                     delimL = StringTable.Lookup(37451);
                     delimR = StringTable.Lookup(37379);
                     string header = StringTable.Lookup(37402);
                     // This header takes seven values: the six product values as {0} to {5} and
                     // prefix as {6}.
                     code = string.Format(header, new object[] { Holder594.Get(product), Holder595.Get(product), Holder596.Get(product), Holder597.Get(product), Holder598.Get(product), Holder599.Get(product), prefix });
                     code = code + string.Format(StringTable.Lookup(37548), prefix);
                     if (!string.IsNullOrEmpty(Holder600.Get(product)))
                     {
                        code = code + string.Format(StringTable.Lookup(38186), prefix, Holder600.Get(product));
                     }
                     // The web service lines come before the Holder601 line, as in VC.
                     if (wsp != null)
                     {
                        code = code + string.Format(StringTable.Lookup(37985), prefix, Holder329.Get(wsp));
                        code = code + string.Format(StringTable.Lookup(38768), prefix, Holder349.Get(wsp));
                     }
                     code = code + string.Format(StringTable.Lookup(38694), prefix, Holder601.Get(product));
                     desktopFeaturesPriceApp = desktopFeaturesPriceApp + string.Format(StringTable.Lookup(38694), prefix, Holder601.Get(product));
                     if (license != null)
                     {
                        // Type names come from typeof(EStoreKeysTo) and typeof(EStoreKeysOptions).
                        code = code + string.Format(StringTable.Lookup(38813), prefix, typeof(EStoreKeysTo).Name, KeyStoreReader.Read(license));
                        code = code + string.Format(StringTable.Lookup(38638), prefix, typeof(EStoreKeysOptions).Name, Holder604.Get(license));
                        if (Holder605.Get(license) != 0)
                        {
                           code = code + string.Format(StringTable.Lookup(38608), prefix, Holder605.Get(license).ToString());
                        }
                        if (AlgorithmResolver.Resolve(license) == QlmEncryptionAlgorigthm.None)
                        {
                           code = code + string.Format(StringTable.Lookup(38541), prefix);
                        }
                        if (!string.IsNullOrEmpty(Holder607.Get(license)))
                        {
                           code = code + string.Format(StringTable.Lookup(35090), prefix, Holder607.Get(license));
                        }
                        if (!string.IsNullOrEmpty(Holder608.Get(license)))
                        {
                           code = code + string.Format(StringTable.Lookup(35205), prefix, Holder608.Get(license));
                        }
                     }
                     if (!string.IsNullOrEmpty(evalKey))
                     {
                        code = code + string.Format(StringTable.Lookup(34893), prefix, evalKey);
                     }
                     if (!string.IsNullOrEmpty(Holder609.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(34867), prefix, Holder609.Get(license));
                     }
                     // Booleans are lowercased in this branch.
                     code = code + string.Format(StringTable.Lookup(35034), prefix, validateOnServerText);
                     code = code + string.Format(StringTable.Lookup(34950), prefix, Holder610.Get(license));
                     code = code + string.Format(StringTable.Lookup(35776), prefix, enterpriseOption.ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(35439), prefix, Holder611.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(35507), prefix, Holder612.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(36681), prefix, Holder613.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(36666), prefix, Holder614.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(33195), prefix, Holder615.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(33178), prefix, Holder616.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(33019), prefix, Holder617.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(33475), prefix, Holder618.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(34308), prefix, Holder619.Get(license).ToString().ToLower());
                     if (OfflineDurationCalculator.Calculate(license) != defaultOfflineDuration)
                     {
                        code = code + string.Format(StringTable.Lookup(34552), prefix, OfflineDurationCalculator.Calculate(license));
                     }
                     // Either value differing from -1 prints the three offline lines together.
                     if (Holder621.Get(license) != -1 || Holder622.Get(license) != -1)
                     {
                        code = code + string.Format(StringTable.Lookup(96618), prefix, Holder621.Get(license));
                        code = code + string.Format(StringTable.Lookup(96567), prefix, Holder622.Get(license));
                        code = code + string.Format(StringTable.Lookup(96715), prefix, typeof(EOfflinePeriodExceededAction).Name, Holder623.Get(license).ToString());
                     }
                     if (Holder340.Get(license) != -1)
                     {
                        code = code + string.Format(StringTable.Lookup(96812), prefix, Holder340.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder624.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(97504), prefix, Holder624.Get(license));
                        code = code + string.Format(StringTable.Lookup(94823), prefix, true.ToString().ToLower());
                     }
                     code = code + string.Format(StringTable.Lookup(94789), prefix, Holder625.Get(license));
                     if (!string.IsNullOrEmpty(Holder626.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(95478), prefix, Holder626.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder627.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(93202), prefix, Holder627.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder628.Get(license)))
                     {
                        // The binding type name is typeof(ELicenseBinding).Name.
                        code = code + string.Format(StringTable.Lookup(85932), prefix, typeof(ELicenseBinding).Name, Holder629.Get(license));
                        code = code + string.Format(StringTable.Lookup(83539), prefix, Holder628.Get(license));
                     }
                     break;
                  }
               // CppBuilder shares the Delphi placeholder keys but uses the prefix key 13089, like
               // VC.
               case CodeGenTarget.CppBuilder:
                  {
                     string prefix = Environment.NewLine + StringTable.Lookup(13089);
                     delimC = StringTable.Lookup(37644);
                     delimL = StringTable.Lookup(37451);
                     delimR = StringTable.Lookup(37379);
                     string header = StringTable.Lookup(80151);
                     code = string.Format(header, new object[] { Holder594.Get(product), Holder595.Get(product), Holder596.Get(product), Holder597.Get(product), Holder598.Get(product), Holder599.Get(product) });
                     // In place of the fixed prefix-only line that other branches emit after the
                     // header, this line carries the ELicenseEngineLibrary type name and
                     // Holder630's value.
                     code = code + string.Format(StringTable.Lookup(79969), prefix, typeof(ELicenseEngineLibrary).Name, Holder630.Get(license));
                     if (!string.IsNullOrEmpty(Holder600.Get(product)))
                     {
                        code = code + string.Format(StringTable.Lookup(79887), prefix, Holder600.Get(product));
                     }
                     if (wsp != null)
                     {
                        code = code + string.Format(StringTable.Lookup(80093), prefix, Holder329.Get(wsp));
                        code = code + string.Format(StringTable.Lookup(80728), prefix, Holder349.Get(wsp));
                     }
                     code = code + string.Format(StringTable.Lookup(80865), prefix, Holder601.Get(product));
                     // The delimR copy starts with a newline plus the text at key 6121, as in VC,
                     // rather than with this branch's prefix.
                     desktopFeaturesPriceApp = desktopFeaturesPriceApp + string.Format(StringTable.Lookup(80865), Environment.NewLine + StringTable.Lookup(6121), Holder601.Get(product));
                     if (license != null)
                     {
                        code = code + string.Format(StringTable.Lookup(80576), prefix, typeof(EStoreKeysTo).Name, KeyStoreReader.Read(license));
                        code = code + string.Format(StringTable.Lookup(78411), prefix, typeof(EStoreKeysOptions).Name, Holder604.Get(license));
                        if (Holder605.Get(license) != 0)
                        {
                           // Key 5721 is reused from the VC branch for this line.
                           code = code + string.Format(StringTable.Lookup(5721), prefix, Holder605.Get(license).ToString());
                        }
                        if (AlgorithmResolver.Resolve(license) == QlmEncryptionAlgorigthm.None)
                        {
                           code = code + string.Format(StringTable.Lookup(79155), prefix);
                        }
                        if (!string.IsNullOrEmpty(Holder607.Get(license)))
                        {
                           code = code + string.Format(StringTable.Lookup(79254), prefix, Holder607.Get(license));
                        }
                        if (!string.IsNullOrEmpty(Holder608.Get(license)))
                        {
                           code = code + string.Format(StringTable.Lookup(79071), prefix, Holder608.Get(license));
                        }
                     }
                     if (!string.IsNullOrEmpty(evalKey))
                     {
                        code = code + string.Format(StringTable.Lookup(79721), prefix, evalKey);
                     }
                     if (!string.IsNullOrEmpty(Holder609.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(79759), prefix, Holder609.Get(license));
                     }
                     // The keys 63565 through 64233 here are the same as in VC, so these lines
                     // share their text with VC output.
                     code = code + string.Format(StringTable.Lookup(63565), prefix, validateOnServerText);
                     code = code + string.Format(StringTable.Lookup(63698), prefix, Holder610.Get(license));
                     code = code + string.Format(StringTable.Lookup(64885), prefix, enterpriseOption.ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(63169), prefix, Holder611.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(59755), prefix, Holder612.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(64819), prefix, Holder613.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(63011), prefix, Holder614.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(63506), prefix, Holder615.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(63148), prefix, Holder616.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(64162), prefix, Holder617.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(64339), prefix, Holder618.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(64233), prefix, Holder619.Get(license).ToString().ToLower());
                     if (OfflineDurationCalculator.Calculate(license) != defaultOfflineDuration)
                     {
                        code = code + string.Format(StringTable.Lookup(59433), prefix, OfflineDurationCalculator.Calculate(license));
                     }
                     // Either value differing from -1 prints the Holder621, Holder622 and
                     // Holder623 lines together.
                     if (Holder621.Get(license) != -1 || Holder622.Get(license) != -1)
                     {
                        code = code + string.Format(StringTable.Lookup(59591), prefix, Holder621.Get(license));
                        code = code + string.Format(StringTable.Lookup(59548), prefix, Holder622.Get(license));
                        code = code + string.Format(StringTable.Lookup(60203), prefix, typeof(EOfflinePeriodExceededAction).Name, Holder623.Get(license).ToString());
                     }
                     if (Holder340.Get(license) != -1)
                     {
                        code = code + string.Format(StringTable.Lookup(60360), prefix, Holder340.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder624.Get(license)))
                     {
                        // This line uses key 77085 instead of VC's 59948, while the next line
                        // shares key 60121 with VC.
                        code = code + string.Format(StringTable.Lookup(77085), prefix, Holder624.Get(license));
                        code = code + string.Format(StringTable.Lookup(60121), prefix, true.ToString().ToLower());
                     }
                     code = code + string.Format(StringTable.Lookup(76831), prefix, Holder625.Get(license));
                     if (!string.IsNullOrEmpty(Holder626.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(76991), prefix, Holder626.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder627.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(77643), prefix, Holder627.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder628.Get(license)))
                     {
                        // The binding type name is typeof(ELicenseBinding).Name.
                        code = code + string.Format(StringTable.Lookup(77753), prefix, typeof(ELicenseBinding).Name, Holder629.Get(license));
                        code = code + string.Format(StringTable.Lookup(77558), prefix, Holder628.Get(license));
                     }
                     break;
                  }
               // Qt 5 mixes placeholder sets: delimC uses the Delphi key 37644, and delimL and
               // delimR use the C# keys. The prefix is a newline plus the text at key 6121.
               case CodeGenTarget.QtWindows5:
                  {
                     string prefix = Environment.NewLine + StringTable.Lookup(6121);
                     delimC = StringTable.Lookup(37644);
                     delimL = StringTable.Lookup(31614);
                     delimR = StringTable.Lookup(31488);
                     string header = StringTable.Lookup(74504);
                     code = string.Format(header, new object[] { Holder594.Get(product), Holder595.Get(product), Holder596.Get(product), Holder597.Get(product), Holder598.Get(product), Holder599.Get(product) });
                     // As in CppBuilder, this line carries the ELicenseEngineLibrary type name and
                     // Holder630's value.
                     code = code + string.Format(StringTable.Lookup(74646), prefix, typeof(ELicenseEngineLibrary).Name, Holder630.Get(license));
                     // A non-empty Holder600 value adds two lines here: first a line with only the
                     // prefix, then the line with the value.
                     if (!string.IsNullOrEmpty(Holder600.Get(product)))
                     {
                        code = code + string.Format(StringTable.Lookup(74421), prefix);
                        code = code + string.Format(StringTable.Lookup(75103), prefix, Holder600.Get(product));
                     }
                     if (wsp != null)
                     {
                        code = code + string.Format(StringTable.Lookup(75253), prefix, Holder329.Get(wsp));
                        code = code + string.Format(StringTable.Lookup(71707), prefix, Holder349.Get(wsp));
                     }
                     code = code + string.Format(StringTable.Lookup(71808), prefix, Holder601.Get(product));
                     desktopFeaturesPriceApp = desktopFeaturesPriceApp + string.Format(StringTable.Lookup(71808), prefix, Holder601.Get(product));
                     if (license != null)
                     {
                        // Type names come from typeof(EStoreKeysTo) and typeof(EStoreKeysOptions).
                        code = code + string.Format(StringTable.Lookup(72215), prefix, typeof(EStoreKeysTo).Name, KeyStoreReader.Read(license));
                        code = code + string.Format(StringTable.Lookup(73027), prefix, typeof(EStoreKeysOptions).Name, Holder604.Get(license));
                        if (Holder605.Get(license) != 0)
                        {
                           code = code + string.Format(StringTable.Lookup(72782), prefix, Holder605.Get(license).ToString());
                        }
                        if (AlgorithmResolver.Resolve(license) == QlmEncryptionAlgorigthm.None)
                        {
                           code = code + string.Format(StringTable.Lookup(72714), prefix);
                        }
                        if (!string.IsNullOrEmpty(Holder607.Get(license)))
                        {
                           code = code + string.Format(StringTable.Lookup(73574), prefix, Holder607.Get(license));
                        }
                        if (!string.IsNullOrEmpty(Holder608.Get(license)))
                        {
                           code = code + string.Format(StringTable.Lookup(73562), prefix, Holder608.Get(license));
                        }
                     }
                     if (!string.IsNullOrEmpty(evalKey))
                     {
                        code = code + string.Format(StringTable.Lookup(73704), prefix, evalKey);
                     }
                     if (!string.IsNullOrEmpty(Holder609.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(73641), prefix, Holder609.Get(license));
                     }
                     // Booleans are lowercased in this branch.
                     code = code + string.Format(StringTable.Lookup(73444), prefix, validateOnServerText);
                     code = code + string.Format(StringTable.Lookup(70561), prefix, Holder610.Get(license));
                     code = code + string.Format(StringTable.Lookup(70366), prefix, enterpriseOption.ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(71126), prefix, Holder611.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(70895), prefix, Holder612.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(71532), prefix, Holder613.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(71344), prefix, Holder614.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(67874), prefix, Holder615.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(67708), prefix, Holder616.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(68348), prefix, Holder617.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(68725), prefix, Holder618.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(68609), prefix, Holder619.Get(license).ToString().ToLower());
                     if (OfflineDurationCalculator.Calculate(license) != defaultOfflineDuration)
                     {
                        code = code + string.Format(StringTable.Lookup(68819), prefix, OfflineDurationCalculator.Calculate(license));
                     }
                     // Either value differing from -1 prints the three offline lines together.
                     if (Holder621.Get(license) != -1 || Holder622.Get(license) != -1)
                     {
                        code = code + string.Format(StringTable.Lookup(69457), prefix, Holder621.Get(license));
                        code = code + string.Format(StringTable.Lookup(69546), prefix, Holder622.Get(license));
                        code = code + string.Format(StringTable.Lookup(69141), prefix, typeof(EOfflinePeriodExceededAction).Name, Holder623.Get(license).ToString());
                     }
                     if (Holder340.Get(license) != -1)
                     {
                        code = code + string.Format(StringTable.Lookup(65870), prefix, Holder340.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder624.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(65722), prefix, Holder624.Get(license));
                        code = code + string.Format(StringTable.Lookup(66427), prefix, true.ToString().ToLower());
                     }
                     code = code + string.Format(StringTable.Lookup(66554), prefix, Holder625.Get(license));
                     if (!string.IsNullOrEmpty(Holder626.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(66052), prefix, Holder626.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder627.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(66909), prefix, Holder627.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder628.Get(license)))
                     {
                        // The binding type name is typeof(ELicenseBinding).Name.
                        code = code + string.Format(StringTable.Lookup(67036), prefix, typeof(ELicenseBinding).Name, Holder629.Get(license));
                        code = code + string.Format(StringTable.Lookup(66703), prefix, Holder628.Get(license));
                     }
                     break;
                  }
               // Qt 6 uses the same prefix, placeholder keys and header key 74504 as Qt 5. Many of
               // its line formats share keys with VC (5721, 3912, 4072, 3984) and CppBuilder
               // (79155).
               case CodeGenTarget.QtWindows6:
                  {
                     string prefix = Environment.NewLine + StringTable.Lookup(6121);
                     delimC = StringTable.Lookup(37644);
                     delimL = StringTable.Lookup(31614);
                     delimR = StringTable.Lookup(31488);
                     string header = StringTable.Lookup(74504);
                     code = string.Format(header, new object[] { Holder594.Get(product), Holder595.Get(product), Holder596.Get(product), Holder597.Get(product), Holder598.Get(product), Holder599.Get(product) });
                     // This is the ELicenseEngineLibrary line again, with a Qt 6 format key.
                     code = code + string.Format(StringTable.Lookup(67196), prefix, typeof(ELicenseEngineLibrary).Name, Holder630.Get(license));
                     // As in Qt 5, a non-empty Holder600 value adds a prefix-only line and then
                     // the value line.
                     if (!string.IsNullOrEmpty(Holder600.Get(product)))
                     {
                        code = code + string.Format(StringTable.Lookup(67306), prefix);
                        code = code + string.Format(StringTable.Lookup(129404), prefix, Holder600.Get(product));
                     }
                     if (wsp != null)
                     {
                        code = code + string.Format(StringTable.Lookup(129519), prefix, Holder329.Get(wsp));
                        code = code + string.Format(StringTable.Lookup(129464), prefix, Holder349.Get(wsp));
                     }
                     code = code + string.Format(StringTable.Lookup(130692), prefix, Holder601.Get(product));
                     desktopFeaturesPriceApp = desktopFeaturesPriceApp + string.Format(StringTable.Lookup(130692), prefix, Holder601.Get(product));
                     if (license != null)
                     {
                        code = code + string.Format(StringTable.Lookup(127859), prefix, typeof(EStoreKeysTo).Name, KeyStoreReader.Read(license));
                        code = code + string.Format(StringTable.Lookup(127967), prefix, typeof(EStoreKeysOptions).Name, Holder604.Get(license));
                        if (Holder605.Get(license) != 0)
                        {
                           code = code + string.Format(StringTable.Lookup(5721), prefix, Holder605.Get(license).ToString());
                        }
                        if (AlgorithmResolver.Resolve(license) == QlmEncryptionAlgorigthm.None)
                        {
                           code = code + string.Format(StringTable.Lookup(79155), prefix);
                        }
                        if (!string.IsNullOrEmpty(Holder607.Get(license)))
                        {
                           code = code + string.Format(StringTable.Lookup(3912), prefix, Holder607.Get(license));
                        }
                        if (!string.IsNullOrEmpty(Holder608.Get(license)))
                        {
                           code = code + string.Format(StringTable.Lookup(4072), prefix, Holder608.Get(license));
                        }
                     }
                     if (!string.IsNullOrEmpty(evalKey))
                     {
                        code = code + string.Format(StringTable.Lookup(128356), prefix, evalKey);
                     }
                     if (!string.IsNullOrEmpty(Holder609.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(3984), prefix, Holder609.Get(license));
                     }
                     code = code + string.Format(StringTable.Lookup(63565), prefix, validateOnServerText);
                     code = code + string.Format(StringTable.Lookup(63698), prefix, Holder610.Get(license));
                     code = code + string.Format(StringTable.Lookup(64885), prefix, enterpriseOption.ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(63169), prefix, Holder611.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(59755), prefix, Holder612.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(64819), prefix, Holder613.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(63011), prefix, Holder614.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(63506), prefix, Holder615.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(63148), prefix, Holder616.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(64162), prefix, Holder617.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(64339), prefix, Holder618.Get(license).ToString().ToLower());
                     code = code + string.Format(StringTable.Lookup(64233), prefix, Holder619.Get(license).ToString().ToLower());
                     if (OfflineDurationCalculator.Calculate(license) != defaultOfflineDuration)
                     {
                        code = code + string.Format(StringTable.Lookup(59433), prefix, OfflineDurationCalculator.Calculate(license));
                     }
                     if (Holder621.Get(license) != -1 || Holder622.Get(license) != -1)
                     {
                        code = code + string.Format(StringTable.Lookup(59591), prefix, Holder621.Get(license));
                        code = code + string.Format(StringTable.Lookup(59548), prefix, Holder622.Get(license));
                        // Of the three offline lines, only the Holder623 line has a Qt 6 key of
                        // its own. The other two reuse the VC keys.
                        code = code + string.Format(StringTable.Lookup(125831), prefix, typeof(EOfflinePeriodExceededAction).Name, Holder623.Get(license).ToString());
                     }
                     if (Holder340.Get(license) != -1)
                     {
                        code = code + string.Format(StringTable.Lookup(60360), prefix, Holder340.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder624.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(59948), prefix, Holder624.Get(license));
                        code = code + string.Format(StringTable.Lookup(60121), prefix, true.ToString().ToLower());
                     }
                     code = code + string.Format(StringTable.Lookup(126191), prefix, Holder625.Get(license));
                     if (!string.IsNullOrEmpty(Holder626.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(57798), prefix, Holder626.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder627.Get(license)))
                     {
                        code = code + string.Format(StringTable.Lookup(57746), prefix, Holder627.Get(license));
                     }
                     if (!string.IsNullOrEmpty(Holder628.Get(license)))
                     {
                        // The binding type name is typeof(ELicenseBinding).Name, followed by the
                        // Holder628 line.
                        code = code + string.Format(StringTable.Lookup(126708), prefix, typeof(ELicenseBinding).Name, Holder629.Get(license));
                        code = code + string.Format(StringTable.Lookup(123109), prefix, Holder628.Get(license));
                     }
                     break;
                  }
               // Unsupported targets leave code empty, so the check below skips every replacement.
               default:
                  break;
            }
            // Replacement happens only when a branch emitted text. Otherwise the template is
            // returned exactly as read, placeholders included.
            if (code.Length > 0)
            {
               // The order matters: code is inserted first, so any delimC or delimR text inside
               // the inserted block is also replaced by the next two calls. Any delimR text inside
               // s is likewise replaced after s goes in. Each Replace call changes every
               // occurrence, not only the first.
               cd = cd.Replace(delimL, code);
               // For targets other than DotNet, s is empty, so this call deletes every delimC
               // placeholder.
               cd = cd.Replace(delimC, s);
               // Each delimR placeholder receives the single Holder601 line built alongside the
               // block.
               cd = cd.Replace(delimR, desktopFeaturesPriceApp);
            }
            return cd;
         }

        /// <summary>
        /// Maps the target to a folder and file under swr through the ref arguments. It returns
        /// true for the ten targets with a case here, and it creates the folder if it is missing,
        /// but never the file. Other targets return false, leave the ref arguments as passed, and
        /// touch the disk not at all. For DotNet the folder is built in up to three levels: root,
        /// DotNet folder, optional platform folder, then language folder.
        /// </summary>
        public bool GetTemplateData(CodeGenTarget codeGenTarget, DotNetSettings dotNetSettings, ref string templateFolder, ref string templateFile)
        {
            bool found = false;
            switch (codeGenTarget)
            {
               case CodeGenTarget.DotNet:
                  {
                     // Every DotNet template lives under this first subfolder of the root,
                     // whatever the platform or language.
                     templateFolder = Path.Combine(swr, StringTable.Lookup(153046));

                     // WindowsForms and AspNet each add one level. All adds none, so the language
                     // folder goes straight under the DotNet folder.
                     if (dotNetSettings.dotNetTarget == DotNetTarget.WindowsForms)
                     {
                        templateFolder = Path.Combine(templateFolder, StringTable.Lookup(153055));
                     }
                     else if (dotNetSettings.dotNetTarget == DotNetTarget.AspNet)
                     {
                        templateFolder = Path.Combine(templateFolder, StringTable.Lookup(153049));
                     }

                     // Any language other than CSharp takes the VbNet folder and file, so a value
                     // outside the enum also resolves here.
                     if ((dotNetSettings.dotNetLanguage == DotNetLanguage.CSharp))
                     {
                        templateFolder = Path.Combine(templateFolder, StringTable.Lookup(152993));
                        templateFile = Path.Combine(templateFolder, StringTable.Lookup(150228));
                     }
                     else
                     {
                        templateFolder = Path.Combine(templateFolder, StringTable.Lookup(147852));
                        templateFile = Path.Combine(templateFolder, StringTable.Lookup(148092));
                     }
                     found = true;
                     break;
                  }
               case CodeGenTarget.VB6:
               case CodeGenTarget.VBA_Excel:
               case CodeGenTarget.VBA_Access:
                  // VB6 and both VBA targets resolve to the same template, which matches their
                  // shared branch in ReplaceCodeGenTokens.
                  templateFolder = Path.Combine(swr, StringTable.Lookup(148056));
                  templateFile = Path.Combine(templateFolder, StringTable.Lookup(148198));
                  found = true;
                  break;
               case CodeGenTarget.VC:
                  templateFolder = Path.Combine(swr, StringTable.Lookup(148015));
                  // VC, ManagedCplusplus, CppBuilder, QtWindows5 and QtWindows6 all use the file
                  // name at key 148029 and differ only in folder.
                  templateFile = Path.Combine(templateFolder, StringTable.Lookup(148029));
                  found = true;
                  break;
               case CodeGenTarget.ManagedCplusplus:
                  templateFolder = Path.Combine(swr, StringTable.Lookup(145622));
                  templateFile = Path.Combine(templateFolder, StringTable.Lookup(148029));
                  found = true;
                  break;
               case CodeGenTarget.DelphiPascal:
                  templateFolder = Path.Combine(swr, StringTable.Lookup(145660));
                  templateFile = Path.Combine(templateFolder, StringTable.Lookup(148174));
                  found = true;
                  break;
               case CodeGenTarget.CppBuilder:
                  templateFolder = Path.Combine(swr, StringTable.Lookup(148842));
                  templateFile = Path.Combine(templateFolder, StringTable.Lookup(148029));
                  found = true;
                  break;
               case CodeGenTarget.QtWindows5:
                  templateFolder = Path.Combine(swr, StringTable.Lookup(148827));
                  templateFile = Path.Combine(templateFolder, StringTable.Lookup(148029));
                  found = true;
                  break;
               case CodeGenTarget.QtWindows6:
                  templateFolder = Path.Combine(swr, StringTable.Lookup(148209));
                  templateFile = Path.Combine(templateFolder, StringTable.Lookup(148029));
                  found = true;
                  break;
               default:
                  break;
            }
            // The folder is created only for supported targets. Directory.CreateDirectory also
            // builds any missing parent folders, for example every level of a nested DotNet path,
            // and throws if the path cannot be created.
            if (found)
            {
               if (!Directory.Exists(templateFolder))
               {
                   Directory.CreateDirectory(templateFolder);
               }
            }
            // A true result says only that a path was chosen, not that the template file exists.
            return found;
        }        
    }
}
