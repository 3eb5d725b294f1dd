/*
 * Describes a feature as a set number, an ID, an optional name and a selected flag, and converts
 * text lists to and from these objects. ParseFeatureString builds new, selected features from text
 * such as "1:2:Reports,3:4". SelectFeatures clears every flag in an existing list and then sets
 * each feature that an entry matches through FindFeaturesInfo. Because IdsMatch compares IDs as
 * bit subsets, one entry can select several features.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
	[Guid("393B13DF-F013-42B7-8DBC-DCB705908A59")]
	[ProgId("Bratelor.QlmFeatureInfo")]
	[ComVisible(true)]
	[System.ComponentModel.ToolboxItem(false)]
	public class QlmFeatureInfo
	{
		private int set;
		private int id;
		private string name;
		private bool selected;

		public QlmFeatureInfo()
		{
		}

		public QlmFeatureInfo(QlmFeatureInfo fi)
		{
			id = fi.Id;
			name = fi.Name;
			selected = fi.Selected;
			set = fi.Set;
		}

		public override string ToString()
		{
            // Returns null for a feature created without a name.
            return name;
		}

		public static List<QlmFeatureInfo> ParseFeatureString(string featureList)
		{
			char[] anArray = new char[] { ',', ';' };
			char[] array = new char[] { ':' };
			// Entries split on ',' or ';' and parts on ':'. Each entry needs a numeric set and ID,
			// or indexing or Convert.ToInt32 throws, and a null featureList throws
			// NullReferenceException.
			string[] array2 = featureList.Split(anArray, StringSplitOptions.RemoveEmptyEntries);
			List<QlmFeatureInfo> list = new List<QlmFeatureInfo>();
			for (int num3 = 0; num3 < array2.Length; num3++)
			{
				string[] array3 = array2[num3].Split(array, StringSplitOptions.RemoveEmptyEntries);
				QlmFeatureInfo element = new QlmFeatureInfo();
				element.Set = Convert.ToInt32(array3[0]);
				element.Id = Convert.ToInt32(array3[1]);
				if (array3.Length > 2)
				{
					element.Name = array3[2];
				}
				element.Selected = true;
				list.Add(element);
			}
			return list;
		}

		public static void SelectFeatures(List<QlmFeatureInfo> features, string featureList)
		{
			string empty = String.Empty;
			UnselectAllFeatures(features);
			if (!string.IsNullOrEmpty(featureList))
			{
				char[] array = new char[2] { ',', ';' };
				// Unlike ParseFeatureString, '|' also separates parts here, entries are trimmed,
				// and any name part is ignored.
				char[] array2 = new char[2] { ':', '|' };
				string[] list = featureList.Split(array, StringSplitOptions.RemoveEmptyEntries);
				for (int num3 = 0; num3 < list.Length; num3++)
				{
					string value = list[num3].Trim();
					if (string.IsNullOrEmpty(value))
					{
						continue;
					}
					string[] parts = value.Split(array2, StringSplitOptions.RemoveEmptyEntries);
					int featureSet = Convert.ToInt32(parts[0]);
					int featureID = Convert.ToInt32(parts[1]);
					List<QlmFeatureInfo> found = FindFeaturesInfo(features, featureSet, featureID);
					if (found != null)
					{
						foreach (QlmFeatureInfo item in found)
						{
							item.Selected = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns every feature in the given set whose ID matches by IdsMatch. The list is empty,
		/// not null, when nothing matches.
		/// </summary>
		public static List<QlmFeatureInfo> FindFeaturesInfo(List<QlmFeatureInfo> features, int featureSet, int featureID)
		{
			List<QlmFeatureInfo> list = new List<QlmFeatureInfo>();
			foreach (QlmFeatureInfo fi in features)
			{
				if (fi.Set == featureSet && IdsMatch(fi.Id, featureID))
				{
					list.Add(fi);
				}
			}
			return list;
		}

		public static void UnselectAllFeatures(List<QlmFeatureInfo> features)
		{
			foreach (QlmFeatureInfo fi in features)
			{
				fi.Selected = false;
			}
		}

		/// <summary>
		/// Zero matches only zero. Otherwise one ID must be a bit subset of the other: IdsMatch(6,
		/// 2) and IdsMatch(2, 6) are both true because 6 &amp; 2 == 2, while IdsMatch(5, 2) is
		/// false because 5 &amp; 2 == 0.
		/// </summary>
		private static bool IdsMatch(int n1, int n2)
		{
			if (n1 == 0 || n2 == 0)
			{
				return n1 == n2;
			}
			return (n1 & n2) == n2 || (n1 & n2) == n1;
		}

		public int Set
		{
			get
			{
				return set;
			}
			set
			{
				set = value;
			}
		}

		public int Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public bool Selected
		{
			get
			{
				return selected;
			}
			set
			{
				selected = value;
			}
		}
	}
}
