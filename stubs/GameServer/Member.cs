// Stand-in for the game's server: the store, one Member per player, kept in memory only.
using System.Collections.Generic;

public partial class GameServer
{
    public class Member
    {
        public int MemberNo;
        public string AndroidId = "";
        public string FacebookId = "";
        public List<string> Userkeys = new List<string>(); // each login's; an earlier device's stays valid
        public int Ts; // 0: nothing saved yet; +1 at each save_userdata_all and save_userstage

        // dynamic
        public int CharacterId = 1, Coin, Heart = 5, StageNum;
        public int[] TCharge = new int[3];
        public int[] SkillId = new int[3];

        // challenge
        public int ChallengeRecord, ChallengeCharId = 1;
        public int[] ChallengeSkillId = new int[3];

        // inventory and bonus stages
        public List<int> Chars = new List<int>();
        public List<(int SkillType, int Level)> Skills = new List<(int SkillType, int Level)>();
        public List<int> BonusStages = new List<int>();

        public SortedDictionary<int, (int Point, int Star)> Stages = new SortedDictionary<int, (int Point, int Star)>();
        public List<string> Friends = new List<string>(); // facebook ids
        public List<(int Category, int Id, int Count)> Rewards = new List<(int Category, int Id, int Count)>(); // not yet given

        public List<string> ActionLogs = new List<string>();
        public List<string> GameLogs = new List<string>();
        public List<string> PurchaseLogs = new List<string>();
    }

    readonly List<Member> members = new List<Member>();

    /// <summary>The member joined by that androidId, or null.</summary>
    public Member FindMember(string androidId)
    {
        lock (members) return members.Find(m => m.AndroidId == androidId);
    }

    /// <summary>Adds a reward the member gets at its next get_userreward.</summary>
    public void GiveReward(int memberNo, int category, int id, int count)
    {
        lock (members)
        {
            Member member = members.Find(m => m.MemberNo == memberNo);
            if (member == null) throw new System.ArgumentException("no member " + memberNo);
            member.Rewards.Add((category, id, count));
        }
    }
}
