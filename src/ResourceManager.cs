using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Resource manager is an inventory manager for the materials gathered by creatures in the level.
/// The costs of things bought are checked against this manager with CheckResources, which
/// returns true if there are enough resources to complete the request.
/// </summary>
public class ResourceManager : Singleton<ResourceManager>
{
    // The actual amounts of tool, wood, rock, seeds and cash being managed by the Resource manager
    // are stored in this array, indexed by (int)ResourceType
    private Resource[]                  Res;
    /// <summary>
    /// There is one slot per HumanResourceType value, 8 in all; a slot stays null until a creature
    /// of that type is added.
    /// </summary>
    private List<CreatureBase>[]        m_HumanResourceBase;
    private sortCreaturesByDistanceToTarget m_HumanResourceComparer;
    private SaveData                    m_ProfileData;

    // Disabled the constructor
    private ResourceManager()
    {
    }

    /// <summary>
    /// This is five entries, one per ResourceType, matching Res.
    /// </summary>
    public static int[] Free = new int[5];

    /// <summary>
    /// Create the Res ResFrames
    /// </summary>
    public void Initialize()
    {
        // create the default 5 resource frames
        Res = new Resource[5];

        // This must run before any AddHumanResource call, otherwise the array is still null.
        m_HumanResourceBase = new List<CreatureBase>[8];
        m_HumanResourceComparer = new sortCreaturesByDistanceToTarget();
        m_ProfileData = Singleton<SaveManager>.Instance.ProfileData;
    }

    // Set the individual resource resources with the initial amounts of the current level.
    public void InitializeResource(ResourceType type, ResFrame resFrame)
    {
        LevelManager.LevelData levelData = Singleton<LevelManager>.Instance.CurrentLevel;
        // With no level row, the slot stays null, and the null checks in the methods below then
        // skip that resource.
        if (levelData == null)
        {
            return;
        }

        Resource res = new Resource(resFrame);
        switch (type)
        {
            case ResourceType.Tool:
                res.Count = levelData.ToolMana;
                res.ProblemType = IngameSubtitles.SubtitleType.NoTool;
                break;
            case ResourceType.Seed:
                res.Count = levelData.SeedMana;
                res.ProblemType = IngameSubtitles.SubtitleType.NoSeed;
                break;
            case ResourceType.Wood:
                res.Count = levelData.WoodMana;
                res.ProblemType = IngameSubtitles.SubtitleType.NoWood;
                break;
            case ResourceType.Rock:
                res.Count = levelData.RockMana;
                res.ProblemType = IngameSubtitles.SubtitleType.NoRock;
                break;
            case ResourceType.Cash:
                res.Count = levelData.CashMana;
                res.ProblemType = IngameSubtitles.SubtitleType.NoCash;
                break;
            default:
                break;
        }

        // The ResourceType value must be below 5, the length of Res.
        Res[(int)type] = res;
    }

    // Opaque ID for this dynamic object.
    public override string UniqueID
    {
        get
        {
            return "resourceManager";
        }
    }

    // Save dynamic data in to the context.
    public override void Save(StateContext ctx)
    {
        // Save resources.
        for (int i = 0; i < Res.Length; i++)
        {
            if (Res[i] == null)
            {
                continue;
            }
            // Counts are stored under the enum name, so renaming a ResourceType member breaks old
            // saves.
            ctx[Enum.GetName(typeof(ResourceType), (ResourceType)i)] = Res[i].Count;
        }

        // Save carried items by workers at SaveLevel time.
        int[] costs = new int[5];
        int[] specialCosts = new int[5];

        // Loop through workers and add up carried resources
        Worker[] workers = GameObject.FindObjectsOfType<Worker>();
        // Resources carried by workers are saved as stock, so they return to the stock on load
        // instead of being lost with the workers.
        for (int i = 0; i < workers.Length; ++i)
        {
            int[] workerCosts = workers[i].CarriedObjectCosts;
            int[] workerSpecialCosts = workers[i].CarriedObjectSpecialCosts;

            if (workerCosts != null)
            {
                for (int j = 0; j < costs.Length; ++j)
                {
                    // Each worker's arrays must have at least five entries.
                    costs[j] += workerCosts[j];
                }
            }

            if (workerSpecialCosts != null)
            {
                for (int j = 0; j < specialCosts.Length; j++)
                {
                    specialCosts[j] += workerSpecialCosts[j];
                }
            }
        }

        ctx["costs"] = costs;
        ctx["specialCosts"] = specialCosts;
    }

    // Load dynamic data from the context.
    public override void Load(StateContext ctx)
    {
        // Load resources.
        for (int i = 0; i < Res.Length; i++)
        {
            if (Res[i] == null)
            {
                continue;
            }
            Res[i].Count = Convert.ToInt32(ctx[Enum.GetName(typeof(ResourceType), (ResourceType)i)]);
        }

        // Load carried.
        Singleton<ResourceManager>.Instance.AddResources((int[])ctx["costs"]);
        Singleton<ResourceManager>.Instance.AddSpecialResources((int[])ctx["specialCosts"]);

        OnResourceChanged();
    }

    /// <summary>
    /// OnResourceChanged() - event dispatcher
    /// </summary>
    public void OnResourceChanged()
    {
        Singleton<EventManager>.Instance.Trigger(GameEvent.ResourceChanged, null);
    }

    /// <summary>
    /// Add a creature to the list of creature to handle/prioritize.
    /// </summary>
    public void AddHumanResource(HumanResourceType type, CreatureBase creature)
    {
        int index = (int)type;
        if (m_HumanResourceBase[index] == null)
        {
            m_HumanResourceBase[index] = new List<CreatureBase>();
        }
        m_HumanResourceBase[index].Add(creature);
        // The ID is the 1-based position in the list at the time the creature is added.
        creature.CreatureId = m_HumanResourceBase[index].Count;
    }

    /// <summary>
    /// Check that there's enough human resources on the list
    /// </summary>
    public bool CheckHumanResource(HumanResourceType type, int amount)
    {
        if (m_HumanResourceBase[(int)type] == null)
        {
            return false;
        }
        return (m_HumanResourceBase[(int)type].Count >= amount);
    }

    /// <summary>
    /// Checks if the resources passed in to the array are less than the resource 
    /// managed by this object. If not, return false, if there is enough return
    /// true.
    /// </summary>
    /// <param name="costs">
    /// The cost of object to check.
    /// </param>
    public bool CheckResources(int[] costs, bool blink = true)
    {
        bool resourceDone = true;

        for (int i = 0; i < Res.Length; i++)
        {
            if (Res[i] == null)
            {
                continue;
            }

            if (blink)
            {
                // Blinking from an earlier check is stopped on every resource before checking, so
                // only the currently missing resources blink.
                Res[i].StopBlink();
            }

            // Cost arrays hold costs as negative numbers; a positive entry is a gain and is never
            // checked. Example: -20 wood against 15 in stock fails.
            if (costs[i] > 0)
            {
                continue;
            }

            if (-costs[i] > Res[i].Count)
            {
                if (blink)
                {
                    Res[i].Blink();
                }

                resourceDone = false;
            }
        }

        return resourceDone;
    }

    public IngameSubtitles.SubtitleType GetMissingResourceSubtitleType(int[] costs)
    {
        for (int i = 0; i < Res.Length; i++)
        {
            if (Res[i] == null || costs[i] > 0)
            {
                continue;
            }

            // Check for missing resources
            if (-costs[i] > Res[i].Count)
            {
                // The first missing resource in enum order decides which subtitle is shown.
                return Res[i].ProblemType;
            }
        }

        return IngameSubtitles.SubtitleType.None;
    }

    /// <summary>
    /// Returns the human resource count
    /// </summary>
    public int GetHumanResourceCount(HumanResourceType type)
    {
        if (m_HumanResourceBase[(int)type] == null)
        {
            return 0;
        }
        return m_HumanResourceBase[(int)type].Count;
    }

    /// <summary>
    /// Returns the amount gathered of the resource
    /// </summary>
    public int GetHumanGatheredResource(ResourceType type)
    {
        // This throws on a resource type whose slot is null, unlike GetResource.
        return Res[(int)type].Gathered;
    }

    /// <summary>
    /// over-ride the value of the resource
    /// </summary>
    public void ChangeResource(ResourceType type, int amount)
    {
        Res[(int)type].Count = amount;

        OnResourceChanged();
    }

    /// <summary>
    /// Check the resource inventory
    /// </summary>
    public bool CheckResource(ResourceType type, int amount)
    {
        int index = (int)type;
        if (index < Res.Length && Res[index] != null)
        {
            return (Res[index].Count >= amount);
        }
        // A resource that was never set up always counts as available.
        return true;
    }

    public int GetResource(ResourceType type)
    {
        if (Res[(int)type] == null)
        {
            return 0;
        }

        return Res[(int)type].Count;
    }

    public void AddResources(int[] amounts, GameObject source = null)
    {
        //save previous profile resource count
        int oldProfileResCount = m_ProfileData.TrophyResourceCount;

        //get manager instance
        SocialManager socialManager       = Singleton<SocialManager>.Instance;

        for (int i = 0; i < amounts.Length; i++)
        {
            // Zero and negative entries are skipped; spending goes through SubtractAllResources.
            if (amounts[i] <= 0 || Res[i] == null) continue;
            Res[i].Count              += amounts[i];
            Res[i].Gathered           += amounts[i];

            //profile resource count increase 
            m_ProfileData.TrophyResourceCount += amounts[i];

            //report to social manager
            socialManager.ReportAchievement("trophyRealResources", amounts[i]);

            // Sound: Special to cash
            if (i == (int)ResourceType.Cash)
            {
                // The sound is skipped while it is already playing, so several gains at once play
                // it only once.
                if (!Singleton<AudioManager>.Instance.IsPlayingFX("g_resource_cash_gain"))
                {
                    Singleton<AudioManager>.Instance.PlayFX("g_resource_cash_gain", source == null ? Vector3.zero : source.transform.position);
                }
            }
            // Sound: For the other resources
            else
            {
                if (!Singleton<AudioManager>.Instance.IsPlayingFX("g_resource_gain"))
                {
                    Singleton<AudioManager>.Instance.PlayFX("g_resource_gain", source == null ? Vector3.zero : source.transform.position);
                }
            }
        }

        // spawn indicators
        if (source != null)
        {
            IngameMenu.Instance.SpawnResourceIndicators(source, amounts, null, false, true);
        }

        //report trophies to SaveManager
        if (oldProfileResCount < 100 && m_ProfileData.TrophyResourceCount >= 100)
        {
            m_ProfileData.UnlockTrophy("trophyRealResources", 1);
        }

        if (oldProfileResCount < 1000 && m_ProfileData.TrophyResourceCount >= 1000)
        {
            m_ProfileData.UnlockTrophy("trophyRealResources", 2);
        }

        if (oldProfileResCount < 10000 && m_ProfileData.TrophyResourceCount >= 10000)
        {
            m_ProfileData.UnlockTrophy("trophyRealResources", 3);
        }

        //trophy checkers
        if (GetResource(ResourceType.Cash) >= 3000)
        {
            //SocialManager trophy checker
            m_ProfileData.UnlockTrophy("trophyRealChalRichGuy", 3);
            socialManager.UnlockAchievement("trophyRealChalRichGuy", 3);
        }

        int tools = GetResource(ResourceType.Tool);
        int stones = GetResource(ResourceType.Rock);
        int woods = GetResource(ResourceType.Wood);
        int seeds = GetResource(ResourceType.Seed);

        //100 res trophy
        if (stones >= 100 && seeds >= 100 && tools >= 100 && woods >= 100)
        {
            //SocialManager trophy checker
            m_ProfileData.UnlockTrophy("trophyRealChal100Res", 3);
            socialManager.UnlockAchievement("trophyRealChal100Res", 3);
        }

        //200 res trophy
        if (tools >= 200 || stones >= 200 || seeds >= 200 || woods >= 200)
        {
            //SocialManager trophy checker
            m_ProfileData.UnlockTrophy("trophyRealChal200Res", 3);
            socialManager.UnlockAchievement("trophyRealChal200Res", 3);
        }

        //zero resource trophy
        if (((GetResource(ResourceType.Rock) + GetResource(ResourceType.Seed) + GetResource(ResourceType.Tool) + GetResource(ResourceType.Wood)) >= 15) && !GameWorld.Instance.TrophyAllowZeroTrophy)
        {
            GameWorld.Instance.TrophyAllowZeroTrophy = true;
        }

        OnResourceChanged();
    }

    public void AddSpecialResources(int[] amounts, GameObject source = null)
    {
        // Special amounts use index 2 for cash and index 1 for time; the array needs at least
        // three entries.
        int cash = amounts[2];
        if (cash > 0)
        {
            // Cash is put into slot 4 of a normal cost array and passed through AddResources so it
            // gets the same sound and trophy handling.
            int[] resources = new int[5] { 0, 0, 0, 0, cash };
            AddResources(resources, source);
        }

        int time = amounts[1];
        if (time > 0)
        {
            // Modify time
            GameWorld.Instance.ModifyTime(time);

            // Sound
            if (!Singleton<AudioManager>.Instance.IsPlayingFX("g_resource_time_gain"))
            {
                Singleton<AudioManager>.Instance.PlayFX("g_resource_time_gain", source == null ? Vector3.zero : source.transform.position);
            }

            // Indicator
            IngameMenu.Instance.SpawnResourceIndicators(source, null, amounts, false, true);

            //save previous clock value
            int oldTimeCount = m_ProfileData.TrophyTimeCount;

            //profile clock count increase 
            m_ProfileData.TrophyTimeCount += time;

            //report to social manager (first clock check trophey in social manager)
            Singleton<SocialManager>.Instance.ReportAchievement("trophyRealTime", time);

            //report trophies to SaveManager
            if (oldTimeCount < 300 && m_ProfileData.TrophyTimeCount >= 300)
            {
                m_ProfileData.UnlockTrophy("trophyRealTime", 1);
            }

            if (oldTimeCount < 1500 && m_ProfileData.TrophyTimeCount >= 1500)
            {
                m_ProfileData.UnlockTrophy("trophyRealTime", 2);
            }

            if (oldTimeCount < 6000 && m_ProfileData.TrophyTimeCount >= 6000)
            {
                m_ProfileData.UnlockTrophy("trophyRealTime", 3);
            }

        }

        OnResourceChanged();
    }

    public void SubtractAllResources(int[] amounts, int[] amountsSpecial, bool reverse, GameObject source = null)
    {
        bool triggerEvent = false;
        // The |= operator makes sure both subtractions run; a short-circuit || would skip the time
        // one.
        triggerEvent |= SubtractResources(amounts, reverse, source);
        triggerEvent |= SubtractSpecialResources(amountsSpecial, reverse, source);

        if (triggerEvent)
        {
            // spawn indicators
            if (source != null)
            {
                IngameMenu.Instance.SpawnResourceIndicators(source, amounts, amountsSpecial, reverse, false);
            }
            OnResourceChanged();
        }
    }

    /// <summary>
    /// Subtract resources from the resource inventory.
    /// </summary>
    /// <param name="amounts"></param>
    /// <param name="reverse"></param>
    /// <returns></returns>
    private bool SubtractResources(int[] amounts, bool reverse, GameObject source = null)
    {
        bool isSpecialAmount = false;
        for (int i = 0; i < amounts.Length; i++)
        {
            // Only negative entries are spent. With reverse set, the cost is refunded instead, for
            // example -10 adds 10 back.
            if (amounts[i] >= 0 || Res[i] == null)
            {
                continue;
            }

            isSpecialAmount = true;
            Res[i].Count += reverse ? -amounts[i] : amounts[i];

            // Sound
            if (reverse)
            {
                // Cash changes play no sound here.
                if (i != (int)ResourceType.Cash && !Singleton<AudioManager>.Instance.IsPlayingFX("g_resource_gain"))
                {
                    Singleton<AudioManager>.Instance.PlayFX("g_resource_gain", source == null ? Vector3.zero : source.transform.position);
                }
            }
            else
            {
                if (i != (int)ResourceType.Cash && !Singleton<AudioManager>.Instance.IsPlayingFX("g_resource_spend"))
                {
                    Singleton<AudioManager>.Instance.PlayFX("g_resource_spend", source == null ? Vector3.zero : source.transform.position);
                }
            }
        }
        // The zero-resource trophy check runs on every call, even when nothing was subtracted.
        if (GetResource(ResourceType.Tool) == 0 && GetResource(ResourceType.Wood) == 0 &&
            GetResource(ResourceType.Seed) == 0 && GetResource(ResourceType.Rock) == 0 && GameWorld.Instance.TrophyAllowZeroTrophy){
            Singleton<SaveManager>.Instance.ProfileData.UnlockTrophy("trophyRealChalZeroRes", 3);
            Singleton<SocialManager>.Instance.UnlockAchievement("trophyRealChalZeroRes", 3);
        }
        return isSpecialAmount;
    }

    /// <summary>
    /// Subtract time from the timer.
    /// </summary>
    /// <param name="amounts"></param>
    /// <param name="reverse"></param>
    /// <returns></returns>
    private bool SubtractSpecialResources(int[] amounts, bool reverse, GameObject source = null)
    {
        bool isSpecialAmount = false;
        int time = amounts[1];
        if (time < 0)
        {
            // The time is negative, so the timer goes down; with reverse set it goes back up by
            // the same amount.
            GameWorld.Instance.ModifyTime(reverse ? -time : time);
            isSpecialAmount = true;

            // Sound
            if (reverse)
            {
                if (!Singleton<AudioManager>.Instance.IsPlayingFX("g_resource_time_gain"))
                {
                    Singleton<AudioManager>.Instance.PlayFX("g_resource_time_gain", source == null ? Vector3.zero : source.transform.position);
                }
            }
            else
            {
                if (!Singleton<AudioManager>.Instance.IsPlayingFX("g_resource_time_lose"))
                {
                    Singleton<AudioManager>.Instance.PlayFX("g_resource_time_lose", source == null ? Vector3.zero : source.transform.position);
                }
            }
        }

        return isSpecialAmount;
    }

    /// <summary>
    /// Helps various tasked objects find their ResourceTypes as enums
    /// </summary>
    public ResourceType ConvertToResource(string resourceName)
    {
        resourceName = resourceName.ToLower();
        switch (resourceName)
        {
            case "seed":
                return ResourceType.Seed;

            case "wood":
                return ResourceType.Wood;

            case "rock":
                return ResourceType.Rock;

            case "cash":
                return ResourceType.Cash;

            default:
                // Any unknown name, as well as "tool", maps to Tool.
                return ResourceType.Tool;
        }
    }

    /// <summary>
    /// Helps various tasked objects find their ResourceTypes as enums
    /// </summary>
    public HumanResourceType ConvertToHumanResource(string humanResourceName)
    {
        humanResourceName = humanResourceName.ToLower();
        switch (humanResourceName)
        {
            case "worker":
                return HumanResourceType.Worker;

            case "waterguy":
                return HumanResourceType.Waterguy;

            case "ghosthunter":
                return HumanResourceType.Ghosthunter;

            case "securityguard":
                return HumanResourceType.Securityguard;

            case "animalhunter":
                return HumanResourceType.Animalhunter;

            case "demoguy":
                return HumanResourceType.Demoguy;

            case "burglar":
                return HumanResourceType.Burglar;

            default:
                return HumanResourceType.None;
        }
    }

    /// <summary>
    /// High level editor-exposed function to find the best creatures for the job
    /// </summary>
    public void findBestCreatures(HumanResourceType creatureType, int creatureCount, ObjectBase target, out List<CreatureBase> out_creatureList){
        out_creatureList = new List<CreatureBase>();
        int creatureIndex = (int)creatureType;

        //create list of all possibly good candidates
        List<CreatureBase> creatureList = new List<CreatureBase>();
        // This throws if no creature of this type has been added, because the list slot is still
        // null.
        foreach (CreatureBase creature in m_HumanResourceBase[creatureIndex])
        {

            if (creature.Busy)
            {
                continue;
            }

            if (creatureType == HumanResourceType.Waterguy)
            {
                Waterguy waterguy = creature as Waterguy;

                // A waterguy is skipped when the target still needs water and he is carrying none.
                if (target.getRemainingWaterCost() > 0 && waterguy.GetWater() < 1) // skip if target wants water and he doesn't have any.
                    continue;

                if (waterguy.IsStuckHome()) // don't use waterguy who is standing home when there is no access outside.
                    continue;
            }
            // Each candidate's cached path is cleared before a new one is found, so the distance
            // sort uses fresh values.
            creature.clearCachedPath();
            if (creature.ParentField == target.ParentField)
            {
                creatureList.Add(creature);
                // A creature already on the target's field needs no path and sorts first with
                // distance 0.
                creature.CachedDistanceToTarget = 0f;
            }
            else if (creature.findPath(target, true, true))
            {
                creatureList.Add(creature);
            }
        }

        //sort creature list by some awesome heuristic
        creatureList.Sort(m_HumanResourceComparer);

        //cap creature list to creatureCount
        if (creatureList.Count > creatureCount)
        {
            creatureList.RemoveRange(creatureCount, creatureList.Count - creatureCount);
        }

        //rebuild our creature paths to make sure that they don't intersect
        bool setBegPath = false;
		CreatureBase creatureBase = null;
        for (int i = 0; i < creatureList.Count; ++i)
        {
            creatureBase = creatureList[i];

            // The closest creature keeps its first path. Each later one searches again after the
            // earlier ones have reserved their cells, so their paths do not share them.
            if (setBegPath)
            {
                creatureBase.clearCachedPath();
                if (!creatureBase.findPath(target, false, true))
                {
                    creatureList.Remove(creatureBase);
                    // The index is stepped back because Remove shifts the next creature into this
                    // slot.
                    --i;
                    continue;
                }
            }
            else
            {
                setBegPath = true;
            }

            creatureBase.performMultijobReserveOnCachedPath();
        }

        out_creatureList = creatureList;
    }

    /// <summary>
    /// ResourceManager.Resource
    /// class represents the resource amount handled by the resource manager. Int values for resource + gathered.
    /// </summary>
    public class Resource
    {
        public ResFrame m_ResFrame { get; private set; }

        /// <summary>
        /// Every write updates the UI label, so a Resource needs a ResFrame that is not null.
        /// </summary>
        public int Count { get { return count; } set { count = value; m_ResFrame.LabelCount = count.ToString(); } }

        public int Gathered;

        public IngameSubtitles.SubtitleType ProblemType { get { return m_ProblemType; } set { m_ProblemType = value; } }

        private int count;
        private IngameSubtitles.SubtitleType m_ProblemType;

        public Resource(ResFrame resFrame)
        {
            m_ResFrame = resFrame;
        }

        /// <summary>
        /// Start the UI resource blinking.
        /// </summary>
        public void Blink()
        {
            m_ResFrame.StartCoroutine(m_ResFrame.Blink());
        }

        /// <summary>
        /// Stop the UI resource blinking.
        /// </summary>
        public void StopBlink()
        {
            m_ResFrame.StopBlink();
        }
    }
}
