/*
 * Shows a row of head objects above a home, one per inhabitant added through AddHead, and makes
 * visible only the heads of creatures that are currently at home. Heads and inhabitants live in
 * two parallel lists, so head i always belongs to inhabitant i. OnHomeEnter and OnHomeLeave re-run
 * the layout, and entering also passes the creature to the single registered callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomeObject : MonoBehaviour {

	private Field m_Field;
	public Field ParentField { set { m_Field = value; } get { return m_Field; } }
	private int m_CurrentAtHome;
	private List<GameObject> m_Heads;
	private List<CreatureBase> m_Inhabitants;
	public List<HomeHead> m_HeadPrefabs;
	public float m_XHeadOffset;
	public float m_YHeadOffset;
	public float m_XHeadSpace;

	public delegate void OnCreatureHomeReturn( CreatureBase creature );
	private OnCreatureHomeReturn m_OnHomeReturnCallback;
	
	public void OnHomeEnter( CreatureBase creature ) {
		UpdateHeads();
		if( m_OnHomeReturnCallback != null) {
			m_OnHomeReturnCallback(creature);
		}
	}
	public void OnHomeLeave( CreatureBase creature ) {
		UpdateHeads();
	}
	/// <summary>
	/// Holds one callback only, so each call replaces the one registered before.
	/// </summary>
	public void RegisterOnHomeReturnDelegate( OnCreatureHomeReturn callback ) {
		m_OnHomeReturnCallback = callback;
	}
	
	/// <summary>
	/// Hides all heads.
	/// </summary>
	public void HideAllHeads() {
		// Both lists stay null until the first AddHead.
		if(m_Heads == null){
			return;
		}
		foreach(GameObject head in m_Heads) {
			Utils.SetVisible(head, false);
		}
	}
	
	public void UpdateHeads() {
		if( m_Heads == null )
			return;
		float numAtHome = 0;
		foreach( CreatureBase creature in m_Inhabitants ) {
			if( creature.IsAtHome )
				numAtHome += 1.0f;
		}
		
		// Heads start left of centre. With 3 creatures at home and a spacing of 2, the offset
		// starts at -3 and the heads land at -3, -1 and 1 plus m_XHeadOffset.
		float offset = -numAtHome / 2.0f * m_XHeadSpace;
		for( int i = 0; i < m_Heads.Count; i++ ) {
			GameObject head = m_Heads[i];
			// Relies on AddHead having filled both lists in the same order.
			CreatureBase creature = m_Inhabitants[ i ];
			if( creature.IsAtHome ) {
				Utils.SetVisible( head, true );
				head.transform.localPosition = new Vector3( m_XHeadOffset + offset, m_YHeadOffset, transform.position.z );
				head.transform.localScale = Vector3.one;
				// Only heads that are shown move the offset, so absent creatures leave no gap.
				offset += m_XHeadSpace;
			} else {
				Utils.SetVisible( head, false );
			}
		}
	}
	
	public void AddHead( CreatureBase creature, string headName ) {
		if( m_Heads == null ) {
			m_Heads = new List<GameObject>();
			m_Inhabitants = new List<CreatureBase>();
		}
		m_Inhabitants.Add( creature );
		
		// headName must match the HeadName of some prefab. If none matches, Find returns null and
		// reading HeadObject throws.
		var head = Instantiate( m_HeadPrefabs.Find( (HomeHead head) => { return head.HeadName == headName; } ) .HeadObject ) as GameObject;
		head.transform.parent = this.gameObject.transform;
		m_Heads.Add( head );
		UpdateHeads();
	}

	void OnDestroy() {
		if( m_Heads != null ) {
			m_Heads.Clear();
			m_Inhabitants.Clear();
		}
	}
}
