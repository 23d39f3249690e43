// The first scene of the game, built in code as the scene and its prefabs hold it: the managers under their
// names, the three stage roots under StageManager, the walls, the prefabs with the components their users get.
// Only what carries behaviour or a value is set; the engine stand-in fills the other serialized fields with
// blank objects, as empty scene nodes.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scene
{
    /// <summary>
    /// Skill buttons from the lobby's skill and challenge pages, collected while the scene is built
    /// so the loop after Engine.LoadScene in Build can reach them. The list is static, so Build
    /// clears it first to keep it to one build's buttons.
    /// </summary>
    static readonly List<SkillButton> lobbySkillButtons = new List<SkillButton>();

    /// <summary>
    /// Without a parent the object stays at the top level, which is where the managers are put so
    /// each can be found under its own name. Objects start active unless told otherwise.
    /// </summary>
    static GameObject Node(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Returns the new component rather than the node, so callers reach the node through its
    /// gameObject.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Nodes are named with their index appended. For example, Many&lt;UISprite&gt;("Icon", parent,
    /// 1) gives one child, Icon0. A count of 0 gives an empty array.
    /// </summary>
    static T[] Many<T>(string name, GameObject parent, int count) where T : Component
    {
        var components = new T[count];
        for (int i = 0; i < count; i++) components[i] = Add<T>(name + i, parent);
        return components;
    }

    /// <summary>
    /// Same naming as Many, but the nodes are bare objects with no component. Their code only shows
    /// or hides them by index; for example, Nodes("Star", stage, 3) gives Star0, Star1 and Star2.
    /// </summary>
    static GameObject[] Nodes(string name, GameObject parent, int count)
    {
        var nodes = new GameObject[count];
        for (int i = 0; i < count; i++) nodes[i] = Node(name + i, parent);
        return nodes;
    }

    static GameObject Prefab(string name, string path = null)
    {
        return Engine.AddPrefab(Node(name), path);
    }

    /// <summary>
    /// A 3D BoxCollider with a depth of 1, separate from the 2D colliders that Wall and the block
    /// and ball prefabs use for play physics.
    /// </summary>
    static BoxCollider Collider(GameObject go, float width, float height)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, 1);
        return box;
    }

    /// <summary>Builds the scene with the game server of the given type (LocalTestServer by default).</summary>
    public static void Build(NetworkManager.GameServerType serverType = NetworkManager.GameServerType.LocalTestServer)
    {
        // Without this, a rebuild would leave the previous scene's buttons in the static list next
        // to the new ones.
        lobbySkillButtons.Clear();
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
            // m_chapterColor holds one entry, and ChapterPage builds one chapter prefab.
            var colors = Add<ColorManager>("ColorManager");
            colors.challengeColor = new ChapterColor { line = new Color(1, 0.3f, 0.3f), lineGlow = new Color(1, 0.6f, 0.6f) };
            colors.m_chapterColor = new[] { new ChapterColor { line = new Color(0.3f, 0.8f, 1), lineGlow = new Color(0.6f, 0.9f, 1) } };
            AtlasManager atlases = Add<AtlasManager>("AtlasManager");
            // Three background atlases, named GameBgAtlas0 to GameBgAtlas2.
            atlases.gameBgs = Many<UIAtlas>("GameBgAtlas", atlases.gameObject, 3);

            StageManager stages = Add<StageManager>("StageManager");
            // The three stage roots are children of StageManager. Only the login root is left
            // active once the two lines below run.
            stages.m_loginStage = Add<LoginStage>("LoginStage", stages.gameObject);
            stages.m_loginStage.m_prefabSplash = Prefab("Splash");
            stages.m_loginStage.m_prefabSplash.AddComponent<Animator>();
            stages.m_lobbyStage = BuildLobby(stages.gameObject);
            stages.m_gameStage = BuildGame(stages.gameObject);
            // Node makes them active, so they are switched off only after all their children
            // exist.
            stages.m_lobbyStage.gameObject.SetActive(false);
            stages.m_gameStage.gameObject.SetActive(false);

            BuildPopupPrefabs();
        });
        // The lobby's skill buttons show a slot; their prefab holds no charge effect.
        foreach (SkillButton button in lobbySkillButtons) button.m_goEffectSkillEnable = null;
    }

    static LobbyStage BuildLobby(GameObject parent)
    {
        LobbyStage lobby = Add<LobbyStage>("LobbyStage", parent);

        // The five pages side by side in a horizontal scroll view, centred on one.
        PageList pages = Add<PageList>("PageList", lobby.gameObject);
        // The pages sit under ScrollView/Pages. UICenterOnChild lives on that Pages node, and
        // Host.Show reads its index to name the current page.
        lobby.m_pageList = pages;
        pages.m_goScrollView = Add<UIScrollView>("ScrollView", pages.gameObject);
        pages.m_goScrollView.gameObject.AddComponent<UIPanel>();
        pages.m_goScrollView.horizontalScrollBar = Add<UIScrollBar>("ScrollBar", pages.gameObject);
        pages.m_parentPage = Node("Pages", pages.m_goScrollView.gameObject);
        pages.m_parentPage.AddComponent<UIGrid>();
        pages.m_goCenterOnChild = pages.m_parentPage.AddComponent<UICenterOnChild>();
        // The page prefabs are listed in this order: char, skill, chapter, shop, challenge.
        pages.m_prefabPage = new[] { CharPage(), SkillPage(), ChapterPage(), ShopPage(), ChallengePage() };
        // The developer chapter page lays its stage buttons out in a grid of 5 per line, each
        // button with a 180 x 180 touch collider.
        pages.m_prefabPageChapterDev = Prefab("PageChapterDev");
        PageChapterDev dev = pages.m_prefabPageChapterDev.AddComponent<PageChapterDev>();
        dev.m_parentStageButton = Node("StageButtons", dev.gameObject);
        dev.m_goGrid = dev.m_parentStageButton.AddComponent<UIGrid>();
        dev.m_goGrid.maxPerLine = 5;
        dev.m_prefabStageButton = Prefab("StageButton");
        dev.m_prefabStageButton.AddComponent<StageButton>();
        Collider(dev.m_prefabStageButton, 180, 180);

        PageMenu menu = Add<PageMenu>("PageMenu", lobby.gameObject);
        lobby.m_pageMenu = menu;
        // One button for each LobbyStage.Page value below Max, each told its page by position:
        // button 0 gets page 0, button 1 gets page 1, and so on.
        menu.m_goButton = Many<PageMenuButton>("PageMenuButton", menu.gameObject, (int)LobbyStage.Page.Max);
        for (int i = 0; i < menu.m_goButton.Length; i++) menu.m_goButton[i].m_page = (LobbyStage.Page)i;
        return lobby;
    }

    static LobbyHeart Hearts(GameObject parent)
    {
        LobbyHeart hearts = Add<LobbyHeart>("LobbyHeart", parent);
        // Five heart nodes. Host.Show reports the count of active ones as the hearts.
        hearts.m_goHearts = Nodes("Heart", hearts.gameObject, 5);
        hearts.m_goHeartTime = Node("HeartTime", hearts.gameObject);
        hearts.m_goHeartTimeLeftTime = Add<UILabel>("LeftTime", hearts.m_goHeartTime);
        hearts.m_goHeartTimeLeftTime.gameObject.AddComponent<ExLocalize>().m_key = "90";
        return hearts;
    }

    static GameObject CharPage()
    {
        GameObject page = Prefab("PageChar");
        PageChar chars = page.AddComponent<PageChar>();
        // Owned characters go in a grid three per line. Each one gets one grade node per
        // CharGradeType below Max, so code can index these nodes by grade.
        chars.m_parentInvenChar = Node("InvenChars", page);
        chars.m_parentInvenChar.AddComponent<UIGrid>().maxPerLine = 3;

        GameObject item = Prefab("InvenChar");
        InvenChar inven = item.AddComponent<InvenChar>();
        inven.m_goGrade = Nodes("Grade", item, (int)Const.CharGradeType.Max);
        inven.m_goCollider = Collider(Node("Collider", item), 300, 300);
        chars.m_prefabInvenChar = item;

        chars.m_goShowInfo = Node("ShowInfo", page);
        chars.m_goShowInfoEquip = Node("Equip", chars.m_goShowInfo);
        chars.m_goShowInfoGotoShop = Node("GotoShop", chars.m_goShowInfo);
        chars.m_showInfo = Add<CharInfo>("CharInfo", chars.m_goShowInfo);
        // A count of 1 gives a one-element array holding Icon0.
        chars.m_showInfo.goIcon = Many<UISprite>("Icon", chars.m_showInfo.gameObject, 1);
        chars.m_showInfo.goGrade = Nodes("Grade", chars.m_showInfo.gameObject, (int)Const.CharGradeType.Max);
        return page;
    }

    static GameObject SkillPage()
    {
        GameObject page = Prefab("PageSkill");
        PageSkill skills = page.AddComponent<PageSkill>();
        skills.m_parentInvenSkill = Node("InvenSkills", page);
        skills.m_parentInvenSkill.AddComponent<UIGrid>().maxPerLine = 3;
        GameObject item = Prefab("InvenSkill");
        item.AddComponent<InvenSkill>().m_goCollider = Collider(Node("Collider", item), 300, 300);
        skills.m_prefabInvenSkill = item;
        // One slot per equipped-skill slot. The slots are recorded so Build can clear their
        // charge-effect field afterwards.
        skills.m_goSkillSlot = Many<SkillButton>("SkillSlot", page, GameUserData.EquippedSkillMaxSlot);
        lobbySkillButtons.AddRange(skills.m_goSkillSlot);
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
        // One chapter per row. Traced through the loop below, stage 20 sits at y 3520 and the last
        // treasure box at 3610.
        chapterPage.m_goGrid.cellHeight = 3838;
        chapterPage.m_goGrid.maxPerLine = 1;

        // A chapter: 20 stages up a winding road, a treasure box at stages 10 and 20.
        GameObject chapterPrefab = Prefab("Chapter01");
        Chapter chapter = chapterPrefab.AddComponent<Chapter>();
        // Stages alternate sides, 400 apart, rising 180 per stage. For example, i = 0 gives (-200,
        // 100), i = 1 gives (200, 280), and i = 19 gives (200, 3520).
        for (int i = 0; i < 20; i++) chapter.m_stageListPos.Add(new Vector3(i % 2 == 0 ? -200 : 200, 180 * i + 100, 0));
        // Centred between the two sides. 180 * 9 + 190 = 1810, which is 90 above stage 10 (y 1720)
        // and halfway to stage 11 (y 1900). The second box sits at 3610, 90 above stage 20.
        chapter.m_stageBonusListPos.Add(new Vector3(0, 180 * 9 + 190, 0));
        chapter.m_stageBonusListPos.Add(new Vector3(0, 180 * 19 + 190, 0));
        // One glow flag per treasure-box position; both arrays have two entries.
        chapter.m_stageBonusGlowEnable = new[] { true, true };

        GameObject stage = Prefab("StageInfo");
        StageInfo info = stage.AddComponent<StageInfo>();
        // Three star nodes and five friend-profile slots. The button and its 140 x 140 collider
        // sit on the stage's root object.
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

        // This prefab is stored in no field. It is only registered under a resource path, as are
        // CharAni, the effects and the popups.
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
        // Shop rows go one per line, each with a 900 x 200 touch collider on a child object.
        item.AddComponent<ShopItem>().m_goCollider = Collider(Node("Collider", item), 900, 200);
        shop.m_prefabShopItem = item;
        return page;
    }

    static GameObject ChallengePage()
    {
        GameObject page = Prefab("PageChallenge");
        PageChallenge challenge = page.AddComponent<PageChallenge>();
        // The challenge page gets its own heart display, built the same way as the chapter page's.
        challenge.m_heartUI = Hearts(page);
        // The developers' panel, hidden until its button (PageChallenge.OnClickedTest) shows it.
        challenge.m_goTest = Add<_TestClearStageNum>("TestPanel", page).gameObject;
        // Recorded with the lobby's skill buttons so Build can clear their charge-effect field.
        challenge.m_goSkillButton = Many<SkillButton>("SkillButton", page, GameUserData.EquippedSkillMaxSlot);
        lobbySkillButtons.AddRange(challenge.m_goSkillButton);
        return page;
    }

    // The play area: the 1080 x 1386 map of 9 x 7 blocks (its top left at the map's origin, y going down),
    // the walls around it, the launcher at the bottom, and the touch area over the whole screen.
    static GameStage BuildGame(GameObject parent)
    {
        GameStage game = Add<GameStage>("GameStage", parent);
        GameObject map = Node("Map", game.gameObject);
        // Moving the map left by half its width centres it horizontally on the game stage. Its own
        // coordinates run from x 0 to the map width and from y 0 down to minus the map height.
        map.transform.localPosition = new Vector3(-GameStage.BBTAN_MAP_WIDTH / 2, 760);
        // Launcher: horizontally centred, 15 units above the map's bottom edge (bottom edge at
        // minus the map height, since y goes down).
        Vector3 launcher = new Vector3(GameStage.BBTAN_MAP_WIDTH / 2, -GameStage.BBTAN_MAP_HEIGHT + 15);

        // Side walls are 100 wide and centred 50 outside the edges, so their inner faces lie on x
        // 0 and x = map width. Top: centre y 50, height 100, so its lower face is at y 0. Bottom:
        // its upper face lies on the map's bottom edge.
        Wall(map, "WallLeft", -50, -693, 100, 1600, false);
        Wall(map, "WallRight", GameStage.BBTAN_MAP_WIDTH + 50, -693, 100, 1600, false);
        Wall(map, "WallTop", 540, 50, 1280, 100, false);
        Wall(map, "WallBottom", 540, -GameStage.BBTAN_MAP_HEIGHT - 50, 1280, 100, false);
        // Above the last row, where guard blocks stand: a ball turns its guard collider on once it has left them.
        Wall(map, "WallHidden", 540, -(GameStage.BBTAN_BLOCK_COUNT_Y - 1) * GameStage.BBTAN_BLOCK_HEIGHT + 50, 1080, 20, true).AddComponent<WallHidden>();

        game.m_blockList = Add<BlockList>("BlockList", map);
        game.m_blockList.m_parentBlock = Node("Blocks", game.m_blockList.gameObject);
        BlockObjectPool pool = Add<BlockObjectPool>("BlockPool", game.m_blockList.gameObject);
        game.m_blockList.objectPool = pool;
        // Blocks come from the pool's prefabs.
        pool.m_prefabBlockBox = BoxPrefab<BlockBox>("BlockBox");
        pool.m_prefabBlockBoxSpecial = BoxPrefab<BlockBoxSpecial>("BlockBoxSpecial");
        pool.m_prefabBlockItem = PassPrefab<BlockItem>("BlockItem", b => b.m_goIcon = Node("Icon", b.gameObject));
        pool.m_prefabBlockCoin = PassPrefab<BlockCoin>("BlockCoin", b => b.m_goIcon = Node("Icon", b.gameObject));
        // The guard block is a plain box whose collider child is moved to the guard layer. Balls
        // on LayerBall ignore it; the ball's guard collider does not.
        pool.m_prefabBlockGuard = BoxPrefab<BlockBox>("BlockGuard");
        pool.m_prefabBlockGuard.GetComponent<BlockBox>().m_goCollider.layer = LayerBlockGuard;

        game.m_goUserBallShotPos = Add<UserBallShotPos>("UserBallShotPos", map);
        game.m_goUserBallShotPos.transform.localPosition = launcher;
        game.m_goCharacter = Add<GameCharacter>("Character", map);
        // The character stands 60 units below the launcher.
        game.m_goCharacter.transform.localPosition = launcher - new Vector3(0, 60);
        GameObject charAni = Prefab("CharAni", "Prefabs/Char/CharAni");
        // The CharAni component is given the Animator on its own object.
        charAni.AddComponent<CharAni>().m_animator = charAni.AddComponent<Animator>();

        UserBall user = Add<UserBall>("UserBall", map);
        user.transform.localPosition = launcher;
        game.m_goUserBall = user;
        user.m_goBallCount = Node("BallCount", user.gameObject);
        user.m_goBallCountLabel = Add<UILabel>("Count", user.m_goBallCount);
        // Three ball kinds share one shape. Only BallIron's main circle is a trigger.
        user.m_prefabBall = BallPrefab<Ball>("Ball", false);
        user.m_prefabBallIron = BallPrefab<BallIron>("BallIron", true);
        user.m_prefabBallShowPreBall = BallPrefab<BallShowPreBall>("BallShowPreBall", false);
        user.m_prefabGuideBall = Prefab("GuideBall");
        user.m_prefabGuideBar = Prefab("GuideBar");
        user.m_prefabGuideBar.AddComponent<GuideBar>();

        game.m_goGameTopNormal = Add<GameTopNormal>("GameTopNormal", game.gameObject).gameObject;
        game.m_goGameTopTutorial = Add<GameTopTutorial>("GameTopTutorial", game.gameObject).gameObject;
        game.m_goGameTopChallenge = Add<GameTopChallenge>("GameTopChallenge", game.gameObject);
        // Skill buttons and skill-use tweens number one more than the equipped slots; tutorial
        // skill-use nodes number exactly the slot count.
        game.m_goSkillButton = Many<SkillButton>("SkillButton", game.gameObject, GameUserData.EquippedSkillMaxSlot + 1);
        game.m_goSkillUseTween = Many<SkillUseTween>("SkillUseTween", game.gameObject, GameUserData.EquippedSkillMaxSlot + 1);
        game.m_goTutorialSkillUse = Nodes("TutorialSkillUse", game.gameObject, GameUserData.EquippedSkillMaxSlot);
        game.m_goTutorialGameInput = Add<TutorialGameInput>("TutorialGameInput", game.gameObject);
        // One step node per TutorialGameInput.Step value below Max.
        game.m_goTutorialGameInput.m_goStep = Nodes("Step", game.m_goTutorialGameInput.gameObject, (int)TutorialGameInput.Step.Max);

        GameObject touch = Node("Touch", game.gameObject);
        touch.AddComponent<GameStageInput>();
        // The touch area's collider spans the full screen width and height.
        Collider(touch, Screen.width, Screen.height);

        // One effect prefab per EffectType except None. Each is named after its value, registered
        // under Prefabs/Effect/ plus that name, and carries an EffectParticle, which Host's IsItem
        // skips.
        foreach (Const.EffectType type in Enum.GetValues(typeof(Const.EffectType)))
            if (type != Const.EffectType.None) Prefab(type.ToString(), "Prefabs/Effect/" + type).AddComponent<EffectParticle>();
        return game;
    }

    static GameObject Wall(GameObject map, string tag, float x, float y, float width, float height, bool trigger)
    {
        GameObject wall = Node(tag, map);
        // The same string serves as both the wall's name and its tag.
        wall.tag = tag;
        wall.transform.localPosition = new Vector3(x, y);
        var box = wall.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return wall;
    }

    // A box: its number, and a child tagged BlockBox that balls bounce off.
    static GameObject BoxPrefab<T>(string name) where T : BlockBox
    {
        GameObject prefab = Prefab(name);
        T box = prefab.AddComponent<T>();
        // Balls hit this child, not the prefab root. BlockBoxCollider links it back to its box,
        // and it is the object BuildGame moves to the guard layer for guard blocks.
        box.m_goCollider = Node("Collider", prefab);
        box.m_goCollider.tag = "BlockBox";
        // The collider is exactly one block in size.
        box.m_goCollider.AddComponent<BoxCollider2D>().size = new Vector2(GameStage.BBTAN_BLOCK_X_SIZE, GameStage.BBTAN_BLOCK_Y_SIZE);
        box.m_goCollider.AddComponent<BlockBoxCollider>().blockBox = box;
        return prefab;
    }

    // An item or a coin: balls pass through it.
    static GameObject PassPrefab<T>(string name, Action<T> setup) where T : Block
    {
        GameObject prefab = Prefab(name);
        // setup runs on the new component before the trigger is added, so the caller can create
        // children such as the icon.
        setup(prefab.AddComponent<T>());
        var trigger = prefab.AddComponent<BoxCollider2D>();
        // An 80 x 80 trigger on the prefab root itself.
        trigger.size = new Vector2(80, 80);
        trigger.isTrigger = true;
        return prefab;
    }

    // The layers that do not meet, as the project's physics settings hold them: a ball passes guard blocks,
    // but its guard collider, on once the ball has left the launcher, meets only them.
    const int LayerBall = 8, LayerBlockGuard = 9, LayerBallGuard = 10;

    static GameObject BallPrefab<T>(string name, bool trigger) where T : Ball
    {
        // BuildGame calls this three times, so these four pairs are set again on each call.
        // Objects whose layer is never set stay on layer 0, which includes the walls; the guard
        // collider passes through them.
        Physics2D.IgnoreLayerCollision(LayerBall, LayerBlockGuard);
        Physics2D.IgnoreLayerCollision(LayerBallGuard, 0);
        Physics2D.IgnoreLayerCollision(LayerBallGuard, LayerBall);
        Physics2D.IgnoreLayerCollision(LayerBallGuard, LayerBallGuard);
        GameObject prefab = Prefab(name);
        prefab.tag = "Ball";
        prefab.layer = LayerBall;
        prefab.AddComponent<Rigidbody2D>();
        var circle = prefab.AddComponent<CircleCollider2D>();
        circle.radius = 15;
        circle.isTrigger = trigger;
        // Added after the Rigidbody2D and the circle, so those are already on the object when the
        // ball component arrives.
        T ball = prefab.AddComponent<T>();
        ball.m_goColliderWithBlockBoxGuard = Node("GuardCollider", prefab);
        ball.m_goColliderWithBlockBoxGuard.layer = LayerBallGuard;
        var guard = ball.m_goColliderWithBlockBoxGuard.AddComponent<CircleCollider2D>();
        guard.radius = 15;
        // The main circle comes first, then the guard circle; both have radius 15.
        ball.m_colliderList = new[] { circle, guard };
        prefab.AddComponent<BallCollider>();
        return prefab;
    }

    // The popups whose users index their arrays; the others are made with AddComponent.
    static void BuildPopupPrefabs()
    {
        GameObject gacha = Prefab("CharGachaPopup", "Prefabs/Popup/CharGachaPopup");
        // One grade node per CharGradeType below Max, as with InvenChar.
        gacha.AddComponent<CharGachaPopup>().m_goGrade = Nodes("Grade", gacha, (int)Const.CharGradeType.Max);

        GameObject ranking = Prefab("ChallengeRankPopup", "Prefabs/Popup/ChallengeRankPopup");
        ChallengeRankPopup rankPopup = ranking.AddComponent<ChallengeRankPopup>();
        rankPopup.m_parentRank = Node("Ranks", ranking);
        rankPopup.m_goGrid = rankPopup.m_parentRank.AddComponent<UIGrid>();
        rankPopup.m_goGrid.maxPerLine = 1;
        GameObject rankPrefab = Prefab("ChallengeRank");
        ChallengeRank rank = rankPrefab.AddComponent<ChallengeRank>();
        // Each rank row has four skill positions, each with an empty node, background, number,
        // equip node and icon.
        rank.m_goSkillEmpty = Nodes("SkillEmpty", rankPrefab, 4);
        rank.m_goSkillEmptyBg = Many<UISprite>("SkillEmptyBg", rankPrefab, 4);
        rank.m_goSkillEmptyNum = Many<UILabel>("SkillEmptyNum", rankPrefab, 4);
        rank.m_goSkillEquip = Nodes("SkillEquip", rankPrefab, 4);
        rank.m_goSkillIcon = Many<UISprite>("SkillIcon", rankPrefab, 4);
        // The chained assignment creates one array of three whites, and all six fields share it.
        // Writing an element through one field changes what the other five see.
        rank.m_colorText = rank.m_colorBg = rank.m_colorBgLine = rank.m_colorBgSkill = rank.m_colorSkillEmptyBg = rank.m_colorSkillEmptyNum = new[] { Color.white, Color.white, Color.white };
        rankPopup.m_prefabChallengeRank = rankPrefab;

        GameObject stageInfo = Prefab("StageInfoPopup", "Prefabs/Popup/StageInfoPopup");
        StageInfoPopup stagePopup = stageInfo.AddComponent<StageInfoPopup>();
        stagePopup.m_parentRank = Node("Ranks", stageInfo);
        stagePopup.m_goGrid = stagePopup.m_parentRank.AddComponent<UIGrid>();
        stagePopup.m_goGrid.maxPerLine = 1;
        GameObject friendRanking = Prefab("FriendRanking");
        // Three ranking nodes per friend-ranking entry, listed one per line in the stage info
        // popup's grid.
        friendRanking.AddComponent<FriendRanking>().m_goRanking = Nodes("Ranking", friendRanking, 3);
        stagePopup.m_prefabFriendRanking = friendRanking;
    }
}
