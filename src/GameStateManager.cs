/*
 * Saves and restores, per player, the state of every StateBehaviour that has a UniqueID. Save
 * gathers one StateContext per id into a GameState, binary-serializes it to the player's file and
 * records the current level name in PlayerPrefs. Restoring takes several steps: Load sets
 * m_InitLevel and loads the recorded level, OnLevelWasLoaded then adds a GameStateInitializer,
 * that object calls LoadInternal, and LoadInternal applies the contexts and deletes the save.
 * StartSaving asks for a save about once a second, and Update carries it out only while play is
 * running.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class GameStateManager : Singleton<GameStateManager> {
    private bool m_InitLevel;
    private bool m_SaveNextFrame;
    private StateBehaviour[] m_States;

    public GameStateManager() {
    }

    /// <summary>
    /// Name of the current player, read from PlayerPrefs; it selects the file and the key that
    /// every method here uses.
    /// </summary>
    private string CurrentPlayer { 
        get { return PlayerPrefs.GetString("currentPlayer"); 
        }
    }

    public string PlayerPrefsKey(string playerName) {
        return playerName + "State";
    }

    public string PlayerFilePath(string playerName) {
        return Application.persistentDataPath + "/States/" + playerName + ".state";
    }

    /// <summary>
    /// A save counts only if both the file and a non-empty level name exist.
    /// </summary>
    public bool PlayerStateExist(string playerName) {
        return File.Exists(PlayerFilePath(playerName)) && !string.IsNullOrEmpty(PlayerLevelName(playerName));
    }

    public string PlayerLevelName(string playerName) {
        return PlayerPrefs.GetString(PlayerPrefsKey(playerName), null);
    }

    public override void Awake() {
        base.Awake();
        GrabStates();
    }

    public void GrabStates() {
        m_States = FindObjectsOfType<StateBehaviour>();
    }

    public void Save() {
        GameState gameState = new GameState();
        // Scanned again because objects may have been created or destroyed since the last scan.
        GrabStates();
        foreach (StateBehaviour state in m_States) {
            if (string.IsNullOrEmpty(state.UniqueID))
                continue;
            StateContext ctx = new StateContext();
            state.Save(ctx);
            gameState[state.UniqueID] = ctx;
        }
        // CreateDirectory makes the States folder on the first save, and FileMode.Create
        // overwrites any earlier file.
        Directory.CreateDirectory(Path.GetDirectoryName(PlayerFilePath(CurrentPlayer)));
        Stream file = File.Open(PlayerFilePath(CurrentPlayer), FileMode.Create);
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new VersionDeserializationBinder();
        bf.Serialize(file, gameState);
        file.Close();
        // The level name is written after the file, and PlayerStateExist needs both to exist.
        PlayerPrefs.SetString(PlayerPrefsKey(CurrentPlayer), Application.loadedLevelName);
        PlayerPrefs.Save();
    }

    public void Load() {
        if (!PlayerStateExist(CurrentPlayer))
            return;
        m_InitLevel = true;
        LoadingMenu.LoadLevel(PlayerLevelName(CurrentPlayer));
    }

    public void LoadInternal() {
        GameState gameState = null;
        Stream file = null;
        if (!File.Exists(PlayerFilePath(CurrentPlayer)))
            return;
        using (file = File.Open(PlayerFilePath(CurrentPlayer), FileMode.Open)) {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new VersionDeserializationBinder();
            gameState = (GameState)bf.Deserialize(file);
        }

        // The first loop loads every state and the second calls Postload, so Postload can rely on
        // all other states being loaded. States with no saved entry get StateContextNotFound and
        // no Postload.
        GrabStates();
        foreach (StateBehaviour state in m_States) {
            string uniqueID = state.UniqueID;
            if (string.IsNullOrEmpty(uniqueID))
                continue;
            if (!gameState.ContainsKey(uniqueID)) {
                state.StateContextNotFound();
                continue;
            }
            state.Load(gameState[uniqueID]);
        }
        foreach (StateBehaviour state in m_States) {
            string uniqueID = state.UniqueID;
            if (string.IsNullOrEmpty(uniqueID))
                continue;
            if (!gameState.ContainsKey(uniqueID))
                continue;
            state.Postload();
        }
        // The save is removed once applied, so it can be read only once.
        Delete();
    }

    private void Update() {
        if (!m_SaveNextFrame)
            return;
        GameWorld gameWorld = GameWorld.Instance;
        if (gameWorld == null)
            return;
        if (Time.timeScale == 0.0f)
            return; // save only when the player is not paused
        if (!gameWorld.IsLevelStarted)
            return; // since we ignore OnLevelWasLoaded never save same level...
        if (gameWorld.IsLevelFinished)
            return; // dont save if we just won or lost.
        // m_SaveNextFrame is cleared only after a real save, so a blocked request tries again on
        // each frame.
        Save();
        m_SaveNextFrame = false;
    }

    /// <summary>
    /// Invokes itself again after one second; the IsInvoking check keeps only one chain running,
    /// and StopSaving cancels the chain without clearing a request that is already pending.
    /// </summary>
    public void StartSaving() {
        if (IsInvoking("StartSaving"))
            return;
        m_SaveNextFrame = true;
        Invoke("StartSaving", 1.0f);
    }

    public void StopSaving() {
        CancelInvoke("StartSaving");
    }

    private void OnLevelWasLoaded(int level) {
        if (GameWorld.Instance == null)
            return; // do not do anything in the menu...
        // m_InitLevel is set only by Load.
        if (!m_InitLevel)
            return; // only clear saved state if the level was loaded manually
        m_InitLevel = false;
        GrabStates();
        GameObject go = new GameObject();
        go.AddComponent<GameStateInitializer>();
    }

    public void Delete() {
        Delete(CurrentPlayer);
    }

    /// <summary>
    /// Does nothing unless both the file and the level name exist.
    /// </summary>
    public void Delete(string name) {
        if (!PlayerStateExist(name))
            return;
        File.Delete(PlayerFilePath(name));
        PlayerPrefs.DeleteKey(PlayerPrefsKey(name));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Saves at once, without the pause and level checks that Update applies.
    /// </summary>
    public void OnMemoryWarning(string param) {
        Debug.Log ("GameStateManager - saving state!");
        // do not wait for next frame.
        Save();
    }
}
