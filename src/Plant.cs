/*
 * Runs a plant's life cycle: the player picks a grown level, a water-tagged action can turn it
 * into a water plant that needs watering, and a plant with more than one level can then wait for a
 * type change. Start records the balance ID, creature requirements and work animation as they are
 * before any subtype switch, so the type-change state can use them. It also reads how many levels
 * the current level allows for this plant. scheduleAction chooses between the choice menu, the
 * base action and building level 1 directly. OnActionFinish applies the chosen level, counts
 * trophies and moves to the next state; Save and Load keep that state across sessions.
 */
using System;
using System.Collections.Generic;

public class Plant : Obstacle 
{
    /// <summary>
    /// Level the plant currently shows. It takes the value of m_SelectedGrownLevel only when an
    /// action finishes, and PlantType appends it to the original balance ID.
    /// </summary>
    private int m_GrownLevel;
    /// <summary>
    /// Level picked in BuildByChoice. It stays pending until OnActionFinish copies it into
    /// m_GrownLevel.
    /// </summary>
    private int m_SelectedGrownLevel;
    /// <summary>
    /// True while a type change is pending. During that time isDead returns true, costs are zero,
    /// the original requirements are used and goals ignore the plant.
    /// </summary>
    private bool m_CanChangeType;
    /// <summary>
    /// Frame that isDead compares with the current frame. It starts at 0 and becomes the current
    /// frame when a water-tagged action finishes.
    /// </summary>
    private int m_DeadFrame;
    /// <summary>
    /// Frame returned for both the living frame and the overlay frame.
    /// </summary>
    private int m_LivingFrame;
    /// <summary>
    /// Set once a water-tagged action finishes. It is persisted so Load can reapply the "Water"
    /// subtype.
    /// </summary>
    private bool m_IsWaterPlant;
    /// <summary>
    /// Number of plant levels the current level allows for this plant; 1 when the plant is not
    /// listed.
    /// </summary>
    private int m_AvailablePlantLevel;

    /// <summary>
    /// Balance ID captured in Start. It is the base for the "Water" subtype name and for PlantType.
    /// </summary>
    private string m_originalBalanceID;
    /// <summary>
    /// Creature requirements before any subtype switch, returned while a type change is pending.
    /// </summary>
    private Dictionary<HumanResourceType, int> m_OriginalCreatureTypesList;
    /// <summary>
    /// Work animation before any subtype switch, used while a type change is pending.
    /// </summary>
    private string m_originalWorkAnimation;

    public bool CanChangeType
    {
        get { return m_CanChangeType; }
        set { m_CanChangeType = value; }
    }

    public int GrownLevel
    {
        get { return m_GrownLevel; }
        set { m_GrownLevel = value; }
    }

    public int AvailablePlantLevel
    {
        get { return m_AvailablePlantLevel; }
    }

    public string OriginalBalanceID
    {
        get { return m_originalBalanceID; }
    }

    public string PlantType
    {
        // Example: original ID "Xplant" at grown level 2 gives "Xplant2".
        get { return m_originalBalanceID + m_GrownLevel; }
    }

    protected override void Start()
    {
        m_GrownLevel = 0;
        m_SelectedGrownLevel = 0;
        m_CanChangeType = false;
        m_DeadFrame = 0;
        m_LivingFrame = 1;
        m_IsWaterPlant = false;

        base.Start();

        m_originalBalanceID = m_LevelObject.BalanceID;
        m_OriginalCreatureTypesList = new Dictionary<HumanResourceType, int>();

        m_originalWorkAnimation = m_LevelObject.Balance.WorkAnim;

        // The entries are copied into a separate dictionary, so later changes to
        // m_CreatureTypesList do not reach the copy.
        foreach (KeyValuePair<HumanResourceType, int> pair in m_CreatureTypesList)
        {
            m_OriginalCreatureTypesList.Add(pair.Key, pair.Value);
        }

        // get AvailablePlantLevel
        string id = m_LevelObject.BalanceID;
        // Drops the last five characters (the length of "plant") from the balance ID, so "Xplant"
        // becomes "X". The ID must be at least five characters long or Substring throws.
        int typeLength = "plant".Length;
        string plantName = id.Substring(0, id.Length - typeLength);

        LevelManager.LevelData level = LevelManager.Instance.CurrentLevel;
        // AvailablePlants is a space-separated list of name and level pairs. With "X 3 Y 2" and
        // plant name "x", the case-insensitive match at index 0 reads "3"; with no match the level
        // stays 1.
        string[] plants = level.AvailablePlants.Split(' ');
        m_AvailablePlantLevel = 1;
        for (int i = 0; i < plants.Length; i += 2)
        {
            if (string.Equals(plantName, plants[i], StringComparison.OrdinalIgnoreCase))
            {
                m_AvailablePlantLevel = Utils.ToInt(plants[i + 1]);
                break;
            }
        }
    }

    public override void Save(StateContext ctx)
    {
        base.Save(ctx);
        // AvailablePlantLevel and the captured originals are not saved because Start computes them
        // again.
        ctx["grownLevel"] = m_GrownLevel;
        ctx["selectedGrownLevel"] = m_SelectedGrownLevel;
        ctx["canChangeType"] = m_CanChangeType;
        ctx["deadFrame"] = m_DeadFrame;
        ctx["livingFrame"] = m_LivingFrame;
        ctx["isWaterPlant"] = m_IsWaterPlant;
    }

    public override void Load(StateContext ctx)
    {
        base.Load(ctx);
        m_GrownLevel = Convert.ToInt32(ctx["grownLevel"]);
        m_CanChangeType = Convert.ToBoolean(ctx["canChangeType"]);
        m_SelectedGrownLevel = Convert.ToInt32(ctx["selectedGrownLevel"]);
        m_DeadFrame = Convert.ToInt32(ctx["deadFrame"]);
        m_LivingFrame = Convert.ToInt32(ctx["livingFrame"]);
        m_IsWaterPlant = Convert.ToBoolean(ctx["isWaterPlant"]);

        // Only the flag is saved, so the water subtype and the creature counters that
        // OnActionFinish set up are rebuilt here from m_originalBalanceID.
        if (m_IsWaterPlant)
        {
            switchSubType(m_originalBalanceID + "Water", false, false);
            resetCreatureCounters();
        }
    }

    public override bool isDead()
    {
        // With the defaults, a plant on frame 0 counts as dead. A pending type change also counts
        // as dead whatever the frame is.
        if(m_FrameAssist.Frame == m_DeadFrame || m_CanChangeType)
            return true;
        return false;
    }

    public void BuildByChoice(int level)
    {
        m_SelectedGrownLevel = level;
        // Example: a water plant changing type with level 2 gets living frame 6; otherwise it gets
        // frame 2.
        if (m_CanChangeType && m_IsWaterPlant)
        {
            // type changing means frames > 4
            m_LivingFrame = level + 4;
        }
        else
        {
            m_LivingFrame = level;
        }
        // Calls the base scheduleAction directly, so this class's override, which would show the
        // menu again, is skipped.
        base.scheduleAction();
    }

    protected override void ShowInactiveChoiceMenu()
    {
        // show a choice menu that does nothing on click in case there is more than one available 
        // plant tipe and it is being activated by a creature
        if (AvailablePlantLevel != 1 && !m_IsWaterPlant)
        {
            IngameMenu.Instance.ChoiceMenu.Show(this, false);
        }
    }

    protected override void scheduleAction()
    {
        ChoiceMenu choiceMenu = IngameMenu.Instance.ChoiceMenu;

        // The order of the checks matters. A pending type change always shows the menu, a water
        // plant that still owes water runs the base action without a menu, and only then is the
        // level choice made.
        if (m_CanChangeType)
        {
            choiceMenu.Show(this, true);
            return;
        }

        if (m_IsWaterPlant && getRemainingWaterCost() != 0)
        {
            base.scheduleAction();
            return ;
        }

        // With one available level there is nothing to choose, so level 1 is built right away.
        if(AvailablePlantLevel == 1) 
        {
            BuildByChoice(1);
        }
        else
        {
            choiceMenu.Show(this, true);
        }
    }

    protected override void OnActionFinish()
    {
        // change the frame during work has finished
        m_GrownLevel = m_SelectedGrownLevel;

        base.OnActionFinish();

        // Plant trophies count only ordinary builds and skip type changes and water plants. The
        // switch matches exact counts, so tiers 1, 2 and 3 unlock when the count reaches 20, 100
        // and 250.
        if (!CanChangeType && !m_IsWaterPlant)
        {
            SaveData save = SaveManager.Instance.ProfileData;
            save.TrophyPlantCount++;
            SocialManager.Instance.ReportAchievement("trophyRealPlants", 1);

            switch (save.TrophyPlantCount)
            {
                case 20: save.UnlockTrophy("trophyRealPlants", 1); break;
                case 100: save.UnlockTrophy("trophyRealPlants", 2); break;
                case 250: save.UnlockTrophy("trophyRealPlants", 3); break;
            }

        }

        // A water-tagged balance turns this into a water plant. If the current frame is 2, the
        // dead frame becomes 2 and the living frame 6, and the subtype switches to the original ID
        // plus "Water".
        if (m_LevelObject.Balance.SpecialTag == "water")
        {
            m_DeadFrame = m_FrameAssist.Frame;
            m_LivingFrame = m_FrameAssist.Frame + 4;
            m_IsWaterPlant = true;
            switchSubType(m_originalBalanceID + "Water", false, false);
        }
        else if (m_IsWaterPlant)
        {
            // Watering trophies unlock their tiers at 10, 100 and 250 finished waterings, not
            // counting type changes.
            if(!CanChangeType)
            {
                SaveData save = SaveManager.Instance.ProfileData;
                save.TrophyWateringCount++;
                SocialManager.Instance.ReportAchievement("trophyRealWatering", 1);

                switch (save.TrophyWateringCount)
                {
                    case 10: save.UnlockTrophy("trophyRealWatering", 1); break;
                    case 100: save.UnlockTrophy("trophyRealWatering", 2); break;
                    case 250: save.UnlockTrophy("trophyRealWatering", 3); break;
                }
            }

            // While water is still owed, the counters are reset so another watering round can be
            // sent. Once nothing is owed and more than one level is available, the plant enters
            // the type-change state.
            if (getRemainingWaterCost() != 0)
            {
                resetCreatureCounters();
            }
            else if (AvailablePlantLevel > 1)
            {
                m_CanChangeType = true;
                resetCreatureCounters();
            }
        }
        else if (AvailablePlantLevel > 1)
        {
            m_CanChangeType = true;
            resetCreatureCounters();
        }

        // Fired after every finished action, whichever branch ran.
        Singleton<EventManager>.Instance.Trigger(GameEvent.PlantActionFinished, this);
    }

    protected override int getLivingOverlayFrame()
    {
        return m_LivingFrame;
    }

    protected override int getLivingFrame()
    {
        return m_LivingFrame;
    }

    public override string getObjectWorkAnimation()
    {
        if (m_CanChangeType)
        {
            return m_originalWorkAnimation;
        }

        return base.getObjectWorkAnimation();
    }

    public override int[] getObjectCosts()
    {
        // Returns a new five-element array, so every entry is zero.
        if (m_CanChangeType)
        {
            // for change type no costs needed
            return new int[5];
        }

        return base.getObjectCosts(); 
    }

    public override int[] getObjectSpecialCosts()
    {
        if (m_CanChangeType)
        {
            // for change type no costs needed
            return new int[5];
        }

        return base.getObjectSpecialCosts(); 
    }

    /// <summary>
    /// While a type change is pending, the requirements captured in Start are returned instead of
    /// those of the current subtype.
    /// </summary>
    public override Dictionary<HumanResourceType, int> getCreatureTypesList()
    {
        if (m_CanChangeType)
        {
            return m_OriginalCreatureTypesList;
        }

        return base.getCreatureTypesList();
    }

    public override bool IgnoreGoal()
    {
        // A plant waiting for a type change is left out of goal tracking.
        return m_CanChangeType;
    }

}
