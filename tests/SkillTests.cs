/*
 * Tests skills from purchase to use in a stage: buying and levelling on the skill page, then the
 * effects of Shrink, TimeTraveller and GuardBlock on the board. The helpers start the lobby with a
 * set progress and coin total, put a skill in slot 0 without the shop, and start a stage with a
 * seeded random generator. Board reads the stage as a grid of box hit points.
 */
using UnityEngine;
using Xunit;

public class SkillTests
{
    static void StartLobby(int clearStageNum, int coin)
    {
        TestGame.Start();
        Host.Run("call LoginStage.OnClickedPlay");
        Host.Wait(1);
        UserData.Inst.TestChangeClearStageNum(clearStageNum);
        UserData.Inst.ResetCoin(coin, Const.LogCoin.GetTestCode);
    }

    static void Equip(Const.SkillType type)
    {
        UserData.Inst.inven.AddSkill((int)type);
        UserData.Inst.SetSkillSlot(0, UserData.Inst.inven.GetSkillData((int)type).csv);
    }

    static void PlayStage(int stageNum)
    {
        // Seeding with the stage number gives each stage the same board on every run, which the
        // board comparisons rely on.
        Random.generator = new System.Random(stageNum);
        Host.Run("call LobbyStage.DoPlayStage " + stageNum);
        // Waits up to 100 steps of 0.1 s, 10 s in all, for the stage to accept a shot.
        for (int i = 0; i < 100 && GameStage.Inst.status != GameStage.Status.WaitInput; i++) Host.Wait(0.1f);
    }

    static int[,] Board()
    {
        var board = new int[GameStage.BBTAN_BLOCK_COUNT_Y, GameStage.BBTAN_BLOCK_COUNT_X];
        for (int y = 0; y < board.GetLength(0); y++)
            for (int x = 0; x < board.GetLength(1); x++)
                board[y, x] = GameStage.Inst.BlockList.list[y, x].block is BlockBox box ? box.hp : 0;
        return board;
    }

    [Fact]
    public void SkillIsBoughtLevelledEquippedAndShownInTheStageSlot()
    {
        StartLobby(10, 0);
        int price1 = CSVManager.Inst.GetSkillInfo((int)Const.SkillType.Shrink, 1).price;
        int price2 = CSVManager.Inst.GetSkillInfo((int)Const.SkillType.Shrink, 2).price;
        // This is ten coins over the level 1 price. The first purchase leaves 10, so the second
        // purchase, for level 2, opens a notice and the level stays at 1.
        UserData.Inst.ResetCoin(price1 + 10, Const.LogCoin.GetTestCode);
        Host.Run("call LobbyStage.SetPage Skill");
        PageSkill page = StageManager.Inst.lobbyStage.GetComponentsInChildren<PageSkill>()[0];

        page.OnClickedInvenSkill(Const.SkillType.Shrink);
        Host.Run("call PageSkill.OnClickedPurchase");
        Assert.Equal(1, UserData.Inst.inven.GetSkillData((int)Const.SkillType.Shrink).level);
        Assert.Equal(10, UserData.Inst.coin);

        Host.Run("call PageSkill.OnClickedPurchase");
        Assert.True(PopupManager.Inst.IsActivePopup(PopupManager.PopupType.Notice));
        Assert.Equal(1, UserData.Inst.inven.GetSkillData((int)Const.SkillType.Shrink).level);
        Host.Run("call Notice.OnClickedOk");

        UserData.Inst.ResetCoin(1000, Const.LogCoin.GetTestCode);
        Host.Run("call PageSkill.OnClickedPurchase");
        Assert.Equal(1000 - price2, UserData.Inst.coin);
        Host.Run("call PageSkill.OnClickedEquip");
        Assert.Equal(Const.SkillType.Shrink, (Const.SkillType)UserData.Inst.GetSkillSlot(0).skillType);
        Host.Run("call PageSkill.OnClickedUnequip");
        Assert.Null(UserData.Inst.GetSkillSlot(0));
        Host.Run("call PageSkill.OnClickedEquip");

        // The level 2 skill equipped in the lobby is what slot 0's button carries in the stage.
        PlayStage(11);
        CSVSkillInfo slot = GameStage.Inst.m_goSkillButton[0].csv;
        Assert.Equal((int)Const.SkillType.Shrink, slot.skillType);
        Assert.Equal(2, slot.level);
    }

    [Fact]
    public void ShrinkCutsEveryBoxOnceAStage()
    {
        StartLobby(10, 0);
        Equip(Const.SkillType.Shrink);
        PlayStage(12);
        int[,] before = Board();
        int percent = UserData.Inst.GetSkillSlot(0).param[0].Data;

        Host.Run("call SkillButton[0].OnClicked");
        Host.Wait(2);
        int[,] after = Board();
        for (int y = 0; y < before.GetLength(0); y++)
            for (int x = 0; x < before.GetLength(1); x++)
                if (before[y, x] > 0) Assert.Equal(System.Math.Max(0, before[y, x] - Mathf.CeilToInt(before[y, x] * percent / 100f)), after[y, x]);

        Assert.True(GameStage.Inst.m_goSkillButton[0].isUsed);
        Host.Run("call SkillButton[0].OnClicked");
        Host.Wait(2);
        // A second use in the same stage leaves the board unchanged.
        Assert.Equal(after, Board());
    }

    [Fact]
    public void TimeTravellerUndoesTheLastTurnButNotTheFirst()
    {
        StartLobby(20, 0);
        Equip(Const.SkillType.TimeTraveller);
        PlayStage(13);
        // On the first turn there is no earlier turn to undo, so the skill is not usable.
        Assert.False(GameStage.Inst.CanUseSkill(0));

        int[,] firstTurn = Board();
        Host.Run("touch down 540 1600");
        Host.Run("touch up 540 1600");
        // Waits up to 200 steps, 20 s, for the balls to return and the second turn to begin.
        for (int i = 0; i < 200 && (GameStage.Inst.status != GameStage.Status.WaitInput || GameStage.Inst.gameTurn < 2); i++) Host.Wait(0.1f);
        Assert.NotEqual(firstTurn, Board());

        Host.Run("call SkillButton[0].OnClicked");
        Host.Wait(2);
        Assert.Equal(1, GameStage.Inst.gameTurn);
        // The skill restores both the turn number and the board of turn 1.
        Assert.Equal(firstTurn, Board());
    }

    [Fact]
    public void GuardRowLetsTheBallsUpToTheBoxAbove()
    {
        StartLobby(10, 0);
        Equip(Const.SkillType.GuardBlock);
        PlayStage(10);
        Host.Run("call SkillButton[0].OnClicked");
        Host.Wait(2);
        Assert.True(Board()[8, 3] > 0);
        // The top box in column 4 has fewer hit points than there are balls, so one volley can
        // break it if the balls get past the guard row.
        Assert.InRange(Board()[0, 4], 1, GameStage.Inst.GetInitBallCount() - 1);

        Vector3 box = BlockList.GetBlockPos(4, 0);
        // A block position becomes a touch point by adding 1720 to y, as StageTests.Target also
        // does.
        Host.Run($"touch down {box.x} {1720 + box.y}");
        Host.Run($"touch up {box.x} {1720 + box.y}");
        for (int i = 0; i < 200 && (GameStage.Inst.status != GameStage.Status.WaitInput || GameStage.Inst.gameTurn < 2); i++) Host.Wait(0.1f);
        // After the turn a new row pushes the boxes down one, so the aimed box would sit at row 1;
        // 0 there means it was broken.
        Assert.Equal(0, Board()[1, 4]);
    }
}
