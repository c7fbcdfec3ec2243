using System;
using UnityEngine;

// The start: does the engine host's part (the boot scene's objects, the frame loop, typed input).
public static class Program
{
	public static int Main(string[] args)
	{
		EngineHost.Run(1f);
		return 0;
	}
}
