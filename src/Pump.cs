/*
 * Runs a water pump that is first built like any obstacle. Once built, it restarts water spawning
 * for each creature that arrives, using the pump's WaterSpawner. The build icon is visible only
 * while the pump is dead. Reserved is cleared through the spawner's end callback.
 */
using UnityEngine;

public class Pump : Obstacle 
{
    public GameObject m_BuildIcon;

    private bool m_bIsReserved;
    private WaterSpawner m_WaterSpawner;

    public bool Reserved
    {
        get { return m_bIsReserved;}
        set { m_bIsReserved = value; }
    }

    protected override void Start()
    {
        base.Start();
        Utils.SetVisible(m_BuildIcon, isDead());

        m_WaterSpawner = GetComponent<WaterSpawner>();
        WaterSpawner.OnWaterSpawnEndDelegate callback = OnWaterSpawnEnd;
        m_WaterSpawner.RegisterOnWaterSpawnEndDelegate(callback);

        // Starts unreserved. In this class only the spawn-end callback clears it, and the public
        // setter is how it gets set.
        Reserved = false;
    }

    public override void OnCreatureArrived(CreatureBase creature)
    {
        if (!isDead())
        {
            Waterguy waterguy = creature as Waterguy;
            // Once the pump is built, an arriving creature does not go through base arrival. It is
            // cast to Waterguy and restarts spawning from this pump's spawner.
            waterguy.restartSpawn(m_WaterSpawner);
            return;
        }
            
        base.OnCreatureArrived(creature);
    }

    protected override void OnActionFinish()
    {
        base.OnActionFinish();
        Utils.SetVisible(m_BuildIcon, false);
    }

    private void OnWaterSpawnEnd()
    {
        Reserved = false;
    }

}
