/*
 * Shows a tooltip beside a target object with its localized name, resource frames for what acting
 * on it costs and gains, and a problem line, over a green background or over a red one when a
 * problem exists. Setting Target cancels any pending Show and schedules a new one after 0.35 s,
 * while clearing Target hides the tooltip at once. Prepare gathers the object's costs into one
 * 18-slot array, where negative values are costs and positive values are gains, then lays out the
 * text and frames and sizes the background; it is rerun on action-finish and resource-change
 * events. Update keeps the tooltip next to the target in the GUI camera's space.
 */
using UnityEngine;
using System.Linq;
using System.Collections;

public class CostTooltip : MonoBehaviour
{
	public GameObject m_BackgroundGreenPrefab;
	public GameObject m_BackgroundRedPrefab;
	public GameObject m_ResourcePrefab;
	
	readonly Vector2 ResourceFrameSize = new Vector2(40, 50);
	static float VerticalOffset = 40;
	static float MarginLeft = 24;
	static float MarginTop = 24;
	static float MarginRight = 24;
	static float MarginBottom = 38;
	static float Space = 12;
	static float CostAndGainOffset = 2;
	static float ProblemOffset = -4;
	static int ResourceCount = 18;
	
	TextMesh m_Title;
	TextMesh m_Cost;
	TextMesh m_Gain;
	TextMesh m_Problem;
	
	int[] m_Costs = new int[ResourceCount];
	GuiBehavior[] m_CostFrames = new GuiBehavior[ResourceCount];
	GuiBehavior[] m_GainFrames = new GuiBehavior[ResourceCount];
	/// <summary>
	/// Icon frame for each slot of m_Costs, assigned by index to both the cost frames and the gain
	/// frames in Awake.
	/// </summary>
	int[] m_FrameMap = new int[] {0, 5, 6, 7, 8, 11, 12, 15, 0, 1, 2, 3, 9, 4, 10, 9, 13, 14};
	
	GameObject m_BackgroundGreen;
	GameObject m_BackgroundRed;
	
	bool m_NoResources = false;
	
	/// <summary>
	/// Shared argument table reused for every fade; ignoretimescale keeps fades running while the
	/// game's time scale is changed.
	/// </summary>
	Hashtable m_FadeArgs = iTween.Hash("ignoretimescale", true);
	
	public bool IsVisible { get { return m_Shown; } }
	ObjectBase m_Target;
	public ObjectBase Target {
		get { return m_Target; }
		set	{
			m_Target = value;
			if (m_Target != null) {
				if (IsInvoking("Show"))
					CancelInvoke("Show");
				
				Invoke("Show",0.35f);
			}
			else{
				if (IsInvoking("Show"))
					CancelInvoke("Show");
				
				ShowComponents(false);
			}
		}
	}
	void Show()
	{
		// Returning when already shown keeps a repeated Show from rebuilding the layout or
		// restarting the fade.
		if (m_Target == null || m_Shown)
			return;
		Prepare(m_Target);//even if object unselected
		ShowComponents(true);
	}
	
	bool m_Shown = false;
	void ShowComponents(bool isTrue)
	{
		// Hiding makes the objects invisible immediately and applies a zero-duration fade to alpha
		// 0, while showing fades to alpha 1 over 0.2 s.
		if (isTrue == m_Shown)
			return;
		if (isTrue)
		{
			m_FadeArgs["alpha"] = 1.0f;
			m_FadeArgs["time"] = 0.2f;
			iTween.FadeTo(gameObject, m_FadeArgs);
		}
		else
		{
			Utils.SetVisibleRecursively(gameObject, false);
			m_FadeArgs["alpha"] = 0.0f;
			m_FadeArgs["time"] = 0.0f;
			iTween.FadeTo(gameObject, m_FadeArgs);
		}
		m_Shown = isTrue;
	}
	
	Camera m_MainCamera;
	Camera m_GuiCamera;
	
	void Awake()
	{
		// Starts as true so the ShowComponents(false) call in Start passes its equality guard and
		// actually hides the freshly built tooltip.
		m_Shown = true;
		
		m_MainCamera = Camera.main;
		m_GuiCamera = GameObject.FindWithTag("GuiCamera").GetComponent<Camera>();
		
		//instantiate background
		m_BackgroundGreen = Instantiate(m_BackgroundGreenPrefab, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
		m_BackgroundGreen.transform.parent = gameObject.transform;
		m_BackgroundRed = Instantiate(m_BackgroundRedPrefab, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
		m_BackgroundRed.transform.parent = gameObject.transform;
		
		foreach (Transform child in transform) {
			switch(child.name) {
			case "title":
				m_Title = child.GetComponent<TextMesh>();
				break;
			case "cost":
				m_Cost = child.GetComponent<TextMesh>();
				break;
			case "gain":
				m_Gain = child.GetComponent<TextMesh>();
				break;
			case "problem":
				m_Problem = child.GetComponent<TextMesh>();
				break;
			}
		}
		
		// One frame per slot is created up front under the cost label, and likewise under the gain
		// label, so Prepare only moves, relabels and toggles them.
		for (int i=0; i<m_CostFrames.Length; ++i)
		{
			GameObject frame = Instantiate(m_ResourcePrefab, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
			frame.transform.parent = m_Cost.transform;
			Utils.SetVisible(frame, false);
			m_CostFrames[i] = frame.GetComponent<GuiBehavior>();
			m_CostFrames[i].FrameGlobal = m_FrameMap[i];
		}
		
		for (int i=0; i<m_GainFrames.Length; ++i)
		{
			GameObject frame = Instantiate(m_ResourcePrefab, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
			frame.transform.parent = m_Gain.transform;
			Utils.SetVisible(frame, false);
			m_GainFrames[i] = frame.GetComponent<GuiBehavior>();
			m_GainFrames[i].FrameGlobal = m_FrameMap[i];
		}
		
		m_Title.text = "Object Name";		
		m_Cost.text = Singleton<LangManager>.Instance.GetText("cost");
		m_Gain.text = Singleton<LangManager>.Instance.GetText("gain");
		m_Problem.text = string.Empty;
		
		EventManager em = Singleton<EventManager>.Instance;
		// Both events rebuild the content for the current target, so costs and red shortage marks
		// stay current while the tooltip is shown.
		em.Bind(GameEvent.ObjectActionFinish, this, delegate(object obj) { UpdateInternal(); });
		em.Bind(GameEvent.ResourceChanged, this, delegate(object obj) { UpdateInternal(); });
	}
	
	void Start()
	{
		ShowComponents(false);
	}
	
	void OnDestroy()
	{
		if ((bool)Singleton<EventManager>.Instance) //check if invalid
			Singleton<EventManager>.Instance.Unbind(this);
	}
	
	void UpdateInternal()
	{
		if (m_Target == null)
			return;
		Prepare(m_Target);
	}
	
	void Update()
	{
		if (m_Target != null) {
			// Converts the target's offset from the main camera into GUI units by the ratio of the
			// two orthographic sizes; e.g. an offset of 2 with sizes 5 and 384 gives 2*384/5 =
			// 153.6.
			Vector2 position = new Vector2((m_Target.transform.position.x - m_MainCamera.transform.position.x) * m_GuiCamera.orthographicSize/m_MainCamera.orthographicSize,
										   (m_Target.transform.position.y - m_MainCamera.transform.position.y) * m_GuiCamera.orthographicSize/m_MainCamera.orthographicSize);
			
			// Measures whichever background Prepare last made visible, chosen the same way, by
			// whether a problem text is set.
			GuiResizable guiResizable = m_Problem.text == string.Empty ? m_BackgroundGreen.GetComponent<GuiResizable>() : m_BackgroundRed.GetComponent<GuiResizable>();
			
			// Places the tooltip's center half a background height plus VerticalOffset above the
			// target, and flips it below the target when its top would pass the top of the GUI
			// view less the bar allowance.
			float yOffset = position.y + guiResizable.PixelSize.y * 0.5f + VerticalOffset;
			if (yOffset + guiResizable.PixelSize.y*0.5f + VerticalOffset - 40f > m_GuiCamera.orthographicSize) //40 is a height of the workerBar (to prevent hiding)
				yOffset = position.y - guiResizable.PixelSize.y * 0.5f - VerticalOffset - 20f;
			
			transform.position = new Vector3(position.x, yOffset, transform.position.z);
			
			if (!m_Target.isDead() || m_Target.areAnyCreaturesSent())
				Target = null;
		} else if (IsVisible) {
			ShowComponents(false);
		}
	}
	
	void Prepare(ObjectBase obj)
	{
		m_NoResources = false;
		// Cleared first so values from the previous target never carry over; if the object has no
		// LevelObject or no balance data, the method returns with all slots zero and the layout
		// untouched.
		for (int i=0; i<m_Costs.Length; ++i)
			m_Costs[i] = 0;
		
		LevelObject objS = obj.GetComponent<LevelObject>();
		if (objS == null)
			return;
		
		BalanceManager.ObjectData data = objS.Balance;
		if (data == null)
			return;
		
		var creaturesList = obj.getCreatureTypesList();
		// Creature counts are negated into costs at their type's slot; object costs are copied
		// from slot 8 and special costs from slot 13 as they are, so a positive value there shows
		// as a gain.
		foreach (var pair in creaturesList)
			m_Costs[(int)pair.Key] = -pair.Value;
		
		int[] odata = obj.getObjectCosts();
		for (int i=0; i<odata.Length; ++i)
			m_Costs[8 + i] = odata[i];
		
		int[] specialData = obj.getObjectSpecialCosts();
		for (int i=0; i<specialData.Length; ++i)
			m_Costs[13 + i] = specialData[i];		
		
		string problemTag = string.Empty;
		// Problems are checked in priority order: missing actors, then an unreachable field, then
		// a cantOpen tag; a resource shortage yields noMana further down, and only when none of
		// these applies.
		if (!obj.hasEnoughHumanResorces())
			problemTag = "noActors";
		else if (!obj.ParentField.IsReachable)
			problemTag = "noAccess";
		else if (data.SpecialTag == "cantOpen")
			problemTag = "cantOpen";

		Vector2 max = new Vector2();
		///TITLE
		{
			//Object id stays the same but name of object will be changed in some cases(witch barefoot=withBroom)
			m_Title.text = Singleton<LangManager>.Instance.GetText(objS.Balance.BaseId + "Name");
			m_Title.renderer.enabled = true;
			max.x = Mathf.Max(max.x, m_Title.renderer.bounds.extents.x * 2);
			max.y += m_Title.renderer.bounds.extents.y * 2;
		}
		///COSTS & GAINS
		m_Cost.renderer.enabled = m_Costs.Count(x => x < 0) > 0;
		m_Gain.renderer.enabled = m_Costs.Count(x => x > 0) > 0;		
		// The gap between the cost and gain groups is used only when both groups are shown.
		float space = m_Cost.renderer.enabled && m_Gain.renderer.enabled ? Space : 0;
		
		// PrepareCosts must run before the problem check below, because it sets m_NoResources when
		// any cost cannot be paid.
		Vector2 costSize = PrepareCosts(m_Costs, obj);
		Vector2 gainSize = PrepareGains(m_Costs);
		max.x = Mathf.Max(max.x, m_Cost.renderer.bounds.extents.x * 2 + space + m_Gain.renderer.bounds.extents.x * 2);
		max.x = Mathf.Max(max.x, costSize.x + space + gainSize.x);
		if (m_Cost.renderer.enabled || m_Gain.renderer.enabled) {
			max.y += Mathf.Max(m_Cost.renderer.bounds.extents.y * 2, m_Gain.renderer.bounds.extents.y * 2);
			max.y += Mathf.Max(costSize.y, gainSize.y);
		}
		///PROBLEM
		//if there is no problem, but we dont have enough resources, then....
		if (problemTag == string.Empty && m_NoResources)
			problemTag = "noMana";
		
		if (problemTag != string.Empty) {
			m_Problem.text = Singleton<LangManager>.Instance.GetText("problem" + problemTag);
			max.x = Mathf.Max(max.x, m_Problem.renderer.bounds.extents.x * 2);
			max.y += m_Problem.renderer.bounds.extents.y * 2;
		}
		else {
			m_Problem.text = string.Empty;		
		}
		
		// The starting point is the top of the content: half the content height above the
		// tooltip's center, shifted by half the difference between the bottom and top margins so
		// the content sits inside the unequal margins.
		Vector2 position = new Vector2(gameObject.transform.position.x + (MarginLeft * 0.5f - MarginRight * 0.5f),
									   gameObject.transform.position.y + (max.y * 0.5f - MarginTop * 0.5f + MarginBottom * 0.5f));
		///TITLE
		position.y -= m_Title.renderer.bounds.extents.y;
		m_Title.transform.position = new Vector3(position.x, position.y, m_Title.transform.position.z);
		///COSTS & GAINS
		position.y -= m_Title.renderer.bounds.extents.y + m_Cost.renderer.bounds.extents.y + CostAndGainOffset;
		// Each label is offset by half the other group's width plus half the gap, which keeps both
		// groups centered as one row; e.g. cost width 80, gain width 40 and gap 12 put the cost
		// label at -26 and the gain label at +46.
		m_Cost.transform.position = new Vector3(position.x - gainSize.x * 0.5f - space * 0.5f, position.y, m_Cost.transform.position.z);
		m_Gain.transform.position = new Vector3(position.x + costSize.x * 0.5f + space * 0.5f, position.y, m_Gain.transform.position.z);
		if (m_Cost.renderer.enabled || m_Gain.renderer.enabled) {
			position.y -= costSize.y + m_Cost.renderer.bounds.extents.y + m_Problem.renderer.bounds.extents.y;
		}

		///PROBLEM
		m_Problem.transform.position = new Vector3(position.x, position.y + ProblemOffset, m_Title.transform.position.z);
		position.y -= m_Cost.renderer.bounds.extents.y;
		
		///BACKGROUND
		Utils.SetVisible(m_Problem.gameObject, m_Problem.text != string.Empty);
		Utils.SetVisible(m_BackgroundGreen, m_Problem.text == string.Empty);
		Utils.SetVisible(m_BackgroundRed, m_Problem.text != string.Empty);
		
		GuiResizable guiResizable = m_Problem.text == string.Empty ? m_BackgroundGreen.GetComponent<GuiResizable>() : m_BackgroundRed.GetComponent<GuiResizable>();
		// The background size is the accumulated content size plus all four margins.
		guiResizable.PixelSize = new Vector2(max.x + MarginLeft + MarginRight , max.y + MarginTop + MarginBottom);
	}
	
	Vector2 PrepareCosts(int[] values, ObjectBase obj)
	{
		int costsCount = values.Count(x => x < 0);
		float width = ResourceFrameSize.x * costsCount;
		int index = 0;
		
		for (int i=0; i<m_CostFrames.Length; ++i)
		{
			var guiBeh = m_CostFrames[i];
			
			// In thief mode each cost frame's icon is replaced with the one at map entry 6.
			if(GameWorld.Instance.ThiefMode) {
				guiBeh.FrameGlobal = m_FrameMap[6];
			}
			Utils.SetVisible(guiBeh.gameObject, false);
			
			// Only negative slots are costs; shown frames are packed left to right in slot order,
			// skipping the other slots.
			if (values[i] >= 0)
				continue;
			if (guiBeh.transform.parent == null)
				continue;
			Vector3 position = guiBeh.transform.parent.transform.position;
			
			// A cost the player cannot cover turns its label red and sets m_NoResources for
			// Prepare's noMana check.
			if (!CheckResource(i, -values[i]))
			{
				guiBeh.Label.color = new Color(1f, 0.2f, 0.2f);
				m_NoResources = true;
			} else {
				guiBeh.Label.color = new Color(1, 1, 0.4f);
			}
			// Slot 13 shows the object's current water over the amount needed, and slot 14 is
			// formatted as a time.
			if (i == 13) {	
				guiBeh.Label.text = obj.HasWater + "/" + (-values[i]).ToString();
			} else if (i == 14) {
				guiBeh.Label.text = Utils.TimeToString(System.Convert.ToSingle(-values[i]));
			} else {				
				guiBeh.Label.text = (-values[i]).ToString();
			}
			// Centers the row under the parent label: with 3 costs the width is 120 and the frames
			// sit at -40, 0 and +40.
			guiBeh.transform.position = new Vector3(position.x - (width - ResourceFrameSize.x) * 0.5f + index * ResourceFrameSize.x,
													position.y - ResourceFrameSize.y * 0.5f, position.z);
			Utils.SetVisible(guiBeh.gameObject, true);
			++index;
		}
		// The height is one frame even when no cost is shown; Prepare adds it only when a label is
		// enabled.
		return new Vector2(width, ResourceFrameSize.y);
	}
	
	Vector2 PrepareGains(int[] values)
	{
		// Mirrors PrepareCosts for positive slots, prefixing values with a plus sign and with no
		// affordability check.
		int gainsCount = values.Count(x => x > 0);
		float width = ResourceFrameSize.x * gainsCount;
		int index = 0;
		
		for (int i=0; i<m_GainFrames.Length; ++i)
		{
			var guiBeh = m_GainFrames[i];
			Utils.SetVisible(guiBeh.gameObject, false);
			
			if (values[i] <= 0)
				continue;
			if (guiBeh.transform.parent == null)
				continue;
			Vector3 position = guiBeh.transform.parent.transform.position;
			
			if (i == 14) {
				guiBeh.Label.text = "+" + Utils.TimeToString(System.Convert.ToSingle(values[i]));
			} else {
				guiBeh.Label.text = "+" + values[i].ToString();
			}
			
			guiBeh.transform.position = new Vector3(position.x - (width - ResourceFrameSize.x) * 0.5f + index * ResourceFrameSize.x,
													position.y - ResourceFrameSize.y * 0.5f, position.z);
			Utils.SetVisible(guiBeh.gameObject, true);
			++index;
		}
		return new Vector2(width, ResourceFrameSize.y);
	}
	
	public bool CheckResource(int index, int amount) {
		ResourceManager manager = Singleton<ResourceManager>.Instance;
		// Slots 0-7 map to human resource types and slots 8-12 to resource types offset by 8; any
		// other slot, such as water or time, always counts as affordable.
		if (index >= 0 && index < 8)
			return manager.CheckHumanResource((HumanResourceType)index, amount);
		else if (index >= 8 && index < 13)
			return manager.CheckResource((ResourceType)(index - 8), amount);
		return true;
	}
}
