/*
 * Base component whose raycast priority is SortedRaycast.DEFAULT_PRIORITY unless a subclass
 * overrides it.
 */
using UnityEngine;

public class RaycastMonoBehavior : MonoBehaviour
{
	public virtual int GetRaycastPriority() { return SortedRaycast.DEFAULT_PRIORITY; }
}
