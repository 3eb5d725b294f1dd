namespace QlmWebService {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceManager;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager Manager {
            get {
                if (object.ReferenceEquals(resourceManager, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringTable.GetResourceString(33624), typeof(Resources).Assembly);
                    resourceManager = temp;
                }
                return resourceManager;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property,
        ///   for all resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string LocalizedText001 {
            get {
                return Manager.GetString(StringTable.GetResourceString(32800), resourceCulture);
            }
        }

        internal static string LocalizedText002 {
            get {
                return Manager.GetString(StringTable.GetResourceString(32995), resourceCulture);
            }
        }

        internal static string LocalizedText003 {
            get {
                return Manager.GetString(StringTable.GetResourceString(32951), resourceCulture);
            }
        }

        internal static string LocalizedText004 {
            get {
                return Manager.GetString(StringTable.GetResourceString(34663), resourceCulture);
            }
        }

        internal static string LocalizedText005 {
            get {
                return Manager.GetString(StringTable.GetResourceString(34688), resourceCulture);
            }
        }

        internal static string LocalizedText006 {
            get {
                return Manager.GetString(StringTable.GetResourceString(34401), resourceCulture);
            }
        }

        internal static string LocalizedText007 {
            get {
                return Manager.GetString(StringTable.GetResourceString(34351), resourceCulture);
            }
        }

        internal static string LocalizedText008 {
            get {
                return Manager.GetString(StringTable.GetResourceString(34326), resourceCulture);
            }
        }

        internal static string LocalizedText009 {
            get {
                return Manager.GetString(StringTable.GetResourceString(34448), resourceCulture);
            }
        }

        internal static string LocalizedText010 {
            get {
                return Manager.GetString(StringTable.GetResourceString(34145), resourceCulture);
            }
        }

        internal static string LocalizedText011 {
            get {
                return Manager.GetString(StringTable.GetResourceString(34052), resourceCulture);
            }
        }

        internal static string LocalizedText012 {
            get {
                return Manager.GetString(StringTable.GetResourceString(34282), resourceCulture);
            }
        }

        internal static string LocalizedText013 {
            get {
                return Manager.GetString(StringTable.GetResourceString(34255), resourceCulture);
            }
        }

        internal static string LocalizedText014 {
            get {
                return Manager.GetString(StringTable.GetResourceString(34216), resourceCulture);
            }
        }

        internal static string LocalizedText015 {
            get {
                return Manager.GetString(StringTable.GetResourceString(33912), resourceCulture);
            }
        }

        internal static string LocalizedText016 {
            get {
                return Manager.GetString(StringTable.GetResourceString(33848), resourceCulture);
            }
        }

        internal static string LocalizedText017 {
            get {
                return Manager.GetString(StringTable.GetResourceString(34025), resourceCulture);
            }
        }

        internal static string LocalizedText018 {
            get {
                return Manager.GetString(StringTable.GetResourceString(33974), resourceCulture);
            }
        }

        internal static string LocalizedText019 {
            get {
                return Manager.GetString(StringTable.GetResourceString(33943), resourceCulture);
            }
        }

        internal static string LocalizedText020 {
            get {
                return Manager.GetString(StringTable.GetResourceString(35121), resourceCulture);
            }
        }

        internal static string LocalizedText021 {
            get {
                return Manager.GetString(StringTable.GetResourceString(35074), resourceCulture);
            }
        }

        internal static string LocalizedText022 {
            get {
                return Manager.GetString(StringTable.GetResourceString(35247), resourceCulture);
            }
        }

        internal static string LocalizedText023 {
            get {
                return Manager.GetString(StringTable.GetResourceString(35230), resourceCulture);
            }
        }

        internal static string LocalizedText024 {
            get {
                return Manager.GetString(StringTable.GetResourceString(34925), resourceCulture);
            }
        }

        internal static string LocalizedText025 {
            get {
                return Manager.GetString(StringTable.GetResourceString(36704), resourceCulture);
            }
        }

        internal static string LocalizedText026 {
            get {
                return Manager.GetString(StringTable.GetResourceString(36663), resourceCulture);
            }
        }

        internal static string LocalizedText027 {
            get {
                return Manager.GetString(StringTable.GetResourceString(36645), resourceCulture);
            }
        }

        internal static string LocalizedText028 {
            get {
                return Manager.GetString(StringTable.GetResourceString(36739), resourceCulture);
            }
        }

        internal static string LocalizedText029 {
            get {
                return Manager.GetString(StringTable.GetResourceString(36463), resourceCulture);
            }
        }

        internal static string LocalizedText030 {
            get {
                return Manager.GetString(StringTable.GetResourceString(36264), resourceCulture);
            }
        }

        internal static string LocalizedText031 {
            get {
                return Manager.GetString(StringTable.GetResourceString(35882), resourceCulture);
            }
        }

        internal static string LocalizedText032 {
            get {
                return Manager.GetString(StringTable.GetResourceString(35974), resourceCulture);
            }
        }

        internal static string LocalizedText033 {
            get {
                return Manager.GetString(StringTable.GetResourceString(46029), resourceCulture);
            }
        }

        internal static string LocalizedText034 {
            get {
                return Manager.GetString(StringTable.GetResourceString(46150), resourceCulture);
            }
        }

        internal static string LocalizedText035 {
            get {
                return Manager.GetString(StringTable.GetResourceString(48978), resourceCulture);
            }
        }

        internal static string LocalizedText036 {
            get {
                return Manager.GetString(StringTable.GetResourceString(48936), resourceCulture);
            }
        }

        internal static string LocalizedText037 {
            get {
                return Manager.GetString(StringTable.GetResourceString(49144), resourceCulture);
            }
        }

        internal static string LocalizedText038 {
            get {
                return Manager.GetString(StringTable.GetResourceString(49068), resourceCulture);
            }
        }

        internal static string LocalizedText039 {
            get {
                return Manager.GetString(StringTable.GetResourceString(48758), resourceCulture);
            }
        }

        internal static string LocalizedText040 {
            get {
                return Manager.GetString(StringTable.GetResourceString(48626), resourceCulture);
            }
        }

        internal static string LocalizedText041 {
            get {
                return Manager.GetString(StringTable.GetResourceString(48596), resourceCulture);
            }
        }

        internal static string LocalizedText042 {
            get {
                return Manager.GetString(StringTable.GetResourceString(48558), resourceCulture);
            }
        }

        internal static string LocalizedText043 {
            get {
                return Manager.GetString(StringTable.GetResourceString(48515), resourceCulture);
            }
        }

        internal static string LocalizedText044 {
            get {
                return Manager.GetString(StringTable.GetResourceString(48217), resourceCulture);
            }
        }

        internal static string LocalizedText045 {
            get {
                return Manager.GetString(StringTable.GetResourceString(48382), resourceCulture);
            }
        }

        internal static string LocalizedText046 {
            get {
                return Manager.GetString(StringTable.GetResourceString(48307), resourceCulture);
            }
        }

        internal static string LocalizedText047 {
            get {
                return Manager.GetString(StringTable.GetResourceString(42608), resourceCulture);
            }
        }

        internal static string LocalizedText048 {
            get {
                return Manager.GetString(StringTable.GetResourceString(43162), resourceCulture);
            }
        }

        internal static string LocalizedText049 {
            get {
                return Manager.GetString(StringTable.GetResourceString(44184), resourceCulture);
            }
        }

        internal static string LocalizedText050 {
            get {
                return Manager.GetString(StringTable.GetResourceString(54600), resourceCulture);
            }
        }

        internal static string LocalizedText051 {
            get {
                return Manager.GetString(StringTable.GetResourceString(54544), resourceCulture);
            }
        }

        internal static string LocalizedText052 {
            get {
                return Manager.GetString(StringTable.GetResourceString(56210), resourceCulture);
            }
        }

        internal static string LocalizedText053 {
            get {
                return Manager.GetString(StringTable.GetResourceString(56005), resourceCulture);
            }
        }

        internal static string LocalizedText054 {
            get {
                return Manager.GetString(StringTable.GetResourceString(55954), resourceCulture);
            }
        }

        internal static string LocalizedText055 {
            get {
                return Manager.GetString(StringTable.GetResourceString(55678), resourceCulture);
            }
        }

        internal static string LocalizedText056 {
            get {
                return Manager.GetString(StringTable.GetResourceString(49413), resourceCulture);
            }
        }

        internal static string LocalizedText057 {
            get {
                return Manager.GetString(StringTable.GetResourceString(49633), resourceCulture);
            }
        }

        internal static string LocalizedText058 {
            get {
                return Manager.GetString(StringTable.GetResourceString(49598), resourceCulture);
            }
        }

        internal static string LocalizedText059 {
            get {
                return Manager.GetString(StringTable.GetResourceString(49567), resourceCulture);
            }
        }

        internal static string LocalizedText060 {
            get {
                return Manager.GetString(StringTable.GetResourceString(49242), resourceCulture);
            }
        }

        internal static string LocalizedText061 {
            get {
                return Manager.GetString(StringTable.GetResourceString(51620), resourceCulture);
            }
        }

        internal static string LocalizedText062 {
            get {
                return Manager.GetString(StringTable.GetResourceString(51311), resourceCulture);
            }
        }

        internal static string LocalizedText063 {
            get {
                return Manager.GetString(StringTable.GetResourceString(51232), resourceCulture);
            }
        }

        internal static string LocalizedText064 {
            get {
                return Manager.GetString(StringTable.GetResourceString(51207), resourceCulture);
            }
        }

        internal static string LocalizedText065 {
            get {
                return Manager.GetString(StringTable.GetResourceString(51426), resourceCulture);
            }
        }

        internal static string LocalizedText066 {
            get {
                return Manager.GetString(StringTable.GetResourceString(52893), resourceCulture);
            }
        }

        internal static string LocalizedText067 {
            get {
                return Manager.GetString(StringTable.GetResourceString(52598), resourceCulture);
            }
        }

        internal static string LocalizedText068 {
            get {
                return Manager.GetString(StringTable.GetResourceString(52554), resourceCulture);
            }
        }

        internal static string LocalizedText069 {
            get {
                return Manager.GetString(StringTable.GetResourceString(52528), resourceCulture);
            }
        }

        internal static string LocalizedText070 {
            get {
                return Manager.GetString(StringTable.GetResourceString(52487), resourceCulture);
            }
        }

        internal static string LocalizedText071 {
            get {
                return Manager.GetString(StringTable.GetResourceString(52718), resourceCulture);
            }
        }

        internal static string LocalizedText072 {
            get {
                return Manager.GetString(StringTable.GetResourceString(52670), resourceCulture);
            }
        }

        internal static string LocalizedText073 {
            get {
                return Manager.GetString(StringTable.GetResourceString(52650), resourceCulture);
            }
        }

        internal static string LocalizedText074 {
            get {
                return Manager.GetString(StringTable.GetResourceString(52629), resourceCulture);
            }
        }

        internal static string LocalizedText075 {
            get {
                return Manager.GetString(StringTable.GetResourceString(62182), resourceCulture);
            }
        }

        internal static string LocalizedText076 {
            get {
                return Manager.GetString(StringTable.GetResourceString(62145), resourceCulture);
            }
        }

        internal static string LocalizedText077 {
            get {
                return Manager.GetString(StringTable.GetResourceString(62091), resourceCulture);
            }
        }

        internal static string LocalizedText078 {
            get {
                return Manager.GetString(StringTable.GetResourceString(64453), resourceCulture);
            }
        }

        internal static string LocalizedText079 {
            get {
                return Manager.GetString(StringTable.GetResourceString(64411), resourceCulture);
            }
        }

        internal static string LocalizedText080 {
            get {
                return Manager.GetString(StringTable.GetResourceString(64859), resourceCulture);
            }
        }

        internal static string LocalizedText081 {
            get {
                return Manager.GetString(StringTable.GetResourceString(64805), resourceCulture);
            }
        }

        internal static string LocalizedText082 {
            get {
                return Manager.GetString(StringTable.GetResourceString(64612), resourceCulture);
            }
        }

        internal static string LocalizedText083 {
            get {
                return Manager.GetString(StringTable.GetResourceString(57873), resourceCulture);
            }
        }

        internal static string LocalizedText084 {
            get {
                return Manager.GetString(StringTable.GetResourceString(58002), resourceCulture);
            }
        }

        internal static string LocalizedText085 {
            get {
                return Manager.GetString(StringTable.GetResourceString(58572), resourceCulture);
            }
        }

        internal static string LocalizedText086 {
            get {
                return Manager.GetString(StringTable.GetResourceString(5245), resourceCulture);
            }
        }

        internal static string LocalizedText087 {
            get {
                return Manager.GetString(StringTable.GetResourceString(5178), resourceCulture);
            }
        }

        internal static string LocalizedText088 {
            get {
                return Manager.GetString(StringTable.GetResourceString(5130), resourceCulture);
            }
        }

        internal static string LocalizedText089 {
            get {
                return Manager.GetString(StringTable.GetResourceString(5358), resourceCulture);
            }
        }

        internal static string LocalizedText090 {
            get {
                return Manager.GetString(StringTable.GetResourceString(6926), resourceCulture);
            }
        }

        internal static string LocalizedText091 {
            get {
                return Manager.GetString(StringTable.GetResourceString(2830), resourceCulture);
            }
        }

        internal static string LocalizedText092 {
            get {
                return Manager.GetString(StringTable.GetResourceString(2158), resourceCulture);
            }
        }

        internal static string LocalizedText093 {
            get {
                return Manager.GetString(StringTable.GetResourceString(2132), resourceCulture);
            }
        }

        internal static string LocalizedText094 {
            get {
                return Manager.GetString(StringTable.GetResourceString(2100), resourceCulture);
            }
        }

        internal static string LocalizedText095 {
            get {
                return Manager.GetString(StringTable.GetResourceString(2075), resourceCulture);
            }
        }

        internal static string LocalizedText096 {
            get {
                return Manager.GetString(StringTable.GetResourceString(2049), resourceCulture);
            }
        }

        internal static string LocalizedText097 {
            get {
                return Manager.GetString(StringTable.GetResourceString(2267), resourceCulture);
            }
        }

        internal static string LocalizedText098 {
            get {
                return Manager.GetString(StringTable.GetResourceString(3576), resourceCulture);
            }
        }

        internal static string LocalizedText099 {
            get {
                return Manager.GetString(StringTable.GetResourceString(3553), resourceCulture);
            }
        }

        internal static string LocalizedText100 {
            get {
                return Manager.GetString(StringTable.GetResourceString(3519), resourceCulture);
            }
        }

        internal static string LocalizedText101 {
            get {
                return Manager.GetString(StringTable.GetResourceString(3186), resourceCulture);
            }
        }

        internal static string LocalizedText102 {
            get {
                return Manager.GetString(StringTable.GetResourceString(3162), resourceCulture);
            }
        }

        internal static string LocalizedText103 {
            get {
                return Manager.GetString(StringTable.GetResourceString(3132), resourceCulture);
            }
        }

        internal static string LocalizedText104 {
            get {
                return Manager.GetString(StringTable.GetResourceString(3107), resourceCulture);
            }
        }

        internal static string LocalizedText105 {
            get {
                return Manager.GetString(StringTable.GetResourceString(3076), resourceCulture);
            }
        }

        internal static string LocalizedText106 {
            get {
                return Manager.GetString(StringTable.GetResourceString(3310), resourceCulture);
            }
        }

        internal static string LocalizedText107 {
            get {
                return Manager.GetString(StringTable.GetResourceString(3287), resourceCulture);
            }
        }

        internal static string LocalizedText108 {
            get {
                return Manager.GetString(StringTable.GetResourceString(3241), resourceCulture);
            }
        }

        internal static string LocalizedText109 {
            get {
                return Manager.GetString(StringTable.GetResourceString(13179), resourceCulture);
            }
        }

        internal static string LocalizedText110 {
            get {
                return Manager.GetString(StringTable.GetResourceString(13108), resourceCulture);
            }
        }

        internal static string LocalizedText111 {
            get {
                return Manager.GetString(StringTable.GetResourceString(13075), resourceCulture);
            }
        }

        internal static string LocalizedText112 {
            get {
                return Manager.GetString(StringTable.GetResourceString(8424), resourceCulture);
            }
        }

        internal static string LocalizedText113 {
            get {
                return Manager.GetString(StringTable.GetResourceString(8328), resourceCulture);
            }
        }

        internal static string LocalizedText114 {
            get {
                return Manager.GetString(StringTable.GetResourceString(10031), resourceCulture);
            }
        }

        internal static string LocalizedText115 {
            get {
                return Manager.GetString(StringTable.GetResourceString(9991), resourceCulture);
            }
        }

        internal static string LocalizedText116 {
            get {
                return Manager.GetString(StringTable.GetResourceString(10199), resourceCulture);
            }
        }

        internal static string LocalizedText117 {
            get {
                return Manager.GetString(StringTable.GetResourceString(10166), resourceCulture);
            }
        }

        internal static string LocalizedText118 {
            get {
                return Manager.GetString(StringTable.GetResourceString(10131), resourceCulture);
            }
        }

        internal static string LocalizedText119 {
            get {
                return Manager.GetString(StringTable.GetResourceString(10304), resourceCulture);
            }
        }

        internal static string LocalizedText120 {
            get {
                return Manager.GetString(StringTable.GetResourceString(10270), resourceCulture);
            }
        }

        internal static string Res_ErrorUpdatingLicenseInfo {
            get {
                return Manager.GetString("Res_ErrorUpdatingLicenseInfo", resourceCulture);
            }
        }

        internal static string LocalizedText121 {
            get {
                return Manager.GetString(StringTable.GetResourceString(20934), resourceCulture);
            }
        }

        internal static string LocalizedText122 {
            get {
                return Manager.GetString(StringTable.GetResourceString(20589), resourceCulture);
            }
        }

        internal static string LocalizedText123 {
            get {
                return Manager.GetString(StringTable.GetResourceString(20559), resourceCulture);
            }
        }

        internal static string LocalizedText124 {
            get {
                return Manager.GetString(StringTable.GetResourceString(20538), resourceCulture);
            }
        }

        internal static string LocalizedText125 {
            get {
                return Manager.GetString(StringTable.GetResourceString(22608), resourceCulture);
            }
        }

        internal static string LocalizedText126 {
            get {
                return Manager.GetString(StringTable.GetResourceString(17084), resourceCulture);
            }
        }

        internal static string LocalizedText127 {
            get {
                return Manager.GetString(StringTable.GetResourceString(16766), resourceCulture);
            }
        }

        internal static string LocalizedText128 {
            get {
                return Manager.GetString(StringTable.GetResourceString(16735), resourceCulture);
            }
        }

        internal static string LocalizedText129 {
            get {
                return Manager.GetString(StringTable.GetResourceString(16713), resourceCulture);
            }
        }

        internal static string LocalizedText130 {
            get {
                return Manager.GetString(StringTable.GetResourceString(16799), resourceCulture);
            }
        }

        internal static string LocalizedText131 {
            get {
                return Manager.GetString(StringTable.GetResourceString(16469), resourceCulture);
            }
        }

        internal static string LocalizedText132 {
            get {
                return Manager.GetString(StringTable.GetResourceString(16412), resourceCulture);
            }
        }

        internal static string LocalizedText133 {
            get {
                return Manager.GetString(StringTable.GetResourceString(19039), resourceCulture);
            }
        }

        internal static string LocalizedText134 {
            get {
                return Manager.GetString(StringTable.GetResourceString(19002), resourceCulture);
            }
        }

        internal static string LocalizedText135 {
            get {
                return Manager.GetString(StringTable.GetResourceString(19184), resourceCulture);
            }
        }

        internal static string LocalizedText136 {
            get {
                return Manager.GetString(StringTable.GetResourceString(19158), resourceCulture);
            }
        }

        internal static string LocalizedText137 {
            get {
                return Manager.GetString(StringTable.GetResourceString(19117), resourceCulture);
            }
        }

        internal static string LocalizedText138 {
            get {
                return Manager.GetString(StringTable.GetResourceString(19081), resourceCulture);
            }
        }

        internal static string LocalizedText139 {
            get {
                return Manager.GetString(StringTable.GetResourceString(18801), resourceCulture);
            }
        }

        internal static string LocalizedText140 {
            get {
                return Manager.GetString(StringTable.GetResourceString(18765), resourceCulture);
            }
        }

        internal static string LocalizedText141 {
            get {
                return Manager.GetString(StringTable.GetResourceString(18734), resourceCulture);
            }
        }

        internal static string LocalizedText142 {
            get {
                return Manager.GetString(StringTable.GetResourceString(18690), resourceCulture);
            }
        }

        internal static string LocalizedText143 {
            get {
                return Manager.GetString(StringTable.GetResourceString(18912), resourceCulture);
            }
        }

        internal static string LocalizedText144 {
            get {
                return Manager.GetString(StringTable.GetResourceString(18860), resourceCulture);
            }
        }

        internal static string LocalizedText145 {
            get {
                return Manager.GetString(StringTable.GetResourceString(18559), resourceCulture);
            }
        }

        internal static string LocalizedText146 {
            get {
                return Manager.GetString(StringTable.GetResourceString(18485), resourceCulture);
            }
        }

        internal static string LocalizedText147 {
            get {
                return Manager.GetString(StringTable.GetResourceString(18461), resourceCulture);
            }
        }

        internal static string LocalizedText148 {
            get {
                return Manager.GetString(StringTable.GetResourceString(18650), resourceCulture);
            }
        }

        internal static string LocalizedText149 {
            get {
                return Manager.GetString(StringTable.GetResourceString(18586), resourceCulture);
            }
        }

        internal static string LocalizedText150 {
            get {
                return Manager.GetString(StringTable.GetResourceString(20348), resourceCulture);
            }
        }

        internal static string LocalizedText151 {
            get {
                return Manager.GetString(StringTable.GetResourceString(20295), resourceCulture);
            }
        }

        internal static string LocalizedText152 {
            get {
                return Manager.GetString(StringTable.GetResourceString(20440), resourceCulture);
            }
        }

        internal static string LocalizedText153 {
            get {
                return Manager.GetString(StringTable.GetResourceString(20397), resourceCulture);
            }
        }

        internal static string LocalizedText154 {
            get {
                return Manager.GetString(StringTable.GetResourceString(20058), resourceCulture);
            }
        }

        internal static string LocalizedText155 {
            get {
                return Manager.GetString(StringTable.GetResourceString(20031), resourceCulture);
            }
        }

        internal static string LocalizedText156 {
            get {
                return Manager.GetString(StringTable.GetResourceString(20009), resourceCulture);
            }
        }

        internal static string LocalizedText157 {
            get {
                return Manager.GetString(StringTable.GetResourceString(19984), resourceCulture);
            }
        }

        internal static string LocalizedText158 {
            get {
                return Manager.GetString(StringTable.GetResourceString(20214), resourceCulture);
            }
        }

        internal static string LocalizedText159 {
            get {
                return Manager.GetString(StringTable.GetResourceString(20121), resourceCulture);
            }
        }

        internal static string LocalizedText160 {
            get {
                return Manager.GetString(StringTable.GetResourceString(29216), resourceCulture);
            }
        }

        internal static string LocalizedText161 {
            get {
                return Manager.GetString(StringTable.GetResourceString(29186), resourceCulture);
            }
        }

        internal static string LocalizedText162 {
            get {
                return Manager.GetString(StringTable.GetResourceString(29018), resourceCulture);
            }
        }

        internal static string LocalizedText163 {
            get {
                return Manager.GetString(StringTable.GetResourceString(29178), resourceCulture);
            }
        }

        internal static string LocalizedText164 {
            get {
                return Manager.GetString(StringTable.GetResourceString(31592), resourceCulture);
            }
        }

        internal static string LocalizedText165 {
            get {
                return Manager.GetString(StringTable.GetResourceString(31513), resourceCulture);
            }
        }

        internal static string LocalizedText166 {
            get {
                return Manager.GetString(StringTable.GetResourceString(25551), resourceCulture);
            }
        }

        internal static string LocalizedText167 {
            get {
                return Manager.GetString(StringTable.GetResourceString(25513), resourceCulture);
            }
        }

        internal static string LocalizedText168 {
            get {
                return Manager.GetString(StringTable.GetResourceString(25484), resourceCulture);
            }
        }

        internal static string LocalizedText169 {
            get {
                return Manager.GetString(StringTable.GetResourceString(25101), resourceCulture);
            }
        }

        internal static string LocalizedText170 {
            get {
                return Manager.GetString(StringTable.GetResourceString(25024), resourceCulture);
            }
        }

        internal static string LocalizedText171 {
            get {
                return Manager.GetString(StringTable.GetResourceString(24982), resourceCulture);
            }
        }

        internal static string LocalizedText172 {
            get {
                return Manager.GetString(StringTable.GetResourceString(24682), resourceCulture);
            }
        }

        internal static string LocalizedText173 {
            get {
                return Manager.GetString(StringTable.GetResourceString(24663), resourceCulture);
            }
        }

        internal static string LocalizedText174 {
            get {
                return Manager.GetString(StringTable.GetResourceString(24639), resourceCulture);
            }
        }

        internal static string LocalizedText175 {
            get {
                return Manager.GetString(StringTable.GetResourceString(24824), resourceCulture);
            }
        }

        internal static string LocalizedText176 {
            get {
                return Manager.GetString(StringTable.GetResourceString(24787), resourceCulture);
            }
        }

        internal static string LocalizedText177 {
            get {
                return Manager.GetString(StringTable.GetResourceString(24750), resourceCulture);
            }
        }

        internal static string LocalizedText178 {
            get {
                return Manager.GetString(StringTable.GetResourceString(24710), resourceCulture);
            }
        }

        internal static string LocalizedText179 {
            get {
                return Manager.GetString(StringTable.GetResourceString(26469), resourceCulture);
            }
        }

        internal static string LocalizedText180 {
            get {
                return Manager.GetString(StringTable.GetResourceString(26448), resourceCulture);
            }
        }

        internal static string LocalizedText181 {
            get {
                return Manager.GetString(StringTable.GetResourceString(26421), resourceCulture);
            }
        }

        internal static string LocalizedText182 {
            get {
                return Manager.GetString(StringTable.GetResourceString(26601), resourceCulture);
            }
        }

        internal static string LocalizedText183 {
            get {
                return Manager.GetString(StringTable.GetResourceString(26573), resourceCulture);
            }
        }

        internal static string LocalizedText184 {
            get {
                return Manager.GetString(StringTable.GetResourceString(28466), resourceCulture);
            }
        }

        internal static string LocalizedText185 {
            get {
                return Manager.GetString(StringTable.GetResourceString(28216), resourceCulture);
            }
        }

        internal static string LocalizedText186 {
            get {
                return Manager.GetString(StringTable.GetResourceString(28191), resourceCulture);
            }
        }

        internal static string LocalizedText187 {
            get {
                return Manager.GetString(StringTable.GetResourceString(103941), resourceCulture);
            }
        }

        internal static string LocalizedText188 {
            get {
                return Manager.GetString(StringTable.GetResourceString(104179), resourceCulture);
            }
        }

        internal static string LocalizedText189 {
            get {
                return Manager.GetString(StringTable.GetResourceString(106482), resourceCulture);
            }
        }

        internal static string LocalizedText190 {
            get {
                return Manager.GetString(StringTable.GetResourceString(106461), resourceCulture);
            }
        }

        internal static string Res_LicenseInformationFound {
            get {
                return Manager.GetString("Res_LicenseInformationFound", resourceCulture);
            }
        }

        internal static string LocalizedText191 {
            get {
                return Manager.GetString(StringTable.GetResourceString(106104), resourceCulture);
            }
        }

        internal static string LocalizedText192 {
            get {
                return Manager.GetString(StringTable.GetResourceString(106082), resourceCulture);
            }
        }

        internal static string LocalizedText193 {
            get {
                return Manager.GetString(StringTable.GetResourceString(106050), resourceCulture);
            }
        }

        internal static string LocalizedText194 {
            get {
                return Manager.GetString(StringTable.GetResourceString(106018), resourceCulture);
            }
        }

        internal static string LocalizedText195 {
            get {
                return Manager.GetString(StringTable.GetResourceString(106165), resourceCulture);
            }
        }

        internal static string LocalizedText196 {
            get {
                return Manager.GetString(StringTable.GetResourceString(106142), resourceCulture);
            }
        }

        internal static string LocalizedText197 {
            get {
                return Manager.GetString(StringTable.GetResourceString(98876), resourceCulture);
            }
        }

        internal static string LocalizedText198 {
            get {
                return Manager.GetString(StringTable.GetResourceString(98854), resourceCulture);
            }
        }

        internal static string LocalizedText199 {
            get {
                return Manager.GetString(StringTable.GetResourceString(99047), resourceCulture);
            }
        }

        internal static string LocalizedText200 {
            get {
                return Manager.GetString(StringTable.GetResourceString(99022), resourceCulture);
            }
        }

        internal static string LocalizedText201 {
            get {
                return Manager.GetString(StringTable.GetResourceString(98996), resourceCulture);
            }
        }

        internal static string LocalizedText202 {
            get {
                return Manager.GetString(StringTable.GetResourceString(98977), resourceCulture);
            }
        }

        internal static string LocalizedText203 {
            get {
                return Manager.GetString(StringTable.GetResourceString(98675), resourceCulture);
            }
        }

        internal static string LocalizedText204 {
            get {
                return Manager.GetString(StringTable.GetResourceString(98654), resourceCulture);
            }
        }

        internal static string LocalizedText205 {
            get {
                return Manager.GetString(StringTable.GetResourceString(98591), resourceCulture);
            }
        }

        internal static string LocalizedText206 {
            get {
                return Manager.GetString(StringTable.GetResourceString(98812), resourceCulture);
            }
        }

        internal static string LocalizedText207 {
            get {
                return Manager.GetString(StringTable.GetResourceString(98786), resourceCulture);
            }
        }

        internal static string LocalizedText208 {
            get {
                return Manager.GetString(StringTable.GetResourceString(98740), resourceCulture);
            }
        }

        internal static string LocalizedText209 {
            get {
                return Manager.GetString(StringTable.GetResourceString(98705), resourceCulture);
            }
        }

        internal static string LocalizedText210 {
            get {
                return Manager.GetString(StringTable.GetResourceString(98403), resourceCulture);
            }
        }

        internal static string LocalizedText211 {
            get {
                return Manager.GetString(StringTable.GetResourceString(98318), resourceCulture);
            }
        }

        internal static string LocalizedText212 {
            get {
                return Manager.GetString(StringTable.GetResourceString(98527), resourceCulture);
            }
        }

        internal static string LocalizedText213 {
            get {
                return Manager.GetString(StringTable.GetResourceString(101078), resourceCulture);
            }
        }

        internal static string LocalizedText214 {
            get {
                return Manager.GetString(StringTable.GetResourceString(101054), resourceCulture);
            }
        }

        internal static string LocalizedText215 {
            get {
                return Manager.GetString(StringTable.GetResourceString(101003), resourceCulture);
            }
        }

        internal static string LocalizedText216 {
            get {
                return Manager.GetString(StringTable.GetResourceString(100711), resourceCulture);
            }
        }

        internal static string LocalizedText217 {
            get {
                return Manager.GetString(StringTable.GetResourceString(100457), resourceCulture);
            }
        }

        internal static string LocalizedText218 {
            get {
                return Manager.GetString(StringTable.GetResourceString(100399), resourceCulture);
            }
        }

        internal static string LocalizedText219 {
            get {
                return Manager.GetString(StringTable.GetResourceString(100365), resourceCulture);
            }
        }

        internal static string LocalizedText220 {
            get {
                return Manager.GetString(StringTable.GetResourceString(110705), resourceCulture);
            }
        }

        internal static string LocalizedText221 {
            get {
                return Manager.GetString(StringTable.GetResourceString(110646), resourceCulture);
            }
        }

        internal static string LocalizedText222 {
            get {
                return Manager.GetString(StringTable.GetResourceString(110771), resourceCulture);
            }
        }

        internal static string LocalizedText223 {
            get {
                return Manager.GetString(StringTable.GetResourceString(110729), resourceCulture);
            }
        }

        internal static string LocalizedText224 {
            get {
                return Manager.GetString(StringTable.GetResourceString(112495), resourceCulture);
            }
        }

        internal static string LocalizedText225 {
            get {
                return Manager.GetString(StringTable.GetResourceString(112436), resourceCulture);
            }
        }

        internal static string LocalizedText226 {
            get {
                return Manager.GetString(StringTable.GetResourceString(112406), resourceCulture);
            }
        }

        internal static string LocalizedText227 {
            get {
                return Manager.GetString(StringTable.GetResourceString(112524), resourceCulture);
            }
        }

        internal static string LocalizedText228 {
            get {
                return Manager.GetString(StringTable.GetResourceString(113036), resourceCulture);
            }
        }

        internal static string LocalizedText229 {
            get {
                return Manager.GetString(StringTable.GetResourceString(112697), resourceCulture);
            }
        }

        internal static string LocalizedText230 {
            get {
                return Manager.GetString(StringTable.GetResourceString(114445), resourceCulture);
            }
        }

        internal static string LocalizedText231 {
            get {
                return Manager.GetString(StringTable.GetResourceString(114190), resourceCulture);
            }
        }

        internal static string LocalizedText232 {
            get {
                return Manager.GetString(StringTable.GetResourceString(114363), resourceCulture);
            }
        }

        internal static string LocalizedText233 {
            get {
                return Manager.GetString(StringTable.GetResourceString(114114), resourceCulture);
            }
        }

        internal static string LocalizedText234 {
            get {
                return Manager.GetString(StringTable.GetResourceString(114052), resourceCulture);
            }
        }

        internal static string LocalizedText235 {
            get {
                return Manager.GetString(StringTable.GetResourceString(113755), resourceCulture);
            }
        }

        internal static string LocalizedText236 {
            get {
                return Manager.GetString(StringTable.GetResourceString(108357), resourceCulture);
            }
        }

        internal static string LocalizedText237 {
            get {
                return Manager.GetString(StringTable.GetResourceString(108456), resourceCulture);
            }
        }

        internal static string LocalizedText238 {
            get {
                return Manager.GetString(StringTable.GetResourceString(108419), resourceCulture);
            }
        }

        internal static string LocalizedText239 {
            get {
                return Manager.GetString(StringTable.GetResourceString(109245), resourceCulture);
            }
        }

        internal static string LocalizedText240 {
            get {
                return Manager.GetString(StringTable.GetResourceString(109200), resourceCulture);
            }
        }

        internal static string LocalizedText241 {
            get {
                return Manager.GetString(StringTable.GetResourceString(108920), resourceCulture);
            }
        }

        internal static string LocalizedText242 {
            get {
                return Manager.GetString(StringTable.GetResourceString(108870), resourceCulture);
            }
        }

        internal static string LocalizedText243 {
            get {
                return Manager.GetString(StringTable.GetResourceString(108844), resourceCulture);
            }
        }

        internal static string LocalizedText244 {
            get {
                return Manager.GetString(StringTable.GetResourceString(108816), resourceCulture);
            }
        }

        internal static string LocalizedText245 {
            get {
                return Manager.GetString(StringTable.GetResourceString(110444), resourceCulture);
            }
        }

        internal static string LocalizedText246 {
            get {
                return Manager.GetString(StringTable.GetResourceString(110406), resourceCulture);
            }
        }

        internal static string LocalizedText247 {
            get {
                return Manager.GetString(StringTable.GetResourceString(110001), resourceCulture);
            }
        }

        internal static string LocalizedText248 {
            get {
                return Manager.GetString(StringTable.GetResourceString(120968), resourceCulture);
            }
        }

        internal static string LocalizedText249 {
            get {
                return Manager.GetString(StringTable.GetResourceString(122749), resourceCulture);
            }
        }

        internal static string LocalizedText250 {
            get {
                return Manager.GetString(StringTable.GetResourceString(115997), resourceCulture);
            }
        }

        internal static string LocalizedText251 {
            get {
                return Manager.GetString(StringTable.GetResourceString(116183), resourceCulture);
            }
        }

        internal static string LocalizedText252 {
            get {
                return Manager.GetString(StringTable.GetResourceString(116153), resourceCulture);
            }
        }

        internal static string LocalizedText253 {
            get {
                return Manager.GetString(StringTable.GetResourceString(116109), resourceCulture);
            }
        }

        internal static string LocalizedText254 {
            get {
                return Manager.GetString(StringTable.GetResourceString(118438), resourceCulture);
            }
        }

        internal static string LocalizedText255 {
            get {
                return Manager.GetString(StringTable.GetResourceString(118086), resourceCulture);
            }
        }

        internal static string LocalizedText256 {
            get {
                return Manager.GetString(StringTable.GetResourceString(118063), resourceCulture);
            }
        }

        internal static string LocalizedText257 {
            get {
                return Manager.GetString(StringTable.GetResourceString(118262), resourceCulture);
            }
        }

        internal static string LocalizedText258 {
            get {
                return Manager.GetString(StringTable.GetResourceString(118233), resourceCulture);
            }
        }

        internal static string LocalizedText259 {
            get {
                return Manager.GetString(StringTable.GetResourceString(117840), resourceCulture);
            }
        }

        internal static string LocalizedText260 {
            get {
                return Manager.GetString(StringTable.GetResourceString(117804), resourceCulture);
            }
        }

        internal static string LocalizedText261 {
            get {
                return Manager.GetString(StringTable.GetResourceString(117782), resourceCulture);
            }
        }

        internal static string LocalizedText262 {
            get {
                return Manager.GetString(StringTable.GetResourceString(118000), resourceCulture);
            }
        }

        internal static string LocalizedText263 {
            get {
                return Manager.GetString(StringTable.GetResourceString(117980), resourceCulture);
            }
        }

        internal static string LocalizedText264 {
            get {
                return Manager.GetString(StringTable.GetResourceString(117962), resourceCulture);
            }
        }

        internal static string LocalizedText265 {
            get {
                return Manager.GetString(StringTable.GetResourceString(117935), resourceCulture);
            }
        }

        internal static string LocalizedText266 {
            get {
                return Manager.GetString(StringTable.GetResourceString(127858), resourceCulture);
            }
        }

        internal static string LocalizedText267 {
            get {
                return Manager.GetString(StringTable.GetResourceString(127819), resourceCulture);
            }
        }

        internal static string LocalizedText268 {
            get {
                return Manager.GetString(StringTable.GetResourceString(128643), resourceCulture);
            }
        }

        internal static string LocalizedText269 {
            get {
                return Manager.GetString(StringTable.GetResourceString(129165), resourceCulture);
            }
        }

        internal static string LocalizedText270 {
            get {
                return Manager.GetString(StringTable.GetResourceString(130928), resourceCulture);
            }
        }

        internal static string LocalizedText271 {
            get {
                return Manager.GetString(StringTable.GetResourceString(130905), resourceCulture);
            }
        }

        internal static string LocalizedText272 {
            get {
                return Manager.GetString(StringTable.GetResourceString(130879), resourceCulture);
            }
        }

        internal static string LocalizedText273 {
            get {
                return Manager.GetString(StringTable.GetResourceString(131054), resourceCulture);
            }
        }

        internal static string LocalizedText274 {
            get {
                return Manager.GetString(StringTable.GetResourceString(131021), resourceCulture);
            }
        }

        internal static string LocalizedText275 {
            get {
                return Manager.GetString(StringTable.GetResourceString(130991), resourceCulture);
            }
        }

        internal static string LocalizedText276 {
            get {
                return Manager.GetString(StringTable.GetResourceString(123138), resourceCulture);
            }
        }

        internal static string LocalizedText277 {
            get {
                return Manager.GetString(StringTable.GetResourceString(123362), resourceCulture);
            }
        }

        internal static string LocalizedText278 {
            get {
                return Manager.GetString(StringTable.GetResourceString(123332), resourceCulture);
            }
        }

        internal static string LocalizedText279 {
            get {
                return Manager.GetString(StringTable.GetResourceString(123297), resourceCulture);
            }
        }

        internal static string LocalizedText280 {
            get {
                return Manager.GetString(StringTable.GetResourceString(123947), resourceCulture);
            }
        }

        internal static string LocalizedText281 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125701), resourceCulture);
            }
        }

        internal static string LocalizedText282 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125923), resourceCulture);
            }
        }

        internal static string LocalizedText283 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125895), resourceCulture);
            }
        }

        internal static string LocalizedText284 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125866), resourceCulture);
            }
        }

        internal static string LocalizedText285 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125841), resourceCulture);
            }
        }

        internal static string LocalizedText286 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125547), resourceCulture);
            }
        }

        internal static string LocalizedText287 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125513), resourceCulture);
            }
        }

        internal static string LocalizedText288 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125492), resourceCulture);
            }
        }

        internal static string LocalizedText289 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125470), resourceCulture);
            }
        }

        internal static string LocalizedText290 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125694), resourceCulture);
            }
        }

        internal static string LocalizedText291 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125657), resourceCulture);
            }
        }

        internal static string LocalizedText292 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125632), resourceCulture);
            }
        }

        internal static string LocalizedText293 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125305), resourceCulture);
            }
        }

        internal static string Res_UpdateLicenseInfoError {
            get {
                return Manager.GetString("Res_UpdateLicenseInfoError", resourceCulture);
            }
        }

        internal static string Res_UpdateLicenseInfoSuccess {
            get {
                return Manager.GetString("Res_UpdateLicenseInfoSuccess", resourceCulture);
            }
        }

        internal static string Res_UpdateLicenseInfoWithFilterError {
            get {
                return Manager.GetString("Res_UpdateLicenseInfoWithFilterError", resourceCulture);
            }
        }

        internal static string Res_UpdateLicenseInfoWithFilterSuccess {
            get {
                return Manager.GetString("Res_UpdateLicenseInfoWithFilterSuccess", resourceCulture);
            }
        }

        internal static string LocalizedText294 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125286), resourceCulture);
            }
        }

        internal static string LocalizedText295 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125252), resourceCulture);
            }
        }

        internal static string LocalizedText296 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125213), resourceCulture);
            }
        }

        internal static string LocalizedText297 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125422), resourceCulture);
            }
        }

        internal static string LocalizedText298 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125373), resourceCulture);
            }
        }

        internal static string LocalizedText299 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125350), resourceCulture);
            }
        }

        internal static string LocalizedText300 {
            get {
                return Manager.GetString(StringTable.GetResourceString(125323), resourceCulture);
            }
        }

        internal static string LocalizedText301 {
            get {
                return Manager.GetString(StringTable.GetResourceString(126564), resourceCulture);
            }
        }

        internal static string LocalizedText302 {
            get {
                return Manager.GetString(StringTable.GetResourceString(126715), resourceCulture);
            }
        }

        internal static string LocalizedText303 {
            get {
                return Manager.GetString(StringTable.GetResourceString(126676), resourceCulture);
            }
        }

        internal static string LocalizedText304 {
            get {
                return Manager.GetString(StringTable.GetResourceString(126639), resourceCulture);
            }
        }

        internal static string LocalizedText305 {
            get {
                return Manager.GetString(StringTable.GetResourceString(126235), resourceCulture);
            }
        }

        internal static string LocalizedText306 {
            get {
                return Manager.GetString(StringTable.GetResourceString(126456), resourceCulture);
            }
        }

        internal static string LocalizedText307 {
            get {
                return Manager.GetString(StringTable.GetResourceString(126421), resourceCulture);
            }
        }

        internal static string LocalizedText308 {
            get {
                return Manager.GetString(StringTable.GetResourceString(126377), resourceCulture);
            }
        }

        internal static string LocalizedText309 {
            get {
                return Manager.GetString(StringTable.GetResourceString(126059), resourceCulture);
            }
        }

        internal static string LocalizedText310 {
            get {
                return Manager.GetString(StringTable.GetResourceString(126184), resourceCulture);
            }
        }

        internal static string LocalizedText311 {
            get {
                return Manager.GetString(StringTable.GetResourceString(126152), resourceCulture);
            }
        }

        internal static string LocalizedText312 {
            get {
                return Manager.GetString(StringTable.GetResourceString(126118), resourceCulture);
            }
        }

        internal static string LocalizedText313 {
            get {
                return Manager.GetString(StringTable.GetResourceString(126087), resourceCulture);
            }
        }

        internal static string LocalizedText314 {
            get {
                return Manager.GetString(StringTable.GetResourceString(70485), resourceCulture);
            }
        }

        internal static string LocalizedText315 {
            get {
                return Manager.GetString(StringTable.GetResourceString(70637), resourceCulture);
            }
        }

        internal static string LocalizedText316 {
            get {
                return Manager.GetString(StringTable.GetResourceString(70598), resourceCulture);
            }
        }

        internal static string LocalizedText317 {
            get {
                return Manager.GetString(StringTable.GetResourceString(70574), resourceCulture);
            }
        }

        internal static string LocalizedText318 {
            get {
                return Manager.GetString(StringTable.GetResourceString(70542), resourceCulture);
            }
        }

        internal static string LocalizedText319 {
            get {
                return Manager.GetString(StringTable.GetResourceString(70245), resourceCulture);
            }
        }

        internal static string LocalizedText320 {
            get {
                return Manager.GetString(StringTable.GetResourceString(70203), resourceCulture);
            }
        }

        internal static string LocalizedText321 {
            get {
                return Manager.GetString(StringTable.GetResourceString(70171), resourceCulture);
            }
        }

        internal static string LocalizedText322 {
            get {
                return Manager.GetString(StringTable.GetResourceString(70144), resourceCulture);
            }
        }

        internal static string LocalizedText323 {
            get {
                return Manager.GetString(StringTable.GetResourceString(71131), resourceCulture);
            }
        }

        internal static string LocalizedText324 {
            get {
                return Manager.GetString(StringTable.GetResourceString(73267), resourceCulture);
            }
        }

        internal static string LocalizedText325 {
            get {
                return Manager.GetString(StringTable.GetResourceString(73439), resourceCulture);
            }
        }

        internal static string LocalizedText326 {
            get {
                return Manager.GetString(StringTable.GetResourceString(67335), resourceCulture);
            }
        }

        internal static string LocalizedText327 {
            get {
                return Manager.GetString(StringTable.GetResourceString(67557), resourceCulture);
            }
        }

        internal static string LocalizedText328 {
            get {
                return Manager.GetString(StringTable.GetResourceString(67535), resourceCulture);
            }
        }

        internal static string LocalizedText329 {
            get {
                return Manager.GetString(StringTable.GetResourceString(67510), resourceCulture);
            }
        }
    }
}
