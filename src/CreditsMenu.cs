/*
 * Shows pages of localized credits. Awake groups the entries by page, Show opens at page 1, and
 * every page change runs a hide coroutine that fades out the current labels. That coroutine then
 * starts either a show coroutine, which lays out and fades in the next page, or the close step.
 * Two flags block overlapping transitions. While the menu is visible, Update turns the page after
 * CREDITS_PAGE_TIME and Escape closes it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CreditsMenu : MonoBehaviour
{
	private const float CREDITS_BLEND_TIME = 0.2f;
	private const float CREDITS_SLIDE_OFFSET = 100.0f;
	private const float CREDITS_PAGE_TIME = 7.0f;
	
	//
	// Members
	//
    public Object m_CreditsTextPrefab;
	public MainMenu MainMenu;
	
	/// <summary>
	/// Credits entries grouped by their page number; the page numbers need not be contiguous.
	/// </summary>
	private Dictionary<int, List<LangManager.CreditsText>> m_Data = new Dictionary<int, List<LangManager.CreditsText>>();
	private int m_CurrentPage = -1;
	private int m_NextPage = -1;
	private float m_NextPageTime = 0.0f;
	private List<GameObject> m_Labels = new List<GameObject>();
	
	private bool m_IsHidingPage = false;
	private bool m_IsShowingPage = false;
	
	bool m_Visible = false;
	public bool Visible {
		get {
			return m_Visible;
		}
		
		set {
			m_Visible = value;
			ShowComponents(m_Visible);
		}
	}
	
	//
	// Class methods
	//
	void Awake()
	{
		var lang = Singleton<LangManager>.Instance;
		
		// Parse credits text
        int count = Utils.ToInt(lang.GetText("creditsTextCount"));
        // Entries are read as creditsText1 up to creditsTextN, skipping any that come back null;
        // for example, pages 1, 1, 3 give m_Data {1: two entries, 3: one entry}.
        for (int i = 1; i <= count; i++)
        {
			var text = lang.GetCredits("creditsText" + i);
			if (text != null)
			{
				if (!m_Data.ContainsKey(text.Page))
				{
					m_Data[text.Page] = new List<LangManager.CreditsText>();
				}
				m_Data[text.Page].Add(text);
            }
        }
		
		// Back button
		var back = transform.FindChild("btnBack");
		back.GetComponentInChildren<TextMesh>().text = Singleton<LangManager>.Instance.GetText("creditsCloseButton");
		back.GetComponent<GuiBehavior>().OnMouseClick = delegate(GuiBehavior gui) {
			Hide();
		};
		
		// Hide at first
		Visible = false;
	}
	
	void Update()
	{
		if (Visible == false)
			return;
		
        if (m_NextPageTime > 0.0f
            && m_NextPageTime <= Time.timeSinceLevelLoad)
        {
            ShowNextPage();
        }
        if (Input.GetKeyUp(KeyCode.Escape))
            Hide();
	}
	
	void UpdateSize()
	{
		// Background
		float height = Camera.main.orthographicSize * 2;
		float width = height * Camera.main.aspect;
		
		transform.FindChild("background").localScale = new Vector3(width, height);
		
		// Back button
		var back = transform.FindChild("btnBack");
		float backHeight = back.GetComponent<SpriteRenderer>().sprite.bounds.size.y;
		// Places the button center 0.75 of its own height above y = -orthographicSize.
		back.position = new Vector3(0.0f, backHeight * 0.75f - Camera.main.orthographicSize, 0.0f);
	}
	
	void ShowComponents(bool show)
	{
		Renderer[] list = gameObject.GetComponentsInChildren<Renderer>();
		
		foreach(Renderer l in list)
		{
			l.enabled = show;
		}
		
		Collider2D[] list2 = gameObject.GetComponentsInChildren<Collider2D>();
		
		foreach( Collider2D l in list2 )
		{
			l.enabled = show;
		}
	}
	
	public void Show()
	{
		UpdateSize();
		
		// Visible must be true first, because ShowPage ignores calls while hidden; with no current
		// page, the hide step skips its fade and shows page 1 at once.
		Visible = true;
		ShowPage(1);
		
		// Audio
        Singleton<AudioManager>.Instance.ClearAmbient(2.0f);
        Singleton<AudioManager>.Instance.SetMusic("mm_music", 2.0f);
		
		Singleton<AudioManager>.Instance.PlayFX("gui_dialog_open", transform);
	}
	
	public void Hide()
	{
		if (m_IsHidingPage == false
		    && m_IsShowingPage == false)
		{
			HidePage();
		}
	}
	
	void HideInternal()
	{
		if (MainMenu != null)
		{
			MainMenu.OnCreditsClosed();
		}
		
		m_CurrentPage = -1;
		Visible = false;
		
		// Audio
        Singleton<AudioManager>.Instance.SetMusic("mm_music", 2.0f);
        Singleton<AudioManager>.Instance.SetAmbient("mm_ambient", 2.0f);
		
		Singleton<AudioManager>.Instance.PlayFX("gui_dialog_open", transform);
	}
	
	/// <summary>
	/// Pages always change through HidePage, which fades the current page out and then starts
	/// ShowPageInternal; calls made during a running transition are dropped.
	/// </summary>
	public void ShowPage(int page)
	{
		if (Visible == true
		    && m_IsHidingPage == false
		    && m_IsShowingPage == false)
		{
			HidePage(page);
		}
	}
	
	IEnumerator ShowPageInternal(int page)
	{
		if (Visible == true)
		{
			m_IsShowingPage = true;
			
			var texts = new List<LangManager.CreditsText>();
			if (m_Data.ContainsKey(page)) {
				texts = m_Data[page];
			}
			
			// Instantiate more if required
			while (m_Labels.Count < texts.Count) {
				GameObject go = Instantiate(m_CreditsTextPrefab) as GameObject;
				go.transform.parent = transform;
				m_Labels.Add(go);
			}
			
			// Get top of screen
			float height = Camera.main.orthographicSize;
			bool first = true;
			
			// Reset all labels
			for (int i = 0; i < m_Labels.Count; i++) {
				if (i < texts.Count) {
					var text = texts[i];
					var textMesh = m_Labels[i].GetComponent<TextMesh>();
					textMesh.text = text.Text;
					textMesh.fontStyle = text.Header ? FontStyle.Bold : FontStyle.Normal;
					
					var label = m_Labels[i];
					float labelHeight = label.GetComponent<MeshRenderer>().bounds.size.y * 2;
					
					// Layout walks down from the top: the first label drops 1.5 label heights,
					// SpaceBefore adds one height of gap, and each label steps down one height.
					// With orthographicSize 5 and labelHeight 0.4, labels land at 4.4 and then
					// 4.0, or at 3.6 if the second has SpaceBefore.
					if (first) {
						height -= labelHeight * 1.5f;
						first = false;
					}
					
					if (text.SpaceBefore) {
						height -= labelHeight;
					}
					label.transform.position = new Vector3(0.0f, height, 0.0f);
					height -= labelHeight;
				}
			}
			
			// Set back to center
			var back = transform.FindChild("btnBack");
			float backHeight = back.GetComponent<SpriteRenderer>().sprite.bounds.size.y;
			back.position = new Vector3(0.0f, backHeight * 0.75f - Camera.main.orthographicSize, 0.0f);
			
			// Put all text in center if required
			float targetHeight = back.position.y + backHeight * 0.5f;
			// If the text ends above the back button's top, all labels move down by half the
			// leftover gap, centering the block between the top and the button.
			if (height > targetHeight)
			{
				var diff = (height - targetHeight) * 0.5f;
				foreach (var item in m_Labels)
				{
					item.transform.position -= new Vector3(0.0f, diff);
				}
			}
			
			// Blend in text
			var labelSlideOffset = CREDITS_SLIDE_OFFSET;
			for (int i = 0; i < m_Labels.Count; i++) {
				if (i < texts.Count) {
					var label = m_Labels[i];
					Utils.SetVisible(label, true);
					iTween.FadeTo(label, 1.0f, CREDITS_BLEND_TIME);
					// The slide side flips at each SpaceBefore entry, so groups come in
					// alternately from the right and from the left.
					if (texts[i].SpaceBefore) {
						labelSlideOffset = -labelSlideOffset;
					}
					iTween.MoveFrom(label, label.transform.position + new Vector3(labelSlideOffset, 0.0f, 0.0f), CREDITS_BLEND_TIME);
				}
			}
			
			m_CurrentPage = page;
            m_NextPageTime = Time.timeSinceLevelLoad + CREDITS_PAGE_TIME;
			
			yield return new WaitForSeconds(CREDITS_BLEND_TIME);
			
			m_IsShowingPage = false;
		}
	}
	
	void HidePage(int nextPage = -1)
	{
		if (m_IsHidingPage == false
		    && m_IsShowingPage == false)
		{
			m_NextPage = nextPage;
	        StartCoroutine(HidePageInternal());
		}
	}
	
	IEnumerator HidePageInternal()
	{
		m_IsHidingPage = true;
		
		// With no current page, as on the first Show, the fade-out and its wait are skipped.
		if (m_CurrentPage >= 0)
		{
			var texts = new List<LangManager.CreditsText>();
			if (m_Data.ContainsKey(m_CurrentPage)) {
				texts = m_Data[m_CurrentPage];
			}
			
			// Blend out text
			var labelSlideOffset = CREDITS_SLIDE_OFFSET;
			for (int i = 0; i < m_Labels.Count; i++) {
				if (i < texts.Count) {
					var label = m_Labels[i];
					iTween.FadeTo(label, 0.0f, CREDITS_BLEND_TIME);
					if (texts[i].SpaceBefore) {
						labelSlideOffset = -labelSlideOffset;
					}
					iTween.MoveBy(label, new Vector3(labelSlideOffset, 0.0f, 0.0f), CREDITS_BLEND_TIME);
				}
			}
			
			yield return new WaitForSeconds(CREDITS_BLEND_TIME);
		}
		
		if (m_NextPage >= 0)
		{
			StartCoroutine(ShowPageInternal(m_NextPage));
		}
		else
		{
			HideInternal();
		}
		
		// Cleared after ShowPageInternal has started; that coroutine sets m_IsShowingPage before
		// its first yield, so no new transition can slip in between.
		m_IsHidingPage = false;
	}
	
	public void ShowNextPage() {
		// Page numbers missing from m_Data are skipped: with pages {1, 3} and page 1 current, 2 is
		// passed over and 3 is shown, and after 3 Hide closes the menu. Max throws if no credits
		// entries were loaded.
		int max = m_Data.Keys.Max();
		int nextPage = m_CurrentPage + 1;
		
		// Find next page
		while (nextPage < max && m_Data.ContainsKey(nextPage) == false) {
			++nextPage;
		}
		
		if (nextPage <= max) {
			ShowPage(nextPage);
		} else {
			Hide();
		}
	}
}
