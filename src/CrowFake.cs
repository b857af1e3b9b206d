/*
 * Fake obstacle of a crow that, once the mother Crow's group setup sets MotherCrowFake, forwards
 * its chained state, creature-sent check and click handling to the mother's fake, so a crow group
 * acts as a single target; without a mother it behaves as its base class.
 */
using UnityEngine;

public class CrowFake : ObstacleCreatureFake 
{
	private CrowFake m_MotherCrowFake;
	
	public CrowFake MotherCrowFake { get { return m_MotherCrowFake; } set { m_MotherCrowFake = value; } }
	
	public override bool Chained
	{
		get
		{
			if (m_MotherCrowFake != null)
			{
				return m_MotherCrowFake.Chained;
			}
			else
			{
				return base.Chained;
			}
		}
		set
		{
			if (m_MotherCrowFake != null)
			{
				m_MotherCrowFake.Chained = value;
			}
			else
			{
				base.Chained = value;
			}
		}
	}
	
	public override bool areAnyCreaturesSent()
	{
		if (m_MotherCrowFake != null)
		{
			return m_MotherCrowFake.areAnyCreaturesSent();
		}
		else
		{
			return base.areAnyCreaturesSent();
		}
	}
	
	public override void OnSortedMouseUp()
	{
		if (m_MotherCrowFake != null)
		{
			m_MotherCrowFake.OnSortedMouseUp();
		}
		else
		{
			base.OnSortedMouseUp();
		}
	}
}
