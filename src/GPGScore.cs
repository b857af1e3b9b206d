/*
 * One leaderboard score entry: raw and formatted rank and score, plus the player's id and avatars.
 */
using UnityEngine;
using Prime31;

	
public class GPGScore : DTOBase
{
	public string leaderboardId;
	public double rank;
	public double writeTimestamp;
	public string avatarUrl;
	public string avatarUrlHiRes;
	public string formattedRank;
	public double value;
	public string playerId;
	public string formattedScore;
	public string displayName;
}
