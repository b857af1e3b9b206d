/*
 * Hands out spawn positions from a list of dummy objects, one reservation per Waterguy. It draws
 * random spawn delays from the balance data of this object's spawn type and forwards the end of a
 * spawn to a single registered callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterSpawner : MonoBehaviour
{
	public List<GameObject> Dummies;

	public delegate void OnWaterSpawnEndDelegate();

	private ObjectBase m_ParentObject;
	private BalanceManager.ResourceData m_GeneratedResourceData;

	private Waterguy[] m_WaterguyReservations;
	private OnWaterSpawnEndDelegate m_OnWaterSpawnEndCallback;

	public int WaterSpawnAmount = 1;

	public void Awake()
	{
		m_ParentObject = GetComponent<ObjectBase> ();
		
		LevelObject levelObject = GetComponent<LevelObject>();
		m_GeneratedResourceData = Singleton<BalanceManager>.Instance.GetResourceById(levelObject.Balance.SpawnType);
		
		m_WaterguyReservations = new Waterguy[Dummies.Count];
	}

	public float getSpawnTime() 
	{	
		// Balance times are divided by 1000, turning milliseconds into seconds.
		return System.Convert.ToSingle(Random.Range(m_GeneratedResourceData.MinTime, m_GeneratedResourceData.MaxTime)) / 1000;
	}

	/// <summary>
	/// Takes the first free slot. When every slot is taken, it returns the waterguy's current
	/// position and records nothing.
	/// </summary>
	public Vector3 reserveSpawnPosition(Waterguy waterguy) {
		for (int i	 = 0; i < Dummies.Count; i++)
		{
			if(m_WaterguyReservations[i] == null)
			{
				m_WaterguyReservations[i] = waterguy;
				return Dummies[i].transform.position;
			}
		}

		return waterguy.transform.position;
	}

	public void clearSpawnReservation(Waterguy waterguy) {
		for (int i	 = 0; i < Dummies.Count; i++)
		{
			if(m_WaterguyReservations[i] == waterguy)
			{
				m_WaterguyReservations[i] = null;
			}
		}
	}

	/// <summary>
	/// Replaces any earlier callback; only one is kept.
	/// </summary>
	public void RegisterOnWaterSpawnEndDelegate(OnWaterSpawnEndDelegate callback) 
	{
		m_OnWaterSpawnEndCallback = callback;
	}

	public void OnWaterSpawnEnd() {
		if(m_OnWaterSpawnEndCallback != null){
			m_OnWaterSpawnEndCallback();
		}
	}
}
