using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace MelleVio
{
	[GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"), DebuggerNonUserCodeAttribute()]
	internal class MelleVioRes
	{
		
		private static System.Resources.ResourceManager resourceMan;
		
		private static System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal MelleVioRes()
		{
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ((MelleVioRes.resourceMan == null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelleVio.MelleVioRes", typeof(MelleVioRes).Assembly);
					MelleVioRes.resourceMan = temp;
				}
				return MelleVioRes.resourceMan;
			}
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return MelleVioRes.resourceCulture;
			}
			set
			{
				MelleVioRes.resourceCulture = value;
			}
		}
		
		internal static string LocalizedString01
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(108907), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString02
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(108873), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString03
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(108380), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString04
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(108053), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString05
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(108123), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString06
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(113823), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString07
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(113796), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString08
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(113860), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString09
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(114472), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString10
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(110660), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString11
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(110733), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString12
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(110846), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString13
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(110805), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString14
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(111422), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString15
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(111387), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString16
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(111373), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString17
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(111467), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString18
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(111447), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString19
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(111601), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString20
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(111576), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString21
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(111166), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString22
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(111145), MelleVioRes.resourceCulture);
			}
		}
		
		internal static string LocalizedString23
		{
			get
			{
				return MelleVioRes.ResourceManager.GetString(StringTable.Resolve(111175), MelleVioRes.resourceCulture);
			}
		}
	}
}
