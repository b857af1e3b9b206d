/*
 * Builds a resizable frame from a stretched center sprite, four edge strips and four corners,
 * found among the children by name. Sizes are in sprite pixels times local scale. Setting
 * PixelContentSize rescales the center to that size and stretches the top and bottom strips across
 * its width and the side strips along its height. It then places each strip just outside the
 * center, around the object's rounded position, and moves each corner to where its two strips
 * meet. PixelSize adds or subtracts the strip thicknesses to work with the outer size, and the
 * layout also runs in the editor.
 */
using UnityEngine;

//
// The responsive 2D resizable Gui object
//
[ExecuteInEditMode]
public class GuiResizable : MonoBehaviour
{
	// The content background and eight border components,
	// north, east, south, west and the four corners
	SpriteRenderer m_Background;
	SpriteRenderer m_BackgroundE;
	SpriteRenderer m_BackgroundN;
	SpriteRenderer m_BackgroundNE;
	SpriteRenderer m_BackgroundNW;
	SpriteRenderer m_BackgroundS;
	SpriteRenderer m_BackgroundSE;
	SpriteRenderer m_BackgroundSW;
	SpriteRenderer m_BackgroundW;
	
	// dependent on how the prefab is built
	void Start() {
		// Children with other names are ignored; a missing part leaves its field null and is
		// skipped from then on.
		foreach (Transform t in transform) {
			var s = t.renderer as SpriteRenderer;
			switch (t.name)
			{
			case "background":
				m_Background = s; break;
			case "backgroundN":
				m_BackgroundN = s; break;
			case "backgroundE":
				m_BackgroundE = s; break;
			case "backgroundS":
				m_BackgroundS = s; break;
			case "backgroundW":
				m_BackgroundW = s; break;
			case "backgroundNE":
				m_BackgroundNE = s; break;
			case "backgroundSE":
				m_BackgroundSE = s; break;
			case "backgroundSW":
				m_BackgroundSW = s; break;
			case "backgroundNW":
				m_BackgroundNW = s; break;
			}
		}
		
		// knowing the internal content is required
		PixelContentSize = new Vector2(m_Background.sprite.rect.width,
		                               m_Background.sprite.rect.height);
	}
	
	// we can set the sizes of the entire object or the content part
	
	public Vector2 PixelSize
	{
		get
		{
			var v = PixelContentSize;
			
			// Only the four strips add to the outer size, and corners do not count. For example,
			// content of 100 by 50 with 8-pixel side strips and 6-pixel top and bottom strips
			// gives 116 by 62, and setting 116 by 62 gives back content of 100 by 50.
			if (m_BackgroundE != null) v.x += m_BackgroundE.sprite.rect.width  * m_BackgroundE.transform.localScale.x;
			if (m_BackgroundW != null) v.x += m_BackgroundW.sprite.rect.width  * m_BackgroundW.transform.localScale.x;
			if (m_BackgroundN != null) v.y += m_BackgroundN.sprite.rect.height * m_BackgroundN.transform.localScale.y;
			if (m_BackgroundS != null) v.y += m_BackgroundS.sprite.rect.height * m_BackgroundS.transform.localScale.y;
			
			return v;
		}
		set
		{
			var v = value;
			if (m_BackgroundE != null) v.x -= m_BackgroundE.sprite.rect.width  * m_BackgroundE.transform.localScale.x;
			if (m_BackgroundW != null) v.x -= m_BackgroundW.sprite.rect.width  * m_BackgroundW.transform.localScale.x;
			if (m_BackgroundN != null) v.y -= m_BackgroundN.sprite.rect.height * m_BackgroundN.transform.localScale.y;
			if (m_BackgroundS != null) v.y -= m_BackgroundS.sprite.rect.height * m_BackgroundS.transform.localScale.y;
			
			PixelContentSize = v;
		}
	}
	
	public Vector2 PixelContentSize
	{
		get
		{
			if (m_Background == null) {
				return Vector2.zero;
			}
			else {
				return new Vector2(m_Background.transform.localScale.x * m_Background.sprite.rect.width,
				                   m_Background.transform.localScale.y * m_Background.sprite.rect.height);
			}
		}
		set
		{
			// The object position, rounded to whole units, is the center of the whole layout.
			var objectCenter = new Vector3(
				Mathf.Round(gameObject.transform.position.x),
				Mathf.Round(gameObject.transform.position.y),
				gameObject.transform.position.z);
			var objectScale = gameObject.transform.localScale;
			
			if (m_Background != null) {
				// Scale is the target size over the native size; for example, 200 by 50 over a 100
				// by 50 sprite gives 2 by 1.
				m_Background.transform.localScale = new Vector3(
					value.x / m_Background.sprite.rect.width,
					value.y / m_Background.sprite.rect.height, 1);
				
				m_Background.transform.position = new Vector3(
					objectCenter.x,
					objectCenter.y,
					objectCenter.z);
			}
			
			if (m_BackgroundN != null) {
				m_BackgroundN.transform.localScale = new Vector3(
					value.x / m_BackgroundN.sprite.rect.width, 1, 1);
				// Offsets use the root's local scale: at scale 1, a content height of 50 and a
				// 6-pixel strip put the strip's center 25 + 3 = 28 above the object's center.
				m_BackgroundN.transform.position = new Vector3(
					objectCenter.x,
					objectCenter.y + objectScale.y * m_BackgroundN.sprite.rect.height * 0.5f + objectScale.y * value.y * 0.5f,
					objectCenter.z);
			}
			if (m_BackgroundE != null) {
				m_BackgroundE.transform.localScale = new Vector3(
					1, value.y / m_BackgroundE.sprite.rect.height, 1);
				m_BackgroundE.transform.position = new Vector3(
					objectCenter.x + objectScale.x * m_BackgroundE.sprite.rect.width * 0.5f + objectScale.x * value.x * 0.5f,
					objectCenter.y,
					objectCenter.z);
			}
			if (m_BackgroundS != null) {
				m_BackgroundS.transform.localScale = new Vector3(
					value.x / m_BackgroundS.sprite.rect.width, 1, 1);
				m_BackgroundS.transform.position = new Vector3(
					objectCenter.x,
					objectCenter.y - objectScale.y * m_BackgroundS.sprite.rect.height * 0.5f - objectScale.y * value.y * 0.5f,
					objectCenter.z);
			}
			if (m_BackgroundW != null) {
				m_BackgroundW.transform.localScale = new Vector3(
					1, value.y / m_BackgroundW.sprite.rect.height, 1);
				m_BackgroundW.transform.position = new Vector3(
					objectCenter.x - objectScale.x * m_BackgroundW.sprite.rect.width * 0.5f - objectScale.x * value.x * 0.5f,
					objectCenter.y,
					objectCenter.z);
			}

			// Corners keep their own scale and are moved only when both neighbouring strips exist,
			// taking x from the side strip and y from the top or bottom strip.
			if (m_BackgroundNE != null && m_BackgroundE != null && m_BackgroundN != null) {
				m_BackgroundNE.transform.position = new Vector3(
					m_BackgroundE.transform.position.x,
					m_BackgroundN.transform.position.y,
					objectCenter.z);
			}
			if (m_BackgroundSE != null && m_BackgroundE != null && m_BackgroundS != null) {
				m_BackgroundSE.transform.position = new Vector3(
					m_BackgroundE.transform.position.x,
					m_BackgroundS.transform.position.y,
					objectCenter.z);
			}
			if (m_BackgroundSW != null && m_BackgroundW != null && m_BackgroundS != null) {
				m_BackgroundSW.transform.position = new Vector3(
					m_BackgroundW.transform.position.x,
					m_BackgroundS.transform.position.y,
					objectCenter.z);
			}
			if (m_BackgroundNW != null && m_BackgroundW != null && m_BackgroundN != null) {
				m_BackgroundNW.transform.position = new Vector3(
					m_BackgroundW.transform.position.x,
					m_BackgroundN.transform.position.y,
					objectCenter.z);
			}
		}
	}
}
