/*
 * A single fading choice button owned by ChoiceMenu, which reports its level to the parent menu
 * when clicked and slides outward when the menu expands. Its collider comes on only after a
 * fade-in completes and is switched off at once on hide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChoiceMenuBtn : GuiBehavior
{
	public float m_FadeInTime;
	public float m_FadeOutTime;
	public float m_MoveTime;
	
	
	private int m_ChoiceLevel;
	private bool m_IsMoving;
	
	
	public int ChoiceLevel
	{
		get
		{
			return m_ChoiceLevel;
		}
		set
		{
			m_ChoiceLevel = value;
		}
	}
	
	public bool IsMoving
	{
		get
		{
			return m_IsMoving;
		}
	}
	
	
	public override void Awake()
    {
		base.Awake();
		
		hide();
	}
	
	public override void OnSortedMouseUpAsButton()
	{
		//notify parent to do it choice level it this level is yours!
		ChoiceMenu parentMenu = null;
		if (base.transform.parent != null)
			parentMenu = base.transform.parent.GetComponent<ChoiceMenu>();
		
		// Only a clickable button forwards its level, but any click closes the parent menu unless
		// the tutorial blocks it.
		if (Clickable)
		{
			base.OnSortedMouseUpAsButton();
			
			if (parentMenu != null)
				parentMenu.OnChoiceSelected(ChoiceLevel);
		}
			
		if (parentMenu != null && !parentMenu.TutorialBlockChoiceMenu)
			parentMenu.Hide();
	}
	
	public void show()
	{
		iTween.Stop(gameObject, "color");
        // Non-clickable buttons fade only to 0.7 alpha; restarting the pending enable means the
        // collider comes on one full fade-in after the latest show.
        iTween.FadeTo(gameObject, Clickable ? 1 : 0.7f, m_FadeInTime);
		
		if (IsInvoking("enableComponent"))
			CancelInvoke("enableComponent");
		Invoke("enableComponent", m_FadeInTime);
	}
	
	public void hide()
	{
		if (IsInvoking("enableComponent"))
			CancelInvoke("enableComponent");
		
		iTween.Stop(gameObject, "color");
        iTween.FadeTo(gameObject, 0, m_FadeOutTime);
		
		//to make it clickable
		Utils.SetVisibleRecursively(gameObject, false);
		collider2D.enabled = false;
	}
	
	private void enableComponent()
	{
		collider2D.enabled = true;
	}
	
	public void MoveBy(Vector3 offset)
	{
		StopCoroutine("MoveToPosition");
		
		StartCoroutine("MoveToPosition", transform.position + offset);
	}
	
	private IEnumerator MoveToPosition(Vector3 target)
	{
		this.m_IsMoving = true;
		while (this.transform.position != target)
		{
			// m_MoveTime acts as a speed in units per second; MoveTowards lands exactly on the
			// target, so the loop ends.
			this.transform.position = Vector3.MoveTowards(this.transform.position, target, m_MoveTime * Time.deltaTime);
			
			yield return 0;
		}
		
		this.m_IsMoving = false;
	}
}
