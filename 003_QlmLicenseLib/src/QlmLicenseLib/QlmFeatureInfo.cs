/*
 * Represents a licensed feature as a set number, an id, an optional name and a selection flag, and
 * parses comma- or semicolon-separated feature strings. ParseFeatureString builds a new list with
 * every entry selected. SelectFeatures marks entries of an existing list by matching each listed
 * set and id through FindFeaturesInfo, which compares sets exactly and ids through CompareULongs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib;

[ComVisible(true)]
[Guid("393B13DF-F013-42B7-8DBC-DCB705908A59")]
[ProgId("Bratelor.QlmFeatureInfo")]
[ToolboxItem(false)]
public class QlmFeatureInfo
{
    private int sid;
    private int nset;
    private string sname;
    private bool sselected;

    public QlmFeatureInfo()
    {
    }

    /// <summary>
    /// Copies all four values from fi through the properties, so fi must not be null.
    /// </summary>
    public QlmFeatureInfo(QlmFeatureInfo fi)
    {
        Id = fi.Id;
        Set = fi.Set;
        Name = fi.Name;
        Selected = fi.Selected;
    }

    public override string ToString()
    {
        return Name;
    }

    /// <summary>
    /// Each entry has the form set:id or set:id:name, so "1:2:Main;3:4" yields two selected
    /// features, the second with a null Name. An entry with fewer than two parts makes the indexing
    /// throw, and a non-numeric part makes Convert.ToInt32 throw.
    /// </summary>
    public static List<QlmFeatureInfo> ParseFeatureString(string featureList)
    {
        char[] array = [',', ';'];
        string[] array2 = featureList.Split(array, StringSplitOptions.RemoveEmptyEntries);
        List<QlmFeatureInfo> result = new List<QlmFeatureInfo>();
        string[] array3 = array2;
        int num2 = 0;
        while (true)
        {
            if (num2 >= array3.Length)
            {
                return result;
            }

            string text = array3[num2];
            char[] separator2 = [':'];
            string[] array4 = text.Split(separator2, StringSplitOptions.RemoveEmptyEntries);
            QlmFeatureInfo qlmFeatureInfo = new QlmFeatureInfo();
            qlmFeatureInfo.Set = Convert.ToInt32(array4[0]);
            qlmFeatureInfo.Id = Convert.ToInt32(array4[1]);
            bool num3 = array4.Length > 2;
            if (num3)
            {
                qlmFeatureInfo.Name = array4[2];
            }

            qlmFeatureInfo.Selected = true;
            result.Add(qlmFeatureInfo);
            num2++;
        }
    }

    public static void SelectFeatures(List<QlmFeatureInfo> features, string featureList)
    {
        // Clearing first means only features named in featureList end up selected, and a null or
        // empty featureList leaves them all unselected.
        UnselectAllFeatures(features);
        if (!string.IsNullOrEmpty(featureList))
        {
            string[] array = featureList.Split(new char[2]
            {
                ',',
                ';'
            }, StringSplitOptions.RemoveEmptyEntries);
            string[] array2 = array;
            foreach (string text in array2)
            {
                // Each entry goes through KeyNormalizer.lhj first and is skipped when that gives
                // null or empty.
                string normalized = KeyNormalizer.lhj(text);
                if (!string.IsNullOrEmpty(normalized))
                {
                    // Unlike ParseFeatureString, '|' also separates set from id here.
                    char[] separator2 = [':', '|'];
                    string[] array3 = normalized.Split(separator2, StringSplitOptions.RemoveEmptyEntries);
                    int val = Convert.ToInt32(array3[0]);
                    int val2 = Convert.ToInt32(array3[1]);
                    List<QlmFeatureInfo> found = FindFeaturesInfo(features, val, val2);
                    if (found != null)
                    {
                        foreach (QlmFeatureInfo qlmFeatureInfo in found)
                        {
                            qlmFeatureInfo.Selected = true;
                        }
                    }
                }
            }
        }
    }

    public static List<QlmFeatureInfo> FindFeaturesInfo(List<QlmFeatureInfo> features, int featureSet, int featureID)
    {
        List<QlmFeatureInfo> list = new List<QlmFeatureInfo>();
        foreach (QlmFeatureInfo feature in features)
        {
            bool num = feature.Set == featureSet;
            if (num)
            {
                // One query can match several features, because ids may match as bit masks rather
                // than only by equality.
                bool num2 = CompareULongs(feature.Id, featureID);
                if (num2)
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
    /// If either value is zero, only exact equality matches. Otherwise the values match when one's
    /// bits are all contained in the other's: 6 and 2 match because 6 &amp; 2 is 2, while 4 and 2
    /// do not because 4 &amp; 2 is 0.
    /// </summary>
    private static bool CompareULongs(int ll1, int ll2)
    {
        bool result = false;
        int num;
        if (ll1 != 0)
        {
            num = 0;
        }
        else
        {
            num = 1;
        }

        // num2 is nonzero when at least one of the two values is zero.
        int num2 = num | ((ll2 == 0) ? 1 : 0);
        if (num2 != 0)
        {
            result = (ll1 == ll2);
        }
        else if ((ll1 & ll2) == ll2 || (ll1 & ll2) == ll1)
        {
            result = true;
        }

        return result;
    }

    public int Set
    {
        get => nset;
        set => nset = value;
    }

    public int Id
    {
        get => sid;
        set => sid = value;
    }

    public string Name
    {
        get => sname;
        set => sname = value;
    }

    public bool Selected
    {
        get => sselected;
        set => sselected = value;
    }
}
