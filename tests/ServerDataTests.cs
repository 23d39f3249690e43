using Facebook.Unity;
using Xunit;

public class ServerDataTests
{
    [Fact]
    public void LinkedPlayersDataIsRestoredOnAFreshDevice()
    {
        FB.account = new FacebookAccount { id = "3003", name = "Carol" };
        TestGame.Start();
        Host.Run("call LoginStage.OnClickedFacebook");
        Host.Wait(3);
        UserData.Inst.TestChangeClearStageNum(10);
        UserData.Inst.UpdateGamePoint(2, 1000);
        UserData.Inst.ResetCoin(777, Const.LogCoin.GetTestCode);
        UserData.Inst.AddHeart(2, Const.LogHeart.GetTestCode);
        UserData.Inst.inven.AddChar(3);
        UserData.Inst.SetChallengeRecord(9);
        UserData.Inst.SetBonusStageRewarded(1, 0);
        UserData.Inst.Save();
        UserData.Inst.SaveToServer(true);
        Host.Wait(1);
        int stars = UserData.Inst.GetStageData(2).starCount;

        TestGame.Start();
        Assert.Equal(300, UserData.Inst.coin);
        Host.Run("call LoginStage.OnClickedFacebook");
        Host.Wait(3);

        Assert.Equal(777, UserData.Inst.coin);
        Assert.Equal(7, UserData.Inst.GetHeartCount());
        Assert.Equal(10, UserData.Inst.clearStageNum);
        Assert.Equal(Const.InvenCharStatus.Purchased, UserData.Inst.inven.GetInvenCharStatus(3));
        Assert.Equal(1000, UserData.Inst.GetStageData(2).gamePoint);
        Assert.Equal(stars, UserData.Inst.GetStageData(2).starCount);
        Assert.Equal(9, UserData.Inst.challenge.record);
        Assert.Equal(Const.BonusStageStatus.Rewarded, UserData.Inst.GetBonusStageStatus(1, 0));
        Assert.Contains("Your game data has been restored from the server.", Host.Show());
    }

    [Fact]
    public void RewardGivenOnTheServerArrivesOnceAtTheNextLogin()
    {
        FB.account = null;
        string folder = TestGame.NewFolder();
        TestGame.Start(folder);
        Host.server.GiveReward(UserData.Inst.memberNo, (int)Const.ItemCategory.Coin, 0, 150);
        Host.server.GiveReward(UserData.Inst.memberNo, (int)Const.ItemCategory.Character, 2, 1);

        TestGame.Start(folder);
        Host.Run("call LoginStage.OnClickedPlay");
        Host.Wait(1);
        Assert.Equal(450, UserData.Inst.coin);
        Assert.Equal(Const.InvenCharStatus.Purchased, UserData.Inst.inven.GetInvenCharStatus(2));
        Assert.Contains("You got 150 coins!", Host.Show());
        Host.Run("call Notice.OnClickedOk");
        Host.Wait(1);
        Assert.Contains("Spoon joined you!", Host.Show());
        UserData.Inst.Save();

        TestGame.Start(folder);
        Assert.Equal(450, UserData.Inst.coin);
    }
}
