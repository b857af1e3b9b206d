using UnityEngine;

/// <summary>
/// Placeholder behaviour with empty lifecycle methods; it does nothing at runtime.
/// </summary>
public class Builder : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}
}
