using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelManager : Singleton<LevelManager>
{
    // Source CSV file location
    protected string _source = "config/levelManager";

    // Centralized level data definitions.
    public class LevelData
    {
        // The soundtrack for this level.
        public int      Soundtrack;
        // Localized head of the level in the lang.info
        public string   Head;
        // Localized ambient description in the lang.info
        public string   Ambient;
        // Localized time needed to complete the level in the lang.info
        public string   Time;
        // Localized hint to complete the level in the lang.info
        public string   Expert;
        // Goals to complete the level
        public string[] Goal;
        // Localized Bonus goal in the lang.info
        public string   BonusDesignGoal;
        // Integer or string referring to a localization line
        public string   SpecialValue;
        // Initial wood resources
        public int      WoodMana;
        // Initial seed resources
        public int      SeedMana;
        // Initial tool resources
        public int      ToolMana;
        // Initial rock resources
        public int      RockMana;
        // Initial cash resources
        public int      CashMana;
        // Initial water resources
        public int      WaterMana;
        // Default creature of the level
        public string   DefaultCreature;
        // Previous level
        public string   Prev;
        // Next level to play if level finished
        public string   Next;
        // Cost level of the interactive van
        public int      VanLev;
        // Cost level of the interactive standing wood on the van
        public int      WoodStandLev;
        // Cost level of the interactive standing seed on the van
        public int      SeedStandLev;
        // Cost level of the interactive standing tool on the van
        public int      ToolStandLev;
        // Cost level of the interactive standing rock on the van
        public int      RockStandLev;
        // Cost level of the interactive standing cash on the van
        public int      CashStandLev;
        // Cost level of the interactive standing water on the van
        public int      WaterStandLev;
        // Cost level of the interactive pier
        public int      PierLev;
        // Cost level of the interactive general stand
        public int      GeneralStandLev;
        // Available plants from the beginning of the level
        public string   AvailablePlants;
        // Bonus' unlocked from the beginning of the level
        public string   UnlockedBonuses;
        // Has initial water?
        public bool     HasWater;
        // Animated blend texture that merges cliff to sea/rocky tiles
        public string   WaterBlend;
        // Panning for water
        public string   WaterPan;
        // The uv size of a tile
        public string   WaterTileSize;
        // Animation speed of the water
        public string   WaterAnimationSpeed;
        // Reward Bronze
        public int      RewardBronze;
        // Reward Silver
        public int      RewardSilver;
        // Reward Gold
        public int      RewardGold;
        // Reward Bonus
        public int      RewardBonus;
        // Developer score
        public int      DevScore;
    }

    // Id of the level loaded
    private string m_LevelID;

    // exposing loaded levelmanager's information from the actual level
    public LevelData CurrentLevel
    {
        // This is null when the scene has no matching row in the level sheet.
        get { return m_CurrentLevel; }
    }

    // exposing the private member
    public string LevelID
    {
        get
        {
            return m_LevelID;
        }
    }

    // Currently loaded level data
    private LevelData m_CurrentLevel;

	/// <summary>
	/// Initializing private singleton variables here.
	/// </summary>
    public override void Awake()
    {		
        // saving levelID from current unity level, it is used to find appropriate level manager information
        m_LevelID = Application.loadedLevelName;
        // saving the information of current level
        m_CurrentLevel = getLevelData(m_LevelID);
    }

    /// <summary>
    /// Returns the data related to the level manager information requested from the CSV.
    /// </summary>
    /// <param name="levelID">
	/// Level ID to search in the database.
    /// </param>
    public LevelData getLevelData(string levelID)
    {
        // read CSV file levelManager.info and assigning it to appropriate variable
        List<List<List<string>>> loadedData = Utils.ReadSpreadsheet(_source);

        // convert CSV loaded CSV table "values" into levelManager instance, and save it
        int pass = 1;
        foreach (List<string> data in loadedData[0])
        {
            // first pass is skipped
            if (pass > 0)
            {
                pass--;
                continue;
            }

            // skip rows with too few columns
            if (data.Count < 43)
            {
                continue;
            }

            // the skipper will parse the file linearly from the beginning and ID match the level needed
            int parseIndex = 0;

            // the first and most important thing is the ID check,
            // we must get the data corresponding to the level we're in
            string id = data[parseIndex++];
            // Ids are compared case-sensitively, and the first matching row wins.
            if (id != levelID)
            {
                continue;
            }

            // serialize incoming properties into level data instance
            LevelData _currentLevel = new LevelData
            {
                Soundtrack = Utils.ToInt(data[parseIndex++]),
                Head = data[parseIndex++],
                Ambient = data[parseIndex++],
                Time = data[parseIndex++],
                Expert = data[parseIndex++],
                Goal = new string[]{
							        data[parseIndex++],
							        data[parseIndex++],
							        data[parseIndex++],
							        data[parseIndex++],
							        data[parseIndex++]
                                    },
                BonusDesignGoal = data[parseIndex++],
                SpecialValue = data[parseIndex++],
                WoodMana = Utils.ToInt(data[parseIndex++]),
                SeedMana = Utils.ToInt(data[parseIndex++]),
                ToolMana = Utils.ToInt(data[parseIndex++]),
                RockMana = Utils.ToInt(data[parseIndex++]),
                CashMana = Utils.ToInt(data[parseIndex++]),
                WaterMana = Utils.ToInt(data[parseIndex++]),
                DefaultCreature = data[parseIndex++],
                Prev = data[parseIndex++],
                Next = data[parseIndex++],
                VanLev = Utils.ToInt(data[parseIndex++]),
                WoodStandLev = Utils.ToInt(data[parseIndex++]),
                SeedStandLev = Utils.ToInt(data[parseIndex++]),
                ToolStandLev = Utils.ToInt(data[parseIndex++]),
                RockStandLev = Utils.ToInt(data[parseIndex++]),
                CashStandLev = Utils.ToInt(data[parseIndex++]),
                WaterStandLev = Utils.ToInt(data[parseIndex++]),
                PierLev = Utils.ToInt(data[parseIndex++]),
                GeneralStandLev = Utils.ToInt(data[parseIndex++]),
                AvailablePlants = data[parseIndex++],
                UnlockedBonuses = data[parseIndex++],
                HasWater = Utils.ToInt(data[parseIndex++]) == 1,
                WaterBlend = data[parseIndex++],
                WaterPan = data[parseIndex++],
                WaterTileSize = data[parseIndex++],
                WaterAnimationSpeed = data[parseIndex++],
                RewardBronze = Utils.ToInt(data[parseIndex++]),
                RewardSilver = Utils.ToInt(data[parseIndex++]),
                RewardGold = Utils.ToInt(data[parseIndex++]),
                RewardBonus = Utils.ToInt(data[parseIndex++]),
                DevScore = Utils.ToInt(data[parseIndex++])
            };

            return _currentLevel;
        }

        // No matching row gives null, and callers such as ResourceManager then skip setting up
        // resources.
        return null;
    }
}
