// Stand-in for iTween (third-party tweening library): the calls the game makes (fade, colour,
// move, scale, rotate, stop), each done by an iTween component on the target that eases the value
// over time and removes itself at the end. Written from the game's calls; only what it uses.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInOutQuad,
		easeInOutExpo,
		easeInOutBack,
		easeOutExpo
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	// Every live tween, so that Stop can find those of an object.
	static readonly List<iTween> s_Tweens = new List<iTween>();

	GameObject m_Target;
	string m_Type;          // "color", "move", "scale" or "rotate"
	bool m_FadeOnly;        // a colour tween that changes only the alpha
	bool m_From;            // the given value is the start, the current value the end
	bool m_By;              // the given value is added to the current value
	Hashtable m_Args;

	float m_Time;
	float m_Delay;
	EaseType m_EaseType;
	LoopType m_LoopType;
	bool m_IgnoreTimeScale;
	float m_LastRealTime;

	bool m_Running;
	bool m_Done;
	bool m_Reverse;
	float m_Elapsed;

	Color m_StartColor;
	Color m_EndColor;
	Vector3 m_StartVector;
	Vector3 m_EndVector;
	Quaternion m_StartRotation;

	// ---- Hash ----

	/// <summary>Pairs of key and value; keys are read case-insensitively.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	// ---- fade and colour ----

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		FadeTo(target, Hash("alpha", alpha, "time", time));
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "color", false, false, true);
	}

	public static void FadeFrom(GameObject target, float alpha, float time)
	{
		FadeFrom(target, Hash("alpha", alpha, "time", time));
	}

	public static void FadeFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, "color", true, false, true);
	}

	public static void ColorTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "color", false, false, false);
	}

	// ---- scale, rotate, move ----

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "scale", false, false, false);
	}

	/// <summary>Amounts ("amount" or "x", "y", "z") are in whole turns.</summary>
	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", false, true, false);
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", false, false, false);
	}

	public static void MoveFrom(GameObject target, Vector3 position, float time)
	{
		Launch(target, Hash("position", position, "time", time), "move", true, false, false);
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		MoveBy(target, Hash("amount", amount, "time", time));
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", false, true, false);
	}

	// ---- stop ----

	/// <summary>Ends the tweens of this object (not of its children), leaving values where they are.</summary>
	public static void Stop(GameObject target)
	{
		Stop(target, null);
	}

	/// <summary>Ends only the tweens of the given type ("color", "move", "scale") of this object.</summary>
	public static void Stop(GameObject target, string type)
	{
		s_Tweens.RemoveAll(tween => tween == null);
		foreach (iTween tween in s_Tweens.ToArray())
		{
			if (tween == null || tween.m_Done)
				continue;
			if (tween.m_Target == target && (type == null || tween.m_Type == type))
				tween.End();
		}
	}

	// ---- the tween itself ----

	static void Launch(GameObject target, Hashtable args, string type, bool from, bool by, bool fadeOnly)
	{
		// Fades and colour changes reach the children too unless "includechildren" is false.
		if (type == "color" && (!args.ContainsKey("includechildren") || Convert.ToBoolean(args["includechildren"])))
		{
			foreach (Transform child in target.transform)
				Launch(child.gameObject, args, type, from, by, fadeOnly);
		}

		iTween tween = target.AddComponent<iTween>();
		tween.Setup(target, args, type, from, by, fadeOnly);
	}

	void Setup(GameObject target, Hashtable args, string type, bool from, bool by, bool fadeOnly)
	{
		m_Target = target;
		m_Type = type;
		m_From = from;
		m_By = by;
		m_FadeOnly = fadeOnly;
		// A copy, as callers change their tables between calls.
		m_Args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);

		m_Time = m_Args.ContainsKey("time") ? Convert.ToSingle(m_Args["time"]) : 1f;
		m_Delay = m_Args.ContainsKey("delay") ? Convert.ToSingle(m_Args["delay"]) : 0f;
		m_EaseType = m_Args.ContainsKey("easetype") ? ToEnum<EaseType>(m_Args["easetype"]) : EaseType.easeOutExpo;
		m_LoopType = m_Args.ContainsKey("looptype") ? ToEnum<LoopType>(m_Args["looptype"]) : LoopType.none;
		m_IgnoreTimeScale = m_Args.ContainsKey("ignoretimescale") && Convert.ToBoolean(m_Args["ignoretimescale"]);
		m_LastRealTime = Time.realtimeSinceStartup;

		s_Tweens.Add(this);
		if (m_Delay <= 0f)
			Begin();
	}

	static T ToEnum<T>(object value)
	{
		if (value is string)
			return (T)Enum.Parse(typeof(T), (string)value, true);
		return (T)value;
	}

	void Begin()
	{
		m_Running = true;

		// A new tween of a type replaces the running one of that type on the object.
		foreach (iTween other in s_Tweens.ToArray())
		{
			if (other == null || other == this || other.m_Done || !other.m_Running)
				continue;
			if (other.m_Target == m_Target && other.m_Type == m_Type)
				other.End();
		}

		TakeValues();
		if (m_From)
			Apply(0f);
		if (m_Time <= 0f)
			Complete();
	}

	void TakeValues()
	{
		switch (m_Type)
		{
		case "color":
			Color current = GetColor();
			Color given;
			if (m_FadeOnly)
			{
				given = current;
				if (m_Args.ContainsKey("alpha"))
					given.a = Convert.ToSingle(m_Args["alpha"]);
			}
			else
				given = m_Args.ContainsKey("color") ? (Color)m_Args["color"] : current;
			m_StartColor = m_From ? given : current;
			m_EndColor = m_From ? current : given;
			break;

		case "move":
			Vector3 position = m_Target.transform.position;
			if (m_By)
			{
				m_StartVector = position;
				m_EndVector = position + GetAmount();
			}
			else
			{
				Vector3 to = m_Args.ContainsKey("position") ? ToVector3(m_Args["position"]) : position;
				if (m_Args.ContainsKey("x")) to.x = Convert.ToSingle(m_Args["x"]);
				if (m_Args.ContainsKey("y")) to.y = Convert.ToSingle(m_Args["y"]);
				if (m_Args.ContainsKey("z")) to.z = Convert.ToSingle(m_Args["z"]);
				m_StartVector = m_From ? to : position;
				m_EndVector = m_From ? position : to;
			}
			break;

		case "scale":
			m_StartVector = m_Target.transform.localScale;
			m_EndVector = m_Args.ContainsKey("scale") ? ToVector3(m_Args["scale"]) : m_StartVector;
			break;

		case "rotate":
			m_StartRotation = m_Target.transform.rotation;
			m_EndVector = GetAmount() * 360f;
			break;
		}
	}

	Vector3 GetAmount()
	{
		Vector3 amount = m_Args.ContainsKey("amount") ? ToVector3(m_Args["amount"]) : Vector3.zero;
		if (m_Args.ContainsKey("x")) amount.x = Convert.ToSingle(m_Args["x"]);
		if (m_Args.ContainsKey("y")) amount.y = Convert.ToSingle(m_Args["y"]);
		if (m_Args.ContainsKey("z")) amount.z = Convert.ToSingle(m_Args["z"]);
		return amount;
	}

	static Vector3 ToVector3(object value)
	{
		if (value is Vector2)
			return (Vector2)value;
		return (Vector3)value;
	}

	void Update()
	{
		if (m_Done)
			return;

		float deltaTime;
		if (m_IgnoreTimeScale)
		{
			float now = Time.realtimeSinceStartup;
			deltaTime = now - m_LastRealTime;
			m_LastRealTime = now;
		}
		else
			deltaTime = Time.deltaTime;

		if (!m_Running)
		{
			m_Delay -= deltaTime;
			if (m_Delay <= 0f)
				Begin();
			return;
		}

		m_Elapsed += deltaTime;
		if (m_Elapsed >= m_Time)
		{
			if (m_LoopType == LoopType.none)
			{
				Complete();
				return;
			}
			m_Elapsed %= m_Time;
			if (m_LoopType == LoopType.pingPong)
				m_Reverse = !m_Reverse;
		}

		float percentage = m_Elapsed / m_Time;
		Apply(Ease(m_Reverse ? 1f - percentage : percentage));
	}

	void Complete()
	{
		Apply(1f);
		End();
	}

	void End()
	{
		m_Done = true;
		s_Tweens.Remove(this);
		Destroy(this);
	}

	void OnDestroy()
	{
		s_Tweens.Remove(this);
	}

	void Apply(float t)
	{
		switch (m_Type)
		{
		case "color":
			Color color = m_FadeOnly ? GetColor() : new Color(
				Lerp(m_StartColor.r, m_EndColor.r, t),
				Lerp(m_StartColor.g, m_EndColor.g, t),
				Lerp(m_StartColor.b, m_EndColor.b, t),
				1f);
			color.a = Lerp(m_StartColor.a, m_EndColor.a, t);
			SetColor(color);
			break;

		case "move":
			m_Target.transform.position = Lerp(m_StartVector, m_EndVector, t);
			break;

		case "scale":
			m_Target.transform.localScale = Lerp(m_StartVector, m_EndVector, t);
			break;

		case "rotate":
			m_Target.transform.rotation = m_StartRotation
				* Quaternion.AngleAxis(m_EndVector.x * t, new Vector3(1f, 0f, 0f))
				* Quaternion.AngleAxis(m_EndVector.y * t, new Vector3(0f, 1f, 0f))
				* Quaternion.AngleAxis(m_EndVector.z * t, new Vector3(0f, 0f, 1f));
			break;
		}
	}

	// Unclamped, as some eases overshoot; exactly the end value at 1.
	static float Lerp(float from, float to, float t)
	{
		return t == 1f ? to : from + (to - from) * t;
	}

	static Vector3 Lerp(Vector3 from, Vector3 to, float t)
	{
		return new Vector3(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t), Lerp(from.z, to.z, t));
	}

	// The colour is the renderer's material colour; an object without a renderer uses its TextMesh colour.
	Color GetColor()
	{
		Renderer objectRenderer = m_Target.renderer;
		if (objectRenderer != null)
			return objectRenderer.material.color;
		TextMesh textMesh = m_Target.GetComponent<TextMesh>();
		if (textMesh != null)
			return textMesh.color;
		return Color.white;
	}

	void SetColor(Color color)
	{
		Renderer objectRenderer = m_Target.renderer;
		if (objectRenderer != null)
		{
			objectRenderer.material.color = color;
			return;
		}
		TextMesh textMesh = m_Target.GetComponent<TextMesh>();
		if (textMesh != null)
			textMesh.color = color;
	}

	float Ease(float t)
	{
		switch (m_EaseType)
		{
		case EaseType.easeInOutQuad:
			return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
		case EaseType.easeInOutExpo:
			if (t <= 0f || t >= 1f)
				return t;
			return t < 0.5f ? 0.5f * (float)Math.Pow(2.0, 20.0 * t - 10.0)
				: 1f - 0.5f * (float)Math.Pow(2.0, 10.0 - 20.0 * t);
		case EaseType.easeInOutBack:
			const float s = 1.70158f * 1.525f;
			float u = t * 2f;
			if (u < 1f)
				return 0.5f * u * u * ((s + 1f) * u - s);
			u -= 2f;
			return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
		case EaseType.easeOutExpo:
			return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
		default:
			return t;
		}
	}
}
