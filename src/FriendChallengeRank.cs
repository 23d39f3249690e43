/*
 * Stores one friend's challenge record, character and three equipped skill ids, and supplies a
 * comparison that sorts such entries from best to worst record.
 */
using UnityEngine;

public class FriendChallengeRank
{
	public string id;
	public int    record;
	public int[]  skillId = new int[3];
	public int    charId = 0;
	public string name = null;
	public bool   myself = false;

	public FriendChallengeRank( string id_, string name_, int record_, int charId_, int skillId00, int skillId01, int skillId02, bool myself_ )
	{
		id = id_;
		name = name_;
		record = record_;
		charId = charId_;
		skillId[0] = skillId00;
		skillId[1] = skillId01;
		skillId[2] = skillId02;
		myself = myself_;
	}
	
	public static int SortDescByRecord( FriendChallengeRank a, FriendChallengeRank b )
	{	
		if( a.record < b.record ) return 1;
		if( a.record > b.record ) return -1;

		// On a tied record the current user goes first only when the record is above 0. For
		// example, both at 500 with a as myself returns -1, while a tie at 0 returns 0.
		if(a.myself && a.record > 0 && b.myself == false) return -1;
		if(b.myself && b.record > 0 && a.myself == false) return 1;
		return 0;
	}

	public override string ToString()
	{
		return string.Format("[FriendChallengeRank] id {0}, record {1}, skill00 {2}, skill01 {3}, skill02 {4}", id, record, skillId[0], skillId[1], skillId[2]);
	}
}
