/*
 * Shows a looping pointer animation. show turns a compass letter or a numeric angle into a
 * rotation and an offset start point, stores the destination, start and midpoint, and then runs
 * the ActivateArrow coroutine. That coroutine chains iTween moves and fades on the arrow and its
 * light child, waits on real time, and restarts itself by name. hide makes every child renderer
 * transparent and stops the loop and both objects' tweens.
 */
using UnityEngine;
using System.Collections;

public class TutorialArrow : MonoBehaviour
{
	public Transform m_ArrowLightTransform;
	
	/// <summary>
	/// Destination is the target point, InitPos lies m_InitialLength units back along the arrow's
	/// axis, and HalfwayPos is their midpoint, used for the pulsing moves.
	/// </summary>
	Vector3 m_DestinationPos;
	Vector3 m_HalfwayPos;
	Vector3 m_InitPos;
	
	/// <summary>
	/// Argument tables shared by every iTween call; ActivateArrow rewrites position, time and alpha
	/// before each call.
	/// </summary>
	Hashtable	m_TweenerArgs = iTween.Hash();
	Hashtable 	m_FadeArgs = iTween.Hash();
	
	static float m_InitialLength = 40.0f;
	static float m_LongerMoveTime = 0.9f;
	static float m_ShorterMoveTime = 0.6f;
	static float m_FadeTime = 0.3f;

	// Use this for initialization
	void Awake()
	{
		hide();
	}

	/// <summary>
	/// When subType is set, pos and size must both have values, because .Value throws on an empty
	/// nullable.
	/// </summary>
	public void show(Vector3? pos, string dir, Vector3? size, string subType = null)
	{
		Vector2 v2 = new Vector2();
		
		float angle = getAngle(dir);
		
		if(subType != null)
		{
			if(subType == "PotPlant" || subType == "BedPlant" || subType == "WaterPlant" || subType == "WaterPlant1" ||
			   subType == "WaterPlant2"|| subType == "WaterStand" || subType == "ToolStand" || subType == "SeedStand" ||
			   subType == "WoodStand" || subType == "AnimalStand" || subType == "StorageStand" || subType == "GhostStand" ||
			   subType == "ExchangeOutpost" ||  subType == "Chapel")
			{
				// The listed building types point a quarter of their size in from pos on both
				// axes, Van2 points a quarter across and half up, and any other type points at its
				// centre.
				v2 = pos.Value + (size.Value / 4);
			}
			else if(subType == "Van2")
			{
				v2.x = pos.Value.x + size.Value.x / 4;
				v2.y = pos.Value.y + size.Value.y / 2;
			}
			else
			{
				v2.x = pos.Value.x + size.Value.x / 2;
				v2.y = pos.Value.y + size.Value.y / 2;
			}
		}
		else if(!pos.HasValue)
			v2.x = v2.y = 0;
		else
			v2 = pos.Value;
		
		// Converts angle + 90 to radians. For "S" (0) this gives 90 degrees and direction (0,1),
		// so with pos (100,200) the start is (100,240) and the halfway point is (100,220).
		float fAngle = 0.017453292f * (angle + 90);
		Vector2 v2Direction = new Vector2(Mathf.Cos(fAngle), Mathf.Sin(fAngle));

		m_DestinationPos = v2;
		m_InitPos = v2 + v2Direction * m_InitialLength;
		m_HalfwayPos = (m_DestinationPos + m_InitPos) / 2.0f;
		
		m_TweenerArgs["easetype"] = iTween.EaseType.easeInOutQuad;
		m_TweenerArgs["ignoretimescale"] = true;
		m_FadeArgs["ignoretimescale"] = true; 
		
		transform.position = v2 + v2Direction * m_InitialLength;
		transform.rotation = Quaternion.AngleAxis(angle, new Vector3(0.0f, 0.0f, 1.0f));
		transform.localScale = new Vector3(0.6f, 0.6f);
				
		// Resets alpha to zero and stops any running loop, so the fade-in starts from transparent
		// and two loops never overlap.
		hide();
		// Started by name so that StopCoroutine("ActivateArrow") in hide can end it, including the
		// copies it restarts.
		StartCoroutine("ActivateArrow");
	}
	
	IEnumerator ActivateArrow()
	{
		m_TweenerArgs["position"] = m_DestinationPos;
		m_TweenerArgs["time"] = m_LongerMoveTime;
		m_FadeArgs["time"] = m_FadeTime;
		m_FadeArgs["alpha"] = 1.0f;
		
		// First time spawn the arrow right to the destination
		iTween.MoveTo(gameObject, m_TweenerArgs);
		iTween.FadeTo(gameObject, m_FadeArgs);
		
		// Real-time waits match the ignoretimescale tweens, so the sequence keeps running when
		// time scale is zero.
		yield return StartCoroutine(WaitForRealSeconds(m_LongerMoveTime));
		
		// Set up the flickering args 
		m_TweenerArgs["time"] = m_ShorterMoveTime;
		m_FadeArgs["time"] = m_ShorterMoveTime;
		
		// Two pulses follow: out to the midpoint while the light fades out, then back to the
		// destination while it fades in.
		CloserOutMoveArgs();
		iTween.MoveTo(gameObject, m_TweenerArgs);
		iTween.FadeTo(m_ArrowLightTransform.gameObject, m_FadeArgs);
		
		yield return StartCoroutine(WaitForRealSeconds(m_ShorterMoveTime));
		
		CloserInMoveArgs();
		iTween.MoveTo(gameObject, m_TweenerArgs);
		iTween.FadeTo(m_ArrowLightTransform.gameObject, m_FadeArgs);
		
		yield return StartCoroutine(WaitForRealSeconds(m_ShorterMoveTime));
		
		CloserOutMoveArgs();
		iTween.MoveTo(gameObject, m_TweenerArgs);
		iTween.FadeTo(m_ArrowLightTransform.gameObject, m_FadeArgs);
		
		yield return StartCoroutine(WaitForRealSeconds(m_ShorterMoveTime));
		
		CloserInMoveArgs();
		iTween.MoveTo(gameObject, m_TweenerArgs);
		iTween.FadeTo(m_ArrowLightTransform.gameObject, m_FadeArgs);
		
		yield return StartCoroutine(WaitForRealSeconds(m_ShorterMoveTime));
		
		// Make it go out of the screen and fade away
		m_TweenerArgs["position"] = m_InitPos;
		m_TweenerArgs["time"] = m_LongerMoveTime;
		m_FadeArgs["alpha"] = 0.0f;
		m_FadeArgs["time"] = m_LongerMoveTime;
		
		iTween.MoveTo(gameObject, m_TweenerArgs);
		iTween.FadeTo(gameObject, m_FadeArgs);
		
		yield return StartCoroutine(WaitForRealSeconds(m_LongerMoveTime));
		
		StartCoroutine ("ActivateArrow");
	}
	
	void CloserInMoveArgs()
	{
		m_TweenerArgs["position"] = m_DestinationPos;
		m_FadeArgs["alpha"] = 1.0f;
	}
	
	void CloserOutMoveArgs()
	{
		m_TweenerArgs["position"] = m_HalfwayPos;
		m_FadeArgs["alpha"] = 0.0f;
	}
	
	private float getAngle(string dir)
	{
		switch(dir)
		{
			case "N":
				return 180.0f;
			case "E":
				return 90.0f;
			case "S":
				return 0.0f;
			case "W":
				return 270.0f;
			case "NE":
				return 135.0f;
			case "SE":
				return 45.0f;
			case "SW":
				return 315.0f;
			case "NW":
				return 225.0f;
			default:
				// Any other string is parsed as degrees.
				return getAngleByValue(Utils.ToFloat(dir));
		}
	}
	
	/// <summary>
	/// Above 360, whole turns are removed, so 450 gives 90. Negative values become 360 minus the
	/// wrapped magnitude, so -90 gives 270.
	/// </summary>
	private float getAngleByValue(float angle)
	{
		if(angle > 360)
			return angle = angle - 360 * Mathf.Floor(Mathf.Abs(angle) / 360);
		else
		if(angle < 0)
			return angle = 360 - getAngleByValue(Mathf.Abs(angle));
		else
			return angle;
	}
	
	public void hide()
	{
		foreach(Renderer r in transform.GetComponentsInChildren<Renderer>())
		{
			r.material.color = new Color(1,1,1,0);
		}
		
		StopCoroutine("ActivateArrow");
		iTween.Stop(gameObject);
		iTween.Stop(m_ArrowLightTransform.gameObject);
	}
	
	public void ChangeToGuiLayer(bool isTrue)
	{
		string layer = isTrue ? "Gui" : "Default";
		
		gameObject.layer = LayerMask.NameToLayer(layer);
		
		m_ArrowLightTransform.gameObject.layer = LayerMask.NameToLayer(layer);
	}
	
	IEnumerator WaitForRealSeconds(float time)
	{
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + time)
		{
			yield return null;
		}
	}
}
