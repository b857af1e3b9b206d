/*
 * Plays the cutscene named by s_CurrentCutscene as a numbered sequence of actions fetched from
 * CutsceneManager. PlayCutscene stores the name and loads the "cutsceneMenu" level. Awake there
 * finds the named children, stretches the bars and curtain to the camera width, and starts at
 * action 1. RunNextCutsceneAction runs each action through ParseAction, then either chains
 * straight on or waits the action's delay with Invoke. The chain stops at EndScene or at an
 * unknown action. A mouse release speeds up time until new caption or big text appears, and the
 * skip button jumps to EndScene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public class CutsceneMenu : MonoBehaviour
{
	/// <summary>
	/// Static, so the name survives the level load in PlayCutscene; Awake replaces an empty value
	/// with "CutIntro".
	/// </summary>
	public static string s_CurrentCutscene;

	public Font[] m_Fonts;
	public Sprite[] m_Resources;

	private GameObject m_CutsceneDown;
	private GameObject m_CutsceneUp;
	private GameObject m_CutsceneBigText;
	private GameObject m_CutsceneCaption;
	private GameObject m_CutsceneCurtain;
	private GameObject m_CutsceneSkipButton;
	private float m_CutsceneTime;
	private int m_CurrentAction;
	private GameObject m_ActiveObject;
	private bool m_SkipCutscene;
	private bool m_SkipToNextDialog;
	private bool m_TextChanged;
	private Camera m_Camera;
	/// <summary>
	/// -1 means the time scale is unchanged. Any other value is the scale to restore, and each
	/// restore resets it to -1 so the restore happens once.
	/// </summary>
	private float m_PrevTimeScale = -1f;

	private static float CUTSCENE_CAPTION_BLEND_TIME = 0.5f;
	/// <summary>
	/// Above zero, skipping raises the time scale. At zero or below, skipping runs the next action
	/// at once instead.
	/// </summary>
	private static float CUTSCENE_SKIP_TIMESCALE = 50f;

	public static void PlayCutscene(string name)
	{
		s_CurrentCutscene = name;
		LoadingMenu.LoadLevel("cutsceneMenu");
	}

	string Caption
	{
		set
		{
			if (m_CutsceneCaption == null || m_Camera == null)
				return;
			// Passes 90% of the camera's visible width; e.g. orthographicSize 5 and aspect 1.6
			// give 5 * 1.6 * 2 * 0.9 = 14.4 world units.
			m_CutsceneCaption.GetComponent<TextMesh>().SetText(value, m_Camera.orthographicSize * m_Camera.aspect * 2f * 0.9f);
		}
	}

	string BigText
	{
		set
		{
			if (m_CutsceneBigText == null || m_Camera == null)
				return;
			m_CutsceneBigText.GetComponent<TextMesh>().SetText(value, m_Camera.orthographicSize * m_Camera.aspect * 2f * 0.9f);
		}
	}

	GameObject[] Objects
	{
		// Scans every active GameObject in the scene on each access.
		get { return FindObjectsOfType<GameObject>(); }
	}

	void Awake()
	{
		m_Camera = Camera.main;

		// find objects

		foreach (Transform child in this.transform)
		{
			switch (child.name)
			{
				case "cutsceneDown":
					m_CutsceneDown = child.gameObject;
					break;
				case "cutsceneUp":
					m_CutsceneUp = child.gameObject;
					break;
				case "cutsceneBigText":
					m_CutsceneBigText = child.gameObject;
					break;
				case "cutsceneCaption":
					m_CutsceneCaption = child.gameObject;
					break;
				case "cutsceneCurtain":
					m_CutsceneCurtain = child.gameObject;
					break;
				case "cutsceneSkipButton":
					m_CutsceneSkipButton = child.gameObject;
					break;
			}
		}

		float mapWidth = m_Camera.orthographicSize * m_Camera.aspect;
		Transform t = m_CutsceneUp.transform;
		m_CutsceneUp.transform.localScale = new Vector3(mapWidth * 2f, t.localScale.y, t.localScale.z);
		t = m_CutsceneDown.transform;
		m_CutsceneDown.transform.localScale = new Vector3(mapWidth * 2f, t.localScale.y, t.localScale.z);
		t = m_CutsceneCurtain.transform;
		m_CutsceneCurtain.transform.localScale = new Vector3(mapWidth * 2f, t.localScale.y, t.localScale.z);

		m_CutsceneSkipButton.GetComponent<GuiBehavior>().OnMouseClick = (GuiBehavior gui) => { SkipCutscene(); };

		if (String.IsNullOrEmpty(s_CurrentCutscene))
			s_CurrentCutscene = "CutIntro";

		AudioManager.Instance.ClearMusic(2f);
		AudioManager.Instance.ClearAmbient(2f);

		BeginCutscene();
	}

	void Start()
	{
	}

	void OnDestroy()
	{
		// Restores the saved time scale if the scene is left while a dialog skip is still speeding
		// up time.
		if (m_PrevTimeScale != -1f)
		{
			Time.timeScale = m_PrevTimeScale;
			m_PrevTimeScale = -1f;
		}
	}

	void Update()
	{
		if (Input.GetMouseButtonUp(0))
			SkipToNextDialog();
	}

	void BeginCutscene()
	{
		m_CurrentAction = 0;
		Caption = string.Empty;
		// Stays the target until a SetActive action picks a cutscene object.
		m_ActiveObject = Objects[0];

		RunNextCutsceneAction();
	}

	void RunNextCutsceneAction()
	{
		// Actions are numbered from 1, because BeginCutscene resets the counter to 0 first.
		m_CurrentAction++;

		CutsceneManager.CutsceneData cutsceneData = CutsceneManager.Instance.GetData(s_CurrentCutscene, m_CurrentAction);

		// A false result (EndScene or an unknown action) ends the chain, so nothing further is
		// scheduled.
		if (!ParseAction(cutsceneData.Action, cutsceneData.Params, cutsceneData.Delay))
			return;

		// Once new text appears after a skip, the normal time scale returns and the skip ends.
		if (m_SkipToNextDialog && m_TextChanged)
		{
			if (CUTSCENE_SKIP_TIMESCALE > 0f && m_PrevTimeScale != -1f)
			{
				Time.timeScale = m_PrevTimeScale;
				m_PrevTimeScale = -1f;
			}
			m_SkipToNextDialog = false;
			m_TextChanged = false;
		}

		if (cutsceneData.Delay > 0f)
			m_CutsceneTime += cutsceneData.Delay;
		
		// A zero delay chains the next action in the same frame. At a time scale of 50, an Invoke
		// delay of 2 s passes in about 0.04 real seconds.
		if (cutsceneData.Delay <= 0f || (m_SkipToNextDialog && CUTSCENE_SKIP_TIMESCALE <= 0f))
			RunNextCutsceneAction();
		else
			Invoke("RunNextCutsceneAction", cutsceneData.Delay);
	}

	/// <summary>
	/// Parameters are separated by spaces. Y values in SetPos, MoveTo and MoveBy are negated.
	/// Returns false to stop the chain.
	/// </summary>
	bool ParseAction(string action, string param, float delay)
	{
		LangManager langManager = LangManager.Instance;

		switch (action)
		{
			case "SetActive":
				m_ActiveObject = GetObject("cutsceneObj" + param);
				break;
			case "SetCaption":
				Caption = langManager.GetTextWithNewLines(param);
				// Alpha is set to 0 instantly and then faded up over 0.5 s, so each new caption
				// fades in from invisible.
				FadeTo(m_CutsceneCaption, 0f, 0f);
				FadeTo(m_CutsceneCaption, 1f, CUTSCENE_CAPTION_BLEND_TIME);
				m_TextChanged = true;
				break;
			case "ClearCaption":
				FadeTo(m_CutsceneCaption, 0f, CUTSCENE_CAPTION_BLEND_TIME);
				break;
			case "SetFont":
				Font font = GetFont(param);
				TextMesh textMesh = m_CutsceneCaption.GetComponent<TextMesh>();
				textMesh.font = font;
				textMesh.renderer.material = font.material;
				break;
			case "SetSize":
				// The size is in world units and is divided by the sprite's bounds; e.g. a size of
				// 4 by 2 on a 2 by 1 sprite gives scale (2, 2, 1).
				Vector2 size = param.ToVector2();
				SpriteRenderer renderer = m_ActiveObject.GetComponent<SpriteRenderer>();
				ScaleTo(m_ActiveObject, new Vector3(size.x / renderer.sprite.bounds.size.x, size.y / renderer.sprite.bounds.size.y, 1f), 0f);
				break;
			case "SetPos":
				string[] arrayPos = param.Split(' ');
				MoveTo(m_ActiveObject, new Vector3(arrayPos[0].ToFloat(), -arrayPos[1].ToFloat(), 0f), 0f);
				break;
			case "SetBlend":
				FadeTo(m_ActiveObject, param.ToFloat(), 0f);
				break;
			case "SetImage":
				m_ActiveObject.GetComponent<SpriteRenderer>().sprite = GetSprite(param + "_s");
				break;
			case "BlendTo":
				string[] arrayBlend = param.Split(' ');
				FadeTo(m_ActiveObject, arrayBlend[0].ToFloat(), arrayBlend[1].ToFloat());
				break;
			case "Crossfade":
				// Parameters: object to fade out, object to fade in, then one shared time.
				string[] arrayCrossfade = param.Split(' ');
				FadeTo(GetObject("cutsceneObj" + arrayCrossfade[0]), 0f, arrayCrossfade[2].ToFloat());
				FadeTo(GetObject("cutsceneObj" + arrayCrossfade[1]), 1f, arrayCrossfade[2].ToFloat());
				break;
			case "MoveTo":
				string[] arrayMoveTo = param.Split(' ');
				MoveTo(m_ActiveObject, new Vector3(arrayMoveTo[0].ToFloat(), -arrayMoveTo[1].ToFloat(), 0f), arrayMoveTo[2].ToFloat());
				break;
			case "MoveBy":
				string[] arrayMoveBy = param.Split(' ');
				Vector2 currPos = (Vector2) m_ActiveObject.transform.position;
				// A relative move; e.g. from (1, 1) with "2 3 0.5" the object goes to (3, -2) over
				// 0.5 s.
				MoveTo(m_ActiveObject, new Vector3(currPos.x + arrayMoveBy[0].ToFloat(), currPos.y - arrayMoveBy[1].ToFloat(), 0f), arrayMoveBy[2].ToFloat());
				break;
			case "SizeTo":
				string[] arraySizeTo = param.Split(' ');
				// The first value scales both x and y; the second value is the time.
				ScaleTo(m_ActiveObject, new Vector3(arraySizeTo[0].ToFloat(), arraySizeTo[0].ToFloat(), 1f), arraySizeTo[1].ToFloat());
				break;
			case "EndScene":
				if (m_PrevTimeScale != -1f)
				{
					Time.timeScale = m_PrevTimeScale;
					m_PrevTimeScale = -1f;
				}

				// If level "f06" is completed and the full game is not purchased, the paywall
				// level loads. Otherwise the level named by the file name in param loads.
				if (SaveManager.Instance.ProfileData.GetLevelData("f06").LevelCompleted && !IAPManager.Instance.IsFullgamePurchased) {
						Application.LoadLevel ("paywall");
				} else {
						Application.LoadLevel(Path.GetFileName(param));
				}

				return false;
			case "SetBigText":
				BigText = langManager.GetTextWithNewLines(param);
				m_TextChanged = true;
				break;
			case "SetBigTextBlend":
				FadeTo(m_CutsceneBigText, param.ToFloat(), 0f);
				break;
			case "BigTextBlendTo":
				string[] arrayBigTextBlend = param.Split(' ');
				FadeTo(m_CutsceneBigText, arrayBigTextBlend[0].ToFloat(), arrayBigTextBlend[1].ToFloat());
				break;
			case "PlaySound":
				// While skipping to the next dialog, fast-forwarded actions play no sound.
				if (!m_SkipToNextDialog)
					AudioManager.Instance.PlayFX(param);
				break;
			case "SetMusic":
				AudioManager.Instance.SetMusic(param, 2f);
				break;
			default:
				// An unknown command stops the cutscene where it is, without loading another
				// level.
				Debug.LogError("CutsceneMenu::ParseAction unknown command: " + action);
				return false;
		}

		return true;
	}

	void SkipCutscene()
	{
		// Makes later clicks leave SkipToNextDialog early.
		m_SkipCutscene = true;	// cutscene has been skipped

		// proceed to EndScene

		CutsceneManager cutsceneManager = CutsceneManager.Instance;

		// Cancelling the pending Invoke keeps the normal chain from running actions after the
		// jump.
		if (IsInvoking("RunNextCutsceneAction"))
			CancelInvoke("RunNextCutsceneAction");

		string action = string.Empty;
		// Steps the action numbers forward without running them, so their effects are never
		// applied. The EndScene's own parameters then pick the next level.
		while (action != "EndScene")
		{
			m_CurrentAction++;
			action = cutsceneManager.GetData(s_CurrentCutscene, m_CurrentAction).Action;
		}

		CutsceneManager.CutsceneData cutsceneData = cutsceneManager.GetData(s_CurrentCutscene, m_CurrentAction);

		ParseAction(cutsceneData.Action, cutsceneData.Params, cutsceneData.Delay);
	}

	void SkipToNextDialog()
	{
		if (m_SkipCutscene)
			return;

		m_SkipToNextDialog = true;
		m_TextChanged = false;

		if (CUTSCENE_SKIP_TIMESCALE > 0f)
		{
			// Keeps the first saved scale, so repeated clicks while skipping do not overwrite it
			// with 50.
			if (m_PrevTimeScale == -1f)
				m_PrevTimeScale = Time.timeScale;
			Time.timeScale = CUTSCENE_SKIP_TIMESCALE;
		}
		else
		{
			if (IsInvoking("RunNextCutsceneAction"))
				CancelInvoke("RunNextCutsceneAction");
			RunNextCutsceneAction();
		}
	}

	GameObject GetObject(string name)
	{
		// Returns null when no active object has the name.
		return Objects.FirstOrDefault(x => x.name == name);
	}

	Font GetFont(string name)
	{
		foreach (Font font in m_Fonts)
		{
			foreach (string fontName in font.fontNames)
			{
				if (fontName == name)
					return font;
			}
		}
		// Falls back to the first font when no font lists the name, so m_Fonts needs at least one
		// entry.
		return m_Fonts[0];
	}

	Sprite GetSprite(string name)
	{
		if (m_Resources == null)
			return null;
		// First throws when no sprite matches. The "_s" suffix added by SetImage is part of the
		// name matched.
		return m_Resources.First(x => x.name == name);
	}

	void FadeTo(GameObject gameObject, float alpha, float time)
	{
		// A time of zero or below stops any running colour tween before setting alpha, so an
		// earlier fade cannot overwrite the instant change. ScaleTo and MoveTo follow the same
		// pattern.
		if (time > 0f)
			iTween.FadeTo(gameObject, iTween.Hash("alpha", alpha, "time", time, "easetype", iTween.EaseType.linear));
		else
		{
			iTween.Stop(gameObject, "color");
			Color color = gameObject.renderer.material.color;
			color.a = alpha;
			gameObject.renderer.material.color = color;
		}
	}

	void ScaleTo(GameObject gameObject, Vector3 scale, float time)
	{
		if (time > 0f)
			iTween.ScaleTo(gameObject, iTween.Hash("scale", scale, "time", time, "easetype", iTween.EaseType.linear));
		else
		{
			iTween.Stop(gameObject, "scale");
			gameObject.transform.localScale = scale;
		}
	}

	void MoveTo(GameObject gameObject, Vector3 position, float time)
	{
		if (time > 0f)
			iTween.MoveTo(gameObject, iTween.Hash("position", position, "time", time, "easetype", iTween.EaseType.linear));
		else
		{
			iTween.Stop(gameObject, "move");
			gameObject.transform.position = position;
		}
	}
}
