/*
 * Debug panel: LateUpdate rewrites its labels every frame from UserData, Time and
 * SoundManager.Inst.hitOption, and button handlers change those values. Handlers touching stage
 * progress, user data, time scale, hearts or coins return at once on Release or Review servers;
 * the hit-sound tuning handlers have no such check.
 */
using UnityEngine;

public class _TestClearStageNum : MonoBehaviour
{
	public UILabel m_goClearStageNum;
	public UILabel m_goTimeScaleNum;


	public UILabel m_goSoundType;
	public UILabel m_goSoundIgnoreTime;
	public UILabel m_goSoundVolumnBallCount;
	public UILabel m_goSoundVolumnDiscountPercent;
	public UILabel m_goSoundVolumnMin;


	void LateUpdate()
	{
		// Written in LateUpdate so the labels show values after this frame's Update changes.
		m_goClearStageNum.text = string.Format("ClearStageNum : {0}", UserData.Inst.clearStageNum);
		m_goTimeScaleNum.text = string.Format("TimeScale : {0}", Time.timeScale);

		m_goSoundType.text = SoundManager.Inst.hitOption.checkType.ToString();
		m_goSoundIgnoreTime.text = string.Format("Ignore : {0:f2}", SoundManager.Inst.hitOption.checkIgnoreTime);
		m_goSoundVolumnBallCount.text = string.Format("PlayingCount : {0}", SoundManager.Inst.hitOption.checkHitPlayingCount);
		m_goSoundVolumnDiscountPercent.text = string.Format("DiscountPercent : {0}", SoundManager.Inst.hitOption.checkVolumnPercent);
		m_goSoundVolumnMin.text = string.Format("VolumnMin : {0:f2}", SoundManager.Inst.hitOption.checkVolumnMin);
	}

	public void OnClickedClearStageNumPlus()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release ||
			NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review)
		{
			return;
		}

		int clearStageNum = UserData.Inst.clearStageNum + 1;

		// Caps at 20 stages per chapter; e.g. 5 chapters give 100.
		int maxCount = CSVManager.Inst.chapterInfo.Count * 20;
		if (clearStageNum > maxCount)
		{
			clearStageNum = maxCount;
		}

		// The clamped value goes to UserData through TestChangeClearStageNum.
		UserData.Inst.TestChangeClearStageNum(clearStageNum);
	}

	public void OnClickedClearStageNumMinus()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release ||
			NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review)
		{
			return;
		}

		int clearStageNum = --(UserData.Inst.clearStageNum);
		// Floors at 0, e.g. 3 becomes 2 and 0 stays 0 in the value passed on.
		if (clearStageNum < 0)
		{
			clearStageNum = 0;
		}
		UserData.Inst.TestChangeClearStageNum(clearStageNum);
	}	

	public void OnClickedClearStageNumPlus10()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release ||
			NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review)
		{
			return;
		}

		int clearStageNum = UserData.Inst.clearStageNum + 10;

		// E.g. with 5 chapters, 95 plus 10 is capped at 100.
		int maxCount = CSVManager.Inst.chapterInfo.Count * 20;
		if (clearStageNum > maxCount)
		{
			clearStageNum = maxCount;
		}

		UserData.Inst.TestChangeClearStageNum(clearStageNum);
	}

	public void OnClickedClearStageNumMinus10()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release ||
			NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review)
		{
			return;
		}

		int clearStageNum = (UserData.Inst.clearStageNum -= 10);
		// Floors at 0, e.g. 7 minus 10 passes 0.
		if (clearStageNum < 0)
		{
			clearStageNum = 0;
		}
		UserData.Inst.TestChangeClearStageNum(clearStageNum);
	}	

	public void OnClickedSoundTypeNext()
	{
		int typeIdx = (int)SoundManager.Inst.hitOption.checkType;
		typeIdx++;
		// Wraps after index 1, so the button toggles between the first two SoundHitType values.
		if (typeIdx >= 2)
		{
			typeIdx = 0;
		}

		SoundManager.Inst.hitOption.checkType = (SoundManager.SoundHitType)typeIdx;
	}
		

	//볼륨감쇠 마지막 퍼센트 인데 5%씩 변경하자
	public void OnClickedSoundVolumnPercentMinus()
	{
		// Steps of 5, kept within 0 to 100, e.g. 3 minus 5 becomes 0.
		SoundManager.Inst.hitOption.checkVolumnPercent -= 5;

		if (SoundManager.Inst.hitOption.checkVolumnPercent < 0)
		{
			SoundManager.Inst.hitOption.checkVolumnPercent = 0;
		}
	}

	public void OnClickedSoundVolumnPercentPlus()
	{
		SoundManager.Inst.hitOption.checkVolumnPercent += 5;

		// E.g. 98 plus 5 becomes 100.
		if (SoundManager.Inst.hitOption.checkVolumnPercent > 100)
		{
			SoundManager.Inst.hitOption.checkVolumnPercent = 100;
		}
	}


	public void OnClickedSoundVolumnBallCountMinus()
	{
		// Kept within 0 to 100 in steps of 1.
		SoundManager.Inst.hitOption.checkHitPlayingCount--;

		if (SoundManager.Inst.hitOption.checkHitPlayingCount < 0)
		{
			SoundManager.Inst.hitOption.checkHitPlayingCount = 0;
		}
	}

	public void OnClickedSoundVolumnBallCountPlus()
	{
		SoundManager.Inst.hitOption.checkHitPlayingCount++;

		if (SoundManager.Inst.hitOption.checkHitPlayingCount > 100)
		{
			SoundManager.Inst.hitOption.checkHitPlayingCount = 100;
		}
	}


	public void OnClickedSoundVolumnMinMinus()
	{
		// Steps of 0.05 within 0 to 1; float steps can drift slightly, which the f2 label format
		// hides.
		SoundManager.Inst.hitOption.checkVolumnMin -= 0.05f;

		if (SoundManager.Inst.hitOption.checkVolumnMin < 0.0f)
		{
			SoundManager.Inst.hitOption.checkVolumnMin = 0.0f;
		}
	}

	public void OnClickedSoundVolumnMinPlus()
	{
		SoundManager.Inst.hitOption.checkVolumnMin += 0.05f;

		if (SoundManager.Inst.hitOption.checkVolumnMin > 1.0f)
		{
			SoundManager.Inst.hitOption.checkVolumnMin = 1.0f;
		}
	}
		

	public void OnClickedSoundIgnoreTimeMinus()
	{
		// Steps of 0.01 with a floor of 0.
		SoundManager.Inst.hitOption.checkIgnoreTime -= 0.01f;

		if (SoundManager.Inst.hitOption.checkIgnoreTime < 0.0f)
		{
			SoundManager.Inst.hitOption.checkIgnoreTime = 0.0f;
		}
	}

	public void OnClickedSoundIgnoreTimePlus()
	{
		// No upper limit here, unlike the other tuning values.
		SoundManager.Inst.hitOption.checkIgnoreTime += 0.01f;
	}
	

	public void OnClickedReload()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release ||
			NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review)
		{
			return;
		}

		// stageGamePoint가 비어있으면 아래단계가 클리어상태에서 끊어지므로 0으로 넣어줌.
		if (UserData.Inst.GetStageData(UserData.Inst.clearStageNum) == null)
		{
			UserData.Inst.UpdateGamePoint(UserData.Inst.clearStageNum, 0);
		}

		UserData.Inst.Save();

		// Only raises the flag; the reload itself happens where Const.Inst.reloadCSV is read.
		Const.Inst.reloadCSV = true;
	}

	public void OnClickedUserDataReset()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release ||
			NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review)
		{
			return;
		}

		// Clears user data and restarts from the first scene in the build (index 0).
		UserData.Inst.Reset();
		UnityEngine.SceneManagement.SceneManager.LoadScene(0);
	}

	public void OnClickedPageChapterDev()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release ||
			NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review)
		{
			return;
		}

		UserData.Inst.Save();

		// Toggles the development page selector and requests a CSV reload, after saving progress.
		Const.Inst.showPageSelectDev = !(Const.Inst.showPageSelectDev);
		Const.Inst.reloadCSV = true;
	}


	public void OnClickedTimeScaleAdd()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release ||
			NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review)
		{
			return;
		}

		Const.Inst.timeScaleAdd++;
		// Each press adds 1, e.g. two presses give a time scale of 3.
		Time.timeScale = 1.0f + Const.Inst.timeScaleAdd;		
	}

	public void OnClickedTimeScaleOne()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release ||
			NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review)
		{
			return;
		}

		Const.Inst.timeScaleAdd = 0;
		// Restores normal speed, 1.0.
		Time.timeScale = 1.0f + Const.Inst.timeScaleAdd;		
	}


	public void OnClickedHeartCharge()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release ||
			NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review)
		{
			return;
		}

		// Adds 5 hearts tagged with the test log code and saves at once.
		UserData.Inst.AddHeart(5, Const.LogHeart.GetTestCode);
		UserData.Inst.Save();
	}

	public void OnClickedCoinCharge()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release ||
			NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review)
		{
			return;
		}

		// Adds 100000 coins tagged with the test log code and saves at once.
		UserData.Inst.AddCoin(100000, Const.LogCoin.GetTestCode);
		UserData.Inst.Save();
	}
}
