/*
 * Holds display data for one trophy entry as settable properties. Awake starts it with no progress
 * and 0 percent, leaving the other values for the code that fills it.
 */
using UnityEngine;

public class TrophyAward : MonoBehaviour
{
	public string TrophyID { get; set; }
	public string TrophyRealIDName { get; set; }
	public string TrophyRealIDDesc { get; set; }
	public string TrophyRealIDUnlock { get; set; }
	public int TrophyLevel { get; set; }
	public float TrophyProgressPercent { get; set; }
	public bool HasProgress { get; set; }
	public int currentValue { get; set; }
	public int finalValue { get; set; }
	
	private void Awake()
	{
		HasProgress = false;
		TrophyProgressPercent = 0f;
	}
}
