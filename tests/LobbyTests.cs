/*
 * Drives the lobby through Host commands and checks the effects on UserData, PopupManager and
 * StageManager. It covers four things: a stage needs a heart, the bonus box and the gacha take
 * coins, a paid store purchase adds no coins, and a coin ad pays only after it is shown. Each test
 * starts a new game through StartLobby, so only static state such as Advertisement.fail carries
 * over between tests.
 */
using Prime31;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class LobbyTests
{
    static void StartLobby()
    {
        TestGame.Start();
        // The flag is static and CoinAdGivesItsCoinsOnceAndAFailedAdNothing sets it to true, so it
        // is reset before each lobby test.
        Advertisement.fail = false;
        Host.Run("call LoginStage.OnClickedPlay");
        Host.Wait(1);
    }

    static bool IsOpen(PopupManager.PopupType type) { return PopupManager.Inst.IsActivePopup(type); }

    [Fact]
    public void StageChosenFromTheMapStartsWithAHeartElseHeartCharge()
    {
        StartLobby();
        Host.Run("call StageInfo.OnClicked");
        Assert.True(IsOpen(PopupManager.PopupType.StageInfo));

        // A new player starts with five hearts, as LoginTests reads on the lobby screen, so five
        // uses leave none and Play must open HeartCharge instead of the stage.
        for (int i = 0; i < 5; i++) UserData.Inst.UseHeart();
        Host.Run("call StageInfoPopup.OnClickedPlay");
        Assert.True(IsOpen(PopupManager.PopupType.HeartCharge));
        Assert.Equal(StageManager.StageType.Lobby, StageManager.Inst.currStage);

        // One heart is enough for the same button to enter stage 1.
        UserData.Inst.AddHeart(1, Const.LogHeart.GetTestCode);
        Host.Run("call StageInfoPopup.OnClickedPlay");
        Assert.Equal(StageManager.StageType.Game, StageManager.Inst.currStage);
        Assert.Equal(1, GameStage.Inst.stageNum);
    }

    [Fact]
    public void BonusBoxOpenedWithCoinsIsPaidAndRecordedOnce()
    {
        StartLobby();
        UserData.Inst.TestChangeClearStageNum(10);
        // Fifty coins are short of the box's price, so a notice opens instead and No closes it.
        UserData.Inst.ResetCoin(50, Const.LogCoin.GetTestCode);
        Host.Run("call BonusStage.OnClicked");
        Host.Run("call BonusStageRewardPopup.OnClickedUseCoin");
        Assert.True(IsOpen(PopupManager.PopupType.Notice));
        Host.Run("call Notice.OnClickedNo");

        UserData.Inst.ResetCoin(1000, Const.LogCoin.GetTestCode);
        int hearts = UserData.Inst.GetHeartCount();
        Host.Run("call BonusStage.OnClicked");
        Host.Run("call BonusStageRewardPopup.OnClickedUseCoin");
        Host.Wait(3);

        Assert.Equal(Const.BonusStageStatus.Rewarded, UserData.Inst.GetBonusStageStatus(1, 0));
        bool coins = UserData.Inst.coin == 1000;
        // The box pays one of three rewards, told apart by the coin total. At 1000 coins, the
        // coins paid came back as coins. At 900 coins, with 100 paid, it gave either two hearts or
        // a second character.
        bool moreHearts = UserData.Inst.coin == 900 && UserData.Inst.GetHeartCount() == hearts + 2;
        bool character = UserData.Inst.coin == 900 && UserData.Inst.inven.charData.Count == 2;
        Assert.True(coins || moreHearts || character);
        Host.Run("call BonusStageRewardPopup.OnClickedClose");
        // The box at (1, 0) is now Rewarded, so clicking it again no longer opens the reward
        // popup.
        Host.Run("call BonusStage.OnClicked");
        Assert.False(IsOpen(PopupManager.PopupType.BonusStageReward));
    }

    [Fact]
    public void GachaDrawAddsACharacterWhichIsThenEquipped()
    {
        StartLobby();
        UserData.Inst.ResetCoin(500, Const.LogCoin.GetTestCode);
        Host.Run("call LobbyStage.SetPage Shop");
        Host.Run("call PageShop.OnClickedPurchaseChar");
        Host.Wait(1);
        Host.Run("call CharGachaPopup.OnClickedDoGacha");

        // One draw spends exactly the 500 coins given, and the inventory grows from the basic
        // character to two.
        Assert.Equal(0, UserData.Inst.coin);
        Assert.Equal(2, UserData.Inst.inven.charData.Count);
        Assert.True(UserData.Inst.userStuff.newPageChar);
        int charId = UserData.Inst.inven.charData[1].charId;

        Host.Run("call CharGachaPopup.OnClickedPageChar");
        Host.Wait(1);
        Assert.False(UserData.Inst.userStuff.newPageChar);
        // The page's handler is called directly to select the drawn character by its id before
        // equipping.
        StageManager.Inst.lobbyStage.GetComponentsInChildren<PageChar>()[0].OnClickedInvenChar(true, charId);
        Host.Run("call PageChar.OnClickedEquip");
        Assert.Equal(charId, UserData.Inst.charId);
        Assert.Equal(Const.InvenCharStatus.Equipped, UserData.Inst.inven.GetInvenCharStatus(charId));
        // Equipping the drawn character leaves the basic one owned but no longer equipped.
        Assert.Equal(Const.InvenCharStatus.Purchased, UserData.Inst.inven.GetInvenCharStatus(Const.BasicCharacterKey));
    }

    [Fact]
    public void InAppPurchaseIsNeverGranted()
    {
        StartLobby();
        UserData.Inst.userStuff.showFacebookLinkWarningPopup = true;
        int coin = UserData.Inst.coin;

        Host.Run("call ShopItem.OnClicked");
        Host.Wait(1);
        Assert.Contains("The purchase was not completed.", Host.Show());
        Host.Run("call Notice.OnClickedOk");

        // Even with the next purchase paid, the coin total stays as it was and a notice opens.
        GoogleIAB.PayNextPurchaseForTest();
        Host.Run("call ShopItem.OnClicked");
        Host.Wait(2);
        Assert.Equal(coin, UserData.Inst.coin);
        Assert.True(IsOpen(PopupManager.PopupType.Notice));
    }

    [Fact]
    public void CoinAdGivesItsCoinsOnceAndAFailedAdNothing()
    {
        StartLobby();
        PageChapter page = StageManager.Inst.lobbyStage.GetComponentsInChildren<PageChapter>()[0];
        int coin = UserData.Inst.coin;

        Advertisement.fail = true;
        Host.Run("call PageChapter.OnClickedShowAd");
        // A failed ad leaves the coins unchanged and shows a notice.
        Assert.Equal(coin, UserData.Inst.coin);
        Assert.Contains("The ad could not be shown.", Host.Show());
        Host.Run("call Notice.OnClickedOk");

        Advertisement.fail = false;
        Assert.True(page.m_showAd.activeSelf);
        Host.Run("call PageChapter.OnClickedShowAd");
        // A shown ad adds 30 coins and hides the ad button, which is how the ad is offered only
        // once.
        Assert.Equal(coin + 30, UserData.Inst.coin);
        Assert.False(page.m_showAd.activeSelf);
    }
}
