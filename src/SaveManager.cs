/*
 * Keeps player profiles and audio settings. The list of player names, the current player and the
 * volume and mute values live in PlayerPrefs. Each player's progress is a SaveData object written
 * with BinaryFormatter to a .sav file named after the player, in a Saves folder under the
 * persistent data path. Awake runs Load, which sets the save path and seeds any missing setting,
 * and the profile methods depend on that path. Setting CurrentPlayer to a non-empty name loads
 * that player's file, or builds and writes a fresh profile when no file exists. SaveData stores
 * its dictionaries as numbered keys, and VersionDeserializationBinder resolves stored type names
 * against the running assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class SaveManager : Singleton<SaveManager>
{
	public const float DEFAULT_MASTER_VOLUME = 1f;
	public const float DEFAULT_SOUND_VOLUME = 1f;
	public const float DEFAULT_MUSIC_VOLUME = .5f;
	public const float DEFAULT_AMBIENT_VOLUME = 1f;
	public const int DEFAULT_MUTE_SOUND = 0;
	public const int DEFAULT_MUTE_MUSIC = 0;
	public const int DEFAULT_MUTE_AMBIENT = 0;
	private string m_SavePath;
	/// <summary>
	/// Profile of the current player, assigned only by LoadProfile; it stays null until a non-empty
	/// current player is set or found at startup.
	/// </summary>
	private SaveData m_CurrentPlayerData;

	public SaveData ProfileData
	{
		get
		{
			return m_CurrentPlayerData;
		}
	}

	public string CurrentPlayer 
	{
		set 
		{ 
			// The name is stored and flushed before loading because LoadProfile reads it back from
			// PlayerPrefs rather than taking it as an argument. An empty name clears the current
			// player and leaves m_CurrentPlayerData as it was.
			PlayerPrefs.SetString("currentPlayer", value);
			PlayerPrefs.Save();
			
			if (value.Length > 0)
				LoadProfile(); 
		}
		get { return PlayerPrefs.GetString("currentPlayer"); }
	}

	public bool IsGoldProfile {
		get {
			// Both conditions are required, and Contains is case-sensitive, so a name such as
			// GoldTest qualifies only in a debug build; in a release build this is false for every
			// name.
			return Debug.isDebugBuild && CurrentPlayer.Contains("Gold");
		}
	}

	public float MusicVolume 
	{
		// These getters read PlayerPrefs directly; Load seeds each key, so they return the
		// defaults above until the player changes them.
		get { return PlayerPrefs.GetFloat("musicVolume"); }
	}

	public float FXVolume 
	{
		get { return PlayerPrefs.GetFloat("soundVolume"); }
	}

	public float AmbientVolume 
	{
		get { return PlayerPrefs.GetFloat("ambientVolume"); }
	}

	public bool IsMuteMusic
	{
		// Flags are stored as ints, with 1 meaning muted, which is the encoding MuteMusic and
		// MuteSound write.
		get { return PlayerPrefs.GetInt("muteMusic") == 1; }
	}

	public bool IsMuteAmbient
	{
		get { return PlayerPrefs.GetInt("muteAmbient") == 1; }
	}

	public bool IsMuteFX
	{
		get { return PlayerPrefs.GetInt("muteSound") == 1; }
	}

	public override void Awake ()
	{
		Load();
	}

	private void Load()
	{
		// The trailing slash lets the profile methods append the player name and .sav directly.
		m_SavePath = Application.persistentDataPath + "/Saves/";

		// This runs before any profile is read or written below, so the variable is already set
		// for the first BinaryFormatter use.
		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		
		// Each default is written only when its key is missing, so values the player has changed
		// survive restarts.
		if(!PlayerPrefs.HasKey("playerCount"))
		{
			PlayerPrefs.SetInt("playerCount", 0);
		}
		
		if(!PlayerPrefs.HasKey("muteSound"))
		{
			PlayerPrefs.SetInt("muteSound", DEFAULT_MUTE_SOUND);
		}
		
		if(!PlayerPrefs.HasKey("muteMusic"))
		{
			PlayerPrefs.SetInt("muteMusic", DEFAULT_MUTE_MUSIC);
		}

		if(!PlayerPrefs.HasKey("muteAmbient"))
		{
			PlayerPrefs.SetInt("muteAmbient", DEFAULT_MUTE_AMBIENT);
		}

		if(!PlayerPrefs.HasKey("masterVolume"))
		{
			PlayerPrefs.SetFloat("masterVolume", DEFAULT_MASTER_VOLUME);
		}

		if(!PlayerPrefs.HasKey("soundVolume"))
		{
			PlayerPrefs.SetFloat("soundVolume", DEFAULT_SOUND_VOLUME);
		}
		
		if(!PlayerPrefs.HasKey("musicVolume"))
		{
			PlayerPrefs.SetFloat("musicVolume", DEFAULT_MUSIC_VOLUME);
		}

		if(!PlayerPrefs.HasKey("ambientVolume"))
		{
			PlayerPrefs.SetFloat("ambientVolume", DEFAULT_AMBIENT_VOLUME);
		}
		
		// The folder must exist before LoadProfile runs, because a missing profile is written at
		// once; CreateDirectory does nothing when the folder is already there.
		Directory.CreateDirectory(Application.persistentDataPath + "/Saves");

		if(!PlayerPrefs.HasKey("currentPlayer"))
		{
			// This goes through the setter, which also flushes PlayerPrefs; with an empty name it
			// skips LoadProfile.
			CurrentPlayer = string.Empty;
		}
		else if(CurrentPlayer != string.Empty)
		{
			LoadProfile();
		}

		PlayerPrefs.Save();
	}

	public void AddPlayer(string name)
	{
		// Names live in 1-based keys playerName1 to playerNameN, with N kept in playerCount. For
		// example, with a count of 2 the new name goes to playerName3 and the count becomes 3. A
		// duplicate name is not checked and gets its own slot.
		int count = PlayerPrefs.GetInt("playerCount");
		count++;
		PlayerPrefs.SetString("playerName" + count, name);		
		PlayerPrefs.SetInt("playerCount", count);

		PlayerPrefs.Save();
	}
	
	public void RemovePlayer(string name)
	{
		int count = PlayerPrefs.GetInt("playerCount");

		// Only the first slot holding the name is removed: later names shift down one and the last
		// key is deleted. For example, removing B from A, B, C leaves playerName1 A and
		// playerName2 C, with no playerName3.
		for(int i = 1; i <= count; i++)
		{
			var currName = PlayerPrefs.GetString("playerName" + i);
			if(currName == name)
			{
				for(int j = i + 1; j <= count; j++)
				{
					PlayerPrefs.SetString("playerName" + (j - 1), PlayerPrefs.GetString("playerName" + j));
				}
				PlayerPrefs.DeleteKey("playerName" + count);
				break;
			}
		}

		// This runs after the slots are shifted, and it logs file errors instead of throwing, so
		// the count update below still happens.
		DeleteProfile(name);

		count--;
		PlayerPrefs.SetInt("playerCount", count);

		// When the last player is gone, the key is cleared directly rather than through the
		// setter, so no profile load is attempted.
		if(count == 0)
		{
			PlayerPrefs.SetString("currentPlayer", string.Empty);
		}

		PlayerPrefs.Save();

		// deleta o gamestate do parque
		GameStateManager.Instance.Delete(name);
	}

	private SaveData CreateNewProfile()
	{
		var data = new SaveData();

		// GetLevelData adds the f01 entry and returns the stored object, so setting LevelUnlocked
		// here changes the new profile itself.
		SaveData.ProfileLevelData levelData = data.GetLevelData("f01");
		levelData.LevelUnlocked = true;

		// A profile that passes IsGoldProfile starts with FullAcess set and a VillaMoneyAmount of
		// 1000000.
		if (IsGoldProfile) {
						data.FullAcess = true;
						data.VillaMoneyAmount = 1000000;
		}

		return data;
	}

    #region Save/Load
    public void SaveProfile()
	{
		// The path is built from the currentPlayer preference at call time, so the data goes to
		// whichever player is current. FileMode.Create replaces any existing file.
		string profilePath = m_SavePath + PlayerPrefs.GetString("currentPlayer") + ".sav";
		using (Stream saveFile = File.Open(profilePath, FileMode.Create))
		{
			BinaryFormatter bf = new BinaryFormatter();
			
			bf.Binder = new VersionDeserializationBinder();

			bf.Serialize(saveFile, m_CurrentPlayerData);
		}
	}
	
	public void LoadProfile()
	{
		string profilePath = m_SavePath + PlayerPrefs.GetString("currentPlayer") + ".sav";
		Stream saveFile = null;
		
		// A missing file means a new player, so a fresh profile is built and written at once and
		// the next load finds it on disk. A file that fails to deserialize or cast throws out of
		// this method.
		if(File.Exists(profilePath))
		{
			// The using block closes the file even when Deserialize throws.
			using (saveFile = File.Open(profilePath, FileMode.Open))
			{
				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new VersionDeserializationBinder();
				m_CurrentPlayerData = (SaveData)bf.Deserialize(saveFile);
			}
		}
		else
		{
			m_CurrentPlayerData = CreateNewProfile();
			SaveProfile();
		}
	}

	private void DeleteProfile(string name)
	{
		string profilePath = m_SavePath + name + ".sav";
		
		// File-system errors are logged against this component instead of thrown, so RemovePlayer
		// continues with its PlayerPrefs updates.
		try
		{
			if(File.Exists(profilePath))
			{
				File.Delete(profilePath);
			}
		}
		catch(System.Exception e)
		{
			Debug.LogException(e, this);
		}
	}
	#endregion

	#region Configs

	public void MuteMusic(bool isTrue)
	{
		// This writes the same 1/0 encoding the IsMute getters test and applies the change to
		// AudioManager at once; SaveSettings is what flushes PlayerPrefs.
		int val = isTrue ? 1 : 0;
		PlayerPrefs.SetInt("muteMusic", val);
		AudioManager.Instance.MuteMusic = isTrue;
	}

	public void MuteSound(bool isTrue)
	{
		// One control drives both effects and ambient sound, so after this call both keys and both
		// AudioManager flags match.
		int val = isTrue ? 1 : 0;
		PlayerPrefs.SetInt("muteSound", val);
		PlayerPrefs.SetInt("muteAmbient", val);
		AudioManager.Instance.MuteFX = isTrue;
		AudioManager.Instance.MuteAmbient = isTrue;
	}

	public void ToggleTutorials(bool isTrue)
	{
	}
	
	public void ChangeMusicVolume(float val)
	{
		PlayerPrefs.SetFloat("musicVolume", val);
		AudioManager.Instance.VolumeMusic = val;
	}
	
	public void ChangeSoundVolume(float val)
	{
		// As in MuteSound, one value sets both the effects and the ambient volume; music has its
		// own setter above.
		PlayerPrefs.SetFloat("soundVolume", val);
		PlayerPrefs.SetFloat("ambientVolume", val);
		AudioManager.Instance.VolumeFX = val;
		AudioManager.Instance.VolumeAmbient = val;
	}
	
	public void SaveSettings()
	{
		PlayerPrefs.Save();
	}

	#endregion
}

[Serializable]
public class SaveData : ISerializable
{
	/// <summary>
	/// Trophy levels as stored in TrophyBase; a higher number is a better level, and 0, which
	/// GetTrophyLevel gives unknown names, means none yet.
	/// </summary>
	public static class TrophyValue { public const int Bronze = 1, Silver = 2, Gold = 3; }
	/// <summary>
	/// Maps a trophy name to the highest level earned; it is serialized as numbered
	/// TrophyName/TrophyValue pairs.
	/// </summary>
	private Dictionary<string, int> TrophyBase = new Dictionary<string, int>();
	/// <summary>
	/// Per-level progress keyed by level name, filled lazily by GetLevelData.
	/// </summary>
	private Dictionary<string,ProfileLevelData> ProfileLevelsData = new Dictionary<string,ProfileLevelData>();
	/// <summary>
	/// Upgrade names in the order they were added; AddUpgrade does not reject duplicates.
	/// </summary>
	private List<string> VillaUpgrades = new List<string>();

	public int VillaMoneyAmount {get;set;}
	public bool VillaUnlocked {get;set;}
	public bool VillaTutorialSeen {get;set;}

	public bool VillaFirstTime {get;set;}

	public string SelectedLevel {get;set;}

	public int TrophyBonusesUsed {get;set;}
	public int TrophyGoldCount {get;set;}
	public int TrophyBonusCount {get;set;}
	public int TrophyEarnedCount {get;set;}
	public int TrophyResourceCount {get;set;}
	public int TrophyPlantCount {get;set;}
	public int TrophyWateringCount {get;set;}
	public int TrophyTrader {get;set;}
	public int TrophyVillaUpgrades {get;set;}

	public int TrophyBuildingsCount {get;set;}
	public int TrophyUpgradesCount {get;set;}
	public int TrophyAltarCount {get;set;}
	public int TrophyPierCount {get;set;}
	public int TrophyTimeCount {get;set;}
	public int TrophyGhostCount {get;set;}
	public int TrophyCrowCount {get;set;}
	public int TrophyBurglarCount {get;set;}
	public bool IntroViewed {get;set;}
	public bool FullAcess {get;set;}

	[Serializable]
	public class ProfileLevelData : ISerializable
	{
		/// <summary>
		/// These defaults are also the fallback for the deserializing constructor, which chains to
		/// this one.
		/// </summary>
		public ProfileLevelData()
		{
			LevelUnlocked = false;
			LevelCompleted = false;
			BonusRewardEarned = false;
			GoldRewardEarned = false;
			SilverRewardEarned = false;
			BestLevelScore = 0;
			BestCompletionTime = float.MaxValue;
			debug = true;
		}

		public ProfileLevelData(SerializationInfo info, StreamingContext ctxt) : this()
		{
			LevelUnlocked = (bool)info.GetValue("LevelUnlocked", typeof(bool));
			LevelCompleted = (bool)info.GetValue("LevelCompleted", typeof(bool));
			BonusRewardEarned = (bool)info.GetValue("BonusRewardEarned", typeof(bool));
			GoldRewardEarned = (bool)info.GetValue("GoldRewardEarned", typeof(bool));
			SilverRewardEarned = (bool)info.GetValue("SilverRewardEarned", typeof(bool));
			BestLevelScore = (int)info.GetValue("BestLevelScore", typeof(int));
			BestCompletionTime = (float)info.GetValue("BestCompletionTime", typeof(float));
			// The debug key is optional: when it is missing, the SerializationException is caught
			// and the default true stays. The seven values above are required, and a missing one
			// throws out of the constructor.
			try {
				debug = (bool)info.GetValue("debug", typeof(bool));
				
			} catch (SerializationException) {
				
			}
		}
		
		public bool LevelUnlocked {get; set;}
		public bool LevelCompleted {get; set;}
		public bool BonusRewardEarned {get;set;}
		public bool GoldRewardEarned {get;set;}
		public bool SilverRewardEarned {get;set;}
		public int BestLevelScore {get; set;}
		public float BestCompletionTime {get; set;}
		public bool debug {get; set;}
		
		/// <summary>
		/// Writes every key the deserializing constructor reads, including debug.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
		{
			info.AddValue("LevelUnlocked", LevelUnlocked);
			info.AddValue("LevelCompleted", LevelCompleted);
			info.AddValue("BonusRewardEarned", BonusRewardEarned);
			info.AddValue("GoldRewardEarned", GoldRewardEarned);
			info.AddValue("SilverRewardEarned", SilverRewardEarned);
			info.AddValue("BestLevelScore", BestLevelScore);
			info.AddValue("BestCompletionTime", BestCompletionTime);
			info.AddValue("debug", debug);
		}
	}

	public SaveData()
	{
		VillaMoneyAmount = 0;
		// A new profile starts with the villa unlocked and SelectedLevel f01; these values also
		// remain whenever the deserializing constructor skips an optional key.
		VillaUnlocked = true;
		VillaTutorialSeen = false;
		VillaFirstTime = false;

		SelectedLevel = "f01";

		TrophyBonusesUsed = 0;
		TrophyGoldCount = 0;
		TrophyBonusCount = 0;
		TrophyEarnedCount = 0;
		TrophyResourceCount = 0;
		TrophyPlantCount = 0;
		TrophyWateringCount = 0;
		TrophyTrader = 0;
		TrophyVillaUpgrades = 0;

		TrophyBuildingsCount = 0;
		TrophyUpgradesCount = 0;
		TrophyAltarCount = 0;
		TrophyPierCount = 0;
		TrophyTimeCount = 0;
		TrophyGhostCount = 0;
		TrophyCrowCount = 0;
		TrophyBurglarCount = 0;

		FullAcess = false;

		IntroViewed = false;
	}

	public SaveData(SerializationInfo info, StreamingContext ctxt) : this()
	{
		// The constructor chains to the default one, so optional keys missing from the data keep
		// their defaults. Every value up to FullAcess is required, and a missing key throws
		// SerializationException out through LoadProfile.
		VillaMoneyAmount = (int)info.GetValue("VillaMoneyAmount", typeof(int));
		VillaUnlocked = (bool)info.GetValue("VillaUnlocked", typeof(bool));
		VillaTutorialSeen = (bool)info.GetValue("VillaTutorialSeen", typeof(bool));

		SelectedLevel = (string)info.GetValue("SelectedLevel", typeof(string));

		TrophyBonusesUsed = (int)info.GetValue("TrophyBonusesUsed", typeof(int));
		TrophyGoldCount = (int)info.GetValue("TrophyGoldCount", typeof(int));
		TrophyBonusCount = (int)info.GetValue("TrophyBonusCount", typeof(int));
		TrophyEarnedCount = (int)info.GetValue("TrophyEarnedCount", typeof(int));
		TrophyResourceCount = (int)info.GetValue("TrophyResourceCount", typeof(int));
		TrophyPlantCount = (int)info.GetValue("TrophyPlantCount", typeof(int));
		TrophyWateringCount = (int)info.GetValue("TrophyWateringCount", typeof(int));
		TrophyTrader = (int)info.GetValue("TrophyTrader", typeof(int));
		TrophyVillaUpgrades = (int)info.GetValue("TrophyVillaUpgrades", typeof(int));

		TrophyBuildingsCount = (int)info.GetValue("TrophyBuildingsCount", typeof(int));
		TrophyUpgradesCount = (int)info.GetValue("TrophyUpgradesCount", typeof(int));
		TrophyAltarCount = (int)info.GetValue("TrophyAltarCount", typeof(int));
		TrophyPierCount = (int)info.GetValue("TrophyPierCount", typeof(int));
		TrophyTimeCount = (int)info.GetValue("TrophyTimeCount", typeof(int));
		TrophyGhostCount = (int)info.GetValue("TrophyGhostCount", typeof(int));
		TrophyCrowCount = (int)info.GetValue("TrophyCrowCount", typeof(int));
		TrophyBurglarCount = (int)info.GetValue("TrophyBurglarCount", typeof(int));

		FullAcess = (bool)info.GetValue("FullAcess", typeof(bool));

		try {
					// Levels are read as ProfileLevelsCount numbered pairs; for example, a count
					// of 2 reads ProfileLevelName0/ProfileLevelData0 and then
					// ProfileLevelName1/ProfileLevelData1. If an entry is missing partway through,
					// the pairs already added stay and the rest are skipped.
					int numPLD = (int)info.GetValue("ProfileLevelsCount", typeof(int));
					for (int i = 0; i < numPLD; i++) {
						string key = (string)info.GetValue("ProfileLevelName" + i, typeof(string));
						ProfileLevelData val = (ProfileLevelData)info.GetValue("ProfileLevelData" + i, typeof(ProfileLevelData));
						// Add throws on a repeated key, and only SerializationException is caught
						// here; GetObjectData writes distinct dictionary keys, so data it wrote
						// holds no repeats.
						ProfileLevelsData.Add(key, val);
					}
		} catch (SerializationException) {
		}

		try {
					IntroViewed = (bool)info.GetValue("IntroViewed", typeof(bool));
		} catch (SerializationException) {
		}

		try
		{
			// Trophies use the same numbered scheme as the levels: TrophyCount followed by
			// TrophyName i and TrophyValue i.
			int numTrophy = (int)info.GetValue("TrophyCount", typeof(int));
			
			for(int i = 0; i < numTrophy; i++)
			{
				string key = (string)info.GetValue("TrophyName" + i, typeof(string));
				int val = (int)info.GetValue("TrophyValue" + i, typeof(int));
				TrophyBase.Add(key, val);
			}
		}
		catch(SerializationException)
		{
				
		}

		try
		{
			// The stored list replaces the empty list from the field initializer only when the key
			// exists.
			VillaUpgrades = (List<string>)info.GetValue("VillaUpgrades", typeof(List<string>));
		}
		catch(SerializationException)
		{
			
		}

		try
		{
			VillaFirstTime = (bool)info.GetValue("VillaFirstTime", typeof(bool));
		}
		catch(SerializationException)
		{
			
		}
	}

	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		// A key added here needs a matching read in the deserializing constructor, placed inside a
		// try block if older files lack it.
		info.AddValue("VillaMoneyAmount", VillaMoneyAmount);
		info.AddValue("VillaUnlocked", VillaUnlocked);
		info.AddValue("VillaTutorialSeen", VillaTutorialSeen);

		info.AddValue("SelectedLevel", SelectedLevel);

		info.AddValue("TrophyBonusesUsed", TrophyBonusesUsed);
		info.AddValue("TrophyGoldCount", TrophyGoldCount);
		info.AddValue("TrophyBonusCount", TrophyBonusCount);
		info.AddValue("TrophyEarnedCount", TrophyEarnedCount);
		info.AddValue("TrophyResourceCount", TrophyResourceCount);
		info.AddValue("TrophyPlantCount", TrophyPlantCount);
		info.AddValue("TrophyWateringCount", TrophyWateringCount);
		info.AddValue("TrophyTrader", TrophyTrader);
		info.AddValue("TrophyVillaUpgrades", TrophyVillaUpgrades);
		
		info.AddValue("TrophyBuildingsCount", TrophyBuildingsCount);
		info.AddValue("TrophyUpgradesCount", TrophyUpgradesCount);
		info.AddValue("TrophyAltarCount", TrophyAltarCount);
		info.AddValue("TrophyPierCount", TrophyPierCount);
		info.AddValue("TrophyTimeCount", TrophyTimeCount);
		info.AddValue("TrophyGhostCount", TrophyGhostCount);
		info.AddValue("TrophyCrowCount", TrophyCrowCount);
		info.AddValue("TrophyBurglarCount", TrophyBurglarCount);

		info.AddValue("FullAcess", FullAcess);
		info.AddValue("IntroViewed", IntroViewed);

		info.AddValue("VillaUpgrades", VillaUpgrades);

		info.AddValue("VillaFirstTime", VillaFirstTime);

		info.AddValue("ProfileLevelsCount", ProfileLevelsData.Count);
		// Dictionary entries become numbered keys: a counter assigns indexes 0 to Count-1 in
		// enumeration order, which matches the range of the read loop.
		int count = 0;
		foreach(KeyValuePair<string,ProfileLevelData> kvp in ProfileLevelsData)
		{
					info.AddValue("ProfileLevelName" + count, kvp.Key);
					// Each ProfileLevelData is stored as an object and serialized through its own
					// GetObjectData.
					info.AddValue("ProfileLevelData" + count, kvp.Value);
					count++;
		}

		info.AddValue("TrophyCount", TrophyBase.Count);
		// The counter restarts here so trophy indexes also begin at 0.
		count = 0;
		foreach(KeyValuePair<string,int> kvp in TrophyBase)
		{
			info.AddValue("TrophyName" + count, kvp.Key);
			info.AddValue("TrophyValue" + count, kvp.Value);
			count++;
		}
	}

	public ProfileLevelData GetLevelData(string levelName)
	{
		// A missing name gets a default entry that is stored, so merely asking adds the level to
		// the saved data. The returned object is the stored instance, so changes to it persist.
		if(!ProfileLevelsData.ContainsKey(levelName))
		{
			ProfileLevelsData[levelName] = new ProfileLevelData();
		}
	
		return ProfileLevelsData[levelName];
	}

	public int GetTrophyLevel(string trophyRealName)
	{
		// Likewise, an unknown trophy name is stored with level 0 before it is returned.
		if(!TrophyBase.ContainsKey(trophyRealName))
		{
			TrophyBase[trophyRealName] = 0;
		}
		
		return TrophyBase[trophyRealName];
	}

	public void UnlockTrophy(string trophyRealName, int level)
	{
					// A level is written only for a new trophy or a level higher than the stored
					// one: with 2 stored, level 3 raises it, while level 1 or 2 does nothing. Each
					// raise counts once toward TrophyEarnedCount, so taking one trophy through
					// levels 1, 2 and 3 adds three.
					if (!TrophyBase.ContainsKey (trophyRealName) || (TrophyBase [trophyRealName] < level)) {
								TrophyBase [trophyRealName] = level;
			
										// The in-game popup is optional; when there is no
										// instance, only the display is skipped.
										if (IngameTrophy.Instance != null) {
												IngameTrophy.Instance.showTrophy (trophyRealName, level);
										}
								
								TrophyEarnedCount++;
								// At exactly 77 the nested call raises the count to 78, so this
								// branch does not fire again; the nested call also saves once
								// before the outer save.
								if (TrophyEarnedCount == 77) {
										UnlockTrophy("trophyRealAllTrophies", 3);
                                        SocialManager.Instance.UnlockAchievement("trophyRealAllTrophies", 3);
								}

								// This saves through SaveManager, which serializes its current
								// profile rather than this particular instance.
								SaveManager.Instance.SaveProfile ();
					}
	}

	public int GetTrophyValue(string variableName)
	{
		// Reads a public property by name with reflection and casts it to int, for example
		// TrophyPlantCount; a name with no matching property, or a property that is not an int,
		// throws.
		return (int)GetType().GetProperty(variableName).GetValue(this, null);
	}

	public void AddUpgrade(string upgradeName)
	{
		VillaUpgrades.Add(upgradeName);
	}

	public bool HasUpgrade(string upgradeName)
	{
		return VillaUpgrades.Contains(upgradeName);
	}
}

public sealed class VersionDeserializationBinder : SerializationBinder 
{   
    public override System.Type BindToType( string assemblyName, string typeName )
	{
        // The assembly name stored in the file is ignored and the type name is resolved in the
        // running assembly, so saved types still bind when that assembly's full name, including
        // its version, changes. If either name is empty, the method returns null; Type.GetType
        // also returns null when the type is not found.
        if ( !string.IsNullOrEmpty( assemblyName ) && !string.IsNullOrEmpty( typeName ) ) 
		{
			System.Type typeToDeserialize = null;
				
			assemblyName = System.Reflection.Assembly.GetExecutingAssembly().FullName;
				
			// The following line of code returns the type. 
			typeToDeserialize = System.Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
				
			return typeToDeserialize;
		}   
		   
        return null;
	}
} 
