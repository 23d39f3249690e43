/*
 * Stores values in PlayerPrefs with both key and value passed through Encrypt.AESEnc, reading them
 * back with AESDec; ints travel as strings.
 */
using UnityEngine;

// PlayerPrefs 에 키와 값을 숨겨서 저장
public static class SecurityPlayerPrefs
{
	private static string HideKey(string key)
	{
		return Encrypt.AESEnc(key);
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(HideKey(key));
	}

	public static int GetInt(string key, int defaultValue)
	{
		// The default goes through the same string path; a stored value that is not numeric reads
		// as 0.
		return GetString(key, defaultValue.ToString()).ToInt();
	}

	public static void SetInt(string key, int value)
	{
		SetString(key, value.ToString());
	}

	public static string GetString(string key, string defaultValue)
	{
		string hideKey = HideKey(key);
		if (PlayerPrefs.HasKey(hideKey) == false)
		{
			return defaultValue;
		}
		return Encrypt.AESDec(PlayerPrefs.GetString(hideKey));
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(HideKey(key), Encrypt.AESEnc(value));
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
