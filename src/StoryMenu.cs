/*
 * Shows a story panel whose children are found by name in Start, with all child renderers and
 * polygon colliders kept off until show is called. show reads a space-separated trigger to choose
 * a portrait and two localized texts. The continue button hides the panel again and then tells the
 * in-game menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryMenu : MonoBehaviour
{
	public List<Sprite> m_Heads;
	
	private LangManager lang;
	
	private TextMesh m_DiscoveryText;
	private TextMesh m_MysteryText;
	private SpriteRenderer m_Photo;
	
	private void Start()
	{
		lang = Singleton<LangManager>.Instance;
		
		foreach(Transform c in gameObject.transform)
		{
			switch(c.name)
			{
				case "storyButton":
					// The click handler is added once here, so it fires once per click for the
					// life of this object.
					c.GetComponentInChildren<TextMesh>().text = lang.GetText("storyButtonContinue");
					c.GetComponent<GuiBehavior>().OnMouseClick += 
									delegate(GuiBehavior o)
									{
										OnContinueButtonClicked();
									};
					break;
					
				case "storyDiscoveryText":
					m_DiscoveryText = c.GetComponentInChildren<TextMesh>();
					break;
					
				case "storyMysteryText":
					m_MysteryText = c.GetComponentInChildren<TextMesh>();
					break;
					
				case "storyPhoto":
					m_Photo = c.GetComponent<SpriteRenderer>();
					break;
			}
		}
		
		setComponents(false);
	}
	
	private void Update()
	{
	}
	
	/// <summary>
	/// Expects at least two space-separated tokens, e.g. "Jill keyA keyB": token 0 picks m_Heads[0]
	/// for "Jill" and m_Heads[1] for any other name, token 1 is the mystery text key, and an
	/// optional token 2 replaces the default discovery key. With fewer than two tokens, indexing
	/// [1] throws.
	/// </summary>
	public void show(string triggerStory)
	{
		setComponents(true);
		
		string[] triggerStoryDesc = triggerStory.Split(' ');
		
		string name = triggerStoryDesc[0];
		string mystery = triggerStoryDesc[1];
		
		string discovery = "storyMysteryUnlocked";
		
		if(triggerStoryDesc.Length == 3)
		{
			discovery = triggerStoryDesc[2];
		}
		
		if(name == "Jill")
		{
			m_Photo.sprite = m_Heads[0];
		}
		else
		{
			m_Photo.sprite = m_Heads[1];
		}
		
		m_DiscoveryText.text = lang.GetText(discovery);
		
		Utils.SetText(m_MysteryText, lang.GetText(mystery), 500);
	}
	
	public void hide()
	{
		setComponents(false);
	}
	
	/// <summary>
	/// Renderers and colliders are switched together, so hidden buttons also lose their colliders
	/// while the game object stays active.
	/// </summary>
	private void setComponents(bool activate)
	{
		Renderer[] renderers = gameObject.transform.GetComponentsInChildren<Renderer>();
		foreach(Renderer renderer in renderers)
		{
			renderer.enabled = activate;
		}
		
		PolygonCollider2D[] colliders = gameObject.transform.GetComponentsInChildren<PolygonCollider2D>();
		foreach(PolygonCollider2D collider in colliders)
		{
			collider.enabled = activate;
		}
	}
	
	private void OnContinueButtonClicked()
	{
		hide();
		
		IngameMenu.Instance.OnHiddenStoryMenu();
	}
}
