/*
 * Creature stand that configures its worker as Animalhunter, then runs base Start.
 */
using UnityEngine;

public class Animalstand : Creaturestand 
{	
	protected override void Start ()
	{
		m_WorkerName = "Animalhunter";
		m_WorkerType = HumanResourceType.Animalhunter;
		base.Start ();
	}
}
