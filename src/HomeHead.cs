/*
 * A serializable pair of a head name and the Unity object stored with it.
 */
using UnityEngine;

[System.Serializable]
public class HomeHead
{
	public string HeadName;
	public Object HeadObject;
	
	public HomeHead(string key, Object value)
	{
		HeadName = key;
		HeadObject = value;
	}
}
