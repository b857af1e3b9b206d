/*
 * Runs a storage obstacle. Creatures that arrive carrying something are handed to their
 * OnStorageArrival, and all others go through normal obstacle arrival. The build icon is visible
 * only while the storage is dead.
 */
using UnityEngine;

public class Storage : Obstacle 
{
	public GameObject m_BuildIcon;
	
    protected override void Start()
    {
		base.Start();
		Utils.SetVisible(m_BuildIcon, isDead());
    }
    
    public override void OnCreatureArrived(CreatureBase creature)
    {
        if(creature.isCarrying())
        {
            creature.OnStorageArrival();
        }
        else
        {
            base.OnCreatureArrived(creature); 
        }
    }
    
    protected override void OnActionFinish()
    {
		base.OnActionFinish();
		Utils.SetVisible(m_BuildIcon, false);
    }
}
