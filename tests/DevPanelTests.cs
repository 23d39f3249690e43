/*
 * Checks the developer panel reached from the challenge page. On the local test server its buttons
 * change the cleared stages, coins, hearts and time scale. On the release server they change
 * nothing and the stage dev page stays closed. The dev page also lists stages over several pages
 * and starts the stage that is clicked.
 */
using UnityEngine;
using Xunit;

public class DevPanelTests
{
    static void Press(string button)
    {
        Host.Run("call _TestClearStageNum." + button);
    }

    [Fact]
    public void PanelChangesThePlayerOnTheTestServerOnlyAndListsTheStages()
    {
        TestGame.Start();
        Host.Run("call LoginStage.OnClickedPlay");
        Host.Wait(1);
        Host.Run("call LobbyStage.SetPage Challenge");
        Host.Run("call PageChallenge.OnClickedTest");

        Press("OnClickedClearStageNumPlus10");
        Press("OnClickedClearStageNumMinus");
        Press("OnClickedCoinCharge");
        Press("OnClickedHeartCharge");
        Press("OnClickedTimeScaleAdd");
        // The expected 9 is ten added, then one taken away.
        Assert.Equal(9, UserData.Inst.clearStageNum);
        Assert.Equal(100300, UserData.Inst.coin);
        Assert.Equal(10, UserData.Inst.GetHeartCount());
        Assert.Equal(2, Time.timeScale);
        Press("OnClickedTimeScaleOne");
        Assert.Contains("ClearStageNum : 9", Host.Show());

        NetworkManager.Inst.ServerType = NetworkManager.GameServerType.Release;
        Press("OnClickedClearStageNumPlus10");
        Press("OnClickedCoinCharge");
        Press("OnClickedHeartCharge");
        Press("OnClickedTimeScaleAdd");
        Press("OnClickedPageChapterDev");
        Assert.Equal(9, UserData.Inst.clearStageNum);
        Assert.Equal(100300, UserData.Inst.coin);
        Assert.Equal(10, UserData.Inst.GetHeartCount());
        Assert.Equal(1, Time.timeScale);
        Assert.False(Const.Inst.showPageSelectDev);

        NetworkManager.Inst.ServerType = NetworkManager.GameServerType.LocalTestServer;
        Press("OnClickedPageChapterDev");
        try
        {
            Host.Wait(1);
            Assert.Contains("StageButton: 1 [m_goSelected]", Host.Show());
            // With stage index 5 turned into a challenge, paging forward and back no longer shows
            // button 11. Set back to normal, the next page shows it again.
            CSVManager.Inst.stageTable[5].type = (int)Const.StageType.Challenge;
            Host.Run("call PageChapterDev.DoNextPage");
            Host.Run("call PageChapterDev.DoPrePage");
            Assert.DoesNotContain("StageButton: 11", Host.Show());
            CSVManager.Inst.stageTable[5].type = (int)Const.StageType.Normal;
            Host.Run("call PageChapterDev.DoNextPage");
            Assert.Contains("StageButton: 11", Host.Show());
            Host.Run("call StageButton[2].OnClicked");
            // The second page starts at stage 11, so button index 2 opens stage 13.
            Assert.Equal(13, GameStage.Inst.stageNum);
        }
        finally
        {
            // Const.Inst is shared by later tests, so the dev page flag is cleared even when an
            // assert fails.
            Const.Inst.showPageSelectDev = false;
        }
    }
}
