using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace QlmLicenseLib
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
	[DebuggerNonUserCode]
	internal class Resources
	{
		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager Manager
		{
			get
			{
				bool flag = object.ReferenceEquals(Resources.resourceMan, null);
				if (flag)
				{
					Resources.resourceMan = new ResourceManager(StringResources.GetString(19200), typeof(Resources).Assembly);
				}
				return Resources.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return Resources.resourceCulture;
			}
			set
			{
				Resources.resourceCulture = value;
			}
		}

		internal static string LocalizedText01
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(19237), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText02
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(17833), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText03
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(17711), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText04
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(18412), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText05
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(18350), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText06
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(18242), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText07
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(18281), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText08
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(18177), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText09
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(18036), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText10
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(17947), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText11
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(17934), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText12
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(17971), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText13
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(17958), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText14
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(16888), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText15
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(16879), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText16
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(16817), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText17
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(16766), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText18
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(31588), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText19
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(31259), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText20
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(29032), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText21
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(28959), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText22
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(28991), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText23
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(28975), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText24
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(29537), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText25
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(27871), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText26
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(27818), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText27
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(28653), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText28
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(28504), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText29
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(28487), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText30
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(28444), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText31
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(28379), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText32
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(28403), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText33
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(28297), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText34
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(28334), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText35
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(28277), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText36
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(28209), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText37
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(27420), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText38
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(27348), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText39
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(27375), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText40
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(27276), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText41
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(27305), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText42
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(27213), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText43
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(26107), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText44
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(26015), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText45
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(26024), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText46
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(25920), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText47
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(25967), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText48
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(25869), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText49
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(25854), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText50
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(25205), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText51
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(25110), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText52
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(25139), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText53
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(40350), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText54
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(40366), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText55
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(40308), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText56
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(40213), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText57
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(40157), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText58
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(40186), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText59
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(40175), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText60
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(40078), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText61
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(40002), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText62
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(40049), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText63
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(39960), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText64
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(39939), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText65
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(40921), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText66
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(40957), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText67
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(40931), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText68
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(40855), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText69
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(40878), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText70
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(40788), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText71
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(36068), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText72
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(35982), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText73
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(36017), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText74
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(36001), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText75
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(35924), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText76
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(35960), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText77
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(35945), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText78
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(35862), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText79
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(35327), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText80
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(35229), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText81
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(35206), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText82
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(35146), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText83
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(35093), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText84
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(35057), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText85
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(34945), Resources.resourceCulture);
			}
		}

		internal static string LocalizedText86
		{
			get
			{
				return Resources.Manager.GetString(StringResources.GetString(35777), Resources.resourceCulture);
			}
		}

		internal static Bitmap LogoImage
		{
			get
			{
				return (Bitmap)(Resources.Manager.GetObject(StringResources.GetString(35720), Resources.resourceCulture));
			}
		}

		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;
	}
}
