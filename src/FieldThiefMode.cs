/*
 * Handles a click on a field in thief mode. While the level runs and the thief is not escaping, it
 * sends the thief worker to the field, or plays a blocked sound and subtitle when the field is
 * unreachable.
 */
using UnityEngine;

public class FieldThiefMode : Field
{
	public FieldThiefMode() {}
	
	public virtual void OnSortedMouseUp()
	{
		if (!GameWorld.Instance.IsLevelStarted || GameWorld.Instance.IsLevelFinished) { return; }
		if (GameWorld.Instance.ThiefModeWorker.ThiefModeEscaping) { return; }
		
		if (!IsReachable)
		{
			Singleton<AudioManager>.Instance.PlayFX("g_path_blocked", transform);
			IngameMenu.Instance.showSubtitle(IngameSubtitles.SubtitleType.NoAcess, false);
			return;
		}
		
		GameWorld.Instance.ThiefModeWorker.Goto(this);
	}
}
