/*
 * Data holder for one Play Games achievement's metadata. GPGPlatform.GetAchievementMetadata scans
 * a collection of these by achievementId. Every numeric value is stored as a double.
 */
using UnityEngine;
using Prime31;
public class GPGAchievementMetadata : DTOBase
{
	public string formattedCompletedSteps;
	public string achievementId;
	public string achievementDescription;
	public double numberOfSteps;
	public double type;
	public double lastUpdatedTimestamp;
	public string formattedNumberOfSteps;
	public double state;
	public double progress;
	public string revealedIconUrl;
	public string unlockedIconUrl;
	public string name;
	public double completedSteps;
}
