/*
 * Worker subtype that marks itself as an Animalhunter resource during Awake.
 */
using UnityEngine;

public class Animalhunter : Worker
{
	protected override void 	Awake                  ()
	{
		base.Awake ();
		m_HumanResourceType = HumanResourceType.Animalhunter;
	}
}
