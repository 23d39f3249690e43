using UnityEngine;

public class AdwareManager
{
	public enum AdResult
	{
		RewardOk,
		Fail,
	}

	public delegate void AdCallback(AdResult ret);

	private static AdwareManager m_inst = null;
	public static AdwareManager Inst
	{
		get
		{
			if (m_inst == null)
			{
				m_inst = new AdwareManager();
			}
			return m_inst;
		}
	}

	public bool IsAdwareEnable() { return false; }
	public void InterstitialShow() { }
	public void OnClickedShowAd(int adType, AdCallback callback) { }
}
