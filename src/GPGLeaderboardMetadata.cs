/*
 * Data holder for one leaderboard's metadata; order is stored as a double.
 */
using UnityEngine;
using Prime31;
public class GPGLeaderboardMetadata : DTOBase
{
	public string title;
	public double order;
	public string leaderboardId;
	public string iconUrl;
}
