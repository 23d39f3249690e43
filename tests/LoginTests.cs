/*
 * Checks that a first start logs in and registers the guest's device id on the server, and that
 * Play then opens the lobby with five hearts and 300 coins. Also checks that Post encodes request
 * fields so they read back unchanged.
 */
using System.Globalization;
using System.Linq;
using System.Web;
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

    [Fact]
    public void RequestFieldsReadBackAsWrittenWhateverTheTextOrTheDevicesLocale()
    {
        CultureInfo locale = CultureInfo.CurrentCulture;
        // sv-SE writes decimals with a comma, so a value formatted with the current culture would
        // read back as 0,5.
        CultureInfo.CurrentCulture = new CultureInfo("sv-SE");
        var post = new Post("login.php");
        // The '&', '=' and '+' would split or change the query unless AddField encodes them.
        post.AddField("device", "Tab A & B=C+D");
        post.AddField("ts", -1);
        post.AddField("scale", 0.5f);
        // The culture is restored before GetAllParams, so only the AddField calls run under sv-SE.
        CultureInfo.CurrentCulture = locale;

        var fields = HttpUtility.ParseQueryString(post.GetAllParams());
        Assert.Equal("Tab A & B=C+D", fields["device"]);
        Assert.Equal("-1", fields["ts"]);
        Assert.Equal("0.5", fields["scale"]);
    }
}
