/*
 * Shows a sprite picked by name from an editor-filled list; the enum setters pass the enum's name
 * as that key.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SpriteRenderer))]
public class ResourceImage : MonoBehaviour
{
	[System.Serializable]
	public class ResourceMap {
		public string Name;
		public Sprite Image;
	}
	public List<ResourceMap> m_Map;
	
	string m_ResourceName = null;
	public string ResourceName
	{
		get { return m_ResourceName; }
		set {
			m_ResourceName = value;
			// The first matching entry wins; with no match, the name is still stored but the
			// sprite stays as it was.
			foreach (var item in m_Map) {
				if (item.Name == value) {
					(renderer as SpriteRenderer).sprite = item.Image;
					break;
				}
			}
		}
	}
	
	public ResourceType ResourceType
	{
		set { ResourceName = value.ToString(); }
	}
	
	public HumanResourceType HumanResourceType
	{
		set { ResourceName = value.ToString(); }
	}
	
	public SpecialResourceType SpecialResourceType
	{
		set { ResourceName = value.ToString(); }
	}

	// Main purpose is to eliminate the need to set it in the editor all the time
	protected void Awake() {
		ResourceType = ResourceType.Tool;
	}
}
