/*
 * Parses a comma-separated text asset into rows keyed by header names and reads cells as string,
 * int, float or SecInt arrays. Cells are split on bare commas with no quoting, so a value cannot
 * contain a comma.
 */
using UnityEngine;
using System.Collections.Generic;

// CSV 테이블의 한 줄 (첫 줄은 컬럼 이름)
public class CSVRow
{
	private Dictionary<string, string> m_values = new Dictionary<string, string>();

	public static List<CSVRow> Load(string path)
	{
		List<CSVRow> rows = new List<CSVRow>();
		TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			Debug.LogError("[CSVManager] Invalid Table : " + path);
			return rows;
		}

		// Carriage returns are stripped so Windows line endings split like Unix ones.
		string[] lines = asset.text.Replace("\r", "").Split('\n');
		string[] names = lines[0].Split(',');
		for (int i = 1; i < lines.Length; i++)
		{
			if (lines[i].Trim().Length == 0)
			{
				continue;
			}
			string[] cells = lines[i].Split(',');
			CSVRow row = new CSVRow();
			// A short row lacks its trailing columns and extra cells past the header are dropped;
			// missing columns read as empty.
			for (int k = 0; k < names.Length && k < cells.Length; k++)
			{
				row.m_values[names[k].Trim()] = cells[k].Trim();
			}
			rows.Add(row);
		}
		return rows;
	}

	public string Str(string name)
	{
		string value;
		return m_values.TryGetValue(name, out value) ? value : string.Empty;
	}

	public int Int(string name)
	{
		return Str(name).ToInt();
	}

	public float Float(string name)
	{
		float value;
		// Invariant culture fixes the decimal point whatever the device locale; missing or
		// unparsable text gives 0.
		return float.TryParse(Str(name), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 0.0f;
	}

	public SecInt[] SecInts(string name, int count)
	{
		SecInt[] values = new SecInt[count];
		for (int i = 0; i < count; i++)
		{
			// Columns are the name plus an index: param with count 4 reads param0 to param3.
			values[i] = new SecInt(Int(name + i));
		}
		return values;
	}
}
