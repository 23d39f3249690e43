/*
 * Shows Unity Ads: an interstitial on its own placement with no result handling, and a rewarded
 * video whose result is mapped to AdResult and handed to the caller's callback. The ad log is
 * written only for a finished video. One instance is created lazily through Inst and then reused.
 */
using UnityEngine;
using UnityEngine.Advertisements;

// 광고 : 보상형 동영상과 전면 광고
public class AdwareManager
{
	public enum AdResult
	{
		RewardOk,
		Skipped,
		Fail,
	}

	public delegate void AdCallback(AdResult ret);

	private const string PlacementReward = "rewardedVideo";
	private const string PlacementInterstitial = "video";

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

	public bool IsAdwareEnable()
	{
		return Advertisement.IsReady(PlacementInterstitial);
	}

	public void InterstitialShow()
	{
		Advertisement.Show(PlacementInterstitial, null);
	}

	// 끝까지 본 광고만 보상 (adType : Const.AdType)
	public void OnClickedShowAd(int adType, AdCallback callback)
	{
		// When the reward placement is not ready, the callback runs at once with Fail and Show is
		// never called, so the caller always hears back.
		if (Advertisement.IsReady(PlacementReward) == false)
		{
			callback(AdResult.Fail);
			return;
		}

		ShowOptions options = new ShowOptions();
		options.resultCallback = (ShowResult result) =>
		{
			if (result == ShowResult.Finished)
			{
				UserData.Inst.ShowAdLog(adType);
				callback(AdResult.RewardOk);
			}
			else
			{
				// Any result other than Finished or Skipped, failure included, reaches the caller
				// as Fail.
				callback(result == ShowResult.Skipped ? AdResult.Skipped : AdResult.Fail);
			}
		};
		Advertisement.Show(PlacementReward, options);
	}
}
