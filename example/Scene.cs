// The first scene of the game, built in code as the scene and its prefabs hold it: the managers under their
// names, the three stage roots under StageManager, the walls, the prefabs with the components their users get.
// Only what carries behaviour or a value is set; the engine stand-in fills the other serialized fields with
// blank objects, as empty scene nodes.
using System;
using UnityEngine;

public static class Scene
{
    static GameObject Node(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    static T[] Many<T>(string name, GameObject parent, int count) where T : Component
    {
        var array = new T[count];
        for (int i = 0; i < count; i++) array[i] = Add<T>(name + i, parent);
        return array;
    }

    static GameObject[] Nodes(string name, GameObject parent, int count)
    {
        var array = new GameObject[count];
        for (int i = 0; i < count; i++) array[i] = Node(name + i, parent);
        return array;
    }

    static GameObject Prefab(string name, string path = null)
    {
        return Engine.AddPrefab(Node(name), path);
    }

    static BoxCollider Collider(GameObject go, float width, float height)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, 1);
        return box;
    }

    /// <summary>Builds the scene with the game server of the given type (LocalTestServer by default).</summary>
    public static void Build(NetworkManager.GameServerType serverType = NetworkManager.GameServerType.LocalTestServer)
    {
        Engine.LoadScene(() =>
        {
            Add<SystemManager>("SystemManager");
            Add<UserData>("UserData");
            Add<ProtocolManager>("ProtocolManager");
            Add<NetworkManager>("NetworkManager").ServerType = serverType;
            Add<FadeInOutManager>("FadeInOutManager");
            Add<PopupManager>("PopupManager");
            Add<SoundManager>("SoundManager");
            Add<TapjoyManager>("TapjoyUnity");
            Add<GCMManager>("GCMManager");
            var colors = Add<ColorManager>("ColorManager");
            colors.challengeColor = new ChapterColor { line = new Color(1, 0.3f, 0.3f), lineGlow = new Color(1, 0.6f, 0.6f) };
            colors.m_chapterColor = new[] { new ChapterColor { line = new Color(0.3f, 0.8f, 1), lineGlow = new Color(0.6f, 0.9f, 1) } };
            AtlasManager atlases = Add<AtlasManager>("AtlasManager");
            atlases.gameBgs = Many<UIAtlas>("GameBgAtlas", atlases.gameObject, 3);

            StageManager stages = Add<StageManager>("StageManager");
            stages.m_loginStage = Add<LoginStage>("LoginStage", stages.gameObject);
            stages.m_lobbyStage = BuildLobby(stages.gameObject);
            stages.m_gameStage = BuildGame(stages.gameObject);
            stages.m_lobbyStage.gameObject.SetActive(false);
            stages.m_gameStage.gameObject.SetActive(false);

            BuildPopupPrefabs();
        });
    }

    static LobbyStage BuildLobby(GameObject parent)
    {
        LobbyStage lobby = Add<LobbyStage>("LobbyStage", parent);

        // The five pages side by side in a horizontal scroll view, centred on one.
        PageList pages = Add<PageList>("PageList", lobby.gameObject);
        lobby.m_pageList = pages;
        pages.m_goScrollView = Add<UIScrollView>("ScrollView", pages.gameObject);
        pages.m_goScrollView.gameObject.AddComponent<UIPanel>();
        pages.m_goScrollView.horizontalScrollBar = Add<UIScrollBar>("ScrollBar", pages.gameObject);
        pages.m_parentPage = Node("Pages", pages.m_goScrollView.gameObject);
        pages.m_parentPage.AddComponent<UIGrid>();
        pages.m_goCenterOnChild = pages.m_parentPage.AddComponent<UICenterOnChild>();
        pages.m_prefabPage = new[] { CharPage(), Prefab("PageSkill").AddComponent<PageSkill>().gameObject, ChapterPage(), ShopPage(), ChallengePage() };
        pages.m_prefabPageChapterDev = Prefab("PageChapterDev");
        pages.m_prefabPageChapterDev.AddComponent<PageChapterDev>();

        PageMenu menu = Add<PageMenu>("PageMenu", lobby.gameObject);
        lobby.m_pageMenu = menu;
        menu.m_goButton = Many<PageMenuButton>("PageMenuButton", menu.gameObject, (int)LobbyStage.Page.Max);
        for (int i = 0; i < menu.m_goButton.Length; i++) menu.m_goButton[i].m_page = (LobbyStage.Page)i;
        return lobby;
    }

    static LobbyHeart Hearts(GameObject parent)
    {
        LobbyHeart hearts = Add<LobbyHeart>("LobbyHeart", parent);
        hearts.m_goHearts = Nodes("Heart", hearts.gameObject, 5);
        return hearts;
    }

    static GameObject CharPage()
    {
        GameObject page = Prefab("PageChar");
        PageChar chars = page.AddComponent<PageChar>();
        chars.m_parentInvenChar = Node("InvenChars", page);
        chars.m_parentInvenChar.AddComponent<UIGrid>().maxPerLine = 3;

        GameObject item = Prefab("InvenChar");
        InvenChar inven = item.AddComponent<InvenChar>();
        inven.m_goGrade = Nodes("Grade", item, (int)Const.CharGradeType.Max);
        inven.m_goCollider = Collider(Node("Collider", item), 300, 300);
        chars.m_prefabInvenChar = item;

        chars.m_showInfo = Add<CharInfo>("CharInfo", page);
        chars.m_showInfo.goIcon = Many<UISprite>("Icon", chars.m_showInfo.gameObject, 1);
        chars.m_showInfo.goGrade = Nodes("Grade", chars.m_showInfo.gameObject, 3);
        return page;
    }

    static GameObject ChapterPage()
    {
        GameObject page = Prefab("PageChapter");
        PageChapter chapterPage = page.AddComponent<PageChapter>();
        chapterPage.m_heartUI = Hearts(page);
        Add<Coin>("Coin", page);
        chapterPage.m_goScrollView = Add<UIScrollView>("ScrollView", page);
        chapterPage.m_goScrollView.gameObject.AddComponent<UIPanel>();
        chapterPage.m_parentChapter = Node("Chapters", chapterPage.m_goScrollView.gameObject);
        chapterPage.m_goGrid = chapterPage.m_parentChapter.AddComponent<UIGrid>();
        chapterPage.m_goGrid.cellHeight = 3838;
        chapterPage.m_goGrid.maxPerLine = 1;

        // A chapter: 20 stages up a winding road, a treasure box at stages 10 and 20.
        GameObject chapterPrefab = Prefab("Chapter01");
        Chapter chapter = chapterPrefab.AddComponent<Chapter>();
        for (int i = 0; i < 20; i++) chapter.m_stageListPos.Add(new Vector3(i % 2 == 0 ? -200 : 200, 180 * i + 100, 0));
        chapter.m_stageBonusListPos.Add(new Vector3(0, 180 * 9 + 190, 0));
        chapter.m_stageBonusListPos.Add(new Vector3(0, 180 * 19 + 190, 0));
        chapter.m_stageBonusGlowEnable = new[] { true, true };

        GameObject stage = Prefab("StageInfo");
        StageInfo info = stage.AddComponent<StageInfo>();
        info.m_goStar = Nodes("Star", stage, 3);
        info.m_friendProfile = Many<ProfileTexture>("FriendProfile", stage, 5);
        info.m_button = stage.AddComponent<UIButton>();
        Collider(stage, 140, 140);
        chapter.m_prefabStage = stage;

        GameObject bonus = Prefab("BonusStage");
        bonus.AddComponent<BonusStage>();
        Collider(bonus, 140, 140);
        chapter.m_prefabBonusStage = bonus;
        chapterPage.m_prefabChapter = new[] { chapterPrefab };

        GameObject chapterBg = Prefab("ChapterBg01", "Prefabs/LobbyStage/ChapterBg01");
        chapterBg.AddComponent<ChapterBg>().m_goRoads = Nodes("Road", chapterBg, 2);
        return page;
    }

    static GameObject ShopPage()
    {
        GameObject page = Prefab("PageShop");
        PageShop shop = page.AddComponent<PageShop>();
        shop.m_parentShopItem = Node("ShopItems", page);
        shop.m_parentShopItem.AddComponent<UIGrid>().maxPerLine = 1;
        GameObject item = Prefab("ShopItem");
        item.AddComponent<ShopItem>().m_goCollider = Collider(Node("Collider", item), 900, 200);
        shop.m_prefabShopItem = item;
        return page;
    }

    static GameObject ChallengePage()
    {
        GameObject page = Prefab("PageChallenge");
        PageChallenge challenge = page.AddComponent<PageChallenge>();
        challenge.m_heartUI = Hearts(page);
        challenge.m_goSkillButton = Many<SkillButton>("SkillButton", page, GameUserData.EquippedSkillMaxSlot);
        return page;
    }

    static GameStage BuildGame(GameObject parent)
    {
        GameStage game = Add<GameStage>("GameStage", parent);
        return game;
    }

    static void BuildPopupPrefabs()
    {
    }
}
