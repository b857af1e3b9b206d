/*
 * Keeps a fixed pool of burglars for one spawn point and releases them one at a time on a random
 * timer. Start reads spawnchance, spawnlimit and spawntime from DynamicFields, pre-instantiates
 * that many hidden burglars and takes its field from the first; the timer starts when
 * BurglarCanRestartSpawn arrives. Each SpawnBurglar tick may pop a burglar, show and reset it,
 * then schedules the next tick while this spawner's and the world's limits allow. BurglarKilled
 * re-pools burglars and restarts a cycle that stopped at the limit; only the active flag is saved.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections.Generic;

public class BurglarSpawner : StateBehaviour {

    /* spawner variables */
    public GameObject m_SpawnPrefab;
    private bool m_SpawnerActive;
    private int m_SpawnChance;
    private int m_SpawnLimit;
    private float m_SpawnTimeMin;
    private float m_SpawnTimeMax;

    private List<Burglar> m_Burglars;
    private int m_BurglarsSpawned;
    private Field ParentField;


    // Use this for initialization
    protected void Start () {

        Utils.SetVisible(gameObject, false);

        m_Burglars = new List<Burglar>();
        m_SpawnerActive = false;

        DynamicFields fields = GetComponent<DynamicFields>();

        if (fields != null)
        {
            if (fields.HasField("spawnchance"))
                m_SpawnChance = Utils.ToInt(fields.GetValue("spawnchance"));
            else
                Debug.LogError("Burglar spawner error: no spawnChance value set");

            if (fields.HasField("spawnlimit"))
                m_SpawnLimit = Utils.ToInt(fields.GetValue("spawnlimit"));
            else
                Debug.LogError("Burglar spawner error: no spawnLimit value set");

            if (fields.HasField("spawntime"))
            {
                Vector2 spawnTimes = Utils.ToVector2(fields.GetValue("spawntime"));
                m_SpawnTimeMin = spawnTimes.x;
                m_SpawnTimeMax = spawnTimes.y;
            }
            else
                Debug.LogError("Burglar spawner error: no spawnTime values set");
        }

        m_BurglarsSpawned = 0;

        // Pool size equals the spawn limit, and m_Burglars[0] below requires at least one entry;
        // the home object and the spawner share the first burglar's field.
        for (int i = 0; i < m_SpawnLimit; i++)
        {
            m_Burglars.Add(SpawnCreature());
        }

        GetComponent<HomeObject>().ParentField = ParentField = m_Burglars[0].ParentField;


        Singleton<EventManager>.Instance.Bind(GameEvent.BurglarCanRestartSpawn, this, (param) =>
        {
            OnBurglarCanRestartSpawn();
        });

        // Activation only sets the flag; spawning begins with BurglarCanRestartSpawn.
        ActivateSpawner();
    }

    public override string UniqueID { get { return string.Format("{0}_{1}_{2}", name, transform.position.x, transform.position.y); } }

    public override void Save(StateContext ctx)
    {
        base.Save(ctx);
        ctx["spawnerActive"] = m_SpawnerActive;
    }

    public override void Load(StateContext ctx)
    {
        base.Load(ctx);
        // Only the active flag is stored and restored.
        if (Convert.ToBoolean(ctx["spawnerActive"]))
            ActivateSpawner();
        else
            dectivateSpawner();
    }


    private Burglar SpawnCreature()
    {
        // New burglars start in attack mode, inactive, hidden and fully transparent, so
        // SpawnBurglar only has to reposition and fade them in.
        GameObject obj = Instantiate(m_SpawnPrefab, transform.position, Quaternion.identity) as GameObject;
        Burglar burglar = obj.GetComponent<Burglar>();
        burglar.setHome(GetComponent<HomeObject>());
        burglar.SetSpawner(this);
        burglar.SwitchToAttackMode();
        burglar.IsAlive = false;

        Utils.SetVisible(burglar.gameObject, false);
        iTween.FadeTo(burglar.gameObject, 0, 0);

        return burglar;
    }

    /* activate/deactivate of spawner */
    public void dectivateSpawner()
    {
        if (!m_SpawnerActive)
            return;
        m_SpawnerActive = false;
    }

    public void ActivateSpawner()
    {
        if (m_SpawnerActive)
            return;
        m_SpawnerActive = true;
    }

    /* control the spawning of the burglars */
    private void OnBurglarCanRestartSpawn()
    {
        // Both this and BeginBurglarSpawnEvent check for a pending SpawnBurglar, so at most one
        // tick is scheduled.
        if (!IsInvoking("SpawnBurglar"))
            BeginBurglarSpawnEvent();
    }


    private void BeginBurglarSpawnEvent()
    {
        float time;
        // Float Range, so the delay lies between the spawntime x and y values inclusive.
        time = UnityEngine.Random.Range(m_SpawnTimeMin, m_SpawnTimeMax);

        if (!IsInvoking("SpawnBurglar"))
            Invoke("SpawnBurglar", time);
    }

    /* spawn a burglar and his attack mode */
    private void SpawnBurglar()
    {
        // An inactive spawner drops the tick without rescheduling; a later BurglarCanRestartSpawn
        // or BurglarKilled starts the cycle again.
        if (!m_SpawnerActive)
            return;

        if (m_BurglarsSpawned < m_SpawnLimit && !GameWorld.Instance.IsBurglarLimitReached())
        {
            // Integer Range(0, 99) yields 0 to 98, so a spawnchance of 30 spawns on 30 of 99
            // values and 99 or more always spawns.
            float spawnFactor = UnityEngine.Random.Range(0, 99);
            if (m_SpawnChance > spawnFactor)
            {
                // Get new burglar from the pool
                Burglar burglar = m_Burglars[m_Burglars.Count - 1];
                // Takes from the end of the list; BurglarKilled appends returned burglars there.
                m_Burglars.RemoveAt(m_Burglars.Count - 1);


                burglar.transform.position = transform.position;
                burglar.ParentField = ParentField;

                Utils.SetVisible(burglar.gameObject, true);
                iTween.FadeTo(burglar.gameObject, 1, 0.5f);

                GameWorld.Instance.OnBurglarSpawn();

                m_BurglarsSpawned++;

                burglar.ResetAttackBurglar();
            }
        }

        // if spawnlimit has not been reached, continue spawn cycle
        if (m_BurglarsSpawned < m_SpawnLimit && !GameWorld.Instance.IsBurglarLimitReached())
        {
            BeginBurglarSpawnEvent();
        }
    }

    /* if a burglar use the exit door */
    public void BurglarKilled(Burglar burglar)
    {
        // Checked before the decrement: reaching the limit stopped the cycle, so freeing a slot
        // restarts it.
        if (m_BurglarsSpawned == m_SpawnLimit)
            BeginBurglarSpawnEvent();

        m_BurglarsSpawned--;

        Utils.SetVisible(burglar.gameObject, false);
        iTween.FadeTo(burglar.gameObject, 0, 0);

        m_Burglars.Add(burglar);

        GameWorld.Instance.OnBurglarKilled();
    }

    protected void OnDestroy()
    {
        if (m_Burglars != null)
        {
            // Only pooled burglars are in the list; spawned ones are not destroyed here.
            foreach (Burglar burglar in m_Burglars)
            {
                Destroy(burglar.gameObject);
            }
        }
        if (Singleton<EventManager>.Instance)
        {
            Singleton<EventManager>.Instance.Unbind(this);
        }
    }
}
