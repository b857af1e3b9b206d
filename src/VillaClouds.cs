/*
 * Scrolls the clouds by adding m_Speed per second to the material's "_Offset" float each frame.
 */
using UnityEngine;

public class VillaClouds : MonoBehaviour 
{
	public float m_Speed;
	
	private Material m_Material;
	
	void Awake()
	{
		m_Material = renderer.material;
	}

	void Update()
	{
		if(m_Material == null)
		{
			return;
		}

		m_Material.SetFloat("_Offset", m_Material.GetFloat("_Offset") + m_Speed * Time.deltaTime);
	}	
	
}
