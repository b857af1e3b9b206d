/*
 * Loads game balance tables from a spreadsheet resource into one dictionary per kind of data,
 * keyed by row id, and serves lookups on them to the rest of the game. Awake calls Load. Load
 * clears every table and reads sheets 0 to 5 in a fixed order: objects, creatures, resources,
 * villa upgrades, bonuses and trophies. It then loads the effect prefabs that the object rows
 * name. The GetXById lookups return null for unknown ids instead of throwing. WorkEffectData
 * parses the effect strings on object rows, and InstantiateWorkEffect turns a cached prefab into a
 * new scene object on each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Awake, and so Load, run in the editor as well as in play mode.
/// </summary>
[ExecuteInEditMode]
public class BalanceManager : Singleton<BalanceManager>
{
    /// <summary>
    /// Resource path passed to Utils.ReadSpreadsheet; the order of the sheets in it must match the
    /// indices Load reads.
    /// </summary>
    protected string _source = "config/balanceManager";
    protected Dictionary<string, ObjectData> _object = new Dictionary<string, ObjectData>();
    protected Dictionary<string, CreatureData> _creature = new Dictionary<string, CreatureData>();
    protected Dictionary<string, ResourceData> _resource = new Dictionary<string, ResourceData>();
    protected Dictionary<string, VillaData> _villa = new Dictionary<string, VillaData>();
    protected Dictionary<string, BonusData> _bonus = new Dictionary<string, BonusData>();
    protected Dictionary<string, TrophyData> _trophy = new Dictionary<string, TrophyData>();
    /// <summary>
    /// Effect prefabs cached by effect name; only LoadWorkEffects fills it and
    /// InstantiateWorkEffect reads it.
    /// </summary>
    private Dictionary<string, GameObject> _workEffects = new Dictionary<string, GameObject>();

    /// <summary>
    /// These properties hand out the live dictionaries, so any change a caller makes shows in every
    /// lookup until the next Load clears them.
    /// </summary>
    public Dictionary<string, ObjectData> Object
    {
        get { return _object; }
    }

    public Dictionary<string, CreatureData> Creature
    {
        get { return _creature; }
    }

    public Dictionary<string, ResourceData> Resource
    {
        get { return _resource; }
    }

    public Dictionary<string, VillaData> Villa
    {
        get { return _villa; }
    }

    public Dictionary<string, BonusData> Bonus
    {
        get { return _bonus; }
    }

    public Dictionary<string, TrophyData> Trophy
    {
        get { return _trophy;  }
    }

    /// <summary>
    /// Load runs after the singleton base setup; the manager's game object is then hidden from the
    /// hierarchy window.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        Load();
        gameObject.hideFlags = HideFlags.HideInHierarchy;
    }

    /// <summary>
    /// Each GetXById checks the key first, so a missing id gives null where the indexer would
    /// throw.
    /// </summary>
    public ObjectData GetObjectById(string id)
    {
        if (_object.ContainsKey(id))
            return _object[id];
        return null;
    }

    public CreatureData GetCreatureById(string id)
    {
        if (_creature.ContainsKey(id))
            return _creature[id];
        return null;
    }

    public ResourceData GetResourceById(string id)
    {
        if (_resource.ContainsKey(id))
            return _resource[id];
        return null;
    }

    public VillaData GetVillaById(string id)
    {
        if (_villa.ContainsKey(id))
            return _villa[id];
        return null;
    }

    public BonusData GetBonusById(string id)
    {
        if (_bonus.ContainsKey(id))
            return _bonus[id];
        return null;
    }

    public TrophyData GetTrophyById(string id)
    {
        if (_trophy.ContainsKey(id))
            return _trophy[id];
        return null;
    }

    /// <summary>
    /// Scans all trophies in dictionary order and returns the first whose TrophyRealID equals
    /// realId, or null; the cost grows with the size of the table.
    /// </summary>
    public TrophyData GetTrophyByRealId(string realId)
    {
        foreach (KeyValuePair<string, TrophyData> item in _trophy)
        {
            if (item.Value.TrophyRealID == realId)
                return item.Value;
        }
        return null;
    }

    /// <summary>
    /// Clearing first lets Load be called again to reload, since rows are never merged with earlier
    /// data.
    /// </summary>
    public void Load()
    {
        _object.Clear();
        _creature.Clear();
        _resource.Clear();
        _villa.Clear();
        _bonus.Clear();
        _trophy.Clear();

        int skip;
        // sheets is read by position, so sheets 0 to 5 must all exist in the resource.
        var sheets = Utils.ReadSpreadsheet(_source);

        // In each sheet the first row is a header and is skipped, a row with too few cells is
        // skipped, and the first row with an empty id ends that sheet, so rows below a blank id
        // are ignored.
        skip = 1;
        foreach (var row in sheets[0])
        {
            if (skip > 0)
            {
                skip--;
                continue;
            }
            if (row.Count < 2)
                continue;
            int col = 0;
            string	id = row[col++];
            if (id == String.Empty)
                break;
			ObjectData value = null;
            // A non-empty second cell names an object row to reuse, and the same ObjectData
            // instance is then stored under both ids, so BaseId stays the id of the row that
            // defined it. Only rows above this one can be found, because _object holds only what
            // has already been loaded.
            if (row[col]!=String.Empty)
                value = GetObjectById(row[col]);
            col++;
			// Without a usable reference, a full definition needs 21 cells: the id, the reference
			// cell and 19 values, with WorkEffect at index 20. A shorter row is dropped.
			if (value == null && row.Count >= 21)
            {
                value = new ObjectData {
                    BaseId = id,
                    GoalType = row[col++],
                    Type = row[col++],
					SpecialTag = row[col++],
					WorkAnim = row[col++],
					DeadField = Utils.ToInt(row[col++]),
					ActorCount = Utils.ToInt(row[col++]),
                    ActorTypes = row[col++],
                    Wood = Utils.ToInt(row[col++]),
                    Seed = Utils.ToInt(row[col++]),
                    Tool = Utils.ToInt(row[col++]),
                    Rock = Utils.ToInt(row[col++]),
                    Cash = Utils.ToInt(row[col++]),
                    CashBack = Utils.ToInt(row[col++]),
                    Time = Utils.ToInt(row[col++]),
					Water = Utils.ToInt(row[col++]),
					WorkTime = Utils.ToInt(row[col++]),
                    CashSpawn = row[col++],
                    SpawnType = row[col++],
                    WorkEffect = row[col]
                };
			}
            // Dictionary.Add throws on a repeated id, which stops the rest of the load; the same
            // holds for every sheet below.
            if (value != null)
                _object.Add(id, value);
        }

        skip = 1;
        foreach (var row in sheets[1])
        {
            if (skip > 0)
            {
                skip--;
                continue;
            }
            if (row.Count < 5)
                continue;
            string	id = row[0];
            if (id == String.Empty)
                break;
            var value = new CreatureData { 
                Behaviors = row[1],
                Speed = Utils.ToInt(row[2]),
                SpawnType = row[3],
                ActionChance = Utils.ToFloat(row[4])
            };
            // Creature cells are behaviors, speed, spawn type and action chance; the 5-cell
            // minimum covers index 4.
            _creature.Add(id, value);
        }

        skip = 1;
        foreach (var row in sheets[2])
        {
            if (skip > 0)
            {
                skip--;
                continue;
            }
            if (row.Count < 4)
                continue;
            var id = row[0];
            if (id == String.Empty)
                break;
            var value = new ResourceData {
                Color = row[1],
                MinTime = Utils.ToInt(row[2]),
                MaxTime = Utils.ToInt(row[3])
            };
            _resource.Add(id, value);
        }

        skip = 1;
        foreach (var row in sheets[3])
        {
            if (skip > 0)
            {
                skip--;
                continue;
            }
            if (row.Count < 7)
                continue;
            var id = row[0];
            if (id == String.Empty)
                break;
            // Utils.ToVector2 parses the button position from the seventh cell, which is why rows
            // need at least 7 cells.
            var value = new VillaData {
                UpgradeCost = Utils.ToInt(row[1]),
                UpgradeDefaultVisibility = Utils.ToInt(row[2]),
                UpgradeRequirement = row[3],
                UpgradeHideLayers = row[4],
                UpgradeShortID = row[5],
                UpgradeButtonPosition = Utils.ToVector2(row[6]),
            };
            _villa.Add(id, value);
        }

        skip = 1;
        foreach (var row in sheets[4])
        {
            if (skip > 0)
            {
                skip--;
                continue;
            }
            if (row.Count < 4)
                continue;
            var id = row[0];
            if (id == String.Empty)
                break;
            var value = new BonusData {
                Duration = Utils.ToInt(row[1]),
                Cooldown = Utils.ToInt(row[2]),
                Modifier = Utils.ToFloat(row[3])
            };
            _bonus.Add(id, value);
        }

        skip = 1;
        foreach (var row in sheets[5])
        {
            if (skip > 0)
            {
                skip--;
                continue;
            }
            // Trophy rows need 18 cells; the twelve platform ids are trimmed, so whitespace around
            // them in the sheet is dropped.
            if (row.Count < 18)
                continue;
            var id = row[0];
            if (id == String.Empty)
                break;
            var value = new TrophyData {
                TrophyRealID = row[1],
                TrophyVariableName = row[2],
                TrophyForBronze = Utils.ToInt(row[3]),
                TrophyForSilver = Utils.ToInt(row[4]),
                TrophyForGold = Utils.ToInt(row[5]),
                TrophyBronzeAppleIPhoneID = row[6].Trim(),
                TrophySilverAppleIPhoneID = row[7].Trim(),
                TrophyGoldAppleIPhoneID = row[8].Trim(),
                TrophyBronzeAppleIPadID = row[9].Trim(),
                TrophySilverAppleIPadID = row[10].Trim(),
                TrophyGoldAppleIPadID = row[11].Trim(),
                TrophyBronzeAndroidID = row[12].Trim(),
                TrophySilverAndroidID = row[13].Trim(),
                TrophyGoldAndroidID = row[14].Trim(),
                TrophyBronzeAmazonID = row[15].Trim(),
                TrophySilverAmazonID = row[16].Trim(),
                TrophyGoldAmazonID = row[17].Trim(),
            };
            _trophy.Add(id, value);
        }

        // Runs last because the effect names come from the object rows loaded above.
        LoadWorkEffects();
    }

    /// <summary>
    /// Parses every non-empty WorkEffect string and collects each effect name once. Several objects
    /// may share one effect with different sizes or offsets, and only the name counts here.
    /// </summary>
    public List<string> EnumerateWorkEffectNames()
    {
        List<string> results = new List<string>();
        foreach (KeyValuePair<string, ObjectData> pair in _object)
            if (!String.IsNullOrEmpty(pair.Value.WorkEffect))
            {
                WorkEffectData data = new WorkEffectData(pair.Value.WorkEffect);
                if (!results.Contains(data.Name))
                    results.Add(data.Name);
            }
        return results;
    }

    /// <summary>
    /// Loads each named prefab from the fx folder under Resources. Missing prefabs are left out of
    /// the cache and reported together in one error log instead of stopping the load.
    /// </summary>
    private void LoadWorkEffects() {
        _workEffects.Clear();
        List<string> names = BalanceManager.Instance.EnumerateWorkEffectNames();
        List<string> errors = new List<string>();
        foreach (string name in names)
        {
            GameObject effect = Resources.Load<GameObject>("game/assets/common/fx/"+name);
            if (effect==null)
            {
                errors.Add(name);
                continue;
            }
            _workEffects[name] = effect;
        }
        if (errors.Count > 0)
        {
            // Example: if "a" and "b" are missing, the log ends with "FXs: a, b".
            string text = "BalanceMgr: Could not load following FXs: " + errors[0];
            for (int i = 1; i < errors.Count; i++)
                text += ", " + errors[i];
            Debug.LogError(text);
        }
    }

    /// <summary>
    /// Returns null when the id is unknown or has no effect string. Otherwise it returns the parsed
    /// data, with Effect set only if the prefab was cached; each call instantiates a new copy that
    /// belongs to the caller.
    /// </summary>
    public WorkEffectData InstantiateWorkEffect(string id) {
        if (_object.ContainsKey(id) && !String.IsNullOrEmpty(_object[id].WorkEffect))
        {
            WorkEffectData data = new WorkEffectData(_object[id].WorkEffect);
            if (_workEffects.ContainsKey(data.Name))
            {
                data.Effect = UnityEngine.Object.Instantiate(_workEffects[data.Name]) as GameObject;
                if (data.Effect != null)
                    data.Effect.name = "FX_" + data.Name;
            }
            return data;
        }
        return null;
    }

    #region Data

    /// <summary>
    /// One row of the object sheet; a row that references another shares that row's instance.
    /// </summary>
    public class ObjectData
    {
        public string BaseId;
        public string GoalType;
        public string Type;
		public string SpecialTag;
		public string WorkAnim;
        public int DeadField;
        public int ActorCount;
        public string ActorTypes;
        public int Wood;
        public int Seed;
        public int Tool;
        public int Rock;
        public int Cash;
        public int CashBack;
        public int Time;
		public int Water;
		public int WorkTime;
        public string CashSpawn;
        public string SpawnType;
        public string WorkEffect;
    }

    public class CreatureData
    {
        public string Behaviors;
        public int Speed;
        public string SpawnType;
        public float ActionChance;

        /// <summary>
        /// Splits Behaviors at each space and picks one part with equal chance, since the int form
        /// of Random.Range excludes the upper bound. For "walk idle" it returns parts[0] or
        /// parts[1].
        /// </summary>
        public string RandomBehavior
        {
            get {
                var parts = Behaviors.Split(' ');
                return parts[UnityEngine.Random.Range(0, parts.Length)];
            }
        }
    }

    public class ResourceData
    {
        public string Color;
        public int MinTime;
        public int MaxTime;
    }

    public class VillaData
    {
        public int UpgradeCost;
        public int UpgradeDefaultVisibility;
        public string UpgradeRequirement;
        public string UpgradeHideLayers;
        public string UpgradeShortID;
        public Vector2 UpgradeButtonPosition;
    }

    public class BonusData
    {
        public int Duration;
        public int Cooldown;
        public float Modifier;
    }

    public class TrophyData
    {
        public string TrophyRealID;
        public string TrophyVariableName;
        public int TrophyForBronze;
        public int TrophyForSilver;
        public int TrophyForGold;
        public string TrophyGoldAppleIPhoneID;
        public string TrophySilverAppleIPhoneID;
        public string TrophyBronzeAppleIPhoneID;
        public string TrophyGoldAppleIPadID;
        public string TrophySilverAppleIPadID;
        public string TrophyBronzeAppleIPadID;
        public string TrophyGoldAndroidID;
        public string TrophySilverAndroidID;
        public string TrophyBronzeAndroidID;
        public string TrophyGoldAmazonID;
        public string TrophySilverAmazonID;
        public string TrophyBronzeAmazonID;

        /// <summary>
        /// The Apple getters choose the iPad or the iPhone id by MobileUtils.IsAppleIPad, so one
        /// call site serves both kinds of device.
        /// </summary>
        public string TrophyGoldAppleID { 
            get {
                return MobileUtils.IsAppleIPad ? TrophyGoldAppleIPadID : TrophyGoldAppleIPhoneID;
                }
        }

        public string TrophySilverAppleID { 
            get {
                return MobileUtils.IsAppleIPad ? TrophySilverAppleIPadID : TrophySilverAppleIPhoneID;
                }
        }

        public string TrophyBronzeAppleID { 
            get {
                return MobileUtils.IsAppleIPad ? TrophyBronzeAppleIPadID : TrophyBronzeAppleIPhoneID;
                }
        }
    }

    /// <summary>
    /// Parsed form of a WorkEffect cell: up to six space-separated parts, namely name, size x, size
    /// y, offset x, offset y and an animation flag.
    /// </summary>
    public class WorkEffectData
    {
        public String Name = String.Empty;
        public Vector2 Size = Vector2.zero;
        public Vector2 Offset = Vector2.zero;
        public Boolean AnimationBased = false;
        public GameObject Effect = null;

        public WorkEffectData(string str)
        {
            // RemoveEmptyEntries lets extra spaces between parts through, and missing trailing
            // parts keep their defaults. For example, "dust 1.5 2" gives Name dust, Size (1.5, 2),
            // Offset zero and AnimationBased false.
            string[] parts = str.Split(new String[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length >= 1)
                Name = parts[0];
            if (parts.Length >= 2)
                Size.x = Utils.ToFloat(parts[1]);
            if (parts.Length >= 3)
                Size.y = Utils.ToFloat(parts[2]);
            if (parts.Length >= 4)
                Offset.x = Utils.ToFloat(parts[3]);
            if (parts.Length >= 5)
                Offset.y = Utils.ToFloat(parts[4]);
            if (parts.Length >= 6)
                AnimationBased = Utils.ToBool(parts[5]);
        }

        /// <summary>
        /// True when no name was parsed, as happens with an empty or all-space string.
        /// </summary>
        public Boolean Empty
        {
            get { return String.IsNullOrEmpty(Name); }
        }

        /// <summary>
        /// Writes all six parts in the order the constructor reads them, with the flag as 1 or 0.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0} {1} {2} {3} {4} {5}", Name, Size.x, Size.y, Offset.x,
                Offset.y, AnimationBased ? "1" : "0");
        }
    }

    #endregion
}
