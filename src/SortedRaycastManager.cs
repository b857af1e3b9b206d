/*
 * Routes single-touch pointer events to objects hit by registered SortedRaycast components, trying
 * them in ascending z order and taking the first hit. Each frame, Update recomputes the active
 * object, sends exit and enter messages when it changes, sends an over message while it exists,
 * and sends down and up messages on the edges of mouse button 0. A lock, set by a pinch, multiple
 * touches, or a touch that moves onto a different hit, stops raycasting until every touch is
 * released. InteractWith tells other code whether an object is hovered now, was hovered last
 * frame, or is the pressed object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SortedRaycastManager : Singleton<SortedRaycastManager>
{
	public class SortRaycast : IComparer<SortedRaycast>
	{
		/// <summary>
		/// Sorts by ascending world z, so with z values 5 and 1 the component at 1 is tried first;
		/// components with equal z have no defined order.
		/// </summary>
		public int Compare(SortedRaycast raycast1, SortedRaycast raycast2)
		{
			var z1 = raycast1.transform.position.z;
			var z2 = raycast2.transform.position.z;

			if(z1 > z2)
			{
				return 1;
			}
			else if(z1 < z2)
			{
				return -1;
			}

			return 0;
		}
	}
		
	private List<SortedRaycast> m_Raycasts = new List<SortedRaycast>();
	private GameObject m_ActiveObject;
	private GameObject m_LastActiveObject;
	private GameObject m_MouseDownObject;
	private String m_OnMouseEnterMessage = "OnSortedMouseEnter";
	private String m_OnMouseExitMessage = "OnSortedMouseExit";
	private String m_OnMouseOverMessage = "OnSortedMouseOver";
	private String m_OnMouseDownMessage = "OnSortedMouseDown";
	private String m_OnMouseUpMessage = "OnSortedMouseUp";
	private String m_OnMouseUpAsButtonMessage = "OnSortedMouseUpAsButton";
	private IComparer<SortedRaycast> m_Comparer;
	private SendMessageOptions m_MessageOptions = SendMessageOptions.DontRequireReceiver;
	private CameraPinch m_CameraPinch;
	private bool m_Lock;

	public override void Awake() 
	{
		if(m_Comparer == null)
		{
			m_Comparer = new SortRaycast();
		}

		m_CameraPinch = GameObject.FindObjectOfType<CameraPinch>();
	}

	private void Start()
	{
		m_ActiveObject = null;
		m_LastActiveObject = null;
		m_MouseDownObject = null;
	}

	public void Add(SortedRaycast raycast)
	{
		// Duplicates are ignored, and the list is re-sorted on each add using the z values at that
		// moment; later movement does not reorder it.
		if(m_Raycasts.Contains(raycast))
		{
			return;
		}

		m_Raycasts.Add(raycast);

		if(m_Raycasts.Count > 1)
		{
			m_Raycasts.Sort(m_Comparer);
		}
	}

	public void Remove(SortedRaycast raycast)
	{
		m_Raycasts.Remove(raycast);
	}

	public bool InteractWith(GameObject gameObject)
	{
		if(m_ActiveObject == gameObject)
		{
			return true;
		}
		
		if(m_LastActiveObject == gameObject)
		{
			return true;
		}
		
		if(m_MouseDownObject == gameObject)
		{
			return true;
		}

		return false;
	}

	private void Update()
	{
		// Lock de raycast, para evitar "clickar" em um objeto enquanto estiver movendo a parede.
		// Libera o raycast quando soltar o touch.
		if(Input.touchCount == 0)
		{
			// The lock clears only in a frame with no touches, and the checks below can set it
			// again in that same frame.
			m_Lock = false;
		}

		if(m_CameraPinch != null)
		{
			if(m_CameraPinch.IsPinching)
			{
				m_Lock = true;
			}
		}

		if(Input.touchCount > 1)
		{
			m_Lock = true;
		}

		var mouseDown = Input.GetMouseButtonDown(0);
		var mouseUp = Input.GetMouseButtonUp(0);
		
		// Last frame's object is kept before recomputing so that exit and enter can be sent when
		// the object changes.
		m_LastActiveObject = m_ActiveObject;

		// Only a single unlocked touch raycasts; with no touch at all, the active object is null.
		if(Input.touchCount == 1 && !m_Lock)
		{
			m_ActiveObject = Raycast();
		}
		else
		{
			m_ActiveObject = null;
		}

		if(m_ActiveObject != m_LastActiveObject && Input.touchCount > 0)
		{
			// If a touch moves while the hit changes, such as sliding from A to B, input locks
			// until release and A receives only an exit.
			if(Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				m_Lock = true;
				m_ActiveObject = null;
			}
		}

		if(m_LastActiveObject != m_ActiveObject)
		{
			if(m_LastActiveObject != null)
			{
				m_LastActiveObject.SendMessage(m_OnMouseExitMessage, m_MessageOptions);
			}

			if(m_ActiveObject != null)
			{
				m_ActiveObject.SendMessage(m_OnMouseEnterMessage, m_MessageOptions);
			}
		}

		if(mouseDown && !m_Lock)
		{
			m_MouseDownObject = m_ActiveObject;
		}

		if(m_ActiveObject != null)
		{
			m_ActiveObject.SendMessage(m_OnMouseOverMessage, m_MessageOptions);

			if(mouseDown)
			{
				m_ActiveObject.SendMessage(m_OnMouseDownMessage, m_MessageOptions);
			}
			else if(mouseUp)
			{
				m_ActiveObject.SendMessage(m_OnMouseUpMessage, m_MessageOptions);

				// The up-as-button message fires only when the release lands on the object
				// recorded at press, and that record is then cleared.
				if(m_ActiveObject == m_MouseDownObject)
				{
					m_ActiveObject.SendMessage(m_OnMouseUpAsButtonMessage, m_MessageOptions);
					m_MouseDownObject = null;
				}
			}
		}
	}

	private GameObject Raycast()
	{
		// Returns the first hit in sorted order, so a hit on a lower-z component hides the hits of
		// those after it.
		foreach(SortedRaycast raycast in m_Raycasts)
		{
			var gameObject = raycast.Raycast();

			if(gameObject != null)
			{
				return gameObject;
			}
		}

		return null;
	}
}
