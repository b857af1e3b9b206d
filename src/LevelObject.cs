using UnityEngine;

[RequireComponent(typeof(FrameAssist))]
public class LevelObject : MonoBehaviour {

	public string BalanceID;
	public string BalanceIDBase {
		get {
			// Strips trailing digits, so "tree12" gives "tree".
			return this.BalanceID.TrimEnd( new char[] { '1', '2', '3', '4', '5', '6', '7', '8', '9', '0' } );
		}
	}

	public BalanceManager.ObjectData Balance {
		get {
			return Singleton<BalanceManager>.Instance.GetObjectById( this.BalanceID );
		}
	}
	
	// how exact the pivot is kind of manual
	private Renderer m_Renderer;
	private Transform m_Transform;
	[SerializeField]
	private Vector2 m_SortPoint; // relative point to the bounds, where -1 means the bounds start = real pivot (no effect)
								// 1 means the bounds end = half pivot (half of the bounds will be drawn above, other half is basevalue)
	public Vector2 SortPoint {
		get {
			return m_SortPoint;
		}
		set {
			// Clamps each axis to [-1, 1].
			m_SortPoint = new Vector2( Mathf.Max( -1f, Mathf.Min( value.x, 1f ) ), Mathf.Max( -1f, Mathf.Min( value.y, 1f ) ) );
		}
	}
	
	// Use this for initialization
	void Start () {
		m_Renderer = GetComponent<SpriteRenderer>();
		if( m_Renderer == null )
			m_Renderer = GetComponent<ParticleSystem>().renderer;
		m_Transform = transform;
	}
	
	void FixedUpdate () {
		float adjust = m_Renderer.bounds.extents.y;
		
		// Lower objects draw in front. With y = 5, extents.y = 2 and SortPoint.y = 1 the order is
		// -3. The int cast truncates, so objects within one unit can tie.
		m_Renderer.sortingOrder = -(int)( m_Transform.position.y - m_SortPoint.y * adjust );
	}
}
