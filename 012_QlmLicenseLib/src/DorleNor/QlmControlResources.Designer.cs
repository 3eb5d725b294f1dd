namespace DorleNor {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class QlmControlResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal QlmControlResources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringTable.Resolve(35823), typeof(QlmControlResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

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
                return ResourceManager.GetString(StringTable.Resolve(32954), resourceCulture);
            }
        }
        
        internal static string LocalizedText002 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(32912), resourceCulture);
            }
        }
        
        internal static string LocalizedText003 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(32994), resourceCulture);
            }
        }
        
        internal static string LocalizedText004 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(33598), resourceCulture);
            }
        }

        internal static string LocalizedText005 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(33560), resourceCulture);
            }
        }

        internal static string LocalizedText006 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(33539), resourceCulture);
            }
        }

        internal static string LocalizedText007 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(40111), resourceCulture);
            }
        }
        
        internal static string LocalizedText008 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(40146), resourceCulture);
            }
        }
        
        internal static string LocalizedText009 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(40820), resourceCulture);
            }
        }
        
        internal static string LocalizedText010 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(37636), resourceCulture);
            }
        }

        internal static string LocalizedText011 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(37717), resourceCulture);
            }
        }
        
        internal static string LocalizedText012 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(37822), resourceCulture);
            }
        }

        internal static string LocalizedText013 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(37813), resourceCulture);
            }
        }

        internal static string LocalizedText014 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(37781), resourceCulture);
            }
        }
        
        internal static string LocalizedText015 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(37876), resourceCulture);
            }
        }

        internal static string LocalizedText016 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(37846), resourceCulture);
            }
        }
        
        internal static string LocalizedText017 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(37425), resourceCulture);
            }
        }
        
        internal static string LocalizedText018 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(37498), resourceCulture);
            }
        }

        internal static string LocalizedText019 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(37478), resourceCulture);
            }
        }
        
        internal static string LocalizedText020 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(37445), resourceCulture);
            }
        }
        
        internal static string LocalizedText021 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(37585), resourceCulture);
            }
        }

        internal static string LocalizedText022 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(44464), resourceCulture);
            }
        }
        
        internal static string LocalizedText023 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(44899), resourceCulture);
            }
        }
        
        internal static string LocalizedText024 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(44976), resourceCulture);
            }
        }
        
        internal static string LocalizedText025 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(44973), resourceCulture);
            }
        }
        
        internal static string LocalizedText026 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(43461), resourceCulture);
            }
        }

        internal static string LocalizedText027 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(43049), resourceCulture);
            }
        }
        
        internal static string LocalizedText028 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(43034), resourceCulture);
            }
        }
        
        internal static string LocalizedText029 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(43018), resourceCulture);
            }
        }

        internal static string LocalizedText030 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(43106), resourceCulture);
            }
        }

        internal static string LocalizedText031 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(43086), resourceCulture);
            }
        }
        
        internal static string LocalizedText032 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(41267), resourceCulture);
            }
        }
        
        internal static string LocalizedText033 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(41252), resourceCulture);
            }
        }
        
        internal static string LocalizedText034 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(41341), resourceCulture);
            }
        }
        
        internal static string LocalizedText035 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(41449), resourceCulture);
            }
        }
        
        internal static string LocalizedText036 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(48555), resourceCulture);
            }
        }
        
        internal static string LocalizedText037 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(48540), resourceCulture);
            }
        }
        
        internal static string LocalizedText038 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(48611), resourceCulture);
            }
        }
        
        internal static string LocalizedText039 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(48163), resourceCulture);
            }
        }
        
        internal static string LocalizedText040 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(48243), resourceCulture);
            }
        }
        
        internal static string LocalizedText041 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(48289), resourceCulture);
            }
        }
        
        internal static string LocalizedText042 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(48373), resourceCulture);
            }
        }
        
        internal static string LocalizedText043 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(48919), resourceCulture);
            }
        }
        
        internal static string LocalizedText044 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(49007), resourceCulture);
            }
        }
        
        internal static string LocalizedText045 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(48974), resourceCulture);
            }
        }
        
        internal static string LocalizedText046 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(49061), resourceCulture);
            }
        }
        
        internal static string LocalizedText047 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(49137), resourceCulture);
            }
        }
        
        internal static string LocalizedText048 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(49100), resourceCulture);
            }
        }
        
        internal static string LocalizedText049 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(47500), resourceCulture);
            }
        }
        
        internal static string LocalizedText050 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(47588), resourceCulture);
            }
        }
        
        internal static string LocalizedText051 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(47155), resourceCulture);
            }
        }
        
        internal static string LocalizedText052 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(47117), resourceCulture);
            }
        }
        
        internal static string LocalizedText053 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(47185), resourceCulture);
            }
        }
        
        internal static string LocalizedText054 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(47241), resourceCulture);
            }
        }
        
        internal static string LocalizedText055 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(47329), resourceCulture);
            }
        }
        
        internal static string LocalizedText056 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(47884), resourceCulture);
            }
        }
        
        internal static string LocalizedText057 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(46533), resourceCulture);
            }
        }
        
        internal static string LocalizedText058 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(46117), resourceCulture);
            }
        }
        
        internal static string LocalizedText059 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(45741), resourceCulture);
            }
        }
        
        internal static string LocalizedText060 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(52300), resourceCulture);
            }
        }
        
        internal static string LocalizedText061 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(52471), resourceCulture);
            }
        }
        
        internal static string LocalizedText062 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(52807), resourceCulture);
            }
        }
        
        internal static string LocalizedText063 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(52942), resourceCulture);
            }
        }
        
        internal static string LocalizedText064 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(51513), resourceCulture);
            }
        }
        internal static string LocalizedText065 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(51509), resourceCulture);
            }
        }
        
        internal static string LocalizedText066 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(51425), resourceCulture);
            }
        }
        
        internal static string LocalizedText067 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(52000), resourceCulture);
            }
        }
        
        internal static string LocalizedText068 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(51990), resourceCulture);
            }
        }
        
        internal static string LocalizedText069 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(52077), resourceCulture);
            }
        }
        
        internal static string LocalizedText070 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(52154), resourceCulture);
            }
        }
        
        internal static string LocalizedText071 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(52134), resourceCulture);
            }
        }
        
        internal static string LocalizedText072 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(52205), resourceCulture);
            }
        }
        
        internal static string LocalizedText073 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(56471), resourceCulture);
            }
        }
        
        internal static string LocalizedText074 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(56529), resourceCulture);
            }
        }
        
        internal static string LocalizedText075 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(57124), resourceCulture);
            }
        }
        
        internal static string LocalizedText076 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(57101), resourceCulture);
            }
        }
        
        internal static string LocalizedText077 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(57094), resourceCulture);
            }
        }
        
        internal static string LocalizedText078 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(57213), resourceCulture);
            }
        }
        
        internal static string LocalizedText079 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(57206), resourceCulture);
            }
        }
        
        internal static string LocalizedText080 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(57191), resourceCulture);
            }
        }
        
        internal static string LocalizedText081 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(57175), resourceCulture);
            }
        }
        
        internal static string LocalizedText082 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(57255), resourceCulture);
            }
        }
        
        internal static string LocalizedText083 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(59658), resourceCulture);
            }
        }
        
        internal static string LocalizedText084 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(59737), resourceCulture);
            }
        }
        
        internal static string LocalizedText085 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(59829), resourceCulture);
            }
        }
        
        internal static string LocalizedText086 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(59803), resourceCulture);
            }
        }
        
        internal static string LocalizedText087 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(59779), resourceCulture);
            }
        }
        
        internal static string LocalizedText088 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(59892), resourceCulture);
            }
        }
        
        internal static string LocalizedText089 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(58912), resourceCulture);
            }
        }
        
        internal static string LocalizedText090 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(58975), resourceCulture);
            }
        }
        
        internal static string LocalizedText091 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(59040), resourceCulture);
            }
        }
        
        internal static string LocalizedText092 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(65392), resourceCulture);
            }
        }
        
        internal static string LocalizedText093 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(65168), resourceCulture);
            }
        }
        
        internal static string LocalizedText094 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(65266), resourceCulture);
            }
        }
        
        internal static string LocalizedText095 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(63431), resourceCulture);
            }
        }
        
        internal static string LocalizedText096 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(63029), resourceCulture);
            }
        }
        
        internal static string LocalizedText097 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(62978), resourceCulture);
            }
        }
        
        internal static string LocalizedText098 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(63064), resourceCulture);
            }
        }
        
        internal static string LocalizedText099 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(63051), resourceCulture);
            }
        }
        
        internal static string LocalizedText100 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(63162), resourceCulture);
            }
        }
        
        internal static string LocalizedText101 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(63137), resourceCulture);
            }
        }
        
        internal static string LocalizedText102 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(63112), resourceCulture);
            }
        }
        
        internal static string LocalizedText103 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(63217), resourceCulture);
            }
        }
        
        internal static string LocalizedText104 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(63199), resourceCulture);
            }
        }
        
        internal static string LocalizedText105 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(63168), resourceCulture);
            }
        }
        
        internal static string LocalizedText106 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(61806), resourceCulture);
            }
        }
        
        internal static string LocalizedText107 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(61787), resourceCulture);
            }
        }
        
        internal static string LocalizedText108 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(61780), resourceCulture);
            }
        }
        
        internal static string LocalizedText109 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(61873), resourceCulture);
            }
        }
        
        internal static string LocalizedText110 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(61865), resourceCulture);
            }
        }
        
        internal static string LocalizedText111 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(61843), resourceCulture);
            }
        }
        
        internal static string LocalizedText112 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(61946), resourceCulture);
            }
        }
        
        internal static string LocalizedText113 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(61933), resourceCulture);
            }
        }
        
        internal static string LocalizedText114 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(61897), resourceCulture);
            }
        }
        
        internal static string LocalizedText115 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(61494), resourceCulture);
            }
        }
        
        internal static string LocalizedText116 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(61471), resourceCulture);
            }
        }
        
        internal static string LocalizedText117 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(61553), resourceCulture);
            }
        }
        
        internal static string LocalizedText118 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(61622), resourceCulture);
            }
        }
        
        internal static string LocalizedText119 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(61683), resourceCulture);
            }
        }
        
        internal static string LocalizedText120 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(62264), resourceCulture);
            }
        }
        
        internal static string LocalizedText121 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(62329), resourceCulture);
            }
        }
        
        internal static string LocalizedText122 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(62285), resourceCulture);
            }
        }
        
        internal static string LocalizedText123 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(3497), resourceCulture);
            }
        }
        
        internal static string LocalizedText124 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(4081), resourceCulture);
            }
        }
        
        internal static string LocalizedText125 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(4051), resourceCulture);
            }
        }
        
        internal static string LocalizedText126 {
            get {
                return ResourceManager.GetString(StringTable.Resolve(3623), resourceCulture);
            }
        }
    }
}
