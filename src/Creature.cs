/*
 * Plays a title-screen creature's animations and the sound effects tied to their frames.
 * setAnimation swaps in a controller picked by name from Animations, keeps the "dir" parameter,
 * resets frame tracking and caches AnimationManager data looked up by actor, animation and target
 * names. While AnimEventsEnabled is set, each Update samples the current frame and compares it
 * with the previous sample. Depending on the cached data, it stops every looping sound, keeps
 * looping sounds running while the creature is visible, or plays the one-shot sounds whose frames
 * were passed and may trigger the action target's work effect.
 */
using UnityEngine;
using System.Collections.Generic;

/* Used for Title Screen, NOT for in-game creatures. */
[RequireComponent(typeof(Animator))]
public class Creature : MonoBehaviour
{
	[SerializeField]
	public string BalanceID;
	
	/// <summary>
	/// Looked up through the BalanceManager singleton on every access; nothing is cached.
	/// </summary>
	public BalanceManager.CreatureData Balance { get { return Singleton<BalanceManager>.Instance.GetCreatureById(BalanceID); } }

	public List<CreatureAnimation> Animations;

	public Animator animator;
	private AnimationManager.AnimationData _animDataCache;

	public bool AnimEventsEnabled;
	/// <summary>
	/// -1 means no previous sample, so the next UpdateAnimEvents call only records the frame and
	/// plays nothing.
	/// </summary>
	private int _prevFrame = -1;
	private float _prevNormTime = -1;
	/// <summary>
	/// Holds IDs with the "g_anim_" prefix for looping sounds this creature started, so it can stop
	/// exactly those.
	/// </summary>
	private List<string> _currentLoopingSounds = new List<string>();
	
	public RuntimeAnimatorController CurrentController
	{
		get
		{
			if (animator != null)
				return animator.runtimeAnimatorController;
			else
				return null;
		}
		set
		{
			// The direction is read before the controller is replaced and written back afterwards,
			// so the new controller keeps facing the same way.
			int tempDir = Direction;
			
			if (animator != null)
				animator.runtimeAnimatorController = value;
			
			Direction = tempDir;
		}
	}
	
	public int Direction
	{
		get
		{
			if (CurrentController == null)
				return 0;
			
			// "dir" is stored as a float and truncated here, so 2.7 reads as 2.
			return (int)animator.GetFloat("dir");
		}
		set
		{
			if (CurrentController != null)
				animator.SetFloat("dir", (float)value);
		}
	}
	
	/** Get the object that this creature is superficially targeting. */
	public ObjectBase ActionTarget
	{
		get
		{
			CreatureBase creature = gameObject.GetComponent<CreatureBase>();
			if (creature == null)
				return null;
			
			// Prefers the object of the current action and falls back to TargetObj; null when
			// there is no CreatureBase component.
			return (creature.CurrentActionObject == null) ? creature.TargetObj : creature.CurrentActionObject;
		}
	}
	
	private void Awake()
	{
		animator = GetComponent<Animator>();
	}
	
	private void Update()
	{
		UpdateAnimEvents();
	}
	
	public void setAnimation(string animName, string state=null, float time=1f, float normalizedTime=0f)
	{
		RuntimeAnimatorController newController = Animations.Find(a => a.AnimationName == animName).Animation;
		if (CurrentController != newController)
        	CurrentController = newController;
		
		// Play is called only when a state or a nonzero start time is given; otherwise the
		// controller's own entry state keeps running.
		if (state != null || normalizedTime != 0.0f)
			animator.Play(state, 0, normalizedTime);
		// time scales duration: time 2 gives speed 0.5, so the clip takes twice as long.
		animator.speed = 1f / time;
		
		// Resetting the samples keeps the jump from the old clip's frame from being read as frames
		// passed in the new one.
		_prevFrame = -1;
		_prevNormTime = -1;
		
		AnimNames currAnimNames = GetCurrentAnimNames();
		currAnimNames.AnimName = (string.IsNullOrEmpty(state) ? animName : state);
		// Trailing digits are dropped from the target ID, so "Tree12" and "Tree3" share the data
		// for "Tree".
		currAnimNames.TargetName = currAnimNames.TargetName.TrimEnd("1234567890".ToCharArray());
		_animDataCache = Singleton<AnimationManager>.Instance.GetAnimationData(currAnimNames.AnimName, currAnimNames.ActorName, currAnimNames.TargetName);
	}
	
	public CreatureAnimation GetCurrentAnimation()
	{
		if (CurrentController == null)
			return null;
		
		return Animations.Find(a => a.Animation == CurrentController);
	}
	
	private void UpdateAnimEvents()
	{
		if (!AnimEventsEnabled)
			return;
		
		string g_anim_ = "g_anim_";
		AnimFrameInfo animFrameInfo = GetCurrentAnimFrame();
		
		// skip if this is the first time the frame was checked
		if (_prevFrame < 0)
		{
			_prevFrame = animFrameInfo.CurrentFrame;
			_prevNormTime = animFrameInfo.NormalizedTime;
			return;
		}
		
		if (animFrameInfo.CurrentFrame >= 0)
		{
			AudioManager audioManager = Singleton<AudioManager>.Instance;
			AnimationManager animationManager = Singleton<AnimationManager>.Instance;
			
			// clear and skip if there are no animation data loaded
			if (_animDataCache == null)
			{
				for (int i = _currentLoopingSounds.Count - 1; i >= 0; i--)
				{
					audioManager.StopFX(_currentLoopingSounds[i], transform);
				}
				_currentLoopingSounds.Clear();
			}
			// looping sounds
			else if (_animDataCache.Looped)
			{
				bool visible = (gameObject.renderer != null) && gameObject.renderer.isVisible;

				// update looping sounds, if visible or not listed in data
				for (int i = _currentLoopingSounds.Count - 1; i >= 0; i--)
				{
					string soundID = _currentLoopingSounds[i];
					
					// The "g_anim_" prefix is stripped before the sound is compared with the
					// data's IDs. Sounds stop when off-screen or no longer listed.
					if (!visible || !_animDataCache.SoundsLooping.Contains(soundID.Substring(g_anim_.Length)))
					{
						audioManager.StopFX(soundID, transform);
						_currentLoopingSounds.RemoveAt(i);
					}
				}
				
				// add looping sounds, if visible
				if (visible)
				{
					foreach (string soundID2 in _animDataCache.SoundsLooping)
					{
						string soundID = g_anim_ + soundID2;
						
						// A sound is started only when it is not already playing, so a finished
						// loop restarts on a later frame. It is listed once.
						if (!audioManager.IsPlayingFX(soundID))
						{
							audioManager.PlayFX(soundID, transform);
							if (!_currentLoopingSounds.Contains(soundID))
								_currentLoopingSounds.Add(soundID);
						}
					}
				}
			}
			// single time sounds
			else
			{
				// clear and reset all looping sounds
				for (int i = _currentLoopingSounds.Count - 1; i >= 0; i--)
				{
					audioManager.StopFX(_currentLoopingSounds[i], transform);
				}
				_currentLoopingSounds.Clear();

				List<string> animSounds = new List<string>();
				ObjectBase actionObj = ActionTarget;
				bool hasCrossed = false;
				
				// looped around
				if (animFrameInfo.NormalizedTime - _prevNormTime >= 1f)
				{
					animSounds.AddRange(animationManager.GetSoundsToPlay(_animDataCache, 0, animFrameInfo.FrameCount));
					hasCrossed = true;
				}
				else
				{
					// crossed loop back
					if (_prevFrame > animFrameInfo.CurrentFrame)
					{
						animSounds.AddRange(animationManager.GetSoundsToPlay(_animDataCache, _prevFrame, animFrameInfo.FrameCount));
						hasCrossed = animationManager.ShouldTriggerWorkEffectEvent(_animDataCache, _prevFrame, animFrameInfo.FrameCount);
						_prevFrame = 0;
					}
					animSounds.AddRange(animationManager.GetSoundsToPlay(_animDataCache, _prevFrame, animFrameInfo.CurrentFrame));
					hasCrossed |= animationManager.ShouldTriggerWorkEffectEvent(_animDataCache, _prevFrame, animFrameInfo.CurrentFrame);
				}
				
				// Play sounds
				foreach (string soundID2 in animSounds)
				{
					string soundID = g_anim_ + soundID2;
					audioManager.PlayFX(soundID, transform);
				}
				
				// update action obj
				if (actionObj != null && hasCrossed)
					actionObj.TriggerWorkEffect();
			}
		}
		
		// This also runs for the empty -1 frame, which makes the next call only record the frame
		// again.
		_prevFrame = animFrameInfo.CurrentFrame;
		_prevNormTime = animFrameInfo.NormalizedTime;
	}
	
	private class AnimNames
	{
		public string ActorName, AnimName, TargetName;
	}
	
	private class AnimFrameInfo
	{
		public float NormalizedTime;
		public int CurrentFrame, FrameCount;
		
		/// <summary>
		/// Returned when there is no animator or clip. Its negative frame makes UpdateAnimEvents
		/// skip all sound handling.
		/// </summary>
		public static AnimFrameInfo EMPTY = new AnimFrameInfo()
		{
			CurrentFrame = -1,
			FrameCount = -1
		};
	}
	
	private AnimNames GetCurrentAnimNames()
	{
		// Actor and Target Names
		string actorName = BalanceID;
		string currAnimName = string.Empty, targetName = string.Empty;
		
		// Anim Name
		CreatureAnimation currAnim = GetCurrentAnimation();
		if (currAnim != null)
		{
			currAnimName = currAnim.AnimationName;
		}
		
		// Target Name
		CreatureBase creature = gameObject.GetComponent<CreatureBase>();
		if (creature != null)
		{
			// TargetObj is preferred, then LastTargetObj. Any missing link leaves the target name
			// empty.
			ObjectBase tempObj = creature.TargetObj;
			if (tempObj == null)
				tempObj = creature.LastTargetObj;
			if (tempObj != null && tempObj.ObjectLevelObject != null)
			{
				targetName = tempObj.ObjectLevelObject.BalanceID;
			}
		}
		
		return new AnimNames() { ActorName = actorName, AnimName = currAnimName, TargetName = targetName };
	}
	
	private AnimFrameInfo GetCurrentAnimFrame()
	{
		if (animator == null)
			return AnimFrameInfo.EMPTY;
		
		AnimatorStateInfo animState = animator.GetCurrentAnimatorStateInfo(0);
		AnimationInfo[] animInfo = animator.GetCurrentAnimationClipState(0);
		
		if (animInfo.Length > 0)
		{
			if (animInfo[0].clip != null)
			{
				AnimationClip currClip = animInfo[0].clip;
				// Frames are frameRate × length rounded up: 30 fps × 1.01 s gives 31. With
				// normalizedTime 2.5, the frame is floor(0.5 × 31) = 15.
				int totalFrames = Mathf.CeilToInt(currClip.frameRate * currClip.length);
			
				return new AnimFrameInfo()
				{
					NormalizedTime = animState.normalizedTime,
					CurrentFrame = Mathf.FloorToInt(animState.normalizedTime % 1 * totalFrames),
					FrameCount = totalFrames
				};
			}
		}
		return AnimFrameInfo.EMPTY;
	}
}
