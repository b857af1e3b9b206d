/*
 * Pairs an animation name with an animator controller, serializable so Unity can store it.
 */
using UnityEngine;

[System.Serializable]
public class CreatureAnimation
{
	public string AnimationName;
	public RuntimeAnimatorController Animation;
	
	public CreatureAnimation(string key, RuntimeAnimatorController value)
	{
		AnimationName = key;
		Animation = value;
	}
}
