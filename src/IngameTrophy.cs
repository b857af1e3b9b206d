/*
 * Shows a trophy-unlock panel one trophy at a time. showTrophy either displays the trophy at once
 * or, while one is already shown, queues it. After m_TrophyVisibleTime, hideTrophyPanel fades the
 * panel out. After a further m_FadeTime, showQueuedTrophy clears Shown and shows the next queued
 * trophy, which continues the cycle. Awake sets all child renderers fully transparent so the panel
 * starts hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IngameTrophy : MonoBehaviour {
	public float m_FadeTime;
	public float m_TrophyVisibleTime;
	public float m_TitleLength;
	
	private Transform			m_TrophyIcon;
	private TextMesh			m_TrophyTitleTextObj;

	private Vector2				m_TitleOrgPos;

	/// <summary>
	/// Holds trophies requested while the panel was busy; they come out first in, first out.
	/// </summary>
	private Queue<TrophyInfo> m_TrophyQueue = new Queue<TrophyInfo>();
	
	// Singleton action
	public static IngameTrophy Instance = null;
	public bool Shown{ get; private set; }
	
	public class TrophyInfo {
		public string trophyRealName;
		public int level;
	}
	
	void Awake(){
		if(Instance == null)
		{
			Instance = this;
		}
		else{
			Debug.LogError("Second ingame trophy menu created. Why?");
		}				

		// These children must exist under this object, or the later lookups fail.
		m_TrophyIcon				= transform.FindChild("trophyIcon");
		m_TrophyTitleTextObj		= transform.FindChild("trophyDescTitle").GetComponent<TextMesh>();
		
		foreach(Renderer renderer in transform.GetComponentsInChildren<Renderer>()){
			renderer.material.color = new Color(1,1,1,0);
		}
	}
	
	// Use this for initialization
	void Start () {
		// Stored once, so each showing can reset the title before shifting it.
		m_TitleOrgPos = m_TrophyTitleTextObj.transform.localPosition;
	}
	
	public void showTrophy(string trophyRealName, int level){
		
		if(Shown){
			TrophyInfo info = new TrophyInfo();
			info.trophyRealName	= trophyRealName;
			info.level			= level;
			
			m_TrophyQueue.Enqueue(info);
			
		} else {
			LangManager	lang = Singleton<LangManager>.Instance;
			// The sprite sheet is picked by trophy name, and the level indexes it from 1, so level
			// 1 uses trophySprites[0].
			Sprite[] trophySprites = Resources.LoadAll<Sprite>("game/assets/common/images/trophies/" + trophyRealName + "_3x1");
			m_TrophyIcon.GetComponentInChildren<FrameAssist>().Frames = trophySprites;
			((SpriteRenderer)m_TrophyIcon.renderer).sprite				= trophySprites[level-1];
			
			// The text key is built from the name plus the level, for example name + "Name" + 2
			// for level 2.
			string title = lang.GetText(trophyRealName + "Name" + level);

			int fontSize =  Utils.SetText(m_TrophyTitleTextObj, title, m_TitleLength);
						
			m_TrophyTitleTextObj.transform.localPosition				= m_TitleOrgPos;
			
			
			// Reset first and then raised by half the rendered text height, so the shift does not
			// add up over repeated showings.
			Vector3 titleHalfHeight = new Vector3(0, m_TrophyTitleTextObj.renderer.bounds.extents.y);
			m_TrophyTitleTextObj.transform.position += titleHalfHeight;
			
			Singleton<AudioManager>.Instance.PlayFX("g_achievement", this.transform.position);
			
			showComponents(true);
			Shown = true;
			// Invoke looks up the method by its string name, so renaming hideTrophyPanel breaks
			// this timer.
			Invoke("hideTrophyPanel", m_TrophyVisibleTime);
		}
	}
	
	
	public void hideTrophyPanel() {
		showComponents(false);
		Invoke("showQueuedTrophy", m_FadeTime);
	}
	
	public void showQueuedTrophy() {
		// Cleared only after the fade-out has finished, so trophies requested during the fade are
		// still queued.
		Shown = false;
		if(m_TrophyQueue.Count > 0) {
			TrophyInfo info = m_TrophyQueue.Dequeue();
			showTrophy(info.trophyRealName, info.level);
		}
	}
	
	private void showComponents(bool isTrue){
		if(isTrue){
			iTween.FadeTo(this.gameObject, 1.0f, m_FadeTime);
		} else {
			iTween.FadeTo(this.gameObject, 0.0f, m_FadeTime);
		}
	}
	
}
