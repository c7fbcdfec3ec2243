/*
 * Gives each test its own temporary data folder, published through GAME_DATA_DIR, and a reset
 * engine. Dispose resets the engine again and deletes the folder. Parallel runs are disabled
 * because the engine and the environment variable are shared by the whole process.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts with an empty engine and its own data folder.
public abstract class TestBase : IDisposable
{
	protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected TestBase()
	{
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		EngineHost.EchoLogs = Environment.GetEnvironmentVariable("ECHO_LOGS") != null;
		EngineHost.Reset();
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
		// A folder that is still locked is left behind rather than failing the test.
		try { Directory.Delete(DataDir, true); } catch (IOException) { }
	}
}
