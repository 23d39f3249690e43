/*
 * Scene singleton that plays no audio; PlaySfx only raises a counter and returns it as an id,
 * logging it when enabled.
 */
using UnityEngine;

// 사운드 : 소리는 내지 않고 효과음 번호만 센다
public class SoundManager : MonoBehaviour
{
	public enum SoundHitType
	{
		IgnoreTime,
		Volumn,
	}

	[System.Serializable]
	public class HitOption
	{
		public SoundHitType checkType = SoundHitType.IgnoreTime;
		public float checkIgnoreTime = 0.05f;
		public int checkHitPlayingCount = 5;
		public int checkVolumnPercent = 50;
		public float checkVolumnMin = 0.3f;
	}

	private static SoundManager m_inst = null;
	public static SoundManager Inst
	{
		get
		{
			if (m_inst == null)
			{
				// Falls back to a scene lookup by name before Awake has run.
				m_inst = GameObject.Find("SoundManager").GetComponent<SoundManager>();
			}
			return m_inst;
		}
	}

	public HitOption hitOption = new HitOption();

	private int m_sfxId;
	private bool m_showLog;

	void Awake()
	{
		m_inst = this;
	}

	public int PlaySfx(Const.SoundType type)
	{
		// Ids start at 1 and grow by one per call, e.g. the third call returns 3.
		m_sfxId++;
		if (m_showLog)
		{
			Debug.Log(string.Format("[Sound] Sfx {0} ({1})", type, m_sfxId));
		}
		return m_sfxId;
	}

	public void StopSfx(int id)
	{
	}

	public void PlayBgm(Const.SoundType type)
	{
	}

	public void PlaySfxLogo()
	{
		PlaySfx(Const.SoundType.None);
	}

	public void SetPause(bool pause)
	{
	}

	public void ShowLog()
	{
		// Logging follows Const.showGamePointAdd as read at this call, not later changes.
		m_showLog = Const.Inst.showGamePointAdd;
	}
}
