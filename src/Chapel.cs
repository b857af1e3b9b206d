/*
 * Runs an object that first serves as a build site and, once that work finishes, becomes a chapel
 * whose prayer costs are rerolled after each use. Start parses praycosts and praysum into
 * per-resource bounds and an allowed sum range; generatePrayValues rolls costs within them and
 * stores them negated, and the cost and work-time overrides return them in chapel mode. Each
 * completed prayer starts a timeout, during which isDead reports false, and updates the altar
 * trophy count. The chapel flag is saved, and loading it rebuilds the chapel look and values.
 */
using UnityEngine;
using System;

public class Chapel : Obstacle
{
    public GameObject m_BuildIcon;
    public GameObject m_FireObject;

    private bool m_isChapel;
    
    private string m_originalBalanceID;

    private int[] m_PrayValues;
    private int[] m_PraySpecialValues;

    private float m_PrayTime;
    private float m_PrayTimeout;

    private int[] m_PrayValuesMin;
    private int[] m_PrayValuesMax;
    private int[] m_PraySpecialValuesMin;
    private int[] m_PraySpecialValuesMax;

    private int m_PraySumMin;
    private int m_PraySumMax;

    /* build chapel */
    override protected void Start()
    {
        base.Start();

        m_originalBalanceID = m_LevelObject.BalanceID;

        m_PrayValues = new int[GameWorld.NUM_RES];
        m_PraySpecialValues = new int[GameWorld.NUM_RES];
        
        // praytime is optional; -1 makes getWorkTime fall back to the base work time.
        if (m_DynamicFields.HasField("praytime"))
            m_PrayTime = Convert.ToSingle(m_DynamicFields.GetValue("praytime"));
        else
            m_PrayTime = -1;

        m_isChapel = false;
        m_FireObject.renderer.enabled = false;
        Utils.SetVisible(m_BuildIcon, true);
        setChapelValues();

        // On frame 1 of the frame assist the object starts directly as a chapel with fresh costs.
        if (m_FrameAssist.Frame == 1)
        {
            switchToChapel();
            generatePrayValues();
        }
    }

    /* save and load chapel mode and values */
    public override void Save(StateContext ctx)
    {
        ctx["isChapel"] = m_isChapel;
        base.Save(ctx);
    }

    public override void Load(StateContext ctx)
    {
        // Switching only from build mode means loading into an existing chapel does not reroll its
        // values.
        if (!m_isChapel && Convert.ToBoolean(ctx["isChapel"]))
        {
            switchToChapel();
            generatePrayValues();
        }
        base.Load(ctx);
    }

    /* switch between build mode and chapel mode - look and settings */
    private void switchToChapel()
    {
        m_isChapel = true;
        // The balance subtype becomes the original id plus Chapel, e.g. altar gives altarChapel;
        // the build icon hides and the fire renderer replaces the object's own.
        switchSubType(m_originalBalanceID + "Chapel", false, false);
        Utils.SetVisible(m_BuildIcon, false);
        m_FireObject.renderer.enabled = true;
        renderer.enabled = false;
    }

    /* read xml values */
    private void setChapelValues()
    {
        // Both praycosts and praysum are required; otherwise parsing stops here.
        if (!m_DynamicFields.HasField("praycosts") || !m_DynamicFields.HasField("praysum"))
        {
            Debug.LogError("Chapel CRITICAL ERROR: No PrayCosts and/or PraySum values set!");
            return;
        }

        // praytimeout is read in milliseconds and divided by 1000 for Invoke, e.g. 45000 gives 45
        // seconds; the default is 30 seconds.
        if (m_DynamicFields.HasField("praytimeout"))
            m_PrayTimeout = Convert.ToSingle(m_DynamicFields.GetValue("praytimeout")) / 1000;
        else
            m_PrayTimeout = 30;

        string[] praycosts = m_DynamicFields.GetValue("praycosts").Split(' ');

        string[] praysum = m_DynamicFields.GetValue("praysum").Split(' ');

        m_PrayValuesMin = new int[GameWorld.NUM_RES];
        m_PrayValuesMax = new int[GameWorld.NUM_RES];
        m_PraySpecialValuesMin = new int[GameWorld.NUM_RES];
        m_PraySpecialValuesMax = new int[GameWorld.NUM_RES];

        for (int i = 0; i < GameWorld.NUM_RES; i++)
        {
            m_PrayValuesMin[i] = 0;
            m_PrayValuesMax[i] = 0;
            m_PraySpecialValuesMin[i] = 0;
            m_PraySpecialValuesMax[i] = 0;
        }

        // praysum holds two space-separated integers, the minimum and maximum prayer sum.
        m_PraySumMin = Convert.ToInt16(praysum[0]);
        m_PraySumMax = Convert.ToInt16(praysum[1]);


        string resourceType;
        int tempMin;
        int tempMax;

        int reqMin = 0;
        int reqMax = 0;

        // praycosts is read in triples of type, min and max, e.g. "wood 2 5 time 0 3" sets wood to
        // 2..5 and the special Time entry to 0..3, giving reqMin 2 and reqMax 8. Unknown type
        // names still add to the sums but set no bounds.
        for (int j = 0; j < praycosts.Length; j+=3)
        {
            resourceType = praycosts[j];
            tempMin = Convert.ToInt16(praycosts[j+1]);
            tempMax = Convert.ToInt16(praycosts[j + 2]);
            reqMin += tempMin;
            reqMax += tempMax;

            if (resourceType == "wood")
            {
                m_PrayValuesMin[(int)ResourceType.Wood] = tempMin;
                m_PrayValuesMax[(int)ResourceType.Wood] = tempMax;
            }
            else if (resourceType == "seed")
            {
                m_PrayValuesMin[(int)ResourceType.Seed] = tempMin;
                m_PrayValuesMax[(int)ResourceType.Seed] = tempMax;
            }
            else if (resourceType == "tool")
            {
                m_PrayValuesMin[(int)ResourceType.Tool] = tempMin;
                m_PrayValuesMax[(int)ResourceType.Tool] = tempMax;
            }
            else if (resourceType == "rock")
            {
                m_PrayValuesMin[(int)ResourceType.Rock] = tempMin;
                m_PrayValuesMax[(int)ResourceType.Rock] = tempMax;
            }
            else if (resourceType == "cash")
            {
                m_PrayValuesMin[(int)ResourceType.Cash] = tempMin;
                m_PrayValuesMax[(int)ResourceType.Cash] = tempMax;
            }

            //special resources
            else if (resourceType == "time")
            {
                m_PraySpecialValuesMin[(int)SpecialResourceType.Time] = tempMin;
                m_PraySpecialValuesMax[(int)SpecialResourceType.Time] = tempMax;
            }
        }

        // The four checks log when the configured bounds cannot reach the sum range: minimums
        // above it or maximums below it.
        if (reqMin > m_PraySumMin)
        {
            Debug.LogError("Chapel error: VERY BAD prayer values! Sum of resource minimums HIGHER than allowed minimal SUM!");
        }
        if (reqMin > m_PraySumMax)
        {
            Debug.LogError("Chapel CRITICAL error: EXTREMELY BAD prayer values! Sum of resource minimums HIGHER than allowed maximal SUM!");
        }
        if (reqMax < m_PraySumMax)
        {
            Debug.LogError("Chapel error: VERY BAD prayer values! Sum of resource maximums LOWER than allowed maximal SUM!");
        }
        if (reqMax < m_PraySumMin)
        {
            Debug.LogError("Chapel CRITICAL error: EXTREMELY BAD prayer values! Sum of resource maximums LOWER than allowed minimal SUM!");
        }
    }

    /* set new prayer values */
    private void generatePrayValues()
    {
        // Integer Range, so the target lies from the praysum minimum up to one below the maximum.
        int prayBalance = UnityEngine.Random.Range(m_PraySumMin, m_PraySumMax);

        for (int i = 0; i < GameWorld.NUM_RES; i++)
        {
            m_PraySpecialValues[i] = 0;
        }
        // Every cost starts at its minimum; the special array is zeroed first so only Time carries
        // a value.
        m_PrayValues[(int)ResourceType.Wood] = m_PrayValuesMin[(int)ResourceType.Wood];
        m_PrayValues[(int)ResourceType.Seed] = m_PrayValuesMin[(int)ResourceType.Seed];
        m_PrayValues[(int)ResourceType.Tool] = m_PrayValuesMin[(int)ResourceType.Tool];
        m_PrayValues[(int)ResourceType.Rock] = m_PrayValuesMin[(int)ResourceType.Rock];
        m_PrayValues[(int)ResourceType.Cash] = m_PrayValuesMin[(int)ResourceType.Cash];
        m_PraySpecialValues[(int)SpecialResourceType.Time] = m_PraySpecialValuesMin[(int)SpecialResourceType.Time];

        int currentPrayBalance = 0;
        for (int i = 0; i < GameWorld.NUM_RES; i++)
        {
            currentPrayBalance += m_PrayValues[i];
            currentPrayBalance += m_PraySpecialValues[i];
        }


        int r;

        int loops = 0;

        // Adds one unit at a time to a random resource below its maximum until the target sum is
        // met. Draws that hit a capped resource add nothing and the loop stops after 30 draws, so
        // the sum can end below the target; e.g. minimums summing to 3 with target 7 need at least
        // four useful draws.
        while (currentPrayBalance < prayBalance)
        {
            loops++;
            if (loops > 30)
            {
                break;
            }
            // Integer Range(1, 7) picks 1 to 6, one case per resource including Time.
            r = UnityEngine.Random.Range(1, 7);

            switch (r)
            {
                case 1: if (m_PrayValues[(int)ResourceType.Wood] < m_PrayValuesMax[(int)ResourceType.Wood]) { m_PrayValues[(int)ResourceType.Wood]++; currentPrayBalance++; } break; //token

                case 2: if (m_PrayValues[(int)ResourceType.Seed] < m_PrayValuesMax[(int)ResourceType.Seed]) { m_PrayValues[(int)ResourceType.Seed]++; currentPrayBalance++; } break; //seed

                case 3: if (m_PrayValues[(int)ResourceType.Tool] < m_PrayValuesMax[(int)ResourceType.Tool]) {m_PrayValues[(int)ResourceType.Tool]++;currentPrayBalance++;}break; //tool

                case 4: if (m_PrayValues[(int)ResourceType.Rock] < m_PrayValuesMax[(int)ResourceType.Rock]) {m_PrayValues[(int)ResourceType.Rock]++;currentPrayBalance++;}break; //rock

                case 5: if (m_PrayValues[(int)ResourceType.Cash] < m_PrayValuesMax[(int)ResourceType.Cash]) {m_PrayValues[(int)ResourceType.Cash]++;currentPrayBalance++;}break; //cash

                case 6: if (m_PraySpecialValues[(int)SpecialResourceType.Time] < m_PraySpecialValuesMax[(int)SpecialResourceType.Time]) {m_PraySpecialValues[(int)SpecialResourceType.Time]++;currentPrayBalance++;} break; //time reduction

            }
        }


        // Costs are stored as negative numbers, so getObjectCosts returns e.g. -3 for a wood cost
        // of 3.
        for (int i = 0; i < GameWorld.NUM_RES; i++)
        {
            m_PrayValues[i] = -m_PrayValues[i];
            m_PraySpecialValues[i] =-m_PraySpecialValues[i];
        }

    }


    public override int[] getObjectCosts()
    {
        if (m_isChapel)
            return m_PrayValues;

        return base.getObjectCosts();
    }

    public override int[] getObjectSpecialCosts()
    {
        if (m_isChapel)
            return m_PraySpecialValues;

        return base.getObjectSpecialCosts();
    }

    protected override float getWorkTime()
    {
        if (m_isChapel && m_PrayTime != -1)
            return m_PrayTime;

        return base.getWorkTime();
    }

    public override bool isDead()
    {
        // A pending OnTimeoutEnd makes the chapel report not dead; otherwise chapel mode always
        // reports dead and build mode defers to the base.
        if (IsInvoking("OnTimeoutEnd"))
            return false;

        if (m_isChapel)
            return true;

        return base.isDead();
    }

    protected override void OnActionFinish()
    {
        base.OnActionFinish();
        
        // The first completion finishes the build and turns it into a chapel; later ones are
        // prayers that reset counters, start the timeout, respawn bonuses and unlock trophies at
        // exactly 1, 20 and 100 uses.
        if (!m_isChapel)
            switchToChapel();
        else
        {
            resetCreatureCounters();
            enterTimeout();

            BonusMenu.Instance.RespawnBonuses();

            SaveData data = Singleton<SaveManager>.Instance.ProfileData;

            // Update altar usage count play stats
            data.TrophyAltarCount++;
            
            // Update altar usage count gamecenter achievement
            Singleton<SocialManager>.Instance.ReportAchievement("trophyRealAltar", 1);

            // Unlock trophies
            switch (data.TrophyAltarCount)
            {
                case 1: data.UnlockTrophy("trophyRealAltar", 1); break;
                case 20: data.UnlockTrophy("trophyRealAltar", 2); break;
                case 100: data.UnlockTrophy("trophyRealAltar", 3); break;
            }
        }
        // Rerolled after every completion, so the next prayer has new costs.
        generatePrayValues();
    }


    private void enterTimeout()
    {
        // During the timeout the fire hides and the object's own renderer shows; OnTimeoutEnd
        // swaps them back.
        m_FireObject.renderer.enabled = false;
        renderer.enabled = true;
        Invoke("OnTimeoutEnd", m_PrayTimeout);
    }

    private void OnTimeoutEnd()
    {
        m_FireObject.renderer.enabled = true;
        renderer.enabled = false;
    }
}
