/*
 * Checks the text tables that ExLocalization reads: English is the default on a new data folder,
 * and every language has a text for every English key. The assembly attribute turns off parallel
 * runs for all test classes, because the tests share static singletons such as UserData.Inst, Host
 * and ExLocalization.Instance.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LocalizationTests
{
    [Fact]
    public void EnglishTableGivesTheLobbyText()
    {
        // A new random folder holds no saved language, so the default, English, is in use.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "bbtan-tests", Path.GetRandomFileName());

        ExLocalization loc = ExLocalization.Instance;

        Assert.Equal(ExLocalization.Language.English, loc.CurrentLanguage);
        Assert.Equal("Quit the game?", loc.GetString(((int)Const.NoticeMencType.LobbyBack).ToString()));
        Assert.Equal("You got 50 coins!", string.Format(loc.GetString("82"), 50));
    }

    [Fact]
    public void EveryLanguageHasATextForEachEnglishKey()
    {
        Application.persistentDataPath = TestGame.NewFolder();
        ExLocalization loc = ExLocalization.Instance;
        ResourceStringInfo english = new ResourceStringInfo();
        english.Load("StringInfo_Eng");

        // English last: the game's ExLocalization stays for the tests after this one.
        for (ExLocalization.Language language = ExLocalization.Language.Max - 1; language >= ExLocalization.Language.English; --language)
        {
            loc.SetLanguage(language);

            Assert.Equal(language, loc.CurrentLanguage);
            // A lookup that returns the key itself or an empty string counts as a missing text.
            foreach (string key in english.Data.Keys)
                Assert.False(loc.GetString(key) == key || loc.GetString(key) == "", language + " lacks " + key);
            // Differing from English on key 24 shows that SetLanguage really switched tables.
            if (language != ExLocalization.Language.English)
                Assert.NotEqual(english.Data["24"], loc.GetString("24"));
        }
    }
}
