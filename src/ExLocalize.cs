using UnityEngine;

/// <summary>
/// Localization
/// @see 참고 : http://www.tasharen.com/?page_id=187
/// </summary>
public class ExLocalize : MonoBehaviour 
{
	//Inspector 제어 정보 - key를 통해 string 정보를 기록
	public string m_key;	//문자열 인덱싱을 위한 key

	//내부 변수
	private ExLocalization.Language m_language;
	private bool m_started = false;

	private static int ParamMax = 4;
	object[] m_param = new object[ParamMax];

	/// <summary>
	/// Broadcast handler. It skips the work when this component already shows the current language.
	/// </summary>
	void OnLocalize( ExLocalization loc )
	{
		if (m_language != loc.CurrentLanguage)
		{
			Localize();
		}
	}

	void OnEnable()
	{
		// The first pass happens in Start. Re-enabling later refreshes the text in case the
		// language changed while disabled.
		if (m_started && null != ExLocalization.Instance)
		{
			Localize();
		}
	}

	void Start()
	{
		m_started = true;

		if (null != ExLocalization.Instance)
		{
			Localize();
		}
	}


	public void Localize()
	{
		ExLocalization loc = ExLocalization.Instance;
		
		UIWidget wid = GetComponent<UIWidget>();
		UILabel lbl = wid as UILabel;
		UISprite sp = wid as UISprite;
		

		if (!string.IsNullOrEmpty(m_key))
		{
			string res = string.IsNullOrEmpty(m_key) ? string.Empty : loc.GetString(m_key);
			// The localized text is a format string over four parameters, and unset ones format as
			// empty. A stray brace that is not a placeholder makes Format throw.
			string txt = string.Format(res, m_param);
			
			if (null != lbl)
			{
				// If this is an input field, also set the default text value
				UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);
				// For an input's own label, the default text is set instead of the label text.
				if (null != input && (input.label == lbl))
				{
					input.defaultText = txt;
				}
				else
				{
					lbl.text = txt;
				}
			}
			else if (null != sp)												// 스프라이트 로컬라이징
			{
				// On a sprite, the localized string is taken as a sprite name.
				sp.spriteName = txt;
				sp.MakePixelPerfect();
			}
		}
		
		// Recorded even when the key is empty, so OnLocalize does not repeat the work for this
		// language.
		m_language = loc.CurrentLanguage;
	}


	//@brief key 등록/변경시 사용, key 등록/변경 후 label도 갱신
	//@param key 문자열 인덱싱을 위한 key
	public void SetKey(string key)
	{
		m_key = key;
		Localize();
	}

	//@brief 파라미터 등록시 사용, 파라미터 등록 후 label도 갱신
	public void SetParam(object param00, object param01, object param02, object param03)
	{
		m_param[0] = param00;
		m_param[1] = param01;
		m_param[2] = param02;
		m_param[3] = param03;

		Localize();
	}
}
