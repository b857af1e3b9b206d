/*
 * Added after a saved level loads; the zero-delay Invoke defers Init until later, where it
 * restores the state, skips the tutorial and removes itself.
 */
using UnityEngine;

public class GameStateInitializer : MonoBehaviour
{
    public void Start()
    {
        Invoke("Init", 0.0f);
    }

    private void Init()
    {
        GameStateManager.Instance.LoadInternal();
        if (Tutorial.Instance != null)
            Tutorial.Instance.Skip();
        DestroyImmediate(gameObject);
    }
}
