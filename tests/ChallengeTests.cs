/*
 * Plays the challenge mode through Host commands. Each test starts the game, sets ten cleared
 * stages, enters the challenge and loses on purpose. It then checks one way out of the continue
 * popup: giving up, continuing by the ad, or pressing the back key. Random is given a fixed seed
 * and ads are set to succeed.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ChallengeTests
{
    static void StartChallenge()
    {
        TestGame.Start();
        Advertisement.fail = false;
        // With a fixed seed, Random gives the same sequence on every run, so the turns the tests
        // count play out the same way.
        Random.generator = new System.Random(9999);
        Host.Run("call LoginStage.OnClickedPlay");
        Host.Wait(1);
        UserData.Inst.TestChangeClearStageNum(10);
        Host.Run("call LobbyStage.SetPage Challenge");
        Host.Run("call PageChallenge.OnClickedPlay");
        Host.Run("call ChallengeNoticePopup.OnClickedOk");
        WaitInput();
    }

    static void WaitInput()
    {
        // Polls in 0.1-second waits, at most 300 times (30 seconds), until the stage waits for a
        // shot or the game is lost. On timeout it returns without failing, and the asserts that
        // follow report the problem.
        for (int i = 0; i < 300 && GameStage.Inst.status != GameStage.Status.WaitInput && GameStage.Inst.status != GameStage.Status.GameEndLose; i++) Host.Wait(0.1f);
    }

    static void ShootUp()
    {
        // A press and release at one point, horizontally centred on the 1080-pixel-wide screen.
        Host.Run("touch down 540 1600");
        Host.Run("touch up 540 1600");
        WaitInput();
    }

    // A box too strong to break, one row above the last: the next turn ends the game.
    static void Lose()
    {
        GameStage.Inst.BlockList.ChangeBlock(0, 7, CSVManager.Inst.blockInfo[1], 9999, 9999, false);
        ShootUp();
        Host.Wait(2);
    }

    static ChallengeGameEndPopup EndPopup()
    {
        return (ChallengeGameEndPopup)PopupManager.Inst.GetPopup(PopupManager.PopupType.ChallengeGameEnd);
    }

    [Fact]
    public void ChallengePlayedToItsEndKeepsTheRecordAndTheCoins()
    {
        StartChallenge();
        ShootUp();
        ShootUp();
        // Two shots end at turn 3, so the game begins at turn 1 and each shot adds one.
        Assert.Equal(3, GameStage.Inst.gameTurn);
        int coin = UserData.Inst.coin;

        Lose();
        int turn = GameStage.Inst.gameTurn;
        Assert.True(PopupManager.Inst.IsActivePopup(PopupManager.PopupType.ChallengeContinue));
        Host.Run("call ChallengeContinuePopup.OnClickedGiveUp");

        Assert.True(EndPopup().m_goTurnBest.activeSelf);
        Assert.Equal(turn.ToString(), EndPopup().m_goTurn.text);
        // The coin reward is half the turns, rounded up. For example, turn 5 gives CeilToInt(2.5)
        // = 3 coins.
        int reward = Mathf.CeilToInt(turn * 0.5f);
        Assert.Equal(reward.ToString(), EndPopup().m_goCoin.text);
        Assert.Equal(turn, UserData.Inst.challenge.record);
        Assert.Equal(coin + reward, UserData.Inst.coin);

        Host.Run("call ChallengeGameEndPopup.OnClickedLobby");
        Host.Wait(2);
        Assert.Contains("m_goStageRecord: " + turn, Host.Show());
    }

    [Fact]
    public void ContinueByTheAdClearsTheLowRowsOnceAndKeepsTheNewBest()
    {
        StartChallenge();
        Lose();
        int firstRecord = UserData.Inst.challenge.record;
        Host.Run("call ChallengeContinuePopup.OnClickedContinue");

        Assert.Equal(GameStage.Status.WaitInput, GameStage.Inst.status);
        // After the continue, every cell from row 6 to the last row must be empty.
        for (int y = 6; y < GameStage.BBTAN_BLOCK_COUNT_Y; y++)
            for (int x = 0; x < GameStage.BBTAN_BLOCK_COUNT_X; x++)
                Assert.Null(GameStage.Inst.BlockList.list[y, x].block);

        // A second loss does not offer the continue popup again. The extra turns played raise the
        // record above the first one.
        Lose();
        Assert.False(PopupManager.Inst.IsActivePopup(PopupManager.PopupType.ChallengeContinue));
        Assert.True(UserData.Inst.challenge.record > firstRecord);
        Assert.True(EndPopup().m_goTurnBest.activeSelf);
    }

    [Fact]
    public void BackKeyOnTheContinuePopupGivesUpWithoutTheAd()
    {
        StartChallenge();
        Lose();
        // The back key on the continue popup takes the give-up path and opens the end popup.
        Host.Run("key escape");

        Assert.False(PopupManager.Inst.IsActivePopup(PopupManager.PopupType.ChallengeContinue));
        Assert.NotNull(EndPopup());
    }
}
