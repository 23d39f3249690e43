// UILabel 의 ExLocalize 로 문자열 설정
public static class UILabelExtension
{
	public static void SetKey(this UILabel label, string key)
	{
		GetLocalize(label).SetKey(key);
	}

	public static void SetParam(this UILabel label, object param00, object param01 = null, object param02 = null, object param03 = null)
	{
		ExLocalize loc = GetLocalize(label);
		if (string.IsNullOrEmpty(loc.m_key))
		{
			// Without a key, the label shows the non-null params joined by spaces, so (5, null,
			// "x") shows "5 x"; the ExLocalize still gets the params.
			label.text = string.Join(" ", System.Array.FindAll(new object[] { param00, param01, param02, param03 }, param => param != null));
		}
		loc.SetParam(param00, param01, param02, param03);
	}

	private static ExLocalize GetLocalize(UILabel label)
	{
		// The first call adds an ExLocalize to the label's object, and later calls reuse that
		// component.
		ExLocalize loc = label.GetComponent<ExLocalize>();
		if (loc == null)
		{
			loc = label.gameObject.AddComponent<ExLocalize>();
		}
		return loc;
	}
}
