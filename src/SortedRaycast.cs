using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class SortedRaycast : MonoBehaviour 
{
	// Raycast buffer is allocated upon raycast manager start
	static int HITS_BUFFER_SIZE			= 32 * 5 * 3;	// 5 positions * 32 avg. amount of hits per raycast * 3 optimization factor
	static int HITS_SINGLE_BUFFER_SIZE  = HITS_BUFFER_SIZE / 5;	

	/// <summary>
	/// Priority used for hit objects without a RaycastMonoBehavior.
	/// </summary>
	public static int 		DEFAULT_PRIORITY;	// this is the opened window raycast priority

	RaycastHit2D[]		m_HitsBuffer;			// will be preallocated
	RaycastHit2D[]		m_HitsSingleBuffer;		// one for a raycast to save code of merging each individual one
	int					m_HitsCount;			// no. of hits the last raycast returned
	IComparer<RaycastHit2D>		m_Comparer;		// sorter function
    [SerializeField]
	int[]				m_LayerIdToSortOrder;	// contains all sorting layers ordered
	
	// access layer rank 
	public int[] LayerIdToSortOrder { get { return m_LayerIdToSortOrder; } set { m_LayerIdToSortOrder = value; } }
	public IComparer<RaycastHit2D> Comparer { get { return m_Comparer; } set { m_Comparer = value; } }

	void		Awake          ()
	{
		// A comparer assigned before Awake is kept; otherwise hits are ordered by render order.
		if (m_Comparer == null) 
			m_Comparer = new SortByRenderOrder(camera, m_LayerIdToSortOrder); 	// declare a default comparer

		m_HitsBuffer 		= new RaycastHit2D[HITS_BUFFER_SIZE];				// preallocate static
		m_HitsSingleBuffer 	= new RaycastHit2D[HITS_SINGLE_BUFFER_SIZE];
		m_HitsCount 		= 0;
		
		Singleton<SortedRaycastManager>.Instance.Add(this);
	}
	
	/// <summary>
	/// Returns the topmost object under the pointer, or null when none of the five rays hits.
	/// </summary>
	public GameObject 	Raycast       ()
	{
		Vector2		rayCastPosition 	= (Vector2)camera.ScreenToWorldPoint(Input.mousePosition);
		
		// World units; the four extra rays widen the tap area where touch accuracy is low.
		float		bonus_range		= 26.0f; // this may need to be adjusted
		
		// five raycasts, 1=middle,+-x,+-y
		// on some devices accuracy is low, and raycasts might return empty 
		m_HitsCount = RaycastNonAllocAdd(rayCastPosition, m_HitsBuffer, 0);	// initial raycast
		// additional raycast
		m_HitsCount += RaycastNonAllocAdd(new Vector2(rayCastPosition.x - bonus_range, rayCastPosition.y), m_HitsBuffer, m_HitsCount);
		m_HitsCount += RaycastNonAllocAdd(new Vector2(rayCastPosition.x + bonus_range, rayCastPosition.y), m_HitsBuffer, m_HitsCount);
		m_HitsCount += RaycastNonAllocAdd(new Vector2(rayCastPosition.x, rayCastPosition.y - bonus_range), m_HitsBuffer, m_HitsCount);
		m_HitsCount += RaycastNonAllocAdd(new Vector2(rayCastPosition.x, rayCastPosition.y + bonus_range), m_HitsBuffer, m_HitsCount);
		if (m_HitsCount == 0)
			return null;
		
		// sort every hit
		Array.Sort(m_HitsBuffer, 0, m_HitsCount, m_Comparer);
		
		return m_HitsBuffer[0].collider.gameObject;
	}
	
	// returns amount of raycast, merges the result to the total buffer. has a better performance than !alloc raycasts.
	int RaycastNonAllocAdd(Vector2 position, RaycastHit2D[] buffer, int destinationIndex)
	{
		int			hitsCount = 0;

		// A zero direction vector tests only the point itself. Layer 2 is always masked out, along
		// with layers the camera does not draw.
		hitsCount = Physics2D.RaycastNonAlloc(position, Vector2.zero, m_HitsSingleBuffer,
                                              float.PositiveInfinity, (camera.cullingMask) & ~(1 << 2));
		// copy sinlge hits to buffer, 
		if (hitsCount > 0)
			Array.Copy(m_HitsSingleBuffer, 0, m_HitsBuffer, destinationIndex, hitsCount);

		return hitsCount;
	}
	
	// private class, made in order to access renderer information
	private class SortByRenderOrder : IComparer<RaycastHit2D>
	{
        private GameObject object1;
        private GameObject object2;
        private Renderer renderer1;
        private Renderer renderer2;
        private RaycastMonoBehavior behavior1;
        private RaycastMonoBehavior behavior2;

		int[] m_LayerIdToSortOrder;
		Camera	m_Camera;
			
		public SortByRenderOrder(Camera camera, int[] layerIdToSortOrder)
		{
			m_Camera = camera;
			m_LayerIdToSortOrder = layerIdToSortOrder;
		}
		
		/// <summary>
		/// Order: higher sorting layer first, then higher priority, then, for equal positive
		/// priority, nearer to the pointer, otherwise higher sortingOrder.
		/// </summary>
		public int Compare(RaycastHit2D hit1, RaycastHit2D hit2)
		{
			object1 = hit1.collider.gameObject; 
			object2 = hit2.collider.gameObject;	
		
			// get renderes
			renderer1 = object1.renderer;
			renderer2 = object2.renderer;
			
			// A hit without a renderer ties with everything, so its place in the result is not
			// defined.
			if (renderer1 == null || renderer2 == null)
				return 0;
			
			// get sorting layer.order
			int sortingOrder1 = m_LayerIdToSortOrder[renderer1.sortingLayerID];
			int sortingOrder2 = m_LayerIdToSortOrder[renderer2.sortingLayerID];
			
			// Sort by layer order
            if (sortingOrder1 > sortingOrder2)
            {
                return -1;
            }
            else if (sortingOrder1 < sortingOrder2) { return 1; }

            // sort by prioriy
            behavior1 = object1.GetComponent<RaycastMonoBehavior>();
            behavior2 = object2.GetComponent<RaycastMonoBehavior>();

            int priority1 = (behavior1 != null) ? behavior1.GetRaycastPriority() : DEFAULT_PRIORITY;
            int priority2 = (behavior2 != null) ? behavior2.GetRaycastPriority() : DEFAULT_PRIORITY;

            if (priority1 != priority2)
            {
                if (priority1 < priority2)
                {
                    return 1;
                }
                else if (priority1 > priority2)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            else if (priority1 > 0 && priority1 == priority2)
            {
                Vector2 me = m_Camera.ScreenToWorldPoint(Input.mousePosition);
                float dist = Vector2.Distance(object1.transform.position, me);
                float dist2 = Vector2.Distance(object2.transform.position, me);
                if (dist > dist2)
                {
                    return 1;
                }
                else if (dist < dist2)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            else { 
                // sort by sorting order 
                if (renderer1.sortingOrder < renderer2.sortingOrder)
                {
                    return 1;
                }
                else if (renderer1.sortingOrder > renderer2.sortingOrder)
                {
                    return -1;
                }

                return 0;
            }
		}
	}
}
