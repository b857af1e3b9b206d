/*
 * Runs a leveled building that houses spawned worker creatures. Each spawn instantiates
 * m_spawnPrefab beside the building, homes it in the attached HomeObject, registers it with
 * ResourceManager under m_WorkerType and passes it to ChainManager. Spawns happen at Start when
 * the level is above zero, once per gained level on Load, and after each finished action. The
 * build icon shows only at level 0, which isDead also reports as dead.
 */
using UnityEngine;
using System;

public class Creaturestand : LevelingObstacle {
	public GameObject m_BuildIcon;
	public UnityEngine.Object m_spawnPrefab;
	protected string m_WorkerName = "Creature";
	
	protected HumanResourceType m_WorkerType;

	private Worker m_inhabitant;
	private HomeObject m_HomeObject;
	
	protected override void Start()
	{
		base.Start();
		
		m_HomeObject = GetComponent<HomeObject>();
		m_HomeObject.ParentField = ParentField;
		
		setLevel(m_FrameAssist.Frame, true);
		
		if (m_level > 0)
		{
			SpawnCreature();
		}
    }

    public override void Load(StateContext ctx)
    {
		int levelCtx = Convert.ToInt32(ctx["level"]);
		// Spawns once for each level between the current and the saved level, e.g. current 1 and
		// saved 3 gives two spawns; a saved level at or below the current one spawns none.
		for (int i = m_level; i < levelCtx; i++)
		{
			SpawnCreature();
		}
    	
    	base.Load(ctx);
    }

    protected override void OnActionFinish()
	{
		SpawnCreature();
		
		base.OnActionFinish();
	}

	protected override void setLevel(int level, bool init)
	{
		base.setLevel(level, init);
		
		Utils.SetVisible(m_BuildIcon, level == 0);
	}
	
	private void SpawnCreature(bool init = false)
	{
		// The spawn position is the first entry of ParentField's neighbor list, so the order
		// Field.Awake built that list in decides where creatures appear.
		GameObject newChichken = Instantiate(m_spawnPrefab, ParentField.getNeighbor(0).transform.position, Quaternion.identity) as GameObject;
		Worker workerScript = newChichken.GetComponent<Worker>();
		workerScript.setHome(m_HomeObject);
		workerScript.ParentField = ParentField;
		m_inhabitant = workerScript;
		
		Singleton<ResourceManager>.Instance.AddHumanResource(m_WorkerType, workerScript);
		newChichken.name = m_WorkerName + Singleton<ResourceManager>.Instance.GetHumanResourceCount(m_WorkerType);
		
		if (!init)
		{
			Singleton<ChainManager>.Instance.startNextChainedTask(workerScript);
		}
	}

	public override bool isDead()
	{
		return (m_level == 0);
	}
	
	protected override void OnLevelFinished()
	{
		base.OnLevelFinished();
		
		if (m_inhabitant != null && m_inhabitant.IsAtHome)
		{
			m_inhabitant.ChangeVisibility(true);
			m_inhabitant.setHappy();
		}
	}
}
