/*
 * Collects network adapter entries from two WMI queries. Key, Label and Source come from the first
 * query, and Value is filled by matching a property of the second query's objects against each
 * Key.
 */
using System;
using System.Management;
using System.Collections.Generic;

namespace DorveTo
{
    class HardwareInfo
    {
        private string key;
        private string type;
        private string label;
        private string source;
        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        /// <summary>
        /// Value reads and writes the field named type.
        /// </summary>
        public string Value
        {
            get { return type; }
            set { type = value; }
        }

        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        public string Source
        {
            get { return source; }
            set { source = value; }
        }

        /// <summary>
        /// For each adapter the second collection is scanned in order. Every non-matching object
        /// before a match sets Value to a fallback resource string. A match whose value is null,
        /// empty or starts with character code 31 sets a placeholder string; any other match stores
        /// the normalized value. If the second query returns nothing, Value stays null.
        /// </summary>
        private static List<HardwareInfo> GetNetworkAdapters()
        {
            HardwareInfo k = null;

            List<HardwareInfo> nInfo = new List<HardwareInfo>();
            foreach (ManagementObject mo in new ManagementObjectSearcher(StringResources.GetString(1334)).Get())
            {
                k = new HardwareInfo();
                k.Key = Convert.ToString(mo[StringResources.GetString(1256)]);
                k.Label = Convert.ToString(mo[StringResources.GetString(1206)]);
                k.Source = Convert.ToString(mo[StringResources.GetString(1196)]);
                nInfo.Add(k);
            }

            ManagementObjectCollection s = new ManagementObjectSearcher(StringResources.GetString(1149)).Get();
            foreach (HardwareInfo ni in nInfo)
            {
                foreach (ManagementObject mo in s)
                {
                    if (Convert.ToString(mo[StringResources.GetString(16029)]).Equals(ni.Key))
                    {
                        object value = mo[StringResources.GetString(13386)];
                        if (value == null || Convert.ToString(value).Equals("") || Convert.ToString(value)[0] == Convert.ToChar(31))
                        {
                            ni.Value = StringResources.GetString(13383);
                            break;
                        }
                        ni.Value = EmailNormalizer.Normalize(Convert.ToString(value));
                        break;
                    }
                    ni.Value = StringResources.GetString(13436);
                }
            }
            return nInfo;
        }
    }
}
