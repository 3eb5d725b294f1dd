/*
 * Holds one licensed feature as a set number, an id within that set, an optional name and a
 * selected flag, and exposes it to COM. Text lists such as "1:4:Reports;2:1" are either parsed
 * into new selected entries or used to mark entries of an existing list. Marking clears every
 * entry first, so only the listed features end up selected. Lookups compare sets exactly and ids
 * by bit overlap, so one listed pair may select several features.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib;

[System.Runtime.InteropServices.Guid("393B13DF-F013-42B7-8DBC-DCB705908A59")]
[System.Runtime.InteropServices.ProgId("Bratelor.QlmFeatureInfo")]
[ComVisible(true)]
[ToolboxItem(false)]
public class QlmFeatureInfo
{
    private int featureSet;
    private int featureId;
    private string featureName;
    private bool selected;

    public int Set
    {
        get => featureSet;
        set => featureSet = value;
    }

    public int FeatureId
    {
        get => featureId;
        set => featureId = value;
    }

    public string Name
    {
        get => featureName;
        set => featureName = value;
    }

    public bool Selected
    {
        get => selected;
        set => selected = value;
    }

    public QlmFeatureInfo()
    {
    }

    /// <summary>
    /// Copies all four values, including the selected state, into a separate instance.
    /// </summary>
    public QlmFeatureInfo(QlmFeatureInfo fi)
    {
        Set = fi.Set;
        FeatureId = fi.FeatureId;
        Name = fi.Name;
        Selected = fi.Selected;
    }

    /// <summary>
    /// Entries are split on ',' or ';' and then on ':'. Each entry needs at least a set and an id,
    /// and a third part becomes the name. Every parsed feature starts selected.
    /// </summary>
    public static List<QlmFeatureInfo> ParseFeatureString(string featureList)
    {
        char[] separator = [',', ';'];
        var list = new List<QlmFeatureInfo>();
        string[] array = featureList.Split(separator, StringSplitOptions.RemoveEmptyEntries);
        foreach (string value in array)
        {
            char[] separator2 = [':'];
            string[] array3 = value.Split(separator2, StringSplitOptions.RemoveEmptyEntries);
            var qlmFeatureInfo = new QlmFeatureInfo();
            qlmFeatureInfo.Set = array3[0].ToInt();
            qlmFeatureInfo.FeatureId = array3[1].ToInt();
            if (array3.Length > 2)
            {
                qlmFeatureInfo.Name = array3[2];
            }

            qlmFeatureInfo.Selected = true;
            list.Add(qlmFeatureInfo);
        }

        return list;
    }

    /// <summary>
    /// Unlike the parser, this also accepts '|' between set and id, trims each entry and skips
    /// blank ones. Any name part is ignored. An empty or missing list leaves everything unselected.
    /// </summary>
    public static void SelectFeatures(List<QlmFeatureInfo> features, string featureList)
    {
        UnselectAllFeatures(features);
        if (!featureList.IsNullOrEmpty())
        {
            char[] separator = [',', ';'];
            string[] array = featureList.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            foreach (string text2 in array)
            {
                string text3 = text2.Trim();
                if (!text3.IsNullOrEmpty())
                {
                    char[] separator2 = [':', '|'];
                    string[] array3 = text3.Split(separator2, StringSplitOptions.RemoveEmptyEntries);
                    int num = array3[0].ToInt();
                    int num2 = array3[1].ToInt();
                    List<QlmFeatureInfo> list = FindFeaturesInfo(features, num, num2);
                    if (list != null)
                    {
                        foreach (QlmFeatureInfo item in list)
                        {
                            item.Selected = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns an empty list, not null, when nothing matches.
    /// </summary>
    public static List<QlmFeatureInfo> FindFeaturesInfo(List<QlmFeatureInfo> features, int featureSet, int featureID)
    {
        var list = new List<QlmFeatureInfo>();
        foreach (QlmFeatureInfo feature in features)
        {
            if (featureSet == feature.Set)
            {
                if (FeatureIdMatches(feature.FeatureId, featureID))
                {
                    list.Add(feature);
                }
            }
        }

        return list;
    }

    public static void UnselectAllFeatures(List<QlmFeatureInfo> features)
    {
        foreach (QlmFeatureInfo feature in features)
        {
            feature.Selected = false;
        }
    }

    /// <summary>
    /// Zero matches only zero. Otherwise the ids match when one's bits are a subset of the other's:
    /// 6 and 2 give 6&amp;2=2, which equals b, so they match. 5 and 2 give 0, which equals neither,
    /// so they don't.
    /// </summary>
    private static bool FeatureIdMatches(int a, int b)
    {
        if (a == 0 || b == 0)
        {
            return a == b;
        }

        if ((a & b) != b && (a & b) != a)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Yields null when no name was set.
    /// </summary>
    public override string ToString()
    {
        return Name;
    }
}
