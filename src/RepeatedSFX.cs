/*
 * Plays SFX repeatedly, at random gaps between Interval.x and Interval.y seconds, for as long as
 * the caller keeps calling Update. It skips a turn while the same sound is still playing.
 */
using UnityEngine;

public class RepeatedSFX
{
	public string SFX;
	private float _nextTime = 0;
	public Vector2 Interval = Vector2.zero;
	private bool _enabled = true;

	public bool Enabled
	{
		get { return _enabled; }
		set
		{
			if (_enabled != value)
			{
				_enabled = value;
				_nextTime = 0;
			}
		}
	}
	
	public void Update( Transform transform )
	{
		if (!_enabled || string.IsNullOrEmpty( SFX ) || Interval.x <= 0 || Interval.y <= 0)
		{
			return;
		}
		
		// The first call after enabling only schedules playback within [0, Interval.y), which
		// staggers the start.
		if (_nextTime <= 0)
		{
			_nextTime = Time.timeSinceLevelLoad + Random.Range( 0.0f, Interval.y );
			return;
		}
		
		if (Time.timeSinceLevelLoad < _nextTime ) 
		{
			return;
		}
		
		if (!Singleton<AudioManager>.Instance.IsPlayingFX( SFX ))
		{
			Singleton<AudioManager>.Instance.PlayFX( SFX, transform );
		}
		
		_nextTime = Time.timeSinceLevelLoad + Random.Range( Interval.x, Interval.y );
	}
}
