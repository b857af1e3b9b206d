/*
 * Plays the game's audio in three groups. Effects are short clips, each on its own temporary
 * source. Ambient and music are looping tracks on fading sources, keyed by name. A spreadsheet
 * read by Load gives each clip a volume, pan and type. Awake loads the saved mute flags and group
 * volumes, and the setters push later changes to live sources. Each frame, Update destroys
 * finished FX sources, advances fades, drops ambient and music sources whose fade-out has
 * finished, and totals clip memory for the debug panel. A FadeableSource sets its audio volume to
 * its fade volume times its clip, group and main factors.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioManager : Singleton<AudioManager> {
	public bool DebugInfoVisible = false;		// Display some debug info on screen.
	public bool DebugLogVisible = false;		// Log when playing audio clips.

	/// <summary>
	/// Clip names are appended after a slash, and FX names may also get a two-digit suffix.
	/// </summary>
	public const string PATH_MUSIC   = "game/assets/common/audio/music";
	public const string PATH_AMBIENT = "game/assets/common/audio/ambient";
	public const string PATH_FX      = "game/assets/common/audio/fx";

	/// <summary>
	/// Holds one spreadsheet row. Volume is a factor, Pan replaces the position-based pan for FX,
	/// and a Type of "fx_looped" makes an FX loop.
	/// </summary>
	public class AudioData {
		public float  Volume;
		public float  Pan;
		public string Type;
	}

	// Fields
	float _volMusic   = 0.6f;
	float _volAmbient = 1.0f;
	float _volFX      = 1.0f;
	/// <summary>
	/// Awake does not load main volume or main mute, so they start at 1 and unmuted unless set
	/// later.
	/// </summary>
	float _volMain    = 1.0f;

	Texture2D _dbgBg = null;

	bool _muteMusic   = false;
	bool _muteAmbient = false;
	bool _muteFX      = false;
	bool _muteMain    = false;

	/// <summary>
	/// Read through Utils.ReadSpreadsheet in Load; only the first sheet is used.
	/// </summary>
	string                        _source = "config/audioManager";
	/// <summary>
	/// Keyed by column 0 and looked up by the requested name, for FX, ambient and music alike.
	/// </summary>
	Dictionary<string, AudioData> _data   = new Dictionary<string, AudioData>();
		
	// FX sources
	List<GameObject> _sourcesFX = new List<GameObject>();

	// FX data
	Dictionary<string, List<AudioClip>> _clipsFX = new Dictionary<string, List<AudioClip>>();


	// Ambient sources
	Dictionary<string, FadeableSource> _sourcesAmbient = new Dictionary<string, FadeableSource>();

	// Music sources
	Dictionary<string, FadeableSource> _sourcesMusic = new Dictionary<string, FadeableSource>();

	// Memory info
	int _bytesFX = 0;
	int _bytesAmbient = 0;
	int _bytesMusic = 0;


	/* Volume control */

	public float VolumeMusic {
		get { return _volMusic; }
		// The update runs only when the value actually changes.
		set { if(_volMusic != value) { _volMusic = value; UpdateVolumeMusic(); } }
	}
	public float VolumeAmbient {
		get { return _volAmbient; }
		set { if(_volAmbient != value) { _volAmbient = value; UpdateVolumeAmbient(); } }
	}
	public float VolumeFX {
		get { return _volFX; }
		set { if(_volFX != value) { _volFX = value; UpdateVolumeFX(); } }
	}
	public float VolumeMain {
        get { return _volMain; }
        set { if(_volMain != value) { _volMain = value; UpdateVolumeMain(); } }
    }

	public bool MuteMusic {
		get { return _muteMusic; }
		set { if(_muteMusic != value) { _muteMusic = value; UpdateVolumeMusic(); } }
	}
	public bool MuteAmbient {
		get { return _muteAmbient; }
		set { if(_muteAmbient != value) { _muteAmbient = value; UpdateVolumeAmbient(); } }
	}
	public bool MuteFX {
		get { return _muteFX; }
		set { if(_muteFX != value) { _muteFX = value; UpdateVolumeFX(); } }
	}
	public bool MuteMain {
        get { return _muteMain; }
        set { if(_muteMain != value) { _muteMain = value; UpdateVolumeMain(); } }
    }

	// Updates

	void  UpdateVolumeMusic() {
		// Music sources keep group and main volume as separate factors, so muting music zeroes
		// only the group factor.
		foreach(var pair in _sourcesMusic) {
			pair.Value.VolGroup = MuteMusic ? 0.0f : _volMusic;
		}
	}

	void  UpdateVolumeAmbient() {
		foreach(var pair in _sourcesAmbient) {
			pair.Value.VolGroup = MuteAmbient ? 0.0f : _volAmbient;
		}
	}

	/// <summary>
	/// FX sources have no separate volume factors, so the whole product is rebuilt for each one.
	/// For example, FX 0.5, main 0.8 and a clip row of 0.6 give 0.24.
	/// </summary>
	void  UpdateVolumeFX() {
		foreach(var fx in _sourcesFX) {
			float volume = _volFX * _volMain;
						
			// Resolves the name that PlayFX was called with, so a numbered variant such as step01
			// still finds the row for step.
			string id = RequestedNameFX(fx.audio.clip);
			if(_data.ContainsKey(id)) {
				volume *= _data[id].Volume;
			}

			fx.audio.volume = MuteFX || MuteMain ? 0.0f : volume;
		}
	}

	/// <summary>
	/// Main volume reaches music and ambient through their VolMain factor, while FX sources get the
	/// same full recomputation as in UpdateVolumeFX.
	/// </summary>
	void  UpdateVolumeMain() {

		// Music sources
		foreach(var pair in _sourcesMusic) {
			pair.Value.VolMain = MuteMain ? 0.0f : _volMain;
		}

		// Ambient sources
		foreach(var pair in _sourcesAmbient) {
			pair.Value.VolMain = MuteMain ? 0.0f : _volMain;
		}

		// FX sources
		foreach(var fx in _sourcesFX) {
			float volume = _volFX * _volMain;
						
			string id = RequestedNameFX(fx.audio.clip);
			if(_data.ContainsKey(id)) {
				volume *= _data[id].Volume;
			}
			
			fx.audio.volume = MuteFX || MuteMain ? 0.0f : volume;
		}
	}

	// Updates

	// Manager
	
	public override void Awake() {
		base.Awake();

		// A 1×1 gray texture used as the background of the debug panel.
		_dbgBg = new Texture2D(1, 1);
		_dbgBg.SetPixel(0, 0, Color.gray);

		// No sources exist yet at Awake, so these setters mostly just seed the fields. Load runs
		// last, so the data table is ready before any play call.
		MuteMusic   = SaveManager.Instance.IsMuteMusic;
		MuteAmbient = SaveManager.Instance.IsMuteAmbient;
		MuteFX      = SaveManager.Instance.IsMuteFX;
		VolumeAmbient = SaveManager.Instance.AmbientVolume;
		VolumeFX      = SaveManager.Instance.FXVolume;
		VolumeMusic   = SaveManager.Instance.MusicVolume;

		Load();
	}

	public AudioData GetById(string id) {
		// Returns null for an unknown id instead of throwing.
		return _data.ContainsKey(id) ? _data[id] : null;
	}

	/// <summary>
	/// Rebuilds the table from scratch. The first row is a header, rows with fewer than four cells
	/// are skipped, and the first row with an empty id ends the table.
	/// </summary>
	public void Load() {
		_data.Clear();
		
		List<List<List<string>>> datasheet = Utils.ReadSpreadsheet(_source);
		int skipRows = 1;
		foreach(List<string> row in datasheet[0]) {
			if(skipRows > 0) {
				skipRows--;
				continue;
			}
			
			if(row.Count < 4) {
				continue;
			}

			string id = row[0];
			if(id == string.Empty) {
				// Uses break, not continue, so every row below the first blank id is ignored.
				break;
			}

			// The volume cell is a whole-number percentage, so "80" becomes 0.8, and an empty cell
			// means 1.0.
			AudioData data = new AudioData {
                Volume = row[1].Length > 0 ? Utils.ToInt(row[1]) * 0.01f : 1.0f,
                Pan    = Utils.ToFloat(row[2]),
                Type   = row[3]
            };

			// A duplicate id makes Add throw; the error is logged and the first row's data is
			// kept.
			try {
				_data.Add(id, data);
			}
			catch(Exception e) {
				Debug.LogError("AudioMgr: [id = '" + id + "']: " + e.Message);
			}
		}
	}

	/// <summary>
	/// Builds a text bar of len-1 dashes with a '|' inserted at the clamped position. With progress
	/// 0.5 and len 10, nine dashes get the bar at index (int)(0.5*9)=4, giving "[----|-----]". A
	/// len below 1 becomes 1, which gives "[|]".
	/// </summary>
	static string DebugProgress(float progress, int len) {
		len = Math.Max(1, len);

		string str = string.Empty;
		for(int i = 0; i < len - 1; ++i) {
			str += "-";
		}

		return "[" + str.Insert((int)(Mathf.Clamp01(progress) * (len - 1)), "|") + "]";
	}

	/// <summary>
	/// Finished FX sources are destroyed first, then fades advance and spent sources are dropped,
	/// so the memory totals count only what remains.
	/// </summary>
	void Update() {

		UpdateAudioSourcesFX();
		UpdateAmbientSources();
		UpdateMusicSources();
		UpdateMemoryInfo();
	}
	void OnGUI() {
		if(!DebugInfoVisible) {
			return;
		}

		string str = "----- Audio Manager Info -----\r\n";
		str += "Volume: \t\t" + DebugProgress(VolumeMain, 10) + (MuteMain ? " [M]" : string.Empty) + "\r\n";
		str += "\tMusic: \t\t" + DebugProgress(VolumeMusic, 10) + (MuteMusic ? " [M]" : string.Empty) + "\r\n";
		str += "\tAmbient: \t" + DebugProgress(VolumeAmbient, 10) + (MuteAmbient ? " [M]" : string.Empty) + "\r\n";
		str += "\tFX: \t\t\t" + DebugProgress(VolumeFX, 10) + (MuteFX ? " [M]" : string.Empty) + "\r\n";

		str += "Memory:\r\n";
		// Byte counts are shown in megabytes by dividing by 1024². The FX figure counts cached
		// names, and each name may hold several variants.
		str += "\tMusic: " + (_bytesMusic / (1024.0 * 1024.0)).ToString("0.00") + " MB (" + _sourcesMusic.Count + " clips)\r\n";
		str += "\tAmbient: " + (_bytesAmbient / (1024.0 * 1024.0)).ToString("0.00") + " MB (" + _sourcesAmbient.Count + " clips)\r\n";
		str += "\tFX: " + (_bytesFX / (1024.0 * 1024.0)).ToString("0.00") + " MB (" + _clipsFX.Count + " clips)\r\n";

		str += "Music sources playing: " + _sourcesMusic.Count.ToString();
		foreach(var pair in _sourcesMusic) {
			if(pair.Value.Obj != null) {
				str += "\r\n\t" + pair.Key + " \t" + DebugProgress(pair.Value.Volume, 10);
			}
		}

		str += "\r\nAmbient sources playing:" + _sourcesAmbient.Count.ToString();
		foreach(var pair in _sourcesAmbient) {
			if(pair.Value.Obj != null) {
				str += "\r\n\t" + pair.Key + " \t" + DebugProgress(pair.Value.Volume, 10);
			}
		}

		str += "\r\nFX sources playing: " + _sourcesFX.Count.ToString();
		foreach(var fx in _sourcesFX) {
			if(fx.audio.clip != null) {
				// The bar shows how far playback has got through the clip.
				str += "\r\n\t" + fx.audio.clip.name + " \t" + DebugProgress(fx.audio.time / fx.audio.clip.length, 10);
			}
		}

		GUIContent content = new GUIContent(str);
		GUIStyle style = new GUIStyle(GUI.skin.label);
		style.normal.textColor = Color.black;
		style.normal.background = _dbgBg;
		Vector2 size = style.CalcSize(content);
		style.padding = new RectOffset(10, 10 ,10 ,10);

		// Placed at the left edge, 11% down the screen, and sized to the text plus 10 pixels of
		// padding on each side.
		GUI.Label(new Rect(0.0f, Screen.height * 0.11f, size.x + style.padding.horizontal, size.y + style.padding.vertical), str, style);
	}
	/// <summary>
	/// FX objects are destroyed before their cached clips are unloaded. Ambient and music sources
	/// are removed with no fade, which unloads their clips and destroys their objects at once.
	/// </summary>
	protected void OnDestroy() {
		// FX
		foreach(GameObject o in _sourcesFX) {
			UnityEngine.Object.Destroy(o);
		}
		_sourcesFX.Clear();
		UnloadClipsFX();

		// Ambient
		foreach(var pair in _sourcesAmbient) {
			pair.Value.Remove(0);
		}
		_sourcesAmbient.Clear();

		// Music
		foreach(var pair in _sourcesMusic) {
			pair.Value.Remove(0);
		}
		_sourcesMusic.Clear();
	}


	// FX

	GameObject GetAudioSourceFX() {
		// An idle source is reused; otherwise a new one is created, kept across scene loads and
		// registered so that Update, StopFX and the volume updates see it. Idle sources last only
		// until the next Update, which destroys them.
		foreach(var source in _sourcesFX) {
			if(!source.audio.isPlaying) {
				return source;
			}
		}

		var go = new GameObject("FX Audio Source");
		UnityEngine.Object.DontDestroyOnLoad(go);
		go.AddComponent<AudioSource>();
		
		_sourcesFX.Add(go);
		return go;
	}

	void  UpdateAudioSourcesFX() {
		// After RemoveAt, the index steps back so the element that moved into slot i is not
		// skipped.
		for(int i = 0; i < _sourcesFX.Count; ++i) {
			GameObject go = _sourcesFX[i];
			if(!go.audio.isPlaying) {
				go.audio.clip = null;
				_sourcesFX.RemoveAt(i);
				i--;
				UnityEngine.Object.Destroy(go);
			}
		}
	}
	
	/// <summary>
	/// Only empties the cache; clips load again on demand in GetAudioClipFX.
	/// </summary>
	void  PreloadFX() {
		UnloadClipsFX();
	}

	void  UnloadClipsFX() {
		foreach(var pair in _clipsFX) {
			foreach(AudioClip clip in pair.Value) {
				Resources.UnloadAsset(clip);
			}
		}
		_clipsFX.Clear();
	}

	/// <summary>
	/// Lookup order: a random variant from the cache, then an exact clip at the given path, then
	/// numbered variants name01, name02 and so on up to the first missing one. With step01, step02
	/// and step04 present, "step" yields two variants.
	/// </summary>
	AudioClip GetAudioClipFX(string name) {
		if(_clipsFX.ContainsKey(name)) {
			return _clipsFX[name][UnityEngine.Random.Range(0, _clipsFX[name].Count)];
		}

		// Try to load a concrete and fully specified clip
		AudioClip clip = Resources.Load<AudioClip>(PATH_FX + "/" + name);
		if(clip != null) {
			// Cached under the loaded clip's own name.
			_clipsFX[clip.name] = new List<AudioClip>{ clip };
			return clip;
		}

		// Try to load multiple clips by consecutive numbering
		int i = 1;
		var list = new List<AudioClip>();
		for(; i > 0; ++i) {
			// The "00" format pads to two digits: 1 gives "01", 12 gives "12" and 100 gives "100".
			clip = Resources.Load<AudioClip>(PATH_FX + "/" + name + i.ToString("00"));
			if(clip == null) {
				break;
			}

			list.Add(clip);
		}

		if(list.Count <= 0) {
			return null;
		}
		
		_clipsFX[name] = list;
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	// PlayFX plays a clip under the requested name, which a numbered variant's clip doesn't carry:
	// the variant is found under that name in _clipsFX, any other clip under its own name.
	bool IsClipFX(AudioClip clip, string name) {
		return clip.name == name || (_clipsFX.ContainsKey(name) && _clipsFX[name].Contains(clip));
	}

	string RequestedNameFX(AudioClip clip) {
		// A default pair has a null key, so a clip missing from the cache falls back to its own
		// name. A clip cached under two names gets whichever key the dictionary yields first.
		return _clipsFX.FirstOrDefault(p => p.Value.Contains(clip)).Key ?? clip.name;
	}

	// FX

	// Ambient

	void  UpdateAmbientSources() {
		
		// Keys are collected first, because removing from a dictionary while iterating over it
		// throws.
		var remove = new List<string>();
		foreach(var pair in _sourcesAmbient) {
			pair.Value.UpdateFade();
			if(pair.Value.ReadyToRemove) {
				remove.Add(pair.Key);
			}
		}
		
		foreach(string key in remove) {
			_sourcesAmbient.Remove(key);
		}
	}


	// Music

	void  UpdateMusicSources() {
		// Same pass as for ambient: advance fades, then drop sources whose removal is complete.
		var remove = new List<string>();
		foreach(var pair in _sourcesMusic) {
			pair.Value.UpdateFade();
			if(pair.Value.ReadyToRemove) {
				remove.Add(pair.Key);
			}
		}
		foreach(string key in remove) {
			_sourcesMusic.Remove(key);
		}
	}

	// Stats

	void  UpdateMemoryInfo() {
		// Totals start from zero each frame. Ambient and music count only the clip of sources that
		// still have an object.
		_bytesFX = 0;
		foreach(var pair in _clipsFX) {
			foreach(AudioClip clip in pair.Value) {
				_bytesFX += Profiler.GetRuntimeMemorySize(clip);
			}
		}

		_bytesAmbient = 0;
		foreach(var pair in _sourcesAmbient) {
			if(pair.Value.Obj != null) {
				_bytesAmbient += Profiler.GetRuntimeMemorySize(pair.Value.Obj.audio.clip);
			}
		}

		_bytesMusic = 0;
		foreach(var pair in _sourcesMusic) {
			if(pair.Value.Obj != null) {
				_bytesMusic += Profiler.GetRuntimeMemorySize(pair.Value.Obj.audio.clip);
			}
		}
	}

	// Stats
	
	class FadeableSource {
		/// <summary>
		/// Null once the source is unloaded or when its clip failed to load. Every method treats it
		/// as the alive flag.
		/// </summary>
		public GameObject Obj;
		
		// Fade
		float _fadeVolStart;
		/// <summary>
		/// All four fade values at zero mean no fade, since UpdateFade skips whenever the end time
		/// is not after the start time.
		/// </summary>
		float _fadeVolEnd;
		float _fadeTimeStart;
		float _fadeTimeEnd;
		bool  _removeAfterFade;
		
		// Volume
		float _volClip  = 1.0f;
		float _volGroup = 1.0f;
		float _volMain  = 1.0f;
		
		/// <summary>
		/// Fade volume, multiplied by VolMultiplier to get the audio source's volume.
		/// </summary>
		float _volume = 1.0f;

		/// <summary>
		/// The factor setters run before Obj exists, so here they only store values. If the clip is
		/// missing, removal is flagged while Obj stays null, so ReadyToRemove is true at once;
		/// callers check it.
		/// </summary>
		public FadeableSource(string path, float volClip = 1.0f, float volGroup = 1.0f, float volMain = 1.0f) {
			VolClip  = volClip;
			VolGroup = volGroup;
			VolMain  = volMain;

			AudioClip clip = Resources.Load<AudioClip>(path);
			if(clip == null) {
				_removeAfterFade = true;
				return;
			}

			Obj = new GameObject("Fadeable Audio Source [" + Path.GetFileNameWithoutExtension(path) + "]");
			UnityEngine.Object.DontDestroyOnLoad(Obj);
			Obj.AddComponent<AudioSource>();

			Obj.audio.clip = clip;
			// Starts silent so the caller's StartFade can fade it in from zero.
			Volume = 0.0f;
			Obj.audio.pan = 0.0f;
			// A panLevel of zero plays the clip as 2D sound, unaffected by position.
			Obj.audio.panLevel = 0.0f;
			Obj.audio.pitch = 1.0f;
			Obj.audio.loop = true;
			Obj.audio.Play();
		}
		
		public float VolClip {
			get { return _volClip; }
			set {
				_volClip = value;
				UpdateClipVol();
			}
		}
		public float VolGroup {
			get { return _volGroup; }
			set {
				_volGroup = value;
				UpdateClipVol();
			}
		}
		public float VolMain {
			get { return _volMain; }
			set {
				_volMain = value;
				UpdateClipVol();
			}
		}
		public float Volume {
			get { return _volume; }
			set {
				_volume = value;
				UpdateClipVol();
			}
		}

		public bool IsFading {
			// Fade times use Time.time, which goes on when a level loads, as the sources survive
			// loading through DontDestroyOnLoad.
			get { return _fadeTimeStart <= Time.time && Time.time <= _fadeTimeEnd; }
		}
		public bool ReadyToRemove {
			// A source is dropped from its dictionary only once its GameObject is gone and removal
			// was requested. That happens after a fade-out finishes or a removal without a fade, or
			// right after construction when the clip failed to load.
			get { return Obj == null && _removeAfterFade; }
		}
		public float VolMultiplier {
			get { return _volClip * _volGroup * _volMain; }
		}

		void  UpdateClipVol() {
			if(Obj != null) {
				Obj.audio.volume = _volume * VolMultiplier;
			}
		}

		/// <summary>
		/// A positive time records a linear fade from the current volume. Otherwise the volume is
		/// set at once and the fade values are zeroed. Either way a pending removal is cancelled,
		/// so fading a source back in keeps it alive.
		/// </summary>
		public void StartFade(float volume, float time) {
			if(Obj == null) {
				return;
			}

			_removeAfterFade = false;
			if(time > 0.0f) {
				_fadeVolStart = Volume;
				_fadeVolEnd = volume;
				_fadeTimeStart = Time.time;
				_fadeTimeEnd = _fadeTimeStart + time;
				
			} else {
				Volume = volume;
				_fadeVolStart = 0.0f;
				_fadeVolEnd = 0.0f;
				_fadeTimeStart = 0.0f;
				_fadeTimeEnd = 0.0f;
			}
		}
		/// <summary>
		/// Because StartFade clears the removal flag, the flag must be set after it is called.
		/// </summary>
		public void Remove(float fadeTime = 0) {
			if(Obj == null) {
				return;
			}

			if(fadeTime > 0.0f) {
				StartFade(0.0f, fadeTime);
				_removeAfterFade = true;

			} else {
				_removeAfterFade = true;
				Unload();
			}
		}
		/// <summary>
		/// k is the elapsed fraction of the fade. Fading from 0.2 to 1.0 over 2 s, at 0.5 s in k is
		/// 0.25 and the volume is 0.75*0.2+0.25*1.0=0.4. Once k reaches 1 the fade resets, and the
		/// source unloads if removal was requested.
		/// </summary>
		public void UpdateFade() {
			if(Obj == null || _fadeTimeEnd <= _fadeTimeStart) {
				return;
			}

			float k = (Time.time - _fadeTimeStart) / (_fadeTimeEnd - _fadeTimeStart);
			if(k <= 0.0f) {
				Volume = _fadeVolStart;
				
			} else if(k >= 1.0f) {
				Volume = _fadeVolEnd;
				_fadeVolStart = 0.0f;
				_fadeVolEnd = 0.0f;
				_fadeTimeStart = 0.0f;
				_fadeTimeEnd = 0.0f;
				
				if(_removeAfterFade) {
					Unload();
				}
				
			} else {
				Volume = (1.0f - k) * _fadeVolStart + k * _fadeVolEnd;
			}
		}

		/// <summary>
		/// The clip is detached before it is unloaded and the object destroyed. Setting Obj to null
		/// lets ReadyToRemove drop the source. Callers make sure Obj is non-null first.
		/// </summary>
		void  Unload() {
			AudioClip clip = Obj.audio.clip;
			Obj.audio.clip = null;
			Resources.UnloadAsset(clip);
			UnityEngine.Object.Destroy(Obj);
			Obj = null;
		}

	}

	public bool PlayFX(string name) {
		return PlayFX(name, Vector3.zero);
	}

	public bool PlayFX(string name, Transform trans) {
		// A null transform plays at the origin.
		return PlayFX(name, trans == null ? Vector3.zero : trans.position);
	}

	/// <summary>
	/// Volume is the FX factor times the main factor, with each muted factor at zero. Pan is x
	/// divided by half the screen width: x 480 on a 1920-wide screen gives 0.25. A spreadsheet row
	/// for the requested name then scales the volume, replaces the pan and sets looping.
	/// </summary>
	public bool PlayFX(string name, Vector3 pos) {
		
		AudioClip clip = GetAudioClipFX(name);
		if(clip == null) {
			Debug.LogError("AudioMgr: Could not play FX '" + name + "'.");
			return false;
		}
		if(DebugLogVisible) {
			Debug.Log("AudioMgr: Playing FX '" + clip.name + "'.");
		}

		GameObject go = GetAudioSourceFX();
		go.audio.clip = clip;
		go.audio.volume = (MuteFX ? 0.0f : VolumeFX) * (MuteMain ? 0.0f : VolumeMain);
		go.audio.pan = pos.x / (Screen.width * 0.5f);
		go.audio.panLevel = 0.0f;
		go.audio.pitch = 1.0f;

		if(_data.ContainsKey(name)) {
			go.audio.volume *= _data[name].Volume;
			go.audio.pan  = _data[name].Pan;
			// Type is compared without regard to case.
			go.audio.loop = _data[name].Type.ToLowerInvariant() == "fx_looped";
		}

		go.audio.Play();
		return true;
	}
	
	public bool IsPlayingFX(string name) {
		foreach(var fx in _sourcesFX) {
			// IsClipFX also matches numbered variants of the name.
			if(fx.audio.isPlaying && IsClipFX(fx.audio.clip, name)) {
				return true;
			}
		}
		return false;
	}

	public bool StopFX(string name) {
		return StopFX(name, Vector3.zero);
	}

	public bool StopFX(string name, Transform trans) {
		return StopFX(name, trans == null ? Vector3.zero : trans.position);
	}

	/// <summary>
	/// Among playing sources with a matching clip, stops the one nearest pos by squared distance;
	/// with &lt;=, a tie goes to the later source. Returns true when one is stopped or a match was
	/// already idle. Returns false and logs only when nothing matches.
	/// </summary>
	public bool StopFX(string name, Vector3 pos) {
		
		int idx = -1;
		float dist = 0.0f;
		bool alreadyStopped = false;

		for(int i = 0; i < _sourcesFX.Count; ++i) {
			GameObject go = _sourcesFX[i];
			if(IsClipFX(go.audio.clip, name)) {
				if(!go.audio.isPlaying) {
					alreadyStopped = true;
					continue;
				}
				
				float d = (go.transform.position - pos).sqrMagnitude;
				if(idx == -1 || d <= dist) {
					idx = i;
					dist = d;
				}
			}
		}

		if(idx >= 0) {
			if(DebugLogVisible) {
				Debug.Log("AudioMgr: Stopping FX '" + name + "'.");
			}

			GameObject go = _sourcesFX[idx];
			// Removed at once instead of waiting for Update, so IsPlayingFX stops matching it
			// right away.
			go.audio.clip = null;
			_sourcesFX.RemoveAt(idx);
			UnityEngine.Object.Destroy(go);

		} else if(!alreadyStopped) {
			Debug.LogError("AudioMgr: Could not stop FX '" + name + "'.");
			return false;

		}
		return true;
	}


	public void  ClearAmbient(float fadeTime = 2.0f) {
		// An empty list fades out every ambient source.
		SetAmbient(new string[0], fadeTime);
	}

	public void  SetAmbient(string name, float fadeTime = 2.0f) {
		// An empty name clears all ambient tracks.
		SetAmbient(name.Length > 0 ? new string[]{ name } : new string[0], fadeTime);
	}

	/// <summary>
	/// Makes the set of ambient tracks equal to names. Unlisted sources fade out and are dropped
	/// once done. Listed ones that exist fade back to full, which cancels a pending removal. New
	/// ones start silent and fade in. A name listed twice finds the first one's source and only
	/// restarts its fade.
	/// </summary>
	public void  SetAmbient(string[] names, float fadeTime = 2.0f) {
		
		var remainingAmbient = new List<string>(names);
		
		// Fade out unwanted ambient
		foreach(var pair in _sourcesAmbient) {
			if(!remainingAmbient.Contains(pair.Key)) {
				pair.Value.Remove(fadeTime);
			}
		}

		// Fade in new: create new and use existing ambient
		foreach(string name in remainingAmbient) {
			if(_sourcesAmbient.ContainsKey(name)) {
				_sourcesAmbient[name].StartFade(1.0f, fadeTime);
				continue;
			}

			// Per-clip volume comes from the spreadsheet, defaulting to 1; group and main factors
			// are passed with mute applied.
			float clipVol = _data.ContainsKey(name) ? _data[name].Volume : 1.0f;
			var fs = new FadeableSource(PATH_AMBIENT + "/" + name, clipVol, MuteAmbient ? 0.0f : VolumeAmbient, MuteMain ? 0.0f : VolumeMain);
			if (fs.ReadyToRemove) {
				Debug.LogError("AudioMgr: Could not play ambient '" + name + "'.");
				// Obj is null here, so Remove returns at once; the source is never stored.
				fs.Remove(0);
				continue;
			}

			if(DebugLogVisible) {
				Debug.Log("AudioMgr: Playing ambient '" + name + "'.");
			}

			fs.StartFade(1.0f, fadeTime);
			_sourcesAmbient[name] = fs;
		}
	}


	public void  ClearMusic(float fadeTime = 2.0f) {
		SetMusic(string.Empty, fadeTime);
	}

	/// <summary>
	/// Keeps at most one music track. Every other track fades out, an empty name fades out all of
	/// them, and a track that is already present fades back to full.
	/// </summary>
	public void  SetMusic(string name, float fadeTime = 2.0f) {

		// Stop all other music
		foreach(var pair in _sourcesMusic) {
			if(pair.Key != name || name.Length == 0) {
				pair.Value.Remove(fadeTime);
			}
		}

		// Start new file
		if(name.Length > 0) {
			
			if(_sourcesMusic.ContainsKey(name)) {
				_sourcesMusic[name].StartFade(1.0f, fadeTime);
			
			} else {
				float clipVol = _data.ContainsKey(name) ? _data[name].Volume : 1.0f;
				// Built the same way as an ambient source, but with the music group's volume and
				// mute.
				var fs = new FadeableSource(PATH_MUSIC + "/" + name, clipVol, MuteMusic ? 0.0f : VolumeMusic, MuteMain ? 0.0f : VolumeMain);
				if(fs.ReadyToRemove) {
					Debug.LogError("AudioMgr: Could not play music '" + name + "'.");
					fs.Remove(0);
					return;
				}

				if(DebugLogVisible) {
					Debug.Log("AudioMgr: Playing music '" + name + "'.");
				}

				fs.StartFade(1.0f, fadeTime);
				_sourcesMusic[name] = fs;
			}
		}
	}
}
