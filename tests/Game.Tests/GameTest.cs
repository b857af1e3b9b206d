using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts in an empty world with a data folder of its own.
public abstract class GameTest : IDisposable
{
	protected readonly string DataPath;

	protected GameTest()
	{
		DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
		Host.Reset();
	}

	public void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
