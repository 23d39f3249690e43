/*
 * Tests data kept on the server in three cases: a linked player's data restored on a fresh device,
 * rewards granted on the server, and a save refused after another device has written.
 * TestGame.Start reuses Host.server, so data written before a restart is still on the server
 * afterwards. A start without a folder begins like a new device with 300 coins.
 */
using System.Text.RegularExpressions;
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
        // Saved locally and then to the server, before the next start drops the local folder.
        UserData.Inst.Save();
        UserData.Inst.SaveToServer(true);
        Host.Wait(1);
        // The star count follows from the game point set above, so it is read here to compare
        // after the restore.
        int stars = UserData.Inst.GetStageData(2).starCount;

        TestGame.Start();
        Assert.Equal(300, UserData.Inst.coin);
        Host.Run("call LoginStage.OnClickedFacebook");
        Host.Wait(3);

        Assert.Equal(777, UserData.Inst.coin);
        // Seven is the starting five plus the two hearts added.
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
        // Cleared because FB.account is static and other tests set it, so this player stays a
        // guest.
        FB.account = null;
        string folder = TestGame.NewFolder();
        // All three starts use the same folder, so they act as one device with its saved data.
        TestGame.Start(folder);
        Host.server.GiveReward(UserData.Inst.memberNo, (int)Const.ItemCategory.Coin, 0, 150);
        Host.server.GiveReward(UserData.Inst.memberNo, (int)Const.ItemCategory.Character, 2, 1);

        TestGame.Start(folder);
        Host.Run("call LoginStage.OnClickedPlay");
        Host.Wait(1);
        // The 300 starting coins plus the 150 reward.
        Assert.Equal(450, UserData.Inst.coin);
        Assert.Equal(Const.InvenCharStatus.Purchased, UserData.Inst.inven.GetInvenCharStatus(2));
        Assert.Contains("You got 150 coins!", Host.Show());
        Host.Run("call Notice.OnClickedOk");
        Host.Wait(1);
        // The rewards show one notice at a time; the character's notice appears only after the
        // coin notice is closed.
        Assert.Contains("Spoon joined you!", Host.Show());
        UserData.Inst.Save();

        TestGame.Start(folder);
        // A start on the same folder after the save still shows 450 coins, with no second 150
        // added.
        Assert.Equal(450, UserData.Inst.coin);
    }

    // Another device's request, sent through the game's own Post.
    static string OtherDevice(string php, string fields)
    {
        // Fields are split on '&' and '=' without decoding, so values passed here must contain
        // neither.
        var post = new Post(php + ".php");
        foreach (string field in fields.Split('&')) post.AddField(field.Split('=')[0], field.Split('=')[1]);
        post.PackingField(true, false);
        return post.Send(NetworkManager.Inst.ServerURL, false).text;
    }

    [Fact]
    public void SaveRefusedForAnotherDevicesNewerDataRestartsWithIt()
    {
        FB.account = new FacebookAccount { id = "4004", name = "Dan" };
        TestGame.Start();
        Host.Run("call LoginStage.OnClickedFacebook");
        Host.Wait(3);
        // The other device sends this device's own timestamp with its requests.
        string ts = "&ts=" + UserData.Inst.timestamp;
        string login = OtherDevice("login", "versionNum=1&androidId=device-b&facebookId=4004" + ts);
        // The userkey taken from the other device's login answer lets its save through, which
        // writes challenge record 9 to the server.
        OtherDevice("save_userdata_all", "challenge=1&c_record=9&c_charId=1&userkey=" + Regex.Match(login, "<userkey>(.*)</userkey>").Groups[1].Value + ts);

        UserData.Inst.ResetCoin(100, Const.LogCoin.GetTestCode);
        // This device's save is refused because the server now holds the other device's data.
        UserData.Inst.SaveToServer(true);
        Host.Wait(1);
        Assert.Contains("Your game data differs from the server's. The game starts again.", Host.Show());
        Host.Run("call Notice.OnClickedOk");
        Host.Wait(3);
        Assert.Contains("Your game data has been restored from the server.", Host.Show());
        Assert.Equal(9, UserData.Inst.challenge.record);
    }
}
