// Written for the build: the reading of a child element's text that ScheduledTasksMgr does through
// IsXmlNode (no part holds the class). A missing element gives the default: an empty text, false or the number.
using System;
using System.Xml;

namespace QlmUIUtils
{
	public static class IsXmlNode
	{
		public static string GetValue(XmlNode node, string name)
		{
			XmlNode child = node?.SelectSingleNode(name);
			return child == null ? string.Empty : child.InnerText;
		}

		public static bool GetValue(XmlNode node, string name, bool defaultValue)
		{
			string value = GetValue(node, name);
			return bool.TryParse(value, out bool result) ? result : defaultValue;
		}

		public static int GetValue(XmlNode node, string name, int defaultValue)
		{
			string value = GetValue(node, name);
			return int.TryParse(value, out int result) ? result : defaultValue;
		}
	}
}
