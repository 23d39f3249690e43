/*
 * Keeps one localization component that loads every language's string resource at startup, picks a
 * language from the saved preference or else the device language, and serves strings by key.
 * Instance finds or creates the component and makes sure Load has run; SetLanguage saves the
 * choice, reloads the string table through ResourceStringInfo and broadcasts OnLocalize so
 * ExLocalize labels refresh. Language values index StringInfoFileName, Language_PlayerPrefs and
 * m_LanguageTextAssets in parallel, so the three must stay in enum order.
 */
using UnityEngine;

/// <summary>
/// Localization 관리
/// @see 참고 : http://www.tasharen.com/?page_id=187
/// 위 URL을 봤을 때 languages를 기본 스크립터블 오브젝트로 해놨는데 나는 직접 제어하다로 처리
/// </summary>
public class ExLocalization : MonoBehaviour 
{
	//내부시스템 프로퍼티 관리
	//열거형
	public enum Language{
		/// <summary>
		/// Invalid (-1) is the unset state; English through Turkishm are 0 to 16, and Max (17) is
		/// the count every per-language array is checked against.
		/// </summary>
		Invalid = -1	//유효하지 않음
		, English
		, Korean
		, Japanese
		, ChineseSimplified
		, ChineseTraditional
		, French
		, German
		, Italian
		, Spanish
		, SpanishLatino
		, Portuguese
		, PortugueseBrasil
		, Russian
		, Indonesian
		, Thai
		, Vietnamese
		, Turkishm
		, Max
	}


	//이거 하드코딩이라서 잘 알아서 해야됨
	private string[] StringInfoFileName = new string[]{		//StringInfo 파일명
		"StringInfo_Eng"
		,"StringInfo_Kor"
		,"StringInfo_Jp"
		,"StringInfo_Szh"
		,"StringInfo_Tzh"
		,"StringInfo_Fr"
		,"StringInfo_De"
		,"StringInfo_It"
		,"StringInfo_Es"
		,"StringInfo_LatAmEs"
		,"StringInfo_Pt"
		,"StringInfo_Br"
		,"StringInfo_Ru"
		,"StringInfo_Id"
		,"StringInfo_Th"
		,"StringInfo_Vt"
		,"StringInfo_Tr"
	};

	/// <summary>
	/// Names stored under the "Language" preference key; Load matches the saved string against
	/// these to recover the enum value.
	/// </summary>
	public static string[] Language_PlayerPrefs = new string[]
	{
		"English"
		, "Korean"
		, "Japanese"
		, "ChineseS"
		, "ChineseT"
		, "French"
		, "German"
		, "Italian"
		, "Spanish"
		, "SpanishLa"
		, "Pt"
		, "PtBrasil"
		, "Russian"
		, "Indonesian"
		, "Thai"
		, "Vietnamese"
		, "Turkishm"
	};
	
	//내부 데이타
	private static ExLocalization m_instance = null;

	TextAsset[] m_LanguageTextAssets;

	private bool m_isLoad = false;
	/// <summary>
	/// Starts as Invalid so the first SetLanguage call never takes the same-language early return.
	/// </summary>
	private Language m_language = Language.Invalid;

	private ResourceStringInfo m_stringInfo = new ResourceStringInfo();
	
	//내부 프로퍼티
	public static ExLocalization Instance 
	{
		get
		{
			if(m_instance == null)
				m_instance = FindObjectOfType(typeof(ExLocalization)) as ExLocalization;
			
			if(m_instance == null)
			{   
				GameObject go = new GameObject("ExLocalization");
				m_instance = go.AddComponent<ExLocalization>();
			}
			
			if (!m_instance.isLoad)
			{
				m_instance.Load();
			}
			
			return m_instance;
		}
	}
		
	public Language CurrentLanguage
	{
		get { return m_language; }
	}
	
	public string CurrentStringInfoFileName
	{
		// Valid only once a language has been set, because Invalid (-1) is outside the array.
		get{ return StringInfoFileName[(int)m_language]; }
	}
	public bool isLoad
	{
		get { return m_isLoad; }
	}

	
	void Awake()
	{
		if(m_instance == null) 
		{	
			m_instance = this;
		}

		Load();
	}

	private void Load()
	{
		if (m_isLoad)
		{
			return;
		}

		// Set before any work so the nested ExLocalization.Instance access made by
		// ResourceStringInfo.Load during SetLanguage sees isLoad true and does not re-enter Load.
		m_isLoad = true;

		if (Language_PlayerPrefs.Length != (int)Language.Max)
		{
			Debug.LogError("[ExLocalization] Language Name Length is Error!");
		}

		if (StringInfoFileName.Length != (int)Language.Max)
		{
			Debug.LogError("[ExLocalization] LanguageFile Name Length is Error!");
		}

		if (m_LanguageTextAssets == null)
		{
			m_LanguageTextAssets = new TextAsset[(int)Language.Max];

			for (int i = 0; i < (int)Language.Max; ++i)
			{
				string resName = "String/" + StringInfoFileName[i];
				// A missing resource leaves its slot null, which SetLanguage later rejects for
				// that language.
				TextAsset textAsset = Resources.Load(resName, typeof(TextAsset)) as TextAsset;

				if (textAsset == null)
				{
					Debug.LogError("[ExLocalization] Invalid String File : " + resName);
				}
				else
				{
					m_LanguageTextAssets[i] = textAsset;
				}
			}


			// 셋팅 라인
			//1. PlayerPrefs에 값이 있으면 그걸로 셋팅
			if (SecurityPlayerPrefs.HasKey("Language"))
			{
				string prefsLanguage = SecurityPlayerPrefs.GetString("Language", string.Empty);
				// A saved name that matches no entry falls through to the device language below.
				for (int i = 0; i < (int)Language.Max; ++i)
				{
					if (prefsLanguage == Language_PlayerPrefs[i])
					{
						SetLanguage((Language)i);
						Debug.Log("[ExLocalization::Awake]PlayerPrefsLanguage : " + m_language);
						return;
					}
				}
			}

			//2. 디바이스 Language로 처리
			switch (Application.systemLanguage)
			{
			case SystemLanguage.ChineseTraditional:
				SetLanguage(Language.ChineseTraditional);
				break;
			case SystemLanguage.English:
				SetLanguage(Language.English);
				break;
			case SystemLanguage.Korean:
				SetLanguage(Language.Korean);
				break;
			case SystemLanguage.Japanese:
				SetLanguage(Language.Japanese);
				break;
			case SystemLanguage.ChineseSimplified:
				SetLanguage(Language.ChineseSimplified);
				break;
			case SystemLanguage.Chinese:
				// Generic Chinese is treated as Traditional.
				SetLanguage(Language.ChineseTraditional);
				break;
			case SystemLanguage.French:
				SetLanguage(Language.French);
				break;
			case SystemLanguage.German:
				SetLanguage(Language.German);
				break;
			case SystemLanguage.Italian:
				SetLanguage(Language.Italian);
				break;
			case SystemLanguage.Spanish:
				SetLanguage(Language.Spanish);
				break;
			case SystemLanguage.Portuguese:
				SetLanguage(Language.Portuguese);
				break;
			case SystemLanguage.Russian:
				SetLanguage(Language.Russian);
				break;
			case SystemLanguage.Indonesian:
				SetLanguage(Language.Indonesian);
				break;
			case SystemLanguage.Thai:
				SetLanguage(Language.Thai);
				break;
			case SystemLanguage.Vietnamese:
				SetLanguage(Language.Vietnamese);
				break;
			case SystemLanguage.Turkish:
				SetLanguage(Language.Turkishm);
				break;
			default:
				// Any device language not listed here falls back to English.
				SetLanguage(Language.English);
				break;
			}
			Debug.Log("[ExLocalization::Awake]Unity Editor Load Start Language : " + m_language);
		}
	}
	
	void OnDestroy()
	{
		// Clears the static reference only when this is the live instance, so destroying a
		// duplicate leaves the singleton in place.
		if(ReferenceEquals(m_instance, this)) 
		{
			m_instance = null;
		}
	}


	//@param asset 대상 TextAsset
	private void Load(TextAsset asset)
	{
		// The table is reloaded from CurrentStringInfoFileName rather than from the passed asset,
		// so m_language must already hold the new language.
		ReloadStringInfo();

		UIRoot.Broadcast("OnLocalize", this);
	}

	private void ReloadStringInfo()
	{
		m_stringInfo.Reset();
		m_stringInfo.Load();
	}


	public string GetString(string key)
	{
		if (m_stringInfo.Data.ContainsKey(key))
		{
			return m_stringInfo.Data[key];
		}
		else
		{
			Debug.LogError("[xml] Invalid key : " + key);
		}
		// A missing key is logged and the key itself is returned, e.g. GetString("title") with no
		// entry yields "title".
		return key;
	}
	
	//@param language 변경할 Language 정보
	public void SetLanguage(Language language)
	{
		Debug.Log("[ExLocalization::CurrentLanguage] Language : " + m_language + " -> " + language);
		if (m_language == language)
		{
			return;
		}

		// Rejects Invalid (-1) and Max or above before they can index the arrays.
		if (language < 0 || language >= Language.Max)
		{
			Debug.Log("[ExLocalization::CurrentLanguage] Set Fail! Invalid Language : " + language);
			return;
		}

		TextAsset asset = m_LanguageTextAssets[(int)language];
		if (asset == null)
		{
			Debug.Log("[ExLocalization::CurrentLanguage] Invalid TextAsset : " + language);
			return;
		}

		m_language = language;

		// Persisting the choice means the next startup takes the saved-preference branch in Load
		// instead of the device language.
		SecurityPlayerPrefs.SetString("Language", Language_PlayerPrefs[(int)m_language]);
		SecurityPlayerPrefs.Save();

		Debug.Log("[ExLocalization::SetLanguage] Language " + m_language);
		//파일정보 로드요청 하고
		Load(m_LanguageTextAssets[(int)m_language]);
	}

}
