// The host's part: the data folder, the server stand-in, the scene, the frames, and the typed commands that
// stand in for the touch screen. Program reads them from standard input; tests call Run.
using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
    public const float FrameTime = 1f / 30;
    /// <summary>The server stand-in this process started, if it started one.</summary>
    public static GameServer server;

    /// <summary>Sets the data folder, starts the server stand-in unless asked not to (or one is listening),
    /// builds the scene and steps <paramref name="seconds"/> of frames.</summary>
    public static void Start(string dataFolder, bool startServer = true, float seconds = 3)
    {
        Engine.Clear();
        Application.persistentDataPath = dataFolder;
        if (startServer && server == null) server = GameServer.StartIfNoneListening();
        Engine.onLoadScene = () => Scene.Build();
        Scene.Build();
        Wait(seconds);
    }

    public static void Wait(float seconds)
    {
        for (float t = 0; t < seconds; t += FrameTime) Engine.Step(FrameTime);
    }

    /// <summary>Runs one command; returns what it prints.</summary>
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        switch (words[0])
        {
            case "call":
                Call(words[1], words.Skip(2).ToArray());
                Engine.Step(FrameTime);
                return "";
            case "touch":
                GameObject hit = UICamera.Touch(words[1], new Vector2(Number(words[2]), Number(words[3])));
                Engine.Step(FrameTime);
                return "touch " + words[1] + " on " + (hit == null ? "nothing" : Path(hit)) + "\n";
            case "key":
                if (words[1] != "escape") return "unknown key: " + words[1] + "\n";
                Input.PressKey(KeyCode.Escape);
                Engine.Step(FrameTime);
                return "";
            case "wait":
                Wait(Number(words[1]));
                return "";
            case "show":
                return Show();
            default:
                return "unknown command: " + line + "\n";
        }
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // "Type.Method" presses the button of the first active component of that type; "Type[i].Method" the i-th.
    static void Call(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), method = target.Substring(dot + 1);
        int index = 0;
        int bracket = typeName.IndexOf('[');
        if (bracket > 0)
        {
            index = int.Parse(typeName.Substring(bracket + 1, typeName.Length - bracket - 2));
            typeName = typeName.Substring(0, bracket);
        }
        Type type = typeof(GameStage).Assembly.GetType(typeName);
        MonoBehaviour[] found = type == null ? new MonoBehaviour[0] : Active(type);
        if (index >= found.Length)
        {
            Debug.LogError("call: no active " + target.Substring(0, dot));
            return;
        }
        new EventDelegate(found[index], method, args).Execute();
    }

    static MonoBehaviour[] Active(Type type)
    {
        return Roots().SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>()).Where(type.IsInstanceOfType).ToArray();
    }

    static GameObject[] Roots()
    {
        return new[] { "StageManager", "PopupManager", "UserData", "NetworkManager" }.Select(GameObject.Find).Where(go => go != null).ToArray();
    }

    static string Path(GameObject go, Transform root = null)
    {
        string path = go.name;
        for (Transform t = go.transform.parent; t != null && t != root; t = t.parent) path = t.name + "/" + path;
        return path.Replace("(Clone)", "");
    }

    /// <summary>The current stage (and lobby page), the open popups and the texts of the active labels on them;
    /// the hearts of the page.</summary>
    public static string Show()
    {
        var text = new StringBuilder();
        StageManager stages = StageManager.Inst;
        GameObject root = stages.currStage == StageManager.StageType.Login ? stages.loginStage.gameObject
            : stages.currStage == StageManager.StageType.Lobby ? stages.lobbyStage.gameObject : stages.gameStage.gameObject;
        text.AppendLine("stage: " + stages.currStage);
        if (stages.currStage == StageManager.StageType.Lobby)
        {
            int index = stages.lobbyStage.m_pageList.m_goCenterOnChild.index;
            text.AppendLine("page: " + (LobbyStage.Page)index);
            root = stages.lobbyStage.pageList.pageList[index].gameObject;
            text.AppendLine("menu: " + string.Join(" ", stages.lobbyStage.m_pageMenu.m_goButton.Select(b =>
                b.m_page + (b.m_goIconEnable.activeSelf ? "*" : "") + (b.m_goIconNew.activeSelf ? "(new)" : ""))));
            foreach (ChapterUserIcon icon in root.GetComponentsInChildren<ChapterUserIcon>())
                foreach (StageInfo stage in root.GetComponentsInChildren<StageInfo>())
                    if (stage.transform.localPosition == icon.transform.localPosition) text.AppendLine("  user icon at stage " + stage.stageNum);
        }
        if (stages.currStage == StageManager.StageType.Game) Board(text, stages.gameStage.BlockList);
        Labels(text, root);
        foreach (Popup popup in GameObject.Find("PopupManager").GetComponentsInChildren<Popup>())
        {
            text.AppendLine("popup: " + popup.popupType);
            Labels(text, popup.gameObject);
        }
        return text.ToString();
    }

    // The 9 x 7 board, top row first: a box's number (and colour), + an item, $ a coin, . nothing.
    static void Board(StringBuilder text, BlockList blocks)
    {
        text.AppendLine("board:");
        for (int y = 0; y < GameStage.BBTAN_BLOCK_COUNT_Y; y++)
        {
            var row = new StringBuilder("  ");
            for (int x = 0; x < GameStage.BBTAN_BLOCK_COUNT_X; x++)
            {
                Block block = blocks.list[y, x].block;
                string cell = block is BlockBox box ? (box.hp > 0 ? box.hp + Colour(box.color) : ".") : block is BlockCoin ? "$" : block is BlockItem ? "+" : ".";
                row.Append(cell.PadLeft(4));
            }
            text.AppendLine(row.ToString());
        }
    }

    // A challenge box's colour: the first letter of its name.
    static string Colour(Const.ChallengeColor color)
    {
        return color == Const.ChallengeColor.None ? "" : color.ToString().Substring(0, 1).ToLowerInvariant();
    }

    // Each item made from a prefab (a stage node, a character, a shop item...) on one line: its texts, its
    // active marks (blank objects shown or hidden), "disabled" for a button that is off; then the other texts.
    static void Labels(StringBuilder text, GameObject root)
    {
        var marks = root.GetComponentsInChildren<Transform>().Where(t => t.parent == root.transform && IsMark(t.gameObject));
        if (marks.Any()) text.AppendLine("  marks: " + string.Join(" ", marks.Select(t => "[" + t.name + "]")));
        foreach (LobbyHeart hearts in root.GetComponentsInChildren<LobbyHeart>())
            text.AppendLine("  hearts: " + hearts.m_goHearts.Count(h => h.activeSelf));
        var all = root.GetComponentsInChildren<Transform>().Where(t => t.gameObject != root && IsItem(t.gameObject)).ToList();
        var items = all.Where(i => !all.Any(o => o != i && IsUnder(o, i))).ToList();
        foreach (Transform item in items)
        {
            var words = new List<string> { Path(item.gameObject, item.parent) + ":" };
            words.AddRange(item.GetComponentsInChildren<UILabel>().Where(l => l.text != "").Select(l => l.text));
            words.AddRange(item.GetComponentsInChildren<Transform>().Where(t => t != item && IsMark(t.gameObject)).Select(t => "[" + t.name + "]"));
            if (item.GetComponent<UIButton>() is UIButton button && !button.isEnabled) words.Add("disabled");
            text.AppendLine("  " + string.Join(" ", words));
        }
        foreach (UILabel label in root.GetComponentsInChildren<UILabel>())
            if (label.text != "" && label.GetComponentInParent<Block>() == null && !items.Any(i => label.transform == i || IsUnder(label.transform, i)))
                text.AppendLine("  " + Path(label.gameObject, root.transform) + ": " + label.text);
    }

    static bool IsItem(GameObject go)
    {
        return go.name.EndsWith("(Clone)") && go.GetComponent<Popup>() == null && go.GetComponent<EffectParticle>() == null && go.GetComponent<PageListPage>() == null
            && Own<MonoBehaviour>(go).Any(c => c.GetType().Assembly == typeof(GameStage).Assembly && !(c is Block));
    }

    // A mark: an object only shown or hidden (blank, or a button).
    static bool IsMark(GameObject go)
    {
        return Own<Component>(go).All(c => c is Transform || c is UIButton);
    }

    static T[] Own<T>(GameObject go)
    {
        return go.GetComponentsInChildren<T>(true).Where(c => ((Component)(object)c).gameObject == go).ToArray();
    }

    static bool IsUnder(Transform t, Transform parent)
    {
        for (; t != null; t = t.parent) if (t == parent) return true;
        return false;
    }
}
