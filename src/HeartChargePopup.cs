/*
 * Shows hearts and the time to the next heart, refreshed every frame.
 */
using UnityEngine;

// 하트 충전 : 다음 하트까지 남은 시간
public class HeartChargePopup : Popup
{
	public UILabel m_goHeartCount;
	public UILabel m_goLeftTime;

	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);
		m_goLeftTime.SetKey("90");
	}

	void Update()
	{
		int sec = UserData.Inst.GetHeartChargeLeftTime();
		m_goHeartCount.SetParam(UserData.Inst.GetHeartCount());
		// Splits seconds into minutes and seconds, e.g. 125 gives 2 and 5.
		m_goLeftTime.SetParam(sec / 60, sec % 60);
	}
}
