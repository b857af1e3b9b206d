/*
 * Shows a horizontal bar whose width follows Value from 0 to 1, keeping its left edge fixed.
 */
using UnityEngine;

public class GuiProgressbar : MonoBehaviour
{
	public float m_Width;
	
	private float m_Value;
	private Vector3 m_Position;

	void Awake()
	{
		// Offset from this object to its parent, used to keep the bar's position relative to the
		// parent.
		m_Position = new Vector3(
			transform.parent.position.x - transform.position.x,
			transform.parent.position.y - transform.position.y,
			transform.parent.position.z - transform.position.z);
		
		Value = 1;
	}
	
	public float Value {
		get {
			return m_Value;
		}
		set {
			SpriteRenderer sr = renderer as SpriteRenderer;
			Sprite s = sr.sprite;
			Vector2 size = new Vector2(s.rect.width, s.rect.height);
			value = Mathf.Max(0, Mathf.Min(1, value));
			// Example: a Value of 0.5 halves the x scale. The position then adds the new
			// half-width minus half of m_Width, so the left edge stays at the starting x minus
			// half of m_Width. Values outside 0 to 1 are clamped.
			transform.localScale = new Vector3(m_Width / size.x * value, s.rect.height / size.y, transform.localScale.z);
			m_Value = value;
			transform.position = new Vector3(
				transform.parent.position.x - m_Position.x + renderer.bounds.extents.x - m_Width * 0.5f,
				transform.parent.position.y - m_Position.y,
				transform.parent.position.z - m_Position.z);
		}
	}
}
