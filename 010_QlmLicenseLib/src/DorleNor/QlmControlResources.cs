/*
 * Gives the rest of the assembly read-only access to localized strings embedded under the base
 * name DorleNor.QlmControlResources. A single ResourceManager is created on the first property
 * read and kept in a static field. Every ResourceTextNNN getter passes that manager two things: a
 * resource name produced by StringResources.GetString from a fixed integer, and the optional
 * culture held in resourceCulture. Setting Culture before reading makes all later lookups use that
 * culture, while leaving it null lets each lookup follow the calling thread's CurrentUICulture.
 * Strings are fetched anew on each read, and only the two static fields hold state.
 */
namespace DorleNor
{
	/// <summary>
	///   Kaynakları okumak için kullanılan sınıf, gibi bir fonksiyon için güçlü olarak kullanılan tür
	///   ResourceManager kaynakları.
	/// </summary>
	// Bu sınıf StronglyTypedResourceBuilder adlı bir araç tarafından bir StronglyTypedResourceBuilder
	// tarafından oluşturulmuştur. Üye eklemek veya kaldırmak için bir .ResX dosyası düzenleyip, sonra 
	// ResGen'i yeniden çalıştırın (/str seçeneğiyle) veya Visual Studio.NET IDE projeyi oluşturasında bu sınfı yeniden oluşturun.
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class QlmControlResources
	{

		/// <summary>
		/// Holds the single manager built by CachedResourceManager. It stays null until the first
		/// property read and is never reset afterward, so one instance serves every lookup for the
		/// life of the process.
		/// </summary>
		private static global::System.Resources.ResourceManager resourceMan;

		/// <summary>
		/// Null by default, which makes every GetString call below fall back to the calling
		/// thread's CurrentUICulture. Only the Culture setter changes it, and because the field is
		/// static the value applies to all threads.
		/// </summary>
		private static global::System.Globalization.CultureInfo resourceCulture;

		/// <summary>
		/// The class has only static members, so no instance is ever needed. The internal
		/// constructor keeps the type from being created outside the assembly, and the attribute
		/// silences the analyzer warning about it never being called.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal QlmControlResources()
		{
		}

		/// <summary>
		///   Bu sınıf tarafından kullanılan, önbelleğe alınan ResourceManager örneğini döndürür.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager CachedResourceManager
		{
			get
			{
				// The manager is built only on first use, so loading the class costs nothing. A
				// problem with the embedded resources shows up at the first string read rather
				// than when the type is initialized.
				if (object.ReferenceEquals(resourceMan, null))
				{
					// The base name must equal the embedded manifest resource name without its
					// .resources extension. If the namespace or class is renamed without updating
					// this literal, lookups fail with MissingManifestResourceException.
					// typeof(QlmControlResources).Assembly ties the search to the assembly
					// containing this class, not to whichever assembly calls it, and satellite
					// assemblies are searched relative to it.
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DorleNor.QlmControlResources", typeof(QlmControlResources).Assembly);
					// Building into a local and storing once means the field only ever holds a
					// fully constructed manager. The check and the store aren't locked, so two
					// threads reading first at the same moment may each build one, and the later
					// store is the one kept.
					resourceMan = temp;
				}
				// Later reads return the stored instance. ResourceManager also caches the resource
				// sets it loads per culture, so repeated lookups don't reload the embedded data.
				return resourceMan;
			}
		}

		/// <summary>
		///   Bu sınıfı kullanan tüm kaynak aramaları için geçerli iş parçacığının CurrentUICulture özelliğini geçersiz kılar.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			// A culture assigned here takes effect on the next property read, because each getter
			// reads resourceCulture at call time; strings already handed out aren't updated.
			// Assigning null restores per-thread behavior, and CultureInfo.InvariantCulture sends
			// lookups straight to the neutral resources.
			set
			{
				resourceCulture = value;
			}
		}

		/// <summary>
		/// Property numbers and integer arguments don't follow each other: ResourceText001 passes
		/// 72516 while ResourceText002 passes 72503. The argument for a new or moved property
		/// therefore can't be inferred from its position in the list.
		/// </summary>
		internal static string ResourceText001
		{
			get
			{
				// C# evaluates the receiver first, so the first read of any property creates the
				// manager before StringResources.GetString runs. The name is computed next, and
				// resourceCulture is read last, at the moment of this call.
				return CachedResourceManager.GetString(StringResources.GetString(72516), resourceCulture);
			}
		}

		internal static string ResourceText002
		{
			get
			{
				// A lookup with a culture such as tr-TR tries tr-TR, then tr, then the neutral
				// resources in the main assembly, and returns the first match. When
				// resourceCulture is null, the same chain starts from CurrentUICulture instead.
				return CachedResourceManager.GetString(StringResources.GetString(72503), resourceCulture);
			}
		}

		internal static string ResourceText003
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(70990), resourceCulture);
			}
		}

		internal static string ResourceText004
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(71558), resourceCulture);
			}
		}

		internal static string ResourceText005
		{
			get
			{
				// If the computed name is missing from every culture in the chain but the neutral
				// resources exist, GetString returns null rather than throwing. Callers therefore
				// receive null for a missing entry.
				return CachedResourceManager.GetString(StringResources.GetString(71588), resourceCulture);
			}
		}

		internal static string ResourceText006
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(71497), resourceCulture);
			}
		}

		internal static string ResourceText007
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(71547), resourceCulture);
			}
		}

		internal static string ResourceText008
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(71521), resourceCulture);
			}
		}

		internal static string ResourceText009
		{
			get
			{
				// The manager's IgnoreCase stays at its default of false, so names are matched
				// case-sensitively. The string produced for the argument must match the .resx key
				// exactly, including case.
				return CachedResourceManager.GetString(StringResources.GetString(71434), resourceCulture);
			}
		}

		internal static string ResourceText010
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(71475), resourceCulture);
			}
		}

		internal static string ResourceText011
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(71386), resourceCulture);
			}
		}

		internal static string ResourceText012
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(71361), resourceCulture);
			}
		}

		internal static string ResourceText013
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(71418), resourceCulture);
			}
		}

		internal static string ResourceText014
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(71322), resourceCulture);
			}
		}

		internal static string ResourceText015
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(71337), resourceCulture);
			}
		}

		internal static string ResourceText016
		{
			get
			{
				// Nothing is cached at this level, so each read repeats both the name computation
				// and the resource lookup. Code that uses the same text many times in a loop can
				// hold it in a local.
				return CachedResourceManager.GetString(StringResources.GetString(68860), resourceCulture);
			}
		}

		internal static string ResourceText017
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(66843), resourceCulture);
			}
		}

		internal static string ResourceText018
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(66849), resourceCulture);
			}
		}

		internal static string ResourceText019
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(66765), resourceCulture);
			}
		}

		internal static string ResourceText020
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(66706), resourceCulture);
			}
		}

		internal static string ResourceText021
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(66730), resourceCulture);
			}
		}

		internal static string ResourceText022
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(66674), resourceCulture);
			}
		}

		internal static string ResourceText023
		{
			get
			{
				// If the resource stored under the computed name is not a string, for example an
				// image, GetString throws InvalidOperationException instead of converting it.
				return CachedResourceManager.GetString(StringResources.GetString(67188), resourceCulture);
			}
		}

		internal static string ResourceText024
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(67090), resourceCulture);
			}
		}

		internal static string ResourceText025
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(67122), resourceCulture);
			}
		}

		internal static string ResourceText026
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(65994), resourceCulture);
			}
		}

		internal static string ResourceText027
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(65988), resourceCulture);
			}
		}

		internal static string ResourceText028
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(66035), resourceCulture);
			}
		}

		internal static string ResourceText029
		{
			get
			{
				// A null name reaching GetString raises ArgumentNullException. This getter only
				// succeeds when StringResources.GetString returns a non-null name for its
				// argument.
				return CachedResourceManager.GetString(StringResources.GetString(81156), resourceCulture);
			}
		}

		internal static string ResourceText030
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(81141), resourceCulture);
			}
		}

		internal static string ResourceText031
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(81039), resourceCulture);
			}
		}

		internal static string ResourceText032
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(79613), resourceCulture);
			}
		}

		internal static string ResourceText033
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(79588), resourceCulture);
			}
		}

		internal static string ResourceText034
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(79550), resourceCulture);
			}
		}

		internal static string ResourceText035
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(78295), resourceCulture);
			}
		}

		internal static string ResourceText036
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(78327), resourceCulture);
			}
		}

		internal static string ResourceText037
		{
			get
			{
				// When no resource set can be found for any culture in the chain, including the
				// neutral one embedded under the base name, this read throws
				// MissingManifestResourceException instead of returning null.
				return CachedResourceManager.GetString(StringResources.GetString(78242), resourceCulture);
			}
		}

		internal static string ResourceText038
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(78148), resourceCulture);
			}
		}

		internal static string ResourceText039
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(78180), resourceCulture);
			}
		}

		internal static string ResourceText040
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(78136), resourceCulture);
			}
		}

		internal static string ResourceText041
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(78071), resourceCulture);
			}
		}

		internal static string ResourceText042
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(77973), resourceCulture);
			}
		}

		internal static string ResourceText043
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(77799), resourceCulture);
			}
		}

		internal static string ResourceText044
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(77709), resourceCulture);
			}
		}

		internal static string ResourceText045
		{
			get
			{
				// For a non-neutral culture, the manager looks for a satellite assembly in a
				// subfolder named after that culture, next to the main assembly. A missing
				// satellite is not an error, and the lookup moves on to the parent culture.
				return CachedResourceManager.GetString(StringResources.GetString(77748), resourceCulture);
			}
		}

		internal static string ResourceText046
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(77636), resourceCulture);
			}
		}

		internal static string ResourceText047
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(77664), resourceCulture);
			}
		}

		internal static string ResourceText048
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(77549), resourceCulture);
			}
		}

		internal static string ResourceText049
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(77489), resourceCulture);
			}
		}

		internal static string ResourceText050
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(77407), resourceCulture);
			}
		}

		internal static string ResourceText051
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(77424), resourceCulture);
			}
		}

		internal static string ResourceText052
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(77414), resourceCulture);
			}
		}

		internal static string ResourceText053
		{
			get
			{
				// The culture is passed on every call rather than set once on the manager, because
				// ResourceManager keeps no current culture of its own. resourceCulture is the only
				// place this class holds one.
				return CachedResourceManager.GetString(StringResources.GetString(76201), resourceCulture);
			}
		}

		internal static string ResourceText054
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(76099), resourceCulture);
			}
		}

		internal static string ResourceText055
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(76130), resourceCulture);
			}
		}

		internal static string ResourceText056
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(76054), resourceCulture);
			}
		}

		internal static string ResourceText057
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(76094), resourceCulture);
			}
		}

		internal static string ResourceText058
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(75933), resourceCulture);
			}
		}

		internal static string ResourceText059
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(75896), resourceCulture);
			}
		}

		internal static string ResourceText060
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(75836), resourceCulture);
			}
		}

		internal static string ResourceText061
		{
			get
			{
				// Culture is one static value for all threads, so a change made on one thread
				// applies to reads on every other thread from then on.
				return CachedResourceManager.GetString(StringResources.GetString(76796), resourceCulture);
			}
		}

		internal static string ResourceText062
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(76516), resourceCulture);
			}
		}

		internal static string ResourceText063
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(76354), resourceCulture);
			}
		}

		internal static string ResourceText064
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(74872), resourceCulture);
			}
		}

		internal static string ResourceText065
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(74782), resourceCulture);
			}
		}

		internal static string ResourceText066
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(74759), resourceCulture);
			}
		}

		internal static string ResourceText067
		{
			get
			{
				// The returned string is exactly what the resource holds, including an empty
				// string. No trimming or formatting is applied, so any composite-format
				// placeholders in it are left for the caller to fill.
				return CachedResourceManager.GetString(StringResources.GetString(89482), resourceCulture);
			}
		}

		internal static string ResourceText068
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(89532), resourceCulture);
			}
		}

		internal static string ResourceText069
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(89434), resourceCulture);
			}
		}

		internal static string ResourceText070
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(89421), resourceCulture);
			}
		}

		internal static string ResourceText071
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(89371), resourceCulture);
			}
		}

		internal static string ResourceText072
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(89220), resourceCulture);
			}
		}

		internal static string ResourceText073
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(89253), resourceCulture);
			}
		}

		internal static string ResourceText074
		{
			get
			{
				// Being internal and static, this property can be read from anywhere in the
				// assembly without creating an instance.
				return CachedResourceManager.GetString(StringResources.GetString(89208), resourceCulture);
			}
		}

		internal static string ResourceText075
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(89185), resourceCulture);
			}
		}

		internal static string ResourceText076
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(89096), resourceCulture);
			}
		}

		internal static string ResourceText077
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(89103), resourceCulture);
			}
		}

		internal static string ResourceText078
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(89144), resourceCulture);
			}
		}

		internal static string ResourceText079
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(89151), resourceCulture);
			}
		}

		internal static string ResourceText080
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(89134), resourceCulture);
			}
		}

		internal static string ResourceText081
		{
			get
			{
				// Deleting this property leaves the entry it names in the embedded data untouched;
				// this class simply never requests that entry again.
				return CachedResourceManager.GetString(StringResources.GetString(90048), resourceCulture);
			}
		}

		internal static string ResourceText082
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(90080), resourceCulture);
			}
		}

		internal static string ResourceText083
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(90087), resourceCulture);
			}
		}

		internal static string ResourceText084
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(89996), resourceCulture);
			}
		}

		internal static string ResourceText085
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(90046), resourceCulture);
			}
		}

		internal static string ResourceText086
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(90016), resourceCulture);
			}
		}

		internal static string ResourceText087
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(89925), resourceCulture);
			}
		}

		internal static string ResourceText088
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(89964), resourceCulture);
			}
		}

		internal static string ResourceText089
		{
			get
			{
				// A new entry needs both a key in the .resx and a getter like this one whose
				// argument makes StringResources.GetString yield exactly that key. Nothing checks
				// that the two match, so a mismatch shows up only at run time as a null result.
				return CachedResourceManager.GetString(StringResources.GetString(87311), resourceCulture);
			}
		}

		internal static string ResourceText090
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(87233), resourceCulture);
			}
		}

		internal static string ResourceText091
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(86515), resourceCulture);
			}
		}

		internal static string ResourceText092
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(86428), resourceCulture);
			}
		}

		internal static string ResourceText093
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(86403), resourceCulture);
			}
		}

		internal static string ResourceText094
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(85110), resourceCulture);
			}
		}

		internal static string ResourceText095
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(85001), resourceCulture);
			}
		}

		internal static string ResourceText096
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(84848), resourceCulture);
			}
		}

		internal static string ResourceText097
		{
			get
			{
				// Because GetString receives an explicit culture, the thread's CurrentUICulture is
				// consulted only when resourceCulture is null. Changing the thread culture has no
				// effect on this property while Culture is set.
				return CachedResourceManager.GetString(StringResources.GetString(84707), resourceCulture);
			}
		}

		internal static string ResourceText098
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(84567), resourceCulture);
			}
		}

		internal static string ResourceText099
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(83423), resourceCulture);
			}
		}

		internal static string ResourceText100
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(83367), resourceCulture);
			}
		}

		internal static string ResourceText101
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(83264), resourceCulture);
			}
		}

		internal static string ResourceText102
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(83311), resourceCulture);
			}
		}

		internal static string ResourceText103
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(83205), resourceCulture);
			}
		}

		internal static string ResourceText104
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(83094), resourceCulture);
			}
		}

		internal static string ResourceText105
		{
			get
			{
				// A culture with no resources of its own does not cause an exception. For example,
				// with Culture set to ja and only neutral resources embedded, the neutral text is
				// returned.
				return CachedResourceManager.GetString(StringResources.GetString(83022), resourceCulture);
			}
		}

		internal static string ResourceText106
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(83485), resourceCulture);
			}
		}

		internal static string ResourceText107
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(83518), resourceCulture);
			}
		}

		internal static string ResourceText108
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(97784), resourceCulture);
			}
		}

		internal static string ResourceText109
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(97725), resourceCulture);
			}
		}

		internal static string ResourceText110
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(96633), resourceCulture);
			}
		}

		internal static string ResourceText111
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(96537), resourceCulture);
			}
		}

		internal static string ResourceText112
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(96546), resourceCulture);
			}
		}

		internal static string ResourceText113
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(96471), resourceCulture);
			}
		}

		internal static string ResourceText114
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(94618), resourceCulture);
			}
		}

		internal static string ResourceText115
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(94643), resourceCulture);
			}
		}

		internal static string ResourceText116
		{
			get
			{
				// The getter does no validation of its own, so any exception from
				// StringResources.GetString or from the manager passes straight to the caller of
				// this property.
				return CachedResourceManager.GetString(StringResources.GetString(94554), resourceCulture);
			}
		}

		internal static string ResourceText117
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(94576), resourceCulture);
			}
		}

		internal static string ResourceText118
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(94486), resourceCulture);
			}
		}

		internal static string ResourceText119
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(93269), resourceCulture);
			}
		}

		internal static string ResourceText120
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(93281), resourceCulture);
			}
		}

		internal static string ResourceText121
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(93185), resourceCulture);
			}
		}

		internal static string ResourceText122
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(94164), resourceCulture);
			}
		}

		internal static string ResourceText123
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(94179), resourceCulture);
			}
		}

		internal static string ResourceText124
		{
			get
			{
				// A property that is never read costs nothing at run time, since no lookup happens
				// until its getter is invoked.
				return CachedResourceManager.GetString(StringResources.GetString(94052), resourceCulture);
			}
		}

		internal static string ResourceText125
		{
			get
			{
				return CachedResourceManager.GetString(StringResources.GetString(93997), resourceCulture);
			}
		}

		internal static string ResourceText126
		{
			get
			{
				// This is the last accessor. The numbered sequence runs from ResourceText001 to
				// ResourceText126 without gaps, so a new property would follow as ResourceText127
				// with its own argument.
				return CachedResourceManager.GetString(StringResources.GetString(93933), resourceCulture);
			}
		}
	}
}
