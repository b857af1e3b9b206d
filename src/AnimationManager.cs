/*
 * Loads animation records from the first sheet of a spreadsheet source into a dictionary keyed by
 * id, then answers lookups by composed names and per-frame queries. The private constructor calls
 * Load once. Load can be called again later and clears the old records first. GetAnimationData
 * resolves a name from the most specific key to the least specific one. GetSoundsToPlay and
 * ShouldTriggerWorkEffectEvent then test the resulting record's frames against a half-open window.
 */
using System;
using System.Collections.Generic;

public class AnimationManager : Singleton<AnimationManager>
{
	protected string _source = "config/animationManager"; // TSV data source

	protected Dictionary<string, AnimationData> _data = new Dictionary<string, AnimationData>();

	#region private methods

	private AnimationManager()
	{
		Load();
	}
	#endregion


	#region public methods

	public AnimationData GetById(string id)
	{
		return _data.ContainsKey(id) ? _data[id] : null;
	}
	
	
	public void Load()
	{
		_data.Clear();
		
		List<List<string>> table = Utils.ReadSpreadsheet(_source)[0];		
		
		// The post-decrement skips only the first row: row 0 tests 1 > 0, and every later row
		// tests 0 or less.
		int line = 1; // skip the titles - line 0
		foreach(List<string> data in table)
		{
			if (line-- > 0)  // skip begining of the file
			{
				continue;
			}
			
			// Rows with fewer than three cells are skipped; the fourth cell is optional and
			// becomes an empty string.
			if (data.Count < 3)
			{
				continue;
			}

			string id = data[0];
			// An empty id ends reading, so any rows after it are ignored.
			if (id == string.Empty)
			{	// last line
				break;
			}
			
			// Dictionary.Add throws on a duplicate id, which aborts the rest of the load.
			_data.Add( id,  new AnimationData( data[1], data[2], data.Count > 3 ? data[3] : string.Empty ) ); 
		}
	}


	/// <summary>
	/// For anim "Run", actor "worker" and target "tree", the keys tried are "worker_Run_tree",
	/// "Run_tree", "worker_Run" and then "Run". An empty animName returns null.
	/// </summary>
	public AnimationData GetAnimationData( string animName, string actorName, string targetName )
	{
		bool hasActorName = !string.IsNullOrEmpty( actorName );
		bool hasAnimName = !string.IsNullOrEmpty( animName );
		bool hasTargetName = !string.IsNullOrEmpty( targetName );
		AnimationData animData = null;
		
		if (hasActorName && hasAnimName && hasTargetName)
		{
			animData = GetById( actorName + "_" + animName + "_" + targetName );
		}
		
		if (animData == null && hasAnimName && hasTargetName)
		{
			animData = GetById( animName + "_" + targetName );
		}
		
		if (animData == null && hasActorName && hasAnimName)
		{
			animData = GetById( actorName + "_" + animName );
		}

		if (animData == null && hasAnimName)
		{
			animData = GetById( animName );
		}
		
		return animData;
	}
	
	
	/// <summary>
	/// The window includes frameFrom and excludes frameTo. With 0..5 then 5..10, frame 5 is
	/// reported only once.
	/// </summary>
	public List<string> GetSoundsToPlay( AnimationData animData, int frameFrom, int frameTo )
	{
		List<string> result = new List<string>();
		
		if (animData == null)
		{
			return result;
		}
		
		foreach(KeyValuePair<int, List<string>> pair in animData.SoundsOnFrame)
		{
			if (frameFrom <= pair.Key && pair.Key < frameTo)
			{
				result.AddRange( pair.Value );
			}
		}
		
		return result;
	}


	public bool ShouldTriggerWorkEffectEvent( AnimationData animData, int frameFrom, int frameTo )
	{
		return animData.WorkEffectEvents.Exists( delegate(int f) {
			return frameFrom <= f && f < frameTo;
		});
	}

	#endregion

	public class AnimationData
	{
		private bool _looped;
		private Dictionary<int, List<string>> _soundsOnFrame = new Dictionary<int, List<string>>();
		private List<string> _soundsLooping = new List<string>();
		private List<int> _workEffectEvents = new List<int>();
		
		
		/// <summary>
		/// When looped, every space-separated token in sounds is a looping sound. Otherwise tokens
		/// pair up as frame and sound, so "3 step 7 land" maps 3 to step and 7 to land; an odd
		/// trailing token is ignored. workEffectEvent is a list of space-separated frames.
		/// </summary>
		public AnimationData( string sounds, string looped, string workEffectEvent )
		{
			_looped = Utils.ToBool( looped );
			
			string[] split = sounds.Split( new string[] {" "}, StringSplitOptions.RemoveEmptyEntries );
			if (Looped)
			{
				_soundsLooping.AddRange( split );
			}
			else
			{	
				for (int i = 1; i < split.Length; i += 2)
				{
					int frame = Utils.ToInt( split[i - 1] );
					if (!_soundsOnFrame.ContainsKey( frame )) 
					{ 
						_soundsOnFrame[frame] = new List<string>(); 
					}
					_soundsOnFrame[frame].Add( split[i] );
				}
			}

			split = workEffectEvent.Split( new string[] {" "}, StringSplitOptions.RemoveEmptyEntries );
			foreach (string frame in split)
			{
				_workEffectEvents.Add( Utils.ToInt( frame ) );
			}
		}
		
		#region properties
		
		public Dictionary<int, List<string>> SoundsOnFrame
		{
			get { return _soundsOnFrame; }
		}
		
		public List<string> SoundsLooping
		{
			get { return _soundsLooping; }
		}
		
		public bool Looped
		{
			get { return _looped; }
		}
		
		public List<int> WorkEffectEvents
		{
			get { return _workEffectEvents; }
		}
		#endregion
	}

}
