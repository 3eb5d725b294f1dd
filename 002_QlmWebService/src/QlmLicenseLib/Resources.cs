using System.ComponentModel;
using System.Globalization;

namespace QlmLicenseLib
{
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCode]
	internal class Resources
	{
		private static System.Resources.ResourceManager m_resourceManager;
		private static CultureInfo m_culture;

		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if(m_resourceManager == null)
					m_resourceManager = new System.Resources.ResourceManager(StringTable.GetResourceString(108255), typeof(Resources).Assembly);
				return m_resourceManager;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get	{return m_culture;}
			set	{m_culture = value;}
		}

		private static string GetText(int id)
		{
			return ResourceManager.GetString(StringTable.GetResourceString(id), m_culture);
		}

		internal static string LocalizedString01 { get { return GetText(108191); } }
		internal static string LocalizedString02 { get { return GetText(108986); } }
		internal static string LocalizedString03 { get { return GetText(108666); } }
		internal static string LocalizedString04 { get { return GetText(108642); } }
		internal static string LocalizedString05 { get { return GetText(108622); } }
		internal static string LocalizedString06 { get { return GetText(108598); } }
		internal static string LocalizedString07 { get { return GetText(108774); } }
		internal static string LocalizedString08 { get { return GetText(108722); } }
		internal static string LocalizedString09 { get { return GetText(109917); } }
		internal static string LocalizedString10 { get { return GetText(121593); } }
		internal static string LocalizedString11 { get { return GetText(121549); } }
		internal static string LocalizedString12 { get { return GetText(121528); } }
		internal static string LocalizedString13 { get { return GetText(121149); } }
		internal static string LocalizedString14 { get { return GetText(121100); } }

		internal static string Res_TALBETRO_GetLicenseInfoFailed
		{
			get	{return ResourceManager.GetString("Res_TALBETRO_GetLicenseInfoFailed", m_culture);}
		}

		internal static string LocalizedString15 { get { return GetText(121333); } }
		internal static string LocalizedString16 { get { return GetText(115678); } }
		internal static string LocalizedString17 { get { return GetText(115604); } }
		internal static string LocalizedString18 { get { return GetText(115317); } }
		internal static string LocalizedString19 { get { return GetText(115286); } }
		internal static string LocalizedString20 { get { return GetText(115377); } }
		internal static string LocalizedString21 { get { return GetText(115030); } }
		internal static string LocalizedString22 { get { return GetText(114992); } }
		internal static string LocalizedString23 { get { return GetText(114963); } }
		internal static string LocalizedString24 { get { return GetText(114811); } }
		internal static string LocalizedString25 { get { return GetText(114784); } }
		internal static string LocalizedString26 { get { return GetText(114764); } }
		internal static string LocalizedString27 { get { return GetText(114726); } }
		internal static string LocalizedString28 { get { return GetText(116489); } }
		internal static string LocalizedString29 { get { return GetText(116251); } }
		internal static string LocalizedString30 { get { return GetText(116229); } }
		internal static string LocalizedString31 { get { return GetText(115807); } }
		internal static string LocalizedString32 { get { return GetText(115714); } }
		internal static string LocalizedString33 { get { return GetText(115925); } }
		internal static string LocalizedString34 { get { return GetText(115888); } }
		internal static string LocalizedString35 { get { return GetText(115850); } }
		internal static string LocalizedString36 { get { return GetText(117616); } }
		internal static string LocalizedString37 { get { return GetText(117662); } }
		internal static string LocalizedString38 { get { return GetText(128969); } }
		internal static string LocalizedString39 { get { return GetText(128630); } }
		internal static string LocalizedString40 { get { return GetText(128721); } }
		internal static string LocalizedString41 { get { return GetText(129494); } }
		internal static string LocalizedString42 { get { return GetText(130963); } }
		internal static string LocalizedString43 { get { return GetText(130671); } }
		internal static string LocalizedString44 { get { return GetText(130630); } }
		internal static string LocalizedString45 { get { return GetText(130598); } }
		internal static string LocalizedString46 { get { return GetText(130567); } }
		internal static string LocalizedString47 { get { return GetText(130793); } }
		internal static string LocalizedString48 { get { return GetText(130756); } }
		internal static string LocalizedString49 { get { return GetText(130716); } }
		internal static string LocalizedString50 { get { return GetText(130427); } }
		internal static string LocalizedString51 { get { return GetText(130398); } }
		internal static string LocalizedString52 { get { return GetText(130365); } }
		internal static string LocalizedString53 { get { return GetText(130313); } }
		internal static string LocalizedString54 { get { return GetText(130533); } }
		internal static string LocalizedString55 { get { return GetText(130502); } }
		internal static string LocalizedString56 { get { return GetText(130469); } }
		internal static string LocalizedString57 { get { return GetText(130137); } }
		internal static string LocalizedString58 { get { return GetText(126971); } }
		internal static string LocalizedString59 { get { return GetText(126948); } }
		internal static string LocalizedString60 { get { return GetText(126904); } }
		internal static string LocalizedString61 { get { return GetText(126850); } }
		internal static string LocalizedString62 { get { return GetText(70094); } }
		internal static string LocalizedString63 { get { return GetText(70048); } }
		internal static string LocalizedString64 { get { return GetText(69713); } }
		internal static string LocalizedString65 { get { return GetText(69654); } }
		internal static string LocalizedString66 { get { return GetText(69834); } }
		internal static string LocalizedString67 { get { return GetText(69814); } }
		internal static string LocalizedString68 { get { return GetText(71460); } }
		internal static string LocalizedString69 { get { return GetText(71435); } }
		internal static string LocalizedString70 { get { return GetText(71665); } }
		internal static string LocalizedString71 { get { return GetText(71639); } }
		internal static string LocalizedString72 { get { return GetText(71620); } }
		internal static string LocalizedString73 { get { return GetText(71574); } }
		internal static string LocalizedString74 { get { return GetText(71555); } }
		internal static string LocalizedString75 { get { return GetText(71279); } }
		internal static string LocalizedString76 { get { return GetText(71262); } }
		internal static string LocalizedString77 { get { return GetText(71220); } }
		internal static string LocalizedString78 { get { return GetText(71168); } }
		internal static string LocalizedString79 { get { return GetText(71391); } }
		internal static string LocalizedString80 { get { return GetText(70917); } }
		internal static string LocalizedString81 { get { return GetText(70761); } }
		internal static string LocalizedString82 { get { return GetText(70724); } }
		internal static string LocalizedString83 { get { return GetText(72575); } }
		internal static string LocalizedString84 { get { return GetText(72488); } }
		internal static string LocalizedString85 { get { return GetText(72663); } }
	}
}
