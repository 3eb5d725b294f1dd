namespace MelleVio {
	/// <summary>
	///   Strongly-typed and parameterized string resources.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class MelleVioRes {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal MelleVioRes() {
		}
		
		/// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManagerValue {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringResources.GetString(27246), typeof(MelleVioRes).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		/// <summary>
		///   Overrides the current thread's CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo ResourceCulture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		internal static string ResourceText01 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(27147), resourceCulture);
			}
		}
		
		internal static string ResourceText02 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(27196), resourceCulture);
			}
		}
		
		internal static string ResourceText03 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(27169), resourceCulture);
			}
		}
		
		internal static string ResourceText04 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(26059), resourceCulture);
			}
		}

		internal static string ResourceText05 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(26539), resourceCulture);
			}
		}
		
		internal static string ResourceText06 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(26449), resourceCulture);
			}
		}
		
		internal static string ResourceText07 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(26265), resourceCulture);
			}
		}
		
		internal static string ResourceText08 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(40725), resourceCulture);
			}
		}
		
		internal static string ResourceText09 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(40761), resourceCulture);
			}
		}
		
		internal static string ResourceText10 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(40743), resourceCulture);
			}
		}
		
		internal static string ResourceText11 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(40531), resourceCulture);
			}
		}
		
		internal static string ResourceText12 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(40466), resourceCulture);
			}
		}
		
		internal static string ResourceText13 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(39318), resourceCulture);
			}
		}
		
		internal static string ResourceText14 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(39050), resourceCulture);
			}
		}
		
		internal static string ResourceText15 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(38983), resourceCulture);
			}
		}
		
		internal static string ResourceText16 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(37693), resourceCulture);
			}
		}
		
		internal static string ResourceText17 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(37671), resourceCulture);
			}
		}
		
		internal static string ResourceText18 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(37571), resourceCulture);
			}
		}
		
		internal static string ResourceText19 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(37613), resourceCulture);
			}
		}
		
		internal static string ResourceText20 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(37520), resourceCulture);
			}
		}
		
		internal static string ResourceText21 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(37504), resourceCulture);
			}
		}
		
		internal static string ResourceText22 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(35429), resourceCulture);
			}
		}
		
		internal static string ResourceText23 {
			get {
				return ResourceManagerValue.GetString(StringResources.GetString(34070), resourceCulture);
			}
		}
	}
}
