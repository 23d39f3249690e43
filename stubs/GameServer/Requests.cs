// Stand-in for the game's server: the requests, as src/ProtocolManager.cs and the User*.SaveToServer send them
// and as their OnRes*/LoadFromServer read the replies. Called under the store's lock.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;

public partial class GameServer
{
    class Fields
    {
        readonly Dictionary<string, string> values;
        public Fields(Dictionary<string, string> values) { this.values = values; }
        public bool Has(string key) { return values.ContainsKey(key); }
        public string Text(string key) { string v; return values.TryGetValue(key, out v) ? v : ""; }
        public int Int(string key) { int v; return int.TryParse(Text(key), out v) ? v : 0; }
    }

    // The requests that need a logged-in member (a valid userkey).
    readonly Dictionary<string, Func<Member, Fields, string>> handlers;

    GameServer()
    {
        handlers = new Dictionary<string, Func<Member, Fields, string>>
        {
            ["get_userdata_all"] = GetUserDataAll,
            ["get_userstage"] = GetUserStage,
            ["get_userreward"] = GetUserReward,
            ["save_userdata_all"] = SaveUserDataAll,
            ["save_userstage"] = SaveUserStage,
            ["save_userfriend"] = SaveUserFriend,
            ["get_friendstagenum"] = GetFriendStageNum,
            ["get_friendstagerank"] = GetFriendStageRank,
            ["get_friendstagechallenge"] = GetFriendStageChallenge,
            ["save_actionlog"] = SaveActionLog,
            ["save_purchaselog"] = SavePurchaseLog,
            // A purchase check stays in force: every receipt is refused (ret 1; 0 would be valid).
            ["verify_receipt_google"] = (m, f) => Reply(0, "<ret>1</ret>"),
        };
    }

    static string Reply(int code, string rest = "")
    {
        return "<response><code>" + code + "</code>" + rest + "</response>";
    }

    static string Esc(string s) { return SecurityElement.Escape(s ?? ""); }

    string Handle(string name, Dictionary<string, string> values)
    {
        var f = new Fields(values);
        if (name == "get_version") return GetVersion();
        if (name == "login") return Login(f);

        Func<Member, Fields, string> handler;
        if (!handlers.TryGetValue(name, out handler)) return Reply(-9999);
        string key = f.Text("userkey");
        Member member = key == "" ? null : members.Find(m => m.Userkeys.Contains(key));
        if (member == null) return Reply(-1);
        return handler(member, f);
    }

    // offset/count paging; without a count field there is no limit.
    static IEnumerable<T> Page<T>(IEnumerable<T> items, Fields f)
    {
        items = items.Skip(Math.Max(0, f.Int("offset")));
        return f.Has("count") ? items.Take(Math.Max(0, f.Int("count"))) : items;
    }

    static string GetVersion()
    {
        string binary = "<major>1</major><binarymin>1</binarymin><binary>10</binary><binaryurl>"
            + Uri.EscapeDataString("http://localhost/market") + "</binaryurl>";
        return Reply(0, "<binary-version><android>" + binary + "</android><ios>" + binary + "</ios></binary-version>");
    }

    string Login(Fields f)
    {
        if (f.Int("versionNum") != 1) return Reply(-8);
        string androidId = f.Text("androidId"), facebookId = f.Text("facebookId");

        Member member;
        if (facebookId != "")
        {
            member = members.Find(m => m.FacebookId == facebookId);
            if (member == null)
            {
                // Link the guest member of this device, unless it is linked to another facebook id already.
                member = members.Find(m => m.AndroidId == androidId && m.FacebookId == "");
                if (member != null) member.FacebookId = facebookId;
            }
        }
        else
        {
            member = members.Find(m => m.AndroidId == androidId);
        }

        int code;
        if (member == null)
        {
            member = new Member { MemberNo = members.Count + 1, AndroidId = androidId, FacebookId = facebookId };
            members.Add(member);
            code = 10;
        }
        else
        {
            code = member.Ts > 0 && member.Ts > f.Int("ts") ? -6 : 0;
        }
        string userkey = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        member.Userkeys.Add(userkey);
        return Reply(code, "<userkey>" + userkey + "</userkey><memberno>" + member.MemberNo + "</memberno>");
    }

    string GetUserDataAll(Member m, Fields f)
    {
        var xml = new StringBuilder();
        xml.Append("<ts>").Append(m.Ts).Append("</ts><data>");
        xml.Append("<get_userdata><response><code>0</code><data>");
        xml.AppendFormat("<dynamic characterId=\"{0}\" coin=\"{1}\" heart=\"{2}\" stagenum=\"{3}\" tCharge_00=\"{4}\" tCharge_01=\"{5}\" tCharge_02=\"{6}\" skillId_00=\"{7}\" skillId_01=\"{8}\" skillId_02=\"{9}\"/>",
            m.CharacterId, m.Coin, m.Heart, m.StageNum, m.TCharge[0], m.TCharge[1], m.TCharge[2], m.SkillId[0], m.SkillId[1], m.SkillId[2]);
        xml.AppendFormat("<challenge record=\"{0}\" charId=\"{1}\" skillId_00=\"{2}\" skillId_01=\"{3}\" skillId_02=\"{4}\"/>",
            m.ChallengeRecord, m.ChallengeCharId, m.ChallengeSkillId[0], m.ChallengeSkillId[1], m.ChallengeSkillId[2]);
        xml.Append("</data></response></get_userdata>");
        xml.Append("<get_userinven><response><code>0</code><data>");
        foreach (int charId in m.Chars) xml.AppendFormat("<char charId=\"{0}\"/>", charId);
        foreach (var skill in m.Skills) xml.AppendFormat("<skill skillType=\"{0}\" level=\"{1}\"/>", skill.SkillType, skill.Level);
        xml.Append("</data></response></get_userinven>");
        xml.Append("<get_userbonusstage><response><code>0</code><data><bonus_list>");
        foreach (int idx in m.BonusStages) xml.AppendFormat("<bonus idx=\"{0}\"/>", idx);
        xml.Append("</bonus_list></data></response></get_userbonusstage>");
        xml.Append("</data>");
        return Reply(0, xml.ToString());
    }

    string GetUserStage(Member m, Fields f)
    {
        var xml = new StringBuilder("<data>");
        foreach (var stage in Page(m.Stages, f))
            xml.AppendFormat("<stage stagenum=\"{0}\" point=\"{1}\" star=\"{2}\"/>", stage.Key, stage.Value.Point, stage.Value.Star);
        return Reply(0, xml.Append("</data>").ToString());
    }

    string GetUserReward(Member m, Fields f)
    {
        var xml = new StringBuilder("<data>");
        foreach (var reward in m.Rewards)
            xml.AppendFormat("<reward category=\"{0}\" id=\"{1}\" count=\"{2}\"/>", reward.Category, reward.Id, reward.Count);
        m.Rewards.Clear(); // given once
        return Reply(0, xml.Append("</data>").ToString());
    }

    // A save made from older data than the server holds is refused (-6: the client reloads the server's data).
    // A member whose ts is 0 has nothing saved, so nothing is refused then (the client may still send ts -1).
    static bool Stale(Member m, Fields f) { return m.Ts > 0 && f.Int("ts") < m.Ts; }

    string SaveUserDataAll(Member m, Fields f)
    {
        if (Stale(m, f)) return Reply(-6);
        if (f.Int("dynamic") == 1)
        {
            m.CharacterId = f.Int("d_charId");
            m.Coin = f.Int("d_coin");
            m.Heart = f.Int("d_heart");
            m.StageNum = f.Int("d_stagenum");
            for (int i = 0; i < 3; i++)
            {
                m.TCharge[i] = f.Int("d_charge_0" + i);
                m.SkillId[i] = f.Int("d_skillId_0" + i);
            }
        }
        if (f.Int("challenge") == 1)
        {
            m.ChallengeRecord = f.Int("c_record");
            m.ChallengeCharId = f.Int("c_charId");
            for (int i = 0; i < 3; i++) m.ChallengeSkillId[i] = f.Int("c_skillId_0" + i);
        }
        if (f.Int("inven") == 1)
        {
            m.Chars.Clear();
            for (int i = 0; i < f.Int("charcount"); i++) m.Chars.Add(f.Int("i_charId[" + i + "]"));
            m.Skills.Clear();
            for (int i = 0; i < f.Int("skillcount"); i++) m.Skills.Add((f.Int("i_skillType[" + i + "]"), f.Int("i_skillLevel[" + i + "]")));
        }
        if (f.Int("bonus") == 1)
        {
            for (int i = 0; i < f.Int("bonuscount"); i++)
            {
                int idx = f.Int("b_idx[" + i + "]");
                if (!m.BonusStages.Contains(idx)) m.BonusStages.Add(idx);
            }
        }
        m.Ts++;
        return Reply(0, "<ts>" + m.Ts + "</ts>");
    }

    string SaveUserStage(Member m, Fields f)
    {
        if (Stale(m, f)) return Reply(-6);
        var xml = new StringBuilder("<data>");
        for (int i = 0; i < f.Int("stagecount"); i++)
        {
            int stageNum = f.Int("s_stagenum[" + i + "]"), point = f.Int("s_point[" + i + "]"), star = f.Int("s_star[" + i + "]");
            (int Point, int Star) old;
            if (!m.Stages.TryGetValue(stageNum, out old) || point > old.Point) m.Stages[stageNum] = (point, star);
            xml.AppendFormat("<stage stagenum=\"{0}\"/>", stageNum);
        }
        m.Ts++;
        return Reply(0, "<ts>" + m.Ts + "</ts>" + xml.Append("</data>"));
    }

    Member ByFacebookId(string facebookId)
    {
        return facebookId == "" ? null : members.Find(m => m.FacebookId == facebookId);
    }

    // The friends that are members, in the order they were saved.
    List<Member> FriendMembers(Member m)
    {
        return m.Friends.Select(ByFacebookId).Where(friend => friend != null && friend != m).Distinct().ToList();
    }

    string SaveUserFriend(Member m, Fields f)
    {
        var xml = new StringBuilder("<data>");
        if (f.Int("friend") == 1)
        {
            for (int i = 0; i < f.Int("friendcount"); i++)
            {
                string id = f.Text("f_id[" + i + "]");
                if (id == "") continue;
                if (!m.Friends.Contains(id)) m.Friends.Add(id);
                Member friend = ByFacebookId(id);
                xml.AppendFormat("<friend f_id=\"{0}\" nid=\"{1}\"/>", Esc(id), friend == null ? 0 : friend.MemberNo);
            }
        }
        return Reply(0, xml.Append("</data>").ToString());
    }

    string GetFriendStageNum(Member m, Fields f)
    {
        var xml = new StringBuilder("<data>");
        foreach (Member friend in FriendMembers(m))
            xml.AppendFormat("<stagenum nid=\"{0}\" stagenum=\"{1}\"/>", friend.MemberNo, friend.StageNum);
        return Reply(0, xml.Append("</data>").ToString());
    }

    string GetFriendStageRank(Member m, Fields f)
    {
        var xml = new StringBuilder("<data>");
        List<Member> friends = FriendMembers(m);
        for (int i = 0; i < f.Int("stagecount"); i++)
        {
            int stageNum = f.Int("stagenum[" + i + "]");
            xml.AppendFormat("<stagenum stagenum=\"{0}\"/>", stageNum);
            var points = friends.Where(friend => friend.Stages.ContainsKey(stageNum))
                .Select(friend => (friend.MemberNo, friend.Stages[stageNum].Point))
                .OrderByDescending(p => p.Point);
            foreach (var p in Page(points, f))
                xml.AppendFormat("<stagepoint stagenum=\"{0}\" nid=\"{1}\" point=\"{2}\"/>", stageNum, p.MemberNo, p.Point);
        }
        return Reply(0, xml.Append("</data>").ToString());
    }

    string GetFriendStageChallenge(Member m, Fields f)
    {
        var xml = new StringBuilder("<data>");
        var ranked = FriendMembers(m).Where(friend => friend.ChallengeRecord > 0).OrderByDescending(friend => friend.ChallengeRecord);
        foreach (Member friend in Page(ranked, f))
            xml.AppendFormat("<challenge nid=\"{0}\" record=\"{1}\" charId=\"{2}\" skillId_00=\"{3}\" skillId_01=\"{4}\" skillId_02=\"{5}\"/>",
                friend.MemberNo, friend.ChallengeRecord, friend.ChallengeCharId,
                friend.ChallengeSkillId[0], friend.ChallengeSkillId[1], friend.ChallengeSkillId[2]);
        return Reply(0, xml.Append("</data>").ToString());
    }

    static void AddLogs(Fields f, string countName, string fieldName, List<string> logs)
    {
        for (int i = 0; i < f.Int(countName); i++) logs.Add(f.Text(fieldName + "[" + i + "]"));
    }

    string SaveActionLog(Member m, Fields f)
    {
        AddLogs(f, "actioncount", "a_log", m.ActionLogs);
        AddLogs(f, "gamecount", "g_log", m.GameLogs);
        return Reply(0, "<data/>");
    }

    string SavePurchaseLog(Member m, Fields f)
    {
        AddLogs(f, "purchasecount", "p_log", m.PurchaseLogs);
        return Reply(0, "<data/>");
    }
}
