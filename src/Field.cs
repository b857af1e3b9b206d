/*
 * Represents one tile of the level grid and the objects standing on it. Awake links each tile to
 * every other tile whose renderer bounds overlap its own and then hides the renderer; the
 * resulting Neighbors array drives the reachability flood fill, random walking and spawn spots
 * used elsewhere. Objects register through AssignObject and decide through isBlocking whether the
 * tile can be passed, while water tiles, boat links and boat reservations add the rules
 * isWaterBlocking applies when a creature moves between land and water.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

public class Field : MonoBehaviour {
	public Field[] Neighbors;
	
	public bool IsWater;
	private bool m_IsReachable;
	private bool m_bIsPierField;
	
	private List<ObjectBase> m_Objects;
	
	private DynamicFields m_DynamicFields;
	private bool m_ThiefModeIgnorePath = false;
	
	private bool m_bReservedForMultijob;
	
	public ObjectBase RestrictFor;
	
	public string ForceWorkDir = string.Empty;
	
	public bool IsReachable { get { return m_IsReachable; } set { m_IsReachable = value; } }
	public bool IsPierField { get { return m_bIsPierField; } }
	public bool ThiefModeIgnorePath { get { return m_ThiefModeIgnorePath; } }

	public void setFieldColor(bool isWater)
	{
		// Copies the shared material so only this tile's color changes: blue for water, red
		// otherwise.
		Material mat = new Material(renderer.sharedMaterial);
		mat.color = isWater
			? new Color(0f, 0f, 1f)
			: new Color(1f, 0f, 0f);
		renderer.material = mat;
	}
	
	private void Awake () 
	{
		m_IsReachable = false;
		m_Objects = new List<ObjectBase>();

		m_DynamicFields	= GetComponent<DynamicFields>();
		if (m_DynamicFields != null)
		{
			DynamicFields.Field field = m_DynamicFields.Find("restrictfor");
			if (field != null)
			{
				// The restrictfor value names a scene object; any tile with RestrictFor set is
				// skipped by getRandomNeighbor.
				RestrictFor = GameObject.Find(field.Value).GetComponent<ObjectBase>();
			}
			DynamicFields.Field workDirField = m_DynamicFields.Find("forceworkdir");
			if (workDirField != null)
			{
				ForceWorkDir = workDirField.Value;
			}
		}
		
		Field[] allFields = FindObjectsOfType<Field>();
		List<Field> foundNeighbors = new List<Field>();

		// Neighbors are all other tiles whose bounds intersect this one, kept in FindObjectsOfType
		// order, which is what getNeighbor(0) returns from.
		foreach (Field field in allFields)
		{
			if (field == this) continue;
			
			if (field.renderer.bounds.Intersects(renderer.bounds))
			{
				foundNeighbors.Add(field);
			}
		}
		
		Neighbors = foundNeighbors.ToArray();
		foundNeighbors.Clear();
		
		//for editor only
		gameObject.renderer.enabled = false;
		
		// thiefmodeignorepath is read only in thief mode; otherwise the flag stays false.
		if (GameWorld.Instance.ThiefMode)
		{
			DynamicFields dynField = GetComponent<DynamicFields>();
			if(dynField != null && dynField.HasField("thiefmodeignorepath")) m_ThiefModeIgnorePath = (dynField.GetValue("thiefmodeignorepath") == "true");
		}
    }

	/// <summary>
	/// Recursive flood fill: a tile is marked reachable even when blocking, but only a non-blocking
	/// tile spreads to its neighbors. A pier neighbor is skipped when this tile was entered from
	/// water, and tiles already reachable end the recursion.
	/// </summary>
	public void makeReachable(Field prevField = null)
	{
		m_IsReachable = true;
		
		if (!isBlocking())
		{
			foreach (Field neighbor in Neighbors)
			{
				if (neighbor.IsPierField && prevField != null && prevField.IsWater) continue;
				if (!neighbor.IsReachable)
				{
					neighbor.makeReachable(this);
				}
			}
		}
	}
	
	public Field getNeighbor(int id)
	{
		return Neighbors[id];
	}
	
	public Field getRandomNeighbor(Field previous, CreatureBase creature)
	{
		// Candidates exclude the tile just left, blocking tiles, tiles the creature can't walk on,
		// restricted tiles and, in thief mode, tiles flagged to be ignored; one is picked at
		// random, or null when none remain.
		List<Field> validNeighbors = new List<Field>();
		
		foreach (Field n in Neighbors)
		{
			if (n == previous || n.isBlocking() || !creature.CanWalkOn(n) || n.RestrictFor != null) 
				continue;
				
			if (GameWorld.Instance.ThiefMode && n.ThiefModeIgnorePath)
				continue;
				
			validNeighbors.Add(n);
		}

		return validNeighbors.Count > 0 ? validNeighbors[UnityEngine.Random.Range(0, validNeighbors.Count)] : null;
	}
	
	public bool isBlocking()
	{
		// A tile blocks while reserved for a multijob or while it holds any object that reports
		// isDead and is not run-through; an empty, unreserved tile never blocks.
		if (m_bReservedForMultijob)
		{
			return true;
		}
	
		foreach (ObjectBase obj in m_Objects)
		{
			if (!obj.isDead() || obj.isRunThrough()) 
				continue;
			
			return true;
		}
		
		return false;
	}
	
	public static Field FindNearest(CreatureBase creature)
	{
		Vector3 creaturePos = creature.transform.position;
		Field[] allFields = FindObjectsOfType<Field>();
		
		if (allFields != null && allFields.Any())
		{
			Field nearest = allFields.First();
			// Vector2.Distance drops the z coordinate, so only x and y count; on equal distance
			// the earlier tile wins.
			float dist = Vector2.Distance(creaturePos, nearest.transform.position);
			foreach (Field f in allFields)
			{
				float tempDist = Vector2.Distance(creaturePos, f.transform.position);
				if (tempDist < dist)
				{
					dist = tempDist;
					nearest = f;
				}
			}
			
			return nearest;
		}
		
		return null;
	} 
	
	public static Field FindNearest(ObjectBase obj)
	{
		Vector3 objectPosition = obj.transform.position;
        // Boats snap only to water tiles; a land tile seeding the search starts out infinitely far,
        // so any water tile replaces it.
        bool isBoat = obj.ObjectLevelObject.BalanceID == "Boat";
		Field[] allFields = FindObjectsOfType<Field>();
		
		if (allFields != null && allFields.Any())
		{
			// If the level has no water tiles, a boat still gets the first tile returned by
			// FindObjectsOfType.
			Field nearest = allFields.First();
			float dist = (isBoat && !nearest.IsWater) ? float.MaxValue : Vector2.Distance(objectPosition, nearest.transform.position);
			foreach (Field f in allFields)
			{
				// skip field if obstacle is a boat and the field isn't water
                if (isBoat && f.IsWater == false)
                    continue;

				float tempDist = Vector2.Distance(objectPosition, f.transform.position);
				if (tempDist < dist)
				{
					dist = tempDist;
					nearest = f;
				}
			}
			
			return nearest;
		}
		
		return null;
	}

	public void AssignObject(ObjectBase obj)
	{
		// duplicate assignments are useless
		if (!m_Objects.Contains(obj)) m_Objects.Add(obj);
		
		// handle pierfields
		if (obj.ObjectLevelObject.BalanceID.Contains("Pier"))
			m_bIsPierField = true;
	}

	public void RemoveObject(ObjectBase obj)
	{
		if (m_Objects.Contains(obj)) m_Objects.Remove(obj);
	}
	
	protected void OnDestroy()
	{
		m_Objects.Clear();
	}
	
	public void setMultijobReserve(bool reserve)
	{
		m_bReservedForMultijob = reserve;
	}

	//
	// direct water objects
	//
	private Boat m_HasBoat; //used by boat neighbor fields - intelligent pathing

	public void setHasBoat(Boat boat)
	{
		m_HasBoat = boat;
	}

	/// <summary>
	/// With a creature, the linked boat is returned only if that creature is its assigned user;
	/// without one, only if the boat has no user.
	/// </summary>
	public Boat getBoatObject(CreatureBase creature = null)
	{
		if (m_HasBoat != null)
			if (creature != null)
			{
				if (m_HasBoat.isThisUserAssigned(creature))
						return m_HasBoat;
			}
			else
			{
				if (!m_HasBoat.isUserAssigned())
						return m_HasBoat;
			}
				
		return null;
	}
	
	Boat 			m_boatReservation 			= null;
	CreatureBase 	m_boatReservationCreature 	= null;

	/// <summary>
	/// Both arguments default to null, so a bare call clears the reservation just as
	/// clearBoatReservation does.
	/// </summary>
	public void reserveForBoat(Boat boat = null, CreatureBase creature = null)
	{
		this.m_boatReservation = boat;
		this.m_boatReservationCreature = creature;
	}
	
	public bool isReservedForBoat()
	{
		return m_boatReservation != null;
	}
	
	public void clearBoatReservation()
	{
		m_boatReservation = null;
		m_boatReservationCreature = null;
	}
	
	/// <summary>
	/// Keeping the boat but dropping the creature makes isWaterBlocking block every creature on
	/// this tile.
	/// </summary>
	public void clearBoatReservationCreature()
	{
		m_boatReservationCreature = null;
	}

	/// <summary>
	/// A null previousField counts as no land-to-water boundary, so the reservation rules below
	/// apply instead.
	/// </summary>
	public bool isWaterBlocking( Field previousField, CreatureBase creature )
	{
		//is this field water and the previous field land?
		bool bWaterBoundary = IsWater && previousField && !previousField.IsWater;

		//yes, check boat reservation
		if ( bWaterBoundary )
		{
			// Stepping from land onto water needs a linked boat that is either unassigned or
			// assigned to this creature.
			if ( m_HasBoat == null )
				return true;

			if ( m_HasBoat.isUserAssigned() && 
				 !m_HasBoat.isThisUserAssigned(creature) )
				return true;
		}
		else //no, check boat reservation (move to same field blocking)
		{
			// Otherwise a boat reservation lets through only its reserved creature; with no
			// reserved creature, every creature is blocked.
			if ( m_boatReservation != null )
			{
				if ( m_boatReservationCreature == null ||
					(m_boatReservationCreature != null && m_boatReservationCreature != creature) )
					return true;
			}
		}
		
		return false;
	}
}
