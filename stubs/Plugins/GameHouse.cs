// Stand-in for the GameHouse cross-promotion service (outside service): it records each request
// and never has anything to present, so OnClosed is never called.
using System;
using UnityEngine;

public class GameHouse : Singleton<GameHouse>
{
	public Action OnClosed;

	/// <summary>How many times StartRequesting was called.</summary>
	public int RequestCount;

	public void StartRequesting()
	{
		RequestCount++;
		Debug.Log("GameHouse: requesting a promotion");
	}

	/// <summary>How many times Present was asked.</summary>
	public int PresentCount;

	/// <summary>Nothing to show: answers false.</summary>
	public bool Present()
	{
		PresentCount++;
		return false;
	}
}
