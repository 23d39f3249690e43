using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LocalizationTests
{
    [Fact]
    public void EnglishTableGivesTheLobbyText()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "bbtan-tests", Path.GetRandomFileName());

        ExLocalization loc = ExLocalization.Instance;

        Assert.Equal(ExLocalization.Language.English, loc.CurrentLanguage);
        Assert.Equal("Quit the game?", loc.GetString(((int)Const.NoticeMencType.LobbyBack).ToString()));
        Assert.Equal("You got 50 coins!", string.Format(loc.GetString("82"), 50));
    }
}
