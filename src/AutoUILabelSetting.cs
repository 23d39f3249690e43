/*
 * Maps fonts to replacements: GetMatchFont finds the name's index in setedFont and returns the
 * matchFont entry at that same index, or null when nothing matches.
 */
using UnityEngine;

public class AutoUILabelSetting : MonoBehaviour
{
	public UIFont[] setedFont;
	public UIFont[] matchFont;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public UIFont GetMatchFont(string name)
	{
		int idx = 0;
		for (int i = 0; i < setedFont.Length; ++i)
		{
			if (name.CompareTo(setedFont[i].name) == 0)
			{
				break;
			}
			idx++;
		}
		if (idx >= setedFont.Length)
		{
			Debug.LogWarning("[AutoUILabelSetting::GetmatchFont] Not Match Font : " + name);
			return null;
		}
		// matchFont is read at a setedFont index, so it needs at least as many entries.
		return matchFont[idx];
	}
}
