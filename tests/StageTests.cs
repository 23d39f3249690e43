/*
 * Plays stages through touch commands and checks the game rules. It covers winning and recording a
 * stage, destroying a box at zero hit points, ending a turn when every ball is back, losing when a
 * box reaches the last row, and pausing with the back key. StartStage seeds the random generator
 * before entering a stage so its board repeats. PlayToEnd, Target and Ended play a whole stage by
 * aiming at a box each turn.
 */
using UnityEngine;
using Xunit;

public class StageTests
{
    // Plays by touches: each turn aims at the lowest box still standing, until the stage ends.
    static void PlayToEnd(int maxTurns = 60)
    {
        for (int turn = 0; turn < maxTurns; turn++)
        {
            // Each turn waits up to 300 steps of 0.1 s, 30 s in all, for the stage to take a shot
            // or end.
            for (int i = 0; i < 300 && GameStage.Inst.status != GameStage.Status.WaitInput && !Ended(); i++) Host.Wait(0.1f);
            if (Ended()) return;
            Vector2 target = Target();
            Host.Run($"touch down {target.x} {target.y}");
            Host.Run($"touch up {target.x} {target.y}");
        }
    }

    static bool Ended()
    {
        return GameStage.Inst.status == GameStage.Status.GameEndWin || GameStage.Inst.status == GameStage.Status.GameEndLose;
    }

    static Vector2 Target()
    {
        BlockList blocks = GameStage.Inst.BlockList;
        // Rows are scanned from the highest y index down and each row from left to right, so the
        // first box found with hit points is the target.
        for (int y = GameStage.BBTAN_BLOCK_COUNT_Y - 1; y >= 0; y--)
            for (int x = 0; x < GameStage.BBTAN_BLOCK_COUNT_X; x++)
                if (blocks.list[y, x].block is BlockBox box && box.hp > 0)
                    return new Vector2(BlockList.GetBlockPos(x, y).x, 1720 + BlockList.GetBlockPos(x, y).y);
        return new Vector2(540, 1200);
    }

    static void StartStage(int stageNum)
    {
        TestGame.Start();
        // Seeded before the stage is entered, so the stage number fixes its board.
        Random.generator = new System.Random(stageNum);
        Host.Run("call LoginStage.OnClickedPlay");
        Host.Run("call LobbyStage.DoPlayStage " + stageNum);
        Host.Wait(5);
    }

    [Fact]
    public void StagePlayedByTouchesIsWonAndRecorded()
    {
        StartStage(2);

        PlayToEnd();
        Host.Wait(3);

        Assert.Equal(GameStage.Status.GameEndWin, GameStage.Inst.status);
        Assert.True(PopupManager.Inst.IsActivePopup(PopupManager.PopupType.GameSuccess));
        StageData data = UserData.Inst.GetStageData(2);
        Assert.True(data.gamePoint > 0);
        // The stars must match what the stage table gives for the recorded game point.
        Assert.Equal(CSVManager.Inst.stageTable[2].GetGameStarCount(data.gamePoint), data.starCount);
        Assert.True(data.starCount > 0);
        Assert.Equal(2, UserData.Inst.clearStageNum);
        // A win pays coins on top of the 300 a new player starts with.
        Assert.True(UserData.Inst.coin > 300);

        Host.Run("call GameSuccessPopup.OnClickedLobby");
        Host.Wait(2);
        Assert.Equal(StageManager.StageType.Lobby, StageManager.Inst.currStage);
        Assert.Equal(Const.StageInfoStatus.Clear, UserData.Inst.GetStageStatus(2));
    }

    static BlockBox FirstBox()
    {
        foreach (BlockInfo info in GameStage.Inst.BlockList.list)
            if (info.block is BlockBox box && box.hp > 0) return box;
        return null;
    }

    static void Shoot(float x, float y)
    {
        Host.Run($"touch down {x} {y}");
        Host.Run($"touch up {x} {y}");
    }

    [Fact]
    public void BoxIsDestroyedAtZeroAndScores()
    {
        StartStage(3);
        BlockBox box = FirstBox();
        // Two hit points, so exactly two Damage(1) calls bring the box to zero.
        box.SetHp(2, 2);
        int destroyed = GameStage.Inst.boxDestroyCount;

        box.Damage(1);
        // At one hit point the box is still in play; only at zero is it used and counted as
        // destroyed.
        Assert.False(box.IsUsed());
        box.Damage(1);

        Assert.True(box.IsUsed());
        Assert.Equal(destroyed + 1, GameStage.Inst.boxDestroyCount);
        Assert.DoesNotContain(GameStage.Inst.BlockList.GetBlockBoxEnableList(0, 6, 0, 8), info => info.block == box);
    }

    [Fact]
    public void TurnEndsWhenTheLastBallIsBackAndANewRowComesIn()
    {
        StartStage(4);
        int turn = GameStage.Inst.gameTurn;
        int line = GameStage.Inst.gameStrategy.blockMapLineIdx;

        Shoot(300, 1600);
        // After 0.6 s the balls are still flying and the stage waits for them to return.
        Host.Wait(0.6f);
        Assert.Equal(GameStage.Status.WaitBallEnd, GameStage.Inst.status);
        Assert.True(GameStage.Inst.userBall.GetEnableBallCount() > 0);

        for (int i = 0; i < 200 && GameStage.Inst.status != GameStage.Status.WaitInput; i++) Host.Wait(0.1f);
        Assert.Equal(0, GameStage.Inst.userBall.GetEnableBallCount());
        Assert.Equal(turn + 1, GameStage.Inst.gameTurn);
        // One turn moves the block map on by one line.
        Assert.Equal(line + 1, GameStage.Inst.gameStrategy.blockMapLineIdx);

        // Sets the ball time scale in the shared system values to 0.5; the loop below allows 400
        // steps instead of 200.
        CSVManager.Inst.systemValue[(int)CSVSystemValue.Key.BallTimeScale] = 0.5f;
        Shoot(300, 1600);
        for (int i = 0; i < 400 && GameStage.Inst.status != GameStage.Status.WaitInput; i++) Host.Wait(0.1f);
        Assert.Equal(turn + 2, GameStage.Inst.gameTurn);
    }

    [Fact]
    public void BoxReachingTheLastRowLosesTheStageAndTakesAHeart()
    {
        StartStage(5);
        Shoot(540, 1600);
        for (int i = 0; i < 200 && GameStage.Inst.status != GameStage.Status.WaitInput; i++) Host.Wait(0.1f);
        // Places a box with 999 hit points at x 0, row 7; on row 7 the stage is not yet lost.
        GameStage.Inst.BlockList.ChangeBlock(0, 7, CSVManager.Inst.blockInfo[1], 999, 999, false);
        Assert.False(GameStage.Inst.BlockList.IsGameOver());

        Shoot(1000, 1600);
        // The next turn's new row pushes that box onto the last row, which ends the stage as lost.
        for (int i = 0; i < 200 && !Ended(); i++) Host.Wait(0.1f);
        Host.Wait(2);

        Assert.True(GameStage.Inst.BlockList.IsGameOver());
        Assert.Equal(GameStage.Status.GameEndLose, GameStage.Inst.status);
        Assert.True(PopupManager.Inst.IsActivePopup(PopupManager.PopupType.GameFail));
        // Losing takes one of the five starting hearts.
        Assert.Equal(4, UserData.Inst.GetHeartCount());
    }

    [Fact]
    public void DragReleasedBelowTheLauncherShootsNothingAndBackKeyPauses()
    {
        StartStage(6);
        // A release at y 100 is below the launcher, so no shot starts and the stage keeps waiting
        // for input.
        Shoot(540, 100);
        Assert.Equal(GameStage.Status.WaitInput, GameStage.Inst.status);

        Host.Run("key escape");
        Assert.True(PopupManager.Inst.IsActivePopup(PopupManager.PopupType.GamePause));
        // The pause stops game time; the second escape closes the pause popup and leaves the
        // player in the stage.
        Assert.Equal(0, Time.timeScale);
        Host.Run("key escape");
        Assert.False(PopupManager.Inst.IsActivePopup(PopupManager.PopupType.GamePause));
        Assert.Equal(StageManager.StageType.Game, StageManager.Inst.currStage);
    }
}
