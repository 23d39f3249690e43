/*
 * Loads XML text assets from Resources and reads a named value from a node's attribute or child
 * element.
 */
using UnityEngine;
using System.Xml;

public static class BaseXmlHelper
{
	public static XmlDocument LoadInResource(string path)
	{
		XmlDocument doc = new XmlDocument();
		TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			Debug.LogError("[xml] Invalid Resource : " + path);
			// A missing asset gives an empty document rather than null, so callers see no nodes.
			return doc;
		}
		doc.LoadXml(asset.text);
		return doc;
	}

	// 속성이나 자식 노드의 값
	public static bool GetValue(XmlNode node, string name, out string value)
	{
		// An attribute wins over a child element of the same name; Attributes is null for
		// non-element nodes.
		XmlAttribute attr = node.Attributes == null ? null : node.Attributes[name];
		if (attr != null)
		{
			value = attr.Value;
			return true;
		}
		XmlNode child = node.SelectSingleNode(name);
		// Neither found gives false and an empty string; SelectSingleNode treats name as an XPath
		// expression.
		value = child == null ? string.Empty : child.InnerText;
		return child != null;
	}
}
