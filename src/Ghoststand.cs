/*
 * A creature stand for Ghosthunter workers; when its action finishes, it fires GhostHunterActive,
 * which GhostSpawner listens for.
 */
using UnityEngine;

public class Ghoststand : Creaturestand
{
	protected override void Start ()
	{
		m_WorkerName = "Ghosthunter";
		m_WorkerType = HumanResourceType.Ghosthunter;
		
		base.Start();
	}
	
	protected override void OnActionFinish()
	{
		Singleton<EventManager>.Instance.Trigger(GameEvent.GhostHunterActive, this);
		base.OnActionFinish();
	}
}
