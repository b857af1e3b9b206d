/*
 * A moving creature that carries an ObstacleCreatureFake on the same GameObject. Each physics step
 * moves the fake to the creature, and each step or arrival hands the fake the creature's current
 * field, so the workable obstacle follows it. Random wandering either performs a configured AI
 * action by chance or moves to a neighbouring field, avoiding the one it just left.
 */
using UnityEngine;

public class ObstacleCreature : CreatureBase
{
	protected ObstacleCreatureFake m_FakeObstacle;

	protected bool m_AttackMode;

	protected bool m_ActingRandomly;

	protected Field m_PrevRandomField;

	protected override void Awake()
	{
		base.Awake();
		// The creature starts on the fake obstacle's field.
		m_FakeObstacle = GetComponent<ObstacleCreatureFake>();
		ParentField = m_FakeObstacle.ParentField;
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		m_FakeObstacle.updatePosition();
	}

	public override void OnArrival(Field target)
	{
		base.OnArrival(target);
		m_FakeObstacle.ParentField = target;
		m_ParentField = target;
		// While wandering and not busy, each arrival starts the next random move.
		if (!Busy && m_ActingRandomly)
		{
			RandomMove();
		}
	}

	protected override void Step()
	{
		base.Step();
		m_FakeObstacle.ParentField = m_ParentField;
	}

	public virtual void OnFakeActionStarted()
	{
	}

	public virtual void OnFakeCreatureArrived(float workTime = 0f)
	{
	}

	public virtual void OnNonPlayerCreatureArrived()
	{
	}

	public virtual void OnFakeActionFinished()
	{
		// Clearing the flag makes the fake report itself as not dead, so it cannot be worked
		// again.
		m_FakeObstacle.FakeDead = false;
	}

	public virtual void PerformAIAction(string action)
	{
	}

	protected virtual void killYourself()
	{
		m_FakeObstacle.clearFieldLock();
		Object.Destroy(m_FakeObstacle.gameObject);
		Object.Destroy(base.gameObject);
	}

	public void RandomMove(bool dontRandomize = false)
	{
		if (m_ActingRandomly && !(m_ParentField == null))
		{
			setAnimation("Run");
			// ActionChance is a probability per move; at 0.2, about one move in five runs the
			// behaviour instead.
			if (!dontRandomize && Random.value < m_CreatureData.Balance.ActionChance)
			{
				string randomBehavior = m_CreatureData.Balance.RandomBehavior;
				if (!string.IsNullOrEmpty(randomBehavior))
				{
					PerformAIAction(randomBehavior);
					return;
				}
			}
			Field randomNeighbor = m_ParentField.getRandomNeighbor(m_PrevRandomField, this);
			if (randomNeighbor == null)
			{
				// At a dead end the creature falls back to the field it came from.
				randomNeighbor = m_PrevRandomField;
			}
			// Remembered so the next pick avoids stepping straight back.
			m_PrevRandomField = m_ParentField;
			Goto_simple(randomNeighbor);
		}
	}
}
