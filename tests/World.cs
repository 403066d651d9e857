// Each test starts from a clean world and a fresh PlayerPrefs folder; the engine is one static world, so tests run one at a time.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
	protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "games-test-" + Guid.NewGuid().ToString("N"));

	protected void Start(string screen) { Player.Start(screen, dataFolder); }

	public virtual void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(dataFolder))
			Directory.Delete(dataFolder, true);
	}
}
