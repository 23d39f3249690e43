/*
 * Tests the Facebook link and the features built on it. Each player runs in its own data folder,
 * as on a separate device. The login result is set through FB.account, where null stands for a
 * cancelled login. Data one player saves to the server becomes the friend data the other player
 * sees. The tests cover the friend stage and challenge rankings, a cancelled login, and an
 * achievement reported only once.
 */
using System.Collections.Generic;
using Facebook.Unity;
using GooglePlayGames;
using Xunit;

public class FacebookTests
{
    static FacebookAccount Account(string id, string name, string friendId, string friendName)
    {
        var account = new FacebookAccount { id = id, name = name };
        account.friends.Add(new KeyValuePair<string, string>(friendId, friendName));
        return account;
    }

    static void LinkAtLogin(string folder, FacebookAccount account)
    {
        // The account is set before the game starts, so the Facebook login button returns it.
        FB.account = account;
        TestGame.Start(folder);
        Host.Run("call LoginStage.OnClickedFacebook");
        Host.Wait(3);
    }

    [Fact]
    public void LinkedFriendsSeeEachOthersStageAndChallengeRecord()
    {
        LinkAtLogin(TestGame.NewFolder(), Account("2002", "Bob", "1001", "Alice"));
        UserData.Inst.TestChangeClearStageNum(7);
        UserData.Inst.SetChallengeRecord(12);
        // SaveToServer followed by a one-second wait lets the upload finish before the second
        // player logs in and reads it.
        UserData.Inst.SaveToServer(true);
        Host.Wait(1);

        LinkAtLogin(TestGame.NewFolder(), Account("1001", "Alice", "2002", "Bob"));
        Assert.Equal("1001", UserData.Inst.facebookUniqueID);
        Assert.Equal(7, UserData.Inst.friend.GetFriend("2002").stageNum);
        Host.Run("call LoginStage.OnClickedPlay");
        Host.Wait(1);
        Assert.Contains("StageInfo: Bob 7", Host.Show());

        UserData.Inst.SetChallengeRecord(5);
        Host.Run("call LobbyStage.SetPage Challenge");
        Host.Wait(1);
        List<FriendChallengeRank> ranking = UserData.Inst.friend.challengeRank;
        // Bob's record of 12 ranks above Alice's 5, so the player comes second.
        Assert.Equal(new[] { "Bob", "Alice" }, ranking.ConvertAll(r => r.name));
        Assert.Equal(2, UserData.Inst.friend.challengeRankNumMyself);
    }

    [Fact]
    public void CancelledFacebookLoginLeavesTheGuest()
    {
        LinkAtLogin(TestGame.NewFolder(), null);
        Assert.False(UserData.Inst.isFacebookId);
        Assert.Equal(StageManager.StageType.Login, StageManager.Inst.currStage);
        Assert.True(StageManager.Inst.loginStage.m_goFacebookLogin.gameObject.activeSelf);
    }

    [Fact]
    public void StageClearAchievementIsCompletedOnceAndTheScoreReported()
    {
        FB.account = null;
        string folder = TestGame.NewFolder();
        TestGame.Start(folder);
        // Clearing the achievement list first means only the reports from this test are counted.
        PlayGamesPlatform.Instance.achievements.Clear();
        UserData.Inst.SetStageClear(1);
        UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.StageClear);
        // The same check is made twice here and once more after the restart. All three must leave
        // a single entry.
        UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.StageClear);
        UserData.Inst.Save();

        // Starting again on the same folder reloads the saved data. A completed achievement must
        // survive this and not be reported again.
        TestGame.Start(folder);
        UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.StageClear);

        Assert.Equal(new[] { "ACHIEVEMENT_STAGE_1" }, PlayGamesPlatform.Instance.achievements);
        // The leaderboard receives 1, matching the one stage cleared.
        Assert.Equal(1, PlayGamesPlatform.Instance.scores["LEADERBOARD_ID_PLACEHOLDER"]);
    }

    static string StageInfoPopupOfStage2(int gamePoint)
    {
        Host.Run("call LoginStage.OnClickedPlay");
        UserData.Inst.TestChangeClearStageNum(2);
        UserData.Inst.UpdateGamePoint(2, gamePoint);
        Host.Run("call StageInfo[1].OnClicked");
        Host.Wait(1);
        return Host.Show();
    }

    [Fact]
    public void StageInfoRanksTheFriendsAndThePlayerByPointsForALinkedPlayerOnly()
    {
        LinkAtLogin(TestGame.NewFolder(), Account("2012", "Bob", "1011", "Alice"));
        UserData.Inst.UpdateGamePoint(2, 1500);
        UserData.Inst.SaveToServer(true);
        Host.Wait(1);

        LinkAtLogin(TestGame.NewFolder(), Account("1011", "Alice", "2012", "Bob"));
        // Bob's 1500 points come first and the player's 900 second, each row with its rank index.
        Assert.Contains("FriendRanking: Bob 1500 [Ranking0]\n  FriendRanking: Alice 900 [Ranking1]\n", StageInfoPopupOfStage2(900));

        // A guest with no linked account must see no friend ranking rows at all.
        LinkAtLogin(TestGame.NewFolder(), null);
        Assert.DoesNotContain("FriendRanking", StageInfoPopupOfStage2(900));
    }
}
