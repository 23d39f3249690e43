/*
 * Helpers that never fail on missing input: an absent node or attribute gives an empty string, and
 * text that int.TryParse rejects gives 0, so "12a" becomes 0.
 */
using System.Xml;

public static class Extension
{
	public static string GetInnerValue(this XmlNode node, string xpath)
	{
		XmlNode found = node.SelectSingleNode(xpath);
		return found == null ? string.Empty : found.InnerText;
	}

	public static string GetAttrValue(this XmlNode node, string attr)
	{
		XmlAttribute found = node.Attributes == null ? null : node.Attributes[attr];
		return found == null ? string.Empty : found.Value;
	}

	public static int ToInt(this string text)
	{
		int value;
		return int.TryParse(text, out value) ? value : 0;
	}
}
