/*
 * Runs an obstacle that is built first and then becomes a trader through its "Trader" subtype. In
 * trader mode it reports costs parsed from the "tradeio" dynamic field and a work time from
 * "tradetime" when that field is present. It always counts as dead, so it can be used again. Each
 * finished trade counts toward trophies and resets the creature counters. Start switches to trader
 * mode at once for an object on frame 1, and Load reapplies the saved flag.
 */
using System;
using UnityEngine;

public class Trader : Obstacle
{
    public GameObject m_BuildIcon;

    /// <summary>
    /// The only state this class saves. The trade values are read again from the dynamic fields.
    /// </summary>
    private bool m_isTrader;
    private string m_originalBalanceID;

    private int[] m_TradeValues;
    private int[] m_TradeSpecialValues;
    private float m_TradeTime;

    protected override void Start()
    {
        base.Start();

        m_originalBalanceID = m_LevelObject.BalanceID;
        m_isTrader = false;

        Utils.SetVisible(m_BuildIcon, true);
        if (m_FrameAssist.Frame == 1)
        {
            switchToTrader();
        }

        setTradeValues();
    }

    public override void Save(StateContext ctx)
    {
        ctx["isTrader"] = m_isTrader;
        base.Save(ctx);
    }

    public override void Load(StateContext ctx)
    {
        base.Load(ctx);
        if (Convert.ToBoolean(ctx["isTrader"]))
        {
            switchToTrader();
        }
    }

    private void switchToTrader()
    {
        m_isTrader = true;
        switchSubType(m_originalBalanceID + "Trader", false, false);

        Utils.SetVisible(m_BuildIcon, false);
    }

    private void setTradeValues()
    {
        string tradeio = m_DynamicFields.GetValue("tradeio");
        if (m_DynamicFields.HasField("tradetime"))
        {
            m_TradeTime = Convert.ToSingle(m_DynamicFields.GetValue("tradetime"));
        }
        else
        {
            // -1 means no trade time was given, and getWorkTime then uses the base work time.
            m_TradeTime = -1;
        }
        // Indices 0 to 4 are tool, seed, wood, rock and cash. In the special array only index 1,
        // time, is filled.
        m_TradeValues = new int[5];
        m_TradeSpecialValues = new int[5];
        m_TradeValues[0] = 0;
        m_TradeValues[1] = 0;
        m_TradeValues[2] = 0;
        m_TradeValues[3] = 0;
        m_TradeValues[4] = 0;
        m_TradeSpecialValues[0] = 0;
        m_TradeSpecialValues[1] = 0;
        m_TradeSpecialValues[2] = 0;
        m_TradeSpecialValues[3] = 0;
        m_TradeSpecialValues[4] = 0;
        if (tradeio != null)
        {
            // Reads space-separated type and amount pairs; "wood 3 cash 10" gives {0,0,3,0,10}.
            // Unknown types are skipped and a repeated type keeps its last amount. Amounts go
            // through Convert.ToInt16, so they must fit in a short.
            string[] values = tradeio.Split(' ');
            string currentType = string.Empty;
            int currentValue = 0;
            for (int i = 0; i < values.Length; i += 2)
            {
                currentType = values[i];
                currentValue = Convert.ToInt16(values[i + 1]);
                switch (currentType)
                {
                    case "tool":
                        m_TradeValues[0] = currentValue;
                        break;
                    case "seed":
                        m_TradeValues[1] = currentValue;
                        break;
                    case "wood":
                        m_TradeValues[2] = currentValue;
                        break;
                    case "rock":
                        m_TradeValues[3] = currentValue;
                        break;
                    case "cash":
                        m_TradeValues[4] = currentValue;
                        break;
                    case "time":
                        m_TradeSpecialValues[1] = currentValue;
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            Debug.LogError("Trader error: No TradeIO values set!");
        }
    }

    public override int[] getObjectCosts()
    {
        // Returns the stored array itself, so a caller that writes to it changes the trade values.
        if (m_isTrader) return m_TradeValues;

        return base.getObjectCosts();
    }

    public override int[] getObjectSpecialCosts()
    {
        if (m_isTrader) return m_TradeSpecialValues;

        return base.getObjectSpecialCosts();
    }


    protected override float getWorkTime()
    {
        // Only the exact marker -1 falls back to the base work time.
        if (m_isTrader && m_TradeTime != -1) return m_TradeTime;

        return base.getWorkTime();
    }

    public override bool isDead()
    {
        if (m_isTrader)
        {
            // A trader is always dead, so creatures can keep being sent to trade.
            return true;
        }

        return base.isDead();
    }

    protected override void OnActionFinish()
    {
        base.OnActionFinish();

        // The first finished action converts the obstacle into a trader; each later one is a
        // trade.
        if (!m_isTrader)
        {
            switchToTrader();
        }
        else
        {
            SaveData save = SaveManager.Instance.ProfileData;
            save.TrophyTrader++;
            SocialManager.Instance.ReportAchievement("trophyRealTrader", 1);

            // The trader trophy tiers 1, 2 and 3 unlock at exactly 10, 100 and 250 trades.
            switch (save.TrophyTrader)
            {
                case 10: save.UnlockTrophy("trophyRealTrader", 1); break;
                case 100: save.UnlockTrophy("trophyRealTrader", 2); break;
                case 250: save.UnlockTrophy("trophyRealTrader", 3); break;
            }

            // Counters are reset so the next trade can start from zero.
            resetCreatureCounters();
            // reinitialize after trading
            GaveResource = false;
        }
    }
}
