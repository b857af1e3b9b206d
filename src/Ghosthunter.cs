/*
 * A worker that sets its human resource type to Ghosthunter after the base Awake.
 */
using UnityEngine;

public class Ghosthunter : Worker
{
	protected override void Awake()
	{
		base.Awake();
		m_HumanResourceType = HumanResourceType.Ghosthunter;
	}
}
