/*
 * Swaps a briefing goal's sprite between complete and incomplete and, once complete, places and
 * stretches the child "cross" over the goal's text.
 */
using UnityEngine;

public class BriefGoal : MonoBehaviour
{
	public Sprite m_CompleteSprite;
	public Sprite m_IncompleteSprite;
	private Transform m_Cross = null;
	private bool m_IsComplete;

	public bool Complete
	{
		set
		{
			m_IsComplete = value;
			(renderer as SpriteRenderer).sprite = m_IsComplete ? m_CompleteSprite : m_IncompleteSprite;
			ShowCross();
		}
	}

	private void Awake()
	{
		m_IsComplete = false;
		m_Cross = transform.FindChild("cross");
	}

	public void ShowComponents(bool isTrue)
	{
		renderer.enabled = isTrue;
		GetComponentInChildren<MeshRenderer>().enabled = isTrue;
		// The cross is shown only when the goal is both visible and complete.
		m_Cross.renderer.enabled = isTrue && m_IsComplete;
	}

	void ShowCross()
	{
		if (m_IsComplete)
		{
			TextMesh text = transform.FindChild("briefGoalText").GetComponent<TextMesh>();
			Vector2 size = Utils.GetPixelSize(text);

			m_Cross.transform.position = new Vector3(text.transform.position.x + size.x * 0.5f,
				text.transform.position.y + size.y * 0.15f, text.transform.position.z);

			// The new x scale is the text width divided by the cross's current width, times its
			// current scale: text 200 wide, cross 50 wide at scale 1, gives scale 4.
			m_Cross.transform.localScale = new Vector3(size.x / m_Cross.renderer.bounds.size.x * m_Cross.transform.localScale.x,
				m_Cross.transform.localScale.y, m_Cross.transform.localScale.z);
		}
	}
}
