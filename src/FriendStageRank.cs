/*
 * Pairs a friend id with a game point score and offers a comparison that orders entries by
 * descending score, returning 0 for equal scores.
 */
using UnityEngine;

public class FriendStageRank
{
	public string id;
	public int gamePoint;
	public int time;

	public FriendStageRank( string _id, int _gamePoint )
	{
		id = _id;
		gamePoint = _gamePoint;
	}

	public static int SortDescByGamePoint( FriendStageRank a, FriendStageRank b )
	{
		if( a.gamePoint < b.gamePoint ) return 1;
		if( a.gamePoint > b.gamePoint ) return -1;
		return 0;
	}

	public override string ToString()
	{
		return string.Format("[FriendStageRank] id {0}, gamePoint {1}", id, gamePoint);
	}
}
