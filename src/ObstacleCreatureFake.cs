/*
 * An obstacle whose dead state is a settable flag instead of a frame; its controlling creature
 * moves it and releases it from its field.
 */
using UnityEngine;

public class ObstacleCreatureFake : Obstacle
{
	private bool m_FakeDead;

	protected bool m_IsLockedToField;

	public bool FakeDead
	{
		get
		{
			return m_FakeDead;
		}
		set
		{
			m_FakeDead = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		m_FakeDead = false;
		m_IsLockedToField = true;
	}

	public void updatePosition()
	{
		base.transform.position = m_ControllingCreature.transform.position;
		if (m_ChainTick != null)
		{
			m_ChainTick.transform.position = base.transform.position;
		}
	}

	public void clearFieldLock()
	{
		// Guarded so the obstacle is removed from its field only once.
		if (m_IsLockedToField)
		{
			m_IsLockedToField = false;
			ParentField.RemoveObject(this);
		}
	}

	public override bool isDead()
	{
		return m_FakeDead;
	}
}
