using System.Linq;
using UnityEngine;
using Xunit;

public class LoginTests
{
    [Fact]
    public void FirstStartJoinsAndPlayBringsTheLobby()
    {
        TestGame.Start();

        Assert.True(StageManager.Inst.loginStage.m_goPlay.gameObject.activeSelf);
        Assert.True(ProtocolManager.Inst.isLogin);
        Assert.Equal(UserData.Inst.guestUniqueID, Host.server.FindMember(UserData.Inst.guestUniqueID).AndroidId);

        Host.Run("call LoginStage.OnClickedPlay");
        Host.Wait(1);

        Assert.Equal(StageManager.StageType.Lobby, StageManager.Inst.currStage);
        Assert.Contains("page: Chapter", Host.Show());
        Assert.Contains("hearts: 5", Host.Show());
        Assert.Contains("Coin/m_goCoinText: 300", Host.Show());
    }
}
