/*
 * Data holder for one player's id, display name and avatar URLs.
 */
using UnityEngine;
using Prime31;

	
public class GPGPlayerInfo : DTOBase
{
	public string avatarUrl;
	public string avatarUrlHiRes;
	public string name;
	public string playerId;
}
