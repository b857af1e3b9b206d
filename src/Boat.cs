/*
 * A boat stays inactive on its field until spawnBoat activates it, counts as dead until then, and
 * tracks the creature assigned to it. Start reads its speed from the balance data, reserves and
 * flags its parent field, and takes the wake particle system from its first child. setDirection,
 * setMoving and the fast-run bonus event then drive the sprite frame and the wake.
 */
using UnityEngine;

public class Boat : ObjectBase 
{
	public Sprite[]	m_BoatNormalSprites;
	public Sprite[]	m_BoatCarrySprites;
	
	bool			m_bIsSpawned;
	CreatureBase	m_BoatUser;
	ParticleSystem	m_Wake;
	int 			m_nBoatSpeed;
	SpriteRenderer	m_SpriteRenderer;

	protected override void	Start          ()
	{
		base.Start();
		
		gameObject.SetActive(false);
		m_bIsSpawned = false;
		m_BoatUser = null;

		// The speed is read once here, and getBoatSpeed returns this cached value.
		m_nBoatSpeed	= Singleton<BalanceManager>.Instance.GetCreatureById("boat").Speed;

		m_SpriteRenderer = GetComponent<SpriteRenderer>();

		ParentField.reserveForBoat(this, null);
		ParentField.setHasBoat(this);
		
		// The wake must be the first child's ParticleSystem, because spawnBoat, setDirection,
		// setMoving and the bonus handler all use it.
		m_Wake = transform.GetChild(0).gameObject.GetComponent<ParticleSystem>();

		Singleton<EventManager>.Instance.Bind(GameEvent.BonusFastRun, this, delegate(object param) { OnBonusFastRun(); });
	}
	
	public override bool	isDead()
    {
		return !m_bIsSpawned;
	}
	public bool		isSpawned()
    {
		return m_bIsSpawned;
	}
	/// <summary>
	/// Passing true leaves the parent field's reachability unchanged. The wake starts stopped until
	/// setMoving(true).
	/// </summary>
	public void 	spawnBoat(bool dontMakeReachable)
    {
		gameObject.SetActive(true);
		m_bIsSpawned = true;
		
		if (!dontMakeReachable) 
			ParentField.makeReachable(null);
		
		m_Wake.Stop();
	}

	/// <summary>
	/// The old field loses the object and its boat flag before the new field gains both.
	/// ParentField is updated last so the old field can still be reached while detaching. The same
	/// field does nothing, and null only detaches.
	/// </summary>
	public void		reassignField(Field field)
    {
		if (ParentField == field) 
			return;
		
		if (ParentField != null) 
        {
			ParentField.RemoveObject(this);
			ParentField.setHasBoat(null);
		}
		
		if (field != null) 
        {
			field.AssignObject(this);
			field.setHasBoat(this);
		}
		
		ParentField = field;
	}
	
	public void     assignUser(CreatureBase creature)
    {
		m_BoatUser = creature;
	}
	/// <summary>
	/// Null or a creature that isn't carrying gets the normal frames.
	/// </summary>
	public void		userInBoat(CreatureBase creature)
    {
		if (creature != null && creature.isCarrying())
			m_FrameAssist.ReplaceFrames(m_BoatCarrySprites);
		else
			m_FrameAssist.ReplaceFrames(m_BoatNormalSprites);
	}
	public bool		isThisUserAssigned(CreatureBase creature)
    {	
		if (!isUserAssigned())
			return false;
		
		return m_BoatUser == creature;
	}
	public bool     isUserAssigned()
    {
		return m_BoatUser != null;
	}
	public int		getBoatSpeed()
    {
		return m_nBoatSpeed;
	}
	/// <summary>
	/// Frames are 16 steps of 22.5 degrees. Direction 0 becomes 16, then 24, and wraps to frame 8;
	/// direction 8 becomes 8, then 16, and wraps to 0. The wake follows at frame × -22.5 - 90
	/// degrees, converted to radians.
	/// </summary>
	public void		setDirection(int direction)
    {
		// flip the direction by 180 deg
		direction = 16 - direction;
		// rotate the sprite by 90 deg because the original orientation of the boat is incorrect
		direction += 8; 
		
		if (direction > 15)
			direction -= 16;
		
		m_FrameAssist.Frame = 	direction;
		
		m_Wake.startRotation = Mathf.Deg2Rad * (direction * -22.5f - 90.0f);
	}
	
	/// <summary>
	/// Adds four 22.5-degree steps to the current frame and passes the result back through
	/// setDirection.
	/// </summary>
	public void		rotateForJobBy90Deg()
    {
		int		direction = m_FrameAssist.Frame;
		
		direction += 4;
		
		if (direction > 16)
			direction -= 16;
		
		setDirection(direction);
	}
	
	public void		setMoving(bool moving)
    {
		if (moving) 
			m_Wake.Play();
		else
			m_Wake.Stop();
	}
	/// <summary>
	/// With the bonus on, the wake emits twice as often with half the lifetime; otherwise it emits
	/// 10 per second with a 2-second lifetime.
	/// </summary>
	void OnBonusFastRun()
    {
		if (BonusMenu.FastRun) 
        {
            m_Wake.startLifetime = 1.0f;
            m_Wake.emissionRate = 20.0f;
		}
		else 
        {
            m_Wake.emissionRate = 10.0f;
            m_Wake.startLifetime = 2.0f;
		}
	}
}
