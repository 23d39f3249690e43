/*
 * Builds a key-to-text dictionary from the XML resource "String/<fileName>", reading key and
 * string values from each stringinfo/string node; Reset clears it so the next Load parses again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// 스트링 정보
/// @see 참고: http://www.tasharen.com/?page_id=187
/// </summary>
public class ResourceStringInfo
{
	private bool m_isLoad = false;

	//string 사전 정보
	private Dictionary<string, string> m_data = new Dictionary<string, string>();
	public Dictionary<string, string> Data
	{
		get { return m_data; }
	}

	public void Reset()
	{
		Debug.Log("[Resource] Resource String Info Reset!!!!");
		m_data.Clear();
		m_isLoad = false;
	}

	//@desc 인자로 넘긴 파일명으로 셋팅
	public void Load(string fileName)
	{
		// Once loaded, further Load calls do nothing until Reset.
		if (m_isLoad)
		{
			return;
		}

		XmlDocument doc = BaseXmlHelper.LoadInResource("String/" + fileName);

		XmlNodeList nodes = doc.SelectNodes("stringinfo/string");
		foreach(XmlNode node in nodes)
		{
			string key;
			if (!BaseXmlHelper.GetValue(node, "key", out key))
			{
				Debug.LogError("[xml] GetValue Fail");
			}

			string str;
			if (!BaseXmlHelper.GetValue(node, "string", out str))
			{
				Debug.LogError("[xml] GetValue Fail : " + key);
			}

			// With a duplicate key the first entry wins and later ones are skipped.
			if (m_data.ContainsKey(key))
			{
				Debug.LogError("[xml] duplicate name : " + key);
				continue;
			}

			m_data[key] = str;
		}

		m_isLoad = true;
	}

	//@desc 등록된 파일명으로 셋팅
	public void Load()
	{
		// Uses the current language's file name from ExLocalization.
		Load(ExLocalization.Instance.CurrentStringInfoFileName);
	}

}
